/*
 * Drives a sphygmomanometer calibration run. CalibrationProcess walks every cycle and set point,
 * commands the pressure controller and waits for stability, judged either by the controller or by
 * the reference standard. It then waits for the operator to confirm each UUT reading and writes
 * reference and UUT values into each panel's JJG270_2008_TestData. Operator commands reach the
 * loop only through the shared ProgramStatus property, which the loop polls to pause, redo, step
 * back, step forward or stop. From the second cycle on, ExecuteKeepPressure can hold a rounded
 * pressure while a countdown window, opened on the dispatcher and shared through skpv, decides
 * when holding ends. The remaining members build SphygmomanometerTestPanelViewModel panels through
 * dialogs.
 */
using System;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DataAccess;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.UserPlugin;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.Controls;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using System.ComponentModel.Composition;
using Cal2.Core;
using Cal2.Core.Extensions;
using System.Threading;
using System.Windows.Threading;
using Cal2.DomainModel.Calibration;
using System.Linq;
using System.Collections.ObjectModel;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.SphygmomanometerTestProgram.Views;
using Cal2.DomainModel.Calibration.SetPointData;

namespace Cal2.Wpf.Modules.SphygmomanometerTestProgram.ViewModels
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2SphygmomanometerTestProgramVM")]
    public class GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {

        #region 标志属性
        /// <summary>
        /// Key of the view bound to this view model; it is fixed in the constructor and exposed
        /// read-only through View.
        /// </summary>
        private string _View;
        public override string View
        {
            get
            {
                return _View;
            }
        }

        #endregion

        #region TestProgram属性
        /// <summary>
        /// Stroke direction of the running pass. CalibrationProcess only runs Down, so during a run
        /// CanCalNextPoint takes its PointIndex &gt;= 0 branch.
        /// </summary>
        private TestStroke _CurrStroke = TestStroke.Down;
        public TestStroke CurrStroke
        {
            get
            {
                return _CurrStroke;
            }
            set
            {
                SetPropertyValue(ref _CurrStroke, value, "CurrStroke");
            }
        }
        private int _PointCount = 0;
        public int PointCount
        {
            get
            {
                return _PointCount;
            }
            set
            {
                // When the count changes, both navigation properties are raised again, because
                // CanCalNextPoint compares PointIndex with PointCount on the Up stroke.
                if (SetPropertyValue(ref _PointCount, value, "PointCount"))
                {
                        RaisePropertyChanged("CanCalPreviousPoint");
                        RaisePropertyChanged("CanCalNextPoint");
                }
            }
        }
        #endregion

        #region 对话框属性

        public override bool CanCalPreviousPoint
        {
            get
            {
                // The negated test is true while ProgramStatus is Calibrating, OverPressure or
                // CollectingData; any other state disables stepping back. Within those states,
                // going back needs a point past the first: PointIndex 0 gives false, 1 gives true.
                if (!(ProgramStatus != TestProgramStatus.Calibrating
                       && ProgramStatus != TestProgramStatus.OverPressure)
                       || ProgramStatus == TestProgramStatus.CollectingData)
                {               
                    return PointIndex > 0;
                }
                else
                {
                    return false;
                }
            }
        }
        public override bool CanCalNextPoint
        {
            get
            {
                // Same state filter as CanCalPreviousPoint: only Calibrating, OverPressure or
                // CollectingData allow stepping forward.
                if (!(ProgramStatus != TestProgramStatus.Calibrating
                    && ProgramStatus != TestProgramStatus.OverPressure)
                    || ProgramStatus == TestProgramStatus.CollectingData)
                {            
                    if (CalibrationProfile == null
                        || CalibrationProfile.Points == null
                        || CalibrationProfile.Points.Count < 2)
                        return false;//至少2个点才能执行

                    // On the Up stroke the limit is PointCount. On Down, any PointIndex from 0 up
                    // qualifies, so the -1 set before the first point of a cycle disables stepping
                    // forward.
                    if (CurrStroke == TestStroke.Up)
                        return PointIndex < PointCount;
                    else
                        return PointIndex >= 0;
                }
                else
                {
                    return false;
                }
            }
        }
        #endregion
        #region 构造函数
        /// <summary>
        /// Keep-pressure countdown window. NewTimerWindow writes it from the dispatcher and
        /// ExecuteKeepPressure clears it, both through Volatile, so the calibration thread sees the
        /// handoff in IsKeepPressureViewPending. Null means no window has been published yet.
        /// </summary>
        public Cal2.Wpf.Modules.SphygmomanometerTestProgram.Views.SphygmomanometerKeepPressureView skpv = null;
        //构造函数

        public GeneralTestProgramViewModel()
            : base()
        {
            _View = "Cal2UI_PressureTestProgram_SphygmomanometerTestProgramView";
        }
        #endregion

        #region 实现打开数据对话框
        //实现打开数据对话框
        protected override void OpenDataInputPanel()
        {
            base.OpenDataInputPanel();
            bool isReturn = false;
            // After the base setup the input panel is set open; isReturn is false, so
            // IsOpenDataInputPanel becomes true.
            IsOpenDataInputPanel = !isReturn;
        }

        #endregion

        #region //校准流程
        /// <summary>
        /// Runs the whole calibration on the calling thread and blocks while it polls
        /// ProgramStatus. It resets test dates, loops over cycles and points, records each
        /// confirmed point, then computes the results. Every return, including Stopping and a
        /// control error, passes through finally, which closes the input panel and clears the
        /// controller readings and state flags.
        /// </summary>
        public override void CalibrationProcess()
        {
            try
            {
                // Calibrating is one of the states in which the navigation properties accept
                // commands, so operator stepping is possible from here on.
                ProgramStatus = TestProgramStatus.Calibrating;
                // 调准开始，初始化Uut实验数据
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    // The as-cast needs every panel's test data to be JJG270_2008_TestData; any
                    // other type makes the next line throw, and the outer catch handles that.
                    JJG270_2008_TestData itemTestData = UUTTestPanels[i].UUTTestData as JJG270_2008_TestData;
                    itemTestData.StartTestDate = System.DateTime.Now;
                    itemTestData.FinishTestDate = null;
                    // All is used as a visitor: each lambda returns true, so All never stops early
                    // and every set-point result and each of its data entries is visited. The
                    // chained assignment nulls both the result's FinishTestDate and the entry's
                    // StartTestDate.
                    itemTestData.SetPointResult.All(spFinalResult => 
                    {
                        spFinalResult.SetPointDataList.All(spData =>
                        {
                            spFinalResult.FinishTestDate = spData.StartTestDate = null;
                            spData.TestElapsedTime = "";
                            return true;
                        });
                        return true;
                    });
                }
                // Cycles and Points.Count are read once here, so CycleCount and PointCount stay
                // fixed for the whole run.
                PressureCalibrationProfile cp = CalibrationProfile;
                //Uut是否稳定由校准点数据对象内部完成判断
                CycleCount = cp.Cycles; //校准次数
                PointCount = cp.Points.Count; //校准点数

                // 校准周期循环
                for (int cycleIndex = 0; cycleIndex < CycleCount; cycleIndex++)
                {
                    // CycleIndex is 1-based, for display and for the keep-pressure test below,
                    // while cycleIndex stays 0-based to index SetPointResult.
                    CycleIndex = cycleIndex + 1;
                    // -1 means no point is active yet, which also disables CanCalPreviousPoint and
                    // CanCalNextPoint until the first point is set.
                    PointIndex = -1;//开始校准第0个校准点

                    // Only the Down stroke is listed, so the foreach makes one pass per cycle.
                    TestStroke[] CalibrationSequences = new[] { TestStroke.Down};

                    foreach (TestStroke stroke in CalibrationSequences)
                    {
                        CurrStroke = stroke;
                        //连续校准点，前进或后退
                        int calibratedPointCount = 0;
                        // Two counters work together: pointIndex selects the set point and
                        // calibratedPointCount bounds the loop. Navigation moves both by the same
                        // amount, so the loop ends once Points.Count passes have been used. With 3
                        // points the passes are (1,0), (2,1), (3,2); a redo at point 1 turns (2,1)
                        // into (1,0), and the next pass is (2,1) again.
                        int pointIndex = -1;
                        while (++calibratedPointCount <= cp.Points.Count)
                        {
                            pointIndex++;

                            PointIndex = pointIndex;

                            // A pause requested before work on this point starts goes to
                            // SetPauseStatus before any state is touched; Stopping then ends the
                            // run through finally.
                            if (ProgramStatus == TestProgramStatus.Pausing)
                            {
                                //暂停测试
                                SetPauseStatus();
                            }
                            if (ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return; // 结束校准
                            }

                            // The input panel is hidden only when the instrument that judges
                            // stability is a real, non-virtual device: the controller, or the
                            // reference when IsReferenceJudgeStable is set.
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
                            // Both flags restart false for every point and the stability loops set
                            // them again. With a virtual device they stay false, which later sends
                            // the flow into the waiting branch that exits at once.
                            PressureControllerControlState = false;
                            PressureControllerStableState = false;               

                            // 校准状态
                            ProgramStatus = TestProgramStatus.Calibrating;

                            //设置当前校准点
                            CurrentSetPoint = cp.Points[pointIndex];
                            //获取偏移值体压力值，并转换为校准单位的数值
                            ManualControlPressureValue = CurrentSetPoint.SetPoint + ManualControlPressureDiff;//正控
                            // Above, ManualControlPressureValue is the set point plus
                            // ManualControlPressureDiff, so 100 plus 0.5 gives 101.5. The manual
                            // panel stays hidden while automatic control runs.
                            IsShowManualControlPressurePanel = false;//隐藏手动正控面板
                            //平衡失败后,将最后检测的点记录下来
                            testPointCount = 0;

                            //设置当前校准点给chartControl
                            DialControlSetPoint = CurrentSetPoint.SetPoint;

                            // Each panel's confirmation is cleared and its UUT value is prefilled
                            // with the set point; the log line records the panel index and that
                            // value.
                            for (int i = 0; i < UUTTestPanels.Count; i++)
                            {
                                UUTTestPanels[i].IsConfirmUUTValue = false;
                                UUTTestPanels[i].UUTValue = CurrentSetPoint.SetPoint;
                                Cal2Logger.Instance.Debug(string.Format("{0}={1}", i, UUTTestPanels[i].UUTValue));
                            }
                            for (int index = 0; index < UUTTestPanels.Count; index++)
                            {
                                // 当前Uut
                                JJG270_2008_TestData testData = UUTTestPanels[index].UUTTestData as JJG270_2008_TestData;
                                // SetPointResult is indexed point first, cycle second. This is the
                                // same entry that is filled in at the end of the pass.
                                UUTTestPanels[index].SelectedPressureSetPointData = testData.SetPointResult[pointIndex][cycleIndex];
                                UUTTestPanels[index].SelectedPressureSetPointData.StartTestDate = System.DateTime.Now;
                                UUTTestPanels[index].SelectedPressureSetPointData.FinishTestDate = null;
                            }

                            //获压力工作标准器
                            GetWorkingSolutionDevice(CurrentSetPoint);

                            //如果工作标准器通讯实例为（虚拟），要使校准点实时显示在编辑框中
                            if (WorkingReference != null && WorkingReference.CommInstance != null
                                && WorkingReference.CommInstance.IsVirtualed)
                            {
                                //将当前校准点数据设置为实时校准压力（虚拟的实时压力）
                                RealReferencePressure = new Pressure(CurrentSetPoint.SetPoint,
                                                                     CurrentSetPoint.Unit);
                            }

                            // This second check catches commands raised during the panel and
                            // device setup above, before any pressure is commanded.
                            if (ProgramStatus == TestProgramStatus.Pausing)
                            {
                                // A pause here steps pointIndex back by one so the increment at
                                // the top of the loop lands on the same set point again. Both
                                // counters step back, so this pass is not used up.
                                pointIndex--; //为了能够平衡上次暂停点，因为在循环开始时变量PointIndex会增加，所以在这里要先减一，保证逻辑正确
                                calibratedPointCount--;
                                continue;//继续控压平衡数据，待所有点都校准完成后生产result
                            }
                            else if (ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return;
                            }
                                // 如果控制压力失败，进入下个校准点
                            var patNewSetPoint = new Pressure(CurrentSetPoint.SetPoint,
                                                                  cp.Range.Unit.Name); //新校准点设置成控压的目标
                            // 激活"正在控压"UI状态
                            ControlPressureStatus status = ExecuteControlPressure(patNewSetPoint,200);
                            // Skip leaves this point without recording data and moves to the next
                            // one, and Error ends the run. Any other status goes on to the
                            // stability wait. The target pressure is built in the profile's range
                            // unit.
                            if (status == ControlPressureStatus.Skip)
                            {
                                continue;
                            }
                            else if (status == ControlPressureStatus.Error)
                                return;
                            //遍历Uut，判断最小MPE，决定计算稳定性的容量域可调值
                            double minMPE = double.NaN, maxMPE = double.NaN;
                            // minMPE and maxMPE become the smallest and largest UUT tolerance at
                            // this set point: tolerances 0.5 and 0.3 give min 0.3 and max 0.5.
                            // With no panels both stay NaN. ranged keeps the Range of the last
                            // panel, which sets the stability band below.
                            var ranged = PressureRange.Empty;
                            for (int index = 0; index < UUTTestPanels.Count; index++)
                            {
                                // Each panel's info must be a SphygmomanometerInfo for
                                // GetTolerance to be reached.
                                SphygmomanometerInfo itemInfo = UUTTestPanels[index].UUTInfo as SphygmomanometerInfo;
                                ranged = itemInfo.Range;
                                //获取允许示值误差
                                double tolerance = itemInfo.GetTolerance(CurrentSetPoint.SetPoint, double.NaN);
                                if (double.IsNaN(minMPE) || minMPE > tolerance)
                                    minMPE = tolerance;
                                if (double.IsNaN(maxMPE) || maxMPE < tolerance)
                                    maxMPE = tolerance;
                            } //foreach
                            //while平衡数据
                            bool again = false;
                            // This outer do/while repeats the whole stability wait when the
                            // settling delay below sees the controller lose stability and sets
                            // again to true.
                            do
                            {
                                #region 平衡Uut示值
                                // Controller-judged stability polls only a real controller; with a
                                // virtual one this block is skipped.
                                if (!CalibrationProfile.IsReferenceJudgeStable)//通过控制器稳定性判断
                                {
                                    if (WorkingPressureController != null &&
                                        WorkingPressureController.CommInstance != null &&
                                        !WorkingPressureController.CommInstance.IsVirtualed)
                                    {
                                        // The wait ends after three consecutive stable readings,
                                        // because any unstable reading resets stableWaitCount to
                                        // 0. Readings stable, stable, unstable, stable, stable,
                                        // stable end on the sixth. A continue inside a do/while
                                        // jumps to the while test, so a null reading keeps the
                                        // loop waiting.
                                        int stableWaitCount = 0; //加载稳定性计数器
                                        do
                                        {
                                            if (ProgramStatus == TestProgramStatus.Stopping)
                                            {
                                                return;
                                            }

                                            // The negated test breaks out when ProgramStatus is
                                            // Pausing, RedoCalCurrentPoint, CalPreviousPoint,
                                            // CalNextPoint or CollectingData, and the code after
                                            // balancing then acts on the command.
                                            if (!(ProgramStatus != TestProgramStatus.Pausing
                                                && ProgramStatus != TestProgramStatus.RedoCalCurrentPoint
                                                && ProgramStatus != TestProgramStatus.CalPreviousPoint
                                                && ProgramStatus != TestProgramStatus.CalNextPoint)
                                                || ProgramStatus == TestProgramStatus.CollectingData)
                                                break;

                                            DispatcherSleeper.Sleep(0.1);

                                            if (RealControllerValue == null)
                                                continue;

                                            // 有些控压设备出现控压后，目标压力为0，实际有大压力输出，这时测试程序已经判定达到压力，停止刷新界面，直到100秒后出现控压错误提示，
                                            if (RealControllerValue.IsFault)
                                                continue;

                                            // Control mode marks the controller as controlling.
                                            // The flag is not cleared here, only at the start of
                                            // each point and in finally.
                                            if (RealControllerValue.ControlMode ==
                                                PressureControlMode.Control ||
                                                RealControllerValue.ControlMode ==
                                                PressureControlMode.Control)
                                                PressureControllerControlState = true;

                                            if (!RealControllerValue.StableState)
                                                stableWaitCount = 0;
                                            else
                                                stableWaitCount++;

                                            // The stable flag mirrors each reading, so the
                                            // indicator follows the controller even before three
                                            // stable readings have built up.
                                            PressureControllerStableState = RealControllerValue.StableState;
                                        } while (RealControllerValue == null || !RealControllerValue.StableState || stableWaitCount < 3);
                                    }
                                }
                                else //通过工作压力标准器判断稳定性
                                {
                                    if (WorkingReference != null && WorkingReference.CommInstance != null &&
                                        !WorkingReference.CommInstance.IsVirtualed)
                                    {

                                        // For reference-judged stability, the band brKmx is
                                        // StabilityParameter percent of the last UUT's range span:
                                        // span 300 and parameter 0.5 give 1.5. Each point gets a
                                        // new DataCollector built from that band, LimitDataSize
                                        // and LimitCollectionTime in whole seconds.
                                        var range = ranged;
                                        // 等待控压完成
                                        double brKmx = range.GetSpan()*(CalibrationProfile.StabilityParameter*0.01);
                                        BalanceInstance = new DataCollector(brKmx, CalibrationProfile.LimitDataSize,
                                            new TimeSpan(0, 0,
                                                CalibrationProfile
                                                    .LimitCollectionTime));
                                        // This wait ends only when a controller reading exists,
                                        // IsStableByReferenceJudge(minMPE) holds and
                                        // IsReferencePressureCloseToCurrentSetPoint returns true.
                                        // The same status break applies as in the controller loop.
                                        do
                                        {

                                            if (ProgramStatus == TestProgramStatus.Stopping)
                                            {
                                                return;
                                            }

                                            if (!(ProgramStatus != TestProgramStatus.Pausing
                                                && ProgramStatus != TestProgramStatus.RedoCalCurrentPoint
                                                && ProgramStatus != TestProgramStatus.CalPreviousPoint
                                                && ProgramStatus != TestProgramStatus.CalNextPoint)
                                                || ProgramStatus == TestProgramStatus.CollectingData)
                                                break;

                                            DispatcherSleeper.Sleep(0.1);

                                            if (RealControllerValue == null)
                                                continue;

                                            // 有些控压设备出现控压后，目标压力为0，实际有大压力输出，这时测试程序已经判定达到压力，停止刷新界面，直到100秒后出现控压错误提示，
                                            if (RealControllerValue.IsFault)
                                                continue;

                                            if (RealControllerValue.ControlMode ==
                                                PressureControlMode.Control ||
                                                RealControllerValue.ControlMode ==
                                                PressureControlMode.Control)
                                                PressureControllerControlState = true;

                                            // The smallest UUT tolerance is the one passed to the
                                            // stability judgement.
                                            PressureControllerStableState = IsStableByReferenceJudge(minMPE);
                                            
                                        } while (RealControllerValue == null || !PressureControllerStableState || !IsReferencePressureCloseToCurrentSetPoint(maxMPE));
                                    }
                                }
                                
                                // again is cleared first, so only a new loss of stability during
                                // the settling delay repeats the wait.
                                again = false;
                                if (PressureControllerStableState)
                                {
                                    // The extra settling delay applies only to controller-judged
                                    // stability; runs judged by the reference go straight on.
                                    if (!CalibrationProfile.IsReferenceJudgeStable)  //此处忽略根据标准器的稳定型判断
                                    {
                                        // With DelayAfterStablity at zero or less, the thread only
                                        // yields and pumps the dispatcher once.
                                        if (GlobalParam.Instance.DelayAfterStablity <= 0)
                                        {
                                            Thread.Sleep(0); //释放CPU控制权
                                            DispatcherExtensions.DoEvents(Dispatcher.CurrentDispatcher);
                                        }
                                        else //至少延时校准压力稳定几十毫秒才能被读数
                                        {
                                            // Polls roughly every 30 ms and pumps the dispatcher
                                            // until DelayAfterStablity seconds have passed since
                                            // dt; a value of 2 gives about 66 polls. If the
                                            // controller reports unstable in the meantime, again
                                            // is set and the outer do/while redoes the stability
                                            // wait.
                                            DateTime dt = System.DateTime.Now;
                                            while (true)
                                            {
                                                if (ProgramStatus == TestProgramStatus.Stopping)
                                                {
                                                    return;
                                                }

                                                if (!(ProgramStatus != TestProgramStatus.Pausing
                                                    && ProgramStatus != TestProgramStatus.RedoCalCurrentPoint
                                                    && ProgramStatus != TestProgramStatus.CalPreviousPoint
                                                    && ProgramStatus != TestProgramStatus.CalNextPoint)
                                                    ||
                                                    ProgramStatus == TestProgramStatus.CollectingData)
                                                    break;

                                                Thread.Sleep(0); //释放CPU控制权
                                                Thread.Sleep(30); //继续延时稳定
                                                DispatcherExtensions.DoEvents(Dispatcher.CurrentDispatcher);
                                                // 增加延时稳定后的最后控制压力器稳定性判断,可能同时存在多个Uut,只要有一个Uut不稳定，
                                                //则都不稳定(存在多种Uut量程不相同问题)
                                                if (!RealControllerValue.StableState)
                                                {
                                                    again = true;
                                                    PressureControllerStableState = RealControllerValue.StableState;
                                                    break;
                                                }

                                                TimeSpan ms = System.DateTime.Now - dt;

                                                if (ms.TotalSeconds >= GlobalParam.Instance.DelayAfterStablity)
                                                    break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // When the point is not stable, this waits in 0.2 steps for an
                                    // operator command (Stopping included) or CollectingData. It
                                    // also leaves at once when the judging device is absent or
                                    // virtual, which is the usual path for virtual devices because
                                    // their flags were never set.
                                    while (true)
                                    {
                                        if (!(ProgramStatus != TestProgramStatus.Stopping
                                            && ProgramStatus != TestProgramStatus.Pausing
                                            && ProgramStatus != TestProgramStatus.RedoCalCurrentPoint
                                            && ProgramStatus != TestProgramStatus.CalPreviousPoint
                                            && ProgramStatus != TestProgramStatus.CalNextPoint)
                                            || ProgramStatus == TestProgramStatus.CollectingData)
                                            break;

                                        if (!CalibrationProfile.IsReferenceJudgeStable)
                                        {
                                            if (WorkingPressureController == null ||
                                                WorkingPressureController.CommInstance == null ||
                                                WorkingPressureController.CommInstance.IsVirtualed)
                                                break;
                                        }
                                        else
                                        {
                                            if (WorkingReference == null || WorkingReference.CommInstance == null ||
                                                WorkingReference.CommInstance.IsVirtualed)
                                                break;
                                        }

                                        DispatcherSleeper.Sleep(0.2);
                                    }
                                }
                                #endregion
                                //检查标准器
                                //如果因为压力控制器控制过程中有明渗或刷新标准器引起状态量不稳定，要重新控制压力，并平衡数据
                            } while (again);

                            // 如果是暂停的,退回一个点继续完成校准压力
                            if (ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return;
                            }

                            if (ProgramStatus == TestProgramStatus.Pausing ||
                                ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                            {

                                pointIndex--;
                                calibratedPointCount--;
                                //进行退回
                                continue;
                            }
                            else if (ProgramStatus == TestProgramStatus.CalNextPoint)
                            {
                                // 到这里就表示所有"稳定性满足所有Uut"
                            }
                            else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                            {
                                // Stepping back two and then letting the loop add one lands on the
                                // previous point: pointIndex 2 becomes 0, and the next pass runs
                                // point 1. At point 0 there is no earlier point, so the flow
                                // continues to data collection for point 0.
                                if (pointIndex > 0)
                                {
                                    pointIndex -= 2;
                                    calibratedPointCount -= 2;
                                    continue;
                                }
                            }

                            // Confirmations are cleared unless data collection has already
                            // started, so every UUT must be confirmed again for this point.
                            if (ProgramStatus != TestProgramStatus.CollectingData)
                            {
                                for (int i = 0; i < UUTTestPanels.Count; i++)
                                {
                                    UUTTestPanels[i].IsConfirmUUTValue = false;
                                }

                            }
                            // Keep pressure runs only from the second cycle on, and only for
                            // points the profile selects through RequiredExecuteKeepPressureOfJJG.
                            // It may replace CurrentSetPoint with the rounded hold pressure, which
                            // the UUT prefill below then uses.
                            if (CycleIndex != 1)
                            {
                                SphygmomanometerCalibrationProfile profile =
                                    this.CalibrationProfile as SphygmomanometerCalibrationProfile;
                                if (profile.RequiredExecuteKeepPressureOfJJG(PointIndex))
                                    ExecuteKeepPressure();
                            }
                            // 到了这里 所有Uut都已经控压到当前校准点，计算Uut平均示值
                            ProgramStatus = TestProgramStatus.CollectingData;

                            // With at least one panel, equalsSetPoint ends false, so the dial is
                            // set up again and the input panel opened; with no panels it stays
                            // true and neither happens. The cast needs panels built as
                            // SphygmomanometerTestPanelViewModel, as CreateUUTTestPanel and
                            // AddUUTPanel build them.
                            bool equalsSetPoint = true;
                            for (int index = 0; index < UUTTestPanels.Count; index++)
                            {
                                SphygmomanometerTestPanelViewModel itemUUT = UUTTestPanels[index] as SphygmomanometerTestPanelViewModel;
                                itemUUT.UUTValue = CurrentSetPoint.SetPoint;
                                equalsSetPoint = false;
                            }
                            if (!equalsSetPoint)
                            {
                                InitDialControl();
                                IsOpenDataInputPanel = true;
                            }

                            //判断用户是否需要单点确认，如果需要则读取实时数据知道用户点击"Next/Back/Redo"按钮
                            equalsSetPoint = true;
                            // Waits for the operator and returns on Stopping. It leaves on
                            // Pausing, RedoCalCurrentPoint, CalPreviousPoint or CalNextPoint, or
                            // once every panel has IsConfirmUUTValue set. Meanwhile it refreshes
                            // the control and stability indicators every 0.2.
                            do
                            {

                                if (ProgramStatus == TestProgramStatus.Stopping)
                                {
                                    return;
                                }

                                if (!(ProgramStatus != TestProgramStatus.Pausing
                                    && ProgramStatus != TestProgramStatus.RedoCalCurrentPoint
                                    && ProgramStatus != TestProgramStatus.CalPreviousPoint)
                                    || ProgramStatus == TestProgramStatus.CalNextPoint)
                                    break;
                                if (WorkingPressureController != null
                                                     && !WorkingPressureController.CommInstance.IsVirtualed)
                                {
                                    if (RealControllerValue != null
                                        && !RealControllerValue.IsFault)
                                    {
                                        //更新控压状态
                                        if (RealControllerValue.ControlMode == PressureControlMode.Control)
                                            PressureControllerControlState = true;
                                    }
                                }

                                //更新控压稳定状态
                                if (!CalibrationProfile.IsReferenceJudgeStable)
                                {
                                    if (RealControllerValue != null)
                                        PressureControllerStableState = RealControllerValue.StableState;
                                }
                                else
                                {
                                    // Reference judgement needs the DataCollector created during
                                    // balancing; until one exists, the flag keeps its last value.
                                    if (BalanceInstance != null)
                                        PressureControllerStableState = IsStableByReferenceJudge(minMPE);

                                }

                                DispatcherSleeper.Sleep(0.2);
                                equalsSetPoint = true;
                                // A single unconfirmed panel keeps the loop waiting.
                                for (int index = 0; index < UUTTestPanels.Count; index++)
                                {
                                    if (UUTTestPanels[index].IsConfirmUUTValue == false)
                                    {
                                        equalsSetPoint = false;
                                        break;
                                    }
                                }
                            } while (!equalsSetPoint);




                            //获取校准点的环境信息
                            GlobalDAO.GetEnvironmentRealInfo(CalibrationProfile);

                            // 如果是暂停的,退回一个点继续完成校准压力
                            if (ProgramStatus == TestProgramStatus.Pausing ||
                                ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                            {

                                pointIndex--;
                                calibratedPointCount--;
                                //进行退回
                                continue;
                            }
                            else if (ProgramStatus == TestProgramStatus.CalNextPoint)
                            {
                                GoNextPointConfirmDataInput(CurrStroke);
                            }
                            else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                            {
                                // Same step-back rule as after balancing; at point 0 the confirmed
                                // values are recorded instead.
                                if (pointIndex > 0)
                                {
                                    pointIndex -= 2;
                                    calibratedPointCount -= 2;
                                    continue;
                                }
                            }
                            //遍历所有校准Uut，将校准点数据写入Uut试验数据
                            for (int index = 0; index < UUTTestPanels.Count; index++)
                            {
                                // 当前Uut
                                RoundTripSphygmanometerSetPointData currUutPoint = (UUTTestPanels[index].UUTTestData as JJG270_2008_TestData).SetPointResult[pointIndex][cycleIndex];
                                // RefValue is the latest reference reading; for a virtual
                                // reference it was seeded with the set point before control. The
                                // string form is rounded to the test data's
                                // ReferenceDecimalDigits, and AssignmentData runs before Calculate
                                // on the point entry.
                                currUutPoint.RefValue = RealReferencePressure.P;
                                currUutPoint.RefValueString = DecimalDigitsRound.Round(currUutPoint.RefValue,currUutPoint.TestData.ReferenceDecimalDigits);
                                currUutPoint.UUTValue = UUTTestPanels[index].UUTValue;
                                currUutPoint.AssignmentData();
                                currUutPoint.Calculate();//计算                                                           
                                currUutPoint.FinishTestDate = System.DateTime.Now;
                            }
                        }
                    }
                }

                //计算测试结果
                foreach (var utpvm in UUTTestPanels)
                {
                    // After all cycles each UUT's test data is calculated. It is calculated again
                    // when IsValidData holds, then stamped with the finish date. Finished is set
                    // only when the loops complete without a return.
                    var data = utpvm.UUTTestData as JJG270_2008_TestData;
                    data.Calculate();
                }
                //计算整个uut的测试结果：测试总时间、MPE、合格判断
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    var testData =UUTTestPanels[i].UUTTestData as JJG270_2008_TestData;
                    if (testData.IsValidData())
                        testData.Calculate();

                    testData.FinishTestDate = System.DateTime.Now;
                }
                ProgramStatus = TestProgramStatus.Finished;
            }
            catch (Exception ex)
            {
                // Exceptions are swallowed. They are logged unless the run had already finished,
                // was stopped or was stopping.
                if (ProgramStatus != TestProgramStatus.Finished
                    && ProgramStatus != TestProgramStatus.Stopped
                    && ProgramStatus != TestProgramStatus.Stopping)
                    Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                // Runs on every exit, so the panel closes and the indicators reset even after
                // Stopping or a control error.
                IsOpenDataInputPanel = false;
                RealControllerValue = null;
                PressureControllerControlState = PressureControllerStableState = false;

            }
        }

        /// <summary>
        /// 处理确认UUT数据进入下一个点
        /// </summary>
        private void GoNextPointConfirmDataInput(TestStroke currStroke)
        {
        }


        #endregion

        #region 判断标准器压力是否符合要求
        /// <summary>
        /// 判断标准器压力是否符合要求
        /// </summary>
        public override bool IsReferencePressureCloseToCurrentSetPoint(double maxTolerance)
        {
            // The band comes from the first panel's range span, so at least one panel whose info
            // is a PressureGaugeInfo is needed. It is AllowDeviationParameter percent of span, or
            // NegativeAllowDeviationParameter for negative set points when that is enabled. Span
            // 300 and parameter 0.5 give 1.5, so set point 200 with a reference of 198.8 differs
            // by 1.2 and passes. A missing set point or reading returns false.
            var range = (UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range;
            if (CurrentSetPoint != null && RealReferencePressure != null)
            {
                var sp = new Pressure(CurrentSetPoint.SetPoint, CalibrationProfile.Range.Unit.Name);
                var rangeTolerance = CalibrationProfile.AllowDeviationParameter * 0.01 * range.GetSpan();
                if (CalibrationProfile.IsEnableNegativeAllowDeviationParameter && CurrentSetPoint.SetPoint < 0)
                {
                    rangeTolerance = CalibrationProfile.NegativeAllowDeviationParameter * 0.01 * range.GetSpan();
                }

                return Math.Abs((sp - RealReferencePressure).P) <= rangeTolerance;
            }
            else
                return false;
        }
        #endregion



        #region 初始化Uut测试面板数据

        public override void InitializeUUTTestPanel()
        {
            base.InitializeUUTTestPanel();
        }

        #endregion
        #region 创建单个uut试验面板方法

        //创建单个uut试验面板方法
        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            // Each panel gets the test configuration and this view model; CalibrationProcess later
            // casts panels to this type.
            SphygmomanometerTestPanelViewModel sphygmomanometerTestPanelVM
                = new SphygmomanometerTestPanelViewModel(uutInfo, TestConfiguration, this);
            return sphygmomanometerTestPanelVM;
        }

        #endregion

        #region 批量新建仪表
        protected override void BatchNewUUT()
        {
            try
            {
                // All three batch entry points share one flow. Each shows AddUUTView with a
                // differently built AddUUTViewModel and passes its UUTList to ProcessAddingUUTList
                // only on an explicit true; cancel or a null result adds nothing. Exceptions go to
                // ExceptionHelper.
                AddUUTViewModel vmAdd = new AddUUTViewModel(TestConfiguration);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vmAdd);
                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(vmAdd.UUTList);
                }
            }
            catch (Exception ex)
            {
                Wpf.ModuleBase.ExceptionHelper.HandleException(ex);
            }
        }
        protected override void BatchNewUUT(System.Collections.ObjectModel.ObservableCollection<DomainModel.UUT> uutList)
        {
            try
            {
                // Here the dialog starts from a supplied UUT list instead of the test
                // configuration.
                AddUUTViewModel vmAdd = new AddUUTViewModel(uutList);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vmAdd);
                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(vmAdd.UUTList);
                }
            }
            catch (Exception ex)
            {
                Wpf.ModuleBase.ExceptionHelper.HandleException(ex);
            }
        }

        protected override void UserPluginDUTInfoSupplement(UUTResponseMsg uutMsg)
        {
            try
            {
                // The plug-in message supplies both the UUT list and the unique numbers, and true
                // is passed through to the dialog model.
                AddUUTViewModel vmAdd = new AddUUTViewModel(uutMsg.UUTList, uutMsg.UniqueNoList, true);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vmAdd);
                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(vmAdd.UUTList);
                }
            }
            catch (Exception ex)
            {
                Wpf.ModuleBase.ExceptionHelper.HandleException(ex);
            }
        }
        #endregion
        #region 新建单个uut试验面板方法

        /// <summary>
        /// 新建单个uut试验面板方法
        /// </summary>
        /// <returns></returns>
        public override bool AddUUT(DomainModel.UUT uut)
        {
            // AddUUTPanel is handed to the edit dialog as its refresh callback. The dialog is
            // limited to adding, and the UUT type cannot be changed.
            RefreshUUTHandler refreshUi = AddUUTPanel;
            EditUUTViewModel vmEdit = new EditUUTViewModel(uut,
            refreshUi,
            TestConfiguration.Configuration,
            false)
            {
                Title = Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT")
                ,IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false //新建仪表时，不允许修改仪表类型
            };

            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", vmEdit, View, MyWindow);
            if (result.HasValue && result.Value)
            {
                // A missing resolution only raises a warning; the UUT is still added.
                if (!vmEdit.UUT.Resolution.HasValue) ACalMessageBox.ShowWarning(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                // Single mode adds the edited UUT. Batch mode adds one panel per entry in
                // BatchUUTList, and an empty list adds none while the method still returns true.
                if (!vmEdit.IsBatchMode)//为了批量新建仪表所以UutList
                {
                    AddUUTPanel(vmEdit.UUT);
                }
                else
                {
                    if (vmEdit.BatchUUTList != null && vmEdit.BatchUUTList.Count > 0)
                    {
                        foreach (var defner in vmEdit.BatchUUTList)
                        {
                            AddUUTPanel(defner);
                        }
                    }
                }
                return true;
            }
            return false;
        }

        #endregion

        #region 新增UUT试验面板
        //新增UUT试验面板
        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            // New panels go straight into UUTTestPanels, which CalibrationProcess walks at every
            // point.
            SphygmomanometerTestPanelViewModel uctp = new SphygmomanometerTestPanelViewModel(uut, TestConfiguration, this);
            UUTTestPanels.Add(uctp);
        }
        #endregion

        /// <summary>
        /// 执行维压操作
        /// </summary>
        public void ExecuteKeepPressure()
        {
            // Acts only when the profile enables IsKeepPressure; the cast requires a
            // SphygmomanometerCalibrationProfile.
            if (((SphygmomanometerCalibrationProfile)CalibrationProfile).IsKeepPressure)
            {
                double currSetPoint = CurrentSetPoint.SetPoint;
                // KeepPressure takes ProgramStatus out of the states in which the navigation
                // properties allow stepping.
                ProgramStatus = TestProgramStatus.KeepPressure;

                //保持压力值四舍五入
                currSetPoint = Math.Round(currSetPoint, PressureReferenceDigitDecimals >= 0 ? PressureReferenceDigitDecimals : 0);

                // The hold value is the set point rounded to PressureReferenceDigitDecimals, with
                // negative counts treated as 0: 199.96 with 1 decimal becomes 200.0. That value
                // then replaces CurrentSetPoint.
                Pressure keepPressure = new Pressure(currSetPoint, CalibrationProfile.Range.Down.SUnit);//保持的压力点

                //新校准点
                CurrentSetPoint = new CalibrationPointInfo(keepPressure);
                //执行维压压力操作
                if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                {
                    // If setting the target fails, keep pressure ends without waiting.
                    if (!SetTargetPressure(keepPressure)) return;
                    //保证加压源设备开始加压
                    Thread.Sleep(100);
                    // After a 100 ms pause the controller is read once, and its pressure is
                    // converted into the profile's range unit before being published as
                    // RealControllerValue.
                    var pressureControllerMeasureValue = (WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                    
                    pressureControllerMeasureValue.CurrentPressure = new Pressure(
                           UnitConverter.TransferUnit(pressureControllerMeasureValue.CurrentPressure.P, pressureControllerMeasureValue.CurrentPressure.Unit, CalibrationProfile.Range.Unit)
                            , CalibrationProfile.Range.Unit.Name);
                    RealControllerValue = pressureControllerMeasureValue;

                    #region 显示残差计时面板
                    //显示残差计时面板
                    bool haveJudgePressure = false;//是否曾经维压到标准值下2%
                    bool beginJudgeReferDevice = false;//开始判断标准器残压
                    DateTime timeBegin = DateTime.Now;
                    DateTime timeJudge = DateTime.Now;
                    if (WorkingPressureController != null && WorkingPressureController.CommInstance != null
                      && !WorkingPressureController.CommInstance.IsVirtualed)
                    {

                        //隐藏编辑面板
                        IsOpenDataInputPanel = false;
                    }
                    Thread.Sleep(100);
                    // skpv is cleared before the window thread starts, so
                    // IsKeepPressureViewPending reports pending until NewTimerWindow publishes the
                    // new view.
                    Volatile.Write(ref skpv, null);
                    // The thread only passes window creation to the dispatcher, while this method
                    // keeps polling on the calling thread.
                    Thread task = new Thread(NewTimerWindow);
                    task.Start();
                    //跟续等待控压完成
                    do
                    {
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }

                        // Leaves on Pausing, RedoCalCurrentPoint, CalPreviousPoint or
                        // CalNextPoint; Stopping returns.
                        if (!(ProgramStatus != TestProgramStatus.Pausing
                            && ProgramStatus != TestProgramStatus.RedoCalCurrentPoint
                            && ProgramStatus != TestProgramStatus.CalPreviousPoint)
                            || ProgramStatus == TestProgramStatus.CalNextPoint)
                            break;

                        DispatcherSleeper.Sleep(0.2);
                        if (RealControllerValue != null && !RealControllerValue.IsFault)
                        {
                            // 有些控压设备出现控压后，目标压力为0，实际有大压力输出，这时测试程序已经判定达到压力，停止刷新界面，直到100秒后出现控压错误提示，
                            if (RealControllerValue.ControlMode == PressureControlMode.Control ||
                                RealControllerValue.ControlMode == PressureControlMode.Control)
                                PressureControllerControlState = true;
                            //如果标准器压力为空，继续等待
                            try
                            {
                                // Without a reference reading, continue jumps to the while test
                                // and keeps waiting.
                                if (RealReferencePressure == null || RealReferencePressure == Pressure.Empty)
                                {
                                    continue;
                                }
                                // iError is the relative deviation of the reference from the hold
                                // pressure. A hold of 200 with a reference of 197 gives 0.015,
                                // inside the 2% band, which starts the timer. Staying inside the
                                // band for more than KeepDuration times 5 seconds ends holding.
                                double iError = (keepPressure - RealReferencePressure).P / keepPressure.P;
                                if (Math.Abs(iError) < 0.02)
                                {
                                    if (!beginJudgeReferDevice)
                                    {
                                        timeBegin = System.DateTime.Now;
                                        beginJudgeReferDevice = true;
                                    }
                                    if ((System.DateTime.Now - timeBegin).TotalSeconds > ((SphygmomanometerCalibrationProfile)CalibrationProfile).KeepDuration * 5)
                                        break;//标准器压力在工作控制压力FU%以内则认为维压成功（写死的数字）
                                }
                                else
                                {
                                    // Outside the band, an overshoot past 2% in the hold direction
                                    // ends holding: a hold of 200 stops at 204 or more, a hold of
                                    // -50 at -51 or less. Any other excursion resets the in-band
                                    // timer.
                                    if (keepPressure.P > 0 && RealReferencePressure.P >= keepPressure.P * 1.02)
                                        break;
                                    if (keepPressure.P < 0 && RealReferencePressure.P <= keepPressure.P * 1.02)
                                        break;
                                    beginJudgeReferDevice = false;//当完成维压后，压力偏差有大的偏移，则重置判断条件
                                }
                            }
                            catch
                            {
                            }
                            // The stable flag follows the controller; haveJudgePressure is set on
                            // the first stable reading and cleared when stability is lost.
                            PressureControllerStableState = RealControllerValue.StableState;
                            //启动残压计时器
                            if (PressureControllerStableState && !haveJudgePressure)
                            {
                                haveJudgePressure = true;
                                if (!beginJudgeReferDevice)
                                    timeJudge = DateTime.Now;
                            }
                            else if (!PressureControllerStableState)
                            {
                                haveJudgePressure = false;
                            }
                        }
                        //残压计时面板结束维压后退出
                    } while (IsKeepPressureViewPending());
                    #endregion
                }
                else
                {
                    // With no real controller, the operator is shown the hold pressure in a
                    // message on the dispatcher, and this method does not wait.
                    this.DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowInfo(
                            ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION")
                            , string.Format(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PLEASEHANDLEKEEPPRESSURETEST"), keepPressure.ToString()));
                    });
                }
                
            }
        }
        /// <summary>
        /// 初始化维压对应的残压计时窗口
        /// </summary>
        public void NewTimerWindow()
        {
            // Builds the countdown window on the dispatcher and seeds its seconds with
            // KeepDuration. It publishes the window in skpv before ShowDialog, which holds this
            // dispatcher call until the window closes.
            this.DispatcherInvoke(() =>
            {
                var view = new Cal2.Wpf.Modules.SphygmomanometerTestProgram.Views.SphygmomanometerKeepPressureView();
                view.countSecond = ((SphygmomanometerCalibrationProfile)CalibrationProfile).KeepDuration;
                Volatile.Write(ref skpv, view);
                view.ShowDialog();
            });
        }

        /// <summary>
        /// Holding continues while no window has been published yet, or while the window still
        /// reports IsKeepPressure.
        /// </summary>
        private bool IsKeepPressureViewPending()
        {
            var view = Volatile.Read(ref skpv);
            return view == null || view.IsKeepPressure;
        }
    }
}
