/*
 * Backs the wizard page where a digital pressure gauge's range, units, resolution and tolerance
 * are entered, reading and writing everything on the UUT object held by the base page. InitView
 * fills the choice lists first, copies the stored ToleranceSpan back into the sub-field for its
 * tolerance type, applies defaults to a new UUT, and then calls SelectedIndexChange, which needs
 * AccuracyTypeList already loaded. SelectedIndexChange normalizes the selected tolerance type and
 * shows the accuracy input panel for that type through the Accuracy* visibility properties.
 * IsValid gates the page on range and accuracy and builds the input signal text, and the custom
 * accuracy command opens a dialog built on the same UUT.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Views;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Services;
using Cal2.Util;
using Cal2.DataAccess;

namespace Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard
{
    public class DigitalPressureGaugeFeatureViewModel : FeatureInfoPageViewModel
    {
        #region 私有變數

        //壓力單位列表
        private List<Unit> _PressureUnitList;

        //壓力感測器類型列表
        private List<PressureSensorType> _PressureSensorTypeList;

        //服務條件列表
        private List<ServiceConditionType> _ServiceConditionTypeList;

        //精準度列表
        private List<AccuracyType> _AccuracyTypeList;

        //精度等級列表
        private List<ASMEGradeType> _AccuracyGradeList;

        //0.01:1%  0.001:0.1%   0.0001:0.01%  1:100%  0.1:10%  1E-05:0.001%  1:100%
        //解析度
        private ObservableCollection<double> _ResolutionList;

        //精準度 各操作模式輸入  0:選擇  1:精度等級  2:輸入精度值(輸入像料)  3:自定精度
        private Visibility _AccuracyCN;

        /// <summary>
        /// Panel for the full-span tolerance type; SelectedIndexChange makes the chosen type's
        /// panel visible and hides the other three.
        /// </summary>
        private Visibility _AccuracyOne;

        /// <summary>
        /// Panel for the Grade tolerance type.
        /// </summary>
        private Visibility _AccuracyTwo;

        /// <summary>
        /// Panel for the Custom tolerance type; _AccuracyCN is the one for VerificationLevel.
        /// </summary>
        private Visibility _AccuracyThree;

        //啟用自定義精度按鈕
        private bool _IsEnableCustom;

        //是否開啟右側分段指示值精度選項
        private bool _OpenCustomFlyout;

        /// <summary>
        /// Waiting flags for the LRV, URV, accuracy and resolution inputs; the constructor sets all
        /// four true.
        /// </summary>
        private bool _IsWaitingForDataLRV;

        private bool _IsWaitingForDataURV;

        private bool _IsWaitingForDataAccuracy;

        private bool _IsWaitingForDataResolution;
        #endregion

        #region 屬性
        public IDelegateCommand CustomAccuracyCommand { get; private set; }


        #endregion

        /// <summary>
        /// As an MEF field import it is filled in after the constructor runs, so it can only be
        /// used once composition has finished; NewCustomAccuracyMethod shows its dialog through it.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        public DigitalPressureGaugeFeatureViewModel(Cal2.DomainModel.UUT uut)
            :base(uut)
        {
            this.CustomAccuracyCommand = new DelegateCommand(NewCustomAccuracyMethod);
            this.IsWaitingForDataLRV = this.IsWaitingForDataURV = this.IsWaitingForDataAccuracy = this.IsWaitingForDataResolution = true;
            this._UUTTypeID = 100200;
            // Ordered from coarsest to finest, so index 0 (a resolution of 1) is the default that
            // InitView falls back to.
            this.ResolutionList = new ObservableCollection<double>()
            {1, 0.1, 0.01, 0.001, 0.0001, 0.00001};
        }

        #region 屬性
        public List<Unit> PressureUnitList
        {
            get { return this._PressureUnitList; }
            set { SetPropertyValue(ref this._PressureUnitList, value, () => this.PressureUnitList); }
        }

        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return this._PressureSensorTypeList; }
            set
            {
                SetPropertyValue(ref _PressureSensorTypeList, value, () => PressureSensorTypeList);
            }
        }

        public List<ServiceConditionType> ServiceConditionTypeList
        {
            get { return this._ServiceConditionTypeList; }
            set
            {
                SetPropertyValue(ref this._ServiceConditionTypeList, value, () => this.ServiceConditionTypeList);
            }
        }

        public List<AccuracyType> AccuracyTypeList
        {
            get { return this._AccuracyTypeList; }
            set { SetPropertyValue(ref this._AccuracyTypeList, value, () => this.AccuracyTypeList); }
        }

        public List<ASMEGradeType> AccuracyGradeList
        {
            get { return this._AccuracyGradeList; }
            set { SetPropertyValue(ref this._AccuracyGradeList, value, () => this.AccuracyGradeList); }
        }

        public ObservableCollection<double> ResolutionList
        {
            get { return this._ResolutionList; }
            set { SetPropertyValue(ref this._ResolutionList, value, () => this.ResolutionList); }
        }

        /// <summary>
        /// Plain auto-property that raises no change notification; InitView assigns it from the
        /// global digital pressure gauge settings, and its first entry is the default verification
        /// level.
        /// </summary>
        public ObservableCollection<double> AccuracyGradeCN
        {
            get;
            set;
        }


        public Visibility AccuracyCN
        {
            get { return this._AccuracyCN; }
            set { SetPropertyValue(ref this._AccuracyCN, value, () => this.AccuracyCN); }
        }

        public Visibility AccuracyOne
        {
            get { return this._AccuracyOne; }
            set { SetPropertyValue(ref this._AccuracyOne, value, () => this.AccuracyOne); }
        }

        public Visibility AccuracyTwo
        {
            get { return this._AccuracyTwo; }
            set { SetPropertyValue(ref this._AccuracyTwo, value, () => this.AccuracyTwo); }
        }

        public Visibility AccuracyThree
        {
            get
            {
                return this._AccuracyThree;
            }
            set { SetPropertyValue(ref this._AccuracyThree, value, () => this.AccuracyThree); }
        }

        public bool IsEnableCustom
        {
            get
            { return this._IsEnableCustom; }
            set { SetPropertyValue(ref this._IsEnableCustom, value, () => this.IsEnableCustom); }
        }

        public bool OpenCustomFlyout
        {
            get { return this._OpenCustomFlyout; }
            set { SetPropertyValue(ref this._OpenCustomFlyout, value, () => this.OpenCustomFlyout); }
        }

        public bool IsWaitingForDataLRV
        {
            get { return _IsWaitingForDataLRV; }
            set { SetPropertyValue(ref this._IsWaitingForDataLRV, value, () => IsWaitingForDataLRV); }
        }

        public bool IsWaitingForDataURV
        {
            get { return _IsWaitingForDataURV; }
            set { SetPropertyValue(ref this._IsWaitingForDataURV, value, () => IsWaitingForDataURV); }
        }

        public bool IsWaitingForDataAccuracy
        {
            get { return _IsWaitingForDataAccuracy; }
            set { SetPropertyValue(ref this._IsWaitingForDataAccuracy, value, () => IsWaitingForDataAccuracy); }
        }

        public bool IsWaitingForDataResolution
        {
            get { return _IsWaitingForDataResolution; }
            set { SetPropertyValue(ref this._IsWaitingForDataResolution, value, () => IsWaitingForDataResolution); }
        }

        #endregion

        #region 方法
        protected override void InitView()
        {
            base.InitView();

            PressureUnitList = Cal2.MetrologyBase.Unit.GetPressureUnits();

            PressureSensorTypeList = Cal2.MetrologyBase.PressureSensorType.GetAllSensorTypes();

            ServiceConditionTypeList = DomainModel.ServiceConditionType.GetServiceConditionType();

            // A UUT profile, when there is one, decides which tolerance types are offered; without
            // one they are looked up from the UUT's configuration.
            if (this.UUTProfile != null)
            {
                AccuracyTypeList = UUTProfile.GetAccuracyTypeList();
            }
            else
            {
                AccuracyTypeList = DataAccess.GlobalDAO.GetAccuracyTypeListByUUTConfiguration(this.UUT);
            }
            AccuracyGradeList = Cal2.MetrologyBase.ASMEGradeType.GetAllGradeTypes();

            AccuracyGradeCN = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList;

            // Copies the stored ToleranceSpan into the sub-field that the matching panel edits;
            // SelectedIndexChange later copies that sub-field back into ToleranceSpan.
            if (this.UUT.ToleranceSpan != null)
            {
                if (this.UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
                    this.UUT.ToleranceLevelSelectedItem = (double)this.UUT.ToleranceSpan;
                else if (this.UUT.SelectedToleranceType == AccuracyType.FullSpan)
                    this.UUT.ToleranceFullSpan = this.UUT.ToleranceSpan;
            }

            if (this.UUT.IsNew)
            {
                //預設壓力單位使用全域設定的壓力單位
                if (this.UUT.CompareUUTTypeID != null && this.UUT.UUTTypeID != null && this.UUT.UUTTypeID == this.UUT.CompareUUTTypeID)
                {

                }
                else
                {
                    // Runs unless both type IDs are set and equal; in that case the unit already
                    // on the UUT is kept.
                    this.UUT.InputSignalUnit = DomainModel.TestConfiguration.GlobalParam.Instance.DefaultPressureUnit.Name;
                }

                // A new UUT starts with the first configured verification level as its tolerance.
                if (AccuracyGradeCN != null)
                    this.UUT.ToleranceSpan = AccuracyGradeCN[0];

                //預設根據型號判斷校正週期
                CalibratingPeriodDefinition tCalibrateCycle = Cal2.DataAccess.DataClass.CalibratingPeriodDAO.GetData(this.UUT);
                // If no period definition is found for this UUT, the calibration interval is left
                // as it is.
                if (tCalibrateCycle != null)
                {
                    this.UUT.CalInterval = (byte)tCalibrateCycle.Value;
                    this.UUT.CalIntervalDateTypeObject = tCalibrateCycle.DateType;
                }

                //預設解析度選擇解析度列表的第一個解析度
                if (this.UUT.Resolution == null || Double.IsNaN((double)this.UUT.Resolution))
                    this.UUT.Resolution = ResolutionList[0];
                else
                {
                    // Normalizes an existing resolution through its digit count and keeps the
                    // result only if it appears in ResolutionList; otherwise the default 1 is
                    // used.
                    double res = DataLengthRound.GetResolution(DecimalDigitsRound.GetDataDigits(this.UUT.Resolution.Value));
                    if (ResolutionList.Contains(res))
                        this.UUT.Resolution = res;
                    else
                        this.UUT.Resolution = ResolutionList[0];
                }
            }

            // Must come last, because it relies on AccuracyTypeList and AccuracyGradeCN loaded
            // above and on the sub-fields filled from ToleranceSpan.
            SelectedIndexChange();
        }

        /// <summary>
        /// 計算解析度
        /// </summary>
        public void RangeTextChange()
        {
            if (this.UUT.IsValialRange())
            {
                // Uses whichever bound has the larger magnitude, and LRV wins a tie; for example
                // LRV -1 and URV 10 uses 10. The digit count returned sets the resolution to
                // 10^-digit, so a digit count of 3 gives 0.001.
                int digit = Cal2.Util.DataLengthRound.GetDigits(Math.Abs((double)this.UUT.InputSignalLRV) < Math.Abs((double)this.UUT.InputSignalURV) ? this.UUT.InputSignalURV.Value : this.UUT.InputSignalLRV.Value, 5);
                this.UUT.UUTResolution = (double)(1f / Math.Pow(10, digit));
            }
        }

        /// <summary>
        /// 聯動
        /// </summary>
        public void SelectedIndexChange()
        {
            // AccuracyTypeList must already be loaded and non-empty. An unknown type, or one that
            // is not offered, becomes the first offered type; a type that is offered is replaced
            // by the list's own instance with the same TypeID.
            if (this.UUT.SelectedToleranceType == AccuracyType.Unknow || !AccuracyTypeList.Contains(this.UUT.SelectedToleranceType))
                this.UUT.SelectedToleranceType = AccuracyTypeList[0];
            else
                this.UUT.SelectedToleranceType = AccuracyTypeList.Where(t => t.TypeID == this.UUT.SelectedToleranceType.TypeID).FirstOrDefault();

            // Each of these four types shows its own panel and hides the other three; any other
            // type leaves the visibilities unchanged.
            if (this.UUT.SelectedToleranceType == AccuracyType.FullSpan)
            {
                // Full span and verification level both write their sub-field back into
                // ToleranceSpan.
                this.UUT.ToleranceSpan = this.UUT.ToleranceFullSpan;
                AccuracyCN = AccuracyTwo = AccuracyThree = Visibility.Hidden;
                AccuracyOne = Visibility.Visible;
            }
            else if (this.UUT.SelectedToleranceType == AccuracyType.Grade)
            {
                // For a new UUT the grade is set to A4 every time this runs.
                if (this.UUT.IsNew)
                    this.UUT.ASMEGrade = ASMEGradeType.A4;

                // An unknown or unlisted grade becomes the listed A4; a listed grade is swapped
                // for the list's own instance with the same TypeID.
                if (this.UUT.ASMEGrade == ASMEGradeType.Unknow || !AccuracyGradeList.Contains(this.UUT.ASMEGrade))
                    this.UUT.ASMEGrade = AccuracyGradeList.Where(t => t.TypeID == ASMEGradeType.A4.TypeID).FirstOrDefault();
                else
                    this.UUT.ASMEGrade = AccuracyGradeList.Where(t => t.TypeID == this.UUT.ASMEGrade.TypeID).FirstOrDefault();

                AccuracyOne = AccuracyThree = AccuracyCN = Visibility.Hidden;
                AccuracyTwo = Visibility.Visible;
            }
            else if (this.UUT.SelectedToleranceType == AccuracyType.Custom)
            {
                AccuracyOne = AccuracyTwo = AccuracyCN = Visibility.Hidden;
                AccuracyThree = Visibility.Visible;
            }
            else if (this.UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
            {
                // A level that is not in the configured list falls back to the list's first entry
                // before it is copied into ToleranceSpan.
                if (AccuracyGradeCN != null && !AccuracyGradeCN.Contains(this.UUT.ToleranceLevelSelectedItem))
                    this.UUT.ToleranceLevelSelectedItem = AccuracyGradeCN[0];
                this.UUT.ToleranceSpan = this.UUT.ToleranceLevelSelectedItem;
                AccuracyTwo = AccuracyThree = AccuracyOne = Visibility.Hidden;
                AccuracyCN = Visibility.Visible;
            }
        }

        /// <summary>
        /// 點擊自定義精度按鈕
        /// </summary>
        private void NewCustomAccuracyMethod()
        {
            string title = string.Empty;
            // The title depends on whether the UUT is being created or edited.
            if (this.UUT.IsNew) title = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_NEWCUSTOMACCURACY");
            else title = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_EDITCUSTOMACCURACY");

            //當規格下限、規格上限、單位這三個欄位任何一個變更的時候，清空分段精度表格
            if (this.UUT.CustomAccuracyRangeMin != (double)this.UUT.InputSignalLRV || this.UUT.CustomAccuracyRangeMax != (double)this.UUT.InputSignalURV || this.UUT.CustomAccuracyRangeUnit != this.UUT.InputSignalUnit)
            {
                // The segment table was built for the old range and unit, so the dialog below
                // opens with no segments for the new range.
                this.UUT.SegmentAccuracy = null;
            }

            // The dialog's view model is built on this page's UUT, and the returned result is not
            // read.
            NewCustomAccuracyViewModel viewModel = new NewCustomAccuracyViewModel(UUT) { Title = title };
            bool? returnResult = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewCustomAccuracyView", viewModel);
        }
        #endregion

        /// <summary>
        /// The &amp;&amp; steps short-circuit, so IsValialAccuracy is not called when the range is
        /// invalid.
        /// </summary>
        internal override bool IsValid()
        {
            bool isValid = this.UUT.IsValialRange();
            if (isValid)
            {
                // For example, LRV 0, URV 10 and unit bar give (0~10)bar.
                this.UUT.InputSignalString = string.Format("({0}~{1}){2}", 
                    this.UUT.InputSignalLRV.Value, 
                    this.UUT.InputSignalURV.Value,
                    this.UUT.InputSignalUnit);
            }

            // The custom accuracy enable state follows range validity alone and is set before
            // accuracy and service condition are checked.
            IsEnableCustom = isValid;
            isValid = isValid && this.UUT.IsValialAccuracy();
            // Also requires the base page's IsConSTSoftware flag and a chosen service condition.
            isValid = isValid && IsConSTSoftware && this.UUT.ServiceConditionID.HasValue;
            return isValid;
        }
    }
}
