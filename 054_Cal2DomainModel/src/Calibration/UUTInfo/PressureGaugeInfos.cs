/*
 * Describes five kinds of pressure instrument under calibration: digital gauges, electric-contact
 * dial gauges, electric-to-pressure converters, locomotive gauges and precision gauges. Each
 * subclass adds its own defaults, resolution estimate, rounding and tolerance rule on top of a
 * shared pressure-gauge base. Every CreateInstance first asks the cache for an instance of its UUT
 * type, fills in defaults only when none is cached, and then always overwrites ServiceCondition
 * from the global parameters. The ParseUUT and ConvertToUUT overrides here call the base version
 * and move their own fields between this object and its UUT record. GetResolution methods write a
 * computed value into Resolution, and the rounding methods then read Resolution, so resolution
 * must be settled before values are rounded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    /// <summary>
    /// 带数字指示值类型外压压力表
    /// </summary>
    [Serializable]
    public class DigitalPressureGaugeInfo : PressureGaugeInfo
    {
        /// <summary>
        /// Marked NonSerialized, so binary serialization does not carry the range list; a
        /// deserialized instance has Ranges null until something assigns it.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<PressureRange> _Ranges = null;

        public DigitalPressureGaugeInfo()
            : base()
        {
        }

        public DigitalPressureGaugeInfo(UUT uut)
            : base(uut)
        {
        }

        public ObservableCollection<PressureRange> Ranges
        {
            get { return _Ranges; }
            set { SetPropertyValue(ref _Ranges, value, () => Ranges); }
        }

        /// <summary>
        /// A cached digital-gauge instance is reused when CacheLoad yields one. Otherwise a fresh
        /// one gets a gauge sensor type, a 0 to 100 kPa range, the profile's first accuracy type at
        /// 0.01 and resolution 0.1. In both cases ServiceCondition is then replaced by the global
        /// default, so a cached service condition is never kept.
        /// </summary>
        public static DigitalPressureGaugeInfo CreateInstance(DomainModel.TestConfiguration.UUTConfiguration uutProfile)
        {
            Wpf.ModuleBase.UUTType uutType = Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE);

            DigitalPressureGaugeInfo uutInfo = UUTBaseInfo.CacheLoad(uutType) as DigitalPressureGaugeInfo;

            if (uutInfo == null)
            {
                uutInfo = new DigitalPressureGaugeInfo();
                uutInfo.UUTType = uutType;

                uutInfo.SensorType = PressureSensorType.G;
                uutInfo.Range = new PressureRange(0, 100, PressureUnit.kPa);
                // Indexing the first accuracy type requires the profile to list at least one; an
                // empty list makes this index fail.
                uutInfo.Accuracy = new PressureAccuracy() { Type = uutProfile.GetAccuracyTypeList()[0], FSPercent = 0.01 };
                uutInfo.Resolution = 0.1;

            }

            // 服务状态
            uutInfo.ServiceCondition = DomainModel.TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;

            return uutInfo;
        }

        /// <summary>
        /// 根据量程，估计压力表的精度。随后查表得到分辨力。
        /// 例如 1.0kPa量程，估计精度0.1kPa，分辨力0.1kPa。
        /// 5000kPa量程，估计精度50kPa，分辨力10kPa。
        /// </summary>
        public override double GetResolution()
        {
            // An absent or invalid range returns NaN and leaves Resolution as it was.
            if (Range == null || !Range.IsValidRange())
            {
                return double.NaN;
            }

            // The digit count is taken from whichever range endpoint has the larger magnitude, so
            // a -100 to 50 range is sized by 100.
            int digits = Util.DataLengthRound.GetDigits(System.Math.Abs(Range.Down.P) < System.Math.Abs(Range.Up.P) ? System.Math.Abs(Range.Up.P) : System.Math.Abs(Range.Down.P), 6);

            // The result is 10 to the power of minus digits and is also stored in Resolution: a
            // digit count of 2 gives 0.01, 0 gives 1, and -1 gives 10.
            return Resolution = (double)(1 / Math.Pow(10, digits));
        }

        /// <summary>
        /// 确定传递给仪器的四舍五入位数。
        /// DCS编程要求1kPa量程以内，传0.01，随后仪器显示0.1；
        /// 例如DCS编程要求1到6kPa量程，传0.1，随后因为分辨力为0.1，所以仪器显示1；
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public override double PressureRound(double value)
        {
            // Rounds to the number of decimals GetDataDigits derives from the current Resolution,
            // so the result depends on Resolution having been set first by CreateInstance, parsing
            // or GetResolution.
            return Util.DecimalDigitsRound.RoundDouble(value, Util.DecimalDigitsRound.GetDataDigits(Resolution));
        }

        /// <summary>
        /// 转换对字符串，四舍五入后，所有位数变成和resolution显示一致
        /// </summary>
        public override String PressureRoundToString(double value)
        {
            // Uses the same decimal count as PressureRound but returns text, so the string shows
            // the same number of places as the resolution.
            return Util.DecimalDigitsRound.Round(value, Util.DecimalDigitsRound.GetDataDigits(Resolution));
        }

    }

    /// <summary>
    /// 电接点出语压力表
    /// </summary>
    [Serializable]
    public class ElectricContactPressureGaugeInfo : DialPressureGaugeInfo
    {
        private ElectricContactPressureGaugeType _InstrumentType = ElectricContactPressureGaugeType.DirectOperated;
        private ElectricContactPressureGaugeAdjustType _ElectricContactAdjustType = ElectricContactPressureGaugeAdjustType.TwoAdjustment;


        public ElectricContactPressureGaugeInfo() : base() { }
        public ElectricContactPressureGaugeInfo(UUT uut) : base(uut) { }


        public ElectricContactPressureGaugeType InstrumentType
        {
            get { return _InstrumentType; }
            set { SetPropertyValue(ref _InstrumentType, value, () => InstrumentType); }
        }

        public ElectricContactPressureGaugeAdjustType ElectricContactAdjustType
        {
            get { return _ElectricContactAdjustType; }
            set { SetPropertyValue(ref _ElectricContactAdjustType, value, () => ElectricContactAdjustType); }
        }

        /// <summary>
        /// Always true for this gauge type, unlike the plain dial gauge it derives from.
        /// </summary>
        public override bool IsNeedConfigChannel
        {
            get { return true; }
        }

        /// <summary>
        /// 从UUT对象解析
        /// </summary>
        /// <param name="uut"></param>
        public override void ParseUUT(UUT uut)
        {
            // Base fields are parsed first; the contact type and adjustment type are then copied
            // from the UUT.
            base.ParseUUT(uut);
            InstrumentType = uut.ElectricContactType;
            ElectricContactAdjustType = uut.ElectricContactAdjustType;
        }

        /// <summary>
        /// 转换成UUT对象,会改变UUT内部属性
        /// </summary>
        /// <returns></returns>
        public override UUT ConvertToUUT()
        {
            // The base conversion's return value is not used; the two contact settings are written
            // onto this.UUT, and that same object is returned.
            base.ConvertToUUT();
            this.UUT.ElectricContactType = InstrumentType;
            this.UUT.ElectricContactAdjustType = ElectricContactAdjustType;
            return this.UUT;
        }

        /// <summary>
        /// Follows the same cache-or-defaults pattern, with a 1 percent full-span accuracy, a
        /// direct-operated contact and two-point adjustment as the defaults for a new instance.
        /// </summary>
        public static ElectricContactPressureGaugeInfo CreateInstance(DomainModel.TestConfiguration.UUTConfiguration uutProfile)
        {
            Wpf.ModuleBase.UUTType uutType = Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE);

            ElectricContactPressureGaugeInfo uutInfo = UUTBaseInfo.CacheLoad(uutType) as ElectricContactPressureGaugeInfo;

            if (uutInfo == null)
            {
                uutInfo = new ElectricContactPressureGaugeInfo();
                uutInfo.UUTType = uutType;

                uutInfo.SensorType = PressureSensorType.G;
                uutInfo.Range = new PressureRange(0, 100, PressureUnit.kPa);
                uutInfo.Accuracy = new PressureAccuracy() { Type = uutProfile.GetAccuracyTypeList()[0], FSPercent = 1 };
                uutInfo.InstrumentType = ElectricContactPressureGaugeType.DirectOperated;
                uutInfo.ElectricContactAdjustType = ElectricContactPressureGaugeAdjustType.TwoAdjustment;
                uutInfo.Resolution = 0.1;

            }

            // 服务状态
            uutInfo.ServiceCondition = DomainModel.TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;

            return uutInfo;
        }

        public override double GetResolution()
        {
            if (Accuracy == null)
            {
                return double.NaN;
            }

            // A NaN accuracy percentage or a missing or invalid range also yields NaN without
            // touching Resolution.
            if (double.IsNaN(Accuracy.FSPercent) || Range == null || !Range.IsValidRange())
            {
                return double.NaN;
            }

            // The lookup receives the full span and the percent accuracy; a 0 to 100 kPa gauge at
            // 1.0 passes 100 and 1.
            double r = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(System.Math.Abs(Range.Up.P - Range.Down.P), Accuracy.FSPercent);

            // Only a real value overwrites Resolution; a NaN from the lookup is still returned but
            // keeps the previous Resolution.
            if (!double.IsNaN(r))
                Resolution = r;

            return r;
        }

        public override double GetTolerance(double setPoint, double refValue)
        {
            // Verification-level accuracy is a percentage of the full span; every other type falls
            // back to the base rule. Accuracy and Range must be set, since both are read here
            // without checks.
            if (Accuracy.Type == AccuracyType.VerificationLevel)
            {
                if (this.UUT != null)
                {
                    // With a UUT attached, the percentage comes from its ToleranceFullSpan instead
                    // of Accuracy.FSPercent, and a missing value turns the tolerance into NaN. A
                    // span of 100 kPa at 1.6 gives 1.6 kPa.
                    return Math.Abs(Range.Up.P - Range.Down.P) * this.UUT.ToleranceFullSpan.GetValueOrDefault(double.NaN) * 0.01;
                }
                else
                {
                    // Without a UUT the accuracy's own percentage applies: a span of 100 at 1
                    // gives 100 × 1 × 0.01 = 1.
                    return Math.Abs(Range.Up.P - Range.Down.P) * (double)Accuracy.FSPercent * 0.01;
                }
            }
            else
            {
                return base.GetTolerance(setPoint, refValue);
            }
        }
    }

    /// <summary>
    /// IP(电-压力)转换器
    /// </summary>
    [Serializable]
    public class IPConvertersInfo : PressureGaugeInfo
    {
        private Signal _InputSignal;
        private PressureRange _OutputSignal;
        private double _Resolution;

        private TransferFunction _TransferFunction = TransferFunction.Linear;

        #region 初始处理

        /// <summary>
        /// InputSignal is built from the UUT's nullable input limits, with NaN for any missing
        /// limit, and Resolution is taken from the UUT in the same way.
        /// </summary>
        public IPConvertersInfo(UUT uut)
            : base(uut)
        {
            InputSignal = new Signal();
            InputSignal.LRV = uut.InputSignalLRV.HasValue ? (double)uut.InputSignalLRV.Value : double.NaN;
            InputSignal.URV = uut.InputSignalURV.HasValue ? (double)uut.InputSignalURV.Value : double.NaN;
            InputSignal.Unit = uut.InputSignalUnit;
            // The Resolution setter takes its unit suffix from OutputSignal if that is already
            // assigned, otherwise from Range.
            Resolution = uut.Resolution.HasValue ? (double)uut.Resolution.Value : double.NaN;

            // Range is replaced by the input signal's limits and unit. Any exception from these
            // two assignments is swallowed, which leaves Range as it was before.
            try
            {
                InputSignal.Type = SignalType.ElectricSignal;
                Range = new PressureRange(InputSignal.LRV, InputSignal.URV, InputSignal.Unit);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// A blank instance starts with an Unknow transfer function, overriding the Linear field
        /// initializer; CreateInstance sets Linear again when it builds defaults.
        /// </summary>
        public IPConvertersInfo()
        {
            this.TransferFunction = TransferFunction.Unknow;
        }

        #endregion

        #region 属性
        public TransferFunction TransferFunction
        {
            get { return _TransferFunction; }
            set { SetPropertyValue(ref _TransferFunction, value, () => TransferFunction); }
        }

        public Signal InputSignal
        {
            get { return _InputSignal; }
            set { SetPropertyValue(ref _InputSignal, value, () => InputSignal); }
        }

        public PressureRange OutputSignal
        {
            get { return _OutputSignal; }
            set { SetPropertyValue(ref _OutputSignal, value, () => OutputSignal); }
        }

        public override double Resolution
        {
            get { return _Resolution; }
            set
            {
                // NaN clears the resolution text to an empty string, so no unit is shown.
                if (double.IsNaN(value))
                {
                    ResolutionStr = "";
                }
                else
                {
                    if (OutputSignal != null)
                    {
                        /*
                         * 分辩力要加上单位; 否则转换Fluke8835A时,不知道如何转换用量程的单位还是kPa的单位;
                         * 例如:最大上限分辩力+单位
                         * 1. 电流时-> 78.56mA
                         * 2. 压力时-> 78.56kPa
                         */
                        ResolutionStr = string.Format("{0}{1}", value.ToString(), OutputSignal.Unit);
                    }
                    else
                    {
                        // With no output range the unit comes from Range; when Range is also null
                        // the text is just the number, such as "0.1".
                        ResolutionStr = string.Format("{0}{1}", value.ToString(), Range?.Unit);
                    }
                }

                // ResolutionStr is updated before the Resolution change is raised, so anything
                // reacting to that change already finds the new text.
                SetPropertyValue(ref _Resolution, value, "Resolution");
            }
        }
        #endregion

        #region 业务逻辑
        /// <summary>
        /// 从UUT对象解析
        /// </summary>
        /// <param name="uut"></param>
        public override void ParseUUT(UUT uut)
        {
            // TransferFunction and OutputSignal are taken before base.ParseUUT runs, so if the
            // base assigns Resolution, its text carries the new output unit.
            this.TransferFunction = uut.TransferFunctionObject;

            // OutputSignal is replaced only when both output limits are present; otherwise the
            // earlier output range is kept.
            if (uut.OutputSignalLRV != null && uut.OutputSignalURV != null)
            {
                OutputSignal = new PressureRange(uut.OutputSignalLRV.Value, uut.OutputSignalURV.Value, uut.OutputSignalUnit);
            }

            base.ParseUUT(uut);
        }

        /// <summary>
        /// 转换成UUT对象,会改变UUT内部属性
        /// </summary>
        /// <returns></returns>
        public override UUT ConvertToUUT()
        {
            // After the base conversion, the transfer function and both signals are written onto
            // this.UUT; InputSignal and OutputSignal are both read, so both must be set. The input
            // signal type ID is always written as 0.
            base.ConvertToUUT();
            this.UUT.TransferFunctionObject = this.TransferFunction;
            this.UUT.InputSignalTypeID = 0;
            this.UUT.InputSignalLRV = InputSignal.LRV;
            this.UUT.InputSignalURV = InputSignal.URV;
            this.UUT.InputSignalUnit = InputSignal.Unit;
            // These stored strings are what GetUUTToolTip displays.
            this.UUT.InputSignalString = InputSignal.ToString();

            this.UUT.OutputSignalLRV = OutputSignal.Down.P;
            this.UUT.OutputSignalURV = OutputSignal.Up.P;
            this.UUT.OutputSignalUnit = OutputSignal.Unit.ToString();
            this.UUT.OutputSignalString = OutputSignal.ToString();

            return this.UUT;
        }

        public override string GetUUTToolTip()
        {
            // Builds five label/value lines from the UUT's stored input and output strings, so the
            // tooltip shows the last converted or loaded UUT rather than later edits to
            // InputSignal or OutputSignal.
            return string.Format("{0}:{1}\r\n{2}:{3}\r\n{4}:{5}\r\n{6}:{7}\r\n{8}:{9}", Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_FACTORYNO"), FactoryNo,
                Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_UUTNAME"), UUTName,
                Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_COMMON_INSTRUMENTRANGE"), UUT.InputSignalString,
                Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_ACCURACY"), AccuracyStr,
                Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_OUTPUTSINGAL"), UUT.OutputSignalString);
        }

        /// <summary>
        /// 电势转换为压力
        /// </summary>
        /// <param name="electric"></param>
        /// <returns></returns>
        public double EMFToPressure(double electric)
        {
            // Starts from the raw input, which is returned unchanged when either signal is missing
            // or the transfer function is none of the three handled below.
            double theStandardPressureAfterConversion = electric;
            if (OutputSignal != null && InputSignal != null)
            {
                double aFrameUnitOut = OutputSignal.Up.P - OutputSignal.Down.P;
                double aFrameUnitInput = InputSignal.URV - InputSignal.LRV;
                double aElectricBuAdd = electric - InputSignal.LRV;

                if (TransferFunction == DomainModel.TransferFunction.Linear)
                {
                    // The linear case maps the input offset in proportion: with 4 to 20 mA mapped
                    // to 20 to 100 kPa, 12 mA gives 8 × 80/16 + 20 = 60 kPa.
                    theStandardPressureAfterConversion = (aElectricBuAdd * (aFrameUnitOut / aFrameUnitInput)) + OutputSignal.Down.P;
                }
                else if (TransferFunction == DomainModel.TransferFunction.SquareRoot)
                {
                    // The square-root case uses the root of the input fraction: 12 mA gives √0.5 ×
                    // 80 + 20 ≈ 76.57 kPa. An input below LRV makes the fraction negative, and the
                    // result is NaN.
                    theStandardPressureAfterConversion = Math.Sqrt(aElectricBuAdd / aFrameUnitInput) * aFrameUnitOut + OutputSignal.Down.P;
                }
                else if (TransferFunction == DomainModel.TransferFunction.Square)
                {
                    // The square case squares the fraction: 12 mA gives 0.25 × 80 + 20 = 40 kPa.
                    // Equal LRV and URV give a zero divisor in all three formulas, which yields
                    // infinity or NaN.
                    theStandardPressureAfterConversion = Math.Pow(aElectricBuAdd / aFrameUnitInput, 2) * aFrameUnitOut + OutputSignal.Down.P;
                }
            }
            return theStandardPressureAfterConversion;
        }

        /// <summary>
        /// 获取被检通道输出单位
        /// </summary>
        /// <returns></returns>
        public String GetOutputSignalUnit()
        {
            // OutputSignal must be set, since its unit is read directly.
            return OutputSignal.Unit.ToString();
        }

        /// <summary>
        /// 获取被检通道输入单位
        /// </summary>
        /// <returns></returns>
        public String GetInputSignalUnit()
        {
            return InputSignal.Unit;
        }

        /// <summary>
        /// 仅支持输出信号为压力的IP转换器，如果为电流电压信号指的是换算成压力的容差。而不是电流电压本身的容差
        /// </summary>
        /// <param name="setPoint"></param>
        /// <param name="refValue"></param>
        /// <returns></returns>
        public override double GetTolerance(double setPoint, double refValue)
        {
            // The tolerance is always expressed in output-signal units, whatever unit the input is
            // measured in.
            return GetOutputSignalTolerance(setPoint, refValue);
        }

        private double GetOutputSignalTolerance(double setPoint, double refValue)
        {
            // Starts at zero, so an accuracy type not handled below, or an unknown grade name,
            // gives a tolerance of zero.
            double TolerancePercent = 0d;

            double theUpperLimitOfOutputSignal = OutputSignal.Up.P;
            double theLowerLimitPressureOfSignalOutput = OutputSignal.Down.P;
            // The converted pressure decides the grade band and the reading term. The raw refValue
            // is what gets compared against custom segment limits.
            double theStandardPressureAfterConversion = EMFToPressure(refValue);

            if (Accuracy.Type == AccuracyType.FullSpan || Accuracy.Type == AccuracyType.VerificationLevel)
            {
                // Full-span and verification-level accuracy share one rule: 20 to 100 kPa at 0.05
                // gives 80 × 0.05 × 0.01 = 0.04 kPa.
                TolerancePercent = (theUpperLimitOfOutputSignal - theLowerLimitPressureOfSignalOutput) * Accuracy.FSPercent * 0.01;
            }
            else if (Accuracy.Type == AccuracyType.Grade)
            {
                double pressureRange = theUpperLimitOfOutputSignal - theLowerLimitPressureOfSignalOutput;
                double low = theLowerLimitPressureOfSignalOutput;
                // These mark the middle half of the output range; for 20 to 100 kPa, low25 is 40
                // and low75 is 80.
                double low25 = theLowerLimitPressureOfSignalOutput + pressureRange * 0.25;
                double low75 = theLowerLimitPressureOfSignalOutput + pressureRange * 0.75;
                double high = theUpperLimitOfOutputSignal;

                // Grade names are matched as exact strings. A4, A3, A2, A1 and D are flat
                // percentages of span: 0.1, 0.25, 0.5, 1 and 5.
                switch (Accuracy.Grade.Name)
                {
                    case "A4":
                        TolerancePercent = pressureRange * 0.1 * 0.01;
                        break;

                    case "A3":
                        TolerancePercent = pressureRange * 0.25 * 0.01;
                        break;

                    case "A2":
                        TolerancePercent = pressureRange * 0.5 * 0.01;
                        break;

                    case "A1":
                        TolerancePercent = pressureRange * 1 * 0.01;
                        break;

                    case "A":
                        // Grades A, B and C allow a wider tolerance outside the band [low25,
                        // low75) and a tighter one inside it. For grade A on 20 to 100 kPa, a
                        // converted 60 kPa gives 0.8 kPa and 90 kPa gives 1.6 kPa. A NaN
                        // conversion fails both tests and leaves zero.
                        if (theStandardPressureAfterConversion < low25 || theStandardPressureAfterConversion >= low75)
                        {
                            TolerancePercent = pressureRange * 2 * 0.01;
                        }
                        else if (theStandardPressureAfterConversion >= low25 && theStandardPressureAfterConversion < low75)
                        {
                            TolerancePercent = pressureRange * 1 * 0.01;
                        }
                        break;

                    case "B":
                        if (theStandardPressureAfterConversion < low25 || theStandardPressureAfterConversion >= low75)
                        {
                            TolerancePercent = pressureRange * 3 * 0.01;
                        }
                        else if (theStandardPressureAfterConversion >= low25 && theStandardPressureAfterConversion < low75)
                        {
                            TolerancePercent = pressureRange * 2 * 0.01;
                        }
                        break;

                    case "C":
                        if (theStandardPressureAfterConversion < low25 || theStandardPressureAfterConversion >= low75)
                        {
                            TolerancePercent = pressureRange * 4 * 0.01;
                        }
                        else if (theStandardPressureAfterConversion >= low25 && theStandardPressureAfterConversion < low75)
                        {
                            TolerancePercent = pressureRange * 3 * 0.01;
                        }
                        break;

                    case "D":
                        TolerancePercent = pressureRange * 5 * 0.01;
                        break;

                    default: break;
                }
            }
            else if (Accuracy.Type == AccuracyType.Custom)
            {
                // Custom accuracy starts from NaN so that the checks below can tell when no
                // segment produced a value.
                TolerancePercent = double.NaN;
                for (int i = 0; i < Accuracy.SegmentAccuracy.AccuracyItems.Count; i++)
                {
                    // A segment matches when refValue lies in [RangeMin, RangeMax). A refValue
                    // equal to the last listed segment's RangeMax also matches every segment whose
                    // RangeMin is not above it. When several segments match, the last one in list
                    // order wins.
                    if (refValue >= Accuracy.SegmentAccuracy.AccuracyItems[i].RangeMin &&
                            (refValue < Accuracy.SegmentAccuracy.AccuracyItems[i].RangeMax ||
                                refValue == Accuracy.SegmentAccuracy.AccuracyItems[Accuracy.SegmentAccuracy.AccuracyItems.Count - 1].RangeMax))
                    {
                        // Sums the reading, span and fixed terms. A segment with 0.1 percent of
                        // reading, 0.05 percent of range and 0.01 fixed, at 12 mA mapped to 60 kPa
                        // on 20 to 100 kPa, gives 0.06 + 0.04 + 0.01 = 0.11 kPa.
                        TolerancePercent = theStandardPressureAfterConversion * Accuracy.SegmentAccuracy.AccuracyItems[i].PercentReading * 0.01 + //读数百分比
                                                (theUpperLimitOfOutputSignal - theLowerLimitPressureOfSignalOutput) * Accuracy.SegmentAccuracy.AccuracyItems[i].PercentRange * 0.01 +  //量程百分比
                                                    Accuracy.SegmentAccuracy.AccuracyItems[i].FixedValue;//固定值
                    }
                }

                // The out-of-segment fallbacks below run only when no segment matched or the sum
                // above came out NaN.
                if (double.IsNaN(TolerancePercent))
                {
                    // Below the lowest segment, the segment with the smallest RangeMin supplies
                    // the percentages; the reading term uses the converted pressure, as above.
                    if (refValue < Accuracy.SegmentAccuracy.AccuracyItems.OrderBy(t => t.RangeMin).FirstOrDefault()?.RangeMin)
                    {
                        //小于自定义精度最小范围
                        SegmentAccuracyItem accuracyItem = Accuracy.SegmentAccuracy.AccuracyItems.OrderBy(t => t.RangeMin).FirstOrDefault();
                        // For an empty segment list FirstOrDefault is null, the lifted comparison
                        // above is false, and the tolerance stays NaN.
                        if (accuracyItem != null)
                            TolerancePercent = theStandardPressureAfterConversion * accuracyItem.PercentReading * 0.01 +//读数百分比
                                                    Math.Abs(theUpperLimitOfOutputSignal - theLowerLimitPressureOfSignalOutput) * accuracyItem.PercentRange * 0.01 +  //量程百分比
                                                        accuracyItem.FixedValue;//固定值
                    }
                    else if (refValue > Accuracy.SegmentAccuracy.AccuracyItems.OrderByDescending(t => t.RangeMin).FirstOrDefault()?.RangeMax)
                    {
                        //大于自定义精度最大范围
                        SegmentAccuracyItem accuracyItem2 = Accuracy.SegmentAccuracy.AccuracyItems.OrderByDescending(t => t.RangeMax).FirstOrDefault();
                        // The test above uses the RangeMax of the segment with the largest
                        // RangeMin, while these percentages come from the segment with the largest
                        // RangeMax. A refValue lying in a gap between segments meets neither
                        // fallback and stays NaN.
                        if (accuracyItem2 != null)
                            TolerancePercent = theStandardPressureAfterConversion * accuracyItem2.PercentReading * 0.01 +//读数百分比
                                                    Math.Abs(theUpperLimitOfOutputSignal - theLowerLimitPressureOfSignalOutput) * accuracyItem2.PercentRange * 0.01 +  //量程百分比
                                                        accuracyItem2.FixedValue;//固定值
                    }
                }

            }

            return TolerancePercent;
        }

        /// <summary>
        /// IP转换器，创建UUT实例.考虑默认值
        /// 例如IP转换器，正常默认使用线性的转换函数，而不是未知
        /// </summary>
        /// <param name="uutProfile"></param>
        /// <returns></returns>
        public static IPConvertersInfo CreateInstance(DomainModel.TestConfiguration.UUTConfiguration uutProfile)
        {
            // New instances default to 4 to 20 mA in, 20 to 100 kPa out, linear transfer and 0.05
            // percent accuracy.
            Wpf.ModuleBase.UUTType uutType = Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(UUTTypeConstant.P_IPCONVERTERS);

            IPConvertersInfo uutInfo = UUTBaseInfo.CacheLoad(uutType) as IPConvertersInfo;

            if (uutInfo == null)
            {
                uutInfo = new IPConvertersInfo();
                uutInfo.UUTType = uutType;

                uutInfo.SensorType = PressureSensorType.G;
                uutInfo.Accuracy = new PressureAccuracy() { Type = uutProfile.GetAccuracyTypeList()[0], FSPercent = 0.05 };
                // Resolution is assigned before OutputSignal here, so its text takes the unit from
                // Range rather than from the kPa output; this branch sets no Range.
                uutInfo.Resolution = 0.1;

                uutInfo.InputSignal = new Signal() { LRV = 4, URV = 20, Unit = "mA" };
                uutInfo.OutputSignal = new PressureRange(20, 100, PressureUnit.kPa);
                uutInfo.TransferFunction = TransferFunction.Linear;
            }

            // 服务状态
            uutInfo.ServiceCondition = DomainModel.TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;

            return uutInfo;
        }

        public override double GetResolution()
        {
            // A valid Range is required as well as an OutputSignal, although the digits come only
            // from the output limits.
            if (Range == null || !Range.IsValidRange() || OutputSignal == null)
            {
                return double.NaN;
            }

            // The output endpoint with the larger magnitude sets the digit count, with 5 passed to
            // GetDigits instead of the 6 the digital gauge uses; the result is stored in
            // Resolution.
            int digits = Util.DataLengthRound.GetDigits(System.Math.Abs(OutputSignal.Down.P) < System.Math.Abs(OutputSignal.Up.P) ? System.Math.Abs(OutputSignal.Up.P) : System.Math.Abs(OutputSignal.Down.P), 5);

            return Resolution = (double)(1 / Math.Pow(10, digits));
        }
        /// <summary>
        /// IP转换器TE，是一个压力值的百分数。
        /// </summary>
        /// <param name="setPoint"></param>
        /// <param name="refValue"></param>
        /// <returns></returns>
        public override double GetTolerancePercent(double setPoint, double refValue)
        {
            // Expresses the output-unit tolerance as a percentage of output span: 0.04 kPa on 20
            // to 100 kPa gives 0.05.
            double tolerance = GetTolerance(setPoint, refValue);
            double theUpperLimitOfOutputSignal = OutputSignal.Up.P;
            double theLowerLimitPressureOfSignalOutput = OutputSignal.Down.P;

            //用容差去除以年上下限之差
            double TolerancePercent = double.NaN;
            // A zero span leaves the result NaN instead of dividing.
            if ((theUpperLimitOfOutputSignal - theLowerLimitPressureOfSignalOutput) != 0)
                TolerancePercent = tolerance /
                              Math.Abs(theUpperLimitOfOutputSignal - theLowerLimitPressureOfSignalOutput) * 100;

            return TolerancePercent;
        }

        #endregion
    }

    /// <summary>
    /// 机车压力表
    /// </summary>
    [Serializable]
    public class LocomotivePressureGaugeInfo : PressureGaugeInfo
    {
        LocomotivePressureGaugeType _LocomotivePressureInstrumentType = LocomotivePressureGaugeType.GeneralGauge;//机车压力表仪器类型

        /// <summary>
        /// 通用的压力点，实际上是除了受油器压力。
        /// </summary>
        public List<Pressure> CommonPointlist = new List<Pressure>();

        public LocomotivePressureGaugeInfo() : base() { }
        public LocomotivePressureGaugeInfo(UUT uut) : base(uut) { }

        public override double GetTolerance(double setPoint, double refValue)
        {
            // Set points are compared with the listed pressures by exact double equality, so a
            // value that differs only by rounding falls through. Matching points get a fixed 10
            // kPa converted to the range unit and rounded to 8 decimals, such as 0.01 on an MPa
            // range.
            if (CommonPointlist.Select(t => t.P).Contains(setPoint))
            {
                return Math.Round(Pressure.ConvertTo(new Pressure(10, "kPa"), Range.Unit).P, 8);
            }
            else if (Accuracy.Type == AccuracyType.VerificationLevel)
            {
                // The boundary is 90 percent of the span measured from zero, so for 0 to 1600 kPa
                // it is 1440.
                double range_collar = Math.Abs(Range.Up.P - Range.Down.P) * 90 * 0.01;
                var cfg = DomainModel.TestConfiguration.GlobalParam.Instance.LocomotivePressureGauge.Accuracy;
                double t1 = cfg.GetAccuracyTolerance0_90(this.Accuracy.FSPercent);
                double t2 = cfg.GetAccuracyTolerance90_100(this.Accuracy.FSPercent);
                // At or below the boundary the 0 to 90 percent tolerance applies, and above it the
                // 90 to 100 percent one; both come from global configuration for the accuracy
                // value. The result is that percentage of span, so 1.6 on a 1600 span gives 25.6.
                double t = setPoint <= range_collar ? t1 : t2;
                return t * Math.Abs(Range.Up.P - Range.Down.P) * 0.01;
            }
            else
            {
                return base.GetTolerance(setPoint, refValue);
            }
        }

        /// <summary>
        /// 机车压力表仪器类型
        /// </summary>
        public LocomotivePressureGaugeType LocomotivePressureInstrumentType
        {
            get { return _LocomotivePressureInstrumentType; }
            set { SetPropertyValue(ref _LocomotivePressureInstrumentType, value, () => LocomotivePressureInstrumentType); }
        }

        /// <summary>
        /// 从UUT对象解析
        /// </summary>
        /// <param name="uut"></param>
        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);

            // Only the general-gauge sub-type ID maps to GeneralGauge; every other ID becomes
            // DoublePipe.
            LocomotivePressureInstrumentType = uut.UUTSubTypeID == LocomotivePressureGaugeType.GeneralGauge.UUTTypeID ?
                                LocomotivePressureGaugeType.GeneralGauge : LocomotivePressureGaugeType.DoublePipe;
        }

        /// <summary>
        /// 转换成UUT对象,会改变UUT内部属性
        /// </summary>
        /// <returns></returns>
        public override UUT ConvertToUUT()
        {
            base.ConvertToUUT();
            // The sub-type ID written back is the one ParseUUT reads, so a parse and a convert
            // round-trip keep the instrument type.
            this.UUT.UUTSubTypeID = LocomotivePressureInstrumentType.UUTTypeID;
            return this.UUT;
        }

        public static LocomotivePressureGaugeInfo CreateInstance(DomainModel.TestConfiguration.UUTConfiguration uutProfile)
        {
            Wpf.ModuleBase.UUTType uutType = Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE);

            LocomotivePressureGaugeInfo uutInfo = UUTBaseInfo.CacheLoad(uutType) as LocomotivePressureGaugeInfo;

            if (uutInfo == null)
            {
                uutInfo = new LocomotivePressureGaugeInfo();
                uutInfo.UUTType = uutType;

                uutInfo.SensorType = PressureSensorType.G;
                uutInfo.Range = new PressureRange(0, 1600, PressureUnit.kPa);
                // Unlike the other defaults in this file, this branch sets no Resolution, so the
                // rounding below uses whatever Resolution the base provides.
                uutInfo.Accuracy = new PressureAccuracy() { Type = uutProfile.GetAccuracyTypeList()[0], FSPercent = 0.016 };
                uutInfo.LocomotivePressureInstrumentType = LocomotivePressureGaugeType.GeneralGauge;
            }

            // 服务状态
            uutInfo.ServiceCondition = DomainModel.TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;

            return uutInfo;
        }

        public override double PressureRound(double value)
        {
            // Rounding depends on both Resolution and EstimatedAccuracy, so both should be settled
            // before values are rounded.
            return Util.DecimalDigitsRound.RoundDoubleDataByResolution(value, Resolution, EstimatedAccuracy);
        }

        public override string PressureRoundToString(double value)
        {
            return Util.DecimalDigitsRound.RoundDataByResolution(value, Resolution, EstimatedAccuracy);
        }

    }

    /// <summary>
    /// 精密压力表
    /// </summary>
    [Serializable]
    public class PrecisionPressureGaugeInfo : PressureGaugeInfo
    {
        public const double RESOLUTION_300BOX = 1;

        private PrecisionPressureGaugeType _PrecisionGaugeType = PrecisionPressureGaugeType.CommonPrecisionGauge;//精密压力表类型

        public PrecisionPressureGaugeInfo() : base() { }
        public PrecisionPressureGaugeInfo(UUT uut) : base(uut) { }

        /// <summary>
        /// 精密压力表类型
        /// </summary>
        public PrecisionPressureGaugeType PrecisionGaugeType
        {
            get { return _PrecisionGaugeType; }
            set
            {
                SetPropertyValue(ref _PrecisionGaugeType, value, () => PrecisionGaugeType);
                // Setting the type also refreshes SubUUTType from its type ID, so parsing,
                // defaults and edits all keep the sub-type in step.
                SubUUTType = Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTSubType(value.UUTTypeID);
            }
        }

        /// <summary>
        /// 从UUT对象解析
        /// </summary>
        /// <param name="uut"></param>
        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);
            // Only the 300-division sub-type ID selects that type; any other ID becomes the common
            // precision gauge.
            PrecisionGaugeType = uut.UUTSubTypeID == PrecisionPressureGaugeType.PrecisionGauge300Box.UUTTypeID ?
                PrecisionPressureGaugeType.PrecisionGauge300Box : PrecisionPressureGaugeType.CommonPrecisionGauge;
        }

        /// <summary>
        /// 转换成UUT对象,会改变UUT内部属性
        /// </summary>
        /// <returns></returns>
        public override UUT ConvertToUUT()
        {
            base.ConvertToUUT();

            this.UUT.UUTSubTypeID = PrecisionGaugeType.UUTTypeID;

            return this.UUT;
        }

        public override double GetTolerance(double setPoint, double refValue)
        {
            double tolerance = base.GetTolerance(setPoint, refValue);

            // For the 300-division type, the base tolerance in pressure units is turned into scale
            // divisions and rounded using a tenth of EstimatedAccuracy. A 0.1 kPa tolerance on 0
            // to 100 kPa gives 0.3 divisions.
            if (PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box)
            {
                double range = Math.Abs(Range.Up.P - Range.Down.P);
                tolerance = Util.DecimalDigitsRound.RoundDoubleDataByResolution(tolerance / range * 300, Resolution, EstimatedAccuracy * 0.1);
            }

            return tolerance;
        }

        public static PrecisionPressureGaugeInfo CreateInstance(DomainModel.TestConfiguration.UUTConfiguration uutProfile)
        {

            Wpf.ModuleBase.UUTType uutType = Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE);

            PrecisionPressureGaugeInfo uutInfo = UUTBaseInfo.CacheLoad(uutType) as PrecisionPressureGaugeInfo;

            if (uutInfo == null)
            {
                uutInfo = new PrecisionPressureGaugeInfo();
                uutInfo.UUTType = uutType;

                uutInfo.SensorType = PressureSensorType.G;
                uutInfo.Range = new PressureRange(0, 100, PressureUnit.kPa);
                uutInfo.Accuracy = new PressureAccuracy() { Type = uutProfile.GetAccuracyTypeList()[0], FSPercent = 0.1 };
                uutInfo.PrecisionGaugeType = PrecisionPressureGaugeType.CommonPrecisionGauge;
                uutInfo.Resolution = 0.1;
            }

            // 服务状态
            uutInfo.ServiceCondition = DomainModel.TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;

            return uutInfo;
        }

        public double PressureToScaleValue(double pressure)
        {
            double temp = pressure;

            if (PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box)
            {
                double range = Math.Abs(Range.Up.P - Range.Down.P);
                // Converts pressure to scale divisions across the span: 50 kPa on 0 to 100 kPa
                // gives 150. Other gauge types get the pressure back unchanged, and a zero span
                // gives a zero divisor.
                temp = Util.DecimalDigitsRound.RoundDoubleDataByResolution(pressure / range * 300, Resolution, EstimatedAccuracy);
            }

            return temp;
        }

        public override double GetResolution()
        {
            if (Accuracy == null)
            {
                return double.NaN;
            }

            if (double.IsNaN(Accuracy.FSPercent) || Range == null || !Range.IsValidRange())
            {
                return double.NaN;
            }

            // Uses the same span-and-accuracy lookup as the electric-contact gauge and only keeps
            // a non-NaN result.
            double r = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(System.Math.Abs(Range.Up.P - Range.Down.P), Accuracy.FSPercent);

            if (!double.IsNaN(r))
                Resolution = r;

            return r;
        }

        public override String GetUUTToolTip()
        {
            // The last value is the resolution followed directly by the UUT's input unit with no
            // separator; UUT must be set.
            return String.Format("{0}:{1}\r\n{2}:{3}\r\n{4}:{5}{6}", Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_FACTORYNO"), FactoryNo,
                Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_UUTNAME"), UUTName,
                Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_RESOULATIONORDIVISION"), Resolution, UUT.InputSignalUnit);
        }

        public override double PressureRound(double value)
        {
            // Same resolution- and accuracy-based rounding as the locomotive gauge.
            return Util.DecimalDigitsRound.RoundDoubleDataByResolution(value, Resolution, EstimatedAccuracy);
        }

        public override string PressureRoundToString(double value)
        {
            return Util.DecimalDigitsRound.RoundDataByResolution(value, Resolution, EstimatedAccuracy);
        }

    }
}
