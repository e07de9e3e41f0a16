// Stand-in for UnityEngine's Texture, Texture2D, RenderTexture, WebCamTexture and Sprite (Unity engine, not in
// the repo): textures hold real pixels (rows bottom-up as in Unity); PNG encode/decode through BigGustave (JPEG bytes are not
// decoded); the webcam serves frames read from the PNG named by env GAME_WEBCAM_IMAGE.
using System;
using System.IO;
using BigGustave;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, RFloat = 18, RGBAFloat = 20, PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34, ETC2_RGBA8 = 47, R8 = 63 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, RGB565 = 4, ARGBFloat = 11 }

	public class Texture : Object
	{
		protected Texture() { }
		internal int w, h;
		internal Color32[] px = new Color32[0];
		public virtual int width { get => w; set => throw new NotSupportedException("width is read-only for this texture"); }
		public virtual int height { get => h; set => throw new NotSupportedException("height is read-only for this texture"); }
		public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
		internal void Alloc(int nw, int nh) { w = Math.Max(0, nw); h = Math.Max(0, nh); px = new Color32[w * h]; }
		internal int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Repeat) { x = ((x % w) + w) % w; y = ((y % h) + h) % h; }
			else { x = Math.Clamp(x, 0, w - 1); y = Math.Clamp(y, 0, h - 1); }
			return y * w + x;
		}
		internal Color32 Sample(int x, int y) => w == 0 || h == 0 ? default : px[Index(x, y)];
		internal Color[] Region(int x, int y, int bw, int bh)
		{
			if (x < 0 || y < 0 || bw < 0 || bh < 0 || x + bw > w || y + bh > h) throw new ArgumentException("Texture rectangle is out of bounds");
			var r = new Color[bw * bh];
			for (int j = 0; j < bh; j++) for (int i = 0; i < bw; i++) r[j * bw + i] = px[(y + j) * w + x + i];
			return r;
		}
		internal static Color[] ToColors(Color32[] a) { var r = new Color[a.Length]; for (int i = 0; i < a.Length; i++) r[i] = a[i]; return r; }
	}

	public class Texture2D : Texture
	{
		public TextureFormat format { get; private set; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
		/// <summary>
		/// The mipmap and linear arguments are ignored: only the base pixel level is kept, with no
		/// mip chain or colour-space setting as in Unity.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) { this.format = format; Alloc(width, height); }
		bool HasAlpha => format is TextureFormat.Alpha8 or TextureFormat.ARGB4444 or TextureFormat.RGBA32 or TextureFormat.ARGB32 or TextureFormat.BGRA32 or TextureFormat.RGBA4444 or TextureFormat.RGBAFloat or TextureFormat.DXT5 or TextureFormat.PVRTC_RGBA2 or TextureFormat.PVRTC_RGBA4 or TextureFormat.ETC2_RGBA8;
		Color32 Store(Color32 c) { if (!HasAlpha) c.a = 255; return c; }

		public Color GetPixel(int x, int y) => Sample(x, y);
		public Color[] GetPixels() => ToColors(px);
		public Color32[] GetPixels32() => (Color32[])px.Clone();
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) px[y * w + x] = Store(c); }
		public void SetPixels(Color[] colors) => SetPixels(0, 0, w, h, colors);
		public void SetPixels(int x, int y, int bw, int bh, Color[] colors)
		{
			if (colors == null || colors.Length < bw * bh) throw new ArgumentException("Array size must be at least width*height");
			for (int j = 0; j < bh; j++) for (int i = 0; i < bw; i++) px[(y + j) * w + x + i] = Store(colors[j * bw + i]);
		}
		/// <summary>
		/// Does nothing, as the pixels live only in the px array and reads already see each change;
		/// Unity needs Apply to upload them to the GPU.
		/// </summary>
		public void Apply() { }
		public bool Resize(int width, int height) { Alloc(width, height); return true; }
		// Copies from RenderTexture.active (bottom-left origin), first drawn by the cameras that target it; with no active target the "screen" is black.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			var src = RenderTexture.active; if (src != null) Compositor.RenderCamerasInto(src);
			for (int j = 0; j < (int)source.height; j++) for (int i = 0; i < (int)source.width; i++)
			{
				int sx = (int)source.x + i, sy = (int)source.y + j, dx = destX + i, dy = destY + j;
				if (dx < 0 || dy < 0 || dx >= w || dy >= h) continue;
				px[dy * w + dx] = Store(src != null && sx >= 0 && sy >= 0 && sx < src.w && sy < src.h ? src.px[sy * src.w + sx] : new Color32(0, 0, 0, 255));
			}
		}

		public byte[] EncodeToPNG()
		{
			var b = PngBuilder.Create(w, h, true);
			for (int y = 0; y < h; y++) for (int x = 0; x < w; x++) { var c = px[y * w + x]; b.SetPixel(new Pixel(c.r, c.g, c.b, c.a, false), x, h - 1 - y); }
			using var ms = new MemoryStream(); b.Save(ms); return ms.ToArray();
		}
		// Decodes PNG bytes into this texture (resizing it); other data leaves it unchanged and returns false.
		public bool LoadImage(byte[] data) => LoadImage(data, false);
		/// <summary>
		/// markNonReadable is ignored, so the pixels stay readable after loading, unlike Unity,
		/// where true drops the CPU copy.
		/// </summary>
		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			if (data == null || data.Length < 8 || data[0] != 0x89 || data[1] != (byte)'P') return false;
			Png png;
			try { png = Png.Open(data); } catch (Exception) { return false; }
			int pw = png.Width, ph = png.Height; Alloc(pw, ph);
			if (format is not (TextureFormat.RGBA32 or TextureFormat.ARGB32 or TextureFormat.RGB24)) format = TextureFormat.RGBA32;
			for (int y = 0; y < ph; y++) for (int x = 0; x < pw; x++) { var p = png.GetPixel(x, ph - 1 - y); px[y * pw + x] = Store(new Color32(p.R, p.G, p.B, p.A)); }
			return true;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { Alloc(width, height); this.depth = depth; this.format = format; }
		public override int width { get => w; set { Alloc(value, h); } }
		public override int height { get => h; set { Alloc(w, value); } }
	}

	public struct WebCamDevice
	{
		public string name { get; internal set; }
		public bool isFrontFacing { get; internal set; }
	}

	public class WebCamTexture : Texture
	{
		const string DeviceName = "Stand-in Camera";
		/// <summary>
		/// Always lists one fixed, rear-facing device, unlike Unity, which lists the machine's
		/// cameras.
		/// </summary>
		public static WebCamDevice[] devices => new[] { new WebCamDevice { name = DeviceName, isFrontFacing = false } };
		public string deviceName { get; set; }
		public int requestedWidth { get; set; }
		public int requestedHeight { get; set; }
		public float requestedFPS { get; set; }
		public bool isPlaying { get; private set; }
		string loadedPath; DateTime loadedStamp;

		/// <summary>
		/// requestedFPS is only stored; no frame rate is ever applied to how often frames change.
		/// </summary>
		public WebCamTexture(int requestedWidth, int requestedHeight, int requestedFPS) : this(DeviceName, requestedWidth, requestedHeight, requestedFPS) { }
		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight) : this(deviceName, requestedWidth, requestedHeight, 0) { }
		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
		{
			this.deviceName = deviceName; this.requestedWidth = requestedWidth; this.requestedHeight = requestedHeight; this.requestedFPS = requestedFPS;
			Alloc(16, 16); // as Unity: 16x16 until the device delivers its first frame
		}
		/// <summary>
		/// The frame is read on Play and afterwards only when GetPixels is called while playing,
		/// whereas Unity updates the texture from the device on its own every frame.
		/// </summary>
		public void Play() { isPlaying = true; Refresh(); }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; }
		// Reads the frame image (again if the file changed); without one, a mid-grey frame of the requested size.
		void Refresh()
		{
			string path = Environment.GetEnvironmentVariable("GAME_WEBCAM_IMAGE");
			if (!string.IsNullOrEmpty(path) && File.Exists(path))
			{
				var stamp = File.GetLastWriteTimeUtc(path);
				if (path == loadedPath && stamp == loadedStamp) return;
				var t = new Texture2D(2, 2);
				if (t.LoadImage(File.ReadAllBytes(path))) { w = t.w; h = t.h; px = t.px; loadedPath = path; loadedStamp = stamp; return; }
				Debug.LogError("WebCamTexture: cannot read PNG image " + path);
			}
			if (loadedPath == null && w == 16 && h == 16)
			{
				Alloc(requestedWidth > 0 ? requestedWidth : 640, requestedHeight > 0 ? requestedHeight : 480);
				for (int i = 0; i < px.Length; i++) px[i] = new Color32(128, 128, 128, 255);
			}
		}
		public Color[] GetPixels() { if (isPlaying) Refresh(); return ToColors(px); }
		public Color[] GetPixels(int x, int y, int bw, int bh) { if (isPlaying) Refresh(); return Region(x, y, bw, bh); }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Bounds bounds => new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
		// pivot is given normalised (0..1) and kept in pixels, as Unity does.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
			new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, objName = texture != null ? texture.name : "" };
	}
}
