/*
 * Settings for calibrating an aneroid barometer: the set-point count, the estimated-reading
 * accuracies with a default, an accuracy-grade set, and how boundary values and reference values
 * are computed and rounded.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.IntelligentRecognizer;



namespace Cal2.DomainModel.Calibration
{
    [Serializable]
    public class AneroidBarometerCalibrationSetting : CalibrationSetting
    {
        public int SetPointNumber
        {
            get { return _SetPointNumber; }
            set { SetPropertyValue(ref _SetPointNumber, value, "SetPointNumber"); }
        }
        private int _SetPointNumber;

        /// <summary>
        /// Candidate estimated-reading accuracies, null until assigned. Nothing here requires
        /// DefaultEstimatedAccuracy to be one of them.
        /// </summary>
        public List<double> EstimatedAccuracyList
        {
            get { return _EstimatedAccuracyList; }
            set { SetPropertyValue(ref _EstimatedAccuracyList, value, "EstimatedAccuracyList"); }
        }
        private List<double> _EstimatedAccuracyList;

        /// <summary>
        /// Starts at 0.1 through its backing field.
        /// </summary>
        public double DefaultEstimatedAccuracy
        {
            get { return _DefalutEstimatedAccuracy; }
            set
            {
                SetPropertyValue(ref _DefalutEstimatedAccuracy, value, "DefaultEstimatedAccuracy");
            }
        } private double _DefalutEstimatedAccuracy = 0.1;

        /// <summary>
        /// Typed as the base AccuracyGradesSetting, so the subclass tolerance lookups can be
        /// reached only after a cast. It is null until assigned.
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
        CalculationMethod _CalculationMethod = DomainModel.CalculationMethod.GetBoundaryValue;
        /// <summary>
        /// 基值修约方式
        /// </summary>
        public ReferenceValueRoundingMethod ReferenceValueRoundMehtod
        {
            get { return _ReferenceValueRoundMehtod; }
            // This property names itself through a lambda, while the others pass the name as a
            // string. A rename must update those strings by hand.
            set { SetPropertyValue(ref _ReferenceValueRoundMehtod, value, () => ReferenceValueRoundMehtod); }
        }
        ReferenceValueRoundingMethod _ReferenceValueRoundMehtod = DomainModel.ReferenceValueRoundingMethod.Round;
       
    }
}
