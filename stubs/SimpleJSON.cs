// Stand-in for the SimpleJSON library (not the real library): JSON.Parse and JSONNode over System.Text.Json.
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>Text that is not JSON gives an empty node.</summary>
        public static JSONNode Parse(string text)
        {
            try
            {
                return new JSONNode(JsonDocument.Parse(text).RootElement.Clone());
            }
            catch (JsonException)
            {
                return new JSONNode(null);
            }
        }
    }

    /// <summary>A value of a parsed document; a missing key or index gives an empty node.</summary>
    public class JSONNode
    {
        private readonly JsonElement? element;

        internal JSONNode(JsonElement? element)
        {
            this.element = element;
        }

        public JSONNode this[string key]
        {
            get
            {
                JsonElement child = default(JsonElement);
                bool found = element.HasValue && element.Value.ValueKind == JsonValueKind.Object && element.Value.TryGetProperty(key, out child);
                return new JSONNode(found ? child : (JsonElement?)null);
            }
        }

        public JSONNode this[int index]
        {
            get { return new JSONNode(index >= 0 && index < Count && element.Value.ValueKind == JsonValueKind.Array ? element.Value[index] : (JsonElement?)null); }
        }

        public int Count
        {
            get
            {
                if (!element.HasValue)
                {
                    return 0;
                }
                JsonValueKind kind = element.Value.ValueKind;
                return kind == JsonValueKind.Array ? element.Value.GetArrayLength() : kind == JsonValueKind.Object ? element.Value.EnumerateObject().Count() : 0;
            }
        }

        public string Value
        {
            get
            {
                if (!element.HasValue)
                {
                    return string.Empty;
                }
                return element.Value.ValueKind == JsonValueKind.String ? element.Value.GetString() : element.Value.GetRawText();
            }
        }

        public float AsFloat
        {
            get
            {
                float f;
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
            }
        }

        /// <summary>
        /// A missing key converts to an empty string here; in SimpleJSON the node for a missing key
        /// compares equal to null, so the conversion gives null.
        /// </summary>
        public static implicit operator string(JSONNode node)
        {
            return node == null ? null : node.Value;
        }
    }
}
