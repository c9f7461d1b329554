// Stand-in for the SimpleJSON library: JSONNode, one parsed JSON value, read through AsObject, AsArray, the
// indexers, Count, ToString() and the (string) conversion. It holds a System.Text.Json element.
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        private readonly JsonElement element;

        internal JSONNode(JsonElement element)
        {
            this.element = element;
        }

        // This node when it is an object, else null.
        public JSONNode AsObject
        {
            get { return element.ValueKind == JsonValueKind.Object ? this : null; }
        }

        // This node when it is an array, else null.
        public JSONNode AsArray
        {
            get { return element.ValueKind == JsonValueKind.Array ? this : null; }
        }

        // Number of members of an object or items of an array; 0 for anything else.
        public int Count
        {
            get
            {
                if (element.ValueKind == JsonValueKind.Array)
                {
                    return element.GetArrayLength();
                }
                if (element.ValueKind == JsonValueKind.Object)
                {
                    return element.EnumerateObject().Count();
                }
                return 0;
            }
        }

        // Member of an object; null when there is no such member or this is not an object.
        public JSONNode this[string key]
        {
            get
            {
                JsonElement value;
                if (element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out value))
                {
                    return new JSONNode(value);
                }
                return null;
            }
        }

        // Item of an array; null when out of range or this is not an array.
        public JSONNode this[int index]
        {
            get
            {
                if (element.ValueKind == JsonValueKind.Array && index >= 0 && index < element.GetArrayLength())
                {
                    return new JSONNode(element[index]);
                }
                return null;
            }
        }

        // The plain string of a string value; the JSON text of anything else.
        public string Value
        {
            get
            {
                if (element.ValueKind == JsonValueKind.String)
                {
                    return element.GetString();
                }
                return element.GetRawText();
            }
        }

        // As the callers use it: the plain string for a string value (PluginManager reads product ids this way).
        public override string ToString()
        {
            return Value;
        }

        // The (string) cast: the plain string of a string value.
        public static explicit operator string(JSONNode node)
        {
            return ReferenceEquals(node, null) ? null : node.Value;
        }
    }
}
