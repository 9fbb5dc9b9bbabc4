// Stands in for the SimpleJSON plug-in (an old version that still has JSONClass): the parsing is
// handed to Json.NET; a node wraps a JToken.
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public static class JSON
    {
        // A blank text is an empty object. Strings stay strings (no date conversion).
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return new JSONClass(new JObject());
            using var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None };
            return JSONNode.Wrap(JToken.ReadFrom(reader));
        }
    }

    public class JSONNode
    {
        readonly JToken token;
        internal JSONNode(JToken token) { this.token = token; }
        internal static JSONNode Wrap(JToken t) => t is JObject ? new JSONClass(t) : new JSONNode(t);

        // A missing key or index gives an empty node (Value "", Count 0), never null.
        public JSONNode this[string key] => Wrap((token as JObject)?[key]);
        public JSONNode this[int i] => Wrap(token is JArray a && i >= 0 && i < a.Count ? a[i] : null);
        public int Count => token is JContainer c ? c.Count : 0;
        public string Value => token is JValue v && v.Value != null
            ? v.Value is bool b ? (b ? "true" : "false") : System.Convert.ToString(v.Value, CultureInfo.InvariantCulture)
            : "";
    }

    public class JSONClass : JSONNode
    {
        internal JSONClass(JToken token) : base(token) { }
    }
}
