// Stand-in for the Unity 4 player loop: the host drives it. It keeps the scene's objects, calls the
// script messages by name (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnGUI,
// OnTriggerEnter, OnApplicationPause/Quit), runs coroutines, steps scaled time at a fixed frame
// rate, destroys at the end of a frame and loads scenes through the host's scene list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// The host's scene list: each entry makes the scene's objects and names its furniture.
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static float FrameTime = 1f / 30f;
		public static TextWriter Out = Console.Out;
		public static bool QuitRequested;
		// Exceptions thrown by scripts: logged and counted, the frame goes on as in Unity.
		public static int Errors;
		public static int FrameCount { get; private set; }

		internal static float time, deltaTime, realtime, timeScale = 1;
		internal static string loadedLevel = "";
		static string _pendingLevel;
		static bool _building;
		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly HashSet<string> _furniture = new HashSet<string>();
		static readonly List<Routine> _routines = new List<Routine>();
		static readonly List<KeyValuePair<Object, float>> _doomed = new List<KeyValuePair<Object, float>>();
		static readonly HashSet<long> _touching = new HashSet<long>();
		internal static readonly HashSet<long> ignoredPairs = new HashSet<long>();
		internal static KeyCode? keyUp;

		class Routine
		{
			public MonoBehaviour owner; public string name; public Coroutine handle;
			public Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public float waitUntil; public int frame; public Coroutine waitFor;
		}

		// ---- the host's calls ----

		// Clears everything and loads the first scene at once.
		public static void Start(string scene, int seed)
		{
			foreach (GameObject go in _objects.ToArray()) DestroyNow(go);
			_objects.Clear(); _routines.Clear(); _doomed.Clear(); _touching.Clear(); ignoredPairs.Clear();
			time = realtime = deltaTime = 0; timeScale = 1; FrameCount = 0; QuitRequested = false; Errors = 0; _pendingLevel = null;
			Random.seed = seed;
			Resources.Clear();
			LoadNow(scene);
		}

		// Names the roots the scene holds as furniture: they and their children are blank objects made
		// on first lookup. A root that is not named here is not in the scene.
		public static void Furniture(params string[] roots) { foreach (string r in roots) _furniture.Add(r); }

		public static void Step()
		{
			realtime += FrameTime;
			deltaTime = FrameTime * timeScale;
			time += deltaTime;
			FrameCount++;

			RunStarts();
			foreach (Component c in Live())
			{
				if (c is MonoBehaviour mb) { if (mb.started && mb.enabledField && Alive(mb)) Call(mb, "Update"); }
				else if (Alive(c)) c.EngineUpdate();
			}
			RunRoutines();
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.started && mb.enabledField && Alive(mb)) Call(mb, "LateUpdate");
			if (keyUp != null)
			{
				Event.current = new Event { type = EventType.KeyUp, keyCode = keyUp.Value };
				foreach (MonoBehaviour mb in Behaviours()) if (mb.enabledField && Alive(mb)) Call(mb, "OnGUI");
				keyUp = null;
			}
			// Objects made during this frame start before their first physics step.
			RunStarts();
			Triggers();
			EndOfFrame();
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (!mb.started && mb.enabledField && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.started = true; Call(mb, "Start"); }
		}

		public static void Run(float seconds)
		{
			for (int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4); n > 0 && !QuitRequested; n--) Step();
		}

		// What the Unity player sends every script when the app goes to the background and back.
		public static void ApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }
		public static void ApplicationQuit() { Broadcast("OnApplicationQuit", null); QuitRequested = true; }
		public static void PressKey(KeyCode key) { keyUp = key; }

		// An object by its path (or plain name), an active one first, else an inactive one; nothing is
		// made here, neither furniture nor a blank object's child.
		public static GameObject Lookup(string path)
		{
			string[] parts = path.Split('/');
			GameObject inactive = null;
			foreach (GameObject go in SceneObjects())
			{
				if (go.name != parts[0] || (parts.Length > 1 && go.transform.parent != null)) continue;
				Transform t = go.transform;
				for (int i = 1; i < parts.Length && t != null; i++)
					t = t.children.FirstOrDefault(c => c.gameObject.name == parts[i] && !c.destroyed);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				if (t != null && inactive == null) inactive = t.gameObject;
			}
			return inactive;
		}

		static void Broadcast(string message, object arg)
		{
			foreach (MonoBehaviour mb in Behaviours()) if (Alive(mb)) Invoke(mb, message, arg, arg != null, false);
		}

		// ---- objects ----

		internal static bool loadingAsset;
		internal static void Register(GameObject go)
		{
			if (loadingAsset) { go.isAsset = true; return; }
			_objects.Add(go);
			if (_building) go.awake = false;
		}

		internal static IEnumerable<GameObject> SceneObjects() { return _objects.Where(g => !g.destroyed).ToArray(); }
		static bool Alive(Component c) { return !c.destroyed && c.gameObject.activeInHierarchy; }
		static Component[] Live() { return _objects.Where(g => !g.destroyed && g.awake && g.activeInHierarchy).SelectMany(g => g.components).ToArray(); }
		static MonoBehaviour[] Behaviours() { return Live().OfType<MonoBehaviour>().ToArray(); }

		internal static bool IsFurniture(string root) { return _furniture.Contains(root); }
		internal static GameObject MakeFurniture(string root)
		{
			var go = new GameObject(root) { blank = true };
			if (root.StartsWith("UI Root")) go.layer = 5;
			return go;
		}
		internal static Transform MakeBlankChild(Transform parent, string name)
		{
			bool wasLoading = loadingAsset;
			loadingAsset = parent.gameObject.isAsset;
			var go = new GameObject(name, true) { blank = true, layer = parent.gameObject.layer, awake = parent.gameObject.awake };
			loadingAsset = wasLoading;
			go.transform.SetParent(parent);
			go.transform.localPosition = Vector3.zero; go.transform.localRotation = Quaternion.identity; go.transform.localScale = Vector3.one;
			return go.transform;
		}

		internal static bool IsEngineOrPlugin(Type t)
		{
			return !t.IsInterface && (t.Assembly == typeof(Engine).Assembly || t.Assembly.GetName().Name == "Plugins");
		}
		internal static bool IsTweener(Type t)
		{
			for (; t != null; t = t.BaseType) if (t.Name == "UITweener") return true;
			return false;
		}
		internal static Type Concrete(Type t)
		{
			if (t == typeof(Collider)) return typeof(BoxCollider);
			if (t == typeof(Renderer)) return typeof(MeshRenderer);
			return t;
		}

		// Awake and OnEnable for a component added to an object that is already awake and active.
		internal static void Added(Component c)
		{
			GameObject go = c.gameObject;
			if (go.isAsset || !go.awake || !go.activeInHierarchy) return;
			Call(c, "Awake");
			if (c is Behaviour b && b.enabledField && !c.destroyed) Call(c, "OnEnable");
		}

		// Awake (first time) and OnEnable for a tree that has just become active or been made.
		internal static void Activate(GameObject go)
		{
			if (go.isAsset || go.destroyed || !go.activeInHierarchy) return;
			bool first = !go.awake;
			go.awake = true;
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed) continue;
				if (first) Call(c, "Awake");
				if (c is Behaviour b && b.enabledField && !c.destroyed && go.activeInHierarchy) Call(c, "OnEnable");
			}
			foreach (Transform t in go.transform.children.ToArray()) Activate(t.gameObject);
		}
		internal static void Deactivate(GameObject go)
		{
			if (go.awake)
				foreach (Component c in go.components.ToArray())
					if (c is Behaviour b && b.enabledField && !c.destroyed) Call(c, "OnDisable");
			_routines.RemoveAll(r => r.owner.gameObject == go);
			foreach (Transform t in go.transform.children.ToArray())
				if (t.gameObject.activeSelf) Deactivate(t.gameObject);
		}

		internal static void ScheduleDestroy(Object obj, float t) { _doomed.Add(new KeyValuePair<Object, float>(obj, time + t)); }

		static void EndOfFrame()
		{
			foreach (var d in _doomed.ToArray())
				if (d.Value <= time + 1e-5f) { _doomed.Remove(d); DestroyNow(d.Key); }
			if (_pendingLevel != null) { string s = _pendingLevel; _pendingLevel = null; LoadNow(s); }
		}

		static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) Deactivate(go);
				DestroyTree(go);
				go.transform.parent?.children.Remove(go.transform);
			}
			else if (obj is Component c)
			{
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c is Behaviour b && b.enabledField && c.gameObject.awake && c.gameObject.activeInHierarchy) Call(c, "OnDisable");
				if (c.gameObject.awake) Call(c, "OnDestroy");
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				_routines.RemoveAll(r => r.owner == c);
			}
			else obj.destroyed = true;
		}
		static void DestroyTree(GameObject go)
		{
			foreach (Transform t in go.transform.children.ToArray()) DestroyTree(t.gameObject);
			if (go.awake) foreach (Component c in go.components.ToArray()) if (!(c is Transform)) Call(c, "OnDestroy");
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
			_objects.Remove(go);
			_routines.RemoveAll(r => r.owner.gameObject == go);
		}

		// ---- scenes ----

		internal static void LoadLevel(string name) { _pendingLevel = name; }
		static void LoadNow(string name)
		{
			if (!Scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not in the host's scene list.");
			foreach (GameObject go in _objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			_furniture.Clear();
			loadedLevel = name;
			int first = _objects.Count;
			_building = true;
			try { Scenes[name](); }
			finally { _building = false; }
			foreach (GameObject go in _objects.Skip(first).Where(g => g.transform.parent == null).ToArray()) Activate(go);
		}

		// ---- messages ----

		static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
		static MethodInfo Method(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			if (_methods.TryGetValue(key, out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod);
			return _methods[key] = m;
		}

		internal static void Call(Component c, string message)
		{
			if (c is MonoBehaviour) Invoke((MonoBehaviour)c, message, null, false, false);
		}

		// Calls a method by name, as Unity does for messages: private methods of base classes count, a
		// missing argument is the parameter's default, an int argument becomes the float the method
		// takes, and an IEnumerator result runs as a coroutine (unless the caller starts it itself).
		internal static object Invoke(MonoBehaviour mb, string name, object arg, bool hasArg, bool forCoroutine)
		{
			MethodInfo m = Method(mb.GetType(), name);
			if (m == null) return null;
			object[] args = new object[0];
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				if (!hasArg) arg = pt.IsValueType ? Activator.CreateInstance(pt) : null;
				else if (arg != null && !pt.IsInstanceOfType(arg) && arg is IConvertible && pt.IsPrimitive) arg = Convert.ChangeType(arg, pt);
				args = new[] { arg };
			}
			object r;
			try { r = m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Error(mb, name, e.InnerException); return null; }
			if (!forCoroutine && r is IEnumerator) { StartCoroutine(mb, (IEnumerator)r, name); return null; }
			return r;
		}

		internal static void SendMessage(GameObject go, string name, object arg, bool hasArg)
		{
			bool found = false;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !c.destroyed && Method(mb.GetType(), name) != null) { found = true; Invoke(mb, name, arg, hasArg, false); }
			if (!found) Debug.Log("SendMessage " + name + " has no receiver on " + go.name + "!");
		}

		static void Error(Object where, string what, Exception e)
		{
			Errors++;
			Console.Error.WriteLine("error in " + where.name + "." + what + ": " + e);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var r = new Routine { owner = owner, name = name, handle = new Coroutine() };
			r.stack.Push(routine);
			if (Advance(r)) _routines.Add(r);
			return r.handle;
		}

		internal static void StopCoroutine(MonoBehaviour owner, string name)
		{
			foreach (Routine r in _routines.Where(r => r.owner == owner && r.name == name).ToArray())
			{ r.handle.done = true; _routines.Remove(r); }
		}

		static void RunRoutines()
		{
			foreach (Routine r in _routines.ToArray())
			{
				if (!_routines.Contains(r) || r.frame == FrameCount) continue;
				if (r.waitFor != null ? !r.waitFor.done : time + 1e-5f < r.waitUntil) continue;
				r.waitFor = null;
				if (!Advance(r)) _routines.Remove(r);
			}
		}

		// Runs a coroutine up to its next yield; false when it has ended.
		static bool Advance(Routine r)
		{
			while (true)
			{
				IEnumerator e = r.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Error(r.owner, r.name ?? "coroutine", ex); more = false; r.stack.Clear(); }
				if (!more)
				{
					if (r.stack.Count > 0) r.stack.Pop();
					if (r.stack.Count == 0) { r.handle.done = true; return false; }
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator) { r.stack.Push((IEnumerator)y); continue; }
				r.frame = FrameCount;
				r.waitUntil = y is WaitForSeconds ? time + ((WaitForSeconds)y).seconds : time;
				r.waitFor = y as Coroutine;
				return true;
			}
		}

		// ---- physics ----

		internal static IEnumerable<Collider> Colliders()
		{
			return Live().OfType<Collider>().Where(c => c.enabled && c.gameObject.layer != 5);
		}

		// OnTriggerEnter once, on both objects, when two colliders (one a trigger) start to overlap.
		static void Triggers()
		{
			Collider[] cs = Colliders().ToArray();
			var now = new HashSet<long>();
			var enter = new List<Collider[]>();
			for (int i = 0; i < cs.Length; i++)
				for (int j = i + 1; j < cs.Length; j++)
				{
					Collider a = cs[i], b = cs[j];
					if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject) continue;
					long key = PairKey(a, b);
					if (ignoredPairs.Contains(key) || !a.bounds.Intersects(b.bounds)) continue;
					now.Add(key);
					if (!_touching.Contains(key)) enter.Add(new[] { a, b });
				}
			_touching.Clear();
			_touching.UnionWith(now);
			foreach (Collider[] p in enter)
			{
				Trigger(p[0], p[1]);
				Trigger(p[1], p[0]);
			}
		}
		static void Trigger(Collider self, Collider other)
		{
			if (!self || !other || !self.gameObject.activeInHierarchy) return;
			foreach (Component c in self.gameObject.components.ToArray())
				if (c is MonoBehaviour mb && mb.enabledField && !c.destroyed && Method(mb.GetType(), "OnTriggerEnter") != null)
					Invoke(mb, "OnTriggerEnter", other, true, false);
		}
		internal static long PairKey(Collider a, Collider b)
		{
			long x = a.GetHashCode(), y = b.GetHashCode();
			return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
		}
	}
}
