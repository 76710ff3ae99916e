/*
 * Drives the station screen for calibrating pressure regulators that have a flowmeter, extending
 * the pressure test-program view model with a second pressure range, a flow reference display and
 * pre-calibration device setup. CurrentCal picks the path. In High mode, manual pressure steps and
 * the shown reference come from the base class and the high-pressure reference. In any other mode,
 * steps move ReverseCalibationTargetPressureValue within the second-range limits and are sent on a
 * background thread. Selecting a UUT panel sets the second-range step sizes from its Resolution2,
 * and InitializeTestProgram creates the station settings and commands before the base
 * initialization runs.
 */
namespace Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.ViewModels
{
    using System;
    using System.Threading;
    using Cal2.Wpf.Modules.TestProgramBase;
    using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
    using System.ComponentModel.Composition;
    using Cal2.Wpf.Helpers;
    using System.Windows;
    using Cal2.DomainModel.Calibration.Profiles;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.Device.Base;
    using Cal2.Device.Interfaces.Base;
    using Cal2.Device.Interfaces.Pressure;
    using Cal2.MetrologyBase;
    using Cal2.Windows.Interfaces;
    using Cal2.Windows.Mvvm;
    using Cal2.Device.Interfaces;
    using Cal2.DomainModel;
    using Cal2.Util;
    using System.Windows.Controls;
    using Cal2.MetrologyBase.VolFlow;
    using Type = System.Type;
    using System.Windows.Threading;

    /// <summary>
    /// this viewmodel is for show all ui control logic.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2LLJQTJYQTestProgramVM")]
    public partial class GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {

        public const int JUDGE_VENTED_PRESSURE_KPA = 1;

        public const int JUDGE_VENTED_TIMEOUT_SECONDS = 15;

        /// <summary>
        /// 备用线程用于读取实时流量数据。
        /// </summary>
        private Thread readLiveFlowThread;

        /// <summary>
        /// Device read by the queued action in the WorkingReference setter: while CurrentCal is
        /// High and this is non-null, its name, logo, range and accuracy are shown instead of those
        /// of the device being assigned.
        /// </summary>
        private ConfigurableDevice highPressureReference;
        private PressureRange highPressureReferenceRange;
        /// <summary>
        /// Counterpart of highPressureReference for every CurrentCal other than High; the
        /// WorkingReference setter shows its details in place of the assigned device when it is
        /// non-null.
        /// </summary>
        private ConfigurableDevice lowPressureReference;
        private PressureRange lowPressureReferenceRange;

        #region 特殊定制属性

        /// <summary>
        /// Backing field returned by the View override; the constructor and InitializeTestProgram
        /// both set it to the same station view string.
        /// </summary>
        private string _View;
        /// <summary>
        /// 工位ViewModel
        /// </summary>
        public override string View
        {
            get
            {
                return _View;
            }
        }


        /// <summary>
        /// Direction that CanCalPreviousPoint and CanCalNextPoint use to decide which bound of the
        /// point index applies; starts ascending.
        /// </summary>
        private TestStroke _CurrStroke = TestStroke.Asc;

        public TestStroke CurrStroke
        {
            get { return _CurrStroke; }
            set
            {
                SetPropertyValue(ref _CurrStroke, value, () => CurrStroke);

            }
        }


        /// <summary>
        /// Switch between the high-pressure path and the second-range path: the manual pressure
        /// steps, the reference shown by WorkingReference and the setup in BeforeCalibrationProcess
        /// all branch on whether this is High. Only this class can change it.
        /// </summary>
        private CalibrationType _CurrentCal = CalibrationType.High;

        public CalibrationType CurrentCal
        {
            get { return _CurrentCal; }
            private set
            {
                SetPropertyValue(ref _CurrentCal, value, () => CurrentCal);
            }
        }

        private bool _IsShowFlowStandardInstrumentPanel = false;
        public bool IsShowFlowStandardInstrumentPanel
        {
            get { return _IsShowFlowStandardInstrumentPanel; }
            set { SetPropertyValue(ref _IsShowFlowStandardInstrumentPanel, value, () => IsShowFlowStandardInstrumentPanel); }
        }

        private bool _IsShowCurrentUUTName = false;
        public bool IsShowCurrentUUTName
        {
            get { return _IsShowCurrentUUTName; }
            set { SetPropertyValue(ref _IsShowCurrentUUTName, value, () => IsShowCurrentUUTName); }
        }
        /// <summary>
        /// Starts as "---" and can only be changed from inside this class.
        /// </summary>
        private string _CurrentUUTString = "---";
        public string CurrentUUTString
        {
            get { return _CurrentUUTString; }
            private set
            {
                SetPropertyValue(ref _CurrentUUTString, value, () => CurrentUUTString);
            }
        }

        /// <summary>
        /// Number of calibration points; both point-navigation flags are computed against it.
        /// </summary>
        private int _PointCount = 0;

        public int PointCount

        {
            get { return _PointCount; }
            set
            {
                // The two navigation flags are re-announced only when SetPropertyValue returns
                // true, so assigning the same count again raises nothing for them.
                if (SetPropertyValue(ref _PointCount, value, () => PointCount))
                {
                    RaisePropertyChanged(() => CanCalPreviousPoint);
                    RaisePropertyChanged(() => CanCalNextPoint);
                }
            }
        }

        public override bool CanCalPreviousPoint
        {
            get
            {
                // Navigation is possible only while the status is Calibrating, OverPressure or
                // CollectingData; any other status gives false.
                if (!(ProgramStatus != TestProgramStatus.Calibrating
                    && ProgramStatus != TestProgramStatus.OverPressure)
                    || ProgramStatus == TestProgramStatus.CollectingData
                    )
                {
                    // Ascending, a previous point exists once the index is above 0; otherwise the
                    // bound is PointCount - 1. With PointCount 5: ascending index 0 gives false
                    // and index 3 true; descending index 3 gives true and index 4 false.
                    return CurrStroke == TestStroke.Asc ? PointIndex > 0 : PointIndex < PointCount - 1;
                }
                return false;
            }
        }

        public override bool CanCalNextPoint
        {
            get
            {
                if (!(ProgramStatus != TestProgramStatus.Calibrating && ProgramStatus != TestProgramStatus.OverPressure)
                    || ProgramStatus == TestProgramStatus.CollectingData
                    )
                {
                    // Same status test as CanCalPreviousPoint. With PointCount 5 ascending, index
                    // 4 gives true and index 5 false; descending, any index of 0 or more gives
                    // true.
                    return CurrStroke == TestStroke.Asc ? PointIndex < PointCount : PointIndex >= 0;
                }
                return false;
            }
        }

        /// <summary>
        /// 当前控制压力内容（加压，抽空）
        /// </summary>
        private bool _IsPressure = true;
        public bool IsPressure
        {
            get { return _IsPressure; }
            set { SetPropertyValue(ref _IsPressure, value, () => IsPressure); }
        }

        /// <summary>
        /// 安全阀使用的仪表控制标志
        /// </summary>
        private DataCollector _SafeValveInstance = null;
        public DataCollector SafeValveInstance
        {
            get { return _SafeValveInstance; }
            set { SetPropertyValue(ref _SafeValveInstance, value, () => SafeValveInstance); }
        }

        private bool _isNotTips = false;
        /// <summary>
        /// 指示气压计要允许Tips操作
        /// </summary>
        public bool IsNotTips
        {
            get { return _isNotTips; }
            set { SetPropertyValue(ref _isNotTips, value, () => IsNotTips); }
        }

        private bool _IsEndASC = false;

        public bool IsEndASC
        {
            get { return _IsEndASC; }
            set { SetPropertyValue(ref _IsEndASC, value, () => IsEndASC); }
        }


        private bool _IsShowVentingIcon = false;
        /// <summary>
        /// 显示排气动画
        /// </summary>
        public bool IsShowVentingIcon
        {
            get { return _IsShowVentingIcon; }
            set { SetPropertyValue(ref _IsShowVentingIcon, value, () => IsShowVentingIcon); }
        }


        public bool IsCalibrateLowPressureGuage
        {
            get
            {
                // False when the profile is not a PressureRegulatorWithFlowmeterCalibrationProfile
                // or is set to ignore the low pressure gauge; true in every other case.
                PressureRegulatorWithFlowmeterCalibrationProfile profile = CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile;
                if (profile == null ||
                    profile.IsIgnoreLowPressureGauge)
                    return false;

                return true;
            }
        }
        public bool IsCalibrateFlowmeter2
        {
            get
            {
                // False when the profile is not a PressureRegulatorWithFlowmeterCalibrationProfile
                // or does not include the second flowmeter.
                PressureRegulatorWithFlowmeterCalibrationProfile profile = CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile;
                if (profile == null ||
                    !profile.IsIncludeFlowmeter2)
                    return false;

                return true;
            }
        }

        private ConfigurableDevice _WorkingReference = null;
        public override ConfigurableDevice WorkingReference
        {
            get { return _WorkingReference; }
            set
            {
                // The field is stored at once; the display properties are filled later by the
                // queued action.
                SetPropertyValue(ref _WorkingReference, value, () => WorkingReference);

                try
                {
                    // The queued action reads CurrentCal and the two stored reference devices when
                    // it runs, not when the setter runs. If CurrentCal is High and
                    // highPressureReference is set, that device's details are shown even if
                    // another device was assigned. The same holds for lowPressureReference in any
                    // other mode. Only when the matching reference is null are the assigned
                    // device's own details shown.
                    DispatcherBeginInvoke(new Action(() =>
                    {
                        if (value == null)
                        {
                            ReferenceDeviceName = "";
                            ReferenceLogoPicture = null;
                            ReferenceRange = "";
                            ReferenceAccuracy = "";
                        }
                        else
                        {
                            if (CurrentCal == CalibrationType.High && highPressureReference != null)
                            {
                                ReferenceDeviceName = highPressureReference.DeviceName;
                                ReferenceLogoPicture = highPressureReference.LogoPicture;

                                // Range and accuracy change only when LabDeviceInfo is present;
                                // otherwise the previously shown strings stay as they were.
                                if (highPressureReference.LabDeviceInfo != null)
                                {
                                    ReferenceRange = highPressureReference.LabDeviceInfo.PressureGauge_Range;
                                    ReferenceAccuracy = highPressureReference.LabDeviceInfo.PressureGauge_Accuracy;
                                }
                            }
                            else if (CurrentCal != CalibrationType.High && lowPressureReference != null)
                            {
                                ReferenceDeviceName = lowPressureReference.DeviceName;
                                ReferenceLogoPicture = lowPressureReference.LogoPicture;

                                if (lowPressureReference.LabDeviceInfo != null)
                                {
                                    ReferenceRange = lowPressureReference.LabDeviceInfo.PressureGauge_Range;
                                    ReferenceAccuracy = lowPressureReference.LabDeviceInfo.PressureGauge_Accuracy;
                                }
                            }
                            else
                            {
                                ReferenceDeviceName = value.DeviceName;
                                ReferenceLogoPicture = value.LogoPicture;

                                if (value.LabDeviceInfo != null)
                                {
                                    ReferenceRange = value.LabDeviceInfo.PressureGauge_Range;
                                    ReferenceAccuracy = value.LabDeviceInfo.PressureGauge_Accuracy;
                                }
                            }
                        }
                    }));

                }
                catch (Exception exp)
                {
                    Cal2Logger.Instance.Exception(exp);
                }

            }
        }

        private ConfigurableDevice _WorkingFlowReference = null;
        public ConfigurableDevice WorkingFlowReference
        {
            get { return _WorkingFlowReference; }
            set
            {
                // The field is stored at once; the display update is queued through
                // DispatcherBeginInvoke as in WorkingReference.
                SetPropertyValue(ref _WorkingFlowReference, value, () => WorkingFlowReference);

                try
                {
                    DispatcherBeginInvoke(new Action(() =>
                    {
                        if (value == null)
                        {
                            ReferenceDeviceName = "";
                            ReferenceLogoPicture = null;
                            ReferenceRange = "";
                            ReferenceAccuracy = "";
                        }
                        else
                        {
                            // Writes the same ReferenceDeviceName and ReferenceLogoPicture that
                            // WorkingReference writes, so whichever queued action runs last
                            // decides what is shown. Range and accuracy are cleared when null is
                            // assigned and left untouched for a non-null device.
                            ReferenceDeviceName = value.DeviceName;
                            ReferenceLogoPicture = value.LogoPicture;
                            // HasFlowmeterReference becomes true only for a present, non-virtual
                            // connection, and this setter never sets it back to false, even when
                            // null is assigned.
                            if (value.CommInstance != null && !value.CommInstance.IsVirtualed)
                            {
                                HasFlowmeterReference = true;
                            }
                        }
                    }));

                }
                catch (Exception exp)
                {
                    Cal2Logger.Instance.Exception(exp);
                }
            }
        }




        private bool _HasFlowmeterReference = false;
        public bool HasFlowmeterReference
        {
            get { return _HasFlowmeterReference; }
            set { SetPropertyValue(ref _HasFlowmeterReference, value, () => HasFlowmeterReference); }
        }


        private bool _IsOpenFlowmeterDataInputPanel = false;
        public bool IsOpenFlowmeterDataInputPanel
        {
            get { return _IsOpenFlowmeterDataInputPanel; }
            set
            {
                SetPropertyValue(ref _IsOpenFlowmeterDataInputPanel, value, () => IsOpenFlowmeterDataInputPanel);
            }
        }

        /// <summary>
        /// The default ".0001" has the same four decimal places as the default
        /// FlowReferenceDataInputFormat "0.0000".
        /// </summary>
        private string _FlowReferenceDataInputInterval = ".0001";
        public string FlowReferenceDataInputInterval
        {
            get { return _FlowReferenceDataInputInterval; }
            set { SetPropertyValue(ref _FlowReferenceDataInputInterval, value, () => FlowReferenceDataInputInterval); }
        }

        /// <summary>
        /// Format applied by the RealReferenceFlow setter; changing it does not reformat the shown
        /// string until RealReferenceFlow is assigned again.
        /// </summary>
        private string _FlowReferenceDataInputFormat = "0.0000";
        public string FlowReferenceDataInputFormat
        {
            get { return _FlowReferenceDataInputFormat; }
            set { SetPropertyValue(ref _FlowReferenceDataInputFormat, value, () => FlowReferenceDataInputFormat); }
        }
        #endregion



        #region IPressureTestProgramBaseViewModel
        /// <summary>
        /// Lower limit, with ManualControlPressureMaximum2 as the upper one, that the second-range
        /// manual steps pass to MakeManualControlPressureInRange; both limits start at 0.
        /// </summary>
        private double _ManualControlPressureMinimum2 = 0;
        public double ManualControlPressureMinimum2
        {
            get
            {
                return _ManualControlPressureMinimum2;
            }

            set
            {
                SetPropertyValue(ref _ManualControlPressureMinimum2, value, () => ManualControlPressureMinimum2);
            }
        }

        private double _ManualControlPressureMaximum2 = 0;
        public double ManualControlPressureMaximum2
        {
            get { return _ManualControlPressureMaximum2; }
            set
            {
                SetPropertyValue(ref _ManualControlPressureMaximum2, value, () => ManualControlPressureMaximum2);
            }
        }

        private double _PressureControllerManualLargeControlValue2;
        /// <summary>
        /// 压力控制器手动控制功能控制值大值
        /// </summary>
        public double PressureControllerManualLargeControlValue2
        {
            get { return _PressureControllerManualLargeControlValue2; }
            set
            {
                // The display string is refreshed only when the value changes. A
                // PressureControllerDigitDecimals of -1 falls back to 4 decimals, and any other
                // value is used as the digit count. Changing PressureControllerDigitDecimals alone
                // does not refresh the string.
                if (SetPropertyValue(ref _PressureControllerManualLargeControlValue2, value, () => PressureControllerManualLargeControlValue2))
                {
                    if (PressureControllerDigitDecimals == -1)
                    {
                        PressureControllerManualLargeControlValueString2 =
                            DecimalDigitsRound.Round(value, 4);
                    }
                    else
                    {
                        PressureControllerManualLargeControlValueString2 =
                            DecimalDigitsRound.Round(value, PressureControllerDigitDecimals);
                    }
                }

            }
        }
        private string _PressureControllerManualLargeControlValueString2;
        /// <summary>
        /// 压力控制器手动控制功能控制值大值
        /// </summary>
        public string PressureControllerManualLargeControlValueString2
        {
            get { return _PressureControllerManualLargeControlValueString2; }
            set { SetPropertyValue(ref _PressureControllerManualLargeControlValueString2, value, () => PressureControllerManualLargeControlValueString2); }
        }


        private double _PressureControllerManualSmallControlValue2;
        /// <summary>
        /// 压力控制器手动控制功能控制值小值
        /// </summary>
        public double PressureControllerManualSmallControlValue2
        {
            get { return _PressureControllerManualSmallControlValue2; }
            set
            {
                // Same rounding as the large step: -1 decimals means 4 digits, otherwise
                // PressureControllerDigitDecimals digits, and only when the value actually
                // changes.
                if (SetPropertyValue(ref _PressureControllerManualSmallControlValue2, value, () => PressureControllerManualSmallControlValue2))
                {
                    if (PressureControllerDigitDecimals == -1)
                    {
                        PressureControllerManualSmallControlValueString2 =
                            DecimalDigitsRound.Round(value, 4);
                    }
                    else
                    {
                        PressureControllerManualSmallControlValueString2 =
                            DecimalDigitsRound.Round(value, PressureControllerDigitDecimals);
                    }
                }
            }
        }

        private string _PressureControllerManualSmallControlValueString2;
        public string PressureControllerManualSmallControlValueString2
        {
            get { return _PressureControllerManualSmallControlValueString2; }
            set { SetPropertyValue(ref _PressureControllerManualSmallControlValueString2, value, () => PressureControllerManualSmallControlValueString2); }
        }

        private VolFlow _RealReferenceFlow = new VolFlow();
        public VolFlow RealReferenceFlow
        {

            get { return _RealReferenceFlow; }
            set
            {
                SetPropertyValue(ref _RealReferenceFlow, value, () => RealReferenceFlow);

                // Runs on every assignment, even when SetPropertyValue finds no change, and uses
                // the current FlowReferenceDataInputFormat. With the default "0.0000", a Value of
                // 1.23456 becomes "1.2346".
                RealReferenceFlowLiveString = RealReferenceFlow.Value.ToString(FlowReferenceDataInputFormat);
            }
        }

        private VolFlow _RealReferenceUUTFlow = new VolFlow();
        public VolFlow RealReferenceUUTFlow
        {
            get { return _RealReferenceUUTFlow; }
            set { SetPropertyValue(ref _RealReferenceUUTFlow, value, () => RealReferenceUUTFlow); }
        }

        private string _RealReferenceFlowLiveString;
        public string RealReferenceFlowLiveString
        {
            get { return _RealReferenceFlowLiveString; }
            set
            {
                SetPropertyValue(ref _RealReferenceFlowLiveString, value, () => RealReferenceFlowLiveString);
            }
        }



        private bool _IsShowStepPromptInfo = false;
        public bool IsShowStepPromptInfo
        {
            get { return _IsShowStepPromptInfo; }
            set
            {
                SetPropertyValue(ref _IsShowStepPromptInfo, value, () => IsShowStepPromptInfo);
            }
        }

        private string _StepPromptInfo;
        public string StepPromptInfo
        {
            get { return _StepPromptInfo; }
            set
            {
                SetPropertyValue(ref _StepPromptInfo, value, () => StepPromptInfo);
            }
        }


        public IDelegateCommand CloseStepPromptInfoCommand
        {
            get;
            private set;
        }


        public IDelegateCommand OpenTipImageCommand
        {
            get;
            private set;
        }

        public IDelegateCommand ConfirmFlowmeterDataInputCommand
        {
            get;
            private set;
        }
        public IDelegateCommand RedoFlowmeterCurrentPointCommand
        {
            get;
            private set;
        }
        #endregion
        /// <summary>
        /// Plain public field rather than a notifying property, so changing it raises no
        /// PropertyChanged.
        /// </summary>
        public bool IsSameRangeDifferentUnit = false;

        public GeneralTestProgramViewModel()
        {
            _View = "Cal2UI_PressureTestProgram_PressureRegulatorWithFlowmeterTestProgramStationView";
            // Copies the one-way round-trip setting from GlobalParam when the instance is created.
            IsOneWayReverseCalRoundTrip = GlobalParam.Instance.IsOneWayCalRoundTrip;
        }

        public override void InitializeTestProgram()
        {
            // Switches the shared test configuration away from the traditional model and turns on
            // station support before the station settings are built from TestConfiguration.
            TestConfiguration.UsingTraditionalModel = false;
            _View = "Cal2UI_PressureTestProgram_PressureRegulatorWithFlowmeterTestProgramStationView";
            IsSupportStation = true;
            // The station settings and the three commands are created before
            // base.InitializeTestProgram is called, so they already exist while the base
            // initialization runs.
            StationSetting = new PressureRegulatorWithFlowmeterStationModeConfigViewModel(IsGen2Recognizer, TestConfiguration);
            this.CloseStepPromptInfoCommand = new DelegateCommand(CloseStepPromptInfo);
            this.ConfirmFlowmeterDataInputCommand = new DelegateCommand(ConfirmFlowmeterDataInput);
            this.RedoFlowmeterCurrentPointCommand = new DelegateCommand(RedoFlowmeterCurrentPoint);
            IsShowCurrentUUTName = true;
            base.InitializeTestProgram();
        }


        protected override void On_SelectedDUTTestPanelPropertyChanged(object sender, RoutedPropertyChangedEventArgs<UUTTestPanelViewModelBase> e)
        {
            // The base handler runs first. Then the newly selected panel's Resolution2 becomes the
            // large second-range step and one tenth of it becomes the small step, e.g. Resolution2
            // 0.5 gives steps 0.5 and 0.05.
            base.On_SelectedDUTTestPanelPropertyChanged(sender, e);
            UUTTestPanelViewModelBase vm = e.NewValue;
            if (vm != null)
            {
                // Every selected panel is expected to carry a PressureRegulatorWithFlowmeterInfo
                // here, since Resolution2 is read straight from the cast result.
                PressureRegulatorWithFlowmeterInfo uutinfo = vm.UUTInfo as PressureRegulatorWithFlowmeterInfo;

                PressureControllerManualLargeControlValue2 = uutinfo.Resolution2;
                PressureControllerManualSmallControlValue2 = (uutinfo.Resolution2 / 10);
            }
        }

        /// <summary>
        /// Sends the current ReverseCalibationTargetPressureValue through the thread-based
        /// overload.
        /// </summary>
        private void AsyncExecuteManualControlPressure2()
        {
            AsyncExecuteManualControlPressure2(ReverseCalibationTargetPressureValue);
        }
        private void AsyncExecuteManualControlPressure2(double targetPressureValue)
        {
            // Each call starts a new thread. IsManualControlCommandSended acts as a busy flag: a
            // request that finds it cleared returns without sending. The caller has already
            // changed ReverseCalibationTargetPressureValue by then, so the next accepted step
            // starts from the updated value.
            new Thread(() =>
            {
                if (!IsManualControlCommandSended) return;
                try
                {
                    PressureRegulatorWithFlowmeterCalibrationProfile tmp = CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile;
                    IsManualControlCommandSended = false;

                    // When the global option is on, records how far the new target lies from the
                    // current set point, e.g. target 5 with set point 4.5 stores 0.5.
                    if (GlobalParam.Instance.IsAddManualControlPressureDiff)
                        ManualControlPressureDiff = targetPressureValue - CurrentSetPoint.SetPoint;

                    // The target number is given the unit of the profile's second range
                    // (Range2.Down.SUnit), so the step values are read in that unit.
                    Pressure p = new Pressure(targetPressureValue, tmp.Range2.Down.SUnit);
                    SetTargetPressure(p);
                }
                catch (Exception exp)
                {
                    // An exception here is logged on the worker thread; the finally still resets
                    // the flag.
                    Cal2Logger.Instance.Exception(exp);
                }
                finally
                {
                    IsManualControlCommandSended = true;
                }
            }).Start();
        }

        protected override void ManualControlPressureLargeDown()
        {
            if (CurrentCal == CalibrationType.High)
            {
                base.ManualControlPressureLargeDown();
            }
            else
            {
                // In non-High mode, the large step is subtracted and the result is passed through
                // MakeManualControlPressureInRange with the second-range limits, stored back and
                // sent. E.g. target 10 with large step 2 gives 8 before the range check.
                ReverseCalibationTargetPressureValue -= PressureControllerManualLargeControlValue2;
                ReverseCalibationTargetPressureValue = MakeManualControlPressureInRange(ReverseCalibationTargetPressureValue, ManualControlPressureMinimum2, ManualControlPressureMaximum2);
                AsyncExecuteManualControlPressure2(ReverseCalibationTargetPressureValue);
            }
        }

        protected override void ManualControlPressureLargeUp()
        {
            if (CurrentCal == CalibrationType.High)
            {
                base.ManualControlPressureLargeUp();
            }
            else
            {
                // Same sequence as the large step down, adding the large step instead, e.g. target
                // 10 with step 2 gives 12 before the range check.
                ReverseCalibationTargetPressureValue += PressureControllerManualLargeControlValue2;
                ReverseCalibationTargetPressureValue = MakeManualControlPressureInRange(ReverseCalibationTargetPressureValue, ManualControlPressureMinimum2, ManualControlPressureMaximum2);
                AsyncExecuteManualControlPressure2(ReverseCalibationTargetPressureValue);
            }
        }

        protected override void ManualControlPressureSmallDown()
        {
            if (CurrentCal == CalibrationType.High)
            {
                base.ManualControlPressureSmallDown();
            }
            else
            {
                // Subtracts the small step, which is one tenth of Resolution2 after a panel is
                // selected, then applies the range check and sends.
                ReverseCalibationTargetPressureValue -= PressureControllerManualSmallControlValue2;
                ReverseCalibationTargetPressureValue = MakeManualControlPressureInRange(ReverseCalibationTargetPressureValue, ManualControlPressureMinimum2, ManualControlPressureMaximum2);
                AsyncExecuteManualControlPressure2(ReverseCalibationTargetPressureValue);
            }
        }

        protected override void ManualControlPressureSmallUp()
        {
            if (CurrentCal == CalibrationType.High)
            {
                base.ManualControlPressureSmallUp();
            }
            else
            {
                // Adds the small step, then applies the same second-range check and sends the
                // result.
                ReverseCalibationTargetPressureValue += PressureControllerManualSmallControlValue2;
                ReverseCalibationTargetPressureValue = MakeManualControlPressureInRange(ReverseCalibationTargetPressureValue, ManualControlPressureMinimum2, ManualControlPressureMaximum2);
                AsyncExecuteManualControlPressure2(ReverseCalibationTargetPressureValue);
            }
        }

        public void AutoReadUUTValue()
        {
            // Shows the camera player, then has every panel read its value. Each entry of
            // UUTTestPanels is expected to be a PressureRegulatorWithFlowmeterTestPanelViewModel,
            // since the cast result is called directly.
            IsDisplayCameraPlayer = true;
            // With tapping enabled there are two readings: a first pass with the second argument
            // false, one tap through the first panel only, then a second pass with true. This
            // branch therefore needs at least one panel.
            if (CalibrationProfile.IsTapping)
            {
                //读示值
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    (UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).AutoReadValue(CalibrationProfile.IsTapping, false);
                }
                //敲击
                (UUTTestPanels[0] as PressureRegulatorWithFlowmeterTestPanelViewModel).AutoTapping();
                // Blocks the calling thread for 3000 ms between the tap and the second reading.
                Thread.Sleep(3000);

                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    (UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).AutoReadValue(CalibrationProfile.IsTapping, true);
                }
            }
            else
            {
                // Without tapping, a single pass with true is made.
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    (UUTTestPanels[i] as PressureRegulatorWithFlowmeterTestPanelViewModel).AutoReadValue(CalibrationProfile.IsTapping, true);
                }
            }
        }

        protected override bool BeforeCalibrationProcess()
        {
            // The base result is not used; this override returns true on every path. All the
            // device setup below runs only when exercise is enabled and CurrentCal is High.
            base.BeforeCalibrationProcess();
            if (CalibrationProfile.EnableExercise && CurrentCal == CalibrationType.High)
            {
                // The exercise tip image is opened before any device is touched.
                OpenExerciseTipImage();
                PressureRegulatorWithFlowmeterCalibrationProfile profile = CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile;
                if (profile != null)
                {
                    if (profile.IsAutoSwitchPressureModule)
                    {
                        // Module initialisation is tried only for a real run: not in test mode,
                        // and with a controller connection that is present, not virtual and
                        // online.
                        if (!SystemTestDevice.IsTestMode)
                        {
                            if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed && WorkingPressureController.CommInstance.Online)
                            {
                                if (WorkingPressureController.CommInstance is ISwitchPressureModule)
                                    (WorkingPressureController.CommInstance as ISwitchPressureModule).InitialPressureModuleMode();
                                // When control-module switching is allowed, the current module is
                                // read through IManualSwitchControlPressureModule, so the
                                // controller connection is expected to implement that interface as
                                // well.
                                if (IsAllowControllerSwitchControlModule)
                                    ControllerCurrentControlModule =
                                        (WorkingPressureController.CommInstance as IManualSwitchControlPressureModule).GetCurrentControlModuleInfo();
                            }
                        }
                    }
                }
                // Unlike the block above, this one needs only a non-virtual controller; test mode
                // and the online state are not checked.
                if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                {
                    // After a switch to the high-pressure module that reports success, the current
                    // module info is refreshed if module switching is allowed.
                    if ((CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile).IsAutoSwitchPressureModule
                        && WorkingPressureController.CommInstance is ISwitchPressureModule)
                    {
                        //压力选择为0高压才能打开高压
                        if (((WorkingPressureController.CommInstance) as ISwitchPressureModule).SwitchToHighPressureModule())
                        {
                            if (IsAllowControllerSwitchControlModule)
                                ControllerCurrentControlModule =
                                    (WorkingPressureController.CommInstance as IManualSwitchControlPressureModule).GetCurrentControlModuleInfo();
                        }
                    }
                    // When the high pressure gauge is calibrated, the controller is set to the
                    // unit of the profile's main range.
                    if (((CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile).IsCalibrateHighPressureGuage
                        && WorkingPressureController.CommInstance is IPressureController))
                    {
                        ((WorkingPressureController.CommInstance) as IPressureController).SetPressureControllerUnit(CalibrationProfile.Range.Unit.Name);
                    }
                }
                // The working reference gets the same unit only when it is a different device from
                // the controller, is a pressure gauge and is not virtual. A reference that is the
                // controller itself is covered by the controller step above.
                if (((CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile).IsCalibrateHighPressureGuage
                    && WorkingReference != null && WorkingPressureController != WorkingReference
                    && WorkingReference.CommInstance is IPressureGauge && !WorkingReference.CommInstance.IsVirtualed))
                {
                    (WorkingReference.CommInstance as IPressureGauge).SetPressureUnit(CalibrationProfile.Range.Unit.Name);
                }
            }
            return true;
        }
    }
}
