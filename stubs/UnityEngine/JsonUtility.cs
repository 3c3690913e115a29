// Stand-in for Unity's JsonUtility: JSON for the serialized fields (public or [SerializeField]) of an object,
// with arrays, lists, nested [Serializable] classes and structs, enums as numbers, primitives and strings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson(object obj)
		{
			return ToJson(obj, false);
		}

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
				return "";
			StringBuilder sb = new StringBuilder();
			WriteObject(sb, obj, prettyPrint, 0);
			return sb.ToString();
		}

		public static T FromJson<T>(string json)
		{
			return (T)FromJson(json, typeof(T));
		}

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
				return null;
			object instance = Serialization.New(type);
			FromJsonOverwrite(json, instance);
			return instance;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			Dictionary<string, object> tree = new Reader(json).ReadValue() as Dictionary<string, object>;
			if (tree == null)
				throw new ArgumentException("JSON parse error: the text is not an object.");
			Populate(objectToOverwrite, tree);
		}

		// ---- writing ----

		static void Indent(StringBuilder sb, bool pretty, int depth)
		{
			if (pretty)
				sb.Append('\n').Append(' ', depth * 4);
		}

		static void WriteObject(StringBuilder sb, object obj, bool pretty, int depth)
		{
			sb.Append('{');
			bool first = true;
			foreach (FieldInfo f in SerializedFields(obj.GetType()))
			{
				if (!first)
					sb.Append(',');
				first = false;
				Indent(sb, pretty, depth + 1);
				WriteString(sb, f.Name);
				sb.Append(pretty ? ": " : ":");
				WriteValue(sb, f.GetValue(obj), f.FieldType, pretty, depth + 1);
			}
			if (!first)
				Indent(sb, pretty, depth);
			sb.Append('}');
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			List<FieldInfo> list = new List<FieldInfo>();
			int levelStart = 0;
			Type level = null;
			foreach (FieldInfo f in Serialization.Fields(type))
			{
				if (f.DeclaringType != level)
				{
					level = f.DeclaringType;
					levelStart = 0;
				}
				if (Serialization.IsSerializedField(f))
					list.Insert(levelStart++, f);
			}
			return list;
		}

		static void WriteValue(StringBuilder sb, object value, Type type, bool pretty, int depth)
		{
			if (type == typeof(string))
				WriteString(sb, (string)value ?? "");
			else if (type == typeof(bool))
				sb.Append((bool)value ? "true" : "false");
			else if (type.IsEnum)
				sb.Append(Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture));
			else if (type == typeof(float))
				sb.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
			else if (type == typeof(double))
				sb.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
			else if (type == typeof(char))
				WriteString(sb, value.ToString());
			else if (type.IsPrimitive || type == typeof(decimal))
				sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			else if (typeof(Object).IsAssignableFrom(type))
				sb.Append("{\"instanceID\":").Append(value is Object && (Object)value ? ((Object)value).GetInstanceID() : 0).Append('}');
			else if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				sb.Append('[');
				bool first = true;
				if (value != null)
					foreach (object item in (IEnumerable)value)
					{
						if (!first)
							sb.Append(',');
						first = false;
						Indent(sb, pretty, depth + 1);
						WriteValue(sb, item, element, pretty, depth + 1);
					}
				if (!first)
					Indent(sb, pretty, depth);
				sb.Append(']');
			}
			else
				WriteObject(sb, value ?? Serialization.New(type), pretty, depth);
		}

		static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ')
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						else
							sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}

		// ---- reading ----

		sealed class Number
		{
			public string text;
		}

		static void Populate(object target, Dictionary<string, object> tree)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				object node;
				if (tree.TryGetValue(f.Name, out node))
					f.SetValue(target, ConvertNode(node, f.FieldType, f.GetValue(target)));
			}
		}

		static object ConvertNode(object node, Type type, object existing)
		{
			if (typeof(Object).IsAssignableFrom(type))
				return existing;
			if (type == typeof(string))
				return node == null ? "" : node is Number ? ((Number)node).text : node as string ?? "";
			if (type == typeof(bool))
				return node is bool ? node : false;
			if (type.IsEnum)
			{
				if (node is string)
					return Enum.Parse(type, (string)node, true);
				return Enum.ToObject(type, node is Number ? long.Parse(((Number)node).text, CultureInfo.InvariantCulture) : 0L);
			}
			if (type == typeof(char))
				return node is string && ((string)node).Length > 0 ? ((string)node)[0] : '\0';
			if (type.IsPrimitive || type == typeof(decimal))
			{
				if (!(node is Number))
					return Activator.CreateInstance(type);
				string text = ((Number)node).text;
				if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
					return System.Convert.ChangeType(double.Parse(text, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
				return System.Convert.ChangeType(decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
			}
			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				List<object> items = node as List<object> ?? new List<object>();
				IList list = type.IsArray ? (IList)Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < items.Count; i++)
				{
					object v = ConvertNode(items[i], element, null);
					if (type.IsArray)
						list[i] = v;
					else
						list.Add(v);
				}
				return list;
			}
			object instance = existing ?? Serialization.New(type);
			Dictionary<string, object> tree = node as Dictionary<string, object>;
			if (tree != null)
				Populate(instance, tree);
			return instance;
		}

		sealed class Reader
		{
			readonly string s;
			int i;

			public Reader(string s)
			{
				this.s = s;
			}

			Exception Error(string what)
			{
				return new ArgumentException("JSON parse error: " + what + " at " + i + ".");
			}

			void SkipSpace()
			{
				while (i < s.Length && char.IsWhiteSpace(s[i]))
					i++;
			}

			public object ReadValue()
			{
				SkipSpace();
				if (i >= s.Length)
					throw Error("unexpected end");
				char c = s[i];
				if (c == '{')
				{
					i++;
					Dictionary<string, object> obj = new Dictionary<string, object>();
					SkipSpace();
					if (i < s.Length && s[i] == '}')
					{
						i++;
						return obj;
					}
					while (true)
					{
						SkipSpace();
						string key = ReadString();
						SkipSpace();
						Expect(':');
						obj[key] = ReadValue();
						SkipSpace();
						if (i < s.Length && s[i] == ',')
						{
							i++;
							continue;
						}
						Expect('}');
						return obj;
					}
				}
				if (c == '[')
				{
					i++;
					List<object> list = new List<object>();
					SkipSpace();
					if (i < s.Length && s[i] == ']')
					{
						i++;
						return list;
					}
					while (true)
					{
						list.Add(ReadValue());
						SkipSpace();
						if (i < s.Length && s[i] == ',')
						{
							i++;
							continue;
						}
						Expect(']');
						return list;
					}
				}
				if (c == '"')
					return ReadString();
				if (Match("true"))
					return true;
				if (Match("false"))
					return false;
				if (Match("null"))
					return null;
				int start = i;
				while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '-' || s[i] == '+' || s[i] == '.'))
					i++;
				if (start == i)
					throw Error("unexpected character '" + c + "'");
				return new Number { text = s.Substring(start, i - start) };
			}

			bool Match(string word)
			{
				if (string.CompareOrdinal(s, i, word, 0, word.Length) != 0)
					return false;
				i += word.Length;
				return true;
			}

			void Expect(char c)
			{
				if (i >= s.Length || s[i] != c)
					throw Error("expected '" + c + "'");
				i++;
			}

			string ReadString()
			{
				Expect('"');
				StringBuilder sb = new StringBuilder();
				while (true)
				{
					if (i >= s.Length)
						throw Error("unterminated string");
					char c = s[i++];
					if (c == '"')
						return sb.ToString();
					if (c != '\\')
					{
						sb.Append(c);
						continue;
					}
					if (i >= s.Length)
						throw Error("unterminated string");
					char e = s[i++];
					switch (e)
					{
						case 'n': sb.Append('\n'); break;
						case 'r': sb.Append('\r'); break;
						case 't': sb.Append('\t'); break;
						case 'b': sb.Append('\b'); break;
						case 'f': sb.Append('\f'); break;
						case 'u':
							sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber));
							i += 4;
							break;
						default: sb.Append(e); break;
					}
				}
			}
		}
	}
}
