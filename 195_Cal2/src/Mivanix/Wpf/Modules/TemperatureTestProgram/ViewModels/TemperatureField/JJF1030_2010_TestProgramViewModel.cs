/*
 * Runs the thermostatic bath stage of a temperature calibration as a WPF view model: at each set
 * point it first samples one reference sensor at fixed intervals to find the bath's fluctuation,
 * then visits every uniformity position in turn, reading a fixed and a moving reference sensor in
 * alternating order. ThermostaticBathCollectDataProcess drives both stages on a worker thread,
 * polling task-continue, switch-point, timer and dialog flags, and marshals UI-bound changes
 * through DispatcherInvoke. InitCollectData must run first, since it builds the collections that
 * InitTestData refills from saved test data and that the stages write into.
 * WriteCurrentSetPointDataToTestData copies results back only while the matching stage's enable
 * and running flags are both set.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls.TemperatureFieldTest.Tank;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Selbera.Domain;
using System.Text;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.TemperatureField
{
    /// <summary>
    /// NonShared is the MEF creation policy that gives each import its own instance, so
    /// per-set-point state such as the fluctuation and uniformity collections is never shared
    /// between consumers.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Temperature_ThermostaticBath_JJF1030_2010TestProgramVM")]
    public class JJF1030_2010_TestProgramViewModel : TemperatureFieldTestProgramViewModelBase
    {
        /// <summary>
        /// Bound to a button that flips IsShowFluctuationCollectionData; it is created in
        /// InitializeCommand.
        /// </summary>
        public IDelegateCommand ShowFluctuationCollectionDataCommand { get; private set; }
        /// <summary>
        /// Holds the name of ThermostaticBathCollectDataProcess, and
        /// SinglePointCollectProcessMethodOfIndicator returns it, so this text has to stay equal to
        /// that method's name.
        /// </summary>
        public const string THERMOSTATIC_BATH_COLLECT_DATA_PROCESS = "ThermostaticBathCollectDataProcess";

        public override string View
        {
            get { return "Cal2UI_TemperatureTestProgram_ThermostaticBath_TestProgramUserControl"; }
        }

        public override string ListView
        {
            get { return "Cal2UI_TemperatureTestProgram_ThermostaticBath_TestProgramUserControl_ListView"; }
        }

        public override Type TestDataReflectionType
        {
            get { return typeof(Cal2.DomainModel.Calibration.TestData.Temperatures.JJF1030_2010_TestData); }
        }

        public override string SinglePointCollectProcessMethodOfIndicator
        {
            get { return THERMOSTATIC_BATH_COLLECT_DATA_PROCESS; }
        }

        private Cal2.Wpf.Modules.TemperatureCalBase.Controls.TemperatureFieldTest.Tank.ThermostaticBathTestPointList _ThermostaticBathTestPointList;
        public Cal2.Wpf.Modules.TemperatureCalBase.Controls.TemperatureFieldTest.Tank.ThermostaticBathTestPointList ThermostaticBathTestPointList
        {
            get { return _ThermostaticBathTestPointList; }
            set { SetPropertyValue(ref _ThermostaticBathTestPointList, value, () => ThermostaticBathTestPointList); }
        }

        /// <summary>
        /// Set to 1 when the fluctuation stage starts and to 0 when the uniformity stage starts, so
        /// the view can follow the running stage.
        /// </summary>
        private int _SelectedTestIndex;
        public int SelectedTestIndex
        {
            get { return _SelectedTestIndex; }
            set { SetPropertyValue(ref _SelectedTestIndex, value, () => SelectedTestIndex); }
        }

        /// <summary>
        /// Filled from FluctuationCollectionData.MaxTValueIndex by
        /// GetFluctuationCollectionDataIndex after each stored fluctuation reading; MinIndex is
        /// filled the same way.
        /// </summary>
        private int _MaxIndex;
        public int MaxIndex
        {
            get { return _MaxIndex; }
            set { SetPropertyValue(ref _MaxIndex, value, () => MaxIndex); }
        }

        private int _MinIndex;
        public int MinIndex
        {
            get { return _MinIndex; }
            set { SetPropertyValue(ref _MinIndex, value, () => MinIndex); }
        }

        private bool _IsShowFluctuationCollectionData;
        public bool IsShowFluctuationCollectionData
        {
            get { return _IsShowFluctuationCollectionData; }
            set { SetPropertyValue(ref _IsShowFluctuationCollectionData, value, () => IsShowFluctuationCollectionData); }
        }

        /// <summary>
        /// True only while CalibrateFluctuation is running; StopAddChartPoint, Skip and
        /// WriteCurrentSetPointDataToTestData branch on it.
        /// </summary>
        private bool _IsCalibratingFluctuation;
        /// <summary>
        /// 标记波动性测量状态。
        /// </summary>
        public bool IsCalibratingFluctuation
        {
            get { return _IsCalibratingFluctuation; }
            set { SetPropertyValue(ref _IsCalibratingFluctuation, value, () => IsCalibratingFluctuation); }
        }

        private CollectionDataBase _MinimumOfFluctuation;
        /// <summary>
        /// 波动性测量表中的最小值
        /// </summary>
        public CollectionDataBase MinimumOfFluctuation
        {
            get { return _MinimumOfFluctuation; }
            set { SetPropertyValue(ref _MinimumOfFluctuation, value, () => MinimumOfFluctuation); }
        }


        private CollectionDataBase _MaximumOfFluctuation;

        /// <summary>
        /// 波动性测量表中的最大值
        /// </summary>
        public CollectionDataBase MaximumOfFluctuation
        {
            get { return _MaximumOfFluctuation; }
            set { SetPropertyValue(ref _MaximumOfFluctuation, value, () => MaximumOfFluctuation); }
        }

        /// <summary>
        /// Holds half of (maximum minus minimum) with a "±" prefix on its display string, e.g. max
        /// 50.12 and min 50.08 give ±0.02.
        /// </summary>
        private CollectionDataBase _DifferenceOfFluctuation;

        /// <summary>
        /// 波动性测量表中的最大值和最小值差的一半
        /// </summary>
        public CollectionDataBase DifferenceOfFluctuation
        {
            get { return _DifferenceOfFluctuation; }
            set { SetPropertyValue(ref _DifferenceOfFluctuation, value, () => DifferenceOfFluctuation); }
        }

        /// <summary>
        /// Row width of the fluctuation grid; the number of slots is rounded up to a multiple of
        /// this value.
        /// </summary>
        private int SingleRowOfFluctuationCount = 20;

        /// <summary>
        /// Number of samples the fluctuation stage actually takes, derived from the parameter's
        /// duration and interval in InitFluctuationCollectionData.
        /// </summary>
        private int FluctuationCollectionDataCount = 0;

        /// <summary>
        /// Total slots in FluctuationCollectionData; this is FluctuationCollectionDataCount rounded
        /// up to whole rows of SingleRowOfFluctuationCount.
        /// </summary>
        private int FullFluctuationCount = 0;

        /// <summary>
        /// Starts one day in the past so the first check against the 30-second limit always
        /// triggers an external CJC reading.
        /// </summary>
        private DateTime lastReadingCJCDateTime = DateTime.Now.AddDays(-1);

        private bool _IsEnableFluctuationTest;
        public bool IsEnableFluctuationTest
        {
            get { return _IsEnableFluctuationTest; }
            set { SetPropertyValue(ref _IsEnableFluctuationTest, value, () => IsEnableFluctuationTest); }
        }

        /// <summary>
        /// One slot per planned fluctuation sample, looked up by CollectionIndex; slots past the
        /// planned count carry IsExistException and are not written to test data.
        /// </summary>
        private Cal2.Wpf.Modules.TemperatureCalBase.CollectionDataMuster _FluctuationCollectionData;
        /// <summary>
        /// 波动性数据采集
        /// </summary>
        public Cal2.Wpf.Modules.TemperatureCalBase.CollectionDataMuster FluctuationCollectionData
        {
            get
            {
                return _FluctuationCollectionData;
            }
            set
            {
                SetPropertyValue(ref _FluctuationCollectionData, value, () => FluctuationCollectionData);
            }
        }

        private bool _IsCalibratingUniformity;

        /// <summary>
        /// 标记温场均匀性的测量状态。
        /// </summary>
        public bool IsCalibratingUniformity
        {
            get { return _IsCalibratingUniformity; }
            set { SetPropertyValue(ref _IsCalibratingUniformity, value, () => IsCalibratingUniformity); }
        }

        private bool _IsEnableUniformityTest;
        public bool IsEnableUniformityTest
        {
            get
            {
                return _IsEnableUniformityTest;
            }
            set
            {
                SetPropertyValue(ref _IsEnableUniformityTest, value, () => IsEnableUniformityTest);
            }
        }

        private ObservableCollection<ThermostaticBathUniformityTestPointData> _UniformityTestData;
        /// <summary>
        /// 温场均匀性测量数据
        /// </summary>
        public ObservableCollection<ThermostaticBathUniformityTestPointData> UniformityTestData
        {
            get { return _UniformityTestData; }
            set { SetPropertyValue(ref _UniformityTestData, value, () => UniformityTestData); }
        }

        /// <summary>
        /// The position being sampled in CalibrateUniformity; WriteCurrentSetPointDataToTestData
        /// returns early while it is null.
        /// </summary>
        private ThermostaticBathUniformityTestPointData _CurrentUniformityTestPoint;
        // 当前温场均匀性的测量点。
        public ThermostaticBathUniformityTestPointData CurrentUniformityTestPoint
        {
            get { return _CurrentUniformityTestPoint; }
            set { SetPropertyValue(ref _CurrentUniformityTestPoint, value, () => CurrentUniformityTestPoint); }
        }

        /// <summary>
        /// Chosen as the lowest incomplete position by GetNextUniformityTestPoint, and
        /// ManualSetTestPointCommand can replace it while the position dialog is open; it becomes
        /// CurrentUniformityTestPoint once the dialog closes.
        /// </summary>
        private ThermostaticBathUniformityTestPointData _NextUniformityTestPoint;
        /// <summary>
        /// 下一个温场均匀性的测量点
        /// </summary>
        public ThermostaticBathUniformityTestPointData NextUniformityTestPoint
        {
            get { return _NextUniformityTestPoint; }
            set { SetPropertyValue(ref _NextUniformityTestPoint, value, () => NextUniformityTestPoint); }
        }

        public DelegateCommand<ThermostaticBathUniformityTestPointData> ManualSetTestPointCommand { get; private set; }

        /// <summary>
        /// Last reading from standard sensor 1; fluctuation samples come from it, and it also fills
        /// the fixed-point column during uniformity.
        /// </summary>
        private CollectionDataBase _FixedReferenceData;
        /// <summary>
        /// 固定基准数据
        /// </summary>
        public CollectionDataBase FixedReferenceData
        {
            get { return _FixedReferenceData; }
            set { SetPropertyValue(ref _FixedReferenceData, value, () => FixedReferenceData); }
        }

        /// <summary>
        /// Last reading from standard sensor 2, the moving sensor used only in the uniformity
        /// stage.
        /// </summary>
        private CollectionDataBase _MoveReferenceData;
        /// <summary>
        /// 移动基准数据
        /// </summary>
        public CollectionDataBase MoveReferenceData
        {
            get { return _MoveReferenceData; }
            set { SetPropertyValue(ref _MoveReferenceData, value, () => MoveReferenceData); }
        }

        /// <summary>
        /// Given in minutes: CalibrateUniformity overwrites it from the calibration parameter for
        /// each position and runs the settling timer for that long.
        /// </summary>
        private double _HoldingTimeAfterTheDisplacement = 2;
        public  double HoldingTimeAfterTheDisplacement
        {
            get { return _HoldingTimeAfterTheDisplacement; }
            set { SetPropertyValue(ref _HoldingTimeAfterTheDisplacement, value, () => HoldingTimeAfterTheDisplacement); }
        }

        /// <summary>
        /// Clears both stage flags before a new set point, so leftover values cannot make
        /// WriteCurrentSetPointDataToTestData copy stage data or make StopAddChartPoint suppress
        /// chart points.
        /// </summary>
        public override bool BeforeCalibratingSetPoint()
        {
            if (!base.BeforeCalibratingSetPoint()) return false;
            IsCalibratingFluctuation = false;
            IsCalibratingUniformity = false;
            return true;
        }

        /// <summary>
        /// ManualSetTestPointCommand is created here, after the base setup, rather than in
        /// InitializeCommand.
        /// </summary>
        public override void InitializeTestProgram()
        {
            base.InitializeTestProgram();

            ManualSetTestPointCommand = new DelegateCommand<ThermostaticBathUniformityTestPointData>(ManualSetTestPoint);
        }

        protected override void InitializeCommand()
        {
            base.InitializeCommand();
            ShowFluctuationCollectionDataCommand = new DelegateCommand(ShowFluctuationCollectionData);
        }

        /// <summary>
        /// Flips the fluctuation grid on or off; the stage methods also set the flag directly.
        /// </summary>
        void ShowFluctuationCollectionData()
        {
            IsShowFluctuationCollectionData = !IsShowFluctuationCollectionData;
        }

        /// <summary>
        /// Resets every per-set-point structure before collection starts: the calibration parameter
        /// for the point's temperature, the fluctuation slots, the min, max and difference holders,
        /// one uniformity entry per position value, and the test-point graphic. InitTestData then
        /// refills them from data already saved for this set point.
        /// </summary>
        public override void InitCollectData(GeneralTemperatureTaskCalPointInfo point)
        {
            // The whole reset runs on the UI dispatcher because it replaces collections and
            // properties that the view binds to.
            DispatcherInvoke(
                () =>
                {
                    CurrentCalibrationParameter = CalibrationTask.CalSetting.GetParameter(point.BindingCalPointTemperature);
                    // This runs before the min, max and difference holders are recreated below, so
                    // the reset of their values inside it only affects the previous instances.
                    InitFluctuationCollectionData();
                    TemperatureFieldTestStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_WAIT_FOR_TEMP_CONTROL");
                    TemperatureFieldTestTimeSpan = TimeSpan.Zero;
                    TemperatureFieldTestDuration = TimeSpan.Zero;
                    // The holders use the largest electrical and temperature decimal digits across
                    // the standard panels, so no panel's precision is lost in the display.
                    int decimalDigits = StdTestPanelList.Max(t => t.DecimalDigits);
                    int decimalDigits_T = StdTestPanelList.Max(t => t.DecimalDigits_T);
                    MinimumOfFluctuation = new CollectionDataBase(decimalDigits, decimalDigits_T, 1);
                    MaximumOfFluctuation = new CollectionDataBase(decimalDigits, decimalDigits_T, 1);
                    DifferenceOfFluctuation = new CollectionDataBase(decimalDigits, decimalDigits_T, 1);
                    IsEnableFluctuationTest = false;
                    UniformityTestData = new ObservableCollection<ThermostaticBathUniformityTestPointData>();
                    // One uniformity entry is created for each value of the
                    // ThermostaticBathUniformityTestPoint enum, in declaration order.
                    Array uniformityTestPoints = Enum.GetValues(typeof(ThermostaticBathUniformityTestPoint));
                    foreach (ThermostaticBathUniformityTestPoint item in uniformityTestPoints)
                    {
                        UniformityTestData.Add(new ThermostaticBathUniformityTestPointData(item, this));
                    }
                    CurrentUniformityTestPoint = null;
                    NextUniformityTestPoint = null;
                    IsEnableUniformityTest = false;
                    FixedReferenceData = null;
                    MoveReferenceData = null;
                    ThermostaticBathTestPointList = new ThermostaticBathTestPointList();
                    // InitTestData must come last because it writes into the holders and
                    // collections created above.
                    InitTestData();
                }
            );
        }

        /// <summary>
        /// Works out how many fluctuation samples to take, builds the slot collection sized to
        /// whole rows, flags the surplus slots, and clears any previous min, max and difference
        /// values.
        /// </summary>
        private void InitFluctuationCollectionData()
        {
            // Samples equal the duration in seconds divided by the interval, e.g. 15 minutes at 30
            // seconds gives 900 / 30 = 30 samples.
            FluctuationCollectionDataCount = (int)(CurrentCalibrationParameter.FluctuationTestDurationMinutes * 60 / CurrentCalibrationParameter.FluctuationTestIntervalSeconds);
            // Rounds up to whole rows: 30 samples with rows of 20 gives ceil(1.5) × 20 = 40 slots.
            FullFluctuationCount = (int)Math.Ceiling((double)FluctuationCollectionDataCount / SingleRowOfFluctuationCount) * SingleRowOfFluctuationCount;
            // When the parameters give zero or fewer samples, three rows (60 slots) are built
            // instead, so the grid is never empty.
            if (FullFluctuationCount <= 0)
                FullFluctuationCount = SingleRowOfFluctuationCount * 3;
            FluctuationCollectionData = new CollectionDataMuster(StandardTestDataPanel, FullFluctuationCount);
            // With 30 samples in 40 slots, the slots with CollectionIndex 31 to 40 are flagged
            // IsExistException; they stay visible but are skipped when data is written out.
            foreach (var item in FluctuationCollectionData)
            {
                if (item.CollectionIndex > FluctuationCollectionDataCount)
                {
                    item.IsExistException = true;
                }
            }
            // Emptying the values, rather than replacing the holders, keeps the view bindings; the
            // null checks cover calls made before the holders exist.
            if (MinimumOfFluctuation != null)
                MinimumOfFluctuation.TemperatureValue = PhysicalQuantity.Empty;
            if (MaximumOfFluctuation != null)
                MaximumOfFluctuation.TemperatureValue = PhysicalQuantity.Empty;
            if (DifferenceOfFluctuation != null)
                DifferenceOfFluctuation.TemperatureValue = PhysicalQuantity.Empty;
        }

        /// <summary>
        /// Runs the generic indicator set-point routine for this set point and passes back its
        /// result.
        /// </summary>
        public SetPointCalibrationReturnType ThermostaticBathCalibrationProcess(GeneralTemperatureTaskCalPointInfo point)
        {
            return IndicatorPointCalibrationProcess(point);
        }

        /// <summary>
        /// Drives the two collection stages for one set point in order: fluctuation first, then
        /// uniformity. Each stage runs only if the task is still running, and the user is asked
        /// before valid saved data for it is overwritten. Afterwards the test-point graphic and
        /// buttons are reset and the status shows completion.
        /// </summary>
        public void ThermostaticBathCollectDataProcess(GeneralTemperatureTaskCalPointInfo point)
        {
            // Pushing the last CJC time back a day forces a fresh cold-junction reading at the
            // first sample of this set point.
            lastReadingCJCDateTime = DateTime.Now.AddDays(-1);
            CollectDataButtonVisibility = Visibility.Collapsed;
            TemperatureFieldTestButtonVisibility = Visibility.Visible;
            // The finally block makes sure isAppliedChannelReadingDelay is cleared even when a
            // stage throws.
            try
            {
                // The stage is enabled only while the task is still running; a skip or stop before
                // this point disables it.
                IsEnableFluctuationTest = IsContinueRunningTask();
                if (IsEnableFluctuationTest && DUTTestPanelList != null && DUTTestPanelList.Count > 0)
                {
                    JJF1030_2010_TestData jjfTestData = DUTTestPanelList[0].TestData as JJF1030_2010_TestData;
                    if (jjfTestData != null)
                    {
                        // Looks up the saved set-point record by the calibration point's InnerID;
                        // if none exists, the question is not asked and the stage simply runs.
                        ThermostaicBathSetPointData setPointData = jjfTestData.TestItemOfThermostaticBath.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == point.InnerID);
                        if (setPointData != null && setPointData.ValidFluctuationData())
                        {
                            // OK is the default, so any answer other than No or Cancel counts as
                            // consent to redo the stage.
                            MessageBoxResult messageBoxResult = MessageBoxResult.OK;
                            DispatcherInvoke(
                            () =>
                            {
                                messageBoxResult = ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FLUCTUATION_TESTED"));
                            });
                            // Declining keeps the saved fluctuation data and skips the stage;
                            // accepting clears the slots and holders before re-measuring.
                            if (messageBoxResult == MessageBoxResult.No || messageBoxResult == MessageBoxResult.Cancel)
                            {
                                IsEnableFluctuationTest = false;
                            }
                            else
                            {
                                InitFluctuationCollectionData();
                            }
                        }
                    }
                }
                if (IsEnableFluctuationTest) CalibrateFluctuation();
                // Stays set for the uniformity stage and is cleared in the finally block.
                isAppliedChannelReadingDelay = true;
                IsEnableUniformityTest = IsContinueRunningTask();
                if (IsEnableUniformityTest && DUTTestPanelList != null && DUTTestPanelList.Count > 0)
                {
                    SwitchTetsPointVisibility = Visibility.Visible;
                    JJF1030_2010_TestData jjfTestData = DUTTestPanelList[0].TestData as JJF1030_2010_TestData;
                    if (jjfTestData != null)
                    {
                        ThermostaicBathSetPointData setPointData = jjfTestData.TestItemOfThermostaticBath.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == point.InnerID);
                        // When valid uniformity data is already saved, the user first confirms,
                        // then chooses positions in the redo dialog.
                        if (setPointData != null && setPointData.ValidUniformityData())
                        {
                            MessageBoxResult messageBoxResult = MessageBoxResult.OK;
                            DispatcherInvoke(
                            () =>
                            {
                                messageBoxResult = ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_UNIFORMITY_TESTED"));
                            });
                            // Declining leaves saved uniformity data untouched and moves the set
                            // point straight to CheckResult.
                            if (messageBoxResult == MessageBoxResult.No || messageBoxResult == MessageBoxResult.Cancel)
                            {
                                IsEnableUniformityTest = false;
                                CurrentPointCalibrateProcess = SetPointCalibrateProcess.CheckResult;
                            }
                            else
                            {
                                // Opens the redo dialog and polls every 200 ms until the view
                                // clears the flag; OnStoppingCalibration also clears it, and a
                                // stopped task ends the wait early.
                                IsOpenRedoUniformityTestModalDialog = true;
                                while (IsOpenRedoUniformityTestModalDialog)
                                {
                                    Thread.Sleep(200);
                                    if (!IsContinueRunningTask())
                                    {
                                        IsCalibratingUniformity = false;
                                        break;
                                    }
                                }
                                // If every position is still complete after the dialog, nothing is
                                // left to measure, so the stage is skipped and the set point goes
                                // to CheckResult.
                                if (UniformityTestData.All(t => t.IsCompleted))
                                {
                                    IsEnableUniformityTest = false;
                                    CurrentPointCalibrateProcess = SetPointCalibrateProcess.CheckResult;
                                }
                            }
                        }
                    }
                }
                if (IsEnableUniformityTest) CalibrateUniformity();
            }
            finally
            {
                // Cleared here whatever way the stages end.
                isAppliedChannelReadingDelay = false;
            }
            // These closing steps run only when no exception escaped the stages above.
            ThermostaticBathTestPointList.Reset();
            TemperatureFieldTestButtonVisibility = Visibility.Collapsed;
            TemperatureFieldTestStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEST_COMPLETION");
        }

        /// <summary>
        /// Samples standard sensor 1 once per interval until the planned count is reached, tracks
        /// the running min and max, then asks the user to save or retest. It returns false when the
        /// task stops, and true after saving.
        /// </summary>
        bool CalibrateFluctuation()
        {
            SelectedTestIndex = 1;
            IsCalibratingFluctuation = true;
            IsShowFluctuationCollectionData = true;
            SwitchTetsPointVisibility = Visibility.Collapsed;
            SetCurrentCalibrationItemText(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FLUCTUATION_TEST"));
            // Puts the test-point graphic on its fluctuation position.
            ThermostaticBathTestPointList.SetOTestPoint();
            MessageBoxResult messageResult = MessageBoxResult.OK;
            // Waits until no standard-temperature reading is in progress, so the first sample does
            // not overlap one.
            do
            {
                Thread.Sleep(10);
            } while (isReadingStandardTemperature);
            // Each pass is one full measurement; a Retest answer (No) or Cancel repeats it after
            // clearing the slots and holders.
            do
            {
                // On the first pass messageResult is still OK, so the slots built earlier are
                // kept.
                if (messageResult == MessageBoxResult.No || messageResult == MessageBoxResult.Cancel)
                    InitFluctuationCollectionData();
                IsSwitchTetsPoint = false;
                TemperatureFieldTestStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FLUCTUATION_COLLECT_DATA");
                // 采集温场波动性数据
                int index = 0;
                // A do-while, so at least one sample is taken even when the planned count is zero
                // or less.
                do
                {
                    if (!IsContinueRunningTask())
                    {
                        IsCalibratingFluctuation = false;
                        return false;
                    }
                    // A point switch ends sampling early and goes straight to the summary question
                    // with the samples taken so far.
                    if (IsSwitchTetsPoint)
                    {
                        break;
                    }
                    // Each sample waits one full interval on the field-test timer; Skip can mark
                    // the timer full to cut the wait short.
                    TemperatureFieldTestDuration = TimeSpan.FromSeconds(CurrentCalibrationParameter.FluctuationTestIntervalSeconds);
                    StartTemperatureFieldTestTimer();
                    do
                    {
                        Thread.Sleep(10);
                    } while (!IsTemperatureFieldTestTimerFull);
                    // The index is advanced before the lookup, so samples fill slots with
                    // CollectionIndex 1, 2, 3 and so on.
                    index++;
                    CollectionDataBase item = FluctuationCollectionData.FirstOrDefault(t => t.CollectionIndex == index);
                    item.IsCollecting = true;
                    // The external cold-junction temperature is re-read at most once every 30
                    // seconds, and only when the cool panel needs channel setup.
                    if (CoolTestDataPanel.IsNeedConfigChannel)
                    {
                        if ((DateTime.Now - lastReadingCJCDateTime).TotalSeconds > 30)
                        {
                            ReadExternalCJCTemperature();
                            lastReadingCJCDateTime = DateTime.Now;
                        }
                    }
                    // Up to three attempts are made for a non-null reading; if all fail, this slot
                    // stays empty but the index still advances.
                    int refCount = 0;
                    do
                    {
                        FixedReferenceData = ReadStandardTemperatureSensor(1);
                        refCount++;
                    } while (FixedReferenceData == null && refCount < 3);
                    if (FixedReferenceData != null && FixedReferenceData.TemperatureValue != null && !FixedReferenceData.TemperatureValue.IsEmpty())
                    {
                        // The first valid reading seeds both min and max, so no difference is
                        // calculated until a reading differs from it.
                        if (MinimumOfFluctuation.TemperatureValue == null || MinimumOfFluctuation.TemperatureValue.IsEmpty())
                        {
                            MinimumOfFluctuation.TemperatureValue = FixedReferenceData.TemperatureValue;
                        }
                        if (MaximumOfFluctuation.TemperatureValue == null || MaximumOfFluctuation.TemperatureValue.IsEmpty())
                        {
                            MaximumOfFluctuation.TemperatureValue = FixedReferenceData.TemperatureValue;
                        }
                        // The difference is recalculated only when a new extreme appears, e.g. max
                        // 50.12 and new min 50.06 give (0.06) / 2 = ±0.03 in the set point's unit.
                        if (FixedReferenceData.TemperatureValue < MinimumOfFluctuation.TemperatureValue)
                        {
                            MinimumOfFluctuation.TemperatureValue = FixedReferenceData.TemperatureValue;
                            DifferenceOfFluctuation.TemperatureValue = new PhysicalQuantity(((MaximumOfFluctuation.TemperatureValue - MinimumOfFluctuation.TemperatureValue).Value) / 2, CurrentSetPoint.Unit);
                            DifferenceOfFluctuation.TemperatureValueString = AddSymbolsToString(DifferenceOfFluctuation.TemperatureValueString, "±");
                        }
                        if (FixedReferenceData.TemperatureValue > MaximumOfFluctuation.TemperatureValue)
                        {
                            MaximumOfFluctuation.TemperatureValue = FixedReferenceData.TemperatureValue;
                            DifferenceOfFluctuation.TemperatureValue = new PhysicalQuantity(((MaximumOfFluctuation.TemperatureValue - MinimumOfFluctuation.TemperatureValue).Value) / 2, CurrentSetPoint.Unit);
                            DifferenceOfFluctuation.TemperatureValueString = AddSymbolsToString(DifferenceOfFluctuation.TemperatureValueString, "±");
                        }
                        // Stores the reading in its slot, and the grid's max and min positions are
                        // then refreshed for highlighting.
                        item.TemperatureValue = FixedReferenceData.TemperatureValue;

                        GetFluctuationCollectionDataIndex();
                    }
                    item.IsCollecting = false;
                } while (index < FluctuationCollectionDataCount);

                // The summary uses the max value's unit and lists max, min and fluctuation before
                // asking whether to save.
                string unit = MaximumOfFluctuation.TemperatureValue.Unit.Display;
                StringBuilder message = new StringBuilder();
                message.AppendLine($"{LanguageHelper.Instance.GetString("LANG_COMMON_MAX")}: {MaximumOfFluctuation.TemperatureValueString}{unit}");
                message.AppendLine($"{LanguageHelper.Instance.GetString("LANG_COMMON_MIN")}: {MinimumOfFluctuation.TemperatureValueString}{unit}");
                message.AppendLine($"{LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FLUCTUATION")}: {DifferenceOfFluctuation.TemperatureValueString}{unit}");
                message.Append(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEST_SAVEFLUCTUATIONDATA"));

                // The first button is hidden; Save returns Yes and Retest returns No, with Yes as
                // the default answer.
                messageResult = ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), message.ToString(),
                   new ACalMessageBoxButton { Visibility = Visibility.Collapsed },
                   new ACalMessageBoxButton { Content = LanguageHelper.Instance.GetString("LANG_BUTTON_SAVE"), ClickResult = MessageBoxResult.Yes, Visibility = Visibility.Visible },
                   new ACalMessageBoxButton { Content = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEST_RETEST"), ClickResult = MessageBoxResult.No, Visibility = Visibility.Visible },
                   MessageBoxResult.Yes,
                   60
                   );
            } while (messageResult == MessageBoxResult.No || messageResult == MessageBoxResult.Cancel);
            // IsCalibratingFluctuation is still true at this point, which is the condition
            // WriteCurrentSetPointDataToTestData checks before copying fluctuation values.
            SaveCurrentPointData();
            RefreshCalTaskStatus();
            IsCalibratingFluctuation = false;
            return true;
        }

        /// <summary>
        /// Copies the slot positions of the highest and lowest stored temperatures into MaxIndex
        /// and MinIndex.
        /// </summary>
        private void GetFluctuationCollectionDataIndex()
        {
            MaxIndex = FluctuationCollectionData.MaxTValueIndex;
            MinIndex = FluctuationCollectionData.MinTValueIndex;
        }

        /// <summary>
        /// Prefixes symbols unless the text already contains them, e.g. "0.02" becomes "±0.02"
        /// while "±0.02" is returned unchanged; str must not be null.
        /// </summary>
        private string AddSymbolsToString(string str, string symbols)
        {
            if (!str.Contains(symbols))
                return symbols + str;
            return str;
        }

        /// <summary>
        /// 温场均匀性采集
        /// </summary>
        bool CalibrateUniformity()
        {
            // Walks the positions one at a time until none is incomplete. For each position it
            // waits for the user to confirm it, lets the bath settle for the holding time, then
            // takes Cycles readings that alternate the order of the fixed and moving sensors. It
            // returns false as soon as the task stops, and true when every position is done.
            SelectedTestIndex = 0;
            IsCalibratingUniformity = true;
            IsShowFluctuationCollectionData = false;
            SetCurrentCalibrationItemText(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_UNIFORMITY_TEST"));

            // Each pass handles one position; a point switch jumps back here without completing
            // the current one, so it can be picked again.
            while (true)
            {
                ThermostaticBathTestPointList.Reset();
                // 当”跳过”按钮按下后，需要停止wait函数
                if (!IsContinueRunningTask())
                {
                    IsCalibratingUniformity = false;
                    return false;
                }
                // Proposes the lowest-ordered incomplete position; null means all positions are
                // done, and the set point moves to CheckResult.
                NextUniformityTestPoint = GetNextUniformityTestPoint();
                if (NextUniformityTestPoint == null)
                {
                    CurrentPointCalibrateProcess = SetPointCalibrateProcess.CheckResult;
                    break;
                }
                // The holding time is refreshed from the parameter for each position before the
                // dialog shows it.
                HoldingTimeAfterTheDisplacement = CurrentCalibrationParameter.HoldingTimeAfterTheDisplacement;
                // The dialog stays open until the view clears the flag, and the user may pick
                // another position through ManualSetTestPointCommand meanwhile; polling every 200
                // ms also stops the stage if the task ends.
                IsOpenUniformityTestModalDialog = true;
                while (IsOpenUniformityTestModalDialog)
                {
                    Thread.Sleep(200);
                    if (!IsContinueRunningTask())
                    {
                        IsCalibratingUniformity = false;
                        return false;
                    }
                }
                // Copied after the dialog closes, so a position chosen by hand takes effect.
                CurrentUniformityTestPoint = NextUniformityTestPoint;
                // 转位到下一个测试点
                IsSwitchTetsPoint = false;
                ThermostaticBathTestPointList.SetTestPoint(CurrentUniformityTestPoint.Point);
                // Initializes the position's data before any readings are added to it.
                CurrentUniformityTestPoint.Initialize();

                TemperatureFieldTestStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_POST_MOVING_THERMOSTATIC_BATH_BALANCE");
                // The settling countdown starts right after the move, and readings begin only when
                // it is full.
                TemperatureFieldTestDuration = TimeSpan.FromMinutes(HoldingTimeAfterTheDisplacement);
                StartTemperatureFieldTestTimer();

                // Fixes which sensor is read first: true reads fixed then moving, and it flips
                // after every reading pair.
                bool isFixedData = true;
                // Starts at 1 and tags each reading pair, so that after the increment below it is
                // one past the number of pairs taken.
                int collectionIndex = 1;
                while (true)
                {
                    // 当”跳过”按钮按下后，需要停止wait函数
                    if (!IsContinueRunningTask())
                    {
                        IsCalibratingUniformity = false;
                        return false;
                    }
                    // A point switch abandons this position and returns to the outer loop to
                    // choose another.
                    if (IsSwitchTetsPoint)
                    {
                        break;
                    }
                    // 等待计时器的倒计时完成
                    if (IsTemperatureFieldTestTimerFull)
                    {
                        // Waits for any standard reading in progress to end; no new timer is
                        // started between reading pairs here.
                        do
                        {
                            Thread.Sleep(10);
                        } while (isReadingStandardTemperature);
                        TemperatureFieldTestStatus = CurrentUniformityTestPoint.DisplayName + LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_UNIFORMITY_COLLECT_DATA");
                        // 采集温场均匀性数据
                        if (CoolTestDataPanel.IsNeedConfigChannel)
                        {
                            // The external cold-junction reading is refreshed at most every 30
                            // seconds, as in the fluctuation stage.
                            if ((DateTime.Now - lastReadingCJCDateTime).TotalSeconds > 30)
                            {
                                ReadExternalCJCTemperature();
                                lastReadingCJCDateTime = DateTime.Now;
                            }
                        }
                        // Odd pairs read fixed then moving and even pairs read moving then fixed,
                        // e.g. with Cycles 4 the order is F-M, M-F, F-M, M-F.
                        if (isFixedData)
                        {
                            // Marks the existing entry with this index as being collected, if
                            // there is one, so the view can show it.
                            CollectionDataBase collectionDataBase = CurrentUniformityTestPoint.FixedPointData.FirstOrDefault(t => t.CollectionIndex == collectionIndex);
                            if (collectionDataBase != null)
                                collectionDataBase.IsCollecting = true;
                            FixedReferenceData = ReadStandardTemperatureSensor(1);
                            // A reading is added on the UI thread only when it has an electrical
                            // value, tagged with the current pair index; failed readings leave a
                            // gap for that index.
                            DispatcherInvoke(
                                ()=>
                                {
                                    if (FixedReferenceData != null && FixedReferenceData.ElectricalValue != null && !FixedReferenceData.ElectricalValue.IsEmpty())
                                    {
                                        FixedReferenceData.CollectionIndex = collectionIndex;
                                        CurrentUniformityTestPoint.FixedPointData.Add(FixedReferenceData);
                                    }
                                }
                            );
                            CollectionDataBase moveCollectionDataBase = CurrentUniformityTestPoint.MovePointData.FirstOrDefault(t => t.CollectionIndex == collectionIndex);
                            if (moveCollectionDataBase != null)
                                moveCollectionDataBase.IsCollecting = true;
                            MoveReferenceData = ReadStandardTemperatureSensor(2);
                            DispatcherInvoke(
                                ()=>
                                {
                                    if (MoveReferenceData != null && MoveReferenceData.ElectricalValue != null && !MoveReferenceData.ElectricalValue.IsEmpty())
                                    {
                                        MoveReferenceData.CollectionIndex = collectionIndex;
                                        CurrentUniformityTestPoint.MovePointData.Add(MoveReferenceData);
                                    }
                                }
                            );
                        }
                        else
                        {
                            // Same steps as the branch above, with the moving sensor read first.
                            CollectionDataBase moveCollectionDataBase = CurrentUniformityTestPoint.MovePointData.FirstOrDefault(t => t.CollectionIndex == collectionIndex);
                            if (moveCollectionDataBase != null)
                                moveCollectionDataBase.IsCollecting = true;
                            MoveReferenceData = ReadStandardTemperatureSensor(2);
                            DispatcherInvoke(
                                ()=>
                                {
                                    if (MoveReferenceData != null && MoveReferenceData.ElectricalValue != null && !MoveReferenceData.ElectricalValue.IsEmpty())
                                    {
                                        MoveReferenceData.CollectionIndex = collectionIndex;
                                        CurrentUniformityTestPoint.MovePointData.Add(MoveReferenceData);
                                    }
                                }
                            );

                            CollectionDataBase collectionDataBase = CurrentUniformityTestPoint.FixedPointData.FirstOrDefault(t => t.CollectionIndex == collectionIndex);
                            if (collectionDataBase != null)
                                collectionDataBase.IsCollecting = true;
                            FixedReferenceData = ReadStandardTemperatureSensor(1);
                            DispatcherInvoke(
                                ()=>
                                {
                                    if (FixedReferenceData != null && FixedReferenceData.ElectricalValue != null && !FixedReferenceData.ElectricalValue.IsEmpty())
                                    {
                                        FixedReferenceData.CollectionIndex = collectionIndex;
                                        CurrentUniformityTestPoint.FixedPointData.Add(FixedReferenceData);
                                    }
                                }
                            );
                        }

                        collectionIndex++;
                        isFixedData = !isFixedData;

                        // The position is complete once the pair count exceeds Cycles, e.g. Cycles
                        // 4 gives complete after the fourth pair, when collectionIndex becomes 5.
                        CurrentUniformityTestPoint.IsCompleted = collectionIndex > CurrentCalibrationItem.Cycles;
                        if (CurrentUniformityTestPoint.IsCompleted)
                        {
                            // Calculates the position's results and saves them while
                            // IsCalibratingUniformity and CurrentUniformityTestPoint are still
                            // set, which WriteCurrentSetPointDataToTestData needs in order to copy
                            // them.
                            CurrentUniformityTestPoint.Calculate();
                            SaveCurrentPointData();
                            RefreshCalTaskStatus();
                            break;
                        }
                    }
                    else
                    {
                        // While settling, this waits in 200 ms steps, up to 2 seconds per pass,
                        // checking for a stop or switch; breaking out of the for loop lets the
                        // outer loop handle the switch.
                        for (int i = 0; i < 10; i++)
                        {
                            Thread.Sleep(200);

                            if (!IsContinueRunningTask())
                            {
                                IsCalibratingUniformity = false;
                                return false;
                            }
                            if (IsSwitchTetsPoint)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            // Reached only when no incomplete position is left.
            IsCalibratingUniformity = false;
            return true;
        }

        /// <summary>
        /// Returns true (no chart point) during Initialize and CheckResult, once the field-test
        /// timer is full in TestPoint_Wait or UniformityTest, and throughout the fluctuation stage;
        /// otherwise false.
        /// </summary>
        public override bool StopAddChartPoint()
        {
            if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.Initialize ||
                CurrentPointCalibrateProcess == SetPointCalibrateProcess.CheckResult)
                return true;
            else if (IsTemperatureFieldTestTimerFull &&
                (CurrentPointCalibrateProcess == SetPointCalibrateProcess.TestPoint_Wait ||
                 CurrentPointCalibrateProcess == SetPointCalibrateProcess.UniformityTest))
                return true;
            else if (IsCalibratingFluctuation)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Reloads saved results for the current set point into the view: the fluctuation min, max
        /// and difference, each uniformity position's sensor readings, and the stored fluctuation
        /// samples. It returns early when there is no DUT panel or no saved record for this set
        /// point.
        /// </summary>
        public void InitTestData()
        {
            string unit = CurrentSetPoint.Unit;
            TemperatureDUTTestPanel dutTestPanel = DUTTestPanelList.FirstOrDefault();
            if (dutTestPanel == null)
                return;
            JJF1030_2010_TestData jjfTestData = dutTestPanel.TestData as JJF1030_2010_TestData;
            // Saved electrical readings are rebuilt in the task's output signal unit, and
            // temperatures in the set point's unit.
            Unit outputSingalUnit = CalibrationTask.OutputSingalUnit;
            // The saved record is found by the current set point's InnerID.
            ThermostaicBathSetPointData setPointData = jjfTestData.TestItemOfThermostaticBath.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            if (setPointData == null)
                return;
            // NaN marks a value that was never measured, so that holder keeps the empty value set
            // in InitFluctuationCollectionData.
            if (!double.IsNaN(setPointData.MaxRefData))
            {
                MaximumOfFluctuation.DecimalDigits_T = setPointData.StabilityDecimalDigits_T;
                MaximumOfFluctuation.TemperatureValue = PhysicalQuantity.CreateRightInstance(setPointData.MaxRefData, unit);
            }
            if (!double.IsNaN(setPointData.MinRefData))
            {
                MinimumOfFluctuation.DecimalDigits_T = setPointData.StabilityDecimalDigits_T;
                MinimumOfFluctuation.TemperatureValue = PhysicalQuantity.CreateRightInstance(setPointData.MinRefData, unit);
            }
            if (!double.IsNaN(setPointData.TemperatureFluctuation))
            {
                DifferenceOfFluctuation.DecimalDigits_T = setPointData.StabilityDecimalDigits_T;
                DifferenceOfFluctuation.TemperatureValue = PhysicalQuantity.CreateRightInstance(setPointData.TemperatureFluctuation, unit);
                DifferenceOfFluctuation.TemperatureValueString = AddSymbolsToString(DifferenceOfFluctuation.TemperatureValueString, "±");
            }
            if (setPointData.PositionSetPointDatas != null)
            {
                foreach (ThermostaicBathPositionSetPointData data in setPointData.PositionSetPointDatas)
                {
                    // Positions with invalid saved data are skipped, so they stay incomplete and
                    // will be measured.
                    if (!data.ValidData())
                        continue;
                    // Saved positions are matched to the view's entries by position value.
                    ThermostaticBathUniformityTestPointData tempTpData = UniformityTestData.FirstOrDefault(t => t.Point == data.PositionPoint);
                    if (tempTpData == null)
                    {
                        continue;
                    }
                    // Loops over the view's fixed-point entries and reads the same index from both
                    // sensors' saved arrays, filling fixed and moving data in step.
                    for (int i = 0; i < tempTpData.FixedPointData.Count; i++)
                    {
                        PhysicalQuantity sValue = PhysicalQuantity.CreateRightInstance((double)data.Ref1.RefData[i].Value, outputSingalUnit.Discription);
                        PhysicalQuantity mValue = PhysicalQuantity.CreateRightInstance((double)data.Ref2.RefData[i].Value, outputSingalUnit.Discription);
                        tempTpData.FixedPointData[i].ElectricalValue = sValue;
                        tempTpData.MovePointData[i].ElectricalValue = mValue;

                        // Temperatures are restored only when both sensors saved them; otherwise
                        // only electrical values are set.
                        if (data.Ref1.RefData_T != null && data.Ref2.RefData_T != null)
                        {
                            sValue = PhysicalQuantity.CreateRightInstance((double)data.Ref1.RefData_T[i].Value, CurrentSetPoint.Unit);
                            mValue = PhysicalQuantity.CreateRightInstance((double)data.Ref2.RefData_T[i].Value, CurrentSetPoint.Unit);
                            tempTpData.FixedPointData[i].TemperatureValue = sValue;
                            tempTpData.MovePointData[i].TemperatureValue = mValue;
                        }
                    }
                    // A restored position counts as done only if its data is valid and
                    // recalculating it succeeds, and GetNextUniformityTestPoint skips done
                    // positions.
                    tempTpData.IsCompleted = tempTpData.IsValidData() && tempTpData.Calculate();
                }
            }
            // Stored fluctuation samples go back into the slots by position, and the max and min
            // highlights are then recomputed.
            if (setPointData.FluctuationDatas != null)
            {
                SetPointDataValue fluctuationDatas = null;
                for (int i = 0; i < setPointData.FluctuationDatas.Count; i++)
                {
                    fluctuationDatas = setPointData.FluctuationDatas[i];
                    if (fluctuationDatas == null)
                        continue;
                    CollectionDataBase collectionData = FluctuationCollectionData[i];
                    collectionData.DecimalDigits_T = fluctuationDatas.DecimalDigits;
                    collectionData.TemperatureValue = new PhysicalQuantity(fluctuationDatas.Value, unit);
                    FluctuationCollectionData.Add(collectionData);
                }
                GetFluctuationCollectionDataIndex();
            }
        }

        /// <summary>
        /// Clearing both dialog flags ends the polling waits in ThermostaticBathCollectDataProcess
        /// and CalibrateUniformity, and the test-point graphic is reset before the base stop logic
        /// runs.
        /// </summary>
        public override void OnStoppingCalibration()
        {
            IsOpenUniformityTestModalDialog = false;
            IsOpenRedoUniformityTestModalDialog = false;
            ThermostaticBathTestPointList.Reset();
            base.OnStoppingCalibration();
        }

        /// <summary>
        /// Copies the running stage's results for the current set point into the DUT panel's
        /// JJF1030_2010_TestData and records them. It does nothing in CheckResult, and it returns
        /// before SetCalRecordData when the record, its positions, the current uniformity point or
        /// its position data cannot be found.
        /// </summary>
        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.CheckResult)
                return;
            JJF1030_2010_TestData jjfTestData = dutPanel.TestData as JJF1030_2010_TestData;
            if (jjfTestData == null)
                return;
            // If the set point has no record yet, the item is synced with the calibration profile
            // and the lookup is tried once more.
            ThermostaicBathSetPointData setPointData = jjfTestData.TestItemOfThermostaticBath.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            if (setPointData == null)
            {
                jjfTestData.TestItemOfThermostaticBath.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                setPointData = jjfTestData.TestItemOfThermostaticBath.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            }
            if (setPointData == null || setPointData.PositionSetPointDatas == null)
                return;
            // The first standard panel's reference goes to Reference and the second, if present,
            // to Reference2.
            if (StdTestPanelList != null)
            {
                if (StdTestPanelList.Count > 0)
                    setPointData.Reference = StdTestPanelList[0].Reference;

                if (StdTestPanelList.Count > 1)
                    setPointData.Reference2 = StdTestPanelList[1].Reference;
            }

            setPointData.EReference = ElectricalReference;
            setPointData.TemperatureController = WorkingTemperatureController.LabDeviceInfo;
            setPointData.TemperatureField = WorkingThermostat.LabDeviceInfo;

            // Fluctuation data is written only during the fluctuation stage; the stored samples
            // are rebuilt from scratch each time.
            if (IsEnableFluctuationTest && IsCalibratingFluctuation)
            {
                setPointData.StabilityDecimalDigits_T = MaximumOfFluctuation.DecimalDigits_T;
                setPointData.MaxRefData = MaximumOfFluctuation.TemperatureValue.Value;
                setPointData.MinRefData = MinimumOfFluctuation.TemperatureValue.Value;

                if (FluctuationCollectionData != null)
                {
                    // Only the first DataCount slots are copied, and slots flagged
                    // IsExistException are skipped, so surplus row slots never reach the test
                    // data.
                    setPointData.FluctuationDatas.Clear();
                    for (int i = 0; i < FluctuationCollectionData.DataCount; i++)
                    {
                        CollectionDataBase collectionData = FluctuationCollectionData[i];
                        if (collectionData == null || collectionData.IsExistException)
                            continue;
                        setPointData.FluctuationDatas.Add(new SetPointDataValue()
                        {
                            Value = collectionData.TemperatureValue.Value,
                            DecimalDigits = collectionData.DecimalDigits_T
                        });
                    }
                }
            }
            // Uniformity data is written only during that stage, and only for the current
            // position.
            if (IsEnableUniformityTest && IsCalibratingUniformity)
            {
                if (CurrentUniformityTestPoint == null)
                    return;

                // The saved position record is matched by position value; each reading is copied
                // by index into Ref1 (fixed) and Ref2 (moving).
                ThermostaicBathPositionSetPointData tempPositionData = setPointData.PositionSetPointDatas.FirstOrDefault(t => t.PositionPoint == CurrentUniformityTestPoint.Point);
                if (tempPositionData == null)
                    return;

                // Temperatures are copied only where the saved record has a temperature array.
                if (CurrentUniformityTestPoint.FixedPointData != null && tempPositionData.Ref1 != null)
                {
                    for (int i = 0; i < CurrentUniformityTestPoint.FixedPointData.DataCount; i++)
                    {
                        tempPositionData.Ref1.RefData[i].Value = CurrentUniformityTestPoint.FixedPointData[i].ElectricalValue.Value;
                        if (tempPositionData.Ref1.RefData_T != null)
                            tempPositionData.Ref1.RefData_T[i].Value = CurrentUniformityTestPoint.FixedPointData[i].TemperatureValue.Value;
                    }
                }
                if (CurrentUniformityTestPoint.MovePointData != null && tempPositionData.Ref2 != null)
                {
                    for (int i = 0; i < CurrentUniformityTestPoint.MovePointData.DataCount; i++)
                    {
                        tempPositionData.Ref2.RefData[i].Value = CurrentUniformityTestPoint.MovePointData[i].ElectricalValue.Value;
                        if (tempPositionData.Ref2.RefData_T != null)
                            tempPositionData.Ref2.RefData_T[i].Value = CurrentUniformityTestPoint.MovePointData[i].TemperatureValue.Value;
                    }
                }
            }
            // Reached only when none of the early returns applied.
            dutPanel.SetCalRecordData(dataType);
        }

        /// <summary>
        /// Returns the incomplete position with the lowest Point value, or null when all are
        /// complete.
        /// </summary>
        ThermostaticBathUniformityTestPointData GetNextUniformityTestPoint()
        {
            IEnumerable<ThermostaticBathUniformityTestPointData> uniformityPoints = UniformityTestData.Where(t => t.IsCompleted == false);
            if (uniformityPoints != null)
            {
                return uniformityPoints.OrderBy(t => t.Point).FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Target of ManualSetTestPointCommand; CalibrateUniformity uses the chosen position once
        /// its dialog closes.
        /// </summary>
        void ManualSetTestPoint(ThermostaticBathUniformityTestPointData tpData)
        {
            NextUniformityTestPoint = tpData;
        }

        /// <summary>
        /// Cuts the current wait short by marking the field-test timer full, and has no effect once
        /// the timer is already full.
        /// </summary>
        protected override void Skip()
        {
            if (!IsTemperatureFieldTestTimerFull)
            {
                string str = $"{LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEST_SKIPTIP")} \"{TemperatureFieldTestStatus}\"";
                // During fluctuation the skip happens at once, without asking, so the next sample
                // is taken right away.
                if (IsCalibratingFluctuation)
                {
                    IsTemperatureFieldTestTimerFull = true;
                    return;
                }
                // Elsewhere the user confirms first, through a question that includes the current
                // status text.
                MessageBoxResult messageResult = ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), str, MessageBoxResult.Yes, vitalTipCountDownSecond);
                if (messageResult == MessageBoxResult.Yes || messageResult == MessageBoxResult.OK)
                {
                    // Checked again because the timer may have filled while the question was open.
                    if (!IsTemperatureFieldTestTimerFull)
                    {
                        IsTemperatureFieldTestTimerFull = true;
                    }
                }
            }
        }
    }
}
