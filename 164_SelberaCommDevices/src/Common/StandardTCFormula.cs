/*
 * Holds a standard thermocouple type, an algorithm byte and three float coefficients, and converts
 * them to and from a 14-byte buffer. The constructor and ToByteArray share one layout: type at
 * offset 0, algorithm at 1, and coefficients A, B and C at 2, 6 and 10, each float stored with its
 * BitConverter bytes reversed.
 */
using System;
using System.Linq;
using System.Text;

using Selbera.Comm.Devices.CustomAttribute;

namespace Selbera.Comm.Devices.Common
{
    /// <summary>
    /// 标准热电偶分度表换算属性
    /// </summary>
    public class StandardTCFormula : IConversionFormula
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="conversion">数据缓冲区</param>
        public StandardTCFormula(Byte[] conversion)
        {
            // A null buffer leaves every property at zero.
            if (conversion == null)
                return;
            // Any length but 14 also leaves the properties at zero, because 14 = 2 bytes + 3
            // floats × 4 bytes.
            if (conversion.Length != 14)
                return;
            try
            {
                this.TCType = conversion[0];
                this.AlgoType = conversion[1];
                // One four-byte scratch buffer serves all three coefficients, and each BlockCopy
                // overwrites it fully before it is read.
                byte[] val = new byte[4];
                Buffer.BlockCopy(conversion, 2, val, 0, 4);
                // The bytes are reversed before ToSingle to undo the reversal that ToByteArray
                // applies when writing.
                this.CoeffA = BitConverter.ToSingle(val.Reverse().ToArray(), 0);
                Buffer.BlockCopy(conversion, 6, val, 0, 4);
                this.CoeffB = BitConverter.ToSingle(val.Reverse().ToArray(), 0);
                Buffer.BlockCopy(conversion, 10, val, 0, 4);
                this.CoeffC = BitConverter.ToSingle(val.Reverse().ToArray(), 0);
            }
            catch
            {
                //异常跳出
            }
        }

        /// <summary>
        /// 标准热电偶分度表分度号
        /// </summary>
        public byte TCType { get; set; }

        /// <summary>
        /// 算法类型
        /// </summary>
        public byte AlgoType { get; set; }

        /// <summary>
        ///  系数A
        /// </summary>
        public float CoeffA { get; set; }

        /// <summary>
        ///  系数B
        /// </summary>
        public float CoeffB { get; set; }

        /// <summary>
        /// 系数C
        /// </summary>
        public float CoeffC { get; set; }

        /// <summary>
        /// The output always has the 14-byte length the constructor requires, so its result can be
        /// read back.
        /// </summary>
        public byte[] ToByteArray()
        {
            byte[] ret = new byte[14];
            ret[0] = this.TCType;
            ret[1] = this.AlgoType;
            byte[] arr = BitConverter.GetBytes(this.CoeffA).Reverse().ToArray();
            Buffer.BlockCopy(arr, 0, ret, 2, arr.Length);
            arr = BitConverter.GetBytes(this.CoeffB).Reverse().ToArray();
            Buffer.BlockCopy(arr, 0, ret, 6, arr.Length);
            arr = BitConverter.GetBytes(this.CoeffC).Reverse().ToArray();
            Buffer.BlockCopy(arr, 0, ret, 10, arr.Length);
            return ret;
        }
    }
}
