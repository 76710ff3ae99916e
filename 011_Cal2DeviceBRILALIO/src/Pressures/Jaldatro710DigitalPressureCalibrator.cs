/*
 * Adapts a Selbera Jaldatro710 communication driver to Cal2's pressure-gauge, multimeter,
 * solution-device and IDevice interfaces, turning the driver's results into Cal2 Pressure,
 * Voltage, Current and SwitchValue objects. InitializeCommunication builds serial or socket
 * CommSettings. IDevice.Open then creates the driver from those settings, and every later call
 * goes through that driver. The driver field, the present measuring gear and the _lock object are
 * shared by all measuring calls, and each exchange with the device runs inside that lock.
 * Communication must be set up and Open must succeed before any member that touches the driver is
 * used, because the driver field stays null until then.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Net.Sockets;
using Cal2.Device.Base;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Base;
using Cal2.DomainModel.Temperatures;
using Cal2.Exceptions;

using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Selbera.Domain;
using Selbera.Comm;
using Selbera.Comm.Core;
using Selbera.Comm.Common;
using Selbera.Comm.Devices.Cspmk;
using Selbera.Comm.Devices;

using Cal2.Device.Interfaces.Electrics;
using Cal2.Wpf.ModuleBase;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;

namespace Cal2.Device.BRILALIO.Pressures
{
    /// <summary>
    /// Almost all members are explicit interface implementations, so callers reach them through an
    /// interface reference, and the class reaches its own members through ISolutionDeviceInterface.
    /// </summary>
    [ConfigurableDevice("5000")]
    public class Jaldatro710DigitalPressureCalibrator : MultimeterBase, IPressureGauge ,ISolutionDevice, IDevice, IDisposable,IMultimeter, IMeasuringCapability
    {
        /// <summary>
        /// Holds this same instance typed as ISolutionDevice, so the class can read and write its
        /// explicitly implemented CommSettings, Enabled, IsASyncReceived and DeviceCommInstance
        /// members.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;
        /// <summary>
        /// Created by the first ClearSwitchStatus call and cleared in place by later ones.
        /// </summary>
        private SwitchValue _SwitchValue;
        /// <summary>
        /// Null until IDevice.Open runs; each Open replaces it with a new driver built from the
        /// current CommSettings.
        /// </summary>
        Selbera.Comm.Devices.Cspmk.Jaldatro710 _DeviceCommInstance = null;
        public Jaldatro710DigitalPressureCalibrator()
        {
            ISolutionDeviceInterface = this;
            // Field initializers run before this body, so the config loaded here replaces the
            // default new SerialPortConfig at the field. InitializeCommunication falls back to it
            // when its argument carries no serial config.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("Jaldatro710");
        }

        #region IPressureGauge 成员

        /// <summary>
        /// The channel type is ignored; nothing is sent to the device.
        /// </summary>
        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
          
        }

        /// <summary>
        /// Serialises all driver traffic. Monitor locks are re-entrant, so a reader such as
        /// GetMeasureValue_V can call ChangeToMeasure_V, which takes the same lock again on the
        /// same thread, without deadlocking.
        /// </summary>
        object _lock = new object();
        Pressure IPressureGauge.GetPressure()
        {
            lock (_lock)
            {
                // In synchronous mode the stored gear is sent again before each read. A new
                // instance holds CurrentMeasuringGear.AutoRange, so SetMeasureGear routes it to
                // ChangeToMeasure_A and the driver's mA command. A gear type that SetMeasureGear
                // does not recognise makes it return false, and this method then returns null.
                if (!_DeviceCommInstance.UseAsyncReceiveMode)
                {
                    if (!SetMeasureGear(_PresentMeasuringGear))
                    {
                        // A failed mode switch returns null, while a failed reading returns
                        // Pressure.Empty, so callers must handle both results.
                        return null;
                    }
                }

                iResponse<Selbera.Domain.Mechanics.Pressure> res =  _DeviceCommInstance.GetPressure();
                if (res.IsCorrect)
                {
                    // The Selbera unit becomes Cal2's string unit through ToString.
                    return  new Pressure(res.Result.Value, res.Result.Unit.ToString());
                }
                return Pressure.Empty;
            }
            
        }

        PressureRange IPressureGauge.GetPressureRange()
        {
            lock (_lock)
            {
                // Unlike GetPressure, no gear is sent before the range is queried.
                iResponse<Selbera.Domain.Mechanics.PressureRange> res = _DeviceCommInstance.GetPressureRange();
                if (res.IsCorrect)
                {
                    double LowerValue = res.Result.LowerValue;
                    double UpperValue = res.Result.UpperValue;
                    Selbera.Domain.Unit unit = res.Result.Unit;
                    return new PressureRange(LowerValue, UpperValue, unit.ToString());
                }
                return PressureRange.Empty;
            }
        }

        bool IPressureGauge.SetPressureUnit(string unit)
        {
            lock (_lock)
            {
                // Parses the Cal2 unit string into the driver's PressureUnit and returns true only
                // when the device reply is correct.
                iResponse res = _DeviceCommInstance.SetPressureUnit(Selbera.Domain.Mechanics.PressureUnit.Parse(unit));
                if (res.IsCorrect)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Reports success without contacting the device; GetPressureAccuracy below likewise
        /// returns null.
        /// </summary>
        bool IPressureGauge.Zero()
        {
            return true;
        }

        PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            return null;
        }

        #endregion

        #region ISolutionDevice
        string ISolutionDevice.DeviceID
        {
            // Holds the same constant that GetDeviceCode, GetDeviceType and the default DeviceInfo
            // name use.
            get { return "Jaldatro710"; }
        }

        /// <summary>
        /// Null until a caller assigns it; the setter stores the list it is given.
        /// </summary>
        private  List<ISolutionDevice> _ISubDevices;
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
        /// Delegates to the driver under the lock, so Open must have run first.
        /// </summary>
        bool  ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("Jaldatro710");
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

        Cal2.Device.Base.ErrorMessage.DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            // A new collection is built on every read, so anything added to it is lost on the next
            // get.
            get { return new Cal2.Device.Base.ErrorMessage.DeviceErrorMessageCollection(1); }
        }

        string ISolutionDevice.GetDeviceCode()
        {
            return "Jaldatro710";
        }

        string ISolutionDevice.GetDeviceType()
        {
            return "Jaldatro710";
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            return "v1.0";
        }

        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            // Only resets the stored gear to current auto range; the argument is ignored and
            // nothing is sent.
            _PresentMeasuringGear = CurrentMeasuringGear.AutoRange;
            return true;
        }

        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            // LockKeyboard, LostTrouble and Reset all report success without any device traffic.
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
                return _SyncReceiveInterval;
            }
            set
            {
                _SyncReceiveInterval = value;
            }
        }


        /// <summary>
        /// Starting and stopping postback do nothing in this class.
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
           
        }

        void ISolutionDevice.StopDataRecieve()
        {
          
        }

        /// <summary>
        /// Replaced in the constructor by the "Jaldatro710" config, and later by any
        /// SerialPortConfig passed to InitializeCommunication.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        /// <summary>
        /// One shared collection is returned to every caller of SupportCommModes, so a change made
        /// through it is seen by all of them.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>()
        {
             CommunicationMode.SerialPort,
             CommunicationMode.Network
        };

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get
            {
                return CommunicationMode.SerialPort;
            }
        }

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            // A SerialPortConfig in the argument overrides the stored one and is kept for later
            // calls. The port name always comes from config.SerialPort.
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort,
                                                              _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits,
                                                              _SerialPortConfig.StopBits,_SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw FormatException on malformed text. The
                // exception is not caught here, so CommSettings keeps its previous value.
                var commSetting = new SocketCommSettings(IPAddress.Parse(config.IPAddress),
                    int.Parse(config.Port), true,2500);
                // Lets the socket settings retry the connection up to four times.
                commSetting.MaxConnectRetryCount = 4;
                ISolutionDeviceInterface.CommSettings = commSetting;
            }

        }

        /// <summary>
        /// Rejects only one case: IMultimeter is requested, the UUT is a P_TRANSMITTER, and a
        /// sub-type other than 10030010 is present. For example, a transmitter with sub-type
        /// 10030010 gives true, another sub-type gives false, and no sub-type or no IMultimeter
        /// request gives true.
        /// </summary>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            if (args.ContainInterface(typeof(IMultimeter)))
            {
                if (args.UUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER && args.SubUUTType != null)
                {
                    if (args.SubUUTType.UUTTypeID == 10030010)
                    {
                        return true;
                    }

                    return false;
                }
            }
            return true;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // Compares exact Type objects, so only IPressureGauge and IMultimeter match; other
            // interfaces the class implements, such as IDevice, return false.
            if (type == typeof(IPressureGauge))
                return true;
            else if (type==typeof(IMultimeter))
                return true;
            else return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        #endregion

        #region IDevice 成员

        int IDevice.DeviceAddress
        {
            // SetDeviceAddress discards its argument, so this stays 0 even though
            // SupportDeviceAddress reports true.
            get { return 0; }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return true; }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        BaseDevice IDevice.DeviceCommInstance
        {
            // Null before Open; RegisterAsyncReceivedHandler and UnRegisiterAsyncReceivedHandler
            // reach the driver's CommInstance through this property.
            get { return  _DeviceCommInstance; }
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
            // Online and Enabled read the driver directly, so they throw NullReferenceException
            // before Open has created it.
            get { return this._DeviceCommInstance.Connected; }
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

        bool IDevice.Open()
        {
            // This check sits outside the try block, so the exception reaches the caller instead
            // of being logged.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // An existing connected driver is closed before it is replaced, so two drivers do
                // not hold the same port or socket.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();
                _DeviceCommInstance = new Selbera.Comm.Devices.Cspmk.Jaldatro710(ISolutionDeviceInterface.CommSettings);
                // Sets the driver's retry count before opening, so it applies to the first
                // exchange.
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                // Any exception from building or opening the driver is logged and reported as
                // false, leaving the new, unopened driver in the field.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        { 
            
        }

        void IDevice.Close()
        {
            // Requires a driver created by Open; the driver object is kept, so a later Open checks
            // its Connected state again.
            _DeviceCommInstance.Close();
        }

        bool _IsASyncReceived = false;
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag is set before subscribing, so the handler's IsASyncReceived check already
            // passes for the first event. Each call adds another subscription to the event.
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }

        bool _IsHandlingAsyncMessage = false;
        bool IDevice.IsHandlingAsyncMessage
        {
            get
            {
                return _IsHandlingAsyncMessage;
            }
        }

        /// <summary>
        /// Returns at once unless the driver is enabled and async receiving is registered; the
        /// Enabled check reads the driver, so it needs a driver created by Open.
        /// </summary>
        void CommInstance_DataReceived()
        {
            if (!ISolutionDeviceInterface.Enabled)
                return;

            if (!ISolutionDeviceInterface.IsASyncReceived)
                return;
            if (ISolutionDeviceInterface.IsHandlingAsyncMessage)
            {
            }
           
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // Unsubscribes before clearing the flag, so an event raised in between still finds the
            // flag set; one call removes one subscription.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }

        #region IDispose 成员

        void IDisposable.Dispose()
        {
            // Disposes only the driver's CommInstance, and only when Open has created a driver;
            // the driver itself is not closed here.
            if (_DeviceCommInstance != null)
                _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion

        #endregion
        #region IMultimeter 成员


        /// <summary>
        /// Starts empty; the property returns this same list object.
        /// </summary>
        List<MeasuringGearBase> _SupportMeasureingGearList = new List<MeasuringGearBase>();
        List<MeasuringGearBase>  IMultimeter.SupportMeasureingGearList
        {

            get { return _SupportMeasureingGearList; } 
        }

        /// <summary>
        /// Read by GetPressure and GetMeasurementValue to choose the mode. It changes only after
        /// the device confirms a mode switch, or through InitializeDevice.
        /// </summary>
        private MeasuringGearBase _PresentMeasuringGear = CurrentMeasuringGear.AutoRange;
        MeasuringGearBase IMultimeter.PresentMeasuringGear
        {
            get { return _PresentMeasuringGear; }
        }

        string MemoryStr = string.Empty;

        /// <summary>
        /// The four-wire default matters only for resistance gears, the only branch that takes a
        /// wire type.
        /// </summary>
        public bool SetMeasureGear(MeasuringGearBase gear)
        {
            return SetMeasureGear(gear, RTDWireType.Wire4);
        }

        /// <summary>
        /// Dispatches on the gear's runtime type. A gear matching none of the four types returns
        /// false and leaves the present gear unchanged. Resistance goes to ChangeToMeasure_OHM,
        /// which this class does not override.
        /// </summary>
        public bool SetMeasureGear(MeasuringGearBase gear, RTDWireType wire)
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
        /// Chooses the reader from the stored gear. A switch gear, or any other type, gives
        /// PhysicalQuantity.Empty; switch readings go through GetSwitchValue instead.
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

        SwitchValue  IMultimeter.GetSwitchValue()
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
                // Creates the switch value on first use and clears its statuses on later calls;
                // always reports success.
                if (_SwitchValue == null)
                    _SwitchValue = new SwitchValue();
                else
                    _SwitchValue.ClearStatus();
                return true;
            }
        }

       


        #endregion


        protected override bool ChangeToMeasure_V(MeasuringGearBase gear)
        {
            // In system test mode this returns true without touching the driver or updating the
            // present gear; the current and switch variants below do the same.
            if (SystemTestDevice.IsTestMode)
                return true;
            lock (_lock)
            {
                iResponse res = _DeviceCommInstance.ChangeToMeasure_V();
                if (res.IsCorrect)
                {
                    // The gear is recorded only after the device confirms the switch, so a failed
                    // command keeps the previous gear.
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        protected override PhysicalQuantity GetMeasureValue_V()
        {
            lock (_lock)
            {
                // In synchronous mode every read first switches to VoltageMeasuringGear.AutoRange,
                // which also overwrites any other voltage gear stored earlier. A failed switch
                // returns null, and a failed read returns PhysicalQuantity.Empty.
                if (!_DeviceCommInstance.UseAsyncReceiveMode)
                {
                    if (!ChangeToMeasure_V(VoltageMeasuringGear.AutoRange))
                    {
                        return null;
                    }
                }

                iResponse<Selbera.Domain.Electricity.Voltage> res = _DeviceCommInstance.GetMeasureValue_V();
                if (res.IsCorrect)
                {
                    // Builds a Cal2 Voltage from the driver's value and unit.
                    return new Voltage(res.Result.Value, res.Result.Unit);
                }
                return PhysicalQuantity.Empty;
            }

        }

        protected override bool ChangeToMeasure_A(MeasuringGearBase gear)
        {
            if (SystemTestDevice.IsTestMode)
                return true;
            lock (_lock)
            {
                // Always sends the driver's mA command; the gear argument only decides what is
                // stored as the present gear.
                iResponse res = _DeviceCommInstance.ChangeToMeasure_mA();
                if (res.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        protected override PhysicalQuantity GetMeasureValue_A()
        {
            lock (_lock)
            {
                // Same sequence as the voltage reader: CurrentMeasuringGear.AutoRange in
                // synchronous mode, null on a failed switch, PhysicalQuantity.Empty on a failed
                // read.
                if (!_DeviceCommInstance.UseAsyncReceiveMode)
                {
                    if (!ChangeToMeasure_A(CurrentMeasuringGear.AutoRange))
                    {
                        return null;
                    }
                }

                iResponse<Selbera.Domain.Electricity.Current> res = _DeviceCommInstance.GetMeasureValue_mA();
                if (res.IsCorrect)
                {
                    return new Current(res.Result.Value, res.Result.Unit);
                }
                return PhysicalQuantity.Empty;
            }
        }
        protected override bool ChangeToMeasure_Switch(MeasuringGearBase gear)
        {
            if (SystemTestDevice.IsTestMode)
                return true;
            lock (_lock)
            {
                // Only a confirmed reply stores the switch gear.
                iResponse res = _DeviceCommInstance.ChangeToMeasure_Switch();
                if (res.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        protected override SwitchValue  GetMeasureValue_Switch()
        {
            lock (_lock)
            {
                // Unlike the voltage and current readers, this returns null both when the mode
                // switch fails and when the reading fails.
                if (!_DeviceCommInstance.UseAsyncReceiveMode)
                {
                    if (!ChangeToMeasure_Switch(SwitchMeasuringGear.AutoRange))
                    {
                        return null;
                    }
                }
                iResponse<Selbera.Comm.Data.Common.SwitchValue> tag = _DeviceCommInstance.GetMeasureValue_Switch_SwitchValue();
                if (tag.IsCorrect)
                {
                  SwitchValue  sr=  SwitchConvert(tag.Result);
                    return sr;
                }
                return null;
            }
        }
        #region IMeasuringCapability 成员

        /// <summary>
        /// Points range display at the pressure-gauge interface, even when the device is used as a
        /// multimeter.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(IPressureGauge); }
        }

        #endregion
        /// <summary>
        /// Maps Open to On and Close to Off, and any other state to Unknown, for the current state
        /// and for both action points. Each action pressure is copied with its unit through
        /// ToString. Both action values and their pressures must be non-null, or a
        /// NullReferenceException is thrown.
        /// </summary>
        private SwitchValue SwitchConvert(Selbera.Comm.Data.Common.SwitchValue switchValue)
        {
            SwitchValue s = new SwitchValue();
            if (switchValue.CurrentStatus == Selbera.Comm.Data.Common.OpenCloseState.Open)
                s.CurrentStatus = SwitchStatus.On;
            else if (switchValue.CurrentStatus == Selbera.Comm.Data.Common.OpenCloseState.Close)
                s.CurrentStatus = SwitchStatus.Off;
            else
                s.CurrentStatus = SwitchStatus.Unknown;

            if(switchValue.FitstActionValue.SwitchStatus==Selbera.Comm.Data.Common.OpenCloseState.Open)
                s.Status1 = SwitchStatus.On;
            else if (switchValue.FitstActionValue.SwitchStatus == Selbera.Comm.Data.Common.OpenCloseState.Close)
                s.Status1 = SwitchStatus.Off;
            else
                s.Status1 = SwitchStatus.Unknown;
            s.ActionPressure1 = new Pressure(switchValue.FitstActionValue.ActionPressure.Value,
                                         switchValue.FitstActionValue.ActionPressure.Unit.ToString());

            if (switchValue.SecondActionValue.SwitchStatus == Selbera.Comm.Data.Common.OpenCloseState.Open)
                s.Status2 = SwitchStatus.On;
            else if (switchValue.SecondActionValue.SwitchStatus == Selbera.Comm.Data.Common.OpenCloseState.Close)
                s.Status2 = SwitchStatus.Off;
            else
                s.Status2 = SwitchStatus.Unknown;
            s.ActionPressure2 = new Pressure(switchValue.SecondActionValue.ActionPressure.Value,
                                         switchValue.SecondActionValue.ActionPressure.Unit.ToString());

            return s;
        }
    }
}
