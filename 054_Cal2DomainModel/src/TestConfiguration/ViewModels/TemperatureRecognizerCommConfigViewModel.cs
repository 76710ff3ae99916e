using Cal2.Core.Extensions;
using Cal2.Device.Base.Communications;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.DomainModel.Common.Interfaces;
using Cal2.DomainModel.Views;
using Cal2.Drivers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Xml.Linq;

namespace Cal2.DomainModel.TestConfiguration.ViewModels
{
    /// <summary>
    /// Edits the list of camera-read thermometers stored as cascade XML in the device's
    /// communication config. The list is written back only by OK.
    /// </summary>
    public class TemperatureRecognizerCommConfigViewModel : ViewModel
    {
        #region property
        private string _Title;
        public IDelegateCommand CancelCommand { get; private set; }

        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand TestCommand { get; private set; }

        public IDelegateCommand NewCommand { get; private set; }

        public IDelegateCommand EditCommand { get; private set; }

        public IDelegateCommand DeleteCommand { get; private set; }

        public IDelegateCommand VideoOKCommand { get; private set; }

        public IDelegateCommand VideoCancelCommand { get; private set; }

        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, () => Title); }
        }

        private ObservableCollection<CascadeDeviceCommConfig> _DeviceList;
        public ObservableCollection<CascadeDeviceCommConfig> DeviceList
        {
            get { return _DeviceList; }
            set { SetPropertyValue(ref _DeviceList, value, () => DeviceList); }
        }

        private CascadeDeviceCommConfig _SelectedDevice;
        public CascadeDeviceCommConfig SelectedDevice
        {
            get { return _SelectedDevice; }
            set
            {
                SetPropertyValue(ref _SelectedDevice, value, () => SelectedDevice);
            }
        }

        private bool _IsOpenVideoCaptureDeviceSettings;
        public bool IsOpenVideoCaptureDeviceSettings
        {
            get { return _IsOpenVideoCaptureDeviceSettings; }
            set { SetPropertyValue(ref _IsOpenVideoCaptureDeviceSettings, value, () => IsOpenVideoCaptureDeviceSettings); }
        }

        private ObservableCollection<string> _VideoCaptureAssemblyStrings = new ObservableCollection<string>()
        {
            "Cal2.dll"
        };
        public ObservableCollection<string> VideoCaptureAssemblyStrings
        {
            get { return _VideoCaptureAssemblyStrings; }
            set { SetPropertyValue(ref _VideoCaptureAssemblyStrings, value, () => VideoCaptureAssemblyStrings); }
        }

        private ObservableCollection<string> _RecognitionAlgorithmAssemblyStrings = new ObservableCollection<string>()
        {
            "ACal.Service.ImageRecognition.TransformerThermometers.dll"
        };
        public ObservableCollection<string> RecognitionAlgorithmAssemblyStrings
        {
            get { return _RecognitionAlgorithmAssemblyStrings; }
            set { SetPropertyValue(ref _RecognitionAlgorithmAssemblyStrings, value, () => RecognitionAlgorithmAssemblyStrings); }
        }

        private UcVideoCaptureDeviceSettings VideoCaptureDeviceSettingsControl = null;

        private string _DeviceName;
        public string DeviceName
        {
            get { return _DeviceName; }
            set { SetPropertyValue(ref _DeviceName, value, () => DeviceName); }
        }

        private string _DeviceSN;
        public string DeviceSN
        {
            get { return _DeviceSN; }
            set { SetPropertyValue(ref _DeviceSN, value, () => DeviceSN); }
        }

        private IdentificationAlgorithmType _IdentificationAlgorithm;
        public IdentificationAlgorithmType IdentificationAlgorithm
        {
            get { return _IdentificationAlgorithm; }
            set { SetPropertyValue(ref _IdentificationAlgorithm, value, () => IdentificationAlgorithm); }
        }

        private ObservableCollection<IdentificationAlgorithmType> _IdentificationAlgorithmList;
        public ObservableCollection<IdentificationAlgorithmType> IdentificationAlgorithmList
        {
            get { return _IdentificationAlgorithmList; }
            set { SetPropertyValue(ref _IdentificationAlgorithmList, value, () => IdentificationAlgorithmList); }
        }

        private bool _IsAddDevice;
        public bool IsAddDevice
        {
            get { return _IsAddDevice; }
            set { SetPropertyValue(ref _IsAddDevice, value, () => IsAddDevice); }
        }
        #endregion

        private ConfigurableDevice device;

        private CascadeCommConfig customCommConfig;

        private CascadeDeviceCommConfig newDevice;

        /// <summary>
        /// The device must already be non-null here, since it is dereferenced right away. A null or
        /// blank CascadeConfig starts an empty list.
        /// </summary>
        public TemperatureRecognizerCommConfigViewModel(ConfigurableDevice cascadeDevice)
        {
            OKCommand = new DelegateCommand(OK, () => ValidInput());
            CancelCommand = new DelegateCommand(Cancel);
            TestCommand = new DelegateCommand<CascadeDeviceCommConfig>(Test);
            NewCommand = new DelegateCommand<object>((p) => { NewDevice(p); });
            EditCommand = new DelegateCommand<object>((p) => { Edit(p); }, (p) => { return SelectedDevice != null; });
            DeleteCommand = new DelegateCommand(DeleteDevice);

            VideoOKCommand = new Windows.Mvvm.DelegateCommand(VideoOK);
            VideoCancelCommand = new Windows.Mvvm.DelegateCommand(VideoCancel);

            this.device = cascadeDevice;

            this.IdentificationAlgorithmList = new ObservableCollection<IdentificationAlgorithmType>(IdentificationAlgorithmType.GetIdentificationAlgorithmTypeItems());

            customCommConfig = null;

            if (device.CurrentCommunicationConfig != null && !string.IsNullOrWhiteSpace(device.CurrentCommunicationConfig.CascadeConfig))
                customCommConfig = CascadeCommConfig.LoadConfig(device.CurrentCommunicationConfig.CascadeConfig);
            InitDeviceList();
        }

        /// <summary>
        /// A null device clears name and SN but keeps the previous algorithm. Unknow, from an empty
        /// or unparsable ReserveOne, falls back to the first listed algorithm.
        /// </summary>
        private void InitDeviceProperty(CascadeDeviceCommConfig device)
        {
            if (device != null)
            {
                this.DeviceName = device.DeviceTag;
                this.DeviceSN = device.DeviceSN;
                this.IdentificationAlgorithm = IdentificationAlgorithmType.Parse(device.ReserveOne);
            }
            else
            {
                DeviceName = DeviceSN = string.Empty;
            }

            if (this.IdentificationAlgorithm == IdentificationAlgorithmType.Unknow)
            {
                this.IdentificationAlgorithm = IdentificationAlgorithmList.FirstOrDefault();
            }
        }

        /// <summary>
        /// OK stays disabled until at least one thermometer is in the list.
        /// </summary>
        bool ValidInput()
        {
            return this.DeviceList != null && this.DeviceList.Count > 0;
        }

        /// <summary>
        /// The new entry is added to DeviceList only by VideoOK after validation; cancelling drops
        /// it.
        /// </summary>
        private void NewDevice(object param)
        {
            Title = LanguageHelper.Instance.GetString("LANG_BUTTON_NEW");
            IsAddDevice = true;
            IsOpenVideoCaptureDeviceSettings = true;
            newDevice = new CascadeDeviceCommConfig();
            InitDeviceProperty(newDevice);
            StartPreviewVideoCapture(param, newDevice);
        }

        private void Edit(object param)
        {
            Title = LanguageHelper.Instance.GetString("LANG_BUTTON_EDIT");
            IsAddDevice = false;
            IsOpenVideoCaptureDeviceSettings = true;
            InitDeviceProperty(SelectedDevice);
            StartPreviewVideoCapture(param, SelectedDevice);
        }

        /// <summary>
        /// param must be the UcVideoCaptureDeviceSettings control; any other object leaves the
        /// field null and StartPreview then throws. The control keeps the last capture settings
        /// when InnerConfigString is empty.
        /// </summary>
        private void StartPreviewVideoCapture(object param, CascadeDeviceCommConfig device)
        {
            VideoCaptureDeviceSettingsControl = param as UcVideoCaptureDeviceSettings;
            if (device != null)
            {
                VideoCaptureDeviceSettingsControl.DeviceName = this.DeviceName;
                VideoCaptureDeviceSettingsControl.DeviceSN = this.DeviceSN;
                VideoCaptureDeviceSettingsControl.IdentificationAlgorithm = this.IdentificationAlgorithm;
                if (!string.IsNullOrEmpty(device.InnerConfigString))
                {
                    VideoCaptureDeviceSettingsControl.LoadCommunicationConfigurationString(device.InnerConfigString);
                }
            }
            VideoCaptureDeviceSettingsControl.StartPreview();
        }

        /// <summary>
        /// Copies everything edited in the control back into the entry. The ReserveOne/IPAddress
        /// fields carry algorithm name and camera name for this device type.
        /// </summary>
        private void StopPreviewVideoCapture(CascadeDeviceCommConfig device)
        {
            var str = VideoCaptureDeviceSettingsControl.SaveCommunicationConfigurationString();
            device.InnerConfigString = str;
            device.DeviceSN = VideoCaptureDeviceSettingsControl.DeviceSN;
            device.DeviceTag = VideoCaptureDeviceSettingsControl.DeviceName;
            device.ReserveOne = VideoCaptureDeviceSettingsControl.IdentificationAlgorithm.TypeName;
            device.IPAddress = VideoCaptureDeviceSettingsControl.SelectedVideoCaptureDevice.ToString();
            VideoCaptureDeviceSettingsControl.StopPreview();
            
        }

        /// <summary>
        /// For a new entry, a camera name or SN already in the list is rejected and the dialog
        /// stays open.
        /// </summary>
        private void VideoOK()
        {
            if (!ValidDevice()) return;
            if (IsAddDevice)
            {
                var deviceName = VideoCaptureDeviceSettingsControl.SelectedVideoCaptureDevice.ToString();
                if (!DeviceList.Any(t => t.IPAddress == deviceName || t.DeviceSN == VideoCaptureDeviceSettingsControl.DeviceSN))
                {
                    newDevice.IPAddress = deviceName;
                    // The entry is added before its fields are filled from the control. Because it
                    // is the same object reference, the list shows the filled values once
                    // StopPreviewVideoCapture runs.
                    DeviceList.Add(newDevice);
                    // Indices are renumbered as soon as the list changes, so they always run
                    // 1..Count.
                    RefreshDevicesIndex();
                    StopPreviewVideoCapture(newDevice);
                }
                else
                {
                    DispatcherBeginInvoke(() => {
                        ACalMessageBox.ShowResxInfo("LANG_MOUDLE_DATACENTER_INFORMATION", "LANG_MODULE_TESTPROGRAME_DEVICEEXISTSINLIST");
                    });
                    return;
                }
            }
            else
            {
                StopPreviewVideoCapture(SelectedDevice);
            }
            // Reached only after a successful add or edit; the duplicate branch returns early.
            IsOpenVideoCaptureDeviceSettings = false;
        }

        bool ValidDevice()
        {
            if (string.IsNullOrEmpty(VideoCaptureDeviceSettingsControl.DeviceSN) || string.IsNullOrEmpty(VideoCaptureDeviceSettingsControl.DeviceName)) {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INTERFACEINFORMATIONERRORPLEASEALTER"));
                return false;
            } else return true;
        }

        /// <summary>
        /// The control may be null if the dialog never opened, so the null check avoids a throw
        /// here.
        /// </summary>
        private void VideoCancel()
        {
            IsOpenVideoCaptureDeviceSettings = false;

            if (VideoCaptureDeviceSettingsControl != null) VideoCaptureDeviceSettingsControl.StopPreview();
        }

        private void DeleteDevice()
        {
            if (SelectedDevice != null)
            {
                DeviceList.Remove(SelectedDevice);
                RefreshDevicesIndex();
            }
        }

        /// <summary>
        /// OK always saves in Network mode with DeviceCount from the list. The same collection
        /// instance is serialized, not a copy.
        /// </summary>
        private void OK()
        {
            CascadeCommConfig conf = new CascadeCommConfig();
            conf.CommMode = CommunicationMode.Network;
            conf.DeviceCount = DeviceList.Count;
            conf.DeviceConfigs = DeviceList;
            // Assumes CurrentCommunicationConfig is non-null even when the constructor found none.
            device.CurrentCommunicationConfig.CascadeConfig = conf.BuildXML();
            RaiseCloseRequest(true);
        }

        private void Cancel()
        {
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// 验证通讯
        /// </summary>
        /// <param name="cdConfig"></param>
        private void Test(CascadeDeviceCommConfig cdConfig)
        {
            try
            {
                CommunicationConfiguration config = null;
                // OnLine is cleared first, so any failure path leaves the entry marked offline.
                cdConfig.OnLine = false;
                ICommunicationConfigurationExtension deviceConfig = device.CommInstance as ICommunicationConfigurationExtension;
                if (deviceConfig != null)
                {
                    config = deviceConfig.StringToCommunicationConfiguration(cdConfig.InnerConfigString);
                }
                // Used when the driver cannot parse InnerConfigString; only then are IP and port
                // checked.
                if (config == null)
                {
                    config = new CommunicationConfiguration();
                    config.CommunicationMode = CommunicationMode.Network;
                    config.SerialPort = cdConfig.SerialPort;
                    config.IPAddress = cdConfig.IPAddress;
                    config.Port = cdConfig.Port.ToString();
                    config.SerialPortConfig = device.CurrentCommunicationConfig.SerialPortConfig;
                    if (!ValidCommunicationConfig(config))
                        return;
                }
                // Opens and probes the device's shared comm instance, not a per-entry one, so
                // testing one entry reuses that instance.
                if (!device.CreateCommInstance()) {
                    DispatcherBeginInvoke(() => {
                        ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE", "LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED");
                    });
                    return;
                }
                device.CommInstance.InitializeCommunication(config);
                if (!device.CommInstance.Open())
                {
                    DispatcherBeginInvoke(() => {
                        ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE", "LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED");
                    });
                    return;
                }
                if (device.CommInstance.IsExist())
                {
                    DispatcherBeginInvoke(() => {
                        ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE", "LANG_MODULES_TESTSOLUTION_DEVICECONNECTED");
                    });
                    cdConfig.OnLine = true;
                }
                else
                {
                    DispatcherBeginInvoke(() => {
                        ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE", "LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED");
                    });
                    cdConfig.OnLine = false;
                    return;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                DispatcherBeginInvoke(() => {
                    ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE", "LANG_MODULES_TESTSOLUTION_VERIFYFAILED");
                });
            }
            finally {
                try
                {
                    device.CommInstance.Close();
                }
                catch { }
            }
        }

        /// <summary>
        /// Empty IP or port gives a single message. Otherwise IP and port format errors are
        /// collected together, each on its own line.
        /// </summary>
        public bool ValidCommunicationConfig(CommunicationConfiguration config)
        {
            string errorMsg = "";
            if (string.IsNullOrEmpty(config.IPAddress) || string.IsNullOrEmpty(config.Port))
            {
                errorMsg = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_IPORSERIALPORTCANNOTBEEMPTY");
            }
            else
            {
                IPAddress ip;
                if (!IPAddress.TryParse(config.IPAddress, out ip))
                {
                    errorMsg += LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_IPADDRESSFORMATINCORRECT") + "\r\n";
                }

                int port;
                if (!int.TryParse(config.Port, out port))
                {
                    errorMsg += LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_PORTNUMBERFORMATINCORRECT") + "\r\n";
                }
            }

            if (!string.IsNullOrEmpty(errorMsg))
            {
                DispatcherBeginInvoke(() => {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE"), errorMsg);
                });
                return false;
            }
            return true;
        }

        /// <summary>
        /// 加载设备列表
        /// </summary>
        private void InitDeviceList()
        {
            // Uses the loaded collection directly, so edits change the parsed config object too.
            if (customCommConfig != null && customCommConfig.DeviceConfigs != null) DeviceList = customCommConfig.DeviceConfigs;
            else DeviceList = new ObservableCollection<CascadeDeviceCommConfig>();
            RefreshDevicesIndex();
        }

        private void RefreshDevicesIndex()
        {
            for (int i = 0; i < DeviceList.Count; i++)
            {
                DeviceList[i].DeviceIndex = i + 1;
            }
        }
    }
}
