// Stand-in for Unity's player loop (no Unity counterpart by this name): steps frames, runs the script
// lifecycle (Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnGUI, OnDisable, OnDestroy),
// coroutines, invokes, end-of-frame destroys and scene loads. The host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public const float frameTime = 1f / 60f;

		// Set by Application.Quit.
		public static bool quitRequested;

		// The host's scene builder: creates the scene's objects for a name; false if it knows no such scene.
		public static Func<string, bool> sceneBuilder;

		// The physics stand-in's step, called after each round of FixedUpdate.
		public static Action physicsStep;

		// One frame of 1/60 s game time.
		public static void Step()
		{
			Engine.Step();
		}

		// Runs build with Awake/OnEnable held back, then wakes what it built (as a scene load does).
		public static void Build(Action build)
		{
			Engine.Build(build);
		}

		// Stand-in extra for tests: destroys every object in the scene and every one kept by DontDestroyOnLoad
		// (templates and Resources stay), drops pending loads, destroys, coroutines and invokes, and starts
		// time, input, cursor and quality afresh.
		public static void Reset()
		{
			Engine.Reset();
		}

		// Keeps a root GameObject aside as a template (a prefab): outside the scene, never updated, never found.
		public static void MakeTemplate(GameObject go)
		{
			Engine.MakeTemplate(go);
		}
	}

	sealed class ReferenceComparer : IEqualityComparer<object>
	{
		public static readonly ReferenceComparer instance = new ReferenceComparer();
		public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
		public int GetHashCode(object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
	}

	static class Engine
	{
		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static int building;
		static bool buildingScene;
		internal static bool inFrame;
		internal static bool inFixedStep;
		static bool compactNeeded;
		internal static bool quitPending;
		static bool loading;
		static float fixedAccumulator;

		internal static string pendingScene;
		internal static AsyncOperation pendingOperation;

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
			public float rate;
			public bool cancelled;
		}

		internal static void Reset()
		{
			foreach (GameObject go in gameObjects.ToArray())
				if (!go.engineDestroyed && !go.isTemplate && go.transform.parentTransform == null)
					DestroyNow(go);
			compactNeeded = true;
			Compact();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			pendingScene = null;
			pendingOperation = null;
			quitPending = false;
			EngineLoop.quitRequested = false;
			fixedAccumulator = 0f;
			Time.Reset();
			Input.Clear();
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
			QualitySettings.SetQualityLevel(QualitySettings.defaultLevel);
			SceneManager.SetActiveScene(null);
		}

		// ---- registration and state ----

		internal static void Register(GameObject go)
		{
			gameObjects.Add(go);
			if (building > 0 && buildingScene)
				go.builtInScene = true;
		}

		internal static void Register(MonoBehaviour mb)
		{
			behaviours.Add(mb);
		}

		internal static bool InScene(GameObject go)
		{
			Transform t = go.transform;
			while (t.parentTransform != null)
				t = t.parentTransform;
			return !t.gameObject.isTemplate && !t.gameObject.engineDestroyed;
		}

		internal static void Build(Action build)
		{
			building++;
			try
			{
				build();
			}
			finally
			{
				building--;
			}
			if (building == 0)
				RefreshAll();
		}

		internal static void MakeTemplate(GameObject go)
		{
			if (go == null)
				return;
			go.transform.SetParent(null, false);
			go.isTemplate = true;
			go.builtInScene = building > 0 && buildingScene;
			Refresh(go);
		}

		static void RefreshAll()
		{
			foreach (GameObject go in gameObjects.ToArray())
				if (!go.engineDestroyed && !go.isTemplate && go.transform.parentTransform == null)
					Refresh(go);
		}

		// Brings every script under go in line with its active and enabled flags.
		internal static void Refresh(GameObject go)
		{
			if (building > 0 || go == null)
				return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
					UpdateState(mb);
			}
			foreach (Transform child in go.transform.children.ToArray())
				Refresh(child.gameObject);
		}

		internal static void UpdateState(MonoBehaviour mb)
		{
			if (building > 0 || mb.engineDestroyed || mb.gameObject == null)
				return;
			bool active = mb.gameObject.engineActive;
			if (active && !mb.engineAwoken)
			{
				mb.engineAwoken = true;
				CallMessage(mb, "Awake");
				if (mb.engineDestroyed)
					return;
				active = mb.gameObject.engineActive;
			}
			bool want = active && mb.enabled;
			if (want != mb.engineLive)
			{
				mb.engineLive = want;
				CallMessage(mb, want ? "OnEnable" : "OnDisable");
			}
			if (!active)
				StopCoroutines(mb, null);
		}

		// ---- messages ----

		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> table;
			if (!methodCache.TryGetValue(type, out table))
				methodCache[type] = table = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if (!table.TryGetValue(name, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
							list.Add(m);
				table[name] = found = list.ToArray();
			}
			return found;
		}

		internal static MethodInfo FindMethod(Type type, string name, bool withArgument)
		{
			MethodInfo[] ms = Methods(type, name);
			foreach (MethodInfo m in ms)
				if (m.GetParameters().Length == (withArgument ? 1 : 0))
					return m;
			return ms.Length > 0 ? ms[0] : null;
		}

		internal static void ReportException(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			Debug.LogException(e);
		}

		// Calls a method by name (any visibility) with an optional argument; true if one was found.
		internal static bool Send(Object target, string name, object value, bool hasValue)
		{
			MethodInfo m = FindMethod(target.GetType(), name, hasValue);
			if (m == null)
				return false;
			object result = null;
			try
			{
				result = m.Invoke(target, m.GetParameters().Length == 1 ? new object[] { value } : null);
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			IEnumerator routine = result as IEnumerator;
			MonoBehaviour mb = target as MonoBehaviour;
			if (routine != null && mb != null)
				mb.StartCoroutine(routine);
			return true;
		}

		static void CallMessage(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, false);
			if (m != null && m.GetParameters().Length == 0)
				Send(mb, name, null, false);
		}

		static Action Bind(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, false);
			if (m == null || m.GetParameters().Length != 0 || m.ReturnType != typeof(void))
				return null;
			return (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
		}

		static void Run(MonoBehaviour mb, int which)
		{
			if (mb.engineMessages == null)
				mb.engineMessages = new Action[] { Bind(mb, "FixedUpdate"), Bind(mb, "Update"), Bind(mb, "LateUpdate"), Bind(mb, "OnGUI") };
			Action a = mb.engineMessages[which];
			if (a == null)
				return;
			try
			{
				a();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
		}

		static void RunPhase(int which)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.engineLive && mb.engineStarted && !mb.engineDestroyed)
					Run(mb, which);
		}

		internal static void Broadcast(string name)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.engineLive && !mb.engineDestroyed)
					CallMessage(mb, name);
		}

		// ---- the frame ----

		internal static void Step()
		{
			inFrame = true;
			try
			{
				Time.BeginFrame(EngineLoop.frameTime);

				foreach (MonoBehaviour mb in behaviours.ToArray())
					if (mb.engineLive && !mb.engineStarted && !mb.engineDestroyed)
					{
						mb.engineStarted = true;
						CallMessage(mb, "Start");
					}

				fixedAccumulator += Time.deltaTime;
				while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime)
				{
					fixedAccumulator -= Time.fixedDeltaTime;
					inFixedStep = true;
					try
					{
						Time.fixedTime += Time.fixedDeltaTime;
						RunPhase(0);
						if (EngineLoop.physicsStep != null)
						{
							try
							{
								EngineLoop.physicsStep();
							}
							catch (Exception e)
							{
								ReportException(e);
							}
						}
						ResumeCoroutines(WaitKind.FixedUpdate);
					}
					finally
					{
						inFixedStep = false;
					}
				}

				RunPhase(1);
				RunInvokes();
				ResumeCoroutines(WaitKind.Frame);
				RunPhase(2);
				Event.current = Event.FromInput();
				// OnGUI runs once per frame here, with Event.current built from this frame's
				// input, whereas Unity calls OnGUI several times a frame, once per event such as
				// layout, repaint and each input event.
				RunPhase(3);
				Event.current = null;
				ResumeCoroutines(WaitKind.EndOfFrame);
				EndOfFrame();
			}
			finally
			{
				inFrame = false;
			}
		}

		static void EndOfFrame()
		{
			if (destroyQueue.Count > 0)
			{
				List<KeyValuePair<Object, float>> due = destroyQueue.FindAll(p => p.Value <= Time.time);
				destroyQueue.RemoveAll(p => p.Value <= Time.time);
				foreach (KeyValuePair<Object, float> p in due)
					DestroyNow(p.Key);
			}
			if (pendingScene != null && (pendingOperation == null || pendingOperation.allowSceneActivation))
			{
				string name = pendingScene;
				AsyncOperation op = pendingOperation;
				pendingScene = null;
				pendingOperation = null;
				LoadSceneNow(name);
				if (op != null)
					op.Finish();
			}
			// Quitting here only broadcasts OnApplicationQuit at the end of the frame, and frames
			// go on for as long as the host keeps calling Step, whereas Unity's quit ends the
			// player.
			if (quitPending)
			{
				quitPending = false;
				Broadcast("OnApplicationQuit");
			}
			Compact();
		}

		static void Compact()
		{
			if (!compactNeeded)
				return;
			compactNeeded = false;
			gameObjects.RemoveAll(g => g.engineDestroyed);
			behaviours.RemoveAll(b => b.engineDestroyed);
			coroutines.RemoveAll(c => c.done);
			invokes.RemoveAll(i => i.cancelled);
		}

		// ---- scenes ----

		internal static void LoadScene(string name, AsyncOperation op)
		{
			// A load asked for inside a frame, while building, during another load or with an
			// AsyncOperation waits for the end of the current frame, but one asked for by host
			// code between frames happens at once, whereas Unity's SceneManager.LoadScene always
			// finishes in a later frame.
			if (inFrame || building > 0 || loading || op != null)
			{
				pendingScene = name;
				pendingOperation = op;
				return;
			}
			LoadSceneNow(name);
		}

		static void LoadSceneNow(string name)
		{
			loading = true;
			try
			{
				Load(name);
			}
			finally
			{
				loading = false;
			}
		}

		static void Load(string name)
		{
			// The old scene's roots are destroyed before the builder is asked, so a name the host
			// does not know still leaves an emptied scene, whereas Unity logs an error for a scene
			// it cannot load and keeps the loaded one.
			foreach (GameObject go in gameObjects.ToArray())
			{
				if (go.engineDestroyed || go.transform.parentTransform != null)
					continue;
				if (go.isTemplate ? go.builtInScene && !go.isResource : !go.keepOnLoad)
					DestroyNow(go);
			}
			Compact();
			SceneManager.SetActiveScene(name);
			Time.LevelLoaded();
			bool built = false;
			building++;
			buildingScene = true;
			try
			{
				built = EngineLoop.sceneBuilder != null && EngineLoop.sceneBuilder(name);
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			finally
			{
				building--;
				buildingScene = building > 0 && buildingScene;
			}
			if (!built)
				Debug.LogError("Scene '" + name + "' couldn't be loaded: the host has no builder for it.");
			if (building == 0)
				RefreshAll();
		}

		// ---- destroy ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.engineDestroyed)
				return;
			compactNeeded = true;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				DestroyTree(go);
				Transform parent = go.transform.parentTransform;
				if (parent != null)
					parent.children.Remove(go.transform);
				return;
			}
			Component c = obj as Component;
			if (c is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			if (c != null)
			{
				DestroyComponent(c);
				if (c.gameObject != null)
					c.gameObject.components.Remove(c);
				return;
			}
			obj.engineDestroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (mb.engineLive)
				{
					mb.engineLive = false;
					CallMessage(mb, "OnDisable");
				}
				if (mb.engineAwoken && !mb.engineDestroyed)
					CallMessage(mb, "OnDestroy");
				StopCoroutines(mb, null);
				CancelInvokes(mb, null);
			}
			c.engineDestroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray())
				DestroyTree(child.gameObject);
			foreach (Component c in go.components.ToArray())
				if (!(c is Transform))
					DestroyComponent(c);
			go.transform.engineDestroyed = true;
			go.engineDestroyed = true;
		}

		// ---- find ----

		internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
		{
			bool wantObjects = type.IsAssignableFrom(typeof(GameObject));
			bool wantComponents = type.IsInterface || typeof(Component).IsAssignableFrom(type) || type == typeof(Object);
			foreach (GameObject go in gameObjects.ToArray())
			{
				if (go.engineDestroyed)
					continue;
				if (!includeInactive && !go.engineActive)
					continue;
				if (wantObjects)
					yield return go;
				if (wantComponents)
					foreach (Component c in go.components.ToArray())
						if (!c.engineDestroyed && type.IsInstanceOfType(c))
							yield return c;
			}
		}

		// ---- coroutines ----

		internal enum WaitKind { Frame, FixedUpdate, EndOfFrame }

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
				return null;
			if (owner.gameObject == null || !owner.gameObject.engineActive || owner.engineDestroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.routine = routine;
			c.methodName = methodName;
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines)
				if (!c.done && c.owner == (object)owner && (match == null || match(c)))
				{
					c.done = true;
					compactNeeded = true;
				}
		}

		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					ReportException(e);
					c.done = true;
					compactNeeded = true;
					return;
				}
				if (c.done)
					return;
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count == 0)
					{
						c.done = true;
						compactNeeded = true;
						return;
					}
					continue;
				}
				object y = top.Current;
				c.waitFrame = Time.frameCount;
				c.waitKind = WaitKind.Frame;
				c.waitTime = 0f;
				c.waitFor = null;
				if (y is IEnumerator)
				{
					c.stack.Push((IEnumerator)y);
					continue;
				}
				if (y is WaitForSeconds)
					c.waitTime = Time.time + ((WaitForSeconds)y).seconds;
				else if (y is WaitForEndOfFrame)
					c.waitKind = WaitKind.EndOfFrame;
				else if (y is WaitForFixedUpdate)
					c.waitKind = WaitKind.FixedUpdate;
				else if (y is Coroutine || y is AsyncOperation)
					c.waitFor = y;
				return;
			}
		}

		static bool Ready(Coroutine c, WaitKind kind)
		{
			if (c.done || c.waitKind != kind)
				return false;
			if (kind == WaitKind.Frame)
			{
				if (Time.frameCount <= c.waitFrame || Time.time < c.waitTime)
					return false;
				Coroutine other = c.waitFor as Coroutine;
				if (other != null && !other.done)
					return false;
				AsyncOperation op = c.waitFor as AsyncOperation;
				if (op != null && !op.isDone)
					return false;
			}
			return true;
		}

		static void ResumeCoroutines(WaitKind kind)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (Ready(c, kind))
					Advance(c);
		}

		// ---- invokes ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
		{
			InvokeEntry e = new InvokeEntry();
			e.owner = owner;
			e.method = method;
			e.time = Time.time + Math.Max(0f, delay);
			e.rate = rate;
			invokes.Add(e);
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			foreach (InvokeEntry e in invokes)
				if (e.owner == (object)owner && (method == null || e.method == method))
				{
					e.cancelled = true;
					compactNeeded = true;
				}
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			foreach (InvokeEntry e in invokes)
				if (!e.cancelled && e.owner == (object)owner && (method == null || e.method == method))
					return true;
			return false;
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (e.cancelled || Time.time < e.time)
					continue;
				if (e.owner.engineDestroyed)
				{
					e.cancelled = true;
					compactNeeded = true;
					continue;
				}
				if (e.rate > 0f)
					e.time += e.rate;
				else
				{
					e.cancelled = true;
					compactNeeded = true;
				}
				if (!Send(e.owner, e.method, null, false))
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
			}
		}

		// ---- components ----

		internal static Component CreateComponent(GameObject go, Type type)
		{
			Component c = (Component)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
			c.attachedGameObject = go;
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (ctor != null)
			{
				try
				{
					ctor.Invoke(c, null);
				}
				catch (Exception e)
				{
					ReportException(e);
				}
			}
			return c;
		}

		// ---- instantiate ----

		internal static Object Clone(Object original, Transform parent, bool worldPositionStays, bool hasPose, Vector3 position, Quaternion rotation)
		{
			if (ReferenceEquals(original, null) || original.engineDestroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (source == null && original is Component)
				source = ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceComparer.instance);
			if (source == null)
				return Serialization.CloneAsset(original, map);

			GameObject root;
			building++;
			try
			{
				root = CloneTree(source, map);
				foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
					if (pair.Key is Component)
						Serialization.CopyComponent((Component)pair.Key, (Component)pair.Value, map);
				root.name = source.name + "(Clone)";
				Transform t = root.transform;
				if (hasPose)
				{
					if (parent != null)
						t.SetParent(parent, false);
					t.position = position;
					t.rotation = rotation;
				}
				else if (parent != null)
				{
					t.SetParent(parent, false);
					if (worldPositionStays)
					{
						t.position = source.transform.position;
						t.rotation = source.transform.rotation;
					}
				}
				else if (source.transform.parentTransform != null)
				{
					t.position = source.transform.position;
					t.rotation = source.transform.rotation;
				}
			}
			finally
			{
				building--;
			}
			Refresh(root);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name);
			map[source] = go;
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeFlag = source.activeFlag;
			go.isStatic = source.isStatic;
			if (source.transform is RectTransform && !(go.transform is RectTransform))
				go.ReplaceTransform(typeof(RectTransform));
			map[source.transform] = go.transform;
			go.transform.SetLocal(source.transform);
			foreach (Component c in source.components)
			{
				if (c is Transform || c.engineDestroyed)
					continue;
				Component copy = CreateComponent(go, c.GetType());
				go.components.Add(copy);
				MonoBehaviour mb = copy as MonoBehaviour;
				if (mb != null)
					Register(mb);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.SetParent(go.transform, false);
			}
			return go;
		}
	}
}
