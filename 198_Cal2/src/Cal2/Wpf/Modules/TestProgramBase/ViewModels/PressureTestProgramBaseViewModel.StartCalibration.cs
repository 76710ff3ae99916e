/*
 * Drives the start of a pressure calibration run in this view model, from choosing reference
 * devices and building the per-UUT panels to launching the background calibration thread.
 * StartCalibration is the entry point, whether clicked or reached from OnActivatedWindow. It
 * prepares multi-station data, makes sure references exist, checks for unsaved results, validates
 * the UUT and the profile, and then calls StartCalibrate. StartCalibrate does the last device and
 * permission checks, marks the UUTs as in calibration and runs Calibrate on a background thread.
 * Reference selection is shared through UsingReferences and MeasurementReferenceDeviceID, which
 * InitializeUsingSpecifiedReference resolves from the configuration's reference groups.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

using Cal2.Core.Extensions;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Device;
using Cal2.Device.Base;
using Cal2.Device.Interfaces;
using Cal2.Windows.Interfaces;

using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.Profiles;

using Cal2.Metro.Controls;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Device.Base.InstrumentRecognizer;


using Cal2.DomainModel.Calibration.UUTInfo;
using AForge.Imaging;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using System.ComponentModel.Composition;
using Selbera.Comm;
using Cal2.Util;
using Cal2.Wpf.Modules.LabDevices.Views;

using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
#endregion

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public abstract partial class PressureTestProgramBaseViewModel
        : TestProgramViewModelBase
    {
        #region 进程未结束

        #region 使用的仪器

        /// <summary>
        /// Sets UsingReferences and MeasurementReferenceDeviceID from the configuration. With no
        /// groups, the flat configuration list is used as is. Otherwise the narrowest group whose
        /// range fits the DUT range is picked, with the default group as the fallback. If neither
        /// exists, the current values are left unchanged.
        /// </summary>
        private void InitializeUsingSpecifiedReference()
        {
            if (TestConfiguration.UsingReferenceGroups == null)
            {
                UsingReferences = TestConfiguration.UsingReferences;
                MeasurementReferenceDeviceID = TestConfiguration.MeasurementReferenceDeviceID;
            }
            else
            {
                //确定量程
                var dutPressureType = GetDUTPressureType();
                // The DUT range is converted to gauge (G) form, so it can be compared with group
                // ranges whatever the DUT's pressure type.
                var dutRange = GetDUTPressureRange();
                var firstDutRange = TransformPressureTypeBetweenGaugeAndAbsolute(dutRange, dutPressureType, PressureSensorType.G);
                // Groups without a range are skipped and the rest are ordered by span in kPa,
                // narrowest first, so the first match is the tightest fit. Example: groups of
                // 0–100 kPa and 0–1000 kPa with a 0–60 kPa DUT test the 100 kPa group first.
                var item = TestConfiguration.UsingReferenceGroups.Where(t => t.Range != null && !t.Range.IsEmpty())
                    .OrderBy(t => Math.Abs(t.Range.ConvertTo(Unit.GetUnit("kPa")).Up.P - t.Range.ConvertTo(Unit.GetUnit("kPa")).Down.P))
                    .FirstOrDefault(t => t.Range.IsOverrideRange(firstDutRange));
                if (item != null)
                {
                    // The group's own references are resolved against the configuration's full
                    // reference list.
                    UsingReferences = item.GetCurrentGroupReferences(TestConfiguration.UsingReferences);

                    MeasurementReferenceDeviceID = item.MeasurementReferenceDeviceID;
                    //2018年7月10日 使用压力量程选中组设置工作介质，可从DUT设置里设置校准工作介质（轻油球还是水球）
                    if (!TestConfiguration.SettingWorkMediumBeforeCal)
                        TestConfiguration.WorkMedium = item.WorkMedium;
                }
                else
                {
                    // Fallback when no group range fits the DUT: the group flagged as default.
                    var def = TestConfiguration.UsingReferenceGroups.FirstOrDefault(t => t.IsDefaultGroup);

                    if (def != null)
                    {
                        UsingReferences = def.GetCurrentGroupReferences(TestConfiguration.UsingReferences);
                        MeasurementReferenceDeviceID = def.MeasurementReferenceDeviceID;
                        //2018年7月10日 使用压力量程选中组设置工作介质，可从DUT设置里设置校准工作介质（轻油球还是水球）
                        if (!TestConfiguration.SettingWorkMediumBeforeCal)
                            TestConfiguration.WorkMedium = def.WorkMedium;
                    }
                }
            }
        }
        #endregion

        #region ui面板

        /// <summary>
        /// Rebuilds the UUT panels, one per configured UUT object or, if there are none, one per
        /// calibration record. Sequence numbers start at 1. In Gen2 recognizer mode, panels stop
        /// once there is one per auto reader, and each panel is paired with the reader at the same
        /// index.
        /// </summary>
        public virtual void InitializeUUTTestPanel()
        {
            UUTTestPanels.Clear();
            int sequeceNumber = 0;
            if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0)
            {
                foreach (var item in TestConfiguration.UUTObjects)
                {
                    // Stops before the panel count would exceed the number of auto readers,
                    // because each panel needs a reader at index sequeceNumber - 1.
                    if (IsGen2Recognizer && AutoReaderVmList?.Count <= sequeceNumber)
                        break;
                    var vm = CreateUUTTestPanel(item);
                    vm.SequenceNumber = ++sequeceNumber;
                    this.UUTTestPanels.Add(vm);

                    if (IsGen2Recognizer)
                    {
                        //加载时初始化uut和它下标对应的AutoReaderViewModel
                        AutoReaderVmList[sequeceNumber - 1].UUTPanel = vm;
                    }
                }
            }
            else if (TestConfiguration.CalibrationRecords != null && TestConfiguration.CalibrationRecords.Count > 0)
            {
                // Same construction as above, used only when the configuration carries stored
                // calibration records instead of UUT objects.
                foreach (var item in TestConfiguration.CalibrationRecords)
                {
                    if (IsGen2Recognizer && AutoReaderVmList?.Count <= sequeceNumber)
                        break;
                    var vm = CreateUUTTestPanel(item);
                    vm.SequenceNumber = ++sequeceNumber;
                    this.UUTTestPanels.Add(vm);

                    if (IsGen2Recognizer)
                    {
                        AutoReaderVmList[sequeceNumber - 1].UUTPanel = vm;
                    }
                }
            }
        }

        #endregion
        /// <summary>
        /// Resets run state before a new calibration. No cycle and no set point are active, and
        /// PointIndex -1 means no point has been reached yet.
        /// </summary>
        public virtual void InitializeNewCalibrationStatus()
        {
            ProgramStatus = TestProgramStatus.NoStartup;
            this.CycleIndex = this.CycleCount = 0;
            this.PointIndex = -1;
            this.CurrentSetPoint = null;
            this.RealReferencePressure = Pressure.Empty;
            this.RealControllerValue = PressureControllerMeasureValue.Empty;
            this.WorkingPressureController = this.WorkingReference = null;
            // Called after the working controller and reference are cleared and the set point is
            // null, so the working devices are resolved for the no-point state.
            this.GetWorkingSolutionDevice(CurrentSetPoint);
            this.IsExpandPressureControllerPanel = true;
            // The BELLEMEX channel-delay button is shown only for these three UUT type IDs.
            // CurrentUUTType must not be null here.
            IsShowBELLEMEXChannelDelayButtton = TestConfiguration.Configuration.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER
                                        || TestConfiguration.Configuration.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_SENSOR
                                        || TestConfiguration.Configuration.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR;
            this.IsAsFoundSaveOption = true;
            IsManualInputReferenceValue = false;
            IsShowTestFlow = true;
            IsShowManualControlPressureButton = true;
            // The collection panel is shown unless Gen2 recognizer mode is active and a working
            // pressure controller is set.
            IsShowCollection = !IsGen2Recognizer || WorkingPressureController == null;
        }

        /// <summary>
        /// True when some panel already holds a UUT with the same non-empty UUTID. The comparison
        /// is ordinal and case-sensitive, and a null UUTID in ubi never matches.
        /// </summary>
        public virtual bool IsExistUUTTestPanel(UUTBaseInfo ubi)
        {
            int count = UUTTestPanels.Count(t => t.UUTInfo.UUTID != null
                                                    && t.UUTInfo.UUTID != ""
                                                    && t.UUTInfo.UUTID.Equals(ubi.UUTID));
            return count > 0;
        }

        /// <summary>
        /// Re-evaluates the prompt properties that depend on whether references are configured,
        /// including the per-reader prompts in Gen2 mode.
        /// </summary>
        void UsingReferences_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged("IsPromptAddReference");
            RaisePropertyChanged(() => IsPromptAddUUT);
            RaisePropertyChanged(() => IsPromptStartCalibration);
            if (IsGen2Recognizer)
            {
                AutoReaderVmList?.ForEach(t => t.UpdateIsPromptAddUUT());
            }
        }

        //在被第一次激活后,通过一定条件自动启动校准
        public virtual void OnActivatedWindow()
        {
            // Auto-start needs at least one panel. firstActivated is cleared only on the
            // other entry paths, so activations reached through the data center or shortcut
            // entries leave it set.
            if (TestConfiguration == null || UUTTestPanels == null || UUTTestPanels.Count == 0)
                return;
            // Auto-start happens at most once: the flag is cleared on the first qualifying
            // activation.
            if (!firstActivated)
                return;
            if (TestConfiguration.CallEntry != TestProgramConfiguration.TestProgramCallEntry.DataCenter && TestConfiguration.CallEntry != TestProgramConfiguration.TestProgramCallEntry.MyShortcut)
            {
                firstActivated = false;
                // Auto-start needs the global setting and single-station operation (traditional
                // model or no station support).
                if (GlobalParam.Instance.IsAutoStartTestProgram && (TestConfiguration.UsingTraditionalModel || !IsSupportStation))
                {
                    StartCalibration();
                    return;
                }
            }
        }

        #region 选择仪器
        //选择要使用的仪器
        protected virtual void SelectReference()
        {
            // The reference set cannot be changed during a calibration.
            if (IsCalibratingStatus())
                return;

            // Group mode: a default group and an empty reference list are created if missing, so
            // the editor always has something to bind. After the editor closes, the group matching
            // the DUT is resolved again.
            if (TestConfiguration != null && TestConfiguration.IsUsingSpecifiedReference)
            {
                if (TestConfiguration.UsingReferenceGroups == null || TestConfiguration.UsingReferenceGroups.Count == 0)
                    TestConfiguration.UsingReferenceGroups = new ObservableCollection<UsingPressureReferenceGroup>() { UsingPressureReferenceGroup.CreateDefaultGroup() };
                if (TestConfiguration.UsingReferences == null)
                    TestConfiguration.UsingReferences = new ObservableCollection<ConfigurableDevice>();
                TesSolutionUsingRefrenceGroupViewModel vm = new TesSolutionUsingRefrenceGroupViewModel(TestConfiguration.UsingReferenceGroups, TestConfiguration.UsingReferences);

                var EditResult = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_SystemConfiguration_TesSolutionLabDevice_Group_View", vm, View, MyViewWindow);
                InitializeUsingSpecifiedReference();
            }
            else
            {
                // Flat mode: the chosen measurement reference ID is copied back from the dialog's
                // view model after it closes.
                TesSolutionLabDeviceViewModel vm = new TesSolutionLabDeviceViewModel(UsingReferences, MeasurementReferenceDeviceID);

                var EditResult = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_SystemConfiguration_TesSolutionLabDeviceView", vm, View, MyWindow);
                MeasurementReferenceDeviceID = vm.MeasurementReferenceDeviceID;
                // Notifies bindings so the UI reads UsingReferences again after the dialog.
                RaisePropertyChanged("UsingReferences");
            }
        }

        /// <summary>
        /// In multi-station mode with references set, opens the references info for about ten
        /// seconds. A background task polls once per second and clears the flag on the tenth poll,
        /// unless something else has closed it first.
        /// </summary>
        protected void OpenUsingReferencesInfo()
        {
            if (TestConfiguration?.UsingTraditionalModel == false && IsSupportStation && UsingReferences?.Count > 0)
            {
                IsUsingReferencesInfoOpen = true;
                Task.Factory.StartNew(() =>
                {
                    int count = 0;
                    while (IsUsingReferencesInfoOpen)
                    {
                        Thread.Sleep(1000);
                        count++;
                        if (count == 10)
                        {
                            IsUsingReferencesInfoOpen = false;
                            return;
                        }
                    }
                });
            }
        }
        #endregion

        #region 选择计量标准器
        /// <summary>
        /// Lets the user edit the measurement standards in use. On OK, every standard from the list
        /// shown in the dialog is taken out of both the ID list and the info list, and then the
        /// dialog's selection is appended. The two lists are kept in step this way. Any exception
        /// is handled without being rethrown.
        /// </summary>
        protected virtual void SelectMeasurementStandard()
        {
            try
            {
                UsingMeasurementStandardInfos = this.GetUsingMeasurementStandars().ToList();

                var mstandardList = new ObservableCollection<MeasurementStandardInfo>(UsingMeasurementStandardInfos);

                TestSolutionMeasurementStandardMode mstandarVModel = new TestSolutionMeasurementStandardMode(mstandardList);
                mstandarVModel.Title = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_MEASUREMENT_STANDARD_USED");

                // The UUT type ID is passed to the dialog.
                mstandarVModel.UUTTypeID = TestConfiguration.UUTType.UUTTypeID;

                var rel = this._uiVisualizer.ShowDialog("TeatSolutionMeasurementStandard", mstandarVModel);
                // A cancelled or closed dialog leaves both lists untouched.
                if (rel.HasValue && rel.Value)
                {
                    if (mstandarVModel.TestSolutionMStandarInfoList != null)
                    {
                        if (mstandardList != null)
                        {
                            foreach (var item in mstandardList)
                            {
                                if (UsingMeasurementStandards.Contains(item.ID))
                                {
                                    UsingMeasurementStandards.Remove(item.ID);
                                }

                                if (UsingMeasurementStandardInfos.Exists(t => t.ID == item.ID))
                                {
                                    UsingMeasurementStandardInfos.Remove(UsingMeasurementStandardInfos.Where(t => t.ID == item.ID).FirstOrDefault());
                                }
                            }
                        }


                        foreach (var item in mstandarVModel.TestSolutionMStandarInfoList)
                        {
                            // IDs and info objects are added in pairs so the two lists keep
                            // matching entries.
                            UsingMeasurementStandards.Add(item.ID);
                            UsingMeasurementStandardInfos.Add(item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.HandleException();
            }
        }
        #endregion

        #endregion

        #region 按键状态
        #region 开始校准按钮

        public bool IsStartCalibration
        {
            get { return _IsStartCalibration; }
            set { SetPropertyValue(ref _IsStartCalibration, value, "IsStartCalibration"); }
        }
        #endregion
        #region 启动校验（检定）按钮
        /// <summary>
        /// Setting this also shows or hides the adjustment controller panel to match.
        /// </summary>
        public bool IsStartAdjustment
        {
            get { return _IsStartAdjustment; }
            set
            {
                SetPropertyValue(ref _IsStartAdjustment, value, "IsStartAdjustment");
                IsShowAdjustmentControllerPanel = value;
            }
        }
        #endregion

        #region 数据处理按键
        #region 启用数据处理按钮
        public bool IsEnableProcessData
        {
            get { return _IsEnableProcessData; }
            set { SetPropertyValue(ref _IsEnableProcessData, value, () => IsEnableProcessData); }
        }
        #endregion

        #region 记录数据
        public bool IsLogingProcessData
        {
            get { return _IsLogingProcessData; }
            set { SetPropertyValue(ref _IsLogingProcessData, value, () => IsLogingProcessData); }
        }
        #endregion
        #endregion

        #endregion

        #region method

        #region 校准
        /// <summary>
        /// Returns false when calibration must not start because no references are chosen. In group
        /// mode, the references are first resolved again for the current DUT.
        /// </summary>
        bool InitialUsingReferencesBeforeCalibration()
        {
            if (TestConfiguration != null && TestConfiguration.IsUsingSpecifiedReference && TestConfiguration.UsingReferences != null)
            {
                InitializeUsingSpecifiedReference();
            }

            // The reference check is skipped entirely when the global setting allows calibrating
            // without references.
            if (!GlobalParam.Instance.IsEnableReferenceUnnecessary)
            {
                if (UsingReferences == null || UsingReferences.Count == 0)
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_CONFIG_REFERENCES_BEFORE_STARTCAL");
                    // After informing the user, the matching reference editor (group or flat) is
                    // opened. Calibration continues only if it leaves at least one reference.
                    if (TestConfiguration != null && TestConfiguration.IsUsingSpecifiedReference)
                    {
                        if (TestConfiguration.UsingReferenceGroups == null || TestConfiguration.UsingReferenceGroups.Count == 0)
                            TestConfiguration.UsingReferenceGroups = new ObservableCollection<UsingPressureReferenceGroup>() { UsingPressureReferenceGroup.CreateDefaultGroup() };
                        if (TestConfiguration.UsingReferences == null)
                            TestConfiguration.UsingReferences = new ObservableCollection<ConfigurableDevice>();
                        var vm = new TesSolutionUsingRefrenceGroupViewModel(TestConfiguration.UsingReferenceGroups, TestConfiguration.UsingReferences);

                        var EditResult = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_SystemConfiguration_TesSolutionLabDevice_Group_View", vm, "Cal2UI_TestSolutions_NewTestSolutionConfigurationView", MyViewWindow);
                        InitializeUsingSpecifiedReference();
                        if (UsingReferences == null || UsingReferences.Count == 0)
                            return false;
                    }
                    else
                    {
                        string id;
                        // In flat mode the chosen measurement reference ID is stored only when
                        // references were actually chosen.
                        UsingReferences = TesSolutionLabDeviceViewModel.SelectReferences(_uiVisualizer, out id);
                        if (UsingReferences == null || UsingReferences.Count == 0)
                            return false;
                        MeasurementReferenceDeviceID = id;
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// Runs the pre-start checks in order and stops at the first one that fails or is declined.
        /// Station preparation comes first, then references, the unsaved-result check
        /// (single-station only), UUT validation, extra checks and the profile. It calls
        /// StartCalibrate directly only when the profile is set up automatically.
        /// </summary>
        public virtual void StartCalibration()
        {
            if (UUTTestPanels?.Count > 0)
            {
                UUTTestPanels.ForEach(t =>
                {
                    t.ClearOtherTestItemBinding();
                });
            }
            //清除Binding报错信息
            Cal2.Util.Binding.ClearAll();

            // Gen2 mode: every auto reader in use must be authorized. In multi-station mode,
            // disabled stations are ignored.
            if (IsGen2Recognizer)
            {
                bool flag = false;
                //如果不是多工位
                if (TestConfiguration.UsingTraditionalModel || !IsSupportStation)
                {
                    flag = AutoReaderVmList.All(t => t.HasAuthorization);
                }
                else
                {
                    flag = TestProgramStations.All(t => !t.Enabled || (t.AutoReader).HasAuthorization);
                }
                if (!flag)
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MESSAGE_ERROR"), LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_MOBILEAPPCANNOTSTARTCALIBRATIONINFO"));
                    return;
                }
            }
            // Multi-station preparation. A duplicate UUT across stations aborts the start. Each
            // enabled station then has its UUT and profile data refreshed.
            if (!TestConfiguration.UsingTraditionalModel && IsSupportStation)
            {
                if (CheckStationUUTUnique())
                {
                    return;
                }
                CheckStationUUTRecentlyCalState();

                int cnt = 0;
                foreach (var testProgramStation in TestProgramStations)
                {
                    testProgramStation.ClearDutInfoFieldReplaceInfos();
                    if (testProgramStation.Enabled)
                    {
                        if (testProgramStation.AutoReader != null)
                        {
                            // A station with an external scanner but no DUT scanned is disabled
                            // and not counted.
                            if (testProgramStation.AutoReader.ExternalDeviceType == ExternalDeviceType.ExternalScannerEnabled
                                && !testProgramStation.AutoReader.HasDut)
                            {
                                testProgramStation.Enabled = false;
                                continue;
                            }
                        }
                        cnt++;
                        // An unset customer is taken from the cache by exact name. If the name is
                        // not cached, a new customer is built from the typed text. An empty text
                        // leaves the customer null.
                        if (testProgramStation.UUT.Customer == null)
                        {
                            var selveno = CustomerListCache.Where(t => t.Name == testProgramStation.UUT.CustomerText).FirstOrDefault();
                            if (selveno == null && !string.IsNullOrEmpty(testProgramStation.UUT.CustomerText))
                            {
                                testProgramStation.UUT.Customer = new Customer()
                                {
                                    Name = testProgramStation.UUT.CustomerText
                                };
                            }
                            else if (selveno != null)
                            {
                                testProgramStation.UUT.Customer = selveno;
                            }
                        }
                        testProgramStation.UUT.IsTemporaryUUT = true;
                        // The UUT is marked temporary. Its ID is cleared so it is handled as new,
                        // unless station UUT lookup and DUT association mode are both on.
                        if (!(IsStationCanQueryUUTByUUTModule && testProgramStation.DUTAssociationMode))
                            testProgramStation.UUT.UUTID = string.Empty;

                        // The station's stored profile is deserialized, takes the shared profile's
                        // calibration date and verifier, and is serialized back into the UUT.
                        var calp = SerializerFactory.BinaryDeserialize(testProgramStation.UUT.CalProfileData) as CalibrationProfileBase;
                        if (calp != null)
                        {
                            testProgramStation.SetInfoFromCalibrationProfile(calp, CalibrationProfile);
                            calp.CalibrationDate = CalibrationProfile.CalibrationDate;
                            calp.Verifier = CalibrationProfile.Verifier;
                            testProgramStation.UUT.CalProfileData = SerializerFactory.BinarySerialize(calp).GetBuffer();
                        }
                        //5.3.3.004 多工位客户分次测试时 测试完后界面显示上一次的DUT信息 增加7.6需求后出现
                        testProgramStation.UpdateUUTPanelUUTInfo();
                        testProgramStation.HideUUTRecordState();
                        ClearStationUniqueFieldSampleState();
                    }
                    testProgramStation.IsScannerWorkingAtCurrentStation = false;
                }
                // With exactly one enabled station, the DUT calibration profile is set up from
                // that station's panel.
                if (cnt == 1)
                {
                    InitDUTCalibrationProfile(TestProgramStations.Where(t => t.Enabled).FirstOrDefault().UUTPanel);
                }
                GlobalDAO.SaveEnvironmentInfoToIniFile(CalibrationProfile);
                OpenUsingReferencesInfo();
            }

            if (!InitialUsingReferencesBeforeCalibration())
                return;
            // Single-station only: warns before overwriting results that were measured but not
            // saved.
            if (TestConfiguration.UsingTraditionalModel || !IsSupportStation)
            {
                //校准过 数据没有保存
                bool isCalibratedButNotSaved = false;
                foreach (var item in UUTTestPanels)
                {
                    // Panels without valid test data have nothing to lose and are skipped.
                    if (item.UUTTestData == null || !item.UUTTestData.IsValidData())
                        continue;
                    if (item.CalRecord == null || item.CalRecord.AsFoundData == null)
                    {
                        isCalibratedButNotSaved = true;
                        break;
                    }
                    // The current test data counts as unsaved when its ID differs from the last
                    // saved record. That record is the as-found data in verification mode, and the
                    // as-left data if it exists (as-found otherwise) in calibration mode. Example:
                    // as-found ID 5, no as-left data, test data ID 7 gives unsaved.
                    if (!IsCalibrationMode)
                    {
                        if (item.CalRecord.AsFoundData != null && item.CalRecord.AsFoundData.ID != item.UUTTestData.ID)
                        {
                            isCalibratedButNotSaved = true;
                            break;
                        }
                    }
                    else
                    {
                        if (item.CalRecord.AsFoundData != null)
                        {
                            if (item.CalRecord.AsLeftData == null)
                            {
                                if (item.CalRecord.AsFoundData.ID != item.UUTTestData.ID)
                                {
                                    isCalibratedButNotSaved = true;
                                    break;
                                }
                            }
                            else
                            {
                                if (item.CalRecord.AsLeftData.ID != item.UUTTestData.ID)
                                {
                                    isCalibratedButNotSaved = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                if (isCalibratedButNotSaved)
                {
                    // Quiet test mode uses a countdown question whose default answer is No, so a
                    // timeout cancels the restart.
                    if (IsQuiteTestMode)
                    {
                        if (ACalMessageBox.ShowQuestionWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_THETESTRESULTISNOTSAVEDYOUSURERETEST"), System.Windows.MessageBoxResult.No, this.CountdownOfQuiteTestMode) != System.Windows.MessageBoxResult.Yes)
                        {
                            return;
                        }
                    }
                    else
                    {
                        if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_THETESTRESULTISNOTSAVEDYOUSURERETEST")) != System.Windows.MessageBoxResult.Yes)
                            return;
                    }
                }
            }
            if (!ValidUUTInfo()) //UUT有效性
                return;



            // The extra checks before the test run only after the UUT info has been validated.
            if (!AdditionalVerificationBeforeTest()) //测试之前额外的校验
                return;

            //初始化计算压力的配置文件
            if (!InitCalibrationProfile() || !GlobalParam.Instance.AutoSetPressureCalProfile && (TestConfiguration.UsingTraditionalModel || !IsSupportStation))
            {
                //打开配置文件
                bool rel = OpenCalibrationProfile();
                if (!rel)
                    return;
            }
            else        //检查校准配置文件
            {
                // Automatic path: an invalid profile stops the start. A saved profile is also
                // written into the UUT's profile data before calibration begins.
                if (!IsValidCalibrationProfile())
                    return;

                if (SetProfileSaveOption())                 //保存校准配置文件
                {
                    //把校准配置文件信息存进UUT的校准配置文件字段
                    UpdateUUTCalProfileData(TestConfiguration.Profile);
                }
                //自动模式自动开始校准
                StartCalibrate();
            }
        }

        /// <summary>
        /// Final gate before the calibration thread starts: environment values, an optional
        /// password, the multiplex switch channel and the parallel collector. It then marks the
        /// UUTs as in calibration and starts Calibrate in the background.
        /// </summary>
        public void StartCalibrate()
        {
            if (!ValidEnvironmentDeviceValue())
                return;

            if (GlobalParam.Instance.ProfileParameterDisplay.IsPasswordRequiredInCalibration)
            {
                // A password is asked for only when the profile display settings require one for
                // calibration.
                if (!PermissionHelper.PermissionValidation(Title))
                {
                    return;
                }
            }


            //校验当前示值选择多路气阀连接
            if (EnabledPressureMultiplexSwitch || IsShowPressureMultiplexSwitchPanel)
            {
                if (!ConfigPressureMultiplexSwitchChannel())
                    return;
            }

            //校验并联数据采集器连接
            if (EnabledParallelCollector)
            {
                // An invalid parallel collector gets one reconfiguration attempt. If it is still
                // invalid, the user is warned and the start is cancelled.
                if (!ValidParallelCollector())
                {
                    SetParallelCollector();
                    if (!ValidParallelCollector())
                    {
                        ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_PARALLELCOLLECTOR_CHANNELERRORRECONFIG"));
                        return;
                    }
                }
            }


            // The global parameters are applied before the calibration thread reads them.
            SetGlobalParam();

            try
            {
                //改状态为正在校准
                List<string> ids = UUTTestPanels?.Select(t => t.UUTInfo?.UUTID).Where(t => !string.IsNullOrEmpty(t)).Distinct().ToList();
                // Each distinct non-empty UUTID is marked as in calibration. A failure here is
                // only logged, so calibration still starts.
                UUTDAO.UpdateCalStatus(ids, UUTCalStatus.InCalibration);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            calibrationMainThread = new Thread(new ThreadStart(this.Calibrate));
            // As a background thread it does not keep the process alive on exit. The UI culture is
            // copied to it before Start so localized strings match.
            calibrationMainThread.IsBackground = true;
            calibrationMainThread.Name = "calibrationMainThread";
            LanguageHelper.Instance.SetNonUIThreadCulture(calibrationMainThread);
            calibrationMainThread.Start();

            // The calibrating flag is set only after the thread has started.
            this.IsStartCalibration = true;
            DisableDialControl = false;
        }

        #endregion
        #endregion

    }
}
