using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace Cal2.Util
{
    /// <summary>
    /// JSON text of objects, through the data contract JSON serializer (settings, device
    /// configurations, messages of the collectors); callers use both methods also as extensions.
    /// </summary>
    public static class JSONHelper
    {
        /// <summary>
        /// The JSON text of <paramref name="obj"/>.
        /// </summary>
        public static string GetJSON<T>(this T obj)
        {
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.WriteObject(stream, obj);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>
        /// The object that the JSON text <paramref name="json"/> describes.
        /// </summary>
        public static T ParseFormByJson<T>(this string json)
        {
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                return (T)serializer.ReadObject(stream);
            }
        }
    }
}
