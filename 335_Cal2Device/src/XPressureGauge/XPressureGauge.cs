/*
 * Adapts a pressure gauge to the device, solution-device, custom-device and measuring interfaces
 * by forwarding each query or command to a PressureGaugeScriptContract, together with the
 * XDeviceComm connection that Open creates. Communication settings are set first, either through a
 * constructor or through InitializeCommunication, which also loads the script contract. Open then
 * builds the connection, and only after both steps can the script-backed members be used, because
 * scriptContract and _DeviceCommInstance are null until then. Readings reach OnInstrumentComm
 * subscribers in two ways: a background thread that calls GetPressure every SyncReceiveInterval
 * milliseconds, or an async receive handler that splits NUL-terminated "*P" frames out of the
 * incoming data. Most device calls and the receive handler serialize on the one shared _lock
 * object.
 */
namespace Cal2.Device.XPressureGauge
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Design;
    using System.IO.Ports;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using System.Windows.Controls;
    using Cal2.Device.Base;
    using Cal2.Device.Base.DeviceInfo;
    using Cal2.Device.Base.ErrorMessage;
    using Cal2.Device.Communications;
    using Cal2.Device.Interfaces;
    using Cal2.Device.Interfaces.Base;
    using Cal2.Device.Interfaces.Pressure;
    using Cal2.Device.Interfaces.Scripts;
    using Cal2.Exceptions;
    using Cal2.MetrologyBase;
    using Cal2.MetrologyBase.MeasureValue;
    using Cal2.Wpf.ModuleBase.Scripts;
    using Selbera.Comm.Core;
    using Selbera.Comm.Devices;

    /// <summary>
    /// X压力计 
    /// </summary>
    public class XPressureGauge : IPressureGauge, ISolutionDevice, IDevice, IDisposable, ICustomDevice, IMeasuringCapability
    {
        /// <summary>
        /// Initial description object; the DeviceInfo setter can replace it at any time.
        /// </summary>
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("XPressureGauge");

        /// <summary>
        /// Null until LoadScriptContract runs and null again after UnloadScriptContract; every
        /// forwarding member dereferences it without a check.
        /// </summary>
        private PressureGaugeScriptContract scriptContract;

        /// <summary>
        /// Holds this same object typed as the interface, so the constructors and
        /// InitializeCommunication can reach explicitly implemented members such as CommSettings
        /// and LoadScriptContract.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;

        #region Construction

        /// <summary>
        /// Loads the stored serial defaults under the key "XDevice"; InitializeCommunication falls
        /// back to these when its configuration carries no serial settings.
        /// </summary>
        public XPressureGauge()
        {
            ISolutionDeviceInterface = this;
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("XDevice");
        }

        /// <summary>
        /// Chains to the default constructor first, so the serial defaults are loaded before these
        /// explicit settings replace CommSettings.
        /// </summary>
        public XPressureGauge(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : this()
        {
            ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(serialPortName, baudrate, databits, stopBits, parity);
        }

        /// <summary>
        /// Same as the previous overload, with DTR, RTS and handshake also passed into the serial
        /// settings.
        /// </summary>
        public XPressureGauge(string serialPortName, int baudrate, int databits,
            StopBits stopBits, Parity parity, bool dtr, bool rts, Handshake handshake)
            : this()
        {
            ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(serialPortName, baudrate, databits, stopBits, parity, dtr, rts, handshake);
        }

        /// <summary>
        /// IPAddress.Parse throws FormatException for text that is not an address; the remaining
        /// arguments match those used by the network branch of InitializeCommunication.
        /// </summary>
        public XPressureGauge(string ipAddress, int port)
            : this()
        {
            ISolutionDeviceInterface.CommSettings = new SocketCommSettings(IPAddress.Parse(ipAddress), port, true, 10000);
        }

        #endregion Construction

        #region ICustomDevice

        /// <summary>
        /// Stays null until it is assigned through ICustomDevice.DeviceConfig; DeviceID reads
        /// DeviceModel from it, and InitializeCommunication passes it to LoadScriptContract.
        /// </summary>
        private XDeviceConfig _DeviceConfig = null;

        XDeviceConfig ICustomDevice.DeviceConfig
        {
            get
            {
                return _DeviceConfig;
            }
            set
            {
                _DeviceConfig = value;
            }
        }

        /// <summary>
        /// Read and written only under _lock, so concurrent loads cannot create two contracts.
        /// </summary>
        bool _LoadedScriptContract = false;

        bool ICustomDevice.LoadedScriptContract
        {
            get { return _LoadedScriptContract; }
        }

        XDeviceScriptContract ICustomDevice.ScriptContract
        {
            get { return scriptContract; }
        }

        /// <summary>
        /// Shared monitor for contract loading and unloading, script calls, starting and stopping
        /// polling, and async frame parsing, so commands on the single connection never interleave.
        /// </summary>
        object _lock = new object();

        /// <summary>
        /// Only the first call builds a contract; later calls return true and keep the first
        /// contract even when given a different config. Failures are logged and then rethrown to
        /// the caller.
        /// </summary>
        bool ICustomDevice.LoadScriptContract(XDeviceConfig userDeviceConfig)
        {
            try
            {
                lock (_lock)
                {
                    if (!_LoadedScriptContract)
                    {
                        scriptContract = new PressureGaugeScriptContract(userDeviceConfig);

                        _LoadedScriptContract = true;
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);

                throw ex;
            }
        }

        /// <summary>
        /// Requires a loaded contract, since scriptContract is dereferenced directly; after this
        /// call a new LoadScriptContract builds a fresh contract.
        /// </summary>
        void ICustomDevice.UnloadScriptContract()
        {
            lock (_lock)
            {
                scriptContract.CloseScriptContract();
                scriptContract = null;
                _LoadedScriptContract = false;
            }
        }

        #endregion ICustomDevice

        #region IPressureGauge Members

        /// <summary>
        /// This and the members below hold _lock across the whole script call, so a polling read or
        /// an async parse cannot run in the middle of a command.
        /// </summary>
        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
            lock (_lock)
            {
                scriptContract.setPressureChannel(_DeviceCommInstance, channelType);
            }
        }

        Pressure IPressureGauge.GetPressure()
        {
            lock (_lock)
            {
                return scriptContract.getPressure(_DeviceCommInstance);
            }
        }

        PressureRange IPressureGauge.GetPressureRange()
        {
            lock (_lock)
            {
                return scriptContract.getPressureRange(_DeviceCommInstance);
            }
        }

        bool IPressureGauge.SetPressureUnit(string unit)
        {
            lock (_lock)
            {
                return scriptContract.setPressureUnit(_DeviceCommInstance, unit);
            }
        }

        bool IPressureGauge.Zero()
        {
            lock (_lock)
            {
                return scriptContract.zero(_DeviceCommInstance);
            }
        }

        /// <summary>
        /// Returns null without contacting the device, so callers must handle a null accuracy.
        /// </summary>
        PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            return null;
        }

        #endregion IPressureGauge Members

        #region ISolutionDevice Members

        /// <summary>
        /// Reads DeviceModel from _DeviceConfig, so DeviceConfig must be assigned before this is
        /// read.
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get { return _DeviceConfig.DeviceModel; }
        }

        /// <summary>
        /// Only stored and returned here; nothing in this class fills the list.
        /// </summary>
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
        /// The result depends entirely on the script contract's isExist over the current
        /// connection.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return scriptContract.isExist(_DeviceCommInstance);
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

        /// <summary>
        /// Always false, and ErrorMsgList below builds a new collection on every read, so nothing
        /// added to it is kept.
        /// </summary>
        bool ISolutionDevice.HasError
        {
            get
            {
                return false;
            }
        }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                return new DeviceErrorMessageCollection(1);
            }
        }

        /// <summary>
        /// The device code is the serial number reported by the script contract.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                return scriptContract.getSerialNumber(_DeviceCommInstance);
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return scriptContract.getDeviceType(_DeviceCommInstance);
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                return scriptContract.getVersion(_DeviceCommInstance);
            }
        }

        /// <summary>
        /// Returns true whenever the script call finishes without throwing; the script's own
        /// outcome is not examined.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            scriptContract.initDevice(_DeviceCommInstance, argument);

            return true;
        }

        /// <summary>
        /// This member, LostTrouble and Reset send nothing to the device and report success.
        /// </summary>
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

        /// <summary>
        /// Raised both by the polling thread and by the async receive handler; each raise site
        /// checks for null first.
        /// </summary>
        event DeviceDataReceivedHandler _OnInstrumentComm;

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
        /// Interval in milliseconds passed to Thread.Sleep; the loop reads it on every cycle, so a
        /// change applies from the next wait.
        /// </summary>
        int _SyncReceiveInterval = 300;

        int ISolutionDevice.SyncReceiveInterval
        {
            get
            {
                return _SyncReceiveInterval;
            }
            set { _SyncReceiveInterval = value; }
        }

        Thread SyncDataUploadThread;

        /// <summary>
        /// At most one polling thread exists: a second call while one is running does nothing. Each
        /// cycle calls GetPressure, which takes _lock itself, and sends the value as a one-item
        /// list.
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {
                if (SyncDataUploadThread == null)
                {
                    SyncDataUploadThread = new Thread(() =>
                    {
                        while (true)
                        {
                            // Sleeps before reading, so the first value arrives one interval after
                            // start.
                            Thread.Sleep(_SyncReceiveInterval);

                            try
                            {
                                var value = (this as IPressureGauge).GetPressure();

                                if (_OnInstrumentComm != null)
                                {
                                    _OnInstrumentComm(this, new List<MeasureValueBase> { value });
                                }
                            }
                            catch (ThreadAbortException)
                            {
                                // Rethrown rather than logged, so an Abort from StopDataRecieve or
                                // Dispose ends the loop; any other error is logged and polling
                                // continues.
                                throw;
                            }
                            catch (Exception ex)
                            {
                                Cal2Logger.Instance.Exception(ex);
                            }
                        }
                    });

                    // A background thread does not keep the process alive on exit.
                    SyncDataUploadThread.IsBackground = true;
                    SyncDataUploadThread.Start();
                }
            }
        }

        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {
                if (SyncDataUploadThread != null)
                {
                    // Clearing the field after the abort lets a later StartPostbackData create a
                    // new thread.
                    SyncDataUploadThread.Abort();
                    SyncDataUploadThread = null;
                }
            }
        }

        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }//diable virtual
        }

        /// <summary>
        /// Lists USB as supported, but InitializeCommunication only has serial and network
        /// branches; with USB, CommSettings is left unchanged.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>()
        {
             CommunicationMode.SerialPort,
             CommunicationMode.Network,
             CommunicationMode.USB
        };

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// The serial branch stores a non-null config.SerialPortConfig as the new defaults for
        /// later calls and takes the port name from config.SerialPort. The network branch uses
        /// int.Parse on the port, which throws on non-numeric text. Both paths then load the script
        /// contract from the DeviceConfig held at this moment.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                    _SerialPortConfig = config.SerialPortConfig;

                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 10000);
            }

            (ISolutionDeviceInterface as ICustomDevice).LoadScriptContract(_DeviceConfig);
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// Matches only the exact IPressureGauge type, not other interfaces this class implements.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(IPressureGauge)) return true;            

            return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        #endregion

        #region IDevice Members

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
            //not implement;
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        /// <summary>
        /// Set by the constructors or InitializeCommunication; Open refuses to run while it is
        /// null.
        /// </summary>
        CommSettings _CommSettings;

        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

        Selbera.Comm.Core.CommSettings IDevice.CommSettings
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

        /// <summary>
        /// Like Enabled and Close, this dereferences _DeviceCommInstance, so Open must have been
        /// called first.
        /// </summary>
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
        /// Replaced on every Open call; not created anywhere else.
        /// </summary>
        XDeviceComm _DeviceCommInstance = null;

        /// <summary>
        /// The missing-settings exception is thrown before the try, so it reaches the caller. Any
        /// later failure is logged and returned as false. A connected earlier instance is closed
        /// before the new one replaces it.
        /// </summary>
        bool IDevice.Open()
        {
            if ((this as IDevice).CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }

            try
            {
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();

                _DeviceCommInstance = new XDeviceComm((this as IDevice).CommSettings);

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

        /// <summary>
        /// Set only by RegisterAsyncReceivedHandler and cleared by UnRegisiterAsyncReceivedHandler;
        /// the receive handler ignores events while it is false.
        /// </summary>
        bool _IsASyncReceived = false;

        bool IDevice.IsASyncReceived
        {
            get
            {
                return _IsASyncReceived;
            }
        }

        /// <summary>
        /// Re-entrancy flag for CommInstance_DataReceived; it is set and cleared within the
        /// handler's locked section.
        /// </summary>
        bool _IsHandlingAsyncMessage = false;

        bool IDevice.IsHandlingAsyncMessage
        {
            get
            {
                return _IsHandlingAsyncMessage;
            }
        }

        SerialPortConfig _SerialPortConfig = null;

        /// <summary>
        /// Requires Open first, because the handler is attached to the current comm instance; a
        /// later Open creates a new instance that is not subscribed.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            (this as IDevice).DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }

        /// <summary>
        /// Holds the trailing text after the last NUL from earlier events, to be joined with the
        /// next data that arrives.
        /// </summary>
        string MemoryStr = string.Empty;

        /// <summary>
        /// Returns at once when the device is disabled, async receipt is not registered, or a parse
        /// is already running. Otherwise it appends new bytes to MemoryStr and raises one event per
        /// complete frame.
        /// </summary>
        void CommInstance_DataReceived()
        {
            lock (_lock)
            {
                if (!(this as IDevice).Enabled) return;

                if (!(this as IDevice).IsASyncReceived) return;

                if ((this as IDevice).IsHandlingAsyncMessage) return;

                try
                {
                    _IsHandlingAsyncMessage = true;

                    var readMsg = MemoryStr;

                    // When nothing is available, readMsg stays as the buffered remainder, so old
                    // text is still parsed.
                    if ((this as IDevice).DeviceCommInstance.CommInstance.Available > 0)
                    {
                        byte[] data = null;
                        int byteRead = (this as IDevice).DeviceCommInstance.CommInstance.Read(out data);

                        if (byteRead > 0)
                        {
                            // Bytes are decoded with the connection's configured encoding before
                            // they are joined to the remainder.
                            readMsg = (this as IDevice).DeviceCommInstance.CommInstance.Settings.Encoding.GetString(data);

                            readMsg = MemoryStr + readMsg;

                            MemoryStr = string.Empty;
                        }
                        else
                        {
                            readMsg = MemoryStr;
                        }
                    }

                    //解析Buffer；
                    if (readMsg.Contains("\0"))
                    {
                        // Example: "A\0B\0C" splits into A, B and C; A and B are handled and C is
                        // kept in MemoryStr. When the text ends with NUL, the last element is
                        // empty and the buffer is cleared.
                        var readResult = readMsg.Split(new char[] { '\0' });

                        //最后一个如果是完整的则无影响；如果是不完整的则必存入缓存中下次解析；
                        MemoryStr = readResult[readResult.Length - 1];

                        for (int i = 0; i < readResult.Length - 1; i++)
                        {
                            var subResult = readResult[i];

                            // The parse reads characters 2 to 15 (nine value characters from index
                            // 2 and five unit characters from index 11), so 16 is the minimum
                            // length.
                            if (subResult.Length < 16) continue;

                            // A frame of 16 or more characters that does not start with "*P" still
                            // raises an event, carrying Pressure.Empty.
                            Pressure presure = Pressure.Empty;

                            if (subResult.StartsWith("*P"))
                            {
                                // Example: "*P   12.345  kPa" gives value "12.345" and unit "kPa"
                                // once spaces are removed. A parse failure goes to the outer
                                // catch, which logs it and ends this event's processing.
                                presure.P = double.Parse(subResult.Substring(2, 9).Replace(" ", ""), System.Globalization.CultureInfo.InvariantCulture);

                                presure.SUnit = subResult.Substring(11, 5).Replace(" ", "");
                            }

                            if (_OnInstrumentComm != null)
                            {
                                _OnInstrumentComm(this, new List<MeasureValueBase> { presure });
                            }
                        }
                    }
                    else
                    {
                        // No terminator has arrived yet, so all the text is kept for the next
                        // event.
                        MemoryStr = readMsg;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                finally
                {
                    // Cleared in finally, so an exception cannot leave the handler blocked for
                    // good.
                    _IsHandlingAsyncMessage = false;
                }
            }
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            (this as IDevice).DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            // The flag is cleared after detaching, so an event already running finishes its
            // current frames.
            _IsASyncReceived = false;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// The polling thread is stopped and the underlying comm instance disposed. The script
        /// contract is left as it is.
        /// </summary>
        void IDisposable.Dispose()
        {
            // Stops polling in the same way as StopDataRecieve but without taking _lock.
            if (SyncDataUploadThread != null)
            {
                SyncDataUploadThread.Abort();
                SyncDataUploadThread = null;
            }

            // Both null checks let Dispose run safely before Open has ever been called.
            if (_DeviceCommInstance != null && _DeviceCommInstance.CommInstance != null)
                _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion IDisposable Members

        /// <summary>
        /// Tells display code to read range information through the IPressureGauge interface.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(IPressureGauge); }
        }

    }
}
