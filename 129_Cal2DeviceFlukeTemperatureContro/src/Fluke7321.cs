/*
 * Declares two device adapters that get their communication and control behaviour from a shared
 * base class. Each adapter supplies only an identifier string, the communication class the base
 * should use, and fixed temperature-field figures. The first adapter also handles slew-rate
 * requests through the communication instance's scan-rate interface. Scanning is switched on
 * before a rate is written, and a combined request writes the set point before the rate. Both
 * report a dry field with a fixed rated range of -20 to 150 °C and a set-point range of -30 to 160
 * °C.
 */
using System;
using Cal2.Device.Base.Attributes;
using Cal2.Device.FlukeTemperatureController.Base;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.FlukeTemperatureController.Interface;
using Selbera.Comm.Devices.Interface;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain.Thermology;
using Selbera.Comm.Devices.FlukeTemperatureController;
using Selbera.Comm.Data.Common;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.Device.FlukeTemperatureController
{
    [ConfigurableDevice("6530")]
    public class Fluke7321 : FlukeTemperatureControllerBase, ISolutionDevice, ITemperatureController, ITemperatureSlewrateValue, ITemperatureField, ITemperatureGauge
    {
        protected override string CurrentDeviceID
        {
            get { return "Fluke7321"; }
        }

        /// <summary>
        /// The communication type is written with its full namespace because it has the same short
        /// name as this adapter class.
        /// </summary>
        protected override Type DeviceCommInstanceType
        {
            get { return typeof(Selbera.Comm.Devices.FlukeTemperatureController.Fluke7321); }
        }

        /// <summary>
        /// Returns false without writing anything if the communication instance lacks the scan-rate
        /// interface or refuses to turn scanning on, so a rate is never sent while scanning is off.
        /// Otherwise the result is the device's acknowledgement of the rate converted by
        /// ToXmasValue.
        /// </summary>
        bool ITemperatureSlewrateValue.SetSlewrateValue(Temperature slew)
        {
            var inst = DeviceCommInstance as IFlukeTemperatureControllerScanRate;

            if (inst == null)
                return false;
            if (!inst.SetScanFunction(true).IsCorrect)
                return false;

            var r = inst.SetScanRate(slew.ToXmasValue());
            return r.IsCorrect;
        }

        /// <summary>
        /// The set point goes first and a refusal stops here, so a rejected set point leaves the
        /// rate untouched. The rate step goes through the explicit member above, which also turns
        /// scanning on.
        /// </summary>
        bool ITemperatureSlewrateValue.SetTargetTemperature(Temperature t, Temperature slew)
        {
            var r = DeviceCommInstance.SetTargetTemperature(t.ToXmasValue());
            if (!r.IsCorrect)
                return false;
            return (this as ITemperatureSlewrateValue).SetSlewrateValue(slew);
        }
        /// <summary>
        /// Temperature.Empty covers both a missing scan-rate interface and a failed read, so a
        /// caller cannot tell the two apart. A successful reply is parsed from its result text.
        /// </summary>
        Temperature ITemperatureSlewrateValue.GetSlewrateValue()
        {
            var inst = DeviceCommInstance as IFlukeTemperatureControllerScanRate;
            if (inst != null)
            {
                var r = inst.GetScanRate();
                if (r.IsCorrect)
                    return Temperature.Parse(r.Result);
            }
            return Temperature.Empty;
        }

        /// <summary>
        /// Fixed limits of 0.001 to 5 in Celsius, returned without asking the device.
        /// </summary>
        TemperatureRange ITemperatureSlewrateValue.GetSlewrateValueRange()
        {
            return new TemperatureRange(0.001, 5, TemperatureUnit.C);
        }

        TemperatureFieldType ITemperatureField.DeviceType
        {

            get { return TemperatureFieldType.Dry; }
        }
        bool ITemperatureField.IsFixedTemperatureRange
        {
            get { return true; }
        }


        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            return new TemperatureRange(-20, 150, TemperatureUnit.C);
        }

        /// <summary>
        /// The set-point range is 10 °C wider than the rated range at each end: -30 against -20
        /// below, 160 against 150 above.
        /// </summary>
        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            return new TemperatureRange(-30, 160, TemperatureUnit.C);
        }
    }

    /// <summary>
    /// Same as the class above without the slew-rate interface. It uses the same attribute argument
    /// and repeats the same dry-field figures.
    /// </summary>
    [ConfigurableDevice("6530")]
    public class Fluke7320 : FlukeTemperatureControllerBase, ISolutionDevice, ITemperatureController, ITemperatureField, ITemperatureGauge
    {
        protected override string CurrentDeviceID
        {
            get { return "Fluke7320"; }
        }
        protected override Type DeviceCommInstanceType
        {
            get
            {
                return typeof(Selbera.Comm.Devices.FlukeTemperatureController.Fluke7320);
            }
        }
        TemperatureFieldType ITemperatureField.DeviceType
        {
            get
            {
                return TemperatureFieldType.Dry;
            }
        }
        bool ITemperatureField.IsFixedTemperatureRange
        {
            get { return true; }
        }


        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            return new TemperatureRange(-20, 150, TemperatureUnit.C);
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {

            return new TemperatureRange(-30, 160, TemperatureUnit.C);
        }
    }

}
