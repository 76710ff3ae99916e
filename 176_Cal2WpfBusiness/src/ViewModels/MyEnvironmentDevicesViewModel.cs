/*
 * Shows the user's temperature-humidity gauge and barometric pressure gauge as held by the
 * MyEnvironmentMonitorService singleton, and lets the user edit them, remove them or restart
 * monitoring. LoadMyEnvironmenDevices copies each device from the service and derives its
 * connection text, enable status and presence flag from it. Every edit confirmed by the management
 * dialog, and every successful removal, runs it again so the view follows the service. The network
 * fields are derived only from the temperature-humidity device. Show builds a fresh instance,
 * which loads during construction, and opens it as a modal dialog.
 */
using System;
using Cal2.Core;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Business.ViewModels
{
    [Serializable]
    public class MyEnvironmentDevicesViewModel : ViewModel
    {
        private string _Title;
        /// <summary>
        /// Set once in the constructor from a localized module name, and reused as the caption of
        /// every question and info box below.
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, () => Title); }
        }

        private EnvironmentDeviceInfo _MyHygrothermograph;
        /// <summary>
        /// Null when the service has no such device; the matching Exist flag and the text
        /// properties are then recomputed to their empty or disabled forms.
        /// </summary>
        public EnvironmentDeviceInfo MyHygrothermograph
        {
            get { return _MyHygrothermograph; }
            set { SetPropertyValue(ref _MyHygrothermograph, value, () => MyHygrothermograph); }
        }

        private EnvironmentDeviceInfo _MyBarometricPressureGauge;
        public EnvironmentDeviceInfo MyBarometricPressureGauge
        {
            get { return _MyBarometricPressureGauge; }
            set { SetPropertyValue(ref _MyBarometricPressureGauge, value, () => MyBarometricPressureGauge); }
        }
        /// <summary>
        /// 我的温湿度已经存在
        /// </summary>
        private bool _MyHygrothermographExist;
        /// <summary>
        /// Kept as a separate bool so the view can bind to it, and recomputed on every load as
        /// MyHygrothermograph != null.
        /// </summary>
        public bool MyHygrothermographExist
        {
            get { return _MyHygrothermographExist; }
            set { SetPropertyValue(ref _MyHygrothermographExist, value, () => MyHygrothermographExist); }
        }
        /// <summary>
        /// 我的气压计存在
        /// </summary>
        private bool _MyBarometricPressureGaugeExist;
        public bool MyBarometricPressureGaugeExist
        {
            get { return _MyBarometricPressureGaugeExist; }
            set { SetPropertyValue(ref _MyBarometricPressureGaugeExist, value, () => MyBarometricPressureGaugeExist); }
        }
        /// <summary>
        /// 我的温湿度的通讯方式
        /// </summary>
        private string _MyHygrothermographCommInstance;
        /// <summary>
        /// Holds the platform address for a network device, or the communication mode name and
        /// binding info otherwise, and an empty string when no device is set.
        /// </summary>
        public string MyHygrothermographCommInstance
        {
            get { return _MyHygrothermographCommInstance; }
            set { SetPropertyValue(ref _MyHygrothermographCommInstance, value, () => MyHygrothermographCommInstance); }
        }
        /// <summary>
        /// 我的气压计的通讯方式
        /// </summary>
        private string _MyBarometricPressureGaugeCommInstance;
        public string MyBarometricPressureGaugeCommInstance
        {
            get { return _MyBarometricPressureGaugeCommInstance; }
            set { SetPropertyValue(ref _MyBarometricPressureGaugeCommInstance, value, () => MyBarometricPressureGaugeCommInstance); }
        }
        /// <summary>
        /// 我的温湿度的的通讯状态
        /// </summary>
        private string _MyHygrothermographStatus;
        /// <summary>
        /// Holds the localized enabled text only when a device is present and IsEnable is true; a
        /// missing device reads as disabled.
        /// </summary>
        public string MyHygrothermographStatus
        {
            get { return _MyHygrothermographStatus; }
            set { SetPropertyValue(ref _MyHygrothermographStatus, value, () => MyHygrothermographStatus); }
        }
        /// <summary>
        /// 我的气压计的通讯状态
        /// </summary>
        private string _MyBarometricPressureGaugeStatus;
        public string MyBarometricPressureGaugeStatus
        {
            get { return _MyBarometricPressureGaugeStatus; }
            set { SetPropertyValue(ref _MyBarometricPressureGaugeStatus, value, () => MyBarometricPressureGaugeStatus); } 
        }
        /// <summary>
        /// 网络环境量设备定义
        /// </summary>
        private bool _IsNetworkEnvironmentDevice;
        /// <summary>
        /// Reflects only the temperature-humidity device; the barometer never changes this flag.
        /// </summary>
        public bool IsNetworkEnvironmentDevice
        {
            get { return _IsNetworkEnvironmentDevice; }
            set { SetPropertyValue(ref _IsNetworkEnvironmentDevice, value, () => IsNetworkEnvironmentDevice); }
        }
        /// <summary>
        /// 网络设备的能力信息及使用信息
        /// </summary>
        private string _NetworkDeviceInfo;
        /// <summary>
        /// Holds a localized label followed by the measurement point number, or by the device
        /// number when no point is set; empty when the device is not a network device.
        /// </summary>
        public string NetworkDeviceInfo
        {
            get { return _NetworkDeviceInfo; }
            set { SetPropertyValue(ref _NetworkDeviceInfo, value, () => NetworkDeviceInfo); }
        }

        public IDelegateCommand EditMyHygrothermographCommand { get; private set; }
        public IDelegateCommand EditMyBarometricPressureGaugeCommand { get; private set; }
        public IDelegateCommand RemoveMyHygrothermographCommand { get; private set; }
        public IDelegateCommand RemoveMyBarometricPressureGaugeCommand { get; private set; }
        public IDelegateCommand ReStartEnvironmentDevicesCommand { get; private set; }
        /// <summary>
        /// Creates the commands, then loads at once, so a new instance already holds the service's
        /// current devices without any further call.
        /// </summary>
        public MyEnvironmentDevicesViewModel()
        {
            Title = LanguageHelper.Instance.GetString("MODULE_ENVIRONMENTDEVICE");
            EditMyHygrothermographCommand = new DelegateCommand(EditMyHygrothermograph);
            EditMyBarometricPressureGaugeCommand = new DelegateCommand(EditMyBarometricPressureGauge);
            RemoveMyHygrothermographCommand = new DelegateCommand(RemoveMyHygrothermograph);
            RemoveMyBarometricPressureGaugeCommand = new DelegateCommand(RemoveMyBarometricPressureGauge);
            ReStartEnvironmentDevicesCommand = new DelegateCommand(ReStartEnvironmentDevices);

            LoadMyEnvironmenDevices();
        }
        /// <summary>
        /// 加载我的设备
        /// </summary>
        private void LoadMyEnvironmenDevices()
        {
            //温湿度
            MyHygrothermograph = MyEnvironmentMonitorService.Instance.MyHygrothermograph;
            // Each helper handles a null device, so these calls need no guard when the service
            // holds no gauge.
            MyHygrothermographCommInstance = GetDeviceCommInstance(MyHygrothermograph);
            MyHygrothermographStatus = GetDeviceStatus(MyHygrothermograph);
            MyHygrothermographExist = MyHygrothermograph != null;
            // Called even for a null device so the network fields are reset. A previous network
            // device's text therefore does not linger after removal.
            InitializeNetworkDeviceInfo(MyHygrothermograph);

            //大气压
            MyBarometricPressureGauge = MyEnvironmentMonitorService.Instance.MyBarometricPressureGauge;
            // The barometer gets the same connection and status text, but no network details are
            // derived from it.
            MyBarometricPressureGaugeCommInstance = GetDeviceCommInstance(MyBarometricPressureGauge);
            MyBarometricPressureGaugeStatus = GetDeviceStatus(MyBarometricPressureGauge);
            MyBarometricPressureGaugeExist = MyBarometricPressureGauge != null;
        }

        /// <summary>
        /// 编辑我的温湿度计
        /// </summary>
        private void EditMyHygrothermograph()
        {
            // Opens the management dialog for the TAndH type with this view's window as parent.
            // The view reloads only when that dialog returns true; otherwise the shown values stay
            // unchanged.
            if (EnvironmentDeviceManagementViewModel.Show(MyViewWindow, EnvironmentDeviceType.TAndH))
            {
                LoadMyEnvironmenDevices();
            }
        }
        /// <summary>
        /// 移除我的温湿度计
        /// </summary>
        private void RemoveMyHygrothermograph()
        {
            // Any answer other than Yes leaves the device in place and shows nothing further.
            if (ACalMessageBox.ShowQuestion(Title, LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_REMOVE_TEMPERATURE_HUMIDITY_GAUGE")) == System.Windows.MessageBoxResult.Yes)
            {
                // The service's boolean result chooses the message, and a reload happens only on
                // success, so a failed removal leaves the display as it was.
                if (MyEnvironmentMonitorService.Instance.RemoveMyEnvironmentDevice(EnvironmentDeviceType.TAndH))
                {
                    ACalMessageBox.ShowInfo(Title, LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_REMOVE_SUCCESSFULLY"));
                    LoadMyEnvironmenDevices();
                }
                else
                {
                    ACalMessageBox.ShowInfo(Title, LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_REMOVE_FAILED"));
                }
            }
        }
        /// <summary>
        /// 编辑我的气压计
        /// </summary>
        private void EditMyBarometricPressureGauge()
        {
            // Same flow as the temperature-humidity edit, but for the BP device type.
            if (EnvironmentDeviceManagementViewModel.Show(MyViewWindow, EnvironmentDeviceType.BP))
            {
                LoadMyEnvironmenDevices();
            }
        }
        /// <summary>
        /// 移除我的气压计
        /// </summary>
        private void RemoveMyBarometricPressureGauge()
        {
            // The question text is specific to the barometer; the follow-up success and failure
            // messages are shared with the other device.
            if (ACalMessageBox.ShowQuestion(Title, LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_REMOVE_BAROMETRICPRESSURE_GAUGE")) == System.Windows.MessageBoxResult.Yes)
            {
                if (MyEnvironmentMonitorService.Instance.RemoveMyEnvironmentDevice(EnvironmentDeviceType.BP))
                {
                    ACalMessageBox.ShowInfo(Title, LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_REMOVE_SUCCESSFULLY"));
                    LoadMyEnvironmenDevices();
                }
                else
                {
                    ACalMessageBox.ShowInfo(Title, LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_REMOVE_FAILED"));
                }
            }
        }
        /// <summary>
        /// 重启环境量设置
        /// </summary>
        private void ReStartEnvironmentDevices()
        {
            // Only delegates to the service. No reload follows, so the displayed values stay as
            // they were before the restart.
            MyEnvironmentMonitorService.Instance.ReStart();            
        }

        #region 查看我的环境检测设备

        /// <summary>
        /// Returns true only when ShowDialog yields a value that is true; a null or false result
        /// gives false. The string key selects the registered view.
        /// </summary>
        public static bool Show(System.Windows.Window parentWnd)
        {
            var viewModel = new MyEnvironmentDevicesViewModel();
            var uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
            var result = uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_MyEnvironmentDevicesView", viewModel, parentWnd);
            return result.HasValue && result.Value;
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// 获取获取检测设备通信实例信息
        /// </summary>
        /// <param name="environmentDeviceInfo"></param>
        /// <returns></returns>
        string GetDeviceCommInstance(EnvironmentDeviceInfo environmentDeviceInfo)
        {
            // A null device yields an empty string, so the bound text is never null.
            if (environmentDeviceInfo != null)
            {
                // Network devices are recognised by the runtime type of CommInstance, not by a
                // flag on the info object.
                if (environmentDeviceInfo.CommInstance is Cal2.Device.Interfaces.Environment.INetworkEnvironmentDevice)
                {
                    // A null PlatformUrl becomes an empty string.
                    return (environmentDeviceInfo.PlatformUrl ?? "");
                }
                // Expects CurrentCommunicationConfig and its CommunicationMode to be set. For a
                // mode named "A" with binding info "B", the result is "A B".
                return environmentDeviceInfo.CurrentCommunicationConfig.CommunicationMode.Name + " " + environmentDeviceInfo.CurrentCommunicationConfig.BindingConfigInfo;
            }
            return string.Empty;
        }
        /// <summary>
        /// 获取设备状态
        /// </summary>
        /// <param name="environmentDeviceInfo"></param>
        /// <returns></returns>
        string GetDeviceStatus(EnvironmentDeviceInfo environmentDeviceInfo)
        {
            // Both conditions must hold; a present but disabled device and a missing device give
            // the same disabled text.
            if (environmentDeviceInfo != null && environmentDeviceInfo.IsEnable)
            {
                return LanguageHelper.Instance.GetString("LANG_COMMON_ENABLE");
            }
            return LanguageHelper.Instance.GetString("LANG_COMMON_DISABLE");
        }
        /// <summary>
        /// 初始化网络设备信息
        /// </summary>
        /// <param name="environmentDeviceInfo"></param>
        void InitializeNetworkDeviceInfo(EnvironmentDeviceInfo environmentDeviceInfo)
        {
            // The null-conditional makes a null device yield null, which falls through to the
            // reset branch below.
            Cal2.Device.Interfaces.Environment.INetworkEnvironmentDevice networkEnvironmentDevice = environmentDeviceInfo?.CommInstance as Cal2.Device.Interfaces.Environment.INetworkEnvironmentDevice;
            if (networkEnvironmentDevice != null)
            {
                IsNetworkEnvironmentDevice = true;
                // The measurement point takes priority; the device number is used only when
                // UsingPoint is null or empty.
                if (!string.IsNullOrEmpty(networkEnvironmentDevice.UsingPoint))
                {
                    //使用测量点
                    NetworkDeviceInfo = LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_NETWORK_PLATFORM_MEASUREMENT_POINT_NUMBER") + " " + networkEnvironmentDevice.UsingPoint;
                }
                else
                {
                    // UsingDevice is appended as is, even when it is empty.
                    NetworkDeviceInfo = LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_NETWORK_PLATFORM_DEVICE_NUMBER") + " " + networkEnvironmentDevice.UsingDevice;
                }
            }
            else
            {
                IsNetworkEnvironmentDevice = false;
                NetworkDeviceInfo = string.Empty;
            }
        }
        #endregion
    }
}
