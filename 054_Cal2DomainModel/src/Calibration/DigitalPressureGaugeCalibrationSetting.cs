/*
 * Holds the calibration options for digital pressure gauges in a serializable object derived from
 * CalibrationSetting. Each option is a private field paired with a public property, and the setter
 * hands the field by reference, the new value and the property's identity to the base class's
 * SetPropertyValue, so every write goes through that one method. The set-point counts and cycle
 * counts each come as a pair, one for the ZeroPointZeroFive level and one for the ZeroPointOne
 * level. The remaining options choose the accuracy grades, the indication-error calculation
 * method, the rounding rule, the stability-test behaviour with two note texts, and a barometer
 * switch. No property checks its value or ties it to another.
 */
using System;
using Cal2.Util;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration
{
    /// <summary>
    /// The [Serializable] attribute makes runtime serialization include every field, so any field
    /// type added to this class must also be serializable.
    /// </summary>
    [Serializable()]
    public class DigitalPressureGaugeCalibrationSetting : CalibrationSetting
    {
        #region 预估准确度检测点个数
        /// <summary>
        /// Starts at zero, and nothing here sets a minimum, so code that reads this count must
        /// allow for zero points.
        /// </summary>
        private int _ZeroPointZeroFiveAccuracySetPointNumber;
        public int ZeroPointZeroFiveAccuracySetPointNumber
        {
            get { return this._ZeroPointZeroFiveAccuracySetPointNumber; }
            // The property name is passed as a string literal, so a rename of the property needs
            // this string changed to match.
            set { SetPropertyValue(ref this._ZeroPointZeroFiveAccuracySetPointNumber, value, "ZeroPointZeroFiveAccuracySetPointNumber"); }
        }
        #endregion

        #region 预估准确度检测点个数
        private int _ZeroPointOneAccuracySetPointNumber;
        public int ZeroPointOneAccuracySetPointNumber
        {
            get { return this._ZeroPointOneAccuracySetPointNumber; }
            set { SetPropertyValue(ref this._ZeroPointOneAccuracySetPointNumber, value, "ZeroPointOneAccuracySetPointNumber"); }
        }
        #endregion

        #region 精度等级
        /// <summary>
        /// Null until assigned, so readers must handle a setting with no accuracy grades attached.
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
        /// A new object starts with the 跟随被检表过程点 member of CalculationMethod.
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
        /// A new object starts with the 修约到小数点后一位 rounding member.
        /// </summary>
        private ReferenceValueRoundingMethod _ReferenceValueRoundMehtod = ReferenceValueRoundingMethod.修约到小数点后一位;
        public ReferenceValueRoundingMethod ReferenceValueRoundMehtod
        {
            get { return this._ReferenceValueRoundMehtod; }
            // This setter names the property by an expression rather than a string, so it follows
            // the property through a rename.
            set { SetPropertyValue<ReferenceValueRoundingMethod>(ref this._ReferenceValueRoundMehtod, value, () => ReferenceValueRoundMehtod); }
        }
        #endregion


        #region 示值误差检定次数
        /// <summary>
        /// Starts at zero, like the matching ZeroPointOne count below, and neither count is checked
        /// against the set-point numbers above.
        /// </summary>
        private int _ZeroPointZeroFiveAccuracyCycles;
        public int ZeroPointZeroFiveAccuracyCycles
        {
            get { return this._ZeroPointZeroFiveAccuracyCycles; }
            set { SetPropertyValue(ref this._ZeroPointZeroFiveAccuracyCycles, value, "ZeroPointZeroFiveAccuracyCycles"); }
        }
        #endregion

        #region 零点误差检定次数
        private int _ZeroPointOneAccuracyCycles;
        public int ZeroPointOneAccuracyCycles
        {
            get { return this._ZeroPointOneAccuracyCycles; }
            set { SetPropertyValue(ref this._ZeroPointOneAccuracyCycles, value, "ZeroPointOneAccuracyCycles"); }
        }
        #endregion

        #region 稳定性试验是否用规定的方法
        /// <summary>
        /// Starts false for a new object.
        /// </summary>
        private bool _DigitalStabliltyIsStandardTestMethod = false;
        //数字压力表/自动消线真空计的稳定性误差是否按照规程中的标准试验方法进行
        public bool DigitalStabliltyIsStandardTestMethod
        {
            get { return this._DigitalStabliltyIsStandardTestMethod; }
            set { SetPropertyValue<bool>(ref this._DigitalStabliltyIsStandardTestMethod, value, () => DigitalStabliltyIsStandardTestMethod); }
        }
        /// <summary>
        /// This flag is separate from DigitalStabliltyIsStandardTestMethod, and nothing here makes
        /// one depend on the other.
        /// </summary>
        private bool _IsCheckStabilityBelowZeroPointZeroFive = false;
        public bool IsCheckStabilityBelowZeroPointZeroFive
        {
            get { return this._IsCheckStabilityBelowZeroPointZeroFive; }
            set { SetPropertyValue<bool>(ref this._IsCheckStabilityBelowZeroPointZeroFive, value, "IsCheckStabilityBelowZeroPointZeroFive"); }
        }
        #region 稳定性首次未通过
        /// <summary>
        /// Starts as an empty string rather than null, so a new object can be read without a null
        /// check.
        /// </summary>
        private string _StabilityNoteFirst = string.Empty;
        public string StabilityNoteFirst
        {
            get { return this._StabilityNoteFirst; }
            set { SetPropertyValue<string>(ref this._StabilityNoteFirst, value, "StabilityNoteFirst"); }
        }
        #endregion
        #region 稳定性未通过
        /// <summary>
        /// Also starts empty, and it is stored apart from StabilityNoteFirst.
        /// </summary>
        private string _StabilityNoteAdjusted = string.Empty;
        public string StabilityNoteAdjusted
        {
            get { return this._StabilityNoteAdjusted; }
            set { SetPropertyValue<string>(ref this._StabilityNoteAdjusted, value, "StabilityNoteAdjusted"); }
        }
        #endregion
        #endregion

        #region 是否开启数字压力表的气压计校准和调整
        /// <summary>
        /// Starts false, so barometer calibration and adjustment stay off for a new setting until a
        /// caller turns them on.
        /// </summary>
        private bool _DigitalEnableBarometerCalibrationAndAdjustment;
        public bool DigitalEnableBarometerCalibrationAndAdjustment
        {
            get { return this._DigitalEnableBarometerCalibrationAndAdjustment; }
            set { SetPropertyValue(ref this._DigitalEnableBarometerCalibrationAndAdjustment, value,()=>DigitalEnableBarometerCalibrationAndAdjustment); }
        }
        #endregion
    }


}
