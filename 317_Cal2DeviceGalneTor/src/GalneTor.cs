/*
 * Connects a wireless pressure gauge, reached through a DPGW_Wireless driver instance, to the
 * host's gauge, device-lifecycle, driver-install and user-calibration interfaces. Callers set
 * communication settings through InitializeCommunication and open the link with Open. Then
 * InitializeDevice or IsExist runs SetWirelessMaster, which joins the network and takes the first
 * found device address as the MAC. Readings reach OnInstrumentComm subscribers in one of two ways:
 * a DataReceived handler splits pushed, null-separated frames, or a background thread polls
 * GetPressure at a set interval. Most calls into the driver are serialized on one shared lock
 * object, and the driver instance stays null until Open creates it.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;


using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.DPGW;
using Cal2.Device.Base.ErrorMessage;
using Selbera.Comm.Devices;
using Selbera.Drivers.DriverInstaller;
using System.Linq;
using ToastNotification.ViewModel;
using ToastNotification.Base;
using ToastNotification.View;

namespace Cal2.Device.GalneTor
{
    /// <summary>
    /// Every interface is implemented explicitly except the driver-install members, so callers
    /// reach gauge, device and calibration members only through an interface reference.
    /// </summary>
    [ConfigurableDevice("4000")]
    public class GalneTor : IPressureGauge, ISolutionDevice, IDevice, IDisposable, IMeasuringCapability, IInstallDriver, IPressureModuleUserCalibration
    {
        #region 成员
        /// <summary>
        /// Null until IDevice.Open creates it, so members that use it before Open throw
        /// NullReferenceException; each Open replaces it with a new instance.
        /// </summary>
        private Selbera.Comm.Devices.DPGW_Wireless _DeviceCommInstance = null;
        #endregion

        #region 构造
        /// <summary>
        /// Explicitly implemented members cannot be called on this directly, so this field holds
        /// the same object typed as ISolutionDevice; it is also how the class reaches CommSettings,
        /// Enabled, IsASyncReceived and DeviceCommInstance.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;

        public GalneTor()
        {
            ISolutionDeviceInterface = this;
        }
        #endregion

        #region IPressureGauge
        /// <summary>
        /// Channel selection is not used by this device; the call returns without contacting it.
        /// </summary>
        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
            return;
        }

        /// <summary>
        /// Serializes driver exchanges from the gauge, calibration, polling and async-receive
        /// paths, so one request and its response finish before the next begins. Monitor locks are
        /// reentrant, so an event handler running inside the lock can call back into these members
        /// on the same thread.
        /// </summary>
        object _lock = new object();
        /// <summary>
        /// The driver value and unit are copied into a framework Pressure, with the unit's ToString
        /// text. A failed response gives Pressure.Empty, and driver exceptions are not caught here.
        /// </summary>
        Pressure IPressureGauge.GetPressure()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Mechanics.Pressure> irp = _DeviceCommInstance.GetPressure();
                if (irp.IsCorrect)
                {
                    double value = irp.Result.Value;
                    Selbera.Domain.Unit unit = irp.Result.Unit;

                    return new Pressure(value, unit.ToString());
                }
                return Pressure.Empty;
            }
        }

        /// <summary>
        /// Same pattern as GetPressure: the lower limit, upper limit and unit are copied from the
        /// driver range, and a failed response gives PressureRange.Empty.
        /// </summary>
        PressureRange IPressureGauge.GetPressureRange()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Mechanics.PressureRange> irp = _DeviceCommInstance.GetPressureRange();
                if (irp.IsCorrect)
                {
                    double dLowerValue = irp.Result.LowerValue;
                    double dUpperValue = irp.Result.UpperValue;
                    Selbera.Domain.Unit unit = irp.Result.Unit;

                    return new PressureRange(dLowerValue, dUpperValue, unit.ToString());
                }
                return PressureRange.Empty;
            }
        }

        /// <summary>
        /// The unit text goes through PressureUnit.Parse before the command is sent; the result is
        /// true only when the device's response is marked correct.
        /// </summary>
        bool IPressureGauge.SetPressureUnit(string unit)
        {
            lock (_lock)
            {
                iResponse irp = _DeviceCommInstance.SetPressureUnit(Selbera.Domain.Mechanics.PressureUnit.Parse(unit));
                if (irp.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Zeroes the reading on the device; IPressureModuleUserCalibration.CancleZero sends the
        /// matching CancelPressureZero.
        /// </summary>
        bool IPressureGauge.Zero()
        {
            lock (_lock)
            {
                iResponse irp = _DeviceCommInstance.PressureZero();
                if (irp.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// No accuracy data is provided, so callers receive null.
        /// </summary>
        PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            return null;
        }
        #endregion

        #region ISolutionDevice
        #region Property
        /// <summary>
        /// Fixed identifier, independent of what the device reports through GetDeviceCode or
        /// GetDeviceType.
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get { return "GalneTor"; }
        }

        List<ISolutionDevice> _ISubDevices;
        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get { return _ISubDevices; }
            set { _ISubDevices = value; }
        }
        ISolutionDevice _HostDevice;
        ISolutionDevice ISolutionDevice.HostDevice
        {
            get { return _HostDevice; }
            set { _HostDevice = value; }
        }

        /// <summary>
        /// If network setup has not succeeded since the last InitializeCommunication,
        /// SetWirelessMaster runs first. A setup failure returns false without querying the device.
        /// Running setup inside the lock keeps polling and event handlers off the driver during its
        /// steps.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                if (!_isSetWirelessMaster)
                {
                    if (!SetWirelessMaster()) return false;
                }
                return _DeviceCommInstance.IsExist();
            }
        }

        /// <summary>
        /// SetWirelessMaster reads its scan counts and intervals from this object, so replacing it
        /// through the setter changes how long the network and device waits last.
        /// </summary>
        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("Telveria680");
        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get { return _DeviceInfo; }
            set { _DeviceInfo = value; }
        }

        bool ISolutionDevice.HasError
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// A new collection is built on each read, so changes a caller makes to one instance are
        /// not seen through the next read.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get { return new DeviceErrorMessageCollection(1); }
        }

        /// <summary>
        /// Each identity getter queries the device under the lock and returns string.Empty when the
        /// response is not correct, so callers cannot tell a failed query from an empty answer.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                iResponse<string> irp = _DeviceCommInstance.GetCode();
                if (irp.IsCorrect)
                {
                    return irp.Result;
                }
                return string.Empty;
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                iResponse<string> irp = _DeviceCommInstance.GetDevType();
                if (irp.IsCorrect)
                {
                    return irp.Result;
                }
                return string.Empty;
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                iResponse<string> irp = _DeviceCommInstance.GetVersion();
                if (irp.IsCorrect)
                {
                    return irp.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 设备启动时的调用函数
        /// </summary>
        /// <param name="argument">设备初始化参数</param>
        /// <returns></returns>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            // Only the wireless setup is done here; the argument is not read. Once setup has
            // succeeded, later calls return true without contacting the device until
            // InitializeCommunication clears the flag.
            if (!_isSetWirelessMaster)
            {
                return SetWirelessMaster();
            }
            else
                return true;
        }

        //启停键盘
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                // Locking maps to closing the keyboard: isLock true sends CLOSE and false sends
                // OPEN.
                iResponse irp = _DeviceCommInstance.SetKeyboard(isLock ? OpenCloseState.CLOSE : OpenCloseState.OPEN);
                if (irp.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Reports success without contacting the device.
        /// </summary>
        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                iResponse irp = _DeviceCommInstance.Reset();
                if (irp.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        #region IInstrumentControl
        #region IInstrumentCommFunctions
        /// <summary>
        /// Subscribers receive each reading as a one-item list. Calls from the async-receive
        /// handler run while _lock is held; calls from the polling thread do not.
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

        /// <summary>
        /// Polling period in milliseconds for the background thread, 300 by default. The thread
        /// reads the field on every loop, so a new value applies from the next sleep.
        /// </summary>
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

        /// <summary>
        /// Background polling thread used when async receive is off. It is null when not running,
        /// which is how StartPostbackData avoids starting a second one.
        /// </summary>
        Thread SyncDataUploadThread;
        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {
                // The mode follows RegisterAsyncReceivedHandler. In async mode the device is told
                // to push readings continuously, and CommInstance_DataReceived parses them;
                // otherwise a local thread polls.
                if (((IDevice)this).IsASyncReceived)
                {
                    var irp = _DeviceCommInstance.SetContinuousUpload(OpenCloseState.OPEN);
                    if (irp.IsCorrect)
                    {
                        return;
                    }
                }
                else
                {
                    // Started at most once; StopDataRecieve and Dispose reset the field to null so
                    // a later call can start a fresh thread.
                    if (SyncDataUploadThread == null)
                    {
                        SyncDataUploadThread = new Thread(() =>
                        {
                            while (true)
                            {
                                // The sleep comes first, so the first reading arrives one interval
                                // after start. GetPressure takes _lock itself, so the loop holds
                                // no lock between readings.
                                Thread.Sleep(_SyncReceiveInterval);
                                Pressure ps = ((IPressureGauge)this).GetPressure();
                                if (_OnInstrumentComm != null)
                                {
                                    // A failed read still raises the event, carrying
                                    // Pressure.Empty.
                                    _OnInstrumentComm(this, new List<Cal2.MetrologyBase.MeasureValue.MeasureValueBase>() { ps });
                                }
                            }
                        });
                        // A background thread does not keep the process alive when the application
                        // exits.
                        SyncDataUploadThread.IsBackground = true;
                        SyncDataUploadThread.Start();
                    }
                }
            }
        }
        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {
                // Mirror of StartPostbackData: async mode tells the device to stop pushing, and
                // polling mode aborts the thread and clears the field.
                if (((IDevice)this).IsASyncReceived)
                {
                    var irp = _DeviceCommInstance.SetContinuousUpload(OpenCloseState.CLOSE);
                    if (irp.IsCorrect)
                    {
                        return;
                    }
                }
                else
                {
                    if (SyncDataUploadThread != null)
                    {
                        SyncDataUploadThread.Abort();
                        SyncDataUploadThread = null;
                    }
                }
            }
        }
        #endregion
        #endregion

        #region ICommunication
        bool ISolutionDevice.IsVirtualed { get { return false; } }

        /// <summary>
        /// Only one communication mode is offered, and InitializeCommunication acts only on that
        /// mode.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>()
        {
            CommunicationMode.ZIGBEE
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
            get
            {
                return CommunicationMode.ZIGBEE;
            }
        }

        /// <summary>
        /// Holds the text after the last null separator and carries it into the next DataReceived
        /// call, so a frame split across two reads is joined.
        /// </summary>
        private string MemoryStr = string.Empty;
        /// <summary>
        /// Channel the master must use; SetWirelessMaster compares it with the device's current
        /// channel.
        /// </summary>
        private int ChannelNumber = 0;
        /// <summary>
        /// True once SetWirelessMaster has finished every step; InitializeCommunication clears it,
        /// and so does the start of each setup attempt.
        /// </summary>
        private bool _isSetWirelessMaster = false;
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            // Other modes leave the settings, the channel and the setup flag unchanged.
            if (config.CommunicationMode == CommunicationMode.ZIGBEE)
            {
                // Vid and Pid are read as hexadecimal text, so "1A2B" becomes 6699. Text that is
                // not hex, or is above FFFF, makes Convert throw.
                ISolutionDeviceInterface.CommSettings = new Selbera.Comm.Core.HidCommSettings(Convert.ToUInt16(config.Vid, 16), Convert.ToUInt16(config.Pid, 16));
                ChannelNumber = config.ChannelNumber;
                // Clearing the flag forces the next IsExist or InitializeDevice to repeat the
                // network setup with the new channel.
                _isSetWirelessMaster = false;
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }
        #endregion
        #region IToSomeDevice ISolutionDeviceInterface
        /// <summary>
        /// Only IPressureGauge is accepted, even though the class implements other interfaces.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(IPressureGauge))
                return true;
            return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion
        #endregion
        #endregion

        #region IDevice
        /// <summary>
        /// Read from the driver on each access, so Open must have run first.
        /// </summary>
        int IDevice.DeviceAddress
        {
            get { return _DeviceCommInstance.Address; }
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
            get { return _DeviceCommInstance; }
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
            get { return _DeviceCommInstance.Connected; }
        }

        bool IDevice.Enabled
        {
            get { return _DeviceCommInstance.Enabled; }
            set { _DeviceCommInstance.Enabled = value; }
        }

        bool IDevice.Open()
        {
            // Settings must come from InitializeCommunication first; without them this throws
            // instead of returning false.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                //先关闭
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected) _DeviceCommInstance.Close();

                // Each Open builds a new driver from the current settings, with RetryCount 2 for
                // its requests.
                _DeviceCommInstance = new DPGW_Wireless(ISolutionDeviceInterface.CommSettings);
                _DeviceCommInstance.RetryCount = 2;
                //再打开
                return _DeviceCommInstance.Open();
            }
            catch (Exception exp)
            {
                // Failures while closing, building or opening are logged and reported as false
                // rather than thrown.
                Cal2Logger.Instance.Exception(exp);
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
        /// Set by RegisterAsyncReceivedHandler and cleared by UnRegisiterAsyncReceivedHandler. It
        /// selects push or poll mode in StartPostbackData and StopDataRecieve, and it gates
        /// CommInstance_DataReceived.
        /// </summary>
        bool _IsASyncReceived;
        bool IDevice.IsASyncReceived
        {
            get
            {
                return _IsASyncReceived;
            }
        }
        /// <summary>
        /// True while CommInstance_DataReceived is parsing. The lock is reentrant, so this flag is
        /// what stops a nested call on the same thread from parsing the buffer again.
        /// </summary>
        bool _IsHandlingAsyncMessage;
        bool IDevice.IsHandlingAsyncMessage
        {
            get
            {
                return _IsHandlingAsyncMessage;
            }
        }


        /// <summary>
        /// The second colon-separated field of a frame must begin with these characters to be read
        /// as a pressure.
        /// </summary>
        private const string PRESSURE_PACK_START_CHARACTORS = "*P";
        void IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag is set before subscribing, so the first event already passes the
            // IsASyncReceived check in the handler.
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }

        /// <summary>
        /// Assembles pushed text into frames ended by a null character and raises OnInstrumentComm
        /// once per frame with at least five colon-separated fields. For example, the buffer
        /// "A\0B\0C" gives frames A and B, and C is kept in MemoryStr for the next call. A buffer
        /// that ends in the separator leaves MemoryStr empty.
        /// </summary>
        private void CommInstance_DataReceived()
        {
            lock (_lock)
            {
                // Calls are ignored while the device is disabled, outside async mode, or while a
                // parse is already in progress.
                if (!ISolutionDeviceInterface.Enabled)
                    return;

                if (!ISolutionDeviceInterface.IsASyncReceived)
                    return;

                if (ISolutionDeviceInterface.IsHandlingAsyncMessage)
                    return;
                try
                {
                    _IsHandlingAsyncMessage = true;

                    string szAllData = MemoryStr;
                    // When nothing is available, szAllData starts from MemoryStr, so the else
                    // branch below keeps a tail held from the previous read.
                    if (ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Available > 0)
                    {
                        byte[] bytes = null;
                        int length = ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Read(out bytes);
                        if (length > 0)
                        {
                            // Received bytes are decoded with the encoding from the link settings
                            // and appended after the held tail; the tail is cleared because it is
                            // now part of szAllData.
                            szAllData = ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Settings.Encoding.GetString(bytes);
                            szAllData = MemoryStr + szAllData;
                            MemoryStr = string.Empty;
                        }
                        else
                        {
                            szAllData = MemoryStr;
                        }
                    }

                    if (szAllData.Contains("\0"))
                    {
                        string[] szdatas = szAllData.Split('\0');
                        // The piece after the final separator is incomplete or empty, so it is
                        // held back and only the pieces before it are parsed.
                        MemoryStr = szdatas[szdatas.Length - 1];
                        for (int i = 0; i < szdatas.Length - 1; ++i)
                        {
                            string[] szdata = szdatas[i].Split(':');
                            // Frames with fewer than five fields are skipped and raise no event.
                            if (szdata.Length >= 5)
                            {
                                Pressure pressure = Pressure.Empty;
                                // Layout example: "*P  101.325kPa" has 14 characters. Characters 2
                                // to 10 are "  101.325", which parses to 101.325 once the spaces
                                // are removed, and the characters from 11 on give the unit "kPa".
                                if (szdata[1].Length >= 12 && szdata[1].StartsWith(PRESSURE_PACK_START_CHARACTORS))
                                {
                                    // double.Parse uses the invariant culture and throws on text it
                                    // cannot read. The catch below logs it, and frames later in
                                    // the same buffer are then lost for this read.
                                    pressure.P = double.Parse(szdata[1].Substring(2, 9).Replace(" ", ""), System.Globalization.CultureInfo.InvariantCulture);
                                    pressure.SUnit = szdata[1].Substring(11, szdata[1].Length - 11).Replace(" ", "");
                                }


                                // A frame whose second field does not match the pressure layout
                                // still raises the event, with the value left as Pressure.Empty.
                                if (_OnInstrumentComm != null)
                                {
                                    _OnInstrumentComm(this, new List<Cal2.MetrologyBase.MeasureValue.MeasureValueBase>() 
                                            { pressure });
                                }
                            }
                        }

                    }
                    else
                    {
                        //本次没有接收到有效的数据，设置为原来的数据加新来的数据
                        MemoryStr = szAllData;
                    }
                }
                catch (Exception exp)
                {
                    // Read and parse failures are logged and not rethrown, so the event source
                    // never sees them.
                    Cal2Logger.Instance.Exception(exp);
                }
                finally
                {
                    // Cleared in every case; otherwise every later DataReceived call would return
                    // early.
                    _IsHandlingAsyncMessage = false;
                }
            }
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // Unsubscribes before clearing the flag. After this, StartPostbackData and
            // StopDataRecieve switch back to the polling thread.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }
        #endregion

        #region IDisposable
        void IDisposable.Dispose()
        {
            lock (_lock)
            {
                // Holding the lock means the polling thread cannot be inside a locked driver call
                // when it is aborted.
                if (SyncDataUploadThread != null)
                {
                    SyncDataUploadThread.Abort();
                    SyncDataUploadThread = null;
                }
            }
            // Goes through the driver instance, so Open must have run first.
            _DeviceCommInstance.CommInstance.Dispose();
        }
        #endregion

        #region IMeasuringCapability
        /// <summary>
        /// Tells the host to display range information through the IPressureGauge members.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(IPressureGauge); }
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Brings the wireless master into a working state in four steps. It moves the device to
        /// ChannelNumber if it is on another channel, waits until the network reports CONNECTED,
        /// and enables MAC mode. It then waits for at least one device and takes the first listed
        /// address as the MAC. A failed step logs and returns false with the flag still false, so
        /// the next IsExist or InitializeDevice tries again.
        /// </summary>
        private bool SetWirelessMaster()
        {
            // Cleared first, so a failure at any step leaves the setup marked as not done.
            _isSetWirelessMaster = false;

            #region 没有开启Mac时。Set1
            //SetChannel
            iResponse irp;
            // SetChannel is sent only when the device's current channel differs from
            // ChannelNumber.
            if (_DeviceCommInstance.GetChannel().Result != ChannelNumber)
            {
                //SetMasterChannel
                irp = _DeviceCommInstance.SetChannel(ChannelNumber);
                if (!irp.IsCorrect)
                {
                    string msg = string.Format(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUNICATEFAILED"),
                        "SetChannel()\r\n" + irp.GetContent(true, true));
                    Cal2Logger.Instance.Info(msg);
                    return false;
                }
            }

            //为了稳定，轮询检测是否连接成功
            int netTimes = 0;
            while (true)
            {
                var nw = _DeviceCommInstance.GetNetworkState().Result;
                // These four states count as still joining and are retried; CONNECTED ends the
                // wait, and any other state fails at once. With DeviceConnectScanNumber at 3, the
                // state is read up to four times, with three sleeps of
                // WirelessMasterCreatNetworkScanInterval milliseconds, before giving up.
                if (nw == NetworkState.ORPHANING || nw == NetworkState.REJOINING ||
                    nw == NetworkState.SCAN || nw == NetworkState.FAILED)
                {
                    if (netTimes >= ISolutionDeviceInterface.DeviceInfo.DeviceConnectScanNumber)
                    {
                        Cal2Logger.Instance.Info("入网失败");
                        return false;
                    }
                    ++netTimes;
                    Thread.Sleep(ISolutionDeviceInterface.DeviceInfo.WirelessMasterCreatNetworkScanInterval);
                }
                else if (nw == NetworkState.CONNECTED)
                {
                    break;
                }
                else
                {
                    Cal2Logger.Instance.Info("入网失败");
                    return false;
                }
            }


            //SetMACEnable
            irp = _DeviceCommInstance.SetMACEnable(true);
            if (!irp.IsCorrect)
            {
                string msg = string.Format(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUNICATEFAILED"),
                    "SetMACEnable()\r\n" + irp.GetContent(true, true));
                Cal2Logger.Instance.Info(msg);
                return false;
            }
            #endregion

            #region GetDeviceList
            int times = 0;
            iResponse<int> irpDeviceCount = new iResponse<int>();
            while (true)
            {
                //GetDeviceList
                irpDeviceCount = _DeviceCommInstance.GetDeviceList();
                if (!irpDeviceCount.IsCorrect)
                {
                    string msg = string.Format(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUNICATEFAILED"),
                        "GetDeviceList()\r\n" + irpDeviceCount.GetContent(true, true));
                    Cal2Logger.Instance.Info(msg);
                    return false;
                }
                //有查找到设备
                if (irpDeviceCount.Result > 0 && _DeviceCommInstance.DeviceAddressList.Count > 0)
                {
                    //SetMacAddress
                    _DeviceCommInstance.MAC = _DeviceCommInstance.DeviceAddressList.First().Key;
                    break;
                }

                //没有查找到设备，需要超过一定时间退出
                if (times < ISolutionDeviceInterface.DeviceInfo.DeviceConnectScanNumber)
                {
                    ++times;
                    System.Threading.Thread.Sleep(ISolutionDeviceInterface.DeviceInfo.DeviceConnectScanInterval);
                    continue;
                }
                else
                {
                    Cal2Logger.Instance.Info("扫描设备超时");
                    return false;
                }
            }
            #endregion

            // Set only after every step has succeeded; IsExist and InitializeDevice skip setup
            // while it stays true.
            _isSetWirelessMaster = true;
            return true;
        }
        #endregion



        #region IHardWareDriverInstallCapable
        public bool EnableAutoInstallDriver
        {
            get { return true; }
        }
        public USBDeviceStatus GetDeviceStatus()
        {
            // The status depends on which master is found. A HID master gives STU_DRIVER_EXIST, a
            // COM master alone gives STU_DRIVER_NOT_MATCH, and neither gives STU_DEVICE_NOTFIND.
            var wmdcomm = Helper.GetComMasterFirstOrDefault();
            var hidmaster = Helper.GetHIDMasterFirstOrDefault();
            if (hidmaster != null)
            {
                return USBDeviceStatus.STU_DRIVER_EXIST;
            }
            else if (wmdcomm != null)
            {
                return USBDeviceStatus.STU_DRIVER_NOT_MATCH;
            }
            else if (wmdcomm == null)
            {
                return USBDeviceStatus.STU_DEVICE_NOTFIND;
            }
            else
                return USBDeviceStatus.Unknown;
        }
        public bool AutoInstallDriver()
        {
            // Runs the scan-and-update helper, then shows a notification on its own thread and
            // returns true without checking any result.
            Helper.ScanComMasterAndTryToUpdate();
            //提示
            System.Threading.Thread t = new System.Threading.Thread(ShowMsg);
            // WPF views must be created on an STA thread, so the notification thread is set to STA
            // before it starts; as a background thread it does not hold the process open.
            t.SetApartmentState(System.Threading.ApartmentState.STA);
            t.IsBackground = true;
            t.Start();
            return true;
        }
        /// <summary>
        /// Shows a fixed-size notification, 100 units high, with the localized text under
        /// LANG_MODULES_DRIVER_REPLUGMASTER; it closes itself after 10000 ms.
        /// </summary>
        private void ShowMsg()
        {
            NotifierViewModel viewModelSuccess = new NotifierViewModel()
            {
                Header = "ACal",
                Context = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULES_DRIVER_REPLUGMASTER"),
                ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("/ACal;component/Resources/Images/A.png", UriKind.Relative)),
                Opacity = 0.95
            };
            ShowOptions so = (new ShowOptions()
            {
                IsFixedSizeOrContentToWH = true,
                Height = 100,
                IsAutoClose = true,
                AutoCloseShowTimeMS = 10000,
            });
            var view = new NotifierView(viewModelSuccess);
            Notifier.ShowView(view, so, true);
        }
        public void ManualInstallDriver()
        {
            String file = "Instruction for installing WMD Driver.pdf";
            // Opens the installation PDF by its path in the Drivers\WMDDriver folder under the
            // application base directory.
            System.Diagnostics.Process.Start(string.Format("{0}\\Drivers\\WMDDriver\\{1}", AppDomain.CurrentDomain.BaseDirectory, file));
        }
        #endregion

        #region IPressureModuleUserCalibration
        /// <summary>
        /// Fixed capability flags read by the calibration host: direct writes and zero cancel are
        /// reported as supported, and history data is not.
        /// </summary>
        private bool _IsSupportWriteDirect = true;
        bool IPressureModuleUserCalibration.IsSupportWriteDirect
        {
            get { return _IsSupportWriteDirect; }
        }

        private bool _IsSupportCancelZero = true;
        bool IPressureModuleUserCalibration.IsSupportCancelZero
        {
            get { return _IsSupportCancelZero; }
        }

        private bool _IsSupportGetHistoryCalibraionData = false;
        bool IPressureModuleUserCalibration.IsSupportGetHistoryCalibraionData
        {
            get { return _IsSupportGetHistoryCalibraionData; }
        }
        /// <summary>
        /// Threshold version that UserCalibraionInitialize compares against the device firmware
        /// version.
        /// </summary>
        private string supplyUserCalVersion = "01.07";
        bool IPressureModuleUserCalibration.UserCalibraionInitialize()
        {
            // A failed or empty version read falls through to true.
            iResponse<string> irp = this._DeviceCommInstance.GetVersion();
            if (irp.IsCorrect && !string.IsNullOrEmpty(irp.Result))
            {
                // The text is upper-cased and split on 'V', and only a result of exactly two parts
                // is compared. For example, "V01.05" gives "" and "01.05", and 1.5 is below 1.7,
                // so the method returns false; "V01.10" gives 1.10 and returns true.
                string[] str = irp.Result.ToUpper().Split('V');
                if (str.Length == 2)
                {
                    System.Version v1 = new System.Version(this.supplyUserCalVersion);
                    System.Version v2 = new System.Version(str[1]);
                    if (v2.CompareTo(v1) < 0)
                        return false;
                }
            }
            return true;
        }

        bool IPressureModuleUserCalibration.RestoreCalibrationData()
        {
            lock (_lock)
            {
                try
                {
                    // Sends PCal_Effect(false); SaveAndCancelCalibraion sends PCal_Effect(true)
                    // after a successful save.
                    return _DeviceCommInstance.PCal_Effect(false).IsCorrect;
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
                    // Reverses Zero by sending CancelPressureZero; exceptions are logged and
                    // reported as false.
                    return _DeviceCommInstance.CancelPressureZero().IsCorrect;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        bool IPressureModuleUserCalibration.AbsModuleZero(PressureCalibrationPointData calData)
        {
            // Reports success without contacting the device.
            return true;
        }

        PressureCalibrationData IPressureModuleUserCalibration.GetCalibraionData()
        {
            lock (_lock)
            {
                // No stored data is read, which matches the history capability flag being false,
                // so callers receive null.
                return null;
            }
        }

        List<PressureModuleCalibrationType> IPressureModuleUserCalibration.GetSupportedCalibrationType()
        {
            // Only multi-point calibration is offered.
            return new List<PressureModuleCalibrationType>() { PressureModuleCalibrationType.MultiPoint };
        }

        List<PressureCalibrationPointData> IPressureModuleUserCalibration.GetDefaultCalibrationPoints(PressureModuleCalibrationType type)
        {
            lock (_lock)
            {
                try
                {
                    // Default points are computed in kPa from the device's current range with
                    // absolute pressure type, then converted back to the range unit. Each point
                    // gets a 1-based Index and equal set-point and reference values. StrUnit takes
                    // the unit's Display text, which SetCalibrationData later parses.
                    iResponse<Selbera.Domain.Mechanics.PressureRange> irp = _DeviceCommInstance.GetPressureRange();
                    if (irp.IsCorrect && !irp.Result.IsEmpty())
                    {
                        Selbera.Domain.Mechanics.PressureRange range = irp.Result;
                        List<Selbera.Domain.Mechanics.PressureRange> srList = new List<Selbera.Domain.Mechanics.PressureRange>() { range };
                        if (srList.Count > 0)
                        {
                            List<double> list = PressureCalibrationPointHelper.GetDefaultCalibrationPointsWithkPa(srList, PressureType.ABS);
                            List<PressureCalibrationPointData> list2 = new List<PressureCalibrationPointData>();
                            for (int j = 1; j <= list.Count; j++)
                            {
                                double m = UnitConverter.TransferUnit(list[j - 1], Cal2.MetrologyBase.PressureUnit.kPa, range.Unit.ToACal());
                                list2.Add(new PressureCalibrationPointData() { Index = j, SetPointValue = m, ReferenceValue = m, StrUnit = range.Unit.Display });
                            }
                            return list2;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                // A failed or empty range read, or any exception, yields an empty list rather than
                // null.
                return new List<PressureCalibrationPointData>();
            }
        }

        Pressure IPressureModuleUserCalibration.GetOriginalValue()
        {
            lock (_lock)
            {
                try
                {
                    iResponse<Selbera.Domain.Mechanics.Pressure> irp = _DeviceCommInstance.GetPressure();
                    if (irp.IsCorrect)
                    {
                        double value = irp.Result.Value;
                        Selbera.Domain.Unit unit = irp.Result.Unit;
                        // Unlike IPressureGauge.GetPressure, the unit text here is Display,
                        // matching the StrUnit of the default points, and exceptions are caught
                        // and logged.
                        return new Pressure(value, unit.Display);
                    }
                    return Pressure.Empty;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return Pressure.Empty;
                }
            }
        }

        bool IPressureModuleUserCalibration.StartCalibration(int pointCount)
        {
            lock (_lock)
            {
                try
                {
                    // The session begins with PCal_Save(false), the same command CancelCalibration
                    // sends. Its response is not checked, so only an exception produces false.
                    _DeviceCommInstance.PCal_Save(false);
                    return true;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        bool IPressureModuleUserCalibration.SetCalibrationData(PressureCalibrationPointData calData, int pointsCount)
        {
            // A point needs both a measured value and a reference value; null or incomplete input
            // returns false before the lock is taken.
            if (calData == null || !calData.ActualValue.HasValue || !calData.ReferenceValue.HasValue)
                return false;
            lock (_lock)
            {
                try
                {
                    // Only 2-point and 3-point sessions are accepted, with Index from 1 to 3.
                    if (pointsCount != 3 && pointsCount != 2)
                    {
                        return false;
                    }
                    if (calData.Index < 1 || calData.Index > 3)
                    {
                        return false;
                    }
                    PressureCalItem item = default(PressureCalItem);
                    // Index maps to a calibration item by session size. With two points, 1 is ZERO
                    // and 2 is REFERENCE, while 3 returns false. With three points, 1 is the
                    // enum's default value, 2 is BAR_BASE and 3 is BAR_FULL; for example,
                    // pointsCount 3 with Index 2 sends a BAR_BASE item.
                    if (pointsCount == 2)
                    {
                        switch (calData.Index)
                        {
                            case 1:
                                item = PressureCalItem.ZERO;
                                break;
                            case 2:
                                item = PressureCalItem.REFERENCE;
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
                                item = default(PressureCalItem);
                                break;
                            case 2:
                                item = PressureCalItem.BAR_BASE;
                                break;
                            case 3:
                                item = PressureCalItem.BAR_FULL;
                                break;
                            default:
                                return false;
                        }
                    }
                    // ActualValue becomes the measured value and ReferenceValue the standard
                    // value. The unit text goes through Unit.Parse, and any exception here is
                    // logged and returns false.
                    PressureCalData data = new PressureCalData()
                    {
                        CalItem = item,
                        MeasureValue = calData.ActualValue.Value,
                        StandardValue = calData.ReferenceValue.Value,
                        Unit = Selbera.Domain.Unit.Parse(calData.StrUnit)
                    };
                    return (_DeviceCommInstance.PCal_SetOneData(data).IsCorrect);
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
                    // Commits the session: PCal_Save(true) runs first, and PCal_Effect(true) is
                    // sent only if the save succeeds; the two date arguments are not used.
                    if (_DeviceCommInstance.PCal_Save(true).IsCorrect)
                    {
                        return _DeviceCommInstance.PCal_Effect(true).IsCorrect;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                return false;
            }
        }
        bool IPressureModuleUserCalibration.CancelCalibration()
        {
            lock (_lock)
            {
                try
                {
                    // Ends the session by sending PCal_Save(false) and returns whether the
                    // response is correct.
                    return _DeviceCommInstance.PCal_Save(false).IsCorrect;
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
            // Dates are accepted without being sent, and the method reports success.
            return true;
        }
        #endregion
    }
}
