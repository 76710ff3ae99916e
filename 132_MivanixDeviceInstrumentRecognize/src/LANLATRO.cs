/*
 * Adapts a camera-based reading engine to the framework's recognizer, solution-device,
 * driver-install and manual circle-centre interfaces by forwarding most calls to one
 * AutoCameraFirstBase held in _CameraFirstBaseInstance. The constructor picks that instance once:
 * a simulation replaying images from a cache folder if the folder exists, otherwise the live
 * camera base. Open initialises cameras when reading has not started, StartRecognizer begins
 * recognition, ReadValue and ReadResult pull one reading, and Close stops the recognizer. Online,
 * Enabled and IsExist are all derived from the shared instance's IsStartReading and Count rather
 * than stored here. Most solution-device members return constants or do nothing.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase;
using Selbera.Drivers.DriverInstaller;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using System.Threading;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Base.ErrorMessage;
using System;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.AutoCameraFirstBase;
using Cal2.Net02.Helper;
using Cal2.Device.Base.InstrumentRecognizer;
using Cal2.Device.Base.AutoCamera;
using System.IO;
using Cal2.Device.Interfaces.InstrumentRecognizer;
using System.Collections.ObjectModel;
using DeviceCommunicationMode = Cal2.Device.Communications.CommunicationMode;

namespace Cal2.Device.InstrumentRecognizer.LANLATRO
{
    [ConfigurableDevice("6750")]
    public class LANLATRO : IInstrumentRecognizer, ISolutionDevice, IDevice, IDisposable, IManualPositionCircleCenter, IInstallDriver, IIgnoreAddStdInstrument
    {
        #region Ininstall driver        

        #region IInstallDriver 成员
        /// <summary>
        /// Created lazily by the DriverInstaller getter on first access and then reused, so every
        /// IInstallDriver member works against the same installer instance.
        /// </summary>
        USBDriverInstaller _DriverInstaller;
        public USBDriverInstaller DriverInstaller
        {
            get
            {
                if (_DriverInstaller == null)
                    _DriverInstaller = new USBDriverInstaller("LANLATRO", 0x8088, 0x6176);
                return _DriverInstaller;
            }
        }

        bool IInstallDriver.EnableAutoInstallDriver
        {
            // Reports false regardless of state; AutoInstallDriver below still forwards to the
            // installer if it is called directly.
            get { return false; }
        }

        USBDeviceStatus IInstallDriver.GetDeviceStatus()
        {
            return DriverInstaller.GetDeviceStatus();
        }

        bool IInstallDriver.AutoInstallDriver()
        {
            return DriverInstaller.AutoInstallDriver();
        }

        void IInstallDriver.ManualInstallDriver()
        {
            DriverInstaller.ManualInstallDriver();
        }

        #endregion

        #endregion

        #region Why use first base?
        /// <summary>
        /// Single backing engine shared by every member; it is assigned only in the constructor and
        /// never replaced afterwards.
        /// </summary>
        Cal2.Device.AutoCameraFirstBase.AutoCameraFirstBase _CameraFirstBaseInstance;

        public LANLATRO()
        {
            // The choice between simulated and live camera is made here once per instance: if the
            // cache directory appears later, this object keeps the live camera until a new
            // LANLATRO is constructed.
            var saveRecorderPath = Cal2FileSystem.Instance.GetDeviceScriptCachePath("DrariTra");
            if (Directory.Exists(saveRecorderPath))
            {
                var FirstBaseSimulation = new AutoCameraFirstBaseSimulation();
                FirstBaseSimulation.ImageReceivedInterval = TimeSpan.FromMilliseconds(200);
                FirstBaseSimulation.SampleImagesFolder = saveRecorderPath;
                _CameraFirstBaseInstance = FirstBaseSimulation;
            }
            else
                _CameraFirstBaseInstance = new Cal2.Device.AutoCameraFirstBase.AutoCameraFirstBase();
        }

        #region IInstrumentRecognizer 成员

        int IInstrumentRecognizer.Count
        {
            get { return _CameraFirstBaseInstance.Count; }
        }
        public byte[] ShowingMapData
        {
            get { return _CameraFirstBaseInstance.ShowingMapData; }
        }

        public byte[] ValueMapData
        {
            get { return _CameraFirstBaseInstance.ShowingMapData; }
        }

        public bool IsStartReading
        {
            get { return _CameraFirstBaseInstance.IsStartReading; }
        }

        public void StartRecognizer()
        {
            _CameraFirstBaseInstance.StartRecognizer();
        }

        /// <summary>
        /// Convenience wrapper returning only the Value of ReadResult, which for this device is the
        /// same number as RawValue.
        /// </summary>
        public double ReadValue(ReadingModeOfIntelligentRecognizer readingMode = ReadingModeOfIntelligentRecognizer.Normal, int collectCount = 1, double? setPoint = null)
        {
            return ReadResult(readingMode, collectCount, setPoint).Value;
        }

        public RecognizeResult ReadResult(ReadingModeOfIntelligentRecognizer readingMode = ReadingModeOfIntelligentRecognizer.Normal, int collectCount = 1, double? setPoint = null)
        {
            // One call to the camera base yields one reading; that same double fills both Value
            // and RawValue, and StrValue is left empty.
            var readingValue = _CameraFirstBaseInstance.ReadValue();
            return new RecognizeResult { Value = readingValue, RawValue = readingValue, StrValue = string.Empty };
        }

        public void SaveCaptureImage(string folderPath)
        {
            _CameraFirstBaseInstance.SaveCaptureImage(folderPath);
        }

        public void SetCameraParameter(AutoCameraParameter parameter)
        {
            // Only the exposure flag of the parameter is passed on, as the bool IsUpExposure.
            _CameraFirstBaseInstance.SetCameraExposure(parameter.IsUpExposure);
        }

        AutoReaderDutInfo _MeterInfo = null;

        public AutoReaderDutInfo MeterInfo
        {
            get { return _MeterInfo; }
            set { _MeterInfo = value; }
        }

        public void SetTargetObjectInfo(AutoReaderDutInfo meterInfo)
        {
            MeterInfo = meterInfo;
            // MeterInfo is always stored, but range and resolution reach the camera base only
            // while Online and Enabled are both true, that is, reading has started and exactly one
            // camera is counted. Example: with two cameras Count is 2, Enabled is false, so the
            // values stay only in MeterInfo. In that branch meterInfo must be non-null because its
            // Lrv, Urv and Resolution are read.
            if (Online && Enabled)
                _CameraFirstBaseInstance.SetMeterInfoInfo(meterInfo.Lrv, meterInfo.Urv, meterInfo.Resolution);
        }

        public bool ClearObjectInfo()
        {
            return true;
        }

        #endregion

        #region IManualPositionCircleCenter 成员

        /// <summary>
        /// Manual-centre mode lives in the camera base; this property and PositionIngCent below
        /// just forward to it, so toggling here affects the shared instance.
        /// </summary>
        bool IManualPositionCircleCenter.IsManual
        {
            get
            {
                return _CameraFirstBaseInstance.Manual;
            }
            set
            {
                _CameraFirstBaseInstance.Manual = value;
            }
        }

        void IManualPositionCircleCenter.PositionIngCent(object sender, MouseEventArgsHelper e)
        {
            _CameraFirstBaseInstance.PositionIngCent(sender, e);
        }

        #endregion

        #endregion

        #region Only Implementation ISolutionDevice 

        #region ISolutionDevice 成员

        /// <summary>
        /// Taken by IsExist and the GetDevice methods; those getters return constants, so the lock
        /// only guards the Count read in IsExist.
        /// </summary>
        object _lock = new object();

        string ISolutionDevice.DeviceID
        {
            get { return "LANLATRO"; }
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

        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                // Uses Count > 0, unlike Enabled which requires Count == 1: with two cameras the
                // device exists but is not enabled.
                return _CameraFirstBaseInstance.Count > 0;
            }
        }

        Cal2.Device.Base.DeviceInfo.DeviceInfoBase _DeviceInfo = new DeviceInfoBase("DrariTra");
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
            get
            {
                // A new collection is built on every access, so changes a caller makes to the
                // returned collection are not seen on the next read.
                return new DeviceErrorMessageCollection(1);
            }
        }

        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                return "LANLATRO";
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return "DrariTra";
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                // Version string is the device type with a fixed suffix appended.
                return "DrariTra" + "0001";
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

        Thread SyncDataUploadThread;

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
        /// The only supported mode, matching DefaultCommMode below; InitializeCommunication ignores
        /// its configuration.
        /// </summary>
        ObservableCollection<DeviceCommunicationMode> _commModes = new ObservableCollection<DeviceCommunicationMode>
        {
            DeviceCommunicationMode.USB
        };
        ObservableCollection<DeviceCommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        DeviceCommunicationMode ISolutionDevice.DefaultCommMode
        {
            get
            {
                return DeviceCommunicationMode.USB;
            }
        }

        void ISolutionDevice.InitializeCommunication(Communications.CommunicationConfiguration config)
        {
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // Matches the exact Type object only: queries for ISolutionDevice, IDevice or any
            // other interface this class implements return false.
            if (type == typeof(IInstrumentRecognizer))
                return true;
            else
                return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        #endregion

        #endregion

        #region Not support funcitons

        public int DeviceAddress
        {
            get { return 1; }
        }

        public bool SupportDeviceAddress
        {
            get { return false; }
        }

        public void SetDeviceAddress(int deviceAddress) {
            // Always throws; SupportDeviceAddress is false and DeviceAddress is fixed at 1, so
            // callers should check SupportDeviceAddress before calling.
            throw new NotSupportedException();
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return true; }
        }
        #endregion

        #region IDevice 成员

        public BaseDevice DeviceCommInstance
        {
            get { return null; }
        }

        /// <summary>
        /// Both accessors throw NotSupportedException; code handling this device must not read or
        /// write CommSettings, and DeviceCommInstance likewise returns null.
        /// </summary>
        public CommSettings CommSettings
        {
            get
            {
                throw new NotSupportedException();
            }

            set
            {
                throw new NotSupportedException();
            }
        }

        public bool Online
        {
            get
            {
                // Mirrors IsStartReading of the camera base, so Online reflects whether
                // recognition is running rather than any connection state.
                return _CameraFirstBaseInstance.IsStartReading;
            }
        }

        public bool Enabled
        {
            get
            {
                return _CameraFirstBaseInstance.Count == 1;
            }

            set
            {
                // Enabled is derived from the camera count and cannot be assigned; setting it
                // throws.
                throw new NotSupportedException();
            }
        }

        public bool Open()
        {

            // When reading has not started, success means InitialCameras reported at least one
            // camera (a result of 0 gives false); when reading is already running, cameras are not
            // reinitialised and true is returned.
            if (!IsStartReading)
            {
                return _CameraFirstBaseInstance.InitialCameras() > 0;
            }
            return true;
        }

        public void OnBeforeClose()
        {
        }

        public void Close()
        {
            // Stops recognition on the camera base; OnBeforeClose does nothing, so this is the
            // only shutdown step.
            _CameraFirstBaseInstance.StopRecognizer();
        }

        public bool IsASyncReceived
        {
            get { return false; }
        }

        public bool IsHandlingAsyncMessage { get { return false; } }

        public void RegisterAsyncReceivedHandler()
        {
        }

        public void UnRegisiterAsyncReceivedHandler()
        {
        }

        #endregion

        #region IDisposable 成员

        /// <summary>
        /// Performs no cleanup and does not call Close, so the recognizer keeps running unless
        /// Close is called first.
        /// </summary>
        void IDisposable.Dispose()
        {
        }

        #endregion
    }
}
