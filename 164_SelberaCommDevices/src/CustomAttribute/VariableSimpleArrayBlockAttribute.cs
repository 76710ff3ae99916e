/*
 * Marks an array whose byte length and element count come from methods named as strings, as the
 * points arrays of LinearCalibrationData and PointCalibrationData do.
 */
namespace Selbera.Comm.Devices.CustomAttribute
{
    public class VariableSimpleArrayBlockAttribute : DataBlockAttribute
    {
        /// <summary>
        /// The base length is zero because the named length method gives the real size.
        /// </summary>
        public VariableSimpleArrayBlockAttribute(int index, string lengthMethod, string capacityMethod) : base(index, 0)
        {
            this.LengthCalculationName = lengthMethod;
            this.CapicityCalculationName = capacityMethod;
        }

        /// <summary>
        /// 内部获取长度的方法名称
        /// </summary>
        public string LengthCalculationName { get; set; }

        /// <summary>
        /// 内部获取容量的方法名称
        /// </summary>
        public string CapicityCalculationName { get; set; }

    }
}
