// Stand-in for UnityEngine's Rect, Bounds, Ray and RaycastHit (Unity engine, not in the repo): geometry value types.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Rect : IEquatable<Rect>
	{
		float _x, _y, _w, _h;
		public Rect(float x, float y, float width, float height) { _x = x; _y = y; _w = width; _h = height; }
		public Rect(Rect r) : this(r._x, r._y, r._w, r._h) { }
		public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax) => new Rect(xmin, ymin, xmax - xmin, ymax - ymin);
		public float x { get => _x; set => _x = value; }
		public float y { get => _y; set => _y = value; }
		public float width { get => _w; set => _w = value; }
		public float height { get => _h; set => _h = value; }
		public Vector2 size { get => new Vector2(_w, _h); set { _w = value.x; _h = value.y; } }
		public Vector2 center { get => new Vector2(_x + _w / 2f, _y + _h / 2f); set { _x = value.x - _w / 2f; _y = value.y - _h / 2f; } }
		/// <summary>
		/// With a negative width or height, xMin and xMax here give the lower and higher edge,
		/// unlike Unity, which returns x and x + width as stored; Contains and the xMin/yMin
		/// setters then work on the sorted edges, so they can give other results than Unity for
		/// such rects.
		/// </summary>
		public float xMin { get => Math.Min(_x, _x + _w); set { float m = xMax; _x = value; _w = m - _x; } }
		public float yMin { get => Math.Min(_y, _y + _h); set { float m = yMax; _y = value; _h = m - _y; } }
		public float xMax { get => Math.Max(_x, _x + _w); set => _w = value - _x; }
		public float yMax { get => Math.Max(_y, _y + _h); set => _h = value - _y; }
		public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
		public static bool operator ==(Rect a, Rect b) => a._x == b._x && a._y == b._y && a._w == b._w && a._h == b._h;
		public static bool operator !=(Rect a, Rect b) => !(a == b);
		public bool Equals(Rect o) => this == o;
		public override bool Equals(object o) => o is Rect r && this == r;
		public override int GetHashCode() => HashCode.Combine(_x, _y, _w, _h);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", _x, _y, _w, _h);
	}

	public struct Bounds : IEquatable<Bounds>
	{
		Vector3 _c, _e;
		public Bounds(Vector3 center, Vector3 size) { _c = center; _e = size * 0.5f; }
		public Vector3 center { get => _c; set => _c = value; }
		public Vector3 extents { get => _e; set => _e = value; }
		public Vector3 size { get => _e * 2f; set => _e = value * 0.5f; }
		public Vector3 min { get => _c - _e; set => SetMinMax(value, max); }
		public Vector3 max { get => _c + _e; set => SetMinMax(min, value); }
		public void SetMinMax(Vector3 mn, Vector3 mx) { _e = (mx - mn) * 0.5f; _c = mn + _e; }
		public bool Intersects(Bounds o) { Vector3 a = min, b = max, c = o.min, d = o.max; return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z; }
		public void Encapsulate(Vector3 p) => SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p));
		public Vector3 ClosestPoint(Vector3 p) => Vector3.Max(min, Vector3.Min(max, p));
		public float SqrDistance(Vector3 p) => (ClosestPoint(p) - p).sqrMagnitude;
		// Slab test; distance is 0 when the origin is inside.
		internal bool IntersectRay(Ray r, out float distance, out Vector3 normal)
		{
			float tmin = 0, tmax = float.PositiveInfinity; Vector3 mn = min, mx = max, o = r.origin, d = r.direction; normal = -d; distance = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < mn[i] || o[i] > mx[i]) return false; continue; }
				float t1 = (mn[i] - o[i]) / d[i], t2 = (mx[i] - o[i]) / d[i]; float sgn = -1;
				if (t1 > t2) { (t1, t2) = (t2, t1); sgn = 1; }
				if (t1 > tmin) { tmin = t1; normal = Vector3.zero; normal[i] = sgn; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			distance = tmin; return true;
		}
		public static bool operator ==(Bounds a, Bounds b) => a._c == b._c && a._e == b._e;
		public static bool operator !=(Bounds a, Bounds b) => !(a == b);
		public bool Equals(Bounds o) => _c.Equals(o._c) && _e.Equals(o._e);
		public override bool Equals(object o) => o is Bounds b && Equals(b);
		public override int GetHashCode() => _c.GetHashCode() ^ (_e.GetHashCode() << 2);
		public override string ToString() => "Center: " + _c + ", Extents: " + _e;
	}

	public struct Ray
	{
		Vector3 _o, _d;
		public Ray(Vector3 origin, Vector3 direction) { _o = origin; _d = direction.normalized; }
		public Vector3 origin { get => _o; set => _o = value; }
		public Vector3 direction { get => _d; set => _d = value.normalized; }
		public Vector3 GetPoint(float distance) => _o + _d * distance;
		public override string ToString() => "Origin: " + _o + ", Dir: " + _d;
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
	}
}
