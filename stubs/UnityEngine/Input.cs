// Stand-in for UnityEngine.Input and Screen (Unity engine, not in the repo): mouse, touches and acceleration as set by
// the host; button edges are true on the frame the state changed. Screen defaults to 1024x768.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, LeftShift = 304, LeftControl = 306, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		/// <summary>
		/// Only SetMouse writes held, and only index 0, so buttons 1 and 2 never report held, down
		/// or up here, unlike Unity, which reads the right and middle buttons from the device.
		/// </summary>
		static readonly bool[] held = new bool[3], prevHeld = new bool[3], down = new bool[3], up = new bool[3];
		static readonly HashSet<KeyCode> keys = new(), prevKeys = new(), keysDown = new(), keysUp = new();
		static Touch[] touchList = new Touch[0];

		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }
		public static bool multiTouchEnabled { get; set; } = true;

		// ---- host side ----
		public static void SetMouse(Vector3 screenPos, bool buttonHeld) { mousePosition = screenPos; held[0] = buttonHeld; }
		public static void SetTouches(params Touch[] touches) { touchList = touches ?? new Touch[0]; }

		internal static void BeginFrame()
		{
			for (int i = 0; i < 3; i++) { down[i] = held[i] && !prevHeld[i]; up[i] = !held[i] && prevHeld[i]; prevHeld[i] = held[i]; }
			keysDown.Clear(); keysUp.Clear();
			foreach (var k in keys) if (!prevKeys.Contains(k)) keysDown.Add(k);
			foreach (var k in prevKeys) if (!keys.Contains(k)) keysUp.Add(k);
			prevKeys.Clear(); prevKeys.UnionWith(keys);
		}
		// After a frame, reported Ended/Canceled touches lift and Began/Moved touches rest, as on a device.
		internal static void EndFrame()
		{
			if (touchList.Length == 0) return;
			touchList = touchList.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
				.Select(t => { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; return t; }).ToArray();
		}
		internal static void ResetState()
		{
			for (int i = 0; i < 3; i++) held[i] = prevHeld[i] = down[i] = up[i] = false;
			keys.Clear(); prevKeys.Clear(); keysDown.Clear(); keysUp.Clear();
			touchList = new Touch[0]; mousePosition = Vector3.zero; acceleration = Vector3.zero; multiTouchEnabled = true;
		}

		// ---- script side ----
		public static bool GetMouseButton(int button) => button >= 0 && button < 3 && held[button];
		public static bool GetMouseButtonDown(int button) => button >= 0 && button < 3 && down[button];
		public static bool GetMouseButtonUp(int button) => button >= 0 && button < 3 && up[button];
		public static int touchCount => touchList.Length;
		public static Touch[] touches => (Touch[])touchList.Clone();
	}

	public static class Screen
	{
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
	}
}
