/*
 * Drives a pressure-regulator-with-flowmeter test program from its view model. CurrentCal picks
 * the range: High uses the first range, and every other type uses the second range.
 * ValidateAndInitializeTestSolution derives the manual control limits for the second range.
 * ReadReferenceLiveData then polls the reference and the controller until the program finishes or
 * stops, converts each reading into the active range's unit and feeds it to the balance and
 * safe-valve helpers. The remaining overrides check the profile, add UUT panels through dialogs,
 * choose which data input panel to open, and move the dial-control focus across the panels.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.UserPlugin;
using Cal2.Util;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT.ViewModels;

using Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.ViewModels;
using Cal2.Wpf.Modules.BaseData.ViewModels;

namespace Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.ViewModels
{
    /// <summary>
    /// TestProgram主窗体ViewModel
    /// </summary>
    public partial class GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// Picks the unit of the range being calibrated: High uses Range, and Low, Flowmeter1 and
        /// Flowmeter2 all use Range2. The profile must be a
        /// PressureRegulatorWithFlowmeterCalibrationProfile, because the result of the cast is
        /// dereferenced without a check.
        /// </summary>
        public override Unit GetCurrentCalibrationProfileRangeUnit()
        {
            PressureRegulatorWithFlowmeterCalibrationProfile CalibrationProfileTemp = base.CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile;
            return this.CurrentCal == CalibrationType.High ? CalibrationProfileTemp.Range.Unit : CalibrationProfileTemp.Range2.Unit;

        }

        /// <summary>
        /// 检查测试方案
        /// </summary>
        /// <returns></returns>
        protected override bool ValidateAndInitializeTestSolution()
        {
            // The base validation runs first and its result is returned unchanged. The block below
            // only sets ManualControlPressureMinimum2 and ManualControlPressureMaximum2 and never
            // affects the return value.
            bool isValidateSuccess = base.ValidateAndInitializeTestSolution();
            // The second-range limits are computed only when a real, non-virtual pressure
            // controller is connected. Otherwise the previous limits stay in place.
            if (base.WorkingPressureController != null && base.WorkingPressureController.CommInstance != null && !base.WorkingPressureController.CommInstance.IsVirtualed)
            {
                PressureRegulatorWithFlowmeterCalibrationProfile pressureRegulatorWithFlowmeterCalibrationProfile = base.CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile;
                // twoRange is null when the profile is of another type or has no Range2, and then
                // no limit is changed.
                var twoRange = pressureRegulatorWithFlowmeterCalibrationProfile == null ? null : pressureRegulatorWithFlowmeterCalibrationProfile.Range2;
                if (twoRange != null)
                {
                    // twoRange was read from the profile, so the profile is non-null here. The
                    // choice between the two limit sets therefore depends only on
                    // IsStartAdjustment.
                    if (!base.IsStartAdjustment && base.CalibrationProfile != null)
                    {
                        // The floor is -100 kPa expressed in the unit of Down, for example -1 bar
                        // when Down is in bar. Every computed minimum below is held at or above
                        // this floor.
                        Pressure minPState = new Pressure(UnitConverter.TransferUnit(-100d,PressureUnit.kPa, twoRange.Down.Unit) , twoRange.Down.SUnit);
                        if (twoRange.RangeType == PressureRangeType.Positive)
                        {
                            // Positive range, no adjustment yet: the minimum is 5% of the upper
                            // limit below zero, held at the floor. With Up = 10 bar, p1 = -0.5
                            // bar, which is above -1 bar and is kept. With Up = 40 bar, p1 = -2
                            // bar is replaced by -1 bar.
                            Pressure p1 = new Pressure(-twoRange.Up.P * 0.05, twoRange.Up.SUnit);
                            if (p1 < minPState)
                            {
                                ManualControlPressureMinimum2 = minPState.P;
                            }
                            else
                            {
                                ManualControlPressureMinimum2 = p1.P;
                            }
                            // The maximum allows 5% over the upper limit, for example Up = 10 bar
                            // gives 10.5 bar.
                            ManualControlPressureMaximum2 = twoRange.Up.P * 1.05;
                        }
                        else if (twoRange.RangeType == PressureRangeType.Negative)
                        {
                            // Negative ranges can be stored in either direction. This branch handles
                            // Down <= Up, so the scaling is based on Down.
                            if (twoRange.Down.P <= twoRange.Up.P)
                            {

                                // Example with Down = -80 kPa and Up = 0: p1 = -84 kPa, which is
                                // above the -100 kPa floor and becomes the minimum.
                                Pressure p1 = new Pressure(twoRange.Down.P * 1.05, twoRange.Down.SUnit);
                                if (p1 < minPState)
                                {
                                    ManualControlPressureMinimum2 = minPState.P;
                                }
                                else
                                {
                                    ManualControlPressureMinimum2 = p1.P;
                                }
                                // The maximum is a small positive margin of 5% of the range's
                                // magnitude, for example |-80| * 0.05 = 4 kPa.
                                ManualControlPressureMaximum2 = Math.Abs(twoRange.Down.P) * 0.05;
                            }
                            else
                            {
                                // Here Up is the more negative end, so Up is scaled, but Down's
                                // unit is still used. Example with Down = 0 and Up = -100 kPa: p1
                                // = -105 kPa falls below the floor, so the minimum becomes -100
                                // kPa.
                                Pressure p1 = new Pressure(twoRange.Up.P * 1.05, twoRange.Down.SUnit);
                                if (p1 < minPState)
                                {
                                    ManualControlPressureMinimum2 = minPState.P;
                                }
                                else
                                {
                                    ManualControlPressureMinimum2 = p1.P;
                                }
                                // As in the other ordering, the maximum is 5% of the magnitude of
                                // the negative end, for example -100 kPa gives 5 kPa.
                                ManualControlPressureMaximum2 = Math.Abs(twoRange.Up.P) * 0.05;

                            }
                        }
                        else if (twoRange.RangeType == PressureRangeType.Compound)
                        {
                            // Compound range: the minimum is Down scaled by 1.05 and held at the
                            // floor. The maximum is Up scaled by 1.05.
                            Pressure p1 = new Pressure(twoRange.Down.P * 1.05, twoRange.Down.SUnit);
                            // Example with Down = -1 bar and Up = 5 bar: p1 = -1.05 bar is below
                            // the -1 bar floor, so the minimum becomes -1 bar and the maximum is
                            // 5.25 bar.
                            if (p1 < minPState)
                            {
                                ManualControlPressureMinimum2 = minPState.P;
                            }
                            else
                            {
                                ManualControlPressureMinimum2 = p1.P;
                            }
                            ManualControlPressureMaximum2 = twoRange.Up.P * 1.05;

                        }
                    }
                    else
                    {
                        // The same -100 kPa floor applies when adjustment has started.
                        Pressure minPState = new Pressure(UnitConverter.TransferUnit(-100d, PressureUnit.kPa, twoRange.Down.Unit), twoRange.Down.SUnit);
                        if (twoRange.RangeType == PressureRangeType.Positive)
                        {

                            // In this branch a positive range is limited to 0 .. 1.05 * Up.
                            ManualControlPressureMinimum2 = 0;
                            // Example: Up = 6 bar gives 0 .. 6.3 bar.
                            ManualControlPressureMaximum2 = twoRange.Up.P * 1.05;
                        }
                        else if (twoRange.RangeType == PressureRangeType.Negative)
                        {
                            // Taking the smaller of Down and Up makes the result the same
                            // whichever direction the range is stored in. Example: Down = -60 kPa
                            // and Up = 0 give a minimum of -63 kPa.
                            double minValue = double.NaN;
                            if (twoRange.Down.P < twoRange.Up.P)
                                minValue = twoRange.Down.P;
                            else
                                minValue = twoRange.Up.P;
                            Pressure p1 = new Pressure(minValue * 1.05, twoRange.Down.SUnit);
                            if (p1 < minPState)
                            {
                                ManualControlPressureMinimum2 = minPState.P;
                            }
                            else
                            {
                                ManualControlPressureMinimum2 = p1.P;
                            }
                            // In this branch a negative range never has a maximum above zero.
                            ManualControlPressureMaximum2 = 0;
                        }
                        else if (twoRange.RangeType == PressureRangeType.Compound)
                        {
                            // The compound case matches the case without adjustment: Down * 1.05
                            // is held at the floor, and the maximum is Up * 1.05.
                            Pressure p1 = new Pressure(twoRange.Down.P * 1.05, twoRange.Down.SUnit);
                            if (p1 < minPState)
                            {
                                ManualControlPressureMinimum2 = minPState.P;
                            }
                            else
                            {
                                ManualControlPressureMinimum2 = p1.P;
                            }
                            ManualControlPressureMaximum2 = twoRange.Up.P * 1.05;

                        }

                    }
                }
            }
            return isValidateSuccess;
        }


        /// <summary>
        /// 读取压力阀门等的数据
        /// </summary>
        public override void ReadReferenceLiveData()
        {
            // The polling loop keeps running until ProgramStatus reaches Finished, Stopping or
            // Stopped. Each pass below produces at most one reference reading.
            while (this.ProgramStatus != TestProgramStatus.Finished && this.ProgramStatus != TestProgramStatus.Stopping && this.ProgramStatus != TestProgramStatus.Stopped)
            {
                // Each pass starts with a short pause, so that readings are not requested back to
                // back.
                DispatcherSleeper.Sleep(0.1);
                // With no reference, or only a virtual one, the pass waits a little longer and
                // skips all reading.
                if (WorkingReference == null || WorkingReference.CommInstance.IsVirtualed)
                {
                    DispatcherSleeper.Sleep(0.2);
                    continue;
                }
                try
                {
                    PressureControllerMeasureValue pcmv = null;
                    PressureRange currentRange = PressureRange.Empty;
                    // The unit every reading is converted into comes from the first UUT panel's
                    // info when adjustment has started or there is no profile, and from the
                    // profile otherwise. Either way, High selects Range and other types select
                    // Range2. At least one UUT panel is needed on the first path.
                    if (base.IsStartAdjustment || base.CalibrationProfile == null)
                    {
                        if (this.CurrentCal == CalibrationType.High)
                            currentRange = ((PressureGaugeInfo)this.UUTTestPanels[0].UUTInfo as PressureRegulatorWithFlowmeterInfo).Range;
                        else
                            currentRange = (this.UUTTestPanels[0].UUTInfo as PressureRegulatorWithFlowmeterInfo).Range2;
                    }
                    else
                    {
                        if (this.CurrentCal == CalibrationType.High)
                            currentRange = base.CalibrationProfile.Range;
                        else
                            currentRange = (base.CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile).Range2;
                    }
                    
                    // When the reference device is the controller itself, one controller read
                    // supplies both the control state and the reference pressure.
                    if (WorkingReference == this.WorkingPressureController)
                    {
                        if (!SystemTestDevice.IsTestMode)
                        {
                            pcmv = ((IPressureController)base.WorkingPressureController.CommInstance).GetPressureControllerLiveData();
                        }
                        else
                        {
                            // Test mode simulates a controller reading only when a set point is
                            // active, and the calibration set point is preferred over the exercise
                            // set point. With neither, pcmv stays null and the reading is cleared
                            // below.
                            if (CurrentSetPoint != null || CurrentExerciseSetPoint != null)
                            {
                                CalibrationPointInfo cp = (CurrentSetPoint != null ? CurrentSetPoint : CurrentExerciseSetPoint);
                                Random rdValue = new Random(DateTime.Now.Millisecond);
                                // The simulated value is the set point plus noise in [0, 0.1),
                                // rounded to 4 decimals. For example, set point 2 with noise
                                // 0.0537 gives 2.0537.
                                double simulatePressureChange = Math.Round(cp.SetPoint +  rdValue.NextDouble() * 0.1 , 4);
                                bool isStable = false;
                                // testPointCount is raised once per simulated reading until it
                                // reaches 200. From then on, every reading reports stable and the
                                // count stays at 200.
                                if (testPointCount < 200) { testPointCount++; }
                                else { isStable = true; }
                                if (isStable)
                                {
                                    // Since the count stays at 200 and 200 % 4 == 0, every stable
                                    // reading takes this path. The noise shrinks below 0.0001 and,
                                    // after rounding, the value usually equals the set point.
                                    if (testPointCount % 4 == 0)
                                    {
                                        simulatePressureChange = Math.Round(cp.SetPoint + rdValue.NextDouble() * 0.0001, 4);
                                    }
                                }
                                // The target pressure is the set point and the current pressure is
                                // the simulated value. The mode is Control, so the control state
                                // below becomes true.
                                pcmv = new PressureControllerMeasureValue(new Pressure(cp.SetPoint, cp.Unit), new Pressure(simulatePressureChange, cp.Unit) { PressureStringValue = simulatePressureChange.ToString() }, null, null, isStable, PressureControlMode.Control, false, false);
                            }
                        }

                        // A missing or invalid reading clears both the controller value and the
                        // reference pressure. The pass then ends, so the balance and safe-valve
                        // helpers receive nothing on this pass.
                        if (pcmv == null || !pcmv.ValidateReceiveIOData())
                        {
                            base.RealControllerValue = null;
                            base.RealReferencePressure = Pressure.Empty;
                            continue;
                        }
                        else
                        {
                            // The reading is converted into the active range's unit, so later
                            // comparisons and the stored reference pressure all share that unit.
                            pcmv.CurrentPressure = new Pressure(UnitConverter.TransferUnit(pcmv.CurrentPressure.P, pcmv.CurrentPressure.Unit, currentRange.Unit), currentRange.Unit.Name);
                            base.RealControllerValue = pcmv;
                            base.RealReferencePressure = base.RealControllerValue.CurrentPressure;
                            // The controller counts as actively controlling in both Control and
                            // Vent modes.
                            base.PressureControllerControlState = pcmv.ControlMode == PressureControlMode.Control || pcmv.ControlMode == PressureControlMode.Vent;
                        }
                        // Each valid reference value is fed, after conversion, to the balance
                        // helper and the safe-valve helper when they exist.
                        if (this.BalanceInstance != null)
                           this.BalanceInstance.Add(base.RealReferencePressure.P);
                        if (this.SafeValveInstance != null)
                           this.SafeValveInstance.Add(base.RealReferencePressure.P);

                    }
                    else
                    {
                        // This branch covers a separate reference gauge. The controller is still
                        // read, but only for its control state, and the reference pressure comes
                        // from the gauge.
                        if (!SystemTestDevice.IsTestMode)
                        {
                            DispatcherOperation op = null;
                            if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                            { //异步操作
                                // The controller read is queued on the application dispatcher so
                                // that it runs while the gauge is read below. The queued action
                                // sets RealControllerValue and the control state but leaves
                                // RealReferencePressure to the gauge.
                                op = Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    pcmv = ((IPressureController)base.WorkingPressureController.CommInstance).GetPressureControllerLiveData();

                                        if (pcmv == null || !pcmv.ValidateReceiveIOData())
                                        {
                                            base.RealControllerValue = null;
                                            base.RealReferencePressure = Pressure.Empty;
                                        }
                                        else
                                        {
                                            pcmv.CurrentPressure = new Pressure(UnitConverter.TransferUnit(pcmv.CurrentPressure.P, pcmv.CurrentPressure.Unit, currentRange.Unit), currentRange.Unit.Name);
                                            base.RealControllerValue = pcmv;
                                            base.PressureControllerControlState = pcmv.ControlMode == PressureControlMode.Control || pcmv.ControlMode == PressureControlMode.Vent;
                                        }
                                }));
                            }
                            // The reference device must implement IPressureGauge. Its reading is
                            // converted into the active range's unit before it is stored and
                            // passed on.
                            Pressure p = ((Device.Interfaces.Pressure.IPressureGauge)(WorkingReference.CommInstance)).GetPressure();
                            base.RealReferencePressure = new Pressure(UnitConverter.TransferUnit(p.P, p.Unit, currentRange.Unit), currentRange.Unit.Name);
                            if (this.BalanceInstance != null)
                                this.BalanceInstance.Add(base.RealReferencePressure.P);
                            if (this.SafeValveInstance != null)
                                this.SafeValveInstance.Add(base.RealReferencePressure.P);
                            // The loop waits for the queued controller read. Passes 1 to 5 each
                            // check the status and sleep 20 ms, and from pass 6 on an abort is
                            // requested every pass. An abort only takes effect on an operation
                            // that has not started, so a read that is already running is waited
                            // for until it completes.
                            if (op != null)
                            {
                                int retryTime = 0;
                                while (true)
                                {
                                    if (++retryTime > 5) //最多执行5次操作
                                    {
                                        op.Abort();
                                    }
                                    if (op.Status == DispatcherOperationStatus.Completed || op.Status == DispatcherOperationStatus.Aborted)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        System.Threading.Thread.Sleep(20);
                                        continue;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Test mode with a separate reference simulates only the reference
                            // pressure. With no active set point it centres on 0 kPa, and the
                            // noise is below 0.01.
                            CalibrationPointInfo cp = new CalibrationPointInfo(new Pressure(0,PressureUnit.kPa.Name));
                            if (CurrentSetPoint != null)
                            {
                                cp = CurrentSetPoint;
                            }
                            else if (CurrentExerciseSetPoint != null)
                            {
                                cp = CurrentExerciseSetPoint;
                            }
                            Random rdValue = new Random(DateTime.Now.Millisecond);
                            double simulatePressureChange = Math.Round(cp.SetPoint + rdValue.NextDouble() * 0.01, 4);
                            base.RealReferencePressure = new Pressure(simulatePressureChange, cp.Unit);
                            base.RealReferencePressure.PressureStringValue = (Math.Round(simulatePressureChange, 4)).ToString();

                        }
                    }

                }
                catch (ThreadAbortException)
                {

                    // A thread abort ends the loop at once.
                    return;
                }
                catch (UserException)
                {
                    // A UserException also ends the loop without logging or a prompt.
                    return;
                }
                catch (Exception thrownEx)
                {
                    // Other exceptions are logged only while the program is still running. When
                    // the reference is still online, the pass simply ends and polling goes on.
                    if (this.ProgramStatus != TestProgramStatus.Finished && this.ProgramStatus != TestProgramStatus.Stopped && this.ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(thrownEx);
                        if (WorkingReference.CommInstance != null && !WorkingReference.CommInstance.Online)
                        {

                            MessageBoxResult result = MessageBoxResult.None;
                            // The retry or stop question is shown through DispatcherInvoke, and
                            // its answer is read after that call. Stop is the default button.
                            DispatcherInvoke(new Action(()=>{
                            result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEVICEDISCONNECTEDRRETRY"), WorkingReference.DeviceModel),
                                 new List<ACalMessageBoxButton> { new ACalMessageBoxButton { Content = LanguageHelper.Instance.GetString("LANG_BUTTON_RETRY"), ClickResult = MessageBoxResult.Yes }, 
                                                                              new ACalMessageBoxButton { Content = LanguageHelper.Instance.GetString("LANG_BUTTON_STOP"), ClickResult = MessageBoxResult.Cancel, IsDefault = true }}
                            );
                            }));
                            // Stop calls StopCalibration(false), and the loop then ends once the
                            // status checked in the while condition changes. Retry, or any other
                            // result, goes straight to the next pass.
                            switch (result)
                            {
                                case MessageBoxResult.Cancel:
                                    StopCalibration(false);
                                    break;
                                case MessageBoxResult.Yes:
                                default:
                                    continue;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Whatever actionValue is, the controller is switched to measure mode and the method
        /// returns false.
        /// </summary>
        private bool SafeValveAction(double actionValue)
        {
            //不管是否超出安全阀的范围，都控制到测量模式
            this.SetMeasurePressureMode();
            return false;
        }

        /// <summary>
        /// 结束ASC
        /// </summary>
        public override void EndAsc()
        {
            // EndAsc only raises the IsEndASC flag. Any effect comes from code that reads that
            // flag.
            IsEndASC = true;
        }

        /// <summary>
        /// 是否要打开压力数据输入面板
        /// </summary>
        protected override void OpenDataInputPanel()
        {
            // The base handling runs first. An instrument recognizer then replaces manual input
            // with an automatic read of the UUT.
            base.OpenDataInputPanel();
            if (EnabledInstrumentReconginer)
            {
                //如果启用仪表识别设备则自动连接被校设备读取数据然后进行校准不打开数据输入面板
                AutoReadUUTValue();
            }
            else
            {
                // For pressure calibrations (High or Low), the pressure input panel is opened. For
                // flowmeter calibrations, the panel choice depends on whether a real flow
                // reference is connected. Any other CurrentCal opens nothing.
                if (this.CurrentCal == CalibrationType.High || this.CurrentCal == CalibrationType.Low)
                    this.IsOpenDataInputPanel = true;
                else if (this.CurrentCal == CalibrationType.Flowmeter1 || this.CurrentCal == CalibrationType.Flowmeter2)
                {
                    //如果使用了质量器则自动读取数据，否则打开输入面板手动输入数据
                    if (this.WorkingFlowReference != null && this.WorkingFlowReference.CommInstance != null && !this.WorkingFlowReference.CommInstance.IsVirtualed)
                    {
                        // With a real flow reference, the flowmeter panel stays closed and the
                        // input is confirmed at once from the device.
                        this.IsOpenFlowmeterDataInputPanel = false;
                        ConfirmFlowmeterDataInput();
                    }
                    else
                    {
                        IsOpenFlowmeterDataInputPanel = true;
                    }
                }
            }
        }


        /// <summary>
        /// 校验校准方案是否存在
        /// </summary>
        /// <returns></returns>
        public override bool IsValidCalibrationProfile()
        {
            // The profile is rejected when any required range is missing or empty. Range and
            // FlowRange1 are always required. Range2 is required unless IsIgnoreLowPressureGauge
            // is set, and FlowRange2 only when IsIncludeFlowmeter2 is set.
            PressureRegulatorWithFlowmeterCalibrationProfile profile = base.CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile;
            PressureRegulatorWithFlowmeterInfo info = this.UUTTestPanels[0].UUTInfo as PressureRegulatorWithFlowmeterInfo;
            if ((profile == null || profile.Range == null || profile.Range.IsEmpty()) ||
                (!profile.IsIgnoreLowPressureGauge && 
                (profile == null || profile.Range2 == null || profile.Range2.IsEmpty())) ||
                 (profile == null || profile.FlowRange1 == null || profile.FlowRange1.IsEmpty()) ||
                 (profile.IsIncludeFlowmeter2 &&
                 (profile == null || profile.FlowRange2 == null || profile.FlowRange2.IsEmpty()))
                )
            {
                // The error box is shown through the dispatcher before false is returned.
                DispatcherInvoke(new Action(() =>
                {

                    ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_CALIBRATIONPROFILEISNULL");
                }));
                return false;
            }

            return true;
        }

        /// <summary>
        /// 创建一个TestPanel
        /// </summary>
        /// <returns></returns>
        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            // The panel is tied to this program and its test configuration, but it is not added to
            // UUTTestPanels here. AddUUTPanel does that.
            PressureRegulatorWithFlowmeterTestPanelViewModel panel = new PressureRegulatorWithFlowmeterTestPanelViewModel(uutInfo, this.TestConfiguration, this);


            return panel;
        }



        /// <summary>
        /// 根据UID批量添加UUT
        /// </summary>
        protected override void BatchNewUUT()
        {
            try
            {
                // The add-UUT dialog is seeded from the current test configuration. Only an
                // explicit true result adds the chosen UUTs, and any exception is passed to
                // ExceptionHelper instead of propagating.
                AddUUTViewModel viewModel = new AddUUTViewModel(base.TestConfiguration);
                bool? isOk = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", viewModel);
                if (isOk.HasValue && isOk.Value)
                {
                    base.ProcessAddingUUTList(viewModel.UUTList);
                }

            }
            catch (Exception thrownEx)
            {
                ExceptionHelper.HandleException(thrownEx);
            }
        }




        /// <summary>
        /// 根据UUT型号批量添加UUT
        /// </summary>
        /// <param name="uutList"></param>
        protected override void BatchNewUUT(ObservableCollection<Cal2.DomainModel.UUT> uutList)
        {
            try
            {
                // This overload seeds the same dialog with a given UUT list. The result handling
                // is the same.
                AddUUTViewModel viewModel = new AddUUTViewModel(uutList);
                bool? isOk = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", viewModel);
                if (isOk.HasValue && isOk.Value)
                {
                    base.ProcessAddingUUTList(viewModel.UUTList);
                }
            }
            catch (Exception thrownEx)
            {
                ExceptionHelper.HandleException(thrownEx);
            }
        }



        /// <summary>
        /// 用户插件中添加UUT
        /// </summary>
        /// <param name="uutMsg"></param>
        protected override void UserPluginDUTInfoSupplement(UUTResponseMsg uutMsg)
        {
            try
            {
                // The dialog is seeded with the UUTs and unique numbers supplied by a user plugin,
                // with the extra flag set to true.
                AddUUTViewModel viewModel = new AddUUTViewModel(uutMsg.UUTList, uutMsg.UniqueNoList, true);

                bool? isOk = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", viewModel);

                if (isOk.HasValue && isOk.Value)
                {
                    base.ProcessAddingUUTList(viewModel.UUTList);
                }
            }
            catch (Exception thrownEx)
            {
                ExceptionHelper.HandleException(thrownEx);
            }
        }

        /// <summary>
        /// 编辑新的UUTInfo时加载的方法
        /// </summary>
        /// <param name="uut"></param>
        /// <returns></returns>
        public override bool AddUUT(Cal2.DomainModel.UUT uut)
        {
            // AddUUTPanel is passed as the refresh callback, so the edit view can add panels
            // itself. The UUT type cannot be changed from this entry point.
            RefreshUUTHandler refreshHandler = new RefreshUUTHandler(AddUUTPanel);
            EditUUTViewModel viewModel = new EditUUTViewModel(uut, refreshHandler, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),//edit标题
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,//来自testprogram的标识。有区别另55模块的数据添加
                IsEnableEditUUTType = false

            };

            bool? isOk = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", viewModel, View, MyWindow);
            if (isOk.HasValue && isOk.Value)
            {
                // A missing resolution for either gauge only triggers a warning, and the UUT is
                // still added.
                if (viewModel.UUT.Resolution == null || viewModel.UUT.Resolution2 == null)
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                // In batch mode every UUT in BatchUUTList gets its own panel. An empty or null
                // list adds none, but the method still returns true.
                if (!viewModel.IsBatchMode)
                {
                    AddUUTPanel(viewModel.UUT);
                }
                else
                {
                    if (viewModel.BatchUUTList != null && viewModel.BatchUUTList.Count > 0)
                    {
                        foreach (var uutTemp in viewModel.BatchUUTList)
                        {
                            AddUUTPanel(uutTemp);
                        }
                    }
                }
                return true;
            }
            return false;

        }



        /// <summary>
        /// Nothing needs to happen before calibration data is saved for this program type.
        /// </summary>
        protected override void BeforeSaveCalibrationData()
        {

        }

        /// <summary>
        /// 当前方案发生改变时判断是否有数据提示框
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        protected override bool IsProfileChangeHasInfluenceToData(PressureCalibrationProfile profile)
        {
            // A null profile is treated as having no influence on existing data.
            if (profile == null)
                return false;

            // This reduces to an OR of three tests: the base reports an influence, the tapping
            // setting differs, or the second-range set points (Points2) differ from the current
            // profile's. Both profiles must be PressureRegulatorWithFlowmeterCalibrationProfile.
            bool valid = !(!base.IsProfileChangeHasInfluenceToData(profile) && profile.IsTapping == base.CalibrationProfile.IsTapping) ||
                        !(base.CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile).IsSetPointsListEqualLow((profile as PressureRegulatorWithFlowmeterCalibrationProfile).Points2);
            return valid;
        }


        /// <summary>
        /// 添加一个UUT面板
        /// </summary>
        /// <param name="uut"></param>
        protected override void AddUUTPanel(UUTBaseInfo uut)
        {

            // Each UUT gets a flow-aware test panel, which is appended to the end of
            // UUTTestPanels.
            PressureRegulatorWithFlowmeterTestPanelViewModel m = new PressureRegulatorWithFlowmeterTestPanelViewModel(uut, this.TestConfiguration, this);



            this.UUTTestPanels.Add(m);
        }


        /// <summary>
        /// 切换指定的数据标签Tab
        /// </summary>
        /// <param name="currentPanelTabIndex"></param>
        /// <param name="currentStationTabIndex"></param>
        public void SwitchCurrentDataTabByIndex(int currentPanelTabIndex, int currentStationTabIndex)
        {
            // Only the first panel and the first station are switched, so at least one of each
            // must exist.
            PressureRegulatorWithFlowmeterTestPanelViewModel currentPanel = this.UUTTestPanels[0] as PressureRegulatorWithFlowmeterTestPanelViewModel;
            currentPanel.CurrentDataTabIndex = currentPanelTabIndex;
            PressureRegulatorWithFlowmeterStationViewModel currentStation = this.TestProgramStations[0] as PressureRegulatorWithFlowmeterStationViewModel;
            currentStation.CurrentDeviceTabIndex = currentStationTabIndex;
        }


        /// <summary>
        /// 更新当前校准UUT的字符串
        /// </summary>
        public void UpdateCurrentUUTString()
        {
            // Each calibration type maps to a localized caption. Any other value leaves
            // CurrentUUTString unchanged.
            switch (this.CurrentCal)
            {
                case CalibrationType.High:
                    CurrentUUTString = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTHIGHPRESSUREGAUGE");
                    break;
                case CalibrationType.Low:
                    CurrentUUTString = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTLOWPRESSUREGAUGE");
                    break;
                case CalibrationType.Flowmeter1:
                    CurrentUUTString = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_FLOWMETER1");
                    break;
                case CalibrationType.Flowmeter2:
                    CurrentUUTString = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_FLOWMETER2");
                    break;
                default:
                    break;
            }
        }

        

        #region 数据反录

        public override void ReverseCalDataInput()
        {
            // For every panel, the values without tapping are collected before the values with
            // tapping.
            for (int i = 0; i < this.UUTTestPanels.Count; i++)
            {
                PressureRegulatorWithFlowmeterTestPanelViewModel panelviewModel = this.UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel;
                panelviewModel.CollectNotTappedUUTValue();
                panelviewModel.CollectTappedUUTValue();
            }
        }

        #endregion


        #region Dial控件相关操作

        /// <summary>
        /// 初始化Dial控件
        /// </summary>
        public override void InitDialControl()
        {
            // The work runs through the dispatcher, and nothing happens when there are no panels.
            DispatcherInvoke(new Action(() =>
            {
                if (base.UUTTestPanels.Count > 0)
                {
                    base.DialControlFocusUUTPanel = base.UUTTestPanels[0];
                    PressureRegulatorWithFlowmeterTestPanelViewModel pvm = this.DialControlFocusUUTPanel as PressureRegulatorWithFlowmeterTestPanelViewModel;
                    // The starting input index is 0 with tapping and 2 without.
                    // GoNextDataInputItem advances from these same indexes.
                    if (base.CalibrationProfile.IsTapping)
                    {
                        base.CurrentNumericUpDownIndex = 0;
                    }
                    else
                    {
                        base.CurrentNumericUpDownIndex = 2;
                    }
                    pvm.SetPressureSelectedIndex();
                }
            }));

        }


        /// <summary>
        /// 移动到下一个数据输入项
        /// </summary>
        public override void GoNextDataInputItem()
        {
            try
            {
                PressureRegulatorWithFlowmeterTestPanelViewModel focusUUTPanel = this.DialControlFocusUUTPanel as PressureRegulatorWithFlowmeterTestPanelViewModel;
                // With tapping, the focus walks through all panels at index 0, wraps to the first
                // panel at index 1, and walks through them again. With two panels the order is
                // (P0,0), (P1,0), (P0,1), (P1,1), then no focus with index -1.
                if (base.CalibrationProfile.IsTapping)
                {
                    // If the focused panel is not in the list, neither loop finds it and the focus
                    // and index stay as they are.
                    if (base.CurrentNumericUpDownIndex == 0)
                    {
                        for (int i = 0; i < base.UUTTestPanels.Count; i++)
                        {
                            if (base.UUTTestPanels[i] == base.DialControlFocusUUTPanel)
                            {
                                if (i + 1 < base.UUTTestPanels.Count)
                                {
                                    base.DialControlFocusUUTPanel = base.UUTTestPanels[i + 1];
                                    PressureRegulatorWithFlowmeterTestPanelViewModel pvm = this.DialControlFocusUUTPanel as PressureRegulatorWithFlowmeterTestPanelViewModel;
                                    base.CurrentNumericUpDownIndex = 0;
                                }
                                else
                                {
                                    base.DialControlFocusUUTPanel = base.UUTTestPanels[0];
                                    PressureRegulatorWithFlowmeterTestPanelViewModel pvm = this.DialControlFocusUUTPanel as PressureRegulatorWithFlowmeterTestPanelViewModel;
                                    base.CurrentNumericUpDownIndex = 1;
                                }
                                break;
                            }
                        }
                    }
                    else if (base.CurrentNumericUpDownIndex == 1)
                    {
                        for (int i = 0; i < base.UUTTestPanels.Count; i++)
                        {
                            if (base.UUTTestPanels[i] == base.DialControlFocusUUTPanel)
                            {
                                if (i + 1 < base.UUTTestPanels.Count)
                                {
                                    base.DialControlFocusUUTPanel = base.UUTTestPanels[i + 1];
                                    PressureRegulatorWithFlowmeterTestPanelViewModel pvm = this.DialControlFocusUUTPanel as PressureRegulatorWithFlowmeterTestPanelViewModel;
                                    base.CurrentNumericUpDownIndex = 1;
                                }
                                else
                                {
                                    base.DialControlFocusUUTPanel = null;
                                    base.CurrentNumericUpDownIndex = -1;
                                }
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Without tapping, one pass through the panels at index 2 ends with no focus
                    // and index -1.
                    for (int i = 0; i < base.UUTTestPanels.Count; i++)
                    {
                        if (base.UUTTestPanels[i] == base.DialControlFocusUUTPanel)
                        {
                            if (i + 1 < base.UUTTestPanels.Count)
                            {
                                base.DialControlFocusUUTPanel = base.UUTTestPanels[i + 1];
                                PressureRegulatorWithFlowmeterTestPanelViewModel pvm = this.DialControlFocusUUTPanel as PressureRegulatorWithFlowmeterTestPanelViewModel;
                                base.CurrentNumericUpDownIndex = 2;
                            }
                            else
                            {
                                base.DialControlFocusUUTPanel = null;
                                base.CurrentNumericUpDownIndex = -1;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                // The background refresh runs even when moving the focus throws.
                SetCurrentNumericUpDownBackground();
            }
        }

        #endregion


    }
}
