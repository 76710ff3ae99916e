/*
 * Runs one calibration cycle of the indicator-error test over a slice of the profile's set points:
 * first the Down stroke, from the first point of the slice to the last, then the Up stroke back
 * again. For each point it drives the working pressure controller to the set point. It then waits
 * for stability, judged either by the controller's own stable flag or by the reference balance
 * (DataCollector). Next it gathers each panel's UUT reading and writes it, with the reference
 * pressure, into the panel's JJG1107_2015_TestData. ProgramStatus, which other code changes while
 * this method waits, is polled throughout: Stopping ends the run, while Pausing,
 * RedoCalCurrentPoint, CalPreviousPoint and CalNextPoint rewind or advance the point counters.
 * After a Down-stroke point is recorded, over-pressure is run where the profile asks for it.
 */
using System;
using System.Collections.Generic;
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Device.Base;
using Cal2.Windows.Mvvm;
using Cal2.DataAccess;
using Cal2.Util;
using System.ComponentModel.Composition;

namespace Cal2.Wpf.Modules.PressureControllerTestProgram.ViewModels
{
    public partial class GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// startPointIndex and endpointIndex select the slice of indicator-error points to run and
        /// may be given in either order; their order decides how the local point counter maps back
        /// to PointIndex.
        /// </summary>
        private void CalibrateIndicatorErrorPointsForCurrentCycle(int startPointIndex,int endpointIndex)
        {
            // A pause or stop requested before the first point is handled here, before any test
            // data or UI state is touched.
            if (ProgramStatus == TestProgramStatus.Pausing)
                this.SetPauseStatus();

            if (ProgramStatus == TestProgramStatus.Stopping)
                return;

            // Ends up true only when every panel has a DUT pressure controller with a non-virtual
            // CommInstance; a single panel without one makes it false. Later, when stability was
            // not reached, it decides whether the wait loop holds until the data input panel
            // opens.
            bool hasAnyReferencePressureController = true;
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                PressureControllerTestPanelViewModel panel = UUTTestPanels[i] as PressureControllerTestPanelViewModel;
                if (panel.DUTPressureController == null || panel.DUTPressureController.CommInstance == null || panel.DUTPressureController.CommInstance.IsVirtualed)
                    hasAnyReferencePressureController = false;
            }


            PressureControllerCalibrationProfile profile = CalibrationProfile as PressureControllerCalibrationProfile;
            // setPoints is only the requested slice, so it is indexed with the local counter
            // mPtCnt, while the per-panel result lists are indexed with PointIndex.
            var setPoints = profile.GetPoints(profile.TestItemOfIndicatorError, startPointIndex, endpointIndex);

            // A null slice ends the method before any stroke starts and leaves ProgramStatus
            // unchanged.
            if (setPoints==null) return;
            #region judge whether stable

            // The order matters: the Down stroke writes the Asc* fields and the Up stroke the
            // Desc* fields, and the Up stroke's first point is copied from the Down stroke's last
            // one.
            TestStroke[] runingStroke = { TestStroke.Down, TestStroke.Up };
            for (int r = 0; r < runingStroke.Length; r++)
            {
                TestStroke stroke = runingStroke[r];

                CurrStroke = stroke;
                // i counts iterations from 1 to v_cnt, and mPtCnt is the position in setPoints.
                // mPtCnt starts one step outside the list so that the first increment or decrement
                // lands on the first point of the stroke: Down goes from -1 to 0, Up goes from
                // Count to Count-1.
                int v_cnt = setPoints.Count;
                int i = 0;
                int mPtCnt = -1;
                if (stroke == TestStroke.Up) mPtCnt = setPoints.Count;
                #region Loop
                // Every rewind below moves i back by the same amount as mPtCnt, so the remaining
                // iterations always match the points still to be visited in this stroke.
                while ((++i) <= (v_cnt))
                {
                    #region stroke setting
                    if (stroke == TestStroke.Down)
                    {
                        // On the Down stroke "previous" means a lower index. With 5 points, mPtCnt
                        // 0 disables previous and mPtCnt 4 disables next.
                        mPtCnt++;
                        _CanCalPreviousPoint = mPtCnt > 0 ? true : false;
                        _CanCalNextPoint = mPtCnt < (setPoints.Count - 1);
                    }
                    else if (stroke == TestStroke.Up)
                    {
                        // On the Up stroke the direction flips and "previous" means a higher
                        // index. With 5 points, mPtCnt 4 disables previous and mPtCnt 0 disables
                        // next.
                        mPtCnt--;
                        _CanCalPreviousPoint = mPtCnt < (setPoints.Count - 1);
                        _CanCalNextPoint = mPtCnt > 0 ? true : false;
                    }

                    // Maps the local counter back to the full point list. With start 2 and end 6,
                    // mPtCnt 1 gives PointIndex 3; with start 6 and end 2, mPtCnt 1 gives 5.
                    this.PointIndex = startPointIndex > endpointIndex ? startPointIndex - mPtCnt : mPtCnt + startPointIndex;
                    // The first Up point is the same point the Down stroke just finished (mPtCnt
                    // Count-1), so it is not measured again. Its descending values are copied from
                    // the ascending ones instead. This happens unless the profile runs
                    // over-pressure, or the user stepped back onto it with CalPreviousPoint, in
                    // which case it is measured normally.
                    if (stroke == TestStroke.Up && i == 1 && !profile.IsOverPressure && ProgramStatus != TestProgramStatus.CalPreviousPoint)
                    {
                        for (int u = 0; u < UUTTestPanels.Count; u++)
                        {
                            if (profile.TestItemOfIndicatorError.IsShowTestItem)
                            {
                                // CycleIndex is 1-based, hence CycleIndex - 1 to reach this
                                // cycle's entry for the point.
                                RoundTripPressureControllerSetPointData SetPointResult = (UUTTestPanels[u].UUTTestData as JJG1107_2015_TestData).SetPointResult[PointIndex].GetSetPointData(CycleIndex - 1);
                                SetPointResult.DescRefValue = SetPointResult.AscRefValue;
                                SetPointResult.DescRefValueString = DecimalDigitsRound.Round(SetPointResult.DescRefValue, SetPointResult.TestData.ReferenceDecimalDigits);
                                SetPointResult.DescUUTValue = SetPointResult.AscUUTValue;
                                SetPointResult.DescUUTValueString = DecimalDigitsRound.Round(SetPointResult.DescUUTValue, SetPointResult.TestData.UUTDecimalDigits);
                                SetPointResult.FinishTestDate = DateTime.Now;
                            }
                            // Stability data exists once per point and is filled only during the
                            // first cycle.
                            if (profile.TestItemOfStability.IsShowTestItem && (CycleIndex - 1) == 0)
                            {
                                RoundTripPressureControllerSetPointData StabilitySetPointResult = (UUTTestPanels[u].UUTTestData as JJG1107_2015_TestData).StabilitySetPointDataList[PointIndex];
                                StabilitySetPointResult.DescRefValue = StabilitySetPointResult.AscRefValue;
                                StabilitySetPointResult.DescRefValueString = DecimalDigitsRound.Round(StabilitySetPointResult.DescRefValue, StabilitySetPointResult.TestData.ReferenceDecimalDigits);
                                StabilitySetPointResult.DescUUTValue = StabilitySetPointResult.AscUUTValue;
                                StabilitySetPointResult.DescUUTValueString = DecimalDigitsRound.Round(StabilitySetPointResult.DescUUTValue, StabilitySetPointResult.TestData.UUTDecimalDigits);
                                StabilitySetPointResult.FinishTestDate = DateTime.Now;
                            }
                        }
                        // continue re-enters the stroke-setting step, which moves mPtCnt on to the
                        // next Up point.
                        continue;
                    }

                    #endregion

                    // Checked again per point because the previous point's loops may have left
                    // ProgramStatus at Pausing or Stopping.
                    if (ProgramStatus == TestProgramStatus.Pausing)
                        this.SetPauseStatus();
                    if (ProgramStatus == TestProgramStatus.Stopping)
                        return;

                    // Decides whether to close the data input panel before driving pressure. When
                    // stability comes from the controller, a real working controller closes it.
                    // Otherwise a real reference closes it only if every panel also has a real DUT
                    // controller. When stability comes from the balance, a real reference closes
                    // it.
                    if (CalibrationProfile.IsReferenceJudgeStable == false)
                    {
                        //used HandInput
                        if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && (!WorkingPressureController.CommInstance.IsVirtualed))
                        {
                            IsOpenDataInputPanel = false;
                        }
                        else if (WorkingReference != null && WorkingReference.CommInstance != null && (!WorkingReference.CommInstance.IsVirtualed))
                        {
                            // Stops scanning at the first panel whose DUT controller is missing or
                            // virtual, because one such panel is enough to keep manual input open.
                            bool hasAnyReferencePressureController2 = true;
                            for (int u = 0; u < UUTTestPanels.Count; u++)
                            {
                                PressureControllerTestPanelViewModel panel = UUTTestPanels[u] as PressureControllerTestPanelViewModel;
                                if (panel.DUTPressureController == null || panel.DUTPressureController.CommInstance == null || panel.DUTPressureController.CommInstance.IsVirtualed)
                                {
                                    hasAnyReferencePressureController2 = false;
                                    break;
                                }
                            }
                            if (hasAnyReferencePressureController2)
                                IsOpenDataInputPanel = false;
                        }
                    }
                    else
                    {
                        //use balance
                        if (WorkingReference != null && WorkingReference.CommInstance != null && (!WorkingReference.CommInstance.IsVirtualed))
                        {
                            IsOpenDataInputPanel = false;
                        }
                    }
                                        
                    // Both indicators start false for each new point and are raised again only by
                    // the wait loops below. This means a point where no real device is polled
                    // keeps PressureControllerStableState false and goes to the manual wait.
                    PressureControllerControlState = false;
                    PressureControllerStableState = false;

                    this.ProgramStatus = TestProgramStatus.Calibrating;

                    CurrentSetPoint = setPoints[mPtCnt];
                    // The manual control target is the set point plus the user's offset
                    // ManualControlPressureDiff.
                    ManualControlPressureValue = CurrentSetPoint.SetPoint + ManualControlPressureDiff;
                    IsShowManualControlPressurePanel = false;
                    testPointCount = 0;

                    // For every panel the focus request is sent through the dispatcher and the
                    // panel is reset. The confirmation is cleared, the set point is put in as the
                    // default UUT value, and this stroke's data for the point and cycle is
                    // cleared. A redone or revisited point therefore starts from empty values.
                    for (int u = 0; u < UUTTestPanels.Count; u++)
                    {
                        DispatcherInvoke(() =>
                        {
                            var view = MyWindow as Wpf.Modules.PressureControllerTestProgram.Views.GeneralTestProgramView;
                            view.ucCalDataInput.TxtDataInputPanelFocus.Focus();
                            System.Windows.Input.FocusManager.SetFocusedElement(view.DataInputFlyout, view.ucCalDataInput.TxtDataInputPanelFocus);
                        });
                        UUTTestPanels[u].IsConfirmUUTValue = false;
                        UUTTestPanels[u].UUTValue = CurrentSetPoint.SetPoint;
                        Cal2Logger.Instance.Debug(string.Format("{0}={1}", u, UUTTestPanels[u].UUTValue));

                        (UUTTestPanels[u].UUTTestData as JJG1107_2015_TestData).SetPointResult[PointIndex][CycleIndex - 1].ClearTestData(stroke);
                    }

                    for (int u = 0; u < UUTTestPanels.Count; u++)
                    {
                        JJG1107_2015_TestData testData = UUTTestPanels[u].UUTTestData as JJG1107_2015_TestData;
                        UUTTestPanels[u].SelectedPressureSetPointData = testData.SetPointResult[PointIndex];
                        // Only the Down stroke stamps the start time and clears the finish time,
                        // so a point's StartTestDate marks its first half while FinishTestDate is
                        // set again when values are recorded.
                        if (stroke == TestStroke.Down)
                        {
                            UUTTestPanels[u].SelectedPressureSetPointData.StartTestDate = DateTime.Now;
                            UUTTestPanels[u].SelectedPressureSetPointData.FinishTestDate = null;
                        }
                    }
                    this.GetWorkingSolutionDevice(CurrentSetPoint);
                    // With a virtual reference no pressure is read, so the nominal set point
                    // becomes the reference pressure that is later saved.
                    if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed)
                        RealReferencePressure = new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit);

                    // The target is expressed in the profile range's unit, whereas the virtual
                    // reference value above uses the set point's own unit.
                    Pressure setPressure = new Pressure(CurrentSetPoint.SetPoint, CalibrationProfile.Range.Unit.Name);
                    var result = ExecuteControlPressure(setPressure, 200);

                    #region "Pause" and 復件 使用者界面狀態

                    // Because continue goes through the stroke-setting step, mPtCnt advances to
                    // the following point and nothing is recorded for this one; its stroke data
                    // stays cleared.
                    if (result == ControlPressureStatus.Skip)//re-start get target pressure point
                        continue;
                    if (result == ControlPressureStatus.Error)//return to let app to view 選別UUT, and program to IDLE 
                        return;
                    #endregion

                    #region tolerance and range
                    // Collects the tightest and loosest tolerance over all UUTs at this set point.
                    // For example, tolerances 0.05 and 0.02 give min_tol 0.02 and max_tol 0.05.
                    // NaN marks "not set yet", so the first panel's value is always taken. With no
                    // panels, both stay NaN and the range stays Empty.
                    double min_tol = double.NaN, max_tol = double.NaN;
                    PressureRange tempPressureRange = PressureRange.Empty;
                    for (int t = 0; t < UUTTestPanels.Count; t++)
                    {
                        PressureControllerInfo UUT = this.UUTTestPanels[t].UUTInfo as PressureControllerInfo;
                        // Only the last panel's range survives the loop, and that range sizes the
                        // balance stability band below.
                        tempPressureRange = UUT.Range;
                        double _mTol = UUT.GetTolerance(CurrentSetPoint.SetPoint, double.NaN);
                        if (double.IsNaN(min_tol) || (min_tol > _mTol))
                            min_tol = _mTol;
                        if (double.IsNaN(max_tol) || (max_tol < _mTol))
                            max_tol = _mTol;
                    }
                    #endregion

                    #region wait for pressure stable                    
                    // The outer loop repeats the whole stability wait only when the post-stability
                    // delay below sees the controller drop out of stable; isReset is set nowhere
                    // else.
                    bool isReset = false;
                    do
                    {
                        if (CalibrationProfile.IsReferenceJudgeStable == false)
                        {
                            #region indicator meansure or setpoint meansure                            

                            if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && (!WorkingPressureController.CommInstance.IsVirtualed))
                            {
                            #region check with  wait for pressure(controller) stable
                                // Counts consecutive stable readings, and any unstable reading
                                // resets it to zero. For example, the sequence stable, stable,
                                // unstable, stable, stable, stable ends the wait on the sixth
                                // reading.
                                int stablityCountFirst = 0;
                                do
                                {
                                    if (ProgramStatus == TestProgramStatus.Stopping)
                                        return;

                                    // These statuses end the wait early.
                                    // PressureControllerStableState may then still be false, and
                                    // the status itself is handled after the stability region.
                                    // CollectingData is included so that a forced collection also
                                    // ends the wait.
                                    if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint
                                        || ProgramStatus == TestProgramStatus.CollectingData)
                                        break;

                                    DispatcherSleeper.Sleep(0.1);

                                    if (RealControllerValue == null) continue;

                                    if (RealControllerValue.IsFault)
                                        continue;
                                    // The control indicator is only ever raised here, never
                                    // lowered; it was reset before the point started.
                                    if (RealControllerValue.ControlMode == PressureControlMode.Control || RealControllerValue.ControlMode == PressureControlMode.Control)
                                        PressureControllerControlState = true;

                                    if (RealControllerValue.StableState == false) stablityCountFirst = 0;
                                    else
                                        stablityCountFirst++;

                                    PressureControllerStableState = RealControllerValue.StableState;
                                } while (RealControllerValue == null || RealControllerValue.StableState == false || stablityCountFirst < 3);
                                #endregion
                            }
                            #endregion
                        }
                        else
                        {
                            #region check with  wait for reference judge stable
                            if (WorkingReference != null && WorkingReference.CommInstance != null && (!WorkingReference.CommInstance.IsVirtualed))
                            {
                                // The stability band is StabilityParameter percent of the range
                                // span. For example, a span of 100 and a parameter of 0.5 give
                                // 0.5.
                                double stablity = tempPressureRange.GetSpan() * (CalibrationProfile.StabilityParameter * 0.01);
                                // BalanceInstance is replaced on every pass through this branch,
                                // together with the configured sample count and collection time in
                                // seconds.
                                BalanceInstance = new DataCollector(stablity, CalibrationProfile.LimitDataSize, new TimeSpan(0, 0, CalibrationProfile.LimitCollectionTime));
                                
                                do
                                {
                                    if (ProgramStatus == TestProgramStatus.Stopping)
                                        return;

                                    if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint
                                        || ProgramStatus == TestProgramStatus.CollectingData)
                                        break;

                                    DispatcherSleeper.Sleep(0.1);

                                    if (RealControllerValue == null) continue;

                                    if (RealControllerValue.IsFault)
                                        continue;
                                    if (RealControllerValue.ControlMode == PressureControlMode.Control || RealControllerValue.ControlMode == PressureControlMode.Control)
                                        PressureControllerControlState = true;

                                    // The loop exits only when the reference is stable within the
                                    // tightest UUT tolerance and also close to the set point
                                    // within the loosest one.
                                    PressureControllerStableState = IsStableByReferenceJudge(min_tol);
                                } while (!(RealControllerValue != null && PressureControllerStableState == true && RealControllerValue != null && IsReferencePressureCloseToCurrentSetPoint(max_tol)));
                            }

                            #endregion
                        }

                        // Cleared before the checks so that the outer loop repeats only when the
                        // delay loop below finds instability.
                        isReset = false;

                        if (PressureControllerStableState)
                        {
                            // The extra settling delay applies only when stability is judged by
                            // the controller; the balance path goes straight to collection.
                            if (!CalibrationProfile.IsReferenceJudgeStable)
                            {
                                // A zero or negative delay gives up the time slice once and does
                                // not check stability again.
                                if (GlobalParam.Instance.DelayAfterStablity <= 0)
                                {
                                    System.Threading.Thread.Sleep(0);
                                    Cal2.Core.Extensions.DispatcherExtensions.DoEvents(System.Windows.Threading.Dispatcher.CurrentDispatcher);
                                }
                                else
                                {
                                    //delay and rewait for stable
                                    DateTime sysnow = DateTime.Now;
                                    // Polls roughly every 30 ms until DelayAfterStablity seconds
                                    // have passed. For example, a delay of 5 needs about 5 seconds
                                    // in which every poll still reads stable. One unstable reading
                                    // sets isReset and restarts the full stability wait.
                                    while (true)
                                    {
                                        if (ProgramStatus == TestProgramStatus.Stopping)
                                            return;

                                        if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint
                                            || ProgramStatus == TestProgramStatus.CollectingData)
                                            break;

                                        System.Threading.Thread.Sleep(0);
                                        System.Threading.Thread.Sleep(30);
                                        Cal2.Core.Extensions.DispatcherExtensions.DoEvents(System.Windows.Threading.Dispatcher.CurrentDispatcher);


                                        //validate stable
                                        if (RealControllerValue.StableState == false)
                                        {
                                            isReset = true;
                                            PressureControllerStableState = RealControllerValue.StableState;
                                            break;
                                        }

                                        if ((DateTime.Now - sysnow).TotalSeconds >= GlobalParam.Instance.DelayAfterStablity)
                                        {

                                            break;//End Delay after ready after wait for pressure stable
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            //wait for manual or auto key in
                            while (true)
                            {
                                if (ProgramStatus == TestProgramStatus.Stopping)
                                    return;
                                if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint
                                        || ProgramStatus == TestProgramStatus.CollectingData)
                                    break;

                                // When every panel has a real DUT controller, this waits until
                                // IsOpenDataInputPanel becomes true. Otherwise it leaves at once
                                // if the device that would judge stability (the controller, or the
                                // reference for balance judging) is absent or virtual, and keeps
                                // polling while that device is real.
                                if (hasAnyReferencePressureController == true)
                                {
                                    if (IsOpenDataInputPanel == true)
                                        break;
                                }
                                else
                                {
                                    if (CalibrationProfile.IsReferenceJudgeStable == false)
                                    {
                                        if (!(WorkingPressureController != null && WorkingPressureController.CommInstance != null && (!WorkingPressureController.CommInstance.IsVirtualed)))
                                            break;
                                    }
                                    else
                                    {
                                        if (!(WorkingReference != null && WorkingReference.CommInstance != null && (!WorkingReference.CommInstance.IsVirtualed)))
                                            break;
                                    }
                                }
                                DispatcherSleeper.Sleep(0.2);
                            }
                        }

                    } while (isReset == true);

                    #endregion

                    // Status handling after the stability wait: Stopping ends the run; the other
                    // statuses decide which point comes next.
                    if (ProgramStatus == TestProgramStatus.Stopping)
                        return;

                    // Steps the counters back by one so that continue lands on the same point
                    // again. For example, on the Down stroke with mPtCnt 3 and i 4, they become 2
                    // and 3, and the next iteration increments them back to 3 and 4.
                    if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                    {
                        if (stroke == TestStroke.Down)
                            mPtCnt -= 1;
                        else
                            mPtCnt += 1;
                        i--;
                        continue;
                    }
                    else if (ProgramStatus == TestProgramStatus.CalNextPoint)
                    {
                        continue;
                    }
                    else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                    {
                        if (stroke == TestStroke.Down)
                        {
                            if (mPtCnt > 0)
                            {
                                mPtCnt -= 2;
                                i -= 2;
                                continue;
                            }
                        }
                        else
                        {
                            if (mPtCnt < (setPoints.Count - 1))
                            {
                                mPtCnt += 2;
                                i -= 2;
                                continue;
                            }
                        }

                    }

                    #region 接受輸入UUT讀值
                    // Existing confirmations are kept when collection was already forced during
                    // the wait; in every other case each panel must confirm again.
                    if (ProgramStatus != TestProgramStatus.CollectingData)
                    {
                        for (int u = 0; u < UUTTestPanels.Count; u++)
                        {
                            UUTTestPanels[u].IsConfirmUUTValue = false;
                        }
                    }
                    // From here on the status is CollectingData, which is why the input wait below
                    // does not break on it.
                    ProgramStatus = TestProgramStatus.CollectingData;

                    // Panels with a real DUT controller are marked confirmed and keep their
                    // current UUTValue. The others are reset to the set point and need the data
                    // input panel, which is opened if at least one such panel exists.
                    bool _IsUUTPanelHasDUTPressureController = true;
                    for (int u = 0; u < UUTTestPanels.Count; u++)
                    {
                        var panel = this.UUTTestPanels[u] as PressureControllerTestPanelViewModel;
                        if (panel.DUTPressureController != null && panel.DUTPressureController.CommInstance != null && !panel.DUTPressureController.CommInstance.IsVirtualed)
                        {
                            panel.IsConfirmUUTValue = true;
                        }
                        else
                        {
                            panel.UUTValue = CurrentSetPoint.SetPoint;
                            _IsUUTPanelHasDUTPressureController = false;
                        }
                    }

                    if (!_IsUUTPanelHasDUTPressureController)
                    {
                        InitDataInputPanel();
                        this.IsOpenDataInputPanel = true;
                    }


                    // Waits until every panel has confirmed its UUT value, refreshing the control
                    // and stable indicators about every 0.2 and leaving early on an interrupting
                    // status.
                    while (true)
                    {
                        if (ProgramStatus == TestProgramStatus.Stopping)
                            return;
                        if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint)                                               
                            break;                            

                        //ControllerControlState and ReferencerControlState
                        if (this.WorkingPressureController != null && (!this.WorkingPressureController.CommInstance.IsVirtualed))
                        {
                            if (RealControllerValue != null && !RealControllerValue.IsFault)
                            {
                                if (RealControllerValue.ControlMode == PressureControlMode.Control)
                                    PressureControllerControlState = true;
                            }
                        }
                        // The stable indicator follows the same judge chosen for the point: the
                        // controller's flag, or the balance against min_tol when a collector
                        // exists.
                        if (CalibrationProfile.IsReferenceJudgeStable == false)
                        {
                            if (RealControllerValue != null)
                                PressureControllerStableState = RealControllerValue.StableState;
                        }
                        else
                        {
                            if (BalanceInstance != null)
                                PressureControllerStableState = this.IsStableByReferenceJudge(min_tol);
                        }
                        DispatcherSleeper.Sleep(0.2);

                        bool hasReceiveAllUUTInfo = true;
                        for (int u = 0; u < UUTTestPanels.Count; u++)
                        {
                            if (UUTTestPanels[u].IsConfirmUUTValue == false)
                            {
                                hasReceiveAllUUTInfo = false;
                                break;
                            }
                        }
                        if (hasReceiveAllUUTInfo) break;
                    }
                    // Called once the input wait ends, before the status checks, so it also runs
                    // for a point that is about to be redone or skipped.
                    GlobalDAO.GetEnvironmentRealInfo(CalibrationProfile);

                    // The same rewind rules as after the stability wait, so the user can redo or
                    // move between points while readings are still being entered.
                    if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                    {
                        if (stroke == TestStroke.Down)
                            mPtCnt -= 1;
                        else
                            mPtCnt += 1;
                        i--;
                        continue;
                    }
                    else if (ProgramStatus == TestProgramStatus.CalNextPoint)
                    {
                        continue;
                    }
                    else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                    {
                        if (stroke == TestStroke.Down)
                        {
                            if (mPtCnt > 0)
                            {
                                mPtCnt -= 2;
                                i -= 2;
                                continue;
                            }
                        }
                        else
                        {
                            if (mPtCnt < (setPoints.Count - 1))
                            {
                                mPtCnt += 2;
                                i -= 2;
                                continue;
                            }
                        }

                    }


                    #endregion

                    #region 存點,建檔
                    // Writes the collected readings. The Down stroke fills the Asc* fields and the
                    // Up stroke the Desc* fields, each with the reference pressure and the panel's
                    // UUT value, and every value also gets a string rounded to the test data's
                    // digit count.
                    for (int u = 0; u < UUTTestPanels.Count; u++)
                    {
                        if (profile.TestItemOfIndicatorError.IsShowTestItem)
                        {
                            RoundTripPressureControllerSetPointData SetPointResult = (UUTTestPanels[u].UUTTestData as JJG1107_2015_TestData).SetPointResult[PointIndex][CycleIndex - 1];

                            if (stroke == TestStroke.Down)//下降
                            {
                                SetPointResult.AscRefValue = RealReferencePressure.P;//real reference
                                SetPointResult.AscRefValueString = DecimalDigitsRound.Round(SetPointResult.AscRefValue, SetPointResult.TestData.ReferenceDecimalDigits);
                                SetPointResult.AscUUTValue = UUTTestPanels[u].UUTValue;
                                SetPointResult.AscUUTValueString = DecimalDigitsRound.Round(SetPointResult.AscUUTValue, SetPointResult.TestData.UUTDecimalDigits);
                            }
                            else
                            {
                                SetPointResult.DescRefValue = RealReferencePressure.P;//real reference
                                SetPointResult.DescRefValueString = DecimalDigitsRound.Round(SetPointResult.DescRefValue, SetPointResult.TestData.ReferenceDecimalDigits);
                                SetPointResult.DescUUTValue = UUTTestPanels[u].UUTValue;
                                SetPointResult.DescUUTValueString = DecimalDigitsRound.Round(SetPointResult.DescUUTValue, SetPointResult.TestData.UUTDecimalDigits);

                            }
                            SetPointResult.FinishTestDate = DateTime.Now;
                        }
                        // Stability data is written only in the first cycle; its FinishTestDate is
                        // set only on the Up stroke, once both halves of the point exist.
                        if (profile.TestItemOfStability.IsShowTestItem && (CycleIndex - 1) == 0)
                        {
                            RoundTripPressureControllerSetPointData StabilitySetPointResult = (UUTTestPanels[u].UUTTestData as JJG1107_2015_TestData).StabilitySetPointDataList[PointIndex];
                            if (stroke == TestStroke.Down)//下降
                            {
                                StabilitySetPointResult.AscRefValue = RealReferencePressure.P;//real reference
                                StabilitySetPointResult.AscRefValueString = DecimalDigitsRound.Round(StabilitySetPointResult.AscRefValue, StabilitySetPointResult.TestData.ReferenceDecimalDigits);
                                StabilitySetPointResult.AscUUTValue = UUTTestPanels[u].UUTValue;
                                StabilitySetPointResult.AscUUTValueString = DecimalDigitsRound.Round(StabilitySetPointResult.AscUUTValue, StabilitySetPointResult.TestData.UUTDecimalDigits);
                            }
                            else
                            {
                                StabilitySetPointResult.DescRefValue = RealReferencePressure.P;//real reference
                                StabilitySetPointResult.DescRefValueString = DecimalDigitsRound.Round(StabilitySetPointResult.DescRefValue, StabilitySetPointResult.TestData.ReferenceDecimalDigits);
                                StabilitySetPointResult.DescUUTValue = UUTTestPanels[u].UUTValue;
                                StabilitySetPointResult.DescUUTValueString = DecimalDigitsRound.Round(StabilitySetPointResult.DescUUTValue, StabilitySetPointResult.TestData.UUTDecimalDigits);
                                StabilitySetPointResult.FinishTestDate = DateTime.Now;

                            }
                        }
                    }

                    // Over-pressure runs only after a Down-stroke point has been recorded, and
                    // only at points the profile flags for the indicator-error item.
                    if (stroke == TestStroke.Down && profile.RequiredExecuteOverPressureOfIndicatorItem(profile.TestItemOfIndicatorError, PointIndex))
                    {
                        OverPressureInfo overPressureInfo = ExecuteOverPressure();

                        #region "Pause" and 復件 使用者界面狀態

                        // Redo or pause steps the counters back so the point is measured again,
                        // followed by over-pressure again. CalNextPoint falls through, so the
                        // over-pressure result is still recorded, as it is for CalPreviousPoint at
                        // the first point.
                        if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            if (stroke == TestStroke.Down)
                                mPtCnt -= 1;
                            else
                                mPtCnt += 1;
                            i--;
                            continue;
                        }
                        else if (ProgramStatus == TestProgramStatus.CalNextPoint)
                        {
                        }
                        else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                        {
                            if (stroke == TestStroke.Down)
                            {
                                if (mPtCnt > 0)
                                {
                                    mPtCnt -= 2;
                                    i -= 2;
                                    continue;
                                }
                            }
                            else
                            {
                                if (mPtCnt < (setPoints.Count - 1))
                                {
                                    mPtCnt += 2;
                                    i -= 2;
                                    continue;
                                }
                            }

                        }
                        #endregion

                        // Only automatic over-pressure runs are recorded. The same
                        // OverPressureInfo object is added to every panel's list, and each list is
                        // created on first use.
                        if (overPressureInfo != null && overPressureInfo.IsAutoOverPressure)
                        {
                            for (int u = 0; u < UUTTestPanels.Count; u++)
                            {
                                //record the over pressure information
                                JJG1107_2015_TestData testData = (UUTTestPanels[u].UUTTestData as JJG1107_2015_TestData);
                                if (testData.OverPressureRecord == null) testData.OverPressureRecord = new List<OverPressureInfo>();
                                testData.OverPressureRecord.Add(overPressureInfo);
                            }
                        }

                    }

                    #endregion
                } 
                #endregion
            }            
            #endregion            
        }        
    }
}
