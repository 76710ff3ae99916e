/*
 * Runs one calibration cycle of pressure transmitters over a span of profile points: first an
 * ascending pass through the point list, then a descending pass back. For each point it decides
 * whether the manual input panel starts closed, fills in nominal unit values and sends the target
 * to a real controller. It then waits for stability, collects every unit's reading and stores
 * reference and unit values in the unit's round-trip record before recalculating it. ProgramStatus
 * is polled at every wait, and pause, stop, redo, previous and next requests work by shifting the
 * local point index and the visit counter. Records are addressed as PointIndex * CycleCount +
 * CycleIndex - 1.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using Cal2.Core.Extensions;
using Cal2.DataAccess;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows.Threading;
using Cal2.Core;
using Cal2.MetrologyBase.MeasureValue;
namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram
{
    /// <summary>
    /// 标准压力变送器检定程序方法实现
    /// </summary>
	public abstract partial class PressureTransmitterTestProgramViewModelBase : PressureTestProgramBaseViewModel
	{
        /// <summary>
        /// startPointIndex and endpointIndex select the points through GetPoints and also map local
        /// positions back to profile point numbers. isNegative picks which overpressure flag
        /// governs the first descending point of a compound range, and it is passed on to
        /// SetTestDataStatus. The method returns early on a stop request, on a null point list, or
        /// when the user declines to skip a set point the controller cannot reach. Any other
        /// controller set-pressure failure propagates to the caller.
        /// </summary>
        private void CalibratePointsForCurrentCycle(int startPointIndex, int endpointIndex, bool isNegative = false)
        {
            // Honour a pause or stop before any point of this cycle starts.
            if (ProgramStatus == TestProgramStatus.Pausing)
                SetPauseStatus();

            //仅结束程序运行
            if (ProgramStatus == TestProgramStatus.Stopping)
                return;

            // The profile is read once here for the point list and for the first-descending-point
            // test; the rest of the method reads CalibrationProfile directly.
            PressureCalibrationProfile profile = CalibrationProfile;
            // The ascending pass walks this list from index 0 upward and the descending pass from
            // the last index downward, so both passes cover the same points in reverse order.
            ObservableCollection<CalibrationPointInfo> orderedSetPoints =
                profile.GetPoints(startPointIndex, endpointIndex);

            // A null point list ends the cycle without doing anything.
            if (orderedSetPoints == null) return;
            // Ascending always runs before descending because the descending pass depends on it.
            // Its first point can copy the ascending values, and with DefaultDescEqualAsc the
            // ascending pass has already filled the descending fields.
            TestStroke[] courseArray = new TestStroke[] { TestStroke.Asc, TestStroke.Desc };
            for (int courseIndex = 0; courseIndex < courseArray.Length; courseIndex++)
            {
                TestStroke course = courseArray[courseIndex];
                // CurrStroke is set once per pass, so it names the stroke being run for the whole
                // pass.
                CurrStroke = course;
                // Because the loop test pre-increments ct, it is 1 during the first visit; a pass
                // over N points ends when ct would become N + 1.
                int ct = 0;
                // Starting at -1 makes the first ascending increment land on index 0.
                int pointIndex = -1;
                if (course == TestStroke.Desc)
                {
                    // Starting one past the end makes the first decrement land on the last point,
                    // Count - 1.
                    pointIndex = orderedSetPoints.Count;
                }
                // ct counts point visits in this pass and is independent of pointIndex. Redo and
                // previous-point jumps subtract from ct so that the pass still visits every point
                // before it ends.
                while ((++ct) <= orderedSetPoints.Count)
                {
                    if (course == TestStroke.Asc)
                    {
                        // On the first ascending visit this makes pointIndex 0, which sets
                        // _CanCalPreviousPoint to false.
                        pointIndex++;
                        // These flags track whether a previous or next point exists in the
                        // direction of travel. On the descending pass, "previous" means toward the
                        // top.
                        _CanCalPreviousPoint = (pointIndex > 0);
                        _CanCalNextPoint = (pointIndex < orderedSetPoints.Count);
                    }
                    else
                    {
                        // When descending values default to the ascending ones, they were already
                        // copied during the ascending pass, so the whole descending pass is
                        // skipped.
                        if (DefaultDescEqualAsc)
                            break;

                        // With 4 points the first decrement goes from 4 to 3. At pointIndex 3
                        // _CanCalPreviousPoint is false, and at pointIndex 0 _CanCalNextPoint is
                        // still true.
                        pointIndex--;
                        _CanCalPreviousPoint = (pointIndex < orderedSetPoints.Count - 1);
                        _CanCalNextPoint = (pointIndex >= 0);
                    }

                    // Maps the local pointIndex onto the profile's point number, counting down
                    // when the range runs backwards. For example, start 5 and end 2 turn
                    // pointIndex 0 and 1 into points 5 and 4, while start 2 and end 5 turn
                    // pointIndex 1 into point 3.
                    PointIndex = startPointIndex > endpointIndex ? startPointIndex - pointIndex : pointIndex + startPointIndex;

                    //未检定过压力点时，下行首点直接取上行的值
                    if (course == TestStroke.Desc && ct == 1 && 
                        (!profile.IsOverPressure && !profile.IsComRange 
                        || (profile.IsComRange && (!profile.IsOverPressure2 && isNegative || !profile.IsOverPressure && !isNegative))) 
                        && (ProgramStatus != TestProgramStatus.CalPreviousPoint))
                    {
                        // Reached only on the first descending visit, when the matching
                        // overpressure flag is off and the user did not arrive by a previous-point
                        // jump. Positive compound ranges test IsOverPressure, negative ones test
                        // IsOverPressure2, and plain ranges need IsOverPressure off. For every
                        // unit, the descending reference, string, EMF, unit value and image are
                        // copied from the ascending side, so this top point is not driven or read
                        // again.
                        for (int i = 0; i < this.UUTTestPanels.Count; ++i)
                        {
                            // The record index places each point's cycles side by side. For
                            // example, PointIndex 2 with CycleCount 3 and CycleIndex 1 gives 2 * 3
                            // + 1 - 1 = 6.
                            RoundTripPressureTransmitterSetPointData data = GetRoundTripSetPointData(
                                 this.UUTTestPanels[i].UUTTestData, PointIndex * CycleCount + CycleIndex - 1);
                            data.DescRefValue = data.AscRefValue;
                            data.DescRefValueString = data.AscRefValueString;
                            data.DescRefEMF = data.AscRefEMF;
                            data.DescUUTValue = data.AscUUTValue;
                            data.DescImageFileID = data.AscImageFileID;
                            // AssignmentData runs before Calculate here, in the same order as the
                            // normal storing step, and the finish date is stamped after both.
                            data.AssignmentData();
                            data.Calculate();
                            data.FinishTestDate = DateTime.Now;
                        }
                        // Skips driving and collecting for this point, but ct has already counted
                        // it, so the descending pass moves on to the next point.
                        continue;
                    }

                    // This block can only close the input panel. When none of its conditions
                    // match, IsOpenDataInputPanel keeps the value it had when the point began.
                    if (!this.CalibrationProfile.IsReferenceJudgeStable)
                    {
                        // A controller counts as real only when it exists, has a CommInstance and
                        // that instance is not virtual.
                        if (this.WorkingPressureController != null
                          && this.WorkingPressureController.CommInstance != null
                          && !this.WorkingPressureController.CommInstance.IsVirtualed)
                        {
                            // With a real controller attached, the data input panel starts closed
                            // and opens only if manual entry turns out to be needed.
                            IsOpenDataInputPanel = false;
                        }
                        else if (WorkingReference != null
                            && WorkingReference.CommInstance != null
                            && !WorkingReference.CommInstance.IsVirtualed)
                        {
                            // With a real reference but no real controller, the panel is closed
                            // only when every unit is read by a multimeter.
                            bool isAllValidMultimeter = true;
                            // The scan stops at the first unit without a valid multimeter, because
                            // one such unit is enough to keep the panel as it is.
                            for (int i = 0; i < this.UUTTestPanels.Count; i++)
                            {
                                PressureTransmitterTestPanelViewModelBase panelViewModel =
                                    this.UUTTestPanels[i] as PressureTransmitterTestPanelViewModelBase;
                                if (!panelViewModel.IsValidMultimeter)
                                {
                                    isAllValidMultimeter = false;
                                    break;
                                }
                            }
                            if (isAllValidMultimeter)
                                IsOpenDataInputPanel = false;
                        }
                        else if (IsShowPressureMultiplexSwitchPanel)
                        {
                            // With neither a real controller nor a real reference, showing the
                            // multiplex switch panel is enough to start with the input panel
                            // closed.
                            IsOpenDataInputPanel = false;
                        }
                    }
                    else//用户选择标准器判断
                    {
                        // Under the reference judge only a real reference decides; the controller
                        // and the multimeters are not considered.
                        if (WorkingReference != null
                            && WorkingReference.CommInstance != null
                            && !WorkingReference.CommInstance.IsVirtualed)
                        {
                            IsOpenDataInputPanel = false;
                        }
                    }

                    //重置控制，稳定状态标签
                    PressureControllerControlState = false;
                    // Both flags are cleared before each point so that the previous point's stable
                    // state cannot carry over.
                    PressureControllerStableState = false;
                    // This repeats the check at method entry, so a pause or stop requested during
                    // the previous point is honoured before the next point starts.
                    if (ProgramStatus == TestProgramStatus.Pausing)
                        SetPauseStatus();

                    //仅结束程序运行
                    if (ProgramStatus == TestProgramStatus.Stopping)
                        return;

                    // Overwriting the status here clears a navigation request that the previous
                    // point already acted on, so the checks further down react only to requests
                    // made while this point runs.
                    ProgramStatus = TestProgramStatus.Calibrating;
                    
                    // CurrentSetPoint is looked up by the local pointIndex, while the profile
                    // number PointIndex addresses the stored records.
                    CurrentSetPoint = orderedSetPoints[pointIndex];

                    // The manual control target is offset from the set point by
                    // ManualControlPressureDiff.
                    ManualControlPressureValue = CurrentSetPoint.SetPoint +
                                                 ManualControlPressureDiff;
                    // The manual control panel is hidden at the start of every point; its target
                    // value is computed just above.
                    IsShowManualControlPressurePanel = false;

                    //因为允许重复循环，所以清除点的次数计数
                    testPointCount = 0;

                    //传递当前设定值至被检仪表
                    for (int uutTestPanelIndex = 0; uutTestPanelIndex < this.UUTTestPanels.Count; uutTestPanelIndex++)
                    {
                        PressureTransmitterTestPanelViewModelBase uutTestPanelViewModel =
                            this.UUTTestPanels[uutTestPanelIndex] as PressureTransmitterTestPanelViewModelBase;
                        PressureTransmitterInfo pressureTransmitterInfo =
                            uutTestPanelViewModel.UUTInfo as PressureTransmitterInfo;
                        // Every unit, TDAP ones included, starts the point unconfirmed. The
                        // collection loop further down waits until each panel's IsConfirmUUTValue
                        // is true again.
                        uutTestPanelViewModel.IsConfirmUUTValue = false;
                        // TDAP units are skipped here. Their values come from the live-data
                        // validity check started after collection.
                        if (uutTestPanelViewModel.IsTDAPDevice)
                        {
                            continue;
                        }

                        // Units without a valid multimeter get the nominal value prefilled for
                        // manual entry. For electric-signal units this is the expected output
                        // signal at the set point, otherwise the pressure itself.
                        if (!uutTestPanelViewModel.IsValidMultimeter)
                        {
                            // PressureToEMF turns the set point into the unit's output signal, so
                            // the unit string comes from OutputSignal rather than from the set
                            // point.
                            if (pressureTransmitterInfo.IsElectricSignalData)
                            {
                                uutTestPanelViewModel.UUTValue =
                                    pressureTransmitterInfo.PressureToEMF(
                                        this.CurrentSetPoint.SetPoint);
                                uutTestPanelViewModel.UUTValueString =
                                    uutTestPanelViewModel.UUTValue.ToString();
                                uutTestPanelViewModel.UUTUnitString =
                                    pressureTransmitterInfo.OutputSignal.Unit;
                            }
                            else
                            {
                                // For units that report pressure directly, the nominal value is
                                // the set point in the set point's own unit.
                                uutTestPanelViewModel.UUTValue = this.CurrentSetPoint.SetPoint;
                                uutTestPanelViewModel.UUTValueString =
                                    uutTestPanelViewModel.UUTValue.ToString();
                                uutTestPanelViewModel.UUTUnitString =
                                    this.CurrentSetPoint.Unit;
                            }
                        }
                    }

                    //保存测试结果
                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        // Each panel's selected record becomes the one for this point and cycle,
                        // using the same index as every other record lookup in this method.
                        UUTTestPanels[i].SelectedPressureSetPointData =
                            GetRoundTripSetPointData(UUTTestPanels[i].UUTTestData,
                            PointIndex * CycleCount + CycleIndex - 1);

                        // SetTestDataStatus runs for every panel on every visit, before the start
                        // date is stamped, and receives the whole point list and the polarity.
                        SetTestDataStatus(this.UUTTestPanels[i].UUTTestData, orderedSetPoints, isNegative);
                        // The start date is set only on the ascending pass, so the descending
                        // visit keeps the time the point was first started. The finish date is
                        // cleared until results are calculated.
                        if (course == TestStroke.Asc)
                        {
                            UUTTestPanels[i].SelectedPressureSetPointData.StartTestDate = DateTime.Now;
                            UUTTestPanels[i].SelectedPressureSetPointData.FinishTestDate = null;
                        }
                    }

                    // GetWorkingSolutionDevice is called with the new set point before the
                    // reference and controller are examined for this point.
                    GetWorkingSolutionDevice(CurrentSetPoint);
                    // With a virtual reference there is no live reading, so the set point itself
                    // stands in as the reference pressure.
                    if (WorkingReference != null
                        && WorkingReference.CommInstance != null
                        && WorkingReference.CommInstance.IsVirtualed)
                    {
                        this.RealReferencePressure =
                            new Pressure(CurrentSetPoint.SetPoint,
                                         CurrentSetPoint.Unit);
                    }

                    // A pause that is requested while the set point is being prepared makes the
                    // point run again.
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        //暂停后，会重新执行检定
                        if (course == TestStroke.Asc)
                            pointIndex--;
                        else
                            pointIndex++;
                        // For example, ascending at pointIndex 2 with ct 3 becomes pointIndex 1
                        // and ct 2. The next iteration raises both back, so the same point runs
                        // again without using up a visit.
                        ct--;
                    }
                    else if (ProgramStatus == TestProgramStatus.Stopping)
                        return;//仅结束程序运行
                    else
                    {
                        //发送控制器设定值
                        if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                        {
                            // A target is sent only to a real controller. With a virtual or
                            // missing controller no target goes out and RealControllerValue is not
                            // refreshed here. The target pairs the set point value with the
                            // profile range unit name.
                            Pressure setPressure = new Pressure(CurrentSetPoint.SetPoint, this.CalibrationProfile.Range.Unit.Name);
                            try
                            {
                                // Only a BeyondSetPointRange failure is handled here. Any other
                                // PressureControllerSetPressureException is rethrown and leaves
                                // the method, and other exception types are not caught here.
                                SetTargetPressure(setPressure);
                            }
                            catch (PressureControllerSetPressureException ex)
                            {
                                // BeyondSetPointRange is the one failure the user can resolve by
                                // skipping the point.
                                if (ex.ExceptionType == PressureControllerSetPressureException.ControlExceptionType.BeyondSetPointRange)
                                {
                                    // result starts as None, so the cycle ends unless the delegate
                                    // records Yes.
                                    MessageBoxResult result = MessageBoxResult.None;
                                    // The question is shown through DispatcherInvoke, and the
                                    // answer is written into result from inside the delegate.
                                    DispatcherInvoke(new Action(() =>
                                    {
                                        string tis = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETPOINTFLOWOUTSKIP");
                                        result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), tis);
                                    }));
                                    // Yes skips a point the source cannot reach. ct has already
                                    // counted it, so the pass moves on. Any other answer ends this
                                    // cycle.
                                    if (result == MessageBoxResult.Yes)
                                    {
                                        // 标准源给不到设定的最后一点，不采集这一点
                                        continue;
                                    }
                                    // Returning ends the whole cycle, including a descending pass
                                    // not yet run, and leaves the records as they are.
                                    return;
                                }
                                else
                                    throw ex;
                            }
                            // Gives the controller a second to act on the new target before its
                            // live state is read.
                            Thread.Sleep(1000);
                            // The live data is read once, right after the delay, then converted
                            // and stored in RealControllerValue for the stability loops.
                            PressureControllerMeasureValue controllerLiveData = (WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                            // The controller may report in its own unit. Converting to the profile
                            // range unit keeps the later comparisons consistent.
                            controllerLiveData.CurrentPressure = new Pressure(UnitConverter.TransferUnit(controllerLiveData.CurrentPressure.P, controllerLiveData.CurrentPressure.Unit, this.CalibrationProfile.Range.Unit),
                                this.CalibrationProfile.Range.Unit.Name);
                            // The stability loops below poll RealControllerValue, so this gives
                            // them a reading taken after the new target was sent.
                            this.RealControllerValue = controllerLiveData;
                        }

                        //取各个被检仪表的最大误差限，用于稳定性判断
                        double minUUTAllowErrorValue = double.NaN;
                        double maxUUTAllowErrorValue = double.NaN;
                        // After the loop this holds the range of the last panel only, and that
                        // range drives the stability tolerance below.
                        PressureRange tempUUTRange = PressureRange.Empty;
                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                            PressureTransmitterInfo info = UUTTestPanels[i].UUTInfo as PressureTransmitterInfo;
                            tempUUTRange = info.Range;

                            // Each unit's allowed error at the current set point feeds the minimum
                            // and maximum that the reference-judge checks use.
                            double errorValue = info.GetPressureToleranceValue(this.CurrentSetPoint.SetPoint, double.NaN);
                            if (double.IsNaN(minUUTAllowErrorValue) || minUUTAllowErrorValue > errorValue)
                                minUUTAllowErrorValue = errorValue;
                            if (double.IsNaN(maxUUTAllowErrorValue) || maxUUTAllowErrorValue < errorValue)
                                maxUUTAllowErrorValue = errorValue;
                        }

                        // The do-while below repeats the whole stability wait only when the
                        // post-stable delay finds that stability was lost.
                        bool isNeedReset = false;
                        do
                        {
                            // Under the controller judge, stability comes from the controller's
                            // own StableState, polled through RealControllerValue.
                            if (!this.CalibrationProfile.IsReferenceJudgeStable)
                            {
                                if (this.WorkingPressureController != null
                                && this.WorkingPressureController.CommInstance != null)
                                {
                                    // With a virtual controller no wait happens.
                                    // PressureControllerStableState stays false from the reset
                                    // above, and control moves to the idle loop further down.
                                    if (!this.WorkingPressureController.CommInstance.IsVirtualed)
                                    {
                                        // Collection needs at least three consecutive stable
                                        // polls, about 0.1 apart. Any unstable poll resets the
                                        // count to zero.
                                        int stableTimes = 0;
                                        do
                                        {
                                            if (ProgramStatus == TestProgramStatus.Stopping)
                                                return;
                                            // Any user navigation or a switch to collecting leaves
                                            // the wait early. The status checks after the outer
                                            // loop decide what happens next.
                                            if ((ProgramStatus == TestProgramStatus.Pausing
                                                || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                                || ProgramStatus == TestProgramStatus.CalPreviousPoint
                                                || ProgramStatus == TestProgramStatus.CalNextPoint)
                                                || ProgramStatus == TestProgramStatus.CollectingData)
                                                break;
                                            DispatcherSleeper.Sleep(0.1);
                                            // Polls with no reading or with a fault leave
                                            // stableTimes unchanged, so they neither add to nor
                                            // break a run of stable polls. The loop test also
                                            // refuses to exit while RealControllerValue is null.
                                            if (RealControllerValue == null)
                                                continue;
                                            if (RealControllerValue.IsFault)
                                                continue;
                                            if (RealControllerValue.ControlMode == PressureControlMode.Control
                                                || RealControllerValue.ControlMode == PressureControlMode.Control)
                                                PressureControllerControlState = true;

                                            // For example, polls stable, stable, unstable, stable,
                                            // stable, stable give counts 1, 2, 0, 1, 2, 3, and the
                                            // loop exits after the sixth poll.
                                            if (!RealControllerValue.StableState)
                                                stableTimes = 0;
                                            else
                                                stableTimes++;
                                            // The published flag follows the latest poll, so it
                                            // can be true before a run of three stable polls is
                                            // complete.
                                            PressureControllerStableState = RealControllerValue.StableState;
                                        } while (RealControllerValue == null || !RealControllerValue.StableState || stableTimes < 3);
                                    }
                                }
                            }
                            else//判断标准压力是否稳定
                            {
                                // Under the reference judge, stability comes from
                                // IsStableByReferenceJudge, with a tolerance built from the last
                                // panel's range.
                                if (WorkingReference != null
                                    && WorkingReference.CommInstance != null)
                                {
                                    // A virtual reference skips this wait, so
                                    // PressureControllerStableState stays false and the idle loop
                                    // runs instead.
                                    if (!WorkingReference.CommInstance.IsVirtualed)
                                    {
                                        //量程百分比
                                        double dynamicDiagramToleranceValue = tempUUTRange.GetSpan() * (this.CalibrationProfile.StabilityParameter * 0.01);
                                        // A new DataCollector for each point keeps earlier points'
                                        // readings out of the judgement. The tolerance is a
                                        // percentage of tempUUTRange's span: span 1.6 with
                                        // StabilityParameter 5 gives 1.6 * 0.05 = 0.08.
                                        // LimitCollectionTime is passed as the seconds field of
                                        // the TimeSpan.
                                        this.BalanceInstance = new DataCollector(dynamicDiagramToleranceValue,
                                                                                this.CalibrationProfile.LimitDataSize,
                                            new TimeSpan(0, 0, this.CalibrationProfile.LimitCollectionTime));
                                        do
                                        {
                                            if (ProgramStatus == TestProgramStatus.Stopping)
                                                return;
                                            if ((ProgramStatus == TestProgramStatus.Pausing
                                                || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                                || ProgramStatus == TestProgramStatus.CalPreviousPoint
                                                || ProgramStatus == TestProgramStatus.CalNextPoint)
                                                || ProgramStatus == TestProgramStatus.CollectingData)
                                                break;
                                            DispatcherSleeper.Sleep(0.1);
                                            // As in the controller wait, null or faulted readings
                                            // skip the stability update. The loop test keeps
                                            // waiting while RealControllerValue is null, even
                                            // though stability is judged from the reference.
                                            if (RealControllerValue == null)
                                                continue;
                                            if (RealControllerValue.IsFault)
                                                continue;
                                            if (RealControllerValue.ControlMode == PressureControlMode.Control
                                                || RealControllerValue.ControlMode == PressureControlMode.Control)
                                                PressureControllerControlState = true;

                                            // Under the reference judge, the pressure must be
                                            // stable within the tightest unit tolerance and also
                                            // close to the set point within the loosest one.
                                            PressureControllerStableState = this.IsStableByReferenceJudge(
                                                    minUUTAllowErrorValue);
                                        } while (RealControllerValue == null
                                            || !PressureControllerStableState
                                            || !IsReferencePressureCloseToCurrentSetPoint(maxUUTAllowErrorValue));
                                    }
                                }
                            }

                            // Set to true below only when stability is lost during the post-stable
                            // delay. The outer loop then waits for stability again before
                            // collecting.
                            isNeedReset = false;
                            // A stable state leads to the optional settling delay below. Otherwise
                            // the idle loop waits for the user, for the input panel, or for a
                            // communication failure with a missing or virtual source.
                            if (this.PressureControllerStableState)
                            {
                                if (!this.CalibrationProfile.IsReferenceJudgeStable)
                                {
                                    // The extra settling delay after stability applies only when
                                    // the controller judges stability. A value of zero or less
                                    // just yields once and pumps UI events.
                                    if (GlobalParam.Instance.DelayAfterStablity <= 0)
                                    {
                                        Thread.Sleep(0);
                                        Dispatcher.CurrentDispatcher.DoEvents();
                                    }
                                    else
                                    {
                                        // The delay is measured on the wall clock from this
                                        // moment. With DelayAfterStablity 5 it polls roughly every
                                        // 30 ms until 5 seconds have passed.
                                        DateTime startTime = DateTime.Now;
                                        TimeSpan waitTime;
                                        do
                                        {
                                            // Breaking out for a request leaves isNeedReset false,
                                            // so the outer loop ends and the status checks after
                                            // it act on the request.
                                            if (ProgramStatus == TestProgramStatus.Stopping)
                                                return;
                                            if ((ProgramStatus == TestProgramStatus.Pausing
                                                || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                                || ProgramStatus == TestProgramStatus.CalPreviousPoint
                                                || ProgramStatus == TestProgramStatus.CalNextPoint)
                                                || ProgramStatus == TestProgramStatus.CollectingData)
                                                break;
                                            // Thread.Sleep(0) yields, the 30 ms sleep spaces the
                                            // polls, and DoEvents keeps dispatcher work running
                                            // while this thread waits.
                                            Thread.Sleep(0);
                                            Thread.Sleep(30);
                                            Dispatcher.CurrentDispatcher.DoEvents();
                                            // Losing stability during the delay aborts the wait
                                            // and forces the outer loop to wait for stability
                                            // again.
                                            if (!RealControllerValue.StableState)
                                            {
                                                isNeedReset = true;
                                                // The displayed stable state drops to the lost state
                                                // before the wait restarts.
                                                PressureControllerStableState = RealControllerValue.StableState;
                                                break;
                                            }

                                            waitTime = DateTime.Now - startTime;
                                        } while (waitTime.TotalSeconds < GlobalParam.Instance.DelayAfterStablity);
                                    }
                                }
                            }
                            else
                            {
                                // When no stable state was reached, for example with a virtual or
                                // missing controller, this loop idles until the user acts, the
                                // data input panel opens, or communication with the source is
                                // unavailable.
                                while (true)
                                {
                                    // A stop only breaks this loop; the return for it comes right
                                    // after the stability loop.
                                    if ((ProgramStatus == TestProgramStatus.Stopping
                                        || ProgramStatus == TestProgramStatus.Pausing
                                        || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                        || ProgramStatus == TestProgramStatus.CalPreviousPoint
                                        || ProgramStatus == TestProgramStatus.CalNextPoint)
                                        || ProgramStatus == TestProgramStatus.CollectingData)
                                        break;

                                    // With EnabledInstrumentReconginer set, none of the checks
                                    // below apply, and the loop ends only on a status change.
                                    if (!EnabledInstrumentReconginer)
                                    {
                                        // While every device can communicate, the loop keeps
                                        // waiting until IsOpenDataInputPanel becomes true.
                                        if (IsAllCanCommunicate())
                                        {
                                            if (IsOpenDataInputPanel)
                                                break;
                                        }
                                        else
                                        {
                                            // When some device cannot communicate, the loop ends
                                            // only if the stability source for the current judge
                                            // is missing or virtual; with a real source it keeps
                                            // waiting.
                                            if (!this.CalibrationProfile.IsReferenceJudgeStable)
                                            {
                                                if (this.WorkingPressureController == null
                                                    || this.WorkingPressureController.CommInstance == null
                                                    || this.WorkingPressureController.CommInstance.IsVirtualed)
                                                {
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                // The reference judge follows the same rule: a
                                                // missing or virtual reference ends the wait, while
                                                // a real one that cannot communicate keeps it going.
                                                if (WorkingReference == null
                                                    || WorkingReference.CommInstance == null
                                                    || WorkingReference.CommInstance.IsVirtualed)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    // Each idle round sleeps 200 ms before checking again.
                                    Thread.Sleep(200);
                                }
                            }
                        } while (isNeedReset);

                        // A stop request that broke any of the waits above turns into a return
                        // here, before anything is collected.
                        if (this.ProgramStatus == TestProgramStatus.Stopping)
                            return;

                        // Pause or redo before collecting undoes this iteration's step, so the
                        // loop returns to the same point. The ct-- keeps the visit count
                        // unchanged.
                        if (ProgramStatus == TestProgramStatus.Pausing
                            || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            // This undo matches the one used for a pause while the set point was
                            // being prepared.
                            if (course == TestStroke.Asc)
                                pointIndex--;
                            else
                                pointIndex++;
                            ct--;
                            continue;
                        }
                        else
                        {
                            // A next-point request is not a jump at this stage. It falls through
                            // to collection, where goNextPoint makes multiplexed units use
                            // GoNextPointConfirmDataInput instead of a switch reading.
                            if (ProgramStatus == TestProgramStatus.CalNextPoint) { }
                            else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                            {
                                if (course == TestStroke.Asc)
                                {
                                    // For example, ascending at pointIndex 3 with ct 4 becomes
                                    // pointIndex 1 and ct 2. The next iteration makes them 2 and
                                    // 3, so the previous point runs and the pass still ends only
                                    // after its last point.
                                    if (pointIndex > 0)
                                    {
                                        // Moves two back because the next iteration adds one,
                                        // which lands on the previous point. ct is rolled back by
                                        // two as well, so the revisit does not shorten the pass.
                                        // On the first point nothing moves, and the current point
                                        // is collected as normal.
                                        pointIndex -= 2;
                                        ct -= 2;
                                        continue;
                                    }
                                }
                                else
                                {
                                    // For example, descending over 5 points at pointIndex 2
                                    // becomes 4, and the next decrement lands on 3, one step back
                                    // toward the top.
                                    if (pointIndex < orderedSetPoints.Count - 1)
                                    {
                                        // This is the descending mirror of the previous-point
                                        // jump: add two, and the next decrement lands one point
                                        // back toward the top.
                                        pointIndex += 2;
                                        ct -= 2;
                                        continue;
                                    }
                                }
                            }

                            // If the status is already CollectingData, confirmations made in the
                            // meantime are kept; otherwise every panel starts collection
                            // unconfirmed.
                            if (!(ProgramStatus == TestProgramStatus.CollectingData))
                                for (int i = 0; i < this.UUTTestPanels.Count; i++)
                                    this.UUTTestPanels[i].IsConfirmUUTValue = false;

                            // This must be read before ProgramStatus is overwritten on the next
                            // line, because the CalNextPoint request would otherwise be lost.
                            bool goNextPoint = (ProgramStatus == TestProgramStatus.CalNextPoint);
                            // From here on, the collection wait below watches only for stop and
                            // navigation requests; CollectingData itself does not end it.
                            ProgramStatus = TestProgramStatus.CollectingData;

                            // On the descending zero point a zero step runs before readings are
                            // taken. The auto-reader path does the same below.
                            if (course == TestStroke.Desc && (CurrentSetPoint != null && CurrentSetPoint.SetPoint == 0) && !EnabledInstrumentReconginer)
                            {
                                // IsZero runs once per point, before the per-unit reads, and only
                                // when instrument recognition is off; the auto-reader path calls
                                // it separately.
                                IsZero();
                            }
                            // isValidUUTData turns false as soon as a non-TDAP unit without a
                            // valid multimeter is found, and that opens the input panel after the
                            // loop.
                            bool isValidUUTData = true;
                            for (int i = 0; i < this.UUTTestPanels.Count; i++)
                            {
                                PressureTransmitterTestPanelViewModelBase uutTestPanelViewModel =
                                    this.UUTTestPanels[i] as PressureTransmitterTestPanelViewModelBase;
                                PressureTransmitterInfo pressureTransmitterInfo =
                                    uutTestPanelViewModel.UUTInfo as PressureTransmitterInfo;
                                RoundTripPressureTransmitterSetPointData data = GetRoundTripSetPointData(
                                    this.UUTTestPanels[i].UUTTestData, PointIndex * CycleCount + CycleIndex - 1);

                                // TDAP units get no reading in this loop; their confirmation is
                                // left to the live-data validity check started below.
                                if (uutTestPanelViewModel.IsTDAPDevice)
                                    continue;

                                // Readings come through the multiplex switch only when fieldbus
                                // remote communication is off and HART, multiple units or the
                                // switch panel are in use.
                                if (!EnabledPressureMultiplexSwitch_FieldbusRemoteComm
                                    && (EnabledPressureMultiplexSwitch_HARTRemoteComm || EnabledPressureMultiplexSwitch_MoreThenOneUUT || IsShowPressureMultiplexSwitchPanel))
                                {
                                    if (!EnabledInstrumentReconginer)
                                    {
                                        // On a next-point request, the multiplexed path confirms
                                        // the data input through GoNextPointConfirmDataInput
                                        // rather than reading through the switch.
                                        if (!goNextPoint)
                                            ReadPressureMultiplexSwitchUUTData(uutTestPanelViewModel, data, course);
                                        else
                                            GoNextPointConfirmDataInput(course);
                                    }
                                }

                                // With EnabledInstrumentReconginer set, nothing is read per unit
                                // here, and AutoReadUUTValue handles the units after the loop.
                                if (!EnabledInstrumentReconginer)
                                {
                                    // For electric-signal units, RefValue becomes the live
                                    // reference converted with PressureToEMF. Every hand-read unit
                                    // gets a nominal value, and a stored reading replaces it
                                    // below.
                                    if (!uutTestPanelViewModel.IsValidMultimeter)
                                    {
                                        isValidUUTData = false;
                                        if (pressureTransmitterInfo.IsElectricSignalData)
                                        {
                                            uutTestPanelViewModel.RefValue = pressureTransmitterInfo.PressureToEMF(RealReferencePressure.P);
                                            uutTestPanelViewModel.UUTValue =
                                                pressureTransmitterInfo.PressureToEMF(
                                                    this.CurrentSetPoint.SetPoint);
                                            uutTestPanelViewModel.UUTValueString =
                                                uutTestPanelViewModel.UUTValue.ToString();
                                            uutTestPanelViewModel.UUTUnitString =
                                                pressureTransmitterInfo.OutputSignal.Unit;
                                        }
                                        else
                                        {
                                            uutTestPanelViewModel.UUTValue = CurrentSetPoint.SetPoint;
                                            uutTestPanelViewModel.UUTValueString =
                                                uutTestPanelViewModel.UUTValue.ToString();
                                            uutTestPanelViewModel.UUTUnitString =
                                                CurrentSetPoint.Unit;
                                        }

                                        // Showing the stored reading when there is one means that
                                        // a point revisited after a redo or a previous-point jump
                                        // displays the value already entered, not the nominal one.
                                        if (course == TestStroke.Asc)
                                        {
                                            if (WorkingReference != null
                                                && WorkingReference.CommInstance != null
                                                && WorkingReference.CommInstance.IsVirtualed)
                                            {
                                                if (i == 0)//第一个被检设备计算出的一个压力值
                                                {
                                                    // With a virtual reference, the first unit's stored
                                                    // reference value, or the set point if none is
                                                    // stored yet, becomes the reference for all units.
                                                    RealReferencePressure = double.IsNaN(data.AscRefValue) ? new Pressure(
                                                          CurrentSetPoint.SetPoint, CurrentSetPoint.Unit) : new Pressure(data.AscRefValue, CurrentSetPoint.Unit);
                                                }
                                            }
                                            if (!double.IsNaN(data.AscUUTValue))
                                            {
                                                // The stored reading is shown with the output signal
                                                // unit, even where the nominal value just set used
                                                // the set point unit.
                                                uutTestPanelViewModel.UUTValue = data.AscUUTValue;
                                                uutTestPanelViewModel.UUTValueString =
                                                    uutTestPanelViewModel.UUTValue.ToString();
                                                uutTestPanelViewModel.UUTUnitString =
                                                    pressureTransmitterInfo.OutputSignal.Unit;
                                            }
                                        }
                                        else
                                        {
                                            if (WorkingReference != null
                                                && WorkingReference.CommInstance != null
                                                && WorkingReference.CommInstance.IsVirtualed)
                                            {
                                                // This is the descending counterpart of the shared
                                                // reference, drawn from DescRefValue.
                                                if (i == 0)//第一个被检设备计算出的一个压力值
                                                {
                                                    RealReferencePressure =
                                                         double.IsNaN(data.DescRefValue) ? new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit) : new Pressure(data.DescRefValue,
                                                            CurrentSetPoint.Unit);
                                                }
                                            }
                                            // On the descending pass the display falls back to the
                                            // ascending reading when no descending one exists yet.
                                            if (!double.IsNaN(data.DescUUTValue))
                                            {
                                                uutTestPanelViewModel.UUTValue = data.DescUUTValue;
                                                uutTestPanelViewModel.UUTValueString =
                                                    uutTestPanelViewModel.UUTValue.ToString();
                                                uutTestPanelViewModel.UUTUnitString =
                                                    pressureTransmitterInfo.OutputSignal.Unit;
                                            }
                                            else if (!double.IsNaN(data.AscUUTValue))
                                            {
                                                uutTestPanelViewModel.UUTValue = data.AscUUTValue;
                                                uutTestPanelViewModel.UUTValueString =
                                                    uutTestPanelViewModel.UUTValue.ToString();
                                                uutTestPanelViewModel.UUTUnitString =
                                                    pressureTransmitterInfo.OutputSignal.Unit;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The multimeter is read here only without a parallel
                                        // collector. The panel is confirmed either way.
                                        if (WorkingParallelCollector == null)
                                            GetMultimeterCollectedDataWithFilter(uutTestPanelViewModel, data, course);
                                        // Confirming right after the read means the collection
                                        // wait never waits on a multimeter unit.
                                        uutTestPanelViewModel.IsConfirmUUTValue = true;
                                    }
                                }
                            }

                            if (!EnabledInstrumentReconginer)
                            {
                                // Any unit needing manual entry opens the input panel. Collection
                                // then waits below until every panel is confirmed.
                                if (!isValidUUTData)
                                {
                                    // InitDataInputPanel prepares the panel before it opens. The
                                    // open flag is set only in this case and is not cleared here
                                    // when every unit has a multimeter.
                                    InitDataInputPanel();
                                    IsOpenDataInputPanel = !isValidUUTData;
                                }
                            }
                            else//自动读取仪表
                            {
                                // Without an online auto reader the run pauses instead of
                                // collecting.
                                if (IsAutoReaderOnLine())
                                {
                                    if (course == TestStroke.Desc && (CurrentSetPoint != null && CurrentSetPoint.SetPoint == 0))
                                    {
                                        IsZero();
                                    }
                                    AutoReadUUTValue(orderedSetPoints);
                                }
                                else
                                    this.PauseCalibration();
                            }

                            // TDAP units start unconfirmed with no wait time. The validity timer
                            // stops after results are stored.
                            if (IsSupportScanTDAPDevice)
                            {
                                // Every TDAP panel is reset to invalid live data with zero wait
                                // time, and liveDataLimitTime marks when this point's validity
                                // check began.
                                UUTTestPanels.Where(t => t.IsTDAPDevice).ForEach(t =>
                                {
                                    t.IsLiveDataValid = false;
                                    t.WaiteForTime = TimeSpan.Zero;
                                });
                                liveDataLimitTime = DateTime.Now;
                                VerifyingLiveDataValidity = true;
                                // The timer starts for each point that reaches collection with
                                // TDAP scanning supported, and it is stopped after the point's
                                // results are stored.
                                updateUUTLiveDataValidityTimerThread.Start();
                            }

                            // Loops until every panel has confirmed its value, or until stop or
                            // navigation. Meanwhile it keeps the control and stable indicators
                            // updated.
                            bool isAllNotNaN = true;
                            // The wait has no time limit; each round pauses 0.2 before checking
                            // the panels.
                            do
                            {
                                //并行：等待数据全部采集到,
                                //中止
                                //跳至某点，暂停
                                if (ProgramStatus == TestProgramStatus.Stopping)
                                    return;
                                // Navigation requests break the wait without storing anything. The
                                // checks after it decide whether the point repeats, moves back or
                                // is stored.
                                if (ProgramStatus == TestProgramStatus.Pausing
                                    || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                    || ProgramStatus == TestProgramStatus.CalPreviousPoint
                                    || ProgramStatus == TestProgramStatus.CalNextPoint)
                                    break;
                                // The control indicator is only ever raised inside this loop; it
                                // was reset at the start of the point.
                                if (this.WorkingPressureController != null
                                    && !this.WorkingPressureController.CommInstance.IsVirtualed)
                                {
                                    if (RealControllerValue != null && !RealControllerValue.IsFault)
                                    {
                                        if (RealControllerValue.ControlMode == PressureControlMode.Control)
                                            PressureControllerControlState = true;
                                    }
                                }

                                // The stable indicator follows the same judge that was used before
                                // collection, either the controller reading or the reference
                                // collector.
                                if (!this.CalibrationProfile.IsReferenceJudgeStable)
                                {
                                    if (RealControllerValue != null)
                                        PressureControllerStableState = RealControllerValue.StableState;
                                }
                                else//判断标准压力是否稳定
                                {
                                    // Under the reference judge, the indicator is refreshed only
                                    // when a BalanceInstance exists, and the reference wait
                                    // creates one for a real reference.
                                    if (BalanceInstance != null)
                                        PressureControllerStableState = this.IsStableByReferenceJudge(minUUTAllowErrorValue);
                                }

                                DispatcherSleeper.Sleep(0.2);

                                // The flag is reset every round, and the scan stops at the first
                                // unconfirmed panel.
                                isAllNotNaN = true;
                                foreach (UUTTestPanelViewModelBase panelViewModel in UUTTestPanels)
                                {
                                    if (!panelViewModel.IsConfirmUUTValue)
                                    {
                                        isAllNotNaN = false;
                                        break;
                                    }
                                }
                            } while (!isAllNotNaN);//每个面板都完成标记才算数据采集完毕

                            //保存环境温湿度
                            GlobalDAO.GetEnvironmentRealInfo(this.CalibrationProfile);

                            // Navigation during collection is handled as it is before collection,
                            // with redo and pause repeating the point and previous moving two
                            // steps back.
                            if ((ProgramStatus == TestProgramStatus.Pausing
                                     || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint))
                            {
                                if (course == TestStroke.Asc)
                                    pointIndex--;
                                else
                                    pointIndex++;
                                ct--;
                                continue;
                            }
                            else
                            {
                                // A next-point request during collection confirms the input
                                // through GoNextPointConfirmDataInput and then stores the point as
                                // on a normal finish.
                                if (ProgramStatus == TestProgramStatus.CalNextPoint)
                                    this.GoNextPointConfirmDataInput(course);
                                else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                                {
                                    if (course == TestStroke.Asc)
                                    {
                                        if (pointIndex > 0)
                                        {
                                            // This is the same two-step jump as before collection.
                                            // On the first point it falls through, and the point
                                            // is stored.
                                            pointIndex -= 2;
                                            ct -= 2;
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        if (pointIndex < orderedSetPoints.Count - 1)
                                        {
                                            pointIndex += 2;
                                            ct -= 2;
                                            continue;
                                        }
                                    }
                                }
                                //显示结论
                                for (int uutTestPanelIndex = 0; uutTestPanelIndex < this.UUTTestPanels.Count; uutTestPanelIndex++)
                                {
                                    // Results are stored for every panel, TDAP ones included, from
                                    // whatever UUTValue each panel holds now.
                                    PressureTransmitterTestPanelViewModelBase uutTestPanelViewModel =
                                        this.UUTTestPanels[uutTestPanelIndex] as PressureTransmitterTestPanelViewModelBase;
                                    RoundTripPressureTransmitterSetPointData data = GetRoundTripSetPointData(
                                        this.UUTTestPanels[uutTestPanelIndex].UUTTestData, PointIndex * CycleCount + CycleIndex - 1);
                                    // Ascending and descending results go into separate fields of
                                    // one record, so the round trip for a point and cycle lives in
                                    // a single object.
                                    if (course == TestStroke.Asc)
                                    {
                                        // A reference value that is already present, for example
                                        // one typed in, is kept. Otherwise the live reference
                                        // reading is used.
                                        data.AscRefValue = !double.IsNaN(data.AscRefValue) ? data.AscRefValue : RealReferencePressure.P;
                                        // The EMF is derived from the reference value just kept or
                                        // taken, so the two always match.
                                        data.AscRefEMF =
                                           (uutTestPanelViewModel.UUTInfo as PressureTransmitterInfo).PressureToEMF(
                                                    data.AscRefValue);
                                        // UUTValue is whatever the panel holds at this moment: a
                                        // read, auto-read, typed or nominal value.
                                        data.AscUUTValue = uutTestPanelViewModel.UUTValue;
                                        data.AscImageFileID = uutTestPanelViewModel.NotTappedUUTValueImageFileID;
                                        // The ascending values are copied into the descending
                                        // fields now, because the descending pass is skipped in
                                        // this mode.
                                        if (DefaultDescEqualAsc)
                                        {
                                            data.DescRefValue = data.AscRefValue;
                                            data.DescRefEMF = data.AscRefEMF;
                                            data.DescUUTValue = data.AscUUTValue;
                                            data.DescImageFileID = data.AscImageFileID;
                                        }
                                    }
                                    else
                                    {
                                        // The descending side follows the same rule: an existing
                                        // DescRefValue is kept, and otherwise the live reference
                                        // is used.
                                        data.DescRefValue = !double.IsNaN(data.DescRefValue) ? data.DescRefValue : RealReferencePressure.P;
                                        data.DescRefEMF =
                                   (uutTestPanelViewModel.UUTInfo as PressureTransmitterInfo).PressureToEMF(
                                            data.DescRefValue);
                                        data.DescUUTValue = uutTestPanelViewModel.UUTValue;
                                        data.DescImageFileID = uutTestPanelViewModel.NotTappedUUTValueImageFileID;
                                    }
                                    // Results are recalculated and the finish date is stamped only
                                    // after both reference and unit values are in place.
                                    data.AssignmentData();
                                    data.Calculate();
                                    data.FinishTestDate = DateTime.Now;
                                }

                                // The validity timer is stopped after every panel's results are
                                // stored, whether or not TDAP scanning started it for this point.
                                if (updateUUTLiveDataValidityTimerThread != null)
                                {
                                    updateUUTLiveDataValidityTimerThread.Stop();
                                    VerifyingLiveDataValidity = false;
                                }
                                //压力点过压力点
                                if (course == TestStroke.Asc && CalibrationProfile.RequiredExecuteOverPressureOfJJG(PointIndex))
                                {
                                    // Overpressure runs only on the ascending pass, after the
                                    // point's results are stored, and only at points the profile
                                    // marks by their profile number PointIndex. Its outcome gets
                                    // the same navigation checks as collection.
                                    OverPressureInfo overPressureInfo = ExecuteOverPressure();
                                    // A pause or redo during overpressure repeats the point, and
                                    // with it the point's collection.
                                    if (ProgramStatus == TestProgramStatus.Pausing
                                     || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                                    {
                                        if (course == TestStroke.Asc)
                                            pointIndex--;
                                        else
                                            pointIndex++;
                                        ct--;
                                        continue;
                                    }
                                    else
                                    {
                                        // A next-point request here simply falls through to
                                        // recording the overpressure result.
                                        if (ProgramStatus == TestProgramStatus.CalNextPoint)
                                        {
                                        }
                                        else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                                        {
                                            if (course == TestStroke.Asc)
                                            {
                                                if (pointIndex > 0)
                                                {
                                                    // A previous-point jump here keeps the point's
                                                    // stored results and discards this overpressure
                                                    // result, because the continue comes before it is
                                                    // recorded.
                                                    pointIndex -= 2;
                                                    ct -= 2;
                                                    continue;
                                                }
                                            }
                                            else
                                            {
                                                if (pointIndex < orderedSetPoints.Count - 1)
                                                {
                                                    pointIndex += 2;
                                                    ct -= 2;
                                                    continue;
                                                }
                                            }
                                        }

                                        // Only automatic overpressure results are recorded, and
                                        // the same record is appended to every unit.
                                        if (overPressureInfo != null && overPressureInfo.IsAutoOverPressure)
                                        {
                                            for (int uutTestPanelIndex = 0; uutTestPanelIndex < this.UUTTestPanels.Count; uutTestPanelIndex++)
                                            {
                                                // Only the two standard test data types keep an
                                                // overpressure record. Other data types are skipped.
                                                JJG882_2004_TestData uutTestData = this.UUTTestPanels[uutTestPanelIndex].UUTTestData as JJG882_2004_TestData;
                                                //历史数据可能不存在
                                                if (uutTestData != null)
                                                {
                                                    // The record list is created on first use, so test
                                                    // data that has no list yet still accepts the entry.
                                                    if (uutTestData.OverPressureRecord == null)
                                                        uutTestData.OverPressureRecord = new List<OverPressureInfo>();
                                                    uutTestData.OverPressureRecord.Add(overPressureInfo);
                                                }
                                                else
                                                {
                                                    // The second test data type is tried only when the
                                                    // first cast gives null.
                                                    JJG882_2019_TestData uutTestData1 = this.UUTTestPanels[uutTestPanelIndex].UUTTestData as JJG882_2019_TestData;
                                                    //历史数据可能不存在
                                                    if (uutTestData1 != null)
                                                    {
                                                        if (uutTestData1.OverPressureRecord == null)
                                                            uutTestData1.OverPressureRecord = new List<OverPressureInfo>();
                                                        uutTestData1.OverPressureRecord.Add(overPressureInfo);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
