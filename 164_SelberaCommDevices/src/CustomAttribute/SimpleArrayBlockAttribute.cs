/*
 * Marks a fixed array property with a byte length and an element count. SensorBasicInfoBlock.Name
 * uses 24 bytes for 24 elements.
 */
namespace Selbera.Comm.Devices.CustomAttribute
{
    /// <summary>
    /// 数组存储方式属性
    /// </summary>
    public class SimpleArrayBlockAttribute : DataBlockAttribute
    {
        public SimpleArrayBlockAttribute(int index, int len, int capacity) : base(index, len)
        {
            this.Capacity = capacity;
        }

        /// <summary>
        /// 数组容量
        /// </summary>
        public int Capacity { get; set; }
    }
}
