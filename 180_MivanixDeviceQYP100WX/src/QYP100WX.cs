/*
 * Adapts a QYP100WX wireless pressure-transmitter link to the calibration framework's device
 * interfaces, with every member implemented explicitly and reached through the
 * ISolutionDeviceInterface self-reference or casts to IA11PressureTransmitter. Open builds the
 * communication object from CommSettings, which InitializeCommunication must set first, and
 * applies optional frame parameters read from an XML file. Pressure, range, accuracy and
 * manufacturer queries all go through that object for the 8-byte CurrentAddress64, under one
 * shared lock. After RegisterAsyncReceivedHandler, incoming data is split on NUL characters, "*P"
 * records are parsed into Pressure values, and each record raises OnInstrumentComm. Many of the
 * remaining members return fixed values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using System.Threading;

using Cal2.Device.Base;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Communications;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Interfaces.Electrics;

using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;

using Cal2.DomainModel;

using Cal2.Exceptions;

using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Data.QYP100WX;
using Selbera.Domain;

using Cal2.Wpf.ModuleBase;

namespace Cal2.Device.QYP100WX
{
    [ConfigurableDevice("4000")]
    public class QYP100WX
        : ISolutionDevice
        , IDevice
        , IDisposable
        , IA11PressureTransmitter
        , IFieldbusTransmitter
    {
        #region Constractor
        /// <summary>
        /// Creating an instance reads the saved serial settings for "QYP100WX".
        /// InitializeCommunication later uses them as its defaults.
        /// </summary>
        public QYP100WX()
        {
            // The interface members are explicit implementations, so the class reaches its own
            // CommSettings, Enabled and DeviceCommInstance through this interface-typed reference
            // to itself.
            ISolutionDeviceInterface = this;

            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("QYP100WX");
        }
        #endregion

        #region Instant Field
        /// <summary>
        /// These four names must match the paths that ReadA11XMLFile selects.
        /// </summary>
        private const string A11_PARAMETER_XML_FILE   = "A11VariableParameter.xml";
        private const string A11_XML_ROOT = "A11VariableParameter";
        private const string A11GRM_REPLY_FRAME_NODE = "A11-GRMReplyFrame";
        private const string OTHER_PARAMETER_NODE = "OtherParameter";

        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// Stays null until Open runs. Every query, Close, Dispose and the async handler
        /// dereference it without a null check.
        /// </summary>
        private Selbera.Comm.Devices.QYP100WX _DeviceCommInstance = null;
        
        /// <summary>
        /// Serializes the transmitter queries with the async receive handler, so that only one of
        /// them uses the communication object at a time.
        /// </summary>
        private object _lock = new object();
        private ISolutionDevice ISolutionDeviceInterface;
        /// <summary>
        /// This 8-byte address is sent with every transmitter query and rendered as hex to form the
        /// serial number and device code.
        /// </summary>
        private byte[] _CurrentAddress64 = new byte[8];
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("QYP100WX");
        private DeviceDataReceivedHandler _OnInstrumentComm;
        private int _SyncReceiveInterval = 300;

        /// <summary>
        /// Advertised through SupportCommModes. These are the only two modes that
        /// InitializeCommunication acts on.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>()
        {
            CommunicationMode.SerialPort,
            CommunicationMode.Network
        };

        private Thread SyncDataUploadThread;
        private CommSettings _CommSettings;

        /// <summary>
        /// Set only by RegisterAsyncReceivedHandler. The handler ignores data while this is false.
        /// </summary>
        private bool _IsASyncReceived = false;
        /// <summary>
        /// Guards against the handler running again while it is already working. The lock alone
        /// does not block re-entry from the same thread.
        /// </summary>
        private bool _IsHandlingAsyncMessage = false;
        /// <summary>
        /// Filled by ReadA11XMLFile and handed to the communication object in Open.
        /// </summary>
        private A11VariableParameter A11VariableParameter = new A11VariableParameter();
        /// <summary>
        /// Holds trailing text that has no NUL terminator yet, so a record split across two reads
        /// is joined on the next one.
        /// </summary>
        private string MemoryStr = string.Empty;
        #endregion

        #region owner method

        /// <summary>
        /// Writes a default parameter file: a reply-frame section holding the listed frame fields
        /// and an OtherParameter section holding SleepInterval 10 and SleepTimeoutSeconds 15.
        /// ReadA11XMLFile reads back only FrameID, BroadcastRadius, Options, SleepInterval and
        /// SleepTimeoutSeconds.
        /// </summary>
        private void CreateA11XMLFile(string path)
        {
            XmlDocument xml = new XmlDocument();

            XmlNode xmldecl;
            xmldecl = xml.CreateXmlDeclaration("1.0", "utf-8", "");
            xml.AppendChild(xmldecl);

            //创建根节点
            XmlNode xmlRoot = xml.CreateElement(A11_XML_ROOT);
            xml.AppendChild(xmlRoot);

            XmlNode GRMNode = xml.CreateNode(XmlNodeType.Element, A11GRM_REPLY_FRAME_NODE, null);
            CreateNode(xml, GRMNode, "StartDelimiter", "7E");
            CreateNode(xml, GRMNode, "Length", "00 14");
            CreateNode(xml, GRMNode, "FrameType", "11");
            CreateNode(xml, GRMNode, "FrameID", "00");
            CreateNode(xml, GRMNode, "Address64", "00 00 00 00 00 00 00 00");
            CreateNode(xml, GRMNode, "Address16", "FF FE");
            CreateNode(xml, GRMNode, "SourceEndpoint", "E8");
            CreateNode(xml, GRMNode, "DestinationEndpoint", "E8");
            CreateNode(xml, GRMNode, "ClusterID", "00 11");
            CreateNode(xml, GRMNode, "ProfileID", "18 57");
            CreateNode(xml, GRMNode, "BroadcastRadius", "00");
            CreateNode(xml, GRMNode, "Options", "00");
            CreateNode(xml, GRMNode, "DataPayload", "");
            CreateNode(xml, GRMNode, "Checksum", "49");

            xmlRoot.AppendChild(GRMNode);

            XmlNode OtherNode = xml.CreateNode(XmlNodeType.Element, OTHER_PARAMETER_NODE, null);
            CreateNode(xml, OtherNode, "SleepInterval", "10");
            CreateNode(xml, OtherNode, "SleepTimeoutSeconds", "15");
            xmlRoot.AppendChild(OtherNode);
            xml.Save(path);
        }

        /// <summary>
        /// Appends a child element holding the given text. The value is stored as text and not
        /// validated.
        /// </summary>
        private void CreateNode(XmlDocument xml, XmlNode parentNode, string name, string value)
        {
            XmlNode node = xml.CreateNode(XmlNodeType.Element, name, null);
            node.InnerText = value;
            parentNode.AppendChild(node);
        }

        /// <summary>
        /// Loads five values into A11VariableParameter. A missing node causes a
        /// NullReferenceException and a bad number causes a FormatException or OverflowException.
        /// Either one is shown in a message box and not rethrown, so the values parsed before the
        /// failure stay set and Open still assigns the object.
        /// </summary>
        private void ReadA11XMLFile(string path)
        {
            try
            {
                XmlDocument xml = new XmlDocument();
                // Setting the resolver to null means external DTDs and entities are not fetched
                // while loading.
                xml.XmlResolver = null;
                xml.Load(path);
                string frameID = xml.SelectSingleNode(@"A11VariableParameter/A11-GRMReplyFrame/FrameID").InnerText;
                string broadcastRadius = xml.SelectSingleNode(@"A11VariableParameter/A11-GRMReplyFrame/BroadcastRadius").InnerText;
                string sendOptions = xml.SelectSingleNode(@"A11VariableParameter/A11-GRMReplyFrame/Options").InnerText;

                string sleepInterval = xml.SelectSingleNode(@"A11VariableParameter/OtherParameter/SleepInterval").InnerText;
                string sleepTimeoutSeconds = xml.SelectSingleNode(@"A11VariableParameter/OtherParameter/SleepTimeoutSeconds").InnerText;

                // These three bytes are parsed as hex: "0A" gives 10 and "FF" gives 255, while a
                // value above FF overflows.
                A11VariableParameter.FrameID = Convert.ToByte(frameID, 16);
                A11VariableParameter.BroadcastRadius = Convert.ToByte(broadcastRadius, 16);
                A11VariableParameter.SendOptions = Convert.ToByte(sendOptions, 16);

                // Unlike the frame bytes, the sleep values are decimal. "15" becomes a 15-second
                // timeout through TimeSpan.FromSeconds.
                A11VariableParameter.SleepInterval = Convert.ToUInt16(sleepInterval);
                A11VariableParameter.SleepTimeout = TimeSpan.FromSeconds(Convert.ToUInt16(sleepTimeoutSeconds));
            }
            catch (Exception ex)
            {
                ACalMessageBox.ShowError(ex.Message);
            }
        }
        #endregion

        #region IA11PressureTransmitter 成员

        /// <summary>
        /// Getter and setter share the caller's array reference, so changes made to it later are
        /// seen by the queries.
        /// </summary>
        byte[] IA11PressureTransmitter.CurrentAddress64
        {
            get
            {
                return _CurrentAddress64;
            }
            set
            {
                _CurrentAddress64 = value;
            }
        }

        TimeSpan IA11PressureTransmitter.DelayedDataCollectionTime
        {
            get;
            set;
        }

        /// <summary>
        /// Get-only auto-property that is never assigned, so it always reads as TimeSpan.Zero.
        /// </summary>
        TimeSpan IA11PressureTransmitter.MinCommunicationCycle
        {
            get;
        }

        TimeSpan IA11PressureTransmitter.OriginalCommunicationCycle
        {
            get;
            set;
        }

        /// <summary>
        /// Connecting and disconnecting do no I/O here and always report success. Reachability is
        /// checked separately by IsTransmitterOnline.
        /// </summary>
        bool IFieldbusTransmitter.ConnectTransmitter(int transmitterTypeID, bool reConnect, CancellationTokenSource cancellationTokenSource)
        {
            return true;
        }

        /// <summary>
        /// Only type ID 10030010 is recognised. Any other ID reports offline without contacting the
        /// device.
        /// </summary>
        bool IFieldbusTransmitter.IsTransmitterOnline(int transmitterTypeID)
        {
            lock (_lock)
            {
                if (transmitterTypeID == 10030010)
                {
                    return _DeviceCommInstance.IsTransmitterExist(((IA11PressureTransmitter)this).CurrentAddress64);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Makes three device queries in turn. Each failed response is replaced by a neutral value
        /// (PressureRange.Empty, a default PressureAccuracy, an empty manufacturer), so one failure
        /// does not stop the others. Any type ID other than 10030010 returns null.
        /// </summary>
        TransmitterDeviceInfo IFieldbusTransmitter.GetTransmitterDeviceInfo(int transmitterTypeID)
        {
            lock (_lock)
            {
                if (transmitterTypeID == 10030010)
                {
                    TransmitterDeviceInfo transmitterDeviceInfo = new TransmitterDeviceInfo();
                    iResponse<Selbera.Domain.Mechanics.PressureRange> rangeResponse = null;

                    // The library's range and unit are converted into the framework's
                    // PressureRange, with the unit carried as its string name.
                    rangeResponse = _DeviceCommInstance.GetPressureRange(((IA11PressureTransmitter)this).CurrentAddress64);
                    if (rangeResponse.IsCorrect)
                    {
                        transmitterDeviceInfo.Range = new PressureRange
                                                                    (
                                                                        rangeResponse.Result.LowerValue,
                                                                        rangeResponse.Result.UpperValue,
                                                                        rangeResponse.Result.Unit.ToString()
                                                                    );
                    }
                    else
                    {
                        transmitterDeviceInfo.Range = PressureRange.Empty;
                    }
                    iResponse<double> accuracyFSPercentResponse = null;
                    accuracyFSPercentResponse = _DeviceCommInstance.GetAccuracy(((IA11PressureTransmitter)this).CurrentAddress64);
                    if (accuracyFSPercentResponse.IsCorrect)
                    {
                        transmitterDeviceInfo.Accuracy = new PressureAccuracy
                        {
                            Type = AccuracyType.VerificationLevel,
                            FSPercent = accuracyFSPercentResponse.Result
                        };
                    }
                    else
                    {
                        transmitterDeviceInfo.Accuracy = new PressureAccuracy();
                    }
                    iResponse<string> manufactureResponse = null;

                    manufactureResponse = _DeviceCommInstance.GetManufacturer(((IA11PressureTransmitter)this).CurrentAddress64);
                    if (manufactureResponse.IsCorrect)
                    {
                        transmitterDeviceInfo.Manufacturer = manufactureResponse.Result;
                    }
                    else
                    {
                        transmitterDeviceInfo.Manufacturer = string.Empty;
                    }
                    // The serial number is the address as two-digit uppercase hex per byte, so
                    // {0x01, 0xAB} gives "01AB". It starts from the property's initial value and
                    // is appended to byte by byte.
                    if (((IA11PressureTransmitter)this).CurrentAddress64 != null)
                    {
                        foreach (byte addr in ((IA11PressureTransmitter)this).CurrentAddress64)
                        {
                            transmitterDeviceInfo.SerialNumber += addr.ToString("X2");

                        }
                    }
                    else
                    {
                        transmitterDeviceInfo.SerialNumber = string.Empty;
                    }
                    transmitterDeviceInfo.Name = string.Empty;
                    transmitterDeviceInfo.TransferFunction = TransferFunction.Linear;
                    return transmitterDeviceInfo;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Reads one pressure synchronously for the current address. This is the polled path, as
        /// opposed to the async handler.
        /// </summary>
        Pressure IA11PressureTransmitter.GetA11MeasurementValue()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Mechanics.Pressure> mvResponse;

                mvResponse = _DeviceCommInstance.GetPressure(((IA11PressureTransmitter)this).CurrentAddress64);

                if (mvResponse.IsCorrect)
                {
                    double p = mvResponse.Result.Value;
                    Selbera.Domain.Unit unit = mvResponse.Result.Unit;
                    return new Pressure(p, unit.ToString());
                }
                else
                {
                    // A failed read is returned as Pressure.Empty instead of throwing, so callers
                    // need to check for the empty value.
                    return Pressure.Empty;
                }
            }
        }

        /// <summary>
        /// Cycle control is not supported. The getter reports zero and the setter reports failure
        /// without contacting the device.
        /// </summary>
        TimeSpan IA11PressureTransmitter.GetCommunicationCycle()
        {
            return TimeSpan.Zero;
        }

        bool IA11PressureTransmitter.SetCommunicationCycle(TimeSpan time)
        {
            return false;
        }

        bool IFieldbusTransmitter.DisconnectTransmitter(int transmitterTypeID)
        {
            return true;
        } 
        #endregion

        #region ISolutionDevice Members
        string ISolutionDevice.DeviceID
        {
            get
            {
                return "QYP100WX";
            }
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
        /// Asks the communication object itself, so it throws if Open has never run.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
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
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns a new collection, built with argument 1, on every read. Entries added to it are
        /// not kept.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                return new DeviceErrorMessageCollection(1);
            }
        }

        /// <summary>
        /// Builds the same hex string as the transmitter serial number, for example "01AB" for
        /// {0x01, 0xAB}. A null address gives an empty string and an empty array also gives "".
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            if (((IA11PressureTransmitter)this).CurrentAddress64 != null)
            {
                string sn = string.Empty;
                foreach (byte addr in ((IA11PressureTransmitter)this).CurrentAddress64)
                {
                    sn += addr.ToString("X2");
                }
                return sn;
            }
            else
            {
                return string.Empty;
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return null;
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                return null;
            }
        }

        /// <summary>
        /// Initialization, test-requirement checks and keyboard locking do nothing and report
        /// success.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return true;
        }

        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                return true;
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
                return false;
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
        /// Only stores settings. Nothing connects until Open. A mode other than SerialPort or
        /// Network leaves CommSettings unchanged.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                // A configuration supplied with the call replaces the one loaded in the
                // constructor and stays in place for later calls.
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings
                                                            (
                                                                config.SerialPort,
                                                                _SerialPortConfig.Baudrate,
                                                                _SerialPortConfig.DataBits,
                                                                _SerialPortConfig.StopBits,
                                                                _SerialPortConfig.Parity
                                                            );
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // int.Parse and IPAddress.Parse throw on malformed text. The remaining arguments
                // are passed as true and 10000, and the retry count is then set to 4.
                SocketCommSettings scs = new SocketCommSettings
                                (
                                     System.Net.IPAddress.Parse(config.IPAddress),
                                     int.Parse(config.Port),
                                     true,
                                     1 * 10 * 1000
                                );
                scs.MaxConnectRetryCount = 4;
                ISolutionDeviceInterface.CommSettings = scs;
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// Reports itself as the HART transmitter type only. Any other type, including the pressure
        /// interfaces it implements, returns false.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(IHARTTransmitter))
                return true;
            else
                return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion

        #region IDevice Members

        /// <summary>
        /// Addressing by device number is not supported. The address is fixed at -1 and
        /// SetDeviceAddress ignores its argument.
        /// </summary>
        int IDevice.DeviceAddress
        {
            get
            {
                return -1;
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
                return false;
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
            get
            {
                return _DeviceCommInstance.Connected;
            }
        }

        bool IDevice.Enabled
        {
            get
            {
                return true;
            }
            set
            {

            }
        }

        /// <summary>
        /// The missing-settings exception is thrown before the try block, so it reaches the caller.
        /// Every later failure is logged and returned as false.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }

            try
            {
                // Closes a previous connection before it is replaced, so reopening does not leave
                // the old port open.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();

                _DeviceCommInstance = new Selbera.Comm.Devices.QYP100WX(ISolutionDeviceInterface.CommSettings);
                // The parameter file is optional and is looked up in the folder named 100300 under
                // the UUT temp config path. Without it the communication object keeps its own
                // defaults.
                string filePath = Cal2FileSystem.Instance.UUTTempConfigPath + 100300.ToString() + "\\" + A11_PARAMETER_XML_FILE;
                if (File.Exists(filePath))
                {
                    ReadA11XMLFile(filePath);
                    _DeviceCommInstance.A11VariableParameter = A11VariableParameter;
                }
                // The result tells whether the link opened, but the new object is kept either way,
                // so Online and the queries can still reach it.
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

        /// <summary>
        /// Closes without waiting for a running async handler. Dispose releases the underlying port
        /// separately.
        /// </summary>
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
            get { return _IsHandlingAsyncMessage; }
        }

        /// <summary>
        /// The flag is set before subscribing so that the first event is not discarded. This needs
        /// Open to have created the communication object.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            // *P +12.0599 OK
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        /// <summary>
        /// Works as a framer. New bytes are decoded with the port's encoding and appended to the
        /// remainder from the last call. Each NUL-terminated record is parsed, and the unterminated
        /// tail is kept in MemoryStr for the next event.
        /// </summary>
        void CommInstance_DataReceived()
        {
            lock (_lock)
            {
                // Events are dropped while the device is disabled, not registered, or already
                // inside this handler, so the bytes stay unread until a later event.
                if (!ISolutionDeviceInterface.Enabled) return;
                if (!ISolutionDeviceInterface.IsASyncReceived) return;
                if (ISolutionDeviceInterface.IsHandlingAsyncMessage) return;
                try
                {
                    _IsHandlingAsyncMessage = true;
                    string answer = MemoryStr;
                    // When nothing is available, answer starts from MemoryStr, so the code below
                    // keeps the stored remainder.
                    if (ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Available > 0)
                    {
                        byte[] buf = null;
                        int rcvLen = ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Read(out buf);
                        if (rcvLen > 0)
                        {
                            // The whole buffer returned by Read is decoded, so this assumes Read
                            // sizes buf to the bytes it received.
                            answer = ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Settings.Encoding.GetString(buf);
                            answer = MemoryStr + answer;
                            MemoryStr = string.Empty;
                        }
                        else
                        {
                            answer = MemoryStr;
                        }
                    }

                    // "A\0B\0C" splits into A, B and C. A and B are handled and C is stored. If
                    // the text ends with NUL, the last element is empty, which clears the stored
                    // remainder.
                    if (answer.Contains("\0")) // 表示有多个返回值
                    {
                        string[] arrays = answer.Split('\0');
                        MemoryStr = arrays[arrays.Length - 1];
                        for (int i = 0; i < arrays.Length - 1; i++)
                        {
                            string part = arrays[i];
                            // Parts shorter than 16 characters are skipped without notice. A part
                            // of 16 or more that does not start with "*P" still raises the event,
                            // carrying Pressure.Empty.
                            if (part.Length >= 16)
                            {
                                Pressure p = Pressure.Empty;
                                if (part.StartsWith("*P"))
                                {
                                    // Fixed columns: for "*P+012.0599 kPa " the value is
                                    // characters 2–10, "+012.0599", which gives 12.0599. The unit
                                    // is characters 11–15, " kPa ", which gives "kPa" once spaces
                                    // are removed. A malformed number throws and ends this batch,
                                    // and the handler logs the exception.
                                    p.P = double.Parse(part.Substring(2, 9).Replace(" ", ""), System.Globalization.CultureInfo.InvariantCulture);
                                    p.SUnit = part.Substring(11, 5).Replace(" ", "");
                                }
                                // Raised on the receive thread while the lock is held, so a
                                // subscriber that calls back into a locked member of this device
                                // waits on the same thread it already holds and re-enters.
                                if (null != _OnInstrumentComm)
                                {
                                    _OnInstrumentComm(this, new List<MeasureValueBase>() { p });
                                }
                            }
                        }
                    }
                    else
                    {
                        // No terminator yet, so the whole text, including the old remainder, waits
                        // for the next read.
                        MemoryStr = answer;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                finally
                {
                    // Cleared in finally so that one parse error does not block every later event.
                    _IsHandlingAsyncMessage = false;
                }
            }
        }

        /// <summary>
        /// A new delegate for the same method and target compares equal, so this removes the
        /// handler added at registration.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived = false;
        }
        #endregion

        #region IDisposable 成员

        /// <summary>
        /// Disposes only the underlying port object. The device wrapper itself is not closed here.
        /// </summary>
        void IDisposable.Dispose()
        {
            _DeviceCommInstance.CommInstance.Dispose();
        }
        #endregion

        #region custom method
        /// <summary>
        /// Returns the array it is given, taken under the lock. It does not read from the device or
        /// from CurrentAddress64.
        /// </summary>
        public byte[] GetAddress64(byte[] address64)
        {
            lock (_lock)
            {
                return address64;
            }
        }
        #endregion
    }
}
