/*
 * Wraps protobuf-net serialization of objects to and from byte arrays through a memory stream.
 */
using System.Linq;
using System.IO;
using ProtoBuf;

namespace Selbera.Comm.Devices
{
    public class PBSerializerHelper
    {
        /// <summary>
        /// 反序列化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <returns></returns>
        public static T Deserialize<T>(byte[] data)
        {
            // Null input gives default(T), which is null for reference types, without calling the
            // serializer.
            if (data == null)
                return default(T);
            using (MemoryStream ms = new MemoryStream(data))
            {
                return Serializer.Deserialize<T>(ms);
            }
        }
        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="instance"></param>
        /// <returns></returns>
        public static byte[] Serialize(object instance)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                Serializer.Serialize(ms, instance);
                // ToArray returns every written byte regardless of the stream's position.
                return ms.ToArray();
            }
        }
    }
}
