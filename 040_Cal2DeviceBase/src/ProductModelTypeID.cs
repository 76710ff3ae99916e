namespace Cal2.Device.Base
{
    /// <summary>
    /// Device type IDs of product models, as a configurable device's DeviceTypeID holds them
    /// (the IDs of <see cref="DeviceType"/>).
    /// </summary>
    public enum ProductModelTypeID
    {
        /// <summary>Humidity generator (<see cref="DeviceType.HumidityGenerator"/>).</summary>
        湿度发生器 = 6950,
    }
}
