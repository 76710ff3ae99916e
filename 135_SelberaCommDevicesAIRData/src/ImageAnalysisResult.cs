/*
 * Defines protobuf-net message contracts for gauge image analysis results. GageAnalysis carries a
 * bounding rectangle plus one analysis payload, held in a single discriminated-union slot whose
 * cases are field numbers 2 to 7. AnalysisType turns the current case into a MeterType. The
 * pointer and precision payloads keep their readings as strings backed by nullable fields, so each
 * property reads "" when unset while a ShouldSerialize/Reset pair reports and clears whether it
 * was set. GasRegulatorAnalysis nests two further GageAnalysis objects, and every class keeps an
 * extension slot for unrecognised fields.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
/// <summary>
/// 解析结果
/// </summary>
namespace Selbera.Comm.Devices.AIR.Data
{
    /// <summary>
    /// 老式机械量表
    /// </summary>
    [ProtoContract]
    public class PointerGageAnalysis : IExtensible
    {
        /// <summary>
        /// Storage for unrecognised wire fields, created on demand through GetExtensionObject; no
        /// other member here reads it.
        /// </summary>
        private IExtension extensionData;
        private string _value;
        private string _lower;
        private string _higher;
        private string _division;
        private string _accuracy;
        /// <summary>
        /// Nullable so that an unset arc number can be told apart from an explicit zero.
        /// </summary>
        private int? _scaleArcNumber;
        private string _rawValue;

        /// <summary>
        /// Explicit interface implementation, so the accessor stays off the public surface; it
        /// delegates to protobuf-net's helper, which allocates the extension holder only when
        /// createIfMissing is true.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionData, createIfMissing);

        /// <summary>
        /// Field numbers do not follow declaration order: value is 1, pointer, scales and marks are
        /// 2 to 4, and the range and accuracy strings are 5 to 8. The numbers define the wire
        /// layout, so none may be changed or reused.
        /// </summary>
        [ProtoMember(1, Name = @"value"), DefaultValue("")]
        public string Value {
            // Reads back "" both when unset and after null is assigned, so callers never see null;
            // assigning null unsets the field.
            get => _value ?? "";
            set => _value = value;
        }
        /// <summary>
        /// True for any non-null value, including an explicit "", which is how an empty but set
        /// string differs from an unset one.
        /// </summary>
        public bool ShouldSerializeValue() => _value != null;
        /// <summary>
        /// Returns the field to unset: the getter then yields "" and ShouldSerializeValue turns
        /// false.
        /// </summary>
        public void ResetValue() => _value = null;

        [ProtoMember(5, Name = @"lower"), DefaultValue("")]
        public string Lower {
            get => _lower ?? "";
            set => _lower = value;
        }
        public bool ShouldSerializeLower() => _lower != null;
        public void ResetLower() => _lower = null;

        [ProtoMember(6, Name = @"higher"), DefaultValue("")]
        public string Higher {
            get => _higher ?? "";
            set => _higher = value;
        }
        public bool ShouldSerializeHigher() => _higher != null;
        public void ResetHigher() => _higher = null;

        [ProtoMember(7, Name = @"division"), DefaultValue("")]
        public string Division {
            get => _division ?? "";
            set => _division = value;
        }
        public bool ShouldSerializeDivision() => _division != null;
        public void ResetDivision() => _division = null;

        [ProtoMember(8, Name = @"accuracy"), DefaultValue("")]
        public string Accuracy {
            get => _accuracy ?? "";
            set => _accuracy = value;
        }
        public bool ShouldSerializeAccuracy() => _accuracy != null;
        public void ResetAccuracy() => _accuracy = null;

        [ProtoMember(2, Name = @"pointer")]
        public Point Pointer { get; set; }

        /// <summary>
        /// Getter-only and pre-created, so the list is never null and is filled in place; there is
        /// no setter to swap it out.
        /// </summary>
        [ProtoMember(3, Name = @"scales")]
        public List<Point> Scales { get; } = new List<Point>();

        [ProtoMember(4, Name = @"marks")]
        public List<Mark> Marks { get; } = new List<Mark>();

        /// <summary>
        /// A plain bool with no presence tracking, so false and unset look the same.
        /// </summary>
        [ProtoMember(9, Name = @"has_stop_pin")]
        public bool HasStopPin { get; set; }

        [ProtoMember(10, Name = @"scale_arcs")]
        public List<ScaleArc> ScaleArcs { get; } = new List<ScaleArc>();

        [ProtoMember(11, Name = @"scale_arc_number", IsRequired = false)]
        public int ScaleArcNumber {
            // Unset reads as 0; check ShouldSerializeScaleArcNumber to tell it from a real 0.
            get => _scaleArcNumber.GetValueOrDefault();
            set => _scaleArcNumber = value;
        }
        public bool ShouldSerializeScaleArcNumber() => _scaleArcNumber.HasValue;
        public void ResetScaleArcNumber() => _scaleArcNumber = null;

        /// <summary>
        /// Follows the same nullable-string pattern as Value: it reads "" when unset and is written
        /// only when non-null.
        /// </summary>
        [ProtoMember(12, Name = @"raw_value", IsRequired = false), DefaultValue("")]
        public string RawValue {
            get => _rawValue ?? "";
            set => _rawValue = value;
        }
        public bool ShouldSerializeRawValue() => _rawValue != null;
        public void ResetRawValue() => _rawValue = null;
    }

    /// <summary>
    /// 精密压力计
    /// </summary>
    [ProtoContract]
    public class PrecisionGageAnalysis : IExtensible
    {
        /// <summary>
        /// Same layout and field numbers 1 to 9 as PointerGageAnalysis, without the scale arc and
        /// raw value fields 10 to 12, so the two share one wire shape for their common part.
        /// </summary>
        private IExtension extensionData;
        private string _value;
        private string _lower;
        private string _higher;
        private string _division;
        private string _accuracy;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionData, createIfMissing);

        [ProtoMember(1, Name = @"value"), DefaultValue("")]
        public string Value {
            get => _value ?? "";
            set => _value = value;
        }
        public bool ShouldSerializeValue() => _value != null;
        public void ResetValue() => _value = null;

        [ProtoMember(5, Name = @"lower"), DefaultValue("")]
        public string Lower {
            get => _lower ?? "";
            set => _lower = value;
        }
        public bool ShouldSerializeLower() => _lower != null;
        public void ResetLower() => _lower = null;

        [ProtoMember(6, Name = @"higher"), DefaultValue("")]
        public string Higher {
            get => _higher ?? "";
            set => _higher = value;
        }
        public bool ShouldSerializeHigher() => _higher != null;
        public void ResetHigher() => _higher = null;

        [ProtoMember(7, Name = @"division"), DefaultValue("")]
        public string Division {
            get => _division ?? "";
            set => _division = value;
        }
        public bool ShouldSerializeDivision() => _division != null;
        public void ResetDivision() => _division = null;

        [ProtoMember(8, Name = @"accuracy"), DefaultValue("")]
        public string Accuracy {
            get => _accuracy ?? "";
            set => _accuracy = value;
        }
        public bool ShouldSerializeAccuracy() => _accuracy != null;
        public void ResetAccuracy() => _accuracy = null;

        [ProtoMember(2, Name = @"pointer")]
        public Point Pointer { get; set; }

        [ProtoMember(3, Name = @"scales")]
        public List<Point> Scales { get; } = new List<Point>();

        [ProtoMember(4, Name = @"marks")]
        public List<Mark> Marks { get; } = new List<Mark>();

        [ProtoMember(9, Name = @"has_stop_pin")]
        public bool HasStopPin { get; set; }
    }

    /// <summary>
    /// Holds one recommended and one focused DigitalGageArea plus any number of others;
    /// GageAnalysis reuses this type for three different union cases.
    /// </summary>
    [ProtoContract]
    public class DigitalGageAnalysis : IExtensible
    {
        private IExtension extensionData;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionData, createIfMissing);

        [ProtoMember(1, Name = @"recommended_area")]
        public DigitalGageArea RecommendedArea { get; set; }

        [ProtoMember(2, Name = @"focused_area")]
        public DigitalGageArea FocusedArea { get; set; }

        [ProtoMember(3, Name = @"other_areas")]
        public List<DigitalGageArea> OtherAreas { get; } = new List<DigitalGageArea>();
    }

    /// <summary>
    /// Nests two full GageAnalysis messages, each with its own bounds and union case, so a
    /// regulator result forms a small tree rather than a flat record.
    /// </summary>
    [ProtoContract]
    public class GasRegulatorAnalysis : IExtensible
    {
        private IExtension extensionData;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionData, createIfMissing);

        /// <summary>
        /// 低压段
        /// </summary>
        [ProtoMember(1, Name = @"low_value")]
        public GageAnalysis LowValue { get; set; }

        /// <summary>
        /// 高压段
        /// </summary>
        [ProtoMember(2, Name = @"high_value")]
        public GageAnalysis HighValue { get; set; }
    }
    /// <summary>
    /// 集合
    /// </summary>
    [ProtoContract]
    public class GageAnalysis : IExtensible
    {
        private IExtension extensionData;
        /// <summary>
        /// Single slot shared by the six payload properties: each setter overwrites it with its own
        /// field number, so setting one case discards whichever case was set before.
        /// </summary>
        private DiscriminatedUnionObject analysis;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionData, createIfMissing);

        [ProtoMember(1, Name = @"bounds")]
        public Rect Bounds { get; set; }

        [ProtoMember(2, Name = "pointer_gage_analysis")]
        public PointerGageAnalysis PointerGageAnalysis {
            // Returns null unless the slot's current case is 2, even when another payload is
            // present.
            get => analysis.Is(2) ? (PointerGageAnalysis)analysis.Object : null;
            set => analysis = new DiscriminatedUnionObject(2, value);
        }
        /// <summary>
        /// Only the current case reports true, so at most one of fields 2 to 7 is written out.
        /// </summary>
        public bool ShouldSerializePointerGageAnalysis() => analysis.Is(2);
        /// <summary>
        /// Clears the slot only when case 2 is current, so resetting one case never wipes another.
        /// </summary>
        public void ResetPointerGageAnalysis() => DiscriminatedUnionObject.Reset(ref analysis, 2);

        [ProtoMember(3, Name = "precision_gage_analysis")]
        public PrecisionGageAnalysis PrecisionGageAnalysis {
            get => analysis.Is(3) ? (PrecisionGageAnalysis)analysis.Object : null;
            set => analysis = new DiscriminatedUnionObject(3, value);
        }
        public bool ShouldSerializePrecisionGageAnalysis() => analysis.Is(3);
        public void ResetPrecisionGageAnalysis() => DiscriminatedUnionObject.Reset(ref analysis, 3);


        /// <summary>
        /// Cases 4, 5 and 6 all carry a DigitalGageAnalysis, so only the discriminator tells them
        /// apart. For example, reading DigitalMultimeterAnalysis after setting DigitalGageAnalysis
        /// returns null, even though the object type matches.
        /// </summary>
        [ProtoMember(4, Name = "digital_gage_analysis")]
        public DigitalGageAnalysis DigitalGageAnalysis {
            get => analysis.Is(4) ? (DigitalGageAnalysis)analysis.Object : null;
            set => analysis = new DiscriminatedUnionObject(4, value);
        }
        public bool ShouldSerializeDigitalGageAnalysis() => analysis.Is(4);
        public void ResetDigitalGageAnalysis() => DiscriminatedUnionObject.Reset(ref analysis, 4);

        [ProtoMember(5, Name = "digital_multimeter_analysis")]
        public DigitalGageAnalysis DigitalMultimeterAnalysis {
            get => analysis.Is(5) ? (DigitalGageAnalysis)analysis.Object : null;
            set => analysis = new DiscriminatedUnionObject(5, value);
        }
        public bool ShouldSerializeDigitalMultimeterAnalysis() => analysis.Is(5);
        public void ResetDigitalMultimeterAnalysis() => DiscriminatedUnionObject.Reset(ref analysis, 5);

        [ProtoMember(6, Name = "temperature_controller_analysis")]
        public DigitalGageAnalysis TemperatureControllerAnalysis {
            get => analysis.Is(6) ? (DigitalGageAnalysis)analysis.Object : null;
            set => analysis = new DiscriminatedUnionObject(6, value);
        }
        public bool ShouldSerializeTemperatureControllerAnalysis() => analysis.Is(6);
        public void ResetTemperatureControllerAnalysis() => DiscriminatedUnionObject.Reset(ref analysis, 6);

        /// <summary>
        /// The wire name differs from the property name; serialized data uses gpr_value.
        /// </summary>
        [ProtoMember(7, Name = "gpr_value")]
        public GasRegulatorAnalysis GasRegulatorAnalysis {
            get => analysis.Is(7) ? (GasRegulatorAnalysis)analysis.Object : null;
            set => analysis = new DiscriminatedUnionObject(7, value);
        }
        public bool ShouldSerializeGasRegulatorAnalysis() => analysis.Is(7);
        public void ResetGasRegulatorAnalysis() => DiscriminatedUnionObject.Reset(ref analysis, 7);
        /// <summary>
        /// 判断类型
        /// </summary>
        public MeterType AnalysisType {
            // Maps the stored case to a meter kind. For example, after
            // TemperatureControllerAnalysis is set the discriminator is 6, which gives
            // MeterType.TemperatureController; any discriminator outside 2 to 7 gives None.
            // PressureGauge, DialDigitalPressureGauge and PressureController are never returned
            // here.
            get {
                switch (analysis.Discriminator) {
                    case 2: return MeterType.DialPressureGauge;
                    case 3: return MeterType.PrecisionPressureGauge;
                    case 4: return MeterType.DigitalPressureGauge;
                    case 5: return MeterType.DigitalMultimeter;
                    case 6: return MeterType.TemperatureController;
                    case 7: return MeterType.PressureRegulator;
                    default: return MeterType.None;
                }
            }
        }
    }
}
