/*
 * Settings for calibrating an atmospheric pressure sensor: the set-point count, the boundary-value
 * calculation method, the reference-value rounding and an accuracy-grade set.
 */
using System;
using System.Linq.Expressions;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.IntelligentRecognizer;



namespace Cal2.DomainModel.Calibration
{
    /// <summary>
    /// 大气压传感器配置
    /// </summary>
    [Serializable]
    public class AtmosphericPressureSensorCalibrationSetting : CalibrationSetting
    {
        /// <summary>
        /// Number of set points, 0 until assigned.
        /// </summary>
        public int SetPointNumber
        {
            get { return _SetPointNumber; }
            set { SetPropertyValue(ref _SetPointNumber, value, "SetPointNumber"); }
        }
        private int _SetPointNumber;

        /// <summary>
        /// 计算方式
        /// </summary>
        public CalculationMethod CalculationMethod
        {
            get { return _CalculationMethod; }
            set { SetPropertyValue(ref _CalculationMethod, value, "CalculationMethod"); }
        }
        /// <summary>
        /// Starts as GetBoundaryValue, and the rounding method below starts as Round, so a freshly
        /// built setting already has both choices made.
        /// </summary>
        CalculationMethod _CalculationMethod = DomainModel.CalculationMethod.GetBoundaryValue;
        /// <summary>
        /// 基值修约方式
        /// </summary>
        public ReferenceValueRoundingMethod ReferenceValueRoundMehtod
        {
            get { return _ReferenceValueRoundMehtod; }
            set { SetPropertyValue(ref _ReferenceValueRoundMehtod, value, () => ReferenceValueRoundMehtod); }
        }
        ReferenceValueRoundingMethod _ReferenceValueRoundMehtod = DomainModel.ReferenceValueRoundingMethod.Round;
        
        /// <summary>
        /// Holds the base grade set, so only the shared lists and AccuracyList are available
        /// without a cast. It is null until assigned.
        /// </summary>
        public AccuracyGradesSetting Accuracy
        {
            get { return _Accuracy; }
            set { SetPropertyValue(ref _Accuracy, value, "Accuracy"); }
        }
        private AccuracyGradesSetting _Accuracy;

    }
}
