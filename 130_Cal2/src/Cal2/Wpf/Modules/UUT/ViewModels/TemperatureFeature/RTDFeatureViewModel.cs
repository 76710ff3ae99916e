/*
 * Backs the feature editor for resistance thermometers. It offers wire and component types, a flag
 * for whether the converter accepts custom arguments, a technical indicator and a delta-TCR
 * tolerance table. The GraurationType setter writes the sub-type to the UUT and, for a new UUT,
 * replaces the window's profile with the default. The first assignment from null only reloads
 * calibration levels. Later changes go through GraurationTypeChanged, which may rebuild the
 * indicator from converter defaults and then reloads levels. RefreshCalLevelList reloads the level
 * list and restores the previous level and resolutions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Domain;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base.Views;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Util;

namespace Cal2.Wpf.Modules.UUT.ViewModels.TemperatureFeature
{
    /// <summary>
    /// 铂电阻、铜电阻温度计、锗电阻温度计、电子体温计的界面viewmodel
    /// </summary>
    [DUTFeatureViewModel("200200")]
    public class RTDFeatureViewModel : TemperatureSensorFeatureViewModelBase
    {
        #region 构造
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="dutWindowVM">自己所在的窗体的ViewModel</param>
        /// <param name="uut">器具对象</param>
        /// <param name="configuration">器具配置对象</param>
        public RTDFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            // The wire-type command recalculates IsTwoWireType, so the view can refresh it after
            // the wire type is picked.
            EditRTDTechnicalIndicatorCommand = new DelegateCommand(EditRTDTechnicalIndicator);
            WireTypeChangedCommand = new DelegateCommand(WireTypeChanged);

            WireTypeList = RTDWireType.GetAllRTDWireTypes();
            ComponentTypeList = RTDComponentType.GetComponentTypes();

            // GraurationType may be unset and the sub-type may have no converter, as in
            // GraurationTypeChanged.
            RTDConverterBase converter = this.GraurationType != null ? TSensorConverterHelper.GetRTDConversion(this.GraurationType.UUTTypeID) : null;

            // CanCustomArgs stays false when no converter exists for the sub-type.
            if (converter != null)
                CanCustomArgs = converter.IsCustomArgs;

            // A fresh, non-copied UUT that is not the latest gets an indicator from converter
            // defaults plus the default tolerance table. GetTechnicalIndicator needs a
            // GraurationType and a converter for it.
            if (UUT.IsNew && !UUT.IsLatestUUT && !DUTWindowVM.IsCopy)
            {
                UUT.RTDTechnicalIndicator = GetTechnicalIndicator();
                RefreshDeltaTCRTolerance();
            }

            // A missing lead diameter becomes 0, so IsValidData's two-wire check passes for stored
            // UUTs.
            if (!UUT.TCDiameter.HasValue)
                UUT.TCDiameter = 0;

            // Syncs IsTwoWireType with the stored wire type at startup.
            WireTypeChanged();

            // Builds default tolerances when none exist. Otherwise it selects the first existing
            // entry.
            if (UUT.CustomTemperatureTolerance2.Tolerances == null)
                RefreshDeltaTCRTolerance();
            else
                SelectedDeltaTCRTolerance = UUT.CustomTemperatureTolerance2.Tolerances.FirstOrDefault();
        }
        #endregion

        #region RTDFeatureViewModel

        /// <summary>
        /// 编辑热电阻技术指标
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand EditRTDTechnicalIndicatorCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand WireTypeChangedCommand { get; private set; }

        private List<RTDWireType> _WireTypeList;
        public List<RTDWireType> WireTypeList
        {
            get { return _WireTypeList; }
            set
            {
                SetPropertyValue(ref _WireTypeList, value, () => WireTypeList);
            }
        }

        private List<RTDComponentType> _ComponentTypeList;
        public List<RTDComponentType> ComponentTypeList
        {
            get { return _ComponentTypeList; }
            set
            {
                SetPropertyValue(ref _ComponentTypeList, value, () => ComponentTypeList);
            }
        }

        /// <summary>
        /// True for Wire2 and Wire2To4, as computed by WireTypeChanged.
        /// </summary>
        private bool _IsTwoWireType = false;
        public bool IsTwoWireType
        {
            get { return _IsTwoWireType; }
            set { SetPropertyValue(ref _IsTwoWireType, value, () => IsTwoWireType); }
        }

        private bool _CanCustomArgs;
        public bool CanCustomArgs
        {
            get { return _CanCustomArgs; }
            set { SetPropertyValue(ref _CanCustomArgs, value, () => CanCustomArgs); }
        }

        /// <summary>
        /// Holds the first entry of UUT.CustomTemperatureTolerance2.Tolerances. It is reset
        /// whenever that list is rebuilt or edited.
        /// </summary>
        private TemperatureTolerance _SelectedDeltaTCRTolerance;
        public TemperatureTolerance SelectedDeltaTCRTolerance
        {
            get { return _SelectedDeltaTCRTolerance; }
            set { SetPropertyValue(ref _SelectedDeltaTCRTolerance, value, () => SelectedDeltaTCRTolerance); }
        }

        private UUTType _GraurationType;
        public override UUTType GraurationType
        {
            get { return _GraurationType; }
            set
            {
                // Records whether the old value was null before SetPropertyValue replaces it. This
                // decides which branch runs below.
                bool isNull = _GraurationType == null;
                // The body runs only when SetPropertyValue reports a change.
                if (SetPropertyValue<UUTType>(ref _GraurationType, value, () => GraurationType))
                {
                    this.UUT.UUTSubType = value;
                    // For a new UUT, any profile in the window is replaced by the default for the
                    // new sub-type.
                    if (UUT.IsNew)
                    {
                        if (DUTWindowVM != null)
                            DUTWindowVM.UUTProfile = Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureDUTCalibrationProfile.GetDefaultCalibrationProfile(this.UUT);
                    }
                    // Going from null to a value only reloads levels. Changing between values
                    // calls GraurationTypeChanged, which also reloads levels.
                    if (!isNull)
                        GraurationTypeChanged();
                    else
                        if (GraurationType != null)
                            RefreshCalLevelList(GraurationType);
                }
            }
        }
        #endregion

        #region ViewModelBase members

        void WireTypeChanged()
        {
            if (UUT != null)
            {
                IsTwoWireType = UUT.RTDWireType == RTDWireType.Wire2 || UUT.RTDWireType == RTDWireType.Wire2To4;
            }
            else
                IsTwoWireType = false;
        }

        /// <summary>
        /// Starts from the base result. It fails when a two-wire UUT (Wire2 only, not Wire2To4) has
        /// no lead diameter, or when the component type is Unknow.
        /// </summary>
        public override bool IsValidData()
        {
            bool result = base.IsValidData();

            if (UUT.RTDWireType == RTDWireType.Wire2 && !UUT.TCDiameter.HasValue)
                result = false;
            if (UUT.RTDComponentType == RTDComponentType.Unknow)
                result = false;

            return result;
        }

        #endregion

        #region ViewBase

        /// <summary>
        /// Runs only when the current UUT type has sub-types. A new UUT without a stored sub-type
        /// gets the entry with ID 20020000. An existing UUT without one stays unset. A stored ID is
        /// resolved in the list and gives null if absent.
        /// </summary>
        protected override void InitializeGraurationType()
        {
            if (UUT.CurrentUUTType.SubUUTTypeList != null && UUT.CurrentUUTType.SubUUTTypeList.Count > 0)
            {
                if (!UUT.UUTSubTypeID.HasValue)
                {
                    if (UUT.IsNew)
                        GraurationType = UUT.CurrentUUTType.SubUUTTypeList.FirstOrDefault(t => t.UUTTypeID == 20020000);
                }
                else
                {
                    GraurationType = UUT.CurrentUUTType.SubUUTTypeList.FirstOrDefault(t => t.UUTTypeID == UUT.UUTSubTypeID);
                }
            }
        }

        /// <summary>
        /// The finally block reloads calibration levels even if the converter lookup or indicator
        /// creation throws; the exception still propagates.
        /// </summary>
        protected override void GraurationTypeChanged()
        {
            try
            {
                RTDConverterBase converter = TSensorConverterHelper.GetRTDConversion(this.GraurationType.UUTTypeID);

                if (converter != null)
                {
                    CanCustomArgs = converter.IsCustomArgs;
                }

                bool defaultData = false;
                // The indicator is rebuilt when it is missing, has no graduation type, belongs to
                // another sub-type, or the UUT is new. For any new UUT, hand edits are lost on a
                // sub-type change.
                if (UUT.RTDTechnicalIndicator == null
                    || UUT.RTDTechnicalIndicator.GraduationType == null
                    || UUT.IsNew
                    || UUT.RTDTechnicalIndicator.GraduationType.UUTTypeID != GraurationType.UUTTypeID)
                    defaultData = true;

                if (defaultData)
                    UUT.RTDTechnicalIndicator = GetTechnicalIndicator();
            }
            finally
            {
                RefreshCalLevelList(GraurationType);
            }
        }

        /// <summary>
        /// Saves the level ID and both resolutions before reloading. Afterwards it restores the
        /// level by ID, and then the resolutions, so the values held before the refresh survive the
        /// level being reassigned.
        /// </summary>
        protected override void RefreshCalLevelList(UUTType graurationType)
        {
            double? originalTCResoltion2 = UUT.UUTResolution2;
            double? originalTCResoltion = UUT.UUTResolution;

            string levelID = "";
            if (UUT.TemperatureCalibrationLevel != null)
                levelID = UUT.TemperatureCalibrationLevel.LevelID;

            UUT.CalLevelList = TemperatureUUTCalibrationLevelDAO.GetEnableData(UUT.CurrentUUTType, graurationType);

            // Ensures UnKnown is always an option in the reloaded list.
            if (!UUT.CalLevelList.Contains(TemperatureUUTCalibrationLevel.UnKnown))
                UUT.CalLevelList.Add(TemperatureUUTCalibrationLevel.UnKnown);

            if (UUT.CalLevelList != null && UUT.CalLevelList.Count > 0)
            {
                // The previous level is matched by ID. The result is null when the new list lacks
                // it.
                if (!string.IsNullOrEmpty(levelID))
                {
                    UUT.TemperatureCalibrationLevel = UUT.CalLevelList.FirstOrDefault(t => t.LevelID == levelID);
                }
                // Falls back to the entry with the fixed level ID when no previous level matched.
                if (UUT.TemperatureCalibrationLevel == null)
                    UUT.TemperatureCalibrationLevel = UUT.CalLevelList.FirstOrDefault(t => t.LevelID == "079FDF40850B49F2B73704E0E862835F");
            }
            else
            {
                UUT.TemperatureCalibrationLevel = null;
            }

            if (originalTCResoltion2.HasValue)
                UUT.UUTResolution2 = originalTCResoltion2.Value;

            if (originalTCResoltion.HasValue)
                UUT.UUTResolution = originalTCResoltion.Value;
        }

        /// <summary>
        /// 编辑热电阻技术指标
        /// </summary>
        private void EditRTDTechnicalIndicator()
        {
            // The dialog edits a serialized clone, or a fresh default, so cancelling leaves the
            // UUT's indicator untouched.
            RTDTechnicalIndicator originalRTD = null;
            if (UUT.RTDTechnicalIndicator == null)
            {
                originalRTD = GetTechnicalIndicator();
            }
            else
            {
                originalRTD = CloneHelper.CloneSerialiableObject<RTDTechnicalIndicator>(UUT.RTDTechnicalIndicator);
            }
            EditRTDTechnicalIndicatorViewModel viewModel = new EditRTDTechnicalIndicatorViewModel(originalRTD);
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_UUT_InputRTDTechnicalIndicatorView", viewModel);
            // Only a confirmed dialog (true) replaces the indicator with the edited one.
            if (result.HasValue && result.Value)
            {
                UUT.RTDTechnicalIndicator = viewModel.RTDTechnicalIndicator;
            }
        }

        /// <summary>
        /// Builds an indicator from the UUT range, set only when both bounds exist, and from the
        /// converter's default R0, a, b and c. GraurationType and its converter must be non-null,
        /// since both are dereferenced.
        /// </summary>
        protected RTDTechnicalIndicator GetTechnicalIndicator()
        {
            RTDConverterBase converter = TSensorConverterHelper.GetRTDConversion(this.GraurationType.UUTTypeID);
            RTDTechnicalIndicator result = null;
            result = new RTDTechnicalIndicator();
            if (UUT.InputSignalLRV.HasValue && UUT.InputSignalURV.HasValue)
                result.Range = new MetrologyBase.Temperatures.TemperatureRange(UUT.InputSignalLRV.Value, UUT.InputSignalURV.Value, UUT.TemperatureUnitObject);
            result.GraduationType = this.GraurationType;

            // When the default arguments are not RTDConversionArgs, the coefficients keep their
            // initial values.
            RTDConversionArgs args = converter.GetSensorDefaultArgs() as RTDConversionArgs;
            if (args != null)
            {
                result.R0 = args.R0;
                result.a = args.a;
                result.b = args.b;
                result.c = args.c;
            }
            return result;
        }

        /// <summary>
        /// Runs the base refresh first, then applies the RTD default delta-TCR tolerance, then
        /// selects its first entry.
        /// </summary>
        public override void RefreshDeltaTCRTolerance()
        {
            base.RefreshDeltaTCRTolerance();
            RTDInfo.SetDefaultDeltaTCRTolerance(UUT);
            SelectedDeltaTCRTolerance = UUT.CustomTemperatureTolerance2.Tolerances.FirstOrDefault();
        }

        /// <summary>
        /// Edits the delta-TCR table in a dialog. On confirm it stores the list, serializes it into
        /// ToleranceCustomData2 and reselects the first entry. Errors go to ExceptionHelper instead
        /// of propagating.
        /// </summary>
        protected override void CustomSwitchErrorTolerance(DomainModel.UUT uut)
        {
            try
            {
                NewCustomTemperatureToleranceViewModel viewModel = new NewCustomTemperatureToleranceViewModel(uut.CustomTemperatureTolerance2.Tolerances);

                bool? isOK = _uiVisualizer.ShowDialog("Cal2UI_Temperature_NewCustomTemperatureToleranceView", viewModel);
                if (isOK.HasValue && isOK.Value)
                {
                    uut.CustomTemperatureTolerance2.Tolerances = viewModel.Tolerances;
                    uut.ToleranceCustomData2 = uut.CustomTemperatureTolerance2.WriteToBuffer();
                    SelectedDeltaTCRTolerance = uut.CustomTemperatureTolerance2.Tolerances.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        #endregion
    }
}
