/*
 * Wraps a multichannel multimeter and temperature acquisition module behind the host's device
 * interfaces, forwarding each operation to a TAUBase communication object. InitializeCommunication
 * must run first to build USB or socket settings. IDevice.Open then builds a new TAUBase from
 * those settings, closing any connected one first. Most queries, keyboard locking, reset and
 * measurements then go through that object under one shared lock. Measurements dispatch on the
 * present gear to GetMeasureValueInner, which moves to the REF1 multimeter channel when needed,
 * waits out the integration time, reads one sample and converts its unit. Switch readings turn a
 * resistance reading into on/off and keep the last two distinct states in a cached SwitchValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading;
using Cal2;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Extends;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Temperatures.Function;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.DomainModel.Temperatures;
using Cal2.Device.Base.Multimeters;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.TAU;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.DMM;
using Selbera.Comm.Devices.TAU;
using SensorType = Selbera.Comm.Devices.TAU.SensorType;
using Selbera.Domain.Electricity;
using Selbera.Drivers.DriverInstaller;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Device.Interfaces.TempFieldTest;
using DIFunctionChannelConfig = Selbera.Comm.Devices.DMM.Data.DIFunctionChannelConfig;
using DIFunctionRTDChannelConfig = Selbera.Comm.Devices.DMM.Data.DIFunctionRTDChannelConfig;
using DIReading = Selbera.Comm.Devices.DMM.Data.DIReading;
using DIScanInfo = Selbera.Comm.Devices.DMM.Data.DIScanInfo;
using NPLCType = Selbera.Comm.Devices.DMM.Data.NPLCType;
using SwitchValue = Cal2.MetrologyBase.Electricity.SwitchValue;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;
using DeviceInitializationArgument = Cal2.Device.Base.DeviceInitializationArgument;
using ResistanceRange = Cal2.MetrologyBase.Electricity.ResistanceRange;
namespace Cal2.Device.SOLTAFEN
{
    /// <summary>
    /// 数字多用表
    /// <para>带温度/电压数据通道</para>
    /// <para>带压力多路开关通道</para>
    /// </summary>
    [ConfigurableDeviceAttribute("6535")]
    public partial class SOLTAFEN685 : MultimeterBase, ISolutionDevice, IDevice, IDisposable,
        IMultiChannelTemperatureCollector, IMultimeterWithMultiChannel, IMultimeter,
        IPressureMultiplexSwitch, IPressureSwitchOfChannelCount, IPressureSwitchOfSetChannel,
        ITestPressureSwitchOfBELLEMEX, IMultiSwitchOfMeasuringGear, IMultiZero,
        IGetDataAcquisitionChannelProfile, ISetDataAcquisitionChannelProfile, IReadingMultiChannelData,
        IEffectiveReadingTemperatureSwitchValue, IReadingCascadeChannelTemperatureSwitchValue,
        IInnerColdJunctionCompensator, IDataAcquisitionRate, ICurrentCommutation,
        IThreeWireResistanceCurrentCommutation, IAutoMeasuringWire3RTD, ISharingDevice,
        IInstallDriver, ISmartConnection, IMultimeterAccuracyInfo, ISuperMeasurementMode,
        ITempFieldTestDevice, IMeasuringCapability, ICalibrationTaskCapability,
        ITemperatureCalibrator, ICalibratorTask, 
        ILargeGearMeasureRTD
    {
      //电压通道名称
      public const string MULTIMETER_CHANNEL_NAME = "REF1";//原始：AIN1
        /// <summary>
        /// 当前的温度通道
        /// </summary>
        public string CurrentChannel
        {
          get { return _CurrentChannel; }
          // Only this class changes the channel; InitializeDevice clears it, and
          // GetMeasureValueInner compares it with MULTIMETER_CHANNEL_NAME to decide whether a
          // channel switch and settle delay are needed.
          private set { _CurrentChannel = value; }
        }



        /// <summary>
        /// Empty means no temperature channel is selected; OnBeforeClose then falls back to
        /// MULTIMETER_CHANNEL_NAME when restarting a scan.
        /// </summary>
        private string _CurrentChannel = "";

        /// <summary>
        /// Cached self-cast so explicitly implemented members such as CommSettings, Enabled and
        /// DeviceCommInstance can be reached from inside the class.
        /// </summary>
        ISolutionDevice ISolutionDeviceInterface;

        /// <summary>
        /// 串口配置项
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        /// <summary>
        /// Null until InitializeDevice copies both values from its DeviceInitializationArgument.
        /// </summary>
        private Boolean? EnableCurrentCommutationOfWire3RTD = null;
        private Boolean? EnableRTDLargeGear = null;

        /// <summary>
        /// 远程通讯对象
        /// </summary>
        protected Selbera.Comm.Devices.TAUBase _DeviceCommInstance = null;


        List<ISolutionDevice> _ISubDevices;
        ISolutionDevice _HostDevice;

        /// <summary>
        /// Backing delegate for the explicit OnInstrumentComm event accessors.
        /// </summary>
        DeviceDataReceivedHandler _OnInstrumentComm;

        /// <summary>
        /// 预置的设备名称
        /// </summary>
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("TAU");//T模块

        /// <summary>
        /// Holds the same two modes that InitializeCommunication handles; any other mode leaves
        /// CommSettings untouched.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.USB, CommunicationMode.Network };

        private Thread SyncDataUploadThread;

        /// <summary>
        /// Exposed through ISolutionDevice.SyncReceiveInterval, which stores any value without
        /// range checks.
        /// </summary>
        private int _SyncReceiveInterval = 300;// 默认300ms

        /// <summary>
        /// 通讯参数设置。
        /// </summary>
        Selbera.Comm.Core.CommSettings _CommSettings;

        /// <summary>
        /// Set by RegisterAsyncReceivedHandler and cleared by UnRegisiterAsyncReceivedHandler;
        /// CommInstance_DataReceived returns at once while it is false.
        /// </summary>
        bool _IsASyncReceived;
        /// <summary>
        /// True only while CommInstance_DataReceived runs its body, so a nested or overlapping call
        /// returns early.
        /// </summary>
        bool _IsHandlingAsyncMessage;

        /// <summary>
        /// SetDeviceAddress stores any value here, even though SupportDeviceAddress reports false.
        /// </summary>
        private int _DeviceAddress = 255;

        private string MemoryStr = string.Empty;

        /// <summary>
        /// While false, GetMeasureValueInner switches to the REF1 channel before every reading that
        /// starts on another channel.
        /// </summary>
        Boolean _IsUseSecondaryBox = false;

        /// <summary>
        /// When true, OnBeforeClose restarts a channel scan before closing; it is cleared only when
        /// that scan command gets a correct response.
        /// </summary>
        private bool isScanningSwitchChannels = false;

        private bool isSwitchInitial = false;

        /// <summary>
        /// 参考仪器的USB驱动安装器。
        /// </summary>
        private Selbera.Drivers.DriverInstaller.USBDriverInstaller _DriverInstaller;

        /// <summary>
        /// The USB driver installer for the reference instrument.
        /// </summary>
        /// <value>The driver installer.</value>
        public Selbera.Drivers.DriverInstaller.USBDriverInstaller DriverInstaller
        {
            get
            {
                // Created on first read and reused afterwards, always with the "TAU" module name.
                if (_DriverInstaller == null)
                    _DriverInstaller = new Selbera.Drivers.DriverInstaller.USBDriverInstaller("TAU");
                return _DriverInstaller;
            }
        }

        //数据获取速率 数字
        List<DataAcquisitionRate> _MyRates = new List<DataAcquisitionRate>() { DataAcquisitionRate.Fast, DataAcquisitionRate.MediumUnableFilter, DataAcquisitionRate.Slow };
        /// <summary>
        /// Default rate; plain Medium is not in _MyRates, so InitializeDevice maps it to
        /// MediumUnableFilter.
        /// </summary>
        DataAcquisitionRate _PresentRate = DataAcquisitionRate.MediumUnableFilter;

        /// <summary>
        /// Filled once in the constructor with voltage, resistance, current and switch gears, each
        /// group starting with its auto range.
        /// </summary>
        private List<MeasuringGearBase> _SupportMeasureingGearList;
        /// <summary>
        /// Null until InitializeDevice sets the pulse auto range; GetMeasurementValue then takes
        /// its default branch.
        /// </summary>
        private MeasuringGearBase _PresentMeasuringGear;

        /// <summary>
        /// Kept across calls so GetMeasureValue_Switch can compare each new status with the
        /// previous distinct one.
        /// </summary>
        SwitchValue _SwitchValue;

        List<DataAcquisitionChannelInfo> _Channels;

        /// <summary>
        /// Keys are matched exactly with the default string comparer, so a lookup with different
        /// letter case or separators finds nothing.
        /// </summary>
        public readonly Dictionary<string, SensorType> REFERENCE_TYPE_DICTIONARY = new Dictionary<string, SensorType>()
        {
           //ReferenceThermometerType         SensorType

           {"0F15ADB1334C4F56A00144ADF5F5079A",SensorType.ReferenceThermometerT_7},//铂金基准T1_7
           {"8647FFF6537145499AEDA8238BDF37F5",SensorType.ReferenceThermometerC}, //铂金基准T2

           {"00475EDF9FB3470C8DC814A30593924B",SensorType.StandardPlatinumWire},
           {"89852FE28CE446F4AF03A4EFFDBD6D82",SensorType.StandardSnpn677K}
        };

        /// <summary>
        /// Loads the saved serial settings by module name and builds the gear list; no connection
        /// is opened here.
        /// </summary>
        public SOLTAFEN685()
            : base()
        {
            // The cast cannot fail because the class implements ISolutionDevice.
            ISolutionDeviceInterface = this as ISolutionDevice;

            //从上次保存的串口配置中加载串口配置
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig(ModuleNameEnum.SOLTAFEN.ToString());

            #region 250114
            // Order is kept as listed; callers enumerating SupportMeasureingGearList see voltage
            // first and the switch auto range last.
            _SupportMeasureingGearList = new List<MeasuringGearBase>()
            {
                //VoltageMeasuringGear
              VoltageMeasuringGear.AutoRange,  VoltageMeasuringGear.U100mV, VoltageMeasuringGear.U1V,VoltageMeasuringGear.U10V,VoltageMeasuringGear.U50V,
              ResistanceMeasuringGear.AutoRange,ResistanceMeasuringGear.R100ohm,ResistanceMeasuringGear.R1Kohm,ResistanceMeasuringGear.R10Kohm,ResistanceMeasuringGear.R100Kohm,ResistanceMeasuringGear.R1Mohm,ResistanceMeasuringGear.R10Mohm,ResistanceMeasuringGear.R100Mohm,
              CurrentMeasuringGear.AutoRange ,CurrentMeasuringGear.I100uA,CurrentMeasuringGear.I1mA,CurrentMeasuringGear.I10mA,CurrentMeasuringGear.I100mA,
              SwitchMeasuringGear.AutoRange
            };
            #endregion

        }

        #region ISolutionDevice interface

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
        /// Asks the connected instrument under the shared lock; requires a prior successful Open.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {

                return _DeviceCommInstance.IsExist();

            }
        }

        /// <summary>
        /// Constant identifier, the same string used for _DeviceInfo and the driver installer.
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get { return "TAU"; }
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
                return new DeviceErrorMessageCollection(1);

            }
        }

        /// <summary>
        /// Returns the serial number reported by the instrument, under the shared lock.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetSN();
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                iResponse<string> res = _DeviceCommInstance.GetDevType();
                // A failed command yields an empty string, so callers cannot tell a failed query
                // from a blank device type.
                if (res.IsCorrect)
                {
                    return res.Result;
                }
                else
                {
                    // 当出现指令错误是如何处理没有定义
                    return string.Empty;
                }
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
               // Same pattern as GetDeviceType: correct responses return the version text, any
               // failed response returns an empty string.
               iResponse<string> res = _DeviceCommInstance.GetVersion();
                if (res.IsCorrect)
                {
                    return res.Result;
                }
                else
                {// 当出现指令错误是如何处理没有定义
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Resets the channel, applies the rate, stores the RTD options, adjusts display settings,
        /// selects the pulse gear, and returns the result of closing the smart connection.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
                       
            // Clearing the channel makes the next multimeter reading reselect REF1 instead of
            // trusting a stale channel.
            CurrentChannel = ""; //恢复到压力模块选点

            // Unknown means keep the current rate unchanged.
            if (argument.MultimeterRate != DataAcquisitionRate.Unknown)
            {
                // Medium is not a supported rate here, so it is replaced by MediumUnableFilter;
                // every other known rate is passed through.
                if (argument.MultimeterRate == DataAcquisitionRate.Medium)
                    (this as IDataAcquisitionRate).SetPresentRate(DataAcquisitionRate.MediumUnableFilter);
                else
                    (this as IDataAcquisitionRate).SetPresentRate(argument.MultimeterRate);
            }
           
            EnableCurrentCommutationOfWire3RTD = argument.EnableCurrentCommutationOfWire3RTD;

            EnableRTDLargeGear = argument.EnableRTDLargeGear;

            List<String> paramList = GetDisplayParams();

            // Rewritten only when exactly four entries come back and the last is not "1"; for
            // example a list ending in "0" is sent back, while a list ending in "1", a null list
            // or a three-entry list is left alone.
            if (paramList != null && paramList.Count == 4 && paramList.Last() != "1")
            {
                SetDisplayParams(paramList);
            }

            // A pulse gear is neither current, resistance nor voltage, so GetMeasurementValue
            // falls through to GetMeasureValueInner directly.
            _PresentMeasuringGear = PluseMeasuringGear.AutoRange;

            // Whatever else succeeded above, the method's result is only the outcome of closing
            // the smart connection.
            return (this as ISmartConnection).CloseSmartConnection();
        }

        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                // When there is no connected instance the method reports success without sending
                // anything.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                {
                    // Locking sends the Close keyboard state and unlocking sends Open.
                    iResponse res = _DeviceCommInstance.SetKeyboardState(isLock ? OpenCloseState.Close : OpenCloseState.Open);
                    if (res.IsCorrect)
                    {
                        // The chart state is set to the opposite of the lock flag, and only after
                        // the instrument accepted the keyboard command.
                        SetScmmChartState(!isLock);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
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
                // Maps the instrument's response to true only when it reports correct; requires a
                // prior Open.
                iResponse res = _DeviceCommInstance.Reset();
                if (res.IsCorrect)
                {
                    return true;
                }
                else
                {
                    return false;
                }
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
            get
            {
                return false;
            }
        }

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get {  return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            // USB is the default, matching the first entry of _commModes.
            get { return CommunicationMode.USB; }
        }

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {

            try
            {
                if (config.CommunicationMode == CommunicationMode.USB)
                {
                    // Vid and Pid are parsed as hexadecimal text, so "1A2B" becomes 6699; a value
                    // above FFFF or a non-hex character throws and lands in the catch below.
                    ISolutionDeviceInterface.CommSettings = new UsbCommSettings(Convert.ToUInt16(config.Vid, 16), Convert.ToUInt16(config.Pid, 16), config.Location);
                }
                else if (config.CommunicationMode == CommunicationMode.Network)
                {
                    // The IP address and port are parsed from text; a malformed address or port
                    // throws and is handled by the catch.
                    SocketCommSettings scs = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                    // Allows up to four connection retries for the socket link.
                    scs.MaxConnectRetryCount = 4;
                    ISolutionDeviceInterface.CommSettings = scs;
                }
            }
            catch (Exception e)
            {
                // Any parse failure is logged and swallowed, leaving the previous CommSettings in
                // place; if none was set, Open later throws MissingCommSettingException.
                Cal2Logger.Instance.Exception(e);
                // Nothing to do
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

        #region IDevice interface

        int IDevice.DeviceAddress
        {
            get { return _DeviceAddress; }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            _DeviceAddress = deviceAddress;
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return true; }
        }

        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

        CommSettings IDevice.CommSettings
        {
            get { return _CommSettings; }
            set { _CommSettings = value; }
        }

        /// <summary>
        /// Reports false when Open has never created an instance, otherwise the instance's own
        /// connection state.
        /// </summary>
        bool IDevice.Online
        {
            get
            {
                if (_DeviceCommInstance == null)
                    return false;
                else
                    return _DeviceCommInstance.Connected;
            }
        }

        /// <summary>
        /// Shared by all instrument calls; GetMeasurementValue and GetMeasureValue_Switch take it
        /// again inside nested calls, which works because C# lock is reentrant on the same thread.
        /// </summary>
        private object _lock = new object();

        /// <summary>
        /// Reads and writes the flag on the communication instance, so it requires a prior Open.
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

        bool IDevice.Open()
        {
            // This check sits outside the try, so the exception reaches the caller instead of
            // becoming a false result.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }


            try
            {
                // A connected instance is closed before being replaced so the old link does not
                // stay open.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();

                _DeviceCommInstance = new TAUBase(ISolutionDeviceInterface.CommSettings);

                // Each command on the new instance is retried up to twice.
                _DeviceCommInstance.RetryCount = 2;

                bool op= _DeviceCommInstance.Open();

                return op;

            }
            catch (Exception er)
            {

                // Any failure while creating or opening the instance is logged and reported as
                // false.
                Cal2Logger.Instance.Exception(er);

                return false;
            }

        }


        /// <summary>
        /// Before closing, if a channel scan was active, restarts scanning on the current channel,
        /// or on REF1 when no channel is set, with ten power-line cycles of integration.
        /// </summary>
        void IDevice.OnBeforeClose()
        {
            if (isScanningSwitchChannels)
            {
                DIScanInfo pPara = new DIScanInfo();
                pPara.NPLC = NPLCType.Ten;
                if (!string.IsNullOrEmpty(this.CurrentChannel))
                {
                    pPara.ChannelName = CurrentChannel;
                }
                else
                {
                    pPara.ChannelName = MULTIMETER_CHANNEL_NAME;
                }
                iResponse res = _DeviceCommInstance.StartScanChannel(pPara);

                // The flag stays set when the response is null or incorrect, so the next close
                // attempt tries again.
                if (res != null && res.IsCorrect)
                {
          
                    isScanningSwitchChannels = false;
                }
            }
        }
        /// <summary>
        /// Closes the link but keeps the instance, so Online afterwards reflects that instance's
        /// Connected value.
        /// </summary>
        void IDevice.Close()
        {
            if (_DeviceCommInstance != null)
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
        /// The flag is set before subscribing so the first event is not dropped by the
        /// IsASyncReceived guard; requires Open to have created the instance.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }

        private void CommInstance_DataReceived()
        {
            // Events are ignored while disabled, not registered, or already being handled.
            if (!ISolutionDeviceInterface.Enabled)
                return;

            if (!ISolutionDeviceInterface.IsASyncReceived)
                return;

            if (ISolutionDeviceInterface.IsHandlingAsyncMessage)
                return;

            try
            {
                _IsHandlingAsyncMessage = true;

            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
                // Nothing to do
            }
            finally
            {
                _IsHandlingAsyncMessage = false;
            }

        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {


            // Unsubscribes before clearing the flag, so no event arrives after the flag says
            // handling is off.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;

            _IsASyncReceived = false;
        }
        #endregion

        void IDisposable.Dispose()
        {
            // Disposes the underlying communication object when an instance exists; nothing
            // happens before Open.
            if (_DeviceCommInstance != null)
                _DeviceCommInstance.CommInstance.Dispose();
        }

        #region 数据汇集仓接口

        MeasuringGearBase IMultimeter.PresentMeasuringGear
        {
            get
            {
                return _PresentMeasuringGear;
            }
        }

        public List<MeasuringGearBase> SupportMeasureingGearList
        {
            get { return _SupportMeasureingGearList; }
        }

        /// <summary>
        /// 获取测量值。
        /// </summary>
        /// <returns>表示测量值的实例。</returns>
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
                else
                {
                    return GetMeasureValueInner();
                }
            }
        }

        /// <summary>
        /// 获取电压的测量值
        /// </summary>
        /// <returns></returns>
        protected override PhysicalQuantity GetMeasureValue_V()
        {
            return GetMeasureValueInner();
        }

        protected override PhysicalQuantity GetMeasureValue_OHM()
        {
            return GetMeasureValueInner();
        }

        /// <summary>
        /// 获取电流的测量值。
        /// </summary>
        /// <returns></returns>
        protected override PhysicalQuantity GetMeasureValue_A()
        {
            return GetMeasureValueInner();
        }


        /// <summary>
        /// Takes the shared lock, makes sure the multimeter channel is active, reads one sample and
        /// converts it to a physical quantity with the unit the instrument reports.
        /// </summary>
        PhysicalQuantity GetMeasureValueInner()
        {
            lock (_lock)
            {
                //如果不是使用的secondary_box的情况下，得到多用表实际只能用REF1 
                if (!_IsUseSecondaryBox)
                {
                    //只有通道不是多用表的时候才切换通道，加快取值速度
                    //profile中的通道可以修改为ref1时刻获取修改后的值，而不是切换反回点修改到ref1中的值
                    if (this.CurrentChannel != MULTIMETER_CHANNEL_NAME)
                    {
                        // A failed channel switch returns an empty quantity instead of reading
                        // from the wrong channel.
                        if (!SetMultimeterChanne1())
                            return PhysicalQuantity.Empty;

                        //兼容T02和T01等，两种设备切换按照
                        int intevalTime = (this as IDataAcquisitionRate).GetIntegrationTimeMilliseconds();

                        // Waits one integration period plus 500 ms for the channel to settle; for
                        // example a 100 ms integration time gives a 600 ms pause.
                        Thread.Sleep(intevalTime + 500);
                    }
                }

                // Requests a single sample from the instrument.
                iResponse<DIReading> res = _DeviceCommInstance.GetMeasureValue(1);  //F 1 For 1 samples              

                if (res.IsCorrect && res.Result != null)
                {
                    DIReading diReading = res.Result;

                    // Only the first value is used; an empty Values collection yields 0.
                    double value = diReading.Values.FirstOrDefault();

                    // Ohm is only the initial value; GetUnitByID overwrites it through its out
                    // parameter.
                    Selbera.Domain.Unit tempUnit = Selbera.Domain.Electricity.ElectricUnit.VoltAmpereUnit.Ohm;

                    // NaN, infinity or an unrecognised unit id all give an empty quantity.
                    if (!double.IsNaN(value) && !double.IsInfinity(value) && _DeviceCommInstance.GetUnitByID(diReading.Unit.ToString(), out tempUnit))
                        return PhysicalQuantity.CreateRightInstance(value, tempUnit);
                    else
                        return PhysicalQuantity.Empty;

                }
                return PhysicalQuantity.Empty;
            }
        }

        /// <summary>
        /// 获取开关信息。
        /// </summary>
        /// <returns>SwitchValue实例。</returns>
        SwitchValue IMultimeter.GetSwitchValue()
        {
            lock (_lock)
            {
                return GetMeasureValue_Switch();
            }
        }

        /// <summary>
        /// Derives on/off from a resistance reading and records transitions in _SwitchValue.
        /// </summary>
        protected override SwitchValue GetMeasureValue_Switch()
        {
            lock (_lock)
            {
                SwitchStatus status;
                PhysicalQuantity physicalQuantity = GetMeasureValue_OHM();

                // A missing or empty reading counts as Off.
                if (physicalQuantity == null || physicalQuantity.IsEmpty())
                {
                    status = SwitchStatus.Off;
                }
                else
                {
                    //值在区间-10和10之间时为SwitchStatus.On，否则为SwitchStatus.Off
                    ResistanceRange range = new ResistanceRange(-10, 10, Selbera.Domain.Electricity.ResistanceUnit.Ohm);
                    // Readings from -10 to 10 ohm count as On; for example 3.2 ohm gives On and
                    // 1500 ohm gives Off.
                    status = range.Contains(physicalQuantity) ? SwitchStatus.On : SwitchStatus.Off;
                }

                if (_SwitchValue == null)
                    _SwitchValue = new SwitchValue();

                // While Status2 is still Unknown, the first status fills both history slots.
                if (_SwitchValue.Status2 == SwitchStatus.Unknown)
                {
                    _SwitchValue.Status1 = _SwitchValue.Status2 = status;
                }
                else
                {
                    // Only a change shifts history: readings Off, Off, On leave Status1 Off and
                    // Status2 On, and a further On keeps them.
                    if (status != _SwitchValue.Status2)
                    {
                        _SwitchValue.Status1 = _SwitchValue.Status2;
                        _SwitchValue.Status2 = status;
                    }
                }

                // CurrentStatus always holds the latest status, even when the history did not
                // change.
                _SwitchValue.CurrentStatus = status;

                return _SwitchValue;
            }
        }

        bool IMultimeterWithMultiChannel.SetMultimeterChanne1()
        {
            return SetMultimeterChanne1();
        }

        /// <summary>
        /// Switches to REF1 first and stops with false if that fails, then sends a single channel
        /// configuration for REF1 built from channelInfo.
        /// </summary>
        bool IMultimeterWithMultiChannel.SetMeasureGearByChannelInfo(DataAcquisitionChannelInfoBase channelInfo)
        {
            if (!this.SetMultimeterChanne1())
                return false;

            DIFunctionChannelConfig chCfg = CreateChannelConfig(channelInfo, MULTIMETER_CHANNEL_NAME, false);
            iResponse res = _DeviceCommInstance.SetChannelConfig(new List<DIFunctionChannelConfig>() { chCfg});
            return res.IsCorrect;

        }

        bool IMultimeterWithMultiChannel.IsSameMeasureGearByChannelInfo(DataAcquisitionChannelInfoBase channelInfo1, DataAcquisitionChannelInfoBase channelInfo2)
        {
            // Two null infos count as the same gear.
            if (channelInfo1 == null && channelInfo2 == null)
                return true;

            if (channelInfo1 == null || channelInfo2 == null)
                return false;

            // Different measuring items always differ; the checks below then compare only the
            // fields that matter for that item type.
            if (channelInfo1.MeasuringItem != channelInfo2.MeasuringItem)
                return false;

            // RTD gears must match in wire type and in the sensor name GetRTDGearSensorName
            // derives for each info.
            if (channelInfo1.MeasuringItem is RTDMeasuringGear)
            {
                DIFunctionRTDChannelConfig rtdChannelConfig = new DIFunctionRTDChannelConfig();

                if (channelInfo1.RTDWireType != channelInfo2.RTDWireType)
                    return false;

                {
                    string rtdSensorname1 = GetRTDGearSensorName(channelInfo1);
                    string rtdSensorname2 = GetRTDGearSensorName(channelInfo2);
                    if (rtdSensorname1 != rtdSensorname2)
                        return false;
                }

            }
            else if (channelInfo1.MeasuringItem is ThermistorMeasuringGear)
            {
                if (channelInfo1.RTDWireType != channelInfo2.RTDWireType)
                    return false;
            }
            else if (channelInfo1.MeasuringItem is CurrentMeasuringGear || channelInfo1.MeasuringItem is VoltageMeasuringGear)
            {
                if (channelInfo1.Gear != channelInfo2.Gear)
                    return false;
            }
            else if (channelInfo1.MeasuringItem is ResistanceMeasuringGear)
            {
                if (channelInfo1.Gear != channelInfo2.Gear)
                    return false;

                if (channelInfo1.RTDWireType != channelInfo2.RTDWireType)
                    return false;
            }

            // Any other measuring item type is considered the same once the MeasuringItem values
            // match.
            return true;
        }


        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear)
        {
            // Without a wire type argument, four-wire measurement is assumed.
            return (this as IMultimeter).SetMeasureGear(gear, RTDWireType.Wire4);
        }

        #endregion
    }
}
