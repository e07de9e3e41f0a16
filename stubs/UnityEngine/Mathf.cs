// Stand-in for UnityEngine's Mathf, Random and LayerMask (Unity engine, not in the repo): maths helpers, a seedable
// generator (env GAME_SEED seeds it on first use) and a small table of named layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI, Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI / 180f, Rad2Deg = 180f / PI;
		public static readonly float Epsilon = float.Epsilon;
		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Cos(float f) => (float)Math.Cos(f);
		public static float Tan(float f) => (float)Math.Tan(f);
		public static float Sqrt(float f) => (float)Math.Sqrt(f);
		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		public static float Abs(float f) => Math.Abs(f);
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Sign(float f) => f >= 0f ? 1f : -1f;
		public static float Floor(float f) => (float)Math.Floor(f);
		public static float Round(float f) => (float)Math.Round(f);
		public static int FloorToInt(float f) => (int)Math.Floor(f);
		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => v < 0f ? 0f : v > 1f ? 1f : v;
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float LerpUnclamped(float a, float b, float t) => a + (b - a) * t;
		public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0f, length);
		public static float DeltaAngle(float cur, float target) { float d = Repeat(target - cur, 360f); return d > 180f ? d - 360f : d; }
		public static float MoveTowards(float cur, float target, float maxDelta) => Abs(target - cur) <= maxDelta ? target : cur + Sign(target - cur) * maxDelta;
		public static float SmoothStep(float from, float to, float t) { t = Clamp01(t); t = -2f * t * t * t + 3f * t * t; return to * t + from * (1f - t); }
		public static bool Approximately(float a, float b) => Abs(b - a) < Max(1E-06f * Max(Abs(a), Abs(b)), Epsilon * 8f);

		// Gradient noise on a unit grid, 0..1 (0.5 at integer points); own permutation from a fixed generator.
		static readonly int[] perm = BuildPerm();
		static int[] BuildPerm()
		{
			var p = new int[512]; for (int i = 0; i < 256; i++) p[i] = i;
			uint s = 2463534242; for (int i = 255; i > 0; i--) { s ^= s << 13; s ^= s >> 17; s ^= s << 5; int j = (int)(s % (uint)(i + 1)); (p[i], p[j]) = (p[j], p[i]); }
			for (int i = 0; i < 256; i++) p[256 + i] = p[i];
			return p;
		}
		static float Grad(int h, float x, float y) => (h & 7) switch { 0 => x + y, 1 => x - y, 2 => -x + y, 3 => -x - y, 4 => x, 5 => -x, 6 => y, _ => -y };
		static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);
		public static float PerlinNoise(float x, float y)
		{
			float fx = Floor(x), fy = Floor(y); int X = (int)((long)fx & 255), Y = (int)((long)fy & 255); x -= fx; y -= fy;
			float u = Fade(x), v = Fade(y);
			int a = perm[X] + Y, b = perm[X + 1] + Y;
			float n = LerpUnclamped(LerpUnclamped(Grad(perm[a], x, y), Grad(perm[b], x - 1, y), u), LerpUnclamped(Grad(perm[a + 1], x, y - 1), Grad(perm[b + 1], x - 1, y - 1), u), v);
			// The result is clamped into 0..1 here, while Unity's PerlinNoise can return values
			// slightly below 0 or above 1.
			return Clamp01((n + 1f) * 0.5f);
		}
	}

	public static class Random
	{
		static uint s0, s1, s2, s3; static bool seeded; static int _seed;
		static void Ensure()
		{
			if (seeded) return;
			var env = Environment.GetEnvironmentVariable("GAME_SEED");
			InitState(int.TryParse(env, out int s) ? s : Environment.TickCount);
		}
		public static void InitState(int seed)
		{
			_seed = seed; seeded = true;
			s0 = (uint)seed; s1 = s0 * 1812433253u + 1; s2 = s1 * 1812433253u + 1; s3 = s2 * 1812433253u + 1;
			if ((s0 | s1 | s2 | s3) == 0) s3 = 1;
		}
		static uint Next()
		{
			Ensure(); uint t = s0 ^ (s0 << 11); s0 = s1; s1 = s2; s2 = s3; s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8); return s3;
		}
		public static float value => (Next() & 0x7FFFFF) / (float)0x7FFFFF; // 0..1 inclusive
		public static float Range(float min, float max) => min + (max - min) * value;
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (min < max) return min + (int)(Next() % (uint)((long)max - min));
			return min - (int)(Next() % (uint)((long)min - max)); // Unity: max excluded also when reversed
		}
	}

	public struct LayerMask
	{
		static readonly Dictionary<int, string> names = new Dictionary<int, string>
		{ [0] = "Default", [1] = "TransparentFX", [2] = "Ignore Raycast", [4] = "Water", [5] = "UI", [8] = "LabyrinthPokeball", [9] = "BarrierBlock" };
		int _mask;
		public static implicit operator int(LayerMask m) => m._mask;
		public static implicit operator LayerMask(int i) => new LayerMask { _mask = i };
		public static string LayerToName(int layer) => names.TryGetValue(layer, out var n) ? n : "";
		public static int NameToLayer(string name) { foreach (var kv in names) if (kv.Value == name) return kv.Key; return -1; }
		public static int GetMask(params string[] layerNames) { int m = 0; foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
	}
}
