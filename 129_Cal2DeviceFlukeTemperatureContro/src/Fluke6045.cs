/*
 * Registers one model as a fluid-bath temperature field on top of FlukeTemperatureControllerBase.
 * It supplies a device ID, the comm-library driver type aliased as Instrument, and fixed Celsius
 * ranges.
 */
using System;
using Cal2.Device.Base.Attributes;
using Cal2.Device.FlukeTemperatureController.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Instrument = Selbera.Comm.Devices.FlukeTemperatureController.Fluke6045;

namespace Cal2.Device.FlukeTemperatureController
{
    [ConfigurableDevice("6530")]
    public class Fluke6045 : FlukeTemperatureControllerBase, ITemperatureField
    {
        protected override String CurrentDeviceID { get { return "Fluke6045"; } }
        protected override Type DeviceCommInstanceType { get { return typeof (Instrument); } }

        #region ITemperatureField Implements
        /// <summary>
        /// The ITemperatureField members are explicit implementations, so callers reach them only
        /// through an ITemperatureField reference.
        /// </summary>
        TemperatureFieldType ITemperatureField.DeviceType { get { return TemperatureFieldType.FluidBath; } }

        bool ITemperatureField.IsFixedTemperatureRange { get { return true; } }

        /// <summary>
        /// The rated range is 60 to 400 C, while the set-point range below runs from 0 to 410.
        /// </summary>
        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            return new TemperatureRange(60, 400, Selbera.Domain.Thermology.TemperatureUnit.C);
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            return new TemperatureRange(0, 410, Selbera.Domain.Thermology.TemperatureUnit.C);
        }

        #endregion
    }
}
