/*
 * Carries one reading from a temperature controller (measured temperature, control deviation,
 * control state, heater and fan power, stability, and optional stirrer and compressor status) as
 * plain auto-properties with no validation or change notification.
 */
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.ModuleBase;
using Selbera.Comm.Common;

namespace Cal2.MetrologyBase.Temperatures
{
    /// <summary>
    /// 温度数据采集者
    /// </summary>
    public class TemperatureControllerProcessValue
    {
        /// <summary>
        /// 采集的温度值
        /// </summary>
        public Temperature MeasureTemperature
        {
            get;
            set;
        }

        /// <summary>
        /// 控制偏差
        /// </summary>
        public Temperature DiffTemperature
        {
            get;
            set;
        }

        /// <summary>
        /// 温度控制状态
        /// </summary>
        public ControllingTemperatureState ControlState
        {
            get;
            set;
        }

        /// <summary>
        /// 加热功率百分比
        /// </summary>
        public double HeatingPower
        {
            // Stored as given; nothing here keeps it within 0–100.
            get;
            set;
        }
        /// <summary>
        /// 风扇功率百分比
        /// </summary>
        public double FanPower
        {
            get;
            set;
        }

        /// <summary>
        /// 样机是否稳定
        /// </summary>
        public bool IsStable
        {
            get;
            set;
        }

        /// <summary>
        /// 搅拌速度(0/1/2)
        /// </summary>
        public int? StirSpeed
        {
            // Nullable, like IsCompressor, so null is distinct from speed 0 and must be checked
            // before the value is used.
            get;
            set;
        }

        /// <summary>
        /// 压缩机
        /// </summary>
        public bool? IsCompressor
        {
            get;
            set;
        }
    }
}
