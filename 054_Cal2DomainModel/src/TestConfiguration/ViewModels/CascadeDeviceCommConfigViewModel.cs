/*
 * Edits the communication settings for a chain of cascaded devices that share one configurable
 * device, and stores them back into that device's current communication config as XML. The
 * constructor parses any saved cascade XML, takes the device count from it, and builds the
 * editable list through InitCascadeDeviceList, which runs again each time the count changes. The
 * selected mode sets IsNetworkComm and decides which fields the OK validation checks. The test
 * command probes one entry through the device's single comm instance. The serial-port command
 * edits the serial parameters that all entries share, through a dialog.
 */
using Cal2.Device.Base.Communications;
using Cal2.Device.Communications;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using Cal2.Device.Interfaces.Base;
using Cal2.Wpf.ModuleBase.Localization;
using System.ComponentModel.Composition;
using Cal2.Core.Extensions;
using Cal2.Wpf.ModuleBase;
using System.Net;

namespace Cal2.DomainModel.TestConfiguration.ViewModels
{
    /// <summary>
    /// 串联设备通讯配置VIewModel
    /// </summary>
    public class CascadeDeviceCommConfigViewModel : ViewModel
    {
        /// <summary>
        /// Set by MEF composition rather than by the constructor, and read only when the
        /// serial-port dialog is opened.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        #region 属性
        /// <summary>
        /// 串级设备列表
        /// </summary>
        private ObservableCollection<CascadeDeviceCommConfig> _CascadeDeviceList;

        /// <summary>
        /// The device whose CurrentCommunicationConfig this view model reads and writes: OK
        /// overwrites its CascadeConfig, and the serial dialog replaces its SerialPortConfig.
        /// </summary>
        private ConfigurableDevice device;
        /// <summary>
        /// Holds the configuration parsed from the device's saved cascade XML, or null when none
        /// was saved; InitCascadeDeviceList uses it to choose the mode and to fill slots that have
        /// no entry on screen.
        /// </summary>
        private CascadeCommConfig cascadeCommConfig;
        private ObservableCollection<string> _SerialPortList;
        /// <summary>
        /// 可用串口列表
        /// </summary>
        public ObservableCollection<string> SerialPortList
        {
            get { return _SerialPortList; }
            set { SetPropertyValue(ref _SerialPortList, value, () => SerialPortList); }
        }
        private ObservableCollection<CommunicationMode> _CommunicationModeList;
        /// <summary>
        /// 通讯方式列表
        /// </summary>
        public ObservableCollection<CommunicationMode> CommunicationModeList
        {
            get { return _CommunicationModeList; }
            set { SetPropertyValue(ref _CommunicationModeList, value, () => CommunicationModeList); }
        }
        private CommunicationMode _SelectedCommunicationMode;
        /// <summary>
        /// 选中的通讯方式
        /// </summary>
        public CommunicationMode SelectedCommunicationMode
        {
            get { return _SelectedCommunicationMode; }
            set
            {
                // The network flag is recomputed by comparing mode IDs whenever the setter reports
                // a change, so the view's serial and network fields follow the selected mode.
                if (SetPropertyValue(ref _SelectedCommunicationMode, value, () => SelectedCommunicationMode))
                {
                    IsNetworkComm = SelectedCommunicationMode.ID == CommunicationMode.Network.ID;
                }
            }
        }

        /// <summary>
        /// 取消 命令
        /// </summary>
        public IDelegateCommand CancelCommand { get; private set; }
        /// <summary>
        /// 确认 命令
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }
        /// <summary>
        /// 测试 命令
        /// </summary>
        public IDelegateCommand TestCommand { get; private set; }
        /// <summary>
        /// 串口配置 命令
        /// </summary>
        public IDelegateCommand SerialPortConfigCommand { get; private set; }

        /// <summary>
        /// Rebuilds the list after CascadeCount is edited; setting the count alone does not resize
        /// the list.
        /// </summary>
        public IDelegateCommand CascadeDeviceCountChangedCommand { get; private set; }
        /// <summary>
        /// 串级设备列表
        /// </summary>
        public ObservableCollection<CascadeDeviceCommConfig> CascadeDeviceList
        {
            get { return _CascadeDeviceList; }
            set { SetPropertyValue(ref _CascadeDeviceList, value, () => CascadeDeviceList); }
        }


        private string _Title = string.Empty;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, "Title"); }
        }
        /// <summary>
        /// 是否是网口通讯，如果不是则为串口通讯
        /// </summary>
        private bool _IsNetworkComm = false;
        public bool IsNetworkComm
        {
            get { return _IsNetworkComm; }
            set { SetPropertyValue(ref _IsNetworkComm, value, "IsNetworkComm"); }
        }
        /// <summary>
        /// 串联个数
        /// </summary>
        private int _CascadeCount = 1;
        /// <summary>
        /// Sets how many slots InitCascadeDeviceList builds, numbered from 1; a value below 1 gives
        /// an empty list because the loop never runs.
        /// </summary>
        public int CascadeCount
        {
            get { return _CascadeCount; }
            set { SetPropertyValue(ref _CascadeCount, value, () => CascadeCount); }
        }
        #endregion


        #region 构造函数
        public CascadeDeviceCommConfigViewModel(ConfigurableDevice cascadeDevice, int cascadeCount)
        {
            // OK is enabled only while ValidInput passes, and ValidInput reads
            // SelectedCommunicationMode, which InitCascadeDeviceList sets later in this
            // constructor.
            OKCommand = new DelegateCommand(OK, () => ValidInput());
            CancelCommand = new DelegateCommand(Cancel);
            TestCommand = new DelegateCommand<CascadeDeviceCommConfig>(Test);
            SerialPortConfigCommand = new DelegateCommand(SerialPortConfig);
            CascadeDeviceCountChangedCommand = new DelegateCommand(CascadeDeviceCountChanged);
            device = cascadeDevice;
            // Starts at one slot for the case with no saved config; a saved config replaces this
            // count below.
            CascadeCount = 1;

            CommunicationModeList = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network };
            // Port names are read once here, so a port attached later is not listed until a new
            // view model is built.
            SerialPortList = new ObservableCollection<string>(SerialPort.GetPortNames());


            cascadeCommConfig = null;
            if (device.CurrentCommunicationConfig != null
                && !string.IsNullOrWhiteSpace(device.CurrentCommunicationConfig.CascadeConfig))
            {
                // With saved XML the count comes from its entries: three saved device configs give
                // CascadeCount 3, and the first build fills all three slots from the XML.
                cascadeCommConfig = CascadeCommConfig.LoadConfig(device.CurrentCommunicationConfig.CascadeConfig);
                CascadeCount = cascadeCommConfig.DeviceConfigs.Count;
            }
            // Must run after cascadeCommConfig and CascadeCount are set, because it reads both.
            InitCascadeDeviceList();

            // 如果串口设置参数不存在，则从XML加载默认设置
            if (device.CurrentCommunicationConfig != null && device.CurrentCommunicationConfig.SerialPortConfig == null)
            {
                // The default serial settings are looked up by the comm instance's device ID, or
                // by null when no instance exists yet.
                var devId = device.CommInstance != null ? device.CommInstance.DeviceID : null;
                device.CurrentCommunicationConfig.SerialPortConfig = Device.Communications.SerialPortConfig.LoadSerialPortConfig(devId);
            }
        }

        #endregion

        #region 方法
        /// <summary>
        /// 验证输入合法性
        /// </summary>
        /// <returns>true:输入合法 false:输入非法</returns>
        private bool ValidInput()
        {
            // Serial mode requires a port name on every entry. Network mode requires every entry
            // to have an address that IPAddress.TryParse accepts and a port above zero, so one
            // entry with port 0 disables OK.
            if (SelectedCommunicationMode.ID == CommunicationMode.SerialPort.ID)
            {
                return !CascadeDeviceList.Any(t => string.IsNullOrWhiteSpace(t.SerialPort));
            }
            else if (SelectedCommunicationMode.ID == CommunicationMode.Network.ID)
            {
                return !CascadeDeviceList.Any(t =>
                {
                    IPAddress ip;
                    // The lambda returns true for an invalid entry, so Any finds the first bad one
                    // and the negation turns that into false.
                    if (IPAddress.TryParse(t.IPAddress, out ip) && t.Port > 0)
                    {
                        return false;
                    }
                    return true;
                });
            }
            else
                throw new ArgumentException("not support communcation mode:" + SelectedCommunicationMode.Name);
        }

        private void OK()
        {
            // Builds a new config from the current mode and list, so DeviceCount always equals the
            // number of entries shown.
            CascadeCommConfig ccc = new CascadeCommConfig();
            ccc.CommMode = SelectedCommunicationMode;
            ccc.DeviceCount = CascadeDeviceList.Count;
            ccc.DeviceConfigs = CascadeDeviceList;

            device.CurrentCommunicationConfig.CascadeConfig = ccc.BuildXML();
            // Closing with true accepts the edits; Cancel closes with false and never writes
            // CascadeConfig.
            RaiseCloseRequest(true);
        }
        private void Cancel()
        {
            RaiseCloseRequest(false);
        }
        private void SerialPortConfig()
        {
            // The dialog works on a clone, so its changes reach the device only when the dialog
            // returns true; cancelling keeps the old settings.
            var config = device.CurrentCommunicationConfig.SerialPortConfig.Clone();
            var confvm = new SerialProtConfigViewModel(config)
            {
                Title = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_SERIALPORTCONFIG")
            };
            var ret = _uiVisualizer.ShowDialog("Cal2UI_TestConfiguration_SerialPortConfigView", confvm);
            if (ret.HasValue && ret.Value)
            {
                device.CurrentCommunicationConfig.SerialPortConfig = confvm.SerialPortConfig;
            }
        }
        private void Test(CascadeDeviceCommConfig cdConfig)
        {
            try
            {
                // Builds a one-off configuration for this entry that combines its address fields
                // with the shared serial parameters.
                CommunicationConfiguration conf = new CommunicationConfiguration();
                // 串口或网口通讯参数
                conf.CommunicationMode = SelectedCommunicationMode;
                conf.SerialPort = cdConfig.SerialPort;
                conf.IPAddress = cdConfig.IPAddress;
                // The entry holds the port as an int, and it is turned into text because the
                // configuration stores a string; ValidCommunicationConfig parses it back.
                conf.Port = cdConfig.Port.ToString();

                // 串口参数
                conf.SerialPortConfig = device.CurrentCommunicationConfig.SerialPortConfig;
                // DeviceSN is cleared first, so any failed or rejected probe leaves the entry
                // without a code.
                cdConfig.DeviceSN = string.Empty;
                if (!ValidCommunicationConfig(conf))
                    return;

                // The probe uses the device's own comm instance, which is created, initialized
                // with this entry's settings, opened and then queried, in that order.
                if (!device.CreateCommInstance())
                {
                  
                        DispatcherBeginInvoke(() =>
                        {
                            ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE",
                                "LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED");
                        });

                    return;
                }
                device.CommInstance.InitializeCommunication(conf);

                if (!device.CommInstance.Open())
                {
                  
                        DispatcherBeginInvoke(() =>
                        {
                            ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE",
                                "LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED");
                        });

                    return;
                }

                // The device code is read into DeviceSN only when the device answers, and that is
                // how a successful test shows on the entry.
                if (device.CommInstance.IsExist())
                {
                    cdConfig.DeviceSN = device.CommInstance.GetDeviceCode();
                    
                        DispatcherBeginInvoke(() =>
                        {
                            ACalMessageBox.ShowResxInfo(
                                "LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE",
                                "LANG_MODULES_TESTSOLUTION_DEVICECONNECTED");
                        });
                }
                else
                {
                    
                        DispatcherBeginInvoke(() =>
                        {
                            ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE",
                             "LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED");
                        });


                    return;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and then reported. All messages go through
                // DispatcherBeginInvoke, so they are shown on the UI dispatcher after this method
                // returns.
                Cal2Logger.Instance.Exception(ex);

                
                    DispatcherBeginInvoke(() =>
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE",
                        "LANG_MODULES_TESTSOLUTION_VERIFYFAILED");
                    });

            }
            finally
            {
                // Runs after every path, including the early returns. Any error from Close is
                // swallowed so it cannot replace the message already queued.
                try
                {
                    device.CommInstance.Close();
                }
                catch { }
            }
        }

        /// <summary>
        /// 验证设备通信设置合法性
        /// </summary>
        /// <param name="config">通讯配置</param>
        /// <returns>true:合法</returns>
        public bool ValidCommunicationConfig(CommunicationConfiguration config)
        {
            string errorMsg = "";
            // Compares the mode objects and checks the configuration's string fields. Serial mode
            // needs a non-empty port. Network mode needs both an address and a port, then checks
            // the format of each and joins the messages with line breaks, so both problems appear
            // in one error; a port of "0" passes, because int.TryParse accepts it.
            if (SelectedCommunicationMode == CommunicationMode.SerialPort)
            {
                if (string.IsNullOrEmpty(config.SerialPort))
                {
                    errorMsg = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_SERIALPORTCANNOTBEEMPTY");
                }
            }
            else if (SelectedCommunicationMode == CommunicationMode.Network)
            {
                if (string.IsNullOrEmpty(config.IPAddress)
                    || string.IsNullOrEmpty(config.Port))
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
            }

            // Any collected message means failure: the error is queued for the UI and false is
            // returned at once.
            if (!string.IsNullOrEmpty(errorMsg))
            {
                DispatcherBeginInvoke(() =>
                {
                    ACalMessageBox.ShowError(
                     LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE"),
                     errorMsg);
                });
                return false;
            }
            return true;
        }



        private void CascadeDeviceCountChanged()
        {
            InitCascadeDeviceList();
        }

        /// <summary>
        /// Rebuilds the list for the current CascadeCount and keeps entries already shown in their
        /// positions. Growing from 2 to 4 keeps both old entries and adds two more, either saved
        /// ones or blank ones with DeviceIndex 3 and 4. Shrinking from 3 to 1 keeps only the first.
        /// </summary>
        private void InitCascadeDeviceList()
        {
            // 缓存旧列表
            var oldCascadeDeviceList = new ObservableCollection<CascadeDeviceCommConfig>();
            // The old entries are copied out before Clear because CascadeDeviceList is the same
            // collection that gets emptied; on the first call there is nothing to copy and a new
            // collection is created.
            bool isFirstInit = CascadeDeviceList == null;
            if (CascadeDeviceList != null)
                CascadeDeviceList.ToList().ForEach(device =>
                {
                    oldCascadeDeviceList.Add(device);
                }); 
            else
                CascadeDeviceList = new ObservableCollection<CascadeDeviceCommConfig>();
          
            // Clearing keeps the same collection instance, so the view's binding to it stays in
            // place.
            CascadeDeviceList.Clear();

            // 没有配置信息时，默认设置为串口通讯
            if (cascadeCommConfig == null)
            {
                // With no loaded configuration, the mode starts as serial on the first build, and
                // entries already on screen are kept, with blank entries for any new slots.
                if (isFirstInit)
                    SelectedCommunicationMode = CommunicationMode.SerialPort;
                for (int i = 1; i <= CascadeCount; i++)
                {
                    if (i <= oldCascadeDeviceList.Count)
                        CascadeDeviceList.Add(oldCascadeDeviceList[i-1]);
                    else
                        CascadeDeviceList.Add(new CascadeDeviceCommConfig() { DeviceIndex = i });
                }
            }
            else
            {
                // With a saved config, the mode is reset from its ID on every rebuild, including
                // count changes, so a mode picked in the view returns to the saved one.
                SelectedCommunicationMode = CommunicationMode.Parse(cascadeCommConfig.CommMode.ID);
                for (int i = 1; i <= CascadeCount; i++)
                {
                    // Each slot takes the entry already on screen, else the saved entry at the
                    // same position, else a blank one. For example, with two saved entries and the
                    // count raised from 2 to 3, both shown entries are kept and slot 3 is blank.
                    if (i <= oldCascadeDeviceList.Count)
                        CascadeDeviceList.Add(oldCascadeDeviceList[i-1]);
                    else if (i <= cascadeCommConfig.DeviceConfigs.Count)
                        CascadeDeviceList.Add(cascadeCommConfig.DeviceConfigs[i-1]);
                    else
                        CascadeDeviceList.Add(new CascadeDeviceCommConfig() { DeviceIndex = i });
                }
            }

        }
        #endregion
    }
}
