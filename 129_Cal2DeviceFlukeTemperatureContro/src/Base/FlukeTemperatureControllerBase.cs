/*
 * Adapts a Fluke temperature-controller driver from the Selbera comm library to the Cal2 device
 * interfaces, so the unit can act as a solution device, a controller and a temperature gauge.
 * Subclasses supply the device ID and the concrete driver type, and the constructor loads the
 * serial settings and device info stored under that ID. InitializeCommunication must run first to
 * build CommSettings, then Open creates and opens a fresh driver, and only after that can the
 * query and setpoint members forward to it. Driver calls are serialized on a shared lock, and
 * temperatures are converted between the Selbera and Cal2 types. Many interface members return
 * fixed answers instead of talking to the device.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading;
using Cal2.Device.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Exceptions;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.FlukeTemperatureController.Base;
using Selbera.Comm.Devices.FlukeTemperatureController.Interface;
using Selbera.Domain;
using Selbera.Comm.Data.Common;
using Cal2.MetrologyBase;
using CommControllerBase = Selbera.Comm.Devices.FlukeTemperatureController.Base.FlukeTemperatureControllerBase;
using ControllingTemperatureState = Cal2.MetrologyBase.Temperatures.ControllingTemperatureState;
using TemperatureControllerProcessValue = Cal2.MetrologyBase.Temperatures.TemperatureControllerProcessValue;

namespace Cal2.Device.FlukeTemperatureController.Base
{
    /// <summary>
    /// Every interface member is implemented explicitly, so callers reach them only through an
    /// interface reference, never through the class type itself.
    /// </summary>
    public abstract class FlukeTemperatureControllerBase : ISolutionDevice, IDevice, IDisposable, ITemperatureController, ITemperatureGauge, IMeasuringCapability
    {
        /// <summary>
        /// Holds this object typed as the interface, so code inside the class can call the
        /// explicitly implemented members such as CommSettings, Enabled and DeviceCommInstance.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;

        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;

        /// <summary>
        /// The field initializer runs before the constructor body, which then replaces this default
        /// with the configuration loaded for the device ID.
        /// </summary>
        private Communications.SerialPortConfig _SerialPortConfig = new Communications.SerialPortConfig();

        /// <summary>
        /// CurrentDeviceID is abstract and read here, so the subclass override runs before the
        /// subclass constructor body; it must not depend on fields that constructor sets.
        /// </summary>
        public FlukeTemperatureControllerBase()
        {
            ISolutionDeviceInterface = this;
            _SerialPortConfig = Communications.SerialPortConfig.LoadSerialPortConfig(CurrentDeviceID);
            _DeviceInfo = new DeviceInfoBase(CurrentDeviceID);
        }

        #region IDeviceBase Members

        /// <summary>
        /// Stays null until Open succeeds. Members that dereference it, such as IsExist,
        /// GetDeviceCode, Close and Dispose, therefore need Open to have been called first.
        /// </summary>
        private CommControllerBase _DeviceCommInstance = null;
        /// <summary>
        /// 获取设备的驱动器实例
        /// </summary>
        protected CommControllerBase DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }
        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get
            {
                return _ISubDevices;
            }
            set
            {
                _ISubDevices = value;
            }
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
        /// Forwards the presence check to the driver while holding the shared lock.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        string ISolutionDevice.DeviceID
        {
            get { return CurrentDeviceID; }
        }

        private DeviceInfoBase _DeviceInfo;
        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get { return _DeviceInfo; }
            set { _DeviceInfo = value; }
        }

        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        /// <summary>
        /// A new collection is built on every call, so anything a caller adds to the returned list
        /// is not kept for the next read.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get { return new DeviceErrorMessageCollection(1); }
        }

        /// <summary>
        /// 获取设备代码(序列号)
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetSN();
            }
        }

        /// <summary>
        /// 获取设备类型
        /// </summary>
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                // A failed type query yields an empty string instead of throwing; GetDeviceVersion
                // below follows the same rule.
                iResponse<string> response = _DeviceCommInstance.GetDevType();
                if (response.IsCorrect)
                {
                    return response.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取设备版本描述信息
        /// </summary>
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                iResponse<string> response = _DeviceCommInstance.GetVersion();
                if (response.IsCorrect)
                {
                    return response.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Initialization, LostTrouble and Reset report success without sending anything to the
        /// device.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return true;
        }

        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            // non-lock implement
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

        private event DeviceDataReceivedHandler _OnInstrumentComm;
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add
            {
                _OnInstrumentComm += value;
            }
            remove
            {
                _OnInstrumentComm -= value;
            }
        }

        private Thread SyncDataUploadThread;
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

        /// <summary>
        /// Serial port and network are the two modes that InitializeCommunication handles; any
        /// other mode leaves CommSettings unchanged.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>
        {CommunicationMode.SerialPort, CommunicationMode.Network};
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }
        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        private CommSettings _CommSettings;

        /// <summary>
        /// Builds the CommSettings that Open later uses to construct the driver, so it must be
        /// called before Open.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
          if (config.CommunicationMode == CommunicationMode.SerialPort)
          {
            // A null SerialPortConfig in the argument keeps the settings loaded by the
            // constructor; a non-null one replaces them for this and later calls.
            if (config.SerialPortConfig != null)
            {
              _SerialPortConfig = config.SerialPortConfig;
            }
            ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort,
                _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits,
                _SerialPortConfig.Parity);
            // The device address is taken from the configuration only in serial mode; in network
            // mode it keeps its previous value.
            _DeviceAddress = config.DeviceAddress;
          }
          else if (config.CommunicationMode == CommunicationMode.Network)
          {
            // IPAddress.Parse and int.Parse throw on malformed address or port strings, and
            // nothing here catches that, so the exception reaches the caller.
            ISolutionDeviceInterface.CommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true,
              10000);
          }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            // non-lock implement
            return true;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
          // non-lock implement
          return true;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
          // non-lock implement
          return false;
        }

        #endregion

        #region IDevice Members

        /// <summary>
        /// Starts at 255 and changes only through serial-mode InitializeCommunication, because
        /// SetDeviceAddress does nothing and SupportDeviceAddress reports false.
        /// </summary>
        private int _DeviceAddress = 255;
        int IDevice.DeviceAddress
        {
            get { return _DeviceAddress; }
        }

        protected abstract string CurrentDeviceID
        {
            get;
        }

        /// <summary>
        /// The type must derive from the Selbera controller base and have a constructor taking one
        /// CommSettings; Open builds the driver through reflection from it.
        /// </summary>
        protected abstract Type DeviceCommInstanceType
        {
            get;
        }

        bool IDevice.SupportDeviceAddress
        {
            get
            {
                return false;
            }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            // non-lock implement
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
        /// Throws MissingCommSettingException outside the try block when no settings exist. Every
        /// later failure is logged and turned into a false result.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }

            try
            {
                // A connected previous driver is closed before it is replaced, so two instances
                // never hold the port at once.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();


                // If the created object is not a CommControllerBase, the as-cast gives null and
                // the next line throws. That exception is caught, logged and reported as false, as
                // is a missing matching constructor.
                _DeviceCommInstance = Activator.CreateInstance(DeviceCommInstanceType,
                        new object[] {ISolutionDeviceInterface.CommSettings}) as CommControllerBase;
              
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception ex1)
            {
                Cal2Logger.Instance.Exception(ex1);
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        {
           // non-lock implement
        }

        /// <summary>
        /// The driver is closed but kept in the field; a later Open builds a new instance anyway.
        /// </summary>
        void IDevice.Close()
        {
            _DeviceCommInstance.Close();
        }

        private bool _IsASyncReceived = false;
        private bool _IsHandlingAsyncMessage = false;

        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        /// <summary>
        /// Goes through the driver's CommInstance, so it needs Open to have created the driver. It
        /// also sets the flag that the handler checks before doing anything.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }

        private void CommInstance_DataReceived()
        {
            // The handler returns at once unless the device is enabled, async receiving is
            // registered and no message is already being handled.
            if (!(ISolutionDeviceInterface).Enabled)
                return;
            if (!(ISolutionDeviceInterface).IsASyncReceived)
                return;
            if ((ISolutionDeviceInterface).IsHandlingAsyncMessage)
                return;
            try
            {
                _IsHandlingAsyncMessage = true;
            }
            catch (Exception ex1)
            {
                Cal2Logger.Instance.Exception(ex1);
                return;
            }
            finally
            {
                _IsHandlingAsyncMessage = false;
            }
        }

        /// <summary>
        /// The handler is detached before the flag is cleared.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }

        /// <summary>
        /// Disposes only the driver's communication instance and needs Open to have run first.
        /// </summary>
        void IDisposable.Dispose()
        {
            _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion

        #region  ITemperatureController

        /// <summary>
        /// The field is private and never assigned in this class, so RatedControlRange, and
        /// GetTemperatureRange which reads it, return null.
        /// </summary>
        private TemperatureRange _RatedControlRange = null;
        TemperatureRange ITemperatureController.RatedControlRange
        {
            get { return _RatedControlRange; }
        }

        TemperatureRange ITemperatureController.SetPointRange
        {
            get
            {
                return TemperatureRange.Empty;
            }
        }

        /// <summary>
        /// Serializes the query and setpoint calls made on the driver from different threads.
        /// </summary>
        private object _lock = new object();

        string MemoryStr = string.Empty;

        bool ITemperatureController.SupportSetControlRate
        {
            // Checked against the driver type rather than an instance, so the answer is available
            // before Open has created the driver.
            get { return typeof(IFlukeTemperatureControllerScanRate).IsAssignableFrom(DeviceCommInstanceType); }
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
        /// Converts the Cal2 temperature to the Selbera type, keeping the value and unit unchanged.
        /// </summary>
        bool ITemperatureController.SetTargetTemperature(Temperature t)
        {
            lock (_lock)
            {
                iResponse response = _DeviceCommInstance.SetTargetTemperature(new Selbera.Domain.Thermology.Temperature(t.Value, t.Unit));
                if (response.IsCorrect)
                {
                    // When the driver supports the scan-rate interface, the method's result
                    // becomes the result of turning scanning off. For example, a setpoint the
                    // device accepted still returns false if that second command fails.
                    if (_DeviceCommInstance is IFlukeTemperatureControllerScanRate)//关闭自动扫描
                    {
                        return (_DeviceCommInstance as IFlukeTemperatureControllerScanRate).SetScanFunction(false).IsCorrect;
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns null when the read fails. On success the control state is always InTolerance and
        /// IsStable is always false, whatever the device is doing, so callers cannot judge
        /// stability from this value.
        /// </summary>
        TemperatureControllerProcessValue ITemperatureController.GetProcessTemperature()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Thermology.Temperature> response = _DeviceCommInstance.GetCurrentTemperature();
                if (response.IsCorrect)
                {
                    var tcRet = new TemperatureControllerProcessValue();
                    tcRet.MeasureTemperature = new Cal2.MetrologyBase.Temperatures.Temperature(response.Result.Value,response.Result.Unit);
                    tcRet.ControlState = ControllingTemperatureState.InTolerance;
                    tcRet.IsStable = false;
                    return tcRet;
                }
                return null;

            }
        }

        /// <summary>
        /// Unlike GetProcessTemperature, a failed read here returns Temperature.Empty rather than
        /// null.
        /// </summary>
        Temperature ITemperatureController.GetCurrentSetTemperature()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Thermology.Temperature> response = _DeviceCommInstance.GetCurrentSetTemperature();
                if (response.IsCorrect)
                {
                   return new Temperature(response.Result.Value,response.Result.Unit);
                    
                }
                return Temperature.Empty;

            }
        }

        bool ITemperatureController.IsSupplyControlMode(ControllingTemperatureState state)
        {
            return true;
        }

        /// <summary>
        /// Entering measure mode is done by sending the driver's Standby command; the method
        /// returns true only if that command succeeds.
        /// </summary>
        bool ITemperatureController.SetMeasureMode()
        {
            lock (_lock)
            {
                iResponse response = _DeviceCommInstance.Standby();
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        #region  ITemperature

        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return false; }
        }

        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            // Reads the range back through the controller interface, so it gives the same value as
            // RatedControlRange.
            return (ISolutionDeviceInterface as ITemperatureController).RatedControlRange;
        }

        Temperature ITemperatureGauge.GetTemperature()
        {
            // Like the ITemperatureController reads, this runs under _lock.
            lock (_lock)
            {
                iResponse<Selbera.Domain.Thermology.Temperature> tempResponse = _DeviceCommInstance.GetCurrentTemperature();
                if (tempResponse.IsCorrect)
                    return new Temperature(tempResponse.Result.Value, tempResponse.Result.Unit);
                // A failed read returns Temperature.Empty, matching GetCurrentSetTemperature.
                return Temperature.Empty;
            }
        }

        bool ITemperatureGauge.SetTemperatureUnit(Selbera.Domain.Unit unit)
        {
            // Passes the unit straight to the driver without taking the lock used by the other
            // driver calls.
            return _DeviceCommInstance.SetTemperatureUnit(unit).IsCorrect;
        }

        /// <summary>
        /// Tells callers which interface describes this device's display range.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(ITemperatureField); }
        }

        #endregion
    }
}
