/*
 * Holds the calibration options for pressure controllers in a serializable CalibrationSetting
 * whose setters all pass through the base class's SetPropertyValue. Unlike the other settings
 * classes here, it gives its two set-point counts non-zero starting values: 11 for the
 * ZeroPointZeroFive level and 6 for the ZeroPointOne level. The other options are the grade
 * setting, the indication-error calculation method and the rounding rule.
 */
using System;
using Cal2.Util;
using Cal2.MetrologyBase;


namespace Cal2.DomainModel.Calibration
{
    [Serializable()]
    public class PressureControllerCalibrationSetting : CalibrationSetting
    {
        #region 预估准确度检测点个数
        /// <summary>
        /// A newly constructed object has 11 points for this level, and any value later assigned
        /// through the setter replaces it.
        /// </summary>
        private int _ZeroPointZeroFiveAccuracySetPointNumber = 11;
        public int ZeroPointZeroFiveAccuracySetPointNumber
        {
            get { return this._ZeroPointZeroFiveAccuracySetPointNumber; }
            set { SetPropertyValue(ref this._ZeroPointZeroFiveAccuracySetPointNumber, value, "ZeroPointZeroFiveAccuracySetPointNumber"); }
        }
        #endregion

        #region 预估准确度检测点个数
        /// <summary>
        /// Starts at 6, five fewer than the ZeroPointZeroFive count above.
        /// </summary>
        private int _ZeroPointOneAccuracySetPointNumber = 6;
        public int ZeroPointOneAccuracySetPointNumber
        {
            get { return this._ZeroPointOneAccuracySetPointNumber; }
            set { SetPropertyValue(ref this._ZeroPointOneAccuracySetPointNumber, value, "ZeroPointOneAccuracySetPointNumber"); }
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
    }
}
