/*
 * Settings for calibrating a pressure scanner. Set-point counts and cycle counts are kept
 * separately for two accuracy grades, alongside a base accuracy-grade set, the boundary-value
 * calculation method and the reference-value rounding method. Nothing here links those counts to
 * the Accuracy set.
 */
using System;
using System.Linq.Expressions;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.IntelligentRecognizer;



namespace Cal2.DomainModel.Calibration
{
    [Serializable]
    public class PressureScannerCalibrationSetting : CalibrationSetting
    {
        /// <summary>
        /// Set-point count for the ZeroPointZeroFive grade. It pairs with
        /// ZeroPointZeroFiveAccuracyCycles.
        /// </summary>
        public int ZeroPointZeroFiveAccuracySetPointNumber
        {
            get { return _ZeroPointZeroFiveAccuracySetPointNumber; }
            set { SetPropertyValue(ref _ZeroPointZeroFiveAccuracySetPointNumber, value, "ZeroPointZeroFiveAccuracySetPointNumber"); }
        }
        private int _ZeroPointZeroFiveAccuracySetPointNumber;

        /// <summary>
        /// Set-point count for the ZeroPointOne grade. It pairs with ZeroPointOneAccuracyCycles.
        /// </summary>
        public int ZeroPointOneAccuracySetPointNumber
        {
            get { return _ZeroPointOneAccuracySetPointNumber; }
            set { SetPropertyValue(ref _ZeroPointOneAccuracySetPointNumber, value, "ZeroPointOneAccuracySetPointNumber"); }
        }
        private int _ZeroPointOneAccuracySetPointNumber;

        /// <summary>
        /// Base grade set, so only AccuracyList and the shared lists are available without a cast.
        /// It is null until assigned.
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
        /// Cycle count for the ZeroPointZeroFive grade. Like the other counts it is 0 until
        /// assigned, and nothing here checks that it is positive.
        /// </summary>
        public int ZeroPointZeroFiveAccuracyCycles
        {
            get { return _ZeroPointZeroFiveAccuracyCycles; }
            set { SetPropertyValue(ref _ZeroPointZeroFiveAccuracyCycles, value, "ZeroPointZeroFiveAccuracyCycles"); }
        }
        private int _ZeroPointZeroFiveAccuracyCycles;

        /// <summary>
        /// Cycle count for the ZeroPointOne grade, also 0 until assigned.
        /// </summary>
        public int ZeroPointOneAccuracyCycles
        {
            get { return _ZeroPointOneAccuracyCycles; }
            set { SetPropertyValue(ref _ZeroPointOneAccuracyCycles, value, "ZeroPointOneAccuracyCycles"); }
        }
        private int _ZeroPointOneAccuracyCycles;

        /// <summary>
        /// 基值修约方式
        /// </summary>
        public ReferenceValueRoundingMethod ReferenceValueRoundMehtod
        {
            get { return _ReferenceValueRoundMehtod; }
            set { SetPropertyValue(ref _ReferenceValueRoundMehtod, value, () => ReferenceValueRoundMehtod); }
        }
        /// <summary>
        /// Defaults to Round.
        /// </summary>
        ReferenceValueRoundingMethod _ReferenceValueRoundMehtod = DomainModel.ReferenceValueRoundingMethod.Round;
       
    }
}
