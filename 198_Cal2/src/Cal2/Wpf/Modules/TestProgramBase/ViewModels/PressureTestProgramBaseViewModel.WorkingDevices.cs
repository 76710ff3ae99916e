/*
 * Manages the lab devices a pressure test program works with, as part of a partial view model.
 * Switchable measure modules are read from and switched on the working pressure controller's
 * communication instance. The working controller and reference are picked from the test solution
 * configuration. Setting WorkingReference or WorkingDynamicPressureHighSpeedAcquisitionModule
 * queues a refresh of the display name, logo, range and accuracy fields through the dispatcher
 * helpers. Parallel collector board settings are edited in a dialog and kept only on confirmation.
 * The dynamic high-speed acquisition module is resolved, checked against the test requirements and
 * initialized, with failures reported to the user as message boxes and a false result.
 */
using Cal2.MetrologyBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Threading;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase;
using PressureDefBase = Cal2.MetrologyBase.PressureRange;
using System.Collections.ObjectModel;
using Cal2.DataAccess.Config;
using System.Windows.Media.Imaging;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Core;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Core.Extensions;
using Cal2.Device.Base;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public abstract partial class PressureTestProgramBaseViewModel : TestProgramViewModelBase
    {
        #region Switchable Pressure Source
        /// <summary>
        /// Fills MeasureModuleList from the controller only when its communication instance
        /// implements IManualSwitchMeasurePressureModule; with no controller, no communication
        /// instance or another device type, the list becomes empty rather than null, so bindings
        /// always get a collection. CurrentMeasureModule is re-read from the device only when the
        /// module flagged as selected has a different Position from the one held now.
        /// </summary>
        private void ReadMeasureModuleList()
        {
            if (WorkingPressureController != null && WorkingPressureController.CommInstance != null 
                && WorkingPressureController.CommInstance is IManualSwitchMeasurePressureModule)
            {
                // The module list is read from the device itself, so a connection that is not
                // enabled is opened before the query.
                if (!WorkingPressureController.CommInstance.Enabled)
                {
                    WorkingPressureController.CommInstance.Open();
                }
                MeasureModuleList = new ObservableCollection<Cal2.MetrologyBase.SwitchableMeasureModuleInfo>((WorkingPressureController.CommInstance as IManualSwitchMeasurePressureModule).GetMeasureModulesInfo());
                if (MeasureModuleList != null)
                {
                    // The first module flagged IsSelected is taken; when none is flagged, mInfo is
                    // null and CurrentMeasureModule keeps its value.
                    SwitchableMeasureModuleInfo mInfo = MeasureModuleList.FirstOrDefault(m => m.IsSelected);

                    if (mInfo != null && mInfo.Position != CurrentMeasureModule.Position)
                    {
                        // The current module is asked of the device again rather than taken from
                        // mInfo, so the held value is what the device reports.
                        CurrentMeasureModule = (WorkingPressureController.CommInstance as IManualSwitchMeasurePressureModule).GetCurrentMeasureModuleInfo();
                    }
                }
            }
            else
            {
                MeasureModuleList = new ObservableCollection<SwitchableMeasureModuleInfo>();
            }
        }
        /// <summary>
        /// Opens the lab device editor for a switchable measure module, keyed by its serial number.
        /// A null module or an empty serial number does nothing. When no lab device record exists
        /// for that serial number, one is built from the module's name, serial number and range,
        /// and saved before the dialog opens. Any exception is passed to the global exception event
        /// with its message and level instead of being rethrown.
        /// </summary>
        private void EditMeasureModuleLabDevice(SwitchableMeasureModuleInfo pressureModule)
        {
            try
            {
                if (pressureModule != null && (!string.IsNullOrEmpty(pressureModule.SerialNumber)))
                {
                    LabDevice labDevice = Cal2.DataAccess.Config.LabDeviceDAO.GetLabDeviceByDeviceNo(pressureModule.SerialNumber);
                    if (labDevice == null)
                    {
                        // The module's name, serial number and range are copied into a
                        // PressureModuleInfo, which feeds both the device instance creation and
                        // the pressure range lookup below.
                        PressureModuleInfo pmInfo = new PressureModuleInfo() { SerialNumber = pressureModule.SerialNumber, Name = pressureModule.Name, Range = pressureModule.Range };
                        ConfigurableDevice device = new ConfigurableDevice();
                        labDevice = device.CreateExtenalPressureModuleInstance(pmInfo);
                        labDevice.DeviceName = pressureModule.Name;
                        labDevice.DeviceNo = pressureModule.SerialNumber;
                        labDevice.Model = pressureModule.Name;

                        // The ranges derived from the module info become the accuracy technical
                        // indicators of the new record.
                        List<PressureDefBase> pressureGaugeRanges = GetPressureRangeFromPressureModuleInfo(pmInfo);

                        // Indicators are filled before BuildXml so that the TechnicalSpecification
                        // stored with the record already contains them.
                        LabDeviceHelper.UpdateLabDeviceAccuracyTechnicalIndicator(ref labDevice, pressureGaugeRanges);
                        labDevice.TechnicalSpecification = labDevice.TechnicalIndicatorManager.BuildXml();

                        // The new record is saved before the editor opens, so it stays in the
                        // database even if the user cancels the dialog.
                        LabDeviceDAO.Save(labDevice);
                    }

                    NewLabDeviceViewModelV2 vm = new NewLabDeviceViewModelV2(labDevice);
                    vm.IsShowEditRecordButton = true;
                    // ShowView returns a nullable bool; only an explicit true counts as a
                    // confirmed edit.
                    var result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_SystemConfiguration_V2NewLabDeviceView", vm,View, MyWindow);

                    if (result.HasValue && result.Value)
                    {
                        // After a confirmed edit, listeners to the pressure technical
                        // specification are told it may have changed.
                        labDevice.RaisePressureTechnicalSpecificationPropertyChanged();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ExceptionHandler.RaiseExceptionCatchedEvent(ExceptionHelper.GetExceptionMessages(ex), ExceptionHelper.GetExceptionLevel(ex));                
            }
        }
        /// <summary>
        /// Hides the measure module picker and shows the list in the calibration controller panel
        /// first, whether or not a switch is then attempted. The switch is only asked for when the
        /// controller supports manual module switching and a module was given.
        /// </summary>
        private void SetMeasureModule(SwitchableMeasureModuleInfo pressureModule)
        {
            IsShowMeasureModuleList = false;
            IsCalibraionControllerPanelShowMeasureModuleList = true;
            if (WorkingPressureController != null && WorkingPressureController.CommInstance != null
                && WorkingPressureController.CommInstance is IManualSwitchMeasurePressureModule && pressureModule != null)
            {
                // SetMeasureModule reports success; on failure CurrentMeasureModule is left as it
                // was.
                if ((WorkingPressureController.CommInstance as IManualSwitchMeasurePressureModule).SetMeasureModule(pressureModule))
                {
                    // The 200 ms pause sits between the switch command and the read-back, so the
                    // device has that long to apply the switch before it is queried.
                    System.Threading.Thread.Sleep(200);
                    // The current module is read back from the device instead of assuming the
                    // requested one is now active.
                    CurrentMeasureModule = (WorkingPressureController.CommInstance as IManualSwitchMeasurePressureModule).GetCurrentMeasureModuleInfo();
                }
            }
        }
        #endregion

        #region Controller
        /// <summary>
        /// Scans the solution configs in order and stops at the first whose interface ID equals the
        /// simple type name of IPressureController. That config alone decides the result: if it has
        /// no devices, null is returned even when a later config has the same interface ID. Null is
        /// also returned when no config matches.
        /// </summary>
        public virtual ConfigurableDevice GetWorkingPressureController(CalibrationPointInfo calPoint = null)
        {
            // taken the first as working device
            foreach (var config in TestConfiguration.TestSolution.SolutionConfigs)
            {
                if (config.InterfaceInfo.InterfaceID.Equals(typeof(IPressureController).Name))
                {
                    if (config.InterfaceSolutionDevices == null || config.InterfaceSolutionDevices.Count == 0) return null;
                    return config.InterfaceSolutionDevices[0];
                }
            }

            return null;
        }

        public IDelegateCommand EditPressureControllerInfoCommand { get; private set; }

        /// <summary>
        /// The controller shown is edited through the shared lab device editor; the reference and
        /// the parallel collector use the same path.
        /// </summary>
        private void EditPressureControllerInfo()
        {
            EditLabDeviceInfo(WorkingPressureController);
        }

        #endregion

        #region Reference
        public IDelegateCommand EditPressureReferenceInfoCommand { get; private set; }
        
        /// <summary>
        /// Get or set reference logo picture.
        /// </summary>
        public BitmapImage ReferenceLogoPicture
        {
            get { return _ReferenceLogoPicture; }
            set
            {
                SetPropertyValue<BitmapImage>(ref _ReferenceLogoPicture, value, "ReferenceLogoPicture");
            }
        }
        /// <summary>
        /// Get or set reference name.
        /// </summary>
        public string ReferenceDeviceName
        {
            get { return _ReferenceDeviceName; }
            set
            {
                SetPropertyValue<string>(ref _ReferenceDeviceName, value, "ReferenceDeviceName");
            }
        }
        /// <summary>
        /// Get or set reference range.
        /// </summary>
        public string ReferenceRange
        {
            get { return _ReferenceRange; }
            set
            {
                SetPropertyValue<string>(ref _ReferenceRange, value, "ReferenceRange");
            }
        }
        /// <summary>
        /// Get or set reference accuracy.
        /// </summary>
        public string ReferenceAccuracy
        {
            get { return _ReferenceAccuracy; }
            set
            {
                SetPropertyValue<string>(ref _ReferenceAccuracy, value, "ReferenceAccuracy");
            }
        }
        /// <summary>
        /// Get or set working reference (will call PropertyChanged).
        /// </summary>
        public virtual ConfigurableDevice WorkingReference
        {
            // Besides storing the device, the setter queues a refresh of ReferenceDeviceName,
            // ReferenceLogoPicture, ReferenceRange and ReferenceAccuracy, even when the value did
            // not change.
            get { return _WorkingReference; }
            set
            {
                if (SetPropertyValue<ConfigurableDevice>(ref _WorkingReference, value, "WorkingReference"))
                {
                }

                try
                {
                    // The display fields are set inside the action passed to
                    // DispatcherBeginInvoke, not directly in the setter.
                    DispatcherBeginInvoke(new Action(() =>
                    {
                        // A null reference clears the name, range and accuracy to empty strings
                        // and the logo to null.
                        if (value == null)
                        {
                            ReferenceDeviceName = "";
                            ReferenceLogoPicture = null;
                            ReferenceRange = "";
                            ReferenceAccuracy = "";                            
                        }
                        else
                        {
                            // if pressure module is connected though RS485, it will get ExternalDevices
                            if (value.ExternalDevices != null && value.ExternalDevices.Count > 0)
                            {
                                // External devices take priority over inner devices and over the
                                // device's own info. The first device in the list whose
                                // communication instance exists, is not virtual and is an
                                // IPressureGauge supplies the display fields; when none qualifies,
                                // the fields keep their previous values.
                                ObservableCollection<ConfigurableDevice> refs = LabDeviceDAO.GetConfigurableDevices(new ObservableCollection<LabDevice>(value.ExternalDevices));
                                if (refs != null)
                                {
                                    foreach (ConfigurableDevice temp in refs)
                                    {
                                        if (temp.CommInstance != null && !temp.CommInstance.IsVirtualed && temp.CommInstance.AsOneTypeOf(typeof(IPressureGauge)))
                                        {
                                            ReferenceDeviceName = temp.DeviceName;
                                            ReferenceLogoPicture = temp.LogoPicture;
                                            // Range and accuracy come from LabDeviceInfo; when it
                                            // is null only the name and logo change and the old
                                            // range and accuracy stay.
                                            if (temp.LabDeviceInfo != null)
                                            {
                                                ReferenceRange = temp.LabDeviceInfo.PressureGauge_Range;
                                                ReferenceAccuracy = temp.LabDeviceInfo.PressureGauge_Accuracy;
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (!TestConfiguration.IsUsingSpecifiedReference && TestConfiguration.IsAddInnerModuleInfo && value.InnerDevices != null)
                            {
                                ObservableCollection<ConfigurableDevice> refs = LabDeviceDAO.GetConfigurableDevices(new ObservableCollection<LabDevice>(value.InnerDevices));
                                if (refs != null)
                                {
                                    foreach (ConfigurableDevice temp in refs)
                                    {
                                        if (temp.CommInstance != null && !temp.CommInstance.IsVirtualed && temp.CommInstance.AsOneTypeOf(typeof(IPressureGauge)))
                                        {
                                            ReferenceDeviceName = temp.DeviceName;
                                            ReferenceLogoPicture = temp.LogoPicture;
                                            if (temp.LabDeviceInfo != null)
                                            {
                                                ReferenceRange = temp.LabDeviceInfo.PressureGauge_Range;
                                                ReferenceAccuracy = temp.LabDeviceInfo.PressureGauge_Accuracy;
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // In the remaining cases the working reference describes itself,
                                // for example a standalone gauge with neither external nor inner
                                // devices.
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
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        private Boolean _IsVirtualReference;
        /// <summary>
        /// Use virtual reference
        /// </summary>
        public bool IsVirtualReference
        {
            get { return _IsVirtualReference; }
            set
            {
                SetPropertyValue<bool>(ref _IsVirtualReference, value, "IsVirtualReference");
            }
        }

        /// <summary>
        /// Whether isolated with panel relateds
        /// </summary>
        public bool IsShowReferencePanel
        {
            get { return _IsShowReferencePanel; }
            set
            {
                SetPropertyValue<bool>(ref _IsShowReferencePanel, value, "IsShowReferencePanel");
            }
        }

        /// <summary>
        /// Using manual input reference values.
        /// </summary>
        public bool IsManualInputReferenceValue
        {
            get { return _IsManualInputReferenceValue; }
            set
            {
                SetPropertyValue<bool>(ref _IsManualInputReferenceValue, value, "IsManualInputReferenceValue");                
            }
        }

        /// <summary>
        /// Get working reference.
        /// </summary>
        public virtual ConfigurableDevice GetWorkingPressureReferences(CalibrationPointInfo calPoint)
        {
            //taken the last as working device
            foreach (var config in TestConfiguration.TestSolution.SolutionConfigs)
            {
                if (config.InterfaceInfo.InterfaceID.Equals(typeof(IPressureGauge).Name))
                {
                    if (config.InterfaceSolutionDevices == null || config.InterfaceSolutionDevices.Count == 0) return null;
                    return config.InterfaceSolutionDevices.LastOrDefault();
                }
            }

            return null;
        }

        /// <summary>
        /// the best pressure gauge should be get in function: GetWorkingPressureReferences().
        /// </summary>
        private void EditPressureReferenceInfo()
        {
            ConfigurableDevice workingReference = GetWorkingPressureReferences(null);
            ConfigurableDevice workingController = GetWorkingPressureController(null);

            //if real selected Controller with built-in Gauge, must use inner pressure gauge object!
            if (workingReference.Equals(workingController))
            {
                if (!TestConfiguration.IsUsingSpecifiedReference && TestConfiguration.IsAddInnerModuleInfo && workingController.InnerDevices != null)
                {
                    // get reference info from Sequence table and set it to workingReference.
                    ObservableCollection<ConfigurableDevice> refs = LabDeviceDAO.GetConfigurableDevices(new ObservableCollection<LabDevice>(workingController.InnerDevices));
                    if (refs != null)
                    {
                        foreach (ConfigurableDevice temp in refs)
                        {
                            if (temp.CommInstance != null && !temp.CommInstance.IsVirtualed && temp.CommInstance.AsOneTypeOf(typeof(IPressureGauge)))
                            {
                                if (temp.CommInstance.AsOneTypeOf(typeof(IPressureGauge)))
                                {
                                    // HostDevice is read from workingReference before that
                                    // variable is reassigned; swapping the two lines would make
                                    // the gauge its own host.
                                    temp.CommInstance.HostDevice = workingReference.CommInstance;
                                    workingReference = temp;
                                    break;
                                }
                            }
                        }
                    }
                }
                else // 当不是使用控制器的内部压力计的时候，如果有配置表中的压力计，则设置为相应的配置表中
                {
                    // Here the controller's external devices are searched, with the same first
                    // non-virtual IPressureGauge rule as the inner branch.
                    if (workingReference != null && workingReference.ExternalDevices != null)
                    {
                        ObservableCollection<ConfigurableDevice> refs = LabDeviceDAO.GetConfigurableDevices(new ObservableCollection<LabDevice>(workingReference.ExternalDevices));
                        if (refs != null)
                        {
                            foreach (ConfigurableDevice temp in refs)
                            {
                                if (temp.CommInstance != null && !temp.CommInstance.IsVirtualed && temp.CommInstance.AsOneTypeOf(typeof(IPressureGauge)))
                                {
                                    temp.CommInstance.HostDevice = workingReference.CommInstance;
                                    workingReference = temp;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // When the reference is a separate device, its external devices are searched; a
                // gauge found there replaces it and is hosted by it.
                if (workingReference != null && workingReference.ExternalDevices != null)
                {
                    ObservableCollection<ConfigurableDevice> refs = LabDeviceDAO.GetConfigurableDevices(new ObservableCollection<LabDevice>(workingReference.ExternalDevices));
                    if (refs != null)
                    {
                        foreach (ConfigurableDevice temp in refs)
                        {
                            if (temp.CommInstance != null && !temp.CommInstance.IsVirtualed && temp.CommInstance.AsOneTypeOf(typeof(IPressureGauge)))
                            {
                                temp.CommInstance.HostDevice = workingReference.CommInstance;
                                workingReference = temp;
                                break;
                            }
                        }
                    }
                }
            }

            // The editor is opened for the substituted gauge if one was found, otherwise for the
            // reference from the solution config.
            EditLabDeviceInfo(workingReference);
            // Assigning after the editor closes makes the display fields reflect the device just
            // edited.
            WorkingReference = workingReference;
        }

        /// <summary>
        /// False when there is no reference, no communication instance or a virtual one; otherwise
        /// editing is allowed only while no calibration is running.
        /// </summary>
        public virtual bool CanEditReferencePressureGaugeInfo
        {
            get
            {
                if (WorkingReference == null || WorkingReference.CommInstance == null || WorkingReference.CommInstance.IsVirtualed) return false;
                return (!IsCalibratingStatus());
            }
        }
        #endregion

        #region Parallel Collector Board
        private ObservableCollection<ParallelCollectorBoardParameterViewModel> _ParallelCollectorBoardParameters;
        /// <summary>
        /// Get or Set information about parallel collector board and channel 
        /// </summary>
        public ObservableCollection<ParallelCollectorBoardParameterViewModel> ParallelCollectorBoardParameters
        {
            get { return _ParallelCollectorBoardParameters; }
            set
            {                
                SetPropertyValue<ObservableCollection<ParallelCollectorBoardParameterViewModel>>(ref _ParallelCollectorBoardParameters, value, "ParallelCollectorBoardParameters");
            }
        }

        /// <summary>
        /// Get or Set the working parallel collector board
        /// </summary>
        public ConfigurableDevice WorkingParallelCollector
        {
            get { return _WorkingParallelCollector; }
            set
            {
                if (SetPropertyValue<ConfigurableDevice>(ref _WorkingParallelCollector, value, "WorkingParallelCollector"))
                {
                }
            }
        }

        /// <summary>
        /// Get or Set whether show normal multimeter value panel
        /// </summary>
        public bool IsShowNormalMultimeterValuePanel
        {
            // The getter ignores the stored field and derives the value: the normal multimeter
            // panel shows only when neither the parallel collector nor the pressure multiplex
            // switch is enabled.
            get
            {
                return !EnabledParallelCollector && !EnabledPressureMultiplexSwitch;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsShowNormalMultimeterValuePanel, value, () => IsShowNormalMultimeterValuePanel);
            }
        }

        /// <summary>
        /// True when the multiplex switch is enabled and its device either does not implement
        /// IPressureSwitchOfChannelCount or does but has IsAutoGetChannelCount false.
        /// Short-circuiting means WorkingPressureMultiplexSwitch is only read when the switch is
        /// enabled. Example: enabled with IsAutoGetChannelCount true gives false; enabled with a
        /// device lacking that interface gives true.
        /// </summary>
        public bool IsShowMultiplexSwitchWithoutAutoChannel
        {
            get
            {
                return EnabledPressureMultiplexSwitch
                    && (!(WorkingPressureMultiplexSwitch.CommInstance is Cal2.Device.Interfaces.Pressure.IPressureSwitchOfChannelCount)
                     || !(WorkingPressureMultiplexSwitch.CommInstance as IPressureSwitchOfChannelCount).IsAutoGetChannelCount);
            }
        }

        private Boolean _EnabledParallelCollector;
        /// <summary>
        /// Get or Set whether to use parallel collector
        /// </summary>
        public bool EnabledParallelCollector
        {
            get { return _EnabledParallelCollector; }
            set
            {    
                // SetPropertyValue returning true marks a real change; only then is the dependent
                // panel flag re-announced, since its getter reads this value.
                if (SetPropertyValue<bool>(ref _EnabledParallelCollector, value, "EnabledParallelCollector"))
                {
                    RaisePropertyChanged(() => IsShowNormalMultimeterValuePanel);
                }
            }
        }

        /// <summary>
        /// Get or Set whether the testprogram will is locked for collecting
        /// </summary>
        public bool IsParallelCollectorLockedScreen
        {
            get { return _IsParallelCollectorLockedScreen; }
            set
            {
                SetPropertyValue<bool>(ref _IsParallelCollectorLockedScreen, value, "IsParallelCollectorLockedScreen");
            }
        }

        private Boolean _IsVirtualParallelCollector;
        /// <summary>
        /// Virtual parallel collector board.
        /// </summary>
        public bool IsVirtualParallelCollector
        {
            get { return _IsVirtualParallelCollector; }
            set
            {
                SetPropertyValue<bool>(ref _IsVirtualParallelCollector, value, "IsVirtualParallelCollector");
            }
        }

        public IDelegateCommand EditParallelCollectorInfoCommand { get; private set; }

        /// <summary>
        /// Edit parallel collector board information
        /// </summary>
        private void EditParallelCollectorInfo()
        {
            EditLabDeviceInfo(WorkingParallelCollector);
        }

        /// <summary>
        /// With the instrument recognizer enabled there is never a working parallel collector.
        /// Otherwise the first device in UsingSolutionDevices whose communication instance
        /// implements IParallelCollector is returned, or null if there is none.
        /// </summary>
        public virtual ConfigurableDevice GetWorkingParallelCollector()
        {
            if (EnabledInstrumentReconginer)
            {
                return null;
            }
            else
            {
                foreach (ConfigurableDevice temp in UsingSolutionDevices)
                {
                    if (temp.CommInstance is IParallelCollector)
                    {
                        return temp;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Counts panels that are not TDAP devices and lack a selected board or a selected channel;
        /// the check passes only when that count is zero. TDAP panels are exempt, and an empty
        /// panel list passes. Example: three panels, one TDAP with nothing selected and two with
        /// board and channel both selected, gives a count of 0 and true.
        /// </summary>
        private bool ValidParallelCollector()
        {
            int temp = UUTTestPanels.Count(uutPanel => !uutPanel.IsTDAPDevice && (uutPanel.SelectedParallelCollectorBoardParameterInfo == null || 
                                                                                  uutPanel.SelectedParallelCollectorChannelParameterInfo == null));
            return temp == 0;
        }

        /// <summary>
        /// Opens the board settings dialog on a copy of the current board parameters and replaces
        /// ParallelCollectorBoardParameters only when the dialog is confirmed. The copy is a new
        /// collection holding the same view model objects, and a null parameter list is passed on
        /// as null. WorkingParallelCollector must be set beforehand, because its CommInstance is
        /// read directly when the dialog view model is built.
        /// </summary>
        private void SetParallelCollector()
        {
            ObservableCollection<ParallelCollectorBoardParameterViewModel> boardParameters = new ObservableCollection<ParallelCollectorBoardParameterViewModel>();
            try
            {
                if (ParallelCollectorBoardParameters == null)
                {
                    boardParameters = null;
                }
                else
                {
                    // Items are added one by one into the fresh collection, so adding to or
                    // removing from the dialog's list does not touch the bound collection.
                    ParallelCollectorBoardParameters.ToList().ForEach(t => boardParameters.Add(t));
                }
            }
            catch { }

            ParallelCollectorBoardSettingsViewModel vm = new ParallelCollectorBoardSettingsViewModel(WorkingParallelCollector.CommInstance, 
                                                                                                     TestConfiguration.UUTType, 
                                                                                                     UUTTestPanels,                                                                  
                                                                                                     boardParameters);
            var result = ModuleManager.Instance.ShowView(_uiVisualizer, "ParallelCollectorBoardSettingsView", vm, View, MyWindow);
            // Only an explicit true result replaces the parameters, with the dialog's BoardList;
            // cancelling or closing keeps the previous collection.
            if (result.HasValue && result.Value)
            {
                // gui only can read, you can pass a arguement to set.
                ParallelCollectorBoardParameters = vm.BoardList;
            }
            else
            {
            }
        }

        #endregion Parallel Collector Board
        
        #region DynamicPressureHighSpeedAcquisitionModule
        /// <summary>
        /// Get whether is set device which contains DynamicPressureHighSpeedAcquisitionModule
        /// </summary>
        public virtual bool IsShowDynamicPressureHighSpeedAcquisitionModulePanel
        {
            // This base returns false; the member is virtual so a derived program can show the
            // panel.
            get
            {
                return false;
            }
        }

        private string _DynamicPressureHighSpeedAcquisitionModuleName;
        /// <summary>
        /// Get or set the display name of DynamicPressureHighSpeedAcquisitionModule
        /// </summary>
        public string DynamicPressureHighSpeedAcquisitionModuleName 
        {
            get { return _DynamicPressureHighSpeedAcquisitionModuleName; }
            set { SetPropertyValue<string>(ref _DynamicPressureHighSpeedAcquisitionModuleName, value, () => DynamicPressureHighSpeedAcquisitionModuleName); }
        }

        private BitmapImage _DynamicPressureHighSpeedAcquisitionModuleLogoPicture;
        /// <summary>
        /// Get or set the logo picture of DynamicPressureHighSpeedAcquisitionModule
        /// </summary>
        public BitmapImage DynamicPressureHighSpeedAcquisitionModuleLogoPicture
        {
            get { return _DynamicPressureHighSpeedAcquisitionModuleLogoPicture; }
            set { SetPropertyValue<BitmapImage>(ref _DynamicPressureHighSpeedAcquisitionModuleLogoPicture, value, () => DynamicPressureHighSpeedAcquisitionModuleLogoPicture); }
        }

        private string _DynamicPressureHighSpeedAcquisitionModuleRange;
        /// <summary>
        /// Get or set the range of DynamicPressureHighSpeedAcquisitionModule
        /// </summary>
        public string DynamicPressureHighSpeedAcquisitionModuleRange
        {
            get { return _DynamicPressureHighSpeedAcquisitionModuleRange; }
            set { SetPropertyValue<string>(ref _DynamicPressureHighSpeedAcquisitionModuleRange, value, () => DynamicPressureHighSpeedAcquisitionModuleRange); }
        }

        private Cal2.DomainModel.TestConfiguration.ConfigurableDevice _WorkingDynamicPressureHighSpeedAcquisitionModule;
        /// <summary>
        /// Get the working object of DynamicPressureHighSpeedAcquisitionModule
        /// </summary>
        public ConfigurableDevice WorkingDynamicPressureHighSpeedAcquisitionModule
        {
            get { return _WorkingDynamicPressureHighSpeedAcquisitionModule; }
            set
            {
                // Stores the module and then queues a refresh of its name, logo and range, whether
                // or not the value changed, in the same way as WorkingReference.
                SetPropertyValue<ConfigurableDevice>(ref _WorkingDynamicPressureHighSpeedAcquisitionModule, value, () => WorkingDynamicPressureHighSpeedAcquisitionModule);

                DispatcherBeginInvoke(new Action(() =>
                {
                    // A null module clears the name and range to empty strings and the logo to
                    // null.
                    if (value == null)
                    {
                        DynamicPressureHighSpeedAcquisitionModuleName = "";
                        DynamicPressureHighSpeedAcquisitionModuleLogoPicture = null;
                        DynamicPressureHighSpeedAcquisitionModuleRange = "";
                    }
                    else
                    {
                        DynamicPressureHighSpeedAcquisitionModuleName = value.DeviceName;
                        DynamicPressureHighSpeedAcquisitionModuleLogoPicture = value.LogoPicture;
                        // Without LabDeviceInfo only the name and logo are updated and the
                        // previous range stays.
                        if (value.LabDeviceInfo != null)
                        {
                            DynamicPressureHighSpeedAcquisitionModuleRange = value.LabDeviceInfo.PressureGauge_Range;
                            ReferenceAccuracy = value.LabDeviceInfo.PressureGauge_Accuracy;
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Get the working object of DynamicPressureHighSpeedAcquisitionModule
        /// </summary>
        /// <param name="calPoint">Calibration point</param>
        /// <returns>ConfigurableDevice</returns>
        public virtual ConfigurableDevice GetWorkingDynamicPressureHighSpeedAcquisitionModule(CalibrationPointInfo calPoint)
        {
            return null;
        }

        /// <summary>
        /// Resolves the module, stores it as the working module, and prepares it for the test. No
        /// module counts as success. A missing configuration, an empty panel list, a missing or
        /// non-gauge first UUT in adjustment mode, a missing calibration profile, unmet
        /// requirements or a failed initialization each show an error on the UI thread and return
        /// false. A MachineException is logged and gives false; other exceptions propagate to the
        /// caller.
        /// </summary>
        protected virtual bool InitializeDynamicPressureHighSpeedAcquisitionModule()
        {
            // Storing the resolved module here also triggers the display refresh queued by the
            // property setter.
            WorkingDynamicPressureHighSpeedAcquisitionModule = GetWorkingDynamicPressureHighSpeedAcquisitionModule(null);

            if (WorkingDynamicPressureHighSpeedAcquisitionModule == null)
                return true;

            try
            {
                // Both a null configuration and a program with no UUT panels are reported with the
                // same message.
                if (TestConfiguration == null || UUTTestPanels.Count == 0)
                {
                    DispatcherInvoke(new Action(() =>
                    {
                        ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_TESTCONFIGURATIONISNULL");
                    }));
                    return false;
                }

                //for initialize range : this is not UUT range;
                PressureDefBase unionRange = PressureDefBase.Empty;
                // In adjustment mode the range comes from GetAdjustmentRange, and the first UUT
                // panel must hold a PressureGaugeInfo; otherwise the union of profile ranges is
                // used, which needs a calibration profile.
                if (IsStartAdjustment)
                {
                    if (UUTTestPanels[0].UUTInfo == null || !(UUTTestPanels[0].UUTInfo is PressureGaugeInfo))
                    {
                        DispatcherInvoke(new Action(() =>
                        {
                            ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_DUTISNULL");
                        }));
                        return false;
                    }
                    unionRange = GetAdjustmentRange();
                }
                else
                {
                    if (CalibrationProfile == null)
                    {
                        DispatcherInvoke(new Action(() =>
                        {
                            ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_CALIBRATIONPROFILEISNULL");
                        }));
                        return false;
                    }
                    unionRange = GetProfileRangeUnionOnSolutionInit();
                }

                // The argument asks for both the gauge and the high-speed acquisition interfaces
                // and carries the global work mode, so the requirement check and the
                // initialization see the same request.
                DeviceInitializationArgument argue = new DeviceInitializationArgument()
                {
                    UUTPressureRange = unionRange,
                    UUTType = TestConfiguration.UUTType,
                    InterfaceTypes = new List<Type>() { typeof(IPressureGauge), typeof(IDynamicPressureHighSpeedAcquisitionModule) },
                    WorkMode = DomainModel.TestConfiguration.GlobalParam.Instance.WorkMode,
                };

                // A virtual module or one without a communication instance skips every device step
                // and still returns true, leaving the digit count untouched.
                if (WorkingDynamicPressureHighSpeedAcquisitionModule != null && WorkingDynamicPressureHighSpeedAcquisitionModule.CommInstance != null && !WorkingDynamicPressureHighSpeedAcquisitionModule.CommInstance.IsVirtualed)
                {
                    // In system test mode the requirement check, the initialization and the digit
                    // count are all skipped and the method succeeds.
                    if (SystemTestDevice.IsTestMode)
                    {
                        return true;
                    }

                    // Six decimals is the default; the lab data length replaces it only when above
                    // 4. Example: a data length of 8 gives 8, a data length of 3 or no value keeps
                    // 6.
                    int decimals = 6;
                    if (WorkingDynamicPressureHighSpeedAcquisitionModule.LabDeviceInfo != null
                        && WorkingDynamicPressureHighSpeedAcquisitionModule.LabDeviceInfo.PressureGauge_DataLength.HasValue
                        && WorkingDynamicPressureHighSpeedAcquisitionModule.LabDeviceInfo.PressureGauge_DataLength.Value > 4)
                    {
                        decimals = WorkingDynamicPressureHighSpeedAcquisitionModule.LabDeviceInfo.PressureGauge_DataLength.Value;
                    }

                    // Requirements are checked before InitializeDevice, so a module that does not
                    // meet them is never initialized.
                    if (!WorkingDynamicPressureHighSpeedAcquisitionModule.CommInstance.IsMeetTestRequirements(argue))
                    {
                        DispatcherInvoke(new Action(() =>
                        {
                            ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_DEVICEDOESNOTMEETTESTREQUIREMENTS");
                        }));
                        return false;
                    }

                    if (!WorkingDynamicPressureHighSpeedAcquisitionModule.CommInstance.InitializeDevice(argue))
                    {
                        // Each exception in the initialization exception's hierarchy is printed as
                        // the device name with sequence number, a line break and the exception
                        // message. If InitializeException is null, message is null and the
                        // concatenation below yields only the localized header followed by a line
                        // break.
                        string message = argue.InitializeException?.AsHierarchical(e => e.Children).ToString(
                            e => WorkingDynamicPressureHighSpeedAcquisitionModule.DeviceNameWithSequenceNumber + System.Environment.NewLine + e.Message, false);

                        string errorMessage = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INITIALIZEDEVICEFAILED") + System.Environment.NewLine + message;
                        DispatcherInvoke(new Action(() =>
                        {
                            ACalMessageBox.ShowError(errorMessage);
                        }));
                        return false;
                    }

                    // Four is the fallback digit count, kept when the module is not an
                    // IPressureGauge or reports an empty range.
                    int outDecimals = 4;
                    if (WorkingDynamicPressureHighSpeedAcquisitionModule.CommInstance is IPressureGauge)
                    {
                        (WorkingDynamicPressureHighSpeedAcquisitionModule.CommInstance as IPressureGauge).SetPressureUnit(unionRange.Unit.Name);
                        // The gauge is first set to the unit of the range chosen above; the range
                        // it reports is then converted to that unit before GetRoundDigits derives
                        // the displayed digits from the decimals worked out earlier.
                        PressureDefBase values = (WorkingDynamicPressureHighSpeedAcquisitionModule.CommInstance as IPressureGauge).GetPressureRange();
                        if (!values.IsEmpty())
                        {
                            values = values.ConvertTo(unionRange.Unit);
                            outDecimals = values.GetRoundDigits(decimals);
                        }
                    }
                    // The digit count is stored only on this real, non-test-mode path.
                    DynamicPressureHighSpeedAcquisitionModuleDigitDecimals = outDecimals;
                }

                return true;
            }
            catch (Cal2.Exceptions.MachineException ex)
            {
                // Only MachineException is caught here; it is logged and no message box is shown.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }
        #endregion DynamicPressureHighSpeedAcquisitionModule
    }
}
