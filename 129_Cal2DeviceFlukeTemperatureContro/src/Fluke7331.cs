/*
 * Adapts the Fluke 7331 to the slew-rate and temperature-field interfaces on top of
 * FlukeTemperatureControllerBase, which supplies DeviceCommInstance. The two overridden properties
 * name the device ID and the communication class this driver uses. Slew-rate calls go through the
 * scan-rate capability of that communication object: scanning is switched on before a rate is
 * written, and setting a target writes the temperature first and the rate second. The field ranges
 * are constants in °C.
 */
using System;

using Selbera.Comm.Core;
using Selbera.Comm.Devices.FlukeTemperatureController.Interface;
using Selbera.Domain.Thermology;

using Cal2.Device.Base.Attributes;
using Cal2.Device.FlukeTemperatureController.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
namespace Cal2.Device.FlukeTemperatureController
{
    /// <summary>
    /// Fluke 7331
    /// </summary>
    [ConfigurableDevice("6530")]
    public class Fluke7331 : FlukeTemperatureControllerBase, Interfaces.Temperatures.ITemperatureSlewrateValue, ITemperatureField
    {
        protected override string CurrentDeviceID
        {
            get
            {
                return "Fluke7331";
            }
        }

        protected override Type DeviceCommInstanceType
        {
            get
            {
                return typeof(Selbera.Comm.Devices.FlukeTemperatureController.Fluke7331);
            }
        }

        #region ITemperatureSlewrateValue
        /// <summary>
        /// Returns false without sending anything when the communication object lacks the scan-rate
        /// capability. The scan function must be enabled first, so a failure there stops the call
        /// before any rate is written.
        /// </summary>
        bool ITemperatureSlewrateValue.SetSlewrateValue(Cal2.MetrologyBase.Temperatures.Temperature slew)
        {
            IFlukeTemperatureControllerScanRate comm = DeviceCommInstance as IFlukeTemperatureControllerScanRate;
            if (comm == null) return false;
            if (!comm.SetScanFunction(true).IsCorrect) return false;
            return comm.SetScanRate(slew.ToXmasValue()).IsCorrect;
        }

        /// <summary>
        /// If the target write fails, the slew rate is left untouched. The cast to the interface is
        /// needed because SetSlewrateValue is an explicit implementation.
        /// </summary>
        bool ITemperatureSlewrateValue.SetTargetTemperature(Cal2.MetrologyBase.Temperatures.Temperature t, Cal2.MetrologyBase.Temperatures.Temperature slew)
        {
            if (!DeviceCommInstance.SetTargetTemperature(t.ToXmasValue()).IsCorrect)
                return false;
            return (this as ITemperatureSlewrateValue).SetSlewrateValue(slew);
        }


        /// <summary>
        /// Gives Temperature.Empty when the capability is missing or the reply is not correct;
        /// otherwise it parses the reply text into a temperature.
        /// </summary>
        MetrologyBase.Temperatures.Temperature ITemperatureSlewrateValue.GetSlewrateValue()
        {
            IFlukeTemperatureControllerScanRate comm = DeviceCommInstance as IFlukeTemperatureControllerScanRate;
            if (comm != null)
            {
                var resp = comm.GetScanRate();
                if (resp.IsCorrect)
                    return Cal2.MetrologyBase.Temperatures.Temperature.Parse(resp.Result);
            }
            return Cal2.MetrologyBase.Temperatures.Temperature.Empty;
        }

        /// <summary>
        /// Slew values are accepted from 0.001 to 5, in °C.
        /// </summary>
        TemperatureRange ITemperatureSlewrateValue.GetSlewrateValueRange()
        {
            return new TemperatureRange(0.001, 5, TemperatureUnit.C);
        }
        #endregion

        #region ITemperatureField
        TemperatureFieldType ITemperatureField.DeviceType
        {
            get { return TemperatureFieldType.Calib; }
        }

        /// <summary>
        /// Reported as fixed because both field ranges below are constants.
        /// </summary>
        bool ITemperatureField.IsFixedTemperatureRange
        {
            get { return true; }
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            return new TemperatureRange(-20, 150, TemperatureUnit.C);
        }

        /// <summary>
        /// The set-point range (-30 to 160 °C) is wider on both ends than the rated range above
        /// (-20 to 150 °C).
        /// </summary>
        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            return new TemperatureRange(-30, 160, TemperatureUnit.C);
        }
        #endregion
    }
}
