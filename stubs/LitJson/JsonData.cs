// Stand-in for the LitJson library: JsonData, the value that JsonMapper.ToObject gives (a JSON object, array,
// string, number, bool or null), read through its indexers and Count. It holds a System.Text.Json element.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace LitJson
{
    public class JsonData
    {
        private readonly JsonElement element;

        internal JsonData(JsonElement element)
        {
            this.element = element;
        }

        // Number of members of an object or items of an array.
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
                throw new System.InvalidOperationException("JsonData of kind " + element.ValueKind + " has no Count");
            }
        }

        // Member of an object; a missing key throws, as in LitJson. A JSON null gives null.
        public JsonData this[string key]
        {
            get
            {
                if (element.ValueKind != JsonValueKind.Object)
                {
                    throw new System.InvalidOperationException("JsonData of kind " + element.ValueKind + " is not an object");
                }
                JsonElement value;
                if (!element.TryGetProperty(key, out value))
                {
                    throw new KeyNotFoundException("JsonData has no key \"" + key + "\"");
                }
                return Wrap(value);
            }
        }

        // Item of an array.
        public JsonData this[int index]
        {
            get
            {
                if (element.ValueKind != JsonValueKind.Array)
                {
                    throw new System.InvalidOperationException("JsonData of kind " + element.ValueKind + " is not an array");
                }
                return Wrap(element[index]);
            }
        }

        // A string value gives the plain string (so `string + JsonData` does too); anything else its JSON text.
        public override string ToString()
        {
            if (element.ValueKind == JsonValueKind.String)
            {
                return element.GetString();
            }
            return element.GetRawText();
        }

        internal static JsonData Wrap(JsonElement value)
        {
            if (value.ValueKind == JsonValueKind.Null)
            {
                return null;
            }
            return new JsonData(value);
        }
    }
}
