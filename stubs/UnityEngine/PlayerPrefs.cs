// Stand-in for UnityEngine.PlayerPrefs (Unity engine, not in the repo): int/float/string values kept in a JSON file
// under Application.persistentDataPath, written on every change so progress survives a restart.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		/// <summary>
		/// Values can carry an "f" type tag, but this stub has no SetFloat or GetFloat, which
		/// Unity's PlayerPrefs provides.
		/// </summary>
		static Dictionary<string, string[]> values; // key -> [type (i|f|s), value]
		static string loadedFrom;
		static string FilePath => Path.Combine(HostLoop.DataPath, "PlayerPrefs.json");

		static Dictionary<string, string[]> Values
		{
			get
			{
				if (values != null && loadedFrom == FilePath) return values;
				loadedFrom = FilePath;
				values = new Dictionary<string, string[]>();
				try { if (File.Exists(FilePath)) values = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) ?? values; }
				catch (Exception e) { Debug.LogError("PlayerPrefs: unreadable " + FilePath + ": " + e.Message); }
				return values;
			}
		}
		internal static void Unload() { values = null; loadedFrom = null; }

		static void Put(string key, string type, string v) { Values[key] = new[] { type, v }; Save(); }
		static string Get(string key, string type) => Values.TryGetValue(key, out var e) && e[0] == type ? e[1] : null;

		public static void SetInt(string key, int value) => Put(key, "i", value.ToString(CultureInfo.InvariantCulture));
		public static void SetString(string key, string value) => Put(key, "s", value ?? "");
		public static int GetInt(string key, int defaultValue = 0) => Get(key, "i") is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Get(key, "s") ?? defaultValue;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void Save()
		{
			Directory.CreateDirectory(HostLoop.DataPath);
			var tmp = FilePath + ".tmp";
			File.WriteAllText(tmp, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
			File.Move(tmp, FilePath, true);
		}
		/// <summary>All saved keys and values (for the host's "state" command).</summary>
		public static IReadOnlyDictionary<string, string> Snapshot()
		{
			var d = new SortedDictionary<string, string>(StringComparer.Ordinal);
			foreach (var kv in Values) d[kv.Key] = kv.Value[1];
			return d;
		}
	}
}
