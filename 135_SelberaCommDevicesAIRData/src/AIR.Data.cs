/*
 * Declares the protobuf-net message contracts for gauge identity, calibration settings, licensing
 * and image regions, plus a few plain holders that carry no serialization attributes. MeterInfo
 * describes one gauge. GasRegulatorMeterInfo, GasRegulatorGaugeMetaData and
 * GasRegulatorGaugeDialInfo each wrap a low and a high instance of a single-gauge type.
 * GageMetaData, GaugeDialInfo and MultimeterMetaData nest TextArea values, and TextArea, Mark,
 * DigitalGageArea and ScaleArc build on Rect and Point to place recognised text and dial geometry
 * on an image. Every contract class keeps an extension slot, so protobuf-net can keep fields that
 * have no matching member here. On the wire only the ProtoMember numbers identify a field, so
 * those numbers must stay fixed, while property names and the Name strings can change without
 * breaking stored data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using System.Drawing;
using ProtoBuf;

namespace Selbera.Comm.Devices.AIR.Data
{
    /// <summary>Gage properties</summary>
    [global::ProtoBuf.ProtoContract(Name = @"GageProperties")]
    public class MeterInfo : global::ProtoBuf.IExtensible
    {

        /// <summary>
        /// Holds protobuf-net's store for fields found in a stream that match no member of this
        /// class, so they are written back out when the object is serialised again. It stays null
        /// until the library requests it with createIfMissing set.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// These initial values are what a new MeterInfo reports. Members 1 to 20 are all
        /// IsRequired, so protobuf-net writes them even when they still hold these defaults: an
        /// unset Type is sent as DialPressureGauge, not left out.
        /// </summary>
        private MeterType _Type = MeterType.DialPressureGauge;
        private string _UUTID = null;
        private string _Sn = null;
        /// <summary>
        /// Starts at 0. The existing summary maps its values to SegmentFlag, but nothing here
        /// checks that a value is a valid flag.
        /// </summary>
        private int _SignalType;
        /// <summary>
        /// NaN marks a range limit that was never assigned. NaN compares unequal to every value,
        /// itself included, so test it with double.IsNaN rather than ==.
        /// </summary>
        private double _Lrv = Double.NaN;
        private double _Urv = Double.NaN;
        private string _Unit = null;
        private double _Resolution = Double.NaN;
        private bool _IsShotpin;
        private string _SampleNo = null;
        private string _ConsignationNo = null;
        private string _ReserveNoOne = null;
        private string _ReserveNoTwo = null;
        private string _Name = null;
        private string _Customer = null;
        private string _Model = null;
        private string _Manufacturer = null;
        /// <summary>
        /// An unset Usage reads as FollowUpCalibration and an unset AccuracyType as
        /// VerificationLevel. A caller cannot tell these defaults apart from values chosen on
        /// purpose.
        /// </summary>
        private UsageType _Usage = UsageType.FollowUpCalibration;
        private double _Accuracy = Double.NaN;
        private AccuracyType _AccuracyType = AccuracyType.VerificationLevel;
        /// <summary>
        /// Starts null and nothing in this class creates it. Code that reads Points must allow for
        /// a null list as well as an empty one.
        /// </summary>
        private System.Collections.Generic.List<double> _Points;
        private int _Cycles;
        /// <summary>
        /// Nullable, so a missing multiplier stays distinct from a real 0. A null value is left out
        /// of the serialised message.
        /// </summary>
        private double? _UnitMultiplier = default(double?);

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            // Delegates to protobuf-net's Extensible helper. It creates the store in
            // extensionObject on first need when createIfMissing is true, and otherwise returns
            // whatever is already there, which may be null.
            return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        /// <summary>Meter Type</summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"type")]
        public MeterType Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        /// <summary>UUTID,二维码皮带上的字段</summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"uutId")]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
        public string UUTID
        {
            // No check is made on identifier strings: null, empty and duplicate values are all
            // stored as given.
            get { return _UUTID; }
            set { _UUTID = value; }
        }

        /// <summary>SN,二维码皮带上的字段</summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"serialNumber")]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
        public string SN
        {
            get { return _Sn; }
            set { _Sn = value; }
        }

        /// <summary>Signal type
        /// 计量仪表的信号类别，信号值映射为SegmentFlag类型
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"signalType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int SignalType
        {
            // TwosComplement is the plain varint form: small non-negative codes take one byte, but
            // a negative value takes ten. Changing this to ZigZag would change the encoding and
            // break readers of data already written.
            get { return _SignalType; }
            set { _SignalType = value; }
        }

        /// <summary>Meter lower range limit
        /// 计量仪表RRV值
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name = @"lower")]
        [global::System.ComponentModel.DefaultValueAttribute(Double.NaN)]
        public double Lrv
        {
            // Nothing here checks that Lrv is below Urv. With Lrv 0 and Urv 1.6 the span is 1.6,
            // but a reversed or NaN pair is kept unchanged.
            get { return _Lrv; }
            set { _Lrv = value; }
        }

        /// <summary>Meter upper range limit
        /// 计量仪表产品上限值
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, IsRequired = true, Name = @"upper")]
        [global::System.ComponentModel.DefaultValueAttribute(Double.NaN)]
        public double Urv
        {
            // Paired with Lrv. Both default to NaN, so a MeterInfo that got only one limit still
            // shows the other as unset.
            get { return _Urv; }
            set { _Urv = value; }
        }

        /// <summary>NameOfUnit
        /// 计量单位名称
        /// </summary>
        [global::ProtoBuf.ProtoMember(7, IsRequired = true, Name = @"unitName")]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
        public string Unit
        {
            // The unit name is free text. UnitMultiplier, member 23, is the only numeric link
            // between it and recorded values, and it is optional.
            get { return _Unit; }
            set { _Unit = value; }
        }

        /// <summary>Resolution
        /// 表盘最小分度
        /// </summary>
        [global::ProtoBuf.ProtoMember(8, IsRequired = true, Name = @"division")]
        [global::System.ComponentModel.DefaultValueAttribute(Double.NaN)]
        public double Resolution
        {
            // Stored as given. For example, a 0 to 1.6 range with a division of 0.02 gives 1.6 /
            // 0.02 = 80 divisions, a figure callers work out themselves.
            get { return _Resolution; }
            set { _Resolution = value; }
        }

        /// <summary>True if pointer has stop pin.
        /// 是否有止针销
        /// </summary>
        [global::ProtoBuf.ProtoMember(9, IsRequired = true, Name = @"stopPin")]
        public bool IsShotpin
        {
            // False unless set. Member 9 is required, so false is still written out explicitly.
            get { return _IsShotpin; }
            set { _IsShotpin = value; }
        }

        /// <summary>SampleNo
        /// 抽样编号
        /// </summary>
        [global::ProtoBuf.ProtoMember(10, IsRequired = true, Name = @"sampleNumber")]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
        public string SampleNo
        {
            // The sample and order numbers, like the other string members, start null and have no
            // format check.
            get { return _SampleNo; }
            set { _SampleNo = value; }
        }

        /// <summary>ConsignationNo
        /// 委托编号
        /// </summary>
        [global::ProtoBuf.ProtoMember(11, IsRequired = true, Name = @"orderNumber")]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
        public string ConsignationNo
        {
            get { return _ConsignationNo; }
            set { _ConsignationNo = value; }
        }

        /// <summary>ReserveNo</summary>
        [global::ProtoBuf.ProtoMember(12, IsRequired = true, Name = @"reservedNumber1")]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
        public string ReserveNoOne
        {
            // The two reserve strings have no logic attached in this class.
            get { return _ReserveNoOne; }
            set { _ReserveNoOne = value; }
        }

        /// <summary>Reserve</summary>
        [global::ProtoBuf.ProtoMember(13, IsRequired = true, Name = @"reservedNumber2")]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
        public string ReserveNoTwo
        {
            get { return _ReserveNoTwo; }
            set { _ReserveNoTwo = value; }
        }

        /// <summary>Name
        /// 检定名称：地点/项目
        /// </summary>
        [global::ProtoBuf.ProtoMember(14, IsRequired = true, Name = @"name")]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
        public string Name
        {
            // Name is required member 14. Unlike GageMetaData and the other TextArea-based types,
            // MeterInfo holds it as a plain string, not as a located text area.
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>customer</summary>
        [global::ProtoBuf.ProtoMember(15, IsRequired = true, Name = @"customer")]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
        public string Customer
        {
            get { return _Customer; }
            set { _Customer = value; }
        }

        /// <summary>Model</summary>
        [global::ProtoBuf.ProtoMember(16, IsRequired = true, Name = @"model")]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
        public string Model
        {
            get { return _Model; }
            set { _Model = value; }
        }

        /// <summary>Manufacturer</summary>
        [global::ProtoBuf.ProtoMember(17, IsRequired = true, Name = @"manufacturer")]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
        public string Manufacturer
        {
            get { return _Manufacturer; }
            set { _Manufacturer = value; }
        }

        /// <summary>Usage
        /// 检定类型
        /// <see cref="global::Selbera.Comm.Devices.AIR.Data.UsageType"/>
        /// </summary>
        [global::ProtoBuf.ProtoMember(18, IsRequired = true, Name = @"usage")]
        public UsageType Usage
        {
            // Member 18 carries the enum's underlying integer. Reordering or renumbering UsageType
            // members would change how stored data reads back.
            get { return _Usage; }
            set { _Usage = value; }
        }

        /// <summary>MPE or uncertainty.</summary>
        [global::ProtoBuf.ProtoMember(19, IsRequired = true, Name = @"accuracy")]
        [global::System.ComponentModel.DefaultValueAttribute(Double.NaN)]
        public double Accuracy
        {
            // Read this value together with AccuracyType. Per the summaries, the same number may
            // be a maximum permissible error or a grade, depending on that member.
            get { return _Accuracy; }
            set { _Accuracy = value; }
        }

        /// <summary>AccuracyType
        /// MPE：正负百分之1.6，重复与滞后一般为百分之0.5
        /// Grade：0.5%或者2.0%，及其他对应的值
        /// </summary>
        [global::ProtoBuf.ProtoMember(20, IsRequired = true, Name = @"accuracyType")]
        public AccuracyType AccuracyType
        {
            get { return _AccuracyType; }
            set { _AccuracyType = value; }
        }

        /// <summary>Set points array
        /// 率值数组
        /// </summary>
        [global::ProtoBuf.ProtoMember(21, Name = @"setPoints")]
        public System.Collections.Generic.List<double> Points
        {
            // The getter returns the stored list itself, not a copy, so a caller that edits it
            // changes this MeterInfo.
            get { return _Points; }
            set { _Points = value; }
        }

        /// <summary>Cycles.</summary>
        [global::ProtoBuf.ProtoMember(22, Name = @"cycleIndex")]
        public int Cycles
        {
            // Not IsRequired, so a value of 0 is left out on write and reads back as 0 through the
            // field's initial value.
            get { return _Cycles; }
            set { _Cycles = value; }
        }

        /// <summary>UnitMultiplier
        /// 使用的单位比如unit_multiplier = 记录量 / NameOfUnit;
        /// </summary>
        [global::ProtoBuf.ProtoMember(23, Name = @"unit_multiplier")]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
        public double? UnitMultiplier
        {
            // Unlike members 1 to 20, this one is optional. An old message without member 23
            // deserialises with UnitMultiplier null.
            get { return _UnitMultiplier; }
            set { _UnitMultiplier = value; }
        }
    }

    /// <summary>GPR info</summary>
    [global::ProtoBuf.ProtoContract(Name = @"GprInfo")]
    public class GasRegulatorMeterInfo : global::ProtoBuf.IExtensible
    {

        /// <summary>
        /// Extension store for unknown fields, used the same way as in MeterInfo.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Both halves start null and neither is required, so a message may carry only one. Check
        /// each for null before use.
        /// </summary>
        private MeterInfo _LowInfo = null;
        private MeterInfo _HighInfo = null;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        /// <summary>Low gauge info.</summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"low_info")]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
        public MeterInfo LowInfo
        {
            get { return _LowInfo; }
            set { _LowInfo = value; }
        }

        /// <summary>High gauge info.</summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"high_info")]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
        public MeterInfo HighInfo
        {
            get { return _HighInfo; }
            set { _HighInfo = value; }
        }
    }

    /// <summary>Attrbute of gauge. </summary>
    [global::ProtoBuf.ProtoContract]
    public class GageArchive : global::ProtoBuf.IExtensible
    {

        /// <summary>
        /// Names and Manufacturers are separate lists that both start null. Nothing here keeps them
        /// the same length or matches them by index.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>Name collection.</summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"names")]
        public System.Collections.Generic.List<string> Names { get; set; }

        /// <summary>Manufacturer collection.</summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"manufacturers")]
        public System.Collections.Generic.List<string> Manufacturers { get; set; }
    }

    /// <summary>Informations of license. </summary>
    [global::ProtoBuf.ProtoContract]
    public class GageLicense : global::ProtoBuf.IExtensible
    {

        /// <summary>
        /// The string members start as "" and declare "" as their default. An empty value is
        /// therefore not written, and a reader that finds the field missing keeps "" rather than
        /// null.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            // Count and Accessable have no declared default. Their zero values, 0 and false, are
            // left out on write and read back the same.
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>License number.</summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"number")]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string Number { get; set; } = "";

        /// <summary>Customer full name.</summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"customer")]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string Customer { get; set; } = "";

        /// <summary>The expiration ISO-8601 datetime.</summary>
        [global::ProtoBuf.ProtoMember(3, Name = @"expiration8601")]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string Expiration { get; set; } = "";

        /// <summary>Count of calibration.</summary>
        [global::ProtoBuf.ProtoMember(4, Name = @"count")]
        public int Count { get; set; }

        /// <summary>True if permission.</summary>
        [global::ProtoBuf.ProtoMember(5, Name = @"accessable")]
        public bool Accessable { get; set; }

        /// <summary>Products should be valid.</summary>
        [global::ProtoBuf.ProtoMember(6, Name = @"lic")]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string Lic { get; set; } = "";
    }

    /// <summary>The various area location and image data imported by user manually.
    /// In last the meta data may be restricted in production.<para >
    /// 人工导入的各种基本数据 归档到PAC
    /// </para></summary>
    [global::ProtoBuf.ProtoContract]
    public class GageMetaData : global::ProtoBuf.IExtensible
    {

        /// <summary>
        /// Range and division are kept here as text, unlike the doubles in MeterInfo, so moving
        /// values between the two needs explicit parsing. The five TextArea members start null.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>Lower value.</summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"lower")]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string Lower { get; set; } = "";

        /// <summary>Upper value.</summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"higher")]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string Higher { get; set; } = "";

        /// <summary>Division value.</summary>
        [global::ProtoBuf.ProtoMember(3, Name = @"division")]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string Division { get; set; } = "";

        /// <summary>True if gauge has stop pin.</summary>
        [global::ProtoBuf.ProtoMember(4, Name = @"has_stop_pin")]
        public bool HasStopPin { get; set; }

        /// <summary>Location and image.</summary>
        [global::ProtoBuf.ProtoMember(5, Name = @"manufacturer_area")]
        public TextArea ManufacturerArea { get; set; }

        /// <summary>Location and image.</summary>
        [global::ProtoBuf.ProtoMember(6, Name = @"unit_name_area")]
        public TextArea UnitNameArea { get; set; }

        /// <summary>Location and image.</summary>
        [global::ProtoBuf.ProtoMember(7, Name = @"serial_number_area")]
        public TextArea SerialNumberArea { get; set; }

        /// <summary>Location and image.</summary>
        [global::ProtoBuf.ProtoMember(8, Name = @"accuracy_area")]
        public TextArea AccuracyArea { get; set; }

        /// <summary>Location and image.</summary>
        [global::ProtoBuf.ProtoMember(9, Name = @"name_area")]
        public TextArea NameArea { get; set; }
    }

    /// <summary>Contains location and image.</summary>
    [global::ProtoBuf.ProtoContract]
    public class TextArea : global::ProtoBuf.IExtensible
    {

        /// <summary>
        /// Pairs recognised text with its bounding Rect and optional image bytes. Value starts as
        /// "", while Bounds and Image start null.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            // Same extension-store pattern as the other contracts in this namespace.
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>Value of the area.</summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"value")]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string Value { get; set; } = "";

        /// <summary>Rect of the area.</summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"bounds")]
        public Rect Bounds { get; set; }

        /// <summary>Image of area.</summary>
        [global::ProtoBuf.ProtoMember(3, Name = @"image")]
        public byte[] Image { get; set; }
    }

    /// <summary>
    /// For calibration program.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class GasRegulatorGaugeMetaData : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Unlike GasRegulatorMeterInfo, both halves here are marked IsRequired. They still start
        /// null, and nothing in this class makes sure either is set.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        private GageMetaData _LowInfo = null;
        private GageMetaData _HighInfo = null;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        /// <summary>
        /// DataFormat.Default writes the nested GageMetaData as a length-prefixed sub-message under
        /// member 1.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"low_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public GageMetaData LowInfo
        {
            get { return _LowInfo; }
            set { _LowInfo = value; }
        }
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"high_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public GageMetaData HighInfo
        {
            get { return _HighInfo; }
            set { _HighInfo = value; }
        }
    }

    /// <summary>Summary of MultimeterMetaData.</summary>
    [global::ProtoBuf.ProtoContract]
    public class MultimeterMetaData : global::ProtoBuf.IExtensible
    {

        /// <summary>
        /// Only two text regions are kept for a multimeter, and both start null.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>Manufacturer name.</summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"manufacturer_area")]
        public TextArea ManufacturerArea { get; set; }

        /// <summary>Model name.</summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"model_area")]
        public TextArea ModelArea { get; set; }
    }

    /// <summary>Gauage dial info</summary>
    [global::ProtoBuf.ProtoContract(Name = @"PgDial")]
    public class GaugeDialInfo : global::ProtoBuf.IExtensible
    {

        /// <summary>
        /// Matches GageMetaData member for member: numbers 1 to 9 with the same types in the same
        /// order. The wire bytes of one can therefore be read as the other; only the names differ.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// These strings start null, not "" as in GageMetaData. A value read back from a message
        /// that lacks the field therefore differs between the two types.
        /// </summary>
        private string _Minimum = null;
        private string _Maximum = null;
        private string _Division = null;
        private bool _Haspin;
        /// <summary>
        /// The five TextArea fields start null and are marked required. Callers must still check
        /// each one before reading Value or Bounds.
        /// </summary>
        private TextArea _Manufacturer;
        private TextArea _UnitName;
        private TextArea _Serial;
        private TextArea _Accuracy;
        private TextArea _Name;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        /// <summary>minimum</summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"minimum")]
        [global::System.ComponentModel.DefaultValue(null)]
        public string Minimum
        {
            get { return _Minimum; }
            set { _Minimum = value; }
        }

        /// <summary>maximum</summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"maximum")]
        [global::System.ComponentModel.DefaultValue(null)]
        public string Maximum
        {
            get { return _Maximum; }
            set { _Maximum = value; }
        }

        /// <summary>division</summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"division")]
        [global::System.ComponentModel.DefaultValue(null)]
        public string Division
        {
            get { return _Division; }
            set { _Division = value; }
        }

        /// <summary>has_pin</summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"has_pin")]
        public bool Haspin
        {
            get { return _Haspin; }
            set { _Haspin = value; }
        }

        /// <summary>manufacturer</summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name = @"manufacturer")]
        [global::System.ComponentModel.DefaultValue(null)]
        public TextArea Manufacturer
        {
            get { return _Manufacturer; }
            set { _Manufacturer = value; }
        }

        /// <summary>unit_name</summary>
        [global::ProtoBuf.ProtoMember(6, IsRequired = true, Name = @"unit_name")]
        [global::System.ComponentModel.DefaultValue(null)]
        public TextArea UnitName
        {
            get { return _UnitName; }
            set { _UnitName = value; }
        }

        /// <summary>serial</summary>
        [global::ProtoBuf.ProtoMember(7, IsRequired = true, Name = @"serial")]
        [global::System.ComponentModel.DefaultValue(null)]
        public TextArea Serial
        {
            get { return _Serial; }
            set { _Serial = value; }
        }

        /// <summary>accuracy</summary>
        [global::ProtoBuf.ProtoMember(8, IsRequired = true, Name = @"accuracy")]
        [global::System.ComponentModel.DefaultValue(null)]
        public TextArea Accuracy
        {
            get { return _Accuracy; }
            set { _Accuracy = value; }
        }

        /// <summary>name</summary>
        [global::ProtoBuf.ProtoMember(9, IsRequired = true, Name = @"name")]
        [global::System.ComponentModel.DefaultValue(null)]
        public TextArea Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
    }

    /// <summary>
    /// Gd info of returned by PAC.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"GasRegulatorPgDial")]
    public class GasRegulatorGaugeDialInfo : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Low and high dial readings for a two-gauge regulator. Like GasRegulatorGaugeMetaData,
        /// both halves are required yet start null.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        private GaugeDialInfo _LowInfo = null;
        private GaugeDialInfo _HighInfo = null;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        /// <summary>
        /// Nested as a length-prefixed GaugeDialInfo sub-message under member 1, and member 2 below
        /// holds the high half the same way.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"low_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public GaugeDialInfo LowInfo
        {
            get { return _LowInfo; }
            set { _LowInfo = value; }
        }
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"high_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public GaugeDialInfo HighInfo
        {
            get { return _HighInfo; }
            set { _HighInfo = value; }
        }
    }

    /// <summary>
    /// Plain in-memory holder with no protobuf attributes, pairing a GearType with an angle. This
    /// class fixes neither the angle's unit nor its direction.
    /// </summary>
    public class GearInfo
    {
        public GearType Type { get; set; }
        public Double Angle { get; set; }
    }

    /// <summary>
    /// Pairs a GageLicense record with a LicenseState. Nothing sets Detaile here, so it starts
    /// null.
    /// </summary>
    public class LicenseInfo
    {
        public GageLicense Detaile { get; set; }
        public LicenseState State { get; set; }
    }


    /// <summary>A rect is defined by left, top, right and bottom.</summary>
    [global::ProtoBuf.ProtoContract]
    public class Rect : global::ProtoBuf.IExtensible
    {

        /// <summary>
        /// Stores edges, not a size. Taking Right and Bottom as Left plus width and Top plus
        /// height, a 30 by 40 region at (10, 20) has Left 10, Top 20, Right 40 and Bottom 60. Zero
        /// coordinates are omitted on write and read back as 0.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>Left.</summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"left")]
        public int Left { get; set; }

        /// <summary>Top.</summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"top")]
        public int Top { get; set; }

        /// <summary>Right.</summary>
        [global::ProtoBuf.ProtoMember(3, Name = @"right")]
        public int Right { get; set; }

        /// <summary>Bottom.</summary>
        [global::ProtoBuf.ProtoMember(4, Name = @"bottom")]
        public int Bottom { get; set; }
    }

    /// <summary>A 2D point is defined by X and Y.</summary>
    [global::ProtoBuf.ProtoContract]
    public class Point : global::ProtoBuf.IExtensible
    {

        /// <summary>
        /// Coordinates are int, so fractional positions cannot be stored.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>X-coordinate.</summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"x")]
        public int X { get; set; }

        /// <summary>Y-coordinate.</summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"y")]
        public int Y { get; set; }
    }

    /// <summary>Summary of Mark.</summary>
    [global::ProtoBuf.ProtoContract]
    public class Mark : global::ProtoBuf.IExtensible
    {

        /// <summary>
        /// Ties a text value to one Point. Location starts null.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>Value of mark.</summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"value")]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string Value { get; set; } = "";

        /// <summary>Location of mark.</summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"location")]
        public Point Location { get; set; }
    }

    /// <summary>Coordinates of the digital region.</summary>
    [global::ProtoBuf.ProtoContract]
    public class DigitalGageArea : global::ProtoBuf.IExtensible
    {

        /// <summary>
        /// The reading is kept as recognised text, not a number, so a value such as "1.234" must be
        /// parsed by the caller. Bounds starts null.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>Value of the digital pressure gauge.</summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"value")]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string Value { get; set; } = "";

        /// <summary>Rectangular area.</summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"bounds")]
        public Rect Bounds { get; set; }
    }

    /// <summary>Arc of the dial gauge scale.
    /// The angle of the rect coordinate system is defined as
    /// standard rect of .Net framework, that is in clock-wise mode.
    /// </summary>
    [global::ProtoBuf.ProtoContract]
    public class ScaleArc : global::ProtoBuf.IExtensible
    {

        /// <summary>
        /// Center starts null, while Radius, Width and both angles start at 0. If SweepAngle holds
        /// a sweep, a clockwise arc from 135 degrees that ends at 45 has StartAngle 135 and
        /// SweepAngle 270.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>Arc center.</summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"center")]
        public Point Center { get; set; }

        /// <summary>Arc radius.</summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"radius")]
        public int Radius { get; set; }

        /// <summary>Arc width.</summary>
        [global::ProtoBuf.ProtoMember(3, Name = @"width")]
        public int Width { get; set; }

        /// <summary>Angle of start.</summary>
        [global::ProtoBuf.ProtoMember(4, Name = @"start_angle")]
        public double StartAngle { get; set; }

        /// <summary>Angle of end or sweep.</summary>
        [global::ProtoBuf.ProtoMember(5, Name = @"sweep_angle")]
        public double SweepAngle { get; set; }
    }

    /// <summary>
    /// Plain holder for one reading with its image, with no protobuf attributes. Timestamp stays
    /// DateTime.MinValue and Value stays 0 until assigned.
    /// </summary>
    public class AnalysisValue
    {
        public DateTime Timestamp { get; set; }
        public byte[] ImageData { get; set; }
        public ImageDataType ImageType { get; set; }
        public double Value { get; set; }
        public AnalysisValue() { }
        /// <summary>
        /// Sets only ImageType. ImageData stays null.
        /// </summary>
        public AnalysisValue(ImageDataType imageType)
        {
            ImageType = imageType;
        }
    }
    //原始
    public class AllAnalysisData
    {
        /// <summary>
        /// Adds category, confidence, recognition zone and range to the AnalysisValue fields.
        /// RecongizationZone is a System.Drawing.Rectangle struct, so it defaults to an empty
        /// rectangle at 0,0 rather than null.
        /// </summary>
        public DateTime Timestamp { get; set; }
        public byte[] ImageData { get; set; }
        public ImageDataType ImageType { get; set; }
        public double Value { get; set; }
        public string Category { get; set; }
        /// <summary>
        /// Confidence is a string, so comparing or thresholding it needs parsing first.
        /// </summary>
        public string Confidence { get; set; }
        public Rectangle RecongizationZone { get; set; }
        /// <summary>
        /// These range doubles default to 0, not NaN as in MeterInfo, so an unset range cannot be
        /// told apart from a real zero.
        /// </summary>
        public double Lower { get; set; }
        public double Higher { get; set; }
        public double Division { get; set; }
        public AllAnalysisData() { }
        public AllAnalysisData(ImageDataType imageType)
        {
            ImageType = imageType;
        }
    }
}
