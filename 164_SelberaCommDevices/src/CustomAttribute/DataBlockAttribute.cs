/*
 * Base for the block attributes. Each gives a property its place in the block order and a byte
 * length, which variable-length subclasses may leave at zero.
 */
using System;

namespace Selbera.Comm.Devices.CustomAttribute
{
    /// <summary>
    /// 数据块定义属性
    /// </summary>
    public class DataBlockAttribute : System.Attribute
    {
        public DataBlockAttribute(int index, int len)
        {
            this.Index = index;
            this.Length = len;
        }

        /// <summary>
        /// 数据块顺序
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 长度
        /// </summary>
        public int Length { get; set; }
    }
}
