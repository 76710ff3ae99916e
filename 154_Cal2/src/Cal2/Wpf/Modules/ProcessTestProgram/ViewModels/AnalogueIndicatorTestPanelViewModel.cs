/*
 * Runs the calibration panel for one analogue indicating gauge. It steps the process source
 * through the profile's points in ascending then descending strokes for each cycle, and records
 * zero, positive or negative deviation readings into the JJG951 test data. After that it can sweep
 * each switch point while watching the multimeter for a state change. AutoCalibration drives the
 * run and sets the shared PointIndex, CycleIndex (1-based) and CurrentTestStroke fields. The
 * collect methods read those fields to find their record at SourceProcessData[PointIndex] or
 * SwitchProcessData[PointIndex] with GetSetPointData(CycleIndex - 1). Entered values are parsed by
 * NextCalPoint, which also sets IsClickSaveValueCommand, and OnStoppingCalibration aborts the run
 * and clears every collecting flag.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using Cal2.DataAccess;
using Cal2.Device.Interfaces.Electrics;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    /// <summary>
    /// Panel view model bound to a Pro_AnalogIndicatorGaugeInfo and a
    /// Pro_Analogue_IndicatorCalibrationProfile. Most methods cast UUTInfo, UUTTestData and the
    /// program's CalibrationProfile to those concrete types with "as" and then use them directly,
    /// so they assume the panel was built for that gauge type.
    /// </summary>
    public class AnalogueIndicatorTestPanelViewModel : ProcessUUTTestPanelViewModelBase
    {
        public AnalogueIndicatorTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig,
                                                   ProcessTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            // Cycle and gauge-mode visibility is only set up when the UUT is an analogue indicator
            // gauge. For any other info type every visibility flag keeps its default of false.
            if (UUTInfo is Pro_AnalogIndicatorGaugeInfo)
            {
                Pro_AnalogIndicatorGaugeInfo _uutInfo = UUTInfo as Pro_AnalogIndicatorGaugeInfo;

                // Needs the program view model's CalibrationProfile to be set already; with a null
                // profile SetCycleDataVisibility returns without changing any flag.
                SetCycleDataVisibility();
            }
        }

        private bool _IsSELVENOMode;
        public bool IsSELVENOMode
        {
            get
            {
                return _IsSELVENOMode;
            }
            set
            {
                SetPropertyValue(ref _IsSELVENOMode, value, () => IsSELVENOMode);
            }
        }

        private bool _IsShowNoPassContent;

        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set { SetPropertyValue(ref _IsShowNoPassContent, value, "IsShowNoPassContent"); }
        }

        private bool _IsShowNoPassExpander;

        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set { SetPropertyValue(ref _IsShowNoPassExpander, value, "IsShowNoPassExpander"); }
        }

        /// <summary>
        /// IsShowCycle1Data..IsShowCycle3Data mark which measurement cycles the view shows. They
        /// are set only by SetCycleDataVisibility from profile.Cycles.
        /// </summary>
        private bool _IsShowCycle1Data;

        public bool IsShowCycle1Data
        {
            get { return _IsShowCycle1Data; }
            set { SetPropertyValue(ref _IsShowCycle1Data, value, "IsShowCycle1Data"); }
        }

        private bool _IsShowCycle2Data;

        public bool IsShowCycle2Data
        {
            get { return _IsShowCycle2Data; }
            set { SetPropertyValue(ref _IsShowCycle2Data, value, "IsShowCycle2Data"); }
        }

        private bool _IsShowCycle3Data;

        public bool IsShowCycle3Data
        {
            get { return _IsShowCycle3Data; }
            set { SetPropertyValue(ref _IsShowCycle3Data, value, "IsShowCycle3Data"); }
        }

        /// <summary>
        /// IsShowSwitchCycle1Data..IsShowSwitchCycle3Data are the switch-test counterpart of the
        /// cycle flags, derived from profile.SwitchCycle.
        /// </summary>
        private bool _IsShowSwitchCycle1Data;

        public bool IsShowSwitchCycle1Data
        {
            get { return _IsShowSwitchCycle1Data; }
            set { SetPropertyValue(ref _IsShowSwitchCycle1Data, value, "IsShowSwitchCycle1Data"); }
        }

        private bool _IsShowSwitchCycle2Data;

        public bool IsShowSwitchCycle2Data
        {
            get { return _IsShowSwitchCycle2Data; }
            set { SetPropertyValue(ref _IsShowSwitchCycle2Data, value, "IsShowSwitchCycle2Data"); }
        }

        private bool _IsShowSwitchCycle3Data;

        public bool IsShowSwitchCycle3Data
        {
            get { return _IsShowSwitchCycle3Data; }
            set { SetPropertyValue(ref _IsShowSwitchCycle3Data, value, "IsShowSwitchCycle3Data"); }
        }

        /// <summary>
        /// IsDeviationSimulationGauge1..3 and IsFullRangeSimulationGauge1..3 are per-cycle flags
        /// set by SetCycleDataVisibility. After that method runs, the two groups are never both
        /// true.
        /// </summary>
        private bool _IsDeviationSimulationGauge;

        public bool IsDeviationSimulationGauge
        {
            get { return _IsDeviationSimulationGauge; }
            set
            {
                SetPropertyValue(ref _IsDeviationSimulationGauge, value, () => IsDeviationSimulationGauge);
            }
        }

        private bool _IsDeviationSimulationGauge1;

        public bool IsDeviationSimulationGauge1
        {
            get { return _IsDeviationSimulationGauge1; }
            set { SetPropertyValue(ref _IsDeviationSimulationGauge1, value, () => IsDeviationSimulationGauge1); }
        }

        private bool _IsDeviationSimulationGauge2;

        public bool IsDeviationSimulationGauge2
        {
            get { return _IsDeviationSimulationGauge2; }
            set { SetPropertyValue(ref _IsDeviationSimulationGauge2, value, () => IsDeviationSimulationGauge2); }
        }

        private bool _IsDeviationSimulationGauge3;

        public bool IsDeviationSimulationGauge3
        {
            get { return _IsDeviationSimulationGauge3; }
            set { SetPropertyValue(ref _IsDeviationSimulationGauge3, value, () => IsDeviationSimulationGauge3); }
        }

        private bool _IsFullRangeSimulationGauge;

        public bool IsFullRangeSimulationGauge
        {
            get { return _IsFullRangeSimulationGauge; }
            set { SetPropertyValue(ref _IsFullRangeSimulationGauge, value, () => IsFullRangeSimulationGauge); }
        }

        private bool _IsFullRangeSimulationGauge1;

        public bool IsFullRangeSimulationGauge1
        {
            get { return _IsFullRangeSimulationGauge1; }
            set { SetPropertyValue(ref _IsFullRangeSimulationGauge1, value, () => IsFullRangeSimulationGauge1); }
        }

        private bool _IsFullRangeSimulationGauge2;

        public bool IsFullRangeSimulationGauge2
        {
            get { return _IsFullRangeSimulationGauge2; }
            set { SetPropertyValue(ref _IsFullRangeSimulationGauge2, value, () => IsFullRangeSimulationGauge2); }
        }

        private bool _IsFullRangeSimulationGauge3;

        public bool IsFullRangeSimulationGauge3
        {
            get { return _IsFullRangeSimulationGauge3; }
            set { SetPropertyValue(ref _IsFullRangeSimulationGauge3, value, () => IsFullRangeSimulationGauge3); }
        }

        /// <summary>
        /// The switch point record being collected. AutoCalibration sets it for each stroke of the
        /// switch phase, alongside PointIndex.
        /// </summary>
        private ProSwitch_SetPointData_Base _SelectedSwitchProcessData;

        public ProSwitch_SetPointData_Base SelectedSwitchProcessData
        {
            get
            {
                return _SelectedSwitchProcessData;
            }
            set
            {
                SetPropertyValue(ref _SelectedSwitchProcessData, value, "SelectedSwitchProcessData");
            }
        }

        /// <summary>
        /// 上一个检定点的数值
        /// </summary>
        private double _PreviousPointValue;
        public double PreviousPointValue
        {
            get
            {
                return _PreviousPointValue;
            }
            set
            {
                SetPropertyValue(ref _PreviousPointValue, value, () => PreviousPointValue);
            }
        }

        /// <summary>
        /// Set by AutoSwitchCollectData. It is true once the multimeter reading differs from the
        /// reading taken at the start of the sweep and that change has held for the confirmation
        /// reads.
        /// </summary>
        private bool _IsSwitchOccurred;

        public bool IsSwitchOccurred
        {
            get
            {
                return _IsSwitchOccurred;
            }
            set
            {
                SetPropertyValue(ref _IsSwitchOccurred, value, () => IsSwitchOccurred);
            }
        }

        #region 功能实现

        /// <summary>
        /// 停止检定时的附加操作
        /// </summary>
        public override void OnStoppingCalibration()
        {
            // Every exception during stopping is caught and ignored, so a failure while aborting
            // or resetting flags never reaches the caller.
            try
            {
                // The worker is aborted only if it exists and has not already stopped.
                // Thread.Abort raises ThreadAbortException inside the running AutoCalibration
                // loop, which ends it at whatever point it reached.
                if (autoCalibrationThread != null && autoCalibrationThread.ThreadState != ThreadState.Stopped)
                {
                    autoCalibrationThread.Abort();
                }

                CanStartAutoCalibration = false;
                // Chained assignment clears all four state flags at once, so the panel returns to
                // its idle, non-collecting display.
                IsCalibrating = IsShowDisplayValueCollentionPanel = IsCollecting = IsOnceCollectionFinished = false;
                if (UUTTestData != null)
                {
                    Pro_JJG951_2000_TestData jjg = UUTTestData as Pro_JJG951_2000_TestData;
                    if (jjg != null)
                    {
                        if (jjg.SourceProcessData != null)
                        {
                            // Clears the ascending and descending collecting markers on every
                            // cycle record of every source point. This leaves no row highlighted
                            // as in progress after a stop; points whose SetPointDataList is null
                            // are skipped.
                            foreach (Pro_SetPointData_Base spoint in jjg.SourceProcessData)
                            {
                                if (spoint.SetPointDataList == null)
                                {
                                    continue;
                                }

                                spoint.SetPointDataList.ToList().ForEach(t => { t.IsAscCollecting = t.IsDescCollecting = false; });
                            }
                        }

                        if (jjg.SwitchProcessData != null)
                        {
                            // The same reset is applied to the switch points. Each element is cast
                            // to ProSwitch_AnalogueIndicator_SetPointData by the foreach.
                            foreach (ProSwitch_AnalogueIndicator_SetPointData swpoint in jjg.SwitchProcessData)
                            {
                                if (swpoint.SetPointDataList == null)
                                {
                                    continue;
                                }

                                swpoint.SetPointDataList.ToList().ForEach(t => { t.IsAscCollecting = t.IsDescCollecting = false; });
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 手动采集数据
        /// </summary>
        public override void ManualCollectData()
        {
            // A second request while a read is in progress is ignored. IsCollecting is raised by
            // ReadDutElectricy and lowered when it finishes or fails.
            if (IsCollecting)
            {
                return;
            }

            // The read runs on its own thread because ReadDutElectricy sleeps for the collection
            // time, and blocking the caller would freeze the UI for that long.
            var thread = new Thread(() =>
            {
                try
                {
                    var multiValue = ReadDutElectricy(); //==表示该方法是同步执行的,会在此等待
                    DispatcherInvoke(() =>
                    {
                    });
                }
                catch (Exception ex)
                {
                    // On failure the busy flag is cleared here, because ReadDutElectricy never
                    // reached its own reset. For example, an empty multimeter collection makes
                    // Average throw InvalidOperationException.
                    IsCollecting = false;
                    Cal2Logger.Instance.Exception(ex);
                }
            });

            // Marked as a background thread so an unfinished read does not keep the process alive
            // at shutdown.
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// 自动检定
        /// </summary>
        public override void AutoCalibration()
        {
            // Runs synchronously through every cycle, point and switch point. It is meant for a
            // worker thread: the collect steps block in waits and sleeps, and UI work is routed
            // through DispatcherInvoke.
            IsCalibrating = true;
            IsCalibrationFinished = false;
            // Disables auto-start on every panel, not just this one, so only one automatic run
            // happens at a time. The lambda returns true so that All visits every panel instead of
            // stopping at the first one.
            PROTestProgramViewModel.UUTTestPanels.All(t => { (t as ProcessUUTTestPanelViewModelBase).CanStartAutoCalibration = false; return true; });

            Pro_Analogue_IndicatorCalibrationProfile profile = PROTestProgramViewModel.CalibrationProfile as Pro_Analogue_IndicatorCalibrationProfile;

            // Each cycle does a full ascending and then descending pass over profile.Points.
            // CycleIndex is the 1-based cycle number that the collect methods turn into the
            // 0-based record index.
            for (int i = 0; i < profile.Cycles; i++)
            {
                PROTestProgramViewModel.ButtonEvent();

                PROTestProgramViewModel.CycleIndex = CycleIndex = i + 1;
                // Reset to -1 so no point is selected between cycles until the first stroke picks
                // one.
                PointIndex = -1;
                TestStroke[] testStrokes = new TestStroke[] { TestStroke.Asc, TestStroke.Desc }; //循环两个行程
                foreach (TestStroke testStroke in testStrokes)
                {
                    //切换检定行程
                    CurrentTestStroke = testStroke;

                    int j = 0;
                    // m is the point index to visit. It starts just outside the list, and the loop
                    // body moves it one step inward before each use.
                    int m = -1; //降程计数器
                    if (testStroke == TestStroke.Desc) //首次为降行程
                    {
                        // Trace with 3 points: ascending, m starts at -1 and visits 0, 1, 2;
                        // descending, m starts at 3 and visits 2, 1, 0. The descending pass
                        // therefore runs the points in reverse order.
                        m = profile.Points.Count;
                    }

                    // j only counts iterations, so each stroke visits exactly profile.Points.Count
                    // points.
                    while (++j <= profile.Points.Count)
                    {
                        if (testStroke == TestStroke.Asc)
                        {
                            m++;
                        }
                        else
                        {
                            m--;
                        }
                        //显示当前检定点
                        PROTestProgramViewModel.CurrentSetPoint = profile.Points[m];
                        // SourceProcessData is indexed in parallel with profile.Points, so both
                        // lists must have the same length and order.
                        SelectedSourceProcessData = (UUTTestData as Pro_JJG951_2000_TestData).SourceProcessData[m];
                        // PointIndex must be set before AutoCollectData, which uses it to find the
                        // record for this point and cycle.
                        PointIndex = m; //切换检定点
                        PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData; //检定状态

                        AutoCollectData();

                        // Environment readings are fetched after each point's collection, so they
                        // are refreshed throughout the run.
                        GlobalDAO.GetEnvironmentRealInfo(profile);

                        PROTestProgramViewModel.ButtonEvent();

                    }
                }
            }

            // Results are assigned and calculated only after every cycle of the normal points is
            // complete. This happens before the switch phase, and the switch phase writes only
            // switch records.
            UUTTestData.AssignmentData();
            UUTTestData.Calculate();

            //判断开关值检定
            Pro_SwitchCalibrationProfile _profile = profile;
            // Because of short-circuiting, SetSwitchGear is called only when the profile asks for
            // the switch check. If SetSwitchGear returns false, the whole switch phase is skipped.
            if (_profile.IsCheckSwitchValue && PROTestProgramViewModel.SetSwitchGear())
            {
                PROTestProgramViewModel.IsOpenDataInputPanel = false;
                PROTestProgramViewModel.IsSwitchCalibration = true;

                int pointIndex = 0;
                // pointIndex is the loop's own counter. PointIndex is the shared field, which
                // AutoSwitchCollectData may advance to signal that the operator skipped this
                // switch point.
                while (pointIndex < _profile.SwitchPoints.Count)
                {
                    PROTestProgramViewModel.ButtonEvent();
                    // Resynchronises the shared PointIndex with the loop counter at the start of
                    // every switch point, which undoes any skip signalled for the previous point.
                    PointIndex = pointIndex;
                    // The operator is told which switch point is next; the message box is raised
                    // on the UI thread.
                    DispatcherInvoke(() => { ACalMessageBox.ShowInfo(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_SWITCHCALBRATIONTIPS"), _profile.SwitchPoints[pointIndex].ToString())); });

                    TestStroke[] testStrokes = new TestStroke[] { TestStroke.Asc, TestStroke.Desc };
                    for (int count = 0; count < _profile.SwitchCycle; count++)
                    {
                        // CycleCount is given the configured SwitchCycle so the program view shows
                        // the switch cycle total, not the normal cycle count.
                        PROTestProgramViewModel.CycleCount = _profile.SwitchCycle;

                        PROTestProgramViewModel.CycleIndex = CycleIndex = count + 1;
                        foreach (TestStroke testStroke in testStrokes)
                        {
                            CurrentTestStroke = testStroke;
                            // IsSwitchCalibration is raised again for every stroke because
                            // AutoSwitchCollectData always clears it at its end.
                            PROTestProgramViewModel.IsSwitchCalibration = true;
                            PROTestProgramViewModel.CurrentSetPoint = _profile.SwitchPoints[pointIndex];
                            SelectedSwitchProcessData = (UUTTestData as Pro_JJG951_2000_TestData).SwitchProcessData[pointIndex];
                            (UUTTestData as Pro_JJG951_2000_TestData).SwitchProcessData[pointIndex].UUTRefValue =
                          PROTestProgramViewModel.CurrentSetPoint.SetPoint;
                            (UUTTestData as Pro_JJG951_2000_TestData).SwitchProcessData[pointIndex].UUTRefElectricValue = (UUTInfo as Pro_TemperatureGaugeInfoBase).TemperatureToEMF(PROTestProgramViewModel.CurrentSetPoint.SetPoint);
                            PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;

                            // Sweeps the source until the switch changes state or the operator
                            // gives up on this point. A give-up advances PointIndex, which is
                            // checked right after.
                            AutoSwitchCollectData();

                            GlobalDAO.GetEnvironmentRealInfo(profile);

                            PROTestProgramViewModel.ButtonEvent();
                            // A changed PointIndex means the operator declined to widen the
                            // interval. The remaining strokes and cycles for this switch point are
                            // abandoned.
                            if (PointIndex != pointIndex)
                            {
                                break;
                            }
                        }

                        if (PointIndex != pointIndex)
                        {
                            //检定点切换了 直接退出
                            break;
                        }
                    }

                    // An abandoned switch point has all its cycle records marked as collected in
                    // both directions, so it is not left showing as pending.
                    if (PointIndex != pointIndex)
                    {
                        foreach (var spd in (UUTTestData as Pro_JJG951_2000_TestData).SwitchProcessData[pointIndex].SetPointDataList)
                        {
                            spd.IsAscCollected = spd.IsDescCollected = true;
                        }
                    }

                    pointIndex++;
                }

            }

            // Returns the program to its general calibrating status once both phases are done.
            PROTestProgramViewModel.ProgramStatus = TestProgramStatus.Calibrating;

            IsShowDisplayValueCollentionPanel = false;

            IsCalibrating = false;
            IsCalibrationFinished = true;

            // Re-enables auto-start on every panel, undoing the lock taken at the beginning of
            // AutoCalibration. A run stopped by Thread.Abort does not reach this point;
            // OnStoppingCalibration handles that case instead.
            PROTestProgramViewModel.UUTTestPanels.All(t =>
            {
                ProcessUUTTestPanelViewModelBase _t = t as ProcessUUTTestPanelViewModelBase;
                _t.CanStartAutoCalibration = true; return true;
            });
        }

        /// <summary>
        /// 自动采集
        /// </summary>
        public override void AutoCollectData()
        {
            // If the multimeter range cannot be set for this UUT, the point is left uncollected
            // and the caller moves on.
            if (!PROTestProgramViewModel.SetMultimeterGear(UUTInfo))
            {
                return;
            }

            Pro_Analogue_IndicatorCalibrationProfile profile = PROTestProgramViewModel.CalibrationProfile as Pro_Analogue_IndicatorCalibrationProfile;
            // Picks the record for the current point and cycle. For example, CycleIndex 2 at
            // PointIndex 0 reads SourceProcessData[0].GetSetPointData(1).
            Pro_AnalogueIndicator_SingleCyclePointData currentSpd =
                (UUTTestData as Pro_JJG951_2000_TestData).SourceProcessData[PointIndex].GetSetPointData(CycleIndex - 1) as Pro_AnalogueIndicator_SingleCyclePointData;
            Pro_AnalogIndicatorGaugeInfo uutInfo = UUTInfo as Pro_AnalogIndicatorGaugeInfo;

            bool isAsc = CurrentTestStroke == TestStroke.Asc;

            //实际施加值=检定点+偏差
            //1 零点

            if (uutInfo.IsFullRangeSimulationGauge)
            {
                // A full-range simulation gauge only needs the reading at the nominal point, so
                // only a zero-deviation reading is taken.
                CollectSimulationGaugeValue(currentSpd, "Zero", 0, uutInfo);
            }
            else
            {
                (PROTestProgramViewModel as AnalogueIndicatorTestProgramViewModel).IsShowDeviationValue = true;
                // Otherwise the deviation value is shown and the zero-deviation reading is taken
                // first on both strokes.
                CollectSimulationGaugeValue(currentSpd, "Zero", 0, uutInfo);

                //2 负偏差和0偏差
                if (!isAsc) CollectSimulationGaugeValue(currentSpd, "Negative", uutInfo.NegativeDeviationValue, uutInfo);

                //正偏差 即显示数值0偏差和正偏差
                if (isAsc) CollectSimulationGaugeValue(currentSpd, "Positive", uutInfo.PositiveDeviationValue, uutInfo);
            }
            // Notifies the view that the test data changed, so the bound grid picks up values
            // written into the nested records.
            RaisePropertyChanged("UUTTestData");
            // Zero-deviation collecting markers are cleared here and not in
            // CollectSimulationGaugeValue, whose clean-up step leaves them set for the "Zero"
            // case.
            currentSpd.IsAscCollecting = currentSpd.IsDescCollecting = false;
            IsOnceCollectionFinished = false;
        }

        /// <summary>
        /// 初始化Test Data
        /// </summary>
        public override void InitializeTestData()
        {
            // With no calibration profile, UUTTestData is left as it was.
            if (PROTestProgramViewModel.CalibrationProfile != null)
            {
                Pro_AnalogIndicatorGaugeInfo pGaugeInfo = UUTInfo as Pro_AnalogIndicatorGaugeInfo;
                // The test data is built from the gauge info, the analogue indicator profile and
                // the global pressure transmitter's accuracy.
                UUTTestData = new Pro_JJG951_2000_TestData(UUTInfo as Pro_AnalogIndicatorGaugeInfo, PROTestProgramViewModel.CalibrationProfile as Pro_Analogue_IndicatorCalibrationProfile, GlobalParam.Instance.PressureTransmitter.Accuracy);
                // Only calibration items whose ServiceCondition equals the gauge's
                // ServiceCondition are attached to the test data.
                UUTTestData.InitialCalibrationItems(
                    new ObservableCollection<CalibrationItem>(
                        (PROTestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(
                            t => t.ServiceCondition == pGaugeInfo.ServiceCondition))));
            }
        }

        /// <summary>
        /// 初始化其他检定项的TestData
        /// </summary>
        public override void InitializeOtherItemTestData()
        {
            Pro_AnalogIndicatorGaugeInfo pGaugeInfo = UUTInfo as Pro_AnalogIndicatorGaugeInfo;
            // New other-item data is created when there is no record or the record has neither
            // data set. Otherwise the existing record data is reused, with as-left preferred over
            // as-found.
            if (CalRecord == null || (CalRecord.AsLeftData == null && CalRecord.AsFoundData == null))
            {
                OtherItemTestData = new Pro_JJG951_2000_TestData(pGaugeInfo, PROTestProgramViewModel.CalibrationProfile as ProcessCalibrationProfile, GlobalParam.Instance.PressureTransmitter.Accuracy);

            }
            else
            {
                if (CalRecord.AsLeftData != null)
                {
                    OtherItemTestData = CalRecord.AsLeftData;
                }
                else
                {
                    OtherItemTestData = CalRecord.AsFoundData;
                }
            }

            // The UUT info is reassigned even on reused record data, so the items and results are
            // tied to the current gauge info rather than the one stored with the record.
            OtherItemTestData.UUTInfo = pGaugeInfo;
            OtherItemTestData.InitialCalibrationItems(
                new ObservableCollection<CalibrationItem>(
                    (PROTestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where(
                        t => t.ServiceCondition == pGaugeInfo.ServiceCondition))));
        }

        /// <summary>
        /// 编辑UUT
        /// </summary>
        /// <param name="dialogResult"></param>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            // The UUT passed to the editor is built from reloaded info objects rather than from
            // UUTInfo. The live UUTInfo is replaced only when the dialog returns OK.
            Pro_AnalogIndicatorGaugeInfo ufInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as Pro_AnalogIndicatorGaugeInfo;
            _tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(ufInfo.BuildInfo());

            Cal2.DomainModel.UUT uut = (_tempUUTBaseInfo as Pro_AnalogIndicatorGaugeInfo).ConvertToUUT();

            if (UUTInfo.UUT != null)
            {
                // The profile data from the current UUT is carried onto the edited UUT, so it is
                // still there after the edit.
                uut.CalProfileData = UUTInfo.UUT.CalProfileData;
            }

            EditUUTViewModel editUUTViewModel = new EditUUTViewModel(uut, null, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false
            };

            // Shown modally over the program view. A null or false result leaves both UUTInfo and
            // the caller's dialogResult unchanged.
            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", editUUTViewModel,
                                                PROTestProgramViewModel.View, PROTestProgramViewModel.MyWindow);
            if (result.HasValue && result.Value)
            {
                dialogResult = true;
                // A new gauge info is created from the edited UUT. If it is not an analogue
                // indicator gauge info, dialogResult is still true but UUTInfo is kept.
                Pro_AnalogIndicatorGaugeInfo pGaugeInfo = UUTBaseInfo.CreateInstance(uut) as Pro_AnalogIndicatorGaugeInfo;
                if (pGaugeInfo != null)
                {
                    UUTInfo = pGaugeInfo;
                    SetUUTInputElectricUnit(UUTInfo);
                }
            }
        }

        /// <summary>
        /// 设置量程点属性
        /// </summary>
        public override void NextCalPoint()
        {
            // Turns the operator's typed text for the current point, cycle and stroke into numeric
            // values. The switch phase uses the single UUT value; the normal phase uses the
            // reference deviation fields.
            if (PROTestProgramViewModel.IsSwitchCalibration)
            {
                ProSwitch_SingleCyclePointData_Base spdata = (UUTTestData as Pro_JJG951_2000_TestData).SwitchProcessData[PointIndex].GetSetPointData(CycleIndex - 1);
                double value;
                if (CurrentTestStroke == TestStroke.Asc)
                {
                    if (!double.TryParse(spdata.AscUUTValueStr, out value))
                    {
                        // An unparsable switch value returns before IsClickSaveValueCommand is
                        // set, so the stored value and that flag both stay as they were.
                        return;
                    }
                    spdata.AscUUTValue = value;
                }
                else
                {
                    if (!double.TryParse(spdata.DescUUTValueStr, out value))
                    {
                        return;
                    }

                    spdata.DescUUTValue = value;
                }
            }
            else
            {
                Pro_AnalogueIndicator_SingleCyclePointData spdata = (UUTTestData as Pro_JJG951_2000_TestData).SourceProcessData[PointIndex].GetSetPointData(CycleIndex - 1) as Pro_AnalogueIndicator_SingleCyclePointData;
                double value;
                if (CurrentTestStroke == TestStroke.Asc)
                {
                    // In the normal phase each field is parsed on its own, so a bad entry only
                    // skips that field. IsClickSaveValueCommand is still set at the end.
                    if (double.TryParse(spdata.AscRefZeroDeviationValueStr, out value))
                    {
                        spdata.AscRefZeroDeviationValue = value;
                    }

                    // Ascending strokes hold zero and positive deviation values, matching the
                    // readings AutoCollectData requests on that stroke.
                    if (double.TryParse(spdata.AscRefPositiveDeviationValueStr, out value))
                    {
                        spdata.AscRefPositiveDeviationValue = value;
                    }
                }
                else
                {
                    // Descending strokes hold zero and negative deviation values.
                    if (double.TryParse(spdata.DescRefZeroDeviationValueStr, out value))
                    {
                        spdata.DescRefZeroDeviationValue = value;
                    }

                    if (double.TryParse(spdata.DescRefNegativeDeviationValueStr, out value))
                    {
                        spdata.DescRefNegativeDeviationValue = value;
                    }
                }
            }

            // Raised after the values are stored. CollectSimulationGaugeValue resets this flag to
            // false once its wait returns.
            IsClickSaveValueCommand = true;
        }

        /// <summary>
        /// 设置数据为默认值
        /// </summary>
        public override void SetDefaultValue()
        {
            if (UUTTestData != null)
            {
                Pro_JJG951_2000_TestData _testData = UUTTestData as Pro_JJG951_2000_TestData;
                if (_testData != null)
                {
                    // Only JJG951 test data is padded; any other or null test data is left alone.
                    _testData.PaddingTestData();
                }
            }
        }

        /// <summary>
        /// 设置读取被检表值的数据格式 
        /// </summary>
        public override void SetUUTDataFormat()
        {
            Pro_AnalogIndicatorGaugeInfo uutInfo = UUTInfo as Pro_AnalogIndicatorGaugeInfo;
            // The input step is one tenth of the gauge resolution, rounded to 7 decimals. For
            // example, Resolution 0.5 gives 0.05.
            double finalResolution = Math.Round(uutInfo.Resolution / 10d, 7);
            int dataDigits = DecimalDigitsRound.GetDataDigits(finalResolution);
            // The format strings cover 0 to 7 decimal places, matching the 7-decimal rounding
            // above. dataDigits is used directly as the index.
            string[] digitsFormat = { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000" };
            // For 0.05 with 2 digits, the interval string "0.05" becomes ".05" and the format
            // becomes "0.00".
            UUTDataInputInterval = DecimalDigitsRound.Round(finalResolution, dataDigits).Replace("0.", ".");
            UUTDataInputFormat = digitsFormat[dataDigits];
        }

        # endregion

        #region 内部方法
        /// <summary>
        /// Takes one reading at the current set point shifted by a deviation: it drives the source,
        /// marks which cell is being collected, then blocks until the operator's entry is saved.
        /// </summary>
        private void CollectSimulationGaugeValue(Pro_SingleCyclePointData_Base spdata, string deviationType, double value, Pro_AnalogIndicatorGaugeInfo uutInfo)
        {
            PROTestProgramViewModel.IsShowOpenDataInputPanelButton = false;
            //显示偏差值
            (PROTestProgramViewModel as AnalogueIndicatorTestProgramViewModel).DeviationValue = value;
            Pro_AnalogueIndicator_SingleCyclePointData currentSpd = spdata as Pro_AnalogueIndicator_SingleCyclePointData;
            //设置检定点包括偏差值
            Pro_Analogue_IndicatorCalibrationProfile profile = PROTestProgramViewModel.CalibrationProfile as Pro_Analogue_IndicatorCalibrationProfile;
            // The value actually applied is the set point plus the deviation, in the set point's
            // own unit. For example, a set point of 10 with a deviation of 0.2 drives the source
            // to 10.2.
            double realValue = PROTestProgramViewModel.CurrentSetPoint.SetPoint + value;
            string unitStr = PROTestProgramViewModel.CurrentSetPoint.Unit;
            CalibrationPointInfo spInfo = new CalibrationPointInfo(realValue, unitStr);

            PROTestProgramViewModel.AutoControlSourceOutput(UUTInfo, spInfo);
            PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;
            //数据采集
            switch (deviationType)
            {
                case "Negative":
                    currentSpd.IsDescNegativeDeviationCollecting = true;
                    currentSpd.IsAscCollecting = currentSpd.IsDescCollecting = false;
                    currentSpd.IsAscPositiveDeviationCollecting = false;
                    break;
                case "Zero":
                    // For the zero reading, exactly one stroke marker is set, chosen by the
                    // current stroke.
                    currentSpd.IsAscCollecting = CurrentTestStroke == TestStroke.Asc;
                    currentSpd.IsDescCollecting = CurrentTestStroke != TestStroke.Asc;
                    break;
                case "Positive":
                    currentSpd.IsDescNegativeDeviationCollecting = false;
                    currentSpd.IsAscCollecting = currentSpd.IsDescCollecting = false;
                    currentSpd.IsAscPositiveDeviationCollecting = true;
                    break;
            }

            //采集值
            WaitForManualDataCollection();

            // Reset after the wait so the next reading waits for a fresh save.
            IsClickSaveValueCommand = false;

            double waitTime = 0;
            // Only the deviation markers are cleared here. The "Zero" case is cleared by the
            // caller once all readings for the point are done.
            switch (deviationType)
            {
                case "Negative":
                    currentSpd.IsDescNegativeDeviationCollecting = false;
                    break;
                case "Zero":
                    break;
                case "Positive":
                    currentSpd.IsAscPositiveDeviationCollecting = false;
                    break;
            }
        }


        /// <summary>
        /// 开关式压力表检定过程中开关动作时自动采集当前值
        /// </summary>
        public void AutoSwitchCollectData()
        {
            // Finds the switch point by moving the source in resolution steps across the interval
            // set in the profile. It reads the multimeter after every step and stops at a state
            // change that holds, or when the operator declines to adjust an interval that has been
            // exhausted.
            Pro_AnalogIndicatorGaugeInfo uutInfo = UUTInfo as Pro_AnalogIndicatorGaugeInfo;
            ProSwitch_SingleCyclePointData_Base currentSpd = (UUTTestData as Pro_JJG951_2000_TestData).SwitchProcessData[PointIndex].GetSetPointData(CycleIndex - 1);
            bool isAsc = CurrentTestStroke == TestStroke.Asc;
            currentSpd.IsAscCollecting = isAsc;
            currentSpd.IsDescCollecting = !isAsc;
            Pro_Analogue_IndicatorCalibrationProfile profile = PROTestProgramViewModel.CalibrationProfile as Pro_Analogue_IndicatorCalibrationProfile;
            ProNew_SwitchCalibrationPointInfo scpInfo = profile.SwitchPoints[PointIndex] as ProNew_SwitchCalibrationPointInfo;
            double intervalLower = scpInfo.SwitchIntervalLower;
            double intervalUpper = scpInfo.SwitchIntervalUpper;
            double resolution = scpInfo.Resolution;
            double switchintervaltime = scpInfo.IntervalTime;
            // preValue is the switch state before the sweep; every later reading is compared
            // against it.
            double preValue = (PROTestProgramViewModel.WorkingMultimeter.CommInstance as IMultimeter).GetMeasurementValue().Value;
            // A multimeter reading of exactly 1 is treated as the switch being on.
            PROTestProgramViewModel.IsSwitchOn = preValue == 1;
            IsSwitchOccurred = false;

            while (true)
            {
                //点检定事件
                PROTestProgramViewModel.ButtonEvent();
                // With a virtual source no output is commanded and no delay taken, so each pass
                // only re-reads the multimeter and the interval bounds do not move.
                if (!PROTestProgramViewModel.WorkingCheckSource.CommInstance.IsVirtualed)
                {
                    if (isAsc)
                    {
                        // The ascending sweep starts at the interval's lower bound and raises it
                        // by one resolution after each output. It waits IntervalTime seconds
                        // before reading; for example, 1.5 gives a 1500 ms sleep.
                        PROTestProgramViewModel.AutoControlSourceOutput(UUTInfo, new CalibrationPointInfo(intervalLower, scpInfo.Unit));
                        intervalLower += resolution;

                        //sleep switchintervaltime
                        Thread.Sleep(Convert.ToInt32(switchintervaltime * 1000));
                    }
                    else
                    {
                        // The descending sweep starts at the upper bound and lowers it by one
                        // resolution each step.
                        PROTestProgramViewModel.AutoControlSourceOutput(UUTInfo, new CalibrationPointInfo(intervalUpper, scpInfo.Unit));
                        intervalUpper -= resolution;

                        //sleep
                        Thread.Sleep(Convert.ToInt32(switchintervaltime * 1000));
                    }
                }

                double curValue = (PROTestProgramViewModel.WorkingMultimeter.CommInstance as IMultimeter).GetMeasurementValue().Value;
                PROTestProgramViewModel.IsSwitchOn = curValue == 1;
                IsSwitchOccurred = curValue != preValue;
                // A change is accepted only if it holds. loopCount runs from 1 to 5, giving four
                // further readings after the first one that differed.
                if (IsSwitchOccurred)
                {
                    //is switch
                    int loopCount = 1;
                    const int sameGearCheckCount = 5;
                    do
                    {
                        //检查5次
                        curValue = (PROTestProgramViewModel.WorkingMultimeter.CommInstance as IMultimeter).GetMeasurementValue().Value;

                        PROTestProgramViewModel.IsSwitchOn = curValue == 1;
                        IsSwitchOccurred = curValue != preValue;
                        // If any confirming read matches preValue again, the change is treated as
                        // noise. The loop exits early with loopCount below 5, and the sweep goes
                        // on.
                        if (!IsSwitchOccurred)
                        {
                            break;
                        }
                        loopCount++;
                    }
                    while (loopCount < sameGearCheckCount);

                    // loopCount equals 5 only when all four confirming reads still differed from
                    // preValue, so the sweep stops here with IsSwitchOccurred true.
                    if (loopCount == sameGearCheckCount)
                    {
                        break;
                    }
                }

                //开关值未发生变化，检查检定点区间
                if (intervalLower - intervalUpper >= resolution)
                {
                    // The dialog starts from the profile's stored interval values, not from the
                    // bounds the sweep has stepped to.
                    AdjustSwitchSectionViewModel vm = new AdjustSwitchSectionViewModel()
                                                      {
                                                          Resolution
                                                              =
                                                              resolution,
                                                          IntervalTime
                                                              =
                                                              switchintervaltime,
                                                          SwitchIntervalLower
                                                              =
                                                              scpInfo.
                                                              SwitchIntervalLower,
                                                          SwitchIntervalUpper
                                                              =
                                                              scpInfo.
                                                              SwitchIntervalUpper,
                                                          SetPoint
                                                              =
                                                              scpInfo.
                                                              SetPoint,
                                                          Unit
                                                              =
                                                              scpInfo.Unit
                                                      };
                    bool? result = null;
                    // The dialog must be opened on the UI thread. result is read only after
                    // DispatcherInvoke, so it relies on that call completing the dialog first.
                    DispatcherInvoke(
                        () =>
                        result =
                        ModuleManager.Instance.ShowView(_uiVisualizer,
                                                        "Cal2UI_App_ProNew_AdjustSwitchSectionView", vm,
                                                        PROTestProgramViewModel.View));
                    // On OK the new values are written back into the profile's switch point, so
                    // they persist. The local bounds then restart the sweep from the new lower and
                    // upper values.
                    if (result.HasValue && result.Value)
                    {
                        //调整过测试参数
                        double temptValue = vm.SwitchIntervalLower;
                        scpInfo.SwitchIntervalLower = temptValue;
                        intervalLower = temptValue;

                        temptValue = vm.SwitchIntervalUpper;
                        scpInfo.SwitchIntervalUpper = temptValue;
                        intervalUpper = temptValue;

                        temptValue = vm.Resolution;
                        scpInfo.Resolution = temptValue;
                        resolution = temptValue;

                        temptValue = vm.IntervalTime;
                        scpInfo.IntervalTime = temptValue;
                        switchintervaltime = temptValue;
                    }
                    else
                    {
                        // On cancel the shared PointIndex is advanced. AutoCalibration sees
                        // PointIndex differ from its own counter and skips the rest of this switch
                        // point.
                        PointIndex++;//检定下一个点
                        break;
                    }
                }
            }

            // Nothing is recorded when the operator gave up on the point, because IsSwitchOccurred
            // is false then.
            if (IsSwitchOccurred)
            {
                //改写检定数据
                if (PROTestProgramViewModel.WorkingCheckSource != null && !PROTestProgramViewModel.WorkingCheckSource.CommInstance.IsVirtualed)
                {
                    if (isAsc)
                    {
                        // With a real source, the stroke's UUT value is the program's
                        // RealOutputSource value at the moment the switch change was confirmed.
                        currentSpd.AscUUTValue = PROTestProgramViewModel.RealOutputSource.Value;
                    }
                    else
                    {
                        currentSpd.DescUUTValue = PROTestProgramViewModel.RealOutputSource.Value;
                    }
                }
                else
                {
                    // With a virtual or missing source, the value has to be entered by hand
                    // instead.
                    WaitForManualDataCollection();
                }
            }

            // Clears the switch mode. AutoCalibration raises it again before the next stroke.
            PROTestProgramViewModel.IsSwitchCalibration = false; //关闭开关检定状态
            RaisePropertyChanged("UUTTestData");
            currentSpd.IsAscCollecting = currentSpd.IsDescCollecting = false;//=>这里不能用 IsAscCollected
            IsOnceCollectionFinished = false;
        }

        /// <summary>
        /// 反行程检定
        /// </summary>
        public void ConverselyCalibrationAutoCollectData()
        {
            // Sets the source to the current set point and waits for the operator to enter the
            // reading. It then copies the program's RealOutputSource value into the stroke's UUT
            // value. Any exception is logged and the method returns.
            try
            {
                if (!PROTestProgramViewModel.SetMultimeterGear(UUTInfo))
                {
                    return;
                }

                Pro_Analogue_IndicatorCalibrationProfile profile = PROTestProgramViewModel.CalibrationProfile as Pro_Analogue_IndicatorCalibrationProfile;
                Pro_AnalogueIndicator_SingleCyclePointData spdata =
                    (UUTTestData as Pro_JJG951_2000_TestData).SourceProcessData[PointIndex].GetSetPointData(CycleIndex - 1) as
                    Pro_AnalogueIndicator_SingleCyclePointData;
                Pro_AnalogIndicatorGaugeInfo uutInfo = UUTInfo as Pro_AnalogIndicatorGaugeInfo;

                double uutDisplayValue = PROTestProgramViewModel.CurrentSetPoint.SetPoint;

                //数据点压力设置
                PROTestProgramViewModel.AutoControlSourceOutput(UUTInfo,
                                                                PROTestProgramViewModel.CurrentSetPoint);

                //显示被检值和弹出手动控制气源控件
                if (profile.IsConverselyCalibration)
                {
                    PROTestProgramViewModel.IsShowOpenDataInputPanelButton = true;
                    PROTestProgramViewModel.ManualControlProcessValue = uutDisplayValue;
                }
                else
                {
                    this.UUTDisplayValue = uutDisplayValue;
                }
                bool isAsc = CurrentTestStroke == TestStroke.Asc;
                //采集显示输出压力数据
                PROTestProgramViewModel.ProgramStatus = TestProgramStatus.CollectingData;
                spdata.IsAscCollecting = isAsc;
                // The descending marker is derived from the ascending one, so exactly one of the
                // two is set.
                spdata.IsDescCollecting = !spdata.IsAscCollecting;

                WaitForManualDataCollection();

                // Copying runs on the UI thread. A null or empty RealOutputSource leaves the
                // stroke's stored value unchanged.
                DispatcherInvoke(() =>
                {
                    if (PROTestProgramViewModel.RealOutputSource != null
                        && !PROTestProgramViewModel.RealOutputSource.IsEmpty())
                    {
                        if (CurrentTestStroke == TestStroke.Asc)
                        {
                            spdata.AscUUTValue = PROTestProgramViewModel.RealOutputSource.Value;
                        }
                        else
                        {
                            spdata.DescUUTValue = PROTestProgramViewModel.RealOutputSource.Value;
                        }
                    }
                });

                //更新界面
                RaisePropertyChanged("UUTTestData");
                spdata.IsAscCollecting = spdata.IsDescCollecting = false;
                IsOnceCollectionFinished = false;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 读取被检压力的电信号
        /// </summary>
        /// <returns></returns>
        public PhysicalQuantity ReadDutElectricy()
        {
            // Marks a read in progress, waits for the multimeter collection to fill, and returns
            // the average of the collected values.
            IsOnceCollectionFinished = false;
            IsCollecting = true;

            // The collection time comes from TestConfiguration.Profile, not from the program view
            // model's CalibrationProfile.
            Pro_Analogue_IndicatorCalibrationProfile profile = TestConfiguration.Profile as Pro_Analogue_IndicatorCalibrationProfile;
            // CollectionTimes is counted in half-second units. For example, 4 gives a 2000 ms
            // wait.
            Thread.Sleep(profile.CollectionTimes * 500);
            var collectionResult = PROTestProgramViewModel.MultimeterValueCollection;
            //设置pressureValue
            var value =
                PhysicalQuantity.CreateRightInstance(
                    collectionResult.Select(t => t.Value).Average(),
                    collectionResult.FirstOrDefault().Unit);
            IsCollecting = false;
            IsOnceCollectionFinished = true;
            return value;
        }

        /// <summary>
        /// 根据检定规程设置数据显示
        /// </summary>
        public void SetCycleDataVisibility()
        {
            // Turns profile.Cycles and profile.SwitchCycle into column visibility, and picks
            // either the full-range or the deviation columns from the gauge type.
            Pro_Analogue_IndicatorCalibrationProfile profile = this.PROTestProgramViewModel.CalibrationProfile as Pro_Analogue_IndicatorCalibrationProfile;
            Pro_AnalogIndicatorGaugeInfo uutInfo = this.UUTInfo as Pro_AnalogIndicatorGaugeInfo;

            if (profile == null || uutInfo == null)
            {
                return;
            }

            #region 设置一般检定数据可见性
            if (profile.Cycles == 3)
            {
                IsShowCycle3Data = IsShowCycle2Data = IsShowCycle1Data = true;
            }
            else if (profile.Cycles == 2)
            {
                IsShowCycle3Data = false;
                IsShowCycle2Data = IsShowCycle1Data = true;
            }
            else //default 1
            {
                IsShowCycle1Data = true;
                IsShowCycle2Data = IsShowCycle3Data = false;
            }
            #endregion

            #region 设置开关值检定数据可见性

            if (profile.SwitchCycle == 3)
            {
                IsShowSwitchCycle3Data = IsShowSwitchCycle2Data = IsShowSwitchCycle1Data = true;
            }
            else if (profile.SwitchCycle == 2)
            {
                IsShowSwitchCycle3Data = false;
                IsShowSwitchCycle2Data = IsShowSwitchCycle1Data = true;
            }
            else //default 1
            {
                IsShowSwitchCycle1Data = true;
                IsShowSwitchCycle2Data = IsShowSwitchCycle3Data = false;
            }

            #endregion

            #region 设置全量程误差和偏量程误差
            // Full-range columns are only set when the gauge is a full-range simulation gauge.
            // Otherwise they keep their current values until the clean-up below.
            if (profile.Cycles == 3 && uutInfo.IsFullRangeSimulationGauge)
            {
                IsFullRangeSimulationGauge3 = IsFullRangeSimulationGauge2 = IsFullRangeSimulationGauge1 = true;
            }
            else if (profile.Cycles == 2 && uutInfo.IsFullRangeSimulationGauge)
            {
                IsFullRangeSimulationGauge3 = false;
                IsFullRangeSimulationGauge2 = IsFullRangeSimulationGauge1 = true;
            }
            else if (uutInfo.IsFullRangeSimulationGauge)
            {
                IsFullRangeSimulationGauge1 = true;
                IsFullRangeSimulationGauge2 = IsFullRangeSimulationGauge3 = false;
            }

            // The deviation columns follow the same per-cycle pattern, but only for a deviation
            // simulation gauge.
            if (profile.Cycles == 3 && uutInfo.IsDeviationSimulationGauge)
            {
                IsDeviationSimulationGauge3 = IsDeviationSimulationGauge2 = IsDeviationSimulationGauge1 = true;
            }
            else if (profile.Cycles == 2 && uutInfo.IsDeviationSimulationGauge)
            {
                IsDeviationSimulationGauge3 = false;
                IsDeviationSimulationGauge2 = IsDeviationSimulationGauge1 = true;
            }
            else if (uutInfo.IsDeviationSimulationGauge)
            {
                IsDeviationSimulationGauge1 = true;
                IsDeviationSimulationGauge2 = IsDeviationSimulationGauge3 = false;
            }

            // Enforces that only one group is shown, with full range taking precedence. A gauge
            // flagged as both therefore shows only the full-range columns, and a gauge flagged as
            // neither has none changed.
            if (uutInfo.IsFullRangeSimulationGauge)
            {
                IsDeviationSimulationGauge3 = IsDeviationSimulationGauge2 = IsDeviationSimulationGauge1 = false;
            }
            else if (uutInfo.IsDeviationSimulationGauge)
            {
                IsFullRangeSimulationGauge3 = IsFullRangeSimulationGauge2 = IsFullRangeSimulationGauge1 = false;
            }
            #endregion
        }

        #endregion
    }
}
