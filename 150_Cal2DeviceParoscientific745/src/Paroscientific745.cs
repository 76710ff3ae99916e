/*
 * Adapts a pressure instrument, driven through the communication library's device object in
 * _DeviceCommInstance, to the Cal2 interfaces for solution devices, digital barometers, pressure
 * gauges and fast reading. InitializeCommunication fills CommSettings for a serial port or a
 * network socket, and Open builds the library device from those settings. Most query methods send
 * one request under _lock and map the library response to Cal2 Pressure or PressureRange values.
 * Fast reading switches the instrument to continuous upload and registers a data-received handler.
 * That handler reassembles CRLF-terminated lines, parses pressure values and queues them in
 * cachePressures under _lock2, and callers drain the queue with the GetUnreading methods. Without
 * the async handler, StartPostbackData polls on a background thread and pushes each reading
 * through the OnInstrumentComm event.
 */
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.ParoscientificBarometer;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading;
using Cal2.Exceptions;

namespace Cal2.Device.Paroscientific745
{
    /// <summary>
    /// Paroscientific745
    /// </summary>  
    [ConfigurableDevice("4000")]
    public class Paroscientific745 : ISolutionDevice, IDigitalBarometer, IFastReadingPressure, IMeasuringCapability, IPressureGauge
    {
        /// <summary>
        /// Points at this instance so explicit interface members can be reached through the
        /// interface without a cast at each use.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;

        /// <summary>
        /// Created anew by Open; members that dereference it (Online, Enabled, Close, Dispose,
        /// IsExist and the queries) require Open to have run first.
        /// </summary>
        private Selbera.Comm.Devices.ParoscientificBarometer.Paroscientific745 _DeviceCommInstance = null;
        private CommSettings _CommSettings;
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// Serializes request-and-response commands to the instrument so two queries never
        /// interleave on the line.
        /// </summary>
        private object _lock = new object();
        /// <summary>
        /// Guards the asynchronous receive path: the carry-over text, cachePressures, lastTime, and
        /// starting or stopping data upload.
        /// </summary>
        private object _lock2 = new object();
        /// <summary>
        /// Set by RegisterAsyncReceivedHandler and cleared on unregistering; StartPostbackData and
        /// StopDataRecieve branch on it to choose continuous upload or polling.
        /// </summary>
        private bool _IsASyncReceived;
        /// <summary>
        /// Re-entry guard for CommInstance_DataReceived, set while one chunk is processed and
        /// cleared in its finally block.
        /// </summary>
        private bool _IsHandlingAsyncMessage;

        /// <summary>
        /// Holds the text after the last CRLF of the previous chunk, so a line split across two
        /// reads is joined before parsing.
        /// </summary>
        private string MemoryStr = string.Empty;

        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;

        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("Paroscientific745");

        private DeviceDataReceivedHandler _OnInstrumentComm;

        public Paroscientific745()
        {
            this.ISolutionDeviceInterface = this;
            // Replaces the default config from the field initializer with the one stored for this
            // device; InitializeCommunication may replace it again.
            this._SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("Paroscientific745");
        }

        int IDevice.DeviceAddress
        {
            get { return 0; }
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
            get { return this._DeviceCommInstance; }
        }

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
            get { return this._DeviceCommInstance.Connected; }
        }

        bool IDevice.Enabled
        {
            get { return this._DeviceCommInstance.Enabled; }
            set { this._DeviceCommInstance.Enabled = value; }
        }

        bool IDevice.Open()
        {
            // Checked outside the try so the missing-settings exception reaches the caller instead
            // of being logged and turned into false.
            if (((IDevice)this).CommSettings == null)
                throw new MissingCommSettingException("please set communication parameter before connecting");
            try
            {
                // A connected instance is closed before being replaced, so the old port or socket
                // is released before the new one opens.
                if (this._DeviceCommInstance != null && this._DeviceCommInstance.Connected)
                    this._DeviceCommInstance.Close();

                // A fresh library device is built from the current settings on every Open, so
                // settings changed since the last Open take effect here.
                this._DeviceCommInstance = new Selbera.Comm.Devices.ParoscientificBarometer.Paroscientific745(((IDevice)this).CommSettings);
                this._DeviceCommInstance.RetryCount = 2;
                return this._DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                // Any failure while closing, constructing or opening is logged and reported as
                // false rather than thrown.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        {
        }

        void IDevice.Close()
        {
            this._DeviceCommInstance.Close();
        }

        bool IDevice.IsASyncReceived
        {
            get { return this._IsASyncReceived; }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return this._IsHandlingAsyncMessage; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            // The flag is set before subscribing, so a chunk that arrives at once is not dropped
            // by the IsASyncReceived guard in the handler.
            this.ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // Unsubscribing comes first, so no new event starts between the flag being cleared and
            // the handler being removed.
            this.ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }

        /// <summary>
        /// Runs for each data event while fast reading is active. It reads what is available,
        /// prepends the carry-over, splits on CRLF and handles each complete line; the last piece
        /// becomes the new carry-over. Example: carry-over "*0001_10" plus read "13.25\r\n*00"
        /// gives parts "*0001_1013.25" and "*00"; the first yields 1013.25 and "*00" waits for the
        /// next chunk.
        /// </summary>
        private void CommInstance_DataReceived()
        {
            lock (_lock2)
            {
                // Events are ignored while the device is disabled, when the async handler is not
                // registered, or while a previous chunk is still being handled.
                if (!this.ISolutionDeviceInterface.Enabled) return;
                if (!this.ISolutionDeviceInterface.IsASyncReceived) return;
                if (this.ISolutionDeviceInterface.IsHandlingAsyncMessage) return;
                try
                {
                    this._IsHandlingAsyncMessage = true;
                    string s = MemoryStr;
                    // When nothing is available the carry-over alone is processed, so a line
                    // completed earlier is still handled.
                    if (this.ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Available > 0)
                    {
                        byte[] datas = null;
                        int readCount = this.ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Read(out datas);
                        if (readCount > 0)
                        {
                            // Bytes are decoded with the connection's configured encoding; the
                            // carry-over is then emptied because it is now part of s.
                            s = this.ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Settings.Encoding.GetString(datas);
                            s = MemoryStr + s;
                            MemoryStr = string.Empty;
                        }
                        else
                        {
                            s = MemoryStr;
                        }
                    }

                    if (s.Contains("\r\n"))
                    {
                        string[] temp = s.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                        // When s ends with CRLF this last piece is empty, so the carry-over is
                        // cleared.
                        MemoryStr = temp[temp.Length - 1];
                        for (int i = 0; i < temp.Length - 1; i++)
                        {
                            string str = temp[i];
                            // Lines shorter than five characters are dropped and raise no event.
                            if (str.Length >= 5)
                            {
                                Pressure pressure = Pressure.Empty;
                                // Only lines with this five-character prefix are parsed; longer
                                // lines without it still reach the event below, carrying
                                // Pressure.Empty.
                                if (str.StartsWith("*0001"))
                                {
                                    string valueField = str.Substring(5, str.Length - 5);
                                    // An optional underscore right after the prefix is stripped,
                                    // so "*0001_1013.25" and "*00011013.25" both parse to 1013.25.
                                    if (valueField.StartsWith("_"))
                                    {
                                        valueField = valueField.Substring(1, valueField.Length - 1);
                                    }
                                    // Double.Parse uses the invariant culture. A parse failure
                                    // throws into the catch below, which logs it and abandons the
                                    // rest of this chunk; that chunk's carry-over has already been
                                    // stored.
                                    pressure.P = Double.Parse(valueField, System.Globalization.CultureInfo.InvariantCulture);
                                    // Parsed values take the unit name last set by the
                                    // fast-reading overload, "hPa" by default, not a unit read
                                    // from the line.
                                    pressure.SUnit = _UnitName;
                                    // Infinite or NaN values, and values whose Unit is empty, skip
                                    // both the cache and the event.
                                    if (Double.IsInfinity(pressure.P) || Double.IsNaN(pressure.P))
                                    {
                                        continue;
                                    }

                                    if (Unit.IsEmpty(pressure.Unit))
                                    {
                                        continue;
                                    }

                                    // Queued for the GetUnreading methods, which drain the list
                                    // under the same lock.
                                    cachePressures.Add(pressure);
                                }

                                if (_OnInstrumentComm != null)
                                {
                                    // Raised on the thread that delivers the data event, while
                                    // _lock2 is still held.
                                    _OnInstrumentComm(this, new List<MeasureValueBase>() { pressure });
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without a CRLF the whole text, old carry-over plus the new bytes, is
                        // kept for the next event.
                        MemoryStr = s;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                finally
                {
                    // Cleared in finally so an exception in one chunk does not block every later
                    // event.
                    this._IsHandlingAsyncMessage = false;
                }
            }
        }

        void IDisposable.Dispose()
        {
            // Stops the polling thread if one is running before disposing the comm instance, which
            // Open must have created.
            if (SyncDataUploadThread != null)
            {
                SyncDataUploadThread.Abort();
                SyncDataUploadThread = null;
            }

            this._DeviceCommInstance.CommInstance.Dispose();
        }

        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(IPressureGauge); }
        }

        string ISolutionDevice.DeviceID
        {
            get { return "Paroscientific745"; }
        }

        System.Collections.Generic.List<ISolutionDevice> ISolutionDevice.ISubDevices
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
                // When the instrument answers, SetPI(90) is sent before reporting true, all under
                // _lock so it does not interleave with other commands.
                if (this._DeviceCommInstance.IsExist())
                {
                    this._DeviceCommInstance.SetPI(90);
                    return true;
                }
                return false;
            }
        }

        Cal2.Device.Base.DeviceInfo.DeviceInfoBase ISolutionDevice.DeviceInfo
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
            get { return false; }
        }

        Cal2.Device.Base.ErrorMessage.DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                // A new collection is built on every read, so anything added to a returned
                // collection is not seen by later reads.
                return new DeviceErrorMessageCollection(1);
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
                return "Paroscientific 745";
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                // A failed version query returns an empty string rather than throwing.
                iResponse<string> resp = this._DeviceCommInstance.GetVersion();
                if (resp.IsCorrect)
                {
                    return resp.Result;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return true;
        }

        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
                return true;
        }

        bool ISolutionDevice.LostTrouble()
        {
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
            add { this._OnInstrumentComm += value; }
            remove { this._OnInstrumentComm -= value; }
        }

        /// <summary>
        /// Milliseconds between polls of the thread started by StartPostbackData; the loop reads it
        /// on every pass, so a change applies from the next pause.
        /// </summary>
        private int _SyncReceiveInterval = 300;
        int ISolutionDevice.SyncReceiveInterval
        {
            get { return this._SyncReceiveInterval; }
            set { this._SyncReceiveInterval = value; }
        }

        /// <summary>
        /// Polling thread used only when no async handler is registered; null means none is
        /// running.
        /// </summary>
        private Thread SyncDataUploadThread;
        void ISolutionDevice.StartPostbackData()
        {
            lock (this._lock2)
            {
                // With the async handler registered, the instrument is switched to continuous
                // upload; a failed request is retried once after 300 ms, and the retry's result is
                // not checked.
                if (((IDevice)this).IsASyncReceived)
                {
                    iResponse resp = this._DeviceCommInstance.SetContinuousUploadState(OpenCloseState.Open);
                    if (resp.IsCorrect)
                        return;
                    Thread.Sleep(300);
                    this._DeviceCommInstance.SetContinuousUploadState(OpenCloseState.Open);
                }
                else
                {
                    // Otherwise a single background thread polls GetPressure after each interval
                    // and raises OnInstrumentComm; a second call while it runs does nothing, and
                    // it does not keep the process alive.
                    if (this.SyncDataUploadThread == null)
                    {
                        this.SyncDataUploadThread = new Thread(() =>
                        {
                            while (true)
                            {
                                Thread.Sleep(this._SyncReceiveInterval);
                                Pressure pressure = ((IPressureGauge)this).GetPressure();
                                if (_OnInstrumentComm != null)
                                {
                                    _OnInstrumentComm(this, new List<MeasureValueBase>() { pressure });
                                }
                            }
                        });

                        this.SyncDataUploadThread.IsBackground = true;
                        this.SyncDataUploadThread.Start();
                    }
                }
            }

        }

        void ISolutionDevice.StopDataRecieve()
        {
            lock (this._lock2)
            {
                if (((IDevice)this).IsASyncReceived)
                {
                    // Closing continuous upload mirrors the start path: one retry after 300 ms,
                    // and SetPI(90) is sent in both outcomes.
                    iResponse resp = this._DeviceCommInstance.SetContinuousUploadState(OpenCloseState.Close);
                    if (resp.IsCorrect)
                    {
                        this._DeviceCommInstance.SetPI(90);
                        return;
                    }
                    Thread.Sleep(300);
                    this._DeviceCommInstance.SetContinuousUploadState(OpenCloseState.Close);
                    this._DeviceCommInstance.SetPI(90);
                }
                else
                {
                    // The thread is aborted and forgotten so a later StartPostbackData creates a
                    // fresh one.
                    if (SyncDataUploadThread != null)
                    {
                        SyncDataUploadThread.Abort();
                        SyncDataUploadThread = null;
                    }
                }
            }
        }

        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        private ObservableCollection<Cal2.Device.Communications.CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network };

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
            // Serial settings take the port from config and line parameters from
            // config.SerialPortConfig when supplied, which then also replaces the stored config;
            // otherwise the config loaded in the constructor is used.
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    this._SerialPortConfig = config.SerialPortConfig;
                }

                ISolutionDeviceInterface.CommSettings = new Selbera.Comm.Core.SerialPortCommSettings(
                    config.SerialPort, this._SerialPortConfig.Baudrate, this._SerialPortConfig.DataBits, 
                    this._SerialPortConfig.StopBits, this._SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw on malformed address or port text. Any other
                // mode leaves CommSettings unchanged, and new settings only take effect at the
                // next Open.
                ISolutionDeviceInterface.CommSettings = new Selbera.Comm.Core.SocketCommSettings(
                    System.Net.IPAddress.Parse(config.IPAddress),
                    int.Parse(config.Port),
                    true,
                    2500);
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // Only IAneroidBarometerCalibrationBox gives true; every other type gives false.
            if (type == typeof(Cal2.Device.Interfaces.Pressure.IAneroidBarometerCalibrationBox)) return true;
            return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        bool IDigitalBarometer.IsExist()
        {
            // Same check and SetPI(90) as ISolutionDevice.IsExist, but without taking _lock.
            if (this._DeviceCommInstance.IsExist())
            {
                this._DeviceCommInstance.SetPI(90);
                return true;
            }
            return false;
        }

        bool IDigitalBarometer.SetScreenDisplay()
        {
            lock (_lock)
                return true;
        }

        string IDigitalBarometer.GetSerialNumber()
        {
            lock (_lock)
            {
                // Returns an empty string when the instrument's reply is not correct.
                var response = this._DeviceCommInstance.GetSerialNumber();
                if (response.IsCorrect) return response.Result;
                return "";
            }
        }

        string IDigitalBarometer.GetModel()
        {
            lock (_lock)
            {
                var response = this._DeviceCommInstance.GetModel();
                if (response.IsCorrect) return response.Result;
                return "";
            }
        }

        bool IDigitalBarometer.SetBarometerUnit(string unit)
        {
            lock (_lock)
            {
                // PressureUnit.Parse converts the unit text before the command is sent; the result
                // only reports whether the instrument accepted it.
                var response = this._DeviceCommInstance.SetPressureUnit(Selbera.Domain.Mechanics.PressureUnit.Parse(unit));
                return response.IsCorrect;
            }
        }

        Pressure IDigitalBarometer.GetBarometerPressure()
        {
            lock (_lock)
            {
                var resp = this._DeviceCommInstance.GetBarometerPressure();
                if (resp.IsCorrect)
                {
                    double v = resp.Result.Value;
                    Selbera.Domain.Unit u = resp.Result.Unit;

                    // The unit label comes from Unit.Display, whereas IPressureGauge.GetPressure
                    // uses Unit.ToString(); a failed read gives Pressure.Empty.
                    return new Pressure(v, u.Display);
                }
                return Pressure.Empty;
            }
        }

        PressureRange IDigitalBarometer.GetBarometerRange()
        {
            lock (_lock)
            {
                var resp = this._DeviceCommInstance.GetRange();
                if (resp.IsCorrect)
                {
                    double lower = resp.Result.LowerValue;
                    double upper = resp.Result.UpperValue;
                    Selbera.Domain.Unit u = resp.Result.Unit;

                    // A failed range query gives PressureRange.Empty; the label uses Display,
                    // unlike GetPressureRange.
                    return new PressureRange(lower, upper, u.Display);
                }
                return PressureRange.Empty;
            }
        }

        void IPressureGauge.SetPressureChannel(Cal2.Device.Base.PressureChannelType channelType) { }

        Pressure IPressureGauge.GetPressure()
        {
            lock (_lock)
            {
                // This is the call the polling thread makes on each pass.
                var resp = this._DeviceCommInstance.GetBarometerPressure();
                if (resp.IsCorrect)
                {
                    double v = resp.Result.Value;
                    Selbera.Domain.Unit u = resp.Result.Unit;

                    return new Pressure(v, u.ToString());
                }
                return Pressure.Empty;
            }
        }

        PressureRange IPressureGauge.GetPressureRange()
        {
            lock (_lock)
            {
                var resp = this._DeviceCommInstance.GetRange();
                if (resp.IsCorrect)
                {
                    double lower = resp.Result.LowerValue;
                    double upper = resp.Result.UpperValue;
                    Selbera.Domain.Unit u = resp.Result.Unit;

                    return new PressureRange(lower, upper, u.ToString());
                }
                return PressureRange.Empty;
            }
        }

        bool IPressureGauge.SetPressureUnit(string unit)
        {
            lock (_lock)
            {
                var response = this._DeviceCommInstance.SetPressureUnit(Selbera.Domain.Mechanics.PressureUnit.Parse(unit));
                return response.IsCorrect;
            }
        }

        bool IPressureGauge.Zero()
        {
            return true;
        }

        Cal2.MetrologyBase.PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            return null;
        }

        /// <summary>
        /// 设置仪表测量频率
        /// </summary>
        public int Frequency
        {
            // Read only by SetFastReadingMode(true), which picks the table entry whose value lies
            // closest to it.
            get; set;
        }

        bool IFastReadingPressure.SetFastReadingMode(bool enable)
        {
            // Holds _lock for the whole switch; StartPostbackData or StopDataRecieve then take
            // _lock2 inside it.
            lock (_lock)
            {
                if (enable)
                {
                    // Fast reading is only started for serial settings; with network settings,
                    // enabling does nothing and still returns true.
                    SerialPortCommSettings config = ISolutionDeviceInterface.CommSettings as SerialPortCommSettings;
                    if (config != null)
                    {
                        Dictionary<int, double> dictInter = new Dictionary<int, double>()
                        {
                            {1, 79.62},
                            {3, 79.62},
                            {8, 60.35},
                            {11, 46.08},
                            {17, 30.49},
                            {34, 15.58},
                            {67, 7.96},
                            {134, 4.07}
                        };
                        // Entries are ordered by distance from Frequency and the first key wins.
                        // For Frequency 50 the distances to 60.35 and 46.08 are 10.35 and 3.92, so
                        // key 11 is sent. OrderBy is stable, so for values nearest 79.62 key 1
                        // wins over key 3.
                        KeyValuePair<int, double> pair = dictInter.OrderBy(i => Math.Abs(i.Value - this.Frequency)).First();
                        var resp = this._DeviceCommInstance.SetPI(pair.Key);
                        // On rejection fast reading stays off. On success the handler is
                        // registered before StartPostbackData, so IsASyncReceived is already true
                        // and the continuous-upload branch is taken instead of the polling thread.
                        if (!resp.IsCorrect)
                        {
                            return false;
                        }
                        else
                        {
                            ((IDevice)this).RegisterAsyncReceivedHandler();
                            ((ISolutionDevice)this).StartPostbackData();
                        }
                    }
                }
                else
                {
                    // Stopping runs before unregistering, so IsASyncReceived is still true and the
                    // instrument's continuous upload is closed; readings still queued are then
                    // discarded.
                    SerialPortCommSettings config = ISolutionDeviceInterface.CommSettings as SerialPortCommSettings;
                    ((ISolutionDevice)this).StopDataRecieve();
                    ((IDevice)this).UnRegisiterAsyncReceivedHandler();
                    cachePressures.Clear();
                }

                return true;
            }
        }

        bool IFastReadingPressure.SetFastReadingMode(bool enable, Unit fastReadingPressureUnit)
        {
            if (enable)
            {
                // The unit is recorded and sent before enabling, so lines parsed afterward are
                // labelled with it; the SetPressureUnit result is not checked. On disable the unit
                // argument is ignored.
                _UnitName = fastReadingPressureUnit.Name;
                this._DeviceCommInstance.SetPressureUnit(Selbera.Domain.Mechanics.PressureUnit.Parse(_UnitName));
            }
            return ((IFastReadingPressure)this).SetFastReadingMode(enable);
        }

        /// <summary>
        /// Readings parsed by the receive handler and not yet drained; guarded by _lock2.
        /// </summary>
        List<MetrologyBase.Pressure> cachePressures = new List<Pressure>();

        /// <summary>
        /// Unit name attached to every parsed fast-reading value.
        /// </summary>
        string _UnitName = "hPa";

        /// <summary>
        /// This method takes _lock2, the same lock the receive handler holds while filling cachePressures.
        /// </summary>
        List<MetrologyBase.PressureWithTimestamp> IFastReadingPressure.GetUnreadingPressureWithTimestamp(bool isEnableTimeRandom)
        {
            // Spreads timestamps evenly between lastTime and now. When lastTime is unset or more
            // than three seconds old, the span starts one second back. Example: ten cached
            // readings over one second give ms = 100, so the stamps run lastTime, +100 through
            // +900. With isEnableTimeRandom, Random.Next(-1, 1) yields -1 or 0, so each step is 95
            // or 100 ms.
            lock (_lock2)
            {
                if (lastTime == DateTime.MinValue || DateTime.Now - lastTime > new TimeSpan(0, 0, 3))
                {
                    lastTime = DateTime.Now.AddSeconds(-1);
                }
                TimeSpan ts = DateTime.Now - lastTime;
                // With an empty cache this quotient is not finite, but the loop does not run, so
                // an empty list is returned and lastTime still moves to now.
                double ms = ts.TotalMilliseconds / cachePressures.Count;
                List<PressureWithTimestamp> results = new List<PressureWithTimestamp>();
                for (int i = 0; i < cachePressures.Count; i++)
                {
                    results.Add(new PressureWithTimestamp()
                    {
                        PressureData = cachePressures[i],
                        Timestamp = lastTime
                    });
                    if (isEnableTimeRandom)
                        lastTime = lastTime.AddMilliseconds(ms + new Random(i + DateTime.Now.Millisecond).Next(-1, 1) * 5);
                    else
                        lastTime = lastTime.AddMilliseconds(ms);
                }
                cachePressures.Clear();
                // The next call measures its span from this moment.
                lastTime = DateTime.Now;
                return results;
            }
        }

        /// <summary>
        /// Time of the previous timestamped drain; MinValue until the first call.
        /// </summary>
        DateTime lastTime = DateTime.MinValue;

        List<Pressure> IFastReadingPressure.GetUnreadingPressureValue()
        {
            // Copies and clears under one lock, so a reading is returned once and by only one of
            // the two drain methods.
            lock (this._lock2)
            {
                List<Pressure> results = new List<Pressure>();
                foreach (Pressure p in cachePressures)
                {
                    results.Add(p);
                }
                cachePressures.Clear();
                return results;
            }
        }
    }
}
