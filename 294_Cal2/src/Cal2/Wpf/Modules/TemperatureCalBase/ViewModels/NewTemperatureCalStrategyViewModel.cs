/*
 * View model for a dialog that edits a temperature calibration task's strategy settings and its
 * calibration parameters. The two-argument constructor seeds the view model from the running test
 * program: a deep clone of the task's calibration setting, the subscribed test solution and the
 * supplied strategy values. Apply copies the edited values back into the test program's
 * calibration task and closes the dialog. Apply-as-default also writes them to the INI file, the
 * subscription record and the stored task first, and applies only if both database saves report
 * success. Load-default reads the INI values and reloads the task's stored calibration setting
 * from the database.
 */
using System;
using System.ComponentModel.Composition;
using System.Text;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Util;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess.Config;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using System.Windows.Threading;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System.Windows;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.DomainModel;
using System.ComponentModel.Design;


namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{ 
    /// <summary>
    /// Holds an editable copy of the strategy values. Edits reach TestProgramBase.CalibrationTask
    /// only when SaveStrategySettings or SaveStrategySettingsAsDefault runs, so closing the dialog
    /// any other way leaves the task untouched.
    /// </summary>
    public class NewTemperatureCalStrategyViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        #region Command

        /// <summary>
        /// Bound to SaveStrategySettings, which updates the in-memory task and closes the dialog
        /// without writing anything to disk or the database.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand ApplyCommand { get; private set; }

        /// <summary>
        /// Bound to SaveStrategySettingsAsDefault, which persists the values to the INI file, the
        /// subscription record and the task record, then applies them.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand ApplyAsDefaultCommand { get; private set; }

        /// <summary>
        /// Bound to LoadDefaultSettings. Any unsaved edits in the dialog are overwritten.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand LoadDefaultSettingsCommand { get; private set; }

        /// <summary>
        /// Bound to EditCalParameter, which opens the parameter editor on
        /// TemperatureUUTCalParameter.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand EditCalParameterCommand { get; private set; }

        #endregion

        #region Public property

        /// <summary>
        /// Set to Start by the constructor. UpdateCalStrategyStage only ever moves it to
        /// CollectingData and never back.
        /// </summary>
        private TemperatureCalStrategyStage _CalStrategyStage;
        public TemperatureCalStrategyStage CalStrategyStage
        {
            get { return _CalStrategyStage; }
            set { SetPropertyValue(ref _CalStrategyStage, value, () => CalStrategyStage); }
        }

        private bool _IsEnableAutoSecondControlTemperature;
        public bool IsEnableAutoSecondControlTemperature
        {
            get { return _IsEnableAutoSecondControlTemperature; }
            set { SetPropertyValue(ref _IsEnableAutoSecondControlTemperature, value, () => IsEnableAutoSecondControlTemperature); }
        }

        /// <summary>
        /// Field initializers here and below apply only to the parameterless constructor. The
        /// two-argument constructor overwrites every strategy value through UpdateStrategySettings.
        /// </summary>
        private double _AutoSecondControlTemperatureLimitValue = 20;
        public double AutoSecondControlTemperatureLimitValue
        {
            get { return _AutoSecondControlTemperatureLimitValue; }
            set { SetPropertyValue(ref _AutoSecondControlTemperatureLimitValue, value, () => AutoSecondControlTemperatureLimitValue); }
        }

        private double _WaitingTimeBeforeJudgeReferenceStability = 30;
        public double WaitingTimeBeforeJudgeReferenceStability
        {
            get { return _WaitingTimeBeforeJudgeReferenceStability; }
            set { SetPropertyValue(ref _WaitingTimeBeforeJudgeReferenceStability, value, () => WaitingTimeBeforeJudgeReferenceStability); }
        }
        
        private double _JudgeReferenceStabilityDurationTimeLimit=30;
        public double JudgeReferenceStabilityDurationTimeLimit
        {
            get { return _JudgeReferenceStabilityDurationTimeLimit; }
            set { SetPropertyValue(ref _JudgeReferenceStabilityDurationTimeLimit, value, () => JudgeReferenceStabilityDurationTimeLimit); }
        }

        /// <summary>
        /// Being a ushort limits the value to 0..65535. An INI value outside that range fails to
        /// parse in ReadLocalStrategySettings and keeps the settings object's default.
        /// </summary>
        private ushort _CountdownSeconds;
        public ushort CountdownSeconds
        {
            get { return _CountdownSeconds; }
            set { SetPropertyValue(ref _CountdownSeconds, value, () => CountdownSeconds); }
        }

        private ushort _BroadcastInterval;
        public ushort BroadcastInterval
        {
            get { return _BroadcastInterval; }
            set { SetPropertyValue(ref _BroadcastInterval, value, () => BroadcastInterval); }
        }

        private TemperatureCalStrategySaveDataMethod _SaveCollectedDataMethod;
        public TemperatureCalStrategySaveDataMethod SaveCollectedDataMethod
        {
            get { return _SaveCollectedDataMethod; }
            set { SetPropertyValue(ref _SaveCollectedDataMethod, value, () => SaveCollectedDataMethod); }
        }

        private bool _IsCheckedTaskSync;
        public bool IsCheckedTaskSync
        {
            get { return _IsCheckedTaskSync; }
            set { SetPropertyValue(ref _IsCheckedTaskSync, value, () => IsCheckedTaskSync); }
        }

        private bool _IsCheckedVoiceBroadcast;
        public bool IsCheckedVoiceBroadcast
        {
            get { return _IsCheckedVoiceBroadcast; }
            set { SetPropertyValue(ref _IsCheckedVoiceBroadcast, value, () => IsCheckedVoiceBroadcast); }
        }


        private double _FinalTargetTemperature;
        public double FinalTargetTemperature
        {
            get { return _FinalTargetTemperature; }
            set { SetPropertyValue(ref _FinalTargetTemperature, value, () => FinalTargetTemperature); }
        }

        /// <summary>
        /// In SaveStrategySettingsAsDefault, any value other than Stop sets the profile's
        /// IsContinueControlTemperatureAfterTaskStop to true.
        /// </summary>
        private TemperatureCalStrategyOperationAfterTestFinished _OperationAfterTestFinished;
        public TemperatureCalStrategyOperationAfterTestFinished OperationAfterTestFinished
        {
            get { return _OperationAfterTestFinished; }
            set { SetPropertyValue(ref _OperationAfterTestFinished, value, () => OperationAfterTestFinished); }
        }

        private string _TemperatureUnitStr;
        public string TemperatureUnitStr
        {
            get { return _TemperatureUnitStr; }
            set { SetPropertyValue(ref _TemperatureUnitStr, value, () => TemperatureUnitStr); }
        }

        /// <summary>
        /// Taken from the test program's current set point when there is one. Otherwise it comes
        /// from the profile, but only outside advanced config mode, so it can stay null.
        /// SaveStrategySettingsAsDefault dereferences it.
        /// </summary>
        private SubscribedTestSolutionDataView _SubscribedTestSolution;
        public SubscribedTestSolutionDataView SubscribedTestSolution
        {
            get { return _SubscribedTestSolution; }
            set { SetPropertyValue(ref _SubscribedTestSolution, value, () => SubscribedTestSolution); }
        }

        /// <summary>
        /// Wraps a deep clone of the task's CalSetting, so editing parameters does not alter the
        /// task until a save assigns UUTParameter.CalibrationSetting back to it.
        /// </summary>
        private NewTemperatureUUTCalParameterViewModel _TemperatureUUTCalParameter;
        public NewTemperatureUUTCalParameterViewModel TemperatureUUTCalParameter
        {
            get { return _TemperatureUUTCalParameter; }
            set { SetPropertyValue(ref _TemperatureUUTCalParameter, value, () => TemperatureUUTCalParameter); }
        }

        private string _BaseProfileInfo;
        public string BaseProfileInfo
        {
            get { return _BaseProfileInfo; }
            // For a HART transmitter task, the setter appends the HART label and the selected HART
            // to whatever is assigned. For example, "X" becomes "X" followed by
            // "<label>:<SelectedHART>". The setter reads TestProgramBase, so that property must be
            // set before this one.
            set
            {
                if (TestProgramBase.CalibrationTask.IsCalibrationHARTTransmitter())
                    value += string.Format("{0}:{1}", LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETHART"), TestProgramBase.CalibrationTask.CalSetting.SelectedHART);
                SetPropertyValue(ref _BaseProfileInfo, value, () => BaseProfileInfo);
            }
        }

        private string _CalProcedureProfileInfo;
        public string CalProcedureProfileInfo
        {
            get { return _CalProcedureProfileInfo; }
            set { SetPropertyValue(ref _CalProcedureProfileInfo, value, () => CalProcedureProfileInfo); }
        }

        /// <summary>
        /// Source of the calibration task that most methods here read and write. It must be set
        /// before UpdateCalStrategyStage, UpdateCalParameters or any command runs.
        /// </summary>
        private TemperatureTestProgramViewModelBase _TestProgramBase;
        public TemperatureTestProgramViewModelBase TestProgramBase
        {
            get { return _TestProgramBase; }
            set { SetPropertyValue(ref _TestProgramBase, value, () => TestProgramBase); }
        }

        /// <summary>
        /// Left null unless GlobalParam restricts calibration dates to today or later, in which
        /// case it starts at the current time.
        /// </summary>
        private DateTime? _CalDateStartSelect;
        public DateTime? CalDateStartSelect
        {
            get { return _CalDateStartSelect; }
            set { SetPropertyValue(ref _CalDateStartSelect, value, () => CalDateStartSelect); }
        }

        #endregion

        #region Import
        /// <summary>
        /// Filled by MEF composition and passed to ModuleManager.ShowView in EditCalParameter. It
        /// stays null if the instance is created without being composed.
        /// </summary>
        [Import]
        protected Cal2.Windows.Interfaces.IUIVisualizer _uiVisualizer = null;

        #endregion

        #region Constuctor

        /// <summary>
        /// Wires the four commands to their handlers. It does not touch TestProgramBase, so it is
        /// safe to run before one is assigned.
        /// </summary>
        public NewTemperatureCalStrategyViewModel()
        {
            CalStrategyStage = TemperatureCalStrategyStage.Start;

            ApplyCommand = new Cal2.Windows.Mvvm.DelegateCommand(SaveStrategySettings);
            ApplyAsDefaultCommand = new Cal2.Windows.Mvvm.DelegateCommand(SaveStrategySettingsAsDefault);
            LoadDefaultSettingsCommand = new Cal2.Windows.Mvvm.DelegateCommand(LoadDefaultSettings);
            EditCalParameterCommand = new Cal2.Windows.Mvvm.DelegateCommand(EditCalParameter);

            if (GlobalParam.Instance.CalDateOnlyToadyOrLater)
            {
                CalDateStartSelect = DateTime.Now;
            }
        }
        /// <summary>
        /// Order matters here. TestProgramBase is assigned first because the BaseProfileInfo setter
        /// and UpdateCalParameters read it. UpdateStrategySettings runs last and replaces the field
        /// defaults with the caller's values.
        /// </summary>
        public NewTemperatureCalStrategyViewModel(TemperatureTestProgramViewModelBase testProgramBase, TemperatureCalStrategySettings strategySettings)
            : this()
        {
            TestProgramBase = testProgramBase;
            TemperatureUnitStr = strategySettings.TemperatureUnitStr;
            // The clone gives the editor its own copy, so cancelling an edit cannot change the
            // task's live CalSetting.
            TemperatureCalibrationSettings calSetting = CloneHelper.CloneSerialiableObject<TemperatureCalibrationSettings>(TestProgramBase.CalibrationTask.CalSetting);
            TemperatureUUTCalParameter = new NewTemperatureUUTCalParameterViewModel(TestProgramBase.CalibrationTask.UUTType, TestProgramBase.CalibrationTask.CalConfiguration, calSetting, false);

            // The current set point's subscription takes priority over the profile's.
            if (TestProgramBase.CurrentSetPoint != null)
            {
                SubscribedTestSolution = TestProgramBase.CurrentSetPoint.SubscribedTestSolution;
            }
            else if (!TestProgramBase.CalibrationTask.CalProfile.IsAdvancedConfigMode
                && TestProgramBase.CalibrationTask.CalProfile.SubscribedTestSolution != null)
            {
                SubscribedTestSolution = TestProgramBase.CalibrationTask.CalProfile.SubscribedTestSolution;
            }
            // Switches the stage to CollectingData if the program is already waiting for or
            // collecting data, then builds the two summary strings from the cloned setting.
            UpdateCalStrategyStage();
            UpdateCalParameters();
            UpdateStrategySettings(strategySettings);
        }

        #endregion

        #region Override

        /// <summary>
        /// Writes in this order: task CalSetting, solution profile fields and rebuilt XML, the
        /// subscription record, the INI file, then the two database saves. Only after both saves
        /// succeed does it apply and close.
        /// </summary>
        private void SaveStrategySettingsAsDefault()
        {
            try
            {
                TestProgramBase.CalibrationTask.CalSetting = TemperatureUUTCalParameter.UUTParameter.CalibrationSetting;

                // The profile fields are updated before BuildConfigXML and BuildReferenceConfigXML
                // run, so the rebuilt XML carries the new values.
                SubscribedTestSolution.TemperatureSolutionOtherProfile.IsEnableAutoSecondControlTemperature = IsEnableAutoSecondControlTemperature;
                SubscribedTestSolution.TemperatureSolutionOtherProfile.AutoSecondControlTemperatureLimitValue.Value = AutoSecondControlTemperatureLimitValue;
                SubscribedTestSolution.TemperatureSolutionOtherProfile.WaitingTimeBeforeJudgeReferenceStability = WaitingTimeBeforeJudgeReferenceStability;
                SubscribedTestSolution.TemperatureSolutionOtherProfile.JudgeReferenceStabilityDurationTimeLimit = JudgeReferenceStabilityDurationTimeLimit;
                SubscribedTestSolution.TemperatureSolutionOtherProfile.IsContinueControlTemperatureAfterTaskStop = OperationAfterTestFinished != TemperatureCalStrategyOperationAfterTestFinished.Stop;
                SubscribedTestSolution.SolutionDeviceConfigXML = SubscribedTestSolution.BuildConfigXML();
                SubscribedTestSolution.ReferenceConfigXML = SubscribedTestSolution.BuildReferenceConfigXML();

                // Reloads the stored subscription by ID and copies in the freshly built XML, the
                // update time and the logged-in user as operator.
                TestSolutionSubScription subscription = TestSolutionSubScriptionDAO.GetTestSolutionSubScription(SubscribedTestSolution.SubScriptionID);
                if (subscription != null)
                {
                    subscription.SolutionDeviceConfigXML = SubscribedTestSolution.SolutionDeviceConfigXML;
                    subscription.ReferenceConfigXML = SubscribedTestSolution.ReferenceConfigXML;
                    subscription.UpdateDate = DateTime.Now;
                    subscription.Operator = "";
                    var app = Application.Current as IApp;
                    subscription.Operator = app.LoginUser;
                }
                // Uses the same sections and keys that ReadLocalStrategySettings reads. Enums are
                // written as their names. Doubles are written with ToString, and TryParse reads
                // them back with the current culture.
                INIFile.WriteINIValue(FilePath, "SaveCollectedDataMethod", "SaveCollectedDataMethod", SaveCollectedDataMethod.ToString());
                INIFile.WriteINIValue(FilePath, "SaveCollectedDataMethod", "CountdownSeconds", CountdownSeconds.ToString());
                INIFile.WriteINIValue(FilePath, "SaveCollectedDataMethod", "BroadcastInterval", BroadcastInterval.ToString());
                INIFile.WriteINIValue(FilePath, "SaveCollectedDataMethod", "TaskSync", IsCheckedTaskSync ? "1" : "0");
                INIFile.WriteINIValue(FilePath, "SaveCollectedDataMethod", "VoiceBroadcast", IsCheckedVoiceBroadcast ? "1" : "0");

                INIFile.WriteINIValue(FilePath, "FinalTemperatureControlMethod", "OperationAfterTestFinished", OperationAfterTestFinished.ToString());
                INIFile.WriteINIValue(FilePath, "FinalTemperatureControlMethod", "FinalTargetTemperature", FinalTargetTemperature.ToString());
                INIFile.WriteINIValue(FilePath, "SecondTemperatureControlMethod", "AutoSecondControlTemperatureLimitValue", AutoSecondControlTemperatureLimitValue.ToString());
                INIFile.WriteINIValue(FilePath, "SecondTemperatureControlMethod", "WaitingTimeBeforeJudgeReferenceStability", WaitingTimeBeforeJudgeReferenceStability.ToString());
                INIFile.WriteINIValue(FilePath, "SecondTemperatureControlMethod", "JudgeReferenceStabilityDurationTimeLimit", JudgeReferenceStabilityDurationTimeLimit.ToString());

                // The && short-circuits, so the task is not saved when the subscription save
                // returns false. In that case the dialog stays open, but the INI file has already
                // been written.
                if (TestSolutionSubScriptionDAO.Save(subscription) && CalibrationTaskDataDAO.Save(TestProgramBase.CalibrationTask))
                {
                    SaveStrategySettings();
                }
            }
            catch (Exception ex)
            {
                // Any exception is handed to ExceptionHelper and the dialog stays open. Earlier
                // writes to the INI file and the profile are not reverted.
                Cal2.Wpf.ModuleBase.ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Replaces the task's strategy settings with a new object built from the current values.
        /// It then raises a close request with true so the caller sees a positive dialog result.
        /// Nothing is persisted here.
        /// </summary>
        private void SaveStrategySettings()
        {
            TestProgramBase.CalibrationTask.CalSetting = TemperatureUUTCalParameter.UUTParameter.CalibrationSetting;
            TestProgramBase.CalibrationTask.CalStrategySettings = new TemperatureCalStrategySettings()
            {
                IsEnableAutoSecondControlTemperature = IsEnableAutoSecondControlTemperature,
                AutoSecondControlTemperatureLimitValue = AutoSecondControlTemperatureLimitValue,
                WaitingTimeBeforeJudgeReferenceStability = WaitingTimeBeforeJudgeReferenceStability,
                JudgeReferenceStabilityDurationTimeLimit = JudgeReferenceStabilityDurationTimeLimit,

                SaveCollectedDataMethod = SaveCollectedDataMethod,
                CountdownSeconds = CountdownSeconds,
                BroadcastInterval = BroadcastInterval,
                IsCheckedTaskSync = IsCheckedTaskSync,
                IsCheckedVoiceBroadcast = IsCheckedVoiceBroadcast,
                
                OperationAfterTestFinished = OperationAfterTestFinished,
                FinalTargetTemperature = FinalTargetTemperature
            };
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// INI values are applied first, then the task's stored calibration setting is reloaded, so
        /// both halves of the dialog return to their saved state.
        /// </summary>
        private void LoadDefaultSettings()
        {
            var strategySettings = ReadLocalStrategySettings();
           
            UpdateStrategySettings(strategySettings);
            LoadTaskCalDefaultSettings();
        }

        private void LoadTaskCalDefaultSettings()
        {
            // Reloads the task from the database rather than reusing the in-memory one, discarding
            // calibration-parameter edits made in this dialog.
            TemperatureCalTask calTask = CalibrationTaskDataDAO.GetTaskByID(TestProgramBase.CalibrationTask.TaskID, true, true);
            TemperatureUUTCalParameter.UUTParameter.CalibrationSetting = calTask.CalSetting;
            // The first parameter is selected only when the list is non-empty. Otherwise the
            // current Parameter selection is left as it was.
            if (TemperatureUUTCalParameter.UUTParameter.CalibrationSetting.Parameters != null && TemperatureUUTCalParameter.UUTParameter.CalibrationSetting.Parameters.Count > 0)
            {
                TemperatureUUTCalParameter.Parameter = TemperatureUUTCalParameter.UUTParameter.CalibrationSetting.Parameters[0];
            }
            TemperatureUUTCalParameter.IsParametersWithTemperatureRange = TemperatureUUTCalParameter.UUTParameter.CalibrationSetting.IsParametersWithTemperatureRange;
            UpdateCalParameters();
        }

        /// <summary>
        /// Copies every strategy field from the given settings into the bindable properties. Both
        /// the constructor and LoadDefaultSettings use it.
        /// </summary>
        private void UpdateStrategySettings(TemperatureCalStrategySettings strategySettings)
        {
            IsEnableAutoSecondControlTemperature = strategySettings.IsEnableAutoSecondControlTemperature;
            AutoSecondControlTemperatureLimitValue = strategySettings.AutoSecondControlTemperatureLimitValue;
            WaitingTimeBeforeJudgeReferenceStability = strategySettings.WaitingTimeBeforeJudgeReferenceStability;
            JudgeReferenceStabilityDurationTimeLimit = strategySettings.JudgeReferenceStabilityDurationTimeLimit;

            SaveCollectedDataMethod = strategySettings.SaveCollectedDataMethod;
            CountdownSeconds = strategySettings.CountdownSeconds;
            BroadcastInterval = strategySettings.BroadcastInterval;
            IsCheckedTaskSync = strategySettings.IsCheckedTaskSync;
            IsCheckedVoiceBroadcast = strategySettings.IsCheckedVoiceBroadcast;

            OperationAfterTestFinished = strategySettings.OperationAfterTestFinished;
            FinalTargetTemperature = strategySettings.FinalTargetTemperature;
        }

        /// <summary>
        /// Static so callers can get the saved defaults without a view model. Enums fall back to
        /// Directly and Stop when missing or unparsable. The two flags are true only for the exact
        /// text "1". Numeric fields keep the TemperatureCalStrategySettings defaults when their key
        /// is missing or unparsable.
        /// </summary>
        public static TemperatureCalStrategySettings ReadLocalStrategySettings()
        {
            var newSettings = new TemperatureCalStrategySettings();

            string strSaveCollectedDataMethod = INIFile.ReadINIValue(FilePath, "SaveCollectedDataMethod", "SaveCollectedDataMethod");
            string strCountdownSeconds = INIFile.ReadINIValue(FilePath, "SaveCollectedDataMethod", "CountdownSeconds");
            string strBroadcastInterval = INIFile.ReadINIValue(FilePath, "SaveCollectedDataMethod", "BroadcastInterval");
            string strTaskSync = INIFile.ReadINIValue(FilePath, "SaveCollectedDataMethod", "TaskSync");
            string strVoiceBroadcast = INIFile.ReadINIValue(FilePath, "SaveCollectedDataMethod", "VoiceBroadcast");

            string strOperationAfterTestFinished = INIFile.ReadINIValue(FilePath, "FinalTemperatureControlMethod", "OperationAfterTestFinished");
            string strFinalTargetTemperature = INIFile.ReadINIValue(FilePath, "FinalTemperatureControlMethod", "FinalTargetTemperature");

            // This variable holds the AutoSecondControlTemperatureLimitValue key and is assigned
            // to that property below, despite its name.
            string strMeasureReferncePlusUutDeviceStabilityLimit = INIFile.ReadINIValue(FilePath, "SecondTemperatureControlMethod", "AutoSecondControlTemperatureLimitValue");
            string strWaitingTimeBeforeJudgeReferenceStability = INIFile.ReadINIValue(FilePath, "SecondTemperatureControlMethod", "WaitingTimeBeforeJudgeReferenceStability");
            string strStabilityJudgeDurationTimeLimit = INIFile.ReadINIValue(FilePath, "SecondTemperatureControlMethod", "JudgeReferenceStabilityDurationTimeLimit");

            TemperatureCalStrategySaveDataMethod saveCollectedDataMethod;
            if (!Enum.TryParse(strSaveCollectedDataMethod, out saveCollectedDataMethod))
                saveCollectedDataMethod = TemperatureCalStrategySaveDataMethod.Directly;
            newSettings.SaveCollectedDataMethod = saveCollectedDataMethod;
            // 同步设备时间
            newSettings.IsCheckedTaskSync = strTaskSync == "1";
            // 数据保存成功后语音提示
            newSettings.IsCheckedVoiceBroadcast = strVoiceBroadcast == "1";
            //测试完成后操作
            TemperatureCalStrategyOperationAfterTestFinished operationAfterTestFinished;
            if (!Enum.TryParse(strOperationAfterTestFinished, out operationAfterTestFinished))
                operationAfterTestFinished = TemperatureCalStrategyOperationAfterTestFinished.Stop;
            newSettings.OperationAfterTestFinished = operationAfterTestFinished;

            // For example, a stored "70000" exceeds ushort and fails TryParse, so CountdownSeconds
            // keeps its default.
            ushort countdownSeconds;
            if (ushort.TryParse(strCountdownSeconds, out countdownSeconds))
                newSettings.CountdownSeconds = countdownSeconds;

            ushort broadcastInterval;
            if (ushort.TryParse(strBroadcastInterval, out broadcastInterval))
                newSettings.BroadcastInterval = broadcastInterval;

            double finalTargetTemperature;
            if (double.TryParse(strFinalTargetTemperature, out finalTargetTemperature))
                newSettings.FinalTargetTemperature = finalTargetTemperature;

            double MeasureReferncePlusUutDeviceStabilityLimit;
            if (double.TryParse(strMeasureReferncePlusUutDeviceStabilityLimit, out MeasureReferncePlusUutDeviceStabilityLimit))
            {
                newSettings.AutoSecondControlTemperatureLimitValue = MeasureReferncePlusUutDeviceStabilityLimit;
            }

            double waitingTimeBeforeJudgeReferenceStability;
            if (double.TryParse(strWaitingTimeBeforeJudgeReferenceStability, out waitingTimeBeforeJudgeReferenceStability))
            {
                newSettings.WaitingTimeBeforeJudgeReferenceStability = waitingTimeBeforeJudgeReferenceStability;
            }

            double stabilityJudgeDurationTimeLimit;
            if (double.TryParse(strStabilityJudgeDurationTimeLimit, out stabilityJudgeDurationTimeLimit))
            {
                newSettings.JudgeReferenceStabilityDurationTimeLimit = stabilityJudgeDurationTimeLimit;
            }

            return newSettings;
        }

        /// <summary>
        /// Puts the parameter view model into control-edit mode and shows the HART section only for
        /// HART transmitter tasks. The summaries are refreshed only when the editor returns true,
        /// not for false or null.
        /// </summary>
        private void EditCalParameter()
        {
            TemperatureUUTCalParameter.IsControlParameterEditMode = true;
            TemperatureUUTCalParameter.IsShowHartSetting = TestProgramBase.CalibrationTask.IsCalibrationHARTTransmitter();

            var result = Cal2.Wpf.ModuleBase.ModuleManager.Instance.ShowView(_uiVisualizer
                 , "Cal2UI_Temperature_UUTCalParameter_Edit_View"
                 , TemperatureUUTCalParameter
                 , "Cal2UINewTemperatureCalTaskView"
               , MyViewWindow);
            if (result.HasValue && result.Value)
            {
                UpdateCalParameters();
            }
        }

        /// <summary>
        /// Rebuilds both summary strings from the edited calibration setting. When UUTParameter or
        /// its CalibrationSetting is null, it leaves the previous text in place.
        /// </summary>
        private void UpdateCalParameters()
        {
            if (TemperatureUUTCalParameter.UUTParameter != null && TemperatureUUTCalParameter.UUTParameter.CalibrationSetting != null)
            {
                BaseProfileInfo = TemperatureUUTCalParameter.UUTParameter.CalibrationSetting.GetBaseProfileInfo(TestProgramBase.CalibrationTask.UUTType, TestProgramBase.CalibrationTask.CalConfiguration);
                CalProcedureProfileInfo = TemperatureUUTCalParameter.UUTParameter.CalibrationSetting.GetProcedureProfileInfo(TestProgramBase.CalibrationTask.UUTType, TestProgramBase.CalibrationTask.CalConfiguration);
            }
        }

        private void UpdateCalStrategyStage()
        {
            // Without a test program the stage stays at Start.
            if (TestProgramBase == null) return;
            if (
                TestProgramBase.ProgramStatus == TemperatureTestProgramStatus.WaittingCollectionDevice
                || TestProgramBase.ProgramStatus == TemperatureTestProgramStatus.CollectingData
               )
                CalStrategyStage = TemperatureCalStrategyStage.CollectingData;
        }


        #endregion

        #region Static members

        /// <summary>
        /// Set once when the type initializes and shared by all instances and by the static reader,
        /// so the INI path is the same for reads and writes.
        /// </summary>
        public static string FilePath = Cal2FileSystem.Instance.TemperatureCalibrationStrategyConfigFile;

        #endregion
    }
}
