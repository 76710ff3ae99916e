/*
 * Reduces the round-trip measurements of one SPRT calibration set point to final figures. These
 * are the mean resistance and mean W, the reference temperature, the largest volatility and
 * reading error with their tolerances and pass flags, and the spread of W across round trips in
 * mK, checked against the instrument's tolerance. The overridden Calculate methods read
 * RoundTripSetPointData, casting each entry to SPRTRoundTripSetPointData, and write the properties
 * here. The MaxVolatility, RealTemperature and W setters also refresh rounded display strings, so
 * they rely on TestData being a TemperatureTestData and, for W, on its UUTInfo being an SPRTInfo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.Core;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase.Accuracy;
using Cal2.Util;
using Selbera.Domain.Thermology;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class SPRTSetPointDataFinalResult : TemperatureDUTSetPointDataFinalResultBase
    {
        /// <summary>
        /// 最大波动度
        /// </summary>
        double _MaxVolatility = Double.NaN;

        /// <summary>
        /// 最大波动度
        /// </summary>
        public double MaxVolatility
        {
            get { return _MaxVolatility; }
            set
            {
                // NaN clears the display string instead of formatting it.
                if (Double.IsNaN(value))
                {
                    MaxVolatilityStr = "";
                }
                else
                {
                    MaxVolatilityStr = DecimalDigitsRound.Round(value,TestData.UUTDecimalDigits);
                }

                // The display string is assigned before the numeric value is stored.
                SetPropertyValue(ref _MaxVolatility, value, () => MaxVolatility);
            }
        }
        string _MaxVolatilityStr;
        public string MaxVolatilityStr
        {
            get { return _MaxVolatilityStr; }
            set { SetPropertyValue(ref _MaxVolatilityStr, value, () => MaxVolatilityStr); }
        }

        /// <summary>
        /// 最大波动度的最大允许范围
        /// </summary>
        ToleranceValue _ToleranceOfMaxVolatility = new ToleranceValue();
        public ToleranceValue ToleranceOfMaxVolatility
        {
            get { return _ToleranceOfMaxVolatility; }
            set { SetPropertyValue(ref _ToleranceOfMaxVolatility, value, () => ToleranceOfMaxVolatility); }
        }

        /// <summary>
        /// 是否波动度合格
        /// </summary>
        Boolean? _IsVolatilityPassed;
        public Boolean? IsVolatilityPassed
        {
            get { return _IsVolatilityPassed; }
            set { SetPropertyValue(ref _IsVolatilityPassed, value, () => IsVolatilityPassed); }
        }

        bool _IsWaterTriplePoint = false;

        public bool IsWaterTriplePoint
        {
            get { return _IsWaterTriplePoint; }
            set { SetPropertyValue(ref _IsWaterTriplePoint, value, () => IsWaterTriplePoint); }
        }


        /// <summary>
        /// 保存实际温度源的准确值
        /// </summary>
        double _RealTemperature;
        public double RealTemperature
        {
            get
            {
                return _RealTemperature;
            }
            set
            {
                SetPropertyValue(ref _RealTemperature, value, () => RealTemperature);
                // This uses the temperature digit count UUTDecimalDigits_T, not UUTDecimalDigits
                // as MaxVolatility does. There is no NaN branch here, so CalculateAverage replaces
                // a NaN mean with the set point before it reaches this setter.
                RealTemperatureString = DecimalDigitsRound.Round(value, (TestData as TemperatureTestData).UUTDecimalDigits_T);
            }
        }
        string _RealTemperatureString;
        public string RealTemperatureString
        {
            get { return _RealTemperatureString; }
            set { SetPropertyValue(ref _RealTemperatureString, value, () => RealTemperatureString); }
        }

        double _W;
        /// <summary>
        /// 该设定点所有往返测量数据的W值的算数平均值
        /// </summary>
        public double W
        {
            get { return _W; }
            set
            {
                SetPropertyValue(ref _W, value, () => W);


                // The W digit count depends on the set point, built from CalibrationPoint.SetPoint
                // and its parsed unit string. The cast to SPRTInfo must succeed for this branch to
                // work.
                if (Double.IsNaN(value))
                    WString = "";
                else
                    WString = DecimalDigitsRound.Round(value, (TestData.UUTInfo as SPRTInfo).GetWDecimalDigits(new Temperature(CalibrationPoint.SetPoint, TemperatureUnit.Parse(CalibrationPoint.Unit))));
            }
        }
        string _WSrting;
        public string WString
        {
            get { return _WSrting; }
            set { SetPropertyValue(ref _WSrting, value, () => WString); }
        }

        SPRTTechnicalIndicator _TechnicalIndicator;
        public SPRTTechnicalIndicator TechnicalIndicator
        {
            get { return _TechnicalIndicator; }
            set
            {
                // The value is stored here first and then copied into the ascending and descending
                // halves of every round trip; missing halves are skipped.
                SetPropertyValue(ref _TechnicalIndicator, value, () => TechnicalIndicator);

                if (RoundTripSetPointData != null && RoundTripSetPointData.Count > 0)
                {
                    foreach (TemperatureDUTRoundTripSetPointDataBase setpointdata in RoundTripSetPointData)
                    {
                        if (setpointdata.AscSetPointData != null)
                            (setpointdata.AscSetPointData as SPRTSetPointDataBase).TechnicalIndicator = value;
                        if (setpointdata.DescSetPointData != null)
                            (setpointdata.DescSetPointData as SPRTSetPointDataBase).TechnicalIndicator = value;
                    }
                }
            }
        }

        /// <summary>
        /// Reports the round-trip type used with this final result.
        /// </summary>
        public override Type SetPointDataFinalResultReflectionType
        {
            get
            {
                return typeof(SPRTRoundTripSetPointData);
            }
        }

        public SPRTSetPointDataFinalResult(GeneralTemperatureTaskCalPointInfo cpInfo, TestDataBase testData)
            : base(cpInfo, testData)
        {
            // Exact double comparison: only a set point of exactly 0.01 sets the flag, whatever
            // the unit, and 0.0100001 does not. Otherwise the flag keeps its default false.
            if (CalibrationPoint.SetPoint == 0.01)
                IsWaterTriplePoint = true;
        }

        /// <summary>
        /// 计算平均值
        /// </summary>
        protected override void CalculateAverage()
        {
            // A null list leaves Average, W and RealTemperature unchanged. An empty list makes
            // Average() throw InvalidOperationException.
            if (RoundTripSetPointData == null)
                return;

            // Average is the plain mean of R; for example, 100.02 and 100.04 give 100.03.
            List<double> list = RoundTripSetPointData.Select(t => (t as SPRTRoundTripSetPointData).R).ToList();
            Average = list.Average();

            List<double> wlist = RoundTripSetPointData.Select(t => (t as SPRTRoundTripSetPointData).W).ToList();
            W = wlist.Average();

            // The measured reference temperature is used only when every ascending half has a
            // Reference. Any NaN among them makes the mean NaN, which then falls back to the set
            // point.
            if (RoundTripSetPointData.All(t => t.AscSetPointData.Reference != null))
            {
                RealTemperature = RoundTripSetPointData.Select(t => t.AscSetPointData.RealTemperature).Average();

                if (Double.IsNaN(RealTemperature))
                    RealTemperature = CalibrationPoint.SetPoint;
            }
            else
            {
                RealTemperature = CalibrationPoint.SetPoint;
            }
        }

        protected override void CalculateReadingError()
        {
            // If any entry is not an SPRT round trip, all results from the previous run are kept.
            if (!RoundTripSetPointData.All(t => t is SPRTRoundTripSetPointData))
                return;

            // Picks the round trip whose MaxVolatility has the largest magnitude and keeps its
            // sign. For example, -0.004 and 0.003 yield -0.004. FirstOrDefault returns null only
            // for an empty list.
            SPRTRoundTripSetPointData minvaluedata = RoundTripSetPointData.OrderByDescending(t => Math.Abs((t as SPRTRoundTripSetPointData).MaxVolatility)).FirstOrDefault() as SPRTRoundTripSetPointData;
            if (minvaluedata != null)
            {
                MaxVolatility = minvaluedata.MaxVolatility;
                // The volatility tolerance is taken from the volatility tolerance of the same
                // round trip.
                ToleranceOfMaxVolatility = minvaluedata.ToleranceOfVolatility;
            }

            // The reading error is chosen the same way: largest magnitude wins, and its tolerance
            // comes from the same round trip.
            SPRTRoundTripSetPointData minvaluedata2 = RoundTripSetPointData.OrderByDescending(t => Math.Abs((t as SPRTRoundTripSetPointData).MaxReadingError)).FirstOrDefault() as SPRTRoundTripSetPointData;
            if (minvaluedata2 != null)
            {
                MaxReadingError = minvaluedata2.MaxReadingError;
                ToleranceOfMaxReadingError = minvaluedata2.ToleranceOfMaxReadingError;
            }
            // A null flag counts as a failure, so every round trip must have an explicit true. An
            // empty list gives true.
            IsVolatilityPassed = RoundTripSetPointData.All(t => (t as SPRTRoundTripSetPointData).IsVolatilityPassed.HasValue && (t as SPRTRoundTripSetPointData).IsVolatilityPassed.Value);
            // Reading errors are only judged with the default UUT configuration; otherwise the
            // result is forced to pass.
            if ((TestData as TemperatureTestData).IsDefaultUUTConfiguration)
                IsReadingErrorPassed = RoundTripSetPointData.All(t => 
                {
                    return t.IsReadingErrorPassed.HasValue && t.IsReadingErrorPassed.Value;
                });
            else
                IsReadingErrorPassed = true;
        }

        /// <summary>
        /// 计算差值
        /// </summary>
        protected override void CalculateDataDifference()
        {
            // A spread needs at least two round trips, and each must have ascending data.
            if (RoundTripSetPointData == null || !RoundTripSetPointData.All(t => t.AscSetPointData != null) || RoundTripSetPointData.Count <= 1)
                return;

            var temp = new Temperature(CalibrationPoint.SetPoint, TemperatureUnit.Parse(CalibrationPoint.Unit));
            

            List<double> list = RoundTripSetPointData.Select(t => (t as SPRTRoundTripSetPointData).W).ToList();
            double maxvalue, minvalue;
            // The sign of the set point in its own unit picks the conversion: EToT_Lr below zero,
            // EToT_Hr at or above zero. The results are tagged with the set point's unit and
            // converted to mK.
            if (temp.Value < 0)
            {
                maxvalue = new Temperature(SPRTConverterV3.EToT_Lr(list.Max()), temp.Unit).ToOtherUnit(TemperatureUnit.mK).Value;
                minvalue = new Temperature(SPRTConverterV3.EToT_Lr(list.Min()), temp.Unit).ToOtherUnit(TemperatureUnit.mK).Value;
            }
            else
            {
                maxvalue = new Temperature(SPRTConverterV3.EToT_Hr(list.Max()), temp.Unit).ToOtherUnit(TemperatureUnit.mK).Value;
                minvalue = new Temperature(SPRTConverterV3.EToT_Hr(list.Min()), temp.Unit).ToOtherUnit(TemperatureUnit.mK).Value;
            }

            // Abs makes the order of max and min irrelevant; converted values 1.2 mK apart give
            // Difference 1.2.
            Difference = Math.Abs(maxvalue - minvalue);



            // Without SPRTInfo, Difference is kept but its tolerance and pass flag are left
            // untouched.
            SPRTInfo uutinfo = TestData.UUTInfo as SPRTInfo;
            if (uutinfo == null)
                return;

            TemperatureRange Range = uutinfo.GetToleranceOfDifference(temp);
            ToleranceOfDifference.SetSingleToleranceValue(Range,(TestData as TemperatureTestData).UUTDecimalDigits_T);
            // The difference is tested as a span in mK against the tolerance range SPRTInfo gives
            // for this set point.
            IsDifferencePassed = Range.Contains_Span(new Temperature(Difference,TemperatureUnit.mK));
        }

        /// <summary>
        /// This is not one of the overrides, so callers invoke it explicitly. Each round trip
        /// computes its own indicator error, and nothing is aggregated here.
        /// </summary>
        public void CalculateIndicatorError()
        {
            foreach (TemperatureDUTRoundTripSetPointDataBase point in RoundTripSetPointData)
            {
                (point as SPRTRoundTripSetPointData).CalculateIndicatorError();
            }
        }
    }
}
