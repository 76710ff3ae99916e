/*
 * Holds and evaluates one glass-liquid thermometer calibration point. The readings in UUTData are
 * parsed and rounded to the UUT resolution, then averaged and compared with the set point. That
 * deviation is corrected for the revealed column before it is checked against the thermometer's
 * tolerance. Every numeric result has a matching string that its setter keeps in step, formatted
 * with the UUTDecimalDigits_T of the TemperatureTestData. The revealed-column inputs start from
 * fixed defaults converted into the set point's unit and are reset to NaN on clearing, so they
 * must be entered again before Calculate can give a finite correction.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Newtonsoft.Json;
using System;
using System.Linq;
namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class GlassLiquidThermometerSetPointData : ThermometerSetPointDataBase
    {
        /// <summary>
        /// 指示计的平均偏差
        /// </summary>
        double _DeviationAverage;
        /// <summary>
        /// 指示计的平均偏差的字符串
        /// </summary>
        string _DeviationAverageString;
        /// <summary>
        /// 露出柱温度
        /// </summary>
        double _RevealedColumnMapTemperature;
        /// <summary>
        /// 露出柱温度的字符串
        /// </summary>
        string _RevealedColumnMapTemperatureString;
        /// <summary>
        /// 露出柱的平均温度
        /// </summary>
        double _RevealedColumnTemperature;
        /// <summary>
        /// 露出柱的平均温度的字符串
        /// </summary>
        string _RevealedColumnTemperatureString;
        /// <summary>
        /// 露出柱修正值
        /// </summary>
        double _RevealedColumnCorrection;
        /// <summary>
        /// 露出柱修正值的字符串
        /// </summary>
        string _RevealedColumnCorrectionString;
        /// <summary>
        /// The base constructor has already created one reading per cycle. The revealed-column
        /// values are then seeded from the static defaults, which needs TestData to be a
        /// TemperatureTestData because each setter formats through it.
        /// </summary>
        public GlassLiquidThermometerSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, SetPointDataTripType tripType)
            : base(point, testData, tripType)
        {
            RevealedColumnTemperature = DefaultRevealedColumnTemperature.ToOtherUnit(TemperatureSetPoint.Unit).Value;
            RevealedColumnMapTemperature = DefaultRevealedColumnMapTemperature.ToOtherUnit(TemperatureSetPoint.Unit).Value;
        }

        /// <summary>
        /// 指示计的平均偏差
        /// </summary>
        public double DeviationAverage
        {
            get
            {
                return _DeviationAverage;
            }
            set
            {
                // Each numeric setter in this class writes the formatted string first and then
                // stores the number. Writing a string property directly leaves its number
                // untouched, so the pair only stays in step when the number is assigned.
                DeviationAverageString = DecimalDigitsRound.Round(value, (TestData as TemperatureTestData).UUTDecimalDigits_T);
                SetPropertyValue(ref _DeviationAverage, value, "DeviationAverage");
            }
        }

        /// <summary>
        /// 指示计的平均偏差的字符串
        /// </summary>
        public string DeviationAverageString
        {
            get { return _DeviationAverageString; }
            set
            {
                SetPropertyValue(ref _DeviationAverageString, value, "DeviationAverageString");
            }
        }
        /// <summary>
        /// 露出柱温度
        /// </summary>
        public double RevealedColumnMapTemperature
        {
            get
            {
                return _RevealedColumnMapTemperature;
            }
            set
            {
                RevealedColumnMapTemperatureString = DecimalDigitsRound.Round(value, (TestData as TemperatureTestData).UUTDecimalDigits_T);
                SetPropertyValue(ref _RevealedColumnMapTemperature, value, "RevealedColumnMapTemperature");
            }
        }

        /// <summary>
        /// 露出柱温度的字符串
        /// </summary>
        public string RevealedColumnMapTemperatureString
        {
            get { return _RevealedColumnMapTemperatureString; }
            set
            {
                SetPropertyValue(ref _RevealedColumnMapTemperatureString, value, "RevealedColumnMapTemperatureString");
            }
        }
        /// <summary>
        /// 露出柱的平均温度
        /// </summary>
        public double RevealedColumnTemperature
        {
            get
            {
                return _RevealedColumnTemperature;
            }
            set
            {
                RevealedColumnTemperatureString = DecimalDigitsRound.Round(value, (TestData as TemperatureTestData).UUTDecimalDigits_T);
                SetPropertyValue(ref _RevealedColumnTemperature, value, "RevealedColumnTemperature");
            }
        }

        /// <summary>
        /// 露出柱的平均温度的字符串
        /// </summary>
        public string RevealedColumnTemperatureString
        {
            get { return _RevealedColumnTemperatureString; }
            set
            {
                SetPropertyValue(ref _RevealedColumnTemperatureString, value, "RevealedColumnTemperatureString");
            }
        }
        /// <summary>
        /// 露出柱修正值
        /// </summary>
        public double RevealedColumnCorrection
        {
            get
            {
                return _RevealedColumnCorrection;
            }
            set
            {
                RevealedColumnCorrectionString = DecimalDigitsRound.Round(value, (TestData as TemperatureTestData).UUTDecimalDigits_T);
                SetPropertyValue(ref _RevealedColumnCorrection, value, "RevealedColumnCorrection");
            }
        }

        /// <summary>
        /// 露出柱修正值的字符串
        /// </summary>
        public string RevealedColumnCorrectionString
        {
            get { return _RevealedColumnCorrectionString; }
            set
            {
                SetPropertyValue(ref _RevealedColumnCorrectionString, value, "RevealedColumnCorrectionString");
            }
        }

        #region set point data opertation
        /// <summary>
        /// 导入相同公共数据
        /// </summary>
        /// <param name="spData"></param>
        public override void ImportCommonData(TemperatureSetPointDataBase spData)
        {
            // Only data of this same type is imported; any other set point type is ignored, and
            // the base import is not called for it.
            GlassLiquidThermometerSetPointData data = spData as GlassLiquidThermometerSetPointData;
            if (data == null)
            {
                return;
            }
            base.ImportCommonData(data);
            if (data.RefData != null)
            {
            }
        }

        /// <summary>
        /// 清空测试数据
        /// </summary>
        public override void ClearTestData()
        {
            // base.ClearTestData already clears the readings and, through the virtual call, this
            // class's ClearResultData. The revealed-column inputs are also set to NaN here, so
            // Calculate yields a NaN correction until they are entered again.
            base.ClearTestData();
            SetPointDataValue.ClearSetPointDataValue(UUTData);
            RevealedColumnTemperature = RevealedColumnMapTemperature = double.NaN;
            ClearResultData();
        }

        /// <summary>
        /// 清除结果数据
        /// </summary>
        public override void ClearResultData()
        {
            base.ClearResultData();
            // The chained assignment runs both setters, so both strings are refreshed as well.
            DeviationAverage = RevealedColumnCorrection = double.NaN;
        }

        public override void AssignmentData()
        {
            // The base pass stores each reading unrounded. This loop parses the same strings again
            // and replaces each value with one rounded to the Resolution of the
            // TemperatureUUTInfo, or with NaN when the text is not a number.
            base.AssignmentData();
            double value = double.NaN;
            if (UUTData != null)
            {
                foreach (var data in UUTData)
                {
                    if (double.TryParse(data.BindingString, out value))
                    {
                        data.Value = DecimalDigitsRound.RoundDoubleDataByResolution(value, (TestData.UUTInfo as TemperatureUUTInfo).Resolution, 0.1);
                    }
                    else
                    {
                        data.Value = double.NaN;
                    }
                }
            }
        }

        public override void CalculateAverage()
        {
            base.CalculateAverage();
            // Replaces the average computed by the base with one rounded by resolution; a single
            // NaN reading makes the average NaN.
            if (UUTData != null && UUTData.Count > 0)
            {
                UUTAverage = DecimalDigitsRound.RoundDoubleDataByResolution(UUTData.Average(t => t.Value), (TestData.UUTInfo as TemperatureUUTInfo).Resolution, 0.1);
            }
        }

        public override bool Calculate()
        {
            // When any reading is invalid, only CalculateRefTemperatureData runs, and the result
            // values are left as they were.
            if (ValidData() == false)
            {
                CalculateRefTemperatureData();
                return false;
            }
            GlassLiquidThermometerInfo glassLiquidThermometerInfo = TestData.UUTInfo as GlassLiquidThermometerInfo;

            Temperature point = new Temperature(CalibrationPoint.SetPoint, Selbera.Domain.Thermology.TemperatureUnit.Parse(CalibrationPoint.Unit));
            // The tolerance is looked up at the set point in the calibration point's own unit, and
            // the same range later judges Delta_t.
            TemperatureRange temperatureToleranceRange = glassLiquidThermometerInfo.GetTolerance(point);
            ToleranceValue.SetToleranceValue(temperatureToleranceRange, TestData.UUTDecimalDigits);
            CalculateAverage();
            if (CalculateRefData() == false)
            {
                return false;
            }
            // Deviation of the indication: for example, an average reading of 100.2 at a set point
            // of 100 gives 0.2.
            DeviationAverage = UUTAverage - SetPoint;
            double revealedColumnAverage = DefaultRevealedColumnTemperature.ToOtherUnit(TemperatureSetPoint.Unit).Value;

            Temperature avgOfExt = new Temperature(RefAverage, TemperatureSetPoint.Unit);
            double coefficientOfExpansion = 0;
            // The expansion coefficient is looked up from the reference average in °C and the work
            // medium. For °F set points it is divided by 1.8, because one Fahrenheit degree is
            // 1/1.8 of a Celsius degree.
            CoefficientOfExpansion.GetCoefficientOfExpansion(avgOfExt.ToOtherUnit(Selbera.Domain.Thermology.TemperatureUnit.C).Value, TestData.UUTInfo.WorkMeidum, out coefficientOfExpansion);
            if (TemperatureSetPoint.Unit == Selbera.Domain.Thermology.TemperatureUnit.F)
            {
                coefficientOfExpansion /= 1.8;
            }
            double revealedColumnMapAverage = RevealedColumnMapTemperature;
            // In FullThermometerAndPartialCal mode, the reference average replaces the fixed 25 °C
            // default as the column average.
            if (glassLiquidThermometerInfo.ImmersionModel == ThermometerImmersionMode.FullThermometerAndPartialCal)
            {
                revealedColumnAverage = RefAverage;
            }
            // The correction is map temperature × coefficient × (column average − revealed-column
            // temperature); for example, 50 × 0.00016 × (25 − 20) = 0.04. Any NaN input, such as a
            // cleared revealed-column value, makes the result NaN.
            RevealedColumnCorrection = revealedColumnMapAverage * coefficientOfExpansion * (revealedColumnAverage - RevealedColumnTemperature);
            // Subtracts the indication deviation and the column correction from
            // RealTemperatureDeviation, and Delta_t is its negation; for example, 0.05 − 0.2 −
            // 0.04 = −0.19 gives a Delta_t of 0.19.
            Corrected_t = RealTemperatureDeviation - DeviationAverage - RevealedColumnCorrection;
            Delta_t = -Corrected_t;
            // Passed is only updated for a finite Delta_t. With NaN it keeps its previous value,
            // yet the method still returns true.
            if (!double.IsNaN(Delta_t))
            {
                Temperature deltaTemp = new Temperature(Delta_t,Selbera.Domain.Thermology.TemperatureUnit.Parse(CalibrationPoint.Unit));
                Passed = temperatureToleranceRange.Contains_Span(deltaTemp);
            }
            return true;
        }
        #endregion

        #region public static static value
        public static Temperature DefaultRevealedColumnTemperature
        {
            get
            {
                //修正露出柱温度为固定值
                //避免UI中的默认值在温度改动时改变而改变了计算值
                return new Temperature(25d, Selbera.Domain.Thermology.TemperatureUnit.C);
            }
        }

        public static Temperature DefaultRevealedColumnMapTemperature
        {
            get
            {
                // Default map temperature, returned as a new 0 °C instance on each read, which the
                // constructor converts into the set point unit.
                return new Temperature(0, Selbera.Domain.Thermology.TemperatureUnit.C);
            }
        }
        #endregion
    }
}
