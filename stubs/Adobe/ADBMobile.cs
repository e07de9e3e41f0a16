// Stand-in for Adobe Mobile analytics (com.adobe.mobile.ADBMobile, not in the repo): records each call in Calls and logs it
// (Debug.Log, seen with GAME_VERBOSE=1); sends nothing.
using System.Collections.Generic;

namespace com.adobe.mobile
{
    public class ADBMobile
    {
        public class Call
        {
            public string Kind;   // "TrackAction" or "TrackState"
            public string Name;
            public Dictionary<string, object> Data;
            public override string ToString() => Kind + " " + Name + (Data == null ? "" : " {" + string.Join(", ", Data) + "}");
        }

        public static readonly List<Call> Calls = new List<Call>();

        public static void TrackAction(string action, Dictionary<string, object> cdata) => Record("TrackAction", action, cdata);
        public static void TrackState(string state, Dictionary<string, object> cdata) => Record("TrackState", state, cdata);

        static void Record(string kind, string name, Dictionary<string, object> data)
        {
            var call = new Call { Kind = kind, Name = name, Data = data == null ? null : new Dictionary<string, object>(data) };
            lock (Calls) Calls.Add(call);
            UnityEngine.Debug.Log("[ADBMobile] " + call);
        }
    }
}
