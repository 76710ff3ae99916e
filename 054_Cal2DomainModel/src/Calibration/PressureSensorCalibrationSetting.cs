/*
 * Holds the calibration options for pressure sensors in a serializable CalibrationSetting whose
 * setters pass through the base class's SetPropertyValue. It keeps two set-point counts, for the
 * ZeroPointZeroFive and ZeroPointOne levels, along with the grade setting and the rounding rule.
 * It has no indication-error calculation option.
 */
using System;
using Cal2.Util;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration
{
    [Serializable()]
    public class PressureSensorCalibrationSetting : CalibrationSetting
    {
        #region 预估准确度检测点个数
        /// <summary>
        /// Starts at zero, unlike the pressure controller's 11, so the count must be set before it
        /// is used.
        /// </summary>
        private int _ZeroPointZeroFiveAccuracySetPointNumber;
        public int ZeroPointZeroFiveAccuracySetPointNumber
        {
            get { return this._ZeroPointZeroFiveAccuracySetPointNumber; }
            set { SetPropertyValue(ref this._ZeroPointZeroFiveAccuracySetPointNumber, value, "ZeroPointZeroFiveAccuracySetPointNumber"); }
        }
        #endregion

        #region 预估准确度检测点个数
        /// <summary>
        /// Starts at zero, like the count above.
        /// </summary>
        private int _ZeroPointOneAccuracySetPointNumber;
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
