// Stand-in for Unity's GameObject: a named node in the scene holding components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool keepOnLoad;
		internal bool isTemplate;
		internal bool isResource;
		internal bool builtInScene;
		Transform transformComponent;

		public string tag = "Untagged";
		public int layer;
		public bool isStatic;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, null)
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
			transformComponent = (Transform)Engine.CreateComponent(this, rect ? typeof(RectTransform) : typeof(Transform));
			this.components.Add(transformComponent);
			Engine.Register(this);
			if (components != null)
				foreach (Type t in components)
					AddComponent(t);
		}

		public Transform transform
		{
			get { return transformComponent; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return activeFlag; }
		}

		// Active along its parents (a template's objects too, as a prefab asset's are).
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transformComponent; t != null; t = t.parentTransform)
					if (!t.gameObject.activeFlag)
						return false;
				return true;
			}
		}

		// The loaded scene for an object in it; an invalid scene for a template (a prefab).
		public SceneManagement.Scene scene
		{
			get { return Engine.InScene(this) ? SceneManagement.SceneManager.GetActiveScene() : default(SceneManagement.Scene); }
		}

		// Active and in the scene (not a template, not destroyed): what runs and what Find sees.
		internal bool engineActive
		{
			get { return activeInHierarchy && Engine.InScene(this); }
		}

		public void SetActive(bool value)
		{
			if (activeFlag == value)
				return;
			activeFlag = value;
			Engine.Refresh(this);
		}

		internal void ReplaceTransform(Type type)
		{
			Transform old = transformComponent;
			Transform t = (Transform)Engine.CreateComponent(this, type);
			t.SetLocal(old);
			t.parentTransform = old.parentTransform;
			if (t.parentTransform != null)
				t.parentTransform.children[t.parentTransform.children.IndexOf(old)] = t;
			t.children.AddRange(old.children);
			foreach (Transform child in t.children)
				child.parentTransform = t;
			old.children.Clear();
			components[components.IndexOf(old)] = t;
			transformComponent = t;
			old.engineDestroyed = true;
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent: '" + componentType + "' is not a component type that can be added.");
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (!componentType.IsInstanceOfType(transformComponent))
					ReplaceTransform(componentType);
				return transformComponent;
			}
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && GetComponent(t) == null)
						AddComponent(t);
			Component c = Engine.CreateComponent(this, componentType);
			components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				Serialization.ApplyDefaults(mb);
				Engine.Register(mb);
				Engine.UpdateState(mb);
			}
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T && !c.engineDestroyed)
					return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.engineDestroyed)
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			GetComponents(list);
			return list.ToArray();
		}

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			foreach (Component c in components)
				if (c is T && !c.engineDestroyed)
					results.Add((T)(object)c);
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.engineDestroyed)
					list.Add(c);
			return list.ToArray();
		}

		void CollectInChildren(Type type, bool includeInactive, List<Component> into, bool firstOnly)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.engineDestroyed)
				{
					into.Add(c);
					if (firstOnly)
						return;
				}
			foreach (Transform child in transformComponent.children)
			{
				child.gameObject.CollectInChildren(type, includeInactive, into, firstOnly);
				if (firstOnly && into.Count > 0)
					return;
			}
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentInChildren(type, false);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, includeInactive, list, true);
			return list.Count > 0 ? list[0] : null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(typeof(T), includeInactive, list, false);
			T[] result = new T[list.Count];
			for (int i = 0; i < list.Count; i++)
				result[i] = (T)(object)list[i];
			return result;
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponentsInChildren<T>(includeInactive));
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, includeInactive, list, false);
			return list.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transformComponent; t != null; t = t.parentTransform)
				if (t.gameObject.activeInHierarchy)
				{
					Component c = t.gameObject.GetComponent(type);
					if (c != null)
						return c;
				}
			return null;
		}

		// ---- messages ----

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!engineActive)
				return;
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.engineDestroyed)
					received |= Engine.Send(c, methodName, value, value != null);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName)
		{
			BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!engineActive)
				return;
			SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
			foreach (Transform child in transformComponent.children.ToArray())
				child.gameObject.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
		}

		// ---- find ----

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.gameObjects.ToArray())
			{
				if (go.engineDestroyed || go.name != parts[0] || (fromRoot && go.transformComponent.parentTransform != null))
					continue;
				Transform t = parts.Length > 1 ? go.transformComponent.Find(string.Join("/", parts, 1, parts.Length - 1)) : go.transformComponent;
				if (t != null && t.gameObject.engineActive)
					return t.gameObject;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		/// <summary>
		/// An unknown tag simply matches nothing in this stub, giving null here and an empty array
		/// from FindGameObjectsWithTag, whereas Unity throws a UnityException for a tag that is not
		/// defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.gameObjects.ToArray())
				if (!go.engineDestroyed && go.tag == tag && go.engineActive)
					return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.gameObjects.ToArray())
				if (!go.engineDestroyed && go.tag == tag && go.engineActive)
					list.Add(go);
			return list.ToArray();
		}
	}
}
