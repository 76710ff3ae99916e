/*
 * Runs calibration of pressure regulators that carry a high-pressure and a low-pressure gauge,
 * each with its own range, points, cycles and resolution. CalibrationProcess, on a worker thread,
 * prepares the controller and reference for the high side and calls CalibrationOneDevice. It then
 * sets IsHigh false, switches module and solenoid path where the controller allows, and repeats
 * for the low side. CalibrationOneDevice walks each cycle's up and down strokes: it sets pressure,
 * waits for stability, gathers panel readings and stores them. ReadReferenceLiveData and
 * ReadUUTLiveData loop until the run ends, refreshing the shared live values and collectors.
 * ProgramStatus and IsEndASC, set from the UI, are polled by the procedure's waiting loops.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.ComponentModel.Composition;
using System.Threading;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Base;
using Cal2.Metro;
using Cal2.Wpf.Helpers;
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.Wpf.ModuleBase;
using Cal2.MetrologyBase;
using Cal2.Exceptions;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel;
using Cal2.Util;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DataAccess.Config;
using Cal2.DataAccess;
using Cal2.UserPlugin;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.PressureRegulatorTestProgram.Views;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.Modules.UUT.Views;

namespace Cal2.Wpf.Modules.PressureRegulatorTestProgram.ViewModels
{
    /// <summary>
    /// 压力调压器检定测试程序模块
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2PressureRegulatorTestProgramVM")]
    public class GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        public const int JUDGE_VENTED_PRESSURE_KPA = 1;
        /// <summary>
        /// Seconds that JudgeVentFinish waits after the reference last read above the vent
        /// pressure; once that quiet period passes, venting counts as finished even if the
        /// controller never reports stable.
        /// </summary>
        public const int JUDGE_VENTED_TIMEOUT_SECONDS = 15;

        /// <summary>
        /// Backing field for View; assigned once in the constructor and exposed without a setter,
        /// so the view key cannot change for an instance.
        /// </summary>
        private string _View;
        /// <summary>
        /// 视图
        /// </summary>
        public override string View
        {
            get { return _View; }
        }

        /// <summary>
        /// Wires the low-gauge manual control command and the window-loaded command, fixes the view
        /// key, and copies the global one-way round-trip setting. The bool is copied here, so a
        /// later change to GlobalParam does not reach an existing instance.
        /// </summary>
        public GeneralTestProgramViewModel()
        {
            AsyncExecuteManualControlPressure2Command = new DelegateCommand(AsyncExecuteManualControlPressure2);
            _View = "Cal2UI_PressureTestProgram_PressureRegulatorTestProgramView";
            OnLoadedWindowCommand = new DelegateCommand(LoadedWindow);
            IsOneWayReverseCalRoundTrip = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.IsOneWayCalRoundTrip;
        }

        /// <summary>
        /// Stroke being run right now; CalibrationOneDevice sets it before each stroke, and the two
        /// navigation properties read it to decide which direction counts as previous and next.
        /// </summary>
        private TestStroke _CurrStroke = TestStroke.Up;
        /// <summary>
        /// 当前测试行程
        /// </summary>
        public TestStroke CurrStroke
        {
            get { return _CurrStroke; }
            set
            {
                SetPropertyValue(ref _CurrStroke, value, () => CurrStroke);
            }
        }

        /// <summary>
        /// Number of points in the stroke being run. It is set from Points or Points2 for each
        /// cycle and lowered to the stopping index when an ascent ends early.
        /// </summary>
        private int _PointCount = 0;
        /// <summary>
        /// 点数
        /// </summary>
        public int PointCount
        {
            get { return _PointCount; }
            set
            {
                // SetPropertyValue returns true only on an actual change, and both navigation
                // properties depend on PointCount, so they are re-announced only then.
                if (SetPropertyValue(ref _PointCount, value, () => PointCount))
                {
                    RaisePropertyChanged(() => CanCalPreviousPoint);
                    RaisePropertyChanged(() => CanCalNextPoint);
                }
            }
        }

        /// <summary>
        /// 判断是否可以执行的前一个点
        /// </summary>
        public override bool CanCalPreviousPoint
        {
            get
            {
                // Navigation is offered only while a point is running, overpressure is executing
                // or readings are being collected; any other status disables it.
                if (this.ProgramStatus != TestProgramStatus.Calibrating && this.ProgramStatus != TestProgramStatus.OverPressure && this.ProgramStatus != TestProgramStatus.CollectingData)
                    return false;
                // Up strokes run from index 0 upward, so the previous point is a lower index. Down
                // strokes run downward, so the previous point is a higher one. With PointCount 5
                // at index 4 on the down stroke, there is nothing to go back to.
                if (CurrStroke == TestStroke.Up)
                    return this.PointIndex > 0;
                return this.PointIndex < this.PointCount - 1;
            }
        }

        /// <summary>
        /// 判断是否可以执行的下一个点
        /// </summary>
        public override bool CanCalNextPoint
        {
            get
            {
                if (this.ProgramStatus != TestProgramStatus.Calibrating && this.ProgramStatus != TestProgramStatus.OverPressure && this.ProgramStatus != TestProgramStatus.CollectingData)
                    return false;
                // Both the high list Points and the low list Points2 need at least two entries,
                // whichever gauge is running; the cast assumes the profile is a
                // PressureRegulatorCalibrationProfile.
                if (this.CalibrationProfile == null || this.CalibrationProfile.Points == null || this.CalibrationProfile.Points.Count < 2 || ((PressureRegulatorCalibrationProfile)this.CalibrationProfile).Points2 == null || ((PressureRegulatorCalibrationProfile)this.CalibrationProfile).Points2.Count < 2)
                    return false;
                // Up stroke: next is allowed while PointIndex is below PointCount. Down stroke:
                // allowed while PointIndex is zero or above.
                if (CurrStroke == TestStroke.Up)
                    return this.PointIndex < this.PointCount;
                return this.PointIndex >= 0;
            }
        }

        /// <summary>
        /// True while the high gauge is handled. It selects Range or Range2, Points or Points2,
        /// Cycles or Cycles2, Resolution or Resolution2, HighTestData or LowTestData, the high or
        /// low reference and the manual-control path. CalibrationProcess resets it to true in its
        /// finally block.
        /// </summary>
        private bool _IsHigh = true;
        /// <summary>
        /// 为高值端压力表
        /// </summary>
        public bool IsHigh
        {
            get { return _IsHigh; }
            set
            {
                SetPropertyValue(ref _IsHigh, value, () => IsHigh);
            }
        }

        /// <summary>
        /// Buffer of recent reference readings used for safe-valve detection. It is created per
        /// point on the low gauge's up stroke and fed by ReadReferenceLiveData, and its Average is
        /// compared against the current reference pressure.
        /// </summary>
        private DataCollector _SafeValveInstance = null;
        /// <summary>
        /// 安全阀的实例
        /// </summary>
        public DataCollector SafeValveInstance
        {
            get { return _SafeValveInstance; }
            set
            {
                SetPropertyValue(ref _SafeValveInstance, value, () => SafeValveInstance);
            }
        }

        /// <summary>
        /// Copied from the safe-valve dialog. While true, no new SafeValveInstance is created and
        /// safe-valve detection is skipped. CalibrationOneDevice clears it at the start of every
        /// cycle.
        /// </summary>
        private bool _isNotTips = false;
        /// <summary>
        /// 是否不在提示
        /// </summary>
        public bool IsNotTips
        {
            get { return _isNotTips; }
            set
            {
                SetPropertyValue(ref _isNotTips, value, () => IsNotTips);
            }
        }

        /// <summary>
        /// Raised by EndAsc from the UI and polled by the stability and confirmation loops, which
        /// break out when it is set. CalibrationOneDevice clears it after ending the ascent on
        /// request.
        /// </summary>
        private bool _IsEndASC = false;
        /// <summary>
        /// 是否结束当前上行
        /// </summary>
        public bool IsEndASC
        {
            get { return _IsEndASC; }
            set
            {
                SetPropertyValue(ref _IsEndASC, value, () => IsEndASC);
            }
        }

        /// <summary>
        /// Finishes the run only when every panel's JJF1328_2011_TestData reports valid pressure
        /// data; otherwise it returns after refreshing CycleCount and PointCount from the profile's
        /// Cycles and Points. On success it aborts any of the three worker threads still running,
        /// stamps each panel's finish time and sets Finished.
        /// </summary>
        internal void IsCalibratUUtFinshed()
        {
            PressureCalibrationProfile pressureCalibrationProfile = this.CalibrationProfile;
            this.CycleCount = pressureCalibrationProfile.Cycles;
            PointCount = pressureCalibrationProfile.Points.Count;

            for (int cycleIndex = 0; cycleIndex < this.CycleCount; cycleIndex++)
            {
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    JJF1328_2011_TestData uutTestData = UUTTestPanels[i].UUTTestData as JJF1328_2011_TestData;
                    // One invalid panel is enough to leave everything running; the as cast assumes
                    // each panel holds JJF1328_2011_TestData.
                    if (!uutTestData.IsValidPressureData()) return;
                }
            }

            // Abort raises ThreadAbortException inside the target thread; the live-data loops in
            // this class catch it and return.
            if (readLiveDataThread != null && readLiveDataThread.ThreadState != ThreadState.Stopped)
            {
                readLiveDataThread.Abort();
            }
            if (uutLiveDataThread != null && uutLiveDataThread.ThreadState != ThreadState.Stopped)
            {
                uutLiveDataThread.Abort();
            }
            if (calibrationProcedureThread != null && calibrationProcedureThread.ThreadState != ThreadState.Stopped)
            {
                calibrationProcedureThread.Abort();
            }
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                JJF1328_2011_TestData uutTestData = UUTTestPanels[i].UUTTestData as JJF1328_2011_TestData;
                uutTestData.FinishTestDate = DateTime.Now;
            }
            ProgramStatus = TestProgramStatus.Finished;
        }

        /// <summary>
        /// True only while SetSolenoidValveState vents the controller and switches the valve, so
        /// the view can show the venting icon.
        /// </summary>
        private bool _IsShowVentingIcon = false;
        /// <summary>
        /// 是否显示放空的图标
        /// </summary>
        public bool IsShowVentingIcon
        {
            get { return _IsShowVentingIcon; }
            set
            {
                SetPropertyValue(ref _IsShowVentingIcon, value, () => IsShowVentingIcon);
            }
        }

        /// <summary>
        /// 是否校准低压表
        /// </summary>
        public bool IsCalibrateLowPressureGuage
        {
            get
            {
                // True when the profile asks for the low gauge and at least one UUT does not
                // ignore it. With no panels, All returns true, so the result is false.
                // ValidUUTInfo rejects a mix of ignoring and non-ignoring UUTs, so in practice all
                // panels agree.
                return (this.CalibrationProfile as PressureRegulatorCalibrationProfile).IsCalibrateLowPressureGuage && 
                    !this.UUTTestPanels.All(t => (t.UUTInfo as PressureRegulatorInfo).IgnoreLowPressureGauge());
            }
        }

        /// <summary>
        /// Working reference chosen by the base flow; besides storing the device, the setter
        /// refreshes the displayed reference name, logo, range and accuracy.
        /// </summary>
        private DomainModel.TestConfiguration.ConfigurableDevice _WorkingReference = null;
        /// <summary>
        /// 当前工作标准器
        /// </summary>
        public override DomainModel.TestConfiguration.ConfigurableDevice WorkingReference
        {
            get { return _WorkingReference; }
            set
            {
                // The change check has no body, so the display refresh below runs even when the
                // same device is assigned again.
                if (SetPropertyValue(ref _WorkingReference, value, () => WorkingReference))
                {

                }

                try
                {
                    // DispatcherBeginInvoke queues the refresh, so the setter returns before the
                    // fields change, and IsHigh is read when the queued action runs. The catch
                    // only sees exceptions raised while queuing.
                    DispatcherBeginInvoke(
                        new Action(() =>
                        {
                            // A null reference clears every displayed field.
                            if (value == null)
                            {
                                this.ReferenceDeviceName = "";
                                this.ReferenceLogoPicture = null;
                                this.ReferenceRange = "";
                                this.ReferenceAccuracy = "";
                            }
                            else
                            {
                                // When a high/low reference pair exists, the display follows
                                // IsHigh and shows that pair member instead of the assigned value.
                                // Only without a matching pair member does the assigned device
                                // itself supply the text.
                                if (IsHigh && highPressureReference != null)
                                {
                                    this.ReferenceDeviceName = highPressureReference.DeviceName;
                                    this.ReferenceLogoPicture = highPressureReference.LogoPicture;
                                    // Without LabDeviceInfo, range and accuracy keep whatever they
                                    // showed before.
                                    if (highPressureReference.LabDeviceInfo != null)
                                    {
                                        this.ReferenceRange = highPressureReference.LabDeviceInfo.PressureGauge_Range;
                                        this.ReferenceAccuracy = highPressureReference.LabDeviceInfo.PressureGauge_Accuracy;
                                    }
                                }
                                else if (!IsHigh && lowPressureReference != null)
                                {
                                    this.ReferenceDeviceName = lowPressureReference.DeviceName;
                                    this.ReferenceLogoPicture = lowPressureReference.LogoPicture;
                                    if (lowPressureReference.LabDeviceInfo != null)
                                    {
                                        this.ReferenceRange = lowPressureReference.LabDeviceInfo.PressureGauge_Range;
                                        this.ReferenceAccuracy = lowPressureReference.LabDeviceInfo.PressureGauge_Accuracy;
                                    }
                                }
                                else
                                {
                                    this.ReferenceDeviceName = value.DeviceName;
                                    this.ReferenceLogoPicture = value.LogoPicture;
                                    if (value.LabDeviceInfo != null)
                                    {
                                        this.ReferenceRange = value.LabDeviceInfo.PressureGauge_Range;
                                        this.ReferenceAccuracy = value.LabDeviceInfo.PressureGauge_Accuracy;
                                    }
                                }
                            }
                        } ));

                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        /// <summary>
        /// Lower clamp for low-gauge manual control. It is computed from Range2 in
        /// ValidateAndInitializeTestSolution and applied by the manual step overrides when IsHigh
        /// is false.
        /// </summary>
        private double _ManualControlPressureMinimum2;
        /// <summary>
        /// 手动控制压力最小值
        /// </summary>
        public double ManualControlPressureMinimum2
        {
            get { return _ManualControlPressureMinimum2; }
            set
            {
                SetPropertyValue(ref _ManualControlPressureMinimum2, value, () => ManualControlPressureMinimum2);
            }
        }

        /// <summary>
        /// Upper clamp for low-gauge manual control, computed alongside
        /// ManualControlPressureMinimum2.
        /// </summary>
        private double _ManualControlPressureMaximum2;
        /// <summary>
        /// 手动控制压力最大值
        /// </summary>
        public double ManualControlPressureMaximum2
        {
            get { return _ManualControlPressureMaximum2; }
            set
            {
                SetPropertyValue(ref _ManualControlPressureMaximum2, value, () => ManualControlPressureMaximum2);
            }
        }

        /// <summary>
        /// Step used by the large up/down manual buttons for the low gauge; it is set to the
        /// selected UUT's Resolution2 when a panel is selected.
        /// </summary>
        private double _PressureControllerManualLargeControlValue2;
        /// <summary>
        /// 控制压力控制器创建大值
        /// </summary>
        public double PressureControllerManualLargeControlValue2
        {
            get { return _PressureControllerManualLargeControlValue2; }
            set
            {
                // The display string is refreshed only on a real change. A digit setting of -1
                // falls back to four decimals; otherwise the controller's digit count is used.
                if (SetPropertyValue(ref _PressureControllerManualLargeControlValue2, value, () => PressureControllerManualLargeControlValue2))
                {
                    if (PressureControllerDigitDecimals == -1)
                    {
                        PressureControllerManualLargeControlValueString2 = DecimalDigitsRound.Round(value, 4);
                    }
                    else
                    {
                        PressureControllerManualLargeControlValueString2 = DecimalDigitsRound.Round(value, PressureControllerDigitDecimals);
                    }
                }
            }
        }

        /// <summary>
        /// Text form of the large step. The setter only stores text; nothing here converts it back
        /// to the number.
        /// </summary>
        private string _PressureControllerManualLargeControlValueString2;
        /// <summary>
        /// 控制压力控制器创建大值
        /// </summary>
        public string PressureControllerManualLargeControlValueString2
        {
            get { return _PressureControllerManualLargeControlValueString2; }
            set
            {
                SetPropertyValue(ref _PressureControllerManualLargeControlValueString2, value, () => PressureControllerManualLargeControlValueString2);
            }
        }

        /// <summary>
        /// Step used by the small manual buttons for the low gauge; set to a tenth of Resolution2
        /// when a UUT panel is selected.
        /// </summary>
        private double _PressureControllerManualSmallControlValue2;
        /// <summary>
        /// 控制压力控制器创建小值
        /// </summary>
        public double PressureControllerManualSmallControlValue2
        {
            get { return _PressureControllerManualSmallControlValue2; }
            set
            {
                // Same rounding rule as the large step: a digit setting of -1 falls back to four
                // decimals.
                if (SetPropertyValue(ref _PressureControllerManualSmallControlValue2, value, () => PressureControllerManualSmallControlValue2))
                {
                    if (PressureControllerDigitDecimals == -1)
                    {
                        PressureControllerManualSmallControlValueString2 = DecimalDigitsRound.Round(value, 4);
                    }
                    else
                    {
                        PressureControllerManualSmallControlValueString2 = DecimalDigitsRound.Round(value, PressureControllerDigitDecimals);
                    }
                }
            }
        }

        /// <summary>
        /// Text form of the small step, written from the numeric setter.
        /// </summary>
        private string _PressureControllerManualSmallControlValueString2;
        /// <summary>
        /// 控制压力控制器创建小值
        /// </summary>
        public string PressureControllerManualSmallControlValueString2
        {
            get { return _PressureControllerManualSmallControlValueString2; }
            set
            {
                SetPropertyValue(ref _PressureControllerManualSmallControlValueString2, value, () => PressureControllerManualSmallControlValueString2);
            }
        }

        /// <summary>
        /// 加载窗口时执行
        /// </summary>
        public IDelegateCommand OnLoadedWindowCommand { get; private set; }

        /// <summary>
        /// Bound in the constructor to the parameterless AsyncExecuteManualControlPressure2, which
        /// sends the current ReverseCalibationTargetPressureValue.
        /// </summary>
        public IDelegateCommand AsyncExecuteManualControlPressure2Command { get; private set; }

        /// <summary>
        /// Seeds the low-gauge step sizes from the newly selected UUT after the base handling: a
        /// Resolution2 of 0.5 gives a large step of 0.5 and a small step of 0.05. The direct cast
        /// throws if the panel's UUTInfo is not a PressureRegulatorInfo. A null selection leaves
        /// the steps unchanged.
        /// </summary>
        protected override void On_SelectedDUTTestPanelPropertyChanged(object sender, RoutedPropertyChangedEventArgs<UUTTestPanelViewModelBase> e)
        {
            base.On_SelectedDUTTestPanelPropertyChanged(sender, e);

            UUTTestPanelViewModelBase value = e.NewValue;

            if (value != null)
            {                
                PressureRegulatorInfo uutInfo = (PressureRegulatorInfo)value.UUTInfo;
                this.PressureControllerManualLargeControlValue2 = uutInfo.Resolution2;
                this.PressureControllerManualSmallControlValue2 = uutInfo.Resolution2 / 10.0;
            }
        }

        private void AsyncExecuteManualControlPressure2()
        {
            AsyncExecuteManualControlPressure2(ReverseCalibationTargetPressureValue);
        }

        /// <summary>
        /// Sends a low-gauge target on a new thread per request, so the caller is not blocked while
        /// the controller is driven.
        /// </summary>
        private void AsyncExecuteManualControlPressure2(double targetPressureValue)
        {
            //产生另外一个线程去执行控制压力,否则会阻塞其他线程. 例如将控制模块关掉
            new Thread(() =>
            {
                // IsManualControlCommandSended works as a busy flag. It is cleared while a target
                // is being sent and restored in finally, so a request that arrives meanwhile is
                // dropped, not queued.
                if (!IsManualControlCommandSended)
                    return;

                try
                {
                    PressureRegulatorCalibrationProfile profile = (CalibrationProfile as PressureRegulatorCalibrationProfile);

                    IsManualControlCommandSended = false;
                    // With the global option on, the offset between the manual target and the set
                    // point is kept, and CalibrationOneDevice adds it to later points'
                    // ManualControlPressureValue. A target of 10.3 at set point 10.0 gives 0.3, so
                    // a later point of 20.0 starts at 20.3. A null CurrentSetPoint throws here and
                    // the error is logged.
                    if (Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.IsAddManualControlPressureDiff)
                        ManualControlPressureDiff = targetPressureValue - CurrentSetPoint.SetPoint;

                    // The target is expressed in the unit of Range2's lower bound, the low gauge's
                    // range.
                    Pressure setPressure = new Pressure(targetPressureValue, profile.Range2.Down.SUnit);
                    SetTargetPressure(setPressure);
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                finally
                {
                    IsManualControlCommandSended = true;
                }
            }).Start();
        }

        /// <summary>
        /// High gauge: base behavior. Low gauge: lowers the reverse-calibration target by the large
        /// low-gauge step, clamps it with MakeManualControlPressureInRange to the low limits, then
        /// sends it asynchronously. A target of 10.0 with step 0.5 becomes 9.5 before clamping.
        /// </summary>
        protected override void ManualControlPressureLargeDown()
        {
            if (IsHigh) base.ManualControlPressureLargeDown();
            else
            {
                //仅无开启高压表时使用低压控制
                this.ReverseCalibationTargetPressureValue -= PressureControllerManualLargeControlValue2;
                this.ReverseCalibationTargetPressureValue = MakeManualControlPressureInRange(this.ReverseCalibationTargetPressureValue, this.ManualControlPressureMinimum2, this.ManualControlPressureMaximum2);
                AsyncExecuteManualControlPressure2(this.ReverseCalibationTargetPressureValue);
            }
        }

        /// <summary>
        /// Mirror of ManualControlPressureLargeDown: on the low gauge the large step is added, so
        /// 9.5 plus 0.5 gives 10.0 before clamping to the low limits.
        /// </summary>
        protected override void ManualControlPressureLargeUp()
        {
            if (IsHigh) base.ManualControlPressureLargeUp();
            else
            {
                //仅无开启高压表时使用低压控制
                this.ReverseCalibationTargetPressureValue += PressureControllerManualLargeControlValue2;
                this.ReverseCalibationTargetPressureValue = MakeManualControlPressureInRange(this.ReverseCalibationTargetPressureValue, this.ManualControlPressureMinimum2, this.ManualControlPressureMaximum2);
                AsyncExecuteManualControlPressure2(this.ReverseCalibationTargetPressureValue);
            }
        }

        /// <summary>
        /// Low gauge: subtracts the small step, a tenth of Resolution2 by default, then clamps and
        /// sends like the large variants.
        /// </summary>
        protected override void ManualControlPressureSmallDown()
        {
            if (IsHigh) base.ManualControlPressureSmallDown();
            else
            {
                //仅无开启高压表时使用低压控制
                this.ReverseCalibationTargetPressureValue -= PressureControllerManualSmallControlValue2;
                this.ReverseCalibationTargetPressureValue = MakeManualControlPressureInRange(this.ReverseCalibationTargetPressureValue, this.ManualControlPressureMinimum2, this.ManualControlPressureMaximum2);
                AsyncExecuteManualControlPressure2(this.ReverseCalibationTargetPressureValue);
            }
        }

        /// <summary>
        /// Low gauge: adds the small step, then clamps and sends; the high gauge keeps the base
        /// behavior.
        /// </summary>
        protected override void ManualControlPressureSmallUp()
        {
            if (IsHigh) base.ManualControlPressureSmallUp();
            else
            {
                //仅无开启高压表时使用低压控制
                this.ReverseCalibationTargetPressureValue += PressureControllerManualSmallControlValue2;
                this.ReverseCalibationTargetPressureValue = MakeManualControlPressureInRange(this.ReverseCalibationTargetPressureValue, this.ManualControlPressureMinimum2, this.ManualControlPressureMaximum2);
                AsyncExecuteManualControlPressure2(this.ReverseCalibationTargetPressureValue);
            }
        }

        /// <summary>
        /// 接入仪表监视器来自动读取
        /// </summary>
        public void AutoReadUUTValue()
        {
            // Starts instrument recognition on every panel. With tapping, non-tapped reads start
            // first, then tapping is triggered once through the first panel, and after a blocking
            // 3 s pause the tapped reads start. With tapping on, at least one panel must exist
            // because the first is indexed. Without tapping, a single pass reads with the tapped
            // flag set.
            this.IsDisplayCameraPlayer = true;

            if (CalibrationProfile.IsTapping)
            {
                //需要先对无敲击值进行监视
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    (UUTTestPanels[i] as PressureRegulatorTestPanelViewModel).AutoReadValue(CalibrationProfile.IsTapping, false);
                }

                //开始敲击
                (UUTTestPanels[0] as PressureRegulatorTestPanelViewModel).AutoTapping();
                // Blocks the calling thread for 3 s between triggering the tap and starting the
                // tapped reads.
                Thread.Sleep(3000);

                //对于敲击值的监视
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    (UUTTestPanels[i] as PressureRegulatorTestPanelViewModel).AutoReadValue(CalibrationProfile.IsTapping, true);
                }
            }
            else
            {
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    (UUTTestPanels[i] as PressureRegulatorTestPanelViewModel).AutoReadValue(CalibrationProfile.IsTapping, true);
                }
            }
        }

        /// <summary>
        /// 校准前
        /// </summary>
        protected override bool BeforeCalibrationProcess()
        {
            // Prepares the controller and reference for the high gauge before exercising. It acts
            // only when exercise is enabled and IsHigh is true, and returns true regardless of the
            // base call's result. The steps match the opening of CalibrationProcess.
            base.BeforeCalibrationProcess();
            if (CalibrationProfile.EnableExercise && IsHigh)
            {
                PressureRegulatorCalibrationProfile profile = this.CalibrationProfile as PressureRegulatorCalibrationProfile;
                if (profile != null)
                {
                    // Module mode is initialised only for a real, online controller outside test
                    // mode, and only when the profile both drives the solenoid valve and switches
                    // modules automatically.
                    if (profile.CanDriveSolenoidValve && profile.IsAutoSwitchPressureModule)
                    {
                        if (!SystemTestDevice.IsTestMode)
                        {

                            if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed && WorkingPressureController.CommInstance.Online)
                            {
                                // When module switching is allowed, the cached
                                // ControllerCurrentControlModule is refreshed right after any
                                // module change; the cast assumes the controller then implements
                                // IManualSwitchControlPressureModule.
                                if (WorkingPressureController.CommInstance is ISwitchPressureModule) (WorkingPressureController.CommInstance as ISwitchPressureModule).InitialPressureModuleMode();

                                ///初始化压力控制器当前内控模块信息
                                if (IsAllowControllerSwitchControlModule)
                                    ControllerCurrentControlModule = (WorkingPressureController.CommInstance as IManualSwitchControlPressureModule).GetCurrentControlModuleInfo();
                            }
                        }
                    }

                    //设置压力控制器的通讯模式和SI/OL,SI状态
                    if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                    {
                        // With a drivable valve, the controller switches itself to its high module
                        // when it can; otherwise the user is told to disconnect the external
                        // module. Either way the valve is then closed, and SetSolenoidValveState
                        // vents before closing.
                        if (profile.CanDriveSolenoidValve)
                        {
                            if (profile.IsAutoSwitchPressureModule && WorkingPressureController.CommInstance is ISwitchPressureModule)
                            {
                                if ((WorkingPressureController.CommInstance as ISwitchPressureModule).SwitchToHighPressureModule())
                                {
                                    ///刷新压力控制器当前内控模块信息
                                    if (IsAllowControllerSwitchControlModule)
                                        ControllerCurrentControlModule = (WorkingPressureController.CommInstance as IManualSwitchControlPressureModule).GetCurrentControlModuleInfo();
                                }
                            }
                            else
                            {
                                // DispatcherInvoke runs the message box on the UI thread; the
                                // procedure carries on once it returns.
                                DispatcherInvoke(new Action(() =>
                                {
                                    string display = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PLEASEDISCONNECTEXTERNALMODULE");
                                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), display);
                                }));
                            }

                            SetSolenoidValveState(false);
                        }
                        else
                        {
                            // No drivable valve: the user is asked to close the low-pressure path
                            // by hand and disconnect the external module.
                            DispatcherInvoke(new Action(() =>
                            {
                                string display = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PLEASEADCLOSELOWAIRCOURSE");
                                display += "\r\n";
                                display += LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PLEASEDISCONNECTEXTERNALMODULE");
                                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), display);
                            }));
                        }

                        // The controller unit follows the high range only when the high gauge will
                        // be calibrated.
                        if (profile.IsCalibrateHighPressureGuage)
                        {
                            if (WorkingPressureController.CommInstance is IPressureController)
                            {
                                (WorkingPressureController.CommInstance as IPressureController).SetPressureControllerUnit(CalibrationProfile.Range.Unit.Name);
                            }
                        }
                    }

                    //设置标准器的通讯模式和SI/OL,SI状态
                    if (profile.IsCalibrateHighPressureGuage && WorkingReference != null && WorkingPressureController != WorkingReference)
                    {
                        // The reference unit is changed only for a separate real gauge; when the
                        // controller also serves as the reference, its unit was already set above.
                        if (WorkingReference.CommInstance is IPressureGauge &&
                            !WorkingReference.CommInstance.IsVirtualed)
                        {
                            //压力控制器不支持当前设备的单位, 改变标准器的显示单位,与被检定仪表保持一直
                            (WorkingReference.CommInstance as IPressureGauge).SetPressureUnit(CalibrationProfile.Range.Unit.Name);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 开始校准
        /// </summary>
        public override void CalibrationProcess()
        {
            // Whole calibration run, executed on a worker thread. After honoring pause or stop and
            // waiting out valve switching, it prepares the high side, resets per-point timing and
            // runs CalibrationOneDevice for the high gauge. It then prepares the low side and runs
            // it again, closes the valve, restores the module mode, stamps finish times and sets
            // Finished. The same status checks repeat between stages, since CalibrationOneDevice
            // returns early on Stopping or SetSolenoidValve.
            try
            {
                // SetPauseStatus comes from the base class; the status is checked again right
                // after it, so a stop requested while paused ends the run.
                if (ProgramStatus == TestProgramStatus.Pausing)
                {
                    SetPauseStatus();
                }

                if (ProgramStatus == TestProgramStatus.Stopping)
                {
                    return;
                }

                // SetSolenoidValveState holds this status while venting and switching; polling
                // every 300 ms waits for it to change before any pressure is set.
                while (ProgramStatus == TestProgramStatus.SetSolenoidValve)
                {
                    Thread.Sleep(300);
                }

                // Stopped is accepted here as well, since the wait above may end in either stop
                // state.
                if (ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped)
                {
                    return;
                }

                PressureRegulatorCalibrationProfile profile = this.CalibrationProfile as PressureRegulatorCalibrationProfile;

                if (profile != null)
                {
                    if (profile.CanDriveSolenoidValve && profile.IsAutoSwitchPressureModule)
                    {
                        if (!SystemTestDevice.IsTestMode)
                        {

                            if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed && WorkingPressureController.CommInstance.Online)
                            {
                                if (WorkingPressureController.CommInstance is ISwitchPressureModule) (WorkingPressureController.CommInstance as ISwitchPressureModule).InitialPressureModuleMode();

                                ///初始化压力控制器当前内控模块信息
                                if (IsAllowControllerSwitchControlModule)
                                    ControllerCurrentControlModule = (WorkingPressureController.CommInstance as IManualSwitchControlPressureModule).GetCurrentControlModuleInfo();
                            }
                        }
                    }

                    //设置压力控制器的通讯模式和SI/OL,SI状态
                    if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                    {
                        if (profile.CanDriveSolenoidValve)
                        {
                            if (profile.IsAutoSwitchPressureModule && WorkingPressureController.CommInstance is ISwitchPressureModule)
                            {
                                if ((WorkingPressureController.CommInstance as ISwitchPressureModule).SwitchToHighPressureModule())
                                {
                                    ///刷新压力控制器当前内控模块信息
                                    if (IsAllowControllerSwitchControlModule)
                                        ControllerCurrentControlModule = (WorkingPressureController.CommInstance as IManualSwitchControlPressureModule).GetCurrentControlModuleInfo();
                                }
                            }
                            else
                            {
                                DispatcherInvoke(new Action(() =>
                                {
                                    string display = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PLEASEDISCONNECTEXTERNALMODULE");
                                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), display);
                                }));
                            }

                            SetSolenoidValveState(false);
                        }
                        else
                        {
                            DispatcherInvoke(new Action(() =>
                            {
                                string display = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PLEASEADCLOSELOWAIRCOURSE");
                                display += "\r\n";
                                display += LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PLEASEDISCONNECTEXTERNALMODULE");
                                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), display);
                            }));
                        }

                        if (profile.IsCalibrateHighPressureGuage)
                        {
                            if (WorkingPressureController.CommInstance is IPressureController)
                            {
                                (WorkingPressureController.CommInstance as IPressureController).SetPressureControllerUnit(CalibrationProfile.Range.Unit.Name);
                            }
                        }
                    }

                    //设置标准器的通讯模式和SI/OL,SI状态
                    if (profile.IsCalibrateHighPressureGuage && WorkingReference != null && WorkingPressureController != WorkingReference)
                    {
                        if (WorkingReference.CommInstance is IPressureGauge && 
                            !WorkingReference.CommInstance.IsVirtualed)
                        {
                            //压力控制器不支持当前设备的单位, 改变标准器的显示单位,与被检定仪表保持一直
                            (WorkingReference.CommInstance as IPressureGauge).SetPressureUnit(CalibrationProfile.Range.Unit.Name);
                        }
                    }
                }

                ProgramStatus = TestProgramStatus.Calibrating;

                // Each panel gets a fresh start time and a cleared finish time. For each gauge
                // that will run, every set point's start time and elapsed-time text are cleared so
                // it shows as untested.
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    JJF1328_2011_TestData uutTestData = UUTTestPanels[i].UUTTestData as JJF1328_2011_TestData;
                    uutTestData.StartTestDate = DateTime.Now;
                    uutTestData.FinishTestDate = null;

                    if ((this.CalibrationProfile as PressureRegulatorCalibrationProfile).IsCalibrateHighPressureGuage)
                    {
                        // All with a predicate that always returns true is used to visit every
                        // element; a false return would stop the walk early.
                        uutTestData.HighTestData.SetPointResult.All(spFinalResult =>
                        {
                            spFinalResult.SetPointDataList.All(spData =>
                            {
                                spFinalResult.FinishTestDate = null;
                                spData.StartTestDate = null;
                                spData.TestElapsedTime = "";
                                return true;
                            });
                            return true;
                        });
                    }
                    if (IsCalibrateLowPressureGuage)
                    {
                        uutTestData.LowTestData.SetPointResult.All(spFinalResult =>
                        {
                            spFinalResult.SetPointDataList.All(spData =>
                            {
                                spFinalResult.FinishTestDate = null;
                                spData.StartTestDate = null;
                                spData.TestElapsedTime = "";
                                return true;
                            });
                            return true;
                        });
                    }
                }

                // High gauge first: IsHigh true and tab 0 on every panel switch all lookups to
                // Range, Points and HighTestData.
                if ((this.CalibrationProfile as PressureRegulatorCalibrationProfile).IsCalibrateHighPressureGuage)
                {
                    IsHigh = true;

                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        (UUTTestPanels[i] as PressureRegulatorTestPanelViewModel).SelectedTestItemIndex = 0;
                        (UUTTestPanels[i] as PressureRegulatorTestPanelViewModel).SetUUTDataFormat();
                    }

                    CalibrationOneDevice();
                }

                // CalibrationOneDevice returns on Stopping or SetSolenoidValve without saying why;
                // these checks decide whether the low stage may still run.
                if (ProgramStatus == TestProgramStatus.Pausing)
                {
                    SetPauseStatus();
                }

                if (ProgramStatus == TestProgramStatus.Stopping)
                {
                    return;
                }

                // Waits for a valve switch started during the high pass to finish.
                while (ProgramStatus == TestProgramStatus.SetSolenoidValve)
                {
                    Thread.Sleep(300);
                }

                if (ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped)
                {
                    return;
                }

                // Low gauge stage, skipped when the profile does not request it or every UUT
                // ignores its low gauge.
                if (IsCalibrateLowPressureGuage)
                {
                    // The data input panel is closed only when the device that judges stability is
                    // real: the controller when IsReferenceJudgeStable is false, the reference
                    // when it is true.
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

                    //设置压力控制器的通讯模式和SI/OL,SI状态
                    if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                    {
                        if (profile.CanDriveSolenoidValve)
                        {
                            if (profile.IsAutoSwitchPressureModule && WorkingPressureController.CommInstance is ISwitchPressureModule)
                            {
                                //开启默认模块
                                if (((ISwitchPressureModule)WorkingPressureController.CommInstance).IsLowerPressureModuleExist())
                                {
                                    // The switch happens only when the controller reports a low
                                    // module; a successful switch is followed by a 2 s wait before
                                    // the valve opens.
                                    if ((WorkingPressureController.CommInstance as ISwitchPressureModule).SwitchToLowerPressureModule())
                                    {
                                        ///刷新压力控制器当前内控模块信息
                                        if (IsAllowControllerSwitchControlModule)
                                            ControllerCurrentControlModule = (WorkingPressureController.CommInstance as IManualSwitchControlPressureModule).GetCurrentControlModuleInfo();

                                        Thread.Sleep(2000);
                                    }
                                }
                            }
                            else
                            {
                                // When the controller cannot switch modules, the user is asked to
                                // connect the external module; the valve is still opened
                                // afterwards.
                                DispatcherInvoke(new Action(() =>
                                {
                                    string display = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PLEASECONNECTEXTERNALMODULE");
                                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), display);
                                }));


                            }

                            // Opening the valve for the low path also goes through the vent wait
                            // inside SetSolenoidValveState.
                            SetSolenoidValveState(true);

                        }
                        else
                        {
                            // Without a drivable valve, the user opens the low-pressure path and
                            // connects the external module by hand.
                            DispatcherInvoke(new Action(() =>
                            {
                                string display = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PLEASEADOPENLOWAIRCOURSE");
                                display += "\r\n";
                                display += LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PLEASECONNECTEXTERNALMODULE");
                                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), display);
                            }));
                        }

                        // The controller unit, and below it the separate reference's unit, now
                        // follow Range2 so readings match the low gauge; unlike the high stage,
                        // the reference step has no gauge-flag condition.
                        if (WorkingPressureController.CommInstance is IPressureController)
                        {
                            (WorkingPressureController.CommInstance as IPressureController).SetPressureControllerUnit((this.CalibrationProfile as PressureRegulatorCalibrationProfile).Range2.Unit.Name);
                        }
                    }

                    //设置标准器的通讯模式和SI/OL,SI状态
                    if (WorkingReference != null && WorkingPressureController != WorkingReference)
                    {
                        if (WorkingReference.CommInstance is IPressureGauge &&
                            !WorkingReference.CommInstance.IsVirtualed)
                        {
                            //压力控制器不支持当前设备的单位, 改变标准器的显示单位,与被检定仪表保持一直
                            (WorkingReference.CommInstance as IPressureGauge).SetPressureUnit((this.CalibrationProfile as PressureRegulatorCalibrationProfile).Range2.Unit.Name);
                        }
                    }

                    // From here every IsHigh-based choice picks the low side: Range2, Points2,
                    // Cycles2, Resolution2, LowTestData and the low reference; tab 1 shows the low
                    // gauge on each panel.
                    IsHigh = false;

                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        (UUTTestPanels[i] as PressureRegulatorTestPanelViewModel).SelectedTestItemIndex = 1;
                        (UUTTestPanels[i] as PressureRegulatorTestPanelViewModel).SetUUTDataFormat();
                    }

                    CalibrationOneDevice();

                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }

                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }

                    while (ProgramStatus == TestProgramStatus.SetSolenoidValve)
                    {
                        Thread.Sleep(300);
                    }

                    if (ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped)
                    {
                        return;
                    }
                }

                // Closes any open input panel once both stages are done.
                IsOpenDataInputPanel = false;

                //退出校准,压力控制器不再产生压力
                if ((this.CalibrationProfile as PressureRegulatorCalibrationProfile).CanDriveSolenoidValve)
                {
                    // Closing the valve vents the controller; the controller's default module mode
                    // is then restored when modules switch automatically.
                    SetSolenoidValveState(false);

                    if (profile.IsAutoSwitchPressureModule && WorkingPressureController.CommInstance is ISwitchPressureModule)
                    {
                        //开启默认模块
                        if ((WorkingPressureController.CommInstance as ISwitchPressureModule).RestorePressureModuleMode())
                        {
                            ///刷新压力控制器当前内控模块信息
                            if (IsAllowControllerSwitchControlModule)
                                ControllerCurrentControlModule = (WorkingPressureController.CommInstance as IManualSwitchControlPressureModule).GetCurrentControlModuleInfo();
                        }
                    }
                }



                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    JJF1328_2011_TestData uutTestData = UUTTestPanels[i].UUTTestData as JJF1328_2011_TestData;
                    uutTestData.FinishTestDate = DateTime.Now;
                }

                ProgramStatus = TestProgramStatus.Finished;
            }
            catch (UserException)
            {
            }
            catch (Exception ex)
            {
                // UserException, caught silently just above, comes from SetSolenoidValveStateFail
                // when the user declines a retry; the status is not changed there. Other errors
                // raised while the run is already finishing or stopping are not logged; only
                // failures during an active run are.
                if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
            finally
            {
                // IsHigh returns to true on every exit, so the reference display and manual
                // controls default to the high gauge again.
                IsHigh = true;
            }
        }

        /// <summary>
        /// 校准当前的压力表(高压表或低压表)
        /// </summary>
        private void CalibrationOneDevice()
        {
            // Runs every cycle of the current gauge. Each cycle has an up stroke over indices 0 to
            // count-1, then a down stroke from count-1 to 0: with 5 points, 0,1,2,3,4 then
            // 4,3,2,1,0. pointIndex and stepCount move together, so continue can repeat a point
            // (one step back) or return to the previous point (two steps back). Per point it sets
            // the target, waits for stability, collects and confirms readings, then saves them.
            ProgramStatus = TestProgramStatus.Calibrating;
            PressureRegulatorCalibrationProfile profile = this.CalibrationProfile as PressureRegulatorCalibrationProfile;
            // CycleIndex is 1-based for display, while cycleIndex stays 0-based as the column in
            // SetPointResult.
            this.CycleCount = IsHigh ? profile.Cycles : profile.Cycles2;

            for (int cycleIndex = 0; cycleIndex < this.CycleCount; cycleIndex++)
            {
                // Each cycle re-enables safe-valve prompts and restores the full point count.
                IsNotTips = false;
                PointCount = IsHigh ? profile.Points.Count : profile.Points2.Count;

                if (ProgramStatus == TestProgramStatus.Pausing)
                {
                    SetPauseStatus();
                }

                if (ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.SetSolenoidValve)
                {
                    return;
                }

                this.CycleIndex = cycleIndex + 1;
                // PointIndex -1 marks that no point is selected until the first one starts.
                this.PointIndex = -1;

                TestStroke[] strokes = new TestStroke[] { TestStroke.Up, TestStroke.Down };
                // isAscEnded and pointIndex outlive the up stroke, so the down stroke can start
                // where an ended ascent stopped.
                bool isAscEnded = false;
                int pointIndex = 0;
                for (int strokeIndex = 0; strokeIndex < strokes.Length; strokeIndex++)
                {
                    TestStroke stroke = strokes[strokeIndex];
                    CurrStroke = stroke;
                    // The end-ascent button appears only on the low gauge's up stroke.
                    if (stroke == TestStroke.Up && !IsHigh)
                        IsShowEndAscButton = true;
                    else
                        IsShowEndAscButton = false;

                    int stepCount = 0;
                    int pointTotal = 0;
                    // After an ended ascent, the down stroke runs pointIndex steps starting from
                    // that index. An ascent ended at index 3 gives pointTotal 3 and visits 2, 1,
                    // 0; index 3 and above were already marked invalid.
                    if (isAscEnded)
                    {
                        //上行提前结束, 下行从结束点开始
                        pointTotal = pointIndex;
                        PointCount = pointTotal;
                    }
                    else
                    {
                        // Normal start: the up stroke begins before index 0 and the down stroke
                        // just past the last index, because each step moves the index before using
                        // it.
                        pointIndex = -1;
                        if (stroke == TestStroke.Down)
                        {
                            pointIndex = IsHigh ? profile.Points.Count : profile.Points2.Count;
                        }
                        pointTotal = IsHigh ? profile.Points.Count : profile.Points2.Count;
                        PointCount = pointTotal;
                    }

                    // stepCount counts points taken in this stroke; lowering it makes the loop run
                    // extra steps for a redo or for going back.
                    while (++stepCount <= pointTotal)
                    {
                        if (stroke == TestStroke.Up)
                        {
                            pointIndex++;
                        }
                        else
                        {
                            // With DefaultDescEqualAsc the down stroke is skipped entirely; its
                            // values were copied from the up stroke when each point was saved.
                            if (DefaultDescEqualAsc)
                                break;
                            pointIndex--;
                        }
                        this.PointIndex = pointIndex;

                        double setPoint = IsHigh ? profile.Points[pointIndex].SetPoint : profile.Points2[pointIndex].SetPoint;

                        // The first down point is the top point just measured on the way up, so
                        // its ascending values are reused instead of measuring again. This is not
                        // done when overpressure is on for a non-negative point, when the ascent
                        // ended early, or while stepping back.
                        if (stroke == TestStroke.Down && stepCount == 1 && (!profile.IsOverPressure || setPoint < 0) && !isAscEnded && ProgramStatus != TestProgramStatus.CalPreviousPoint)
                        {
                            //下行的起始点沿用上行的数据
                            for (int i = 0; i < UUTTestPanels.Count; i++)
                            {
                                JJF1328_2011_InnerDevice_TestData innerDeviceTestData = IsHigh ? (UUTTestPanels[i].UUTTestData as JJF1328_2011_TestData).HighTestData : (UUTTestPanels[i].UUTTestData as JJF1328_2011_TestData).LowTestData;
                                RoundTripPressureRegulatorSetPointData setPointData = innerDeviceTestData.SetPointResult[pointIndex][cycleIndex];
                                setPointData.DescRefValue = setPointData.AscRefValue;
                                if (CalibrationProfile.IsTapping)
                                {
                                    setPointData.DescNotTappedValue = setPointData.AscNotTappedValue;
                                    setPointData.DescTappedValue = setPointData.AscTappedValue;
                                }
                                else
                                {
                                    // Without tapping, the single tapped value stands for all four
                                    // readings.
                                    setPointData.DescNotTappedValue = setPointData.AscNotTappedValue = setPointData.DescTappedValue = setPointData.AscTappedValue;
                                }
                                setPointData.AssignmentData();
                                setPointData.Calculate();
                                setPointData.FinishTestDate = DateTime.Now;
                            }
                            continue;
                        }

                        // Once a point is really measured, the early-end marker is cleared, so it
                        // only affects the first down point.
                        isAscEnded = false;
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

                        // Control and stability flags start false for each point, so the UI and
                        // waiting loops do not reuse the previous point's state.
                        PressureControllerControlState = false;
                        PressureControllerStableState = false;

                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            SetPauseStatus();
                        }

                        if (ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.SetSolenoidValve)
                        {
                            return;
                        }

                        // Setting Calibrating also clears navigation requests such as
                        // CalPreviousPoint or CalNextPoint left from the last point.
                        ProgramStatus = TestProgramStatus.Calibrating;
                        CurrentSetPoint = IsHigh ? profile.Points[pointIndex] : profile.Points2[pointIndex];
                        // ManualControlPressureDiff carries any manual offset recorded at an
                        // earlier point.
                        ManualControlPressureValue = CurrentSetPoint.SetPoint + ManualControlPressureDiff;
                        IsShowManualControlPressurePanel = false;
                        // Restarts the read counter that the test-mode simulation in
                        // ReadReferenceLiveData uses to decide when to report a fault state.
                        testPointCount = 0;
                        DialControlSetPoint = CurrentSetPoint.SetPoint;

                        // Unless the reference is virtual, every panel is pre-filled with the set
                        // point rounded to the UUT's resolution and the default estimated
                        // accuracy, with empty text fields and no confirmation. With a virtual
                        // reference, stored values are filled in later, at collection.
                        if (WorkingReference == null || WorkingReference.CommInstance == null || !WorkingReference.CommInstance.IsVirtualed)
                        {
                            for (int i = 0; i < UUTTestPanels.Count; i++)
                            {
                                UUTTestPanels[i].IsConfirmUUTValue = false;

                                PressureRegulatorInfo uutInfo = UUTTestPanels[i].UUTInfo as PressureRegulatorInfo;
                                double resolution = IsHigh ? uutInfo.Resolution : uutInfo.Resolution2;
                                double uutValue = DecimalDigitsRound.RoundDoubleDataByResolution(CurrentSetPoint.SetPoint, resolution, Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy);

                                PressureRegulatorTestPanelViewModel panel = UUTTestPanels[i] as PressureRegulatorTestPanelViewModel;
                                panel.UUTValue = uutValue;
                                panel.UUTValueString = "";
                                panel.NotTappedUUTValue = uutValue;
                                panel.NotTappedUUTValueString = "";
                                panel.TappedUUTValue = uutValue;
                                panel.TappedUUTValueString = "";
                            }
                        }

                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                            JJF1328_2011_InnerDevice_TestData innerDeviceTestData = IsHigh ? (UUTTestPanels[i].UUTTestData as JJF1328_2011_TestData).HighTestData : (UUTTestPanels[i].UUTTestData as JJF1328_2011_TestData).LowTestData;
                            // Each panel shows the SetPointResult cell for this point and cycle.
                            // Only the up stroke restarts its timing, so the down stroke keeps the
                            // start time of the same cell.
                            UUTTestPanels[i].SelectedPressureSetPointData = innerDeviceTestData.SetPointResult[pointIndex][cycleIndex];
                            if (stroke == TestStroke.Up)
                            {
                                UUTTestPanels[i].SelectedPressureSetPointData.StartTestDate = DateTime.Now;
                                UUTTestPanels[i].SelectedPressureSetPointData.FinishTestDate = null;
                            }
                        }

                        GetWorkingSolutionDevice(CurrentSetPoint);

                        // A virtual reference is taken to read exactly the set point.
                        if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed)
                        {
                            RealReferencePressure = Pressure.Empty;
                            RealReferencePressure = new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit);
                        }

                        // A pause at this stage steps the index back by one, so the same point is
                        // run again after resuming. stepCount is stepped back too.
                        if (ProgramStatus == TestProgramStatus.Pausing)
                        {
                            if (stroke == TestStroke.Up) pointIndex--;
                            else pointIndex++;
                            stepCount--;
                            continue;
                        }

                        if (ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.SetSolenoidValve)
                        {
                            return;
                        }

                        // Only a real controller is driven; the target uses the unit of the
                        // current gauge's range.
                        if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                        {
                            PressureRange controlRange = IsHigh ? profile.Range : profile.Range2;
                            Pressure targetPressure = new Pressure(CurrentSetPoint.SetPoint, controlRange.Unit.Name);
                            try
                            {
                                SetTargetPressure(targetPressure);
                            }
                            catch (PressureControllerSetPressureException ex)
                            {
                                // A set point beyond the controller's range asks the user. Yes
                                // skips this point without stepping back, so the loop moves on. No
                                // returns from CalibrationOneDevice, and CalibrationProcess
                                // carries on with its checks and next stage. Any other controller
                                // error propagates.
                                if (ex.ExceptionType == PressureControllerSetPressureException.ControlExceptionType.BeyondSetPointRange)
                                {
                                    MessageBoxResult result = MessageBoxResult.None;
                                    DispatcherInvoke(new Action(() =>
                                    {
                                        string display = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETPOINTFLOWOUTSKIP");
                                        result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), display);
                                    }));

                                    if (result == MessageBoxResult.Yes)
                                    {
                                        continue;
                                    }
                                    return;
                                }
                                throw;
                            }

                            // After 1 s one live reading is taken and converted to the range unit,
                            // so the waiting loops have a starting value.
                            Thread.Sleep(1000);

                            PressureControllerMeasureValue pcmv = (WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                            pcmv.CurrentPressure = new Pressure(UnitConverter.TransferUnit(pcmv.CurrentPressure.P, pcmv.CurrentPressure.Unit, controlRange.Unit), controlRange.Unit.Name);
                            RealControllerValue = pcmv;
                        }

                        // Safe-valve watching applies only to the low gauge's up stroke and only
                        // until the user opts out of prompts. The collector takes the same
                        // arguments as BalanceInstance: a stability value of 0, 20 samples and 10
                        // s.
                        if (stroke == TestStroke.Up && !IsHigh && !IsNotTips)
                        {
                            SafeValveInstance = new DataCollector(0, 20, new TimeSpan(0, 0, 10));
                        }

                        // Tolerances are gathered across all UUTs: the tightest feeds the
                        // stability judgement, the loosest the closeness check. Tolerances 0.2 and
                        // 0.5 give a minimum of 0.2 and a maximum of 0.5. uutRange ends as the
                        // last UUT's range, which ValidUUTInfo keeps identical for all.
                        double minTolerance = double.NaN;
                        double maxTolerance = double.NaN;
                        PressureRange uutRange = PressureRange.Empty;
                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                            PressureRegulatorInfo uutInfo = UUTTestPanels[i].UUTInfo as PressureRegulatorInfo;
                            uutRange = IsHigh ? uutInfo.Range : uutInfo.Range2;
                            double tolerance = uutInfo.GetInnerDeviceTolerance(IsHigh);
                            if (double.IsNaN(minTolerance) || minTolerance > tolerance) minTolerance = tolerance;
                            if (double.IsNaN(maxTolerance) || maxTolerance < tolerance) maxTolerance = tolerance;
                        }

                        bool isReRun = false;
                        // Repeats the stability wait when the controller loses stability during
                        // the post-stability delay.
                        do
                        {
                            // Controller-judged stability: waits until the controller reports
                            // stable on three consecutive 0.1 s polls. A null or faulted live
                            // value just keeps the loop polling.
                            if (!CalibrationProfile.IsReferenceJudgeStable)
                            {
                                if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed)
                                {
                                    int safeValveCount = 0;
                                    int stableCount = 0;
                                    do
                                    {
                                        if (ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.SetSolenoidValve)
                                        {
                                            return;
                                        }

                                        // Navigation and end-ascent requests break the wait; the
                                        // status is handled after the loop.
                                        if (ProgramStatus == TestProgramStatus.Pausing
                                            || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                            || ProgramStatus == TestProgramStatus.CalPreviousPoint
                                            || ProgramStatus == TestProgramStatus.CalNextPoint
                                            || ProgramStatus == TestProgramStatus.CollectingData
                                            || IsEndASC)
                                        {
                                            break;
                                        }

                                        DispatcherSleeper.Sleep(0.1);

                                        if (RealControllerValue != null && !RealControllerValue.IsFault)
                                        {
                                            if (RealControllerValue.ControlMode == PressureControlMode.Control || RealControllerValue.ControlMode == PressureControlMode.Control)
                                            {
                                                PressureControllerControlState = true;
                                            }

                                            // Safe-valve detection on the low up stroke while
                                            // controlling. It needs a full buffer whose average is
                                            // above the current reference, with the reference
                                            // still short of the set point by more than a
                                            // twentieth of Range2's span. With a 1000 kPa span the
                                            // gap must exceed 50 kPa, so set point 600 and
                                            // reference 520 qualify.
                                            if (CurrentSetPoint.SetPoint != 0)
                                            {
                                                //上行时压力无法升高, 判断为安全阀动作
                                                if (stroke == TestStroke.Up && !IsHigh && PressureControllerControlState && !IsNotTips
                                                    && SafeValveInstance != null && SafeValveInstance.IsFull() && SafeValveInstance.Average > RealReferencePressure.P
                                                    && RealReferencePressure.P < CurrentSetPoint.SetPoint
                                                    && CurrentSetPoint.SetPoint - RealReferencePressure.P > profile.Range2.GetSpan() / 20.0)
                                                {
                                                    // More than three consecutive qualifying polls are
                                                    // needed, so at least four, before the user is
                                                    // asked; a non-qualifying poll resets the count. If
                                                    // the user declines, the count stays above three, so
                                                    // the next qualifying poll asks again.
                                                    safeValveCount++;
                                                    if (safeValveCount > 3)
                                                    {
                                                        // If the user confirms, the ascent ends here, and
                                                        // this point and every later one in this cycle are
                                                        // marked invalid for all UUTs.
                                                        if (SafeValveAction(SafeValveInstance.Average))
                                                        {
                                                            isAscEnded = true;
                                                            for (int i = 0; i < UUTTestPanels.Count; i++)
                                                            {
                                                                JJF1328_2011_InnerDevice_TestData invalidTestData = IsHigh ? (UUTTestPanels[i].UUTTestData as JJF1328_2011_TestData).HighTestData : (UUTTestPanels[i].UUTTestData as JJF1328_2011_TestData).LowTestData;
                                                                for (int j = pointIndex; j < pointTotal; j++)
                                                                {
                                                                    invalidTestData.SetPointResult[j][cycleIndex].IsInvalidData = true;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    safeValveCount = 0;
                                                }
                                            }

                                            // An unstable reading restarts the consecutive count.
                                            if (!RealControllerValue.StableState) stableCount = 0;
                                            else stableCount++;
                                            PressureControllerStableState = RealControllerValue.StableState;
                                        }
                                    }
                                    while (RealControllerValue == null || !RealControllerValue.StableState || stableCount < 3);
                                }
                            }
                            else
                            {
                                // Reference-judged stability: the balance collector gets a band of
                                // the UUT span times StabilityParameter percent, so a 1000 kPa
                                // span with 0.05 gives 0.5 kPa. The wait ends when
                                // IsStableByReferenceJudge holds for the tightest tolerance and
                                // the reference is close to the set point.
                                if (WorkingReference != null && WorkingReference.CommInstance != null && !WorkingReference.CommInstance.IsVirtualed)
                                {
                                    if (isAscEnded)
                                        break;

                                    double stabilityValue = uutRange.GetSpan() * (CalibrationProfile.StabilityParameter * 0.01);
                                    BalanceInstance = new DataCollector(stabilityValue, CalibrationProfile.LimitDataSize, new TimeSpan(0, 0, CalibrationProfile.LimitCollectionTime));

                                    int safeValveCount = 0;
                                    do
                                    {
                                        if (ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.SetSolenoidValve)
                                        {
                                            return;
                                        }

                                        if (ProgramStatus == TestProgramStatus.Pausing
                                            || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                            || ProgramStatus == TestProgramStatus.CalPreviousPoint
                                            || ProgramStatus == TestProgramStatus.CalNextPoint
                                            || ProgramStatus == TestProgramStatus.CollectingData
                                            || IsEndASC)
                                        {
                                            break;
                                        }

                                        DispatcherSleeper.Sleep(0.1);

                                        if (RealControllerValue != null && !RealControllerValue.IsFault)
                                        {
                                            if (RealControllerValue.ControlMode == PressureControlMode.Control || RealControllerValue.ControlMode == PressureControlMode.Control)
                                            {
                                                PressureControllerControlState = true;
                                            }

                                            if (CurrentSetPoint.SetPoint != 0)
                                            {
                                                //上行时压力无法升高, 判断为安全阀动作
                                                if (stroke == TestStroke.Up && !IsHigh && PressureControllerControlState && !IsNotTips
                                                    && SafeValveInstance != null && SafeValveInstance.IsFull() && SafeValveInstance.Average > RealReferencePressure.P
                                                    && RealReferencePressure.P < CurrentSetPoint.SetPoint
                                                    && CurrentSetPoint.SetPoint - RealReferencePressure.P > profile.Range2.GetSpan() / 20.0)
                                                {
                                                    safeValveCount++;
                                                    if (safeValveCount > 3)
                                                    {
                                                        if (SafeValveAction(SafeValveInstance.Average))
                                                        {
                                                            isAscEnded = true;
                                                            for (int i = 0; i < UUTTestPanels.Count; i++)
                                                            {
                                                                JJF1328_2011_InnerDevice_TestData invalidTestData = IsHigh ? (UUTTestPanels[i].UUTTestData as JJF1328_2011_TestData).HighTestData : (UUTTestPanels[i].UUTTestData as JJF1328_2011_TestData).LowTestData;
                                                                for (int j = pointIndex; j < pointTotal; j++)
                                                                {
                                                                    invalidTestData.SetPointResult[j][cycleIndex].IsInvalidData = true;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    safeValveCount = 0;
                                                }
                                            }

                                            PressureControllerStableState = IsStableByReferenceJudge(minTolerance);
                                        }
                                    }
                                    while (RealControllerValue == null || !PressureControllerStableState || !IsReferencePressureCloseToCurrentSetPoint(maxTolerance));
                                }
                            }

                            // A safe-valve end leaves the stroke here, before any delay or
                            // collection.
                            if (isAscEnded)
                                break;

                            isReRun = false;
                            // The post-stability delay applies only to controller-judged
                            // stability. With DelayAfterStablity at 0 or less, the loop pumps
                            // pending dispatcher work once; otherwise it holds for that many
                            // seconds, polling every 30 ms.
                            if (PressureControllerStableState)
                            {
                                if (!profile.IsReferenceJudgeStable)
                                {
                                    if (!(Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DelayAfterStablity > 0))
                                    {
                                        Thread.Sleep(0);
                                        Dispatcher.CurrentDispatcher.DoEvents();
                                    }
                                    else
                                    {
                                        //稳定后延时
                                        DateTime startTime = DateTime.Now;
                                        TimeSpan elapsedTime = TimeSpan.Zero;
                                        do
                                        {
                                            if (ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.SetSolenoidValve)
                                            {
                                                return;
                                            }

                                            if (ProgramStatus == TestProgramStatus.Pausing
                                                || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                                || ProgramStatus == TestProgramStatus.CalPreviousPoint
                                                || ProgramStatus == TestProgramStatus.CalNextPoint
                                                || ProgramStatus == TestProgramStatus.CollectingData
                                                || IsEndASC)
                                            {
                                                break;
                                            }

                                            Thread.Sleep(0);
                                            Thread.Sleep(30);
                                            Dispatcher.CurrentDispatcher.DoEvents();

                                            PressureControllerMeasureValue liveValue = RealControllerValue;
                                            // If the controller turns unstable during the delay,
                                            // the whole stability wait reruns.
                                            if (liveValue == null || !liveValue.StableState)
                                            {
                                                isReRun = true;
                                                PressureControllerStableState = false;
                                                break;
                                            }

                                            elapsedTime = DateTime.Now - startTime;

                                            if (ProgramStatus == TestProgramStatus.Pausing)
                                            {
                                                pointIndex--;
                                            }
                                            else
                                            {
                                                if (ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.SetSolenoidValve)
                                                {
                                                    return;
                                                }
                                            }
                                        }
                                        while (elapsedTime.TotalSeconds < Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DelayAfterStablity);
                                    }
                                }
                            }
                            else
                            {
                                // Reached when the wait ended without stability, for example after
                                // a navigation request or with a virtual judging device. It idles
                                // in 200 ms steps until a status change or end-ascent request, or
                                // until the judging device turns out to be missing or virtual.
                                while (true)
                                {
                                    if (ProgramStatus == TestProgramStatus.Stopping
                                        || ProgramStatus == TestProgramStatus.SetSolenoidValve
                                        || ProgramStatus == TestProgramStatus.Pausing
                                        || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                        || ProgramStatus == TestProgramStatus.CalPreviousPoint
                                        || ProgramStatus == TestProgramStatus.CalNextPoint
                                        || ProgramStatus == TestProgramStatus.CollectingData
                                        || IsEndASC)
                                    {
                                        break;
                                    }

                                    if (!CalibrationProfile.IsReferenceJudgeStable)
                                    {
                                        if (WorkingPressureController == null || WorkingPressureController.CommInstance == null || WorkingPressureController.CommInstance.IsVirtualed)
                                            break;
                                    }
                                    else
                                    {
                                        if (WorkingReference == null || WorkingReference.CommInstance == null || WorkingReference.CommInstance.IsVirtualed)
                                            break;
                                    }

                                    Thread.Sleep(200);
                                }
                            }
                        }
                        while (isReRun);

                        // Leaves the stroke after a safe-valve end; the down stroke then starts
                        // from pointIndex.
                        if (isAscEnded)
                            break;

                        if (ProgramStatus == TestProgramStatus.SetSolenoidValve || ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }

                        // Pause or redo: step back one, so the same point runs again.
                        if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            if (stroke == TestStroke.Up) pointIndex--;
                            else pointIndex++;
                            stepCount--;
                            continue;
                        }

                        // Going back: two steps back, so the loop's own step lands on the previous
                        // point. On the up stroke at index 3, pointIndex becomes 1 and the next
                        // step makes it 2. At the first point of a stroke nothing moves and the
                        // current point is measured instead.
                        if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                        {
                            if (stroke == TestStroke.Up)
                            {
                                if (pointIndex > 0)
                                {
                                    pointIndex -= 2;
                                    stepCount -= 2;
                                    continue;
                                }
                            }
                            else
                            {
                                // On the down stroke the previous point has a higher index; going
                                // back is allowed while pointIndex is below pointTotal - 1.
                                if (pointIndex < pointTotal - 1)
                                {
                                    pointIndex += 2;
                                    stepCount -= 2;
                                    continue;
                                }
                            }
                        }
                        else if (ProgramStatus != TestProgramStatus.CalNextPoint && IsEndASC)
                        {
                            //结束上行
                            isAscEnded = true;
                            // End-ascent request before collection: this point and all later ones
                            // in the cycle are marked invalid, the request is consumed and the
                            // stroke ends.
                            for (int i = 0; i < UUTTestPanels.Count; i++)
                            {
                                JJF1328_2011_InnerDevice_TestData invalidTestData = IsHigh ? (UUTTestPanels[i].UUTTestData as JJF1328_2011_TestData).HighTestData : (UUTTestPanels[i].UUTTestData as JJF1328_2011_TestData).LowTestData;
                                for (int j = pointIndex; j < pointTotal; j++)
                                {
                                    invalidTestData.SetPointResult[j][cycleIndex].IsInvalidData = true;
                                }
                            }
                            IsEndASC = false;
                            break;
                        }

                        // Confirmations already given are kept when the status was already
                        // CollectingData; otherwise every panel must confirm again.
                        if (ProgramStatus != TestProgramStatus.CollectingData)
                        {
                            for (int i = 0; i < UUTTestPanels.Count; i++)
                            {
                                UUTTestPanels[i].IsConfirmUUTValue = false;
                            }
                        }

                        ProgramStatus = TestProgramStatus.CollectingData;

                        // Panels are pre-filled from the set point and then from any value already
                        // stored for this stroke, so revisiting a point shows what was recorded.
                        // With a virtual reference, the shared reference value becomes the stored
                        // reference value or the set point.
                        bool isVirtualReference = WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed;
                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                            PressureRegulatorInfo uutInfo = UUTTestPanels[i].UUTInfo as PressureRegulatorInfo;
                            double resolution = IsHigh ? uutInfo.Resolution : uutInfo.Resolution2;
                            JJF1328_2011_InnerDevice_TestData innerDeviceTestData = IsHigh ? (UUTTestPanels[i].UUTTestData as JJF1328_2011_TestData).HighTestData : (UUTTestPanels[i].UUTTestData as JJF1328_2011_TestData).LowTestData;
                            RoundTripPressureRegulatorSetPointData setPointData = innerDeviceTestData.SetPointResult[pointIndex][cycleIndex];
                            double uutValue = DecimalDigitsRound.RoundDoubleDataByResolution(CurrentSetPoint.SetPoint, resolution, Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy);

                            PressureRegulatorTestPanelViewModel panel = UUTTestPanels[i] as PressureRegulatorTestPanelViewModel;
                            panel.UUTValue = uutValue;
                            panel.NotTappedUUTValue = uutValue;
                            panel.TappedUUTValue = uutValue;

                            if (stroke == TestStroke.Up)
                            {
                                // Only the first panel updates the shared reference value, since
                                // it is the same for all panels.
                                if (isVirtualReference && i == 0)
                                {
                                    RealReferencePressure = Pressure.Empty;
                                    RealReferencePressure = double.IsNaN(setPointData.AscRefValue) ? new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit) : new Pressure(setPointData.AscRefValue, CurrentSetPoint.Unit);
                                }

                                if (CalibrationProfile.IsTapping)
                                {
                                    if (!double.IsNaN(setPointData.AscNotTappedValue)) panel.NotTappedUUTValue = setPointData.AscNotTappedValue;
                                    if (!double.IsNaN(setPointData.AscTappedValue)) panel.TappedUUTValue = setPointData.AscTappedValue;
                                }
                                else
                                {
                                    if (!double.IsNaN(setPointData.AscTappedValue)) panel.UUTValue = setPointData.AscTappedValue;
                                }
                            }
                            else
                            {
                                if (isVirtualReference && i == 0)
                                {
                                    RealReferencePressure = Pressure.Empty;
                                    RealReferencePressure = double.IsNaN(setPointData.DescRefValue) ? new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit) : new Pressure(setPointData.DescRefValue, CurrentSetPoint.Unit);
                                }

                                if (CalibrationProfile.IsTapping)
                                {
                                    if (!double.IsNaN(setPointData.DescNotTappedValue)) panel.NotTappedUUTValue = setPointData.DescNotTappedValue;
                                    if (!double.IsNaN(setPointData.DescTappedValue)) panel.TappedUUTValue = setPointData.DescTappedValue;
                                }
                                else
                                {
                                    if (!double.IsNaN(setPointData.DescTappedValue)) panel.UUTValue = setPointData.DescTappedValue;
                                }
                            }

                            // With IsConverselyCalibration and a virtual reference, the text
                            // fields are filled as well, rounded to the UUT's decimal digits.
                            if (profile.IsConverselyCalibration && isVirtualReference)
                            {
                                int decimalDigits = innerDeviceTestData.UUTDecimalDigits;
                                if (CalibrationProfile.IsTapping)
                                {
                                    panel.NotTappedUUTValueString = DecimalDigitsRound.Round(panel.NotTappedUUTValue, decimalDigits);
                                    panel.TappedUUTValueString = DecimalDigitsRound.Round(panel.TappedUUTValue, decimalDigits);
                                }
                                else
                                {
                                    panel.TappedUUTValueString = DecimalDigitsRound.Round(panel.UUTValue, decimalDigits);
                                }
                            }
                        }

                        // Manual input opens the dial and the input panel; with instrument
                        // recognition the values are read automatically.
                        if (!EnabledInstrumentReconginer)
                        {
                            InitDialControl();
                            IsOpenDataInputPanel = true;
                        }
                        else
                        {
                            AutoReadUUTValue();
                        }

                        //等待所有仪表确认读数
                        bool isAllConfirmed = true;
                        // Waits in 0.2 s steps until every panel confirms its reading, keeping the
                        // control and stability indicators live. Navigation and end-ascent
                        // requests break out, while CollectingData itself does not.
                        do
                        {
                            if (ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.SetSolenoidValve)
                            {
                                return;
                            }

                            if (ProgramStatus == TestProgramStatus.Pausing
                                || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                || ProgramStatus == TestProgramStatus.CalPreviousPoint
                                || ProgramStatus == TestProgramStatus.CalNextPoint
                                || IsEndASC)
                            {
                                break;
                            }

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

                            if (!CalibrationProfile.IsReferenceJudgeStable)
                            {
                                if (RealControllerValue != null)
                                    PressureControllerStableState = RealControllerValue.StableState;
                            }
                            else
                            {
                                if (BalanceInstance != null)
                                    PressureControllerStableState = IsStableByReferenceJudge(minTolerance);
                            }

                            DispatcherSleeper.Sleep(0.2);

                            isAllConfirmed = true;
                            for (int i = 0; i < UUTTestPanels.Count; i++)
                            {
                                if (!UUTTestPanels[i].IsConfirmUUTValue)
                                {
                                    isAllConfirmed = false;
                                    break;
                                }
                            }
                        }
                        while (!isAllConfirmed);

                        // GlobalDAO.GetEnvironmentRealInfo is called with the profile once all
                        // readings are confirmed, before the status is checked and the data
                        // stored.
                        GlobalDAO.GetEnvironmentRealInfo(CalibrationProfile);

                        if (ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.SetSolenoidValve)
                        {
                            return;
                        }

                        if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            if (stroke == TestStroke.Up) pointIndex--;
                            else pointIndex++;
                            stepCount--;
                            continue;
                        }

                        // Next point: the panels receive stored or default values through
                        // GoNextPointConfirmDataInput, and then fall through to be saved for this
                        // point like a normal confirmation.
                        if (ProgramStatus == TestProgramStatus.CalNextPoint)
                        {
                            GoNextPointConfirmDataInput(stroke);
                        }
                        else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                        {
                            if (stroke == TestStroke.Up)
                            {
                                if (pointIndex > 0)
                                {
                                    pointIndex -= 2;
                                    stepCount -= 2;
                                    continue;
                                }
                            }
                            else
                            {
                                // Same back-step rule as before, with the bound taken from the
                                // profile's point list.
                                bool canGoBack = IsHigh ? pointIndex < profile.Points.Count - 1 : pointIndex < profile.Points2.Count - 1;
                                if (canGoBack)
                                {
                                    pointIndex += 2;
                                    stepCount -= 2;
                                    continue;
                                }
                            }
                        }
                        else if (IsEndASC)
                        {
                            //结束上行
                            isAscEnded = true;
                            for (int i = 0; i < UUTTestPanels.Count; i++)
                            {
                                JJF1328_2011_InnerDevice_TestData invalidTestData = IsHigh ? (UUTTestPanels[i].UUTTestData as JJF1328_2011_TestData).HighTestData : (UUTTestPanels[i].UUTTestData as JJF1328_2011_TestData).LowTestData;
                                for (int j = pointIndex; j < pointTotal; j++)
                                {
                                    invalidTestData.SetPointResult[j][cycleIndex].IsInvalidData = true;
                                }
                            }
                            IsEndASC = false;
                            break;
                        }

                        //保存当前点的数据
                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                            // Saves the confirmed readings. The reference value is the live
                            // reading, or the set point when IsConverselyCalibration is set.
                            // Without tapping, the single reading fills both the tapped and
                            // not-tapped slots.
                            JJF1328_2011_InnerDevice_TestData innerDeviceTestData = IsHigh ? (UUTTestPanels[i].UUTTestData as JJF1328_2011_TestData).HighTestData : (UUTTestPanels[i].UUTTestData as JJF1328_2011_TestData).LowTestData;
                            RoundTripPressureRegulatorSetPointData setPointData = innerDeviceTestData.SetPointResult[pointIndex][cycleIndex];
                            PressureRegulatorTestPanelViewModel panel = UUTTestPanels[i] as PressureRegulatorTestPanelViewModel;

                            if (stroke == TestStroke.Up)
                            {
                                if (!profile.IsConverselyCalibration)
                                    setPointData.AscRefValue = RealReferencePressure.P;
                                else
                                    setPointData.AscRefValue = CurrentSetPoint.SetPoint;

                                if (CalibrationProfile.IsTapping)
                                {
                                    setPointData.AscNotTappedValue = panel.NotTappedUUTValue;
                                    setPointData.AscTappedValue = panel.TappedUUTValue;
                                }
                                else
                                {
                                    setPointData.AscNotTappedValue = setPointData.AscTappedValue = panel.UUTValue;
                                }

                                // With DefaultDescEqualAsc the descending slots are filled now,
                                // because the down stroke will be skipped.
                                if (DefaultDescEqualAsc)
                                {
                                    setPointData.DescRefValue = setPointData.AscRefValue;
                                    if (CalibrationProfile.IsTapping)
                                    {
                                        setPointData.DescNotTappedValue = setPointData.AscNotTappedValue;
                                        setPointData.DescTappedValue = setPointData.AscTappedValue;
                                    }
                                    else
                                    {
                                        setPointData.DescNotTappedValue = setPointData.DescTappedValue = setPointData.AscTappedValue;
                                    }
                                }
                            }
                            else
                            {
                                if (!profile.IsConverselyCalibration)
                                    setPointData.DescRefValue = RealReferencePressure.P;
                                else
                                    setPointData.DescRefValue = CurrentSetPoint.SetPoint;

                                if (CalibrationProfile.IsTapping)
                                {
                                    setPointData.DescNotTappedValue = panel.NotTappedUUTValue;
                                    setPointData.DescTappedValue = panel.TappedUUTValue;
                                }
                                else
                                {
                                    setPointData.DescNotTappedValue = setPointData.DescTappedValue = panel.UUTValue;
                                }
                            }

                            // AssignmentData and Calculate on the set-point data then run on the
                            // stored values, and the finish time marks the cell as done.
                            setPointData.AssignmentData();
                            setPointData.Calculate();
                            setPointData.FinishTestDate = DateTime.Now;
                        }

                        // After an up point, the profile may require an overpressure step at this
                        // index; the end-ascent button is hidden during it and restored
                        // afterwards.
                        if (stroke == TestStroke.Up)
                        {
                            bool requiredOverPressure = IsHigh ? profile.RequiredExecuteOverPressure(this.PointIndex) : profile.RequiredExecuteOverPressureLow(this.PointIndex);
                            if (requiredOverPressure)
                            {
                                bool showEndAscButton = IsShowEndAscButton;
                                IsShowEndAscButton = false;
                                // ExecuteOverPressure returns its info, which is checked for null
                                // before being recorded.
                                OverPressureInfo overPressureInfo = ExecuteOverPressure();
                                IsShowEndAscButton = showEndAscButton;

                                // Pause or redo during overpressure steps back one; this is the
                                // end of the loop body, so no continue is needed.
                                if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                                {
                                    if (stroke == TestStroke.Up) pointIndex--;
                                    else pointIndex++;
                                    stepCount--;
                                }
                                else
                                {
                                    if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                                    {
                                        if (stroke == TestStroke.Up)
                                        {
                                            if (pointIndex > 0)
                                            {
                                                pointIndex -= 2;
                                                stepCount -= 2;
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            bool canGoBack = IsHigh ? pointIndex < profile.Points.Count - 1 : pointIndex < profile.Points2.Count - 1;
                                            if (canGoBack)
                                            {
                                                pointIndex += 2;
                                                stepCount -= 2;
                                                continue;
                                            }
                                        }
                                    }

                                    // An automatic overpressure result is appended to each UUT's
                                    // record for the current gauge, creating the list on first
                                    // use; the same info object is shared by all UUTs.
                                    if (overPressureInfo != null && overPressureInfo.IsAutoOverPressure)
                                    {
                                        for (int i = 0; i < UUTTestPanels.Count; i++)
                                        {
                                            JJF1328_2011_InnerDevice_TestData innerDeviceTestData = IsHigh ? (UUTTestPanels[i].UUTTestData as JJF1328_2011_TestData).HighTestData : (UUTTestPanels[i].UUTTestData as JJF1328_2011_TestData).LowTestData;

                                            if (innerDeviceTestData.OverPressureRecord == null) innerDeviceTestData.OverPressureRecord = new List<OverPressureInfo>();
                                            innerDeviceTestData.OverPressureRecord.Add(overPressureInfo);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills every panel with values for the point being skipped, so it can be confirmed
        /// without measuring. It starts from the set point rounded by resolution, overlays stored
        /// ascending values and then, unless DefaultDescEqualAsc, stored descending values, which
        /// win where present. The reference becomes the set point, so the saved reference value
        /// equals the set point. CycleIndex is 1-based, hence the minus one.
        /// </summary>
        private void GoNextPointConfirmDataInput(TestStroke currStroke)
        {
            for (int i = 0; i < this.UUTTestPanels.Count; i++)
            {
                this.UUTTestPanels[i].IsConfirmUUTValue = false;

                PressureRegulatorInfo uutInfo = (PressureRegulatorInfo)this.UUTTestPanels[i].UUTInfo;

                JJF1328_2011_InnerDevice_TestData innerDeviceTestData = IsHigh ? (this.UUTTestPanels[i].UUTTestData as JJF1328_2011_TestData).HighTestData : (this.UUTTestPanels[i].UUTTestData as JJF1328_2011_TestData).LowTestData;
                RoundTripPressureRegulatorSetPointData innerDevicePressureSetPointData = innerDeviceTestData.SetPointResult[PointIndex][this.CycleIndex - 1];

                double resolution = IsHigh ? uutInfo.Resolution : uutInfo.Resolution2;
                double uutValue = DecimalDigitsRound.RoundDoubleDataByResolution(CurrentSetPoint.SetPoint, resolution, Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy);
                (UUTTestPanels[i] as PressureRegulatorTestPanelViewModel).UUTValue = uutValue;
                (UUTTestPanels[i] as PressureRegulatorTestPanelViewModel).NotTappedUUTValue = uutValue;
                (UUTTestPanels[i] as PressureRegulatorTestPanelViewModel).TappedUUTValue = uutValue;

                // Any non-null reference, real or virtual, is overridden with the set point here.
                if (WorkingReference != null && WorkingReference.CommInstance != null)
                    RealReferencePressure = new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit);

                if (CalibrationProfile.IsTapping)
                {
                    if (!double.IsNaN(innerDevicePressureSetPointData.AscNotTappedValue))
                        (UUTTestPanels[i] as PressureRegulatorTestPanelViewModel).NotTappedUUTValue = innerDevicePressureSetPointData.AscNotTappedValue;
                    if (!double.IsNaN(innerDevicePressureSetPointData.AscTappedValue))
                        (UUTTestPanels[i] as PressureRegulatorTestPanelViewModel).TappedUUTValue = innerDevicePressureSetPointData.AscTappedValue;
                }
                else
                {
                    if (!double.IsNaN(innerDevicePressureSetPointData.AscTappedValue))
                        (UUTTestPanels[i] as PressureRegulatorTestPanelViewModel).UUTValue = innerDevicePressureSetPointData.AscTappedValue;
                    if (!double.IsNaN(innerDevicePressureSetPointData.AscTappedValue))
                        (UUTTestPanels[i] as PressureRegulatorTestPanelViewModel).TappedUUTValue = innerDevicePressureSetPointData.AscTappedValue;
                }

                if (!DefaultDescEqualAsc)
                {
                    if (CalibrationProfile.IsTapping)
                    {
                        if (!double.IsNaN(innerDevicePressureSetPointData.DescNotTappedValue))
                            (UUTTestPanels[i] as PressureRegulatorTestPanelViewModel).NotTappedUUTValue = innerDevicePressureSetPointData.DescNotTappedValue;
                        if (!double.IsNaN(innerDevicePressureSetPointData.DescTappedValue))
                            (UUTTestPanels[i] as PressureRegulatorTestPanelViewModel).TappedUUTValue = innerDevicePressureSetPointData.DescTappedValue;
                    }
                    else
                    {
                        if (!double.IsNaN(innerDevicePressureSetPointData.DescTappedValue))
                        {
                            (UUTTestPanels[i] as PressureRegulatorTestPanelViewModel).UUTValue = innerDevicePressureSetPointData.DescTappedValue;
                        }
                    }
                }
            }

            // Hands over to the base ConfirmDataInput with true once every panel is filled.
            ConfirmDataInput(true);
        }

        /// <summary>
        /// Decides whether the reference reading is close enough to the set point, returning false
        /// when either is null. The maxTolerance argument does not enter the result; the limit
        /// comes from AllowDeviationParameter.
        /// </summary>
        public override bool IsReferencePressureCloseToCurrentSetPoint(double maxTolerance)
        {
            // Closeness uses the first UUT's Range span, or its Range2 span for the low gauge.
            // Example: an AllowDeviationParameter of 0.5 on a 1000 kPa span allows up to 5 kPa.
            Cal2.MetrologyBase.PressureRange range = IsHigh ? (this.UUTTestPanels[0].UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo).Range : (this.UUTTestPanels[0].UUTInfo as PressureRegulatorInfo).Range2;

            if (CurrentSetPoint != null && RealReferencePressure != null)
            {
                Pressure targetPressure = new Pressure(CurrentSetPoint.SetPoint, GetCurrentCalibrationProfileRangeUnit().Name);

                double labDeviceTolerance = CalibrationProfile.AllowDeviationParameter * 0.01 * range.GetSpan();

                // For negative points with the negative option on, NegativeAllowDeviationParameter
                // replaces it: a value of 1 on a 200 kPa span allows 2 kPa.
                if (this.CalibrationProfile.IsEnableNegativeAllowDeviationParameter && this.CurrentSetPoint.SetPoint < 0)
                {
                    labDeviceTolerance = this.CalibrationProfile.NegativeAllowDeviationParameter * 0.01 * range.GetSpan(); 
                }

                // The set point is built in the current gauge's profile unit; during calibration
                // ReadReferenceLiveData converts readings into that same range unit.
                return Math.Abs((targetPressure - RealReferencePressure).P) <= labDeviceTolerance;
            }

            return false;
        }

        /// <summary>
        /// Reports the profile's IsComRange for the high gauge and IsComRange2 for the low one.
        /// </summary>
        public override bool GetCurrentCalibrationProfileIsComRange()
        {
            PressureRegulatorCalibrationProfile profile = (CalibrationProfile as PressureRegulatorCalibrationProfile);

            if (IsHigh)
            {
                return profile.IsComRange;
            }
            return profile.IsComRange2;
        }

        /// <summary>
        /// Range unit of the gauge being calibrated; IsReferencePressureCloseToCurrentSetPoint
        /// builds its target in it.
        /// </summary>
        public override Unit GetCurrentCalibrationProfileRangeUnit()
        {
            PressureRegulatorCalibrationProfile profile = (CalibrationProfile as PressureRegulatorCalibrationProfile);

            if (IsHigh)
            {
                return profile.Range.Unit;
            }
            return profile.Range2.Unit;
        }

        /// <summary>
        /// 验证档位和初始化测试方案
        /// </summary>
        protected override bool ValidateAndInitializeTestSolution()
        {
            // After the base validation, derives the low-gauge manual control limits from Range2
            // when a real controller is present; the base result is returned unchanged.
            bool flag = base.ValidateAndInitializeTestSolution();

            if (WorkingPressureController != null && WorkingPressureController.CommInstance != null &&
                    !WorkingPressureController.CommInstance.IsVirtualed)
            {
                PressureRegulatorCalibrationProfile profile = CalibrationProfile as PressureRegulatorCalibrationProfile;
                //获取当前校准点的控制范围
                PressureRange pressureRange = profile.Range2;
                if (!IsStartAdjustment && CalibrationProfile != null)
                {
                    // Floor for every minimum: -100 kPa converted into Range2's unit, so a border
                    // below it is raised to it.
                    Pressure maxRangePressure = new Pressure(UnitConverter.TransferUnit(-100d, PressureUnit.kPa, pressureRange.Down.Unit), pressureRange.Down.SUnit);

                    if (pressureRange.RangeType == PressureRangeType.Positive)
                    {
                        // For a positive range, the limit is 5% of the upper value on the negative
                        // side, clamped to the floor, and up to 105% of Up.
                        Pressure negativeBorderPressure = new Pressure(-pressureRange.Up.P * 0.05, pressureRange.Up.SUnit);
                        // Example: an upper value of 600 kPa gives a border of -30 kPa, above the
                        // -100 kPa floor, so the minimum is -30 and the maximum 630.
                        if (negativeBorderPressure < maxRangePressure)
                        {
                            ManualControlPressureMinimum2 = maxRangePressure.P;
                        }
                        else
                        {
                            ManualControlPressureMinimum2 = negativeBorderPressure.P;
                        }

                        ManualControlPressureMaximum2 = pressureRange.Up.P * 1.05;
                    }
                    else if (pressureRange.RangeType == PressureRangeType.Negative)
                    {
                        // Negative range whose Down is the more negative end: the minimum is 105%
                        // of Down, floored, and the maximum is 5% of |Down| above zero. Down -80
                        // kPa gives -84 and 4.
                        if (pressureRange.Down.P <= pressureRange.Up.P)
                        {
                            Pressure negativeBorderPressure = new Pressure(pressureRange.Down.P * 1.05, pressureRange.Down.SUnit);
                            if (negativeBorderPressure < maxRangePressure)
                            {
                                ManualControlPressureMinimum2 = maxRangePressure.P;
                            }
                            else
                            {
                                ManualControlPressureMinimum2 = negativeBorderPressure.P;
                            }
                            ManualControlPressureMaximum2 = Math.Abs(pressureRange.Down.P) * 0.05;
                        }
                        else
                        {
                            // Here Up is the more negative end and plays Down's role: Up -80 kPa
                            // gives -84 and 4.
                            Pressure negativeBorderPressure = new Pressure(pressureRange.Up.P * 1.05, pressureRange.Down.SUnit);
                            if (negativeBorderPressure < maxRangePressure)
                            {
                                ManualControlPressureMinimum2 = maxRangePressure.P;
                            }
                            else
                            {
                                ManualControlPressureMinimum2 = negativeBorderPressure.P;
                            }
                            ManualControlPressureMaximum2 = Math.Abs(pressureRange.Up.P) * 0.05;
                        }
                    }
                    else if (pressureRange.RangeType == PressureRangeType.Compound)
                    {
                        // Compound range: 105% at both ends, with the minimum floored; Down -100
                        // kPa gives -105, which is raised to -100.
                        Pressure negativeBorderPressure = new Pressure(pressureRange.Down.P * 1.05, pressureRange.Down.SUnit);
                        if (negativeBorderPressure < maxRangePressure)
                        {
                            ManualControlPressureMinimum2 = maxRangePressure.P;
                        }
                        else
                        {
                            ManualControlPressureMinimum2 = negativeBorderPressure.P;
                        }
                        ManualControlPressureMaximum2 = pressureRange.Up.P * 1.05;
                    }
                }
                else
                {
                    // Adjustment mode uses the same floor.
                    Pressure maxRangePressure = new Pressure(UnitConverter.TransferUnit(-100d, PressureUnit.kPa, pressureRange.Down.Unit), pressureRange.Down.SUnit);

                    if (pressureRange.RangeType == PressureRangeType.Positive)
                    {
                        // While adjusting, limits are kept to one sign: a positive range starts at
                        // 0 and a negative range ends at 0.
                        ManualControlPressureMinimum2 = 0;
                        ManualControlPressureMaximum2 = pressureRange.Up.P * 1.05;
                    }
                    else if (pressureRange.RangeType == PressureRangeType.Negative)
                    {
                        // The more negative end is the base of the minimum: Down -90 and Up -10
                        // kPa give -94.5.
                        double testPressureValue = double.NaN;
                        if (pressureRange.Down.P < pressureRange.Up.P)
                            testPressureValue = pressureRange.Down.P;
                        else
                            testPressureValue = pressureRange.Up.P;

                        Pressure negativeBorderPressure = new Pressure(testPressureValue * 1.05, pressureRange.Down.SUnit);
                        if (negativeBorderPressure < maxRangePressure)
                        {
                            ManualControlPressureMinimum2 = maxRangePressure.P;
                        }
                        else
                        {
                            ManualControlPressureMinimum2 = negativeBorderPressure.P;
                        }
                        ManualControlPressureMaximum2 = 0;
                    }
                    else if (pressureRange.RangeType == PressureRangeType.Compound)
                    {
                        Pressure negativeBorderPressure = new Pressure(pressureRange.Down.P * 1.05, pressureRange.Down.SUnit);
                        if (negativeBorderPressure < maxRangePressure)
                        {
                            ManualControlPressureMinimum2 = maxRangePressure.P;
                        }
                        else
                        {
                            ManualControlPressureMinimum2 = negativeBorderPressure.P;
                        }
                        ManualControlPressureMaximum2 = pressureRange.Up.P * 1.05;
                    }
                }
            }

            return flag;
        }

        /// <summary>
        /// Live reference reader. Every 0.1 s until the run is finished or stopping, it reads the
        /// reference and converts it into the active range unit. It publishes RealReferencePressure
        /// and RealControllerValue and feeds BalanceInstance and SafeValveInstance.
        /// </summary>
        public override void ReadReferenceLiveData()
        {
            while (true)
            {
                // Finished, Stopping and Stopped end the loop; other statuses, pauses included,
                // keep it reading.
                if (ProgramStatus == TestProgramStatus.Finished || ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped)
                    return;

                DispatcherSleeper.Sleep(0.1);

                // No reference or a virtual one: sleep an extra 0.2 s and try again.
                if (WorkingReference == null || WorkingReference.CommInstance.IsVirtualed)
                {
                    DispatcherSleeper.Sleep(0.2);
                    continue;
                }

                try
                {
                    PressureControllerMeasureValue pcmv = null;
                    PressureRange range = PressureRange.Empty;
                    // During calibration the unit comes from the profile's range for the active
                    // gauge; while adjusting or without a profile, it comes from the first UUT's
                    // range.
                    if (!IsStartAdjustment && CalibrationProfile != null)
                    {
                        if (IsHigh)
                            range = CalibrationProfile.Range;
                        else
                            range = (CalibrationProfile as PressureRegulatorCalibrationProfile).Range2;
                    }
                    else
                    {
                        //调节的时候不是这样获取量程
                        if (IsHigh)
                            range = (this.UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range;
                        else
                            range = (this.UUTTestPanels[0].UUTInfo as PressureRegulatorInfo).Range2;
                    }


                    // When the controller also serves as the reference, one controller reading
                    // supplies both values.
                    if (WorkingReference == WorkingPressureController)
                    {
                        if (!SystemTestDevice.IsTestMode)
                        {
                            pcmv = (WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                        }
                        else
                        {
                            // Test mode simulates a reading up to 0.1 above the set point, or
                            // above the exercise point when no set point is active. After 200
                            // reads since the point started, the fault flag is set and every
                            // fourth read lands within 0.0001 above the set point.
                            if (CurrentSetPoint != null || CurrentExerciseSetPoint != null)
                            {
                                CalibrationPointInfo setPointInfo = CurrentSetPoint != null ? CurrentSetPoint : CurrentExerciseSetPoint;

                                Random random = new Random(DateTime.Now.Millisecond);
                                double testValue = Math.Round(setPointInfo.SetPoint + random.NextDouble() * 0.1, 4);
                                bool faultState = false;
                                if (!(testPointCount++ < 200))
                                {
                                    faultState = true;
                                }
                                if (faultState)
                                {
                                    if (testPointCount % 4 == 0) testValue = Math.Round(setPointInfo.SetPoint + random.NextDouble() * 0.0001, 4);   //不稳定依据实际情况
                                }

                                pcmv = new PressureControllerMeasureValue(new Pressure(setPointInfo.SetPoint, setPointInfo.Unit), new Pressure(testValue, setPointInfo.Unit) { PressureStringValue = testValue.ToString() }, null, null, faultState, PressureControlMode.Control, false, false);
                            }
                        }

                        // A missing or invalid reading clears both shared values, so the waiting
                        // loops do not act on stale data.
                        if (pcmv == null || !pcmv.ValidateReceiveIOData())
                        {
                            RealControllerValue = null;
                            RealReferencePressure = Pressure.Empty;
                            continue;
                        }

                        // Readings are converted into the range unit, so comparisons with set
                        // points use a single unit.
                        pcmv.CurrentPressure = new Pressure(UnitConverter.TransferUnit(pcmv.CurrentPressure.P, pcmv.CurrentPressure.Unit, range.Unit), range.Unit.Name);
                        RealControllerValue = pcmv;
                        RealReferencePressure = RealControllerValue.CurrentPressure;

                        PressureControllerControlState = (pcmv.ControlMode == PressureControlMode.Control || pcmv.ControlMode == PressureControlMode.Control);

                        // Every accepted reading feeds the balance and safe-valve buffers when
                        // they exist.
                        if (BalanceInstance != null)
                            BalanceInstance.Add(RealReferencePressure.P);

                        if (SafeValveInstance != null)
                            SafeValveInstance.Add(RealReferencePressure.P);
                    }
                    else
                    {
                        // Separate reference: the controller read is queued on the UI dispatcher
                        // while the gauge is read on this thread, so the two run concurrently.
                        if (!SystemTestDevice.IsTestMode)
                        {
                            DispatcherOperation dop = null;
                            if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                            {
                                dop = Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    pcmv = (WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                                    if (pcmv == null || !pcmv.ValidateReceiveIOData())
                                    {
                                        RealControllerValue = null;
                                        RealReferencePressure = Pressure.Empty;
                                        return;
                                    }

                                    pcmv.CurrentPressure = new Pressure(UnitConverter.TransferUnit(pcmv.CurrentPressure.P, pcmv.CurrentPressure.Unit, range.Unit), range.Unit.Name);
                                    RealControllerValue = pcmv;
                                    PressureControllerControlState = (pcmv.ControlMode == PressureControlMode.Control || pcmv.ControlMode == PressureControlMode.Control);
                                }));
                            }

                            // If the gauge read throws, the catch below handles it, and an offline
                            // reference leads to a retry-or-stop prompt.
                            Pressure pressure = (WorkingReference.CommInstance as IPressureGauge).GetPressure();

                            RealReferencePressure = new Pressure(UnitConverter.TransferUnit(pressure.P, pressure.Unit, range.Unit), range.Unit.Name);

                            if (BalanceInstance != null)
                                BalanceInstance.Add(RealReferencePressure.P);

                            if (SafeValveInstance != null)
                                SafeValveInstance.Add(RealReferencePressure.P);

                            // Waits for the queued controller read in 20 ms polls. After five
                            // polls it calls Abort, which removes the operation only if it has not
                            // started, and keeps waiting until it is completed or aborted.
                            if (dop != null)
                            {
                                int count = 0;
                                while (true)
                                {
                                    if ((++count) > 5)
                                    {
                                        dop.Abort();
                                    }
                                    if (dop.Status == DispatcherOperationStatus.Completed || dop.Status == DispatcherOperationStatus.Aborted)
                                        break;
                                    Thread.Sleep(20);
                                }
                            }
                        }
                        else
                        {
                            // Test mode with a separate reference: a value up to 0.01 above the
                            // current or exercise point, or above 0 kPa when neither exists.
                            CalibrationPointInfo calPoint = new CalibrationPointInfo(new Pressure(0, PressureUnit.kPa.Name)) { };
                            if (CurrentSetPoint != null)
                            {
                                calPoint = CurrentSetPoint;
                            }
                            else if (CurrentExerciseSetPoint != null)
                            {
                                calPoint = CurrentExerciseSetPoint;
                            }

                            Random random = new Random(DateTime.Now.Millisecond);
                            double testValue = Math.Round(calPoint.SetPoint + random.NextDouble() * 0.01, 4);
                            RealReferencePressure = new Pressure(testValue, calPoint.Unit);
                            RealReferencePressure.PressureStringValue = Math.Round(testValue, 4).ToString();
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    // Aborting the thread or a user cancellation ends the loop.
                    return;
                }
                catch (UserException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(ex);
                        // Only an offline reference prompts: retry keeps looping, and any other
                        // answer calls StopCalibration(false).
                        if (WorkingReference.CommInstance != null && !WorkingReference.CommInstance.Online)
                        {
                            MessageBoxResult result = MessageBoxResult.None;
                            DispatcherInvoke(new Action(() =>
                            {
                                string title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                                string display = String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEVICEDISCONNECTEDRRETRY"), WorkingReference.DeviceModel);
                                var buttons = new List<ACalMessageBoxButton> { new ACalMessageBoxButton { Content = LanguageHelper.Instance.GetString("LANG_BUTTON_RETRY"), ClickResult = MessageBoxResult.Yes }, new ACalMessageBoxButton { Content = LanguageHelper.Instance.GetString("LANG_BUTTON_STOP"), ClickResult = MessageBoxResult.Cancel, IsDefault = true } };
                                result = ACalMessageBox.ShowQuestion(title, display, buttons, MessageBoxResult.Cancel, 0);
                            }));

                            switch (result)
                            {
                                case MessageBoxResult.Yes:
                                    break;
                                case MessageBoxResult.Cancel:
                                default:
                                    StopCalibration(false);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 安全阀动作提示
        /// </summary>
        private bool SafeValveAction(double actionValue)
        {
            // Puts the controller into measure mode and shows a topmost modal dialog with the
            // buffer average rounded to the reference's digits. A true answer is returned to the
            // caller, which ends the ascent; on false the controller returns to control mode. A
            // null result returns false without restoring control mode or reading the opt-out box.
            SetMeasurePressureMode();
            bool? result = null;
            SafeValveActionMessageView safeValveActionMessageView = null;
            DispatcherInvoke(new Action(() =>
            {
                safeValveActionMessageView = new SafeValveActionMessageView(DecimalDigitsRound.Round(actionValue, PressureReferenceDigitDecimals), CurrentSetPoint?.Unit);
                safeValveActionMessageView.Topmost = true;
                result = safeValveActionMessageView.ShowDialog();
            }));

            if (!result.HasValue)
                return false;

            if (!result.Value)
                SetControlPressureMode();
            // Copied on both true and false answers, so opting out stops further prompts either
            // way.
            IsNotTips = safeValveActionMessageView.IsNotTips;
            return result.Value;
        }

        /// <summary>
        /// Only raises the flag; CalibrationOneDevice consumes and clears it.
        /// </summary>
        public override void EndAsc()
        {
            IsEndASC = true;
        }

        /// <summary>
        /// After the base handling, input comes either from instrument recognition or through the
        /// opened manual panel.
        /// </summary>
        protected override void OpenDataInputPanel()
        {
            base.OpenDataInputPanel();
            if (EnabledInstrumentReconginer)
            {
                AutoReadUUTValue();
            }
            else
            {
                IsOpenDataInputPanel = true;
            }
        }

        /// <summary>
        /// Every UUT gets the regulator-specific panel, tied back to this view model.
        /// </summary>
        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            PressureRegulatorTestPanelViewModel panel = new PressureRegulatorTestPanelViewModel(uutInfo, TestConfiguration, this);
            return panel;
        }

        /// <summary>
        /// Opens the add-UUT dialog; confirmed UUTs go to ProcessAddingUUTList, and any exception
        /// is passed to ExceptionHelper.
        /// </summary>
        protected override void BatchNewUUT()
        {
            try
            {
                AddUUTViewModel vm = new AddUUTViewModel(TestConfiguration);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Same as the parameterless overload, seeding the dialog with a given UUT list.
        /// </summary>
        protected override void BatchNewUUT(ObservableCollection<DomainModel.UUT> uutList)
        {
            try
            {
                AddUUTViewModel vm = new AddUUTViewModel(uutList);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Same dialog flow, seeded from a plugin response with its UUT list and unique numbers.
        /// </summary>
        protected override void UserPluginDUTInfoSupplement(UUTResponseMsg uutMsg)
        {
            try
            {
                AddUUTViewModel vm = new AddUUTViewModel(uutMsg.UUTList, uutMsg.UniqueNoList, true);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Opens the edit dialog in add-only mode with the UUT type locked. On confirmation it
        /// warns when Resolution or Resolution2 is missing but adds the UUT anyway, as one panel or
        /// one per batch entry. It returns true only when the dialog is confirmed.
        /// </summary>
        public override bool AddUUT(DomainModel.UUT uut)
        {
            RefreshUUTHandler refreshHandler = new RefreshUUTHandler(this.AddUUTPanel);
            EditUUTViewModel vm = new EditUUTViewModel(uut, refreshHandler, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false
            };

            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", vm, this.View, MyWindow);

            if (result.HasValue && result.Value)
            {
                if (!vm.UUT.Resolution.HasValue || !vm.UUT.Resolution2.HasValue)
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));

                if (!vm.IsBatchMode)
                {
                    AddUUTPanel(vm.UUT);
                }
                else
                {
                    if (vm.BatchUUTList != null && vm.BatchUUTList.Count > 0)
                    {
                        foreach (DomainModel.UUT batchUUT in vm.BatchUUTList)
                        {
                            AddUUTPanel(batchUUT);
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Empty override: nothing runs before saving in this module.
        /// </summary>
        protected override void BeforeSaveCalibrationData()
        {
        }

        /// <summary>
        /// Called with the previous profile while CalibrationProfile already holds the new one. A
        /// change in tapping or in the low-gauge points invalidates stored data, as do the base
        /// checks; a null previous profile means no influence.
        /// </summary>
        protected override bool IsProfileChangeHasInfluenceToData(PressureCalibrationProfile profile)
        {
            if (profile == null)
                return false;

            return base.IsProfileChangeHasInfluenceToData(profile)
                || profile.IsTapping != CalibrationProfile.IsTapping
                || !(CalibrationProfile as PressureRegulatorCalibrationProfile).IsSetPointsListEqualLow((profile as PressureRegulatorCalibrationProfile).Points2);
        }

        /// <summary>
        /// Builds the panel the same way as CreateUUTTestPanel and appends it.
        /// </summary>
        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            PressureRegulatorTestPanelViewModel panel = new PressureRegulatorTestPanelViewModel(uut, TestConfiguration, this);
            UUTTestPanels.Add(panel);
        }

        /// <summary>
        /// Pulls both the not-tapped and the tapped reading from every panel.
        /// </summary>
        public override void ReverseCalDataInput()
        {
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                PressureRegulatorTestPanelViewModel panel = UUTTestPanels[i] as PressureRegulatorTestPanelViewModel;
                panel.CollectNotTappedUUTValue();
                panel.CollectTappedUUTValue();
            }
        }

        /// <summary>
        /// On the UI thread, focuses the dial on the first panel: field 0 when tapping, otherwise
        /// field 2.
        /// </summary>
        public override void InitDialControl()
        {
            DispatcherInvoke(new Action(() =>
                {
                    DialControlFocusUUTPanel = UUTTestPanels[0];
                    PressureRegulatorTestPanelViewModel panel = DialControlFocusUUTPanel as PressureRegulatorTestPanelViewModel;
                    CurrentNumericUpDownIndex = CalibrationProfile.IsTapping ? 0 : 2;
                    DialControlInstance.Focus();
                    DialControlInstance.StartDialControl();
                }));
        }

        /// <summary>
        /// Moves dial focus. With tapping it visits field 0 of every panel top to bottom, then
        /// field 1 of every panel, then ends with no focus and index -1; two panels give (P0,0),
        /// (P1,0), (P0,1), (P1,1), then end. Without tapping it visits field 2 down the panels,
        /// then ends. If the focused panel is not found, nothing moves; the background is refreshed
        /// in every case.
        /// </summary>
        public override void GoNextDataInputItem()
        {
            try
            {
                PressureRegulatorTestPanelViewModel panel = DialControlFocusUUTPanel as PressureRegulatorTestPanelViewModel;

                if (CalibrationProfile.IsTapping)
                {
                    if (CurrentNumericUpDownIndex == 0)
                    {
                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                            if (UUTTestPanels[i] == DialControlFocusUUTPanel)
                            {
                                //考虑最后一行
                                if (i + 1 < UUTTestPanels.Count)
                                {
                                    DialControlFocusUUTPanel = UUTTestPanels[i + 1];

                                    panel = DialControlFocusUUTPanel as PressureRegulatorTestPanelViewModel;
                                    CurrentNumericUpDownIndex = 0;
                                }
                                else
                                {
                                    DialControlFocusUUTPanel = UUTTestPanels[0];
                                    panel = DialControlFocusUUTPanel as PressureRegulatorTestPanelViewModel;
                                    CurrentNumericUpDownIndex = 1;
                                }
                                return;
                            }
                        }
                    }
                    else if (CurrentNumericUpDownIndex == 1)
                    {
                        for (int i = 0; i < UUTTestPanels.Count; i++)
                        {
                            if (UUTTestPanels[i] == DialControlFocusUUTPanel)
                            {
                                //考虑最后一行
                                if (i + 1 < UUTTestPanels.Count)
                                {
                                    DialControlFocusUUTPanel = UUTTestPanels[i + 1];
                                    panel = DialControlFocusUUTPanel as PressureRegulatorTestPanelViewModel;
                                    CurrentNumericUpDownIndex = 1;
                                }
                                else
                                {
                                    DialControlFocusUUTPanel = null;
                                    CurrentNumericUpDownIndex = -1;
                                }
                                return;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < UUTTestPanels.Count; i++)
                    {
                        if (UUTTestPanels[i] == DialControlFocusUUTPanel)
                        {
                            //考虑最后一行
                            if (i + 1 < UUTTestPanels.Count)
                            {
                                DialControlFocusUUTPanel = UUTTestPanels[i + 1];
                                panel = DialControlFocusUUTPanel as PressureRegulatorTestPanelViewModel;
                                CurrentNumericUpDownIndex = 2;
                            }
                            else
                            {
                                DialControlFocusUUTPanel = null;
                                CurrentNumericUpDownIndex = -1;
                            }
                            return;
                        }
                    }
                }
            }
            finally
            {
                SetCurrentNumericUpDownBackground();
            }
        }

        /// <summary>
        /// Opens the profile editor. It validates the UUTs, clones the current profile for
        /// restoring, and syncs ranges, rated pressures and the ignore flag from the first UUT,
        /// regenerating points only for a range that changed. A profile stored with the first UUT
        /// replaces the edited one. On OK the new profile is adopted and test data reset; Cancel
        /// restores the clone.
        /// </summary>
        public override bool OpenCalibrationProfile()
        {
            // Invalid UUT sets stop the open before anything is changed.
            if (!ValidUUTInfo()) return false;

            TestConfiguration.Profile = this.CalibrationProfile;
            PressureRegulatorCalibrationProfile oldProfile = null;
            if (this.CalibrationProfile != null)
            {
                // The clone is both the restore copy for Cancel and the baseline for
                // IsProfileChangeHasInfluenceToData.
                oldProfile = this.CalibrationProfile.Clone() as PressureRegulatorCalibrationProfile;

                if (this.UUTTestPanels != null && this.UUTTestPanels.Count > 0)
                {
                    this.CalibrationProfile.Range = (this.UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range;

                    // Points are re-divided only when the range differs from the old one, so
                    // existing points are kept when the range is unchanged.
                    if (oldProfile.Range != this.CalibrationProfile.Range)
                    {
                        this.CalibrationProfile.Points = this.CalibrationProfile.AutoDivideSetPoints(TestConfiguration.Configuration);
                    }

                    (this.CalibrationProfile as PressureRegulatorCalibrationProfile).Range2 = (this.UUTTestPanels[0].UUTInfo as PressureRegulatorInfo).Range2;
                    
                    if (oldProfile.Range2 != (this.CalibrationProfile as PressureRegulatorCalibrationProfile).Range2)
                    {
                        (this.CalibrationProfile as PressureRegulatorCalibrationProfile).Points2 = (this.CalibrationProfile as PressureRegulatorCalibrationProfile).AutoDivideLowPressureGaugeSetPoints(TestConfiguration.Configuration);
                    }

                    (this.CalibrationProfile as PressureRegulatorCalibrationProfile).IsIgnoreLowPressureGauge = (this.UUTTestPanels[0].UUTInfo as PressureRegulatorInfo).IgnoreLowPressureGauge();

                    (this.CalibrationProfile as PressureRegulatorCalibrationProfile).RatedInletPressure = (this.UUTTestPanels[0].UUTInfo as PressureRegulatorInfo).GetRatedInletPressure();
                    (this.CalibrationProfile as PressureRegulatorCalibrationProfile).RatedOutletPressure = (this.UUTTestPanels[0].UUTInfo as PressureRegulatorInfo).GetRatedOutletPressure();
                }
                else
                {
                    this.CalibrationProfile.Range = Cal2.MetrologyBase.PressureRange.Empty;
                    (this.CalibrationProfile as PressureRegulatorCalibrationProfile).Range = Cal2.MetrologyBase.PressureRange.Empty;
                }
            }

            // The configuration's UUT list is rebuilt from the panels on every open.
            TestConfiguration.UUTObjects.Clear();
            foreach (UUTTestPanelViewModelBase item in UUTTestPanels)
            {
                TestConfiguration.UUTObjects.Add(item.UUTInfo);
            }

            if (UUTTestPanels != null && UUTTestPanels.Count > 0)
            {
                //判断是否存在校准档案
                if (UUTTestPanels[0].UUTInfo.UUT != null && UUTTestPanels[0].UUTInfo.UUT.CalProfileData != null)
                {
                    //反序列化校准档案
                    CalibrationProfileBase savedProfileBase = SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), UUTTestPanels[0].UUTInfo.UUT.CalProfileData) as CalibrationProfileBase;

                    //从数据库中获取标准器的信息覆盖在校准档案中
                    Cal2.DataAccess.GlobalDAO.GetEnvironmentInfo(savedProfileBase);

                    // After GlobalDAO.GetEnvironmentInfo, the stored profile gets the current date
                    // and the logged-in user's full name as verifier.
                    savedProfileBase.CalibrationDate = DateTime.Now;
                    savedProfileBase.Verifier = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.LoginUser.FullName;

                    //更新配置对象中的校准档案
                    TestConfiguration.Profile = savedProfileBase;
                }
            }

            if (Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.SetCalibrationModeInProfile)
            {
                // Only when every panel has valid as-found data is the as-left save option
                // preselected; otherwise as-found is.
                bool isAllAsLeft = true;
                foreach (var uutPanel in UUTTestPanels)
                {
                    if (uutPanel.CalRecord != null && uutPanel.CalRecord.AsFoundData != null && uutPanel.CalRecord.AsFoundData.IsValidData())
                    {
                        //存在数据,根据数据为AS_LEFT设置不同的状态
                        continue;
                    }
                    isAllAsLeft = false;
                    break;
                }

                if (TestConfiguration.Profile != null)
                {
                    if (isAllAsLeft)
                    {
                        TestConfiguration.Profile.IsAsLeftSaveOption = true;
                    }
                    else
                    {
                        TestConfiguration.Profile.IsAsFoundSaveOption = true;
                    }
                }
            }

            PressureProfileWindowViewModel vm = new PressureProfileWindowViewModel(TestConfiguration);

            vm.ProfileData.IsCalibrationMode = IsCalibrationMode;

            if (vm.ProfileData.Profile is PressureRegulatorCalibrationProfile)
            {
                // The special-calibrator and module auto-switch options are offered only with a
                // real controller that drives a solenoid valve; auto-switch also needs
                // ISwitchPressureModule.
                if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed && WorkingPressureController.CommInstance is IDriveSolenoidValve)
                {
                    (vm.ProfileData.Profile as PressureRegulatorCalibrationProfile).CanUseConstSpecialCalibrator = true;
                    (vm.ProfileData.Profile as PressureRegulatorCalibrationProfile).CanAutoSwitchPressureModule = WorkingPressureController.CommInstance is ISwitchPressureModule;

                }
                else
                {
                    (vm.ProfileData.Profile as PressureRegulatorCalibrationProfile).CanUseConstSpecialCalibrator = false;
                    (vm.ProfileData.Profile as PressureRegulatorCalibrationProfile).CanAutoSwitchPressureModule = false;
                }
            }

            // ShowView returns the dialog result; a null or false result counts as Cancel.
            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UIPressureProfileView", vm, this.View, MyWindow);

            if (result.HasValue && result.Value)
            {
                PressureCalibrationProfile newProfile = vm.SavedProfile as PressureCalibrationProfile;

                UpdateUUTCalProfileData(newProfile);

                this.TestConfiguration.Profile = newProfile;
                this.CalibrationProfile = newProfile;

                // When the change affects data, as-found and as-left records are dropped before
                // every panel's test data is rebuilt; otherwise only the test data is rebuilt.
                if (IsProfileChangeHasInfluenceToData(oldProfile))
                {
                    foreach (UUTTestPanelViewModelBase uutTestPanel in UUTTestPanels)
                    {
                        if (uutTestPanel.CalRecord != null)
                        {
                            uutTestPanel.CalRecord.AsFoundData = null;
                            uutTestPanel.CalRecord.AsLeftData = null;
                        }
                        uutTestPanel.InitializeTestData();
                    }
                }
                else
                {
                    foreach (UUTTestPanelViewModelBase uutTestPanel in UUTTestPanels)
                    {
                        uutTestPanel.InitializeTestData();
                    }
                }

                // DefaultDescEqualAsc is taken from the new profile; CalibrationOneDevice uses it
                // to skip the down stroke.
                DefaultDescEqualAsc = CalibrationProfile.IsDefaultDescEqualAsc;

                this.BusinessType = vm.ProfileData.BusinessType;

                this.TestConfiguration.WorkMedium = vm.ProfileData.WorkMedium;

                // Returns true only when the dialog asked to run and StartCalibrate was called.
                if (vm.RunCalibraion)
                {
                    this.StartCalibrate();
                }
                else
                {
                    return false;
                }
                return true;
            }
            else
            {
                this.TestConfiguration.Profile = oldProfile;
                this.CalibrationProfile = oldProfile;

                return false;
            }
        }

        /// <summary>
        /// After the base initialization, sets the same solenoid capability flags as
        /// OpenCalibrationProfile, but only when UUTs exist and the profile is a regulator profile.
        /// </summary>
        public override bool InitCalibrationProfile()
        {
            bool result = base.InitCalibrationProfile();
            if (result && UUTTestPanels != null && UUTTestPanels.Count != 0 && TestConfiguration.Profile != null)
            {
                if (TestConfiguration.Profile is PressureRegulatorCalibrationProfile)
                {
                    if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed && WorkingPressureController.CommInstance is IDriveSolenoidValve)
                    {
                        (TestConfiguration.Profile as PressureRegulatorCalibrationProfile).CanUseConstSpecialCalibrator = true;
                        (TestConfiguration.Profile as PressureRegulatorCalibrationProfile).CanAutoSwitchPressureModule = WorkingPressureController.CommInstance is ISwitchPressureModule;
                    }
                    else
                    {
                        (TestConfiguration.Profile as PressureRegulatorCalibrationProfile).CanUseConstSpecialCalibrator = false;
                        (TestConfiguration.Profile as PressureRegulatorCalibrationProfile).CanAutoSwitchPressureModule = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Checks the UUT set before calibration: at least one panel, no mix of ignoring and
        /// non-ignoring low gauges, usable resolutions, one sensor type, and identical high and low
        /// ranges. Each failure shows a warning and returns false, except a non-regulator UUT,
        /// which returns false silently.
        /// </summary>
        public override bool ValidUUTInfo()
        {
            if (UUTTestPanels == null || UUTTestPanels.Count == 0)
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SELECTUUTBEFORECALIBRATION"));
                return false;
            }
            else
            {
                // Several UUTs must agree on ignoring the low gauge; one ignoring and one not is
                // refused.
                if (UUTTestPanels.Count > 1 && UUTTestPanels.Any(t => (t.UUTInfo as PressureRegulatorInfo).IgnoreLowPressureGauge()) && UUTTestPanels.Any(t => !(t.UUTInfo as PressureRegulatorInfo).IgnoreLowPressureGauge()))
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_IGNORELOWPRESSUREGAUGETIP"));
                    return false;
                }
                else
                {
                    List<PressureRange> uutRangeList = new List<PressureRange>();
                    List<PressureRange> uutRangeList2 = new List<PressureRange>();

                    List<PressureSensorType> sensorTypeList = new List<PressureSensorType>();

                    foreach (UUTTestPanelViewModelBase uutTestPanel in UUTTestPanels)
                    {
                        PressureRegulatorInfo uutTestInfo = uutTestPanel.UUTInfo as PressureRegulatorInfo;
                        if (uutTestInfo == null)
                            return false;
                        // && binds tighter than ||: Resolution must always be set and non-zero,
                        // while Resolution2 must be only when the low gauge is not ignored.
                        // Resolution 0.1 with Resolution2 NaN passes for an ignoring UUT.
                        if ((double.IsNaN(uutTestInfo.Resolution) || uutTestInfo.Resolution == 0.0) 
                            || (double.IsNaN(uutTestInfo.Resolution2) || uutTestInfo.Resolution2 == 0.0) && uutTestInfo.IsIgnoreLowPressureGauge != true)
                        {
                            ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"),
                                string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULLCONNOTSTART"), uutTestInfo.UUTName));
                            return false;
                        }

                        uutRangeList.Add(uutTestInfo.Range);
                        uutRangeList2.Add(uutTestInfo.Range2);
                        sensorTypeList.Add(uutTestInfo.SensorType);
                    }

                    // Counts sensor types and ranges that differ from the first UUT's; any nonzero
                    // count rejects the set.
                    int diffPressureTypeCount = sensorTypeList.Count(sensorType => sensorType != sensorTypeList[0]);
                    if (diffPressureTypeCount > 0)
                    {
                        ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DIFFERENTPRESSURETYPEERROR"));
                        return false;
                    }

                    int diffRangeCount = uutRangeList.Count(range => range != uutRangeList[0]);
                    int diffRangeCount2 = uutRangeList2.Count(range => range != uutRangeList2[0]);
                    if (diffRangeCount > 0 || diffRangeCount2 > 0)
                    {
                        ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DIFFERENTRANGEERROR"));
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
        }

        /// <summary>
        /// 生成检定点
        /// </summary>
        public override void GenerateVerificationPoints()
        {
            // Builds exercise points on the UI thread from the high range and the rated inlet
            // pressure. Positive ranges go rated inlet then Down, negative ranges go Down then
            // rated inlet, and compound ranges add 0 last.
            DispatcherInvoke(new Action(() =>
            {
                PressureRegulatorCalibrationProfile profile = CalibrationProfile as PressureRegulatorCalibrationProfile;

                ExercisePoints = new ObservableCollection<CalibrationPointInfo>();

                if (CalibrationProfile.Range.RangeType == PressureRangeType.Positive)
                {
                    ExercisePoints.Add(new CalibrationPointInfo(new Pressure(profile.RatedInletPressure, profile.Range.Unit.Name)) { });
                    ExercisePoints.Add(new CalibrationPointInfo(CalibrationProfile.Range.Down) { });
                }
                else if (CalibrationProfile.Range.RangeType == PressureRangeType.Negative)
                {
                    ExercisePoints.Add(new CalibrationPointInfo(CalibrationProfile.Range.Down) { });
                    ExercisePoints.Add(new CalibrationPointInfo(new Pressure(profile.RatedInletPressure, profile.Range.Unit.Name)) { });
                }
                else
                {
                    ExercisePoints.Add(new CalibrationPointInfo(CalibrationProfile.Range.Down) { });
                    ExercisePoints.Add(new CalibrationPointInfo(new Pressure(profile.RatedInletPressure, profile.Range.Unit.Name)) { });
                    ExercisePoints.Add(new CalibrationPointInfo(new Pressure(0, CalibrationProfile.Range.Unit.Name)) { });
                }
            }));
        }

        /// <summary>
        /// 检定预热
        /// </summary>
        public override void ExerciseCalibration()
        {
            // Closes the solenoid valve, venting first, before running the base exercise when the
            // valve can be driven.
            if ((CalibrationProfile as PressureRegulatorCalibrationProfile).CanDriveSolenoidValve)
            {
                SetSolenoidValveState(false);
            }

            base.ExerciseCalibration();
        }

        /// <summary>
        /// 停止校准
        /// </summary>
        public override void OnStoppingCalibration()
        {
            // Restores the controller's module mode and closes both high and low references,
            // unloading their scripts and logging any error. The base stop always runs in finally,
            // and if the program never started, the controller and working reference are closed
            // too.
            try
            {
                PressureRegulatorCalibrationProfile profile = CalibrationProfile as PressureRegulatorCalibrationProfile;

                if (profile != null)
                {
                    if (profile.CanDriveSolenoidValve && profile.IsAutoSwitchPressureModule)
                    {
                        if (!SystemTestDevice.IsTestMode)
                        {
                            //恢复内控压力模块为常压/外控模块
                            if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed && WorkingPressureController.CommInstance.Online)
                            {
                                if (WorkingPressureController.CommInstance is ISwitchPressureModule) (WorkingPressureController.CommInstance as ISwitchPressureModule).RestorePressureModuleMode();
                            }
                        }
                    }
                }

                // Both pair members are closed, not only the working reference.
                DomainModel.TestConfiguration.ConfigurableDevice[] wrefs = new DomainModel.TestConfiguration.ConfigurableDevice[] { highPressureReference, lowPressureReference };
                foreach (DomainModel.TestConfiguration.ConfigurableDevice wref in wrefs)
                {
                    if (wref != null && wref.CommInstance != null && !wref.CommInstance.IsVirtualed)
                    {
                        if (wref.CommInstance.Online) wref.CommInstance.Close();
                        if (wref.CommInstance is ICustomDevice) (wref.CommInstance as ICustomDevice).UnloadScriptContract();
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                base.OnStoppingCalibration();
                // NoStartup means no run began; the controller and working reference are then
                // closed as well.
                if (ProgramStatus == TestProgramStatus.NoStartup)
                {
                    if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed && WorkingPressureController.CommInstance.Online)
                    {
                        WorkingPressureController.CommInstance.Close();
                    }
                    if (WorkingReference != null && WorkingReference.CommInstance != null && !WorkingReference.CommInstance.IsVirtualed && WorkingReference.CommInstance.Online)
                    {
                        WorkingReference.CommInstance.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Vents the real controller, then opens or closes the solenoid valve on the configured
        /// port, retrying until the command succeeds or the user declines in
        /// SetSolenoidValveStateFail. It does nothing during an ongoing switch or a stop. While it
        /// runs, the SetSolenoidValve status makes CalibrationOneDevice return and
        /// CalibrationProcess wait.
        /// </summary>
        public void SetSolenoidValveState(bool isOpen)
        {
            // Already switching, stopping or stopped: return at once, so a second switch is not
            // started.
            if (this.ProgramStatus == TestProgramStatus.SetSolenoidValve || this.ProgramStatus == TestProgramStatus.Stopping || this.ProgramStatus == TestProgramStatus.Stopped)
                return;

            if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed)
            {
                IsShowVentingIcon = true;
                ProgramStatus = TestProgramStatus.SetSolenoidValve;

                (WorkingPressureController.CommInstance as IPressureController).Vent();
                // Short pause after the vent command before asking for the vent pressure.
                Thread.Sleep(100);
                Pressure ventPressure = (WorkingPressureController.CommInstance as IPressureController).GetVentPressure();

                //等待放空完毕
                if(JudgeVentFinish(ventPressure))
                {
                    // JudgeVentFinish returns true on every path, so the valve command always
                    // follows the wait; the cast assumes the controller implements
                    // IDriveSolenoidValve.
                    while (true)
                    {
                        IDriveSolenoidValve driveSolenoidValveInstance = WorkingPressureController.CommInstance as IDriveSolenoidValve;
                        bool driveSolutionFlag = false;
                        if (isOpen)
                        {
                            driveSolutionFlag = driveSolenoidValveInstance.OpenSolenoidValve(TestConfiguration.SolenoidValvePortId);
                        }
                        else
                        {
                            driveSolutionFlag = driveSolenoidValveInstance.CloseSolenoidValve(TestConfiguration.SolenoidValvePortId);
                        }
                        // A failed command prompts: a retry answer returns and the loop tries
                        // again, while a refusal throws UserException out of this method.
                        if (!driveSolutionFlag)
                        {
                            SetSolenoidValveStateFail();
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                IsShowVentingIcon = false;
            }
        }

        /// <summary>
        /// Asks whether to retry the valve command; No throws UserException, which
        /// CalibrationProcess catches silently.
        /// </summary>
        public void SetSolenoidValveStateFail()
        {
            if (!(ProgramStatus == TestProgramStatus.Stopping && ProgramStatus == TestProgramStatus.Stopped)
                || ProgramStatus != TestProgramStatus.Finished)
            {
                MessageBoxResult result = MessageBoxResult.None;
                DispatcherInvoke(new Action(() =>
                {
                    string display = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETSOLENOIDVALVESTATEERRORRETRY");
                    result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), display);
                }));

                if (result == MessageBoxResult.No)
                {
                    throw new UserException();
                }
            }
        }

        /// <summary>
        /// Runs on a background thread because closing the valve waits for venting; the valve is
        /// closed before the base stop, and a null profile skips the valve step.
        /// </summary>
        protected override void StopCalibration()
        {
            Thread stopCalibrationThread = new Thread(new System.Threading.ThreadStart(new Action(() =>
            {
                if (CalibrationProfile != null && (CalibrationProfile as PressureRegulatorCalibrationProfile).CanDriveSolenoidValve)
                {
                    SetSolenoidValveState(false);
                }
                base.StopCalibration();
            })));
            stopCalibrationThread.IsBackground = true;
            stopCalibrationThread.Start();
        }

        /// <summary>
        /// Same pattern as StopCalibration, applied to adjustment.
        /// </summary>
        protected override void StopAdjustment()
        {
            Thread stopAdjustmentThread = new Thread(new System.Threading.ThreadStart(new Action(() =>
            {
                if (CalibrationProfile != null && (CalibrationProfile as PressureRegulatorCalibrationProfile).CanDriveSolenoidValve)
                {
                    SetSolenoidValveState(false);
                }
                base.StopAdjustment();
            })));
            stopAdjustmentThread.IsBackground = true;
            stopAdjustmentThread.Start();
        }

        /// <summary>
        /// Blocks the caller, polling every 300 ms, while a valve switch is in progress.
        /// </summary>
        protected void SetSolenoidValveStatus()
        {
            while (ProgramStatus == TestProgramStatus.SetSolenoidValve)
            {
                Thread.Sleep(300);
            }
        }

        /// <summary>
        /// Waits for the vent to settle, returning true on every path; test mode returns at once.
        /// Otherwise it polls every 100 ms until the controller reports stable, or the first UUT's
        /// sensor type is G and the reference is under 1 kPa, or 15 s pass without a reading above
        /// the vent pressure. Example: the reference drops below vent pressure at 4 s and the
        /// controller never reports stable, so it returns near 19 s.
        /// </summary>
        public bool JudgeVentFinish(Pressure ventPressure)
        {
            if (SystemTestDevice.IsTestMode) return true;

            DateTime timer = DateTime.Now;

            bool isAbsPressureController = false;
            // Only the first UUT's sensor type is checked, and at least one panel must exist.
            if (UUTTestPanels[0] != null)
            {
                PressureRegulatorInfo uut = UUTTestPanels[0].UUTInfo as PressureRegulatorInfo;
                if (uut != null) isAbsPressureController = (uut.SensorType == PressureSensorType.G);
            }

            while (true)
            {
                // Each reading above the vent pressure restarts the timeout.
                if (ventPressure != null && !ventPressure.IsEmpty() && RealReferencePressure > ventPressure)
                    timer = DateTime.Now;

                if ((RealControllerValue != null && RealControllerValue.StableState)
                    || (isAbsPressureController && RealReferencePressure != null && RealReferencePressure < new Pressure(1.0, PressureUnit.kPa.Name))
                    || (DateTime.Now - timer).TotalSeconds > JUDGE_VENTED_TIMEOUT_SECONDS)
                {
                    break;
                }
                Thread.Sleep(100);
            }
            return true;
        }

        /// <summary>
        /// On window load, only the calibration business type is enabled.
        /// </summary>
        public void LoadedWindow()
        {
            IsCalibrationBizType = true;
            IsVerificationBizType = IsTestBizType = false;
        }

        /// <summary>
        /// Returns the pressure-gauge device for the current gauge. With one configured device,
        /// unless a specified reference is used, the first real gauges among its inner and external
        /// devices become the pair candidates, and the device itself is returned. With two devices
        /// the pair is rebuilt when needed and the member matching IsHigh returned. Longer lists
        /// clear the pair; no devices gives null.
        /// </summary>
        public override DomainModel.TestConfiguration.ConfigurableDevice GetWorkingPressureReferences(CalibrationPointInfo calPoint)
        {
            foreach (InterfaceDeviceConfigViewModel interfaceSolution in TestConfiguration.TestSolution.SolutionConfigs)
            {
                if (interfaceSolution.InterfaceInfo.InterfaceID.Equals(typeof(IPressureGauge).Name))
                {
                    if (interfaceSolution.InterfaceSolutionDevices == null || interfaceSolution.InterfaceSolutionDevices.Count == 0) return null;
                    else
                    {
                        if (interfaceSolution.InterfaceSolutionDevices.Count == 1)
                        {
                            var ref1 = interfaceSolution.InterfaceSolutionDevices[0];

                            DomainModel.TestConfiguration.ConfigurableDevice innerRef = null;
                            DomainModel.TestConfiguration.ConfigurableDevice extenalRef = null;

                            if (!TestConfiguration.IsUsingSpecifiedReference)
                            {
                                // Discovery runs only while InnerDevices is still null. A module
                                // is matched to a lab device by serial number or, when unknown,
                                // created with its non-auto ranges and saved. The break stops
                                // after the first module with a serial number.
                                if (ref1.InnerDevices == null && ref1.CommInstance is IGetInnerPressureModuleInfo)
                                {
                                    IGetInnerPressureModuleInfo interModule = ref1.CommInstance as IGetInnerPressureModuleInfo;
                                    if (interModule != null)
                                    {
                                        var innerPressureModuleList = interModule.GetInnerPressureModuleInfo();
                                        if (innerPressureModuleList != null && innerPressureModuleList.Count > 0)
                                        {
                                            if (ref1.InnerDevices == null) ref1.InnerDevices = new List<DomainModel.TestConfiguration.LabDevice>();
                                            foreach (var innerPressureModule in innerPressureModuleList)
                                            {
                                                if (innerPressureModule != null && !string.IsNullOrEmpty(innerPressureModule.SerialNumber))
                                                {
                                                    var ld = DataAccess.Config.LabDeviceDAO.GetLabDeviceByDeviceNo(innerPressureModule.SerialNumber);
                                                    if (ld != null)
                                                    {
                                                        ref1.InnerDevices.Add(ld);
                                                    }
                                                    else
                                                    {
                                                        var ld2 = ref1.CreateExtenalPressureModuleInstance(innerPressureModule);

                                                        var rangeList = new List<PressureRange>();
                                                        if (!innerPressureModule.IsMutilRange)
                                                        {
                                                            rangeList.Add(innerPressureModule.Range);
                                                        }
                                                        else
                                                        {
                                                            foreach (PressureModuleRangeInfo prmri in innerPressureModule.Ranges)
                                                            {
                                                                if (prmri != null && !prmri.IsAuto)
                                                                {
                                                                    rangeList.Add(prmri.Range);
                                                                }
                                                            }
                                                        }

                                                        LabDeviceHelper.UpdateLabDeviceAccuracyTechnicalIndicator(ref ld2, rangeList);

                                                        ld2.TechnicalSpecification = ld2.TechnicalIndicatorManager.BuildXml();
                                                        ld2.DeviceNo = innerPressureModule.SerialNumber;

                                                        if (DataAccess.Config.LabDeviceDAO.Save(ld2))
                                                        {
                                                            ref1.InnerDevices.Add(ld2);
                                                        }
                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }

                                if (ref1.InnerDevices != null)
                                {
                                    var list = DataAccess.Config.LabDeviceDAO.GetConfigurableDevices(new ObservableCollection<DomainModel.TestConfiguration.LabDevice>(ref1.InnerDevices));
                                    if (list != null)
                                    {
                                        foreach (DomainModel.TestConfiguration.ConfigurableDevice item in list)
                                        {
                                            if (item.CommInstance != null && !item.CommInstance.IsVirtualed && item.CommInstance.AsOneTypeOf(typeof(IPressureGauge)))
                                            {
                                                innerRef = item;
                                                break;
                                            }
                                        }
                                    }
                                }

                                if (ref1.ExternalDevices != null)
                                {
                                    var list = DataAccess.Config.LabDeviceDAO.GetConfigurableDevices(new ObservableCollection<DomainModel.TestConfiguration.LabDevice>(ref1.ExternalDevices));
                                    if (list != null)
                                    {
                                        foreach (DomainModel.TestConfiguration.ConfigurableDevice item in list)
                                        {
                                            if (item.CommInstance != null && !item.CommInstance.IsVirtualed && item.CommInstance.AsOneTypeOf(typeof(IPressureGauge)))
                                            {
                                                extenalRef = item;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            // Either candidate may be null; the pair is then cleared and the
                            // single device is returned on its own.
                            InitializeWorkingPressureReferencesDic(innerRef, extenalRef);
                        }
                        else if (interfaceSolution.InterfaceSolutionDevices.Count == 2)
                        {
                            // The pair is rebuilt only when it does not already consist of devices
                            // from this list.
                            if (!interfaceSolution.InterfaceSolutionDevices.Contains(highPressureReference) || !interfaceSolution.InterfaceSolutionDevices.Contains(lowPressureReference))
                                InitializeWorkingPressureReferencesDic(interfaceSolution.InterfaceSolutionDevices[0], interfaceSolution.InterfaceSolutionDevices[1]);
                            if (highPressureReference != null && lowPressureReference != null) return IsHigh ? highPressureReference : lowPressureReference;
                        }
                        else
                        {
                            highPressureReference = null;
                            highPressureReferenceRange = null;

                            lowPressureReference = null;
                            lowPressureReferenceRange = null;
                        }

                        // A single device, a two-device list without a usable pair, and longer
                        // lists all return the first configured device.
                        return interfaceSolution.InterfaceSolutionDevices[0];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// High/low reference pair and their ranges, set by InitializeWorkingPressureReferencesDic;
        /// both stay null unless two usable references were found.
        /// </summary>
        DomainModel.TestConfiguration.ConfigurableDevice highPressureReference;
        PressureRange highPressureReferenceRange;

        DomainModel.TestConfiguration.ConfigurableDevice lowPressureReference;
        PressureRange lowPressureReferenceRange;

        /// <summary>
        /// 初始化压力标准器的量程和名称
        /// </summary>
        private void InitializeWorkingPressureReferencesDic(DomainModel.TestConfiguration.ConfigurableDevice reference1, DomainModel.TestConfiguration.ConfigurableDevice reference2)
        {
            // Orders two references by upper range limit: the larger becomes high. If either
            // reference is null or lacks a range with an upper bound, all four fields stay null.
            // The chosen devices are closed and their scripts unloaded.
            highPressureReference = null;
            highPressureReferenceRange = null;

            lowPressureReference = null;
            lowPressureReferenceRange = null;

            if (reference1 == null || reference2 == null) return;

            PressureRange pressureRange1 = ConfigurableDeviceHelper.GetPressureReferenceRange(reference1);
            PressureRange pressureRange2 = ConfigurableDeviceHelper.GetPressureReferenceRange(reference2);

            // Both ranges need a non-empty upper bound for the comparison; otherwise no pair is
            // formed.
            if (!pressureRange1.IsEmpty() && pressureRange1.Up != null && !pressureRange1.Up.IsEmpty()
                && !pressureRange2.IsEmpty() && pressureRange2.Up != null && !pressureRange2.Up.IsEmpty())
            {
                // Ties go to reference1 as high: 10 MPa against 1 MPa, or 1 MPa against 1 MPa,
                // both put the first as high.
                if (pressureRange1.Up >= pressureRange2.Up)
                {
                    highPressureReference = reference1;
                    highPressureReferenceRange = pressureRange1;
                    lowPressureReference = reference2;
                    lowPressureReferenceRange = pressureRange2;
                }
                else
                {
                    highPressureReference = reference2;
                    highPressureReferenceRange = pressureRange2;
                    lowPressureReference = reference1;
                    lowPressureReferenceRange = pressureRange1;
                }
            }

            DomainModel.TestConfiguration.ConfigurableDevice[] tobeClosedDevices = new DomainModel.TestConfiguration.ConfigurableDevice[] { highPressureReference, lowPressureReference };
            foreach (DomainModel.TestConfiguration.ConfigurableDevice tbcd in tobeClosedDevices)
            {
                if (tbcd != null && tbcd.CommInstance != null && !tbcd.CommInstance.IsVirtualed)
                {
                    if (tbcd.CommInstance.Online) tbcd.CommInstance.Close();
                    if (tbcd.CommInstance is ICustomDevice) (tbcd.CommInstance as ICustomDevice).UnloadScriptContract();
                }
            }
        }

        /// <summary>
        /// With a high/low pair, checks each reference's range, converted to the first UUT's unit,
        /// against Range and Range2 through IsOverrideRange. If either check fails, a warning
        /// fragment is appended to _ValidateDeviceMessageFragments. With a pair it returns true
        /// whether or not it warned; without one the base check decides.
        /// </summary>
        protected override bool ValidWorkingReferencer()
        {
            if (highPressureReference != null && lowPressureReference != null)
            {
                if (UUTTestPanels[0] != null)
                {
                    PressureRegulatorInfo uut = UUTTestPanels[0].UUTInfo as PressureRegulatorInfo;

                    if (((highPressureReferenceRange != null && !highPressureReferenceRange.IsEmpty() && !highPressureReferenceRange.ConvertTo(uut.Range.Unit).IsOverrideRange(uut.Range))
                        || (lowPressureReferenceRange != null && !lowPressureReferenceRange.IsEmpty() && !lowPressureReferenceRange.ConvertTo(uut.Range2.Unit).IsOverrideRange(uut.Range2))))
                    {
                        StringBuilder warningString = new StringBuilder();
                        warningString.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INPUTRANGEFLOWOUTREF"));
                        warningString.AppendLine(string.Format("{0}: {1}, {2}: {3},", LanguageHelper.Instance.GetString("LANG_UUT_RANGE_HIGH"), uut.Range, LanguageHelper.Instance.GetString("LANG_UUT_RANGE_LOW"), uut.Range2));
                        warningString.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_REFERENCERANGE"), string.Format("{0}, {1}", highPressureReferenceRange, lowPressureReferenceRange)));
                        _ValidateDeviceMessageFragments.Add(warningString);
                    }
                }
                return true;

            }
            else {
                return base.ValidWorkingReferencer();
            }
        }

        /// <summary>
        /// Returns a new, empty dictionary for every input, so no external module is reported out
        /// of range.
        /// </summary>
        protected override Dictionary<string, PressureRange> GetOutRangeExternalPressureModule(DomainModel.TestConfiguration.ConfigurableDevice configurableDevice, PressureRange dutSetpointRange)
        {
            Dictionary<string, PressureRange> outRangePressureModuleList = new Dictionary<string, PressureRange>();
            return outRangePressureModuleList;
        }

        /// <summary>
        /// After a successful base initialization, prepares the solenoid valve port when the
        /// controller can drive one. The result is ANDed, so a failed valve initialization makes
        /// the whole call fail; a controller without IDriveSolenoidValve passes unchanged.
        /// </summary>
        protected override bool InitializeWorkingPressureController()
        {
            bool result = base.InitializeWorkingPressureController();

            if (!result)
            {
                return result;
            }
                            
            if (WorkingPressureController != null)
            {
                IDriveSolenoidValve interfaceInstance = WorkingPressureController.CommInstance as IDriveSolenoidValve;
                if (interfaceInstance != null)
                {
                    result &= interfaceInstance.InitializeSolenoidValve(TestConfiguration.SolenoidValvePortId);    //初始化电控阀
                }
            }
            
            return result;
        }

        /// <summary>
        /// Same coverage check as ValidWorkingReferencer, with wording about the controller;
        /// controllerRange is used only by the base check when no pair exists.
        /// </summary>
        protected override void ValidPressureControllerRange(PressureRange controllerRange)
        {
            if (highPressureReference != null && lowPressureReference != null)
            {
                if (UUTTestPanels[0] != null)
                {
                    PressureRegulatorInfo uut = UUTTestPanels[0].UUTInfo as PressureRegulatorInfo;

                    if (((highPressureReferenceRange != null && !highPressureReferenceRange.IsEmpty() && !highPressureReferenceRange.ConvertTo(uut.Range.Unit).IsOverrideRange(uut.Range))
                        || (lowPressureReferenceRange != null && !lowPressureReferenceRange.IsEmpty() && !lowPressureReferenceRange.ConvertTo(uut.Range2.Unit).IsOverrideRange(uut.Range2))))
                    {
                        StringBuilder warningString = new StringBuilder();
                        warningString.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INPUTRANGEFLOWOUT_CONTINUE"));
                        warningString.AppendLine(string.Format("{0}: {1}, {2}: {3},", LanguageHelper.Instance.GetString("LANG_UUT_RANGE_HIGH"), uut.Range, LanguageHelper.Instance.GetString("LANG_UUT_RANGE_LOW"), uut.Range2));
                        warningString.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROLLERRANGE"), string.Format("{0}, {1}", highPressureReferenceRange, lowPressureReferenceRange)));
                        _ValidateDeviceMessageFragments.Add(warningString);
                    }
                }

            }
            else {
                base.ValidPressureControllerRange(controllerRange);
            }
            
        }

        /// <summary>
        /// 读取被检测定表数据
        /// </summary>
        public override void ReadUUTLiveData()
        {
            // Live tolerance indicator. Every 100 ms until the run finishes, it compares the
            // reference reading with the set point for each panel and sets the within-tolerance
            // flags. It waits while no point is active and ends for good when the reference is
            // missing or virtual.
            while (true)
            {
                if (ProgramStatus == TestProgramStatus.Finished || ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped)
                    return;

                Thread.Sleep(100);
                try
                {
                    if (CurrentSetPoint == null)
                    {
                        continue;
                    }

                    if (WorkingReference == null || WorkingReference.CommInstance == null || WorkingReference.CommInstance.IsVirtualed)
                        return;

                    foreach (UUTTestPanelViewModelBase panel in UUTTestPanels)
                    {
                        PressureGaugeInfo uutInfo = panel.UUTInfo as PressureGaugeInfo;

                        // Tolerance at the current set point, taken as a magnitude. Set point 10,
                        // reference 10.03 and tolerance 0.05 give a difference of 0.03, which is
                        // within tolerance.
                        double tolerance = Math.Abs(uutInfo.GetTolerance(CurrentSetPoint.SetPoint, double.NaN));

                        double diffValueAtDown = RealReferencePressure.P - CurrentSetPoint.SetPoint;
                        double differenceValueAtDown = CurrentSetPoint.SetPoint - diffValueAtDown;

                        double diffValue = RealReferencePressure.P - CurrentSetPoint.SetPoint;
                        double differenceValue = CurrentSetPoint.SetPoint - diffValue;

                        // With tapping, both indicators use the same reference difference.
                        if (CalibrationProfile.IsTapping)   //是否属于敲击仪表
                        {
                            (panel as PressureRegulatorTestPanelViewModel).IsNotTappedIndicationWithinTolerance = Math.Abs(diffValueAtDown)<= tolerance;
                            (panel as PressureRegulatorTestPanelViewModel).IsTappedIndicationWithinTolerance = Math.Abs(diffValue) <= tolerance;
                        }
                        else
                        {
                            (panel as PressureRegulatorTestPanelViewModel).IsTappedIndicationWithinTolerance = Math.Abs(diffValue) <= tolerance;
                        }
                    }
                }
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
                    // Errors are logged only during an active run, and the loop then keeps
                    // polling.
                    if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
        }
    }


}
