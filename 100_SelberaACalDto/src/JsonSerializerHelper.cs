/*
 * Thin static wrappers over JsonConvert. Null or empty input gives a default result without
 * calling the parser, the byte-array overload decodes UTF-8 first, and the Type overload skips
 * JSON nulls.
 */
using Newtonsoft.Json;
using System;
using System.Text;

namespace Selbera.ACal.Dto
{
    public class JsonSerializerHelper
    {
        public static string Serialize(object item)
        {
            
            return JsonConvert.SerializeObject(item);
        }

        public static TEntity Deserialize<TEntity>(string jsonString)
        {
            if (string.IsNullOrEmpty(jsonString))
            {
                return default(TEntity);
            }
            return JsonConvert.DeserializeObject<TEntity>(jsonString);
        }

        public static TEntity Deserialize<TEntity>(byte[] value)
        {
            if (value == null)
            {
                return default(TEntity);
            }
            string json = Encoding.UTF8.GetString(value);
            return JsonConvert.DeserializeObject<TEntity>(json);
        }

        public static object Deserialize(string jsonString, Type type)
        {
            if (string.IsNullOrEmpty(jsonString))
            {
                return null;
            }
            // With NullValueHandling.Ignore, a JSON null leaves the member at the value its
            // constructor gave it instead of assigning null.
            JsonSerializerSettings setting = new JsonSerializerSettings();
            setting.NullValueHandling = NullValueHandling.Ignore;
            return JsonConvert.DeserializeObject(jsonString, type, setting);
        }
    }
}
