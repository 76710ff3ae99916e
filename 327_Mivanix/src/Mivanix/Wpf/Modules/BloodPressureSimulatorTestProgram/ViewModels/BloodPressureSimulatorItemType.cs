using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.BloodPressureSimulatorTestProgram.ViewModels
{
    /// <summary>
    /// Test item kinds; the values 0 to 4 are given explicitly, so keep them fixed if they are
    /// stored or compared as numbers.
    /// </summary>
    public enum BloodPressureSimulatorItemType
    {
        /// <summary>
        /// 模拟血压范围
        /// </summary>
        SimulateBloodPressureRange = 0,

        /// <summary>
        /// 模拟血压幅度
        /// </summary>
        SimulateBloodPressureRangeAmplitude = 1,

        /// <summary>
        /// 压力重复性
        /// </summary>
        PressureRepeatability = 2,

        /// <summary>
        /// 脉率误差
        /// </summary>
        PulseRateError = 3,

        /// <summary>
        /// 气密性
        /// </summary>
        AirTightness = 4
    }
}
