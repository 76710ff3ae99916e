/*
 * Runs the measurement sequence of one calibration. For each cycle it walks the set points in two
 * strokes, drives the pressure controller to each point and waits until the controller or the
 * reference reports stable. It then waits for every UUT panel to confirm its reading and writes
 * the readings into the round-trip set-point data of the High or Low test data. ProgramStatus is
 * polled throughout: Stopping and SetSolenoidValve end the run, Pausing and RedoCalCurrentPoint
 * repeat the point, CalPreviousPoint steps back and CalNextPoint moves on. A protection check
 * through SafeValveAction, or the End button, can cut the first stroke short; either one marks the
 * remaining points invalid and makes the second stroke run back from where the first stopped.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Cal2.Core.Extensions;
using Cal2.DataAccess;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData.PressureRegulatorWithFlowmeter;
using Cal2.DomainModel.Calibration.TestData.PressureRegulatorWithFlowmeter;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Threading = System.Threading;

namespace Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.ViewModels
{
    /// <summary>
    /// 压力调节器加流量计一般测试程序的ViewModel
    /// </summary>
    public partial class GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// Runs every cycle of the current calibration. CurrentCal == High uses Range and Points;
        /// any other value uses Range2 and Points2. The method returns early, skipping the final
        /// recalculation at its end, when ProgramStatus turns to Stopping or SetSolenoidValve or
        /// when the operator declines to skip an out-of-range set point.
        /// </summary>
        private void CalibrationOnePressureDevice()
        {
            // The wait loops below keep polling only while the status is none of Pausing,
            // RedoCalCurrentPoint, CalPreviousPoint, CalNextPoint or CollectingData. Setting
            // Calibrating here is what lets them run.
            ProgramStatus = TestProgramStatus.Calibrating;
            // The members used later (Range, Range2, Points, Points2, IsOverPressure and the
            // over-pressure rules) are read from this cast result with no null check, so the code
            // relies on the profile being of this type.
            PressureRegulatorWithFlowmeterCalibrationProfile caliProfile =
                CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile;
            // The cycle count is read only once, so the number of cycles is fixed for the whole
            // run. The point count, by contrast, is read again at the start of every cycle.
            CycleCount = GetCurrentCycleCount();
            for (int cycleIndex = 0; cycleIndex < CycleCount; cycleIndex++)
            {
                // Cleared at the start of every cycle. While it is false, the first stroke builds
                // SafeValveInstance and the protection check that SafeValveInstance feeds is
                // allowed to pass.
                IsNotTips = false;
                // PointCount is refreshed here for each cycle and then overwritten per stroke with
                // the number of points that stroke will actually visit.
                PointCount = GetCurrentPointCount();

                // SetPauseStatus is called first and the stop and solenoid checks follow it, so
                // either of those requests still ends the run before the next cycle starts.
                if (ProgramStatus == TestProgramStatus.Pausing)
                {
                    SetPauseStatus();
                }
                if (ProgramStatus == TestProgramStatus.Stopping)
                {
                    return;
                }
                if (ProgramStatus == TestProgramStatus.SetSolenoidValve)
                {
                    return;
                }

                // CycleIndex is the one-based counterpart of cycleIndex. cycleIndex stays
                // zero-based and indexes the second dimension of SetPointResult and
                // GetRoundTripPointData.
                CycleIndex = cycleIndex + 1;

                // PointIndex holds -1 until the first point of this cycle is reached. From then on
                // it mirrors savedPointIndex, and the over-pressure decision reads it.
                PointIndex = -1;
                // Each cycle has two strokes in a fixed order. The TestStroke.Desc pass runs
                // first, walks savedPointIndex upward from 0 and stores its readings in the Asc*
                // fields. The TestStroke.Asc pass walks back down from the last point and stores
                // its readings in the Desc* fields. For example, with 5 points the first pass
                // visits 0,1,2,3,4 and the second visits 4,3,2,1,0.
                TestStroke[] strokeTypes = new TestStroke[] { TestStroke.Desc, TestStroke.Asc };
                // isRetestPoint and savedPointIndex outlive the first stroke on purpose. When that
                // stroke is cut short, the second stroke uses them to start just below the index
                // where the first one stopped.
                bool isRetestPoint = false;
                int savedPointIndex = 0;
                for (int strokeIndex = 0; strokeIndex < strokeTypes.Length; strokeIndex++)
                {
                    TestStroke strokeType = strokeTypes[strokeIndex];
                    CurrStroke = strokeType;
                    if (strokeType == TestStroke.Desc && CurrentCal != CalibrationType.High)
                        IsShowEndAscButton = true;
                    else
                        IsShowEndAscButton = false;
                    int pointIndex = 0;
                    int currPointCount = 0;
                    // After a cut-short first stroke, the second stroke runs exactly
                    // savedPointIndex points. For example, if the first stroke stopped at index 3,
                    // currPointCount becomes 3 and the second stroke visits 2, 1 and 0.
                    if (isRetestPoint)
                    {
                        currPointCount = savedPointIndex;
                        PointCount = currPointCount;
                    }
                    else
                    {
                        // The start value sits one step outside the range, so the first ++ or --
                        // inside the loop lands on a real point. In the first stroke -1 becomes 0.
                        // In the second stroke with 5 points, 5 becomes 4.
                        savedPointIndex = -1;
                        if (strokeType == TestStroke.Asc) { savedPointIndex = GetCurrentPointCount(); }
                        currPointCount = GetCurrentPointCount();
                        PointCount = currPointCount;
                    }
                    // Because of the post-increment, pointIndex is 1 at the first point and
                    // currPointCount at the last. It counts visits upward in both strokes, while
                    // savedPointIndex carries the actual point index; every step-back path adjusts
                    // the two together.
                    while (pointIndex++ < currPointCount)
                    {
                        if (strokeType == TestStroke.Desc)
                        {
                            savedPointIndex++;
                        }
                        else
                        {
                            // With DefaultDescEqualAsc the first stroke already copies its
                            // readings into the Desc* fields when it stores them. The second
                            // stroke therefore leaves on its first iteration and touches no point.
                            if (DefaultDescEqualAsc)
                            {
                                break;
                            }
                            savedPointIndex--;
                        }
                        PointIndex = savedPointIndex;
                        // Used only in the test below that decides whether the first point of the
                        // second stroke is skipped.
                        double setPointValue = GetCurrentSetPointValue(savedPointIndex);



                        // The first point of the second stroke has the same index as the last
                        // point of the first stroke. It is measured again only in these cases:
                        // over-pressure is configured and the set point is not negative, the
                        // stroke follows a cut-short first stroke, or the operator is stepping
                        // back. In every other case the first-stroke readings are copied into the
                        // second-stroke fields for each panel.
                        if (strokeType == TestStroke.Asc && pointIndex == 1 && //判断是否要跳过上行零点
                            (!caliProfile.IsOverPressure || setPointValue < 0) &&
                            !isRetestPoint && ProgramStatus != TestProgramStatus.CalPreviousPoint)
                        {
                            //跳过上行零点
                            for (int i = 0; i < UUTTestPanels.Count; i++)
                            {
                                RoundTripPressureRegulatorWithFlowmeterSetPointData spData =
                                    GetRoundTripPointData(i, savedPointIndex, cycleIndex);
                                spData.DescRefValue = spData.AscRefValue;
                                // The reading fields are copied only for the High and Low
                                // calibrations; for any other CurrentCal only the reference value
                                // is copied.
                                if (CurrentCal == CalibrationType.High || CurrentCal == CalibrationType.Low)
                                {
                                    if (CalibrationProfile.IsTapping)
                                    {
                                        spData.DescNotTappedValue = spData.AscNotTappedValue;
                                        spData.DescTappedValue = spData.AscTappedValue;
                                    }
                                    else
                                    {
                                        // Chained assignment: AscNotTappedValue and
                                        // DescTappedValue both take AscTappedValue, and
                                        // DescNotTappedValue then takes DescTappedValue. All four
                                        // fields end up holding the single untapped reading.
                                        spData.AscNotTappedValue = spData.DescTappedValue = spData.AscTappedValue;
                                        spData.DescNotTappedValue = spData.DescTappedValue;
                                    }
                                }
                                // AssignmentData and Calculate run before FinishTestDate is
                                // stamped. This is the same order the storing code uses for a
                                // measured point.
                                spData.AssignmentData();
                                spData.Calculate();
                                spData.FinishTestDate = DateTime.Now;
                            }

                        }
                        else
                        {
                            // Cleared as soon as a point is really measured. A retest therefore
                            // only suppresses the skip test above for the first point of the
                            // second stroke.
                            isRetestPoint = false;

                            // When a real, non-virtual device judges stability, the data input
                            // panel is closed while pressure is brought to the point. It is opened
                            // again only when collection starts with EnabledInstrumentReconginer
                            // off.
                            if (!CalibrationProfile.IsReferenceJudgeStable)
                            {
                                if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed)
                                {
                                    //开启数据输入面板的自动隐藏功能 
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

                            // Both flags start false for every point. State left from the previous
                            // point therefore cannot satisfy the stability exit tests, nor the
                            // protection check, which needs PressureControllerControlState.
                            PressureControllerControlState = false;
                            PressureControllerStableState = false;

                            if (ProgramStatus == TestProgramStatus.Pausing)
                            {
                                SetPauseStatus();
                            }
                            if (ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return;
                            }
                            if (ProgramStatus == TestProgramStatus.SetSolenoidValve)
                            {
                                return;
                            }
                            // Restores Calibrating after any pause handling so the wait loops
                            // below poll again. Stop and solenoid requests have already returned
                            // by this line.
                            ProgramStatus = TestProgramStatus.Calibrating;
                            CurrentSetPoint = GetCurrentSetPoint(savedPointIndex);
                            // The manual value is the set point shifted by
                            // ManualControlPressureDiff. For example, a set point of 0.5 with a
                            // diff of 0.01 gives 0.51.
                            ManualControlPressureValue = CurrentSetPoint.SetPoint + ManualControlPressureDiff;
                            IsShowManualControlPressurePanel = false;


                            //初始化数据输入面板
                            testPointCount = 0;

                            DialControlSetPoint = CurrentSetPoint.SetPoint;

                            //设置UUT默认量程，量程是设定值对应单位换算到UUT量程单位的标称值
                            if ((WorkingReference == null || WorkingReference.CommInstance == null) || !WorkingReference.CommInstance.IsVirtualed)
                            {
                                // Runs unless the reference is virtual. For each panel it clears
                                // the confirmation, presets the three UUT values to the set point
                                // rounded by the panel's resolution and DefaultEstimatedAccuracy,
                                // and empties the text fields. In the virtual case the values are
                                // filled later from stored readings.
                                for (int i = 0; i < UUTTestPanels.Count; i++)
                                {
                                    UUTTestPanels[i].IsConfirmUUTValue = false;
                                    PressureRegulatorWithFlowmeterInfo uutInfo = UUTTestPanels[i].UUTInfo as PressureRegulatorWithFlowmeterInfo;
                                    double resolution = GetResolution(uutInfo);
                                    double uutValue = DecimalDigitsRound.RoundDoubleDataByResolution(CurrentSetPoint.SetPoint,
                                                                                                     resolution, GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy);
                                    (UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).UUTValue = uutValue;
                                    (UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).UUTValueString = "";
                                    (UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).NotTappedUUTValue = uutValue;
                                    (UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).NotTappedUUTValueString = "";
                                    (UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).TappedUUTValue = uutValue;
                                    (UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).TappedUUTValueString = "";
                                }
                            }

                            //获取当前操作的设定值结果数据
                            for (int uutTestPanelIndex = 0; uutTestPanelIndex < UUTTestPanels.Count; uutTestPanelIndex++)
                            {
                                // Each panel's selected data is pointed at this point and cycle.
                                // Only the first stroke stamps StartTestDate and clears
                                // FinishTestDate, so a point's start time comes from its
                                // first-stroke visit, and FinishTestDate is set again when data is
                                // stored.
                                UUTTestPanels[uutTestPanelIndex].SelectedPressureSetPointData =
                                    GetRoundTripPointData(uutTestPanelIndex, savedPointIndex, cycleIndex);
                                if (strokeType == TestStroke.Desc)
                                {
                                    UUTTestPanels[uutTestPanelIndex].SelectedPressureSetPointData.StartTestDate = DateTime.Now;
                                    UUTTestPanels[uutTestPanelIndex].SelectedPressureSetPointData.FinishTestDate = null;
                                }
                            }
                            GetWorkingSolutionDevice(CurrentSetPoint);

                            //将控制器的值模拟成和设定值相同
                            if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed)
                            {
                                // With a virtual reference, the reference pressure is taken to be
                                // exactly the set point, in the set point's unit.
                                RealReferencePressure = Pressure.Empty;
                                RealReferencePressure = new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit);
                            }

                            // A pause raised during setup restarts this point. The index is
                            // moved against the stroke direction and pointIndex is undone here
                            // because the loop's ++ or -- will step it forward again.
                            if (ProgramStatus == TestProgramStatus.Pausing)
                            {
                                if (strokeType == TestStroke.Desc)
                                    savedPointIndex--;
                                else savedPointIndex++;
                                pointIndex--;
                                continue;
                            }
                            if (ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return;
                            }
                            if (ProgramStatus == TestProgramStatus.SetSolenoidValve)
                            {
                                return;
                            }

                            // The target is sent only to a real, non-virtual controller. With a
                            // virtual controller RealControllerValue is not refreshed here.
                            if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                            {
                                //下达设定值
                                PressureRange uutRange = null;
                                // The high check uses the main range; the others use Range2. The
                                // set point is sent in that range's unit.
                                if (CurrentCal == CalibrationType.High)
                                    uutRange = caliProfile.Range;
                                else
                                    uutRange = caliProfile.Range2;
                                // The set point number is paired with the chosen range's unit name
                                // as it stands; no unit conversion is applied to it.
                                Pressure setPressure = new Pressure(CurrentSetPoint.SetPoint, uutRange.Unit.Name);
                                try
                                {
                                    SetTargetPressure(setPressure);
                                }
                                catch (PressureControllerSetPressureException exp)
                                {
                                    // Only an out-of-range set point is recoverable, and in that
                                    // case the operator is asked whether to skip the point. Any
                                    // other controller exception is rethrown and leaves this
                                    // method.
                                    if (exp.ExceptionType == PressureControllerSetPressureException.ControlExceptionType.BeyondSetPointRange)
                                    {
                                        MessageBoxResult result = MessageBoxResult.None;
                                        // The question is shown through DispatcherInvoke, and the
                                        // answer is read from result once that call has returned.
                                        DispatcherInvoke(
                                            delegate
                                            {
                                                string tip = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETPOINTFLOWOUTSKIP");
                                                result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), tip);
                                            });
                                        if (result == MessageBoxResult.Yes)//跳过
                                        {
                                            // Skipping leaves both indexes as they are. The point
                                            // loop then moves on to the next point, and no
                                            // readings are stored for this one.
                                            continue;
                                        }
                                        else
                                        {
                                            // Declining ends the whole run here, so the remaining
                                            // points, later cycles and the final recalculation are
                                            // not reached.
                                            return;//返回校准界面
                                        }
                                    }
                                    else
                                    {
                                        throw exp;
                                    }
                                }

                                // One second passes between sending the target and taking the
                                // first live reading from the controller.
                                Threading.Thread.Sleep(1000);

                                IPressureController pc = WorkingPressureController.CommInstance as IPressureController;
                                PressureControllerMeasureValue controlerValue = pc.GetPressureControllerLiveData();
                                // The live pressure is converted into the range unit before it is
                                // published, so RealControllerValue uses the same unit as the
                                // target just sent. The stability loops below poll this same
                                // property.
                                controlerValue.CurrentPressure = new Pressure(UnitConverter.TransferUnit(
                                    controlerValue.CurrentPressure.P, controlerValue.CurrentPressure.Unit,
                                    uutRange.Unit), uutRange.Unit.Name);
                                RealControllerValue = controlerValue;
                            }

                            //取得标气需要的大气压
                            if (strokeType == TestStroke.Desc && CurrentCal != CalibrationType.High
                                && !IsNotTips)
                            {
                                // Created only in the first stroke of non-High calibrations while
                                // IsNotTips is false. The protection check needs it to be non-null
                                // and full, so in every other stroke or calibration that check
                                // cannot pass. Its Average is compared with the reference reading
                                // and handed to SafeValveAction.
                                SafeValveInstance = new DataCollector(0, 20, new TimeSpan(0, 0, 10));
                            }

                            // Folds every panel's inner-device tolerance into the smallest value,
                            // inDeviceTorelance, used for stability judging, and the largest,
                            // outDeviceTolerance, used for the closeness-to-set-point test. NaN
                            // lets the first panel seed both values. For example, tolerances 0.5,
                            // 0.2 and 0.8 give 0.2 and 0.8. With no panels both stay NaN.
                            double inDeviceTorelance = Double.NaN;
                            double outDeviceTolerance = Double.NaN;
                            PressureRange inRange = PressureRange.Empty;
                            for (int i = 0; i < UUTTestPanels.Count; i++)
                            {
                                PressureRegulatorWithFlowmeterInfo uutInfo =
                                    UUTTestPanels[i].UUTInfo as PressureRegulatorWithFlowmeterInfo;
                                // inRange is overwritten for every panel, so after the loop it
                                // holds the last panel's range. Its span sets the stability band
                                // for reference judging.
                                inRange = CurrentCal == CalibrationType.High ? uutInfo.Range : uutInfo.Range2;
                                double deviceTolerance = uutInfo.GetInnerDeviceTolerance(true, CurrentCal == CalibrationType.High);
                                if (Double.IsNaN(inDeviceTorelance) || inDeviceTorelance > deviceTolerance)
                                    inDeviceTorelance = deviceTolerance;
                                if (Double.IsNaN(outDeviceTolerance) || outDeviceTolerance < deviceTolerance)
                                    outDeviceTolerance = deviceTolerance;
                            }

                            // needRestart is set only by the delay after stability, when the
                            // controller drops out of stable; control then returns here for a
                            // fresh stability wait. A successful SafeValveAction leaves this loop
                            // through the isRetestPoint checks instead.
                            bool needRestart = false;
                            do
                            {
                                //检测是否稳定
                                if (!CalibrationProfile.IsReferenceJudgeStable)
                                {
                                    if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed)
                                    {
                                        // Counts consecutive polls on which the protection check
                                        // holds. Any poll where the check fails resets it to 0.
                                        int nonAchievedProtectValveActionTimes = 0;//误差较大保护阀启动次数
                                        // Counts consecutive stable controller readings. The loop
                                        // exits only after three in a row, so a single stable
                                        // sample is not enough.
                                        int stableTimes = 0;
                                        do
                                        {
                                            if (ProgramStatus == TestProgramStatus.Stopping)
                                            {
                                                return;
                                            }
                                            if (ProgramStatus == TestProgramStatus.SetSolenoidValve)
                                            {
                                                return;
                                            }
                                            // Polling continues only while the status is none of
                                            // Pausing, RedoCalCurrentPoint, CalPreviousPoint,
                                            // CalNextPoint and CollectingData and IsEndASC is
                                            // false. Otherwise the wait ends, and the status is
                                            // handled after the stability phase.
                                            if (!(ProgramStatus != TestProgramStatus.Pausing &&
                                                ProgramStatus != TestProgramStatus.RedoCalCurrentPoint &&
                                                ProgramStatus != TestProgramStatus.CalPreviousPoint &&
                                                ProgramStatus != TestProgramStatus.CalNextPoint &&
                                                ProgramStatus != TestProgramStatus.CollectingData) || IsEndASC)
                                            {
                                                break;
                                            }
                                            DispatcherSleeper.Sleep(0.1);

                                            // A missing or faulted reading skips the rest of the
                                            // poll. In a do-while, continue jumps straight to the
                                            // exit test, which keeps looping while the value is
                                            // null or not stable.
                                            if (RealControllerValue == null)
                                            {
                                                continue;
                                            }
                                            if (RealControllerValue.IsFault)
                                            {
                                                continue;
                                            }
                                            // Once the controller reports Control mode, the flag
                                            // stays true for the rest of the point, which lets the
                                            // protection check start counting.
                                            if (RealControllerValue.ControlMode == PressureControlMode.Control
                                                 || RealControllerValue.ControlMode == PressureControlMode.Control)
                                            {
                                                PressureControllerControlState = true;
                                            }

                                            // The protection check applies only in the first
                                            // stroke of non-High calibrations, with a non-zero set
                                            // point while the controller is controlling. It holds
                                            // when the SafeValveInstance average is above the
                                            // reference reading and the reference is below the set
                                            // point by more than a twentieth of the Range2 span.
                                            // For example, a span of 100 and a set point of 50
                                            // give a threshold of 5: a reference of 44 counts,
                                            // while 46 resets the counter.
                                            if (CurrentSetPoint.SetPoint != 0 //不判断零点
                                                && strokeType == TestStroke.Desc  //只有下行在判断，上行目前有问题
                                                && CurrentCal != CalibrationType.High
                                                && PressureControllerControlState //保证是控制状态的时候才进行判断，避免控制时可能出现的波动
                                                && !IsNotTips
                                                && SafeValveInstance != null
                                                && SafeValveInstance.IsFull()
                                                && SafeValveInstance.Average > RealReferencePressure.P //基准值大于大气压时才进行判断
                                                && RealReferencePressure.P < CurrentSetPoint.SetPoint  //稳态压力低于设定值
                                                && CurrentSetPoint.SetPoint - RealReferencePressure.P > caliProfile.Range2.GetSpan() / 20  //稳态压力误差超过实验室大气压范围的1/20
                                                )
                                            {
                                                nonAchievedProtectValveActionTimes++;
                                                // The counter has to exceed 3, so SafeValveAction is
                                                // first called on the fourth consecutive qualifying
                                                // poll. If it returns false, the counter keeps
                                                // rising and the call is repeated on every following
                                                // qualifying poll.
                                                if (nonAchievedProtectValveActionTimes > 3) //连续三次
                                                {
                                                    //启动安全阀
                                                    if (SafeValveAction(SafeValveInstance.Average))
                                                    {
                                                        // A successful valve action ends the first stroke at
                                                        // this point. This point and every later point of
                                                        // this cycle are flagged invalid for every panel,
                                                        // and the second stroke then runs back from just
                                                        // below this point.
                                                        isRetestPoint = true;
                                                        for (int uutIndex = 0; uutIndex < UUTTestPanels.Count; uutIndex++)
                                                        {
                                                            InnerDevice_PressureGauge_TestData deviceTestData =
                                                                CurrentCal == CalibrationType.High
                                                                    ? (UUTTestPanels[uutIndex].UUTTestData as JJF1328_2011_WithFlowmeter_TestData).
                                                                        HighTestData
                                                                    : (UUTTestPanels[uutIndex].UUTTestData as JJF1328_2011_WithFlowmeter_TestData).
                                                                        LowTestData;
                                                            // Marks points from the current index up to
                                                            // currPointCount - 1, in the current cycle only;
                                                            // points measured earlier keep their data.
                                                            for (int ptIndex = savedPointIndex; ptIndex < currPointCount; ptIndex++)
                                                            {
                                                                RoundTripPressureRegulatorWithFlowmeterSetPointData spData = deviceTestData.SetPointResult[ptIndex][cycleIndex];
                                                                spData.IsInvalidData = true;
                                                            }
                                                        }
                                                        // Leaves only this polling loop. The isRetestPoint
                                                        // checks after it then leave the stability phase and
                                                        // the point loop.
                                                        break;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                nonAchievedProtectValveActionTimes = 0;
                                            }

                                            // Any unstable reading resets the consecutive stable
                                            // count, so the three stable readings must come back
                                            // to back.
                                            if (!RealControllerValue.StableState)
                                                stableTimes = 0;
                                            else
                                                stableTimes++;
                                            //更新“压控表已经稳定”标志
                                            PressureControllerStableState = RealControllerValue.StableState;
                                        } while (RealControllerValue == null || !RealControllerValue.StableState || stableTimes < 3);
                                    }
                                }
                                else
                                {
                                    // Reference judging runs only against a real reference. With a
                                    // virtual or missing reference the wait is skipped and the
                                    // stable flag stays false.
                                    if (WorkingReference != null && WorkingReference.CommInstance != null && !WorkingReference.CommInstance.IsVirtualed)
                                    {
                                        // Checked before a fresh BalanceInstance is built, so a
                                        // point already handed over to a retest does not start
                                        // reference judging.
                                        if (isRetestPoint) break;
                                        // The stability band is a percentage of the inRange span.
                                        // For example, a span of 10 with a StabilityParameter of
                                        // 0.5 gives 10 × 0.005 = 0.05. A new collector is built on
                                        // every pass, so samples from an earlier point or pass do
                                        // not carry over.
                                        double stability = inRange.GetSpan() * (CalibrationProfile.StabilityParameter * 0.01);
                                        BalanceInstance = new DataCollector(stability, CalibrationProfile.LimitDataSize,
                                            new TimeSpan(0, 0, CalibrationProfile.LimitCollectionTime));

                                        int nonAchievedProtectValveActionTimes = 0;//误差较大保护阀启动计数
                                        // Exits only when three things hold: a controller reading
                                        // exists, IsStableByReferenceJudge with the smallest
                                        // tolerance reports stable, and the reference is close to
                                        // the set point under the largest tolerance. The status
                                        // exits and the protection check work as in the controller
                                        // branch.
                                        do
                                        {
                                            if (ProgramStatus == TestProgramStatus.Stopping)
                                            {
                                                return;
                                            }
                                            if (ProgramStatus == TestProgramStatus.SetSolenoidValve)
                                            {
                                                return;
                                            }
                                            if (!(ProgramStatus != TestProgramStatus.Pausing &&
                                                ProgramStatus != TestProgramStatus.RedoCalCurrentPoint &&
                                                ProgramStatus != TestProgramStatus.CalPreviousPoint &&
                                                ProgramStatus != TestProgramStatus.CalNextPoint &&
                                                ProgramStatus != TestProgramStatus.CollectingData) || IsEndASC)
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
                                            if (RealControllerValue.ControlMode == PressureControlMode.Control
                                                 || RealControllerValue.ControlMode == PressureControlMode.Control)
                                            {
                                                PressureControllerControlState = true;
                                            }

                                            if (CurrentSetPoint.SetPoint != 0 //不判断零点
                                                && strokeType == TestStroke.Desc  //只有下行在判断，上行目前有问题
                                                && CurrentCal != CalibrationType.High
                                                && PressureControllerControlState //保证是控制状态的时候才进行判断，避免控制时可能出现的波动
                                                && !IsNotTips
                                                && SafeValveInstance != null
                                                && SafeValveInstance.IsFull()
                                                && SafeValveInstance.Average > RealReferencePressure.P //基准值大于大气压时才进行判断
                                                && RealReferencePressure.P < CurrentSetPoint.SetPoint  //稳态压力低于设定值
                                                && CurrentSetPoint.SetPoint - RealReferencePressure.P > caliProfile.Range2.GetSpan() / 20  //稳态压力误差超过实验室大气压范围的1/20
                                                )
                                            {
                                                nonAchievedProtectValveActionTimes++;
                                                if (nonAchievedProtectValveActionTimes > 3) //连续三次
                                                {
                                                    //启动安全阀
                                                    if (SafeValveAction(SafeValveInstance.Average))
                                                    {
                                                        isRetestPoint = true;
                                                        for (int uutIndex = 0; uutIndex < UUTTestPanels.Count; uutIndex++)
                                                        {
                                                            InnerDevice_PressureGauge_TestData deviceTestData =
                                                                CurrentCal == CalibrationType.High
                                                                    ? (UUTTestPanels[uutIndex].UUTTestData as JJF1328_2011_WithFlowmeter_TestData).
                                                                        HighTestData
                                                                    : (UUTTestPanels[uutIndex].UUTTestData as JJF1328_2011_WithFlowmeter_TestData).
                                                                        LowTestData;
                                                            for (int ptIndex = savedPointIndex; ptIndex < currPointCount; ptIndex++)
                                                            {
                                                                RoundTripPressureRegulatorWithFlowmeterSetPointData spData = deviceTestData.SetPointResult[ptIndex][cycleIndex];
                                                                spData.IsInvalidData = true;
                                                            }
                                                        }
                                                        break;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                nonAchievedProtectValveActionTimes = 0;
                                            }

                                            //更新“压控表已经稳定”标志
                                            PressureControllerStableState = IsStableByReferenceJudge(inDeviceTorelance);
                                        } while (RealControllerValue == null || !PressureControllerStableState
                                                 || !IsReferencePressureCloseToCurrentSetPoint(outDeviceTolerance));
                                    }
                                }
                                // A successful SafeValveAction leaves the stability phase at once
                                // and skips the delay after stability.
                                if (isRetestPoint) break;
                                // Cleared before the delay, so only a new drop out of stable
                                // during this pass can request another one.
                                needRestart = false;
                                // The flag is false here when a wait ended on a status change or
                                // IsEndASC, or when no real judging device was present, since it
                                // was reset at the start of the point.
                                if (PressureControllerStableState)
                                {
                                    // Only controller judging gets the extra delay. With reference
                                    // judging nothing more is waited for once stable.
                                    if (!caliProfile.IsReferenceJudgeStable) // 标气判稳不用延时判稳定
                                    {
                                        //延时判稳
                                        if (!(GlobalParam.Instance.DelayAfterStablity > 0))
                                        {
                                            // Zero, negative and NaN delays all fail the > 0 test.
                                            // In those cases the thread only yields and DoEvents
                                            // is called once.
                                            Threading.Thread.Sleep(0);
                                            Dispatcher.CurrentDispatcher.DoEvents();
                                        }
                                        else
                                        {
                                            // Holds the point for DelayAfterStablity seconds while
                                            // the controller stays stable. Each poll yields,
                                            // sleeps 30 ms and calls DoEvents. For example, a 5 s
                                            // delay allows roughly 5 / 0.03 ≈ 166 polls.
                                            DateTime startTime = DateTime.Now;
                                            while (true)
                                            {
                                                if (ProgramStatus == TestProgramStatus.Stopping)
                                                {
                                                    return;
                                                }
                                                if (ProgramStatus == TestProgramStatus.SetSolenoidValve)
                                                {
                                                    return;
                                                }
                                                if (!(ProgramStatus != TestProgramStatus.Pausing &&
                                                    ProgramStatus != TestProgramStatus.RedoCalCurrentPoint &&
                                                    ProgramStatus != TestProgramStatus.CalPreviousPoint &&
                                                    ProgramStatus != TestProgramStatus.CalNextPoint &&
                                                    ProgramStatus != TestProgramStatus.CollectingData) || IsEndASC)
                                                {
                                                    break;
                                                }

                                                Threading.Thread.Sleep(0);
                                                Threading.Thread.Sleep(30);
                                                Dispatcher.CurrentDispatcher.DoEvents();

                                                // The reader thread can set RealControllerValue to
                                                // null on an invalid reading, so it is read once.
                                                PressureControllerMeasureValue liveValue = RealControllerValue;
                                                // A null or unstable reading abandons the delay,
                                                // clears the stable flag and sets needRestart, so
                                                // the outer loop runs the whole stability wait
                                                // again.
                                                if (liveValue == null || !liveValue.StableState)
                                                {
                                                    needRestart = true;
                                                    PressureControllerStableState = false;
                                                    break;
                                                }

                                                // Elapsed time is measured from startTime on each
                                                // poll. Pause ends the delay early; stop and
                                                // solenoid requests return from the method.
                                                TimeSpan ts = DateTime.Now - startTime;
                                                if (ProgramStatus == TestProgramStatus.Pausing)
                                                {
                                                    // While paused, the delay ends here and the pause
                                                    // is handled after the stability wait.
                                                    break;
                                                }
                                                if (ProgramStatus == TestProgramStatus.Stopping)
                                                {
                                                    return;
                                                }
                                                if (ProgramStatus == TestProgramStatus.SetSolenoidValve)
                                                {
                                                    return;
                                                }
                                                if (ts.TotalSeconds >= GlobalParam.Instance.DelayAfterStablity) break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Reached when the wait ended without stability. It exits at
                                    // once when the judging device is absent or virtual, or when
                                    // the status has left the set that keeps calibrating.
                                    // Otherwise it idles in 200 ms steps until one of those
                                    // conditions holds.
                                    while (true)
                                    {
                                        if (!(ProgramStatus != TestProgramStatus.Stopping &&
                                            ProgramStatus != TestProgramStatus.SetSolenoidValve &&
                                            ProgramStatus != TestProgramStatus.Pausing &&
                                            ProgramStatus != TestProgramStatus.RedoCalCurrentPoint &&
                                            ProgramStatus != TestProgramStatus.CalPreviousPoint &&
                                            ProgramStatus != TestProgramStatus.CalNextPoint &&
                                            ProgramStatus != TestProgramStatus.CollectingData) || IsEndASC)
                                        {
                                            break;
                                        }
                                        // The device that decides the exit depends on the judging
                                        // mode, the same choice made at the start of the point.
                                        if (!CalibrationProfile.IsReferenceJudgeStable) // 压力源判稳
                                        {
                                            if (!(WorkingPressureController != null && WorkingPressureController.CommInstance != null) || WorkingPressureController.CommInstance.IsVirtualed)
                                            {
                                                break;
                                            }
                                        }
                                        else //基准判稳
                                        {
                                            if (!(WorkingReference != null && WorkingReference.CommInstance != null) || WorkingReference.CommInstance.IsVirtualed)
                                            {
                                                break;
                                            }
                                        }
                                        Threading.Thread.Sleep(200);
                                    }
                                }
                            } while (needRestart);
                            // Ends this stroke. The next stroke reads isRetestPoint and
                            // savedPointIndex to run back from just below the interrupted point.
                            if (isRetestPoint) break;

                            if (ProgramStatus == TestProgramStatus.SetSolenoidValve)
                            {
                                return;
                            }
                            if (ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return;
                            }
                            // Redo is handled the same way as a pause: both indexes are stepped
                            // back one so the loop revisits the same point.
                            if (ProgramStatus == TestProgramStatus.Pausing
                                || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                            {
                                if (strokeType == TestStroke.Desc)
                                    savedPointIndex--;
                                else savedPointIndex++;
                                pointIndex--;
                                continue;
                            }

                            else if (ProgramStatus == TestProgramStatus.CalNextPoint)
                            {
                            }
                            else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                            {
                                // Stepping back moves the index two steps against the stroke, so
                                // the loop's own step then lands on the previous point. In the
                                // first stroke, savedPointIndex 3 becomes 1 and the ++ gives 2.
                                // pointIndex drops by 2 in both strokes because it always counts
                                // up. At the first point there is nothing to go back to, and the
                                // current point is collected instead.
                                if (strokeType == TestStroke.Desc)
                                {
                                    if (savedPointIndex > 0)
                                    {
                                        savedPointIndex -= 2;
                                        pointIndex -= 2;
                                        continue;
                                    }
                                }
                                else
                                {
                                    // In the second stroke the previous point has the higher
                                    // index, so the index rises by two before the loop's --. The
                                    // limit used here is currPointCount - 1.
                                    if (savedPointIndex < currPointCount - 1)
                                    {
                                        savedPointIndex += 2;
                                        pointIndex -= 2;
                                        continue;
                                    }
                                }
                            }
                            else if (IsEndASC)
                            {
                                // IsEndASC ends the stroke early. The current and all later points
                                // of this cycle are flagged invalid for every panel, and the flag
                                // is cleared so it does not also end the next stroke. The point
                                // loop is then left, so the second stroke runs back from just
                                // below this point.
                                isRetestPoint = true;
                                for (int uutIndex = 0; uutIndex < UUTTestPanels.Count; uutIndex++)
                                {
                                    InnerDevice_PressureGauge_TestData deviceTestData =
                                        CurrentCal == CalibrationType.High
                                            ? (UUTTestPanels[uutIndex].UUTTestData as JJF1328_2011_WithFlowmeter_TestData).
                                                HighTestData
                                            : (UUTTestPanels[uutIndex].UUTTestData as JJF1328_2011_WithFlowmeter_TestData).
                                                LowTestData;
                                    for (int ptIndex = savedPointIndex; ptIndex < currPointCount; ptIndex++)
                                    {
                                        RoundTripPressureRegulatorWithFlowmeterSetPointData spData = deviceTestData.SetPointResult[ptIndex][cycleIndex];
                                        spData.IsInvalidData = true;
                                    }
                                }
                                IsEndASC = false;
                                break;
                            }

                            // Confirmations are cleared unless the status was already
                            // CollectingData, in which case confirmations already given are kept.
                            if (ProgramStatus != TestProgramStatus.CollectingData)
                            {
                                for (int i = 0; i < UUTTestPanels.Count; i++)
                                {
                                    UUTTestPanels[i].IsConfirmUUTValue = false;
                                }
                            }

                            // From here on the status is CollectingData. The collection loop below
                            // does not treat this status as an exit.
                            ProgramStatus = TestProgramStatus.CollectingData;



                            //设置UUT默认量程，量程是设定值对应单位换算到UUT量程单位的标称值
                            for (int i = 0; i < UUTTestPanels.Count; i++)
                            {
                                // Each panel first gets the set point rounded to its resolution.
                                // Any readings this stroke already stored for the point then
                                // override it: the Asc* fields in the first stroke, the Desc*
                                // fields in the second. Revisiting a point therefore starts from
                                // the values entered before, and NaN fields leave the rounded set
                                // point.
                                PressureRegulatorWithFlowmeterInfo uutInfo = UUTTestPanels[i].UUTInfo as PressureRegulatorWithFlowmeterInfo;

                                double resolution = GetResolution(uutInfo);
                                RoundTripPressureRegulatorWithFlowmeterSetPointData spData = GetRoundTripPointData(i, savedPointIndex, cycleIndex);
                                double uutValue = DecimalDigitsRound.RoundDoubleDataByResolution(CurrentSetPoint.SetPoint,
                                                                                                 resolution, GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy);
                                (UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).UUTValue = uutValue;
                                (UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).NotTappedUUTValue = uutValue;
                                (UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).TappedUUTValue = uutValue;
                                if (strokeType == TestStroke.Desc)
                                {
                                    // With a virtual reference, the shared reference pressure is
                                    // set once, from panel 0 only. It takes the stored reference
                                    // value, or the set point when that value is NaN.
                                    if ((WorkingReference != null && WorkingReference.CommInstance != null) && WorkingReference.CommInstance.IsVirtualed)
                                    {
                                        if (i == 0)
                                        {
                                            RealReferencePressure = Pressure.Empty;
                                            RealReferencePressure = Double.IsNaN(spData.AscRefValue) ?
                                                new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit) :
                                                new Pressure(spData.AscRefValue, CurrentSetPoint.Unit);
                                        }
                                    }

                                    // With tapping, the not-tapped and tapped values are restored
                                    // separately. Without tapping, only the tapped field feeds
                                    // UUTValue.
                                    if (CalibrationProfile.IsTapping)
                                    {
                                        if (!Double.IsNaN(spData.AscNotTappedValue))
                                            (UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).NotTappedUUTValue = spData.AscNotTappedValue;
                                        if (!Double.IsNaN(spData.AscTappedValue))
                                            (UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).TappedUUTValue = spData.AscTappedValue;
                                    }
                                    else
                                    {
                                        if (!Double.IsNaN(spData.AscTappedValue))
                                            (UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).UUTValue = spData.AscTappedValue;
                                    }
                                }
                                else
                                {
                                    // The second stroke restores the same way from the Desc*
                                    // fields and DescRefValue.
                                    if ((WorkingReference != null && WorkingReference.CommInstance != null) && WorkingReference.CommInstance.IsVirtualed)
                                    {
                                        if (i == 0)
                                        {
                                            RealReferencePressure = Pressure.Empty;
                                            RealReferencePressure = Double.IsNaN(spData.DescRefValue) ?
                                                new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit) :
                                                new Pressure(spData.DescRefValue, CurrentSetPoint.Unit);
                                        }
                                    }

                                    if (CalibrationProfile.IsTapping)
                                    {
                                        if (!Double.IsNaN(spData.DescNotTappedValue))
                                            (UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).NotTappedUUTValue = spData.DescNotTappedValue;
                                        if (!Double.IsNaN(spData.DescTappedValue))
                                            (UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).TappedUUTValue = spData.DescTappedValue;
                                    }
                                    else
                                    {
                                        if (!Double.IsNaN(spData.DescTappedValue))
                                            (UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).UUTValue = spData.DescTappedValue;
                                    }
                                }

                                // For IsConverselyCalibration with a virtual reference, the text
                                // fields are also filled from the values just set, rounded to
                                // GetDecimalDigits(i) places. Without tapping, only
                                // TappedUUTValueString is filled, from UUTValue.
                                if (caliProfile.IsConverselyCalibration) //反极性参考值用设定值
                                {
                                    if ((WorkingReference != null && WorkingReference.CommInstance != null) && WorkingReference.CommInstance.IsVirtualed)
                                    {
                                        int decimalDigits = GetDecimalDigits(i);
                                        if (CalibrationProfile.IsTapping)
                                        {
                                            (UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).NotTappedUUTValueString = DecimalDigitsRound.Round(
                                                (UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).NotTappedUUTValue, decimalDigits);
                                            (UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).TappedUUTValueString = DecimalDigitsRound.Round(
                                                                                        (UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).TappedUUTValue, decimalDigits);
                                        }
                                        else
                                            (UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).TappedUUTValueString = DecimalDigitsRound.Round(
                                                                                                                (UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).UUTValue, decimalDigits);
                                    }
                                }
                            }

                            //初始化数据输入面板
                            if (!EnabledInstrumentReconginer)
                            {
                                // With EnabledInstrumentReconginer off, values come through the
                                // dial control and the data input panel. Otherwise
                                // AutoReadUUTValue is called and the panel is not opened here.
                                InitDialControl();
                                IsOpenDataInputPanel = true;
                            }
                            else
                            {
                                AutoReadUUTValue();
                            }

                            // Waits until every panel has confirmed its UUT value. Stop and
                            // solenoid requests return; pause, redo, previous, next and IsEndASC
                            // leave the loop and are handled after it. With no panels the flag
                            // stays true, and the loop ends after a single pass.
                            bool istcollectingdata = true;
                            do
                            {
                                if (ProgramStatus == TestProgramStatus.Stopping)
                                {
                                    return;
                                }
                                if (ProgramStatus == TestProgramStatus.SetSolenoidValve)
                                {
                                    return;
                                }
                                // CollectingData is left out of this exit list, unlike the earlier
                                // waits, because it is the status under which collection now runs.
                                if (!(ProgramStatus != TestProgramStatus.Pausing &&
                                    ProgramStatus != TestProgramStatus.RedoCalCurrentPoint &&
                                    ProgramStatus != TestProgramStatus.CalPreviousPoint &&
                                    ProgramStatus != TestProgramStatus.CalNextPoint) || IsEndASC)
                                {
                                    break;
                                }
                                // While waiting, the control flag is still raised from live
                                // controller readings. As in the earlier checks, this is done only
                                // for a real controller.
                                if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                                {
                                    if (RealControllerValue != null && !RealControllerValue.IsFault)
                                    {
                                        if (RealControllerValue.ControlMode == PressureControlMode.Control)
                                        {
                                            PressureControllerControlState = true;
                                        }
                                    }
                                }

                                // The stable flag follows the controller's StableState, or
                                // IsStableByReferenceJudge with the smallest tolerance under
                                // reference judging. BalanceInstance is null-checked because it is
                                // assigned only in the reference-judging wait.
                                if (!CalibrationProfile.IsReferenceJudgeStable)
                                {
                                    if (RealControllerValue != null)
                                        PressureControllerStableState = RealControllerValue.StableState;
                                }
                                else //基准判稳
                                {
                                    if (BalanceInstance != null)
                                        PressureControllerStableState = IsStableByReferenceJudge(inDeviceTorelance);
                                }

                                DispatcherSleeper.Sleep(0.2);


                                // Starts by assuming every panel has confirmed and clears the flag
                                // at the first panel that has not.
                                istcollectingdata = true;
                                for (int i = 0; i < UUTTestPanels.Count; i++)
                                {
                                    if (!UUTTestPanels[i].IsConfirmUUTValue)
                                    {
                                        istcollectingdata = false;
                                        break;
                                    }
                                }
                            } while (!istcollectingdata);
                            // Called once per collected point, before the status is examined, so
                            // it also runs when the point is then redone or abandoned.
                            GlobalDAO.GetEnvironmentRealInfo(CalibrationProfile);
                            if (ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return;
                            }
                            if (ProgramStatus == TestProgramStatus.SetSolenoidValve)
                            {
                                return;
                            }
                            // Handled as after the stability phase, with two differences.
                            // CalNextPoint calls GoNextPointConfirmDataInput and then still stores
                            // the values below. In the second stroke, the step-back limit comes
                            // from the profile's Points or Points2 count.
                            if (ProgramStatus == TestProgramStatus.Pausing
                                || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                            {
                                if (strokeType == TestStroke.Desc)
                                    savedPointIndex--;
                                else savedPointIndex++;
                                pointIndex--;
                                continue;
                            }
                            else if (ProgramStatus == TestProgramStatus.CalNextPoint)
                            {
                                // GoNextPointConfirmDataInput receives the stroke. Afterwards the
                                // code falls through and stores the panel values as they stand.
                                GoNextPointConfirmDataInput(strokeType);
                            }
                            else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                            {
                                if (strokeType == TestStroke.Desc)
                                {
                                    if (savedPointIndex > 0)
                                    {
                                        savedPointIndex -= 2;
                                        pointIndex -= 2;
                                        continue;
                                    }
                                }
                                else
                                {
                                    // The limit is the last index of Points for High and of
                                    // Points2 otherwise, rather than currPointCount.
                                    if (savedPointIndex < (CurrentCal == CalibrationType.High ? caliProfile.Points.Count - 1 : caliProfile.Points2.Count - 1))
                                    {
                                        savedPointIndex += 2;
                                        pointIndex -= 2;
                                        continue;
                                    }
                                }
                            }
                            else if (IsEndASC)
                            {
                                isRetestPoint = true;
                                for (int uutIndex = 0; uutIndex < UUTTestPanels.Count; uutIndex++)
                                {
                                    InnerDevice_PressureGauge_TestData deviceTestData =
                                        CurrentCal == CalibrationType.High
                                            ? (UUTTestPanels[uutIndex].UUTTestData as JJF1328_2011_WithFlowmeter_TestData).
                                                HighTestData
                                            : (UUTTestPanels[uutIndex].UUTTestData as JJF1328_2011_WithFlowmeter_TestData).
                                                LowTestData;
                                    for (int ptIndex = savedPointIndex; ptIndex < currPointCount; ptIndex++)
                                    {
                                        RoundTripPressureRegulatorWithFlowmeterSetPointData spData = deviceTestData.SetPointResult[ptIndex][cycleIndex];
                                        spData.IsInvalidData = true;
                                    }
                                }
                                IsEndASC = false;
                                break;
                            }

                            // Writes the confirmed readings of every panel into
                            // SetPointResult[savedPointIndex][cycleIndex] of its High or Low test
                            // data.
                            for (int uutDeviceIndex = 0; uutDeviceIndex < UUTTestPanels.Count; uutDeviceIndex++)
                            {
                                InnerDevice_PressureGauge_TestData innerDevice_PressureGauge_TestData =
                                CurrentCal == CalibrationType.High
                                    ? (UUTTestPanels[uutDeviceIndex].UUTTestData as
                                       JJF1328_2011_WithFlowmeter_TestData).HighTestData
                                    : (UUTTestPanels[uutDeviceIndex].UUTTestData as
                                       JJF1328_2011_WithFlowmeter_TestData).LowTestData;
                                // Indexed directly, so savedPointIndex has to be a valid point
                                // index for the current cycle at this line.
                                RoundTripPressureRegulatorWithFlowmeterSetPointData spData = innerDevice_PressureGauge_TestData.SetPointResult[savedPointIndex][cycleIndex];
                                if (strokeType == TestStroke.Desc)
                                {
                                    // In the first stroke, the reference value is the live
                                    // reference pressure, or the set point itself for
                                    // IsConverselyCalibration. The readings go to the Asc* fields;
                                    // without tapping, the single UUTValue fills both the
                                    // not-tapped and tapped fields.
                                    if (!caliProfile.IsConverselyCalibration) spData.AscRefValue = RealReferencePressure.P;
                                    else spData.AscRefValue = CurrentSetPoint.SetPoint;

                                    if (CalibrationProfile.IsTapping)
                                    {
                                        spData.AscNotTappedValue = (UUTTestPanels[uutDeviceIndex] as PressureRegulatorWithFlowmeterTestPanelViewModel).NotTappedUUTValue;
                                        spData.AscTappedValue = (UUTTestPanels[uutDeviceIndex] as PressureRegulatorWithFlowmeterTestPanelViewModel).TappedUUTValue;
                                    }
                                    else
                                    {
                                        spData.AscNotTappedValue = spData.AscTappedValue =
                                            (UUTTestPanels[uutDeviceIndex] as PressureRegulatorWithFlowmeterTestPanelViewModel).UUTValue;
                                    }

                                    // DefaultDescEqualAsc copies the first-stroke readings into
                                    // the Desc* fields straight away, which is why the second
                                    // stroke can leave at once.
                                    if (DefaultDescEqualAsc)
                                    {
                                        spData.DescRefValue = spData.AscRefValue;
                                        if (CalibrationProfile.IsTapping)
                                        {
                                            spData.DescNotTappedValue = spData.AscNotTappedValue;
                                            spData.DescTappedValue = spData.AscTappedValue;
                                        }
                                        else
                                        {
                                            spData.DescNotTappedValue = spData.DescTappedValue = spData.AscTappedValue;
                                        }
                                    }
                                }
                                else
                                {
                                    if (!caliProfile.IsConverselyCalibration)
                                    {
                                        // The second stroke follows the same rules, writing
                                        // DescRefValue and the Desc* fields.
                                        spData.DescRefValue = RealReferencePressure.P;
                                    }
                                    else
                                    {
                                        spData.DescRefValue = CurrentSetPoint.SetPoint;
                                    }

                                    if (CalibrationProfile.IsTapping)
                                    {
                                        spData.DescNotTappedValue = (UUTTestPanels[uutDeviceIndex] as PressureRegulatorWithFlowmeterTestPanelViewModel).NotTappedUUTValue;
                                        spData.DescTappedValue = (UUTTestPanels[uutDeviceIndex] as PressureRegulatorWithFlowmeterTestPanelViewModel).TappedUUTValue;
                                    }
                                    else
                                    {
                                        spData.DescNotTappedValue = spData.DescTappedValue =
                                            (UUTTestPanels[uutDeviceIndex] as PressureRegulatorWithFlowmeterTestPanelViewModel).UUTValue;
                                    }
                                }

                                // AssignmentData runs, then Calculate, then the finish time is
                                // stamped. A later visit to the same point overwrites these values
                                // and recalculates.
                                spData.AssignmentData();
                                spData.Calculate();
                                spData.FinishTestDate = DateTime.Now;
                            }

                            //超压判断
                            if (strokeType == TestStroke.Desc && (CurrentCal == CalibrationType.High
                                                                      ? caliProfile.RequiredExecuteOverPressure(PointIndex)
                                                                      : caliProfile.RequiredExecuteOverPressureLow
                                                                        (PointIndex)))
                            {
                                // Over-pressure runs only in the first stroke, at points where the
                                // profile asks for it: High uses RequiredExecuteOverPressure and
                                // the others RequiredExecuteOverPressureLow, both given
                                // PointIndex. The End button is hidden during ExecuteOverPressure
                                // and its previous visibility is restored afterwards.
                                bool isShowEndAscButton = IsShowEndAscButton;
                                IsShowEndAscButton = false;
                                OverPressureInfo overPressureInfo = ExecuteOverPressure();
                                IsShowEndAscButton = isShowEndAscButton;
                                // Status changes made during over-pressure are handled as before.
                                // Pause or redo re-run the point, whose stored values are
                                // overwritten on the next pass, and previous steps back. In those
                                // cases no over-pressure record is added.
                                if (ProgramStatus == TestProgramStatus.Pausing
                                       || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                                {
                                    if (strokeType == TestStroke.Desc)
                                        savedPointIndex--;
                                    else savedPointIndex++;
                                    pointIndex--;
                                    continue;
                                }

                                else if (ProgramStatus == TestProgramStatus.CalNextPoint)
                                {
                                }
                                else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                                {
                                    if (strokeType == TestStroke.Desc)
                                    {
                                        if (savedPointIndex > 0)
                                        {
                                            savedPointIndex -= 2;
                                            pointIndex -= 2;
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        if (savedPointIndex < (CurrentCal == CalibrationType.High ? caliProfile.Points.Count - 1 : caliProfile.Points2.Count - 1))
                                        {
                                            savedPointIndex += 2;
                                            pointIndex -= 2;
                                            continue;
                                        }
                                    }
                                }
                                // For an automatic over-pressure, the same OverPressureInfo object
                                // is appended to every panel's record list, and the list is
                                // created on first use.
                                if (overPressureInfo != null && overPressureInfo.IsAutoOverPressure)
                                {
                                    for (int k = 0; k < UUTTestPanels.Count; k++)
                                    {
                                        InnerDevice_PressureGauge_TestData testData =
                                            (CurrentCal == CalibrationType.High)
                                                ? (UUTTestPanels[k].UUTTestData as JJF1328_2011_WithFlowmeter_TestData).HighTestData
                                                : (UUTTestPanels[k].UUTTestData as JJF1328_2011_WithFlowmeter_TestData).LowTestData;
                                        if (testData.OverPressureRecord == null)
                                            testData.OverPressureRecord = new System.Collections.Generic.List<OverPressureInfo>();
                                        testData.OverPressureRecord.Add(overPressureInfo);
                                    }
                                }
                            }

                        }
                    }
                }
            }

            // Reached only when every cycle finished without an early return. Only panel 0's test
            // data is checked and recalculated here.
            if (UUTTestPanels[0].UUTTestData.IsValidData())
            {

                (UUTTestPanels[0].UUTTestData as JJF1328_2011_WithFlowmeter_TestData).CalculateForUpdate();
            }
        }
    }



}
