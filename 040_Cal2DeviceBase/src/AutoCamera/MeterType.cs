/*
 * Enumerates the kinds of meter under test. Several names are aliases of other members, so they
 * share a value and cannot be told apart after conversion.
 */
namespace Cal2.Device.Base.AutoCamera
{
    /// <summary>
    /// 被检仪表类型
    /// </summary>
    public enum MeterType
    {
        /// <summary>
        /// Zero is the default of any uninitialized MeterType field, so an unset meter type reads
        /// as None.
        /// </summary>
        None = 0,
        /// <summary>
        /// 指针式压力表 (DialPressureGauge)
        /// </summary>
        DialPressureGauge = 1,
        /// <summary>
        /// 精密压力表 (PrecisionPressureGauge)
        /// </summary>
        PrecisionPressureGauge = 2,
        /// <summary>
        /// 电子式压力指示器 (DigitalPressureGauge)
        /// </summary>
        DigitalPressureGauge = 3,

        DigitalMultimeter=4,

        TemperatureController=5,
        /// <summary>Same as <see cref="DialPressureGauge"/>.</summary>
        Ordinary = DialPressureGauge,
        /// <summary>
        /// The explicit values 6 to 15 keep each of these members distinct from the first five
        /// kinds and from one another.
        /// </summary>
        PressureGauge = 6,
        DialDigitalPressureGauge = 7,
        PressureController = 8,
        Industrial = 9,
        Precision = 10,
        Number = 11,
        /// <summary>Kinds the test programs send to the reader (a pressure gauge of no other kind,
        /// a process meter, a temperature display, a transmitter); members of their own, the next values.</summary>
        Simulate = 12,
        Process = 13,
        Temperature = 14,
        Transducer = 15,
        /// <summary>Same as <see cref="None"/>.</summary>
        Unknow = None,
    }
}
