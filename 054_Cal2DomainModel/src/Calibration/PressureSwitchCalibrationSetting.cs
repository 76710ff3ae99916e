/*
 * Holds the calibration options for pressure switches in a serializable CalibrationSetting whose
 * setters pass through the base class's SetPropertyValue. Instead of point counts and calculation
 * methods, it has a grade setting, two flags (whether working pressure is controlled and whether
 * only original data is shown) and a rounding rule.
 */
using System;
using Cal2.Util;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration 
    {
    [Serializable()]
    public class PressureSwitchCalibrationSetting : CalibrationSetting
    {

        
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

         #region 控制工作压力方式
        /// <summary>
        /// Starts false, because the field has no initializer.
        /// </summary>
        private bool _IsControlWorkPressure;
        public bool IsControlWorkPressure
        {
            get { return this._IsControlWorkPressure; }
            set
            {
                SetPropertyValue<bool>(ref this._IsControlWorkPressure, value, "IsControlWorkPressure");
            }
        }
       #endregion
  
        #region 检测现象 只显示原始数据
        /// <summary>
        /// Starts false, so a new setting does not limit the display to original data.
        /// </summary>
        private bool _IsOnlyShowOriginalData = false;
        /// <summary>
        /// 检测现象 大于等于原始数据  小于等于原始数据  均只显示原始数据
        /// </summary>
        public bool IsOnlyShowOriginalData
        {
            get { return this._IsOnlyShowOriginalData; }
            set
            {
                SetPropertyValue<bool>(ref this._IsOnlyShowOriginalData, value, "IsOnlyShowOriginalData");
            }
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
