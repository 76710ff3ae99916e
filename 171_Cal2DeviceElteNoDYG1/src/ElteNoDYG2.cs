/*
 * Wraps a second gauge model behind the same device, barometer and measuring-capability
 * interfaces, built on the DYG2 comm class instead of DYG1. The flow is unchanged:
 * InitializeCommunication sets CommSettings, Open creates the comm object, and queries go through
 * it under one shared lock. Only the pressure reading and the existence check actually query the
 * instrument. Serial number, model, unit setting and range are answered locally with fixed values.
 * Serial defaults are loaded under their own key, while DeviceID, DeviceInfo and GetDeviceType use
 * the same strings as the DYG1 wrapper.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.Exceptions;
using System;
using System.Collections.Generic;
using Cal2.Device.Interfaces.Pressure;
using System.Threading;
using Cal2.Device.Interfaces;
using System.Collections.ObjectModel;
using Selbera.Domain.Mechanics;
using Selbera.Comm.Devices;
using System.Net;
using Cal2.Device.Base.ErrorMessage;
using Selbera.Comm.Core;
using Pressure = Cal2.MetrologyBase.Pressure;
using PressureRange = Cal2.MetrologyBase.PressureRange;

namespace Cal2.Device.ElteNoDYG1
{
    /// <summary>
    /// DYG2数字压力计
    /// </summary>
    public class ElteNoDYG2 : ISolutionDevice, IDigitalBarometer, IMeasuringCapability//无通道
    {
        /// <summary>
        /// Holds this object typed as ISolutionDevice, so CommSettings can be assigned in
        /// InitializeCommunication without a cast.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;

        /// <summary>
        /// Backing store for IDevice.CommSettings. Open throws while it is still null.
        /// </summary>
        private CommSettings _CommSettings;
        /// <summary>
        /// 构造函数
        /// </summary>
        public ElteNoDYG2()
        {
            this.ISolutionDeviceInterface = this;
            // Loads this model's default serial parameters, which InitializeCommunication uses
            // unless the configuration brings its own.
            this._SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("DYG2");
        }
        #region IDevice implement
        int IDevice.DeviceAddress
        {
            get { return 0; }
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
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Null until Open runs, so Online, Enabled, Close, IsExist and GetDeviceCode must only be
        /// used after Open.
        /// </summary>
        Selbera.Comm.Devices.BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }
        CommSettings IDevice.CommSettings
        {
            get
            {             
                return this._CommSettings;
            }
            set
            {
                this._CommSettings = value;
            }
        }
        /// <summary>
        /// 是否在线
        /// </summary>
        bool IDevice.Online
        {
            get
            {
                return ((IDevice)this).DeviceCommInstance.Connected;
            }
        }
        /// <summary>
        /// 是否使能
        /// </summary>
        bool IDevice.Enabled
        {
            get
            {
                return ((IDevice)this).DeviceCommInstance.Enabled;
            }
            set
            {
                ((IDevice)this).DeviceCommInstance.Enabled = value;
            }
        }
        /// <summary>
        /// 连接设备通信接口
        /// </summary>
        bool IDevice.Open()
        {
            if (((IDevice)this).CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // A still-connected previous instance is closed before a new one replaces it.
                if (_DeviceCommInstance != null && ((IDevice)this).DeviceCommInstance.Connected)
                    ((IDevice)this).DeviceCommInstance.Close();
                // A new comm object is built on every Open, so new settings apply only from the
                // next Open.
                _DeviceCommInstance = new Selbera.Comm.Devices.ElteNoDYG1.DYG2(((IDevice)this).CommSettings);
                ((IDevice)this).DeviceCommInstance.RetryCount = 2;
                // Returns the comm object's Open result. Exceptions are logged and turned into
                // false instead of propagating.
                return ((IDevice)this).DeviceCommInstance.Open();

            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }
        /// <summary>
        /// 关闭之前执行
        /// </summary>
        void IDevice.OnBeforeClose()
        {

        }
        /// <summary>
        /// 关闭设备
        /// </summary>
        void IDevice.Close()
        {
            ((IDevice)this).DeviceCommInstance.Close();
        }
        /// <summary>
        /// 是否执行异步接收处理程序，比如状态接收
        /// </summary>
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }
        /// <summary>
        /// 是否正在异步接收
        /// </summary>
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
        }
        void CommInstance_DataReceived()
        {

        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
        }
        #endregion
        #region IDisposable Members

        /// <summary>
        /// Frees unmanaged Resource.
        /// </summary>
        void IDisposable.Dispose()
        {
            // Disposes the inner CommInstance only if Open has created a comm object.
            if (_DeviceCommInstance != null)
                ((IDevice)this).DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion
        #region IMeasuringCapability Members
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(IPressureGauge); }
        }

        #endregion
        #region ISolutionDevice Members
        /// <summary>
        /// The same string the DYG1 wrapper returns.
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get { return "ElteNoDYG1"; }
        }
        List<ISolutionDevice> _ISubDevices;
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
        ISolutionDevice _HostDevice;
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
        /// 判断是否存在和连接正常
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            // Shares _lock with the other queries so requests to the comm object do not overlap.
            lock (_lock)
            {
                return ((IDevice)this).DeviceCommInstance.IsExist();
            }
        }

        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("ElteNoDYG1");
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
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                // A new collection on every read, so nothing added to it persists.
                return new DeviceErrorMessageCollection(1);
            }
        }

        string ISolutionDevice.GetDeviceCode()
        {
            //"被测设备自动获取编号"
            lock (_lock)
            {
                // Asks the comm object for GetSN, whereas IDigitalBarometer.GetSerialNumber below
                // returns an empty string without contacting the gauge.
                return ((IDevice)this).DeviceCommInstance.GetSN();
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            //"被测设备自动获取型号"
            lock (_lock)
            {
                return "ElteNo DYG1";
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            //"被测设备自动获取软件版本号"
            lock (_lock)
            {
                return String.Empty;
            }
        }

        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            //"是否成功"
            return true;
        }

        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            // The empty lock block only waits for any request in progress, then reports success.
            lock (_lock)
            {
            }
            return true;
        }

        /// <summary>
        /// 故障检测
        /// </summary>
        /// <returns>true：异常，false：正常</returns>
        bool ISolutionDevice.LostTrouble()
        {
            //"故障排除"
            return true;
        }

        bool ISolutionDevice.Reset()
        {
            //"被测设备复位"
            lock (_lock)
            {
            }
            return true;
        }
        DeviceDataReceivedHandler _OnInstrumentComm;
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

        /// <summary>
        /// Stored with a default of 300. The postback methods do not use it.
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
        void ISolutionDevice.StartPostbackData()
        {
        }
        void ISolutionDevice.StopDataRecieve()
        {
        }
        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        /// <summary>
        /// Exactly the two modes InitializeCommunication handles. Other modes leave CommSettings
        /// untouched.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() 
        { 
            CommunicationMode.SerialPort, 
            CommunicationMode.Network,
        };

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            // A SerialPortConfig supplied in config replaces the loaded defaults and is kept for
            // later calls. The port name always comes from config.
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }

                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort,
                    _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and Int32.Parse throw on malformed or null text, so a bad
                // address or port fails here rather than at Open.
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress),
                    Int32.Parse(config.Port), true, 2500);
            }
        }
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// Overwritten by the constructor, because field initializers run before the constructor
        /// body.
        /// </summary>
        SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // True only for IAneroidBarometerCalibrationBox.
            if (type == typeof(IAneroidBarometerCalibrationBox))
                return true;
            return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion
        #region IDigitalBarometer Members

        bool IDigitalBarometer.IsExist()
        {
            lock (_lock)
            {
                return ((IDevice)this).DeviceCommInstance.IsExist();
            }
        }

        bool IDigitalBarometer.SetScreenDisplay()
        {
            lock (_lock)
            {
            }
            return true;
        }

        string IDigitalBarometer.GetSerialNumber()
        {
            //"获取序列号"
            lock (_lock)
            {
                // Returns an empty string without contacting the gauge.
                return "";
            }
        }

        string IDigitalBarometer.GetModel()
        {
            //"获取型号"
            lock (_lock)
            {
                // The model is the constant "DYG2" rather than a value read from the gauge.
                return "DYG2";
            }
        }

        bool IDigitalBarometer.SetBarometerUnit(string unit)
        {
            // Any unit string, including null, reports success, since nothing is parsed or sent.
            lock (_lock)
            {
                //此数字表无压力单位直接返回true
                return true;
            }
        }

        /// <summary>
        /// 获取压力
        /// </summary>
        Pressure IDigitalBarometer.GetBarometerPressure()
        {
            lock (_lock)
            {
                // Converts the library reading by copying the value and the unit's Display text.
                // An empty reading maps to Pressure.Empty instead of zero.
                Selbera.Domain.Mechanics.Pressure pre = _DeviceCommInstance.GetBarometerPressure();
                if (!pre.IsEmpty())
                {
                    return new Pressure(pre.Value, pre.Unit.Display);
                }
                else
                {
                    return Pressure.Empty;
                }
            }
        }

        PressureRange IDigitalBarometer.GetBarometerRange()
        {
            lock (_lock)
            {
                // The range is always PressureRange.Empty. Callers needing limits must obtain them
                // elsewhere.
                return PressureRange.Empty;
            }
        }

        #endregion
        /// <summary>
        /// The single lock object shared by every member that talks to the gauge.
        /// </summary>
        private object _lock = new object();
        /// <summary>
        /// Assigned only by Open and typed as the concrete DYG2 class so GetBarometerPressure is
        /// reachable. DeviceCommInstance exposes the same object as BaseDevice.
        /// </summary>
        private Selbera.Comm.Devices.ElteNoDYG1.DYG2 _DeviceCommInstance = null;
        private bool _IsASyncReceived;
        private bool _IsHandlingAsyncMessage;

        private Thread SyncDataUploadThread;
    }
}
