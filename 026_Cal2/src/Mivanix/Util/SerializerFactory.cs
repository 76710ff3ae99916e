/*
 * Converts objects to bytes and back using BinaryFormatter, SoapFormatter or XmlSerializer. The
 * data can go to a file path, a MemoryStream or a byte array. The class also copies property
 * values between two objects by reflection. Every method is static and stateless, and each call
 * builds a fresh formatter. Most paths swallow exceptions and report failure as false, null, an
 * empty string or default(T), so callers must check the return value rather than catch;
 * BinarySerialize logs its swallowed exception, and the two Copy methods let exceptions escape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Formatters.Soap;
using System.Reflection;

namespace Cal2.Util
{
    /// <summary>
    /// 序列化工厂
    /// </summary>
    public class SerializerFactory
    {
        /// <summary>
        /// 序列化到文件
        /// </summary>
        /// <param name="obj">源对象</param>
        /// <param name="strPath">路径</param>
        /// <param name="type">序列化方式</param>
        /// <returns></returns>
        public static bool Serialize(object obj, string strPath, SerializerType type)
        {
            // A null object writes nothing and does not touch the file system.
            if (obj == null)
            {
                return false;
            }
            // GetDirectoryName yields an empty string for a bare file name such as "data.bin", so
            // the directory step is skipped and the file is written relative to the current
            // directory.
            string dir = Path.GetDirectoryName(strPath);
            if (!string.IsNullOrEmpty(dir) && !System.IO.Directory.Exists(dir))
            {
                System.IO.Directory.CreateDirectory(dir);
            }
            IFormatter formatter = null;
            // FileMode.Create truncates an existing file before serialization starts, so if a
            // formatter throws, false is returned and the file is left empty or partly written.
            using (FileStream stream = new FileStream(strPath, FileMode.Create))
            {
                try
                {
                    switch (type)
                    {
                        case SerializerType.BINARY:
                            formatter = new BinaryFormatter();
                            formatter.Serialize(stream, obj);
                            break;
                        case SerializerType.SOAP:
                            formatter = new SoapFormatter();
                            formatter.Serialize(stream, obj);
                            break;
                        case SerializerType.XML:
                            // The serializer is built for the runtime type of obj, not the
                            // declared parameter type, so a derived instance is written with its
                            // own public members.
                            XmlSerializer xml = new XmlSerializer(obj.GetType());
                            xml.Serialize(stream, obj);
                            break;
                        default:
                            break;
                    }

                }
                catch (Exception)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// XMl序列化
        /// <param name="obj">对象实例</param>
        /// </summary>
        public static string XmlSerialize(object obj, Encoding encoding)
        {
            if (obj == null)
            {
                return "";
            }

            using (MemoryStream l_Stream = new MemoryStream())
            {
                try
                {
                    // The XML is first written to memory and then decoded as text with the
                    // caller's encoding, which has to match the encoding the serializer wrote into
                    // the bytes.
                    XmlSerializer xml = new XmlSerializer(obj.GetType());
                    xml.Serialize(l_Stream, obj);
                    byte[] m_BufferArray = l_Stream.ToArray();
                    string result = encoding.GetString(m_BufferArray);
                    return result;
                }
                catch (Exception)
                {
                    // A serialization failure returns the same empty string as a null object, so
                    // callers cannot tell the two cases apart.
                    return "";
                }
            }
        }

        /// <summary>
        /// Reads an object of the given type from XML bytes; null or empty data and any parse or
        /// type error all return null.
        /// </summary>
        public static object XmlDeserialize(Type type, byte[] data)
        {
            try
            {
                if (data == null || data.Length == 0) return null;
                XmlSerializer xml = new XmlSerializer(type);
                using (MemoryStream l_ms = new MemoryStream(data))
                {
                    object obj = xml.Deserialize(l_ms);
                    return obj;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 二进制序列化流
        /// </summary>
        /// <param name="obj">对象实例</param>
        public static MemoryStream BinarySerialize(object obj)
        {
            if (obj == null)
            {
                return null;
            }
            IFormatter formatter = new BinaryFormatter();
            // The stream is not disposed here, so the caller owns it; after writing, its Position
            // sits at the end, so it must be rewound to 0 before it is read back.
            MemoryStream stream = new MemoryStream();
            try
            {
                formatter.Serialize(stream, obj);
                return stream;
            }
            catch (Exception ex)
            {
                // This failure path logs the exception through Cal2Logger before returning null,
                // which the deserializing methods do not do.
                Cal2Logger.Instance.Exception(ex);
                return null;
            }
        }

        /// <summary>
        /// 二进制序列化流
        /// </summary>
        /// <param name="stream">对象流</param>
        public static T BinaryDeserialize<T>(Stream stream)
        {
            // Reads from the stream's current position and leaves the stream open.
            IFormatter formatter = new BinaryFormatter();
            try
            {
                // The cast sits inside the try, so a payload of the wrong type is also swallowed
                // and yields default(T): null for reference types, 0 or false for value types.
                return (T)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        /// <summary>
        /// 二进制序列化流
        /// </summary>
        /// <param name="stream">对象流</param>
        public static object BinaryDeserialize(Type type, Stream stream)
        {
            // Deserializes whatever object graph the stream holds from its current position and
            // returns null on any failure; the stream is not closed here.
            IFormatter formatter = new BinaryFormatter();
            try
            {
                return formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 二进制序列化流
        /// </summary>
        /// <param name="buffer">数据流</param>
        public static object BinaryDeserialize(byte[] buffer)
        {
            // Null or zero-length buffers return null before a formatter is created; the wrapping
            // MemoryStream is disposed when the call ends.
            if (buffer == null || buffer.Length == 0) return null;
            using (MemoryStream stream = new MemoryStream(buffer))
            {
                IFormatter formatter = new BinaryFormatter();
                try
                {
                    return formatter.Deserialize(stream);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 二进制序列化流
        /// <param name="buffer">数据流</param>
        /// </summary>
        public static object BinaryDeserialize(Type type, byte[] buffer)
        {
            // Behaves exactly like the single-argument byte-array overload, including the null
            // return for an empty buffer or any deserialization error.
            if (buffer == null || buffer.Length == 0) return null;
            using (MemoryStream stream = new MemoryStream(buffer))
            {
                IFormatter formatter = new BinaryFormatter();
                try
                {
                    return formatter.Deserialize(stream);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Xml反序列化
        /// </summary>
        /// <param name="path"></param>
        /// <param name="type">序列化类型</param>
        public static object Deserialize(Type type, string path)
        {
            try
            {
                // Any failure, such as a missing file or XML that does not match the type, returns
                // null.
                XmlSerializer xml = new XmlSerializer(type);
                using (FileStream stream = new FileStream(path, FileMode.Open))
                {
                    return xml.Deserialize(stream);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="path">路径</param>
        /// <param name="type">序列化类型</param>
        public static object Deserialize(string path, SerializerType type)
        {
            // Only BINARY and SOAP are handled here; XML or any other value falls through to the
            // final null, so XML files are read with Deserialize(Type, string) instead.
            if (type == SerializerType.BINARY)
            {
                try
                {
                    IFormatter formatter = new BinaryFormatter();
                    // FileShare.Read lets other readers open the same file while it is being
                    // deserialized.
                    using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        return formatter.Deserialize(stream);
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }
            else if (type == SerializerType.SOAP)
            {
                try
                {
                    IFormatter formatter = new SoapFormatter();
                    using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        return formatter.Deserialize(stream);
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// 拷贝实例
        /// </summary>
        /// <param name="source">源实例</param>
        /// <param name="dest">拷贝实例</param>
        public static void Copy(object source, object dest)
        {
            // Values flow from source to dest for each public property of dest whose name also
            // exists on source; properties present on only one side are skipped. A null source or
            // dest throws. The copy is shallow, so reference-typed values end up shared by both
            // objects.
            Type sourceType = source.GetType();
            Type destType = dest.GetType();

            PropertyInfo[] destProperties = destType.GetProperties();
            foreach (PropertyInfo destProperty in destProperties)
            {
                PropertyInfo sourceProperty = sourceType.GetProperty(destProperty.Name);
                // Only the dest property must be writable; the source property just needs a
                // getter. No type check is made, so same-named properties of incompatible types
                // make SetValue throw out of this method.
                if (sourceProperty != null && destProperty.CanWrite)
                    destProperty.SetValue(dest, sourceProperty.GetValue(source, null), null);
            }
        }

        /// <summary>
        /// 拷贝实例忽略部分标记
        /// </summary>
        /// <param name="source">源实例</param>
        /// <param name="dest">目的实例</param>
        /// <param name="ignoreAttributes">忽略的类型</param>
        public static void Copy(object source, object dest, List<Type> ignoreAttributes)
        {
            // Performs the same name-matched shallow copy as the two-argument Copy, except that
            // dest properties carrying one of the listed attribute types keep their current value.
            Type sourceType = source.GetType();
            Type destType = dest.GetType();

            PropertyInfo[] destProperties = destType.GetProperties();
            foreach (PropertyInfo destProperty in destProperties)
            {
                // GetCustomAttributes(false) sees only attributes declared on this property, not
                // ones inherited from a base declaration.
                object[] attributes = destProperty.GetCustomAttributes(false);
                bool funged = false;
                for (int i = 0; i < attributes.Length; i++)
                {
                    Attribute attr = attributes[i] as Attribute;
                    // Matching is by exact type equality, so an attribute that subclasses a listed
                    // type does not cause a skip. For example, with ignoreAttributes holding
                    // XmlIgnoreAttribute, a property marked [XmlIgnore] keeps its dest value. An
                    // empty list ignores nothing, and a null list throws.
                    var type = ignoreAttributes.FirstOrDefault(t => t == attr.GetType());
                    if (type != null)
                    {
                        funged = true;
                        break;
                    }
                }
                if (!funged)
                {
                    PropertyInfo sourceProperty = sourceType.GetProperty(destProperty.Name);
                    if (sourceProperty != null && destProperty.CanWrite)
                        destProperty.SetValue(dest, sourceProperty.GetValue(source, null), null);
                }
            }
        }
    }
}
