/*
 * Adapts a networked pressure transmitter client from the Selbera communication library to the
 * Cal2 device interfaces ISolutionDevice, IA11PressureTransmitter and IDisposable. The constructor
 * with an endpoint, or InitializeCommunication, creates the client. Open connects it, and reads
 * such as pressure, device info and online state go through it under one shared lock. Which
 * transmitter is queried depends on the first byte of CurrentAddress64, which GetTransmitterType
 * maps to an oil, casing or back pressure type. Once RegisterAsyncReceivedHandler is called,
 * incoming text is buffered, split into NUL-terminated frames, parsed into Pressure values and
 * raised through OnInstrumentComm, while many other interface members just return fixed values.
 */
using System.Threading;
using System.Net;
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using Cal2.Device.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.BeetechBS922;
using Selbera.Comm.Devices.BeetechBS922.Data;
using Selbera.Domain;
namespace Cal2.Device.BeetechBS922
{
    public class BeetechBS922:ISolutionDevice,IA11PressureTransmitter,IDisposable
    {
        /// <summary>
        /// Each entry is an 8-byte address whose first byte is 1, 2 or 3, the three values
        /// GetTransmitterType recognises.
        /// </summary>
        public List<byte[]> addressList = new List<byte[]>() { new byte[8]{1,0,0,0,0,0,0,0}, 
                                                               new byte[8]{2,0,0,0,0,0,0,0},
                                                               new byte[8]{3,0,0,0,0,0,0,0}};
        /// <summary>
        /// Backs ISolutionDevice.SyncReceiveInterval; no other member of this class reads it.
        /// </summary>
        int _SyncReceiveInterval = 300;
        #region _DeviceCommInstance
        /// <summary>
        /// Every transmitter query, the Open and Close calls and async receiving all go through
        /// this client.
        /// </summary>
        Selbera.Comm.Devices.BeetechBS922.BeetechBS922 _DeviceCommInstance;
        /// <summary>
        /// Holds this object typed as the interface, so explicitly implemented members such as
        /// CommSettings, Enabled and DeviceCommInstance can be called without a cast.
        /// </summary>
        ISolutionDevice ISolutionDeviceInterface;
        /// <summary>
        /// IPAddress.Parse throws FormatException if the ip text is not a valid address, so no
        /// object is created.
        /// </summary>
        public BeetechBS922(string ip, int port)
        {
            ISolutionDeviceInterface = this;
            // The parameterless constructor leaves _DeviceCommInstance null. Every member that
            // uses it then throws until this constructor or InitializeCommunication is used.
            _DeviceCommInstance = new Selbera.Comm.Devices.BeetechBS922.BeetechBS922(IPAddress.Parse(ip),port);
        }
        public BeetechBS922()
        {
            ISolutionDeviceInterface = this;
        }

        /// <summary>
        /// Serialises client calls and the async receive handler. Close, Open and the
        /// communication-cycle methods do not take it.
        /// </summary>
        object _lock = new object();
        #endregion //_DeviceCommInstance



        #region IBeetechBS922 成员
        /// <summary>
        /// Until a caller assigns an address whose first byte is 1, 2 or 3, GetTransmitterType
        /// returns null.
        /// </summary>
        byte[] _CurrentAddress64 = new byte[8];
        TimeSpan _DelayedDataCollectionTime;
        TimeSpan _OriginalCommunicationCycle;
        /// <summary>
        /// The setter keeps the array as given. A null value makes GetTransmitterType throw on
        /// indexing, while GetDeviceCode returns an empty string.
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
            get
            {
                return _DelayedDataCollectionTime;
            }
            set
            {
                _DelayedDataCollectionTime = value;
            }
        }

        /// <summary>
        /// A fixed ten seconds, not read from the device.
        /// </summary>
        TimeSpan IA11PressureTransmitter.MinCommunicationCycle
        {
            get
            {
                return TimeSpan.FromSeconds(10);
            }
        }

        TimeSpan IA11PressureTransmitter.OriginalCommunicationCycle
        {
            get
            {
                return _OriginalCommunicationCycle;
            }
            set
            {
                _OriginalCommunicationCycle = value;
            }
        }
        #endregion

        #region IFieldbusTransmitter 成员

        /// <summary>
        /// Reports success without contacting the device; none of the arguments are used.
        /// </summary>
        bool IFieldbusTransmitter.ConnectTransmitter(int transmitterTypeID, bool reConnect, CancellationTokenSource cancellationTokenSource)
        {
            return true;
        }

        /// <summary>
        /// transmitterTypeID is ignored; the type passed to the client comes from CurrentAddress64.
        /// </summary>
        bool IFieldbusTransmitter.IsTransmitterOnline(int transmitterTypeID)
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsInstrumentOnline(this.GetTransmitterType());
            }
        }
        TransmitterDeviceInfo IFieldbusTransmitter.GetTransmitterDeviceInfo(int transmitterTypeID)
        {
            lock (_lock)
            {
                TransmitterDeviceInfo returnValue = new TransmitterDeviceInfo();
                iResponse<BasicInstrumentInfo> DeviceInfo = _DeviceCommInstance.GetInstrumentInfo(GetTransmitterType());
                // A failed read returns an empty TransmitterDeviceInfo.
                if (DeviceInfo == null || !DeviceInfo.IsCorrect || DeviceInfo.Result == null)
                    return returnValue;
                // Both fields are copied as their ToString text; other members of
                // TransmitterDeviceInfo keep their defaults.
                returnValue.Manufacturer = DeviceInfo.Result.VendorCode.ToString();
                returnValue.SerialNumber = DeviceInfo.Result.InstrumentNumber.ToString();
                return returnValue;
            }
        }

        /// <summary>
        /// A failed read returns Pressure.Empty. A good one converts the library unit to its
        /// ToString name for the Cal2 Pressure.
        /// </summary>
        Pressure IA11PressureTransmitter.GetA11MeasurementValue()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Mechanics.Pressure> iResult = _DeviceCommInstance.GetPressure(GetTransmitterType());
                if (iResult.IsCorrect)
                {
                    double d = iResult.Result.Value;
                    Selbera.Domain.Unit unit = iResult.Result.Unit;
                    return new Pressure(d, unit.ToString());
                }
                else
                {
                    return Pressure.Empty;
                }
            }
        }

        TimeSpan IA11PressureTransmitter.GetCommunicationCycle()
        {
            iResponse<TimeSpan> iResult = _DeviceCommInstance.GetCommunicationCycle();
            return iResult.Result;
        }

        /// <summary>
        /// The client's IsCorrect flag is the only success signal returned to callers.
        /// </summary>
        bool IA11PressureTransmitter.SetCommunicationCycle(TimeSpan time)
        {
            iResponse iResult = _DeviceCommInstance.SetCommunicationCycle(time);
            return iResult.IsCorrect;
        }

        bool IFieldbusTransmitter.DisconnectTransmitter(int transmitterTypeID)
        {
            return true;
        }
        #endregion

        #region ISolutionDevice 成员

        /// <summary>
        /// Matches the name given to the DeviceInfoBase created below.
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get { return "BeetechBS922"; }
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
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("BeetechBS922");
        /// <summary>
        /// Always reports true without any device action.
        /// </summary>
        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        /// <summary>
        /// Always reports that no reset was done.
        /// </summary>
        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                return false;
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
        /// Builds a new, empty collection on every read, so entries added to it are not kept by
        /// this object.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                return new DeviceErrorMessageCollection(1);
            }
        }



        /// <summary>
        /// Writes each address byte as two upper-case hex digits. For example, {1,0,0,0,0,0,0,0}
        /// gives "0100000000000000", and an empty array gives an empty string.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            if (((IA11PressureTransmitter)this).CurrentAddress64 != null)
            {
                string str = string.Empty;
                foreach (var item in ((IA11PressureTransmitter)this).CurrentAddress64)
                {
                    str += item.ToString("X2");
                }
                return str;
            }
            else
                return string.Empty;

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


        /// <summary>
        /// Backing delegate for OnInstrumentComm, invoked from CommInstance_DataReceived once for
        /// each parsed frame.
        /// </summary>
        DeviceDataReceivedHandler _OnInstrumentComm;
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
        /// Takes the lock but does no work; pushed data arrives only through the async receive
        /// handler.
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

        Thread SyncDataUploadThread;

        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }


        /// <summary>
        /// Network is the only mode offered, and InitializeCommunication acts on no other.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.Network };
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.Network; }
        }

        /// <summary>
        /// CommSettings is replaced on every Network call, but the client is created only once. A
        /// later call with a different endpoint leaves the existing client on the first one.
        /// int.Parse throws if Port is not numeric.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.Network)
            {
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 500);
                if (_DeviceCommInstance == null)
                    _DeviceCommInstance = new Selbera.Comm.Devices.BeetechBS922.BeetechBS922(IPAddress.Parse(config.IPAddress), int.Parse(config.Port));
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// Answers true only for IHARTTransmitter; every other type, including the interfaces this
        /// class implements, gives false.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(IHARTTransmitter))
                return true;
            return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        #endregion


        #region IDevice 成员

        Selbera.Comm.Core.CommSettings _CommSettings;

        /// <summary>
        /// Addressing is not supported: -1 here, false below, and SetDeviceAddress ignores its
        /// argument.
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

        /// <summary>
        /// Null until the client has been created.
        /// </summary>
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

        /// <summary>
        /// Throws NullReferenceException if no client has been created yet.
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
            get
            {
                return true;
            }
            set
            {
            }
        }

        /// <summary>
        /// An existing connection is closed first, so Open always starts a fresh one. Any
        /// exception, including a missing client, is logged and reported as false.
        /// </summary>
        bool IDevice.Open()
        {
            try
            {
                if (_DeviceCommInstance.Connected)
                {
                    _DeviceCommInstance.Close();
                }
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
        /// Unlike Open, exceptions here reach the caller.
        /// </summary>
        void IDevice.Close()
        {
            _DeviceCommInstance.Close();
        }

        /// <summary>
        /// Set by RegisterAsyncReceivedHandler and cleared by UnRegisiterAsyncReceivedHandler; the
        /// handler returns at once while it is false.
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
        /// The lock is re-entrant on the same thread, so this flag is what drops a nested call to
        /// the handler raised while a batch is still being processed.
        /// </summary>
        bool _IsHandlingAsyncMessage = false;
        bool IDevice.IsHandlingAsyncMessage
        {
            get
            {
                return _IsHandlingAsyncMessage;
            }
        }

        /// <summary>
        /// Reaches the comm object through DeviceCommInstance, so the client must exist before this
        /// is called.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }
        /// <summary>
        /// Holds the text after the last NUL of the previous read, an unfinished frame that is
        /// joined to the front of the next read.
        /// </summary>
        string MemoryStr = string.Empty;
        /// <summary>
        /// Reads what is available, decodes it, splits it into NUL-terminated frames and raises one
        /// OnInstrumentComm event per frame that is long enough.
        /// </summary>
        private void CommInstance_DataReceived()
        {

            lock (_lock)
            {
                if (!ISolutionDeviceInterface.Enabled)
                    return;
                if (ISolutionDeviceInterface.IsASyncReceived == false)
                    return;
                if (ISolutionDeviceInterface.IsHandlingAsyncMessage == true)
                    return;
                try
                {
                    _IsHandlingAsyncMessage = true;

                    string ReceiveString = MemoryStr;
                    // When nothing is available, ReceiveString starts from MemoryStr. The else
                    // branch below then keeps any partial frame that was held.
                    if (ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Available > 0)
                    {
                        byte[] Read;
                        int iCounter = ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Read(out Read);
                        if (iCounter > 0)
                        {
                            // Decoded with the encoding from the connection's settings; the held
                            // partial frame is put in front and the holder cleared.
                            ReceiveString = ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Settings.Encoding.GetString(Read);
                            ReceiveString = this.MemoryStr + ReceiveString;
                            MemoryStr = string.Empty;
                        }
                        else
                        {
                            ReceiveString = MemoryStr;
                        }
                    }

                    // Example: "AB\0CD" splits into "AB" and "CD". "AB" is handled and "CD" is
                    // kept for the next call. Text ending in NUL leaves an empty last piece, so
                    // nothing is kept.
                    if (ReceiveString.Contains("\0"))
                    {
                        string[] split = ReceiveString.Split(new Char[] { '\0' });
                        MemoryStr = split[split.Length - 1];
                        for (int i = 0; i < split.Length - 1; i++)
                        {
                            string strReceived = split[i];
                            // Parsing reads characters 2 to 15, so frames shorter than 16
                            // characters are dropped.
                            if (strReceived.Length < 16)
                                continue;
                            // A frame of 16 or more characters that does not start with "*P" is
                            // still raised, carrying Pressure.Empty.
                            Pressure pressure = Pressure.Empty;
                            if (strReceived.StartsWith("*P"))
                            {
                                // Layout is "*P", nine value characters, then five unit
                                // characters, with spaces removed. For example, "*P   12.345  kPa"
                                // gives P = 12.345 and SUnit "kPa". The invariant culture keeps
                                // "." as the decimal point.
                                pressure.P = double.Parse(strReceived.Substring(2, 9).Replace(" ", ""), System.Globalization.CultureInfo.InvariantCulture);
                                pressure.SUnit = strReceived.Substring(11, 5).Replace(" ", "");
                            }

                            if (_OnInstrumentComm != null)
                            {
                                // Subscribers run inside the lock and on the receiving thread, so
                                // a slow handler delays the next batch.
                                _OnInstrumentComm(this, new List<MeasureValueBase>() { pressure });
                            }
                        }
                    }
                    else
                    {
                        MemoryStr = ReceiveString;
                    }
                    
                }
                catch (Exception ex)
                {
                    // A parse error ends the loop, so later frames from the same read are not
                    // raised. The tail was already saved in MemoryStr.
                    Cal2Logger.Instance.Exception(ex);
                }
                finally
                {
                    // Cleared in finally so an exception cannot leave the handler blocked for
                    // later reads.
                    _IsHandlingAsyncMessage = false;
                }
            }
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // A new delegate for the same method and target compares equal, so this removes the
            // one added at registration.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived = false;
        }
        void System.IDisposable.Dispose()
        {
            // Disposes the client's communication object rather than the client itself; a missing
            // client throws here.
            _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion



        #region IBeetechBS922 成员


        /// <summary>
        /// No accuracy data is provided; always null.
        /// </summary>
        public PressureAccuracy GetAccuracy()
        {
            lock (_lock)
            {
                return null;
            }
        }


        /// <summary>
        /// Returns the given array unchanged without querying the device.
        /// </summary>
        public byte[] GetAddress64(byte[] address64)
        {
            lock (_lock)
            {
                return address64;
            }
        }


        #endregion

        /// <summary>
        /// Maps the first address byte as 1 to oil, 2 to casing and 3 to back pressure. Any other
        /// value gives null, which callers pass straight to the client.
        /// </summary>
        public OilWellPressureTransmitterType GetTransmitterType()
        {
            if (((IA11PressureTransmitter)this).CurrentAddress64[0] == 0x01)
            {
                return OilWellPressureTransmitterType.OilPressureTransmitter;
            }
            else if (((IA11PressureTransmitter)this).CurrentAddress64[0] == 0x02)
            {
                return OilWellPressureTransmitterType.CasingPressureTransmitter;
            }
            else if (((IA11PressureTransmitter)this).CurrentAddress64[0] == 0x03)
            {
                return OilWellPressureTransmitterType.BackPressureTransmitter;
            }
            return null;
        }
    }


}
