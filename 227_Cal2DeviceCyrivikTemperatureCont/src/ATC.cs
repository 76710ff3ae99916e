/*
 * Driver for a Cyrivik ATC temperature controller, presented to the calibration system as a
 * constant-temperature field, gauge and reference. The constructor chooses which communication
 * modes are offered and loads serial settings. The two overrides pass the device ID and the
 * protocol class to the base class. Range queries go to DeviceCommInstance when it exists and fall
 * back to built-in Celsius limits otherwise.
 */
using System;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.Cyrivik.ATC;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Base.Attributes;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Device.CyrivikTemperatureController.Base;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain.Thermology;
using Cal2.Device.Communications;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.Device.CyrivikTemperatureController
{
    /// <summary>
    /// Calibrator driver with the same structure as TELBEZO but lower fallback limits and its own
    /// settings key and protocol class.
    /// </summary>
    [ConfigurableDevice("6550")]
    public class ATC
        : CyrivikTemperatureControllerBase
        , ITemperatureController
        , ITemperatureField
        , ITemperatureGauge
        , ITemperatureReference
    {
        #region ITemperatureController 成员
        public TemperatureFieldType DeviceType
        {
            get { return TemperatureFieldType.ConstantTemperature; }
        }

        public bool IsFixedTemperatureRange
        {
            get { return false; }
        }

        public TemperatureRange GetTemperatureFieldRatedRange()
        {
            // If there is no protocol object, or the device's reply is not marked correct, the
            // fixed limits below are returned instead. A range the device reports keeps the
            // device's own unit rather than being converted to Celsius.
            if (DeviceCommInstance != null)
            {
                var r = DeviceCommInstance.GetTemperatureRange();
                if (r.IsCorrect)
                    return new TemperatureRange(r.Result.LowerValue, r.Result.UpperValue, r.Result.Unit);
            }
            return new TemperatureRange(-40, 650, TemperatureUnit.C);
        }
        public TemperatureRange GetTemperatureFieldSetPointRange()
        {
            // These limits do not depend on the device and are 10 °C wider than the rated fallback
            // at each end: -50 against -40, and 660 against 650.
            return new TemperatureRange(-50, 660, TemperatureUnit.C);
        }

        #endregion
        public ATC()
        {
            _commModes = new System.Collections.ObjectModel.ObservableCollection<CommunicationMode>
            { 
                CommunicationMode.SerialPort, 
                CommunicationMode.Network
            };
            // The settings key is the same string that CurrentDeviceID returns.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("Cyrivik-ATC");
        }
        protected override string CurrentDeviceID
        {
            get { return "Cyrivik-ATC"; }
        }


        protected override Type DeviceCommInstanceType
        {
            get { return typeof(ATCBase); }
        }
    }

}
