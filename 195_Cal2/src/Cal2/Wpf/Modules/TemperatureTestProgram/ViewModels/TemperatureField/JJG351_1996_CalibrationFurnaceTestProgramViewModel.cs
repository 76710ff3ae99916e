/*
 * Runs a calibration-furnace temperature-field uniformity test over axial positions and radial
 * sections, using the enabled positions in the task settings. InitCollectData builds the position
 * collections, picks a starting mode and restores saved readings through InitTestData.
 * CalibrationFurnaceCollectDataProcess then loops. InquireNextTestPoint picks the next unfinished
 * position and blocks until IsOpenUniformityTestModalDialog is cleared.
 * CalibrationCurrentUniformityTestPoint waits out the holding time and reads the two reference
 * sensors in alternating order until the cycle count is reached.
 * WriteCurrentSetPointDataToTestData copies the readings of CurrentUniformityTestPoint into the
 * DUT panel's test data, matched by set point and position.
 */
using System;
using System.Linq;
using System.Threading;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using Selbera.Domain;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls.TemperatureFieldTest.CalibratingFurnace;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;


namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.TemperatureField 
{
    /// <summary>
    /// 温度场- 标校炉（上下温场均匀性、径向温场均匀性）
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Temperature_CalibrationFurnace_JJG351_1996_TestProgramVM")]
    public class JJG351_1996_CalibrationFurnaceTestProgramViewModel : TemperatureFieldTestProgramViewModelBase
    {

        /// <summary>
        /// Key of the view shown for this test program.
        /// </summary>
        public override string View
        {
            get { return "Cal2UI_TemperatureTestProgram_CalibrationFurnace_TestProgramUserControl"; }
        }

        /// <summary>
        /// Key of the list view used with this test program.
        /// </summary>
        public override string ListView
        {
            get { return "Cal2UI_TemperatureTestProgram_CalibrationFurnace_TestProgramUserControl_ListView"; }
        }

        /// <summary>
        /// Test-data type this program reads and writes; WriteCurrentSetPointDataToTestData and
        /// InitTestData cast the DUT panel's TestData to it.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get { return typeof(JJG351_1996_CalibrationFurnaceTestData); }
        }

        /// <summary>
        /// Its text equals the name of the CalibrationFurnaceCollectDataProcess method, and
        /// StopAddChartPoint compares against it.
        /// </summary>
        public const string CALIBRATION_FURNACE_COLLECT_DATA_PROCESS = "CalibrationFurnaceCollectDataProcess";

        /// <summary>
        /// Returns the constant above, so the condition in StopAddChartPoint that tests this
        /// property holds for this class.
        /// </summary>
        public override string SinglePointCollectProcessMethodOfIndicator
        {
            get { return CALIBRATION_FURNACE_COLLECT_DATA_PROCESS; }
        }

        #region Properties

        /// <summary>
        /// Recreated in InitCollectData. SetTestPoint is called once per position being measured,
        /// and Reset is called when the collection loop ends, aborts or the calibration stops.
        /// </summary>
        private CalibratingFurnaceTestPointList _CalibratingFurnaceTestPointList;
        public CalibratingFurnaceTestPointList CalibratingFurnaceTestPointList
        {
            get { return _CalibratingFurnaceTestPointList; }
            set { SetPropertyValue(ref _CalibratingFurnaceTestPointList, value, () => CalibratingFurnaceTestPointList); }
        }

        /// <summary>
        /// Committed mode, true for axial and false for radial. InquireNextTestPoint copies it into
        /// the selection when a search starts and copies the selection back once the dialog closes.
        /// </summary>
        private bool _IsCalibrateAxialPoint = true;
        public bool IsCalibrateAxialPoint
        {
            get { return _IsCalibrateAxialPoint; }
            set { SetPropertyValue(ref _IsCalibrateAxialPoint, value, () => IsCalibrateAxialPoint); }
        }

        /// <summary>
        /// Mode chosen while the position dialog is open; the setter below re-picks the proposed
        /// next position whenever it changes during that time.
        /// </summary>
        private bool _IsSelectedCalibrateAxialPoint = true;
        public bool IsSelectedCalibrateAxialPoint
        {
            get { return _IsSelectedCalibrateAxialPoint; }
            set
            {
                SetPropertyValue(ref _IsSelectedCalibrateAxialPoint, value, () => IsSelectedCalibrateAxialPoint);

                // Outside the dialog the setter only stores the value, so InquireNextTestPoint can
                // flip it freely during its search.
                if (IsOpenUniformityTestModalDialog)
                {
                    if (value)
                    {
                        var collection = AxialUniformityTestData.Where(t => !t.IsCompleted);
                        if (collection != null)
                        {
                            // Proposes the unfinished axial point with the lowest AxialPoint. For
                            // example, with points 10, 20 and 30 where 10 is completed, 20 is
                            // proposed.
                            NextAxialUniformityTestPoint = collection.OrderBy(t => t.AxialPoint).FirstOrDefault();
                        }
                        else
                        {
                            NextAxialUniformityTestPoint = null;
                        }

                        // When every axial point is completed the first one is shown instead, so a
                        // non-empty list always offers a choice.
                        if (NextAxialUniformityTestPoint == null)
                            NextAxialUniformityTestPoint = AxialUniformityTestData.FirstOrDefault();
                    }
                    else
                    {
                        // Radial mode picks a whole section, the lowest unfinished AxialPoint.
                        // Assigning NextRadialSectionTestData runs its setter, which then chooses
                        // the radial point inside that section.
                        var collection = RadialUniformityTestData.Where(t => !t.IsCompleted);
                        if (collection != null)
                        {
                            NextRadialSectionTestData = collection.OrderBy(t => t.AxialPoint).FirstOrDefault();
                        }
                        else
                        {
                            NextRadialSectionTestData = null;
                        }

                        if (NextRadialSectionTestData == null)
                            NextRadialSectionTestData = RadialUniformityTestData.FirstOrDefault();
                    }
                }
            }
        }

        /// <summary>
        /// One entry per enabled axial position, rebuilt in InitCollectData.
        /// </summary>
        private ObservableCollection<CalibrationFurnaceUniformityTestData> _AxialUniformityTestData;
        public ObservableCollection<CalibrationFurnaceUniformityTestData> AxialUniformityTestData
        {
            get { return _AxialUniformityTestData; }
            set { SetPropertyValue(ref _AxialUniformityTestData, value, () => AxialUniformityTestData); }
        }

        /// <summary>
        /// One section per enabled radial position, each holding its own radial points in
        /// UniformityTestData. Rebuilt in InitCollectData.
        /// </summary>
        private ObservableCollection<CalibrationFurnaceRadialSectionTestData> _RadialUniformityTestData;
        public ObservableCollection<CalibrationFurnaceRadialSectionTestData> RadialUniformityTestData
        {
            get { return _RadialUniformityTestData; }
            set { SetPropertyValue(ref _RadialUniformityTestData, value, () => RadialUniformityTestData); }
        }

        /// <summary>
        /// Position being measured. InquireNextTestPoint sets it, and the collection loop and the
        /// writers read it. While it is null, no data is collected or written.
        /// </summary>
        private CalibrationFurnaceUniformityTestData _CurrentUniformityTestPoint;
        public CalibrationFurnaceUniformityTestData CurrentUniformityTestPoint
        {
            get { return _CurrentUniformityTestPoint; }
            set { SetPropertyValue(ref _CurrentUniformityTestPoint, value, () => CurrentUniformityTestPoint); }
        }

        /// <summary>
        /// Section that owns the current radial point; the collection loop marks it completed once
        /// all of its points are completed.
        /// </summary>
        private CalibrationFurnaceRadialSectionTestData _CurrentRadialSectionTestData;
        public CalibrationFurnaceRadialSectionTestData CurrentRadialSectionTestData
        {
            get { return _CurrentRadialSectionTestData; }
            set { SetPropertyValue(ref _CurrentRadialSectionTestData, value, () => CurrentRadialSectionTestData); }
        }

        /// <summary>
        /// Axial candidate proposed for the next measurement and becomes CurrentUniformityTestPoint
        /// when axial mode is committed.
        /// </summary>
        private CalibrationFurnaceUniformityTestData _NextAxialUniformityTestPoint;
        public CalibrationFurnaceUniformityTestData NextAxialUniformityTestPoint
        {
            get { return _NextAxialUniformityTestPoint; }
            set { SetPropertyValue(ref _NextAxialUniformityTestPoint, value, () => NextAxialUniformityTestPoint); }
        }

        /// <summary>
        /// Radial section proposed next. Its setter cascades into NextRadialUniformityTestPoint
        /// while the dialog is open.
        /// </summary>
        private CalibrationFurnaceRadialSectionTestData _NextRadialSectionTestData;
        public CalibrationFurnaceRadialSectionTestData NextRadialSectionTestData
        {
            get { return _NextRadialSectionTestData; }
            set
            {
                SetPropertyValue(ref _NextRadialSectionTestData, value, () => NextRadialSectionTestData);

                // The cascade runs only while the dialog is open and a section is given.
                // InquireNextTestPoint clears this property to null without triggering it.
                if (IsOpenUniformityTestModalDialog && value != null)
                {
                    if (!value.IsCompleted)
                    {
                        var collection = value.UniformityTestData.Where(t => !t.IsCompleted);
                        if (collection != null)
                        {
                            // Proposes the unfinished radial point with the lowest RadialPoint in
                            // the chosen section, falling back to the first one when none is left.
                            NextRadialUniformityTestPoint = collection.OrderBy(t => t.RadialPoint).FirstOrDefault();
                        }
                        else
                        {
                            NextRadialUniformityTestPoint = null;
                        }

                        if (NextRadialUniformityTestPoint == null)
                            NextRadialUniformityTestPoint = value.UniformityTestData.FirstOrDefault();
                    }
                    else
                    {
                        // For a section that is already completed, its first radial point is
                        // proposed, so it can be selected again.
                        NextRadialUniformityTestPoint = value.UniformityTestData.FirstOrDefault();
                    }
                }
            }
        }

        /// <summary>
        /// Radial point proposed next; becomes CurrentUniformityTestPoint when radial mode is
        /// committed.
        /// </summary>
        private CalibrationFurnaceUniformityTestData _NextRadialUniformityTestPoint;
        public CalibrationFurnaceUniformityTestData NextRadialUniformityTestPoint
        {
            get { return _NextRadialUniformityTestPoint; }
            set { SetPropertyValue(ref _NextRadialUniformityTestPoint, value, () => NextRadialUniformityTestPoint); }
        }

        /// <summary>
        /// Latest reading from sensor 1, the fixed reference. It is added to FixedPointData only
        /// when its electrical value is present and not empty.
        /// </summary>
        private CollectionDataBase _FixedReferenceData;
        public CollectionDataBase FixedReferenceData
        {
            get { return _FixedReferenceData; }
            set { SetPropertyValue(ref _FixedReferenceData, value, () => FixedReferenceData); }
        }

        /// <summary>
        /// Latest reading from sensor 2, the moving reference, handled the same way for
        /// MovePointData.
        /// </summary>
        private CollectionDataBase _MoveReferenceData;
        public CollectionDataBase MoveReferenceData
        {
            get { return _MoveReferenceData; }
            set { SetPropertyValue(ref _MoveReferenceData, value, () => MoveReferenceData); }
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Prepares a set point for collection: resets status and timers, rebuilds both position
        /// collections from enabled settings, chooses the starting mode, clears every selection and
        /// restores saved readings.
        /// </summary>
        public override void InitCollectData(GeneralTemperatureTaskCalPointInfo point)
        {
            DispatcherInvoke(() =>
            {
                // The status and both time spans start at zero until the holding timer is started
                // for a position.
                TemperatureFieldTestStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_WAIT_FOR_TEMP_CONTROL");
                TemperatureFieldTestTimeSpan = TimeSpan.Zero;
                TemperatureFieldTestDuration = TimeSpan.Zero;

                var maxPrecisionOfStdRef = StdTestPanelList.Max(t => t.DecimalDigits);
                var maxPrecisionOfStd = StdTestPanelList.Max(t => t.DecimalDigits_T);

                #region 设置轴向温度场

                AxialUniformityTestData = new ObservableCollection<CalibrationFurnaceUniformityTestData>();
                foreach (var item in CalibrationTask.CalSetting.AxialTemperatureFieldTestPoints)
                {
                    if (!item.IsEnable) continue;

                    // Axial entries carry the default RadialTestPoint, because only the axial
                    // position identifies them.
                    AxialUniformityTestData.Add(new CalibrationFurnaceUniformityTestData(item.Position, default(RadialTestPoint), this));
                }

                RadialUniformityTestData = new ObservableCollection<CalibrationFurnaceRadialSectionTestData>();
                foreach (var item in CalibrationTask.CalSetting.RadialTemperatureFieldTestPoints)
                {
                    if (!item.IsEnable) continue;

                    RadialUniformityTestData.Add(new CalibrationFurnaceRadialSectionTestData(item.Position, this));
                }

                // Axial comes first when it is enabled and has an enabled point; otherwise radial
                // is used if it qualifies. When neither qualifies, both flags keep their previous
                // values.
                if (CalibrationTask.CalSetting.IsEnableAxialTemperatureFieldTest &&
                CalibrationTask.CalSetting.AxialTemperatureFieldTestPoints != null &&
                CalibrationTask.CalSetting.AxialTemperatureFieldTestPoints.Any(t => t.IsEnable))
                {
                    // The chained assignment sets the committed mode and the selection to the same
                    // value.
                    IsSelectedCalibrateAxialPoint = IsCalibrateAxialPoint = true;
                }
                else if (CalibrationTask.CalSetting.IsEnableRadialTemperatureFieldTest &&
                    CalibrationTask.CalSetting.RadialTemperatureFieldTestPoints != null &&
                    CalibrationTask.CalSetting.RadialTemperatureFieldTestPoints.Any(t => t.IsEnable))
                {
                    IsSelectedCalibrateAxialPoint = IsCalibrateAxialPoint = false;
                }

                // Selections are cleared here, so InquireNextTestPoint starts its search fresh.
                CurrentUniformityTestPoint = null;

                // The current section starts as the first radial section, or null when there is
                // none.
                CurrentRadialSectionTestData = RadialUniformityTestData.FirstOrDefault();
                NextAxialUniformityTestPoint = null;
                NextRadialSectionTestData = null;
                NextRadialUniformityTestPoint = null;

                #endregion

                // Readings from a previous set point are dropped so they are not shown or reused.
                FixedReferenceData = null;
                MoveReferenceData = null;

                CalibratingFurnaceTestPointList = new CalibratingFurnaceTestPointList();

                // Must run after the collections above are built, because it restores saved
                // readings into them and marks completed positions.
                InitTestData();
            });
        }

        /// <summary>
        /// True while the display is balancing, or when the holding timer is full during
        /// AfterTheDisplacementRaised or DataCollect; otherwise chart points keep being added.
        /// </summary>
        public override bool StopAddChartPoint()
        {
            if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.BalanceDisplayData)
                return true;

            if (SinglePointCollectProcessMethodOfIndicator == CALIBRATION_FURNACE_COLLECT_DATA_PROCESS &&
                IsTemperatureFieldTestTimerFull &&
                (CurrentPointCalibrateProcess == SetPointCalibrateProcess.AfterTheDisplacementRaised ||
                CurrentPointCalibrateProcess == SetPointCalibrateProcess.DataCollect))
                return true;
            else
                return false;
        }

        #endregion

        #region 标校过程处理

        /// <summary>
        /// Delegates straight to IndicatorPointCalibrationProcess for the given point.
        /// </summary>
        public SetPointCalibrationReturnType ThermostaticBathCalibrationProcess(GeneralTemperatureTaskCalPointInfo point)
        {
            return IndicatorPointCalibrationProcess(point);
        }

        /// <summary>
        /// 采集数据的过程
        /// </summary>
        public void CalibrationFurnaceCollectDataProcess(GeneralTemperatureTaskCalPointInfo point)
        {
            try
            {
                //通知界面隐藏采集数据按钮
                CollectDataButtonVisibility = Visibility.Collapsed;
                // The temperature-field controls stay visible for the whole uniformity loop and
                // are collapsed again when it finishes normally.
                TemperatureFieldTestButtonVisibility = Visibility.Visible;
                SetCurrentCalibrationItemText(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_UNIFORMITY_TEST"));

                // Each pass measures one position; InquireNextTestPoint returns false once every
                // enabled mode is finished or the task stops running.
                while (InquireNextTestPoint())
                {
                    // Clears any previous readings of the chosen position before it is measured
                    // again.
                    CurrentUniformityTestPoint.Initialize();

                    //上下均匀性测试
                    CalibrationCurrentUniformityTestPoint();

                    //检测运行任务状态    
                    if (IsContinueRunningTask() && IsSwitchTetsPoint == false)
                    {
                        //收集完之后，保存数据，刷新内存中的状态
                        SaveCurrentPointData();
                        // Saving and refreshing happen only when the position ran to its end. A
                        // stop or a point switch skips them, so a partly measured position is not
                        // stored.
                        RefreshCalTaskStatus();
                    }
                }

                // Clears the furnace point list once the test ends, matching the reset done on
                // abort and on stop.
                CalibratingFurnaceTestPointList.Reset();

                TemperatureFieldTestButtonVisibility = Visibility.Collapsed;
                TemperatureFieldTestStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEST_COMPLETION");

            }
            catch (ThreadAbortException ex)
            {
                // On thread abort the point list is reset before the exception is rethrown, so the
                // next run starts from a cleared list.
                CalibratingFurnaceTestPointList.Reset();

                throw ex;
            }
        }

        /// <summary>
        /// Searches for the next position and returns false when both modes are finished or the
        /// task stops. A disabled mode counts as already finished. When the axial branch finds
        /// nothing, it marks axial done and switches to radial. The radial branch finishes the
        /// section in progress, then moves to the next section by AxialPoint; when none is left it
        /// switches back to axial. Once a position is found, it waits for the dialog and commits
        /// the choice.
        /// </summary>
        public bool InquireNextTestPoint()
        {
            bool IsFinishedAxial = !CalibrationTask.CalSetting.IsEnableAxialTemperatureFieldTest;
            bool IsFinishedRadial = !CalibrationTask.CalSetting.IsEnableRadialTemperatureFieldTest;

            // The search starts from the mode of the last committed position.
            IsSelectedCalibrateAxialPoint = IsCalibrateAxialPoint;
            // The switch flag is cleared so the coming collection loop is not cut short by an
            // earlier switch.
            IsSwitchTetsPoint = false;

            while (true)
            {
                // A stopped task ends the search at once without marking the collection as over.
                if (!IsContinueRunningTask()) return false;

                if (IsFinishedAxial && IsFinishedRadial)
                {
                    // Marking DataCollectOver makes WriteCurrentSetPointDataToTestData ignore any
                    // later writes for this set point.
                    CurrentPointCalibrateProcess = SetPointCalibrateProcess.DataCollectOver;
                    return false;
                }

                if (IsSelectedCalibrateAxialPoint)
                {
                    DispatcherInvoke(() =>
                    {
                        var collection = AxialUniformityTestData.Where(t => !t.IsCompleted);
                        if (collection != null)
                        {
                            NextAxialUniformityTestPoint = collection.OrderBy(t => t.AxialPoint).FirstOrDefault();
                        }
                        else
                        {
                            NextAxialUniformityTestPoint = null;
                        }
                    });

                    // Read after DispatcherInvoke returns, so it holds the value just chosen.
                    if (NextAxialUniformityTestPoint != null)
                    {
                        break;
                    }
                    else
                    {
                        // Axial is marked done, and the next pass goes to the radial branch.
                        IsFinishedAxial = true;
                        IsSelectedCalibrateAxialPoint = false;
                    }
                }
                else
                {
                    // A section that has unfinished positions supplies the next radial point; when
                    // none of its positions is left, the section is marked complete and cleared so
                    // the next pass picks another section.
                    if (NextRadialSectionTestData != null && !NextRadialSectionTestData.IsCompleted)
                    {
                        DispatcherInvoke(() =>
                        {
                            var collection = NextRadialSectionTestData.UniformityTestData.Where(t => !t.IsCompleted);
                            if (collection != null)
                            {
                                NextRadialUniformityTestPoint = collection.OrderBy(t => t.RadialPoint).FirstOrDefault();
                            }
                            else
                            {
                                NextRadialUniformityTestPoint = null;
                            }
                        });

                        if (NextRadialUniformityTestPoint != null)
                        {
                            break;
                        }
                        else
                        {
                            // A section with no unfinished position left is marked completed and
                            // cleared, so the next pass picks another section.
                            NextRadialSectionTestData.IsCompleted = true;
                            NextRadialSectionTestData = null;
                        }
                    }
                    else
                    {
                        DispatcherInvoke(() =>
                        {
                            var collection = RadialUniformityTestData.Where(t => !t.IsCompleted);
                            if (collection != null)
                            {
                                NextRadialSectionTestData = collection.OrderBy(t => t.AxialPoint).FirstOrDefault();
                            }
                            else
                            {
                                NextRadialSectionTestData = null;
                            }
                        });

                        // Restarting the loop sends the newly chosen section through the
                        // in-progress branch above, which picks its radial point.
                        if (NextRadialSectionTestData != null)
                        {
                            continue;
                        }
                        else
                        {
                            // Radial is done and the mode flips to axial. If axial was already
                            // finished, the check at the top of the next pass ends the search;
                            // otherwise the axial branch looks again.
                            IsFinishedRadial = true;
                            IsSelectedCalibrateAxialPoint = true;
                        }
                    }
                }
            }

            // Polls every 200 ms until the flag is cleared, or clears it itself when the task
            // stops. While it is set, the setters above re-pick the proposal whenever the mode or
            // section changes.
            IsOpenUniformityTestModalDialog = true;
            while (IsOpenUniformityTestModalDialog)
            {
                Thread.Sleep(200);
                if (!IsContinueRunningTask())
                    IsOpenUniformityTestModalDialog = false;
            }

            // Commits the mode chosen in the dialog, which selects below which proposal becomes
            // the current position.
            IsCalibrateAxialPoint = IsSelectedCalibrateAxialPoint;

            CurrentUniformityTestPoint = IsCalibrateAxialPoint ? NextAxialUniformityTestPoint : NextRadialUniformityTestPoint;
            // Only radial positions update the current section; for axial ones it keeps its last
            // value.
            if (!IsCalibrateAxialPoint)
                CurrentRadialSectionTestData = NextRadialSectionTestData;
            return true;
        }

        /// <summary>
        /// Measures the current position. It starts the holding timer, then, once the timer is
        /// full, takes one paired reading per pass until the cycle count is met, and returns early
        /// on stop or point switch.
        /// </summary>
        public void CalibrationCurrentUniformityTestPoint()
        {
            if (CurrentUniformityTestPoint == null)
                return;

            // Passes the axial and radial coordinates to the furnace point list; axial positions
            // pass the default radial point.
            CalibratingFurnaceTestPointList.SetTestPoint(CurrentUniformityTestPoint.AxialPoint, CurrentUniformityTestPoint.RadialPoint);

            // Set a day in the past so the first collecting pass reads the external cold-junction
            // temperature at once.
            DateTime tTemp = DateTime.Now.AddDays(-1);

            CurrentUniformityTestPoint.Initialize();

            TemperatureFieldTestStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_POST_MOVING_THERMOSTATIC_BATH_BALANCE");
            // The holding time after displacement is given in minutes; no reading is taken until
            // this timer is full.
            TemperatureFieldTestDuration = TimeSpan.FromMinutes(CurrentCalibrationParameter.HoldingTimeAfterTheDisplacement);
            StartTemperatureFieldTestTimer();

            // Alternates the reading order between cycles. With three cycles the order is fixed
            // then moving, moving then fixed, fixed then moving, which spreads drift over both
            // sensors.
            bool IsFixedBlock = true;
            // 采集次数
            int collectionIndex = 1;
            try
            {
                // Kept set for the whole loop and cleared in the finally block, even when the loop
                // is left by an exception.
                isAppliedChannelReadingDelay = true;
                while (IsContinueRunningTask() && IsSwitchTetsPoint == false)
                {
                    #region 处理等待计时
                    if (IsTemperatureFieldTestTimerFull)
                    {
                        TemperatureFieldTestStatus = LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTPROGRAMSTATUS_COLLECTINGDATA");

                        // When channels need configuring, the external cold-junction temperature
                        // is refreshed at most every 30 seconds.
                        if (CoolTestDataPanel.IsNeedConfigChannel)
                        {
                            if ((DateTime.Now - tTemp).TotalSeconds > 30)
                            {
                                ReadExternalCJCTemperature();
                                tTemp = DateTime.Now;
                            }
                        }

                        if (IsFixedBlock)
                        {
                            //标记采集次数开始采集工作器
                            var fixedPointData = CurrentUniformityTestPoint.FixedPointData.FirstOrDefault(t => t.CollectionIndex == collectionIndex);
                            // Flags the placeholder with this collection index, if one exists, as
                            // being collected.
                            if (fixedPointData != null)
                                fixedPointData.IsCollecting = true;

                            //读取工作器数据
                            FixedReferenceData = ReadStandardTemperatureSensor(1);
                            // Only a non-empty reading is stored, tagged with the current index. A
                            // failed read just clears the collecting flag, so that index gets no
                            // entry for this sensor.
                            DispatcherInvoke(() =>
                            {
                                if (FixedReferenceData != null && FixedReferenceData.ElectricalValue != null && !FixedReferenceData.ElectricalValue.IsEmpty())
                                {
                                    FixedReferenceData.CollectionIndex = collectionIndex;
                                    CurrentUniformityTestPoint.FixedPointData.Add(FixedReferenceData);
                                }
                                else if (fixedPointData != null)
                                {
                                    fixedPointData.IsCollecting = false;
                                }
                            });

                            //标记采集次数开始采集标准器
                            var movePointData = CurrentUniformityTestPoint.MovePointData.FirstOrDefault(t => t.CollectionIndex == collectionIndex);
                            // Same marking for the moving sensor's entry at this index.
                            if (movePointData != null)
                                movePointData.IsCollecting = true;

                            //读取标准器数据
                            MoveReferenceData = ReadStandardTemperatureSensor(2);
                            // The moving reading is stored under the same index as the fixed one,
                            // so the two form one pair.
                            DispatcherInvoke(() =>
                            {
                                if (MoveReferenceData != null && MoveReferenceData.ElectricalValue != null && !MoveReferenceData.ElectricalValue.IsEmpty())
                                {
                                    MoveReferenceData.CollectionIndex = collectionIndex;
                                    CurrentUniformityTestPoint.MovePointData.Add(MoveReferenceData);
                                }
                                else if (movePointData != null)
                                {
                                    movePointData.IsCollecting = false;
                                }
                            });
                        }
                        else
                        {
                            //标记采集次数开始采集标准器
                            var movePointData = CurrentUniformityTestPoint.MovePointData.FirstOrDefault(t => t.CollectionIndex == collectionIndex);
                            // In the reversed order the moving sensor is marked and read first.
                            if (movePointData != null)
                                movePointData.IsCollecting = true;

                            //读取标准器数据
                            MoveReferenceData = ReadStandardTemperatureSensor(2);
                            // Same store-or-unflag rule for the moving sensor.
                            DispatcherInvoke(() =>
                            {
                                if (MoveReferenceData != null && MoveReferenceData.ElectricalValue != null && !MoveReferenceData.ElectricalValue.IsEmpty())
                                {
                                    MoveReferenceData.CollectionIndex = collectionIndex;
                                    CurrentUniformityTestPoint.MovePointData.Add(MoveReferenceData);
                                }
                                else if (movePointData != null)
                                {
                                    movePointData.IsCollecting = false;
                                }
                            });

                            //标记采集次数开始采集工作器
                            var fixedPointData = CurrentUniformityTestPoint.FixedPointData.FirstOrDefault(t => t.CollectionIndex == collectionIndex);
                            // Fixed sensor is marked and read second in this cycle.
                            if (fixedPointData != null)
                                fixedPointData.IsCollecting = true;

                            //读取工作器数据
                            FixedReferenceData = ReadStandardTemperatureSensor(1);
                            // Same store-or-unflag rule for the fixed sensor.
                            DispatcherInvoke(() =>
                            {
                                if (FixedReferenceData != null && FixedReferenceData.ElectricalValue != null && !FixedReferenceData.ElectricalValue.IsEmpty())
                                {
                                    FixedReferenceData.CollectionIndex = collectionIndex;
                                    CurrentUniformityTestPoint.FixedPointData.Add(FixedReferenceData);
                                }
                                else if (fixedPointData != null)
                                {
                                    fixedPointData.IsCollecting = false;
                                }
                            });
                        }

                        // The index advances even when a read failed, so each cycle is counted
                        // once.
                        collectionIndex++;
                        IsFixedBlock = !IsFixedBlock;

                        // Completed once the index passes Cycles. For example, with Cycles = 3 the
                        // third pair raises the index to 4, and 4 > 3 ends the position.
                        CurrentUniformityTestPoint.IsCompleted = collectionIndex > CurrentCalibrationItem.Cycles;
                        if (CurrentUniformityTestPoint.IsCompleted)
                        {
                            CurrentUniformityTestPoint.Calculate();

                            // For a radial point the owning section is completed only when all of
                            // its radial points are completed.
                            if (!IsCalibrateAxialPoint)
                            {
                                CurrentRadialSectionTestData.IsCompleted =
                                    CurrentRadialSectionTestData.UniformityTestData.All(t => t.IsCompleted);
                            }
                            break;
                        }
                    }
                    else
                    {
                        // Before the timer is full, waits up to ten 200 ms steps (2 s) before
                        // checking the timer again. It stops waiting early on stop or point
                        // switch.
                        for (int i = 0; i < 10; i++)
                        {
                            Thread.Sleep(200);

                            if (IsContinueRunningTask() == false ||
                                IsSwitchTetsPoint)
                            {
                                break;
                            }
                        }
                    }

                    #endregion
                }
            }
            finally
            {
                // Cleared here so the flag does not outlast the measurement.
                isAppliedChannelReadingDelay = false;
            }
        }

        /// <summary>
        /// 对于校准记录数据类型，重写此方法
        /// </summary>
        /// <param name="dutPanel"></param>
        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            // Nothing is written after the collection is over or while no position is current.
            if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.DataCollectOver ||
                CurrentUniformityTestPoint == null)
                return;

            JJG351_1996_CalibrationFurnaceTestData td = dutPanel.TestData as JJG351_1996_CalibrationFurnaceTestData;
            if (td == null) return;

            // Set-point data is matched by InnerID. When it is missing, the calibration profile is
            // synced once and the lookup is retried.
            var spData = td.TestItemOfCalibrationFurnace.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);

            if (spData == null)
            {
                td.TestItemOfCalibrationFurnace.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                spData = td.TestItemOfCalibrationFurnace.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
            }

            if (spData == null) return;

            // The first two standard panels supply Reference and Reference2, each only when that
            // panel exists.
            if (StdTestPanelList != null)
            {
                if (StdTestPanelList.Count > 0)
                    spData.Reference = StdTestPanelList[0].Reference;

                if (StdTestPanelList.Count > 1)
                    spData.Reference2 = StdTestPanelList[1].Reference;
            }

            spData.EReference = ElectricalReference;

            // Axial data is matched by AxialPoint. Radial data is matched by its section's
            // AxialPoint first and then by RadialPoint, and any missing level returns without
            // writing.
            if (IsCalibrateAxialPoint)
            {
                if (spData.AxialSetPointDatas == null) return;
                var posData = spData.AxialSetPointDatas.FirstOrDefault(t => t.AxialTestPoint == CurrentUniformityTestPoint.AxialPoint);

                if (posData == null) return;

                WriteCurrentTestPointDataToSetPointData(posData);
            }
            else
            {
                if (spData.RadialSetPointDatas == null) return;
                var radialData = spData.RadialSetPointDatas.FirstOrDefault(t => t.AxialTestPoint == CurrentUniformityTestPoint.AxialPoint);
                if (radialData == null) return;

                var posData = radialData.RadialSetPointDatas.FirstOrDefault(t => t.RadialTestPoint == CurrentUniformityTestPoint.RadialPoint);
                if (posData == null) return;

                WriteCurrentTestPointDataToSetPointData(posData);
            }

            // Reached only when a matching position was written.
            dutPanel.SetCalRecordData(dataType);
        }

        /// <summary>
        /// Copies the current position's readings by index: fixed-sensor values into Ref1 and
        /// moving-sensor values into Ref2. For thermocouple readings (CollectionDataTC) it also
        /// copies the original voltage and the cold-end temperature, and it relies on the target
        /// arrays having at least DataCount slots.
        /// </summary>
        private void WriteCurrentTestPointDataToSetPointData(CalibrationFurnacePositionSetPointData spData)
        {
            if (CurrentUniformityTestPoint == null || spData == null)
                return;

            if (CurrentUniformityTestPoint.FixedPointData != null &&
                spData.Ref1 != null)
            {
                for (int count = 0; count < CurrentUniformityTestPoint.FixedPointData.DataCount; count++)
                {
                    // The slot at the same index receives the electrical value of the fixed-sensor
                    // reading.
                    spData.Ref1.RefData[count].Value = CurrentUniformityTestPoint.FixedPointData[count].ElectricalValue.Value;

                    // 如果是热电偶，同时写入电气量和冷端温度
                    var collObject = CurrentUniformityTestPoint.FixedPointData[count] as CollectionDataTC;
                    // Only thermocouple readings carry voltage and cold-end values, so other
                    // sensor types fill RefData alone.
                    if (collObject != null)
                    {
                        // 电压值
                        spData.Ref1.ElectricityData[count].Value = collObject.OriginalElectricalValue.Value;
                        // 冷段温度
                        spData.Ref1.CoolEndData[count].Value = collObject.CoolTempValue.Value;
                    }
                }
            }

            if (CurrentUniformityTestPoint.MovePointData != null &&
                spData.Ref2 != null)
            {
                // The moving sensor's readings fill Ref2 in the same way.
                for (int count = 0; count < CurrentUniformityTestPoint.MovePointData.DataCount; count++)
                {
                    spData.Ref2.RefData[count].Value = CurrentUniformityTestPoint.MovePointData[count].ElectricalValue.Value;

                    // 如果是热电偶，同时写入电气量和冷端温度
                    var collObject = CurrentUniformityTestPoint.MovePointData[count] as CollectionDataTC;
                    if (collObject != null)
                    {
                        // 电压值
                        spData.Ref2.ElectricityData[count].Value = collObject.OriginalElectricalValue.Value;
                        // 冷段温度
                        spData.Ref2.CoolEndData[count].Value = collObject.CoolTempValue.Value;
                    }
                }
            }
        }

        #endregion

        #region Method 初始化测试数据

        /// <summary>
        /// Restores saved readings of the current set point from the first DUT panel into the
        /// in-memory positions. A position counts as completed when its data is valid and Calculate
        /// succeeds, so an interrupted test resumes at the first unfinished position.
        /// </summary>
        public void InitTestData()
        {
            var enUnit = CurrentSetPoint.Unit;
            var dutPanel = DUTTestPanelList.FirstOrDefault();
            if (dutPanel == null) return;

            JJG351_1996_CalibrationFurnaceTestData td = dutPanel.TestData as JJG351_1996_CalibrationFurnaceTestData;
            // Restored values are wrapped with the task's output signal unit description.
            Unit unit = CalibrationTask.OutputSingalUnit;

            var spData = td.TestItemOfCalibrationFurnace.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);

            if (spData == null) return;

            #region Init Axial Point

            if (spData.AxialSetPointDatas != null)
            {
                foreach (var data in spData.AxialSetPointDatas)
                {
                    if (!data.ValidData()) continue;

                    // Axial entries are matched by display name against the stored
                    // AxialTestPointDisplay, and entries with no match are skipped.
                    var test = AxialUniformityTestData.FirstOrDefault(t => t.DisplayName == data.AxialTestPointDisplay);
                    if (test == null) continue;

                    // Loops over the fixed-data count and uses the same index for the moving data
                    // and both stored arrays.
                    for (int i = 0; i < test.FixedPointData.Count; i++)
                    {
                        var ref1 = PhysicalQuantity.CreateRightInstance(data.Ref1.RefData[i].Value, unit.Discription);
                        var ref2 = PhysicalQuantity.CreateRightInstance(data.Ref2.RefData[i].Value, unit.Discription);

                        test.FixedPointData[i].ElectricalValue = ref1;
                        test.MovePointData[i].ElectricalValue = ref2;
                    }
                    // Calculate runs only when the data is valid, because the && short-circuits.
                    test.IsCompleted = test.IsValidData() && test.Calculate();
                }
            }

            #endregion

            #region Init Radial Point

            if (spData.RadialSetPointDatas != null)
            {
                foreach (var data in spData.RadialSetPointDatas)
                {
                    // Sections without any valid stored radial point are skipped entirely.
                    if (!data.RadialSetPointDatas.Any(t => t.ValidData())) continue;

                    // Sections are matched by AxialPoint, and their radial points by RadialPoint.
                    var item = RadialUniformityTestData.FirstOrDefault(t => t.AxialPoint == data.AxialTestPoint);
                    if (item == null) continue;

                    foreach (var radialspData in data.RadialSetPointDatas)
                    {
                        if (!radialspData.ValidData()) continue;

                        var uniformityTestData = item.UniformityTestData.FirstOrDefault(t => t.RadialPoint == radialspData.RadialTestPoint);
                        if (uniformityTestData == null) continue;

                        for (int i = 0; i < uniformityTestData.FixedPointData.Count; i++)
                        {
                            var ref1 = PhysicalQuantity.CreateRightInstance(radialspData.Ref1.RefData[i].Value, unit.Discription);
                            var ref2 = PhysicalQuantity.CreateRightInstance(radialspData.Ref2.RefData[i].Value, unit.Discription);

                            uniformityTestData.FixedPointData[i].ElectricalValue = ref1;
                            uniformityTestData.MovePointData[i].ElectricalValue = ref2;
                        }
                        uniformityTestData.IsCompleted = uniformityTestData.IsValidData() && uniformityTestData.Calculate();
                    }
                    // The section's own completion is recomputed after its points are restored.
                    item.IsCompleted = item.IsValidData() && item.Calculate();
                }
            }

            #endregion
        }

        #endregion

        /// <summary>
        /// Clearing the dialog flag lets InquireNextTestPoint leave its polling loop. The point
        /// list is reset before the base stop logic runs.
        /// </summary>
        public override void OnStoppingCalibration()
        {
            IsOpenUniformityTestModalDialog = false;

            CalibratingFurnaceTestPointList.Reset();

            base.OnStoppingCalibration();
        }
    }
}
