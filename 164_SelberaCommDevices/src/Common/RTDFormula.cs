/*
 * Holds one RTD type byte and converts it to and from a one-byte buffer.
 */
using System;

using ProtoBuf;

using Selbera.Comm.Devices.CustomAttribute;

namespace Selbera.Comm.Devices.Common
{
    /// <summary>
    /// RTD热电阻分度表换算属性
    /// </summary>
    public class RTDFormula : IConversionFormula
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public RTDFormula()
        { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="conversion">数据缓冲区</param>
        public RTDFormula(Byte[] conversion)
        {
            // A buffer of any other length leaves RTDType at its default of zero.
            if (conversion.Length == 1)
            {
                this.RTDType = conversion[0];
            }
        }

        /// <summary>
        /// RTD类型
        /// </summary>
        public byte RTDType { get; set; }

        /// <summary>
        /// The result is always one byte, the only length the constructor accepts.
        /// </summary>
        public byte[] ToByteArray()
        {
            return new byte[] { this.RTDType };
        }
    }
}
