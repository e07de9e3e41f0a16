// Stand-in for UnityEngine's rendering side (Unity engine, not in the repo): Shader, Material, Mesh, MeshFilter, Renderer and
// its kinds, GUITexture, Light, ParticleSystem, GL, GUI. Nothing is drawn; each keeps the values it is given (GUI records each OnGUI pass and takes host clicks).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }

	public sealed class Shader : Object
	{
		Shader(string name) { objName = name; }
		static readonly Dictionary<string, Shader> known = new();
		// Any name is found: there is no shader compiler to refuse one.
		public static Shader Find(string name) { if (string.IsNullOrEmpty(name)) return null; if (!known.TryGetValue(name, out var s)) known[name] = s = new Shader(name); return s; }
	}

	public class Material : Object
	{
		Shader _shader;
		Dictionary<string, Color> colors = new();
		Dictionary<string, float> floats = new();
		Dictionary<string, Texture> textures = new();
		Dictionary<string, Vector2> offsets = new(), scales = new();
		HashSet<string> keywords = new();
		public Material(Shader shader) { _shader = shader; objName = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			_shader = source._shader; objName = source.objName; renderQueue = source.renderQueue;
			colors = new(source.colors); floats = new(source.floats); textures = new(source.textures); offsets = new(source.offsets); scales = new(source.scales); keywords = new(source.keywords);
		}
		public Shader shader { get => _shader; set => _shader = value; }
		public int renderQueue { get; set; } = 2000;
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public void SetColor(string name, Color value) => colors[name] = value;
		public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : name == "_Color" ? Color.white : Color.clear;
		public void SetFloat(string name, float value) => floats[name] = value;
		public float GetFloat(string name) => floats.TryGetValue(name, out var f) ? f : 0f;
		public void SetTexture(string name, Texture value) => textures[name] = value;
		public Texture GetTexture(string name) => textures.TryGetValue(name, out var t) ? t : null;
		public bool SetPass(int pass) => true;
	}

	public sealed class Mesh : Object
	{
		Vector3[] _v = new Vector3[0], _n = new Vector3[0]; Vector2[] _uv = new Vector2[0]; int[] _t = new int[0]; Color[] _c = new Color[0];
		public Mesh() { objName = ""; }
		/// <summary>
		/// Bounds are recalculated on every vertices assignment here, which Unity leaves to
		/// RecalculateBounds.
		/// </summary>
		public Vector3[] vertices { get => (Vector3[])_v.Clone(); set { _v = (Vector3[])(value ?? new Vector3[0]).Clone(); RecalculateBounds(); } }
		public Vector3[] normals { get => (Vector3[])_n.Clone(); set => _n = (Vector3[])(value ?? new Vector3[0]).Clone(); }
		public Vector2[] uv { get => (Vector2[])_uv.Clone(); set => _uv = (Vector2[])(value ?? new Vector2[0]).Clone(); }
		/// <summary>
		/// Triangle indices are stored without checking them against vertexCount, and bounds stay
		/// as they are. Unity rejects indices past the vertices and recalculates bounds when
		/// triangles are assigned.
		/// </summary>
		public int[] triangles { get => (int[])_t.Clone(); set => _t = (int[])(value ?? new int[0]).Clone(); }
		public int vertexCount => _v.Length;
		public Bounds bounds { get; set; }
		public void Clear() { _v = new Vector3[0]; _n = new Vector3[0]; _uv = new Vector2[0]; _t = new int[0]; _c = new Color[0]; bounds = default; }
		public void RecalculateBounds()
		{
			if (_v.Length == 0) { bounds = default; return; }
			var b = new Bounds(_v[0], Vector3.zero); foreach (var p in _v) b.Encapsulate(p); bounds = b;
		}
		internal Mesh Copy() { var m = new Mesh { _v = (Vector3[])_v.Clone(), _n = (Vector3[])_n.Clone(), _uv = (Vector2[])_uv.Clone(), _t = (int[])_t.Clone(), _c = (Color[])_c.Clone(), bounds = bounds }; m.objName = objName + " Instance"; return m; }
	}

	public class MeshFilter : Component
	{
		Mesh _shared, _instance;
		public Mesh sharedMesh { get => _instance ?? _shared; set { _shared = value; _instance = null; } }
		// As in Unity, reading mesh gives this filter its own copy of the shared mesh.
		public Mesh mesh { get { if (_instance == null) { _instance = _shared != null ? _shared.Copy() : new Mesh(); } return _instance; } set { _instance = value; } }
	}

	public class Renderer : Component
	{
		bool _enabled = true;
		Material[] _shared = new Material[0];
		bool instanced;
		public bool enabled { get => _enabled; set => _enabled = value; }
		internal override bool IsEnabled => _enabled;
		public Material sharedMaterial { get => _shared.Length > 0 ? _shared[0] : null; set { _shared = new[] { value }; instanced = false; } }
		// Reading material(s) gives this renderer its own copies, as Unity does.
		public Material material
		{
			get { Instance(); return _shared.Length > 0 ? _shared[0] : null; }
			set { if (_shared.Length == 0) _shared = new Material[1]; _shared[0] = value; }
		}
		public Material[] materials { get { Instance(); return (Material[])_shared.Clone(); } set { _shared = (Material[])(value ?? new Material[0]).Clone(); instanced = true; } }
		void Instance()
		{
			if (instanced) return; instanced = true;
			if (_shared.Length == 0) _shared = new[] { new Material(Shader.Find("Standard")) };
			for (int i = 0; i < _shared.Length; i++) if (_shared[i] != null) { var m = new Material(_shared[i]); m.name = _shared[i].name + " (Instance)"; _shared[i] = m; }
		}
		// World bounds: the mesh's bounds (a unit cube without one) put through the transform.
		public virtual Bounds bounds
		{
			get
			{
				var t = transform; if (t == null) return default;
				var mf = GetComponent<MeshFilter>(); Bounds local = mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : LocalBounds();
				return TransformBounds(t, local);
			}
		}
		internal virtual Bounds LocalBounds() => new Bounds(Vector3.zero, Vector3.one);
		internal static Bounds TransformBounds(Transform t, Bounds local)
		{
			Vector3 c = t.TransformPoint(local.center), e = local.extents, ext = Vector3.zero;
			for (int i = 0; i < 3; i++) { var axis = Vector3.zero; axis[i] = e[i]; var w = t.TransformVector(axis); ext += new Vector3(Math.Abs(w.x), Math.Abs(w.y), Math.Abs(w.z)); }
			return new Bounds(c, ext * 2f);
		}
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		internal override Bounds LocalBounds() => sprite != null ? sprite.bounds : new Bounds(Vector3.zero, Vector3.zero);
	}

	public class GUIElement : Behaviour { }
	public sealed class GUITexture : GUIElement
	{
		public Texture texture { get; set; }
		public Rect pixelInset { get; set; }
	}

	public sealed class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}

	public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
	public sealed class ParticleSystem : Component
	{
		// Module handles write through to their system, as Unity's do.
		public struct EmissionModule
		{
			internal ParticleSystem ps;
			public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
		}
		public struct MainModule
		{
			internal ParticleSystem ps;
			public MinMaxCurve startLifetime { get => ps.startLifetime; set => ps.startLifetime = value.constant; }
		}
		public struct ShapeModule
		{
			internal ParticleSystem ps;
			public float radius { get => ps.shapeRadius; set => ps.shapeRadius = value; }
		}
		public struct MinMaxCurve
		{
			public float constant { get; set; }
			public MinMaxCurve(float c) { constant = c; }
			public static implicit operator MinMaxCurve(float c) => new MinMaxCurve(c);
		}
		public struct MinMaxGradient
		{
			public Color color { get; set; }
			public MinMaxGradient(Color c) { color = c; }
			public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
		}
		internal bool emissionEnabled = true, playOnAwake = true, playing, paused;
		internal float shapeRadius = 1f;
		internal float startedAt;
		public float startLifetime { get; set; } = 5f;
		public EmissionModule emission => new EmissionModule { ps = this };
		public MainModule main => new MainModule { ps = this };
		public ShapeModule shape => new ShapeModule { ps = this };
		// Playing until a non-looping system's duration has passed.
		IEnumerable<ParticleSystem> Tree(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		void OnEnable() { if (playOnAwake) Play(false); }
		void OnDisable() { playing = paused = false; }
		public void Play() => Play(true);
		public void Play(bool withChildren) { foreach (var p in Tree(withChildren)) { if (!p.playing || !p.paused) p.startedAt = Time.time; p.playing = true; p.paused = false; } }
		public void Stop() => Stop(true);
		/// <summary>
		/// The stop behaviour is ignored, so both kinds just stop the system. In Unity,
		/// StopEmitting lets live particles finish, and StopEmittingAndClear removes them.
		/// </summary>
		public void Stop(bool withChildren, ParticleSystemStopBehavior b = ParticleSystemStopBehavior.StopEmitting) { foreach (var p in Tree(withChildren)) { p.playing = false; p.paused = false; } }
		public void Pause() => Pause(true);
		public void Pause(bool withChildren) { foreach (var p in Tree(withChildren)) if (p.playing) p.paused = true; }
	}

	public static class GL
	{
		public const int QUADS = 7;
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex3(float x, float y, float z) { }
		public static void TexCoord2(float x, float y) { }
	}

	// Immediate-mode GUI: each OnGUI pass (one a frame) records what it draws; a button drawn with the text the host
	// presses returns true in the next pass, when the click lands in its rectangle.
	public static class GUI
	{
		public static Color color { get; set; } = UnityEngine.Color.white;
		static List<(string kind, Rect rect, string text)> pass = new(), last = new();
		static Vector2? click, pending;
		/// <summary>What the last OnGUI pass drew: ("Label" | "Box" | "Button", text).</summary>
		public static IEnumerable<(string kind, string text)> Drawn => last.Select(d => (d.kind, d.text));
		/// <summary>Clicks the centre of the button with this text drawn in the last pass; false if there is none.</summary>
		public static bool Press(string text)
		{
			foreach (var d in last) if (d.kind == "Button" && d.text == text) { pending = d.rect.center; return true; }
			return false;
		}
		internal static void BeginPass() { pass = new(); click = pending; pending = null; }
		internal static void EndPass() { last = pass; click = null; }
		public static void Label(Rect r, string text) => pass.Add(("Label", r, text));
		public static void Label(Rect r, string text, GUIStyle style) => Label(r, text);
		public static void Box(Rect r, string text) => pass.Add(("Box", r, text));
		public static bool Button(Rect r, string text)
		{
			pass.Add(("Button", r, text));
			bool hit = click is Vector2 c && r.Contains(c);
			if (hit) click = null;
			return hit;
		}
		public static bool Button(Rect r, string text, GUIStyle style) => Button(r, text);
		/// <summary>
		/// The scroll position always comes back unchanged, while Unity returns the position the
		/// user scrolled to.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scroll, Rect view, bool alwaysH, bool alwaysV) => scroll;
		public static void EndScrollView() { }
	}
	public class GUIStyle
	{
	}
}
