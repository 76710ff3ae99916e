/*
 * Drives a DC multimeter over USB or a network socket and exposes it through the solution,
 * multimeter, zeroing, NPLC, acquisition-rate, accuracy-info and driver-install interfaces. Setup
 * runs in order: InitializeCommunication builds CommSettings, Open creates the DMM comm object
 * from them, and InitializeDevice switches to DC voltage and applies the rate. Gear changes map
 * each MeasuringGearBase onto a device range and record it in _PresentMeasuringGear, and readings
 * are dispatched on that field. All device traffic goes through _DeviceCommInstance, mostly under
 * the shared _lock.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cal2.Device.Base;
using Cal2.Device.Base.Multimeters;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.DMM;
using Selbera.Comm.Devices.DMM.Base;
using Selbera.Comm.Devices.DMM.Data;
using Selbera.Comm.Data.Common;
using Cal2.Device.Communications;
using Cal2.MetrologyBase;
using Selbera.Drivers.DriverInstaller;
using Cal2.DomainModel.Temperatures;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Base.DeviceInfo;
using Electricity = Cal2.MetrologyBase.Electricity;
using System.Collections.ObjectModel;


namespace Cal2.Device.SOLTAFEN
{

    /// <summary>
    /// Multimeter device covering DC voltage up to 50 V, resistance up to 100 MΩ and current up to
    /// 100 mA. The range and accuracy texts below follow the same order: voltage, resistance,
    /// current.
    /// </summary>
    [ConfigurableDevice("6000")]
    public class SOLTAFEN380 : MultimeterBase, ISolutionDevice, IMultimeter, IMultiZero, ISetNPLC, IDataAcquisitionRate, Cal2.Device.Interfaces.Temperatures.ISharingDevice, IMultimeterAccuracyInfo, IMultiDataFilter, IMeasuringCapability, IInstallDriver
    {
        /// <summary>
        /// Holds this instance typed as the interface. Explicitly implemented members such as
        /// CommSettings can only be reached through an interface reference, so the class uses this
        /// field to read and write its own settings.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface = null;

        private USBDriverInstaller _DriverInstaller = null;
        public USBDriverInstaller DriverInstaller
        {
            get
            {
                // Created lazily on first access, so every later call shares one installer.
                if (_DriverInstaller == null) _DriverInstaller = new USBDriverInstaller("TAU");

                return _DriverInstaller;
            }
        }
        public SOLTAFEN380()
        {
            // Must be set before InitializeCommunication or Open runs, because both reach
            // CommSettings through this reference.
            ISolutionDeviceInterface = this;
            // The ChangeToMeasure_* methods look gears up in this list with Contains. A gear
            // missing from it never reaches the explicit range mapping in those methods.
            _SupportMeasureingGearList = new List<MeasuringGearBase>
            {
                VoltageMeasuringGear.AutoRange,
                VoltageMeasuringGear.U100mV,
                VoltageMeasuringGear.U1V,
                VoltageMeasuringGear.U10V,
                VoltageMeasuringGear.U50V,

                ResistanceMeasuringGear.AutoRange,
                ResistanceMeasuringGear.R100ohm,
                ResistanceMeasuringGear.R1Kohm,
                ResistanceMeasuringGear.R10Kohm,
                ResistanceMeasuringGear.R100Kohm,
                ResistanceMeasuringGear.R1Mohm,
                ResistanceMeasuringGear.R10Mohm,
                ResistanceMeasuringGear.R100Mohm,

                CurrentMeasuringGear.AutoRange,
                CurrentMeasuringGear.I100uA,
                CurrentMeasuringGear.I1mA,
                CurrentMeasuringGear.I10mA,
                CurrentMeasuringGear.I100mA
            };
        }
        #region ISolutionDevice 成员
        private DMM _DeviceCommInstance = null;
        public const string MULTIMETER_CHANNEL_NAME = "REF1";
        /// <summary>
        /// Guards calls on _DeviceCommInstance. C# lock is reentrant on the same thread, so
        /// GetMeasurementValue can hold it while GetMeasureValue takes it again.
        /// </summary>
        private object _lock = new object();

        public string CurrentChannel
        {
            get { return _CurrentChannel; }
            private set { _CurrentChannel = value; }
        }

        /// <summary>
        /// Only SetMultimeterChanne1 changes this value, and only after a scan start succeeds.
        /// </summary>
        private string _CurrentChannel = "";


        string ISolutionDevice.DeviceID { get { return "DMM"; } }
        private List<ISolutionDevice> _ISubDevices;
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
        private ISolutionDevice _HostDevice;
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
        /// Delegates to the comm object, so Open must have run first. Until then
        /// _DeviceCommInstance is null.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("DMM");
        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get
            {
                return this._DeviceInfo;
            }
            set
            {
                this._DeviceInfo = value;
            }
        }
        bool ISolutionDevice.HasError
        {
            get { return false; }
        }
        Cal2.Device.Base.ErrorMessage.DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                // A new collection is built on each read, so nothing added to it is kept.
                return new Cal2.Device.Base.ErrorMessage.DeviceErrorMessageCollection(1);
            }
        }

        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                // The device serial number serves as the device code.
                return _DeviceCommInstance.GetSN();
            }
        }
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetName();
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetName();
            }
        }
        /// <summary>
        /// Reads the present UI function first and only sends a change when it is not DCV. A failed
        /// read yields null, which also differs from DCV, so the switch is then attempted anyway.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            // 确认当前功能
            if (GetFunction != UIFunctionType.DCV)
            {
                if (!SetFunctionType(UIFunctionType.DCV))
                    return false;
            }
            // Unknown keeps the current rate and NPLC untouched. Any other rate also pushes the
            // matching NPLC to the device.
            if (argument.MultimeterRate != DataAcquisitionRate.Unknown)
            {
                ((IDataAcquisitionRate)this).SetPresentRate(argument.MultimeterRate);
            }
            // Records auto-range voltage locally without sending a gear configuration, so the next
            // SetMeasureGear call sets the actual range.
            this._PresentMeasuringGear = VoltageMeasuringGear.AutoRange;
            return true;
        }
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                // Maps isLock true to OpenCloseState.Open and false to Close. The result is true
                // only when the device answer is correct.
                iResponse ret = _DeviceCommInstance.SetKeyboardState(isLock ? OpenCloseState.Open : OpenCloseState.Close);
                if (ret.IsCorrect)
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
            return true;
        }
        private DeviceDataReceivedHandler _OnInstrumentComm;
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
        private int _SyncReceiveInterval = 300;
        int ISolutionDevice.SyncReceiveInterval
        {
            get
            {
                return this._SyncReceiveInterval;
            }
            set
            {
                this._SyncReceiveInterval = value;
            }
        }
        private System.Threading.Thread SyncDataUploadThread;
        /// <summary>
        /// Reported through SupportCommModes. These are the two modes that InitializeCommunication
        /// handles.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.USB, CommunicationMode.Network };
        void ISolutionDevice.StartPostbackData()
        {
        }
        void ISolutionDevice.StopDataRecieve()
        {
        }
        bool ISolutionDevice.IsVirtualed { get { return false; } }

        /// <summary>
        /// 支持的通讯方式
        /// </summary>
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }
        /// <summary>
        /// 首选通讯方式
        /// </summary>
        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.USB; }
        }
        /// <summary>
        /// Builds CommSettings from the configuration without opening anything, and any other mode
        /// leaves them unchanged. A parse failure is logged, and the previous settings stay in
        /// place.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            try
            {
                if (config.CommunicationMode == CommunicationMode.USB)
                {
                    // Vid and Pid are parsed as hexadecimal text. For example, "1A2B" becomes
                    // 6699.
                    this.ISolutionDeviceInterface.CommSettings = new UsbCommSettings(System.Convert.ToUInt16(config.Vid, 16), System.Convert.ToUInt16(config.Pid, 16), config.Location);
                }
                else if (config.CommunicationMode == CommunicationMode.Network)
                {
                    // Address and port come from text. A malformed value throws, and the catch
                    // below logs it.
                    SocketCommSettings commSettings = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                    commSettings.MaxConnectRetryCount = 4;
                    this.ISolutionDeviceInterface.CommSettings = commSettings;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }
        private CommSettings _CommSettings;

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
        #region IDevice
        /// <summary>
        /// A fixed address of 255 is reported. SupportDeviceAddress is false and SetDeviceAddress
        /// does nothing, so this device cannot be addressed.
        /// </summary>
        int IDevice.DeviceAddress
        {
            get
            {
                return 255;
            }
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

        }
        bool IDevice.SupportConfigUsbLocation
        {
            get
            {
                return false;
            }
        }
        BaseDevice IDevice.DeviceCommInstance
        {
            get { return this._DeviceCommInstance; }
        }
        CommSettings IDevice.CommSettings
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
                this._DeviceCommInstance.Enabled = value;
            }
        }
        /// <summary>
        /// Needs CommSettings from InitializeCommunication and throws otherwise. Each call replaces
        /// the comm object, so references to an earlier DMM instance go stale.
        /// </summary>
        bool IDevice.Open()
        {
            if (this.ISolutionDeviceInterface.CommSettings == null)
            {
                throw new Cal2.Exceptions.MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // Closes a still-connected earlier instance before the new one is created for the
                // same settings.
                if (this._DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();
                this._DeviceCommInstance = new DMM(this.ISolutionDeviceInterface.CommSettings);
                // Sets the retry count on the new comm instance before the connection is opened.
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                // Connection errors are logged and reported as false rather than rethrown. The
                // freshly created DMM stays assigned even when opening fails.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }
        void IDevice.OnBeforeClose()
        {
        }
        void IDevice.Close()
        {
            // Expects Open to have run, as _DeviceCommInstance is dereferenced directly.
            _DeviceCommInstance.Close();
        }
        bool IDevice.IsASyncReceived
        {
            get { return this._IsASyncReceived; }
        }
        private bool _IsASyncReceived = false;

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return this._IsHandlingAsyncMessage; }
        }
        private bool _IsHandlingAsyncMessage = false;
        void IDevice.RegisterAsyncReceivedHandler()
        {
        }
        private void CommInstance_DataReceived()
        {
            
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
        }
        #endregion

        #region IDisposable 成员

        void IDisposable.Dispose()
        {
            // Disposes the underlying communication object held by the DMM wrapper, which
            // therefore also requires a prior Open.
            this._DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion

        #region IMultimeter 成员

        private List<Base.Multimeters.MeasuringGearBase> _SupportMeasureingGearList;
        List<Base.Multimeters.MeasuringGearBase> IMultimeter.SupportMeasureingGearList
        {
            get { return this._SupportMeasureingGearList; }
        }

        /// <summary>
        /// Starts as auto-range voltage. ChangeToMeasure_V, _OHM and _A replace it only after the
        /// device accepts the new range, and InitializeDevice resets it.
        /// </summary>
        private Base.Multimeters.MeasuringGearBase _PresentMeasuringGear = VoltageMeasuringGear.AutoRange;
        Base.Multimeters.MeasuringGearBase IMultimeter.PresentMeasuringGear
        {
            get
            {
                return this._PresentMeasuringGear;
            }
        }

        /// <summary>
        /// The single-argument overload always uses four-wire resistance.
        /// </summary>
        bool IMultimeter.SetMeasureGear(Base.Multimeters.MeasuringGearBase gear)
        {
            return ((IMultimeter)this).SetMeasureGear(gear, RTDWireType.Wire4);
        }

        /// <summary>
        /// Dispatches on the gear's runtime type to the matching range change. A gear of an
        /// unmatched type leaves ret false. The settle wait below runs whether or not the change
        /// succeeded.
        /// </summary>
        bool IMultimeter.SetMeasureGear(Base.Multimeters.MeasuringGearBase gear, RTDWireType wire)
        {
            bool ret = false;
            if (gear is CurrentMeasuringGear)
            {
                ret = ChangeToMeasure_A(gear);
            }
            else if (gear is VoltageMeasuringGear)
            {
                ret = ChangeToMeasure_V(gear);
            }
            else if (gear is ResistanceMeasuringGear)
            {
                ret = ChangeToMeasure_OHM(gear, wire);
            }
            else if (gear is SwitchMeasuringGear)
            {
                ret = ChangeToMeasure_Switch(gear);
            }

            // After a range change the code waits before returning so later reads see a settled
            // value. The wait is the integer value of the reported NPLC type plus 500 ms, and it
            // is skipped if that query fails.
            iResponse<NPLCType> nplcResponse = this._DeviceCommInstance.GetREF1NPLCType();
            if (nplcResponse.IsCorrect)
            {
                System.Threading.Thread.Sleep((int)(nplcResponse.Result) + 500);
            }

            return ret;
        }

        /// <summary>
        /// Chooses the read path from the type of the gear last accepted by the device. A switch
        /// gear, or anything other than current, resistance or voltage, yields
        /// PhysicalQuantity.Empty.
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
        #endregion

        #region IMultimeter 成员

        private Electricity.SwitchValue _SwitchValue;

        Electricity.SwitchValue IMultimeter.GetSwitchValue()
        {
            lock (_lock)
            {
                return GetMeasureValue_Switch();
            }
        }
        /// <summary>
        /// Switch readings are not provided: the value is always null.
        /// </summary>
        protected override Electricity.SwitchValue GetMeasureValue_Switch()
        {
            lock (_lock)
            {
                return null;
            }
        }

        bool IMultimeter.ClearSwitchStatus()
        {
            lock (_lock)
            {
                return false;
            }
        }

        /// <summary>
        /// Switch gears are always refused, so SetMeasureGear returns false for them.
        /// </summary>
        protected override bool ChangeToMeasure_Switch(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                return false;
            }
        }
        #endregion


        #region IMultiZero 成员

        /// <summary>
        /// Always true, which tells callers to call CloseZero after zeroing.
        /// </summary>
        bool IMultiZero.IsNeedCloseZero
        {
            get { return true; }
        }

        /// <summary>
        /// Zeroing maps to the device offset enable state, and the answer's IsCorrect is the
        /// result.
        /// </summary>
        bool IMultiZero.OpenZero()
        {
            return this._DeviceCommInstance.SetOffsetEnableState(OpenCloseState.Open).IsCorrect;
        }

        bool IMultiZero.CloseZero()
        {
            return this._DeviceCommInstance.SetOffsetEnableState(OpenCloseState.Close).IsCorrect;
        }

        #endregion

        #region ISetNPLC 成员

        double ISetNPLC.MinNPLC
        {
            get { return this._MinNPLC; }
        }

        double ISetNPLC.MaxNPLC
        {
            get { return this._MaxNPLC; }
        }

        double ISetNPLC.PresentNPLC
        {
            get { return this._PresentNPLC; }
        }


        /// <summary>
        /// Bounds and default are in the same units that SetNPLC snaps to: 100, 1000 or 4000.
        /// </summary>
        private double _MinNPLC = 100;
        private double _MaxNPLC = 4000;
        private double _PresentNPLC = 1000;

        /// <summary>
        /// Snaps the request to one of three steps. Below 1000 gives 100, from 1000 up to but not
        /// including 4000 gives 1000, and 4000 or more gives 4000. For example, 2500 becomes 1000
        /// and P1000. The snapped value is stored before the device is asked, so PresentNPLC
        /// changes even if the device rejects it.
        /// </summary>
        bool ISetNPLC.SetNPLC(double nplc)
        {
            NPLCType nplcType = NPLCType.P100;
            if (nplc < 1000)
            {
                nplc = 100;
                nplcType = NPLCType.P100;
            }
            else if (nplc < 4000)
            {
                nplc = 1000;
                nplcType = NPLCType.P1000;
            }
            else
            {
                nplc = 4000;
                nplcType = NPLCType.P4000;
            }
            this._PresentNPLC = nplc;
            return this._DeviceCommInstance.SetREF1NPLCType(nplcType).IsCorrect;
        }
        #endregion
        #region IDataAcquisitionRate 成员

        /// <summary>
        /// The three rates offered to callers. Each maps to one NPLC step in SetPresentRate.
        /// </summary>
        private List<DataAcquisitionRate> _MyRates = new List<DataAcquisitionRate> { DataAcquisitionRate.Fast, DataAcquisitionRate.Medium, DataAcquisitionRate.Slow };
        List<DataAcquisitionRate> IDataAcquisitionRate.ConfigurableRates
        {
            get { return this._MyRates; }
        }

        private DataAcquisitionRate _PresentRate = DataAcquisitionRate.Medium;
        DataAcquisitionRate IDataAcquisitionRate.PresentDataAcquisitionRate
        {
            get { return this._PresentRate; }
        }

        /// <summary>
        /// The rate is stored first, and the SetNPLC result is discarded. Any rate other than Fast
        /// or Medium, including Unknown, selects 4000.
        /// </summary>
        void IDataAcquisitionRate.SetPresentRate(DataAcquisitionRate rate)
        {
            this._PresentRate = rate;
            if (rate == DataAcquisitionRate.Fast)
            {
                ((ISetNPLC)this).SetNPLC(100);
            }
            else if (rate == DataAcquisitionRate.Medium)
            {
                ((ISetNPLC)this).SetNPLC(1000);
            }
            else
            {
                ((ISetNPLC)this).SetNPLC(4000);
            }
        }

        /// <summary>
        /// Gives the wait in milliseconds that the read methods sleep before querying. Fast gives
        /// 100, Medium 1000 and Slow 4000, and any other rate gives 0.
        /// </summary>
        int IDataAcquisitionRate.GetIntegrationTimeMilliseconds()
        {
            if (this._PresentRate == DataAcquisitionRate.Slow)
            {
                return 4000;
            }
            else if (this._PresentRate == DataAcquisitionRate.Medium)
            {
                return 1000;
            }
            else if (this._PresentRate == DataAcquisitionRate.Fast)
            {
                return 100;
            }
            return 0;
        }


        #endregion

        #region IMultimeterAccuracyInfo 成员

        /// <summary>
        /// One line per function, in the same order as the lines of GetAccuracyInfo.
        /// </summary>
        string IMultimeterAccuracyInfo.GetRangeInfo()
        {
            StringBuilder str = new StringBuilder();
            str.AppendLine("(-50~50)V");
            str.AppendLine("(0~100)MΩ");
            str.Append("(-100~100)mA");
            return str.ToString();
        }

        string IMultimeterAccuracyInfo.GetAccuracyInfo()
        {
            StringBuilder str = new StringBuilder();
            str.AppendLine("4ppm+8ppm");
            str.AppendLine("18ppm or 0.8mΩ");
            str.Append("100ppm+2ppm");
            return str.ToString();
        }

        #endregion

        #region IMeasuringCapability 成员

        /// <summary>
        /// Range information is displayed through the IMultimeter interface.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(IMultimeter); }
        }

        #endregion

        #region IInstallDriver 成员

        /// <summary>
        /// All driver operations delegate to the lazily created installer.
        /// </summary>
        USBDeviceStatus IInstallDriver.GetDeviceStatus()
        {
            return this.DriverInstaller.GetDeviceStatus();
        }

        bool IInstallDriver.EnableAutoInstallDriver
        {
            get
            {
                return true;
            }
        }

        bool IInstallDriver.AutoInstallDriver()
        {
            return this.DriverInstaller.AutoInstallDriver();
        }

        void IInstallDriver.ManualInstallDriver()
        {
            this.DriverInstaller.ManualInstallDriver();
        }

        #endregion

        #region 协议方法

        /// <summary>
        /// Returns null when the query fails or gives no response, so callers cannot tell a failed
        /// read from an unknown function.
        /// </summary>
        private UIFunctionType? GetFunction
        {
            get
            {
                lock (_lock)
                {
                    iResponse<UIFunctionType> iResult = _DeviceCommInstance.GetUIFunction();
                    if (iResult != null && iResult.IsCorrect)
                        return iResult.Result;
                    else
                        return null;
                }
            }
        }

        /// <summary>
        /// Sent without taking _lock. True only for a non-null, correct response.
        /// </summary>
        private bool SetFunctionType(UIFunctionType type)
        {
            iResponse iResult = _DeviceCommInstance.SetUIFunction(type);
            return iResult != null && iResult.IsCorrect;
        }
        #region 仪表档位选择函数
        private string MemoryStr = string.Empty;

        /// <summary>
        /// An unsupported non-null gear selects the 50 V range, and a null gear keeps auto range.
        /// In both cases the passed gear, including null, is stored as present when the device
        /// accepts the configuration.
        /// </summary>
        protected override bool ChangeToMeasure_V(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                    GearItem measureV = DCV.Auto;
                    if (gear != null)
                    {
                        if (this._SupportMeasureingGearList != null && this._SupportMeasureingGearList.Count > 0 && this._SupportMeasureingGearList.Contains(gear))
                        {
                            if (gear == VoltageMeasuringGear.AutoRange)
                            {
                                measureV = DCV.Auto;
                            }
                            else if (gear == VoltageMeasuringGear.U100mV)
                            {
                                measureV = DCV.mV_100;
                            }
                            else if (gear == VoltageMeasuringGear.U1V)
                            {
                                measureV = DCV.V_1;
                            }
                            else if (gear == VoltageMeasuringGear.U10V)
                            {
                                measureV = DCV.V_10;
                            }
                            else if (gear == VoltageMeasuringGear.U50V)
                            {
                                measureV = DCV.V_50;
                            }
                        }
                        else
                        {
                            measureV = DCV.V_50;
                        }
                    }
                    // The voltage configuration is sent with HighImpedance set to true.
                    iResponse yy = _DeviceCommInstance.SetREF1MeasureGearConfig(new MeasureGearConfig { Item = measureV, HighImpedance = true });
                    if (yy.IsCorrect)
                    {
                        this._PresentMeasuringGear = gear;
                        return true;
                    }
                    return false;
            }
        }
        protected override PhysicalQuantity GetMeasureValue_V()
        {
            return this.GetMeasureValue();
        }
        /// <summary>
        /// A wire type whose Value is 2 selects two-wire ranges, and any other value selects
        /// four-wire. A gear missing from the list, or a null gear, falls back to four-wire auto
        /// whatever the wire type.
        /// </summary>
        protected override bool ChangeToMeasure_OHM(MeasuringGearBase gear, RTDWireType wireType)
        {
            lock (_lock)
            {
                    GearItem measureOHM = FourWireOhm.Auto;
                    if (gear != null)
                    {
                        if (this._SupportMeasureingGearList != null && this._SupportMeasureingGearList.Count > 0 && this._SupportMeasureingGearList.Contains(gear))
                        {
                            if (gear == ResistanceMeasuringGear.AutoRange)
                            {
                                measureOHM = wireType.Value == 2 ? TwoWireOhm.Auto : FourWireOhm.Auto;
                            }
                            else if (gear == ResistanceMeasuringGear.R100ohm)
                            {
                                measureOHM = wireType.Value == 2 ? TwoWireOhm.Ohm_100 : FourWireOhm.Ohm_100;
                            }
                            else if (gear == ResistanceMeasuringGear.R1Kohm)
                            {
                                measureOHM = wireType.Value == 2 ? TwoWireOhm.kOhm_1 : FourWireOhm.kOhm_1;
                            }
                            else if (gear == ResistanceMeasuringGear.R10Kohm)
                            {
                                measureOHM = wireType.Value == 2 ? TwoWireOhm.kOhm_10 : FourWireOhm.kOhm_10;
                            }
                            else if (gear == ResistanceMeasuringGear.R100Kohm)
                            {
                                measureOHM = wireType.Value == 2 ? TwoWireOhm.kOhm_100 : FourWireOhm.kOhm_100;
                            }
                            else if (gear == ResistanceMeasuringGear.R1Mohm)
                            {
                                measureOHM = wireType.Value == 2 ? TwoWireOhm.MOhm_1 : FourWireOhm.MOhm_1;
                            }
                            else if (gear == ResistanceMeasuringGear.R10Mohm)
                            {
                                measureOHM = wireType.Value == 2 ? TwoWireOhm.MOhm_10 : FourWireOhm.MOhm_10;
                            }
                            else if (gear == ResistanceMeasuringGear.R100Mohm)
                            {
                                measureOHM = wireType.Value == 2 ? TwoWireOhm.MOhm_100 : FourWireOhm.MOhm_100;
                            }
                        }
                    }
                    // The resistance configuration is sent with CurrentFantasy set to true.
                    iResponse ii = _DeviceCommInstance.SetREF1MeasureGearConfig(new MeasureGearConfig { Item = measureOHM, CurrentFantasy = true });
                    if (ii.IsCorrect)
                    {
                        this._PresentMeasuringGear = gear;
                        return true;
                    }
                 

                    return false;
            }
        }
        protected override PhysicalQuantity GetMeasureValue_OHM()
        {
            return this.GetMeasureValue();
        }

        /// <summary>
        /// A null or unlisted gear keeps current auto range, yet that gear is still stored as
        /// present if the device accepts the configuration.
        /// </summary>
        protected override bool ChangeToMeasure_A(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                GearItem measureA = DCI.Auto; 
                if (gear != null)
                {
                    if (this._SupportMeasureingGearList != null && this._SupportMeasureingGearList.Count > 0 && this._SupportMeasureingGearList.Contains(gear))
                    {
                        if (gear == CurrentMeasuringGear.AutoRange)
                        {
                            measureA = DCI.Auto;
                        }
                        else if (gear == CurrentMeasuringGear.I100uA)
                        {
                            measureA = DCI.uA_100;
                        }
                        else if (gear == CurrentMeasuringGear.I1mA)
                        {
                            measureA = DCI.mA_1;
                        }
                        else if (gear == CurrentMeasuringGear.I10mA)
                        {
                            measureA = DCI.mA_10;
                        }
                        else if (gear == CurrentMeasuringGear.I100mA)
                        {
                            measureA = DCI.mA_100;
                        }
                    }

                }

                iResponse ii = _DeviceCommInstance.SetREF1MeasureGearConfig(new MeasureGearConfig { Item = measureA });
                if (ii.IsCorrect)
                {
                    this._PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }
        protected override PhysicalQuantity GetMeasureValue_A()
        {
            return this.GetMeasureValue();
        }

        /// <summary>
        /// Voltage, resistance and current reads all come here. It waits the integration time plus
        /// 500 ms, so Medium waits 1500 ms. Then it asks for one reading up to three times, 500 ms
        /// apart, and returns the first value with the device unit parsed from the reading's unit
        /// code. After three failures it returns PhysicalQuantity.Empty.
        /// </summary>
        protected virtual PhysicalQuantity GetMeasureValue()
        {
            lock (_lock)
            {
                int count = ((IDataAcquisitionRate)this).GetIntegrationTimeMilliseconds();
                System.Threading.Thread.Sleep(count + 500);
                int trytimes = 0;
                iResponse<DIReading> iResult = null;
                do
                {
                    iResult = this._DeviceCommInstance.GetMeasureValue(1);
                    if (iResult.IsCorrect) return PhysicalQuantity.CreateRightInstance(iResult.Result.Values[0], Selbera.Domain.Unit.Parse((int)iResult.Result.Unit));
                    System.Threading.Thread.Sleep(500);
                } while (iResult != null && !iResult.IsCorrect && ++trytimes < 3);
                return PhysicalQuantity.Empty;
            }
        }
        /// <summary>
        /// Starts a scan on REF1 only when that is not already the current channel, and otherwise
        /// returns true without device traffic. NPLC follows the present rate, and any rate other
        /// than Fast, Medium or Slow uses P1000.
        /// </summary>
        private bool SetMultimeterChanne1()
        {
            lock (_lock)
            {
                if (CurrentChannel != MULTIMETER_CHANNEL_NAME)
                {
                    DIScanInfo info = new DIScanInfo();
                    DataAcquisitionRate rate = ((IDataAcquisitionRate)this).PresentDataAcquisitionRate;
                    if (rate == DataAcquisitionRate.Medium)
                    {
                        info.NPLC = NPLCType.P1000;
                    }
                    else if (rate == DataAcquisitionRate.Slow)
                    {
                        info.NPLC = NPLCType.P4000;
                    }
                    else if (rate == DataAcquisitionRate.Fast)
                    {
                        info.NPLC = NPLCType.P100;
                    }
                    else
                    {
                        info.NPLC = NPLCType.P1000;
                    }
                    info.ChannelName = MULTIMETER_CHANNEL_NAME;

                    iResponse iResult = _DeviceCommInstance.StartScanChannel(info);
                    if (iResult != null && iResult.IsCorrect)
                    {
                        // The channel is recorded only on success, so a failed start is attempted
                        // again on the next call.
                        CurrentChannel = MULTIMETER_CHANNEL_NAME;
                        return true;
                    }
                    return false;
                }
                return true;
            }
        }
        #endregion

        #region IMultiDataFilter 成员

        /// <summary>
        /// Returns count readings taken in one query. It first waits count times the integration
        /// time plus 500 ms, so 10 readings at Medium wait 10500 ms. It makes up to three attempts
        /// 500 ms apart and returns null if all fail.
        /// </summary>
        List<double> IMultiDataFilter.GetValues(int count)
        {
            List<double> datas = null;
            int nplc = ((IDataAcquisitionRate)this).GetIntegrationTimeMilliseconds();
            System.Threading.Thread.Sleep(nplc * count + 500);
            int trytimes = 0;
            do
            {
                iResponse<DIReading> iResult = this._DeviceCommInstance.GetMeasureValue(count);
                if (iResult.IsCorrect)
                    return iResult.Result.Values;
                System.Threading.Thread.Sleep(500);
            } while (datas == null && ++trytimes < 3);
            return datas;
        }

        #endregion
        #endregion
    }
}
