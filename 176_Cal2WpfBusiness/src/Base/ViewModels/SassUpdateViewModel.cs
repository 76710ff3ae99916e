/*
 * Holds three small dialog view models. Each exposes a fixed view name, a localized title and
 * commands that end in a close request with true or false. SassUpdateViewModel and
 * SassTenantSettingViewModel carry plain notifying properties, and the first can also hand its URL
 * to explorer.exe. ACalIntegrateSettingViewModel works out at construction whether the X-Cal mode
 * may be shown and which integration mode is current, from the installer profile and the license
 * in the activation file. Its OK command writes three upgrade flags to the Installer section of
 * the settings INI file, closes with true and restarts the application.
 */
using Cal2.DomainModel;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Diagnostics;
using System.Text;
using System.Windows;
using System.Security.Cryptography;
using Cal2.Dongles.Client.Interfaces;
using System.Windows.Controls;

namespace Cal2.Wpf.Business.Base.ViewModels
{
    /// <summary>
    /// SaaS 更新主畫面。
    /// </summary>
    public class SassUpdateViewModel : ViewModel
    {
        /// <summary>
        /// _View is set only in the constructor and View has no setter, so the view name is fixed
        /// for each instance.
        /// </summary>
        private string _View;
        /// <summary>
        /// View 名稱。
        /// </summary>
        public string View
        {
            get { return _View; }
        }

        private string _Title;
        /// <summary>
        /// 標題。
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set
            {
                SetPropertyValue(ref _Title, value, "Title");
            }
        }

        private string _URL;
        /// <summary>
        /// 連結網址。
        /// </summary>
        public string URL
        {
            get { return _URL; }
            set
            {
                SetPropertyValue(ref _URL, value, "URL");
            }
        }

        private string _Description;
        /// <summary>
        /// 說明。
        /// </summary>
        public string Description
        {
            get { return _Description; }
            set
            {
                SetPropertyValue(ref _Description, value, "Description");
            }
        }

        private bool _IsShowContinue;
        public bool IsShowContinue
        {
            get { return _IsShowContinue; }
            set
            {
                SetPropertyValue(ref _IsShowContinue, value, "IsShowContinue");
            }
        }

        private bool _IsShowVersionCheck;
        public bool IsShowVersionCheck
        {
            get { return _IsShowVersionCheck; }
            set
            {
                SetPropertyValue(ref _IsShowVersionCheck, value, "IsShowVersionCheck");
            }
        }

        private bool _IgnoreVersionCheck = false;
        public bool IgnoreVersionCheck
        {
            get { return _IgnoreVersionCheck; }
            set
            {
                SetPropertyValue(ref _IgnoreVersionCheck, value, "IgnoreVersionCheck");
            }
        }


        #region 按鈕指令
        public IDelegateCommand ContinueCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }

        public IDelegateCommand GoToDownloadCommand { get; private set; }

        #endregion

        #region 建構函式 ： SassUpdateViewModel()
        /// <summary>
        /// SaaS 連結設定與更新。
        /// </summary>
        public SassUpdateViewModel() : base()
        {
            _View = "Cal2UI_Business_SassUpdateView";
            // The title is resolved once here, so a later language change does not update an open
            // dialog.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_USER_SOFTWARE_UPDATE");
            ContinueCommand = new DelegateCommand(Continue);
            CancelCommand = new DelegateCommand(Cancel);
            GoToDownloadCommand = new DelegateCommand(GoToDownload);
        }
        #endregion

        #region 按鈕行為
        /// <summary>
        /// 離開更新程式選單。
        /// </summary>
        private void Continue()
        {
            // Continue and Cancel share a summary but differ in the close value: true here, false
            // in Cancel.
            this.RaiseCloseRequest(true);
        }

        /// <summary>
        /// 離開更新程式選單。
        /// </summary>
        private void Cancel()
        {
            this.RaiseCloseRequest(false);
        }

        /// <summary>
        /// URL is passed unchanged as the command-line argument to explorer.exe, which then opens
        /// it.
        /// </summary>
        private void GoToDownload()
        {
            Process.Start("explorer.exe", URL);
        }
        #endregion

    }

    /// <summary>
    /// 租戶設定畫面。
    /// </summary>
    public class SassTenantSettingViewModel : ViewModel
    {
        private string _View;
        /// <summary>
        /// View 名稱。
        /// </summary>
        public string View
        {
            get { return _View; }
        }

        private string _Title;
        /// <summary>
        /// 標題。
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set
            {
                SetPropertyValue(ref _Title, value, "Title");
            }
        }

        /// <summary>
        /// OK neither checks nor stores CustomerName or LicenseNumber; it only requests closing
        /// with true.
        /// </summary>
        private string _CustomerName;
        /// <summary>
        /// 客戶名稱。
        /// </summary>
        public string CustomerName
        {
            get { return _CustomerName; }
            set
            {
                SetPropertyValue(ref _CustomerName, value, "CustomerName");
            }
        }

        private string _LicenseNumber;
        /// <summary>
        /// 授權號碼。
        /// </summary>
        public string LicenseNumber
        {
            get { return _LicenseNumber; }
            set
            {
                SetPropertyValue(ref _LicenseNumber, value, "LicenseNumber");
            }
        }


        #region 按鈕指令
        /// <summary>
        /// OK。
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// 取消。
        /// </summary>
        public IDelegateCommand CancelCommand { get; private set; }

        #endregion

        #region 建構函式 ： SassTenantSettingViewModel()
        public SassTenantSettingViewModel()
            : base()
        {
            _View = "Cal2UI_Business_SassTenantSettingView";
            Title = LanguageHelper.Instance.GetString("LANG_VALID_LICENSE");
            OKCommand = new DelegateCommand(OK);
            CancelCommand = new DelegateCommand(Cancel);
        }
        #endregion

        #region 按鈕行為
        private void OK()
        {
            this.RaiseCloseRequest(true);
        }

        private void Cancel()
        {
            this.RaiseCloseRequest(false);
        }
        #endregion

    }

    /// <summary>
    /// 軟體整合顯示模式設定。
    /// </summary>
    public class ACalIntegrateSettingViewModel : ViewModel
    {
        private string _View;
        /// <summary>
        /// View 名稱。
        /// </summary>
        public string View
        {
            get { return _View; }
        }

        /// <summary>
        /// The constructor sets exactly one of IsChangeToNetwork, IsChangeToXCal and IsNone to
        /// true, from the installed edition; SaveIntegrateSetting checks each of them in turn.
        /// </summary>
        private bool _IsChangeToNetwork;
        /// <summary>
        /// 轉檔至網路模式。
        /// </summary>
        public bool IsChangeToNetwork
        {
            get { return _IsChangeToNetwork; }
            set
            {
                SetPropertyValue(ref _IsChangeToNetwork, value, "IsChangeToNetwork");
            }
        }

        private bool _IsChangeToXCal;
        /// <summary>
        /// 轉檔至 X-Cal 模式。
        /// </summary>
        public bool IsChangeToXCal
        {
            get { return _IsChangeToXCal; }
            set
            {
                SetPropertyValue(ref _IsChangeToXCal, value, "IsChangeToXCal");
            }
        }

        /// <summary>
        /// Starts from the installer profile; the constructor sets it false when the license
        /// edition or the installed edition is XCal, and never sets it back to true.
        /// </summary>
        private bool _IsHideXCal;
        public bool IsHideXCal
        {
            get { return _IsHideXCal; }
            set
            {
                SetPropertyValue(ref _IsHideXCal, value, "IsHideXCal");
            }
        }


        private bool _IsNone;
        public bool IsNone
        {
            get { return _IsNone; }
            set
            {
                SetPropertyValue(ref _IsNone, value, "IsNone");
            }
        }

        private string _Title;
        /// <summary>
        /// 標題。
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set
            {
                SetPropertyValue(ref _Title, value, "Title");
            }
        }




        #region 按鈕指令
        /// <summary>
        /// OK。
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// 取消。
        /// </summary>
        public IDelegateCommand CancelCommand { get; private set; }

        #endregion

        #region 建構函式 ： ACalIntegrateSettingViewModel()
        /// <summary>
        /// IsHideXCal is read from the profile before the license and install checks, so those
        /// checks can only clear it.
        /// </summary>
        public ACalIntegrateSettingViewModel()
            : base()
        {
            _View = "Cal2UI_Business_ACalIntegrateSettingView";
            Title = LanguageHelper.Instance.GetString("LANG_USER_LOGIN_SYSTEM_INTERATE_SETTING");
            OKCommand = new DelegateCommand(SaveIntegrateSetting);
            CancelCommand = new DelegateCommand(Cancel);

            // 還是要先看是否隱藏
            IsHideXCal = ACalInstallerProfile.Current.IsHideXCal;

            // 檢查版本。
            ACalStandaloneLicenseService licenseService = new ACalStandaloneLicenseService();
            // A null activation skips the license check and leaves IsHideXCal as read from the
            // profile.
            ActivationInfo activation = licenseService.ReadActivationFile();

            // 取得授權資料。
            if (activation != null)
            {
                LicenseInfo license = activation.GetLicense();
                if (!license.IsEmpty())
                {
                    // 取得授權版別。
                    WelteNixwareVersion softVerion;
                    // The number in IntProperties3 goes through ToString so that Enum.TryParse can
                    // read it as an edition. A number with no matching member still parses, but it
                    // cannot equal XCal, so IsHideXCal stays unchanged.
                    if (Enum.TryParse(license.IntProperties3.ToString(), out softVerion))
                        // 當機台開放該模式，就不隱藏
                        if (softVerion == WelteNixwareVersion.XCal) { IsHideXCal = false; }
                }
            }

            // The installed edition is preselected; when it is XCal, IsHideXCal is cleared even if
            // the profile set it.
            IsChangeToXCal = ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.XCal;
            if (IsChangeToXCal) { IsHideXCal = false; }
            IsChangeToNetwork = ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.ACalNetwork;

            // 都沒有則是單機
            if (IsChangeToXCal == false && IsChangeToNetwork == false) { IsNone = true; }
        }

        /// <summary>
        /// Each branch writes all three keys, UpgradeNetworkVersion, UpgradeStandLoneVersion and
        /// UpgradeXCalVersion: network writes 1,0,0 and X-Cal writes 0,0,1. The branches are
        /// separate ifs, so if both the network and X-Cal flags were true, the X-Cal writes would
        /// come last and win. If no flag is true, nothing is written, but the dialog still closes
        /// and the application restarts.
        /// </summary>
        private void SaveIntegrateSetting()
        {
            // 如果切換至網路模式
            if (IsChangeToNetwork)
            {
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Installer", "UpgradeNetworkVersion", "1");
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Installer", "UpgradeStandLoneVersion", "0");
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Installer", "UpgradeXCalVersion", "0");
            }

            // 如果切換至 X-CAL
            if (IsChangeToXCal)
            {
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Installer", "UpgradeNetworkVersion", "0");
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Installer", "UpgradeStandLoneVersion", "0");
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Installer", "UpgradeXCalVersion", "1");
            }

            // 如果取消
            if (IsNone)
            {
                // Choosing none while the running product or the installed profile is X-Cal or
                // network requests a switch to standalone (0,1,0). Otherwise all three flags are
                // written as 0, so no upgrade is requested.
                if (ACalProductInfo.SoftwareVersion == WelteNixwareVersion.XCal ||
                    ACalProductInfo.SoftwareVersion == WelteNixwareVersion.ACalNetwork ||
                    ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.XCal ||
                    ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.ACalNetwork)
                {
                    INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Installer", "UpgradeNetworkVersion", "0");
                    INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Installer", "UpgradeStandLoneVersion", "1");
                    INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Installer", "UpgradeXCalVersion", "0");
                }
                else
                {
                    INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Installer", "UpgradeNetworkVersion", "0");
                    INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Installer", "UpgradeStandLoneVersion", "0");
                    INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Installer", "UpgradeXCalVersion", "0");
                }
            }

            // All INI writes finish before the close request and before Restart(true) is called.
            RaiseCloseRequest(true);
            ACalApplicationHelper.Restart(true);
        }
        #endregion

        #region 按鈕行為
        /// <summary>
        /// 離開更新程式選單。
        /// </summary>
        private void Cancel()
        {
            // Closes with false and writes nothing, so mode choices made in the dialog are not
            // saved and no restart happens.
            this.RaiseCloseRequest(false);
        }
        #endregion

    }
}
