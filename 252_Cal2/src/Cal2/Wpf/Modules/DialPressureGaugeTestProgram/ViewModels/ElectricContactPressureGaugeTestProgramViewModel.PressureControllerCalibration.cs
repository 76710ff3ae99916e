using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.Utils;
using Cal2.DomainModel.Calibration.Profiles;
using System.Threading;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel;
using Cal2.MetrologyBase.Electricity;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Pressure;
using System.ComponentModel.Composition;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Mvvm;
using Cal2.Util;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Wpf.Modules.TestProgramBase.Entities;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Localization = Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    /// <summary>
    /// 弹簧管电接点压力表测试程序通知一体机ViewModel类
    /// </summary>
    public partial class ElectricContactPressureGaugeTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// Pushes the view model's SelectedTestItemIndex to every panel; each panel must be an
        /// ElectricContactPressureGaugeTestPanelViewModel, because any other type casts to null and
        /// the assignment throws.
        /// </summary>
        private void SetCurrentTestItem()
        {
            for (int i = 0; i < this.UUTTestPanels.Count; i++)
            {
                (this.UUTTestPanels[i] as ElectricContactPressureGaugeTestPanelViewModel).SelectedTestItemIndex = SelectedTestItemIndex;
            }
        }
        protected override void BeforeSaveCalibrationData()
        {
        }
        /// <summary>
        /// 判断profile是否只与报告更改有关
        /// </summary>
        protected override bool IsProfileChangeHasInfluenceToData(PressureCalibrationProfile profile)
        {
            // A null profile is treated as causing no data change.
            if (profile == null)
                return false;

            ElectricContactPressureGaugeCalibrationProfile old = this.CalibrationProfile as ElectricContactPressureGaugeCalibrationProfile;
            // Short-circuit order: the base check runs first, then the tapping flag, and the
            // set-point list comparison on the old profile only runs when both earlier checks
            // found no difference.
            bool result =
                base.IsProfileChangeHasInfluenceToData(profile)
                || profile.IsTapping != this.CalibrationProfile.IsTapping
                || !old.IsElectricSetPointsListEqual(profile as ElectricContactPressureGaugeCalibrationProfile);

            return result;
        }

        public override void ReverseCalDataInput()
        {
            // For each panel, the not-tapped values are collected before the tapped values.
            for (int i = 0; i < this.UUTTestPanels.Count; i++)
            {
                ElectricContactPressureGaugeTestPanelViewModel pstpvm = this.UUTTestPanels[i] as ElectricContactPressureGaugeTestPanelViewModel;
                pstpvm.CollectNotTappedUUTValue();
                pstpvm.CollectTappedUUTValue();
            }
        }

        protected override void RestoreWorkingPressureControllerRate()
        {
            // Base rate restoring runs first, and then controllers that support it are switched
            // back to fast mode.
            base.RestoreWorkingPressureControllerRate();

            // Only controllers implementing IParticularPressureController are switched to FAST;
            // other controllers keep whatever the base restore left.
            if (this.WorkingPressureController.CommInstance is IParticularPressureController)
            {
                (this.WorkingPressureController.CommInstance as IParticularPressureController).SetWorkMode(WorkMode.FAST);
            }
        }

        #region 向上或向下调压（对第一点和第二点使用）
        /// <summary>
        /// 等待压力控制器的真实压力（取自基准源Pe）满足某条件
        /// </summary>
        /// <param name="condition">判断的条件</param>
        /// <returns>取消返回false，否则返回true</returns>
        private bool WaitRealReferencePressureUntil(Predicate<Pressure> condition, TimeSpan timeout, TimeSpan period)
        {
            // The deadline is fixed once at entry, so time spent paused counts against the
            // timeout; for example, a 30 s timeout with a 500 ms period allows about 60 condition
            // checks.
            DateTime timeoutStart = DateTime.Now;
            DateTime timeoutEnd = timeoutStart + timeout;
            while ((DateTime.Now <= timeoutEnd))
            {
                //如果暂停，则暂停
                if (this.ProgramStatus == TestProgramStatus.Pausing)
                {
                    this.SetPauseStatus();
                }
                // The stop check runs after pause handling in the same pass, so a stop requested
                // during a pause ends the wait with false before the condition is tested.
                if (this.ProgramStatus == TestProgramStatus.Stopping)
                {
                    return false;
                }

                if (condition(this.RealReferencePressure))
                {
                    return true;
                }
                System.Threading.Thread.Sleep(period);
            }
            // Timing out returns false exactly like a stop, so the caller cannot tell the two
            // apart from the result.
            return false;
        }

        /// <summary>
        /// Debounces the "all switched" state: once every panel reports an action, low-speed
        /// control is paused and the state is rechecked checkShakeTimes times, checkShakePeriod
        /// apart. For example, 3 checks at 100 ms require about 300 ms of steady action. A lapse
        /// resumes low-speed control and returns false; on success low-speed control stays paused.
        /// </summary>
        private bool IsAllSwitchActionedAntiShake(IPressureController pressureController, int checkShakeTimes, TimeSpan checkShakePeriod,
            int pointIndex, TestStroke currentStroke, bool isThreeAdjustment, bool isUpper)
        {
            bool result = false;
            if (IsAllSwitchActioned(this.RealReferencePressure, pointIndex, currentStroke, isThreeAdjustment, isUpper))
            {
                result = true;

                this.PauseLowSpeedControl(pressureController);
                // With checkShakeTimes of 0 the first positive check is accepted without any
                // recheck.
                for (int i = 0; i < checkShakeTimes; i++)
                {
                    Thread.Sleep(checkShakePeriod);
                    if (!IsAllSwitchActioned(this.RealReferencePressure, pointIndex, currentStroke, isThreeAdjustment, isUpper))
                    {
                        result = false;
                        this.ContinueLowSpeedControl(pressureController);
                        break;
                    }
                }
            }

            // Runs whatever the debounce result was, so every panel that has already switched gets
            // its value written by WriteDownSwitchActionValue even when this call returns false.
            for (int i = 0; i < this.UUTTestPanels.Count; i++)
            {
                ElectricContactPressureGaugeTestPanelViewModel pstpvm = this.UUTTestPanels[i] as ElectricContactPressureGaugeTestPanelViewModel;
                List<Pressure> pressureList;
                bool isSwitchActioned;

                isSwitchActioned = pstpvm.IsSwitchActioned(out pressureList, isUpper);
                if (isSwitchActioned)
                    this.WriteDownSwitchActionValue(pstpvm, pointIndex, currentStroke, isThreeAdjustment, isUpper);
            }

            return result;
        }

        /// <summary>
        /// True only when every panel's IsSwitchActioned reports an action in the isUpper
        /// direction; it stops at the first panel without one, and with no panels it returns true.
        /// </summary>
        private bool IsAllSwitchActioned(Pressure realReferencePressure, int pointIndex, TestStroke currentStroke, bool isThreeAdjustment, bool isUpper)
        {
            bool result = true;
            List<int> timeIndexs = new List<int>();            
            for (int i = 0; i < this.UUTTestPanels.Count; i++)
            {
                ElectricContactPressureGaugeTestPanelViewModel pstpvm = this.UUTTestPanels[i] as ElectricContactPressureGaugeTestPanelViewModel;
                List<Pressure> pressureList;
                bool isSwitchActioned;
                
                isSwitchActioned = pstpvm.IsSwitchActioned(out pressureList, isUpper);                
                if (!isSwitchActioned)
                {
                    result = false;
                    break;
                }             
            }            
            return result;
        }

        /// <summary>
        /// Resets switch tracking on the chosen panels, then blocks, polling every 200 ms, until
        /// each of them has a fresh SwitchValue, and seeds FirstSwitchStatus from it.
        /// </summary>
        private void ResetAllSwitchStatus(bool isUpper)
        {
            List<ElectricContactPressureGaugeTestPanelViewModel> vms = null;
            // With the multiplex switch every panel takes part; without it only panels that own a
            // multimeter do.
            if (this.EnabledPressureMultiplexSwitch)
                vms = this.UUTTestPanels.Select(p => p as ElectricContactPressureGaugeTestPanelViewModel).ToList();
            else
                vms = this.UUTTestPanels.Select(p => p as ElectricContactPressureGaugeTestPanelViewModel).Where(p => p.WorkingMultimeter != null).ToList();

            vms.ForEach(p => 
            {
                p.ResetSwitchStatus();
            });
            if (this.EnabledPressureMultiplexSwitch)
            {
                // isNormal stays true when the profile is null or its adjust type is anything
                // other than ThreeAdjustment.
                bool isNormal = true;
                ElectricContactPressureGaugeCalibrationProfile profile = this.CalibrationProfile as ElectricContactPressureGaugeCalibrationProfile;
                if (profile != null)
                {
                    if (profile.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                    {
                        isNormal = false;
                    }
                }
                if (isNormal)
                {
                    while (true)
                    {
                        // In normal multiplex mode FirstSwitchStatus is set to Unknown instead of
                        // being taken from the reading.
                        if (vms.All(p => p.SwitchValue != null))
                        {
                            vms.ForEach(p => p.FirstSwitchStatus = SwitchStatus.Unknown);
                            break;
                        }
                        Thread.Sleep(200);
                    }
                }
                else
                {
                    // For three-adjustment, the lower contact is seeded from the complement of
                    // CurrentStatus, and the upper contact (isUpper) from the complement of
                    // CurrentStatusL.
                    if (!isUpper)
                    {
                        while (true)
                        {
                            if (vms.All(p => p.SwitchValue != null))
                            {
                                vms.ForEach(p => p.FirstSwitchStatus = ~p.SwitchValue.CurrentStatus);
                                break;
                            }
                            Thread.Sleep(200);
                        }
                    }
                    if (isUpper)
                    {
                        while (true)
                        {
                            if (vms.All(p => p.SwitchValue != null))
                            {
                                vms.ForEach(p => p.FirstSwitchStatus = ~p.SwitchValue.CurrentStatusL);
                                break;
                            }
                            Thread.Sleep(200);
                        }
                    }
                }
            }
            else
            {
                while (true)
                {
                    // Without the multiplex switch, a reading whose CurrentStatus is still Unknown
                    // does not count, so the wait continues until a definite status arrives on
                    // every panel.
                    if (vms.All(p => p.SwitchValue != null && p.SwitchValue.CurrentStatus != SwitchStatus.Unknown))
                    {
                        vms.ForEach(p => p.FirstSwitchStatus = ~p.SwitchValue.CurrentStatus);
                        break;
                    }
                    Thread.Sleep(200);
                }
            }
        }

        /// <summary>
        /// Asks the operator on the UI thread whether to retry control; the answer reaches this
        /// thread through the captured result, and only Yes sets isRetryControl.
        /// </summary>
        private void AskForModifyChangeRateRange(out bool isRetryControl)
        {
            isRetryControl = false;
            // result starts as Yes, so Yes is kept unless the dialog stores a different answer.
            MessageBoxResult result = MessageBoxResult.Yes;
            this.DispatcherInvoke(new Action(() => 
            {
                result = ACalMessageBox.ShowQuestion(Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                    Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PRESSURETOSETPOINT_RETRY"));
            }));
            if (result == MessageBoxResult.Yes)
            {
                isRetryControl = true;
            }
        }
        #endregion

        protected override PressureCalibrationProfile InitializePressureCalibrationProfile()
        {
            // If the base returns a profile of another type, the cast yields null and null is
            // returned unchanged.
            ElectricContactPressureGaugeCalibrationProfile profile = base.InitializePressureCalibrationProfile() as ElectricContactPressureGaugeCalibrationProfile;
            if (profile != null)
            {
                // Auto calibration is allowed only when every condition holds: a controller is
                // present, it is not virtual, it implements IPressureSwitchAutoMeasure, and it
                // also appears in AllMultimeters; otherwise the flag stays false.
                profile.CanControllerAutoCalibration = false;
                if (this.WorkingPressureController != null 
                    && !this.WorkingPressureController.CommInstance.IsVirtualed 
                    && this.WorkingPressureController.CommInstance is IPressureSwitchAutoMeasure
                    && this.AllMultimeters.Contains(this.WorkingPressureController))
                {
                    profile.CanControllerAutoCalibration = true;
                }
            }
            return profile;
        }
        
        /// <summary>
        /// Returns false for a null panel, a stop, a profile of the wrong type or a failed
        /// preparation step; after a full run it returns whether the handler thread was still alive
        /// at the end.
        /// </summary>
        public bool StartPressureControllerCalibrationProcess(ElectricContactPressureGaugeTestPanelViewModel pstpvm)
        {
            if (pstpvm == null)
            {
                return false;
            }
            /////准备工作
            _CalibrationEventQueue = new Queue<CalibrationEventHandler>();
            _CalibrationEventArgsQueue = new Queue<CalibrationEventArgs>();
            _IsHandleCalibrationEvent = true;
            _WaitHandleCalibrationEvent = new AutoResetEvent(false);
            _WaitCalibrationProcessEvent = new AutoResetEvent(false);

            // This single args object travels with every queued step, so handlers and this method
            // exchange results (IsOccurred, ActionPressure, OriginalStatus) through its fields.
            CalibrationEventArgs e = new CalibrationEventArgs();
            e.CommInstance = this.WorkingPressureController.CommInstance as IPressureSwitchAutoMeasure;
            e.CalibrationProfile = this.CalibrationProfile as ElectricContactPressureGaugeCalibrationProfile;
            e.UUTTestPanel = pstpvm;

            // The worker runs as a background thread so it cannot keep the process alive;
            // CatchProgramStatus gets the shared args object as its start parameter.
            Thread thread = new Thread(HandleCalibrationEvent);
            thread.IsBackground = true;
            thread.Start();

            Thread threadCatchStatus = new Thread(CatchProgramStatus);
            threadCatchStatus.IsBackground = true;
            threadCatchStatus.Start(e);

            /////开始测试
            ElectricContactPressureGaugeCalibrationProfile eCalProfile = e.CalibrationProfile as ElectricContactPressureGaugeCalibrationProfile;
            if (eCalProfile == null)
            {
                return false;
            }

            //2.测量
            for (int pointIndex = 0; _IsHandleCalibrationEvent && (pointIndex < eCalProfile.ElectricContactSetPointNumber); pointIndex++)
            {
                //如果暂停，则暂停
                if (this.ProgramStatus == TestProgramStatus.Pausing)
                {
                    this.SetPauseStatus();
                }
                if (this.ProgramStatus == TestProgramStatus.Stopping)
                {
                    return false;
                }

                this.ProgramStatus = TestProgramStatus.Calibrating;

                // Three-adjustment tests two contacts per set point: i = 0 uses
                // ElectricContactSetPoints and i = 1 uses ElectricContactUpperLimitSetPoints.
                // Results go to index pointIndex * 2 + i, so point 1 with i = 1 fills entry 3.
                if (eCalProfile.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        //如果暂停，则暂停
                        if (this.ProgramStatus == TestProgramStatus.Pausing)
                        {
                            this.SetPauseStatus();
                        }
                        if (this.ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return false;
                        }

                        //3.步骤
                        if (i == 0)
                        {
                            // The prompt runs on the UI thread; "SW1" is passed as the last format
                            // argument only when the multiplex switch is enabled, and an empty
                            // string otherwise.
                            this.DispatcherInvoke(new Action(() =>
                            {
                                string msg = string.Format(Localization.LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_ELECTRICCONTACTPRESSURE_TIPINFO"),
                                    eCalProfile.ElectricContactSetPoints[pointIndex].SetPoint,
                                    eCalProfile.ElectricContactSetPoints[pointIndex].Unit,
                                    pstpvm.PanelName,
                                    this.EnabledPressureMultiplexSwitch ? "SW1" : "");  
                                ACalMessageBox.ShowInfo(Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), msg);
                            }));
                        }
                        else if (i == 1)
                        {
                            this.DispatcherInvoke(new Action(() =>
                            {
                                
                                string msg = string.Format(Localization.LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_ELECTRICCONTACTPRESSURE_TIPINFO"),
                                    eCalProfile.ElectricContactUpperLimitSetPoints[pointIndex].SetPoint,
                                    eCalProfile.ElectricContactUpperLimitSetPoints[pointIndex].Unit,
                                    pstpvm.PanelName,
                                    this.EnabledPressureMultiplexSwitch ? "SW1" : ""); 
                                ACalMessageBox.ShowInfo(Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), msg);
                            }));
                        }

                        //此处自动控制或手动控制
                        if (!BeforeGetControlerCalActionValue(e, pstpvm, pointIndex))
                        {
                            return false;
                        }

                        JJG52_2013_TestIemData jjg = pstpvm.UUTTestData as JJG52_2013_TestIemData;
                        ElectricContactPressureGaugeSetPointData data = jjg.ElectricContactPressureData[pointIndex * 2 + i];
                        // FinishTestDate is cleared here and set again only after the values are
                        // calculated, so a null marks an unfinished entry.
                        data.StartTestDate = DateTime.Now;
                        data.FinishTestDate = null;

                        double highActionPressure;
                        double lowActionPressure;

                        //是否触发都会抓到
                        this.GetControlerCalActionValue(e, out highActionPressure, out lowActionPressure);

                        // Either value can still be NaN when the measuring loop ended because the
                        // handler flag was cleared before that action was seen.
                        data.AscSwitchingValue = highActionPressure;
                        // The string forms are rounded to the reference's decimal digits, while
                        // the numeric fields keep full precision.
                        data.AscSwitchingValueStr = DecimalDigitsRound.Round(data.AscSwitchingValue, jjg.ReferenceDecimalDigits);
                        data.DescSwitchingValue = lowActionPressure;
                        data.DescSwitchingValueStr = DecimalDigitsRound.Round(data.DescSwitchingValue, jjg.ReferenceDecimalDigits);

                        // AssignmentData runs before Calculate, so the calculation works on the
                        // newly assigned switching values.
                        data.AssignmentData();
                        data.Calculate();
                        data.FinishTestDate = DateTime.Now;
                    }
                }
                else
                {
                    //此处自动控制或手动控制
                    if (!BeforeGetControlerCalActionValue(e, pstpvm, pointIndex))
                    {
                        return false;
                    }

                    JJG52_2013_TestIemData jjg = pstpvm.UUTTestData as JJG52_2013_TestIemData;
                    // Outside three-adjustment there is one data entry per set point, indexed
                    // directly by pointIndex.
                    ElectricContactPressureGaugeSetPointData data = jjg.ElectricContactPressureData[pointIndex];
                    data.StartTestDate = DateTime.Now;
                    data.FinishTestDate = null;

                    double highActionPressure;
                    double lowActionPressure;

                    //是否触发都会抓到
                    this.GetControlerCalActionValue(e, out highActionPressure, out lowActionPressure);

                    data.AscSwitchingValue = highActionPressure;
                    data.AscSwitchingValueStr = DecimalDigitsRound.Round(data.AscSwitchingValue, jjg.ReferenceDecimalDigits);
                    data.DescSwitchingValue = lowActionPressure;
                    data.DescSwitchingValueStr = DecimalDigitsRound.Round(data.DescSwitchingValue, jjg.ReferenceDecimalDigits);

                    data.AssignmentData();
                    data.Calculate();
                    data.FinishTestDate = DateTime.Now;
                }

                // After each set point, auto-measurement is stopped through the worker, and the
                // wait is skipped if the flag was already cleared, because then nothing would
                // signal it.
                this.InvokeHandleCalibrationEvent(this.Process_SetSwitchAutoMeasureStop, e);
                if (_IsHandleCalibrationEvent) _WaitCalibrationProcessEvent.WaitOne();
                //在新点开始改当前数据
                this.IsUnknownRealControllerValueTargetPressurePressureStringValue = false;
                //刷新误差显示
                TestDataBase data1 = pstpvm.UUTTestData;
                data1.Calculate();  //依然需要计算，用于判断合格与否（红色提示）
            }

            /////结束测试
            InvokeHandleCalibrationEvent(this.Process_SetControllerVent, e);
            // Venting the controller is the last queued step, again waited on only while the
            // worker is active.
            if (_IsHandleCalibrationEvent) _WaitCalibrationProcessEvent.WaitOne();

            // Captured before the flag is cleared; the worker ends early only through its
            // exception handler, so false means a handler threw during the run.
            bool result = thread.IsAlive;
            _IsHandleCalibrationEvent = false;
            // Clearing the flag and then setting the event wakes the worker from WaitOne so it
            // sees the flag and leaves its loop; the 1 ms sleep gives it a chance to do so.
            _WaitHandleCalibrationEvent.Set();
            Thread.Sleep(1);

            if (thread.IsAlive)
            {
                thread.Abort();
            }

            if (threadCatchStatus.IsAlive)
            {
                threadCatchStatus.Abort();
            }

            return result;
        }

        #region 处理相关
        /// <summary>
        /// Sets the high slew rate and targets zero pressure. If zero lies outside the profile
        /// range, the target becomes the value GetTheNearestOne picks from the two range ends, for
        /// example the lower end of a 0.1 to 1.6 range. The base range and vacuum handlers then
        /// adjust the target before it is sent.
        /// </summary>
        private bool BeforeGetControlerCalActionValue(CalibrationEventArgs e, ElectricContactPressureGaugeTestPanelViewModel pstpvm, int pointIndex)
        {
            if (!SetSlewrate(SlewRateMode.High, null))
                return false;

            Pressure destination = ZERO_PRESSURE;
            //条件保护
            if (!e.CalibrationProfile.Range.Contains(destination))
            {
                double min = _StrokeHelper.GetTheNearestOne(destination.P, new List<double>()
                    { e.CalibrationProfile.Range.Down.P, e.CalibrationProfile.Range.Up.P});
                destination = new Pressure(min, e.CalibrationProfile.Range.Unit.Name);
            }

            destination = base.InvalidRangeTargetPressureHandle(destination);
            destination = base.VacuumTargetPressureHandle(destination);
            if (!SetTargetPressure(destination))
                return false;

            Thread.Sleep(100);
            // The live reading is converted into the profile range unit, so RealControllerValue
            // uses the same unit as the set points.
            PressureControllerMeasureValue value = (this.WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
            value.CurrentPressure = new Pressure(UnitConverter.TransferUnit(value.CurrentPressure.P,
                value.CurrentPressure.Unit, e.CalibrationProfile.Range.Unit), e.CalibrationProfile.Range.Unit.Name);
            this.RealControllerValue = value;
            // Waits until the controller reports stable, or the reference is within 1 % of the
            // range span (0.016 for a span of 1.6), then switches to measure mode; test mode skips
            // the wait.
            while (true)
            {
                if (SystemTestDevice.IsTestMode)
                {
                    break;
                }
                
                if (this.ProgramStatus == TestProgramStatus.Stopping)
                {
                    return false;
                }

                if (_SwitchHelper.IsRealControllerStable() || 
                    _SwitchHelper.IsRealReferencePressureCloseToTarget(destination, e.CalibrationProfile.Range.GetSpan() * 0.01))
                {
                    (this.WorkingPressureController.CommInstance as IPressureController).SetMeasureMode();
                    break;
                }
                Thread.Sleep(100);
            }

            // In three-adjustment both contacts of a set point use the same TestProgramPoints
            // entry, because pointIndex is shared.
            this.CurrentSetPoint = e.CalibrationProfile.TestProgramPoints[pointIndex];
            GetWorkingSolutionDevice(this.CurrentSetPoint);

            // Stale switch data are cleared, and the first new reading becomes OriginalStatus, the
            // baseline that later actions are judged against.
            if (pstpvm.WorkingMultimeter != null || this.EnabledParallelCollector)
            {
                if (pstpvm.WorkingMultimeter != null)
                    (pstpvm.WorkingMultimeter.CommInstance as IMultimeter).ClearSwitchStatus();
                pstpvm.SwitchValue = null;
                pstpvm.FirstSwitchStatus = SwitchStatus.Unknown;
                while (true)
                {
                    Thread.Sleep(200);
                    if (pstpvm.SwitchValue != null)
                    {
                        e.OriginalStatus = pstpvm.SwitchValue.CurrentStatus;
                        break;
                    }
                }
            }
            this.IsUnknownRealControllerValueTargetPressurePressureStringValue = true;

            // These two steps are queued without waiting; the queue is first in, first out, so
            // they run before the Process_GetSwitchValue requests queued next.
            this.InvokeHandleCalibrationEvent(Process_SetSwitchPressureRange, e);
            this.InvokeHandleCalibrationEvent(Process_SetSwitchAutoMeasureStart, e);
            return true;
        }

        /// <summary>
        /// 获取控制器的动作压力（GetActionPressure）值
        /// </summary>
        private void GetControlerCalActionValue(CalibrationEventArgs e, out double highActionPressureNew, out double lowActionPressureNew)
        {
            // Repeatedly queues Process_GetSwitchValue and waits for it, ignoring passes with no
            // action. Odd-numbered actions update the high value and even-numbered ones the low
            // value, and each new value is compared with the previous one of the same kind. The
            // loop ends once a high pair and then a low pair both repeat within tolerance, or when
            // the handler flag is cleared.
            double lastActionPressure = double.NaN;
            highActionPressureNew = double.NaN;
            lowActionPressureNew = double.NaN;

            ElectricContactPressureGaugeCalibrationProfile eCalProfile = e.CalibrationProfile as ElectricContactPressureGaugeCalibrationProfile;
            //当此动作点压力大于上次（有判定，为20%S到400%S）且The switch shows tendency of actioning现象且回差小于4%FS则真正原始动作
            //回差并不是卸载后。三个判定条件
            bool isActionPressureRisable = false;
            bool IsActionPressureCanAccept = false;
            double precentRangeMin;
            double precentRangeMax;
            // Every tolerance is divided by this ratio, so a larger ratio narrows the acceptance
            // window.
            double resultRatio = eCalProfile.ControllerAutoCalibrationSwitchToleranceDivide;
            ElectricContactPressureGaugeInfo uutInfo = e.UUTTestPanel.UUTInfo as ElectricContactPressureGaugeInfo;
            // range is the absolute span of the gauge's own range, not the profile range.
            double range = Math.Abs(uutInfo.Range.Up.P - uutInfo.Range.Down.P);
            while (_IsHandleCalibrationEvent && (!isActionPressureRisable || (!IsActionPressureCanAccept)))
            {               
                Thread.Sleep(10);
                this.InvokeHandleCalibrationEvent(Process_GetSwitchValue, e);
                if (_IsHandleCalibrationEvent) _WaitCalibrationProcessEvent.WaitOne();
                if (!e.IsOccurred)
                {
                    continue;
                }

                //此处约定数字为奇数次为HighSwitchStatus
                if (e.IsOddNumberAction)
                {
                    lastActionPressure = highActionPressureNew;
                    highActionPressureNew = e.ActionPressure;
                }
                else
                {
                    lastActionPressure = lowActionPressureNew;
                    lowActionPressureNew = e.ActionPressure;
                }

                // The first action of each kind has no predecessor (NaN), so it is only stored and
                // leaves the flags unchanged.
                if (!double.IsNaN(lastActionPressure))
                {
                    // For OptimizedMagnetism the difference must lie strictly between 0.5 % and 4
                    // % of the span divided by the ratio. For example, with span 1.6 and ratio 1
                    // the window is 0.008 to 0.064, so highs of 0.80 and 0.83 (difference 0.03)
                    // pass.
                    if (uutInfo.InstrumentType == ElectricContactPressureGaugeType.OptimizedMagnetism)
                    {
                        /////新判定条件
                        precentRangeMin = Math.Round(range * 0.5 * 0.01, 8);
                        precentRangeMax = Math.Round(range * 4.00 * 0.01, 8);
                        if (Math.Abs(e.ActionPressure - lastActionPressure) > precentRangeMin / resultRatio
                            && Math.Abs(e.ActionPressure - lastActionPressure) < precentRangeMax / resultRatio)
                        {
                            if (e.IsOddNumberAction)
                            {
                                isActionPressureRisable = true;
                            }
                            else
                            {
                                // A passing low pair counts only after a passing high pair, and
                                // any failing pair of either kind clears both flags, so the
                                // sequence must start again.
                                if (isActionPressureRisable)
                                {
                                    IsActionPressureCanAccept = true;
                                }
                            }
                        }
                        else
                        {
                            isActionPressureRisable = false;
                            IsActionPressureCanAccept = false;
                        }
                    }
                    else
                    {
                        // For other types the difference only has to be below the accuracy share
                        // of the span, for example 1.6 % of 1.6 = 0.0256 with ratio 1.
                        precentRangeMin = Math.Round(range * uutInfo.Accuracy.FSPercent * 0.01, 8);
                        if (Math.Abs(e.ActionPressure - lastActionPressure) < precentRangeMin / resultRatio)
                        {
                            if (e.IsOddNumberAction)
                            {
                                isActionPressureRisable = true;
                            }
                            else
                            {
                                if (isActionPressureRisable)
                                {
                                    IsActionPressureCanAccept = true;
                                }
                            }
                        }
                        else
                        {
                            isActionPressureRisable = false;
                            IsActionPressureCanAccept = false;
                        }
                    }
                }
            }
        }
        #endregion

        #region 处理多线程
        /// <summary>
        /// Handler and args are enqueued while both locks are held, so the two queues stay paired
        /// entry for entry; the event is set afterwards to wake the worker.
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
        /// Drains the paired queues in order, then sleeps on the event. Because the event is
        /// auto-reset and is set after each enqueue, an item added during draining leaves it
        /// signalled and the next wait returns at once.
        /// </summary>
        private void HandleCalibrationEvent()
        {
            try
            {
                while (_IsHandleCalibrationEvent)
                {
                    while (_CalibrationEventQueue.Count > 0)
                    {
                        CalibrationEventHandler method;
                        lock (_CalibrationEventQueue)
                        {
                            method = _CalibrationEventQueue.Dequeue();
                        }
                        CalibrationEventArgs e;
                        lock (_CalibrationEventArgsQueue)
                        {
                            e = _CalibrationEventArgsQueue.Dequeue();
                        }
                        method(e);
                    }
                    _WaitHandleCalibrationEvent.WaitOne();
                }
            }
            catch (Exception e)
            {
                // Any exception ends the loop and the thread; it is logged only while the program
                // is not finished, stopped or stopping.
                if ((this.ProgramStatus != TestProgramStatus.Finished)
                    && (this.ProgramStatus != TestProgramStatus.Stopped)
                    && (this.ProgramStatus != TestProgramStatus.Stopping))
                {
                    Cal2Logger.Instance.Exception(e);
                }
            }
        }
        #endregion

    }
}
