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
        /// <summary>Named by the SELVENO-4001 data migrations.</summary>
        Reference = 5,
        /// <summary>Named by the SELVENO-4001 data migrations.</summary>
        UUT = 6,
        /// <summary>Named by the SELVENO-4001 data migrations.</summary>
        U_DUT = 7,
        /// <summary>Named by the SELVENO-4001 data migrations.</summary>
        U_UUT = 8,
        /// <summary>Named by the SELVENO-4001 data migrations.</summary>
        IPV90 = 9,
        /// <summary>Named by the SELVENO-4001 data migrations.</summary>
        PtRn = 10,
        /// <summary>Named by the SELVENO-4001 data migrations.</summary>
        标准温度计 = 11,
        /// <summary>Named by the SELVENO-4001 data migrations.</summary>
        标准热电偶模拟微伏信号 = 12,
        /// <summary>Named by the SELVENO-4001 data migrations.</summary>
        N = 13,
        /// <summary>Named by the SELVENO-4001 data migrations.</summary>
        S = 14,
        /// <summary>Named by the SELVENO-4001 data migrations.</summary>
        PRT = 15,
        /// <summary>Named by the SELVENO-4001 data migrations.</summary>
        SPRT = 16,
        /// <summary>Named by the SELVENO-4001 data migrations.</summary>
        StandardPT = 17,
        /// <summary>Named by the SELVENO-4001 data migrations.</summary>
        StandardTC = 18,
    }
}
