/*
 * Marks a scalar or string property stored at a fixed index with a fixed byte length.
 */
namespace Selbera.Comm.Devices.CustomAttribute
{
    /// <summary>
    /// 简单存储方式属性
    /// </summary>
    public class SimpleBlockAttribute : DataBlockAttribute
    {
        public SimpleBlockAttribute(int index, int len) : base(index, len)
        { 
        }
    }
}
