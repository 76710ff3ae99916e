/*
 * Shows a dialog that keeps scanning for Bluetooth LE stations for one configured device and lets
 * the user pick one. A scanner class is loaded by reflection from one of two assemblies in the
 * running assembly's folder, chosen by the device's IsBLEDevice flag. Its ScanStation method gets
 * the Vid and Pid from the BLE config file entry whose element name matches the driver's DeviceID.
 * The constructor builds the scanner and fills the list on the calling thread, then starts a
 * background thread that repeats the scan on the dispatcher every 500 ms and adds only stations
 * with new MAC addresses. Bind, CancelBind or closing the window stops that thread and disposes
 * the scanner before the close request is raised.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using Cal2.Core;
using Cal2.Core.Interfaces;
using Cal2.Core.Services;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Selbera.Comm.Core;
using Selbera.Comm.Core.Data;
using Selbera.Comm.Devices;
using Selbera.IO.USB;
using System.Xml;

namespace Cal2.DomainModel.TestConfiguration.ViewModels
{
    public class ScanBLEDeviceViewModel : ViewModel
    {
        private ScanBLEDevice _SelectedScanedDevice;
        /// <summary>
        /// Set by OK to tell the caller whether the user chose to bind (true) or cancelled (false);
        /// the close request itself carries true in both cases.
        /// </summary>
        private bool _BindingPort = false;
        /// <summary>
        /// Serial port passed as the first ScanStation argument when the device's IsBLEDevice flag
        /// is set.
        /// </summary>
        private string _SelectedBLEDSerialPort;

        [Import]
        private IUIVisualizer _uiVisualizer = null;

        public IDelegateCommand CancelBindCommand { get; private set; }
        public IDelegateCommand BindCommand { get; private set; }
        public IDelegateCommand ResetCommand { get; private set; }
        public IDelegateCommand OnClosingWindowCommand { get; private set; }

        private ObservableCollection<ScanBLEDevice> _ScanedDeviceList = new ObservableCollection<ScanBLEDevice>();

        /// <summary>
        /// Background polling loop started by the constructor; it only stops through Abort.
        /// </summary>
        private Thread scanThread;
        private ConfigurableDevice device;
        public ObservableCollection<ScanBLEDevice> ScanedDeviceList
        {
            get { return _ScanedDeviceList; }
            set { SetPropertyValue(ref _ScanedDeviceList, value, () => ScanedDeviceList); }
        }

        public ScanBLEDevice SelectedScanedDevice
        {
            get { return _SelectedScanedDevice; }
            set { SetPropertyValue(ref _SelectedScanedDevice, value, () => SelectedScanedDevice); }
        }
        private string _Title = string.Empty;
        public bool BindingPort
        {
            get { return _BindingPort; }
            set { SetPropertyValue(ref _BindingPort, value, () => BindingPort); }
        }

        public string SelectedBLEDSerialPort
        {
            get { return _SelectedBLEDSerialPort; }
            set { SetPropertyValue(ref _SelectedBLEDSerialPort, value, () => SelectedBLEDSerialPort); }
        }

        public string Title
        {
            get { return _Title; }
            set { this.SetPropertyValue(ref _Title, value, () => this.Title); }
        }

        /// <summary>
        /// Order matters: InitScanChannels(true) creates the scanner and sets _TypeObj before the
        /// thread starts, because the thread's periodic passes use false and never create a client
        /// themselves.
        /// </summary>
        public ScanBLEDeviceViewModel(ConfigurableDevice scanDevice, string selectedBLEDSerialPort)
        {
            SelectedBLEDSerialPort = selectedBLEDSerialPort;
            BindCommand = new DelegateCommand(Bind);
            CancelBindCommand = new DelegateCommand(CancelBind);
            ResetCommand = new DelegateCommand(Reset);
            OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);

            device = scanDevice;
           
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_BLUETOOTHSCANNING") + " - " + device.DeviceName;

            InitScanChannels(true);

            scanThread = new Thread(Scan);
            scanThread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(scanThread);
            scanThread.Start();
        }

        /// <summary>
        /// Set once the user closes through a command, so OnClosingWindow does not abort again or
        /// raise a second close request.
        /// </summary>
        private bool userCloseFlag = false;
        /// <summary>
        /// Scanner object created by CreateClient on which ScanStation is invoked; it is replaced
        /// on every full rescan.
        /// </summary>
        private object _Instance;
        /// <summary>
        /// Runs one scan pass and merges the results into ScanedDeviceList. With rescanMode true
        /// (constructor and Reset) it first clears the list and selection and recreates the
        /// scanner; with false (each timer tick) it keeps existing rows and only appends stations
        /// whose MAC is not yet listed.
        /// </summary>
        private void InitScanChannels(bool rescanMode)
        {          
            if (rescanMode)
            {
                ScanedDeviceList.Clear();
                SelectedScanedDevice = null;
                CreateClient();
            }

            MethodInfo method = _TypeObj.GetMethod("ScanStation");
            List<Selbera.Comm.Core.Data.BLEStation> infos = new List<Selbera.Comm.Core.Data.BLEStation>();
            // Any failure while reading the config, creating the driver or scanning is swallowed;
            // a failure before ScanStation returns leaves infos empty, so the pass adds nothing.
            try
            {
                string DeviceName = device.DeviceName;
                string VID = null;
                string PID = null;
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(Cal2FileSystem.Instance.BLEConfigFile);
                XmlNode xNode = null;
                // Expects a BLEConfig root whose child elements are named after driver DeviceIDs
                // and carry Vid and Pid attributes; if no child matches, both stay null and are
                // passed as null.
                xNode = xmlDoc.SelectSingleNode("BLEConfig");
                Type solutionDeviceType = TypeLoader.GetTypeWithCache(device.AssemblyEntry);
                // The driver instance is created here only to read its DeviceID.
                ISolutionDevice solutionDriver = Activator.CreateInstance(solutionDeviceType) as ISolutionDevice;
                string deviceId = solutionDriver.DeviceID;
                foreach (XmlNode node in xNode.ChildNodes)
                {
                    if (node.Name == deviceId)
                    {
                        foreach (XmlNode subNode in node.Attributes)
                        {
                            if (subNode.Name == "Vid")
                            {
                                VID = subNode.Value;
                            }
                            else if (subNode.Name == "Pid")
                            {
                                PID = subNode.Value;
                            }
                        }
                        
                    }
                }

                // Only communication mode ID 800 scans; for any other mode infos stays empty. With
                // IsBLEDevice the arguments are port, PID, VID; otherwise PID, VID.
                if (device.CurrentCommunicationConfig.CommunicationMode.ID == 800)
                {
                    if (device.CurrentCommunicationConfig.IsBLEDevice)
                        infos = method.Invoke(_Instance, new object[] { SelectedBLEDSerialPort, PID, VID }) as List<BLEStation>;
                    else
                        infos = method.Invoke(_Instance, new object[] {PID,VID}) as
                      List<BLEStation>;
                }
            }
            catch (Exception)
            {
            }
            foreach (var station in infos)
            {
                // Rows are keyed by MAC, so a station seen in an earlier pass keeps its first-seen
                // name, RSSI and advertisement.
                ScanBLEDevice target = ScanedDeviceList.FirstOrDefault(dev => dev.Mac.Equals(station.Mac));
                if (target == null)
                {
                    target = new ScanBLEDevice()
                    {
                        Mac = station.Mac,
                        MacType = station.MacType,
                        Address = station.Address,
                        Name = station.Name,
                        RSSI=station.RSSI
                    };
                    // When the scanner reports no numeric address, it is derived from the MAC text
                    // read as hex; for example "01:02:03:0A:0B:0C" becomes 0x0102030A0B0C.
                    if (target.Address == 0 && target.Mac != null)
                    {
                        target.Address = ulong.Parse(target.Mac.Replace(":", ""), System.Globalization.NumberStyles.HexNumber);
                    }

                    target.Advertisement = station.Advertisement;
                    target.AdvVersion = station.AdvVersion;
                    // A station is listed only if its advertisement has an entry keyed 0x07 or
                    // 0x09; other stations are not added and are checked again on the next pass.
                    if (station.Advertisement != null)
                    {
                        if (station.Advertisement.ContainsKey(0x07) || station.Advertisement.ContainsKey(0x09))
                        ScanedDeviceList.Add(target);
                    }
                }
            }

            SequencingService.SetCollectionSequence(ScanedDeviceList);

            // Picks the first row only when nothing is selected, so a user's choice survives
            // periodic passes; a full rescan clears the selection first and therefore reselects.
            if (SelectedScanedDevice == null && ScanedDeviceList.Count > 0)
            {
                SelectedScanedDevice = ScanedDeviceList[0];
            }
        }

      
        /// <summary>
        /// 创建BLE客户端
        /// </summary>
        private void CreateClient()
        {
            // Releases the previous scanner before loading a new one, since every full rescan
            // calls this.
            DisposeClient();
            string path = null;
            string typeName = null;
            // A false IsBLEDevice flag selects the Windows BLE scanner assembly and a true flag
            // selects the BLE11x client; both apply only to mode ID 800.
            if (device.CurrentCommunicationConfig.CommunicationMode.ID == 800 )
            {
              if (!device.CurrentCommunicationConfig.IsBLEDevice)
                {
                    path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Selbera.IO.Win10BLE.dll";
                    typeName = "Selbera.IO.Win10BLE.WindowsBLEScanner";
                }              
            }
            if (device.CurrentCommunicationConfig.CommunicationMode.ID == 800
                && device.CurrentCommunicationConfig.IsBLEDevice)
            {
                path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Selbera.IO.BLE11x.dll";
                typeName = "Selbera.IO.BLE11x.BLE11xCommClient";

            }

            Assembly assembly = Assembly.LoadFrom(path);
            _TypeObj = assembly.GetType(typeName);
            if (assembly != null && _TypeObj != null)
            {
                // A constructor failure is swallowed, which leaves _Instance null while _TypeObj
                // stays set.
                try
                {
                    this._Instance = Activator.CreateInstance(_TypeObj, null);
                }
                catch { }
            }                          
        }

        private void DisposeClient()
        {
            // Only scanners that implement ICommClient are disposed; any other instance is simply
            // dropped.
            if (_Instance is ICommClient client)
                client.Dispose();
            _Instance = null;
            GC.Collect();
        }
     
        private void Bind()
        {
            OK(true);
        }

        private void CancelBind()
        {
            OK(false);
        }

        /// <summary>
        /// Shared by Bind and CancelBind: it records the choice, marks the close as user-initiated,
        /// stops scanning and only then raises the close request.
        /// </summary>
        private void OK(bool binding)
        {
            this.BindingPort = binding;
            userCloseFlag = true;
            Abort();
            this.RaiseCloseRequest(true);
        }

        /// <summary>
        /// Handles a close that did not come from OK, such as the window's close button: it lets
        /// the close go ahead, stops scanning and raises a close request with false.
        /// </summary>
        private void OnClosingWindow(CancelEventArgs e)
        {
            if (!userCloseFlag)
            {
                e.Cancel = false;
                Abort();
                this.RaiseCloseRequest(false);
            }
        }

        private void Cancel()
        {
            userCloseFlag = true;
            Abort();
            this.RaiseCloseRequest(false);
        }

        /// <summary>
        /// The finally block disposes the scanner even if aborting the thread throws.
        /// </summary>
        private void Abort()
        {
            if (scanThread != null)
            {
                try
                {
                    scanThread.Abort();
                }
                finally
                {
                    DisposeClient();
                }
            }
        }
        private Type _TypeObj;

        /// <summary>
        /// Runs until aborted. Each tick marshals an incremental pass to the UI thread, because
        /// that pass changes bound collections, and then sleeps 500 ms.
        /// </summary>
        private void Scan()
        {
            while (true)
            {
                Action action = () => InitScanChannels(false);
                this.DispatcherInvoke(action);

                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Full rescan: clears the list and selection and recreates the scanner.
        /// </summary>
        private void Reset()
        {
            InitScanChannels(true);
        }
    }

    /// <summary>
    /// Bindable row for one scanned station, filled from a BLEStation in InitScanChannels; Address
    /// is either the scanner's value or derived from Mac.
    /// </summary>
    public class ScanBLEDevice : SimpleViewModel, ISequencedObject
    {
        private string _Mac;
        private BLEMacType _MacType;
        private ulong _Address;
        private string _Name;
        private short _RSSI;
        private Dictionary<byte, byte[]> _Advertisement;
        private int _AdvVersion;
        private int _SequenceNumber;
        public string Mac
        {
            get { return _Mac; }
            set { SetPropertyValue(ref _Mac, value, () => Mac); }
        }

        public BLEMacType MacType
        {
            get { return _MacType; }
            set { SetPropertyValue(ref _MacType, value, () => MacType); }
        }

        public ulong Address
        {
            get { return _Address; }
            set { SetPropertyValue(ref _Address, value, () => Address); }
        }

        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, () => Name); }
        }

        public short RSSI
        {
            get { return _RSSI; }
            set { SetPropertyValue(ref _RSSI, value, () => RSSI); }
        }
        public Dictionary<byte, byte[]> Advertisement
        {
            get { return _Advertisement; }
            set { SetPropertyValue(ref _Advertisement, value, () => Advertisement); }
        }
        public int AdvVersion
        {
            get { return _AdvVersion; }
            set { SetPropertyValue(ref _AdvVersion, value, () => AdvVersion); }
        }
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber); }
        }
    }
}
