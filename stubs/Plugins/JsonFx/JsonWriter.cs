// Stand-in for JsonFx's JsonWriter (third-party plug-in); the writing is done by Newtonsoft.Json.
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace JsonFx.Json
{
    /// <summary>
    /// Writes compact JSON the way JsonFx does: public fields and properties, enums by name.
    /// </summary>
    public class JsonWriter
    {
        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            Formatting = Formatting.None,
            Converters = { new StringEnumConverter() },
        };

        public static string Serialize(object data)
        {
            return JsonConvert.SerializeObject(data, _settings);
        }
    }
}
