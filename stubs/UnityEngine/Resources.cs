// Stand-in for the Unity 4 engine: Resources.Load reads the project's Resources/ folder.
// <path>.txt describes a prefab in plain text; <path>.png / .mat / .ogg (blank files) stand for a
// texture, material or sound; anything else loads as a blank placeholder object named after the path.
//
// Prefab text: one line a component, "TypeName field=value ...", on the current object; "[a/b]" makes
// the child a/b the current object ("[]" the root); "@ tag=x layer=n active=false position=x,y,z
// rotation=x,y,z scale=x,y,z" sets the current object; "#" starts a comment. Values: numbers, true/false,
// enum names, words or "quoted text", vectors and colours as comma lists, arrays as a|b|c, res:path
// (another resource), obj:a/b (an object of this prefab, or its component of the field's type), and a
// plain word for an asset field (an animation clip, ...) names a blank asset.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public static class Resources
	{
		public static string Root = "Resources";
		static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

		internal static void Clear() { _cache.Clear(); }
		public static void UnloadUnusedAssets() { }

		public static Object Load(string path)
		{
			if (_cache.TryGetValue(path, out Object o)) return o;
			string file = Path.Combine(Root, path);
			if (File.Exists(file + ".png")) o = new Texture();
			else if (File.Exists(file + ".mat")) o = new Material();
			else if (File.Exists(file + ".ogg")) o = new AudioClip();
			else o = LoadPrefab(path, File.Exists(file + ".txt") ? File.ReadAllLines(file + ".txt") : null);
			o.name = Path.GetFileName(path);
			return _cache[path] = o;
		}

		static GameObject LoadPrefab(string path, string[] lines)
		{
			bool was = Engine.loadingAsset;
			Engine.loadingAsset = true;
			try
			{
				var root = new GameObject(Path.GetFileName(path)) { blank = true };
				if (lines == null) return root;
				var sets = new List<Action>();
				GameObject current = root;
				foreach (string raw in lines)
				{
					string line = raw.Trim();
					if (line.Length == 0 || line.StartsWith("#")) continue;
					if (line.StartsWith("["))
					{
						string p = line.Trim('[', ']');
						current = p.Length == 0 ? root : root.transform.Find(p).gameObject;
						continue;
					}
					List<string> words = Words(line);
					GameObject go = current;
					if (words[0] == "@") { SetObject(go, words.Skip(1)); continue; }
					Type type = FindType(words[0]);
					Component c = go.components.FirstOrDefault(x => x.GetType() == type);
					if (c == null)
					{
						foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
							if (!go.components.Any(x => r.m_Type0.IsInstanceOfType(x))) go.AddComponentQuiet(Engine.Concrete(r.m_Type0));
						c = go.AddComponentQuiet(type);
					}
					foreach (string w in words.Skip(1))
					{
						int eq = w.IndexOf('=');
						string field = w.Substring(0, eq), value = w.Substring(eq + 1);
						sets.Add(() => SetMember(c, field, value, root));
					}
				}
				foreach (Action a in sets) a();
				return root;
			}
			finally { Engine.loadingAsset = was; }
		}

		static List<string> Words(string line)
		{
			return Regex.Matches(line, "(?:[^\\s\"]+|\"[^\"]*\")+").Cast<Match>().Select(m => m.Value).ToList();
		}

		static void SetObject(GameObject go, IEnumerable<string> words)
		{
			foreach (string w in words)
			{
				string[] kv = w.Split(new[] { '=' }, 2);
				switch (kv[0])
				{
					case "tag": go.tag = kv[1]; break;
					case "layer": go.layer = int.Parse(kv[1]); break;
					case "active": go.activeSelf = bool.Parse(kv[1]); break;
					case "position": go.transform.localPosition = (Vector3)Parse(typeof(Vector3), kv[1], go); break;
					case "rotation": go.transform.localRotation = Quaternion.Euler((Vector3)Parse(typeof(Vector3), kv[1], go)); break;
					case "scale": go.transform.localScale = (Vector3)Parse(typeof(Vector3), kv[1], go); break;
					default: throw new FormatException("Unknown object setting '" + kv[0] + "'");
				}
			}
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
			}
			throw new FormatException("Unknown component type '" + name + "'");
		}

		static void SetMember(Component c, string name, string value, GameObject root)
		{
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (Type t = c.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, all | BindingFlags.DeclaredOnly);
				if (f != null) { f.SetValue(c, Parse(f.FieldType, value, root)); return; }
				PropertyInfo p = t.GetProperty(name, all | BindingFlags.DeclaredOnly);
				if (p != null && p.CanWrite) { p.SetValue(c, Parse(p.PropertyType, value, root)); return; }
			}
			throw new FormatException(c.GetType().Name + " has no field '" + name + "'");
		}

		static object Parse(Type type, string value, GameObject root)
		{
			var inv = CultureInfo.InvariantCulture;
			if (value.StartsWith("\"")) value = value.Trim('"');
			if (type.IsArray)
			{
				Type e = type.GetElementType();
				string[] parts = value.Length == 0 ? new string[0] : value.Split('|');
				Array a = Array.CreateInstance(e, parts.Length);
				for (int i = 0; i < parts.Length; i++) a.SetValue(Parse(e, parts[i], root), i);
				return a;
			}
			if (value.StartsWith("res:")) return Cast(Load(value.Substring(4)), type);
			if (value.StartsWith("obj:")) return Cast(root.transform.Find(value.Substring(4)).gameObject, type);
			if (type == typeof(string)) return value;
			// An animation clip or other asset the prefab names: a blank one of that name.
			if (typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
				return Activator.CreateInstance(type, true) is Object asset ? Named(asset, value) : null;
			if (type == typeof(bool)) return bool.Parse(value);
			if (type.IsEnum) return Enum.Parse(type, value);
			if (type.IsPrimitive) return Convert.ChangeType(value, type, inv);
			float[] n = value.Split(',').Select(s => float.Parse(s, inv)).ToArray();
			if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
			if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
			if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
			throw new FormatException("Cannot read a " + type.Name + " from '" + value + "'");
		}

		static Object Named(Object o, string name) { o.name = name; return o; }

		static object Cast(Object o, Type type)
		{
			if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return o;
		}
	}
}
