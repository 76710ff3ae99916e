/*
 * Adapts a CF21 temperature device to the application's device, controller, field and gauge
 * interfaces by forwarding calls to a comm-layer driver held in _DeviceCommInstance. The driver's
 * IsCorrect results become booleans, temperatures or empty values. The expected order is
 * InitializeCommunication to build CommSettings, then Open to create and connect the driver, after
 * which reading, control and async-receive members can be used; until Open succeeds the driver
 * field is null. Subclasses supply _DeviceID, which selects the stored serial settings, and may
 * re-implement the range methods, while members the device does not support return fixed
 * constants.
 */
using Cal2.Device.Interfaces;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Cal2.Device.Interfaces.Temperatures;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureControllerProcessValue = Cal2.MetrologyBase.Temperatures.TemperatureControllerProcessValue;
using Cal2.Device.Base.DeviceInfo;
using Selbera.Domain;
using System;
using System.Collections.Generic;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Communications;
using Cal2.Device.Base.ErrorMessage;
using System.Collections.ObjectModel;
using Cal2.Device.Base;
using Cal2.Exceptions;
using ControllingTemperatureState = Cal2.MetrologyBase.Temperatures.ControllingTemperatureState;

namespace Cal2.Device.CF21
{
    /// <summary>
    /// Explicit interface implementations keep these members off the public surface; code inside
    /// the class reaches them through ISolutionDeviceInterface or a cast.
    /// </summary>
    public abstract class CF21Base : 
        ISolutionDevice,
        ITemperatureController,
        ITemperatureField, 
        ITemperatureGauge
    {
        /// <summary>
        /// Read by the base constructor before the derived constructor body runs, so overrides must
        /// return a value that does not depend on anything the subclass constructor sets.
        /// </summary>
        protected abstract string _DeviceID { get; }
        /// <summary>
        /// Replaced in the constructor by the configuration stored for _DeviceID, and again by
        /// InitializeCommunication when the caller passes a serial configuration.
        /// </summary>
        protected SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// Serializes only the calls that take it, such as stop, serial-number and existence
        /// queries; temperature reads, SetTargetTemperature and Reset reach the driver without it.
        /// </summary>
        protected object _lock = new object();
        /// <summary>
        /// Null until Open creates it; members that dereference it without a null check require a
        /// successful Open first.
        /// </summary>
        protected Selbera.Comm.Devices.CF21.CF21Base _DeviceCommInstance = null;
        /// <summary>
        /// Points at this instance so the class can call its own explicitly implemented members,
        /// such as CommSettings, Enabled and DeviceCommInstance.
        /// </summary>
        protected ISolutionDevice ISolutionDeviceInterface;

        public CF21Base()
        {
            ISolutionDeviceInterface = this;
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig(this._DeviceID);
        }

        #region ITemperatureGauge Member

        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return false; }
        }

        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            // Empty in the base; CF21_570 and CF21_670 re-implement ITemperatureGauge and return
            // their own ranges instead.
            return Cal2.MetrologyBase.Temperatures.TemperatureRange.Empty;
        }

        Temperature ITemperatureGauge.GetTemperature()
        {
            // Reads the full control data and keeps only the measured value and unit; a failed
            // read yields Temperature.Empty rather than throwing.
            var result = this._DeviceCommInstance.GetCurrentControlData();
            if (result.IsCorrect)
                return new Temperature(result.Result.MeasureTemperature.Value, result.Result.MeasureTemperature.Unit);
            else
                return Temperature.Empty;
        }

        /// <summary>
        /// Accepts any unit without sending anything to the device.
        /// </summary>
        bool ITemperatureGauge.SetTemperatureUnit(Unit unit)
        {
            return true;
        }

        #endregion

        #region ITemperatureField Member
        TemperatureFieldType ITemperatureField.DeviceType
        {
            get { return TemperatureFieldType.Range; }
        }

        bool ITemperatureField.IsFixedTemperatureRange
        {
            get { return true; }
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            return Cal2.MetrologyBase.Temperatures.TemperatureRange.Empty;
        }
        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            return Cal2.MetrologyBase.Temperatures.TemperatureRange.Empty;
        }
        #endregion

        #region ITemperatureController Member
        bool ITemperatureController.CanWriteControllingTemperature
        {
            get { return false; }
        }

        /// <summary>
        /// Default and maximum are both 3, so three decimals is the only display precision offered.
        /// </summary>
        int ITemperatureController.DefaultDisplayDecimals
        {
            get { return 3; }
        }

        int ITemperatureController.MaxDisplayDecimals
        {
            get { return 3; }
        }

        /// <summary>
        /// Private and never reassigned, so RatedControlRange always reports
        /// TemperatureRange.Empty.
        /// </summary>
        private TemperatureRange _RatedControlRange = TemperatureRange.Empty;
        TemperatureRange ITemperatureController.RatedControlRange
        {
            get { return this._RatedControlRange; }
        }

        TemperatureRange ITemperatureController.SetPointRange
        {
            // The cast dispatches through the interface, so a subclass that re-implements
            // ITemperatureGauge supplies this range; for CF21_570 it is 200–570 °C.
            get { return ((ITemperatureGauge)this).GetTemperatureRange(); }
        }

        bool ITemperatureController.SupportExternalControlTemperature
        {
            get { return false; }
        }

        bool ITemperatureController.SupportReadControlStatus
        {
            get { return true; }
        }

        bool ITemperatureController.SupportSetControlRate
        {
            get { return false; }
        }


        Temperature ITemperatureController.GetCurrentSetTemperature()
        {
            // A failed read returns Temperature.Empty instead of a value.
            var result = this._DeviceCommInstance.GetCurrentSetTemperature();
            if (result.IsCorrect)
                return new Temperature(result.Result.Value, result.Result.Unit);
            else
                return Temperature.Empty;
        }
        TemperatureControllerProcessValue ITemperatureController.GetProcessTemperature()
        {
            var result = this._DeviceCommInstance.GetCurrentControlData();
            if (result.IsCorrect)
            {
                TemperatureControllerProcessValue processValue = new TemperatureControllerProcessValue();
                ControllingTemperatureState state = ControllingTemperatureState.Unknown;
                // Maps the driver's state by numeric value: a state whose underlying value is 2
                // becomes the string "2" and parses to the ControllingTemperatureState member with
                // value 2, whatever the names are.
                Enum.TryParse<ControllingTemperatureState>(((int)result.Result.ControlState).ToString(), out state);
                processValue.ControlState = state;
                // Set-point difference and stability are not derived from the device; callers
                // always get Empty and false here.
                processValue.DiffTemperature = Temperature.Empty;
                processValue.MeasureTemperature = new Temperature(result.Result.MeasureTemperature.Value, result.Result.MeasureTemperature.Unit);                
                processValue.IsStable = false;
                return processValue;
            }
            else
            {
                // A failed read returns null rather than an empty value, so callers must check for
                // null.
                return null;
            }
        }

        /// <summary>
        /// Reports success without contacting the device, as do the two setters below.
        /// </summary>
        bool ITemperatureController.IsSupplyControlMode(ControllingTemperatureState state)
        {
            return true;
        }
        bool ITemperatureController.SetControllingTemperatureSettings(ControllingTemperatureSettings settings)
        {
            return true;
        }

        bool ITemperatureController.SetDisplayDecimals(int decimals)
        {
            return true;
        }

        bool ITemperatureController.SetMeasureMode()
        {
            lock (_lock)
            {
                // Measure mode is reached by stopping control on the device; the result is whether
                // the stop command succeeded.
                var result = this._DeviceCommInstance.Stop();
                if (result.IsCorrect)
                {
                    return true;
                }
                else
                    return false;
            }
        }

        bool ITemperatureController.SetTargetTemperature(Temperature t)
        {
            // Start is sent only after the target write succeeds, so a failed write never starts
            // control with the old target; the returned value is the result of Start.
            var result = this._DeviceCommInstance.SetTargetTemperature(t.ToXmasValue());
            if (result.IsCorrect)
                return this._DeviceCommInstance.Start().IsCorrect;
            else
                return false;
        }
        #endregion


        #region IDevice Member

        CommSettings IDevice.CommSettings
        {
            get { return this._CommSettings; }
            set { this._CommSettings = value; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        int IDevice.DeviceAddress
        {
            get { return this._DeviceAddress; }
        }

        Selbera.Comm.Devices.BaseDevice IDevice.DeviceCommInstance
        {
            get { return this._DeviceCommInstance; }
        }

        string ISolutionDevice.DeviceID
        {
            get { return this._DeviceID; }
        }

        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("CF21");
        public virtual DeviceInfoBase DeviceInfo
        {
            get { return _DeviceInfo; }
            set { this._DeviceInfo = value; }
        }

        bool IDevice.Enabled
        {
            get
            {
                // Requires Open, since it reads and writes the driver directly.
                return _DeviceCommInstance.Enabled;
            }
            set
            {
                _DeviceCommInstance.Enabled = value;
            }
        }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            // Builds a new collection on every read, so anything added to it is not kept; together
            // with HasError returning false, no device errors are reported.
            get { return new DeviceErrorMessageCollection(1); }
        }

        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        ISolutionDevice _HostDevice;
        ISolutionDevice ISolutionDevice.HostDevice
        {
            get { return _HostDevice; }
            set { _HostDevice = value; }
        }

        private bool _IsASyncReceived = false;
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        private bool _IsHandlingAsyncMessage = false;
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        List<ISolutionDevice> _ISubDevices;
        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get { return _ISubDevices; }
            set { _ISubDevices = value; }
        }

        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        public bool Online
        {
            // Requires Open, since it reads the driver's Connected flag directly.
            get { return this._DeviceCommInstance.Connected; }
        }

        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>
        {
             CommunicationMode.SerialPort, CommunicationMode.Network 
        };
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return this._commModes; }
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
        }
        #endregion

        private CommSettings _CommSettings;
        /// <summary>
        /// Returned by DeviceAddress; SupportDeviceAddress is false and SetDeviceAddress ignores
        /// its argument, so the value stays 125.
        /// </summary>
        private int _DeviceAddress = 125;

        /// <summary>
        /// Only stored and returned through SyncReceiveInterval; nothing in this class reads it.
        /// </summary>
        int _SyncReceiveInterval = 300;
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

        #region IDevice Member
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            return true;
        }

        void IDevice.Close()
        {
            // Requires Open; unlike Dispose it has no null check.
            this._DeviceCommInstance.Close();
        }

        /// <summary>
        /// Disposes the driver's underlying comm instance.
        /// </summary>
        void IDisposable.Dispose()
        {
            // The null-conditional chain makes Dispose before Open do nothing; it disposes the
            // driver's CommInstance without calling Close.
            this._DeviceCommInstance?.CommInstance?.Dispose();
        }

        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                // The device code is the serial number read from the driver.
                return this._DeviceCommInstance.GetSN();
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return "CF21";
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                return string.Empty;
            }
        }

        void ISolutionDevice.InitializeCommunication(Communications.CommunicationConfiguration config)
        {
            // Only serial and network modes are handled; any other mode leaves CommSettings
            // unchanged.
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    // A configuration from the caller replaces the one loaded for _DeviceID; null
                    // keeps the loaded one.
                    this._SerialPortConfig = config.SerialPortConfig;
                }

                // The port name comes from the call and the line parameters from
                // _SerialPortConfig.
                ISolutionDeviceInterface.CommSettings = new Selbera.Comm.Core.SerialPortCommSettings(config.SerialPort,
                this._SerialPortConfig.Baudrate, this._SerialPortConfig.DataBits, this._SerialPortConfig.StopBits, this._SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw FormatException on malformed address or port
                // text, and nothing here catches it.
                SocketCommSettings settings = new Selbera.Comm.Core.SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                settings.MaxConnectRetryCount = 4;
                ISolutionDeviceInterface.CommSettings = settings;
            }
        }

        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return true;
        }

        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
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

        void IDevice.OnBeforeClose()
        {

        }

        bool IDevice.Open()
        {
            // This check sits outside the try, so missing settings reach the caller as
            // MissingCommSettingException instead of a false result.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                SerialPortCommSettings settings = ISolutionDeviceInterface.CommSettings as SerialPortCommSettings;
                // Non-serial settings, including the socket settings built by
                // InitializeCommunication, end here: the exception is caught by the outer handler,
                // logged, and Open returns false.
                if (settings == null)
                {
                    throw new MissingCommSettingException("please set communication parameter before connecting");
                }
                try
                {
                    // An already-connected driver is closed before the new one replaces it.
                    if (this._DeviceCommInstance != null && this._DeviceCommInstance.Connected)
                        this._DeviceCommInstance.Close();
                    // The driver is built from the port name only; baud rate and the other line
                    // parameters in the settings are not passed to it.
                    this._DeviceCommInstance = new Selbera.Comm.Devices.CF21.CF21Base(settings.PortName);
                    this._DeviceCommInstance.RetryCount = 2;
                    // The result is the driver's own Open result; any exception while replacing or
                    // opening is logged and turned into false.
                    return this._DeviceCommInstance.Open();
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        public void RegisterAsyncReceivedHandler()
        {
            // Setting the flag before subscribing lets the handler's guard accept the very first
            // event; this method requires Open because it goes through DeviceCommInstance.
            this._IsASyncReceived = true;

            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived
                += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        void CommInstance_DataReceived()
        {
            // Drops events while disabled, after unregistering, or while an earlier event is still
            // marked as being handled.
            if (ISolutionDeviceInterface.Enabled == false) return;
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
                // Cleared in finally so a throw during handling cannot leave later events blocked.
                _IsHandlingAsyncMessage = false;
            }
        }

        bool ISolutionDevice.Reset()
        {
            // Reset only stops control, without taking _lock.
            return _DeviceCommInstance.Stop().IsCorrect;
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {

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

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // Removes the handler from the current driver's comm instance, then clears the flag so
            // the guard rejects any later calls.
            this.ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            this._IsASyncReceived = false;
        }
        #endregion       

        /// <summary>
        /// Private backing event for OnInstrumentComm; the accessors only add and remove
        /// subscribers.
        /// </summary>
        event DeviceDataReceivedHandler _OnInstrumentComm;
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { this._OnInstrumentComm += value; }
            remove { this._OnInstrumentComm -= value; }
        }       
    }
}
