/*
 * Wraps a CF55 temperature-switch calibrator behind the Cal2 device interfaces and hands all
 * hardware traffic to a CF55_DL driver object. InitializeCommunication turns a configuration into
 * serial or socket CommSettings, Open builds and opens the driver from them, and the reading
 * methods then query it while holding the shared _lock. The standard temperature and the
 * per-channel switch readings both come from one driver call, GetAllChannelDatas, which returns
 * the standard temperature alongside a list of channel records. Many interface members return
 * fixed answers such as true, false, null or empty instead of querying the device. The channel
 * profile describes a fixed layout of six boards with five channels each.
 */
using System;
using System.Collections.Generic;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Cal2.DomainModel.Temperatures;
using Cal2.Device.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.Electricity.Switch;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Devices.CF55;
using Cal2.Device.Base.Attributes;
using System.Collections.ObjectModel;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;
using SwitchStatus = Selbera.Comm.Devices.CF55.SwitchStatus;


namespace Cal2.Device.CF55
{
	/// <summary>
	/// Most members below are explicit interface implementations, so they can be reached only
	/// through an interface reference, not through a variable typed as CF55.
	/// </summary>
	[ConfigurableDevice("6535")]
    public class CF55 : ISolutionDevice, ISharingDevice, IEffectiveReadingTemperatureSwitchValue, ITemperatureGauge, ITemperatureReference, IMultimeterWithMultiChannel, IGetDataAcquisitionChannelProfile, IMultiChannelTemperatureCollector, ISwitchChannelWithReferenceTemperature
	{
        /// <summary>
        /// Holds this same object typed as ISolutionDevice, set in the constructor, so the class's
        /// own methods can call explicitly implemented members such as CommSettings, Enabled and
        /// DeviceCommInstance.
        /// </summary>
        protected ISolutionDevice ISolutionDeviceInterface;
        /// <summary>
        /// Serializes queries on the driver; C# locks are reentrant, so a method already holding it
        /// may call another that locks again, as GetSwitchValue does.
        /// </summary>
        protected object _lock = new object();

        private CommSettings _CommSettings;
        private ISolutionDevice _HostDevice;
        private bool _IsASyncReceived = false;
        /// <summary>
        /// Set only while CommInstance_DataReceived runs its body; while it is set, further
        /// notifications return at once.
        /// </summary>
        private bool _IsHandlingAsyncMessage = false;
        private List<ISolutionDevice> _ISubDevices;
        private DeviceDataReceivedHandler _OnInstrumentComm;
        /// <summary>
        /// Filled in the constructor with AutoRange only; SupportMeasureingGearList returns this
        /// same list instance.
        /// </summary>
        private List<MeasuringGearBase> _SupportMeasureingGearList;

        /// <summary>
        /// Replaced by the loaded configuration in the constructor and, when a configuration
        /// supplies one, by InitializeCommunication; its line values feed the serial CommSettings.
        /// </summary>
        protected SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// Null until Open constructs it; every call to Open replaces it with a new instance.
        /// </summary>
        protected CF55_DL _DeviceCommInstance = null;

        /// <summary>
        /// Never changed: SetDeviceAddress is empty and SupportDeviceAddress reports false, so
        /// DeviceAddress always reads 255.
        /// </summary>
        private int _DeviceAddress = 255;
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("CF55");
        /// <summary>
        /// These two modes are exactly the ones InitializeCommunication handles, and SerialPort is
        /// also the reported default.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network };

        /// <summary>
        /// Only stored and returned through SyncReceiveInterval; nothing in this class waits on it.
        /// </summary>
        private int _SyncReceiveInterval = 300;

        public CF55()
		{
            this.ISolutionDeviceInterface = this;
            // Loads serial defaults under the CF55 key before any configuration arrives, so
            // InitializeCommunication can fall back to them when its configuration carries no
            // SerialPortConfig.
            this._SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("CF55");
            this._SupportMeasureingGearList = new List<MeasuringGearBase> { SwitchMeasuringGear.AutoRange };
        }

        #region IDevice成员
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
        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }
        int IDevice.DeviceAddress
        {
            get { return this._DeviceAddress; }
        }
        Selbera.Comm.Devices.BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }
        string ISolutionDevice.DeviceID
        {
            get { return "CF55_DL"; }
        }
        public virtual DeviceInfoBase DeviceInfo
        {
            get { return _DeviceInfo; }
            set { _DeviceInfo = value; }
        }
        /// <summary>
        /// Enabled, Online and Close all dereference the communication instance, which exists
        /// only after a successful call into Open has created it, so they throw beforehand.
        /// </summary>
        bool IDevice.Enabled
        {
            get
            {
                return this._DeviceCommInstance.Enabled;
            }
            set
            {
                this._DeviceCommInstance.Enabled = value;
            }
        }
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            // A new empty collection is built on each read, so anything added to it is not kept;
            // HasError likewise always reports false.
            get { return new DeviceErrorMessageCollection(1); }
        }
        bool ISolutionDevice.HasError
        {
            get { return false; }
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

        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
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
        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }
        public bool Online
        {
            get { return this._DeviceCommInstance.Connected; }
        }
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get
            {
                return _commModes;
            }
        }
        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }
        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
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

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        /// <summary>
        /// Answers true for any type it is asked about, so this device never excludes itself by
        /// type.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            return true;
        }
        void IDevice.Close()
        {
            _DeviceCommInstance.Close();
        }

        void IDisposable.Dispose()
        {
            // The null-conditional calls make Dispose do nothing when Open never created the
            // driver or the driver has no CommInstance.
            _DeviceCommInstance?.CommInstance?.Dispose();
        }
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                // The serial number is read from the device under the lock; the type and version
                // below are fixed strings and send nothing to it.
                return _DeviceCommInstance.GetSN();
            }
        }
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return "CF55_DL";
            }
        }
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                return string.Empty;
            }
        }
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            // Any mode other than SerialPort or Network leaves CommSettings as it was, so a later
            // Open uses whatever was set before.
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                // The port name comes from the configuration, while baud rate, data bits, stop
                // bits and parity come from _SerialPortConfig, which is either the one just
                // supplied or the one loaded in the constructor.
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and Int32.Parse throw on malformed text, so a bad address or
                // port surfaces here as an exception instead of at Open.
                SocketCommSettings settings = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), Int32.Parse(config.Port), true, 2500);
                settings.MaxConnectRetryCount = 4;
                ISolutionDeviceInterface.CommSettings = settings;
            }
        }
        /// <summary>
        /// Initialization, the test-requirement check, keyboard locking and LostTrouble all report
        /// success without contacting the device.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return true;
        }
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return this._DeviceCommInstance.IsExist();
            }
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
        /// Serial settings open the driver on their port name with its fixed line values; network
        /// settings from InitializeCommunication open it on their socket.
        /// </summary>
        bool IDevice.Open()
        {
            // A missing setting throws out of Open; a setting of an unsupported type is thrown
            // inside the try below, so it is caught, logged and turned into false.
            if (ISolutionDeviceInterface.CommSettings == null)
                throw new MissingCommSettingException("please set communication parameter before connecting");

            try
            {
                SerialPortCommSettings settings = ISolutionDeviceInterface.CommSettings as SerialPortCommSettings;
                if (settings == null && !(ISolutionDeviceInterface.CommSettings is SocketCommSettings))
                    throw new MissingCommSettingException("please set communication parameter before connecting");

                try
                {
                    // An already connected instance is closed before it is replaced, so the old
                    // port or socket is released before the new CF55_DL opens it again.
                    if (this._DeviceCommInstance != null && this._DeviceCommInstance.Connected)
                        this._DeviceCommInstance.Close();
                    // A serial setting builds the driver from its port name alone; a socket
                    // setting is handed over whole.
                    this._DeviceCommInstance = settings != null ? new CF55_DL(settings.PortName) : new CF55_DL(ISolutionDeviceInterface.CommSettings);
                    // Set on each new instance, because Open never reuses the previous driver.
                    this._DeviceCommInstance.RetryCount = 2;
                    // The driver's own result becomes Open's result; any exception from
                    // construction or opening is logged and reported as false.
                    return this._DeviceCommInstance.Open();
                }
                catch (Exception exp)
                {
                    Cal2Logger.Instance.Exception(exp);
                    return false;
                }
            }
            catch (Exception exp)
            {
                Cal2Logger.Instance.Exception(exp);
                return false;
            }

        }
        public void RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            // Subscribes through the driver's CommInstance, so it needs a successful Open first;
            // the flag is raised before subscribing so the handler's IsASyncReceived check passes
            // from the first notification.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }


        private void CommInstance_DataReceived()
        {
            // Three guards in turn: the driver must be enabled, async receiving must be
            // registered, and no earlier notification may still be in progress.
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
            catch (Exception exp)
            {
                Cal2Logger.Instance.Exception(exp);
            }
            finally
            {
                // Cleared in finally so that a thrown exception cannot leave later notifications
                // blocked by the flag.
                _IsHandlingAsyncMessage = false;
            }
        }

        bool ISolutionDevice.Reset()
        {
            // Sends the same Clear request as ClearSwitchStatus and reports whether the driver
            // accepted it.
            return this._DeviceCommInstance.Clear().IsCorrect;
        }
        void IDevice.SetDeviceAddress(int deviceAddress)
        {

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

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // A new delegate over the same method and target compares equal to the one added, so
            // this removes the subscription made in RegisterAsyncReceivedHandler.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived = false;
        }
        #endregion

        #region IEffectiveReadingTemperatureSwitchValue
        /// <summary>
        /// Accepts every channel configuration; with EnabledScanSwitchChannel false,
        /// StartScanSwitchChannel has nothing to start and only reports success.
        /// </summary>
        bool IEffectiveReadingTemperatureSwitchValue.IsEffectiveSwitchChannelConfig(DataAcquisitionChannelInfoBase stdChannel, List<DataAcquisitionChannelInfoBase> dutChannels)
        {
            return true;
        }

        bool IEffectiveReadingTemperatureSwitchValue.EnabledScanSwitchChannel
        {
            get { return false; }
        }
        bool IEffectiveReadingTemperatureSwitchValue.StartScanSwitchChannel(DataAcquisitionChannelInfo stdChannel)
        {
            lock (_lock)
            {
                return true;
            }
        }
        MultiSwitchCalibrationData IEffectiveReadingTemperatureSwitchValue.GetChannelSwitchData(DataAcquisitionChannelInfo stdChannel, List<DataAcquisitionChannelInfoBase> switchChannels)
        {
            lock (_lock)
            {
                // Returned unchanged when the driver reports an error, so callers then get no
                // standard data and no channel entries.
                MultiSwitchCalibrationData data = new MultiSwitchCalibrationData();

                Selbera.Domain.Thermology.Temperature stdTemperature = Selbera.Domain.Thermology.Temperature.Empty;
                // One request returns both the standard temperature, through the out parameter,
                // and a list of switch records indexed by channel.
                iResponse<List<SwitchChannelData>> iRsp = _DeviceCommInstance.GetAllChannelDatas(out stdTemperature);
                if (iRsp.IsCorrect)
                {
                    // The same standard reading fills both the gauge value and the standard
                    // channel's temperature, converted from the driver's temperature type to the
                    // MetrologyBase one.
                    data.TemperatureGaugeValue = new MetrologyBase.Temperatures.Temperature(stdTemperature.Value, stdTemperature.Unit);
                    data.StandardSensorChannelData = new DataAcquisitionChannelData()
                    {
                        ChannelInfo = stdChannel
                    };
                    data.StandardSensorChannelData.ChannelTemperature = new MetrologyBase.Temperatures.Temperature(stdTemperature.Value, stdTemperature.Unit);

                    foreach (var item in switchChannels)
                    {
                        DataAcquisitionChannelData channelData = new DataAcquisitionChannelData()
                        {
                            ChannelInfo = item
                        };
                        // Channel numbers start at 1 and the list at 0, so channel 13 reads
                        // Result[12]; this matches the profile's numbering, where board C channel
                        // 3 is 2 * 5 + 3 = 13.
                        var rspData = iRsp.Result[item.ChannelNumber - 1];
                        // A NaN value means that switch point was not captured; the second point
                        // wins over the first, and a channel with neither gets a Switch built from
                        // -1 and an empty temperature.
                        if (!double.IsNaN(rspData.SecondSwitchValue))
                        {
                            // The switch state is true when the reported status is Close, and its
                            // temperature is taken in the standard reading's unit.
                            channelData.ChannelData = new Switch(rspData.SecondSwitchStatus == SwitchStatus.Close ? true : false);
                            channelData.ChannelTemperature = new MetrologyBase.Temperatures.Temperature((rspData.SecondSwitchValue), stdTemperature.Unit);
                        }
                        else if (!double.IsNaN(rspData.FirstSwitchValue))
                        {
                            channelData.ChannelData = new Switch(rspData.FirstSwitchStatus == SwitchStatus.Close ? true : false);
                            channelData.ChannelTemperature = new MetrologyBase.Temperatures.Temperature((rspData.FirstSwitchValue), stdTemperature.Unit);
                        }
                        else
                        {
                            channelData.ChannelData = new Switch(-1d);
                            channelData.ChannelTemperature = MetrologyBase.Temperatures.Temperature.Empty;
                        }
                        data.SwitchChannelData.Add(channelData);
                    }
                }

                return data;
            }
        }
        #endregion

        #region ITemperatureGauge
        bool ITemperatureGauge.IsStandaloneDevice
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Reports no range at all, and SetTemperatureUnit accepts any unit without sending it to
        /// the device.
        /// </summary>
        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            return TemperatureRange.Empty;
        }

        /// <summary>
        /// Like the other device reads, this one takes the lock, so it cannot interleave with a
        /// locked query on the same connection.
        /// </summary>
        MetrologyBase.Temperatures.Temperature ITemperatureGauge.GetTemperature()
        {
            lock (_lock)
            {
                Selbera.Domain.Thermology.Temperature stdTemperature = Selbera.Domain.Thermology.Temperature.Empty;
                // Reuses the full channel query and keeps only the standard temperature; the
                // channel records are discarded.
                iResponse<List<SwitchChannelData>> iRsp = _DeviceCommInstance.GetAllChannelDatas(out stdTemperature);
                if (iRsp.IsCorrect)
                {
                    // Falls through to Empty both when the request fails and when the device
                    // returns an empty standard reading.
                    if (!stdTemperature.IsEmpty())
                        return new MetrologyBase.Temperatures.Temperature(stdTemperature.Value, stdTemperature.Unit);
                }
                return MetrologyBase.Temperatures.Temperature.Empty;
            }
        }

        bool ITemperatureGauge.SetTemperatureUnit(Unit unit)
        {
            return true;
        }
        #endregion

        #region IMultimeter 成员
        MeasuringGearBase IMultimeter.PresentMeasuringGear
        {
            // Always AutoRange, the only gear this device lists; SetMeasureGear accepts any gear
            // and changes nothing.
            get { return SwitchMeasuringGear.AutoRange; }
        }

        public List<MeasuringGearBase> SupportMeasureingGearList
        {
            get { return _SupportMeasureingGearList; }
        }

        PhysicalQuantity IMultimeter.GetMeasurementValue()
        {
            lock (_lock)
            {
                // No general measurement value is read; callers always get null.
                return null;
            }
        }

        SwitchValue IMultimeter.GetSwitchValue()
        {
            lock (_lock)
            {
                return GetMeasureValue_Switch();
            }
        }

        protected SwitchValue GetMeasureValue_Switch()
        {
            lock (_lock)
            {
                // Returns null; the lock taken here nests inside the one GetSwitchValue already
                // holds.
                return null;
            }
        }

        /// <summary>
        /// Channel selection and gear matching return fixed answers: every channel has only the
        /// AutoRange gear, so any two channels count as the same gear.
        /// </summary>
        bool IMultimeterWithMultiChannel.SetMultimeterChanne1()
        {
            return true;
        }
        bool IMultimeterWithMultiChannel.SetMeasureGearByChannelInfo(DataAcquisitionChannelInfoBase channelInfo)
        {
            return true;
        }
        bool IMultimeterWithMultiChannel.IsSameMeasureGearByChannelInfo(DataAcquisitionChannelInfoBase channelInfo1, DataAcquisitionChannelInfoBase channelInfo2)
        {
            return true;
        }

        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear)
        {
            return true;
        }

        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear, RTDWireType wire)
        {
            return true;
        }

        bool IMultimeter.ClearSwitchStatus()
        {
            lock (_lock)
            {
                // Clears the switch status on the device under the lock and reports the driver's
                // IsCorrect.
                iResponse rsp = _DeviceCommInstance.Clear();
                return rsp.IsCorrect;
            }
        }
        #endregion

        #region IGetDataAcquisitionChannelProfile 成员
        bool IGetDataAcquisitionChannelProfile.FixedChannelProfile
        {
            // True tells callers that the layout below is fixed and is not read from the device.
            get { return true; }
        }

        List<DataAcquisitionBoardInfo> IGetDataAcquisitionChannelProfile.GetChannelProfile()
        {
            List<DataAcquisitionBoardInfo> collection = new List<DataAcquisitionBoardInfo>();
            // Six boards lettered A to F: 0x41 is 'A' in ASCII, so i = 2 gives 'C'.
            for (int i = 0; i < 6; i++)//A~F
            {
                string sn = ((char)(0x41 + i)).ToString();

                DataAcquisitionBoardInfo boardInfo = new DataAcquisitionBoardInfo();
                // Board numbers start at 1 while i starts at 0.
                boardInfo.BoardNumber = i + 1;
                boardInfo.SerialNumber = sn;
                boardInfo.FirewareVersion = "";
                boardInfo.SoftVersion = "";
                boardInfo.BoardType = DataAcquisitionBoardType.FrontPanel;
                // The description joins "CF55-", the board letter and a localized channel label,
                // giving "CF55-C" followed by that label for i = 2.
                boardInfo.Describtion = string.Format("CF55-{0}{1}", sn, LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_CHANNEL"));

                for (int e = 1; e <= 5; e++)// 1 ~ 5
                {
                    // Passes e, the position 1 to 5 on the board, and i * 5 + e, which runs from 1
                    // to 30 across all boards; board B channel 1 gets 1 * 5 + 1 = 6.
                    DataAcquisitionChannelInfo_CF55 channelInfo = new DataAcquisitionChannelInfo_CF55(e, i * 5 + e);
                    channelInfo.BoardInfo = boardInfo;
                    channelInfo.SubChannelInfoList = new ObservableCollection<DataAcquisitionSubChannelInfo>();
                    // Each channel offers only AutoRange and a two-wire connection, matching the
                    // single gear the device reports.
                    channelInfo.MeasuringCapabilitys = new List<MeasuringGearBase>() { SwitchMeasuringGear.AutoRange };
                    channelInfo.WireCapabilitys = new List<RTDWireType>() { RTDWireType.Wire2 };
                    boardInfo.Channels.Add(channelInfo);
                }

                collection.Add(boardInfo);
            }
            return collection;
        }

        #endregion
    }
}
