/*
 * Models a pressure regulator under test that carries a second pressure range, with its own
 * accuracy, resolution and uncertainty fields, beside the range inherited from the gauge base.
 * ParseUUT copies the second-range values out of a UUT record, and ConvertToUUT writes them back
 * onto the same record after the base conversion has run. GetTolerance2 turns Accuracy2 and Range2
 * into an absolute allowed error by full-span percentage, by grade or by custom segments, and
 * GetResolution derives Resolution2 from the same pair. Setting Accuracy2 or Resolution2 also
 * refreshes its display string.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.PressureRegulator;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    public partial class PressureRegulatorInfo
    {
        /// <summary>
        /// Serial numbers of the two inner modules, copied from and back to the UUT record
        /// unchanged.
        /// </summary>
        private string _InnerModule1SN;
        private string _InnerModule2SN;
        /// <summary>
        /// Filled from UUT.Shotpin2 and written back to it; a missing value there reads as false.
        /// </summary>
        private bool _StopPin2;
        private PressureRange _Range2;
        private PressureAccuracy _Accuracy2;
        private double _Resolution2;
        /// <summary>
        /// Nullable, with null meaning unset; ConvertToUUT writes it back to the UUT as it is, null
        /// included.
        /// </summary>
        private System.Nullable<bool> _SafeValve;
        /// <summary>
        /// IgnoreLowPressureGauge() and ConvertToUUT both treat null here as false.
        /// </summary>
        private System.Nullable<bool> _IsIgnoreLowPressureGauge;

        /// <summary>
        /// Selects which range's unit GetMeasureRangeUnit reports; neither ParseUUT nor
        /// ConvertToUUT touches it, so it lives only on this object.
        /// </summary>
        private bool _IsLow = false;
        #region Property
        public string InnerModule1SN
        {
            get
            {
                return this._InnerModule1SN;
            }
            set
            {
                base.SetPropertyValue<string>(ref this._InnerModule1SN, value, "InnerModule1SN");
            }
        }

        public string InnerModule2SN
        {
            get
            {
                return this._InnerModule2SN;
            }
            set
            {
                base.SetPropertyValue<string>(ref this._InnerModule2SN, value, "InnerModule2SN");
            }
        }

        public bool StopPin2
        {
            get
            {
                return this._StopPin2;
            }
            set
            {
                base.SetPropertyValue<bool>(ref this._StopPin2, value, "StopPin2");
            }
        }

        public PressureRange Range2
        {
            get
            {
                return this._Range2;
            }
            set
            {
                base.SetPropertyValue<PressureRange>(ref this._Range2, value, "Range2");
            }
        }

        public PressureAccuracy Accuracy2
        {
            get
            {
                return this._Accuracy2;
            }
            set
            {
                // The display string is rebuilt after the new value is stored; a null accuracy, or
                // an FSPercent of NaN (which ParseUUT produces when the UUT has no
                // ToleranceSpan2), gives an empty string.
                base.SetPropertyValue<PressureAccuracy>(ref this._Accuracy2, value, "Accuracy2");
                if (value != null)
                {
                    if (Double.IsNaN(value.FSPercent))
                        Accuracy2Str = "";
                    else
                        Accuracy2Str = value.ToString();
                }
                else
                    Accuracy2Str = "";

            }
        }

        /// <summary>
        /// Computed on each read from Range2 rather than stored; empty when Range2 is null.
        /// </summary>
        public string UUTRange2Str
        {
            get
            {
                return Range2 == null ? "" : Range2.ToString();
            }
        }

        /// <summary>
        /// Kept in step by the Accuracy2 setter, but it can also be assigned directly.
        /// </summary>
        private string _Accuracy2Str;
        /// <summary>
        /// 精度转换为字符输出
        /// </summary>
        public string Accuracy2Str
        {
            get
            {
                return this._Accuracy2Str;
            }
            set
            {
                base.SetPropertyValue<string>(ref this._Accuracy2Str, value, "Accuracy2Str");
            }
        }

        public virtual double Resolution2
        {
            get
            {
                return this._Resolution2;
            }
            set
            {
                // The display string is set before the number is stored. It is the value's default
                // ToString followed directly by the unit of Range2, with no space, so Range2 must
                // already be assigned; NaN clears it instead.
                if(Double.IsNaN(value))
                {
                    Resolution2Str = "";
                }
                else
                {
                    Resolution2Str = string.Format("{0}{1}", value.ToString(), this.Range2.Unit.ToString());
                }
                base.SetPropertyValue<double>(ref this._Resolution2, value, "Resolution2");
            }
        }

        private string _Resolution2Str;
        /// <summary>
        /// 分辨率转换为字符输出
        /// </summary>
        public string Resolution2Str
        {
            get
            {
                return this._Resolution2Str;
            }
            set
            {
                base.SetPropertyValue<string>(ref this._Resolution2Str, value, "Resolution2Str");
            }
        }

        /// <summary>
        /// A plain stored value; nothing in this class computes or reads it.
        /// </summary>
        private double _EstimatedAccuracy2;
        public double EstimatedAccuracy2
        {
            get
            {
                return this._EstimatedAccuracy2;
            }
            set
            {
                base.SetPropertyValue<double>(ref this._EstimatedAccuracy2, value, "EstimatedAccuracy2");
            }
        }

        public System.Nullable<bool> SafeValve
        {
            get
            {
                return this._SafeValve;
            }
            set
            {
                // Carried through ParseUUT and ConvertToUUT unchanged, null included.
                base.SetPropertyValue<System.Nullable<bool>>(ref this._SafeValve, value, () => this.SafeValve);
            }
        }

        public System.Nullable<bool> IsIgnoreLowPressureGauge
        {
            get
            {
                return this._IsIgnoreLowPressureGauge;
            }
            set
            {
                base.SetPropertyValue<System.Nullable<bool>>(ref this._IsIgnoreLowPressureGauge, value, () => this.IsIgnoreLowPressureGauge);
            }
        }

        PressureRegulatorExtendInfo _ExtendInfo;
        public PressureRegulatorExtendInfo ExtendInfo
        {
            get
            {
                // Created on demand, so a read never yields null: a null stored by the setter, for
                // example from ParseUUT, is replaced by a new empty object on the next read.
                if (_ExtendInfo == null)
                {
                    _ExtendInfo = new PressureRegulatorExtendInfo();
                }
                return this._ExtendInfo;
            }
            set
            {
                base.SetPropertyValue<PressureRegulatorExtendInfo>(ref this._ExtendInfo, value, () => this.ExtendInfo);
            }
        }

        /// <summary>
        /// The uncertainty strings and values for both ranges are plain stored properties; ParseUUT
        /// and ConvertToUUT neither read nor write them.
        /// </summary>
        string _Uncertainty1;
        public string Uncertainty1
        {
            get
            {
                return this._Uncertainty1;
            }
            set
            {
                base.SetPropertyValue<string>(ref this._Uncertainty1, value, () => this.Uncertainty1);
            }
        }

        double _UncertaintyValue1;
        public double UncertaintyValue1
        {
            get
            {
                return this._UncertaintyValue1;
            }
            set
            {
                base.SetPropertyValue<double>(ref this._UncertaintyValue1, value, () => this.UncertaintyValue1);
            }
        }

        string _EUncertainty1;
        public string EUncertainty1
        {
            get
            {
                return this._EUncertainty1;
            }
            set
            {
                base.SetPropertyValue<string>(ref this._EUncertainty1, value, () => this.EUncertainty1);
            }
        }

        string _Uncertainty2;
        public string Uncertainty2
        {
            get
            {
                return this._Uncertainty2;
            }
            set
            {
                base.SetPropertyValue<string>(ref this._Uncertainty2, value, () => this.Uncertainty2);
            }
        }

        double _UncertaintyValue2;
        public double UncertaintyValue2
        {
            get
            {
                return this._UncertaintyValue2;
            }
            set
            {
                base.SetPropertyValue<double>(ref this._UncertaintyValue2, value, () => this.UncertaintyValue2);
            }
        }

        string _EUncertainty2;
        public string EUncertainty2
        {
            get
            {
                return this._EUncertainty2;
            }
            set
            {
                base.SetPropertyValue<string>(ref this._EUncertainty2, value, () => this.EUncertainty2);
            }
        }

        public bool IsLow
        {
            get
            {
                return _IsLow;
            }
            set
            {
                base.SetPropertyValue<bool>(ref _IsLow, value, "IsLow");
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// 解析数据到UUT
        /// </summary>
        /// <param name="uut"></param>
        public override void ParseUUT(UUT uut)
        {
            // The base parse runs first; the lines after it set only the second-range and
            // regulator-specific members.
            base.ParseUUT(uut);
            //start pin 2
            this.StopPin2 = uut.Shotpin2.HasValue ? uut.Shotpin2.Value : false;

            //range 2
            InnerModule1SN = uut.InnerModule1SN;
            InnerModule2SN = uut.InnerModule2SN;
            // Range2 is replaced only when both ends are present; otherwise the previous Range2
            // stays.
            if (uut.InputSignalLRV2.HasValue && uut.InputSignalURV2.HasValue)
            {
                Range2 = new PressureRange(uut.InputSignalLRV2.Value, uut.InputSignalURV2.Value, uut.InputSignalUnit2);
            }

            //tolerance 2
            PressureAccuracy accuracy = new PressureAccuracy
            {
                Type = uut.SelectedToleranceType2,
                FSPercent = uut.ToleranceSpan2.HasValue ? uut.ToleranceSpan2.Value : double.NaN,
                Grade = uut.ASMEGrade2,
                SegmentAccuracy = uut.SegmentAccuracy2
            };
            // Accuracy2 is always replaced, so its display string is refreshed even when the UUT
            // has no second tolerance, in which case FSPercent is NaN and the string is empty.
            Accuracy2 = accuracy;

            // Runs after Range2 is set because the Resolution2 setter reads Range2.Unit. When the
            // UUT has no Resolution2, both the old value and its string stay.
            if (uut.Resolution2.HasValue)
                this.Resolution2 = uut.Resolution2.Value;

            // A null from the UUT is stored here, but the ExtendInfo getter replaces it with an
            // empty object on the next read.
            this.ExtendInfo = uut.PressureRegulatorExtendInfo;

            this.IsIgnoreLowPressureGauge = uut.IsIgnoreLowPressureGauge;

            this.SafeValve = uut.SafeValve;
        }

        /// <summary>
        /// 转换成UUT对象
        /// </summary>
        public override UUT ConvertToUUT()
        {
            // The base conversion runs first and its return value is discarded; this method then
            // writes the second-range and regulator fields onto this.UUT and returns that same
            // object.
            base.ConvertToUUT();
            // start pin
            this.UUT.Shotpin2 = StopPin2;
            this.UUT.InputSignalTypeID2 = 0;
            // This checks the IsIgnoreLowPressureGauge property, which is only written to the UUT
            // at the end of this method.
            if(!this.IsIgnoreLowPressureGauge.GetValueOrDefault())
            {
                // range 2
                this.UUT.InputSignalLRV2 = Range2.Down.P;
                this.UUT.InputSignalURV2 = Range2.Up.P;
                // The unit comes from the lower end's SUnit, and the string is Range2.ToString(),
                // the same text UUTRange2Str shows. When the low gauge is ignored, these four
                // fields keep whatever the UUT already held.
                this.UUT.InputSignalUnit2 = Range2.Down.SUnit;
                this.UUT.InputSignalString2 = Range2.ToString();
            }
            this.UUT.InnerModule1SN = InnerModule1SN;
            this.UUT.InnerModule2SN = InnerModule2SN;
            // tolerance 2
            this.UUT.ToleranceType2 = Accuracy2.Type.TypeID;
            // VerificationLevel and FullSpan both store FSPercent in ToleranceSpan2, but only
            // FullSpan also sets ToleranceUnit2 to "%FS"; for VerificationLevel the unit field is
            // left as it was.
            if (Accuracy2.Type == AccuracyType.VerificationLevel || Accuracy2.Type == AccuracyType.FullSpan)
            {
                this.UUT.ToleranceSpan2 = Accuracy2.FSPercent;
                if (Accuracy2.Type == AccuracyType.FullSpan)
                    this.UUT.ToleranceUnit2 = "%FS";
            }
            else if (Accuracy2.Type == AccuracyType.Grade)
            {
                // For Grade only the grade's TypeID is stored, in ToleranceReading2; ParseUUT
                // reads the grade back through ASMEGrade2.
                this.UUT.ToleranceReading2 = Accuracy2.Grade.TypeID;
            }
            else
            {
                // Every other type, Custom included, has its segment table binary-serialized into
                // ToleranceCustomData2; if the serializer returns null, that field keeps its
                // previous content.
                using (System.IO.MemoryStream data = Util.SerializerFactory.BinarySerialize(Accuracy2.SegmentAccuracy))
                {
                    if (data != null)
                        this.UUT.ToleranceCustomData2 = data.GetBuffer();
                }
            }

            //resolution
            this.UUT.Resolution2 = this.Resolution2;
            // SafeValve is written as it is, null included; the extend info written next goes
            // through its getter, so an empty object is written rather than null.
            this.UUT.SafeValve = this.SafeValve;
            //extend info 
            this.UUT.PressureRegulatorExtendInfo = this.ExtendInfo;
            this.UUT.IsIgnoreLowPressureGauge = this.IsIgnoreLowPressureGauge;
            return this.UUT;
        }
        #endregion

        /// <summary>
        /// Returns the allowed error of the second range, in Range2's pressure units, for the
        /// reference reading refValue. The result is NaN when no rule applies: a grade TypeID
        /// outside the listed cases, an accuracy type other than the four handled, or a custom
        /// table with no usable segment.
        /// </summary>
        public double GetTolerance2(double setPoint, double refValue)
        {
            double Tolerace = double.NaN;
            // Full-span rule, |Up − Down| × FSPercent %. For Range2 from 0 to 2.5 MPa with
            // FSPercent 0.025, this gives 2.5 × 0.025 × 0.01 = 0.000625 MPa; VerificationLevel and
            // FullSpan share the formula.
            if (Accuracy2.Type == AccuracyType.VerificationLevel)
            {
                return Math.Abs(Range2.Up.P - Range2.Down.P) * Accuracy2.FSPercent * 0.01;
            }
            if (Accuracy2.Type == AccuracyType.FullSpan)
            {
                return Math.Abs(Range2.Up.P - Range2.Down.P) * Accuracy2.FSPercent * 0.01;
            }
            if (Accuracy2.Type == AccuracyType.Grade)
            {
                // Grade TypeIDs 10, 20, 30, 40 and 80 give fixed percentages of the span (0.1,
                // 0.25, 0.5, 1.0 and 5). TypeIDs 50, 60 and 70 depend on where refValue sits in
                // the range. For example, TypeID 30 on a 2.5 span gives 2.5 × 0.5 × 0.01 = 0.0125.
                switch (Accuracy2.Grade.TypeID)
                {
                    case 10:
                        Tolerace = Math.Abs(Range2.Up.P - Range2.Down.P) * 0.1 * 0.01;
                        break;
                    case 20:
                        Tolerace = Math.Abs(Range2.Up.P - Range2.Down.P) * 0.25 * 0.01;
                        break;
                    case 30:
                        Tolerace = Math.Abs(Range2.Up.P - Range2.Down.P) * 0.5 * 0.01;
                        break;
                    case 40:
                        Tolerace = Math.Abs(Range2.Up.P - Range2.Down.P) * 1.0 * 0.01;
                        break;
                    case 50:
                        // The arguments are the percentages for the first quarter, the middle half
                        // and the last quarter of the range, so TypeID 50 uses 2 %, 1 % and 2 %.
                        Tolerace = GetASMEGreadTolerance2(refValue, 2, 1, 2);
                        break;
                    case 60:
                        Tolerace = GetASMEGreadTolerance2(refValue, 3, 2, 3);
                        break;
                    case 70:
                        Tolerace = GetASMEGreadTolerance2(refValue, 4, 3, 4);
                        break;
                    case 80:
                        Tolerace = Math.Abs(Range2.Up.P - Range2.Down.P) * 5 * 0.01;
                        break;
                }
                // Any other TypeID reaches here with the value still NaN.
                return Tolerace;
            }
            if (Accuracy2.Type == AccuracyType.Custom)
            {
                // Each segment covers RangeMin up to, but excluding, RangeMax; a reading exactly
                // equal to the RangeMax of the last listed segment also matches. The result is
                // percent of reading plus percent of span plus a fixed value. With refValue 0.5,
                // PercentReading 0.1, PercentRange 0.05, FixedValue 0.001 and a span of 2.5, it is
                // 0.0005 + 0.00125 + 0.001 = 0.00275.
                for(int num = 0; num < Accuracy2.SegmentAccuracy.AccuracyItems.Count; num++)
                {
                    if ((refValue >= Accuracy2.SegmentAccuracy.AccuracyItems[num].RangeMin)
                                            && ((refValue < Accuracy2.SegmentAccuracy.AccuracyItems[num].RangeMax)
                                            || (refValue == Accuracy2.SegmentAccuracy.AccuracyItems[Accuracy2.SegmentAccuracy.AccuracyItems.Count-1].RangeMax)))
                    {
                        // If several segments match, the last one wins. This path adds its
                        // FixedValue, as the out-of-range fallbacks below do.
                        Tolerace = refValue * Accuracy2.SegmentAccuracy.AccuracyItems[num].PercentReading * 0.01
                                                    + Math.Abs(Range2.Up.P - Range2.Down.P) * Accuracy2.SegmentAccuracy.AccuracyItems[num].PercentRange * 0.01
                                                    + Accuracy2.SegmentAccuracy.AccuracyItems[num].FixedValue;
                    }
                }

                // Reached only when no segment matched. A reading in a gap between segments,
                // neither below the lowest nor above the highest, also lands here and stays NaN.
                if (double.IsNaN(Tolerace))
                {
                    // Readings below every segment use the lowest segment and those above use the
                    // highest; an empty list leaves the value NaN.
                    if (refValue < Accuracy2.SegmentAccuracy.AccuracyItems.OrderBy(t => t.RangeMin).FirstOrDefault()?.RangeMin)
                    {
                        var accuracy = Accuracy2.SegmentAccuracy.AccuracyItems.OrderBy(t => t.RangeMin).FirstOrDefault();
                        if (accuracy != null)
                            Tolerace = refValue * accuracy.PercentReading * 0.01
                                                + Math.Abs(Range2.Up.P - Range2.Down.P) * accuracy.PercentRange * 0.01
                                                + accuracy.FixedValue;
                    }
                    else if (refValue > Accuracy2.SegmentAccuracy.AccuracyItems.OrderByDescending(t => t.RangeMax).FirstOrDefault()?.RangeMax)
                    {
                        // The highest segment is chosen by its largest RangeMax, not by list
                        // position, so it can differ from the last listed entry used in the
                        // matching test above.
                        var maxAccuracy = Accuracy2.SegmentAccuracy.AccuracyItems.OrderByDescending(t => t.RangeMax).FirstOrDefault();
                        if (maxAccuracy != null)
                            Tolerace = refValue * maxAccuracy.PercentReading * 0.01
                                                + Math.Abs(Range2.Up.P - Range2.Down.P) * maxAccuracy.PercentRange * 0.01
                                                + maxAccuracy.FixedValue;
                    }
                }
                return Tolerace;
            }

            // Accuracy types other than the four handled above give NaN.
            return Tolerace;

        }

        /// <summary>
        /// 按量程的25%/50%/75%区段计算低压量程的允许误差
        /// </summary>
        private double GetASMEGreadTolerance2(double refValue, double value25, double value50, double value75)
        {
            // Splits the range into quarters from its starting end. Readings in the first quarter
            // use value25, those from 25 % to 75 % use value50, and everything else, including
            // readings outside the range, uses value75; each result is that percentage of the
            // span. With a range of 0 to 2.5 and arguments (2, 1, 2), refValue 0.5 gives 0.05 and
            // refValue 1.25 gives 0.025.
            double Tolerance;
            double rangeDiff = Math.Abs(Range2.Up.P - Range2.Down.P);//量程的绝对值
            double start = Range2.Down.P;
            // For a vacuum range, the start is the larger of the two ends and the quarters are
            // counted downward from it; a reading exactly 25 % or 75 % of the span from the start
            // falls in the middle band.
            if (Range2.RangeType == PressureRangeType.Vacuum)
            {
                if (Range2.Down.P < Range2.Up.P)
                    start = Range2.Up.P;

                if ((refValue <= start) && (refValue > start - rangeDiff * 0.25))
                    Tolerance = rangeDiff * value25 * 0.01;
                else if ((refValue <= start - rangeDiff * 0.25) && (refValue >= start - rangeDiff * 0.75))
                    Tolerance = rangeDiff * value50 * 0.01;
                else
                    Tolerance = rangeDiff * value75 * 0.01;
            }
            else
            {
                // Otherwise Range2.Down.P is the start and the quarters count upward, with the
                // same boundary rule: exactly 25 % or 75 % of the span falls in the middle band.
                if ((refValue >= start) && (refValue < start + rangeDiff * 0.25))
                    Tolerance = rangeDiff * value25 * 0.01;
                else if ((refValue >= start + rangeDiff * 0.25) && (refValue <= start + rangeDiff * 0.75))
                    Tolerance = rangeDiff * value50 * 0.01;
                else
                    Tolerance = rangeDiff * value75 * 0.01;
            }
            return Tolerance;
        }

        #region
        /// <summary>
        /// 创建新实体
        /// </summary>
        /// <param name="uutProfile"></param>
        /// <returns></returns>
        public static PressureRegulatorInfo CreateInstance(UUTConfiguration uutProfile)
        {
            // Reuses the cached model for the regulator UUT type when CacheLoad returns one of
            // this class. Only when none exists are defaults built: 0–25 MPa first range, 0–2.5
            // MPa second range, and both accuracies at FSPercent 0.025 with the profile's first
            // accuracy type. On that path the profile's accuracy type list needs at least one
            // entry.
            UUTType type = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_PRESSURE_REGULATOR);
            PressureRegulatorInfo uutModel = UUTBaseInfo.CacheLoad(type) as PressureRegulatorInfo;

            if (uutModel == null)
            {
                // create new instance
                uutModel = new PressureRegulatorInfo();
                uutModel.UUTType = type;

                uutModel.SensorType = PressureSensorType.G;
                uutModel.Range = new PressureRange(0, 25, PressureUnit.MPa);
                uutModel.Range2 = new PressureRange(0, 2.5, PressureUnit.MPa);
                uutModel.Accuracy = new PressureAccuracy { Type = uutProfile.GetAccuracyTypeList()[0], FSPercent = 0.025 };
                uutModel.Accuracy2 = new PressureAccuracy { Type = uutProfile.GetAccuracyTypeList()[0], FSPercent = 0.025 };
            }

            // Applied to cached and new models alike, so the current global default service
            // condition replaces whatever a cached model held.
            uutModel.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            return uutModel;
        }

        /// <summary>
        /// 计算压力调节阀的分辨率
        /// </summary>
        public override double GetResolution()
        {
            // Derives Resolution2 from the second range's span and Accuracy2.FSPercent through the
            // dial-gauge helper. A missing accuracy, a NaN percentage, a null range or an empty
            // end returns NaN at once, without calling the base. Otherwise a NaN from the helper
            // leaves Resolution2 untouched, and the value returned is the base class's resolution,
            // not Resolution2.
            if (this.Accuracy2 == null)
                return double.NaN;
            if (double.IsNaN(this.Accuracy2.FSPercent) || this.Range2 == null || this.Range2.Up.IsEmpty() || this.Range2.Down.IsEmpty())
                return double.NaN;

            double resolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(Range2.Up.P - Range2.Down.P), this.Accuracy2.FSPercent);
            if (!double.IsNaN(resolution))
                Resolution2 = resolution;

            return base.GetResolution();
        }

        /// <summary>
        /// 获得压力调节阀标准器的量程单位
        /// 当为低压调节阀时，返回低压调节阀的量程单位
        /// 当为高压调节阀时，返回高压调节阀的量程单位
        /// 判断是输入压力还是输出压力添加低压调节阀
        /// </summary>
        public override string GetMeasureRangeUnit()
        {
            // When IsLow is true, the unit of the inherited Range is reported; otherwise the unit
            // of Range2 is. A null or empty range gives an empty string.
            if (IsLow)
                return this.Range == null || this.Range.IsEmpty() ? string.Empty : this.Range.Unit.Name;
            else
                return this.Range2 == null || this.Range2.IsEmpty() ? string.Empty : this.Range2.Unit.Name;
        }

        /// <summary>
        /// 获取标压力调节阀标准器的允许误差
        /// </summary>
        /// <param name="isHigh"></param>
        /// <returns></returns>
        public double GetInnerDeviceTolerance(bool isHigh)
        {
            // Full-span allowed error of one range: isHigh picks Range with Accuracy, otherwise
            // Range2 with Accuracy2, and the accuracy type is not consulted. With the
            // CreateInstance defaults, true gives 25 × 0.025 × 0.01 = 0.00625 MPa and false gives
            // 0.000625 MPa.
            if (isHigh)
            {
                double range = Math.Abs(this.Range.Up.P - this.Range.Down.P);
                return range * Accuracy.FSPercent * 0.01;
            }
            else
            {
                double range = Math.Abs(this.Range2.Up.P - this.Range2.Down.P);
                return range * Accuracy2.FSPercent * 0.01;
            }
        }
        #endregion

        public bool IgnoreLowPressureGauge()
        {
            // Null counts as false, the same rule ConvertToUUT applies through GetValueOrDefault.
            return IsIgnoreLowPressureGauge.HasValue && IsIgnoreLowPressureGauge.Value;
        }

        public double GetRatedInletPressure()
        {
            // Yields 0 when there is no high-gauge info to read a rated pressure from.
            return ExtendInfo?.HighGaugeInfo?.RatedPressure ?? 0;
        }

        public double GetRatedOutletPressure()
        {
            // Yields 0 when there is no low-gauge info to read a rated pressure from.
            return ExtendInfo?.LowGaugeInfo?.RatedPressure ?? 0;
        }
    }
}
