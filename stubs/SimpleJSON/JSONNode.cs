// Stand-in for the SimpleJSON plug-in: a read-only JSON tree built over System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        /// <summary>A missing key or index gives a null-like node (== null, casts to a null string).</summary>
        public virtual JSONNode this[string aKey] { get { return new JSONNull(); } }

        public virtual JSONNode this[int aIndex] { get { return new JSONNull(); } }

        /// <summary>The raw value: a string without quotes, a number or bool as its JSON text.</summary>
        internal virtual string Value { get { return ""; } }

        public virtual JSONArray AsArray { get { return this as JSONArray; } }

        internal virtual bool IsNull { get { return false; } }

        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON))
            {
                return null;
            }
            // Malformed text throws a JsonException here, while SimpleJSON's own parser is lenient
            // and, for one, takes unquoted words as strings.
            using (JsonDocument doc = JsonDocument.Parse(aJSON))
            {
                return From(doc.RootElement);
            }
        }

        private static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONObject obj = new JSONObject();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        obj.items[p.Name] = From(p.Value);
                    }
                    return obj;
                case JsonValueKind.Array:
                    JSONArray arr = new JSONArray();
                    foreach (JsonElement x in e.EnumerateArray())
                    {
                        arr.items.Add(From(x));
                    }
                    return arr;
                case JsonValueKind.String:
                    return new JSONValue(e.GetString(), Quote(e.GetString()));
                case JsonValueKind.Null:
                case JsonValueKind.Undefined:
                    return new JSONNull();
                default:
                    // Numbers keep their source text, so 1.50 reads back as "1.50"; SimpleJSON
                    // stores a double and would give "1.5".
                    return new JSONValue(e.GetRawText(), e.GetRawText());
            }
        }

        private static readonly JsonSerializerOptions quoting = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        internal static string Quote(string s)
        {
            return JsonSerializer.Serialize(s, quoting);
        }

        public static implicit operator string(JSONNode d)
        {
            return (ReferenceEquals(d, null) || d.IsNull) ? null : d.Value;
        }

        /// <summary>Compares the raw value with a string (or another node); null-like nodes equal null.</summary>
        public static bool operator ==(JSONNode a, object b)
        {
            JSONNode bn = b as JSONNode;
            bool aNull = ReferenceEquals(a, null) || a.IsNull;
            bool bNull = b == null || (!ReferenceEquals(bn, null) && bn.IsNull);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            string s = bn is JSONValue ? bn.Value : b as string;
            // Only strings and string-like nodes compare here, so a number node never equals a C#
            // int, whereas SimpleJSON compares a node holding 5 with 5 as numbers.
            return s != null && a is JSONValue && a.Value == s;
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class JSONArray : JSONNode, IEnumerable<JSONNode>
    {
        internal readonly List<JSONNode> items = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get { return (aIndex >= 0 && aIndex < items.Count) ? items[aIndex] : new JSONNull(); }
        }

        public IEnumerator<JSONNode> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            return "[" + string.Join(",", items) + "]";
        }
    }

    public class JSONObject : JSONNode
    {
        internal readonly Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get { return items.TryGetValue(aKey, out JSONNode n) ? n : new JSONNull(); }
        }

        public override string ToString()
        {
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, JSONNode> p in items)
            {
                parts.Add(Quote(p.Key) + ":" + p.Value.ToString());
            }
            return "{" + string.Join(",", parts) + "}";
        }
    }

    // A string, number or bool: its raw value and its JSON text.
    internal sealed class JSONValue : JSONNode
    {
        private readonly string value;
        private readonly string text;

        internal JSONValue(string value, string text)
        {
            this.value = value;
            this.text = text;
        }

        internal override string Value { get { return value; } }

        public override string ToString()
        {
            return text;
        }
    }

    // JSON null, and what a missing key or index gives. Its AsArray is empty, so a loop over it does nothing.
    internal sealed class JSONNull : JSONNode
    {
        internal override bool IsNull { get { return true; } }

        internal override string Value { get { return "null"; } }

        /// <summary>
        /// SimpleJSON's own null node gives null for AsArray; this one gives a fresh empty array.
        /// </summary>
        public override JSONArray AsArray { get { return new JSONArray(); } }

        public override string ToString()
        {
            return "null";
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}
