namespace Cal2.DomainModel.Calibration.Profiles.Temperature
{
    /// <summary>
    /// 温度校准项枚举
    /// </summary>
    public enum TemperatureCalibrationItemType
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 指示值误差
        /// </summary>
        Indicator = 1,
        /// <summary>
        /// 切换误差
        /// </summary>
        Switch = 2,
        /// <summary>
        /// 电接点误差
        /// </summary>
        ElectricContact = 3,
        /// <summary>
        /// 热电偶（阻）热模拟件均匀性
        /// </summary>
        ThermalSimulation = 4,
        /// <summary>
        /// 恒温槽工作区温度均匀性
        /// </summary>
        ThermostaticBath = 5,
        /// <summary>
        /// 设备温场均匀性
        /// </summary>
        CalibrationFurnace = 6,
        /// <summary>
        /// 热电偶寄生电势
        /// </summary>
        ParasiticPotential = 7,
        /// <summary>
        /// 切换示值漂移
        /// </summary>
        ChannelCollectDifference = 8,
        /// <summary>
        /// 配电输出
        /// </summary>
        TeletransmissionSignal = 9,
        /// <summary>
        /// 示值误差（二）
        /// </summary>
        IndicatorOfLow = 10
    }
}
