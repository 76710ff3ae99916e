/*
 * Driver for a Cyrivik PTC temperature controller, presented as a constant-temperature field,
 * gauge and reference. The rated range is read from the protocol object on every call, while the
 * set-point range is a constant -90 to 670 °C. Construction limits communication to Network and
 * sets the default mode, which the explicit ISolutionDevice property also reports.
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
    /// <summary>
    /// Network-only calibrator driver; unlike TELBEZO and ATC it has no fixed rated fallback and shares
    /// the RTCBase protocol class with RTC.
    /// </summary>
    [ConfigurableDevice("6550")]
    public class PTC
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
            // This is reached when no protocol object exists or its reply is not marked correct.
            // Callers get TemperatureRange.Empty rather than an assumed span.
            return TemperatureRange.Empty;
        }
        public TemperatureRange GetTemperatureFieldSetPointRange()
        {
            return new TemperatureRange(-90, 670, TemperatureUnit.C);
        }

        #endregion
        #region ISolutionDevice
        public PTC()
        {
            // Only Network is offered, so no serial settings are loaded here, unlike TELBEZO and ATC.
            _commModes = new System.Collections.ObjectModel.ObservableCollection<CommunicationMode>
            { 
                CommunicationMode.Network
            };
            // This field agrees with the explicit DefaultCommMode below, which returns Network as
            // a constant rather than reading the field.
            _DefaultCommMode = CommunicationMode.Network;
        }
        
        /// <summary>
        /// As an explicit implementation, this property is only reached through an ISolutionDevice
        /// reference, not through a variable typed as PTC.
        /// </summary>
        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.Network; }
        }
        #endregion
        protected override string CurrentDeviceID
        {
            get { return "Cyrivik-PTC"; }
        }


        protected override Type DeviceCommInstanceType
        {
            get { return typeof(RTCBase); }
        }
    }

}
