/*
 * Holds the manual pressure control state of the test program view model and the handlers behind
 * its panels. A step button adds or subtracts the large or small step from
 * ReverseCalibationTargetPressureValue, clamps it to the manual limits and sends it to the
 * controller. The step sizes come from the selected UUT panel's gauge resolution. Control module
 * and range mode switching reach the device only when the working controller's CommInstance
 * implements the matching switch interface. Unconfirmed panels are tracked in panel order, and the
 * test solution's devices and its multimeter are set up before a test.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    /// <summary>
    /// Manual control of the working pressure controller (step buttons, control/measure module
    /// and range-mode switching), the panels it shows, and the devices of the test solution.
    /// </summary>
    public abstract partial class PressureTestProgramBaseViewModel
    {
        #region Commands

        /// <summary>
        /// Commands bound by the view; the private setters leave assignment to this class.
        /// </summary>
        public IDelegateCommand GetControllerControlModuleListCommand { get; private set; }

        public IDelegateCommand SetControllerControlModuleCommand { get; private set; }

        public IDelegateCommand GetControllerRangeModeListCommand { get; private set; }

        public IDelegateCommand SetControllerRangeModeCommand { get; private set; }

        public IDelegateCommand IsShowMeasureModuleListChangeCommand { get; private set; }

        public IDelegateCommand IsCalibraionControllerPanelShowMeasureModuleListChangeCommand { get; private set; }

        public IDelegateCommand EditMeasureModuleLabDeviceCommand { get; private set; }

        public IDelegateCommand SetMeasureModuleCommand { get; private set; }

        #endregion

        #region Panels

        /// <summary>
        /// 是否显示压力控制器面板
        /// </summary>
        public bool IsShowPressureControllerPanel
        {
            get { return _IsShowPressureControllerPanel; }
            set { SetPropertyValue(ref _IsShowPressureControllerPanel, value, () => IsShowPressureControllerPanel); }
        }

        /// <summary>
        /// 是否显示标准器面板
        /// </summary>
        public bool IsShowStandardInstrumentPanel
        {
            get { return _IsShowStandardInstrumentPanel; }
            set { SetPropertyValue(ref _IsShowStandardInstrumentPanel, value, () => IsShowStandardInstrumentPanel); }
        }

        /// <summary>
        /// 是否展开压力控制器面板
        /// </summary>
        public bool IsExpandPressureControllerPanel
        {
            get { return _IsExpandPressureControllerPanel; }
            set { SetPropertyValue(ref _IsExpandPressureControllerPanel, value, () => IsExpandPressureControllerPanel); }
        }

        /// <summary>
        /// 压力控制器是否为虚拟设备
        /// </summary>
        public bool IsVirtualPressureController
        {
            get { return _IsVirtualPressureController; }
            set { SetPropertyValue(ref _IsVirtualPressureController, value, () => IsVirtualPressureController); }
        }

        #endregion

        #region Manual control

        /// <summary>
        /// Cleared while a manual target is being sent and set again afterwards; a step pressed
        /// while it is false is dropped.
        /// </summary>
        public bool IsManualControlCommandSended
        {
            get { return _IsManualControlCommandSended; }
            set { SetPropertyValue(ref _IsManualControlCommandSended, value, () => IsManualControlCommandSended); }
        }

        /// <summary>
        /// 手动控压的目标压力值
        /// </summary>
        public double ReverseCalibationTargetPressureValue
        {
            get { return _ReverseCalibationTargetPressureValue; }
            // Holds the last target sent or about to be sent; the step methods read, change and
            // clamp it.
            set { SetPropertyValue(ref _ReverseCalibationTargetPressureValue, value, () => ReverseCalibationTargetPressureValue); }
        }

        /// <summary>
        /// 压力控制器手动控制功能控制值大值
        /// </summary>
        public double PressureControllerManualLargeControlValue
        {
            get { return _PressureControllerManualLargeControlValue; }
            set
            {
                // SetPropertyValue returns true only when the value changed, so the shown string
                // is rebuilt just then and keeps the digit count in force at that moment.
                if (SetPropertyValue(ref _PressureControllerManualLargeControlValue, value, () => PressureControllerManualLargeControlValue))
                {
                    // A digit count of -1 means no count is set, so the shown string falls back to
                    // 4 decimals.
                    PressureControllerManualLargeControlValueString = DecimalDigitsRound.Round(value, PressureControllerDigitDecimals == -1 ? 4 : PressureControllerDigitDecimals);
                }
            }
        }

        /// <summary>
        /// Text of the large step rounded for display; written by the large step's setter.
        /// </summary>
        public string PressureControllerManualLargeControlValueString
        {
            get { return _PressureControllerManualLargeControlValueString; }
            set { SetPropertyValue(ref _PressureControllerManualLargeControlValueString, value, () => PressureControllerManualLargeControlValueString); }
        }

        /// <summary>
        /// 压力控制器手动控制功能控制值小值
        /// </summary>
        public double PressureControllerManualSmallControlValue
        {
            get { return _PressureControllerManualSmallControlValue; }
            set
            {
                if (SetPropertyValue(ref _PressureControllerManualSmallControlValue, value, () => PressureControllerManualSmallControlValue))
                {
                    // Rounded with the same digit rule as the large step, and likewise only when
                    // the value changes.
                    PressureControllerManualSmallControlValueString = DecimalDigitsRound.Round(value, PressureControllerDigitDecimals == -1 ? 4 : PressureControllerDigitDecimals);
                }
            }
        }

        public string PressureControllerManualSmallControlValueString
        {
            get { return _PressureControllerManualSmallControlValueString; }
            set { SetPropertyValue(ref _PressureControllerManualSmallControlValueString, value, () => PressureControllerManualSmallControlValueString); }
        }

        /// <summary>
        /// Starts manual control from the current set point, with the steps of the selected panel.
        /// </summary>
        protected virtual void InitializeManualControlPressurePanel()
        {
            // The target starts at the set point so the first step moves from it; with no set
            // point the last target stays.
            if (CurrentSetPoint != null)
                ReverseCalibationTargetPressureValue = CurrentSetPoint.SetPoint;
            // A panel is picked only when none is selected; setting it runs the change handler,
            // which loads the steps. An empty panel list leaves it null.
            if (SelectedDUTTestPanel == null && UUTTestPanels != null)
                SelectedDUTTestPanel = UUTTestPanels.FirstOrDefault();
        }

        /// <summary>
        /// Keeps a manual target inside the limits; a value past a limit becomes the limit.
        /// </summary>
        protected double MakeManualControlPressureInRange(double value, double minimum, double maximum)
        {
            // Example with limits 0 and 100: 120 gives 100, -5 gives 0, 40 stays 40. The lower
            // limit is tested first, so if minimum exceeds maximum a low value still returns
            // minimum.
            if (value < minimum) return minimum;
            if (value > maximum) return maximum;
            return value;
        }

        protected virtual void ManualControlPressureLargeUp()
        {
            // The step is added, the sum clamped and written back, and the clamped value sent, so
            // the next press starts from the limit. Example: target 98, step 5, maximum 100 gives
            // 103, then 100, and 100 is sent. The unclamped sum is briefly the property value and
            // is notified before the clamp.
            ReverseCalibationTargetPressureValue += PressureControllerManualLargeControlValue;
            ReverseCalibationTargetPressureValue = MakeManualControlPressureInRange(ReverseCalibationTargetPressureValue, ManualControlPressureMinimum, ManualControlPressureMaximum);
            AsyncExecuteManualControlPressure(ReverseCalibationTargetPressureValue);
        }

        protected virtual void ManualControlPressureLargeDown()
        {
            // Example: target 3, step 5, minimum 0 gives -2, then 0, and 0 is sent.
            ReverseCalibationTargetPressureValue -= PressureControllerManualLargeControlValue;
            ReverseCalibationTargetPressureValue = MakeManualControlPressureInRange(ReverseCalibationTargetPressureValue, ManualControlPressureMinimum, ManualControlPressureMaximum);
            AsyncExecuteManualControlPressure(ReverseCalibationTargetPressureValue);
        }

        protected virtual void ManualControlPressureSmallUp()
        {
            // Same steps with the small step, a tenth of the gauge resolution when a gauge panel
            // is selected.
            ReverseCalibationTargetPressureValue += PressureControllerManualSmallControlValue;
            ReverseCalibationTargetPressureValue = MakeManualControlPressureInRange(ReverseCalibationTargetPressureValue, ManualControlPressureMinimum, ManualControlPressureMaximum);
            AsyncExecuteManualControlPressure(ReverseCalibationTargetPressureValue);
        }

        protected virtual void ManualControlPressureSmallDown()
        {
            // Example: target 0.5 with small step 0.001 gives 0.499, clamped only if below the
            // minimum.
            ReverseCalibationTargetPressureValue -= PressureControllerManualSmallControlValue;
            ReverseCalibationTargetPressureValue = MakeManualControlPressureInRange(ReverseCalibationTargetPressureValue, ManualControlPressureMinimum, ManualControlPressureMaximum);
            AsyncExecuteManualControlPressure(ReverseCalibationTargetPressureValue);
        }

        #endregion

        #region DUT panels

        /// <summary>
        /// The panels whose UUT value is not confirmed yet, in panel order.
        /// </summary>
        public ObservableCollection<UUTTestPanelViewModelBase> UnCollectDataDUTTestPanels
        {
            get { return _UnCollectDataDUTTestPanels; }
            set { SetPropertyValue(ref _UnCollectDataDUTTestPanels, value, () => UnCollectDataDUTTestPanels); }
        }

        /// <summary>
        /// The panel whose steps drive manual control; a change calls
        /// On_SelectedDUTTestPanelPropertyChanged.
        /// </summary>
        public UUTTestPanelViewModelBase SelectedDUTTestPanel
        {
            get { return _SelectedDUTTestPanel; }
            set
            {
                // The old panel is read before SetPropertyValue overwrites the field, so the event
                // arguments hold both. Assigning the already selected panel changes nothing and
                // reloads no steps.
                UUTTestPanelViewModelBase oldValue = _SelectedDUTTestPanel;
                if (SetPropertyValue(ref _SelectedDUTTestPanel, value, () => SelectedDUTTestPanel))
                {
                    On_SelectedDUTTestPanelPropertyChanged(this, new RoutedPropertyChangedEventArgs<UUTTestPanelViewModelBase>(oldValue, value));
                }
            }
        }

        /// <summary>
        /// Takes the manual steps from the selected panel's gauge: the large step is its
        /// resolution, the small step a tenth of it.
        /// </summary>
        protected virtual void On_SelectedDUTTestPanelPropertyChanged(object sender, RoutedPropertyChangedEventArgs<UUTTestPanelViewModelBase> e)
        {
            // A cleared selection or a UUT that isn't a PressureGaugeInfo leaves the steps
            // unchanged.
            UUTTestPanelViewModelBase vm = e.NewValue;
            PressureGaugeInfo uutInfo = vm == null ? null : vm.UUTInfo as PressureGaugeInfo;
            if (uutInfo != null)
            {
                // Example: resolution 0.01 gives a large step 0.01 and a small step 0.001; each
                // setter also rebuilds its display text.
                PressureControllerManualLargeControlValue = uutInfo.Resolution;
                PressureControllerManualSmallControlValue = uutInfo.Resolution / 10;
            }
        }

        /// <summary>
        /// Keeps UnCollectDataDUTTestPanels in step with the panels' confirmation.
        /// </summary>
        private void On_DUTTestPanel_IsConfirmUUTValuePropertyChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            // Only panels are handled; any other sender is ignored.
            UUTTestPanelViewModelBase panel = sender as UUTTestPanelViewModelBase;
            if (panel == null) return;
            // The collection is created on first use and changed only inside DispatcherInvoke.
            DispatcherInvoke(() =>
            {
                if (UnCollectDataDUTTestPanels == null)
                    UnCollectDataDUTTestPanels = new ObservableCollection<UUTTestPanelViewModelBase>();
                // Confirming removes the panel, which does nothing if it is absent. Clearing
                // inserts it once, at the count of listed panels that come before it in
                // UUTTestPanels, keeping UUTTestPanels order. Example: panels A, B, C, D with A
                // and D listed; B goes in at 1, giving A, B, D.
                if (e.NewValue)
                    UnCollectDataDUTTestPanels.Remove(panel);
                else if (!UnCollectDataDUTTestPanels.Contains(panel))
                    UnCollectDataDUTTestPanels.Insert(UnCollectDataDUTTestPanels.Count(p => UUTTestPanels.IndexOf(p) < UUTTestPanels.IndexOf(panel)), panel);
            });
        }

        private void SelectPreviousDUTTestPanel()
        {
            // IndexOf gives -1 when nothing is selected or the panel isn't in the list; then, and
            // at the first panel, nothing changes. UUTTestPanels must not be null.
            int index = UUTTestPanels.IndexOf(SelectedDUTTestPanel);
            if (index > 0)
                SelectedDUTTestPanel = UUTTestPanels[index - 1];
        }

        private void SelectNextDUTTestPanel()
        {
            // With no selection IndexOf is -1, which is below Count - 1 for a non-empty list, so
            // the first panel is selected; at the last panel or with no panels nothing changes.
            int index = UUTTestPanels.IndexOf(SelectedDUTTestPanel);
            if (index < UUTTestPanels.Count - 1)
                SelectedDUTTestPanel = UUTTestPanels[index + 1];
        }

        #endregion

        #region Controller modules and range modes

        /// <summary>
        /// Ranges of the working controller used in this run; they replace its range in the
        /// report's specification.
        /// </summary>
        public List<PressureRange> WorkingPressureControllerUsingRange
        {
            // Plain setters that raise no change notification, unlike the bound properties in this
            // class.
            get { return _WorkingPressureControllerUsingRange; }
            set { _WorkingPressureControllerUsingRange = value; }
        }

        /// <summary>
        /// Measure modules of the working controller used in this run.
        /// </summary>
        public List<SwitchableMeasureModuleInfo> WorkingPressureControllerUsingMeasureModules
        {
            get { return _WorkingPressureControllerUsingMeasureModules; }
            set { _WorkingPressureControllerUsingMeasureModules = value; }
        }

        /// <summary>
        /// External control modules the working controller uses in this run.
        /// </summary>
        public List<LabDevice> ControllerUsedExternalControlModules
        {
            get { return _ControllerUsedExternalControlModules; }
            set { _ControllerUsedExternalControlModules = value; }
        }

        /// <summary>
        /// 压力控器可控制量程切换
        /// </summary>
        public bool IsAllowControllerSwitchRangeMode
        {
            get { return _IsAllowControllerSwitchRangeMode; }
            set { SetPropertyValue(ref _IsAllowControllerSwitchRangeMode, value, () => IsAllowControllerSwitchRangeMode); }
        }

        /// <summary>
        /// 压力控制器量程切换模式列表
        /// </summary>
        public ObservableCollection<SwitchablePressureRangeMode> ControllerRangeModeList
        {
            get { return _ControllerRangeModeList; }
            set { SetPropertyValue(ref _ControllerRangeModeList, value, () => ControllerRangeModeList); }
        }

        /// <summary>
        /// 压控器可切换控制模块
        /// </summary>
        public bool IsAllowControllerSwitchControlModule
        {
            get { return _IsAllowControllerSwitchControlModule; }
            set { SetPropertyValue(ref _IsAllowControllerSwitchControlModule, value, () => IsAllowControllerSwitchControlModule); }
        }

        /// <summary>
        /// 压控器当前控制模块
        /// </summary>
        public SwitchableControlModuleInfo ControllerCurrentControlModule
        {
            get { return _ControllerCurrentControlModule; }
            set { SetPropertyValue(ref _ControllerCurrentControlModule, value, () => ControllerCurrentControlModule); }
        }

        /// <summary>
        /// Filled by GetControllerControlModuleList, which never leaves it null.
        /// </summary>
        public ObservableCollection<SwitchableControlModuleInfo> ControllerControlModuleList
        {
            get { return _ControllerControlModuleList; }
            set { SetPropertyValue(ref _ControllerControlModuleList, value, () => ControllerControlModuleList); }
        }

        /// <summary>
        /// 压力控制器可选附加测量功能
        /// </summary>
        public bool IsAllowSwitchMeasureModule
        {
            get { return _IsAllowSwitchMeasureModule; }
            set { SetPropertyValue(ref _IsAllowSwitchMeasureModule, value, () => IsAllowSwitchMeasureModule); }
        }

        /// <summary>
        /// 压控器当前选择模块
        /// </summary>
        public SwitchableMeasureModuleInfo CurrentMeasureModule
        {
            get { return _CurrentMeasureModule; }
            set { SetPropertyValue(ref _CurrentMeasureModule, value, () => CurrentMeasureModule); }
        }

        /// <summary>
        /// 压控器附加测量模块列表
        /// </summary>
        public ObservableCollection<SwitchableMeasureModuleInfo> MeasureModuleList
        {
            get { return _MeasureModuleList; }
            set { SetPropertyValue(ref _MeasureModuleList, value, () => MeasureModuleList); }
        }

        public bool IsShowMeasureModuleList
        {
            get { return _IsShowMeasureModuleList; }
            set { SetPropertyValue(ref _IsShowMeasureModuleList, value, () => IsShowMeasureModuleList); }
        }

        public bool IsCalibraionControllerPanelShowMeasureModuleList
        {
            get { return _IsCalibraionControllerPanelShowMeasureModuleList; }
            set { SetPropertyValue(ref _IsCalibraionControllerPanelShowMeasureModuleList, value, () => IsCalibraionControllerPanelShowMeasureModuleList); }
        }

        /// <summary>
        /// Rebuilds the control module list from the controller; empty when it can't switch.
        /// </summary>
        private void GetControllerControlModuleList()
        {
            // CommInstance is used only through IManualSwitchControlPressureModule. A missing
            // controller, or one without the interface, gives an empty list rather than null. Each
            // call replaces the collection with a new one.
            var controller = WorkingPressureController == null ? null : WorkingPressureController.CommInstance as IManualSwitchControlPressureModule;
            ControllerControlModuleList = controller == null
                ? new ObservableCollection<SwitchableControlModuleInfo>()
                : new ObservableCollection<SwitchableControlModuleInfo>(controller.GetControllerControlModulesInfo());
        }

        /// <summary>
        /// Switches the controller to the chosen control module and reads the current one back.
        /// </summary>
        private void SetControllerControlModule(SwitchableControlModuleInfo pressureModule)
        {
            var controller = WorkingPressureController == null ? null : WorkingPressureController.CommInstance as IManualSwitchControlPressureModule;
            // The module is read back only when the switch reports success, so on failure
            // ControllerCurrentControlModule keeps its value; the shown module is the device's
            // answer, not the argument.
            if (controller != null && pressureModule != null && controller.SetControllerControlModule(pressureModule))
            {
                ControllerCurrentControlModule = controller.GetCurrentControlModuleInfo();
            }
        }

        /// <summary>
        /// Rebuilds the range mode list from the controller; empty when it can't switch.
        /// </summary>
        private void GetControllerRangeModeList()
        {
            // Same pattern as the control module list, through
            // IManualSwitchPressureControllerRangeMode; an empty collection when switching isn't
            // possible.
            var controller = WorkingPressureController == null ? null : WorkingPressureController.CommInstance as IManualSwitchPressureControllerRangeMode;
            ControllerRangeModeList = controller == null
                ? new ObservableCollection<SwitchablePressureRangeMode>()
                : new ObservableCollection<SwitchablePressureRangeMode>(controller.GetRangeModeList());
        }

        private void SetControllerRangeMode(SwitchablePressureRangeMode rangeMode)
        {
            var controller = WorkingPressureController == null ? null : WorkingPressureController.CommInstance as IManualSwitchPressureControllerRangeMode;
            // A null mode or a controller without the interface is ignored, and no current mode is
            // read back after switching.
            if (controller != null && rangeMode != null)
            {
                controller.SetCurrentRangeMode(rangeMode);
            }
        }

        /// <summary>
        /// Opens the measure module list, read anew from the controller.
        /// </summary>
        private void IsShowMeasureModuleListChange()
        {
            // Only the shown flag differs from the calibration panel's opener; both read the list
            // through ReadMeasureModuleList.
            IsShowMeasureModuleList = true;
            ReadMeasureModuleList();
        }

        /// <summary>
        /// Opens the measure module list of the calibration controller panel, read anew from the
        /// controller.
        /// </summary>
        private void IsCalibraionControllerPanelShowMeasureModuleListChange()
        {
            IsCalibraionControllerPanelShowMeasureModuleList = true;
            ReadMeasureModuleList();
        }

        #endregion

        #region Solution devices

        /// <summary>
        /// 初始化设置设备方案对应的设备
        /// </summary>
        protected virtual void InitializeUsingSolutionDevices()
        {
            // TestConfiguration and its TestSolution must be set; devices are chosen for the
            // configuration's UUT type.
            UsingSolutionDevices = TestConfiguration.TestSolution.GetUsingSolutionDevices(TestConfiguration.UUTType);
            UsingMeasurementStandards = TestConfiguration.UsingMeasurementStandards;

            // Specified references are used only when at least one is present; otherwise the
            // working reference and the controller become the references, the controller only
            // when it is not the same device.
            if (TestConfiguration.IsUsingSpecifiedReference && TestConfiguration.UsingReferences != null && TestConfiguration.UsingReferences.Count > 0)
            {
                // MeasurementReferenceDeviceID is set only on this branch; the fallback leaves its
                // value as it was.
                UsingReferences = TestConfiguration.UsingReferences;
                MeasurementReferenceDeviceID = TestConfiguration.MeasurementReferenceDeviceID;
            }
            else
            {
                // Each run builds a new collection. Example: reference R and controller C give R
                // then C, and when the controller is R it is listed once. A device without
                // LabDeviceInfo is skipped.
                UsingReferences = new ObservableCollection<ConfigurableDevice>();
                if (WorkingReference != null && WorkingReference.LabDeviceInfo != null)
                    UsingReferences.Add(WorkingReference);
                if (WorkingPressureController != null && WorkingPressureController != WorkingReference && WorkingPressureController.LabDeviceInfo != null)
                    UsingReferences.Add(WorkingPressureController);
            }
        }

        /// <summary>
        /// Initializes the solution's multimeter. No multimeter, or a virtual one, never blocks a
        /// test.
        /// </summary>
        protected virtual bool InitializeMultimeter()
        {
            // The multimeter is chosen for the current set point, so it is looked up again on each
            // call.
            WorkingMultimeter = GetWorkingMultimeter(CurrentSetPoint);
            // A missing CommInstance also passes, like a missing or virtual multimeter.
            if (WorkingMultimeter == null || WorkingMultimeter.CommInstance == null || WorkingMultimeter.CommInstance.IsVirtualed) return true;

            // One argument object serves both the requirement check and the initialization, asking
            // for IMultimeter under the UUT type and the global work mode.
            DeviceInitializationArgument initArgs = new DeviceInitializationArgument()
            {
                UUTType = TestConfiguration.UUTType,
                InterfaceTypes = new List<Type>() { typeof(IMultimeter) },
                WorkMode = GlobalParam.Instance.WorkMode,
            };
            // The requirements are checked before initializing, so a device that fails them is
            // never initialized; each failure shows its resource error through DispatcherInvoke
            // and returns false.
            if (!WorkingMultimeter.CommInstance.IsMeetTestRequirements(initArgs))
            {
                DispatcherInvoke(() => ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_DEVICEDOESNOTMEETTESTREQUIREMENTS"));
                return false;
            }
            if (!WorkingMultimeter.CommInstance.InitializeDevice(initArgs))
            {
                DispatcherInvoke(() => ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_INITIALIZEDEVICEFAILED"));
                return false;
            }
            return true;
        }

        #endregion
    }
}
