using System;
using System.Collections.Generic;
using Cal2.MetrologyBase;
using Cal2.DomainModel.OperatingData;
using Cal2.DomainModel.TestConfiguration;
using Selbera.Domain;
using Cal2.DomainModel.Magnifier;
using Cal2.Device.Base;
using Cal2.MetrologyBase.FormulaCalculator;
using Cal2.MetrologyBase.PressureGauges;
using Cal2.MetrologyBase.PressureGauges.NominalPressures;
using Cal2.MetrologyBase.PressureGauges.NumberOfPointsInUse;
using Cal2.DomainModel.HumanTouchPanel;

using Cal2.MetrologyBase.Measurement;
using Cal2.MetrologyBase.Measurement.EvaluationSpecifications;
using Cal2.DomainModel.IntelligentRecognizer.ViewModels;
using Cal2.DomainModel.PressureGauges.Recipes;
using Cal2.DomainModel.IntelligentRecognizer;
using Cal2.DomainModel.PressureGauges.Dials;
using Cal2.DomainModel.IntelligentRecognizer.TestRecords;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration
{
    [Serializable]
    public class DialPressureGaugeCalibrationSetting : CalibrationSetting
    {
        private int _SetPointNumber;
        public int SetPointNumber
        {
            get { return _SetPointNumber; }
            set { SetPropertyValue(ref _SetPointNumber, value, () => SetPointNumber); }
        }

        private List<double> _EstimatedAccuracyList;
        public List<double> EstimatedAccuracyList
        {
            get { return _EstimatedAccuracyList; }
            set { SetPropertyValue(ref _EstimatedAccuracyList, value, () => EstimatedAccuracyList); }
        }

        private double _DefalutEstimatedAccuracy;
        public double DefaultEstimatedAccuracy
        {
            get { return _DefalutEstimatedAccuracy; }
            set { SetPropertyValue(ref _DefalutEstimatedAccuracy, value, () => DefaultEstimatedAccuracy); }
        }

        private DialAccuracyGradesSetting _Accuracy;
        public DialAccuracyGradesSetting Accuracy
        {
            get { return _Accuracy; }
            set { SetPropertyValue(ref _Accuracy, value, () => Accuracy); }
        }

        private CalculationMethod _CalculationMethod = CalculationMethod.Rate;
        public CalculationMethod CalculationMethod
        {
            get { return _CalculationMethod; }
            set { SetPropertyValue(ref _CalculationMethod, value, () => CalculationMethod); }
        }
        private CalculationMethodAboutNotTappedReadingError _CalculationMethodAboutNotTappedValue =
            CalculationMethodAboutNotTappedReadingError.CalculationRuleOfPointsNotUsingTapping;
        public CalculationMethodAboutNotTappedReadingError CalculationMethodAboutNotTappedValue
        {
            get { return _CalculationMethodAboutNotTappedValue; }
            set { SetPropertyValue(ref _CalculationMethodAboutNotTappedValue, value, () => CalculationMethodAboutNotTappedValue); }
        }

        private ReferenceValueRoundingMethod _ReferenceValueRoundMehtod = ReferenceValueRoundingMethod.Four;
        public ReferenceValueRoundingMethod ReferenceValueRoundMehtod
        {
            get { return _ReferenceValueRoundMehtod; }
            set { SetPropertyValue(ref _ReferenceValueRoundMehtod, value, () => ReferenceValueRoundMehtod); }
        }

        private EstimatedAccuracySetting _RecognizerEstimatedAccuracy;
        public EstimatedAccuracySetting RecognizerEstimatedAccuracy
        {
            get { return _RecognizerEstimatedAccuracy; }
            set { SetPropertyValue(ref _RecognizerEstimatedAccuracy, value, () => RecognizerEstimatedAccuracy); }
        }

        /// <summary> 对表示值进行误差运算的小数点舍入位数计算方法 </summary>
        private DecimalDigitsRoundingOffMode _ToleranceDecimalDigitsRoundingOffMode;
        public DecimalDigitsRoundingOffMode ToleranceDecimalDigitsRoundingOffMode
        {
            get { return _ToleranceDecimalDigitsRoundingOffMode; }
            set { SetPropertyValue(ref _ToleranceDecimalDigitsRoundingOffMode, value, () => ToleranceDecimalDigitsRoundingOffMode); }
        }

        private bool _EnableScaleMultiplier;
        public bool EnableScaleMultiplier
        {
            get { return _EnableScaleMultiplier; }
            set { SetPropertyValue(ref _EnableScaleMultiplier, value, () => EnableScaleMultiplier); }
        }

        private bool _ZeroPointDisplayAsText = false;
        public bool ZeroPointDisplayAsText
        {
            get { return _ZeroPointDisplayAsText; }
            set { SetPropertyValue(ref _ZeroPointDisplayAsText, value, () => ZeroPointDisplayAsText); }
        }

        private string _HasShotpinZeroPointPassRemark;
        public string HasShotpinZeroPointPassRemark
        {
            get { return _HasShotpinZeroPointPassRemark; }
            set { SetPropertyValue(ref _HasShotpinZeroPointPassRemark, value, () => HasShotpinZeroPointPassRemark); }
        }

        private string _HasShotpinZeroPointFailRemark;
        public string HasShotpinZeroPointFailRemark
        {
            get { return _HasShotpinZeroPointFailRemark; }
            set { SetPropertyValue(ref _HasShotpinZeroPointFailRemark, value, () => HasShotpinZeroPointFailRemark); }
        }

        private string _NoShotpinZeroPointPassRemark;
        public string NoShotpinZeroPointPassRemark
        {
            get { return _NoShotpinZeroPointPassRemark; }
            set { SetPropertyValue(ref _NoShotpinZeroPointPassRemark, value, () => NoShotpinZeroPointPassRemark); }
        }

        private string _NoShotpinZeroPointFailRemark;
        public string NoShotpinZeroPointFailRemark
        {
            get { return _NoShotpinZeroPointFailRemark; }
            set { SetPropertyValue(ref _NoShotpinZeroPointFailRemark, value, () => NoShotpinZeroPointFailRemark); }
        }

        private bool _IsEnableVacuumDirectionCheck = false;
        public bool IsEnableVacuumDirectionCheck
        {
            get { return _IsEnableVacuumDirectionCheck; }
            set { SetPropertyValue(ref _IsEnableVacuumDirectionCheck, value, () => IsEnableVacuumDirectionCheck); }
        }

        private double _VacuumDirectionCheckPositiveUpperLimitThreshold = 0.3;
        public double VacuumDirectionCheckPositiveUpperLimitThreshold
        {
            get { return _VacuumDirectionCheckPositiveUpperLimitThreshold; }
            set { SetPropertyValue(ref _VacuumDirectionCheckPositiveUpperLimitThreshold, value, () => VacuumDirectionCheckPositiveUpperLimitThreshold); }
        }

        private double _VacuumDirectionCheckControlPressure = -0.07;
        public double VacuumDirectionCheckControlPressure
        {
            get { return _VacuumDirectionCheckControlPressure; }
            set { SetPropertyValue(ref _VacuumDirectionCheckControlPressure, value, () => VacuumDirectionCheckControlPressure); }
        }

        private string _VacuumDirectionCheckPassRemark;
        public string VacuumDirectionCheckPassRemark
        {
            get { return _VacuumDirectionCheckPassRemark; }
            set { SetPropertyValue(ref _VacuumDirectionCheckPassRemark, value, () => VacuumDirectionCheckPassRemark); }
        }

        private string _VacuumDirectionCheckFailRemark;
        public string VacuumDirectionCheckFailRemark
        {
            get { return _VacuumDirectionCheckFailRemark; }
            set { SetPropertyValue(ref _VacuumDirectionCheckFailRemark, value, () => VacuumDirectionCheckFailRemark); }
        }
    }
}
