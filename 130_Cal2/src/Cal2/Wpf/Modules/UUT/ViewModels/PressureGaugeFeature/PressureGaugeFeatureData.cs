/*
 * View model behind the pressure-gauge feature page of the UUT wizard. The constructor fills the
 * choice lists the page binds to, and the UUT type and the use-condition flag decide which
 * accuracy and service-condition lists are offered. GetUUTResolutionCommand runs InitialLoaded,
 * which derives a default resolution from the input range. CustomAccuracyCommand lines the UUT's
 * segment accuracy up with the input range, then opens the custom-accuracy dialog. IsValidData
 * validates the UUT and, as a side effect, writes its input-signal text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard;

namespace Cal2.Wpf.Modules.UUT.ViewModels.PressureGaugeFeature
{
    public class PressureGaugeFeatureData : ViewModel
    {
        /// <summary>
        /// Filled by MEF composition and used only to open the custom-accuracy dialog, so it is
        /// still null until the object has been composed.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        #region Values
      
        private DomainModel.UUT _UUT;
        private UUTConfiguration _Configuration;
        private List<Unit> _PressureUnitList;
        private List<PressureSensorType> _PressureSensorTypeList;
        private List<AccuracyType> _AccuracyTypeList;
        private List<ASMEGradeType> _AccuracyGradeList;
        private System.Collections.ObjectModel.ObservableCollection<string> _WorkMediumList;
        private System.Collections.ObjectModel.ObservableCollection<double> _AccuracyGradeCN;
        private List<ServiceConditionType> _ServiceConditionTypeList;
        private List<double> _ResolutionList;

        #endregion Values

        #region Properties

        public IDelegateCommand CustomAccuracyCommand { get; private set; }

        public IDelegateCommand GetUUTResolutionCommand { get; private set; }

        public DomainModel.UUT UUT
        {
            get { return _UUT; }
            set { SetPropertyValue(ref _UUT, value, "UUT"); }
        }

        /// <summary>
        /// True only for the Cal company edition, and then only when a configuration is absent or
        /// uses the JJG standard; it drives the accuracy list choice and the service-condition
        /// check.
        /// </summary>
        public bool IsShowUseCondition
        {
            get
            {
                if (_Configuration == null)
                    return ACalProductInfo.Company == CompanyName.Cal;
                else
                    return ACalProductInfo.Company == CompanyName.Cal && _Configuration.StandardType == IndustryStandardType.JJG;
            }
        }

        public List<Unit> PressureUnitList
        {
            get { return _PressureUnitList; }
            set { SetPropertyValue(ref _PressureUnitList, value, "PressureUnitList"); }
        }

        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }

        public List<AccuracyType> AccuracyTypeList
        {
            get { return _AccuracyTypeList; }
            set { SetPropertyValue(ref _AccuracyTypeList, value, "AccuracyTypeList"); }
        }

        public List<ASMEGradeType> AccuracyGradeList
        {
            get { return _AccuracyGradeList; }
            set { SetPropertyValue(ref _AccuracyGradeList, value, "AccuracyGradeList"); }
        }

        public System.Collections.ObjectModel.ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList"); }
        }

        public System.Collections.ObjectModel.ObservableCollection<double> AccuracyGradeCN
        {
            get { return _AccuracyGradeCN; }
            set { SetPropertyValue(ref _AccuracyGradeCN, value, "AccuracyGradeCN"); }
        }

        public List<ServiceConditionType> ServiceConditionTypeList
        {
            get { return _ServiceConditionTypeList; }
            set { SetPropertyValue(ref _ServiceConditionTypeList, value, "ServiceConditionTypeList"); }
        }

        public List<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, "ResolutionList"); }
        }

        #endregion Properties

        public PressureGaugeFeatureData(DomainModel.UUT uut, UUTConfiguration configuration)
        {
            // Each time the command's availability is queried, the can-execute delegate sets
            // UUT.IsEnableEditCustomAccuracy to true and then reports that flag.
            CustomAccuracyCommand = new DelegateCommand(NewCustomAccuracyMethod, () => { UUT.IsEnableEditCustomAccuracy = true; return UUT.IsEnableEditCustomAccuracy; });
            GetUUTResolutionCommand = new DelegateCommand(InitialLoaded);

            // Must be assigned before IsShowUseCondition is read below, because that property
            // depends on the configuration's standard type.
            _Configuration = configuration;

            UUT = uut;
            PressureUnitList = Unit.GetPressureUnits();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();

            if (!IsShowUseCondition)
                AccuracyTypeList = AccuracyType.GetTelveriaAccuracyType();
            else
                AccuracyTypeList = AccuracyType.GetAllAccuracyType();

            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();
            // Candidate resolutions from coarse to fine; GetUUTResulation falls back to the first
            // entry, 1, when it cannot compute a value.
            ResolutionList = new List<double> { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };

            // The null-conditional check sends a null uut to the general service-condition list
            // instead of throwing.
            if (uut?.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE)
            {
                ServiceConditionTypeList = ServiceConditionType.GetServiceConditionType_Locomotive();
            }
            else
            {
                ServiceConditionTypeList = ServiceConditionType.GetServiceConditionType();
            }
        }

        /// <summary>
        /// 自定义精度
        /// </summary> 
        public void NewCustomAccuracyMethod()
        {
            string windowTitle = string.Empty;
            // The dialog title depends on whether the UUT is still unsaved.
            if (this.UUT.IsNew)
                windowTitle = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_NEWCUSTOMACCURACY");
            else
                windowTitle = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_EDITCUSTOMACCURACY");

            // Copies the overall span of the accuracy segments into the custom-accuracy range. For
            // example, segments 0–10 and 10–25 kPa give min 0, max 25 and unit kPa. If that span
            // or unit differs from the input signal's LRV, URV or unit, the segments are discarded
            // so the dialog starts fresh.
            if (this.UUT.SegmentAccuracy != null && this.UUT.SegmentAccuracy.AccuracyItems != null && this.UUT.SegmentAccuracy.AccuracyItems.Count > 0) //打开时先修改对应属性值
            {
                this.UUT.CustomAccuracyRangeMin = this.UUT.SegmentAccuracy.AccuracyItems.Min(t => t.RangeMin);
                this.UUT.CustomAccuracyRangeMax = this.UUT.SegmentAccuracy.AccuracyItems.Max(t => t.RangeMax);
                this.UUT.CustomAccuracyRangeUnit = this.UUT.SegmentAccuracy.AccuracyItems.FirstOrDefault().Unit;

                if (this.UUT.CustomAccuracyRangeMin != this.UUT.InputSignalLRV.Value || this.UUT.CustomAccuracyRangeMax != this.UUT.InputSignalURV.Value ||
                     this.UUT.CustomAccuracyRangeUnit != this.UUT.InputSignalUnit)
                {//值域如果不统一，需要清除分段精度，并重新设置
                    this.UUT.SegmentAccuracy = null;
                }
            }

            // The dialog view model gets the same UUT instance, so edits made in the dialog land
            // on this UUT.
            var viewModel = new NewCustomAccuracyViewModel(UUT) { Title = windowTitle };

            var isSave = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewCustomAccuracyView", viewModel);
        }

        /// <summary>
        /// 检测数据正确性暨控制右下角保存键是否可用
        /// </summary>
        /// <returns></returns>
        public virtual bool IsValidData()
        {
            // Range and accuracy checks come first. Only when both pass is InputSignalString
            // rebuilt, for example LRV 0 and URV 1.6 give "(0~1.6)" followed by the unit's text.
            bool isValid = this.UUT.IsValialRange();
            isValid = isValid && UUT.IsValialAccuracy();

            if (isValid)
            {
                this.UUT.InputSignalString = string.Format("({0}~{1}){2}", this.UUT.InputSignalLRV.Value, this.UUT.InputSignalURV.Value, this.UUT.InputSignalUnit);
            }

            isValid = isValid && !this.UUT.PressureSensorType.IsUnknown();

            // Outside the use-condition edition, a known sensor type is the last requirement.
            if (!IsShowUseCondition)
                return isValid;

            // The selected ServiceConditionID must match an entry in the list chosen in the
            // constructor.
            isValid = isValid && ServiceConditionTypeList.Where(t => t.ID == this.UUT.ServiceConditionID).FirstOrDefault() != null;

            return isValid;
        }

        /// <summary>
        /// 根据输入的值域获取计算分辨力现场用UUT.Resolution
        /// </summary>
        public virtual void InitialLoaded()
        {
            // Keeps a stored resolution for existing UUTs. It recalculates only for new UUTs or
            // when Resolution is null or zero.
            if (this.UUT.IsNew || this.UUT.Resolution == null || this.UUT.Resolution == 0)
                GetUUTResulation();
        }

        /// <summary>
        /// 根据输入的值域获取计算分辨力现场用UUT.Resolution
        /// </summary>
        public virtual void GetUUTResulation()
        {
            if (UUT.IsValialRange())
            {
                // Takes the larger absolute bound of the input range, then asks
                // DataLengthRound.GetDigits for a digit count n, passing 5 as its second argument.
                int n = DataLengthRound.GetDigits(Math.Abs(this.UUT.InputSignalLRV.Value) < Math.Abs(this.UUT.InputSignalURV.Value) ?
                    Math.Abs(this.UUT.InputSignalURV.Value) : Math.Abs(this.UUT.InputSignalLRV.Value), 5);

                // The resolution is 10 to the power -n, so n = 3 gives 0.001. It is written to
                // UUTResolution, not Resolution.
                this.UUT.UUTResolution = 1 / (Math.Pow(10, n));

                // Falls back to the first ResolutionList entry when no usable number results.
                if (!this.UUT.UUTResolution.HasValue || double.IsNaN(this.UUT.UUTResolution.Value))
                    this.UUT.UUTResolution = ResolutionList.FirstOrDefault();
            }
        }
    }
}
