/*
 * Adapts a parallel collector instrument, reached over serial port or network, to the solution's
 * device interfaces by forwarding commands to a comm-library device object that IDevice.Open
 * creates. The host calls InitializeCommunication to build CommSettings, then Open; after that the
 * identity, keyboard-lock and reset calls run under _lock. Board settings travel as JSON. The
 * getters parse the instrument's reply into ParallelCollector board types and turn numeric codes
 * into type objects, while SetBoardParameterInfo maps those types back to codes. Readings reach
 * OnInstrumentComm subscribers either from a polling thread started by StartPostbackData or, after
 * RegisterAsyncReceivedHandler, from a handler that splits incoming text into NUL-terminated
 * frames.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.Exceptions;
using Cal2.Device.Base.ParallelCollectors;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using MES.ECal;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;

namespace Cal2.Device.ConST976
{
    [ConfigurableDevice("6500")]  // 6500
    public class ConST976 : IParallelCollector, IMeasuringCapability
    {
        /// <summary>
        /// Points at this same object so explicit interface members can be reached from inside the
        /// class. Set in the constructor and used for CommSettings, Enabled and the async flags.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;
        private DeviceDataReceivedHandler _OnInstrumentComm;
        private Thread SyncDataUploadThread;
        private Selbera.Comm.Core.CommSettings _CommSettings;
        /// <summary>
        /// True between RegisterAsyncReceivedHandler and UnRegisiterAsyncReceivedHandler; while it
        /// is set, StartPostbackData and StopDataRecieve return without doing anything.
        /// </summary>
        private bool _IsASyncReceived;
        /// <summary>
        /// Set while CommInstance_DataReceived is working, so an event that arrives meanwhile
        /// returns at once instead of reading.
        /// </summary>
        private bool _IsHandlingAsyncMessage;
        private List<ParallelCollectorBoardParameterInfo> _WorkingBoardParameterInfoList;
        /// <summary>
        /// Comm-library device object that carries every instrument command. It stays null until
        /// IDevice.Open creates it, so members that dereference it need Open first, and each Open
        /// replaces it with a fresh instance.
        /// </summary>
        private Selbera.Comm.Devices.ConST976 _DeviceCommInstance = null;
        /// <summary>
        /// Serial line parameters. The constructor replaces this default with the saved config, and
        /// InitializeCommunication may replace it again with one supplied by the caller.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// Serialises the command calls, the start and stop of the polling thread, and the async
        /// frame handler against each other.
        /// </summary>
        private object _lock = new object();
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("FenvaRex");
        /// <summary>
        /// Milliseconds the polling thread sleeps between reads. It is read on every cycle, so a
        /// new value set through SyncReceiveInterval takes effect on the next sleep.
        /// </summary>
        private int _SyncReceiveInterval = 300;
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network };
        /// <summary>
        /// Holds the text received after the last NUL terminator, so a frame split across two
        /// DataReceived events is joined before it is examined.
        /// </summary>
        private string MemoryStr = string.Empty;

        /// <summary>
        /// The serial config is loaded here, so it is ready even if InitializeCommunication is
        /// later given no SerialPortConfig.
        /// </summary>
        public ConST976()
        {
            ISolutionDeviceInterface = this;
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("ConST976");
        }

        string ISolutionDevice.DeviceID => "ConST976";

        List<ISolutionDevice> ISolutionDevice.ISubDevices { get => _ISubDevices; set => _ISubDevices = value; }
        ISolutionDevice ISolutionDevice.HostDevice { get => _HostDevice; set => _HostDevice = value; }

        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get => this._DeviceInfo;
            set => this._DeviceInfo = value;
        }

        bool ISolutionDevice.HasError => false;

        /// <summary>
        /// Hands out a new empty collection on every access, so nothing added to it is kept.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList => new DeviceErrorMessageCollection(1);

        /// <summary>
        /// Returns the serial number the instrument reports, or an empty string when the response
        /// is not correct. GetDeviceType and GetDeviceVersion follow the same pattern with their
        /// own commands.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                var resp = _DeviceCommInstance.GetSerialNumber();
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

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                var resp = _DeviceCommInstance.GetDevType();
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

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                var resp = _DeviceCommInstance.GetVersion();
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

        /// <summary>
        /// Sends each board's parameters to the instrument in list order through
        /// SetBoardParameterInfo.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            bool result = true;

            foreach (ParallelCollectorBoardParameterInfo board in argument.ParallelBoardParameterList)
            {
                if (board == null || board.DUTType == null)
                {
                    continue;
                }

                // result holds only the outcome of the last call. If every board is null or has no
                // DUTType, nothing is sent and the method returns true.
                result = ((IParallelCollector)this).SetBoardParameterInfo(board);
                if (!result)
                {
                    // On the first rejected board the argument gets a top-level DeviceException,
                    // plus a child that names that board's position and serial number. The loop
                    // then stops, so later boards are not sent.
                    var ex = LanguageHelper.Instance.GetString("LANG_PARALLELCOLLECTOR_CHANNELERRORRECONFIG");
                    argument.InitializeException = new DeviceException(this, ex);
                    var ex1 = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PARALLELCOLLECTOR_BOARDSETTINGS") + " {0}    " + 
                        LanguageHelper.Instance.GetString("LANG_PARALLELCOLLECTOR_BOARDNUMBER") + " {1}", board.Positioin, board.SerialNumber);
                    var ex2 = new DeviceException(this, ex1, argument.InitializeException);
                    argument.InitializeException.Children.Add(ex2);
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// In test mode this reports success without touching the instrument. Locking sends
        /// OpenCloseState.Close and unlocking sends OpenCloseState.Open.
        /// </summary>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            if (SystemTestDevice.IsTestMode)
            {
                return true;
            }

            lock (_lock)
            {
                var resp = _DeviceCommInstance.SetKeyboardState(isLock ? OpenCloseState.Close : OpenCloseState.Open);
                if (resp.IsCorrect)
                {
                    return true;
                }
                else
                {
                    return false;
                }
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
                var resp = _DeviceCommInstance.Reset();
                if (resp.IsCorrect)
                {
                    return true;
                }
                else
                {
                    return false;
                }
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

        int ISolutionDevice.SyncReceiveInterval { get => _SyncReceiveInterval; set => _SyncReceiveInterval = value; }

        /// <summary>
        /// Starts at most one background polling thread; a second call while it exists does
        /// nothing. When async reception is registered the call returns early, so the two delivery
        /// paths do not both run.
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {
                if (((IDevice)this).IsASyncReceived)
                {
                    return;
                }

                if (SyncDataUploadThread == null)
                {
                    // The loop has no exit condition. It ends only when StopDataRecieve or Dispose
                    // aborts the thread, or with the process, since IsBackground is set.
                    this.SyncDataUploadThread = new Thread(() =>
                    {
                        while (true)
                        {
                            Thread.Sleep(_SyncReceiveInterval);
                            // Reads through IMultimeter outside _lock, so polling does not block
                            // the command methods. A device that is no multimeter reads nothing.
                            PhysicalQuantity measured_val = (this as IMultimeter)?.GetMeasurementValue();
                            // The event fires only when a subscriber exists and a value was read,
                            // and each reading goes out as a one-element list.
                            if (_OnInstrumentComm != null && measured_val != null)
                                _OnInstrumentComm(this, new List<MeasureValueBase>() { measured_val });
                        }
                    });
                    SyncDataUploadThread.IsBackground = true;
                    SyncDataUploadThread.Start();
                }
            }
        }

        /// <summary>
        /// Aborts the polling thread and clears the reference, so a later StartPostbackData can
        /// create a new one. Skipped while async reception is registered.
        /// </summary>
        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {
                if (((IDevice)this).IsASyncReceived)
                {
                    return;
                }

                if (SyncDataUploadThread != null)
                {
                    SyncDataUploadThread.Abort();
                    SyncDataUploadThread = null;
                }
            }
        }

        bool ISolutionDevice.IsVirtualed
        {
            get
            {
                return false;
            }
        }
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
        /// Builds the CommSettings used by IDevice.Open. Serial mode takes config.SerialPortConfig
        /// when one is given and otherwise keeps the one loaded in the constructor. Network mode
        /// parses the address and port text, so malformed values throw FormatException. Any other
        /// mode leaves CommSettings unchanged.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    this._SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new Selbera.Comm.Core.SerialPortCommSettings(config.SerialPort,
                    _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                var socketsettings = new Selbera.Comm.Core.SocketCommSettings(IPAddress.Parse(config.IPAddress), Int32.Parse(config.Port), true, 2500);
                socketsettings.MaxConnectRetryCount = 4;
                ISolutionDeviceInterface.CommSettings = socketsettings;
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// Reports the device as a parallel collector and as no other type.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(IParallelCollector))
                return true;
            return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        #region IDevice 成员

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

        Selbera.Comm.Devices.BaseDevice IDevice.DeviceCommInstance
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

        bool IDevice.Online
        {
            get
            {
                return _DeviceCommInstance.Connected;
            }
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

        /// <summary>
        /// Throws only when CommSettings is missing. Any other failure while building or opening
        /// the connection is logged and reported as false.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }

            try
            {
                // Closes a previous instance that is still connected before replacing it, so the
                // port or socket is released first.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();

                this._DeviceCommInstance = new Selbera.Comm.Devices.ConST976(ISolutionDeviceInterface.CommSettings);
                this._DeviceCommInstance.RetryCount = 2;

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
            get
            {
                return _IsASyncReceived;
            }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get
            {
                return _IsHandlingAsyncMessage;
            }
        }

        /// <summary>
        /// Sets the flag before attaching the handler, so StartPostbackData and StopDataRecieve
        /// already see async mode. Needs Open first, because it reaches the comm instance through
        /// DeviceCommInstance.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;

            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new Selbera.Comm.Core.DataReceivedEventHandler(CommInstance_DataReceived);
        }

        /// <summary>
        /// Runs on each DataReceived event. It reads whatever bytes are available, joins them to
        /// the stored remainder, and raises OnInstrumentComm once for every complete frame of 32 or
        /// more characters.
        /// </summary>
        private void CommInstance_DataReceived()
        {
            lock (_lock)
            {
                // An event is ignored while the device is disabled, after async mode has been
                // unregistered, or while a previous event is still being handled.
                if (!ISolutionDeviceInterface.Enabled)
                {
                    return;
                }

                if (!ISolutionDeviceInterface.IsASyncReceived)
                {
                    return;
                }

                if (ISolutionDeviceInterface.IsHandlingAsyncMessage)
                {
                    return;
                }

                try
                {
                    _IsHandlingAsyncMessage = true;

                    string str = MemoryStr;
                    if(ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Available > 0)
                    {
                        byte[] buff;
                        int readSize = ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Read(out buff);
                        if (readSize > 0)
                        {
                            // Decodes with the encoding of the comm settings and prepends the
                            // stored remainder. The remainder is then cleared so the same text is
                            // not joined twice.
                            str = ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Settings.Encoding.GetString(buff);
                            str = MemoryStr + str;
                            MemoryStr = string.Empty;
                        }
                        else
                        {
                            // A zero-byte read still reprocesses the stored remainder, as does
                            // an event with nothing available.
                            str = MemoryStr;
                        }
                    }

                    // Frames end with NUL. Example: remainder "AB" plus received "C\0DE" gives
                    // "ABC\0DE", which splits into "ABC" and "DE"; "ABC" is treated as a complete
                    // frame and "DE" becomes the new remainder. Text that ends in NUL leaves an
                    // empty remainder.
                    if(str.Contains("\0"))
                    {
                        var splitStr = str.Split('\0');
                        MemoryStr = splitStr[splitStr.Length - 1];
                        for(int j = 0; j < splitStr.Length - 1; j++)
                        {
                            var strItem = splitStr[j];
                            // Frames shorter than 32 characters are dropped without raising the
                            // event.
                            if (strItem.Length < 32)
                                continue;

                            var resp = PhysicalQuantity.Empty;
                            if (_OnInstrumentComm != null)
                            {
                                _OnInstrumentComm(this, new List<MeasureValueBase>() { resp });
                            }
                        }
                    }
                    else
                    {
                        // With no terminator yet, the whole text waits in MemoryStr for the next
                        // event.
                        MemoryStr = str;
                    }
                    
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                finally
                {
                    // Cleared in finally, so an exception in parsing or in a subscriber does not
                    // block every later event.
                    _IsHandlingAsyncMessage = false;
                }
            }

        }

        /// <summary>
        /// Removal works with a new delegate because delegates for the same method and target
        /// compare equal. The flag is cleared after the handler is detached.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new Selbera.Comm.Core.DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived = false;
        }

        #endregion

        #region IDisposable 成员

        /// <summary>
        /// Stops the polling thread and disposes the underlying comm instance, which Open must have
        /// created.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (SyncDataUploadThread != null)
            {
                SyncDataUploadThread.Abort();
                SyncDataUploadThread = null;
            }

            _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion

        #region IParallelCollector 成员

        List<ParallelCollectorBoardParameterInfo> IParallelCollector.WorkingBoardParameterInfoList
        {
            get
            {
                return this._WorkingBoardParameterInfoList;
            }
            set
            {
                this._WorkingBoardParameterInfoList = value;
            }
        }

        /// <summary>
        /// Asks the instrument for one board, parses the reply as a JSON list and uses only its
        /// first element. A null response, an empty string or the literal text "null" yields null.
        /// Any parse error or an empty list also yields null, because the catch turns every
        /// exception into null. Channel positions and values are copied one to one.
        /// </summary>
        ParallelCollectorBoardInfo IParallelCollector.GetBoardInfo(int boardIndex)
        {
            var resp = _DeviceCommInstance.GetBoardInfo(boardIndex);
            if (resp != null && !String.IsNullOrEmpty(resp.Result) && resp.Result != "null")
            {
                try
                {
                    var list = JSONHelper.ParseFormByJson<List<BoardInfo>>(resp.Result);
                    var info = list[0];
                    ParallelCollectorBoardInfo boarderInfo = new ParallelCollectorBoardInfo();
                    boarderInfo.Position = info.Position;
                    boarderInfo.SerialNumber = info.SerialNumber;
                    boarderInfo.ChannelInfoList = new List<ParallelCollectorChannelInfo>();
                    foreach (var channelInfo in info.ChannelInfoList)
                    {
                        ParallelCollectorChannelInfo channel = new ParallelCollectorChannelInfo();
                        channel.Positioin = channelInfo.Positioin;
                        try
                        {
                            var paraInfo = this._WorkingBoardParameterInfoList.Where(t => t.Positioin == boardIndex).First();
                            channel.Value = channelInfo.Value;
                        }
                        catch
                        {
                            channel.Value = channelInfo.Value;
                        }
                        boarderInfo.ChannelInfoList.Add(channel);
                    }
                    return boarderInfo;
                }
                catch
                {
                    return null;
                }
            }
            else
                return null;
        }

        /// <summary>
        /// Index 0 fetches every board in one reply. Each entry is converted as in GetBoardInfo,
        /// and any failure returns null for the whole list, never a partial one.
        /// </summary>
        List<ParallelCollectorBoardInfo> IParallelCollector.GetAllBoardInfo()
        {
            var resp = _DeviceCommInstance.GetBoardInfo(0);
            if (resp != null && !String.IsNullOrEmpty(resp.Result) && resp.Result != "null")
            {
                try
                {
                    var list = JSONHelper.ParseFormByJson<List<BoardInfo>>(resp.Result);
                    List<ParallelCollectorBoardInfo> infos = new List<ParallelCollectorBoardInfo>();
                    foreach (var boarderInfo in list)
                    {
                        ParallelCollectorBoardInfo info = new ParallelCollectorBoardInfo();
                        info.Position = boarderInfo.Position;
                        info.SerialNumber = boarderInfo.SerialNumber;
                        info.ChannelInfoList = new List<ParallelCollectorChannelInfo>();
                        foreach (var channelInfo in boarderInfo.ChannelInfoList)
                        {
                            ParallelCollectorChannelInfo channel = new ParallelCollectorChannelInfo();
                            channel.Positioin = channelInfo.Positioin;
                            try
                            {
                                var paraInfo = this._WorkingBoardParameterInfoList.Where(t => t.Positioin == boarderInfo.Position).First();
                                channel.Value = channelInfo.Value;
                            }
                            catch
                            {
                                channel.Value = channelInfo.Value;
                            }
                            info.ChannelInfoList.Add(channel);
                        }
                        infos.Add(info);
                    }
                    return infos;
                }
                catch
                {
                    return null;
                }
            }
            else
                return null;
        }

        /// <summary>
        /// Always fetches the full list with index 0 and keeps the entry whose Position equals
        /// boardIndex. With no match, First throws and the catch turns that into null.
        /// </summary>
        ParallelCollectorBoardParameterInfo IParallelCollector.GetBoardParameterInfo(int boardIndex)
        {
            var resp = _DeviceCommInstance.GetBoardParameterInfo(0);
            if (resp != null && !String.IsNullOrEmpty(resp.Result) && resp.Result != "null")
            {
                try
                {
                    var list = JSONHelper.ParseFormByJson<List<MES.ECal.ConST976DataItem.BoardParameterInfo>>(resp.Result);
                    var info = list.AsEnumerable().Where(t => t.Position == boardIndex).First();
                    // Board-wide fields come from the first channel only, so an empty
                    // ChannelInfoList throws and the method returns null. The supply code maps to
                    // (code + 1) × 10: code 0 gives type 10 and code 1 gives 20.
                    ParallelCollectorBoardParameterInfo boarderInfo = new ParallelCollectorBoardParameterInfo();
                    boarderInfo.Positioin = info.Position;
                    boarderInfo.SerialNumber = info.SerialNumber;

                    //Supply Type
                    boarderInfo.SupplyType = ParallelCollectorSupplyType.Parse((info.ChannelInfoList[0].SupplyType + 1) * 10);

                    //Device Type
                    if(info.DeviceType == ParallelCollectorDeviceType.TemperaturePT100.ID)
                    {
                        boarderInfo.DUTType = ParallelCollectorDUTType.Custom_Temperature_PT100;
                    }
                    else if (info.DeviceType == ParallelCollectorDeviceType.Resistance.ID)
                    {
                        boarderInfo.DUTType = ParallelCollectorDUTType.Custom_Resistance;
                    }
                    else
                    {
                        //DUT Type
                        if (info.ChannelInfoList[0].DUTType == 0)
                        {
                            // A channel DUT code of 0 maps to type 80, and any other code maps to
                            // code × 10, so 3 gives 30. The custom PT100 and resistance types are
                            // chosen from the board's DeviceType instead.
                            boarderInfo.DUTType = ParallelCollectorDUTType.Parse(80);
                        }
                        else
                        {
                            boarderInfo.DUTType = ParallelCollectorDUTType.Parse(info.ChannelInfoList[0].DUTType * 10);
                        }
                    }

                    // VoltagePressureTransmitter always gets measure type 90. Other DUT types use
                    // (code + 1) × 10, so code 2 gives 30. SetBoardParameterInfo sends 90 back as
                    // code 3.
                    if(boarderInfo.DUTType == ParallelCollectorDUTType.VoltagePressureTransmitter)
                    {
                        boarderInfo.MeasureType = ParallelCollectorDUTMeasureType.Parse(90);
                    }
                    else
                    {
                        //Measure Type
                        boarderInfo.MeasureType = ParallelCollectorDUTMeasureType.Parse((info.ChannelInfoList[0].MeasureType + 1) * 10);
                    }

                    // The supply value is also taken from the first channel.
                    boarderInfo.SupplyValue = info.ChannelInfoList[0].Value;



                    boarderInfo.ChannelInfoList = new List<ParallelCollectorChannelParameterInfo>();
                    foreach (var channelInfo in info.ChannelInfoList)
                    {
                        ParallelCollectorChannelParameterInfo channel = new ParallelCollectorChannelParameterInfo();
                        channel.Positioin = channelInfo.Positioin;
                        channel.Enable = channelInfo.Enable;
                        // Each channel links back to its board object.
                        channel.BoardInfo = boarderInfo;
                        boarderInfo.ChannelInfoList.Add(channel);
                    }
                    return boarderInfo;
                }
                catch
                {
                    return null;
                }
            }
            else
                return null;
        }

        /// <summary>
        /// In test mode the reply comes from a bundled resource decoded as UTF-8; otherwise it
        /// comes from the instrument with index 0. Every board is converted with the same rules as
        /// GetBoardParameterInfo, and an exception on any board returns null for the whole list.
        /// </summary>
        List<ParallelCollectorBoardParameterInfo> IParallelCollector.GetAllBoardParameterInfo()
        {
            iResponse<string> resp = null;
            if(SystemTestDevice.IsTestMode)
            {
                var data = Properties.Resources.ConST976MockData_BoardParameterInfo;
                string json_str = Encoding.UTF8.GetString(data);
                resp = new iResponse<string>();
                resp.Result = json_str;
            }
            if(resp == null)
            {
                resp = _DeviceCommInstance.GetBoardParameterInfo(0);
            }
            
            if (resp != null && !String.IsNullOrEmpty(resp.Result) && resp.Result != "null")
            {
                try
                {
                    var list = JSONHelper.ParseFormByJson<List<MES.ECal.ConST976DataItem.BoardParameterInfo>>(resp.Result);
                    List<ParallelCollectorBoardParameterInfo> infos = new List<ParallelCollectorBoardParameterInfo>();
                    foreach (var info in list)
                    {
                        ParallelCollectorBoardParameterInfo boarderInfo = new ParallelCollectorBoardParameterInfo();
                        boarderInfo.Positioin = info.Position;
                        boarderInfo.SerialNumber = info.SerialNumber;

                        //Supply Type
                        boarderInfo.SupplyType = ParallelCollectorSupplyType.Parse((info.ChannelInfoList[0].SupplyType + 1) * 10);

                        //Device Type
                        if (info.DeviceType == ParallelCollectorDeviceType.TemperaturePT100.ID)
                        {
                            boarderInfo.DUTType = ParallelCollectorDUTType.Custom_Temperature_PT100;
                        }
                        else if (info.DeviceType == ParallelCollectorDeviceType.Resistance.ID)
                        {
                            boarderInfo.DUTType = ParallelCollectorDUTType.Custom_Resistance;
                        }
                        else
                        {
                            //DUT Type
                            if (info.ChannelInfoList[0].DUTType == 0)
                            {
                                boarderInfo.DUTType = ParallelCollectorDUTType.Parse(80);
                            }
                            else
                            {
                                boarderInfo.DUTType = ParallelCollectorDUTType.Parse(info.ChannelInfoList[0].DUTType * 10);
                            }
                        }

                        if (boarderInfo.DUTType == ParallelCollectorDUTType.VoltagePressureTransmitter)
                        {
                            boarderInfo.MeasureType = ParallelCollectorDUTMeasureType.Parse(90);
                        }
                        else
                        {
                            //Measure Type
                            boarderInfo.MeasureType = ParallelCollectorDUTMeasureType.Parse((info.ChannelInfoList[0].MeasureType + 1) * 10);
                        }

                        boarderInfo.SupplyValue = info.ChannelInfoList[0].Value;


                        boarderInfo.ChannelInfoList = new List<ParallelCollectorChannelParameterInfo>();
                        foreach (var channelInfo in info.ChannelInfoList)
                        {
                            ParallelCollectorChannelParameterInfo channel = new ParallelCollectorChannelParameterInfo();
                            channel.Positioin = channelInfo.Positioin;
                            channel.Enable = channelInfo.Enable;
                            channel.BoardInfo = boarderInfo;
                            boarderInfo.ChannelInfoList.Add(channel);
                        }
                        infos.Add(boarderInfo);
                    }
                    return infos;
                }
                catch
                {
                    return null;
                }
            }
            else
                return null;
        }

        /// <summary>
        /// Returns the first item of the parsed reply for one board. An empty reply, the text
        /// "null", an empty list or a parse error yields null.
        /// </summary>
        ParallelCollectorMeasureItem IParallelCollector.GetMeasureItem(int boardIndex)
        {
            var resp = _DeviceCommInstance.GetMeasureItem(boardIndex);
            if (resp != null && !String.IsNullOrEmpty(resp.Result) && resp.Result != "null")
            {
                try
                {
                    var list = JSONHelper.ParseFormByJson<List<ParallelCollectorMeasureItem>>(resp.Result);
                    return list[0];
                }
                catch
                {
                    return null;
                }
            }
            else
                return null;
        }

        /// <summary>
        /// Index 0 returns items for all boards, which are deserialized straight into
        /// ParallelCollectorMeasureItem with no conversion.
        /// </summary>
        List<ParallelCollectorMeasureItem> IParallelCollector.GetAllMeasureItem()
        {
            var resp = _DeviceCommInstance.GetMeasureItem(0);
            if (resp != null && !String.IsNullOrEmpty(resp.Result) && resp.Result != "null")
            {
                try
                {
                    return JSONHelper.ParseFormByJson<List<ParallelCollectorMeasureItem>>(resp.Result);
                }
                catch
                {
                    return null;
                }
            }
            else
                return null;
        }

        /// <summary>
        /// Reverses the parsing in GetBoardParameterInfo. It builds one board entry, serializes it
        /// as a one-element JSON list and sends it for the board's position; test mode returns true
        /// without sending. parameter.DUTType must not be null, because its ID is read before the
        /// per-channel null check.
        /// </summary>
        bool IParallelCollector.SetBoardParameterInfo(ParallelCollectorBoardParameterInfo parameter)
        {
            if (SystemTestDevice.IsTestMode)
            {
                return true;
            }

            MES.ECal.ConST976DataItem.BoardParameterInfo info = new MES.ECal.ConST976DataItem.BoardParameterInfo();
            // PT100 and resistance DUTs select their own device types, and every other DUT type is
            // sent as the pressure device type.
            if (parameter.DUTType.ID == ParallelCollectorDUTType.Custom_Temperature_PT100.ID)
            {
                info.DeviceType = ParallelCollectorDeviceType.TemperaturePT100.ID;
            }
            else if(parameter.DUTType.ID == ParallelCollectorDUTType.Custom_Resistance.ID)
            {
                info.DeviceType = ParallelCollectorDeviceType.Resistance.ID;
            }
            else
            {
                info.DeviceType = ParallelCollectorDeviceType.PressureTypeDevice.ID;
            }
            info.Position = parameter.Positioin;
            info.SerialNumber = parameter.SerialNumber;
            info.ChannelInfoList = new List<MES.ECal.ConST976DataItem.ChannelParameterInfo>();
            foreach (var channelInfo in parameter.ChannelInfoList)
            {
                MES.ECal.ConST976DataItem.ChannelParameterInfo request = new MES.ECal.ConST976DataItem.ChannelParameterInfo();
                request.Positioin = channelInfo.Positioin;
                request.Enable = channelInfo.Enable;
                if (parameter.DUTType != null)
                {
                    // Custom DUTs and type 80 send code 0; other types send ID / 10, so 30 sends
                    // 3.
                    if(parameter.DUTType.ID == ParallelCollectorDUTType.Custom_Temperature_PT100.ID || parameter.DUTType.ID == ParallelCollectorDUTType.Custom_Resistance.ID)
                    {
                        request.DUTType = 0;
                    }
                    else if (parameter.DUTType.ID == 80)
                        request.DUTType = 0;
                    else
                        request.DUTType = parameter.DUTType.ID / 10;
                }
                // The supply type is sent as ID / 10 − 1, so ID 20 becomes code 1, which inverts
                // the (code + 1) × 10 parse.
                if (parameter.SupplyType != null)
                    request.SupplyType = parameter.SupplyType.ID / 10 - 1;
                if (parameter.MeasureType != null)
                {
                    // Custom DUTs always send measure code 1 and measure type 90 sends 3. Other
                    // types send ID / 10 − 1, so 30 sends 2.
                    if(parameter.DUTType.ID == ParallelCollectorDUTType.Custom_Temperature_PT100.ID || parameter.DUTType.ID == ParallelCollectorDUTType.Custom_Resistance.ID)
                    {
                        request.MeasureType = 1;
                    }
                    else if (parameter.MeasureType.ID == 90)
                    {
                        request.MeasureType = 3;
                    }
                    else
                    {
                        request.MeasureType = parameter.MeasureType.ID / 10 - 1;
                    }
                }
                // Every channel carries the board's single SupplyValue.
                request.Value = parameter.SupplyValue;
                info.ChannelInfoList.Add(request);
            }
            var json = JSONHelper.GetJSON<List<MES.ECal.ConST976DataItem.BoardParameterInfo>>(new List<MES.ECal.ConST976DataItem.BoardParameterInfo>() { info });

            // For pressure boards the exact text "DeviceType":0, is removed from the JSON, which
            // leaves that field out. Any other spelling or value passes through unchanged.
            if(info.DeviceType == ParallelCollectorDeviceType.PressureTypeDevice.ID)
            {
                var replaceStr = "\"DeviceType\":0,";
                json = json.Replace(replaceStr, string.Empty);
            }
            // The JSON is sent wrapped in literal double quotes. The result is whether the
            // instrument's response is marked correct.
            var resp = _DeviceCommInstance.SetBoardParameterInfo(parameter.Positioin, string.Format("\"{0}\"", json));
            return resp.IsCorrect;
        }

        /// <summary>
        /// Sends one measure item the same way: a one-element JSON list in double quotes, addressed
        /// by item.Position.
        /// </summary>
        bool IParallelCollector.SetMeasureItem(ParallelCollectorMeasureItem item)
        {
            var json = JSONHelper.GetJSON<List<ParallelCollectorMeasureItem>>(new List<ParallelCollectorMeasureItem>() { item });
            var resp = _DeviceCommInstance.SetMeasureItem(item.Position, string.Format("\"{0}\"", json));
            return resp.IsCorrect;
        }

        #endregion

        #region IMeasuringCapability 成员

        /// <summary>
        /// Points display range information at the IParallelCollector interface.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get
            {
                return typeof(IParallelCollector);
            }
        }

        #endregion
    }
}
