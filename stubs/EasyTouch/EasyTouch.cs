// Stand-in for the EasyTouch plug-in (not in the repo): its static gesture events and the Gesture they carry.
// Nothing reads the screen here: the host raises each event with EasyTouch.Raise(EasyTouch.EvtType, Gesture).
using System;
using UnityEngine;

public class Gesture
{
    public int fingerIndex;
    public int touchCount = 1;
    public Vector2 position;
    public Vector2 deltaPosition;
    public float deltaTime;
    public EasyTouch.SwipeType swipe = EasyTouch.SwipeType.None;
    public float swipeLength;
    public Vector2 swipeVector;
    public float deltaPinch;
    public float twistAngle;
    public GameObject pickObject;
}

public class EasyTouch : MonoBehaviour
{
    public enum SwipeType { None, Left, Right, Up, Down, Other }
    public enum EvtType { None, On_TouchStart, On_TouchDown, On_TouchUp, On_SimpleTap, On_SwipeEnd, On_Twist, On_PinchIn, On_PinchOut, On_PinchEnd }

    public delegate void TouchStartHandler(Gesture gesture);
    public delegate void TouchDownHandler(Gesture gesture);
    public delegate void TouchUpHandler(Gesture gesture);
    public delegate void SimpleTapHandler(Gesture gesture);
    public delegate void SwipeEndHandler(Gesture gesture);
    public delegate void TwistHandler(Gesture gesture);
    public delegate void PinchInHandler(Gesture gesture);
    public delegate void PinchOutHandler(Gesture gesture);
    public delegate void PinchEndHandler(Gesture gesture);

    public static event TouchStartHandler On_TouchStart;
    public static event TouchDownHandler On_TouchDown;
    public static event TouchUpHandler On_TouchUp;
    public static event SimpleTapHandler On_SimpleTap;
    public static event SwipeEndHandler On_SwipeEnd;
    public static event TwistHandler On_Twist;
    public static event PinchInHandler On_PinchIn;
    public static event PinchOutHandler On_PinchOut;
    public static event PinchEndHandler On_PinchEnd;

    // Fingers on the screen: raised TouchStart adds the gesture's touchCount, TouchUp releases them.
    static int touchCount;
    public static int GetTouchCount() => touchCount;

    // Host entry: raises one event to its subscribers; the gesture's actionTime/swipe fields are filled in when left empty.
    public static void Raise(EvtType type, Gesture g)
    {
        if (g == null) g = new Gesture();
        if (type == EvtType.On_TouchStart) touchCount = Math.Max(g.touchCount, 1);
        if (g.swipe == SwipeType.None && g.swipeVector != Vector2.zero) g.swipe = Classify(g.swipeVector);
        if (g.swipeLength == 0f) g.swipeLength = g.swipeVector.magnitude;
        if (g.deltaTime == 0f) g.deltaTime = Time.deltaTime;
        switch (type)
        {
            case EvtType.On_TouchStart: On_TouchStart?.Invoke(g); break;
            case EvtType.On_TouchDown: On_TouchDown?.Invoke(g); break;
            // Any TouchUp sets the count to zero, even when the gesture's touchCount says other
            // fingers are still down, and TouchStart sets it to that touchCount (at least one)
            // rather than adding to it. In the real plug-in, GetTouchCount follows the fingers
            // actually on the screen.
            case EvtType.On_TouchUp: On_TouchUp?.Invoke(g); touchCount = 0; break;
            case EvtType.On_SimpleTap: On_SimpleTap?.Invoke(g); break;
            case EvtType.On_SwipeEnd: On_SwipeEnd?.Invoke(g); break;
            case EvtType.On_Twist: On_Twist?.Invoke(g); break;
            case EvtType.On_PinchIn: On_PinchIn?.Invoke(g); break;
            case EvtType.On_PinchOut: On_PinchOut?.Invoke(g); break;
            case EvtType.On_PinchEnd: On_PinchEnd?.Invoke(g); break;
        }
    }

    public static SwipeType Classify(Vector2 v)
    {
        if (v == Vector2.zero) return SwipeType.None;
        if (Mathf.Abs(v.x) >= Mathf.Abs(v.y)) return v.x > 0 ? SwipeType.Right : SwipeType.Left;
        return v.y > 0 ? SwipeType.Up : SwipeType.Down;
    }

    // Drops every subscriber (host reset between runs).
    public static void ResetAll()
    {
        On_TouchStart = null; On_TouchDown = null; On_TouchUp = null; On_SimpleTap = null;
        On_SwipeEnd = null; On_Twist = null;
        On_PinchIn = null; On_PinchOut = null; On_PinchEnd = null; touchCount = 0;
    }
}
