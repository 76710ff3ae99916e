/*
 * Drives a multimeter that is also a signal source through an LPC instance, and exposes it through
 * the multimeter, source, zero, 24 V, accuracy and solution-device interfaces. Nearly every device
 * call runs under the one _lock object. C# locks are reentrant, so locked wrappers can call other
 * locked members, as SetSourceValue does with SetSourceType and GetMeasurementValue does with
 * GetMeasureValueInner. The expected order is InitializeCommunication to store CommSettings, then
 * IDevice.Open to build and open the LPC instance; members that use _DeviceCommInstance before a
 * successful Open dereference null. A mode change records the chosen gear or source type only
 * after the device reports success, and readings pass through UnitConverter before becoming
 * PhysicalQuantity values.
 */
namespace Cal2.Device.FenvaRex {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;
    using Selbera.Comm.Core;
    using Cal2.Device.Base;
    using Cal2.Device.Interfaces;
    using Cal2.Device.Interfaces.Base;
    using Cal2.Device.Interfaces.Electrics;
    using Cal2.Device.Base.DeviceInfo;
    using Cal2.MetrologyBase.MeasureValue;
    using Cal2.Device.Communications;
    using Cal2.MetrologyBase;
    using Cal2.MetrologyBase.Electricity;
    using Cal2.Device.Base.Multimeters;
    using System.Threading;
    using System.Windows;
    using System.Net;
    using Selbera.Comm.Data;
    using Selbera.Comm.Data.Common;
    using Selbera.Comm.Devices;
    using Cal2.DomainModel.Temperatures;
    using Cal2.DomainModel;
    using Cal2.Exceptions;
    using Cal2.Device.Base.Attributes;
using SwitchValue = Cal2.MetrologyBase.Electricity.SwitchValue;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;

    #region Device

    [ConfigurableDeviceAttribute("6000")]
    public class Telveria220
        : MultimeterBase
        , I24VPower
        , IMultiSource
        , IMultiZero
        , IMultimeterAccuracyInfo, IMultimeter {
        /// <summary>
        /// Holds this same object, set in the constructor, so the class can reach its explicitly
        /// implemented ISolutionDevice and IDevice members, such as CommSettings, Enabled and
        /// DeviceInfo, without casting each time.
        /// </summary>
        ISolutionDevice ISolutionDeviceInterface;

        /// <summary>
        /// Stays null until IDevice.Open builds it. Each Open call replaces it with a fresh
        /// instance and first closes the old one if it is still connected.
        /// </summary>
        private LPC _DeviceCommInstance = null;

        // 当前通讯配置（包含串口、网络等）
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        // 为了保证执行记录时锁定和切换表位时加锁使用的锁对象
        private object _lock = new object();

        /// <summary>
        /// Changes only after a successful gear change, or in InitializeDevice; a failed change
        /// keeps the previous gear.
        /// </summary>
        private MeasuringGearBase _PresentMeasuringGear;
        MeasuringGearBase IMultimeter.PresentMeasuringGear { get { return _PresentMeasuringGear; } }

        /// <summary>
        /// Shared switch history. GetMeasureValue_Switch changes and returns this same instance, so
        /// a caller holding an earlier result sees later updates.
        /// </summary>
        private SwitchValue _SwitchValue;

        // 支持的表位类型
        private List<MeasuringGearBase> _SupportMeasureingGearList;
        /// <summary>
        /// The constructor fills this list with voltage, resistance, current and switch gears only,
        /// while SetMeasureGear also dispatches frequency and pulse gears.
        /// </summary>
        public List<MeasuringGearBase> SupportMeasureingGearList { get { return _SupportMeasureingGearList; } }

        /// <summary>
        /// 获取测量值
        /// </summary>
        PhysicalQuantity IMultimeter.GetMeasurementValue() {
            // Reads through GetMeasureValueInner, which gives PhysicalQuantity.Empty, not null,
            // when the device reply is not correct.
            lock (_lock) {
                return GetMeasureValueInner();
            }
        }

        /// <summary>
        /// 换表位
        /// </summary>
        /// <param name="gear"></param>
        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear) {
            // Defaults to two-wire, though the resistance path below takes its wire count from
            // DeviceInfo.
            return ((IMultimeter)this).SetMeasureGear(gear, RTDWireType.Wire2);
        }

        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear, RTDWireType wire) {
            // Dispatches on the gear's runtime type. A gear that matches none of the six types
            // returns false with no device command. Each ChangeToMeasure_* method takes the lock
            // itself.
            bool flag = false;
            if (gear is CurrentMeasuringGear) {
                flag = this.ChangeToMeasure_A(gear);
            } else if (gear is VoltageMeasuringGear) {
                flag = this.ChangeToMeasure_V(gear);
            } else if (gear is ResistanceMeasuringGear) {
                flag = this.ChangeToMeasure_OHM(gear, wire);
            } else if (gear is FrequencyMeasuringGear) {
                flag = this.ChangeToMeasure_Frequency(gear);
            } else if (gear is PluseMeasuringGear) {
                flag = this.ChangeToMeasure_Pluse(gear);
            } else if (gear is SwitchMeasuringGear) {
                flag = this.ChangeToMeasure_Switch(gear);
            }
            return flag;
        }

        SwitchValue IMultimeter.GetSwitchValue() {
            lock (_lock) {
                return this.GetMeasureValue_Switch();
            }
        }

        bool IMultimeter.ClearSwitchStatus() {
            lock (_lock) {
                // Creates the switch history on first use. Otherwise it clears it in place, so
                // existing references to _SwitchValue see the reset.
                if (_SwitchValue == null) _SwitchValue = new SwitchValue();
                else _SwitchValue.ClearStatus();
                return true;
            }
        }

        /// <summary>
        /// 是否需要闭合0位
        /// </summary>
        bool IMultiZero.IsNeedCloseZero { get { return false; } }

        /// <summary>
        /// 打开0位
        /// </summary>
        bool IMultiZero.OpenZero() {
            lock (_lock) {
                // Sends the device's zero command and returns its IsCorrect flag. CloseZero never
                // talks to the device and always returns false, in line with IsNeedCloseZero being
                // false.
                return _DeviceCommInstance.MeasureZero().IsCorrect;
            }
        }

        /// <summary>
        /// 关闭0位
        /// </summary>
        bool IMultiZero.CloseZero() {
            return false;
        }

        /// <summary>
        /// Lists seven types for SupportSourceTypes, but IsContainSourceType and SetSourceType
        /// accept only milliampere, millivolt, resistance and voltage. Frequency, pulse and 24 V
        /// have no switching branch.
        /// </summary>
        List<SourceType> _SupportSourceTypes = new List<SourceType>() {
            SourceType.Frequency,
            SourceType.MilliAmpere,
            SourceType.MillVolt,
            SourceType.Pluse,
            SourceType.Resistance,
            SourceType.Voltage,
            SourceType.Voltage24
        };
        List<SourceType> IMultiSource.SupportSourceTypes {
            get {
                return _SupportSourceTypes;
            }
        }

        SourceType _CurrentSourceType = SourceType.Unknown;
        SourceType IMultiSource.CurrentSourceType { get { return _CurrentSourceType; } }
        bool IMultiSource.IsContainSourceType(SourceType type) {
            // Matches exactly the four types that SetSourceType can switch to.
            if (type == SourceType.MilliAmpere) return true;
            else if (type == SourceType.MillVolt) return true;
            else if (type == SourceType.Resistance) return true;
            else if (type == SourceType.Voltage) return true;
            else return false;
        }
        bool IMultiSource.SetSourceType(SourceType type) {
            lock (_lock) {
                // Every branch that goes on overwrites this initial response object. An
                // unsupported type returns false before any command and leaves _CurrentSourceType
                // unchanged. The resistance branch sends the resistance measure command with no
                // wire argument.
                iResponse iResult = new iResponse<bool>();
                if (type == SourceType.MilliAmpere) {
                    // Which milliampere source command is sent depends on
                    // DeviceInfo.IsInnerPowerSupply, read through GetPowerSupplyMode: the
                    // inner-power variant or the external-power variant.
                    if (GetPowerSupplyMode == PowerSupplyMode.InnerPower) iResult = _DeviceCommInstance.ChangeToSource_mAByInnerPower();
                    else iResult = _DeviceCommInstance.ChangeToSource_mAByExternalPower();
                } else if (type == SourceType.MillVolt) iResult = _DeviceCommInstance.ChangeToSource_mV();
                else if (type == SourceType.Resistance) iResult = _DeviceCommInstance.ChangeToMeasure_OHM();
                else if (type == SourceType.Voltage) iResult = _DeviceCommInstance.ChangeToSource_V();
                else return false;
                // _CurrentSourceType is updated only here, so the cached type in ChangeSourceType
                // always matches the last type the device accepted.
                if (iResult.IsCorrect) {
                    _CurrentSourceType = type;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 设置信号源的值
        /// </summary>
        bool IMultiSource.SetSourceValue(PhysicalQuantity value) {
            lock (_lock) {

                // Only a unit whose display is "V", in any letter case, is range-checked. 5 V
                // passes, while 15 V or -1 V returns false before any command. A "24V" unit
                // upper-cases to "24V", so it skips this check.
                if(value.Unit.Display.ToUpper() == "V")
                {
                    if ( value.Value > 12 || value.Value < 0 )
                    {
                        return false;
                    }
                }

                // ChangeSourceType calls SetSourceType only when the type differs from the cached
                // one. Example: setting 5 V twice switches to voltage once, then sends the value 5
                // twice.
                if (!this.ChangeSourceType(value.Unit.Display)) return false;

                // The bare number is sent with no unit conversion; the unit comes only from the
                // source type chosen above.
                iResponse iResult = _DeviceCommInstance.SetSourceValue(value.Value);
                if (iResult.IsCorrect) {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 获取信号源的值
        /// </summary>
        PhysicalQuantity IMultiSource.GetSourceValue() {
            lock (_lock) {
                var iResult = _DeviceCommInstance.GetSourceValue();
                if (iResult.IsCorrect) {
                    // UnitConverter turns the device's unit spelling into the display unit. On
                    // failure the lock is released and null is returned, unlike GetSourceValues,
                    // which returns a one-element list.
                    return PhysicalQuantity.CreateRightInstance(iResult.Result.Value, UnitConverter(iResult.Result.Unit));
                }
            }
            return null;
        }

        /// <summary>
        /// 获取信号源的值
        /// </summary>
        List<PhysicalQuantity> IMultiSource.GetSourceValues() {
            lock (_lock) {
                var iResult = _DeviceCommInstance.GetSourceValue();
                if (iResult.IsCorrect) {
                    return new List<PhysicalQuantity>() {
                        PhysicalQuantity.CreateRightInstance(iResult.Result.Value,UnitConverter(iResult.Result.Unit))
                    };
                }
            }
            // A failed read still returns a list with exactly one element, PhysicalQuantity.Empty,
            // so callers reading index 0 get that and not an empty list.
            return new List<PhysicalQuantity>() { PhysicalQuantity.Empty };
        }

        /// <summary>
        /// 设置信号源的值 方波 针对 仪器校准/高级 需要修改的仪器不能使用
        /// </summary>
        bool IMultiSource.SetSourceValue(PhysicalQuantity source, PhysicalQuantity frequency) {
            // The square-wave overload is not supported; it always returns false and never touches
            // the device.
            return false;
        }

        bool IMultiSource.SupportStandbyFunction { get { return false; } }

        bool IMultiSource.Standby() {
            lock (_lock) {
                // Writes zero as the source value in whatever source type is selected now. It does
                // not change _CurrentSourceType, and SupportStandbyFunction still reports false.
                var iResult = _DeviceCommInstance.SetSourceValue(0);
                if (iResult.IsCorrect) {
                    return true;
                }
                return false;
            }
        }

        #region ISingle24V 成员 

        bool I24VPower.Open24V(bool open) {
            lock (_lock) {
                // true maps to Power24VState.On and false to Off; the result is the device's
                // IsCorrect flag.
                iResponse iResult = _DeviceCommInstance.Set24VState(
                    open ? Power24VState.On : Power24VState.Off);
                if (iResult.IsCorrect) {
                    return true;
                } else {
                    return false;
                }
            }
        }
        #endregion

        #region ISolutionDevice 成员

        /// <summary>
        /// A fixed ID. The constructor uses the same string to load the saved serial config, and
        /// DeviceInfoBase is named with it.
        /// </summary>
        string ISolutionDevice.DeviceID { get { return "Telveria220"; } }

        private List<ISolutionDevice> _ISubDevices;
        List<ISolutionDevice> ISolutionDevice.ISubDevices { get { return _ISubDevices; } set { _ISubDevices = value; } }

        private ISolutionDevice _HostDevice;
        ISolutionDevice ISolutionDevice.HostDevice { get { return _HostDevice; } set { _HostDevice = value; } }

        bool ISolutionDevice.IsExist() {
            lock (_lock) {
                // Queries the device instance directly, so like most members it needs Open to have
                // created _DeviceCommInstance.
                return _DeviceCommInstance.IsExist();
            }
        }

        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("Telveria220");
        DeviceInfoBase ISolutionDevice.DeviceInfo { get { return _DeviceInfo; } set { _DeviceInfo = value; } }

        bool ISolutionDevice.HasError { get { return false; } }

        /// <summary>
        /// A new collection is built on every read, so messages added to a returned collection are
        /// not kept. With HasError always false, this class reports no errors.
        /// </summary>
        Base.ErrorMessage.DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList { get { return new Base.ErrorMessage.DeviceErrorMessageCollection(1); } }

        string ISolutionDevice.GetDeviceCode() {
            lock (_lock) {
                // The three identity queries follow one pattern: the device's result string on
                // success, string.Empty otherwise.
                var iResult = _DeviceCommInstance.GetCode();
                if (iResult.IsCorrect) {
                    return iResult.Result;
                }
                return string.Empty;
            }
        }
        string ISolutionDevice.GetDeviceType() {
            lock (_lock) {
                var iResult = _DeviceCommInstance.GetDevType();
                if (iResult.IsCorrect) {
                    return iResult.Result;
                }
                return string.Empty;
            }
        }
        string ISolutionDevice.GetDeviceVersion() {
            lock (_lock) {
                var iResult = _DeviceCommInstance.GetVersion();
                if (iResult.IsCorrect) {
                    return iResult.Result;
                }
                return string.Empty;
            }
        }

        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument) {
            // Sends nothing to the device. It only sets the recorded gear to the pulse auto-range
            // gear and returns true, and the argument is not read.
            _PresentMeasuringGear = PluseMeasuringGear.AutoRange;

            return true;
        }

        bool ISolutionDevice.LockKeyboard(bool isLock) {
            lock (_lock) {
                // Locking maps to OpenCloseState.Close and unlocking to OpenCloseState.Open.
                var iResult = _DeviceCommInstance.SetKeyboardState(
                    isLock ? OpenCloseState.Close : OpenCloseState.Open);
                if (iResult.IsCorrect) {
                    return true;
                }
                return false;
            }
        }

        bool ISolutionDevice.LostTrouble() {
            // Always reports true, with no device command.
            return true;
        }

        bool ISolutionDevice.Reset() {
            lock (_lock) {
                // Reset is done with the device's Restart command.
                var iResult = _DeviceCommInstance.Restart();
                if (iResult.IsCorrect) {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Only the polling thread started in StartPostbackData raises this, once per reading.
        /// </summary>
        private DeviceDataReceivedHandler _OnInstrumentComm;
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm { add { _OnInstrumentComm += value; } remove { _OnInstrumentComm -= value; } }

        /// <summary>
        /// Milliseconds to sleep between polls. The thread reads the field on each loop, so a new
        /// value takes effect after the current sleep.
        /// </summary>
        private int _SyncReceiveInterval = 300;
        int ISolutionDevice.SyncReceiveInterval {
            get {
                return _SyncReceiveInterval;
            }
            set {
                _SyncReceiveInterval = value;
            }
        }

        /// <summary>
        /// At most one polling thread exists. The field is null until StartPostbackData creates the
        /// thread, and StopDataRecieve and Dispose set it back to null.
        /// </summary>
        Thread SyncDataUploadThread;
        void ISolutionDevice.StartPostbackData() {
            lock (_lock) {
                // When the async receive handler is registered, polling is skipped entirely.
                // Otherwise a thread is created only if none exists, so repeated calls never start
                // a second one.
                if (ISolutionDeviceInterface.IsASyncReceived) {
                    return;
                } else {
                    if (SyncDataUploadThread == null) {
                        // The loop has no exit of its own. Each pass sleeps, reads through
                        // GetMeasurementValue (which takes _lock apart from this outer lock) and
                        // raises the event with a one-item list. After a failed read that item is
                        // PhysicalQuantity.Empty.
                        SyncDataUploadThread = new Thread(() => {
                            while (true) {
                                Thread.Sleep(_SyncReceiveInterval);
                                PhysicalQuantity qu = ((IMultimeter)this).GetMeasurementValue();

                                if (_OnInstrumentComm != null) {
                                    _OnInstrumentComm(this, new List<MeasureValueBase>() { qu });
                                }
                            }
                        });
                        // A background thread does not keep the process alive at exit.
                        SyncDataUploadThread.IsBackground = true;
                        SyncDataUploadThread.Start();
                    }
                }
            }
        }

        void ISolutionDevice.StopDataRecieve() {
            lock (_lock) {
                // In async mode the stop request is ignored, the same as in StartPostbackData.
                // Otherwise the thread is aborted and the field cleared, so a later start builds a
                // new one.
                if (ISolutionDeviceInterface.IsASyncReceived) {
                    return;
                } else {
                    if (SyncDataUploadThread != null) {
                        SyncDataUploadThread.Abort();
                        SyncDataUploadThread = null;
                    }
                }
            }
        }

        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network };
        bool ISolutionDevice.IsVirtualed { get { return false; } }
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes { get { return _commModes; } }
        CommunicationMode ISolutionDevice.DefaultCommMode { get { return CommunicationMode.SerialPort; } }
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config) {
            // Serial mode keeps the loaded _SerialPortConfig when the config carries none, but
            // always takes the port name from config. Network mode parses IPAddress and Port, so
            // malformed text throws FormatException. Any other mode leaves CommSettings unchanged.
            if (config.CommunicationMode == CommunicationMode.SerialPort) {
                if (config.SerialPortConfig != null) {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate,
                                                       _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            } else if (config.CommunicationMode == CommunicationMode.Network) {
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 10000);
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args) {
            // Returns false only when all of these hold: the argument asks for IMultimeter, the
            // UUT type ID is 100300, a sub type is present, and the sub type's ID is neither of
            // the two listed values. Every other case returns true, including a null sub type.
            if (args.ContainInterface(typeof(IMultimeter))) {
                if (args.UUTType.UUTTypeID == 100300 && args.SubUUTType != null) {
                    if (args.SubUUTType.UUTTypeID == 10030010 || args.SubUUTType.UUTTypeID == 10030020) {
                        return true;
                    }
                    return false;
                }
            }
            return true;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type) {
            // Only IMultimeter is claimed, though the class also implements the source, zero and
            // 24 V interfaces.
            if (type == typeof(IMultimeter)) return true;
            else return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID) {
            // Accepts a single fixed host ID. The comparison is case-sensitive, and a null
            // deviceID throws.
            if (deviceID.Equals("Solvivia")) return true;
            else return false;
        }
        #endregion

        #region IDevice 成员

        /// <summary>
        /// Read from the device instance, so it needs Open first. SetDeviceAddress below has an
        /// empty body, so the address can't be changed through this class.
        /// </summary>
        int IDevice.DeviceAddress { get { return _DeviceCommInstance.Address; } }

        bool IDevice.SupportDeviceAddress { get { return true; } }

        void IDevice.SetDeviceAddress(int deviceAddress) {

        }

        bool IDevice.SupportConfigUsbLocation { get { return false; } }

        BaseDevice IDevice.DeviceCommInstance { get { return _DeviceCommInstance; } }

        CommSettings _CommSettings;
        /// <summary>
        /// Stores the settings that InitializeCommunication writes through ISolutionDeviceInterface
        /// and that Open reads.
        /// </summary>
        CommSettings IDevice.CommSettings { get { return _CommSettings; } set { _CommSettings = value; } }

        /// <summary>
        /// Online and Enabled both pass through to the device instance, so they also need a prior
        /// Open.
        /// </summary>
        bool IDevice.Online { get { return _DeviceCommInstance.Connected; } }

        bool IDevice.Enabled { get { return _DeviceCommInstance.Enabled; } set { _DeviceCommInstance.Enabled = value; } }

        bool IDevice.Open() {
            // With no settings, Open throws instead of returning false. Only failures after this
            // check are logged and turned into false.
            if (ISolutionDeviceInterface.CommSettings == null) {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }

            try {
                // Closes the previous instance only if it is still connected, then replaces it.
                // Each new instance gets RetryCount 2 before it opens.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected) _DeviceCommInstance.Close();
                _DeviceCommInstance = new LPC(ISolutionDeviceInterface.CommSettings);
                _DeviceCommInstance.RetryCount = 2;
                return this._DeviceCommInstance.Open();
            } catch (Exception ex) {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        void IDevice.OnBeforeClose() {

        }

        void IDevice.Close() {
            // Calls Close on the current instance directly, so calling Close before any Open
            // dereferences null.
            this._DeviceCommInstance.Close();
        }

        bool IDevice.IsASyncReceived { get { return _IsASyncReceived; } }
        bool IDevice.IsHandlingAsyncMessage { get { return _IsHandlingAsyncMessage; } }

        private bool _IsASyncReceived = false;
        private bool _IsHandlingAsyncMessage = false;
        void IDevice.RegisterAsyncReceivedHandler() {
            // The flag is set before subscribing, and StartPostbackData and StopDataRecieve check
            // it to stay out of the way while async handling is registered. The subscription goes
            // through DeviceCommInstance, so Open must have run.
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }

        private void CommInstance_DataReceived() {
            // Incoming data is ignored when the device is disabled, when async receiving is off,
            // or when an earlier notification is still being handled. The finally block always
            // clears the handling flag.
            if (!ISolutionDeviceInterface.Enabled) return;
            if (!ISolutionDeviceInterface.IsASyncReceived) return;
            if (ISolutionDeviceInterface.IsHandlingAsyncMessage) return;
            try {
                try {
                    _IsHandlingAsyncMessage = true;
                } catch (Exception ex) {
                    Cal2Logger.Instance.Exception(ex);
                }
            } finally {
                _IsHandlingAsyncMessage = false;
            }
        }
        void IDevice.UnRegisiterAsyncReceivedHandler() {
            // Unsubscribes before clearing the flag, the reverse of the registration order.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }

        #endregion

        #region IDisposable 成员

        void IDisposable.Dispose() {
            // Aborts any polling thread, then disposes the device instance's CommInstance without
            // calling Close on the instance.
            if (SyncDataUploadThread != null)
            {
                SyncDataUploadThread.Abort();
                SyncDataUploadThread = null;
            }

            if (_DeviceCommInstance != null)
                _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion

        #region IMultimeterAccuracyInfo 成员

        string IMultimeterAccuracyInfo.GetRangeInfo() {
            var sb = new StringBuilder();
            // The range lines pair by position with the lines in GetAccuracyInfo: millivolt, volt,
            // milliampere, then ohm. The last entry uses Append, so neither text ends with a
            // newline.
            sb.AppendLine("(-300~300)mV");
            sb.AppendLine("(-60~60)V");
            sb.AppendLine("(-30~30)mA");
            sb.Append("(0~2000)Ω");
            return sb.ToString();
        }

        string IMultimeterAccuracyInfo.GetAccuracyInfo() {
            var sb = new StringBuilder();
            sb.AppendLine("±(0.01%RD+15µV)");
            sb.AppendLine("±(0.01%RD+3mV)");
            sb.AppendLine("±(0.01%RD+1.5μA)");
            sb.Append("±(0.02%RD+0.2Ω)");
            return sb.ToString();
        }

        #endregion

        public Telveria220() {
            // Set first, so every later member can reach the explicitly implemented interface
            // members through this field.
            ISolutionDeviceInterface = this;
            // Replaces the default config from the field initializer with the one saved under this
            // device's fixed name.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("Telveria220");
            // Each group lists its auto-range entry first.
            _SupportMeasureingGearList = new List<MeasuringGearBase>() {                
                VoltageMeasuringGear.AutoRange,
                VoltageMeasuringGear.U100mV,
                VoltageMeasuringGear.U1V,
                VoltageMeasuringGear.U10V,
                VoltageMeasuringGear.U100V,
                ResistanceMeasuringGear.AutoRange,
                ResistanceMeasuringGear.R100ohm,
                ResistanceMeasuringGear.R1Kohm,
                ResistanceMeasuringGear.R10Kohm,
                CurrentMeasuringGear.AutoRange,
                CurrentMeasuringGear.I10mA,
                CurrentMeasuringGear.I100mA,
                SwitchMeasuringGear.AutoRange
            };
        }
        #region PrivateMethods

        private PowerSupplyMode GetPowerSupplyMode {
            get {
                // Reads DeviceInfo on every call, so a change to DeviceInfo affects the next
                // milliampere source switch.
                if (ISolutionDeviceInterface.DeviceInfo.IsInnerPowerSupply) return PowerSupplyMode.InnerPower;
                else return PowerSupplyMode.ExternalPower;
            }
        }

        private OhmWires GetOhmMeasureWires {
            get {
                // Any other value, such as 0 or 5, falls back to two wires.
                switch(ISolutionDeviceInterface.DeviceInfo.OhmMeasureWires) {
                    case 2: return OhmWires.Two;
                    case 3: return OhmWires.Three;
                    case 4: return OhmWires.Four;
                    default: return OhmWires.Two;
                }
            }
        }

        private bool ChangeSourceType(string unit) {
            SourceType type = SourceType.Unknown;
            // Matches the display text case-sensitively: "mA" works but "MA" returns false. Both
            // "24V" and "V" map to plain Voltage. An unknown unit returns false with no device
            // call.
            switch (unit) {
                case "mA":
                    type = SourceType.MilliAmpere;
                    break;
                case "mV":
                    type = SourceType.MillVolt;
                    break;
                case "OHM":
                    type = SourceType.Resistance;
                    break;
                case "24V":
                case "V":
                    type = SourceType.Voltage;
                    break;
                default:
                    return false;
            }
            // Compares with the cached type, which changes only when SetSourceType succeeds.
            if (((IMultiSource)this).CurrentSourceType != type) {
                return ((IMultiSource)this).SetSourceType(type);
            } else {
                return true;
            }
        }

        private PhysicalQuantity GetMeasureValueInner() {
            lock (_lock) {
                // The unit is normalized through UnitConverter. A failed read gives
                // PhysicalQuantity.Empty, never null.
                var iResult = _DeviceCommInstance.GetMeasureValue();
                if (iResult.IsCorrect) {
                    return PhysicalQuantity.CreateRightInstance(iResult.Result.Value, UnitConverter(iResult.Result.Unit));
                }
                return PhysicalQuantity.Empty;
            }
        }

        protected override bool ChangeToMeasure_V(MeasuringGearBase gear) {
            lock (_lock) {
                iResponse iResult = new iResponse<bool>();
                // Only U100mV selects the millivolt mode. AutoRange and every other voltage gear
                // send the volt command, and no range is sent.
                if (gear == VoltageMeasuringGear.U100mV) iResult = _DeviceCommInstance.ChangeToMeasure_mV();
                else iResult = _DeviceCommInstance.ChangeToMeasure_V();
                if (iResult.IsCorrect) {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        protected override bool ChangeToMeasure_OHM(MeasuringGearBase gear, RTDWireType wireType) {
            lock (_lock) {
                iResponse iResult = new iResponse<bool>();
                // The wire count sent comes from DeviceInfo through GetOhmMeasureWires, not from
                // the wireType argument, and the gear is not sent.
                iResult = _DeviceCommInstance.ChangeToMeasure_OHM(GetOhmMeasureWires);
                if (iResult.IsCorrect) {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        protected override bool ChangeToMeasure_A(MeasuringGearBase gear) {
            lock (_lock) {
                iResponse iResult = new iResponse<bool>();
                // Every CurrentMeasuringGear sends the same milliampere command with no range. Any
                // other gear returns false with no command.
                if (gear is CurrentMeasuringGear) iResult = _DeviceCommInstance.ChangeToMeasure_mA();
                else return false;
                if (iResult.IsCorrect) {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        protected override bool ChangeToMeasure_Switch(MeasuringGearBase gear) {
            lock (_lock) {
                iResponse iResult = new iResponse<bool>();
                if (gear is SwitchMeasuringGear) iResult = _DeviceCommInstance.ChangeToMeasure_Switch();
                else return false;
                if (iResult.IsCorrect) {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        protected override SwitchValue GetMeasureValue_Switch() {
            lock (_lock) {
                var iResult = _DeviceCommInstance.GetMeasureValue_Switch();
                if (iResult.IsCorrect) {
                    // The history object is created on the first correct reply, even when that
                    // reading is -1 and null is returned.
                    if (_SwitchValue == null) _SwitchValue = new SwitchValue();
                    // A raw value of -1 counts as no valid reading; it returns null and leaves the
                    // history unchanged.
                    if ((int)iResult.Result == -1) return null;
                    // Close maps to On; every other state maps to Off.
                    var st = iResult.Result == OpenCloseState.Close ? SwitchStatus.On : SwitchStatus.Off;
                    // The first reading fills both slots with the same state and empty pressures.
                    // After that, only a change shifts history. Example: with Status2 On and a new
                    // Off reading, Status1 becomes On, ActionPressure1 takes the old
                    // ActionPressure2, Status2 becomes Off and ActionPressure2 is emptied. An
                    // unchanged reading only updates CurrentStatus.
                    if (_SwitchValue.Status2 == SwitchStatus.Unknown) {
                        _SwitchValue.Status1 = _SwitchValue.Status2 = st;
                        _SwitchValue.ActionPressure1 = _SwitchValue.ActionPressure2 = Pressure.Empty;
                    } else if (st != _SwitchValue.Status2) {
                        _SwitchValue.Status1 = _SwitchValue.Status2;
                        _SwitchValue.ActionPressure1 = _SwitchValue.ActionPressure2;
                        _SwitchValue.Status2 = st;
                        _SwitchValue.ActionPressure2 = Pressure.Empty;                        
                    }
                    _SwitchValue.CurrentStatus = st;

                    return _SwitchValue;
                }

                return null;
            }
        }

        protected override PhysicalQuantity GetMeasureValue_V() {
            // Calls the base implementation first and discards its result; the value returned
            // always comes from GetMeasureValueInner.
            base.GetMeasureValue_V();
            return GetMeasureValueInner();
        }
        /// <summary>
        /// Current and resistance use the same generic read, so the unit of the value depends on
        /// the mode last set on the device.
        /// </summary>
        protected override PhysicalQuantity GetMeasureValue_A() {
            return GetMeasureValueInner();
        }
        protected override PhysicalQuantity GetMeasureValue_OHM() {
            return GetMeasureValueInner();
        }

        /// <summary>
        /// Rewrites only "MV" to "mV" and "MA" to "mA". Every other string, such as "V" or "OHM",
        /// is returned unchanged.
        /// </summary>
        public static string UnitConverter(string oldUnit) {
            string newUnit = string.Empty;
            switch (oldUnit) {
                case "MV":
                    newUnit = "mV";
                    break;
                case "MA":
                    newUnit = "mA";
                    break;
            }
            return newUnit == string.Empty ? oldUnit : newUnit;
        }
        #endregion


    }
    #endregion
}
