/*
 * Thin wrappers over Newtonsoft.Json's JsonConvert with its default settings, for model-to-JSON
 * text and back.
 */
using Newtonsoft.Json;

namespace BrasaVo.Common.Utils
{
    public class JsonHelper
    {
        public static string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
