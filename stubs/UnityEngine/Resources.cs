// Stand-in for UnityEngine.Resources, TextAsset and ScriptableObject (Unity engine, not in the repo): assets read from the
// Resources folder beside the program (text/bytes -> TextAsset, images -> Texture2D, sounds -> AudioClip), prefabs from the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes, string name) { data = bytes; objName = name; }
		public string text
		{
			get
			{
				using var r = new StreamReader(new MemoryStream(data), Encoding.UTF8, true);
				return r.ReadToEnd();
			}
		}
		public override string ToString() => text;
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.objName = "";
			foreach (var m in new[] { "Awake", "OnEnable" })
			{
				var mi = type.GetMethod(m, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				try { mi?.Invoke(so, null); } catch (Exception e) { Debug.LogException(e.InnerException ?? e); }
			}
			return so;
		}
	}

	public static class Resources
	{
		static readonly string[] textExt = { ".json", ".txt", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".md" };
		static readonly string[] imageExt = { ".png", ".jpg", ".jpeg" };
		static readonly string[] soundExt = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };
		static readonly Dictionary<string, Object> cache = new(StringComparer.OrdinalIgnoreCase);
		internal static void ClearCache() => cache.Clear();

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path)) return null;
			path = path.Replace('\\', '/').Trim('/');
			bool wantsPrefab = systemTypeInstance == typeof(GameObject) || typeof(Component).IsAssignableFrom(systemTypeInstance);
			Object o;
			if (wantsPrefab)
			{
				if (!cache.TryGetValue("#" + path, out o) && !(cache.TryGetValue(path, out o) && o is GameObject)) o = HostLoop.BuildPrefab(path);
			}
			else if (!cache.TryGetValue(path, out o)) o = FromFile(path) ?? (cache.TryGetValue("#" + path, out var p) ? p : HostLoop.BuildPrefab(path));
			if (o == null) return null;
			if (string.IsNullOrEmpty(o.objName)) o.objName = Path.GetFileName(path);
			if (o is GameObject) cache["#" + path] = o;
			if (!cache.ContainsKey(path)) cache[path] = o;
			if (systemTypeInstance.IsInstanceOfType(o)) return o;
			if (o is GameObject g && typeof(Component).IsAssignableFrom(systemTypeInstance)) return g.GetComponent(systemTypeInstance);
			return ConvertAsset(o, systemTypeInstance);
		}

		// Lets another stand-in offer conversions (e.g. a Sprite from a loaded Texture2D).
		public static Func<Object, Type, Object> Converter;
		static Object ConvertAsset(Object o, Type t) => Converter?.Invoke(o, t);

		public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			path = (path ?? "").Replace('\\', '/').Trim('/');
			var dir = ResolveDir(path);
			var res = new List<Object>();
			if (dir == null)
			{
				var single = Load(path, systemTypeInstance);
				if (single != null) res.Add(single);
				return res.ToArray();
			}
			var rootLen = Path.GetFullPath(HostLoop.ResourcesPath).TrimEnd('/').Length + 1;
			foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(x => x, StringComparer.Ordinal))
			{
				if (f.EndsWith(".meta")) continue;
				var rel = Path.GetFullPath(f).Substring(rootLen).Replace('\\', '/');
				var noExt = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
				var o = Load(noExt, systemTypeInstance);
				if (o != null && !res.Contains(o)) res.Add(o);
			}
			return res.ToArray();
		}

		/// <summary>
		/// Returns an operation that is already complete and frees nothing, unlike Unity, which
		/// unloads unreferenced assets over later frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var k in cache.Where(kv => ReferenceEquals(kv.Value, assetToUnload)).Select(kv => kv.Key).ToList()) cache.Remove(k);
		}

		// Case-insensitive lookup of a directory under ResourcesPath.
		static string ResolveDir(string rel)
		{
			var d = HostLoop.ResourcesPath;
			if (!Directory.Exists(d)) return null;
			foreach (var part in rel.Split('/', StringSplitOptions.RemoveEmptyEntries))
			{
				d = Directory.GetDirectories(d).FirstOrDefault(x => string.Equals(Path.GetFileName(x), part, StringComparison.OrdinalIgnoreCase));
				if (d == null) return null;
			}
			return d;
		}

		static Object FromFile(string path)
		{
			int slash = path.LastIndexOf('/');
			var dir = ResolveDir(slash < 0 ? "" : path.Substring(0, slash));
			if (dir == null) return null;
			var stem = path.Substring(slash + 1);
			var files = Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta") && string.Equals(Path.GetFileNameWithoutExtension(f), stem, StringComparison.OrdinalIgnoreCase))
				.OrderBy(f => Path.GetFileName(f) == stem + Path.GetExtension(f) ? 0 : 1).ToList();
			foreach (var f in files)
			{
				var ext = Path.GetExtension(f).ToLowerInvariant();
				var name = Path.GetFileNameWithoutExtension(f);
				if (textExt.Contains(ext)) return new TextAsset(File.ReadAllBytes(f), name);
				if (imageExt.Contains(ext))
				{
					var tex = new Texture2D(2, 2);
					// JPEG bytes fail to decode in this stub's LoadImage, so a JPEG resource comes
					// back as the blank 2x2 texture, whereas Unity decodes it.
					tex.LoadImage(File.ReadAllBytes(f));
					tex.name = name;
					return tex;
				}
				// The sound file is never read: the clip is a fresh one-channel clip of 44100
				// samples at 44100 Hz named after the file, unlike Unity, which loads the file's
				// audio.
				if (soundExt.Contains(ext)) { var clip = AudioClip.Create(name, 44100, 1, 44100, false); clip.name = name; return clip; }
			}
			return null;
		}
	}
}
