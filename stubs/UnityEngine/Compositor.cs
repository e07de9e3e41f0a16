// Stand-in for Unity's renderer drawing a camera into its target RenderTexture (Unity engine, not in the repo): the enabled,
// textured renderers the camera sees are painted as flat quads (the x/y rectangle of their mesh bounds under their transform,
// nearest texel, alpha blended), lower render queue first, then far to near. Untextured renderers are not drawn.
// It runs when a camera's Render() is called, and when ReadPixels reads a RenderTexture that cameras draw into.
using System;
using System.Linq;

namespace UnityEngine
{
	internal static class Compositor
	{
		internal static void RenderCamerasInto(RenderTexture target)
		{
			foreach (Camera cam in Camera.allCameras) if (cam.targetTexture == target) Render(cam);
		}

		internal static void Render(Camera cam)
		{
			RenderTexture rt = cam.targetTexture;
			if (rt == null || rt.w == 0 || rt.h == 0) return;
			if (cam.clearFlags != CameraClearFlags.Depth && cam.clearFlags != CameraClearFlags.Nothing)
			{
				Color32 bg = cam.backgroundColor; bg.a = 255;
				Array.Fill(rt.px, bg);
			}
			Vector3 fwd = cam.transform.forward, eye = cam.transform.position;
			var renderers = HostLoop.liveObjects.Where(g => g.IsLive && g.activeInHierarchy && (cam.cullingMask & (1 << g.layer)) != 0)
				.SelectMany(g => g.components).OfType<Renderer>()
				.Where(r => r.enabled && !r.destroyed && r.sharedMaterial != null && r.sharedMaterial.mainTexture is Texture t && t != rt && t.w > 0 && t.h > 0)
				.OrderBy(r => r.sharedMaterial.renderQueue).ThenByDescending(r => Vector3.Dot(r.transform.position - eye, fwd)).ToList();
			// Ray origins on the near plane are affine in the viewport point, so three corners give them all.
			Ray r00 = cam.ViewportPointToRay(new Vector3(0, 0)), r10 = cam.ViewportPointToRay(new Vector3(1, 0)), r01 = cam.ViewportPointToRay(new Vector3(0, 1));
			foreach (Renderer r in renderers) Paint(cam, rt, r, r00.origin, r10.origin, r01.origin, eye);
		}

		static void Paint(Camera cam, RenderTexture rt, Renderer r, Vector3 o00, Vector3 o10, Vector3 o01, Vector3 eye)
		{
			Texture tex = r.sharedMaterial.mainTexture;
			Transform t = r.transform;
			MeshFilter mf = r.GetComponent<MeshFilter>();
			Bounds b = mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
			Matrix4x4 toLocal = t.worldToLocalMatrix;
			Vector3 p0 = t.TransformPoint(b.center), n = t.TransformDirection(Vector3.forward), fwd = cam.transform.forward;
			// Pixel box of the quad's corners on the target (the whole target when a corner is behind the camera).
			float x0 = 0, y0 = 0, x1 = rt.w, y1 = rt.h;
			var corners = new[] { -1, 1 }.SelectMany(i => new[] { -1, 1 }, (i, j) => cam.WorldToViewportPoint(t.TransformPoint(b.center + new Vector3(i * b.extents.x, j * b.extents.y, 0)))).ToList();
			if (corners.All(c => c.z > 0 || cam.orthographic))
			{
				x0 = corners.Min(c => c.x) * rt.w; x1 = corners.Max(c => c.x) * rt.w; y0 = corners.Min(c => c.y) * rt.h; y1 = corners.Max(c => c.y) * rt.h;
			}
			int ix0 = Math.Max(0, (int)Math.Floor(x0)), ix1 = Math.Min(rt.w, (int)Math.Ceiling(x1)), iy0 = Math.Max(0, (int)Math.Floor(y0)), iy1 = Math.Min(rt.h, (int)Math.Ceiling(y1));
			for (int y = iy0; y < iy1; y++)
			{
				float vy = (y + 0.5f) / rt.h;
				for (int x = ix0; x < ix1; x++)
				{
					float vx = (x + 0.5f) / rt.w;
					Vector3 o = o00 + vx * (o10 - o00) + vy * (o01 - o00), d = cam.orthographic ? fwd : o - eye;
					float den = Vector3.Dot(n, d);
					if (Math.Abs(den) < 1e-9f) continue;
					Vector3 local = toLocal.MultiplyPoint3x4(o + d * (Vector3.Dot(n, p0 - o) / den));
					float u = (local.x - b.min.x) / b.size.x, v = (local.y - b.min.y) / b.size.y;
					if (u < 0 || u >= 1 || v < 0 || v >= 1) continue;
					Color32 s = tex.px[Math.Min(tex.h - 1, (int)(v * tex.h)) * tex.w + Math.Min(tex.w - 1, (int)(u * tex.w))];
					ref Color32 dst = ref rt.px[y * rt.w + x];
					int a = s.a;
					dst = new Color32((byte)((s.r * a + dst.r * (255 - a)) / 255), (byte)((s.g * a + dst.g * (255 - a)) / 255), (byte)((s.b * a + dst.b * (255 - a)) / 255), 255);
				}
			}
		}
	}
}
