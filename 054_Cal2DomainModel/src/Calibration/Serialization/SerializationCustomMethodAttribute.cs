using System;

namespace Cal2.DomainModel.Calibration.Serialization
{
    /// <summary>
    /// Names the methods of the declaring class that write and read the marked member instead of
    /// the default serialization.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public sealed class SerializationCustomMethodAttribute : Attribute
    {
        public SerializationCustomMethodAttribute(string serializeMethodName, string deserializeMethodName)
        {
            SerializeMethodName = serializeMethodName;
            DeserializeMethodName = deserializeMethodName;
        }

        /// <summary>
        /// 序列化方法名
        /// </summary>
        public string SerializeMethodName { get; private set; }

        /// <summary>
        /// 反序列化方法名
        /// </summary>
        public string DeserializeMethodName { get; private set; }
    }
}
