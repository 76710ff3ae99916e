/*
 * Holds the calculation-method, rounding, uncertainty and related option state for the calibration
 * settings screen. It also holds the actions that open management dialogs for temperature,
 * thermohygrometer and field-model data. Most members are bindable properties that store a backing
 * field through SetPropertyValue so the view is notified; a few read-only visibilities are instead
 * computed on each read. The dialog methods share one pattern: build a fresh management view
 * model, show it modally through _uiVisualizer and pass any exception to ExceptionHelper.
 * EditCalculationMethod is the one dialog whose result flows back: it reads per-device settings
 * from GlobalParam.Instance into parallel lists and, on confirmation, writes the edited values
 * back by matching definition names.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Business.ViewModels.SpaceTemperatureField;
using Cal2.Wpf.Business.Views;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Core.Services;
using TemperatureUUTCalLevelManagementViewModel = Cal2.Wpf.Business.Base.ViewModels.TemperatureUUTCalLevelManagementViewModel;
using TemperatureUUTCalParameterManagementViewModel = Cal2.Wpf.Business.Base.ViewModels.TemperatureUUTCalParameterManagementViewModel;
using TemperatureCompensatingCableManagementViewModel = Cal2.Wpf.Business.Base.ViewModels.TemperatureCompensatingCableManagementViewModel;

#endregion

namespace Cal2.Wpf.Modules.Settings.ViewModels
{
    public partial class CalibrationSettingViewModel : ModuleViewModel
    {
        /// <summary>
        /// Press Pressure Scanner accuracy-add accuracy
        /// </summary>
        public void PressureScannerAddAccuracy()
        {
            // The duplicate check runs before the positivity check, so a value already in the list
            // gets the "exists" warning even when it is zero or negative.
            // PressureScannerNewAccuracyValue must hold a value when this runs, because its .Value
            // is read first.
            if (PressureScannerAccuracyList.Contains(PressureScannerNewAccuracyValue.Value))
            {
                ACalMessageBox.ShowWarning(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_ACCURACY_EXIST"));
            }
            else if (PressureScannerNewAccuracyValue <= 0)
            {
                ACalMessageBox.ShowWarning(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ACCURACYSHOULDBEPOSITIVE"));
            }
            else
            {
                // The custom list is created lazily and so may be null until the first value is
                // added here. It receives only values added through this method, while the same
                // value also goes into PressureScannerAccuracyList below.
                if (PressureScannerCustomAccuracyList == null)
                    PressureScannerCustomAccuracyList = new ObservableCollection<double>();
                PressureScannerCustomAccuracyList.Add(PressureScannerNewAccuracyValue.Value);
                PressureScannerAccuracyList.Add(PressureScannerNewAccuracyValue.Value);
                // Instead of inserting at the right index, the list is copied, sorted ascending
                // and replaced with a new collection. For example {0.1, 0.5} plus a new 0.25
                // becomes a new collection {0.1, 0.25, 0.5}.
                var list = PressureScannerAccuracyList.ToList();
                list.Sort();
                PressureScannerAccuracyList = new ObservableCollection<double>(list);
                // The selection is assigned after the collection is replaced, so it names a value
                // present in the new sorted list; the entry row is then collapsed.
                PressureScannerSelectedAccuracy = PressureScannerNewAccuracyValue.Value;
                IsNewPressureScannerAccuracyVisible = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// These setters use the expression overload of SetPropertyValue, where the lambda is
        /// checked by the compiler, unlike the string-name overload used by properties such as
        /// TempUUTClassification.
        /// </summary>
        public string BloodPressureSimulatorOfCertificate
        {
            get { return _BloodPressureSimulatorOfCertificate; }
            set
            {
                SetPropertyValue(ref _BloodPressureSimulatorOfCertificate,
                    value,
                    () => BloodPressureSimulatorOfCertificate);
            }
        }

        public int BloodPressureSimulatorSetPointNumber
        {
            get { return _BloodPressureSimulatorSetPointNumber; }
            set
            {
                SetPropertyValue(ref _BloodPressureSimulatorSetPointNumber,
                    value,
                    () => BloodPressureSimulatorSetPointNumber);
            }
        }

        /// <summary>
        /// Commands have private setters, so only this class can assign them and bindings read
        /// whichever instance is set.
        /// </summary>
        public IDelegateCommand EditCalibrationPeriodCommand { get; private set; }

        public IDelegateCommand EditTempUUTCalLevelCommand { get; private set; }

        /// <summary>
        /// Temporary  UUT Classification
        /// </summary>
        public UUTClassification TempUUTClassification
        {
            get { return _TempUUTClassification; }
            set
            {
                // The string passed must match the property name exactly, since nothing checks it
                // at compile time; keep it in step if the property is renamed.
                SetPropertyValue(ref _TempUUTClassification, value, "TempUUTClassification");
            }
        }

        /// <summary>
        /// SelectedTemp UUTSubType
        /// </summary>
        public UUTType SelectedTempUUTSubType
        {
            get { return _SelectedTempUUTSubType; }
            set
            {
                SetPropertyValue(ref _SelectedTempUUTSubType, value, "SelectedTempUUTSubType");
            }
        }

        /// <summary>
        /// Is show EditTempCompensatingCable
        /// when can show, get the type value is temperautre thermal
        /// </summary>
        public Visibility IsShowEditTempCompensatingCable
        {
            get
            {
                // Computed on every read, with no backing field and no change notification here.
                // It is Visible when UUTTypeHelper reports the thermocouple type as contained,
                // Collapsed otherwise, and the view sees a change only when the binding reads it
                // again.
                return UUTTypeHelper.IsContain(UUTType.TempThermalCouple) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public IDelegateCommand EditTempCalParameterCommand { get; private set; }

        public IDelegateCommand EditTempCompensatingCableCommand { get; private set; }

        public IDelegateCommand EditMeasurementStandarCommand { get; private set; }

        public IDelegateCommand EditSystemPolicyCommand { get; private set; }
        public IDelegateCommand EditProfileParameterDisplayCommand { get; private set; }

        public void EditTempUUTCalLevel()
        {
            try
            {
                // A new management view model is created on each call, so nothing from an earlier
                // opening is carried over through this class.
                var tempCalLevelManager = new TemperatureUUTCalLevelManagementViewModel();
                var result = _uiVisualizer.ShowDialog("Cal2UI_Temperature_UUTCalLevel_Management_View",
                    tempCalLevelManager);
                // The true branch is empty, so confirming and cancelling behave the same here:
                // nothing in this view model changes after the dialog closes, whatever it returns.
                if (result.HasValue && result.Value)
                {
                }
            }
            catch (Exception ex)
            {
                // Exceptions from creating or showing the dialog go to ExceptionHelper instead of
                // reaching the command that invoked this method.
                ExceptionHelper.HandleException(ex);
            }
        }

        public void EditTempCalParameter()
        {
            try
            {
                // Same modal pattern as EditTempUUTCalLevel, with the calibration-parameter view
                // model and its view key.
                var tempCalParaManager = new TemperatureUUTCalParameterManagementViewModel();
                var result = _uiVisualizer.ShowDialog("Cal2UI_Temperature_UUTCalParameter_Management_View",
                    tempCalParaManager);
                if (result.HasValue && result.Value)
                {
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        public void EditTempCompensatingCable()
        {
            try
            {
                // Same modal pattern, for compensating cables; the matching button is governed by
                // IsShowEditTempCompensatingCable.
                var tempComCableManager = new TemperatureCompensatingCableManagementViewModel();
                var result = _uiVisualizer.ShowDialog("Cal2UI_Temperature_CompensatingCable_Management_View",
                    tempComCableManager);
                if (result.HasValue && result.Value)
                {
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        public IDelegateCommand EditTempFieldProbeTestSolutionsCommand { get; private set; }

        /// <summary>
        /// Field model management
        /// </summary>
        public IDelegateCommand EditFieldModelDiagramCommand { get; private set; }

        /// <summary>
        /// Maintenance space temperature field technology
        /// </summary>
        public void EditTempFieldTestSolutions()
        {
            try
            {
                // The view model is referred to by its full name in the LabDevices module
                // namespace rather than through a using directive.
                var testSolutionManager =
                    new Wpf.Modules.LabDevices.ViewModels.TempFieldProbe.TempFieldProbeGroupManagerViewModel();
                var result = _uiVisualizer.ShowDialog(
                    "Cal2UI_SpaceTemperatureField_TempFieldReferenceGroupManagerView",
                    testSolutionManager);
                if (result.HasValue && result.Value)
                {
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }


        /// <summary>
        /// Space temperature Field Model Diagram
        /// </summary>
        private void EditFieldModelDiagram()
        {
            try
            {
                var fieldModelManager = new FieldModelManagementViewModel();
                // Same modal pattern, with FieldModelManagementViewModel; the method is private,
                // so only code in this class can call it.
                var result = _uiVisualizer.ShowDialog("Cal2UI_Space_Temperature_Field_Model_Diagram_Management_View",
                    fieldModelManager);
                if (result.HasValue && result.Value)
                {
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Thermohygrograph -Cal Parameter management
        /// </summary>
        public IDelegateCommand EditThermohyCalParameterCommand { get; private set; }
        /// <summary>
        /// Thermohygrograph -Cal Parameter Edit
        /// </summary>
        public void EditThermohyCalParameter()
        {
            try
            {
                // Same modal pattern, with the thermohygrometer calibration-parameter view model;
                // the local name is reused from the temperature version.
                var tempCalParaManager = new ThermohygrometerUUTCalParameterManagementViewModel();
                var result = _uiVisualizer.ShowDialog("Cal2UI_Thermohygrometer_UUTCalParameter_Management_View",
                    tempCalParaManager);
                if (result.HasValue && result.Value)
                {

                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        /// Whether pelnorel visible
        /// </summary>
        public Visibility DefaultBizTypeVisibility
        {
            // Read-only and computed per read: Visible only when the product's Company equals one
            // specific CompanyName value, otherwise Collapsed.
            get { return ACalProductInfo.Company == CompanyName.Pelnorel ? Visibility.Visible : Visibility.Collapsed; }
        }
        /// <summary>
        /// Global calculation method
        /// </summary>
        public CalculationMethod CalculationMethod
        {
            get { return _CalculationMethod; }
            // EditCalculationMethod sets this back to DoNot after the dialog is confirmed with the
            // "calculationMethod" key.
            set { SetPropertyValue(ref _CalculationMethod, value, "CalculationMethod"); }
        }

        /// <summary>
        /// Not about tapped scale error calculation method
        /// </summary>
        public CalculationMethodAboutNotTappedReadingError CalculationMethodAboutNotTappedValue
        {
            get { return _CalculationMethodAboutNotTappedValue; }
            set
            {
                SetPropertyValue(ref _CalculationMethodAboutNotTappedValue, value, "CalculationMethodAboutNotTappedValue");
            }
        }

        /// <summary>
        /// Calculating different data ranges
        /// </summary>
        public CalculationMethodOfDifferentRanges CalculationMethodOfDiffRange
        {
            get { return _CalculationMethodOfDiffRange; }
            set
            {
                SetPropertyValue(ref _CalculationMethodOfDiffRange, value, "CalculationMethodOfDiffRange");
                // The check runs after the new value is stored. Choosing CombineCalculation clears
                // both 90–100% flags through their own setters, so the view is notified. This
                // happens on every assignment of CombineCalculation, even when it was already
                // selected. Only this setter clears them, and their setters accept true in any
                // mode.
                if (value == CalculationMethodOfDifferentRanges.CombineCalculation)
                {
                    RangeOf90To100PercentNotDownGradeCalculate = false;
                    PointAt90PercentWithinRangeOf90To100Percent = false;
                }
            }
        }

        /// <summary>
        /// 90% to 100% range of data not degrade the calculation of
        /// </summary>
        public bool RangeOf90To100PercentNotDownGradeCalculate
        {
            // Forced to false by CalculationMethodOfDiffRange whenever CombineCalculation is
            // assigned.
            get { return _RangeOf90To100PercentNotDownGradeCalculate; }
            set
            {
                SetPropertyValue(ref _RangeOf90To100PercentNotDownGradeCalculate,
                    value,
                    () => RangeOf90To100PercentNotDownGradeCalculate);
            }
        }

        /// <summary>
        /// 90% of the range of points from 90% to 100% of the range of data calculation
        /// </summary>
        public bool PointAt90PercentWithinRangeOf90To100Percent
        {
            // Forced to false together with RangeOf90To100PercentNotDownGradeCalculate when
            // CombineCalculation is assigned.
            get { return _PointAt90PercentWithinRangeOf90To100Percent; }
            set
            {
                SetPropertyValue(ref _PointAt90PercentWithinRangeOf90To100Percent,
                    value,
                    () => PointAt90PercentWithinRangeOf90To100Percent);
            }
        }

        /// <summary>
        /// Enable absolute value tapped change
        /// </summary>
        public bool EnableAbsoluteValueOfTappedChang
        {
            // This flag and the boolean settings that follow, through IsFoolCalibrationMode, are
            // plain stored values: each setter only stores and notifies, with no dependent logic
            // in this class.
            get { return _EnableAbsoluteValueOfTappedChang; }
            set
            {
                SetPropertyValue(ref _EnableAbsoluteValueOfTappedChang,
                  value,
                  () => EnableAbsoluteValueOfTappedChang);
            }
        }

        /// <summary>
        /// Enable positive error with plus sign
        /// </summary>
        public bool EnablePositiveErrorWithPlusSign
        {
            get { return _EnablePositiveErrorWithPlusSign; }
            set
            {
                SetPropertyValue(ref _EnablePositiveErrorWithPlusSign,
                  value,
                  () => EnablePositiveErrorWithPlusSign);
            }
        }

        /// <summary>
        /// Auto start test program
        /// </summary>
        public bool IsAutoStartTestProgram
        {
            get { return _IsAutoStartTestProgram; }
            set { SetPropertyValue(ref _IsAutoStartTestProgram, value, () => IsAutoStartTestProgram); }
        }

         /// <summary>
        /// Auto set pressure cal profile
        /// </summary>
        public bool AutoSetPressureCalProfile
        {
            get { return _AutoSetPressureCalProfile; }
            set { SetPropertyValue(ref _AutoSetPressureCalProfile, value, () => AutoSetPressureCalProfile); }
        }

        /// <summary>
        /// Is support export calculation process
        /// </summary>
        public bool IsSupportExportCalculationProcess
        {
            get { return _IsSupportExportCalculationProcess; }
            set { SetPropertyValue(ref _IsSupportExportCalculationProcess, value, "IsSupportExportCalculationProcess"); }
        }

        /// <summary>
        /// Whether to enable shared REF and CJC
        /// </summary>
        public bool IsEnableSharedREFAndCJC
        {
            get { return _IsEnableSharedREFAndCJC; }
            set { SetPropertyValue(ref _IsEnableSharedREFAndCJC, value, "IsEnableSharedREFAndCJC"); }
        }

        /// <summary>
        /// Whether to enable coefficient
        /// </summary>
        public bool IsEnableCoefficient
        {
            get { return _IsEnableCoefficient; }
            set { SetPropertyValue(ref _IsEnableCoefficient, value, "IsEnableCoefficient"); }
        }

        /// <summary>
        /// Whether enable Task grouping
        /// </summary>
        public bool IsGroupByTask
        {
            get { return _IsGroupByTask; }
            set { SetPropertyValue(ref _IsGroupByTask, value, "IsGroupByTask"); }
        }

        /// <summary>
        /// Whether to enable defaults to restore the current temperature during calibration
        /// </summary>
        public bool IsEnableTemperatureRecordResetDefault
        {
            get { return _IsEnableTemperatureRecordRestDefault; }
            set
            {
                SetPropertyValue(ref _IsEnableTemperatureRecordRestDefault, value, () => IsEnableTemperatureRecordResetDefault);
            }
        }

        /// <summary>
        /// Whether to allow task synchronization
        /// </summary>
        public bool IsEnableTaskSync
        {
            get { return _IsEnableTaskSync; }
            set { SetPropertyValue(ref _IsEnableTaskSync, value, () => IsEnableTaskSync); }
        }

        /// <summary>
        /// Automatically obtain reference standard parameters
        /// </summary>
        public bool IsAutoGetReferenceParameters
        {
            get { return _IsAutoGetReferenceParameters; }
            set { SetPropertyValue(ref _IsAutoGetReferenceParameters, value, () => IsAutoGetReferenceParameters); }
        }

        /// <summary>
        /// Fool calibration mode
        /// </summary>
        public bool IsFoolCalibrationMode
        {
            get { return _IsFoolCalibrationMode; }
            set
            {
                SetPropertyValue(ref _IsFoolCalibrationMode, value, "IsFoolCalibrationMode");
            }
        }

        /// <summary>
        /// Calibration of reference rounding rules for
        /// </summary>
        public ObservableCollection<DecimalDigitsRoundingOffMode> DecimalDigitsRoundingOffModes
        {
            get { return _DecimalDigitsRoundingOffModes; }
            set
            {
                SetPropertyValue(ref _DecimalDigitsRoundingOffModes,
                    value,
                    () => DecimalDigitsRoundingOffModes);
            }
        }

        /// <summary>
        /// Selected SetPoint DecimalDigits RoundingConfig
        /// </summary>
        public DecimalDigitsRoundingOffMode SelectedSetPointDecimalDigitsRoundingOffMode
        {
            // The selection is stored as given; this setter does not check that it is an item of
            // DecimalDigitsRoundingOffModes.
            get { return _SelectedSetPointDecimalDigitsRoundingOffMode; }
            set
            {
                SetPropertyValue(ref _SelectedSetPointDecimalDigitsRoundingOffMode,
                    value,
                    () => SelectedSetPointDecimalDigitsRoundingOffMode);
            }
        }

        /// <summary>
        /// Numerical symbol
        /// </summary>
        public ObservableCollection<NumericalSymbolType> NumericalSymbolTypes
        {
            get { return _NumericalSymbolTypes; }
            set
            {
                SetPropertyValue(ref _NumericalSymbolTypes,
                    value,
                    () => NumericalSymbolTypes);
            }
        }

        /// <summary>
        /// Selected numerical symbol type
        /// </summary>
        public NumericalSymbolType SelectedNumericalSymbolType
        {
            // Stored as given, without checking membership in NumericalSymbolTypes.
            get { return _SelectedNumericalSymbolType; }
            set
            {
                SetPropertyValue(ref _SelectedNumericalSymbolType,
                    value,
                    () => SelectedNumericalSymbolType);
            }
        }

        /// <summary>
        /// Whether to display save
        /// </summary>
        public bool IsShowSave
        {
            get { return _IsShowSave; }
            set { SetPropertyValue(ref _IsShowSave, value, "IsShowSave"); }
        }

        /// <summary>
        /// Whether to display reload
        /// </summary>
        public bool IsShowReload
        {
            get { return _IsShowReload; }
            set { SetPropertyValue(ref _IsShowReload, value, "IsShowReload"); }
        }

        /// <summary>
        /// Overrides the base hook and shows both Save and Reload unconditionally, with no
        /// permission check in this class.
        /// </summary>
        public override void SetAuthoritys()
        {
            IsShowSave = true;
            IsShowReload = true;
        }

        /// <summary>
        ///  Whether to display check uncertainty model
        /// </summary>
        public bool ShowCheckUncertaintyModel
        {
            // Turned on by TrialUncertainty when the trial dialog returns true.
            get { return _ShowCheckUncertaintyModel; }
            set
            {
                SetPropertyValue(ref _ShowCheckUncertaintyModel, value, () => ShowCheckUncertaintyModel);
            }
        }

        /// <summary>
        /// Whether to display trial uncertainty
        /// </summary>
        public bool IsShowTrialUncertainty
        {
            // Set to true by the Ctrl+Shift+P handler and set back to false after a trial dialog
            // returns true.
            get { return _IsShowTrialUncertainty; }
            set
            {
                SetPropertyValue(ref _IsShowTrialUncertainty, value, "IsShowTrialUncertainty");
            }
        }

        public IDelegateCommand ManageUncertaintyCommand { get; private set; }

        public IDelegateCommand TrialUncertaintyCommand { get; private set; }
        /// <summary>
        /// Manage uncertainty model
        /// </summary>
        private void ManageUncertainty()
        {
            try
            {
                object vm;
                // The uncertainty management view model is looked up by name through the service
                // locator rather than constructed here. If the locator has no entry for that name,
                // the method returns without showing anything.
                if (!ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate("Cal2_TemperatureUncertaintyManagementViewModel", out vm))
                    return;
                // The dialog result is not read; whatever the user does, this view model is left
                // unchanged.
                _uiVisualizer.ShowDialog("Cal2UI_Temperature_Uncertainty_Management_View", vm);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Trial uncertainty
        /// </summary>
        private void TrialUncertainty()
        {
            try
            {
                // The view and view model are built directly instead of through _uiVisualizer, so
                // the DataContext and close handling are wired by hand.
                var uncertainyVm = new ACalUncertaintyViewModel();
                var extensionView = new ACalTrialExtensionView();
                extensionView.DataContext = uncertainyVm;
                // Subscribing lets the view model close the window by raising CloseRequest. The
                // handler is removed once ShowDialog returns, so the view model keeps no reference
                // to the closed view.
                uncertainyVm.CloseRequest += extensionView.HandleCloseRequest;
                var result = extensionView.ShowDialog();
                uncertainyVm.CloseRequest -= extensionView.HandleCloseRequest;
                // ShowDialog returns bool?, so only an explicit true counts; false or null leaves
                // both flags as they were.
                if (result == true)
                {
                    IsShowTrialUncertainty = false;
                    ShowCheckUncertaintyModel = true;
                    RaisePropertyChanged("IsShowTrialUncertainty");
                }
            }
            catch (Exception)
            {
            }
        }
        public void KeyDownEvent(object sender, KeyEventArgs e)
        {
            // Checks the live keyboard state rather than e.Key, so the chord matches with either
            // Ctrl and either Shift held while P is down, whatever order they were pressed in. The
            // handler only ever sets the flag to true.
            if ((e.KeyboardDevice.IsKeyDown(Key.LeftCtrl) || e.KeyboardDevice.IsKeyDown(Key.RightCtrl))
                     && (e.KeyboardDevice.IsKeyDown(Key.LeftShift) || e.KeyboardDevice.IsKeyDown(Key.RightShift))
                     && e.KeyboardDevice.IsKeyDown(Key.P)
                    )
            {
                IsShowTrialUncertainty = true;
            }
        }

        /// <summary>
        /// Edit calculation method
        /// </summary>
        public IDelegateCommand EditCalculationMethodCommand { get; private set; }

        /// <summary>
        /// Edit ReferenceValue RoundingMethod Config
        /// </summary>
        public IDelegateCommand ReferenceValueRoundingMethodConfigCommand { get; private set; }

        /// <summary>
        /// Edit calculation method
        /// </summary>
        private void EditCalculationMethod(string key)
        {
            try
            {
                CalculationMethodManagementViewModel calculationMethodManagementVm = null;
                // The dialog receives the key and four lists. Index i in each value list pairs
                // with index i in the matching visibility list, so the getters below must keep one
                // device order.
                calculationMethodManagementVm = new CalculationMethodManagementViewModel(
                    key, GetCalculationMethodList(), GetCalculationMethodAboutNotTappedReadingErrorList(),
                    GetCalculationMethodVisibilityList(), GetCalculationMethodAboutNotTappedReadingErrorVisibilityList());
                var result =
                    _uiVisualizer.ShowDialog(
                        "CalculationMethodManagementView",
                        calculationMethodManagementVm);
                // ShowDialog returns bool?, and only an explicit true applies the edits, so
                // cancelling or closing leaves GlobalParam untouched.
                if (result.HasValue && result.Value)
                {
                    // With the literal on the left, a null key gives false instead of throwing,
                    // and the comparison is ordinal and case-sensitive. A key other than the two
                    // handled shows the dialog but writes nothing back.
                    if ("calculationMethod".Equals(key))
                    {
                        // The global setting is reset to DoNot before the per-device values are
                        // copied in, so after confirmation the chosen methods live only in the
                        // per-device entries of GlobalParam.
                        CalculationMethod = CalculationMethod.DoNot;
                        var calMethodDefList = calculationMethodManagementVm.CalculationMethodDefinitionList;
                        // Each definition is matched by Name against the dialog's name constants,
                        // and the fifteen branches cover the same devices as
                        // GetCalculationMethodList. A name matching none is skipped, and a
                        // repeated name lets the later entry win. For example, an entry named
                        // DIGITALPRESSUREGAUGE with method X sets
                        // GlobalParam.Instance.DigitalPressureGauge.CalculationMethod to X.
                        for (int i = 0; i < calMethodDefList.Count; i++)
                        {
                            var tempName = calMethodDefList[i].Name;
                            if (tempName == calculationMethodManagementVm.DIALPRESSUREGAUGE)
                                GlobalParam.Instance.DialPressureGauge.CalculationMethod =
                                    calMethodDefList[i].CalculationMethod;
                            else if (tempName == calculationMethodManagementVm.PRECISEDIALPRESSUREGAUGE)
                                GlobalParam.Instance.PrecisionPressureGauge.CalculationMethod =
                                    calMethodDefList[i].CalculationMethod;
                            else if (tempName == calculationMethodManagementVm.DIGITALPRESSUREGAUGE)
                                GlobalParam.Instance.DigitalPressureGauge.CalculationMethod =
                                        calMethodDefList[i].CalculationMethod;
                            else if (tempName == calculationMethodManagementVm.PRESSURETRANSMITTER)
                                GlobalParam.Instance.PressureTransmitter.CalculationMethod =
                                       calMethodDefList[i].CalculationMethod;
                            else if (tempName == calculationMethodManagementVm.PRESSURECONTROLLERS)
                                GlobalParam.Instance.PressureController.CalculationMethod =
                                       calMethodDefList[i].CalculationMethod;
                            else if (tempName == calculationMethodManagementVm.SPHYGMOMANOMETER)
                                GlobalParam.Instance.Sphygmomanometer.CalculationMethod =
                                     calMethodDefList[i].CalculationMethod;
                            else if (tempName == calculationMethodManagementVm.PRESSUREREGULATOR)
                                GlobalParam.Instance.PressureRegulator.CalculationMethod =
                                       calMethodDefList[i].CalculationMethod;
                            else if (tempName == calculationMethodManagementVm.PRESSUREREGULATORWITHFLOWMETER)
                                GlobalParam.Instance.PressureRegulatorWithFlowmeter.CalculationMethod =
                                    calMethodDefList[i].CalculationMethod;
                            else if (tempName == calculationMethodManagementVm.LOCOMOTIVEPRESSUREGAUGE)
                                GlobalParam.Instance.LocomotivePressureGauge.CalculationMethod =
                                       calMethodDefList[i].CalculationMethod;
                            else if (tempName == calculationMethodManagementVm.IPCONVERTERS)
                                GlobalParam.Instance.IPConverters.CalculationMethod =
                                     calMethodDefList[i].CalculationMethod;
                            else if (tempName == calculationMethodManagementVm.ANEROIDBAROMETER)
                                GlobalParam.Instance.AneroidBarometer.CalculationMethod =
                                     calMethodDefList[i].CalculationMethod;
                            else if (tempName == calculationMethodManagementVm.DIGITALBAROMETER)
                                GlobalParam.Instance.DigitalBarometer.CalculationMethod =
                                     calMethodDefList[i].CalculationMethod;
                            else if (tempName == calculationMethodManagementVm.ATMOSPHERICPRESSURESENSOR)
                                GlobalParam.Instance.AtmosphericPressureSensor.CalculationMethod =
                                     calMethodDefList[i].CalculationMethod;
                            else if (tempName == calculationMethodManagementVm.PRESSURESCANNER)
                                GlobalParam.Instance.PressureScanner.CalculationMethod =
                                     calMethodDefList[i].CalculationMethod;
                            else if (tempName == calculationMethodManagementVm.BLOODPRESSURESIMULATOR)
                                GlobalParam.Instance.BloodPressureSimulator.CalculationMethod =
                                     calMethodDefList[i].CalculationMethod;
                        }
                    }
                    else if ("calculationMethodAboutNotTappedValue".Equals(key))
                    {
                        // The same reset-then-copy pattern for the not-tapped reading error,
                        // covering only the five device kinds returned by
                        // GetCalculationMethodAboutNotTappedReadingErrorList.
                        CalculationMethodAboutNotTappedValue = CalculationMethodAboutNotTappedReadingError.DoNot;
                        var readingErrorDefinitionList = calculationMethodManagementVm.CalculationMethodAboutNotTappedReadingErrorDefinitionList;
                        for (int i = 0; i < readingErrorDefinitionList.Count; i++)
                        {
                            var tempName = readingErrorDefinitionList[i].Name;
                            if (tempName == calculationMethodManagementVm.DIALPRESSUREGAUGE)
                                GlobalParam.Instance.DialPressureGauge.CalculationMethodAboutNotTappedValue =
                                    readingErrorDefinitionList[i].CalculationMethodAboutNotTappedReadingError;
                            else if (tempName == calculationMethodManagementVm.PRECISEDIALPRESSUREGAUGE)
                                GlobalParam.Instance.PrecisionPressureGauge.CalculationMethodAboutNotTappedValue =
                                    readingErrorDefinitionList[i].CalculationMethodAboutNotTappedReadingError;
                            else if (tempName == calculationMethodManagementVm.PRESSUREREGULATOR)
                                GlobalParam.Instance.PressureRegulator.CalculationMethodAboutNotTappedValue =
                                    readingErrorDefinitionList[i].CalculationMethodAboutNotTappedReadingError;
                            else if (tempName == calculationMethodManagementVm.PRESSUREREGULATORWITHFLOWMETER)
                                GlobalParam.Instance.PressureRegulatorWithFlowmeter.CalculationMethodAboutNotTappedValue =
                                    readingErrorDefinitionList[i].CalculationMethodAboutNotTappedReadingError;
                            else if (tempName == calculationMethodManagementVm.LOCOMOTIVEPRESSUREGAUGE)
                                GlobalParam.Instance.LocomotivePressureGauge.CalculationMethodAboutNotTappedValue =
                                    readingErrorDefinitionList[i].CalculationMethodAboutNotTappedReadingError;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures while building the dialog or applying its results go to
                // ExceptionHelper. Values already written stay written, because the loops assign
                // straight into GlobalParam one entry at a time.
                ExceptionHelper.HandleException(ex);
            }
        }

        private List<CalculationMethod> GetCalculationMethodList()
        {
            // Reads the current per-device methods for fifteen devices in a fixed order. The order
            // must match GetCalculationMethodVisibilityList entry for entry, because the dialog
            // pairs the two by index.
            return new List<CalculationMethod>()
                       {
                           GlobalParam.Instance.DialPressureGauge.CalculationMethod,
                           GlobalParam.Instance.PrecisionPressureGauge.CalculationMethod,
                           GlobalParam.Instance.DigitalPressureGauge.CalculationMethod,
                           GlobalParam.Instance.PressureTransmitter.CalculationMethod,
                           GlobalParam.Instance.PressureController.CalculationMethod,
                           GlobalParam.Instance.Sphygmomanometer.CalculationMethod,
                           GlobalParam.Instance.PressureRegulator.CalculationMethod,
                           GlobalParam.Instance.PressureRegulatorWithFlowmeter.CalculationMethod,
                           GlobalParam.Instance.LocomotivePressureGauge.CalculationMethod,
                           GlobalParam.Instance.IPConverters.CalculationMethod,
                           GlobalParam.Instance.AneroidBarometer.CalculationMethod,
                           GlobalParam.Instance.DigitalBarometer.CalculationMethod,
                           GlobalParam.Instance.AtmosphericPressureSensor.CalculationMethod,
                           GlobalParam.Instance.PressureScanner.CalculationMethod,
                           GlobalParam.Instance.BloodPressureSimulator.CalculationMethod
                       };
        }

        private List<Visibility> GetCalculationMethodVisibilityList()
        {
            // Tile visibility for the same fifteen devices in the same order, read from this view
            // model's properties at the moment the dialog is opened.
            return new List<Visibility>()
            {
                this.DialPressureGaugeUcTileVisibility,
                this.PreciseDialPressureGaugeUcTileVisibility,
                this.DigitalPressureGaugeUcTileVisibility,
                this.PressureTransmitterUcTileVisibility,
                this.PressureControllerUcTileVisibility,
                this.SphygmomanometerUcTileVisibility,
                this.PressureRegulatorUcTileVisibility,
                this.PressureRegulatorWithFlowmeterUcTileVisibility,
                this.LocomotivePressureGaugeUcTileVisibility,
                this.IPConvertersUcTileVisibility,
                this.AneroidBarometerUcTileVisibility,
                this.DigitalBarometerUcTileVisibility,
                this.AtmosphericPressureSensorUcTileVisibility,
                this.PressureScannerUcTileVisibility,
                this.BloodPressureSimulatorUcTileVisibility
            };
        }

        private List<CalculationMethodAboutNotTappedReadingError> GetCalculationMethodAboutNotTappedReadingErrorList()
        {
            // Five devices only, in the order shared with
            // GetCalculationMethodAboutNotTappedReadingErrorVisibilityList.
            return new List<CalculationMethodAboutNotTappedReadingError>()
                       {
                           GlobalParam.Instance.DialPressureGauge.CalculationMethodAboutNotTappedValue,
                           GlobalParam.Instance.PrecisionPressureGauge.CalculationMethodAboutNotTappedValue,
                           GlobalParam.Instance.PressureRegulator.CalculationMethodAboutNotTappedValue,
                           GlobalParam.Instance.PressureRegulatorWithFlowmeter.CalculationMethodAboutNotTappedValue,
                           GlobalParam.Instance.LocomotivePressureGauge.CalculationMethodAboutNotTappedValue
                       };
        }

        private List<Visibility> GetCalculationMethodAboutNotTappedReadingErrorVisibilityList()
        {
            // The same five tile visibilities, paired by index with the reading-error list built
            // just above.
            return new List<Visibility>()
            {
                this.DialPressureGaugeUcTileVisibility,
                this.PreciseDialPressureGaugeUcTileVisibility,
                this.PressureRegulatorUcTileVisibility,
                this.PressureRegulatorWithFlowmeterUcTileVisibility,
                this.LocomotivePressureGaugeUcTileVisibility
            };
        }
    }
}
