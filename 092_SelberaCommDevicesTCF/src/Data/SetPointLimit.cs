/*
 * Pairs an on/off flag with a temperature range for limiting controller set points. The class only
 * stores both values, so applying the range when Enabled is true is left to the code that reads
 * it.
 */
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.TCF.Data
{
    /// <summary>
    /// 控制器温度设置范围
    /// 主要用于TES智能控制器
    /// </summary>
    public class SetPointLimit
    {
        private bool _Enabled;
        /// <summary>
        /// 控制器设定值限制是否有效
        /// </summary>
        public bool Enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; }
        }
        private TemperatureRange _SetPointRange;
        /// <summary>
        /// 控制器设定值限制范围
        /// </summary>
        public TemperatureRange SetPointRange
        {
            get { return _SetPointRange; }
            set { _SetPointRange = value; }
        }
    }
}
