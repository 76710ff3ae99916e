/*
 * Adapts a Cyrivik temperature controller to the Cal2 device, controller, gauge and reference
 * interfaces, all implemented explicitly, so callers reach the members only through those
 * interfaces. InitializeCommunication turns a CommunicationConfiguration into serial or socket
 * CommSettings. Open then builds a communication object of the subclass's DeviceCommInstanceType
 * from those settings. The calls that talk to the device forward to that object and turn failed
 * responses into empty values, null or false. The required order is communication settings, then
 * Open, then device calls, since _DeviceCommInstance stays null until Open. Many capability
 * queries and setters return fixed values without contacting the device.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;

using System.Net;
using System.Collections.ObjectModel;

using Selbera;
using Selbera.Comm;
using Selbera.Comm.Core;
using Selbera.Comm.Data;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.Cyrivik;
using Selbera.Domain;
using Selbera.Domain.Thermology;


using Cal2.Exceptions;
using Cal2.Device.Interfaces;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.DomainModel.TestConfiguration;

using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Humiditys;

using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using Unit = Selbera.Domain.Unit;
using ControllingTemperatureState = Cal2.MetrologyBase.Temperatures.ControllingTemperatureState;
using TemperatureControllerProcessValue = Cal2.MetrologyBase.Temperatures.TemperatureControllerProcessValue;

namespace Cal2.Device.CyrivikTemperatureController.Base
{
    /// <summary>
    /// This base class maps the common device interfaces onto an CyrivikDeviceBase communication
    /// object that a subclass picks through DeviceCommInstanceType. The members that touch the
    /// device take _lock, so commands from different callers do not interleave on the link.
    /// </summary>
    public abstract class CyrivikTemperatureControllerBase : ISolutionDevice, IDevice, IDisposable, ITemperatureController, ITemperatureGauge, IMeasuringCapability, ITemperatureReference
    {
        // Instant of ISolutionDevice Interface
        private ISolutionDevice ISolutionDeviceInterface;

        // Implementation of ISolutionDevice
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;
        private DeviceInfoBase _DeviceInfo;
        private DeviceDataReceivedHandler _OnInstrumentComm;

        // Communication
        private Thread SyncDataUploadThread;
        /// <summary>
        /// Default line settings, replaced only when a serial-mode InitializeCommunication supplies
        /// a non-null SerialPortConfig; its baud rate, data bits, stop bits and parity feed the
        /// SerialPortCommSettings built there.
        /// </summary>
        protected SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        /// <summary>
        /// Stays null until IDevice.Open creates it. IsExist, GetDeviceCode, Online, Enabled and
        /// the temperature reads dereference it without a null check, so calling them before Open
        /// throws NullReferenceException.
        /// </summary>
        private CyrivikDeviceBase _DeviceCommInstance = null;
        /// <summary>
        /// Get Curernt Device
        /// </summary>
        protected CyrivikDeviceBase DeviceCommInstance { get { return _DeviceCommInstance; } }


        /// <summary>
        /// Open, Close, Online, Enabled and the async handler registration do not take this lock;
        /// only the query and setpoint members do.
        /// </summary>
        private object _lock = new object();
        /// <summary>
        /// Backing store for IDevice.CommSettings, which is also what
        /// ISolutionDeviceInterface.CommSettings reads and writes in InitializeCommunication and
        /// Open.
        /// </summary>
        private CommSettings _CommSettings;

        /// <summary>
        /// The abstract CurrentDeviceID is called from this base constructor, so the subclass
        /// override runs before the subclass constructor body and must not rely on fields that body
        /// sets.
        /// </summary>
        public CyrivikTemperatureControllerBase()
        {
            // Holding this as an ISolutionDevice lets the class call its own explicitly
            // implemented members, such as CommSettings and Enabled, which are not reachable
            // through this directly.
            ISolutionDeviceInterface = this;
            _DeviceInfo = new DeviceInfoBase(CurrentDeviceID);
        }

        #region -- ISolutionDevice
        List<ISolutionDevice> ISolutionDevice.ISubDevices { get { return _ISubDevices; } set { _ISubDevices = value; } }
        ISolutionDevice ISolutionDevice.HostDevice { get { return _HostDevice; } set { _HostDevice = value; } }
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }
        string ISolutionDevice.DeviceID { get { return CurrentDeviceID; } }
        DeviceInfoBase ISolutionDevice.DeviceInfo { get { return _DeviceInfo; } set { _DeviceInfo = value; } }
        bool ISolutionDevice.HasError { get { return false; } }
        /// <summary>
        /// A new collection is built on every read, so anything a caller adds to the returned list
        /// is not seen on the next read.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList { get { return new DeviceErrorMessageCollection(1); } }
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetSN();
            }
        }
        /// <summary>
        /// Reads model only after GetDeviceInfo reports a correct response; a failed query yields
        /// string.Empty rather than whatever model already holds.
        /// </summary>
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                iResponse response = _DeviceCommInstance.GetDeviceInfo();
                if (response.IsCorrect)
                {
                    return _DeviceCommInstance.model;
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Issues its own GetDeviceInfo query instead of reusing one from GetDeviceType, so asking
        /// for both type and version costs two device round trips.
        /// </summary>
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                iResponse response = _DeviceCommInstance.GetDeviceInfo();
                if (response.IsCorrect)
                {
                    return _DeviceCommInstance.softversion;
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// These setup hooks report success without sending anything to the device.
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
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }

        private int _SyncReceiveInterval = 300;
        int ISolutionDevice.SyncReceiveInterval { get { return _SyncReceiveInterval; } set { _SyncReceiveInterval = value; } }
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
        bool ISolutionDevice.IsVirtualed { get { return false; } }

        /// <summary>
        /// Communication Definitions.
        /// </summary>
        protected ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode> { 
        CommunicationMode.SerialPort,CommunicationMode.Network};
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }
        protected CommunicationMode _DefaultCommMode = CommunicationMode.SerialPort;
        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get {return _DefaultCommMode; }
        }

        // Device address
        private int _DeviceAddress = 255;
        /// <summary>
        /// The settings built here take effect only at the next Open, because the communication
        /// object is created there from CommSettings.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
                // The device address is updated only in serial mode; a network configuration keeps
                // the previous value, 255 by default.
                _DeviceAddress = config.DeviceAddress;
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw FormatException on malformed address or port
                // text, and that exception propagates to the caller.
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 10000);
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

        #region -- IDevice Interface
        /// <summary>
        /// Reports the address from the last serial InitializeCommunication, even though
        /// SupportDeviceAddress is false and SetDeviceAddress ignores its argument.
        /// </summary>
        int IDevice.DeviceAddress { get { return _DeviceAddress; } }
        bool IDevice.SupportDeviceAddress { get { return false; } }
        void IDevice.SetDeviceAddress(int deviceAddress)
        {

        }
        bool IDevice.SupportConfigUsbLocation { get { return false; } }
        protected abstract string CurrentDeviceID { get; }
        /// <summary>
        /// Open passes a single CommSettings argument to Activator.CreateInstance, so this type
        /// needs a public constructor taking CommSettings and must derive from CyrivikDeviceBase.
        /// </summary>
        protected abstract Type DeviceCommInstanceType { get; }
        BaseDevice IDevice.DeviceCommInstance { get { return _DeviceCommInstance; } }

        CommSettings IDevice.CommSettings { get { return _CommSettings; } set { _CommSettings = value; } }
        /// <summary>
        /// Reflects the Connected flag of the current communication object, so it becomes false
        /// after Close.
        /// </summary>
        bool IDevice.Online { get { return _DeviceCommInstance.Connected; } }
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
        bool IDevice.Open()
        {
            // The check runs before anything is closed, so a missing setting throws
            // MissingCommSettingException and leaves any existing connection open.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                if (_DeviceCommInstance != null)
                {
                    if (_DeviceCommInstance.Connected) _DeviceCommInstance.Close();
                }
                // Each Open builds a fresh communication object of the subclass's
                // DeviceCommInstanceType from the current CommSettings. Any earlier connected
                // instance is closed first, so reopening after changing settings takes effect. If
                // the type cannot be cast to CyrivikDeviceBase, the null reference fails on the
                // next line and the catch returns false.
                _DeviceCommInstance = Activator.CreateInstance(DeviceCommInstanceType, new object[] { ISolutionDeviceInterface.CommSettings }) as CyrivikDeviceBase;
                // Set on every new instance, because the object created above does not carry over
                // settings from the previous one.
                _DeviceCommInstance.RetryCount = 2;
                // Exceptions from construction, which Activator wraps in
                // TargetInvocationException, or from opening are logged and turned into false
                // instead of being thrown.
                return _DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }
        void IDevice.OnBeforeClose()
        {

        }
        /// <summary>
        /// The instance is closed but kept, so Dispose can still reach it and a later Open closes
        /// it again only if it still reports Connected.
        /// </summary>
        void IDevice.Close()
        {
            if (_DeviceCommInstance != null)
                _DeviceCommInstance.Close();
        }
        
        private bool _IsASyncReceived;
        bool IDevice.IsASyncReceived { get { return _IsASyncReceived; } }

        private bool _IsHandlingAsyncMessage;
        bool IDevice.IsHandlingAsyncMessage { get { return _IsHandlingAsyncMessage; } }
        /// <summary>
        /// The flag is set before subscribing, so an event raised during subscription already
        /// passes the IsASyncReceived guard. Each call adds one more subscription, and Open must
        /// have run because CommInstance is reached through the communication object.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        /// <summary>
        /// Events are dropped while the device is disabled, while no handler is registered, or
        /// while a previous event is still being handled on another thread.
        /// </summary>
        void CommInstance_DataReceived()
        {
            if (!ISolutionDeviceInterface.Enabled)
            {
                return;
            }
            if (!ISolutionDeviceInterface.IsASyncReceived)
            {
                return;
            }
            if (ISolutionDeviceInterface.IsHandlingAsyncMessage)
            {
                return;
            }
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
                // Clearing the flag in finally ensures an exception does not leave every later
                // event ignored.
                _IsHandlingAsyncMessage = false;
            }
        }
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // A new delegate for the same method and target compares equal to the one added, so
            // this removes a single earlier subscription.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived = false;
        }
        #endregion

        #region IDisposal Members
        /// <summary>
        /// Only the underlying communication object is disposed, and nothing is done if Open has
        /// not created it.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (_DeviceCommInstance != null)
                _DeviceCommInstance.CommInstance.Dispose();
        }
        #endregion

        #region -- ITemperatureController
        /// <summary>
        /// Never assigned in this class, so the controller and the gauge both report
        /// TemperatureRange.Empty.
        /// </summary>
        private TemperatureRange _RatedControlRange = TemperatureRange.Empty;        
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
            get { return false; }
        }

        bool ITemperatureController.SupportReadControlStatus
        {
            get { return false; }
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
            get { return 2; }
        }

        int ITemperatureController.DefaultDisplayDecimals
        {
            get { return 2; }
        }

        bool ITemperatureController.SetDisplayDecimals(int decimals)
        {
            return true;
        }

        /// <summary>
        /// The lock is held here and the work goes to the virtual SetTarget, so a subclass override
        /// runs under the same lock without taking it again.
        /// </summary>
        bool ITemperatureController.SetTargetTemperature(Temperature t)
        {
            lock (_lock)
            { 
                return SetTarget(t);
            }
        }

        /// <summary>
        /// Set Target Temperature
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        protected virtual bool SetTarget(Temperature t)
        {
            // A log-on must succeed before the setpoint is sent; if it fails, no setpoint command
            // goes out and the method returns false.
            iResponse response = _DeviceCommInstance.SetLogOn();
            if (!response.IsCorrect)
                return false;
            // The Cal2 temperature is rebuilt as a Selbera Temperature with the same value and
            // unit, so no unit conversion happens here.
            iResponse temResponse = _DeviceCommInstance.SetTargetTemperature(new Selbera.Domain.Thermology.Temperature(t.Value, t.Unit));
            if (temResponse.IsCorrect)
            {

                return true;
            }
            else
            {

                return false;
            }
        }
        private string MemoryStr = string.Empty;
     
        /// <summary>
        /// ControlState is always ControllingMedium and IsStable always false, because the
        /// controller status is not read (SupportReadControlStatus is false). A failed read returns
        /// null, not Temperature.Empty, so callers must check for null.
        /// </summary>
        TemperatureControllerProcessValue ITemperatureController.GetProcessTemperature()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Thermology.Temperature> m = _DeviceCommInstance.GetCurrentTemperature();
                if (m.IsCorrect)
                {
                    TemperatureControllerProcessValue t = new TemperatureControllerProcessValue();
                    t.MeasureTemperature = new Temperature(m.Result.Value, m.Result.Unit);
                    t.ControlState = ControllingTemperatureState.ControllingMedium;
                    t.IsStable = false;
                    return t;
                }
           
                return null;
            }
        }

        /// <summary>
        /// Sends the same GetCurrentTemperature query as GetProcessTemperature, so both return the
        /// same reading, or Temperature.Empty on failure.
        /// </summary>
        Temperature ITemperatureController.GetCurrentSetTemperature()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Thermology.Temperature> m = _DeviceCommInstance.GetCurrentTemperature();
                if (m.IsCorrect)
                    return new Temperature(m.Result.Value, m.Result.Unit);
                return Temperature.Empty;
            }
        }

        bool ITemperatureController.IsSupplyControlMode(ControllingTemperatureState state)
        {
            return true;
        }

        /// <summary>
        /// Monitor locks are reentrant, so the nested lock taken by SetTargetTemperature on this
        /// thread does not deadlock. Trace: log on, set 35 °C, then SetLogOff; if the log-on or the
        /// setpoint fails, no log-off is sent and false is returned.
        /// </summary>
        bool ITemperatureController.SetMeasureMode()
        {
            lock (_lock)
            {
                if ((this as ITemperatureController).SetTargetTemperature(new Temperature(35, TemperatureUnit.C)))
                {

                    iResponse temResponse = _DeviceCommInstance.SetLogOff();
                    return temResponse.IsCorrect;
                }
                else
                {
                    return false;
                }
            }
        }

        #endregion
        #region -- ITemperatureGauge
        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return false; }
        }
        /// <summary>
        /// Returns the controller's rated range, which is TemperatureRange.Empty because nothing in
        /// this class assigns it.
        /// </summary>
        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            return (this as ITemperatureController).RatedControlRange;
        }
        Temperature ITemperatureGauge.GetTemperature()
        {
            lock (_lock)
            {
                // Like the controller members, this read takes _lock.
                iResponse<Selbera.Domain.Thermology.Temperature> temResponse = _DeviceCommInstance. GetCurrentTemperature();
                if (temResponse.IsCorrect)
                    return new Temperature(temResponse.Result.Value, temResponse.Result.Unit);
                else
                    return Temperature.Empty;
            }
        }
        /// <summary>
        /// Reports success without contacting the device, so readings keep whatever unit the device
        /// returns.
        /// </summary>
        bool ITemperatureGauge.SetTemperatureUnit(Unit unit)
        {
            return true;
        }
        #endregion
        #region -- IMeasuringCapability
        /// <summary>
        /// Reports ITemperatureField as the interface that describes this device's display range.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(ITemperatureField); }
        }
        #endregion
    }
}
