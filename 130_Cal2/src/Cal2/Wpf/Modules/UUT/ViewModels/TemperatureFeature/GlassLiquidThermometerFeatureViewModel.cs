/*
 * Backs the editing of glass liquid thermometer features on a device under test. The constructor
 * fills the option lists for calibration level, immersion mode and localized thermal-fluid names.
 * It limits accuracy to fixed-value or custom, and seeds defaults for a new UUT that is not the
 * latest one. GetDefaultThermometerInfo opens a preset picker. When the user confirms, it copies
 * the range, unit, level, resolution, immersion mode, fluid and tolerances onto the UUT, and
 * writes the preset's calibration points into the window's temperature profile. A change of
 * graduation type triggers nothing here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Selbera.Domain;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Base.Views;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.Core.Services;

namespace Cal2.Wpf.Modules.UUT.ViewModels.TemperatureFeature
{
    /// <summary>
    /// 玻璃液体温度计特性的ViewModel
    /// </summary>
    [DUTFeatureViewModel("210000")]
    public class GlassLiquidThermometerFeatureViewModel : TemperatureFeatureViewModel
    {
        #region 构造
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="dutWindowVM">自己所在的窗体的ViewModel</param>
        /// <param name="uut">被检器具</param>
        /// <param name="configuration">器具配置</param>
        public GlassLiquidThermometerFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            // Binds the preset picker to a command, so the view can start
            // GetDefaultThermometerInfo.
            GetDefaultThermometerInfoCommand = new DelegateCommand(GetDefaultThermometerInfo);

            LevelList = GlassLiquidThermometerCalibrationLevel.GetAllTypes();
            ImmersionModeList = ThermometerImmersionMode.GetAllModes();
            // The entries are localized display texts, so UUT.WorkMedium holds localized text.
            // GetDefaultThermometerInfo matches preset fluid names against these same strings.
            ThermalFluidList = new List<string>() {
                LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_MERCURY"),
                LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_BOROSILICATEGLASSMERCURY"),
                LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_MERCURYALLOY"),
                LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_PENTANE"),
                LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_TOLUENE"),
                LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_ALCOHOL"),
                LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_KEROSENE"),
                LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_KEROSENEMIXTURE")};

            // Adds to the list inherited from the base class; any entries the base already put
            // there remain.
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.FixedValue);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.Custom);

            // The accuracy type falls back to FixedValue when the stored type is unknown, or when
            // the UUT is new and not the latest.
            if ((this.UUT.IsNew && !this.UUT.IsLatestUUT) || this.UUT.SelectedTemperatureAccuracyType.IsUnknown())
            {
                this.UUT.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FixedValue;
            }

            // These defaults apply only to a new UUT that is not the latest; values already
            // present are kept.
            if (this.UUT.IsNew && !this.UUT.IsLatestUUT)
            {
                // A tolerance that is missing or NaN becomes 0.1.
                if (!this.UUT.ToleranceFullSpan.HasValue || double.IsNaN(this.UUT.ToleranceFullSpan.Value))
                    this.UUT.ToleranceFullSpan = 0.1;

                // An empty work medium takes the first fluid in the list.
                if (string.IsNullOrEmpty(uut.WorkMedium))
                    this.UUT.WorkMedium = ThermalFluidList.FirstOrDefault();

                // A stored resolution is kept. Otherwise the first resolution supported by the
                // current calibration level is used.
                this.UUT.UUTResolution = this.UUT.UUTResolution.HasValue ? this.UUT.UUTResolution.Value : this.UUT.GlassLiquidThermometerLevel.SupportResolutionList.FirstOrDefault();
            }
        }

        #endregion

        #region GlassLiquidThermometerFeatureViewModel

        private List<GlassLiquidThermometerCalibrationLevel> _LevelList;
        public List<GlassLiquidThermometerCalibrationLevel> LevelList
        {
            get { return _LevelList; }
            set { SetPropertyValue(ref _LevelList, value, () => LevelList); }
        }

        private List<ThermometerImmersionMode> _ImmersionModeList;
        public List<ThermometerImmersionMode> ImmersionModeList
        {
            get { return _ImmersionModeList; }
            set { SetPropertyValue(ref _ImmersionModeList, value, () => ImmersionModeList); }
        }

        private List<string> _ThermalFluidList;
        public List<string> ThermalFluidList
        {
            get { return _ThermalFluidList; }
            set { SetPropertyValue(ref _ThermalFluidList, value, () => ThermalFluidList); }
        }

        /// <summary>
        /// 获取温度计缺省属性
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand GetDefaultThermometerInfoCommand { get; private set; }

        /// <summary>
        /// 获取温度计缺省属性
        /// </summary>
        public void GetDefaultThermometerInfo()
        {
            // The dialog starts with the current graduation type preselected.
            GetDefaultGlassLiquidThermometerInfoViewModel viewModel = new GetDefaultGlassLiquidThermometerInfoViewModel(GraurationType);
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_Temperature_GetDefaultGlassLiquidThermometerInfoView", viewModel);
            // The UUT changes only when the user confirms (true) and the chosen preset has a
            // Number. A cancelled or closed dialog (false or null) leaves everything as it was.
            if (result.HasValue && result.Value && viewModel.SelectedThermometer.Number != null)
            {
                // Maps the dialog's sub-type back to the matching entry in the current UUT type's
                // sub-type list by ID. The result is null when no entry matches.
                this.GraurationType = this.UUT.CurrentUUTType.SubUUTTypeList.FirstOrDefault(t => t.UUTTypeID == viewModel.GraurationType.UUTTypeID);
                this.UUT.InputSignalLRV = viewModel.SelectedThermometer.LRV;
                this.UUT.InputSignalURV = viewModel.SelectedThermometer.URV;
                // Preset ranges, tolerances and points are all treated as Celsius.
                this.UUT.TemperatureUnitObject = Selbera.Domain.Thermology.TemperatureUnit.C;
                // The level is derived from the resolution: 0.1 or coarser gives General, and
                // finer gives Precision. For example, 0.2 gives General and 0.05 gives Precision.
                this.UUT.GlassLiquidThermometerLevel = viewModel.SelectedThermometer.Resolution >= 0.1 ? GlassLiquidThermometerCalibrationLevel.General : GlassLiquidThermometerCalibrationLevel.Precision;
                this.UUT.UUTResolution = viewModel.SelectedThermometer.Resolution;

                this.UUT.ImmersionModeObject = viewModel.SelectedThermometer.ImmersionMode;

                // An empty preset fluid keeps the current medium. A name not found in
                // ThermalFluidList falls back to the pentane text.
                if (!string.IsNullOrEmpty(viewModel.SelectedThermometer.ThermalFluid))
                {
                    if (ThermalFluidList.Contains(viewModel.SelectedThermometer.ThermalFluid))
                        this.UUT.WorkMedium = viewModel.SelectedThermometer.ThermalFluid;
                    else
                        this.UUT.WorkMedium = LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_PENTANE");
                }

                // Exactly one tolerance value means one fixed tolerance over the full span. Any
                // other count builds a custom table.
                if (viewModel.SelectedThermometer.Tolerance.Count() == 1)
                {
                    this.UUT.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FixedValue;
                    this.UUT.ToleranceFullSpan = viewModel.SelectedThermometer.Tolerance[0];
                }
                else
                {
                    this.UUT.SelectedTemperatureAccuracyType = TemperatureAccuracyType.Custom;
                    // Replaces the custom tolerance list, discarding earlier entries.
                    this.UUT.CustomTemperatureTolerance.Tolerances = new System.Collections.ObjectModel.ObservableCollection<TemperatureTolerance>();
                    // Segment i runs from the previous deviation point (LRV when i is 0) to
                    // deviation point i (URV when i equals the number of points). The indexing
                    // expects one more tolerance than deviation points. Example: LRV -30, URV 100,
                    // points [0, 50], tolerances [0.5, 0.2, 0.3] give [-30,0]±0.5, [0,50]±0.2 and
                    // [50,100]±0.3.
                    for (int i = 0; i < viewModel.SelectedThermometer.Tolerance.Count(); i++)
                    {
                        double lrv;
                        double urv;
                        if (i == 0)
                        {
                            lrv = viewModel.SelectedThermometer.LRV;
                        }
                        else
                        {
                            lrv = viewModel.SelectedThermometer.ToleranceDeviationPoints[i - 1];
                        }
                        if (i == viewModel.SelectedThermometer.ToleranceDeviationPoints.Count())
                        {
                            urv = viewModel.SelectedThermometer.URV;
                        }
                        else
                        {
                            urv = viewModel.SelectedThermometer.ToleranceDeviationPoints[i];
                        }
                        // Up and down formulas share the same value, so each segment's tolerance
                        // is symmetric.
                        TemperatureTolerance tolerance = new TemperatureTolerance()
                        {
                            Range = new TemperatureRange(lrv, urv, Selbera.Domain.Thermology.TemperatureUnit.C),
                            Type = TemperatureToleranceType.Temperature,
                            ToleranceUnit = Selbera.Domain.Thermology.TemperatureUnit.C,
                            UpToleranceFormula = viewModel.SelectedThermometer.Tolerance[i].ToString(),
                            DownToleranceFormula = viewModel.SelectedThermometer.Tolerance[i].ToString()
                        };
                        this.UUT.CustomTemperatureTolerance.Tolerances.Add(tolerance);
                    }
                }

                // The profile is touched only when the preset carries calibration points.
                if (viewModel.SelectedThermometer.CalibrationPoints != null && viewModel.SelectedThermometer.CalibrationPoints.Length > 0)
                {
                    // Reuses the window's profile when it is a temperature profile. Otherwise it
                    // starts a new one using one-way point division.
                    TemperatureDUTCalibrationProfile profile = DUTWindowVM.UUTProfile as TemperatureDUTCalibrationProfile;
                    if (profile == null)
                    {
                        profile = new TemperatureDUTCalibrationProfile();
                        profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                    }
                    // Uses the first indicator test item, creating and enabling one when the
                    // profile has none.
                    TemperatureCalibrationItem calItem = profile.TestItems.FirstOrDefault(t => t.Type == TemperatureCalibrationItemType.Indicator);
                    if (calItem == null)
                    {
                        calItem = new TemperatureIndicatorCalibrationItem();
                        calItem.IsEnable = true;
                        profile.TestItems.Add(calItem);
                    }
                    // The preset points replace any earlier points of this item.
                    calItem.Points = new System.Collections.ObjectModel.ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
                    foreach (double point in viewModel.SelectedThermometer.CalibrationPoints)
                    {
                        calItem.Points.Add(new GeneralTemperatureTaskCalPointInfo(point, this.UUT.TemperatureUnitObject.ToString()));
                        // Sequencing runs after every addition, so the numbering is reapplied to
                        // the whole collection each time.
                        SequencingService.SetCollectionSequence(calItem.Points);
                    }
                    // Copies the measure range after LRV and URV were set above, so the profile
                    // matches the preset's range.
                    profile.TemperatureMeasureRange = this.UUT.TemperatureMeasureRange;
                    // Assigning the profile back makes a newly created profile the window's
                    // current one.
                    DUTWindowVM.UUTProfile = profile;
                }
            }
        }
        #endregion

        /// <summary>
        /// Empty override: changing the graduation type causes no further updates in this view
        /// model.
        /// </summary>
        protected override void GraurationTypeChanged()
        {
        }
    }
}
