// Stand-in for the SimpleJSON plug-in (not in the repo): JSON nodes (object JSONClass, array JSONArray, value JSONData),
// a parser (JSON.Parse) and a writer (ToString), with the lazy node an absent key gives (Value "", == null is true).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SimpleJSON
{
    public class JSONNode
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public virtual JSONNode this[int index] { get => null; set { } }
        public virtual JSONNode this[string key] { get => null; set { } }
        public virtual string Value { get => ""; set { } }
        public virtual void Add(string key, JSONNode item) { }
        public virtual void Add(JSONNode item) => Add("", item);
        public virtual IEnumerable<JSONNode> Childs { get { yield break; } }
        public virtual IEnumerable<string> Keys { get { yield break; } }

        public virtual int AsInt
        {
            get { if (int.TryParse(Value, NumberStyles.Integer, Inv, out int i)) return i; return (int)AsDouble; }
            set => Value = value.ToString(Inv);
        }
        public virtual float AsFloat { get => (float)AsDouble; set => Value = value.ToString("R", Inv); }
        public virtual double AsDouble
        {
            get => double.TryParse(Value, NumberStyles.Float, Inv, out double d) ? d : 0.0;
            set => Value = value.ToString("R", Inv);
        }
        public virtual JSONArray AsArray => this as JSONArray;

        public static implicit operator JSONNode(string s) => new JSONData(s);
        public static implicit operator string(JSONNode d) => d == null ? null : d.Value;
        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            bool aNull = a is null || a is JSONLazyCreator, bNull = b is null || b is JSONLazyCreator;
            if (aNull && bNull) return true;
            if (aNull || bNull) return false;
            return a.Equals(b);
        }
        public static bool operator !=(JSONNode a, object b) => !(a == b);
        public override bool Equals(object obj) => ReferenceEquals(this, obj);
        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() { var sb = new StringBuilder(); Write(sb, -1, 0); return sb.ToString(); }
        internal virtual void Write(StringBuilder sb, int indent, int level) { sb.Append("null"); }

        internal static void Quote(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s ?? "")
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
        internal static void NewLine(StringBuilder sb, int indent, int level)
        {
            if (indent < 0) return;
            sb.Append('\n').Append(' ', indent * level);
        }

        public static JSONNode Parse(string json) => new JsonReader(json).ReadDocument();
    }

    public class JSONArray : JSONNode, IEnumerable
    {
        readonly List<JSONNode> list = new List<JSONNode>();
        public override JSONNode this[int index]
        {
            get => index >= 0 && index < list.Count ? list[index] : new JSONLazyCreator(this);
            set { if (index >= 0 && index < list.Count) list[index] = value; else list.Add(value); }
        }
        public override JSONNode this[string key] { get => new JSONLazyCreator(this); set => list.Add(value); }
        public override void Add(string key, JSONNode item) => list.Add(item);
        /// <summary>
        /// Returns a copy of the list, so the array can be changed while its Childs are walked. The
        /// library's own Childs yields straight from its list, so there a change made during the
        /// loop throws.
        /// </summary>
        public override IEnumerable<JSONNode> Childs => list.ToList();
        public IEnumerator GetEnumerator() => list.ToList().GetEnumerator();
        internal override void Write(StringBuilder sb, int indent, int level)
        {
            sb.Append('[');
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0) sb.Append(',');
                NewLine(sb, indent, level + 1);
                (list[i] ?? new JSONNode()).Write(sb, indent, level + 1);
            }
            if (list.Count > 0) NewLine(sb, indent, level);
            sb.Append(']');
        }
    }

    public class JSONClass : JSONNode, IEnumerable
    {
        readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();
        int IndexOf(string key) => items.FindIndex(p => p.Key == key);
        public override JSONNode this[string key]
        {
            get { int i = IndexOf(key); return i >= 0 ? items[i].Value : new JSONLazyCreator(this, key); }
            set => Add(key, value);
        }
        public override JSONNode this[int index]
        {
            get => index >= 0 && index < items.Count ? items[index].Value : null;
            set { if (index >= 0 && index < items.Count) items[index] = new KeyValuePair<string, JSONNode>(items[index].Key, value); else Add(value); }
        }
        public override void Add(string key, JSONNode item)
        {
            if (string.IsNullOrEmpty(key)) key = Guid.NewGuid().ToString();
            int i = IndexOf(key);
            if (i >= 0) items[i] = new KeyValuePair<string, JSONNode>(key, item);
            else items.Add(new KeyValuePair<string, JSONNode>(key, item));
        }
        public override IEnumerable<JSONNode> Childs => items.Select(p => p.Value).ToList();
        public override IEnumerable<string> Keys => items.Select(p => p.Key).ToList();
        public IEnumerator GetEnumerator() => items.ToList().GetEnumerator();
        internal override void Write(StringBuilder sb, int indent, int level)
        {
            sb.Append('{');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0) sb.Append(',');
                NewLine(sb, indent, level + 1);
                Quote(sb, items[i].Key);
                sb.Append(indent < 0 ? ":" : " : ");
                (items[i].Value ?? new JSONNode()).Write(sb, indent, level + 1);
            }
            if (items.Count > 0) NewLine(sb, indent, level);
            sb.Append('}');
        }
    }

    public class JSONData : JSONNode
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        string data;
        internal enum Kind { String, Number, Bool, Null }
        internal Kind kind;
        public override string Value { get => data; set { data = value ?? ""; kind = Kind.String; } }
        public JSONData(string data) { this.data = data ?? ""; kind = Kind.String; }
        public JSONData(float data) { this.data = data.ToString("R", Inv); kind = Kind.Number; }
        public JSONData(double data) { this.data = data.ToString("R", Inv); kind = Kind.Number; }
        public JSONData(int data) { this.data = data.ToString(Inv); kind = Kind.Number; }
        internal JSONData(string raw, Kind k) { data = raw; kind = k; }
        internal override void Write(StringBuilder sb, int indent, int level)
        {
            if (kind == Kind.String) Quote(sb, data); else sb.Append(kind == Kind.Null ? "null" : data);
        }
    }

    // The node an absent key or index gives: reads as empty; assigning into it (or adding to it) creates it in its parent.
    internal class JSONLazyCreator : JSONNode
    {
        JSONNode node; readonly string key;
        public JSONLazyCreator(JSONNode node, string key = null) { this.node = node; this.key = key; }
        void Set(JSONNode val)
        {
            if (node == null) return;
            if (key == null) node.Add(val); else node.Add(key, val);
            node = null;
        }
        public override JSONNode this[int index] { get => new JSONLazyCreator(this); set { var a = new JSONArray(); a.Add(value); Set(a); } }
        public override JSONNode this[string key] { get => new JSONLazyCreator(this, key); set { var c = new JSONClass(); c.Add(key, value); Set(c); } }
        public override void Add(JSONNode item) { var a = new JSONArray(); a.Add(item); Set(a); }
        public override void Add(string key, JSONNode item) { var c = new JSONClass(); c.Add(key, item); Set(c); }
        public override int AsInt { get => 0; set => Set(new JSONData(value)); }
        public override float AsFloat { get => 0f; set => Set(new JSONData(value)); }
        public override double AsDouble { get => 0.0; set => Set(new JSONData(value)); }
        public override JSONArray AsArray { get { var a = new JSONArray(); Set(a); return a; } }
        public override string Value { get => ""; set => Set(new JSONData(value)); }
        public override bool Equals(object obj) => obj == null || obj is JSONLazyCreator || ReferenceEquals(this, obj);
        public override int GetHashCode() => 0;
        /// <summary>
        /// Writes two quote characters, so calling ToString on an absent key gives a quoted empty
        /// string. The library's lazy node returns an empty string from ToString.
        /// </summary>
        internal override void Write(StringBuilder sb, int indent, int level) => sb.Append("\"\"");
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON) => JSONNode.Parse(aJSON);
    }

    internal class JsonReader
    {
        readonly string s; int p;
        public JsonReader(string s) { this.s = s ?? ""; }
        /// <summary>
        /// Parse errors are thrown as FormatException here. The library throws a plain Exception,
        /// so a catch of Exception handles both.
        /// </summary>
        Exception Error(string what) => new FormatException("JSON parse error at " + p + ": " + what);
        void Ws() { while (p < s.Length && (char.IsWhiteSpace(s[p]) || s[p] == '\uFEFF')) p++; }
        public JSONNode ReadDocument()
        {
            Ws();
            if (p >= s.Length) return null;
            var n = ReadValue();
            Ws();
            if (p < s.Length) throw Error("unexpected '" + s[p] + "'");
            return n;
        }
        JSONNode ReadValue()
        {
            Ws();
            if (p >= s.Length) throw Error("unexpected end");
            char c = s[p];
            if (c == '{')
            {
                p++; var o = new JSONClass(); Ws();
                if (p < s.Length && s[p] == '}') { p++; return o; }
                while (true)
                {
                    Ws();
                    if (p >= s.Length || s[p] != '"') throw Error("expected a key");
                    string k = ReadString(); Ws();
                    if (p >= s.Length || s[p] != ':') throw Error("expected ':'");
                    p++;
                    o.Add(k, ReadValue()); Ws();
                    if (p < s.Length && s[p] == ',') { p++; continue; }
                    if (p < s.Length && s[p] == '}') { p++; return o; }
                    throw Error("expected ',' or '}'");
                }
            }
            if (c == '[')
            {
                p++; var a = new JSONArray(); Ws();
                if (p < s.Length && s[p] == ']') { p++; return a; }
                while (true)
                {
                    a.Add(ReadValue()); Ws();
                    if (p < s.Length && s[p] == ',') { p++; continue; }
                    if (p < s.Length && s[p] == ']') { p++; return a; }
                    throw Error("expected ',' or ']'");
                }
            }
            if (c == '"') return new JSONData(ReadString());
            int start = p;
            while (p < s.Length && ",]} \t\r\n".IndexOf(s[p]) < 0) p++;
            string tok = s.Substring(start, p - start);
            if (tok == "true" || tok == "false") return new JSONData(tok, JSONData.Kind.Bool);
            if (tok == "null") return new JSONData("", JSONData.Kind.Null);
            if (double.TryParse(tok, NumberStyles.Float, CultureInfo.InvariantCulture, out _)) return new JSONData(tok, JSONData.Kind.Number);
            // A bare token that is not true, false, null or a number fails here. The library's
            // parser keeps such unquoted text as a string value.
            throw Error("bad token '" + tok + "'");
        }
        string ReadString()
        {
            p++; var sb = new StringBuilder();
            while (p < s.Length && s[p] != '"')
            {
                char c = s[p++];
                if (c != '\\') { sb.Append(c); continue; }
                if (p >= s.Length) break;
                char e = s[p++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        if (p + 4 > s.Length) throw Error("bad \\u escape");
                        sb.Append((char)int.Parse(s.Substring(p, 4), NumberStyles.HexNumber)); p += 4; break;
                    default: sb.Append(e); break;
                }
            }
            if (p >= s.Length) throw Error("unterminated string");
            p++;
            return sb.ToString();
        }
    }
}
