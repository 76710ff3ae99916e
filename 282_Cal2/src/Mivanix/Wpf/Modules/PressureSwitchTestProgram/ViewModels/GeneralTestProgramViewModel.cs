/*
 * These helpers drive a pressure switch test from a worker thread by polling on a timer. One waits
 * for the reference pressure to meet a condition. Another detects when every switch under test has
 * actioned and re-checks it to filter out bounce. Others reset switch states, seed each panel's
 * first expected state, and let the operator retry with widened change-rate ranges when a switch
 * did not act. Only the pressure wait watches the shared ProgramStatus: Pausing blocks in
 * SetPauseStatus and Stopping ends the wait with false. Operator prompts go through
 * DispatcherInvoke, and their answers are read after that call returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.ComponentModel.Composition;

using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;

using Cal2.Windows.Mvvm;

using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase.Entities;
using Cal2.Wpf.Modules.TestProgramBase.Utils;

namespace Cal2.Wpf.Modules.PressureSwitchTestProgram.ViewModels
{
    public partial class GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        #region 成员变量

        private Queue<CalibrationEventHandler> _CalibrationEventQueue;
        private Queue<CalibrationEventArgs> _CalibrationEventArgsQueue;
        private bool _IsHandleCalibrationEvent;
        private AutoResetEvent _WaitHandleCalibrationEvent;
        private AutoResetEvent _WaitCalibrationProcessEvent;
        private string _View = "Cal2UI_TestProgram_PressureSwitchPanelView";
        List<PressureSwitchTestPanelViewModel> _ActionedPressureSwitchTestPanels;

        private PressureSwitchSignalTestProgramHelper _SwitchHelper;
        private PressureSwitchSignalStrokeHelper _StrokeHelper;

        #endregion

        const double THRESHOLD_COEFFICIENT = 2;

        #region  (已实现) WaitRealReferencePressureUntil

        /// <summary>
        /// Uses a 5 minute window, polls every 100 ms, and asks the operator whether to keep
        /// waiting if the window runs out.
        /// </summary>
        bool WaitRealReferencePressureUntil(Predicate<Pressure> condition)
        {
            return this.WaitRealReferencePressureUntil(condition, TimeSpan.FromMinutes(5), TimeSpan.FromMilliseconds(100));
        }

        /// <summary>
        /// The condition is tested against RealReferencePressure once per period. The result is
        /// true on a match, and false on a stop, a declined prompt, or a timeout with timeoutRetry
        /// off.
        /// </summary>
        bool WaitRealReferencePressureUntil(Predicate<Pressure> condition, TimeSpan timeout, TimeSpan period, bool timeoutRetry = true)
        {
            DateTime waitStart = DateTime.Now;

            //等待超时，给出提示框询问是否继续等待
            DateTime waitEnd = waitStart + timeout;
            // waitEnd is fixed before the loop starts, so time spent paused inside SetPauseStatus
            // still uses up the window.
            while (DateTime.Now <= waitEnd)
            {
                // The pause check comes before the condition, so a paused program is not judged on
                // pressure until it resumes.
                if (this.ProgramStatus == TestProgramStatus.Pausing)
                {
                    this.SetPauseStatus();
                }
                if (this.ProgramStatus == TestProgramStatus.Stopping)
                {
                    return false;
                }
                if (condition(this.RealReferencePressure))
                {
                    return true;
                }
                Thread.Sleep(period);
            }

            // The loop only ends on its own once DateTime.Now is past waitEnd, so in practice this
            // checks only timeoutRetry.
            if (timeoutRetry && DateTime.Now > waitEnd)
            {
                // result starts as Yes and is replaced by the answer from the question box shown
                // through DispatcherInvoke.
                MessageBoxResult result = MessageBoxResult.Yes;
                this.DispatcherInvoke(new Action
                    (delegate
                    {
                        result = ACalMessageBox.ShowQuestion(
                            LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PRESSURETOSETPOINT_TIMEOUT_WAITTING"));
                    }));
                if (result == MessageBoxResult.Yes)
                {
                    // Each Yes starts a fresh full window through a nested call, so every extra
                    // wait the operator accepts adds one level of recursion.
                    return WaitRealReferencePressureUntil(condition, timeout, period, true);
                }
            }

            return false;
        }

        #endregion

        #region 多开关【方法】: 所有开关是否都动作到了(开关可能存在滞环情况,所以要执行抗抖动检查)

        /// <summary>
        /// If the first check finds all switches actioned, low-speed control is paused and the
        /// state is re-checked checkShakeTimes times, checkShakePeriod apart. For example, 3 checks
        /// at 100 ms hold for about 300 ms, and any switch that drops out resumes control and gives
        /// false. On success, control is left paused for the caller. The output dictionary holds
        /// the first check's values, and with checkShakeTimes 0 the result is true right after
        /// pausing.
        /// </summary>
        bool IsAllSwitchActionedAntiShake(IPressureController pressureController, int checkShakeTimes, TimeSpan checkShakePeriod,
            out Dictionary<PressureSwitchTestPanelViewModel, SwitchValue> switchPanel_ActionedSwitchValue)
        {
            bool isActioned = false;

            if (this.IsAllSwitchActioned(out switchPanel_ActionedSwitchValue))
            {
                isActioned = true;
                this.PauseLowSpeedControl(pressureController);
                for (int i = 0; i < checkShakeTimes; i++)
                {
                    Thread.Sleep(checkShakePeriod);
                    // The re-check results are not kept, but each call still writes action values
                    // into the panels again.
                    Dictionary<PressureSwitchTestPanelViewModel, SwitchValue> cur;
                    if (!this.IsAllSwitchActioned(out cur))
                    {
                        isActioned = false;
                        this.ContinueLowSpeedControl(pressureController);
                        break;
                    }
                }
            }

            return isActioned;
        }

        /// <summary>
        /// Every entry in UUTTestPanels is cast to PressureSwitchTestPanelViewModel and must be
        /// one, or the as-cast gives null. The dictionary gets a value for each panel whether or
        /// not it actioned. An empty panel list returns true.
        /// </summary>
        public bool IsAllSwitchActioned(out Dictionary<PressureSwitchTestPanelViewModel, SwitchValue> switchPanel_ActionedSwitchValue)
        {
            bool isAllActioned = true;
            switchPanel_ActionedSwitchValue = new Dictionary<PressureSwitchTestPanelViewModel, SwitchValue>();

            for (int i = 0; i < this.UUTTestPanels.Count; i++)
            {
                PressureSwitchTestPanelViewModel testPanel = this.UUTTestPanels[i] as PressureSwitchTestPanelViewModel;

                SwitchValue value;
                bool isActioned = testPanel.IsSwitchActioned(out value);
                switchPanel_ActionedSwitchValue.Add(testPanel, value);
                if (isActioned)
                {
                    // The value is recorded under the current PointIndex, CycleIndex less one and
                    // CurrentStroke each time the panel is seen actioned, so repeated checks write
                    // it again.
                    testPanel.WriteDownSwitchActionValue(this.PointIndex, this.CycleIndex - 1, this.CurrentStroke, value);
                }
                if (!isActioned)
                {
                    isAllActioned = false;
                }
            }

            return isAllActioned;
        }

        #endregion

        #region 方法3: 处理多开关切换时，开关的状态复位问题

        /// <summary>
        /// 复位开关状态，并初始化首次开关状态
        /// </summary>
        private void ResetSwitchStatus(PressureSwitchTestPanelViewModel dutTestPanel)
        {
            // The panel's own reset runs first, then the first expected status is seeded from the
            // live reading.
            dutTestPanel.ResetSwitchStatus();

            //初始化FirstSwitchStatus的值
            if (this.EnabledPressureMultiplexSwitch)
            {
                //处理当前值和位置互锁触点时的逻辑
                int mod2 = -1;
                // With the multiplex switch enabled, the parity of the current set point's
                // SequenceNumber picks the reading. SequenceNumber 3 gives 1 and uses
                // CurrentStatus; 4 gives 0 and uses CurrentStatusL. A negative odd number gives -1
                // in C# and falls into the no-set-point branch.
                var item = this.CurrentSetPoint;
                if (item != null)
                {
                    mod2 = item.SequenceNumber % 2;
                }

                if (mod2 == -1)
                {
                    // This loop, like the others below, polls every 200 ms with no timeout or stop
                    // check until the panel has a SwitchValue.
                    while (true)
                    {
                        if (dutTestPanel.SwitchValue != null)
                        {
                            dutTestPanel.FirstSwitchStatus = SwitchStatus.Unknown;
                            break;
                        }
                        Thread.Sleep(200);
                    }
                }

                if (mod2 == 1)
                {
                    while (true)
                    {
                        if (dutTestPanel.SwitchValue != null)
                        {
                            dutTestPanel.FirstSwitchStatus = ~(dutTestPanel.SwitchValue.CurrentStatus);
                            break;
                        }
                        Thread.Sleep(200);
                    }
                }

                if (mod2 == 0)
                {
                    while (true)
                    {
                        if (dutTestPanel.SwitchValue != null)
                        {
                            dutTestPanel.FirstSwitchStatus = ~(dutTestPanel.SwitchValue.CurrentStatusL);
                            break;
                        }
                        Thread.Sleep(200);
                    }
                }
            }
            else
            {
                // Without multiplexing, the wait also needs a known CurrentStatus, and the first
                // expected status is its complement.
                while (true)
                {
                    if (dutTestPanel.SwitchValue != null
                        && dutTestPanel.SwitchValue.CurrentStatus != SwitchStatus.Unknown)
                    {
                        dutTestPanel.FirstSwitchStatus = ~(dutTestPanel.SwitchValue.CurrentStatus);
                        break;
                    }
                    Thread.Sleep(200);
                }
            }
        }


        private void ResetAllSwitchStatus(PressureSwitchTestStroke testStroke)
        {
            List<PressureSwitchTestPanelViewModel> dutTestPanels = null;
            // With multiplexing every panel is reset. Otherwise only panels with a
            // WorkingMultimeter are reset and seeded, and the rest are left as they are.
            if (this.EnabledPressureMultiplexSwitch)
                dutTestPanels = this.UUTTestPanels.Select(p => p as PressureSwitchTestPanelViewModel).ToList();
            else
                dutTestPanels = this.UUTTestPanels.Select(p => p as PressureSwitchTestPanelViewModel).Where(p => p.WorkingMultimeter != null).ToList();

            dutTestPanels.ForEach(p => p.ResetSwitchStatus());

            //初始化FirstSwitchStatus的值
            if (this.EnabledPressureMultiplexSwitch)
            {
                //处理当前值和位置互锁触点时的逻辑
                int mod2 = -1;
                var profile = this.CalibrationProfile as PressureSwitchCalibrationProfile;
                if (profile != null)
                {
                    if (!profile.IsManual)
                    {
                        // count is a nullable int, so a null point list fails the > 1 test and
                        // mod2 stays -1.
                        var count = profile.TestProgramPoints?.Count;

                        if (count > 1)
                        {
                            // Parity comes from PointIndex + 1, and only for an automatic profile
                            // with more than one point. PointIndex 0 gives 1 and uses
                            // CurrentStatus; PointIndex 1 gives 0 and uses CurrentStatusL.
                            mod2 = (this.PointIndex + 1) % 2;
                        }
                    }
                }

                if (mod2 == -1)
                {
                    while (true)
                    {
                        if (dutTestPanels.All(p => p.SwitchValue != null))
                        {
                            dutTestPanels.ForEach(p => p.FirstSwitchStatus = SwitchStatus.Unknown);
                            break;
                        }
                        Thread.Sleep(200);
                    }
                }

                // A multiplex switch that reports auto channel count also enters this branch
                // whatever mod2 is. With mod2 -1, the Unknown seed is then overwritten by
                // ~CurrentStatus. With mod2 0, this value is set and then overwritten by the
                // CurrentStatusL branch below.
                if (mod2 == 1 ||
                    (this.WorkingPressureMultiplexSwitch?.CommInstance is IPressureSwitchOfChannelCount) &&
                    (this.WorkingPressureMultiplexSwitch?.CommInstance as IPressureSwitchOfChannelCount).IsAutoGetChannelCount)//程控开关自动判断数组逻辑
                {
                    while (true)
                    {
                        if (dutTestPanels.All(p => p.SwitchValue != null))
                        {
                            dutTestPanels.ForEach(p => p.FirstSwitchStatus = ~(p.SwitchValue.CurrentStatus));
                            break;
                        }
                        Thread.Sleep(200);
                    }
                }

                if (mod2 == 0)
                {
                    while (true)
                    {
                        if (dutTestPanels.All(p => p.SwitchValue != null))
                        {
                            dutTestPanels.ForEach(p => p.FirstSwitchStatus = ~(p.SwitchValue.CurrentStatusL));
                            break;
                        }
                        Thread.Sleep(200);
                    }
                }
            }
            else
            {
                // Every selected panel must show a known status before any is seeded. With no
                // selected panels, All is true and this returns at once.
                while (true)
                {
                    if (dutTestPanels.All(p => p.SwitchValue != null && p.SwitchValue.CurrentStatus != SwitchStatus.Unknown))
                    {
                        dutTestPanels.ForEach(p => p.FirstSwitchStatus = ~(p.SwitchValue.CurrentStatus));
                        break;
                    }
                    Thread.Sleep(200);
                }
            }
        }

        #endregion

        #region 方法6: 没有动作，询问是否修改变化率上下限区间

        /// <summary>
        /// With a null pointInfo, no dialog is shown and no retry is requested. If the dialog
        /// returns true, the operator's new high and low change rates are copied into pointInfo and
        /// a retry is flagged. Any other dialog result leaves pointInfo unchanged.
        /// </summary>
        private void AskForModifyChangeRateRange(out bool isRetryControl, ref SwitchCalibrationPointInfo pointInfo)
        {
            isRetryControl = false;
            if (pointInfo == null)
                return;

            SwitchNoActionModifyChangeRateRangeViewModel vm = new SwitchNoActionModifyChangeRateRangeViewModel() { PointInfo = pointInfo };
            bool? result = true;
            this.DispatcherInvoke(new Action
                (delegate
                {
                    result = ModuleManager.Instance.ShowView(this._uiVisualizer, "Cal2UI_TestProgram_SwitchNoActionModifyChangeRateRangeView", vm, this.View, this.MyWindow);
                }));
            if (result == true)
            {
                isRetryControl = true;
                pointInfo.ChangeRateHigh = vm.ResultPointInfo.ChangeRateHigh;
                pointInfo.ChangeRateLow = vm.ResultPointInfo.ChangeRateLow;
            }
        }

        /// <summary>
        /// On Yes, the active stroke's range is widened by scaling each bound's distance from the
        /// set point by 1.5. For example, HighSetPoint 10 with Up.P 9 and Down.P 8 becomes Up.P 8.5
        /// and Down.P 7. Repeated retries compound the factor: 1.5, then 2.25.
        /// </summary>
        private void AskForModifyChangeRateRange(out bool isRetryControl, ref PressureSwitchHighLowCalibrationPointInfo pointInfo, PressureSwitchTestStroke currentStroke)
        {
            isRetryControl = false;
            MessageBoxResult result = MessageBoxResult.Yes;
            this.DispatcherInvoke(new Action
                (delegate
                {
                    result = ACalMessageBox.ShowQuestion(
                        LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PRESSURETOSETPOINT_EXPANDRETRY"));
                }));
            if (result == MessageBoxResult.Yes)
            {
                isRetryControl = true;
                double ratio = 1.5;
                // Ascending adjusts only the high set point range and descending only the low one.
                // Any other stroke value flags a retry without changing anything.
                if (currentStroke.Stroke == TestStroke.Asc)
                {
                    double maxDVector = pointInfo.HighSetPoint - pointInfo.HighSetPointChangeRateRange.Up.P;
                    double minDVector = pointInfo.HighSetPoint - pointInfo.HighSetPointChangeRateRange.Down.P;
                    pointInfo.HighSetPointChangeRateRange.Up.P = pointInfo.HighSetPoint - maxDVector * ratio;
                    pointInfo.HighSetPointChangeRateRange.Down.P = pointInfo.HighSetPoint - minDVector * ratio;
                }
                else if (currentStroke.Stroke == TestStroke.Desc)
                {
                    double maxDVector = pointInfo.LowSetPoint - pointInfo.LowSetPointChangeRateRange.Up.P;
                    double minDVector = pointInfo.LowSetPoint - pointInfo.LowSetPointChangeRateRange.Down.P;
                    pointInfo.LowSetPointChangeRateRange.Up.P = pointInfo.LowSetPoint - maxDVector * ratio;
                    pointInfo.LowSetPointChangeRateRange.Down.P = pointInfo.LowSetPoint - minDVector * ratio;
                }
            }
        }

        #endregion

        /// <summary>
        /// Blocks the calling thread, checking every 300 ms, until another thread moves
        /// ProgramStatus away from Paused.
        /// </summary>
        protected override void SetPauseStatus()
        {
            this.ProgramStatus = TestProgramStatus.Paused;
            while (this.ProgramStatus == TestProgramStatus.Paused)
            {
                Thread.Sleep(300);
            }
        }
    }
}
