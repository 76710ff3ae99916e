/*
 * Calibrates pressure switches by driving a pressure controller through each set point of the
 * calibration profile while watching every unit under test, and records the reference pressure at
 * which each switch changes state. CalibrationProcess picks one of three paths. The first lets a
 * controller that measures switches itself work through a background command queue. The second has
 * the operator confirm each value in a dialog. The third is an automatic slow sweep, run either as
 * one up-and-down pass per cycle or as several cycles at each point. Reader methods started
 * through ReadUUTLiveData keep each panel's SwitchValue current from multimeters, a parallel
 * collector or a multiplex switch, and the sweep polls those values through IsAllSwitchActioned.
 * ProgramStatus is shared by these threads: every loop checks it for Pausing and Stopping, and
 * BeforeCalibrationProcess must run before the sweep because it creates ZERO_PRESSURE and
 * VACUUM_PRESSURE.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows;
using Cal2.Device.Base;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.UserPlugin;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.Entities;
using Cal2.Wpf.Modules.TestProgramBase.Utils;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
#endregion


namespace Cal2.Wpf.Modules.PressureSwitchTestProgram.ViewModels
{
    /// <summary>
    /// The pressure switch test program.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("ISO17025_Cal2PressureSwitchTestProgramVM")]
    public class ISO17025_GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        #region "Properties:"
        /// <summary>
        /// Gets the view.
        /// </summary>
        /// <value>The view.</value>
        private string _View;
        /// <summary>
        /// Returns the view key assigned once in the constructor; there is no setter, so the key
        /// cannot change after construction.
        /// </summary>
        public override string View
        {
            get { return _View; }
        }

        /// <summary>
        /// The SwitchHelper is a calculation tool for pressure
        /// </summary>
        private PressureSwitchSignalTestProgramHelper _SwitchHelper = null;

        /// <summary>
        /// The StrokeHelper is a calculation tool for pressure switch stroke
        /// </summary>
        private PressureSwitchSignalStrokeHelper _StrokeHelper = null;

        /// <summary>
        /// Panels the operator has confirmed on the manual path. The manual loop repeats until this
        /// list holds every panel, and OpenDataInputPanel skips its members. It is created only
        /// when the manual path starts.
        /// </summary>
        private List<ISO17025_PressureSwitchTestPanelViewModel> _ActionedPressureSwitchTestPanels;

        /// <summary>
        /// Zero in the profile's unit, assigned in BeforeCalibrationProcess. It is the target used
        /// at start when the reference pressure lies inside the span of the set points, so the
        /// ascending pass begins below every point.
        /// </summary>
        private Pressure ZERO_PRESSURE { get; set; }

        /// <summary>
        /// Minus 85 kPa converted to the profile's unit and rounded to the controller's decimals,
        /// assigned in BeforeCalibrationProcess. For a profile in bar this gives -0.85.
        /// CalibrateHighLowSetpoint offers it as one of the far targets.
        /// </summary>
        private Pressure VACUUM_PRESSURE { get; set; }

        /// <summary>
        /// Initialised once from the global pressure-switch settings when the view model is
        /// created; later changes to the global value do not reach an existing instance.
        /// </summary>
        private bool _IsOnlyShowOriginalData =
            GlobalParam.Instance.PressureSwitch.IsOnlyShowOriginalData;

        /// <summary>
        /// Gets or sets a value indicating whether this instance
        ///  is only show original data.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is only show original data; otherwise, <c>false</c>.
        /// </value>
        public bool IsOnlyShowOriginalData
        {
            get { return _IsOnlyShowOriginalData; }
            // Stored through SetPropertyValue with the property's name, the pattern this class
            // uses for bindable values.
            set { SetPropertyValue(ref _IsOnlyShowOriginalData, value, "IsOnlyShowOriginalData"); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance Can Manual control pressure.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance [can control adjust pressure]; otherwise, <c>false</c>.
        /// </value>
        public override bool CanManualControlPressure
        {
            // Fixed to false, so this program never offers manual pressure control, whatever the
            // controller's state.
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the pause button visibility.
        /// </summary>
        /// <value>The pause button visibility.</value>
        public override Visibility PauseButtonVisibility
        {
            get { return _PauseButtonVisibility; }
            // The setter ignores the value it is given.
            set
            {
                // Every assignment is replaced with Collapsed, so the pause button stays hidden
                // whatever a caller passes.
                value = Visibility.Collapsed;
                SetPropertyValue(ref _PauseButtonVisibility, value,
                    "PauseButtonVisibility");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can cal previous point.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can cal previous point; otherwise, <c>false</c>.
        /// </value>
        public override bool CanCalPreviousPoint
        {
            // Stepping back to an earlier point is never allowed; the sweep always decides the
            // point order itself.
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can cal next point.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can cal next point; otherwise, <c>false</c>.
        /// </value>
        public override bool CanCalNextPoint
        {
            // Stepping forward to the next point is never allowed either; points advance only
            // inside the calibration loops.
            get { return false; }
        }

        public override bool EnableCollection
        {
            get
            {
                // Collection is enabled only while the adjustment panel is shown, which means the
                // manual path. In every other mode the getter reports false, whatever the base
                // holds.
                if (IsShowAdjustmentControllerPanel)
                {
                    return base.EnableCollection;
                }
                else
                {
                    return false;
                }
            }
            // The base value is copied into a local so that SetPropertyValue can compare it,
            // assign it and notify under this property's name. The result is then written back to
            // the base, which keeps the actual storage.
            set
            {
                bool tempValue = base.EnableCollection;
                SetPropertyValue(ref tempValue, value, "EnableCollection");
                base.EnableCollection = tempValue;
            }
        }

        /// <summary>
        /// Multiplier applied to a tolerance to get the approach distance passed to
        /// TryGetSlewRateLowNearPressure. For example, a tolerance of 0.5 gives a distance of 1.0
        /// in the profile's units.
        /// </summary>
        private const double THRESHOLD_COEFFICIENT = 2;

        #endregion

        /// <summary>
        /// The switch helper receives a reference back to this program, and the stroke helper is
        /// taken from it, so both work on the same program state.
        /// </summary>
        public ISO17025_GeneralTestProgramViewModel()
        {
            _View = "Cal2UI_PressureTestProgram_ISO17025_PressureSwitchTestProgramView";
            IsSwitch = true;
            _SwitchHelper = new PressureSwitchSignalTestProgramHelper { TestProgram = this };
            _StrokeHelper = _SwitchHelper.StrokeHelper;
        }

        #region "Methods"

        /// <summary>
        /// Progresses the of calibration.
        /// </summary>
        public override void CalibrationProcess()
        {
            try
            {
                // The status is set before clearing starts; CatchProgramStatus and the reader
                // loops react to changes of this value.
                ProgramStatus = TestProgramStatus.Calibrating;
                // Clears every cycle-by-point cell of every panel before a run, so values from an
                // earlier run cannot mix in. The indexer takes the cycle first and the point
                // second, and the cast assumes every panel holds ISO17025_PressureSwitch_TestData.
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    for (int j = 0; j < CalibrationProfile.TestProgramPoints.Count; j++)
                    {
                        for (int k = 0; k < CycleCount; k++)
                        {
                            (UUTTestPanels[i].UUTTestData as ISO17025_PressureSwitch_TestData)[k, j].ClearTestData();
                        }
                    }
                }

                // The controller auto-measure path is used only when the profile is a
                // PressureSwitchCalibrationProfile with its calibration-mode configuration
                // switched off; see IsUseControllerAutoCalibrate.
                if (IsUseControllerAutoCalibrate)
                {
                    // Only panels whose WorkingMultimeter is the pressure controller itself take
                    // part, because on this path the controller measures the switch. The cast is
                    // followed by a member access, so every panel must be of this panel type.
                    List<ISO17025_PressureSwitchTestPanelViewModel> validTestPanels = UUTTestPanels.Select(p => p as ISO17025_PressureSwitchTestPanelViewModel).Where(p => p.WorkingMultimeter == WorkingPressureController).ToList();
                    // With a real, non-virtual multiplex switch, panels whose channel number is
                    // not valid are dropped as well.
                    if (WorkingPressureMultiplexSwitch != null && !WorkingPressureMultiplexSwitch.CommInstance.IsVirtualed)
                    {
                        validTestPanels = validTestPanels.Where(p => p.IsValidChannelNum).ToList();
                    }
                    // Every chosen panel is reset before the first one runs, so no panel starts
                    // with a switch state left from an earlier run.
                    validTestPanels.ForEach(p => { p.ResetSwitchStatus(); });
                    // Panels are calibrated one after another. With a real multiplex switch, the
                    // channel is switched first and IsCollectingData is raised, because the
                    // per-panel reader thread skips panels without that flag.
                    foreach (ISO17025_PressureSwitchTestPanelViewModel testPanel in validTestPanels)
                    {
                        if (WorkingPressureMultiplexSwitch != null && !WorkingPressureMultiplexSwitch.CommInstance.IsVirtualed)
                        {
                            SetPressureMultiplexSwitchChannel(testPanel);
                            testPanel.IsCollectingData = true;
                        }
                        // A false result ends the whole process without setting Finished. This
                        // happens for a null panel, or when the command-handling thread had
                        // already ended by the time the panel finished.
                        if (!StartPressureControllerCalibrationProcess(testPanel))
                            return;
                        if (WorkingPressureMultiplexSwitch != null && !WorkingPressureMultiplexSwitch.CommInstance.IsVirtualed)
                        {
                            testPanel.IsCollectingData = false;
                        }
                        // A pause is honoured between panels. A stop breaks out of the loop, after
                        // which the status is still set to Finished.
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            SetPauseStatus();
                        }
                        if (ProgramStatus == TestProgramStatus.Stopping)
                            break;
                    }
                }
                else
                {
                    #region add diff
                    // diff becomes the widest tolerance among all panels, each read with NaN
                    // arguments. The single-process sweep uses 0.1×diff as its closeness threshold
                    // and 2×diff as its approach distance. It starts at 0, so if no panel reports
                    // a positive tolerance it stays 0.
                    double diff = 0.0;

                    for (int upIndex = 0; upIndex < UUTTestPanels.Count; upIndex++)
                    {
                        double tempDiff = ((PressureSwitchInfo)UUTTestPanels[upIndex].UUTInfo).GetTolerance(double.NaN, double.NaN);
                        if (tempDiff > diff)
                            diff = tempDiff;
                    }
                    // Cleared first, so a profile that is not a PressureSwitchCalibrationProfile
                    // always takes the automatic path.
                    IsShowAdjustmentControllerPanel = false;
                    PressureSwitchCalibrationProfile ct = CalibrationProfile as PressureSwitchCalibrationProfile;

                    if (ct != null)
                    {
                        IsShowAdjustmentControllerPanel = ct.IsManual;
                        if (!IsShowAdjustmentControllerPanel)
                        {
                            // The null-conditional chain yields null when there is no controller
                            // or no communication instance, and null differs from false. So the
                            // manual panel is shown when the controller is missing, has no
                            // instance, or is virtual.
                            if (WorkingPressureController?.CommInstance?.IsVirtualed != false)
                            {
                                IsShowAdjustmentControllerPanel = true;
                            }
                        }
                    }
                    // False means the sweep was stopped, timed out or a controller command failed;
                    // in that case the status is not moved to Finished.
                    if (!ProcessWithDifferentialGap(diff))
                        return;
                    #endregion
                }

                ProgramStatus = TestProgramStatus.Finished;
            }
            catch (Exception exception)
            {
                // Exceptions raised while finishing or stopping are swallowed without logging;
                // only those raised during an active run are logged. The status is left unchanged
                // in both cases.
                if ((ProgramStatus != TestProgramStatus.Finished) &&
                    (ProgramStatus != TestProgramStatus.Stopped) &&
                    (ProgramStatus != TestProgramStatus.Stopping))
                {
                    Cal2Logger.Instance.Exception(exception);
                }
            }
        }

        /// <summary>
        /// Runs the manual or the automatic switch sweep. It returns false when the run is stopped,
        /// when a wait times out or when a controller command fails, and true when every point and
        /// cycle is done.
        /// </summary>
        private bool ProcessWithDifferentialGap(double diff)
        {
            #region check status
            // Fixed to false, so every `!isManualSwitch` test below passes and only the controller
            // checks decide whether pressure is driven.
            bool isManualSwitch = false;
            #endregion

            IPressureController pressureController = WorkingPressureController?.CommInstance as IPressureController;
            bool needBackTo0Pressure = true;
            // Low-speed pausing and resuming on the manual path is done only with a real
            // IPressureController; with none, or a virtual one, the switch is just observed.
            if (pressureController == null || pressureController.IsVirtualed)
            {
                needBackTo0Pressure = false;
            }

            //按压力控制器读取开关值
            int checkShakeTimes = 5;
            // Anti-shake settings: a switch must keep its actioned state through 5 checks 500 ms
            // apart, about 2.5 s, before the sweep accepts it.
            TimeSpan checkShakePeriod = TimeSpan.FromMilliseconds(500);
            // Out targets for IsAllSwitchActioned, one for rising and one for falling passes; they
            // are filled on each poll and are not read again in this method.
            Dictionary<ISO17025_PressureSwitchTestPanelViewModel,
                SwitchValue>
                asc_SwitchPanel_ActionedSwitchValue = null;
            Dictionary<ISO17025_PressureSwitchTestPanelViewModel,
                SwitchValue>
                desc_SwitchPanel_ActionedSwitchValue = null;

            #region 手动SwitchTest

            // Manual path. Because isManualSwitch is false, this depends only on whether the
            // adjustment panel is shown.
            if (IsShowAdjustmentControllerPanel && !isManualSwitch)
            {
                //循环次数，控制所有压力开关在设定点上的开关动作状态
                _ActionedPressureSwitchTestPanels = new List<ISO17025_PressureSwitchTestPanelViewModel>();
                // The confirmed list is rebuilt here, so confirmations from an earlier manual run
                // do not count.
                ProgramStatus = TestProgramStatus.Calibrating;

                GetWorkingSolutionDevice(CurrentSetPoint);
                ResetAllSwitchStatus(PressureSwitchTestStroke.Unknown);
                // Each pass visits every panel. The pass repeats until every panel is confirmed,
                // and test mode leaves at once.
                do
                {
                    if (SystemTestDevice.IsTestMode)
                    {
                        break;
                    }
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return false;
                    }
                    // Stopping is checked before every panel so that a stop takes effect within
                    // one panel's work.
                    for (var index = 0; index < UUTTestPanels.Count; index++)
                    {
                        var pstpvm = UUTTestPanels[index] as ISO17025_PressureSwitchTestPanelViewModel;
                        if (SystemTestDevice.IsTestMode)
                        {
                            break;
                        }
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return false;
                        }
                        #region 未配置表(没有开关测量功能)
                        // A panel with no multimeter, when neither a parallel collector nor a
                        // multiplex switch is enabled, cannot report its switch. It is counted as
                        // confirmed without a dialog.
                        if ((pstpvm.WorkingMultimeter == null) &&
                            !EnabledParallelCollector && !EnabledPressureMultiplexSwitch)
                        {
                            if (!_ActionedPressureSwitchTestPanels.Contains(pstpvm))
                                _ActionedPressureSwitchTestPanels.Add(pstpvm);
                            continue;
                        }
                        #endregion

                        #region 计算压力

                        SwitchValue actionedSwitchValue = null;
                        bool waitResult = true;
                        TimeSpan timeout = TimeSpan.FromMilliseconds(100);

                        // Debounce: the switch must report actioned, then still be actioned after
                        // the controller is paused for 500 ms. If it has reverted, the controller
                        // resumes and i is set to 0. The loop's increment then makes the next pass
                        // i=1.
                        for (int i = 0; i < checkShakeTimes; i++)
                        {
                            // Timeout and period are both 100 ms, so the condition is checked
                            // about twice. If the switch has not actioned by then, the panel is
                            // skipped for this pass.
                            if (!WaitRealReferencePressureUntil(
                                        p => pstpvm.IsSwitchActioned(out actionedSwitchValue), timeout, timeout))
                            {
                                waitResult = false;
                                break;
                            }

                            // 轻微移动，保证是动作值，而不是抖动值
                            // 排除偶然情况
                            if (needBackTo0Pressure)
                            {
                                // The controller is paused so the pressure holds while the state
                                // is re-checked; otherwise a pressure still moving could make a
                                // bounce look like a real action.
                                PauseLowSpeedControl(pressureController);
                            }
                            Thread.Sleep(checkShakePeriod);

                            if (!pstpvm.IsSwitchActioned(out actionedSwitchValue))
                            {
                                if (needBackTo0Pressure)
                                {
                                    ContinueLowSpeedControl(pressureController);
                                }
                                // reset retry condition
                                i = 0;
                            }
                        }

                        // A panel that did not action within the short window is retried on the
                        // next pass of the outer loop.
                        if (!waitResult) continue;
                        #endregion

                        // A panel already confirmed is not asked again. This also stops a second
                        // dialog for a switch that stays actioned.
                        if (_ActionedPressureSwitchTestPanels.Contains(pstpvm)) continue;
                        // Asks the operator to confirm or enter the action value. The outer loop
                        // ends early only when that is confirmed, the panel's data is valid and
                        // every panel is now confirmed.
                        var tp = ShowInputSwitchActionInfoDialog(pstpvm);
                        // 确认保存
                        if (tp &&
                            IsValidTestData(pstpvm, _ActionedPressureSwitchTestPanels) &&
                            _ActionedPressureSwitchTestPanels.Count ==
                            UUTTestPanels.Count)
                        {
                            break;
                        }

                        // 当次不能通过，需要重新手动开关设置开关
                        ResetSwitchStatus(pstpvm);
                        // The panel's switch reading was re-armed just above, and the controller
                        // resumes so the pressure moves on to the next action.
                        if (needBackTo0Pressure)
                        {
                            ContinueLowSpeedControl(pressureController);
                        }

                        // 打开对话框，需要等待设置开关动作点
                        Thread.Sleep(100);
                    }
                }
                // Ends only when every panel is confirmed; with one panel that never gets
                // confirmed, the loop keeps going until Stopping or test mode.
                while (_ActionedPressureSwitchTestPanels.Count !=
                       UUTTestPanels.Count);
            }
            #endregion

            #region 自动SwitchTest
            else
            {
                // Single-process mode: each cycle rises through all points from low to high, then
                // falls from high to low. The other mode finishes every cycle at one point before
                // moving to the next.
                if ((CalibrationProfile is
                    PressureSwitchCalibrationProfile) &&
                   (CalibrationProfile as
                    PressureSwitchCalibrationProfile)
                    .IsOneProcess)
                {
                    #region 单次流程
                    ResetAllSwitchStatus(PressureSwitchTestStroke.Unknown);

                    var tempRange = CalibrationProfile.Range;
                    var unit = tempRange.Unit.Name;
                    // Every cycle repeats the full rise and fall. CycleIndex is 1-based because
                    // IsAllSwitchActioned subtracts one when it writes data.
                    for (var cycle = 0; cycle < CycleCount; cycle++)
                    {
                        // PointIndex -1 marks that no point is active yet; ResetAllSwitchStatus
                        // reads PointIndex to choose its case.
                        CycleIndex = cycle + 1;
                        PointIndex = -1;

                        ProgramStatus = TestProgramStatus.Calibrating;

                        #region 上电时把压力从大气变化到0压力
                        // If the reference currently lies between the lowest and highest set
                        // point, it is driven to zero at middle rate. The run then waits, up to
                        // the default 5 minutes, until it leaves that span. For points 2, 4 and 6
                        // bar and a reference of 3 bar, the target is 0 and the wait ends below 2.
                        var powerCalPoints =
                            CalibrationProfile.TestProgramPoints.Select(
                                p => p.SetPoint).ToList();
                        var activeRange = new PressureRange(
                            powerCalPoints.Min(), powerCalPoints.Max(), unit);
                        if (activeRange.Contains(RealReferencePressure))
                        {
                            if (!SetSlewrate(SlewRateMode.Middle))
                                return false;
                            var targetPressure = ZERO_PRESSURE;
                            if (!SetTargetPressure(targetPressure))
                                return false;
                            if (!WaitRealReferencePressureUntil(
                                        p => (!activeRange.Contains(p))))
                            {
                                return false;
                            }
                        }

                        #endregion

                        #region 首先上升压力到最高压力
                        // The ascending stroke is computed from the reference where it now stands,
                        // relative to the set points.
                        var realRefPressure0 = RealReferencePressure;
                        var currentStroke0 = _StrokeHelper.CalculateStrokeInfo(TestStroke.Asc, realRefPressure0.P, powerCalPoints);
                        CurrentStroke = currentStroke0;
                        CurrentStroke = currentStroke0;
                        // A pause is honoured here, before any pressure is driven for this cycle.
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            SetPauseStatus();
                        }

                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return false;
                        }
                        #endregion

                        #region 计算上拉需要的诊断值的压力

                        // One slot per point, NaN until the rising pass stores that point's action
                        // pressure. The falling pass then starts each point from this stored
                        // value.
                        var diagnoseCalbratePoint = new List<double>();
                        for (int i = 0; i < CalibrationProfile.TestProgramPoints.Count; i++)
                        {
                            diagnoseCalbratePoint.Add(double.NaN);
                        }

                        #region 修改CurrentStroke为Pos
                        // Recomputed from the previous stroke object with an explicit ascending
                        // direction before the points are visited.
                        currentStroke0 = _StrokeHelper.CalculateStrokeInfo(TestStroke.Asc, currentStroke0);
                        CurrentStroke = currentStroke0;
                        #endregion
                        #endregion

                        #region 按照压力升序有低到高顺序输出设定点值
                        // Rising pass over the points in the order they appear in the profile.
                        for (var index = 0;
                                 index < CalibrationProfile.TestProgramPoints.Count; index++)
                        {
                            PointIndex = index;
                            // A reference to the profile's own point object (`as` only yields
                            // references). Widening its change-rate range below therefore changes
                            // the profile point itself.
                            var currentSetPointAsSwitch =
                                CalibrationProfile.TestProgramPoints[index] as SwitchCalibrationPointInfo;
                            if (ProgramStatus == TestProgramStatus.Pausing)
                            {
                                SetPauseStatus();
                            }
                            if (ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return false;
                            }
                            ProgramStatus = TestProgramStatus.Calibrating;
                            CurrentSetPoint = CalibrationProfile.TestProgramPoints[index];

                            #region 将测试开关压力数据加载到UI上
                            for (int k = 0; k < UUTTestPanels.Count; k++)
                            {
                                var uutTestData = UUTTestPanels[k].UUTTestData as ISO17025_PressureSwitch_TestData;
                                // The source data is laid out point by point, with one cell per
                                // cycle. For CycleCount 3, point 2 and cycle 1, the cell is 2×3+1
                                // = 7.
                                UUTTestPanels[k].SelectedPressureSetPointData = uutTestData.SourcePressureData[index * CycleCount + cycle];
                            }
                            #endregion

                            // If a pause arrives here, the index is stepped back so the loop
                            // increment returns to the same point. The pause itself is then taken
                            // at the top of the loop.
                            if (ProgramStatus == TestProgramStatus.Pausing)
                            {
                                index--;
                                continue;
                            }

                            // Picks the devices used for this set point before any pressure is
                            // driven.
                            GetWorkingSolutionDevice(CurrentSetPoint);
                            Pressure fromPressure = Pressure.Empty;
                            Pressure targetPressure = Pressure.Empty;
                            bool isRetryControl = false;
                            // Repeats while the operator chooses to widen the change-rate range
                            // after the pressure overshot its target.
                            do
                            {
                                isRetryControl = false;
                                #region 根据设定点计算压力值
                                ResetAllSwitchStatus(currentStroke0);
                                // Without a real controller, the state flags are only cleared and
                                // no pressure is driven; detection then relies on pressure applied
                                // by other means.
                                if (WorkingPressureController == null || WorkingPressureController.CommInstance.IsVirtualed ||
                                    isManualSwitch)
                                {
                                    PressureControllerStableState = false;
                                    PressureControllerControlState = false;
                                }
                                else
                                {
                                    #region 控制压力到设定点附近

                                    // Fast approach: the rate is set to middle and the target is
                                    // placed short of the set point by up to 2×diff, as the stroke
                                    // helper computes it.
                                    if (!SetSlewrate(SlewRateMode.Middle))
                                        return false;

                                    _StrokeHelper.TryGetSlewRateLowNearPressure(out targetPressure, currentStroke0, CurrentSetPoint.SetPoint, diff * THRESHOLD_COEFFICIENT, CalibrationProfile.Range);

                                    // With custom change-rate ranges, the target becomes the near
                                    // end of this point's ChangeRateLow to ChangeRateHigh range
                                    // when the helper finds one.
                                    if (CalibrationProfile is PressureSwitchCalibrationProfile)
                                    {
                                        var psCalibProfile = CalibrationProfile as PressureSwitchCalibrationProfile;
                                        if (psCalibProfile.IsCustomChangeRateRange)
                                        {
                                            if (CalibrationProfile.TestProgramPoints[index] is SwitchCalibrationPointInfo switchCalibrationPointInfo)
                                            {
                                                var customRange = new PressureRange(switchCalibrationPointInfo.ChangeRateLow, switchCalibrationPointInfo.ChangeRateHigh, unit);
                                                Pressure changeRateNearPressure = Pressure.Empty;
                                                if (_StrokeHelper.TryGetStrokeNearEndPressure(out changeRateNearPressure, currentStroke0, customRange))
                                                {
                                                    targetPressure = changeRateNearPressure;
                                                }
                                            }
                                        }
                                    }

                                    PressureControllerMeasureValue tempPressureControllerLiveData;
                                    SetTargetPressure(targetPressure);
                                    Thread.Sleep(100);
                                    // One live reading is taken after a 100 ms pause and converted
                                    // to the profile's unit, so that RealControllerValue is
                                    // comparable with the set points.
                                    tempPressureControllerLiveData =
                                            (WorkingPressureController.CommInstance as IPressureController)
                                                .GetPressureControllerLiveData();
                                    // 单位转换为与校准规程相同单位；若相同单位不影响结果
                                    tempPressureControllerLiveData.CurrentPressure =
                                        new Pressure(
                                            UnitConverter.TransferUnit(
                                                tempPressureControllerLiveData.
                                                    CurrentPressure.P, tempPressureControllerLiveData.CurrentPressure.Unit, CalibrationProfile.Range.Unit), CalibrationProfile.Range.Unit.Name);

                                    RealControllerValue = tempPressureControllerLiveData;
                                    // This wait has no timeout. It ends when the controller is
                                    // stable or the reference is within 0.1×diff of the target, in
                                    // test mode, or on Stopping.
                                    while (true)
                                    {
                                        if (SystemTestDevice.IsTestMode)
                                        {
                                            break;
                                        }
                                        if (ProgramStatus == TestProgramStatus.Stopping)
                                        {
                                            return false;
                                        }
                                        if (_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureCloseToTarget(targetPressure, 0.1 * diff))
                                        {
                                            break;
                                        }
                                        Thread.Sleep(100);
                                    }

                                    #endregion
                                }
                                #endregion

                                #region 缓慢升高压力

                                // 重新设置开关动作状态
                                ResetAllSwitchStatus(PressureSwitchTestStroke.Unknown);
                                if ((WorkingPressureController != null) &&
                                    !WorkingPressureController.CommInstance.
                                         IsVirtualed && !isManualSwitch)
                                {
                                    // Slow ramp: the rate switches to low so that switch actions
                                    // are caught with small pressure steps.
                                    if (!SetSlewrate(SlewRateMode.Low))
                                        return false;

                                    // At the last point the far target is chosen from the range
                                    // ends and the upper limit given by
                                    // PressureRangeUpperTargetPressureHandle, then adjusted for
                                    // vacuum.
                                    if (index == CalibrationProfile.TestProgramPoints.Count - 1)
                                    {
                                        var higherPressure = PressureRangeUpperTargetPressureHandle();
                                        var diagnoseCalibratePoint = new List<double>() { CalibrationProfile.Range.Down.P, CalibrationProfile.Range.Up.P, higherPressure.P };
                                        _StrokeHelper.TryGetSlewRateLowFarPressure(out targetPressure, currentStroke0, RealReferencePressure.P, diagnoseCalibratePoint, CalibrationProfile.Range.Unit.Name);
                                        targetPressure = VacuumTargetPressureHandle(targetPressure);
                                    }
                                    else
                                    {
                                        //计算诊断值(设定点不是最后一个时使用测试点与后一个测试点的中间值)
                                        var setPressure = new Pressure((CalibrationProfile.TestProgramPoints[index].SetPoint + CalibrationProfile.TestProgramPoints[index + 1].SetPoint) / 2, CalibrationProfile.TestProgramPoints[index].Unit);
                                        // Between points, the midpoint with the next set point is
                                        // offered as a far target. For set points 4 and 6 bar, 5
                                        // bar is a candidate.
                                        var diagnoseCalibratePoint = new List<double>() { CalibrationProfile.Range.Down.P, CalibrationProfile.Range.Up.P, setPressure.P };
                                        _StrokeHelper.TryGetSlewRateLowFarPressure(out targetPressure, currentStroke0, RealReferencePressure.P, diagnoseCalibratePoint, CalibrationProfile.Range.Unit.Name);
                                    }

                                    // A custom change-rate range overrides the computed far target
                                    // with its far end.
                                    if (CalibrationProfile is PressureSwitchCalibrationProfile)
                                    {
                                        var psCalibProfile = CalibrationProfile as PressureSwitchCalibrationProfile;
                                        if (psCalibProfile.IsCustomChangeRateRange)
                                        {
                                            if (CalibrationProfile.TestProgramPoints[index] is SwitchCalibrationPointInfo switchCalibrationPointInfo)
                                            {
                                                var customRange = new PressureRange(switchCalibrationPointInfo.ChangeRateLow, switchCalibrationPointInfo.ChangeRateHigh, unit);
                                                Pressure changeRateFaraway = Pressure.Empty;
                                                if (_StrokeHelper.TryGetStrokeFarEndPressure(out changeRateFaraway, currentStroke0, customRange))
                                                {
                                                    targetPressure = changeRateFaraway;
                                                }
                                            }
                                        }
                                    }
                                    // Final adjustment for zero; the start pressure is kept so the
                                    // wait below can detect that the pressure has moved.
                                    targetPressure = ZeroTargetPressureHandle(targetPressure);
                                    fromPressure = RealReferencePressure;
                                    SetTargetPressureLowSpeed(pressureController, targetPressure, currentStroke0);
                                    // Confirms that the ramp has started. It waits until the
                                    // controller is no longer stable or the reference has moved
                                    // more than 0.1×diff from the start, and fails the sweep after
                                    // 5 minutes.
                                    if (!WaitRealReferencePressureUntil(
                                                p => (!_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureFarFromSource(fromPressure, 0.1 * diff))))
                                    {
                                        return false;
                                    }
                                }
                                // Each tuple holds a check and its last result, so that after the
                                // wait the code knows which of the two conditions ended it.
                                var isAllSwitchActioned = new ReferenceTuple<IsAllSwitchActionedWithSwitchValueAntiShakeHandleHandle, bool>(IsAllSwitchActionedAntiShake, false);
                                var isRealPressureWentThroughTarget = new ReferenceTuple<Func<Pressure, Pressure, bool>, bool>(_SwitchHelper.IsRealReferencePressureWentThroughTarget, false);

                                // Ends when every switch has actioned and passed the anti-shake
                                // test, or when the reference has passed the target. A 5-minute
                                // timeout or a stop returns false.
                                bool isFinished = WaitRealReferencePressureUntil(
                                    p =>
                                    {
                                        // 当所有的开关动作才算成功
                                        isAllSwitchActioned.Item2 = isAllSwitchActioned.Item1(pressureController, checkShakeTimes, checkShakePeriod, out asc_SwitchPanel_ActionedSwitchValue);
                                        if (isAllSwitchActioned.Item2)
                                        {
                                            return true;
                                        }
                                        //当实际值跳过目标值时不再进行这个方向测试
                                        isRealPressureWentThroughTarget.Item2 = isRealPressureWentThroughTarget.Item1(fromPressure, targetPressure);
                                        if (isRealPressureWentThroughTarget.Item2)
                                        {
                                            return true;
                                        }
                                        return false;
                                    });

                                if (!isFinished)
                                {
                                    return false;
                                }
                                // 真实值跳过目标值
                                if (isRealPressureWentThroughTarget.Item2)
                                {
                                    // The pressure passed the target before all switches actioned.
                                    // The ramp is paused and the operator may widen the range. A
                                    // yes scales the range by 1.5 on the point and repeats the
                                    // attempt.
                                    PauseLowSpeedControl(pressureController);
                                    // 给用户一次重新设置开关变化速率范围的机会
                                    AskForModifyChangeRateRange(out isRetryControl, ref currentSetPointAsSwitch);
                                }
                                #endregion
                            } while (isRetryControl);
                            //读取开关动作时的值
                            var actionedValues = GetSwitchActionValues();
                            // Stores the action pressure of largest magnitude seen on the rise for this
                            // point, sign kept. The falling pass (line 790) uses it as the starting
                            // target, so the descent begins just past where the switches tripped.
                            diagnoseCalbratePoint[index] = actionedValues.OrderByDescending(v => Math.Abs(v)).First();

                            // A pause after a point makes the same point run again from its
                            // approach.
                            if (ProgramStatus == TestProgramStatus.Pausing)
                            {
                                index--;
                                continue;
                            }
                        }
                        #endregion

                        #region 缓慢下降压力
                        // Falling pass: the stroke turns descending and the points are visited
                        // from the last to the first.
                        currentStroke0 = _StrokeHelper.CalculateStrokeInfo(TestStroke.Desc, currentStroke0);
                        CurrentStroke = currentStroke0;

                        for (var index = CalibrationProfile.TestProgramPoints.Count - 1;
                        index >= 0; index--)
                        {
                            PointIndex = index;
                            // The same profile point object as on the rising pass, so a range
                            // widened there is already in effect here.
                            var currentSetPointAsSwitch =
                                CalibrationProfile.TestProgramPoints[index] as SwitchCalibrationPointInfo;
                            if (ProgramStatus == TestProgramStatus.Pausing)
                            {
                                SetPauseStatus();
                            }
                            if (ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return false;
                            }
                            #region 将测试开关压力数据加载到UI上
                            ProgramStatus = TestProgramStatus.Calibrating;
                            CurrentSetPoint = CalibrationProfile.TestProgramPoints[index];

                            // Loads the same cell layout as the rising pass: the point index times
                            // CycleCount, plus the cycle.
                            for (int k = 0; k < UUTTestPanels.Count; k++)
                            {
                                var uutTestData = UUTTestPanels[k].UUTTestData as ISO17025_PressureSwitch_TestData;
                                UUTTestPanels[k].SelectedPressureSetPointData = uutTestData.SourcePressureData[index * CycleCount + cycle];
                            }
                            #endregion

                            // On a pause, the index is stepped up so the loop decrement returns to
                            // this point.
                            if (ProgramStatus == TestProgramStatus.Pausing)
                            {
                                index++;
                                continue;
                            }
                            GetWorkingSolutionDevice(CurrentSetPoint);
                            Pressure fromPressure = Pressure.Empty;
                            Pressure targetPressure = Pressure.Empty;
                            bool isRetryControl = false;

                            // For low-type points with work-pressure control enabled, the pressure
                            // is first raised at middle rate to the point's WorkPressure. The
                            // stroke is then set back to descending, so the fall toward the reset
                            // starts from the working pressure.
                            if ((CalibrationProfile.TestProgramPoints[index] as SwitchCalibrationPointInfo).Type == PressureSwitchSetPointControlType.Low)
                            {
                                if (GlobalParam.Instance.PressureSwitch.IsControlWorkPressure)
                                {

                                    if ((WorkingPressureController != null) &&
                                        !WorkingPressureController.CommInstance.
                                             IsVirtualed && !isManualSwitch)
                                    {
                                        if (!SetSlewrate(SlewRateMode.Middle))
                                            return false;
                                        currentStroke0 = _StrokeHelper.CalculateStrokeInfo(TestStroke.Asc, currentStroke0);
                                        CurrentStroke = currentStroke0;

                                        targetPressure = new Pressure((CalibrationProfile.TestProgramPoints[index] as SwitchCalibrationPointInfo).WorkPressure, CalibrationProfile.Range.Unit.Name);

                                        PressureControllerMeasureValue tempPressureControllerLiveData;
                                        SetTargetPressure(targetPressure);
                                        Thread.Sleep(100);
                                        tempPressureControllerLiveData =
                                             (WorkingPressureController.CommInstance as IPressureController)
                                                 .GetPressureControllerLiveData();
                                        // 单位转换为与校准规程相同单位；若相同单位不影响结果
                                        tempPressureControllerLiveData.CurrentPressure =
                                            new Pressure(
                                                UnitConverter.TransferUnit(
                                                    tempPressureControllerLiveData.
                                                        CurrentPressure.P, tempPressureControllerLiveData.CurrentPressure.Unit,
                                                    CalibrationProfile.Range.Unit), CalibrationProfile.Range.Unit.Name);

                                        RealControllerValue = tempPressureControllerLiveData;
                                        while (true)
                                        {
                                            if (SystemTestDevice.IsTestMode)
                                            {
                                                break;
                                            }
                                            if (ProgramStatus == TestProgramStatus.Stopping)
                                            {
                                                return false;
                                            }
                                            if (_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureCloseToTarget(targetPressure, 0.1 * diff))
                                            {
                                                break;
                                            }
                                            Thread.Sleep(100);
                                        }
                                        currentStroke0 = _StrokeHelper.CalculateStrokeInfo(TestStroke.Desc, currentStroke0);
                                        CurrentStroke = currentStroke0;
                                    }
                                }
                            }
                            // Same retry structure as the rising pass; the stroke is re-applied to
                            // the switch reset on every attempt.
                            do
                            {
                                isRetryControl = false;
                                ResetAllSwitchStatus(currentStroke0);
                                #region 根据设定点计算压力值
                                if (WorkingPressureController == null || WorkingPressureController.CommInstance.IsVirtualed ||
                                    isManualSwitch)
                                {
                                    PressureControllerStableState = false;
                                    PressureControllerControlState = false;
                                }
                                else
                                {
                                    #region 控制压力到上行时的开关动作值

                                    if (!SetSlewrate(SlewRateMode.Middle))
                                        return false;

                                    // The descent starts from the action pressure recorded for
                                    // this point on the way up, rounded to the controller's
                                    // decimals. A recorded 4.12345 with 3 decimals becomes 4.123.
                                    targetPressure = new Pressure(DecimalDigitsRound.RoundDouble(diagnoseCalbratePoint[index], PressureControllerDigitDecimals), CalibrationProfile.Range.Unit.Name);

                                    PressureControllerMeasureValue tempPressureControllerLiveData;
                                    SetTargetPressure(targetPressure);
                                    Thread.Sleep(100);
                                    tempPressureControllerLiveData =
                                            (WorkingPressureController.CommInstance as IPressureController)
                                                .GetPressureControllerLiveData();
                                    // 单位转换为与校准规程相同单位；若相同单位不影响结果
                                    tempPressureControllerLiveData.CurrentPressure =
                                        new Pressure(
                                            UnitConverter.TransferUnit(
                                                tempPressureControllerLiveData.
                                                    CurrentPressure.P, tempPressureControllerLiveData.CurrentPressure.Unit, CalibrationProfile.Range.Unit), CalibrationProfile.Range.Unit.Name);

                                    RealControllerValue = tempPressureControllerLiveData;
                                    while (true)
                                    {
                                        if (SystemTestDevice.IsTestMode)
                                        {
                                            break;
                                        }
                                        if (ProgramStatus == TestProgramStatus.Stopping)
                                        {
                                            return false;
                                        }
                                        if (_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureCloseToTarget(targetPressure, 0.1 * diff))
                                        {
                                            break;
                                        }
                                        Thread.Sleep(100);
                                    }

                                    #endregion
                                }
                                #endregion

                                #region 缓慢降下压力

                                // 重新设置开关动作状态
                                ResetAllSwitchStatus(PressureSwitchTestStroke.Unknown);
                                if ((WorkingPressureController != null) &&
                                    !WorkingPressureController.CommInstance.
                                         IsVirtualed && !isManualSwitch)
                                {
                                    if (!SetSlewrate(SlewRateMode.Low))
                                        return false;

                                    // At the first point the far target comes from the range ends
                                    // and the upper-limit pressure. For other points it is the
                                    // midpoint with the previous set point: 4 and 2 bar give 3.
                                    if (index == 0)
                                    {
                                        var higherPressure = PressureRangeUpperTargetPressureHandle();
                                        var diagnoseCalibratePoint = new List<double>() { CalibrationProfile.Range.Down.P, CalibrationProfile.Range.Up.P, higherPressure.P };
                                        _StrokeHelper.TryGetSlewRateLowFarPressure(out targetPressure, currentStroke0, RealReferencePressure.P, diagnoseCalibratePoint, CalibrationProfile.Range.Unit.Name);
                                        targetPressure = VacuumTargetPressureHandle(targetPressure);
                                    }
                                    else
                                    {
                                        //计算诊断值(设定点不是第一个时降压使用测试点与前一个测试点的中间值)
                                        var setPressure = new Pressure((CalibrationProfile.TestProgramPoints[index].SetPoint + CalibrationProfile.TestProgramPoints[index - 1].SetPoint) / 2, CalibrationProfile.TestProgramPoints[index].Unit);
                                        var diagnoseCalibratePoint = new List<double>() { CalibrationProfile.Range.Down.P, CalibrationProfile.Range.Up.P, setPressure.P };
                                        _StrokeHelper.TryGetSlewRateLowFarPressure(out targetPressure, currentStroke0, RealReferencePressure.P, diagnoseCalibratePoint, CalibrationProfile.Range.Unit.Name);
                                    }
                                    if (CalibrationProfile is PressureSwitchCalibrationProfile)
                                    {
                                        var psCalibProfile = CalibrationProfile as PressureSwitchCalibrationProfile;
                                        if (psCalibProfile.IsCustomChangeRateRange)
                                        {

                                            if (CalibrationProfile.TestProgramPoints[index] is SwitchCalibrationPointInfo switchCalibrationPointInfo)
                                            {
                                                var customRange = new PressureRange(switchCalibrationPointInfo.ChangeRateLow, switchCalibrationPointInfo.ChangeRateHigh, unit);
                                                Pressure changeRateFaraway = Pressure.Empty;
                                                if (_StrokeHelper.TryGetStrokeFarEndPressure(out changeRateFaraway, currentStroke0, customRange))
                                                    targetPressure = changeRateFaraway;
                                            }
                                        }
                                    }
                                    targetPressure = ZeroTargetPressureHandle(targetPressure);
                                    fromPressure = RealReferencePressure;
                                    SetTargetPressureLowSpeed(pressureController, targetPressure, currentStroke0);
                                    if (!WaitRealReferencePressureUntil(
                                                p => (!_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureFarFromSource(fromPressure, 0.1 * diff))))
                                    {
                                        return false;
                                    }
                                }
                                // Uses the falling-direction dictionary; apart from that, the wait
                                // logic matches the rising pass.
                                var isAllSwitchActioned = new ReferenceTuple<IsAllSwitchActionedWithSwitchValueAntiShakeHandleHandle, bool>(IsAllSwitchActionedAntiShake, false);
                                var isRealPressureWentThroughTarget = new ReferenceTuple<Func<Pressure, Pressure, bool>, bool>(_SwitchHelper.IsRealReferencePressureWentThroughTarget, false);

                                bool isFinished = WaitRealReferencePressureUntil(
                                    p =>
                                    {
                                        // 当所有的开关动作才算成功
                                        isAllSwitchActioned.Item2 = isAllSwitchActioned.Item1(pressureController, checkShakeTimes, checkShakePeriod, out desc_SwitchPanel_ActionedSwitchValue);
                                        if (isAllSwitchActioned.Item2)
                                        {
                                            return true;
                                        }
                                        //当实际值跳过目标值时不再进行这个方向测试
                                        isRealPressureWentThroughTarget.Item2 = isRealPressureWentThroughTarget.Item1(fromPressure, targetPressure);
                                        if (isRealPressureWentThroughTarget.Item2)
                                        {
                                            return true;
                                        }

                                        return false;
                                    });

                                if (!isFinished)
                                {
                                    return false;
                                }
                                // 真实值跳过目标值
                                if (isRealPressureWentThroughTarget.Item2)
                                {
                                    // An overshoot on the way down offers the same widening of the
                                    // range as on the way up.
                                    PauseLowSpeedControl(pressureController);

                                    // 给用户一次重新设置开关变化速率范围的机会
                                    AskForModifyChangeRateRange(out isRetryControl, ref currentSetPointAsSwitch);
                                }
                                #endregion
                            } while (isRetryControl);

                            // A pause re-runs this point. Otherwise every panel assigns and
                            // recalculates its data after each falling point.
                            if (ProgramStatus == TestProgramStatus.Pausing)
                            {
                                index++;
                                continue;
                            }
                            else
                            {
                                for (int k = 0; k < UUTTestPanels.Count; k++)
                                {
                                    var panel = UUTTestPanels[k];
                                    var testData = panel.UUTTestData;
                                    testData.AssignmentData();
                                    testData.Calculate();
                                }
                            }
                        }
                        #endregion
                    }

                    #endregion
                }
                else
                {
                    #region 如果不是单次流程就实施每个设置点都多个往返
                    var tempRange = CalibrationProfile.Range;
                    string unitString = tempRange.Unit.Name;
                    //这里不诊断判断,诊断值取0
                    double controlDiff = 0;
                    // controlDiff starts at 0 and is set from each point's own SetPointTolerance,
                    // not from the panel-wide diff.
                    ResetAllSwitchStatus(PressureSwitchTestStroke.Unknown);

                    #region 上电时把压力从大气变化到0压力
                    // Same start-up step as the single-process mode: leave the set-point span by
                    // driving toward zero, if the reference lies inside it.
                    List<double> calPoints = CalibrationProfile.TestProgramPoints.Select(p => p.SetPoint).ToList();
                    var activeRange = new PressureRange(calPoints.Min(), calPoints.Max(), unitString);
                    if (activeRange.Contains(RealReferencePressure))
                    {
                        if (!SetSlewrate(SlewRateMode.Middle))
                            return false;
                        var targetPressure = ZERO_PRESSURE;
                        if (!SetTargetPressure(targetPressure))
                            return false;
                        if (!WaitRealReferencePressureUntil(
                                    p => (!activeRange.Contains(p))))
                        {
                            return false;
                        }
                    }
                    var realRefPressure = RealReferencePressure;
                    var currentStroke0 = _StrokeHelper.CalculateStrokeInfo(TestStroke.Asc, realRefPressure.P, calPoints);
                    CurrentStroke = currentStroke0;
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return false;
                    }
                    #endregion

                    #region 按照压力升序，有低到高顺序输出设定点值
                    // pointIndex is advanced by hand: after a successful high/low point, and at
                    // the end of each point.
                    for (int pointIndex = 0; pointIndex < CalibrationProfile.TestProgramPoints.Count;)
                    {
                        PointIndex = pointIndex;
                        // CycleIndex -1 until the cycle loop starts, so nothing is written to a
                        // cycle cell during the approach.
                        CycleIndex = -1;
                        var swcpi = CalibrationProfile.TestProgramPoints[pointIndex] as SwitchCalibrationPointInfo;
                        // The tolerance of this point alone scales its approach distance (×2) and
                        // its closeness threshold (×0.1).
                        controlDiff = swcpi.SetPointTolerance;

                        #region 显示设定点提示
                        ProgramStatus = TestProgramStatus.Calibrating;
                        bool needToSetMultiplexSwitchChannel = true;
                        // A multiplex device counted as ITestPressureSwitchOfBELLEMEX needs the
                        // operator prompt only when it counts its own channels.
                        if (needToSetMultiplexSwitchChannel)
                        {
                            if (WorkingPressureMultiplexSwitch?.CommInstance is ITestPressureSwitchOfBELLEMEX)
                            {
                                if (WorkingPressureMultiplexSwitch?.CommInstance is IPressureSwitchOfChannelCount temp && temp.IsAutoGetChannelCount)
                                {
                                    needToSetMultiplexSwitchChannel = true;
                                }
                                else
                                {
                                    needToSetMultiplexSwitchChannel = false;
                                }
                            }
                        }
                        // The operator is told which point comes next: its 1-based number, value
                        // and unit. HighAndLow points do not get this message.
                        if (needToSetMultiplexSwitchChannel && swcpi.Type != PressureSwitchSetPointControlType.HighAndLow)
                        {
                            DispatcherInvoke(() =>
                                {
                                    string msg =
                                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CHANGESETPOINT"), pointIndex + 1,
                                            CalibrationProfile.TestProgramPoints[pointIndex].SetPoint,
                                            CalibrationProfile.TestProgramPoints[pointIndex].Unit);
                                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), msg);
                                });
                        }

                        #endregion
                        CurrentSetPoint = CalibrationProfile.TestProgramPoints[pointIndex];
                        GetWorkingSolutionDevice(CurrentSetPoint);
                        // A HighAndLow point is handed to CalibrateHighLowSetpoint. On success the
                        // loop moves on. On failure, pause and stop are checked, and if neither
                        // applies the same point falls through to the single-set-point sweep
                        // below.
                        if (CurrentSetPoint is PressureSwitchHighLowCalibrationPointInfo highLowPointInfo && highLowPointInfo.Type == PressureSwitchSetPointControlType.HighAndLow && !isManualSwitch)
                        {
                            if (CalibrateHighLowSetpoint(highLowPointInfo))
                            {
                                pointIndex++;
                                continue;
                            }
                            if (ProgramStatus == TestProgramStatus.Pausing)
                            {
                                SetPauseStatus();
                            }
                            if (ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return false;
                            }
                        }

                        Pressure fromPressure = Pressure.Empty;
                        Pressure targetPressure = Pressure.Empty;
                        bool isRetryControl = false;

                        // Before the approach, the stroke is set to ascending for this point.
                        currentStroke0 = _StrokeHelper.CalculateStrokeInfo(TestStroke.Asc, currentStroke0);
                        CurrentStroke = currentStroke0;

                        #region 根据设定点计算压力值
                        if (WorkingPressureController == null || WorkingPressureController.CommInstance.IsVirtualed ||
                            isManualSwitch)
                        {
                            PressureControllerStableState = false;
                            PressureControllerControlState = false;
                        }
                        else
                        {
                            #region 控制压力到设定点附近

                            if (!SetSlewrate(SlewRateMode.Middle))
                                return false;

                            _StrokeHelper.TryGetSlewRateLowNearPressure(out targetPressure, currentStroke0, CurrentSetPoint.SetPoint, controlDiff * THRESHOLD_COEFFICIENT, CalibrationProfile.Range);
                            if (CalibrationProfile is PressureSwitchCalibrationProfile)
                            {
                                var psCalibProfile = CalibrationProfile as PressureSwitchCalibrationProfile;
                                if (psCalibProfile.IsCustomChangeRateRange)
                                {
                                    if (CalibrationProfile.TestProgramPoints[pointIndex] is SwitchCalibrationPointInfo switchCalibrationPointInfo)
                                    {
                                        var customRange = new PressureRange(switchCalibrationPointInfo.ChangeRateLow, switchCalibrationPointInfo.ChangeRateHigh, unitString);
                                        Pressure changeRateNearPressure = Pressure.Empty;
                                        if (_StrokeHelper.TryGetStrokeNearEndPressure(out changeRateNearPressure, currentStroke0, customRange))
                                        {
                                            targetPressure = changeRateNearPressure;
                                        }
                                    }
                                }
                            }
                            // Two waits are needed: the first proves the controller began moving,
                            // the second that it has settled or come close. Without the first, a
                            // controller still stable at the old pressure would pass the second at
                            // once.
                            fromPressure = RealReferencePressure;
                            SetTargetPressure(targetPressure);
                            if (!WaitRealReferencePressureUntil(
                                p => (!_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureFarFromSource(fromPressure, controlDiff * 0.1))))
                            {
                                return false;
                            }
                            if (!WaitRealReferencePressureUntil(
                                p => (_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureCloseToTarget(targetPressure, controlDiff * 0.1))))
                            {
                                return false;
                            }
                            #endregion
                        }
                        #endregion

                        // Every cycle at this point runs a rise to the set action followed by a
                        // fall to the reset.
                        for (int cycle = 0; cycle < CycleCount; cycle++)
                        {
                            CycleIndex = cycle + 1;
                            if (ProgramStatus == TestProgramStatus.Pausing)
                            {
                                SetPauseStatus();
                            }
                            if (ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return false;
                            }
                            ProgramStatus = TestProgramStatus.Calibrating;
                            #region 将测试开关压力数据加载到UI上
                            for (int k = 0; k < UUTTestPanels.Count; k++)
                            {
                                var uutTestData = UUTTestPanels[k].UUTTestData as ISO17025_PressureSwitch_TestData;
                                UUTTestPanels[k].SelectedPressureSetPointData = uutTestData.SourcePressureData[pointIndex * CycleCount + cycle];
                            }
                            #endregion

                            // A pause repeats the current cycle once it has ended.
                            if (ProgramStatus == TestProgramStatus.Pausing)
                            {
                                cycle--;
                                continue;
                            }

                            GetWorkingSolutionDevice(CurrentSetPoint);
                            isRetryControl = false;
                            currentStroke0 = _StrokeHelper.CalculateStrokeInfo(TestStroke.Asc, currentStroke0);
                            CurrentStroke = currentStroke0;
                            // Re-arms each switch before the rise, so the first action detected
                            // belongs to this cycle.
                            ResetAllSwitchStatus(currentStroke0);
                            do
                            {
                                isRetryControl = false;
                                #region 缓慢上行到开关动作

                                if ((WorkingPressureController != null) &&
                                    !WorkingPressureController.CommInstance.
                                         IsVirtualed && !isManualSwitch)
                                {
                                    if (!SetSlewrate(SlewRateMode.Low))
                                        return false;

                                    // The far target for the rise comes from the range ends and
                                    // the upper-limit pressure, then is adjusted for vacuum and
                                    // zero.
                                    var higherPressure = PressureRangeUpperTargetPressureHandle();
                                    var diagnoseCalibratePoint = new List<double>() { CalibrationProfile.Range.Down.P, CalibrationProfile.Range.Up.P, higherPressure.P };
                                    _StrokeHelper.TryGetSlewRateLowFarPressure(out targetPressure, currentStroke0, RealReferencePressure.P, diagnoseCalibratePoint, unitString);
                                    targetPressure = VacuumTargetPressureHandle(targetPressure);

                                    if (CalibrationProfile is PressureSwitchCalibrationProfile)
                                    {
                                        var psCalibProfile = CalibrationProfile as PressureSwitchCalibrationProfile;
                                        if (psCalibProfile.IsCustomChangeRateRange)
                                        {

                                            if (CalibrationProfile.TestProgramPoints[pointIndex] is SwitchCalibrationPointInfo switchCalibrationPointInfo)
                                            {
                                                var customRange = new PressureRange(switchCalibrationPointInfo.ChangeRateLow, switchCalibrationPointInfo.ChangeRateHigh, unitString);
                                                Pressure changeRateFaraway = Pressure.Empty;
                                                if (_StrokeHelper.TryGetStrokeFarEndPressure(out changeRateFaraway, currentStroke0, customRange))
                                                {
                                                    targetPressure = changeRateFaraway;
                                                }
                                            }
                                        }
                                    }
                                    targetPressure = ZeroTargetPressureHandle(targetPressure);
                                    fromPressure = RealReferencePressure;
                                    SetTargetPressureLowSpeed(pressureController, targetPressure, currentStroke0);
                                    if (!WaitRealReferencePressureUntil(
                                            p => (!_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureFarFromSource(fromPressure, controlDiff * 0.1))))
                                    {
                                        return false;
                                    }
                                }
                                var isAllSwitchActioned = new ReferenceTuple<IsAllSwitchActionedWithSwitchValueAntiShakeHandleHandle, bool>(IsAllSwitchActionedAntiShake, false);
                                var isRealPressureWentThroughTarget = new ReferenceTuple<Func<Pressure, Pressure, bool>, bool>(_SwitchHelper.IsRealReferencePressureWentThroughTarget, false);

                                bool isFinished = WaitRealReferencePressureUntil(
                                    p =>
                                    {
                                        // 当所有的开关动作才算成功
                                        isAllSwitchActioned.Item2 = isAllSwitchActioned.Item1(pressureController, checkShakeTimes, checkShakePeriod, out asc_SwitchPanel_ActionedSwitchValue);
                                        if (isAllSwitchActioned.Item2)
                                        {
                                            return true;
                                        }
                                        //当实际值跳过目标值时不再进行这个方向测试
                                        isRealPressureWentThroughTarget.Item2 = isRealPressureWentThroughTarget.Item1(fromPressure, targetPressure);
                                        if (isRealPressureWentThroughTarget.Item2)
                                        {
                                            return true;
                                        }
                                        return false;
                                    });
                                if (!isFinished)
                                {
                                    return false;
                                }
                                // 真实值跳过目标值
                                if (isRealPressureWentThroughTarget.Item2)
                                {
                                    PauseLowSpeedControl(pressureController);

                                    // 给用户一次重新设置开关变化速率范围的机会
                                    AskForModifyChangeRateRange(out isRetryControl, ref swcpi);
                                }
                                // After a widened range, the pressure is first brought back near
                                // the set point at middle rate, so the next slow rise starts from
                                // below the action again.
                                if (isRetryControl)
                                {
                                    #region 重新控制压力到设定点附近
                                    if (WorkingPressureController == null || WorkingPressureController.CommInstance.IsVirtualed ||
                                        isManualSwitch)
                                    {
                                        PressureControllerStableState = false;
                                        PressureControllerControlState = false;
                                    }
                                    else
                                    {
                                        if (!SetSlewrate(SlewRateMode.Middle))
                                            return false;
                                        _StrokeHelper.TryGetSlewRateLowNearPressure(out targetPressure, currentStroke0, CurrentSetPoint.SetPoint, controlDiff * THRESHOLD_COEFFICIENT, CalibrationProfile.Range);
                                        if (CalibrationProfile is PressureSwitchCalibrationProfile)
                                        {
                                            var psCalibProfile = CalibrationProfile as PressureSwitchCalibrationProfile;
                                            if (psCalibProfile.IsCustomChangeRateRange)
                                            {
                                                if (CalibrationProfile.TestProgramPoints[pointIndex] is SwitchCalibrationPointInfo switchCalibrationPointInfo)
                                                {
                                                    var customRange = new PressureRange(switchCalibrationPointInfo.ChangeRateLow, switchCalibrationPointInfo.ChangeRateHigh, unitString);
                                                    Pressure changeRateNearPressure = Pressure.Empty;
                                                    if (_StrokeHelper.TryGetStrokeNearEndPressure(out changeRateNearPressure, currentStroke0, customRange))
                                                    {
                                                        targetPressure = changeRateNearPressure;
                                                    }
                                                }
                                            }
                                        }
                                        fromPressure = RealReferencePressure;
                                        SetTargetPressure(targetPressure);
                                        if (!WaitRealReferencePressureUntil(
                                            p => (!_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureFarFromSource(fromPressure, controlDiff * 0.1))))
                                        {
                                            return false;
                                        }
                                        if (!WaitRealReferencePressureUntil(
                                            p => (_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureCloseToTarget(targetPressure, controlDiff * 0.1))))
                                        {
                                            return false;
                                        }
                                    }
                                    #endregion
                                }
                                #endregion
                            } while (isRetryControl);

                            // The reference at the moment the rise ended is kept; the
                            // work-pressure detour below returns to it.
                            var actionedPressure = RealReferencePressure;
                            #region 低点有工作压力时要先到工作压力，再回到动作压力
                            // For low-type points with work-pressure control, the pressure rises
                            // to the rounded WorkPressure, then comes back to the kept pressure
                            // before the slow fall.
                            if ((CalibrationProfile.TestProgramPoints[pointIndex] as SwitchCalibrationPointInfo).Type == PressureSwitchSetPointControlType.Low)
                            {
                                if (GlobalParam.Instance.PressureSwitch.IsControlWorkPressure)
                                {
                                    if ((WorkingPressureController != null) &&
                                        !WorkingPressureController.CommInstance.
                                             IsVirtualed && !isManualSwitch)
                                    {
                                        if (!SetSlewrate(SlewRateMode.Middle))
                                            return false;
                                        currentStroke0 = _StrokeHelper.CalculateStrokeInfo(TestStroke.Asc, currentStroke0);
                                        CurrentStroke = currentStroke0;

                                        targetPressure = new Pressure(DecimalDigitsRound.RoundDouble((CalibrationProfile.TestProgramPoints[pointIndex] as SwitchCalibrationPointInfo).WorkPressure, PressureControllerDigitDecimals), unitString);
                                        fromPressure = RealReferencePressure;
                                        SetTargetPressure(targetPressure);
                                        if (!WaitRealReferencePressureUntil(
                                            p => (!_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureFarFromSource(fromPressure, controlDiff * 0.1))))
                                        {
                                            return false;
                                        }
                                        if (!WaitRealReferencePressureUntil(
                                            p => (_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureCloseToTarget(targetPressure, controlDiff * 0.1))))
                                        {
                                            return false;
                                        }

                                        currentStroke0 = _StrokeHelper.CalculateStrokeInfo(TestStroke.Desc, currentStroke0);
                                        CurrentStroke = currentStroke0;

                                        targetPressure = actionedPressure;
                                        fromPressure = RealReferencePressure;
                                        SetTargetPressure(targetPressure);
                                        if (!WaitRealReferencePressureUntil(
                                            p => (!_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureFarFromSource(fromPressure, controlDiff * 0.1))))
                                        {
                                            return false;
                                        }
                                        if (!WaitRealReferencePressureUntil(
                                            p => (_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureCloseToTarget(targetPressure, controlDiff * 0.1))))
                                        {
                                            return false;
                                        }
                                    }
                                }
                            }
                            #endregion

                            #region 缓慢下降压力到开关复位
                            // The fall toward the reset begins at the pressure the rise ended at,
                            // or where the work-pressure detour returned.
                            currentStroke0 = _StrokeHelper.CalculateStrokeInfo(TestStroke.Desc, currentStroke0);
                            CurrentStroke = currentStroke0;
                            ResetAllSwitchStatus(currentStroke0);

                            do
                            {
                                isRetryControl = false;
                                if ((WorkingPressureController != null) &&
                                    !WorkingPressureController.CommInstance.
                                         IsVirtualed && !isManualSwitch)
                                {
                                    if (!SetSlewrate(SlewRateMode.Low))
                                        return false;
                                    // This overload takes the profile range instead of a list of
                                    // candidates.
                                    _StrokeHelper.TryGetSlewRateLowFarPressure(out targetPressure, currentStroke0, RealReferencePressure.P, CalibrationProfile.Range);
                                    targetPressure = VacuumTargetPressureHandle(targetPressure);
                                    if (CalibrationProfile is PressureSwitchCalibrationProfile)
                                    {
                                        var psCalibProfile = CalibrationProfile as PressureSwitchCalibrationProfile;
                                        if (psCalibProfile.IsCustomChangeRateRange)
                                        {

                                            if (CalibrationProfile.TestProgramPoints[pointIndex] is SwitchCalibrationPointInfo switchCalibrationPointInfo)
                                            {
                                                var customRange = new PressureRange(switchCalibrationPointInfo.ChangeRateLow, switchCalibrationPointInfo.ChangeRateHigh, unitString);
                                                Pressure changeRateFaraway = Pressure.Empty;
                                                if (_StrokeHelper.TryGetStrokeFarEndPressure(out changeRateFaraway, currentStroke0, customRange))
                                                {
                                                    targetPressure = changeRateFaraway;
                                                }
                                            }
                                        }
                                    }
                                    targetPressure = ZeroTargetPressureHandle(targetPressure);
                                    fromPressure = RealReferencePressure;
                                    SetTargetPressureLowSpeed(pressureController, targetPressure, currentStroke0);
                                    if (!WaitRealReferencePressureUntil(
                                            p => (!_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureFarFromSource(fromPressure, controlDiff * 0.1))))
                                    {
                                        return false;
                                    }
                                }

                                var isAllSwitchActioned = new ReferenceTuple<IsAllSwitchActionedWithSwitchValueAntiShakeHandleHandle, bool>(IsAllSwitchActionedAntiShake, false);
                                var isRealPressureWentThroughTarget = new ReferenceTuple<Func<Pressure, Pressure, bool>, bool>(_SwitchHelper.IsRealReferencePressureWentThroughTarget, false);
                                bool isFinished = WaitRealReferencePressureUntil(
                                    p =>
                                    {
                                        // 当所有的开关动作才算成功
                                        isAllSwitchActioned.Item2 = isAllSwitchActioned.Item1(pressureController, checkShakeTimes, checkShakePeriod, out desc_SwitchPanel_ActionedSwitchValue);
                                        if (isAllSwitchActioned.Item2)
                                        {
                                            return true;
                                        }
                                        //当实际值跳过目标值时不再进行这个方向测试
                                        isRealPressureWentThroughTarget.Item2 = isRealPressureWentThroughTarget.Item1(fromPressure, targetPressure);
                                        if (isRealPressureWentThroughTarget.Item2)
                                        {
                                            return true;
                                        }
                                        return false;
                                    });

                                if (!isFinished)
                                {
                                    return false;
                                }
                                // 真实值跳过目标值
                                if (isRealPressureWentThroughTarget.Item2)
                                {
                                    PauseLowSpeedControl(pressureController);
                                    // 给用户一次重新设置开关变化速率范围的机会
                                    AskForModifyChangeRateRange(out isRetryControl, ref swcpi);
                                }
                                if (isRetryControl)
                                {
                                    #region 重新控制压力到设定点附近
                                    if (WorkingPressureController == null || WorkingPressureController.CommInstance.IsVirtualed ||
                                        isManualSwitch)
                                    {
                                        PressureControllerStableState = false;
                                        PressureControllerControlState = false;
                                    }
                                    else
                                    {
                                        if (!SetSlewrate(SlewRateMode.Middle))
                                            return false;
                                        _StrokeHelper.TryGetSlewRateLowNearPressure(out targetPressure, currentStroke0, CurrentSetPoint.SetPoint, controlDiff * THRESHOLD_COEFFICIENT, CalibrationProfile.Range);
                                        if (CalibrationProfile is PressureSwitchCalibrationProfile)
                                        {
                                            var psCalibProfile = CalibrationProfile as PressureSwitchCalibrationProfile;
                                            if (psCalibProfile.IsCustomChangeRateRange)
                                            {
                                                if (CalibrationProfile.TestProgramPoints[pointIndex] is SwitchCalibrationPointInfo switchCalibrationPointInfo)
                                                {
                                                    var customRange = new PressureRange(switchCalibrationPointInfo.ChangeRateLow, switchCalibrationPointInfo.ChangeRateHigh, unitString);
                                                    Pressure changeRateNearPressure = Pressure.Empty;
                                                    if (_StrokeHelper.TryGetStrokeNearEndPressure(out changeRateNearPressure, currentStroke0, customRange))
                                                    {
                                                        targetPressure = changeRateNearPressure;
                                                    }
                                                }
                                            }
                                        }
                                        fromPressure = RealReferencePressure;
                                        SetTargetPressure(targetPressure);
                                        if (!WaitRealReferencePressureUntil(
                                            p => (!_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureFarFromSource(fromPressure, controlDiff * 0.1))))
                                        {
                                            return false;
                                        }
                                        if (!WaitRealReferencePressureUntil(
                                            p => (_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureCloseToTarget(targetPressure, controlDiff * 0.1))))
                                        {
                                            return false;
                                        }
                                    }
                                    #endregion
                                }
                            } while (isRetryControl);
                            #endregion

                            #region 计算误差
                            // After every cycle, each panel assigns the new values and
                            // recalculates, so results are shown per cycle.
                            for (int k = 0; k < UUTTestPanels.Count; k++)
                            {
                                var panel = UUTTestPanels[k];
                                var testData = panel.UUTTestData;
                                testData.AssignmentData();
                                testData.Calculate();
                            }
                            #endregion
                        }

                        #region 每个设定点测试完后计算一次

                        // After the last cycle of a point, results are recalculated once more
                        // without a new assignment.
                        for (int k = 0; k < UUTTestPanels.Count; k++)
                        {
                            var panel = UUTTestPanels[k];
                            var testData = panel.UUTTestData;
                            testData.Calculate();
                        }
                        #endregion

                        pointIndex++;//往高端点走
                    }

                    #endregion
                    #endregion
                }
            }
            #endregion
            // Reached only when every loop has run to its end.
            return true;
        }

        /// <summary>
        /// Adjustment process: shows the switch actions while the pressure is adjusted manually.
        /// </summary>
        public override void AdjustmentProcess()
        {
            // Manual adjustment: the switch history is cleared, the switch list is shown while the
            // pressure is adjusted by hand, and the data is cleared again when the run stops.
            ProgramStatus = TestProgramStatus.Adjusting;
            for (int index = 0; index < UUTTestPanels.Count; index++)
            {
                var pstpvm = UUTTestPanels[index] as ISO17025_PressureSwitchTestPanelViewModel;
                // Clears the current value and the shown history, clears the latch in the
                // multimeter, and marks the parallel collector channel as not yet seen.
                pstpvm.SwitchValue = null;
                pstpvm.SwitchValueList = new ObservableCollection<SwitchActionValue>();

                if (pstpvm.WorkingMultimeter != null)
                {
                    IMultimeter tempDevice = pstpvm.WorkingMultimeter.CommInstance as IMultimeter;
                    tempDevice.ClearSwitchStatus();
                }

                if (EnabledParallelCollector)
                {
                    // First throws if the selected board has no channel at the selected position.
                    var tempChannel = pstpvm.SelectedParallelCollectorBoardParameterInfo.ChannelInfoList.Where(p => p.Positioin == pstpvm.SelectedParallelCollectorChannelParameterInfo.Positioin).First().ChannelDataInfo;
                    tempChannel.OriginalStatus = SwitchStatus.Unknown;
                }
            }

            //循环直至停止按钮被按下
            while (true)
            {
                // Polls every 100 ms until Stopping; no other status ends the loop.
                Thread.Sleep(100);

                if (ProgramStatus == TestProgramStatus.Stopping)
                    break;
                // The control flag follows whether the live controller reports Control mode; the
                // stable flag copies its stable state.
                if ((RealControllerValue.ControlMode == PressureControlMode.Control) || (RealControllerValue.ControlMode == PressureControlMode.Control))
                {
                    PressureControllerControlState = true;
                }
                else
                {
                    PressureControllerControlState = false;
                }
                PressureControllerStableState = RealControllerValue.StableState;

                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    var pstpvm = UUTTestPanels[i] as ISO17025_PressureSwitchTestPanelViewModel;
                    // Without a parallel collector, a panel needs a multimeter and a value that
                    // has occurred. With a collector, any value will do.
                    if (((pstpvm.WorkingMultimeter == null || pstpvm.SwitchValue == null || !pstpvm.SwitchValue.IsOccurred) && !EnabledParallelCollector) || pstpvm.SwitchValue == null)
                        continue;
                    // A history entry is added only when the switch's Status2 differs from the
                    // last entry, so repeated polls of one state add nothing.
                    if ((pstpvm.SwitchValueList.Count == 0) || (pstpvm.SwitchValueList[pstpvm.SwitchValueList.Count - 1].Status != pstpvm.SwitchValue.Status2))
                    {
                        DispatcherInvoke(() =>
                        {
                            // The entry's pressure is converted to the UUT's range unit and
                            // rounded. Entries are numbered from 1 in the order of the list.
                            var actionSourcePressure = Pressure.ConvertTo(pstpvm.SwitchValue.ActionPressure2, (pstpvm.UUTInfo as PressureGaugeInfo).Range.Unit);
                            pstpvm.SwitchValueList.Add(
                                new SwitchActionValue(
                                    pstpvm.SwitchValueList.Count + 1,
                                    pstpvm.SwitchValue.Status2,
                                    RoundPressureReferenceData(actionSourcePressure.P) + " " + actionSourcePressure.Unit));
                        });

                    }
                }
            }

            // After a stop, the same clearing as at the start runs, so the next run begins with no
            // latched states.
            for (int index = 0; index < UUTTestPanels.Count; index++)
            {
                var pstpvm = UUTTestPanels[index] as ISO17025_PressureSwitchTestPanelViewModel;
                pstpvm.SwitchValue = null;
                pstpvm.SwitchValueList = new ObservableCollection<SwitchActionValue>();
                if (pstpvm.WorkingMultimeter != null)
                {
                    IMultimeter tempDevice = pstpvm.WorkingMultimeter.CommInstance as IMultimeter;
                    tempDevice.ClearSwitchStatus();
                }
                if (EnabledParallelCollector)
                {
                    var tempChannel = pstpvm.SelectedParallelCollectorBoardParameterInfo.ChannelInfoList.Where(p => p.Positioin == pstpvm.SelectedParallelCollectorChannelParameterInfo.Positioin).First().ChannelDataInfo;
                    tempChannel.OriginalStatus = SwitchStatus.Unknown;
                }
            }
        }

        /// <summary>
        /// Calibrates a point that has both a high and a low set point. For each cycle it rises
        /// slowly to catch the high action, then falls slowly to catch the low one.
        /// </summary>
        private bool CalibrateHighLowSetpoint(PressureSwitchHighLowCalibrationPointInfo pointInfo)
        {
            #region 控制器不是真实设备(直接返回正确)
            // With no real controller it reports success at once, and the caller moves on without
            // collecting data for this point.
            if (WorkingPressureController == null || WorkingPressureController.CommInstance.IsVirtualed)
            {
                return true;
            }

            #endregion
            IPressureController pressureController = WorkingPressureController.CommInstance as IPressureController;
            // The controller's own set-point range supplies extra candidates for the far targets.
            var tempRange = pressureController.SetPointRange;
            var s = CalibrationProfile as PressureSwitchCalibrationProfile;
            var highSetPoint = pointInfo.HighSetPoint;
            var lowSetPoint = pointInfo.LowSetPoint;
            // PointIndex was set by the caller, and it selects this point's data cells.
            var index = PointIndex;
            var pressureRange = CalibrationProfile.Range;
            var unit = pressureRange.Unit.Name;

            double controlDiff = 0;
            Pressure targetPressure = Pressure.Empty;
            Pressure fromPressure = Pressure.Empty;

            //按压力控制器读取开关值
            int checkShakeTimes = 5;
            // Here the period is 1000 ms, so a switch must hold its state for 5 × 1 s, about 5 s,
            // before it is accepted.
            TimeSpan checkShakePeriod = TimeSpan.FromMilliseconds(1000);
            Dictionary<ISO17025_PressureSwitchTestPanelViewModel,
                SwitchValue>
                asc_SwitchPanel_ActionedSwitchValue = null;
            Dictionary<ISO17025_PressureSwitchTestPanelViewModel,
                SwitchValue>
                desc_SwitchPanel_ActionedSwitchValue = null;

            // Candidates for the slow ramp's far target: the profile range ends, the controller's
            // set-point range ends, and the vacuum pressure.
            var diagnoseCalbratePoint = new List<double>() { pressureRange.Down.P, pressureRange.Up.P, tempRange.Down.P, tempRange.Up.P, VACUUM_PRESSURE.P };

            #region 检查当前压力状态
            ResetAllSwitchStatus(PressureSwitchTestStroke.Unknown);
            ProgramStatus = TestProgramStatus.Calibrating;

            #region 上电时把压力从大气变化到0压力
            // If the reference lies between the two set points, it is driven to zero first, so the
            // rise starts below both.
            var activeRange = new PressureRange(highSetPoint, lowSetPoint, unit);
            if (activeRange.Contains(RealReferencePressure))
            {
                if (!SetSlewrate(SlewRateMode.Middle))
                    return false;
                targetPressure = ZERO_PRESSURE;
                if (!SetTargetPressure(targetPressure))
                    return false;
                if (!WaitRealReferencePressureUntil(
                                p => (!activeRange.Contains(p))))
                {
                    return false;
                }
            }

            #endregion
            #endregion

            #region 遍历测试指定压力值
            var refPressure = RealReferencePressure;
            // Stroke computed from the current reference relative to the two set points.
            var currentStroke0 = _StrokeHelper.CalculateStrokeInfo(TestStroke.Asc, refPressure.P, new List<double>() { lowSetPoint, highSetPoint });
            CurrentStroke = currentStroke0;
            for (int cycle = 0; cycle < CycleCount; cycle++)
            {
                CycleIndex = cycle + 1;
                // Selects this cycle's cell, at point × CycleCount + cycle, on every panel.
                for (int k = 0; k < UUTTestPanels.Count; k++)
                {
                    var uutTestData = UUTTestPanels[k].UUTTestData as ISO17025_PressureSwitch_TestData;
                    UUTTestPanels[k].SelectedPressureSetPointData = uutTestData.SourcePressureData[index * CycleCount + cycle];
                }

                #region 一次上拉对高设定值点单独测试
                // Despite its name, this is the retry flag for a widened range: true repeats the
                // current direction.
                bool isCurrentCycleActioned = false;
                currentStroke0 = _StrokeHelper.CalculateStrokeInfo(TestStroke.Asc, currentStroke0);
                CurrentStroke = currentStroke0;
                // The high set point's own tolerance scales the distances used for the rise.
                controlDiff = pointInfo.HighSetPointTolerance;
                ResetAllSwitchStatus(currentStroke0);

                do
                {
                    isCurrentCycleActioned = false;
                    if (!SetSlewrate(SlewRateMode.Middle))
                        return false;
                    // Approaches below the high set point by up to 2×tolerance at middle rate, or
                    // to the near end of the high range when custom ranges are on.
                    _StrokeHelper.TryGetSlewRateLowNearPressure(out targetPressure, currentStroke0, highSetPoint, controlDiff * THRESHOLD_COEFFICIENT, pressureRange);
                    if (s.IsCustomChangeRateRange)
                    {
                        var customRange = pointInfo.HighSetPointChangeRateRange;
                        Pressure changeRateNearPressure = Pressure.Empty;
                        if (_StrokeHelper.TryGetStrokeNearEndPressure(out changeRateNearPressure, currentStroke0, customRange))
                        {
                            targetPressure = changeRateNearPressure;
                        }
                    }
                    fromPressure = RealReferencePressure;
                    if (!SetTargetPressure(targetPressure))
                        return false;
                    // Waits first for movement and then for stability or closeness, as in the
                    // other approaches; either wait failing ends the point with false.
                    if (!WaitRealReferencePressureUntil(
                                p => (!_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureFarFromSource(fromPressure, controlDiff * 0.1))))
                    {
                        return false;
                    }
                    if (!WaitRealReferencePressureUntil(
                                p => (_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureCloseToTarget(targetPressure, controlDiff * 0.1))))
                    {
                        return false;
                    }
                    // Slow rise at low rate toward the far end, so the high action is caught.
                    if (!SetSlewrate(SlewRateMode.Low))
                        return false;

                    _StrokeHelper.TryGetSlewRateLowFarPressure(out targetPressure, currentStroke0, RealReferencePressure.P, diagnoseCalbratePoint, unit);
                    if (s.IsCustomChangeRateRange)
                    {
                        var customRange = pointInfo.HighSetPointChangeRateRange;
                        Pressure changeRateFaraway = Pressure.Empty;
                        if (_StrokeHelper.TryGetStrokeFarEndPressure(out changeRateFaraway, currentStroke0, customRange))
                        {
                            targetPressure = changeRateFaraway;
                        }
                    }
                    targetPressure = ZeroTargetPressureHandle(targetPressure);
                    fromPressure = RealReferencePressure;
                    // A failed low-speed command stops this point at once with false.
                    if (!SetTargetPressureLowSpeed(pressureController, targetPressure, currentStroke0))
                        return false;
                    if (!WaitRealReferencePressureUntil(
                                p => (!_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureFarFromSource(fromPressure, controlDiff * 0.1))))
                    {
                        return false;
                    }
                    // Success needs every switch to action with anti-shake. Passing the target
                    // offers to widen the high range.
                    var isAllSwitchActioned = new ReferenceTuple<IsAllSwitchActionedWithSwitchValueAntiShakeHandleHandle, bool>(IsAllSwitchActionedAntiShake, false);
                    var isRealPressureWentThroughTarget = new ReferenceTuple<Func<Pressure, Pressure, bool>, bool>(_SwitchHelper.IsRealReferencePressureWentThroughTarget, false);

                    bool isFinished = WaitRealReferencePressureUntil(
                        p =>
                        {
                            // 当所有的开关动作才算成功
                            isAllSwitchActioned.Item2 = isAllSwitchActioned.Item1(pressureController, checkShakeTimes, checkShakePeriod, out asc_SwitchPanel_ActionedSwitchValue);
                            if (isAllSwitchActioned.Item2)
                            {
                                return true;
                            }
                            //当实际值跳过目标值时不再进行这个方向测试
                            isRealPressureWentThroughTarget.Item2 = isRealPressureWentThroughTarget.Item1(fromPressure, targetPressure);
                            if (isRealPressureWentThroughTarget.Item2)
                            {
                                return true;
                            }
                            return false;
                        });
                    if (!isFinished)
                    {
                        return false;
                    }
                    // 真实值跳过目标值
                    if (isRealPressureWentThroughTarget.Item2)
                    {
                        // The overload with a stroke widens the high range on ascending strokes
                        // and the low range on descending ones.
                        PauseLowSpeedControl(pressureController);
                        // 给用户一次重新设置开关变化速率范围的机会
                        AskForModifyChangeRateRange(out isCurrentCycleActioned, ref pointInfo, currentStroke0);
                    }
                } while (isCurrentCycleActioned);
                #endregion

                #region 一次下拉对低设定值点单独测试
                // Falling part: the stroke turns descending and the low set point's tolerance and
                // range apply.
                currentStroke0 = _StrokeHelper.CalculateStrokeInfo(TestStroke.Desc, currentStroke0);
                CurrentStroke = currentStroke0;
                controlDiff = pointInfo.LowSetPointTolerance;
                ResetAllSwitchStatus(currentStroke0);
                do
                {
                    isCurrentCycleActioned = false;
                    if (!SetSlewrate(SlewRateMode.Middle))
                        return false;

                    // Approaches above the low set point by up to 2×tolerance before the slow
                    // fall.
                    _StrokeHelper.TryGetSlewRateLowNearPressure(out targetPressure, currentStroke0, lowSetPoint, controlDiff * THRESHOLD_COEFFICIENT, pressureRange);
                    if (s.IsCustomChangeRateRange)
                    {
                        var customRange = pointInfo.LowSetPointChangeRateRange;
                        Pressure changeRateNearPressure = Pressure.Empty;
                        if (_StrokeHelper.TryGetStrokeNearEndPressure(out changeRateNearPressure, currentStroke0, customRange))
                        {
                            targetPressure = changeRateNearPressure;
                        }
                    }
                    fromPressure = RealReferencePressure;
                    if (!SetTargetPressure(targetPressure))
                    {
                        return false;
                    }
                    if (!WaitRealReferencePressureUntil(
                                p => (!_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureFarFromSource(fromPressure, controlDiff * 0.1))))
                    {
                        return false;
                    }
                    if (!WaitRealReferencePressureUntil(
                                p => (_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureCloseToTarget(targetPressure, controlDiff * 0.1))))
                        return false;
                    if (!SetSlewrate(SlewRateMode.Low))
                        return false;
                    // Slow fall at low rate toward the far end from the same candidate list.
                    _StrokeHelper.TryGetSlewRateLowFarPressure(out targetPressure, currentStroke0, RealReferencePressure.P, diagnoseCalbratePoint, unit);
                    if (s.IsCustomChangeRateRange)
                    {
                        var customRange = pointInfo.LowSetPointChangeRateRange;
                        Pressure changeRateFaraway = Pressure.Empty;
                        if (_StrokeHelper.TryGetStrokeFarEndPressure(out changeRateFaraway, currentStroke0, customRange))
                        {
                            targetPressure = changeRateFaraway;
                        }
                    }
                    targetPressure = ZeroTargetPressureHandle(targetPressure);
                    fromPressure = RealReferencePressure;
                    if (!SetTargetPressureLowSpeed(pressureController, targetPressure, currentStroke0))
                    {
                        return false;
                    }
                    if (!WaitRealReferencePressureUntil(
                                p => (!_SwitchHelper.IsRealControllerStable() || _SwitchHelper.IsRealReferencePressureFarFromSource(fromPressure, controlDiff * 0.1))))
                    {
                        return false;
                    }

                    // Same anti-shake and overshoot handling as the rise, filling the
                    // falling-direction dictionary.
                    var isAllSwitchActioned = new ReferenceTuple<IsAllSwitchActionedWithSwitchValueAntiShakeHandleHandle, bool>(IsAllSwitchActionedAntiShake, false);
                    var isRealPressureWentThroughTarget = new ReferenceTuple<Func<Pressure, Pressure, bool>, bool>(_SwitchHelper.IsRealReferencePressureWentThroughTarget, false);

                    bool isFinished = WaitRealReferencePressureUntil(
                        p =>
                        {
                            // 当所有的开关动作才算成功
                            isAllSwitchActioned.Item2 = isAllSwitchActioned.Item1(pressureController, checkShakeTimes, checkShakePeriod, out desc_SwitchPanel_ActionedSwitchValue);
                            if (isAllSwitchActioned.Item2)
                            {
                                return true;
                            }
                            //当实际值跳过目标值时不再进行这个方向测试
                            isRealPressureWentThroughTarget.Item2 = isRealPressureWentThroughTarget.Item1(fromPressure, targetPressure);
                            if (isRealPressureWentThroughTarget.Item2)
                            {
                                return true;
                            }
                            return false;
                        });

                    if (!isFinished)
                    {
                        return false;
                    }
                    // 真实值跳过目标值
                    if (isRealPressureWentThroughTarget.Item2)
                    {
                        PauseLowSpeedControl(pressureController);
                        // 给用户一次重新设置开关变化速率范围的机会
                        AskForModifyChangeRateRange(out isCurrentCycleActioned, ref pointInfo, currentStroke0);
                    }
                } while (isCurrentCycleActioned);
                #endregion

                #region 保存本次测试的数据
                // Each panel assigns and recalculates after both directions of the cycle are done.
                for (int k = 0; k < UUTTestPanels.Count; k++)
                {
                    var panel = UUTTestPanels[k];
                    var testData = panel.UUTTestData;
                    testData.AssignmentData();
                    testData.Calculate();
                }
                #endregion
            }
            #endregion
            // Reached after every cycle has caught both actions, possibly after widened retries.
            return true;
        }

        /// <summary>
        /// Default wait: up to 5 minutes, checking every 100 ms.
        /// </summary>
        private bool WaitRealReferencePressureUntil(Predicate<Pressure> condition)
        {
            return WaitRealReferencePressureUntil(condition, TimeSpan.FromMinutes(5), TimeSpan.FromMilliseconds(100));
        }

        /// <summary>
        /// Polls the condition with the current reference. It returns true when the condition holds
        /// and false on Stopping or at the deadline. The deadline is fixed at the start, so time
        /// spent paused counts: with a 5-minute timeout, a 2-minute pause leaves 3 minutes.
        /// </summary>
        private bool WaitRealReferencePressureUntil(Predicate<Pressure> condition, TimeSpan timeout, TimeSpan period)
        {
            DateTime startTime = DateTime.Now;
            DateTime endTime = startTime + timeout;
            while (DateTime.Now <= endTime)
            {
                // A pause blocks here inside SetPauseStatus until another thread changes the
                // status.
                if (ProgramStatus == TestProgramStatus.Pausing)
                {
                    SetPauseStatus();
                }
                if (ProgramStatus == TestProgramStatus.Stopping)
                {
                    return false;
                }
                // The condition is checked before sleeping, so a condition that already holds
                // returns at once.
                if (condition(RealReferencePressure))
                {
                    return true;
                }
                Thread.Sleep(period);
            }
            return false;
        }

        /// <summary>
        /// Signature of IsAllSwitchActionedAntiShake, so the check can be held in a ReferenceTuple
        /// together with its last result.
        /// </summary>
        public delegate bool IsAllSwitchActionedWithSwitchValueAntiShakeHandleHandle(IPressureController pressureController, int checkShakeTimes, TimeSpan checkShakePeriod, out Dictionary<ISO17025_PressureSwitchTestPanelViewModel, SwitchValue> switchPanel_ActionedSwitchValue);

        /// <summary>
        /// If every switch reports actioned, the low-speed ramp is paused and the check is repeated
        /// checkShakeTimes times, checkShakePeriod apart. Any miss resumes the ramp and returns
        /// false. On success the ramp is left paused, and the out dictionary holds only the first
        /// check's values.
        /// </summary>
        private bool IsAllSwitchActionedAntiShake(IPressureController pressureController, int checkShakeTimes, TimeSpan checkShakePeriod, out Dictionary<ISO17025_PressureSwitchTestPanelViewModel, SwitchValue> switchPanel_ActionedSwitchValue)
        {
            bool realValue = false;
            if (IsAllSwitchActioned(out switchPanel_ActionedSwitchValue))
            {
                realValue = true;
                PauseLowSpeedControl(pressureController);

                for (int i = 0; i < checkShakeTimes; i++)
                {
                    Thread.Sleep(checkShakePeriod);
                    // The re-checks write into a throwaway dictionary, so the caller keeps the
                    // values from the first check.
                    Dictionary<ISO17025_PressureSwitchTestPanelViewModel, SwitchValue> asc_SwitchPanel_ActionedSwitchValue1 = null;
                    if (!IsAllSwitchActioned(out asc_SwitchPanel_ActionedSwitchValue1))
                    {
                        realValue = false;
                        ContinueLowSpeedControl(pressureController);
                        break;
                    }
                }
            }
            return realValue;
        }

        /// <summary>
        /// Asks every panel whether its switch has actioned and collects each reported value. Each
        /// actioned value is written into that panel's data at PointIndex, CycleIndex − 1 and
        /// CurrentStroke. Returns true only when all panels have actioned, and also when there are
        /// no panels at all.
        /// </summary>
        public bool IsAllSwitchActioned(out Dictionary<ISO17025_PressureSwitchTestPanelViewModel,
         SwitchValue> switchPanel_ActionedSwitchValue)
        {
            bool isAllActioned = true;
            switchPanel_ActionedSwitchValue = new Dictionary<ISO17025_PressureSwitchTestPanelViewModel,
                Cal2.MetrologyBase.Electricity.SwitchValue>();
            for (int j = 0; j < UUTTestPanels.Count; j++)
            {
                var pstpvm = UUTTestPanels[j] as ISO17025_PressureSwitchTestPanelViewModel;
                SwitchValue switchValue = null;
                // A panel that actions earlier than the others is written again on every poll
                // until all panels have actioned.
                bool isCurrentSwitchActioned = pstpvm.IsSwitchActioned(out switchValue);
                switchPanel_ActionedSwitchValue.Add(pstpvm, switchValue);
                if (isCurrentSwitchActioned)
                {
                    pstpvm.WriteDownSwitchActionValue(PointIndex, CycleIndex - 1, CurrentStroke, switchValue);
                }
                if (!isCurrentSwitchActioned)
                {
                    isAllActioned = false;
                }
            }
            return isAllActioned;
        }

        /// <summary>
        /// 如果是压电转换阀系统，则需要判断开关的两个触发情况，而不能假定一个开关会有
        /// <see cref="SwitchStatus.On"/>和<see cref="SwitchStatus.Off"/>
        /// 两个状态
        /// </summary>
        /// <param name="dutTestPanel">
        /// 需要重置的开关面板
        /// </param>
        private void ResetSwitchStatus(ISO17025_PressureSwitchTestPanelViewModel dutTestPanel)
        {
            // sychronize the updating of pressureswitch value
            dutTestPanel.ResetSwitchStatus();

            // With a multiplex switch, the reference state depends on the set point's parity,
            // because its two channels each latch on one side. Without one, the reference state is
            // simply the complement of the first known status.
            if (EnabledPressureMultiplexSwitch)
            {
                int calibrateCaseSelect = -1;

                if (CurrentSetPoint != null)
                {
                    // Odd sequence numbers give case 1 and even ones case 0; -1 remains only when
                    // there is no current set point.
                    calibrateCaseSelect = CurrentSetPoint.SequenceNumber % 2;
                }

                if (calibrateCaseSelect == -1)
                {
                    #region 后半段锁定在打开状态
                    // Each wait polls every 200 ms with no timeout, so the call blocks until the
                    // reader thread fills SwitchValue.
                    for (; ; )
                    {
                        Thread.Sleep(200);
                        if (dutTestPanel.SwitchValue != null)
                        {
                            dutTestPanel.FirstSwitchStatus = SwitchStatus.Unknown;
                            break;
                        }
                    }
                    #endregion
                }

                #region 前半段锁定在关闭状态，系统判断为压电转换阀模式
                if (calibrateCaseSelect == 1)
                {
                    for (; ; )
                    {
                        Thread.Sleep(200);
                        if (dutTestPanel.SwitchValue != null)
                        {
                            // Case 1 stores the complement (~) of CurrentStatus as the first
                            // status.
                            dutTestPanel.FirstSwitchStatus = ~dutTestPanel.SwitchValue.CurrentStatus;
                            break;
                        }
                    }
                }
                #endregion

                #region 偶数点在两种工作下都锁定开
                if (calibrateCaseSelect == 0)
                {
                    for (; ; )
                    {
                        Thread.Sleep(200);
                        if (dutTestPanel.SwitchValue != null)
                        {
                            // Case 0 uses the complement of the second channel's CurrentStatusL.
                            dutTestPanel.FirstSwitchStatus = ~dutTestPanel.SwitchValue.CurrentStatusL;
                            break;
                        }
                    }
                }
                #endregion
            }
            else
            {
                // Without a multiplex switch, the wait also needs a known CurrentStatus before it
                // stores its complement.
                for (; ; )
                {
                    Thread.Sleep(200);
                    if ((dutTestPanel.SwitchValue != null) && (dutTestPanel.SwitchValue.CurrentStatus != SwitchStatus.Unknown))
                    {
                        dutTestPanel.FirstSwitchStatus = ~dutTestPanel.SwitchValue.CurrentStatus;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Re-arms every switch panel and then waits for all of them to have a value, so that
        /// detection starts from a fresh reference state.
        /// </summary>
        private void ResetAllSwitchStatus(PressureSwitchTestStroke testStroke)
        {
            // With a multiplex switch, every panel is included; otherwise only panels with a
            // multimeter, since others cannot report a state.
            List<ISO17025_PressureSwitchTestPanelViewModel> translatedUutTestPanels = null;
            //阀体是根据开关触发点工作的，不能用简单的开关状态的亮灭决定测量方向
            if (EnabledPressureMultiplexSwitch)
                translatedUutTestPanels = UUTTestPanels.Select(p => p as ISO17025_PressureSwitchTestPanelViewModel).ToList();
            else
                translatedUutTestPanels = UUTTestPanels.Select(p => p as ISO17025_PressureSwitchTestPanelViewModel).Where(p => p.WorkingMultimeter != null).ToList();

            // Every panel is reset before any waiting, so none keeps a latched action from the
            // previous step.
            translatedUutTestPanels.ForEach(p => { p.ResetSwitchStatus(); });

            if (EnabledPressureMultiplexSwitch)
            {
                // The case comes from the parity of PointIndex + 1, but only for automatic
                // profiles with more than one point. PointIndex 0 gives case 1 (CurrentStatus),
                // and PointIndex 1 gives case 0 (CurrentStatusL).
                int calibrateCaseSelect = -1;
                if (CalibrationProfile is PressureSwitchCalibrationProfile pscp)
                {
                    if (!pscp.IsManual)
                    {
                        if ((pscp.TestProgramPoints?.Count ?? 0) > 1)
                        {
                            int? value = PointIndex + 1;
                            if (value != null)
                            {
                                calibrateCaseSelect = value.Value % 2;
                            }
                        }
                    }
                }

                #region 锁定在打开状态
                // Case -1 sets an unknown first status. For a device that counts its own channels,
                // the next block also runs and overwrites it.
                if (calibrateCaseSelect == -1)
                {
                    for (; ; )
                    {
                        Thread.Sleep(200);
                        if (translatedUutTestPanels.All(p => p.SwitchValue != null))
                        {
                            translatedUutTestPanels.ForEach(p =>
                            {
                                p.FirstSwitchStatus = SwitchStatus.Unknown;
                            });
                            break;
                        }
                    }
                }
                #endregion

                #region 前半段(加压关闭)锁定在关闭状态
                // Also taken for a multiplex device that counts its own channels, whatever the
                // case.
                if (calibrateCaseSelect == 1 ||
                    (WorkingPressureMultiplexSwitch?.CommInstance is IPressureSwitchOfChannelCount temp && temp.IsAutoGetChannelCount))
                {
                    for (; ; )
                    {
                        Thread.Sleep(200);
                        if (translatedUutTestPanels.All(p => p.SwitchValue != null))
                        {
                            translatedUutTestPanels.ForEach(p =>
                            {
                                p.FirstSwitchStatus = ~p.SwitchValue.CurrentStatus;
                            });
                            break;
                        }
                    }
                }
                #endregion

                #region 偶数点锁定状态
                if (calibrateCaseSelect == 0)
                {
                    for (; ; )
                    {
                        Thread.Sleep(200);
                        if (translatedUutTestPanels.All(p => p.SwitchValue != null))
                        {
                            translatedUutTestPanels.ForEach(p =>
                            {
                                p.FirstSwitchStatus = ~p.SwitchValue.CurrentStatusL;
                            });
                            break;
                        }
                    }
                }
                #endregion

            }
            else
            {
                for (; ; )
                {
                    Thread.Sleep(200);
                    // No timeout: every included panel needs a known status. With no panels, All
                    // is true, so the loop ends after one 200 ms sleep.
                    if (translatedUutTestPanels.All(p => p.SwitchValue != null && p.SwitchValue.CurrentStatus != SwitchStatus.Unknown))
                    {
                        translatedUutTestPanels.ForEach(p =>
                        {
                            p.FirstSwitchStatus = ~p.SwitchValue.CurrentStatus;
                        });
                        break;
                    }
                }
            }

        }

        /// <summary>
        /// 返回每个开关最后一个触发值
        /// </summary>
        /// <returns></returns>
        private List<double> GetSwitchActionValues()
        {
            // One value per panel, in panel order. Each panel must already have an
            // OccurringSwitchValue.
            List<double> retList = new List<double>();
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                var pstpvm = UUTTestPanels[i] as ISO17025_PressureSwitchTestPanelViewModel;
                // Takes the action pressure in whatever unit the value carries, with no
                // conversion.
                retList.Add(pstpvm.OccurringSwitchValue.ActionPressure2.P);
            }
            return retList;
        }

        /// <summary>
        /// Asks whether to widen the change rate range of the point and retry.
        /// </summary>
        /// <param name="isRetryControl">Indicates whether to retry the point again</param>
        /// <param name="pointInfo">The calibration point</param>
        private void AskForModifyChangeRateRange(out bool isRetryControl,
            ref SwitchCalibrationPointInfo pointInfo)
        {
            // Asks on the UI thread. A yes scales both ends of the point's change-rate range away
            // from the set point by 1.5 and requests a retry.
            isRetryControl = false;
            MessageBoxResult result = MessageBoxResult.Yes;
            DispatcherInvoke(
                        () =>
                        {
                            result = ACalMessageBox.ShowQuestion(
                                LanguageHelper.Instance.GetString(
                                    "LANG_MESSAGE_QUESTION"),
                                LanguageHelper.Instance.GetString(
                                    "LANG_MODULE_TESTPROGRAME_PRESSURETOSETPOINT_EXPANDRETRY"));
                        });

            if (result == MessageBoxResult.Yes)
            {
                isRetryControl = true;
                double diffScale = 1.5;
                // Each distance is measured from the set point. For set point 10, high 11 and low
                // 9: v1 = -1 gives a new high of 11.5, and v2 = 1 gives a new low of 8.5.
                var v1 = pointInfo.SetPoint - pointInfo.ChangeRateHigh;
                var v2 = pointInfo.SetPoint - pointInfo.ChangeRateLow;
                pointInfo.ChangeRateHigh = (pointInfo.SetPoint - v1 * diffScale);
                pointInfo.ChangeRateLow = (pointInfo.SetPoint - v2 * diffScale);
            }
        }

        /// <summary>
        /// Asks whether to widen the change rate range of the high or low set point and retry.
        /// </summary>
        /// <param name="isRetryControl">Indicates whether to retry the point again</param>
        /// <param name="pointInfo">The high/low calibration point</param>
        /// <param name="currentStroke">The current stroke</param>
        private void AskForModifyChangeRateRange(out bool isRetryControl,
            ref PressureSwitchHighLowCalibrationPointInfo pointInfo,
            PressureSwitchTestStroke currentStroke)
        {
            // Same question and 1.5 scaling, applied to the high set point's range on ascending
            // strokes and to the low one on descending strokes. Other strokes change nothing, but
            // a yes still requests a retry.
            isRetryControl = false;
            MessageBoxResult result = MessageBoxResult.Yes;
            DispatcherInvoke(
                        () =>
                        {
                            result = ACalMessageBox.ShowQuestion(
                                LanguageHelper.Instance.GetString(
                                    "LANG_MESSAGE_QUESTION"),
                                LanguageHelper.Instance.GetString(
                                    "LANG_MODULE_TESTPROGRAME_PRESSURETOSETPOINT_EXPANDRETRY"));
                        });

            if (result == MessageBoxResult.Yes)
            {
                isRetryControl = true;
                double diffScale = 1.5;
                if (currentStroke.Stroke == TestStroke.Asc)
                {
                    // For high 20 with a range of 19 to 21: v1 = -1 and v2 = 1 give a new range of
                    // 18.5 to 21.5.
                    var v1 = pointInfo.HighSetPoint - pointInfo.HighSetPointChangeRateRange.Up.P;
                    var v2 = pointInfo.HighSetPoint - pointInfo.HighSetPointChangeRateRange.Down.P;
                    pointInfo.HighSetPointChangeRateRange.Up.P = (pointInfo.HighSetPoint - v1 * diffScale);
                    pointInfo.HighSetPointChangeRateRange.Down.P = (pointInfo.HighSetPoint - v2 * diffScale);
                }
                else if (currentStroke.Stroke == TestStroke.Desc)
                {
                    var v1 = pointInfo.LowSetPoint - pointInfo.LowSetPointChangeRateRange.Up.P;
                    var v2 = pointInfo.LowSetPoint - pointInfo.LowSetPointChangeRateRange.Down.P;
                    pointInfo.LowSetPointChangeRateRange.Up.P = (pointInfo.LowSetPoint - v1 * diffScale);
                    pointInfo.LowSetPointChangeRateRange.Down.P = (pointInfo.LowSetPoint - v2 * diffScale);
                }
            }
        }

        /// <summary>
        /// Shows the input switch action info dialog.
        /// </summary>
        /// <param name="pstpvm">select pressure switch test panel view modle</param>
        /// <returns></returns>
        private bool ShowInputSwitchActionInfoDialog(
            ISO17025_PressureSwitchTestPanelViewModel pstpvm)
        {
            // Finds the first cell with a missing set value (the dialog preselects the set entry)
            // or a missing reset value (it preselects the reset entry). The dialog opens at that
            // cell.
            bool default1 = true;
            bool default2 = false;
            int invalidIndex = -1;
            var testData = pstpvm.UUTTestData as ISO17025_PressureSwitch_TestData;
            for (int i = 0; i < testData.SourcePressureData.Count; i++)
            {
                if (double.IsNaN(testData.SourcePressureData[i].SetValue))
                {
                    default1 = true;
                    invalidIndex = i;
                    break;
                }
                if (double.IsNaN(testData.SourcePressureData[i].ResetValue))
                {
                    default1 = false;
                    invalidIndex = i;
                    break;
                }
            }
            // The flat cell index is split back into point and cycle. With CycleCount 3, cell 7
            // gives point 2 and cycle 1.
            var index = invalidIndex / CycleCount;
            int cycleIndex = invalidIndex % CycleCount;
            var pointInfo = new PressureSwitchSwitchingInfoViewModel(pstpvm.PanelName, (PressureSwitchInfo)pstpvm.UUTInfo, CalibrationProfile, index, cycleIndex, default1, default2, false, false);
            // The dialog works on a clone, so cancelling leaves the panel's live value untouched.
            // An empty action pressure is prefilled with the set point of that point's first cell.
            pointInfo.SwitchingValue = pstpvm.SwitchValue.Clone() as SwitchValue;
            if (pointInfo.SwitchingValue.ActionPressure2 == Pressure.Empty)
            {
                var calibrationPointData = testData.SourcePressureData[index * CycleCount];
                var defaultPressure = new Pressure(calibrationPointData.CalibrationPoint.SetPoint, calibrationPointData.CalibrationPoint.Unit);
                pointInfo.SwitchingValue.ActionPressure2 = defaultPressure;
            }
            bool? result = false;
            DispatcherInvoke(() =>
            {
                result = ModuleManager.Instance.ShowView(_uiVisualizer,
                pointInfo.View,
                pointInfo, View);
            });
            // On confirm, the entered value becomes the panel's occurring value, and a separate
            // clone becomes its live value. It is written into the cell the dialog finally shows,
            // which may differ from the prefilled one, and that cell is recalculated.
            if (result != null && result == true)
            {
                pstpvm.OccurringSwitchValue = pointInfo.SwitchingValue;
                pstpvm.SwitchValue = pstpvm.OccurringSwitchValue.Clone() as SwitchValue;
                ISO17025_PressureSwitchSetPointData switchSetPointData = testData.SourcePressureData[pointInfo.PointIndex * CycleCount + pointInfo.CycleIndex];
                double inputValue = pointInfo.SwitchingValue.ActionPressure2.P;
                if (pointInfo.PressureSwitchValueIndex == 0) // index 0: the set pressure, the first entry of the dialog's list
                {
                    switchSetPointData.SetValue = inputValue;
                }
                else
                {
                    switchSetPointData.ResetValue = inputValue;
                }
                switchSetPointData.AssignmentData();
                switchSetPointData.Calculate();
            }
            // A closed dialog without a result counts as not confirmed.
            return result == null ? false : (bool)result;
        }

        /// <summary>
        /// valid data check
        /// </summary>
        /// <param name="pstpvm"></param>
        /// <param name="actionedPressureSwitchTestPanels"></param>
        /// <returns></returns>
        private bool IsValidTestData(ISO17025_PressureSwitchTestPanelViewModel pstpvm, List<ISO17025_PressureSwitchTestPanelViewModel> actionedPressureSwitchTestPanels)
        {
            // Valid data marks the panel as confirmed and adds it to the list once; invalid data
            // leaves both unchanged.
            bool success = false;
            var testData = pstpvm.UUTTestData as ISO17025_PressureSwitch_TestData;
            if (testData.IsValidData())
            {
                pstpvm.IsConfirmUUTValue = true;
                //add to success collection list
                if (!actionedPressureSwitchTestPanels.Contains(pstpvm))
                    actionedPressureSwitchTestPanels.Add(pstpvm);
                success = true;
            }
            return success;
        }


        #region collect value of switch verify device

        /// <summary>
        ///  multiple read process
        /// </summary>
        public override void ReadUUTLiveData()
        {
            // Chooses one source by priority: a parallel collector, then a multiplex switch, then
            // the per-panel multimeters. The chosen reader runs until the program is finished,
            // stopping or stopped.
            if (WorkingParallelCollector != null)
            {
                ReadParallelCollectorUUTLiveData();
            }
            else if (EnabledPressureMultiplexSwitch)
            {
                ReadPressureMultiplexSwitchUUTLiveData();
            }
            else
            {
                ReadMultimeterUUTLiveData();
            }
        }

        public override void ReadParallelCollectorUUTLiveData()
        {
            // Polls every 10 ms. Exceptions are logged and the loop goes on, so one bad read does
            // not end collection.
            while (true)
            {
                if (IsTestProgramFinishedOrStoppingOrStopped)
                {
                    return;
                }
                Thread.Sleep(10);
                try
                {
                    // Reads only while the adjustment panel is shown or a set point is active.
                    if (IsShowAdjustmentControllerPanel || CurrentSetPoint != null)
                    {
                        if (SystemTestDevice.IsTestMode)
                        {
                            foreach (ISO17025_PressureSwitchTestPanelViewModel panel in UUTTestPanels)
                            {

                                panel.SwitchValue = new Cal2.MetrologyBase.Electricity.SwitchValue();
                                //根据ReferencePressure设置开关动作状态
                                //判断动作压力大于动作值时为开关关闭状态(on)
                                double actionValue = 0;

                                // Test mode simulates the switch. A new value is created on every
                                // poll, and it turns On with the current reference once the
                                // reference is more than 0.001 above the manual target or set
                                // point. For set point 5 and reference 5.002, it reports On at
                                // 5.002.
                                if (IsStartAdjustment)
                                    actionValue = ManualControlPressureValue;
                                else if (CurrentSetPoint != null)
                                    actionValue = CurrentSetPoint.SetPoint;
                                if (RealReferencePressure.P - actionValue > 0.001)
                                {
                                    panel.SwitchValue.Status1 = SwitchStatus.Unknown;
                                    panel.SwitchValue.Status2 = SwitchStatus.On;
                                    panel.SwitchValue.ActionPressure1 = Pressure.Empty;
                                    panel.SwitchValue.ActionPressure2 = RealReferencePressure;
                                }
                            }
                            continue;
                        }
                        GetParalellSwitchValue();
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        /// <summary>
        /// Gets the paralell switch value.
        /// </summary>
        public void GetParalellSwitchValue()
        {
            // Reads every board once, finds each panel's channel by board and channel position,
            // and turns the channel's voltage into a switch status. Action states are latched in
            // the configured channel data.
            IParallelCollector tempDevice = WorkingParallelCollector.CommInstance as IParallelCollector;
            List<ParallelCollectorBoardInfo> boardInfoList = new List<ParallelCollectorBoardInfo>();
            var realRefPressure = RealReferencePressure;
            boardInfoList = tempDevice.GetAllBoardInfo();
            foreach (ISO17025_PressureSwitchTestPanelViewModel panel in UUTTestPanels)
            {
                // First throws when the panel's board or channel position is not among the boards
                // read.
                var chd = boardInfoList.Where(t => t.Position == panel.SelectedParallelCollectorBoardParameterInfo.Positioin).First().
                 ChannelInfoList.
                 Where(
                     p =>
                         p.Positioin ==
                         panel.
                             SelectedParallelCollectorChannelParameterInfo
                             .Positioin)
                 .First();
                var tempVoltage = chd.Value;
                // The configured channel data keeps the first status seen and the recorded action
                // pressure between polls.
                var temp = panel.SelectedParallelCollectorBoardParameterInfo.
                     ChannelInfoList.
                     Where(
                         p =>
                             p.Positioin ==
                             panel.
                                 SelectedParallelCollectorChannelParameterInfo.Positioin)
                     .First().ChannelDataInfo;
                var value =
                       chd.CurrentSwitchValue;
                // A voltage within 0.001 of zero reads as Off, anything else as On.
                if (Math.Abs(tempVoltage - 0) < 0.001)
                {
                    value.CurrentStatus = SwitchStatus.Off;
                }
                else
                {
                    value.CurrentStatus = SwitchStatus.On;
                }

                // The first known status becomes the original status that later changes are
                // compared with.
                if (temp.OriginalStatus == SwitchStatus.Unknown)
                {
                    temp.OriginalStatus = value.CurrentStatus;
                }
                // Status2 latches the first status that differs from the original; after that,
                // later changes do not update it.
                if (value.Status2 == SwitchStatus.Unknown)
                {
                    if (temp.OriginalStatus != SwitchStatus.Unknown && value.CurrentStatus != temp.OriginalStatus)
                    {
                        value.Status2 = value.CurrentStatus;
                    }
                }

                // The reference is recorded only on the poll where Status2 first differs from the
                // panel's previous value, so the pressure belongs to the moment of switching. For
                // an original Off that turns On at 3.2, 3.2 is stored.
                if (value.Status2 != SwitchStatus.Unknown)
                {
                    if (panel.SwitchValue.Status2 != value.Status2)
                        temp.CurrentSwitchValue.ActionPressure2 = realRefPressure;
                }

                // The stored action pressure is copied into the reading only while Status2 differs
                // from the original status.
                if (temp.OriginalStatus != SwitchStatus.Unknown)
                {
                    if (temp.OriginalStatus != value.Status2)
                    {
                        if (value.Status2 != SwitchStatus.Unknown)
                        {
                            value.ActionPressure2
                       = temp.CurrentSwitchValue.ActionPressure2;
                        }
                    }
                }

                if (value != null)
                    panel.SwitchValue = value.Clone() as SwitchValue;
                else
                    panel.SwitchValue = null;
            }
        }

        public override void ReadMultimeterUUTLiveData()
        {
            List<Thread> threadList = new List<Thread>();
            foreach (ISO17025_PressureSwitchTestPanelViewModel pVM in UUTTestPanels)
            {
                // One background thread per panel whose multimeter met the test requirements,
                // named with the UUT number and using the UI culture.
                if (pVM.IsValidMultimeter)
                {
                    Thread thread = new Thread(new ParameterizedThreadStart(ReadSwitchValueLiveData));
                    thread.IsBackground = true;
                    thread.Name = "ReadSwitchValue" + pVM.UUTNumber;
                    threadList.Add(thread);
                    LanguageHelper.Instance.SetNonUIThreadCulture(thread);
                    thread.Start(pVM);
                }
            }

            // Waits here, checking every 50 ms, until the program is finished, stopping or
            // stopped; then any reader thread still alive is aborted, and errors from aborting are
            // ignored.
            while (true)
            {
                if (IsTestProgramFinishedOrStoppingOrStopped)
                {
                    break;
                }
                Thread.Sleep(50);
            }

            foreach (Thread thread in threadList)
            {
                try
                {
                    if (thread != null && thread.IsAlive)
                    {
                        thread.Abort();
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// One background thread reads all multiplex channels; this method waits for the end of the
        /// program and then aborts it.
        /// </summary>
        public void ReadPressureMultiplexSwitchUUTLiveData()
        {
            Thread thread = null;
            thread = new Thread(new ThreadStart(ReadSwitchValueLiveData));
            thread.IsBackground = true;
            thread.Name = "MultiplexReadSwitchValue";
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();

            while (true)
            {
                if (IsTestProgramFinishedOrStoppingOrStopped)
                {
                    break;
                }
                Thread.Sleep(50);
            }

            try
            {
                if (thread != null && thread.IsAlive)
                {
                    thread.Abort();
                }
            }
            catch { }
        }

        /// <summary>
        /// Reads the switch value live data.
        /// </summary>
        /// <param name="obj">
        /// The object.
        /// </param>
        private void ReadSwitchValueLiveData(object obj)
        {
            // Per-panel reader loop. It polls every 10 ms and ends when the program ends, when the
            // thread is aborted or on a UserException.
            ISO17025_PressureSwitchTestPanelViewModel pVM = obj as ISO17025_PressureSwitchTestPanelViewModel;
            while (true)
            {
                if (IsTestProgramFinishedOrStoppingOrStopped)
                {
                    return;
                }
                Thread.Sleep(10);

                // With a real multiplex switch, a panel is read only while IsCollectingData is
                // raised, which is set when its channel is selected.
                if (WorkingPressureMultiplexSwitch != null && !WorkingPressureMultiplexSwitch.CommInstance.IsVirtualed && !pVM.IsCollectingData)
                {
                    continue;
                }
                try
                {
                    // Test mode simulates an On action with the current reference once it is more
                    // than 0.001 above the target.
                    if (SystemTestDevice.IsTestMode)
                    {
                        pVM.SwitchValue = new Cal2.MetrologyBase.Electricity.SwitchValue();
                        //根据ReferencePressure设置开关动作状态
                        //判断动作压力大于动作值时为开关关闭状态(on)
                        double actionValue = 0;
                        if (IsStartAdjustment)
                            actionValue = ManualControlPressureValue;
                        else if (CurrentSetPoint != null)
                            actionValue = CurrentSetPoint.SetPoint;
                        if (RealReferencePressure.P - actionValue > 0.001)
                        {
                            pVM.SwitchValue.Status1 = SwitchStatus.Unknown;
                            pVM.SwitchValue.Status2 = SwitchStatus.On;
                            pVM.SwitchValue.ActionPressure1 = Pressure.Empty;
                            pVM.SwitchValue.ActionPressure2 = RealReferencePressure;
                        }
                    }
                    else
                    {
                        GetSwitchValue(pVM);
                    }
                }
                #region 异常处理
                catch (ThreadAbortException)
                {
                    return;
                }
                catch (UserException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    // Other exceptions are logged only during an active run; the loop then
                    // continues.
                    if ((ProgramStatus != TestProgramStatus.Finished) &&
                        (ProgramStatus != TestProgramStatus.Stopped) &&
                        (ProgramStatus != TestProgramStatus.Stopping))
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Multiplex reader: gathers every panel's value object, lets one
        /// GetPressureMultiplexSwitchValue call fill them all, and maps the results back by channel
        /// number and device index.
        /// </summary>
        private void ReadSwitchValueLiveData()
        {
            SwitchStatus originalStatus = SwitchStatus.Off;
            SwitchStatus originalStatusL = SwitchStatus.Off;
            while (true)
            {
                if (IsTestProgramFinishedOrStoppingOrStopped)
                {
                    return;
                }
                Thread.Sleep(10);
                try
                {
                    if (SystemTestDevice.IsTestMode)
                    {
                        // Panels without a value get a new one carrying their device index,
                        // channel and board, so the device call can address them.
                        List<SwitchValue> switchValueList = new List<SwitchValue>();
                        foreach (ISO17025_PressureSwitchTestPanelViewModel panel in UUTTestPanels)
                        {
                            if (panel.SwitchValue == null)
                                panel.SwitchValue = new SwitchValue(panel.DeviceIndex, panel.ChannelNum, panel.BoardNum);
                            switchValueList.Add(panel.SwitchValue);
                        }
                        GetPressureMultiplexSwitchValue(switchValueList);
                        for (int i = 0; i < switchValueList.Count; i++)
                        {
                            // In test mode a 1 s sleep comes before every even index (0, 2, 4), so
                            // values are processed in pairs.
                            if (i % 2 == 0)
                            {
                                Thread.Sleep(1000);
                            }
                            var value = switchValueList[i];
                            // An unknown state takes the assumed starting state. Any other change
                            // is recorded as a transition: the previous status and pressure move
                            // to slot 1, and slot 2 takes the current reference.
                            if (value.CurrentStatus == SwitchStatus.Unknown)
                            {
                                value.CurrentStatus = originalStatus;
                            }
                            else
                            {
                                if (value.CurrentStatus != originalStatus) //through switch stage
                                {
                                    value.Status1 = value.Status2;
                                    value.ActionPressure1 = value.ActionPressure2;
                                    value.Status2 = value.CurrentStatus = originalStatus;
                                    value.ActionPressure2 = RealReferencePressure;
                                }
                            }

                            // The second channel, with the L suffix, is handled the same way.
                            if (value.CurrentStatusL == SwitchStatus.Unknown)
                            {
                                value.CurrentStatusL = originalStatusL;
                            }
                            else
                            {
                                if (value.CurrentStatusL != originalStatusL) //through switch stage
                                {
                                    value.Status1L = value.Status2L;
                                    value.ActionPressure1L = value.ActionPressure2L;
                                    value.Status2L = value.CurrentStatusL = originalStatusL;
                                    value.ActionPressure2L = RealReferencePressure;
                                }
                            }
                        }
                        foreach (ISO17025_PressureSwitchTestPanelViewModel uutPanel in UUTTestPanels)
                        {
                            // The first value with a matching channel and device is cloned into
                            // the panel; no match clears the panel's value.
                            var tempValue = switchValueList.Where(t => t.ChannelNum == uutPanel.ChannelNum && t.DeviceIndex == uutPanel.DeviceIndex).FirstOrDefault();
                            if (tempValue != null)
                                uutPanel.SwitchValue = tempValue.Clone() as SwitchValue;
                            else
                                uutPanel.SwitchValue = null;

                        }
                        continue;
                    }
                    List<SwitchValue> pressureMultiplexSwitchValues = new List<SwitchValue>();
                    #region Get Switch Value
                    // Real mode: the panel's current value objects are collected, so the device
                    // call updates them in place.
                    foreach (ISO17025_PressureSwitchTestPanelViewModel panel in UUTTestPanels)
                    {
                        if (panel.SwitchValue == null)
                            panel.SwitchValue = new SwitchValue(panel.DeviceIndex, panel.ChannelNum, panel.BoardNum);
                        pressureMultiplexSwitchValues.Add(panel.SwitchValue);
                    }

                    GetPressureMultiplexSwitchValue(pressureMultiplexSwitchValues);
                    #endregion

                    foreach (ISO17025_PressureSwitchTestPanelViewModel uutPanel in UUTTestPanels)
                    {
                        // A panel gets the clone only when a match is found and it still has a
                        // value; otherwise its value is cleared.
                        var tempValue = pressureMultiplexSwitchValues.Where(t => t.ChannelNum == uutPanel.ChannelNum && t.DeviceIndex == uutPanel.DeviceIndex).FirstOrDefault();
                        if (tempValue != null && uutPanel.SwitchValue != null)
                            uutPanel.SwitchValue = tempValue.Clone() as SwitchValue;
                        else
                            uutPanel.SwitchValue = null;
                    }
                }
                #region 异常处理
                catch (ThreadAbortException)
                {
                    return;
                }
                catch (UserException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    if ((ProgramStatus != TestProgramStatus.Finished) &&
                        (ProgramStatus != TestProgramStatus.Stopped) &&
                        (ProgramStatus != TestProgramStatus.Stopping))
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Reads the switch value of the panel's multimeter and records the action pressure
        /// when the switch status changes.
        /// </summary>
        /// <param name="panel">The switch test panel.</param>
        public void GetSwitchValue(ISO17025_PressureSwitchTestPanelViewModel panel)
        {
            // The previous Status2 is kept so that a change between two known states can be
            // detected.
            SwitchStatus lastStatus = SwitchStatus.Unknown;
            if (panel.SwitchValue != null)
                lastStatus = panel.SwitchValue.Status2;
            IMultimeter device = panel.WorkingMultimeter.CommInstance as IMultimeter;
            SwitchValue value = device.GetSwitchValue();
            // When a separate reference device exists and is not the panel's own multimeter, a
            // change of Status2 between two known states, such as Off to On, stamps the action
            // with the current reference. Otherwise the multimeter's own action pressure is kept.
            if (WorkingReference != null && WorkingReference != panel.WorkingMultimeter && value != null)
            {
                if (lastStatus != SwitchStatus.Unknown && value.Status2 != SwitchStatus.Unknown && lastStatus != value.Status2)
                {
                    value.ActionPressure2 = RealReferencePressure;
                }
            }
            // The panel gets a clone, so later reads cannot change a value that the sweep already
            // holds.
            if (value != null)
                panel.SwitchValue = value.Clone() as SwitchValue;
            else
                panel.SwitchValue = null;
        }
        #endregion

        /// <summary>
        /// Creates the UUT test panel.
        /// </summary>
        /// <param name="uutInfo">The UUT info.</param>
        /// <returns></returns>
        public override UUTTestPanelViewModelBase CreateUUTTestPanel(
            UUTBaseInfo uutInfo)
        {
            // Every panel is created as this switch panel type, and the casts throughout this
            // class depend on that.
            return new ISO17025_PressureSwitchTestPanelViewModel(uutInfo, TestConfiguration, this);
        }

        protected override void BatchNewUUT()
        {
            try
            {
                var addUutvm = new AddUUTViewModel(TestConfiguration);
                // Opens the add-UUT dialog for the current configuration; the returned list is
                // processed only when the dialog is confirmed.
                var result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView",
                    addUutvm);

                if (result != null && result == true)
                {
                    ProcessAddingUUTList(addUutvm.UUTList);
                }
            }
            catch (Exception ex)
            {
                // Errors in the dialog or while adding are passed to the common exception handler,
                // and nothing is added.
                ExceptionHelper.HandleException(ex);
            }
        }

        protected override void BatchNewUUT(ObservableCollection<Cal2.DomainModel.UUT> uutList)
        {
            try
            {
                // The same dialog, prefilled with the given list of UUTs.
                var addUutvm = new AddUUTViewModel(uutList);
                var result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView",
                    addUutvm);

                if (result != null && result == true)
                {
                    ProcessAddingUUTList(addUutvm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        protected override void UserPluginDUTInfoSupplement(UUTResponseMsg uutMsg)
        {
            try
            {
                // The same dialog, prefilled from the plugin's message with its list of unique
                // numbers and the extra true flag.
                var addUutvm = new AddUUTViewModel(uutMsg.UUTList, uutMsg.UniqueNoList, true);
                var result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView",
                    addUutvm);
                if (result != null && result == true)
                {
                    ProcessAddingUUTList(addUutvm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }

        }

        /// <summary>
        /// Called by Add UUT button to Add UUT into List.
        /// </summary>
        public override bool AddUUT(Cal2.DomainModel.UUT uut)
        {
            // AddUUTPanel is handed to the edit dialog as its refresh handler, so the dialog
            // itself can add panels.
            RefreshUUTHandler refreshUUTHandler =
                new RefreshUUTHandler(AddUUTPanel);

            var someValue = new EditUUTViewModel(uut, refreshUUTHandler, TestConfiguration.Configuration,
                false)
            {
                Title = LanguageHelper.Instance.GetString(
                    "LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false
            };

            var result = ModuleManager.Instance.ShowView(_uiVisualizer,
                "EditUUTView",
                someValue,
                View,
                MyWindow);
            if (result != null && result == true)
            {
                // A missing resolution only raises a warning; the UUT is still added.
                if (someValue.UUT.Resolution == null)
                    ACalMessageBox.ShowWarning(
                        LanguageHelper.Instance.GetString(
                            "LANG_MESSAGE_WARNING"),
                        LanguageHelper.Instance.GetString(
                            "LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                // One panel in single mode, one per UUT in batch mode; an empty or missing batch
                // list adds nothing. Any confirm returns true.
                if (!someValue.IsBatchMode)
                {
                    AddUUTPanel(someValue.UUT);
                }
                else
                {
                    if (someValue.BatchUUTList != null
                        && someValue.BatchUUTList.Count > 0)
                    {
                        foreach (Cal2.DomainModel.UUT uutInfo in someValue.BatchUUTList)
                        {
                            AddUUTPanel(uutInfo);
                        }
                    }
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Method for Add UUT button
        /// </summary>
        /// <param name="uut">UUT information</param>
        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            // Adding to UUTTestPanels raises the collection-changed handler below.
            UUTTestPanels.Add(CreateUUTTestPanel(uut));
        }
        /// <summary>
        /// Initialize all panel's multimeter in order to improve program seep
        /// </summary>
        /// <returns>
        /// True for setting is successful, False for failed
        /// </returns>
        protected override bool InitializeUUTReadingDevice()
        {
            try
            {
                // Checks every panel's multimeter against this test's needs and prepares it.
                // Returns false only when an exception occurs.
                foreach (UUTTestPanelViewModelBase utpvm in UUTTestPanels)
                {
                    ISO17025_PressureSwitchTestPanelViewModel pstpvm = utpvm
                         as ISO17025_PressureSwitchTestPanelViewModel;
                    //set supported multimeter check condition if TestPanel's multimeter CommInstance is not null nor virtualed

                    pstpvm.NoSupportMultimeterPrompt = "";
                    // Only a real, non-virtual multimeter with a communication instance is
                    // checked.
                    if (pstpvm.WorkingMultimeter != null && pstpvm.WorkingMultimeter.CommInstance != null && !pstpvm.WorkingMultimeter.CommInstance.IsVirtualed)
                    {
                        PressureGaugeInfo uutInfo = utpvm.UUTInfo as PressureGaugeInfo;
                        DeviceInitializationArgument deviceParams = new DeviceInitializationArgument
                        {
                            InterfaceTypes = new List<Type> { typeof(IMultimeter) }
                            ,//devices' interface
                            WorkMode = GlobalParam.Instance.WorkMode,
                        };
                        deviceParams.UUTType = TestConfiguration.UUTType;
                        // The range to check is the profile's range, unless adjustment has started
                        // or there is no profile, in which case the UUT's own range is used.
                        if (!IsStartAdjustment && CalibrationProfile != null)
                            deviceParams.UUTPressureRange = CalibrationProfile.Range;
                        else
                            deviceParams.UUTPressureRange = uutInfo.Range;
                        deviceParams.SwitchType = (uutInfo as PressureSwitchInfo)?.GetSwitchType;
                        // The panel is first marked invalid, so an exception during the check
                        // leaves it invalid.
                        pstpvm.IsValidMultimeter = false;
                        IMultimeter tempMultimeter = pstpvm.WorkingMultimeter.CommInstance as IMultimeter;
                        pstpvm.IsValidMultimeter = tempMultimeter.IsMeetTestRequirements(deviceParams);

                        //set switch measure mode 
                        if (pstpvm.IsValidMultimeter)
                        {
                            // A device that counts its own channels is not switched to auto range.
                            if (tempMultimeter is IPressureSwitchOfChannelCount && (tempMultimeter as IPressureSwitchOfChannelCount).IsAutoGetChannelCount)
                            {
                                continue;
                            }
                            tempMultimeter.SetMeasureGear(SwitchMeasuringGear.AutoRange);
                        }
                        else
                        {
                            pstpvm.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString(
                             "LANG_MODULE_TESTPROGRAME_NOSUPPORTSWITCHMEASURE");
                        }
                    }
                    else
                    {
                        // Panels on a multiplex switch need no multimeter, so no warning is set
                        // for them.
                        if (EnabledPressureMultiplexSwitch)
                        {
                            continue;
                        }
                        pstpvm.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString(
                               "LANG_MODULE_TESTPROGRAME_NOSUPPORTSWITCHMEASURE");
                        continue;
                    }

                }

                return true;
            }
            catch (Exception exception)
            {
                Cal2Logger.Instance.Exception(exception);
            }

            return false;
        }

        public override void InitializeUUTTestPanel()
        {
            base.InitializeUUTTestPanel();

            // Multimeters are assigned after the base has built the panels.
            SetUUTMultimeters();
        }

        #region 公共方法:校准前准备工作

        protected override bool BeforeCalibrationProcess()
        {
            // If the base setup fails, calibration stops before the pressure constants exist.
            if (!base.BeforeCalibrationProcess())
                return false;
            ZERO_PRESSURE = new Pressure(0, CalibrationProfile.Range.Unit.Name);
            // Minus 85 kPa converted to the profile's unit and rounded to the controller's decimal
            // places.
            VACUUM_PRESSURE = new Pressure(DecimalDigitsRound.RoundDouble(UnitConverter.TransferUnit(-85d, PressureUnit.kPa,
                CalibrationProfile.Range.Unit), PressureControllerDigitDecimals), CalibrationProfile.Range.Unit.Name);
            // The multiplex test mode is set after the constants, as the last step before the run.
            SetPressureMultiplexSwitchTestMode();
            return true;
        }

        /// <summary>
        /// Opens the data input panel and lets the user enter the switch action values.
        /// </summary>
        protected override void OpenDataInputPanel()
        {
            // The status is saved so it can be restored if the base moves it to CollectingData.
            var ps = ProgramStatus;
            base.OpenDataInputPanel();
            //real reference pressure avoid unstable value
            var realRefPressure = RealReferencePressure;
            // One reference reading is shared by all panels, so each unconfirmed panel is
            // prefilled with the same pressure.
            foreach
                (ISO17025_PressureSwitchTestPanelViewModel pstpvm in
                UUTTestPanels)
            {
                if (_ActionedPressureSwitchTestPanels
                .Contains(pstpvm))
                {
                    continue;
                }
                else
                {
                    // A panel with no occurring value gets one whose two states are Off.
                    if (pstpvm.OccurringSwitchValue == null)
                    {
                        pstpvm.OccurringSwitchValue = new SwitchValue()
                        {
                            CurrentStatus = SwitchStatus.Off,
                            CurrentStatusL = SwitchStatus.Off
                        };
                    }
                    pstpvm.OccurringSwitchValue.ActionPressure2 =
                        realRefPressure;
                    // The first status is taken from the occurring value, so the dialog's choice
                    // of set or reset starts from it.
                    pstpvm.FirstSwitchStatus = pstpvm.OccurringSwitchValue.CurrentStatus;
                    var tp =
                    ShowInputSwitchActionInfoDialog(pstpvm);
                    if (tp)
                    {
                        if (IsValidTestData(pstpvm,
                            _ActionedPressureSwitchTestPanels))
                        {
                            // Stops asking once every panel is confirmed; a cancelled dialog just
                            // moves on to the next panel.
                            if (_ActionedPressureSwitchTestPanels.Count ==
                                UUTTestPanels.Count)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
            }
            // Only a CollectingData status is put back to the saved value; any other status set
            // meanwhile, such as Stopping, stays.
            if (ProgramStatus == TestProgramStatus.CollectingData)
            {
                ProgramStatus = ps;
            }

        }

        /// <summary>
        /// Assigns the multimeters to the test panels: one shared multimeter
        /// or one multimeter per panel.
        /// </summary>
        public override void SetUUTMultimeters()
        {
            bool isMultiMeter = false;
            ConfigurableDevice tempMultiMeter = null;

            // One multimeter is shared by every panel when exactly one exists and it is missing or
            // virtual, or when a real multiplex switch is present. Otherwise panel i gets
            // multimeter i.
            if (AllMultimeters.Count == 1)
            {
                tempMultiMeter = AllMultimeters.First();
                if (!(tempMultiMeter != null && tempMultiMeter.CommInstance != null) || tempMultiMeter.CommInstance.IsVirtualed)
                {
                    isMultiMeter = true;
                }
                else if (WorkingPressureMultiplexSwitch != null && !WorkingPressureMultiplexSwitch.CommInstance.IsVirtualed)
                {
                    isMultiMeter = true;
                }
            }
            if (isMultiMeter)
            {
                foreach (ISO17025_PressureSwitchTestPanelViewModel pstpvm in UUTTestPanels)
                {
                    pstpvm.WorkingMultimeter = tempMultiMeter;
                }
            }
            else
            {
                // Each panel is cleared first. With 3 panels and 2 multimeters, the third panel
                // has none. With one real multimeter and no multiplex switch, only the first panel
                // gets it.
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    (UUTTestPanels[i] as ISO17025_PressureSwitchTestPanelViewModel).WorkingMultimeter = null;

                    if (i < AllMultimeters.Count)
                    {
                        (UUTTestPanels[i] as ISO17025_PressureSwitchTestPanelViewModel).WorkingMultimeter = AllMultimeters[i];
                    }
                }
            }
        }

        #region 暂停方案

        protected override void SetPauseStatus()
        {
            // Blocks the calling thread, checking every 300 ms, until another thread changes the
            // status, for example to resume or to stop.
            ProgramStatus = TestProgramStatus.Paused;
            while (ProgramStatus == TestProgramStatus.Paused)
            {
                Thread.Sleep(300);
            }
        }

        #endregion
        #endregion

        protected override void UUTTestPanels_CollectionChanged(object sender,
           NotifyCollectionChangedEventArgs e)
        {
            // The base handles the change first; errors in the extra step are ignored.
            base.UUTTestPanels_CollectionChanged(sender, e);
            try
            {
                if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    // Only the first removed item is handled. If it used a parallel collector
                    // channel, that channel's ChannelControl is cleared.
                    var panelRemoved = ((object[])(e.OldItems.SyncRoot))[0] as ISO17025_PressureSwitchTestPanelViewModel;
                    if (panelRemoved.SelectedParallelCollectorBoardParameterInfo != null)
                    {
                        var boardPosition = panelRemoved.SelectedParallelCollectorBoardParameterInfo.Positioin;
                        var channelPosition = panelRemoved.SelectedParallelCollectorChannelParameterInfo.Positioin;
                        (ParallelCollectorBoardParameters.Where(
                            t =>
                            t.Positioin == boardPosition).FirstOrDefault().ChannelInfoList.Where(
                            t =>
                            t.Positioin == channelPosition).
                        FirstOrDefault() as
                        ParallelCollectorChannelParameterViewModel).
                        ChannelControl = null;
                    }

                }
            }
            catch { }
        }

        protected override PressureCalibrationProfile
            InitializePressureCalibrationProfile()
        {
            // The profile is completed only when the base returns a switch profile; otherwise it
            // is returned as is.
            var profile = base.InitializePressureCalibrationProfile() as
                PressureSwitchCalibrationProfile;
            if (profile != null)
            {
                var pressureSwitchInfo = TestConfiguration.UUTObjects.
               FirstOrDefault() as PressureSwitchInfo;
                // Accuracy is copied from the first UUT in the configuration.
                profile.Accuracy = pressureSwitchInfo.Accuracy;

                // One tolerance from the profile is applied to every point while each point is
                // rebuilt, and the set points are then rounded.
                double diff = profile.GetSetPointDeviationTolerance();
                for (int i = 0; i < profile.Points.Count; i++)
                {
                    var point = profile.Points[i] as SwitchCalibrationPointInfo;
                    profile.InitializeCalibrationPointInfo(ref point, point.SetPoint, diff);
                    profile.Points[i] = point;
                }
                profile.RoundSetPoint(profile.Points);
                //判断是否支持控制器自动校准开关,默认不支持
                profile.CanControllerAutoCalibration = false;
                // Controller auto-calibration is offered only when the controller is real, can
                // measure switches itself, and is also one of the multimeters.
                if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed && WorkingPressureController.CommInstance is IPressureSwitchAutoMeasure && AllMultimeters.Contains(WorkingPressureController))
                {
                    profile.CanControllerAutoCalibration = true;
                }

                // With a multiplex switch the profile is limited to two set points.
                if (EnabledPressureMultiplexSwitch)
                {
                    profile.MaximunSetPointNumber = 2;
                }
            }
            return profile;
        }

        protected override void ShowingPressureProfile(
            PressureProfileWindowViewModel profileViewModel)
        {
            base.ShowingPressureProfile(profileViewModel);
        }

        protected override void ApplyingPressureProfile(
            PressureProfileWindowViewModel profileViewModel)
        {
            // After the base applies the profile, a real multiplex switch enables multiplex mode,
            // but a profile with calibration-mode configuration off disables it again; the second
            // check decides.
            base.ApplyingPressureProfile(profileViewModel);
            var calibrationProfile = profileViewModel.SavedProfile as
                PressureSwitchCalibrationProfile;

            if (WorkingPressureMultiplexSwitch != null && !WorkingPressureMultiplexSwitch.CommInstance.IsVirtualed)
            {
                EnabledPressureMultiplexSwitch = true;
            }

            if (!calibrationProfile.IsCalibrationModeConfigEnabled)
            {
                EnabledPressureMultiplexSwitch = false;
            }
        }


        /// <summary>
        /// Channels are not set during data collection.
        /// </summary>
        protected override bool NeedToSetMultiplexSwitchChannelWhenCollectData
        {
            get { return false; }
        }

        /// <summary>
        /// Pilot lamps are set for the multiplex switch channels.
        /// </summary>
        protected override bool NeedToSetMultiplexSwitchChannelPilotLamps
        {
            get { return true; }
        }

        protected override bool InitializePressureMultiplexSwitch()
        {
            bool temp = false;

            // Returns the base result unchanged.
            temp = base.InitializePressureMultiplexSwitch();

            if (temp == false)
            {
                return temp;
            }

            return temp;
        }

        protected override void RestoreWorkingPressureControllerRate()
        {
            // After the base restores the rates, a controller that supports work modes is also put
            // in FAST mode.
            base.RestoreWorkingPressureControllerRate();
            (WorkingPressureController.CommInstance as IParticularPressureController)?.SetWorkMode(WorkMode.FAST);
        }
        #region new ParallelCollectorMultiplexSwitchTestProgram

        /// <summary>
        /// 是否使用管控器自动校准开关
        /// </summary>
        public bool IsUseControllerAutoCalibrate
        {
            get
            {
                // Recomputed from the profile on every read, so a value assigned through the
                // setter is replaced at the next read. It is true only for a switch profile with
                // calibration-mode configuration off.
                if ((CalibrationProfile as PressureSwitchCalibrationProfile) is PressureSwitchCalibrationProfile psProfile)
                {
                    //管控器自动校准与开关压力伺服电机模式冲突
                    _IsUseControllerAutoCalibrate = !psProfile.IsCalibrationModeConfigEnabled;
                }
                else
                {
                    _IsUseControllerAutoCalibrate = false;
                }
                return (bool)_IsUseControllerAutoCalibrate;
            }
            set
            {
                _IsUseControllerAutoCalibrate = value;
            }
        }

        /// <summary>
        /// Nullable backing value, assigned by the getter before it is cast.
        /// </summary>
        private bool? _IsUseControllerAutoCalibrate = null;

        /// <summary>
        /// 开始管控器自动校准
        /// </summary>
        /// <param name="pstpvm">开关面板</param>
        public bool StartPressureControllerCalibrationProcess(ISO17025_PressureSwitchTestPanelViewModel pstpvm)
        {
            // A null panel returns false without starting any thread.
            if (pstpvm == null)
            {
                return false;
            }
            pstpvm.IsCollectingData = true;

            //清空队列
            _CalibrationEventQueue = new Queue<CalibrationEventHandler>();
            // New queues and events for each panel, so commands left from a previous panel cannot
            // run.
            _CalibrationEventArgsQueue = new Queue<CalibrationEventArgs>();

            //初始化
            _IsHandleCalibrationEvent = true;

            _WaitHandleCalibrationEvent = new AutoResetEvent(false);
            _WaitCalibrationProcessEvent = new AutoResetEvent(false);
            // One argument object is shared by every queued command, and commands write their
            // results into it.
            CalibrationEventArgs e = new CalibrationEventArgs();
            e.CommInstance = WorkingPressureController.CommInstance as IPressureSwitchAutoMeasure;
            e.CalibrationProfile = CalibrationProfile;
            e.UUTTestPanel = pstpvm;

            // The handler thread runs the queued device commands in order; the watcher thread
            // turns status changes into queued stop commands.
            Thread thread = new Thread(HandleCalibrationEvent);
            thread.IsBackground = true;
            thread.Start();

            Thread threadCatch = new Thread(CatchProgramStatus);
            threadCatch.IsBackground = true;
            threadCatch.Start(e);


            // Points run while the handler flag stays set; EnterStopingStatus clears it on stop.
            for (int pointIndex = 0; _IsHandleCalibrationEvent && pointIndex < e.CalibrationProfile.TestProgramPoints.Count; pointIndex++)
            {
                PointIndex = pointIndex;
                CycleIndex = -1;
                ProgramStatus = TestProgramStatus.Calibrating;//这个状态是输入点时间控制停止的标志
                // Every point starts from a vented state before the operator is told which set
                // point comes next.
                Vent();

                DispatcherInvoke(() =>
                {
                    string msg = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CHANGESETPOINT"),
                                                        pointIndex + 1,
                                                        e.CalibrationProfile.TestProgramPoints[pointIndex].SetPoint,
                                                        e.CalibrationProfile.TestProgramPoints[pointIndex].Unit);
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                        msg);
                }
                );
                CurrentSetPoint = e.CalibrationProfile.TestProgramPoints[pointIndex];
                GetWorkingSolutionDevice(CurrentSetPoint);

                #region 读取开关的初始状态
                if (pstpvm.WorkingMultimeter != null || EnabledParallelCollector)
                {
                    if (pstpvm.WorkingMultimeter != null)
                        (pstpvm.WorkingMultimeter.CommInstance as IMultimeter).ClearSwitchStatus();
                    pstpvm.SwitchValue = null;
                    pstpvm.FirstSwitchStatus = SwitchStatus.Unknown;
                    // Clears the device latch and waits, every 200 ms and with no timeout, for a
                    // reader thread to supply a value. Its status becomes the original state of
                    // the measurement.
                    for (; ; )
                    {
                        Thread.Sleep(200);
                        if (pstpvm.SwitchValue != null)
                        {
                            //根据第一次开关状态确定是关得状态还是开得状态
                            e.OriginalStatus = pstpvm.SwitchValue.CurrentStatus;
                            break;
                        }
                    }
                }
                #endregion

                IsUnknownRealControllerValueTargetPressurePressureStringValue = true;
                // Sends the range and then starts auto-measure; the main loop does not wait for
                // either to finish.
                InvokeHandleCalibrationEvent(Process_SetSwitchPressureRange, e);
                InvokeHandleCalibrationEvent(Process_SetSwitchAutoMeasureStart, e);
                for (int cycle = 0; _IsHandleCalibrationEvent && cycle < CycleCount; cycle++)
                {
                    CycleIndex = cycle + 1;
                    var uutTestData = pstpvm.UUTTestData as ISO17025_PressureSwitch_TestData;
                    pstpvm.SelectedPressureSetPointData = uutTestData.SourcePressureData[pointIndex * CycleCount + cycle];
                    // From the second cycle on, the device switches to narrow measurement.
                    if (cycle == 1)
                    {
                        InvokeHandleCalibrationEvent(Process_SetSwitchAutoMeasureStopNarrow, e);
                    }
                    double beforeActionPressure = double.NaN;
                    double thisActionPressure = double.NaN;

                    double laterActionPressure = double.NaN;
                    bool isBeforeActioned = false;
                    bool isLaterActioned = false;
                    // Reads until a rising and a falling action have each been confirmed by two
                    // successive actions in the same direction, or until the handler flag is
                    // cleared.
                    while (_IsHandleCalibrationEvent && (!isBeforeActioned || !isLaterActioned))
                    {
                        Thread.Sleep(10);
                        // Process_GetSwitchValue signals when it has copied the value, so this
                        // wait returns once the handler thread has run it.
                        InvokeHandleCalibrationEvent(Process_GetSwitchValue, e);
                        if (_IsHandleCalibrationEvent)
                            _WaitCalibrationProcessEvent.WaitOne();
                        if (!e.IsOccurred)
                        {
                            continue;
                        }
                        // Odd actions update thisActionPressure and even actions update
                        // laterActionPressure; beforeActionPressure keeps the value just replaced,
                        // for comparison.
                        if (e.IsOddNumberAction)
                        {
                            beforeActionPressure = thisActionPressure;
                            thisActionPressure = e.ActionPressure;
                        }
                        else
                        {
                            beforeActionPressure = laterActionPressure;
                            laterActionPressure = e.ActionPressure;
                        }


                        //当前动作的开关值与上一次同方向动作的开关值小于阈值
                        if (!double.IsNaN(beforeActionPressure))
                        {
                            // The threshold is the UUT's tolerance at this set point divided by
                            // the profile's divider. A tolerance of 0.2 with a divider of 4 gives
                            // 0.05, so 5.01 followed by 5.03 agrees.
                            double tolerance = (e.UUTTestPanel.UUTInfo as PressureSwitchInfo).GetTolerance(e.CalibrationProfile.TestProgramPoints[pointIndex].SetPoint, e.CalibrationProfile.TestProgramPoints[pointIndex].SetPoint);
                            double divideResult = (e.CalibrationProfile as PressureSwitchCalibrationProfile).ControllerAutoCalibrationSwitchToleranceDivide;
                            if (Math.Abs(e.ActionPressure - beforeActionPressure) < tolerance / divideResult)
                            {
                                // The even direction counts only after the odd one has agreed; any
                                // disagreement resets both.
                                if (e.IsOddNumberAction)
                                {
                                    isBeforeActioned = true;
                                }
                                else
                                {
                                    if (isBeforeActioned)
                                    {
                                        isLaterActioned = true;
                                    }
                                }
                            }

                            else
                            {
                                isBeforeActioned = false;
                                isLaterActioned = false;
                            }

                        }


                    }
                    var targetUutTestData = e.UUTTestPanel.UUTTestData as ISO17025_PressureSwitch_TestData;
                    var targetSourcePressureData = targetUutTestData.SourcePressureData[pointIndex * CycleCount + cycle];

                    // For high-type points the odd action is the set value and the even action the
                    // reset; for other types they are swapped.
                    if ((CalibrationProfile.TestProgramPoints[pointIndex] as SwitchCalibrationPointInfo).Type == PressureSwitchSetPointControlType.High)
                    {
                        targetSourcePressureData.SetValue = thisActionPressure;
                        targetSourcePressureData.ResetValue = laterActionPressure;
                    }
                    else
                    {
                        targetSourcePressureData.ResetValue = thisActionPressure;
                        targetSourcePressureData.SetValue = laterActionPressure;
                    }
                    targetSourcePressureData.AssignmentData();
                    targetSourcePressureData.Calculate();
                }
                // After all cycles of a point, auto-measure is stopped, and this thread waits for
                // the handler to confirm.
                InvokeHandleCalibrationEvent(Process_SetSwitchAutoMeasureStop, e);
                if (_IsHandleCalibrationEvent)
                    _WaitCalibrationProcessEvent.WaitOne();
                // The flag set before the measurement is cleared, and the panel's data is
                // recalculated for the point.
                IsUnknownRealControllerValueTargetPressurePressureStringValue = false;
                var ts = pstpvm.UUTTestData;
                ts.Calculate();
            }

            // After the last point a vent is queued and awaited before both threads are shut down.
            InvokeHandleCalibrationEvent(Process_SetControllerVent, e);
            if (_IsHandleCalibrationEvent)
                _WaitCalibrationProcessEvent.WaitOne();
            var temp = thread.IsAlive;//移到杀死线程前，否则事件可能没有运行完就被误杀
            // Clearing the flag and signalling lets the handler thread leave its loop; any thread
            // still alive after 1 ms is aborted.
            _IsHandleCalibrationEvent = false;
            _WaitHandleCalibrationEvent.Set();
            pstpvm.IsCollectingData = false;
            Thread.Sleep(1);
            if (thread.IsAlive)
            {
                thread.Abort();
            }
            if (threadCatch.IsAlive)
            {
                threadCatch.Abort();
            }
            // The result is whether the handler thread was still alive before shutdown;
            // CalibrationProcess stops on false.
            return temp;
        }
        /// <summary>
        /// Signals the handler thread that commands are waiting.
        /// </summary>
        private AutoResetEvent _WaitHandleCalibrationEvent;
        /// <summary>
        /// Signals the main loop that a command which reports back has finished.
        /// </summary>
        private AutoResetEvent _WaitCalibrationProcessEvent;


        /// <summary>
        /// Two parallel queues: the nth method runs with the nth argument, so both must always be
        /// changed together.
        /// </summary>
        private Queue<CalibrationEventHandler> _CalibrationEventQueue = new Queue<CalibrationEventHandler>();
        private Queue<CalibrationEventArgs> _CalibrationEventArgsQueue = new Queue<CalibrationEventArgs>();

        /// <summary>
        /// Run flag shared by the main loop, the handler and the watcher; clearing it ends all
        /// three loops.
        /// </summary>
        private bool _IsHandleCalibrationEvent = false;


        private delegate void CalibrationEventHandler(CalibrationEventArgs e);

        /// <summary>
        /// Both queues are changed under nested locks, always the method queue first, so a method
        /// and its arguments stay paired. The handler is then woken.
        /// </summary>
        private void InvokeHandleCalibrationEvent(CalibrationEventHandler method, CalibrationEventArgs e)
        {
            lock (_CalibrationEventQueue)
            {
                lock (_CalibrationEventArgsQueue)
                {
                    _CalibrationEventQueue.Enqueue(method);
                    _CalibrationEventArgsQueue.Enqueue(e);
                }
            }
            _WaitHandleCalibrationEvent.Set();
        }

        /// <summary>
        /// Drains the queues in order, then sleeps until signalled. An exception ends the thread,
        /// and it is logged only during an active run.
        /// </summary>
        private void HandleCalibrationEvent()
        {
            try
            {
                while (_IsHandleCalibrationEvent)
                {
                    // Count is read without a lock; each dequeue locks its own queue.
                    while (_CalibrationEventQueue.Count > 0)
                    {
                        CalibrationEventHandler method;
                        lock (_CalibrationEventQueue)
                            method = _CalibrationEventQueue.Dequeue();
                        CalibrationEventArgs eventArgs;
                        lock (_CalibrationEventArgsQueue)
                            eventArgs = _CalibrationEventArgsQueue.Dequeue();

                        method.Invoke(eventArgs);

                    }
                    _WaitHandleCalibrationEvent.WaitOne();
                }
            }
            catch (Exception ex)
            {
                if ((ProgramStatus != TestProgramStatus.Finished) &&
                    (ProgramStatus != TestProgramStatus.Stopped) &&
                    (ProgramStatus != TestProgramStatus.Stopping))
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        /// <summary>
        /// Acts once on each change of ProgramStatus. On Stopping it queues stop measure, vent and
        /// the stop step. On other statuses except Pausing it wakes the handler. Pausing does
        /// nothing, so the handler keeps waiting.
        /// </summary>
        private void CatchProgramStatus(object arg)
        {
            CalibrationEventArgs e = arg as CalibrationEventArgs;
            bool lockFlag = true;
            TestProgramStatus currentProgramStatus = TestProgramStatus.NoStartup;
            while (_IsHandleCalibrationEvent)
            {
                if (ProgramStatus != currentProgramStatus)
                {
                    currentProgramStatus = ProgramStatus;
                    lockFlag = false;
                }
                if (!lockFlag)
                {
                    //暂停状态下不做处理
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        InvokeHandleCalibrationEvent(Process_SetSwitchAutoMeasureStop, e);
                        InvokeHandleCalibrationEvent(Process_SetControllerVent, e);
                        InvokeHandleCalibrationEvent(EnterStopingStatus, null);
                    }
                    else if (ProgramStatus != TestProgramStatus.Pausing)
                    {
                        EnterCalibratingStatus(null);
                    }
                    lockFlag = true;
                }
                Thread.Sleep(10);
            }
        }
        /// <summary>
        /// 等待事件处理信号
        /// </summary>
        /// <param name="e"></param>
        private void EnterPausingStatus(CalibrationEventArgs e)
        {
            // Blocks the handler thread until the next signal.
            _WaitHandleCalibrationEvent.WaitOne();
        }

        private void EnterStopingStatus(CalibrationEventArgs e)
        {
            // Clears the run flag and wakes the handler so it leaves its loop, then releases the
            // main loop's wait so the main loop can also end.
            _IsHandleCalibrationEvent = false;
            _WaitHandleCalibrationEvent.Set();
            Thread.Sleep(1);
            _WaitCalibrationProcessEvent.Set();
        }

        private void EnterCalibratingStatus(CalibrationEventArgs e)
        {
            // Only wakes the handler so it continues with its queue.
            _WaitHandleCalibrationEvent.Set();
        }

        private void Process_SetSwitchPressureRange(CalibrationEventArgs e)
        {
            IPressureSwitchAutoMeasure setDevice = e.CommInstance;
            PressureRange range = new PressureRange(e.CalibrationProfile.Range.Down.P, e.CalibrationProfile.Range.Up.P, e.CalibrationProfile.Range.Unit);
            // Sends the profile range with its upper end replaced by the pressure from
            // PressureRangeUpperTargetPressureHandle.
            range.Up = PressureRangeUpperTargetPressureHandle();
            setDevice.SetSwitchPressureRange(range);
        }

        private void Process_SetSwitchAutoMeasureStop(CalibrationEventArgs e)
        {
            IPressureSwitchAutoMeasure setDevice = e.CommInstance;
            setDevice.SetSwitchAutoMeasureStop();
            // Signals the main loop, which waits for this command after each point.
            _WaitCalibrationProcessEvent.Set();
        }

        /// <summary>
        /// Sends the start command without signalling; nothing waits for it.
        /// </summary>
        private void Process_SetSwitchAutoMeasureStart(CalibrationEventArgs e)
        {
            IPressureSwitchAutoMeasure setDevice = e.CommInstance;
            setDevice.SetSwitchAutoMeasureStart();
        }

        /// <summary>
        /// Sends the narrow stop command without signalling.
        /// </summary>
        private void Process_SetSwitchAutoMeasureStopNarrow(CalibrationEventArgs e)
        {
            IPressureSwitchAutoMeasure setDevice = e.CommInstance;
            setDevice.SetSwitchAutoMeasureStopNarrow();
        }

        private void Process_GetSwitchValue(CalibrationEventArgs e)
        {
            ISO17025_PressureSwitchTestPanelViewModel panel = e.UUTTestPanel as ISO17025_PressureSwitchTestPanelViewModel;
            // The previous status and pressure are kept before the new ones are copied in. The
            // pressure is converted to the profile's unit, and the panel must already have a
            // value.
            e.ActionStatusOld = e.ActionStatus;
            e.ActionPressureOld = e.ActionPressure;
            e.ActionStatus = panel.SwitchValue.Status2;
            e.ActionPressure = Pressure.ConvertTo(panel.SwitchValue.ActionPressure2, e.CalibrationProfile.Range.Unit).P;
            _WaitCalibrationProcessEvent.Set();
        }

        /// <summary>
        /// Empty body: running it sends no command to the device and sets no signal.
        /// </summary>
        private void Process_SetControllerVent(CalibrationEventArgs e)
        {
        }
        #endregion
        #endregion
    }
}
