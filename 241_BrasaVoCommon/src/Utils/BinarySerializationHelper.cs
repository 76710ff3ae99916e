/*
 * Converts objects to and from BinaryFormatter bytes, either in memory or through a file. The two
 * deserializing methods install an AllowedTypesBinder built from the target type T. The binder
 * resolves each type named in the stream and rejects any that fall outside a set of types.
 * Serialization uses no binder.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace BrasaVo.Common.Utils
{
    /// <summary>
    /// 二进制序列化帮助类
    /// </summary>
    public class BinarySerializationHelper
    {
        /// <summary>
        /// 将对象序列化为字节数组
        /// </summary>
        public static byte[] Serialize(object obj)
        {
            // Null in gives null out instead of an exception, unlike SerializeToFile, which
            // throws.
            if (obj == null) return null;

            using (MemoryStream ms = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(ms, obj);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// 将字节数组反序列化为对象
        /// </summary>
        public static T Deserialize<T>(byte[] data)
        {
            // Null or empty data gives default(T): null for reference types, 0 for int.
            if (data == null || data.Length == 0) return default(T);

            using (MemoryStream ms = new MemoryStream(data))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                // No extra types are passed, so the params array is empty and only the built-in
                // rules and assemblies apply.
                formatter.Binder = new AllowedTypesBinder(typeof(T));
                return (T)formatter.Deserialize(ms);
            }
        }

        /// <summary>
        /// 将对象序列化为文件
        /// </summary>
        public static void SerializeToFile(object obj, string fileName)
        {
            if (obj == null) throw new ArgumentNullException(nameof(obj));
            if (string.IsNullOrEmpty(fileName)) throw new ArgumentNullException(nameof(fileName));

            // FileMode.Create truncates an existing file before writing.
            using (FileStream fs = new FileStream(fileName, FileMode.Create))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(fs, obj);
            }
        }

        /// <summary>
        /// 从文件反序列化对象
        /// </summary>
        public static T DeserializeFromFile<T>(string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) throw new ArgumentNullException(nameof(fileName));
            if (!File.Exists(fileName)) throw new FileNotFoundException("指定的文件不存在", fileName);

            // The file is opened read-only and others may read it at the same time.
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Binder = new AllowedTypesBinder(typeof(T));
                return (T)formatter.Deserialize(fs);
            }
        }

        /// <summary>
        /// 限制反序列化时允许加载的类型; extraTypes adds the few outside types a caller's files hold.
        /// </summary>
        internal sealed class AllowedTypesBinder : SerializationBinder
        {
            private readonly Assembly _targetAssembly;
            private readonly Type[] _extraTypes;

            public AllowedTypesBinder(Type targetType, params Type[] extraTypes)
            {
                _targetAssembly = targetType.Assembly;
                _extraTypes = extraTypes;
            }

            public override Type BindToType(string assemblyName, string typeName)
            {
                // throwOnError is false, so an unresolvable name returns null and is rejected
                // below like a disallowed type.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowed(type))
                    throw new SerializationException("不允许反序列化的类型：" + typeName);
                return type;
            }

            private bool IsAllowed(Type type)
            {
                // Arrays are judged by their element type, e.g. string[][] comes down to string.
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());

                // For a closed generic, every argument and the open definition must pass, e.g.
                // List<T> checks T, then List<> (core library, System.Collections.Generic) passes.
                if (type.IsGenericType && !type.IsGenericTypeDefinition)
                {
                    foreach (Type argument in type.GetGenericArguments())
                    {
                        if (!IsAllowed(argument))
                            return false;
                    }
                    return IsAllowed(type.GetGenericTypeDefinition());
                }

                // Primitives, enums, these listed value types, open Nullable<> and any extra type
                // pass directly.
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                    || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid)
                    || type == typeof(Nullable<>) || Array.IndexOf(_extraTypes, type) >= 0)
                    return true;

                // Any other core library type passes only if it lives in
                // System.Collections.Generic.
                if (type.Assembly == typeof(object).Assembly)
                    return type.Namespace == "System.Collections.Generic";

                // Everything else must come from T's assembly or from this helper's assembly.
                return type.Assembly == _targetAssembly || type.Assembly == typeof(BinarySerializationHelper).Assembly;
            }
        }
    }
}
