/*
 * Adapts one Gen2 auto-reading camera, driven through iGaugeEye, to the application's recognizer,
 * device and driver-install interfaces. Open initializes the gauge library once per process
 * through the static iGaugeEye.GaugeDllStatus. It then creates or reuses the camera object for
 * DeviceAddress and opens it. Close shuts the camera and terminates the library once
 * iGaugeEye.OPENED_GAUGE_EYE_COUNT is back to zero. Readings are not taken on demand:
 * StartRecognizer starts the camera's background loop, and ReadValue or ReadResult return the last
 * value that loop cached. Most ISolutionDevice and IDevice members return fixed values or do
 * nothing.
 */
using System;
using System.Collections.Generic;
using Cal2.Device.AutoCamera.Gen2;
using Selbera.Drivers.DriverInstaller;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Base;
using Cal2.Util;
using Cal2.Device.Interfaces;
using Cal2.Device.Base.InstrumentRecognizer;
using Cal2.Device.Base.AutoCamera;
using Cal2.Device.Base.DeviceInfo;
using System.Drawing;
using System.Collections.ObjectModel;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Communications;


namespace Cal2.Device.AutoCamera.Gen2
{
    /// <summary>
    /// The camera object is created only by Open, so members that dereference _CameraInstance need
    /// a prior Open call.
    /// </summary>
    public class AutoCameraGen2OfShenzhen : IInstrumentRecognizer, ISolutionDevice, IDevice, IDisposable, IInstallDriver, IIgnoreAddStdInstrument
    {
        /// <summary>
        /// USB驱动安装器
        /// </summary>
        private USBDriverInstaller _DriverInstaller = null;
        /// <summary>
        /// 获取或设置自动安装驱动的实例,如果为空则创建一个新对象
        /// </summary>
        public USBDriverInstaller DriverInstaller
        {
            get
            {
                // Created on first access and reused, so every IInstallDriver member works on the
                // same installer instance.
                if (_DriverInstaller == null)
                    _DriverInstaller = new USBDriverInstaller("AutoCameraGen2", 0x1514, 0x1003);
                return _DriverInstaller;
            }
        }
        /// <summary>
        /// GaugeEye Auto Camera Device
        /// </summary>
        private iGaugeEye _CameraInstance;

        private AutoReaderDutInfo _MeterInfo;
        /// <summary>
        /// 仪表信息
        /// </summary>
        public AutoReaderDutInfo MeterInfo
        {
            get { return _MeterInfo; }
            set { _MeterInfo = value; }
        }

        public AutoCameraGen2OfShenzhen() : base()
        {
        }

        #region Second Developed Member
        /// <summary>
        /// Only IsExist, GetDeviceCode, GetDeviceType and GetDeviceVersion take this lock; the
        /// other members reach _CameraInstance without it.
        /// </summary>
        private object _lock = new object();

        /// <summary>
        /// Asks the camera driver directly through a static call, so it works before Open; it
        /// returns 0 when the driver query fails.
        /// </summary>
        int IInstrumentRecognizer.Count
        {
            get
            {
                return iGaugeEye.GetCameraCount();
            }
        }

        /// <summary>
        /// BMP-encoded bytes of the cropped preview built by the camera's loop; null until the loop
        /// has processed its first frame.
        /// </summary>
        public byte[] ShowingMapData
        {
            get { return _CameraInstance.ShowingImageData; }
        }

        /// <summary>
        /// Returns the same preview bytes as ShowingMapData.
        /// </summary>
        public byte[] ValueMapData
        {
            get { return _CameraInstance.ShowingImageData; }
        }

        /// <summary>
        /// Becomes true only after the camera's StartRecognize has started continuous capture and
        /// its loop thread.
        /// </summary>
        public bool IsStartReading
        {
            get { return _CameraInstance.IsStartRecognozing; }
        }
        /// <summary>
        /// 开始二次开发连续采集
        /// </summary>
        public void StartRecognizer()
        {
            // Needs a successful Open first, because it uses the device handle that Open obtained.
            _CameraInstance.StartRecognize();
        }
        /// <summary>
        /// 读取值函数
        /// </summary>
        public double ReadValue(ReadingModeOfIntelligentRecognizer readingMode = ReadingModeOfIntelligentRecognizer.Normalize, int collectCount = 1, double? setPoint = null)
        {
            // Unwraps the Value of ReadResult, so it yields NaN until the background loop has
            // stored a reading.
            return ReadResult(readingMode, collectCount, setPoint).Value;
        }
        /// <summary>
        /// 识别结果值
        /// </summary>
        public RecognizeResult ReadResult(ReadingModeOfIntelligentRecognizer readingMode = ReadingModeOfIntelligentRecognizer.Normalize, int collectCount = 1, double? setPoint = null)
        {
            // Returns the reading cached by the camera's background loop rather than triggering a
            // new capture; the same number goes into Value and RawValue.
            double value = _CameraInstance.ReadValue(); 
            return new RecognizeResult
            {
                Value = value,
                RawValue = value,
                StrValue = string.Empty
            };
            
        }
        /// <summary>
        /// 保存图像
        /// </summary>
        public void SaveCaptureImage(string folderPath)
        {
            _CameraInstance.SaveCaptureImage(folderPath);
        }

        /// <summary>
        /// 设置相机参数
        /// </summary>
        public void SetCameraParameter(AutoCameraParameter parameter)
        {
            // Each call moves the exposure one step of 1000 up or down inside the camera's limits;
            // see iGaugeEye.SetCameraExposure.
            _CameraInstance.SetCameraExposure(parameter.IsUpExposure); 
        }
        /// <summary>
        /// 设置仪表信息
        /// </summary>
        public void SetTargetObjectInfo(AutoReaderDutInfo meterInfo)
        {
            // Does nothing unless the camera is open. Industrial maps to TYPE_GENERAL and
            // Precision maps to TYPE_PRECISION01, each with a default Region; any other meter type
            // leaves the gauge type as it was.
            if (Online && Enabled)
            {
                if (meterInfo.Type == MeterType.Industrial)
                    _CameraInstance.SetGaugeType(GaugeType.TYPE_GENERAL, default(Region));
                else if (meterInfo.Type == MeterType.Precision)
                    _CameraInstance.SetGaugeType(GaugeType.TYPE_PRECISION01, default(Region));
            }
        }
        /// <summary>
        /// 清除当前检测目标
        /// </summary>
        public bool ClearObjectInfo()
        {
            // Reports success without touching the camera.
            return true;
        }
        #endregion

        #region ISolutionDevice Implement

        #region DeviceID
        string ISolutionDevice.DeviceID { get { return "AutoCameraGen2"; } }
        #endregion

        #region ISubDevices 
        List<ISolutionDevice> _ISubDevices;
        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get { return _ISubDevices; }
            set { _ISubDevices = value; }
        }
        #endregion

        #region HostDevice
        ISolutionDevice _HostDevice;
        ISolutionDevice ISolutionDevice.HostDevice
        {
            get { return _HostDevice; }
            set { _HostDevice = value; }
        }
        #endregion

        #region IsExist
        /// <summary>
        /// True only once a camera object exists and the device info filled during its Open reports
        /// a positive width and height.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _CameraInstance != null && _CameraInstance.DeviceInfo.height > 0 && _CameraInstance.DeviceInfo.width > 0;
            }
        }
        #endregion

        #region DeviceInfo
        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("AutoCameraGen2");
        DeviceInfoBase ISolutionDevice.DeviceInfo { get { return _DeviceInfo; } set { _DeviceInfo = value; } }
        #endregion

        #region ErrorMsgList
        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        /// <summary>
        /// Builds a new collection on every get, so entries added to the returned object are not
        /// kept by this class.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList { get { return new DeviceErrorMessageCollection(1); } }
        #endregion

        #region GetDeviceCode
        /// <summary>
        /// The camera's SerialNumber is empty until the camera is open.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                return _CameraInstance.SerialNumber;
            }
        }
        #endregion

        #region GetDeviceType
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return "AutoCameraGen2";
            }
        }
        #endregion

        #region GetDeviceVersion
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                return "v1.0.2";
            }
        }
        #endregion

        #region InitializeDevice
        /// <summary>
        /// Returns true without any device action, as do LockKeyboard, LostTrouble, Reset and
        /// IsMeetTestRequirements below.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return true;
        }
        #endregion

        #region LockKeyboard
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            return true;
        }
        #endregion

        #region LostTrouble
        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }
        #endregion

        #region Reset
        bool ISolutionDevice.Reset()
        {
            return true;
        }
        #endregion
         
        #region OnInstrumentComm
        event DeviceDataReceivedHandler _OnInstrumentComm;
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }
        #endregion

        #region SyncReceiveInterval
        /// <summary>
        /// Stored and returned only; no code here reads it to time anything.
        /// </summary>
        int _SyncReceiveInterval = 300;

        int ISolutionDevice.SyncReceiveInterval
        {
            get { return _SyncReceiveInterval; }
            set { _SyncReceiveInterval = value; }
        }
        #endregion

        #region StartPostbackData
        void ISolutionDevice.StartPostbackData()
        {

        }
        #endregion

        #region StopDataRecieve
        void ISolutionDevice.StopDataRecieve()
        {

        }
        #endregion 

        #region IsVirtualed
        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }
        #endregion  

        #region SupportCommModes
        /// <summary>
        /// USB is the only listed mode, matching DefaultCommMode.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.USB };

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }
        #endregion

        #region DefaultCommMode
        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.USB; }
        }
        #endregion

        #region InitializeCommunication
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
        }
        #endregion

        #region IsMeetTestRequirements
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }
        #endregion

        #region AsOneTypeOf
        /// <summary>
        /// Only IInstrumentRecognizer counts as a match; every other type, including the interfaces
        /// this class implements, returns false.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(IInstrumentRecognizer))
                return true;
            return false;
        }
        #endregion

        #region AsDeviceHost
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion

        #endregion

        #region IDevice Implement

        #region DeviceAddress

        /// <summary>
        /// Used as the camera index for the driver's OpenDevice; it starts at 1.
        /// </summary>
        private int _DeviceIndex = 1;

        public int DeviceAddress
        {
            get { return _DeviceIndex; }
        }
        #endregion

        #region SupportDeviceAddress
        public bool SupportDeviceAddress
        {
            get { return true; }
        }
        #endregion

        #region SupportConfigUsbLocation
        bool IDevice.SupportConfigUsbLocation
        {
            get { return true; }
        }
        #endregion

        #region SetDeviceAddress
        /// <summary>
        /// Takes effect only at the next Open, which copies it into the camera object; an already
        /// open camera keeps its device.
        /// </summary>
        public void SetDeviceAddress(int deviceAddress)
        {
            _DeviceIndex = deviceAddress;
        }
        #endregion

        #region BaseDevice

        /// <summary>
        /// No communication object backs this device, so this and CommSettings return null.
        /// </summary>
        public BaseDevice DeviceCommInstance
        {
            get { return null; }
        }
        #endregion

        #region CommSettings
        public CommSettings CommSettings
        {
            get
            {
                return null;
            }
            set
            {
            }
        }
        #endregion

        #region Online
        /// <summary>
        /// False before the first Open, after Close, and when the driver failed to open the camera.
        /// </summary>
        public bool Online { get { return _CameraInstance != null && _CameraInstance.IsOpen; } }
        #endregion

        #region Enabled
        public bool Enabled
        {
            get
            {
                return true;
            }
            set
            {
            }
        }
        #endregion

        #region Open

        public bool Open()
        {
            // The gauge library is initialized once for all cameras; the shared status keeps later
            // opens from initializing it again.
            if (iGaugeEye.GaugeDllStatus == STATUS.NONE)
            {
                STATUS st = GaugeDllAPI.initial_dll();
                iGaugeEye.GaugeDllStatus = STATUS.STATUS_INITIAL_OK;
            }

            // Reuses the camera object across Close and Open so that its settings, such as gauge
            // type and exposure, persist.
            if (_CameraInstance == null)
            {
                _CameraInstance = new iGaugeEye(DeviceAddress);
            }
            _CameraInstance.DeviceIndex = DeviceAddress;
            // Returns true at once if the camera is already open.
            return _CameraInstance.Open();
        }
        #endregion

        #region Close
        public void Close()
        {
            _CameraInstance.Close();

            // After the camera's Close has decremented the shared count, the last camera to close
            // terminates the library and resets the status so that the next Open initializes it
            // again.
            if (iGaugeEye.OPENED_GAUGE_EYE_COUNT == 0)
            {
                GaugeDllAPI.terminate_dll();
                iGaugeEye.GaugeDllStatus = STATUS.NONE;
            }
        }
        #endregion

        #region OnBeforeClose
        public void OnBeforeClose()
        {
        }
        #endregion

        #region IsASyncReceived

        public bool IsASyncReceived
        {
            get { return false; }
        }

        #endregion

        #region IsHandlingAsyncMessage
        public bool IsHandlingAsyncMessage
        {
            get { return false; }
        }
        #endregion

        #region RegisterAsyncReceivedHandler
        public void RegisterAsyncReceivedHandler()
        {
        }
        #endregion

        #region UnRegisiterAsyncReceivedHandler
        public void UnRegisiterAsyncReceivedHandler()
        {
        }
        #endregion
         
        #region IDisposable Members
        /// <summary>
        /// Disposal and Close share the same path.
        /// </summary>
        void IDisposable.Dispose()
        {
            Close();
        }
        #endregion

        #endregion 

        #region IInstallDriver Members
        /// <summary>
        /// 设备是否支持自动驱动安装
        /// </summary>
        bool IInstallDriver.EnableAutoInstallDriver
        {
            // Reports that automatic driver installation is off; the members below still use the
            // installer when called.
            get { return false; }
        }

        /// <summary>
        /// 获取安装状态
        /// </summary>
        USBDeviceStatus IInstallDriver.GetDeviceStatus()
        {
            return DriverInstaller.GetDeviceStatus();
        }

        /// <summary>
        /// 自动安装设备驱动
        /// 请使用多线程方式运行此方法
        /// </summary>
        bool IInstallDriver.AutoInstallDriver()
        {
            return DriverInstaller.AutoInstallDriver();
        }

        /// <summary>
        /// 显示安装向导
        /// </summary>
        void IInstallDriver.ManualInstallDriver()
        {
            DriverInstaller.ManualInstallDriver();
        }
        #endregion 
    }
}
