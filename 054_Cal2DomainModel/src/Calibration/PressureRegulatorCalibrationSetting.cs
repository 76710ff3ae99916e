/*
 * Holds the calibration options for pressure regulators in a serializable CalibrationSetting, and
 * every setter hands its value to the base class's SetPropertyValue. It keeps one set-point count,
 * a list of rated accuracies with a separate default, and a grade setting. It also holds three
 * calculation choices: indication error, reading error at non-theoretical points, and rounding.
 * The shape matches the precision dial settings but has no 300 mm grade or recognizer option.
 */
using System;
using System.Collections.Generic;
using Cal2.Util;
using Cal2.MetrologyBase;


namespace Cal2.DomainModel.Calibration
{
    [Serializable()]
    public class PressureRegulatorCalibrationSetting : CalibrationSetting
    {
        #region 预估准确度检测点个数
        /// <summary>
        /// Starts at zero, and nothing here ties it to the number of entries in
        /// EstimatedAccuracyList.
        /// </summary>
        private int _SetPointNumber;
        public int SetPointNumber
        {
            get { return this._SetPointNumber; }
            set { SetPropertyValue(ref this._SetPointNumber, value, "SetPointNumber"); }
        }
        #endregion

        #region 额定准确度列表
        /// <summary>
        /// Null until assigned, so code that enumerates it must check for null first.
        /// </summary>
        private List<double> _EstimatedAccuracyList;
        public List<double> EstimatedAccuracyList
        {
            get { return this._EstimatedAccuracyList; }
            set { SetPropertyValue<List<double>>(ref this._EstimatedAccuracyList, value, "EstimatedAccuracyList"); }
        }
        #endregion

        #region 默认误差
        /// <summary>
        /// Starts at 0.0, and nothing here requires it to be one of the values in
        /// EstimatedAccuracyList.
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
        /// A new object starts with the 按照被检表点数均分 member, which is the same starting value as in
        /// the precision dial settings.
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

    }
}
