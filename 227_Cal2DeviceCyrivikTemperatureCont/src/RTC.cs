/*
 * Driver for a Cyrivik RTC temperature controller, built the same way as PTC and using the same
 * RTCBase protocol class. It differs only in its device ID and its set-point range of 0 to 710 °C.
 * It offers Network communication alone, so no serial settings are loaded. The rated range comes
 * from the device and falls back to TemperatureRange.Empty when the protocol object is missing or
 * its reply is not marked correct.
 */
using System;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.Cyrivik.Xml.RTC;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Communications;
using Cal2.Device.CyrivikTemperatureController.Base;
using TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit;

namespace Cal2.Device.CyrivikTemperatureController
{
    [ConfigurableDevice("6550")]
    public class RTC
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
                if (r.IsCorrect)
                {
                    return new TemperatureRange(r.Result.LowerValue, r.Result.UpperValue, r.Result.Unit);
                }
            }
            return TemperatureRange.Empty;
        }
        public TemperatureRange GetTemperatureFieldSetPointRange()
        {
            // These set-point limits are fixed and do not depend on what the device reports. The
            // lower bound is 0 °C, so any sub-zero set point falls outside this range.
            return new TemperatureRange(0, 710, TemperatureUnit.C);
        }

        #endregion
        #region ISolutionDevice
        public RTC()
        {
            _commModes = new System.Collections.ObjectModel.ObservableCollection<CommunicationMode>
            { 
                CommunicationMode.Network
            };
            // This matches the explicit ISolutionDevice.DefaultCommMode, which returns Network
            // directly without reading this field.
            _DefaultCommMode = CommunicationMode.Network;
        }
        
        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.Network; }
        }
        #endregion
        protected override string CurrentDeviceID
        {
            get { return "Cyrivik-RTC"; }
        }


        protected override Type DeviceCommInstanceType
        {
            get { return typeof(RTCBase); }
        }
    }

}
