/*
 * Runs one calibration cycle over a range of profile points. For each stroke it walks the points
 * upward, and for two-way profiles back down again. At each point it commands the pressure, waits
 * until a pressure controller or the reference instrument shows stability, then collects a UUT
 * reading from every test panel. Each reading goes into that panel's set-point record, which is
 * then recalculated. ProgramStatus is the shared state polled throughout: Pausing,
 * RedoCalCurrentPoint, CalPreviousPoint and CalNextPoint move the walk by adjusting the counters i
 * and p_index, and Stopping ends it. Per-point records sit in each panel's PressureData at
 * PointIndex * CycleCount + CycleIndex - 1, so PointIndex is set first at every point.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Cal2.Core.Extensions;
using Cal2.DataAccess;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Windows.Mvvm;
using Cal2.Util;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram.ViewModels
{
    public partial class ISO17025_GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// Measures the profile points from startPointIndex to endpointIndex, which may run in
        /// either direction. isNegative only chooses which overpressure flag governs the top-point
        /// shortcut on compound ranges. It returns early on Stopping, on a null point list, or when
        /// the operator declines to skip an unreachable set point; other controller exceptions
        /// propagate to the caller.
        /// </summary>
        private void CalibratePointsForCurrentCycle(int startPointIndex, int endpointIndex, bool isNegative = false)
        {
            // Pausing is honoured and Stopping ends the method before any point or record is
            // touched.
            if (ProgramStatus == TestProgramStatus.Pausing) { SetPauseStatus(); }
            if (ProgramStatus == TestProgramStatus.Stopping) { return; }

            Cal2.DomainModel.Calibration.Profiles.PressureCalibrationProfile calProfile = this.CalibrationProfile;
            
            // GetPoints supplies the slice between the two indices; a null result ends the method
            // with nothing measured.
            ObservableCollection<CalibrationPointInfo> testPoints = calProfile.GetPoints(startPointIndex, endpointIndex);
            if (testPoints == null) return;

            // OneWay profiles get a one-element array holding the enum's default value, so exactly
            // one pass is made; every other division method walks up (Asc) and then down (Desc).
            TestStroke[] testStrokes = null;
            if (calProfile.DivisionMethod == CalibrationPointDivisionMethod.OneWay)
            {
                testStrokes = new TestStroke[1];
            }
            else
            {
                testStrokes = new TestStroke[] { TestStroke.Asc, TestStroke.Desc };
            }
            for (int j = 0; j < testStrokes.Length; j++)
            {

                TestStroke stroke = testStrokes[j];
                // CurrStroke is set before any point of the stroke runs, so anything reading it
                // during the stroke sees this direction.
                CurrStroke = stroke;

                // i counts visits in this stroke and bounds the loop at Count iterations; p_index
                // is the position in testPoints. Asc starts at -1 and Desc at Count because every
                // iteration moves p_index one step before use: with 3 points Asc visits 0, 1, 2
                // and Desc visits 2, 1, 0.
                int i = 0;
                int p_index = -1;
                if (stroke == TestStroke.Desc) p_index = testPoints.Count;

                // The pre-increment makes every iteration use up one visit, so the rewinds below
                // subtract 1 from i to repeat a point or 2 to step back, keeping the remaining
                // visits correct.
                while ((i = i + 1) <= testPoints.Count)
                {
                    if (stroke == TestStroke.Asc)
                    {
                        p_index++;
                        // Stepping back on Asc is only possible above index 0.
                        _CanCalPreviousPoint = p_index > 0;
                        _CanCalNextPoint = p_index < testPoints.Count;
                    }
                    else
                    {
                        // With DefaultDescEqualAsc the Asc save step already copied every reading
                        // into the Desc fields, so the whole Desc stroke is skipped.
                        if (DefaultDescEqualAsc) { break; }
                        p_index--;
                        // On Desc the directions swap: the previous point is the higher index, so
                        // stepping back is allowed below the last index.
                        _CanCalPreviousPoint = p_index < (testPoints.Count - 1);
                        _CanCalNextPoint = p_index >= 0;

                    }

                    // Maps the stroke-local position to the profile's point index. With start 5
                    // and end 2, p_index 0, 1, 2 become 5, 4, 3; with start 2 and end 5 they
                    // become 2, 3, 4.
                    this.PointIndex = startPointIndex > endpointIndex ? startPointIndex - p_index : p_index + startPointIndex;

                    if (stroke == TestStroke.Desc
                        && i == 1
                        && (!calProfile.IsOverPressure && !calProfile.IsComRange || calProfile.IsComRange && ((!calProfile.IsOverPressure2 && isNegative) || (!calProfile.IsOverPressure && !isNegative)))
                        && ProgramStatus != TestProgramStatus.CalPreviousPoint)
                    {

                        for (int j1 = 0; j1 < UUTTestPanels.Count; j1++)
                        {
                            // Records are stored point by point, each point owning CycleCount
                            // consecutive entries. With CycleIndex 1 for the first cycle,
                            // PointIndex 2, CycleCount 3 and CycleIndex 1 select entry 6.
                            RoundTripPressureTransmitterSetPointData iSO17025_PressureTransmitter_SetPointData =
                                (this.UUTTestPanels[j1].UUTTestData as ISO17025_PressureTransmitter_TestData).PressureData[PointIndex * CycleCount + CycleIndex - 1];
                            iSO17025_PressureTransmitter_SetPointData.DescRefValue = iSO17025_PressureTransmitter_SetPointData.AscRefValue;
                            iSO17025_PressureTransmitter_SetPointData.DescRefValueString = iSO17025_PressureTransmitter_SetPointData.AscRefValueString;
                            iSO17025_PressureTransmitter_SetPointData.DescRefEMF = iSO17025_PressureTransmitter_SetPointData.AscRefEMF;
                            iSO17025_PressureTransmitter_SetPointData.DescUUTValue = iSO17025_PressureTransmitter_SetPointData.AscUUTValue;
                            iSO17025_PressureTransmitter_SetPointData.DescImageFileID = iSO17025_PressureTransmitter_SetPointData.AscImageFileID;
                            // AssignmentData and Calculate run after the Desc fields are filled,
                            // in the same order as the normal save step, before the panel graph is
                            // redrawn.
                            iSO17025_PressureTransmitter_SetPointData.AssignmentData();
                            iSO17025_PressureTransmitter_SetPointData.Calculate();
                            UUTTestPanels[j1].RefreshGraph();

                            // 2014-01-03 对于第一个点要考虑第一个点引用计算值，给出完成时间
                            iSO17025_PressureTransmitter_SetPointData.FinishTestDate = DateTime.Now;
                        }

                        // The copied point still uses up one of the stroke's visits, so the loop
                        // moves straight on to the next lower point.
                        continue;
                    }
                    

                    //是否是万用表&&浮子
                    if (!calProfile.IsReferenceJudgeStable)
                    {

                        // 根据稳定性评判标准器，在软件采集范围的最大值上执行
                        if (this.WorkingPressureController != null &&
                            this.WorkingPressureController.CommInstance != null &&
                            !this.WorkingPressureController.CommInstance.IsVirtualed)
                        {
                            this.IsOpenDataInputPanel = false;
                        }
                        else if (WorkingReference != null && 
                            WorkingReference.CommInstance != null && 
                            !WorkingReference.CommInstance.IsVirtualed)
                        {
                            // A single panel without a valid multimeter needs manual entry, so it
                            // keeps the panel open and ends the scan early.
                            bool isValidAllMultimeter = true;
                            
                            for (int j1 = 0; j1 < UUTTestPanels.Count; j1++)
                            {
                                ISO17025_PressureTransmitterTestPanelViewModel testPanel =
                                      UUTTestPanels[j1] as ISO17025_PressureTransmitterTestPanelViewModel;

                                if (!testPanel.IsValidMultimeter)
                                {
                                    isValidAllMultimeter = false;
                                    break;
                                }
                            }

                            if (isValidAllMultimeter) IsOpenDataInputPanel = false;
                        }
                    }
                    else
                    {
                        // 根据被检件校验的结果来作为校验的稳定性判据，则不需要在采集量程的最大值上执行
                        if (WorkingReference != null && WorkingReference.CommInstance != null && !WorkingReference.CommInstance.IsVirtualed)
                        {
                            this.IsOpenDataInputPanel = false;
                        }
                    }
                    //注意
                    //PressureControllerStableState 在当要检定点的压力值变化 及其轻微的时候，会出现PressureControllerStableState先变稳定，后又变成不稳定，
                    //但仔细分析数据没发现校验点出现 提前判断校验点稳定  
                    //出现以上问题的主要原因是  ShowManualControellerPanel的Loaded 初始化 PressureControllerStableState 为 false
                    PressureControllerControlState = false;
                    PressureControllerStableState = false;

                    // Pause and stop are checked again after the state resets, before the point is
                    // claimed by setting Calibrating.
                    if (ProgramStatus == TestProgramStatus.Pausing) { SetPauseStatus(); }
                    if (ProgramStatus == TestProgramStatus.Stopping) { return; }

                    ProgramStatus = Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Calibrating;

                    // testPoints is indexed by the stroke-local p_index, not by PointIndex.
                    this.CurrentSetPoint = testPoints[p_index];
                    // The manual control target is the set point shifted by
                    // ManualControlPressureDiff. The manual panel is hidden and testPointCount
                    // reset for the new point.
                    this.ManualControlPressureValue = this.CurrentSetPoint.SetPoint + ManualControlPressureDiff;
                    this.IsShowManualControlPressurePanel = false;
                    this.testPointCount = 0;
                    for (int j1 = 0; j1 < UUTTestPanels.Count; j1++)
                    {
                        ISO17025_PressureTransmitterTestPanelViewModel testPanel =
                             UUTTestPanels[j1] as ISO17025_PressureTransmitterTestPanelViewModel;
                        testPanel.IsConfirmUUTValue = false;
                        PressureTransmitterInfo info = testPanel.UUTInfo as PressureTransmitterInfo;

                        // Panels without a valid multimeter get a prefilled UUT reading. That is
                        // the set point itself, or for electric-signal transmitters the set point
                        // converted by PressureToEMF, shown in the output signal's unit.
                        if (!testPanel.IsValidMultimeter)
                        {
                            if (!info.IsElectricSignalData)
                            {
                                testPanel.UUTValue = this.CurrentSetPoint.SetPoint;
                                testPanel.UUTValueString = testPanel.UUTValue.ToString();
                                testPanel.UUTUnitString = this.CurrentSetPoint.Unit;
                            }
                            else
                            {
                                testPanel.UUTValue = info.PressureToEMF(this.CurrentSetPoint.SetPoint);
                                testPanel.UUTValueString = testPanel.UUTValue.ToString();
                                testPanel.UUTUnitString = info.OutputSignal.Unit;
                            }
                        }
                    }

                    // Points each panel at this point's record and updates the data status through
                    // SetTestDataStatus. On Asc it also stamps a start date and clears the finish
                    // date, so a point measured again loses any earlier finish date.
                    for (int j1 = 0; j1 < UUTTestPanels.Count; j1++)
                    {
                        ISO17025_PressureTransmitter_TestData testData = UUTTestPanels[j1].UUTTestData as ISO17025_PressureTransmitter_TestData;
                        UUTTestPanels[j1].SelectedPressureSetPointData = testData.PressureData[PointIndex * CycleCount + CycleIndex - 1];
                        // 设置数据状态
                        this.SetTestDataStatus(UUTTestPanels[j1].UUTTestData, testPoints, isNegative);

                        if (stroke == TestStroke.Asc)
                        {
                            UUTTestPanels[j1].SelectedPressureSetPointData.StartTestDate = DateTime.Now;
                            UUTTestPanels[j1].SelectedPressureSetPointData.FinishTestDate = null;
                        }
                    }

                    // GetWorkingSolutionDevice receives the new set point before WorkingReference
                    // is checked. With a virtual reference, the reference pressure is set to the
                    // nominal set point.
                    GetWorkingSolutionDevice(CurrentSetPoint);
                    if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed)
                    {
                        RealReferencePressure = new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit);
                    }

                    // A pause here rewinds p_index so the same point is retried on resume. i is
                    // rewound as well, so this path does not use up one of the stroke's Count iterations.
                    if (ProgramStatus == TestProgramStatus.Pausing) { if (stroke == TestStroke.Asc) p_index--; else p_index++; i--; continue; }
                    if (ProgramStatus == TestProgramStatus.Stopping) { return; }
                    
                    // Only a real, non-virtual controller is commanded. The target pairs the set
                    // point value with the profile range unit name rather than
                    // CurrentSetPoint.Unit.
                    if (this.WorkingPressureController != null && !this.WorkingPressureController.CommInstance.IsVirtualed)
                    {
                        Pressure targetValue = new Pressure(this.CurrentSetPoint.SetPoint, this.CalibrationProfile.Range.Unit.Name);

                        try
                        {
                            this.SetTargetPressure(targetValue);
                        }
                        catch (PressureControllerSetPressureException ex)
                        {
                            // A set point beyond the controller's range asks the operator through
                            // DispatcherInvoke, and the answer is read after that call returns.
                            // Yes skips this point without collecting a reading, counting it as
                            // visited. Any other answer ends the method, and other exception types
                            // are rethrown.
                            if (ex.ExceptionType == PressureControllerSetPressureException.ControlExceptionType.BeyondSetPointRange)
                            {
                                var msg = "";
                                MessageBoxResult messageBoxResult = MessageBoxResult.None;
                                DispatcherInvoke(new Action(() =>
                                   {
                                       msg = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETPOINTFLOWOUTSKIP");
                                       messageBoxResult = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                         msg);
                                   }
                                    ));
                                if (messageBoxResult == MessageBoxResult.Yes)
                                {
                                    continue;
                                }
                                else
                                {
                                    return;
                                }
                            }

                            throw ex;
                        }

                        // After the command the thread blocks for one second and reads the
                        // controller's live data once. The current pressure is converted into the
                        // profile range unit before it is published as RealControllerValue.
                        System.Threading.Thread.Sleep(1000);

                        var stableValue = (this.WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                        stableValue.CurrentPressure = new Pressure(UnitConverter.TransferUnit(stableValue.CurrentPressure.P, stableValue.CurrentPressure.Unit, this.CalibrationProfile.Range.Unit), this.CalibrationProfile.Range.Unit.Name);
                        this.RealControllerValue = stableValue;
                    }

                    // tolerance becomes the tightest and maxTolerance the loosest UUT tolerance at
                    // this set point; for example 0.05 and 0.2 give 0.05 and 0.2. A NaN from the
                    // first panel is replaced by the next value, and a later NaN is ignored
                    // because comparisons with NaN are false. With no panels both stay NaN.
                    double tolerance = double.NaN;
                    double maxTolerance = double.NaN;
                    for (int j1 = 0; j1 < UUTTestPanels.Count; j1++)
                    {
                        PressureTransmitterInfo info = UUTTestPanels[j1].UUTInfo as PressureTransmitterInfo;
                        double tol = info.GetPressureToleranceValue(CurrentSetPoint.SetPoint, double.NaN);
                        if (double.IsNaN(tolerance) || tolerance > tol) tolerance = tol;
                        if (double.IsNaN(maxTolerance) || maxTolerance < tol) maxTolerance = tol;
                    }
                    // The stability wait repeats only when the post-stability delay sees the
                    // controller fall out of stable; isDelayAfterStability carries that result to
                    // the while test.
                    bool isDelayAfterStability = false;
                    do
                    {

                        //是否是万用表&&浮子
                        if (!calProfile.IsReferenceJudgeStable)
                        {

                            // 根据稳定性评判标准器，在软件采集范围的最大值上执行
                            if (this.WorkingPressureController != null &&
                                this.WorkingPressureController.CommInstance != null &&
                                !this.WorkingPressureController.CommInstance.IsVirtualed)
                            {
                                // stateCount counts consecutive stable readings and resets on any
                                // unstable one, so the loop exits on the third in a row. For
                                // example stable, stable, unstable, stable, stable, stable gives
                                // 1, 2, 0, 1, 2, 3 and exits on the last. This loop only reads
                                // RealControllerValue between 0.10 pauses and never assigns it.
                                int stateCount = 0;
                                while (true)
                                {
                                    if (ProgramStatus == TestProgramStatus.Stopping) { return; }

                                    // Any navigation or collecting status leaves the wait at once;
                                    // the status is acted on after the stability block.
                                    if (ProgramStatus == TestProgramStatus.Pausing ||
                                        ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                        ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                                        ProgramStatus == TestProgramStatus.CalNextPoint ||
                                           ProgramStatus == TestProgramStatus.CollectingData) break;

                                    DispatcherSleeper.Sleep(0.10);

                                    // Missing or faulted readings skip the rest of the pass before
                                    // stateCount changes, so they neither break nor extend a
                                    // stable run.
                                    if (RealControllerValue == null) continue;

                                    if (RealControllerValue.IsFault) continue;

                                    // PressureControllerControlState is only raised here; it stays
                                    // true until the reset at the start of the next point.
                                    if (RealControllerValue.ControlMode == PressureControlMode.Control ||
                                                  RealControllerValue.ControlMode == PressureControlMode.Control)
                                        this.PressureControllerControlState = true;

                                    if (RealControllerValue.StableState == false) stateCount = 0;
                                    else stateCount++;

                                    // The published flag follows every reading, so
                                    // PressureControllerStableState can already be true before
                                    // three stable readings end the loop.
                                    this.PressureControllerStableState = RealControllerValue.StableState;

                                    if (!(RealControllerValue != null && RealControllerValue.StableState) || stateCount < 3) continue;

                                    break;
                                }
                            }
                        }
                        else
                        {
                            // 根据被检件校验的结果来作为校验的稳定性判据，则不需要在采集量程的最大值上执行
                            if (WorkingReference != null && WorkingReference.CommInstance != null && !WorkingReference.CommInstance.IsVirtualed)
                            {
                                // 根据不确定度将压力控制器的稳定判据转成标准器的稳定判据
                                // 当前设定点的压力测量值与控制值的差值之和小于两倍稳定性判据的20%
                                while (true)
                                {
                                    // First phase: waits until the reference reading is within the
                                    // loosest tolerance of the set point, using maxTolerance. The
                                    // stable flag is held false throughout, so the point is never
                                    // treated as stable during the approach.
                                    if (ProgramStatus == TestProgramStatus.Stopping) { return; }

                                    if (ProgramStatus == TestProgramStatus.Pausing ||
                                        ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                        ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                                        ProgramStatus == TestProgramStatus.CalNextPoint ||
                                       ProgramStatus == TestProgramStatus.CollectingData) break;

                                    DispatcherSleeper.Sleep(0.10);

                                    if (RealControllerValue == null) continue;

                                    if (RealControllerValue.IsFault) continue;

                                    if (RealControllerValue.ControlMode == PressureControlMode.Control ||
                                            RealControllerValue.ControlMode == PressureControlMode.Control)
                                        this.PressureControllerControlState = true;

                                    this.PressureControllerStableState = false;

                                    if (RealControllerValue == null || !IsReferencePressureCloseToCurrentSetPoint(maxTolerance)) continue;

                                    break;
                                }

                                // A new DataCollector is built for every point. Its threshold is
                                // the tightest tolerance divided by CalibrationProfile.Stability,
                                // for example 0.05 / 5 = 0.01, together with the profile's count
                                // limit and a time limit in whole seconds. It is built even when
                                // the first phase ended on a status change, in which case the next
                                // loop breaks at once.
                                BalanceInstance = new DataCollector(tolerance / CalibrationProfile.Stability, CalibrationProfile.LimitCountCapacity, new TimeSpan(0, 0, CalibrationProfile.LimitTimeCapacity));

                                while (true)
                                {
                                    if (ProgramStatus == TestProgramStatus.Stopping) { return; }

                                    if (ProgramStatus == TestProgramStatus.Pausing ||
                                        ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                        ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                                        ProgramStatus == TestProgramStatus.CalNextPoint ||
                                       ProgramStatus == TestProgramStatus.CollectingData) break;

                                    DispatcherSleeper.Sleep(0.10);

                                    if (RealControllerValue == null) continue;

                                    if (RealControllerValue.IsFault) continue;

                                    if (RealControllerValue.ControlMode == PressureControlMode.Control ||
                                            RealControllerValue.ControlMode == PressureControlMode.Control)
                                        this.PressureControllerControlState = true;

                                    // Second phase: the point counts as stable once
                                    // IsStableByReferenceJudge passes with the tightest tolerance.
                                    // Its result, published as PressureControllerStableState,
                                    // chooses the path below.
                                    this.PressureControllerStableState = IsStableByReferenceJudge(tolerance);
                                    if (RealControllerValue == null || !this.PressureControllerStableState) continue;

                                    break;
                                }
                            }
                        }

                        // Cleared before each check, so only a new dropout during the delay below
                        // forces another pass.
                        isDelayAfterStability = false;
                        if (PressureControllerStableState)
                        {
                            // Reference-judged stability gets no extra delay. Under
                            // controller-judged stability with a positive DelayAfterStablity, the
                            // point must stay stable for that many seconds, polled about every 30
                            // ms while DoEvents lets queued dispatcher work run. A reading that
                            // turns unstable clears the stable flag and sets
                            // isDelayAfterStability, so the whole stability wait runs again.
                            if (!calProfile.IsReferenceJudgeStable)
                            {
                                if (GlobalParam.Instance.DelayAfterStablity > 0)
                                {
                                    var time = DateTime.Now;
                                    while (true)
                                    {
                                        if (ProgramStatus == TestProgramStatus.Stopping) { return; }

                                        if (ProgramStatus == TestProgramStatus.Pausing ||
                                               ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                               ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                                               ProgramStatus == TestProgramStatus.CalNextPoint ||
                                               ProgramStatus == TestProgramStatus.CollectingData) break;

                                        System.Threading.Thread.Sleep(0);
                                        System.Threading.Thread.Sleep(30);
                                        System.Windows.Threading.Dispatcher.CurrentDispatcher.DoEvents();

                                        if (!RealControllerValue.StableState)
                                        {
                                            isDelayAfterStability = true;
                                            PressureControllerStableState = RealControllerValue.StableState;
                                            break;
                                        }

                                        // Elapsed time is measured from the moment this delay
                                        // began, not from the last reading.
                                        var pastSeconds = DateTime.Now - time;
                                        if (pastSeconds.TotalSeconds >= GlobalParam.Instance.DelayAfterStablity)
                                        {
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // With no delay configured, the thread yields once and lets
                                    // queued dispatcher work run before collection.
                                    Thread.Sleep(0);
                                    System.Windows.Threading.Dispatcher.CurrentDispatcher.DoEvents();
                                }
                            }
                            
                        }
                        else
                        {
                            // Reached when stability was not confirmed, for example when no real
                            // device judged it or a status change broke the wait. It polls every
                            // 200 ms and always exits on a status change. With the recognizer off
                            // it also exits when IsAllCanCommunicate holds and the data input
                            // panel is open. Failing IsAllCanCommunicate, it exits when the device
                            // that judges stability for this profile is missing or virtual. With
                            // the recognizer on, only a status change ends it.
                            while (true)
                            {
                                if (ProgramStatus == TestProgramStatus.Stopping) { return; }

                                if (ProgramStatus == TestProgramStatus.Pausing ||
                                        ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                        ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                                        ProgramStatus == TestProgramStatus.CalNextPoint ||
                                    ProgramStatus == TestProgramStatus.CollectingData) break;

                                if (!this.EnabledInstrumentReconginer)
                                {
                                    if (IsAllCanCommunicate())
                                    {
                                        if (IsOpenDataInputPanel) break;

                                    }
                                    else
                                    {
                                        if (!calProfile.IsReferenceJudgeStable)
                                        {
                                            if (WorkingPressureController == null || WorkingPressureController.CommInstance == null || WorkingPressureController.CommInstance.IsVirtualed)
                                                break;
                                        }
                                        else
                                        {
                                            if (WorkingReference == null || WorkingReference.CommInstance == null || WorkingReference.CommInstance.IsVirtualed)
                                                break;
                                        }
                                    }
                                }

                                Thread.Sleep(200);
                            }
                        }

                    } while (isDelayAfterStability);

                    if (ProgramStatus == TestProgramStatus.Stopping) { return; }

                    // Pausing or RedoCalCurrentPoint rewinds p_index and i by one, so the next
                    // iteration lands on the same point with the same number of visits left.
                    if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                    {
                        if (stroke == TestStroke.Asc) p_index--; else p_index++;
                        i--;
                    }
                    else
                    {
                        // CalNextPoint changes no counters here. The current point is collected
                        // with isGoNextPoint set, and the walk then moves on normally.
                        if (ProgramStatus == TestProgramStatus.CalNextPoint)
                        { }
                        else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                        {
                            // CalPreviousPoint moves back two so the next iteration's single step
                            // lands on the previous point, and i drops by two to match. For
                            // example Asc p_index 2 and i 3 become 0 and 1, then 1 and 2 after the
                            // step. On a stroke's first point there is nothing to return to, so
                            // the point is collected as usual.
                            if (stroke == TestStroke.Asc)
                            {
                                if (p_index > 0)
                                {
                                    p_index -= 2;
                                    i -= 2;
                                    continue;
                                }
                            }
                            else
                            {
                                if (p_index < testPoints.Count - 1)
                                {
                                    p_index += 2;
                                    i -= 2;
                                    continue;
                                }
                            }
                        }
                        // Existing confirmations are kept only when the status was already
                        // CollectingData; in every other case each panel must confirm again.
                        if (ProgramStatus != TestProgramStatus.CollectingData)
                        {
                            for (int j1 = 0; j1 < UUTTestPanels.Count; j1++)
                            {
                                UUTTestPanels[j1].IsConfirmUUTValue = false;
                            }
                        }
                        
                        // isGoNextPoint is captured before the status is overwritten with
                        // CollectingData.
                        bool isGoNextPoint = ProgramStatus == TestProgramStatus.CalNextPoint;

                        ProgramStatus = TestProgramStatus.CollectingData;

                        // “标零”
                        if (stroke == TestStroke.Desc &&
                            CurrentSetPoint != null &&
                            CurrentSetPoint.SetPoint == 0.0 &&
                            !this.EnabledInstrumentReconginer)
                        {
                            IsZero();
                        }
                        

                        // isReferenceShow turns false as soon as one panel lacks a valid
                        // multimeter, and that later opens the data input panel.
                        bool isReferenceShow = true;
                        for (int j1 = 0; j1 < UUTTestPanels.Count; j1++)
                        {
                            ISO17025_PressureTransmitterTestPanelViewModel testPanel =
                                UUTTestPanels[j1] as ISO17025_PressureTransmitterTestPanelViewModel;
                            PressureTransmitterInfo info = testPanel.UUTInfo as PressureTransmitterInfo;
                            RoundTripPressureTransmitterSetPointData iSO17025_PressureTransmitter_SetPointData =
                                (this.UUTTestPanels[j1].UUTTestData as ISO17025_PressureTransmitter_TestData).PressureData[PointIndex * CycleCount + CycleIndex - 1];
                            
                            // TDAP panels and fieldbus-switched panels take no reading here. A
                            // switch used for HART, for several UUTs or from the switch panel
                            // reads the UUT through ReadPressureMultiplexSwitchUUTData. When
                            // stepping to the next point it confirms the input through
                            // GoNextPointConfirmDataInput instead.
                            if (testPanel.IsTDAPDevice)
                            {
                            }
                            else if (EnabledPressureMultiplexSwitch_FieldbusRemoteComm)
                            {
                                // HART/FF压力切换打包器打包通道通过Switch控制                               
                            }
                            else if (EnabledPressureMultiplexSwitch_HARTRemoteComm ||
                                 EnabledPressureMultiplexSwitch_MoreThenOneUUT ||
                                 this.IsShowPressureMultiplexSwitchPanel)
                            {
                                if (!EnabledInstrumentReconginer)
                                {
                                    if (!isGoNextPoint)
                                        ReadPressureMultiplexSwitchUUTData(testPanel, iSO17025_PressureTransmitter_SetPointData, stroke);
                                    else
                                        this.GoNextPointConfirmDataInput(stroke);
                                }
                            }
                            
                            // Manual-entry panels are prefilled with the set point. For electric
                            // signals they get the EMF of the set point, and RefValue gets the EMF
                            // of the live reference pressure.
                            if (!testPanel.IsTDAPDevice && !this.EnabledInstrumentReconginer)
                            {
                                if (!testPanel.IsValidMultimeter)
                                {
                                    isReferenceShow = false;
                                    if (!info.IsElectricSignalData)
                                    {
                                        testPanel.UUTValue = this.CurrentSetPoint.SetPoint;
                                        testPanel.UUTValueString = testPanel.UUTValue.ToString();
                                        testPanel.UUTUnitString = this.CurrentSetPoint.Unit;
                                    }
                                    else
                                    {
                                        testPanel.RefValue = info.PressureToEMF(this.RealReferencePressure.P);
                                        testPanel.UUTValue = info.PressureToEMF(this.CurrentSetPoint.SetPoint);
                                        testPanel.UUTValueString = testPanel.UUTValue.ToString();
                                        testPanel.UUTUnitString = info.OutputSignal.Unit;
                                    }

                                    // On Asc with a virtual reference, the first panel alone sets
                                    // the shared RealReferencePressure. It uses a reference value
                                    // already recorded for this point, or the nominal set point if
                                    // the record holds NaN. A recorded UUT value then replaces the
                                    // prefill, so a repeated point shows what was entered before.
                                    if (stroke == TestStroke.Asc)
                                    {
                                        if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed)
                                        {
                                            if (j1 == 0)
                                            {
                                                if (double.IsNaN(iSO17025_PressureTransmitter_SetPointData.AscRefValue))
                                                    RealReferencePressure = new Pressure(CurrentSetPoint.SetPoint, this.CurrentSetPoint.Unit);
                                                else
                                                    RealReferencePressure = new Pressure(iSO17025_PressureTransmitter_SetPointData.AscRefValue, this.CurrentSetPoint.Unit);
                                            }
                                        }
                                        if (!double.IsNaN(iSO17025_PressureTransmitter_SetPointData.AscUUTValue))
                                        {
                                            testPanel.UUTValue = iSO17025_PressureTransmitter_SetPointData.AscUUTValue;
                                            testPanel.UUTValueString = testPanel.UUTValue.ToString();
                                            testPanel.UUTUnitString = info.OutputSignal.Unit;
                                        }
                                    }
                                    else
                                    {
                                        // Desc follows the same rule with the Desc fields. When no
                                        // Desc UUT value exists yet it falls back to the Asc UUT
                                        // value, so entry starts from the upward reading.
                                        if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed)
                                        {
                                            if (j1 == 0)
                                            {
                                                if (double.IsNaN(iSO17025_PressureTransmitter_SetPointData.DescRefValue))
                                                    RealReferencePressure = new Pressure(CurrentSetPoint.SetPoint, this.CurrentSetPoint.Unit);
                                                else
                                                    RealReferencePressure = new Pressure(iSO17025_PressureTransmitter_SetPointData.DescRefValue, this.CurrentSetPoint.Unit);
                                            }
                                        }
                                        if (!double.IsNaN(iSO17025_PressureTransmitter_SetPointData.DescUUTValue))
                                        {
                                            testPanel.UUTValue = iSO17025_PressureTransmitter_SetPointData.DescUUTValue;
                                            testPanel.UUTValueString = testPanel.UUTValue.ToString();
                                            testPanel.UUTUnitString = info.OutputSignal.Unit;
                                        }
                                        else if (!double.IsNaN(iSO17025_PressureTransmitter_SetPointData.AscUUTValue))
                                        {
                                            testPanel.UUTValue = iSO17025_PressureTransmitter_SetPointData.AscUUTValue;
                                            testPanel.UUTValueString = testPanel.UUTValue.ToString();
                                            testPanel.UUTUnitString = info.OutputSignal.Unit;
                                        }
                                    }
                                }
                                else
                                {
                                    // Multimeter panels are read here only when there is no
                                    // parallel collector. They are marked confirmed at once, so
                                    // the completion loop never waits on them.
                                    if (WorkingParallelCollector == null)
                                        GetMultimeterCollectedDataWithFilter(testPanel, iSO17025_PressureTransmitter_SetPointData, stroke);

                                    testPanel.IsConfirmUUTValue = true;
                                }
                            }
                            
                        }

                        // Without the recognizer, the data input panel is set up and opened only
                        // if some panel needs manual entry. With it, the auto reader must be
                        // online; it zeroes at a Desc 0.0 point and then reads values through
                        // AutoReadUUTValue. If the reader is offline, calibration is paused
                        // through the base class.
                        if (!this.EnabledInstrumentReconginer)
                        {
                            if (!isReferenceShow)
                            {
                                // 设置数据输入面板信息
                                this.InitDataInputPanel();
                                // isReferenceShow is false on this branch, so this always opens
                                // the panel.
                                this.IsOpenDataInputPanel = !isReferenceShow;
                            }
                        }
                        else
                        {
                            if (IsAutoReaderOnLine())
                            {
                                if (stroke == TestStroke.Desc && CurrentSetPoint != null && CurrentSetPoint.SetPoint == 0.0)
                                {
                                    // “标零”
                                    IsZero();
                                }
                                AutoReadUUTValue(testPoints);
                            }
                            else
                            {
                                base.PauseCalibration(); // 仪表接口程序未成功启动，则中断校准
                            }
                        }

                       
                        // 等待数据采集可用
                        // 设置TDAP标记为脏，当数据可用时，设置标志为Valid.
                        if (IsSupportScanTDAPDevice)
                        {
                            // TDAP panels have their live data marked invalid and their wait
                            // reset. The timeout clock then starts together with the validity
                            // timer, which is stopped once the completion loop is left.
                            UUTTestPanels.Where(t => t.IsTDAPDevice).
                               ForEach(t =>
                               {
                                   t.IsLiveDataValid = false;
                                   t.WaiteForTime = TimeSpan.Zero;
                               });

                            // 设置超时时间，如果规定时间内未读取到数据，则判断为超时。
                            this.liveDataLimitTime = DateTime.Now;
                            this.VerifyingLiveDataValidity = true;
                            this.updateUUTLiveDataValidityTimerThread.Start();
                        }

                        bool isAllComplete;
                        // Waits until every panel has IsConfirmUUTValue set; with no panels it
                        // ends after one pass. CollectingData is missing from the exit list
                        // because it is now the current status. Each pass refreshes the control
                        // and stable flags from the same source the stability wait used, then
                        // sleeps 0.20.
                        do
                        {
                            if (ProgramStatus == TestProgramStatus.Stopping) { return; }

                            if (ProgramStatus == TestProgramStatus.Pausing ||
                                ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                                ProgramStatus == TestProgramStatus.CalNextPoint) break;
                                                        
                            // 实时刷新压力控制器的状态，如果设备加载自校准值时会提前压到校准点值时。
                            if (this.WorkingPressureController != null && !this.WorkingPressureController.CommInstance.IsVirtualed)
                            {
                                if (RealControllerValue != null && RealControllerValue.IsFault == false)
                                {
                                    if (RealControllerValue.ControlMode == PressureControlMode.Control)
                                        this.PressureControllerControlState = true;
                                }
                            }
                            
                            if (!calProfile.IsReferenceJudgeStable)
                            {
                                // 压力控制器，注意一定要判断控制状态，才能确定稳定值被赋值
                                if (RealControllerValue != null)
                                    this.PressureControllerStableState = RealControllerValue.StableState;
                            }
                            else
                            {
                                if (this.BalanceInstance != null)
                                    this.PressureControllerStableState = this.IsStableByReferenceJudge(tolerance);
                            }

                            DispatcherSleeper.Sleep(0.20);

                            // 检查是否完成
                            isAllComplete = true;
                            foreach (var item in UUTTestPanels)
                            {
                                if (!item.IsConfirmUUTValue)
                                {
                                    isAllComplete = false;
                                    break;
                                }
                            }

                        } while (!isAllComplete);

                        // 停止校验数据有效性在规定时间内验证，必须的
                        if (this.updateUUTLiveDataValidityTimerThread != null) updateUUTLiveDataValidityTimerThread.Stop();
                        

                        // Runs once after each collection wait, whether that wait ended by
                        // confirmation or by a status change.
                        GlobalDAO.GetEnvironmentRealInfo(this.CalibrationProfile);

                        // The counter rules used before collection apply again to any status set
                        // during collection. CalNextPoint confirms the input and then saves the
                        // current point like a normal finish.
                        if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            if (stroke == TestStroke.Asc) p_index--; else p_index++;
                            i--;
                        }
                        else
                        {
                            if (ProgramStatus == TestProgramStatus.CalNextPoint)
                            {
                                this.GoNextPointConfirmDataInput(stroke);
                            }
                            else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                            {
                                if (stroke == TestStroke.Asc)
                                {
                                    if (p_index > 0)
                                    {
                                        p_index -= 2;
                                        i -= 2;
                                        continue;
                                    }
                                }
                                else
                                {
                                    if (p_index < testPoints.Count - 1)
                                    {
                                        p_index += 2;
                                        i -= 2;
                                        continue;
                                    }
                                }
                            }

                            // Saves each panel's confirmed reading into the current direction's
                            // fields: the shared reference pressure, its EMF through that panel's
                            // PressureToEMF, the panel's UUT value and its image id. With
                            // DefaultDescEqualAsc the Asc values are also copied to Desc, which is
                            // why the Desc stroke is skipped at its start.
                            for (int j1 = 0; j1 < UUTTestPanels.Count; j1++)
                            {
                                RoundTripPressureTransmitterSetPointData iSO17025_PressureTransmitter_SetPointData =
                                    (this.UUTTestPanels[j1].UUTTestData as ISO17025_PressureTransmitter_TestData).PressureData[PointIndex * CycleCount + CycleIndex - 1];

                                if (stroke == TestStroke.Asc)
                                {
                                    iSO17025_PressureTransmitter_SetPointData.AscRefValue = this.RealReferencePressure.P;
                                    iSO17025_PressureTransmitter_SetPointData.AscRefEMF = (UUTTestPanels[j1].UUTInfo as PressureTransmitterInfo).PressureToEMF(iSO17025_PressureTransmitter_SetPointData.AscRefValue);
                                    iSO17025_PressureTransmitter_SetPointData.AscUUTValue = this.UUTTestPanels[j1].UUTValue;
                                    iSO17025_PressureTransmitter_SetPointData.AscImageFileID = this.UUTTestPanels[j1].NotTappedUUTValueImageFileID;
                                    if (DefaultDescEqualAsc)
                                    {
                                        iSO17025_PressureTransmitter_SetPointData.DescRefValue = iSO17025_PressureTransmitter_SetPointData.AscRefValue;
                                        iSO17025_PressureTransmitter_SetPointData.DescRefEMF = iSO17025_PressureTransmitter_SetPointData.AscRefEMF;
                                        iSO17025_PressureTransmitter_SetPointData.DescUUTValue = iSO17025_PressureTransmitter_SetPointData.AscUUTValue;
                                        iSO17025_PressureTransmitter_SetPointData.DescImageFileID = iSO17025_PressureTransmitter_SetPointData.AscImageFileID;
                                    }
                                    
                                }
                                else
                                {
                                    iSO17025_PressureTransmitter_SetPointData.DescRefValue = this.RealReferencePressure.P;
                                    iSO17025_PressureTransmitter_SetPointData.DescRefEMF = (UUTTestPanels[j1].UUTInfo as PressureTransmitterInfo).PressureToEMF(iSO17025_PressureTransmitter_SetPointData.DescRefValue);
                                    iSO17025_PressureTransmitter_SetPointData.DescUUTValue = this.UUTTestPanels[j1].UUTValue;
                                    iSO17025_PressureTransmitter_SetPointData.DescImageFileID = this.UUTTestPanels[j1].NotTappedUUTValueImageFileID;
                                }
                                // AssignmentData and Calculate run after all fields for the stroke
                                // are written. The graph is then redrawn and the finish date
                                // stamped last.
                                iSO17025_PressureTransmitter_SetPointData.AssignmentData();
                                iSO17025_PressureTransmitter_SetPointData.Calculate();
                                UUTTestPanels[j1].RefreshGraph();

                                iSO17025_PressureTransmitter_SetPointData.FinishTestDate = DateTime.Now;
                            }

                            //判断自动标记过压的点名称
                            if (stroke == TestStroke.Asc && calProfile.DivisionMethod != CalibrationPointDivisionMethod.OneWay)
                            {
                                if (calProfile.RequiredExecuteOverPressureOfJJG(PointIndex))
                                {
                                    ExecuteOverPressure();
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
