/*
 * Settings for calibrating a blood pressure simulator: how many set points to use, how boundary
 * values are calculated and how reference values are rounded. Unlike the barometer settings, it
 * holds no accuracy-grade set.
 */
using System;
using Cal2.Windows.Mvvm;
using System.Linq.Expressions;

namespace Cal2.DomainModel.Calibration
{
    /// <summary>
    /// 血压计模拟器配置
    /// </summary>
    [Serializable]
    public class BloodPressureSimulatorCalibrationSetting : CalibrationSetting
    {
        /// <summary>
        /// Set-point count, 0 until assigned.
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
        /// Defaults to GetBoundaryValue, and the rounding method below defaults to Round.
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
