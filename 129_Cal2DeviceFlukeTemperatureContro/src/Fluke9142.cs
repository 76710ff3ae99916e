/*
 * Registers one low-temperature furnace model on FlukeTemperatureControllerBase, with no slew-rate
 * support. It supplies the device ID, the comm driver type aliased as Instrument, and fixed
 * Celsius rated and set-point ranges exposed only through ITemperatureField.
 */
using System;
using Cal2.Device.Base.Attributes;
using Cal2.Device.FlukeTemperatureController.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Instrument = Selbera.Comm.Devices.FlukeTemperatureController.Fluke9142;

namespace Cal2.Device.FlukeTemperatureController
{
    [ConfigurableDevice("6530")]
    public class Fluke9142 : FlukeTemperatureControllerBase, ITemperatureField
    {
        protected override String CurrentDeviceID
        {
            get
            {
                return "Fluke9142";
            }
        }

        /// <summary>
        /// The Instrument alias points this class at the comm-library driver of the same name.
        /// </summary>
        protected override Type DeviceCommInstanceType
        {
            get
            {
                return typeof (Instrument);
            }
        }

        #region ITemperatureField Implements
        TemperatureFieldType ITemperatureField.DeviceType { get { return TemperatureFieldType.LowTempFurnace; } }

        bool ITemperatureField.IsFixedTemperatureRange { get { return true; } }

        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            // Rated -25 to 150 C; the set-point range adds 10 degrees at both ends, giving -35 to
            // 160.
            return new TemperatureRange(-25, 150, Selbera.Domain.Thermology.TemperatureUnit.C);
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            return new TemperatureRange(-35,160, Selbera.Domain.Thermology.TemperatureUnit.C);
        }
        #endregion
    }
}
