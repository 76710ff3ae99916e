/*
 * Adapts a SHIMADEN_Base communication object to the Cal2 device interfaces, so one object serves
 * as a solution device, a temperature controller, a temperature gauge and a PWM output. The
 * constructor loads default serial settings. InitializeCommunication turns a
 * CommunicationConfiguration into serial or socket CommSettings and records the device address.
 * Open then builds a fresh SHIMADEN_Base from those settings, gives it the address in hex and the
 * parameters read from the SHIMADEN config XML, and opens it. Device reads and writes go through
 * that instance, so Open must run first. A flag shared by the controller and PWM methods records
 * whether manual output mode has already been sent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;

using Cal2.MetrologyBase.Temperatures;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Temperatures;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.SHIMADEN.Base;
using Selbera.Comm.Devices.SHIMADEN.Data;
using Selbera.Domain.Thermology;
using System.Xml;
using Cal2.Wpf.ModuleBase;
using System.IO.Ports;
using Cal2.Exceptions;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.Device.SHIMADEN
{
    [ConfigurableDevice("6540")]
    public class SHIMADEN_Currency : ISolutionDevice, IDevice, IDisposable, ITemperatureSlewratePWM, ITemperatureController, ITemperatureGauge, ITemperatureReference
    {
        #region ISolutionDevice 成员

        /// <summary>
        /// Points at this object as an ISolutionDevice so the class can reach its own explicitly
        /// implemented members, such as CommSettings and Enabled, which are not callable through
        /// the bare class reference.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface = null;

        /// <summary>
        /// The initial instance is replaced by the loaded defaults in the constructor, and again in
        /// InitializeCommunication when the configuration supplies its own serial settings.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        /// <summary>
        /// Guards the exchanges with _DeviceCommInstance: the identity queries, temperature reads
        /// and writes, and PWM calls all take it, so requests from different threads do not
        /// interleave on the link.
        /// </summary>
        private object _lock = new object();

        public SHIMADEN_Currency()
        {
            ISolutionDeviceInterface = this;
            // Defaults come from the stored serial configuration keyed "SHIMADEN_Currency". They
            // are used unless InitializeCommunication is later given a non-null SerialPortConfig.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("SHIMADEN_Currency");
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

        private ISolutionDevice _HostDevice;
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

        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                // _DeviceCommInstance is null until Open has run, so this and the other device
                // queries need a prior Open.
                return _DeviceCommInstance.IsExist();
            }
        }

        string ISolutionDevice.DeviceID
        {
            get { return "SHIMADEN_Currency"; }
        }

        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("SHIMADEN_Currency");
        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get { return _DeviceInfo; }
            set { _DeviceInfo = value; }
        }

        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            // A new collection is built on every read, so nothing added to the returned collection
            // is kept between calls.
            get { return new DeviceErrorMessageCollection(1); }
        }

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
                return "SHIMADEN_Currency";
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetVersion();
            }
        }

        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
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

        bool ISolutionDevice.Reset()
        {
            return true;
        }

        DeviceDataReceivedHandler _OnInstrumentComm;
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }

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

        Thread SyncDataUploadThread;
        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {

            }
        }

        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {}
        }

        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>()
{
    CommunicationMode.SerialPort,
    CommunicationMode.Network,
};
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get
            {
                return _commModes;
            }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        CommSettings _CommSettings;
        /// <summary>
        /// Builds CommSettings for the serial or network mode and stores the device address. For
        /// any other mode nothing is changed, and the previous settings and address stay in place.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                // A null SerialPortConfig keeps the settings loaded in the constructor or set by
                // an earlier call.
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }

                // When either DTR or RTS is enabled, the longer constructor is used so both flags
                // are passed, with handshaking set to none. Otherwise the constructor that takes
                // only port, baud rate, data bits, stop bits and parity is used.
                if (_SerialPortConfig.DtrEnable || _SerialPortConfig.RtsEnable)
                {
                    ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort,
                        _SerialPortConfig.Baudrate,
                        _SerialPortConfig.DataBits,
                        _SerialPortConfig.StopBits,
                        _SerialPortConfig.Parity,
                        _SerialPortConfig.DtrEnable,
                        _SerialPortConfig.RtsEnable,
                        System.IO.Ports.Handshake.None);
                }
                else
                {
                    ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort,
                        _SerialPortConfig.Baudrate,
                        _SerialPortConfig.DataBits,
                        _SerialPortConfig.StopBits,
                        _SerialPortConfig.Parity);
                }
                _DeviceAddress = config.DeviceAddress;
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw on a malformed address or port, and this
                // method does not catch the exception. The socket settings allow up to four
                // connect retries.
                var settings = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500)
                {
                    MaxConnectRetryCount = 4
                };
                ISolutionDeviceInterface.CommSettings = settings;
                _DeviceAddress = config.DeviceAddress;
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

        #region IDevice 成员
        // 设备与电脑连接时的连接地址
        int _DeviceAddress = 255;
        /// <summary>
        /// The default 255 is sent to the device as "FF" once Open formats it with ToString("X").
        /// </summary>
        int IDevice.DeviceAddress
        {
            get { return _DeviceAddress; }
        }
        bool IDevice.SupportDeviceAddress
        {
            get { return true; }
        }
        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            // The instance gets the hex form first, e.g. 26 becomes "1A". If Open has not run, the
            // call throws before the stored address changes.
            _DeviceCommInstance.SetAddress(deviceAddress.ToString("X"));
            _DeviceAddress = deviceAddress;
        }
        /// <summary>
        /// 返回初始化SHIMADEN_Base基类所需的参数
        /// </summary>
        /// <returns></returns>
        private List<SHIMADENCommParam> GetSHIMADENCommParams()
        {
            // Reads the SHIMADEN config file, expecting a root SHIMADENConfig whose child elements
            // each become one SHIMADENCommParam named after the element. Each element's Address
            // and Data children carry attributes whose names are property names on that param.
            List<SHIMADENCommParam> result = new List<SHIMADENCommParam>();
            XmlDocument doc = new XmlDocument();
            // Load is outside the try, so a missing or malformed file throws out of this method.
            // When called from Open, that exception is logged there and Open returns false.
            doc.Load(Cal2FileSystem.Instance.SHIMADENConfigFile);
            XmlNode commParams = null;
            // Any failure inside the loop, including an attribute naming no property (GetProperty
            // returns null), is swallowed. The method then returns only the params completed
            // before the failure, possibly none.
            try
            {
                commParams = doc.SelectSingleNode("SHIMADENConfig");
                foreach (XmlNode node in commParams.ChildNodes)
                {
                    SHIMADENCommParam commParam = new SHIMADENCommParam(node.Name);
                    foreach (XmlNode commParamNode in node.ChildNodes)
                    {
                        switch (commParamNode.Name)
                        {
                            case "Address":
                                foreach (XmlNode nodeAdress in commParamNode.Attributes)
                                {
                                    // Address attribute values are parsed as hexadecimal 16-bit
                                    // unsigned numbers, e.g. "1A" becomes 26.
                                    commParam.GetType().GetProperty(nodeAdress.Name).SetValue(commParam, Convert.ToUInt16(nodeAdress.Value, 16), null);
                                }
                                break;
                            case "Data":
                                foreach (XmlNode nodeData in commParamNode.Attributes)
                                {
                                    // Data attribute values are parsed as decimal 16-bit signed
                                    // numbers, e.g. "10" becomes 10. A value outside -32768..32767
                                    // throws and ends the parse.
                                    commParam.GetType().GetProperty(nodeData.Name).SetValue(commParam, Convert.ToInt16(nodeData.Value), null);
                                }
                                break;
                        }
                    }
                    result.Add(commParam);
                }
            }
            catch (Exception)
            { }
            return result;
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        SHIMADEN_Base _DeviceCommInstance = null;
        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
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
            get { return _DeviceCommInstance.Connected; }
        }
        bool IDevice.Enabled
        {
            get { return _DeviceCommInstance.Enabled; }
            set { _DeviceCommInstance.Enabled = value; }
        }

        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }

            try
            {
                // A connected earlier instance is closed before it is replaced, so reopening does
                // not leave the old link open. An instance that is not connected is simply
                // dropped.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();

                // Each Open builds a new SHIMADEN_Base from the current CommSettings, so settings
                // changed by InitializeCommunication take effect here.
                _DeviceCommInstance = new SHIMADEN_Base(ISolutionDeviceInterface.CommSettings);
                _DeviceCommInstance.SetAddress(((IDevice)this).DeviceAddress.ToString("X"));
                _DeviceCommInstance.RetryCount = 2;
                // The result of the instance's Open is returned. Any exception from construction,
                // addressing, reading the config file or opening is logged and turned into false.
                return _DeviceCommInstance.Open(GetSHIMADENCommParams());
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
            // Throws if Open never created an instance.
            _DeviceCommInstance.SetUnComMode();
            _DeviceCommInstance.Close();
        }

        bool _IsASyncReceived = false;

        bool IDevice.IsASyncReceived
        {
            get
            {
                return _IsASyncReceived;
            }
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
        /// 如果没有数据主动上传 可用下面的方法实现 数据主动上传
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag is set before subscribing, so the handler's IsASyncReceived check already
            // passes for the first event. Subscribing goes through the instance, so Open must have
            // run.
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        private void CommInstance_DataReceived()
        {
            // Returns early when the device is disabled, async receiving is off, or a previous
            // event is still being handled.
            if (!ISolutionDeviceInterface.Enabled) return;
            if (!ISolutionDeviceInterface.IsASyncReceived) return;
            if (ISolutionDeviceInterface.IsHandlingAsyncMessage) return;

            try
            {
                _IsHandlingAsyncMessage = true;
            }
            catch (Exception we)
            {
                Cal2Logger.Instance.Exception(we);
            }

            _IsHandlingAsyncMessage = false;
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // Delegate removal matches on target and method, so this new delegate detaches the one
            // added in RegisterAsyncReceivedHandler.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived = false;
        }

        void IDisposable.Dispose()
        {
            // Disposes only the underlying comm object, and only when Open has created an
            // instance.
            if (_DeviceCommInstance != null)
                _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion

        #region ITemperatureController 成员
        /// <summary>
        /// Starts as -200 to 2300 °C. GetProcessTemperature replaces it with the device's low and
        /// high limits whenever both of those reads succeed.
        /// </summary>
        TemperatureRange _RatedControlRange = new Cal2.MetrologyBase.Temperatures.TemperatureRange(-200.0, 2300.0, Selbera.Domain.Thermology.TemperatureUnit.C);
        TemperatureRange ITemperatureController.RatedControlRange
        {
            get { return _RatedControlRange; }
        }

        TemperatureRange ITemperatureController.SetPointRange
        {
            get { return TemperatureRange.Empty; }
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
        bool ITemperatureController.CanWriteControllingTemperature
        {
            get { return false; }
        }
        bool ITemperatureController.SetControllingTemperatureSettings(ControllingTemperatureSettings settings)
        {
            return true;
        }
        int ITemperatureController.MaxDisplayDecimals
        {
            get
            {
                return 1;
            }
        }
        int ITemperatureController.DefaultDisplayDecimals
        {
            get
            {
                return 1;
            }
        }
        bool ITemperatureController.SetDisplayDecimals(int decimals)
        {
            lock (_lock)
            {
                return true;
            }
        }

        /// <summary>
        /// Sends the target first and starts control only if the device accepted it. False means
        /// either step failed. Clearing the manual flag makes the next PWM write resend manual
        /// mode.
        /// </summary>
        bool ITemperatureController.SetTargetTemperature(MetrologyBase.Temperatures.Temperature t)
        {
            lock (_lock)
            {
                isManualControlMode = false;
                // Converts the Cal2 temperature to the communication library's Temperature type,
                // keeping value and unit.
                Selbera.Comm.Devices.iResponse rep = _DeviceCommInstance.SetTargetTemperature(new Selbera.Domain.Thermology.Temperature(t.Value, t.Unit));
                if (rep.IsCorrect)
                {
                    rep = _DeviceCommInstance.StartControl();
                    return rep.IsCorrect;
                }
                return false;
            }
        }

        Cal2.MetrologyBase.Temperatures.TemperatureControllerProcessValue ITemperatureController.GetProcessTemperature()
        {
            lock (_lock)
            {
                // Both limit reads must succeed before the range is replaced. The new range is
                // always labeled °C, whatever unit the responses carry.
                iResponse<Selbera.Domain.Thermology.Temperature> retLow = _DeviceCommInstance.GetSetTargetTemperatureLow();
                iResponse<Selbera.Domain.Thermology.Temperature> retHign = _DeviceCommInstance.GetSetTargetTemperatureHign();
                if (retLow.IsCorrect && retHign.IsCorrect)
                    _RatedControlRange = new TemperatureRange(retLow.Result.Value, retHign.Result.Value, Selbera.Domain.Thermology.TemperatureUnit.C);
                iResponse<Selbera.Domain.Thermology.Temperature> rep = _DeviceCommInstance.GetCurrentTemperature();
                // A failed current-temperature read returns null rather than an empty value. A
                // successful one is always reported as in Control state and not stable.
                if (rep.IsCorrect)
                {
                    MetrologyBase.Temperatures.TemperatureControllerProcessValue processValue = new Cal2.MetrologyBase.Temperatures.TemperatureControllerProcessValue();
                    processValue.ControlState = MetrologyBase.Temperatures.ControllingTemperatureState.Control;
                    processValue.MeasureTemperature = new MetrologyBase.Temperatures.Temperature(rep.Result.Value, rep.Result.Unit);
                    processValue.IsStable = false;
                    return processValue;
                }
                return null;
            }
        }

        MetrologyBase.Temperatures.Temperature ITemperatureController.GetCurrentSetTemperature()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Thermology.Temperature> rep = _DeviceCommInstance.GetCurrentSetTemperature();
                if (rep.IsCorrect)
                {
                    return new MetrologyBase.Temperatures.Temperature(rep.Result.Value, rep.Result.Unit);
                }
                // A failed read yields Temperature.Empty instead of null.
                return Cal2.MetrologyBase.Temperatures.Temperature.Empty;
            }
        }
        bool ITemperatureController.IsSupplyControlMode(MetrologyBase.Temperatures.ControllingTemperatureState state)
        {
            return true;
        }
        bool ITemperatureController.SetMeasureMode()
        {
            lock (_lock)
            {
                isManualControlMode = false;
                // Standby puts the device into measure mode. The manual flag is cleared first, so
                // a later PWM write sends manual mode again.
                iResponse rep = _DeviceCommInstance.Standby();
                if (rep.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion

        #region ITemperatureSlewratePWM 成员
        /// <summary>
        /// Set only after the device accepts MANUAL_CONTROL_OFFSET in SetSlewratePWM. Cleared by
        /// SetTargetTemperature and SetMeasureMode. It is read and written only under _lock.
        /// </summary>
        bool isManualControlMode = false;
        bool ITemperatureSlewratePWM.SetSlewratePWM(double pwm)
        {
            lock (_lock)
            {
                // The switch to manual output is sent only once, before the first PWM write. After
                // that the flag stays set until a target temperature or standby is set.
                if (!isManualControlMode)
                {
                    var resp = _DeviceCommInstance.SetControlModel(ControlModel.MANUAL_CONTROL_OFFSET);
                    if (!resp.IsCorrect) return false;
                    isManualControlMode = true;
                }
                // The PWM value is sent on every call, including the first one, which also
                // switched to manual mode.
                var rep = _DeviceCommInstance.SetPWM(pwm);
                return rep.IsCorrect;
            }
        }

        double ITemperatureSlewratePWM.GetSlewratePWM()
        {
            lock (_lock)
            {
                // Returns the instance's PWM property under the lock; the shown code does not
                // refresh it here.
                return _DeviceCommInstance.PWM;
            }
        }
        #endregion

        #region ITemperatureGauge 成员

        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return false; }
        }

        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            // Shares the controller's rated range, so it reports the last limits read by
            // GetProcessTemperature, or the -200 to 2300 °C default before any successful read.
            return (ISolutionDeviceInterface as ITemperatureController).RatedControlRange;
        }

        MetrologyBase.Temperatures.Temperature ITemperatureGauge.GetTemperature()
        {
            // Like the controller methods, this read takes the lock.
            lock (_lock)
            {
                iResponse<Selbera.Domain.Thermology.Temperature> rep = _DeviceCommInstance.GetCurrentTemperature();
                // Unlike GetProcessTemperature, which returns null, a failed read here gives
                // Temperature.Empty.
                if (rep.IsCorrect)
                    return new MetrologyBase.Temperatures.Temperature(rep.Result.Value, rep.Result.Unit);
                else
                    return MetrologyBase.Temperatures.Temperature.Empty;
            }
        }

        bool ITemperatureGauge.SetTemperatureUnit(Selbera.Domain.Unit unit)
        {
            return true;
        }
        #endregion
    }
}
