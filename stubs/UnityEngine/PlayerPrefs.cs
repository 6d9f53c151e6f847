// Stand-in for Unity's engine (UnityEngine): PlayerPrefs kept in a text file (environment PLAYER_PREFS, default
// playerprefs.txt in the working folder), one `key<TAB>type<TAB>value` line each, written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static Dictionary<string, KeyValuePair<string, string>> data;
		static string loadedPath;

		public static string FilePath { get { return Environment.GetEnvironmentVariable("PLAYER_PREFS") ?? "playerprefs.txt"; } }

		/// <summary>
		/// The store is reread whenever PLAYER_PREFS names a different path, so changing the
		/// variable switches to another file, while Unity keeps one store per product.
		/// </summary>
		static Dictionary<string, KeyValuePair<string, string>> Data
		{
			get
			{
				string path = FilePath;
				if (data != null && path == loadedPath) return data;
				loadedPath = path;
				data = new Dictionary<string, KeyValuePair<string, string>>();
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path))
					{
						string[] p = line.Split('\t');
						if (p.Length == 3) data[Unescape(p[0])] = new KeyValuePair<string, string>(p[1], Unescape(p[2]));
					}
				return data;
			}
		}

		internal static void Reload() { data = null; }

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		static string Get(string key, string type)
		{
			KeyValuePair<string, string> v;
			return key != null && Data.TryGetValue(key, out v) && v.Key == type ? v.Value : null;
		}

		static void Set(string key, string type, string value)
		{
			Data[key] = new KeyValuePair<string, string>(type, value ?? "");
			Save();
		}

		public static void Save()
		{
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, KeyValuePair<string, string>> e in Data)
				b.Append(Escape(e.Key)).Append('\t').Append(e.Value.Key).Append('\t').Append(Escape(e.Value.Value)).Append('\n');
			File.WriteAllText(FilePath, b.ToString());
		}

		public static bool HasKey(string key) { return key != null && Data.ContainsKey(key); }
		public static void DeleteKey(string key) { if (key != null && Data.Remove(key)) Save(); }
		public static void DeleteAll() { Data.Clear(); Save(); }

		public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "string", value); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			string v = Get(key, "int"); int r;
			return v != null && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			string v = Get(key, "float"); float r;
			return v != null && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out r) ? r : defaultValue;
		}

		public static string GetString(string key, string defaultValue) { return Get(key, "string") ?? defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
	}
}
