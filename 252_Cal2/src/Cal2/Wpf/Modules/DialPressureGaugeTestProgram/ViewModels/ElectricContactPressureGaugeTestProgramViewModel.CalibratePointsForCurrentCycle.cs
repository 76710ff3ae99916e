/*
 * Runs one calibration cycle of electric contact pressure gauges over a slice of the profile's set
 * points: first an ascending stroke, then a descending stroke over the same points in reverse. For
 * each point it sets the working pressure controller's target and waits for stability, judged
 * either by the controller or by the reference. It then collects the gauge readings, from the
 * operator or an automatic reader, and writes them into each test panel's round-trip record for
 * this point and cycle. On the ascending stroke it may also run an over-pressure test. Throughout,
 * the shared ProgramStatus is polled so the operator can pause, stop, redo the point or move to
 * the previous or next point, and the loop indices are moved to match.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using Cal2.Core;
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
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Windows.Mvvm;
using Cal2.Exceptions;
using Cal2.Util;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.BaseData.Views;
using System.ComponentModel.Composition;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    #region Class

    public partial class ElectricContactPressureGaugeTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        #region Commons

        /// <summary>
        /// startPointIndex and endpointIndex select the profile points and also map each local
        /// index back to a global PointIndex. When start is greater than end, the points run in
        /// reverse. isNegative only matters for combined ranges: it picks which over-pressure flag
        /// decides whether the top descending point is copied from the ascending one. Most exits
        /// are early returns on Stopping. Finishing normally leaves every visited record calculated
        /// and time-stamped.
        /// </summary>
        private void CalibratePointsForCurrentCycle(int startPointIndex, int endpointIndex, bool isNegative=false) 
        {
            // A pause requested before the cycle starts is honoured first. SetPauseStatus may
            // change ProgramStatus, so the Stopping check below comes after it.
            if (ProgramStatus == TestProgramStatus.Pausing)
            {
                SetPauseStatus();
            }

            if (ProgramStatus == TestProgramStatus.Stopping)
            {
                return;
            }

            // The profile is expected to be the electric-contact type. Its over-pressure flags,
            // combined-range flag and calibration method steer the branches below.
            ElectricContactPressureGaugeCalibrationProfile profile = CalibrationProfile as ElectricContactPressureGaugeCalibrationProfile;

            // A null point list means there is nothing to calibrate, so the cycle ends without
            // touching any record.
            ObservableCollection<CalibrationPointInfo> calPoints = profile.GetPoints(startPointIndex, endpointIndex);
            if (calPoints == null) return;

            // The order matters: the descending stroke can copy values from the ascending one and
            // reads its stored results as defaults, so Asc must run first.
            TestStroke[] tests = new TestStroke[] { TestStroke.Asc, TestStroke.Desc };
            foreach (TestStroke test in tests)
            {
                CurrStroke = test;
                // j counts the points already handled in this stroke, from 1 to Count, and ends
                // the loop. i is the index into calPoints. Both are stepped back by the pause,
                // redo and previous-point handling below.
                int j = 0;
                int i = -1;
                if (test == TestStroke.Desc)
                {
                    // For the descending stroke, i starts one past the last point, so the first
                    // decrement lands on Count - 1, the highest point.
                    i = calPoints.Count;
                }
                // The pre-increment of j means the body runs exactly Count times unless j is moved
                // back. For example, with 4 points, j takes the values 1, 2, 3, 4 and the loop
                // ends when it reaches 5.
                while (!((++j) > calPoints.Count))
                {
                    // Ascending walks i = 0, 1, ... Count - 1. The flags tell the navigation
                    // commands whether a previous or next point exists from here.
                    if (test == TestStroke.Asc)//Asending
                    {
                        i++;
                        _CanCalPreviousPoint = i > 0;
                        _CanCalNextPoint = (i < calPoints.Count);
                    }
                    else//Descending
                    {
                        // When the descending results are taken as equal to the ascending ones,
                        // the whole descending stroke is skipped. The ascending save below has
                        // already copied Asc into Desc.
                        if (DefaultDescEqualAsc)
                        {
                            break;
                        }
                        i--;
                        // In descending order, the "previous" point is the one with the higher
                        // index, so it exists while i is below the last index.
                        _CanCalPreviousPoint = i < calPoints.Count - 1;
                        _CanCalNextPoint = i >= 0;
                    }
                    // This maps the local index to the point's index in the test data. For
                    // example, start 2 and end 5 with i = 1 gives 3. Start 5 and end 2 with i = 1
                    // gives 4, counting down from the start.
                    PointIndex = (startPointIndex > endpointIndex ? startPointIndex - i : i + startPointIndex);

                    #region 本段代码用户超压试验之后的整体的回程数据的自动校准
                    // At the first descending point, which is the highest point just measured on
                    // the way up, no re-measurement is done when no over-pressure test applies.
                    // For a plain range that depends on IsOverPressure alone. For a combined range
                    // it depends on IsOverPressure2 for the negative side and IsOverPressure for
                    // the positive side. Coming back here through CalPreviousPoint forces a real
                    // measurement instead.
                    if (test == TestStroke.Desc && j == 1 &&
                         ((!profile.IsOverPressure && !profile.IsComRange) || (profile.IsComRange
                           && ((!profile.IsOverPressure2 && isNegative) || (!profile.IsOverPressure && !isNegative))))
                        && ProgramStatus != TestProgramStatus.CalPreviousPoint)
                    {
                        for (int t = 0; t < UUTTestPanels.Count; t++)
                        {
                            // Results are indexed by global point, then by zero-based cycle, since
                            // CycleIndex is 1-based. The same record is read and written by the
                            // panel and by the save steps below.
                            RoundTripDialPressureGaugeSetPointData data = (UUTTestPanels[t].UUTTestData as JJG52_2013_TestIemData).PressureDataFinalResult[PointIndex][CycleIndex - 1];
                            data.DescRefValue = data.AscRefValue;
                            // With tapping, both descending readings take the ascending tapped
                            // value. Without tapping, the ascending not-tapped value is also
                            // overwritten with the tapped one, so all four readings end up equal.
                            if (CalibrationProfile.IsTapping)
                            {
                                 data.DescNotTappedValue = data.AscTappedValue;
                                 data.DescTappedValue = data.AscTappedValue;
                            }
                            else
                            {
                                data.AscNotTappedValue = data.DescTappedValue = data.AscTappedValue;
                                data.DescNotTappedValue = data.AscTappedValue;
                            }

                            // AssignmentData runs before Calculate on every write-back in this
                            // method, and the finish time is stamped afterwards, so the copied
                            // point counts as completed.
                            data.AssignmentData();
                            data.Calculate();
                            data.FinishTestDate = DateTime.Now;
                        }
                    }
                    #endregion
                    else
                    {
                        #region check whether need to wait user comfirm the standard controller had heated/cooled
                        // The data input panel is closed while a real, non-virtual device is going
                        // to settle the pressure. Which device counts depends on whether stability
                        // is judged by the controller or by the reference.
                        if (!CalibrationProfile.IsReferenceJudgeStable)
                        {
                            if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed)
                            {
                                IsOpenDataInputPanel = false;
                            }
                        }
                        else
                        {
                            if (WorkingReference != null && WorkingReference.CommInstance != null && !WorkingReference.CommInstance.IsVirtualed)
                            {
                                IsOpenDataInputPanel = false;
                            }
                        }
                        #endregion

                        // Both indicators start false for each point and are set again only by the
                        // wait loops below.
                        PressureControllerControlState = false;
                        PressureControllerStableState = false;

                        // The status is re-checked here because the operator may have paused or
                        // stopped while the previous point was finishing.
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            SetPauseStatus();
                        }

                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }

                        // Calibrating marks the settle phase. The navigation and pause commands
                        // change ProgramStatus away from it, and the wait loops below watch for
                        // that.
                        ProgramStatus = TestProgramStatus.Calibrating;

                        CurrentSetPoint = calPoints[i];
                        // The manual control value is the set point shifted by the configured
                        // offset. For example, set point 1.6 with offset 0.05 gives 1.65.
                        ManualControlPressureValue = CurrentSetPoint.SetPoint + ManualControlPressureDiff;
                        IsShowManualControlPressurePanel = false;

                        #region init test program and set the current set point.

                        // The per-point reading counter restarts at zero for each point.
                        testPointCount = 0;
                        DialControlSetPoint = CurrentSetPoint.SetPoint;

                        // With a real or absent reference, every panel is reset before the point.
                        // The confirmation flag is cleared, the numeric readings start at the set
                        // point and the typed strings are emptied. With a virtual reference this
                        // reset is skipped and the stored values are loaded further below.
                        if (WorkingReference == null || WorkingReference.CommInstance == null || !WorkingReference.CommInstance.IsVirtualed)
                        {
                            // 1.初始化UUTTestPanels中的界面内容，清除上次的数据标记。
                            for (int k = 0; k < UUTTestPanels.Count; k++)
                            {
                                UUTTestPanels[k].IsConfirmUUTValue = false;
                                ElectricContactPressureGaugeInfo uutinfo = UUTTestPanels[k].UUTInfo as ElectricContactPressureGaugeInfo;
                                // The default reading is the set point rounded to the gauge's
                                // resolution, using the global default estimated accuracy.
                                double value = DecimalDigitsRound.RoundDoubleDataByResolution(CurrentSetPoint.SetPoint, uutinfo.Resolution, GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy);

                                (UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).UUTValue = value;
                                (UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).NotTappedUUTValue = value;
                                (UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).TappedUUTValue = value;

                                (UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).NotTappedUUTValueString = "";
                                (UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).TappedUUTValueString = "";
                                (UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).DescNotTappedUUTValueString = "";
                                (UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).DescTappedUUTValueString = "";
                            }
                        }

                        for (int t = 0; t < UUTTestPanels.Count; t++)
                        {
                            JJG52_2013_TestIemData testData = (UUTTestPanels[t].UUTTestData as JJG52_2013_TestIemData);
                            // Each panel is pointed at the same record that will be saved later,
                            // so edits made in the panel go straight into the result data.
                            UUTTestPanels[t].SelectedPressureSetPointData = testData.PressureDataFinalResult[PointIndex][CycleIndex - 1];
                            
                            if (test == TestStroke.Asc)
                            {
                                // Only the ascending stroke opens the record's time window. The
                                // descending stroke keeps the start date and sets the finish date
                                // when it saves.
                                UUTTestPanels[t].SelectedPressureSetPointData.StartTestDate = DateTime.Now;
                                UUTTestPanels[t].SelectedPressureSetPointData.FinishTestDate = null;
                            }
                        }
                        #endregion 

                        // This selects the working reference and pressure controller for this set
                        // point, so the device checks that follow use the devices for this point.
                        GetWorkingSolutionDevice(CurrentSetPoint);//初始化工作电子标准与标准压力控制器

                        // A virtual reference has no reading, so the reference pressure is taken
                        // as the nominal set point.
                        if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed)
                        {
                            RealReferencePressure = new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit);
                        }


                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            // i and j are stepped back so that the next pass of the loop re-enters
                            // this same point.
                            if (test == TestStroke.Asc)
                                i--;
                            else
                                i++;
                            j--;
                            continue;
                        }

                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }

                        // Only a real pressure controller is commanded. The target uses the
                        // profile range's unit rather than the point's own unit.
                        if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)//需设置目标压力点给压力控制器
                        {
                            Pressure pressure = new Pressure(CurrentSetPoint.SetPoint, CalibrationProfile.Range.Unit.Name);

                            try
                            {
                                SetTargetPressure(pressure);
                            }
                            catch (PressureControllerSetPressureException e)
                            {
                                // A target outside the controller's range is not fatal. The
                                // operator is asked on the UI thread whether to skip the point.
                                if (e.ExceptionType == PressureControllerSetPressureException.ControlExceptionType.BeyondSetPointRange)
                                {
                                    MessageBoxResult result = MessageBoxResult.None;
                                    DispatcherInvoke(() =>
                                    {
                                        string message = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETPOINTFLOWOUTSKIP");
                                        result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), message);
                                    });

                                    // Yes skips the point through continue: nothing is recorded
                                    // and the loop moves to the next point. Any other answer ends
                                    // the whole cycle.
                                    if (result == System.Windows.MessageBoxResult.Yes)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        return;
                                    }

                                }
                                else
                                {
                                    // Any other kind of set-pressure failure propagates out of the
                                    // method and ends the cycle.
                                    throw e;
                                }

                            }

                            // After a one-second wait, a single live reading seeds
                            // RealControllerValue, with its pressure converted into the profile
                            // range unit so it compares directly with set points.
                            Thread.Sleep(1000);

                            PressureControllerMeasureValue value = (WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                            value.CurrentPressure = new Pressure(UnitConverter.TransferUnit(value.CurrentPressure.P, value.CurrentPressure.Unit, CalibrationProfile.Range.Unit), CalibrationProfile.Range.Unit.Name);
                            RealControllerValue = value;

                        }

                        #region RealControllerValue
                        //1.获得当前工作标准对UUT的工作压力点允许的最小误差与最大误差.
                        double minError = Double.NaN, maxError = Double.NaN;
                        // The tolerance at this set point is taken across every panel. minError is
                        // the tightest and maxError the loosest: tolerances 0.16 and 0.25 give min
                        // 0.16 and max 0.25. range ends as the last panel's range. With no panels
                        // both stay NaN and range stays Empty.
                        PressureRange range = PressureRange.Empty;
                        for (int k = 0; k < UUTTestPanels.Count; k++)
                        {
                            ElectricContactPressureGaugeInfo uutinfo = UUTTestPanels[k].UUTInfo as ElectricContactPressureGaugeInfo;
                            range = uutinfo.Range;
                            double tolerance = uutinfo.GetTolerance(CurrentSetPoint.SetPoint, Double.NaN);
                            if (Double.IsNaN(minError) || minError > tolerance) minError = tolerance;
                            if (Double.IsNaN(maxError) || maxError < tolerance) maxError = tolerance;
                        }

                        // The settle wait repeats while a post-stability delay found the
                        // controller unstable again, so a point is only read after stability has
                        // held for the whole delay.
                        bool isStableTimeOut = false;
                        do
                        {
                            #region 自动参考示值法:当前压力控制器的目标压力点已设置成功则设置按钮为可用
                            // When stability is judged by the controller, the code polls until the
                            // controller reports stable on at least three consecutive reads.
                            if (!CalibrationProfile.IsReferenceJudgeStable)
                            {
                                if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed)
                                {
                                    int i_stableCount = 0;
                                    do
                                    {
                                        if (ProgramStatus == TestProgramStatus.Stopping)
                                        {
                                            return;
                                        }

                                        // Pause, redo, previous, next or an early data collection
                                        // all end the wait. The status checks after the outer loop
                                        // decide what happens next.
                                        if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint || ProgramStatus == TestProgramStatus.CollectingData)
                                        {
                                            break;
                                        }

                                        // Polls about every 0.1 second. RealControllerValue is
                                        // expected to be refreshed by other code, since it is not
                                        // read again here.
                                        DispatcherSleeper.Sleep(0.1);

                                        // Missing or faulted readings are skipped. continue jumps
                                        // to the loop condition, which stays unmet, so polling
                                        // carries on.
                                        if (RealControllerValue == null)
                                        {
                                            continue;
                                        }

                                        if (RealControllerValue.IsFault)
                                        {
                                            continue;
                                        }

                                        #region 获取压力控制器的控制状态和稳定状态
                                        // Seeing the controller in Control mode sets the control
                                        // flag. This loop never clears it.
                                        if (RealControllerValue.ControlMode == PressureControlMode.Control || RealControllerValue.ControlMode == PressureControlMode.Control)
                                        {
                                            PressureControllerControlState = true;
                                        }

                                        // Any unstable read resets the streak. For example, the
                                        // sequence stable, stable, unstable, stable, stable,
                                        // stable only ends the loop on the last read.
                                        if (!RealControllerValue.StableState)
                                            i_stableCount = 0;
                                        else
                                            i_stableCount++;
                                        PressureControllerStableState = RealControllerValue.StableState;
                                        #endregion
                                    }
                                    while (!(RealControllerValue != null && RealControllerValue.StableState && i_stableCount >= 3));
                                }
                            }
                            else
                            {
                                if (WorkingReference != null && WorkingReference.CommInstance != null && !WorkingReference.CommInstance.IsVirtualed)
                                {
                                    // The stability band is a percentage of the gauge span. For
                                    // example, a span of 10 with StabilityParameter 0.5 gives 10 ×
                                    // 0.005 = 0.05.
                                    double stablity = range.GetSpan() * ((double)CalibrationProfile.StabilityParameter * 0.01);
                                    // A fresh collector is built for each point, so stability is
                                    // judged only on data gathered at this set point. The
                                    // collection time limit is given in whole seconds.
                                    BalanceInstance = new DataCollector(stablity, CalibrationProfile.LimitDataSize,
                                                                            new TimeSpan(0, 0, CalibrationProfile.LimitCollectionTime)/*ToSecond*/);
                                    do
                                    {
                                        if (ProgramStatus == TestProgramStatus.Stopping)
                                        {
                                            return;
                                        }

                                        if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint || ProgramStatus == TestProgramStatus.CollectingData)
                                        {
                                            break;
                                        }

                                        DispatcherSleeper.Sleep(0.1);

                                        if (RealControllerValue == null)
                                        {
                                            continue;
                                        }

                                        if (RealControllerValue.IsFault)
                                        {
                                            continue;
                                        }

                                        #region 获取压力控制器的控制状态和稳定状态
                                        if (RealControllerValue.ControlMode == PressureControlMode.Control || RealControllerValue.ControlMode == PressureControlMode.Control)
                                        {
                                            PressureControllerControlState = true;
                                        }

                                        // Stability is judged from the reference against the
                                        // tightest tolerance. The loop also requires the reference
                                        // pressure to lie within the loosest tolerance of the set
                                        // point.
                                        PressureControllerStableState = IsStableByReferenceJudge(minError);
                                        #endregion
                                    }
                                    while (!(RealControllerValue != null && PressureControllerStableState && RealControllerValue != null && IsReferencePressureCloseToCurrentSetPoint(maxError)));
                                }
                            }
                            #endregion

                            // The flag is cleared each pass, so the outer loop repeats only when
                            // the delay below is cut short.
                            isStableTimeOut = false;
                            if (PressureControllerStableState)
                            {
                                if (!CalibrationProfile.IsReferenceJudgeStable)
                                {
                                    // The extra hold after stability applies only to
                                    // controller-judged stability, and only when a positive delay
                                    // in seconds is configured.
                                    if (GlobalParam.Instance.DelayAfterStablity > 0)
                                    {
                                        DateTime preTime = DateTime.Now;
                                        for (; ; )
                                        {
                                            if (ProgramStatus == TestProgramStatus.Stopping)
                                            {
                                                return;
                                            }

                                            if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint || ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint || ProgramStatus == TestProgramStatus.CollectingData)
                                            {
                                                break;
                                            }

                                            // The wait checks roughly every 30 milliseconds. The
                                            // status checks stay responsive, and a dispatcher pump
                                            // runs between checks.
                                            Thread.Sleep(0);
                                            Thread.Sleep(30);
                                            System.Windows.Threading.Dispatcher.CurrentDispatcher.DoEvents();
                                            // If the controller loses stability during the hold,
                                            // the whole settle wait starts again through
                                            // isStableTimeOut.
                                            if (!RealControllerValue.StableState)
                                            {
                                                isStableTimeOut = true;
                                                PressureControllerStableState = RealControllerValue.StableState;
                                                break;
                                            }
                                            else
                                            {
                                                // The hold ends once the configured number of
                                                // seconds has passed since it began. For example, a
                                                // delay of 3 lets about 100 checks of 30 ms run.
                                                TimeSpan span = DateTime.Now - preTime;
                                                if (span.TotalSeconds >= GlobalParam.Instance.DelayAfterStablity)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // With no delay configured, the code yields once and pumps
                                        // the dispatcher before reading.
                                        Thread.Sleep(0);
                                        System.Windows.Threading.Dispatcher.CurrentDispatcher.DoEvents();
                                    }
                                }
                            }
                            else
                            {
                                // This branch runs when the wait loops ended without stability: a
                                // status change, or no real device to wait on. It idles in 200 ms
                                // steps until the operator acts.
                                for (; ; )
                                {
                                    if (ProgramStatus == TestProgramStatus.Stopping ||
                                        ProgramStatus == TestProgramStatus.Pausing ||
                                        ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                        ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                                        ProgramStatus == TestProgramStatus.CalNextPoint || ProgramStatus == TestProgramStatus.CollectingData)
                                    {
                                        break;
                                    }
                                    // Without automatic reading, the idle wait also ends when the
                                    // judging device is missing or virtual, so manual entry can
                                    // begin. With automatic reading on, only a status change ends
                                    // it.
                                    if (!EnabledInstrumentReconginer)
                                    {
                                        if (!CalibrationProfile.IsReferenceJudgeStable)
                                        {
                                            if (WorkingPressureController == null || WorkingPressureController.CommInstance == null ||
                                                WorkingPressureController.CommInstance.IsVirtualed)
                                            {
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            if (WorkingReference == null || WorkingReference.CommInstance == null ||
                                                WorkingReference.CommInstance.IsVirtualed)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    Thread.Sleep(200);
                                }
                            }
                        }
                        while (isStableTimeOut);
                        #endregion

                        // After settling, stopping ends the cycle before any reading is taken or
                        // saved.
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }

                        // Pause and redo re-enter the same point. The index is stepped back one
                        // against the stroke direction and j is stepped back to match.
                        if (ProgramStatus == TestProgramStatus.Pausing ||
                            ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            if (test == TestStroke.Asc)
                                i--;
                            else
                                i++;
                            j--;
                            continue;
                        }
                        else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                        {
                            // Going to the previous point steps back two, because the loop's own
                            // increment adds one back. For example, ascending i = 3, j = 4 becomes
                            // i = 1, j = 2, and the loop then reaches i = 2, j = 3. At the first
                            // point there is no previous one, so the code carries on at the
                            // current point.
                            if (test == TestStroke.Asc)
                            {
                                if (i > 0)
                                {
                                    i-=2;
                                    j-=2;
                                    continue;
                                }
                            }
                            else
                            {
                                // Descending moves toward higher indices, so +2 followed by the
                                // loop's decrement lands on i + 1.
                                if (i < calPoints.Count - 1)
                                {
                                    i+=2;
                                    j-=2;
                                    continue;
                                }
                            }
                        }

                        // The confirmations are cleared only when entering collection from another
                        // state. If the operator already started collecting, confirmations given
                        // during the settle phase are kept.
                        if (ProgramStatus != TestProgramStatus.CollectingData)
                        {
                            for (int k = 0; k < UUTTestPanels.Count; k++)
                            {
                                UUTTestPanels[k].IsConfirmUUTValue = false;
                            }
                        }


                        ProgramStatus = TestProgramStatus.CollectingData;

                        // The manual control pressure panel may be shown here now that collection
                        // has started.
                        ShowManualControlPressurePanelForReverseCalibration();

                        for (int k = 0; k < UUTTestPanels.Count; k++)
                        {
                            ElectricContactPressureGaugeInfo uutinfo = UUTTestPanels[k].UUTInfo as ElectricContactPressureGaugeInfo;
                            // Each panel first shows the rounded set point. Below, any reading
                            // already stored for this stroke replaces it, so redoing or revisiting
                            // a point shows the earlier values.
                            double value = DecimalDigitsRound.RoundDoubleDataByResolution(CurrentSetPoint.SetPoint, uutinfo.Resolution, GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy);

                            RoundTripDialPressureGaugeSetPointData data = (UUTTestPanels[k].UUTTestData as JJG52_2013_TestIemData).PressureDataFinalResult[PointIndex][CycleIndex - 1];
                            (UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).UUTValue = value;
                            (UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).NotTappedUUTValue = value;
                            (UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).TappedUUTValue = value;

                            if (test == TestStroke.Asc)
                            {
                                // With a virtual reference, the first panel's record sets the
                                // shared reference pressure: its stored ascending reference, or
                                // the set point if none is stored yet.
                                if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed)
                                {
                                    if (k == 0)
                                    {
                                        RealReferencePressure = Double.IsNaN(data.AscRefValue) ? new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit) : new Pressure(data.AscRefValue, CurrentSetPoint.Unit);
                                    }
                                }

                                // Only non-NaN stored values replace the defaults. NaN marks a
                                // reading not taken yet.
                                if (CalibrationProfile.IsTapping)
                                {
                                    if (!Double.IsNaN(data.AscNotTappedValue))(UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).NotTappedUUTValue = data.AscNotTappedValue;
                                    if (!Double.IsNaN(data.AscTappedValue)) (UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).TappedUUTValue = data.AscTappedValue;
                                }
                                else
                                {
                                    if (!Double.IsNaN(data.AscTappedValue)) (UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).UUTValue = data.AscTappedValue;
                                }
                            }
                            else
                            {
                                // The descending stroke defaults to its own stored values. Where
                                // those are NaN it falls back to the ascending values, so the
                                // operator starts from the reading taken on the way up.
                                if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed)
                                {
                                    if (k == 0)
                                    {
                                        RealReferencePressure = Double.IsNaN(data.DescRefValue) ? new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit) : new Pressure(data.DescRefValue, CurrentSetPoint.Unit);
                                    }
                                }

                                if (CalibrationProfile.IsTapping)
                                {
                                    if (!Double.IsNaN(data.DescNotTappedValue))
                                        (UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).NotTappedUUTValue = data.DescNotTappedValue;
                                    else if (!Double.IsNaN(data.AscNotTappedValue))
                                        (UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).NotTappedUUTValue = data.AscNotTappedValue;

                                    if (!Double.IsNaN(data.DescTappedValue))
                                        (UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).TappedUUTValue = data.DescTappedValue;
                                    else if (!Double.IsNaN(data.AscTappedValue)) (UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).TappedUUTValue = data.AscTappedValue;
                                }
                                else
                                {
                                    if (!Double.IsNaN(data.DescTappedValue))
                                        (UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).UUTValue = data.DescTappedValue;
                                    else if (!Double.IsNaN(data.AscTappedValue)) (UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).UUTValue = data.AscTappedValue;
                                }
                            }

                            // For the two targeting methods, the text fields are pre-filled with
                            // the values rounded to the gauge's decimal digits. Without tapping,
                            // the single reading goes into the tapped string.
                            if (profile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix || profile.CalibrationMethod == PressureCalibrationMethod.DUTTargeting)
                            //如果是固定压力试验或者是固定压力示值试验
                            {
                                // With fixed targeting and a real reference, the strings are not
                                // pre-filled, so the operator must type them.
                                if ((WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed) || profile.CalibrationMethod == PressureCalibrationMethod.DUTTargeting)
                                {
                                    if (CalibrationProfile.IsTapping)
                                    {
                                        (UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).NotTappedUUTValueString = DecimalDigitsRound.Round((UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).NotTappedUUTValue, UUTTestPanels[k].UUTTestData.UUTDecimalDigits);
                                        (UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).TappedUUTValueString = DecimalDigitsRound.Round((UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).TappedUUTValue, UUTTestPanels[k].UUTTestData.UUTDecimalDigits);
                                    }
                                    else
                                        (UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).TappedUUTValueString = DecimalDigitsRound.Round((UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).UUTValue, UUTTestPanels[k].UUTTestData.UUTDecimalDigits);
                                }
                            }
                        }
                        #region 校准
                        // With automatic reading off, readings come from the operator through the
                        // dial control and the data input panel.
                        if (!EnabledInstrumentReconginer)
                        {
                            //开启测量仪器检测时，自动读取检测值由仪器读取出，故不能显示手动控制压力面板，手动输入数据
                            //手动输入数据时，需初始化拨盘控制器（需弹出拨盘控制器窗体）
                            InitDialControl();
                            IsOpenDataInputPanel = true;
                        }
                        else
                        {
                            // Auto reading needs the reader online. If it is offline, the
                            // calibration is paused instead, and the wait below ends on that
                            // pause.
                            if (IsAutoReaderOnLine())
                            {
                                // At zero on the descending stroke, the zero check runs before the
                                // automatic read.
                                if (test == TestStroke.Desc && (CurrentSetPoint != null && CurrentSetPoint.SetPoint == 0))
                                {
                                    IsZero();
                                }

                                AutoReadUUTValue();
                            }
                            else
                            {
                                PauseCalibration();
                            }
                        }


                        // The code waits until every panel has confirmed its reading. With no
                        // panels, the flag stays true and the loop exits after one pass.
                        bool isConfirmDataInput = true;
                        do
                        {
                            // Stop returns at once. The navigation statuses end the wait so the
                            // handling below can act, without requiring confirmation.
                            if (ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return;
                            }
                            if (ProgramStatus == TestProgramStatus.Pausing ||
                                ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                                ProgramStatus == TestProgramStatus.CalNextPoint)
                            {
                                break;
                            }

                            #region 压力控制器状态
                            // While waiting, the control and stability indicators keep being
                            // updated from the latest controller reading or the reference
                            // collector.
                            if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                            {
                                if (RealControllerValue != null && !RealControllerValue.IsFault)
                                {
                                    if (RealControllerValue.ControlMode == PressureControlMode.Control)//闭环控制状态下
                                    {
                                        PressureControllerControlState = true;
                                    }
                                }
                            }
                            #endregion

                            #region 压力控制器的稳定状态
                            if (!CalibrationProfile.IsReferenceJudgeStable)
                            {
                                if (RealControllerValue != null)
                                    PressureControllerStableState = RealControllerValue.StableState;

                            }
                            else
                            {
                                if (BalanceInstance != null)
                                    PressureControllerStableState = IsStableByReferenceJudge(minError);
                            }
                            #endregion

                            // This polls every 0.2 seconds. The panels set IsConfirmUUTValue when
                            // the operator or the auto reader confirms a value.
                            DispatcherSleeper.Sleep(0.2 /* second */ );
                            isConfirmDataInput = true;
                            for (int k = 0; k < UUTTestPanels.Count; k++)
                            {
                                if (!UUTTestPanels[k].IsConfirmUUTValue)
                                {
                                    isConfirmDataInput = false;
                                    break;
                                }
                            }
                        }
                        while (!isConfirmDataInput);
                        #endregion

                        // The environment is read into the profile before the results are saved.
                        GlobalDAO.GetEnvironmentRealInfo(CalibrationProfile);//获取当前空间环境的温湿度信息

                        #region 记录校准结果
                        // Pause and redo here discard the entry without saving. The point is run
                        // again from the start on the next pass.
                        if (ProgramStatus == TestProgramStatus.Pausing ||
                            ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            if (test == TestStroke.Asc)
                                i--;
                            else
                                i++;
                            j--;
                        }
                        else
                        {
                            // For Next, GoNextPointConfirmDataInput is called, and the current
                            // point is still saved below before moving on.
                            if (ProgramStatus == TestProgramStatus.CalNextPoint)
                                GoNextPointConfirmDataInput(test);
                            else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                            {
                                // Previous at the first point of a stroke falls through and saves
                                // the current point.
                                if (test == TestStroke.Asc)
                                {
                                    if (i > 0)
                                    {
                                        i-=2;
                                        j-=2;
                                        continue;
                                    }
                                }
                                else
                                {
                                    if (i < calPoints.Count - 1)
                                    {
                                        i+=2;
                                        j-=2;
                                        continue;
                                    }
                                }     
                            }

                            //保存上升段程数据
                            for (int k = 0; k < UUTTestPanels.Count; k++)
                            {
                                // This writes into the same record the panel was bound to. It is
                                // not a copy, so the panel and the results stay in sync.
                                RoundTripDialPressureGaugeSetPointData data = (UUTTestPanels[k].UUTTestData as JJG52_2013_TestIemData).PressureDataFinalResult[PointIndex][CycleIndex - 1];
                                if (test == TestStroke.Asc)
                                {
                                    // With fixed targeting, the reference value is the nominal set
                                    // point. Otherwise it is the measured or virtual reference
                                    // pressure.
                                    if (profile.CalibrationMethod != PressureCalibrationMethod.DUTTargetingWithFix)
                                        data.AscRefValue = RealReferencePressure.P;
                                    else
                                        data.AscRefValue = CurrentSetPoint.SetPoint;

                                    // Without tapping, the single reading fills both the
                                    // not-tapped and tapped fields, so later calculations see
                                    // equal values.
                                    if (CalibrationProfile.IsTapping)
                                    {
                                        data.AscNotTappedValue = (UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).NotTappedUUTValue;
                                        data.AscTappedValue = (UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).TappedUUTValue;
                                    }
                                    else
                                        data.AscNotTappedValue = data.AscTappedValue = (UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).UUTValue;

                                    //终止压力试验
                                    if (DefaultDescEqualAsc)
                                    {
                                        // When the descending stroke is skipped, it is filled from
                                        // the ascending values here, so every record still has
                                        // both strokes.
                                        data.DescRefValue = data.AscRefValue;
                                        if (CalibrationProfile.IsTapping)
                                        {
                                            data.DescNotTappedValue = data.AscNotTappedValue;
                                            data.DescTappedValue = data.AscTappedValue;
                                        }
                                        else
                                            data.DescNotTappedValue = data.DescTappedValue = data.AscTappedValue;
                                    }
                                }
                                else//保存下降行程
                                {
                                    // The descending save mirrors the ascending one. It leaves the
                                    // ascending fields untouched.
                                    if (profile.CalibrationMethod != PressureCalibrationMethod.DUTTargetingWithFix)
                                    {
                                        data.DescRefValue = RealReferencePressure.P;
                                    }
                                    else
                                    {
                                        data.DescRefValue = CurrentSetPoint.SetPoint;
                                    }


                                    if (CalibrationProfile.IsTapping)
                                    {
                                        data.DescNotTappedValue = (UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).NotTappedUUTValue;
                                        data.DescTappedValue = (UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).TappedUUTValue;
                                    }
                                    else
                                        data.DescNotTappedValue = data.DescTappedValue = (UUTTestPanels[k] as ElectricContactPressureGaugeTestPanelViewModel).UUTValue;
                                }

                                // The record is recalculated and time-stamped after every write,
                                // then checked for the automatic zero-point annotation.
                                data.AssignmentData();
                                data.Calculate();
                                data.FinishTestDate = DateTime.Now;

                                ZeroCalibrationAutomaticAnnotation(UUTTestPanels[k], data); //零位自动注释
                            }

                            #region 记录超压
                            // Over-pressure runs only after an ascending point that the profile
                            // marks for it, and only after that point's data was saved.
                            if (test == TestStroke.Asc && CalibrationProfile.RequiredExecuteOverPressureOfJJG(PointIndex))
                            {
                                // ExecuteOverPressure may change ProgramStatus, so the status is
                                // checked again afterwards.
                                OverPressureInfo currentOverPressure = ExecuteOverPressure();

                                if (ProgramStatus == TestProgramStatus.Stopping)
                                {
                                    return;
                                }

                                // Pausing or redoing after over-pressure repeats the point. The
                                // reading already saved will be overwritten by the new one.
                                if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                                {
                                    if (test == TestStroke.Asc)
                                        i--;
                                    else
                                        i++;
                                    j--;
                                }
                                else
                                {
                                    // Going to the previous point after over-pressure uses the
                                    // same two-step move back as elsewhere, and no over-pressure
                                    // record is kept.
                                    if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                                    {
                                        if (test == TestStroke.Asc)
                                        {
                                            if (i > 0)
                                            {
                                                i-=2;
                                                j-=2;
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            if (i < calPoints.Count - 1)
                                            {
                                                i+=2;
                                                j-=2;
                                                continue;
                                            }
                                        } 
                                    }

                                    // Only a completed automatic over-pressure test is recorded.
                                    // The same OverPressureInfo instance is added to every panel's
                                    // list, and the list is created on first use.
                                    if (currentOverPressure != null && currentOverPressure.IsAutoOverPressure) //如果超压试验已完成,则保存超压记录
                                    {
                                        for (int k = 0; k < UUTTestPanels.Count; k++)
                                        {
                                            JJG52_2013_TestIemData data = UUTTestPanels[k].UUTTestData as JJG52_2013_TestIemData;
                                            if (data.OverPressureRecord == null)
                                                data.OverPressureRecord = new List<OverPressureInfo>();
                                            data.OverPressureRecord.Add(currentOverPressure); //记录当前超压结果
                                        }
                                    }
                                }

                            }
                            #endregion


                        }
                        #endregion
                    }
                }
            }
        }
        #endregion

    }
    #endregion
}
