using System.ComponentModel.Composition;

namespace Cal2.Wpf.Modules.PressureDataProgram.ViewModels
{
    /// <summary>
    /// Lists the blood pressure simulator test items. The Chinese summaries name each item, and new
    /// members should keep that pattern.
    /// </summary>
    public enum BloodPressureSimulatorItemType
    {
        /// <summary>
        /// 模拟血压范围
        /// </summary>
        SimulateBloodPressureRange,
        /// <summary>
        /// 模拟血压范围诶幅度
        /// </summary>
        SimulateBloodPressureRangeAmplitude,
        /// <summary>
        /// 压力重复性
        /// </summary>
        PressureRepeatability,
        /// <summary>
        /// 脉率误差
        /// </summary>
        PulseRateError,
        /// <summary>
        /// 气密性
        /// </summary>
        AirTightness,
    }
}
