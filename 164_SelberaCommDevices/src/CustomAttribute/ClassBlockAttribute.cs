/*
 * Marks a property stored as a nested object block. The one-argument constructor sets its length
 * to zero.
 */
namespace Selbera.Comm.Devices.CustomAttribute
{
    /// <summary>
    /// 类存储方式属性
    /// </summary>
    public class ClassBlockAttribute : DataBlockAttribute
    {
        public ClassBlockAttribute(int index) : base(index, 0)
        { 
        }

        public ClassBlockAttribute(int index, int len) : base(index, len)
        { 
        }
    }
}
