/*
 * Holds the calibration options for pressure transmitters in a serializable CalibrationSetting
 * whose setters pass through the base class's SetPropertyValue. Its two set-point counts belong to
 * the ZeroPointOne and ZeroPointTwo levels, not to ZeroPointZeroFive. Its grades use
 * TransmitterAccuracyGradesSetting rather than AccuracyGradesSetting. It also holds the
 * indication-error calculation method and the rounding rule.
 */
using System;
using Cal2.Util;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration
{
    [Serializable()]
    public class PressureTransmitterCalibrationSetting : CalibrationSetting
    {      
        #region 预估准确度检测点个数
        /// <summary>
        /// Starts at zero, and no minimum is enforced.
        /// </summary>
        private int _ZeroPointOneAccuracySetPointNumber;
        public int ZeroPointOneAccuracySetPointNumber
        {
            get { return this._ZeroPointOneAccuracySetPointNumber; }
            set { SetPropertyValue(ref this._ZeroPointOneAccuracySetPointNumber, value, "ZeroPointOneAccuracySetPointNumber"); }
        }
        #endregion

      

        #region 预估准确度检测点个数
        /// <summary>
        /// Starts at zero, and nothing here relates it to the ZeroPointOne count.
        /// </summary>
        private int _ZeroPointTwoAccuracySetPointNumber;
        public int ZeroPointTwoAccuracySetPointNumber
        {
            get { return this._ZeroPointTwoAccuracySetPointNumber; }
            set { SetPropertyValue(ref this._ZeroPointTwoAccuracySetPointNumber, value, "ZeroPointTwoAccuracySetPointNumber"); }
        }
        #endregion




        #region 精度等级
        /// <summary>
        /// Null until assigned. Code written for AccuracyGradesSetting cannot read this property
        /// without handling the different type.
        /// </summary>
        private TransmitterAccuracyGradesSetting _Accuracy;
        public TransmitterAccuracyGradesSetting Accuracy
        {
            get { return this._Accuracy; }
            set { SetPropertyValue<TransmitterAccuracyGradesSetting>(ref this._Accuracy, value, "Accuracy"); }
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
