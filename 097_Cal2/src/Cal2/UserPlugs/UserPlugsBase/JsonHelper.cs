/*
 * Converts objects to and from JSON with Json.NET. Serialization uses the shared, settable
 * SerializerSettings, while deserialization uses a plain JsonSerializer that does not apply them.
 */
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cal2.UserPlugs.UserPlugsBase
{
    public static class JsonHelper
    {

        /// <summary>
        /// 可以导出json的实体和转化设置
        /// </summary>
        public static JsonSerializerSettings SerializerSettings { get; set; } = new JsonSerializerSettings
        {
            DateFormatString = "yyyy-MM-dd",// 设置日期格式
            NullValueHandling = NullValueHandling.Ignore// 忽略空值
        };

        /// <summary>
        /// 获取对象(结构体)的json(字符串)
        /// </summary>
        /// <param name="obj">对象（结构体）</param>
        /// <returns>返回json值字符串(结构体)</returns>
        public static string ObjectToJson(object obj)
        {
            // With the default settings, dates are written as yyyy-MM-dd with no time part, and
            // null properties are left out. Because the settings are static, replacing them
            // changes every later call.
            string jsonString = JsonConvert.SerializeObject(obj, SerializerSettings);
            return jsonString;
        }

        /// <summary>
        /// Json（字符串）转化为对象（类）
        /// </summary>
        /// <typeparam name="T">对象（类）</typeparam>
        /// <param name="jsonString">json字符串</param>
        /// <returns>返回对象（类）</returns>
        public static T JsonToObject<T>(string jsonString) where T : class
        {
            // Null input returns null without parsing.
            if (jsonString == null) return null;
            JsonSerializer serializer = new JsonSerializer();

            object r = null;
            using (StringReader sr = new StringReader(jsonString))
            {
                r = serializer.Deserialize(new JsonTextReader(sr), typeof(T));
            }
            // The class constraint allows the as cast. The result is null when the JSON is the
            // literal null.
            T result = r as T;
            return result;
        }
    }
}
