/*
 * Registers one low-temperature furnace model on FlukeTemperatureControllerBase, with no slew-rate
 * support. It supplies its device ID, the comm driver type aliased as Instrument, and fixed
 * Celsius ranges reachable only through an ITemperatureField reference.
 */
using System;
using Cal2.Device.Base.Attributes;
using Cal2.Device.FlukeTemperatureController.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Instrument = Selbera.Comm.Devices.FlukeTemperatureController.Fluke9144;

namespace Cal2.Device.FlukeTemperatureController
{
    [ConfigurableDevice("6530")]
    public class Fluke9144 : FlukeTemperatureControllerBase, ITemperatureField
    {
        protected override String CurrentDeviceID
        {
            get
            {
                return "Fluke9144";
            }
        }

        /// <summary>
        /// The Instrument alias ties this class to the comm-library driver for the same model.
        /// </summary>
        protected override Type DeviceCommInstanceType
        {
            get
            {
                return typeof(Instrument);
            }
        }

        #region ITemperatureField Implements
        TemperatureFieldType ITemperatureField.DeviceType { get { return TemperatureFieldType.LowTempFurnace; } }

        bool ITemperatureField.IsFixedTemperatureRange { get { return true; } }

        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            // Rated 50 to 660 C. Unlike most classes here, the set-point range below shares the
            // same 660 upper limit and only extends downward to 0.
            return new TemperatureRange(50,660, Selbera.Domain.Thermology.TemperatureUnit.C);
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            return new TemperatureRange(0,660, Selbera.Domain.Thermology.TemperatureUnit.C);
        }
        #endregion
    }
}
