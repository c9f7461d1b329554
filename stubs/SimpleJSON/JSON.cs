// Stand-in for the SimpleJSON library: JSON.Parse(string), which parses JSON text into a JSONNode.
// The parsing is System.Text.Json's.
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return new JSONNode(document.RootElement.Clone());
            }
        }
    }
}
