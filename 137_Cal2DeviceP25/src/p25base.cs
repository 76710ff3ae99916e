/*
 * Adapts a pressure controller that also has built-in electrical measurement, reached over a
 * serial port or a network socket, to the calibration framework's many device interfaces. Each
 * interface member forwards to one MPC2Device object, which IDevice.Open creates from the settings
 * that InitializeCommunication prepared, so that order has to happen before any device call. Most
 * members take _lock around their request/response exchange. The controller ranges and the
 * set-point range are cached and dropped whenever the unit or pressure type changes. A few fields
 * carry state between calls: the control mode read in InitializeDevice, the switch-test bounds,
 * the barometer source flag and the saved range mode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.MeasureValue;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.MPC2;
using Selbera.Comm.Devices.MPC2.PB;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.ModuleBase.Localization;
using Pressure = Cal2.MetrologyBase.Pressure;
using PressureRange = Cal2.MetrologyBase.PressureRange;
using PressureUnit = Cal2.MetrologyBase.PressureUnit;
using SlewRateMode = Cal2.MetrologyBase.SlewRateMode;
using SlewRateType = Cal2.MetrologyBase.SlewRateType;
using PressureModuleInfo = Selbera.Comm.Devices.MPC2.PressureModuleInfo;
using SwitchValue = Cal2.MetrologyBase.Electricity.SwitchValue;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;

namespace Cal2.Device.P25
{
    /// <summary>
    /// Every interface is implemented explicitly, so members are reachable only through an
    /// interface reference; calls inside the class cast this to the wanted interface first. The
    /// only public members are the constructor, CheckDeviceMode and Open24V.
    /// </summary>
    [ConfigurableDevice("3000")]
    public class P25Base : IPressureController, IMultimeter, IDigitalBarometer, I24VPower,
        ISwitchPressureModule, IDriveCPS,
        IExternalMultimeter, IMultimeterWithLoopPower, IGetInnerPressureModuleInfo, IPressureSwitchAutoMeasure, IMultiPressureRange, IManualSwitchControlPressureModule, IMultiControlModuleOrRange, IManualSwitchPressureControllerRangeMode, IDriveSolenoidValve, IMeasuringCapability, IMultiZero, IPressureGauge
    {
        /// <summary>
        /// Holds this as an ISolutionDevice so that the explicit IDevice members, such as
        /// CommSettings, can be reached through a cast of one field instead of casting this each
        /// time.
        /// </summary>
        ISolutionDevice ISolutionDeviceInterface;

        /// <summary>
        /// Stays null until IDevice.Open builds it, and Open replaces it on every call. Nearly
        /// every member dereferences it without a null check, so calling them before a successful
        /// Open ends in a NullReferenceException.
        /// </summary>
        MPC2Device _DeviceCommInstance = null;
        PressureChannelType _PressureChannelType = PressureChannelType.None;
        /// <summary>
        /// Serial line parameters loaded in the constructor under the "P25" key.
        /// InitializeCommunication replaces them when the configuration it is given carries its own
        /// serial settings, and then builds SerialPortCommSettings from whichever set is held.
        /// </summary>
        SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// The control mode the device reported during InitializeDevice. SetMaxSlewrateValue, and
        /// through it Vent and the maximum-rate paths, switches the device back to this mode. Until
        /// InitializeDevice runs for a pressure controller it stays Linear.
        /// </summary>
        ControlMode InitialControlMode = ControlMode.Linear;
        /// <summary>
        /// Serializes the exchanges on the shared comm object. C# lock is reentrant for the thread
        /// that holds it, so nested calls such as Vent calling SetMaxSlewrateValue, or
        /// IDigitalBarometer.IsExist calling ISolutionDevice.IsExist, do not deadlock.
        /// </summary>
        object _lock = new object();

        public P25Base()
        {
            ISolutionDeviceInterface = this;
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("P25");
            // Gears offered to callers. In SetMeasureGear all three current gears select the same
            // 22 mA function, so the list tells callers what they may ask for, not how many
            // distinct device settings there are.
            _SupportMeasureingGearList = new List<MeasuringGearBase>()
            {
                SwitchMeasuringGear.AutoRange,
                VoltageMeasuringGear.U1V,
                VoltageMeasuringGear.U10V,
                CurrentMeasuringGear.I1mA,
                CurrentMeasuringGear.I10mA,
                CurrentMeasuringGear.I50mA
            };
        }

        #region ISolutionDevice 成员
        string ISolutionDevice.DeviceID
        {
            get { return "P25"; }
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

        /// <summary>
        /// Identifies the instrument in two steps. If the model query succeeds, the answer comes
        /// only from CheckDeviceMode, and the version string is not consulted even when the model
        /// is rejected. Only when the model query fails does a non-empty version string containing
        /// "MPC V2" count as a match.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                iResponse<DeviceModel> model = _DeviceCommInstance.GetDeviceModel();
                if (model.IsCorrect)
                {
                    return CheckDeviceMode(model.Result);
                }
                
                iResponse<string> version = _DeviceCommInstance.GetVersion();
                if (version.IsCorrect && !string.IsNullOrEmpty(version.Result))
                {
                    return version.Result.Contains("MPC V2");
                }

                return false;
            }
            
        }

        /// <summary>
        /// Accepts the five listed P25 model variants. It is virtual so that a derived class can
        /// accept a different set of models while IsExist keeps the same two-step check.
        /// </summary>
        public virtual bool CheckDeviceMode(DeviceModel deviceModel)
        {
            if (deviceModel == DeviceModel.P25K ||
              deviceModel == DeviceModel.P25KA ||
              deviceModel == DeviceModel.P25KB ||
              deviceModel == DeviceModel.P25KZ ||
              deviceModel == DeviceModel.P25KAP)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Holds a default info object keyed "P25"; the setter lets the framework swap it out.
        /// </summary>
        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("P25");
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
            get { return false; }
        }

        /// <summary>
        /// Returns a new collection on each read, created with capacity 1, so nothing added to it
        /// persists between calls.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get { return new DeviceErrorMessageCollection(1); }
        }

        /// <summary>
        /// Returns whatever GetSN yields, with no IsCorrect check like the neighbouring getters,
        /// which fall back to an empty string.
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
                iResponse<string> iRes = _DeviceCommInstance.GetDevType();
                if (iRes.IsCorrect)
                {
                    return iRes.Result;
                }
                return string.Empty;
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                iResponse<string> iRes = _DeviceCommInstance.GetiVersion_Application();
                if (iRes.IsCorrect)
                {
                    return iRes.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Prepares the controller for a test only when the argument asks for IPressureController:
        /// it resets the caches, returns the device to its main screen, records the control mode,
        /// sets the pressure type, configures switch testing for UUT type 100400 and, in manual
        /// range mode, picks a range that covers the UUT. It returns false only when setting the
        /// pressure type fails. The gear reset at the end runs in every case.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            if (argument.ContainInterface(typeof(IPressureController)))
            {
                // Both caches are cleared before any device setting changes, so the next
                // ControllerRanges or SetPointRange read comes from the device as configured by
                // this call.
                _ControllerRanges = null;
                _SetPointRange = null;

                _DeviceCommInstance.SetDeviceGoBackToMainForm();

                // Result is taken without checking IsCorrect. The value is what
                // SetMaxSlewrateValue later sends back to the device, so Vent and the
                // maximum-slew-rate paths restore this mode.
                InitialControlMode = _DeviceCommInstance.GetPressureControlMode().Result;

                //1.压力类型设置
                PressureSensorType pressureType = PressureSensorType.G;
                // Only an absolute request selects absolute. Every other requested type,
                // differential included, falls to gauge. SetPressureType returns true at once when
                // the device already reports the wanted type.
                if (argument.PressureType == PressureSensorType.A)
                    pressureType = PressureSensorType.A;
                if (!((IPressureController)this).SetPressureType(pressureType))
                {
                    Cal2Logger.Instance.Info(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUNICATEFAILED"), "SetPressureType()"));
                    return false;
                }

                //2.开关类类型值
                if (argument.UUTType != null && argument.SubUUTType != null && argument.UUTType.UUTTypeID == 100400)
                {
                    // Sub-types 10040010, 10040020 and 10040030 map to mechanical, electronic and
                    // opto-coupler switch types. Any other sub-type leaves the device's switch
                    // type as it is.
                    if (argument.SubUUTType.UUTTypeID == 10040010)
                    {
                        _DeviceCommInstance.SetPressureSwitchType(SwitchType.Mechanical);
                    }
                    else if (argument.SubUUTType.UUTTypeID == 10040020)
                    {
                        _DeviceCommInstance.SetPressureSwitchType(SwitchType.Electronics);
                    }
                    else if (argument.SubUUTType.UUTTypeID == 10040030)
                    {
                        _DeviceCommInstance.SetPressureSwitchType(SwitchType.OptoCoupler);
                    }

                    // When the device's operation list lacks PressureSwitchOnOff, the whole list
                    // is replaced by that single entry, so any other entries are dropped. A null
                    // list, for example from a failed read, is left alone.
                    List<OperationInfoType> operationInfos = _DeviceCommInstance.GetOperationInfo().Result;
                    if (operationInfos != null && !operationInfos.Contains(OperationInfoType.PressureSwitchOnOff))
                    {
                        _DeviceCommInstance.SetOperationInfo(new List<OperationInfoType>() { OperationInfoType.PressureSwitchOnOff });
                    }
                }


                //3.档位设置
                iResponse<RangeMode> rangeResponse = _DeviceCommInstance.GetPressureRangeMode();
                // Range matching happens only in manual range mode. In auto mode, or when the mode
                // can't be read, the device keeps its own choice.
                if (rangeResponse.IsCorrect && rangeResponse.Result == RangeMode.Manual)
                {
                    iResponse<PressureRangeInfo> currlRes = _DeviceCommInstance.GetCurrentControlRange();
                    if (currlRes.IsCorrect && currlRes.Result != null)
                    {
                        PressureRangeInfo currRange = currlRes.Result;

                        if (currRange.Range != default(Selbera.Domain.Mechanics.PressureRange) && !currRange.Range.IsEmpty())
                        {
                            // The UUT's full range is the default target. For UUT types other than
                            // 100400, when both set points are given they replace it. For example,
                            // a 0 to 1000 kPa gauge tested only from 0 to 600 kPa is matched
                            // against 0 to 600 kPa.
                            Selbera.Domain.Mechanics.PressureRange uutRange = argument.UUTPressureRange.ToSelbera();

                            if (argument.UUTType != null && argument.SubUUTType != null && argument.UUTType.UUTTypeID == 100400)
                            {
                                //开关类不需要这么转
                            }
                            else if (argument.LowerSetPoint != null && argument.UpperSetPoint != null)
                            {
                                uutRange = new Selbera.Domain.Mechanics.PressureRange(argument.LowerSetPoint.ToSelbera(), argument.UpperSetPoint.ToSelbera());
                            }

                            //校验当前量程是否符合被校表
                            if (currRange.Range.Contains(uutRange))
                            {
                                //符合
                            }
                            else
                            {
                                //不符合，切换到匹配量程
                                List<PressureRangeInfo> allRanges = _DeviceCommInstance.GetControllerRanges().Result;
                                if (allRanges != null && allRanges.Count > 0)
                                {
                                    // The search takes the first range in device order that covers
                                    // the target, from the current module or from either outer
                                    // module. For example, with the current range 0 to 200 kPa, a
                                    // target of 0 to 600 kPa and the list 0 to 200, 0 to 1000, 0
                                    // to 2000, the 0 to 1000 index is selected. When no range
                                    // matches, nothing changes.
                                    foreach (PressureRangeInfo r in allRanges)
                                    {
                                        if (r != null && (r.Position == currRange.Position || r.Position == PressureModule.OuterReference || r.Position == PressureModule.OuterPump) && r.Range != null && r.Range.Contains(uutRange))
                                        {
                                            if (currRange.Range != r.Range)
                                            {
                                                _DeviceCommInstance.SetCurrentRangeIndex(r.Index);
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Runs whatever interfaces the argument names, and replaces the constructor's voltage
            // auto-range default with the pulse auto-range gear.
            _PresentMeasuringGear = PluseMeasuringGear.AutoRange;

            return true;
        }

        /// <summary>
        /// true：锁定 false：解锁
        /// </summary>
        /// <param name="isLock"></param>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            // Passes the flag straight to SetScreenState, true to lock and false to unlock, and
            // reports only whether the command was acknowledged.
            lock (_lock)
            {
                var res = _DeviceCommInstance.SetScreenState(isLock);
                return res.IsCorrect;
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
                iResponse iRes = _DeviceCommInstance.Reset();
                return iRes.IsCorrect;
            }
        }

        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }
        DeviceDataReceivedHandler _OnInstrumentComm;

        /// <summary>
        /// Holds the interval the framework sets or reads, starting at 300. Nothing in this class
        /// reads it.
        /// </summary>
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

        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.Network, CommunicationMode.SerialPort };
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
                return CommunicationMode.SerialPort;
            }
        }

        /// <summary>
        /// Builds the comm settings that IDevice.Open needs, and does nothing for any other
        /// communication mode. In serial mode an override in the configuration replaces the
        /// constructor-loaded serial settings before the port settings are built.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ((IDevice)ISolutionDeviceInterface).CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw on a malformed or missing address or port,
                // so a bad configuration fails here rather than at Open. The connection is retried
                // up to four times.
                SocketCommSettings commSettings = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                commSettings.MaxConnectRetryCount = 4;
                ((IDevice)ISolutionDeviceInterface).CommSettings = commSettings;
            }
        }

        /// <summary>
        /// 检测被校表与校准器是否对应；如果不匹配就不用通信了
        /// 这个要求被校表产品信息已经读取或者设置了
        /// </summary>
        /// <returns></returns>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            if (args.ContainInterface(typeof(IMultimeter)))
            {
                // For UUT type 100300, only sub-type 10030010 may use the multimeter. Any other
                // sub-type makes the test requirements fail; with no sub-type set they pass.
                if (args.UUTType.UUTTypeID == 100300 && args.SubUUTType != null && args.SubUUTType.UUTTypeID != 10030010)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Claims four roles: pressure source, controller, gauge and multimeter. Other interfaces
        /// the class implements, such as the barometer or solenoid valve, answer false here.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(IPressureSource))
                return true;
            else if (type == typeof(IPressureController))
                return true;
            else if (type == typeof(IPressureGauge))
                return true;
            else if (type == typeof(IMultimeter))
                return true;
            else
                return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            // Only the device ID "Solvivia" may be hosted. Any other ID is refused.
            if (deviceID.Equals("Solvivia"))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Fixed at 0xff. SupportDeviceAddress is false and SetDeviceAddress ignores its argument,
        /// so the address can't be changed.
        /// </summary>
        int IDevice.DeviceAddress
        {
            get { return 0xff; }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
         //do nothing;   
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return true; }
        }

        Selbera.Comm.Devices.BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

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

        bool IDevice.Online
        {
            get { return _DeviceCommInstance.Connected; }
        }

        bool IDevice.Enabled
        {
            get { return _DeviceCommInstance.Enabled; }
            set { _DeviceCommInstance.Enabled = value; }
        }

        /// <summary>
        /// Opens a fresh connection using the stored CommSettings. It throws
        /// MissingCommSettingException when InitializeCommunication has not run. Other exceptions
        /// during the open are logged and turned into a false result.
        /// </summary>
        bool IDevice.Open()
        {
            if (((IDevice)ISolutionDeviceInterface).CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // A connected instance is closed before the field is overwritten, so the port or
                // socket is released before the new connection is opened.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();
                _DeviceCommInstance = new MPC2Device(((IDevice)ISolutionDeviceInterface).CommSettings);
                // Sets the retry count the comm object uses for each request.
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        {
        }

        void IDevice.Close()
        {
            _DeviceCommInstance.Close();
        }
        bool _IsASyncReceived;
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }
        bool _IsHandlingAsyncMessage;
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        /// <summary>
        /// The flag is set before subscribing, because the handler returns at once while
        /// IsASyncReceived is false.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            (((IDevice)ISolutionDeviceInterface).DeviceCommInstance.CommInstance as IClient).DataReceived += CommInstance_DataReceived;
        }

        /// <summary>
        /// Returns early when the device is disabled, when async receive is not registered, or when
        /// a previous call is still being handled. The busy flag is reset in finally, so an
        /// exception can't leave it stuck at true.
        /// </summary>
        private void CommInstance_DataReceived()
        {
            if (!((IDevice)ISolutionDeviceInterface).Enabled)
                return;
            if (!((IDevice)ISolutionDeviceInterface).IsASyncReceived)
                return;
            if (((IDevice)ISolutionDeviceInterface).IsHandlingAsyncMessage)
                return;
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

        /// <summary>
        /// Unsubscribes first and then clears the flag, mirroring the order in
        /// RegisterAsyncReceivedHandler.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            (((IDevice)ISolutionDeviceInterface).DeviceCommInstance.CommInstance as IClient).DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }

        /// <summary>
        /// Disposes only the communication object inside the device wrapper, and does nothing if
        /// Open never ran.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (_DeviceCommInstance != null)
            {
                (_DeviceCommInstance.CommInstance as IDisposable).Dispose();
            }
        }
        #endregion

        #region IPressureGauge ()
        /// <summary>
        /// Only records the channel; the gauge reads below do not pass it to the device.
        /// </summary>
        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
            _PressureChannelType = channelType;
        }

        Pressure IPressureGauge.GetPressure()
        {
            lock (_lock)
            {
                // Reads the output pressure. The value keeps the device's unit, converted by its
                // name through ToString. Pressure.Empty stands for a failed read.
                iResponse<Selbera.Domain.Mechanics.Pressure> iRes = _DeviceCommInstance.GetOutputPressure();
                if (iRes.IsCorrect)
                {
                    double value = iRes.Result.Value;
                    Selbera.Domain.Unit unit = iRes.Result.Unit;
                    return new Pressure(value, unit.ToString());
                }
                return Pressure.Empty;
            }
        }

        PressureRange IPressureGauge.GetPressureRange()
        {
            lock (_lock)
            {
                // Reports the range currently selected for control. A failed read, a null result
                // or an empty range gives PressureRange.Empty.
                iResponse<PressureRangeInfo> iRes = _DeviceCommInstance.GetCurrentControlRange();
                if (iRes.IsCorrect && iRes.Result != null && !iRes.Result.Range.IsEmpty())
                {
                    double lRange = iRes.Result.Range.LowerValue;
                    double uRange = iRes.Result.Range.UpperValue;
                    Selbera.Domain.Unit unit = iRes.Result.Range.Unit;
                    return new PressureRange(lRange, uRange, unit.ToString());
                }
                return PressureRange.Empty;
            }
        }

        bool IPressureGauge.SetPressureUnit(string unit)
        {
            lock (_lock)
            {
                // Changes the inner gauge's unit. On success both range caches are cleared,
                // because they hold values in the old unit; the next read fetches them again in
                // the new unit.
                iResponse iRes = _DeviceCommInstance.SetPressureModuleUnit(PressureModule.InnerGauge, Selbera.Domain.Mechanics.PressureUnit.Parse(unit));
                if (iRes.IsCorrect)
                {
                    _ControllerRanges = null;
                    _SetPointRange = null;
                    return true;
                }
                return false;
            }
        }

        bool IPressureGauge.Zero()
        {
            lock (_lock)
            {
                // Zeroes the inner gauge module; IPressureController.Zero sends the same command.
                iResponse iRes = _DeviceCommInstance.ClearPressureModule(PressureModule.InnerGauge);
                return iRes.IsCorrect;
            }
        }

        PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            return null;
        }

        #endregion

        #region IPressureController 成员

        /// <summary>
        /// Lazily filled cache for ControllerRanges, reset to null by InitializeDevice and by the
        /// unit and pressure-type setters.
        /// </summary>
        PressureRange[] _ControllerRanges = null;
        PressureRange[] IPressureController.ControllerRanges
        {
            get
            {
                lock (_lock)
                {
                    // Filled only from a successful non-empty reply. A failure leaves the field
                    // null, so the next access asks the device again; once filled, it is reused
                    // until one of the reset points clears it. Null entries and empty ranges are
                    // skipped, and device order is kept.
                    if (_ControllerRanges == null)
                    {
                        iResponse<List<PressureRangeInfo>> iRes = _DeviceCommInstance.GetControllerRanges();
                        if (iRes.IsCorrect && iRes.Result != null && iRes.Result.Count > 0)
                        {
                            List<PressureRange> list = new List<PressureRange>();
                            foreach (var r in iRes.Result)
                            {
                                if (r != null && !r.Range.IsEmpty())
                                {
                                    list.Add(r.Range.ToACal());
                                }
                            }
                            _ControllerRanges = list.ToArray();
                        }
                    }
                }
                return _ControllerRanges;
            }
        }

        /// <summary>
        /// Computed on first access and then kept. Only a null result leads to a new computation,
        /// and none of the points that clear the controller ranges reset this field.
        /// </summary>
        PressureRange _RatedRange = null;  //量程可以知道，最大值是满量程的1.05倍。
        PressureRange IPressureController.RatedRange
        {

            get
            {
                if (_RatedRange == null)
                {
                    // Spans the lowest lower bound to the highest upper bound across all
                    // controller ranges. For example, ranges of -100 to 0 kPa and 0 to 700 kPa
                    // give -100 to 700 kPa, which the 1.05 factor then turns into -100 to 735 kPa.
                    PressureRange[] ranges = ((IPressureController)this).ControllerRanges;
                    PressureRange tmpRange = null;
                    // A null array gives null and is retried on the next access. Expects
                    // ControllerRanges otherwise to hold at least one entry; an empty one fails here.
                    if (ranges == null) return null;
                    if (ranges[0] != null) tmpRange = new PressureRange(ranges[0].Down, ranges[0].Up);
                    for (int i = 1; i < ranges.Count(); i++)
                    {
                        if (ranges[i] != null)
                        {
                            if (tmpRange == PressureRange.Empty) tmpRange = new PressureRange(ranges[i].Down, ranges[i].Up); // 不可以Equls，lower不等于是Equls返回false
                            if (ranges[i].Down < tmpRange.Down)
                                tmpRange.Down = ranges[i].Down;

                            if (ranges[i].Up > tmpRange.Up)
                                tmpRange.Up = ranges[i].Up;
                        }
                    }
                    // The 1.05 factor scales only the upper bound; the lower bound is kept as
                    // found.
                    if (tmpRange != null && !tmpRange.IsEmpty())
                        tmpRange = new PressureRange(tmpRange.Down.P, tmpRange.Up.P * 1.05, tmpRange.Unit);

                    _RatedRange = tmpRange;
                }
                return _RatedRange;
            }
        }

        /// <summary>
        /// Lazily filled cache for SetPointRange, cleared at the same points as the controller
        /// ranges.
        /// </summary>
        PressureRange _SetPointRange = null;
        PressureRange IPressureController.SetPointRange
        {
            get
            {
                lock (_lock)
                {
                    if (_SetPointRange == null)
                    {
                        // With set-point limits open, the device's limit range is used; with them
                        // closed, the target edit range is used. A failed or other reply leaves
                        // the cache null, and that makes SetTargetPressure throw CantGetMaxRange.
                        iResponse<OpenCloseState> iRes = _DeviceCommInstance.GetSetPointLimitState();
                        if (iRes.IsCorrect )
                        {
                            if (iRes.Result == OpenCloseState.Open)
                            {
                                iResponse<Selbera.Domain.Mechanics.PressureRange> iRes1 = _DeviceCommInstance.GetSetPointLimitPressureRange();
                                if (iRes1.IsCorrect)
                                {
                                    _SetPointRange = new PressureRange(iRes1.Result.LowerValue, iRes1.Result.UpperValue, iRes1.Result.Unit.ToString());
                                }
                            }
                            else if (iRes.Result == OpenCloseState.Close)
                            {
                                iResponse<Selbera.Domain.Mechanics.PressureRange> iRes2 = _DeviceCommInstance.GetTargetPressureEditRange();
                                if (iRes2.IsCorrect)
                                {
                                    _SetPointRange = new PressureRange(iRes2.Result.LowerValue, iRes2.Result.UpperValue, iRes2.Result.Unit.ToString());
                                }
                            }
                        }

                        if (_SetPointRange != null)
                        {
                            //未排除的非法范围（如负范围等）
                            PressureRange[] ranges = ((IPressureController)this).InvalidRange;
                            // Only the first invalid range whose span holds the lower bound
                            // applies; that bound is replaced by the invalid range's lower bound,
                            // converted to the set-point unit. For example, with an invalid span
                            // of -5 to 0 kPa and a lower bound of -2 kPa, the lower bound becomes
                            // -5 kPa.
                            foreach (var rr in ranges)
                            {
                                if (_SetPointRange.Down > rr.Down && _SetPointRange.Down <= rr.Up)
                                {
                                    _SetPointRange.Down = Pressure.ConvertTo(rr.Down, _SetPointRange.Down.Unit);
                                    break;
                                }
                            }
                        }
                    }

                    return _SetPointRange;
                }

            }
        }

        /// <summary>
        /// Compares Result without checking IsCorrect, so a failed read gives whatever state the
        /// failed response carries.
        /// </summary>
        bool IPressureController.GetSetPointLimitsState()
        {
            lock (_lock)
            {
                var ret = _DeviceCommInstance.GetSetPointLimitState();
                return ret.Result == OpenCloseState.Open;
            }
        }

        /// <summary>
        /// Builds a new empty array on each access; both SetTargetPressure and SetPointRange
        /// iterate it.
        /// </summary>
        PressureRange[] IPressureController.InvalidRange
        {
            get
            {
                return new PressureRange[] { };
            }
        }

        /// <summary>
        /// The caller waits this many seconds after a vent before starting the next segment.
        /// </summary>
        int IPressureController.VentWaitSeconds  //放空多少秒后可以开始下一段
        {
            get { return 15; }
        }

        bool IPressureController.IsControlMode()
        {
            lock (_lock)
            {
                iResponse<PressureControlState> iRes = _DeviceCommInstance.GetPressureControlState();
                if (iRes.IsCorrect)
                {
                    return iRes.Result == PressureControlState.Control;
                }
                return false;
            }
        }

        bool IPressureController.SetMeasureMode()
        {
            lock (_lock)
            {
                iResponse iRes = _DeviceCommInstance.SetPressureControlState(PressureControlState.Measure);
                return iRes.IsCorrect;
            }
        }

        bool IPressureController.SetControlMode()
        {
            lock (_lock)
            {
                iResponse iRes = _DeviceCommInstance.SetPressureControlState(PressureControlState.Control);
                return iRes.IsCorrect;
            }
        }

        /// <summary>
        /// Restores the initial control mode, and for Step mode the maximum slew rate, before
        /// venting. The return of that restore is ignored, so only the vent command decides the
        /// result.
        /// </summary>
        bool IPressureController.Vent()
        {
            lock (_lock)
            {
                ((IPressureController)this).SetMaxSlewrateValue();
                iResponse iRes = _DeviceCommInstance.SetPressureControlState(PressureControlState.Vent);
                return iRes.IsCorrect;
            }
        }

        Pressure IPressureController.GetVentPressure()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Mechanics.Pressure> iRes = _DeviceCommInstance.GetVentPressure();
                if (iRes.IsCorrect)
                {
                    double value = iRes.Result.Value;
                    Selbera.Domain.Unit unit = iRes.Result.Unit;
                    return new Pressure(value, unit.ToString());
                }
                return Pressure.Empty;
            }
        }

        bool IPressureController.Zero()
        {
            lock (_lock)
            {
                iResponse iRes = _DeviceCommInstance.ClearPressureModule(PressureModule.InnerGauge);
                return iRes.IsCorrect;
            }
        }

        /// <summary>
        /// Validates the target against the invalid spans and the set-point range, then sends it.
        /// Range problems come out as PressureControllerSetPressureException, while a refused
        /// command returns false.
        /// </summary>
        bool IPressureController.SetTargetPressure(Pressure pressure)
        {
            // In system test mode it reports success with no checks and no device traffic.
            if (SystemTestDevice.IsTestMode)
            {
                return true;
            }
            else
            {
                #region 排除边界范围值
                if (((IPressureController)this).InvalidRange != null)
                {
                    for (int i = 0; i < ((IPressureController)this).InvalidRange.Length; i++)
                    {
                        if (pressure > ((IPressureController)this).InvalidRange[i].Down && pressure < ((IPressureController)this).InvalidRange[i].Up)
                        {
                            //返回一个范围超出的异常类
                            throw new PressureControllerSetPressureException(PressureControllerSetPressureException.ControlExceptionType.PointInvalidRange);
                        }
                    }
                }
                #endregion

                #region 范围校验
                PressureRange tmp = ((IPressureController)this).SetPointRange;
                if (tmp != null)
                {
                    // A target of exactly zero skips the range check. For example, with a
                    // set-point range of 100 to 700 kPa, 0 is sent, 50 kPa throws ExceedMaxRange
                    // and 300 kPa passes.
                    if (pressure.P != 0 && (pressure < tmp.Down || pressure > tmp.Up))
                    {
                        //返回一个范围超出的异常类
                        throw new PressureControllerSetPressureException(PressureControllerSetPressureException.ControlExceptionType.ExceedMaxRange);
                    }
                }
                else
                {
                    throw new PressureControllerSetPressureException(PressureControllerSetPressureException.ControlExceptionType.CantGetMaxRange);
                }
                #endregion

                lock (_lock)
                {
                    // Only the numeric value is sent; the argument's unit is not passed to the
                    // device.
                    iResponse iRes = _DeviceCommInstance.SetTargetPressureValue(pressure.P);
                    return iRes.IsCorrect;
                }
            }
        }

        /// <summary>
        /// Sets the unit on each outer module that reports online, and returns false on the first
        /// refused command. Both flags start true and a failure returns straight away, so whenever
        /// the final check is reached it succeeds, including when neither module is online; the
        /// caches are then cleared and true is returned.
        /// </summary>
        bool IPressureController.SetPressureControllerUnit(string unit)
        {
            lock (_lock)
            {
                bool flag1 = true;
                iResponse<OnOFFLineState> iRes1 = _DeviceCommInstance.GetPressureModuleOnlineState(PressureModule.OuterPump);
                if (iRes1.IsCorrect && iRes1.Result == OnOFFLineState.On)
                {
                    iResponse iRes = _DeviceCommInstance.SetPressureModuleUnit(PressureModule.OuterPump, Selbera.Domain.Mechanics.PressureUnit.Parse(unit));
                    flag1 = iRes.IsCorrect;
                    if (!flag1) return false;
                }

                bool flag2 = true;
                iResponse<OnOFFLineState> iRes2 = _DeviceCommInstance.GetPressureModuleOnlineState(PressureModule.OuterReference);
                if (iRes2.IsCorrect && iRes2.Result == OnOFFLineState.On)
                {
                    iResponse iRes = _DeviceCommInstance.SetPressureModuleUnit(PressureModule.OuterReference, Selbera.Domain.Mechanics.PressureUnit.Parse(unit));
                    flag2 = iRes.IsCorrect;
                    if (!flag2) return false;
                }

                if (flag1 || flag2)
                {
                    _ControllerRanges = null;
                    _SetPointRange = null;
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Tells callers that the rate of pressure change can be set, through SetSlewrate and
        /// SetSlewrateValue.
        /// </summary>
        SlewRateType IPressureController.SlewRateType
        {
            get { return SlewRateType.Controllable; }
        }

        /// <summary>
        /// Has no lock of its own; Vent and SetSlewrate call it while holding _lock. Linear and
        /// Slow only switch the device back to that mode. Step switches back and then asks for the
        /// maximum slew rate. Any other recorded mode returns false with no device call.
        /// </summary>
        bool IPressureController.SetMaxSlewrateValue()
        {
            if (InitialControlMode == ControlMode.Linear || InitialControlMode == ControlMode.Slow)  //Linear或slow下不支持缓升
            {
                return _DeviceCommInstance.SetPressureControlMode(InitialControlMode).IsCorrect;
            }
            else if (InitialControlMode == ControlMode.Step)
            {
                //step下是支持缓升的
                if (_DeviceCommInstance.SetPressureControlMode(InitialControlMode).IsCorrect)
                {
                    return _DeviceCommInstance.SetMaxControlSlewrate().IsCorrect;
                }
            }
            return false;
        }

        /// <summary>
        /// A null value means no change and counts as success. Otherwise the value is converted to
        /// the device's rate unit and clamped into its allowed range. A value at or above the top
        /// takes the maximum-rate path; anything lower switches to Step mode and sends the value.
        /// An unreadable or empty rate range returns false.
        /// </summary>
        bool IPressureController.SetSlewrateValue(Pressure value)
        {
            if (value == null)
            {
                return true;
            }
            Selbera.Domain.Mechanics.PressureRange controlSlewrateLimitRange = Selbera.Domain.Mechanics.PressureRange.Empty;
            iResponse<Selbera.Domain.Mechanics.PressureRange> iRes = _DeviceCommInstance.GetControlSlewrateRange();
            if (iRes.IsCorrect)
            {
                controlSlewrateLimitRange = iRes.Result;
            }
            if (controlSlewrateLimitRange.IsEmpty()) return false;

            Selbera.Domain.Mechanics.Pressure tmp = value.ToSelbera();
            tmp = tmp.ToUnit(controlSlewrateLimitRange.Unit);

            // Clamping example: with an allowed range of 0.1 to 50 and a request of 80, the value
            // becomes 50 and then goes to SetMaxSlewrateValue; a request of 0.01 becomes 0.1 and
            // is sent in Step mode.
            if (!controlSlewrateLimitRange.Contains(tmp))
            {
                if (tmp > controlSlewrateLimitRange.Upper)
                {
                    tmp = controlSlewrateLimitRange.Upper;
                }
                else if (tmp < controlSlewrateLimitRange.Lower)
                {
                    tmp = controlSlewrateLimitRange.Lower;
                }
            }

            // Reaching the upper limit goes through SetMaxSlewrateValue, so the device returns to
            // the initial control mode instead of being put in Step mode.
            if (tmp >= controlSlewrateLimitRange.Upper)
            {
                return ((IPressureController)this).SetMaxSlewrateValue();
            }
            else
            {
                if (_DeviceCommInstance.SetPressureControlMode(ControlMode.Step).IsCorrect)
                {
                    var iRes2 = _DeviceCommInstance.SetControlSlewrateLimit(tmp.Value);
                    return iRes2.IsCorrect;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Maps the named rate to a value from the device's allowed range. The maximum goes through
        /// SetMaxSlewrateValue. The other modes switch to Step mode first, and fail if the range
        /// can't be read or the switch is refused.
        /// </summary>
        bool IPressureController.SetSlewrate(SlewRateMode mode)
        {
            lock (_lock)
            {
                if (mode == SlewRateMode.MaxSlewRate)
                {
                    return ((IPressureController)this).SetMaxSlewrateValue();
                }

                Selbera.Domain.Mechanics.PressureRange controlSlewrateLimitRange = Selbera.Domain.Mechanics.PressureRange.Empty;
                iResponse<Selbera.Domain.Mechanics.PressureRange> iRes = _DeviceCommInstance.GetControlSlewrateRange();
                if (iRes.IsCorrect)
                {
                    controlSlewrateLimitRange = iRes.Result;
                }
                if (controlSlewrateLimitRange.IsEmpty()) return false;

                if (_DeviceCommInstance.SetPressureControlMode(ControlMode.Step).IsCorrect)
                {
                    Selbera.Domain.Mechanics.Pressure tmp = Selbera.Domain.Mechanics.Pressure.Empty;
                    // The middle rate is half the span, not the midpoint. For example, a range of
                    // 1 to 21 gives (21 - 1) / 2 = 10, in the range's own unit.
                    if (mode == SlewRateMode.MiddleSlewRate)
                        tmp = new Selbera.Domain.Mechanics.Pressure((controlSlewrateLimitRange.UpperValue - controlSlewrateLimitRange.LowerValue) / 2, controlSlewrateLimitRange.Unit);
                    else if (mode == SlewRateMode.MinSlewRate)
                        tmp = controlSlewrateLimitRange.Lower;

                    return _DeviceCommInstance.SetControlSlewrateLimit(tmp.Value).IsCorrect;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the allowed slew-rate range in the device's unit, or PressureRange.Empty on
        /// failure. It takes no lock.
        /// </summary>
        PressureRange IPressureController.GetSlewrateRange()
        {
            iResponse<Selbera.Domain.Mechanics.PressureRange> iRes = _DeviceCommInstance.GetControlSlewrateRange();
            if (iRes.IsCorrect)
            {
                return new PressureRange(iRes.Result.Lower.Value, iRes.Result.Upper.Value, iRes.Result.Unit.ToString());
            }
            return PressureRange.Empty;
        }

        /// <summary>
        /// T must be Pressure or a type Pressure converts to by reference, because the result is
        /// boxed and cast; any other T throws InvalidCastException. With no limit set, the reported
        /// rate is the upper bound of the allowed range. With a limit, it is the configured value.
        /// Failures return an unfilled Pressure.
        /// </summary>
        T IPressureController.GetPressureRate<T>()
        {
            lock (_lock)
            {
                Pressure tmp = new Pressure();
                iResponse<ControlSlewrate> iRes1 = _DeviceCommInstance.GetControlSlewrate();
                if (iRes1.IsCorrect)
                {
                    if (iRes1.Result.Mode == ControlSlewrateMode.NoLimit)
                    {
                        iResponse<Selbera.Domain.Mechanics.PressureRange> iRes2 = _DeviceCommInstance.GetControlSlewrateRange();
                        if (iRes2.IsCorrect)
                        {
                            tmp.P = iRes2.Result.Upper.Value;
                            tmp.Unit = MetrologyBase.Unit.GetUnit(iRes2.Result.Unit.ToString());
                            return (T)(object)tmp;
                        }
                    }
                    else if (iRes1.Result.Mode == ControlSlewrateMode.Limit)
                    {
                        tmp.P = iRes1.Result.Value;
                        tmp.Unit = MetrologyBase.Unit.GetUnit(iRes1.Result.Unit.ToString());
                        return (T)(object)tmp;
                    }
                }
                return (T)(object)tmp;
            }
        }

        Pressure IPressureController.GetTargetPressure()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Mechanics.Pressure> iRes = _DeviceCommInstance.GetTargetPressure();
                if (iRes.IsCorrect)
                {
                    double value = iRes.Result.Value;
                    Selbera.Domain.Unit unit = iRes.Result.Unit;
                    return new Pressure(value, unit.ToString());
                }
                return Pressure.Empty;
            }
        }

        /// <summary>
        /// Starts from an all-empty result with mode Unknow, so a failed read still returns an
        /// object. On success, pressures keep the device unit through Unit.Display, the modes are
        /// mapped with Linear reported as LinerSlowest, and the electrical reading is typed by
        /// CreateRightInstance. RangeChangingState is set to false.
        /// </summary>
        PressureControllerMeasureValue IPressureController.GetPressureControllerLiveData()
        {
            lock (_lock)
            {
                PressureControllerMeasureValue result = new PressureControllerMeasureValue(Pressure.Empty, Pressure.Empty, null, null, false,  MetrologyBase.MeasureValue.PressureControlMode.Unknow, false, false);
                iResponse<PressureControllerData_AllData> iRes = _DeviceCommInstance.GetPressureControllerData_AllData();
                if (iRes.IsCorrect)
                {
                    result.TargetPressure = new Pressure(iRes.Result.TargetPressure.Value, iRes.Result.TargetPressure.Unit.Display);
                    result.CurrentPressure = new Pressure(iRes.Result.CurrentPressure.Value, iRes.Result.CurrentPressure.Unit.Display);

                    if (iRes.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.Measure)
                        result.ControlMode = MetrologyBase.MeasureValue.PressureControlMode.Measure;
                    else if (iRes.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.Control)
                        result.ControlMode = MetrologyBase.MeasureValue.PressureControlMode.Control;
                    else if (iRes.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.Slow)
                        result.ControlMode = MetrologyBase.MeasureValue.PressureControlMode.Slow;
                    else if (iRes.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.Linear)
                        result.ControlMode = MetrologyBase.MeasureValue.PressureControlMode.LinerSlowest;
                    else
                        result.ControlMode = MetrologyBase.MeasureValue.PressureControlMode.Unknow;

                    result.StableState = iRes.Result.StableState == PressureStableState.Stable;
                    result.CurrentElectricalValue = PhysicalQuantity.CreateRightInstance(iRes.Result.ElectricalValue, iRes.Result.ElectricalUnit);
                    result.IsFault = iRes.Result.IsError;

                    result.RangeChangingState = false;
                }

                return result;
            }
        }

        /// <summary>
        /// Succeeds at once when the type already matches. It fails without a change when the
        /// device does not report type switching as open. After a successful switch, both range
        /// caches are cleared because the ranges depend on the type.
        /// </summary>
        bool IPressureController.SetPressureType(PressureSensorType sensorType)
        {
            lock (_lock)
            {
                if ((this as IPressureController).GetPressureType() == sensorType)
                {
                    return true;
                }

                iResponse<OpenCloseState> iRes = _DeviceCommInstance.GetSupportSwitchPressureType();
                if (!iRes.IsCorrect || iRes.Result != OpenCloseState.Open)
                {
                    // 不支持压力类型切换直接返回失败
                    return false;
                }

                // -1 is the fallback for a sensor type outside G, D and A, such as Unknow; it is
                // sent as is.
                Selbera.Comm.Data.Common.PressureType tmpType = (Selbera.Comm.Data.Common.PressureType)(-1);
                if (sensorType == PressureSensorType.G)
                    tmpType = Selbera.Comm.Data.Common.PressureType.Gauge;
                else if (sensorType == PressureSensorType.D)
                    tmpType = Selbera.Comm.Data.Common.PressureType.Differential;
                else if (sensorType == PressureSensorType.A)
                    tmpType = Selbera.Comm.Data.Common.PressureType.Absolute;

                iResponse iRes2 = _DeviceCommInstance.SetPressureType(tmpType);
                if (iRes2.IsCorrect)
                {
                    _ControllerRanges = null;
                    _SetPointRange = null;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Maps the device's gauge, differential and absolute types back to G, D and A. Any other
        /// value, or a failed read, gives Unknow.
        /// </summary>
        PressureSensorType IPressureController.GetPressureType()
        {
            lock (_lock)
            {
                iResponse<Selbera.Comm.Data.Common.PressureType> iRes = _DeviceCommInstance.GetPressureType();
                if (iRes.IsCorrect)
                {
                    if (iRes.Result == Selbera.Comm.Data.Common.PressureType.Gauge)
                        return PressureSensorType.G;
                    if (iRes.Result == Selbera.Comm.Data.Common.PressureType.Differential)
                        return PressureSensorType.D;
                    if (iRes.Result == Selbera.Comm.Data.Common.PressureType.Absolute)
                        return PressureSensorType.A;
                    return PressureSensorType.Unknow;
                }
                return PressureSensorType.Unknow;
            }
        }

        /// <summary>
        /// Reports the inner gauge's unit by name, or an empty string when it can't be read.
        /// </summary>
        string IPressureController.GetPressureControllerUnit()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Unit> iRes = _DeviceCommInstance.GetPressureModuleUnit(PressureModule.InnerGauge);
                if (iRes.IsCorrect)
                {
                    Selbera.Domain.Unit unit = iRes.Result;
                    return unit.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Describes the external pressure gauge module when it reports online, and returns null
        /// otherwise or when its info can't be read. One range fills Range. Several ranges set
        /// IsMutilRange and add entries with 1-based indexes: three ranges become indexes 1, 2 and
        /// 3 over elements 0 to 2. A module with no ranges gets neither. This method takes no lock.
        /// </summary>
        MetrologyBase.PressureModuleInfo IPressureController.GetExtenalPressureModuleInfo()
        {
            iResponse<OnOFFLineState> iRes = _DeviceCommInstance.GetPressureModuleOnlineState(PressureModule.OuterPressureGauge);
            if (iRes.IsCorrect && iRes.Result == OnOFFLineState.On)
            {
                iResponse<PressureModuleInfo> iRes2 = _DeviceCommInstance.GetPressureModuleInfo(PressureModule.OuterPressureGauge);
                if (iRes2.IsCorrect && iRes2.Result != null)
                {
                    PressureModuleInfo x = iRes2.Result;
                    MetrologyBase.PressureModuleInfo m = new MetrologyBase.PressureModuleInfo();
                    m.Name = PressureModule.OuterPressureGauge.ToString();
                    m.Position = MetrologyBase.PressureModulePosition.OuterPressureGauge;
                    m.SerialNumber = x.SerialNumber;
                    if (x.Range.Count == 1)
                    {
                        m.Range = x.Range[0].Range.ToACal();
                    }
                    else if (x.Range.Count > 1)
                    {
                        m.IsMutilRange = true;
                        for (int i = 1; i <= x.Range.Count; i++)
                        {
                            m.Ranges.Add(new MetrologyBase.PressureModuleRangeInfo() { RangeIndex = i, IsAuto = false, Range = x.Range[i - 1].Range.ToACal() });
                        }
                    }
                    return m;
                }
            }
            return null;
        }

        MetrologyBase.PressureModuleInfo IPressureController.GetExtenalPressureStandardDeviceInfo()
        {
            return null;
        }
        #endregion

        #region IGetInnerPressureModuleInfo  接口实现
        /// <summary>
        /// Probes the two outer control modules in a fixed order, first the reference and then the
        /// pump, and skips any that is offline or unreadable. If an exception occurs, the modules
        /// gathered so far are returned instead of throwing.
        /// </summary>
        List<MetrologyBase.PressureModuleInfo> IGetInnerPressureModuleInfo.GetInnerPressureModuleInfo()
        {
            lock (_lock)
            {
                List<MetrologyBase.PressureModuleInfo> result = new List<MetrologyBase.PressureModuleInfo>();
                try
                {
                    PressureModule[] pms = new PressureModule[] { PressureModule.OuterReference, PressureModule.OuterPump };
                    foreach (var pm in pms)
                    {
                        iResponse<OnOFFLineState> isExistIModule = _DeviceCommInstance.GetPressureModuleOnlineState(pm);
                        if (isExistIModule.IsCorrect && isExistIModule.Result == OnOFFLineState.On)
                        {
                            iResponse<PressureModuleInfo> iRes = _DeviceCommInstance.GetPressureModuleInfo(pm);
                            if (iRes.IsCorrect && iRes.Result != null)
                            {
                                PressureModuleInfo x = iRes.Result;
                                MetrologyBase.PressureModuleInfo m = new MetrologyBase.PressureModuleInfo();
                                m.Name = pm.ToString();
                                MetrologyBase.PressureModulePosition pos = MetrologyBase.PressureModulePosition.OuterReference;
                                // Translates the comm-library module enum to the framework's
                                // position enum; an unlisted module keeps the OuterReference
                                // default.
                                switch (pm)
                                {
                                    case PressureModule.OuterReference:
                                        pos = MetrologyBase.PressureModulePosition.OuterReference;
                                        break;
                                    case PressureModule.OuterPump:
                                        pos = MetrologyBase.PressureModulePosition.OuterPump;
                                        break;
                                    case PressureModule.OuterPressureGauge:
                                        pos = MetrologyBase.PressureModulePosition.OuterPressureGauge;
                                        break;
                                }
                                m.Position = pos;
                                m.SerialNumber = x.SerialNumber;
                                if (x.Range.Count == 1)
                                {
                                    m.Range = x.Range[0].Range.ToACal();
                                }
                                else if (x.Range.Count > 1)
                                {
                                    m.IsMutilRange = true;
                                    for (int i = 1; i <= x.Range.Count; i++)
                                    {
                                        m.Ranges.Add(new MetrologyBase.PressureModuleRangeInfo() { RangeIndex = i, IsAuto = false, Range = x.Range[i - 1].Range.ToACal() });
                                    }
                                }
                                result.Add(m);
                            }
                        }
                    }
                    return result;
                }
                catch
                {
                    return result;
                }
            }
        }

        #endregion

        #region IMultimter 成员

        List<MeasuringGearBase> _SupportMeasureingGearList;

        /// <summary>
        /// InitializeDevice overwrites this starting value with the pulse auto-range gear. Only
        /// successful SetMeasureGear calls change it later, and Open24V reads it.
        /// </summary>
        MeasuringGearBase _PresentMeasuringGear = VoltageMeasuringGear.AutoRange;

        List<MeasuringGearBase> IMultimeter.SupportMeasureingGearList
        {
            get { return _SupportMeasureingGearList; }
        }

        MeasuringGearBase IMultimeter.PresentMeasuringGear
        {
            get { return _PresentMeasuringGear; }
        }

        /// <summary>
        /// Forwards with a two-wire default; the two-argument overload does not use the wire type.
        /// </summary>
        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear)
        {
            return ((IMultimeter)this).SetMeasureGear(gear, RTDWireType.Wire2);
        }

        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear, RTDWireType wire)
        {
            lock (_lock)
            {
                bool flag = false;

                // A switch gear is accepted without any device command and does not change the
                // present gear. A resistance gear is refused.
                if (gear is SwitchMeasuringGear)
                    return true;

                if (gear is ResistanceMeasuringGear)
                    return false; //切换失败

                if (gear is VoltageMeasuringGear)
                {
                    // 1 V, 10 V and 100 mV select their own functions. Any other voltage gear,
                    // auto-range included, falls back to the 10 V function.
                    if (gear == VoltageMeasuringGear.U1V)
                        flag = _DeviceCommInstance.SetElectricMeasureFunction(MeasureType._1V).IsCorrect;
                    else if (gear == VoltageMeasuringGear.U10V)
                        flag = _DeviceCommInstance.SetElectricMeasureFunction(MeasureType._10V).IsCorrect;
                    else if (gear == VoltageMeasuringGear.U100mV)
                        flag = _DeviceCommInstance.SetElectricMeasureFunction(MeasureType._100mV).IsCorrect;
                    else
                        flag = _DeviceCommInstance.SetElectricMeasureFunction(MeasureType._10V).IsCorrect;

                }

                // Every current gear selects the 22 mA function with no loop supply; the
                // loop-power overload can add the 24 V supply.
                if (gear is CurrentMeasuringGear)
                    flag = _DeviceCommInstance.SetElectricMeasureFunction(MeasureType._22mA).IsCorrect;

                // The present gear changes only after the device accepts the function, so a
                // refused switch leaves the previous gear recorded.
                if (flag) _PresentMeasuringGear = gear;

                return flag;

            }
        }

        /// <summary>
        /// Reads the electrical value out of the full controller data block and types it with
        /// CreateRightInstance. A failed read gives PhysicalQuantity.Empty.
        /// </summary>
        PhysicalQuantity IMultimeter.GetMeasurementValue()
        {
            lock (_lock)
            {
                iResponse<PressureControllerData_AllData> iRes = _DeviceCommInstance.GetPressureControllerData_AllData();
                if (iRes.IsCorrect)
                    return PhysicalQuantity.CreateRightInstance(iRes.Result.ElectricalValue, iRes.Result.ElectricalUnit);
                return PhysicalQuantity.Empty;
            }
        }

        /// <summary>
        /// A failed read returns a default SwitchValue. A successful read is converted, and that
        /// gives null if the device returned no value.
        /// </summary>
        SwitchValue IMultimeter.GetSwitchValue()
        {
            lock (_lock)
            {
                SwitchValue result = new SwitchValue();
                iResponse<Selbera.Comm.Data.Common.SwitchValue> iRes = _DeviceCommInstance.GetPressureSwitchValue();
                if (iRes.IsCorrect)
                    result = SwitchConvert(iRes.Result);
                return result;
            }
        }

        /// <summary>
        /// Maps open to On and close to Off, and any other state to Unknown, for the current state
        /// and for both recorded actions. Each action pressure keeps its own unit. Null input
        /// returns null.
        /// </summary>
        private SwitchValue SwitchConvert(Selbera.Comm.Data.Common.SwitchValue switchValue)
        {
            if (switchValue == null) return null;
            SwitchValue value = new SwitchValue();
            if (switchValue.CurrentStatus == OpenCloseState.Open)
                value.CurrentStatus = SwitchStatus.On;
            else if (switchValue.CurrentStatus == OpenCloseState.Close)
                value.CurrentStatus = SwitchStatus.Off;
            else
                value.CurrentStatus = SwitchStatus.Unknown;
            if (switchValue.FitstActionValue.SwitchStatus == OpenCloseState.Open)
                value.Status1 = SwitchStatus.On;
            else if (switchValue.FitstActionValue.SwitchStatus == OpenCloseState.Close)
                value.Status1 = SwitchStatus.Off;
            else value.Status1 = SwitchStatus.Unknown;
            value.ActionPressure1 = new Pressure(switchValue.FitstActionValue.ActionPressure.Value,
                                                        switchValue.FitstActionValue.ActionPressure.Unit.ToString());
            if (switchValue.SecondActionValue.SwitchStatus == OpenCloseState.Open)
                value.Status2 = SwitchStatus.On;
            else if (switchValue.SecondActionValue.SwitchStatus == OpenCloseState.Close)
                value.Status2 = SwitchStatus.Off;
            else value.Status2 = SwitchStatus.Unknown;

            value.ActionPressure2 = new Pressure(switchValue.SecondActionValue.ActionPressure.Value,
                                                        switchValue.SecondActionValue.ActionPressure.Unit.ToString());
            return value;
        }

        /// <summary>
        /// Resets the switch readings held by the device.
        /// </summary>
        bool IMultimeter.ClearSwitchStatus()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.ResetPressureSwitchValue().IsCorrect;
            }
        }
        #endregion

        #region IPressureSwitchAutoMeasure 成员

        /// <summary>
        /// Switch-test bounds in kPa, stored lower then upper after SetSwitchPressureRange
        /// succeeds. Until then both are 0, and the start, stop and narrow calls send those zeros.
        /// </summary>
        double _rangeDown;
        double _rangeUp;

        bool IPressureSwitchAutoMeasure.SetSwitchPressureRange(PressureRange range)
        {
            lock (_lock)
            {
                // A NaN in either bound returns false without contacting the device.
                if (!double.IsNaN(range.Down.P) && !double.IsNaN(range.Up.P))
                {
                    // The conversion happens before sending, so the device always gets kPa. For
                    // example, a range given as 6 bar to 1 bar becomes 600 to 100 kPa and is sent
                    // as 100 and 600.
                    range = range.ConvertTo(PressureUnit.kPa);
                    iResponse iRes;
                    if (range.Down.P < range.Up.P)
                    {
                        // Range converted to kPa and sent lower-first, swapping bounds when given
                        // reversed. The stored fields keep that order for the later start, stop
                        // and narrow calls.
                        iRes = _DeviceCommInstance.SetSwitchMeasure(SwitchWorkState.Waitting, range.Down.P, range.Up.P, SwitchWorkMode.PressureSwicth);
                    }
                    else
                    {
                        iRes = _DeviceCommInstance.SetSwitchMeasure(SwitchWorkState.Waitting, range.Up.P, range.Down.P, SwitchWorkMode.PressureSwicth);
                    }
                    if (iRes.IsCorrect)
                    {
                        _rangeDown = Math.Min(range.Down.P, range.Up.P);
                        _rangeUp = Math.Max(range.Down.P, range.Up.P);
                        return true;
                    }
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Stops a scan by returning the switch measurement to waiting with the stored bounds.
        /// </summary>
        bool IPressureSwitchAutoMeasure.SetSwitchAutoMeasureStop()
        {
            lock (_lock)
            {
                iResponse iRes = _DeviceCommInstance.SetSwitchMeasure(SwitchWorkState.Waitting, _rangeDown, _rangeUp, SwitchWorkMode.PressureSwicth);
                return iRes.IsCorrect;
            }
        }

        /// <summary>
        /// The order matters: first the switch test is put in waiting, then the controller is put
        /// in measure mode so that it stops regulating, and only then does scanning start. The
        /// first refused step ends the sequence and returns false.
        /// </summary>
        bool IPressureSwitchAutoMeasure.SetSwitchAutoMeasureStart()
        {
            lock (_lock)
            {
                iResponse iRes1 = _DeviceCommInstance.SetSwitchMeasure(SwitchWorkState.Waitting, _rangeDown, _rangeUp, SwitchWorkMode.PressureSwicth);
                if (!iRes1.IsCorrect) return false;
                
                iRes1 = _DeviceCommInstance.SetPressureControlState(PressureControlState.Measure);
                if (!iRes1.IsCorrect) return false;

                iRes1 = _DeviceCommInstance.SetSwitchMeasure(SwitchWorkState.Scaning, _rangeDown, _rangeUp, SwitchWorkMode.PressureSwicth);
                return iRes1.IsCorrect;
            }
        }
        /// <summary>
        /// Moves the switch test into its narrowing state, again with the stored bounds.
        /// </summary>
        bool IPressureSwitchAutoMeasure.SetSwitchAutoMeasureStopNarrow()
        {
            lock (_lock)
            {
                iResponse iRes = _DeviceCommInstance.SetSwitchMeasure(SwitchWorkState.Narrowing, _rangeDown, _rangeUp, SwitchWorkMode.PressureSwicth);
                return iRes.IsCorrect;
            }
        }
        #endregion

        #region IMultiPressureRange 成员

        /// <summary>
        /// Reads the ranges fresh on every call instead of using the ControllerRanges cache. When
        /// the read fails or is empty, Ranges keeps whatever MultiPressureRange's constructor gives
        /// it; otherwise it lists the non-empty ranges in device order.
        /// </summary>
        MultiPressureRange IMultiPressureRange.GetMultiPressureRange()
        {
            lock (_lock)
            {
                MultiPressureRange result = new MultiPressureRange();
                iResponse<List<PressureRangeInfo>> iRes = _DeviceCommInstance.GetControllerRanges();
                if (iRes.IsCorrect && iRes.Result != null && iRes.Result.Count > 0)
                {
                    result.Ranges = new List<PressureRange>();
                    foreach (var r in iRes.Result)
                    {
                        if (r != null && !r.Range.IsEmpty())
                        {
                            result.Ranges.Add(r.Range.ToACal());
                        }
                    }
                }
                return result;
            }
        }

        #endregion

        #region IManualSwitchControlPressureModule 成员

        /// <summary>
        /// Combines the range mode, the current range and that module's serial number. The serial
        /// number is left empty when its read fails. If the mode or range read fails, a default
        /// SwitchableControlModuleInfo is returned.
        /// </summary>
        SwitchableControlModuleInfo IManualSwitchControlPressureModule.GetCurrentControlModuleInfo()
        {
            lock (_lock)
            {
                iResponse<RangeMode> modeRes = _DeviceCommInstance.GetPressureRangeMode();
                iResponse<PressureRangeInfo> iRes = _DeviceCommInstance.GetCurrentControlRange();
                if (iRes.IsCorrect && iRes.Result != null && modeRes.IsCorrect)
                {
                    PressureRangeInfo info = iRes.Result;
                    string serialNumber = string.Empty;
                    iResponse<PressureModuleInfo> iRes2 = _DeviceCommInstance.GetPressureModuleInfo(info.Position);
                    if (iRes2.IsCorrect && iRes2.Result != null)
                        serialNumber = iRes2.Result.SerialNumber;

                    // A module outside the three outer positions, such as the inner gauge, is
                    // reported as OuterReference.
                    MetrologyBase.PressureModulePosition pos = MetrologyBase.PressureModulePosition.OuterReference; 
                    switch (info.Position)
                    {
                        case PressureModule.OuterReference:
                            pos = MetrologyBase.PressureModulePosition.OuterReference; 
                            break;
                        case PressureModule.OuterPump:
                            pos = MetrologyBase.PressureModulePosition.OuterPump;
                            break;
                        case PressureModule.OuterPressureGauge:
                            pos = MetrologyBase.PressureModulePosition.OuterPressureGauge;
                            break;
                    }

                    bool isAuto = modeRes.Result == RangeMode.Auto;
                    SwitchableControlModuleInfo module = new SwitchableControlModuleInfo() { SerialNumber = serialNumber, Position = pos, RangeIndex = info.Index, IsAuto = isAuto, Range = info.Range.ToACal() };
                    return module;

                }
                return new SwitchableControlModuleInfo();
            }
        }

        /// <summary>
        /// Lists the selectable control ranges, and only when the range mode, the range list and
        /// the current range can all be read; otherwise the list is empty. Ranges on modules other
        /// than the three outer ones are left out.
        /// </summary>
        List<SwitchableControlModuleInfo> IManualSwitchControlPressureModule.GetControllerControlModulesInfo()
        {
            lock (_lock)
            {
                List<SwitchableControlModuleInfo> result = new List<SwitchableControlModuleInfo>();
                iResponse<RangeMode> modeRes = _DeviceCommInstance.GetPressureRangeMode();
                iResponse<List<PressureRangeInfo>> iRes = _DeviceCommInstance.GetControllerRanges();
                iResponse<PressureRangeInfo> iRes2 = _DeviceCommInstance.GetCurrentControlRange();
                if (iRes.IsCorrect && iRes.Result != null && iRes.Result.Count > 0 && modeRes.IsCorrect && iRes2.IsCorrect && iRes2.Result != null)
                {
                    bool isAuto = modeRes.Result == RangeMode.Auto;
                    PressureModule[] pm = new PressureModule[] { PressureModule.OuterReference, PressureModule.OuterPump, PressureModule.OuterPressureGauge };
                    Dictionary<PressureModule, string> serialNumbers = new Dictionary<PressureModule, string>();

                    foreach (var range in iRes.Result)
                    {
                        if (range.Range != default(Selbera.Domain.Mechanics.PressureRange) && pm.Contains(range.Position))
                        {
                            MetrologyBase.PressureModulePosition pos = MetrologyBase.PressureModulePosition.OuterReference;
                            switch (range.Position)
                            {
                                case PressureModule.OuterReference:
                                    pos = MetrologyBase.PressureModulePosition.OuterReference; 
                                    break;
                                case PressureModule.OuterPump:
                                    pos = MetrologyBase.PressureModulePosition.OuterPump; 
                                    break;
                                case PressureModule.OuterPressureGauge:
                                    pos = MetrologyBase.PressureModulePosition.OuterPressureGauge; 
                                    break;
                            }

                            string serialNumber = string.Empty;
                            // Serial numbers are cached per module for this call only. A failed
                            // lookup is not cached, so the next range on that module tries again.
                            if (!serialNumbers.ContainsKey(range.Position))
                            {
                                iResponse<PressureModuleInfo> iRes2p = _DeviceCommInstance.GetPressureModuleInfo(range.Position);
                                if (iRes2p.IsCorrect && iRes2p.Result != null)
                                {
                                    serialNumber = iRes2p.Result.SerialNumber;
                                    serialNumbers.Add(range.Position, serialNumber);
                                }
                            }
                            else
                            {
                                serialNumber = serialNumbers[range.Position];
                            }

                            // In manual mode every range is selectable. In auto mode, when the
                            // current range is on the reference or pump module, those two modules'
                            // ranges are locked and the external gauge's ranges stay selectable;
                            // when the current range is on the external gauge, the reverse holds.
                            bool selectale = true;
                            if (isAuto)
                            {
                                if (iRes2.Result.Position == PressureModule.OuterReference || iRes2.Result.Position == PressureModule.OuterPump)
                                {
                                    if (pos == MetrologyBase.PressureModulePosition.OuterReference || pos == MetrologyBase.PressureModulePosition.OuterPump)
                                    {
                                        selectale = false;
                                    }
                                    else if (pos == MetrologyBase.PressureModulePosition.OuterPressureGauge)
                                    {
                                        selectale = true;
                                    }
                                }
                                else if (iRes2.Result.Position == PressureModule.OuterPressureGauge)
                                {
                                    if (pos == MetrologyBase.PressureModulePosition.OuterReference || pos == MetrologyBase.PressureModulePosition.OuterPump)
                                    {
                                        selectale = true;
                                    }
                                    else if (pos == MetrologyBase.PressureModulePosition.OuterPressureGauge)
                                    {
                                        selectale = false;
                                    }
                                }
                            }

                            // IsSelected compares only range indexes with the current range.
                            result.Add(new SwitchableControlModuleInfo { SerialNumber = serialNumber, Position = pos, RangeIndex = range.Index, IsAuto = isAuto, Range = range.Range.ToACal(), IsSelectable = selectale, IsSelected = (iRes2.Result.Index == range.Index) });
                        }
                    }

                }
                return result;
            }
        }

        /// <summary>
        /// Switches by range index alone; the module's position and range are not sent. A null
        /// module returns false.
        /// </summary>
        bool IManualSwitchControlPressureModule.SetControllerControlModule(SwitchableControlModuleInfo module)
        {
            lock (_lock)
            {
                if (module == null) return false;
                iResponse iRes = _DeviceCommInstance.SetCurrentRangeIndex((module.RangeIndex));
                return iRes.IsCorrect;
            }
        }

        #endregion

        #region IMultiControlModuleOrRange 成员

        /// <summary>
        /// Returns the current range only when it lies on the pump or reference module and is not
        /// empty; otherwise it returns null.
        /// </summary>
        PressureRange IMultiControlModuleOrRange.GetCurrentInnerModuleControlRange()
        {
            lock (_lock)
            {
                iResponse<PressureRangeInfo> iRes = _DeviceCommInstance.GetCurrentControlRange();
                if (iRes.IsCorrect && (iRes.Result.Position == PressureModule.OuterPump || iRes.Result.Position == PressureModule.OuterReference) && !iRes.Result.Range.IsEmpty())
                {
                    return iRes.Result.Range.ToACal();
                }
                return null;
            }
        }

        #endregion

        #region IManualSwitchPressureControllerRangeMode 成员

        /// <summary>
        /// Always returns both modes, Manual as 0 and Auto as 1, with IsSelected taken from the
        /// device. When the mode can't be read, neither is selected.
        /// </summary>
        List<SwitchablePressureRangeMode> IManualSwitchPressureControllerRangeMode.GetRangeModeList()
        {
            //manual和auto两种
            SwitchablePressureRangeMode tmp = ((IManualSwitchPressureControllerRangeMode)this).GetCurrentRangeMode();

            return new List<SwitchablePressureRangeMode>()
                { 
                    new SwitchablePressureRangeMode
                    { 
                        Mode = 0, 
                        ModeName="Manual", 
                        ResxName="LANG_COMMON_MANUAL",
                        IsSelected = tmp != null && tmp.Mode == 0 
                    } ,
                    new SwitchablePressureRangeMode
                    { 
                        Mode = 1, 
                        ModeName="Auto", 
                        ResxName="LANG_COMMON_AUTO",
                        IsSelected = tmp != null && tmp.Mode ==1
                    } 
                };
        }

        /// <summary>
        /// Returns null when the read fails or the device reports a mode other than manual or auto.
        /// </summary>
        SwitchablePressureRangeMode IManualSwitchPressureControllerRangeMode.GetCurrentRangeMode()
        {
            lock (_lock)
            {
                iResponse<RangeMode> iRes = _DeviceCommInstance.GetPressureRangeMode();
                if (iRes.IsCorrect)
                {
                    if (iRes.Result == RangeMode.Manual)
                        return new SwitchablePressureRangeMode()
                        {
                            Mode = 0,
                            ModeName = "Manual",
                            ResxName = "LANG_COMMON_MANUAL",
                            IsSelected = true
                        };

                    if (iRes.Result == RangeMode.Auto)
                        return new SwitchablePressureRangeMode()
                        {
                            Mode = 1,
                            ModeName = "Auto",
                            ResxName = "LANG_COMMON_AUTO",
                            IsSelected = true
                        };
                }
                return null;
            }
        }

        /// <summary>
        /// Mode 1 selects auto. Mode 0, and any other number, selects manual. A null argument
        /// returns false with no device call.
        /// </summary>
        bool IManualSwitchPressureControllerRangeMode.SetCurrentRangeMode(SwitchablePressureRangeMode rangeMode)
        {
            lock (_lock)
            {
                if (rangeMode != null)
                {
                    RangeMode tmp = RangeMode.Manual;
                    if (rangeMode.Mode == 0)
                        tmp = RangeMode.Manual;
                    else if (rangeMode.Mode == 1)
                        tmp = RangeMode.Auto;

                    iResponse iRes = _DeviceCommInstance.SetPressureRangeMode(tmp);
                    return iRes.IsCorrect;
                }
                return false;
            }
        }

        #endregion

        #region ISwitchPressureModule 成员

        /// <summary>
        /// The range mode found by InitialPressureModuleMode, which RestorePressureModuleMode
        /// writes back.
        /// </summary>
        RangeMode originRangeMode = RangeMode.Auto;

        /// <summary>
        /// Records the device's range mode and forces manual, so that the low and high module
        /// switches take effect. Calls have to alternate with RestorePressureModuleMode: a second
        /// call after forcing manual records Manual, and the later restore then leaves the device
        /// in manual.
        /// </summary>
        bool ISwitchPressureModule.InitialPressureModuleMode()
        {
            iResponse<RangeMode> iRes = _DeviceCommInstance.GetPressureRangeMode();
            if (iRes.IsCorrect)
            {
                if (iRes.Result == RangeMode.Manual)
                {
                    originRangeMode = RangeMode.Manual;
                    return true;
                }
                else if (iRes.Result == RangeMode.Auto)
                {
                    originRangeMode = RangeMode.Auto;
                    //设置指定模式
                    return _DeviceCommInstance.SetPressureRangeMode(RangeMode.Manual).IsCorrect;
                }
            }
            return false;
        }

        /// <summary>
        /// The lower-pressure module is the outer pump module, and it counts as present only when
        /// it reports online.
        /// </summary>
        bool ISwitchPressureModule.IsLowerPressureModuleExist()
        {
            lock (_lock)
            {
                iResponse<OnOFFLineState> iRes = _DeviceCommInstance.GetPressureModuleOnlineState(PressureModule.OuterPump);
                return iRes.IsCorrect && iRes.Result == OnOFFLineState.On;
            }
        }

        /// <summary>
        /// Lower pressure means the outer pump module and higher pressure means the outer reference
        /// module.
        /// </summary>
        bool ISwitchPressureModule.SwitchToLowerPressureModule()
        {
            lock (_lock)
            {
                iResponse iRes = _DeviceCommInstance.SetCurrentControlModule(PressureModule.OuterPump);
                return iRes.IsCorrect;
            }
        }

        bool ISwitchPressureModule.SwitchToHighPressureModule()
        {
            lock (_lock)
            {
                iResponse iRes = _DeviceCommInstance.SetCurrentControlModule(PressureModule.OuterReference);
                return iRes.IsCorrect;
            }
        }

        bool ISwitchPressureModule.RestorePressureModuleMode()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.SetPressureRangeMode(originRangeMode).IsCorrect;
            }
        }

        #endregion

        #region IDriveSolenoidValve 成员

        /// <summary>
        /// Two fixed ports: ID 2 is the inlet interface and ID 3 the outlet interface in the
        /// methods below.
        /// </summary>
        List<SolenoidValvePort> IDriveSolenoidValve.GetSolenoidValvePorts()
        {
            return new List<SolenoidValvePort>()
            {
                new SolenoidValvePort()
                {
                    Id = 2,
                    Name = "DRV1"
                },
                new SolenoidValvePort()
                {
                    Id = 3,
                    Name = "DRV2"
                }
            };
        }

        /// <summary>
        /// Puts the chosen extended interface into switch mode. Unknown port IDs return false.
        /// </summary>
        bool IDriveSolenoidValve.InitializeSolenoidValve(int portId)
        {
            lock (_lock)
            {
                if (portId == 2) //代表DRV1
                {
                    return _DeviceCommInstance.SetExtendedInterfaceMode(ExtendInterfaceList.INLET, ExtendInterfaceMode.SWITCH).IsCorrect;
                }
                else if (portId == 3)//代表DRV2
                {
                    return _DeviceCommInstance.SetExtendedInterfaceMode(ExtendInterfaceList.OUTLET, ExtendInterfaceMode.SWITCH).IsCorrect;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Drives the interface's remote state to 1 to open the valve; closing sends 0. Unknown
        /// port IDs return false.
        /// </summary>
        bool IDriveSolenoidValve.OpenSolenoidValve(int portId)
        {
            lock (_lock)
            {
                if (portId == 2) //代表DRV1
                {
                    return _DeviceCommInstance.SetExtendedInterfaceRemoteState(ExtendInterfaceList.INLET, 1).IsCorrect;
                }
                else if (portId == 3)//代表DRV2
                {
                    return _DeviceCommInstance.SetExtendedInterfaceRemoteState(ExtendInterfaceList.OUTLET, 1).IsCorrect;
                }
                else
                    return false;
            }
        }

        bool IDriveSolenoidValve.CloseSolenoidValve(int portId)
        {
            lock (_lock)
            {
                if (portId == 2) //代表DRV1
                {
                    return _DeviceCommInstance.SetExtendedInterfaceRemoteState(ExtendInterfaceList.INLET, 0).IsCorrect;
                }
                else if (portId == 3)//代表DRV2
                {
                    return _DeviceCommInstance.SetExtendedInterfaceRemoteState(ExtendInterfaceList.OUTLET, 0).IsCorrect;
                }
                else
                    return false;
            }
        }
        #endregion

        #region IMeasuringCapability 成员

        /// <summary>
        /// Tells the framework to read range information through IPressureGauge.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(IPressureGauge); }
        }

        #endregion

        #region IDigitalBarometer 成员
        /// <summary>
        /// Set by IDigitalBarometer.IsExist. True routes the barometer calls to the outer barometer
        /// module; false routes them to the controller's own gauge. It stays false until IsExist
        /// finds the module.
        /// </summary>
        bool IsInnerATM = false;

        /// <summary>
        /// Prefers an online barometer module. Otherwise, when the controller itself answers
        /// IsExist, the barometer calls fall back to the gauge readings.
        /// </summary>
        bool IDigitalBarometer.IsExist()
        {
            lock (_lock)
            {
                iResponse<OnOFFLineState> iRes = _DeviceCommInstance.GetPressureModuleOnlineState(PressureModule.OuterBarometer);
                if (iRes.IsCorrect && iRes.Result == OnOFFLineState.On)
                {
                    IsInnerATM = true;
                    return true;
                }
                else if (((ISolutionDevice)this).IsExist())
                {
                    IsInnerATM = false;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// With a barometer module, it makes sure PressureAndElectricLive is in the operation list.
        /// An empty list, or one with four entries, is replaced by that single entry; any other
        /// count keeps the old entries and adds it, so two entries become three. With no module, or
        /// with the entry already present, it reports success without a change.
        /// </summary>
        bool IDigitalBarometer.SetScreenDisplay()
        {
            lock (_lock)
            {
                if (IsInnerATM)
                {
                    //压力控制器模式，那么设置为上下压力模式，不在电量测试界面
                    List<OperationInfoType> list = _DeviceCommInstance.GetOperationInfo().Result;
                    if (list!=null && !list.Contains(OperationInfoType.PressureAndElectricLive))
                    {
                        if (list.Count == 0 || list.Count == 4)
                        {
                            var tmp = _DeviceCommInstance.SetOperationInfo(new List<OperationInfoType> { OperationInfoType.PressureAndElectricLive });
                            return tmp.IsCorrect;
                        }
                        else
                        {
                            List<OperationInfoType> tmpList = list.Select(t => t).ToList();
                            tmpList.Add(OperationInfoType.PressureAndElectricLive);
                            var tmp = _DeviceCommInstance.SetOperationInfo(tmpList);
                            return tmp.IsCorrect;
                        }
                    }
                    else
                        return true;
                }
                else
                    return true;
            }

        }

        /// <summary>
        /// The module's serial number when the barometer module is used, otherwise the controller's
        /// own serial number.
        /// </summary>
        string IDigitalBarometer.GetSerialNumber()
        {
            lock (_lock)
            {
                if (IsInnerATM)
                {
                    iResponse<PressureModuleInfo> iRes = _DeviceCommInstance.GetPressureModuleInfo(PressureModule.OuterBarometer);
                    if (iRes.IsCorrect)
                    {
                        return iRes.Result.SerialNumber;
                    }
                    return string.Empty;
                }
                else
                    return ((ISolutionDevice)this).GetDeviceCode();
            }

        }

        /// <summary>
        /// No model is reported for the barometer module; otherwise the controller's device type is
        /// used.
        /// </summary>
        string IDigitalBarometer.GetModel()
        {
            lock (_lock)
            {
                if (IsInnerATM)
                {
                    return string.Empty;
                }
                else
                    return ((ISolutionDevice)this).GetDeviceType();
            }
        }

        /// <summary>
        /// The module path parses the unit as a general Selbera unit. The fallback goes through
        /// SetPressureUnit, which changes the inner gauge unit and clears both range caches.
        /// </summary>
        bool IDigitalBarometer.SetBarometerUnit(string unit)
        {
            lock (_lock)
            {
                if (IsInnerATM)
                {
                    var tmp = _DeviceCommInstance.SetPressureModuleUnit(PressureModule.OuterBarometer, Selbera.Domain.Unit.Parse(unit));
                    return tmp.IsCorrect;
                }
                else
                    return ((IPressureGauge)this).SetPressureUnit(unit);
            }
        }

        /// <summary>
        /// Reads the barometer module's own measurement, or falls back to the gauge output
        /// pressure; a failed module read gives Pressure.Empty.
        /// </summary>
        Pressure IDigitalBarometer.GetBarometerPressure()
        {
            lock (_lock)
            {
                if (IsInnerATM)
                {
                    iResponse<Selbera.Domain.Mechanics.Pressure> iRes = _DeviceCommInstance.GetPressureModuleMeasure(PressureModule.OuterBarometer);
                    if (iRes.IsCorrect)
                    {
                        return iRes.Result.ToACal();
                    }
                    return Pressure.Empty;
                }
                else
                    return ((IPressureGauge)this).GetPressure();
            }
        }

        /// <summary>
        /// Uses the first range the barometer module reports, or the current control range in
        /// fallback mode.
        /// </summary>
        PressureRange IDigitalBarometer.GetBarometerRange()
        {
            lock (_lock)
            {
                if (IsInnerATM)
                {
                    iResponse<PressureModuleInfo> iRes = _DeviceCommInstance.GetPressureModuleInfo(PressureModule.OuterBarometer);
                    if (iRes.IsCorrect && iRes.Result != null && iRes.Result.Range != null && iRes.Result.Range.Count > 0)
                    {
                        return iRes.Result.Range[0].Range.ToACal();
                    }
                    return PressureRange.Empty;
                }
                else
                    return ((IPressureGauge)this).GetPressureRange();
            }
        }
        #endregion
        #region IMutiZero
        /// <summary>
        /// False tells callers that the electrical zero opened by OpenZero need not be cancelled
        /// with CloseZero.
        /// </summary>
        bool IMultiZero.IsNeedCloseZero
        {
            get { return false; }
        }
        /// <summary>
        /// Zeroes the electrical measurement; CloseZero sends the cancel command.
        /// </summary>
        bool IMultiZero.OpenZero()
        {
            lock (_lock)
            {
                var tmp = _DeviceCommInstance.SetElectricMeasureZero();
                return tmp.IsCorrect;
            }
        }

        bool IMultiZero.CloseZero()
        {
            lock (_lock)
            {
                var tmp = _DeviceCommInstance.SetElectricMeasureCancelZero();
                return tmp.IsCorrect;
            }
        }
        #endregion
        #region IExternalMultimeter 成员

        /// <summary>
        /// Switching on selects the 22 mA function with the 24 V loop supply. Switching off returns
        /// to the plain 22 mA function if the recorded gear is a current gear, and to 10 V
        /// otherwise. The present gear is not changed here.
        /// </summary>
        public bool Open24V(bool open)
        {
            lock (_lock)
            {
                if (open)
                    return _DeviceCommInstance.SetElectricMeasureFunction(MeasureType._22mA_24V).IsCorrect; //这个接口要求将万用表设置为功能时调用
                else if (_PresentMeasuringGear is CurrentMeasuringGear)
                    return _DeviceCommInstance.SetElectricMeasureFunction(MeasureType._22mA).IsCorrect;
                else
                    return _DeviceCommInstance.SetElectricMeasureFunction(MeasureType._10V).IsCorrect;
            }
        }

        /// <summary>
        /// The external electrical module counts as present only when its online state reads On.
        /// </summary>
        bool IExternalMultimeter.IsExternalMultimeterExist()
        {
            lock (_lock)
            {
                iResponse<OnOFFLineState> iRes = _DeviceCommInstance.GetElectricModuleOnlineState();
                return iRes.IsCorrect && iRes.Result == OnOFFLineState.On;
            }
        }

        /// <summary>
        /// Returns an empty string when the serial number can't be read; the type getter below does
        /// the same.
        /// </summary>
        string IExternalMultimeter.GetExternalMultimeterSerialNumber()
        {
            lock (_lock)
            {
                iResponse<string> iRes = _DeviceCommInstance.GetElectricModuleSerialNumber();
                if (iRes.IsCorrect)
                {
                    return iRes.Result;
                }
                return string.Empty;
            }
        }

        string IExternalMultimeter.GetExternalMultimeterType()
        {
            lock (_lock)
            {
                iResponse<string> iRes = _DeviceCommInstance.GetElectricModuleMode();
                if (iRes.IsCorrect)
                {
                    return iRes.Result;
                }
                return string.Empty;
            }
        }

        #endregion

        #region IMutiMeterWithLoopPower 成员
        /// <summary>
        /// Same gear handling as IMultimeter.SetMeasureGear, except that a current gear with
        /// openLoop selects the 22 mA function with the 24 V loop supply. The present gear changes
        /// only when the device accepts the function.
        /// </summary>
        bool IMultimeterWithLoopPower.SetMeasureGear(MeasuringGearBase gear, bool openLoop)
        {
            lock (_lock)
            {
                bool flag = false;
                if (gear is SwitchMeasuringGear)
                    return true;
                if (gear is ResistanceMeasuringGear)
                    return false; //切换失败

                if (gear is VoltageMeasuringGear)
                {
                    if (gear == VoltageMeasuringGear.U1V)
                        flag = _DeviceCommInstance.SetElectricMeasureFunction(MeasureType._1V).IsCorrect;
                    else if (gear == VoltageMeasuringGear.U10V)
                        flag = _DeviceCommInstance.SetElectricMeasureFunction(MeasureType._10V).IsCorrect;
                    else if (gear == VoltageMeasuringGear.U100mV)
                        flag = _DeviceCommInstance.SetElectricMeasureFunction(MeasureType._100mV).IsCorrect;
                    else
                        flag = _DeviceCommInstance.SetElectricMeasureFunction(MeasureType._10V).IsCorrect;
                }
                
                if (gear is CurrentMeasuringGear)
                {
                    if (openLoop)
                    {
                        flag = _DeviceCommInstance.SetElectricMeasureFunction(MeasureType._22mA_24V).IsCorrect;
                    }
                    else
                    {
                        flag = _DeviceCommInstance.SetElectricMeasureFunction(MeasureType._22mA).IsCorrect;
                    }
                }

                if (flag) _PresentMeasuringGear = gear;

                return flag;

            }
        }
        /// <summary>
        /// Loop power counts as on only when the device reports the 22 mA function with 24 V; any
        /// other function, or a failed read, gives false.
        /// </summary>
        bool IMultimeterWithLoopPower.GetLoopPowerState()
        {
            lock (_lock)
            {
                iResponse<MeasureType> ires = _DeviceCommInstance.GetElectricMeasureFunction();
                if (ires.IsCorrect && ires.Result==MeasureType._22mA_24V)
                {
                    return true;
                }
                return false;
            }
           
        }

        #endregion
    }
}
