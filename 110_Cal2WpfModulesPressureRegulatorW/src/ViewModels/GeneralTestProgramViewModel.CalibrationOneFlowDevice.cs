/*
 * Runs one flow calibration pass of a pressure regulator with flowmeter: for each cycle it steps
 * through the set points ascending, then descending, and stores each confirmed reading into
 * per-panel round-trip records. Helpers map CurrentCal to the matching cycle count, point list,
 * decimal digits and result record, so one pass stays on one calibration type. Between points,
 * ProgramStatus and IsEndASC steer the loop, which waits until every panel confirms its value.
 * CycleIndex, PointIndex and CurrentSetPoint are set by the loop and read back by the next-point
 * helpers. Two overrides answer tolerance and combined-range questions for the base class.
 */
using System;
using Cal2.DataAccess;
using Cal2.Device.Interfaces;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.PressureRegulatorWithFlowmeter;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.PressureRegulatorWithFlowmeter;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.VolFlow;
using Cal2.Util;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.ViewModels {
    /// <summary>
    /// 常规测试台viewmodel
    /// </summary>
    public partial class GeneralTestProgramViewModel : PressureTestProgramBaseViewModel {
        /// <summary>
        /// 传统的单流量计试验.
        /// </summary>
        private void CalibrationOneFlowDevice() {
            // The profile is cast once and read below for IsOverPressure, IsConverselyCalibration
            // and the FlowPoints lists; each helper repeats the same cast on its own.
            PressureRegulatorWithFlowmeterCalibrationProfile currentProfile = (base.CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile);
            // The cycle count is fixed at the start of the pass, while the point count is fetched
            // again at the top of each cycle and each stroke.
            base.CycleCount = GetCurrentCycleCount();
            for(int cycle = 0;cycle < base.CycleCount;cycle++) {
                IsNotTips = false;
                PointCount = GetCurrentPointCount();
                // Status is polled once before each cycle starts: a pause goes through
                // SetPauseStatus, while Stopping or SetSolenoidValve leave the method at once, so
                // the final CalculateForUpdate is not reached.
                if(base.ProgramStatus == TestProgramStatus.Pausing)
                    SetPauseStatus();
                if(base.ProgramStatus == TestProgramStatus.Stopping)
                    return;
                if(base.ProgramStatus==TestProgramStatus.SetSolenoidValve)
                    return;
                // CycleIndex is one-based, and GoNextFlowmeterPointConfirmDataInput subtracts one
                // from it; the local cycle is zero-based and indexes the result records directly.
                // PointIndex stays at -1 until the first point is reached.
                base.CycleIndex = cycle + 1;
                base.PointIndex = -1;
                // Each cycle runs an ascending stroke and then a descending stroke over the same
                // point list.
                TestStroke[] array = new TestStroke[] { TestStroke.Asc,TestStroke.Desc };
                // repeatDescValue is set when the ascent is ended early through IsEndASC.
                // repeatAscPointCount then holds the index where the ascent stopped, and it also
                // serves as the running point index for both strokes.
                bool repeatDescValue = false;
                var repeatAscPointCount = 0;
                for(int num = 0;num < array.Length;num++) {
                    TestStroke cs = array[num];
                    this.CurrStroke = cs;
                    int pointIndex = 0;
                    int pointCount=0;
                    // After an early end of the ascent, the descent covers only the points already
                    // climbed. Example: with 5 points, IsEndASC at index 2 leaves
                    // repeatAscPointCount at 2, so pointCount is 2 and the descent visits indexes
                    // 1 and 0.
                    if(repeatDescValue) {
                        pointCount = repeatAscPointCount;
                        this.PointCount = pointCount;
                    }else {
                        // In a normal stroke the running index starts one step outside the list.
                        // It is -1 for the ascent, so the first increment gives 0, and it is the
                        // point count for the descent, so the first decrement gives the top index.
                        // Example: 5 points give 0..4 going up and 4..0 going down.
                        repeatAscPointCount = -1;
                        if(cs==TestStroke.Desc)
                            repeatAscPointCount = GetCurrentPointCount();
                        pointCount = GetCurrentPointCount();
                        this.PointCount = pointCount;
                    }
                    
                    // pointIndex counts the visits in this stroke from 1 to pointCount. The status
                    // handlers below rewind it together with the running index, so a repeated or
                    // stepped-back point does not count toward pointCount.
                    while(true) {
                        if(++pointIndex > pointCount)
                            break;
                        // The running index moves one step in the stroke direction and becomes the
                        // PointIndex for the current point.
                        if(cs == TestStroke.Asc)
                            repeatAscPointCount++;
                        else
                            repeatAscPointCount--;
                        base.PointIndex = repeatAscPointCount;
                        // The set point value is read here only to decide whether the top point of
                        // the descent may reuse its ascending reading.
                        double currentSetPointValue = GetCurrentSetPointValue(repeatAscPointCount);
                        // On the first point of a normal descent, which is the top point just
                        // measured on the way up, the ascending readings are copied into the
                        // descending fields instead of measuring again. The copy is skipped in
                        // overpressure mode with a non-negative set point, when the descent
                        // follows an early ascent end, or when the operator stepped back onto this
                        // point.
                        if(cs == TestStroke.Desc && pointIndex==1
                            && (!currentProfile.IsOverPressure || currentSetPointValue<0) && !repeatDescValue && this.ProgramStatus!=TestProgramStatus.CalPreviousPoint) {
                            for(int i = 0;i < base.UUTTestPanels.Count;i++) {
                                RoundTripPressureRegulatorWithFlowmeterSetPointData rTPGSetPointData = GetRoundTripPointData(i,repeatAscPointCount,cycle);
                                // AssignmentData and Calculate then run on the copied values, and
                                // the finish time marks the point as done for this cycle.
                                rTPGSetPointData.DescNotCorrectRefValue = rTPGSetPointData.AscNotCorrectRefValue;
                                rTPGSetPointData.DescTappedValue = rTPGSetPointData.AscTappedValue;
                                rTPGSetPointData.AssignmentData();
                                rTPGSetPointData.Calculate();
                                rTPGSetPointData.FinishTestDate = new DateTime?(DateTime.Now);
                            }
                        } else {
                        // Measuring a point clears the early-end flag, so only the first
                        // descending point after an early ascent end is kept out of the copy
                        // branch.
                        repeatDescValue = false;
                        if(base.ProgramStatus == TestProgramStatus.Pausing)
                            SetPauseStatus();
                        if(base.ProgramStatus == TestProgramStatus.Stopping)
                            return;
                        // Calibrating is written before the set point is applied, so any other
                        // status seen by the checks further down was set after this line.
                        base.ProgramStatus = TestProgramStatus.Calibrating;
                        // CurrentSetPoint holds the whole point entry for the current calibration
                        // type. Its SetPoint drives the dial and seeds the panel values.
                        base.CurrentSetPoint = GetCurrentSetPoint(repeatAscPointCount);

                        this.testPointCount = 0;//施加点设定值

                        base.DialControlSetPoint = base.CurrentSetPoint.SetPoint;

                        // Unless the pressure reference has a virtual comm instance, each panel is
                        // reset to unconfirmed, shows the set point and has its text entry
                        // cleared.
                        if(WorkingReference == null || WorkingReference.CommInstance == null || !WorkingReference.CommInstance.IsVirtualed) {
                            for(int j = 0;j < base.UUTTestPanels.Count;j++) {
                                base.UUTTestPanels[j].IsConfirmUUTValue = false;
                                double UUTvalue = base.CurrentSetPoint.SetPoint;
                                (base.UUTTestPanels[j] as PressureRegulatorWithFlowmeterTestPanelViewModel).UUTValue = UUTvalue;
                                (base.UUTTestPanels[j] as PressureRegulatorWithFlowmeterTestPanelViewModel).UUTValueString = "";
                            }
                        }
                        for(int k = 0;k < base.UUTTestPanels.Count;k++) {
                            // Each panel is bound to this point's record for the current
                            // zero-based cycle. Only the ascent stamps a start time and clears the
                            // finish time, so the descent keeps the ascent's start time.
                            base.UUTTestPanels[k].SelectedPressureSetPointData = GetRoundTripPointData(k,repeatAscPointCount,cycle);
                            if(cs == TestStroke.Asc) {
                                base.UUTTestPanels[k].SelectedPressureSetPointData.StartTestDate = new DateTime?(DateTime.Now);
                                base.UUTTestPanels[k].SelectedPressureSetPointData.FinishTestDate = null;
                            }
                        }
                        // 读取流量参考值
                        if(WorkingFlowReference != null && WorkingFlowReference.CommInstance != null && !WorkingFlowReference.CommInstance.IsVirtualed) {
                            IFlowmeter iRF = WorkingFlowReference.CommInstance as IFlowmeter;
                            RealReferenceFlow = iRF.GetFlow();
                        }else {
                            RealReferenceFlow = new VolFlow(base.CurrentSetPoint.SetPoint, Unit.Parse(base.CurrentSetPoint.Unit));
                        }
                        // The UUT flow starts out equal to the set point in the point's own unit.
                        // This value and RealReferenceFlow are what get stored into the record
                        // once the point is confirmed.
                        RealReferenceUUTFlow = new VolFlow(base.CurrentSetPoint.SetPoint,Unit.Parse(base.CurrentSetPoint.Unit));
                        // A pause that arrives while the reference is being read undoes the index
                        // step, so the same point is visited again. pointIndex is rolled back too,
                        // so the visit does not count toward pointCount.
                        if(base.ProgramStatus == TestProgramStatus.Pausing) {
                            if(cs == TestStroke.Asc)
                                repeatAscPointCount--;
                            else
                                repeatAscPointCount++;
                            pointIndex--;
                        } else {
                            // Stopping or SetSolenoidValve abandons the pass at once, without
                            // storing this point.
                            if(base.ProgramStatus == TestProgramStatus.Stopping)
                                return;
                            if(base.ProgramStatus == TestProgramStatus.SetSolenoidValve)
                                return;
                            if(base.ProgramStatus == TestProgramStatus.SetSolenoidValve)
                                return;
                            // RedoCalCurrentPoint rewinds both counters by one step, so the next
                            // pass of the loop lands on this same point again.
                            if(base.ProgramStatus == TestProgramStatus.Stopping) {
                                return;
                            } else if(base.ProgramStatus == TestProgramStatus.Pausing || base.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint) {
                                if(cs == TestStroke.Asc)
                                    repeatAscPointCount--;
                                else
                                    repeatAscPointCount++;
                                pointIndex--;
                            }else {
                                // CalNextPoint needs nothing here and falls through to normal
                                // handling. CalPreviousPoint rewinds by two so that the next pass,
                                // which advances by one, lands on the previous point. Example: an
                                // ascent at index 3 with pointIndex 4 becomes 1 and 2, and the
                                // next pass makes them 2 and 3.
                                if(base.ProgramStatus == TestProgramStatus.CalNextPoint) {
                                } else if(base.ProgramStatus == TestProgramStatus.CalPreviousPoint) {
                                    if(cs == TestStroke.Asc) {
                                        // At index 0 of the ascent there is no previous point, so
                                        // the current point is measured as usual.
                                        if(repeatAscPointCount > 0) {
                                            repeatAscPointCount -= 2;
                                            pointIndex -= 2;
                                            continue;
                                        }
                                    } else {
                                        // In the descent the previous point has a higher index, so
                                        // the rewind adds two. At the top index there is no
                                        // earlier point, and the current point is measured.
                                        bool flag = repeatAscPointCount < pointCount - 1;
                                        if(flag) {
                                            repeatAscPointCount += 2;
                                            pointIndex -= 2;
                                            continue;
                                        }
                                    }
                                } else if(IsEndASC) {
                                    // When the ascent is ended early, every record from the
                                    // current index to the last point is marked invalid for every
                                    // panel in this cycle. The break then ends the stroke, so the
                                    // descent starts from here. Example: 5 points ended at index 2
                                    // marks indexes 2, 3 and 4.
                                    repeatDescValue = true;
                                    for(int i = 0;i < base.UUTTestPanels.Count;i++) {
                                        for(int j = repeatAscPointCount;j < pointCount;j++) {
                                            RoundTripPressureRegulatorWithFlowmeterSetPointData rTPGSetPointData = GetRoundTripPointData(i,j,cycle);
                                            rTPGSetPointData.IsInvalidData = true;
                                        }
                                    }
                                    // The flag is cleared so the next stroke is not cut short at
                                    // once.
                                    IsEndASC = false;
                                    break;
                                }
                                // Confirmations are cleared unless data collection is in progress,
                                // so the wait below needs a fresh confirmation from each panel.
                                if(base.ProgramStatus != TestProgramStatus.CollectingData) {
                                    for(int i = 0;i < base.UUTTestPanels.Count;i++) {
                                        base.UUTTestPanels[i].IsConfirmUUTValue = false;
                                    }
                                }
                                // Each panel is preloaded with the tapped value already held by
                                // the record for this stroke, which is what a repeated point
                                // shows.
                                for(int i = 0;i < base.UUTTestPanels.Count;i++) {
                                    RoundTripPressureRegulatorWithFlowmeterSetPointData rTPGSetPointData = GetRoundTripPointData(i,repeatAscPointCount,cycle);
                                    double setpointValue = base.CurrentSetPoint.SetPoint;
                                    (base.UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).UUTValue = setpointValue;
                                    if(cs == TestStroke.Asc) {
                                        (base.UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).UUTValue = rTPGSetPointData.AscTappedValue;
                                    } else {
                                        (base.UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).UUTValue = rTPGSetPointData.DescTappedValue;
                                    }
                                    // In conversely calibration with a virtual flow reference, the
                                    // tapped UUT value text is also filled in. It is rounded to
                                    // the decimal digits of the panel's test data for the current
                                    // type.
                                    if(currentProfile.IsConverselyCalibration) {
                                        if(WorkingFlowReference != null && WorkingFlowReference.CommInstance != null && WorkingFlowReference.CommInstance.IsVirtualed) {
                                            int digit = GetDecimalDigits(i);
                                            (base.UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).TappedUUTValueString = DecimalDigitsRound.Round((base.UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).UUTValue,digit);
                                        }
                                    }
                                }
                                // 打开读取手输数据弹窗
                                IsOpenFlowmeterDataInputPanel = true;
                                // With the input dialog open, the method polls and sleeps 0.2
                                // between polls until every panel has confirmed its value.
                                // Stopping returns at once. Any navigation status or IsEndASC ends
                                // the wait early, without waiting for all confirmations. With no
                                // panels, the loop ends after the first sleep.
                                bool flag4;
                                do {
                                    if(base.ProgramStatus == TestProgramStatus.Stopping) {
                                        return;
                                    }

                                    bool flag2 = base.ProgramStatus == TestProgramStatus.Pausing ||
                                                 base.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                                                 base.ProgramStatus == TestProgramStatus.CalPreviousPoint ||
                                                 base.ProgramStatus == TestProgramStatus.CalNextPoint;
                                    flag2 = flag2 || IsEndASC;
                                    if(flag2)
                                        break;
                                    DispatcherSleeper.Sleep(0.2);
                                    flag4 = true;
                                    for(int i = 0;i < base.UUTTestPanels.Count;i++) {
                                        if(!base.UUTTestPanels[i].IsConfirmUUTValue) {
                                            flag4 = false;
                                            break;
                                        }
                                    }
                                } while(!flag4);
                                // Environment readings are fetched for the profile once the wait
                                // ends, whatever ended it.
                                GlobalDAO.GetEnvironmentRealInfo(base.CalibrationProfile);
                                if(base.ProgramStatus == TestProgramStatus.Stopping) {
                                    return;
                                }
                                if(base.ProgramStatus==TestProgramStatus.SetSolenoidValve) {
                                    return;
                                }
                                // The status is checked again after the wait, with the same
                                // meaning as before it. A pause or a redo rewinds the counters so
                                // that the point is visited again.
                                if(base.ProgramStatus == TestProgramStatus.Pausing || base.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint) {
                                    if(cs == TestStroke.Asc)
                                        repeatAscPointCount--;
                                    else
                                        repeatAscPointCount++;
                                    pointIndex--;
                                }else {
                                    // CalNextPoint resets the panels through
                                    // GoNextFlowmeterPointConfirmDataInput and still falls through
                                    // to store this point. When a pressure reference is connected,
                                    // that helper sets RealReferenceFlow to the set point, and
                                    // that becomes the stored reference value.
                                    if(base.ProgramStatus == TestProgramStatus.CalNextPoint) {
                                        GoNextFlowmeterPointConfirmDataInput(cs);
                                    } else if(base.ProgramStatus == TestProgramStatus.CalPreviousPoint) {
                                        if(cs == TestStroke.Asc) {
                                            if(repeatAscPointCount > 0) {
                                                repeatAscPointCount -= 2;
                                                pointIndex -= 2;
                                                continue;
                                            }
                                        } else {
                                            // Here the descent bound comes from FlowPoints1 for
                                            // Flowmeter1 and from FlowPoints2 for any other type,
                                            // rather than from pointCount.
                                            bool flag = CurrentCal == CalibrationType.Flowmeter1
                                                ? repeatAscPointCount < currentProfile.FlowPoints1.Count - 1
                                                : repeatAscPointCount < currentProfile.FlowPoints2.Count - 1;
                                            if(flag) {
                                                repeatAscPointCount += 2;
                                                pointIndex -= 2;
                                                continue;
                                            }
                                        }
                                    } else if(IsEndASC) {
                                        repeatDescValue = true;
                                        for(int i = 0;i < base.UUTTestPanels.Count;i++) {
                                            for(int j = repeatAscPointCount;j < pointCount;j++) {
                                                RoundTripPressureRegulatorWithFlowmeterSetPointData rTPGSetPointData = GetRoundTripPointData(i,j,cycle);
                                                rTPGSetPointData.IsInvalidData = true;
                                            }
                                        }
                                        IsEndASC = false;
                                        break;
                                    }
                                    // To store the point, the stroke picks the ascending or the
                                    // descending fields. These receive RealReferenceFlow and
                                    // RealReferenceUUTFlow as they stand now. AssignmentData and
                                    // Calculate then derive the results, and the finish time
                                    // closes the point.
                                    for(int i = 0;i < base.UUTTestPanels.Count;i++) {
                                        RoundTripPressureRegulatorWithFlowmeterSetPointData rTPGSetPointData = GetRoundTripPointData(i,repeatAscPointCount,cycle);
                                        if(cs == TestStroke.Asc) {
                                            rTPGSetPointData.AscNotCorrectRefValue = RealReferenceFlow.Value;
                                            rTPGSetPointData.AscTappedValue = RealReferenceUUTFlow.Value;
                                        } else {
                                            rTPGSetPointData.DescNotCorrectRefValue = RealReferenceFlow.Value;
                                            rTPGSetPointData.DescTappedValue = RealReferenceUUTFlow.Value;
                                        }
                                        rTPGSetPointData.AssignmentData();
                                        rTPGSetPointData.Calculate();
                                        rTPGSetPointData.FinishTestDate = new DateTime?(DateTime.Now);
                                    } 

                                }// else base.ProgramStatus working fine
                            }//else base.pause or stop
                        }//else set point cycle 
                        }
                    }
                }
            }
            // After all cycles finish, only the first panel's test data is recalculated, and only
            // when it reports itself valid. This line expects at least one panel.
            if(base.UUTTestPanels[0].UUTTestData.IsValidData())
                (base.UUTTestPanels[0].UUTTestData as JJF1328_2011_WithFlowmeter_TestData).CalculateForUpdate();
        }
        #region 取得属性值
        /// <summary>
        /// 取得当前试验循环次数
        /// </summary>
        /// <returns></returns>
        private int GetCurrentCycleCount() {
            // Picks the cycle count for the calibration type: Cycles for High, Cycles2 for Low,
            // and the matching flowmeter counts for the two flowmeter types. Any other value falls
            // back to Cycles.
            PressureRegulatorWithFlowmeterCalibrationProfile currentProfile = base.CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile;
            switch(CurrentCal) {
                case CalibrationType.High:
                    return currentProfile.Cycles;
                case CalibrationType.Low:
                    return currentProfile.Cycles2;
                case CalibrationType.Flowmeter1:
                    return currentProfile.CyclesFlowmeter1;
                case CalibrationType.Flowmeter2:
                    return currentProfile.CyclesFlowmeter2;
                default: return currentProfile.Cycles;
            }
        }
        /// <summary>
        /// 取得当前试验点个数
        /// </summary>
        /// <returns></returns>
        private int GetCurrentPointCount() {
            // Uses the same mapping for the point count, taken from the length of the matching
            // point list, with Points as the fallback.
            PressureRegulatorWithFlowmeterCalibrationProfile currentProfile = base.CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile;
            switch(CurrentCal) {
                case CalibrationType.High:
                    return currentProfile.Points.Count;
                case CalibrationType.Low:
                    return currentProfile.Points2.Count;
                case CalibrationType.Flowmeter1:
                    return currentProfile.FlowPoints1.Count;
                case CalibrationType.Flowmeter2:
                    return currentProfile.FlowPoints2.Count;
                default: return currentProfile.Points.Count;
            }
        }
        /// <summary>
        /// 根据校准表取得当前点的设定值
        /// </summary>
        /// <param name="pointIndex"></param>
        /// <returns></returns>
        private double GetCurrentSetPointValue(int pointIndex) {
            // Returns only the numeric set point of the entry. pointIndex must lie within the list
            // that CurrentCal selects.
            PressureRegulatorWithFlowmeterCalibrationProfile currentProfile = base.CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile;
            switch(CurrentCal) {
                case CalibrationType.High:
                    return currentProfile.Points[pointIndex].SetPoint;
                case CalibrationType.Low:
                    return currentProfile.Points2[pointIndex].SetPoint;
                case CalibrationType.Flowmeter1:
                    return currentProfile.FlowPoints1[pointIndex].SetPoint;
                case CalibrationType.Flowmeter2:
                    return currentProfile.FlowPoints2[pointIndex].SetPoint;
                default: return currentProfile.Points[pointIndex].SetPoint;
            }
        }
        /// <summary>
        /// 根据校准表取得当前点集合
        /// </summary>
        /// <param name="pointIndex"></param>
        /// <returns></returns>
        private CalibrationPointInfo GetCurrentSetPoint(int pointIndex) {
            // Returns the whole point entry. The loop uses its SetPoint and Unit to drive the dial
            // and to build flow values.
            PressureRegulatorWithFlowmeterCalibrationProfile currentProfile = base.CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile;
            switch(CurrentCal) {
                case CalibrationType.High:
                    return currentProfile.Points[pointIndex];
                case CalibrationType.Low:
                    return currentProfile.Points2[pointIndex];
                case CalibrationType.Flowmeter1:
                    return currentProfile.FlowPoints1[pointIndex];
                case CalibrationType.Flowmeter2:
                    return currentProfile.FlowPoints2[pointIndex];
                default: return currentProfile.Points[pointIndex];
            }
        }
        /// <summary>
        /// 取得当前受检件小数点位数
        /// </summary>
        /// <param name="uutIndex"></param>
        /// <returns></returns>
        private int GetDecimalDigits(int uutIndex) {
            // Reads the UUT decimal digits from the sub test data that matches the calibration
            // type. The panel's test data is expected to be JJF1328_2011_WithFlowmeter_TestData.
            switch(CurrentCal) {
                case CalibrationType.High:
                    return (base.UUTTestPanels[uutIndex].UUTTestData as JJF1328_2011_WithFlowmeter_TestData).HighTestData.UUTDecimalDigits;
                case CalibrationType.Low:
                    return (base.UUTTestPanels[uutIndex].UUTTestData as JJF1328_2011_WithFlowmeter_TestData).LowTestData.UUTDecimalDigits;
                case CalibrationType.Flowmeter1:
                    return (base.UUTTestPanels[uutIndex].UUTTestData as JJF1328_2011_WithFlowmeter_TestData).Flowmeter1TestData.UUTDecimalDigits;
                case CalibrationType.Flowmeter2:
                    return (base.UUTTestPanels[uutIndex].UUTTestData as JJF1328_2011_WithFlowmeter_TestData).Flowmeter2TestData.UUTDecimalDigits;
                default: return (base.UUTTestPanels[uutIndex].UUTTestData as JJF1328_2011_WithFlowmeter_TestData).HighTestData.UUTDecimalDigits;
            }
        }
        /// <summary>
        /// 取得当前校准的回程数据
        /// </summary>
        /// <param name="uutIndex"></param>
        /// <param name="pointIndex"></param>
        /// <param name="cycleIndex"></param>
        /// <returns></returns>
        private RoundTripPressureRegulatorWithFlowmeterSetPointData GetRoundTripPointData(int uutIndex,int pointIndex,int cycleIndex) {
            // Records are indexed by point first and by zero-based cycle second. For example,
            // point 2 of the first cycle is SetPointResult[2][0]. The pressure types read
            // HighTestData or LowTestData, the flowmeter types read their own sub data, and any
            // other type yields null.
            InnerDevice_PressureGauge_TestData innerSubHigh; 
            switch(CurrentCal) {
                case CalibrationType.High:
                    innerSubHigh = (base.UUTTestPanels[uutIndex].UUTTestData as JJF1328_2011_WithFlowmeter_TestData).HighTestData;
                    return innerSubHigh.SetPointResult[pointIndex][cycleIndex];
                case CalibrationType.Low:
                    InnerDevice_PressureGauge_TestData innerSubLow = (base.UUTTestPanels[uutIndex].UUTTestData as JJF1328_2011_WithFlowmeter_TestData).LowTestData;
                    return innerSubLow.SetPointResult[pointIndex][cycleIndex];
                case CalibrationType.Flowmeter1:
                    InnerDevice_Flowmeter_TestData innerSub1 = (base.UUTTestPanels[uutIndex].UUTTestData as JJF1328_2011_WithFlowmeter_TestData).Flowmeter1TestData;
                    return innerSub1.SetPointResult[pointIndex][cycleIndex];
                case CalibrationType.Flowmeter2:
                    InnerDevice_Flowmeter_TestData innerSub2 = (base.UUTTestPanels[uutIndex].UUTTestData as JJF1328_2011_WithFlowmeter_TestData).Flowmeter2TestData;
                    return innerSub2.SetPointResult[pointIndex][cycleIndex];
                default: return null;
            }
        }
        /// <summary>
        /// 取得当前受检件分辨力
        /// </summary>
        /// <param name="dpgInfo"></param>
        /// <returns></returns>
        private double GetResolution(PressureRegulatorWithFlowmeterInfo dpgInfo) {
            // High maps to Resolution and Low to Resolution2. Every other type, including the
            // flowmeter types, gives 0.
            switch(CurrentCal) {
                case CalibrationType.High:
                    return dpgInfo.Resolution;
                case CalibrationType.Low:
                    return dpgInfo.Resolution2;
            }
            return 0;
        }
        /// <summary>
        /// 下一点,确认数据输入完成,执行下一点对压
        /// </summary>
        private void GoNextPointConfirmDataInput(TestStroke currStroke) {
            // Prepares every panel for the next pressure point, then confirms data input through
            // the base class. High uses HighTestData and Resolution, and any other type uses
            // LowTestData and Resolution2.
            for(int i = 0;i < base.UUTTestPanels.Count;i++) {
                base.UUTTestPanels[i].IsConfirmUUTValue = false;
                PressureRegulatorWithFlowmeterInfo uutInfo = base.UUTTestPanels[i].UUTInfo as PressureRegulatorWithFlowmeterInfo;
                InnerDevice_PressureGauge_TestData testData = CurrentCal == CalibrationType.High ? (base.UUTTestPanels[i].UUTTestData as JJF1328_2011_WithFlowmeter_TestData).HighTestData : (base.UUTTestPanels[i].UUTTestData as JJF1328_2011_WithFlowmeter_TestData).LowTestData;
                // The record is addressed with the shared PointIndex and with CycleIndex minus
                // one, because CycleIndex is one-based.
                RoundTripPressureRegulatorWithFlowmeterSetPointData rTPGSetPointData = testData.SetPointResult[base.PointIndex][base.CycleIndex - 1];
                double resolution = CurrentCal == CalibrationType.High ? uutInfo.Resolution : uutInfo.Resolution2;
                // The default value is the set point rounded to the UUT resolution using the
                // configured default estimated accuracy. It seeds all three panel values.
                double value = DecimalDigitsRound.RoundDoubleDataByResolution(base.CurrentSetPoint.SetPoint,resolution,GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy);
                (base.UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).UUTValue = value;
                (base.UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).NotTappedUUTValue = value;
                (base.UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).TappedUUTValue = value;

                // With a pressure reference connected, the reference pressure is set to the set
                // point in the point's unit.
                if(WorkingReference != null && WorkingReference.CommInstance != null)
                    base.RealReferencePressure = new Pressure(base.CurrentSetPoint.SetPoint,base.CurrentSetPoint.Unit);
                // A NaN in the record means no reading is stored, so the rounded default stays;
                // otherwise the stored ascending readings replace it. With tapping, the not-tapped
                // and tapped values are used separately. Without tapping, the tapped value fills
                // both UUTValue and TappedUUTValue.
                if(base.CalibrationProfile.IsTapping) {
                    if(!double.IsNaN(rTPGSetPointData.AscNotTappedValue))
                        (base.UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).NotTappedUUTValue = rTPGSetPointData.AscNotTappedValue;
                    if(!double.IsNaN(rTPGSetPointData.AscTappedValue))
                        (base.UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).TappedUUTValue = rTPGSetPointData.AscTappedValue;
                } else {
                    if(!double.IsNaN(rTPGSetPointData.AscTappedValue))
                        (base.UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).UUTValue = rTPGSetPointData.AscTappedValue;
                    if(!double.IsNaN(rTPGSetPointData.AscTappedValue))
                        (base.UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).TappedUUTValue = rTPGSetPointData.AscTappedValue;
                }
                // Unless descending defaults to the ascending value, stored descending readings
                // take precedence over the ascending ones set above.
                if(!base.DefaultDescEqualAsc) {
                    if(base.CalibrationProfile.IsTapping) {
                        if(!double.IsNaN(rTPGSetPointData.DescNotTappedValue))
                            (base.UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).NotTappedUUTValue = rTPGSetPointData.DescNotTappedValue;
                        if(!double.IsNaN(rTPGSetPointData.DescTappedValue))
                            (base.UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).TappedUUTValue = rTPGSetPointData.DescTappedValue;
                    } else {
                        if(!double.IsNaN(rTPGSetPointData.DescTappedValue)) {
                            (base.UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).UUTValue = rTPGSetPointData.DescTappedValue;
                        }
                    }
                }
            }
            base.ConfirmDataInput(true);
        }
        private void GoNextFlowmeterPointConfirmDataInput(TestStroke currStroke) {
            // Flowmeter counterpart of the next-point preparation. Each panel is unconfirmed,
            // shows the set point and takes the stored ascending tapped value when there is one.
            // Panels of another view model type keep their values, but their confirmation is still
            // cleared.
            for(int i = 0;i < base.UUTTestPanels.Count;i++) {
                base.UUTTestPanels[i].IsConfirmUUTValue = false;
                RoundTripPressureRegulatorWithFlowmeterSetPointData rTPGSetPointData = GetRoundTripPointData(i, base.PointIndex, base.CycleIndex - 1);
                double setpointValue = base.CurrentSetPoint.SetPoint;
                var pTPGPTestPanelVM = (base.UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel);
                if(pTPGPTestPanelVM != null) {
                    pTPGPTestPanelVM.UUTValue = setpointValue;
                    pTPGPTestPanelVM.TappedUUTValue = setpointValue;
                    // When a pressure reference is connected, RealReferenceFlow is set to the set
                    // point in its unit. The main loop stores this value as the reference after
                    // CalNextPoint.
                    if(WorkingReference != null && WorkingReference.CommInstance != null)
                        RealReferenceFlow = new VolFlow(base.CurrentSetPoint.SetPoint, Unit.Parse(base.CurrentSetPoint.Unit));
                    if(!double.IsNaN(rTPGSetPointData.AscTappedValue))
                        pTPGPTestPanelVM.TappedUUTValue = rTPGSetPointData.AscTappedValue;
                }
            }
            // ConfirmDataInput(true) is called once, after all panels are prepared.
            base.ConfirmDataInput(true);
        }
        /// <summary>
        /// 参考值是否接近设定值即将进入非快速爬坡到设定值的阶段
        /// </summary>
        /// <param name="maxTolerance"></param>
        /// <returns></returns>
        public override bool IsReferencePressureCloseToCurrentSetPoint(double maxTolerance) {
            // The tolerance comes from the first panel's range span, so every panel is judged
            // against panel 0's range. Example: a span of 10 and AllowDeviationParameter 0.5 give
            // 0.5 * 0.01 * 10 = 0.05, so a set point of 5 and a reference of 4.97 differ by 0.03
            // and count as close.
            PressureRange range = (base.UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range;
            // Without a current set point or a reference reading, the answer is false.
            if((base.CurrentSetPoint != null) && (base.RealReferencePressure != null)) {
                // The set point is expressed in the unit of the profile range before it is
                // compared with the reference pressure.
                Pressure pressure = new Pressure(base.CurrentSetPoint.SetPoint,base.CalibrationProfile.Range.Unit.Name);
                double num = base.CalibrationProfile.AllowDeviationParameter * 0.01 * range.GetSpan();
                // Negative set points use their own percentage when the profile enables it.
                if(base.CalibrationProfile.IsEnableNegativeAllowDeviationParameter && (base.CurrentSetPoint.SetPoint < 0)) {
                    num = base.CalibrationProfile.NegativeAllowDeviationParameter * 0.01 * range.GetSpan();
                }
                return (Math.Abs((double)(pressure - base.RealReferencePressure).P) <= num);
            }
            return false;
        }
        public override bool GetCurrentCalibrationProfileIsComRange() {
            // High reads IsComRange, and every other type, the flowmeter types included, reads
            // IsComRange2.
            PressureRegulatorWithFlowmeterCalibrationProfile currentProfile = base.CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile;
            return CurrentCal == CalibrationType.High ? currentProfile.IsComRange : currentProfile.IsComRange2;
        }
        #endregion 取得属性值
    }//end of class GeneralTestProgramViewModel  
}
