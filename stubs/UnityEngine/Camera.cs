// Stand-in for UnityEngine's Camera (Unity engine, not in the repo): its target texture is painted when read back (Compositor.cs); points are projected with a plain
// perspective (vertical field of view) or orthographic model from the camera's transform, looking down its +Z.
using System;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public sealed class Camera : Behaviour
	{
		float? _aspect;
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
		public float depth { get; set; }
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public float aspect { get => _aspect ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); set => _aspect = value; }
		int TargetW => targetTexture != null ? targetTexture.width : Screen.width;
		int TargetH => targetTexture != null ? targetTexture.height : Screen.height;
		public Rect pixelRect
		{
			get { var r = rect; float x0 = Mathf.Clamp01(r.xMin), y0 = Mathf.Clamp01(r.yMin), x1 = Mathf.Clamp01(r.xMax), y1 = Mathf.Clamp01(r.yMax); return new Rect(x0 * TargetW, y0 * TargetH, (x1 - x0) * TargetW, (y1 - y0) * TargetH); }
			set => rect = new Rect(value.x / TargetW, value.y / TargetH, value.width / TargetW, value.height / TargetH);
		}
		public int pixelWidth => (int)pixelRect.width;
		public int pixelHeight => (int)pixelRect.height;

		static System.Collections.Generic.IEnumerable<Camera> Enabled() => HostLoop.liveObjects.Where(g => g.IsLive && g.activeInHierarchy)
			.SelectMany(g => g.components).OfType<Camera>().Where(c => c.enabled && !c.destroyed);
		public static Camera main => Enabled().FirstOrDefault(c => c.gameObject.tag == "MainCamera");
		public static Camera[] allCameras => Enabled().OrderBy(c => c.depth).ToArray();

		// Viewport (0..1 across the camera's rect, z = distance along forward) <-> world.
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			var c = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float hh = orthographic ? orthographicSize : Math.Abs(c.z) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), hw = hh * aspect;
			if (!orthographic && Math.Abs(c.z) < 1e-7f) return new Vector3(float.PositiveInfinity, float.PositiveInfinity, c.z);
			// Points behind a perspective camera come out mirrored, as with a real projection.
			float sx = c.x / hw, sy = c.y / hh; if (!orthographic && c.z < 0) { sx = -sx; sy = -sy; }
			return new Vector3(sx * 0.5f + 0.5f, sy * 0.5f + 0.5f, c.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float hh = orthographic ? orthographicSize : v.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), hw = hh * aspect;
			var c = new Vector3((v.x - 0.5f) * 2f * hw, (v.y - 0.5f) * 2f * hh, v.z);
			return transform.position + transform.rotation * c;
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { var v = WorldToViewportPoint(p); return ViewportToScreenPoint(v); }
		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
		public Vector3 ViewportToScreenPoint(Vector3 v) { var r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { var r = pixelRect; return new Vector3(r.width != 0 ? (s.x - r.x) / r.width : 0, r.height != 0 ? (s.y - r.y) / r.height : 0, s.z); }
		public Ray ViewportPointToRay(Vector3 v)
		{
			var near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(near, orthographic ? transform.forward : near - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
	}
}
