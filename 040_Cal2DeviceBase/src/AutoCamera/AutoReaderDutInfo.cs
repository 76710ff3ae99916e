/*
 * Plain data holders for what an automatic reader learns about a device under test.
 * RecognizedDutInfo and RecognizedDutModelInfo keep recognized fields as ValueWithRegion, which
 * pairs an untyped value with the image region it came from. In these types, NaN numbers and a
 * null shot-pin flag mean nothing was recognized. AutoReaderDutInfo carries the flattened result
 * as plain strings and doubles, plus optional set points and a scale multiplier. KnobGearInfo
 * records a knob angle with an AC flag. No type here validates its input; callers fill each one
 * property by property.
 */
using System;
using System.Collections.Generic;
using Cal2.MetrologyBase;

namespace Cal2.Device.Base.AutoCamera
{
    /// <summary>
    /// Every field starts unset: reference fields are null, numeric fields are NaN and IsShotpin is
    /// null. A reader can therefore tell a value that was never found from one that was found as
    /// zero or false.
    /// </summary>
    public class RecognizedDutInfo
    {
        public RecognizedDutInfo()
        {
        }

        private ValueWithRegion _Sn = null;

        /// <summary>
        /// NaN marks a bound that was not recognized; test it with double.IsNaN, because NaN
        /// compares unequal even to itself.
        /// </summary>
        private double _Lrv = double.NaN;

        private double _Urv = double.NaN;

        private ValueWithRegion _Unit = null;

        private double _Resolution = double.NaN;

        private ValueWithRegion _Accuracy = null;

        /// <summary>
        /// Nullable so that it has three states: true, false, or null when the reader gave no
        /// answer.
        /// </summary>
        private bool? _IsShotpin = null;

        private ValueWithRegion _Name = null;

        /// <summary>
        /// Unlike Name and Manufacturer, the model is kept as a bare string with no image region.
        /// </summary>
        private string _Model = null;

        private ValueWithRegion _Manufacturer = null;

        public ValueWithRegion Sn
        {
            get { return _Sn; }
            set { _Sn = value; }
        }

        public double Lrv
        {
            get { return _Lrv; }
            set { _Lrv = value; }
        }

        public double Urv
        {
            get { return _Urv; }
            set { _Urv = value; }
        }

        public ValueWithRegion Unit
        {
            get { return _Unit; }
            set { _Unit = value; }
        }

        public double Resolution
        {
            get { return _Resolution; }
            set { _Resolution = value; }
        }

        public ValueWithRegion Accuracy
        {
            get { return _Accuracy; }
            set { _Accuracy = value; }
        }

        public bool? IsShotpin
        {
            get { return _IsShotpin; }
            set { _IsShotpin = value; }
        }

        public ValueWithRegion Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string Model
        {
            get { return _Model; }
            set { _Model = value; }
        }

        public ValueWithRegion Manufacturer
        {
            get { return _Manufacturer; }
            set { _Manufacturer = value; }
        }
    }


    /// <summary>
    /// Only the manufacturer and model, each with its region; both stay null until they are
    /// assigned.
    /// </summary>
    public class RecognizedDutModelInfo
    {
        public RecognizedDutModelInfo()
        {
        }

        private ValueWithRegion _Manufacturer = null;

        private ValueWithRegion _Model = null;

        public ValueWithRegion Manufacturer
        {
            get { return _Manufacturer; }
            set { _Manufacturer = value; }
        }

        public ValueWithRegion Model
        {
            get { return _Model; }
            set { _Model = value; }
        }
    }

    /// <summary>
    /// Value is typed object, so callers must cast it back to whatever was stored, and either
    /// member may be null.
    /// </summary>
    public class ValueWithRegion
    {
        public ValueWithRegion()
        {
        }

        private object _Value = null;

        private ValueRegion _Region = null;

        public object Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        public ValueRegion Region
        {
            get { return _Region; }
            set { _Region = value; }
        }
    }

    /// <summary>
    /// Angle defaults to 0 and IsAC to false until assigned; nothing limits the range of the angle.
    /// </summary>
    public class KnobGearInfo
    {
        public KnobGearInfo()
        {

        }

        private double _Angle;

        public double Angle
        {
            get { return _Angle; }
            set { _Angle = value; }
        }

        private bool _IsAC;

        public bool IsAC
        {
            get { return _IsAC; }
            set { _IsAC = value; }
        }
    }


    /// <summary>
    /// 自动识别仪的被测件对象
    /// </summary>
    public class AutoReaderDutInfo
    {
        /// <summary>
        /// Runs after the field initializers, so these assignments decide the starting state. Type
        /// ends as MeterType.None, and Lrv, Urv, Resolution and Accuracy all become NaN. Sn and
        /// Unit become null, and IsShotpin is true.
        /// </summary>
        public AutoReaderDutInfo()
        {
            _Type = MeterType.None;
            _UUTID = null;
            _Sn = null;
            _SignalType = 0;
            _Lrv = double.NaN;
            _Urv = double.NaN;
            _Unit = null;
            _Resolution = double.NaN;
            _Accuracy =  double.NaN;
            _AccuracyString = null;
            _IsShotpin = true;
            _SampleNo = null;
            _ConsignationNo = null;
            _ReserveNoOne = null;
            _ReserveNoTwo = null;
            _Name = null;
            _Customer = null;
            _Model = null;
            _Manufacturer = null;
            _Usage = UsageType.Unknown;
            AccuracyType = Cal2.MetrologyBase.AccuracyType.Unknow;
        }

        private MeterType _Type = MeterType.DialPressureGauge;

        private string _UUTID = null;

        private string _Sn = "";

        private int _SignalType;

        private double _Lrv = 0.0;

        private double _Urv = 1.0;

        private string _Unit = "";

        private double _Resolution = 0.1;

        private double _Accuracy = 1.0;

        /// <summary>
        /// Holds the accuracy as text next to the numeric Accuracy; nothing here keeps the two
        /// consistent with each other.
        /// </summary>
        private string _AccuracyString = null;

        private string _SampleNo = null;

        private string _ConsignationNo = null;

        private string _ReserveNoOne = null;

        private string _ReserveNoTwo = null;

        private string _Name = null;

        private string _Customer = null;

        private string _Model = null;

        private string _Manufacturer = null;

        public MeterType Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        public string UUTID
        {
            get { return _UUTID; }
            set { _UUTID = value; }
        }

        public string Sn
        {
            get { return _Sn; }
            set { _Sn = value; }
        }

        public int SignalType
        {
            get { return _SignalType; }
            set { _SignalType = value; }
        }

        public double Lrv
        {
            get { return _Lrv; }
            set { _Lrv = value; }
        }

        public double Urv
        {
            get { return _Urv; }
            set { _Urv = value; }
        }

        public string Unit
        {
            get { return _Unit; }
            set { _Unit = value; }
        }

        public double Resolution
        {
            get { return _Resolution; }
            set { _Resolution = value; }
        }

        public double Accuracy
        {
            get { return _Accuracy; }
            set { _Accuracy = value; }
        }

        public string AccuracyString
        {
            get { return _AccuracyString; }
            set { _AccuracyString = value; }
        }

        private bool _IsShotpin = true;
        public bool IsShotpin
        {
            get { return _IsShotpin; }
            set { _IsShotpin = value; }
        }

        /// <summary>
        /// 样品编号
        /// </summary>
        public string SampleNo
        {
            get { return _SampleNo; }
            set { _SampleNo = value; }
        }

        /// <summary>
        /// 委托编号
        /// </summary>
        public string ConsignationNo
        {
            get { return _ConsignationNo; }
            set { _ConsignationNo = value; }
        }

        public string ReserveNoOne
        {
            get { return _ReserveNoOne; }
            set { _ReserveNoOne = value; }
        }

        public string ReserveNoTwo
        {
            get { return _ReserveNoTwo; }
            set { _ReserveNoTwo = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string Customer
        {
            get { return _Customer; }
            set { _Customer = value; }
        }

        public string Model
        {
            get { return _Model; }
            set { _Model = value; }
        }

        public string Manufacturer
        {
            get { return _Manufacturer; }
            set { _Manufacturer = value; }
        }

        private UsageType _Usage;

        public UsageType Usage
        {
            get { return _Usage; }
            set { _Usage = value; }
        }

        public AccuracyType AccuracyType { get; set; }

        /// <summary>
        /// The constructor does not reset this, so a new instance has no set points until one is
        /// assigned.
        /// </summary>
        private SetPointInfo _SetPointInfo = null;

        public SetPointInfo SetPointInfo
        {
            get { return _SetPointInfo; }
            set { _SetPointInfo = value; }
        }

        /// <summary>
        /// Builds a new instance on every call rather than returning a shared one, so a change to
        /// one Empty object never reaches another.
        /// </summary>
        public static AutoReaderDutInfo Empty { get { return new AutoReaderDutInfo() { Type = MeterType.None };} }


        /// <summary>
        /// Starts at 1 and, like SetPointInfo, keeps that value through construction; because it is
        /// nullable, it can also be cleared to null.
        /// </summary>
        private double? _ScaleMultiplier = 1;
        /// <summary>
        /// 量程倍乘器
        /// </summary>
        public double? ScaleMultiplier
        {
            get { return _ScaleMultiplier; }
            set { _ScaleMultiplier = value; }
        }
    }

    /// <summary>
    /// Cycles starts at 1 and Points at null, so code that reads Points must handle a missing list;
    /// the two values are not checked against each other.
    /// </summary>
    public class SetPointInfo
    {
        private int _Cycles = 1;

        public int Cycles
        {
            get { return _Cycles; }
            set { _Cycles = value; }
        }

        private List<double> _Points;

        public List<double> Points
        {
            get { return _Points; }
            set { _Points = value; }
        }
    }
}
