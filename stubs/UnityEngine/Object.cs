// Stand-in for the Unity 4 engine: Object, with Unity's null rules (a destroyed object equals null
// and tests false), Instantiate (a deep copy of a whole object), Destroy and DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		public static implicit operator bool(Object exists) { return !ReferenceEquals(exists, null) && !exists.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return this == (o as Object); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { if (obj) Engine.ScheduleDestroy(obj, t); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Instantiate(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Instantiate(original, (Action<GameObject>)(go => { go.transform.position = position; go.transform.rotation = rotation; }));
		}

		static Object Instantiate(Object original, Action<GameObject> place)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			// Any other object comes back as the same instance here, where Unity returns a copy.
			if (!(original is GameObject) && !(original is Component)) return original;
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(src, null, map);
			copy.name = src.name + "(Clone)";
			copy.transform.localPosition = src.transform.position;
			copy.transform.localRotation = src.transform.rotation;
			if (place != null) place(copy);
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			Engine.Activate(copy);
			return original is GameObject ? copy : map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, false);
			map[src] = go;
			go.tag = src.tag;
			go.layer = src.layer;
			go.blank = src.blank;
			go.activeSelf = src.activeSelf;
			Transform t = go.transform, st = src.transform;
			map[st] = t;
			if (parent != null) t.SetParent(parent);
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component nc = go.AddComponentQuiet(c.GetType());
				map[c] = nc;
			}
			foreach (Transform child in st.children) CopyTree(child.gameObject, t, map);
			return go;
		}

		// Copies the serialised state: values, structs, strings, arrays and lists; references to
		// objects of the copied tree point at their copies. Other class fields keep their defaults.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour) ((Behaviour)to).enabledField = ((Behaviour)from).enabledField;
			// Private fields are copied too here, while Unity copies only public fields and those
			// marked SerializeField.
			for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					object v = f.GetValue(from);
					if (CopyValue(f.FieldType, v, map, out object nv)) f.SetValue(to, nv);
				}
		}

		static bool CopyValue(Type type, object v, Dictionary<Object, Object> map, out object result)
		{
			result = v;
			if (v == null) return !(type.IsClass && !typeof(Object).IsAssignableFrom(type) && type != typeof(string) && !type.IsArray);
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType) return true;
			if (v is Object)
			{
				if (map.TryGetValue((Object)v, out Object m)) result = m;
				return true;
			}
			if (type.IsArray)
			{
				var a = (Array)v;
				var na = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					if (CopyValue(type.GetElementType(), a.GetValue(i), map, out object e)) na.SetValue(e, i);
				result = na;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (object e in (IList)v)
					list.Add(CopyValue(type.GetGenericArguments()[0], e, map, out object ne) ? ne : null);
				result = list;
				return true;
			}
			return false;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
