/*
 * Drives the features step of the UUT wizard for dial pressure gauges, including the electric
 * contact and precision kinds, by reading and writing the shared UUT object from the base class.
 * InitView fills the option lists and picks the verification level list by UUT type. It then
 * copies the saved ToleranceSpan into the editor field for the saved tolerance type, sets defaults
 * for a new UUT, and calls SelectedIndexChange and then PrecisionTypeSelectedChange.
 * SelectedIndexChange keeps ToleranceSpan in step with the active tolerance type and shows only
 * that type's accuracy editor. RangeHighChange derives a default resolution,
 * NewCustomAccuracyMethod opens the custom accuracy dialog, and IsValid decides whether the step
 * may be left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using System.Collections.ObjectModel;

namespace Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard
{
    public class DialPressureGaugeFeatureViewModel : FeatureInfoPageViewModel
    {
        /// <summary>
        /// All four waiting-for-data flags start true, and uutTypeID seeds _UUTTypeID, so the base
        /// class SetFeatureData treats a page as already built for that type.
        /// </summary>
        public DialPressureGaugeFeatureViewModel(Cal2.DomainModel.UUT uut, int uutTypeID)
            : base(uut)
        {
            this.CustomAccuracyCommand = new Windows.Mvvm.DelegateCommand(this.NewCustomAccuracyMethod);
            this.IsWaitingForDataLRV = this.IsWaitingForDataURV = this.IsWaitingForDataAccuracy = this.IsWaitingForDataResolution = true;
            this._UUTTypeID = uutTypeID;
        }

        /// <summary>
        /// Filled by MEF composition rather than by the constructor; NewCustomAccuracyMethod shows
        /// its dialog through it, so composition has to happen before the custom accuracy command
        /// runs.
        /// </summary>
        [System.ComponentModel.Composition.Import]
        private Cal2.Windows.Interfaces.IUIVisualizer _uiVisualizer = null;

        #region Properties
        private List<Unit> _PressureUnitList;
        public List<Unit> PressureUnitList
        {
            get
            {
                return this._PressureUnitList;
            }
            set
            {
                SetPropertyValue(ref this._PressureUnitList, value, "PressureUnitList");
            }
        }

        private List<ElectricContactPressureGaugeType> _ElectricContactPressureGaugeTypeList;
        public List<ElectricContactPressureGaugeType> ElectricContactPressureGaugeTypeList
        {
            get
            {
                return this._ElectricContactPressureGaugeTypeList;
            }
            set
            {
                this.SetPropertyValue<List<ElectricContactPressureGaugeType>>(ref this._ElectricContactPressureGaugeTypeList, value, "ElectricContactPressureGaugeTypeList");
            }
        }
        private List<ElectricContactPressureGaugeAdjustType> _ElectricContactPressureGaugeAdjustTypeList;
        public List<ElectricContactPressureGaugeAdjustType> ElectricContactPressureGaugeAdjustTypeList
        {
            get
            {
                return this._ElectricContactPressureGaugeAdjustTypeList;
            }
            set
            {
                SetPropertyValue(ref this._ElectricContactPressureGaugeAdjustTypeList, value, "ElectricContactPressureGaugeAdjustTypeList");
            }
        }

        private List<PressureSensorType> _PressureSensorTypeList;
        public List<PressureSensorType> PressureSensorTypeList
        {
            get
            {
                return this._PressureSensorTypeList;
            }
            set
            {
                SetPropertyValue(ref this._PressureSensorTypeList, value, "PressureSensorTypeList");
            }
        }

        private List<ServiceConditionType> _ServiceConditionTypeList;
        public List<ServiceConditionType> ServiceConditionTypeList
        {
            get
            {
                return this._ServiceConditionTypeList;
            }
            set
            {
                SetPropertyValue(ref this._ServiceConditionTypeList, value, "ServiceConditionTypeList");
            }
        }
        private List<AccuracyType> _AccuracyTypeList;
        public List<AccuracyType> AccuracyTypeList
        {
            get
            {
                return this._AccuracyTypeList;
            }
            set
            {
                SetPropertyValue(ref this._AccuracyTypeList, value, "AccuracyTypeList");
            }
        }

        private List<ASMEGradeType> _AccuracyGradeList;
        public List<ASMEGradeType> AccuracyGradeList
        {
            get
            {
                return this._AccuracyGradeList;
            }
            set
            {
                SetPropertyValue(ref this._AccuracyGradeList, value, "AccuracyGradeList");
            }
        }
        //CN
        private System.Collections.ObjectModel.ObservableCollection<double> _AccuracyGradeCN;
        /// <summary>
        /// Verification level values offered for the VerificationLevel tolerance type. InitView
        /// chooses them by UUT type and PrecisionTypeSelectedChange by precision sub type, and
        /// default picks take the first element.
        /// </summary>
        public ObservableCollection<double> AccuracyGradeCN
        {
            get
            {
                return this._AccuracyGradeCN;
            }
            set
            {
                SetPropertyValue(ref this._AccuracyGradeCN, value, "AccuracyGradeCN");
            }
        }
        /// <summary>
        /// SelectedIndexChange makes one of these four flags Visible and collapses the others:
        /// AccuracyOne for full span, AccuracyTwo for ASME grade, AccuracyThree for custom and
        /// AccuracyCN for verification level.
        /// </summary>
        private Visibility _AccuracyCN;
        public Visibility AccuracyCN
        {
            get
            {
                return this._AccuracyCN;
            }
            set
            {
                SetPropertyValue(ref this._AccuracyCN, value, "AccuracyCN");
            }
        }
        private Visibility _AccuracyOne;
        public Visibility AccuracyOne
        {
            get
            {
                return this._AccuracyOne;
            }
            set
            {
                SetPropertyValue(ref this._AccuracyOne, value, "AccuracyOne");
            }
        }
        private Visibility _AccuracyTwo;
        public Visibility AccuracyTwo
        {
            get
            {
                return this._AccuracyTwo;
            }
            set
            {
                SetPropertyValue(ref this._AccuracyTwo, value, "AccuracyTwo");
            }
        }
        private Visibility _AccuracyThree;
        public Visibility AccuracyThree
        {
            get
            {
                return this._AccuracyThree;
            }
            set
            {
                SetPropertyValue(ref this._AccuracyThree, value, "AccuracyThree");
            }
        }
        private bool _IsEnableCustom;
        /// <summary>
        /// IsValid sets this to the range validity, so custom accuracy can be edited only once LRV,
        /// URV and unit form a valid range, which NewCustomAccuracyMethod compares against.
        /// </summary>
        public bool IsEnableCustom
        {
            get
            {
                return this._IsEnableCustom;
            }
            set
            {
                SetPropertyValue(ref this._IsEnableCustom, value, "IsEnableCustom");
            }
        }

        private bool _OpenCustomFlyout;
        public bool OpenCustomFlyout
        {
            get
            {
                return this._OpenCustomFlyout;
            }
            set
            {
                SetPropertyValue(ref this._OpenCustomFlyout, value, "OpenCustomFlyout");
            }
        }
        public Windows.Interfaces.IDelegateCommand CustomAccuracyCommand { get; private set; }

        private bool _IsPrecisionPressureGauge;
        /// <summary>
        /// InitView clears this and IsElectricContactPressureGauge together, then sets at most one
        /// of them from the UUT type.
        /// </summary>
        public bool IsPrecisionPressureGauge
        {
            get
            {
                return this._IsPrecisionPressureGauge;
            }
            set
            {
                SetPropertyValue(ref this._IsPrecisionPressureGauge, value, "IsPrecisionPressureGauge");
            }
        }

        private bool _IsElectricContactPressureGauge;
        public bool IsElectricContactPressureGauge
        {
            get
            {
                return _IsElectricContactPressureGauge;
            }
            set
            {
                SetPropertyValue(ref this._IsElectricContactPressureGauge, value, "IsElectricContactPressureGauge");
            }
        }
        
        private bool _IsWaitingForDataLRV;
        public bool IsWaitingForDataLRV
        {
            get
            {
                return this._IsWaitingForDataLRV;
            }
            set
            {
                SetPropertyValue(ref this._IsWaitingForDataLRV, value, "IsWaitingForDataLRV");
            }
        }
        private bool _IsWaitingForDataURV;
        public bool IsWaitingForDataURV
        {
            get
            {
                return this._IsWaitingForDataURV;
            }
            set
            {
                SetPropertyValue(ref this._IsWaitingForDataURV, value, "IsWaitingForDataURV");
            }
        }

        private bool _IsWaitingForDataAccuracy;
        public bool IsWaitingForDataAccuracy
        {
            get
            {
                return this._IsWaitingForDataAccuracy;
            }
            set
            {
                SetPropertyValue(ref this._IsWaitingForDataAccuracy, value, "IsWaitingForDataAccuracy");
            }
        }

        private bool _IsWaitingForDataResolution;
        public bool IsWaitingForDataResolution
        {
            get
            {
                return this._IsWaitingForDataResolution;
            }
            set
            {
                SetPropertyValue(ref this._IsWaitingForDataResolution, value, "IsWaitingForDataResolution");
            }
        }

        #endregion

        protected override void InitView()
        {
            // The base step runs first because for a new UUT it resets the range, the tolerance
            // type and ToleranceSpan, and the steps below build on those values.
            base.InitView();
            PressureUnitList = Unit.GetPressureUnits();
            ElectricContactPressureGaugeTypeList = ElectricContactPressureGaugeType.GetElectricContactPressureGaugeTypeItems();
            ElectricContactPressureGaugeAdjustTypeList = ElectricContactPressureGaugeAdjustType.GetElectricContactPressureGaugeAdjustTypeItems();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            ServiceConditionTypeList = ServiceConditionType.GetServiceConditionType();
            // AccuracyTypeList has to be filled here, because SelectedIndexChange falls back to
            // its first entry.
            if (this.UUTProfile != null)
            {
                AccuracyTypeList = this.UUTProfile.GetAccuracyTypeList();
            }
            else
            {
                //新增UUT或者UUTProfile不存在时
                AccuracyTypeList =  Cal2.DataAccess.GlobalDAO.GetAccuracyTypeListByUUTConfiguration(UUT);
            }
            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();
            IsPrecisionPressureGauge = false;
            IsElectricContactPressureGauge = false;
            // Init AccuracyGradeCN & IsPrecisionPressureGauge
            if (this.UUT.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE)
            {
                AccuracyGradeCN = GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList;
            }
            else if (this.UUT.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)
            {
                AccuracyGradeCN = GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList;
                IsElectricContactPressureGauge = true;
            }
            else if (this.UUT.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE)
            {
                AccuracyGradeCN = GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList;
                IsPrecisionPressureGauge = true;

                this.UUT.UUTSubType = this.UUT.UUTSubType;
            }
            else
            {
                AccuracyGradeCN = new ObservableCollection<double>();
            }

            // Init ToleranceLevelSelectedItem
            if (this.UUT.ToleranceSpan != null)
            {
                if (this.UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
                {
                    this.UUT.ToleranceLevelSelectedItem = this.UUT.ToleranceSpan.Value;
                }
                else if (this.UUT.SelectedToleranceType == AccuracyType.FullSpan)
                {
                    this.UUT.ToleranceFullSpan = this.UUT.ToleranceSpan;
                }
            }
            // end.

            if (this.UUT.IsNew)
            {
                // A new UUT takes the global default pressure unit and the first offered level.
                this.UUT.InputSignalUnit = GlobalParam.Instance.DefaultPressureUnit.Name;

                if (AccuracyGradeCN != null)
                    this.UUT.ToleranceLevelSelectedItem = AccuracyGradeCN[0];

                // The stored calibrating period for this UUT sets the interval and its date type;
                // with no stored period the default is one year.
                var calprd = Cal2.DataAccess.DataClass.CalibratingPeriodDAO.GetData(this.UUT);
                if (calprd != null)
                {
                    this.UUT.CalInterval = (byte)calprd.Value;
                    this.UUT.CalIntervalDateTypeObject = calprd.DateType;
                }
                else
                {
                    this.UUT.CalInterval = 1;
                    this.UUT.CalIntervalDateTypeObject = DomainModel.Common.CalibrationIntervalDateType.Year;
                }
            }
            // SelectedIndexChange needs the lists and defaults set above, and
            // PrecisionTypeSelectedChange then may swap in the sub type's level list and reselect
            // the level.
            this.SelectedIndexChange();
            this.PrecisionTypeSelectedChange();
        }

        #region SelectedChanged

        /// <summary>
        /// Settles the tolerance type, syncs ToleranceSpan with that type's editor and switches the
        /// visible editor. Types other than the four handled below leave the visibilities
        /// unchanged.
        /// </summary>
        public void SelectedIndexChange()
        {
            // For example, a saved type whose TypeID is in the list is replaced by the list's own
            // object with that TypeID, while a null, Unknow or absent type becomes the first
            // entry.
            if (this.UUT.SelectedToleranceType == null || this.UUT.SelectedToleranceType == AccuracyType.Unknow || !AccuracyTypeList.Contains(this.UUT.SelectedToleranceType))
                this.UUT.SelectedToleranceType = AccuracyTypeList[0];
            else
                this.UUT.SelectedToleranceType = AccuracyTypeList.Where(t => t.TypeID == UUT.SelectedToleranceType.TypeID).FirstOrDefault();

            if (this.UUT.SelectedToleranceType == AccuracyType.FullSpan)
            {
                // Full span: the span comes from the full span editor field.
                this.UUT.ToleranceSpan = this.UUT.ToleranceFullSpan;
                AccuracyOne = Visibility.Visible;
                AccuracyThree = AccuracyTwo = AccuracyCN = Visibility.Collapsed;
            }
            else if (this.UUT.SelectedToleranceType == AccuracyType.Grade)
            {
                // A new UUT always starts at grade A4. A saved grade is kept as the list's object
                // with the same TypeID, and a missing, Unknow or unlisted grade falls back to A4.
                if (this.UUT.IsNew)
                    this.UUT.ASMEGrade = ASMEGradeType.A4;
                if (this.UUT.ASMEGrade == null || this.UUT.ASMEGrade == ASMEGradeType.Unknow || !AccuracyGradeList.Contains(this.UUT.ASMEGrade))
                    this.UUT.ASMEGrade = AccuracyGradeList.Where(t => t.TypeID == ASMEGradeType.A4.TypeID).FirstOrDefault();
                else
                    this.UUT.ASMEGrade = AccuracyGradeList.Where(t => t.TypeID == this.UUT.ASMEGrade.TypeID).FirstOrDefault();

                AccuracyThree = AccuracyOne = AccuracyCN = Visibility.Collapsed;
                AccuracyTwo = Visibility.Visible;
            }
            else if (this.UUT.SelectedToleranceType == AccuracyType.Custom)
            {
                AccuracyTwo = AccuracyOne = AccuracyCN = Visibility.Collapsed;
                AccuracyThree = Visibility.Visible;
            }
            else if (this.UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
            {
                // For example, with offered levels 1.6 and 2.5 and a saved level of 0.25, 1.6 is
                // chosen, and ToleranceSpan then mirrors whichever level is selected.
                if (!AccuracyGradeCN.Contains(this.UUT.ToleranceLevelSelectedItem))
                {
                    if (AccuracyGradeCN != null)
                        this.UUT.ToleranceLevelSelectedItem = AccuracyGradeCN[0];
                }
                this.UUT.ToleranceSpan = this.UUT.ToleranceLevelSelectedItem;
                AccuracyTwo = AccuracyOne = AccuracyThree = Visibility.Collapsed;
                AccuracyCN = Visibility.Visible;
            }
        }

        /// <summary>
        /// Derives a default UUTResolution from the span and accuracy. It returns with no change
        /// when the range is invalid, URV is missing or URV is not above zero.
        /// </summary>
        public void RangeHighChange()
        {
            if (!this.UUT.IsValialRange() || this.UUT.InputSignalURV == null || (double)this.UUT.InputSignalURV <= 0)
            {
                return;
            }
            if (this.UUT.ToleranceSpan != null)
            {
                // Example: LRV 0, URV 1.6 and ToleranceSpan 1.6 pass span |1.6 − 0| = 1.6 and
                // accuracy 1.6 to the helper, and a NaN result leaves UUTResolution as it was.
                double resolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs((double)(this.UUT.InputSignalURV - this.UUT.InputSignalLRV)), (double)this.UUT.ToleranceSpan);

                if (!double.IsNaN(resolution))
                    this.UUT.UUTResolution = resolution;
            }
        }

        /// <summary>
        /// Opens the custom accuracy dialog over the same UUT, titled "new" for a new UUT and
        /// "edit" otherwise.
        /// </summary>
        private void NewCustomAccuracyMethod()
        {
            string strHeader = string.Empty;
            if (this.UUT.IsNew)
                strHeader = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_NEWCUSTOMACCURACY");
            else
                strHeader = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_EDITCUSTOMACCURACY");

            // The stored segments are dropped when the custom range no longer matches the input
            // range or unit, for example segments made for 0 to 1 MPa once the range reads 0 to
            // 1.6 MPa, so the dialog starts fresh for the new range.
            if (this.UUT.CustomAccuracyRangeMin != (double)this.UUT.InputSignalLRV ||
                this.UUT.CustomAccuracyRangeMax != (double)this.UUT.InputSignalURV ||
                this.UUT.CustomAccuracyRangeUnit != this.UUT.InputSignalUnit)
            {
                this.UUT.SegmentAccuracy = null;
            }

            NewCustomAccuracyViewModel vm = new NewCustomAccuracyViewModel(UUT) { Title = strHeader };
            bool? ret = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewCustomAccuracyView", vm);
        }

        /// <summary>
        /// Swaps the level list by precision sub type and keeps the chosen level among the offered
        /// values. Without a sub type it does nothing, and other sub types keep the current list.
        /// </summary>
        public void PrecisionTypeSelectedChange()
        {
            if (this.UUT.UUTSubType == null)
                return;

            if (this.UUT.UUTSubTypeID == SubUUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE_GENERAL)
            {
                AccuracyGradeCN = GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList;
            }
            else if (this.UUT.UUTSubTypeID == SubUUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE_300)
            {
                AccuracyGradeCN = GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.AccuracyList;
            }
            // This step runs only when levels exist: a ToleranceSpan that is null or not among
            // them makes the first level the selection.
            if (AccuracyGradeCN != null && AccuracyGradeCN.Count > 0)
            {
                if (this.UUT.ToleranceSpan == null || !AccuracyGradeCN.Contains((double)this.UUT.ToleranceSpan))
                    this.UUT.ToleranceLevelSelectedItem = AccuracyGradeCN[0];
            }
        }
        #endregion

        // 校验其他规格的合法性
        internal override bool IsValid()
        {
            // 设置Range。如果当前Range信息只填写了一半的话，会立即触发Error，改变Valid状态，因此此判断应靠前
            bool valid = this.UUT.IsValialRange();
            if (valid)
            {
                // The display string is rebuilt only for a valid range; for example, LRV 0, URV
                // 1.6 and unit MPa give "(0~1.6)MPa".
                this.UUT.InputSignalString = string.Format("({0}~{1}){2}", this.UUT.InputSignalLRV, this.UUT.InputSignalURV, this.UUT.InputSignalUnit);
            }
            // 精度级别需要值大于0
            IsEnableCustom = valid;
            // Because && short-circuits, accuracy is checked only when the range is valid, and the
            // service condition is checked only after both pass.
            valid = valid && this.UUT.IsValialAccuracy();

            // 工作介质不允许为空,仅限特定软件
            valid = valid && (!IsConSTSoftware || this.UUT.ServiceConditionID != null);
            return valid;
        }
    }
}
