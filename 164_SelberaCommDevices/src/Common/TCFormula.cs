/*
 * Holds one thermocouple type byte and converts it to and from a one-byte buffer.
 */
using System;

using ProtoBuf;

using Selbera.Comm.Devices.CustomAttribute;


namespace Selbera.Comm.Devices.Common
{
    /// <summary>
    /// 热电偶分度表换算属性
    /// </summary>
    public class TCFormula : IConversionFormula
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public TCFormula()
        { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="conversion">数据缓冲区</param>
        public TCFormula(Byte[] conversion)
        {
            // A buffer of any other length leaves TCType at its default of zero.
            if (conversion.Length == 1)
            {
                this.TCType = conversion[0];
            }
        }

        /// <summary>
        /// 热电偶类型
        /// </summary>
        public byte TCType { get; set; }

        /// <summary>
        /// The result is always one byte, the only length the constructor accepts.
        /// </summary>
        public byte[] ToByteArray()
        {
            return new byte[] { this.TCType };
        }
    }
}
