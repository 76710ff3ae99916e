/*
 * Converts objects to and from a JSON-in-Base64 byte form. Encoding serializes to JSON, takes its
 * UTF-8 bytes, Base64-encodes them, and returns the UTF-8 bytes of that Base64 text. Both decoders
 * undo the same steps in reverse order.
 */
using System;
using System.Text;
using Selbera.ACal.Dto;

namespace ACalAPIService.Json
{
    public static class ObjectToBase64Converter
    {
        /// <summary>
        /// 对象转换成base64的字节数组
        /// </summary>
        /// <typeparam name="T">要转换的对象类型</typeparam>
        /// <param name="obj">要转换的对象</param>
        /// <returns>base64的字节数组</returns>
        public static byte[] ObjectToBase64Bytes<T>(this T obj)
        {
            string jsonStr = JsonSerializerHelper.Serialize(obj);
            string jsonStrBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(jsonStr));
            // Example: the JSON {} is bytes 7B 7D, whose Base64 is e30=, so the result is the four
            // ASCII bytes of e30=.
            return Encoding.UTF8.GetBytes(jsonStrBase64);
        }

        /// <summary>
        /// 解码base64的字节数组转对象
        /// </summary>
        /// <typeparam name="T">要转换的对象类型</typeparam>
        /// <param name="base64Bytes">base64的字节数组</param>
        /// <returns>转换后的对象</returns>
        public static T Base64BytesToObject<T>(this byte[] base64Bytes)
        {
            string jsonStrBase64 = Encoding.UTF8.GetString(base64Bytes);
            // Input that is not valid Base64 text makes Convert.FromBase64String throw a
            // FormatException.
            string jsonStr = Encoding.UTF8.GetString(Convert.FromBase64String(jsonStrBase64));

            return JsonSerializerHelper.Deserialize<T>(jsonStr);
        }

        //数据上报时时间出错问题
        /// <summary>
        /// 解码base64的字节数组转对象
        /// </summary>
        /// <typeparam name="T">要转换的对象类型</typeparam>
        /// <param name="base64Bytes">base64的字节数组</param>
        /// <returns>转换后的对象</returns>
        public static T Base64BytesToObjectV2<T>(byte[] base64Bytes)
        {
            string jsonStrBase64 = Encoding.UTF8.GetString(base64Bytes);
            string jsonStr = Encoding.UTF8.GetString(Convert.FromBase64String(jsonStrBase64));

            // Unlike the generic overload, this is not an extension method; it deserializes
            // through the Type-based overload and then casts to T.
            return (T)JsonSerializerHelper.Deserialize(jsonStr, typeof(T));
        }
    }
}
