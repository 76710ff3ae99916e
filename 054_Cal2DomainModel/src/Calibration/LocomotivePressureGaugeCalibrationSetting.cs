/*
 * Settings for calibrating a locomotive pressure gauge. Besides the set-point count, it carries
 * estimated-reading accuracies with a default and a LocomotiveAccuracyGradesSetting that serves
 * GetAccuracyTolerance0_90 and GetAccuracyTolerance90_100. It also holds two calculation-method
 * choices, the reference-value rounding and the recognizer's estimated-accuracy setting. All
 * reference-typed members start null and must be assigned before use.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.IntelligentRecognizer;



namespace Cal2.DomainModel.Calibration
{
    /// <summary>
    /// 机车压力表配置
    /// </summary>
    [Serializable]
    public class LocomotivePressureGaugeCalibrationSetting :CalibrationSetting
    {
        public int SetPointNumber
        {
            get { return _SetPointNumber; }
            set { SetPropertyValue(ref _SetPointNumber, value, "SetPointNumber"); }
        }
        private int _SetPointNumber;

        /// <summary>
        /// 机车压力表扩展的估读精度。
        /// </summary>
        public List<double> EstimatedAccuracyList
        {
            // Null until assigned.
            get { return _EstimatedAccuracyList; }
            set { SetPropertyValue(ref _EstimatedAccuracyList, value, "EstimatedAccuracyList"); }
        }
        private List<double> _EstimatedAccuracyList;

        /// <summary>
        /// Unlike the aneroid barometer setting, which starts at 0.1, this default starts at 0.
        /// </summary>
        public double DefaultEstimatedAccuracy
        {
            get { return _DefalutEstimatedAccuracy; }
            set
            {
                SetPropertyValue(ref _DefalutEstimatedAccuracy, value, "DefaultEstimatedAccuracy");
            }
        } 
        private double _DefalutEstimatedAccuracy;

        /// <summary>
        /// Typed as the locomotive subclass, so both tolerance lookups can be reached without a
        /// cast.
        /// </summary>
        public LocomotiveAccuracyGradesSetting Accuracy
        {
            get { return _Accuracy; }
            set { SetPropertyValue(ref _Accuracy, value, "Accuracy"); }
        }
        private LocomotiveAccuracyGradesSetting _Accuracy;

        /// <summary>
        /// 检定时为50%设定值时选用的计算方法
        /// </summary>
        public CalculationMethod CalculationMethod
        {
            get { return _CalculationMethod; }
            set { SetPropertyValue(ref _CalculationMethod, value, "CalculationMethod"); }
        }
        /// <summary>
        /// Defaults to GetBoundaryValue.
        /// </summary>
        CalculationMethod _CalculationMethod = DomainModel.CalculationMethod.GetBoundaryValue;
        
        /// <summary>
        /// 未点按时的示值误差计算方式（0%设定值，100%设定值，SEV=0，SEV=2%）。
        /// </summary>
        public CalculationMethodAboutNotTappedReadingError CalculationMethodAboutNotTappedValue
        {
            get { return _CalculationMethodAboutNotTappedValue; }
            set { SetPropertyValue(ref _CalculationMethodAboutNotTappedValue, value, "CalculationMethodAboutNotTappedValue"); }
        }
        /// <summary>
        /// Defaults to SEV2Percentage.
        /// </summary>
        CalculationMethodAboutNotTappedReadingError _CalculationMethodAboutNotTappedValue = DomainModel.CalculationMethodAboutNotTappedReadingError.SEV2Percentage;

        /// <summary>
        /// 基值修约方式
        /// </summary>
        public ReferenceValueRoundingMethod ReferenceValueRoundMehtod
        {
            get { return _ReferenceValueRoundMehtod; }
            set { SetPropertyValue(ref _ReferenceValueRoundMehtod, value, () => ReferenceValueRoundMehtod); }
        }
        ReferenceValueRoundingMethod _ReferenceValueRoundMehtod = DomainModel.ReferenceValueRoundingMethod.Round;

        /// <summary> 智能识别引擎预估精度设置。</summary>
        public EstimatedAccuracySetting RecognizerEstimatedAccuracy
        {
            // Null until assigned. It is stored apart from EstimatedAccuracyList and
            // DefaultEstimatedAccuracy, and nothing here keeps them in step.
            get { return _RecognizerEstimatedAccuracy; }
            set { SetPropertyValue(ref _RecognizerEstimatedAccuracy, value, "RecognizerEstimatedAccuracy"); }
        }
        private EstimatedAccuracySetting _RecognizerEstimatedAccuracy;

    }
}
