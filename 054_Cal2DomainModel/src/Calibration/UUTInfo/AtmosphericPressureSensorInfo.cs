/*
 * Models an atmospheric pressure sensor under test whose output can be a pressure reading or an
 * electric signal, and converts values between the pressure range and that output span. ParseUUT
 * loads the transfer function and output signal from a stored UUT record, and ConvertToUUT writes
 * them back after the base class has run. IsElectricSignalData steers conversion, units, measuring
 * gear and tolerance. In electric mode, tolerances are worked out in output-signal units over
 * LRV..URV; otherwise the pressure-gauge base rules apply. CreateInstance returns a cached or
 * default-configured instance and refreshes its service condition on both paths.
 */
using System;
using System.Linq;
using Cal2.Device.Base.Multimeters;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    [Serializable]
    public class AtmosphericPressureSensorInfo : PressureGaugeInfo
    {
        private Signal _OutputSignal;

        /// <summary>
        /// The field default is Linear, but the parameterless constructor replaces it with Unknow,
        /// and the UUT-based constructor does not touch it here.
        /// </summary>
        private TransferFunction _TransferFunction = TransferFunction.Linear;

        /// <summary>
        /// Backing value for the overridden Resolution; the setter keeps ResolutionStr in step with
        /// it.
        /// </summary>
        private double _Resolution;

        public AtmosphericPressureSensorInfo()
        {
            TransferFunction = TransferFunction.Unknow;
        }

        public AtmosphericPressureSensorInfo(UUT uut) : base(uut)
        {

        }

        public TransferFunction TransferFunction
        {
            get => _TransferFunction;
            set => SetPropertyValue(ref _TransferFunction, value, () => TransferFunction);
        }

        //输出信号 
        public Signal OutputSignal
        {
            get => _OutputSignal;
            set => SetPropertyValue(ref _OutputSignal, value, () => OutputSignal);
        }


        /// <summary>
        /// True when the output signal type is electric, and also when no output signal is set at
        /// all. It is false only for a set signal of another type, such as pressure. Conversions,
        /// units and tolerance all branch on this.
        /// </summary>
        public bool IsElectricSignalData
        {
            get
            {
                if (OutputSignal is not null)
                {
                    if (OutputSignal.Type == SignalType.ElectricSignal)
                    {
                        return true;
                    }
                    return false;
                }

                return true;
            }
        }

        public override double Resolution
        {
            get => _Resolution;
            set
            {
                // NaN clears the display string. Otherwise the value and the range unit's text are
                // joined with no separator, and a missing range or unit leaves just the number.
                // The string is updated before the backing field is stored.
                if (double.IsNaN(value))
                    ResolutionStr = "";
                else
                {
                    ResolutionStr = $"{value}{Range?.Unit?.ToString()}";
                }
                SetPropertyValue(ref _Resolution, value, () => Resolution);
            }
        }

        /// <summary>
        /// The double negation makes this true exactly when the output signal type is electric.
        /// </summary>
        public override bool IsNeedConfigChannel => !(OutputSignal.Type != SignalType.ElectricSignal);

        //当用电测法的时候检定台的测量挡位需要处理
        public override Cal2.Device.Base.Multimeters.MeasuringGearBase PresentMeasuringGear
        {
            // Unit matching ignores case, so "V", "mV" or "mv" select voltage auto-range and "mA"
            // selects current auto-range. Any other unit, non-electric output, or no output signal
            // gives null.
            get
            {
                if (OutputSignal is not null &&
                    OutputSignal.Type == SignalType.ElectricSignal)
                {
                    if (OutputSignal.Unit.ToUpper() == "V" ||
                    OutputSignal.Unit.ToUpper() == "MV")
                    {
                        return VoltageMeasuringGear.AutoRange;
                    }
                    if (OutputSignal.Unit.ToUpper() == "MA")
                    {
                        return CurrentMeasuringGear.AutoRange;
                    }

                }
                return null;
            }
        }

        /// <summary>
        /// Base fields are parsed first, then the transfer function. Output signal fields are
        /// touched only when the record has an output signal type ID, so a record without one
        /// leaves any existing OutputSignal as it was.
        /// </summary>
        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);
            TransferFunction = uut.TransferFunctionObject;
            if (uut.OutputSignalTypeID.HasValue)
            {
                var type = SignalType.Parse(uut.OutputSignalTypeID.Value);
                // With no current signal, a new one is built. Pressure output takes its unit from
                // the record's input signal unit, electric output takes it from the output signal
                // unit, and any other type gets a default Signal with nothing copied. Both built
                // cases read LRV and URV through .Value, so both must be present in the record.
                if (OutputSignal is null)
                {
                    if (type == SignalType.Pressure)
                    {
                        OutputSignal = new Signal { LRV = uut.OutputSignalLRV.Value, URV = uut.OutputSignalURV.Value, Unit = uut.InputSignalUnit, Type = type };

                    }
                    else if (type == SignalType.ElectricSignal)
                    {
                        OutputSignal = new Signal { LRV = uut.OutputSignalLRV.Value, URV = uut.OutputSignalURV.Value, Unit = uut.OutputSignalUnit, Type = type };

                    }
                    else
                    {
                        OutputSignal = new Signal();
                    }
                }
                else
                {
                    // An existing signal is updated in place. A null LRV or URV in the record
                    // keeps the current limit, while unit and type are always overwritten.
                    if (uut.OutputSignalLRV.HasValue)
                    {
                        OutputSignal.LRV = uut.OutputSignalLRV.Value;
                    }
                    if (uut.OutputSignalURV.HasValue)
                    {
                        OutputSignal.URV = uut.OutputSignalURV.Value;
                    }
                    OutputSignal.Unit = uut.OutputSignalUnit;
                    OutputSignal.Type = type;
                }

            }
        }

        /// <summary>
        /// The base conversion runs first; this method then adds the transfer function and signal
        /// fields to the UUT property and returns it. Signal fields are written only when
        /// OutputSignal exists, so otherwise the UUT keeps whatever output values it already held.
        /// </summary>
        public override UUT ConvertToUUT()
        {
            base.ConvertToUUT();
            UUT.TransferFunctionObject = TransferFunction;
            if (OutputSignal is not null)
            {
                UUT.OutputSignalTypeID = OutputSignal.Type.ID;
                UUT.OutputSignalLRV = OutputSignal.LRV;
                UUT.OutputSignalURV = OutputSignal.URV;
                UUT.OutputSignalUnit = OutputSignal.Unit;
                UUT.OutputSignalString = OutputSignal.ToString();
            }
            return UUT;
        }

        /// <summary>
        /// Builds five localized "label:value" lines joined by CRLF: factory number, name, input
        /// range string, accuracy and output signal string. A null UUT leaves the range and output
        /// parts empty.
        /// </summary>
        public override string GetUUTToolTip() => $"{LanguageHelper.Instance.GetString("LANG_UUT_FACTORYNO")}:{FactoryNo}\r\n{LanguageHelper.Instance.GetString("LANG_UUT_UUTNAME")}:{UUTName}\r\n{LanguageHelper.Instance.GetString("LANG_COMMON_INSTRUMENTRANGE")}:{UUT?.InputSignalString}\r\n{LanguageHelper.Instance.GetString("LANG_UUT_ACCURACY")}:{AccuracyStr}\r\n{LanguageHelper.Instance.GetString("LANG_UUT_OUTPUTSINGAL")}:{UUT?.OutputSignalString}";

        /// <summary>
        /// 将压力值转成输出值
        /// </summary>
        /// <param name="pressure"></param>
        /// <returns></returns>
        public double PressureToEMF(double pressure)
        {
            // The pressure's fraction of the pressure span is mapped onto the output span. With
            // 0–100 kPa, 4–20 mA and a linear function, 50 kPa gives fraction 0.5, so 4 + 16 × 0.5
            // = 12 mA. For non-electric data, or an in-range value whose transfer function matches
            // no branch (such as Unknow), the pressure comes back unchanged.
            double output = pressure;
            if (IsElectricSignalData)
            {
                var PMin = Range.Down.P;
                var PMax = Range.Up.P;
                var OutMin = OutputSignal.LRV;
                var OutMax = OutputSignal.URV;
                var PSpan = PMax - PMin;
                var OutSpan = OutputSignal.URV - OutputSignal.LRV;
                var pressureToMin = pressure - PMin;
                var temp = pressureToMin / PSpan;
                // Pressures outside the range always use the linear formula. A pressure below the
                // lower limit has a negative fraction, so it never reaches Math.Sqrt and a NaN
                // result.
                if (TransferFunction == TransferFunction.Linear || !Range.Contains(new Cal2.MetrologyBase.Pressure((double)pressure, Range.Up.SUnit)))
                {
                    output = OutMin + OutSpan * temp;
                }
                else if (TransferFunction == TransferFunction.SquareRoot)
                {
                    // Square root example: 25 kPa on 0–100 kPa gives fraction 0.25 and root 0.5,
                    // so 4 + 16 × 0.5 = 12 mA on 4–20 mA.
                    output = OutMin + OutSpan * Math.Sqrt(temp);
                }
                else if (TransferFunction == TransferFunction.Square)
                {
                    // Square example: 50 kPa gives 0.5² = 0.25, so 4 + 16 × 0.25 = 8 mA.
                    output = OutMin + OutSpan * Math.Pow(temp, 2.0);

                }
            }
            else
            {
                output = pressure;
            }
            return output;
        }
        /// <summary>
        /// 将输出值转成压力值
        /// </summary>
        /// <param name="electric"></param>
        /// <returns></returns>
        public double EMFToPressure(double electric)
        {
            // This is the inverse of PressureToEMF: the signal's fraction of LRV..URV is scaled
            // back onto the pressure span. For example, 12 mA on 4–20 mA is 0.5, giving 50 kPa on
            // 0–100 kPa when linear. Each curve is undone by its opposite, so square-root output
            // is squared and square output is square-rooted.
            double output = electric;
            if (IsElectricSignalData)
            {
                var PMin = Range.Down.P;
                var PMax = Range.Up.P;
                var PSpan = PMax - PMin;
                var OutSpan = OutputSignal.URV - OutputSignal.LRV;
                var pressureToMin = electric - OutputSignal.LRV;
                var temp = pressureToMin / OutSpan;
                //线性或者没在量程范围内
                if (((TransferFunction == TransferFunction.Linear) || (electric < OutputSignal.LRV)) || (electric > OutputSignal.URV))
                {
                    output = temp * PSpan + PMin;
                }
                else if (TransferFunction == TransferFunction.SquareRoot)
                {
                    // 12 mA gives fraction 0.5, squared to 0.25, so 25 kPa, which matches
                    // PressureToEMF's square-root example.
                    output = Math.Pow(temp, 2.0) * PSpan + PMin;
                }
                else if (TransferFunction == TransferFunction.Square)
                {
                    // 8 mA gives fraction 0.25, whose root is 0.5, so 50 kPa, which matches
                    // PressureToEMF's square example.
                    output = Math.Sqrt(temp) * PSpan + PMin;
                }
            }
            else
            {
                output = electric;
            }
            return output;
        }

        /// <summary>
        /// 获取单位
        /// </summary>
        /// <returns></returns>
        public string GetOutputSignalUnit()
        {
            // Electric data reports the signal unit; otherwise the pressure unit of the lower
            // range bound is returned.
            if (IsElectricSignalData)
            {
                return OutputSignal.Unit;
            }
            else
            {
                return Range.Down.SUnit;
            }
        }

        /// <summary>
        /// Electric data gets a tolerance in output-signal units; everything else uses the base
        /// class's pressure tolerance.
        /// </summary>
        public override double GetTolerance(double setPoint, double refValue)
        {
            if (IsElectricSignalData)
            {
                return GetOutputSignalTolerance(setPoint, refValue);
            }
            else
            {
                return base.GetTolerance(setPoint, refValue);
            }
        }

        //获取输出精度
        private double GetOutputSignalTolerance(double setPoint, double refValue)
        {
            // Tolerance starts at 0, so an accuracy type or grade name matching no branch yields
            // zero. The band position used by the graded rules and the custom percent-of-reading
            // term is the reference value converted to output units.
            double tolerance = 0;
            var URV = OutputSignal.URV;
            var LRV = OutputSignal.LRV;
            var setPointOutput = PressureToEMF(refValue);
            if (Accuracy.Type == Cal2.MetrologyBase.AccuracyType.FullSpan || Accuracy.Type == Cal2.MetrologyBase.AccuracyType.VerificationLevel)
            {
                // This is a percent of the output span: 4–20 mA with FSPercent 0.05 gives 16 ×
                // 0.05 × 0.01 = 0.008 mA.
                tolerance = (URV - LRV) * Accuracy.FSPercent * 0.01;
            }
            else if (Accuracy.Type == Cal2.MetrologyBase.AccuracyType.Grade)
            {
                // FSPercentValue is the output span itself. The 25% and 75% marks split it into
                // outer and middle bands, which are 8 mA and 16 mA on 4–20 mA.
                var FSPercentValue = URV - LRV;
                var maxDownLimit = LRV;
                var minDownLimit = LRV + FSPercentValue * 0.25;
                var minUpLimit = LRV + FSPercentValue * 0.75;
                var maxUpLimit = URV;
                switch (Accuracy.Grade.Name)
                {
                    case "A4":
                        tolerance = FSPercentValue * 0.1 * 0.01; break;
                    case "A3":
                        tolerance = FSPercentValue * 0.25 * 0.01; break;
                    case "A2":
                        tolerance = FSPercentValue * 0.5 * 0.01; break;
                    case "A1":
                        tolerance = FSPercentValue * 1.0 * 0.01; break;
                    // Grades A, B and C add one percentage point outside the middle half. On 4–20
                    // mA, grade A gives 0.16 mA at 12 mA and 0.32 mA at 16 mA or above, because
                    // the 75% mark belongs to the outer band.
                    case "A":
                        //最大量程的1/4以下 ,3/4以上
                        if (setPointOutput < minDownLimit || setPointOutput >= minUpLimit)
                        {
                            tolerance = FSPercentValue * 2.0 * 0.01;
                        }
                        //1/4到3/4 量程内
                        else if (setPointOutput >= minDownLimit && setPointOutput < minUpLimit)
                        {
                            tolerance = FSPercentValue * 1.0 * 0.01;
                        }
                        break;
                    case "B":
                        //最大量程的1/4以下 ,3/4以上
                        if (setPointOutput < minDownLimit || setPointOutput >= minUpLimit)
                        {
                            tolerance = FSPercentValue * 3.0 * 0.01;
                        }
                        //1/4到3/4 量程内
                        else if (setPointOutput >= minDownLimit && setPointOutput < minUpLimit)
                        {
                            tolerance = FSPercentValue * 2.0 * 0.01;
                        }
                        break;
                    case "C":
                        //最大量程的1/4以下 ,3/4以上
                        if (setPointOutput < minDownLimit || setPointOutput >= minUpLimit)
                        {
                            tolerance = FSPercentValue * 4.0 * 0.01;
                        }
                        //1/4到3/4 量程内
                        else if (setPointOutput >= minDownLimit && setPointOutput < minUpLimit)
                        {
                            tolerance = FSPercentValue * 3.0 * 0.01;
                        }
                        break;
                    case "D":
                        tolerance = FSPercentValue * 5.0 * 0.01; break;
                    default:
                        break;
                }


            }
            else if (Accuracy.Type == Cal2.MetrologyBase.AccuracyType.Custom)//自定义
            {
                // Segments are tested in list order with refValue against [RangeMin, RangeMax).
                // The first match sums percent of the converted reading, percent of the output
                // span and a fixed value.
                tolerance = double.NaN;
                for (int IDx = 0; IDx < Accuracy.SegmentAccuracy.AccuracyItems.Count; IDx++)
                {
                    if (refValue >= Accuracy.SegmentAccuracy.AccuracyItems[IDx].RangeMin && refValue < Accuracy.SegmentAccuracy.AccuracyItems[IDx].RangeMax)
                    {
                        tolerance = setPointOutput * Accuracy.SegmentAccuracy.AccuracyItems[IDx].PercentReading * 0.01 +
                           (URV - LRV) * Accuracy.SegmentAccuracy.AccuracyItems[IDx].PercentRange * 0.01 + Accuracy.SegmentAccuracy.AccuracyItems[IDx].FixedValue;
                        break;
                    }
                }
                // tolerance starts at NaN for custom accuracy, so this fallback is reached when no
                // segment contains refValue or a segment's values are NaN.
                if (double.IsNaN(tolerance))
                {
                    // Below the lowest RangeMin, the lowest segment is applied using refValue and
                    // the pressure span. An empty segment list makes these nullable comparisons
                    // false, so tolerance stays NaN.
                    if (refValue < Accuracy.SegmentAccuracy.AccuracyItems.OrderBy(t => t.RangeMin).FirstOrDefault()?.RangeMin)
                    {
                        var accuracyItem = Accuracy.SegmentAccuracy.AccuracyItems.OrderBy(t => t.RangeMin).FirstOrDefault();
                        if (accuracyItem != null)
                            tolerance = refValue * accuracyItem.PercentReading * 0.01 +
                           Math.Abs(Range.Up.P - Range.Down.P) * accuracyItem.PercentRange * 0.01 + accuracyItem.FixedValue;
                    }
                    else if (refValue > Accuracy.SegmentAccuracy.AccuracyItems.OrderByDescending(t => t.RangeMin).FirstOrDefault()?.RangeMax)
                    {
                        // Above the top, the segment with the largest RangeMax is applied the same
                        // way. The test before it compared against the RangeMax of the segment
                        // with the largest RangeMin.
                        var accuracyItem = Accuracy.SegmentAccuracy.AccuracyItems.OrderByDescending(t => t.RangeMax).FirstOrDefault();
                        if (accuracyItem != null)
                            tolerance = refValue * accuracyItem.PercentReading * 0.01 +
                        Math.Abs(Range.Up.P - Range.Down.P) * accuracyItem.PercentRange * 0.01 + accuracyItem.FixedValue;
                    }
                }
            }
            return tolerance;
        }

        /// <summary>
        /// Always returns the base pressure tolerance in pressure units, even when GetTolerance
        /// would switch to output-signal units.
        /// </summary>
        public double GetPressureToleranceValue(double setPoint, double refValue)
        {
            return base.GetTolerance(setPoint, refValue);
        }

        public static AtmosphericPressureSensorInfo CreateInstance(Cal2.DomainModel.TestConfiguration.UUTConfiguration uutProfile)
        {
            // A cached instance of this type is reused as is. Otherwise defaults are built: sensor
            // type A, 0–100 kPa, the profile's first accuracy type at 0.05, resolution 0.1, and a
            // linear 4–20 mA output. The profile's accuracy type list must hold at least one entry
            // for this path.
            UUTType uutType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR);
            if (!(CacheLoad(uutType) is AtmosphericPressureSensorInfo atmosphericPressureSensorInfo))
            {
                atmosphericPressureSensorInfo = new AtmosphericPressureSensorInfo();
                atmosphericPressureSensorInfo.UUTType = uutType;
                atmosphericPressureSensorInfo.SensorType = Cal2.MetrologyBase.PressureSensorType.A;
                atmosphericPressureSensorInfo.Range = new Cal2.MetrologyBase.PressureRange(0.0, 100.0, Cal2.MetrologyBase.PressureUnit.kPa);
                atmosphericPressureSensorInfo.Accuracy = new Cal2.MetrologyBase.PressureAccuracy
                {
                    Type = uutProfile.GetAccuracyTypeList()[0],
                    FSPercent = 0.05
                };
                atmosphericPressureSensorInfo.Resolution = 0.1;
                atmosphericPressureSensorInfo.OutputSignal = new Signal
                {
                    Type = SignalType.ElectricSignal,
                    LRV = 4,
                    URV = 20,
                    Unit = "mA"
                };
                atmosphericPressureSensorInfo.TransferFunction = TransferFunction.Linear;
            }
            // This runs for cached and new instances alike, so the service condition always
            // follows the current global default.
            atmosphericPressureSensorInfo.ServiceCondition = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;
            return atmosphericPressureSensorInfo;
        }

        /// <summary>
        /// No resolution is derived for this type; NaN is returned.
        /// </summary>
        public override double GetResolution() => double.NaN;

        public override double GetTolerancePercent(double setPoint, double refValue)
        {
            // Returns the tolerance as a percent of the span in matching units: 0.008 mA over 4–20
            // mA gives 0.05%. A zero span leaves the result NaN instead of dividing by zero.
            double tolerance = GetTolerance(setPoint, refValue);
            double valueSpan;
            if (IsElectricSignalData)
                valueSpan = Math.Abs(OutputSignal.URV - OutputSignal.LRV);
            else
                valueSpan = Math.Abs(Range.Up.P - Range.Down.P);
            double tolerancePercent = double.NaN;
            if (valueSpan != 0)
                tolerancePercent = tolerance / valueSpan * 100;
            return tolerancePercent;
        }

        /// <summary>
        /// Returns an empty string rather than null when no output signal is set.
        /// </summary>
        public override string GetOutputRangeUnit() => OutputSignal == null ? string.Empty : OutputSignal.Unit;
    }
}
