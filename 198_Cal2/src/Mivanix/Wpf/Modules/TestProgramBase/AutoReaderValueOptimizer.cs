/*
 * Reads a recognition result from an instrument recognizer and, for pressure gauges with a valid
 * range, pulls implausible readings back into a band around that range before returning the same
 * result object. GetRecognizeResult is the entry point, and it chooses one of two paths. The
 * pointer-gauge path clamps both Value and RawValue according to the range type. The digital path
 * re-places the decimal point in StrValue using the gauge resolution when the text has no point or
 * the value falls outside the band. Every limit is expressed in the range's unit and rounded to
 * PressureValueDigits decimals, and -100 kPa converted to that unit serves as the absoluteVacuum
 * floor.
 */
namespace Cal2.Wpf.Modules.TestProgramBase
{
    using System;
    using System.Linq;

    using Cal2.Device.Base.AutoCamera;
    using Cal2.Device.Base.InstrumentRecognizer;
    using Cal2.Device.Interfaces.Pressure;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.MetrologyBase;
    using Cal2.Util;

    public static class AutoReaderValueOptimizer
    {
        /// <summary>
        /// Number of decimal places NormalizePressureValue rounds to, used for every limit and
        /// every optimized value.
        /// </summary>
        private const int PressureValueDigits = 7;

        /// <summary>
        /// Returns the reader's result untouched when optimization is off, when Value is NaN or
        /// infinite, when the UUT info is not a PressureGaugeInfo, or when its Range is null or
        /// invalid. Otherwise the result is adjusted in place. Meter types other than the three
        /// handled here also pass through unchanged.
        /// </summary>
        public static RecognizeResult GetRecognizeResult(
            IInstrumentRecognizer reader,
            UUTBaseInfo uutInfo,
            MeterType meterType,
            bool shouldOptimizeValue = true,
            ReadingModeOfIntelligentRecognizer readingMode = ReadingModeOfIntelligentRecognizer.Voting,
            int collectCount = 1,
            double? setPoint = null)
        {
            var recognizeResult = reader.ReadResult(readingMode, collectCount, setPoint);
            // Only Value decides whether to continue; RawValue gets its own finiteness check
            // inside the pointer-gauge path.
            if (!shouldOptimizeValue || IsValidRecognizeValue(recognizeResult.Value) == false)
            {
                return recognizeResult;
            }

            var pressureGaugeInfo = uutInfo as PressureGaugeInfo;
            // The `?.` combined with `!= true` treats a null Range the same way as an invalid one.
            if (pressureGaugeInfo == null || pressureGaugeInfo.Range?.IsValidRange() != true)
            {
                return recognizeResult;
            }

            if (meterType == MeterType.PressureGauge || meterType == MeterType.Transducer)
            {
                OptimizePressureGaugeResult(recognizeResult, pressureGaugeInfo);
            }
            else if (meterType == MeterType.DigitalPressureGauge)
            {
                OptimizeDigitalPressureGaugeResult(recognizeResult, pressureGaugeInfo);
            }

            return recognizeResult;
        }

        public static double GetRecognizeValue(
            IInstrumentRecognizer reader,
            UUTBaseInfo uutInfo,
            MeterType meterType,
            bool shouldOptimizeValue = true,
            ReadingModeOfIntelligentRecognizer readingMode = ReadingModeOfIntelligentRecognizer.Voting,
            int collectCount = 1,
            double? setPoint = null)
        {
            // Runs the same flow as GetRecognizeResult and keeps only Value, dropping StrValue and
            // RawValue.
            return GetRecognizeResult(reader, uutInfo, meterType, shouldOptimizeValue, readingMode, collectCount, setPoint).Value;
        }

        /// <summary>
        /// Value and RawValue are each adjusted only if finite, so a NaN RawValue stays NaN while
        /// Value is still clamped.
        /// </summary>
        private static void OptimizePressureGaugeResult(RecognizeResult recognizeResult, PressureGaugeInfo pressureGaugeInfo)
        {
            if (IsValidRecognizeValue(recognizeResult.Value))
            {
                recognizeResult.Value = OptimizePressureGaugeValue(recognizeResult.Value, pressureGaugeInfo);
            }

            if (IsValidRecognizeValue(recognizeResult.RawValue))
            {
                recognizeResult.RawValue = OptimizePressureGaugeValue(recognizeResult.RawValue, pressureGaugeInfo);
            }
        }

        private static double OptimizePressureGaugeValue(double value, PressureGaugeInfo pressureGaugeInfo)
        {
            // Computed once here and passed to the negative and compound paths; the positive path
            // does not use it, and unknown range types return the value as it is.
            var absoluteVacuum = TransferAndNormalizePressureUnit(-100, PressureUnit.kPa, pressureGaugeInfo.Range.Unit);

            switch (pressureGaugeInfo.Range.RangeType)
            {
                case PressureRangeType.Positive:
                    return OptimizePositivePressureGaugeValue(value, pressureGaugeInfo);
                case PressureRangeType.Negative:
                    return OptimizeNegativePressureGaugeValue(value, pressureGaugeInfo, absoluteVacuum);
                case PressureRangeType.Compound:
                    return OptimizeCompoundPressureGaugeValue(value, pressureGaugeInfo, absoluteVacuum);
            }

            return value;
        }

        /// <summary>
        /// Example with a range top of 1.6 in the range unit: readings above 1.92 (120%) become
        /// 1.76 (110%), so 2.5 becomes 1.76 while 1.9 is kept. Readings below the lower limit are
        /// raised to it, which is 0 with StopPin or -20 kPa converted to the range unit otherwise
        /// (-20 in a kPa range, so -30 becomes -20).
        /// </summary>
        private static double OptimizePositivePressureGaugeValue(double value, PressureGaugeInfo pressureGaugeInfo)
        {
            var upperLimit = NormalizePressureValue(pressureGaugeInfo.Range.GetHigherPressure().P * 1.2);
            var replacementValue = NormalizePressureValue(pressureGaugeInfo.Range.GetHigherPressure().P * 1.1);
            var lowerLimit = pressureGaugeInfo.StopPin
                ? 0
                : TransferAndNormalizePressureUnit(-20, PressureUnit.kPa, pressureGaugeInfo.Range.Unit);

            if (value < lowerLimit)
            {
                value = lowerLimit;
            }

            if (value > upperLimit)
            {
                value = replacementValue;
            }

            return value;
        }

        /// <summary>
        /// Mirrors the positive case. Readings above 0 (with StopPin) or above +20 kPa are lowered
        /// to that limit. Readings below 120% of the lower range end become 110% of it, with both
        /// values capped at absoluteVacuum. Example in a kPa range with a lower end of -60 and no
        /// stop pin: -80 becomes -66 and 25 becomes 20.
        /// </summary>
        private static double OptimizeNegativePressureGaugeValue(
            double value,
            PressureGaugeInfo pressureGaugeInfo,
            double absoluteVacuum)
        {
            var lowerLimit = GetLowerPressureLimitValue(pressureGaugeInfo, 1.2, absoluteVacuum);
            var replacementValue = GetLowerPressureLimitValue(pressureGaugeInfo, 1.1, absoluteVacuum);
            var upperLimit = pressureGaugeInfo.StopPin
                ? 0
                : TransferAndNormalizePressureUnit(20, PressureUnit.kPa, pressureGaugeInfo.Range.Unit);

            if (value > upperLimit)
            {
                value = upperLimit;
            }

            if (value < lowerLimit)
            {
                value = replacementValue;
            }

            // Final floor, so the returned value is never below absoluteVacuum.
            if (value < absoluteVacuum)
            {
                value = absoluteVacuum;
            }

            return value;
        }

        /// <summary>
        /// Compound ranges replace out-of-band readings at both ends and ignore StopPin. Example
        /// for a -100..300 kPa range: lowerLimit -120 and its 110% replacement are both capped to
        /// -100. The upper limit is 360 with a replacement of 330, so 400 becomes 330.
        /// </summary>
        private static double OptimizeCompoundPressureGaugeValue(
            double value,
            PressureGaugeInfo pressureGaugeInfo,
            double absoluteVacuum)
        {
            var lowerLimit = GetLowerPressureLimitValue(pressureGaugeInfo, 1.2, absoluteVacuum);
            var replacementLowerValue = GetLowerPressureLimitValue(pressureGaugeInfo, 1.1, absoluteVacuum);
            var upperLimit = NormalizePressureValue(pressureGaugeInfo.Range.GetHigherPressure().P * 1.2);
            var replacementUpperValue = NormalizePressureValue(pressureGaugeInfo.Range.GetHigherPressure().P * 1.1);

            if (value < lowerLimit)
            {
                value = replacementLowerValue;
            }

            if (value > upperLimit)
            {
                value = replacementUpperValue;
            }

            if (value < absoluteVacuum)
            {
                value = absoluteVacuum;
            }

            return value;
        }

        /// <summary>
        /// Only StrValue and Value change on this path; RawValue is left as read. If the shift
        /// fails, Value is kept but is still floored at absoluteVacuum.
        /// </summary>
        private static void OptimizeDigitalPressureGaugeResult(RecognizeResult recognizeResult, PressureGaugeInfo pressureGaugeInfo)
        {
            var absoluteVacuum = TransferAndNormalizePressureUnit(-100, PressureUnit.kPa, pressureGaugeInfo.Range.Unit);

            if (!ShouldOptimizeDigitalPressureGaugeValue(recognizeResult, pressureGaugeInfo, absoluteVacuum))
            {
                return;
            }

            // Example with a resolution giving two digits: a StrValue of "1234" becomes Value
            // 12.34 and StrValue "12.34".
            if (TryShiftStrValueByResolution(recognizeResult.StrValue, pressureGaugeInfo.Resolution, out var optimizedValue, out var optimizedStrValue))
            {
                recognizeResult.Value = NormalizePressureValue(optimizedValue);
                recognizeResult.StrValue = optimizedStrValue;
            }

            if (recognizeResult.Value < absoluteVacuum)
            {
                recognizeResult.Value = absoluteVacuum;
            }
        }

        /// <summary>
        /// Decides whether the digital reading needs its decimal point re-placed. Blank text gives
        /// no, and text without "." gives yes regardless of Value. Otherwise the answer is yes only
        /// when Value lies outside the same band the pointer paths use, except that here the
        /// positive lower limit is -20 kPa even with StopPin. An unknown range type gives no.
        /// </summary>
        private static bool ShouldOptimizeDigitalPressureGaugeValue(
            RecognizeResult recognizeResult,
            PressureGaugeInfo pressureGaugeInfo,
            double absoluteVacuum)
        {
            if (string.IsNullOrWhiteSpace(recognizeResult.StrValue))
            {
                return false;
            }

            if (!recognizeResult.StrValue.Contains("."))
            {
                return true;
            }

            double lowerLimit;
            double upperLimit;

            switch (pressureGaugeInfo.Range.RangeType)
            {
                case PressureRangeType.Positive:
                    lowerLimit = TransferAndNormalizePressureUnit(-20, PressureUnit.kPa, pressureGaugeInfo.Range.Unit);
                    upperLimit = NormalizePressureValue(pressureGaugeInfo.Range.GetHigherPressure().P * 1.2);
                    break;
                case PressureRangeType.Negative:
                    lowerLimit = GetLowerPressureLimitValue(pressureGaugeInfo, 1.2, absoluteVacuum);
                    upperLimit = TransferAndNormalizePressureUnit(20, PressureUnit.kPa, pressureGaugeInfo.Range.Unit);
                    break;
                case PressureRangeType.Compound:
                    lowerLimit = GetLowerPressureLimitValue(pressureGaugeInfo, 1.2, absoluteVacuum);
                    upperLimit = NormalizePressureValue(pressureGaugeInfo.Range.GetHigherPressure().P * 1.2);
                    break;
                default:
                    return false;
            }

            return recognizeResult.Value > upperLimit || recognizeResult.Value < lowerLimit;
        }

        /// <summary>
        /// Rebuilds the number by removing every "." from the trimmed text and dividing the
        /// remaining digits by 10^dataDigits. With dataDigits 2, "1234" gives 12.34 and "-1.234"
        /// gives -12.34. It fails, leaving NaN and the original text, when dataDigits is negative,
        /// the text is blank, or anything other than leading signs, points and digits remains
        /// ("1e3" or "1,234").
        /// </summary>
        private static bool TryShiftStrValueByResolution(string strValue, double resolution, out double optimizedValue, out string optimizedStrValue)
        {
            optimizedValue = double.NaN;
            optimizedStrValue = strValue;

            var dataDigits = DecimalDigitsRound.GetDataDigits(resolution);
            if (dataDigits < 0 || string.IsNullOrWhiteSpace(strValue))
            {
                return false;
            }

            var canOptimizeValue = strValue.Trim();
            // The sign comes only from a leading "-"; TrimStart then strips any run of leading "+"
            // and "-" characters.
            var isNegative = canOptimizeValue.StartsWith("-");
            canOptimizeValue = canOptimizeValue.TrimStart('+', '-').Replace(".", string.Empty);

            if (string.IsNullOrWhiteSpace(canOptimizeValue) || !canOptimizeValue.All(char.IsDigit))
            {
                return false;
            }

            if (!double.TryParse(canOptimizeValue, out var digitalValue))
            {
                return false;
            }

            optimizedValue = digitalValue / Math.Pow(10, dataDigits);
            if (isNegative)
            {
                optimizedValue = -optimizedValue;
            }

            // Uses exactly dataDigits decimals and keeps trailing zeros, so 12.3 with two digits
            // becomes "12.30".
            optimizedStrValue = optimizedValue.ToString("F" + dataDigits);

            return true;
        }

        /// <summary>
        /// Scales the lower range end by multiplier and caps it at absoluteVacuum. A lower end of
        /// -90 kPa with 1.2 gives -108, which is returned as -100.
        /// </summary>
        private static double GetLowerPressureLimitValue(
            PressureGaugeInfo pressureGaugeInfo,
            double multiplier,
            double absoluteVacuum)
        {
            var lowerValue = NormalizePressureValue(pressureGaugeInfo.Range.GetLowerPressure().P * multiplier);
            return lowerValue < absoluteVacuum ? absoluteVacuum : lowerValue;
        }

        /// <summary>
        /// Converts with UnitConverter first, then rounds to PressureValueDigits.
        /// </summary>
        private static double TransferAndNormalizePressureUnit(double value, Unit sourceUnit, Unit targetUnit)
        {
            return NormalizePressureValue(UnitConverter.TransferUnit(value, sourceUnit, targetUnit));
        }

        private static double NormalizePressureValue(double value)
        {
            // Math.Round without a MidpointRounding argument rounds midpoints to the even digit.
            return Math.Round(value, PressureValueDigits);
        }

        private static bool IsValidRecognizeValue(double value)
        {
            // True only for finite numbers; NaN and both infinities count as no reading.
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }
    }
}
