/*
 * Adds slew-rate control to a fluid-bath field on FlukeTemperatureControllerBase. Slew calls work
 * only when DeviceCommInstance also implements IFlukeTemperatureControllerScanRate; otherwise the
 * setters return false and the getter returns Temperature.Empty. Setting a target sends the
 * temperature first and then the rate.
 */
using System;
using Cal2.Device.Base.Attributes;
using Cal2.Device.FlukeTemperatureController.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.FlukeTemperatureController.Interface;
using Instrument = Selbera.Comm.Devices.FlukeTemperatureController.Fluke6331;

namespace Cal2.Device.FlukeTemperatureController
{
    [ConfigurableDevice("6530")]
    public class Fluke6331 : FlukeTemperatureControllerBase, ITemperatureSlewrateValue, ITemperatureField
    {
        protected override String CurrentDeviceID { get { return "Fluke6331"; } }
        protected override Type DeviceCommInstanceType { get { return typeof (Instrument); } }

        #region ITemperatureController Implements

        /// <summary>
        /// Scanning is switched on before the rate is written, and the method returns false at the
        /// first reply that is not IsCorrect. If enabling succeeds but the rate write fails,
        /// scanning is left on.
        /// </summary>
        bool ITemperatureSlewrateValue.SetSlewrateValue(Temperature slew)
        {
            var sf = DeviceCommInstance as IFlukeTemperatureControllerScanRate;
            if (sf == null)
                return false;
            if (!sf.SetScanFunction(true).IsCorrect)
                return false;
            return sf.SetScanRate(slew.ToXmasValue()).IsCorrect;
        }

        /// <summary>
        /// The call casts this to ITemperatureSlewrateValue because the slew setter is an explicit
        /// implementation. If the target write fails, false comes back before any slew command is
        /// sent.
        /// </summary>
        bool ITemperatureSlewrateValue.SetTargetTemperature(Temperature t, Temperature slew)
        {
            if (!DeviceCommInstance.SetTargetTemperature(t.ToXmasValue()).IsCorrect) return false;
            return ((ITemperatureSlewrateValue) this).SetSlewrateValue(slew);
        }

        /// <summary>
        /// A missing interface or a reply that is not IsCorrect yields Temperature.Empty; only a
        /// correct reply's Result is parsed.
        /// </summary>
        Temperature ITemperatureSlewrateValue.GetSlewrateValue()
        {
            var loScanRate = DeviceCommInstance as IFlukeTemperatureControllerScanRate;
            if (loScanRate != null)
            {
                var temp = loScanRate.GetScanRate();
                if (temp.IsCorrect) return Temperature.Parse(temp.Result);
            }
            return Temperature.Empty;
        }

        /// <summary>
        /// Reports slew limits of 0.001 to 5 in Celsius. SetSlewrateValue sends its argument
        /// without comparing it to these limits.
        /// </summary>
        TemperatureRange ITemperatureSlewrateValue.GetSlewrateValueRange()
        {
            return new TemperatureRange(0.001, 5, Selbera.Domain.Thermology.TemperatureUnit.C);
        }

        #endregion


        #region ITemperatureField Implements

        TemperatureFieldType ITemperatureField.DeviceType { get { return TemperatureFieldType.FluidBath; } }

        bool ITemperatureField.IsFixedTemperatureRange { get { return true; } }

        /// <summary>
        /// Rated 35 to 300 C, against a set-point range of 0 to 310.
        /// </summary>
        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            return new TemperatureRange(35,300, Selbera.Domain.Thermology.TemperatureUnit.C);
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            return  new TemperatureRange(0,310, Selbera.Domain.Thermology.TemperatureUnit.C);
        }

        #endregion
    }
}
