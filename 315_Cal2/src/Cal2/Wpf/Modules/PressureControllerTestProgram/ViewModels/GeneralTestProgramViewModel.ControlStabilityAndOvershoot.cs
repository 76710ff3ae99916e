/*
 * Runs one cycle of the control-stability and over/undershoot test on a pressure controller, and
 * checks whether the reference pressure is close to the current set point. The cycle method walks
 * the selected calibration points upward and then downward. At each point it commands the
 * controller, waits until the controller reports stable, waits for a sampling collector to fill,
 * and writes its max, min and average into per-point result records. The loop shares state with
 * the rest of the view model: ProgramStatus is polled at every wait, so pause, stop, redo,
 * previous and next requests steer it. DUTRealControllerValue, MaxPressureValue, MinPressureValue
 * and the collector's contents are read here but never set by this loop. Over-pressure runs only
 * after the ascending results for a point are stored.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Util;

namespace Cal2.Wpf.Modules.PressureControllerTestProgram.ViewModels
{
    public partial class GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        #region ITestProgram 成员

        /// <summary>
        /// Returns true when the reference reading lies within the allowed deviation of the current
        /// set point. The deviation is a percentage of the first UUT panel's range span:
        /// AllowDeviationParameter 0.5 on a span of 1000 gives 5, so set point 200 passes with
        /// reference 204 and fails with 206.
        /// </summary>
        public override Boolean IsReferencePressureCloseToCurrentSetPoint(Double maxTolerance)
        {
            // The span comes from the first UUT panel's gauge range, not from the calibration
            // profile's range.
            PressureRange range = (this.UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range;

            // With no active set point or no reference reading there is nothing to compare, so the
            // point counts as not close.
            if (this.CurrentSetPoint == null || this.RealReferencePressure == null)
            {
                return false;
            }

            // The raw set point is wrapped as a Pressure in the profile range's unit so it can be
            // subtracted from the reference Pressure below.
            Cal2.MetrologyBase.Pressure SetptPressureValue = new Cal2.MetrologyBase.Pressure(this.CurrentSetPoint.SetPoint, this.CalibrationProfile.Range.Unit.Name);


            // The parameter is a percentage: multiplying by 0.01 and by the span turns it into an
            // absolute pressure tolerance.
            Double allowDeviation = this.CalibrationProfile.AllowDeviationParameter * 0.01 * range.GetSpan();


            // A separate percentage applies to negative set points only when the profile enables
            // it; otherwise negative points use the positive one.
            if (this.CalibrationProfile.IsEnableNegativeAllowDeviationParameter && this.CurrentSetPoint.SetPoint< 0)
            {
                allowDeviation = this.CalibrationProfile.NegativeAllowDeviationParameter * 0.01 * range.GetSpan();  
            }

            // The magnitude of the difference is compared, so readings above and below the set
            // point are treated alike, and a difference exactly equal to the tolerance still
            // counts as close.
            return Math.Abs((SetptPressureValue - this.RealReferencePressure).P) <= allowDeviation;
        }

        /// <summary>
        /// Runs one cycle over the control-stability points between startPointIndex and
        /// endpointIndex: the ascending stroke first, then the descending stroke over the same
        /// list. Navigation statuses adjust pointIndex and counter, so the next pass reruns the
        /// same point, steps back, or moves on.
        /// </summary>
        private void CalibrateControlStabilityAndOverUnderShootPointsForCurrentCycle(int startPointIndex, int endpointIndex)
        {
            // A pause requested before the cycle starts is honoured first, and the stop check
            // comes after it, so a stop issued while paused still ends the cycle.
            if (this.ProgramStatus == TestProgramStatus.Pausing)
            {
                SetPauseStatus();
            }

            // A stop ends the cycle before any point data is cleared or written.
            if (this.ProgramStatus == TestProgramStatus.Stopping)
            {
               
                return;
            }
            // Results go into the DUT panel's JJG1107_2015_TestData. The controller info supplies
            // the sensor type used later for over/undershoot, and ToleranceOfReading is passed to
            // the stability collector.
            JJG1107_2015_TestData DUTtestData = this.DUTTestPanel.UUTTestData as JJG1107_2015_TestData;

            PressureControllerInfo DUTPressureControllerInfo = this.DUTTestPanel.UUTInfo as PressureControllerInfo;

            //准确度
            Double Accuracy = DUTtestData.ToleranceOfReading;

            PressureControllerCalibrationProfile controllerProfile = this.CalibrationProfile as PressureControllerCalibrationProfile;

            // The profile returns the points for the control-stability item in the given index
            // range. A null list ends the cycle, and an empty list makes both strokes pass without
            // doing anything.
            ObservableCollection<CalibrationPointInfo> data = controllerProfile.GetPoints(controllerProfile.TestItemOfControlStability, startPointIndex, endpointIndex);

            if (data == null)
                return;

            // Each point is visited once per stroke, so twice per cycle.
            TestStroke[] strokeArray = new TestStroke[] { TestStroke.Asc, TestStroke.Desc };

            for (int i = 0; i < strokeArray.Length; i++)
            {
                TestStroke currentStroke = strokeArray[i];

                // CurrStroke exposes the running stroke to other members of the view model.
                this.CurrStroke = currentStroke;

                // counter counts passes through the list, from 1 to data.Count, and ends the
                // stroke. pointIndex is the position in data and moves one step per pass, in the
                // direction of the stroke.
                int counter = 0;

                //数值索引，大于0，为了显示数据
                int pointIndex = -1;
              
                // Starting at data.Count makes the first decrement land on the last point,
                // data.Count - 1. On the ascending stroke, the start value of -1 makes the first
                // increment land on 0.
                if (currentStroke == TestStroke.Desc)
                {
                    //降程时，先移动到最后一个点
                    pointIndex = data.Count;
                }

                //如果能够进入循环体大于0点
                while (++counter <= data.Count)
                {
                    //升程
                    if (currentStroke == TestStroke.Asc)
                    {                        
                        // On the ascending stroke the list is walked forward, so "previous" means
                        // a lower index.
                        pointIndex++;

                        //单点校准
                        this._CanCalPreviousPoint = pointIndex > 0;
                        // These two flags tell whether previous-point and next-point navigation is
                        // possible from here. Both are false at the ends of the stroke.
                        this._CanCalNextPoint = pointIndex < data.Count - 1;                        
                    }
                    else
                    {
                        //降程
                        pointIndex--;

                        // On the descending stroke the list is walked backward, so "previous" is a
                        // higher index and "next" is a lower one.
                        this._CanCalPreviousPoint = pointIndex < data.Count - 1;
                        this._CanCalNextPoint = pointIndex > 0;
                    }

                    // Maps the local position to an index into the result lists. For a reversed
                    // range it counts down from start (start 5, end 2, pointIndex 1 gives 4);
                    // otherwise it counts up (start 2, pointIndex 1 gives 3).
                    this.PointIndex = (startPointIndex > endpointIndex) ? (startPointIndex  - pointIndex) : (pointIndex+ startPointIndex) ;                    
                    //初始化校准点测试后数据                    
                    InitializeTestItemStatus();


                    // Pause and stop are checked again at every point, so the test can be halted
                    // between points.
                    if (this.ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }

                    if (this.ProgramStatus == TestProgramStatus.Stopping)
                    { 
                       return;
                    }

                    // Set before any controller command. Each wait below watches for this status
                    // to be replaced by a user request, and this line also clears a
                    // ProgramException left by a skipped point.
                    this.ProgramStatus = TestProgramStatus.Calibrating;

                    // The first descending pass lands on the last point of the list, which was
                    // just measured at the end of the ascending stroke. Unless over-pressure is
                    // configured, that point is not controlled again: its ascending max and min
                    // are copied into the descending fields for every UUT panel.
                    if (currentStroke == TestStroke.Desc && counter == 1 && !controllerProfile.IsOverPressure)                   
                    {
                        //此次为下行第一点的
                        if (controllerProfile.TestItemOfControlStability.IsShowTestItem)
                        {
                            for (int k = 0; k < this.UUTTestPanels.Count; k++)
                            {
                                // Results are looked up by the mapped PointIndex and a zero-based
                                // cycle index, hence CycleIndex - 1.
                                RoundTripPCControlStabilitySetPointData controlStabilitySetPointData = (this.UUTTestPanels[k].UUTTestData as JJG1107_2015_TestData).ControlStabilitySetPointResult[this.PointIndex].GetSetPointData(this.CycleIndex - 1);
                                controlStabilitySetPointData.DescMaxUUTValue = controlStabilitySetPointData.AscMaxUUTValue;
                                // Each numeric result also gets a display string rounded to the
                                // test data's reference decimal digits. The same pattern follows
                                // every value stored in this method.
                                controlStabilitySetPointData.DescMaxUUTValueString = DecimalDigitsRound.Round(controlStabilitySetPointData.DescMaxUUTValue, controlStabilitySetPointData.TestData.ReferenceDecimalDigits);
                                controlStabilitySetPointData.DescMinUUTValue = controlStabilitySetPointData.AscMinUUTValue;
                                controlStabilitySetPointData.DescMinUUTValueString = DecimalDigitsRound.Round(controlStabilitySetPointData.DescMinUUTValue, controlStabilitySetPointData.TestData.ReferenceDecimalDigits);
                                controlStabilitySetPointData.FinishTestDate = DateTime.Now;
                            }
                        }
                    }
                    else
                    {
                        //当前校准点
                        this.CurrentSetPoint = data[pointIndex];

                        testPointCount = 0;

                        //因为加压后等稳定，所以此时DUT数值还可能时上一个校准点的数值，重新确定是否与需认度完成
                        DUTTestPanel.IsConfirmUUTValue = false;

                        //将软件控压点赋值给DUT测试面板
                        DUTTestPanel.UUTValue = this.CurrentSetPoint.SetPoint;

                        //控制稳定性
                        //清除本次重新测量的数据                   
                        DUTtestData.ControlStabilitySetPointResult[this.PointIndex].GetSetPointData(this.CycleIndex - 1).ClearTestData(currentStroke);
                        // The DUT panel is pointed at this point's control-stability record after
                        // the current stroke's data for this cycle is cleared. In the first cycle
                        // only, it is also pointed at the over/undershoot record, since that item
                        // is recorded only then.
                        DUTTestPanel.SelectedControlStabilitySetPointData = DUTtestData.ControlStabilitySetPointResult[this.PointIndex];

                        //过压控制测试项目由第一个循环完成
                        if ((this.CycleIndex - 1) == 0)
                            DUTTestPanel.SelectedOverUnderShootSetPointData = DUTtestData.OverUnderShootSetPointDataList[this.PointIndex];

                        //分配工作标准器
                        GetWorkingSolutionDevice(this.CurrentSetPoint);

                        // The control start is timestamped before the controller is commanded.
                        this.DUTControlStartTime = DateTime.Now;

                        // The controller command uses the point's own unit, not the profile
                        // range's unit.
                        Cal2.MetrologyBase.Pressure setPoint = new Cal2.MetrologyBase.Pressure(this.CurrentSetPoint.SetPoint, this.CurrentSetPoint.Unit);


                        // A real controller is commanded directly. A virtual or missing one is
                        // instead waited on until DUTPressureControllerControlState becomes true
                        // or the user changes the status.
                        if (DUTPressureController != null && DUTPressureController.CommInstance != null && !DUTPressureController.CommInstance.IsVirtualed)
                        {
                            // On Skip the status becomes ProgramException and the loop moves to
                            // the next pass, leaving this point's cleared data unfilled. On Error
                            // the whole cycle ends.
                            ControlPressureStatus status = DUTControlPressure(setPoint, 1000);
                            if (status == ControlPressureStatus.Skip)
                            {
                                this.ProgramStatus = TestProgramStatus.ProgramException;
                                // The next pass resets the status to Calibrating before it
                                // controls the next point.
                                continue;
                            }
                            else if (status == ControlPressureStatus.Error)
                            {
                                return;
                            }
                            // Once the command is accepted, the controller is treated as
                            // controlling.
                            DUTPressureControllerControlState = true;
                        }
                        else
                        {
                            while (
                                this.ProgramStatus != TestProgramStatus.Stopping &&
                                this.ProgramStatus != TestProgramStatus.Pausing &&
                                this.ProgramStatus != TestProgramStatus.RedoCalCurrentPoint &&
                                this.ProgramStatus != TestProgramStatus.CalPreviousPoint &&
                                this.ProgramStatus != TestProgramStatus.CalNextPoint &&
                                this.ProgramStatus != TestProgramStatus.CollectingData &&
                                DUTPressureControllerControlState == false)
                            {
                                DispatcherSleeper.Sleep(0.1);
                            }
                        }

                        this.StartCheckStability = true;

                        this.IsReachedSetpoint = false;

                        if (DUTPressureController != null && DUTPressureController.CommInstance != null && !DUTPressureController.CommInstance.IsVirtualed)
                        {
                            // Each point gets a fresh DataCollector, built from the reading
                            // tolerance, the profile's limit data size, and a collection time
                            // given in milliseconds. Its IsStable is half of the stability
                            // condition below.
                            balanceInstance = new DataCollector(Accuracy, controllerProfile.ControlTestItemStableParamOfLimitDataSize, new TimeSpan(0, 0, 0, 0, controllerProfile.ControlTestItemStableParamOfLimitCollectionTime));
                            // stableCounter counts consecutive polls in which the controller
                            // reports stable, and any unstable report resets it to 0.
                            int stableCounter = 0;

                            // This loop exits normally only when a reading exists, the combined
                            // stable flag holds, and at least three stable reports arrived in a
                            // row. For example, the sequence stable, stable, unstable, stable
                            // still needs two more stable polls.
                            do
                            {
                                // Stop returns at once, leaving this point's cleared data
                                // unfilled.
                                if ( this.ProgramStatus == TestProgramStatus.Stopping)
                                {
                                    return;
                                }

                                // Other user requests break out of the wait, and the status checks
                                // after it decide what happens to the point.
                                if ( this.ProgramStatus == TestProgramStatus.Pausing ||
                                    this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                    this.ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                                    this.ProgramStatus == TestProgramStatus.CalNextPoint ||
                                    this.ProgramStatus == TestProgramStatus.CollectingData
                                    )
                                {
                                    break;
                                }

                                DispatcherSleeper.Sleep(0.1);


                                // Without a current reading the poll does nothing, and the loop
                                // condition keeps waiting.
                                if (DUTRealControllerValue != null)
                                {
                                    if (DUTRealControllerValue.IsFault)
                                    {
                                        // A controller fault marks the status as ProgramException but does
                                        // not end this loop. The loop keeps polling until
                                        // stability or a user action.
                                        this.ProgramStatus = TestProgramStatus.ProgramException;
                                    }
                                    else
                                    {
                                        // Entering control mode marks the controller as
                                        // controlling.
                                        if (DUTRealControllerValue.ControlMode == PressureControlMode.Control || DUTRealControllerValue.ControlMode == PressureControlMode.Control)
                                        {
                                            DUTPressureControllerControlState = true;
                                        }

                                        // A single unstable report restarts the run of three
                                        // stable polls needed to exit.
                                        if (!DUTRealControllerValue.StableState)
                                            stableCounter = 0;
                                        else
                                            stableCounter++;

                                        //返回的稳定状态和重复性限值状态必须都满足要求
                                        DUTPressureControllerStableState = DUTRealControllerValue.StableState && balanceInstance.IsStable;
                                        // Stability is forced false until the set point has been
                                        // reached and DelayCollectElapsedTime has reached
                                        // DelayCollectSeconds. With a 10 s delay, a reading that
                                        // is stable at 6 s keeps the loop waiting.
                                        if (!this.IsReachedSetpoint || this.DelayCollectElapsedTime.TotalSeconds < this.DelayCollectSeconds)
                                        {
                                            DUTPressureControllerStableState = false;
                                        }
                                    }
                                }
                            }
                            while (DUTRealControllerValue == null || (!DUTPressureControllerStableState) || stableCounter < 3);
                        }
                        else
                        {
                            // Without a real controller, this loop only waits in 100 ms steps for
                            // DUTPressureControllerStableState to become true or for a user
                            // request.
                            do
                            {
                                if (this.ProgramStatus == TestProgramStatus.Stopping ||
                                    this.ProgramStatus == TestProgramStatus.Pausing ||
                                    this.ProgramStatus==TestProgramStatus.RedoCalCurrentPoint ||
                                    this.ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                                       this.ProgramStatus == TestProgramStatus.CalNextPoint ||
                                this.ProgramStatus == TestProgramStatus.CollectingData
                                    )
                                {
                                    break;
                                }

                                System.Threading.Thread.Sleep(100);
                            }
                            while (!DUTPressureControllerStableState);
                        }

                        // The stability start is stamped even when the wait ended on a user
                        // request.
                        DUTStableStartTime = DateTime.Now;


                        ////判断是否终止校准
                        if (this.ProgramStatus == TestProgramStatus.Stopping)
                        {

                            // Stop ends the cycle, leaving this point's results as cleared.
                            return;
                        }
                        else if (this.ProgramStatus == TestProgramStatus.Pausing || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            // Pause and redo step pointIndex and counter back by one, so the next
                            // pass reruns this point. The pause itself takes effect at the top of
                            // that pass.
                            if (currentStroke == TestStroke.Asc)
                                pointIndex--;
                            else
                                pointIndex++;
                            counter--;
                        }
                        //重新校准下一个点
                        else if (this.ProgramStatus == TestProgramStatus.CalNextPoint)
                        {
                            // Next moves on, leaving this point's cleared data unfilled.
                            continue;
                        }
                        //重新校准上一个点                                         
                        else if (this.ProgramStatus == TestProgramStatus.CalPreviousPoint)
                        {
                            // Previous steps back two, so the following increment lands one point
                            // earlier. Ascending at pointIndex 3 with counter 4 becomes 1 and 2,
                            // and the next pass runs index 2 with counter 3.
                            if (currentStroke == TestStroke.Asc)
                            {
                                // At the first point of the ascending stroke the request cannot
                                // step back, so the pass simply ends, as it would for next.
                                if (pointIndex > 0)
                                {
                                    pointIndex -= 2;
                                    counter -= 2;

                                    continue;
                                }
                            }
                            else
                            {
                                // The descending stroke mirrors this by moving up the list. At the
                                // last index the request again just ends the pass.
                                if (pointIndex < data.Count - 1)
                                {
                                    pointIndex += 2;
                                    counter -= 2;

                                    continue;
                                }
                            }
                        }
                        else
                        {
                            // Sampling collector for the control-stability window, built with 30
                            // and a 30-second span. This loop adds no readings to it and only
                            // waits for IsFull.
                            this.controlStabilityCollector = new TimeSpanDataCollector(30, new TimeSpan(0, 0, 0, 30));

                            // This flag is set just before the wait on the collector, and this
                            // loop never clears it.
                            this.StartControlStabilityReadingData = true;

                            //采集控制稳定性数据
                            do
                            {
                                // Unlike the earlier waits, CollectingData is not a break
                                // condition here, so sampling carries on in that state.
                                if (this.ProgramStatus == TestProgramStatus.Stopping ||
                                   this.ProgramStatus == TestProgramStatus.Pausing ||
                                       this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                       this.ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                                       this.ProgramStatus == TestProgramStatus.CalNextPoint
                               )
                                {
                                    break;
                                }

                                System.Threading.Thread.Sleep(100);
                            }
                            while (!this.controlStabilityCollector.IsFull());

                            //判断是否终止校准
                            if (this.ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return;
                            }
                            else if (this.ProgramStatus == TestProgramStatus.Pausing || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                            {
                                if (currentStroke == TestStroke.Asc)
                                    pointIndex--;
                                else
                                    pointIndex++;
                                counter--;
                            }
                            //重新校准下一个点
                            else if (this.ProgramStatus == TestProgramStatus.CalNextPoint)
                            {
                                continue;
                            }
                            //重新校准上一个点
                            else if (this.ProgramStatus == TestProgramStatus.CalPreviousPoint)
                            {
                                if (currentStroke == TestStroke.Asc)
                                {
                                    if (pointIndex > 0)
                                    {
                                        pointIndex -= 2;
                                        counter -= 2;
                                        continue;
                                    }
                                }
                                else
                                {
                                    if (pointIndex < data.Count - 1)
                                    {
                                        pointIndex += 2;
                                        counter -= 2;
                                        continue;
                                    }
                                }
                            }
                            else
                            {
                                //控制稳定性数据计算
                                if (controllerProfile.TestItemOfControlStability.IsShowTestItem)
                                {
                                    // The window's max and min become the control-stability result
                                    // for this point, this cycle and the current stroke.
                                    RoundTripPCControlStabilitySetPointData controlStabilitySetPointData = DUTtestData.ControlStabilitySetPointResult[this.PointIndex].GetSetPointData(this.CycleIndex - 1);

                                    if (currentStroke == TestStroke.Asc)
                                    {
                                        controlStabilitySetPointData.AscMaxUUTValue = this.controlStabilityCollector.Max;
                                        controlStabilitySetPointData.AscMaxUUTValueString = DecimalDigitsRound.Round(controlStabilitySetPointData.AscMaxUUTValue, controlStabilitySetPointData.TestData.ReferenceDecimalDigits);

                                        controlStabilitySetPointData.AscMinUUTValue = this.controlStabilityCollector.Min;
                                        controlStabilitySetPointData.AscMinUUTValueString = DecimalDigitsRound.Round(controlStabilitySetPointData.AscMinUUTValue, controlStabilitySetPointData.TestData.ReferenceDecimalDigits);
                                    }
                                    else
                                    {
                                        controlStabilitySetPointData.DescMaxUUTValue = this.controlStabilityCollector.Max;
                                        controlStabilitySetPointData.DescMaxUUTValueString = DecimalDigitsRound.Round(controlStabilitySetPointData.DescMaxUUTValue, controlStabilitySetPointData.TestData.ReferenceDecimalDigits);

                                        controlStabilitySetPointData.DescMinUUTValue = this.controlStabilityCollector.Min;
                                        controlStabilitySetPointData.DescMinUUTValueString = DecimalDigitsRound.Round(controlStabilitySetPointData.DescMinUUTValue, controlStabilitySetPointData.TestData.ReferenceDecimalDigits);

                                    }
                                }
                                //过压控制数据计算  仅在第一个循环时进行
                                if (controllerProfile.TestItemOfOverUnderShoot.IsShowTestItem && (this.CycleIndex - 1) == 0)
                                {
                                    // Over/undershoot results are written only in the first cycle,
                                    // keyed by the mapped PointIndex.
                                    RoundTripPCOverUnderShootSetPointData overUnderShootSetPointData = DUTtestData.OverUnderShootSetPointDataList[this.PointIndex];

                                    // For sensor type A, the direction of the list decides which
                                    // extreme counts. A list running from 0 to 100 makes
                                    // preValueisMaxValue true, so maxima are taken on the way up
                                    // and minima on the way down. A list running from 100 to 0
                                    // swaps them.
                                    if (DUTPressureControllerInfo.SensorType == PressureSensorType.A)
                                    {
                                        // The list cannot be empty inside this loop, so these
                                        // calls return real points.
                                        Double StartPresssureValue = data.FirstOrDefault().SetPoint;
                                        Double LastPressureValue = data.LastOrDefault().SetPoint;

                                        bool preValueisMaxValue = StartPresssureValue < LastPressureValue;

                                        // The first ascending point has no previous point to
                                        // approach from, so its output extreme comes from the
                                        // sampling window rather than from MaxPressureValue or
                                        // MinPressureValue.
                                        if (counter == 1 && currentStroke == TestStroke.Asc)
                                        {
                                            overUnderShootSetPointData.AscOutputMaxValue = preValueisMaxValue ? this.controlStabilityCollector.Max : this.controlStabilityCollector.Min;
                                            overUnderShootSetPointData.AscOutputMaxValueString = DecimalDigitsRound.Round(overUnderShootSetPointData.AscOutputMaxValue, overUnderShootSetPointData.TestData.ReferenceDecimalDigits);

                                            overUnderShootSetPointData.AscAverageUUTValue = this.controlStabilityCollector.Average;
                                            overUnderShootSetPointData.AscAverageUUTValueString = DecimalDigitsRound.Round(overUnderShootSetPointData.AscAverageUUTValue, overUnderShootSetPointData.TestData.ReferenceDecimalDigits);

                                        }
                                        else
                                        {
                                            if (currentStroke == TestStroke.Asc)
                                            {
                                                // Every later ascending point uses MaxPressureValue
                                                // or MinPressureValue, which this method reads but
                                                // never sets.
                                                overUnderShootSetPointData.AscOutputMaxValue = preValueisMaxValue ? this.MaxPressureValue : this.MinPressureValue;
                                                overUnderShootSetPointData.AscOutputMaxValueString = DecimalDigitsRound.Round(overUnderShootSetPointData.AscOutputMaxValue, overUnderShootSetPointData.TestData.ReferenceDecimalDigits);

                                                overUnderShootSetPointData.AscAverageUUTValue = this.controlStabilityCollector.Average;
                                                overUnderShootSetPointData.AscAverageUUTValueString = DecimalDigitsRound.Round(overUnderShootSetPointData.AscAverageUUTValue, overUnderShootSetPointData.TestData.ReferenceDecimalDigits);

                                                //倒数第二个点不是设定最大值时，最后一点为最后的降程
                                                if (counter == data.Count && !controllerProfile.IsOverPressure)
                                                {
                                                    // On the last ascending point without over-pressure,
                                                    // the descending stroke will skip this point. Its
                                                    // descending average is therefore copied from the
                                                    // ascending one now, and its descending output is
                                                    // taken from the window's opposite extreme.
                                                    RoundTripPCOverUnderShootSetPointData lastOverUnderShootSetPointData = DUTtestData.OverUnderShootSetPointDataList[this.PointIndex];

                                                    lastOverUnderShootSetPointData.DescAverageUUTValue = lastOverUnderShootSetPointData.AscAverageUUTValue;
                                                    lastOverUnderShootSetPointData.DescAverageUUTValueString = DecimalDigitsRound.Round(lastOverUnderShootSetPointData.DescAverageUUTValue, overUnderShootSetPointData.TestData.ReferenceDecimalDigits);

                                                    lastOverUnderShootSetPointData.DescOutputMinValue = preValueisMaxValue ? this.controlStabilityCollector.Min : this.controlStabilityCollector.Max;
                                                    lastOverUnderShootSetPointData.DescOutputMinValueString = DecimalDigitsRound.Round(lastOverUnderShootSetPointData.DescOutputMinValue, overUnderShootSetPointData.TestData.ReferenceDecimalDigits);
                                                }
                                            }
                                            else
                                            {
                                                // Descending points take the opposite extreme to the
                                                // one used on ascent, chosen by the list direction.
                                                overUnderShootSetPointData.DescOutputMinValue = preValueisMaxValue ? this.MinPressureValue : this.MaxPressureValue;
                                                overUnderShootSetPointData.DescOutputMinValueString = DecimalDigitsRound.Round(overUnderShootSetPointData.DescOutputMinValue, overUnderShootSetPointData.TestData.ReferenceDecimalDigits);

                                                overUnderShootSetPointData.DescAverageUUTValue = this.controlStabilityCollector.Average;
                                                overUnderShootSetPointData.DescAverageUUTValueString = DecimalDigitsRound.Round(overUnderShootSetPointData.DescAverageUUTValue, overUnderShootSetPointData.TestData.ReferenceDecimalDigits);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Other sensor types always use the maximum on the
                                        // ascending stroke and the minimum on the descending
                                        // stroke, whatever the order of the list.
                                        if (currentStroke == TestStroke.Asc)
                                        {
                                            overUnderShootSetPointData.AscOutputMaxValue = this.MaxPressureValue;
                                            overUnderShootSetPointData.AscOutputMaxValueString = DecimalDigitsRound.Round(overUnderShootSetPointData.AscOutputMaxValue, overUnderShootSetPointData.TestData.ReferenceDecimalDigits);

                                            overUnderShootSetPointData.AscAverageUUTValue = this.controlStabilityCollector.Average;
                                            overUnderShootSetPointData.AscAverageUUTValueString = DecimalDigitsRound.Round(overUnderShootSetPointData.AscAverageUUTValue, overUnderShootSetPointData.TestData.ReferenceDecimalDigits);

                                            //倒数第二个点不是设定最大值时，最后一点为最后的降程
                                            if (counter == data.Count && !controllerProfile.IsOverPressure)
                                            {
                                                // The same last-point fill as for sensor type A,
                                                // with the window minimum as the descending output.
                                                RoundTripPCOverUnderShootSetPointData lastOverUnderShootSetPointData = DUTtestData.OverUnderShootSetPointDataList[this.PointIndex];

                                                lastOverUnderShootSetPointData.DescAverageUUTValue = lastOverUnderShootSetPointData.AscAverageUUTValue;
                                                lastOverUnderShootSetPointData.DescAverageUUTValueString = DecimalDigitsRound.Round(lastOverUnderShootSetPointData.DescAverageUUTValue, overUnderShootSetPointData.TestData.ReferenceDecimalDigits);

                                                lastOverUnderShootSetPointData.DescOutputMinValue = this.controlStabilityCollector.Min;
                                                lastOverUnderShootSetPointData.DescOutputMinValueString = DecimalDigitsRound.Round(lastOverUnderShootSetPointData.DescOutputMinValue, overUnderShootSetPointData.TestData.ReferenceDecimalDigits);
                                            }
                                        }
                                        else
                                        {
                                            // Descending over/undershoot takes MinPressureValue as
                                            // its output and the window average as the point's
                                            // average.
                                            overUnderShootSetPointData.DescOutputMinValue = this.MinPressureValue;
                                            overUnderShootSetPointData.DescOutputMinValueString = DecimalDigitsRound.Round(overUnderShootSetPointData.DescOutputMinValue, overUnderShootSetPointData.TestData.ReferenceDecimalDigits);

                                            overUnderShootSetPointData.DescAverageUUTValue = this.controlStabilityCollector.Average;
                                            overUnderShootSetPointData.DescAverageUUTValueString = DecimalDigitsRound.Round(overUnderShootSetPointData.DescAverageUUTValue, overUnderShootSetPointData.TestData.ReferenceDecimalDigits);
                                        }
                                    }
                                }

                                //过压控制  此操作，必须在控制稳定性和过冲测试项目的赋值语句下面
                                //NotExecuteOverPressure,OnlyExecuteFirstSetPointOverPressure 是否执行过压，都在这里进行判断
                                //要先激发稳定性结束并开始下一个测试项目事件结束后，由客户端进行激发过压执行命令
                                if (currentStroke == TestStroke.Asc)
                                {
                                    // Over-pressure is considered only on the ascending stroke,
                                    // after both result sets for the point are stored. The profile
                                    // decides for each point and test item whether to run it, and
                                    // the test item status is reset before it starts.
                                    if (controllerProfile.RequiredExecuteOverPressureOfIndicatorItem(controllerProfile.TestItemOfControlStability,this.PointIndex))
                                    {
                                        //重新初始化测试项目
                                        InitializeTestItemStatus();

                                        ExecuteDUTOverPressure();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
