/*
 * Adapts a dew-point meter, reached over a serial port or a TCP socket, to the Cal2 device
 * interfaces so that it can serve as a dew-point meter, a temperature gauge or reference and a
 * humidity reference. InitializeCommunication turns a CommunicationConfiguration into
 * CommSettings, Open builds the communication object _DeviceCommInstance from those settings, and
 * the read methods ask that object for its current data and copy it into Cal2 Temperature,
 * Humidity or DewDataInfo values. The calls must come in that order, because IsExist, Enabled, the
 * readings and async registration all dereference _DeviceCommInstance, which stays null until Open
 * runs. Reads and several status methods share _lock, so only one of them talks to the instrument
 * at a time. Most other ISolutionDevice members give fixed answers instead of asking the device.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Thermohygrometer;
using Cal2.Exceptions;
using Cal2.MetrologyBase.Humiditys;
using Cal2.MetrologyBase.Temperatures;

using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.SHINYEIDewStar;
using Selbera.Domain;
using System.Collections.ObjectModel;

namespace Cal2.Device.SHINYEIDewStar
{
    /// <summary>
    /// The attribute key "6920" ties this class to its configured device entry, and DeviceID below
    /// is the type name.
    /// </summary>
    [ConfigurableDevice("6920")]
    public class SHINYEIDewStar : ISolutionDevice, IDewpointMeter, ITemperatureReference, IHumidityReference, ITemperatureGauge
    {
        #region - 子機常規信息 -

        /// <summary>
        /// 指向父机
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;

        /// <summary>
        /// Sub-device list, stored and handed back as given; this class never fills it in.
        /// </summary>
        List<ISolutionDevice> _ISubDevices;
        ISolutionDevice _HostDevice;
        /// <summary>
        /// Monitor shared by IsExist, the identity getters, Reset, LockKeyboard and every reading
        /// method, so that data queries to _DeviceCommInstance do not overlap.
        /// </summary>
        object _lock = new object();
        #endregion


        #region - 子機固有信息 -

        /// <summary>
        /// 設備底層類
        /// </summary>
        protected S1 _DeviceCommInstance = null;
        /// <summary>
        /// 串列埠配置
        /// </summary>
        protected SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// The serial settings come from a saved configuration under the key "SHINYEIDewStar"; the
        /// field initializer's empty config is only a placeholder until this line replaces it.
        /// </summary>
        public SHINYEIDewStar()
        {
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("SHINYEIDewStar");

            // Calls made through ISolutionDeviceInterface land on this object's explicit interface
            // implementations, such as CommSettings below.
            ISolutionDeviceInterface = this;
        }
        #endregion

        #region - ISolutionDevice接口實現 -
        /// <summary>
        /// 子机
        /// </summary>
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
        /// <summary>
        /// 宿主主機
        /// </summary>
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
        /// 是否構成設備，等接口返回真，當前設備才啟動初始化流程
        /// </summary>
        /// <returns></returns>
        bool ISolutionDevice.IsExist()
        {
            // Asks the communication object, so it only works after Open has created
            // _DeviceCommInstance.
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        /// <summary>
        /// 設備ID標識
        /// 設備類型名稱
        /// 該屬性為所有省份設備插件類的識別信息屬性，請不要亂改
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            // The identity the plugin system matches devices by; renaming the class changes it.
            get { return typeof(SHINYEIDewStar).Name; }
        }

        /// <summary>
        /// 攜帶的設備信息描述
        /// </summary>
        DeviceInfoBase _DeviceInfo = new DeviceInfoBase(typeof(SHINYEIDewStar).Name);
        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get { return _DeviceInfo; }
            set { _DeviceInfo = value; }
        }

        /// <summary>
        /// 指示當前設備是否存在故障
        /// </summary>
        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        Cal2.Device.Base.ErrorMessage.DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            // Each call builds a new collection, so messages added to one result are not kept.
            get { return new Base.ErrorMessage.DeviceErrorMessageCollection(1); }
        }

        /// <summary>
        /// 獲取設備編碼
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                // No device code is read from the instrument; callers always get an empty string.
                return string.Empty;
            }
        }

        /// <summary>
        /// 獲取設備類型
        /// </summary>
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return typeof(SHINYEIDewStar).Name;
            }
        }

        /// <summary>
        /// 獲取設備版本
        /// </summary>
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                return typeof(SHINYEIDewStar).Name;
            }
        }

        /// <summary>
        /// 初始化設備
        /// </summary>
        /// <param name="argument">替代以前的initalpa.inf配置文件，固化為整體</param>
        bool ISolutionDevice.InitializeDevice(Device.Base.DeviceInitializationArgument argument)
        {
            // Nothing is configured here; the real setup happens in InitializeCommunication and
            // Open.
            return true;
        }

        /// <summary>
        /// 鎖定鍵盤
        /// </summary>
        /// <param name="isLock"></param>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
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
        /// <summary>
        /// Subscribers are stored, but nothing in this class raises the event.
        /// </summary>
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

        /// <summary>
        /// 讀寫間隔
        /// </summary>
        private int _SyncReceiveInterval = 300;
        /// <summary>
        /// Default gap of 300 between reads and writes; the value is only stored and exposed here.
        /// </summary>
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
        /// 啟動數據異步上報功能
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {

            }
        }

        /// <summary>
        /// 關閉設備數據接收
        /// </summary>
        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {

            }
        }

        /// <summary>
        /// 是否設備虛化，模擬實物損壞測試
        /// </summary>
        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        /// <summary>
        /// Both modes are handled in InitializeCommunication, and any other mode leaves
        /// CommSettings unchanged.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>()
        {
            CommunicationMode.SerialPort,
            CommunicationMode.Network
        };
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get
            {
                return _commModes;
            }
        }
        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get
            {
                // Fixed to serial no matter which mode was used last.
                return CommunicationMode.SerialPort;
            }
            
        }

        /// <summary>
        /// Builds CommSettings for the chosen mode; Open needs them before it can connect.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            try
            {
                if (config.CommunicationMode == CommunicationMode.SerialPort)
                {
                    // A null SerialPortConfig in the configuration keeps the config loaded in the
                    // constructor, so only the port name and address change.
                    if (config.SerialPortConfig != null)
                    {
                        _SerialPortConfig = config.SerialPortConfig;
                    }

                    ((IDevice)this).SetDeviceAddress(config.DeviceAddress);

                    // Goes through this object's CommSettings setter, so it replaces any settings
                    // built earlier.
                    ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort
                        , _SerialPortConfig.Baudrate
                        , _SerialPortConfig.DataBits
                        , _SerialPortConfig.StopBits
                        , _SerialPortConfig.Parity);
                }
                else if (config.CommunicationMode == CommunicationMode.Network)
                {
                    // Both IPAddress.Parse and int.Parse throw on bad text, for example a port of
                    // "abc"; the catch below then logs it and CommSettings keeps its previous
                    // value.
                    var settings = new SocketCommSettings(IPAddress.Parse(config.IPAddress)
                           , int.Parse(config.Port), true, 2500);
                    // Lets the socket try to connect up to four times.
                    settings.MaxConnectRetryCount = 4;
                    ISolutionDeviceInterface.CommSettings = settings;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so a caller cannot tell from this method
                // whether the settings were applied.
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 是否滿足測試要求
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        bool ISolutionDevice.IsMeetTestRequirements(Device.Base.DeviceInitializationArgument args)
        {
            return true;
        }
        /// <summary>
        /// Accepts any type that is passed in.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            return true;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion

        #region - IDevice 接口契約 -
        /// <summary>
        /// 設備地址，主要用於485設備地址
        /// </summary>
        private int _DeviceAddress = 255;
        /// <summary>
        /// 255 until SetDeviceAddress stores the address from the communication configuration.
        /// </summary>
        int IDevice.DeviceAddress
        {
            get { return _DeviceAddress; }
        }

        /// <summary>
        /// 是否支持設置設備地址，如果設備用戶可以配置多個地址跟進需求取舍該接口
        /// </summary>
        bool IDevice.SupportDeviceAddress
        {
            get { return true; }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            _DeviceAddress = deviceAddress;
        }

        /// <summary>
        /// 由於某些設備附帶USB口，用戶需要配置具體USB口位置 如果不附帶有此設備不要實現該接口
        /// </summary>
        bool IDevice.SupportConfigUsbLocation
        {
            get { return true; }
        }

        /// <summary>
        /// 設備通信對象 
        /// </summary>
        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

        /// <summary>
        /// 設備通信參數
        /// </summary>
        CommSettings _CommSettings = null;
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

        /// <summary>
        ///設備是否在線
        /// </summary>
        bool IDevice.Online
        {
            get
            {
                // Reports offline before Open has run instead of throwing.
                if (_DeviceCommInstance == null)
                    return false;

                return _DeviceCommInstance.Connected;
            }
        }

        /// <summary>
        /// 是否允許IO指令下發
        /// </summary>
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
        /// 打開設備
        /// </summary>
        bool IDevice.Open()
        {
            // Throws when neither InitializeCommunication nor a direct CommSettings assignment has
            // run.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // A second Open closes the old connection first, then replaces the instance, so at
                // most one connection from this class stays open.
                if (_DeviceCommInstance != null)
                    if (_DeviceCommInstance.Connected)
                        _DeviceCommInstance.Close();

                // A new object is built on each Open, so a changed CommSettings takes effect on
                // the next Open.
                _DeviceCommInstance = new S1(ISolutionDeviceInterface.CommSettings);
                // The retry count is set on each new instance, because values set on an earlier
                // instance do not carry over.
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                // Logs any failure and reports it as false rather than throwing; only the
                // missing-settings case above throws.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// 關閉設備觸發前置事件
        /// </summary>
        void IDevice.OnBeforeClose()
        {
        }

        /// <summary>
        /// 關閉
        /// </summary>
        void IDevice.Close()
        {
            // Safe to call before Open; the instance is kept, so Online asks it again later.
            if (_DeviceCommInstance != null)
                _DeviceCommInstance.Close();
        }

        /// <summary>
        /// 該設備是否支持異步上報
        /// </summary>
        private bool _IsASyncReceived = false;
        bool IDevice.IsASyncReceived
        {
            get
            {
                return _IsASyncReceived;
            }
        }

        /// <summary>
        /// Re-entry guard for CommInstance_DataReceived; a notification that arrives while one is
        /// being handled returns at once.
        /// </summary>
        private bool _IsHandlingAsyncMessage = false;
        bool IDevice.IsHandlingAsyncMessage
        {
            get
            {
                return _IsHandlingAsyncMessage;
            }
        }

        /// <summary>
        /// 是否獨立設備(如濕度溫度)還是從屬於其他父機(如比較式校準台的溫度接口)
        /// </summary>
        bool ITemperatureGauge.IsStandaloneDevice
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 設備OnMessageReceived
        /// <remarks> 如果是標準設計設備（部分控製器是鏈接到其他父機上，所以該接口不需要註冊到傳統設備上，註冊到父機指令接口的OnDataReceive事件）
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag is set before subscribing, so the first notification already passes the
            // _IsASyncReceived check; Open must have run, since the handler hangs off the
            // communication instance.
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }

        /// <summary>
        /// 驅動層會將IO交互的數據通過該函數拋出
        /// </summary>
        private void CommInstance_DataReceived()
        {
            // Three guards, in order: a disabled device, a handler that was unregistered, or a
            // handler already running makes it return without work.
            if (!_DeviceCommInstance.Enabled)
                return;
            if (!_IsASyncReceived)
                return;


            if (_IsHandlingAsyncMessage)
                return;
            try
            {
                 // The finally block always resets the flag, even when logging an exception.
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
            // Unsubscribes before the flag is cleared, so no new notification can arrive once the
            // flag is false.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }

        #endregion
        #region - IDisposable 接口契約 -
        void IDisposable.Dispose()
        {
            // Disposes only the underlying comm object and keeps the reference, so a later Open
            // still closes and replaces it.
            if (_DeviceCommInstance != null)
                _DeviceCommInstance.CommInstance.Dispose();
        }
        #endregion

        #region - IDewpointMeter 接口契約 -
        DewDataInfo IDewpointMeter.GetDewDataInfo()
        {
            lock (_lock)
            {
                // Each query asks the device again, and no result is cached between calls.
                var data = _DeviceCommInstance.GetCurrentData();
                // When the device returns no data the method returns null, so callers must check
                // for it.
                if (data != null)
                {
                    DewDataInfo dp = new DewDataInfo();
                    // Value and unit are copied as reported, with no unit change, so a reading of
                    // 23.5 in °C stays 23.5 °C.
                    dp.CurrentTemperature = new Temperature(data.CurrentTemperature.Value, data.CurrentTemperature.Unit);
                    dp.DewPointTemperature = new Temperature(data.DewPointTemperature.Value, data.DewPointTemperature.Unit);
                    dp.RelativeHumidity = new Humidity(data.RelativeHumidity.Value, data.RelativeHumidity.Unit);

                    return dp;
                }

                return null;
            }
        }
        #endregion

        #region - ITemperatureReference 接口契約 -
        Temperature ITemperatureGauge.GetTemperature()
        {
            lock (_lock)
            {
                var data = _DeviceCommInstance.GetCurrentData();
                if (data != null)
                {
                    return new Temperature(data.CurrentTemperature.Value, data.CurrentTemperature.Unit);
                }

                return null;
            }
        }

        /// <summary>
        /// No range is reported, so callers get TemperatureRange.Empty.
        /// </summary>
        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            return TemperatureRange.Empty;
        }

        /// <summary>
        /// The unit is not sent to the device; readings keep the unit the device reports.
        /// </summary>
        bool ITemperatureGauge.SetTemperatureUnit(Unit unit)
        {
            return true;
        }
        #endregion

        #region - IHygroGauge 接口契約 -
        /// <summary>
        /// Reads the same current-data record as GetDewDataInfo but returns only relative humidity,
        /// or null when there is no data.
        /// </summary>
        Humidity IHygroGauge.GetHumidity()
        {
            lock (_lock)
            {
                var data = _DeviceCommInstance.GetCurrentData();
                if (data != null)
                {
                    return new Humidity(data.RelativeHumidity.Value, data.RelativeHumidity.Unit);
                }

                return null;
            }
        }
        #endregion
    }
}
