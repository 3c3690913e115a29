// Stand-in for Unity's PlayerPrefs: typed values by key, kept in a plain text file (prefs.txt) under
// Application.persistentDataPath, loaded when first needed (again if that folder changes), saved on every change.
// One entry a line: type (i, f or s), key and value separated by tabs, with \\ \t \n \r escaped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity, which keeps changes in memory until Save is called or the application quits,
	/// every SetInt, SetFloat and SetString here rewrites the whole file at once. So does every
	/// DeleteKey that removes a key, and every DeleteAll.
	/// </summary>
	public class PlayerPrefsException : Exception
	{
		public PlayerPrefsException(string error) : base(error)
		{
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				string path = FilePath;
				if (values == null || path != loadedFrom)
				{
					values = Load(path);
					loadedFrom = path;
				}
				return values;
			}
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else
					sb.Append(c);
			}
			return sb.ToString();
		}

		static Dictionary<string, object> Load(string path)
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			if (!File.Exists(path))
				return result;
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				string key = Unescape(parts[1]);
				string value = Unescape(parts[2]);
				if (parts[0] == "i")
					result[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else if (parts[0] == "f")
					result[key] = float.Parse(value, CultureInfo.InvariantCulture);
				else
					result[key] = value;
			}
			return result;
		}

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string value = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			string path = FilePath;
			string temp = path + ".tmp";
			File.WriteAllText(temp, sb.ToString(), new UTF8Encoding(false));
			if (File.Exists(path))
				File.Delete(path);
			File.Move(temp, path);
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value ?? "");
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
				Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}
	}
}
