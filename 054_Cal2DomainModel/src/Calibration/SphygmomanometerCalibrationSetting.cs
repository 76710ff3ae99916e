/*
 * Holds the calibration options for sphygmomanometers in a serializable CalibrationSetting whose
 * setters pass through the base class's SetPropertyValue. It keeps one set-point count, a list of
 * rated accuracies with a separate default, a grade setting, the indication-error calculation
 * method and the rounding rule. It has no option for reading error at non-theoretical points,
 * unlike the pressure regulator settings.
 */
using System;
using System.Collections.Generic;
using Cal2.Util;
using Cal2.MetrologyBase;


namespace Cal2.DomainModel.Calibration
{
    [Serializable()]
    public class SphygmomanometerCalibrationSetting : CalibrationSetting
    {
        #region 预估准确度检测点个数
        /// <summary>
        /// Starts at zero, and nothing here ties it to the length of EstimatedAccuracyList.
        /// </summary>
        private int _SetPointNumber ;
        public int SetPointNumber
        {
            get { return this._SetPointNumber; }
            set { SetPropertyValue(ref this._SetPointNumber, value, "SetPointNumber"); }
        }
        #endregion

        #region 额定准确度列表
        /// <summary>
        /// Null until assigned, so it must be checked before it is enumerated.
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
        /// Starts at 0.0, and nothing here requires it to appear in EstimatedAccuracyList.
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
       

        #region 数据处理修约方式
        /// <summary>
        /// A new object starts with the 修约到小数点后一位 member. The setter names the property by an
        /// expression, so it follows a rename.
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
