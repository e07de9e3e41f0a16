// The host's finger: delivers taps, swipes and drags the way Unity and its input plug-ins would
// (EasyTouch events, NGUI messages, uGUI buttons, mouse and touch state).
using System.Linq;
using UnityEngine;

public static class Pointer
{
	/// <summary>Where an object shows on the screen: a widget through the NGUI camera (orthographic, a pixel a unit, centred on
	/// the origin, as the scenes lay out their widgets), anything else through the main camera, else the screen centre.</summary>
	public static Vector3 ScreenPoint(GameObject go)
	{
		Vector3 p = go.transform.position;
		if (go.GetComponent<UIWidget>() != null) return new Vector3(Screen.width / 2f + p.x, Screen.height / 2f + p.y, 0f);
		Camera cam = Camera.main;
		if (cam != null) return cam.WorldToScreenPoint(p);
		return new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
	}

	public static void Tap(GameObject go)
	{
		Vector3 pos = ScreenPoint(go);
		Press(go, pos);
		HostLoop.Frame(GameHost.FrameTime);
		Release(go, pos, true);
		HostLoop.Run(0.2f, GameHost.FrameTime);
	}

	/// <summary>Presses, moves by (dx, dy) over ten frames and, for a gesture of the given length, holds still there until it ends.</summary>
	public static void Drag(GameObject go, float dx, float dy, float seconds = 0f)
	{
		Vector3 start = ScreenPoint(go);
		Press(go, start);
		HostLoop.Frame(GameHost.FrameTime); // the press has a frame of its own before the finger moves (touch Began is seen)
		const int steps = 10;
		Vector3 step = new Vector3(dx, dy, 0f) / steps;
		Vector3 pos = start;
		for (int i = 0; i < steps; i++)
		{
			pos += step;
			Input.SetMouse(pos, true);
			Input.SetTouches(Touch(pos, step, TouchPhase.Moved));
			Gesture g = Gesture(go, pos, step);
			EasyTouch.Raise(EasyTouch.EvtType.On_TouchDown, g);
			UICamera.Notify(go, "OnDrag", new Vector2(step.x, step.y));
			HostLoop.Frame(GameHost.FrameTime);
		}
		for (int i = steps + 1; i < Mathf.RoundToInt(seconds / GameHost.FrameTime); i++)
		{
			Input.SetTouches(Touch(pos, Vector2.zero, TouchPhase.Stationary));
			EasyTouch.Raise(EasyTouch.EvtType.On_TouchDown, Gesture(go, pos, Vector2.zero));
			HostLoop.Frame(GameHost.FrameTime);
		}
		Release(go, pos, false);
		HostLoop.Run(0.2f, GameHost.FrameTime);
	}

	/// <summary>Two fingers turning by the angle (degrees) at the screen centre.</summary>
	public static void Twist(float angle)
	{
		Gesture g = Gesture(null, new Vector3(Screen.width / 2f, Screen.height / 2f, 0f), Vector2.zero);
		g.touchCount = 2;
		g.twistAngle = angle;
		EasyTouch.Raise(EasyTouch.EvtType.On_Twist, g);
		HostLoop.Run(0.2f, GameHost.FrameTime);
	}

	/// <summary>Two fingers moving apart (out) or together (in) for the given seconds, then lifted.</summary>
	public static void Pinch(bool outwards, float seconds)
	{
		Gesture g = Gesture(null, new Vector3(Screen.width / 2f, Screen.height / 2f, 0f), Vector2.zero);
		g.touchCount = 2;
		g.deltaPinch = 50f;
		for (float t = 0f; t < seconds; t += GameHost.FrameTime)
		{
			EasyTouch.Raise(outwards ? EasyTouch.EvtType.On_PinchOut : EasyTouch.EvtType.On_PinchIn, g);
			HostLoop.Frame(GameHost.FrameTime);
		}
		EasyTouch.Raise(EasyTouch.EvtType.On_PinchEnd, g);
		HostLoop.Run(0.2f, GameHost.FrameTime);
	}

	public static void Swipe(string direction)
	{
		Vector2 d = direction == "left" ? Vector2.left : direction == "right" ? Vector2.right : direction == "up" ? Vector2.up : Vector2.down;
		Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		Vector3 end = centre + (Vector3)(d * Screen.width / 3f);
		Gesture g = Gesture(null, end, end - centre);
		g.swipeVector = d * Screen.width / 3f;
		g.swipeLength = Screen.width / 3f;
		g.swipe = direction == "left" ? EasyTouch.SwipeType.Left : direction == "right" ? EasyTouch.SwipeType.Right : direction == "up" ? EasyTouch.SwipeType.Up : EasyTouch.SwipeType.Down;
		EasyTouch.Raise(EasyTouch.EvtType.On_SwipeEnd, g);
		HostLoop.Run(0.2f, GameHost.FrameTime);
	}

	static void Press(GameObject go, Vector3 pos)
	{
		Input.SetMouse(pos, true);
		Input.SetTouches(Touch(pos, Vector2.zero, TouchPhase.Began));
		Gesture g = Gesture(go, pos, Vector2.zero);
		EasyTouch.Raise(EasyTouch.EvtType.On_TouchStart, g);
		EasyTouch.Raise(EasyTouch.EvtType.On_TouchDown, g);
		if (UICamera.IsTouchable(go)) UICamera.Notify(go, "OnPress", true);
		go.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
	}

	static void Release(GameObject go, Vector3 pos, bool click)
	{
		Input.SetMouse(pos, false);
		Input.SetTouches(Touch(pos, Vector2.zero, TouchPhase.Ended));
		Gesture g = Gesture(go, pos, Vector2.zero);
		EasyTouch.Raise(EasyTouch.EvtType.On_TouchUp, g);
		if (click) EasyTouch.Raise(EasyTouch.EvtType.On_SimpleTap, g);
		if (!go) return;
		bool touchable = UICamera.IsTouchable(go);
		if (touchable) UICamera.Notify(go, "OnPress", false);
		if (click)
		{
			if (touchable) UICamera.Notify(go, "OnClick", null);
			UnityEngine.UI.Button button = go.GetComponent<UnityEngine.UI.Button>();
			if (button != null) button.Press();
			go.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
		}
		go.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
		HostLoop.Frame(GameHost.FrameTime);
		Input.SetTouches();
	}

	static Touch Touch(Vector3 pos, Vector2 delta, TouchPhase phase)
	{
		return new Touch { fingerId = 0, position = pos, deltaPosition = delta, phase = phase };
	}

	static Gesture Gesture(GameObject go, Vector3 pos, Vector2 delta)
	{
		return new Gesture { pickObject = go, position = pos, deltaPosition = delta, touchCount = 1, fingerIndex = 0 };
	}
}
