/*
 * Extends the transmitter record with extra check items: appearance, tightness, insulation
 * resistance and strength, and static pressure. Each is paired with a state and a result detail
 * object. For a differential transmitter, CalculateStaticPressureTolerance looks up a percent in a
 * table keyed by static pressure, accuracy class and differential span. It then scales that
 * percent by the output signal span to set ToleranceOfStaticPressure. LowerOrRangeChangeValue
 * derives a zero or span shift from two stored output readings, so both must be set before it
 * yields a number.
 */
namespace Selbera.ACal.Dto.Reports.Pressures
{
    using System;
    using System.Globalization;
    using Selbera.ACal.Dto.Base.Rounds;
    using Selbera.ACal.Dto.Data;
    using Selbera.ACal.Dto.Attributes;
    using Selbera.ACal.Dto.Reports.TestItem;
    using Selbera.ACal.Dto.Instruments.Pressures;

    [TestDataModelLocator(TestDataModel.PressureTransmitter_JJG882_2004)]
    public class TransmitterPressureTestData_JJG882_2019 : TransmitterPressureTestData
	{
		/// <summary>
		/// Runs after the base constructor, so the Type that the base set is replaced by this
		/// model's value.
		/// </summary>
		public TransmitterPressureTestData_JJG882_2019()
		{
			Type = TestDataModel.PressureTransmitter_JJG882_2004;
		}

        /// <summary>
        /// The appearance, tightness and insulation items start as Pass. The reading, hysteresis
        /// and static pressure items start as Testing.
        /// </summary>
        private TestItemState _TestItemOfAppearanceCheck = TestItemState.Pass;
        public TestItemState TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set { _TestItemOfAppearanceCheck = value; }
        }
        /// <summary>
        /// Detail object for the appearance result; it is null until assigned, like the other Info
        /// properties here.
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheckInfo { get; set; }

        private TestItemState _TestItemOfTightness = TestItemState.Pass;
        public TestItemState TestItemOfTightness
        {
            get { return _TestItemOfTightness; }
            set { _TestItemOfTightness = value; }
        }
        public TestResultItemWithBool TestItemOfTightnessInfo { get; set; }

        private TestItemState _TestItemOfInsulationResistance = TestItemState.Pass;
        public TestItemState TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set { _TestItemOfInsulationResistance = value; }
        }
        public TestResultItemWithValue TestItemOfInsulationResistanceInfo { get; set; }

        //绝缘电阻限值
        private double? _InsulationResistanceLimitValue = 20;
        public double? InsulationResistanceLimitValue
        {
            get { return _InsulationResistanceLimitValue; }
            set { _InsulationResistanceLimitValue = value; }
        }

        //绝缘电阻
        private double? _InsulationResistanceValue = 21;
        public double? InsulationResistanceValue
        {
            get { return _InsulationResistanceValue; }
            set { _InsulationResistanceValue = value; }
        }

        private TestItemState _TestItemOfInsulationStrength = TestItemState.Pass;
        public TestItemState TestItemOfInsulationStrength
        {
            get { return _TestItemOfInsulationStrength; }
            set { _TestItemOfInsulationStrength = value; }
        }
        public TestResultItemWithBool TestItemOfInsulationStrengthInfo { get; set; }

        /// <summary>
        /// Plain flag with no logic in this class; callers set it and read it.
        /// </summary>
        public bool RefValueCalculating { get; set; }

        public TestResultItemWithBool TestItemOfReadingErrorInfo { get; set; }

        public TestResultItemWithBool TestItemOfHysteresisErrorInfo { get; set; }

        private TestItemState _TestItemOfStaticPressure = TestItemState.Testing;
        public TestItemState TestItemOfStaticPressure
        {
            get { return _TestItemOfStaticPressure; }
            set { _TestItemOfStaticPressure = value; }
        }
        public TestResultItemWithBool TestItemOfStaticPressureInfo { get; set; }

        
        private PhysicalQuantity? _StaticPressure = null;
        /// <summary>
        /// If this is null, CalculateStaticPressureTolerance does nothing. Its value and unit are
        /// converted to MPa before the table lookup.
        /// </summary>
        public PhysicalQuantity? StaticPressure
        {
            get { return _StaticPressure; }
            set { _StaticPressure = value; }
        }

        //量程/平衡下的输出信号
        private double _LowerUnderAtmosphereValue = Double.NaN;
        /// <summary>
        /// NaN means not yet measured; LowerOrRangeChangeValue stays NaN while this value or
        /// LowerUnderStaticPressure is NaN.
        /// </summary>
        public double LowerUnderAtmosphereValue
        {
            get { return _LowerUnderAtmosphereValue; }
            set { _LowerUnderAtmosphereValue = value; }
        }

        //量程/静压下的输出信号
        private double _LowerUnderStaticPressure = Double.NaN;
        /// <summary>
        /// Output reading taken with static pressure applied, compared against
        /// LowerUnderAtmosphereValue.
        /// </summary>
        public double LowerUnderStaticPressure
        {
            get { return _LowerUnderStaticPressure; }
            set { _LowerUnderStaticPressure = value; }
        }

        //零点/量程变化
        public double? LowerOrRangeChangeValue
        {
            // Returns the absolute difference of the two readings rounded to 8 places, which
            // strips floating-point noise. For example, 4.002 and 3.996 give 0.006000000000000227,
            // rounded to 0.006. If either reading is NaN, the value stays NaN and Math.Round
            // returns NaN, so this nullable result is never null.
            get
            {
                var value = Double.NaN;
                if(!(Double.IsNaN(LowerUnderAtmosphereValue) || Double.IsNaN(LowerUnderStaticPressure)))
                {
                    value = Math.Abs(LowerUnderAtmosphereValue - LowerUnderStaticPressure);
                }
                return Math.Round(value,8);
            }
        }

        /// <summary>
        /// Null until CalculateStaticPressureTolerance finds a table entry, and left unchanged
        /// whenever that method returns early.
        /// </summary>
        private double? _ToleranceOfStaticPressure = null;
        public double? ToleranceOfStaticPressure
        {
            get { return _ToleranceOfStaticPressure; }
            set { _ToleranceOfStaticPressure = value; }
        }

        /// <summary>
        /// No method in this class writes this value or its percent form; both are filled from
        /// outside.
        /// </summary>
        private double? _MaxStaticPressureError = null;
        public double? MaxStaticPressureError
        {
            get { return _MaxStaticPressureError; }
            set { _MaxStaticPressureError = value; }
        }

        private double? _MaxStaticPressureErrorPercent = null;
        public double? MaxStaticPressureErrorPercent
        {
            get { return _MaxStaticPressureErrorPercent; }
            set { _MaxStaticPressureErrorPercent = value; }
        }

        /// <summary>
        /// Returns without change for a null gauge, a null StaticPressure, a non-differential
        /// gauge, or inputs with no table entry. Otherwise it multiplies the table percent by the
        /// output span and 0.01. For example, 10 MPa static pressure, accuracy 0.5, range 0 to 5
        /// kPa and output 4 to 20 give 4 × 16 × 0.01 = 0.64.
        /// </summary>
        public void CalculateStaticPressureTolerance(bool showtip, PressureTransmitter pressureGauge)
        {
            if (pressureGauge == null || StaticPressure == null) return;
            if (pressureGauge.PressureType != Instruments.Pressures.Data.PressureType.Differential)
            {
                return;
            }
            var pressure = StaticPressure.Value;
            double accuracy = Convert.ToDouble(pressureGauge.Accuracy.Value);
            PhysicalQuantityRange range = pressureGauge.Range;
            double deno = GetStaticPressureTolerance(pressure, accuracy, range,showtip);
            // -1 is the lookup's not-found result; -1f widens exactly to -1.0, so this equality
            // check holds.
            if (deno == -1d) return;
            // The Math.Abs below keeps the tolerance positive even if the output range is stored
            // with its upper value below its lower value.
            var outputrange = pressureGauge.OutputSignalRange.UpperValue - pressureGauge.OutputSignalRange.LowerValue;
            ToleranceOfStaticPressure = Math.Abs(Math.Round(deno * outputrange * 0.01, 8));
        }

        /// <summary>
        /// Returns a percent from a table, or -1 when no entry matches. The static pressure, in
        /// MPa, picks a band (up to 6.4, 16, 25, 32 or 40), and the accuracy, as invariant text,
        /// picks the entry. In the two lowest bands, the differential span also chooses between two
        /// values. Above 40 MPa, or for accuracies other than 0.2, 0.25, 0.5, 1 and 1.5, the result
        /// is -1.
        /// </summary>
        public static double GetStaticPressureTolerance(PhysicalQuantity staticPressure, double accuracy, PhysicalQuantityRange range, bool showTip)
        {
            double upperpressure = UnitConverter.Transfer(staticPressure.Value, staticPressure.Unit, Unit.Parse("MPa"));
            // Math.Abs keeps the span positive even for a reversed range; the span is compared in
            // kPa.
            double rangequdflow = Math.Abs(UnitConverter.Transfer(range.UpperValue - range.LowerValue, range.Unit, Unit.Parse("kPa")));//差压量程
            // True when the differential span is at most 6 kPa, and only the two lowest bands use
            // it. For example, at 3 MPa with accuracy 1, a 5 kPa span gives 3.5 and a 10 kPa span
            // gives 2.5.
            bool isDN150 = rangequdflow <= 6;
            if (upperpressure <= 6.4)
            {
                // InvariantCulture keeps the decimal point as "." whatever the thread culture, and
                // a whole value such as 1.0 formats as "1", matching the labels. An accuracy such
                // as 0.3 matches no label and falls through to -1. The float literals returned are
                // whole numbers or halves, so they widen to double exactly.
                switch (accuracy.ToString(CultureInfo.InvariantCulture))
                {
                    case "0.2":
                    case "0.25":
                        return isDN150 ? 1.5f : 1f;
                    case "0.5":
                        return isDN150 ? 3f : 2f;
                    case "1":
                        return isDN150 ? 3.5f : 2.5f;
                    case "1.5":
                        return isDN150 ? 4f : 3f;
                    default:
                        break;
                }
            }
            else if (upperpressure <= 16f)
            {
                // Reached for static pressures above 6.4 and up to 16 MPa; for each accuracy, the
                // values are higher than in the band below.
                switch (accuracy.ToString(CultureInfo.InvariantCulture))
                {
                        case "0.2":
                        case "0.25":
                            return isDN150 ? 2f : 1.5f;
                        case "0.5":
                            return isDN150 ? 4f : 3f;
                        case "1":
                            return isDN150 ? 4.5f : 3.5f;
                        case "1.5":
                            return isDN150 ? 5f : 4f;
                default:
                        break;
                }
            }
            else if (upperpressure <= 25f) 
            {
                // From here up, the span no longer matters, and each accuracy maps to one value.
                switch (accuracy.ToString(CultureInfo.InvariantCulture))
                {
                    case "0.2":
                    case "0.25":
                        return 2f;
                    case "0.5":
                        return 3.5f;
                    case "1":
                        return 4f;
                    case "1.5":
                        return 4.5f;
                    default:
                        break;
                }
            }
            else if (upperpressure <= 32f)
            {
                // Band above 25 and up to 32 MPa; 0.2 and 0.25 keep the value 2 from the band
                // below, while the other accuracies rise.
                switch (accuracy.ToString(CultureInfo.InvariantCulture))
                {
                    case "0.2":
                    case "0.25":
                        return 2f;
                    case "0.5":
                        return 4.5f;
                    case "1":
                        return 5f;
                    case "1.5":
                        return 5.5f;
                    default:
                        break;
                }
            }
            else if (upperpressure <= 40f)
            {
                // Last band, up to 40 MPa; any higher static pressure skips every branch.
                switch (accuracy.ToString(CultureInfo.InvariantCulture))
                {
                        case "0.2":
                        case "0.25":
                            return 2.5f;
                        case "0.5":
                            return 5f;
                        case "1":
                            return 5.5f;
                        case "1.5":
                            return 6f;
                default:
                        break;
                }
            }
            // Sentinel checked by CalculateStaticPressureTolerance; reached for pressures above 40
            // MPa or unlisted accuracy classes.
            return -1f;
        }

	}
}
