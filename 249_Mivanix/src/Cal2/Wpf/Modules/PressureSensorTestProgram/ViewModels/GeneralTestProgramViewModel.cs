/*
 * Runs a pressure sensor calibration over a set of unit-under-test panels. CalibrationProcess
 * loops over the profile's cycles. CalibratePointsForCurrentCycle then steps each set point
 * through an ascending and a descending stroke: it commands the pressure, waits for stability,
 * collects a reading from every panel and stores it in the panel's test data. Readings come from a
 * multimeter, the multiplex switch, a parallel collector, TDAP live-data events or a manual input
 * panel. ProgramStatus is the shared signal: UI commands set Pausing, Stopping,
 * RedoCalCurrentPoint, CalPreviousPoint or CalNextPoint, and every wait loop polls it to break
 * out, rewind the point or skip ahead. Background read loops refresh panel values every 100 ms
 * while a point is active, and a timer checks TDAP data against liveDataLimitTime.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Collections.ObjectModel;
using System.Timers;
using System.ComponentModel.Composition;
using System.Collections.Specialized;
using System.Windows.Threading;

using Cal2.Core.Extensions;
using Cal2.Device.Base;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces.Base;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Device.Interfaces.Electrics;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Windows.Mvvm;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Pressure.Transmitter;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Exceptions;
using Cal2.Util;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.DomainModel;
using Cal2.DataAccess;

namespace Cal2.Wpf.Modules.PressureSensorTestProgram.ViewModels
{
    /// <summary>
    /// The MEF NonShared policy gives each import its own instance, so run state such as the point
    /// indices, the timer and liveDataLimitTime belongs to one test program view.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2PressureSensorTestProgramVM")]
    public class GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// Key of the view that the base view machinery resolves through the overridden View
        /// property.
        /// </summary>
        private string _View = "Cal2UI_PressureTestProgram_PressureSensorTestProgramView";
        public override string View
        {
            get
            {
                return _View;
            }
        }

        /// <summary>
        /// Created in CalibrationProcess only when IsSupportScanTDAPDevice is set, so it stays null
        /// otherwise. For each point it is started after collection begins and stopped once the
        /// point's data has been written; its Elapsed handler is
        /// UpdateUUTLiveDataValidityTimerThread_Elapsed.
        /// </summary>
        protected Timer updateUUTLiveDataValidityTimerThread;

        /// <summary>
        /// Set to the current time just before the program waits for a point's readings. A TDAP
        /// panel's LiveDataTime must be later than this for its value to count as fresh, both in
        /// the timer handler and in OpenDataInputPanel.
        /// </summary>
        private DateTime liveDataLimitTime;

        /// <summary>
        /// 当前精度检验
        /// </summary>
        private TestStroke _CurrStroke = TestStroke.Asc;
        /// <summary>
        /// Set at the start of each stroke in CalibratePointsForCurrentCycle so bindings can show
        /// whether the ascending or descending pass is running.
        /// </summary>
        public TestStroke CurrStroke
        {
            get
            {
                return this._CurrStroke;
            }

            set
            {
                SetPropertyValue(ref this._CurrStroke, value, "CurrStroke");
            }
        }

        /// <summary>
        /// 点数
        /// </summary>
        private int _PointCount = 0;
        /// <summary>
        /// Assigned from the profile's point count when a run starts. A changed value re-raises
        /// change notifications for both navigation properties so commands bound to them re-query.
        /// </summary>
        public int PointCount
        {
            get
            {
                return this._PointCount;
            }

            set
            {
                if (SetPropertyValue(ref this._PointCount, value, "PointCount"))
                {
                    RaisePropertyChanged("CanCalPreviousPoint");
                    RaisePropertyChanged("CanCalNextPoint");
                }
            }
        }

        /// <summary>
        /// 是否允许检定上一点 的判断逻辑说明：
        /// ①当检定时，如果是暂停或控制数据采集状态，则按这里的设置为准，否则还原为false，这里是为了适配跳转到其他程序后返回，不执行stop程序。
        /// ②其他未检定状态还原为false
        /// </summary>
        private bool _CanCalPreviousPoint = false;
        /// <summary>
        /// The backing field is written directly by the stroke loop in
        /// CalibratePointsForCurrentCycle, without SetPropertyValue. The getter therefore only
        /// reports it while the run is in one of the three active states listed here.
        /// </summary>
        public override bool CanCalPreviousPoint
        {
            get
            {
                if (this.ProgramStatus == TestProgramStatus.Calibrating || this.ProgramStatus == TestProgramStatus.OverPressure 
                    || this.ProgramStatus == TestProgramStatus.CollectingData)
                {
                    return _CanCalPreviousPoint;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 是否允许检定下一点
        /// </summary>
        private bool _CanCalNextPoint = false;
        /// <summary>
        /// Apart from the active-state check, a profile with fewer than two points never allows a
        /// next point, whatever the stroke loop wrote into the backing field. For example, a
        /// single-point profile always returns false.
        /// </summary>
        public override bool CanCalNextPoint
        {
            get
            {
                if (this.ProgramStatus == TestProgramStatus.Calibrating || this.ProgramStatus == TestProgramStatus.OverPressure
                    || this.ProgramStatus == TestProgramStatus.CollectingData)
                {
                    if (this.CalibrationProfile == null || this.CalibrationProfile.Points == null || this.CalibrationProfile.Points.Count < 2)
                        return false;

                    return _CanCalNextPoint;
                }
                else
                {
                    return false;
                }
            }
        }

        public GeneralTestProgramViewModel() : base()
        {
            // Loads the TDAP component when the view model is constructed, before any panel
            // exists; the numeric argument is passed through as is.
            this.LoadTDAPComponent(100600);
        }

        /// <summary>
        /// Runs the base behaviour first, then sets each panel's confirmation. A real, valid
        /// multimeter marks the value as confirmed. A TDAP panel is confirmed only if its live data
        /// arrived after liveDataLimitTime. The dialog stays open only when a non-TDAP panel has no
        /// usable meter.
        /// </summary>
        protected override void OpenDataInputPanel()
        {
            base.OpenDataInputPanel();

            // flag ends false if any non-TDAP panel lacks a real, valid meter, which opens manual
            // input. TDAP panels do not affect it.
            bool flag = true;
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                // Panels are created as PressureSensorTestPanelViewModel by CreateUUTTestPanel and
                // AddUUTPanel, and the loop relies on that cast succeeding.
                PressureSensorTestPanelViewModel panelVM = UUTTestPanels[i] as PressureSensorTestPanelViewModel;
                if (panelVM.WorkingMultimeter != null && panelVM.WorkingMultimeter.CommInstance != null && !panelVM.WorkingMultimeter.CommInstance.IsVirtualed && panelVM.IsValidMultimeter)
                {
                    panelVM.IsConfirmUUTValue = true;
                }
                else if (!panelVM.IsTDAPDevice)
                {
                    flag = false;
                }

                if (panelVM.IsTDAPDevice)
                {
                    // For a TDAP panel this overrides any earlier assignment in this iteration. A
                    // TDAP panel with a valid meter but stale live data still ends up unconfirmed.
                    panelVM.IsConfirmUUTValue = panelVM.LiveDataTime > liveDataLimitTime;
                }
            }
            IsOpenDataInputPanel = !flag;
        }

        /// <summary>
        /// 判断是否所有被测仪器都可以进行通讯，逻辑为：UUT中的多用表不能为空、UUTTestPanels不能为空
        /// </summary>
        private bool IsAllCanCommunicate()
        {
            // An empty or null panel list counts as unable to communicate, so the manual-wait loop
            // in CalibratePointsForCurrentCycle does not treat it as fully automatic.
            if (UUTTestPanels == null || UUTTestPanels.Count == 0)
                return false;

            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                PressureSensorTestPanelViewModel panelVM = UUTTestPanels[i] as PressureSensorTestPanelViewModel;
                // Unlike OpenDataInputPanel, this check looks at neither IsValidMultimeter nor
                // IsTDAPDevice. Any panel without a real, non-virtual multimeter connection, TDAP
                // panels included, makes the whole result false.
                if (panelVM.WorkingMultimeter == null || panelVM.WorkingMultimeter.CommInstance == null || panelVM.WorkingMultimeter.CommInstance.IsVirtualed)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 执行检定前的操作
        /// </summary>
        protected override bool BeforeCalibrationProcess()
        {
            // Runs the base preparation. When a real multiplex switch is configured, it then
            // clears every panel's IsCollectingData so no panel starts the run still marked as
            // mid-collection from an interrupted switch read.
            base.BeforeCalibrationProcess();

            //如果启用压力变送器通道切换开关，则复位所有面板的采集状态
            if (this.WorkingPressureMultiplexSwitch != null && !this.WorkingPressureMultiplexSwitch.CommInstance.IsVirtualed)
            {
                foreach (PressureSensorTestPanelViewModel t in this.UUTTestPanels)
                {
                    t.IsCollectingData = false;
                }
            }

            return true;
        }

        /// <summary>
        /// 执行模拟监控压力传感器并自动采集被测数据
        /// </summary>
        public override void CalibrationProcess()
        {
            try
            {
                // Status is set first so the navigation getters and every polling loop below see
                // an active run.
                ProgramStatus = TestProgramStatus.Calibrating;
                if (IsSupportScanTDAPDevice)
                {
                    // A new 100 ms timer is built for each run but not started here.
                    // CalibratePointsForCurrentCycle starts it per point once TDAP freshness
                    // tracking begins.
                    updateUUTLiveDataValidityTimerThread = new Timer(100);
                    updateUUTLiveDataValidityTimerThread.Elapsed += UpdateUUTLiveDataValidityTimerThread_Elapsed;
                }
                foreach (var t in UUTTestPanels)
                {
                    // Each panel's test data is reset before any point runs: the start date is
                    // now, the finish date is cleared, and every set point's timing fields are
                    // emptied so a repeat run does not show stale times.
                    JJG860_2015_TestData testData = t.UUTTestData as JJG860_2015_TestData;
                    testData.StartTestDate = DateTime.Now;
                    testData.FinishTestDate = null;

                    // All is used here only to visit elements. Both lambdas return true, so every
                    // final result and every set-point record is reached; a false return would
                    // stop the enumeration early.
                    testData.SetPointResult.All(spFinalResult =>                    //SetPointFinalResult
                    {
                        spFinalResult.SetPointDataList.All(spData =>            //SetPointData
                        {
                            // Chained assignment: it clears both the final result's finish date
                            // and the individual record's start date.
                            spFinalResult.FinishTestDate = spData.StartTestDate = null;
                            spData.TestElapsedTime = "";
                            return true;
                        });
                        return true;
                    });
                }

                PressureCalibrationProfile profile = CalibrationProfile;
                // CycleCount drives the outer loop. Setting PointCount raises the navigation
                // property notifications.
                CycleCount = profile.Cycles;
                PointCount = profile.Points.Count;

                for (int j = 0; j < CycleCount; j++)                            //加载
                {
                    // Pause and stop are checked both before and after each cycle. A request made
                    // between cycles takes effect without starting the next one, and a stop
                    // returns while the finally block still clears the controller state.
                    if (this.ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }

                    if (this.ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }

                    // CycleIndex is 1-based for display. Every test-data lookup in
                    // CalibratePointsForCurrentCycle uses CycleIndex - 1.
                    CycleIndex = j + 1;                                         //当前加/卸载次数
                    // -1 marks that no point of the new cycle has been selected yet. The stroke
                    // loop sets the real index.
                    this.PointIndex = -1;
                    // A compound range with ascending points and more than one negative set point
                    // is split into two segments. For example, with NegativeSetPointNumber 3 and
                    // five points, the first call covers indices 1 down to 0 in reverse order, and
                    // the second covers 2 through 4.
                    if (profile.Range.RangeType == PressureRangeType.Compound
                        && profile.isPointsInAscOrder() && profile.NegativeSetPointNumber > 1)              //压力检定点的顺序由高到低（如 2.5kPa   0.6kPa    0.2kPa    -1.6kPa    -2.1kPa）
                    {
                        // The isNegative flag only changes which over-pressure flag the descending
                        // first-point shortcut consults for this segment.
                        CalibratePointsForCurrentCycle(profile.NegativeSetPointNumber - 2, 0, true);
                        CalibratePointsForCurrentCycle(profile.NegativeSetPointNumber - 1, this.CalibrationProfile.Points.Count - 1, false);
                    }
                    else
                    {
                        // Every other profile runs all points as a single segment from index 0 to
                        // the last one.
                        CalibratePointsForCurrentCycle(0, this.CalibrationProfile.Points.Count - 1);
                    }

                    if (this.ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }

                    if (this.ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }
                }

                //先重新计算被测仪器数据（复检时有用），再计算所有的被测误差
                foreach (PressureSensorTestPanelViewModel t in UUTTestPanels)
                {
                    (t.UUTTestData as JJG860_2015_TestData).Calculate();
                }
                // The loop above recalculates every panel unconditionally. This loop then
                // recalculates again when IsValidData holds; otherwise, when IsValidSensorData
                // holds, it computes the sensor error. It stamps the finish date in either case.
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    var testPanel = UUTTestPanels[i];
                    JJG860_2015_TestData testData = testPanel.UUTTestData as JJG860_2015_TestData;
                    if (testData.IsValidData())
                        testData.Calculate();
                    //压力传感器输出信号单位可能有为电压，电阻、频率之类的，在此类情况下，需要从传送器抽象出来为压力传感器
                    else if (testData.IsValidSensorData())
                    {
                        // A fresh StringBuilder is passed and not read afterwards, so any text it
                        // collects is not used here.
                        testData.CalculateSensorError(new StringBuilder());
                    }
                    testData.FinishTestDate = DateTime.Now;
                }
                // Finished is only reached after every cycle completes. Early returns for Stopping
                // leave the status as the stop path set it.
                ProgramStatus = TestProgramStatus.Finished;
            }
            catch (Exception ex)
            {
                // Exceptions are logged only while the run was still active. Those raised while
                // finishing, stopping or already stopped are swallowed without a log entry.
                if (this.ProgramStatus != TestProgramStatus.Finished && this.ProgramStatus != TestProgramStatus.Stopped
                    && this.ProgramStatus != TestProgramStatus.Stopping)
                    Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                // Runs on every exit path, including stops, early returns and exceptions: it
                // closes the input dialog and clears the controller reading and both controller
                // state flags.
                IsOpenDataInputPanel = false;
                RealControllerValue = null;
                PressureControllerControlState = PressureControllerStableState = false;
            }
        }

        /// <summary>
        /// 一次加/卸载下的点检定
        /// </summary>
        /// <param name="startPointIndex">起始下标，第二个值是结束下标，如果起始下标>究结束下标其结果集会反序（这些下标是基于设置点集合）</param>
        /// <param name="endpointIndex"></param>
        /// <param name="isNegative">默认为false，为true时则代表上压时压力值为负值</param>
        private void CalibratePointsForCurrentCycle(int startPointIndex, int endpointIndex, bool isNegative = false)
        {
            // Pause and stop are checked on entry so that the second segment of a compound range
            // does not start after a request made during the first.
            if (this.ProgramStatus == TestProgramStatus.Pausing)
            {
                SetPauseStatus();
            }

            if (this.ProgramStatus == TestProgramStatus.Stopping)
            {
                return;
            }

            PressureCalibrationProfile profile = CalibrationProfile;
            // GetPoints returns the segment in index order, or reversed when startPointIndex is
            // greater than endpointIndex. A null result ends the segment without changing the
            // status.
            ObservableCollection<CalibrationPointInfo> currentPoints = profile.GetPoints(startPointIndex, endpointIndex);
            if (currentPoints == null)
                return;

            // Each segment runs ascending then descending. The descending pass walks the same list
            // backwards, so its first point is the last ascending one.
            var Strokes = new[] { TestStroke.Asc, TestStroke.Desc };
            foreach (var currStroke in Strokes)            //依次升压、降压
            {
                CurrStroke = currStroke;
                // i counts points handled in this stroke, 1-based. index is the position in
                // currentPoints and is moved before use: it starts at -1 for ascending and at
                // Count for descending. With three points, ascending visits 0, 1, 2 and descending
                // visits 2, 1, 0.
                int i = 0;
                int index = -1;
                if (currStroke == TestStroke.Desc)
                {
                    index = currentPoints.Count;
                }
                // The loop runs while the pre-incremented i stays within Count. Moving i and index
                // back by one repeats the current point, and moving them back by two returns to
                // the previous point.
                while (++i <= currentPoints.Count)
                {
                    //升压
                    if (currStroke == TestStroke.Asc)
                    {
                        index = index + 1;
                        // Previous is allowed from the second ascending point on. Next is index <
                        // Count, which holds for every index this loop visits.
                        _CanCalPreviousPoint = index > 0;
                        _CanCalNextPoint = index < currentPoints.Count;
                    }
                    else
                    {
                        // With DefaultDescEqualAsc, the whole descending stroke is skipped,
                        // because ascending collection already copies its readings into the
                        // descending fields.
                        if (DefaultDescEqualAsc)
                        {
                            break;
                        }

                        index = index - 1;
                        // When descending, previous is allowed for every point except the first
                        // descending one, Count - 1, and next while index is non-negative.
                        _CanCalPreviousPoint = index < currentPoints.Count - 1;
                        _CanCalNextPoint = index >= 0;
                    }

                    // Converts the position in the segment to an index into the profile points.
                    // For a reversed segment with start 1 and end 0, index 0 maps to PointIndex 1.
                    // For start 2 and end 4, index 1 maps to PointIndex 3.
                    this.PointIndex = startPointIndex > endpointIndex ? startPointIndex - index : index + startPointIndex;   //压力点下标与压力平台下标的不同之处

                    // The first descending point reuses the ascending reading when no
                    // over-pressure applies to this segment: the plain over-pressure flag for
                    // non-compound ranges, IsOverPressure2 for a compound negative segment, and
                    // IsOverPressure for a compound positive one. Arriving through
                    // CalPreviousPoint is excluded, so going back to this point measures it again.
                    if (currStroke == TestStroke.Desc && i == 1 && (!profile.IsOverPressure && !profile.IsComRange ||
                        (profile.IsComRange && ((!profile.IsOverPressure2 && isNegative) || (!profile.IsOverPressure && !isNegative))))
                        && this.ProgramStatus != TestProgramStatus.CalPreviousPoint)                //降压的第一点直接将升压的记录数据赋值给降压点数据
                    {
                        for (int j = 0; j < UUTTestPanels.Count; j++)
                        {
                            var testPanel = UUTTestPanels[j];
                            // GetSetPointData takes the zero-based cycle, so the first cycle reads
                            // slot 0.
                            RoundTripPressureSensorSetPointData dpgData = (testPanel.UUTTestData as JJG860_2015_TestData).SetPointResult[this.PointIndex].GetSetPointData(this.CycleIndex - 1);
                            dpgData.DescRefValue = dpgData.AscRefValue;
                            // Reference and UUT strings are rounded with the test data's own digit
                            // counts, which keeps them consistent with values stored by normal
                            // collection.
                            dpgData.DescRefValueString = DecimalDigitsRound.Round(dpgData.DescRefValue, dpgData.TestData.ReferenceDecimalDigits);
                            dpgData.DescUUTValue = dpgData.AscUUTValue;
                            dpgData.DescUUTValueString = DecimalDigitsRound.Round(dpgData.DescUUTValue, dpgData.TestData.UUTDecimalDigits);
                            dpgData.FinishTestDate = DateTime.Now;
                            dpgData.AssignmentData();
                        }
                        // continue skips pressure control and collection entirely for this turning
                        // point.
                        continue;
                    }

                    if (this.ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }

                    if (this.ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }

                    //如果压力标是无溯源状态，则弹出手动修改压力点输入框提示手动调节，即标压不到压力点时等待手动调节标压
                    if (!this.CalibrationProfile.IsReferenceJudgeStable)       
                    {
                        // When stability is not judged from the reference, a real pressure
                        // controller closes the manual dialog. Otherwise, with a real reference,
                        // the dialog closes only if every panel has a real multimeter connection.
                        if (this.WorkingPressureController != null && this.WorkingPressureController.CommInstance != null && !this.WorkingPressureController.CommInstance.IsVirtualed)
                        {
                            this.IsOpenDataInputPanel = false;
                        }
                        else if (this.WorkingReference != null && this.WorkingReference.CommInstance != null && !this.WorkingReference.CommInstance.IsVirtualed)      
                        {
                            bool flag = true;
                            for (int i2 = 0; i2 < this.UUTTestPanels.Count; i2++)
                            {
                                PressureSensorTestPanelViewModel panelVM = this.UUTTestPanels[i2] as PressureSensorTestPanelViewModel;
                                if (panelVM.WorkingMultimeter == null || panelVM.WorkingMultimeter.CommInstance == null || panelVM.WorkingMultimeter.CommInstance.IsVirtualed)
                                {
                                    flag = false;
                                    break;
                                }
                            }

                            if (flag)
                                this.IsOpenDataInputPanel = false;
                        }
                    }
                    else
                    {
                        // When stability is judged from the reference, a real reference alone is
                        // enough to close the dialog.
                        if (this.WorkingReference != null && this.WorkingReference.CommInstance != null && !this.WorkingReference.CommInstance.IsVirtualed)
                        {
                            this.IsOpenDataInputPanel = false;
                        }
                    }

                    //关闭压力输入框（手动调节压力点时）后，压力控制器需要重新调节到点，故状态还原为Calibrating
                    ProgramStatus = TestProgramStatus.Calibrating;
                    // The manual control value is the set point plus ManualControlPressureDiff. It
                    // feeds the manual control panel, which is hidden for the new point.
                    this.CurrentSetPoint = currentPoints[index];
                    this.ManualControlPressureValue = this.CurrentSetPoint.SetPoint + this.ManualControlPressureDiff;
                    this.IsShowManualControlPressurePanel = false;
                    testPointCount = 0;
                    //释放之前的点
                    for (int i2 = 0; i2 < this.UUTTestPanels.Count; i2++)
                    {
                        // Confirmations are cleared on every panel so the wait loop further down
                        // needs a fresh confirmation for this point. Non-TDAP panels are preloaded
                        // with the set point as their UUT value, while TDAP panels keep their last
                        // live value.
                        this.UUTTestPanels[i2].IsConfirmUUTValue = false;
                        if (this.UUTTestPanels[i2].IsTDAPDevice)
                        {
                            continue;
                        }
                        this.UUTTestPanels[i2].UUTValue = this.CurrentSetPoint.SetPoint;
                        Cal2Logger.Instance.Debug($"{i2}={UUTTestPanels[i2].UUTValue}");
                    }

                    for (int i2 = 0; i2 < this.UUTTestPanels.Count; i2++)
                    {
                        var testPanel = this.UUTTestPanels[i2];
                        JJG860_2015_TestData testData = testPanel.UUTTestData as JJG860_2015_TestData;
                        // Binds each panel to this point's record for the current cycle. Start and
                        // finish dates are reset only when ascending, so a descending reading
                        // keeps the ascending start time.
                        this.UUTTestPanels[i2].SelectedPressureSetPointData = testData.SetPointResult[this.PointIndex][this.CycleIndex - 1];
                        if (currStroke == TestStroke.Asc)
                        {
                            this.UUTTestPanels[i2].SelectedPressureSetPointData.StartTestDate = DateTime.Now;
                            this.UUTTestPanels[i2].SelectedPressureSetPointData.FinishTestDate = null;
                        }
                    }

                    // The current set point is passed in before control begins.
                    this.GetWorkingSolutionDevice(this.CurrentSetPoint);


                    // With a virtual reference, the simulated reference pressure is taken to equal
                    // the set point exactly.
                    if (this.WorkingReference != null && this.WorkingReference.CommInstance != null && this.WorkingReference.CommInstance.IsVirtualed)              //模拟模式当前真实压力设置压力控制器时点值
                    {
                        this.RealReferencePressure = new MetrologyBase.Pressure(this.CurrentSetPoint.SetPoint, this.CurrentSetPoint.Unit);
                    }

                    // The controller target uses the profile range's unit, while the simulated
                    // reference above uses the set point's own unit.
                    Pressure controlPressure = new Pressure(this.CurrentSetPoint.SetPoint, this.CalibrationProfile.Range.Unit.Name);         //业务逻辑是压力控制器的设置点要跟被试仪器当前点位保持一致

                    //step 1 -- 设置压力点

                    ControlPressureStatus status = this.ExecuteControlPressure(controlPressure, 200);
                    // Skip moves to the next point without collecting this one. Error ends the
                    // whole segment; CalibrationProcess then continues with its own status checks.
                    if (status == ControlPressureStatus.Skip)      //无压力控制器的情况
                    {
                        continue;
                    }
                    else if (status == ControlPressureStatus.Error)                    //控制压力点失败的情况
                    {
                        return;
                    }

                    //step 2 -- 一些需要的参数初始化
                    double tolerance_ref = double.NaN;                       //压力值偏差超出最大允许误差对应的标压的绝对误差包括正负范
                    // Both are seeded with NaN and fixed by the first panel. tolerance_ref keeps
                    // the smallest permitted error and currentToleranceRef the largest. For panel
                    // tolerances of 0.02 and 0.05, they end as 0.02 and 0.05. range ends as the
                    // last panel's range.
                    double currentToleranceRef = double.NaN;                 //压力值偏差超出最大允许误差对应的标压的绝对误差的绝对值
                    MetrologyBase.PressureRange range = MetrologyBase.PressureRange.Empty;          //被测仪器量程不能为空

                    foreach (var panel in this.UUTTestPanels)
                    {
                        var currentUUTInfo = panel.UUTInfo as PressureSensorInfo;
                        range = currentUUTInfo.Range;                                       //被测仪器量程
                        double currTolerance = currentUUTInfo.GetTolerance(this.CurrentSetPoint.SetPoint, double.NaN);
                        if (double.IsNaN(tolerance_ref) || tolerance_ref > currTolerance)   //取允许误差最小值作为参照
                            tolerance_ref = currTolerance;

                        if (double.IsNaN(currentToleranceRef) || currentToleranceRef < currTolerance)       //绝对误差绝对值最大且不为空
                            currentToleranceRef = currTolerance;
                    }

                    // flag2 becomes true only when the controller drops out of stability during
                    // the post-stability delay. It repeats the whole stability wait for the same
                    // point.
                    bool flag2 = false;
                    do
                    {
                        if (!this.CalibrationProfile.IsReferenceJudgeStable)      
                        //IsReferenceJudgeStable=true即查看标压是否满足稳定性判断，否则要等到压力控制器到点才继续采数
                        {
                            // Waits for a real controller to report stable on three consecutive
                            // 100 ms polls. Any unstable sample resets num to 0; a null or faulted
                            // reading leaves num unchanged. A stop returns, and any user command
                            // breaks out early.
                            if (this.WorkingPressureController != null && this.WorkingPressureController.CommInstance != null && !this.WorkingPressureController.CommInstance.IsVirtualed)
                            {
                                int num = 0;

                                do
                                {
                                    if (this.ProgramStatus == TestProgramStatus.Stopping)      //当用户点击停止操作时退出当前程序
                                    {
                                        return;
                                    }
                                    if (this.ProgramStatus == TestProgramStatus.Pausing || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                        this.ProgramStatus == TestProgramStatus.CalPreviousPoint || this.ProgramStatus == TestProgramStatus.CalNextPoint ||
                                        this.ProgramStatus == TestProgramStatus.CollectingData)
                                    {
                                        break;
                                    }
                                    DispatcherSleeper.Sleep(0.1);       //界面刷新时间100ms
                                    if (this.RealControllerValue != null && !this.RealControllerValue.IsFault)
                                    {
                                        if (this.RealControllerValue.ControlMode == PressureControlMode.Control || this.RealControllerValue.ControlMode == PressureControlMode.Control)
                                        {
                                            this.PressureControllerControlState = true;
                                        }

                                        if (!this.RealControllerValue.StableState)
                                            num = 0;
                                        else num++;
                                        this.PressureControllerStableState = this.RealControllerValue.StableState;
                                    }
                                }
                                while (this.RealControllerValue == null || !this.RealControllerValue.StableState || num < 3);          
                                //连续稳定3次认为达到稳定
                            }
                        }
                        else
                        {
                            //模拟模式下测试单台就是没有压力控制器
                            if (this.WorkingReference != null && this.WorkingReference.CommInstance != null && !this.WorkingReference.CommInstance.IsVirtualed)
                            {
                                // The permitted reference drift is the UUT span times
                                // StabilityParameter percent. For example, a span of 100 with
                                // StabilityParameter 0.05 gives 0.05. A new DataCollector is built
                                // per point with that limit, the data size limit and the
                                // collection time in seconds.
                                double referenceToleranceRef = range.GetSpan() * (this.CalibrationProfile.StabilityParameter * 0.01);//允许标压变化范围
                                this.BalanceInstance = new DataCollector(referenceToleranceRef,
                                    this.CalibrationProfile.LimitDataSize, new TimeSpan(0, 0, this.CalibrationProfile.LimitCollectionTime));

                                do
                                {
                                    if (this.ProgramStatus == TestProgramStatus.Stopping)
                                    {
                                        return;
                                    }
                                    if (this.ProgramStatus == TestProgramStatus.Pausing || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                        this.ProgramStatus == TestProgramStatus.CalPreviousPoint || this.ProgramStatus == TestProgramStatus.CalNextPoint ||
                                        this.ProgramStatus == TestProgramStatus.CollectingData)
                                    {
                                        break;
                                    }
                                    DispatcherSleeper.Sleep(0.1);

                                    if (this.RealControllerValue != null && !this.RealControllerValue.IsFault)
                                    {
                                        if (this.RealControllerValue.ControlMode == PressureControlMode.Control || this.RealControllerValue.ControlMode == PressureControlMode.Control)
                                        {
                                            this.PressureControllerControlState = true;
                                        }

                                        this.PressureControllerStableState = this.IsStableByReferenceJudge(tolerance_ref);
                                    }
                                }
                                // Keeps polling until the reference is judged stable against the
                                // tightest panel tolerance and is close enough to the set point.
                                // It also exits on a stop or any user command.
                                while (this.RealControllerValue == null || !this.PressureControllerStableState ||
                                !IsReferencePressureCloseToCurrentSetPoint(currentToleranceRef));
                            }
                        }
                        flag2 = false;
                        // In controller mode, a DelayAfterStablity of zero or less just yields and
                        // pumps the dispatcher once. A positive delay watches the controller at
                        // about 30 ms intervals for that many seconds; losing stability sets flag2
                        // and repeats the wait.
                        if (this.PressureControllerStableState)
                        {
                            if (!this.CalibrationProfile.IsReferenceJudgeStable)
                            {
                                //如果用户没有设置稳定后延时时间，则处理UI线程上的任务
                                if (GlobalParam.Instance.DelayAfterStablity <= 0)
                                {
                                    System.Threading.Thread.Sleep(0);
                                    DispatcherExtensions.DoEvents(System.Windows.Threading.Dispatcher.CurrentDispatcher);
                                }
                                //稳定后检查是否处于稳定状态
                                else
                                {
                                    DateTime startTime = DateTime.Now;
                                    do
                                    {
                                        if (this.ProgramStatus == TestProgramStatus.Stopping)
                                        {
                                            return;
                                        }
                                        if (this.ProgramStatus == TestProgramStatus.Pausing || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                            this.ProgramStatus == TestProgramStatus.CalPreviousPoint || this.ProgramStatus == TestProgramStatus.CalNextPoint ||
                                            this.ProgramStatus == TestProgramStatus.CollectingData)
                                        {
                                            break;
                                        }
                                        System.Threading.Thread.Sleep(0);
                                        System.Threading.Thread.Sleep(30);
                                        DispatcherExtensions.DoEvents(System.Windows.Threading.Dispatcher.CurrentDispatcher);

                                        if (!this.RealControllerValue.StableState)
                                        {
                                            flag2 = true;
                                            this.PressureControllerStableState = this.RealControllerValue.StableState;
                                            break;
                                        }
                                    }
                                    while ((DateTime.Now - startTime).TotalSeconds < GlobalParam.Instance.DelayAfterStablity);
                                }
                            }
                        }
                        else    //压力未达到稳定时，等待用户处理
                        {
                            // Reached when stability was not reached, for instance after a user
                            // command broke a wait. It polls every 200 ms until a user command
                            // arrives, until the input dialog opens while every panel can
                            // communicate, or until the device that would judge stability is
                            // missing or virtual.
                            while (true)
                            {
                                if (this.ProgramStatus == TestProgramStatus.Stopping ||
                                        this.ProgramStatus == TestProgramStatus.Pausing ||
                                        this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                        this.ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                                        this.ProgramStatus == TestProgramStatus.CalNextPoint ||
                                        this.ProgramStatus == TestProgramStatus.CollectingData)
                                {
                                    break;
                                }

                                if (IsAllCanCommunicate())
                                {
                                    if (this.IsOpenDataInputPanel)      //弹出数据输入框则退出
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    if (!this.CalibrationProfile.IsReferenceJudgeStable)
                                    {
                                        if (this.WorkingPressureController == null || this.WorkingPressureController.CommInstance == null || this.WorkingPressureController.CommInstance.IsVirtualed)
                                        {
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        if (this.WorkingReference == null || this.WorkingReference.CommInstance == null || this.WorkingReference.CommInstance.IsVirtualed)
                                        {
                                            break;
                                        }
                                    }
                                }

                                DispatcherSleeper.Sleep(0.2);
                            }
                        }
                    }
                    while (flag2);

                    // Stopping exits here before any status-based rewinding, so nothing is written
                    // for the interrupted point.
                    if (this.ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }

                    //采数环节中接收到程序暂停或者重新检定时，指针重新退回
                    if (this.ProgramStatus == TestProgramStatus.Pausing || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                    {
                        // Pause or redo rewinds index and i by one, so the loop's next step lands
                        // on the same point again. For example, ascending index 2 becomes 1 and is
                        // incremented back to 2.
                        if (currStroke == TestStroke.Asc)
                            index--;
                        else
                            index++;
                        i--;
                        continue;
                    }

                    //采数风格按顺序或逆序，需要依据接收到按钮来判断——改变i的值影响每次加载数据的顺序
                    else if (this.ProgramStatus == TestProgramStatus.CalNextPoint)
                    {

                    }
                    else if (this.ProgramStatus == TestProgramStatus.CalPreviousPoint)
                    {
                        // Ascending moves back two because the loop moves forward one. For
                        // example, index 2 and i 3 become 0 and 1, and the next pass handles index
                        // 1 with i 2. At index 0 nothing changes and the current point is
                        // collected.
                        if (currStroke == TestStroke.Asc)
                        {
                            if (index > 0)
                            {
                                index -= 2;
                                i -= 2;
                                continue;
                            }

                        }
                        else
                        {
                            // When descending, previous means a higher index, so index goes up by
                            // two. At the first descending point the current point is collected
                            // instead.
                            if (index < currentPoints.Count - 1)
                            {
                                index += 2;
                                i -= 2;
                                continue;
                            }
                        }

                    }

                    //采数过程
                    if (this.ProgramStatus != TestProgramStatus.CollectingData)
                    {
                        // If the user had already switched to CollectingData, existing
                        // confirmations are kept; otherwise each panel must confirm again.
                        for (int num2 = 0; num2 < this.UUTTestPanels.Count; num2++)
                        {
                            this.UUTTestPanels[num2].IsConfirmUUTValue = false;
                        }
                    }

                    // CalNextPoint has to be captured before the status is overwritten with
                    // CollectingData on the next line.
                    bool isCalNextPoint = this.ProgramStatus == TestProgramStatus.CalNextPoint;
                    this.ProgramStatus = TestProgramStatus.CollectingData;
                    // A descending zero set point first waits in IsZero for the reference to
                    // settle within tolerance.
                    if (currStroke == TestStroke.Desc && this.CurrentSetPoint?.SetPoint == 0)
                    {
                        IsZero();
                    }


                    //模拟条件下设置压力传感器实际值（而不是使用压力控制器设置点值）
                    bool autoReadingUUTData2 = true;
                    // autoReadingUUTData2 becomes false if any non-TDAP panel lacks a valid
                    // multimeter, and that opens the manual input panel after the loop.
                    for (int num2 = 0; num2 < this.UUTTestPanels.Count; num2++)
                    {
                        var testPanel = this.UUTTestPanels[num2] as PressureSensorTestPanelViewModel;
                        var testData = this.UUTTestPanels[num2].UUTTestData as JJG860_2015_TestData;
                        RoundTripPressureSensorSetPointData dpgData = testData.SetPointResult[this.PointIndex][this.CycleIndex - 1];
                        if (this.UUTTestPanels[num2].IsTDAPDevice)
                        {
                            continue;
                        }

                        // In multiplex switch mode each panel is read through its channel now. On
                        // CalNextPoint, default values are filled and confirmed instead of
                        // switching.
                        if (this.EnabledPressureMultiplexSwitch_MoreThenOneUUT || this.IsShowPressureMultiplexSwitchPanel)
                        {
                            if (!isCalNextPoint)
                                ReadPressureMultiplexSwitchUUTData(testPanel, dpgData, currStroke);
                            else
                                GoNextPointConfirmDataInput(currStroke);
                        }

                        if (testPanel.IsValidMultimeter)
                        {
                            testPanel.IsConfirmUUTValue = true;        //读到程控值就设置为true
                        }
                        else
                        {
                            // Without a valid meter, the expected output for the set point from
                            // PressureToEMF is shown as the starting value for manual entry, left
                            // unconfirmed.
                            testPanel.UUTValue = (testPanel.UUTInfo as PressureSensorInfo).PressureToEMF(this.CurrentSetPoint.SetPoint);
                            testPanel.IsConfirmUUTValue = false;
                            autoReadingUUTData2 = false;
                        }


                        if (currStroke == TestStroke.Asc)
                        {
                            // With a virtual reference, only the first panel seeds the simulated
                            // reference: from the previously recorded ascending reference when one
                            // exists, otherwise from the set point. A previously recorded UUT
                            // value is restored so a repeated point shows its last reading.
                            if (this.WorkingReference != null && this.WorkingReference.CommInstance != null && this.WorkingReference.CommInstance.IsVirtualed)
                            {
                                if (num2 == 0)      //初始化为第一个
                                {
                                    if (double.IsNaN(dpgData.AscRefValue))
                                        this.RealReferencePressure = new MetrologyBase.Pressure(this.CurrentSetPoint.SetPoint, this.CurrentSetPoint.Unit);
                                    else
                                        this.RealReferencePressure = new MetrologyBase.Pressure(dpgData.AscRefValue, this.CurrentSetPoint.Unit);
                                }
                            }
                            if (!double.IsNaN(dpgData.AscUUTValue))       //如果已有上次的UUT值
                                testPanel.UUTValue = dpgData.AscUUTValue;
                        }
                        else
                        {
                            if (this.WorkingReference != null && this.WorkingReference.CommInstance != null && this.WorkingReference.CommInstance.IsVirtualed)
                            {
                                if (num2 == 0)      //初始化为第一个
                                {
                                    if (double.IsNaN(dpgData.DescRefValue))
                                        this.RealReferencePressure = new MetrologyBase.Pressure(this.CurrentSetPoint.SetPoint, this.CurrentSetPoint.Unit);
                                    else
                                        this.RealReferencePressure = new MetrologyBase.Pressure(dpgData.DescRefValue, this.CurrentSetPoint.Unit);
                                }
                            }
                            if (!double.IsNaN(dpgData.DescUUTValue))      //如果已有上次的UUT值
                                testPanel.UUTValue = dpgData.DescUUTValue;
                        }
                    }
                    // Opens the manual panel once, after all panels are prepared, so it sees every
                    // preset value.
                    if (!autoReadingUUTData2)
                    {
                        InitDataInputPanel();
                        this.IsOpenDataInputPanel = true;
                    }

                    if (IsSupportScanTDAPDevice)
                    {
                        // TDAP panels are marked invalid with a zero wait time. liveDataLimitTime
                        // is set to now, so only data arriving after this moment counts, and then
                        // the timer starts confirming panels as fresh data arrives.
                        UUTTestPanels.Where(t => t.IsTDAPDevice).ForEach(t =>
                        {
                            t.IsLiveDataValid = false;
                            t.WaiteForTime = TimeSpan.Zero;
                        });
                        liveDataLimitTime = DateTime.Now;
                        this.VerifyingLiveDataValidity = true;
                        updateUUTLiveDataValidityTimerThread.Start();
                    }


                    //等待人工输入被检的值（采数环节中的关键部分）
                    {
                        // Waits until every panel is confirmed, from any source: meter, switch
                        // read, timer or manual dialog. A stop returns without saving; pause,
                        // redo, previous and next break out. Controller state is refreshed every
                        // 200 ms while waiting.
                        autoReadingUUTData2 = true;
                        do
                        {
                            if (this.ProgramStatus == TestProgramStatus.Stopping)       //该逻辑是表示用于突然不采集数据了：直接退出到上层待机中
                                return;

                            //如果程序暂停、重做当前点、采样上一点、采集下一点，退出
                            if (this.ProgramStatus == TestProgramStatus.Pausing || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                this.ProgramStatus == TestProgramStatus.CalPreviousPoint || this.ProgramStatus == TestProgramStatus.CalNextPoint)
                            {
                                break;
                            }

                            if (this.WorkingPressureController != null && !this.WorkingPressureController.CommInstance.IsVirtualed)
                            {
                                if (this.RealControllerValue != null && !this.RealControllerValue.IsFault)
                                {
                                    if (this.RealControllerValue.ControlMode == PressureControlMode.Control)
                                    {
                                        this.PressureControllerControlState = true;
                                    }

                                }
                            }

                            if (!this.CalibrationProfile.IsReferenceJudgeStable)
                            {
                                if (this.RealControllerValue != null)
                                    this.PressureControllerStableState = this.RealControllerValue.StableState;
                            }
                            else
                            {
                                if (this.BalanceInstance != null)
                                    this.PressureControllerStableState = this.IsStableByReferenceJudge(tolerance_ref);
                            }
                            DispatcherSleeper.Sleep(0.2);


                            autoReadingUUTData2 = true;
                            for (int num = 0; num < this.UUTTestPanels.Count; num++)
                            {
                                if (!this.UUTTestPanels[num].IsConfirmUUTValue)
                                {
                                    autoReadingUUTData2 = false;
                                    break;
                                }
                            }

                        }
                        while (!autoReadingUUTData2);

                        // Environment readings are fetched into the profile once the wait ends,
                        // whatever the reason it ended.
                        DataAccess.GlobalDAO.GetEnvironmentRealInfo(this.CalibrationProfile);
                    }

                    //采集环节为什么退出：如果是暂停，则重新开始的返回点记住，并执行自减操作
                    if (this.ProgramStatus == TestProgramStatus.Pausing || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                    {
                        if (currStroke == TestStroke.Asc)
                            index--;
                        else
                            index++;
                        i--;
                        continue;
                    }
                    //逻辑下一点
                    else if (this.ProgramStatus == TestProgramStatus.CalNextPoint)
                    {
                        // On next, defaults are filled and confirmed through ConfirmDataInput, and
                        // execution falls through to store the values as this point's result.
                        GoNextPointConfirmDataInput(currStroke);
                    }
                    //逻辑上一点
                    else if (this.ProgramStatus == TestProgramStatus.CalPreviousPoint)
                    {
                        if (currStroke == TestStroke.Asc)
                        {
                            if (index > 0)
                            {
                                index -= 2;
                                i -= 2;
                                continue;
                            }

                        }
                        else
                        {
                            if (index < currentPoints.Count - 1)
                            {
                                index += 2;
                                i -= 2;
                                continue;
                            }
                        }
                    }

                    //采数完成将数据设置到被检仪器，并直接按默认配置进行误差计算
                    for (int num2 = 0; num2 < this.UUTTestPanels.Count; num2++)
                    {
                        // Stores the reference pressure and each panel's UUT value into the
                        // stroke's fields. With DefaultDescEqualAsc, it copies the ascending
                        // values, strings included, into the descending ones, then recalculates
                        // and stamps the finish date.
                        var spData = (this.UUTTestPanels[num2].UUTTestData as JJG860_2015_TestData).SetPointResult[this.PointIndex][this.CycleIndex - 1];

                        if (currStroke == TestStroke.Asc)
                        {
                            spData.AscRefValue = this.RealReferencePressure.P;
                            spData.AscRefValueString = DecimalDigitsRound.Round(spData.AscRefValue, spData.TestData.ReferenceDecimalDigits);
                            spData.AscUUTValue = this.UUTTestPanels[num2].UUTValue;
                            spData.AscUUTValueString = DecimalDigitsRound.Round(spData.AscUUTValue, spData.TestData.UUTDecimalDigits);
                            if (DefaultDescEqualAsc)
                            {
                                spData.DescRefValue = spData.AscRefValue;
                                spData.DescRefValueString = spData.AscRefValueString;
                                spData.DescUUTValue = spData.AscUUTValue;
                                spData.DescUUTValueString = spData.AscUUTValueString;
                            }
                        }
                        else
                        {
                            spData.DescRefValue = this.RealReferencePressure.P;
                            spData.DescRefValueString = DecimalDigitsRound.Round(spData.DescRefValue, spData.TestData.ReferenceDecimalDigits);
                            spData.DescUUTValue = this.UUTTestPanels[num2].UUTValue;
                            spData.DescUUTValueString = DecimalDigitsRound.Round(spData.DescUUTValue, spData.TestData.UUTDecimalDigits);
                        }

                        spData.AssignmentData();
                        spData.Calculate();
                        spData.FinishTestDate = DateTime.Now;
                    }

                    // The timer runs only for the duration of a single point's collection.
                    if (updateUUTLiveDataValidityTimerThread != null)
                    {
                        updateUUTLiveDataValidityTimerThread.Stop();
                        VerifyingLiveDataValidity = false;
                    }

                    // After an ascending reading, the profile decides whether this point index
                    // needs an over-pressure step. Status changes during it are handled with the
                    // same rewind rules as collection.
                    if (currStroke == TestStroke.Asc && profile.RequiredExecuteOverPressureOfJJG(this.PointIndex))          //判断是否需要执行超压
                    {
                        OverPressureInfo overPressureInfo = this.ExecuteOverPressure();

                        //1-- 超压引起的中断解析
                        if (this.ProgramStatus == TestProgramStatus.Pausing || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            if (currStroke == TestStroke.Asc)
                                index--;
                            else
                                index++;
                            i--;
                            continue;
                        }


                        //2-- 记录超压情况
                        else if (this.ProgramStatus == TestProgramStatus.CalNextPoint)
                        {

                        }
                        else if (this.ProgramStatus == TestProgramStatus.CalPreviousPoint)
                        {
                            if (currStroke == TestStroke.Asc)
                            {
                                if (index > 0)
                                {
                                    index -= 2;
                                    i -= 2;
                                    continue;
                                }

                            }
                            else
                            {
                                if (index < currentPoints.Count - 1)
                                {
                                    index += 2;
                                    i -= 2;
                                    continue;
                                }
                            }
                        }

                        // Only automatic over-pressure is recorded. The same OverPressureInfo
                        // instance is added to every panel's record list, which is created on
                        // first use.
                        if (overPressureInfo != null && overPressureInfo.IsAutoOverPressure)
                        {
                            for (int k = 0; k < this.UUTTestPanels.Count; k++)
                            {
                                var testPanel = this.UUTTestPanels[k];
                                var testData = testPanel.UUTTestData as JJG860_2015_TestData;
                                if (testData.OverPressureRecord == null)
                                    testData.OverPressureRecord = new System.Collections.Generic.List<OverPressureInfo>();
                                testData.OverPressureRecord.Add(overPressureInfo);
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// 根据精度检验方向将数据设置到各个引导模块的压力传感器面板
        /// </summary>
        private void GoNextPointConfirmDataInput(TestStroke currStroke)
        {
            // Fills each panel for a skip to the next point. In switch mode, the reference is the
            // set point and the UUT value is its expected output, confirmed only with a valid
            // meter. TDAP panels are confirmed only with a valid meter. Other panels are confirmed
            // with a meter or else given the expected output. ConfirmDataInput(true) runs last.
            for (int k = 0; k < this.UUTTestPanels.Count; k++)
            {
                PressureSensorTestPanelViewModel panelVM = this.UUTTestPanels[k] as PressureSensorTestPanelViewModel;

                if (this.EnabledPressureMultiplexSwitch_MoreThenOneUUT)
                {
                    if (panelVM.IsValidMultimeter)
                    {
                        panelVM.RefValue = this.CurrentSetPoint.SetPoint;        //用户手动输入时对于进行点的设置
                        panelVM.UUTValue = (panelVM.UUTInfo as PressureSensorInfo).PressureToEMF(this.CurrentSetPoint.SetPoint);
                        panelVM.IsConfirmUUTValue = true;
                    }
                    else
                    {
                        panelVM.RefValue = this.CurrentSetPoint.SetPoint;
                        panelVM.UUTValue = (panelVM.UUTInfo as PressureSensorInfo).PressureToEMF(this.CurrentSetPoint.SetPoint);
                    }
                }
                else if (panelVM.UUTInfo.IsTDAPDevice)
                {
                    if (panelVM.IsValidMultimeter)
                        panelVM.IsConfirmUUTValue = true;
                }
                else
                {
                    if (panelVM.IsValidMultimeter)
                        panelVM.IsConfirmUUTValue = true;
                    else
                        panelVM.UUTValue = (panelVM.UUTInfo as PressureSensorInfo).PressureToEMF(this.CurrentSetPoint.SetPoint);
                }
            }
            this.ConfirmDataInput(true);
        }

        /// <summary>
        /// 判断标准压力是否已接近当前检定点，以量程跨度的相对误差为依据
        /// </summary>
        /// <param name="maxTolerance">最大误差</param>
        public override bool IsReferencePressureCloseToCurrentSetPoint(double maxTolerance)
        {
            // The range comes from the first panel, cast to PressureGaugeInfo, and is used for
            // every panel.
            MetrologyBase.PressureRange range = (this.UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range;

            if (this.CurrentSetPoint != null && this.RealReferencePressure != null)
            {
                Pressure controlPressure = new Pressure(this.CurrentSetPoint.SetPoint, this.CalibrationProfile.Range.Unit.Name);
                // The limit is AllowDeviationParameter percent of the span, or
                // NegativeAllowDeviationParameter percent for negative set points when that option
                // is enabled. For example, span 100 and 0.5 give 0.5, so a set point of 10 with a
                // reference of 10.3 is close. The maxTolerance argument is not read.
                double validaterTolerance = this.CalibrationProfile.AllowDeviationParameter * 0.01; //允许误差的相对误差范围
                validaterTolerance *= range.GetSpan();      //量程跨度乘以相对误差得到绝对误差
                if (this.CalibrationProfile.IsEnableNegativeAllowDeviationParameter && this.CurrentSetPoint.SetPoint < 0)
                {
                    validaterTolerance = this.CalibrationProfile.NegativeAllowDeviationParameter * 0.01;    //允许误差的相对误差范围
                    validaterTolerance *= range.GetSpan();      //量程跨度乘以相对误差得到绝对误差
                }

                return Math.Abs((controlPressure - this.RealReferencePressure).P) <= validaterTolerance;
            }
            // Without a current set point or a reference reading, the pressure is never considered
            // close, which keeps the reference-judged wait loop polling.
            return false;
        }

        private bool SetCurrentChannelNum(int number)
        {
            // Accepts channels 1 through PressureMultiplexSwitchChannelNums. With 8 channels, 0
            // and 9 are rejected. In test mode a valid number succeeds without touching the
            // device.
            if (number < 1 || number > this.PressureMultiplexSwitchChannelNums)
                return false;

            if (Cal2.Device.Base.SystemTestDevice.IsTestMode)  //模拟模式下不验证
            {
                return true;
            }
            else
                return (this.WorkingPressureMultiplexSwitch.CommInstance as IPressureSwitchOfSetChannel).SetChannel(number, 0);
        }

        /// <summary>
        /// The parallel collector takes priority; the multimeter loop is used only when no parallel
        /// collector is configured.
        /// </summary>
        public override void ReadUUTLiveData()
        {
            //并口采集仪
            if (this.WorkingParallelCollector != null)
            {
                ReadParallelCollectorUUTLiveData();
            }
            else
            {
                ReadMultimeterUUTLiveData();
            }
        }

        /// <summary>
        /// 并口采集仪时的回读模式
        /// </summary>
        public override void ReadParallelCollectorUUTLiveData()
        {
            // Runs until the program is finished, stopping or stopped, polling every 100 ms.
            // Values are read only while adjusting, while a set point is active, or while
            // exercising with an exercise point.
            while (true)
            {
                //如果状态程序完成或已停止，则退出该逻辑
                if (this.ProgramStatus == TestProgramStatus.Finished ||
                    this.ProgramStatus == TestProgramStatus.Stopping ||
                    this.ProgramStatus == TestProgramStatus.Stopped)
                    break;

                System.Threading.Thread.Sleep(100);                     //休眠100毫秒，每秒采集10次

                try
                {
                    if (this.IsStartAdjustment || this.CurrentSetPoint != null ||
                        this.ProgramStatus == TestProgramStatus.Exercising && this.CurrentExerciseSetPoint != null)
                    {
                        // A virtual collector connection produces no readings in this loop.
                        if (this.WorkingParallelCollector.CommInstance != null && !this.WorkingParallelCollector.CommInstance.IsVirtualed)
                        {
                            IParallelCollector t1 = this.WorkingParallelCollector.CommInstance as IParallelCollector;

                            List<ParallelCollectorBoardInfo> parallelCollectorBoardInfoes = new List<ParallelCollectorBoardInfo>();

                            // Board info is fetched once per tick and shared by all panels. In
                            // test mode the list stays empty, because the synthetic branch never
                            // reads it.
                            if (!Cal2.Device.Base.SystemTestDevice.IsTestMode)
                            {
                                parallelCollectorBoardInfoes = (this.WorkingParallelCollector.CommInstance as IParallelCollector).GetAllBoardInfo();
                            }

                            foreach (PressureSensorTestPanelViewModel panel in this.UUTTestPanels)
                            {
                                if (panel.IsTDAPDevice)
                                    continue;
                                if (Cal2.Device.Base.SystemTestDevice.IsTestMode)
                                {
                                    // A new Random seeded with the current millisecond is created
                                    // per panel. Each synthetic value is the active target plus up
                                    // to 0.01, rounded to 4 places.
                                    Random random = new Random(System.DateTime.Now.Millisecond);
                                    double uutValue = 0;
                                    if (this.IsStartAdjustment)
                                        uutValue = Math.Round(this.ManualControlPressureValue + random.NextDouble() * 0.01, 4);
                                    else if (this.CurrentSetPoint != null)
                                        uutValue = Math.Round(this.CurrentSetPoint.SetPoint + random.NextDouble() * 0.01, 4);
                                    else if (this.ProgramStatus == TestProgramStatus.Exercising && this.CurrentExerciseSetPoint != null)
                                        uutValue = Math.Round(this.CurrentExerciseSetPoint.SetPoint + random.NextDouble() * 0.01, 4);

                                    //模拟时计算结果需要实时更新
                                    var info = panel.UUTInfo as PressureSensorInfo;
                                    panel.RefValue = this.RealReferencePressure.P;
                                    panel.UUTValue = uutValue;
                                    panel.UUTValueString = panel.UUTValue.ToString();
                                }
                                else
                                {
                                    var info = panel.UUTInfo as PressureSensorInfo;

                                    int pointsNum = DecimalDigitsRound.GetDataDigits(info.Resolution);
                                    try
                                    {
                                        panel.RefValue = this.RealReferencePressure.P;   //标压的值


                                        // The reference string carries one decimal more than the
                                        // UUT string derived from the resolution.
                                        if (!double.IsNaN(panel.RefValue))
                                            panel.RefValueString = panel.RefValue.ToString(string.Format("F{0}", pointsNum + 1));

                                        //电压、湿度测量类型时按单位换算
                                        if (panel.SelectedParallelCollectorBoardParameterInfo.MeasureType.ID == 20 ||
                                            panel.SelectedParallelCollectorBoardParameterInfo.MeasureType.ID == 30 ||
                                            panel.SelectedParallelCollectorBoardParameterInfo.MeasureType.ID == 40 ||
                                            panel.SelectedParallelCollectorBoardParameterInfo.MeasureType.ID == 50)
                                        {
                                            // For the measure type IDs listed above, the channel
                                            // value is divided by 1000 only when the panel unit is
                                            // exactly V; otherwise it is used as read.
                                            if (panel.UUTUnitString == "V")
                                            {
                                                // The board and the channel are both found by
                                                // position. A missing one makes First throw, which
                                                // the surrounding empty catch absorbs, so that panel
                                                // keeps its previous value for this tick.
                                                panel.UUTValue = parallelCollectorBoardInfoes.Where(t => t.Position == panel.SelectedParallelCollectorBoardParameterInfo.Positioin)
                                                    .First()
                                                    .ChannelInfoList
                                                    .Where(p => p.Positioin == panel.SelectedParallelCollectorChannelParameterInfo.Positioin).First().Value / 1000.00;
                                            }
                                            else
                                            {
                                                panel.UUTValue = parallelCollectorBoardInfoes.Where(t => t.Position == panel.SelectedParallelCollectorBoardParameterInfo.Positioin)
                                                    .First()
                                                 .ChannelInfoList
                                                 .Where(p => p.Positioin == panel.SelectedParallelCollectorChannelParameterInfo.Positioin).First().Value;
                                            }
                                        }
                                        else
                                        {
                                            panel.UUTValue = parallelCollectorBoardInfoes.Where(t => t.Position == panel.SelectedParallelCollectorBoardParameterInfo.Positioin)
                                                    .First()
                                                 .ChannelInfoList
                                                 .Where(p => p.Positioin == panel.SelectedParallelCollectorChannelParameterInfo.Positioin).First().Value;
                                        }

                                        panel.UUTValueString = panel.UUTValue.ToString(string.Format("F{0}", pointsNum));
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }
                }
                catch (System.Threading.ThreadAbortException)
                {
                    // Thread abort and UserException end the loop. Any other exception goes
                    // through the logging condition below and the loop continues.
                    return;
                }
                catch (UserException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    if (!(this.ProgramStatus == TestProgramStatus.Finished ||
                    this.ProgramStatus == TestProgramStatus.Stopped) ||
                    this.ProgramStatus != TestProgramStatus.Stopping)
                        Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        /// <summary>
        /// 万用表回读模式
        /// </summary>
        public override void ReadMultimeterUUTLiveData()
        {
            // Same polling scheme as the parallel collector loop, but each panel is read from its
            // own meter.
            while (true)
            {
                if (this.ProgramStatus == TestProgramStatus.Finished ||     //程序结束、停止退出
                    this.ProgramStatus == TestProgramStatus.Stopping ||
                    this.ProgramStatus == TestProgramStatus.Stopped)
                    break;

                System.Threading.Thread.Sleep(100);         //休眠100毫秒，每秒采集10次

                try
                {
                    if (this.IsStartAdjustment || this.CurrentSetPoint != null ||
                        this.ProgramStatus == TestProgramStatus.Exercising && this.CurrentExerciseSetPoint != null)     //启动调校、检定或试压的情况下走的逻辑
                    {
                        foreach (PressureSensorTestPanelViewModel panel in this.UUTTestPanels)
                        {
                            // Status is rechecked per panel so a stop takes effect part way
                            // through a sweep.
                            if (this.ProgramStatus == TestProgramStatus.Finished ||
                                this.ProgramStatus == TestProgramStatus.Stopping ||
                                this.ProgramStatus == TestProgramStatus.Stopped)
                            {
                                break;
                            }

                            PressureSensorInfo pressureGaugeInfo = panel.UUTInfo as PressureSensorInfo;
                            int pointsNum = DecimalDigitsRound.GetDataDigits(pressureGaugeInfo.Resolution);
                            // TDAP panels only get the reference refreshed here; their UUT values
                            // arrive through TDAPDevice_LiveDatasChanged.
                            if (panel.IsTDAPDevice)
                            {
                                panel.RefValue = this.RealReferencePressure.P;
                                if (!double.IsNaN(panel.RefValue))
                                    panel.RefValueString = panel.RefValue.ToString(string.Format("F{0}", pointsNum + 1));
                            }
                            else if (panel.IsValidMultimeter)                                          //表面其能自动读取且万用表可用
                            {
                                if (Cal2.Device.Base.SystemTestDevice.IsTestMode)       //模拟模式下点值
                                {
                                    Random random = new Random(System.DateTime.Now.Millisecond);      //模拟读到的数为调校值、检定点、压力控制器上的点而不是压力控制器上的值
                                    double uutValue = 0;
                                    if (this.IsStartAdjustment)
                                        uutValue = Math.Round(this.ManualControlPressureValue + random.NextDouble() * 0.01, 4);
                                    else if (this.CurrentSetPoint != null)
                                        uutValue = Math.Round(this.CurrentSetPoint.SetPoint + random.NextDouble() * 0.01, 4);
                                    else if (this.ProgramStatus == TestProgramStatus.Exercising && this.CurrentExerciseSetPoint != null)
                                        uutValue = Math.Round(this.CurrentExerciseSetPoint.SetPoint + random.NextDouble() * 0.01, 4);

                                    // In multiplex switch mode this loop only refreshes the
                                    // reference of unconfirmed panels. UUT readings come from
                                    // ReadPressureMultiplexSwitchUUTData, one channel at a time.
                                    if (this.EnabledPressureMultiplexSwitch_MoreThenOneUUT)
                                    {
                                        if (!panel.IsConfirmUUTValue)
                                        {
                                            panel.RefValue = this.RealReferencePressure.P;
                                        }
                                    }
                                    else
                                    {
                                        //模拟模式下计算结果需要实时更新
                                        panel.RefValueString = this.RealReferencePressure.PressureStringValue;
                                        panel.UUTValue = uutValue;
                                        panel.UUTValueString = panel.UUTValue.ToString(string.Format("F{0}", pointsNum));
                                    }
                                }
                                else
                                {
                                    if (this.EnabledPressureMultiplexSwitch_MoreThenOneUUT)
                                    {
                                        if (!panel.IsConfirmUUTValue)
                                        {
                                            panel.RefValue = this.RealReferencePressure.P;
                                        }
                                    }
                                    else
                                    {
                                        IMultimeter multimeter = panel.WorkingMultimeter.CommInstance as IMultimeter;
                                        panel.RefValue = this.RealReferencePressure.P;      //采数环节获取到标压
                                        // One measurement per tick. An empty result leaves the
                                        // previous UUT value and refreshes only the reference
                                        // string.
                                        PhysicalQuantity pq = multimeter.GetMeasurementValue();

                                        if (!pq.IsEmpty())
                                        {
                                            panel.UUTValue = pq.Value;
                                            panel.UUTValueString = panel.UUTValue.ToString(string.Format("F{0}", pointsNum));
                                        }
                                        else
                                        {
                                            panel.RefValueString = this.RealReferencePressure.PressureStringValue;
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
                catch (System.Threading.ThreadAbortException)
                {
                    return;
                }
                catch (UserException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    if (!(this.ProgramStatus == TestProgramStatus.Finished ||
                    this.ProgramStatus == TestProgramStatus.Stopped) ||
                    this.ProgramStatus != TestProgramStatus.Stopping)
                        Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        /// <summary>
        /// 初始化被测仪器采集设备
        /// </summary>
        public override void InitializeUUTTestPanel()
        {
            // Multimeters are assigned after the base initialization has run.
            base.InitializeUUTTestPanel();
            this.SetUUTMultimeters(); //初始化被采集的数据通道
        }

        /// <summary>
        /// 压力通道切换开关时，读取被测仪器点数据
        /// </summary>
        /// <param name="panel"></param>
        /// <param name="dpgData"></param>
        /// <param name="currStroke"></param>
        private void ReadPressureMultiplexSwitchUUTData(PressureSensorTestPanelViewModel panel,
            RoundTripPressureSensorSetPointData dpgData, TestStroke currStroke)
        {
            // Reads one panel through the multiplex switch. A TDAP panel, or one without a real
            // meter connection, is left untouched. A failed channel switch returns before anything
            // is recorded.
            if (panel.IsTDAPDevice)
                return;
            if (panel.WorkingMultimeter != null && panel.WorkingMultimeter.CommInstance != null && !panel.WorkingMultimeter.CommInstance.IsVirtualed)
            {
                PressureSensorInfo pressureGaugeInfo = panel.UUTInfo as PressureSensorInfo;
                int outPointNum = DecimalDigitsRound.GetDataDigits(pressureGaugeInfo.Resolution);
                IMultimeter multimeter = panel.WorkingMultimeter.CommInstance as IMultimeter;

                if (multimeter != null)
                {
                    double value = double.NaN;
                    if (Cal2.Device.Base.SystemTestDevice.IsTestMode)
                    {
                        if (!SetPressureMultiplexSwitchChannel(panel))        //切换通道失败则退出
                        {
                            return;
                        }
                        // IsCollectingData is cleared only when the read completes below. Early
                        // returns leave it set until StopCalibration or BeforeCalibrationProcess
                        // resets it.
                        panel.IsCollectingData = true;

                        // Wait the program to catch up.
                        int loopCounter = (int)PJBCHCollectDelayTime * 1000 / 100;
                        // Waits PJBCHCollectDelayTime in 100 ms steps, polling pause, stop and
                        // next. The cast binds before the multiplication, so a delay of 2.7
                        // becomes 2 and gives 20 iterations.
                        while (loopCounter > 0)
                        {
                            loopCounter--;
                            System.Threading.Thread.Sleep(100);

                            if (this.ProgramStatus == TestProgramStatus.Pausing)
                            {
                                SetPauseStatus();
                            }

                            if (this.ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return;
                            }

                            // On next, defaults are confirmed and the read ends without recording
                            // anything, leaving the point to the caller's next-point handling.
                            if (this.ProgramStatus == TestProgramStatus.CalNextPoint)
                            {
                                GoNextPointConfirmDataInput(currStroke);
                                return;                         //返回到采数环节进行下一个点逻辑处理
                            }
                        }

                        Random random = new Random(System.DateTime.Now.Millisecond);
                        double uutValue = 0;            //模拟读到的数为调校值、检定点、压力控制器上的点而不是压力控制器上的值
                        if (this.IsStartAdjustment)
                            uutValue = Math.Round(this.ManualControlPressureValue + random.NextDouble() * 0.01, 4);
                        else if (this.CurrentSetPoint != null)
                            uutValue = Math.Round(this.CurrentSetPoint.SetPoint + random.NextDouble() * 0.01, 4);
                        else if (this.ProgramStatus == TestProgramStatus.Exercising && this.CurrentExerciseSetPoint != null)
                            uutValue = Math.Round(this.CurrentExerciseSetPoint.SetPoint + random.NextDouble() * 0.01, 4);


                        {
                            //模拟条件下采用RealReferencePressure值
                            double temp = this.RealReferencePressure.P;

                            // The test-mode branch writes the synthetic reading and the simulated
                            // reference straight into the stroke's fields and recalculates.
                            panel.IsConfirmUUTValue = true;
                            panel.RefValue = temp;
                            panel.UUTValue = uutValue;
                            panel.UUTValueString = uutValue.ToString();

                            if (currStroke == TestStroke.Asc)
                            {
                                dpgData.AscRefValue = temp;
                                dpgData.AscUUTValue = panel.UUTValue;
                                if (DefaultDescEqualAsc)
                                {
                                    dpgData.DescRefValue = dpgData.AscRefValue;
                                    dpgData.DescRefEMF = dpgData.AscRefEMF;
                                    dpgData.DescUUTValue = dpgData.AscUUTValue;
                                }
                            }
                            else
                            {
                                dpgData.DescRefValue = temp;
                                dpgData.DescUUTValue = panel.UUTValue;
                            }

                            dpgData.AssignmentData();
                            dpgData.Calculate();
                            dpgData.FinishTestDate = DateTime.Now;

                        }
                    }
                    else
                    {

                        if (!SetPressureMultiplexSwitchChannel(panel))        //切换通道失败则退出
                        {
                            return;
                        }
                        panel.IsCollectingData = true;

                        // The gear is reset when the current one is neither current nor voltage,
                        // when it is current while the unit contains V, or when it is voltage
                        // while the unit is mA, compared case-insensitively.
                        string unit = pressureGaugeInfo.OutputSignalUnit;
                        //设置测量环境
                        if (!(multimeter.PresentMeasuringGear is CurrentMeasuringGear || multimeter.PresentMeasuringGear is VoltageMeasuringGear) ||
                            (multimeter.PresentMeasuringGear is CurrentMeasuringGear && unit.ToUpper().Contains("V")) ||
                            (multimeter.PresentMeasuringGear is VoltageMeasuringGear && unit.ToUpper() == "MA"))
                        {
                            bool result = false;
                            // Loop-power meters keep loop power on without a multiplex switch.
                            // With a switch, loop power is turned off and additional power channel
                            // 0 is selected when the meter supports it.
                            if (multimeter is IMultimeterWithLoopPower)
                            {
                                if (!this.EnabledPressureMultiplexSwitch)           //非压力通道切换开关时
                                {
                                    result = (multimeter as IMultimeterWithLoopPower).SetMeasureGear(MeasuringGearBase.ParseByUnit(unit), true);    //4-20mA的仪器 电流模式 附加电源是开启的
                                }
                                else
                                {
                                    result = (multimeter as IMultimeterWithLoopPower).SetMeasureGear(MeasuringGearBase.ParseByUnit(unit), false); //都是4-20mA的电流，附加电源要关闭了
                                    IPressureTransmitterAdditionalPowerSupply transmitter = multimeter as IPressureTransmitterAdditionalPowerSupply;
                                    if (transmitter != null)
                                    {
                                        transmitter.SetAdditionalPowersupply(0);     //附加电源通道，程序中从0开始
                                    }
                                }
                            }
                            else
                                result = multimeter.SetMeasureGear(MeasuringGearBase.ParseByUnit(unit));

                            // A failed gear change sets the prompt, shows it through the
                            // dispatcher, and returns without recording.
                            if (!result)
                            {
                                panel.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETMEASUREMENTTYPEFAILED");
                                DispatcherBeginInvoke(new Action(() =>
                                {
                                    ACalMessageBox.ShowError(panel.NoSupportMultimeterPrompt);
                                }));
                                return;
                            }
                        }

                        //等待程控变化
                        int loopCounter = (int)PJBCHCollectDelayTime * 1000 / 100;
                        while (loopCounter > 0)
                        {
                            loopCounter--;
                            System.Threading.Thread.Sleep(100);

                            if (this.ProgramStatus == TestProgramStatus.Pausing)
                            {
                                SetPauseStatus();
                            }

                            if (this.ProgramStatus == TestProgramStatus.Stopping)
                                return;

                            if (this.ProgramStatus == TestProgramStatus.CalNextPoint)
                            {
                                GoNextPointConfirmDataInput(currStroke);
                                return;
                            }
                        }

                        {
                            //获取标准压力器读数
                            value = this.RealReferencePressure.P;
                            // The panel is confirmed even if the measurement comes back empty; in
                            // that case its previous UUT value is what gets recorded.
                            panel.IsConfirmUUTValue = true;

                            //采数
                            PhysicalQuantity pq = multimeter.GetMeasurementValue();
                            if (!pq.IsEmpty())
                            {
                                panel.RefValue = value;
                                panel.UUTValue = pq.Value;
                                panel.UUTValueString = panel.UUTValue.ToString(string.Format("F{0}", outPointNum));
                            }
                        }
                    }

                    //读完之后更新数据并赋值给记录结果
                    if (currStroke == TestStroke.Asc)
                    {
                        // Ascending readings also derive the reference EMF through PressureToEMF.
                        // With DefaultDescEqualAsc, the descending fields mirror them, strings
                        // included.
                        dpgData.AscRefValue = value;
                        dpgData.AscRefEMF = pressureGaugeInfo.PressureToEMF(dpgData.AscRefValue);
                        dpgData.AscUUTValue = panel.UUTValue;
                        dpgData.AscUUTValueString = DecimalDigitsRound.Round(dpgData.AscUUTValue, dpgData.TestData.UUTDecimalDigits);
                        if (DefaultDescEqualAsc)
                        {
                            dpgData.DescRefValue = dpgData.AscRefValue;
                            dpgData.DescRefEMF = dpgData.AscRefEMF;
                            dpgData.DescUUTValue = dpgData.AscUUTValue;
                            dpgData.DescUUTValueString = dpgData.AscUUTValueString;
                        }
                    }
                    else
                    {
                        dpgData.DescRefValue = value;
                        dpgData.DescRefEMF = pressureGaugeInfo.PressureToEMF(dpgData.DescRefValue);
                        dpgData.DescUUTValue = panel.UUTValue;
                        dpgData.DescUUTValueString = DecimalDigitsRound.Round(dpgData.DescUUTValue, dpgData.TestData.UUTDecimalDigits);
                    }

                    dpgData.AssignmentData();
                    dpgData.Calculate();
                    dpgData.FinishTestDate = DateTime.Now;
                    panel.IsCollectingData = false;
                }
            }
        }

        /// <summary>
        /// 设置引导模块中的万用表，根据是否显示压力切换开关板触发
        /// </summary>
        public override void SetUUTMultimeters()
        {
            // Without any multimeters configured, no panel is assigned one.
            if (this.AllMultimeters == null || this.AllMultimeters.Count == 0)
                return;

            int index = 0;
            while (index < this.UUTTestPanels.Count)
            {
                // Panels that already have a meter keep it, and TDAP panels are skipped.
                if ((this.UUTTestPanels[index] as PressureSensorTestPanelViewModel).WorkingMultimeter != null)
                {
                    index++;
                    continue;
                }

                //TDAP设备不需要万用表
                if (this.UUTTestPanels[index].IsTDAPDevice)
                {
                    index++;
                    continue;
                }

                foreach (ConfigurableDevice multimeter in this.AllMultimeters)
                {
                    // With the switch panel shown, each meter is assigned in turn with no break,
                    // so the panel ends with the last one in AllMultimeters and all panels share
                    // it.
                    if (this.IsShowPressureMultiplexSwitchPanel)       //所有的UUT共享同一个万用表通道切换开关时
                    {
                        (this.UUTTestPanels[index] as PressureSensorTestPanelViewModel).WorkingMultimeter = multimeter;       //启用通道切换开关时
                    }
                    else
                    {
                        // Otherwise the first meter not already held by any panel, matched on ID
                        // and InnerConfigID, is assigned. With meters A and B and three panels,
                        // they get A, B and none.
                        if (this.UUTTestPanels.FirstOrDefault(
                            t => (t as PressureSensorTestPanelViewModel).WorkingMultimeter != null
                            && (t as PressureSensorTestPanelViewModel).WorkingMultimeter.ID == multimeter.ID
                            && (t as PressureSensorTestPanelViewModel).WorkingMultimeter.InnerConfigID == multimeter.InnerConfigID) == null)
                        {
                            (this.UUTTestPanels[index] as PressureSensorTestPanelViewModel).WorkingMultimeter = multimeter;       //未被其他被测仪器占用的万用表，一个被测仪器对应一个万用表
                            break;
                        }

                    }
                }
                index++;
            }
        }

        public override UUTTestPanelViewModelBase CreateUUTTestPanel(Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo uutInfo)
        {
            // Panels receive the test configuration and this view model as their owner.
            PressureSensorTestPanelViewModel ret = new PressureSensorTestPanelViewModel(uutInfo, base.TestConfiguration, this);
            return ret;
        }

        /// <summary>
        /// 批量添加UUT的方式添加UUT，同时会自动添加面板，为了适配旧的检定引导模块
        /// </summary>
        protected override void BatchNewUUT()
        {
            try
            {
                // Only a dialog result of true adds the chosen UUTs. Exceptions are handed to
                // ExceptionHelper rather than propagated.
                AddUUTViewModel vm = new AddUUTViewModel(this.TestConfiguration);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        protected override void BatchNewUUT(ObservableCollection<DomainModel.UUT> uutList)
        {
            try
            {
                // Same flow as the parameterless overload, but the dialog is prefilled with the
                // given list.
                AddUUTViewModel vm = new AddUUTViewModel(uutList);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        protected override void UserPluginDUTInfoSupplement(UserPlugin.UUTResponseMsg uutMsg)
        {
            try
            {
                // Prefills the dialog with the plugin's UUT list and unique numbers; the extra
                // flag is passed as true.
                AddUUTViewModel vm = new AddUUTViewModel(uutMsg.UUTList, uutMsg.UniqueNoList, true);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }

        }

        public override bool AddUUT(DomainModel.UUT uut)
        {
            // AddUUTPanel is handed to the edit dialog as its refresh delegate.
            RefreshUUTHandler refreshUUT = AddUUTPanel;
            EditUUTViewModel vm = new EditUUTViewModel(uut, refreshUUT, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),   //新增被试仪器
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false
            };
            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", vm, this.View, MyWindow);
            if (result.HasValue && result.Value)
            {
                // A missing resolution only raises a warning; the UUT is still added.
                if (!vm.UUT.Resolution.HasValue)
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                // Single mode adds one panel. Batch mode adds one panel per UUT in BatchUUTList
                // when the list is non-empty.
                if (!vm.IsBatchMode)                //非批量添加的情况
                {
                    AddUUTPanel(vm.UUT);
                }
                else
                {
                    if (vm.BatchUUTList != null && vm.BatchUUTList.Count > 0)
                    {
                        foreach (DomainModel.UUT t in vm.BatchUUTList)
                        {
                            AddUUTPanel(t);
                        }
                    }
                }
                // True means the dialog was confirmed, even in batch mode with an empty list.
                return true;
            }
            return false;
        }

        protected override void AddUUTPanel(DomainModel.Calibration.UUTInfo.UUTBaseInfo uut)
        {
            // Adding to UUTTestPanels triggers UUTTestPanels_CollectionChanged.
            PressureSensorTestPanelViewModel uutTestPanel = new PressureSensorTestPanelViewModel(uut, base.TestConfiguration, this);
            base.UUTTestPanels.Add(uutTestPanel);
        }

        /// <summary>
        /// 重写初始化被试万用表方法
        /// </summary>
        /// <returns></returns>
        protected override bool InitializeUUTReadingDevice()
        {
            try
            {
                //如果是并口采集仪直接返回TRUE
                if (this.EnabledParallelCollector)
                {
                    // With a parallel collector, every panel is marked valid without any per-panel
                    // checks.
                    foreach (PressureSensorTestPanelViewModel uutTestPanel in this.UUTTestPanels)
                    {
                        uutTestPanel.IsValidMultimeter = true;
                    }
                    return true;
                }

                foreach (PressureSensorTestPanelViewModel uutTestPanel in this.UUTTestPanels)
                {
                    PressureSensorTestPanelViewModel panelVM = uutTestPanel;
                    uutTestPanel.NoSupportMultimeterPrompt = "";

                    // TDAP panels keep their prompt cleared and are not checked against a meter.
                    if (uutTestPanel.IsTDAPDevice)
                    {
                        continue;
                    }

                    if (panelVM.WorkingMultimeter != null && panelVM.WorkingMultimeter.CommInstance != null && !panelVM.WorkingMultimeter.CommInstance.IsVirtualed)
                    {
                        var pressureGagueInfo = uutTestPanel.UUTInfo as PressureSensorInfo;               //被测点各种规格信息如变送器输出范围、单位等

                        //非调校且有检定方案时使用方案量程，否则使用被测仪器的量程
                        var deviceInitArg = new DeviceInitializationArgument();
                        // The profile range is used unless adjustment is running or no profile is
                        // loaded; in those cases the UUT's own range is used.
                        if (!this.IsStartAdjustment && this.CalibrationProfile != null)
                            deviceInitArg.UUTPressureRange = this.CalibrationProfile.Range;
                        else
                            deviceInitArg.UUTPressureRange = pressureGagueInfo.Range;

                        deviceInitArg.UUTType = this.TestConfiguration.UUTType;
                        deviceInitArg.InterfaceTypes = new List<Type>() { typeof(IMultimeter) };
                        deviceInitArg.WorkMode = GlobalParam.Instance.WorkMode;
                        panelVM.IsValidMultimeter = false;
                        IMultimeter multimeter = panelVM.WorkingMultimeter.CommInstance as IMultimeter;
                        // The meter decides whether it fits the range, the UUT type and the work
                        // mode. In switch panel mode, a panel also needs a non-zero channel.
                        panelVM.IsValidMultimeter = multimeter.IsMeetTestRequirements(deviceInitArg);           //实现接口ISolutionDevice的函数


                        //压力开关时，需要选择了通道

                        if (this.IsShowPressureMultiplexSwitchPanel)
                        {
                            panelVM.IsValidMultimeter &= (panelVM.ChannelNum != 0);
                        }

                        if (panelVM.IsValidMultimeter)                           //可以自动读数
                        {
                            if (!Cal2.Device.Base.SystemTestDevice.IsTestMode)   //非模拟回读模式下初始化各种参数
                            {
                                bool r = false;//设置测量档位是否成功
                                // A switch that detects its channel count automatically skips gear
                                // setting entirely. Loop-power meters follow the same power rules
                                // as the switch read.
                                if (this.CurrentWorkingPressureMultiplexSwitch?.CommInstance is IPressureSwitchOfChannelCount &&
                                    (this.CurrentWorkingPressureMultiplexSwitch?.CommInstance as IPressureSwitchOfChannelCount).IsAutoGetChannelCount)
                                    r = true;
                                else if (multimeter is IMultimeterWithLoopPower)           //电流标准器或万用表
                                {
                                    if (!this.EnabledPressureMultiplexSwitch)           //非压力通道切换开关时
                                    {
                                        r = (multimeter as IMultimeterWithLoopPower).SetMeasureGear(MeasuringGearBase.ParseByUnit(pressureGagueInfo.OutputSignalUnit), true);    //4-20mA的仪器 电流模式 附加电源是开启的
                                    }
                                    else
                                    {
                                        r = (multimeter as IMultimeterWithLoopPower).SetMeasureGear(MeasuringGearBase.ParseByUnit(pressureGagueInfo.OutputSignalUnit), false); //都是4-20mA的电流，附加电源要关闭了
                                        IPressureTransmitterAdditionalPowerSupply transmitter = panelVM.WorkingMultimeter.CommInstance as IPressureTransmitterAdditionalPowerSupply;
                                        if (transmitter != null)
                                        {
                                            //附加电源通道，程序中从0开始
                                            transmitter.SetAdditionalPowersupply(0);
                                        }
                                    }
                                }
                                else
                                    r = multimeter.SetMeasureGear(MeasuringGearBase.ParseByUnit(pressureGagueInfo.OutputSignalUnit));

                                // The first failing panel ends initialization with false, and the
                                // remaining panels are not processed.
                                if (!r)
                                {
                                    panelVM.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETMEASUREMENTTYPEFAILED");
                                    base.DispatcherBeginInvoke(new Action(() =>
                                    {
                                        ACalMessageBox.ShowError(panelVM.NoSupportMultimeterPrompt);
                                    }));
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            panelVM.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTAUTOREADING");
                        }
                    }
                    else
                    {
                        panelVM.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTAUTOREADING");
                    }
                }
                //对模式开关进行配置
                if (this.WorkingPressureMultiplexSwitch?.CommInstance is IMultiSwitchOfMeasuringGear
                    && (this.WorkingPressureMultiplexSwitch?.CommInstance as IMultiSwitchOfMeasuringGear).IsNeedSetMeasuringGear)
                {
                    // Switches that need gear configuration get one entry per panel, TDAP panels
                    // included, built from each panel's channel, board and output unit.
                    List<MeasuringGearConfig> gearList = new List<MeasuringGearConfig>();
                    foreach (var test in this.UUTTestPanels)
                    {
                        var pressureGagueInfo = test.UUTInfo as PressureSensorInfo;
                        var gearTpl = new MeasuringGearConfig();
                        gearTpl.ChannelNum = test.ChannelNum;
                        gearTpl.BoardNum = test.BoardNum;
                        gearTpl.MeasuringGear = MeasuringGearBase.ParseByUnit(pressureGagueInfo.OutputSignalUnit);
                        gearList.Add(gearTpl);
                    }
                    var r3 = (this.WorkingPressureMultiplexSwitch?.CommInstance as IMultiSwitchOfMeasuringGear).SetMeasuringGear(gearList);
                    if (!r3)
                    {
                        this.DispatcherBeginInvoke(new Action(() =>
                        {
                            ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETMEASUREMENTTYPEFAILED"));
                        }));
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported as a failed initialization.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// 重写监听面板集合改变，移除面板时释放其占用的并口采集仪通道
        /// </summary>
        protected override void UUTTestPanels_CollectionChanged(object sender,
            NotifyCollectionChangedEventArgs e)
        {
            // The base handler runs first. On a removal, the parallel collector channel of the
            // first removed panel is released by clearing its ChannelControl.
            base.UUTTestPanels_CollectionChanged(sender, e);

            try
            {
                if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    // Only the first removed item is examined. A lookup failure, for example when
                    // no board or channel matches, is swallowed by the empty catch.
                    PressureSensorTestPanelViewModel panelVM = (e.OldItems.SyncRoot as object[])[0] as PressureSensorTestPanelViewModel;
                    if (panelVM.SelectedParallelCollectorBoardParameterInfo != null)
                    {
                        int boardPosition = panelVM.SelectedParallelCollectorBoardParameterInfo.Positioin;
                        int channelPosition = panelVM.SelectedParallelCollectorChannelParameterInfo.Positioin;
                        (this.ParallelCollectorBoardParameters.Where(t => t.Positioin == boardPosition)
                                               .First().ChannelInfoList
                                               .Where(p => p.Positioin == channelPosition).First() as ParallelCollectorChannelParameterViewModel).ChannelControl = null;
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 重写保存检定结果前操作
        /// </summary>
        protected override void BeforeSaveCalibrationData()
        {
            try
            {
                if (this.EnabledParallelCollector)
                {

                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 停止检定时复位各面板的采集状态
        /// </summary>
        protected override void StopCalibration()
        {
            // Panel collection flags are cleared before the base stop runs, so no panel stays
            // marked as mid-read after an interrupted switch read.
            foreach (PressureSensorTestPanelViewModel t in this.UUTTestPanels)
            {
                t.IsCollectingData = false;
            }
            base.StopCalibration();
        }

        /// <summary>
        /// 设置压力点需要拨动气压平衡阀时有用
        /// </summary>
        protected override bool IsZero()
        {
            try
            {
                // Waits only when the controller supports IWaitZero, a reference reading exists,
                // and at least one panel has a valid meter.
                if (this.WorkingPressureController != null && this.WorkingPressureController.CommInstance is IWaitZero)
                {
                    if (this.RealReferencePressure != null && !this.RealReferencePressure.IsEmpty() && this.UUTTestPanels.FirstOrDefault(uutTestPanel => (uutTestPanel as PressureSensorTestPanelViewModel).IsValidMultimeter) != null)
                    {
                        // Uses the smallest panel tolerance at the current set point. If every
                        // tolerance is NaN, it returns at once.
                        double tolerance = double.NaN;
                        for (int i = 0; i < this.UUTTestPanels.Count; i++)
                        {
                            PressureSensorInfo pressureGaugeInfo = this.UUTTestPanels[i].UUTInfo as PressureSensorInfo;
                            double value = pressureGaugeInfo.GetTolerance(this.CurrentSetPoint.SetPoint, double.NaN); //允许误差
                            if (double.IsNaN(tolerance) || tolerance > value)           //最小允许误差
                                tolerance = value;
                        }

                        if (double.IsNaN(tolerance))
                            return true;
                        //设置实际压力值减去标压的值小于允许误差则告知逻辑“此压力值经验证已经等待压力平衡阀打开”
                        DateTime dtWaitTimeOut = DateTime.Now.AddSeconds(60);       //六十秒超时
                        bool flag = false;
                        int i2 = 0;
                        do
                        {
                            System.Threading.Thread.Sleep(100);

                            // The difference is signed, so any reference below the set point
                            // counts. Polling every 100 ms, the loop ends after six consecutive
                            // passes (about 600 ms) or after 60 seconds.
                            flag = this.RealReferencePressure.P - this.CurrentSetPoint.SetPoint <= tolerance; //标压减去设定点值等于或小于允许误差

                            if (flag)
                            {
                                i2++;
                            }

                            else
                            {

                                i2 = 0;
                            }
                        }
                        while (DateTime.Now <= dtWaitTimeOut && i2 <= 5);     //连续超过5次满足时则认为已经平衡
                    }
                }
                // Returns true whether or not the balance was reached; false only signals an
                // exception.
                return true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }


        }

        public override void ScanUUT()
        {
            // On confirmation, all existing panels are cleared, and one panel is added per checked
            // scanned device.
            ScanTDAPDevicesViewModel vm = new ScanTDAPDevicesViewModel(TestConfiguration.Configuration, TDAPComponentHelper);
            bool? ret = this._uiVisualizer.ShowDialog(ScanTDAPDevicesViewModel.View, vm, MyWindow);
            if (ret == true)
            {
                UUTTestPanels?.Clear();
                foreach (var t in vm.AvailableList)
                {
                    if (!t.IsChecked)      //被选中的 才是需要的
                        continue;
                    AddUUTPanel(t.UUTInfo);
                }
            }
        }

        protected override void TDAPDevice_LiveDatasChanged(object sender, Device.TDAPDevice.LiveDataChangedEventArgs e)
        {
            try
            {
                // Events without a device or live data are ignored.
                if (e == null || e.DUT == null || e.DUT.LiveData == null)
                    return;

                // The panel is found by serial number. When the device reports an address, the
                // address lookup replaces that result, even if it finds nothing.
                UUTTestPanelViewModelBase p = UUTTestPanels.Where(t => t.IsTDAPDevice && t.UUTInfo.FactoryNo == e.DUT.SerialNumber).FirstOrDefault();
                if (!string.IsNullOrEmpty(e.DUT.DeviceAdress))
                    p = UUTTestPanels.Where(t => t.IsTDAPDevice && t.UUTInfo.DeviceAddress == e.DUT.DeviceAdress).FirstOrDefault();
                if (p == null)
                    return;
                var info = p.UUTInfo as PressureSensorInfo;
                int pointsNum = DecimalDigitsRound.GetDataDigits(info.Resolution);
                // The output unit picks the channel type: V or mV give voltage, Hz frequency, OHM
                // or Ω resistance; mA and anything else give current.
                TdapDataType dt = TdapDataType.Current;
                if (info.OutputSignalUnit.ToUpper() == "V" || info.OutputSignalUnit.ToUpper() == "MV")
                    dt = TdapDataType.Voltage;
                else if (info.OutputSignalUnit.ToUpper() == "MA")
                    dt = TdapDataType.Current;
                else if (info.OutputSignalUnit.ToUpper() == "HZ")
                    dt = TdapDataType.Frequency;
                else if (info.OutputSignalUnit.ToUpper() == "OHM" || info.OutputSignalUnit.ToUpper() == "Ω")
                    dt = TdapDataType.Resistance;
                var item = e.DUT.LiveData.Channels.Where(t => t.Type == dt).FirstOrDefault();
                if (item != null)
                {
                    p.UUTValue = item.Value;
                    p.UUTValueString = p.UUTValue.ToString(string.Format("F{0}", pointsNum));
                    // LiveDataTime is what the timer and OpenDataInputPanel compare against
                    // liveDataLimitTime to decide freshness.
                    p.LiveDataTime = e.DUT.LiveDataTime;
                }
            }
            catch
            {

            }
        }

        private void UpdateUUTLiveDataValidityTimerThread_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Ignored unless calibration has started. Each tick compares every TDAP panel's
            // LiveDataTime with liveDataLimitTime.
            if (!IsStartCalibration)
                return;
            foreach (var t in UUTTestPanels)
            {
                if (t.IsTDAPDevice)
                {
                    t.IsLiveDataValid = t.LiveDataTime > liveDataLimitTime;
                    if (t.IsLiveDataValid)
                    {
                        // Fresh data confirms the panel unless the pressure controller is virtual.
                        if (!IsVirtualPressureController)
                            t.IsConfirmUUTValue = true;
                    }
                    else
                    {
                        t.IsConfirmUUTValue = false;
                        // WaiteForTime shows how long the panel has waited since the limit was
                        // set; for example, 1.5 s with no data gives 1.5 s.
                        t.WaiteForTime = DateTime.Now - liveDataLimitTime;
                    }
                }
            }
        }
    }
}
