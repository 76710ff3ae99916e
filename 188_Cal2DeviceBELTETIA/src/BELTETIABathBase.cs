/*
 * Adapts a bath driven by an AIJController to the Cal2 solution-device, controller, PWM slew-rate,
 * field and gauge interfaces. Callers first pass a CommunicationConfiguration to
 * InitializeCommunication to build the CommSettings. Open then creates the AIJController from
 * those settings, and every later query or command goes through that instance. Most calls to the
 * instance are serialised on _lock. The isManualControlMode flag is shared between SetSlewratePWM,
 * SetTargetTemperature and SetMeasureMode so that manual mode is only switched on once per stretch
 * of PWM use.
 */
using System;
using System.Collections.Generic;
using Selbera.Comm.Core;
using Selbera.Comm.Devices.YuDian;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain;
using Cal2.Exceptions;
using Selbera.Comm.Devices;
using System.Collections.ObjectModel;
using System.Threading;
using Selbera.Comm.Data.Common;
using ControllingTemperatureState = Cal2.MetrologyBase.Temperatures.ControllingTemperatureState;
using TemperatureControllerProcessValue = Cal2.MetrologyBase.Temperatures.TemperatureControllerProcessValue;

namespace Cal2.Device.BELTETIA
{
    /// <summary>
    /// Subclasses supply the device type string and may override the two field range properties;
    /// all interface members are explicit, so callers reach them through an interface reference.
    /// </summary>
    public abstract class BELTETIABathBase : ISolutionDevice, IDevice, IDisposable, ITemperatureController, ITemperatureSlewratePWM, ITemperatureField, IMeasuringCapability, ITemperatureGauge
    {
        /// <summary>
        /// Serves as DeviceID, GetDeviceType and the prefix of GetDeviceVersion, so it also
        /// identifies the concrete bath model.
        /// </summary>
        public abstract string CurrentDeviceType { get; }

        /// <summary>
        /// Default serial parameters, replaced only when a serial configuration carries its own
        /// SerialPortConfig.
        /// </summary>
        protected SerialPortConfig _SerialPortConfig = new Communications.SerialPortConfig();

        /// <summary>
        /// Stays null until IDevice.Open runs, so members that dereference it throw if used before
        /// Open.
        /// </summary>
        AIJController _DeviceCommInstance = null;
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("BELTETIABathBase");

        private ISolutionDevice ISolutionDeviceInterface;
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;
        private DeviceDataReceivedHandler _OnInstrumentComm;
        Thread SyncDataUploadThread;
        private int _SyncReceiveInterval = 300;
        private CommSettings _CommSettings;   
        private bool _IsASyncReceived;
        private bool _IsHandlingAsyncMessage;        
        /// <summary>
        /// Guards the request–response exchanges with the controller, so only one command is on the
        /// line at a time.
        /// </summary>
        private object _lock = new object();

        /// <summary>
        /// Both modes offered here are handled by InitializeCommunication, which builds the
        /// matching CommSettings for each.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network};

        public BELTETIABathBase() : base()
        {
            // Cached interface view of this object, used to reach explicit members such as
            // CommSettings and Enabled from inside the class.
            ISolutionDeviceInterface = this;
        }

        #region  ISolutionDevice 成员

        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get { return _ISubDevices; }
            set { _ISubDevices = value; }
        }

        ISolutionDevice ISolutionDevice.HostDevice
        {
            get
            {
                return _HostDevice;
            }

            set
            {
                _HostDevice = value;
            }
        }

        /// <summary>
        /// Delegates the presence check to the driver under the lock; this requires Open to have
        /// been called.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        /// <summary>
        /// The device ID is the type string, so two baths of the same model share one ID.
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get
            {
                return CurrentDeviceType;
            }
        }

        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get
            {
                return _DeviceInfo;
            }
            set
            {
                _DeviceInfo = value;
            }
        }


        bool ISolutionDevice.HasError
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// A new, empty collection is built on every read, which matches HasError always being
        /// false.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                DeviceErrorMessageCollection _ErrorMsgList = new DeviceErrorMessageCollection(1);
                return _ErrorMsgList;
            }
        }

        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetSN();
            }
        }
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return CurrentDeviceType;
            }
        }
        /// <summary>
        /// The driver tag is fixed, so a type of "X" yields "X_AIJ4.1" whatever the firmware
        /// reports.
        /// </summary>
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                return string.Format("{0}_{1}",CurrentDeviceType, "AIJ4.1"); 
            }
        }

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

        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }

            remove { _OnInstrumentComm -= value; }
        }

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
            get
            {
                return false;
            }
        }

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get
            {
                return _commModes;
            }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// Modes other than serial or network leave CommSettings untouched, and only the serial
        /// branch picks up a device address.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    // A null SerialPortConfig keeps the previous (or default) baud rate, data
                    // bits, stop bits and parity.
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort,
                    _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
                // The address is only stored here; it reaches the driver as Station when Open
                // builds the controller.
                _DeviceAddress = config.DeviceAddress;
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw FormatException on a malformed address or
                // port; this method does not catch it.
                SocketCommSettings cs = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress),
                    int.Parse(config.Port),
                    true, 2500);
                // The connection is attempted at most four more times before giving up.
                cs.MaxConnectRetryCount = 4;
                ISolutionDeviceInterface.CommSettings = cs;
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            return true;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion

        #region IDevice 成员

        /// <summary>
        /// Defaults to 255 until a serial configuration or SetDeviceAddress changes it.
        /// </summary>
        int _DeviceAddress = 255;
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
            // The cast to byte wraps values outside 0–255 in the default unchecked context, so 256
            // becomes station 0 while _DeviceAddress keeps 256.
            _DeviceCommInstance.Station = (byte)deviceAddress;
            _DeviceAddress = deviceAddress;
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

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
            get { return _DeviceCommInstance.Connected; }
        }

        bool IDevice.Enabled
        {
            get
            {
                return _DeviceCommInstance.Enabled;
            }
            set
            {
                _DeviceCommInstance.Enabled = value;
            }
        }

        /// <summary>
        /// Returns false rather than throwing on driver failures, but throws
        /// MissingCommSettingException when no settings exist, because that check sits outside the
        /// try.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // A connected earlier instance is closed before it is replaced, so repeated Open
                // calls do not leave a port held open.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();

                _DeviceCommInstance = new AIJController(ISolutionDeviceInterface.CommSettings);
                // Re-applies the stored address on every Open, so an address set earlier survives
                // a reconnect.
                _DeviceCommInstance.Station = (byte)(this as IDevice).DeviceAddress;
                // The driver retries a failed exchange up to twice before reporting an incorrect
                // response.
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so callers only see the false result.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        {
        }

        void IDevice.Close()
        {

            // Requires a prior Open; unlike Dispose it does not check for null.
            _DeviceCommInstance.Close();
        }

        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        /// <summary>
        /// The handler is attached to the transport under the driver, so it fires on raw data
        /// arrival, not per parsed reply.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }
        /// <summary>
        /// Returns at once when the device is disabled, not registered, or already inside a handler
        /// call, so overlapping arrivals are dropped instead of queued.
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
        /// Removing a freshly built delegate works because delegates compare equal by target and
        /// method.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived = false;
        }
        #endregion

        #region IDisposable 成员

        /// <summary>
        /// Disposes only the underlying transport, and only when Open has created a controller.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (_DeviceCommInstance != null)
                _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion

        private string MemoryStr = string.Empty;
        /// <summary>
        /// Private and assigned nowhere in this class, so both RatedControlRange and
        /// ITemperatureGauge.GetTemperatureRange yield null.
        /// </summary>
        private TemperatureRange _RatedControlRange = null;

        #region ITemperatureController 成员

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
            get { return 3; }
        }

        int ITemperatureController.DefaultDisplayDecimals
        {
            get { return 3; }
        }

        bool ITemperatureController.SetDisplayDecimals(int decimals)
        {
            return true;
        }

        /// <summary>
        /// Succeeds only when both the set-point write and the start command are acknowledged; if
        /// the write succeeds but starting fails, the new set point stays on the device and false
        /// is returned.
        /// </summary>
        bool ITemperatureController.SetTargetTemperature(Cal2.MetrologyBase.Temperatures.Temperature t)
        {
            lock (_lock)
            {
                iResponse r1 = _DeviceCommInstance.SetTargetTemperature(new Selbera.Domain.Thermology.Temperature(t.Value, t.Unit));
                if (r1.IsCorrect)
                {
                    iResponse r2 = _DeviceCommInstance.StartControl();
                    if(r2.IsCorrect)
                    {
                        // Leaving manual mode here makes the next SetSlewratePWM send
                        // SetManualControlMode again.
                        isManualControlMode = false;
                        return true;
                    }
                }
                return false;

            }
        }

        /// <summary>
        /// Sticky per instance: once a first read fails and the fallback read succeeds, every later
        /// call goes straight to the fallback.
        /// </summary>
        bool isSupportOKWMK = true;
        TemperatureControllerProcessValue ITemperatureController.GetProcessTemperature()
        {
            lock (_lock)
            {
                if (isSupportOKWMK)
                {
                    Selbera.Comm.Devices.iResponse<Selbera.Domain.Thermology.Temperature> r = _DeviceCommInstance.GetCurrentTemperature();
                    if (r.IsCorrect)
                    {
                        TemperatureControllerProcessValue b = new TemperatureControllerProcessValue();
                        // Maps the driver state read alongside the temperature; Control becomes
                        // Start, Measurement becomes Stop and ManualControl becomes Manual. Any
                        // other state leaves ControlState at whatever the new object holds.
                        if (_DeviceCommInstance.ControlState == EnumAIJRunningState.Control)
                            b.ControlState = ControllingTemperatureState.Start;
                        else if (_DeviceCommInstance.ControlState == EnumAIJRunningState.Measurement)
                            b.ControlState = ControllingTemperatureState.Stop;
                        else if (_DeviceCommInstance.ControlState == EnumAIJRunningState.ManualControl)
                            b.ControlState = ControllingTemperatureState.Manual;
                        b.MeasureTemperature = new Cal2.MetrologyBase.Temperatures.Temperature(r.Result.Value, r.Result.Unit);
                        // Stability is never judged here and is always reported false.
                        b.IsStable = false;
                        return b;
                    }
                    else
                    {
                         //不支持的情况
                        TemperatureControllerProcessValue result = GetProcessTemperatureByMPV();
                        if (result != null)
                        {
                            // The switch happens only when the fallback read succeeds; if both
                            // reads fail, null is returned and the first path is tried again next
                            // time.
                            isSupportOKWMK = false;
                            return result;
                        }
                        else
                            return null;
                    }
                }
                else
                {
                    return GetProcessTemperatureByMPV();
                }
            }
        }
        /// <summary>
        /// Called with _lock already held by GetProcessTemperature, and reports ControlState as
        /// Unknown because no running state is interpreted. Returns null when the read fails.
        /// </summary>
        private TemperatureControllerProcessValue GetProcessTemperatureByMPV()
        {
            Selbera.Comm.Devices.iResponse<Selbera.Domain.Thermology.Temperature> r1 = _DeviceCommInstance.GetCurrentTemperature();
            if (r1.IsCorrect)
            {
                TemperatureControllerProcessValue b = new TemperatureControllerProcessValue();
                
                    b.ControlState = ControllingTemperatureState.Unknown;
                b.MeasureTemperature = new Cal2.MetrologyBase.Temperatures.Temperature(r1.Result.Value, r1.Result.Unit);
                b.IsStable = false;
                return b;
            }
            else
            {
                return null;
            }
        }
        Temperature ITemperatureController.GetCurrentSetTemperature()
        {
            lock (_lock)
            {
                Selbera.Comm.Devices.iResponse<Selbera.Domain.Thermology.Temperature> r = _DeviceCommInstance.GetCurrentSetTemperature();
                if (r.IsCorrect)
                {
                    return new Cal2.MetrologyBase.Temperatures.Temperature(r.Result.Value, r.Result.Unit);
                }
                // A failed read gives Temperature.Empty instead of an exception, so callers must
                // test for it.
                return Temperature.Empty;

            }
        }

        bool ITemperatureController.IsSupplyControlMode(ControllingTemperatureState state)
        {
            return true;
        }

        bool ITemperatureController.SetMeasureMode()
        {
            lock (_lock)
            {
                // Standby stops control. Clearing the manual flag on success forces manual mode to
                // be re-entered before the next PWM write.
                iResponse r =  _DeviceCommInstance.Standby();
                if (r.IsCorrect)
                {
                    isManualControlMode = false;
                    return true;
                }
                return false;
            }
        }

        #endregion

        #region ITemperatureSlewratePWM
        /// <summary>
        /// The first call after control or standby sends SetManualControlMode and then the PWM.
        /// Later calls send only the PWM while the flag stays true. If entering manual mode fails,
        /// no PWM is written and the flag stays false.
        /// </summary>
        bool ITemperatureSlewratePWM.SetSlewratePWM(double pwm)
        {
            lock (_lock)
            {
                if (!isManualControlMode)
                {
                    iResponse r = _DeviceCommInstance.SetManualControlMode();
                    if (!r.IsCorrect) return false;
                    isManualControlMode = true;
                }

                // The pwm value is passed through unchanged; any range checking is left to the
                // driver.
                iResponse r1 = _DeviceCommInstance.SetPWM(pwm);
                return r1.IsCorrect;
            }
        }

        double ITemperatureSlewratePWM.GetSlewratePWM()
        {
            lock (_lock)
            {
                Selbera.Comm.Devices.iResponse<double> r = _DeviceCommInstance.GetPWM();
                if (r.IsCorrect)
                    return r.Result;
                // A failed read returns 0, which callers cannot tell apart from a true zero
                // output.
                return 0;
            }
        }
        /// <summary>
        /// Tracks whether this object has put the controller in manual mode; it is not read back
        /// from the device.
        /// </summary>
        private bool isManualControlMode = false;//当前是否是手动控制模式
        #endregion

        #region ITemperatureField

        TemperatureFieldType ITemperatureField.DeviceType
        {
            get { return TemperatureFieldType.TemperatureBath; }
        }

        bool ITemperatureField.IsFixedTemperatureRange
        {
            get { return true; }
        }

        /// <summary>
        /// Subclasses override this with the bath's rated range; the base returns
        /// TemperatureRange.Empty.
        /// </summary>
        protected virtual TemperatureRange TemperatureFieldRatedRange
        {
            get
            {
                return TemperatureRange.Empty;
            }
        }
        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            return TemperatureFieldRatedRange;
        }

        /// <summary>
        /// Same override pattern as the rated range, for the range of allowed set points.
        /// </summary>
        protected virtual TemperatureRange TemperatureFieldSetPointRange
        {
            get
            {
                return TemperatureRange.Empty;
            }
        }
        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            return TemperatureFieldSetPointRange;
        }

        #endregion

        /// <summary>
        /// Points range display at ITemperatureField, so the field ranges above are what get shown.
        /// </summary>
        System.Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get
            {
                return typeof(ITemperatureField);
            }
        }

        #region ITemperatureGauge

        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return false; }
        }

        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            // Goes through the controller view, so it returns the same value as RatedControlRange.
            return (ISolutionDeviceInterface as ITemperatureController).RatedControlRange;
        }

        /// <summary>
        /// Uses the same driver read as the process-temperature path but returns only the value,
        /// with Temperature.Empty on failure.
        /// </summary>
        Temperature ITemperatureGauge.GetTemperature()
        {
            Selbera.Comm.Devices.iResponse<Selbera.Domain.Thermology.Temperature> r = _DeviceCommInstance.GetCurrentTemperature();
            if (r.IsCorrect)
                return new Temperature(r.Result.Value, r.Result.Unit);
            return Temperature.Empty;
        }

        bool ITemperatureGauge.SetTemperatureUnit(Selbera.Domain.Unit unit)
        {
            return true;
        }

        #endregion
    }

}
