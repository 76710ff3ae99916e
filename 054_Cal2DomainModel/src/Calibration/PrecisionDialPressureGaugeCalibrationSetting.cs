/*
 * Holds the calibration options for precision dial pressure gauges in a serializable
 * CalibrationSetting, and every property write passes through the base class's SetPropertyValue.
 * Instead of per-level point counts it keeps one set-point count, plus a list of rated accuracies
 * with a separate default value. It has two grade settings: a general AccuracyGradesSetting and a
 * PrecisionDial300AccuracyGradesSetting. It also fixes how indication error and reading error at
 * non-theoretical points are calculated, how values are rounded, and which accuracy setting the
 * intelligent recognizer uses when choosing points.
 */
using System;
using System.Collections.Generic;
using Cal2.Util;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration
{
    [Serializable()]
    public class PrecisionDialPressureGaugeCalibrationSetting : CalibrationSetting
    {

        #region 
      


        #region 预估准确度
        /// <summary>
        /// Starts at zero, and nothing here keeps it in line with the length of
        /// EstimatedAccuracyList.
        /// </summary>
        private int _SetPointNumber;
        public int SetPointNumber
        {
            get { return this._SetPointNumber; }
            set { SetPropertyValue(ref this._SetPointNumber, value,"SetPointNumber"); }
        }
        #endregion

        #region 额定准确度列表
        /// <summary>
        /// Null until assigned, so callers must check it before they enumerate it.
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
        /// Starts at 0.0. The string passed to SetPropertyValue is the public property name, not
        /// the backing field's name.
        /// </summary>
        private double _DefalutEstimatedAccuracy;
        public double DefaultEstimatedAccuracy
        {
            get { return this._DefalutEstimatedAccuracy; }
            set { SetPropertyValue(ref this._DefalutEstimatedAccuracy, value, "DefaultEstimatedAccuracy"); }
        }
        #endregion

        #region 精度等级
        /// <summary>
        /// Null until assigned.
        /// </summary>
        private AccuracyGradesSetting _Accuracy;
        public AccuracyGradesSetting Accuracy
        {
            get { return this._Accuracy; }
            set { SetPropertyValue<AccuracyGradesSetting>(ref this._Accuracy, value, "Accuracy"); }
        }
        #endregion

        #region 300mm精度等级
        /// <summary>
        /// Held separately from Accuracy. Both can be set at the same time, and nothing here
        /// chooses between them.
        /// </summary>
        private PrecisionDial300AccuracyGradesSetting _Accuracy_300;
        public PrecisionDial300AccuracyGradesSetting Accuracy_300
        {
            get { return this._Accuracy_300; }
            set { SetPropertyValue<PrecisionDial300AccuracyGradesSetting>(ref this._Accuracy_300, value, "Accuracy_300"); }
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
        /// A new object starts with the 按照被检表点数均分 member of
        /// CalculationMethodAboutNotTappedReadingError.
        /// </summary>
        private CalculationMethodAboutNotTappedReadingError _CalculationMethodAboutNotTappedValue = CalculationMethodAboutNotTappedReadingError.按照被检表点数均分;
        public CalculationMethodAboutNotTappedReadingError CalculationMethodAboutNotTappedValue
        {
            get { return _CalculationMethodAboutNotTappedValue; }
            set { SetPropertyValue<CalculationMethodAboutNotTappedReadingError>(ref _CalculationMethodAboutNotTappedValue, value, "CalculationMethodAboutNotTappedValue"); }
        }
        #endregion
       

        #region 标准表计算到小数点后几位修约方式#region 数据处理修约方式
        /// <summary>
        /// A new object starts with the 修约到小数点后一位 member. The setter names the property by an
        /// expression.
        /// </summary>
        private ReferenceValueRoundingMethod _ReferenceValueRoundMehtod = ReferenceValueRoundingMethod.修约到小数点后一位;
        public ReferenceValueRoundingMethod ReferenceValueRoundMehtod
        {
            get { return this._ReferenceValueRoundMehtod; }
            set { SetPropertyValue<ReferenceValueRoundingMethod>(ref this._ReferenceValueRoundMehtod, value, () => ReferenceValueRoundMehtod); }
        }
        #endregion
        #endregion

        #region 智能识别选点设置
        /// <summary>
        /// The type name is fully qualified because this file imports no using directive for the
        /// IntelligentRecognizer namespace. The field is null until assigned.
        /// </summary>
        private Cal2.DomainModel.IntelligentRecognizer.EstimatedAccuracySetting _RecognizerEstimatedAccuracy;

        public Cal2.DomainModel.IntelligentRecognizer.EstimatedAccuracySetting  RecognizerEstimatedAccuracy
        {
            get { return this._RecognizerEstimatedAccuracy; }
            set { SetPropertyValue<Cal2.DomainModel.IntelligentRecognizer.EstimatedAccuracySetting>(ref this._RecognizerEstimatedAccuracy, value, "RecognizerEstimatedAccuracy"); }
        }
        #endregion
    }
}
