namespace Cal2.Device.Interfaces.Pressure
{
    /// <summary>
    /// 隔离盒型号具有开关传感器模式的功能
    /// </summary>
    public interface IFieldbusTransmitterModelOfBELLEMEX
    {
        /// <summary>
        /// 是否有切换隔离盒型号的开关
        /// </summary>
        bool SupplyFieldbusTransmitterMode { get; }
        /// <summary>
        /// 开关隔离盒型号的开启开关，用于切换型号相应的功能
        /// </summary>
        bool OpenFieldbusTransmitterMode();
        /// <summary>
        /// 关闭隔离盒型号的开启开关，用于切换型号相应的功能
        /// </summary>
        bool CloseFieldbusTransmitterMode();
    }
}
