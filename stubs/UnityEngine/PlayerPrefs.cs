// Stand-in for the Unity 4 engine: PlayerPrefs, a real store kept in a file, so that a second start
// sees the first one's save. One "key<TAB>type<TAB>value" line a key.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string _path;
		static Dictionary<string, string> _store;

		// Where the store lives; the host sets it (a test points it at a folder of its own).
		public static string FilePath
		{
			get { return _path; }
			set { _path = value; _store = null; }
		}

		static Dictionary<string, string> Store
		{
			get
			{
				if (_store != null) return _store;
				_store = new Dictionary<string, string>();
				if (_path != null && File.Exists(_path))
					foreach (string line in File.ReadAllLines(_path, Encoding.UTF8))
					{
						string[] p = line.Split('\t');
						if (p.Length == 3) _store[Unescape(p[0])] = p[1] + "\t" + Unescape(p[2]);
					}
				return _store;
			}
		}

		public static void Save()
		{
			if (_path == null) return;
			string dir = Path.GetDirectoryName(Path.GetFullPath(_path));
			Directory.CreateDirectory(dir);
			var sb = new StringBuilder();
			foreach (var kv in Store)
			{
				int tab = kv.Value.IndexOf('\t');
				sb.Append(Escape(kv.Key)).Append('\t').Append(kv.Value.Substring(0, tab)).Append('\t').Append(Escape(kv.Value.Substring(tab + 1))).Append('\n');
			}
			File.WriteAllText(_path, sb.ToString(), Encoding.UTF8);
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Every set writes the whole file at once; Unity keeps changes in memory until Save or
		/// quit.
		/// </summary>
		static void Set(string key, string type, string value) { Store[key] = type + "\t" + value; Save(); }
		static string Get(string key, string type)
		{
			string v;
			if (!Store.TryGetValue(key, out v) || !v.StartsWith(type + "\t")) return null;
			return v.Substring(type.Length + 1);
		}

		public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v = Get(key, "int"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float defaultValue) { string v = Get(key, "float"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value) { Set(key, "string", value ?? ""); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, "string") ?? defaultValue; }
		public static bool HasKey(string key) { return Store.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Store.Remove(key)) Save(); }
	}
}
