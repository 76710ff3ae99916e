/*
 * Describes a mechanical thermohygrometer, adding hysteresis and repeatability limits for
 * temperature and humidity to the base ranges and accuracies. The four limits are plain doubles
 * with no unit or range enforced here.
 */
using Selbera.ACal.Dto.Instruments.Thermohygrometers;
using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.Instruments.Thermohygrometers
{
    /// <summary>
    /// 机械式温湿度计
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Thermohygrometer_Mechanical)]
    public class MechanicalThermohygrometerInfo : ThermohygrometerDUTInfo
    {
        /// <summary>
        /// Sets the enum value the locator attribute names, so created and hand-built objects
        /// agree.
        /// </summary>
        public MechanicalThermohygrometerInfo()
        {
            InstrumentType = InstrumentType.Thermohygrometer_Mechanical;
        }

        /// <summary>
        /// 温度滞后变差限
        /// </summary>
        public double TemperaturHystersisTolerance { get; set; }

        /// <summary>
        /// 湿度滞后变差限
        /// </summary>
        public double HumidityHystersisTolerance { get; set; }

        /// <summary>
        /// 温度重复性限
        /// </summary>
        public double TemperaturRepeatTolerance { get; set; }

        /// <summary>
        /// 湿度重复性限
        /// </summary>
        public double HumidityRepeatTolerance { get; set; }
    }
}
