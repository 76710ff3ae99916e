/*
 * Backs the temperature feature section of the UUT editor by exposing bindable option lists
 * (units, resolutions, supported accuracy types), tracking the selected sub-type, and validating
 * range, accuracy and resolution. Construction seeds defaults for a new UUT and then selects a
 * sub-type. The sub-type setter copies the choice onto the UUT, regenerates the default
 * calibration profile for a new UUT and calls a virtual hook. Range edits and the
 * calibration-level dialog keep the window's profile and the UUT's level list in step. The custom
 * tolerance dialogs write edited tolerances back into the UUT's serialized buffers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;

using Cal2.Util;
using Cal2.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Selbera.Domain;
using Selbera.Domain.Thermology;

using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Metro;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.UUT.ViewModels.TemperatureFeature
{
    public class TemperatureFeatureViewModel : FeatureDataViewModelBase
    {
        protected List<Unit> _TemperatureUnitList;

        public List<Unit> TemperatureUnitList
        {
            get
            {
                return _TemperatureUnitList;
            }
            set
            {
                SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList");
            }
        }
        protected List<double> _ResolutionList;

        public List<double> ResolutionList
        {
            get
            {
                return _ResolutionList;
            }
            set
            {
                SetPropertyValue(ref _ResolutionList, value, "ResolutionList");
            }
        }

        public TemperatureFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            this.RangeTextChangedCommand = new DelegateCommand<RoutedEventArgs>(OnRangeTextChanged);
            this.ManageCalLevelCommand = new DelegateCommand(ManageCalLevel);
            this.CustomIndicatorToleranceCommand = new DelegateCommand<Cal2.DomainModel.UUT>(this.CustomIndicatorTolerance);
            this.CustomSwitchErrorToleranceCommand = new DelegateCommand<Cal2.DomainModel.UUT>(this.CustomSwitchErrorTolerance);

            // Every list is created before InitializeGraurationType runs, because that call can
            // reach an overridden GraurationTypeChanged before the subclass constructor body has
            // run.
            this.ServiceConditionTypeList = ServiceConditionType.GetServiceConditionType();
            this.SupportAccuracyTypeList = new ObservableCollection<TemperatureAccuracyType>();
            this.SupportSwitchErrorAccuracyTypeList = new ObservableCollection<TemperatureAccuracyType>();
            this.SupportFullSpanAccuracyList = new ObservableCollection<double>();
            this.TemperatureUnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
            this.SupportRegularAccuracyList = new ObservableCollection<double>();
            // Candidate resolutions in display order; the clinical thermometer view model takes
            // the first entry, 10, as its default, so reordering changes that default.
            this.ResolutionList = new List<double> { 10, 1, 2, 5, 0.1, 0.2, 0.5, 0.01, 0.02, 0.05, 0.001, 0.002, 0.005 };

            // Only a new UUT not flagged as latest gets interval defaults: the stored period when
            // CalibratingPeriodDAO finds one, otherwise 12 months. Its input unit is filled from
            // the global default temperature unit only when unset.
            if (this.UUT.IsNew && !this.UUT.IsLatestUUT)
            {
                CalibratingPeriodDefinition calibratingPeriodDefinition = CalibratingPeriodDAO.GetData(this.UUT);
                if (calibratingPeriodDefinition != null)
                {
                    this.UUT.CalIntervalObject = calibratingPeriodDefinition.Value;
                    this.UUT.CalIntervalDateTypeObject = calibratingPeriodDefinition.DateType;
                }
                else
                {
                    this.UUT.CalIntervalObject = 12;
                    this.UUT.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
                }

                if (this.UUT.InputSignalUnit == null)
                    this.UUT.InputSignalUnit = GlobalParam.Instance.DefaultTemperatureUnit.Display;
            }
            InitializeGraurationType();
        }


        public virtual void InitialLoaded()
        {

        }
        /// <summary>
        /// Does nothing when the current UUT type has no sub-types. With a sub-type ID set, the
        /// sub-type is looked up by that ID, and FirstOrDefault yields null when none matches.
        /// Without an ID, a new UUT takes the first sub-type and an existing UUT gets no selection.
        /// </summary>
        protected virtual void InitializeGraurationType()
        {
            if (this.UUT.CurrentUUTType.SubUUTTypeList != null && this.UUT.CurrentUUTType.SubUUTTypeList.Count > 0)
            {
                if (!this.UUT.UUTSubTypeID.HasValue)
                {
                    if (this.UUT.IsNew)
                    {
                        this.GraurationType = this.UUT.CurrentUUTType.SubUUTTypeList[0];
                    }
                    else if (this.UUT.UUTSubTypeID.HasValue)
                    {
                        GraurationType = this.UUT.CurrentUUTType.SubUUTTypeList.FirstOrDefault(t => t.UUTTypeID == this.UUT.UUTSubTypeID);
                    }
                }
                else
                {
                    GraurationType = this.UUT.CurrentUUTType.SubUUTTypeList.FirstOrDefault(t => t.UUTTypeID == this.UUT.UUTSubTypeID);
                }
            }
        }


        protected UUTType _GraurationType;
        public virtual UUTType GraurationType
        {
            get
            {
                return _GraurationType;
            }
            set
            {
                // Side effects run only when SetPropertyValue reports a change. The UUT's sub-type
                // is updated first, then a new UUT gets a fresh default calibration profile
                // (skipped when DUTWindowVM is null), and only then does the hook run, so it sees
                // the updated UUT.
                if (SetPropertyValue(ref _GraurationType, value, "GraurationType"))
                {
                    this.UUT.UUTSubType = value;
                    if (this.UUT.IsNew)
                    {
                        if (DUTWindowVM != null)
                            DUTWindowVM.UUTProfile = TemperatureDUTCalibrationProfile.GetDefaultCalibrationProfile(this.UUT);
                    }
                    GraurationTypeChanged();
                }
            }
        }

        public bool CanEditGraurationType
        {
            get
            {
                return true;
            }
        }


        /// <summary>
        /// Called after each actual sub-type change; empty here and overridden to apply
        /// type-specific defaults.
        /// </summary>
        protected virtual void GraurationTypeChanged()
        {
        }

        public IDelegateCommand CustomIndicatorToleranceCommand { get; private set; }
        public IDelegateCommand CustomSwitchErrorToleranceCommand { get; private set; }

        protected ObservableCollection<Cal2.DomainModel.Temperatures.TemperatureAccuracyType> _SupportAccuracyTypeList;

        public ObservableCollection<Cal2.DomainModel.Temperatures.TemperatureAccuracyType> SupportAccuracyTypeList
        {
            get { return _SupportAccuracyTypeList; }
            set { SetPropertyValue(ref _SupportAccuracyTypeList, value, () => this.SupportAccuracyTypeList); }
        }

        protected ObservableCollection<Cal2.DomainModel.Temperatures.TemperatureAccuracyType> _SupportSwitchErrorAccuracyTypeList;

        public ObservableCollection<Cal2.DomainModel.Temperatures.TemperatureAccuracyType> SupportSwitchErrorAccuracyTypeList
        {
            get { return _SupportSwitchErrorAccuracyTypeList; }
            set { SetPropertyValue(ref _SupportSwitchErrorAccuracyTypeList, value, () => this.SupportSwitchErrorAccuracyTypeList); }
        }

        protected ObservableCollection<double> _SupportFullSpanAccuracyList;

        public ObservableCollection<double> SupportFullSpanAccuracyList
        {
            get { return _SupportFullSpanAccuracyList; }
            set { SetPropertyValue(ref _SupportFullSpanAccuracyList, value, () => this.SupportFullSpanAccuracyList); }
        }

        protected ObservableCollection<double> _SupportRegularAccuracyList;

        public ObservableCollection<double> SupportRegularAccuracyList
        {
            get { return _SupportRegularAccuracyList; }
            set { SetPropertyValue(ref _SupportRegularAccuracyList, value, () => this.SupportRegularAccuracyList); }
        }

        protected bool _IsShowSwitchErrorAccuracy;

        public bool IsShowSwitchErrorAccuracy
        {
            get { return _IsShowSwitchErrorAccuracy; }
            set { SetPropertyValue(ref _IsShowSwitchErrorAccuracy, value, () => this.IsShowSwitchErrorAccuracy); }
        }

        public bool IsShowTemperatureAccuracyType
        {
            // True once at least one supported accuracy type has been added; the base constructor
            // leaves the list empty.
            get { return this.SupportAccuracyTypeList.Count > 0; }
        }
        public bool IsShowTemperatureSwitchErrorAccuracyType
        {
            get { return this.SupportSwitchErrorAccuracyTypeList.Count > 0; }
        }


        /// <summary>
        /// Opens the custom tolerance dialog on the indicator tolerances. Only a true result writes
        /// them back and re-serializes them into ToleranceCustomData, so a cancel or null result
        /// leaves the UUT unchanged. Exceptions go to ExceptionHelper instead of escaping the
        /// command.
        /// </summary>
        protected virtual void CustomIndicatorTolerance(Cal2.DomainModel.UUT uut)
        {
            try
            {
                NewCustomTemperatureToleranceViewModel viewmodel = new NewCustomTemperatureToleranceViewModel(uut.CustomTemperatureTolerance.Tolerances, uut);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_Temperature_NewCustomTemperatureToleranceView", viewmodel);
                if (result.HasValue && result.Value)
                {
                    uut.CustomTemperatureTolerance.Tolerances = viewmodel.Tolerances;
                    uut.ToleranceCustomData = uut.CustomTemperatureTolerance.WriteToBuffer();
                }
            }
            catch (Exception ex)
            {
                Cal2.Wpf.ModuleBase.ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Same flow for the second tolerance set, stored in ToleranceCustomData2; here the dialog
        /// is built without the UUT.
        /// </summary>
        protected virtual void CustomSwitchErrorTolerance(Cal2.DomainModel.UUT uut)
        {
            try
            {
                NewCustomTemperatureToleranceViewModel viewmodel = new NewCustomTemperatureToleranceViewModel(uut.CustomTemperatureTolerance2.Tolerances);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_Temperature_NewCustomTemperatureToleranceView", viewmodel);
                if (result.HasValue && result.Value)
                {
                    uut.CustomTemperatureTolerance2.Tolerances = viewmodel.Tolerances;
                    uut.ToleranceCustomData2 = uut.CustomTemperatureTolerance2.WriteToBuffer();
                }
            }
            catch (Exception ex)
            {
                Cal2.Wpf.ModuleBase.ExceptionHelper.HandleException(ex);
            }
        }

        public IDelegateCommand ManageCalLevelCommand { get; private set; }
        /// <summary>
        /// Reloads enabled calibration levels for the UUT type and the given sub-type. The previous
        /// level is kept when its LevelID is still listed and otherwise falls back to
        /// CalLevelList[0]. A null or empty list clears the level.
        /// </summary>
        protected virtual void RefreshCalLevelList(UUTType graurationType)
        {
            // Both resolutions are saved first and, when they had a value, written back at the
            // end, undoing whatever reassigning the level list and level did to them. A null
            // original is not restored.
            double? res2 = this.UUT.UUTResolution2;
            double? res1 = this.UUT.UUTResolution;
            string levelID = "";
            if (this.UUT.TemperatureCalibrationLevel != null)
                levelID = this.UUT.TemperatureCalibrationLevel.LevelID;
            this.UUT.CalLevelList = TemperatureUUTCalibrationLevelDAO.GetEnableData(this.UUT.CurrentUUTType, graurationType);
            if (this.UUT.CalLevelList != null && this.UUT.CalLevelList.Count > 0)
            {
                if (string.IsNullOrEmpty(levelID))
                {
                    this.UUT.TemperatureCalibrationLevel = this.UUT.CalLevelList[0];
                }
                else
                {
                    this.UUT.TemperatureCalibrationLevel = this.UUT.CalLevelList.FirstOrDefault(t => t.LevelID == levelID);
                    if (this.UUT.TemperatureCalibrationLevel == null)
                        this.UUT.TemperatureCalibrationLevel = this.UUT.CalLevelList[0];
                }
            }
            else
            {
                this.UUT.TemperatureCalibrationLevel = null;
            }
            if (res2.HasValue) this.UUT.UUTResolution2 = res2;
            if (res1.HasValue) this.UUT.UUTResolution = res1;
        }

        protected virtual void ManageCalLevel()
        {
            try
            {
                // The dialog edits the levels of the current type and sub-type. The list is
                // refreshed afterwards whatever the dialog returns, so anything saved inside it is
                // picked up.
                TemperatureUUTCalLevelManagementViewModel viewmodel = new TemperatureUUTCalLevelManagementViewModel(this.UUT.CurrentUUTType, this.UUT.UUTSubType);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_Temperature_UUTCalLevel_Management_View", viewmodel, DUTWindowVM.MyViewWindow);

                RefreshCalLevelList(GraurationType);
            }
            catch (Exception ex)
            {
                Cal2.Wpf.ModuleBase.ExceptionHelper.HandleException(ex);
            }
        }

        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        public virtual void OnRangeTextChanged(RoutedEventArgs e)
        {
            // 当自动划分测试点的时候 而且量程正确
            if (this.UUT.TemperatureProfile_IsShowAutoDivideSetPointButton
                && this.UUT.IsValialRange())
            {
                // A profile is generated when none exists, or when the existing one's range no
                // longer matches the UUT's range.
                if (DUTWindowVM.UUTProfile == null || IsNeedUpdateCalibrationProfile())
                {
                    DUTWindowVM.UUTProfile = TemperatureDUTCalibrationProfile.GetDefaultCalibrationProfile(this.UUT);
                }
            }
        }

        /// <summary>
        /// True only when auto-dividing is on, the window holds a TemperatureDUTCalibrationProfile
        /// with a range, and its upper value, lower value or unit differs from the UUT's. Example:
        /// a profile range of 0 to 100 with the UUT's upper value now 150 gives true. A profile of
        /// another type, or one without a range, gives false.
        /// </summary>
        public override bool IsNeedUpdateCalibrationProfile()
        {
            if (this.UUT.TemperatureProfile_IsShowAutoDivideSetPointButton)
            {
                TemperatureDUTCalibrationProfile dutProfile = DUTWindowVM.UUTProfile as TemperatureDUTCalibrationProfile;
                if (dutProfile != null && dutProfile.TemperatureMeasureRange != null)
                {
                    if (dutProfile.TemperatureMeasureRange.Upper.Value == this.UUT.InputSignalURV
                        && dutProfile.TemperatureMeasureRange.Unit == this.UUT.TemperatureUnitObject
                        && dutProfile.TemperatureMeasureRange.Lower.Value == this.UUT.InputSignalLRV)
                    {
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }



        /// <summary>
        /// Every check runs even after one fails, so errorMsg collects one message per problem. The
        /// result is false if the base check or any of these checks fails.
        /// </summary>
        public override bool IsValidData(StringBuilder errorMsg)
        {
            bool flag = base.IsValidData(errorMsg);

            // A null range and an empty range are both rejected.
            if (this.UUT.TemperatureMeasureRange == null || this.UUT.TemperatureMeasureRange.IsEmpty())
            {
                errorMsg.Append(LanguageHelper.Instance.GetString("LANG_COMMON_MEASUREMENTRANGECANNOTBEEMPTY"));
                errorMsg.AppendLine("!");
                flag = false;
            }

            if (!IsValidAccuracy(errorMsg))
            {
                flag = false;
            }
            if (!IsValidResolution(errorMsg))
            {
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Validity is decided entirely by the UUT; this method only adds the message.
        /// </summary>
        public override bool IsValidAccuracy(StringBuilder errorMsg)
        {
            if (this.UUT.IsValidTemperatureAccuracy())
                return true;
            errorMsg.Append(LanguageHelper.Instance.GetString("LANG_UUT_ACCURACYCANNOTBEEMPTY"));
            errorMsg.AppendLine("!");
            return false;
        }

        public override bool IsValidResolution(StringBuilder errorMsg)
        {
            // Checks UUT.Resolution, which must be present and strictly positive, so null or 0
            // fails.
            bool flag = this.UUT.Resolution.HasValue && this.UUT.Resolution.Value > 0;
            if (!flag)
            {
                errorMsg.Append(LanguageHelper.Instance.GetString("LANG_UUT_INVALIDDIVISION"));
                errorMsg.AppendLine("!");
            }

            return flag;
        }
    }
}
