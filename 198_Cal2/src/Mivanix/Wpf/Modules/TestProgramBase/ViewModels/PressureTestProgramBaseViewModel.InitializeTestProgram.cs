/*
 * Sets up the pressure test program view model and finds UUT identity clashes between stations.
 * InitializeTestProgram first binds the UI commands to their handlers, some with can-execute
 * predicates. It then loads the solution devices and the calibration profile, and derives
 * visibility flags from the standard type, user authorities, product info and user plugin
 * settings. Next it picks the working multimeter, multiplex switch and parallel collector, and
 * finally builds the test panels, station config, operator and auditor lists, work medium list and
 * cal place dictionary. GetStationNameOfSameUniqueField groups TestProgramStations by the UUT
 * number fields selected in StationSetting and returns the names of stations that share a
 * non-blank key.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Text;
using Cal2.MetrologyBase.Scanner;
using Cal2.DataAccess;
using Cal2.MetrologyBase;
using System.IO;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public abstract partial class PressureTestProgramBaseViewModel : TestProgramViewModelBase
    {
        /// <summary>
        /// Returns the names of stations whose UUTs have equal values in all selected uniqueness
        /// fields. Example: with only the factory number selected, two stations whose UUTs both
        /// have FactoryNo "F1" get the key "F1,,,,," and both names are returned. An empty list
        /// means no clash or no check.
        /// </summary>
        private List<string> GetStationNameOfSameUniqueField()
        {
            List<string> result = new List<string>();

            // "/" or an empty setting means no uniqueness check is configured, so the method
            // returns an empty list.
            if (StationSetting.UUTUniquenessCheckSelectNO != @"/" &&
                string.IsNullOrEmpty(StationSetting.UUTUniquenessCheckSelectNO) == false)
            {
                // Each comma-separated item is compared as-is with each setting's Name, so the
                // stored names must match exactly.
                var selectNOs = StationSetting.UUTUniquenessCheckSelectNO.Split(',');
                if (selectNOs?.Length > 0)
                {
                    // The key always has six comma-separated slots, in a fixed order: factory,
                    // consignation, sample, DUT, reserve one and reserve two. A slot holds the
                    // UUT's value only if that field is selected; otherwise it stays empty.
                    var groupData = TestProgramStations.GroupBy(t =>
                                                    {
                                                        var sb = new StringBuilder();
                                                        if (selectNOs.Contains(GlobalParam.Instance.FactoryNoSetting.Name))
                                                        {
                                                            sb.Append(t.UUT.FactoryNo);
                                                        }

                                                        // The separator is appended even when a field is not
                                                        // selected, so each value keeps its position.
                                                        // Without it, FactoryNo "12" with SampleNo "" would
                                                        // collide with FactoryNo "1" with SampleNo "2",
                                                        // since both would give "12".
                                                        sb.Append(",");
                                                        if (selectNOs.Contains(GlobalParam.Instance.ConsignationNoSetting.Name))
                                                        {
                                                            sb.Append(t.UUT.ConsignationNo);
                                                        }

                                                        sb.Append(",");
                                                        if (selectNOs.Contains(GlobalParam.Instance.SampleNoSetting.Name))
                                                        {
                                                            sb.Append(t.UUT.SampleNo);
                                                        }

                                                        sb.Append(",");
                                                        if (selectNOs.Contains(GlobalParam.Instance.DUTNoSetting.Name))
                                                        {
                                                            sb.Append(t.UUT.DUTNo);
                                                        }

                                                        sb.Append(",");
                                                        if (selectNOs.Contains(GlobalParam.Instance.ReserveNoOneSetting.Name))
                                                        {
                                                            sb.Append(t.UUT.ReserveNoOne);
                                                        }

                                                        sb.Append(",");
                                                        if (selectNOs.Contains(GlobalParam.Instance.ReserveNoTwoSetting.Name))
                                                        {
                                                            sb.Append(t.UUT.ReserveNoTwo);
                                                        }

                                                        return sb.ToString();
                                                    });
                    // There can only be a duplicate key if there are fewer groups than stations.
                    // If every station has its own key, the nested search is skipped.
                    if (groupData.Count() < TestProgramStations.Count)
                    {
                        var findData = groupData.Where(t => t.Count() > 1);
                        foreach (var grpItem in findData)
                        {
                            // A key made only of commas means every selected field is empty. UUTs
                            // that have not been filled in yet are therefore not reported as
                            // clashes.
                            if (string.IsNullOrEmpty(grpItem.Key.Replace(",", "")))
                            {
                                continue;
                            }
                            // Every station in a clashing group is added, including the first one.
                            // A caller therefore sees all members of each group.
                            foreach (var item in grpItem)
                            {
                                result.Add(item.Name);
                            }
                        }
                    }
                }
            }
            
            return result;
        }

        /// <summary>
        /// Binds commands first, then loads devices. It sets the flags before the panels and lists,
        /// because later steps such as ShowPressureMultiplexSwitchPanel and InitializeUUTTestPanel
        /// run after the device and flag fields they may use are set.
        /// </summary>
        public override void InitializeTestProgram()
        {
            // Only the JJG standard takes the calibration mode from the global setting. Any other
            // standard, or a missing configuration, forces calibration mode on.
            if (TestConfiguration != null && TestConfiguration.Configuration != null
                && TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
            {
                IsCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
            }
            else
            {
                IsCalibrationMode = true;
            }
           
            HelpDialControlCommand = new DelegateCommand(HelpDialControl);
            AddUUTCommand = new DelegateCommand(AddUUT);
            OnWindowSizeChangedCommand = new DelegateCommand<SizeChangedEventArgs>(OnWindowSizeChanged);

            //测试配置
            OpenTestProgramMainPanelCommand = new DelegateCommand(OpenTestProgramMainPanel);

            //演练
            SkipExerciseCommand = new DelegateCommand(SkipExercise);
            EnterCalibrationCommand = new DelegateCommand(FinishExercise);
            RedoExerciseCommand = new DelegateCommand(RedoExercise);
            // Predicate lambdas read the property each time they are evaluated, not once at
            // construction. A command's enabled state therefore follows later changes to
            // properties such as CanCloseExercisePanel.
            CloseExercisePanelCommand = new DelegateCommand(CloseExercisePanel, () => CanCloseExercisePanel);

            //开始/停止
            OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);
            OnContentRenderedCommand = new DelegateCommand(OnContentRendered);
            // StartCalibration, StartAdjustment, EnterAdjustmentMode and
            // BatchRestoreAdjustmentData all share the CanStartCalibration predicate, so they
            // become available together.
            StartCalibrationCommand = new DelegateCommand(StartCalibration, () => CanStartCalibration);
            StopCalibrationCommand = new DelegateCommand(StopCalibration);
            PauseCalibrationCommand = new DelegateCommand(PauseCalibration);
            ContinueCalibrationCommand = new DelegateCommand(ContinueCalibration);
            StartAdjustmentCommand = new DelegateCommand(StartAdjustment, () => CanStartCalibration);
            StopAdjustmentCommand = new DelegateCommand(StopAdjustment);
            UUTPointConfigCommand = new DelegateCommand(UUTPointConfig, () => CanOpenUUTPointConfig);
            OpenStationConfigCommand = new DelegateCommand(OpenStationConfig, () => CanOpenStationConfig);
            OpenDataCenterCommand = new DelegateCommand(OpenDataCenter, () => CanOpenDataCenter);
            SwitchViewOfVerticalLayoutStaionCommand = new DelegateCommand(SwitchViewOfVerticalLayoutStaion);

            //加载校准资料/保存
            UpLoadRecordsCommand = new DelegateCommand(UpLoadRecords, () => CanSaveCalibrationData);

            // NewCalibration and the remark command share CanNewCalibration. UpLoadRecords and
            // OpenSavePanel share CanSaveCalibrationData.
            NewCalibrationCommand = new DelegateCommand(NewCalibration, () => CanNewCalibration);
            OpenSavePanelCommand = new DelegateCommand(OpenSavePanel, () => CanSaveCalibrationData);
            CalibrationProfileCommand = new DelegateCommand(SetCalibrationProfile);
            SelectReferenceCommand = new DelegateCommand(SelectReference);
            SelectMeasurementStandardCommand = new DelegateCommand(SelectMeasurementStandard);
            ReCalibrationOfMultipleTestItemCommand = new DelegateCommand(ReCalibrationOfMultipleTestItem);

            ExitCommand = new DelegateCommand(Exit);

            //编辑压力控制器信息
            EditPressureControllerInfoCommand = new DelegateCommand(EditPressureControllerInfo, () => CanPressureControllerSettings);
            //编辑基准压力表信息
            EditPressureReferenceInfoCommand = new DelegateCommand(EditPressureReferenceInfo, () => CanEditReferencePressureGaugeInfo);
            // The multiplex switch editor uses the same predicate as the reference gauge editor,
            // CanEditReferencePressureGaugeInfo.
            EditPressureMultiplexSwitchCommand = new DelegateCommand(EditPressureMultiplexSwitch, () => CanEditReferencePressureGaugeInfo);

            //UUT信息相关
            ScanUUTCommand = new DelegateCommand(ScanUUT, () => CanScanUUT);
            NewUUTCommand = new DelegateCommand(NewUUT);
            BatchNewUUTCommand = new DelegateCommand(BatchNewUUT);
            ShowPendingUUTWindowCommand = new DelegateCommand(ShowPendingUUTWindow);

            AddUUTTestQueueCommand = new DelegateCommand(AddUUTTestQueue);
            ClearUUTPanelsCommand = new DelegateCommand(ClearUUTPanels, () => CanClearUUTPanels);

            //测试
            ConfirmDataInputCommand = new DelegateCommand(ConfirmDataInput);
            RedoCurrentPointCommand = new DelegateCommand(RedoCurrentPoint);
            CalNextPointCommand = new DelegateCommand(CalNextPoint, () => CanCalNextPoint);
            EndAscCommand = new DelegateCommand(EndAsc, () => CanCalPreviousPoint);
            CalPreviousPointCommand = new DelegateCommand(CalPreviousPoint, () => CanCalPreviousPoint);
            OpenDataInputPanelCommand = new DelegateCommand(OpenDataInputPanel);
            StationSelectionDUTCommand = new DelegateCommand(StationSelectionDUT);
            
            //查看用户UUT
            ViewUserUUTCommand = new DelegateCommand(ViewUserUUT);
            OpenBrowserCommand = new DelegateCommand(OpenBrowser);

            //打开数据中心保存面板
            SaveCalibrationCommand = new DelegateCommand(SaveCalibrationData, () => CanSaveInSavePanel);
            // Cancel runs the same OpenSavePanel handler as OpenSavePanelCommand, but with no
            // can-execute predicate.
            CancelSaveCommand = new DelegateCommand(OpenSavePanel);

            ShowManualControlPressurePanelCommand = new DelegateCommand(ShowManualControlPressurePanel, () => CanManualControlPressure);
            ExecuteManualControlPressureCommand = new DelegateCommand(ExecuteManualControlPressure);
            ExecuteAdjustmentControlPressureCommand = new DelegateCommand(ExecuteAdjustmentControlPressure);
            SetMeasurePressureCommand = new DelegateCommand(SetMeasurePressureMode);
            ExecuteVentPressureCommand = new DelegateCommand(ExecuteVentPressure);
            SetLowerPointPressureCommand = new DelegateCommand(SetLowerPointPressure);
            SetMiddlePointPressureCommand = new DelegateCommand(SetMiddlePointPressure);
            SetUpperPointPressureCommand = new DelegateCommand(SetUpperPointPressure);
            SetLowRateControlCommand = new DelegateCommand(SetLowRateControl);
            SetHighRateControlCommand = new DelegateCommand(SetHighRateControl);

            SetMultiplexSwitchsChannelCommand = new DelegateCommand(SetMultiplexSwitchsChannel);

            //压力控制器设置
            PressureControllerSettingsCommand = new DelegateCommand(PressureControllerSettings, () => CanPressureControllerSettings);

            //基准表获取焦点
            ReferenceGotFocusCommand = new DelegateCommand<RoutedEventArgs>(GotReferenceDataInputFocus);
            //基准表失去焦点
            ReferenceLostFocusCommand = new DelegateCommand<RoutedEventArgs>(LoseReferenceDataInputFocus);
            CalRemarkCommand = new DelegateCommand(EditCalRemark, () => CanNewCalibration);

            SelectWizardDUTCommand = new DelegateCommand(SelectWizardDUT);
            // The method group is wrapped in Action<object> so the command passes its parameter to
            // the handler. The Ctrl+arrow shortcut commands below use the same pattern.
            DoubleEditWizardUUTCommand = new DelegateCommand(new Action<object>(DoubleEditWizardUUT));
            SetParallelCollectorBoardCommand = new DelegateCommand(SetParallelCollector);
            ConfirmStabilityLatestCycleDataCommand = new DelegateCommand(ConfirmStabilityLatestCycleData);
            SkipStabilityLatestCycleDataCommand = new DelegateCommand(SkipStabilityLatestCycleData);

            AddCameraWidthCommand = new DelegateCommand(AddCameraWidth);
            DecreaseCameraWidthCommand = new DelegateCommand(DecreaseCameraWidth);

            CameraSettingCommand = new DelegateCommand(CameraSetting);
            CameraMouseClickCommand = new DelegateCommand<EventArgs>(CameraMouseClick);

            AsyncExecuteManualControlPressureCommand = new DelegateCommand(AsyncExecuteManualControlPressure);

            ManualControlPressureLargeUpCommand = new DelegateCommand(ManualControlPressureLargeUp);
            ManualControlPressureLargeDownCommand = new DelegateCommand(ManualControlPressureLargeDown);
            ManualControlPressureSmallUpCommand = new DelegateCommand(ManualControlPressureSmallUp);
            ManualControlPressureSmallDownCommand = new DelegateCommand(ManualControlPressureSmallDown);

            SelectPreviousDUTTestPanelCommand = new DelegateCommand(SelectPreviousDUTTestPanel);
            SelectNextDUTTestPanelCommand = new DelegateCommand(SelectNextDUTTestPanel);

            BarCodeCommand = new DelegateCommand(PrintBarCode, () => CanPrintQRCode);

            OpenWebCamScannerCommand = new DelegateCommand(OpenWebCamScanner);

            ChannelSelectionChangedCommand = new DelegateCommand<object>(ChannelSelectionChanged);

            PressureMultiplexSwitchSettingsCommand = new DelegateCommand(PressureMultiplexSwitchSettings);

            RecognizerCommConfigCommand = new DelegateCommand(RecognizerCommConfig);
            StartWithAutoRecognizeDutInfoCommand = new DelegateCommand(StartWithAutoRecognizeDutInfo);

            SetGaugeConnectorsTypeCommand = new DelegateCommand<GaugeConnectorsType>(SetGaugeConnectorsType);
            
            EnterAdjustmentModeCommand = new DelegateCommand(EnterAdjustmentMode, () => CanStartCalibration);
            ExitAdjustmentModeCommand = new DelegateCommand(ExitAdjustmentMode);
            BatchRestoreAdjustmentDataCommand = new DelegateCommand(BatchRestoreAdjustmentData, () => CanStartCalibration);
            SaveAdjustmentDataCommand = new DelegateCommand(SaveAdjustmentData);
            PreviousAdjustmentPointCommand = new DelegateCommand(PreviousAdjustmentPoint);
            NextAdjustmentPointCommand = new DelegateCommand(NextAdjustmentPoint);
            CollectionAdjustmentDataCommand = new DelegateCommand(CollectionAdjustmentData);
            GetControllerControlModuleListCommand = new DelegateCommand(GetControllerControlModuleList);
            SetControllerControlModuleCommand = new DelegateCommand<SwitchableControlModuleInfo>(SetControllerControlModule);
            GetControllerRangeModeListCommand = new DelegateCommand(GetControllerRangeModeList);
            SetControllerRangeModeCommand = new DelegateCommand<SwitchablePressureRangeMode>(SetControllerRangeMode);


            IsShowMeasureModuleListChangeCommand = new DelegateCommand(IsShowMeasureModuleListChange);

            IsCalibraionControllerPanelShowMeasureModuleListChangeCommand = new DelegateCommand(IsCalibraionControllerPanelShowMeasureModuleListChange);

            EditMeasureModuleLabDeviceCommand = new DelegateCommand<SwitchableMeasureModuleInfo>(EditMeasureModuleLabDevice);
            SetMeasureModuleCommand = new DelegateCommand<SwitchableMeasureModuleInfo>(SetMeasureModule);

            F5ShortcutKeyTriggerCommand = new DelegateCommand(F5ShortcutKeyTrigger);
            CtrlAndF5ShortcutKeyTriggerCommand = new DelegateCommand(CtrlAndF5ShortcutKeyTrigger);
            AltAndF5ShortcutKeyTriggerCommand = new DelegateCommand(AltAndF5ShortcutKeyTrigger);
            CtrlAndRightShortcutKeyTriggerCommand = new DelegateCommand(new Action<object>(CtrlAndRightShortcutKeyTrigger));
            CtrlAndLeftShortcutKeyTriggerCommand = new DelegateCommand(new Action<object>(CtrlAndLeftShortcutKeyTrigger));
            CtrlAndDownShortcutKeyTriggerCommand = new DelegateCommand(new Action<object>(CtrlAndDownShortcutKeyTrigger));
            CtrlAndUpShortcutKeyTriggerCommand = new DelegateCommand(new Action<object>(CtrlAndUpShortcutKeyTrigger));

            ManageCalPlaceDictionaryCommand = new DelegateCommand(ManageCalPlaceDictionary);
            OnCalPlaceChangedCommand = new DelegateCommand(OnCalPlaceChanged);

            StartLogCommand = new DelegateCommand(StartProcesDataLog);
            StopLogCommand = new DelegateCommand(StopProcesDataLog);

            OnBusinessTypeCheckedCommand = new DelegateCommand(new Action<object>(OnBusinessTypeChecked));

            // The reference collection is replaced with an empty one before device loading, so
            // references from an earlier initialization are not kept.
            UsingReferences = new ObservableCollection<ConfigurableDevice>();
            //获取当前设置中，一共包含哪些设备接口,把相关的接口对应的设备加载到UsingSolutionDevices中
            InitializeUsingSolutionDevices();
            //根据上面的设备接口，再把对应的设备实例载入
            GetSolutionDeviceByInterfaces();

            // An existing profile is kept. Otherwise the profile is cast with "as", so a profile
            // of a different type leaves CalibrationProfile null.
            if (CalibrationProfile == null)
                CalibrationProfile = TestConfiguration.Profile as PressureCalibrationProfile;

            // All authority checks below go through the running application instance.
            var appInstance = Application.Current as ModuleBase.IApp;

            IsShowBuildCertificate = appInstance.HasAuthority("Auth_Module_Class_DataCenter_BuildCert") && !IsXCal;

            // The JJG standard uses the profile caption, hides TAR and enables build records.
            // Other standards use the calibration profile caption, show TAR and hide build
            // records.
            if (TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
            {
                ProfileButtonCaption = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_PROFILE");
                IsShowTAR = false;
                IsJJGStandardType = true;
                IsShowBuildRecord = true;
            }
            else
            {
                ProfileButtonCaption = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_CALIBRATIONPROFILE");
                IsShowTAR = true;
                IsJJGStandardType = false;
                IsShowBuildRecord = false;
            }

            // In XCal the build-record option is hidden whatever the standard type. The print and
            // export flags below depend on it, so they are hidden too.
            IsShowBuildRecord = IsShowBuildRecord && !IsXCal;

            IsShowPrintRecord =  IsShowBuildRecord && appInstance.HasAuthority("Auth_Module_Class_DataCenter_PrintRecord")
                && ACalProductInfo.Company == CompanyName.Default;

            IsShowExportRecord =  IsShowBuildRecord && appInstance.HasAuthority("Auth_Module_Class_DataCenter_ExportRecord")
                && ACalProductInfo.Company == CompanyName.Default;

            // Upload is still offered in XCal even though build records are hidden. It also needs
            // the backup authority and the default company.
            IsShowUploadRecord =  (IsShowBuildRecord || IsXCal) && appInstance.HasAuthority("Auth_Module_Class_DataCenter_BackupRecord")
                && ACalProductInfo.Company == CompanyName.Default;

            IsVerificationBizType = true;

            // Searching user UUTs needs the plugin enabled, the search flag set and the entry
            // program file present on disk. In XCal the search is always shown.
            IsShowSearchUserUUT = UserPluginProfile.Enabled &&
                                  UserPluginProfile.EnabledSerachUserUUT &&
                                  File.Exists(UserPluginProfile.EntryProgram);
            IsShowSearchUserUUT = IsShowSearchUserUUT || IsXCal;

            IsShowSearchOrderInfo = UserPluginProfile.Enabled && File.Exists(UserPluginProfile.EntryProgram) && UserPluginProfile.EnableSearchOrderInfo;

            // Searching by factory number also needs the scanner maker's sub data type to be
            // FactoryNo. If no maker instance exists, the null-conditional gives null, which is
            // not equal to FactoryNo.
            IsShowSearchFactoryNo = UserPluginProfile.Enabled && File.Exists(UserPluginProfile.EntryProgram)
                && UserPluginProfile.EnabledSearchUUTByCondition
                && MakerProvider.MakerInstance?.SubDataType == ScannerDataSubType.FactoryNo;

            IsShowBrowserEntry = UserPluginProfile.EnabledBrowser && File.Exists(UserPluginProfile.BrowserAppEntry);
            
            //自动识别设别控制模块
            WorkingMultimeter = GetWorkingMultimeter(null);

            // The switch starts disabled and is enabled only when a working switch is found and
            // its communication instance is not virtual. Only then are all switches loaded.
            EnabledPressureMultiplexSwitch = false;
            WorkingPressureMultiplexSwitch = GetWorkingPressureMultiplexSwitch(null);

            if (WorkingPressureMultiplexSwitch != null && WorkingPressureMultiplexSwitch.CommInstance.IsVirtualed == false)
            {
                EnabledPressureMultiplexSwitch = true;
                LoadAllPressureMultiplexSwitchs();
            }

            // Called whether or not the switch was enabled, so the panel state reflects the flag
            // set just above.
            ShowPressureMultiplexSwitchPanel();

            EnabledParallelCollector = false;
            WorkingParallelCollector = GetWorkingParallelCollector();

            // The parallel collector counts as enabled whenever a working one is found. No virtual
            // check is made here.
            if (WorkingParallelCollector != null)
            {
                EnabledParallelCollector = true;
            }


            InitialInstrumentReader();

            // A Gen2 recognizer subscribes to AIR test status changes. It also switches off the
            // multiplex switch and parallel collector and hides the switch panel, overriding the
            // values set above.
            if (IsGen2Recognizer)
            {
                NotifyAIRTestStatusChanged += PressureTestProgramBaseViewModel_NotifyAIRTestStatusChanged;
                EnabledPressureMultiplexSwitch = false;
                EnabledParallelCollector = false;
                IsShowPressureMultiplexSwitchPanel = false;
            }

            // The current configuration is wrapped in a one-item collection so the calibration
            // items setting can be loaded for it alone.
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { TestConfiguration.Configuration }, null);

            // The handler is attached before InitializeUUTTestPanel runs, so changes that call
            // makes to UUTTestPanels reach it.
            UUTTestPanels.CollectionChanged += UUTTestPanels_CollectionChanged;

            InitializeUUTTestPanel();

            InitializeNewCalibrationStatus();

            // Environment readings are fetched only when an environment device is enabled
            // globally.
            IsShowEnvironmentInfo = GlobalParam.Instance.EnableEnvironmentDevice;
            if (IsShowEnvironmentInfo)
            {
                GetEnvironmentInfo();
            }
            IsShowBarCode = appInstance.HasAuthority("Auth_Module_UUT_QRCode") && ACalProductInfo.EnableBarcodeFunction;
            // The print button also needs a valid scanner maker type. Unlike the checks above,
            // MakerInstance is accessed here without a null-conditional.
            IsPrintBarCodeVisible = MakerProvider.MakerInstance.MakerType.IsValid() && IsShowBarCode;
            // The test queue entry needs its authority, the calibration function shown, and a
            // product not limited to task management.
            IsShowAddUUTTestQueue = appInstance.HasAuthority("Auth_Module_Class_TestCenter_UUTTestQueue") && ACalProductInfo.IsShowCalibrationFunction && ACalProductInfo.OnlyAccessTaskManagement == false;

            ReadVentConfig();
            
            InitialTestProgramStationConfig();



            // The lists start as copies of the known operators and auditors. The logged-in user's
            // full name is appended if missing, so the current user can always be selected.
            OperatorList = new ObservableCollection<string>(UserHelper.Operators);
            if (OperatorList.Contains(GlobalParam.Instance.LoginUser.FullName) == false)
            {
                OperatorList.Add(GlobalParam.Instance.LoginUser.FullName);
            }

            AuditorList = new ObservableCollection<string>(UserHelper.Auditors);
            if (AuditorList.Contains(GlobalParam.Instance.LoginUser.FullName) == false)
            {
                AuditorList.Add(GlobalParam.Instance.LoginUser.FullName);
            }

            // If the configuration's work medium is not among the known ones, it is appended. This
            // keeps a stored value present in the list the view binds to.
            ObservableCollection<string> workMediumList = WorkMediumHelper.GetAllGaugeData();

            if (TestConfiguration != null && string.IsNullOrEmpty(TestConfiguration.WorkMedium) == false)
            {
                if (workMediumList.Contains(TestConfiguration.WorkMedium) == false)
                {
                    workMediumList.Add(TestConfiguration.WorkMedium);
                }
            }
            WorkMediumList = workMediumList;

            // The cal place dictionary is loaded last, after the station config and lists are
            // built.
            LoadCalPlaceDictionary();
        }
    }
}
