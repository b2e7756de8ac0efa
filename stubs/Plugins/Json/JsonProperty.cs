// Stand-in for the Json library's JsonProperty: one JSON value (string, number, true/false, null,
// object or array). Parsing is done by System.Text.Json.
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Json
{
    public class JsonProperty
    {
        private static readonly JsonSerializerOptions ms_options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        // A string's text, or the JSON text of a number, true, false or null.
        private string mText;
        private bool mIsString;
        private JsonObject mObject;
        private List<JsonProperty> mItems;

        // An empty array.
        public JsonProperty()
        {
            mItems = new List<JsonProperty>();
        }

        public JsonProperty(string value)
        {
            mText = value;
            mIsString = true;
        }

        public JsonProperty(int value)
        {
            mText = value.ToString();
        }

        public JsonProperty(bool value)
        {
            mText = value ? "true" : "false";
        }

        public JsonProperty(JsonObject value)
        {
            mObject = value;
        }

        internal JsonProperty(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    mObject = new JsonObject(e);
                    break;
                case JsonValueKind.Array:
                    mItems = new List<JsonProperty>();
                    foreach (JsonElement item in e.EnumerateArray())
                        mItems.Add(new JsonProperty(item));
                    break;
                case JsonValueKind.String:
                    mText = e.GetString();
                    mIsString = true;
                    break;
                default:
                    mText = e.GetRawText();
                    break;
            }
        }

        // The text of a string, number or true/false; null for JSON null; the JSON text otherwise.
        public string Value
        {
            get
            {
                if (mIsString)
                    return mText;
                if (mObject != null || mItems != null)
                    return ToString();
                return mText == "null" ? null : mText;
            }
        }

        // The elements of an array.
        public List<JsonProperty> Items
        {
            get { return mItems; }
        }

        public JsonProperty this[string key]
        {
            get { return mObject[key]; }
        }

        public JsonProperty this[int index]
        {
            get { return mItems[index]; }
        }

        public void Add(JsonObject item)
        {
            mItems.Add(new JsonProperty(item));
        }

        // JSON text; a string keeps its quotes.
        public override string ToString()
        {
            if (mObject != null)
                return mObject.ToString();
            if (mItems != null)
            {
                List<string> parts = new List<string>();
                foreach (JsonProperty item in mItems)
                    parts.Add(item.ToString());
                return "[" + string.Join(",", parts) + "]";
            }
            if (mIsString)
                return Quote(mText);
            return mText;
        }

        internal static string Quote(string s)
        {
            return JsonSerializer.Serialize(s, ms_options);
        }
    }
}
