/*
 * Settings for IPConverters calibration: the set-point count, an
 * IPConvertersAccuracyGradesSetting, the boundary-value calculation method and the reference-value
 * rounding method.
 */
using System;
using Cal2.Windows.Mvvm;
using System.Linq.Expressions;

namespace Cal2.DomainModel.Calibration
{
    [Serializable]
    public class IPConvertersCalibrationSetting : CalibrationSetting
    {
        public int SetPointNumber
        {
            get { return _SetPointNumber; }
            set { SetPropertyValue(ref _SetPointNumber, value, "SetPointNumber"); }
        }
        private int _SetPointNumber;

        /// <summary>
        /// Typed as IPConvertersAccuracyGradesSetting, so GetAccuracyToleranceOfHysteresis can be
        /// called without a cast. It is null until assigned.
        /// </summary>
        public IPConvertersAccuracyGradesSetting Accuracy
        {
            get { return _Accuracy; }
            set { SetPropertyValue(ref _Accuracy, value, "Accuracy"); }
        }
        private IPConvertersAccuracyGradesSetting _Accuracy;

        /// <summary>
        /// 计算方式
        /// </summary>
        public CalculationMethod CalculationMethod
        {
            get { return _CalculationMethod; }
            set { SetPropertyValue(ref _CalculationMethod, value, "CalculationMethod"); }
        }
        /// <summary>
        /// Starts as GetBoundaryValue, and the rounding method below starts as Round.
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
