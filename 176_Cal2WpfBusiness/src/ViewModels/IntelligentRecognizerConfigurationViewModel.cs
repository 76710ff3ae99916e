/*
 * Backs a recognizer settings dialog. The constructor copies the current values from the
 * GlobalParam singleton into bindable properties, the view edits them, and Save writes them back
 * and persists them. Estimated accuracy values are shown scaled, times 5 for dial and locomotive
 * gauges and times 10 for precision gauges, and are divided by the same factor on save. OK saves
 * first only when the instance was built with saving enabled, and it closes only if Save succeeds.
 * Cancel closes without touching GlobalParam. Save rejects negative default accuracies in any
 * gauge section that is shown, then updates GlobalParam, calls the DAO save and writes the camera
 * flags to the settings INI file.
 */
using Cal2.DataAccess;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.IntelligentRecognizer;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Business.ViewModels
{
    /// <summary>
    /// Edits live only in this view model until Save runs, so closing the dialog any other way
    /// leaves GlobalParam with its earlier values.
    /// </summary>
    public class IntelligentRecognizerConfigurationViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        public Cal2.Windows.Interfaces.IDelegateCommand OKCommand { get; private set; }

        public Cal2.Windows.Interfaces.IDelegateCommand CancelCommand { get; private set; }

        public string Title { get; set; }
        /// <summary>
        /// These two-entry choice lists are built once by InitializeRecognizerDutInfoFieldOptions.
        /// Their Value members are the FieldNoResultAction and FieldDifferentResultAction values
        /// that each field row holds.
        /// </summary>
        public ObservableCollection<RecognizerNoResultActionOption> NoResultActionOptions { get; private set; }
        public ObservableCollection<RecognizerDifferentResultActionOption> DifferentResultActionOptions { get; private set; }

        /// <summary>
        /// Holds one row per stored DUT info field setting. The rows are built from GlobalParam in
        /// the constructor and turned back into settings through ToConfig in Save, and Select keeps
        /// the same row order in both directions.
        /// </summary>
        private ObservableCollection<RecognizerDutInfoFieldSettingsViewModel> _RecognizerDutInfoFieldConfigs;
        public ObservableCollection<RecognizerDutInfoFieldSettingsViewModel> RecognizerDutInfoFieldConfigs { get { return _RecognizerDutInfoFieldConfigs; } set { SetPropertyValue(ref _RecognizerDutInfoFieldConfigs, value, () => RecognizerDutInfoFieldConfigs); } }

        private bool _IsSaveRecognizeImage;
        /// <summary>
        /// The image flag is cleared only when SetPropertyValue reports a change and the new value
        /// is false. Setting this to false when it is already false leaves IsShowRecognizeImage
        /// alone.
        /// </summary>
        public bool IsSaveRecognizeImage { get { return _IsSaveRecognizeImage; } set { if (SetPropertyValue(ref _IsSaveRecognizeImage, value, () => IsSaveRecognizeImage)) { if (value == false) IsShowRecognizeImage = false; } } }

        private bool _IsShowRecognizeImage;
        public bool IsShowRecognizeImage { get { return _IsShowRecognizeImage; } set { SetPropertyValue(ref _IsShowRecognizeImage, value, () => IsShowRecognizeImage); } }

        private double _DialRecognizerEstimatedAccuracy;
        /// <summary>
        /// Shows the stored EstimatedAccuracy times 5. For example, a stored 0.2 appears as 1.0,
        /// and an entered 1.5 is saved as 0.3.
        /// </summary>
        public double DialRecognizerEstimatedAccuracy { get { return _DialRecognizerEstimatedAccuracy; } set { SetPropertyValue(ref _DialRecognizerEstimatedAccuracy, value, () => DialRecognizerEstimatedAccuracy); } }

        private bool _IsDialRecognizerEstimatedAccuracyEnabled;
        public bool IsDialRecognizerEstimatedAccuracyEnabled { get { return _IsDialRecognizerEstimatedAccuracyEnabled; } set { SetPropertyValue(ref _IsDialRecognizerEstimatedAccuracyEnabled, value, () => IsDialRecognizerEstimatedAccuracyEnabled); } }

        private double _PrecisionRecognizerEstimatedAccuracy;
        /// <summary>
        /// Scaled by 10 instead of 5. A stored 0.05 shows as 0.5, and an entered 0.8 saves as 0.08.
        /// </summary>
        public double PrecisionRecognizerEstimatedAccuracy { get { return _PrecisionRecognizerEstimatedAccuracy; } set { SetPropertyValue(ref _PrecisionRecognizerEstimatedAccuracy, value, () => PrecisionRecognizerEstimatedAccuracy); } }

        private bool _IsPrecisionRecognizerEstimatedAccuracyEnabled;
        public bool IsPrecisionRecognizerEstimatedAccuracyEnabled { get { return _IsPrecisionRecognizerEstimatedAccuracyEnabled; } set { SetPropertyValue(ref _IsPrecisionRecognizerEstimatedAccuracyEnabled, value, () => IsPrecisionRecognizerEstimatedAccuracyEnabled); } }

        private double _LocomotiveRecognizerEstimatedAccuracy;
        /// <summary>
        /// Uses the same times-5 scaling as the dial value, undone by dividing by 5 in Save.
        /// </summary>
        public double LocomotiveRecognizerEstimatedAccuracy { get { return _LocomotiveRecognizerEstimatedAccuracy; } set { SetPropertyValue(ref _LocomotiveRecognizerEstimatedAccuracy, value, () => LocomotiveRecognizerEstimatedAccuracy); } }

        private bool _IsLocomotiveRecognizerEstimatedAccuracyEnabled;
        public bool IsLocomotiveRecognizerEstimatedAccuracyEnabled { get { return _IsLocomotiveRecognizerEstimatedAccuracyEnabled; } set { SetPropertyValue(ref _IsLocomotiveRecognizerEstimatedAccuracyEnabled, value, () => IsLocomotiveRecognizerEstimatedAccuracyEnabled); } }

        private bool _IsAutoRecognizeDutInfoEnabled;
        public bool IsAutoRecognizeDutInfoEnabled { get { return _IsAutoRecognizeDutInfoEnabled; } set { SetPropertyValue(ref _IsAutoRecognizeDutInfoEnabled, value, () => IsAutoRecognizeDutInfoEnabled); } }

        private bool _IsPromptAfterAutoRecognize;
        public bool IsPromptAfterAutoRecognize { get { return _IsPromptAfterAutoRecognize; } set { SetPropertyValue(ref _IsPromptAfterAutoRecognize, value, () => IsPromptAfterAutoRecognize); } }

        private bool _AutoIdentifyDialInfoOnDeviceChange;
        public bool AutoIdentifyDialInfoOnDeviceChange { get { return _AutoIdentifyDialInfoOnDeviceChange; } set { SetPropertyValue(ref _AutoIdentifyDialInfoOnDeviceChange, value, () => AutoIdentifyDialInfoOnDeviceChange); } }

        /// <summary>
        /// Starts at 3 and is clamped to at least 3 on load and on save. A stored 1 loads as 3, and
        /// an entered 0 is saved as 3.
        /// </summary>
        private int _GaugeChangeRecognizeCooldownSeconds = 3;
        public int GaugeChangeRecognizeCooldownSeconds { get { return _GaugeChangeRecognizeCooldownSeconds; } set { SetPropertyValue(ref _GaugeChangeRecognizeCooldownSeconds, value, () => GaugeChangeRecognizeCooldownSeconds); } }

        /// <summary>
        /// Save writes this value and the next four settings to the CameraSetting section of the
        /// settings INI file, as well as to GlobalParam.
        /// </summary>
        private bool _AutomaticSynchronizationEnabled;
        public bool AutomaticSynchronizationEnabled { get { return _AutomaticSynchronizationEnabled; } set { SetPropertyValue(ref _AutomaticSynchronizationEnabled, value, () => AutomaticSynchronizationEnabled); } }

        private bool _IsShowManualSynchronization;
        public bool IsShowManualSynchronization { get { return _IsShowManualSynchronization; } set { SetPropertyValue(ref _IsShowManualSynchronization, value, () => IsShowManualSynchronization); } }

        /// <summary>
        /// The constructor replaces this initializer and the next two with GlobalParam values. They
        /// only hold before that assignment runs.
        /// </summary>
        private bool _IsAutoGenerateModel = true;
        public bool IsAutoGenerateModel { get { return _IsAutoGenerateModel; } set { SetPropertyValue(ref _IsAutoGenerateModel, value, () => IsAutoGenerateModel); } }

        private bool _AutoStandbyEnabled = true;
        public bool AutoStandbyEnabled { get { return _AutoStandbyEnabled; } set { SetPropertyValue(ref _AutoStandbyEnabled, value, () => AutoStandbyEnabled); } }

        private int _AutoStandbyWaitingTime = 15;
        public int AutoStandbyWaitingTime { get { return _AutoStandbyWaitingTime; } set { SetPropertyValue(ref _AutoStandbyWaitingTime, value, () => AutoStandbyWaitingTime); } }

        public bool IsConSTSoftware => ACalProductInfo.Company == CompanyName.ConST;

        /// <summary>
        /// Each flag is recomputed on every read by UUTTypeHelper.IsContain with a fixed code. Save
        /// uses these flags so that it validates only the gauge sections they enable.
        /// </summary>
        public bool IsShowDialPressureGaugeConfig => UUTTypeHelper.IsContain(100100);
        public bool IsShowPrecisionPressureGaugeConfig => UUTTypeHelper.IsContain(100110);
        public bool IsShowLocomotivePressureGaugeConfig => UUTTypeHelper.IsContain(1001000);

        private bool _IsUseDefaultWhenAccuracyMissing;
        /// <summary>
        /// This value is copied to and from GlobalParam unchanged. Nothing in this class acts on
        /// it.
        /// </summary>
        public bool IsUseDefaultWhenAccuracyMissing
        {
            get { return _IsUseDefaultWhenAccuracyMissing; }
            set { SetPropertyValue(ref _IsUseDefaultWhenAccuracyMissing, value, () => IsUseDefaultWhenAccuracyMissing); }
        }

        private double _DialPressureGaugeDefaultAccuracy;
        public double DialPressureGaugeDefaultAccuracy
        {
            get { return _DialPressureGaugeDefaultAccuracy; }
            set { SetPropertyValue(ref _DialPressureGaugeDefaultAccuracy, value, () => DialPressureGaugeDefaultAccuracy); }
        }
        /// <summary>
        /// Holds the grade list for the dial gauge default accuracy, taken in the constructor from
        /// GlobalParam's AccuracyList.
        /// </summary>
        private ObservableCollection<double> _DialPressureGaugeAccuracyGradeCN;
        public ObservableCollection<double> DialPressureGaugeAccuracyGradeCN
        {
            get { return _DialPressureGaugeAccuracyGradeCN; }
            set { SetPropertyValue(ref _DialPressureGaugeAccuracyGradeCN, value, () => DialPressureGaugeAccuracyGradeCN); }
        }

        private double _PrecisionPressureGaugeDefaultAccuracy;
        public double PrecisionPressureGaugeDefaultAccuracy
        {
            get { return _PrecisionPressureGaugeDefaultAccuracy; }
            set { SetPropertyValue(ref _PrecisionPressureGaugeDefaultAccuracy, value, () => PrecisionPressureGaugeDefaultAccuracy); }
        }

        /// <summary>
        /// Holds the default for the precision gauge's separate Accuracy_300 grade list. Save
        /// validates it together with PrecisionPressureGaugeDefaultAccuracy.
        /// </summary>
        private double _Accuracy300PrecisionPressureGaugeDefaultAccuracy;
        public double Accuracy300PrecisionPressureGaugeDefaultAccuracy
        {
            get { return _Accuracy300PrecisionPressureGaugeDefaultAccuracy; }
            set { SetPropertyValue(ref _Accuracy300PrecisionPressureGaugeDefaultAccuracy, value, () => Accuracy300PrecisionPressureGaugeDefaultAccuracy); }
        }

        private ObservableCollection<double> _PrecisionPressureGaugeAccuracyGradeCN;
        public ObservableCollection<double> PrecisionPressureGaugeAccuracyGradeCN
        {
            get { return _PrecisionPressureGaugeAccuracyGradeCN; }
            set { SetPropertyValue(ref _PrecisionPressureGaugeAccuracyGradeCN, value, () => PrecisionPressureGaugeAccuracyGradeCN); }
        }

        private ObservableCollection<double> _PrecisionPressureGaugeAccuracy300GradeCN;
        public ObservableCollection<double> PrecisionPressureGaugeAccuracy300GradeCN
        {
            get { return _PrecisionPressureGaugeAccuracy300GradeCN; }
            set { SetPropertyValue(ref _PrecisionPressureGaugeAccuracy300GradeCN, value, () => PrecisionPressureGaugeAccuracy300GradeCN); }
        }

        private double _LocomotivePressureGaugeDefaultAccuracy;
        public double LocomotivePressureGaugeDefaultAccuracy
        {
            get { return _LocomotivePressureGaugeDefaultAccuracy; }
            set { SetPropertyValue(ref _LocomotivePressureGaugeDefaultAccuracy, value, () => LocomotivePressureGaugeDefaultAccuracy); }
        }

        private ObservableCollection<double> _LocomotivePressureGaugeAccuracyGradeCN;
        public ObservableCollection<double> LocomotivePressureGaugeAccuracyGradeCN
        {
            get { return _LocomotivePressureGaugeAccuracyGradeCN; }
            set { SetPropertyValue(ref _LocomotivePressureGaugeAccuracyGradeCN, value, () => LocomotivePressureGaugeAccuracyGradeCN); }
        }

        /// <summary>
        /// Decides whether OK calls Save before closing. Only the constructor argument sets it.
        /// </summary>
        private bool _IsSaveOnWindowsClose = true;

        /// <summary>
        /// Pass false when the caller saves through the public Save method itself. OK then closes
        /// with a true result and writes nothing.
        /// </summary>
        public IntelligentRecognizerConfigurationViewModel(bool saveConfigOnWindowsClose = true)
        {
            // Both commands end in RaiseCloseRequest. OK passes true and Cancel passes false.
            OKCommand = new Cal2.Windows.Mvvm.DelegateCommand(OK);
            CancelCommand = new Cal2.Windows.Mvvm.DelegateCommand(Cancel);

            Title = LanguageHelper.Instance.GetString("LANG_COMMON_RECOGNIZER");

            // Builds the fixed option lists. The field rows are built later in the constructor,
            // from GlobalParam.
            InitializeRecognizerDutInfoFieldOptions();

            // The grade lists load first, and each default is seeded with its list's first entry,
            // or 0 for an empty list through FirstOrDefault. The stored DefaultAccuracy values
            // assigned further down then replace these seeds.
            DialPressureGaugeAccuracyGradeCN = GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList;
            PrecisionPressureGaugeAccuracyGradeCN = GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList;
            PrecisionPressureGaugeAccuracy300GradeCN = GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.AccuracyList;
            LocomotivePressureGaugeAccuracyGradeCN = GlobalParam.Instance.LocomotivePressureGauge.Accuracy.AccuracyList;
            DialPressureGaugeDefaultAccuracy = DialPressureGaugeAccuracyGradeCN.FirstOrDefault();
            PrecisionPressureGaugeDefaultAccuracy = PrecisionPressureGaugeAccuracyGradeCN.FirstOrDefault();
            Accuracy300PrecisionPressureGaugeDefaultAccuracy = PrecisionPressureGaugeAccuracy300GradeCN.FirstOrDefault();
            LocomotivePressureGaugeDefaultAccuracy = LocomotivePressureGaugeAccuracyGradeCN.FirstOrDefault();

            // Save is assigned before show. Going from false to false causes no side effect, so
            // the stored show value is kept as loaded.
            IsSaveRecognizeImage = GlobalParam.Instance.IsSaveRecognizeImage;
            IsShowRecognizeImage = GlobalParam.Instance.IsShowRecognizeImage;

            // The stored estimated accuracy is multiplied here and divided by the same factor in
            // Save, so an unedited value round-trips: 0.3 loads as 1.5 and saves back as 0.3.
            DialRecognizerEstimatedAccuracy = GlobalParam.Instance.DialPressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy * 5;
            IsDialRecognizerEstimatedAccuracyEnabled = GlobalParam.Instance.DialPressureGauge.RecognizerEstimatedAccuracy.IsEnabled;
            DialPressureGaugeDefaultAccuracy = GlobalParam.Instance.DialPressureGauge.Accuracy.DefaultAccuracy;
            
            // The precision factor is 10 on this side, matched by the division by 10 in Save.
            PrecisionRecognizerEstimatedAccuracy = GlobalParam.Instance.PrecisionPressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy * 10;
            IsPrecisionRecognizerEstimatedAccuracyEnabled = GlobalParam.Instance.PrecisionPressureGauge.RecognizerEstimatedAccuracy.IsEnabled;
            PrecisionPressureGaugeDefaultAccuracy = GlobalParam.Instance.PrecisionPressureGauge.Accuracy.DefaultAccuracy;
            Accuracy300PrecisionPressureGaugeDefaultAccuracy = GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.DefaultAccuracy;

            LocomotiveRecognizerEstimatedAccuracy = GlobalParam.Instance.LocomotivePressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy * 5;
            IsLocomotiveRecognizerEstimatedAccuracyEnabled = GlobalParam.Instance.LocomotivePressureGauge.RecognizerEstimatedAccuracy.IsEnabled;
            LocomotivePressureGaugeDefaultAccuracy = GlobalParam.Instance.LocomotivePressureGauge.Accuracy.DefaultAccuracy;

            IsAutoRecognizeDutInfoEnabled = GlobalParam.Instance.IsAutoRecognizeDutInfoEnabled;
            IsPromptAfterAutoRecognize = GlobalParam.Instance.IsPromptAfterAutoRecognize;
            // Runs after the option lists exist, so each row's action values match entries in
            // NoResultActionOptions and DifferentResultActionOptions.
            InitializeRecognizerDutInfoFieldConfigs();
            AutoIdentifyDialInfoOnDeviceChange = GlobalParam.Instance.AutoIdentifyDialInfoOnDeviceChange;
            // Raises any stored value below 3 to 3. For example, 2 becomes 3, while 10 stays 10.
            GaugeChangeRecognizeCooldownSeconds = Math.Max(3, GlobalParam.Instance.GaugeChangeRecognizeCooldownSeconds);
            IsUseDefaultWhenAccuracyMissing = GlobalParam.Instance.IsUseDefaultWhenAccuracyMissing;

            AutomaticSynchronizationEnabled = GlobalParam.Instance.AutomaticSynchronizationEnabled;
            IsShowManualSynchronization = GlobalParam.Instance.IsShowManualSynchronization;
            IsAutoGenerateModel = GlobalParam.Instance.IsAutoGenerateModel;
            AutoStandbyEnabled = GlobalParam.Instance.AutoStandbyEnabled;
            AutoStandbyWaitingTime = GlobalParam.Instance.AutoStandbyWaitingTime;
            // Stored last, and nothing earlier in the constructor reads it.
            _IsSaveOnWindowsClose = saveConfigOnWindowsClose;
        }

        /// <summary>
        /// When Save fails validation, it has already shown a warning and OK returns, so the dialog
        /// stays open for correction. Otherwise the close request carries true.
        /// </summary>
        private void OK()
        {
            if (_IsSaveOnWindowsClose)
            {
                if (!Save())
                    return;
            }

            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Returns false and writes nothing when a shown gauge section has a negative default
        /// accuracy. Zero passes because the checks use less than zero. On success it updates
        /// GlobalParam, persists through GlobalParamDAO and the INI file, and returns true.
        /// </summary>
        public bool Save()
        {
            // A hidden section is not checked here, so its default accuracy is written out even
            // when negative.
            if (IsShowDialPressureGaugeConfig && DialPressureGaugeDefaultAccuracy < 0)
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ACCURACYSHOULDBEPOSITIVE"));
                return false;
            }

            // Either precision default being negative fails this check. For example, 0.1 with -0.5
            // is rejected.
            if (IsShowPrecisionPressureGaugeConfig && (PrecisionPressureGaugeDefaultAccuracy < 0 || Accuracy300PrecisionPressureGaugeDefaultAccuracy < 0))
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ACCURACYSHOULDBEPOSITIVE"));
                return false;
            }

            if (IsShowLocomotivePressureGaugeConfig && LocomotivePressureGaugeDefaultAccuracy < 0)
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ACCURACYSHOULDBEPOSITIVE"));
                return false;
            }

            GlobalParam.Instance.IsSaveRecognizeImage = IsSaveRecognizeImage;
            GlobalParam.Instance.IsShowRecognizeImage = IsShowRecognizeImage;
            // Reverses the display scaling, so a shown 1.0 is stored as 0.2.
            GlobalParam.Instance.DialPressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy = DialRecognizerEstimatedAccuracy / 5;
            GlobalParam.Instance.DialPressureGauge.RecognizerEstimatedAccuracy.IsEnabled = IsDialRecognizerEstimatedAccuracyEnabled;
            GlobalParam.Instance.DialPressureGauge.Accuracy.DefaultAccuracy = DialPressureGaugeDefaultAccuracy;
            // Divides by 10 to match the times-10 scaling applied on load.
            GlobalParam.Instance.PrecisionPressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy = PrecisionRecognizerEstimatedAccuracy / 10;
            GlobalParam.Instance.PrecisionPressureGauge.RecognizerEstimatedAccuracy.IsEnabled = IsPrecisionRecognizerEstimatedAccuracyEnabled;
            GlobalParam.Instance.PrecisionPressureGauge.Accuracy.DefaultAccuracy = PrecisionPressureGaugeDefaultAccuracy;
            GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.DefaultAccuracy = Accuracy300PrecisionPressureGaugeDefaultAccuracy;

            GlobalParam.Instance.LocomotivePressureGauge.RecognizerEstimatedAccuracy.EstimatedAccuracy = LocomotiveRecognizerEstimatedAccuracy / 5;
            GlobalParam.Instance.LocomotivePressureGauge.RecognizerEstimatedAccuracy.IsEnabled = IsLocomotiveRecognizerEstimatedAccuracyEnabled;
            GlobalParam.Instance.LocomotivePressureGauge.Accuracy.DefaultAccuracy = LocomotivePressureGaugeDefaultAccuracy;

            GlobalParam.Instance.IsAutoRecognizeDutInfoEnabled = IsAutoRecognizeDutInfoEnabled;
            GlobalParam.Instance.IsPromptAfterAutoRecognize = IsPromptAfterAutoRecognize;

            // Replaces the global collection with a new one built row by row from ToConfig, in the
            // dialog's row order.
            GlobalParam.Instance.RecognizerDutInfoFieldConfigs = new ObservableCollection<RecognizerDutInfoFieldSetting>(RecognizerDutInfoFieldConfigs.Select(t => t.ToConfig()));
            GlobalParam.Instance.AutoIdentifyDialInfoOnDeviceChange = AutoIdentifyDialInfoOnDeviceChange;
            // Clamped again, so a value typed below 3 in the dialog is stored as 3.
            GlobalParam.Instance.GaugeChangeRecognizeCooldownSeconds = Math.Max(3, GaugeChangeRecognizeCooldownSeconds);
            GlobalParam.Instance.IsUseDefaultWhenAccuracyMissing = IsUseDefaultWhenAccuracyMissing;

            // This camera flag is assigned before the DAO save, while
            // AutomaticSynchronizationEnabled, IsShowManualSynchronization and the standby
            // settings reach GlobalParam only after it.
            GlobalParam.Instance.IsAutoGenerateModel = IsAutoGenerateModel;

            GlobalParamDAO.SaveINTELRConfig();

            // Booleans are written as "1" or "0" and the waiting time as its integer text, all
            // under CameraSetting in the file that Cal2FileSystem.Instance.MySettingsFile names.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "AutomaticSynchronizationEnabled", AutomaticSynchronizationEnabled ? "1" : "0");
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "IsShowManualSynchronization", IsShowManualSynchronization ? "1" : "0");
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "IsAutoGenerateModel", IsAutoGenerateModel ? "1" : "0");
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "AutoStandbyEnabled", AutoStandbyEnabled ? "1" : "0");
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "AutoStandbyWaitingTime", AutoStandbyWaitingTime.ToString());

            // Copies the values just written to the INI file into GlobalParam for the running
            // session.
            GlobalParam.Instance.AutomaticSynchronizationEnabled = AutomaticSynchronizationEnabled;
            GlobalParam.Instance.IsShowManualSynchronization = IsShowManualSynchronization;
            GlobalParam.Instance.AutoStandbyEnabled = AutoStandbyEnabled;
            GlobalParam.Instance.AutoStandbyWaitingTime = AutoStandbyWaitingTime;
            return true;
        }

        /// <summary>
        /// Builds the two fixed choice lists with localized display names. Each entry pairs an enum
        /// value with its label.
        /// </summary>
        private void InitializeRecognizerDutInfoFieldOptions()
        {
            // The no-result choices are to keep the field's current value or to clear the field.
            NoResultActionOptions = new ObservableCollection<RecognizerNoResultActionOption>
            {
                new RecognizerNoResultActionOption
                {
                    Value = FieldNoResultAction.KeepExisting,
                    DisplayName = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_KEEP_EXISTING")
                },
                new RecognizerNoResultActionOption
                {
                    Value = FieldNoResultAction.ClearField,
                    DisplayName = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_CLEAR_FIELD")
                }
            };

            // The different-result choices are to replace directly or to ask before replacing.
            DifferentResultActionOptions = new ObservableCollection<RecognizerDifferentResultActionOption>
            {
                new RecognizerDifferentResultActionOption
                {
                    Value = FieldDifferentResultAction.Replace,
                    DisplayName = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_REPLACE_DIRECTLY")
                },
                new RecognizerDifferentResultActionOption
                {
                    Value = FieldDifferentResultAction.Ask,
                    DisplayName = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_ASK_BEFORE_REPLACE")
                }
            };
        }

        /// <summary>
        /// Creates one row view model per stored setting, copying its flags and actions and adding
        /// a localized label. An empty stored list yields an empty collection.
        /// </summary>
        private void InitializeRecognizerDutInfoFieldConfigs()
        {
            RecognizerDutInfoFieldConfigs = new ObservableCollection<RecognizerDutInfoFieldSettingsViewModel>(
                GlobalParam.Instance.RecognizerDutInfoFieldConfigs.Select(t => new RecognizerDutInfoFieldSettingsViewModel
                {
                    Field = t.Field,
                    DisplayName = GetRecognizerDutInfoFieldDisplayName(t.Field),
                    IsParticipateRecognize = t.IsParticipateRecognize,
                    NoResultAction = t.NoResultAction,
                    DifferentResultAction = t.DifferentResultAction
                })
            );
        }

        /// <summary>
        /// Maps a field to its label. FactoryNo uses the name from FactoryNoSetting instead of a
        /// language key. Any field not listed falls back to the enum member's name.
        /// </summary>
        private string GetRecognizerDutInfoFieldDisplayName(RecognizerDutInfoField field)
        {
            switch (field)
            {
                case RecognizerDutInfoField.Range:
                    return LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_FIELD_RANGE");
                case RecognizerDutInfoField.Manufacturer:
                    return LanguageHelper.Instance.GetString("LANG_UUT_MANUFACTURER");
                case RecognizerDutInfoField.UUTName:
                    return LanguageHelper.Instance.GetString("LANG_UUT_UUTNAME");
                case RecognizerDutInfoField.FactoryNo:
                    return GlobalParam.Instance.FactoryNoSetting.Name;
                case RecognizerDutInfoField.Accuracy:
                    return LanguageHelper.Instance.GetString("LANG_UUT_ACCURACY");
                case RecognizerDutInfoField.Resolution:
                    return LanguageHelper.Instance.GetString("LANG_UUT_DIVISION");
                default:
                    return field.ToString();
            }
        }

        /// <summary>
        /// Closes with false and writes nothing, so GlobalParam keeps the values it had before the
        /// dialog opened.
        /// </summary>
        private void Cancel()
        {
            RaiseCloseRequest(false);
        }
    }
}
