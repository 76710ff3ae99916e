/*
 * Backs a license and trial management dialog by turning activation-file data and module license
 * states into bindable text, flags and three module lists. The parameterless constructor reads the
 * activation file through licenseService, fills the display fields and decides whether a
 * professional trial is offered. The two-argument constructor then sets the version text and
 * titles and builds the lists through RefreshModuleList. The trial and extension commands write
 * trial data through LicenseModuleHelper and then rebuild the lists or close the dialog through
 * RaiseCloseRequest. LicenseModuleHelper.SoftModules is shared state: ModuleTrial changes its
 * entries, and RefreshModuleList reloads and reads it.
 */
using Cal2.Dongles.Client.Interfaces;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Selbera.Domain;
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.Wpf.Business.Views;
using System.ComponentModel.Composition;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
namespace Cal2.Wpf.Business.ViewModels
{
    /// <summary>
    /// After the dialog closes, its owner can read IsTrialChange to learn whether any trial data
    /// was written while it was open.
    /// </summary>
    public class ACalStandaloneRegisterManagerViewModel : ViewModel
    {
      
        /// <summary>
        /// Holds the displayed version name, which is "---" until an activation file is read. The
        /// constructor and RefreshModuleList compare it against localized version names, so it
        /// changes which trial is offered and which modules are listed.
        /// </summary>
        private string _SoftwareVersion;
        private string _DongleLanguage;
        private string _LicenseLanguage;
        private string _TitleLanguage;
        private string _ActivationType;
        private string _LicenseNumber;
        private string _LicenseTo;
        private string _ActivationStatus;
        private string _DonglePromptText;
        /// <summary>
        /// Set to true only by LoadSubSystemInfo, when a licensed subsystem reports a version that
        /// differs from the main software version; LoadActivationInfo resets it to false.
        /// </summary>
        private bool _IsShowSubVersion = false;
        private string _SubSystemVersion;
        /// <summary>
        /// Stored professional system trial, loaded in the constructor and replaced by TrialPro.
        /// </summary>
        private ModuleTrialData _ProTrialData;
        public IDelegateCommand RegisterFromDongleCommand { get; private set; }
        public IDelegateCommand RegisterFromLicenseFileCommand { get; private set; }
        public IDelegateCommand GetMachineCodeCommand { get; private set; }
        public IDelegateCommand Continue2TrialACalCommand { get; private set; }
        public IDelegateCommand OKCommand { get; private set; }

        public string SoftwareVersion
        {
            get { return _SoftwareVersion; }
            set
            {
                base.SetPropertyValue(ref _SoftwareVersion, value, "SoftwareVersion");
            }
        }
        public string DongleLanguage
        {
            get { return _DongleLanguage; }
            set
            {
                base.SetPropertyValue(ref _DongleLanguage, value, "DongleLanguage");
            }
        }

        public string LicenseLanguage
        {
            get { return _LicenseLanguage; }
            set
            {
                base.SetPropertyValue(ref _LicenseLanguage, value, "LicenseLanguage");
            }
        }

        public string TitleLanguage {
            get { return _TitleLanguage; }
            set
            {
                base.SetPropertyValue(ref _TitleLanguage, value, "TitleLanguage");
            }
        }

        public string ActivationType
        {
            get { return _ActivationType; }
            set
            {
                base.SetPropertyValue(ref _ActivationType, value, "ActivationType");
            }
        }

        public string LicenseNumber
        {
            get { return _LicenseNumber; }
            set
            {
                base.SetPropertyValue(ref _LicenseNumber, value, "LicenseNumber");
            }
        }

        public string LicenseTo
        {
            get { return _LicenseTo; }
            set
            {
                base.SetPropertyValue(ref _LicenseTo, value, "LicenseTo");
            }
        }

        public string ActivationStatus
        {
            get { return _ActivationStatus; }
            set
            {
                base.SetPropertyValue(ref _ActivationStatus, value, "ActivationStatus");
            }
        }

        public string DonglePromptText
        {
            get { return _DonglePromptText; }
            set
            {
                base.SetPropertyValue(ref _DonglePromptText, value, "DonglePromptText");
            }
        }

        public bool IsRegistered
        {
            get { return _IsRegistered; }
        }

        public bool IsContinue2Trial
        {
            get { return _IsContinue2Trial; }
        }

        /// <summary>
        /// Becomes true when TrialPro runs, when ModuleTrial is confirmed, or when the extension
        /// dialog reports a change.
        /// </summary>
        public bool IsTrialChange
        {
            get { return _IsTrialChange; }
        }

        /// <summary>
        /// Starts collapsed, and LoadActivationInfo collapses it again on every reload.
        /// </summary>
        public Visibility Continue2TrialACalButtonVisibility
        {
            get { return _Continue2TrialACalButtonVisibility; }
            set
            {
                base.SetPropertyValue(ref _Continue2TrialACalButtonVisibility, value, "Continue2TrialACalButtonVisibility");
            }
        }

        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Set by LoadActivationInfo, and set back to null when the activation file is missing,
        /// damaged or tampered.
        /// </summary>
        private ActivationInfo currentActivationInfo = null;
        /// <summary>
        /// Field initializers run before the constructor body, so this instance is created before
        /// the static ACalStandaloneLicenseService.Initialize call in the constructor.
        /// </summary>
        private ACalStandaloneLicenseService licenseService = new ACalStandaloneLicenseService();
        private bool _IsRegistered = false;
        private bool _IsContinue2Trial = false;
        private bool _IsTrialChange = false;
        private Visibility _Continue2TrialACalButtonVisibility = Visibility.Collapsed;
        public bool IsShowSubVersion
        {
            get { return _IsShowSubVersion; }
            set
            {
                base.SetPropertyValue(ref _IsShowSubVersion, value, () => IsShowSubVersion);
            }
        }

        public string SubSystemVersion
        {
            get { return _SubSystemVersion; }
            set
            {
                base.SetPropertyValue(ref _SubSystemVersion, value, "SubSystemVersion");
            }
        }

        /// <summary>
        /// Receives Granted and GrantedExpired modules. RefreshModuleList clears and refills this
        /// same instance, so bindings get collection change notifications rather than a new
        /// collection.
        /// </summary>
        private ObservableCollection<LicenseModuleInfoBind> _AuthorizedModuleInfos = new ObservableCollection<LicenseModuleInfoBind>();
        public ObservableCollection<LicenseModuleInfoBind> AuthorizedModuleInfos
        {
            get
            {
                return _AuthorizedModuleInfos;
            }
            set
            {
                base.SetPropertyValue(ref _AuthorizedModuleInfos, value, "AuthorizedModuleInfos");
            }
        }
        /// <summary>
        /// Receives Trialing and Expired modules; Extension moves the end date of every entry here.
        /// </summary>
        private ObservableCollection<LicenseModuleInfoBind> _TrialedModuleInfos = new ObservableCollection<LicenseModuleInfoBind>();
        public ObservableCollection<LicenseModuleInfoBind> TrialedModuleInfos
        {
            get
            {
                return _TrialedModuleInfos;
            }
            set
            {
                base.SetPropertyValue(ref _TrialedModuleInfos, value, "TrialeduModuleInfos");
            }
        }

        /// <summary>
        /// Receives modules with no permission; ModuleTrial starts trials for the entries whose
        /// Checked flag is set.
        /// </summary>
        private ObservableCollection<LicenseModuleInfoBind> _ProbableModuleInfos = new ObservableCollection<LicenseModuleInfoBind>();
        public ObservableCollection<LicenseModuleInfoBind> ProbableModuleInfos
        {
            get
            {
                return _ProbableModuleInfos;
            }
            set
            {
                base.SetPropertyValue(ref _ProbableModuleInfos, value, "ProbableuModuleInfos");
            }
        }

        private bool _IsShowExtension = false;
        public bool IsShowExtension
        {
            get
            {
                return _IsShowExtension;
            }
            set
            {
                base.SetPropertyValue(ref _IsShowExtension, value, "IsShowExtension");
            }
        }

        public IDelegateCommand ModuleTrialCommand { get; private set; }
        public IDelegateCommand ExtensionCommand { get; private set; }
        public IDelegateCommand TrialProCommand { get; private set; }

        /// <summary>
        /// Set once in the constructor from a comparison of ACalProductInfo.Company with
        /// CompanyName.ConST.
        /// </summary>
        private bool _IsConSTVersion = false;
        public bool IsConSTVersion
        {
            get
            {
                return _IsConSTVersion;
            }
            set
            {
                base.SetPropertyValue(ref _IsConSTVersion, value, "IsConSTVersion");
            }
        }
        /// <summary>
        /// When true, the professional trial is offered; TrialPro sets it back to false after it
        /// creates the trial.
        /// </summary>
        private bool _IsTrialPro = false;
        public bool IsTrialPro
        {
            get
            {
                return _IsTrialPro;
            }
            set
            {
                base.SetPropertyValue(ref _IsTrialPro, value, "IsTrialPro");
            }
        }

        public ModuleTrialData ProTrialData
        {
            get { return _ProTrialData; }
            set
            {
                base.SetPropertyValue(ref _ProTrialData, value, "ProTrialData");
            }
        }

        /// <summary>
        /// True while a non-empty professional trial is stored, unless the "Professional" module is
        /// already granted.
        /// </summary>
        private bool _IsShowProTrialData = false;
        public bool IsShowProTrialData
        {
            get
            {
                return _IsShowProTrialData;
            }
            set
            {
                base.SetPropertyValue(ref _IsShowProTrialData, value, "IsShowProTrialData");
            }
        }
        /// <summary>
        /// When true, ModuleTrial deletes the standalone trial data files before it closes the
        /// dialog.
        /// </summary>
        private bool _IsShowTrialSoft = false;
        public bool IsShowTrialSoft
        {
            get
            {
                return _IsShowTrialSoft;
            }
            set
            {
                base.SetPropertyValue(ref _IsShowTrialSoft, value, "IsShowTrialSoft");
            }
        }
        /// <summary>
        /// True only when the company check matches and the preset license flag file exists.
        /// RefreshModuleList passes it to LoadTrialModules.
        /// </summary>
        private bool _IsFullFunction = false;
        /// <summary>
        /// Order matters here. The license service is initialized first, and LoadActivationInfo
        /// must set SoftwareVersion before the professional-trial test reads it. Any exception
        /// after Initialize is logged and swallowed, so the object is still built, with whatever
        /// fields were set up to that point.
        /// </summary>
        public ACalStandaloneRegisterManagerViewModel()
        {
            ModuleTrialCommand = new DelegateCommand<object>(ModuleTrial);
            ExtensionCommand = new DelegateCommand<object>(Extension);
            TrialProCommand = new DelegateCommand<object>(TrialPro);
            OKCommand = new DelegateCommand(Exit);
            IsConSTVersion = ACalProductInfo.Company == CompanyName.ConST;
            _IsFullFunction = ACalProductInfo.Company == CompanyName.Telveria && File.Exists(Cal2FileSystem.Instance.TelveriaPresetLicenseFlagFile);
            // Initialized with the per-user application data folder before any activation data is
            // read below.
            ACalStandaloneLicenseService.Initialize(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
            try
            {
				TitleLanguage = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_REGISTERCENTER");
                DongleLanguage= LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_REGITERBYSOFTWAREBYSOFTDOG");
                LicenseLanguage = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_REGITERBYSOFTWAREBYLICENSE");
                LoadActivationInfo();
                //加载临时专业版授权信息
                ProTrialData = LicenseModuleHelper.GetSysTrial(SysTrialDataType.Professional);
                // A professional trial is offered only when three things hold: the version is not
                // the professional name or a subsystem differs from it, no non-empty professional
                // trial is stored, and the product is not ACalStandard. For example, an
                // unactivated install shows "---", has no stored trial and is not the standard
                // product, so IsTrialPro becomes true.
                if ((SoftwareVersion != LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_VERSION_ACALPROFESSIONAL") || IsShowSubVersion) && (ProTrialData == null || ProTrialData.IsEmpty()))
                    if (ACalProductInfo.SoftwareVersion != WelteNixwareVersion.ACalStandard)
                        IsTrialPro = true;
                IsShowProTrialData = !(ProTrialData == null || ProTrialData.IsEmpty());

                //已授权专业版时屏蔽临时专业版提示框
                LicenseModuleInfo lastOrDefault = LicenseModuleHelper.SoftModules.Where(t => t.ModuleSN == "Professional").LastOrDefault();
                if (lastOrDefault != null && lastOrDefault.Permission == LicenseModulePermission.Granted)
                {
                    IsShowProTrialData = false;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// version must not be null. The parameterless constructor runs first through this(), so
        /// the version name from LoadActivationInfo is replaced by the argument here.
        /// </summary>
        public ACalStandaloneRegisterManagerViewModel(bool upgradetoACalProfessional, string version) : this()
        {
            SoftwareVersion = version.Clone().ToString();
            // The generic title is set first and replaced again below only in upgrade mode.
            TitleLanguage = LanguageHelper.Instance.GetString("LANG_BUTTON_LICENSEMANAGE");// "许可证管理";
            if (upgradetoACalProfessional)
            {
                TitleLanguage = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_UPGRADECENTER");
                DongleLanguage = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_UPGRADEBYSOFTWAREBYSOFTDOG");// "升级至ACal专业版";
                LicenseLanguage = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_UPGRADEBYSOFTWAREBYLICENSE");// "升级至ACal专业版";
            }
            // RefreshModuleList applies its standard-version filter to the SoftwareVersion
            // assigned above, so this call must come after that assignment.
            RefreshModuleList();
        }


        /// <summary>
        /// Signals a close with a true result through the base class close request.
        /// </summary>
        private void Exit()
        {
            RaiseCloseRequest(true);
        }
        
     
        /// <summary>
        /// Shows the extension dialog modally and then reads its IsTrialChange and Days. On a
        /// change, every trialed module and any stored professional or standard system trial is set
        /// to end Days after now, and this dialog closes. Without a change, nothing is written and
        /// this dialog stays open.
        /// </summary>
        private void Extension(object obj)
        {
            var viewModel = new ACalTrialExtensionViewModel();
            var view = new ACalTrialExtensionView();
            view.DataContext = viewModel;
            viewModel.CloseRequest += view.HandleCloseRequest;
            var reault = view.ShowDialog();
            _IsTrialChange = viewModel.IsTrialChange;
            var days = viewModel.Days;
            if (IsTrialChange)
            {
                foreach (LicenseModuleInfoBind item in TrialedModuleInfos)
                {
                    // The new end date counts from now, not from the old end date. With Days = 30,
                    // every trial ends 30 days after this moment.
                    item.TrialData.TrialEndDate = DateTime.Now + new TimeSpan(days, 0, 0, 0);
                    item.TrialData.TrialUpdateDate = DateTime.Now;
                    LicenseModuleHelper.UpdateModuleTrialData(item, item.TrialData);
                }

                //处理临时专业版
                var proTrialData = LicenseModuleHelper.GetSysTrial(SysTrialDataType.Professional);
                if (proTrialData != null && !proTrialData.IsEmpty())
                {
                    ExtensionModule(days, proTrialData, SysTrialDataType.Professional);
                }
                //处理临时高级版
                var stdTrialData = LicenseModuleHelper.GetSysTrial(SysTrialDataType.Standard);
                if (stdTrialData != null && !stdTrialData.IsEmpty())
                {
                    ExtensionModule(days, stdTrialData, SysTrialDataType.Standard);
                }
                Exit();
            }
        }

        /// <summary>
        /// Sets the end date to now plus days and the update date to now, then saves the data under
        /// the given system trial type. It is used for both the professional and the standard
        /// trial.
        /// </summary>
        private static void ExtensionModule(int days, ModuleTrialData proTrialData, SysTrialDataType type)
        {
            proTrialData.TrialEndDate = DateTime.Now + new TimeSpan(days, 0, 0, 0);
            proTrialData.TrialUpdateDate = DateTime.Now;
            LicenseModuleHelper.UpdateSysTrialData(proTrialData, type);
           
        }

        /// <summary>
        /// Starts a professional system trial that lasts TRIAL_MAX_DAYS from now, so a value of 30
        /// ends it 30 days after the click. It then reloads the activation display, switches the
        /// offer off, shows the trial panel and rebuilds the module lists.
        /// </summary>
        private void TrialPro(object obj)
        {
            var proTrialData = new ModuleTrialData()
            {
                IsShow = true,
                TrialEndDate = DateTime.Now + new TimeSpan(ACalInstallerProfile.Current.InstallerParameter.TRIAL_MAX_DAYS, 0, 0, 0),
                TrialStartDate = DateTime.Now,
                TrialUpdateDate = DateTime.Now
            };
            LicenseModuleHelper.UpdateSysTrialData(proTrialData, sysTrialDataType: SysTrialDataType.Professional);
            // Reloading resets and refills every activation display field, including
            // SubSystemVersion and IsShowSubVersion.
            LoadActivationInfo();
            ProTrialData = proTrialData;
            IsTrialPro = false;
            IsShowProTrialData = true;
            _IsTrialChange = true;
            RefreshModuleList();
            

        }

        private void RefreshModuleList()
        {
            // Reloads LicenseModuleHelper.SoftModules. If InstallerParameter is null, the ?.
            // operator passes null for DISABLE_TRIAL.
            LicenseModuleHelper.LoadTrialModules(ACalInstallerProfile.Current.InstallerParameter?.DISABLE_TRIAL,_IsFullFunction);
            AuthorizedModuleInfos.Clear();
            TrialedModuleInfos.Clear();
            ProbableModuleInfos.Clear();
            // The loop works on the result of Clone, not on SoftModules itself.
            List<LicenseModuleInfo> bindeds = LicenseModuleHelper.SoftModules.Clone<List<LicenseModuleInfo>>();

            foreach (var t in bindeds)
            {
                // Modules whose ModuleType converts to the byte 0xfe are left out of every list.
                if ((byte)t.ModuleType == 0xfe)
                {
                    continue;
                }
                // This filter applies only while SoftwareVersion equals the localized standard
                // name; a null version yields false and filters nothing. In that case a module is
                // skipped when its UUTTypeID is any of the nine listed types or its class is
                // TEMP_FEILD_TEST. For example, a T_THERMOSTATIC_BATH module is hidden under the
                // standard version and listed under any other.
                if ((SoftwareVersion?.Equals(LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_VERSION_ACALSTANDARD")) ?? false)
    && (!(t.UUTTypeID != UUTTypeConstant.P_CONTROLLER
    && t.UUTTypeID != UUTTypeConstant.P_ANEROID_BAROMETER
    && t.UUTTypeID != UUTTypeConstant.P_DIGITAL_BAROMETER
    && t.UUTTypeID != UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR
    && t.UUTTypeID != UUTTypeConstant.P_BLOOD_PRESSURE_SIMULATOR
    && t.UUTTypeID != UUTTypeConstant.T_NOBLE_METAL_STDS
    && t.UUTTypeID != UUTTypeConstant.T_THERMOSTATIC_BATH
    && t.UUTTypeID != UUTTypeConstant.T_CALIBRATION_FURNACE
    && t.UUTTypeID != UUTTypeConstant.T_MULTIPLEX_CHANNEL_SWITCH)
    || t.UUTClassID == UUTClassificationConstant.TEMP_FEILD_TEST))
                {
                    continue;
                }
                // Permission values not named here are left out of every list.
                switch (t.Permission)
                {
                    case LicenseModulePermission.Granted:
                    case LicenseModulePermission.GrantedExpired:
                        AuthorizedModuleInfos.Add(new LicenseModuleInfoBind(t));
                        break;
                    case LicenseModulePermission.Trialing:
                    case LicenseModulePermission.Expired:
                        TrialedModuleInfos.Add(new LicenseModuleInfoBind(t));
                        break;
                    case LicenseModulePermission.None:
                        ProbableModuleInfos.Add(new LicenseModuleInfoBind(t));
                        break;
                    default:
                        break;
                }
            }

            // Rereads the activation file so that the subsystem version text follows the current
            // license. A missing file leaves the previous text in place.
            ActivationInfo info = licenseService.ReadActivationFile();
            if (info != null) LoadSubSystemInfo(info.GetLicense());

            SortModules(AuthorizedModuleInfos);
            SortModules(TrialedModuleInfos);
            SortModules(ProbableModuleInfos);
        }

        /// <summary>
        /// Sorts by ModuleSN and then refills the collection in four prefix groups in the order P,
        /// T, E, TH. Each group keeps the sorted order. Entries matching no prefix are dropped. For
        /// example, ACAL-TH-01, ACAL-P-02 and ACAL-X-1 become ACAL-P-02 followed by ACAL-TH-01.
        /// "ACAL-TH-" entries never match "ACAL-T-", because the character after T differs, so no
        /// entry is added twice.
        /// </summary>
        private void SortModules(ObservableCollection<LicenseModuleInfoBind> moduleInfoBinds)
        {
            List<LicenseModuleInfoBind> rankModules = moduleInfoBinds.ToList();
            rankModules.Sort((a,b)=>a.ModuleSN.CompareTo(b.ModuleSN));
            moduleInfoBinds.Clear();
            rankModules.Where(t => t.ModuleSN.StartsWith("ACAL-P-")).ForEach(t => moduleInfoBinds.Add(t));
            rankModules.Where(t => t.ModuleSN.StartsWith("ACAL-T-")).ForEach(t => moduleInfoBinds.Add(t));
            rankModules.Where(t => t.ModuleSN.StartsWith("ACAL-E-")).ForEach(t => moduleInfoBinds.Add(t));
            rankModules.Where(t => t.ModuleSN.StartsWith("ACAL-TH-")).ForEach(t => moduleInfoBinds.Add(t));
        }
        /// <summary>
        /// With nothing checked, the method shows a hint and the dialog stays open. Otherwise it
        /// asks for confirmation and, on OK or Yes, starts a trial of TRIAL_MAX_DAYS for each
        /// checked module and rebuilds the lists. The optional trial-file cleanup and the close
        /// then run whatever the answer was.
        /// </summary>
        private void ModuleTrial(object obj)
        {
            var modules = ProbableModuleInfos.Where(t => t.Checked).ToList();
            if (modules.Count == 0)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_PLEASESELECTCONFIG"));
            }
            else
            {
                string moduleName = string.Empty;
                int j = 0;
                foreach (var item in modules)
                {

                    // A carriage return goes before the 1st, 3rd, 5th and later names, so A, B and
                    // C build "\rA,B,\rC,". The Remove call below then drops the final comma.
                    if (j++ % 2 == 0) moduleName += "\r";
                    moduleName += item.ModuleName + ",";
                }
                var messageResult = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
    string.Format(LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_ASKTRIAL"), moduleName.Remove(moduleName.Length - 1)));
               
                if (messageResult ==MessageBoxResult.OK || messageResult == MessageBoxResult.Yes)
                    {
                    foreach (var info in modules)
                    {
                        // Set as soon as the loop runs, even if no SoftModules entry matches a
                        // checked module.
                        _IsTrialChange = true;
                        
                        // The checked wrapper is matched to the shared SoftModules entry by
                        // ModuleType and ModuleSN; if several match, the last one is used.
                        var item = LicenseModuleHelper.SoftModules.Where(t => t.ModuleType == info.ModuleType && t.ModuleSN == info.ModuleSN).LastOrDefault();
                        if (item != null)
                        {
                            // The shared entry's permission changes, while the trial data is saved
                            // through the checked wrapper.
                            item.Permission = LicenseModulePermission.Trialing;
                            var trialData = new ModuleTrialData()
                            {
                                IsShow = true,
                                TrialEndDate = DateTime.Now + new TimeSpan(ACalInstallerProfile.Current.InstallerParameter.TRIAL_MAX_DAYS, 0, 0, 0),
                                TrialStartDate = DateTime.Now,
                                TrialUpdateDate = DateTime.Now
                            };
                            LicenseModuleHelper.UpdateModuleTrialData(info, trialData);
                        }
                    }
                    // RefreshModuleList reloads the trial modules, so the newly trialed modules
                    // move from the probable list to the trialed list.
                    RefreshModuleList();
                }
                if (IsShowTrialSoft)
                {
                    // Each listed trial data file is deleted only if it exists; missing paths are
                    // skipped.
                    for (int r = 0; r < ACalStandaloneLicenseService.TrialDataFilePaths.Length; r++)
                    {
                        if (File.Exists(ACalStandaloneLicenseService.TrialDataFilePaths[r]))
                            File.Delete(ACalStandaloneLicenseService.TrialDataFilePaths[r]);
                    }
                }
                Exit();
            }

        }

        public void KeyDownEvent(object sender, KeyEventArgs e)
        {
            if (((e.KeyboardDevice.IsKeyDown(Key.LeftCtrl) || e.KeyboardDevice.IsKeyDown(Key.RightCtrl)) && (e.KeyboardDevice.IsKeyDown(Key.LeftShift) || e.KeyboardDevice.IsKeyDown(Key.RightCtrl)) && e.KeyboardDevice.IsKeyDown(Key.P)))
            {
            }
        }

        /// <summary>
        /// The display is reset to the unregistered state first, so every early return leaves "---"
        /// values and the unregistered status in place. Only a readable, unmodified activation file
        /// with a non-empty license fills in real values.
        /// </summary>
        private void LoadActivationInfo()
        {
            IsShowSubVersion = false;
            SubSystemVersion = "";
            Continue2TrialACalButtonVisibility = Visibility.Collapsed;
            ShowNotActivationInfo();

            // If hardware detection fails, the activation file is not read at all.
            if (!licenseService.DetectHardwareInfo()) return; //加载序列号失败
            currentActivationInfo = licenseService.ReadActivationFile();
            ActivationFileDetectionStatus status = licenseService.CheckActivationFile(currentActivationInfo);

            // A missing, damaged or tampered file causes every activation file to be deleted. The
            // version name then falls back to the installer's SoftVersion, and every other field
            // stays "---".
            if (status == ActivationFileDetectionStatus.NoFoundOrDamaged || status == ActivationFileDetectionStatus.Tampered)
            {
                currentActivationInfo = null;
                licenseService.DeleteAllActivationFile();

                SoftwareVersion = ACalProductInfo.GetSoftwareVersionName(LicenseModuleHelper.VerifySoftwareVersion(ACalInstallerProfile.Current.InstallerParameter.SoftVersion));

                if (ACalInstallerProfile.Current.InstallerParameter.EvaluationVersionType == EvaluationVersionTypeOfACalInstaller.TrialVersion
                   && licenseService.GetTrialData().IsEmpty())
                {
                }
                return;
            }

            LicenseInfo license = currentActivationInfo.GetLicense();

            // An empty license leaves even SoftwareVersion at "---".
            if (license.IsEmpty()) return;

            SoftwareVersion = ACalProductInfo.GetSoftwareVersionName(LicenseModuleHelper.VerifySoftwareVersion(license.GetSoftwareVersion()));

            // The activation type is matched by its string form. Dongle activations show the
            // model, HID and version joined by "/", for example "M/H/V".
            if (currentActivationInfo.ActivationType.ToString() == "Dongle")
            {
                DonglePromptText = currentActivationInfo.DongleModel + "/" + currentActivationInfo.DongleHID + "/" + currentActivationInfo.DongleVersion;

                ActivationType = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_SOFTDOG");// "软加密狗 (不支持加密狗的热插拔)";
            }
            else
            {
                DonglePromptText = "N/A";
                ActivationType = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_LICENSE");// "软许可证";
            }

            LicenseNumber = license.LicenseNumber;

            // The UTF-8 name bytes have their NUL characters removed, so the bytes for "Lab"
            // followed by two zero bytes give "Lab". A decoding exception leaves "---".
            try { LicenseTo = Encoding.UTF8.GetString(license.GetLicenseTo()).Replace("\0", ""); }
            catch { }

            // Only LicenseExpired shows the expired text; every other status that reaches this
            // point is shown as registered.
            if (status == ActivationFileDetectionStatus.LicenseExpired)
            {
                ActivationStatus = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_LICENSEEXPIRED");// "许可证已过期";
            }
            else
            {
                ActivationStatus = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_REGISTERED");// "已注册";
            }

            LoadSubSystemInfo(license);
        }

        /// <summary>
        /// Builds one line per licensed subsystem, in the form localized name, colon, version name.
        /// A subsystem is included only when its ID, converted to a byte, is authorized and a
        /// function index is found for it. This method can set IsShowSubVersion to true but never
        /// back to false, so callers that reload must reset it first.
        /// </summary>
        private void LoadSubSystemInfo(LicenseInfo license)
        {
            var sb = new StringBuilder();
            List<SubSystemLicenseAttribute> infos = license.GetSubSystemInfo();

            foreach (var info in infos)
            {
                if (license.GetModuleAuthurizationValue((byte)info.SubSystemId))
                {
                    var version = license.GetSubSystemSoftVersion(LicenseModuleHelper.VerifySoftwareVersion(license.GetSoftwareVersion()), info.SubSystemId);
                    var s = license.GetSubSystemVersionFunctionIndex(info.SubSystemId);
                    if (s != null)
                    {
                        sb.AppendLine(LanguageHelper.Instance.GetString(s.Name) + ": " + ACalProductInfo.GetSoftwareVersionName(version));
                    }
                    // The comparison uses the verified main version, the same value that was
                    // passed to GetSubSystemSoftVersion above.
                    if (version != LicenseModuleHelper.VerifySoftwareVersion(license.GetSoftwareVersion()))
                    {
                        IsShowSubVersion = true;
                    }
                }
            }
            SubSystemVersion = sb.ToString ();
        }

        private void ShowNotActivationInfo()
        {
            // One chained assignment sets all four fields to "---".
            LicenseNumber = LicenseTo = ActivationType = SoftwareVersion = "---";
            ActivationStatus = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_UNREGISTERED");// "未注册";
            DonglePromptText = "N/A";
        }
        
        /// <summary>
        /// Copies a LicenseModuleInfo through the base constructor and adds a selection flag for
        /// ModuleTrial. PermissionString is picked once here, so a later Permission change is not
        /// reflected until RefreshModuleList creates new wrappers.
        /// </summary>
        [Serializable]
        public class LicenseModuleInfoBind : LicenseModuleInfo
        {
            public bool Checked { get; set; }
            public string PermissionString { get; set; }
            public LicenseModuleInfoBind(LicenseModuleInfo licenseModuleInfo) : base(licenseModuleInfo)
            {
                Checked = false;
                switch (Permission)
                {
                    case LicenseModulePermission.None:
                        PermissionString = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_PROBABLEITEMS");
                        break;
                    case LicenseModulePermission.Trialing:
                        PermissionString = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_TRIALING");
                        break;
                    case LicenseModulePermission.Granted:
                        PermissionString = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_AUTHORIZEDITEMS");
                        break;
                    case LicenseModulePermission.Expired:
                        PermissionString = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_EXPIRED");
                        break;
                    case LicenseModulePermission.GrantedExpired:
                        PermissionString = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_AUTHORIZEDEXPIRE");
                        break;
                    // Any other permission leaves PermissionString null.
                    default:
                        break;
                }
            }
        }
    }
}
