/*
 * Drives the registration dialog: it shows the current activation details and lets the user
 * activate by dongle or by licence file, export a machine code, extend a trial, continue to a
 * trial, or open the licence manager. The constructor wires the commands, initialises
 * ACalStandaloneLicenseService, sets the captions and calls LoadActivationInfo. LoadActivationInfo
 * fills the bound text properties and keeps currentActivationInfo, which the two register commands
 * check before asking for confirmation. Each finishing action sets one of the read-only flags
 * (IsRegistered, IsContinue2Trial, IsTrialChange) before Exit raises the close request, so the
 * flags already hold the outcome when the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.ComponentModel.Composition;
using Cal2.Core.Extensions;
using Cal2.Dongles.Client.Interfaces;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using OpenFileDialog= System.Windows.Forms.OpenFileDialog;
using SaveFileDialog= System.Windows.Forms.SaveFileDialog;
using DialogResult= System.Windows.Forms.DialogResult;
using File= System.IO.File;
using INIFile= Cal2.Util.INIFile;
using MessageBoxResult= System.Windows.MessageBoxResult;

namespace Cal2.Wpf.Business.ViewModels
{
    public class ACalStandaloneRegisterViewModel:Cal2.Windows.Mvvm.ViewModel
    {
        /// <summary>
        /// Filled by composition through the Import attribute, not by this class.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer=null;

        /// <summary>
        /// Set by LoadActivationInfo and nulled when the activation file is missing, damaged or
        /// tampered; non-null means the register commands first ask before registering again.
        /// </summary>
        private Cal2.Dongles.Client.Interfaces.ActivationInfo currentActivationInfo = null;
        private Cal2.Wpf.Business.Helper.ACalStandaloneLicenseService licenseService =
            new Cal2.Wpf.Business.Helper.ACalStandaloneLicenseService();

        public ACalStandaloneRegisterViewModel()
        {
            this.RegisterFromDongleCommand = new DelegateCommand(RegisterFromDongle);
            this.RegisterFromLicenseFileCommand = new DelegateCommand(RegisterFromLicenseFile);
            this.ExtensionCommand = new DelegateCommand<object>(Extension);
            this.GetMachineCodeCommand = new DelegateCommand(GetMachineCode);
            // The trial button goes straight to Continue2TrialACal only when the product's company
            // is the one checked here and its preset licence flag file exists; in every other case
            // it opens the licence manager, like LicenseMangerCommand.
            if (ACalProductInfo.Company == CompanyName.Telveria && File.Exists(Cal2FileSystem.Instance.TelveriaPresetLicenseFlagFile))
                Continue2TrialACalCommand = new DelegateCommand(Continue2TrialACal);
            else
                Continue2TrialACalCommand = new DelegateCommand(LicenseManger);
            this.LicenseMangerCommand = new DelegateCommand(LicenseManger);
            this.OKCommand = new DelegateCommand(Exit);
            // Runs before the try block, so the service is already initialised with the
            // application data folder when LoadActivationInfo reads the activation files.
            ACalStandaloneLicenseService.Initialize(
               Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));

            // An exception from the captions or from loading is only logged, so the dialog still
            // opens and shows whatever values were set before the failure.
            try
            {
                #region 注册信息
                this.TitleLanguage = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_REGISTERCENTER");
                this.DongleLanguage = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_REGITERBYSOFTWAREBYSOFTDOG");
                this.LicenseLanguage = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_REGITERBYSOFTWAREBYLICENSE");
                LoadActivationInfo();
                #endregion
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Opens the trial extension dialog modally and, when that dialog reports a trial change,
        /// pushes the new end date to modules and system trials and then closes this dialog.
        /// </summary>
        private void Extension(object obj)
        {
            Cal2.Wpf.Business.ViewModels.ACalTrialExtensionViewModel ext = new Cal2.Wpf.Business.ViewModels.ACalTrialExtensionViewModel();
            Cal2.Wpf.Business.Views.ACalTrialExtensionView view = new Cal2.Wpf.Business.Views.ACalTrialExtensionView();
            view.DataContext = ext;
            ext.CloseRequest += view.HandleCloseRequest;
            var result = view.ShowDialog();

            _IsTrialChange = ext.IsTrialChange;
            int days = ext.Days;
            // When no trial change is reported, nothing is updated and this dialog stays open.
            if (IsTrialChange)
            {
                // Only modules in their trial, running or run out, get the new end date.
                // Modules that are already licensed are left untouched.
                LicenseModuleHelper.SoftModules.Where(t => t.Permission.Equals(Dongles.Client.Interfaces.LicenseModulePermission.Trialing)
                        || t.Permission.Equals(Dongles.Client.Interfaces.LicenseModulePermission.Expired))
                        .ForEach(u =>
                        {
                            // The end date counts from now, not from the old end date; for
                            // example, with Days = 30 it becomes 30 days after the moment of the
                            // click, and with 0 it becomes now.
                            u.TrialData.TrialEndDate = DateTime.Now + new TimeSpan(days, 0, 0, 0);
                            u.TrialData.TrialUpdateDate = DateTime.Now;
                            LicenseModuleHelper.UpdateModuleTrialData(u, u.TrialData);
                        });

                Cal2.Dongles.Client.Interfaces.ModuleTrialData proTrialData = LicenseModuleHelper.GetSysTrial(Dongles.Client.Interfaces.SysTrialDataType.Processes);
                // System trial records are only extended when they exist and are not empty, so no
                // new system trial is created here.
                if (proTrialData != null && !proTrialData.IsEmpty())
                {
                    ExtensionModule(days, proTrialData, Dongles.Client.Interfaces.SysTrialDataType.Processes);
                }
                Cal2.Dongles.Client.Interfaces.ModuleTrialData autotestTrialData =
                    LicenseModuleHelper.GetSysTrial(Dongles.Client.Interfaces.SysTrialDataType.AutoTest);
                if (autotestTrialData != null && !autotestTrialData.IsEmpty())
                {
                    ExtensionModule(days, autotestTrialData, Dongles.Client.Interfaces.SysTrialDataType.AutoTest);
                }
                Exit();
            }
        }
        /// <summary>
        /// Gives a system trial record the same now-plus-days end date as the modules, stamps the
        /// update time and saves it under its trial type.
        /// </summary>
        private static void ExtensionModule(int days, Dongles.Client.Interfaces.ModuleTrialData proTrialData,
            Dongles.Client.Interfaces.SysTrialDataType type)
        {
            proTrialData.TrialEndDate = DateTime.Now + new TimeSpan(days, 0, 0, 0);
            proTrialData.TrialUpdateDate = DateTime.Now;
            LicenseModuleHelper.UpdateSysTrialData(proTrialData, type);
        }

        /// <summary>
        /// Runs the parameterless constructor first, so on an upgrade these three captions replace
        /// the register captions set there.
        /// </summary>
        public ACalStandaloneRegisterViewModel(bool upgradetoACalProfessional,bool isShowTrialSoft)
            : this()
        {
            this.IsShowTrialSoft = isShowTrialSoft;
            if (upgradetoACalProfessional)
            {
                this.TitleLanguage = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_UPGRADECENTER");
                this.DongleLanguage = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_UPGRADEBYSOFTWAREBYSOFTDOG");
                this.LicenseLanguage = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_UPGRADEBYSOFTWAREBYLICENSE");
            }
        }

        private void RegisterFromDongle()
        {
            // Any answer other than Yes cancels re-registering an already activated copy.
            if(currentActivationInfo!=null)
            {
                if (ACalMessageBox.ShowQuestion(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_COMMON_TIP"),
                    Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_SURETOREGISTERAGAIN")) != MessageBoxResult.Yes)
                    return;
            }
            string md;
            // On success the out text from the service is shown as the dongle prompt, and
            // LoadActivationInfo then overwrites it with the details read from the new activation
            // file.
            if (licenseService.ActivateByDongle(out md))
            {
                this.DonglePromptText = md;
                LoadActivationInfo();
                ACalMessageBox.ShowInfo(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_SUCCESSTOREGISTER"));
                // Set before Exit so IsRegistered is already true when the close request is
                // raised; on failure the dialog stays open.
                _IsRegistered = true;
                Exit();
            }
            else
            {
                ACalMessageBox.ShowInfo(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_FAILDTOREGISTER"));
            }
        }

        private void RegisterFromLicenseFile()
        {
            if (currentActivationInfo != null)
            {
                if (ACalMessageBox.ShowQuestion(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_COMMON_TIP"),
                    Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_SURETOREGISTERAGAIN")) != MessageBoxResult.Yes)
                    return;
            }

            OpenFileDialog fileDialog = new OpenFileDialog();
            // Only .lic files are offered, and cancelling the dialog leaves everything unchanged.
            fileDialog.Filter = "License File|*.lic";
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                if (licenseService.ActivateByLicenseFile(fileDialog.FileName))
                {
                    LoadActivationInfo();
                    ACalMessageBox.ShowInfo(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_SUCCESSTOREGISTER"));
                    _IsRegistered = true;
                    Exit();
                }
                else
                {
                    ACalMessageBox.ShowInfo(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_FAILDTOREGISTER"));
                }
 
            }
        }

        public Cal2.Windows.Interfaces.IDelegateCommand RegisterFromDongleCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand RegisterFromLicenseFileCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand GetMachineCodeCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand Continue2TrialACalCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand LicenseMangerCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand OKCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand ExtensionCommand { get; private set; }
        #region
        private string _SoftwareVersion;
        public string SoftwareVersion
        {
            get { return _SoftwareVersion; }
            set { this.SetPropertyValue(ref _SoftwareVersion, value, "SoftwareVersion"); }
        }
        private string _DongleLanguage;
        public string DongleLanguage
        {
            get { return _DongleLanguage; }
            set { this.SetPropertyValue(ref _DongleLanguage, value, "DongleLanguage"); }
        }
        private string _LicenseLanguage;
        public string LicenseLanguage
        {
            get { return _LicenseLanguage; }
            set { this.SetPropertyValue(ref _LicenseLanguage, value, "LicenseLanguage"); }
        }      
        private string _TitleLanguage;
        public string TitleLanguage
        {
            get { return _TitleLanguage; }
            set { this.SetPropertyValue(ref _TitleLanguage , value, "TitleLanguage"); }
        }
        private string _ActivationType;
        public string ActivationType
        {
            get { return _ActivationType; }
            set { this.SetPropertyValue(ref _ActivationType, value, "ActivationType"); }
        }
        private string _LicenseNumber;
        public string LicenseNumber
        {
            get { return _LicenseNumber; }
            set { this.SetPropertyValue(ref _LicenseNumber, value, "LicenseNumber"); }
        }
        private string _LicenseTo;
        public string LicenseTo
        {
            get { return _LicenseTo; }
            set { this.SetPropertyValue(ref _LicenseTo , value, "LicenseTo"); }
        }
        private string _ActivationStatus;
        public string ActivationStatus
        {
            get { return _ActivationStatus; }
            set { this.SetPropertyValue(ref _ActivationStatus, value, "ActivationStatus"); }
        }
        private string _DonglePromptText;
        public string DonglePromptText
        {
            get { return _DonglePromptText; }
            set { this.SetPropertyValue(ref _DonglePromptText, value, "DonglePromptText"); }
        }
        #endregion

        /// <summary>
        /// IsRegistered, IsContinue2Trial and IsTrialChange have no setters and raise no change
        /// notification; the command methods set their backing fields just before Exit.
        /// </summary>
        private bool _IsRegistered = false;
        public bool IsRegistered
        {
            get { return _IsRegistered; }
        }
        private bool _IsContinue2Trial = false;
        public bool IsContinue2Trial
        {
            get { return _IsContinue2Trial; }
        }
        private bool _IsShowExtension = false;
        public bool IsShowExtension
        {
            get { return _IsShowExtension; }
            set
            {
                this.SetPropertyValue(ref _IsShowExtension, value, "IsShowExtension");
            }
        }
        private bool _IsTrialChange = false;
        public bool IsTrialChange
        {
            get { return _IsTrialChange; }
        }

        /// <summary>
        /// LoadActivationInfo resets this to false and sets it again only when an authorised
        /// sub-system version differs from the main version.
        /// </summary>
        private bool _IsShowSubVersion=false;
        public bool IsShowSubVersion
        {
            get { return _IsShowSubVersion; }
            set
            {
                this.SetPropertyValue(ref _IsShowSubVersion, value, ()=> IsShowSubVersion);
            }
        }
        private string _SubSystemVersion;
        public string SubSystemVersion
        {
            get { return _SubSystemVersion; }
            set { this.SetPropertyValue(ref _SubSystemVersion, value, "SubSystemVersion"); }
        }

        private bool _IsShowTrialSoft = false;
        /// <summary>
        /// 注册界面显示的为试用版
        /// </summary>
        public bool IsShowTrialSoft
        {
            get { return _IsShowTrialSoft; }
            set { this.SetPropertyValue(ref _IsShowTrialSoft , value, "IsShowTrialSoft"); }
        }

        /// <summary>
        /// Read by KeyDownEvent, so the hidden extension switch cannot show the extension while the
        /// installer disables the trial.
        /// </summary>
        public bool IsDisableTrial
        {
            get
            {
                return Cal2.Wpf.ModuleBase.Installer.ACalInstallerProfile.Current.InstallerParameter.DISABLE_TRIAL == true;
            }
        }


        /// <summary>
        /// 标示为专业授权a-cal时，直接暴力到全功能版本
        /// </summary>
        public bool IsFullFunction
        {
            get
            {
                // Uses the same company and flag-file test as the choice of the trial command in
                // the constructor.
                return ACalProductInfo.Company == CompanyName.Telveria 
                    && File.Exists(Cal2FileSystem.Instance.TelveriaPresetLicenseFlagFile);
            }
        }

        /// <summary>
        /// Telveria shows the "licence manage" caption, and every other company shows "edition
        /// manage".
        /// </summary>
        public string LicenseMangerString
        {
            get
            {
                return ACalProductInfo.Company == CompanyName.Telveria ? 
                    Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_BUTTON_LICENSEMANAGE") :
                    Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_BUTTON_EDITIONMANAGE");
            }
        }
        

        /// <summary>
        /// Trial licence built by Continue2TrialACal; LoadActivationInfo declares its own local of
        /// the same name and does not touch this field.
        /// </summary>
        private Cal2.Dongles.Client.Interfaces.LicenseInfo license = new Dongles.Client.Interfaces.LicenseInfo();

        private void GetMachineCode()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            // The default name and .amc extension are suggested only; the service writes to
            // whatever path the user confirms.
            saveFileDialog.Filter = "Machine Code File|*.amc";
            saveFileDialog.DefaultExt = ".amc";
            saveFileDialog.FileName = "MachineCode.amc";
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (licenseService.GetMachineCode(saveFileDialog.FileName))
                {
                    ACalMessageBox.ShowInfo(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
                }
                else
                {
                    ACalMessageBox.ShowInfo(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFAILED"));
                }
            }
        }

        /// <summary>
        /// 设置试用
        /// </summary>
        private void Continue2TrialACal()
        {
            // Marks the continue-to-trial outcome first and clears the FollowFunction value in the
            // Auth section of the settings file.
            _IsContinue2Trial = true;
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile,
                "Auth", "FollowFunction", "");

            Dictionary<LicenseModuleType, bool> modulePass = new Dictionary<LicenseModuleType, bool>();
            // Only the base module is passed as granted when the trial licence is created from the
            // installer parameters.
            modulePass.Add(LicenseModuleType.ProModuleBase, true);

            license.CreateTrialLicense(
                Cal2.Wpf.ModuleBase.Installer.ACalInstallerProfile.Current.InstallerParameter, modulePass);

            // Trial data is written only when no module file exists yet; otherwise existing trials
            // are kept, but IsTrialChange is still set and the dialog closes.
            if (!LicenseModuleHelper.IsContainModuleFile())
            {
                ModuleTrialData data = new ModuleTrialData();
                // The trial runs from now for the licence's available days; for example, with
                // NumberOfDaysAvailable = 15 the end date is 15 days from now, and the start and
                // update dates are now.
                data = new ModuleTrialData
                {
                    IsShow = true,
                    TrialEndDate = System.DateTime.Now + new TimeSpan(license.NumberOfDaysAvailable, 0, 0, 0),
                    TrialStartDate = System.DateTime.Now,
                    TrialUpdateDate = System.DateTime.Now
                };
                LicenseModuleHelper.SoftModules.ForEach(t =>
                {
                    // A module gets the trial when the trial licence authorises its type, or for
                    // every module when the company check matches; Func_None is skipped either
                    // way.
                    if (license.GetModuleAuthurizationValue((byte)t.ModuleType)
                        || ACalProductInfo.Company == CompanyName.Telveria)
                        if (!(t.ModuleType == LicenseModuleType.Func_None))
                        {
                            LicenseModuleHelper.UpdateModuleTrialData(t,
                                data);
                        }
                });

                // For each UUT type in the last classification with ClassID 100, the last soft
                // module with the same UUTTypeID gets the same trial data.
                if (license.BoolProperties1 == false)
                {
                    //UUT的模块设置试用
                    Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.UUTClassificationList
                        .Where(t => t.ClassID == 100).LastOrDefault().UUTTypeList.ToList().ForEach(t =>
                        {
                            Cal2.Dongles.Client.Interfaces.LicenseModuleHelper.UpdateModuleTrialData(
                Cal2.Dongles.Client.Interfaces.LicenseModuleHelper.SoftModules.Where(t1 => t.UUTTypeID == t1.UUTTypeID).LastOrDefault(),
                data);
                        });
                }
            }

            _IsTrialChange = true;
            Exit();
        }

        /// <summary>
        /// 注册中心
        /// </summary>
        private void LicenseManger(object obj)
        {
            // The manager receives the current software version text and the trial visibility, and
            // when a trial is shown its view is told to open on the trial page before it is bound.
            ACalStandaloneRegisterManagerViewModel vm = new ACalStandaloneRegisterManagerViewModel(false, SoftwareVersion);
            vm.IsShowTrialSoft = IsShowTrialSoft;
            Cal2.Wpf.Business.Views.ACalStandaloneRegisterManagerView view = new Cal2.Wpf.Business.Views.ACalStandaloneRegisterManagerView();
            if (IsShowTrialSoft)
                view.ShowTrialFirst();
            view.DataContext = vm;
            vm.CloseRequest += view.HandleCloseRequest;

            var result = view.ShowDialog();

            // The manager's trial-change result is copied back, and this dialog then closes
            // whatever the manager's dialog result was.
            _IsTrialChange = vm.IsTrialChange;
            Exit();
        }

        public void KeyDownEvent(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Either Ctrl key, either Shift key and P must all be held together.
            if ((e.KeyboardDevice.IsKeyDown(System.Windows.Input.Key.LeftCtrl) ||
                e.KeyboardDevice.IsKeyDown(System.Windows.Input.Key.RightCtrl))
                && (e.KeyboardDevice.IsKeyDown(System.Windows.Input.Key.LeftShift) ||
                e.KeyboardDevice.IsKeyDown(System.Windows.Input.Key.RightShift))
                && e.KeyboardDevice.IsKeyDown(System.Windows.Input.Key.P))
            {
                // This sets the flag instead of toggling it, so repeated presses keep the
                // extension shown unless trials are disabled.
                IsShowExtension = !IsDisableTrial;
            }
        }

        private void Exit()
        {
            // Every path that closes this dialog goes through here, always with a true close
            // result.
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// 加载注册信息
        /// </summary>
        private void LoadActivationInfo()
        {
            // Resets the sub-version display and the unregistered placeholders first, so each
            // early return below leaves the dialog showing "not activated".
            this.IsShowSubVersion = false;
            this.SubSystemVersion = "";
            ShowNotActivationInfo();
            // When the hardware cannot be detected, nothing is read and the placeholders stay.
            if (!licenseService.DetectHardwareInfo())
            {
                return;
            }

            currentActivationInfo = licenseService.ReadActivationFile();
            Cal2.Wpf.Business.Helper.ActivationFileDetectionStatus detectionStatus =
                   licenseService.CheckActivationFile(currentActivationInfo);
            // A missing, damaged or tampered activation file is treated as no activation: all
            // activation files are deleted, and the version shown comes from the installer
            // parameters instead of a licence.
            if (detectionStatus == Cal2.Wpf.Business.Helper.ActivationFileDetectionStatus.NoFoundOrDamaged
                || detectionStatus == Cal2.Wpf.Business.Helper.ActivationFileDetectionStatus.Tampered)
            {
                currentActivationInfo = null;
                licenseService.DeleteAllActivationFile();
                this.SoftwareVersion = Cal2.Wpf.ModuleBase.ACalProductInfo.GetSoftwareVersionName(
                   Cal2.Dongles.Client.Interfaces.LicenseModuleHelper.VerifySoftwareVersion(
                        Cal2.Wpf.ModuleBase.Installer.ACalInstallerProfile.Current.InstallerParameter.SoftVersion));
                if (Cal2.Wpf.ModuleBase.Installer.ACalInstallerProfile.Current.InstallerParameter.EvaluationVersionType ==
                    Cal2.Dongles.Client.Interfaces.EvaluationVersionTypeOfACalInstaller.Unlimited)
                {
                    if (licenseService.GetTrialData().IsEmpty())
                        return;
                }
                return;
            }

            Cal2.Dongles.Client.Interfaces.LicenseInfo license = currentActivationInfo.GetLicense();
            // An empty licence also keeps the unregistered placeholders.
            if (license.IsEmpty())
                return;
            this.SoftwareVersion = Cal2.Wpf.ModuleBase.ACalProductInfo.GetSoftwareVersionName(
            Cal2.Dongles.Client.Interfaces.LicenseModuleHelper.VerifySoftwareVersion(license.GetSoftwareVersion()));
            if (currentActivationInfo.ActivationType == Cal2.Dongles.Client.Interfaces.ActivationType.Dongle)
            {
                // Shows the dongle as model/HID/version; for example, model A, HID B and version C
                // give "A/B/C".
                this.DonglePromptText = string.Format("{0}/{1}/{2}", currentActivationInfo.DongleModel,
                    currentActivationInfo.DongleHID, currentActivationInfo.DongleVersion);
                this.ActivationType = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_SOFTDOG");
            }
            else
            {
                this.DonglePromptText = "N/A";
                this.ActivationType = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_LICENSE");
            }

            this.LicenseNumber = license.LicenseNumber;
            try
            {
                // The licensee bytes are decoded as UTF-8 and NUL characters are removed; if this
                // throws, LicenseTo keeps the "---" placeholder.
                this.LicenseTo = Encoding.UTF8.GetString(license.GetLicenseTo()).Replace("\0", "");
            }
            catch
            {

            }
            // An expired licence still shows its details and only changes the status text; every
            // other status that reaches this point counts as registered.
            if (detectionStatus == Cal2.Wpf.Business.Helper.ActivationFileDetectionStatus.LicenseExpired)
            {
                this.ActivationStatus = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_LICENSEEXPIRED");
            }
            else
            {
                this.ActivationStatus = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_REGISTERED");
            }

            StringBuilder sb = new StringBuilder();
            List<Cal2.Dongles.Client.Interfaces.SubSystemLicenseAttribute> subs = license.GetSubSystemInfo();

            // Only sub-systems authorised in the licence are listed, each as one line of
            // "localised name: version name".
            foreach (var sub in subs)
            {
                if (license.GetModuleAuthurizationValue((byte)sub.SubSystemId))
                {
                    Cal2.Dongles.Client.Interfaces.WelteNixwareVersion subVer = license.GetSubSystemSoftVersion(
                        Cal2.Dongles.Client.Interfaces.LicenseModuleHelper.VerifySoftwareVersion(license.GetSoftwareVersion()),
                        sub.SubSystemId);

                    Cal2.Dongles.Client.Interfaces.SubSystemLicenseAttribute item =
                        license.GetSubSystemVersionFunctionIndex(sub.SubSystemId);
                    // A sub-system without a version entry adds no line, but its version is still
                    // compared with the main version below.
                    if (item != null)
                    {
                        sb.AppendLine(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(item.Name) + ": " + Cal2.Wpf.ModuleBase.ACalProductInfo.GetSoftwareVersionName(subVer));
                    }
                    // For example, if the main licence version is X and a sub-system is licensed
                    // at Y, with Y not equal to X, the sub-version block is shown.
                    if (subVer != Cal2.Dongles.Client.Interfaces.LicenseModuleHelper.VerifySoftwareVersion(license.GetSoftwareVersion()))
                    {
                        this.IsShowSubVersion = true;
                    }
                }
            }
            SubSystemVersion = sb.ToString();
        }

        private void ShowNotActivationInfo()
        {
            // The chained assignment puts "---" into the version, activation type, licence number
            // and licensee at once.
            this.SoftwareVersion = this.ActivationType = this.LicenseNumber = this.LicenseTo =
                        "---";
            this.ActivationStatus = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_UNREGISTERED");
            this.DonglePromptText = "N/A";
        }
    }
}
