using System;

namespace Cal2.DomainModel.Interface
{
    /// <summary>
    /// Pairs a set point data class with the set point data class that holds it (for example a
    /// furnace position with its furnace set point).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class SetPointDataTypeBindingKeyPairAttribute : Attribute
    {
        public SetPointDataTypeBindingKeyPairAttribute(Type keyType)
        {
            KeyType = keyType;
        }

        /// <summary>
        /// 绑定的键类型
        /// </summary>
        public Type KeyType { get; private set; }
    }
}
