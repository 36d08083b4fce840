// Stand-in for JsonFx (JsonFx.Json.JsonReader), handed on to Newtonsoft.Json. As with JsonFx, a value that does
// not fit T (e.g. a nested object read into Dictionary<string, string>) throws.
using Newtonsoft.Json;

namespace JsonFx.Json
{
    public class JsonReader
    {
        public static T Deserialize<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value);
        }
    }
}
