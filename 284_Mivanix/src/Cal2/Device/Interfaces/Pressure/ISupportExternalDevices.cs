using Cal2.Device.Base;


namespace Cal2.Device.Interfaces.Pressure
{
    /// <summary>
    /// 支持外置设备, 外置在某些压力源设备上使用
    /// </summary>
    public interface ISupportExternalDevices
    {
        /// <summary>
        /// 指示外置设备是否已经打开
        /// </summary>
        bool? IsOpen { get; }


        /// <summary>
        /// 外置设备的类型
        /// </summary>
        Cal2.Device.Base.InstrumentRecognizer.ExternalDeviceType ExternalDeviceType { get; }


        /// <summary>
        /// 打开外置的气源
        /// </summary>
        /// <returns>true:   成功打开外置气源;  false: 失败</returns>
        bool OpenExternalDevice();


        /// <summary>
        /// 关闭外置的气源
        /// </summary>
        /// <returns>true:   成功关闭外置气源;  false: 失败</returns>
        bool CloseExternalDevice();
    }
}
