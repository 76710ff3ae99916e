/*
 * Registers one model as a fluid-bath temperature field on FlukeTemperatureControllerBase. It
 * supplies its device ID, the comm driver type aliased as Instrument, and fixed Celsius ranges
 * that callers read through ITemperatureField.
 */
using System;
using Cal2.Device.Base.Attributes;
using Cal2.Device.FlukeTemperatureController.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Instrument = Selbera.Comm.Devices.FlukeTemperatureController.Fluke6050H;

namespace Cal2.Device.FlukeTemperatureController
{
    [ConfigurableDevice("6530")]
    public class Fluke6050H : FlukeTemperatureControllerBase, ITemperatureField
    {
        /// <summary>
        /// The ID string matches the class name, as the other device classes in this folder do.
        /// </summary>
        protected override String CurrentDeviceID { get { return "Fluke6050H"; } }
        protected override Type DeviceCommInstanceType { get { return typeof (Instrument); } }

        #region ITemperatureField Implements
        TemperatureFieldType ITemperatureField.DeviceType { get { return TemperatureFieldType.FluidBath; } }

        bool ITemperatureField.IsFixedTemperatureRange { get { return true; } }

        /// <summary>
        /// Rated 180 to 550 C; the set-point range that follows allows 0 to 560, ten degrees past
        /// the rated top.
        /// </summary>
        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            return new TemperatureRange(180, 550, Selbera.Domain.Thermology.TemperatureUnit.C);
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            return new TemperatureRange(0, 560, Selbera.Domain.Thermology.TemperatureUnit.C);
        }



        #endregion
    }
}
