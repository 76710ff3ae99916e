/*
 * Drives a digital multimeter through a `Selbera.Comm.Devices.Agilent3458A` communication object
 * and exposes it through the platform's multimeter, device, integration-time and acquisition-rate
 * interfaces. A caller first builds `CommSettings` with `InitializeCommunication`, then calls
 * `Open` to create the communication object; every measurement, identification and zero command
 * goes through that object and assumes `Open` has run. `SetMeasureGear` picks a measuring function
 * and an accuracy level from the requested gear and records the gear, and `GetMeasurementValue`
 * later dispatches on that recorded gear's type. All device traffic from API calls and from the
 * optional background polling thread is serialized on one shared lock.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.MeasureValue;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Agilent3458A;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Domain;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using System.Threading;
using System.Collections.ObjectModel;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.Multimeters;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.ModuleBase;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using SwitchValue = Cal2.MetrologyBase.Electricity.SwitchValue;

namespace Cal2.Device.Agilent3458A
{
    /// <summary>
    /// Multimeter device class; the attribute's argument is passed as given, and most interface
    /// members are explicit implementations reached through casts such as `(this as IMultimeter)`.
    /// </summary>
    [ConfigurableDevice("6000")]
    public class Agilent3458A : MultimeterBase, IMultimeter, ISolutionDevice, IDevice, IDisposable, ISetNPLC, IDataAcquisitionRate, ISharingDevice, IMultimeterAccuracyInfo, IMeasuringCapability
    {
        #region Private Fields
        /// <summary>
        /// Created by `Open` and replaced on each reopen; it stays null until then, so members that
        /// dereference it need a prior `Open`.
        /// </summary>
        private Selbera.Comm.Devices.Agilent3458A _DeviceCommInstance = null;
        /// <summary>
        /// Points at this instance so explicit `ISolutionDevice` and `IDevice` members, such as
        /// `CommSettings` and `Enabled`, can be reached without casting each time.
        /// </summary>
        ISolutionDevice ISolutionDeviceInterface;
        private CommSettings _CommSettings;
        /// <summary>
        /// Replaced in the constructor by the saved serial settings for this device, and again by
        /// `InitializeCommunication` when the configuration supplies its own serial settings.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// Only `ClearSwitchStatus` creates or clears this; `GetSwitchValue` never returns it.
        /// </summary>
        SwitchValue _SwitchValue;
        /// <summary>
        /// Set by `RegisterAsyncReceivedHandler` and cleared by `UnRegisiterAsyncReceivedHandler`;
        /// while it is true, `StartPostbackData` and `StopDataRecieve` return without doing
        /// anything.
        /// </summary>
        private bool _IsASyncReceived = false;                 // 是否异步调用
        private bool _IsHandlingAsyncMessage = false;          // 是否正在处理异步消息
        /// <summary>
        /// Acts as the whitelist in the `ChangeToMeasure_*` methods: a gear absent from it keeps
        /// that method's default accuracy level instead of a gear-specific one.
        /// </summary>
        List<MeasuringGearBase> _SupportMeasureingGearList;    // 所有可用档位（证书相等）
        /// <summary>
        /// Starts as voltage auto range; `GetMeasurementValue` reads its runtime type to choose
        /// which reading to request.
        /// </summary>
        private MeasuringGearBase _PresentMeasuringGear = VoltageMeasuringGear.AutoRange;
        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("Agilent3458A"); // 设备信息
        List<ISolutionDevice> _ISubDevices;
        ISolutionDevice _HostDevice;
        /// <summary>
        /// Shared by every device-touching member and the polling thread; C# `lock` is re-entrant,
        /// so `GetMeasurementValue` can call the `GetMeasureValue_*` methods, which lock it again,
        /// without deadlocking.
        /// </summary>
        object _lock=new object();
        DeviceDataReceivedHandler _OnInstrumentComm;
        /// <summary>
        /// Null whenever no polling thread is running; `StartPostbackData` creates one only while
        /// this is null, and `StopDataRecieve` resets it.
        /// </summary>
        Thread SyncDataUploadThread;// 同步数据上传监听线程
        /// <summary>
        /// Read on every loop pass of the polling thread, so a change through `SyncReceiveInterval`
        /// applies from the next sleep onward.
        /// </summary>
        int _SyncReceiveInterval = 300;  // 上传数据间隔时间，默认300ms
        private ObservableCollection<CommunicationMode> _commModes
            = new ObservableCollection<CommunicationMode>() { 
                CommunicationMode.SerialPort, 
                CommunicationMode.Network,
                CommunicationMode.GPIB
            };
        private string MemoryStr = string.Empty;
        /// <summary>
        /// `SetNPLC` accepts values only within this inclusive range of 0.1 to 100;
        /// `SetPresentRate` maps its rates onto 0.1, 1 and 100, all of which pass the check.
        /// </summary>
        private double _MinNPLC = 0.1;
        private double _MaxNPLC = 100;
        private double _PresentNPLC = 1;
        private List<DataAcquisitionRate> _MyRates = new List<DataAcquisitionRate>() {
                DataAcquisitionRate.Fast,
                DataAcquisitionRate.Medium,
                DataAcquisitionRate.Slow,
            };
        private DataAcquisitionRate _PresentRate = DataAcquisitionRate.Medium;
        #endregion

        /// <summary>
        /// Loads the saved serial settings under the device ID and builds the list of supported
        /// gears: voltage, resistance, current and frequency, each with an auto range first.
        /// </summary>
        public Agilent3458A()
        {
            ISolutionDeviceInterface = this;
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("Agilent3458A");
            _SupportMeasureingGearList = new List<MeasuringGearBase> { 
                VoltageMeasuringGear.AutoRange,
                VoltageMeasuringGear.U100mV,
                VoltageMeasuringGear.U1V,
                VoltageMeasuringGear.U10V,
                VoltageMeasuringGear.U100V,
                VoltageMeasuringGear.U1000V,
                ResistanceMeasuringGear.AutoRange,
                ResistanceMeasuringGear.R100ohm,
                ResistanceMeasuringGear.R1Kohm,
                ResistanceMeasuringGear.R10Kohm,
                ResistanceMeasuringGear.R100Kohm,
                CurrentMeasuringGear.AutoRange,
                CurrentMeasuringGear.I10mA,
                CurrentMeasuringGear.I100mA,
                CurrentMeasuringGear.I1A,
                CurrentMeasuringGear.I3A,
                FrequencyMeasuringGear.AutoRange,
            };
        }
        #region IMultimeter members
        List<MeasuringGearBase> IMultimeter.SupportMeasureingGearList
        {
            get { return _SupportMeasureingGearList; }
        }

        MeasuringGearBase IMultimeter.PresentMeasuringGear
        {
            get { return _PresentMeasuringGear; }
        }

        /// <summary>
        /// Dispatches on the runtime type of the present gear; a gear of none of the four tested
        /// types, or a null gear, yields `PhysicalQuantity.Empty` without contacting the device.
        /// </summary>
        PhysicalQuantity IMultimeter.GetMeasurementValue()
        {
            lock (_lock)
            {
                if (_PresentMeasuringGear is CurrentMeasuringGear)
                    return GetMeasureValue_A();
                else if (_PresentMeasuringGear is ResistanceMeasuringGear)
                    return GetMeasureValue_OHM();
                else if (_PresentMeasuringGear is VoltageMeasuringGear)
                    return GetMeasureValue_V();
                else if (_PresentMeasuringGear is FrequencyMeasuringGear)
                    return GetMeasureValue_Frequency();
                return PhysicalQuantity.Empty;
            }
        }

        /// <summary>
        /// Defaults resistance wiring to four-wire; the wire type only affects resistance gears.
        /// </summary>
        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear)
        {
            return (this as IMultimeter).SetMeasureGear(gear, RTDWireType.Wire4);
        }

        /// <summary>
        /// Returns false without any device call for a gear whose type matches none of the four
        /// branches, and otherwise returns whether the matching `ChangeToMeasure_*` call succeeded.
        /// </summary>
        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear, RTDWireType wire)
        {
            bool changed = false;
            if (gear is CurrentMeasuringGear)
                changed = ChangeToMeasure_A(gear);
            else if (gear is VoltageMeasuringGear)
                changed = ChangeToMeasure_V(gear);
            else if (gear is ResistanceMeasuringGear)
                changed = ChangeToMeasure_OHM(gear, wire);
            else if (gear is FrequencyMeasuringGear)
                changed = ChangeToMeasure_Frequency(gear);
            return changed;
        }

        /// <summary>
        /// Switch readings are not supported, so callers always get null here.
        /// </summary>
        SwitchValue IMultimeter.GetSwitchValue()
        {
            lock (_lock)
            {
                // Not Support to Read Switch Value
                return null;
            }
        }

        /// <summary>
        /// Creates the switch value on first use and clears its status on later calls; it always
        /// reports success.
        /// </summary>
        bool IMultimeter.ClearSwitchStatus()
        {
            lock (_lock)
            {
                if (_SwitchValue == null)
                    _SwitchValue = new SwitchValue();
                else
                    _SwitchValue.ClearStatus();
                return true;
            }
        }
        #endregion

        #region ISolutionDevice Members
        string ISolutionDevice.DeviceID
        {
            get { return "Agilent3458A"; }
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
        /// Holds triggering and waits 500 ms before the presence query, the same prelude used by
        /// the identification and zero commands below.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                _DeviceCommInstance.TrigHold();
                Thread.Sleep(500);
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

        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get { return new DeviceErrorMessageCollection(1); }
        }

        /// <summary>
        /// Sends the same type query as `GetDeviceType` and `GetDeviceVersion`, so all three return
        /// the same text, or an empty string when the response is not marked correct.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                _DeviceCommInstance.TrigHold();
                Thread.Sleep(500);
                iResponse<string> response = _DeviceCommInstance.GetDevType();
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
                _DeviceCommInstance.TrigHold();
                Thread.Sleep(500);
                iResponse<string> response = _DeviceCommInstance.GetDevType();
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
                _DeviceCommInstance.TrigHold();
                Thread.Sleep(500);
                iResponse<string> response = _DeviceCommInstance.GetDevType();
                if (response.IsCorrect)
                {
                    return response.Result;
                }
                return string.Empty;
            }
        }


        /// <summary>
        /// Applies the requested acquisition rate unless it is `Unknown`, which leaves the current
        /// rate and integration setting unchanged. It then sets the present gear to the
        /// `PluseMeasuringGear` auto range, which none of the type tests in `GetMeasurementValue`
        /// match, so readings come back empty until a gear is set. No device command is sent here.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            if (argument.MultimeterRate != DataAcquisitionRate.Unknown)
            {
                (this as IDataAcquisitionRate).SetPresentRate(argument.MultimeterRate);
            }
            _PresentMeasuringGear = PluseMeasuringGear.AutoRange;

            return true;
        }

        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                // The device don't support this function.
                return true;
            }
        }

        bool ISolutionDevice.LostTrouble()
        {
            // Not implement this version
            return true;
        }

        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                return true;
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
        /// Starts at most one background polling thread: a second call while one exists does
        /// nothing, and nothing starts while async receiving is registered.
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {
                // Device do not support Result Async Sender
                if ((this as IDevice).IsASyncReceived) return;

                if (SyncDataUploadThread == null)
                {
                    // Each pass sleeps for the interval, takes a reading under the lock through
                    // `GetMeasurementValue`, and raises `OnInstrumentComm` with that single value;
                    // an empty reading is still sent. The loop never exits on its own.
                    SyncDataUploadThread = new Thread(() =>
                    {
                        while (true)
                        {
                            Thread.Sleep(_SyncReceiveInterval);
                            PhysicalQuantity response = (this as IMultimeter).GetMeasurementValue();
                            if (_OnInstrumentComm != null)
                                _OnInstrumentComm(this, new List<MeasureValueBase> { response });
                        }
                    });
                    // Marking the thread as background keeps it from holding the process open on
                    // exit.
                    SyncDataUploadThread.IsBackground = true;
                    SyncDataUploadThread.Start();
                }
            }
        }

        /// <summary>
        /// Aborts the polling thread and clears the reference so a later `StartPostbackData` can
        /// create a fresh one; it does nothing while async receiving is registered.
        /// </summary>
        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {
                // Device do not support Result Async Sender
                if ((this as IDevice).IsASyncReceived) return;

                if (SyncDataUploadThread != null)
                {
                    SyncDataUploadThread.Abort();
                    SyncDataUploadThread = null;
                }
            }
        }

        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// Only the branch matching the configured mode replaces `CommSettings`; any other mode, or
        /// a GPIB configuration with an empty address, leaves the previous settings in place.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                // The port comes from the configuration, while baud rate, data bits, stop bits and
                // parity come from the stored serial settings, possibly just replaced above.
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort,
                    _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // `IPAddress.Parse` and `int.Parse` throw `FormatException` when the address or
                // port text cannot be parsed, and that exception reaches the caller.
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 10000);
            }
            else if (config.CommunicationMode == CommunicationMode.GPIB)
            {
                // GPIB interface may not be activated
                if (!string.IsNullOrEmpty(config.GPIBAddress))
                {
                    ISolutionDeviceInterface.CommSettings = new GPIBCommSettings(config.GPIBAddress);
                }
            }
        }

        /// <summary>
        /// Returns false only in one case: the requirements ask for `IMultimeter`, the unit type is
        /// `P_TRANSMITTER`, a sub-type is given, and its ID is neither of the two listed values.
        /// Every other argument combination is accepted.
        /// </summary>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            if (args.ContainInterface(new Type[] { typeof(IMultimeter) }))
            {
                if (args.UUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER
                    && args.SubUUTType != null)
                {
                    if (args.SubUUTType.UUTTypeID == 10030010
                        || args.SubUUTType.UUTTypeID == 10030020)
                    {
                        return true;
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only `IMultimeter` is claimed; every other interface type returns false.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(IMultimeter)) return true;
            return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion

        #region IDevice Members
        /// <summary>
        /// A fixed placeholder, since `SupportDeviceAddress` is false and `SetDeviceAddress`
        /// ignores its input.
        /// </summary>
        int IDevice.DeviceAddress
        {
            get
            {
                // This is A default value.
                return 255;
            }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            // A dummy Function.
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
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
        /// Reads the live connection state from the communication object, so it needs a prior
        /// `Open`.
        /// </summary>
        bool IDevice.Online
        {
            get
            {
                return _DeviceCommInstance.Connected;
            }
        }

        bool IDevice.Enabled
        {
            get { return _DeviceCommInstance.Enabled; }
            set { _DeviceCommInstance.Enabled = value; }
        }

        /// <summary>
        /// Requires `CommSettings` first and throws `MissingCommSettingException` otherwise. Any
        /// connected instance is closed before a new one is built from the current settings with
        /// two retries. Failures inside the try are logged and reported as false, and in that case
        /// the new instance, if one was created, remains assigned.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();
                _DeviceCommInstance = new Selbera.Comm.Devices.Agilent3458A(ISolutionDeviceInterface.CommSettings);
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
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

        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        /// <summary>
        /// Subscribes to the raw data-received event of the underlying communication instance and
        /// sets the flag that disables the polling thread start and stop.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived
                += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        /// <summary>
        /// Returns early when the device is disabled, async receiving is off, or a message is
        /// already being handled. Otherwise it raises the handling flag for the body and always
        /// lowers it again in `finally`.
        /// </summary>
        private void CommInstance_DataReceived()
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

        /// <summary>
        /// Removing a newly built delegate for the same method detaches the earlier subscription,
        /// because delegate removal matches by target and method.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived
                -= new DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived = false;
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Stops the polling thread first so it cannot use the communication instance while that
        /// instance is being disposed.
        /// </summary>
        void IDisposable.Dispose()
        {
            (this as ISolutionDevice).StopDataRecieve();
            _DeviceCommInstance.CommInstance.Dispose();
        }
        #endregion

        #region ISetNPLC Members

        double ISetNPLC.MinNPLC
        {
            get { return _MinNPLC; }
        }

        double ISetNPLC.MaxNPLC
        {
            get { return _MaxNPLC; }
        }

        double ISetNPLC.PresentNPLC
        {
            get { return _PresentNPLC; }
        }

        /// <summary>
        /// Rejects values outside 0.1 to 100 inclusive and leaves the present value unchanged; for
        /// example, 0.05 returns false and 100 returns true. An accepted value is only stored in
        /// the present-value field.
        /// </summary>
        bool ISetNPLC.SetNPLC(double nplc)
        {
            if (nplc > _MaxNPLC || nplc < _MinNPLC)
                return false;
            _PresentNPLC = nplc;
            return true;
        }
        #endregion

        #region IDataAcquisitionRate Members

        List<DataAcquisitionRate> IDataAcquisitionRate.ConfigurableRates
        {
            get { return _MyRates; }
        }

        DataAcquisitionRate IDataAcquisitionRate.PresentDataAcquisitionRate
        {
            get { return _PresentRate; }
        }

        /// <summary>
        /// Stores the rate before mapping it to integration cycles: `Fast` gives 0.1, `Medium`
        /// gives 1, and every other value, including `Slow` and `Unknown`, gives 100.
        /// </summary>
        void IDataAcquisitionRate.SetPresentRate(DataAcquisitionRate rate)
        {
            _PresentRate = rate;
            if (rate == DataAcquisitionRate.Fast)
            {
                (this as ISetNPLC).SetNPLC(0.1);
            }
            else if (rate == DataAcquisitionRate.Medium)
            {
                (this as ISetNPLC).SetNPLC(1);
            }
            else
            {
                (this as ISetNPLC).SetNPLC(100);
            }
        }
        #endregion

        /// <summary>
        /// Gives an extra 2000 ms integration wait only for the slow rate and 0 ms for every other
        /// rate.
        /// </summary>
        int IDataAcquisitionRate.GetIntegrationTimeMilliseconds()
        {
            if (_PresentRate == DataAcquisitionRate.Slow)
            {
                return 2000;
            }
            return 0;
        }

        /// <summary>
        /// Maps the wiring count stored in the device info: 2 gives two-wire, 4 gives four-wire,
        /// and any other count falls back to two-wire.
        /// </summary>
        private OhmWires GetOhmMeasureWires()
        {
            switch (ISolutionDeviceInterface.DeviceInfo.OhmMeasureWires)
            {
                case 2: return OhmWires.TwoWires;
                case 4: return OhmWires.FourWire;
            }
            return OhmWires.TwoWires;
        }

        #region 电压测量模块
        /// <summary>
        /// 切换到电压测量并选择档位。
        /// </summary>
        /// <param name="gear"></param>
        /// <returns></returns>
        protected override bool ChangeToMeasure_V(MeasuringGearBase gear)
        {
            // A null gear, or one not in the supported list, keeps the five-and-a-half-digit
            // default; voltage auto range also maps to that default because it has no branch of
            // its own. The gear is still recorded as present when the command succeeds, even if it
            // was null or unlisted.
            lock (_lock)
            {
                VoltageAccuracy v = VoltageAccuracy.VoltageFiveAndHalfBitsAccuracy;
                if (gear != null)
                {
                    if (this._SupportMeasureingGearList != null
                        && this._SupportMeasureingGearList.Count > 0
                        && this._SupportMeasureingGearList.Contains(gear))
                    {
                        if (gear == VoltageMeasuringGear.U100mV)
                            v = VoltageAccuracy.VoltageFiveAndHalfBitsAccuracy;
                        else if (gear == VoltageMeasuringGear.U1V)
                            v = VoltageAccuracy.VoltageSixAndHalfBitsAccuracy;
                        else if (gear == VoltageMeasuringGear.U10V)
                            v = VoltageAccuracy.VoltageSevenAndHalfBitsAccuracy;
                        else if (gear == VoltageMeasuringGear.U100V)
                            v = VoltageAccuracy.VoltageEightAndHalfBitsAccuracy;
                        else if (gear == VoltageMeasuringGear.U1000V)
                            v = VoltageAccuracy.VoltageNineAndHalfBitsAccuracy;
                    }
                }
                iResponse response = null;
                // Only the accuracy level is sent; the range follows from the chosen level, for
                // example U10V leads to the seven-and-a-half-digit setting.
                response = _DeviceCommInstance.ChangeToMeasure_Voltage(v);
                if (response.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }


        /// <summary>
        /// 测量电压数据。
        /// </summary>
        /// <returns></returns>
        protected override PhysicalQuantity GetMeasureValue_V()
        {
            lock (_lock)
            {
                // Requests the voltage reading and rebuilds it as a platform quantity from its
                // numeric value and the unit's string form; an empty response becomes
                // `PhysicalQuantity.Empty`.
                IPhysicalQuantity response = _DeviceCommInstance.GetMeasureValue_mV();
                if (!response.IsEmpty())
                {
                    double value = response.Value;
                    Selbera.Domain.Unit unit = response.Unit;
                    return PhysicalQuantity.CreateRightInstance(value, unit.ToString());
                }
                return PhysicalQuantity.Empty;
            }
        }
        #endregion

        #region 电阻测量模块
        /// <summary>
        /// 切换到电阻测量并选择档位。
        /// </summary>
        /// <param name="gear"></param>
        /// <returns></returns>
        protected override bool ChangeToMeasure_OHM(MeasuringGearBase gear, RTDWireType wireType)
        {
            // Defaults to eight-digit accuracy and four-wire wiring; when the gear is null, both
            // defaults go to the device unchanged and the wire type argument is ignored.
            lock (_lock)
            {
                ResistanceAccuracy v = ResistanceAccuracy.ResistanceEightBitsAccuracy;
                OhmWires ohmymeterwires = OhmWires.FourWire;
                iResponse response;
                if (gear != null)
                {
                    if (this._SupportMeasureingGearList != null
                        && this._SupportMeasureingGearList.Count > 0
                        && this._SupportMeasureingGearList.Contains(gear))
                    {
                        if (gear == ResistanceMeasuringGear.AutoRange)
                            v = ResistanceAccuracy.ResistanceEightBitsAccuracy;
                        else if (gear == ResistanceMeasuringGear.R100ohm)
                            v = ResistanceAccuracy.ResistanceSevenBitsAccuracy;
                        else if (gear == ResistanceMeasuringGear.R1Kohm)
                            v = ResistanceAccuracy.ResistanceSixAndHalfBitsAccuracy;
                        else if (gear == ResistanceMeasuringGear.R10Kohm)
                            v = ResistanceAccuracy.ResistanceSixBitsAccuracy;
                        else if (gear == ResistanceMeasuringGear.R100Kohm)
                            v = ResistanceAccuracy.ResistanceFiveAndHalfBitsAccuracy;
                    }
                    // `Wire2To4` is treated as four-wire. Wire types other than the ones listed
                    // fall back to the wiring count stored in the device info.
                    if (wireType == RTDWireType.Wire2)
                        ohmymeterwires = OhmWires.TwoWires;
                    else if(wireType == RTDWireType.Wire3)
                        ohmymeterwires = OhmWires.ThreeWires;
                    else if(wireType == RTDWireType.Wire4 || wireType == RTDWireType.Wire2To4)
                        ohmymeterwires = OhmWires.FourWire;
                    else
                        ohmymeterwires = GetOhmMeasureWires();
                }

                response = null;
                // Only two-wire uses the two-line command; every other wiring, three-wire
                // included, is sent as the four-line command.
                if (ohmymeterwires == OhmWires.TwoWires)
                {
                    response = _DeviceCommInstance.ChangeToMeasure_ResistanceTwoLines(v);
                }
                else
                {
                    response = _DeviceCommInstance.ChangeToMeasure_ResistanceFourLines(v);
                }

                if (response.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 测试电阻值。
        /// </summary>
        /// <returns></returns>
        protected override PhysicalQuantity GetMeasureValue_OHM()
        {
            lock (_lock)
            {
                // Same conversion as the voltage reading: value and unit text are copied into a
                // new quantity, or `Empty` is returned when the device gives nothing.
                IPhysicalQuantity response = _DeviceCommInstance.GetMeasureValue_OHM();
                if (!response.IsEmpty())
                {
                    double value = response.Value;
                    Selbera.Domain.Unit unit = response.Unit;
                    return PhysicalQuantity.CreateRightInstance(value, unit.ToString());
                }
                return PhysicalQuantity.Empty;
            }
        }
        #endregion

        #region 电流测量模块
        /// <summary>
        /// 切换到电流测量并选择档位。
        /// </summary>
        /// <param name="gear"></param>
        /// <returns></returns>
        protected override bool ChangeToMeasure_A(MeasuringGearBase gear)
        {
            // A null or unlisted gear, as well as auto range and the 3 A gear, all send the
            // six-digit current setting. The smaller ranges map to four-and-a-half, five, and
            // five-and-a-half digits in turn.
            lock (_lock)
            {
                CurrentAccuracy a = CurrentAccuracy.CurrentSixBitsAccuracy;
                if (gear != null)
                {
                    if (this._SupportMeasureingGearList != null
                        && this._SupportMeasureingGearList.Count > 0
                        && this._SupportMeasureingGearList.Contains(gear))
                    {
                        if (gear == CurrentMeasuringGear.AutoRange)
                            a = CurrentAccuracy.CurrentSixBitsAccuracy;
                        else if (gear == CurrentMeasuringGear.I10mA)
                            a = CurrentAccuracy.CurrentFourAndHalfBitsAccuracy;
                        else if (gear == CurrentMeasuringGear.I100mA)
                            a = CurrentAccuracy.CurrentFiveBitsAccuracy;
                        else if (gear == CurrentMeasuringGear.I1A)
                            a = CurrentAccuracy.CurrentFiveAndHalfBitsAccuracy;
                        else if (gear == CurrentMeasuringGear.I3A)
                            a = CurrentAccuracy.CurrentSixBitsAccuracy;
                    }
                }
                // As with voltage and resistance, the gear is recorded as present only when the
                // device confirms the command.
                iResponse response = _DeviceCommInstance.ChangeToMeasure_Current(a); 
                if (response.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 测量电流数据。
        /// </summary>
        /// <returns></returns>
        protected override PhysicalQuantity GetMeasureValue_A()
        {
            lock (_lock)
            {
                // Converts the current reading into a platform quantity with the unit text taken
                // from the response, or returns `Empty`.
                IPhysicalQuantity response = _DeviceCommInstance.GetMeasureValue_mA();
                if (!response.IsEmpty())
                {
                    double value = response.Value;
                    Selbera.Domain.Unit unit = response.Unit;
                    return PhysicalQuantity.CreateRightInstance(value, unit.ToString());
                }
                return PhysicalQuantity.Empty;
            }
        }
        #endregion

        #region 频率测量模块
        /// <summary>
        /// 切换到频率测量模式。
        /// </summary>
        /// <param name="gear"></param>
        /// <returns></returns>
        protected override bool ChangeToMeasure_Frequency(MeasuringGearBase gear)
        {
            // Any `FrequencyMeasuringGear` selects the same frequency mode, since no range or
            // accuracy is sent; other gear types return false without a device call.
            lock (_lock)
            {
                iResponse response = new iResponse<Boolean>();
                if (gear is FrequencyMeasuringGear)
                    response = _DeviceCommInstance.ChangeToMeasure_Hz();
                else
                    return false;
                if (response.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 测量频率。
        /// </summary>
        /// <returns></returns>
        protected override PhysicalQuantity GetMeasureValue_Frequency()
        {
            lock (_lock)
            {
                // Converts the frequency reading into a platform quantity with the response's unit
                // text, or returns `Empty` when the device returns nothing.
                IPhysicalQuantity response = _DeviceCommInstance.GetMeasureValue_Hz();
                if (!response.IsEmpty())
                {
                    double value = response.Value;
                    Selbera.Domain.Unit unit = response.Unit;
                    return PhysicalQuantity.CreateRightInstance(value, unit.ToString());
                }
                return PhysicalQuantity.Empty;
            }
        }
        #endregion

        /// <summary>
        /// Always true, so callers treat this meter as needing its zero function closed after use
        /// with `CloseZero`.
        /// </summary>
        public bool IsNeedCloseZero
        {
            get { return true; }
        }

        /// <summary>
        /// Holds triggering and waits 500 ms, then reports whether the device confirmed the zero-on
        /// command.
        /// </summary>
        public bool OpenZero()
        {
            lock (_lock)
            {
                _DeviceCommInstance.TrigHold();
                Thread.Sleep(500);
                return _DeviceCommInstance.OpenZero().IsCorrect;
            }
        }

        /// <summary>
        /// Same hold-and-wait prelude as `OpenZero`, then sends the zero-off command and returns
        /// the device's confirmation.
        /// </summary>
        public bool CloseZero()
        {
            lock (_lock)
            {
                _DeviceCommInstance.TrigHold();
                Thread.Sleep(500);
                return _DeviceCommInstance.CloseZero().IsCorrect;
            }
        }


        /// <summary>
        /// Returns three lines, for voltage, resistance and current, in the same order as
        /// `GetAccuracyInfo`, so line n of one pairs with line n of the other; the last line has no
        /// trailing newline.
        /// </summary>
        string IMultimeterAccuracyInfo.GetRangeInfo()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("(-100~100)mV");
            sb.AppendLine("(-1~1)kΩ");
            sb.Append("(-100~100)mA");
            return sb.ToString();
        }

        /// <summary>
        /// Each line gives the accuracy for the matching line of `GetRangeInfo`; for example, the
        /// first line belongs to the millivolt range.
        /// </summary>
        string IMultimeterAccuracyInfo.GetAccuracyInfo()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("9ppm+3ppm");
            sb.AppendLine("10ppm+0.5ppm");
            sb.Append("35ppm+5ppm");
            return sb.ToString();
        }

        /// <summary>
        /// Tells the display layer to present the range and accuracy text under the multimeter
        /// interface.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get
            {
                return typeof(IMultimeter);
            }
        }
    }
}
