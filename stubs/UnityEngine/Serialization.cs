// Stand-in for Unity's serialization rules (no public Unity counterpart): which fields are serialized,
// the defaults a new script's serialized fields get, and the field copy that Instantiate makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
	static class Serialization
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly engineAssembly = typeof(Object).Assembly;
		const int maxDepth = 10;

		static bool IsSimple(Type t)
		{
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal);
		}

		static bool IsList(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}

		internal static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsSerializable && !t.IsGenericTypeDefinition
				&& !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
				&& !(t.Namespace ?? "").StartsWith("System") && !t.IsArray;
		}

		// A type Unity would serialize in a field.
		internal static bool IsSerializableType(Type t, bool asElement = false)
		{
			if (IsSimple(t) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return !asElement && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), true);
			if (IsList(t))
				return !asElement && IsSerializableType(t.GetGenericArguments()[0], true);
			if (t.IsValueType)
				return t.Assembly == engineAssembly || (t.IsSerializable && !(t.Namespace ?? "").StartsWith("System"));
			return IsSerializableClass(t);
		}

		internal static bool IsSerializedField(FieldInfo f)
		{
			if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized)
				return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
				return false;
			return IsSerializableType(f.FieldType);
		}

		// The fields of a type, most derived first, stopping below the engine's own base classes.
		internal static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
				&& t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared))
					yield return f;
		}

		// ---- defaults for a new script ----

		internal static void ApplyDefaults(object target)
		{
			ApplyDefaults(target, 0);
		}

		static void ApplyDefaults(object target, int depth)
		{
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				if (!IsSerializedField(f) || f.GetValue(target) != null)
					continue;
				object value = DefaultFor(f.FieldType, depth);
				if (value != null)
					f.SetValue(target, value);
			}
		}

		static object DefaultFor(Type t, int depth)
		{
			if (t == typeof(string))
				return "";
			if (t.IsArray)
				return Array.CreateInstance(t.GetElementType(), 0);
			if (IsList(t))
				return Activator.CreateInstance(t);
			if (t.IsClass && IsSerializableClass(t) && depth < 7)
			{
				object instance = New(t);
				ApplyDefaults(instance, depth + 1);
				return instance;
			}
			return null;
		}

		internal static object New(Type t)
		{
			ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return ctor != null ? ctor.Invoke(null) : FormatterServices.GetUninitializedObject(t);
		}

		// ---- Instantiate's copy ----

		// Engine-side components (the stand-ins) copy their whole state; scripts copy their serialized fields.
		static bool Copied(FieldInfo f)
		{
			if (f.IsStatic || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType))
				return false;
			return f.DeclaringType.Assembly == engineAssembly || IsSerializedField(f);
		}

		internal static void CopyComponent(Component source, Component target, Dictionary<object, object> map)
		{
			Behaviour b = source as Behaviour;
			if (b != null)
				((Behaviour)target).engineEnabled = b.engineEnabled;
			foreach (FieldInfo f in Fields(source.GetType()))
				if (Copied(f))
					f.SetValue(target, CopyValue(f.GetValue(source), map, 0));
		}

		internal static Object CloneAsset(Object original, Dictionary<object, object> map)
		{
			Type t = original.GetType();
			Object copy = (Object)FormatterServices.GetUninitializedObject(t);
			ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (ctor != null)
				ctor.Invoke(copy, null);
			map[original] = copy;
			foreach (FieldInfo f in Fields(t))
				if (Copied(f))
					f.SetValue(copy, CopyValue(f.GetValue(original), map, 0));
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static readonly Dictionary<Type, bool> holdsReferences = new Dictionary<Type, bool>();

		static bool HoldsReferences(Type t)
		{
			bool result;
			if (holdsReferences.TryGetValue(t, out result))
				return result;
			holdsReferences[t] = false;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (!IsSimple(f.FieldType) && (!f.FieldType.IsValueType || HoldsReferences(f.FieldType)))
					result = true;
			holdsReferences[t] = result;
			return result;
		}

		// Copies a field's value: engine objects inside the copied hierarchy are remapped to their copies,
		// containers and serializable classes are copied, everything else is shared.
		internal static object CopyValue(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null)
				return null;
			Type t = value.GetType();
			if (IsSimple(t))
				return value;
			object existing;
			if (!t.IsValueType && map.TryGetValue(value, out existing))
				return existing;
			if (value is Object || value is Delegate || depth > maxDepth)
				return value;
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				map[value] = copy;
				Type element = t.GetElementType();
				if (array.Rank == 1 && !IsSimple(element))
					for (int i = 0; i < array.Length; i++)
						copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (t.IsGenericType && (IsList(t) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
			{
				if (IsList(t))
				{
					IList copy = (IList)Activator.CreateInstance(t);
					map[value] = copy;
					foreach (object item in (IList)value)
						copy.Add(CopyValue(item, map, depth + 1));
					return copy;
				}
				IDictionary dict = (IDictionary)Activator.CreateInstance(t);
				map[value] = dict;
				foreach (DictionaryEntry e in (IDictionary)value)
					dict[e.Key] = CopyValue(e.Value, map, depth + 1);
				return dict;
			}
			if (t.IsValueType)
			{
				if (!HoldsReferences(t))
					return value;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(value, CopyValue(f.GetValue(value), map, depth + 1));
				return value;
			}
			if (IsSerializableClass(t))
			{
				// The copy takes the value's own runtime type, and the map keeps a shared or
				// cyclic reference shared; Unity's serializer rebuilds a plain class from the
				// field's declared type and gives each field its own instance.
				object copy = FormatterServices.GetUninitializedObject(t);
				map[value] = copy;
				// Every instance field of the class and its bases is copied, serialized or not, so
				// a private field without SerializeField carries over too; Unity's Instantiate
				// restores only the serialized fields of such a class.
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(Declared))
						f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
				return copy;
			}
			return value;
		}
	}
}
