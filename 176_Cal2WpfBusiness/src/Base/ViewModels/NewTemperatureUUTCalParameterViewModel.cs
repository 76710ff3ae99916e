/*
 * A WPF view model behind a dialog that creates or edits a stored temperature calibration
 * parameter profile for a unit under test, or edits a task's calibration settings without saving a
 * profile. Each of the three public constructors chains to the private one, which builds the
 * commands and lookup lists. Each then sets the UUT type, configuration, graduation sub types and
 * grade, whose setters call InitializeUUTParameter. For new profiles, that method copies the
 * settings of the best-matching saved profile from SavedCalParameterList (chosen by
 * GetSuitableUUTParameter). InitializeUUTParameterForCtor then aligns the settings with the lookup
 * lists and recomputes the IsShow flags the view binds to. OK either just closes (task mode) or
 * writes the selections into UUTParameter and saves it through
 * TemperatureUUTCalibrationParameterDAO; a PropertyObserver on the settings links sensor type to
 * electrical tolerance units and is released on close and on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using Cal2.Core;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Resx;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;
using Unit = Selbera.Domain.Unit;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;

namespace Cal2.Wpf.Business.Base.ViewModels
{
    /// <summary>
    /// Most IsShow flags are recomputed together in InitializeUUTParameterForCtor. The flags tied
    /// to the chosen type itself (temperature unit, control parameter, graduation type, grade) are
    /// set in the SelectedUUTType setter instead, so a new section flag has to go in whichever of
    /// the two matches what it depends on.
    /// </summary>
    public class NewTemperatureUUTCalParameterViewModel : ViewModel
    {
        /// <summary>
        /// Filled by MEF composition through the Import attribute and null until the container
        /// composes this instance; only EditCollectionMode uses it to show the collection mode
        /// selection dialog.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Created only when the channel collect difference section is shown, watching
        /// UUTParameter.CalibrationSetting; OK and Cancel unregister its sensor-type handler before
        /// closing, and Dispose disposes it.
        /// </summary>
        private PropertyObserver<TemperatureCalibrationSettings> propObserver;

        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }

        public IDelegateCommand AddParameterCommand { get; private set; }

        public IDelegateCommand RestoreDefaultSettingComand { get; private set; }

        public IDelegateCommand DeleteParameterCommand { get; private set; }

        public IDelegateCommand EditSTDCollectionModeCommand { get; private set; }

        /// <summary>
        /// Decides whether OKCommand can run; two cases pass: task mode (IsShowProfileInfo false)
        /// needs only a calibration setting, while profile mode also needs a non-empty profile
        /// Name.
        /// </summary>
        public bool CanSave
        {
            get
            {
                // In task mode no profile is saved, so a missing Name does not block OK here.
                if (!IsShowProfileInfo && UUTParameter != null && UUTParameter.CalibrationSetting != null) return true;

                // Profile mode: for example a profile named "" with settings fails, while a named
                // profile with settings passes.
                if (UUTParameter != null && !string.IsNullOrEmpty(UUTParameter.Name) && UUTParameter.CalibrationSetting != null) return true;
                return false;
            }
        }

        #region Private Property

        private bool _IsEnableUUTType = false;
        /// <summary>
        /// Set true only by the add constructor when no type was supplied, letting the user choose
        /// the type; otherwise the type stays fixed.
        /// </summary>
        public bool IsEnableUUTType
        {
            get { return _IsEnableUUTType; }
            set { SetPropertyValue(ref _IsEnableUUTType, value, "IsEnableUUTType"); }
        }

        private bool _IsEnbleUUTConfiguration = false;

        /// <summary>
        /// Set true only by the add constructor when no configuration was supplied, so the user can
        /// pick one.
        /// </summary>
        public bool IsEnbleUUTConfiguration
        {
            get { return _IsEnbleUUTConfiguration; }
            set { SetPropertyValue(ref _IsEnbleUUTConfiguration, value, "IsEnbleUUTConfiguration"); }
        }

        /// <summary>
        /// Returns a constant false; OK consults it before copying ParameterData into
        /// DefaultProfileData.
        /// </summary>
        public bool IsSystemOperation
        {
            get { return false; }
        }

        /// <summary>
        /// Dialog title, filled from the localized configuration string by the private constructor
        /// and again by the task settings constructor.
        /// </summary>
        public String Tiltle { get; set; }
        #endregion

        /// <summary>
        /// A profile counts as new while it is missing or has no ParameterID; only then does
        /// InitializeUUTParameter replace settings from saved profiles, and the SelectedUUTType
        /// setter passes this flag to GetDifferentialUUTProfile.
        /// </summary>
        public bool IsNew
        {
            get { return _UUTParameter == null || string.IsNullOrEmpty(_UUTParameter.ParameterID); }
        }

        #region UUT Calibration Parameter List

        private ObservableCollection<TemperatureUUTCalibrationParameter> _SavedCalParameterList;

        /// <summary>
        /// Loaded from TemperatureUUTCalibrationParameterDAO on first read; when the add
        /// constructor has already stored the caller's list in the backing field, that list is used
        /// and the DAO is not queried.
        /// </summary>
        public ObservableCollection<TemperatureUUTCalibrationParameter> SavedCalParameterList
        {
            get
            {
                if (_SavedCalParameterList == null)
                {
                    _SavedCalParameterList = TemperatureUUTCalibrationParameterDAO.GetData();
                }

                return _SavedCalParameterList;
            }
        }
        #endregion UUT Calibration Parameter List

        #region UUT Calibration Parameter

        private TemperatureUUTCalibrationParameter _UUTParameter;

        /// <summary>
        /// The profile being edited; every settings change in the dialog goes into its
        /// CalibrationSetting, and OK saves this object in profile mode.
        /// </summary>
        public TemperatureUUTCalibrationParameter UUTParameter
        {
            get { return _UUTParameter; }
            set
            {
                SetPropertyValue(ref _UUTParameter, value, "UUTParameter");
            }
        }

        private TemperatureCalibrationParameter _Parameter;
        /// <summary>
        /// The entry of CalibrationSetting.Parameters currently shown for editing; when temperature
        /// ranges are off, OK replaces the whole Parameters list with just this entry.
        /// </summary>
        public TemperatureCalibrationParameter Parameter
        {
            get { return _Parameter; }
            set { SetPropertyValue(ref _Parameter, value, "Parameter"); }
        }
        #endregion

        #region Basic Parameter Source

        /// <summary>
        /// True by default; the task settings constructor sets it false, which makes
        /// InitializeUUTParameter return at once, hides graduation type and grade (their getters
        /// AND with this flag), relaxes CanSave and makes OK close without saving.
        /// </summary>
        public bool IsShowProfileInfo
        {
            get { return _IsShowProfileInfo; }
            set { SetPropertyValue(ref _IsShowProfileInfo, value, "IsShowProfileInfo"); }
        }

        private bool _IsShowProfileInfo = true;

        /// <summary>
        /// Passed in by the task settings constructor and only stored here for the view to bind to.
        /// </summary>
        public bool DisabledModifiedBasicParameter
        {
            get { return _DisabledModifiedBasicParameter; }
            set { SetPropertyValue(ref _DisabledModifiedBasicParameter, value, () => DisabledModifiedBasicParameter); }
        }

        private bool _DisabledModifiedBasicParameter = false;
        #endregion

        #region UUT Type

        private ObservableCollection<UUTType> _UUTTypeList;

        public ObservableCollection<UUTType> UUTTypeList
        {
            set { SetPropertyValue(ref _UUTTypeList, value, "UUTTypeList"); }
            get { return _UUTTypeList; }
        }

        private UUTType _SelectedUUTType;

        /// <summary>
        /// On a change to a non-null type, this setter recomputes type-dependent flags, rebuilds
        /// the sub type and configuration lists, resets grade and selection, then refreshes the
        /// parameters. Selecting a configuration, clearing sub types and setting a grade can each
        /// call InitializeUUTParameter through their own setters, so new profiles may be refilled
        /// several times before the final call below.
        /// </summary>
        public UUTType SelectedUUTType
        {
            set
            {
                // The body runs only when SetPropertyValue reports a change, so re-selecting the
                // same type rebuilds nothing; a null type is stored but changes no other state.
                if (SetPropertyValue(ref _SelectedUUTType, value, "SelectedUUTType"))
                {
                    if (value != null)
                    {
                        // Read from the type's own test items; InitializeUUTParameterForCtor may
                        // later force the switch flag back to false.
                        IsContainTemperatureSwitchTestItem = value.IsContainTemperatureSwitchTestItem();
                        IsContainTemperatureIndicatorTestItem = value.IsContainTemperatureIndicatorTestItem();
                        // The multiplex channel switch type hides both the temperature unit and
                        // the control parameter section; every other type shows both.
                        if (value.UUTTypeID == UUTTypeConstant.T_MULTIPLEX_CHANNEL_SWITCH)
                        {
                            IsShowTemperatureUnit = false;
                        }
                        else
                        {
                            IsShowTemperatureUnit = true;
                        }
                        if (value.UUTTypeID == UUTTypeConstant.T_MULTIPLEX_CHANNEL_SWITCH)
                        {
                            IsShowControlParameter = false;
                        }
                        else
                        {
                            IsShowControlParameter = true;
                        }


                        // The type's sub types become the graduation choices offered in the view.
                        GraduationTypeList = value.SubUUTTypeList;
                        // Keyed by sub type Name, so two sub types with the same Name would make
                        // Dictionary.Add throw.
                        var dicts = new Dictionary<string, object>();
                        if (GraduationTypeList != null
                            && GraduationTypeList.Count > 0)
                        {
                            // All is used only to walk the list: the lambda always returns true,
                            // so every sub type is added.
                            GraduationTypeList.All(uutType =>
                            {
                                dicts.Add(uutType.Name, uutType);
                                return true;
                            });

                            IsShowGraduationType = true;
                        }
                        else
                        {
                            IsShowGraduationType = false;
                        }
                        // Always replaced, with an empty dictionary when the type has no sub
                        // types.
                        BindingGraduationTypeList = dicts;
                        // Resets the selection to a new empty dictionary; its setter then calls
                        // InitializeUUTParameter with no sub types selected, which drops the sub
                        // type tiers in GetSuitableUUTParameter.
                        SelectedBindingGraduationTypeList = new Dictionary<string, object>();

                        // The configurations for the new type come from UUTProfileDAO, which also
                        // receives this view model's IsNew flag.
                        UUTConfigurationList =
                            new ObservableCollection<UUTConfiguration>(
                                UUTProfileDAO.GetDifferentialUUTProfile(value, IsNew));

                        // Picking the first configuration triggers InitializeUUTParameter through
                        // its setter; with an empty list the previously selected configuration
                        // stays selected.
                        if (UUTConfigurationList != null
                            && UUTConfigurationList.Count > 0)
                            SelectedUUTConfiguration = UUTConfigurationList[0];

                        // Glass liquid thermometers get the grade list with its first grade
                        // selected and shown; any other type gets the Unknow grade and hides the
                        // grade selector.
                        if (value.UUTTypeID == UUTTypeConstant.T_GLASS_LIQUID_THERMOMETER)
                        {
                            TemperatureUUTGradeList = GlassLiquidThermometerCalibrationLevel.GetAllTypes();
                            SelectedTemperatureUUTGrade = TemperatureUUTGradeList[0];
                            IsShowTemperatureUUTGrade = true;
                        }
                        else
                        {
                            SelectedTemperatureUUTGrade = GlassLiquidThermometerCalibrationLevel.Unknow;
                            IsShowTemperatureUUTGrade = false;
                        }
                        // Final refresh after the configuration, sub types and grade are all in
                        // place, since the setter-triggered refreshes above ran with only part of
                        // the new selection applied.
                        InitializeUUTParameter();
                    }
                }
            }
            get { return _SelectedUUTType; }
        }

        #endregion UUT Type

        #region UUT SubType GraduationType

        private bool _IsShowGraduationType;
        /// <summary>
        /// Visible only when the type has sub types and profile information is shown.
        /// </summary>
        public bool IsShowGraduationType
        {
            get { return _IsShowGraduationType && IsShowProfileInfo; }
            set { SetPropertyValue(ref _IsShowGraduationType, value, "IsShowGraduationType"); }
        }

        private ObservableCollection<UUTType> _GraduationTypeList;

        public ObservableCollection<UUTType> GraduationTypeList
        {
            get { return _GraduationTypeList; }
            set { SetPropertyValue(ref _GraduationTypeList, value, "GraduationTypeList"); }
        }

        private Dictionary<string, object> _BindingGraduationTypeList;

        /// <summary>
        /// Name-to-UUTType map of the offered sub types; values are held as object and cast back to
        /// UUTType by SubTypeIDList and OK.
        /// </summary>
        public Dictionary<string, object> BindingGraduationTypeList
        {
            get { return _BindingGraduationTypeList; }
            set { SetPropertyValue(ref _BindingGraduationTypeList, value, "BindingGraduationTypeList"); }
        }

        private Dictionary<string, object> _SelectedBindingGraduationTypeList;

        /// <summary>
        /// A changed, non-null selection makes InitializeUUTParameter look again for a matching
        /// saved profile; assigning null stores it without refreshing.
        /// </summary>
        public Dictionary<string, object> SelectedBindingGraduationTypeList
        {
            get { return _SelectedBindingGraduationTypeList; }
            set
            {
                if (SetPropertyValue(ref _SelectedBindingGraduationTypeList, value, "SelectedBindingGraduationTypeList"))
                {
                    if (value != null)
                    {
                        InitializeUUTParameter();
                    }
                }
            }
        }

        /// <summary>
        /// 选中的SubUUTTypeID列表
        /// </summary>
        private string SubTypeIDList
        {
            // Joins the selected sub type IDs with commas in the dictionary's enumeration order,
            // e.g. sub types 12 and 15 give "12,15"; a null or empty selection gives an empty
            // string. GetSuitableUUTParameter compares this text exactly, so the same IDs in
            // another order do not match.
            get
            {

                if (SelectedBindingGraduationTypeList == null ||
                    SelectedBindingGraduationTypeList.Count == 0) return string.Empty;

                var list = SelectedBindingGraduationTypeList.Values.Select(t => (t as UUTType).UUTTypeID.ToString()).ToList();


                return string.Join(",", list);
            }
        }

        private string _SelectedGraduationTypeText;

        public string SelectedGraduationTypeText
        {
            set
            {
                SetPropertyValue(ref _SelectedGraduationTypeText, value, "SelectedGraduationTypeText");
            }
            get { return _SelectedGraduationTypeText; }
        }


        #endregion UUT SubType  GraduationType

        #region UUT Configuration

        private ObservableCollection<UUTConfiguration> _UUTConfigurationList;

        public ObservableCollection<UUTConfiguration> UUTConfigurationList
        {
            set { SetPropertyValue(ref _UUTConfigurationList, value, "UUTConfigurationList"); }
            get { return _UUTConfigurationList; }
        }

        private UUTConfiguration _SelectedUUTConfiguration;

        /// <summary>
        /// Every change triggers InitializeUUTParameter, which acts only for new profiles in
        /// profile mode; the configuration also decides most section flags in
        /// InitializeUUTParameterForCtor.
        /// </summary>
        public UUTConfiguration SelectedUUTConfiguration
        {
            set
            {
                if (SetPropertyValue(ref _SelectedUUTConfiguration, value, "SelectedUUTConfiguration"))
                    InitializeUUTParameter();
            }
            get { return _SelectedUUTConfiguration; }
        }

        #endregion UUT Configuration

        #region TemperatureUUTGrade

        private bool _IsShowTemperatureUUTGrade;
        /// <summary>
        /// Shown only for glass liquid thermometer types and only while profile information is
        /// shown.
        /// </summary>
        public bool IsShowTemperatureUUTGrade
        {
            get { return _IsShowTemperatureUUTGrade && IsShowProfileInfo; }
            set { SetPropertyValue(ref _IsShowTemperatureUUTGrade, value, "IsShowTemperatureUUTGrade"); }
        }

        private List<GlassLiquidThermometerCalibrationLevel> _TemperatureUUTGradeList;
        public List<GlassLiquidThermometerCalibrationLevel> TemperatureUUTGradeList
        {
            get { return _TemperatureUUTGradeList; }
            set { SetPropertyValue(ref _TemperatureUUTGradeList, value, "TemperatureUUTGradeList"); }
        }

        private GlassLiquidThermometerCalibrationLevel _SelectedTemperatureUUTGrade;
        /// <summary>
        /// A changed grade triggers InitializeUUTParameter; the grade's ID is part of the strictest
        /// match in GetSuitableUUTParameter.
        /// </summary>
        public GlassLiquidThermometerCalibrationLevel SelectedTemperatureUUTGrade
        {
            get { return _SelectedTemperatureUUTGrade; }
            set
            {
                if (SetPropertyValue(ref _SelectedTemperatureUUTGrade, value, "SelectedTemperatureUUTGrade")) InitializeUUTParameter();
            }
        }

        #endregion TemperatureUUTGrade

        #region CommonTaskParameterSettings

        private bool _IsShowCommonTaskParameterSettings;

        /// <summary>
        /// Set true only when none of the temperature field, parasitic potential, channel collect
        /// difference, repeatability or uncertainty sections applies.
        /// </summary>
        public bool IsShowCommonTaskParameterSettings
        {
            get { return _IsShowCommonTaskParameterSettings; }
            set { SetPropertyValue(ref _IsShowCommonTaskParameterSettings, value, () => IsShowCommonTaskParameterSettings); }
        }

        #endregion CommonTaskParameterSettings

        #region TemperatureFieldSetting

        private bool _IsShowTemperatureFieldSetting;

        /// <summary>
        /// Shown for thermostatic bath and calibration furnace types; the value is also copied into
        /// CalibrationSetting.IsContainTemperatureFieldTestItem.
        /// </summary>
        public bool IsShowTemperatureFieldSetting
        {
            get { return _IsShowTemperatureFieldSetting; }
            set { SetPropertyValue(ref _IsShowTemperatureFieldSetting, value, () => IsShowTemperatureFieldSetting); }
        }

        #endregion TemperatureFieldSetting

        #region ThermostaticBathSetting

        private bool _IsShowThermostaticBathSetting;

        /// <summary>
        /// True only for thermostatic bath types; copied into
        /// CalibrationSetting.IsContainThermostaticBathTestItem.
        /// </summary>
        public bool IsShowThermostaticBathSetting
        {
            get { return _IsShowThermostaticBathSetting; }
            set
            {
                if (SetPropertyValue(ref _IsShowThermostaticBathSetting, value, () => IsShowThermostaticBathSetting))
                {

                }

            }
        }

        #endregion ThermostaticBathSetting

        #region CalibrationFurnaceSetting

        private bool _IsShowCalibrationFurnaceSetting;

        /// <summary>
        /// True only for calibration furnace types; while it is true, OK refuses to close until at
        /// least one enabled axial or radial test point exists.
        /// </summary>
        public bool IsShowCalibrationFurnaceSetting
        {
            get { return _IsShowCalibrationFurnaceSetting; }
            set
            {
                if (SetPropertyValue(ref _IsShowCalibrationFurnaceSetting, value, () => IsShowCalibrationFurnaceSetting))
                {

                }

            }
        }

        #endregion CalibrationFurnaceSetting

        #region TemperatureControlRateSetting

        private bool _IsShowTemperatureControlRateSetting;

        /// <summary>
        /// True only when the selected configuration has the one ID checked in
        /// InitializeUUTParameterForCtor.
        /// </summary>
        public bool IsShowTemperatureControlRateSetting
        {
            get { return _IsShowTemperatureControlRateSetting; }
            set
            {
                SetPropertyValue(ref _IsShowTemperatureControlRateSetting, value, () => IsShowTemperatureControlRateSetting);
            }
        }
        #endregion

        #region RadialTemperatureFieldTestPoints
        private bool _IsRadialTemperatureFieldTestPointsEnabled;
        /// <summary>
        /// 径向测试点 是否可用
        /// </summary>
        public bool IsRadialTemperatureFieldTestPointsEnabled
        {
            // False with no configuration selected and for one configuration ID; true for every
            // other configuration.
            get
            {
                return _IsRadialTemperatureFieldTestPointsEnabled;
            }
            set
            {
                if (SetPropertyValue(ref _IsRadialTemperatureFieldTestPointsEnabled, value, () => IsRadialTemperatureFieldTestPointsEnabled))
                {

                }
            }
        }
        #endregion

        #region ClinicalThermometerSetting

        private bool _IsShowClinicalThermometerSetting;

        /// <summary>
        /// Shown only for glass body thermometer types.
        /// </summary>
        public bool IsShowClinicalThermometerSetting
        {
            get { return _IsShowClinicalThermometerSetting; }
            set { SetPropertyValue(ref _IsShowClinicalThermometerSetting, value, () => IsShowClinicalThermometerSetting); }
        }

        #endregion ClinicalThermometerSetting

        #region RepeatabilityTestSetting

        private bool _IsShowRepeatabilityTestSetting;

        /// <summary>
        /// Set from UUTConfigurationIDManager for the selected configuration; together with the
        /// type it decides the temperature tolerance units.
        /// </summary>
        public bool IsShowRepeatabilityTestSetting
        {
            get { return _IsShowRepeatabilityTestSetting; }
            set { SetPropertyValue(ref _IsShowRepeatabilityTestSetting, value, () => IsShowRepeatabilityTestSetting); }
        }

        #endregion RepeatabilityTestSetting

        #region UncertaintyTestSetting

        private bool _IsShowUncertaintyTestSetting;

        /// <summary>
        /// Set from UUTConfigurationIDManager; for thermocouple types it switches to electrical
        /// tolerance in microvolts instead of a temperature tolerance.
        /// </summary>
        public bool IsShowUncertaintyTestSetting
        {
            get { return _IsShowUncertaintyTestSetting; }
            set { SetPropertyValue(ref _IsShowUncertaintyTestSetting, value, () => IsShowUncertaintyTestSetting); }
        }

        #endregion UncertaintyTestSetting

        #region ParasiticPotentialTestSetting

        private bool _IsShowParasiticPotentialTestSetting;

        /// <summary>
        /// When shown, the electrical tolerance is offered in microvolts only.
        /// </summary>
        public bool IsShowParasiticPotentialTestSetting
        {
            get { return _IsShowParasiticPotentialTestSetting; }
            set { SetPropertyValue(ref _IsShowParasiticPotentialTestSetting, value, () => IsShowParasiticPotentialTestSetting); }
        }

        #endregion ParasiticPotentialTestSetting

        #region ChannelCollectDifferenceTestSetting

        private bool _IsShowChannelCollectDifferenceTestSetting;

        /// <summary>
        /// When shown, a PropertyObserver ties the electrical tolerance unit to the chosen analog
        /// sensor type.
        /// </summary>
        public bool IsShowChannelCollectDifferenceTestSetting
        {
            get { return _IsShowChannelCollectDifferenceTestSetting; }
            set { SetPropertyValue(ref _IsShowChannelCollectDifferenceTestSetting, value, () => IsShowChannelCollectDifferenceTestSetting); }
        }
        #endregion ChannelCollectDifferenceTestSetting

        #region PointDivisionMethod

        private List<CalibrationPointDivisionMethod> _PointDivisionMethodList;

        /// <summary>
        /// Loaded by the private constructor and narrowed to OneWay for SPRT types by the edit
        /// constructor; InitializeUUTParameterForCtor swaps the stored division method for the list
        /// entry with the same ID, or null if the list has none.
        /// </summary>
        public List<CalibrationPointDivisionMethod> PointDivisionMethodList
        {
            set
            {
                SetPropertyValue(ref _PointDivisionMethodList, value, "PointDivisionMethodList");
            }
            get { return _PointDivisionMethodList; }
        }

        #endregion PointDivisionMethod

        #region TemperatureIndicatorTestItem

        private bool _IsContainTemperatureIndicatorTestItem;

        /// <summary>
        /// Set from the selected type by the SelectedUUTType setter.
        /// </summary>
        public bool IsContainTemperatureIndicatorTestItem
        {
            get { return _IsContainTemperatureIndicatorTestItem; }
            set { SetPropertyValue(ref _IsContainTemperatureIndicatorTestItem, value, () => IsContainTemperatureIndicatorTestItem); }
        }

        private bool _IsContainTemperatureSwitchTestItem;

        /// <summary>
        /// Set from the selected type, then forced false when no configuration is selected or the
        /// configuration is an automatic weather station one.
        /// </summary>
        public bool IsContainTemperatureSwitchTestItem
        {
            get { return _IsContainTemperatureSwitchTestItem; }
            set { SetPropertyValue(ref _IsContainTemperatureSwitchTestItem, value, () => IsContainTemperatureSwitchTestItem); }
        }

        #endregion TemperatureIndicatorTestItem

        #region Unit

        private List<Unit> _UnitList;

        /// <summary>
        /// Temperature units from TemperatureUnitCollection; stored set point and analog
        /// temperature units are replaced by the entry with the same Value, or null when none
        /// matches.
        /// </summary>
        public List<Unit> UnitList
        {
            get { return _UnitList; }
            set { SetPropertyValue(ref _UnitList, value, "UnitList"); }
        }

        private bool _IsShowTemperatureUnit = true;

        /// <summary>
        /// Starts true; the SelectedUUTType setter turns it off only for multiplex channel switch
        /// types.
        /// </summary>
        public bool IsShowTemperatureUnit
        {
            get { return _IsShowTemperatureUnit; }
            set { SetPropertyValue(ref _IsShowTemperatureUnit, value, () => IsShowTemperatureUnit); }
        }
        #endregion Unit

        #region HART Setting

        public bool IsShowHartSetting
        {
            get { return _IsShowHartSetting; }
            set { SetPropertyValue(ref _IsShowHartSetting, value, () => IsShowHartSetting); }
        }

        /// <summary>
        /// 加热通道是否显示采集间隔
        /// </summary>
        public bool IsShowDataAcquisitionInterval
        {
            // Computed on each read: true when a profile exists and the selected configuration's
            // ID is listed in _NeedSetIntervalUUTConfigurationIDs; no change notification is
            // raised for it.
            get
            {
                if (UUTParameter != null)
                {
                    if (_NeedSetIntervalUUTConfigurationIDs.Contains(SelectedUUTConfiguration.ID))
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 需要显示采集间隔时间的检定类型ID    F037A49FC65547BAB964216B74653652    加热通道
        /// </summary>
        private List<string> _NeedSetIntervalUUTConfigurationIDs = new List<string>
        {
            "F037A49FC65547BAB964216B74653652"
        };

        private bool _IsShowHartSetting;

        private ObservableCollection<HART> _HARTList;

        /// <summary>
        /// HART process types; a stored SelectedHART with ID 0 becomes HART.LOOP, any other ID is
        /// replaced by the entry with that ID here, or null when absent.
        /// </summary>
        public ObservableCollection<HART> HARTList
        {
            get { return _HARTList; }
            set { SetPropertyValue(ref _HARTList, value, "HARTList"); }
        }

        #endregion HART Setting

        #region MultiGroupSetting

        /// <summary>
        /// True for thermocouple or resistance thermometer types.
        /// </summary>
        public bool IsShowMultiGroupSetting
        {
            get { return _IsShowMultiGroupSetting; }
            set { SetPropertyValue(ref _IsShowMultiGroupSetting, value, () => IsShowMultiGroupSetting); }
        }

        private bool _IsShowMultiGroupSetting;


        #region STDCollectionMode

        private ObservableCollection<STDCollectionMode> _STDCollectionModeList;

        /// <summary>
        /// Passed as a copy made by ToList to the collection mode selection dialog.
        /// </summary>
        public ObservableCollection<STDCollectionMode> STDCollectionModeList
        {
            get { return _STDCollectionModeList; }
            set { SetPropertyValue(ref _STDCollectionModeList, value, "STDCollectionModeList"); }
        }



        #endregion

        #endregion MultiGroupSetting

        #region VariationRangeOfTemperature

        /// <summary>
        /// 重复性试验
        /// </summary>

        public bool IsShowVariationRangeOfTemperature
        {
            // Uses the same repeatability check as IsShowRepeatabilityTestSetting, so the two
            // always match after InitializeUUTParameterForCtor.
            get { return _IsShowVariationRangeOfTemperature; }
            set { SetPropertyValue(ref _IsShowVariationRangeOfTemperature, value, () => IsShowVariationRangeOfTemperature); }
        }

        private bool _IsShowVariationRangeOfTemperature;

        #endregion VariationRangeOfTemperature

        #region NumberOfDataAcquistion

        /// <summary>
        /// Starts true and is hidden only for one configuration ID.
        /// </summary>
        public bool IsShowNumberOfDataAcquistion
        {
            get { return _IsShowNumberOfDataAcquistion; }
            set { SetPropertyValue(ref _IsShowNumberOfDataAcquistion, value, () => IsShowNumberOfDataAcquistion); }
        }

        private bool _IsShowNumberOfDataAcquistion = true;

        #endregion NumberOfDataAcquistion

        #region ElectricalTolerence

        private bool _IsShowElectricalTolerence;

        /// <summary>
        /// Shown for parasitic potential and channel collect difference configurations.
        /// </summary>
        public bool IsShowElectricalTolerence
        {
            get { return _IsShowElectricalTolerence; }
            set { SetPropertyValue(ref _IsShowElectricalTolerence, value, () => IsShowElectricalTolerence); }
        }

        private ObservableCollection<Unit> _ElectricalTolerenceUnitList;

        /// <summary>
        /// Cleared at the start of each InitializeUUTParameterForCtor and refilled with microvolts
        /// or milliohms depending on the test and sensor type; UpdateElectricalTolerence uses its
        /// first entry as the default unit.
        /// </summary>
        public ObservableCollection<Unit> ElectricalTolerenceUnitList
        {
            get { return _ElectricalTolerenceUnitList; }
            set { SetPropertyValue(ref _ElectricalTolerenceUnitList, value, () => ElectricalTolerenceUnitList); }
        }

        #endregion ElectricalTolerence

        #region TemperatureTolerance

        private bool _IsShowTemperatureTolerance;

        public bool IsShowTemperatureTolerance
        {
            get { return _IsShowTemperatureTolerance; }
            set { SetPropertyValue(ref _IsShowTemperatureTolerance, value, () => IsShowTemperatureTolerance); }
        }

        private ObservableCollection<Unit> _TemperatureToleranceUnitList;

        /// <summary>
        /// Holds only millikelvin for RTD types and C, F, K, mK for thermocouple repeatability;
        /// unlike the electrical list it is not cleared at the start of
        /// InitializeUUTParameterForCtor, so a list from an earlier type stays until replaced.
        /// </summary>
        public ObservableCollection<Unit> TemperatureToleranceUnitList
        {
            get { return _TemperatureToleranceUnitList; }
            set { SetPropertyValue(ref _TemperatureToleranceUnitList, value, () => TemperatureToleranceUnitList); }
        }

        #endregion TemperatureTolerance

        private List<Cal2.Wpf.ModuleBase.UUTType> _AnalogTemperatureSensorTypeList;

        /// <summary>
        /// Filled from UUTTypeHelper the first time a channel collect difference configuration is
        /// set up and reused afterwards.
        /// </summary>
        public List<Cal2.Wpf.ModuleBase.UUTType> AnalogTemperatureSensorTypeList
        {
            get { return _AnalogTemperatureSensorTypeList; }
            set { SetPropertyValue(ref _AnalogTemperatureSensorTypeList, value, () => AnalogTemperatureSensorTypeList); }
        }

        #region ControlParameter
        /// <summary>
        /// 是否显示控制参数
        /// </summary>
        public bool IsShowControlParameter
        {
            get { return _IsShowControlParameter; }
            set { SetPropertyValue(ref _IsShowControlParameter, value, () => IsShowControlParameter); }
        }
        private bool _IsShowControlParameter = false;

        /// <summary>
        /// 控制参数编辑模式，即如果是管理员界面，则为TRUE
        /// </summary>
        public bool IsControlParameterEditMode
        {
            get { return _IsControlParameterEditMode; }
            set { SetPropertyValue(ref _IsControlParameterEditMode, value, () => IsControlParameterEditMode); }
        }
        private bool _IsControlParameterEditMode = false;
        #endregion

        #region isParameterWithTemperaturerangeProperty
        /// <summary>
        /// Proxies CalibrationSetting.IsParametersWithTemperatureRange, reading false when there is
        /// no profile or setting. The setter expects UUTParameter to exist, writes the flag,
        /// returns Parameter to the first entry and raises the change itself. DeleteParameter and
        /// RestoreDefaultSetting drive it too.
        /// </summary>
        public bool IsParametersWithTemperatureRange
        {
            get
            {
                if (UUTParameter != null
                    && UUTParameter.CalibrationSetting != null)
                    return UUTParameter.CalibrationSetting.IsParametersWithTemperatureRange;
                return false;
            }
            set
            {
                if (UUTParameter != null
                     && UUTParameter.CalibrationSetting != null)
                    UUTParameter.CalibrationSetting.IsParametersWithTemperatureRange = value;
                // Switching modes always shows the first entry, so Parameter points at an item
                // that is still in the list.
                if (UUTParameter.CalibrationSetting.Parameters != null && UUTParameter.CalibrationSetting.Parameters.Count > 0)
                    Parameter = UUTParameter.CalibrationSetting.Parameters[0];
                RaisePropertyChanged("IsParametersWithTemperatureRange");
            }
        }
        #endregion

        #region
        private bool _IsShowHeatPreservation;
        /// <summary>
        /// Shown when the configuration has a ReadingError calibration item, and also when no
        /// configuration or item list is known.
        /// </summary>
        public bool IsShowHeatPreservation
        {
            get { return _IsShowHeatPreservation; }
            set { SetPropertyValue(ref _IsShowHeatPreservation, value, () => IsShowHeatPreservation); }
        }
        #endregion

        private bool _IsShowSwitchHeatPreservation;
        /// <summary>
        /// Shown when the configuration has a SetPointDeviation or DifferentialGap item; hidden
        /// when no configuration or item list is known.
        /// </summary>
        public bool IsShowSwitchHeatPreservation
        {
            get { return _IsShowSwitchHeatPreservation; }
            set { SetPropertyValue(ref _IsShowSwitchHeatPreservation, value, () => IsShowSwitchHeatPreservation); }
        }

        #region Constructor

        /// <summary>
        /// Every public constructor chains here, so the commands and the unit, HART, collection
        /// mode and division method lists exist before any selection setter runs;
        /// InitializeUUTParameterForCtor looks entries up in those lists.
        /// </summary>
        private NewTemperatureUUTCalParameterViewModel()
        {
            // OK can run only while CanSave is true.
            OKCommand = new DelegateCommand(OK, () => CanSave);
            CancelCommand = new DelegateCommand(Cancel);
            AddParameterCommand = new DelegateCommand(AddParameter);
            RestoreDefaultSettingComand = new DelegateCommand(RestoreDefaultSetting);
            // The view passes the entry to delete as the command parameter.
            DeleteParameterCommand = new DelegateCommand<TemperatureCalibrationParameter>(DeleteParameter);
            EditSTDCollectionModeCommand = new DelegateCommand(EditCollectionMode);
            UUTTypeList = UUTTypeHelper.GetUUTTypes(200);
            UnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
            HARTList = HART.GetHARTProcessTypeItems();
            STDCollectionModeList = STDCollectionMode.GetSTDCollectionModes();
            PointDivisionMethodList = CalibrationPointDivisionMethod.GetDataNew();
            this.Tiltle = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CALIBRATIONCONFIGURATION");
        }

        /// <summary>
        /// 添加 ConfigurationView 调用
        /// </summary>
        /// <param name="currentUUTType"></param>
        /// <param name="currentUUTConfiguration"></param>
        /// <param name="calParameterList"></param>
        public NewTemperatureUUTCalParameterViewModel(UUTType currentUUTType, UUTConfiguration currentUUTConfiguration, ObservableCollection<TemperatureUUTCalibrationParameter> calParameterList)
            : this()
        {
            // Stored before any type is selected so that GetSuitableUUTParameter, triggered by the
            // selection below, searches the caller's list rather than loading one from the DAO.
            _SavedCalParameterList = calParameterList;

            // Without a type the first available type is selected and the type selector is
            // enabled; with a type, it is fixed.
            if (currentUUTType == null)
            {
                if (UUTTypeList != null && UUTTypeList.Count > 0)
                {
                    SelectedUUTType = UUTTypeList[0];
                }

                IsEnableUUTType = true;
            }
            else
            {
                // Selecting the type builds UUTConfigurationList and, through
                // InitializeUUTParameter, creates the new UUTParameter that the final call below
                // relies on.
                SelectedUUTType = currentUUTType;
            }

            // Without a configuration the user may choose one; the SelectedUUTType setter has
            // already selected the first.
            if (currentUUTConfiguration == null)
            {
                IsEnbleUUTConfiguration = true;
            }
            else
            {
                // Matched by ID in the list just built; if the ID is not there, FirstOrDefault
                // gives null and that null becomes the selection.
                SelectedUUTConfiguration = UUTConfigurationList.FirstOrDefault(t => t.ID == currentUUTConfiguration.ID);
            }

            // Final pass aligning settings with the lookup lists and recomputing section flags for
            // the chosen type and configuration.
            InitializeUUTParameterForCtor(SelectedUUTType);
        }

        /// <summary>
        /// 编辑 ConfigurationView 调用
        /// </summary>
        /// <param name="uutParameter"></param>
        public NewTemperatureUUTCalParameterViewModel(TemperatureUUTCalibrationParameter uutParameter)
            : this()
        {
            // Assigned before any selection, so for a stored profile IsNew is false and the
            // InitializeUUTParameter calls from the setters return at once, keeping the stored
            // settings.
            UUTParameter = uutParameter;
            // Selecting the type also resets the grade to the first or Unknow grade, which is why
            // the stored grade is restored on the next line.
            SelectedUUTType = UUTParameter.CurrentUUTType;
            SelectedTemperatureUUTGrade = UUTParameter.CurrentUUTGrade;
            // For SPRT types only OneWay is offered, and this happens before
            // InitializeUUTParameterForCtor matches the stored division method against the list,
            // so only OneWay can be matched there.
            if (SelectedUUTType.UUTTypeID == UUTTypeConstant.T_SPRT)
            {
                PointDivisionMethodList = new List<CalibrationPointDivisionMethod>() { CalibrationPointDivisionMethod.OneWay };
            }
            // Also restores the sub type selection from SubTypeIDList and the configuration from
            // UUTConfigurationID, since the type setter selected the first configuration.
            InitializeUUTParameterForCtor(SelectedUUTType);
        }

        /// <summary>
        /// 作业任务高级设置 调用
        /// </summary>
        /// <param name="uutType"></param>
        /// <param name="currentUUTConfiguration"></param>
        /// <param name="calibrationSetting"></param>
        public NewTemperatureUUTCalParameterViewModel(UUTType uutType, UUTConfiguration currentUUTConfiguration, TemperatureCalibrationSettings calibrationSetting, bool disabledModifiedBasicParameter)
            : this()
        {
            // The type and configuration are set while UUTParameter is still null and
            // IsShowProfileInfo is still true, so the setters build a profile from saved data; the
            // next lines discard it.
            this.SelectedUUTType = uutType;
            this.SelectedUUTConfiguration = currentUUTConfiguration;

            this.UUTParameter = new TemperatureUUTCalibrationParameter();
            // The caller's settings object becomes the one edited; in this mode OK saves nothing
            // and only closes.
            this.UUTParameter.CalibrationSetting = calibrationSetting;

            // From here on InitializeUUTParameter returns at once, so later selection changes
            // cannot replace the caller's settings.
            IsShowProfileInfo = false;
            DisabledModifiedBasicParameter = disabledModifiedBasicParameter;
            this.UUTParameter.IsCustom = true;
            this.Tiltle = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CALIBRATIONCONFIGURATION");
            // Aligns the caller's settings with the lookup lists and sets the section flags for
            // this type and configuration.
            InitializeUUTParameterForCtor(uutType);
        }

        #endregion Constructor

        #region Initialize CalibrationSetting

        /// <summary>
        /// Refills settings only for a new profile in profile mode: creates the profile if missing,
        /// then takes the settings of the best saved match, or fresh settings when none matches,
        /// and runs the common normalization.
        /// </summary>
        public void InitializeUUTParameter()
        {
            // Edited profiles keep their stored settings, and task mode keeps the caller's
            // settings.
            if (!IsNew || !IsShowProfileInfo) return;

            if (UUTParameter == null)
            {
                UUTParameter = new TemperatureUUTCalibrationParameter()
                 {
                     CalibrationSetting = new TemperatureCalibrationSettings(),
                     ResxName = ConfigurationViewModelResx.OfflineVerification
                 };
            }

            // Tries strictest to loosest matches; see GetSuitableUUTParameter.
            var uut = GetSuitableUUTParameter();
            if (uut != null)
            {
                // The settings are replaced as a whole, so edits made before changing the type,
                // configuration, sub types or grade are lost.
                UUTParameter.CalibrationSetting = uut.CalibrationSetting;
            }
            else
            {
                UUTParameter.CalibrationSetting = new TemperatureCalibrationSettings();
            }

            InitializeUUTParameterForCtor(SelectedUUTType);
        }

        /// <summary>
        /// Brings a profile's settings into line with this view model: restores sub type and
        /// configuration selection from stored IDs, replaces stored division method, units and HART
        /// with entries from the lookup lists, recomputes the section flags, sets up the
        /// sensor-type observer and fills tolerance defaults. It expects UUTParameter and uutType
        /// to be non-null.
        /// </summary>
        public void InitializeUUTParameterForCtor(UUTType uutType)
        {
            // Guarantees a settings object; the Parameters[0] read below still requires the
            // settings to hold at least one entry.
            if (UUTParameter.CalibrationSetting == null)
            {
                UUTParameter.CalibrationSetting = new TemperatureCalibrationSettings();
            }


            // Restores the sub type selection from the stored comma list, e.g. "12,15" looks up
            // sub types 12 and 15; pieces that do not parse as int and IDs with no sub type are
            // skipped.
            if (!string.IsNullOrEmpty(UUTParameter.SubTypeIDList))
            {
                var dicts = new Dictionary<string, object>();

                var subUUTIDs = UUTParameter.SubTypeIDList.Split(',');
                subUUTIDs.All(id =>
                {
                    int uutId;
                    if (int.TryParse(id, out uutId))
                    {
                        UUTType subUUT = UUTTypeHelper.GetUUTSubType(uutId);
                        // Keyed by Name like the offered list, so a repeated ID such as "12,12"
                        // makes Dictionary.Add throw.
                        if (subUUT != null) dicts.Add(subUUT.Name, subUUT);

                    }

                    return true;
                });

                SelectedBindingGraduationTypeList = dicts;
            }

            // Restores the stored configuration from the list built for the type; an ID not found
            // there yields a null selection.
            if (!string.IsNullOrEmpty(UUTParameter.UUTConfigurationID))
            {
                SelectedUUTConfiguration = UUTConfigurationList.FirstOrDefault(t => t.ID == UUTParameter.UUTConfigurationID);
            }


            // Shows the first entry, so every settings object reaching this point needs a
            // non-empty Parameters list.
            Parameter = UUTParameter.CalibrationSetting.Parameters[0];
            // An ID of 0 is treated as unset and becomes OneWay; any other ID is swapped for the
            // list entry with that ID so the bound selection matches, or null when absent.
            if (UUTParameter.CalibrationSetting.PointDivisionMethod.ID == 0)
            {
                UUTParameter.CalibrationSetting.PointDivisionMethod = CalibrationPointDivisionMethod.OneWay;
            }
            else
            {
                UUTParameter.CalibrationSetting.PointDivisionMethod = PointDivisionMethodList.FirstOrDefault(t => t.ID == UUTParameter.CalibrationSetting.PointDivisionMethod.ID);
            }

            // An empty set point unit takes the global default temperature unit; otherwise it is
            // replaced by the UnitList entry with the same Value.
            if (UUTParameter.CalibrationSetting.SetPointUnit.IsEmpty())
            {
                UUTParameter.CalibrationSetting.SetPointUnit = GlobalParam.Instance.DefaultTemperatureUnit;
            }
            else
            {
                UUTParameter.CalibrationSetting.SetPointUnit = UnitList.FirstOrDefault(t => t.Value == UUTParameter.CalibrationSetting.SetPointUnit.Value);
            }

            // ID 0 means unset and becomes LOOP; other IDs are matched in HARTList.
            if (UUTParameter.CalibrationSetting.SelectedHART.ID == 0)
            {
                UUTParameter.CalibrationSetting.SelectedHART = HART.LOOP;
            }
            else
            {
                UUTParameter.CalibrationSetting.SelectedHART = HARTList.FirstOrDefault(t => t.ID == UUTParameter.CalibrationSetting.SelectedHART.ID);
            }


            // The four configuration checks need a selected configuration; with none, each of
            // these flags is false.
            IsShowParasiticPotentialTestSetting = SelectedUUTConfiguration != null && UUTConfigurationIDManager.IsParasiticPotentialConfiguration(SelectedUUTConfiguration.ID);
            IsShowChannelCollectDifferenceTestSetting = SelectedUUTConfiguration != null && UUTConfigurationIDManager.IsChannelCollectDifferenceConfiguration(SelectedUUTConfiguration.ID);
            IsShowRepeatabilityTestSetting = SelectedUUTConfiguration != null && UUTConfigurationIDManager.IsRepeatabilityConfiguration(SelectedUUTConfiguration.ID);
            IsShowUncertaintyTestSetting = SelectedUUTConfiguration != null && UUTConfigurationIDManager.IsUncertaintyConfiguration(SelectedUUTConfiguration.ID);
            // Type-driven flags: bath and furnace types get the temperature field section, and
            // each also gets its own section.
            IsShowTemperatureFieldSetting = uutType.UUTTypeID == UUTTypeConstant.T_THERMOSTATIC_BATH || uutType.UUTTypeID == UUTTypeConstant.T_CALIBRATION_FURNACE;
            IsShowThermostaticBathSetting = uutType.UUTTypeID == UUTTypeConstant.T_THERMOSTATIC_BATH;
            IsRadialTemperatureFieldTestPointsEnabled = SelectedUUTConfiguration != null && SelectedUUTConfiguration.ID != "543338C3C43440C5A34B5A47346F1465";
            IsShowCalibrationFurnaceSetting = uutType.UUTTypeID == UUTTypeConstant.T_CALIBRATION_FURNACE;
            // Must follow the flags it reads: the common task section appears only when no
            // specialized section applies.
            IsShowCommonTaskParameterSettings = !IsShowTemperatureFieldSetting && !IsShowParasiticPotentialTestSetting && !IsShowChannelCollectDifferenceTestSetting && !IsShowRepeatabilityTestSetting && !IsShowUncertaintyTestSetting;
            IsShowVariationRangeOfTemperature = SelectedUUTConfiguration != null && UUTConfigurationIDManager.IsRepeatabilityConfiguration(SelectedUUTConfiguration.ID);
            // Computed before the unit lists are filled below, so it reflects only the
            // configuration checks.
            IsShowElectricalTolerence = IsShowParasiticPotentialTestSetting || IsShowChannelCollectDifferenceTestSetting;
            // The electrical unit list is emptied here and refilled below only for the tests that
            // need it, so other configurations end with no electrical units.
            IsShowTemperatureTolerance = false;
            ElectricalTolerenceUnitList = new ObservableCollection<Unit>();
            IsShowClinicalThermometerSetting = uutType.UUTTypeID == UUTTypeConstant.T_GLASS_BODY_THERMOMETER;
            IsShowTemperatureControlRateSetting = (SelectedUUTConfiguration != null && SelectedUUTConfiguration.ID == "E49A4E6A5EA44A3D95EDEB2540C6605E");  //数显贝克曼温度计
            // Multi-group settings are offered only to thermocouple and RTD types.
            IsShowMultiGroupSetting = (uutType.IsTC() || uutType.IsRTD());
            IsShowNumberOfDataAcquistion = SelectedUUTConfiguration == null || SelectedUUTConfiguration.ID != "E36EBC284E2D48D6B821968AB224F09C";

            //显示热像仪平均变化量
            if (SelectedUUTConfiguration != null && SelectedUUTConfiguration.CalibrationItemList != null)
            {
                // A ReadingError item shows heat preservation; SetPointDeviation or
                // DifferentialGap shows switch heat preservation; the else branch defaults to heat
                // shown and switch hidden.
                if (SelectedUUTConfiguration.CalibrationItemList.Any(t => t.Code == "ReadingError"))
                    IsShowHeatPreservation = true;
                else
                    IsShowHeatPreservation = false;

                if (SelectedUUTConfiguration.CalibrationItemList.Any(t => t.Code == "SetPointDeviation" || t.Code == "DifferentialGap"))
                    IsShowSwitchHeatPreservation = true;
                else
                    IsShowSwitchHeatPreservation = false;
            }
            else
            {
                IsShowHeatPreservation = true;
                IsShowSwitchHeatPreservation = false;
            }

            // For channel collect difference, a change of AnalogTemperatureSensorType maps the
            // sensor sub type to its parent type, picks microvolts for thermocouples or milliohms
            // otherwise, and refreshes the tolerance, with the work done through DispatcherInvoke.
            if (IsShowChannelCollectDifferenceTestSetting)
            {
                propObserver = new PropertyObserver<TemperatureCalibrationSettings>(UUTParameter.CalibrationSetting);
                propObserver.RegisterHandler(t => t.AnalogTemperatureSensorType, settings =>
                    {
                        if (settings.AnalogTemperatureSensorType == null) return;
                        // The sensor's UUTTypeID is treated as a sub type ID and mapped back to
                        // its parent type, which is expected to be found.
                        var tmpUUTType = UUTTypeHelper.GetUUTTypeBySubUUTTypeID(settings.AnalogTemperatureSensorType.UUTTypeID);

                        DispatcherInvoke(() =>
                            {
                                if (tmpUUTType.IsTC())
                                    ElectricalTolerenceUnitList =
                                        new ObservableCollection<Unit>()
                                            {
                                                Selbera.Domain.Electricity.VoltageUnit.uV
                                            };
                                else
                                    ElectricalTolerenceUnitList =
                                        new ObservableCollection<Unit>()
                                            {
                                                Selbera.Domain.Electricity.ResistanceUnit.mOhm
                                            };

                                UpdateElectricalTolerence();
                            });
                    });

                // Loaded once and then reused for later initialisations.
                if (AnalogTemperatureSensorTypeList == null || AnalogTemperatureSensorTypeList.Count == 0)
                {
                    AnalogTemperatureSensorTypeList = UUTTypeHelper.GetTemperatureSenosrTypeList();
                }

                // The handler is registered before these assignments, so a change notification
                // from them reaches it; a null sensor type takes the first listed type, otherwise
                // the listed entry with the same UUTTypeID, or null when absent.
                if (UUTParameter.CalibrationSetting.AnalogTemperatureSensorType == null)
                    UUTParameter.CalibrationSetting.AnalogTemperatureSensorType = AnalogTemperatureSensorTypeList.FirstOrDefault();
                else
                    UUTParameter.CalibrationSetting.AnalogTemperatureSensorType = AnalogTemperatureSensorTypeList.FirstOrDefault(t => t.UUTTypeID == UUTParameter.CalibrationSetting.AnalogTemperatureSensorType.UUTTypeID);


                // A missing or empty analog temperature becomes 0 °C; otherwise its unit is
                // replaced by the UnitList entry with the same Value.
                if (UUTParameter.CalibrationSetting.AnalogTemperature == null || UUTParameter.CalibrationSetting.AnalogTemperature.IsEmpty())
                {
                    UUTParameter.CalibrationSetting.AnalogTemperature = new Temperature(0, TemperatureUnit.C);
                }
                else
                {
                    UUTParameter.CalibrationSetting.AnalogTemperature.Unit = UnitList.FirstOrDefault(t => t.Value == UUTParameter.CalibrationSetting.AnalogTemperature.Unit.Value);
                }

            }

            // Parasitic potential tolerance is offered in microvolts only, and the tolerance gets
            // its default if empty.
            if (IsShowParasiticPotentialTestSetting)
            {
                ElectricalTolerenceUnitList =
                    new ObservableCollection<Unit>()
                    {
                        Selbera.Domain.Electricity.VoltageUnit.uV
                    };
                UpdateElectricalTolerence();
            }



            // RTD types use a millikelvin temperature tolerance; thermocouples use C, F, K or mK
            // for repeatability and a microvolt electrical tolerance for uncertainty. Other types
            // leave both lists as they are.
            if (IsShowRepeatabilityTestSetting || IsShowUncertaintyTestSetting)
            {
                if (uutType.IsRTD())
                {
                    TemperatureToleranceUnitList =
                        new ObservableCollection<Unit>()
                            {
                                TemperatureUnit.mK
                            };
                    UpdateTemperatureTolerance();
                }
                else if (uutType.IsTC())
                {

                    if (IsShowRepeatabilityTestSetting)
                    {
                        TemperatureToleranceUnitList =
                            new ObservableCollection<Unit>()
                        {
                            TemperatureUnit.C,
                            TemperatureUnit.F,
                            TemperatureUnit.K,
                            TemperatureUnit.mK
                        };
                        UpdateTemperatureTolerance();
                    }
                    else if (IsShowUncertaintyTestSetting)
                    {
                        ElectricalTolerenceUnitList =
                            new ObservableCollection<Unit>()
                        {
                            Selbera.Domain.Electricity.VoltageUnit.uV
                        };
                        UpdateElectricalTolerence();
                    }

                }
            }

            // Copies the test-item flags into the settings so the stored settings describe the
            // type and configuration they were made for.
            UUTParameter.CalibrationSetting.IsContainTemperatureSwitchTestItem = uutType.IsContainTemperatureSwitchTestItem();
            UUTParameter.CalibrationSetting.IsContainTemperatureIndicatorTestItem = uutType.IsContainTemperatureIndicatorTestItem();
            UUTParameter.CalibrationSetting.IsContainThermostaticBathTestItem = IsShowThermostaticBathSetting;
            UUTParameter.CalibrationSetting.IsContainTemperatureFieldTestItem = IsShowTemperatureFieldSetting;
            //不包含自动气象站温度开关检定
            if (SelectedUUTConfiguration == null || UUTConfigurationIDManager.IsAutomaticWeatherStationConfiguration(SelectedUUTConfiguration.ID))
            {
                // With no configuration, or an automatic weather station configuration, switch
                // testing is cleared both in the view flag and in the settings; the chained
                // assignment writes false to both.
                UUTParameter.CalibrationSetting.IsContainTemperatureSwitchTestItem = IsContainTemperatureSwitchTestItem = false;
            }
        }

        /// <summary>
        /// With units on offer, an empty tolerance becomes 0.1 in the first unit, e.g. 0.1 mK for
        /// RTD types; an existing tolerance keeps its number, but its unit is replaced by the
        /// offered unit with the same Value, or null when none matches.
        /// </summary>
        private void UpdateTemperatureTolerance()
        {
            if (TemperatureToleranceUnitList != null && TemperatureToleranceUnitList.Count > 0)
            {
                if (UUTParameter.CalibrationSetting.TemperatureTolerance == null || UUTParameter.CalibrationSetting.TemperatureTolerance.IsEmpty())
                    UUTParameter.CalibrationSetting.TemperatureTolerance = new Temperature(0.1, TemperatureToleranceUnitList.FirstOrDefault());
                else
                    UUTParameter.CalibrationSetting.TemperatureTolerance.Unit = TemperatureToleranceUnitList.FirstOrDefault(t => t.Value == UUTParameter.CalibrationSetting.TemperatureTolerance.Unit.Value);
            }
        }

        /// <summary>
        /// With units on offer, a missing or empty tolerance becomes 1 in the first unit, e.g. 1 µV
        /// when only microvolts are offered; an existing tolerance keeps its number and has its
        /// unit swapped for the offered unit with the same Value.
        /// </summary>
        private void UpdateElectricalTolerence()
        {
            if (ElectricalTolerenceUnitList != null && ElectricalTolerenceUnitList.Count > 0)
            {
                if (UUTParameter.CalibrationSetting.ElectricalTolerance == null || UUTParameter.CalibrationSetting.ElectricalTolerance.IsEmpty())
                {
                    UUTParameter.CalibrationSetting.ElectricalTolerance = PhysicalQuantity.CreateRightInstance(1, ElectricalTolerenceUnitList.FirstOrDefault());
                }
                else
                {
                    UUTParameter.CalibrationSetting.ElectricalTolerance.Unit = ElectricalTolerenceUnitList.FirstOrDefault(t => t.Value == UUTParameter.CalibrationSetting.ElectricalTolerance.Unit.Value);
                    // When the matched unit is reported empty, the first offered unit is used
                    // instead.
                    if (UUTParameter.CalibrationSetting.ElectricalTolerance.Unit.IsEmpty())
                    {
                        UUTParameter.CalibrationSetting.ElectricalTolerance.Unit = ElectricalTolerenceUnitList.FirstOrDefault();
                    }
                }
            }
        }

        #endregion Initialize CalibrationSetting

        #region Command Handler

        /// <summary>
        /// Checks furnace test points first. In task mode it then just closes with a true result;
        /// in profile mode it copies the selections into the profile, stamps dates and operator,
        /// saves, and closes only when the save succeeds.
        /// </summary>
        private void OK()
        {
            #region 炉温检定至少需要选择一个测试点
            if (IsShowCalibrationFurnaceSetting)
            {
                // Rejects the settings when neither direction is enabled, or when an enabled
                // direction has no enabled point; e.g. axial on with every axial point off and
                // radial off shows the message and the dialog stays open.
                if (
                    !(UUTParameter.CalibrationSetting.IsEnableAxialTemperatureFieldTest ||
                      UUTParameter.CalibrationSetting.IsEnableRadialTemperatureFieldTest)
                    ||
                    (UUTParameter.CalibrationSetting.IsEnableAxialTemperatureFieldTest &&
                     UUTParameter.CalibrationSetting.AxialTemperatureFieldTestPoints.All(t => !t.IsEnable))
                    ||
                    (UUTParameter.CalibrationSetting.IsEnableRadialTemperatureFieldTest &&
                     UUTParameter.CalibrationSetting.RadialTemperatureFieldTestPoints.All(t => !t.IsEnable)))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SELECTATLEASTONETESTPOINT"));

                    return;
                }
            }

            #endregion

            if (!IsShowProfileInfo)
            {
                // The handler is removed before closing so the settings object no longer drives
                // this view model.
                if (propObserver != null) propObserver.UnregisterHandler(t => t.AnalogTemperatureSensorType);
                RaiseCloseRequest(true);
            }
            else
            {
                UUTParameter.CurrentUUTType = SelectedUUTType;

                // Rebuilt from the current selection; e.g. sub types 12 "A" and 15 "B" give IDs
                // "12,15" and text "A,B", and when every offered sub type is selected the text
                // becomes "ALL" while the ID list still names each one.
                UUTParameter.SubTypeIDList = "";
                UUTParameter.UUTSubTypeText = "";
                if (SelectedBindingGraduationTypeList != null)
                {
                    if (SelectedBindingGraduationTypeList.Values != null)
                    {
                        List<string> subTypeIDs = new List<string>();
                        List<string> subTypeText = new List<string>();
                        foreach (UUTType t in SelectedBindingGraduationTypeList.Values)
                        {
                            subTypeIDs.Add(t.UUTTypeID.ToString());
                            subTypeText.Add(t.Name);
                        }
                        UUTParameter.SubTypeIDList = string.Join(",", subTypeIDs);
                        UUTParameter.UUTSubTypeText = string.Join(",", subTypeText);
                        if (GraduationTypeList != null && SelectedBindingGraduationTypeList.Count == GraduationTypeList.Count)
                        {
                            UUTParameter.UUTSubTypeText = "ALL";
                        }
                    }
                }


                UUTParameter.CurrentUUTConfiguration = SelectedUUTConfiguration;

                UUTParameter.CurrentUUTGrade = SelectedTemperatureUUTGrade;

                // In single-parameter mode only the displayed entry is kept and any other range
                // entries are dropped.
                if (!UUTParameter.CalibrationSetting.IsParametersWithTemperatureRange)
                {
                    UUTParameter.CalibrationSetting.Parameters = new ObservableCollection<TemperatureCalibrationParameter> { Parameter };
                }
                // Runs after Parameters has its final content and before the profile is saved.
                UUTParameter.SetCalibrationSetting();
                if (IsSystemOperation && !UUTParameter.IsCustom)
                    UUTParameter.DefaultProfileData = UUTParameter.ParameterData;


                // This is the profile's own IsNew, not the view model's; CreateDate is stamped
                // only for new profiles, while UpdateDate and Operator are stamped on every save.
                if (UUTParameter.IsNew)
                {
                    UUTParameter.CreateDate = DateTime.Now;
                }

                UUTParameter.Operator = GlobalParam.Instance.LoginUserName;
                UUTParameter.UpdateDate = DateTime.Now;
                // On a failed save the dialog stays open and the observer stays registered.
                bool success = TemperatureUUTCalibrationParameterDAO.Save(UUTParameter);
                if (success)
                {
                    if (propObserver != null) propObserver.UnregisterHandler(t => t.AnalogTemperatureSensorType);
                    RaiseCloseRequest(true);
                }
            }
        }

        /// <summary>
        /// Closes with a false result after removing the observer's handler; edits already made to
        /// UUTParameter.CalibrationSetting are not reverted here.
        /// </summary>
        private void Cancel()
        {
            if (propObserver != null) propObserver.UnregisterHandler(t => t.AnalogTemperatureSensorType);
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// Appends a copy of the last range with its lower bound moved to the previous upper bound,
        /// e.g. after 0 to 100 the new entry starts as 100 to 100; an empty list gets a default
        /// entry. The new entry becomes the displayed one.
        /// </summary>
        public void AddParameter()
        {
            if (UUTParameter != null &&
                UUTParameter.CalibrationSetting != null &&
                UUTParameter.CalibrationSetting.Parameters != null)
            {
                var tmp = new TemperatureCalibrationParameter();
                if (UUTParameter.CalibrationSetting.Parameters.Count > 0)
                {
                    tmp = UUTParameter.CalibrationSetting.Parameters.Last().CloneSerialiableObject();
                    tmp.TemperatureRange.Lower.Value = tmp.TemperatureRange.Upper.Value;
                }

                UUTParameter.CalibrationSetting.Parameters.Add(tmp);
                Parameter = tmp;
            }
        }

        /// <summary>
        /// With several entries the given one is removed; with exactly one it is kept and range
        /// mode is turned off instead, whose setter shows the first entry again.
        /// </summary>
        private void DeleteParameter(TemperatureCalibrationParameter parameter)
        {
            if (parameter == null) return;
            if (UUTParameter != null &&
                UUTParameter.CalibrationSetting != null &&
                UUTParameter.CalibrationSetting.Parameters != null &&
                UUTParameter.CalibrationSetting.Parameters.Count > 0)
            {
                if (UUTParameter.CalibrationSetting.Parameters.Count > 1)
                {
                    UUTParameter.CalibrationSetting.Parameters.Remove(parameter);
                }
                else if (UUTParameter.CalibrationSetting.Parameters.Count == 1)
                {
                    IsParametersWithTemperatureRange = false;
                }

                // Falls back to the first entry when nothing is displayed.
                if (Parameter == null)
                {
                    Parameter = UUTParameter.CalibrationSetting.Parameters[0];
                }
            }
        }


        /// <summary>
        /// Shows the collection mode dialog with the current mode and a copy of the list, owned by
        /// this view's window; only a true result writes the chosen mode back, while false or null
        /// leaves it unchanged.
        /// </summary>
        private void EditCollectionMode()
        {
            var model = new STDCollectionModeSelectionViewModel(UUTParameter.CalibrationSetting.SelectedSTDCollectionMode,
                                                                     STDCollectionModeList.ToList());

            var result = _uiVisualizer.ShowDialog("Cal2UI_STDCollectionModeSelectionView", model, MyViewWindow);
            if (result != null && (bool)result)
            {
                UUTParameter.CalibrationSetting.SelectedSTDCollectionMode = model.SelectedCollectionMode;
            }
        }

        #endregion Command Handler

        #region Get Recently UUTParameter

        /// <summary>
        /// Looks for saved profiles from strictest to loosest match: class, type, configuration,
        /// sub type IDs and grade; then without grade; then without sub types; then class and type
        /// only. Both sub type tiers need a non-empty sub type selection. Among the first tier with
        /// hits, the IsDefault profile wins, else the first; e.g. saved profiles for the same type
        /// but another configuration are found only by the last tier.
        /// </summary>
        private TemperatureUUTCalibrationParameter GetSuitableUUTParameter()
        {
            // Reading SavedCalParameterList may load it from the DAO here; an empty list means no
            // match.
            if (SavedCalParameterList == null || SavedCalParameterList.Count == 0)
            {
                return null;
            }
            else
            {
                List<TemperatureUUTCalibrationParameter> UUTs = new List<TemperatureUUTCalibrationParameter>();

                if (SelectedUUTType != null
                    && SelectedUUTConfiguration != null
                    && SelectedBindingGraduationTypeList != null && SelectedBindingGraduationTypeList.Count > 0
                    && SelectedTemperatureUUTGrade != null)
                {
                    UUTs =
                        SavedCalParameterList.Where(
                            t =>
                            t.UUTClassID == SelectedUUTType.ClassID
                            && t.UUTTypeID == SelectedUUTType.UUTTypeID
                            && t.UUTConfigurationID == SelectedUUTConfiguration.ID
                            && t.SubTypeIDList == SubTypeIDList
                            && t.UUTGradeID == SelectedTemperatureUUTGrade.ID).ToList();
                }

                if (UUTs == null || UUTs.Count == 0)
                {
                    if (SelectedUUTType != null
                        && SelectedUUTConfiguration != null
                        && SelectedBindingGraduationTypeList != null && SelectedBindingGraduationTypeList.Count > 0)
                    {
                        UUTs =
                            SavedCalParameterList.Where(
                                t =>
                                t.UUTClassID == SelectedUUTType.ClassID
                                && t.UUTTypeID == SelectedUUTType.UUTTypeID
                                && t.UUTConfigurationID == SelectedUUTConfiguration.ID
                                && t.SubTypeIDList == SubTypeIDList).ToList();
                    }
                }

                if (UUTs == null || UUTs.Count == 0)
                {
                    if (SelectedUUTType != null
                        && SelectedUUTConfiguration != null)
                    {
                        UUTs =
                            SavedCalParameterList.Where(
                                t =>
                                t.UUTClassID == SelectedUUTType.ClassID
                                && t.UUTTypeID == SelectedUUTType.UUTTypeID
                                && t.UUTConfigurationID == SelectedUUTConfiguration.ID).ToList();
                    }

                }

                if (UUTs == null || UUTs.Count == 0)
                {
                    if (SelectedUUTType != null)
                    {
                        UUTs =
                            SavedCalParameterList.Where(
                                t =>
                                t.UUTClassID == SelectedUUTType.ClassID
                                && t.UUTTypeID == SelectedUUTType.UUTTypeID
                                ).ToList();
                    }
                }

                if (UUTs != null && UUTs.Count > 0)
                {
                    TemperatureUUTCalibrationParameter tmp =
                            UUTs.FirstOrDefault(t => t.IsDefault);
                    // Without a default profile in the tier, list order decides the winner.
                    if (tmp == null) tmp = UUTs[0];
                    // The caller receives the result of CloneSerialiableObject rather than the
                    // list entry itself.
                    return tmp.CloneSerialiableObject();
                }
                else
                {
                    return null;
                }
            }
        }

        #endregion Get Recently UUTParameter

        /// <summary>
        /// 恢复为默认设置
        /// </summary>
        private void RestoreDefaultSetting()
        {
            // Uses the profile's DefaultCalibrationSetting when it has one; otherwise the current
            // settings stay and only the displayed entry and range flag are refreshed.
            if (UUTParameter != null && UUTParameter.DefaultCalibrationSetting != null)
            {
                UUTParameter.CalibrationSetting = UUTParameter.DefaultCalibrationSetting;
            }

            if (UUTParameter == null || UUTParameter.CalibrationSetting == null) return;

            if (UUTParameter.CalibrationSetting.Parameters != null && UUTParameter.CalibrationSetting.Parameters.Count > 0)
            {
                Parameter = UUTParameter.CalibrationSetting.Parameters[0];
            }
            // Writing the flag back through the property raises its change notification and resets
            // Parameter to the first entry, so the view shows the restored settings.
            IsParametersWithTemperatureRange = UUTParameter.CalibrationSetting.IsParametersWithTemperatureRange;
        }

        /// <summary>
        /// After the base cleanup the observer is disposed and cleared; a second call finds it null
        /// and skips it.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);
            if (propObserver != null) propObserver.Dispose();
            propObserver = null;
        }
    }
}
