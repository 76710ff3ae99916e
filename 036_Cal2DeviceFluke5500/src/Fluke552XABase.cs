/*
 * Adapts a calibrator driver object to the host's device interfaces, so the application can
 * connect to the instrument, read its identity, and drive it as a DC/AC electrical source and as a
 * temperature source. InitializeCommunication builds the communication settings, and Open reads
 * them to replace _DeviceCommInstance with a new driver; most other members forward to that
 * instance, so Open has to succeed before source, query or reset calls. The source methods
 * serialize on _lock and share cached state: the requested source type, the type the instrument is
 * believed to be in, the last sensor type, and the CJC mode. InitializeDevice, Standby and Open
 * each clear part of this cache, so that later calls resend the setup commands. GetCorrectionList
 * returns a fixed table of accuracy bands for each quantity and range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Collections.ObjectModel;
using Cal2.Core;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Interfaces.Electrics;

using Cal2.Device.Communications;

using Cal2.Wpf.ModuleBase;

using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.Temperatures;
using Electricity = Cal2.MetrologyBase.Electricity;

using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.Common;
using Selbera.Comm.Devices.Fluke5500;
using Selbera.Comm.Data.Common;

using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using VoltageRange = Cal2.MetrologyBase.Electricity.VoltageRange;
using ResistanceRange = Cal2.MetrologyBase.Electricity.ResistanceRange;
using CurrentRange = Cal2.MetrologyBase.Electricity.CurrentRange;
using CJCType = Selbera.Comm.Devices.Fluke5500.CJCType;


namespace Cal2.Device.Fluke5500
{
    /// <summary>
    /// Abstract base whose subclasses supply only CurrentDeviceID. Every interface member here is
    /// implemented explicitly, so callers reach them through the interface types and not through a
    /// class reference.
    /// </summary>
    [ConfigurableDevice("6570")]
    public abstract class Fluke552XABase : IMultiSource, ISolutionDevice, IDevice, IDisposable, IMultiSourceAccuracyInfo, ITemperatureMultiSource
    {
        #region Fields

        /// <summary>
        /// The same object typed as ISolutionDevice, assigned in the constructor. Code in this
        /// class uses it to call its own explicit interface members, such as CommSettings, Enabled,
        /// IsASyncReceived and DeviceCommInstance, which are not reachable through this.
        /// </summary>
        protected ISolutionDevice ISolutionDeviceInterface;


        /// <summary>
        /// Returned as ISolutionDevice.DeviceID; each concrete subclass decides the value.
        /// </summary>
        protected abstract string CurrentDeviceID
        {
            get;

        }

        /// <summary>
        /// Driver for the instrument. It is null until IDevice.Open creates it, and each Open
        /// replaces it with a new instance. Most members dereference it without a null check, so
        /// calling them before Open throws NullReferenceException; Standby and Dispose are the ones
        /// that tolerate null.
        /// </summary>
        protected Fluke552XA_ACal _DeviceCommInstance = null;

        /// <summary>
        /// The initializer value is replaced at once by the stored configuration in the
        /// constructor, and replaced again by InitializeCommunication when the caller passes its
        /// own serial config.
        /// </summary>
        protected SerialPortConfig SerialPortConfig { get; set; } = new SerialPortConfig();

        #endregion


        #region 公共属性

        /// <summary>
        /// Backing stores for the ISolutionDevice sub-device list and host device; this class only
        /// stores and returns what callers assign and does not use either itself.
        /// </summary>
        private List<ISolutionDevice> _ISubDevices;

        private ISolutionDevice _HostDevice;

        private DeviceDataReceivedHandler _OnInstrumentComm;


        /// <summary>
        /// 设备地址
        /// </summary>
        private int _DeviceAddress = 255;

        /// <summary>
        /// 中间缓存数据
        /// </summary>
        private string MemoryStr = string.Empty;

        #endregion

        #region 公共方法

        /// <summary>
        /// Monitor shared by the identity queries, Reset and all source and temperature methods, so
        /// only one command sequence talks to the driver at a time. It is protected, so subclasses
        /// can lock on the same object and stay in that sequence.
        /// </summary>
        protected object _lock = new object();

        #endregion

        #region 构造函数
        /// <summary>
        /// constructor
        /// </summary>
        public Fluke552XABase()
        {
            // Set first, because the constructor and every later explicit-interface access inside
            // this class go through this reference.
            this.ISolutionDeviceInterface = this;
            // Loads the stored serial settings for this device family; InitializeCommunication may
            // later override them with the caller's configuration.
            this.SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("Fluke5500");

        }

        #endregion



        #region ISolutionDevice Members

        string ISolutionDevice.DeviceID
        {
            get { return this.CurrentDeviceID; }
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
        /// In test mode this reports presence without touching the driver, so it works even before
        /// Open. Otherwise the driver's own check decides, under _lock, and a missing driver
        /// throws.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode)
                    return true;

                return this._DeviceCommInstance.IsExist();
            }
        }

        /// <summary>
        /// Starts with a default info object built from the family key; callers may replace it
        /// through ISolutionDevice.DeviceInfo.
        /// </summary>
        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("Fluke5500");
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
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 获取错误消息队列
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                // A new collection is built on every read, so nothing added to one returned
                // collection appears in a later read.
                DeviceErrorMessageCollection msgList = new DeviceErrorMessageCollection(1);

                return msgList;
            }
        }

        /// <summary>
        /// 获取设备编码
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                // Returns the driver's serial-number string as given, under the lock; unlike
                // GetDeviceType there is no response check here.
                return this._DeviceCommInstance.GetSN();
            }

        }

        /// <summary>
        /// 获取设备型号
        /// </summary>
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                // When the response reports failure the caller gets an empty string instead of an
                // exception, so an empty result cannot be told apart from an empty reply.
                iResponse<string> iResp = _DeviceCommInstance.GetDevType();
                if (iResp.IsCorrect)
                    return iResp.Result;

                return string.Empty;
            }

        }

        /// <summary>
        /// 获取设备版本
        /// </summary>
        string ISolutionDevice.GetDeviceVersion()
        {
            return string.Empty;

        }

        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            // Nothing is sent to the instrument here. It only clears the cached source type,
            // sensor type and CJC flag, so the next source or temperature call resends its setup
            // commands instead of trusting stale state. The argument is not read, and the result
            // is always true.
            this._CurrentSourceType = SourceType.Unknown;
            this._CurrentSensorType = null;
            this._IsCJCModeSet = false;
            return true;

        }

        /// <summary>
        /// 设置键盘连锁状态
        /// </summary>
        bool ISolutionDevice.LockKeyboard(bool isLock)

        {
            return true;
        }

        /// <summary>
        /// 消除故障状态
        /// </summary>
        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        /// <summary>
        /// 复位
        /// </summary>
        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                // Reset is carried out as the driver's standby command. Unlike
                // IMultiSource.Standby, it leaves the cached source and sensor types untouched, so
                // the next output may skip its setup commands.
                iResponse iResp = this._DeviceCommInstance.Standby();
                if (iResp.IsCorrect)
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
        /// <summary>
        /// Defaults to 300; this class only stores and returns the value.
        /// </summary>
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
        /// <summary>
        /// 定时数据读取线程
        /// </summary>
        Thread SyncDataUploadThread = null;


        void ISolutionDevice.StartPostbackData()
        {
        }

        void ISolutionDevice.StopDataRecieve()
        {
        }

        bool ISolutionDevice.IsVirtualed
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The same collection instance is returned on every read of SupportCommModes, so a caller
        /// that edits it changes what later reads see. SerialPort is also the value of
        /// DefaultCommMode.
        /// </summary>
        ObservableCollection<Communications.CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>()
        {
            CommunicationMode.SerialPort,
            CommunicationMode.Network,
            CommunicationMode.GPIB,
        };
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

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            // Builds CommSettings for the chosen mode. A mode outside the three branches leaves
            // the earlier CommSettings in place, and if nothing was ever set, Open throws
            // MissingCommSettingException.
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    // A serial config from the caller replaces the stored one and is kept for
                    // later calls. Without one, the port name still comes from config, while baud
                    // rate, data bits, stop bits and parity come from the stored config.
                    this.SerialPortConfig = config.SerialPortConfig;
                }
                this.ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, this.SerialPortConfig.Baudrate, this.SerialPortConfig.DataBits, this.SerialPortConfig.StopBits, this.SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw on a null or malformed address or port, and
                // nothing here catches it. The settings object also gets a retry count of 3 for
                // connecting.
                this.ISolutionDeviceInterface.CommSettings = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 3000) { MaxConnectRetryCount = 3 };
            }
            else if (config.CommunicationMode == CommunicationMode.GPIB)
            {
                // An empty or null GPIB address leaves the previous CommSettings in place and does
                // not clear it.
                if (!string.IsNullOrEmpty(config.GPIBAddress))
                {
                    this.ISolutionDeviceInterface.CommSettings = new GPIBCommSettings(config.GPIBAddress);
                }
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == null) return false;
            // Compares by the interface's simple name through Type.GetInterface, so only
            // interfaces this class implements match; a class type passed in yields false, and so
            // does null.
            return this.GetType().GetInterface(type.Name) != null;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        #endregion



        #region IDevice Members

        /// <summary>
        /// Defaults to 255 and is only stored by SetDeviceAddress; nothing in this class sends it
        /// to the instrument or passes it to the driver.
        /// </summary>
        int IDevice.DeviceAddress
        {
            get { return this._DeviceAddress; }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return true; }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            this._DeviceAddress = deviceAddress;
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        /// <summary>
        /// Exposes the driver created by Open, and null before that; RegisterAsyncReceivedHandler
        /// and UnRegisiterAsyncReceivedHandler reach its communication object through here.
        /// </summary>
        BaseDevice IDevice.DeviceCommInstance
        {
            get { return this._DeviceCommInstance; }
        }

        /// <summary>
        /// Filled by InitializeCommunication or by a caller that sets IDevice.CommSettings, and
        /// read by Open to build each new driver.
        /// </summary>
        CommSettings _CommSettings;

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

        bool IDevice.Online
        {
            get
            {
                // Reads the current driver's connection flag; before the first Open this throws
                // because there is no driver.
                return this._DeviceCommInstance.Connected;
            }
        }

        bool IDevice.Enabled
        {
            // The flag lives on the driver, so setting it before Open throws. Open does not copy
            // the earlier value to the driver it creates, so it has to be set again after
            // reconnecting.
            get
            {
                return this._DeviceCommInstance.Enabled;
            }
            set
            {
                this._DeviceCommInstance.Enabled = value;
            }
        }

        bool IDevice.Open()
        {
            // Checked before the try block, so missing settings reach the caller as
            // MissingCommSettingException and not as a false result.
            if (this.ISolutionDeviceInterface.CommSettings == null)
            {
                throw new Exceptions.MissingCommSettingException("please set communication parameter before connecting");
            }

            //连接设备之前先关闭设备连接
            try
            {
                if (this.ISolutionDeviceInterface.CommSettings == null)
                    throw new Exceptions.MissingCommSettingException("please set communication parameter before connecting");


                try
                {
                    // A connected driver is closed before the new one is built, so two driver
                    // instances are not connected at the same moment.
                    if (this._DeviceCommInstance != null && this._DeviceCommInstance.Connected)
                        this._DeviceCommInstance.Close();

                    // Each Open builds a new driver from the current settings. An async handler
                    // registered earlier stays attached to the previous driver's communication
                    // object, so RegisterAsyncReceivedHandler has to be called again to listen to
                    // the new one.
                    this._DeviceCommInstance = new Fluke552XA_ACal(this.ISolutionDeviceInterface.CommSettings);
                    this._DeviceCommInstance.RetryCount = 2;
                    // What the instrument holds behind the new connection is unknown, so the CJC
                    // mode is marked as not sent; the next thermocouple output resends it. The
                    // source and sensor caches are left as they were.
                    this._IsCJCModeSet = false;
                    return this._DeviceCommInstance.Open();
                }
                catch (Exception ex)
                {
                    // Any failure while constructing or opening the driver is logged and reported
                    // as false, not thrown.
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
            catch (Exception exc)
            {
                Cal2Logger.Instance.Exception(exc);
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        {

        }

        void IDevice.Close()
        {
            // Closes the connection but keeps the driver object, so Online and Enabled still read
            // it afterwards. Before any Open this throws because there is no driver.
            this._DeviceCommInstance.Close();
        }

        /// <summary>
        /// 是否接收异步数据
        /// </summary>
        bool _IsASyncReceived = false;

        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        /// <summary>
        /// 记录当前设备是否正在处理接收到的异步消息（比如等待按键，等待测量结果）
        /// </summary>
        bool _IsHandlingAsyncMessage = false;
        /// <summary>
        /// True only while CommInstance_DataReceived is running; the handler checks it to skip an
        /// event that arrives while another is still being processed.
        /// </summary>
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }


        void IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag is set before subscribing, so the handler's IsASyncReceived check already
            // passes for the first event. Subscribing goes through DeviceCommInstance, so Open
            // must have created a driver.
            this._IsASyncReceived = true;
            this.ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }

        /// <summary>
        /// 通讯接口中接收到数据的事件处理函数
        /// </summary>      
        private void CommInstance_DataReceived()
        {
            // Returns early when the device is disabled, when async receiving is off, or when an
            // earlier event is still being processed. The finally block clears the busy flag even
            // when an exception is logged.
            if (!this.ISolutionDeviceInterface.Enabled)
                return;

            if (!this.ISolutionDeviceInterface.IsASyncReceived)
                return;

            if (this.ISolutionDeviceInterface.IsHandlingAsyncMessage)
                return;

            try
            {
                this._IsHandlingAsyncMessage = true;

            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                this._IsHandlingAsyncMessage = false;
            }
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // Removes the handler from the current driver's communication object before clearing
            // the flag. This only finds the subscription when the driver has not been replaced
            // since RegisterAsyncReceivedHandler.
            this.ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            this._IsASyncReceived = false;
        }



        #endregion

        #region IDispose members
        void IDisposable.Dispose()
        {
            // Disposes only the driver's communication object. The null-conditional calls let a
            // device that was never opened be disposed without error, and the driver reference
            // itself is kept.
            this._DeviceCommInstance?.CommInstance?.Dispose();
        }
        #endregion

        #region Private Methods

        private bool SetSourceValue(PhysicalQuantity physicalQuantity)
        {


            iResponse response = new iResponse();
            Selbera.Domain.Unit unit;

            // The quantity's unit display text is parsed into the domain Unit type; an
            // unrecognized unit returns false before any command reaches the instrument.
            if (!Selbera.Domain.Unit.TryParse(physicalQuantity.Unit.Display, out unit))
                return false;

            // The unit family chooses the driver call: current first, then voltage, then
            // resistance. A unit in none of these families sends nothing, and the result is then
            // the IsCorrect of the default-constructed response above.
            if (CurrentUnit.IsUnit(unit))
            {
                Selbera.Domain.Electricity.Current current = new Selbera.Domain.Electricity.Current(physicalQuantity.Value, unit);
                response = _DeviceCommInstance.SetSourceValue_A(current);
            }
            else if (VoltageUnit.IsUnit(unit))
            {
                Selbera.Domain.Electricity.Voltage voltage = new Selbera.Domain.Electricity.Voltage(physicalQuantity.Value, unit);
                response = _DeviceCommInstance.SetSourceValue_V(voltage);
            }
            else if (ResistanceUnit.IsUnit(unit))
            {
                Selbera.Domain.Electricity.Resistance resistance = new Selbera.Domain.Electricity.Resistance(physicalQuantity.Value, unit);

                // Above 100.1 kΩ the output is driven two-wire. If four-wire is active, the wiring
                // is switched back first, and the cache becomes plain Resistance even when
                // four-wire was requested. Example: requesting 200 kΩ with Resistance_4Wire active
                // sends TWO, outputs 200 kΩ, and caches Resistance. Only the value command's
                // result decides success.
                if (resistance > new Selbera.Domain.Electricity.Resistance(100.1, ResistanceUnit.kOhm))
                {
                    if (this._CurrentSourceType == SourceType.Resistance_4Wire)
                        _DeviceCommInstance.SetOHMWires(WiresType.TWO);
                    response = _DeviceCommInstance.SetSourceValue_OHM(resistance);
                    if (response.IsCorrect)
                        this._CurrentSourceType = SourceType.Resistance;
                }
                else
                {
                    // At or below 100.1 kΩ the value is sent first and the wiring adjusted
                    // afterwards. FOUR is sent when four-wire is requested but not yet current,
                    // and TWO when plain resistance is requested while four-wire is current.
                    // Example: 1 kΩ requested as Resistance_4Wire with Resistance cached sends the
                    // value and then FOUR.
                    response = _DeviceCommInstance.SetSourceValue_OHM(resistance);
                    if (response.IsCorrect && this._SourceType == SourceType.Resistance_4Wire && this._SourceType != this._CurrentSourceType)
                        response = _DeviceCommInstance.SetOHMWires(WiresType.FOUR);
                    else if (response.IsCorrect && this._SourceType == SourceType.Resistance && this._CurrentSourceType == SourceType.Resistance_4Wire)
                        response = _DeviceCommInstance.SetOHMWires(WiresType.TWO);
                    // The cache follows the request only when every command in the sequence
                    // succeeded, so a failed wiring switch leaves the old wiring recorded and the
                    // next call tries the switch again.
                    if (response.IsCorrect)
                        this._CurrentSourceType = this._SourceType;
                }

            }

            return response.IsCorrect;
        }

        #endregion

        /// <summary>
        /// _CurrentSourceType is what the instrument is believed to be outputting; _SourceType is
        /// what the caller last asked for through SetSourceType. For the resistance types they
        /// differ until a value is actually sent, because the wiring command is issued only then.
        /// </summary>
        private SourceType _CurrentSourceType = SourceType.Unknown;
        private SourceType _SourceType = SourceType.Unknown;
        /// <summary>
        /// Types reported as supported. Resistance_4Wire is not in this list, so
        /// IsContainSourceType reports false for it.
        /// </summary>
        List<SourceType> _SupportSourceTypes = new List<SourceType>()
        {
             SourceType.Ampere
            ,SourceType.MilliAmpere
            ,SourceType.MicroAmpere

            ,SourceType.MillVolt
            ,SourceType.Voltage

            ,SourceType.Resistance
            ,SourceType.Frequency

            ,SourceType.ACAmpere
            ,SourceType.ACMilliAmpere
            ,SourceType.ACMicroAmpere

            ,SourceType.ACMillVolt
            ,SourceType.ACVoltage
        };

        List<SourceType> IMultiSource.SupportSourceTypes
        {
            get { return this._SupportSourceTypes; }
        }

        SourceType IMultiSource.CurrentSourceType
        {
            get { return this._CurrentSourceType; }
        }

        bool IMultiSource.IsContainSourceType(SourceType type)
        {
            // Compares by ID and not by reference, so a different SourceType instance with the
            // same ID counts as supported.
            return this._SupportSourceTypes.Any(t => t.ID == type.ID);
        }

        bool IMultiSource.SetSourceType(SourceType type)
        {
            // Records the request without sending anything to the instrument, and always returns
            // true. AC types and DC types other than resistance become the current type at once;
            // the frequency overload of SetSourceValue requires this for AC. Both resistance types
            // leave the current type for the private SetSourceValue to update after the wiring
            // command succeeds.
            this._SourceType = type;
            if (SourceType.IsACType(type))
            {
                this._CurrentSourceType = type;
                return true;
            }
            if (type != SourceType.Resistance_4Wire && type != SourceType.Resistance)
            {
                this._CurrentSourceType = type;
            }
            return true;
        }

        bool IMultiSource.SetSourceValue(PhysicalQuantity source)
        {
            lock (_lock)
            {
                // A null or empty quantity is rejected before the type check or any command.
                if (source == null || source.IsEmpty())
                    return false;

                // Rejects the call while no source type has been requested, and also when an AC
                // type is requested, because AC output goes through the overload that takes a
                // frequency.
                if (
                    (this._SourceType == SourceType.Unknown && this._SourceType != SourceType.Resistance_4Wire)
                    || SourceType.IsACType(this._SourceType))
                    return false;

                return this.SetSourceValue(source);
            }
        }


        private bool SetSourceValue(PhysicalQuantity source, PhysicalQuantity frequency)
        {
            iResponse response = new iResponse();

            Selbera.Domain.Unit sourceUnit;
            Selbera.Domain.Unit frequencyUnit;
            // Both unit texts must parse, or false is returned with nothing sent.
            if (!Selbera.Domain.Unit.TryParse(source.Unit.Display, out sourceUnit) || !Selbera.Domain.Unit.TryParse(frequency.Unit.Display, out frequencyUnit))
                return false;

            // The frequency is built once and shared by the current and voltage branches.
            Selbera.Domain.Electricity.Frequency f = new Selbera.Domain.Electricity.Frequency(frequency.Value, frequencyUnit);

            // Only current and voltage units are sent together with the frequency; any other unit
            // sends nothing and leaves the default response.
            if (CurrentUnit.IsUnit(sourceUnit))
            {
                Selbera.Domain.Electricity.Current current = new Selbera.Domain.Electricity.Current(source.Value, sourceUnit);

                response = _DeviceCommInstance.SetSourceValue_AC_Current(current, f);
            }
            else if (VoltageUnit.IsUnit(sourceUnit))
            {
                Selbera.Domain.Electricity.Voltage voltage = new Selbera.Domain.Electricity.Voltage(source.Value, sourceUnit);

                response = _DeviceCommInstance.SetSourceValue_AC_Voltage(voltage, f);
            }

            return response.IsCorrect;
        }

        bool IMultiSource.SetSourceValue(PhysicalQuantity source, PhysicalQuantity frequency)
        {
            lock (_lock)
            {
                if (source == null || source.IsEmpty() || frequency == null || frequency.IsEmpty())
                    return false;

                // Needs an AC type as the current source type, which SetSourceType sets directly
                // for AC requests. After Standby or InitializeDevice it is Unknown, so
                // SetSourceType must be called again before AC output.
                if (this._CurrentSourceType == SourceType.Unknown || !SourceType.IsACType(this._CurrentSourceType))
                    return false;

                return this.SetSourceValue(source, frequency);
            }
        }

        bool IMultiSource.SupportStandbyFunction
        {
            get { return true; }
        }

        bool IMultiSource.Standby()
        {
            lock (_lock)
            {
                // The cached source and sensor types are cleared before the command, so even a
                // failed standby makes the next output resend its setup. The null-conditional call
                // lets Standby run before Open, and it returns false then.
                this._CurrentSourceType = SourceType.Unknown;
                this._CurrentSensorType = null;
                iResponse response = this._DeviceCommInstance?.Standby();
                if (response != null && response.IsCorrect)
                {
                    return true;
                }

                return false;
            }
        }

        PhysicalQuantity IMultiSource.GetSourceValue()
        {
            lock (_lock)
            {
                iResponse<ValueAndUnit> response = this._DeviceCommInstance.GetSourceValue();
                // A failed read falls through to PhysicalQuantity.Empty after the lock has been
                // released.
                if (response.IsCorrect)
                {
                    return PhysicalQuantity.CreateRightInstance(response.Result.Value, response.Result.Unit);
                }
            }

            return PhysicalQuantity.Empty;
        }

        List<PhysicalQuantity> IMultiSource.GetSourceValues()
        {
            lock (_lock)
            {
                iResponse<List<ValueAndUnit>> response = this._DeviceCommInstance.GetSourceValues();
                if (response.IsCorrect)
                {
                    List<PhysicalQuantity> values = new List<PhysicalQuantity>();
                    foreach (var item in response.Result)
                    {
                        // NaN entries from the driver become Empty placeholders, so each value
                        // keeps its position in the list.
                        if (double.IsNaN(item.Value))
                            values.Add(PhysicalQuantity.Empty);
                        else
                            values.Add(PhysicalQuantity.CreateRightInstance(item.Value, item.Unit));
                    }

                    return values;
                }
            }

            // On failure the list holds two Empty entries and not zero.
            return new List<PhysicalQuantity>() { PhysicalQuantity.Empty, PhysicalQuantity.Empty };
        }

        List<CorrectionBase> IMultiSourceAccuracyInfo.GetCorrectionList()
        {
            // A new list is built on each call, with a fresh Guid for every entry, covering DC
            // voltage, DC current, resistance, AC voltage and AC current in that order.
            // CorrectionValue is zero in every entry and uses the same unit as that entry's range.
            // PercentReading and FixedValue are stored as fractions: for example, 2.0 / 1000.0
            // gives 0.002 and 11.0 / 10000.0 gives 0.0011.
            List<CorrectionBase> result = new List<CorrectionBase>();

            // DC voltage bands: 0–330 mV, then 0.33–3.3 V, 3.3–33 V, 33–330 V and 330–1020 V. Each
            // band's upper bound equals the next band's lower bound once converted to the same
            // unit.
            CorrectionBase item001 = new CorrectionBase()
            {
                Type = CorrectionType.Voltage,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new VoltageRange(0.0d, 330.0, VoltageUnit.mV),
                CorrectionValue = new Electricity.Voltage(0.0d, VoltageUnit.mV),
                PercentReading = 2.0 / 1000.0,
                FixedValue = 1.0 / 1000.0,
            };

            result.Add(item001);

            CorrectionBase item002 = new CorrectionBase()
            {
                Type = CorrectionType.Voltage,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new VoltageRange(330.0 / 1000.0, 3.3, VoltageUnit.V),
                CorrectionValue = new Electricity.Voltage(0.0d, VoltageUnit.V),
                PercentReading = 11.0 / 10000.0,
                FixedValue = 2.0 / 1000000.0,
            };

            result.Add(item002);

            CorrectionBase item003 = new CorrectionBase()
            {
                Type = CorrectionType.Voltage,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new VoltageRange(3.3, 33.0, VoltageUnit.V),
                CorrectionValue = new Electricity.Voltage(0.0d, VoltageUnit.V),
                PercentReading = 12.0 / 10000.0,
                FixedValue = 20.0 / 1000000.0, //2ppm of 10V
            };

            result.Add(item003);

            CorrectionBase item004 = new CorrectionBase()
            {
                Type = CorrectionType.Voltage,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new VoltageRange(33.0, 330.0, VoltageUnit.V),
                CorrectionValue = new Electricity.Voltage(0.0d, VoltageUnit.V),
                PercentReading = 18.0 / 10000.0,
                FixedValue = 150.0 / 1000000.0,
            };

            result.Add(item004);

            CorrectionBase item005 = new CorrectionBase()
            {
                Type = CorrectionType.Voltage,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new VoltageRange(330.0, 1020.0, VoltageUnit.V),
                CorrectionValue = new Electricity.Voltage(0.0d, VoltageUnit.V),
                PercentReading = 18.0 / 10000.0,
                FixedValue = 1500.0 / 1000000.0,
            };

            result.Add(item005);

            // DC current bands run from 0–330 µA through 0.33–3.3 mA, 3.3–33 mA and 33–330 mA,
            // then 0.33–1.1 A, 1.1–3 A, 3–11 A and 11–20.5 A, with no gaps between them.
            CorrectionBase item006 = new CorrectionBase()
            {
                Type = CorrectionType.Current,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new CurrentRange(0.0, 330.0, CurrentUnit.uA),
                CorrectionValue = new Electricity.Current(0.0d, CurrentUnit.uA),
                PercentReading = 150.0 / 10000.0,
                FixedValue = 20.0d / 1000.0,
            };

            result.Add(item006);

            CorrectionBase item007 = new CorrectionBase()
            {
                Type = CorrectionType.Current,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new CurrentRange(330.0 / 1000, 3.3, CurrentUnit.mA),
                CorrectionValue = new Electricity.Current(0.0d, CurrentUnit.mA),
                PercentReading = 100.0 / 10000.0,
                FixedValue = 50.0 / 1000000.0, //50ppm of 1 mA
            };

            result.Add(item007);

            CorrectionBase item008 = new CorrectionBase()
            {
                Type = CorrectionType.Current,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new CurrentRange(3.3, 33.0, CurrentUnit.mA),
                CorrectionValue = new Electricity.Current(0.0d, CurrentUnit.mA),
                PercentReading = 100.0 / 10000.0,
                FixedValue = 250.0 / 1000000.0, //25ppm of 10 mA
            };

            result.Add(item008);

            CorrectionBase item009 = new CorrectionBase()
            {
                Type = CorrectionType.Current,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new CurrentRange(33.0, 330.0, CurrentUnit.mA),
                CorrectionValue = new Electricity.Current(0.0d, CurrentUnit.mA),
                PercentReading = 100.0 / 10000.0,
                FixedValue = 2500.0 / 1000000.0,//25ppm of 100 mA
            };

            result.Add(item009);

            CorrectionBase item010 = new CorrectionBase()
            {
                Type = CorrectionType.Current,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new CurrentRange(0.33, 1.1, CurrentUnit.A),
                CorrectionValue = new Electricity.Current(0.0d, CurrentUnit.A),
                PercentReading = 200.0 / 10000.0,
                FixedValue = 4.0 / 1000000.0,//20ppm of 2 A, 40ppm on 0.1A
            };

            result.Add(item010);

            CorrectionBase item011 = new CorrectionBase()
            {
                Type = CorrectionType.Current,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new CurrentRange(1.1, 3.0, CurrentUnit.A),
                CorrectionValue = new Electricity.Current(0.0d, CurrentUnit.A),
                PercentReading = 380.0 / 10000.0,
                FixedValue = 4.0 / 1000000.0,
            };

            result.Add(item011);

            CorrectionBase item012 = new CorrectionBase()
            {
                Type = CorrectionType.Current,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new CurrentRange(3.0, 11.0, CurrentUnit.A),
                CorrectionValue = new Electricity.Current(0.0d, CurrentUnit.A),
                PercentReading = 500.0 / 10000.0,
                FixedValue = 50.0 / 1000000.0,
            };

            result.Add(item012);

            CorrectionBase item013 = new CorrectionBase()
            {
                Type = CorrectionType.Current,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new CurrentRange(11.0, 20.5, CurrentUnit.A),
                CorrectionValue = new Electricity.Current(0.0d, CurrentUnit.A),
                PercentReading = 1000.0 / 10000.0,
                FixedValue = 75.0 / 1000000.0,
            };

            result.Add(item013);

            // Resistance bands step through 0–11, 11–33, 33–110 and 110–330 within Ω, then through
            // 0.33–1.1, 1.1–3.3, 3.3–11, 11–33, 33–110 and 110–330 in kΩ and again in MΩ.
            CorrectionBase item014 = new CorrectionBase()
            {
                Type = CorrectionType.Resistance,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new ResistanceRange(0.0, 11.0, ResistanceUnit.Ohm),
                CorrectionValue = new Electricity.Resistance(0.0d, ResistanceUnit.Ohm),
                PercentReading = 40.0 / 10000.0,
                FixedValue = 10.0 / 1000.0,
            };

            result.Add(item014);

            CorrectionBase item015 = new CorrectionBase()
            {
                Type = CorrectionType.Resistance,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new ResistanceRange(11.0, 33.0, ResistanceUnit.Ohm),
                CorrectionValue = new Electricity.Resistance(0.0d, ResistanceUnit.Ohm),
                PercentReading = 30.0 / 10000.0,
                FixedValue = 15.0 / 1000.0,
            };

            result.Add(item015);

            CorrectionBase item016 = new CorrectionBase()
            {
                Type = CorrectionType.Resistance,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new ResistanceRange(33.0, 110.0, ResistanceUnit.Ohm),
                CorrectionValue = new Electricity.Resistance(0.0d, ResistanceUnit.Ohm),
                PercentReading = 28.0 / 10000.0,
                FixedValue = 15.0 / 1000.0,
            };

            result.Add(item016);

            CorrectionBase item017 = new CorrectionBase()
            {
                Type = CorrectionType.Resistance,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new ResistanceRange(110.0, 330.0, ResistanceUnit.Ohm),
                CorrectionValue = new Electricity.Resistance(0.0d, ResistanceUnit.Ohm),
                PercentReading = 28.0 / 10000.0,
                FixedValue = 20.0 / 1000.0,
            };

            result.Add(item017);

            CorrectionBase item018 = new CorrectionBase()
            {
                Type = CorrectionType.Resistance,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new ResistanceRange(330.0 / 1000, 1.1, ResistanceUnit.kOhm),
                CorrectionValue = new Electricity.Resistance(0.0d, ResistanceUnit.kOhm),
                PercentReading = 28.0 / 10000.0,
                FixedValue = 20.0 / 1000000.0,
            };

            result.Add(item018);

            CorrectionBase item019 = new CorrectionBase()
            {
                Type = CorrectionType.Resistance,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new ResistanceRange(1.1, 3.3, ResistanceUnit.kOhm),
                CorrectionValue = new Electricity.Resistance(0.0d, ResistanceUnit.kOhm),
                PercentReading = 28.0 / 10000.0,
                FixedValue = 200.0 / 1000000.0,
            };

            result.Add(item019);

            CorrectionBase item020 = new CorrectionBase()
            {
                Type = CorrectionType.Resistance,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new ResistanceRange(3.3, 11.0, ResistanceUnit.kOhm),
                CorrectionValue = new Electricity.Resistance(0.0d, ResistanceUnit.kOhm),
                PercentReading = 28.0 / 10000.0,
                FixedValue = 100.0 / 1000000.0,
            };

            result.Add(item020);

            CorrectionBase item021 = new CorrectionBase()
            {
                Type = CorrectionType.Resistance,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new ResistanceRange(11.0, 33.0, ResistanceUnit.kOhm),
                CorrectionValue = new Electricity.Resistance(0.0d, ResistanceUnit.kOhm),
                PercentReading = 28.0 / 10000.0,
                FixedValue = 1000.0 / 1000000.0,
            };

            result.Add(item021);

            CorrectionBase item022 = new CorrectionBase()
            {
                Type = CorrectionType.Resistance,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new ResistanceRange(33.0, 110.0, ResistanceUnit.kOhm),
                CorrectionValue = new Electricity.Resistance(0.0d, ResistanceUnit.kOhm),
                PercentReading = 28.0 / 10000.0,
                FixedValue = 1000.0 / 1000000.0,
            };

            result.Add(item022);

            CorrectionBase item023 = new CorrectionBase()
            {
                Type = CorrectionType.Resistance,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new ResistanceRange(110.0, 330.0, ResistanceUnit.kOhm),
                CorrectionValue = new Electricity.Resistance(0.0d, ResistanceUnit.kOhm),
                PercentReading = 32.0 / 10000.0,
                FixedValue = 10000.0 / 1000000.0,
            };

            result.Add(item023);

            CorrectionBase item024 = new CorrectionBase()
            {
                Type = CorrectionType.Resistance,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new ResistanceRange(330.0 / 1000, 1.1, ResistanceUnit.MOhm),
                CorrectionValue = new Electricity.Resistance(0.0d, ResistanceUnit.MOhm),
                PercentReading = 32.0 / 10000.0,
                FixedValue = 10.0 / 1000.0/1000.0,  //10 ppm of 1 MOhm
            };

            result.Add(item024);

            CorrectionBase item025 = new CorrectionBase()
            {
                Type = CorrectionType.Resistance,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new ResistanceRange(1.1, 3.3, ResistanceUnit.MOhm),
                CorrectionValue = new Electricity.Resistance(0.0d, ResistanceUnit.MOhm),
                PercentReading = 60.0 / 10000.0,
                FixedValue = 150.0 / 1000000.0, //150 ppm of 1 MOhm
            };

            result.Add(item025);

            CorrectionBase item026 = new CorrectionBase()
            {
                Type = CorrectionType.Resistance,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new ResistanceRange(3.3, 11.0, ResistanceUnit.MOhm),
                CorrectionValue = new Electricity.Resistance(0.0d, ResistanceUnit.MOhm),
                PercentReading = 130.0 / 10000.0,
                FixedValue = 250.0 / 1000000.0, //250 ppm of 1 MOhm
            };

            result.Add(item026);

            CorrectionBase item027 = new CorrectionBase()
            {
                Type = CorrectionType.Resistance,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new ResistanceRange(11.0, 33.0, ResistanceUnit.MOhm),
                CorrectionValue = new Electricity.Resistance(0.0d, ResistanceUnit.MOhm),
                PercentReading = 250.0 / 10000.0,
                FixedValue = 2500.0 / 1000000.0, //2500 ppm of 1 MOhm
            };

            result.Add(item027);

            CorrectionBase item028 = new CorrectionBase()
            {
                Type = CorrectionType.Resistance,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new ResistanceRange(33.0, 110.0, ResistanceUnit.MOhm),
                CorrectionValue = new Electricity.Resistance(0.0d, ResistanceUnit.MOhm),
                PercentReading = 500.0 / 10000.0,
                FixedValue = 3000.0 / 1000000.0, //3000 ppm of 1 MOhm
            };

            result.Add(item028);


            CorrectionBase item029 = new CorrectionBase()
            {
                Type = CorrectionType.Resistance,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new ResistanceRange(110.0, 330.0, ResistanceUnit.MOhm),
                CorrectionValue = new Electricity.Resistance(0.0d, ResistanceUnit.MOhm),
                PercentReading = 3000.0 / 10000.0,
                FixedValue = 100000.0 / 1000000.0, //100000 ppm of 1 MOhm
            };

            result.Add(item029);


            CorrectionBase item030 = new CorrectionBase()
            {
                Type = CorrectionType.Resistance,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new ResistanceRange(110.0, 330.0, ResistanceUnit.MOhm),
                CorrectionValue = new Electricity.Resistance(0.0d, ResistanceUnit.MOhm),
                PercentReading = 15000.0 / 10000.0,
                FixedValue = 500000.0 / 1000000.0, //500000 ppm of 1 MOhm
            };

            result.Add(item030);

            // AC voltage bands: 0–33 mV, 33–330 mV, 0.33–3.3 V, 3.3–33 V, 33–330 V and 330–1020 V,
            // matching the DC upper limit.
            CorrectionBase item031 = new CorrectionBase()
            {
                Type = CorrectionType.Voltage_AC,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new VoltageRange(0.0d, 33.0, VoltageUnit.mV),
                CorrectionValue = new Electricity.Voltage(0.0d, VoltageUnit.mV),
                PercentReading = 150.0 / 10000.0,
                FixedValue = 60.0 / 10000.0,
            };

            result.Add(item031);

            CorrectionBase item032 = new CorrectionBase()
            {
                Type = CorrectionType.Voltage_AC,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new VoltageRange(33.0, 330.0, VoltageUnit.mV),
                CorrectionValue = new Electricity.Voltage(0.0d, VoltageUnit.mV),
                PercentReading = 145.0 / 10000.0,
                FixedValue = 80.0 / 10000.0,
            };

            result.Add(item032);

            CorrectionBase item033 = new CorrectionBase()
            {
                Type = CorrectionType.Voltage_AC,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new VoltageRange(0.33, 3.3, VoltageUnit.V),
                CorrectionValue = new Electricity.Voltage(0.0d, VoltageUnit.V),
                PercentReading = 150.0 / 10000.0,
                FixedValue = 6.0 / 100000.0,
            };

            result.Add(item033);

            CorrectionBase item034 = new CorrectionBase()
            {
                Type = CorrectionType.Voltage_AC,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new VoltageRange(3.3, 33.0, VoltageUnit.V),
                CorrectionValue = new Electricity.Voltage(0.0d, VoltageUnit.V),
                PercentReading = 150.0 / 10000.0,
                FixedValue = 6.0 / 10000.0,
            };

            result.Add(item034);

            CorrectionBase item035 = new CorrectionBase()
            {
                Type = CorrectionType.Voltage_AC,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new VoltageRange(33.0, 330.0, VoltageUnit.V),
                CorrectionValue = new Electricity.Voltage(0.0d, VoltageUnit.V),
                PercentReading = 190.0 / 10000.0,
                FixedValue = 20.0 / 10000.0,
            };

            result.Add(item035);

            CorrectionBase item036 = new CorrectionBase()
            {
                Type = CorrectionType.Voltage_AC,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new VoltageRange(330.0, 1020.0, VoltageUnit.V),
                CorrectionValue = new Electricity.Voltage(0.0d, VoltageUnit.V),
                PercentReading = 300.0 / 10000.0,
                FixedValue = 100.0 / 10000.0,
            };

            result.Add(item036);

            // AC current bands follow the DC current steps, except that the top band ends at 20 A
            // and not at 20.5 A.
            CorrectionBase item037 = new CorrectionBase()
            {
                Type = CorrectionType.Current_AC,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new CurrentRange(0.0d, 330.0, CurrentUnit.uA),
                CorrectionValue = new Electricity.Current(0.0d, CurrentUnit.uA),
                PercentReading = 1250.0 / 10000.0,
                FixedValue = 1000.0 / 10000.0,
            };

            result.Add(item037);

            CorrectionBase item038 = new CorrectionBase()
            {
                Type = CorrectionType.Current_AC,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new CurrentRange(0.33, 3.3, CurrentUnit.mA),
                CorrectionValue = new Electricity.Current(0.0d, CurrentUnit.mA),
                PercentReading = 1000.0 / 10000.0,
                FixedValue = 150.0 / 1000000.0,   //150 ppm of 1mA
            };

            result.Add(item038);

            CorrectionBase item039 = new CorrectionBase()
            {
                Type = CorrectionType.Current_AC,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new CurrentRange(3.3, 33.0, CurrentUnit.mA),
                CorrectionValue = new Electricity.Current(0.0d, CurrentUnit.mA),
                PercentReading = 400.0 / 10000.0,
                FixedValue = 2000.0 / 1000000.0,     //200 ppm of 10 mA
            };

            result.Add(item039);

            CorrectionBase item040 = new CorrectionBase()
            {
                Type = CorrectionType.Current_AC,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new CurrentRange(33.0, 330.0, CurrentUnit.mA),
                CorrectionValue = new Electricity.Current(0.0d, CurrentUnit.mA),
                PercentReading = 400.0 / 10000.0,
                FixedValue = 20000.0 / 1000000.0,
            };

            result.Add(item040);

            CorrectionBase item041 = new CorrectionBase()
            {
                Type = CorrectionType.Current_AC,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new CurrentRange(0.33, 1.1, CurrentUnit.A),
                CorrectionValue = new Electricity.Current(0.0d, CurrentUnit.A),
                PercentReading = 500.0 / 10000.0,
                FixedValue = 1.0 / 10000,
            };

            result.Add(item041);

            CorrectionBase item042 = new CorrectionBase()
            {
                Type = CorrectionType.Current_AC,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new CurrentRange(1.1, 3.0, CurrentUnit.A),
                CorrectionValue = new Electricity.Current(0.0d, CurrentUnit.A),
                PercentReading = 600.0 / 10000.0,
                FixedValue = 1.0 / 10000,
            };

            result.Add(item042);

            CorrectionBase item043 = new CorrectionBase()
            {
                Type = CorrectionType.Current_AC,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new CurrentRange(3.0, 11.0, CurrentUnit.A),
                CorrectionValue = new Electricity.Current(0.0d, CurrentUnit.A),
                PercentReading = 600.0 / 10000.0,
                FixedValue = 20.0 / 10000.0,
            };

            result.Add(item043);

            CorrectionBase item044 = new CorrectionBase()
            {
                Type = CorrectionType.Current_AC,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new CurrentRange(11.0, 20.0, CurrentUnit.A),
                CorrectionValue = new Electricity.Current(0.0d, CurrentUnit.A),
                PercentReading = 1200.0 / 10000.0,
                FixedValue = 50.0 / 10000.0,
            };

            result.Add(item044);

            return result;
        }



        #region ITemperatureMultiSource Members

        /// <summary>
        /// A copy of the last sensor type that was sent successfully; null means none has been sent
        /// since Standby or InitializeDevice, so the next temperature output sends the sensor
        /// setup.
        /// </summary>
        private UUTType _CurrentSensorType = null;
        private TemperatureSourceCJCMode _CurrentCJCMode = TemperatureSourceCJCMode.Uncompensated;
        /// <summary>
        /// False until a thermocouple CJC mode has been sent since the last connect or
        /// initialization; Open and InitializeDevice clear it, but Standby does not.
        /// </summary>
        private bool _IsCJCModeSet = false;

        bool ITemperatureMultiSource.SetSourceOutput(UUTType sensorType, MetrologyBase.Temperatures.Temperature temperature, TemperatureSourceCJCMode cjcMode, double fixValue)
        {
            lock (_lock)
            {
                // The requested temperature is converted to the domain type up front, but it is
                // sent last, after the sensor and CJC setup.
                Selbera.Domain.Thermology.Temperature temp = new Selbera.Domain.Thermology.Temperature(temperature.Value, temperature.Unit);

                iResponse response;

                // A sensor change is detected by UUTTypeID only, and sensorType must not be null.
                // The output is set to 0 °C before the sensor type is switched. A failure in
                // either step returns false with the cache unchanged, so the next call tries the
                // switch again.
                if (this._CurrentSensorType == null || this._CurrentSensorType.UUTTypeID != sensorType.UUTTypeID)
                {
                    response = _DeviceCommInstance.SetSourceValue_T(new Selbera.Domain.Thermology.Temperature(0, Selbera.Domain.Thermology.TemperatureUnit.C));
                    if (response.IsCorrect)
                        response = _DeviceCommInstance.SetSensorType((SensorType)sensorType.UUTTypeID);
                    if (!response.IsCorrect)
                        return false;
                    // Caches a new UUTType holding only the ID and ClassID, not the caller's
                    // object, so later edits to that object do not change the cache.
                    this._CurrentSensorType = new UUTType()
                    {
                        UUTTypeID = sensorType.UUTTypeID,
                        ClassID = sensorType.ClassID,
                    };

                }

                // CJC mode applies only to thermocouple types and is sent only when it changes or
                // has not yet been sent since connect or initialization.
                // The fixed reference uses fixValue in the unit of the requested temperature, so
                // 25 with a °C request sets a 25 °C junction.
                if (SubUUTTypeConstant.IsTc(sensorType.UUTTypeID) && (!this._IsCJCModeSet || this._CurrentCJCMode != cjcMode))
                {
                    // Compensated maps to a fixed junction at fixValue. Any other mode value goes
                    // to the uncompensated branch, which sends 0 in the requested unit.
                    if(cjcMode==TemperatureSourceCJCMode.Compensated)
                        response = _DeviceCommInstance.SetCJCType_TC(CJCType.FIX, new Selbera.Domain.Thermology.Temperature(fixValue, temperature.Unit));
                    else
                        response = _DeviceCommInstance.SetCJCType_TC(CJCType.UNCOMP, new Selbera.Domain.Thermology.Temperature(0.0, temperature.Unit));
                    // On failure the CJC cache keeps its old values, so the next call sends the
                    // CJC command again.
                    if (!response.IsCorrect)
                        return false;

                    this._CurrentCJCMode = cjcMode;
                    this._IsCJCModeSet = true;
                }

                // The value command runs on every call. When the sensor and CJC setup are
                // unchanged, it is the only command sent, and its result alone decides the return
                // value.
                response = _DeviceCommInstance.SetSourceValue_T(temp);
                return response.IsCorrect;
            }
        }

        TemperatureSourceOutputInfo ITemperatureMultiSource.GetTemperatureSourceOutputInfo()
        {
            var result = TemperatureSourceOutputInfo.Empty;

            return result;
        }
        #endregion
    }
}
