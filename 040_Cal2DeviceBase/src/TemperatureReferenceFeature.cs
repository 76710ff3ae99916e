using System;

namespace Cal2.Device.Base
{
    /// <summary>
    /// 温度源的参考特性
    /// </summary>
    [Flags]
    public enum TemperatureReferenceFeature
    {
        None = 0,
        GeneralTemperatureSensor = 0x01,
        ExternalReferenceTemperatureSensor = 0x04,
        TemperatureGauge = 0x08,
        /// <summary>Same as <see cref="GeneralTemperatureSensor"/>.</summary>
        Resistance = GeneralTemperatureSensor,
        /// <summary>Same as <see cref="TemperatureGauge"/>.</summary>
        Thermometer = TemperatureGauge,
        /// <summary>An electrical reference (a calibrator, no sensor).</summary>
        Electrical = 0x02,
    }
}
