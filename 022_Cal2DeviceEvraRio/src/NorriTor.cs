/*
 * Connects a CF610Bas driver to the Cal2 device interfaces, so one instrument can serve as a
 * temperature controller, gauge and temperature field. InitializeCommunication builds serial or
 * network CommSettings. Open then creates a new CF610Bas from those settings. Most reads and
 * writes after that go through that driver while holding the shared _lock. When
 * SystemTestDevice.IsTestMode is set, calls skip the driver: SetTargetTemperature stores a set
 * point and unit, and the temperature getters report that value back. Real readings arrive in
 * Celsius and are converted to the unit of the last accepted set point.
 */
#region 命名空间：引用
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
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
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.CF610;
using Selbera.Domain.Thermology;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using ControllingTemperatureState = Cal2.MetrologyBase.Temperatures.ControllingTemperatureState;
using TemperatureControllerProcessValue = Cal2.MetrologyBase.Temperatures.TemperatureControllerProcessValue;
#endregion

namespace Cal2.Device.EvraRio
{
    [ConfigurableDevice("6532")]
    public class NorriTor : ISolutionDevice, IDevice, IDisposable, ITemperatureController, ITemperatureField, ITemperatureReference, ITemperatureGauge
    {
        #region 字段
        /// <summary>
        /// Set to this in the constructor. Explicitly implemented members such as CommSettings,
        /// Enabled and DeviceCommInstance can only be reached through an interface reference, so
        /// the class calls them through this field.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;

        #region Solution设备
        /// <summary>
        /// The sub-device list and host device are only stored and returned by the ISolutionDevice
        /// properties; no other member of the class reads them.
        /// </summary>
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;
        #endregion

        #region ISolutionDevice
        /// <summary>
        /// Backing delegate for the explicitly implemented OnInstrumentComm event; the add and
        /// remove accessors combine and remove subscribers here.
        /// </summary>
        private DeviceDataReceivedHandler _OnInstrumentComm;
        #endregion

        #region IDevice
        Thread SyncDataUploadThread;
        /// <summary>
        /// Filled by InitializeCommunication through the interface property. Open throws
        /// MissingCommSettingException while this is still null.
        /// </summary>
        private CommSettings _CommSettings;
        /// <summary>
        /// Set by RegisterAsyncReceivedHandler and cleared by UnRegisiterAsyncReceivedHandler.
        /// CommInstance_DataReceived ignores incoming data while it is false.
        /// </summary>
        private bool _IsASyncReceived = false;
        /// <summary>
        /// Guard read by CommInstance_DataReceived, so a notification that arrives while one is
        /// being handled returns at once.
        /// </summary>
        private bool _IsHandlingAsyncMessage = false;

        /// <summary>
        /// 真正的设备驱动类
        /// </summary>
        protected CF610Bas _DeviceCommInstance = null;

        /// <summary>
        /// The constructor replaces this with the configuration loaded by name.
        /// InitializeCommunication replaces it again when its argument carries a serial
        /// configuration. Its baud rate, data bits, stop bits and parity build the serial
        /// CommSettings.
        /// </summary>
        protected SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        #endregion

        /// <summary>
        /// Shared by the query and command methods, so only one thread talks to the driver at a
        /// time.
        /// </summary>
        Object _lock = new object();

        /// <summary>
        /// Used only in test mode, to add an offset in [-0.5, 0.5) to the simulated reading.
        /// </summary>
        private System.Random ran = new System.Random();

        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("EvraRio");
        private int _SyncReceiveInterval = 300;

        /// <summary>
        /// The two modes listed here are the two that InitializeCommunication builds settings for.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode> { 
            CommunicationMode.Network, CommunicationMode.SerialPort };

        private string MemoryStr = string.Empty;
        #endregion

        #region 构造函数
        public NorriTor()
        {
            // Loads serial defaults, so a serial connection has line parameters even if the
            // configuration passed to InitializeCommunication has none.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("CF610");
            this.ISolutionDeviceInterface = this;
        }
        #endregion

        #region 属性
        #region ISolutionDevice 接口属性
        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get
            {
                return this._ISubDevices;
            }
            set
            {
                this._ISubDevices = value;
            }
        }

        ISolutionDevice ISolutionDevice.HostDevice
        {
            get
            {
                return this._HostDevice;
            }
            set
            {
                this._HostDevice = value;
            }
        }

        /// <summary>
        /// Test mode always reports the device as present. Otherwise Open must already have created
        /// _DeviceCommInstance.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode) return true;
                return _DeviceCommInstance.IsExist();
            }
        }

        string ISolutionDevice.DeviceID
        {
            get { return "EvraRio"; }
        }

        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get
            {
                return this._DeviceInfo;
            }
            set
            {
                _DeviceInfo = value;
            }
        }

        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            // A new collection is built on every read, so nothing added to the returned object is
            // kept.
            get { return new DeviceErrorMessageCollection(1); }
        }

        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                // Test mode returns an empty code. Otherwise the serial number is returned as the
                // driver gives it.
                if (SystemTestDevice.IsTestMode) return string.Empty;

                return _DeviceCommInstance.GetSN();
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode) return string.Empty;


                iResponse<string> response = _DeviceCommInstance.GetDevType();
                // A failed response yields an empty string instead of an exception;
                // GetDeviceVersion follows the same pattern.
                if (response.IsCorrect)
                {
                    return response.Result;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode) return string.Empty;


                iResponse<string> response = _DeviceCommInstance.GetVersion();
                if (response.IsCorrect)
                {
                    return response.Result;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        Boolean ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return true;
        }

        /// <summary>
        /// Locking maps to OpenCloseState.Close and unlocking to OpenCloseState.Open. With no
        /// driver, or a driver that is not connected, nothing is sent and true is returned.
        /// </summary>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                {
                    iResponse result = _DeviceCommInstance.SetKeyboardState(isLock ? OpenCloseState.Close : OpenCloseState.Open);
                    if (result.IsCorrect) return true;
                    else return false;
                }
                return true;
            }
        }

        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                return true;
            }
        }

        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add
            {
                this._OnInstrumentComm += value;
            }
            remove
            {
                this._OnInstrumentComm -= value;
            }
        }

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
        #endregion

        #region ISolutionNetworkDevice 接口属性
        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get
            {
                return this._commModes;
            }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }


        /// <summary>
        /// In test mode no settings are built. Any mode other than SerialPort or Network leaves
        /// CommSettings unchanged. Exceptions are logged, not rethrown, so a failed call leaves the
        /// previous CommSettings in place.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            try
            {
                if (SystemTestDevice.IsTestMode) return;

                if (config.CommunicationMode == CommunicationMode.SerialPort)
                {
                    if (config.SerialPortConfig != null)
                    {
                        // Replaced only when non-null, so the defaults loaded in the constructor
                        // stay in use otherwise.
                        this._SerialPortConfig = config.SerialPortConfig;
                    }
                    // Uses the port name from the configuration together with the line parameters
                    // of the current _SerialPortConfig.
                    ISolutionDeviceInterface.CommSettings = new Selbera.Comm.Core.SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
                }
                else if (config.CommunicationMode == CommunicationMode.Network)
                {
                    // IPAddress.Parse and int.Parse throw FormatException on malformed text; for
                    // example, Port "5000" becomes 5000, but "50a0" lands in the catch below.
                    ISolutionDeviceInterface.CommSettings = new Selbera.Comm.Core.SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 10000);
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// 是否属性某类设备.
        /// </summary>
        /// <param name="type">设备类型.</param>
        /// <returns>设备是否属性某类.</returns>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // Returns true for any type passed in.
            return true;
        }
        /// <summary>
        /// Returns false for any device ID.
        /// </summary>
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion

        #region IDevice 接口属性
        /// <summary>
        /// Starts at 255. SupportDeviceAddress reports false, yet SetDeviceAddress still stores
        /// whatever value it is given.
        /// </summary>
        int _DeviceAddress = 255;
        int IDevice.DeviceAddress { get { return this._DeviceAddress; } }

        bool IDevice.SupportDeviceAddress { get { return false; } }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            _DeviceAddress = deviceAddress;
        }

        /// <summary>
        /// 是否支持配置USB Location
        /// </summary>
        bool IDevice.SupportConfigUsbLocation
        {
            get { return true; }
        }

        /// <summary>
        /// 真正的设备驱动类
        /// </summary>
        BaseDevice IDevice.DeviceCommInstance
        {
            get
            {
                return _DeviceCommInstance;
            }
        }

        /// <summary>
        /// 通讯参数
        /// </summary>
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
        /// 网络状态（在线/离线）
        /// </summary>
        bool IDevice.Online
        {
            get
            {
                if (SystemTestDevice.IsTestMode) return true;
                // Without a driver created by Open, the device is reported offline instead of
                // throwing.
                if (_DeviceCommInstance == null) return false;
                else return _DeviceCommInstance.Connected;
            }
        }

        bool IDevice.Enabled
        {
            get
            {
                if (SystemTestDevice.IsTestMode) return true;
                // Both the getter and the setter outside test mode need an instance created by
                // Open. In test mode the setter does nothing.
                return _DeviceCommInstance.Enabled;
            }
            set
            {
                if (SystemTestDevice.IsTestMode) return;
                _DeviceCommInstance.Enabled = value;
            }
        }
        #endregion

        #region IDevice 接口方法
        /// <summary>
        /// Each real call builds a fresh driver from the current CommSettings, so settings changed
        /// through InitializeCommunication take effect on the next Open. The missing-settings
        /// exception is thrown before the try block and reaches the caller. Other failures are
        /// logged and return false.
        /// </summary>
        bool IDevice.Open()
        {
            if (SystemTestDevice.IsTestMode) return true;
            else
            {
                if (this.ISolutionDeviceInterface.CommSettings == null)
                {
                    throw new MissingCommSettingException("please set communication parameter before connecting");
                }
                try
                {
                    // A driver that is still connected is closed before the reference is replaced.
                    if (_DeviceCommInstance != null && _DeviceCommInstance.Connected) _DeviceCommInstance.Close();
                    _DeviceCommInstance = new CF610Bas(this.ISolutionDeviceInterface.CommSettings);
                    // The retry count is set on the driver before Open is called on it.
                    _DeviceCommInstance.RetryCount = 2;
                    return _DeviceCommInstance.Open();
                }
                catch (Exception e)
                {
                    Cal2Logger.Instance.Exception(e);
                    return false;
                }
            }
        }

        void IDevice.OnBeforeClose()
        {
        }

        void IDevice.Close()
        {
            if (SystemTestDevice.IsTestMode) return;
            // Outside test mode this needs a driver created by Open.
            _DeviceCommInstance.Close();
        }

        /// <summary>
        /// 是否支持异步数据
        /// </summary>
        bool IDevice.IsASyncReceived
        {
            get
            {
                return _IsASyncReceived;
            }
        }

        /// <summary>
        /// 是否在处理异步消息中
        /// </summary>
        bool IDevice.IsHandlingAsyncMessage
        {
            get
            {
                return _IsHandlingAsyncMessage;
            }
        }

        public bool IsStandaloneDevice
        {
            get { return false; }
        }
        /// <summary>
        /// The flag is set before subscribing. The handler is attached to the communication object
        /// of the driver created by Open, so Open must run first.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            this.ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        /// <summary>
        /// Returns early when the device is disabled, when async receiving has not been registered,
        /// or while an earlier notification is still being handled.
        /// </summary>
        private void CommInstance_DataReceived()
        {
            if (!this.ISolutionDeviceInterface.Enabled) return;
            if (!this.ISolutionDeviceInterface.IsASyncReceived) return;
            if (this.ISolutionDeviceInterface.IsHandlingAsyncMessage) return;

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

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // Removal works with a new delegate instance, because C# delegate removal matches on
            // target and method, not on object identity.
            this.ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived = false;
        }

        /// <summary>
        /// Disposes the driver's communication object directly rather than calling Close. In test
        /// mode nothing is disposed.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (SystemTestDevice.IsTestMode) return;
            _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion

        #region ITemperatureMeasure 请求的方法
        /// <summary>
        /// In test mode the set point gets a random offset and is rounded to 3 decimals: with a set
        /// point of 25 and NextDouble 0.7312, the result is 25 + 0.2312, which rounds to 25.231.
        /// Otherwise the Celsius reading is converted to temperatureUnit, and null is returned if
        /// the driver reports an error.
        /// </summary>
        Temperature ITemperatureGauge.GetTemperature()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode) return new Temperature(Math.Round(temperatureValue+ (ran.NextDouble() - 0.5), 3), temperatureUnit);
                iResponse<double> response = _DeviceCommInstance.GetControllerDataStatus_CurrentTemperature();
                if (response.IsCorrect) return new Temperature(response.Result, TemperatureUnit.C).ToUnit(temperatureUnit);
                return null;
            }
        }

        public TemperatureRange GetTemperatureRange()
        {
            return TemperatureRange.Empty;
        }

        public bool SetTemperatureUnit(Selbera.Domain.Unit unit)
        {
            if (SystemTestDevice.IsTestMode) return true;
            return true;
        }
        #endregion

        #region 矩阵相关接口/Orientation Interface

        #region ITemperatureController
        /// <summary>
        /// Returns the fixed -80 to 80 °C range from _RatedControlRange, in Celsius whatever unit
        /// the last set point used.
        /// </summary>
        TemperatureRange ITemperatureController.RatedControlRange
        {
            get
            {
                return this._RatedControlRange;
            }
        }
        TemperatureRange ITemperatureController.SetPointRange
        {
            get
            {
                return TemperatureRange.Empty;
            }
        }

        bool ITemperatureController.SupportSetControlRate
        {
            get
            {
                return false;
            }
        }

        bool ITemperatureController.SupportReadControlStatus
        {
            get
            {
                return false;
            }
        }
        private TemperatureRange _RatedControlRange = new TemperatureRange(-80d, 80d, TemperatureUnit.C);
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

        /// <summary>
        /// Accepts any value and sends nothing to the device; the reported decimals stay at 2.
        /// </summary>
        bool ITemperatureController.SetDisplayDecimals(int decimals)
        {
            lock (_lock)
            {
                return true;
            }
        }

        /// <summary>
        /// Unit used for returned readings. It starts as Celsius and changes only in
        /// SetTargetTemperature: always in test mode, otherwise only after the device accepts the
        /// target.
        /// </summary>
        private Selbera.Domain.Unit temperatureUnit = TemperatureUnit.C;

        /// <summary>
        /// Simulated set point for test mode. It starts at 25 and only SetTargetTemperature in test
        /// mode changes it.
        /// </summary>
        private double temperatureValue = 25;
        /// <summary>
        /// In test mode the value and unit are stored without taking the lock, and success is
        /// reported. Otherwise the target goes to the device in Celsius; for example, 77 °F is sent
        /// as 25.
        /// </summary>
        bool ITemperatureController.SetTargetTemperature(Temperature temperature)
        {
            if (SystemTestDevice.IsTestMode)
            {
                temperatureValue = temperature.Value;
                temperatureUnit = temperature.Unit;
                return true;
            }
            lock (_lock)
            {
                // Only the first value is given; NaN is passed for the second value of the pair.
                iResponse response1 = _DeviceCommInstance.SetTargetHumiture(temperature.ToUnit(TemperatureUnit.C).Value, double.NaN);
                if (response1.IsCorrect)
                {
                    // Runs only after the target write succeeds. The unit is updated even if this
                    // mode change then fails, and the result of this call becomes the return
                    // value.
                    iResponse response = _DeviceCommInstance.SetHumitureControlMode(true, false);

                    temperatureUnit = temperature.Unit;
                    return response.IsCorrect;
                }
                return false;
            }
        }

        TemperatureControllerProcessValue ITemperatureController.GetProcessTemperature()
        {
            lock (_lock)
            {
                // Test mode reports the simulated set point. Otherwise _DeviceCommInstance
                // must already be open. IsStable is always reported false and ControlState always
                // Controlling.
                if (SystemTestDevice.IsTestMode)
                {
                    return new TemperatureControllerProcessValue
                    {
                        ControlState = ControllingTemperatureState.Controlling,
                        MeasureTemperature = new Temperature(temperatureValue, temperatureUnit),
                        IsStable = false
                    };
                }
                // Same conversion as GetTemperature: a Celsius reading converted to
                // temperatureUnit, or null when the response is not correct.
                iResponse<double> response = _DeviceCommInstance.GetControllerDataStatus_CurrentTemperature();
                if (response.IsCorrect)
                {
                    return new TemperatureControllerProcessValue
                    {
                        ControlState = ControllingTemperatureState.Controlling,
                        MeasureTemperature = new Temperature(response.Result, TemperatureUnit.C).ToUnit(temperatureUnit),
                        IsStable = false
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Test mode returns the stored set point unchanged. Otherwise the first element of the
        /// target pair is treated as Celsius and converted to temperatureUnit.
        /// </summary>
        Temperature ITemperatureController.GetCurrentSetTemperature()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode) return new Temperature(temperatureValue, temperatureUnit);
                iResponse<double[]> response = _DeviceCommInstance.GetTargetHumiture();

                return new Temperature(response.Result[0], TemperatureUnit.C).ToUnit(temperatureUnit);
            }
        }

        /// <summary>
        /// Reports every control state as supported.
        /// </summary>
        bool ITemperatureController.IsSupplyControlMode(ControllingTemperatureState state)
        {
            return true;
        }

        /// <summary>
        /// 设置测试模式
        /// </summary>
        /// <returns></returns>
        bool ITemperatureController.SetMeasureMode()
        {
            // Test mode only reports success. Otherwise the current control data is read first,
            // then the control mode is switched with both flags false. Only the result of that
            // switch is returned.
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode) return true;
                iResponse<LiveData> current = _DeviceCommInstance.GetCurrentControlData
                    ();
                LiveData currData = current.Result;

                // 设置为测试模式
                iResponse response = _DeviceCommInstance.SetHumitureControlMode(false, false);
                return response.IsCorrect;
            }
        }
        #endregion 温度控制器 END

        #region ITemperatureField
        /// <summary>
        /// These two virtual hooks let a subclass report another field type or fixed-range flag;
        /// this class reports ColdTrap and false.
        /// </summary>
        protected virtual TemperatureFieldType GetTemperatureFieldType()
        {
            return TemperatureFieldType.ColdTrap;
        }
        protected virtual bool GetIsFixedTemperatureRange()
        {
            return false;
        }
        bool ITemperatureField.IsFixedTemperatureRange
        {
            get
            {
                return this.GetIsFixedTemperatureRange();
            }
        }

        TemperatureFieldType ITemperatureField.DeviceType
        {
            get
            {
                return this.GetTemperatureFieldType();
            }
        }
        /// <summary>
        /// The range comes from the device in whatever unit string it reports; Unit.Parse reads
        /// that string, and the range is converted to temperatureUnit. Without a driver,
        /// TemperatureRange.Empty is returned.
        /// </summary>
        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            if (_DeviceCommInstance != null)
            {
                iResponse<HumitureRange> ranges = _DeviceCommInstance.GetRange();
                return new TemperatureRange(ranges.Result.TemperatureLower, ranges.Result.TemperatureUpper, Selbera.Domain.Unit.Parse(ranges.Result.TemperatureUnit)).ToUnit(this.temperatureUnit);
            }
            else
            {
                return TemperatureRange.Empty;
            }
        }
        /// <summary>
        /// Sends the same GetRange query as the rated range, so both methods return the same range
        /// for the same device state.
        /// </summary>
        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            if (_DeviceCommInstance != null)
            {
                iResponse<HumitureRange> ranges = _DeviceCommInstance.GetRange();
                return new TemperatureRange(ranges.Result.TemperatureLower, ranges.Result.TemperatureUpper, Selbera.Domain.Unit.Parse(ranges.Result.TemperatureUnit)).ToUnit(this.temperatureUnit);
            }
            else
            {
                return TemperatureRange.Empty;
            }
        }
        #endregion 温度场 END

        #region ITemperatureReference

        #endregion 温度标准器

        #endregion
        #endregion
    }
}
