/*
 * Presents a software-only thermohygrometer box to the Cal2 device framework by implementing the
 * solution-device, device, controller and gauge interfaces with no hardware behind them.
 * Lifecycle, communication and setpoint calls report success or return empty values, and no
 * setpoint is remembered. The only stored state is plain backing fields for sub-devices, host,
 * device info, comm settings, sync interval and the enabled flag. Current readings branch on the
 * private IsTestMode flag: when set, they jitter around 20 °C and 50 %RH; otherwise controllers
 * return Empty values and gauges return NaN in fixed units.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.Device.Communications;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Interfaces;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Thermohygrometer;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Humiditys;
using Selbera.Domain.Thermology;
using Selbera.Domain;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using Humidity = Cal2.MetrologyBase.Humiditys.Humidity;
using HumidityRange = Cal2.MetrologyBase.Humiditys.HumidityRange;

namespace Cal2.Device.VirtualThermohygroDevice
{
    [ConfigurableDevice("6910")]
    public class VirtualThermohygroBox : ISolutionDevice, IThermoController, IHygroController,ITemperatureGauge, IHygroGauge, IDewpointController
    {
        #region ISolutionDevice Members

        string ISolutionDevice.DeviceID
        {
            // Fixed identifier, the same string the default DeviceInfo below is built with.
            get { return "VirtualThermohygroBox"; }
        }

        /// <summary>
        /// Starts null and holds only what a caller assigns; nothing in this class fills it.
        /// </summary>
        List<ISolutionDevice> _ISubDevices;
        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get { return _ISubDevices; }
            set { _ISubDevices = value; }
        }
        /// <summary>
        /// Stored for the caller's benefit only, while AsDeviceHost still answers false for every
        /// ID.
        /// </summary>
        ISolutionDevice _HostDevice;
        ISolutionDevice ISolutionDevice.HostDevice
        {
            get { return _HostDevice; }
            set { _HostDevice = value; }
        }

        bool ISolutionDevice.IsExist()
        {
            return true;
        }

        /// <summary>
        /// Built at construction so DeviceInfo is non-null before any caller sets it; the setter
        /// replaces the whole object.
        /// </summary>
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("VirtualThermohygroBox");
        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get { return _DeviceInfo; }
            set { _DeviceInfo = value; }
        }

        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            // A new collection is built on every read, so anything added to the returned instance
            // is not seen by the next read.
            get { return new DeviceErrorMessageCollection(1); }
        }

        string ISolutionDevice.GetDeviceCode()
        {
            return string.Empty;
        }

        string ISolutionDevice.GetDeviceType()
        {
            return string.Empty;
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            return string.Empty;
        }

        /// <summary>
        /// The argument is ignored and initialization always reports success.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return true;
        }

        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            return true;
        }

        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        bool ISolutionDevice.Reset()
        {
            return true;
        }

        /// <summary>
        /// Subscriptions are only kept in this private delegate through the explicit add and remove
        /// accessors.
        /// </summary>
        DeviceDataReceivedHandler _OnInstrumentComm;
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }
        /// <summary>
        /// Stored and returned as given; no other member reads it.
        /// </summary>
        int _SyncReceiveInterval;
        int ISolutionDevice.SyncReceiveInterval
        {
            get
            {
                return _SyncReceiveInterval;
            }
            set
            {
                _SyncReceiveInterval = value;
            }
        }
        /// <summary>
        /// Has no effect, so no data is pushed to OnInstrumentComm subscribers from here.
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
        }

        void ISolutionDevice.StopDataRecieve()
        {
        }

        bool ISolutionDevice.IsVirtualed
        {
            get { return true; }
        }
        /// <summary>
        /// Stays empty, and the same instance is returned on every read, so a caller that adds to
        /// it changes what later reads see.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>();
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            // NA matches the empty SupportCommModes list.
            get { return CommunicationMode.NA; }
        }

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // Answers true for any Type argument, so a type check through this method never rules
            // the box out.
            return true;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }


        #endregion

        #region IDevice Members

        int IDevice.DeviceAddress
        {
            // Reads 255 even though SupportDeviceAddress is false; SetDeviceAddress discards its
            // input, so the value never changes.
            get { return 255; }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        BaseDevice IDevice.DeviceCommInstance
        {
            // A new communication object is created on each read from whatever CommSettings holds
            // at that moment.
            get { return new ConSTBaseDevice(((IDevice)this).CommSettings); }
        }
        CommSettings _CommSettings;
        CommSettings IDevice.CommSettings
        {
            get
            {
                return _CommSettings;
            }
            set
            {
                _CommSettings = value;
            }
        }
        bool IDevice.Online
        {
            get { return true; }
        }
        /// <summary>
        /// Selects between synthetic readings and empty or NaN results in all four current-value
        /// methods; it starts false.
        /// </summary>
        private bool IsTestMode = false;
        /// <summary>
        /// Stored only; no reading or control method checks it.
        /// </summary>
        bool _Enabled;
        bool IDevice.Enabled
        {
            get
            {
                return _Enabled;
            }
            set
            {
                _Enabled = value;
            }
        }


        bool IDevice.Open()
        {
            return true;
        }

        void IDevice.OnBeforeClose()
        {
        }

        void IDevice.Close()
        {
        }

        bool IDevice.IsASyncReceived
        {
            get { return false; }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return false; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
        }


        #endregion


        #region IDisposable Members

        void IDisposable.Dispose()
        {
        }

        #endregion

        #region IThermoController Members

        bool IThermoController.SetTargetTemperature(Cal2.MetrologyBase.Temperatures.Temperature temperature)
        {
            return true;
        }

        Temperature IThermoController.GetTargetTemperature()
        {
            // Empty regardless of what SetTargetTemperature was given, since no target is stored.
            return Temperature.Empty;
        }

        Temperature IThermoController.GetCurrentTemperature()
        {
            // NextDouble is in [0, 1), so the value lies in [19.5, 20.5); for example 0.73519
            // gives 20.23519, rounded to three places as 20.235.
            if (this.IsTestMode)
                return new Temperature(Math.Round(20.0 + new Random().NextDouble() - 0.5, 3), TemperatureUnit.C);
            else
                return Temperature.Empty;
        }

        TemperatureRange IThermoController.GetTemperatureRange()
        {
            return TemperatureRange.Empty;
        }

        bool IThermoController.StandbyThermoControl()
        {
            return true;
        }

        #endregion

        #region IHygroController Members

        bool IHygroController.SetTargetHumidity(Temperature temperature, Humidity humidity)
        {
            // Both the temperature and the humidity arguments are ignored.
            return true;
        }

        Humidity IHygroController.GetTargetHumidity()
        {
            return Humidity.Empty;
        }

        Humidity IHygroController.GetCurrentHumidity()
        {
            // Same jitter as temperature around 50 %RH: a draw of 0.2 gives 49.7, and the range is
            // [49.5, 50.5).
            if (this.IsTestMode)
                return new Humidity(Math.Round(50.0 + new Random().NextDouble() - 0.5, 3), HumidityUnit.RH);
            else
                return Humidity.Empty;
        }

        HumidityRange IHygroController.GetHumidityRange()
        {
            return HumidityRange.Empty;
        }

        bool IHygroController.StandbyHygroControl()
        {
            return true;
        }

        #endregion

        #region IDewpointController 成员

        /// <summary>
        /// These members are public rather than explicit, so they can be called on the class
        /// without casting to IDewpointController.
        /// </summary>
        public bool SetTargetDewpoint(Temperature temperature)
        {
            return true;
        }

        public Temperature GetTargetDewpoint()
        {
            return Temperature.Empty;
        }

        public Temperature GetCurrentDewpoint()
        {
            // Returns Empty even when IsTestMode is set; only temperature and humidity have
            // synthetic readings.
            return Temperature.Empty;
        }

        public TemperatureRange GetDewpointRange()
        {
            return TemperatureRange.Empty;
        }

        public bool StandbyDewpointControl()
        {
           return true;
        }

        #endregion

        #region ITemperatureGauge Members

        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return true; }
        }

        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            return TemperatureRange.Empty;
        }

        Temperature ITemperatureGauge.GetTemperature()
        {
            // Unlike the controller, the gauge returns NaN tagged with °C instead of
            // Temperature.Empty outside test mode, so callers still get a unit with the missing
            // value.
            if (this.IsTestMode)
                return new Temperature(Math.Round(20.0 + new Random().NextDouble() - 0.5, 3), TemperatureUnit.C);
            else
                return new Temperature(double.NaN, TemperatureUnit.C);
        }

        bool ITemperatureGauge.SetTemperatureUnit(Unit unit)
        {
            // Always declines the change, so gauge readings stay in °C.
            return false;
        }

        #endregion

        #region IHygroGauge Members

        Humidity IHygroGauge.GetHumidity()
        {
            // Outside test mode this yields NaN tagged with RH, mirroring the temperature gauge
            // rather than the Empty value from GetCurrentHumidity.
            if (this.IsTestMode)
                return new Humidity(Math.Round(50.0 + new Random().NextDouble() - 0.5, 3), HumidityUnit.RH);
            else
                return new Humidity(double.NaN, HumidityUnit.RH);
        }

        #endregion
    }
}
