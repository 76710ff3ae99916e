/*
 * Driver for a Cyrivik TELBEZO temperature controller, presented as a constant-temperature field,
 * gauge and reference and reachable by serial port or network. The constructor loads serial
 * settings under the same key that CurrentDeviceID returns, and TELBEZOBase is named as the
 * protocol class. The rated range is requested from the device when a protocol object exists, with
 * a fallback of -40 to 1200 °C.
 */
using System;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.Cyrivik.TELBEZO;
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
    [ConfigurableDevice("6550")]
    public class TELBEZO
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
            if (DeviceCommInstance != null)
            {
                var r = DeviceCommInstance.GetTemperatureRange();
                // A reply that is not marked correct is treated like a missing protocol object, so
                // execution drops through to the fixed fallback.
                if (r.IsCorrect)
                    return new TemperatureRange(r.Result.LowerValue, r.Result.UpperValue, r.Result.Unit);
            }
            return new TemperatureRange(-40, 1200, TemperatureUnit.C);
        }
        public TemperatureRange GetTemperatureFieldSetPointRange()
        {
            // These set-point limits are constant and lie 10 °C beyond the rated fallback at each
            // end: -50 against -40, and 1210 against 1200.
            return new TemperatureRange(-50, 1210, TemperatureUnit.C);
        }

        #endregion
        public TELBEZO()
        {
            _commModes = new System.Collections.ObjectModel.ObservableCollection<CommunicationMode>
            { 
                CommunicationMode.SerialPort, 
                CommunicationMode.Network
            };
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("Cyrivik-TELBEZO");
        }

        protected override string CurrentDeviceID
        {
            get { return "Cyrivik-TELBEZO"; }
        }

        protected override Type DeviceCommInstanceType
        {
            get { return typeof(TELBEZOBase); }
        }
    }

}
