// Stand-in for the iTween plug-in (not in the repo): each call adds an iTween component to its target that waits "delay",
// then eases the property ("time" or "speed", "easetype") over frames, calls onstart/onupdate/oncomplete by SendMessage
// (on the "...target" object, with "...params"), and loops (loop/pingPong; each leg waits "delay" and calls onstart) or removes itself.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart, easeInOutQuart,
        easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce, easeInOutBounce,
        easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, punch
    }
    public enum LoopType { none, loop, pingPong }

    // Kind of tween: type ("move", "scale", "rotate", "value", "audio", "punch") and method ("to", "by", "add", "from", ...).
    public string type, method, _name;
    public float time = 1f, delay;
    public EaseType easeType = EaseType.easeOutExpo;
    public LoopType loopType = LoopType.none;
    public bool isRunning, isPaused;
    Hashtable args;
    bool isLocal, ignoreTimeScale, reverse, done;
    float waited, running;
    Vector3 v0, v1;                 // start/end of the tweened Vector3 (position, scale, euler angles, punch amount)
    Vector3[] path;
    object from, to;                // ValueTo
    float a0, a1, p0, p1;           // AudioTo volume/pitch
    AudioSource audioSource;

    // ---------- Hash and launch ----------
    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable(args.Length / 2);
        // Odd-length input logs the error and returns an empty table here, unlike iTween, whose
        // Hash returns null after that error.
        if (args.Length % 2 != 0) { Debug.LogError("iTween.Hash needs key/value pairs"); return h; }
        for (int i = 0; i < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    static void Launch(GameObject target, Hashtable h, string type, string method)
    {
        if (target == null) return;
        var clean = new Hashtable();
        if (h != null) foreach (DictionaryEntry e in h) clean[e.Key.ToString().ToLowerInvariant()] = e.Value;
        var tw = target.AddComponent<iTween>();
        tw.Setup(clean, type, method);
    }

    void Setup(Hashtable h, string type, string method)
    {
        args = h; this.type = type; this.method = method;
        if (h["time"] != null) time = ToFloat(h["time"]);
        if (h["delay"] != null) delay = ToFloat(h["delay"]);
        if (type == "punch" && h["time"] == null) time = 1f;
        easeType = type == "punch" ? EaseType.punch : ParseEnum(h["easetype"], EaseType.easeOutExpo);
        loopType = ParseEnum(h["looptype"], LoopType.none);
        isLocal = h["islocal"] is bool b && b;
        ignoreTimeScale = h["ignoretimescale"] is bool it && it;
        _name = h["name"] as string;
        // "from" tweens jump to the given value at once and go back to where the object was.
        if (method == "from") { Capture(); Vector3 t = v1; v1 = v0; v0 = t; Apply(v0); fromDone = true; }
    }
    bool fromDone, looped;

    static T ParseEnum<T>(object o, T fallback) where T : struct
    {
        if (o is T t) return t;
        if (o is string s && Enum.TryParse(s, true, out T r)) return r;
        return fallback;
    }
    static float ToFloat(object o) => o is IConvertible c ? Convert.ToSingle(c, System.Globalization.CultureInfo.InvariantCulture) : 0f;
    // The shortest way round to the angle, plus the whole turns it names (1440 spins four times).
    static float Turn(float from, float to) => from + Mathf.DeltaAngle(from, to) + 360f * (int)(to / 360f);
    static Vector3 V3(object o) => o is Vector3 v ? v : o is Vector2 v2 ? (Vector3)v2 : Vector3.zero;

    // ---------- public calls ----------
    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, "move", "to");
    public static void MoveFrom(GameObject target, Hashtable args) => Launch(target, args, "move", "from");
    public static void MoveBy(GameObject target, Vector3 amount, float time) => MoveBy(target, Hash("amount", amount, "time", time));
    public static void MoveBy(GameObject target, Hashtable args) => Launch(target, args, "move", "by");
    public static void MoveAdd(GameObject target, Hashtable args) => Launch(target, args, "move", "add");
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, "scale", "to");
    public static void ScaleFrom(GameObject target, Hashtable args) => Launch(target, args, "scale", "from");
    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, args, "rotate", "to");
    public static void RotateFrom(GameObject target, Hashtable args) => Launch(target, args, "rotate", "from");
    public static void RotateBy(GameObject target, Hashtable args) => Launch(target, args, "rotate", "by");
    /// <summary>
    /// A call with no "onupdate", "from" or "to" still starts a tween here, unlike iTween, whose
    /// ValueTo logs an error and returns without tweening.
    /// </summary>
    public static void ValueTo(GameObject target, Hashtable args) => Launch(target, args, "value", "to");
    public static void PunchPosition(GameObject target, Vector3 amount, float time) => Launch(target, Hash("amount", amount, "time", time), "punch", "position");
    public static void PunchRotation(GameObject target, Vector3 amount, float time) => Launch(target, Hash("amount", amount, "time", time), "punch", "rotation");
    public static void AudioTo(GameObject target, float volume, float pitch, float time) => AudioTo(target, Hash("volume", volume, "pitch", pitch, "time", time));
    public static void AudioTo(GameObject target, Hashtable args) => Launch(target, args, "audio", "to");

    public static void Stop(GameObject target) { if (target) foreach (var t in target.GetComponents<iTween>()) t.Dispose(); }
    public static void Stop(GameObject target, bool includechildren)
    {
        if (!target) return;
        Stop(target);
        if (includechildren) foreach (Transform c in target.transform) Stop(c.gameObject, true);
    }
    public static void Pause(GameObject target) { if (target) foreach (var t in target.GetComponents<iTween>()) t.isPaused = true; }
    public static void Resume(GameObject target) { if (target) foreach (var t in target.GetComponents<iTween>()) t.isPaused = false; }

    void Dispose() { done = true; isRunning = false; Destroy(this); }

    // ---------- frame loop ----------
    void Update()
    {
        if (done || isPaused) return;
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!isRunning)
        {
            waited += dt;
            if (waited < delay) return;
            running = waited - delay;
            if (looped) { isRunning = true; Callback("onstart", null); } else Begin();
            if (done) return;
        }
        else running += dt;
        float t = time <= 0f ? 1f : Mathf.Clamp01(running / time);
        Step(reverse ? 1f - t : t);
        Callback("onupdate", type == "value" ? CurrentValue(reverse ? 1f - t : t) : null);
        if (t >= 1f) Complete();
    }

    void Begin()
    {
        isRunning = true;
        // A running tween of the same kind on this object gives way to the new one.
        foreach (var other in gameObject.GetComponents<iTween>())
            if (other != this && other.isRunning && !other.done && other.type == type && other.method == method && type != "value") other.Dispose();
        if (!fromDone) Capture();
        Callback("onstart", null);
    }

    // Reads the start values from the object and works out the end values from the arguments.
    void Capture()
    {
        var tr = transform;
        switch (type)
        {
            case "move":
                v0 = isLocal ? tr.localPosition : tr.position;
                if (method == "by" || method == "add")
                {
                    Vector3 amount = V3(args["amount"]);
                    if (args["x"] != null) amount.x = ToFloat(args["x"]);
                    if (args["y"] != null) amount.y = ToFloat(args["y"]);
                    if (args["z"] != null) amount.z = ToFloat(args["z"]);
                    bool world = method == "add" ? !(args["space"] is Space s && s == Space.Self) : args["space"] is Space s2 && s2 == Space.World;
                    if (!world) amount = (isLocal ? tr.localRotation : tr.rotation) * amount;
                    v1 = v0 + amount;
                }
                else if (args["path"] != null)
                {
                    // The object's current position always starts the curve here, because the
                    // "movetopath" argument that iTween accepts is never read.
                    var pts = new List<Vector3> { v0 };
                    if (args["path"] is Transform[] ts) foreach (var p in ts) pts.Add(isLocal ? p.localPosition : p.position);
                    else if (args["path"] is Vector3[] vs) pts.AddRange(vs);
                    path = pts.ToArray();
                    v1 = path[path.Length - 1];
                }
                else
                {
                    v1 = PointArg(args["position"], v0);
                    if (args["x"] != null) v1.x = ToFloat(args["x"]);
                    if (args["y"] != null) v1.y = ToFloat(args["y"]);
                    if (args["z"] != null) v1.z = ToFloat(args["z"]);
                }
                // Only move tweens turn "speed" into a time here, so scale and rotate tweens
                // ignore it, unlike iTween, where ScaleTo and RotateTo also accept "speed" in
                // place of "time".
                if (args["speed"] != null)
                {
                    float len = 0f;
                    if (path != null) for (int i = 1; i < path.Length; i++) len += (path[i] - path[i - 1]).magnitude;
                    else len = (v1 - v0).magnitude;
                    float speed = ToFloat(args["speed"]);
                    time = speed > 0f ? len / speed : 0f;
                }
                break;
            case "scale":
                v0 = tr.localScale;
                if (method == "by") v1 = Vector3.Scale(v0, V3(args["amount"]));
                else v1 = args["scale"] is Transform st ? st.localScale : args["scale"] != null ? V3(args["scale"]) : v0;
                if (args["x"] != null) v1.x = ToFloat(args["x"]);
                if (args["y"] != null) v1.y = ToFloat(args["y"]);
                if (args["z"] != null) v1.z = ToFloat(args["z"]);
                break;
            case "rotate":
                v0 = isLocal ? tr.localEulerAngles : tr.eulerAngles;
                if (method == "by") v1 = v0 + V3(args["amount"]) * 360f;
                else
                {
                    Vector3 r = args["rotation"] is Transform rt ? (isLocal ? rt.localEulerAngles : rt.eulerAngles) : args["rotation"] != null ? V3(args["rotation"]) : v0;
                    if (args["x"] != null) r.x = ToFloat(args["x"]);
                    if (args["y"] != null) r.y = ToFloat(args["y"]);
                    if (args["z"] != null) r.z = ToFloat(args["z"]);
                    v1 = new Vector3(Turn(v0.x, r.x), Turn(v0.y, r.y), Turn(v0.z, r.z));
                }
                break;
            case "punch":
                v0 = method == "position" ? tr.localPosition : method == "scale" ? tr.localScale : tr.localEulerAngles;
                v1 = V3(args["amount"]);
                if (args["x"] != null) v1.x = ToFloat(args["x"]);
                if (args["y"] != null) v1.y = ToFloat(args["y"]);
                if (args["z"] != null) v1.z = ToFloat(args["z"]);
                break;
            case "value":
                from = args["from"]; to = args["to"];
                break;
            case "audio":
                audioSource = args["audiosource"] as AudioSource ?? GetComponent<AudioSource>();
                if (audioSource == null) { Debug.LogError("iTween.AudioTo: no AudioSource on " + name); Dispose(); return; }
                a0 = audioSource.volume; p0 = audioSource.pitch;
                a1 = args["volume"] != null ? ToFloat(args["volume"]) : a0;
                p1 = args["pitch"] != null ? ToFloat(args["pitch"]) : p0;
                break;
        }
    }

    Vector3 PointArg(object o, Vector3 fallback)
    {
        if (o is Transform t) return isLocal ? t.localPosition : t.position;
        if (o is Vector3 || o is Vector2) return V3(o);
        return fallback;
    }

    void Apply(Vector3 v)
    {
        var tr = transform;
        switch (type)
        {
            case "move": if (isLocal) tr.localPosition = v; else tr.position = v; break;
            case "scale": tr.localScale = v; break;
            case "rotate": if (isLocal) tr.localEulerAngles = v; else tr.eulerAngles = v; break;
        }
    }

    void Step(float t)
    {
        if (type == "value" || done) return;
        float e = Ease(easeType, t);
        if (type == "audio") { if (audioSource) { audioSource.volume = a0 + (a1 - a0) * e; audioSource.pitch = p0 + (p1 - p0) * e; } return; }
        if (type == "punch")
        {
            Vector3 off = v1 * Punch(t);
            var tr = transform;
            if (method == "position") tr.localPosition = v0 + off;
            else if (method == "scale") tr.localScale = v0 + off;
            else tr.localEulerAngles = v0 + off;
            return;
        }
        Vector3 v = path != null ? PathPoint(e) : v0 + (v1 - v0) * e;
        Apply(v);
        // Only "looktarget" is read here, and the object turns to face it fully on every step; the
        // "orienttopath", "looktime" and "axis" arguments that iTween's MoveTo accepts are
        // ignored.
        object look = args["looktarget"];
        if (look is Transform lt && lt) transform.LookAt(lt);
        else if (look is Vector3 lv) transform.LookAt(lv);
    }

    // Catmull-Rom curve through the path points (the first is where the object was), evenly split between segments.
    Vector3 PathPoint(float t)
    {
        int segs = path.Length - 1;
        if (segs < 1) return path[0];
        float u = Mathf.Clamp(t, 0f, 1f) * segs;
        int i = Mathf.Min((int)u, segs - 1);
        u -= i;
        Vector3 p0 = path[Math.Max(i - 1, 0)], p1 = path[i], p2 = path[i + 1], p3 = path[Math.Min(i + 2, segs)];
        return 0.5f * ((2f * p1) + (-p0 + p2) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (-p0 + 3f * p1 - 3f * p2 + p3) * (u * u * u));
    }

    object CurrentValue(float t)
    {
        float e = Ease(easeType, t);
        switch (from)
        {
            case Vector3 a when to is Vector3 b: return a + (b - a) * e;
            case Vector2 a when to is Vector2 b: return a + (b - a) * e;
            case Color a when to is Color b: return new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e);
            case Rect a when to is Rect b: return new Rect(a.x + (b.x - a.x) * e, a.y + (b.y - a.y) * e, a.width + (b.width - a.width) * e, a.height + (b.height - a.height) * e);
            default: float f0 = ToFloat(from), f1 = ToFloat(to); return f0 + (f1 - f0) * e;
        }
    }

    void Complete()
    {
        if (loopType == LoopType.none)
        {
            if (type == "punch") Step(reverse ? 0f : 1f);
            done = true; isRunning = false;
            Destroy(this);
        }
        else
        {
            if (loopType == LoopType.pingPong) reverse = !reverse;
            else if (type != "punch" && type != "value" && type != "audio") Apply(v0);
            // Each further leg waits "delay" again and calls onstart again.
            isRunning = false; waited = 0f; looped = true;
        }
        Callback("oncomplete", null);
    }

    void Callback(string which, object value)
    {
        object m = args?[which];
        if (m == null) return;
        if (m is Action act) { act(); return; }
        if (m is Action<object> acto) { acto(value ?? args[which + "params"]); return; }
        var target = args[which + "target"] as GameObject ?? gameObject;
        if (!target) return;
        object param = value ?? args[which + "params"];
        if (param != null) target.SendMessage(m.ToString(), param, SendMessageOptions.DontRequireReceiver);
        else target.SendMessage(m.ToString(), SendMessageOptions.DontRequireReceiver);
    }

    // ---------- easing ----------
    static float Punch(float t)
    {
        if (t <= 0f || t >= 1f) return 0f;
        const float period = 0.3f;
        return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - period / 4f) * (2f * Mathf.PI) / period);
    }

    static float BounceOut(float t)
    {
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
    }

    static float InOut(Func<float, float> easeIn, float t) => t < 0.5f ? easeIn(t * 2f) / 2f : 1f - easeIn((1f - t) * 2f) / 2f;

    public static float Ease(EaseType type, float t)
    {
        const float s = 1.70158f;
        switch (type)
        {
            case EaseType.linear: return t;
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
            case EaseType.easeInOutQuad: return InOut(x => x * x, t);
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: return 1f - Mathf.Pow(1f - t, 3f);
            case EaseType.easeInOutCubic: return InOut(x => x * x * x, t);
            case EaseType.easeInQuart: return Mathf.Pow(t, 4f);
            case EaseType.easeOutQuart: return 1f - Mathf.Pow(1f - t, 4f);
            case EaseType.easeInOutQuart: return InOut(x => Mathf.Pow(x, 4f), t);
            case EaseType.easeInQuint: return Mathf.Pow(t, 5f);
            case EaseType.easeOutQuint: return 1f - Mathf.Pow(1f - t, 5f);
            case EaseType.easeInOutQuint: return InOut(x => Mathf.Pow(x, 5f), t);
            case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
            case EaseType.easeInOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
            case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeInOutExpo: return InOut(x => x <= 0f ? 0f : Mathf.Pow(2f, 10f * (x - 1f)), t);
            case EaseType.easeInCirc: return 1f - Mathf.Sqrt(1f - t * t);
            case EaseType.easeOutCirc: return Mathf.Sqrt(1f - (1f - t) * (1f - t));
            case EaseType.easeInOutCirc: return InOut(x => 1f - Mathf.Sqrt(1f - x * x), t);
            case EaseType.easeInBounce: return 1f - BounceOut(1f - t);
            case EaseType.easeOutBounce: return BounceOut(t);
            case EaseType.easeInOutBounce: return InOut(x => 1f - BounceOut(1f - x), t);
            case EaseType.easeInBack: return t * t * ((s + 1f) * t - s);
            case EaseType.easeOutBack: { float u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
            case EaseType.easeInOutBack: return InOut(x => x * x * ((s + 1f) * x - s), t);
            case EaseType.easeInElastic: return t <= 0f || t >= 1f ? t : -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * 2f * Mathf.PI / 0.3f);
            case EaseType.easeOutElastic: return t <= 0f || t >= 1f ? t : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - 0.075f) * 2f * Mathf.PI / 0.3f) + 1f;
            case EaseType.easeInOutElastic: return InOut(x => x <= 0f || x >= 1f ? x : -Mathf.Pow(2f, 10f * (x - 1f)) * Mathf.Sin((x - 1.075f) * 2f * Mathf.PI / 0.3f), t);
            case EaseType.spring:
                { float v = (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t)); return t >= 1f ? 1f : v; }
            case EaseType.punch: return Punch(t);
        }
        return t;
    }
}
