namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// 温度设定点参考类型
    /// </summary>
    public enum TSetPointReferenceType
    {
        /// <summary>
        /// Explicit values keep stored reference types stable if members are reordered.
        /// </summary>
        None = 0,
        TC = 1,
        OtherTemperatureSensor = 2,
        TemperatureGauge = 3,
        /// <summary>A dry block reference.</summary>
        Block = 4,
        /// <summary>Same as <see cref="TC"/>.</summary>
        TCReference = TC,
        /// <summary>Same as <see cref="OtherTemperatureSensor"/>.</summary>
        Resistance = OtherTemperatureSensor,
    }
}
