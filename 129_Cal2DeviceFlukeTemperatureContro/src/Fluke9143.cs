/*
 * Registers one low-temperature furnace model on FlukeTemperatureControllerBase, with no slew-rate
 * support. It supplies its device ID, the comm driver type aliased as Instrument, and fixed
 * Celsius ranges through explicit ITemperatureField members.
 */
using System;
using Cal2.Device.Base.Attributes;
using Cal2.Device.FlukeTemperatureController.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Instrument = Selbera.Comm.Devices.FlukeTemperatureController.Fluke9143;

namespace Cal2.Device.FlukeTemperatureController
{
    [ConfigurableDevice("6530")]
    public class Fluke9143 : FlukeTemperatureControllerBase, ITemperatureField
    {
        protected override String CurrentDeviceID
        {
            get
            {
                return "Fluke9143";
            }
        }

        /// <summary>
        /// The Instrument alias resolves to the comm-library class of the same model name.
        /// </summary>
        protected override Type DeviceCommInstanceType
        {
            get { return typeof (Instrument); }
        }

        #region ITemperatureField Implements
        TemperatureFieldType ITemperatureField.DeviceType { get { return TemperatureFieldType.LowTempFurnace; } }

        bool ITemperatureField.IsFixedTemperatureRange { get { return true; } }

        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            // Rated 33 to 350 C; set points may range from 0 to 360, ten degrees above the rated
            // top.
            return new TemperatureRange(33,350, Selbera.Domain.Thermology.TemperatureUnit.C);
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            return new TemperatureRange(0,360, Selbera.Domain.Thermology.TemperatureUnit.C);
        }
        #endregion
    }
}
