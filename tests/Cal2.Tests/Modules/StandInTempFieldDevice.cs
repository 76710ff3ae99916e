/*
 * A temperature-field device the test drives directly: Scan stores each set of readings stamped
 * with the current time, and GetAllMeasureValue returns those stamped after a given time, but only
 * between StartDAQScan and a pause or stop. SetChannelProfile records the descriptions of the
 * channels it is handed, which GetDAQScanChanels returns. The scan list is locked on every access,
 * so a test thread can add readings while the program reads them. The remaining members give fixed
 * answers that let the program open, identify and configure the device.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Device.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.TempFieldTestDevice;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.TempFieldTest;
using Cal2.MetrologyBase;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// A temperature-field acquisition device for the temperature-field test, created by the program
    /// from its configured device's AssemblyEntry: each reading the test hands it (by the probes'
    /// channel names) is stamped with the time it was handed and served, while its scan runs, to a read asking for
    /// readings after an earlier time. Not virtual, as the program registers only real devices.
    /// </summary>
    public class StandInTempFieldDevice : ISolutionDevice, ITempFieldTestDevice
    {
        /// <summary>
        /// Every scan added, oldest first; nothing removes entries, so the time filter in the read
        /// is what keeps old readings out.
        /// </summary>
        private readonly List<ChannelDatasWithTimeTick> scans = new List<ChannelDatasWithTimeTick>();

        /// <summary>The channels the program wrote last (SetChannelProfile).</summary>
        public List<string> Channels { get; private set; }

        /// <summary>
        /// Readings are keyed by channel name, and the stamp is taken here, when the test hands
        /// them over.
        /// </summary>
        public void Scan(Dictionary<string, PhysicalQuantity> readings)
        {
            lock (scans)
                scans.Add(new ChannelDatasWithTimeTick { AllChannelData = readings, Time = DateTime.Now });
        }

        /// <summary>The scans after the time, while the scan runs (none before StartDAQScan or after a stop).</summary>
        public List<ChannelDatasWithTimeTick> GetAllMeasureValue(DateTime time)
        {
            // Keeps scans strictly later than time, so one stamped exactly at time is left out;
            // outside a scan the result is an empty list, never null.
            lock (scans)
                return scanning ? scans.Where(t => t.Time > time).ToList() : new List<ChannelDatasWithTimeTick>();
        }

        public bool SetChannelProfile(List<DataAcquisitionChannelInfoBase> boardProfile, bool isCloseOtherChannel)
        {
            // Keeps only each channel's Description; isCloseOtherChannel has no effect and the
            // call always succeeds.
            Channels = boardProfile.Select(t => t.Description).ToList();
            return true;
        }

        /// <summary>
        /// False until StartDAQScan; pause and stop both reset it, so a pause acts like a stop
        /// here.
        /// </summary>
        private bool scanning;
        private DAQScanConfig scanConfig = new DAQScanConfig();

        public List<string> GetDAQScanChanels() { return Channels; }
        public bool IsSupportDAQScan() { return true; }
        public bool SetDAQModel() { return true; }
        /// <summary>
        /// Sets scanning and returns the assigned value, true.
        /// </summary>
        public bool StartDAQScan() { return scanning = true; }
        public bool PauseDQAScan() { scanning = false; return true; }
        public bool StopDAQScan() { scanning = false; return true; }
        public DAQScanConfig GetDAQScanConfig() { return scanConfig; }
        /// <summary>
        /// Keeps the given config and hands it back from GetDAQScanConfig.
        /// </summary>
        public bool SetDAQScanConfig(DAQScanConfig config) { scanConfig = config; return true; }
        public bool SetSystemDateTiem(DateTime time) { return true; }

        public bool IsVirtualed { get { return false; } }
        public bool Online { get; private set; }
        /// <summary>
        /// Open always succeeds and marks the device online, which IsExist reports until Close.
        /// </summary>
        public bool Open() { return Online = true; }
        public void Close() { Online = false; }
        public bool IsExist() { return Online; }
        public string GetDeviceCode() { return "TF-1"; }
        public void InitializeCommunication(CommunicationConfiguration config) { }
        public bool LockKeyboard(bool isLock) { return true; }

        public List<ISolutionDevice> ISubDevices { get; set; }
        public ISolutionDevice HostDevice { get; set; }
        /// <summary>
        /// The ID is always the fixed device code.
        /// </summary>
        public string DeviceID { get { return GetDeviceCode(); } }
        public DeviceInfoBase DeviceInfo { get; set; }
        public bool HasError { get { return false; } }
        public DeviceErrorMessageCollection ErrorMsgList { get { return null; } }
        public string GetDeviceType() { return GetType().Name; }
        public string GetDeviceVersion() { return "1"; }
        public bool InitializeDevice(DeviceInitializationArgument argument) { return true; }
        public bool LostTrouble() { return true; }
        public bool Reset() { return true; }
        /// <summary>
        /// Subscriptions are dropped, so no data-received event is ever raised.
        /// </summary>
        public event DeviceDataReceivedHandler OnInstrumentComm { add { } remove { } }
        public int SyncReceiveInterval { get; set; }
        public void StartPostbackData() { }
        public void StopDataRecieve() { }
        /// <summary>
        /// A new collection on every get, holding only Network, which is also the default mode.
        /// </summary>
        public ObservableCollection<CommunicationMode> SupportCommModes { get { return new ObservableCollection<CommunicationMode> { CommunicationMode.Network }; } }
        public CommunicationMode DefaultCommMode { get { return CommunicationMode.Network; } }
        public bool IsMeetTestRequirements(DeviceInitializationArgument args) { return true; }
        /// <summary>
        /// True for any type this class implements or derives from, such as ITempFieldTestDevice.
        /// </summary>
        public bool AsOneTypeOf(Type type) { return type.IsInstanceOfType(this); }
        public bool AsDeviceHost(string deviceID) { return false; }
        public int DeviceAddress { get { return 0; } }
        public bool SupportDeviceAddress { get { return false; } }
        public void SetDeviceAddress(int deviceAddress) { }
        public bool SupportConfigUsbLocation { get { return false; } }
        public BaseDevice DeviceCommInstance { get { return null; } }
        public CommSettings CommSettings { get; set; }
        public bool Enabled { get; set; }
        public void OnBeforeClose() { }
        public bool IsASyncReceived { get { return false; } }
        public bool IsHandlingAsyncMessage { get { return false; } }
        public void RegisterAsyncReceivedHandler() { }
        public void UnRegisiterAsyncReceivedHandler() { }
        public void Dispose() { }
    }
}
