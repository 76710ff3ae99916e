/*
 * Models an instrument's allowed error as a family of subclasses of one abstract base that holds a
 * kind tag and an untyped value. Each subclass carries an AccuracyTypeLocator attribute naming its
 * kind, and both of its constructors set Type to that same kind, so Type matches the concrete
 * class however it is built. The scalar kinds (ASME grade, fixed value, full span, numeric level)
 * keep their number in Value. The list, range and dead-band kinds pass null to the base and keep
 * their data in their own properties. JSON reading and writing is routed through
 * AccuracyJsonConverter, attached to the base class.
 */
using System;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Json.Converters;
using Newtonsoft.Json;

namespace Selbera.ACal.Dto.Data
{
    /// <summary>
    /// 算法太长时用 （算法太长可能出现在ASME 公差设定上）
    /// </summary>
    [JsonConverter(typeof(AccuracyJsonConverter))]
    public abstract class Accuracy
    {
        public AccuracyType Type { get; set; }

        /// <summary>
        /// Holds a boxed ASMEGrade or double for the scalar kinds; the range, dead-band, custom and
        /// segmented kinds leave it null, so readers must cast by Type and expect null for those.
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Leaves Type at the enum default and Value null; each subclass's parameterless
        /// constructor sets Type itself.
        /// </summary>
        public Accuracy() { }

        public Accuracy(AccuracyType type, object value)
        {
            Type = type;
            Value = value;
        }
    }


    [AccuracyTypeLocator(AccuracyType.ASME)]
    public class AccuracyOfASME : Accuracy
    {
        public AccuracyOfASME() { Type = AccuracyType.ASME; }

        /// <summary>
        /// The grade is stored boxed in Value, so readers must cast it back to ASMEGrade.
        /// </summary>
        public AccuracyOfASME(ASMEGrade grade) :
            base(AccuracyType.ASME, grade) { }
    }

    [AccuracyTypeLocator(AccuracyType.CustomToleranceAccuracy)]
    public class CustomToleranceAccuracy : Accuracy
    {
        public CustomToleranceAccuracy() { Type = AccuracyType.CustomToleranceAccuracy; }

        /// <summary>
        /// The payload lives here while Value stays null; after the parameterless constructor Items
        /// is null, not an empty list.
        /// </summary>
        public System.Collections.Generic.List<ToleranceFormula> Items { get; set; }

        /// <summary>
        /// The caller's list is stored by reference, so later changes to that list show up here.
        /// </summary>
        public CustomToleranceAccuracy(System.Collections.Generic.List<ToleranceFormula> tolerances) :
            base(AccuracyType.CustomToleranceAccuracy, null) { Items = tolerances; }
    }


    [AccuracyTypeLocator(AccuracyType.FixedValue)]
    public class FixedValueAccuracy : Accuracy
    {
        public FixedValueAccuracy() { Type = AccuracyType.FixedValue; }

        /// <summary>
        /// For example, new FixedValueAccuracy(0.5) gives Type FixedValue and Value a boxed double
        /// 0.5.
        /// </summary>
        public FixedValueAccuracy(double value) : base(AccuracyType.FixedValue, value) { }
    }


    [AccuracyTypeLocator(AccuracyType.FullSpan)]
    public class FullSpanAccuracy : Accuracy
    {
        public FullSpanAccuracy() { Type = AccuracyType.FullSpan; }

        public FullSpanAccuracy(double value) : base(AccuracyType.FullSpan, value) { }
    }


    [AccuracyTypeLocator(AccuracyType.NumericLevel)]
    public class NumericLevel : Accuracy
    {
        public NumericLevel() { Type = AccuracyType.NumericLevel; }

        public NumericLevel(double level) : base(AccuracyType.NumericLevel, level) { }
    }


    [AccuracyTypeLocator(AccuracyType.Range)]
    public class RangeAccuracy : Accuracy
    {
        /// <summary>
        /// Null after the parameterless constructor until it is assigned.
        /// </summary>
        public PhysicalQuantityRange Range { get; set; }

        public RangeAccuracy()
        {
            Type = AccuracyType.Range;
        }

        public RangeAccuracy(PhysicalQuantityRange range) :
            base(AccuracyType.Range, null) { Range = range; }

        /// <summary>
        /// Builds the range from two bounds and a unit, e.g. (-1, 1, unit) stores
        /// PhysicalQuantityRange(-1, 1, unit); Value stays null.
        /// </summary>
        public RangeAccuracy(double lowerValue, double upperValue, Unit unit) :
            base(AccuracyType.Range, null)
        {
            Range = new PhysicalQuantityRange(lowerValue, upperValue, unit);
        }
    }


    [AccuracyTypeLocator(AccuracyType.DeadBand)]
    public class DeadBandAccuracy : Accuracy
    {
        /// <summary>
        /// The dead band keeps its bounds as flat fields, not as a PhysicalQuantityRange like
        /// RangeAccuracy.
        /// </summary>
        public double LowerValue { get; set; }
        public double UpperValue { get; set; }
        public Unit Unit { get; set; }

        public DeadBandAccuracy() { Type = AccuracyType.DeadBand; }

        public DeadBandAccuracy(double lowerValue, double upperValue, Unit unit) :
            base(AccuracyType.DeadBand, null)
        {
            LowerValue = lowerValue;
            UpperValue = upperValue;
            Unit = unit;
        }
    }


    /// <summary>
    /// Registered under SegmentFullSpanAndReadingAndConstant, the same kind both constructors set.
    /// </summary>
    [AccuracyTypeLocator(AccuracyType.SegmentFullSpanAndReadingAndConstant)]
    public class SegmentFullSpanAndReadingAccuracy : Accuracy
    {
        public SegmentFullSpanAndReadingAccuracy() { Type = AccuracyType.SegmentFullSpanAndReadingAndConstant; }

        public System.Collections.Generic.List<FullSpanAndReadingTolerance> Items { get; set; }

        public SegmentFullSpanAndReadingAccuracy(System.Collections.Generic.List<FullSpanAndReadingTolerance> tolerances) :
            base(AccuracyType.SegmentFullSpanAndReadingAndConstant, null) { Items = tolerances; }
    }

    /// <summary>
    /// One segment of a segmented tolerance, holding the full-span, reading and constant terms for
    /// its Range; nothing in this class combines them.
    /// </summary>
    public class FullSpanAndReadingTolerance
    {
        public PhysicalQuantityRange Range { get; set; }
        public double FullSpan { get; set; }
        public double Reading { get; set; }
        public double Constant { get; set; }
    }
}
