/*
 * Marks a property whose object type is picked by a method named as a string, with either zero or
 * a given block length.
 */
namespace Selbera.Comm.Devices.CustomAttribute
{
    /// <summary>
    /// 类块存储方式属性
    /// </summary>
    public class VariableClassBlockAttribute : DataBlockAttribute
    {
        /// <param name="getType">内部获取类名方式的函数名称</param>
        public VariableClassBlockAttribute(int index, string getType) : base(index, 0)
        {
            this.GetTypeMethod = getType;
        }

        /// <summary>
        /// Use this overload when the block length is fixed even though the type varies.
        /// </summary>
        public VariableClassBlockAttribute(int index, int len, string getType)
            : base(index, len)
        {
            this.GetTypeMethod = getType;
        }

        /// <summary>
        /// 内部获取类名的方法名称
        /// </summary>
        public string GetTypeMethod { get; set; }
    }
}
