// Stand-in for the LitJson library: JsonMapper.ToObject(string), which parses JSON text into a JsonData.
// The parsing is System.Text.Json's (comments and trailing commas allowed, as LitJson's reader does).
using System.Text.Json;

namespace LitJson
{
    public static class JsonMapper
    {
        private static readonly JsonDocumentOptions options = new JsonDocumentOptions
        {
            CommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true
        };

        public static JsonData ToObject(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json, options))
            {
                return JsonData.Wrap(document.RootElement.Clone());
            }
        }
    }
}
