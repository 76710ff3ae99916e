/*
 * View model for the wizard page that edits a pressure-switch unit under test. InitView fills the
 * option lists the page binds to, copies stored values into the page's tolerance fields, seeds
 * defaults for a new unit and then calls SelectedIndexChange. SelectedIndexChange keeps the
 * tolerance type, the tolerance value and the visibility of the two accuracy editors in step, and
 * it needs AccuracyTypeList to be set and non-empty. IsValid checks the entries and, only when
 * they pass, writes the range text back. All edited data lives on the UUT object passed to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.UUT.Views.UUTWizard;

namespace Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard
{
    class PressureSwitchesFeatureViewModel : FeatureInfoPageViewModel
    {
        #region -- Public Properties --

        /// <summary>
        /// Backing field for the setpoint regulate visibility; InitView sets it and the deadband
        /// one together, so both are Visible or both Collapsed.
        /// </summary>
        private Visibility _SwitchDeadbandRegulateVisible;

        public Visibility SwitchDeadbandRegulateVisible
        {
            get { return _SwitchDeadbandRegulateVisible; }
            set
            {
                SetPropertyValue(ref _SwitchDeadbandRegulateVisible, value, "SwitchDeadbandRegulateVisible");
            }
        }
        private Visibility _SwitchSetPointRegulateVisible;

        public Visibility SwitchSetPointRegulateVisible
        {
            get { return _SwitchSetPointRegulateVisible; }
            set
            {
                SetPropertyValue(ref _SwitchSetPointRegulateVisible, value, "SwitchSetPointRegulateVisible");
            }
        }

        private ObservableCollection<PressureSwitchTripType> _PressureSwitchTripTypeList;

        public ObservableCollection<PressureSwitchTripType> PressureSwitchTripTypeList
        {
            get { return _PressureSwitchTripTypeList; }
            set { SetPropertyValue(ref _PressureSwitchTripTypeList, value, "PressureSwitchTripTypeList"); }
        }

        private ObservableCollection<RegulateType> _RegulateSetPointList;
        public ObservableCollection<RegulateType> RegulateSetPointList
        {
            get { return _RegulateSetPointList; }
            set { SetPropertyValue(ref _RegulateSetPointList, value, "RegulateSetPointList"); }
        }

        private List<Unit> _PressureUnitList;
        public List<Unit> PressureUnitList
        {
            get { return _PressureUnitList; }
            set { SetPropertyValue(ref _PressureUnitList, value, "PressureUnitList"); }
        }

        private List<AccuracyType> _AccuracyTypeList;
        public List<AccuracyType> AccuracyTypeList
        {
            get { return _AccuracyTypeList; }
            set { SetPropertyValue(ref _AccuracyTypeList, value, "AccuracyTypeList"); }
        }

        private List<PressureSensorType> _PressureSensorTypeList;
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }

        private List<ServiceConditionType> _ServiceConditionTypeList;
        public List<ServiceConditionType> ServiceConditionTypeList
        {
            get { return _ServiceConditionTypeList; }
            set { SetPropertyValue(ref _ServiceConditionTypeList, value, "ServiceConditionTypeList"); }
        }

        private ObservableCollection<Double> _ResolutionList;
        public ObservableCollection<Double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, "ResolutionList"); }
        }

        /// <summary>
        /// Verification grades read from the global pressure-switch settings in InitView; the code
        /// allows it to be null, and its first entry serves as the default grade.
        /// </summary>
        public ObservableCollection<Double> AccuracyGradeCN { get; set; }

        /// <summary>
        /// AccuracyCN is made Visible and AccuracyOne Collapsed for the verification-level
        /// tolerance type, and the reverse for full span; other types leave both unchanged.
        /// </summary>
        private Visibility _AccuracyCN;
        public Visibility AccuracyCN
        {
            get { return _AccuracyCN; }
            set { SetPropertyValue(ref _AccuracyCN, value, "AccuracyCN"); }
        }

        private Visibility _AccuracyOne;
        public Visibility AccuracyOne
        {
            get { return _AccuracyOne; }
            set { SetPropertyValue(ref _AccuracyOne, value, "AccuracyOne"); }
        }

        #region -- Wait Properties --

        /// <summary>
        /// The three wait flags start true in the constructor, and nothing in this class sets them
        /// back to false.
        /// </summary>
        private bool _IsWaitingForDataLRV = false;
        public bool IsWaitingForDataLRV
        {
            get { return _IsWaitingForDataLRV; }
            set
            {
                SetPropertyValue(ref _IsWaitingForDataLRV, value, "IsWaitingForDataLRV");
            }
        }
        private bool _IsWaitingForDataURV = false;
        public bool IsWaitingForDataURV
        {
            get { return _IsWaitingForDataURV; }
            set
            {
                SetPropertyValue(ref _IsWaitingForDataURV, value, "IsWaitingForDataURV");
            }
        }
        private bool _IsWaitingForDataAccuracy = false;
        public bool IsWaitingForDataAccuracy
        {
            get { return _IsWaitingForDataAccuracy; }
            set
            {
                SetPropertyValue(ref _IsWaitingForDataAccuracy, value, "IsWaitingForDataAccuracy");
            }
        }

        #endregion

        #endregion

        #region -- Constructor --
        public PressureSwitchesFeatureViewModel(Cal2.DomainModel.UUT uut)
            : base(uut)
        {
            IsWaitingForDataLRV = IsWaitingForDataURV = IsWaitingForDataAccuracy = true;
            _UUTTypeID = 100400;
            // Resolution choices step down by a factor of ten from 1 to 0.00001; InitView gives a
            // new UUT the first entry, 1.
            this.ResolutionList = new ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
        }
        #endregion


        #region -- Public Methods --

        protected override void InitView()
        {
            base.InitView();
            this.PressureSwitchTripTypeList = new ObservableCollection<PressureSwitchTripType>(PressureSwitchTripType.GetPressureSwitchTripTypetems());
            this.RegulateSetPointList = new ObservableCollection<RegulateType>(RegulateType.GetRegulateTypeItems());

            this.PressureUnitList = Unit.GetPressureUnits();

            this.ServiceConditionTypeList = ServiceConditionType.GetServiceConditionType();
            this.PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            // Accuracy types come from the profile when one is attached, otherwise from a lookup
            // keyed on this UUT's configuration.
            if (UUTProfile != null)
            {
                AccuracyTypeList = UUTProfile.GetAccuracyTypeList();
            }
            else
            {
                AccuracyTypeList = GlobalDAO.GetAccuracyTypeListByUUTConfiguration(this.UUT);
            }

            AccuracyGradeCN = GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList;

            // Copies the stored ToleranceSpan into the field for its tolerance type, so that
            // SelectedIndexChange can copy it back. For example, a verification-level UUT with a
            // span of 1.5 gets ToleranceLevelSelectedItem = 1.5.
            if (UUT.ToleranceSpan != null)
            {
                if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
                {
                    UUT.ToleranceLevelSelectedItem = UUT.ToleranceSpan.Value;
                }
                else if (UUT.SelectedToleranceType == AccuracyType.FullSpan)
                {
                    UUT.ToleranceFullSpan = UUT.ToleranceSpan;
                }
            }
            // Defaults for a new UUT only: the global default pressure unit, the first
            // verification grade, the calibration interval found for this UUT if any, and the
            // coarsest resolution.
            if (UUT.IsNew)
            {
                UUT.InputSignalUnit = GlobalParam.Instance.DefaultPressureUnit.Name;

                if (AccuracyGradeCN != null) UUT.ToleranceLevelSelectedItem = AccuracyGradeCN[0];

                CalibratingPeriodDefinition cal = CalibratingPeriodDAO.GetData(this.UUT);
                if (cal != null)
                {
                    // The period value is cast to byte before it is stored as the interval.
                    UUT.CalInterval = (byte)cal.Value;
                    UUT.CalIntervalDateTypeObject = cal.DateType;
                }
                UUT.Resolution = ResolutionList[0];
            }
            // The regulate choices are shown only for one company value. In every other case they
            // are hidden, and both regulate types are forced to UnRegulate so the hidden fields
            // cannot keep another setting.
            if (ACalProductInfo.Company == CompanyName.synonix)
            {
                this.SwitchSetPointRegulateVisible = Visibility.Visible;
                this.SwitchDeadbandRegulateVisible = Visibility.Visible;
            }
            else
            {
                this.SwitchSetPointRegulateVisible = Visibility.Collapsed;
                this.SwitchDeadbandRegulateVisible = Visibility.Collapsed;
                UUT.SwitchSetPointRegulateType = RegulateType.UnRegulate;
                UUT.SwitchDeadbandRegulateType = RegulateType.UnRegulate;
            }
            // Runs last, after AccuracyTypeList and AccuracyGradeCN are loaded, because it indexes
            // both.
            this.SelectedIndexChange();
        }

        /// <summary>
        /// Brings SelectedToleranceType into AccuracyTypeList, then pushes the matching editor
        /// value into ToleranceSpan and toggles the accuracy editors. An Unknow type, or one the
        /// list does not contain, becomes the first list entry. Any other type is replaced by the
        /// list entry with the same TypeID, so the selection is the instance the list itself holds.
        /// </summary>
        public void SelectedIndexChange()
        {
            if (UUT.SelectedToleranceType == AccuracyType.Unknow || !AccuracyTypeList.Contains(UUT.SelectedToleranceType))
                UUT.SelectedToleranceType = AccuracyTypeList[0];
            else
                UUT.SelectedToleranceType = AccuracyTypeList.Where(t => t.TypeID == UUT.SelectedToleranceType.TypeID).FirstOrDefault();


            // Full span takes ToleranceSpan straight from ToleranceFullSpan.
            if (UUT.SelectedToleranceType == AccuracyType.FullSpan)
            {
                UUT.ToleranceSpan = UUT.ToleranceFullSpan;
                AccuracyOne = Visibility.Visible;
                AccuracyCN = Visibility.Collapsed;

            }
            else if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
            {
                // A grade missing from the list is reset to the first grade, e.g. a stored 0.7
                // that is not among the grades becomes AccuracyGradeCN[0]. The span then follows
                // the grade.
                if (AccuracyGradeCN != null && !AccuracyGradeCN.Contains(UUT.ToleranceLevelSelectedItem))
                    UUT.ToleranceLevelSelectedItem = AccuracyGradeCN[0];

                UUT.ToleranceSpan = UUT.ToleranceLevelSelectedItem;
                AccuracyOne = Visibility.Collapsed;
                AccuracyCN = Visibility.Visible;
            }
        }

        #endregion

        #region -- Dialog Actions --
        /// <summary>
        /// Each check is skipped once an earlier one has failed: range, then accuracy, then the
        /// service condition.
        /// </summary>
        internal override bool IsValid()
        {

            bool isValid = this.UUT.IsValialRange();
            isValid = isValid && this.UUT.IsValialAccuracy();

            // A service condition is required only when IsConSTSoftware is set.
            isValid = isValid && (!IsConSTSoftware || this.UUT.ServiceConditionID != null);

            if (isValid)
            {
                // Reached only after the range check has passed, and reads both bounds with
                // .Value. For example, LRV 0, URV 10 and unit "kPa" give "(0~10)kPa".
                this.UUT.InputSignalString = string.Format("({0}~{1}){2}", this.UUT.InputSignalLRV.Value,
                    this.UUT.InputSignalURV.Value, this.UUT.InputSignalUnit);
            }

            return isValid;
        }
        #endregion
    }
}
