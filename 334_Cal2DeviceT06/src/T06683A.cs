/*
 * Wraps a temperature calibrator that speaks the TCF protocol and exposes it through the Cal2
 * device interfaces for control, slew rate, field ranges, gauge reading, USB driver setup and
 * rapid cooling. InitializeCommunication turns a configuration into USB or socket CommSettings.
 * IDevice.Open then builds the TCFBase connection that nearly every other member calls through.
 * Explicit interface members reach one another through ISolutionDeviceInterface, which points at
 * this object. Device queries either return a fallback value (empty, null, false or 100) or log
 * and return false. Cooling calls pick a firmware command depending on whether the reported
 * version is at least 1.0.0.9.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using System.Threading;

using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Exceptions;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;


using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;

using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.TCF;

using Selbera.Drivers.DriverInstaller;

using CommData = Selbera.Comm.Data.Common;
using CommDevice = Selbera.Comm.Devices;
using CommTCF_Data = Selbera.Comm.Devices.TCF.Data;
using ControllingTemperatureState = Cal2.MetrologyBase.Temperatures.ControllingTemperatureState;
using TemperatureControllerProcessValue = Cal2.MetrologyBase.Temperatures.TemperatureControllerProcessValue;

namespace Cal2.Device.T06
{
    /// <summary>
    /// Registers the class as configurable device "6531". _DeviceCommInstance stays null until
    /// IDevice.Open runs, so members that call through it need a successful Open first.
    /// </summary>
    [ConfigurableDeviceAttribute("6531")]
    public class T06683A : ISolutionDevice, ITemperatureController, ITemperatureSlewrateValue, ITemperatureSlewratePercent, ITemperatureField, ITemperatureGauge,
        ITemperatureReference, IInstallDriver, IMeasuringCapability, ISupportRapidCooling
    {

        public T06683A()
        {
            // Explicit interface members can only be reached through an interface reference, so
            // this field lets the class call its own CommSettings, Enabled and version members.
            ISolutionDeviceInterface = this;
            // Replaces the default config from the field initializer with the one loaded for
            // "T06".
            this._SerialPortConfig = Cal2.Device.Communications.SerialPortConfig.LoadSerialPortConfig("T06");
        }

        #region ATTRIBUTES

        /// <summary>
        /// Always this object, set in the constructor, typed as the interface so explicit
        /// implementations are reachable.
        /// </summary>
        protected ISolutionDevice ISolutionDeviceInterface;

        #region IInstallDriver 成员
        private USBDriverInstaller _DriverInstaller;
        public USBDriverInstaller DriverInstaller
        {
            get
            {
                // Created on first use and reused after that, always for the "TCF" USB device.
                if (_DriverInstaller == null)
                    _DriverInstaller = new USBDriverInstaller("TCF");
                return _DriverInstaller;
            }
        }
        #endregion

        #region ISolutionDevice
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;
        private DeviceDataReceivedHandler _OnInstrumentComm;
        private Thread SyncDataUploadThread;

        #endregion

        #region ISupportPluginDevice
        protected Cal2.Device.Communications.SerialPortConfig _SerialPortConfig = new Cal2.Device.Communications.SerialPortConfig();
        /// <summary>
        /// Guards the device calls that are wrapped in lock blocks. C# locks are re-entrant, so a
        /// method that holds it can call another member that locks it again on the same thread.
        /// </summary>
        protected object _lock = new object();
        #endregion

        #region ISupportChangeCommMode
        /// <summary>
        /// Created in IDevice.Open and replaced on every reopen. Members that dereference it fail
        /// while it is still null.
        /// </summary>
        protected TCFBase _DeviceCommInstance = null;

        /// <summary>
        /// Set by InitializeCommunication and read by Open to build the connection.
        /// </summary>
        private CommSettings _CommSettings;
        /// <summary>
        /// True between RegisterAsyncReceivedHandler and UnRegisiterAsyncReceivedHandler. The data
        /// handler checks it before it does any work.
        /// </summary>
        private bool _IsASyncReceived;
        /// <summary>
        /// Re-entrancy flag for CommInstance_DataReceived, set on entry and cleared in its finally
        /// block.
        /// </summary>
        private bool _IsHandlingAsyncMessage;
        #endregion

        #region IDevice Implements

        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("T06");

        /// <summary>
        /// Only stored and returned through SyncReceiveInterval. Nothing in this class reads it.
        /// </summary>
        private int _SyncReceiveInterval = 300;

        #endregion IDevice Implements

        #endregion


        #region ISolutionDevice Interface Implements

        /// <summary>
        /// USB and Network are the only modes InitializeCommunication turns into settings. Any
        /// other mode leaves CommSettings unchanged.
        /// </summary>
        ObservableCollection<Communications.CommunicationMode> _commModes = new ObservableCollection<Communications.CommunicationMode>
        {
            Communications.CommunicationMode.USB, Communications.CommunicationMode.Network
        };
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

        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        string ISolutionDevice.DeviceID
        {
            get
            {
                return "TCF";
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




        Base.ErrorMessage.DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                // Returns a new, separate collection on each call, so nothing added to it is kept.
                return new Base.ErrorMessage.DeviceErrorMessageCollection(1);
            }
        }

        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                return this._DeviceCommInstance.GetSN();
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                var res = this._DeviceCommInstance.GetDevType();
                // Falls back to an empty string when the reply is not correct. IsMeetMinVersion
                // treats that as not meeting any version.
                if (res.IsCorrect) return res.Result;
                return string.Empty;
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                var res = this._DeviceCommInstance.GetVersion();
                if (res.IsCorrect) return res.Result;
                return string.Empty;
            }
        }

        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {

            // The keyboard is unlocked and the unit sent back to its main screen only when the
            // caller asks for controller use. Cooling is switched off in every case.
            if (argument.ContainInterface(new Type[] { typeof(ITemperatureController) }))
            {
                this._DeviceCommInstance.UnlockKeyboard();
                this._DeviceCommInstance.SetDeviceGoBackToMainForm();
            }

            // fast cooling
            if (IsMeetMinVersion(this, new List<int>() { 1, 0, 0, 9 }))
            {
                this._DeviceCommInstance.StartFastCooling(OpenCloseState.Close);
            }
            else
            {
                this._DeviceCommInstance.SetCoolingMode(OpenCloseState.Close);
            }
            return true;
        }


        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                // Locking maps to OpenCloseState.Open and unlocking to Close. The method returns
                // true only for a correct reply.
                var res = this._DeviceCommInstance.SetKeyboardState(isLock ? OpenCloseState.Open : OpenCloseState.Close);
                if (res.IsCorrect) return true;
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
                var res = this._DeviceCommInstance.Reset();
                if (res.IsCorrect) return true;
                return false;
            }
        }

        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add
            {
                this._OnInstrumentComm += value;
            }
            remove
            {
                this._OnInstrumentComm -= value;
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
        /// Only takes and releases the lock; no data upload is started.
        /// </summary>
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
            get { return false; }
        }

        ObservableCollection<Communications.CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get
            {
                return _commModes;
            }
        }

        Communications.CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return Communications.CommunicationMode.USB; }
        }

        void ISolutionDevice.InitializeCommunication(Communications.CommunicationConfiguration config)
        {
            try
            {
                // The hex strings for Vid and Pid are parsed base 16. For example, "1A2B" becomes
                // 0x1A2B, which is 6699.
                if (config.CommunicationMode == Communications.CommunicationMode.USB)
                {
                    ISolutionDeviceInterface.CommSettings =
                        new UsbCommSettings(Convert.ToUInt16(config.Vid, 16), Convert.ToUInt16(config.Pid, 16), config.Location);
                }
                else if (config.CommunicationMode == Communications.CommunicationMode.Network)
                {
                    // Bad IP or port text throws here and is caught below. The log entry is then
                    // the only result, and earlier CommSettings stay in place.
                    var commsetting = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                    // Lets the socket connection retry up to four times before it gives up.
                    commsetting.MaxConnectRetryCount = 4;
                    ISolutionDeviceInterface.CommSettings = commsetting;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }


        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == null) return false;
            // Matches by the simple interface name through reflection. Any interface this class
            // implements, such as ITemperatureGauge, gives true. A class type or an unimplemented
            // interface gives false.
            return (this.GetType().GetInterface(type.Name) == null) ? false : true;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        #endregion

        #region IDevice Interface Implements

        /// <summary>
        /// Fixed address 255. SupportDeviceAddress is false, and SetDeviceAddress ignores its
        /// argument.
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
                return true;
            }
        }

        BaseDevice IDevice.DeviceCommInstance
        {
            get
            {
                return _DeviceCommInstance;
            }
        }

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
            // Reads the live connection state of the TCFBase instance.
            get { return _DeviceCommInstance.Connected; }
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
            // This check sits outside the try blocks, so a missing setting reaches the caller as a
            // MissingCommSettingException instead of a false return.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                if (this.ISolutionDeviceInterface.CommSettings == null)
                {
                    throw new MissingCommSettingException("please set communication parameter before connecting");
                }

                try
                {
                    // Closes a connected previous instance before replacing it, so that two
                    // TCFBase objects are never open on the same settings.
                    if (this._DeviceCommInstance != null && _DeviceCommInstance.Connected)
                        _DeviceCommInstance.Close();
                    // The new instance uses the current CommSettings. Any exception from
                    // construction or Open is logged and turned into false.
                    _DeviceCommInstance = new TCFBase(this.ISolutionDeviceInterface.CommSettings);
                    // Each request is retried twice by the TCFBase layer.
                    _DeviceCommInstance.RetryCount = 2;
                    return _DeviceCommInstance.Open();
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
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
            // Closes only the connection; the instance is kept and can be reopened with Open.
            this._DeviceCommInstance.Close();
        }


        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }


        void IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag is set before subscribing so the first event already passes the
            // IsASyncReceived check.
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived +=
            new Selbera.Comm.Core.DataReceivedEventHandler(CommInstance_DataReceived);
        }

        private void CommInstance_DataReceived()
        {
            // Returns early when the device is disabled, when the handler is not registered, or
            // when a previous event is still being handled.
            if (!this.ISolutionDeviceInterface.Enabled)
                return;
            if (!this.ISolutionDeviceInterface.IsASyncReceived)
                return;
            if (this.ISolutionDeviceInterface.IsHandlingAsyncMessage)
                return;
            try
            {
                // Marks the handler busy, and the finally block clears it again, so a later event
                // can pass the check above.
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
            // Removal works with a new delegate because delegates for the same target and method
            // compare equal. The flag is cleared only after the handler is detached.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -=
            new Selbera.Comm.Core.DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived = false;
        }


        #endregion IDevice Implements

        #region IDispose
        void IDisposable.Dispose()
        {
            // Disposes only the underlying comm object, not the TCFBase wrapper or the driver
            // installer.
            _DeviceCommInstance.CommInstance.Dispose();
        }
        #endregion IDispose


        #region ITemperatureController Interface Implements
        private string MemoryStr = string.Empty;

        private TemperatureRange _RatedControlRange = null;
        TemperatureRange ITemperatureController.RatedControlRange
        {
            get
            {
                lock (_lock)
                {
                    // The range is read from the device once and cached. A failed read leaves it
                    // null, so the next call asks the device again.
                    if (_RatedControlRange == null)
                    {
                        var workingRange = this._DeviceCommInstance.GetControlRange();
                        if (workingRange.IsCorrect)
                        {
                            _RatedControlRange = new TemperatureRange(workingRange.Result.LowerValue, workingRange.Result.UpperValue, workingRange.Result.Unit);
                        }
                    }
                }
                // Returns null while the device has not yet given a correct range.
                return _RatedControlRange;
            }
        }

        private TemperatureRange _SetPointRange = null;
        TemperatureRange ITemperatureController.SetPointRange
        {
            get
            {
                lock (_lock)
                {
                    if (_SetPointRange == null)
                    {
                        var setPointLimit = this._DeviceCommInstance.GetSetPointLimit();
                        // Cached only when the device reports the set-point limit as enabled. When
                        // the limit is disabled the property stays null and the device is queried
                        // again on each call.
                        if (setPointLimit.IsCorrect && setPointLimit.Result.Enabled)
                        {

                            _SetPointRange = new TemperatureRange(setPointLimit.Result.SetPointRange.LowerValue, setPointLimit.Result.SetPointRange.UpperValue, setPointLimit.Result.SetPointRange.Unit);
                        }
                    }
                }
                return _SetPointRange;
            }
        }

        int ITemperatureController.MaxDisplayDecimals
        {
            get { return 3; }
        }

        int ITemperatureController.DefaultDisplayDecimals
        {
            get { return 3; }
        }

        bool ITemperatureController.CanWriteControllingTemperature
        {
            get { return true; }
        }

        bool ITemperatureController.SupportSetControlRate
        {
            get { return true; }
        }

        bool ITemperatureController.SupportReadControlStatus
        {
            get { return true; }
        }

        bool ITemperatureController.SupportExternalControlTemperature
        {
            get { return false; }
        }

        bool ITemperatureController.SetDisplayDecimals(int decimals)
        {
            var response = this._DeviceCommInstance.SetDisPlayDigit(decimals);
            return response.IsCorrect;
        }

        bool ITemperatureController.SetControllingTemperatureSettings(ControllingTemperatureSettings settings)
        {
            // Reads the current device settings first so that fields the caller does not supply
            // keep their device values.
            var res = this._DeviceCommInstance.GetControllingTemperatureSettings();
            if (!res.IsCorrect)
            {
                Cal2Logger.Instance.Info(string.Format("TCF GetControllingTemperatureSettings():{0}", res.ErrorCode.ToString()));
                return false;
            }
            var tempSettings = res.Result;

            // no settings
            if (tempSettings == null)
            {
                // When the device reports no settings, a full set is built from the caller's
                // settings. The defaults are: no set-point limit, fuzzy control, slew rate 30 in
                // the unit parsed from 1001, and 100 percent of slew rate.
                tempSettings = new CommTCF_Data.ControllingTemperatureSettings_TCF(settings)
                {
                    EnabledSetPointLimit = false,
                    ControlMethod = ControllingTemperatureMethod.FuzzyControl,
                    SlewrateType = SlewrateValueType.Temperature,
                    Slewrate = new Selbera.Domain.Thermology.Temperature(30, Selbera.Domain.Unit.Parse(1001)),
                    PercentOfSlewrate = 100
                };
            }
            else
            {
                // Only unit, control deviation, stability, stability time and control method come
                // from the caller. The device's slew rate and set-point limit are left as they
                // are.
                tempSettings.Unit = settings.Unit;
                tempSettings.ControlDeviation = settings.ControlDeviation;
                tempSettings.Stability = settings.Stability;
                tempSettings.StabilityDurationTime = settings.StabilityDurationTime;
                tempSettings.ControlMethod = settings.ControlMethod;
                // The slew rate type is forced to Temperature, even if the device was set to
                // percent.
                tempSettings.SlewrateType = SlewrateValueType.Temperature;
            }
            // A failed write is logged with its error code and reported as false.
            var responseRes = this._DeviceCommInstance.SetControllingTemperatureSettings(tempSettings);
            if (!responseRes.IsCorrect)
            {
                Cal2Logger.Instance.Info(string.Format("TCF SetControllingTemperatureSettings():{0}", responseRes.ErrorCode.ToString()));
                return false;
            }
            return true;
        }

        bool ITemperatureController.SetTargetTemperature(Temperature t)
        {
            // The upper limit of 1000 is always in Celsius, whatever unit the caller uses for the
            // target.
            var res = this._DeviceCommInstance.SetTargetTemperatureWithinLimit(
                new Selbera.Domain.Thermology.Temperature(t.Value, t.Unit), new Selbera.Domain.Thermology.Temperature(1000, Selbera.Domain.Unit.Parse("℃")));
            return res.IsCorrect;
        }


        Temperature ITemperatureController.GetCurrentSetTemperature()
        {
            var Res = this._DeviceCommInstance.GetTargetTemperature();
            // Returns Temperature.Empty when the device reply is not correct.
            if (Res.IsCorrect) return new Temperature(Res.Result.Value, Res.Result.Unit);
            else return Temperature.Empty;
        }

        TemperatureControllerProcessValue ITemperatureController.GetProcessTemperature()
        {
            // Uses the same controller info query as ITemperatureGauge.GetTemperature. Here it
            // also maps the control state and stability flag.
            var Res = this._DeviceCommInstance.GetControllerInfo(false);
            if (!Res.IsCorrect)
            {
                return null;
            }

            if (Res.IsCorrect)
            {
                var processValue = Res.Result;
                TemperatureControllerProcessValue temperatureControllerProcessValue = new TemperatureControllerProcessValue();
                ControllingTemperatureState ths = ControllingTemperatureState.Unknown;
                // The device state is matched by its integer value, not its name: for example,
                // state 3 becomes the string "3" and then the ControllingTemperatureState member
                // with value 3. Enum.TryParse accepts any numeric string, so Unknown remains only
                // if parsing fails.
                Enum.TryParse<ControllingTemperatureState>(((int)processValue.State).ToString(), out ths);
                temperatureControllerProcessValue.ControlState = ths;
                temperatureControllerProcessValue.MeasureTemperature = new Temperature(processValue.PV, processValue.Unit);
                temperatureControllerProcessValue.IsStable = processValue.IsStable;
                return temperatureControllerProcessValue;
            }
            return null;
        }

        bool ITemperatureController.IsSupplyControlMode(ControllingTemperatureState state)
        {
            // The five active states count as control modes. Any other state, Unknown included,
            // returns false.
            if (state == ControllingTemperatureState.Control ||
                state == ControllingTemperatureState.ExternalControl ||
                state == ControllingTemperatureState.Heating ||
                state == ControllingTemperatureState.Cooling ||
                state == ControllingTemperatureState.FastCooling)
                return true;
            return false;
        }

        bool ITemperatureController.SetMeasureMode()
        {
            return this._DeviceCommInstance.SetMeasureState().IsCorrect;
        }
        #endregion ITemperatureController Interface Implements

        #region ITemperatureSlewrateValue Interface Implements


        bool ITemperatureSlewrateValue.SetSlewrateValue(Temperature slew)
        {
            // The slew temperature is converted with ToXmasValue before it is sent. The result is
            // only whether the device accepted it.
            return this._DeviceCommInstance.SetControlSlew(slew.ToXmasValue()).IsCorrect;
        }

        bool ITemperatureSlewrateValue.SetTargetTemperature(Temperature t, Temperature slew)
        {
            var res = this._DeviceCommInstance.SetTargetTemperature(t.ToXmasValue(), slew.ToXmasValue());
            return res.IsCorrect;
        }

        Temperature ITemperatureSlewrateValue.GetSlewrateValue()
        {
            var res = this._DeviceCommInstance.GetControlSlew();
            if (res.IsCorrect) return Temperature.Parse(res.Result);
            else return Temperature.Empty;
        }

        TemperatureRange ITemperatureSlewrateValue.GetSlewrateValueRange()
        {
            var res = this._DeviceCommInstance.GetSlewRateRange();
            if (res.IsCorrect) return new TemperatureRange(res.Result.LowerValue, res.Result.UpperValue, res.Result.Unit);
            else return TemperatureRange.Empty;
        }

        #endregion

        #region ITemperatureSlewratePercent Members

        bool ITemperatureSlewratePercent.SetSlewratePercent(double percent)
        {
            return this._DeviceCommInstance.SetControlSlewPercent(percent).IsCorrect;
        }

        bool ITemperatureSlewratePercent.SetTargetTemperature(Temperature t, double percent)
        {
            var res = this._DeviceCommInstance.SetTargetTemperature(t.ToXmasValue(), percent);
            return res.IsCorrect;
        }

        double ITemperatureSlewratePercent.GetSlewratePercent()
        {
            var res = this._DeviceCommInstance.GetControlSlewPercent();
            // Falls back to 100 percent when the device reply is not correct.
            if (res.IsCorrect) return res.Result;
            else return 100d;
        }

        #endregion ITemperatureSlewratePercent Members

        /// <summary>
        /// ITemperatureField Interface Implements
        /// </summary>
        #region ITemperatureField Interface Implements

        bool ITemperatureField.IsFixedTemperatureRange { get { return true; } }

        TemperatureFieldType ITemperatureField.DeviceType
        {
            get
            {
                return TemperatureFieldType.Metal;
            }
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            // Fixed range of 300 to 1200 °C, not read from the device.
            return new TemperatureRange(300d, 1200, Selbera.Domain.Thermology.TemperatureUnit.C);
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            // Fixed set-point range of 0 to 1210 °C, so it reaches 10 °C above the rated range.
            return new TemperatureRange(0, 1210, Selbera.Domain.Thermology.TemperatureUnit.C);
        }
        #endregion ITemperatureField Interface Implements



        #region ITemperatureGauge 接口

        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return false; }
        }

        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            // Goes through the controller property, so it shares that cached range and returns
            // null until the device has answered correctly.
            return (ISolutionDeviceInterface as ITemperatureController).RatedControlRange;
        }

        Temperature ITemperatureGauge.GetTemperature()
        {
            // Reads the process value only. A failed reply gives Temperature.Empty.
            var Res = this._DeviceCommInstance.GetControllerInfo(false);
            if (Res.IsCorrect) return new Temperature(Res.Result.PV, Res.Result.Unit);
            else return Temperature.Empty;
        }

        bool ITemperatureGauge.SetTemperatureUnit(Selbera.Domain.Unit unit)
        {
            var getRes = this._DeviceCommInstance.SetTemperatureUnit(unit);
            return getRes.IsCorrect;
        }

        #endregion ITemperatureGauge 接口


        #region IMeasuringCapability

        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(Device.Interfaces.Temperatures.ITemperatureField); }
        }

        #endregion IMeasuringCapability

        #region IInstallDriver 成员

        USBDeviceStatus IInstallDriver.GetDeviceStatus()
        {
            // Each of these driver members delegates to the lazily created "TCF" installer.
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



        #region ISupportRapidCooling 成员

        bool ISupportRapidCooling.SetRapidCoolingMode(bool isOpen)
        {
            lock (_lock)
            {
                // True maps to Open (cooling on), false to Close.
                OpenCloseState state = isOpen ? OpenCloseState.Open : OpenCloseState.Close;
                // Called while _lock is held. The version query inside takes the same lock again
                // on this thread, which is allowed because the lock is re-entrant.
                if (IsMeetMinVersion(this, new List<int>() { 1, 0, 0, 9 }))
                {
                    var setState = this._DeviceCommInstance.StartFastCooling(state);
                    if (setState.IsCorrect) return true;
                    return false;
                }
                else
                {
                    var res = this._DeviceCommInstance.SetCoolingMode(state);
                    if (res.IsCorrect) return true;
                    return false;
                }
            }
        }

        Temperature ISupportRapidCooling.EnbaleTemperature
        {
            get
            {
                // Fixed at 50 °C; the value is not read from the device.
                return new Temperature(50, Selbera.Domain.Unit.Parse("℃"));
            }
        }
        /// <summary>
        /// Compares the version the device reports with minVersionNums, part by part, from the
        /// left. Returns false for null arguments, an empty version, or any parse or indexing
        /// error.
        /// </summary>
        public static bool IsMeetMinVersion(ISolutionDevice device, List<int> minVersionNums)
        {
            if (device == null || minVersionNums == null)
                return false;
            try
            {
                string versionsStr = device.GetDeviceVersion();
                if (string.IsNullOrEmpty(versionsStr))
                    return false;
                // The version numbers are taken from the text after the first 'V', in either case.
                // A string with no 'V' makes strs[1] throw, and the catch turns that into false.
                string[] strs = versionsStr.ToUpper().Split('V');
                // Each dot-separated part must be an integer. Something like "1.0a" makes
                // int.Parse throw, and the method returns false.
                var versions = strs[1].Split('.').Select(t => int.Parse(t)).ToList();
                for (int i = 0; i < versions.Count; ++i)
                {
                    if (i >= minVersionNums.Count)
                        return true;
                    else if (versions[i] > minVersionNums[i])
                        return true;
                    else if (versions[i] == minVersionNums[i])
                        continue;
                    else
                        return false; ;
                }
            }
            catch
            {
                return false;
            }
            return true; ;
        }
        #endregion
    }
}
