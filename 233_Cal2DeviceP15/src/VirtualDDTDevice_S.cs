/*
 * Simulates a temperature data-acquisition device that answers every framework interface with
 * fixed or placeholder values and never talks to hardware. It reports a fixed profile of one
 * standalone board with two channels, and it keeps the selected acquisition rate, which drives
 * both the reported integration time and the sleep in WaitingForDataReady. Registering for
 * asynchronous data goes through the DeviceCommInstance property, which returns null here. The
 * static ConvertSensorInfo methods turn device-library sensor records into framework
 * TemperatureSensorInfo objects, choosing a technical indicator by the record's concrete sensor
 * type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using Selbera.Domain;
using Cal2.MetrologyBase;
using Selbera.Domain;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.DomainModel;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Communications;
using Selbera.Comm.Core;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Selbera.Comm.Devices;
using Cal2.Device.Interfaces;
using Flukedpc2 = Selbera.Comm.Devices.TCB_P;
using Selbera.Domain;
using Cal2.DomainModel.Calibration.UUTInfo;
using Unit = Selbera.Domain.Unit;
using DataReceivedEventHandler = Selbera.Comm.Core.DataReceivedEventHandler;

namespace Cal2.Device.P15
{
    /// <summary>
    /// Nearly every member is implemented explicitly, so callers reach it only through an interface
    /// reference; CurrentDirection is the only public instance property.
    /// </summary>
    [ConfigurableDevice("6535")]
    public class VirtualDDTDevice_S : ISolutionDevice, IDevice, IDisposable, IMultiChannelTemperatureCollector, IGetDataAcquisitionChannelProfile, ISetDataAcquisitionChannelProfile, IReadingMultiChannelData, IInnerColdJunctionCompensator, ISharingDevice, ITemperatureGauge, IDataAcquisitionRate, IChannelTemperatureSensor, IParallelReadingMultiChannelData, ICurrentCommutation
    {
        /// <summary>
        /// Self-reference typed as ISolutionDevice, so the class can read its own explicit members,
        /// such as DeviceCommInstance in the async register and unregister methods.
        /// </summary>
        ISolutionDevice ISolutionDeviceInterface;

        public VirtualDDTDevice_S()
        {
            this.ISolutionDeviceInterface = this;
        }

        #region ISolutionDevice 成员

        string ISolutionDevice.DeviceID
        {
            get { return "DDT"; }
        }

        /// <summary>
        /// The getter hands out this same instance every time, so a caller that adds or removes a
        /// mode changes the list for all later readers.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.USB,CommunicationMode.Bluetooth,CommunicationMode.SerialPort,CommunicationMode.Network};
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        /// <summary>
        /// USB is the default, and it is one of the four modes listed in _commModes.
        /// </summary>
        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.USB; }
        }

        /// <summary>
        /// Always reports the device as present without probing; Open likewise always succeeds.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            return true;
        }

        /// <summary>
        /// The configuration is ignored and nothing is stored.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        { }

        #endregion

        bool IDevice.Open()
        {
            return true;
        }

        void IDevice.Close()
        {
            
        }

        void IDisposable.Dispose()
        {
            
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        
        bool ISolutionDevice.IsVirtualed { get { return false; } }

        /// <summary>
        /// Only stored and returned; nothing in this class reads it.
        /// </summary>
        CommSettings _CommSettings;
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
        /// With no communication instance, the register and unregister handlers never find a
        /// client.
        /// </summary>
        BaseDevice IDevice.DeviceCommInstance
        {
            get { return null; }
        }

        
        string ISolutionDevice.GetDeviceCode()
        {
            // Takes the first eight characters of the string from Core.Cal2Guid.GuidTo16String();
            // Substring throws if that string is shorter than eight.
            return Core.Cal2Guid.GuidTo16String().Substring(0, 8);
        }

        bool IDevice.Online
        {
            get { return true; }
        }

        /// <summary>
        /// Stays null until a caller assigns it.
        /// </summary>
        List<ISolutionDevice> _ISubDevices;
        List<ISolutionDevice> ISolutionDevice.ISubDevices { get { return _ISubDevices; } set { _ISubDevices = value; } }

        ISolutionDevice _HostDevice;
        ISolutionDevice ISolutionDevice.HostDevice { get { return _HostDevice; } set { _HostDevice = value; } }

        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("VirtualDDTDevice_S");
        // 设备信息
        DeviceInfoBase ISolutionDevice.DeviceInfo { get { return _DeviceInfo; } set { _DeviceInfo = value; } }

        // 是否有错误
        bool ISolutionDevice.HasError { get { return false; } }

        // 错误消息集合
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                // A new collection is built on every read, so anything a caller adds to it is lost
                // on the next read.
                return new DeviceErrorMessageCollection(1);
            }
        }

        /// <summary>
        /// Defaults to 300 and is only stored.
        /// </summary>
        int _SyncReceiveInterval = 300;
        int ISolutionDevice.SyncReceiveInterval { get { return _SyncReceiveInterval; } set { _SyncReceiveInterval = value; } }

        // 设备地址
        int _DeviceAddress = 0xFF; // default value
        /// <summary>
        /// Stays at its default of 0xFF, because SetDeviceAddress leaves it unchanged and
        /// SupportDeviceAddress reports false.
        /// </summary>
        int IDevice.DeviceAddress { get { return _DeviceAddress; } }

        bool IDevice.SupportDeviceAddress { get { return false; } }
        


        bool IDevice.SupportConfigUsbLocation { get { return true; } }

        /// <summary>
        /// Always reads true whatever is assigned, so the Enabled check in
        /// CommInstance_DataReceived always passes.
        /// </summary>
        bool IDevice.Enabled { get { return true; } set { bool isAsyncReceived = value; } }

        /// <summary>
        /// Set to true only in RegisterAsyncReceivedHandler after a client is found, and cleared in
        /// UnRegisiterAsyncReceivedHandler.
        /// </summary>
        private bool _IsASyncReceived = false;
        /// <summary>
        /// 是否具有主动接收数据功能
        /// </summary>
        bool IDevice.IsASyncReceived { get { return _IsASyncReceived; } }


        /// <summary>
        /// Re-entrancy flag, read by CommInstance_DataReceived through IsHandlingAsyncMessage.
        /// </summary>
        bool _IsHandlingAsyncMessage = false;
        bool IDevice.IsHandlingAsyncMessage { get { return _IsHandlingAsyncMessage; } }

        private string MemoryStr = string.Empty;

        /// <summary>
        /// Matches by the interface's simple name through GetInterface(type.Name). For example,
        /// typeof(ITemperatureGauge) gives true, while a class such as typeof(string) gives false
        /// because the class implements no interface of that name.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == null)
                return false;
            return this.GetType().GetInterface(type.Name) != null;
        }

        string ISolutionDevice.GetDeviceType()
        {
            return "Virtual Device";
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            return "v1.0";
        }

        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return InitializeDevice(argument);
        }

        /// <summary>
        /// Overridable hook; the explicit ISolutionDevice.InitializeDevice forwards here, so a
        /// subclass can change initialization without reimplementing the interface.
        /// </summary>
        protected virtual bool InitializeDevice(DeviceInitializationArgument argument)
        {
            return true;
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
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

        void IDevice.OnBeforeClose()
        {
             
        }

       /// <summary>
       /// Sets the flag before subscribing. Does nothing when there is no communication
       /// instance, as DeviceCommInstance returns null here.
       /// </summary>
       void IDevice.RegisterAsyncReceivedHandler()
        {
            // CommInstance is cast with "as", so a comm instance whose channel is not an IClient
            // also returns early without setting the flag.
            BaseDevice comm = ISolutionDeviceInterface.DeviceCommInstance;
            IClient client = comm == null ? null : comm.CommInstance as IClient;
            if (client == null) return;
            _IsASyncReceived = true;
            client.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        private void CommInstance_DataReceived()
        {
            // The guards run in order: enabled, registered for async data, and not already
            // handling a message. A call that arrives while the flag is set returns immediately.
            if (!(this as IDevice).Enabled) return;
            if (!(this as IDevice).IsASyncReceived) return;
            if ((this as IDevice).IsHandlingAsyncMessage) return;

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
                // Clearing the flag in finally means it cannot stay true after an exception, so
                // later events are not blocked.
                _IsHandlingAsyncMessage = false;
            }
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            BaseDevice comm = ISolutionDeviceInterface.DeviceCommInstance;
            IClient client = comm == null ? null : comm.CommInstance as IClient;
            if (client != null)
                client.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            // The flag is cleared even when no client was found.
            _IsASyncReceived = false;
        }

        bool ISolutionDevice.Reset()
        {
            return true;
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {

        }

        /// <summary>
        /// Backing delegate for OnInstrumentComm; nothing in this class raises it.
        /// </summary>
        DeviceDataReceivedHandler _OnInstrumentComm;
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }

        void ISolutionDevice.StartPostbackData()
        {
            
        }

        void ISolutionDevice.StopDataRecieve()
        {
            
        }

        
        #region IMultiChannelTemperatureCollector 成员

        #region 配置采集板信息
        /// <summary>
        /// The profile is reported as fixed, and SetChannelProfile accepts any input and returns
        /// true.
        /// </summary>
        bool IGetDataAcquisitionChannelProfile.FixedChannelProfile { get { return true; } }
        List<DataAcquisitionBoardInfo> IGetDataAcquisitionChannelProfile.GetChannelProfile()
        {
            // A new list is built on every call, so callers may change the returned boards without
            // affecting later calls.
            List<DataAcquisitionBoardInfo> boards = new List<DataAcquisitionBoardInfo>();
            // The board gets a null first constructor argument, the identifier "1001" and the
            // Standalone type, and its description is copied from the board type's name.
            DataAcquisitionBoardInfo db1 = new DataAcquisitionBoardInfo(null, "1001", DataAcquisitionBoardType.Standalone)
            {
                Channels = new ObservableCollection<DataAcquisitionChannelInfo>()
            };
            db1.Describtion = db1.BoardType.Name;
            boards.Add(db1);

            // Channels are numbered from 1. With CHANNEL_COUNT at 2 this yields channels 1 and 2,
            // each with automatic cold-junction compensation, TC and RTD auto range, and 2-wire
            // and 4-wire options.
            for (int i = 0; i < CHANNEL_COUNT; i++)
            {
                DataAcquisitionChannelInfo ch = new DataAcquisitionChannelInfo(db1, i + 1);
                ch.HasAutoColdJunctionCompensation = true;
                ch.MeasuringCapabilitys = new List<MeasuringGearBase>();
                ch.MeasuringCapabilitys.Add(TCMeasuringGear.AutoRange);
                ch.MeasuringCapabilitys.Add(RTDMeasuringGear.AutoRange);
                ch.WireCapabilitys = new List<DomainModel.Temperatures.RTDWireType>();
                ch.WireCapabilitys.Add(DomainModel.Temperatures.RTDWireType.Wire2);
                ch.WireCapabilitys.Add(DomainModel.Temperatures.RTDWireType.Wire4);

                db1.Channels.Add(ch);
            }
            return boards;
        }
        /// <summary>
        /// Static and not readonly, so a change applies to every instance and to every later
        /// profile.
        /// </summary>
        private static int CHANNEL_COUNT = 2;

        #endregion

        #region ISetDataAcquisitionChannelProfile 成员

        bool ISetDataAcquisitionChannelProfile.SetChannelProfile(List<DataAcquisitionChannelInfoBase> channelProfiles, bool isCloseOtherChannel)
        {
            return true;
        }

        bool ISetDataAcquisitionChannelProfile.IsNeedLockDevice { get { return false; } }

        #endregion

        #region IReadingMultiChannelData 成员

        private bool ChangeToMeasure_RTD(DataAcquisitionChannelInfoBase channel)
        {
            return true;
        }

        private bool ChangeToMeasure_TC(DataAcquisitionChannelInfoBase channel)
        {
            return true;
        }

        /// <summary>
        /// 扫描通道，获取数据
        /// </summary>
        /// <param name="channel">待扫描通道</param>
        /// <returns>扫描结果</returns>
        CommResponse IReadingMultiChannelData.ScanChannel(DataAcquisitionChannelInfoBase channel)
        {
            // Reports success without producing any data.
            return new CommResponse(true);
        }

        /// <summary>
        /// 数据获取失败后强制重新检测并获取数据
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        CommResponse IReadingMultiChannelData.ReScanChannel(DataAcquisitionChannelInfoBase channel)
        {
            return new CommResponse(true);
        }

       

        /// <summary>
        /// A null channel throws on the Instrument access. Switch instruments wait a fixed 500 ms;
        /// all other instruments wait according to the present rate through GetDelayTimeByRate.
        /// </summary>
        void IReadingMultiChannelData.WaitingForDataReady(DataAcquisitionChannelInfoBase channel)
        {
            if (channel.Instrument is TemperatureSwitchInfo) //如果是切换仪
            {
                System.Threading.Thread.Sleep(500);
            }
            else
            {
                System.Threading.Thread.Sleep(GetDelayTimeByRate());
            }
        }

        //执行取通道数据操作
        DataAcquisitionChannelData IReadingMultiChannelData.GetChannelData(DataAcquisitionChannelInfoBase channel, out DataAcquistionChannelDataAnalysis analysis)
        {
            // Both the data and the analysis are new, empty objects.
            analysis = new DataAcquistionChannelDataAnalysis();
            return new DataAcquisitionChannelData();
        }


        DataAcquisitionChannelData IReadingMultiChannelData.GetSwitchChannelData(DataAcquisitionChannelInfoBase channel)
        {
            // Returns null, so callers must handle a missing switch reading.
            return null;
        }

        #endregion

        #endregion

        #region IDataAcquisitionRate 成员

        /// <summary>
        /// Rates offered to callers, in this order.
        /// </summary>
        private List<DataAcquisitionRate> _MyRates = new List<DataAcquisitionRate>()
        {
            DataAcquisitionRate.Slow,
            DataAcquisitionRate.MediumUnableFilter,
            DataAcquisitionRate.Fast,
        };
        List<DataAcquisitionRate> IDataAcquisitionRate.ConfigurableRates
        {
            get { return _MyRates; }
        }

        /// <summary>
        /// The default rate gives an integration time of 1000 ms and a ready delay of 1000 ms.
        /// </summary>
        DataAcquisitionRate _PresentRate = DataAcquisitionRate.MediumUnableFilter;
        DataAcquisitionRate IDataAcquisitionRate.PresentDataAcquisitionRate
        {
            get { return _PresentRate; }
        }

        void IDataAcquisitionRate.SetPresentRate(DataAcquisitionRate rate)
        {
            // No check against ConfigurableRates; any other value falls through to the last branch
            // in both timing methods.
            _PresentRate = rate;
        }

        /// <summary>
        /// Slow gives 3000, MediumUnableFilter gives 1000, and Fast or any other value gives 500.
        /// </summary>
        int IDataAcquisitionRate.GetIntegrationTimeMilliseconds()
        {
            if (_PresentRate == DataAcquisitionRate.Slow)
            {
                return 3000;
            }
            if (_PresentRate == DataAcquisitionRate.MediumUnableFilter)
            {
                return 1000;
            }
            return 500;
        }

        /// <summary>
        /// Slow waits 2000 ms, MediumUnableFilter waits 1000 ms, and anything else waits 100 ms.
        /// For example, Fast reports 500 ms of integration but sleeps only 100 ms.
        /// </summary>
        private int GetDelayTimeByRate()
        {
            if (_PresentRate == DataAcquisitionRate.Slow)
            {
                return 2 * 1000;
            }
            if (_PresentRate == DataAcquisitionRate.MediumUnableFilter)
            {
                return 1000;
            }
            return 100;
        }
        #endregion

        #region IChannelTemperatureSensor 成员

        /// <summary>
        /// Defaults to true and is only stored.
        /// </summary>
        bool _IsSetChannelProfile = true;
        bool IChannelTemperatureSensor.IsSetChannelProfile
        {
            get
            {
                return _IsSetChannelProfile;
            }
            set
            {
                _IsSetChannelProfile = value;
            }
        }

        List<TemperatureSensorInfo> IChannelTemperatureSensor.GetTemperatureSensorInfo()
        {
            // Always returns an empty list, so the device itself reports no sensors.
            return new List<TemperatureSensorInfo>();
        }

        /// <summary>
        /// Keeps the input order and drops records that convert to null; a null list throws at the
        /// foreach.
        /// </summary>
        public static List<TemperatureSensorInfo> ConvertSensorInfos(List<Selbera.Comm.Devices.TCB_P.TemperatureSensorInfoData> xmasSensors)
        {
            List<TemperatureSensorInfo> result = new List<TemperatureSensorInfo>();
            foreach (var item in xmasSensors)
            {
                TemperatureSensorInfo data = ConvertSensorInfo(item);
                if (data != null)
                    result.Add(data);
            }
            return result;
        }

        /// <summary>
        /// Fills the shared fields first, then branches on the runtime type of Base64Data; the
        /// first matching type wins. A null Base64Data throws at the CalibrateDate read, and an
        /// unrecognised type returns null.
        /// </summary>
        public static TemperatureSensorInfo ConvertSensorInfo(Selbera.Comm.Devices.TCB_P.TemperatureSensorInfoData xmasSensor)
        {
            TemperatureSensorInfo sensor = new TemperatureSensorInfo();
            Flukedpc2.TemperatureSensorInfo rs = xmasSensor.Base64Data;
            sensor.ChannelName = xmasSensor.ChannelName;
            sensor.CalDate = rs.CalibrateDate;
            sensor.DueDate = rs.NextCalDate;
            sensor.SerialNumber = xmasSensor.SerialNumber;
            sensor.Name = xmasSensor.Name;

            Guid uuid;
            // Id is set only when ID parses as a Guid, and it is written in "N" form, which is 32
            // hex digits without hyphens. Otherwise Id keeps its default.
            if (Guid.TryParse(xmasSensor.ID, out uuid))
            {
                sensor.Id = uuid.ToString("N");
            }

            if (rs is Flukedpc2.TCSStandardSensor)
            {

                Flukedpc2.TCSStandardSensor tcs = rs as Flukedpc2.TCSStandardSensor;
                STCTechnicalIndicator sti = new STCTechnicalIndicator();
                // 过滤电池电压不足的问题
                if (tcs.ParamType == Flukedpc2.StandardTCType.None)
                {
                    return null;
                }

                try
                {
                    // Needs at least three parameters; a shorter list throws inside the try and
                    // returns null. The second value goes to Aluminum for Std_S_K and to Antimony
                    // otherwise, with the other field set to 0. For example, Std_S_K with [z, a,
                    // c] gives Zinc z, Aluminum a, Antimony 0 and Copper c.
                    var vs = ((Flukedpc2.TCSStandardSensor)tcs).SensorParameter.ToList();

                    sti.Zinc = vs[0].Value;
                    sti.Aluminum = tcs.ParamType == Flukedpc2.StandardTCType.Std_S_K ? vs[1].Value : 0;
                    sti.Antimony = tcs.ParamType == Flukedpc2.StandardTCType.Std_S_K ? 0 : vs[1].Value;
                    sti.Copper = vs[2].Value;
                }
                catch
                {
                    return null;
                }

                // The range is built outside the try, so an exception from Unit.Parse or the range
                // constructor is not turned into null here.
                sti.Range = new Cal2.MetrologyBase.Temperatures.TemperatureRange(rs.TMin, rs.TMax, Unit.Parse(rs.TemperatureUnitId));
                sti.InterfaceID = typeof(ISThermocouple).Name;
                sensor.TechnicalIndicator = sti;

                // Name is overwritten with the sensor object's own name, replacing the record name
                // set earlier.
                sensor.TechnicalIndicator.IsSmartSensor = rs.IsReadOnly;
                sensor.Name = tcs.Name;

                return sensor;
            }

            if (rs is Flukedpc2.TCBStandardSensor)
            {

                Flukedpc2.TCBStandardSensor tcs = rs as Flukedpc2.TCBStandardSensor;
                BTCTechnicalIndicator sti = new BTCTechnicalIndicator();

                try
                {
                    // Needs five parameters, mapped in order to C1100 through C1500; fewer returns
                    // null.
                    var vs = ((Flukedpc2.TCBStandardSensor)tcs).SensorParameter.ToList();

                    sti.C1100 = vs[0].Value;
                    sti.C1200 = vs[1].Value;
                    sti.C1300 = vs[2].Value;
                    sti.C1400 = vs[3].Value;
                    sti.C1500 = vs[4].Value;
                }
                catch
                {
                    return null;
                }

                sti.Range = new Cal2.MetrologyBase.Temperatures.TemperatureRange(rs.TMin, rs.TMax, Unit.Parse(rs.TemperatureUnitId));
                // This type also reports the ISThermocouple interface name.
                sti.InterfaceID = typeof(ISThermocouple).Name;
                sensor.TechnicalIndicator = sti;

                sensor.TechnicalIndicator.IsSmartSensor = rs.IsReadOnly;
                sensor.Name = tcs.Name;

                return sensor;
            }

            if (rs is Flukedpc2.SPRTSensor)
            {

                Flukedpc2.SPRTSensor tcs = rs as Flukedpc2.SPRTSensor;
                SPRTTechnicalIndicator sti = new SPRTTechnicalIndicator();


                try
                {
                    sti.a = tcs.a;
                    sti.a4 = tcs.a4;
                    sti.b = tcs.b;
                    sti.b4 = tcs.b4;
                    sti.c = tcs.c;
                    sti.d = tcs.d;
                    sti.Rtp = tcs.Rtp;
                    sti.W660_323 = tcs.W660_323;

                    sti.LRType = Cal2.MetrologyBase.Temperatures.Conversions.SPRT_LR_Type.None; ;
                    Cal2.MetrologyBase.Temperatures.Conversions.SPRT_LR_Type lrtype;

                    // The source enum is converted by its ToString text. TryParse also accepts
                    // numeric text that names no member, so the IsDefined check keeps such a value
                    // out and LRType stays None.
                    if (Cal2.MetrologyBase.Temperatures.Conversions.SPRT_LR_Type.TryParse(tcs.LRType.ToString(), out lrtype))
                    {
                        if (Enum.IsDefined(typeof(Cal2.MetrologyBase.Temperatures.Conversions.SPRT_LR_Type), lrtype))
                            sti.LRType = lrtype;
                    }
                    sti.HRType = Cal2.MetrologyBase.Temperatures.Conversions.SPRT_HR_Type.None; ;
                    Cal2.MetrologyBase.Temperatures.Conversions.SPRT_HR_Type hrType;

                    // Same name-based mapping for the HR type; an undefined result leaves None.
                    if (Cal2.MetrologyBase.Temperatures.Conversions.SPRT_HR_Type.TryParse(tcs.HRType.ToString(), out hrType))
                    {
                        if (Enum.IsDefined(typeof(Cal2.MetrologyBase.Temperatures.Conversions.SPRT_HR_Type), hrType))
                            sti.HRType = hrType;
                    }


                }
                catch
                {
                    return null;
                }

                sti.Range = new Cal2.MetrologyBase.Temperatures.TemperatureRange(rs.TMin, rs.TMax, Unit.Parse(rs.TemperatureUnitId));
                // SPRT sensors report the IPlatinumThermalResistance interface name.
                sti.InterfaceID = typeof(IPlatinumThermalResistance).Name;
                sensor.TechnicalIndicator = sti;

                sensor.TechnicalIndicator.IsSmartSensor = rs.IsReadOnly;
                sensor.Name = tcs.Name;

                return sensor;
            }

            if (rs is Flukedpc2.RTDCVDSensor)
            {

                Flukedpc2.RTDCVDSensor tcs = rs as Flukedpc2.RTDCVDSensor;
                RTDTechnicalIndicator sti = new RTDTechnicalIndicator();


                try
                {
                    // The uppercase coefficients A, B and C map to the lowercase a, b and c, and
                    // R0 is copied as is.
                    sti.R0 = tcs.R0;
                    sti.a = tcs.A;
                    sti.b = tcs.B;
                    sti.c = tcs.C;
                }
                catch
                {
                    return null;
                }

                sti.Range = new Cal2.MetrologyBase.Temperatures.TemperatureRange(rs.TMin, rs.TMax, Unit.Parse(rs.TemperatureUnitId));
                // CVD sensors report the ICVDSensor interface name.
                sti.InterfaceID = typeof(ICVDSensor).Name;
                sensor.TechnicalIndicator = sti;

                sensor.TechnicalIndicator.IsSmartSensor = rs.IsReadOnly;
                sensor.Name = tcs.Name;

                return sensor;
            }

            // Any other sensor type converts to null and is dropped by ConvertSensorInfos.
            return null;
        }
        #endregion

        #region IMaterColdJunction 成员


        List<DataAcquisitionChannelData> IParallelReadingMultiChannelData.GetReferencesData(List<DataAcquisitionChannelInfoBase> channels, out DataAcquistionChannelDataAnalysis analysis)
        {
             // Returns an empty list with a fresh analysis for any channels, including null.
             analysis = new DataAcquistionChannelDataAnalysis();
             return new List<DataAcquisitionChannelData>();
        }

        #endregion

        #region IStandaloneTemperatureSensor 成员

        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return false; }
        }

        /// <summary>
        /// Reports an empty range, which matches IsStandaloneDevice being false.
        /// </summary>
        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            return TemperatureRange.Empty;
        }

        Temperature ITemperatureGauge.GetTemperature()
        {
            // Returns a whole number from 20 to 29 in ℃, because Random.Next excludes its upper
            // bound; a new Random is created on each call.
            return new Temperature((double)new Random().Next(20,30), Unit.Parse("℃"));
        }

        bool ITemperatureGauge.SetTemperatureUnit(Unit unit)
        {
            // Accepts any unit without storing it, so GetTemperature still answers in ℃.
            return true;
        }
        #endregion

        #region ICurrentCommutation 成员

        /// <summary>
        /// Hardware commutation is claimed while IsSupportCurrentCommutationCommand is false. Both
        /// CurrentCommunicate overloads succeed without doing anything, and CurrentDirection stays
        /// None.
        /// </summary>
        bool ICurrentCommutation.HardwareCurrentCommutation
        {
            get { return true; }
        }

        bool ICurrentCommutation.CurrentCommunicate()
        {
            return true;
        }

        ushort ICurrentCommutation.DefaultDelayOfCurrentCommutation
        {
            // Default commutation delay of 200; no unit is shown here.
            get { return 200; }
        }

        bool ICurrentCommutation.IsSupportCurrentCommutationCommand
        {
            get { return false; }
        }

        public DirectionOfCurrent CurrentDirection
        {
            get
            {
                return DirectionOfCurrent.None;
            }
        }

        bool ICurrentCommutation.CurrentCommunicate(DirectionOfCurrent direction)
        {
            return true;
        }


        bool ICurrentCommutation.IsCompatibleWithSpecifiedMultimeter(ISolutionDevice multimeter)
        {
            // Reports no multimeter as compatible, whatever is passed, including null.
            return false;
        }

        #endregion
    }
}
