/*
 * Presents the shared Jaldatro3002 system as a water bath that reports fixed Celsius ranges, with
 * the water-bath type given both to the base class and through ITemperatureField.
 */
using Selbera.Domain.Thermology;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Comm.Devices.Cspmk;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.Device.BRILALIO.Temperatures
{
    [ConfigurableDevice("6530")]
    public class Jaldatro3002WaterBathSystem : Jaldatro3002SystemBase, ITemperatureField
    {
        protected override TemperatureControllerType TempControllerType
        {
            get { return TemperatureControllerType.WaterBath; }
        }

        #region ITemperatureField

        /// <summary>
        /// These members are explicit implementations, so callers can reach them only through an
        /// ITemperatureField reference.
        /// </summary>
        TemperatureFieldType ITemperatureField.DeviceType
        {
            get { return TemperatureFieldType.WaterBath; }
        }

        bool ITemperatureField.IsFixedTemperatureRange
        {
            get { return true; }
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            return new TemperatureRange(-10, 105, TemperatureUnit.C);
        }

        /// <summary>
        /// The set-point span (-20 to 115 °C) exceeds the rated span (-10 to 105 °C) by 10 degrees
        /// at each end.
        /// </summary>
        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            return new TemperatureRange(-20, 115, TemperatureUnit.C);
        }

        #endregion
    }
}
