namespace Cal2.Wpf.Modules.DataProgramBase.DataStruct
{
    /// <summary>
    /// 温度记录中计量设备的类别
    /// </summary>
    public enum TemperatureCalibrationDeviceType
    {
        /// <summary>
        /// 温度标准器
        /// </summary>
        T_Reference,
        /// <summary>
        /// 电测标准器
        /// </summary>
        E_Reference,
        /// <summary>
        /// 湿度标准器
        /// </summary>
        H_Reference,
        /// <summary>
        /// 配套设备
        /// </summary>
        OtherDevice,
    }
}
