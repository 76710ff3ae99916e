/*
 * Wraps a P26 pressure gauge behind the Cal2 device interfaces and forwards pressure, identity,
 * keyboard and user-calibration requests to a DPG3SCPI command object. IDevice.Open builds that
 * object from the CommSettings that InitializeCommunication prepares for serial, network or
 * Bluetooth links, so calls must go in order: settings, then Open, then commands, because
 * _DeviceCommInstance is null until Open. Most commands run under the shared _lock, which also
 * guards the asynchronous receive handler, so callers, the polling thread and incoming data do not
 * interleave their traffic. Readings reach OnInstrumentComm subscribers in one of two ways: from a
 * polling thread that calls GetPressure every SyncReceiveInterval, or, after
 * RegisterAsyncReceivedHandler, from NUL-delimited frames the device pushes. User calibration maps
 * point indexes to Zero, Cal1 and Cal2 items, and it reads and writes dates in fixed formats.
 */
using System;
using System.Text;
using System.Linq;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Globalization;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Selbera.Comm.Core;
using Selbera.Comm.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Data.Common;
using Selbera.Drivers.DriverInstaller;

using Selbera.Domain;
using Selbera.Domain.Mechanics;

using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;

using Cal2.Device.Base;
using Selbera.Comm.Data.DPSEX;
using Selbera.Comm.Devices.DPG2;
using PressureCalData = Selbera.Comm.Data.DPGW.PressureCalData;

namespace Cal2.Device.P26.Base
{
    [ConfigurableDevice("4000")]
    public class P26Base : IPressureGauge, ISolutionDevice, IDevice, IDisposable, IMeasuringCapability, IPressureModuleUserCalibration
    {
        /// <summary>
        /// Holds this same object, set in the constructor, so the class can reach its own
        /// explicitly implemented interface members such as CommSettings, Enabled and
        /// IsASyncReceived, which have no public name on the class itself.
        /// </summary>
        protected ISolutionDevice ISolutionDeviceInterface;

        #region Device specific definition
        private USBDriverInstaller _DriverInstaller;
        /// <summary>
        /// Created on first access with the name and USB identifiers shown; every later read
        /// returns that same instance.
        /// </summary>
        public USBDriverInstaller DriverInstaller
        {
            get
            {
                if (_DriverInstaller == null)
                    _DriverInstaller = new USBDriverInstaller("STM32", 0x0483, 0x5740);

                return _DriverInstaller;
            }
        }

        /// <summary>
        /// Null until IDevice.Open creates a DPG3SCPI, so members that dereference it, including
        /// Close, Online and the pressure and calibration calls, need a successful Open first. Each
        /// Open replaces it, closing the previous instance first if that one is still connected.
        /// </summary>
        protected DPG2SCPIBase _DeviceCommInstance = null;
        /// <summary>
        /// Replaced in the constructor by the settings loaded under the P26 name, and replaced
        /// again in InitializeCommunication when a serial configuration supplies its own.
        /// </summary>
        protected SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// Serializes device commands, the asynchronous receive handler and the start and stop of
        /// streaming, so one caller's request and response are not interleaved with another's.
        /// Monitor locks are reentrant, so an event handler raised from inside the lock can call
        /// back into these methods on the same thread.
        /// </summary>
        protected object _lock = new object();
        protected DeviceInfoBase _DeviceInfo = new DeviceInfoBase("P26");
        #endregion

        List<ISolutionDevice> _ISubDevices;
        ISolutionDevice _HostDevice;
        /// <summary>
        /// Subscribers added through OnInstrumentComm. Both the polling thread and the asynchronous
        /// frame parser raise it, each time with a one-element list holding a Pressure.
        /// </summary>
        DeviceDataReceivedHandler _OnInstrumentComm;

        /// <summary>
        /// Milliseconds between polls of the background thread. The loop reads this field before
        /// each sleep, so a new value set through SyncReceiveInterval takes effect on the next
        /// cycle without restarting the thread.
        /// </summary>
        private int _SyncReceiveInterval = 300;
        /// <summary>
        /// Lists only serial and Bluetooth. InitializeCommunication also accepts Network, but this
        /// list does not advertise that mode.
        /// </summary>
        protected ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode> { CommunicationMode.SerialPort, CommunicationMode.Bluetooth };

        /// <summary>
        /// Set only by StartPostbackData in polling mode and cleared by StopDataRecieve or Dispose.
        /// While it is non-null, StartPostbackData does not start a second loop.
        /// </summary>
        private Thread SyncDataUploadThread;

        public P26Base()
        {
            ISolutionDeviceInterface = this;
            // Overwrites the default-constructed config from the field initializer with the one
            // loaded for P26.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("P26");
        }

        #region IPressureGauge impletement

        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
        }

        /// <summary>
        /// Reads one value from the device and converts it to the Cal2 type, passing the unit on as
        /// its string form. A rejected response yields Pressure.Empty rather than an exception. The
        /// polling thread calls this same method, so it competes for _lock with other callers.
        /// </summary>
        Cal2.MetrologyBase.Pressure IPressureGauge.GetPressure()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Mechanics.Pressure> result = _DeviceCommInstance.GetPressure();
                if (result.IsCorrect)
                {
                    double value = result.Result.Value;
                    Selbera.Domain.Unit unit = result.Result.Unit;
                    return new Cal2.MetrologyBase.Pressure(value, unit.ToString());
                }
                return Cal2.MetrologyBase.Pressure.Empty;
            }
        }

        /// <summary>
        /// Same pattern as GetPressure: both bounds and the unit come from one response, and a
        /// failed response gives PressureRange.Empty.
        /// </summary>
        Cal2.MetrologyBase.PressureRange IPressureGauge.GetPressureRange()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Mechanics.PressureRange> result = _DeviceCommInstance.GetPressureRange();
                if (result.IsCorrect)
                {
                    double lowerValue = result.Result.LowerValue;
                    double upperValue = result.Result.UpperValue;
                    Selbera.Domain.Unit unit = result.Result.Unit;
                    return new Cal2.MetrologyBase.PressureRange(lowerValue, upperValue, unit.ToString());
                }
                return Cal2.MetrologyBase.PressureRange.Empty;
            }
        }

        bool IPressureGauge.SetPressureUnit(string unit)
        {
            lock (_lock)
            {
                // Nothing here catches exceptions, so any exception from parsing the unit string
                // or from the command reaches the caller. The boolean result only says whether the
                // device accepted the command.
                iResponse result = _DeviceCommInstance.SetPressureUnit(Selbera.Domain.Mechanics.PressureUnit.Parse(unit));
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        bool IPressureGauge.Zero()
        {
            lock (_lock)
            {
                // Zeroes the reading on the device and reports only whether the device accepted
                // the command.
                iResponse result = _DeviceCommInstance.PressureZero();
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            return null;
        }

        #endregion

        #region ISolutionDeviceInterface impletement

        #region General functions

        string ISolutionDevice.DeviceID
        {
            get { return "P26"; }
        }

        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get { return _ISubDevices; }
            set { _ISubDevices = value; }
        }

        ISolutionDevice ISolutionDevice.HostDevice
        {
            get { return _HostDevice; }
            set { _HostDevice = value; }
        }

        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                // Asks the device over the open link, so Open must have run first.
                return _DeviceCommInstance.IsExist();
            }
        }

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
            get { return new DeviceErrorMessageCollection(1); }
        }

        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                // Uses the device serial number as the device code. An empty string means the
                // query failed, not that the device has no serial.
                iResponse<string> result = _DeviceCommInstance.GetSerialNumber();
                if (result.IsCorrect)
                {
                    return result.Result;
                }
                return string.Empty;
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                // Returns an empty string when the device rejects the query, as the version query
                // below also does.
                iResponse<string> result = _DeviceCommInstance.GetDevType();
                if (result.IsCorrect)
                {
                    return result.Result;
                }
                return string.Empty;
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                iResponse<string> result = _DeviceCommInstance.GetVersion();
                if (result.IsCorrect)
                {
                    return result.Result;
                }
                return string.Empty;
            }
        }

        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            // Needs no setup beyond Open, so it reports success for any argument.
            return true;
        }

        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                // A true isLock sends OpenCloseState.Open and false sends Close. The return value
                // only reflects whether the device accepted the command.
                iResponse result = _DeviceCommInstance.SetKeyboardState(isLock ? Selbera.Comm.Data.Common.OpenCloseState.Open : Selbera.Comm.Data.Common.OpenCloseState.Close);
                if (result.IsCorrect)
                {
                    return true;
                }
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
                // Sends the device reset command under _lock and reports whether it was accepted.
                iResponse result = _DeviceCommInstance.Reset();
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        #region ReceiveData

        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }

        int ISolutionDevice.SyncReceiveInterval
        {
            get { return _SyncReceiveInterval; }
            set { _SyncReceiveInterval = value; }
        }

        void ISolutionDevice.StartPostbackData()
        {
            // Picks one of two delivery modes. When the asynchronous handler is registered, it
            // only asks the device to start continuous upload; frames then arrive through
            // CommInstance_DataReceived, and the command's result is not reported. Otherwise it
            // starts a single background polling thread, unless one already exists.
            lock (_lock)
            {
                if (ISolutionDeviceInterface.IsASyncReceived)
                {
                    iResponse result = _DeviceCommInstance.SetContinuousUploadState(Selbera.Comm.Data.Common.OpenCloseState.Open);
                    if (result.IsCorrect)
                    {
                        return;
                    }
                    return;
                }

                if (SyncDataUploadThread == null)
                {
                    // The loop has no exit condition and runs until StopDataRecieve or Dispose
                    // aborts the thread. It sleeps before each read, so the first reading arrives
                    // one interval after start. It takes _lock only inside GetPressure, so the
                    // sleep does not block other callers.
                    SyncDataUploadThread = new Thread(new ThreadStart(
                    () =>
                    {
                        while (true)
                        {
                            Thread.Sleep(_SyncReceiveInterval);

                            Cal2.MetrologyBase.Pressure pressure = ((IPressureGauge)this).GetPressure();

                            // The null check covers the case of no subscribers. A failed read is
                            // still reported, as Pressure.Empty.
                            if (_OnInstrumentComm != null)
                            {
                                _OnInstrumentComm(this, new List<Cal2.MetrologyBase.MeasureValue.MeasureValueBase>() { pressure });
                            }
                        }
                    }));

                    SyncDataUploadThread.Start();
                }
            }
        }

        void ISolutionDevice.StopDataRecieve()
        {
            // Undoes whichever mode StartPostbackData used, deciding by the same IsASyncReceived
            // flag. The handler should therefore be registered or unregistered before starting and
            // left unchanged until after stopping, or the other mode is the one stopped. Errors
            // are logged and swallowed.
            lock (_lock)
            {
                try
                {
                    if (ISolutionDeviceInterface.IsASyncReceived)
                    {
                        iResponse result = _DeviceCommInstance.SetContinuousUploadState(Selbera.Comm.Data.Common.OpenCloseState.Close);
                        if (result.IsCorrect)
                        {
                            return;
                        }
                        return;
                    }

                    if (SyncDataUploadThread != null)
                    {
                        SyncDataUploadThread.Abort();
                        // Clearing the field lets a later StartPostbackData create a new thread.
                        SyncDataUploadThread = null;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        #endregion

        #region Communication Parameter setting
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

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            // Builds the CommSettings that Open needs from the mode the config names; any other
            // mode leaves the current settings untouched. Errors from parsing the network address,
            // the port or the MAC address are not caught here and reach the caller.
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                // The port name comes from the config. Baud rate, data bits, stop bits and parity
                // come from _SerialPortConfig, which is the config's own serial settings when
                // given and otherwise the ones loaded in the constructor.
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                SocketCommSettings socketComm = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                socketComm.MaxConnectRetryCount = 4;
                ISolutionDeviceInterface.CommSettings = socketComm;
            }
            else if (config.CommunicationMode == CommunicationMode.Bluetooth)
            {

                // IsBLEDevice picks the settings type. False builds BLECommSettings in BLE work
                // mode from the MAC address. True builds BLEDCommSettings in BLED mode, which also
                // takes BLEDSerialPort. Both use the same two UUID strings and AdvVersion.
                if (!config.IsBLEDevice)
                {
                    // The MAC text has its colons removed and is read as hexadecimal, so
                    // 00:1A:2B:3C:4D:5E becomes 0x001A2B3C4D5E. A null address throws at Replace,
                    // and a non-hex character throws at Parse.
                    BLECommSettings bleComm = new BLECommSettings(ulong.Parse(config.BLEMacAddress.Replace(":", ""), System.Globalization.NumberStyles.HexNumber), "af661820-d14a-4b21-90f8-54d58f8614f0", "1b6b9415-ff0d-47c2-9444-a5032f727b2d", config.AdvVersion);
                    bleComm.WorkMode = CommMode.BLE;
                    ISolutionDeviceInterface.CommSettings = bleComm;
                }
                else
                {
                    BLEDCommSettings bleComm = new BLEDCommSettings(config.BLEDSerialPort, ulong.Parse(config.BLEMacAddress.Replace(":", ""), System.Globalization.NumberStyles.HexNumber), "af661820-d14a-4b21-90f8-54d58f8614f0", "1b6b9415-ff0d-47c2-9444-a5032f727b2d", config.AdvVersion);
                    bleComm.WorkMode = CommMode.BLED;
                    ISolutionDeviceInterface.CommSettings = bleComm;
                }
            }
        }
        #endregion

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // Reports true only for IPressureGauge. Every other type, including the calibration
            // interface this class also implements, gives false.
            if (type == typeof(IPressureGauge))
                return true;
            else
                return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        #endregion

        #region IDevice impletement

        int IDevice.DeviceAddress
        {
            // Comes from the comm instance, so it needs Open first. SetDeviceAddress does not
            // change it.
            get { return _DeviceCommInstance.Address; }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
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
            get { return _DeviceCommInstance; }
        }

        private CommSettings _CommSettings;
        CommSettings IDevice.CommSettings
        {
            get { return _CommSettings; }
            set { _CommSettings = value; }
        }

        bool IDevice.Online
        {
            // Reflects the live link state of the comm instance, not merely whether Open was
            // called.
            get { return _DeviceCommInstance.Connected; }
        }

        bool IDevice.Enabled
        {
            get
            {
                // Passes straight through to the comm instance. CommInstance_DataReceived returns
                // early while this is false.
                return _DeviceCommInstance.Enabled;
            }
            set
            {
                _DeviceCommInstance.Enabled = value;
            }
        }

        bool IDevice.Open()
        {
            // The missing-settings exception is thrown before the try, so it reaches the caller.
            // Every later failure is logged and turned into false.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }

            try
            {
                // A still-connected earlier instance is closed first, so its link is released
                // before a new object is built on the same settings.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();

                // The field is typed DPG2SCPIBase, but the concrete command object created is
                // DPG3SCPI.
                _DeviceCommInstance = new DPG3SCPI(ISolutionDeviceInterface.CommSettings);
                // Bluetooth links, in both BLE and BLED work modes, get their own receive-idle and
                // request timeouts of 500 and 1000. Serial and network links keep whatever the new
                // instance starts with.
                if (_DeviceCommInstance.CommInstance.Settings.WorkMode == CommMode.BLE || _DeviceCommInstance.CommInstance.Settings.WorkMode == CommMode.BLED)
                {
                    _DeviceCommInstance.Policy.ReceiveIdleTimeOut = 500;
                    _DeviceCommInstance.Policy.RequestTimeOut = 1000;
                }
                // Set on every open, whatever the link type.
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
            // Dereferences the comm instance, so Open must have run before this.
            _DeviceCommInstance.Close();
        }

        /// <summary>
        /// Set by RegisterAsyncReceivedHandler and cleared by UnRegisiterAsyncReceivedHandler.
        /// StartPostbackData, StopDataRecieve and CommInstance_DataReceived all branch on it.
        /// </summary>
        private bool _IsASyncReceived = false;
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        /// <summary>
        /// True only while CommInstance_DataReceived is processing a buffer. Because the lock is
        /// reentrant, this flag is what turns away a nested call on the thread that is already
        /// inside.
        /// </summary>
        private bool _IsHandlingAsyncMessage = false;
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag is raised before subscribing, so the IsASyncReceived check does not discard
            // the first event. It subscribes to the comm instance that exists now, so it must run
            // after Open.
            _IsASyncReceived = true;
            this.ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        /// <summary>
        /// Holds the text received after the last NUL separator, the start of a frame whose end has
        /// not yet arrived. It is prepended to the next read.
        /// </summary>
        private string MemoryStr = string.Empty;

        /// <summary>
        /// Turns raw bytes pushed by the device into readings. Each call reads what is available,
        /// decodes it with the link's encoding, joins it to the leftover text and splits on NUL. It
        /// then raises OnInstrumentComm once per complete frame of at least 16 characters.
        /// Subscribers run while _lock is held.
        /// </summary>
        private void CommInstance_DataReceived()
        {
            lock (_lock)
            {
                // These three checks return before anything is read or MemoryStr is touched. They
                // cover a disabled device, an unregistered handler and a nested call.
                if (!this.ISolutionDeviceInterface.Enabled)
                    return;

                if (!this.ISolutionDeviceInterface.IsASyncReceived)
                    return;

                if (this.ISolutionDeviceInterface.IsHandlingAsyncMessage)
                    return;

                try
                {
                    _IsHandlingAsyncMessage = true;
                    string str = MemoryStr;
                    // When nothing is available, str starts from MemoryStr and keeps its tail, so
                    // a spurious event neither drops nor duplicates buffered text.
                    if (ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Available > 0)
                    {
                        byte[] buf = null;
                        int readBytes = ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Read(out buf);

                        if (readBytes > 0)
                        {
                            // Decodes only this read. The next line joins the leftover in front,
                            // so a frame split across two reads is rebuilt whole.
                            str = this.ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Settings.Encoding.GetString(buf);
                            // Add memory string
                            str = MemoryStr + str;
                            // Cleared because its text now lives in str. It is set again below
                            // from whatever follows the last NUL.
                            MemoryStr = string.Empty;
                        }
                        else
                        {
                            // A zero-byte read falls back to the leftover text alone, the same as
                            // when nothing was available.
                            str = MemoryStr;
                        }
                    }

                    if (str.Contains("\0"))
                    {
                        // Split keeps a trailing empty piece when str ends with NUL, so the last
                        // element is the incomplete tail, possibly empty. For example, A\0B\0C
                        // gives frames A and B and leaves C as the new leftover. A\0 gives frame A
                        // and an empty leftover.
                        string[] datas = str.Split('\0');

                        // Cache the last string
                        MemoryStr = datas[datas.Length - 1];
                        // Runs over every piece except the last, which is the leftover just
                        // stored.
                        for (int i = 0; i < datas.Length - 1; i++)
                        {
                            string data = datas[i];

                            // At least string length 16
                            if (data.Length < 16)
                                continue;

                            Cal2.MetrologyBase.Pressure pressure = Cal2.MetrologyBase.Pressure.Empty;
                            // The frame layout is fixed: characters 2 to 10 hold the value and 11
                            // to 15 the unit, each with spaces removed. For example, *P followed
                            // by " 101.3250" and "  kPa" is 16 characters and gives P = 101.325
                            // and SUnit = kPa. Frames of 16 or more characters that do not start
                            // with *P are still reported, carrying Pressure.Empty.
                            if (data.StartsWith("*P"))
                            {
                                // double.Parse uses the invariant culture, so a decimal point in the
                                // value does not depend on the machine's locale. A parse failure is
                                // caught below and drops the rest of this buffer.
                                pressure.P = double.Parse(data.Substring(2, 9).Replace(" ", ""), CultureInfo.InvariantCulture);
                                pressure.SUnit = data.Substring(11, 5).Replace(" ", "");
                            }

                            if (_OnInstrumentComm != null)
                            {
                                // Raised under _lock, once per frame, each time with a
                                // single-element list.
                                _OnInstrumentComm.Invoke(this, new List<Cal2.MetrologyBase.MeasureValue.MeasureValueBase>() { pressure });
                            }
                        }
                    }
                    else
                    {
                        // No separator has arrived yet, so the whole text is a partial frame and
                        // is kept for the next event.
                        MemoryStr = str;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                finally
                {
                    // Cleared in finally, so a parse failure does not leave every later event
                    // turned away by the IsHandlingAsyncMessage check.
                    _IsHandlingAsyncMessage = false;
                }
            }
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // A new delegate for the same method and target compares equal to the one added
            // earlier, so this removes that subscription from the current comm instance before the
            // flag is cleared.
            this.ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived = false;
        }

        System.Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            // Tells callers to use the IPressureGauge members to show range information for this
            // device.
            get { return typeof(IPressureGauge); }
        }
        #endregion

        #region IDisposable impletement
        /// <summary>
        /// A running polling thread is stopped, then the underlying comm instance is disposed.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (SyncDataUploadThread != null)
            {
                SyncDataUploadThread.Abort();
                SyncDataUploadThread = null;
            }

            if (_DeviceCommInstance != null)
            {
                _DeviceCommInstance.CommInstance.Dispose();
            }
        }
        #endregion

        #region IPressureModuleUserCalibration impletement

        /// <summary>
        /// Starts true, and nothing in this class changes it.
        /// </summary>
        private bool _IsSupportWriteDirect = true;
        bool IPressureModuleUserCalibration.IsSupportWriteDirect
        {
            get { return _IsSupportWriteDirect; }
        }

        /// <summary>
        /// Starts true. UserCalibraionInitialize is the only place that changes it, setting it
        /// false for absolute modules.
        /// </summary>
        private bool _IsSupportCancelZero = true;
        /// <summary>
        /// support CancelZero means You don't perform a zero calibration, and which can be cancel
        /// </summary>
        bool IPressureModuleUserCalibration.IsSupportCancelZero
        {
            get { return _IsSupportCancelZero; }
        }

        /// <summary>
        /// Starts true, and nothing in this class changes it.
        /// </summary>
        private bool _IsSupportGetHistoryCalibraionData = true;
        /// <summary>
        /// support GetCalibraionData, histroy data, not last calibration
        /// </summary>
        bool IPressureModuleUserCalibration.IsSupportGetHistoryCalibraionData
        {
            get { return _IsSupportGetHistoryCalibraionData; }
        }

        /// <summary>
        /// If support this function, don't user CalDate and NextCalDate in "IPressureModuleUserCalibration".
        /// </summary>
        private bool _IsSupportCalibrationReminder = false;

        bool IPressureModuleUserCalibration.UserCalibraionInitialize()
        {
            // Must run before GetCalibraionData and SaveAndCancelCalibraion, because it turns on
            // _IsSupportCalibrationReminder, which moves both onto the device's reminder commands.
            // It refreshes cancel-zero support from the module's pressure type; if the range query
            // fails, that flag keeps its earlier value. It returns true whenever it does not
            // throw, and it catches no exceptions.
            lock (_lock)
            {
                iResponse<Selbera.Comm.Data.Common.PressureRangeDetailedInfo> result = _DeviceCommInstance.FW_IPM.GetPressureRangeDetailedInfo();
                if (result != null && result.IsCorrect)
                {
                    _IsSupportCancelZero = result.Result.Type != Selbera.Comm.Data.Common.PressureType.Absolute;
                }

                _IsSupportCalibrationReminder = true;

                return true;
            }
        }

        bool IPressureModuleUserCalibration.RestoreCalibrationData()
        {
            lock (_lock)
            {
                try
                {
                    // Asks the module to reset its user calibration. A rejected command and a
                    // logged exception both give false.
                    return _DeviceCommInstance.FW_IPM.PCal_UserReset().IsCorrect;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        bool IPressureModuleUserCalibration.CancleZero()
        {
            lock (_lock)
            {
                try
                {
                    // Sends the module's cancel-zero command. This method does not itself check
                    // IsSupportCancelZero.
                    return _DeviceCommInstance.FW_IPM.CanclePressureZero().IsCorrect;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        bool IPressureModuleUserCalibration.AbsModuleZero(Cal2.MetrologyBase.PressureCalibrationPointData calData)
        {
            lock (_lock)
            {
                try
                {
                    // Null data, or a missing ActualValue or ReferenceValue, returns false without
                    // contacting the device. Only ReferenceValue and the unit parsed from StrUnit
                    // are sent.
                    if ((calData == null) || !(calData.ActualValue.HasValue) || !(calData.ReferenceValue.HasValue))
                        return false;

                    return _DeviceCommInstance.FW_IPM.AbsolutePressureZero(new DPS_EXPressureData(calData.ReferenceValue.Value, Selbera.Domain.Unit.Parse(calData.StrUnit))).IsCorrect;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        Cal2.MetrologyBase.PressureCalibrationData IPressureModuleUserCalibration.GetCalibraionData()
        {
            // Returns null unless the module reports an active user calibration with two or three
            // items. Dates come from the reminder commands once UserCalibraionInitialize has run;
            // otherwise they come from the user date string parsed by DateTime.TryParse under the
            // current culture. Dates that do not parse are left unset. Points are then read one at
            // a time.
            lock (_lock)
            {
                try
                {
                    // first of all check calibration data exists
                    iResponse<Selbera.Comm.Data.Common.PressureCalState> stateInfo = _DeviceCommInstance.FW_IPM.PCAL_GetState();
                    if (stateInfo.IsCorrect && stateInfo.Result.IsUCal)
                    {
                        int calItemCount = stateInfo.Result.CalItemCount;
                        if (calItemCount != 3 && calItemCount != 2)
                        {
                            return null;
                        }

                        Cal2.MetrologyBase.PressureCalibrationData calData = new Cal2.MetrologyBase.PressureCalibrationData();

                        // calibration reminder
                        if (_IsSupportCalibrationReminder)
                        {
                            // reminder on device
                            iResponse<CalReminderInfo> reminderInfo = _DeviceCommInstance.GetCalReminderInfo();
                            if (reminderInfo.IsCorrect && reminderInfo.Result != null)
                            {
                                DateTime dtCalDate = DateTime.MinValue;
                                // TryParseExact accepts only an eight-digit year, month and day
                                // string. Any other text leaves CalibrationDate unset.
                                if (!string.IsNullOrEmpty(reminderInfo.Result.LastCalDate) && DateTime.TryParseExact(reminderInfo.Result.LastCalDate, "yyyyMMdd", null, DateTimeStyles.None, out dtCalDate))
                                {
                                    calData.CalibrationDate = dtCalDate;
                                }

                                DateTime dtNextCalDate = DateTime.MinValue;
                                if (!string.IsNullOrEmpty(reminderInfo.Result.NextCalDate) && DateTime.TryParseExact(reminderInfo.Result.NextCalDate, "yyyyMMdd", null, DateTimeStyles.None, out dtNextCalDate))
                                {
                                    calData.NextCalibrationDate = dtNextCalDate;
                                }
                            }
                        }
                        else
                        {
                            // cal date
                            iResponse<string> userDate = _DeviceCommInstance.FW_IPM.PCal_GetUserDate();
                            if (userDate.IsCorrect && !string.IsNullOrEmpty(userDate.Result))
                            {
                                DateTime dtUserDate = DateTime.MinValue;
                                if (DateTime.TryParse(userDate.Result, out dtUserDate))
                                {
                                    calData.CalibrationDate = dtUserDate;
                                }
                            }
                        }

                        calData.Datas = new System.Collections.ObjectModel.ObservableCollection<Cal2.MetrologyBase.PressureCalibrationPointData>();
                        // Indexes start at 1 and map to calibration items the same way
                        // SetCalibrationData maps them. With three points, 1 is Zero, 2 is Cal1
                        // and 3 is Cal2. With two points there is no Zero item, so 1 is Cal1 and 2
                        // is Cal2.
                        for (int i = 1; i <= calItemCount; i++)
                        {
                            PressureCalItem calItem = PressureCalItem.Zero;
                            if (calItemCount == 2)
                            {
                                switch (i)
                                {
                                    case 1:
                                        calItem = PressureCalItem.Cal1;
                                        break;
                                    case 2:
                                        calItem = PressureCalItem.Cal2;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else
                            {
                                switch (i)
                                {
                                    case 1:
                                        calItem = PressureCalItem.Zero;
                                        break;
                                    case 2:
                                        calItem = PressureCalItem.Cal1;
                                        break;
                                    case 3:
                                        calItem = PressureCalItem.Cal2;
                                        break;
                                    default:
                                        break;
                                }
                            }

                            // calibratin point data
                            iResponse<PressureCalData> point = _DeviceCommInstance.FW_IPM.PCal_GetUserPoint(calItem);
                            // A point the module refuses is skipped, so Datas can hold fewer
                            // entries than calItemCount, but each kept entry keeps its original
                            // Index.
                            if (point.IsCorrect)
                            {
                                calData.Datas.Add(new Cal2.MetrologyBase.PressureCalibrationPointData()
                                {
                                    Index = i,
                                    ReferenceValue = point.Result.StandardValue,
                                    ActualValue = point.Result.MeasureValue,
                                    StrUnit = point.Result.Unit.Display
                                });
                            }
                        }

                        return calData;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }

                // Reached when the state query fails, no user calibration is active, or an
                // exception was logged.
                return null;
            }
        }

        /// <summary>
        /// Single-point calibration is offered only for absolute modules. The call runs under
        /// _lock and throws if range info is null.
        /// </summary>
        List<Cal2.MetrologyBase.PressureModuleCalibrationType> IPressureModuleUserCalibration.GetSupportedCalibrationType()
        {
            lock (_lock)
            {
                iResponse<Selbera.Comm.Data.Common.PressureRangeDetailedInfo> info = _DeviceCommInstance.FW_IPM.GetPressureRangeDetailedInfo();
                if (info.IsCorrect && info.Result.Type == Selbera.Comm.Data.Common.PressureType.Absolute)
                {
                    return new List<Cal2.MetrologyBase.PressureModuleCalibrationType>() { Cal2.MetrologyBase.PressureModuleCalibrationType.MultiPoint, Cal2.MetrologyBase.PressureModuleCalibrationType.SinglePoint };
                }
                else
                {
                    return new List<Cal2.MetrologyBase.PressureModuleCalibrationType>() { Cal2.MetrologyBase.PressureModuleCalibrationType.MultiPoint };
                }
            }
        }

        /// <summary>
        ///  Default calibration points of P26
        /// </summary>
        List<Cal2.MetrologyBase.PressureCalibrationPointData> IPressureModuleUserCalibration.GetDefaultCalibrationPoints(Cal2.MetrologyBase.PressureModuleCalibrationType type)
        {
            lock (_lock)
            {
                try
                {
                    // Builds set points from the module's own range. MultiPoint values come from
                    // the helper in kPa, are converted into the range unit and numbered from 1,
                    // with SetPointValue equal to ReferenceValue. Any other type gives one point
                    // at 100 kPa in the range unit, so a range in bar gets 1 bar. An empty list is
                    // returned when the query fails, the range is empty, or an exception is
                    // logged.
                    iResponse<Selbera.Comm.Data.Common.PressureRangeDetailedInfo> result = _DeviceCommInstance.FW_IPM.GetPressureRangeDetailedInfo();
                    if (result.IsCorrect && !result.Result.Range.IsEmpty())
                    {
                        Selbera.Domain.Mechanics.PressureRange range = result.Result.Range;

                        if (type == Cal2.MetrologyBase.PressureModuleCalibrationType.MultiPoint)
                        {
                            List<Selbera.Domain.Mechanics.PressureRange> ranges = new List<Selbera.Domain.Mechanics.PressureRange>() { range };
                            if (ranges.Count > 0)
                            {
                                List<Double> defaultPointValues = Cal2.Device.Base.PressureCalibrationPointHelper.GetDefaultCalibrationPointsWithkPa(ranges, result.Result.Type);

                                List<Cal2.MetrologyBase.PressureCalibrationPointData> pointValues = new List<Cal2.MetrologyBase.PressureCalibrationPointData>();
                                for (int i = 1; i <= defaultPointValues.Count; i++)
                                {
                                    double value = Cal2.MetrologyBase.UnitConverter.TransferUnit(defaultPointValues[i - 1], Cal2.MetrologyBase.PressureUnit.kPa, range.Unit.ToACal());
                                    pointValues.Add(new Cal2.MetrologyBase.PressureCalibrationPointData() { Index = i, SetPointValue = value, ReferenceValue = value, StrUnit = range.Unit.Display });
                                }
                                return pointValues;
                            }
                        }
                        else
                        {
                            double value = Cal2.MetrologyBase.UnitConverter.TransferUnit(100.0, Cal2.MetrologyBase.PressureUnit.kPa, range.Unit.ToACal());
                            return new List<Cal2.MetrologyBase.PressureCalibrationPointData>() { new Cal2.MetrologyBase.PressureCalibrationPointData() { Index = 1, SetPointValue = value, ReferenceValue = value, StrUnit = range.Unit.Display } };
                        }
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }

                return new List<Cal2.MetrologyBase.PressureCalibrationPointData>();
            }
        }

        Cal2.MetrologyBase.Pressure IPressureModuleUserCalibration.GetOriginalValue()
        {
            lock (_lock)
            {
                try
                {
                    // Reads the module's pre-validation measurement. Unlike GetPressure, it
                    // carries the unit's Display text. A null or rejected result, or an exception,
                    // gives Pressure.Empty.
                    iResponse<DPS_EXPressureData> actVal = _DeviceCommInstance.FW_IPM.PCal_GetValidateBeforeData();
                    if (actVal.IsCorrect && actVal.Result != null)
                    {
                        double value = actVal.Result.MeasureValue;
                        Selbera.Domain.Unit unit = actVal.Result.Unit;
                        return new Cal2.MetrologyBase.Pressure(value, unit.Display);
                    }
                    return Cal2.MetrologyBase.Pressure.Empty;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return Cal2.MetrologyBase.Pressure.Empty;
                }
            }
        }

        bool IPressureModuleUserCalibration.StartCalibration(int pointCount)
        {
            lock (_lock)
            {
                try
                {
                    //Cancel last calibration before start a new one.
                    _DeviceCommInstance.FW_IPM.PCal_UserCancel();
                    // The cancel result above is ignored, so the start command is sent even when
                    // no calibration was in progress. Only the start command's result is returned.
                    return _DeviceCommInstance.FW_IPM.PCal_UserStart().IsCorrect;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        bool IPressureModuleUserCalibration.SetCalibrationData(Cal2.MetrologyBase.PressureCalibrationPointData calData, int pointsCount)
        {
            // These checks run before taking _lock, so malformed input is rejected without waiting
            // for the device.
            if ((calData == null) || !(calData.ActualValue.HasValue) || !(calData.ReferenceValue.HasValue))
                return false;

            lock (_lock)
            {
                try
                {
                    // Only two- and three-point calibrations are accepted, and Index must fit the
                    // count. With two points, Index 3 reaches the default branch and returns
                    // false. For example, Index 2 of 3 writes Cal1, while Index 2 of 2 writes
                    // Cal2.
                    if (pointsCount != 3 && pointsCount != 2)
                    {
                        return false;
                    }

                    if (calData.Index < 1 || calData.Index > 3)
                    {
                        return false;
                    }

                    PressureCalItem calItem = PressureCalItem.Zero;
                    if (pointsCount == 2)
                    {
                        switch (calData.Index)
                        {
                            case 1:
                                calItem = PressureCalItem.Cal1;
                                break;
                            case 2:
                                calItem = PressureCalItem.Cal2;
                                break;
                            default:
                                return false;
                        }
                    }
                    else
                    {
                        switch (calData.Index)
                        {
                            case 1:
                                calItem = PressureCalItem.Zero;
                                break;
                            case 2:
                                calItem = PressureCalItem.Cal1;
                                break;
                            case 3:
                                calItem = PressureCalItem.Cal2;
                                break;
                            default:
                                return false;
                        }
                    }

                    // ActualValue goes to MeasureValue and ReferenceValue to StandardValue, the
                    // reverse of the mapping in GetCalibraionData. One unit parsed from StrUnit
                    // applies to both values.
                    PressureCalData pressureCalData = new PressureCalData()
                    {
                        CalItem = calItem,
                        MeasureValue = calData.ActualValue.Value,
                        StandardValue = calData.ReferenceValue.Value,
                        Unit = Selbera.Domain.Unit.Parse(calData.StrUnit)
                    };

                    return _DeviceCommInstance.FW_IPM.PCal_SetUserPoint(pressureCalData).IsCorrect;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        bool IPressureModuleUserCalibration.SaveAndCancelCalibraion(DateTime lastCalDate, DateTime nextCalDate)
        {
            lock (_lock)
            {
                try
                {
                    // Only the save result decides the return value. The date write and, when
                    // reminders are on, the reminder write follow without checks on their results.
                    // The date is formatted yyyy/MM/dd with the invariant culture, so its
                    // separators do not follow the machine's locale.
                    iResponse result = _DeviceCommInstance.FW_IPM.PCal_UserSave();
                    if (result.IsCorrect)
                    {
                        _DeviceCommInstance.FW_IPM.PCal_SetUserDate(lastCalDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture));

                        if (_IsSupportCalibrationReminder)
                        {
                            _DeviceCommInstance.SetCalReminderInfo(lastCalDate, nextCalDate);
                        }
                        return true;
                    }
                    return false;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        bool IPressureModuleUserCalibration.CancelCalibration()
        {
            lock (_lock)
            {
                try
                {
                    // Discards the calibration in progress on the module and reports whether the
                    // command was accepted.
                    return _DeviceCommInstance.FW_IPM.PCal_UserCancel().IsCorrect;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        bool IPressureModuleUserCalibration.SetCalibrationDate(DateTime lastCalDate, DateTime nextCalDate)
        {
            lock (_lock)
            {
                // Unlike SaveAndCancelCalibraion, this writes the reminder whether or not
                // UserCalibraionInitialize has run, and it returns only the reminder write's
                // result. The user date write is not checked, and exceptions are not caught here.
                _DeviceCommInstance.FW_IPM.PCal_SetUserDate(lastCalDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture));
                return _DeviceCommInstance.SetCalReminderInfo(lastCalDate, nextCalDate).IsCorrect;
            }
        }

        #endregion
    }
}
