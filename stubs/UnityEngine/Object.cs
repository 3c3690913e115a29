// Stand-in for Unity's UnityEngine.Object: the base of every engine object (name, instance id, Destroy, Instantiate, fake null).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextInstanceId;
		int instanceId;
		string objectName;
		internal bool engineDestroyed;

		public string name
		{
			get
			{
				Component c = this as Component;
				if (c != null && !ReferenceEquals(c.gameObject, null))
					return c.gameObject.name;
				return objectName;
			}
			set
			{
				Component c = this as Component;
				if (c != null && !ReferenceEquals(c.gameObject, null))
					c.gameObject.name = value;
				else
					objectName = value;
			}
		}

		/// <summary>
		/// Here the id is handed out lazily on the first call, counting 1, 2, 3 in call order.
		/// Unity gives each object its id when the object is created. The ids and hash codes here
		/// therefore depend on which objects were asked first.
		/// </summary>
		public int GetInstanceID()
		{
			if (instanceId == 0)
				instanceId = ++nextInstanceId;
			return instanceId;
		}

		public override int GetHashCode()
		{
			return GetInstanceID();
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
				return false;
			return this == (Object)other;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		static bool IsAlive(Object o)
		{
			return !ReferenceEquals(o, null) && !o.engineDestroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aAlive = IsAlive(a), bAlive = IsAlive(b);
			if (!aAlive || !bAlive)
				return aAlive == bAlive;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return IsAlive(o);
		}

		// Instantiate

		public static Object Instantiate(Object original)
		{
			return Engine.Clone(original, null, true, false, default(Vector3), default(Quaternion));
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Instantiate(original, parent, false);
		}

		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
		{
			return Engine.Clone(original, parent, instantiateInWorldSpace, false, default(Vector3), default(Quaternion));
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Clone(original, null, false, true, position, rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			return Engine.Clone(original, parent, false, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Instantiate((Object)original, parent, worldPositionStays);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation, parent);
		}

		// Destroy

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (!IsAlive(obj))
				return;
			Engine.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsAlive(obj))
				return;
			Engine.DestroyNow(obj);
		}

		/// <summary>
		/// This stub ignores allowDestroyingAssets and always destroys. Unity refuses to destroy an
		/// asset unless the flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			DestroyImmediate(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component)
				go = ((Component)target).gameObject;
			if (go != null)
				go.transform.root.gameObject.keepOnLoad = true;
		}

		// Find

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.FindAll(type, false))
				return o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in Engine.FindAll(typeof(T), false))
				list.Add((T)o);
			return list.ToArray();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return new List<Object>(Engine.FindAll(type, false)).ToArray();
		}
	}
}
