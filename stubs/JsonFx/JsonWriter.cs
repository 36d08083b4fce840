// Stand-in for JsonFx (JsonFx.Json.JsonWriter): the static Serialize of JsonFx 1.x, handed on to Newtonsoft.Json
// (compact JSON text of any value, as JsonFx writes it).
using Newtonsoft.Json;

namespace JsonFx.Json
{
    public class JsonWriter
    {
        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, Formatting.None);
        }
    }
}
