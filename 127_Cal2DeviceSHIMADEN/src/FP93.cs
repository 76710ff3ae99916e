/*
 * Adapts a SHIMADEN FP93 communication driver to the Cal2 device, temperature controller,
 * temperature gauge and slew-rate PWM interfaces. InitializeCommunication turns a serial or
 * network configuration into CommSettings. Open then builds a fresh driver instance from those
 * settings and the stored device address. Most later calls take a shared lock and forward to that
 * driver instance, converting its Selbera temperatures into Cal2 ones. Calls need that order:
 * members that touch _DeviceCommInstance dereference it, so they require a prior Open. Target,
 * standby and PWM calls share the isManualControlMode flag, which decides whether the manual-mode
 * command must be sent again before a power value.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Threading;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Exceptions;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.SHIMADEN.Data;
using Selbera.Domain;
using Cal2.MetrologyBase.Temperatures;
using Temperature = Selbera.Domain.Thermology.Temperature;
using ControllingTemperatureState = Cal2.MetrologyBase.Temperatures.ControllingTemperatureState;
using TemperatureControllerProcessValue = Cal2.MetrologyBase.Temperatures.TemperatureControllerProcessValue;

namespace Cal2.Device.SHIMADEN
{
    [ConfigurableDevice("6540")]
    public class FP93 : ISolutionDevice, ITemperatureSlewratePWM, ITemperatureController, ITemperatureGauge,
                                ITemperatureReference
    {
        
		
		/// <summary>
		/// Points at this same object typed as ISolutionDevice. Members here are implemented
		/// explicitly, so the class reads its own CommSettings, Enabled and related members through
		/// this reference.
		/// </summary>
		ISolutionDevice ISolutionDeviceInterface;

        public FP93()
        {
            ISolutionDeviceInterface = this;
            // Loads the stored serial settings for this device key. This replaces the field
            // initializer's default, and InitializeCommunication may replace it again.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("SHIMADEN_FP93");
        }

        private List<ISolutionDevice> _ISubDevices;
        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get { return _ISubDevices; }
            set { _ISubDevices = value; }
        }

        private ISolutionDevice _HostDevice;
        ISolutionDevice ISolutionDevice.HostDevice
        {
            get { return _HostDevice; }
            set { _HostDevice = value; }
        }

        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                // Requires Open to have created _DeviceCommInstance; before that the field is
                // null.
                return _DeviceCommInstance.IsExist();
            }
        }

        String ISolutionDevice.DeviceID
        {
            get { return "SHIMADEN_FP93"; }
        }


        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("SHIMADEN_FP93");
        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get
            {
                return _DeviceInfo;
            }
            set { _DeviceInfo = value; }
        }

        bool ISolutionDevice.HasError
        {
            get
            {
                bool hasErr = false;
                return hasErr;
            }
        }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get { return new DeviceErrorMessageCollection(1); }
        }

        String ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetSN(); ;
            }
        }

        String ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return "SHIMADEN_FP93";
            }
        }

        String ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetVersion();
            }
        }

        /// <summary>
        /// These lifecycle members report success without sending anything to the device.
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

        private DeviceDataReceivedHandler _OnInstrumentComm;
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }
        Thread SyncDataUploadThread;
        private int _SyncReceiveInterval = 300;
        int ISolutionDevice.SyncReceiveInterval
        {
            get { return _SyncReceiveInterval; }
            set { _SyncReceiveInterval = value; }
        }
        
        
        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {
            }
        }

        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {
            }
        }

        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode> {
            CommunicationMode.SerialPort, CommunicationMode.Network };
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }
        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }
        /// <summary>
        /// Only builds CommSettings; nothing connects until Open uses them. Any other
        /// CommunicationMode leaves the previous settings untouched.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                // A null SerialPortConfig keeps the settings loaded in the constructor or by an
                // earlier call.
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                // The overload with DTR/RTS flags and Handshake.None is chosen only when either
                // line is enabled; otherwise the shorter overload is used.
                if (_SerialPortConfig.DtrEnable || _SerialPortConfig.RtsEnable)
                {
                    ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort,
                        _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits,
                        _SerialPortConfig.StopBits, _SerialPortConfig.Parity,
                        _SerialPortConfig.DtrEnable,
                        _SerialPortConfig.RtsEnable,
                        Handshake.None);
                }
                else
                {
                    ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort,
                        _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits,
                        _SerialPortConfig.StopBits,
                        _SerialPortConfig.Parity);
                }
                // The address is taken only in serial mode. A network configuration keeps the
                // previous address, which is 255 unless set otherwise.
                _DeviceAddress = config.DeviceAddress;
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw FormatException on malformed strings, so a
                // bad IP or port fails here rather than in Open.
                var commSetting = new SocketCommSettings(IPAddress.Parse(config.IPAddress),
                    int.Parse(config.Port), true, 2500)
                {
                    MaxConnectRetryCount = 4
                };
                ISolutionDeviceInterface.CommSettings = commSetting;
            }
        }
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        { return true; }


        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            return true;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        /// <summary>
        /// Sent to the driver as hexadecimal text: 255 becomes "FF", and 10 becomes "A".
        /// </summary>
        private int _DeviceAddress = 255;
        private string MemoryStr = string.Empty;
        int IDevice.DeviceAddress
        {
            get { return _DeviceAddress; }
        }
        bool IDevice.SupportDeviceAddress
        {
            get { return true; }
        }
        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            // The driver gets the address before the field is stored, so this requires an open
            // driver instance. Open also re-sends the stored value to each new instance it
            // creates.
            _DeviceCommInstance.SetAddress(deviceAddress.ToString("X"));
            _DeviceAddress = deviceAddress;
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        Selbera.Comm.Devices.SHIMADEN.FP93 _DeviceCommInstance = null;
        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

        /// <summary>
        /// 声明通讯类型
        /// </summary>
        private CommSettings _CommSettings;
        CommSettings IDevice.CommSettings
        {
            get { return _CommSettings; }
            set { _CommSettings = value; }
        }

        bool IDevice.Online
        {
            get
            {
                return _DeviceCommInstance.Connected;
            }
        }

        bool IDevice.Enabled
        {
            get { return _DeviceCommInstance.Enabled; }
            set { _DeviceCommInstance.Enabled = value; }
        }

        /// <summary>
        /// Each call discards the previous driver instance and creates a new one, so changed
        /// CommSettings or address take effect. Construction or open errors are logged and reported
        /// as false, but missing settings throw.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw (new MissingCommSettingException("please set communication parameter before connecting"));
            }
            try
            {
                // A previous instance that is no longer connected is replaced without calling
                // Close.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected) _DeviceCommInstance.Close();
                _DeviceCommInstance = new Selbera.Comm.Devices.SHIMADEN.FP93(ISolutionDeviceInterface.CommSettings);
                _DeviceCommInstance.SetAddress(((IDevice)this).DeviceAddress.ToString("X"));
                // The retry count is applied to each new instance, because a reconnect creates a
                // fresh object.
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        {}

        /// <summary>
        /// SetUnComMode is sent while the link is still open, so it must come before Close. Both
        /// calls require a prior Open.
        /// </summary>
        void IDevice.Close()
        {
            
            _DeviceCommInstance.SetUnComMode();
            
            _DeviceCommInstance.Close();
            
        }

        private bool _IsASyncReceived;
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        private bool _IsHandlingAsyncMessage;
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag is set before subscribing, so the handler's IsASyncReceived check passes
            // for the first event.
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived +=
                CommInstance_DataReceived;
        }

        /// <summary>
        /// Returns at once when the device is disabled or not registered for async data. It also
        /// returns when another call is still inside the try block. The busy flag is cleared in
        /// finally, so an exception cannot leave later events blocked.
        /// </summary>
        private void CommInstance_DataReceived()
        {
            if (!ISolutionDeviceInterface.Enabled) return;
            if (!ISolutionDeviceInterface.IsASyncReceived) return;
            if (ISolutionDeviceInterface.IsHandlingAsyncMessage) return;
            try
            {
                _IsHandlingAsyncMessage = true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                _IsHandlingAsyncMessage = false;
            }
        }

        /// <summary>
        /// Unsubscribes first, then clears the flag, so an event arriving in between is still
        /// rejected by the handler's checks.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -=
                CommInstance_DataReceived;
            _IsASyncReceived = false;
        }

        /// <summary>
        /// Disposes only the transport held by the driver instance. It does nothing when Open never
        /// ran.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (_DeviceCommInstance != null)
                _DeviceCommInstance.CommInstance.Dispose();
        }

        private object _lock = new object();

        #region ITemperatureController

        /// <summary>
        /// Rated range of -200 to 2300 °C. The gauge interface also reports this range.
        /// </summary>
        private TemperatureRange _RatedControlRange = new TemperatureRange(-200, 2300, Selbera.Domain.Thermology.TemperatureUnit.C);
        TemperatureRange ITemperatureController.RatedControlRange
        {
            get { return _RatedControlRange; }
        }

        TemperatureRange ITemperatureController.SetPointRange
        {
            get { return TemperatureRange.Empty; }
        }

        bool ITemperatureController.SupportSetControlRate
        {
            get { return true; }
        }

        bool ITemperatureController.SupportReadControlStatus
        {
            get { return true; }
        }

        bool ITemperatureController.SupportExternalControlTemperature
        {
            get { return false; }
        }

        bool ITemperatureController.CanWriteControllingTemperature
        {
            get { return false; }
        }

        bool ITemperatureController.SetControllingTemperatureSettings(ControllingTemperatureSettings settings)
        {
            return true;
        }

        int ITemperatureController.MaxDisplayDecimals
        {
            get { return 1; }
        }

        int ITemperatureController.DefaultDisplayDecimals
        {
            get { return 1; }
        }

        bool ITemperatureController.SetDisplayDecimals(int decimals)
        {
            lock (_lock)
            {
                return true;
            }
        }

        /// <summary>
        /// Clears the manual flag so the next SetSlewratePWM sends the mode command again. Control
        /// is started only if the setpoint write succeeded; a failed setpoint returns false without
        /// StartControl.
        /// </summary>
        bool ITemperatureController.SetTargetTemperature(Cal2.MetrologyBase.Temperatures.Temperature t)
        {
            lock (_lock)
            {
                iResponse response;
                isManualControlMode = false;
                response = _DeviceCommInstance.SetTargetTemperature(new Temperature(t.Value, t.Unit));
                if (!response.IsCorrect) return false;
                response = _DeviceCommInstance.StartControl();
                return response.IsCorrect;
            }
        }

        /// <summary>
        /// A failed read returns null, unlike GetCurrentSetTemperature, which returns
        /// Temperature.Empty.
        /// </summary>
        TemperatureControllerProcessValue ITemperatureController.GetProcessTemperature()
        {
            lock (_lock)
            {
                iResponse<Temperature> ret;
                ret = _DeviceCommInstance.GetCurrentTemperature();

                if (ret.IsCorrect)
                {
                    var p = new TemperatureControllerProcessValue();
                    // State and stability are fixed values here, not read from the device: every
                    // successful read reports MeasureTemperature with IsStable false.
                    p.ControlState = ControllingTemperatureState.MeasureTemperature;
                    p.MeasureTemperature = new Cal2.MetrologyBase.Temperatures.Temperature(ret.Result.Value, ret.Result.Unit);
                    p.IsStable = false;
                    return p;
                }
                return null;
            }
        }

        Cal2.MetrologyBase.Temperatures.Temperature ITemperatureController.GetCurrentSetTemperature()
        {
            lock (_lock)
            {
                iResponse<Temperature> response;
                response = _DeviceCommInstance.GetCurrentSetTemperature();
                if (response.IsCorrect)
                {
                    return new Cal2.MetrologyBase.Temperatures.Temperature(response.Result.Value, response.Result.Unit);
                }
                // Callers must check for Empty; a failed read does not throw.
                return Cal2.MetrologyBase.Temperatures.Temperature.Empty;
            }
        }

        bool ITemperatureController.IsSupplyControlMode(ControllingTemperatureState state)
        {
            return true;
        }

        /// <summary>
        /// Standby also clears the manual flag. A later PWM write therefore switches the controller
        /// back to manual mode first.
        /// </summary>
        bool ITemperatureController.SetMeasureMode()
        {
            lock (_lock)
            {
                iResponse response;
                isManualControlMode = false;
                response = _DeviceCommInstance.Standby();
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        #region  ITemperatureSlewratePWM
        /// <summary>
        /// Shared by the controller and PWM members, all under _lock. Trace: SetSlewratePWM(40)
        /// sends the mode and then 40. SetSlewratePWM(50) sends only 50. SetTargetTemperature
        /// clears the flag, so the next SetSlewratePWM sends the mode again.
        /// </summary>
        private bool isManualControlMode = false;
        /// <summary>
        /// Switches the controller to manual mode with the PTC-R load setting the first time an
        /// output power is set, then only sends the power value. The flag is cleared when a target
        /// temperature or standby is set; after a reconnect the mode command is not re-sent. If the mode switch fails,
        /// the power is not written and false is returned.
        /// </summary>
        bool ITemperatureSlewratePWM.SetSlewratePWM(double pwm)
        {
            lock (_lock)
            {
                if (!isManualControlMode)
                {
                    var resonseMode = _DeviceCommInstance.SetControlModel(ControlModel.ManualControlWithPTCRLoad);
                    if (!resonseMode.IsCorrect) return false;
                    // Set only after the mode command succeeded, so a failed switch is retried on
                    // the next call.
                    isManualControlMode = true ;
                }
              // The value is passed through unchanged; no range check happens here.
              var response = _DeviceCommInstance.SetPWM(pwm);
              return response.IsCorrect;


            }
        }

        double ITemperatureSlewratePWM.GetSlewratePWM()
        {
            lock (_lock)
            {
               // Returns the driver's PWM property directly, with no response check.
               return _DeviceCommInstance.PWM;
            }
        }

        #endregion

        #region
        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return false; }
        }

        /// <summary>
        /// Reuses the controller's rated range through the interface cast, so both interfaces
        /// report the same limits.
        /// </summary>
        Cal2.MetrologyBase.Temperatures.TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            return (ISolutionDeviceInterface as ITemperatureController).RatedControlRange;
        }

        /// <summary>
        /// Like the controller read, this takes the lock. A failed read returns
        /// Temperature.Empty.
        /// </summary>
        Cal2.MetrologyBase.Temperatures.Temperature ITemperatureGauge.GetTemperature()
        {
            lock (_lock)
            {
                iResponse<Temperature> response = this._DeviceCommInstance.GetCurrentTemperature();
                if (response.IsCorrect)
                    return new Cal2.MetrologyBase.Temperatures.Temperature(response.Result.Value, response.Result.Unit);
                else
                    return Cal2.MetrologyBase.Temperatures.Temperature.Empty;
            }
        }


        /// <summary>
        /// The requested unit is ignored and success is returned. Readings keep whatever unit the
        /// driver reports.
        /// </summary>
        bool ITemperatureGauge.SetTemperatureUnit(Unit unit)
        {
            return true;
        }
        #endregion





    }


}
