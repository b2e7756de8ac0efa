// Stand-in for the Json library's JsonObject: a JSON object, its members in order. Parsing is done
// by System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace Json
{
    public class JsonObject
    {
        private OrderedDictionary<string, JsonProperty> mMembers = new OrderedDictionary<string, JsonProperty>();

        public JsonObject()
        {
        }

        // Parses JSON text whose top level is an object.
        public JsonObject(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
                Read(doc.RootElement);
        }

        internal JsonObject(JsonElement e)
        {
            Read(e);
        }

        private void Read(JsonElement e)
        {
            foreach (System.Text.Json.JsonProperty p in e.EnumerateObject())
                mMembers[p.Name] = new JsonProperty(p.Value);
        }

        // null when the member is missing.
        public JsonProperty this[string key]
        {
            get
            {
                JsonProperty p;
                return mMembers.TryGetValue(key, out p) ? p : null;
            }
            set { mMembers[key] = value; }
        }

        public override string ToString()
        {
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, JsonProperty> m in mMembers)
                parts.Add(JsonProperty.Quote(m.Key) + ":" + (m.Value == null ? "null" : m.Value.ToString()));
            return "{" + string.Join(",", parts) + "}";
        }
    }
}
