/*
 * Settings for calibrating a digital barometer: the set-point count, a base accuracy-grade set,
 * the boundary-value calculation method and the reference-value rounding method.
 */
using System;
using System.Linq.Expressions;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.IntelligentRecognizer;



namespace Cal2.DomainModel.Calibration
{
    [Serializable]
    public class DigitalBarometerCalibrationSetting : CalibrationSetting
    {
        public int SetPointNumber
        {
            get { return _SetPointNumber; }
            set { SetPropertyValue(ref _SetPointNumber, value, "SetPointNumber"); }
        }
        private int _SetPointNumber;

        /// <summary>
        /// Typed as the base grade set, so it offers AccuracyList but none of the subclass
        /// tolerance lookups without a cast. It is null until assigned.
        /// </summary>
        public AccuracyGradesSetting Accuracy
        {
            get { return _Accuracy; }
            set { SetPropertyValue(ref _Accuracy, value, "Accuracy"); }
        }
        private AccuracyGradesSetting _Accuracy;


        /// <summary>
        /// 计算方式
        /// </summary>
        public CalculationMethod CalculationMethod
        {
            get { return _CalculationMethod; }
            set { SetPropertyValue(ref _CalculationMethod, value, "CalculationMethod"); }
        }
        /// <summary>
        /// GetBoundaryValue and Round are the starting choices for the two methods.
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
       
    }
}
