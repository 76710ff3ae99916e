/*
 * Acts as the view model of the application's main window. It turns menu actions into commands,
 * shows dialogs, and decides which feature areas are visible from the user's authorities. FormLoad
 * works out and connects the configured barcode scanner and label printer on a background thread,
 * then loads the barcode content settings. The scanner and printer are held in the shared
 * ScannerProvider.ScannerInstance and MakerProvider.MakerInstance objects, which the menu handlers
 * and message handlers read later. For the XCalXTool software version, a heartbeat thread reports
 * client status through dongleServiceClient every minute. Each restart path sets isReboot before
 * restarting so that OnClosing can skip its confirmation and run the shutdown sequence.
 */
using System;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading;
using System.Windows;
using System.Diagnostics;
using System.ComponentModel.Composition;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.IO;
using System.Windows.Input;

using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

using Cal2.Core;
using Cal2.Core.Services;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Modules.Users.ViewModels;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;

using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Scanner;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.ServiceRef;
using Cal2.ServiceRef.DongleServiceReference;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.CommonLabelPrinter;
using Cal2.Device.Xenon1900;
using Cal2.Device.MS1690;
using Cal2.Device.USBKeyboard;
using Cal2.Device.SerialPortScanner;
using Cal2.Device.WebCamScanner;
using Cal2.Device.XenonHID;
using Cal2.Device.BrotherLabelPrint;
using Cal2.Device.IntermecPF8t;
using Cal2.Device.IntermecPC43t;
using Cal2.Device.GodexEZ1100Plus;
using Cal2.Dongles.Client.Interfaces;
using WelteNixwareVersion = Cal2.Dongles.Client.Interfaces.WelteNixwareVersion;

using Cal2.UserPlugs.UserPlugsBase;

using Cal2.Util;
using BarcodeMaker = Cal2.MetrologyBase.BarcodeMaker;
using UpgradeACalNetworkViewModel = Cal2.Wpf.Business.Base.ViewModels.UpgradeACalNetworkViewModel;
using ACalDataMigrationViewModel = Cal2.Wpf.Business.Base.ViewModels.ACalDataMigrationViewModel;
namespace Cal2.Wpf.App.ViewModel
{
    /// <summary>
    /// 主窗体的ViewModel
    /// </summary>
    [ExportViewModel("Cal2MainWindowViewModel")]
    public class MainWindowViewModel : ModuleViewModel
    {
        private string _SoftwareTitle;

        /// <summary>
        /// Filled by MEF field import after the constructor has run, so the constructor cannot use
        /// it. Handlers use it later to show views and dialogs.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;

        /// <summary>
        /// Only FormLoad creates this, and only when the software version is XCalXTool; otherwise
        /// it stays null. Every LogoutClient call on it sits inside a try whose catch discards the
        /// error.
        /// </summary>
        private DongleServiceHelper dongleServiceClient;

        /// <summary>
        /// Background thread running UpdateClientStatus. It is started in FormLoad and aborted in
        /// DisposeResources, both under the XCalXTool check.
        /// </summary>
        private Thread dongleThread;

        private QuickModuleNavigator _QuickModuleNavigator;

        /// <summary>
        /// This class only ever sets it to true, right before each ACalApplicationHelper.Restart
        /// call. OnClosing reads it.
        /// </summary>
        private bool isReboot;

        /// <summary>
        /// Countdown length passed to ShowInfoWithCountDown in JudgeHasTaskRunning. No code in this
        /// class assigns it, so it keeps the field's default value.
        /// </summary>
        private int _CountDownSecond;

        /// <summary>
        /// Runs FormLoad. Nothing guards against a second invocation, and each one would start a
        /// new configuration worker and, under XCalXTool, a new heartbeat thread.
        /// </summary>
        public IDelegateCommand FormLoadCommand
        {
            get;
            private set;
        }

        public IDelegateCommand ExitCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Generic over CancelEventArgs so the view can pass the window's closing arguments.
        /// OnClosing sets Cancel on them to keep the window open.
        /// </summary>
        public IDelegateCommand ClosingCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Runs Reboot, which asks the user for confirmation before restarting as a different user.
        /// </summary>
        public IDelegateCommand RebootCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Runs OpenSessionListWindow. That method fetches the session data on a worker thread and
        /// only shows the list once the service calls return.
        /// </summary>
        public IDelegateCommand OpenSessionListWindowCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Runs QRCodeSetting. That method closes a connected scanner before opening the settings
        /// view and does not reconnect it afterwards.
        /// </summary>
        public IDelegateCommand QRCodeSettingCommand
        {
            get;
            private set;
        }

        public IDelegateCommand HelpCommand
        {
            get;
            private set;
        }

        public IDelegateCommand AboutCommand
        {
            get;
            private set;
        }

        public IDelegateCommand OpenBeginnerGuideCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Backing field for IsShowScanner, declared here, away from the property it serves.
        /// </summary>
        bool _IsShowScanner = false;
        /// <summary>
        /// Runs OpenScannerMenu. For the webcam scanner type it opens a preview window; for every
        /// other type it only opens the popup menu.
        /// </summary>
        public IDelegateCommand OpenScannerMenuCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Runs ConnectScanner. That method registers the device only when the auto search succeeds
        /// and the configured type still matches the active one.
        /// </summary>
        public IDelegateCommand ConnectScannerCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Runs CloseScanner. That method unregisters the device, closes it, and clears both
        /// scanner flags.
        /// </summary>
        public IDelegateCommand CloseScannerCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Runs OpenMakerMenu, which only sets IsMakerMenuOpen.
        /// </summary>
        public IDelegateCommand OpenMakerMenuCommand
        {
            get;
            private set;
        }

        public IDelegateCommand ConnectMakerCommand
        {
            get;
            private set;
        }

        public IDelegateCommand CloseMakerCommand
        {
            get;
            private set;
        }

        public IDelegateCommand SetLanguageCommand
        {
            get;
            private set;
        }

        public IDelegateCommand SysLogCommand
        {
            get;
            private set;
        }

        public IDelegateCommand FeedbackCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Runs RegisterSoft. The application restarts if the activation window reports a license
        /// change or a needed reboot.
        /// </summary>
        public IDelegateCommand RegisterSoftCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Runs UpgradeNetworkVersion. A confirmed upgrade dialog always ends in a restart, whether
        /// or not data migration is run.
        /// </summary>
        public IDelegateCommand UpgradeNetworkVersionCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Runs UpgradeProfessionalVersion, which uses the same activation flow as RegisterSoft
        /// with different arguments.
        /// </summary>
        public IDelegateCommand UpgradeProfessionalCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Runs DBStandaloneManage. After a successful database link it restarts through
        /// RebootAtOnce.
        /// </summary>
        public IDelegateCommand DBStandaloneManagerCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Runs CheckUpdate, which shows the update view and ignores the dialog result.
        /// </summary>
        public IDelegateCommand CheckUpdateCommand
        {
            get;
            private set;
        }

        public IDelegateCommand NewVersionCommand
        {
            get;
            private set;
        }

        public IDelegateCommand NavigateToUserManagementCommand
        {
            get;
            private set;
        }

        public IDelegateCommand NavigateToCalibrationLaboratoryCommand
        {
            get;
            private set;
        }

        public IDelegateCommand ShowPresureTestSolutionLibraryDialogCommand
        {
            get;
            private set;
        }

        public IDelegateCommand ShowTemperatureTestSolutionLibraryDialogCommand
        {
            get;
            private set;
        }

        public IDelegateCommand ShowProcessTestSolutionLibraryDialogCommand
        {
            get;
            private set;
        }

        public IDelegateCommand NavigateToReferencesCommand
        {
            get;
            private set;
        }

        public IDelegateCommand ShowNewReferenceDialogCommand
        {
            get;
            private set;
        }

        public IDelegateCommand NavigateToUserTemplateCenterCommand
        {
            get;
            private set;
        }

        public IDelegateCommand OpenCustomTemplateHelpFileCommand
        {
            get;
            private set;
        }

        public IDelegateCommand NavigateToSerialNumberCommand
        {
            get;
            private set;
        }

        public IDelegateCommand NavigateToCalibrationSettingsCommand
        {
            get;
            private set;
        }

        public IDelegateCommand ShowMySettingsDialogCommand
        {
            get;
            private set;
        }

        public IDelegateCommand NavigateToBarcodeCommand
        {
            get;
            private set;
        }

        public IDelegateCommand MeasurementStandardManagementCommand
        {
            get;
            private set;
        }

        public IDelegateCommand NavigateToHomePageCommand
        {
            get;
            private set;
        }

        public IDelegateCommand NavigateToUUTManagementCommand
        {
            get;
            private set;
        }

        public IDelegateCommand NavigateToTestCenterCommand
        {
            get;
            private set;
        }

        public IDelegateCommand NavigateToDataCenterCommand
        {
            get;
            private set;
        }

        public IDelegateCommand NavigateToMyTemperatureCalTaskListCommand
        {
            get;
            private set;
        }

        public IDelegateCommand NavigateToMyTempfieldCalTaskListCommand
        {
            get;
            private set;
        }

        public IDelegateCommand ShowNewTemperatureTaskDialogCommand
        {
            get;
            private set;
        }

        public IDelegateCommand ShowNewTempfieldTaskDialogCommand
        {
            get;
            private set;
        }

        public IDelegateCommand NavigateToCalibratorCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 软件标题
        /// </summary>
        public string SoftwareTitle
        {
            get { return _SoftwareTitle; }
            set { SetPropertyValue(ref _SoftwareTitle, value, () => SoftwareTitle); }
        }

        /// <summary>
        /// Returns 195 or 170. The same flag drives IsShowLanguageSettings, so the menu is 25 units
        /// taller exactly when the language entry is shown. The value is computed on each read and
        /// never raises a change notification.
        /// </summary>
        public int MenuHeight
        {
            get
            {
                return LanguageHelper.Instance.EnableSetLanguage ? 195 : 170;
            }
        }

        /// <summary>
        /// Read-only and not notified, so a change to EnableSetLanguage after binding is not pushed
        /// to the view.
        /// </summary>
        public bool IsShowLanguageSettings
        {
            get
            {
                return LanguageHelper.Instance.EnableSetLanguage;
            }
        }

        /// <summary>
        /// 是否显示新版本应用
        /// </summary>
        public bool IsShowNewVersion
        {
            get
            {
                return GlobalParam.Instance.IsShowNewVersion;
            }
        }

        /// <summary>
        /// Caches the version parsed from GlobalParam.Instance.ACalVersion on first read of
        /// Version. The System.Version constructor throws on a null or malformed string, so a bad
        /// setting surfaces as an exception from the getter.
        /// </summary>
        System.Version verClient;
        /// <summary>
        /// 显示当前应用版本
        /// </summary>
        public string Version
        {
            get
            {
                // The string is parsed once. Later changes to ACalVersion are not picked up while
                // this instance lives.
                if (verClient == null)
                {
                    string version = GlobalParam.Instance.ACalVersion;

                    verClient = new System.Version(version);
                }
                if (verClient != null)
                    return string.Format("{0}.{1}.{2}", verClient.Major, verClient.Minor, verClient.Build);
                else
                    return "1.0.0";
            }
        }

        /// <summary>
        /// 软件有没有通过Generator注册
        /// </summary>
        public bool IsCreateLicense
        {
            get
            {
                // Compares the license number with a fixed literal. Any exception while reading
                // the license, such as a null SoftLicense or LicenseNumber, makes the property
                // return false.
                try
                {
                    return (ACalProductInfo.SoftLicense.LicenseNumber.Equals("000000"));
                }
                catch { return false; }
            }
        }

        public string LicenseNumber
        {
            get
            {
                // Returns an empty string instead of throwing when the license is unavailable.
                // LogApplicationInfo and the heartbeat in UpdateClientStatus both read it.
                try
                {
                    return ACalProductInfo.SoftLicense.LicenseNumber;
                }
                catch
                {
                    return "";
                }
            }
        }

        public string LicenseCustomer
        {
            get
            {
                try
                {
                    // The null check only covers LicensedTo. The bytes themselves come from
                    // GetLicenseTo, and any exception there is turned into an empty string by the
                    // catch.
                    if (ACalProductInfo.SoftLicense.LicensedTo == null)
                    {
                        return "";
                    }
                    // Decodes the bytes as UTF-8 and strips every NUL character. A zero-padded
                    // buffer therefore gives just its text: the bytes for "Lab" followed by three
                    // zero bytes give "Lab".
                    var licensedTo = System.Text.Encoding.UTF8.GetString(ACalProductInfo.SoftLicense.GetLicenseTo()).Replace("\0", "");
                    // When BoolProperties2 is set, a hyphen and the localized offline-user text
                    // are appended, giving for example "Lab-" followed by that text.
                    if (ACalProductInfo.SoftLicense.BoolProperties2)
                    {
                        licensedTo = licensedTo + "-" + LanguageHelper.Instance.GetString("LANG_COMMON_OFFLINEUSER");
                    }
                    return licensedTo;
                }
                catch
                {
                    return "";
                }
            }
        }
        
        /// <summary>
        /// 是否有扫描设备连接
        /// </summary>
        bool _IsConnectScanner = false;

        /// <summary>
        /// FormLoad's worker thread sets this property as well as the UI thread. The setter reads
        /// ScannerProvider.ScannerInstance.ScannerType, so the scanner type must be assigned before
        /// this property is set to true.
        /// </summary>
        public bool IsShowScanner
        {
            get { return _IsShowScanner; }

            set
            {
                SetPropertyValue(ref _IsShowScanner, value, () => IsShowScanner);
                // The button text is refreshed only on true. Setting false leaves the previous
                // text in place.
                if (value)
                {
                    ConnectScannerButtonText = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_QRCODESETTING_QRCODESCANNER");
                    // The webcam type overrides the generic scanner caption just assigned above
                    // with the scan caption.
                    if (ScannerProvider.ScannerInstance.ScannerType == ScannerType.WebCamScanner)
                    {
                        ConnectScannerButtonText = LanguageHelper.Instance.GetString("LANG_BUTTON_SCAN");
                    }
                }
            }
        }

        string _ConnectScannerButtonText;

        public string ConnectScannerButtonText
        {
            get { return _ConnectScannerButtonText; }

            set
            {
                SetPropertyValue(ref _ConnectScannerButtonText, value, () => ConnectScannerButtonText);
            }
        }

        /// <summary>
        /// True after a successful ConnectScanner, after opening the webcam preview, or when a
        /// scanner settings message says so. CloseScanner sets it back to false.
        /// </summary>
        public bool IsConnectScanner
        {
            get { return _IsConnectScanner; }

            set
            {
                SetPropertyValue(ref _IsConnectScanner, value, () => IsConnectScanner);
            }
        }
        /// <summary>
        /// Settable flag, separate from the read-only IsShowNewVersion property above, which reads
        /// GlobalParam.
        /// </summary>
        bool _IsShowNewVerion = false;
        public bool IsShowNewVerion
        {
            get { return _IsShowNewVerion; }

            set { SetPropertyValue(ref _IsShowNewVerion, value, () => IsShowNewVerion); }
        }

        /// <summary>
        /// 是否打开扫描器菜单
        /// </summary>
        public bool IsScannerMenuOpen
        {
            // Its backing field _IsScannerMenuOpen is declared further down, next to
            // OpenScannerMenu.
            get { return _IsScannerMenuOpen; }

            set { SetPropertyValue(ref _IsScannerMenuOpen, value, () => IsScannerMenuOpen); }
        }

        /// <summary>
        /// 是否有打印机设备连接
        /// </summary>
        bool _IsShowMaker = false;
        /// <summary>
        /// Set by FormLoad's worker once a maker type matches, and by the maker settings message
        /// handler.
        /// </summary>
        public bool IsShowMaker
        {
            get { return _IsShowMaker; }

            set
            {
                SetPropertyValue(ref _IsShowMaker, value, () => IsShowMaker);
            }
        }

        bool _IsConnectMaker = false;
        /// <summary>
        /// Set true only when AutoSearchMaker succeeds in ConnectMaker, or through the maker
        /// settings message.
        /// </summary>
        public bool IsConnectMaker
        {
            get { return _IsConnectMaker; }

            set
            {
                SetPropertyValue(ref _IsConnectMaker, value, () => IsConnectMaker);
            }
        }

        bool _IsMakerMenuOpen = false;
        /// <summary>
        /// 是否打开标签打印机菜单
        /// </summary>
        public bool IsMakerMenuOpen
        {
            get { return _IsMakerMenuOpen; }

            set { SetPropertyValue(ref _IsMakerMenuOpen, value, () => IsMakerMenuOpen); }
        }
        /// <summary>
        /// 用户是否连接网络
        /// </summary>
        public bool IsConnectNetwork
        {
            get
            {
                // Calls the Windows API on every read, with no caching. The connection-description
                // flags written to the out parameter are discarded and only the boolean result is
                // returned.
                int Description;
                //To check WAN status
                return InternetGetConnectedState(out Description, 0);
            }
        }

        /// <summary>
        /// P/Invoke declaration of the Windows API function. It is public and static, so code
        /// outside this class can also call it.
        /// </summary>
        [DllImport("wininet.dll")]//判断网络状况
        public extern static bool InternetGetConnectedState(out int conState, int reader);

        string _VersionText;

        /// <summary>
        /// 主界面版本信息显示文本
        /// </summary>
        public string VersionText
        {
            get { return _VersionText; }

            set
            {
                SetPropertyValue(ref _VersionText, value, () => VersionText);
            }
        }

        /// <summary>
        /// Stays false unless FormLoad finds a Lite software version, so other versions never show
        /// the register button.
        /// </summary>
        bool _IsShowRegisiterSoftwareButton = false;
        /// <summary>
        /// 是否显示注册软件按钮
        /// </summary>  
        public bool IsShowRegisiterSoftwareButton
        {
            get { return _IsShowRegisiterSoftwareButton; }

            set
            {
                SetPropertyValue(ref _IsShowRegisiterSoftwareButton, value, () => IsShowRegisiterSoftwareButton);
            }
        }

        /// <summary>
        /// FormLoad sets this on every load, true only for XCalXToolLite.
        /// </summary>
        bool _IsShowUpgradeProfessionalButton;
        /// <summary>
        /// 是否显示升级专业版按钮
        /// </summary>  
        public bool IsShowUpgradeProfessionalButton
        {
            get { return _IsShowUpgradeProfessionalButton; }

            set
            {
                SetPropertyValue(ref _IsShowUpgradeProfessionalButton, value, () => IsShowUpgradeProfessionalButton);
            }
        }

        bool _IsNetworkVersion = false;
        public bool IsNetworkVersion
        {
            get { return _IsNetworkVersion; }

            set
            {
                SetPropertyValue(ref _IsNetworkVersion, value, () => IsNetworkVersion);
            }
        }

        bool _IsConSTVersion ;
        public bool IsConSTVersion
        {
            get { return _IsConSTVersion; }

            set
            {
                SetPropertyValue(ref _IsConSTVersion, value, () => IsConSTVersion);
            }
        }

        /// <summary>
        /// Toggled by OpenBeginnerGuide rather than set directly, so each guide command or message
        /// flips the flyout.
        /// </summary>
        bool _OpenBeginnerGuideFlyout;
        /// <summary>
        /// 使用指南版面是否打开
        /// </summary>
        public bool OpenBeginnerGuideFlyout
        {
            get { return _OpenBeginnerGuideFlyout; }
            set
            {
                SetPropertyValue(ref _OpenBeginnerGuideFlyout, value, () => OpenBeginnerGuideFlyout);
            }
        }


        string _DatabaseManagerMenuText;
        /// <summary>
        /// 数据库管理菜单文本
        /// </summary>
        public string DatabaseManagerMenuText
        {
            get { return _DatabaseManagerMenuText; }
            set
            {
                SetPropertyValue(ref _DatabaseManagerMenuText, value, () => DatabaseManagerMenuText);
            }
        }


        public bool IsXCal
        {
            get
            {
                // This reads the installer profile's edition, not
                // ACalProductInfo.SoftwareVersion used elsewhere.
                return ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.XCal;
            }
        }

        /// <summary>
        /// 打开系统日志目录
        /// </summary>
        private void OpenSysLogDir()
        {
            // The system summary is logged first. Then the client Logs folder is copied into a
            // fresh Logs folder under the user's Documents folder, and that copy is opened in the
            // shell.
            LogApplicationInfo();

            // Creating the source folder when it is missing gives CopyDir an existing directory to
            // copy from, even on a fresh install with no logs yet.
            var clientLogsDir = Cal2FileSystem.Instance.ClientDataBasePath + "\\Logs";
            if (!Directory.Exists(clientLogsDir))
                Directory.CreateDirectory(clientLogsDir);
            var targetDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\DalreRexClient\\Logs";
            // Deleting and recreating the target makes it hold only this copy, with no files left
            // from an earlier export.
            if (Directory.Exists(targetDir))
                FileHelper.DeleteDir(targetDir);
            if (!Directory.Exists(targetDir))
                Directory.CreateDirectory(targetDir);

            // Copies the client log folder into the freshly created target folder.
            FileHelper.CopyDir(clientLogsDir, targetDir);

            // Passing a folder path to Process.Start opens that folder through the shell.
            Process.Start(targetDir);
        }

        /// <summary>
        /// 反馈
        /// </summary>
        private void Feedback()
        {
            // Shows the online feedback view by its view key. The returned dialog result is not
            // used.
            var vm = new OnlineFeedbackViewModel();
            var result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_App_OnlineFeedbackView", vm);
        }

        /// <summary>
        /// 打印软件信息.
        /// </summary>
        private void LogApplicationInfo()
        {
            // Builds three lines: the OS with its bitness, for example "<os name> (x64)"; a
            // pipe-separated line of company, license number, customer, database version,
            // VersionText and Version; and the checked UUT types.
            var os64Bit = SystemInfo.Is64BitOperatingSystem() ? "x64" : "x86";
            string os = string.Format("{0} ({1})", SystemInfo.OperatingSystem, os64Bit);

            // Reading LicenseNumber and LicenseCustomer here goes through their try/catch getters,
            // so a missing license gives empty fields instead of an exception.
            string company = string.Format("{0} | {1} | {2} | DB Version: {3} | {4} | {5}", ACalProductInfo.Company,
                    LicenseNumber, LicenseCustomer,
                    ServerInfoDAO.DBVersion, VersionText, Version);

            // Walks each root node depth first and keeps UUTType nodes whose IsChecked is true or
            // null. Only nodes that are explicitly unchecked are dropped. A node named Gauge with
            // UUTTypeID 12 becomes "Gauge(12)".
            var lastCheckedUUTTypeList = FollowFunctionViewModel.UUTTypeNodeList
                .SelectMany(n => n.GetChildrenDepthFirst(true))
                .Where(n => n.DataContext is UUTType && n.IsChecked != false)
                .Select(n => string.Format("{0}({1})", n.Name, (n.DataContext as UUTType).UUTTypeID));

            // Joins the entries with " , ", so two types give "Gauge(12) , Meter(15)". No checked
            // types gives an empty third line.
            var lastCheckedUUTTypeListString = string.Join(" , ", lastCheckedUUTTypeList);

            var detail = os + Environment.NewLine + company + Environment.NewLine + lastCheckedUUTTypeListString;
            // The exception is never thrown. It only carries the text through Cal2Logger's
            // Exception method, so the summary is written to the log.
            var ex = new Exception(detail);
            Cal2Logger.Instance.Exception(ex);//log system info
        }

        /// <summary>
        /// Runs on the UI thread. It starts the heartbeat when needed, sets the upgrade button
        /// flags, starts environment monitoring, and then hands scanner, printer and barcode setup
        /// to a worker thread.
        /// </summary>
        private void FormLoad()
        {
            try
            {
            // Only this version gets a dongle service client and the heartbeat. Every later use of
            // dongleServiceClient depends on this branch having run.
            if (ACalProductInfo.SoftwareVersion == WelteNixwareVersion.XCalXTool)
            {
                dongleServiceClient = new DongleServiceHelper(Cal2Context.ServerConfiguration.ServerUri);

                // The heartbeat sleeps first, so its first status report goes out about one minute
                // after load.
                dongleThread = new Thread(UpdateClientStatus);
                dongleThread.Name = "dongleThread";
                // As a background thread it does not keep the process alive after the main window
                // shuts the application down.
                dongleThread.IsBackground = true;
                dongleThread.Start();
            }

            #region    //显示升级网络版功能按钮和传输

            string temp;
            //show regiser soft if needed
            if (ACalProductInfo.SoftwareVersion == WelteNixwareVersion.XCalLite || ACalProductInfo.SoftwareVersion == WelteNixwareVersion.XCalXToolLite)
            {
                // The register button is hidden only when the Installer/UpgradeNetworkVersion key
                // reads exactly "1". An empty value or any other value shows it.
                temp = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Installer", "UpgradeNetworkVersion");
                if (temp.Equals("1"))
                    IsShowRegisiterSoftwareButton = false;
                else
                    IsShowRegisiterSoftwareButton = true;

            }

            //show upgrade professional if needed
            if (ACalProductInfo.SoftwareVersion == WelteNixwareVersion.XCalXToolLite)
            {
                // Only XCalXToolLite shows the upgrade-to-professional button. Every other version
                // hides it on each load.
                IsShowUpgradeProfessionalButton = true;
            }
            else
            {
                IsShowUpgradeProfessionalButton = false;
            }

            #endregion

            //开启环境监控
            if (GlobalParam.Instance.EnableEnvironmentDevice)
            {
                // Started under the same EnableEnvironmentDevice flag that DisposeResources checks
                // before stopping the service, so the two calls stay paired.
                MyEnvironmentMonitorService.Instance.Start();
            }

            #region    //设置界面按钮
            // Everything in this lambda runs off the UI thread, including the property setters and
            // the device searches. An exception at any step skips all remaining steps and goes to
            // the catch at the end.
            Thread loadConfiguration = new Thread(
                () =>
                {
                    try
                    {
                    //更新本地脚本文件
                    Business.Helper.ScriptHelper.UpdateLocalAppDataScirptFiles();

                    #region    //设置扫描设备
                    // Reads the scanner type stored in the database for this client. The result is
                    // null when no row exists.
                    SystemSet scannerSet = null;
                    scannerSet = SystemSetDAO.GetScannerType(TestConfigurationGlobal.ClientID);

                    //ini文件中类型的读取优先级高于数据库的
                    string iniScannerType = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "ScannerSetting", "ScannerType");
                    // If the INI value parses to a known type, its raw string replaces the
                    // database value. For example, with type A in the database and a parsable type
                    // B in the INI, B is used; an empty or unparsable INI value (Unknown) leaves
                    // A.
                    ScannerType iniscannerType = ScannerType.Parse(iniScannerType);
                    if (iniscannerType != ScannerType.Unknown)
                    {
                        // When the database has no row, a SystemSet is built holding only Value.
                        // It is used in memory and not saved here.
                        if (scannerSet == null)
                        {
                            scannerSet = new SystemSet()
                            {
                                Value = iniScannerType,
                            };
                        }
                        else
                        {
                            scannerSet.Value = iniScannerType;
                        }
                    }

                    // Each branch compares the raw string with a type's TypeName. A match stores
                    // both a new device and its ScannerType in the shared
                    // ScannerProvider.ScannerInstance, which OpenScannerMenu, ConnectScanner and
                    // the IsShowScanner setter read later.
                    if (scannerSet != null)
                    {

                        // The explicitly disabled type hides the scanner button and leaves
                        // ScannerProvider untouched.
                        if (scannerSet.Value == ScannerType.UnEnable.TypeName)
                        {
                            IsShowScanner = false;
                        }
                        else if (scannerSet.Value == ScannerType.MS1690.TypeName)
                        {
                            // ScannerType is assigned before IsShowScanner = true in every branch,
                            // because the IsShowScanner setter reads it to choose the button
                            // caption.
                            ScannerProvider.ScannerInstance.Scanner = new MS1690();
                            ScannerProvider.ScannerInstance.ScannerType = ScannerType.MS1690;
                            IsShowScanner = true;
                        }
                        else if (scannerSet.Value == ScannerType.Xenon1900.TypeName)//Xenon扫描设备
                        {
                            ScannerProvider.ScannerInstance.Scanner = new Xenon1900();
                            ScannerProvider.ScannerInstance.ScannerType = ScannerType.Xenon1900;
                            IsShowScanner = true;
                        }
                        else if (scannerSet.Value == ScannerType.USB_Keyboard.TypeName)
                        {
                            ScannerProvider.ScannerInstance.Scanner = new USB_Keyboard();
                            ScannerProvider.ScannerInstance.ScannerType = ScannerType.USB_Keyboard;
                            IsShowScanner = true;
                        }
                        else if (scannerSet.Value == ScannerType.SerialPortScanner.TypeName)
                        {
                            ScannerProvider.ScannerInstance.Scanner = new SerialPortScanner();
                            ScannerProvider.ScannerInstance.ScannerType = ScannerType.SerialPortScanner;
                            IsShowScanner = true;
                        }
                        else if (scannerSet.Value == ScannerType.WebCamScanner.TypeName)
                        {
                            ScannerProvider.ScannerInstance.Scanner = new WebCamScanner();
                            ScannerProvider.ScannerInstance.ScannerType = ScannerType.WebCamScanner;
                            IsShowScanner = true;
                        }
                        else
                        {
                            //实际上无效设置，都当做HID类型处理
                            ScannerProvider.ScannerInstance.Scanner = new Xenon_HID();
                            ScannerProvider.ScannerInstance.ScannerType = ScannerType.Xenon_HID;
                            IsShowScanner = true;
                        }
                    }
                    else
                    {
                        IsShowScanner = false;
                    }

                    // IsShowScanner can only be true here if scannerSet was non-null, since every
                    // branch that sets it true lies inside the non-null check.
                    if (IsShowScanner)
                    {
                        if (scannerSet.Value == ScannerType.USB_Keyboard.TypeName)
                        {
                            // The USB keyboard type is connected later on the UI thread through
                            // the dispatcher. Every other type connects right here on the worker,
                            // which waits until AutoSearchScanner returns.
                            DispatcherBeginInvoke(new Action(ConnectScanner));
                        }
                        else
                        {
                            ConnectScanner();
                        }
                    }

                    #endregion

                    #region    //是否支持输出标签连接打印机
                    // Unlike the scanner, the maker type comes only from the database, with no INI
                    // override. A value that matches none of the branches leaves IsShowMaker and
                    // the shared maker unchanged.
                    SystemSet makerSet = null;
                    makerSet = SystemSetDAO.GetMakerType(TestConfigurationGlobal.ClientID);
                    // With no maker row at all, the label printer button is hidden and the label
                    // config file is not read.
                    if (makerSet != null)
                    {
                        if (makerSet.Value == BarcodeMaker.MakerType.UnEnable.TypeName)
                        {
                            IsShowMaker = false;
                        }
                        else if (makerSet.Value == BarcodeMaker.MakerType.Brother.TypeName)
                        {
                            MakerProvider.MakerInstance.Maker = new BrotherLabelPrint();
                            MakerProvider.MakerInstance.MakerType = BarcodeMaker.MakerType.Brother;
                            IsShowMaker = true;
                        }
                        else if (makerSet.Value == BarcodeMaker.MakerType.IntermecPF8t.TypeName)
                        {
                            MakerProvider.MakerInstance.Maker = new IntermecPF8t();
                            MakerProvider.MakerInstance.MakerType = BarcodeMaker.MakerType.IntermecPF8t;
                            IsShowMaker = true;
                        }
                        else if (makerSet.Value == BarcodeMaker.MakerType.IntermecPC43t.TypeName)
                        {
                            MakerProvider.MakerInstance.Maker = new IntermecPC43t();
                            MakerProvider.MakerInstance.MakerType = BarcodeMaker.MakerType.IntermecPC43t;
                            IsShowMaker = true;
                        }
                        else if (makerSet.Value == BarcodeMaker.MakerType.GodexEZ1100Plus.TypeName)
                        {
                            MakerProvider.MakerInstance.Maker = new GodexEZ1100Plus();
                            MakerProvider.MakerInstance.MakerType = BarcodeMaker.MakerType.GodexEZ1100Plus;
                            IsShowMaker = true;
                        }
                        else if (makerSet.Value == BarcodeMaker.MakerType.ACalLabelPlus.TypeName)
                        {
                            // This type produces PDF output. Its SaveToPdfFile event is wired to
                            // CertificateFileHelper.LabelDataSourceToPdfFile before the printer is
                            // published to MakerProvider.
                            PdfLabelPrinter printer = new PdfLabelPrinter();
                            printer.SaveToPdfFile += CertificateFileHelper.LabelDataSourceToPdfFile;
                            MakerProvider.MakerInstance.Maker = printer;
                            MakerProvider.MakerInstance.MakerType = BarcodeMaker.MakerType.ACalLabelPlus;
                            IsShowMaker = true;
                        }


                        //加载配置文件中的标签参数打印设置，主要解决标签打印的配置问题
                        if (File.Exists(Cal2FileSystem.Instance.BarCodeMarkerConfigFile))
                        {
                            // Reads five coordinates from the config file section named after the
                            // maker type string. This block runs even for the disabled type,
                            // because it sits inside the non-null check rather than any type
                            // branch.
                            try
                            {
                                string dataX = INIFile.ReadINIValue(Cal2FileSystem.Instance.BarCodeMarkerConfigFile, makerSet.Value, "DataX");
                                string dataY = INIFile.ReadINIValue(Cal2FileSystem.Instance.BarCodeMarkerConfigFile, makerSet.Value, "DataY");
                                string textX = INIFile.ReadINIValue(Cal2FileSystem.Instance.BarCodeMarkerConfigFile, makerSet.Value, "TextX");
                                string textY1 = INIFile.ReadINIValue(Cal2FileSystem.Instance.BarCodeMarkerConfigFile, makerSet.Value, "TextY1");
                                string textY2 = INIFile.ReadINIValue(Cal2FileSystem.Instance.BarCodeMarkerConfigFile, makerSet.Value, "TextY2");
                                // All five keys must be non-empty. A single missing key leaves
                                // Maker.Config as it was, and a non-numeric value throws
                                // FormatException, which the empty catch absorbs.
                                if (dataX != "" && dataY != "" && textX != "" && textY1 != "" && textY2 != "")
                                {
                                    // Fixed order: DataX, DataY, TextX, TextY1, TextY2. For
                                    // example, values 10, 20, 5, 30, 45 give Config = {10, 20, 5,
                                    // 30, 45}.
                                    int[] iConfig = new int[5];
                                    iConfig[0] = Int32.Parse(dataX);
                                    iConfig[1] = Int32.Parse(dataY);
                                    iConfig[2] = Int32.Parse(textX);
                                    iConfig[3] = Int32.Parse(textY1);
                                    iConfig[4] = Int32.Parse(textY2);
                                    MakerProvider.MakerInstance.Maker.Config = iConfig;
                                }

                            }
                            catch
                            {

                            }
                        }



                    }
                    else
                    {
                        IsShowMaker = false;
                    }

                    // ConnectMaker runs synchronously on the worker, so the barcode settings below
                    // load only after the printer search returns.
                    if (IsShowMaker)
                        ConnectMaker();
                    #endregion

                    // Runs after device setup. If it throws, the barcode settings below are
                    // skipped and the outer catch reports the error.
                    GlobalParamDAO.RenameDUTNumbers();

                    #region    //加载条码设置

                    // Each lookup below falls back to a fixed default when the database has no
                    // row: Guid and FactoryNo for the data matrix content and text, GUID and
                    // LabDeviceNo for the lab device QR content and text.
                    SystemSet barCodeSet = null;

                    //数据矩阵码内容类型
                    barCodeSet = SystemSetDAO.GetUUTDataType();
                    // A null row means the setting was never saved, so the Guid default is used
                    // instead of parsing.
                    if (barCodeSet != null)
                    {
                        MakerProvider.MakerInstance.SubDataType = ScannerDataSubType.Parse(barCodeSet.Value);
                    }
                    else
                    {
                        MakerProvider.MakerInstance.SubDataType = ScannerDataSubType.Guid;
                    }

                    //数据矩阵码内容标签文本类型
                    barCodeSet = SystemSetDAO.GetUUTDataTextType();
                    if (barCodeSet != null)
                    {
                        MakerProvider.MakerInstance.SubTextType = ScannerDataSubType.Parse(barCodeSet.Value);
                    }
                    else
                    {
                        MakerProvider.MakerInstance.SubTextType = ScannerDataSubType.FactoryNo;
                    }

                    //二维码内容类型
                    barCodeSet = SystemSetDAO.GetLabDeviceDataType();
                    if (barCodeSet != null)
                    {
                        MakerProvider.MakerInstance.LabDeviceDataType = LabDeviceQRType.Parse(barCodeSet.Value);
                    }
                    else
                    {
                        MakerProvider.MakerInstance.LabDeviceDataType = LabDeviceQRType.GUID;
                    }

                    //二维码标签文本类型
                    barCodeSet = SystemSetDAO.GetLabDevuceDataTextType();
                    if (barCodeSet != null)
                    {
                        MakerProvider.MakerInstance.LabDeviceTextType = LabDeviceQRType.Parse(barCodeSet.Value);
                    }
                    else
                    {
                        MakerProvider.MakerInstance.LabDeviceTextType = LabDeviceQRType.LabDeviceNo;
                    }

                    //二维码内容是否简化
                    MakerProvider.MakerInstance.IsSimpleQRContentLabDevice = GetBarCodeSetting_IsSimpleQRContent(new SystemSet() { Type = "BarCodeSetting", SubType = ScannerDataType.LaBDevice.TypeName, Tag = "IsSimpleQRContent" });
                    // Each call builds a SystemSet used only as a lookup key, with Type
                    // BarCodeSetting, SubType the data type's TypeName, and Tag the setting name.
                    // For certificates and calibration records, DataType selects the code content
                    // and DataTextType selects the label text.
                    MakerProvider.MakerInstance.IsSimpleQRContentCertificate = GetBarCodeSetting_IsSimpleQRContent(new SystemSet() { Type = "BarCodeSetting", SubType = ScannerDataType.Certificate.TypeName, Tag = "IsSimpleQRContent" });

                    //二维码内容
                    MakerProvider.MakerInstance.CertificateDataType = GetBarCodeSetting_Content(new SystemSet() { Type = "BarCodeSetting", SubType = ScannerDataType.Certificate.TypeName, Tag = "DataType" }, ScannerDataSubType.CertificateNo);

                    //二维码内容（数据矩阵码）
                    MakerProvider.MakerInstance.CertificateTextType = GetBarCodeSetting_Content(new SystemSet() { Type = "BarCodeSetting", SubType = ScannerDataType.Certificate.TypeName, Tag = "DataTextType" }, ScannerDataSubType.CertificateNo);


                    //二维码内容是否简化
                    MakerProvider.MakerInstance.IsSimpleQRContentCalibrationRecord = GetBarCodeSetting_IsSimpleQRContent(new SystemSet() { Type = "BarCodeSetting", SubType = ScannerDataType.CalibrationRecord.TypeName, Tag = "IsSimpleQRContent" });

                    //二维码内容
                    MakerProvider.MakerInstance.CalibrationRecordDataType = GetBarCodeSetting_Content(new SystemSet() { Type = "BarCodeSetting", SubType = ScannerDataType.CalibrationRecord.TypeName, Tag = "DataType" }, ScannerDataSubType.CalibrationRecordNo);

                    //二维码内容（数据矩阵码）
                    MakerProvider.MakerInstance.CalibrationRecordTextType = GetBarCodeSetting_Content(new SystemSet() { Type = "BarCodeSetting", SubType = ScannerDataType.CalibrationRecord.TypeName, Tag = "DataTextType" }, ScannerDataSubType.CalibrationRecordNo);

                    #endregion    //加载条码设置
                    }
                    catch (Exception ex)
                    {
                        // The error is handed to the UI thread with BeginInvoke, so the worker
                        // ends without waiting for the error handling to finish.
                        DispatcherBeginInvoke(new Action(() => ExceptionHelper.HandleException(ex, false, true)));
                    }
                }
                );

                // Marked as background so an unfinished device search does not keep the process
                // alive.
                loadConfiguration.IsBackground = true;
                //设置非UI线程区域化
                LanguageHelper.Instance.SetNonUIThreadCulture(loadConfiguration);
                // The culture is applied to the thread object before Start, so the worker begins
                // with it, including the localized scanner button text.
                loadConfiguration.Start();

                
            #endregion

            }
            catch (Exception ex)
            {
                // This catch covers only the code on the UI thread, up to loadConfiguration.Start.
                // Exceptions thrown inside the worker are caught by the worker's own catch.
                ExceptionHelper.HandleException(ex, false, true);
            }
        }

        /// <summary>
        /// 帮助信息
        /// </summary>
        private void Help()
        {
            // Prefers the localized user manual and falls back to the English one. If neither file
            // exists, an information box is shown instead of starting a process.
            string tmp = "";
            if (File.Exists(Cal2FileSystem.Instance.UserManualDocumentPath))
            {
                tmp = Cal2FileSystem.Instance.UserManualDocumentPath;
            }
            else if (File.Exists(Cal2FileSystem.Instance.EnglishUserManualDocumentPath))
            {
                tmp = Cal2FileSystem.Instance.EnglishUserManualDocumentPath;
            }
            if (tmp != string.Empty)
                Process.Start(tmp);
            else
                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_HOME_NOFOUNDHELPDOCUMENT");


        }

        /// <summary>
        /// 注册软件
        /// </summary>
        private void RegisterSoft()
        {
            // Errors are only logged, and no message is shown to the user.
            try
            {
                bool isNeedReboot = false;
                bool changeLicense = false;

                ACalStandaloneLicenseService licenseService = new ACalStandaloneLicenseService();

                // The window reports through the two ref flags whether the license changed or a
                // reboot is needed. Either flag triggers the restart below.
                licenseService.OpenActivationWindow(ref isNeedReboot, ref changeLicense, false);

                // The restart is not preceded by JudgeHasTaskRunning here, unlike Reboot and
                // RebootAtOnce.
                if (changeLicense || isNeedReboot)
                {
                    isReboot = true;
                    ACalApplicationHelper.Restart(false);
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }


        }

        /// <summary>
        /// 升级专业版
        /// </summary>
        private void UpgradeProfessionalVersion()
        {
            try
            {
                bool isNeedReboot = false;
                bool changeLicense = false;

                ACalStandaloneLicenseService licenseService = new ACalStandaloneLicenseService();

                licenseService.OpenActivationWindow(ref isNeedReboot, ref changeLicense, true, false);

                if (changeLicense || isNeedReboot)
                {
                    isReboot = true;
                    ACalApplicationHelper.Restart(false);
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }


        #region    //数据库维护

        void DBStandaloneManage()
        {
            // Stops early when DBManageHelper says this window may not configure the database.
            if (!DBManageHelper.CanConfigDB(this.MyViewWindow))
            {
                return;
            }
            DBManagerViewModel dbMangerVM = new DBManagerViewModel(true, false);
            // ShowDialog returns a nullable bool. Only an explicit true leads to RebootAtOnce, and
            // that call can still refuse while a temperature task is running.
            bool? isdblink = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_DBManagerView", dbMangerVM, this.MyViewWindow);

            if (isdblink.HasValue && isdblink.Value)
            {
                RebootAtOnce();
            }
        }

        #endregion

        /// <summary>
        /// 升级网络版
        /// </summary>
        private void UpgradeNetworkVersion()
        {
            // After a confirmed upgrade, the user may run data migration with the new server
            // configuration. The restart follows whether they answer Yes or No, and regardless of
            // the migration dialog's result.
            var upgradeNetwork = new UpgradeACalNetworkViewModel(true);
            var dialogResult = ModuleManager.Instance.ShowView(_uiVisualizer, upgradeNetwork.View, upgradeNetwork);

            if (dialogResult.HasValue&&dialogResult.Value)
            {
                // This question appears only after the upgrade dialog returns true.
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_QUESTION", "LANG_MODULE_TOOLBOX_ACALDBMIGRATION_PROMPT") == MessageBoxResult.Yes)
                {
                    var vm = new ACalDataMigrationViewModel(
                       upgradeNetwork.ServerConfig
                    );
                    dialogResult = ModuleManager.Instance.ShowView(_uiVisualizer, vm.View, vm);
                }

                // isReboot is set so OnClosing skips its quit confirmation during the restart.
                isReboot = true;
                ACalApplicationHelper.Restart(false);
            }
        }

        /// <summary>
        /// 显示关于页
        /// </summary>
        private void About()
        {
            // The title is set before the view is shown, so the dialog opens with the localized
            // caption.
            var vm = new AboutViewModel() { Title = LanguageHelper.Instance.GetString("LANG_MODULE_ABOUT") };

            var result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_App_AboutDialogVisual", vm);
        }

        /// <summary>
        /// 检查更新
        /// </summary>
        private void CheckUpdate()
        {
            // Shows the update check view. The result is not used.
            var vm = new CheckUpdateViewModel();

            var result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_App_CheckUpdateView", vm);
        }

        /// <summary>
        /// 显示新版本
        /// </summary>
        void NewVersion()
        {
            // Uses dongleServiceClient, which exists only after FormLoad ran under XCalXTool.
            // Outside that case the call cannot reach the service.
            var response = dongleServiceClient.GetSaaSConfig();
            // Parses the latest client version from the SaaS configuration. A malformed string
            // throws from the System.Version constructor before the dialog opens.
            System.Version version= new System.Version(response.Config.LatestClientVersion);
            // The INI value "1" means the check box starts ticked. An empty value or any other
            // value starts it cleared.
            string ignoreVersionCheck= INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Custom", "IgnoreVersionCheck");

            var sassUpdateViewModel = new SassUpdateViewModel()
            {
                URL = response.Config.ClientDownloadUrl,
                IsShowVersionCheck = true,
                IgnoreVersionCheck = !string.IsNullOrEmpty(ignoreVersionCheck) && ignoreVersionCheck.Equals("1"),
                Description = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_USER_NEWVERSION"),version)
            };
            var result = _uiVisualizer.ShowDialog(sassUpdateViewModel.View, sassUpdateViewModel);
            
            // The flag is written back as "1" or "0" after the dialog closes, whatever the dialog
            // result, so only the check box state is saved.
            if (sassUpdateViewModel.IgnoreVersionCheck)
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Custom", "IgnoreVersionCheck", "1");
            else
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Custom", "IgnoreVersionCheck", "0");
        }

        /// <summary>
        /// 设置区域
        /// </summary>
        private void SetLanguage()
        {
            try
            {
                // Changing the language is refused while a temperature calibration task runs.
                // JudgeHasTaskRunning has already shown the message by then.
                if (JudgeHasTaskRunning())
                {
                    return;
                }

                var vm = new LanguageSettingsViewModel() { Title = LanguageHelper.Instance.GetString("LANG_BUTTON_SETLANGUAGE") };
                
                var result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_App_LanguageSettingsView", vm);

                if (result.HasValue && result.Value)
                {
                    if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_QUESTION", "LANG_MESSAGE_SETLANGUAGE_REBOOT")
                        == MessageBoxResult.Yes)
                    {
                        try
                        {
                            // Logging out is tried only for XCalXTool. Any failure is discarded so
                            // the restart still happens.
                            if (ACalProductInfo.SoftwareVersion == WelteNixwareVersion.XCalXTool)
                                dongleServiceClient.LogoutClient();
                        }
                        catch
                        {
                        }
                        //调用RESTART方法,因为避免有部分界面未来的及更新语言标识,导致关闭再打开部分页面显示不正常
                        isReboot = true;
                        ACalApplicationHelper.Restart(false);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 显示树形视图示例
        /// </summary>
        private void ShowTreeView()
        {
            try
            {
                // Shows the tree view demo. Errors go to ExceptionHelper instead of escaping to
                // the command.
                var vm = new TreeViewDemoViewModel();
                var result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_App_TreeViewDemoView", vm);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 切换用户并重启
        /// </summary>
        public void Reboot()
        {
            // Order: refuse while a task runs, ask to change user, log out, reload the installer
            // profile, restart.
            if (JudgeHasTaskRunning())
            {
                return;
            }

            if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_QUESTION", "LANG_MESSAGE_DO_YOU_WANT_TO_CHANGE_USER") != MessageBoxResult.Yes)
            {
                return;
            }

            // Logout and profile reload share one try, so a logout failure also skips
            // ReLoadInstallerProfile, and the restart goes ahead anyway.
            try
            {
                if (ACalProductInfo.SoftwareVersion == WelteNixwareVersion.XCalXTool)
                    dongleServiceClient.LogoutClient();
                ACalInstallerProfile.Current.ReLoadInstallerProfile();
            }
            catch
            {
            }
            isReboot = true;
            ACalApplicationHelper.Restart(false);
        }

        /// <summary>
        /// 显示在线会话列表
        /// </summary>
        public void OpenSessionListWindow()
        {
            try
            {
                // Without a server configuration there is nothing to query, so an information box
                // is shown and no thread is started.
                if (Cal2Context.ServerConfiguration == null || Cal2Context.ServerConfiguration.IsEmpty())
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_USER_NOWORKCONFIG"));
                    return;
                }

                // Service calls run on a worker thread. Exceptions thrown inside it are caught and
                // logged by the worker's own try, not by the surrounding one.
                Thread loadSessions = new Thread(
                    () =>
                    {
                        try
                        {
                        // Creates its own DongleServiceHelper from the current server URI instead
                        // of using dongleServiceClient, so this works in any software version that
                        // has a server configuration.
                        var serviceHelper = new DongleServiceHelper(Cal2Context.ServerConfiguration.ServerUri);
                        var sessions = serviceHelper.GetAllSessions();
                        var licenseResponse = serviceHelper.GetLicenseInfo();
                        // Convert.FromBase64String throws on invalid or null input. The worker's
                        // outer catch then logs the error and no dialog appears.
                        byte[] factoryProfile = Convert.FromBase64String(licenseResponse.FactoryProfile);
                        LicenseInfo licenseInfo = default(LicenseInfo);
                        // Only the byte-to-struct conversion is guarded here. On failure the
                        // struct keeps its default fields, except FactoryLicensePoints, which is
                        // set to -1 before being passed to the session list.
                        try
                        {
                            licenseInfo = (LicenseInfo)StructureHelper.ByteToStruct(factoryProfile, typeof(LicenseInfo));
                        }
                        catch (Exception ex)
                        {
                            licenseInfo.FactoryLicensePoints = -1;
                            Cal2Logger.Instance.Exception(ex);
                        }

                        try
                        {
                            // The SaaS filter is optional: if this call or the filtering fails,
                            // the error is logged and the unfiltered list is shown.
                            var saasConfig = serviceHelper.GetSaaSConfig();
                            if (saasConfig.Config.Enable)
                            {
                                // When SaaS is enabled, only sessions whose trimmed license number
                                // equals the configured one are kept. For example, " A1 " matches
                                // "A1".
                                sessions = sessions.Where(t => t.LicenseNumber.Trim() == Cal2Context.ServerConfiguration.LicenseNumber.Trim()).ToArray();
                            }
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }

                        // The view model is built on the worker. The IUIVisualizer is resolved
                        // through ServiceLocator rather than the _uiVisualizer field.
                        var vm = new SessionListViewModel(sessions.ToList(), licenseInfo, Cal2Context.ServerConfiguration.ServerName);
                        var uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
                        // Dispatcher.Invoke is synchronous and the dialog is modal, so the worker
                        // thread waits here until the user closes the session list.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_SessionListView", vm, MyViewWindow);
                        }));
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }
                    });

                loadSessions.IsBackground = true;
                loadSessions.Start();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 立即重启
        /// </summary>
        public void RebootAtOnce()
        {
            // Same as Reboot but without the change-user question or the installer profile reload.
            // It still refuses while a temperature task runs.
            if (JudgeHasTaskRunning())
            {
                return;
            }

            try
            {
                if (ACalProductInfo.SoftwareVersion == WelteNixwareVersion.XCalXTool)
                    dongleServiceClient.LogoutClient();
            }
            catch
            {
            }
            isReboot = true;
            ACalApplicationHelper.Restart(false);
        }

        /// <summary>
        /// 二维码设置
        /// </summary>
        private void QRCodeSetting()
        {
            try
            {
                // A connected scanner is closed before the settings view opens and is not
                // reconnected after it closes.
                if (IsConnectScanner)
                {
                    CloseScanner();
                }

                var vm = new MySettingViewModel();
                var result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_App_MySettingView", vm);

                // Only a settings view that prepared a recovery asks for a restart. Answering
                // anything but Yes returns with no restart.
                if (vm.IsReadyToRecover)
                {
                    if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_QUESTION", "LANG_MESSAGE_RECOVERDB_REBOOT") != MessageBoxResult.Yes)
                    {
                        return;
                    }

                    try
                    {
                        // Called without the version check used elsewhere. Any failure is
                        // discarded and the restart goes ahead.
                        dongleServiceClient.LogoutClient();
                    }
                    catch
                    {
                    }
                    isReboot = true;
                    ACalApplicationHelper.Restart(false);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 扫描设备
        /// </summary>
        bool _IsScannerMenuOpen = false;
        private void OpenScannerMenu()
        {
            // The webcam type opens a preview window instead of the scanner popup menu.
            if (ScannerProvider.ScannerInstance.ScannerType == ScannerType.WebCamScanner)
            {
                // Runs on the UI thread because it creates and manipulates a window.
                DispatcherInvoke(() =>
                {
                    // The preview view model is kept in the shared ScannerProvider. Later calls
                    // reuse the same instance instead of creating a new one.
                    var webCamScanner = ScannerProvider.ScannerInstance.ScannerPreviewViewModel as WebCamScannerViewModel;
                    if (webCamScanner == null)
                    {
                        webCamScanner = new WebCamScannerViewModel();
                        ScannerProvider.ScannerInstance.ScannerPreviewViewModel = webCamScanner;
                    }

                    var window = webCamScanner.MyViewWindow;

                    // A window that is missing or not loaded, for example one that was closed
                    // before, is shown again. MyViewWindow is re-read because Show assigns the
                    // window.
                    if (window == null || !window.IsLoaded)
                    {
                        _uiVisualizer.Show("Cal2UI_Scan_WebCamScannerView", webCamScanner);
                        window = webCamScanner.MyViewWindow;
                    }

                    // Making the main window the owner keeps the preview tied to it, for example
                    // when the main window is minimized.
                    if (window.Owner != this.MyViewWindow)
                    {
                        window.Owner = this.MyViewWindow;
                    }

                    // A minimized preview is restored to normal before being activated, so the
                    // user sees it.
                    if (window.WindowState == WindowState.Minimized)
                    {
                        window.WindowState = window.WindowState = WindowState.Normal;
                    }

                    if (!window.IsActive)
                    {
                        window.Activate();
                    }
                });

                // The webcam type is marked connected as soon as the preview is shown, without
                // calling AutoSearchScanner.
                IsConnectScanner = true;
            }
            else
            {
                // For other scanner types, only the popup menu is opened. Connecting happens
                // through ConnectScannerCommand.
                IsScannerMenuOpen = true;
            }
        }

        private void ConnectScanner()
        {
            // Nothing changes when the search fails, so the flags and the menu keep their current
            // state.
            if (ScannerProvider.ScannerInstance.Scanner.AutoSearchScanner())
            {
                //增加自动恢复扫描设备类型
                SystemSet scannerSet = null;
                // Repeats FormLoad's rule: the database value, overridden by a parsable INI type.
                scannerSet = SystemSetDAO.GetScannerType(TestConfigurationGlobal.ClientID);

                string iniScannerType = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "ScannerSetting", "ScannerType");
                ScannerType iniscannerType = ScannerType.Parse(iniScannerType);


                // As in FormLoad, an INI value that parses to Unknown leaves the database value in
                // place.
                if (iniscannerType != ScannerType.Unknown)
                {
                    if (scannerSet == null)
                    {
                        scannerSet = new SystemSet()
                        {
                            Value = iniScannerType,
                        };
                    }
                    else
                    {
                        scannerSet.Value = iniScannerType;
                    }
                }

                // The device is registered only if the active ScannerType still equals the
                // configured one. If the INI was changed to another type after load, the search
                // result is not registered and the scanner counts as disconnected.
                if (ScannerProvider.ScannerInstance.ScannerType == ScannerType.Parse(scannerSet.Value))
                {
                    ScannerProvider.ScannerInstance.RegisterScanner(ScannerProvider.ScannerInstance.Scanner);
                    IsScannerMenuOpen = false;
                    IsConnectScanner = true;
                }
                else
                {
                    // The menu stays open here, unlike the success branch, which closes it.
                    IsConnectScanner = false;
                }

            }
        }

        private void CloseScanner()
        {
            // Unregistering comes before the device is closed. Both flags are cleared afterwards.
            ScannerProvider.ScannerInstance.UnRegisterScanner();

            ScannerProvider.ScannerInstance.CloseScanner();
            IsConnectScanner = false;
            IsScannerMenuOpen = false;
        }

        /// <summary>
        /// 消圣扫描枪类型设定消息
        /// </summary>
        /// <param name="scannerTypeMsg"></param>
        [MessageMediatorTarget("MODULE_SCANNERSETTINGS")]
        public void ScannerTypeSetting(ScannerTypeMessage scannerTypeMsg)
        {
            // Reads the type already held by ScannerProvider rather than a type carried in the
            // message. The message only supplies the connected state.
            if (ScannerProvider.ScannerInstance.ScannerType == ScannerType.UnEnable)
            {
                this.IsShowScanner = false;
                this.IsConnectScanner = false;
            }
            else
            {
                this.IsShowScanner = true;
                // Message is cast directly to bool, so a message carrying any other value throws
                // InvalidCastException.
                this.IsConnectScanner = (bool)scannerTypeMsg.Message;
            }
        }

        /// <summary>
        /// 标签打印机
        /// </summary>
        private void OpenMakerMenu()
        {
            // Only opens the popup. Connecting and closing are separate commands.
            IsMakerMenuOpen = true;
        }

        private void ConnectMaker()
        {
            // On failure nothing changes: the menu stays open and IsConnectMaker keeps its value.
            if (MakerProvider.MakerInstance.Maker.AutoSearchMaker())
            {
                IsConnectMaker = true;
                IsMakerMenuOpen = false;
            }
        }

        private void CloseMaker()
        {
            // Closes the shared maker device, then clears the connected and menu flags.
            MakerProvider.MakerInstance.Maker.Close();


            IsConnectMaker = false;
            IsMakerMenuOpen = false;
        }

        /// <summary>
        /// Overload of ScannerTypeSetting selected by parameter type. The mediator key routes maker
        /// settings messages here.
        /// </summary>
        [MessageMediatorTarget("MODULE_MAKERSETTINGS")]
        public void ScannerTypeSetting(MakerTypeMessage makerTypeMsg)
        {
            // An invalid maker type hides the printer and marks it disconnected. A valid type
            // shows it and takes the connected state from the message as a bool.
            if (!MakerProvider.MakerInstance.MakerType.IsValid())
            {
                this.IsShowMaker = false;
                this.IsConnectMaker = false;
            }
            else
            {
                this.IsShowMaker = true;
                this.IsConnectMaker = (bool)makerTypeMsg.Message;
            }
        }

        /// <summary>
        /// 关闭事件
        /// </summary>
        /// <param name="e">close事件的参数</param>
        private void OnClosing(CancelEventArgs e)
        {
            // A running temperature calibration task cancels the close, and no further shutdown
            // steps run.
            if (JudgeHasTaskRunning())
            {
                e.Cancel = true;
                return;
            }

            // isReboot is set just before every ACalApplicationHelper.Restart call in this
            // class. When it is true the quit confirmation below is skipped, so a restart is not
            // stopped by a Yes/No prompt. Any new restart path must set it before calling Restart.
            if (!isReboot)
            {
                if (ACalMessageBox.ShowResxQuestion("LANG_MAINWINDOW_QUIT_TITLE", "LANG_MAINWINDOW_QUIT_MESSAGE") != MessageBoxResult.Yes)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // Set before the dispose message goes out, so handlers running during it already see
            // that the application is closing.
            Program.IsClosingApplication = true;

            DisposeResourcesMessage disposeMsg = new DisposeResourcesMessage();
            // The dispose message reaches handlers such as DisposeResources below, which stops the
            // heartbeat thread and the environment monitor.
            DispatcherInvoke(() => { SendMessage(disposeMsg.Key, disposeMsg); });

            try
            {
                // Only XCalXTool logs out. Any failure is discarded so the remaining shutdown
                // steps still run.
                if (ACalProductInfo.SoftwareVersion == WelteNixwareVersion.XCalXTool)
                    dongleServiceClient.LogoutClient();
            }
            catch
            {

            }

            // External previewer processes are killed before the exit log is written and the
            // application shuts down.
            Cal2PreviewViewerHelper.KillAllPreviewer();
            //增加记录软件退出日志
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                //退出软件
                SystemLog exitLog = SystemLog.CreateLog(LanguageHelper.Instance.GetString("MODULE_CLASS_SYSTEM"),
                    LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_PURVIEW"),
                    LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_LOGOUT"), "");

                // The logout entry is written only when system logging is enabled.
                SystemLogDAO systemlogDAO2 = new SystemLogDAO();
                systemlogDAO2.AddLog(exitLog);
            }
            try
            {
                // Closing the scanner is wrapped so a device error cannot stop Shutdown below.
                CloseScanner();
            }
            catch(Exception)
            {               
            }
            // Shuts down the whole application, not just this window.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Shared guard for Reboot, RebootAtOnce, SetLanguage and OnClosing. A true result means
        /// the caller must stop, and the user has already seen the countdown message.
        /// </summary>
        public bool JudgeHasTaskRunning()
        {
            // Only temperature calibration tasks are checked.
            bool hasTaskRunning = TemperatureCalTaskManager.Instance.HasTaskRunning();
            if (hasTaskRunning)
            {
                ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TASK_RUNNING_STOP_FIRST"),
                    _CountDownSecond);
            }
            return hasTaskRunning;
        }

        private void UpdateClientStatus()
        {
            // Returns at once unless the version is XCalXTool, matching the check in FormLoad that
            // starts the thread.
            if (!(ACalProductInfo.SoftwareVersion == WelteNixwareVersion.XCalXTool))
                return;
            while (true)
            {
                // 1 × 60 × 1000 = 60000 ms, so one status report per minute. The sleep comes first
                // in each pass.
                Thread.Sleep(1 * 60 * 1000);
                try
                {
                    // Sends LicenseNumber, which is an empty string when the license cannot be
                    // read. Failures are swallowed and the loop continues.
                    var response = dongleServiceClient.UpdateClientStatus(LicenseNumber);
                    Cal2Logger.Instance.Debug("UpdateSessionResponse:" + response.Status.ToString());
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="msg"></param>
        [MessageMediatorTarget("MODULE_DISPOSE_RESOURCES")]
        public override void DisposeResources(DisposeResourcesMessage msg)
        {
            // The heartbeat is aborted only under XCalXTool, the only case in which FormLoad
            // created it. Any exception from the abort is discarded.
            try
            {
                if (ACalProductInfo.SoftwareVersion == WelteNixwareVersion.XCalXTool)
                {
                    dongleThread.Abort();
                }
            }
            catch
            {
            }

            // Stops the monitor under the same flag FormLoad used to start it.
            if (GlobalParam.Instance.EnableEnvironmentDevice)
            {
                MyEnvironmentMonitorService.Instance.Stop();
            }

            // The base class cleanup runs last, after this class's thread and monitor are stopped.
            base.DisposeResources(msg);
        }

        /// <summary>
        /// The passed SystemSet is only a lookup key. A missing row returns the caller's default,
        /// otherwise the stored string is parsed.
        /// </summary>
        private ScannerDataSubType GetBarCodeSetting_Content(SystemSet barCodeSet, ScannerDataSubType defaultDataSubType)
        {
            SystemSet setting = SystemSetDAO.GetBarCodeSetting(barCodeSet);
            if (setting == null)
            {
                return defaultDataSubType;
            }
            return ScannerDataSubType.Parse(setting.Value);
        }

        /// <summary>
        /// A missing row means false. A stored row is read through GetBoolValue.
        /// </summary>
        private bool GetBarCodeSetting_IsSimpleQRContent(SystemSet barCodeSet)
        {
            SystemSet setting = SystemSetDAO.GetBarCodeSetting(barCodeSet);
            if (setting == null)
            {
                return false;
            }
            return setting.GetBoolValue();
        }

        /// <summary>
        /// Mediator handler that forwards to the parameterless toggle, so a message and the command
        /// behave the same.
        /// </summary>
        [MessageMediatorTarget("OPEN_BEGINNER_GUIDE_MESSAGE")]
        private void OpenBeginnerGuide(OpenBeginnerGuideMessage msg)
        {
            OpenBeginnerGuide();
        }

        private void OpenBeginnerGuide()
        {
            // Toggles rather than opens, so a second message or command closes the flyout.
            OpenBeginnerGuideFlyout = !OpenBeginnerGuideFlyout;
        }

        /// <summary>
        /// The parameterless constructor is marked as the MEF importing constructor. It only binds
        /// commands to handlers, because imported fields such as _uiVisualizer are not yet set.
        /// </summary>
        [System.ComponentModel.Composition.ImportingConstructor]
        public MainWindowViewModel( )
        {
            FormLoadCommand = new DelegateCommand(FormLoad);
            // The handler receives the CancelEventArgs supplied by the view when the command runs.
            ClosingCommand = new DelegateCommand<CancelEventArgs>(OnClosing);
            RebootCommand = new DelegateCommand(Reboot);
            OpenSessionListWindowCommand = new DelegateCommand(OpenSessionListWindow);
            QRCodeSettingCommand = new DelegateCommand(QRCodeSetting);
            HelpCommand = new DelegateCommand(Help);
            AboutCommand = new DelegateCommand(About);
            OpenBeginnerGuideCommand = new DelegateCommand(OpenBeginnerGuide);
            OpenScannerMenuCommand = new DelegateCommand(OpenScannerMenu);
            ConnectScannerCommand = new DelegateCommand(ConnectScanner);
            CloseScannerCommand = new DelegateCommand(CloseScanner);
            OpenMakerMenuCommand = new DelegateCommand(OpenMakerMenu);
            ConnectMakerCommand = new DelegateCommand(ConnectMaker);
            CloseMakerCommand = new DelegateCommand(CloseMaker);
            SetLanguageCommand = new DelegateCommand(SetLanguage);
            SysLogCommand = new DelegateCommand(OpenSysLogDir);
            FeedbackCommand = new DelegateCommand(Feedback);
            RegisterSoftCommand = new DelegateCommand(RegisterSoft);
            UpgradeNetworkVersionCommand = new DelegateCommand(UpgradeNetworkVersion);
            UpgradeProfessionalCommand = new DelegateCommand(UpgradeProfessionalVersion);
            CheckUpdateCommand = new DelegateCommand(CheckUpdate);
            DBStandaloneManagerCommand = new DelegateCommand(DBStandaloneManage);
        }

        /// <summary>
        /// 根据用户权限设置界面功能的显示
        /// </summary>
        public override void SetAuthoritys()
        {
            // Every authority check below goes through the running application cast to IApp.
            var app = System.Windows.Application.Current as Cal2.Wpf.ModuleBase.IApp;

            // The test center needs the authority, enabled calibration functions, and not being
            // limited to task management. All three must hold.
            IsShowTestCenter = app.HasAuthority("Auth_Module_Class_TestCenter") && ACalProductInfo.IsShowCalibrationFunction && !ACalProductInfo.OnlyAccessTaskManagement;
            // Always false, so the to-do list visibility below depends only on the other six
            // flags.
            IsShowMyUUTTestQueue = false;
            IsShowUUTReminder = app.HasAuthority("Auth_Module_UUTReminder");
            IsShowUUTSchedule = app.HasAuthority("Auth_Module_UUTSchedule");
            IsShowLabDeviceReminder = app.HasAuthority("Auth_Module_LabDeviceReminder");
            IsShowLabDeviceSchedule = app.HasAuthority("Auth_Module_ReferenceSchedule");
            IsShowCertificateCanter = app.HasAuthority("Auth_Module_Class_CalCertificates");
            IsShowDataCenter = app.HasAuthority("Auth_Module_Class_DataCenter");
            // The to-do list is shown when any one of its entries is visible. For example,
            // reminder authority alone is enough.
            if (!IsShowMyUUTTestQueue && !IsShowUUTReminder && !IsShowUUTSchedule && !IsShowLabDeviceReminder && !IsShowLabDeviceSchedule && !IsShowCertificateCanter && !IsShowDataCenter)
                IsShowToDoList = false;
               else
                IsShowToDoList = true;

            IsShowUUTManage = app.HasAuthority("Auth_Module_UUT");
            IsShowAddUUT = app.HasAuthority("Auth_Module_UUT_New");
            IsShowSearchUUT = app.HasAuthority("Auth_Module_UUT_Search");
            IsShowAddReference = app.HasAuthority("Auth_MODULE_LABPROFILES_LABDEVICE_New");

            // All four conditions must hold, including that the plugin entry program exists on
            // disk. This branch only ever sets the flag true; if the conditions fail, the flag
            // keeps its earlier value.
            if (UserPluginProfile.Enabled && UserPluginProfile.EnabledSerachUserUUT && File.Exists(UserPluginProfile.EntryProgram) &&
                 app.HasAuthority("Auth_Module_UUT_Search"))
            {
                 IsShowSearchUserUUT = true;
            }

            // The other-function group is hidden only when all four of its entries are hidden.
            if (!IsShowUUTManage && !IsShowAddUUT && !IsShowSearchUUT && !IsShowSearchUserUUT)
                IsShowOtherFunction = false;
            else
                IsShowOtherFunction = true;

            // A calibration center is shown only when its classification exists and lists at least
            // one UUT type. A classification with an empty list hides the center.
            UUTClassification pcc = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
            IsShowPressureCalibrationCenter = pcc != null && pcc.UUTTypeList != null && pcc.UUTTypeList.Count > 0;

            UUTClassification tcc = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS);
            IsShowTemperatureCalibrationCenter = tcc != null && tcc.UUTTypeList != null && tcc.UUTTypeList.Count > 0;

            UUTClassification hcc = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_PROCESS_INSTRUMENTS);
            IsShowProcessCalibrationCenter = hcc != null && hcc.UUTTypeList != null && hcc.UUTTypeList.Count > 0;

            UUTClassification ecc = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMP_FEILD_TEST);
            IsShowTempfieldCalibrationCenter = ecc != null && ecc.UUTTypeList != null && ecc.UUTTypeList.Count > 0;


            IsShowCalSettingsProfile = app.HasAuthority("Auth_Module_Settings_Calibration");

            IsShowReferenceManagment = app.HasAuthority("Auth_MODULE_LABPROFILES_LABDEVICE");

            IsShowCalibratorManagement = app.HasAuthority("Auth_MODULE_MYTASKS_CALIBRATORTASK");
            IsShowCalibrationLaboratory = app.HasAuthority("Auth_Module_CalibrationLaboratory");

            IsShowUUTConfiguration = app.HasAuthority("Auth_Module_MyProfileSettingsView"); ;
            IsShowSerialNumber = app.HasAuthority("Auth_Module_Settings_SerialNumber");

            IsShowUserSolutionCenter = app.HasAuthority("Auth_MODULE_LABPROFILES_LABSOLUTIONS");

            IsShowUserTemplateCenter = app.HasAuthority("Auth_Module_CustomCertTemplate");

            IsShowUserManagement = app.HasAuthority("Auth_Module_System_Users");

            // Hidden only for a non-XCalXTool install with IsOnlyAdminManageDatabase set, unless
            // the user is an administrator. Non-XCalXTool with the flag set and a regular user
            // gives false, the same with an administrator gives true, and XCalXTool always gives
            // true.
            IsShowDatabaseManager = !(ACalInstallerProfile.Current.InstallerParameter.SoftVersion != WelteNixwareVersion.XCalXTool 
                && GlobalParam.Instance.IsOnlyAdminManageDatabase)
                ||UserHelper.IsAdministrator
                ;
        }

        /// <summary>
        /// Visibility flags below are set together by SetAuthoritys, which raises change
        /// notifications through SetPropertyValue.
        /// </summary>
        private bool _IsShowUserManagement;
        public bool IsShowUserManagement
        {
            get { return _IsShowUserManagement; }
            set
            {
                SetPropertyValue(ref _IsShowUserManagement, value, () => IsShowUserManagement);
            }
        }

        /// <summary>
        /// Flags from here use the string-name overload of SetPropertyValue. The string must match
        /// the property name exactly, or bound views are not notified.
        /// </summary>
        private bool _IsShowTestCenter;
        public bool IsShowTestCenter
        {
            get { return _IsShowTestCenter; }
            set { SetPropertyValue(ref _IsShowTestCenter, value, "IsShowTestCenter"); }
        }

        private bool _IsShowToDoList;
        public bool IsShowToDoList
        {
            get { return _IsShowToDoList; }
            set { SetPropertyValue(ref _IsShowToDoList, value, "IsShowToDoList"); }
        }

        private bool _IsShowMyUUTTestQueue;
        public bool IsShowMyUUTTestQueue
        {
            get { return _IsShowMyUUTTestQueue; }
            set { SetPropertyValue(ref _IsShowMyUUTTestQueue, value, "IsShowMyUUTTestQueue"); }
        }

        private bool _IsShowUUTReminder;
        public bool IsShowUUTReminder
        {
            get { return _IsShowUUTReminder; }
            set { SetPropertyValue(ref _IsShowUUTReminder, value, "IsShowUUTReminder"); }
        }

        private bool _IsShowUUTSchedule;
        public bool IsShowUUTSchedule
        {
            get { return _IsShowUUTSchedule; }
            set { SetPropertyValue(ref _IsShowUUTSchedule, value, "IsShowUUTSchedule"); }
        }

        private bool _IsShowLabDeviceReminder;
        public bool IsShowLabDeviceReminder
        {
            get { return _IsShowLabDeviceReminder; }
            set { SetPropertyValue(ref _IsShowLabDeviceReminder, value, "IsShowLabDeviceReminder"); }
        }

        private bool _IsShowLabDeviceSchedule;
        public bool IsShowLabDeviceSchedule
        {
            get { return _IsShowLabDeviceSchedule; }
            set { SetPropertyValue(ref _IsShowLabDeviceSchedule, value, "IsShowLabDeviceSchedule"); }
        }

        private bool _IsShowDataCenter;
        public bool IsShowDataCenter
        {
            get { return _IsShowDataCenter; }
            set { SetPropertyValue(ref _IsShowDataCenter, value, "IsShowDataCenter"); }
        }

        private bool _IsShowCertificateCanter;
        public bool IsShowCertificateCanter
        {
            get { return _IsShowCertificateCanter; }
            set { SetPropertyValue(ref _IsShowCertificateCanter, value, "IsShowCertificateCanter"); }
        }

        private bool _IsShowOtherFunction;
        public bool IsShowOtherFunction
        {
            get { return _IsShowOtherFunction; }
            set { SetPropertyValue(ref _IsShowOtherFunction, value, "IsShowOtherFunction"); }
        }

        private bool _IsShowUUTManage;
        public bool IsShowUUTManage
        {
            get { return _IsShowUUTManage; }
            set { SetPropertyValue(ref _IsShowUUTManage, value, "IsShowUUTManage"); }
        }

        private bool _IsShowAddUUT;
        public bool IsShowAddUUT
        {
            get { return _IsShowAddUUT; }
            set { SetPropertyValue(ref _IsShowAddUUT, value, "IsShowAddUUT"); }
        }

        private bool _IsShowAddReference;
        public bool IsShowAddReference
        {
            get { return _IsShowAddReference; }
            set { SetPropertyValue(ref _IsShowAddReference, value, "IsShowAddReference"); }
        }

        private bool _IsShowSearchUUT;
        public bool IsShowSearchUUT
        {
            get { return _IsShowSearchUUT; }
            set { SetPropertyValue(ref _IsShowSearchUUT, value, "IsShowSearchUUT"); }
        }

        private bool _IsShowSearchUserUUT;
        public bool IsShowSearchUserUUT
        {
            get { return _IsShowSearchUserUUT; }
            set { SetPropertyValue(ref _IsShowSearchUserUUT, value, "IsShowSearchUserUUT"); }
        }

        /// <summary>
        /// From here the lambda overload is used, so the property name is taken from the expression
        /// instead of a string.
        /// </summary>
        private bool _IsShowCalSettingsProfile;
        public bool IsShowCalSettingsProfile
        {
            get { return _IsShowCalSettingsProfile; }
            set { SetPropertyValue(ref _IsShowCalSettingsProfile, value, () => IsShowCalSettingsProfile); }
        }

        private bool _IsShowReferenceManagment;
        public bool IsShowReferenceManagment
        {
            get { return _IsShowReferenceManagment; }
            set { SetPropertyValue(ref _IsShowReferenceManagment, value, () => IsShowReferenceManagment); }
        }

        private bool _IsShowCalibratorManagement;
        public bool IsShowCalibratorManagement
        {
            get { return _IsShowCalibratorManagement; }
            set { SetPropertyValue(ref _IsShowCalibratorManagement, value, () => IsShowCalibratorManagement); }
        }

        private bool _IsShowUserTemplateCenter;
        public bool IsShowUserTemplateCenter
        {
            get { return _IsShowUserTemplateCenter; }
            set { SetPropertyValue(ref _IsShowUserTemplateCenter, value, () => IsShowUserTemplateCenter); }
        }

        private bool _IsShowCalibrationLaboratory;
        public bool IsShowCalibrationLaboratory
        {
            get { return _IsShowCalibrationLaboratory; }
            set { SetPropertyValue(ref _IsShowCalibrationLaboratory, value, () => IsShowCalibrationLaboratory); }
        }

        private bool _IsShowUserSolutionCenter;
        public bool IsShowUserSolutionCenter
        {
            get { return _IsShowUserSolutionCenter; }
            set { SetPropertyValue(ref _IsShowUserSolutionCenter, value, () => IsShowUserSolutionCenter); }
        }

        private bool _IsShowSerialNumber;
        public bool IsShowSerialNumber
        {
            get { return _IsShowSerialNumber; }
            set { SetPropertyValue(ref _IsShowSerialNumber, value, () => IsShowSerialNumber); }
        }

        private bool _IsShowUUTConfiguration;
        public bool IsShowUUTConfiguration
        {
            get { return _IsShowUUTConfiguration; }
            set { SetPropertyValue(ref _IsShowUUTConfiguration, value, () => IsShowUUTConfiguration); }
        }

        private bool _IsShowPressureCalibrationCenter;
        public bool IsShowPressureCalibrationCenter
        {
            get { return _IsShowPressureCalibrationCenter; }
            set { SetPropertyValue(ref _IsShowPressureCalibrationCenter, value, () => IsShowPressureCalibrationCenter); }
        }

        private bool _IsShowTemperatureCalibrationCenter;
        public bool IsShowTemperatureCalibrationCenter
        {
            get { return _IsShowTemperatureCalibrationCenter; }
            set { SetPropertyValue(ref _IsShowTemperatureCalibrationCenter, value, () => IsShowTemperatureCalibrationCenter); }
        }

        private bool _IsShowProcessCalibrationCenter;
        public bool IsShowProcessCalibrationCenter
        {
            get { return _IsShowProcessCalibrationCenter; }
            set { SetPropertyValue(ref _IsShowProcessCalibrationCenter, value, () => IsShowProcessCalibrationCenter); }
        }

        private bool _IsShowTempfieldCalibrationCenter;
        public bool IsShowTempfieldCalibrationCenter
        {
            get { return _IsShowTempfieldCalibrationCenter; }
            set { SetPropertyValue(ref _IsShowTempfieldCalibrationCenter, value, () => IsShowTempfieldCalibrationCenter); }
        }

        private bool _IsShowDatabaseManager;
        public bool IsShowDatabaseManager
        {
            get { return _IsShowDatabaseManager; }
            set { SetPropertyValue(ref _IsShowDatabaseManager, value, () => IsShowDatabaseManager); }
        }
    }
}
