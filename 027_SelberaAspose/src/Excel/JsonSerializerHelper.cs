/*
 * Wraps Json.NET to convert objects to and from JSON text or its UTF-8 bytes. The generic
 * Deserialize overloads return the type's default for null input. The untyped overload returns
 * Json.NET's own result, such as JObject or JArray for objects and arrays.
 */
using System.Text;
using Newtonsoft.Json;

namespace Selbera.Aspose.Excel
{
    public class JsonSerializerHelper
    {
        public static byte[] Serialize(object item)
        {
            string jsonString = JsonConvert.SerializeObject(item);
            return Encoding.UTF8.GetBytes(jsonString);
        }

        public static string SerializeToString(object item)
        {
            return JsonConvert.SerializeObject(item);
        }

        public static TEntity Deserialize<TEntity>(byte[] value)
        {
            if (value == null)
            {
                return default(TEntity);
            }

            string jsonString = Encoding.UTF8.GetString(value);
            return JsonConvert.DeserializeObject<TEntity>(jsonString);
        }

        public static TEntity Deserialize<TEntity>(string jsonString)
        {
            if (jsonString == null)
            {
                return default(TEntity);
            }

            return JsonConvert.DeserializeObject<TEntity>(jsonString);
        }
        public static object Deserialize(string jsonString)
        {
            return JsonConvert.DeserializeObject(jsonString);
        }

    }
}
