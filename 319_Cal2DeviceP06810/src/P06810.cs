/*
 * Adapts one pressure calibrator, reached through an HPC communication object, to the
 * application's device interfaces: pressure controller and gauge, multimeter, current source, HART
 * transmitter access, barometer, tapper, and task and record transfer. Callers first set
 * CommSettings through InitializeCommunication. Open then creates the HPC object, and
 * InitializeDevice reads the model and firmware version that later calls depend on. Most device
 * calls take the shared _lock so requests do not interleave. Ranges read lazily from the device
 * are cached in fields and cleared when the unit or sensor type changes. Calibration tasks and
 * results are converted from domain UUT and test data into DI objects before being sent.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Net;
using System.Text;
using System.ComponentModel;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Pressure.Transmitter;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Others;
using Cal2.Device.Interfaces.Extends;
using Selbera.Comm.Devices;
using Selbera.Comm.Data;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.HPC;
using Selbera.Comm.HartProtocal;
using Selbera.Comm.Devices.HPCTask;
using Selbera.Drivers.DriverInstaller;
using Cal2.MetrologyBase;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.CalibratorTask;
using Cal2.Device.Base;
using Cal2.Device.Base.Hart;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.MetrologyBase.Electricity;
using Cal2.Exceptions;
using Cal2.Wpf.ModuleBase;
using Cal2.Device.Communications;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Device.Interfaces.Transmitter;
using Cal2.Device.Interfaces.Electrics;

namespace Cal2.Device.P06810
{
    /// <summary>
    /// Most interface members are implemented explicitly, so callers reach them by casting to the
    /// interface. The class casts itself the same way, as in ((IPressureController)this), whenever
    /// one implementation needs another.
    /// </summary>
    [ConfigurableDevice("5000")]
    public class P06810 : MultimeterBase, IPressureSource, IPressureController,
        IPressureGauge, IMultimeter, IInstallDriver, ITapper,
        IPressureSwitchAutoMeasure, IFastReadingPressure,
        ICalibratorTask, IHARTTransmitter,
        IFieldbusTransmitter, I24VPower, IMultiSource,
        IGetInnerPressureModuleInfo, IGetMultipleExternalPressureModuleInfo,
        IMeasuringCapability,
        ICalibrationTaskCapability,
        IHartProcessValue, IHartTransmitterRemoteComm, IPressureTransmitterAdditionalPowerSupply,
        IPressureBlowdown, IPressureControlRate, IDigitalBarometer, IATMUserCalibration
    {
        /// <summary>
        /// Created on first access with the name "HPC" and reused afterwards. All IInstallDriver
        /// members go through this property, so none of them needs a connection to the device.
        /// </summary>
        public USBDriverInstaller DriverInstaller
        {
            get
            {
                if (_DriverInstaller == null) _DriverInstaller = new USBDriverInstaller("HPC");
                return _DriverInstaller;
            }
        }

        #region private fields

        USBDriverInstaller _DriverInstaller;

        /// <summary>
        /// 设备通讯对象
        /// </summary>
        HPC _DeviceCommInstance = null;

        /// <summary>
        /// 接口对象
        /// </summary>
        ISolutionDevice ISolutionDeviceInterface;

        /// <summary>
        /// 子设备集合
        /// </summary>
        List<ISolutionDevice> _ISubDevices;
        /// <summary>
        /// 宿主设备
        /// </summary>
        ISolutionDevice _HostDevice;
        /// <summary>
        /// 设备优化信息
        /// </summary>
        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("P06810");
        /// <summary>
        /// 是否开启了硬件中继功能
        /// </summary>
        bool _supplyRemoteMode;
        /// <summary>
        /// 支持硬件中继功能的最低固件版本
        /// </summary>
        string supplyRemoteModeVersion = "1.0.1.20";

        /// <summary>
        /// 设备数据同步定时上传委托
        /// </summary>
        DeviceDataReceivedHandler _OnInstrumentComm;
        /// <summary>
        /// 同步模式下的数据回传线程
        /// </summary>
        Thread SyncDataUploadThread;

        /// <summary>
        /// Set through IDevice.CommSettings, normally by InitializeCommunication. Open throws
        /// MissingCommSettingException while it is still null, so InitializeCommunication must run
        /// before Open.
        /// </summary>
        Selbera.Comm.Core.CommSettings _CommSettings;

        /// <summary>
        /// Pause in milliseconds between polls of the thread started by StartPostbackData. The
        /// thread reads the field on every pass, so a new SyncReceiveInterval takes effect at the
        /// next sleep without restarting the thread.
        /// </summary>
        int _SyncReceiveInterval = 300;

        /// <summary>
        /// _lock serializes requests to _DeviceCommInstance. C# Monitor locks are reentrant on the
        /// same thread, so methods that take the lock and then call other locking members, such as
        /// GetTransmitterDeviceInfo calling ConnectTransmitter or GetSwitchValue calling
        /// GetMeasureValue_Switch, do not deadlock.
        /// </summary>
        object _lock = new object();
        /// <summary>
        /// True between RegisterAsyncReceivedHandler and UnRegisiterAsyncReceivedHandler. While it
        /// is set, StartPostbackData and StopDataRecieve skip the polling thread entirely.
        /// _IsHandlingAsyncMessage keeps CommInstance_DataReceived from running its body twice at
        /// the same time.
        /// </summary>
        bool _IsASyncReceived = false;
        bool _IsHandlingAsyncMessage = false;

        /// <summary>
        /// Filled by InitializeDevice. SetPressureType can switch between gauge, absolute and
        /// differential only when this holds SPCH901, so while it stays UnKnown only gauge pressure
        /// is accepted.
        /// </summary>
        Selbera.Comm.Data.HPC.DeviceModel _DeviceModel = Selbera.Comm.Data.HPC.DeviceModel.UnKnown;

        /// <summary>
        /// Cache for the controller range. Together with _RatedRange and _SetPointRange, a null
        /// value means the property reads or derives the range again on the next access.
        /// InitializeDevice, SetPressureType and SetPressureControllerUnit clear all three
        /// together, because the device reports its ranges in the current unit and sensor type.
        /// </summary>
        PressureRange[] _ControllerRanges = null;

        /// <summary>
        /// Returned as SupportCommModes. InitializeCommunication builds settings for these three
        /// modes and leaves CommSettings unchanged for any other mode.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>()
        {
            CommunicationMode.USB,
            CommunicationMode.Network,
            CommunicationMode.Bluetooth          
        };

        string MemoryStr = string.Empty;

        /// <summary>
        /// Gears reported to callers as supported, filled in the constructor with auto-range
        /// voltage, current and switch gears.
        /// </summary>
        List<MeasuringGearBase> _SupportMeasureingGearList;
        PressureRange _RatedRange = null;
        PressureRange _SetPointRange = null;
        /// <summary>
        /// Holds the gear that the last successful ChangeToMeasure_* call selected.
        /// GetMeasurementValue dispatches on its runtime type. InitializeDevice overwrites it with
        /// PluseMeasuringGear.AutoRange.
        /// </summary>
        MeasuringGearBase _PresentMeasuringGear =
            VoltageMeasuringGear.AutoRange;

        PressureChannelType _PressureChannelType = PressureChannelType.Internal;
        /// <summary>
        /// Unit name of the unit under test. It is taken from InitializeDevice or, if still empty,
        /// from the first successful SetPressureControllerUnit. Controller live data and switch
        /// action pressures are converted to this unit or labelled with it.
        /// </summary>
        string uutPressureUnitStr = string.Empty;

        //源信号 
        List<SourceType> _SupportSourceTypes = new List<SourceType>()
        {
            SourceType.MilliAmpere,
            SourceType.Voltage24
        };

        /// <summary>
        /// 源类型
        /// </summary>
        SourceType _CurrentSourceType = SourceType.Unknown;
        /// <summary>
        /// Only PrimaryTapMode is listed. The CurrentTapingMode setter ignores any value that is
        /// not in this list.
        /// </summary>
        List<TappingMode> _SupportTapingMode = new List<TappingMode>() { TappingMode.PrimaryTapMode };
        TappingMode _CurrentTapingMode = TappingMode.PrimaryTapMode;

        /// <summary>
        /// Unit whose name is attached to fast-reading samples. SetFastReadingMode(enable, unit)
        /// sets it and falls back to kPa when the unit is null or empty.
        /// </summary>
        Unit _FastReadingPressureUnit = PressureUnit.kPa;

        /// <summary>
        /// End time of the previous fast-reading batch, used to spread timestamps across the next
        /// batch. MinValue means there has been no batch yet. _random supplies the per-sample
        /// jitter for those timestamps.
        /// </summary>
        private DateTime _lastTime = DateTime.MinValue;
        private readonly Random _random = new Random();

        /// <summary>
        /// Built once by GetSupportUUTTaskTypes from TASK_TYPE_IDS and returned unchanged on later
        /// calls.
        /// </summary>
        List<UUTType> _SupportUUTTaskTypes;

        /// <summary>
        /// Candidate UUT type IDs for task download. GetSupportUUTTaskTypes keeps only the IDs
        /// whose UUTType exists and supports task management.
        /// </summary>
        readonly List<int> TASK_TYPE_IDS = new List<int>()
        {
            100100,
            100110,
            100200,
            100300,
            100400,
            1001100
        };

        /// <summary>
        /// Maps the same type IDs to the instrument category used when querying task counts.
        /// GetTaskCount returns -1 for an ID that is not a key here.
        /// </summary>
        readonly Dictionary<int, InstrumentCategory> TASK_TYPE_DICTIONARY = new Dictionary<int, InstrumentCategory>() 
        {
            { 100100, InstrumentCategory.PressureDialGauge },
            { 100110, InstrumentCategory.PressureDialGauge },
            { 100200, InstrumentCategory.PressureDigitialGauge },
            { 100300, InstrumentCategory.PressureTransmitter },
            { 100400, InstrumentCategory.PressureSwitch },
            { 1001100, InstrumentCategory.IPConverter }
        };

        string CurrentDUtID = string.Empty;
        #endregion

        /// <summary>
        /// ISolutionDeviceInterface points at this object, so members can reach the explicit
        /// ISolutionDevice and IDevice implementations without casting each time.
        /// </summary>
        public P06810()
        {
            ISolutionDeviceInterface = this;
            _SupportMeasureingGearList = new List<Base.Multimeters.MeasuringGearBase>
            {
                VoltageMeasuringGear.AutoRange,
                CurrentMeasuringGear.AutoRange,
                 SwitchMeasuringGear.AutoRange
            };
        }

        #region ISolutionDevice Interface

        string ISolutionDevice.DeviceID
        {
            get
            {
                return "P06810";
            }
        }

        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get
            {
                return _ISubDevices;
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
                return _HostDevice;
            }
            set
            {
                this._HostDevice = value;
            }
        }

        /// <summary>
        /// Asks the current HPC instance under the lock. _DeviceCommInstance exists only after
        /// Open, so Open must run before this call.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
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

        /// <summary>
        /// Always false. Failures in this class are reported through false or empty return values
        /// instead.
        /// </summary>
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
                // A new collection is created on every access, so anything a caller adds to it is
                // not kept.
                return new DeviceErrorMessageCollection(1);
            }
        }

        /// <summary>
        /// Returns the serial number the device reports, or an empty string if the request fails.
        /// GetDeviceType and GetDeviceVersion below follow the same pattern.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetSerialNumber();
                if (response.IsCorrect)
                {
                    return response.Result;
                }
                return string.Empty;
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetDevType();
                if (response.IsCorrect)
                {
                    return response.Result;
                }
                return string.Empty;
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetVersion();
                if (response.IsCorrect)
                {
                    return response.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// The pressure-controller setup runs only when the argument asks for IPressureController.
        /// The firmware version check and the gear reset run every time. The method returns false
        /// only when reading the model or setting the pressure type fails.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            // 在初始化时可能会下发相关参数设置指令,这部分内容设定和执行的先后顺序有点问题,因此根据实际情况采用了下面较为混乱的操作方式，但暂时不做改动
            if (argument.ContainInterface(typeof(IPressureController)))
            {
                // The cached ranges are dropped first, because the sensor type or unit may differ
                // from the previous session.
                _ControllerRanges = null;
                _SetPointRange = null;
                _RatedRange = null;

                // Returns the device to its main screen before any reads. The response of this
                // command is not used.
                _DeviceCommInstance.SetDeviceGoBackToMainForm();

                var resultDT = _DeviceCommInstance.GetDeviceModel();

                if (!resultDT.IsCorrect)
                {
                    Cal2Logger.Instance.Info(string.Format(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUNICATEFAILED"), "GetDeviceModel()\r\n" + resultDT.GetContent()));
                    return false;
                }

                // The model must be stored before the SetPressureType call below, because that
                // call switches sensor type only for the SPCH901 model. With the model still
                // UnKnown, an absolute request would fail.
                _DeviceModel = resultDT.Result;

                // Any requested type other than A, including D, is set up as gauge pressure.
                PressureSensorType pressureType = PressureSensorType.G;
                if (argument.PressureType == PressureSensorType.A) pressureType = PressureSensorType.A;
                bool isSPT = ((IPressureController)this).SetPressureType(pressureType);
                if (!isSPT)
                {
                    Cal2Logger.Instance.Info(string.Format(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUNICATEFAILED"), "SetPressureType()"));
                    return false;
                }

                // The UUT unit is kept only when the argument carries a non-empty unit. Otherwise
                // the earlier value stays, and SetPressureControllerUnit may fill it later.
                if (argument.UUTPressureRange != null && argument.UUTPressureRange.Unit != null
                    && argument.UUTPressureRange.Unit != Unit.Empty)
                {
                    uutPressureUnitStr = argument.UUTPressureRange.Unit.ToString();
                }
            }

            string version = ISolutionDeviceInterface.GetDeviceVersion();
            if (!string.IsNullOrEmpty(version))
            {
                string[] verResults = version.ToUpper().Split(new char[] { 'V' });

                if (verResults.Length == 2)
                {
                    Version minVersion = new Version(supplyRemoteModeVersion);
                    Version devVersion = new Version(verResults[1]);

                    _supplyRemoteMode = (devVersion.CompareTo(minVersion) >= 0);
                }
            }

            // The measuring gear is reset on every initialization. A later SetMeasureGear call
            // selects the gear actually used.
            _PresentMeasuringGear = PluseMeasuringGear.AutoRange;

            return true;
        }

        /// <summary>
        /// Locking sends OpenCloseState.Close and unlocking sends OpenCloseState.Open. The method
        /// returns whether the device accepted the command.
        /// </summary>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.SetKeyboardState(isLock ? OpenCloseState.Close : OpenCloseState.Open);

                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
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
                var response = _DeviceCommInstance.Reset();
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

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
        /// In synchronous mode this starts at most one background thread. The thread polls pressure
        /// and the multimeter value every _SyncReceiveInterval milliseconds and raises
        /// OnInstrumentComm with the two values in that order. A second call while the thread
        /// exists does nothing, and in async mode no thread is started.
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {
                if (ISolutionDeviceInterface.IsASyncReceived)
                {
                }
                else
                {
                    if (SyncDataUploadThread == null)
                    {
                        SyncDataUploadThread = new Thread(() =>
                        {
                            while ((true))
                            {
                                System.Threading.Thread.Sleep(_SyncReceiveInterval);

                                // Each getter takes _lock on its own, so commands from other
                                // threads can run between the two reads. A failed read yields an
                                // empty value instead of stopping the loop.
                                var p = ((IPressureGauge)this).GetPressure();
                                var v = ((IMultimeter)this).GetMeasurementValue();

                                if (_OnInstrumentComm != null)
                                {
                                    _OnInstrumentComm(this, new List<MeasureValueBase>() { p, v });
                                }
                            }
                        });
                        // The thread is a background thread, so it does not keep the process alive
                        // once the foreground threads have ended.
                        SyncDataUploadThread.IsBackground = true;
                        SyncDataUploadThread.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Stops the synchronous polling thread and clears the reference, so a later
        /// StartPostbackData call can create a new thread.
        /// </summary>
        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {
                if (ISolutionDeviceInterface.IsASyncReceived)
                {
                    // 启动控制器处于一直发送数据状态不需要下发操作指令
                }
                else
                {
                    if (SyncDataUploadThread != null)
                    {
                        SyncDataUploadThread.Abort();
                        SyncDataUploadThread = null;
                    }
                }
            }
        }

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
            get
            {
                return CommunicationMode.USB;
            }
        }

        /// <summary>
        /// Only builds CommSettings for the chosen mode. No connection is made until Open.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.USB)
            {
                // Vid and Pid are hex strings; for example, "0483" becomes 1155 through
                // Convert.ToUInt16(value, 16). A non-hex string throws FormatException.
                ISolutionDeviceInterface.CommSettings =
                    new Selbera.Comm.Core.UsbCommSettings(
                        Convert.ToUInt16(config.Vid, 16),
                        Convert.ToUInt16(config.Pid, 16),
                        config.Location);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw on malformed text. The retry count is set on
                // the settings object before the object is stored.
                Selbera.Comm.Core.SocketCommSettings commSettings = new Selbera.Comm.Core.SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                commSettings.MaxConnectRetryCount = 4;
                ISolutionDeviceInterface.CommSettings = commSettings;
            }
            else if (config.CommunicationMode == CommunicationMode.Bluetooth)
            {
                // Builds one of two Bluetooth variants: plain BLE, or the BLED variant, which also
                // takes a serial port. Both remove the colons from the MAC address and read the
                // remaining hex digits as a single UInt64. Each variant sets its own WorkMode,
                // which Open checks to apply the Bluetooth receive timeout.
                if (!config.IsBLEDevice)
                {
                    Selbera.Comm.Core.BLECommSettings commSettings = new Selbera.Comm.Core.BLECommSettings(
                         UInt64.Parse(config.BLEMacAddress.Replace(":", ""), NumberStyles.HexNumber),
                         "00035B03-58E6-07DD-021A-08123A000300", "00035B03-58E6-07DD-021A-08123A000301", "00035B03-58E6-07DD-021A-08123A000301", config.AdvVersion);
                    commSettings.WorkMode = Selbera.Comm.Core.CommMode.HPC_BLE;

                    ISolutionDeviceInterface.CommSettings = commSettings;
                }
                else
                {
                    Selbera.Comm.Core.BLEDCommSettings commSettings = new Selbera.Comm.Core.BLEDCommSettings(
                      config.BLEDSerialPort,
                      UInt64.Parse(config.BLEMacAddress.Replace(":", ""), NumberStyles.HexNumber),
                      "00035B03-58E6-07DD-021A-08123A000300", "00035B03-58E6-07DD-021A-08123A000301", "00035B03-58E6-07DD-021A-08123A000301", config.AdvVersion);
                    commSettings.WorkMode = Selbera.Comm.Core.CommMode.HPC_BLED_BLE;

                    ISolutionDeviceInterface.CommSettings = commSettings;
                }
            }
        }

        /// <summary>
        /// Rejects only one case: a multimeter is requested, the UUT is a pressure transmitter with
        /// a sub-type, and that sub-type is neither 10030010 nor 10030020. These are the IDs that
        /// GetTransmitterType maps to PT and HART. Every other argument passes.
        /// </summary>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            if (args.ContainInterface(typeof(IMultimeter)))
            {
                if (args.UUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER && args.SubUUTType != null)
                {
                    if (args.SubUUTType.UUTTypeID == 10030010 || args.SubUUTType.UUTTypeID == 10030020)
                    {
                        return true;
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reports the four primary roles. Other interfaces the class implements, such as
        /// IMultiSource, return false here.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(IPressureSource)) return true;
            else if (type == typeof(IPressureController)) return true;
            else if (type == typeof(IPressureGauge)) return true;
            else if (type == typeof(IMultimeter)) return true;

            return false;
        }

        /// <summary>
        /// Accepts only a host whose ID is exactly "Solvivia". The string comparison is ordinal and
        /// case-sensitive.
        /// </summary>
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            //USB总线
            if (deviceID.Equals("Solvivia")) return true;

            return false;
        }
        #endregion

        #region IDevice Interface

        /// <summary>
        /// The address is fixed at 255 and SetDeviceAddress does nothing, consistent with
        /// SupportDeviceAddress being false.
        /// </summary>
        int IDevice.DeviceAddress
        {
            get { return 255; }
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
            get { return true; }
        }

        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

        Selbera.Comm.Core.CommSettings IDevice.CommSettings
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
        /// Requires CommSettings from InitializeCommunication. A connected previous HPC instance is
        /// closed and replaced, so reopening after a settings change uses the new settings.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }

            try
            {
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected) _DeviceCommInstance.Close();
                _DeviceCommInstance = new HPC(ISolutionDeviceInterface.CommSettings);
                // Retry count for requests on this connection. ImportRecords raises it to 3 and
                // leaves it at that value.
                _DeviceCommInstance.RetryCount = 2;

                //选择蓝牙模式下增加BLE超时时间设置
                if (_DeviceCommInstance.CommInstance.Settings.WorkMode == Selbera.Comm.Core.CommMode.HPC_BLE || _DeviceCommInstance.CommInstance.Settings.WorkMode == Selbera.Comm.Core.CommMode.HPC_BLED_BLE)
                {
                    // Bluetooth links get a ReceiveIdleTimeOut of 500 on the policy. USB and
                    // network connections keep the HPC default.
                    _DeviceCommInstance.Policy.ReceiveIdleTimeOut = 500;
                }

                return _DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                // Any exception while constructing or opening the connection is logged and
                // reported as false instead of being thrown.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        void IDevice.OnBeforeClose() { }

        void IDevice.Close()
        {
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
        /// Switches the device to async mode; the flag makes StartPostbackData and StopDataRecieve
        /// skip the polling thread. This needs Open first, because it subscribes to the current
        /// HPC's CommInstance. A later Open creates a new instance that does not carry this
        /// subscription.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new Selbera.Comm.Core.DataReceivedEventHandler(CommInstance_DataReceived);
        }

        /// <summary>
        /// Runs on the communication layer's DataReceived event. The three guards skip it when the
        /// device is disabled, async mode is off, or an earlier call is still in progress. The
        /// finally block always clears the in-progress flag, even after an exception.
        /// </summary>
        void CommInstance_DataReceived()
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

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // A new delegate for the same method on the same instance compares equal to the one
            // that was added, so -= removes the earlier subscription.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new Selbera.Comm.Core.DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived = false;
        }

        /// <summary>
        /// Disposes only the underlying communication object of the current HPC instance.
        /// </summary>
        void IDisposable.Dispose()
        {
            _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion

        #region IPressureController Interface

        /// <summary>
        /// Read lazily from the internal pressure module as a one-element array and cached. If the
        /// read fails, the property returns null and tries again on the next access.
        /// </summary>
        PressureRange[] IPressureController.ControllerRanges
        {
            get
            {
                lock (_lock)
                {
                    if (_ControllerRanges == null)
                    {
                        var response = _DeviceCommInstance.GetPressureRange_IPM();
                        if (response.IsCorrect)
                        {
                            _ControllerRanges = new PressureRange[1];
                            _ControllerRanges[0] = new PressureRange(response.Result.LowerValue, response.Result.UpperValue, response.Result.Unit.ToString());
                        }
                    }
                }
                return _ControllerRanges;
            }
        }

        /// <summary>
        /// Derived from the first controller range, with the upper limit raised by 5%. Example: 0
        /// to 1000 kPa gives a rated range of 0 to 1050 kPa. An empty range is passed through
        /// unchanged. A null result leaves the cache null, so the next access tries again.
        /// </summary>
        PressureRange IPressureController.RatedRange
        {
            get
            {
                if (_RatedRange == null)
                {
                    PressureRange[] ControllerRnages = ((IPressureController)(this)).ControllerRanges;
                    PressureRange controllerRnage = null;
                    if (ControllerRnages != null && ControllerRnages.Length > 0)
                        controllerRnage = ControllerRnages[0];

                    if (controllerRnage != null && !controllerRnage.IsEmpty())
                        controllerRnage = new PressureRange(controllerRnage.Down.P, controllerRnage.Up.P * 1.05, controllerRnage.Unit);

                    _RatedRange = controllerRnage;
                }
                return _RatedRange;
            }
        }

        /// <summary>
        /// The control set-point range is read lazily and cached like ControllerRanges.
        /// SetTargetPressure rejects every call while this property returns null.
        /// </summary>
        PressureRange IPressureController.SetPointRange
        {
            get
            {
                lock (_lock)
                {
                    if (_SetPointRange == null)
                    {
                        var response = _DeviceCommInstance.GetPressureControlRange();
                        if (response.IsCorrect)
                        {
                            _SetPointRange = new PressureRange(response.Result.LowerValue, response.Result.UpperValue, response.Result.Unit.ToString());
                        }
                    }
                }
                return _SetPointRange;
            }
        }

        /// <summary>
        /// Reports that set-point limits are available without sending any request to the device.
        /// </summary>
        bool IPressureController.GetSetPointLimitsState()
        {
            lock (_lock)
            {
                //PressureController的内量程的压力测量范围已经上下限,不需读取
                return true;
            }
        }

        /// <summary>
        /// There are no excluded bands. With the array empty, the InvalidRange loop in
        /// SetTargetPressure never throws.
        /// </summary>
        PressureRange[] IPressureController.InvalidRange
        {
            get
            {
                return new PressureRange[] { };
            }
        }

        /// <summary>
        /// Returns false both when the device is in another mode and when the request fails.
        /// </summary>
        bool IPressureController.IsControlMode()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetPressureControlMode();
                if (response.IsCorrect)
                {
                    return response.Result == Selbera.Comm.Data.Common.PressureControlMode.Control;
                }
                return false;
            }
        }

        bool IPressureController.SetMeasureMode()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.SetPressureControlMode(Selbera.Comm.Data.Common.PressureControlMode.Measure);
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        bool IPressureController.SetControlMode()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.SetPressureControlMode(Selbera.Comm.Data.Common.PressureControlMode.Control);
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Venting is a control mode on this device, so it uses the same command as the measure and
        /// control modes.
        /// </summary>
        bool IPressureController.Vent()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.SetPressureControlMode(Selbera.Comm.Data.Common.PressureControlMode.Vent);
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        Pressure IPressureController.GetVentPressure()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetVentPressure();
                if (response.IsCorrect)
                {
                    return new Pressure(response.Result.Value, response.Result.Unit.ToString());
                }
                return Pressure.Empty;
            }
        }

        /// <summary>
        /// Zeroes the internal pressure module. IPressureGauge.Zero sends the same command.
        /// </summary>
        bool IPressureController.Zero()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.SetPressureZero_IPM();
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// In test mode nothing is sent. Otherwise the checks run in order: the pressure lies
        /// outside every invalid band, the set-point range is known, and the pressure lies within
        /// that range. Each failed check throws PressureControllerSetPressureException with its own
        /// type. Only after all checks pass is the target sent under the lock.
        /// </summary>
        bool IPressureController.SetTargetPressure(Pressure pressure)
        {
            if (SystemTestDevice.IsTestMode)
            {
                return true;
            }
            PressureRange[] invalidRnage = ((IPressureController)(this)).InvalidRange;
            if (invalidRnage != null)
            {
                for (int i = 0; i < invalidRnage.Length; i++)
                {
                    if (pressure > invalidRnage[i].Down && pressure < invalidRnage[i].Up)
                    {
                        throw new PressureControllerSetPressureException(PressureControllerSetPressureException.ControlExceptionType.NotOnWorkingPoint);
                    }
                }
            }

            PressureRange setPointRange = ((IPressureController)(this)).SetPointRange;

            if (setPointRange != null)
            {
                // A target of exactly 0 skips the range check. Example: with a set-point range of
                // 10 to 100 kPa, 0 passes, 5 throws NotInSetRange, and 50 passes.
                if (pressure.P != 0 && ((pressure < setPointRange.Down) || (pressure > setPointRange.Up)))
                {
                    throw new PressureControllerSetPressureException(PressureControllerSetPressureException.ControlExceptionType.NotInSetRange);
                }
            }
            else
            {
                throw new PressureControllerSetPressureException(PressureControllerSetPressureException.ControlExceptionType.UnknowSetPointRange);
            }

            lock (_lock)
            {
                // The target is sent in the caller's own unit. PressureUnit.Parse turns the unit
                // text into the communication library's unit.
                var targetPresssure = Selbera.Domain.Mechanics.Pressure.Empty;
                targetPresssure.Value = pressure.P;
                targetPresssure.Unit = Selbera.Domain.Mechanics.PressureUnit.Parse(pressure.SUnit);

                var response = _DeviceCommInstance.SetTargetPressure(targetPresssure);
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// On success, the unit also becomes uutPressureUnitStr if InitializeDevice left that field
        /// empty. Later calls keep the earlier UUT unit.
        /// </summary>
        bool IPressureController.SetPressureControllerUnit(string unit)
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.SetPressureUnit_IPM(
                    Selbera.Domain.Mechanics.PressureUnit.Parse(unit));
                if (response.IsCorrect)
                {
                    if (string.IsNullOrEmpty(uutPressureUnitStr)) 
                        uutPressureUnitStr=unit;
                    // The controller range and set point range are reported in the active unit, so
                    // the range caches are cleared after a unit change.
                    _ControllerRanges = null;
                    _SetPointRange = null;
                    _RatedRange = null;
                    return true;
                }
                return false;
            }
        }

        SlewRateType IPressureController.SlewRateType
        {
            get { return SlewRateType.PhysicalValueMode; }
        }

        /// <summary>
        /// Sets the fastest rate the device allows by delegating to SetSlewrate with
        /// SlewRateMode.Upper.
        /// </summary>
        bool IPressureController.SetMaxSlewrateValue()
        {
            bool result = ((IPressureController)(this)).SetSlewrate(SlewRateMode.Upper);
            if (result)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the allowed rate range first and returns false if it is unavailable or empty. The
        /// requested rate is converted into that range's unit and clamped to the range. Example:
        /// with an allowed range of 0.1 to 10 kPa/s, a request of 20 kPa/s is sent as 10 and a
        /// request of 0.05 is sent as 0.1.
        /// </summary>
        bool IPressureController.SetSlewrateValue(Pressure value)
        {
            lock (_lock)
            {
                Selbera.Domain.Mechanics.PressureRange processPressureRange = Selbera.Domain.Mechanics.PressureRange.Empty;
                var processPressureRangeResponse = _DeviceCommInstance.GetPressureRateRange();
                if (processPressureRangeResponse.IsCorrect)
                {
                    processPressureRange = processPressureRangeResponse.Result;
                }

                if (processPressureRange.IsEmpty()) return false;

                var processPressure = value.ToSelbera();
                processPressure = processPressure.ToUnit(processPressureRange.Unit);

                if (!processPressureRange.Contains(processPressure))
                {
                    if (processPressure > processPressureRange.Upper)
                    {
                        processPressure = processPressureRange.Upper;
                    }
                    else if (processPressure < processPressureRange.Lower)
                    {
                        processPressure = processPressureRange.Lower;
                    }
                }

                var response = _DeviceCommInstance.SetPressureRate(processPressure);

                return response.IsCorrect;
            }
        }

        /// <summary>
        /// Picks a rate from the device's allowed range. Upper and Lower send the range limits.
        /// Middle sends half the span, (Upper − Lower) / 2, so a range of 0 to 10 kPa/s gives 5
        /// kPa/s. Any other mode sends Pressure.Empty.
        /// </summary>
        bool IPressureController.SetSlewrate(SlewRateMode mode)
        {
            lock (_lock)
            {
                Selbera.Domain.Mechanics.PressureRange processPressureRange = Selbera.Domain.Mechanics.PressureRange.Empty;
                var processPressureRangeResponse = _DeviceCommInstance.GetPressureRateRange();
                if (processPressureRangeResponse.IsCorrect)
                {
                    processPressureRange = processPressureRangeResponse.Result;
                }

                if (processPressureRange.IsEmpty()) return false;

                Selbera.Domain.Mechanics.Pressure processPressure = Selbera.Domain.Mechanics.Pressure.Empty;
                if (mode == SlewRateMode.Upper)
                    processPressure = processPressureRange.Upper;
                else if (mode == SlewRateMode.Middle)
                    processPressure = new Selbera.Domain.Mechanics.Pressure((processPressureRange.UpperValue -
                        processPressureRange.LowerValue) / 2, processPressureRange.Unit);
                else if (mode == SlewRateMode.Lower)
                    processPressure = processPressureRange.Lower;

                var response = _DeviceCommInstance.SetPressureRate(processPressure);
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the allowed rate range in the device's unit, or PressureRange.Empty if the
        /// request fails.
        /// </summary>
        PressureRange IPressureController.GetSlewrateRange()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetPressureRateRange();
                if (response.IsCorrect)
                {
                    return new PressureRange(response.Result.LowerValue, response.Result.UpperValue, response.Result.Unit.ToString());
                }
                return PressureRange.Empty;
            }
        }

        /// <summary>
        /// Only the SPCH901 model can change sensor type. Other models accept G without any command
        /// and refuse A and D. For SPCH901, the method returns true without sending anything when
        /// the current type already matches or the device reports that it cannot switch. Otherwise
        /// it sends the new type and clears the range caches. If the support check itself fails,
        /// the method still tries to send.
        /// </summary>
        bool IPressureController.SetPressureType(PressureSensorType sensorType)
        {
            if (_DeviceModel != Selbera.Comm.Data.HPC.DeviceModel.SPCH901)
            {
                if (!sensorType.Equals(PressureSensorType.G)) return false;
                return true;
            }

            // An unchanged type needs no command, which also keeps the cached ranges valid.
            if (((IPressureController)(this)).GetPressureType() == sensorType) return true;

            var response = _DeviceCommInstance.CheckSupportSwitchPressureType();
            if (response.IsCorrect && !response.Result) return true;

            lock (_lock)
            {
                // Sensor types not listed below are sent as PressureType.Unknow.
                PressureType pressType = PressureType.Unknow;

                if (sensorType == PressureSensorType.G) pressType = PressureType.GaugePressure;
                else if (sensorType == PressureSensorType.D) pressType = PressureType.DifferentialPressure;
                else if (sensorType == PressureSensorType.A) pressType = PressureType.AbsolutePressure;

                var result = _DeviceCommInstance.SetPressureType_IPM(pressType);

                if (result.IsCorrect)
                {
                    _ControllerRanges = null;
                    _SetPointRange = null;  //传感器类型改变，则量程重新读取
                    _RatedRange = null;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Maps the device's gauge, differential and absolute types to G, D and A. Any other
        /// answer, or a failed read, gives Unknow.
        /// </summary>
        PressureSensorType IPressureController.GetPressureType()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetPressureType_IPM();
                if (response.IsCorrect)
                {
                    if (response.Result == PressureType.GaugePressure)
                        return PressureSensorType.G;
                    if (response.Result == PressureType.DifferentialPressure)
                        return PressureSensorType.D;
                    if (response.Result == PressureType.AbsolutePressure)
                        return PressureSensorType.A;
                    return PressureSensorType.Unknow;
                }
                return PressureSensorType.Unknow;
            }
        }

        Pressure IPressureController.GetTargetPressure()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetTargetPressure();
                if (response.IsCorrect)
                {
                    return new Pressure(response.Result.Value, response.Result.Unit.ToString());
                }
                return Pressure.Empty;
            }
        }

        /// <summary>
        /// Reads one combined frame holding the target, current pressure, electrical value, switch
        /// state, stability and control mode. On failure the result keeps empty pressures,
        /// StableState false and a control mode cast from -1. In test mode it returns random MPa
        /// values between 0 and 1, rounded to three decimals, in Control mode.
        /// </summary>
        PressureControllerMeasureValue IPressureController.GetPressureControllerLiveData()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode)
                {
                    var testRandom = new Random(DateTime.Now.Millisecond);
                    return new PressureControllerMeasureValue(
                    new Pressure(Math.Round(testRandom.NextDouble(), 3), "MPa"),
                    new Pressure(Math.Round(testRandom.NextDouble(), 3), "MPa"),
                    null, null, true, Cal2.MetrologyBase.MeasureValue.PressureControlMode.Control, false, false);
                }

                PressureControllerMeasureValue val = new PressureControllerMeasureValue(
                    Pressure.Empty, Pressure.Empty, null, null, false, (Cal2.MetrologyBase.MeasureValue.PressureControlMode)(-1), false, false);

                // All controller values come from this one response rather than from separate
                // requests.
                var response = _DeviceCommInstance.GetPressureControllerData_AllData();
                if (response.IsCorrect)
                {
                    // The target keeps the device's numeric value but is labelled with
                    // uutPressureUnitStr. The current pressure below, by contrast, is converted
                    // from the device unit into that unit.
                    val.TargetPressure = new Pressure(response.Result.TargetPressure.Value, uutPressureUnitStr);
                    //压力模块采集下来的压力值和量程一般是超出显示范围的高精度数据，所以进行转换时，
                    //各个UUT量程在控制器的单位下的数值一定要能保留小数位后显示，否则误差会被放大
                    val.CurrentPressure = Pressure.ConvertTo (new Pressure(response.Result.CurrentPressure.Value,
                        response.Result.CurrentPressure.Unit.ToString()),
                        Unit.GetUnit(uutPressureUnitStr));
                    val.CurrentElectricalValue = PhysicalQuantity.CreateRightInstance(response.Result.ElectricalValue, response.Result.ElectricalUnit);
                    // Switch action pressures are converted into the UUT unit through
                    // SwitchConvert.
                    val.CurrentSwitchValue = SwitchConvert(response.Result.SwitchValue, Unit.GetUnit(uutPressureUnitStr));
                    val.StableState = response.Result.StableState == PressureStableState.Stable;

                    // Control modes other than the four mapped here keep the -1 placeholder set
                    // above.
                    if (response.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.Control)
                        val.ControlMode = MetrologyBase.MeasureValue.PressureControlMode.Control;
                    else if (response.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.Measure)
                        val.ControlMode = MetrologyBase.MeasureValue.PressureControlMode.Measure;
                    else if (response.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.Vent)
                        val.ControlMode = MetrologyBase.MeasureValue.PressureControlMode.Vent;
                    else if (response.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.AntiVacuum)
                        val.ControlMode = MetrologyBase.MeasureValue.PressureControlMode.AntiVacuum;

                    val.IsFault = response.Result.IsError;
                    val.RangeChangingState = false;
                }
                return val;
            }
        }

        /// <summary>
        /// Returns the unit name as the device reports it, or an empty string if the request fails.
        /// </summary>
        string IPressureController.GetPressureControllerUnit()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetPressureUnit_IPM();
                if (response.IsCorrect)
                {
                    return response.Result.ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Tries external module A first, then B, and describes the first one that answers as
        /// online. Once A is online, its serial number and range decide the result, so B is not
        /// tried if either read fails. Null means no module, no serial number, or no readable
        /// range.
        /// </summary>
        PressureModuleInfo IPressureController.GetExtenalPressureModuleInfo()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.IsOnLine_EPM_A();
                if (response.IsCorrect)
                {
                    PressureModuleInfo resultPresussureModuleInfo = new PressureModuleInfo();

                    var sn = _DeviceCommInstance.FW_EPM_A.GetSN();
                    if (string.IsNullOrEmpty(sn)) return null;
                    resultPresussureModuleInfo.SerialNumber = sn;

                    var pressrangeResponse = _DeviceCommInstance.GetPressureRange_EMP_A();
                    if (pressrangeResponse.IsCorrect)
                    {
                        resultPresussureModuleInfo.Range = new PressureRange(pressrangeResponse.Result.LowerValue, pressrangeResponse.Result.UpperValue, pressrangeResponse.Result.Unit.ToString());
                    }
                    else
                    {
                        return null;
                    }

                    return resultPresussureModuleInfo;
                }


                response = _DeviceCommInstance.IsOnLine_EPM_B();
                if (response.IsCorrect)
                {
                    PressureModuleInfo resultPresussureModuleInfo = new PressureModuleInfo();

                    var sn = _DeviceCommInstance.FW_EPM_B.GetSN();
                    if (string.IsNullOrEmpty(sn)) return null;
                    resultPresussureModuleInfo.SerialNumber = sn;

                    var pressrangeResponse = _DeviceCommInstance.GetPressureRange_EMP_B();
                    if (pressrangeResponse.IsCorrect)
                    {
                        resultPresussureModuleInfo.Range = new PressureRange(pressrangeResponse.Result.LowerValue, pressrangeResponse.Result.UpperValue, pressrangeResponse.Result.Unit.ToString());
                    }
                    else
                    {
                        return null;
                    }

                    return resultPresussureModuleInfo;
                }

                return null;
            }
        }

        PressureModuleInfo IPressureController.GetExtenalPressureStandardDeviceInfo()
        {
            return null;
        }

        /// <summary>
        /// Returns the current control rate as a Pressure, cast to T through object. T must
        /// therefore be Pressure, a base type or an implemented interface; otherwise the cast
        /// throws InvalidCastException. When the read fails, the Pressure is returned unset.
        /// </summary>
        T IPressureController.GetPressureRate<T>()
        {
            lock (_lock)
            {
                var rateResponse = _DeviceCommInstance.GetPressureRate();

                var rate = new Pressure();
                if (rateResponse.IsCorrect)
                {
                    rate.P = rateResponse.Result.Value;
                    rate.Unit = Unit.GetUnit(rateResponse.Result.Unit.Display);
                }
                return (T)(object)rate;
            }
        }

        /// <summary>
        /// Translates the device's switch frame: OpenCloseState.Open maps to SwitchStatus.On, Close
        /// to Off, and anything else to Unknown. This applies to the current state and to both
        /// action records. Each action pressure is converted from the device unit into
        /// uutPressureUnit.
        /// </summary>
        Cal2.MetrologyBase.Electricity.SwitchValue SwitchConvert(Selbera.Comm.Data.Common.SwitchValue switchValue, Unit uutPressureUnit)
        {
            var result = new Cal2.MetrologyBase.Electricity.SwitchValue();

            if (switchValue.CurrentStatus == OpenCloseState.Open)
                result.CurrentStatus = Cal2.MetrologyBase.Electricity.SwitchStatus.On;
            else if (switchValue.CurrentStatus == OpenCloseState.Close)
                result.CurrentStatus = Cal2.MetrologyBase.Electricity.SwitchStatus.Off;
            else
                result.CurrentStatus = Cal2.MetrologyBase.Electricity.SwitchStatus.Unknown;

            if (switchValue.FitstActionValue.SwitchStatus == OpenCloseState.Open)
                result.Status1 = Cal2.MetrologyBase.Electricity.SwitchStatus.On;
            else if (switchValue.FitstActionValue.SwitchStatus == OpenCloseState.Close)
                result.Status1 = Cal2.MetrologyBase.Electricity.SwitchStatus.Off;
            else
                result.Status1 = Cal2.MetrologyBase.Electricity.SwitchStatus.Unknown;

            result.ActionPressure1 = Pressure.ConvertTo(new Pressure(switchValue.FitstActionValue.ActionPressure.Value,
                switchValue.FitstActionValue.ActionPressure.Unit.ToString()), uutPressureUnit);

            if (switchValue.SecondActionValue.SwitchStatus == OpenCloseState.Open)
                result.Status2 = Cal2.MetrologyBase.Electricity.SwitchStatus.On;
            else if (switchValue.SecondActionValue.SwitchStatus == OpenCloseState.Close)
                result.Status2 = Cal2.MetrologyBase.Electricity.SwitchStatus.Off;
            else
                result.Status2 = Cal2.MetrologyBase.Electricity.SwitchStatus.Unknown;

            result.ActionPressure2 = Pressure.ConvertTo(new Pressure(switchValue.SecondActionValue.ActionPressure.Value,
                switchValue.SecondActionValue.ActionPressure.Unit.ToString()), uutPressureUnit);

            return result;
        }

        #endregion

        #region IPressureGauge Interface

        /// <summary>
        /// Only stores the channel; no command is sent. GetPressure reads the internal module
        /// regardless of this value.
        /// </summary>
        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
            _PressureChannelType = channelType;
        }

        /// <summary>
        /// Reads the internal module in its current device unit. Unlike the controller live data,
        /// the result is not converted to the UUT unit.
        /// </summary>
        Pressure IPressureGauge.GetPressure()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetPressure_IPM();
                if (response.IsCorrect)
                {
                    return new Pressure(response.Result.Value, response.Result.Unit.ToString());
                }
                return Pressure.Empty;
            }
        }

        PressureRange IPressureGauge.GetPressureRange()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetPressureRange_IPM();
                if (response.IsCorrect)
                {
                    return new PressureRange(response.Result.LowerValue, response.Result.UpperValue, response.Result.Unit.ToString());
                }
                return PressureRange.Empty;
            }
        }

        /// <summary>
        /// Changes the internal module unit like SetPressureControllerUnit, but leaves the range
        /// caches and uutPressureUnitStr untouched.
        /// </summary>
        bool IPressureGauge.SetPressureUnit(string unit)
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.SetPressureUnit_IPM(
                    Selbera.Domain.Mechanics.PressureUnit.Parse(unit));

                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        bool IPressureGauge.Zero()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.SetPressureZero_IPM();
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        PressureAccuracy IPressureGauge.GetPressureAccuracy() { return null; }

        #endregion

        #region IMultimeter Interface

        List<MeasuringGearBase> IMultimeter.SupportMeasureingGearList
        {
            get { return _SupportMeasureingGearList; }
        }

        MeasuringGearBase IMultimeter.PresentMeasuringGear
        {
            get { return _PresentMeasuringGear; }
        }

        /// <summary>
        /// Convenience overload that passes a four-wire type. The wire type matters only for
        /// resistance, which ChangeToMeasure_OHM accepts only in test mode.
        /// </summary>
        public bool SetMeasureGear(MeasuringGearBase gear)
        {
            return SetMeasureGear(gear,
                Cal2.DomainModel.Temperatures.RTDWireType.Wire4);
        }

        /// <summary>
        /// Dispatches on the gear's runtime type to the matching ChangeToMeasure_* method. Each of
        /// those records the gear in _PresentMeasuringGear only when the device accepts the
        /// command. Gear types not listed here return false.
        /// </summary>
        public bool SetMeasureGear(MeasuringGearBase gear, Cal2.DomainModel.Temperatures.RTDWireType wire)
        {
            bool result = false;

            if (gear is CurrentMeasuringGear)
            {
                result = ChangeToMeasure_A(gear);
            }
            else if (gear is VoltageMeasuringGear)
            {
                result = ChangeToMeasure_V(gear);
            }
            else if (gear is ResistanceMeasuringGear)
            {
                result = ChangeToMeasure_OHM(gear, wire);
            }
            else if (gear is SwitchMeasuringGear)
            {
                result = ChangeToMeasure_Switch(gear);
            }

            return result;
        }

        /// <summary>
        /// The current, resistance and voltage readers all send the same GetMeasureValue command,
        /// so this dispatch only decides between a value and PhysicalQuantity.Empty. A switch gear
        /// falls through to Empty; its state is read with GetSwitchValue instead.
        /// </summary>
        PhysicalQuantity IMultimeter.GetMeasurementValue()
        {
            lock (_lock)
            {
                if (_PresentMeasuringGear is CurrentMeasuringGear)
                {
                    return GetMeasureValue_A();
                }
                else if (_PresentMeasuringGear is ResistanceMeasuringGear)
                {
                    return GetMeasureValue_OHM();
                }
                else if (_PresentMeasuringGear is VoltageMeasuringGear)
                {
                    return GetMeasureValue_V();
                }
                return PhysicalQuantity.Empty;
            }
        }

        Cal2.MetrologyBase.Electricity.SwitchValue IMultimeter.GetSwitchValue()
        {
            lock (_lock)
            {
                return GetMeasureValue_Switch();
            }
        }

        bool IMultimeter.ClearSwitchStatus()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.SwitchZero();
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        #region MultimeterBase

        /// <summary>
        /// Shared reader behind the voltage, current and resistance gears. The device answers for
        /// whichever item the last SetMeasureItem selected. CreateRightInstance builds the quantity
        /// from the returned value and unit.
        /// </summary>
        PhysicalQuantity GetMeasureValueInner()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetMeasureValue();
                if (response.IsCorrect)
                {
                    return PhysicalQuantity.CreateRightInstance(response.Result.Value, response.Result.Unit);
                }
                return PhysicalQuantity.Empty;
            }
        }

        /// <summary>
        /// The gear is accepted only if it is a VoltageMeasuringGear. Only MeasureItem.Voltage is
        /// sent; nothing else from the gear object reaches the device.
        /// </summary>
        protected override bool ChangeToMeasure_V(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                Selbera.Comm.Data.HPC.MeasureItem item = Selbera.Comm.Data.HPC.MeasureItem.None;
                if (gear is VoltageMeasuringGear) item = Selbera.Comm.Data.HPC.MeasureItem.Voltage;
                else return false;

                var response = _DeviceCommInstance.SetMeasureItem(item);
                if (response.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        protected override PhysicalQuantity GetMeasureValue_V()
        {
            return GetMeasureValueInner();
        }

        /// <summary>
        /// Sends nothing. Returns true in test mode and false otherwise, so _PresentMeasuringGear
        /// never becomes a resistance gear here.
        /// </summary>
        protected override bool ChangeToMeasure_OHM(MeasuringGearBase gear, Cal2.DomainModel.Temperatures.RTDWireType wireType)
        {
            if (SystemTestDevice.IsTestMode) return true;

            lock (_lock)
            {
                return false;
            }
        }

        protected override PhysicalQuantity GetMeasureValue_OHM()
        {
            return GetMeasureValueInner();
        }

        protected override bool ChangeToMeasure_A(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                Selbera.Comm.Data.HPC.MeasureItem item = Selbera.Comm.Data.HPC.MeasureItem.None;
                if (gear is CurrentMeasuringGear) item = Selbera.Comm.Data.HPC.MeasureItem.Current;
                else return false;

                var response = _DeviceCommInstance.SetMeasureItem(item);
                if (response.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        protected override PhysicalQuantity GetMeasureValue_A()
        {
            return GetMeasureValueInner();
        }

        protected override bool ChangeToMeasure_Switch(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                Selbera.Comm.Data.HPC.MeasureItem item = Selbera.Comm.Data.HPC.MeasureItem.None;
                if (gear is SwitchMeasuringGear) item = Selbera.Comm.Data.HPC.MeasureItem.Switch;
                else return false;

                var response = _DeviceCommInstance.SetMeasureItem(item);
                if (response.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The switch state comes from the same combined frame as GetPressureControllerLiveData. A
        /// failed read returns null, whereas the value getters return Empty.
        /// </summary>
        protected override Cal2.MetrologyBase.Electricity.SwitchValue GetMeasureValue_Switch()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetPressureControllerData_AllData();
                if (response.IsCorrect)
                {
                    var allData = response.Result;
                    return SwitchConvert(allData.SwitchValue, Unit.GetUnit(uutPressureUnitStr));
                }
                return null;
            }
        }

        #endregion

        #region IMultiSource Interface

        /// <summary>
        /// 支持的源类型,如电压.电流
        /// </summary>
        List<SourceType> IMultiSource.SupportSourceTypes
        {
            get { return _SupportSourceTypes; }
        }

        /// <summary>
        /// 当前源类型
        /// </summary>
        SourceType IMultiSource.CurrentSourceType
        {
            get { return _CurrentSourceType; }
        }

        /// <summary>
        /// Reports MilliAmpere and Voltage24 as contained, matching _SupportSourceTypes.
        /// </summary>
        bool IMultiSource.IsContainSourceType(SourceType type)
        {
            if (type == SourceType.MilliAmpere) return true;
            else if (type == SourceType.Voltage24) return true;

            return false;
        }

        /// <summary>
        /// Only MilliAmpere sends a command. Any other type, including Voltage24, returns false
        /// without changing _CurrentSourceType.
        /// </summary>
        bool IMultiSource.SetSourceType(SourceType type)
        {
            lock (_lock)
            {
                Selbera.Comm.Data.HPC.SourceItem si = Selbera.Comm.Data.HPC.SourceItem.None;
                if (type == SourceType.MilliAmpere) si = Selbera.Comm.Data.HPC.SourceItem.MilliAmpere;
                else return false;

                var response = _DeviceCommInstance.SetSourceItem(si);
                if (response.IsCorrect)
                {
                    _CurrentSourceType = type;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Accepts only quantities already in mA; other units return false rather than being
        /// converted. Example: 12 mA is sent as 12 mA, while the same current given in A is
        /// refused.
        /// </summary>
        bool IMultiSource.SetSourceValue(PhysicalQuantity value)
        {
            lock (_lock)
            {
                if (value.Unit != Selbera.Domain.Electricity.CurrentUnit.mA) return false;

                var response = _DeviceCommInstance.SetCurrent(
                    new Selbera.Domain.Electricity.Current(value.Value, Selbera.Domain.Electricity.CurrentUnit.mA));
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Reads the source current without taking _lock. It returns null on failure, whereas
        /// GetSourceValues returns a list holding PhysicalQuantity.Empty.
        /// </summary>
        PhysicalQuantity IMultiSource.GetSourceValue()
        {
            var response = _DeviceCommInstance.GetSourceCurrent();
            if (response.IsCorrect)
            {
                return new PhysicalQuantity(response.Result.Value, 
                    response.Result.Unit);
            }
            return null ;
        }

        List<PhysicalQuantity> IMultiSource.GetSourceValues()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetSourceCurrent();
                if (response.IsCorrect)
                {
                    return new List<PhysicalQuantity>()
                    { 
                        new PhysicalQuantity(response.Result.Value, 
                        response.Result.Unit) 
                    };
                }
            }
            return new List<PhysicalQuantity>() { PhysicalQuantity.Empty };
        }

        bool IMultiSource.SetSourceValue(PhysicalQuantity source, PhysicalQuantity frequency)
        {
            return false;
        }

        bool IMultiSource.SupportStandbyFunction
        {
            get { return false; }
        }

        /// <summary>
        /// Standby drives the current source to 0 mA, even though SupportStandbyFunction reports
        /// false.
        /// </summary>
        bool IMultiSource.Standby()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.SetCurrent(new Selbera.Domain.Electricity.Current(0, Selbera.Domain.Electricity.CurrentUnit.mA));
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        #region IFieldbusTransmitter Interface

        /// <summary>
        /// Only HART (10030020) talks to the device. The other known IDs report success without any
        /// command, and unknown IDs return false. The reConnect and cancellation arguments are not
        /// read.
        /// </summary>
        bool IFieldbusTransmitter.ConnectTransmitter(int transmitterTypeID, bool reConnect, System.Threading.CancellationTokenSource cancellationTokenSource)
        {
            lock (_lock)
            {
                bool result = false;
                switch (transmitterTypeID)
                {
                    case 10030010:
                        result = true;
                        break;
                    case 10030020:
                        // If a HART device is already listed, an answer to GetHartDeviceInfo means
                        // it is connected. Otherwise the first listed device is connected.
                        var response = _DeviceCommInstance.GetHartDevices();
                        if (response.IsCorrect && response.Result.Count > 0)
                        {
                             var deviceInfoResponse = _DeviceCommInstance.GetHartDeviceInfo();
                            if (deviceInfoResponse .IsCorrect )
                            {
                                result = true;
                            }
                            else
                            {
                                var connResult = _DeviceCommInstance.ConnectHartDevice(response.Result[0]);
                                if (connResult.IsCorrect)
                                {
                                    result = true;
                                }
                            }
                        }
                        else
                        {
                            // With no device listed, the loop is powered from the transmitter
                            // circuit supply, a search is started, and the list is polled every
                            // 300 ms. index starts at -1 and the loop stops once it passes 10, so
                            // there are at most 12 polls, about 3.6 s. Breaking out on a found
                            // device leaves index at 10 or less.
                            _DeviceCommInstance.SetHartSupplyMode(Selbera.Comm.Data.Common.PowerSupplyMode.SupplyTransmitterCircuit);
                            _DeviceCommInstance.SearchHart(SearchState.Start);

                            int index = -1;
                            do
                            {
                                System.Threading.Thread.Sleep(300);
                                response = _DeviceCommInstance.GetHartDevices();

                                if (response.IsCorrect && response.Result.Count > 0)
                                {
                                    break;
                                }
                                index += 1;
                            }
                            while (!(index > 10));

                            // index ≤ 10 means the poll loop broke on a found device, so Result[0]
                            // exists.
                            if (index <= 10)
                            {
                                var connResult = _DeviceCommInstance.ConnectHartDevice(response.Result[0]);

                                if (connResult.IsCorrect)
                                {
                                    result = true;
                                    index = -1;
                                    // 因为ConnectHartDevice的指令并不代表真正连接完成，需要获取其他命令判断是否真正连接，否则可能会连续下发ConnectHartDevice的指令，导致错误
                                    // 等待时间最多1分钟
                                    do
                                    {
                                        // index is reused for this wait loop. Each check waits 500
                                        // ms, and 121 checks pass before index reaches 120, about
                                        // 60.5 s in all. result is already true at this point,
                                        // even if no check succeeds.
                                        System.Threading.Thread.Sleep(500);
                                        bool isConn = _DeviceCommInstance.GetHartDeviceInfo().IsCorrect;
                                        index += 1;

                                        if (isConn)
                                            break;
                                    }
                                    while (index < 120);
                                }
                            }
                        }
                        break;
                    case 10030030:
                        result = true;
                        break;
                    case 30002040:
                        result = true;
                        break;
                }

                return result;
            }
        }

        /// <summary>
        /// Only HART checks the device, by whether GetHartDeviceInfo answers. The other known IDs
        /// are treated as online and unknown IDs as offline.
        /// </summary>
        bool IFieldbusTransmitter.IsTransmitterOnline(int transmitterTypeID)
        {
            lock (_lock)
            {
                bool result = false;
                switch (transmitterTypeID)
                {
                    case 10030010:
                        result = true;
                        break;
                    case 10030020:
                        var response = _DeviceCommInstance.GetHartDeviceInfo();
                        if (response.IsCorrect)
                        {
                            result = true;
                        }
                        break;
                    case 10030030:
                        result = true;
                        break;
                    case 30002040:
                        result = true;
                        break;
                }

                return result;
            }
        }

        /// <summary>
        /// Connects first, then fills in details only for HART; other IDs return null even when
        /// connected. The HART answer holds ';'-separated groups of '|'-separated fields. The
        /// identity group gives tag, manufacturer and name at 0 to 2. The device group gives the
        /// serial number at 0 and the resolution at 4. The range group gives the unit at 0, lower
        /// at 1, upper at 2 and transfer function at 4.
        /// </summary>
        TransmitterDeviceInfo IFieldbusTransmitter.GetTransmitterDeviceInfo(int transmitterTypeID)
        {
            lock (_lock)
            {
                TransmitterDeviceInfo result = null;
                if (((IFieldbusTransmitter)this).ConnectTransmitter(transmitterTypeID, false, null))
                {
                    switch (transmitterTypeID)
                    {
                        case 10030010:
                            break;
                        case 10030020:
                            var response = _DeviceCommInstance.GetHartDeviceAllInfo();
                            if (response.IsCorrect)
                            {
                                string[] groups = response.Result.Split(new char[] { ';' });
                                if (groups.Length > 2)
                                {
                                    string[] identityInfo = groups[0].Split(new char[] { '|' });
                                    string[] deviceInfo = groups[1].Split(new char[] { '|' });
                                    string[] rangeInfo = groups[2].Split(new char[] { '|' });

                                    // Each group must have more fields than the highest index read
                                    // from it. Parse failures in the numbers or the unit are
                                    // caught and give null.
                                    if (identityInfo.Length > 3 && deviceInfo.Length > 4 && rangeInfo.Length > 4)
                                    {
                                        try
                                        {
                                            result = new TransmitterDeviceInfo();
                                            result.Tag = identityInfo[0];
                                            result.Manufacturer = identityInfo[1];
                                            result.Name = identityInfo[2];
                                            result.SerialNumber = deviceInfo[0];
                                            result.Range = new PressureRange(double.Parse(rangeInfo[1]), double.Parse(rangeInfo[2]),
                                                Cal2.MetrologyBase.PressureUnit.Parse(rangeInfo[0]));
                                            result.Resolution = double.Parse(deviceInfo[4]);
                                            // A transfer-function field containing "0" or "Linear"
                                            // is read as Linear, and anything else as Square. For
                                            // example, "10" contains "0" and counts as Linear.
                                            result.TransferFunction = (rangeInfo[4].Contains("0") || rangeInfo[4].Contains("Linear"))
                                                ? Cal2.DomainModel.TransferFunction.Linear : Cal2.DomainModel.TransferFunction.Square;
                                        }
                                        catch
                                        {
                                            result = null;
                                        }
                                    }
                                }
                            }
                            break;
                        case 10030030:
                            break;
                        case 30002040:
                            break;
                    }
                }
                return result;
            }
        }

        bool IFieldbusTransmitter.DisconnectTransmitter(int transmitterTypeID)
        {
            return true;
        }

        #endregion

        #region IInstallDriver Interface

        USBDeviceStatus IInstallDriver.GetDeviceStatus()
        {
            return DriverInstaller.GetDeviceStatus();
        }

        bool IInstallDriver.EnableAutoInstallDriver
        {
            get { return true; }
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

        #region IHARTTransmitter Interface

        /// <summary>
        /// PV, AO and percent of range are read from the connected HART device. LOOP reads the
        /// calibrator's own measurement instead. An unknown ID falls back to PV. Failed reads
        /// return PhysicalQuantity.Empty.
        /// </summary>
        PhysicalQuantity IHARTTransmitter.GetHARTProcessValue(int hartProcessTypeID)
        {
            lock (_lock)
            {
                PhysicalQuantity value = PhysicalQuantity.Empty;

                Selbera.Comm.HartProtocal.HartProcessItem processItem = Selbera.Comm.HartProtocal.HartProcessItem.PV;
                if (hartProcessTypeID == HART.PV.ID)
                {
                    processItem = Selbera.Comm.HartProtocal.HartProcessItem.PV;
                }
                else if (hartProcessTypeID == HART.AO.ID)
                {
                    processItem = Selbera.Comm.HartProtocal.HartProcessItem.AO;
                }
                else if (hartProcessTypeID == HART.Percent.ID)
                {
                    processItem = Selbera.Comm.HartProtocal.HartProcessItem.PercentOfRange;
                }
                else if (hartProcessTypeID == HART.LOOP.ID)
                {
                    var response1 = _DeviceCommInstance.GetMeasureValue();
                    if (response1.IsCorrect)
                    {
                        value = PhysicalQuantity.CreateRightInstance(response1.Result.Value, response1.Result.Unit);
                    }
                    return value;
                }

                var response = _DeviceCommInstance.GetHartDeviceProcessInfo(processItem);
                if (response.IsCorrect)
                {
                    value = PhysicalQuantity.CreateRightInstance(response.Result.Value, response.Result.Unit);
                }
                return value;
            }
        }

        /// <summary>
        /// Parameters are accepted without sending anything, so the parameter loop in
        /// IHartProcessValue.GetHARTProcessValue never stops on them.
        /// </summary>
        bool IHARTTransmitter.SetHARTParameter(string parameterID, string parameterValue)
        {
            lock (_lock)
            {
                return true;
            }
        }

        bool IHARTTransmitter.SetHartProcessDisplay(Selbera.Comm.HartProtocal.HartProcessItem item)
        {
            lock (_lock)
            {
                return true;
            }
        }

        #endregion

        #region IHartProcessValue Interface

        /// <summary>
        /// Full sequence for one HART reading: connect with reconnect requested, apply the
        /// parameters, read the value, then switch the device back to mA measurement. If connecting
        /// fails, Empty is returned without switching back.
        /// </summary>
        PhysicalQuantity IHartProcessValue.GetHARTProcessValue(string dutId, int hartProcessTypeID, Dictionary<string, string> parameters)
        {
            PhysicalQuantity value = PhysicalQuantity.Empty;

            //连接传变
            if (!((IFieldbusTransmitter)this).ConnectTransmitter(10030020, true, null))
            {
                return value;
            }

            foreach (var kv in parameters)
            {
                if (!((IHARTTransmitter)this).SetHARTParameter(kv.Key, kv.Value))
                {
                    return value;
                }
            }

            value = ((IHARTTransmitter)this).GetHARTProcessValue(hartProcessTypeID);

            //返回现场测量模式
            Selbera.Comm.Devices.iResponse response;
            // Retries ChangeToMeasure_mA until it succeeds, returns null, or six calls have been
            // made. That is the first call plus five retries, made while ++index stays at 5 or
            // less.
            int index = 0;
            do
            {
                response = _DeviceCommInstance.ChangeToMeasure_mA();
            }
            while (response != null && !(response.IsCorrect) && !(++index > 5));

            return value;
        }

        #endregion

        #region IHartTransmitterRemoteComm Interface

        /// <summary>
        /// Set by InitializeDevice from the firmware version, and false until then.
        /// </summary>
        bool IHartTransmitterRemoteComm.SupplyRemoteMode
        {
            get { return _supplyRemoteMode; }
        }

        /// <summary>
        /// Passes the requested supply mode straight to the communication layer and returns its
        /// result.
        /// </summary>
        bool IHartTransmitterRemoteComm.StartRemoteMode(Selbera.Comm.HartProtocal.PowerSupplyMode supplyMode)
        {
            lock (_lock)
            {
                bool result = _DeviceCommInstance.StartRemoteMode(supplyMode);
                if (result)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// There is nothing to close on this device, so the method reports success without sending
        /// anything.
        /// </summary>
        bool IHartTransmitterRemoteComm.CloseRemoteMode()
        {
            return true;
        }

        Selbera.Comm.HartProtocal.PowerSupplyMode IHartTransmitterRemoteComm.GetDefaultPowerSupplyMode
        {
            get { return Selbera.Comm.HartProtocal.PowerSupplyMode.NoSupplyForTransmitter; }
        }

        Selbera.Comm.HartProtocal.PowerSupplyMode IHartTransmitterRemoteComm.GetPowerSupplyModeWithMultiplex
        {
            get { return Selbera.Comm.HartProtocal.PowerSupplyMode.NoSupplyForTransmitter; }
        }

        HartIdentifier IHartTransmitterRemoteComm.Polling()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.Polling();
            }
        }

        /// <summary>
        /// Wraps the output information together with the identifier. Returns null when the
        /// communication layer returns nothing.
        /// </summary>
        HartDeviceInfo IHartTransmitterRemoteComm.GetDeviceInfo(HartIdentifier identifier)
        {
            lock (_lock)
            {
                var outputInfo = _DeviceCommInstance.GetDeviceInfo(identifier);
                if (outputInfo != null)
                {
                    return new HartDeviceInfo(identifier, outputInfo);
                }
                return null;
            }
        }

        /// <summary>
        /// An empty value from the communication layer maps to PhysicalQuantity.Empty. Otherwise
        /// the value is rebuilt using the text of its unit.
        /// </summary>
        PhysicalQuantity IHartTransmitterRemoteComm.GetHARTProcessValue(HartIdentifier identifier, Selbera.Comm.HartProtocal.HartProcessItem item)
        {
            lock (_lock)
            {
                PhysicalQuantity value = PhysicalQuantity.Empty;

                var v = _DeviceCommInstance.GetHARTProcessValue(identifier, item);
                if (!v.IsEmpty())
                {
                    string unitStr = v.Unit.ToString();
                    value = PhysicalQuantity.CreateRightInstance(v.Value, v.Unit.ToString());
                }

                return value;
            }
        }

        #endregion

        #region IPressureTransmitterAdditionalPowerSupply Interface

        /// <summary>
        /// The extra transmitter supply is the 24 V output for every transmitter type; the argument
        /// is not used.
        /// </summary>
        bool IPressureTransmitterAdditionalPowerSupply.SetAdditionalPowersupply(int transmitterType)
        {
            return ((I24VPower)this).Open24V(true);
        }

        #endregion

        #region IDigitalBarometer Interface
        /// <summary>
        /// Barometer presence is inferred from the same switch-support check that SetPressureType
        /// uses. A failed request means no barometer.
        /// </summary>
        bool IDigitalBarometer.IsExist()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.CheckSupportSwitchPressureType();

                if (response.IsCorrect)
                {
                    return response.Result;
                }
                return false;
            }
        }

        bool IDigitalBarometer.SetScreenDisplay()
        {
            lock (_lock)
            {
                return true;
            }
        }

        string IDigitalBarometer.GetSerialNumber()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetAtmosSensorSN();
                if (response.IsCorrect)
                {
                    return response.Result;
                }
                return string.Empty;
            }
        }

        string IDigitalBarometer.GetModel()
        {
            lock (_lock)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Accepted without any command, so the barometer unit on the device does not change.
        /// SetScreenDisplay and GetModel likewise send nothing.
        /// </summary>
        bool IDigitalBarometer.SetBarometerUnit(string unit)
        {
            lock (_lock)
            {
                return true;
            }
        }

        /// <summary>
        /// Reads the atmospheric sensor and converts the library pressure with ToACal. Returns
        /// Empty on failure.
        /// </summary>
        Pressure IDigitalBarometer.GetBarometerPressure()
        {
            lock (_lock)
            {
                //此处应该获取大气压模块数据而非SPT数据
                var response = _DeviceCommInstance.GetAtmosSensor();
                if (response.IsCorrect)
                {
                    return response.Result.ToACal();
                }
                return Pressure.Empty;
            }
        }

        /// <summary>
        /// An empty device range is treated the same as a failed request.
        /// </summary>
        PressureRange IDigitalBarometer.GetBarometerRange()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetATMRange();
                if (response.IsCorrect && !response.Result.IsEmpty())
                {
                    return new PressureRange(response.Result.LowerValue, response.Result.UpperValue, response.Result.Unit.Display);
                }
                return PressureRange.Empty;
            }
        }

        #endregion

        #region IATMUserCalibration Interface

        /// <summary>
        /// Only multi-point calibration is offered. GetDefaultCalibrationPoints returns points for
        /// this type and an empty list for any other.
        /// </summary>
        List<ATMCalibrationType> IATMUserCalibration.GetSupportedCalibrationType()
        {
            return new List<ATMCalibrationType>() { ATMCalibrationType.MultiPoint };
        }

        /// <summary>
        /// Builds two points from the device's stored user calibration. ListStands[i] becomes the
        /// reference and ListPoints[i] the actual value, both labelled kPa. A failed request
        /// returns null.
        /// </summary>
        PressureCalibrationData IATMUserCalibration.GetCalibraionData()
        {
            lock (_lock)
            {
                var resp = _DeviceCommInstance.GetAtmosUsaerPCalData();
                if (resp.IsCorrect)
                {
                    var calData = resp.Result;

                    PressureCalibrationData data = new PressureCalibrationData();
                    data.Datas = new ObservableCollection<Cal2.MetrologyBase.PressureCalibrationPointData>();
                    // ex.：2020-11-28 、2020-1-2
                    DateTime parsedTime;
                    // The format "yyyy-M-d" accepts one- or two-digit months and days. A failed
                    // parse leaves CalibrationDate unset rather than failing the read.
                    if (DateTime.TryParseExact(string.Format("{0}-{1}-{2}", calData.Year, calData.Month, calData.Day), "yyyy-M-d", null, DateTimeStyles.None, out parsedTime))
                        data.CalibrationDate = parsedTime;

                    // Exactly two points are read, matching the two points SetCalibrationData
                    // writes.
                    for (int i = 0; i < 2; i++)
                    {
                        data.Datas.Add(new Cal2.MetrologyBase.PressureCalibrationPointData()
                        {
                            Index = i + 1,
                            ReferenceValue = calData.ListStands[i],
                            ActualValue = calData.ListPoints[i],
                            StrUnit = "kPa"
                        });
                    }

                    return data;
                }
                return null;
            }
        }

        /// <summary>
        /// Reads the raw sensor value in kPa. The type argument is not used, and NaN is reported as
        /// Pressure.Empty.
        /// </summary>
        Pressure IATMUserCalibration.GetOriginalValue(ATMCalibrationType type)
        {
            lock (_lock)
            {
                var resp = _DeviceCommInstance.GetBMP280_OriginalAtmosphere();
                if (resp.IsCorrect && !double.IsNaN(resp.Result))
                {
                    return new Pressure(resp.Result, "kPa");
                }

                return Pressure.Empty;
            }
        }

        /// <summary>
        /// The defaults are 60 and 110 kPa, with set point and reference equal. Actual values are
        /// left for the calibration to fill in.
        /// </summary>
        List<PressureCalibrationPointData> IATMUserCalibration.GetDefaultCalibrationPoints(ATMCalibrationType type)
        {
            if (type == ATMCalibrationType.MultiPoint)
            {
                return new List<Cal2.MetrologyBase.PressureCalibrationPointData>()
                {
                    new PressureCalibrationPointData()
                    {
                        Index = 1,
                        SetPointValue = 60,
                        ReferenceValue = 60,
                        StrUnit = "kPa"
                    },
                    new PressureCalibrationPointData()
                    {
                        Index = 2,
                        SetPointValue = 110,
                        ReferenceValue = 110,
                        StrUnit = "kPa"
                    }
                };
            }
            else
            {
                return new List<Cal2.MetrologyBase.PressureCalibrationPointData>();
            }
        }

        bool IATMUserCalibration.SetCalibrationData(PressureCalibrationData calData)
        {
            lock (_lock)
            {
                if (calData == null || calData.Datas == null || calData.Datas.Count < 2) return false;

                // Any previous user calibration is cancelled before writing. Its response is not
                // used, so the method goes on to the write even if the cancel fails.
                _DeviceCommInstance.PCalAtmos_UserCancelCal();

                DateTime time = DateTime.Now;
                // Only the first two points are used. All values are converted to kPa, and today's
                // date is stored with them. With fewer than two points the method has already
                // returned without cancelling or writing anything.
                if (calData.Datas.Count > 1)
                {
                    var point1 = calData.Datas[0];
                    // Each value is converted from its own point's unit to kPa. Example: a point
                    // with StrUnit "MPa" and an actual value of 0.1 becomes 100 kPa.
                    double actual1 = UnitConverter.TransferUnit(point1.ActualValue.Value, Unit.GetUnit(point1.StrUnit), Unit.GetUnit("kPa"));
                    double std1 = UnitConverter.TransferUnit(point1.ReferenceValue.Value, Unit.GetUnit(point1.StrUnit), Unit.GetUnit("kPa"));

                    var point2 = calData.Datas[1];
                    double actual2 = UnitConverter.TransferUnit(point2.ActualValue.Value, Unit.GetUnit(point2.StrUnit), Unit.GetUnit("kPa"));
                    double std2 = UnitConverter.TransferUnit(point2.ReferenceValue.Value, Unit.GetUnit(point2.StrUnit), Unit.GetUnit("kPa"));

                    return _DeviceCommInstance.PCalAtmos_UserCal(std1, actual1, std2, actual2, time.Year, time.Month, time.Day).IsCorrect;
                }
                return false;
            }
        }

        /// <summary>
        /// Restoring uses the same cancel command that runs before a new calibration is written.
        /// </summary>
        bool IATMUserCalibration.RestoreCalibrationData()
        {
            lock (_lock)
            {
                var resp = _DeviceCommInstance.PCalAtmos_UserCancelCal();
                return resp.IsCorrect;
            }
        }

        #endregion

        #region IGetInnerPressureModuleInfo Interface

        /// <summary>
        /// Describes the internal module as a one-item list. Returns null if the module is offline,
        /// has no serial number, or its range cannot be read.
        /// </summary>
        List<PressureModuleInfo> IGetInnerPressureModuleInfo.GetInnerPressureModuleInfo()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.IsOnLine_IPM();
                if (response.IsCorrect)
                {
                    PressureModuleInfo resultPresussureModuleInfo = new PressureModuleInfo();

                    var sn = _DeviceCommInstance.FW_IPM.GetSN();
                    if (string.IsNullOrEmpty(sn)) return null;
                    resultPresussureModuleInfo.SerialNumber = sn;

                    var pressrangeResponse = _DeviceCommInstance.GetPressureRange_IPM();
                    if (pressrangeResponse.IsCorrect)
                    {
                        resultPresussureModuleInfo.Range = new PressureRange(pressrangeResponse.Result.LowerValue, pressrangeResponse.Result.UpperValue, pressrangeResponse.Result.Unit.ToString());
                    }
                    else
                    {
                        return null;
                    }

                    return new List<PressureModuleInfo> { resultPresussureModuleInfo };
                }
                return null;
            }
        }

        #endregion

        #region IGetMultipleExternalPressureModuleInfo Interface

        /// <summary>
        /// Uses only entries 2 and 3 of the module list, as Pressure0 and Pressure1, and needs at
        /// least four entries. Invalid entries are skipped. A list is returned in every case, empty
        /// when nothing qualifies or the request fails.
        /// </summary>
        List<PressureModuleInfo> IGetMultipleExternalPressureModuleInfo.GetMultipleExternalPressureModuleInfo()
        {
            lock (_lock)
            {
                var result = new List<PressureModuleInfo>();
                var allInfoResp = _DeviceCommInstance.GetAllModulesInfo();
                if (allInfoResp.IsCorrect)
                {
                    var infoList = allInfoResp.Result;

                    if (infoList.Count >= 4)
                    {
                        var item0 = infoList[2];
                        if (item0.IsValid)
                        {
                            PressureModuleInfo resultPresussureModuleInfo = new PressureModuleInfo();
                            resultPresussureModuleInfo.Position = PressureModulePosition.Pressure0;
                            resultPresussureModuleInfo.SerialNumber = item0.SN;
                            resultPresussureModuleInfo.Name = item0.ModuleVersion;
                            resultPresussureModuleInfo.Range = new PressureRange(item0.Down, item0.Up, item0.Unit.Display);
                            result.Add(resultPresussureModuleInfo);
                        }
                        var item1 = infoList[3];
                        if (item1.IsValid)
                        {
                            PressureModuleInfo resultPresussureModuleInfo = new PressureModuleInfo();
                            resultPresussureModuleInfo.Position = PressureModulePosition.Pressure1;
                            resultPresussureModuleInfo.SerialNumber = item1.SN;
                            resultPresussureModuleInfo.Name = item1.ModuleVersion;
                            resultPresussureModuleInfo.Range = new PressureRange(item1.Down, item1.Up, item1.Unit.Display);
                            result.Add(resultPresussureModuleInfo);
                        }
                    }
                }
                return result;
            }
        }
        #endregion

        #region IMeasuringCapability Interface

        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get
            {
                return typeof(IPressureGauge);
            }
        }

        #endregion

        #region IPressureSource Interface

        string IPressureSource.WorkMedium
        {
            get
            {
                return WorkMediumHelper.Air;
            }
        }

        #endregion

        #region IFastReadingPressure Interface

        /// <summary>
        /// Only stored; nothing in this class reads it or sends it to the device.
        /// </summary>
        int IFastReadingPressure.Frequency { get; set; }

        bool IFastReadingPressure.SetFastReadingMode(bool enable)
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.SetQuickReadingPressureMode(enable);

                return response.IsCorrect;
            }
        }

        /// <summary>
        /// Sets the label unit for samples, then switches the mode. The unit is not sent to the
        /// device, so samples keep the device's numbers and only take this unit's name.
        /// </summary>
        bool IFastReadingPressure.SetFastReadingMode(bool enable, Unit fastReadingPressureUnit)
        {
            if (fastReadingPressureUnit == null
                || fastReadingPressureUnit == Unit.Empty)
            {
                _FastReadingPressureUnit = PressureUnit.kPa;
            }
            else
            {
                _FastReadingPressureUnit = fastReadingPressureUnit;
            }

            return ((IFastReadingPressure)this).SetFastReadingMode(enable);
        }

        /// <summary>
        /// Each value from GetMultiPressure is labelled with _FastReadingPressureUnit without
        /// conversion. Returns null on failure.
        /// </summary>
        List<Pressure> IFastReadingPressure.GetUnreadingPressureValue()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetMultiPressure();
                if (response.IsCorrect)
                {
                    var list = new List<Pressure>();

                    for (int i = 0; i < response.Result.Count; i++)
                    {
                        Selbera.Domain.Mechanics.Pressure xp = response.Result[i];
                        Pressure p = new Pressure(xp.Value, _FastReadingPressureUnit.Name);
                        list.Add(p);
                    }

                    return list;
                }
                return null;
            }
        }

        /// <summary>
        /// Spreads timestamps evenly between the end of the previous batch and now. If there is no
        /// previous batch, or it is more than 3 s old, the start is taken as 1 s ago. Example: 10
        /// samples with the last batch 1 s ago give 100 ms steps, so sample i gets start + i × (100
        /// + r) ms. A failed or empty read returns an empty list and leaves _lastTime unchanged.
        /// </summary>
        List<PressureWithTimestamp> IFastReadingPressure.GetUnreadingPressureWithTimestamp(bool isEnableTimeRandom=true)
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetMultiPressure();

                if (!response.IsCorrect||response.Result ==null||response.Result.Count == 0)
                    return new List<PressureWithTimestamp>();
                List<Selbera.Domain.Mechanics.Pressure> result = response.Result;
                List<PressureWithTimestamp> list = new List<PressureWithTimestamp>(result.Count);
                DateTime utcNow = DateTime.UtcNow;
                if (this._lastTime == DateTime.MinValue || (utcNow - this._lastTime).TotalSeconds > 3.0)
                {
                    this._lastTime = utcNow.AddSeconds(-1.0);
                }
                double totalMilliseconds = (utcNow - this._lastTime).TotalMilliseconds;
                double num = totalMilliseconds / result.Count;
                for (int i = 0; i < result.Count; i++)
                {
                    var xp = result[i];
                    Pressure p = new Pressure(xp.Value, _FastReadingPressureUnit.Name);

                    // Random.Next(-5, 5) excludes 5, so r ranges from -5 to 4 ms. r is multiplied
                    // by i together with the step, so later samples in a batch move further from
                    // an even spacing.
                    var random = isEnableTimeRandom ? _random.Next(-5, 5) : 0;

                    double milliseconds = num + random;
                    list.Add(new PressureWithTimestamp
                    {
                        PressureData = p,
                        Timestamp = this._lastTime.AddMilliseconds(milliseconds * i)
                    });
                }
                // The next batch starts where this one ended.
                this._lastTime = utcNow;
                return list;
            }
        }

        #endregion

        #region IPressureSwitchAutoMeasure Interface Implementation

        /// <summary>
        /// NaN limits return false without sending anything. Otherwise the device is first put into
        /// switch measurement, then given the range with the unit parsed from its name. The first
        /// step that fails returns false.
        /// </summary>
        bool IPressureSwitchAutoMeasure.SetSwitchPressureRange(PressureRange range)
        {
            lock (_lock)
            {
                if (!double.IsNaN(range.Down.P) && !double.IsNaN(range.Up.P))
                {
                    var setMeasureResponse = _DeviceCommInstance.ChangeToMeasure_Switch();
                    if (!setMeasureResponse.IsCorrect)
                    {
                        return false;
                    }

                    var loweLimit = range.Down.P;
                    var upperLimit = range.Up.P;
                    var unit = Selbera.Domain.Mechanics.PressureUnit.Parse(range.Unit.Name);

                    var xmas11PressureRange = new Selbera.Domain.Mechanics.PressureRange(loweLimit, upperLimit, unit);

                    var response = _DeviceCommInstance.SetSwitchAutoCalibrationPressureRange(xmas11PressureRange);

                    if (response.IsCorrect)
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
        }

        bool IPressureSwitchAutoMeasure.SetSwitchAutoMeasureStop()
        {
            lock (_lock)
            {

                var response = _DeviceCommInstance.SetSwitchAutoCalibrationState(PressureSwitchAutoCalibrationState.Stop, PressureSwitchAutoCalibrationMode.Normal);
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Sends Stop before Start so a run already in progress starts over. If Stop fails, the
        /// method returns false without starting.
        /// </summary>
        bool IPressureSwitchAutoMeasure.SetSwitchAutoMeasureStart()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.SetSwitchAutoCalibrationState(PressureSwitchAutoCalibrationState.Stop, PressureSwitchAutoCalibrationMode.Normal);
                if (!response.IsCorrect)
                {
                    return false;
                }
                response = _DeviceCommInstance.SetSwitchAutoCalibrationState(PressureSwitchAutoCalibrationState.Start, PressureSwitchAutoCalibrationMode.Normal);
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        bool IPressureSwitchAutoMeasure.SetSwitchAutoMeasureStopNarrow()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.SetSwitchAutoCalibrationState(PressureSwitchAutoCalibrationState.NarrowDown, PressureSwitchAutoCalibrationMode.Normal);
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        #region ITapper Interface

        /// <summary>
        /// There is a single tapper, so switching to another is refused.
        /// </summary>
        bool ITapper.SwitchTapper(string tapperID)
        {
            return false;
        }

        /// <summary>
        /// Each tap switches the 24 V output on for eachTapSecond, then off, then waits 1 more
        /// through the same sleeper before the next tap. Example: tapCount 3 with 0.5 gives three
        /// on-pulses of 0.5 each. Set24VState responses are not checked. The method returns false
        /// only when no connection object exists, and a tapCount of zero or less returns true at
        /// once.
        /// </summary>
        bool ITapper.Tap(int tapCount, double eachTapSecond)
        {
            if (_DeviceCommInstance == null) return false;
            for (int i = 0; i < tapCount; i++)
            {
                _DeviceCommInstance.Set24VState(Selbera.Comm.Data.Common.Power24VState.Open);
                Util.DispatcherSleeper.Sleep(eachTapSecond);
                _DeviceCommInstance.Set24VState(Selbera.Comm.Data.Common.Power24VState.Close);
                Util.DispatcherSleeper.Sleep(1);
            }
            return true;
        }

        /// <summary>
        /// Forces the 24 V output off. The response is not checked.
        /// </summary>
        bool ITapper.StopTap()
        {
            if (_DeviceCommInstance == null) return false;
            _DeviceCommInstance.Set24VState(Selbera.Comm.Data.Common.Power24VState.Close);
            return true;
        }

        List<TappingMode> ITapper.SupportTapingModeList
        {
            get { return _SupportTapingMode; }
        }

        TappingMode ITapper.CurrentTapingMode
        {
            get
            {
                return _CurrentTapingMode;
            }
            set
            {
                if (_SupportTapingMode.Contains(value))
                    _CurrentTapingMode = value;
            }
        }

        #endregion

        public int VentWaitSeconds
        {
            get { return 3; }
        }

        #region ICalibratorTask Interface

        /// <summary>
        /// Built on the first call from TASK_TYPE_IDS, keeping the types UUTTypeHelper finds that
        /// support task management. Later calls return the same list instance.
        /// </summary>
        List<UUTType> ICalibratorTask.GetSupportUUTTaskTypes()
        {
            if (_SupportUUTTaskTypes == null)
            {
                lock (_lock)
                {
                    _SupportUUTTaskTypes = new List<UUTType>();

                    foreach (var id in TASK_TYPE_IDS)
                    {
                        UUTType type = UUTTypeHelper.GetUUTType(id);
                        if (type != null && type.SupportTaskManagement) _SupportUUTTaskTypes.Add(type);
                    }
                }
            }
            return _SupportUUTTaskTypes;
        }

        /// <summary>
        /// Queries the device for tasks in the type's instrument category. Returns -1 for a type
        /// not in TASK_TYPE_DICTIONARY or a failed query, and the device's count otherwise.
        /// </summary>
        int ICalibratorTask.GetTaskCount(UUTType taskType)
        {
            InstrumentCategory categoryType;
            if (TASK_TYPE_DICTIONARY.TryGetValue(taskType.UUTTypeID, out categoryType))
            {
                lock (_lock)
                {
                    List<InstrumentCategory> llcConditions = new List<InstrumentCategory>() { categoryType };
                    DIQueryInstumentConditions conditions = new DIQueryInstumentConditions() { Category = llcConditions };

                    var response = _DeviceCommInstance.GetQueryTaskCount(conditions);

                    if (response.IsCorrect)
                    {
                        return response.Result;
                    }
                }
            }
            return -1;
        }

        void ICalibratorTask.GetTasks(ref List<CalibratorTaskInfo> taskIdInfoList)
        {
            throw new NotSupportedException();
        }

        bool ICalibratorTask.SelectFolderBeforeCreateTasks(string deviceFolderName)
        {
            return true;
        }

        /// <summary>
        /// Sends the tasks one by one. Each entry is written back at its index because SendTask
        /// takes it by ref and may set IsDownload on it. Null entries are skipped.
        /// </summary>
        void ICalibratorTask.CreateTasks(ref List<CalibratorTaskInfo> taskInfoList)
        {
            if (taskInfoList == null || taskInfoList.Count <= 0) return;

            //从列表中取任务，完成下载后改变任务的DownloadState状态并替换
            for (int i = 0; i < taskInfoList.Count; i++)
            {
                var taskInfo = taskInfoList[i];

                if (taskInfo == null) continue;

                ((ICalibratorTask)this).SendTask(ref taskInfo);

                taskInfoList[i] = taskInfo;
            }
        }

        /// <summary>
        /// IsDownload starts false and becomes true only if the device accepts the new instrument.
        /// The steps are: skip unsupported types, convert the UUT, delete any device task with the
        /// same ID, then add the instrument. If the delete does not report success, nothing is
        /// added.
        /// </summary>
        void ICalibratorTask.SendTask(ref CalibratorTaskInfo taskInfo)
        {
            List<UUTType> list = ((ICalibratorTask)(this)).GetSupportUUTTaskTypes();

            taskInfo.IsDownload = false;

            int uutTypeID = taskInfo.UUTType.UUTTypeID;

            // 仅添加设备检验系统支持的器件类型进行下载，加速器件下载效率，因为前处理的工作要比UUTConvertToDIInstrument方法更繁重一点
            if (list.Count(type => type.UUTTypeID == uutTypeID) < 1)
                return;

            DIInstrument info = null;
            if (!UUTConvertToDIInstrument(taskInfo.UUT, taskInfo.UUTType.UUTTypeID, out info))
                return;

            Guid instrumentId;
            // The UUT's ID is reused when it parses as a GUID. Otherwise a new GUID is generated.
            Guid newInstrumentId = Guid.TryParse(taskInfo.UUT.UUTID, out instrumentId) ? instrumentId : Guid.NewGuid();

            CalibratorTaskInfo result = new CalibratorTaskInfo(taskInfo.UUTType, newInstrumentId);

            List<CalibratorTaskInfo> list2 = new List<CalibratorTaskInfo>() { result };

            //添加前先清空，以免出现相同ID的任务
            CalibratorTaskInfo _task = result;
            ((ICalibratorTask)(this)).RemoveTasks(ref list2);

            // _task is the same object as result, and RemoveTasks marks it IsDeleted only after a
            // successful delete request.
            if (!_task.IsDeleted)
                return;

            int index;
            Selbera.Comm.Devices.iResponse response;

            lock (_lock)
            {
                index = 0;
                // Retries only when AddTaskInstrument throws; a returned response, correct or not,
                // ends the loop. index stops once it passes 3, so there are at most four attempts.
                do
                {
                    try
                    {
                        response = _DeviceCommInstance.AddTaskInstrument(info);

                        if (response.IsCorrect) taskInfo.IsDownload = true;
                        break;
                    }
                    catch
                    {
                        index++;
                    }
                }
                while (!(index > 0x03));
            }
        }

        /// <summary>
        /// Resets IsDeleted on every entry, sends all task IDs in one delete request, and on
        /// success marks every entry deleted. On failure all entries stay not deleted.
        /// </summary>
        void ICalibratorTask.RemoveTasks(ref List<CalibratorTaskInfo> taskIdInfoList)
        {
            List<Guid> instrumentIdList = new List<Guid>();


            foreach (var taskInfo in taskIdInfoList)
            {
                taskInfo.IsDeleted = false;

                Guid taskId = taskInfo.TaskId;

                instrumentIdList.Add(taskId);
            }

            lock (_lock)
            {
                var response = _DeviceCommInstance.DeleteTaskInstruments(instrumentIdList);
                if (response.IsCorrect)
                {
                    foreach (var taskInfo in taskIdInfoList)
                    {
                        if (instrumentIdList.Contains(taskInfo.TaskId))
                            taskInfo.IsDeleted = true;
                    }
                }
            }
        }

        bool ICalibratorTask.RemoveAllTasks()
        {
            throw new NotSupportedException();
        }
        #endregion

        #region ICalibratorTask Methods
        /// <summary>
        /// Converts a UUT into the DI instrument type for its UUT type ID. Shared fields come
        /// first, with an analog pressure input and an empty output by default. Each type case then
        /// adjusts the input and output and builds its own DI object. Returns false when a required
        /// piece is missing. A type ID outside the cases returns true with dIInstrument still null.
        /// </summary>
        private bool UUTConvertToDIInstrument(Cal2.DomainModel.UUT UUT, int UUTTypeID, out DIInstrument dIInstrument)
        {
            dIInstrument = null;

            Guid newInstrumentId;
            // Same rule as SendTask: the UUT's GUID if it parses, otherwise a new GUID on each
            // call.
            Guid instrumentId = Guid.TryParse(UUT.UUTID, out newInstrumentId) ? newInstrumentId : Guid.NewGuid();

            TaskCreationFlags taskCreationFlags = TaskCreationFlags.Normal;

            string name = UUT.Name;

            string nameNumber = null;

            /*GetTaskName*/
            {
                nameNumber = GetTaskName(UUT);

                if (string.IsNullOrEmpty(nameNumber)) return false; // 任务名称不能为空
                else if (nameNumber.Any(ch => ch > 255)) return false; // 任务名称必须为英文字符
            }

            string instrumentNo = nameNumber;

            string location = UUT.InstallLocation;

            string remark = UUT.Remark;

            // A missing full-span tolerance is sent as NaN. The digital gauge case may replace it.
            float tolerance = (float)(UUT.ToleranceFullSpan ?? double.NaN);

            DateTime now = DateTime.Now;

            DateTime dateCreated = now;

            DateTime dateUpdated = now;

            XferFunTypes processMethod = GetXferFunType(UUT.TransferFunctionObject);

            var profile = CalibrationProfileBase.GetUUTCalibrationProfile(UUT.CalProfileData);

            // The calibration profile is deserialized from the UUT's stored profile data. Without
            // a profile the conversion fails.
            if (profile == null) return false;
            int allCycle = profile.Cycles;//校准循环次数

            ProcessMode processMode = GetProcessMode(profile.DivisionMethod);

            float[] calPoints = profile.Points.Select(p => (float)p.SetPoint).ToArray();

            DIPressureType pressureType = GetPressType(UUT.PressureSensorType);

            float resolution;

            if (UUT.UUTResolution == null) return false; // 校准器必须存在分辨率
            else resolution = (float)UUT.UUTResolution.Value;

            string d = UUT.UUTResolution.ToString();

            // The number of decimals is the count of characters after the first '.' in the
            // resolution text. Example: "0.05" gives 2. With no '.', the count is 0.
            int decimals = d.IndexOf('.') < 0 ? 0 : d.Substring(d.IndexOf('.') + 1).Length;

            IOType ioType;

            DIUnitType diType;

            PressureType pType = GetIOInfoPressureType(UUT.PressureSensorType);

            DIDeviceIO inputInfo;

            // The default input is analog pressure with the UUT's input range. The assignments
            // inside the argument list also set ioType and diType.
            inputInfo = GetInputSignalInfo(UUT, ioType = IOType.Analog, decimals, diType = DIUnitType.Pressure, pType);

            if (inputInfo == null) return false;

            ioType = IOType.Empty;

            diType = DIUnitType.NoN;

            pType = PressureType.Unknow;

            DIDeviceIO outputInfo;
            // With IOType.Empty this yields a blank DIDeviceIO without reading the UUT's
            // output-signal fields.
            outputInfo = GetOutputSignalInfo(UUT, ioType = IOType.Empty, decimals, diType = DIUnitType.NoN, pType);

            if (outputInfo == null) return false;

            switch (UUTTypeID)
            {
                case UUTTypeConstant.P_DIAL_PRESSURE_GAUGE:
                case UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE:

                    #region 获取Input的对象信息

                    // Dial gauges describe pressure on both sides, so the output is a copy of the
                    // input description.
                    outputInfo = CloneDIDeviceIO(inputInfo);

                    #endregion

                    float resolution_DialGauge = (float)UUT.UUTResolution.Value;

                    // The readout format follows the sub-type: 10011002 gives HandMoveType, and
                    // anything else gives RealTimeType.
                    ReadoutFormatType readoutFormatType_DialGauge = GetReadoutFormatType(UUT.UUTSubType);

                    Cal2.DomainModel.Calibration.Profiles.PressureCalibrationProfile profile_DialGauge
                        = profile as Cal2.DomainModel.Calibration.Profiles.PressureCalibrationProfile;
                    bool tappingDisplay = profile_DialGauge.IsTapping;

                    dIInstrument = new DIInstrumentPressureDialGauge(
                        instrumentId, taskCreationFlags, name, instrumentNo, location, remark, tolerance,
                         inputInfo, outputInfo, dateCreated, dateUpdated, processMethod, allCycle,
                         processMode, calPoints, pressureType, resolution_DialGauge,
                         readoutFormatType_DialGauge, tappingDisplay
                        );

                    break;

                case UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE:
                    #region 获取Input的对象信息

                    outputInfo = CloneDIDeviceIO(inputInfo);

                    #endregion

                    //倍率
                    ushort rate = 0;
                    float accuracyPercentVal = 0;

                    // 获取倍率（可能存在溢出风险）
                    if (UUT.SegmentAccuracy != null
                        && UUT.SegmentAccuracy.AccuracyItems != null
                        && UUT.SegmentAccuracy.AccuracyItems.Count > 0
                        && UUT.SegmentAccuracy.AccuracyItems.FirstOrDefault() != null)
                    {
                        List<Cal2.MetrologyBase.SegmentAccuracyItem> sai = UUT.SegmentAccuracy.AccuracyItems.ToList();

                        // minAccItem is the segment with the smallest RangeMin, and maxAccItem the
                        // one with the largest RangeMax. Because the comparisons are strict, ties
                        // keep the first segment found.
                        Cal2.MetrologyBase.SegmentAccuracyItem minAccItem = null,
                            maxAccItem = null;

                        // 选出最小精度和最大精度
                        foreach (Cal2.MetrologyBase.SegmentAccuracyItem sai_temp in sai)
                        {
                            if (minAccItem == null || minAccItem.RangeMin > sai_temp.RangeMin)
                            {
                                minAccItem = sai_temp;
                            }

                            if (maxAccItem == null || maxAccItem.RangeMax < sai_temp.RangeMax)
                            {
                                maxAccItem = sai_temp;
                            }
                        }

                        // The rate is the span of the lowest-starting segment as a percentage of
                        // the input span, taken as an absolute value. Example: a segment of 0 to
                        // 20 with an input of 0 to 100 gives |20 / (0 − 100) × 100| = 20. The cast
                        // to ushort keeps the whole part.
                        rate = (ushort)(Math.Abs((minAccItem.RangeMax - minAccItem.RangeMin)
                            / (UUT.InputSignalLRV.Value - UUT.InputSignalURV.Value) * 100));

                        // The full-span tolerance is replaced by the lowest segment's percent of
                        // range. The reading accuracy comes from the highest segment's percent of
                        // reading.
                        tolerance = (float)minAccItem.PercentRange;

                        accuracyPercentVal = (float)maxAccItem.PercentReading;
                    }
                    else
                    {
                        // Without segment accuracy, the rate is 100 and the reading accuracy stays
                        // 0.
                        rate = 100;
                    }

                    ushort rateParam_DigitGauge = rate;
                    float tolReadParam_DigitGauge = accuracyPercentVal;

                    dIInstrument = new DIInstrumentPressureDigitialGauge(
                        instrumentId, taskCreationFlags, name, instrumentNo, location, remark, tolerance,
                        inputInfo, outputInfo, dateCreated, dateUpdated, processMethod, allCycle,
                        processMode, calPoints, pressureType, rateParam_DigitGauge, tolReadParam_DigitGauge);

                    break;

                case UUTTypeConstant.P_TRANSMITTER:

                    #region 获取Input的对象信息

                    //修改输出信号类型为电类型
                    if (UUT.PressureTransimitterOutputSignalTypeObject.ID ==
                        SignalType.ElectricSignal.ID)
                        ioType = IOType.Electric;
                    else return false;

                    // Transmitters must have an electric output signal. Compared
                    // case-insensitively, the unit selects current for mA or voltage for V or mV.
                    // Anything else fails the conversion.
                    string temp_unitStrDIUnitType = UUT.OutputSignalUnit.ToUpper();

                    if (temp_unitStrDIUnitType.Equals("MA"))
                        diType = DIUnitType.ElectricCurnet;
                    else if (temp_unitStrDIUnitType.Equals("V") || temp_unitStrDIUnitType.Equals("MV"))
                        diType = DIUnitType.ElectircVoltgae;
                    else return false;

                    //修改IO信息
                    outputInfo = GetOutputSignalInfo(UUT, ioType, decimals, diType, pType);

                    // The new output uses the UUT's output range with the chosen electric type.
                    // pType is still Unknow here from the reset above.
                    if (outputInfo == null) return false;

                    #endregion

                    TransmitterTypes transmitterType = GetTransmitterType(UUT.UUTSubType);

                    Cal2.DomainModel.Calibration.Profiles.PressureTransmitterCalibrationProfile profile_PT
                        = profile as Cal2.DomainModel.Calibration.Profiles.PressureTransmitterCalibrationProfile;

                    // A transmitter profile's HART selection picks the process type. Without such
                    // a profile, Loop is used.
                    TransmitterProcessTypes transmitterProcessType
                        = profile_PT == null ? TransmitterProcessTypes.Loop : GetProcessType(profile_PT.SelectedHART);

                    dIInstrument
                        = new DIInstrumentPressureTransmitter(
                        instrumentId, taskCreationFlags, name, instrumentNo, location, remark, tolerance,
                        inputInfo, outputInfo, dateCreated, dateUpdated, processMethod, allCycle,
                        processMode, calPoints, pressureType, transmitterType, transmitterProcessType
                        );

                    break;

                case UUTTypeConstant.P_SWITCHES:

                    Cal2.DomainModel.Calibration.Profiles.PressureSwitchCalibrationProfile profile_PS =
                        profile as Cal2.DomainModel.Calibration.Profiles.PressureSwitchCalibrationProfile;

                    if (profile_PS == null) return false;

                    // Only the first calibration point describes the switch, and its set point
                    // becomes the switch set value. A first point of another type fails the
                    // conversion.
                    Cal2.DomainModel.Calibration.CalibrationPoint.SwitchCalibrationPointInfo temp_calPointSwitch =
                        profile_PS.Points.FirstOrDefault() as Cal2.DomainModel.Calibration.CalibrationPoint.SwitchCalibrationPointInfo;

                    if (temp_calPointSwitch == null) return false;

                    float switchSetValue = (float)temp_calPointSwitch.SetPoint;

                    SwitchType switchType = SwitchType.Status1ToNormallyClose;

                    dIInstrument = new DIInstrumentPressureSwitch(
                        instrumentId, taskCreationFlags, name, instrumentNo, location, remark, tolerance,
                        inputInfo, outputInfo, dateCreated, dateUpdated, processMethod, allCycle,
                        processMode, calPoints, pressureType, switchSetValue, switchType);

                    // Dead bands are optional. A NaN value leaves the DI object's default in
                    // place.
                    if (!double.IsNaN(temp_calPointSwitch.DeadBandMin))
                        ((DIInstrumentPressureSwitch)dIInstrument).DeadbandMin
                         = (float)temp_calPointSwitch.DeadBandMin;

                    if (!double.IsNaN(temp_calPointSwitch.DeadBandMax))
                        ((DIInstrumentPressureSwitch)dIInstrument).DeadbandMax
                       = (float)temp_calPointSwitch.DeadBandMax;

                    break;

                case UUTTypeConstant.P_IPCONVERTERS:

                    // IP converters reverse the default: electric current goes in and analog
                    // pressure comes out, each with the UUT's matching signal range.
                    ioType = IOType.Electric;
                    diType = DIUnitType.ElectricCurnet;

                    pType = GetIOInfoPressureType(UUT.PressureSensorType);

                    inputInfo = GetInputSignalInfo(UUT, ioType, decimals, diType, pType);

                    if (inputInfo == null) return false;

                    ioType = IOType.Analog;
                    diType = DIUnitType.Pressure;

                    pType = GetIOInfoPressureType(UUT.PressureSensorType);

                    outputInfo = GetOutputSignalInfo(UUT, ioType, decimals, diType, pType);

                    if (outputInfo == null) return false;

                    dIInstrument = new DIInstrumentIPConverter(
                       instrumentId, taskCreationFlags, name, instrumentNo, location, remark, tolerance,
                       inputInfo, outputInfo, dateCreated, dateUpdated, processMethod, allCycle,
                       processMode, calPoints, pressureType);

                    break;

                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Picks the UUT field named by the global task-name setting. FactoryNo is the default when
        /// no setting ID matches.
        /// </summary>
        private string GetTaskName(Cal2.DomainModel.UUT uut)
        {
            string taskName = uut.FactoryNo;

            int saveID = GlobalParam.Instance.SelectedTaskNameNoSetting.ID;

            if (saveID.Equals(GlobalParam.Instance.FactoryNoSetting.ID))
                taskName = uut.FactoryNo;
            else if (saveID.Equals(GlobalParam.Instance.SampleNoSetting.ID))
                taskName = uut.SampleNo;
            else if (saveID.Equals(GlobalParam.Instance.ConsignationNoSetting.ID))
                taskName = uut.ConsignationNo;
            else if (saveID.Equals(GlobalParam.Instance.DUTNoSetting.ID))
                taskName = uut.DUTNo;
            else if (saveID.Equals(GlobalParam.Instance.ReserveNoOneSetting.ID))
                taskName = uut.ReserveNoOne;
            else if (saveID.Equals(GlobalParam.Instance.ReserveNoTwoSetting.ID))
                taskName = uut.ReserveNoTwo;

            return taskName;
        }

        /// <summary>
        /// Unknow and Linear both map to Linear, and any unlisted transfer function also stays
        /// Linear.
        /// </summary>
        private XferFunTypes GetXferFunType(Cal2.DomainModel.TransferFunction aCalTransferFunction)
        {
            XferFunTypes xft = XferFunTypes.Linear;

            if (aCalTransferFunction.ID.Equals(Cal2.DomainModel.TransferFunction.Unknow.ID)) xft = XferFunTypes.Linear;
            else if (aCalTransferFunction.ID.Equals(Cal2.DomainModel.TransferFunction.Linear.ID)) xft = XferFunTypes.Linear;
            else if (aCalTransferFunction.ID.Equals(Cal2.DomainModel.TransferFunction.Square.ID)) xft = XferFunTypes.XSquared;
            else if (aCalTransferFunction.ID.Equals(Cal2.DomainModel.TransferFunction.SquareRoot.ID)) xft = XferFunTypes.SquareRoot;

            return xft;
        }

        /// <summary>
        /// OneWay maps to Increase. RoundTrip, Symmetric and unlisted methods map to
        /// IncreaseAndDecrease.
        /// </summary>
        private ProcessMode GetProcessMode(Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod divisionMethod)
        {
            ProcessMode pm = ProcessMode.IncreaseAndDecrease;

            if (divisionMethod.ID.Equals(Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay.ID))
                pm = ProcessMode.Increase;
            else if (divisionMethod.ID.Equals(Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.RoundTrip.ID))
                pm = ProcessMode.IncreaseAndDecrease;
            else if (divisionMethod.ID.Equals(Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric.ID))
                pm = ProcessMode.IncreaseAndDecrease;

            return pm;
        }

        /// <summary>
        /// Unknow and G map to Gauge, and unlisted types also stay Gauge.
        /// </summary>
        private DIPressureType GetPressType(Cal2.MetrologyBase.PressureSensorType pressureSensorType)
        {
            Cal2.MetrologyBase.PressureSensorType p = pressureSensorType;

            DIPressureType dipType = DIPressureType.Gauge;

            if (p.TypeID.Equals(Cal2.MetrologyBase.PressureSensorType.Unknow.TypeID))
                dipType = DIPressureType.Gauge;
            else if (p.TypeID.Equals(Cal2.MetrologyBase.PressureSensorType.G.TypeID))
                dipType = DIPressureType.Gauge;
            else if (p.TypeID.Equals(Cal2.MetrologyBase.PressureSensorType.A.TypeID))
                dipType = DIPressureType.Absolute;
            else if (p.TypeID.Equals(Cal2.MetrologyBase.PressureSensorType.D.TypeID))
                dipType = DIPressureType.Differential;

            return dipType;
        }

        /// <summary>
        /// Unlike GetPressType, Unknow maps to PressureType.Unknow here. Unlisted types stay
        /// GaugePressure.
        /// </summary>
        private PressureType GetIOInfoPressureType(Cal2.MetrologyBase.PressureSensorType pressureSensorType)
        {
            Cal2.MetrologyBase.PressureSensorType p = pressureSensorType;

            PressureType pt = PressureType.GaugePressure;

            if (p.TypeID.Equals(Cal2.MetrologyBase.PressureSensorType.Unknow.TypeID))
                pt = PressureType.Unknow;
            else if (p.TypeID.Equals(Cal2.MetrologyBase.PressureSensorType.G.TypeID))
                pt = PressureType.GaugePressure;
            else if (p.TypeID.Equals(Cal2.MetrologyBase.PressureSensorType.A.TypeID))
                pt = PressureType.AbsolutePressure;
            else if (p.TypeID.Equals(Cal2.MetrologyBase.PressureSensorType.D.TypeID))
                pt = PressureType.DifferentialPressure;

            return pt;
        }

        /// <summary>
        /// An Empty IO type returns a blank DIDeviceIO. Otherwise the UUT's input unit must parse
        /// to a known unit, or null is returned. The unit's numeric value and display text fill the
        /// DIUnit, and LRV and URV are narrowed to float.
        /// </summary>
        private DIDeviceIO GetInputSignalInfo(
            Cal2.DomainModel.UUT UUT,
            IOType ioType, int ioDecimals,
            DIUnitType ioUnitType,
            PressureType ioInfoPressureType)
        {
            if (ioType == IOType.Empty)
            {
                return new DIDeviceIO();
            }
            else
            {
                var unit = Selbera.Domain.Unit.Parse(UUT.InputSignalUnit);

                if (unit == Selbera.Domain.Unit.unknown || UUT.InputSignalUnit == null)
                    return null;

                var dIUnit = new DIUnit(unit.Value, unit.Display, unit.Display, unit.Display, ioUnitType);

                float lrvParam = (float)UUT.InputSignalLRV.Value;
                float urvParam = (float)UUT.InputSignalURV.Value;

                var result = new DIDeviceIO(
                    ioType, lrvParam, urvParam, ioDecimals, dIUnit, ioInfoPressureType);

                return result;
            }
        }

        /// <summary>
        /// Same rules as GetInputSignalInfo, applied to the UUT's output-signal unit and range.
        /// </summary>
        private DIDeviceIO GetOutputSignalInfo(
            Cal2.DomainModel.UUT UUT,
            IOType ioType, int ioDecimals,
            DIUnitType ioUnitType,
            PressureType ioInfoPressureType)
        {
            if (ioType == IOType.Empty)
            {
                return new DIDeviceIO();
            }
            else
            {
                var unit = Selbera.Domain.Unit.Parse(UUT.OutputSignalUnit);

                if (unit == Selbera.Domain.Unit.unknown || UUT.OutputSignalUnit == null)
                    return null;

                var dIUnit = new DIUnit(unit.Value, unit.Display, unit.Display, unit.Display, ioUnitType);

                float lrvParam = (float)UUT.OutputSignalLRV.Value;
                float urvParam = (float)UUT.OutputSignalURV.Value;

                var result = new DIDeviceIO(
                    ioType, lrvParam, urvParam, ioDecimals, dIUnit, ioInfoPressureType);

                return result;
            }
        }

        /// <summary>
        /// 复制DIDeviceIO对象
        /// </summary>
        /// <param name="ioInfo"></param>
        /// <returns></returns>
        private DIDeviceIO CloneDIDeviceIO(DIDeviceIO ioInfo)
        {
            DIDeviceIO result = null;

            if (ioInfo != null)
            {
                DIUnit diUnit = null;
                DIUnit ioInfoDIUnit = ioInfo.Unit;

                if (ioInfoDIUnit != null)
                {
                    diUnit = new DIUnit(ioInfoDIUnit.Id, ioInfoDIUnit.Name,
                        ioInfoDIUnit.Alias, ioInfoDIUnit.Official, ioInfoDIUnit.UnitType);
                }

                // A null source gives null. Otherwise a new DIDeviceIO is built from the source's
                // IO type, limits, decimals, unit and pressure type.
                result = new DIDeviceIO(ioInfo.IOType, ioInfo.LRV, ioInfo.URV,
                    ioInfo.Decimals, ioInfo.Unit, ioInfo.PressureType);
            }

            return result;
        }

        private ReadoutFormatType GetReadoutFormatType(Cal2.Wpf.ModuleBase.UUTType uutSubType)
        {
            ReadoutFormatType rft = ReadoutFormatType.RealTimeType;

            if (uutSubType != null)
            {
                if (uutSubType.UUTTypeID == 10011001)
                    rft = ReadoutFormatType.RealTimeType;
                else if (uutSubType.UUTTypeID == 10011002)
                    rft = ReadoutFormatType.HandMoveType;
            }

            return rft;
        }

        /// <summary>
        /// Sub-type IDs select PT, HART, FIELDBUS1901 or PROFIBUS_PA. A null or unlisted sub-type
        /// stays PT.
        /// </summary>
        private TransmitterTypes GetTransmitterType(Cal2.Wpf.ModuleBase.UUTType uutSubType)
        {
            TransmitterTypes ptt = TransmitterTypes.PT;

            if (uutSubType != null)
            {
                if (uutSubType.UUTTypeID == 10030010)
                    ptt = TransmitterTypes.PT;
                else if (uutSubType.UUTTypeID == 10030020)
                    ptt = TransmitterTypes.HART;
                else if (uutSubType.UUTTypeID == 10030030)
                    ptt = TransmitterTypes.FIELDBUS1901;
                else if (uutSubType.UUTTypeID == 10030040)
                    ptt = TransmitterTypes.PROFIBUS_PA;
            }

            return ptt;
        }

        /// <summary>
        /// PV, AO and percent map directly. LOOP and unlisted selections give Loop.
        /// </summary>
        private TransmitterProcessTypes GetProcessType(Cal2.DomainModel.HART selectedHART)
        {
            TransmitterProcessTypes tpt = TransmitterProcessTypes.Loop;

            if (selectedHART.ID.Equals(Cal2.DomainModel.HART.PV.ID))
                tpt = TransmitterProcessTypes.PrimaryValue;
            else if (selectedHART.ID.Equals(Cal2.DomainModel.HART.AO.ID))
                tpt = TransmitterProcessTypes.AnalogOutput;
            else if (selectedHART.ID.Equals(Cal2.DomainModel.HART.Percent.ID))
                tpt = TransmitterProcessTypes.PercentOfRange;
            else if (selectedHART.ID.Equals(Cal2.DomainModel.HART.LOOP.ID))
                tpt = TransmitterProcessTypes.Loop;

            return tpt;
        }

        #endregion ICalibratorTask Methods

        /// <summary>
        /// Uploads calibration results. For each supported record it rebuilds the UUT, converts the
        /// As Found and As Left data, makes sure the device has the instrument, then adds the
        /// results. IsDownload becomes true only when every result sent is accepted. Unsupported or
        /// unconvertible records stay false.
        /// </summary>
        public void ImportRecords(ref List<CalibratorCalDataInfo> calDataInfoList)
        {
            // The retry count is raised for this bulk transfer and stays at 3 afterwards.
            _DeviceCommInstance.RetryCount = 3;

            List<UUTType> list = ((ICalibratorTask)(this)).GetSupportUUTTaskTypes();

            foreach (var calDataInfo in calDataInfoList)
            {
                calDataInfo.IsDownload = false;

                // 仅添加设备检验系统支持的器件类型进行下载
                if (list.Count(type => type.UUTTypeID == calDataInfo.CalData.UUTTypeID) < 1)
                    continue;

                #region Convert To Result

                UUTBaseInfo uutBaseInfo = UUTBaseInfo.LoadUUTInfo(calDataInfo.CalData.UUTInfo);

                uutBaseInfo.ConvertToUUT();

                //1.测试数据来源
                Cal2.DomainModel.UUT UUT = uutBaseInfo.UUT;

                DITestResultInfo resultDataAsFound = null;
                var flagAsFound = CalibratiorCalDataToDITestResultInfo
                (calDataInfo, UUT, TaskResultTypes.AsFound, out resultDataAsFound);

                DITestResultInfo resultDataAsLeft = null;
                var flagAsLeft = CalibratiorCalDataToDITestResultInfo
                (calDataInfo, UUT, TaskResultTypes.AsLeft, out resultDataAsLeft);

                if (!flagAsFound && !flagAsLeft) // 通常会发生AsFound跟AsLeft都有的情况，但避免数据的丢失，两者操作顺序也做了容错判断
                    continue;

                // When both results exist, As Left is re-pointed to As Found's instrument ID so
                // both attach to one device instrument.
                if (flagAsFound && flagAsLeft)
                {
                    // 以AsFoundData为先，AsLeftData使用相同的InstrumentId
                    resultDataAsLeft.InstrumentId = resultDataAsFound.InstrumentId;
                }

                //UUTID is Guid
                Guid instrumentID = flagAsFound ? resultDataAsFound.InstrumentId : resultDataAsLeft.InstrumentId;

                #endregion

                Selbera.Comm.Devices.iResponse response;

                #region Add Device

                lock (_lock)
                {
                    // An instrument the device already has is reused. Only a failed lookup
                    // triggers conversion and adding.
                    if (resultDataAsFound != null)
                        response = _DeviceCommInstance.GetTaskInstrument(
                        resultDataAsFound.InstrumentId);
                    else
                        response = _DeviceCommInstance.GetTaskInstrument(
                        resultDataAsLeft.InstrumentId);


                    if (!response.IsCorrect)
                    {
                        //添加器件
                        DIInstrument dIInstrument = null;

                        // The return value is not used. A null instrument skips the record.
                        UUTConvertToDIInstrument(UUT, (int)(UUT.UUTTypeID), out dIInstrument);

                        if (dIInstrument == null) continue;

                        int indexResult = 0;

                        // Retries only when an exception is thrown, for at most three attempts,
                        // since index stops once it passes 2. The instrument gets the same ID the
                        // results refer to.
                        do
                        {
                            try
                            {
                                dIInstrument.Id = instrumentID;
                                response = _DeviceCommInstance.AddTaskInstrument(
                            dIInstrument);
                                break;
                            }
                            catch
                            {
                                indexResult++;
                            }
                        }
                        while (!(indexResult > 0x02));

                        // A rejected add skips the rest of this record, so no results are sent for
                        // it.
                        if (!response.IsCorrect) continue;
                    }
                }

                #endregion

                #region Add Data

                lock (_lock)
                {
                    // 为了确保数据的完整性，此处未使用循环，但要进行容错判断
                    int indexResult = 0;

                    try
                    {
                        bool totalSuccess = true;

                        // Both results are attempted even if the first one fails. totalSuccess
                        // records whether every result sent was accepted. An exception leaves
                        // IsDownload false.
                        if (resultDataAsFound != null)
                        {
                            response = _DeviceCommInstance.AddTaskResult(resultDataAsFound);
                            totalSuccess &= response.IsCorrect;
                        }

                        if (resultDataAsLeft != null)
                        {
                            response = _DeviceCommInstance.AddTaskResult(resultDataAsLeft);
                            totalSuccess &= response.IsCorrect;
                        }

                        // 当附有As Found和As Left时，要保证两者的数据都能下载成功，才置校准项为已下载
                        if (totalSuccess) calDataInfo.IsDownload = true;
                    }
                    catch
                    {
                        indexResult++;
                    }
                }

                #endregion Add Data
            }
        }

        /// <summary>
        /// Deletes results by DataID in one request. Records with a null DataID are left out and
        /// stay not deleted. Guid.Parse throws FormatException on a DataID that is not a GUID.
        /// </summary>
        public void RemoveRecords(ref List<CalibratorCalDataInfo> calDataInfoList)
        {
            List<Guid> instrumentIds = new List<Guid>();

            foreach (var calDataInfo in calDataInfoList)
            {
                calDataInfo.IsDeleted = false;

                if (calDataInfo.CalData.DataID != null)
                    instrumentIds.Add(Guid.Parse(calDataInfo.CalData.DataID));
            }

            lock (_lock)
            {
                var response = _DeviceCommInstance.DeleteTaskResults(instrumentIds);
                if (response.IsCorrect)
                {
                    foreach (var calDataInfo in calDataInfoList)
                    {
                        if (calDataInfo.CalData.DataID != null
                            && instrumentIds.Contains(Guid.Parse(calDataInfo.CalData.DataID)))
                            calDataInfo.IsDeleted = true;
                    }
                }
            }
        }

        public bool RemoveAllRecords()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Converts one side of a stored calibration, As Found or As Left, into DITestResultInfo:
        /// IDs, operator, date, environment, points, up to three repeat blocks of per-point data,
        /// and the pass flag. Returns false when the test data does not load, has no profile, or
        /// any step throws. The exception is passed to ExceptionHelper.
        /// </summary>
        bool CalibratiorCalDataToDITestResultInfo(Cal2.DomainModel.CalibratorTask.CalibratorCalDataInfo calDataInfo, Cal2.DomainModel.UUT uut,
            TaskResultTypes resultType, out DITestResultInfo dITestResultInfo)
        {
            dITestResultInfo = null;

            try
            {
                var robot = calDataInfo.CalData;
                var testData = resultType == TaskResultTypes.AsFound ? robot.AsFoundData : robot.AsLeftData;
                var td = Cal2.DomainModel.Calibration.TestData.TestDataBase.LoadData(testData);

                if (td != null)
                {
                    #region preset Data:dataID Operator calDateTime (calInfo(calTemp calTempUnit calHumidity))

                    // AsLeftData使用由DataID前后两半互换得到的ID
                    string tempResult = resultType == TaskResultTypes.AsFound ? robot.DataID : string.Format("{1}{0}", robot.DataID.Substring(0, (robot.DataID.Length) / 2), robot.DataID.Substring((robot.DataID.Length) / 2, (robot.DataID.Length + 1) / 2));

                    // The As Left ID swaps the two halves of DataID so it differs from As Found.
                    // Example: "ABCDEF" becomes "DEFABC"; for an odd length, the second half gets
                    // the extra character. A result that is not a GUID is replaced by a new one.
                    if (!Guid.TryParse(tempResult, out Guid dataID))
                    {
                        dataID = Guid.NewGuid();
                    }

                    // A UUTID that is not a GUID gets a new instrument ID.
                    if (!Guid.TryParse(robot.UUTID, out Guid instrumentID))
                    {
                        instrumentID = Guid.NewGuid();
                    }

                    //校准操作员
                    string Operator = robot.Operator;

                    //校准日期
                    DateTime operatorDateTime = robot.CalDate.Value;

                    var calInfo =
                        Cal2.DomainModel.Calibration.CalibrationInfo.LoadInfo(robot.CalInfo);

                    //校准温度(默认20),湿度(默认55);
                    float calTemp = float.TryParse(calInfo.Temperature, out calTemp) ? calTemp : 20;

                    // A temperature, temperature unit or humidity that cannot be parsed falls back
                    // to 20, unit ID 1001 and 55 respectively.
                    int calTempUnitID = (Selbera.Domain.Thermology.TemperatureUnit.TryParse(
                        calInfo.TemperatureUnit, out Selbera.Domain.Unit calTempUnit)) ? calTempUnit.Value :
                        1001;

                    int wetHumidity = int.TryParse(calInfo.Humidity, out wetHumidity) ? wetHumidity : 55;

                    #endregion

                    #region 1.测试数据来源 CalDataInfo.CalData.UUTinfo

                    var profile = td.Profile;

                    if (profile == null) return false;

                    // A UUT without stored profile data is given the test data's profile in
                    // binary-serialized form, so UUTConvertToDIInstrument can read it later.
                    if (uut.CalProfileData == null) uut.CalProfileData = Util.SerializerFactory.BinarySerialize(profile).GetBuffer();

                    int pointCount = profile.Points.Count;
                    float[] calPoints = new float[pointCount];
                    for (int i = 0; i < pointCount; i++)
                    {
                        calPoints[i] = (float)profile.Points[i].SetPoint;
                    }

                    int decimals = 2;
                    // At most three repeats are sent. Example: a profile with 5 cycles gives 3
                    // data blocks, and one with 2 cycles gives 2.
                    int repeats = profile.Cycles > 3 ? 3 : profile.Cycles; //解决器件校准循环数GP20问题

                    // An entry stays null when the test data type matches none of the branches
                    // below, or when its data list is null.
                    DITestProcessData[] datas = new DITestProcessData[repeats]; // X*3数组

                    #endregion

                    // 1.7 校准数据是否合格
                    bool isPassed = td.IsPass().IsPass;

                    DIStandardInfo[] inputStandardInfos = null;
                    DIStandardInfo[] outputStandardInfos = null;

                    // Each UUT type accepts specific test-data classes. For each repeat and point,
                    // the first record with that cycle index is copied if its set point, as float,
                    // equals the point or its sequence number is point + 1. Points without a
                    // record keep 0 values, and the decimals come from the last record found.
                    switch (calDataInfo.CalData.UUTTypeID)
                    {
                        case UUTTypeConstant.P_DIAL_PRESSURE_GAUGE:
                            if (td is Cal2.DomainModel.Calibration.TestData.JJG52_2013_TestIemData)
                            {
                                var d = (td as Cal2.DomainModel.Calibration.TestData.JJG52_2013_TestIemData).PressureData;

                                if (d != null)
                                {

                                    for (int repeat = 0; repeat < repeats; repeat++)
                                    {
                                        // Dial gauges carry tapped and not-tapped readings, so
                                        // they use the tapping data shape.
                                        DITappingTestProcessData ao = CreateDITappingTestProcessData(pointCount);
                                        for (int point = 0; point < pointCount; point++)
                                        {
                                            var temp = d.Where(t => t.CycleIndex == repeat &&
                                            ((float)t.SetPoint == calPoints[point] || t.SequenceNumber == point + 1)).FirstOrDefault();

                                            if (temp == null) continue;

                                            ao.InputDecimals = ao.OutputDecimals = temp.DataDigits;

                                            ao.InputUpDatas[point] = (float)temp.AscRefValue;
                                            ao.InputDownDatas[point] = (float)temp.DescRefValue;
                                            ao.OutputUpDatas[point] = (float)temp.AscTappedValue;
                                            ao.OutputDownDatas[point] = (float)temp.DescTappedValue;
                                            ao.OutputUpNotTappedDatas[point] = (float)(temp.AscNotTappedValue);
                                            ao.OutputDownNotTappedDatas[point] = (float)(temp.DescNotTappedValue);
                                        }

                                        datas[repeat] = ao;
                                    }
                                }
                            }
                            else if (td is Cal2.DomainModel.Calibration.TestData.ISO17025_DialPressureGauge_TestData)
                            {
                                var d = (td as Cal2.DomainModel.Calibration.TestData.ISO17025_DialPressureGauge_TestData).PressureData;

                                if (d != null)
                                {

                                    for (int repeat = 0; repeat < repeats; repeat++)
                                    {
                                        DITappingTestProcessData ao = CreateDITappingTestProcessData(pointCount);
                                        for (int point = 0; point < pointCount; point++)
                                        {
                                            var temp = d.Where(t => t.CycleIndex == repeat &&
                                            ((float)t.SetPoint == calPoints[point] || t.SequenceNumber == point + 1)).FirstOrDefault();

                                            if (temp == null) continue;

                                            ao.InputDecimals = ao.OutputDecimals = temp.DataDigits;

                                            ao.InputUpDatas[point] = (float)temp.AscRefValue;
                                            ao.InputDownDatas[point] = (float)temp.DescRefValue;
                                            ao.OutputUpDatas[point] = (float)temp.AscTappedValue;
                                            ao.OutputDownDatas[point] = (float)temp.DescTappedValue;
                                            ao.OutputUpNotTappedDatas[point] = (float)(temp.AscNotTappedValue);
                                            ao.OutputDownNotTappedDatas[point] = (float)(temp.DescNotTappedValue);
                                        }

                                        datas[repeat] = ao;
                                    }
                                }
                            }

                            break;

                        case UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE: //GP20-2

                            if (td is Cal2.DomainModel.Calibration.TestData.JJG49_2013_TestData)
                            {
                                var d = (td as Cal2.DomainModel.Calibration.TestData.JJG49_2013_TestData).PressureData;

                                if (d != null)
                                {
                                    for (int repeat = 0; repeat < repeats; repeat++)
                                    {
                                        DITappingTestProcessData ao = CreateDITappingTestProcessData(pointCount);

                                        var tempRange = (double)uut.InputSignalURV.Value - (double)uut.InputSignalLRV.Value;
                                        // For sub-type 10011002, readings are scaled by span /
                                        // 300. Example: an input range of 0 to 1.6 and a reading
                                        // of 150 give 150 / 300 × 1.6 = 0.8. Other sub-types copy
                                        // the readings unchanged.
                                        var rate = uut.UUTSubType.UUTTypeID == 10011002;

                                        for (int point = 0; point < pointCount; point++)
                                        {
                                            var temp = d.Where(t => t.CycleIndex == repeat &&
                                            ((float)t.SetPoint == calPoints[point] || t.SequenceNumber == point + 1)).FirstOrDefault();

                                            if (temp == null) continue;

                                            ao.InputDecimals = ao.OutputDecimals = temp.DataDigits;

                                            ao.InputUpDatas[point] = (float)temp.AscRefValue;
                                            ao.InputDownDatas[point] = (float)temp.DescRefValue;

                                            ao.OutputUpDatas[point] = (float)(rate ? temp.AscTappedValue / 300.0 * tempRange : temp.AscTappedValue);
                                            ao.OutputDownDatas[point] = (float)(rate ? temp.DescTappedValue / 300.0 * tempRange : temp.DescTappedValue);
                                            ao.OutputUpNotTappedDatas[point] = (float)(rate ? temp.AscNotTappedValue / 300.0 * tempRange : temp.AscNotTappedValue);
                                            ao.OutputDownNotTappedDatas[point] = (float)(rate ? temp.DescNotTappedValue / 300.0 * tempRange : temp.DescNotTappedValue);
                                        }

                                        datas[repeat] = ao;
                                    }
                                }
                            }
                            else if (td is Cal2.DomainModel.Calibration.TestData.ISO17025_DialPressureGauge_TestData)
                            {
                                var d = (td as Cal2.DomainModel.Calibration.TestData.ISO17025_DialPressureGauge_TestData).PressureData;

                                if (d != null)
                                {
                                    for (int repeat = 0; repeat < repeats; repeat++)
                                    {
                                        DITappingTestProcessData ao = CreateDITappingTestProcessData(pointCount);

                                        for (int point = 0; point < pointCount; point++)
                                        {
                                            var temp = d.Where(t => t.CycleIndex == repeat &&
                                            ((float)t.SetPoint == calPoints[point] || t.SequenceNumber == point + 1)).FirstOrDefault();

                                            if (temp == null) continue;

                                            ao.InputDecimals = ao.OutputDecimals = temp.DataDigits;

                                            ao.InputUpDatas[point] = (float)temp.AscRefValue;
                                            ao.InputDownDatas[point] = (float)temp.DescRefValue;
                                            ao.OutputUpDatas[point] = (float)temp.AscTappedValue;
                                            ao.OutputDownDatas[point] = (float)temp.DescTappedValue;
                                            ao.OutputUpNotTappedDatas[point] = (float)(temp.AscNotTappedValue);
                                            ao.OutputDownNotTappedDatas[point] = (float)(temp.DescNotTappedValue);
                                        }

                                        datas[repeat] = ao;
                                    }
                                }
                            }

                            break;

                        case UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE:
                            if (td is Cal2.DomainModel.Calibration.TestData.JJG875_2005_TestData)
                            {
                                var d = (td as Cal2.DomainModel.Calibration.TestData.JJG875_2005_TestData).PressureData;

                                if (d != null)
                                {
                                    for (int repeat = 0; repeat < repeats; repeat++)
                                    {
                                        // Digital gauges, transmitters and IP converters send
                                        // reference values as input and UUT readings as output,
                                        // with no not-tapped arrays.
                                        DITestProcessData temp_1 = CreateDITestProcessData(pointCount);

                                        for (int point = 0; point < pointCount; point++)
                                        {
                                            var temp = d.Where(t => t.CycleIndex == repeat &&
                                            ((float)t.SetPoint == calPoints[point] || t.SequenceNumber == point + 1)).FirstOrDefault();

                                            if (temp == null) continue;

                                            temp_1.OutputDecimals = temp_1.InputDecimals = temp.DataDigits;

                                            temp_1.InputUpDatas[point] = (float)temp.AscRefValue;
                                            temp_1.InputDownDatas[point] = (float)temp.DescRefValue;
                                            temp_1.OutputUpDatas[point] = (float)temp.AscUUTValue;
                                            temp_1.OutputDownDatas[point] = (float)temp.DescUUTValue;
                                        }

                                        datas[repeat] = temp_1;
                                    }
                                }
                            }
                            else if (td is Cal2.DomainModel.Calibration.TestData.JJG875_2019_TestData)
                            {
                                var d = (td as Cal2.DomainModel.Calibration.TestData.JJG875_2019_TestData).PressureData;

                                if (d != null)
                                {
                                    for (int repeat = 0; repeat < repeats; repeat++)
                                    {
                                        DITestProcessData temp_1 = CreateDITestProcessData(pointCount);

                                        for (int point = 0; point < pointCount; point++)
                                        {
                                            var temp = d.Where(t => t.CycleIndex == repeat &&
                                            ((float)t.SetPoint == calPoints[point] || t.SequenceNumber == point + 1)).FirstOrDefault();

                                            if (temp == null) continue;

                                            temp_1.OutputDecimals = temp_1.InputDecimals = temp.DataDigits;

                                            temp_1.InputUpDatas[point] = (float)temp.AscRefValue;
                                            temp_1.InputDownDatas[point] = (float)temp.DescRefValue;
                                            temp_1.OutputUpDatas[point] = (float)temp.AscUUTValue;
                                            temp_1.OutputDownDatas[point] = (float)temp.DescUUTValue;
                                        }

                                        datas[repeat] = temp_1;
                                    }
                                }
                            }
                            else if (td is Cal2.DomainModel.Calibration.TestData.ISO17025_DigitalPressureGauge_TestData)
                            {
                                var d = (td as Cal2.DomainModel.Calibration.TestData.ISO17025_DigitalPressureGauge_TestData).PressureData;

                                if (d != null)
                                {
                                    for (int repeat = 0; repeat < repeats; repeat++)
                                    {
                                        DITestProcessData temp_1 = CreateDITestProcessData(pointCount);

                                        for (int point = 0; point < pointCount; point++)
                                        {
                                            var temp = d.Where(t => t.CycleIndex == repeat &&
                                            ((float)t.SetPoint == calPoints[point] || t.SequenceNumber == point + 1)).FirstOrDefault();

                                            if (temp == null) continue;

                                            temp_1.OutputDecimals = temp_1.InputDecimals = temp.DataDigits;

                                            temp_1.InputUpDatas[point] = (float)temp.AscRefValue;
                                            temp_1.InputDownDatas[point] = (float)temp.DescRefValue;
                                            temp_1.OutputUpDatas[point] = (float)temp.AscUUTValue;
                                            temp_1.OutputDownDatas[point] = (float)temp.DescUUTValue;
                                        }

                                        datas[repeat] = temp_1;
                                    }
                                }
                            }

                            break;

                        case UUTTypeConstant.P_TRANSMITTER:
                            if (td is Cal2.DomainModel.Calibration.TestData.JJG882_2004_TestData)
                            {
                                var d = (td as Cal2.DomainModel.Calibration.TestData.JJG882_2004_TestData).PressureData;

                                if (d != null)
                                {
                                    for (int repeat = 0; repeat < repeats; repeat++)
                                    {
                                        DITestProcessData temp_1 = CreateDITestProcessData(pointCount);

                                        for (int point = 0; point < pointCount; point++)
                                        {
                                            var temp = d.Where(t => t.CycleIndex == repeat &&
                                            ((float)t.SetPoint == calPoints[point] || t.SequenceNumber == point + 1)).FirstOrDefault();

                                            if (temp == null) continue;

                                            temp_1.OutputDecimals = temp_1.InputDecimals = temp.DataDigits;

                                            temp_1.InputUpDatas[point] = (float)temp.AscRefValue;
                                            temp_1.InputDownDatas[point] = (float)temp.DescRefValue;
                                            temp_1.OutputUpDatas[point] = (float)temp.AscUUTValue;
                                            temp_1.OutputDownDatas[point] = (float)temp.DescUUTValue;
                                        }

                                        datas[repeat] = temp_1;
                                    }
                                }
                            }
                            else if (td is Cal2.DomainModel.Calibration.TestData.JJG882_2019_TestData)
                            {
                                var d = (td as Cal2.DomainModel.Calibration.TestData.JJG882_2019_TestData).PressureData;

                                if (d != null)
                                {
                                    for (int repeat = 0; repeat < repeats; repeat++)
                                    {
                                        DITestProcessData temp_1 = CreateDITestProcessData(pointCount);

                                        for (int point = 0; point < pointCount; point++)
                                        {
                                            var temp = d.Where(t => t.CycleIndex == repeat &&
                                            ((float)t.SetPoint == calPoints[point] || t.SequenceNumber == point + 1)).FirstOrDefault();

                                            if (temp == null) continue;

                                            temp_1.OutputDecimals = temp_1.InputDecimals = temp.DataDigits;

                                            temp_1.InputUpDatas[point] = (float)temp.AscRefValue;
                                            temp_1.InputDownDatas[point] = (float)temp.DescRefValue;
                                            temp_1.OutputUpDatas[point] = (float)temp.AscUUTValue;
                                            temp_1.OutputDownDatas[point] = (float)temp.DescUUTValue;
                                        }

                                        datas[repeat] = temp_1;
                                    }
                                }
                            }
                            else if (td is Cal2.DomainModel.Calibration.TestData.ISO17025_PressureTransmitter_TestData)
                            {
                                var d = (td as Cal2.DomainModel.Calibration.TestData.ISO17025_PressureTransmitter_TestData).PressureData;

                                if (d != null)
                                {
                                    for (int repeat = 0; repeat < repeats; repeat++)
                                    {
                                        DITestProcessData temp_1 = CreateDITestProcessData(pointCount);

                                        for (int point = 0; point < pointCount; point++)
                                        {
                                            var temp = d.Where(t => t.CycleIndex == repeat &&
                                            ((float)t.SetPoint == calPoints[point] || t.SequenceNumber == point + 1)).FirstOrDefault();

                                            if (temp == null) continue;

                                            temp_1.OutputDecimals = temp_1.InputDecimals = temp.DataDigits;

                                            temp_1.InputUpDatas[point] = (float)temp.AscRefValue;
                                            temp_1.InputDownDatas[point] = (float)temp.DescRefValue;
                                            temp_1.OutputUpDatas[point] = (float)temp.AscUUTValue;
                                            temp_1.OutputDownDatas[point] = (float)temp.DescUUTValue;
                                        }

                                        datas[repeat] = temp_1;
                                    }
                                }
                            }

                            break;

                        case UUTTypeConstant.P_SWITCHES:
                            if (td is Cal2.DomainModel.Calibration.TestData.JJG544_2011_TestData)
                            {
                                var d = (td as Cal2.DomainModel.Calibration.TestData.JJG544_2011_TestData).PressureData;

                                if (d != null)
                                {
                                    for (int repeat = 0; repeat < repeats; repeat++)
                                    {
                                        DITestProcessData temp_1 = CreateDITestProcessData(pointCount);

                                        for (int point = 0; point < pointCount; point++)
                                        {
                                            var temp = d.Where(t => t.CycleIndex == repeat &&
                                            ((float)t.SetPoint == calPoints[point] || t.SequenceNumber == point + 1)).FirstOrDefault();

                                            if (temp == null) continue;

                                            temp_1.OutputDecimals = temp_1.InputDecimals = temp.DataDigits;

                                            //这里对数据进行相反的处理因为压力开关首先是自动获取的数据
                                            //然后对数据进行用户设置操作，根据校准操作员的终输入结果进行值的判断
                                            //和校准器主程序基于不同逻辑判断进而导致值相反
                                            if ((temp.CalibrationPoint as Cal2.DomainModel.Calibration.CalibrationPoint.SwitchCalibrationPointInfo).Type
                                                == Cal2.DomainModel.PressureSwitchSetPointControlType.High)
                                            {
                                                // For a High set point, the high switching value of
                                                // the minimum gap goes to Up and the low one to
                                                // Down; other types swap them. Only input arrays are
                                                // filled for switches, so the outputs stay 0.
                                                temp_1.InputUpDatas[point] = (float)temp.HighSwitchingValueOfMinDifferentialGap;
                                                temp_1.InputDownDatas[point] = (float)temp.LowSwitchingValueOfMinDifferentialGap;
                                            }
                                            else
                                            {
                                                temp_1.InputUpDatas[point] = (float)temp.LowSwitchingValueOfMinDifferentialGap;
                                                temp_1.InputDownDatas[point] = (float)temp.HighSwitchingValueOfMinDifferentialGap;
                                            }
                                        }

                                        datas[repeat] = temp_1;
                                    }
                                }
                            }
                            else if (td is Cal2.DomainModel.Calibration.TestData.ISO17025_PressureSwitch_TestData)
                            {
                                var d = (td as Cal2.DomainModel.Calibration.TestData.ISO17025_PressureSwitch_TestData).SourcePressureData;

                                if (d != null)
                                {
                                    for (int repeat = 0; repeat < repeats; repeat++)
                                    {
                                        DITestProcessData temp_1 = CreateDITestProcessData(pointCount);

                                        for (int point = 0; point < pointCount; point++)
                                        {
                                            var temp = d.Where(t => t.CycleIndex == repeat &&
                                            ((float)t.SetPoint == calPoints[point] || t.SequenceNumber == point + 1)).FirstOrDefault();

                                            if (temp == null) continue;

                                            temp_1.OutputDecimals = temp_1.InputDecimals = temp.DataDigits;

                                            //直接压力开关设定和复位数据
                                            temp_1.InputUpDatas[point] = (float)temp.SetValue;
                                            // Reset values go to Down. Unlike the JJG544 branch,
                                            // this branch does not swap the values by set-point
                                            // type.
                                            temp_1.InputDownDatas[point] = (float)temp.ResetValue;
                                        }

                                        datas[repeat] = temp_1;
                                    }
                                }
                            }

                            break;

                        case UUTTypeConstant.P_IPCONVERTERS:
                            if (td is Cal2.DomainModel.Calibration.TestData.JJG23_1989_TestData)
                            {
                                var d = (td as Cal2.DomainModel.Calibration.TestData.JJG23_1989_TestData).PressureData;

                                if (d != null)
                                {
                                    for (int repeat = 0; repeat < repeats; repeat++)
                                    {
                                        DITestProcessData ao = CreateDITestProcessData(pointCount);

                                        for (int point = 0; point < pointCount; point++)
                                        {
                                            var temp = d.Where(t => t.CycleIndex == repeat &&
                                            ((float)t.SetPoint == calPoints[point] || t.SequenceNumber == point + 1)).FirstOrDefault();

                                            if (temp == null) continue;

                                            ao.OutputDecimals = ao.InputDecimals = temp.DataDigits;

                                            ao.InputUpDatas[point] = (float)temp.AscRefValue;
                                            ao.InputDownDatas[point] = (float)temp.DescRefValue;

                                            ao.OutputUpDatas[point] = (float)temp.AscUUTValue;
                                            ao.OutputDownDatas[point] = (float)temp.DescUUTValue;
                                        }

                                        datas[repeat] = ao;
                                    }
                                }
                            }
                            else if (td is Cal2.DomainModel.Calibration.TestData.ISO17025_IPConverter_TestData)
                            {
                                var d = (td as Cal2.DomainModel.Calibration.TestData.ISO17025_IPConverter_TestData).PressureData;

                                if (d != null)
                                {
                                    for (int repeat = 0; repeat < repeats; repeat++)
                                    {
                                        DITestProcessData ao = CreateDITestProcessData(pointCount);

                                        for (int point = 0; point < pointCount; point++)
                                        {
                                            var temp = d.Where(t => t.CycleIndex == repeat &&
                                            ((float)t.SetPoint == calPoints[point] || t.SequenceNumber == point + 1)).FirstOrDefault();

                                            if (temp == null) continue;

                                            ao.OutputDecimals = ao.InputDecimals = temp.DataDigits;

                                            ao.InputUpDatas[point] = (float)temp.AscRefValue;
                                            ao.InputDownDatas[point] = (float)temp.DescRefValue;

                                            ao.OutputUpDatas[point] = (float)temp.AscUUTValue;
                                            ao.OutputDownDatas[point] = (float)temp.DescUUTValue;
                                        }

                                        datas[repeat] = ao;
                                    }
                                }
                            }

                            break;

                        default:

                            break;
                    }

                    // The input and output standard infos are always null in this conversion, and
                    // CalPointDecimals is the fixed 2 set above.
                    dITestResultInfo = new DITestResultInfo()
                    {
                        Id = dataID,
                        InstrumentId = instrumentID,
                        ResultType = resultType,
                        Operator = Operator,
                        ExecuteDateTime = operatorDateTime,
                        Temperature = calTemp,
                        TemperatureUnitId = calTempUnitID,
                        Humidity = wetHumidity,
                        CalPoints = calPoints,
                        CalPointDecimals = decimals,
                        Repeats = repeats,
                        ProcessDatas = datas,
                        IsPassed = isPassed,
                        InputStandardInfos = inputStandardInfos,
                        OutputStandardInfos = outputStandardInfos
                    };
                }
            }

            catch (Exception ex)
            {
                Cal2.Wpf.ModuleBase.ExceptionHelper.HandleException(ex);
            }

            return dITestResultInfo != null;
        }

        /// <summary>
        /// Allocates zeroed arrays of pointsCount for all six series, so points without a matching
        /// record are sent as 0.
        /// </summary>
        DITappingTestProcessData CreateDITappingTestProcessData(int pointsCount)
        {
            var data = new DITappingTestProcessData();

            data.InputDecimals = 0;
            data.InputDownDatas = new float[pointsCount];
            data.InputUpDatas = new float[pointsCount];

            data.OutputDecimals = 0;
            data.OutputDownDatas = new float[pointsCount];
            data.OutputUpDatas = new float[pointsCount];

            data.OutputUpNotTappedDatas = new float[pointsCount];
            data.OutputDownNotTappedDatas = new float[pointsCount];

            return data;
        }

        /// <summary>
        /// Same as the tapping variant but with four series, for types that have no not-tapped
        /// readings.
        /// </summary>
        DITestProcessData CreateDITestProcessData(int pointsCount)
        {
            var data = new DITestProcessData();

            data.InputDecimals = 0;
            data.InputDownDatas = new float[pointsCount];
            data.InputUpDatas = new float[pointsCount];

            data.OutputDecimals = 0;
            data.OutputDownDatas = new float[pointsCount];
            data.OutputUpDatas = new float[pointsCount];

            return data;
        }

        #region I24VPower Interface


        /// <summary>
        /// Passing true turns the 24 V output on and false turns it off. Returns whether the device
        /// accepted the command.
        /// </summary>
        bool I24VPower.Open24V(bool open)
        {
            var response = _DeviceCommInstance.Set24VState(open ? Selbera.Comm.Data.Common.Power24VState.Open : Selbera.Comm.Data.Common.Power24VState.Close);
            if (response.IsCorrect)
            {
                return true;
            }
            return false;
        }

        #endregion
        #region IPressureControlRate Interface

        /// <summary>
        /// Reports the current rate over a 1-second period. Returns null if the read fails.
        /// </summary>
        ChangeRate<Pressure> IPressureControlRate.GetPressureControlRate()
        {
            lock (_lock)
            {
                var controlRate = new ChangeRate<Pressure>();
                Pressure controlRate_Value = new Pressure();
                controlRate.Value = controlRate_Value;
                controlRate.Period = TimeSpan.FromSeconds(1);

                var rateResponse = _DeviceCommInstance.GetPressureRate();

                if (rateResponse.IsCorrect)
                {
                    controlRate_Value = new Pressure(rateResponse.Result.Value, rateResponse.Result.Unit.ToString());
                    controlRate.Value = controlRate_Value;
                }
                else
                {
                    controlRate = null;
                }
                return controlRate;
            }
        }

        bool IPressureControlRate.SetPressureControlRate(
            ChangeRate<Pressure> pressureChangeRate)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
