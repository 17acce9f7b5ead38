// Stand-in for the Unity 4 engine: GameObject, with names, tags, active state, components, and
// the look-ups by name and path (scene furniture the code names is made blank on first lookup).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		// A blank placeholder: scene furniture or an asset nothing describes; missing children and
		// engine or plug-in components are made on lookup, as the scene would have held them.
		internal bool blank;
		internal bool isAsset;
		internal bool awake;
		Transform _transform;

		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; internal set; } = true;

		public GameObject(string name) : this(name, true) { }
		public GameObject() : this("New Game Object", true) { }

		internal GameObject(string name, bool register)
		{
			this.name = name;
			_transform = new Transform();
			_transform.gameObject = this;
			components.Add(_transform);
			awake = register;
			Engine.Register(this);
		}

		public Transform transform { get { return _transform; } }
		public bool activeInHierarchy { get { for (Transform t = _transform; t != null; t = t.parent) if (!t.gameObject.activeSelf) return false; return !destroyed; } }

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!was && activeInHierarchy) Engine.Activate(this);
			else if (was && !activeInHierarchy) Engine.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return AddComponent(type, false); }

		// A tween the scene held waits, off, until the code plays it.
		Component AddComponent(Type type, bool asScene)
		{
			Component c = AddComponentQuiet(type);
			if (asScene && c is Behaviour b && Engine.IsTweener(type)) b.enabledField = false;
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(Engine.Concrete(r.m_Type0));
			Engine.Added(c);
			return c;
		}

		internal Component AddComponentQuiet(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (c && type.IsInstanceOfType(c)) return c;
			if (blank && Engine.IsEngineOrPlugin(type)) return AddComponent(Engine.Concrete(type), true);
			return null;
		}

		// By name, the type or one of its base types, as a script is looked up by its class name.
		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				for (Type t = c.GetType(); t != null && c; t = t.BaseType)
					if (t.Name == type) return c;
			return null;
		}

		public T[] GetComponents<T>() where T : Component { return components.OfType<T>().Where(c => c).ToArray(); }

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			var list = new List<T>();
			Collect(this, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, List<T> list) where T : Component
		{
			if (!go.activeInHierarchy) return;
			list.AddRange(go.GetComponents<T>());
			foreach (Transform c in go.transform.children) Collect(c.gameObject, list);
		}

		public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false); }
		public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true); }

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		// Active objects only. "a/b/c" starts at a root object; a plain name matches any object.
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			if (parts.Length == 1)
			{
				foreach (GameObject go in Engine.SceneObjects())
					if (go.name == name && go.activeInHierarchy) return go;
				return Engine.IsFurniture(name) ? Engine.MakeFurniture(name) : null;
			}
			GameObject root = Engine.SceneObjects().FirstOrDefault(g => g.transform.parent == null && g.name == parts[0]);
			if (root == null)
			{
				if (!Engine.IsFurniture(parts[0])) return null;
				root = Engine.MakeFurniture(parts[0]);
			}
			Transform t = root.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
			return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}
}
