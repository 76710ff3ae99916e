namespace Cal2.Device.Interfaces.Pressure
{
    /// <summary>
    /// 软件是否下发外接模块信息的逻辑，IPressureController控制的时候，以切换模块为准，IPressureSwitch测量或者采集的时候，依据这个标志位控制是否下发外接模块信息
    /// </summary>
    public interface IAutoApplyExternalPressureModuleForMeasure
    {
        /// <summary>
        /// 是否需要发送标准设备的外接模块信息到测量设备上（开关量设备或者SOLUTION设备在测量的时候也需要指定单位进行数据转换）
        /// </summary>
        bool IsUpdateExternalPressureModuleInfo { get; set; }
    }
}
