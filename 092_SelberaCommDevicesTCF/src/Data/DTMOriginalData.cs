/*
 * Carries the raw DTM readings for the four thermocouple channels (middle, external, left, right):
 * each channel's thermoelectric voltage and its cold-junction reference temperature.
 * ControllerInfo and ControllerRunInfo carry the same eight values under the same property names,
 * but this class has no temperature, state or configuration fields. Every property is a plain
 * get/set with no conversion, so defaults are 0 until assigned.
 */
namespace Selbera.Comm.Devices.TCF.Data
{
    /// <summary>
    /// DTM原始电压
    /// </summary>
    public class DTMOriginalData
    {
        private double _MiddelMillivolt;
        /// <summary>
        /// 中间热电偶热电势
        /// </summary>
        public double MiddelMillivolt
        {
            get { return _MiddelMillivolt; }
            set { _MiddelMillivolt = value; }
        }

        private double _ExtMillivolt;
        /// <summary>
        /// 外控热电偶热电势
        /// </summary>
        public double ExtMillivolt
        {
            get { return _ExtMillivolt; }
            set { _ExtMillivolt = value; }
        }

        private double _LeftMillivolt;
        /// <summary>
        /// 左热电偶热电势
        /// </summary>
        public double LeftMillivolt
        {
            get { return _LeftMillivolt; }
            set { _LeftMillivolt = value; }
        }

        private double _RightMillivolt;
        /// <summary>
        /// 右热电偶热电势
        /// </summary>
        public double RightMillivolt
        {
            get { return _RightMillivolt; }
            set { _RightMillivolt = value; }
        }

        /// <summary>
        /// Each reference temperature belongs to the voltage of the same channel name above.
        /// Turning a voltage into a temperature needs both values, and this class does not do that.
        /// </summary>
        private double _MiddelCJCTemperature;
        /// <summary>
        /// 中间热电偶参考温度
        /// </summary>
        public double MiddelCJCTemperature
        {
            get { return _MiddelCJCTemperature; }
            set { _MiddelCJCTemperature = value; }
        }

        private double _ExtCJCTemperature;
        /// <summary>
        /// 外控热电偶参考温度
        /// </summary>
        public double ExtCJCTemperature
        {
            get { return _ExtCJCTemperature; }
            set { _ExtCJCTemperature = value; }
        }

        private double _LeftCJCTemperature;
        /// <summary>
        /// 左热电偶参考温度
        /// </summary>
        public double LeftCJCTemperature
        {
            get { return _LeftCJCTemperature; }
            set { _LeftCJCTemperature = value; }
        }

        private double _RightCJCTemperature;
        /// <summary>
        /// 右热电偶参考温度
        /// </summary>
        public double RightCJCTemperature
        {
            get { return _RightCJCTemperature; }
            set { _RightCJCTemperature = value; }
        }
    }
}
