/*
 * Extends the shared temperature-control settings with a TCF measurement configuration. An
 * instance can be created empty or by copying settings from an existing
 * ControllingTemperatureSettings object.
 */
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.TCF.Enum;

namespace Selbera.Comm.Devices.TCF.Data
{
    /// <summary>
    /// 定义控制温度设定
    /// </summary>
    public class ControllingTemperatureSettings_TCF : ControllingTemperatureSettings
    {
        /// <summary>
        /// 测量配置
        /// </summary>
        public MeasureConfiguration MeasureConfig { get; set; }

        public ControllingTemperatureSettings_TCF() { }
        /// <summary>
        /// Copies eleven base settings one by one and leaves MeasureConfig at its default, so
        /// callers must set it afterwards. A setting added to the base class is not copied unless
        /// it is also added here, and a null argument throws NullReferenceException at the first
        /// read.
        /// </summary>
        public ControllingTemperatureSettings_TCF(ControllingTemperatureSettings settings)
        {
            this.Unit = settings.Unit;
            this.Stability = settings.Stability;
            this.StabilityDurationTime = settings.StabilityDurationTime;
            this.ControlDeviation = settings.ControlDeviation;
            this.SlewrateType = settings.SlewrateType;
            this.Slewrate = settings.Slewrate;
            this.PercentOfSlewrate = settings.PercentOfSlewrate;
            this.EnabledSetPointLimit = settings.EnabledSetPointLimit;
            this.SetPointRange = settings.SetPointRange;
            this.ControlMethod = settings.ControlMethod;
            this.AirValueState = settings.AirValueState;
        }
    }
}
