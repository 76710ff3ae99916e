/*
 * Thin wrappers over Json.NET. Serialization uses the shared SerializerSettings, while
 * deserialization uses a new default JsonSerializer that ignores those settings.
 */
using Newtonsoft.Json;

namespace Cal2.Util
{
    public static class NewtonsoftJsonHelper
    {
        /// <summary>
        /// Static and settable, so a change here affects every later ObjectToJson call. Dates are
        /// written as date only, and null members are omitted.
        /// </summary>
        public static JsonSerializerSettings SerializerSettings { get; set; } = new JsonSerializerSettings()
        {
            DateFormatString = "yyyy-MM-dd",
            NullValueHandling = NullValueHandling.Ignore
        };

        /// <summary>
        /// 转 JSON
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ObjectToJson(
            object obj)
        {
            string result = JsonConvert.SerializeObject(obj, SerializerSettings);

            return result;
        }

        /// <summary>
        /// JSON 文本转对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="jsonString"></param>
        /// <returns></returns>
        public static T JsonToObject<T>(string jsonString)
            where T : class
        {
            if (jsonString == null) return default(T);

            var jsonSerializer = new JsonSerializer();
            object jsonObject = null;
            using (var tr = new System.IO.StringReader(jsonString))
            {
                jsonObject = jsonSerializer.Deserialize(new JsonTextReader(tr), typeof(T));
            }

            // A null input returns null. The as-cast yields null if the deserialized result is not
            // a T, for example when the JSON text is null.
            T result = jsonObject as T;
            return result;
        }
    }
}
