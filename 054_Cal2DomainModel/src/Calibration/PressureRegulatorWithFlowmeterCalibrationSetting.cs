/*
 * Holds the calibration options for a gas pressure regulator that is checked together with a
 * flowmeter. Each quantity is kept twice, once for the regulator and once for the flowmeter: a
 * set-point count, a rated-accuracy list with a default value, and a grade setting. All writes go
 * through the base class's SetPropertyValue. The calculation-method and rounding options are
 * single values that are not split by device. Fluid-medium densities live in a separate
 * FlowTransferMediumDensitySetting. That class holds a system list and a custom list, and it
 * builds a merged list sorted by ID each time its MediumDensityList property is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Util;
using Cal2.MetrologyBase;


namespace Cal2.DomainModel.Calibration
{
    [Serializable()]
    public class PressureRegulatorWithFlowmeterCalibrationSetting : CalibrationSetting
    {
        #region 气体减压阀检测点个数
        /// <summary>
        /// The regulator's point count starts at zero. It is independent of
        /// SetPointNumberFlowmeter.
        /// </summary>
        private int _SetPointNumber;
        public int SetPointNumber
        {
            get { return this._SetPointNumber; }
            set { SetPropertyValue(ref this._SetPointNumber, value, "SetPointNumber"); }
        }
        #endregion

        #region 流量计检测点个数
        /// <summary>
        /// The flowmeter's point count starts at zero, and nothing here relates it to the regulator
        /// count.
        /// </summary>
        private int _SetPointNumberFlowmeter;
        public int SetPointNumberFlowmeter
        {
            get { return this._SetPointNumberFlowmeter; }
            set { SetPropertyValue(ref this._SetPointNumberFlowmeter, value, "SetPointNumberFlowmeter"); }
        }
        #endregion

        #region 气体减压阀误差列表
        /// <summary>
        /// Null until assigned. It holds the regulator's values only, and the flowmeter has its own
        /// list below.
        /// </summary>
        private List<double> _EstimatedAccuracyList;
        public List<double> EstimatedAccuracyList
        {
            get { return this._EstimatedAccuracyList; }
            set { SetPropertyValue<List<double>>(ref this._EstimatedAccuracyList, value, "EstimatedAccuracyList"); }
        }
        #endregion

        #region
        /// <summary>
        /// Starts at 0.0, and nothing here checks it against EstimatedAccuracyList.
        /// </summary>
        private double _DefalutEstimatedAccuracy;
        public double DefaultEstimatedAccuracy
        {
            get { return this._DefalutEstimatedAccuracy; }
            set { SetPropertyValue(ref this._DefalutEstimatedAccuracy, value, "DefaultEstimatedAccuracy"); }
        }
        #endregion

        #region 流量计误差列表
        /// <summary>
        /// Null until assigned, kept apart from the regulator's list.
        /// </summary>
        private List<double> _FlowmeterEstimatedAccuracyList;
        public List<double> FlowmeterEstimatedAccuracyList
        {
            get { return this._FlowmeterEstimatedAccuracyList; }
            set { SetPropertyValue<List<double>>(ref this._FlowmeterEstimatedAccuracyList, value, "FlowmeterEstimatedAccuracyList"); }
        }
        #endregion

        #region
        /// <summary>
        /// Starts at 0.0, and nothing here checks it against FlowmeterEstimatedAccuracyList.
        /// </summary>
        private double _DefalutFlowmeterEstimatedAccuracy;
        public double DefaultFlowmeterEstimatedAccuracy
        {
            get { return this._DefalutFlowmeterEstimatedAccuracy; }
            set { SetPropertyValue(ref this._DefalutFlowmeterEstimatedAccuracy, value, "DefaultFlowmeterEstimatedAccuracy"); }
        }
        #endregion

        #region 气体减压阀精度等级
        /// <summary>
        /// Null until assigned. This grade setting belongs to the regulator.
        /// </summary>
        private AccuracyGradesSetting _Accuracy;
        public AccuracyGradesSetting Accuracy
        {
            get { return this._Accuracy; }
            set { SetPropertyValue<AccuracyGradesSetting>(ref this._Accuracy, value, "Accuracy"); }
        }
        #endregion

        #region 流量计精度等级
        /// <summary>
        /// Null until assigned. It has the same type as Accuracy but is stored separately for the
        /// flowmeter.
        /// </summary>
        private AccuracyGradesSetting _AccuracyFlowmeter;
        public AccuracyGradesSetting AccuracyFlowmeter
        {
            get { return this._AccuracyFlowmeter; }
            set { SetPropertyValue<AccuracyGradesSetting>(ref this._AccuracyFlowmeter, value, "AccuracyFlowmeter"); }
        }
        #endregion 

        #region 示值误差计算方法
        /// <summary>
        /// A new object starts with the 跟随被检表过程点 member.
        /// </summary>
        private CalculationMethod _CalculationMethod = CalculationMethod.跟随被检表过程点;
        
        /// <summary>
        /// 示值误差计算方法
        /// </summary>
        public CalculationMethod CalculationMethod
        {
            get { return this._CalculationMethod; }
            set
            {
                SetPropertyValue<CalculationMethod>(ref this._CalculationMethod, value, "CalculationMethod");
            }
        }
        #endregion

        #region 非理论点读数误差的计算方式 CalculationMethodAboutNotTappedValue
        /// <summary>
        /// A new object starts with the 按照被检表点数均分 member.
        /// </summary>
        private CalculationMethodAboutNotTappedReadingError _CalculationMethodAboutNotTappedValue = CalculationMethodAboutNotTappedReadingError.按照被检表点数均分;
        public CalculationMethodAboutNotTappedReadingError CalculationMethodAboutNotTappedValue
        {
            get { return _CalculationMethodAboutNotTappedValue; }
            set { SetPropertyValue<CalculationMethodAboutNotTappedReadingError>(ref _CalculationMethodAboutNotTappedValue, value, "CalculationMethodAboutNotTappedValue"); }
        }
        #endregion
       
        #region 数据处理修约方式
        /// <summary>
        /// A new object starts with the 修约到小数点后一位 member.
        /// </summary>
        private ReferenceValueRoundingMethod _ReferenceValueRoundMehtod = ReferenceValueRoundingMethod.修约到小数点后一位;
        public ReferenceValueRoundingMethod ReferenceValueRoundMehtod
        {
            get { return this._ReferenceValueRoundMehtod; }
            set { SetPropertyValue<ReferenceValueRoundingMethod>(ref this._ReferenceValueRoundMehtod, value, () => ReferenceValueRoundMehtod); }
        }
        #endregion

        #region 流体介质密度设置
        /// <summary>
        /// Null until assigned, so code that reads medium densities through this property must
        /// handle a missing object.
        /// </summary>
        private FlowTransferMediumDensitySetting _FlowMediumDensity;
        public FlowTransferMediumDensitySetting FlowMediumDensity
        {
            get { return this._FlowMediumDensity; }
            set { SetPropertyValue<FlowTransferMediumDensitySetting>(ref this._FlowMediumDensity, value, "FlowMediumDensity"); }
        }
        #endregion
    }

    #region 流体介质密度类
    /// <summary>
    /// This class is serializable and derives from SimpleViewModel instead of CalibrationSetting,
    /// but it also writes through SetPropertyValue with string property names.
    /// </summary>
    [Serializable()]
    public class FlowTransferMediumDensitySetting : Cal2.Windows.Mvvm.SimpleViewModel
    {
        /// <summary>
        /// Null until assigned. The merged list skips it when it is null or empty.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<Cal2.MetrologyBase.FlowTransferMediumDensity> _SystemMediumDensityList;
        public System.Collections.ObjectModel.ObservableCollection<Cal2.MetrologyBase.FlowTransferMediumDensity> SystemMediumDensityList
        {
            get { return _SystemMediumDensityList; }
            set { SetPropertyValue<System.Collections.ObjectModel.ObservableCollection<Cal2.MetrologyBase.FlowTransferMediumDensity>>(ref _SystemMediumDensityList, value, "SystemMediumDensityList"); }
        }

        /// <summary>
        /// Null until assigned. Its entries come after the system entries before the merged list is
        /// sorted by ID.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<Cal2.MetrologyBase.FlowTransferMediumDensity> _CustomMediumDensityList;
        public System.Collections.ObjectModel.ObservableCollection<Cal2.MetrologyBase.FlowTransferMediumDensity> CustomMediumDensityList
        {
            get { return _CustomMediumDensityList; }
            set { SetPropertyValue<System.Collections.ObjectModel.ObservableCollection<Cal2.MetrologyBase.FlowTransferMediumDensity>>(ref _CustomMediumDensityList, value, "CustomMediumDensityList"); }
        }

        /// <summary>
        /// The initializer gives a new object an empty collection, but the getter overwrites this
        /// field on every read.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<Cal2.MetrologyBase.FlowTransferMediumDensity> _MediumDensityList= new System.Collections.ObjectModel.ObservableCollection<MetrologyBase.FlowTransferMediumDensity>();
        public System.Collections.ObjectModel.ObservableCollection<Cal2.MetrologyBase.FlowTransferMediumDensity> MediumDensityList
        {
            get
            {
                // Each read rebuilds the list from SystemMediumDensityList and
                // CustomMediumDensityList. A collection assigned through the setter is therefore
                // replaced at the next read, and items added to a returned collection are not kept
                // in either source list.
                _MediumDensityList = InitializeMediumDensityList();
                return _MediumDensityList;
            }
            // The assigned value lasts in the field only until the getter runs again.
            set { SetPropertyValue<System.Collections.ObjectModel.ObservableCollection<Cal2.MetrologyBase.FlowTransferMediumDensity>>(ref _MediumDensityList, value, "MediumDensityList"); }
        }

        /// <summary>
        /// Returns a new collection on every call, and it is never null: if both source lists are
        /// null or empty, the result is empty.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<Cal2.MetrologyBase.FlowTransferMediumDensity> InitializeMediumDensityList()
        {
            List<Cal2.MetrologyBase.FlowTransferMediumDensity> list = new List<Cal2.MetrologyBase.FlowTransferMediumDensity>();
            // A null list and an empty list are both skipped, so either source may be absent.
            if (SystemMediumDensityList != null && SystemMediumDensityList.Count > 0)
            {
                foreach (var mediumDensityItem in SystemMediumDensityList)
                {
                    list.Add(mediumDensityItem);
                }
            }
            // Custom entries are appended after the system entries, and duplicates are not
            // removed.
            if (CustomMediumDensityList != null && CustomMediumDensityList.Count > 0)
            {
                foreach (var mediumDensityItem in CustomMediumDensityList)
                {
                    list.Add(mediumDensityItem);
                }
            }
            // OrderBy is a stable sort, so entries with equal IDs keep their order, with system
            // before custom. For example, system IDs 3 and 1 with custom IDs 2 and 1 give 1
            // (system), 1 (custom), 2, 3.
            list = list.OrderBy(e => e.ID).ToList();
            // The sorted list is wrapped in a new ObservableCollection, so each read gives callers
            // a different instance.
            System.Collections.ObjectModel.ObservableCollection<Cal2.MetrologyBase.FlowTransferMediumDensity> mediumList = new System.Collections.ObjectModel.ObservableCollection<MetrologyBase.FlowTransferMediumDensity>(list);
            return mediumList;
        }
    }
    #endregion
}
