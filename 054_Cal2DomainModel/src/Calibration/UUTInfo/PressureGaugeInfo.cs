/*
 * Holds the settings of a pressure gauge under test (sensor type, range, accuracy, resolution,
 * stop pin) as change-notifying properties, and maps them from and to the UUT entity. ParseUUT
 * reads the entity into the properties, whose setters keep the AccuracyStr and ResolutionStr
 * display text in step. ConvertToUUT writes the properties back after the base class has filled
 * its part. GetTolerance turns the accuracy type into an absolute tolerance in range units,
 * handling ASME grade bands and custom segments by the position of the reference value.
 * GetTolerancePercent and GetResolution build on the same range span.
 */
using System;
using System.Linq;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.DomainModel.TestConfiguration;
using ASMEGrade = Selbera.ACal.Dto.Data.ASMEGrade;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    [Serializable()]
    public class PressureGaugeInfo : UUTBaseInfo
    {
        /// <summary>
        /// Gauge sensor type stays the default until ParseUUT or a caller sets another.
        /// </summary>
        private PressureSensorType _SensorType = PressureSensorType.G;
        private bool _StopPin;
        private PressureRange _Range;
        private PressureAccuracy _Accuracy;
        private double _Resolution;
        private string _AccuracyStr;
        private string _ResolutionStr;
        private double _EstimatedAccuracy;
        private PressureAccuracy _OriginalAccuracy = null;
        private PressureAccuracy _OriginalAccuracy2 = null;

        /// <summary>
        /// 指出是否須在訊號輸入終止時停止校正點計時
        /// </summary>
        public bool StopPin { get { return _StopPin; } set { this.SetPropertyValue(ref _StopPin, value, "StopPin"); } }


        public PressureSensorType SensorType
        {
            get { return _SensorType; }
            set
            {
                this.SetPropertyValue(ref _SensorType, value, "SensorType", true);
            }
        }

        public PressureRange Range
        {
            get { return _Range; }
            set
            {
                this.SetPropertyValue(ref _Range, value, "Range");
                // AutoReadingValueUnit is read from the unit of Range, so its change is raised
                // whenever Range is replaced.
                this.RaisePropertyChanged(() => this.AutoReadingValueUnit);
            }
        }

        public PressureAccuracy Accuracy
        {
            get { return _Accuracy; }
            set
            {
                SetPropertyValue(ref _Accuracy, value, "Accuracy");
                // AccuracyStr depends only on whether FSPercent is a number, whatever the accuracy
                // Type is; a null accuracy or a NaN percent leaves it empty.
                if (value != null)
                {
                    if (Double.IsNaN(value.FSPercent))
                        AccuracyStr = "";
                    else
                    {
                        AccuracyStr = value.ToString();
                    }
                }
                else
                    AccuracyStr = "";
            }
        }



        public PressureAccuracy OriginalAccuracy
        {
            get
            {
                return _OriginalAccuracy;
            }
            set
            {
                SetPropertyValue(ref _OriginalAccuracy, value, "OriginalAccuracy");
                // Same rule as the Accuracy setter, feeding OriginalAccuracyStr.
                if (value != null)
                {
                    if (Double.IsNaN(value.FSPercent))
                        OriginalAccuracyStr = "";
                    else
                    {
                        OriginalAccuracyStr = value.ToString();
                    }
                }
                else
                    OriginalAccuracyStr = "";
            }
        }

        public PressureAccuracy OriginalAccuracy2
        {
            get
            {
                return _OriginalAccuracy2;
            }
            set
            {
                SetPropertyValue(ref _OriginalAccuracy2, value, "OriginalAccuracy2");
                // Same rule as the Accuracy setter, feeding OriginalAccuracy2Str.
                if (value != null)
                {
                    if (Double.IsNaN(value.FSPercent))
                        OriginalAccuracy2Str = "";
                    else
                    {
                        OriginalAccuracy2Str = value.ToString();
                    }
                }
                else
                    OriginalAccuracy2Str = "";
            }
        }




        /// <usage>
        /// 解析度以Unit命名, Pressure需要額外對應
        /// 比流量多對應範圍的下限與上限
        /// 壓力目前單位有魚另外存, 需要特別回傳這資訊, 父類無法精準得到此值
        /// </usage>
        public virtual double Resolution
        {
            get { return _Resolution; }
            set
            {
                if (Double.IsNaN(value))
                {
                    ResolutionStr = "";
                }
                else
                {
                    // The unit text is taken from Range at the moment of setting, e.g. 0.1
                    // followed by the range unit's text. With no Range or unit only the number
                    // remains, and a later Range change does not rewrite this text.
                    ResolutionStr = string.Format("{0}{1}", value.ToString(), Range?.Unit?.ToString());
                }
                // ResolutionStr is updated before the value itself, so listeners to Resolution
                // already see the matching text.
                SetPropertyValue(ref _Resolution, value, "Resolution");
            }
        }

        #region IUUTGaugeInfo Implements

        /// <summary>
        /// List畫面使用
        /// </summary>
        public override string UUTRangeStr
        {
            get
            {
                // Empty when Range is null, which can happen after the UUT constructor if the
                // record has no LRV/URV.
                return Range?.ToString() ?? string.Empty;
            }
        }

        public override string AccuracyStr
        {
            get
            {
                return _AccuracyStr;
            }
            set
            {
                SetPropertyValue(ref _AccuracyStr, value, "AccuracyStr");
            }
        }

        public override string ResolutionStr
        {
            get
            {
                return _ResolutionStr;
            }
            set
            {
                SetPropertyValue(ref _ResolutionStr, value, "ResolutionStr");
            }
        }


        /// <summary>
        /// Pressure 暫不實作, 因為目前也沒有畫面需求 
        /// </summary>
        public double EstimatedAccuracy { get { return _EstimatedAccuracy; } set { SetPropertyValue(ref _EstimatedAccuracy, value, "EstimatedAccuracy"); } }

        public override string AutoReadingValueUnit
        {
            // Null when Range or its unit is null.
            get { return Range?.Unit?.ToString(); }
        }
#endregion


        #region Constructor
        /// <summary>
        /// Assigning through the setters rather than the fields also sets AccuracyStr, so a
        /// default-built instance starts with a non-null Range and Accuracy.
        /// </summary>
        public PressureGaugeInfo()
        {
            this.Range = PressureRange.Empty;
            this.Accuracy = new PressureAccuracy();
        }
        public PressureGaugeInfo(UUT uut) : base(uut)
        {

        }
        #endregion


        public override void ParseUUT(UUT uut)
        {
            // The base entity fields are parsed first, then the pressure-specific ones.
            base.ParseUUT(uut);
            this.SensorType = uut.PressureSensorType;

            // A null Shotpin counts as false.
            this.StopPin = uut.Shotpin.HasValue ? uut.Shotpin.Value : false;
            // Range is replaced only when both bounds exist; otherwise the earlier Range stays,
            // which may be Empty or null.
            if (uut.InputSignalLRV != null && uut.InputSignalURV != null)
            {
                this.Range = new PressureRange((double)uut.InputSignalLRV, (double)uut.InputSignalURV, uut.InputSignalUnit);
            }

            // Accuracy is always rebuilt. A null ToleranceSpan becomes NaN, which leaves
            // AccuracyStr empty through the setter.
            this.Accuracy = new PressureAccuracy()
            {
                Type = uut.SelectedToleranceType,
                FSPercent = uut.ToleranceSpan == null ? double.NaN : (double)uut.ToleranceSpan,
                Grade = uut.ASMEGrade,
                SegmentAccuracy = uut.SegmentAccuracy,
                RangeUnit = uut.InputSignalUnit
            };

            // A null Resolution keeps the current value and its text.
            if (uut.Resolution != null)
                this.Resolution = (double)uut.Resolution;
        }

        /// <summary>
        /// 轉換成 UUT
        /// </summary>
        /// <returns></returns>
        public override UUT ConvertToUUT()
        {
            // The base call prepares this.UUT, which is then filled field by field and returned.
            base.ConvertToUUT();

            this.UUT.Shotpin = this.StopPin;
            this.UUT.InputSignalTypeID = SignalType.ElectricSignal.ID;

            // Bounds are written only for a non-null, non-empty range, and the unit stored is the
            // lower bound's unit.
            if (this.Range != null && !this.Range.IsEmpty())
            {
                this.UUT.InputSignalLRV = this.Range.Down.P;
                this.UUT.InputSignalURV = this.Range.Up.P;
                this.UUT.InputSignalUnit = this.Range.Down.SUnit;
                this.UUT.InputSignalString = this.Range.ToString();
            }
            this.UUT.PressureSensorType = this.SensorType;

            if (this.Accuracy != null)
            {
                // The accuracy type decides which tolerance field carries the value.
                // VerificationLevel, FullSpan (also marked "%FS") and FixedValue store FSPercent,
                // Grade stores the grade ID, and any other type stores a binary-serialized
                // SegmentAccuracy.
                this.UUT.ToleranceType = Accuracy.Type.TypeID;
                if (this.Accuracy.Type == AccuracyType.VerificationLevel || this.Accuracy.Type == AccuracyType.FullSpan)
                {
                    this.UUT.ToleranceSpan = this.Accuracy.FSPercent;
                    if (this.Accuracy.Type == AccuracyType.FullSpan)
                        this.UUT.ToleranceUnit = "%FS";
                }
                else if (this.Accuracy.Type == AccuracyType.Grade)
                {
                    this.UUT.ToleranceReading = Accuracy.Grade.TypeID;
                }
                else if (this.Accuracy.Type == AccuracyType.FixedValue)
                {
                    this.UUT.ToleranceSpan = this.Accuracy.FSPercent;
                }
                else
                {
                    // Nothing is stored when the serializer yields no stream.
                    using (System.IO.MemoryStream ms = SerializerFactory.BinarySerialize(this.Accuracy.SegmentAccuracy))
                    {
                        if (ms != null)
                            this.UUT.ToleranceCustomData = ms.GetBuffer();
                    }
                }
            }

            this.UUT.Resolution = this.Resolution;


            return this.UUT;
        }

        /// <summary>
        /// The gauge's tolerance, taken at the top of its range (for span-based accuracy the same
        /// at every point); the slew rate of the test programs is derived from it.
        /// </summary>
        public double GetTolerance()
        {
            // Range must be non-null; both arguments are its upper bound.
            return GetTolerance(this.Range.Up.P, this.Range.Up.P);
        }

        /// <summary>
        /// 取得點的準度
        /// </summary>
        /// <param name="setPoint"></param>
        /// <param name="refValue"></param>
        /// <returns></returns>
        public virtual double GetTolerance(double setPoint, double refValue)
        {
            // NaN is the result for any accuracy type or grade not handled below. The value
            // depends on the accuracy, the range span and, for grades 4 to 6 and Custom, on
            // refValue.
            double tolerance = double.NaN;
            if (this.Accuracy.Type == AccuracyType.VerificationLevel)
            {
                // This is a percent of span: with range 0 to 100 and FSPercent 0.25, 100 × 0.25 ×
                // 0.01 = 0.25.
                return Math.Abs(this.Range.Up.P - this.Range.Down.P) * this.Accuracy.FSPercent * 0.01;
            }
            else if (this.Accuracy.Type == AccuracyType.FullSpan)
            {
                // Same formula as VerificationLevel.
                return Math.Abs(this.Range.Up.P - this.Range.Down.P) * this.Accuracy.FSPercent * 0.01;
            }
            else if (this.Accuracy.Type == AccuracyType.Grade)
            {
                // Grades 0 to 3 and grade 7 are fixed percentages of span (0.1, 0.25, 0.5, 1 and
                // 5). Grades 4 to 6 pass their three band percentages to GetASMEGreadTolerance.
                switch (this.Accuracy.Grade.TypeID)
                {
                    case (byte)ASMEGrade.Grade0:
                        tolerance = Math.Abs(this.Range.Up.P - this.Range.Down.P) * 0.1 * 0.01;
                        break;
                    case (byte)ASMEGrade.Grade1:
                        tolerance = Math.Abs(this.Range.Up.P - this.Range.Down.P) * 0.25 * 0.01;
                        break;
                    case (byte)ASMEGrade.Grade2:
                        tolerance = Math.Abs(this.Range.Up.P - this.Range.Down.P) * 0.5 * 0.01;
                        break;
                    case (byte)ASMEGrade.Grade3:
                        tolerance = Math.Abs(this.Range.Up.P - this.Range.Down.P) * 1 * 0.01;
                        break;
                    case (byte)ASMEGrade.Grade4:
                        tolerance = GetASMEGreadTolerance(refValue, 2, 1, 2);
                        break;
                    case (byte)ASMEGrade.Grade5:
                        tolerance = GetASMEGreadTolerance(refValue, 3, 2, 3);
                        break;
                    case (byte)ASMEGrade.Grade6:
                        tolerance = GetASMEGreadTolerance(refValue, 4, 3, 4);
                        break;
                    case (byte)ASMEGrade.Grade7:
                        tolerance = Math.Abs(this.Range.Up.P - this.Range.Down.P) * 5 * 0.01;
                        break;
                }
                return tolerance;
            }
            else if (this.Accuracy.Type == AccuracyType.Custom)
            {
                // SegmentAccuracy must be non-null here. A segment matches when refValue lies in
                // [RangeMin, RangeMax), or equals the last listed segment's RangeMax so that the
                // top end is included. A later match overwrites an earlier one.
                for (int i = 0; i < this.Accuracy.SegmentAccuracy.AccuracyItems.Count; i++)
                {
                    // Example: range 0 to 100 and segment 0 to 50 with PercentReading 0.1,
                    // PercentRange 0.05 and FixedValue 0.01; refValue 40 gives 40 × 0.001 + 100 ×
                    // 0.0005 + 0.01 = 0.1.
                    if (refValue >= this.Accuracy.SegmentAccuracy.AccuracyItems[i].RangeMin
                        && (refValue < this.Accuracy.SegmentAccuracy.AccuracyItems[i].RangeMax
                        || refValue == this.Accuracy.SegmentAccuracy.AccuracyItems[this.Accuracy.SegmentAccuracy.AccuracyItems.Count - 1].RangeMax))
                    {
                        // As in the fallback below, a matched segment adds its FixedValue.
                        tolerance = Math.Abs(refValue) * this.Accuracy.SegmentAccuracy.AccuracyItems[i].PercentReading * 0.01
                            + Math.Abs(this.Range.Up.P - this.Range.Down.P) * this.Accuracy.SegmentAccuracy.AccuracyItems[i].PercentRange * 0.01
                            + this.Accuracy.SegmentAccuracy.AccuracyItems[i].FixedValue;
                    }
                }
                // Only a refValue below every segment or above every segment gets a fallback,
                // taken from the segment with the lowest RangeMin or the highest RangeMax. A value
                // in a gap between segments stays NaN.
                if (double.IsNaN(tolerance))
                {
                    // FirstOrDefault on an empty list returns null, the comparisons below are then
                    // false, and the tolerance stays NaN.
                    if (refValue < this.Accuracy.SegmentAccuracy.AccuracyItems.OrderBy((t) => t.RangeMin).FirstOrDefault()?.RangeMin)
                    {
                        var item = this.Accuracy.SegmentAccuracy.AccuracyItems.OrderBy((t) => t.RangeMin).FirstOrDefault();
                        if (item != null)
                            tolerance = Math.Abs(refValue) * item.PercentReading * 0.01 + Math.Abs(this.Range.Up.P - this.Range.Down.P) * item.PercentRange * 0.01 + item.FixedValue;
                    }
                    else if (refValue > this.Accuracy.SegmentAccuracy.AccuracyItems.OrderByDescending((t) => t.RangeMax).FirstOrDefault()?.RangeMax)
                    {
                        var item = this.Accuracy.SegmentAccuracy.AccuracyItems.OrderByDescending((t) => t.RangeMax).FirstOrDefault();
                        if (item != null)
                            tolerance = Math.Abs(refValue) * item.PercentReading * 0.01 + Math.Abs(this.Range.Up.P - this.Range.Down.P) * item.PercentRange * 0.01 + item.FixedValue;
                    }
                }
                return tolerance;
            }
            else if (this.Accuracy.Type == AccuracyType.FixedValue)
            {
                // FixedValue keeps an absolute tolerance in FSPercent and returns it unchanged.
                return this.Accuracy.FSPercent;
            }

            return tolerance;
        }

        #region 處理  Pressure CMC 的計算方式

        /// <summary>
        /// 計算ASME準度 (+-(設定點 or 量程)*準度) 
        /// </summary>
        /// <param name="refValue"></param>
        /// <param name="value25"></param>
        /// <param name="value50"></param>
        /// <param name="value75"></param>
        /// <returns></returns>
        private double GetASMEGreadTolerance(double refValue, double value25, double value50, double value75)
        {
            double tolerance = double.NaN;
            double rangeValue = Math.Abs(this.Range.Up.P - Range.Down.P);
            // Bands are measured from minValue in quarters of the span.
            double minValue = Range.Down.P;

            // For a negative-gauge range the bands run downward from the larger bound: minValue
            // becomes Up when Down is below it, and otherwise stays Down.
            if (this.Range.RangeType == PressureRangeType.NegativeGuage)
            {
                if (Range.Down.P < Range.Up.P)
                {
                    minValue = Range.Up.P;
                }
                // Example: range -100 to 0 with the grade 4 percentages (2, 1, 2). refValue -10
                // lies in the top quarter and gives 100 × 2 × 0.01 = 2; -50 gives 1; -90 gives 2.
                if (refValue <= minValue && refValue > minValue - rangeValue * 0.25)
                {
                    tolerance = rangeValue * value25 * 0.01;
                }
                else if (refValue <= minValue - rangeValue * 0.25 && refValue >= minValue - rangeValue * 0.75)
                {
                    tolerance = rangeValue * value50 * 0.01;
                }
                else
                {
                    // Anything beyond the middle band, including values outside the range, takes
                    // value75.
                    tolerance = rangeValue * value75 * 0.01;
                }
            }
            else
            {
                // Example: range 0 to 100 with the grade 5 percentages (3, 2, 3). refValue 10
                // gives 3, 50 gives 2 and 90 gives 3; the boundary value 25 belongs to the middle
                // band.
                if (refValue >= minValue && refValue < minValue + rangeValue * 0.25)
                {
                    tolerance = rangeValue * value25 * 0.01;
                }
                else if (refValue >= minValue + rangeValue * 0.25 && refValue <= minValue + rangeValue * 0.75)
                {
                    tolerance = rangeValue * value50 * 0.01;
                }
                else
                {
                    tolerance = rangeValue * value75 * 0.01;
                }
            }

            return tolerance;
        }

        /// <summary>
        /// 計算解析度
        /// </summary>
        /// <returns></returns>
        public virtual double GetResolution()
        {
            if (this.Accuracy == null) return double.NaN;

            // NaN comes back when the accuracy, FSPercent, Range or either bound is missing, and
            // Resolution is then left as it was.
            if (!(!double.IsNaN(this.Accuracy.FSPercent) && this.Range != null && !this.Range.Up.IsEmpty() && !this.Range.Down.IsEmpty())) return double.NaN;

            // The default resolution is looked up from the span and FSPercent. A numeric result is
            // also stored in Resolution, which refreshes ResolutionStr.
            double v = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(
                Math.Abs(this.Range.Up.P - this.Range.Down.P),
                this.Accuracy.FSPercent);
            if (!double.IsNaN(v)) this.Resolution = v;
            return v;
        }

        #endregion

        /// <summary>
        /// 取得準度百分比, 目前只提供給被測機Pressure, 不提供給量測機, Log, UUTInfo
        /// </summary>
        /// <param name="setPoint"></param>
        /// <param name="refValue"></param>
        /// <returns></returns>
        public virtual double GetTolerancePercent(double setPoint, double refValue)
        {
            // The absolute tolerance is expressed as a percent of span, e.g. 0.25 over a span of
            // 100 gives 0.25. A zero span yields NaN instead of dividing.
            double tolerance = this.GetTolerance(setPoint, refValue);

            //計算準度%
            double range = Math.Abs(this.Range.Up.P - this.Range.Down.P);

            double tolerancePercent = double.NaN;
            if (range != 0)
                tolerancePercent = (tolerance / range) * 100;

            return tolerancePercent;
        }

        /// <summary>
        /// 壓力位數規則  判斷參考值的位數，無條件進位後的位數若小於Range 的位數顯示兩位, 但若大於Range 的位數,則以大的位數顯示
        /// 後續可與 VolFlow GetDigit 整合, 提高可讀性. 此函式已棄用
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual double PressureRound(double value)
        {
            // Returns the value unrounded.
            return value;
        }

        /// <summary>
        /// 壓力位數規則  判斷參考值的位數，無條件進位後的位數若小於Range 的位數顯示兩位, 但若大於Range 的位數,則以大的位數顯示
        /// 後續可與 VolFlow GetDigit 整合提高可讀性. 此函式已棄用
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual string PressureRoundToString(double value)
        {
            // Uses default number formatting with no digit rule applied.
            return value.ToString();
        }

        /// <summary>
        /// 取得量測範圍的單位顯示
        /// </summary>
        /// <returns></returns>
        public override string GetMeasureRangeUnit()
        {
            // Empty for a null or empty range, otherwise the unit's Name.
            return this.Range == null || this.Range.IsEmpty() ? string.Empty : this.Range.Unit.Name;
        }
    }
}
