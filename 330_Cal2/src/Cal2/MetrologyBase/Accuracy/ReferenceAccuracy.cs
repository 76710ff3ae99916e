/*
 * Models pressure-gauge accuracy and tolerance data and turns it into display text.
 * ReferenceAccuracy and ReferenceAccuracyItem hold segment accuracy items alongside a parallel
 * list of expanded uncertainties, and GetUncertaintyString reads both lists by the same index.
 * They format this data either as a single summary or as one line per segment. ToleranceValue
 * keeps a lower/upper band in which NaN marks an unset bound; it rounds values through SetValue
 * and rebuilds its LowerString, UpperString and BindingString after each change, and IsPassed
 * checks a reading against that band. SegmentTolerance groups SegmentToleranceItem ranges and
 * compares two groups item by item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.Util;
using Selbera.Domain;

namespace Cal2.MetrologyBase.Accuracy
{



    /// <summary>
    /// 压力计准确度
    /// </summary>
    [Serializable]
    public class ReferenceAccuracyItem : Windows.Mvvm.SimpleViewModel
    {
        private string _ID;
        /// <summary>
        /// ID goes through SetPropertyValue; the other properties of this item assign their fields
        /// directly.
        /// </summary>
        public string ID
        {
            get { return _ID; }
            set { SetPropertyValue(ref _ID, value, () => ID); }
        }

        /// <summary>
        /// 检验范围
        /// </summary>
        public PressureRange InsRange
        {
            get { return _InsRange; }
            set { _InsRange = value; }
        }
        /// <summary>
        /// Defaults to PressureRange.Empty, so InsRange is not null unless a caller assigns null.
        /// </summary>
        private PressureRange _InsRange = PressureRange.Empty;

        /// <summary>
        /// 压力计准确度  分段准确度
        /// </summary>
        private ObservableCollection<SegmentAccuracyItem> _AccuracyItems;
        /// <summary>
        ///压力计准确度  分段准确度
        /// </summary>
        public ObservableCollection<SegmentAccuracyItem> AccuracyItems
        {
            // Has no default and stays null until assigned; GetString then returns an empty
            // string.
            get { return _AccuracyItems; }
            set { _AccuracyItems = value; }
        }

        /// <summary>
        /// 分段扩展不确定度
        /// </summary>
        private ObservableCollection<double> _UncertaintyItems;
        /// <summary>
        /// 分段扩展不确定度
        /// </summary>
        public ObservableCollection<double> UncertaintyItems
        {
            // Indexed in step with AccuracyItems: uncertainty i is shown with the range and unit
            // of accuracy item i.
            get { return _UncertaintyItems; }
            set { _UncertaintyItems = value; }
        }

        /// <summary>
        /// 显示几位小数
        /// </summary>
        private int _DisplayDigits;
        /// <summary>
        /// 显示几位小数
        /// </summary>
        public int DisplayDigits
        {
            get { return _DisplayDigits; }
            set { _DisplayDigits = value; }
        }

        //不确定度
        private Pressure _Uncertainty = Pressure.Empty;

        /// <summary>
        /// 不确定度
        /// </summary>
        public Pressure Uncertainty
        {
            get { return _Uncertainty; }
            set { _Uncertainty = value; }
        }


        /// <summary>
        /// Joins the ToString of each segment item, one per line; a null list gives "", and an
        /// empty list also gives "" because the loop never runs.
        /// </summary>
        public string GetString()
        {
            if (AccuracyItems == null) return "";
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < AccuracyItems.Count; i++)
            {
                // The last item is appended without AppendLine, so the text has no trailing line
                // break.
                if (i < AccuracyItems.Count - 1)
                {
                    sb.AppendLine(AccuracyItems[i].ToString());
                }
                else
                {
                    sb.Append(AccuracyItems[i].ToString());
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 获取显示的文字
        /// </summary>
        /// <returns></returns>
        public string GetUncertaintyString()
        {
            // A null list returns empty; otherwise AccuracyItems must hold at least as many items
            // as UncertaintyItems, since each line indexes both.
            if (UncertaintyItems == null)
            {
                return string.Empty;
            }
            //变为多行文本；

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < UncertaintyItems.Count; i++)
            {
                if (i < UncertaintyItems.Count - 1)
                {
                    sb.AppendLine(GetSegmentUncertaintyString(i));
                }
                else
                {
                    sb.Append(GetSegmentUncertaintyString(i));
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Formats one segment as "(min～max)unit : value". For example, RangeMin 0, RangeMax 10,
        /// Unit MPa and uncertainty 0.02 give "(0～10)MPa : " followed by the Pressure's own text
        /// for 0.02 MPa.
        /// </summary>
        private string GetSegmentUncertaintyString(int i)
        {
            return string.Format("({0}～{1}){2} : {3}", AccuracyItems[i].RangeMin, AccuracyItems[i].RangeMax, AccuracyItems[i].Unit, new Pressure(UncertaintyItems[i], AccuracyItems[i].Unit));
        }



        #region 构造函数


        /// <summary>
        /// Leaves AccuracyItems and UncertaintyItems null, so both string methods return empty
        /// until lists are assigned.
        /// </summary>
        public ReferenceAccuracyItem()
        {

        }
        #endregion
    }


    /// <summary>
    /// 压力计准确度
    /// </summary>
    [Serializable]
    public class ReferenceAccuracy : TechnicalIndicatorBase
    {
        /// <summary>
        /// Dom中的节点ID
        /// </summary>
        public const string XmlNodeID = "NUMERIC_DATA_LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY";

        #region IsMultiRange IsMultiRange属性
        /// <summary>
        /// 是否存在多量程 IsMultiRange属性
        /// </summary>
        private bool _IsMultiRange = false;
        /// <summary>
        /// 是否存在多量程 IsMultiRange属性
        /// </summary>
        public bool IsMultiRange
        {
            get { return _IsMultiRange; }
            // Raises change notification through SetPropertyValue, unlike InsRange, AccuracyItems
            // and UncertaintyItems below, which assign their fields directly.
            set { SetPropertyValue(ref _IsMultiRange, value, () => IsMultiRange); }
        }
        #endregion

        /// <summary>
        /// Starts as an empty collection, so RangeList is non-null unless a caller assigns null.
        /// </summary>
        private ObservableCollection<ReferenceAccuracyItem> _RangeList = new ObservableCollection<ReferenceAccuracyItem>();

        public ObservableCollection<ReferenceAccuracyItem> RangeList { get { return _RangeList; } set{ SetPropertyValue(ref  _RangeList , value , () => RangeList); } }


        /// <summary>
        /// 检验范围
        /// </summary>
        public PressureRange InsRange
        {
            get { return _InsRange; }
            set { _InsRange = value; }
        }
        private PressureRange _InsRange = PressureRange.Empty;

        /// <summary>
        /// 压力计准确度  分段准确度
        /// </summary>
        private ObservableCollection<SegmentAccuracyItem> _AccuracyItems;
        /// <summary>
        ///压力计准确度  分段准确度
        /// </summary>
        public ObservableCollection<SegmentAccuracyItem> AccuracyItems
        {
            get { return _AccuracyItems; }
            set { _AccuracyItems = value; }
        }

        /// <summary>
        /// 分段扩展不确定度
        /// </summary>
        private ObservableCollection<double> _UncertaintyItems;
        /// <summary>
        /// 分段扩展不确定度
        /// </summary>
        public ObservableCollection<double> UncertaintyItems
        {
            get { return _UncertaintyItems; }
            set { _UncertaintyItems = value; }
        }

        /// <summary>
        /// 显示几位小数
        /// </summary>
        private int _DisplayDigits;
        /// <summary>
        /// 显示几位小数
        /// </summary>
        public int DisplayDigits
        {
            get { return _DisplayDigits; }
            set { _DisplayDigits = value; }
        }

        //不确定度
        private Pressure _Uncertainty = Pressure.Empty;

        /// <summary>
        /// 不确定度
        /// </summary>
        public Pressure Uncertainty
        {
            get { return _Uncertainty; }
            set { _Uncertainty = value; }
        }


        /// <summary>
        /// 获取显示压力计准确度的文字
        /// </summary>
        /// <returns></returns>
        public string GetString()
        {
            // A null list yields ""; a single segment is summarised inline, and two or more
            // segments fall through to one ToString line each.
            if (AccuracyItems == null)
            {
                return "";
            }
            else if (AccuracyItems.Count == 1)
            {
                var item = AccuracyItems[0];
                // Each non-zero term becomes its number plus a suffix, and the terms are joined
                // with "+". For example, PercentReading 0.05, PercentRange 0 and FixedValue 0.1
                // with Unit kPa give "0.05% rdg+0.1 kPa".
                var c = new[]
                            {
                                new KeyValuePair<double, string>(item.PercentReading, "% rdg"),
                                new KeyValuePair<double, string>(item.PercentRange, "% FS"),
                                new KeyValuePair<double, string>(item.FixedValue, " " + item.Unit),
                            };
                var result = new List<string>();
                foreach (var item1 in c)
                {
                    // An exact zero means the term is absent; if all three terms are zero, the
                    // result is String.Empty.
                    if (item1.Key != 0)
                    {
                        result.Add(string.Format("{0}{1}", item1.Key, item1.Value));
                    }
                }
                if (result.Count > 0)
                {
                    return string.Join("+", result);
                }
                else
                {
                    return String.Empty;
                }
            }
            StringBuilder sb = new StringBuilder();
            // An empty list also ends up here and returns "", since Count 0 skips the single-item
            // branch and the loop.
            for (int i = 0; i < AccuracyItems.Count; i++)
            {
                if (i < AccuracyItems.Count - 1)
                {
                    sb.AppendLine(AccuracyItems[i].ToString());
                }
                else
                {
                    sb.Append(AccuracyItems[i].ToString());
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 获取显示的文字
        /// </summary>
        /// <returns></returns>
        public string GetUncertaintyString()
        {
            // Null or empty uncertainties return empty before list[0] is read, which would throw
            // on an empty list.
            if (UncertaintyItems == null || UncertaintyItems.Count == 0)
            {
                return string.Empty;
            }
            // Sorting a copy leaves UncertaintyItems in segment order for the per-line output;
            // after sorting, a first value equal to the last means every value is the same.
            List<double> list = UncertaintyItems.ToList();
            list.Sort();

            //只有一个量程
            if (list[0] == list[list.Count - 1])
            {
                // When all values match, only the first uncertainty is shown, with the first
                // accuracy item's unit. {0.2, 0.2} gives a single Pressure text, while {0.1, 0.3}
                // takes the multi-line branch; AccuracyItems needs at least one item.
                return new Pressure(UncertaintyItems[0], AccuracyItems[0].Unit).ToString();
            }
            else 
            {
                //变为多行文本；

                StringBuilder sb = new StringBuilder();
                // Lines follow the original order of UncertaintyItems, not the sorted copy, and
                // AccuracyItems must have at least as many items.
                for (int i = 0; i < UncertaintyItems.Count; i++)
                {
                    if (i < UncertaintyItems.Count - 1)
                    {
                        sb.AppendLine(GetSegmentUncertaintyString(i));
                    }
                    else
                    {
                        sb.Append(GetSegmentUncertaintyString(i));
                    }
                } 
                return sb.ToString();
            }
        }
        private string GetSegmentUncertaintyString(int i)
        {
            // Uses the same "(min～max)unit : value" layout as the per-segment line of
            // ReferenceAccuracyItem.
            return string.Format("({0}～{1}){2} : {3}", AccuracyItems[i].RangeMin, AccuracyItems[i].RangeMax, AccuracyItems[i].Unit, new Pressure(UncertaintyItems[i], AccuracyItems[i].Unit));
        }

    }

    /// <summary>
    /// 偏差容限值
    /// </summary>
    [Serializable]
    public class ToleranceValue : Windows.Mvvm.SimpleViewModel
    {
        /// <summary>
        /// Starts with both bounds NaN, so IsEmpty is true; DecimalDigits stays -1 until a SetValue
        /// call.
        /// </summary>
        public ToleranceValue()
        {
            _Lower = _Upper = double.NaN;
            _BindingString = string.Empty;
        }

        /// <summary>
        /// NaN marks an unset bound; IsPassed and SetBindingString treat a band with only one bound
        /// set as one-sided.
        /// </summary>
        private double _Lower = double.NaN;
        public double Lower
        {
            get { return _Lower; }
            // The strings are rebuilt after the new value is stored, so they reflect the current
            // Lower and Upper. SetValue writes the fields directly and then rebuilds, so its
            // strings are current.
            set
            {
                SetPropertyValue(ref _Lower, value, () => Lower);
                SetBindingString();
                
            }
        }

        /// <summary>
        /// Display text for the lower bound, rebuilt by SetBindingString; it is empty when Lower is
        /// NaN.
        /// </summary>
        private string _LowerString;
        public string LowerString
        {
            get { return _LowerString; }
            set { SetPropertyValue(ref _LowerString, value, () => LowerString); }
        }

        private double _Upper = double.NaN;
        public double Upper
        {
            get { return _Upper; }
            set
            {
                SetPropertyValue(ref _Upper, value, () => Upper);
                SetBindingString();
            }
        }

        private string _UpperString;
        public string UpperString
        {
            get { return _UpperString; }
            set { SetPropertyValue(ref _UpperString, value, () => UpperString); }
        }



        /// <summary>
        /// Combined display text: "±x" for a symmetric band, a single number when the bounds match
        /// or only one is set, and "lower~upper" otherwise.
        /// </summary>
        private string _BindingString;
        public string BindingString
        {
            get { return _BindingString; }
            set { SetPropertyValue(ref _BindingString, value, () => BindingString); }
        }

        /// <summary>
        /// 显示小数点位数
        /// </summary>
        private int _DecimalDigits = -1;
        /// <summary>
        /// 显示小数点位数
        /// </summary>
        public int DecimalDigits
        {
            get { return _DecimalDigits; }
            // Only SetValue and SetToleranceValue(double, int) change it; ClearValue keeps the
            // last value.
            private set { SetPropertyValue(ref _DecimalDigits, value,"DecimalDigits"); }
        }

        private void SetBindingString()
        {
            // All three strings are cleared first, so an empty band leaves them empty and a
            // one-sided band leaves the other side's string empty.
            LowerString = UpperString = BindingString 
                = string.Empty;
            if (IsEmpty()) return;
            if (Double.IsNaN(Upper))
            {
                LowerString = BindingString = Util.DecimalDigitsRound.TailComplementZeroToCertainDigits(Lower, DecimalDigits);
            }
            else if (Double.IsNaN(Lower))
            {
                UpperString = BindingString = Util.DecimalDigitsRound.TailComplementZeroToCertainDigits(Upper, DecimalDigits);
            }
            else
            {
                // A 1e-7 tolerance treats near-opposite bounds as symmetric. Lower -0.05 and Upper
                // 0.05 give LowerString and UpperString both formatted from 0.05, and
                // BindingString becomes "±" plus that text.
                if (Math.Abs(Lower + Upper) < 0.0000001)
                {
                    LowerString = UpperString = Util.DecimalDigitsRound.TailComplementZeroToCertainDigits(Math.Abs(Upper), DecimalDigits);
                    BindingString = "±" + UpperString;
                }
                else if (Math.Abs(Lower - Upper) < 0.0000001)
                {
                    // Equal bounds, as stored by the SetSingleToleranceValue overloads, show as a
                    // single number.
                    LowerString = UpperString = BindingString = Util.DecimalDigitsRound.TailComplementZeroToCertainDigits(Upper, DecimalDigits);
                }
                else
                {
                    // Any other pair shows as "lower~upper" in the stored order; for example,
                    // Lower 1 and Upper 3 give LowerString, "~" and then UpperString.
                    UpperString = Util.DecimalDigitsRound.TailComplementZeroToCertainDigits(Upper, DecimalDigits);
                    LowerString = Util.DecimalDigitsRound.TailComplementZeroToCertainDigits(Lower, DecimalDigits);
                    BindingString = LowerString + "~" + UpperString;
                }
            }
        }

        /// <summary>
        /// Stores the display digits and writes the fields directly, bypassing the Lower and Upper
        /// setters, then rebuilds the strings once. Values keep one digit more than DecimalDigits;
        /// for example, minDecimalDigits 2 rounds through RoundDouble with 3.
        /// </summary>
        private void SetValue(double lower, double upper, int minDecimalDigits)
        {
            DecimalDigits = minDecimalDigits;
            _Upper = DecimalDigitsRound.RoundDouble(upper, minDecimalDigits+1);//多取一位
            _Lower = DecimalDigitsRound.RoundDouble(lower, minDecimalDigits+1);//多取一位
            SetBindingString();
        }

        /// <summary>
        /// 设置容限值
        /// </summary>
        /// <param name="range"></param>
        /// <param name="minDecimalDigits"></param>
        public void SetToleranceValue(PhysicalQuantityRange range, int minDecimalDigits)
        {
            // A null or empty range clears the band; otherwise the range's lower and upper values
            // are stored as they are, signs included.
            if (range==null||range.IsEmpty())
            {
                ClearValue();
            }
            else
            SetValue(range.Lower.Value, range.Upper.Value, minDecimalDigits);

            
        }

        public void SetSingleToleranceValue(PhysicalQuantityRange range, int minDecimalDigits)
        {
            
                if (range == null || range.IsEmpty())
                {
                    ClearValue();
                }
                else
                {

                    // Folds the range into one magnitude: Upper 0.3 and Lower -0.5 give 0.5 for
                    // both bounds, which IsPassed then checks as |value| ≤ 0.5.
                    double maxStandardValue = Math.Abs(range.Upper.Value);
                    double maxDeviationValue = Math.Abs(range.Lower.Value);
                    double maxOfValue = Math.Max(maxStandardValue, maxDeviationValue);                 
                        SetValue(maxOfValue,maxOfValue, minDecimalDigits);
                }


        }

        /// <summary>
        /// The band from lower to upper, kept as computed (15 decimal digits, as its kin callers
        /// pass).
        /// </summary>
        public void SetSingleToleranceValue(double lower, double upper)
        {
            SetValue(lower, upper, 15);
        }

        /// <summary>
        /// Stores lower and upper in the order given, rounded to one digit more than
        /// minDecimalDigits.
        /// </summary>
        public void SetSingleToleranceValue(double lower, double upper, int minDecimalDigits)
        {
            SetValue(lower,upper, minDecimalDigits);
        }
        
        /// <summary>
        /// Builds a symmetric band: a value of -0.2 or 0.2 gives Lower -0.2 and Upper 0.2, shown as
        /// "±" plus the text for 0.2. NaN clears the band.
        /// </summary>
        public void SetToleranceValue(double value,int minDecimalDigits)
        {
            if (Double.IsNaN(value))
            {
                ClearValue();
            }
            else
            {
                DecimalDigits = minDecimalDigits;
                _Upper = Math.Abs(value);
                _Lower = -_Upper;
                SetValue(-Math.Abs(value), Math.Abs(value), minDecimalDigits);
            }
        }

        /// <summary>
        /// Stores |value| as both bounds, so -0.2 gives Lower = Upper = 0.2, and IsPassed compares
        /// absolute readings against 0.2.
        /// </summary>
        public void SetSingleToleranceValue(double value, int minDecimalDigits)
        {
            if (Double.IsNaN(value))
            {
                ClearValue();
            }
            else
                SetValue(Math.Abs(value),Math.Abs( value), minDecimalDigits);
        }


        /// <summary>
        /// 为当前的容限值的上下限添加偏差值
        /// </summary>
        /// <param name="value"></param>
        public void Add(double value)
        {
            // A NaN offset clears the whole band rather than leaving it unchanged.
            if (Double.IsNaN(value))
            {
                ClearValue();
            }
            else
            {
                // Widens both sides by |value| and keeps the current DecimalDigits; for example,
                // band -0.1~0.1 with Add(-0.02) becomes -0.12~0.12.
                double upper = _Upper + Math.Abs(value);
                double lower = _Lower - Math.Abs(value);
                SetValue(lower, upper, DecimalDigits);
            }
        }

        public void ClearValue()
        {
            // The chained assignment sets Upper first and then Lower; each setter rebuilds the
            // strings, which end empty because both bounds are NaN.
            Lower = Upper = double.NaN;
            BindingString = string.Empty;
        }

        /// <summary>
        /// 获取绝对值最大的数；
        /// </summary>
        /// <returns></returns>
        public double GetABSMaxValue()
        {
           // When only one bound is set, it is returned with its sign. With both set, the larger
           // magnitude is returned as a positive number; for example, -0.5 and 0.3 give 0.5.
           if (this.IsEmpty()) return double .NaN ;
           if (Double.IsNaN(Upper)) return Lower;
           if (Double.IsNaN(Lower)) return Upper;
           return Math.Abs(Upper) >= Math.Abs(Lower) ? Math.Abs(Upper) : Math.Abs(Lower);
            
        }

        /// <summary>
        /// 判断检测的值是否为合格
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool IsPassed(double value)
        {
            // An empty band fails every reading.
            if (this.IsEmpty()) return false;
            // For one-sided bands, only Lower set means value ≥ Lower passes, and only Upper set
            // means value ≤ Upper passes.
            if (Double.IsNaN(Upper))
                return Lower <= value;
            else if(Double.IsNaN(Lower))
                return Upper >= value;
            else
            {
                //如果两个相等，就用判断绝对值；否则判断两边是否在范围内
                if(Math.Abs(Lower -Upper) < 0.0000001 )
                    return Math.Abs(value) <= Math.Abs(Upper);
                else
                {
                    // Bounds may be stored in either order, so they are sorted before the
                    // inclusive check; for example, Lower 3 and Upper 1 still accept 2.
                    double low = Lower > Upper ? Upper : Lower;
                    double upp = Lower > Upper ? Lower : Upper;
                    return low <= value && upp >= value;
                }
            }

        }

        /// <summary>
        /// 是否为空
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
           // Empty only when both bounds are NaN; a single NaN bound is a one-sided band.
           return  Double.IsNaN(Lower) && Double.IsNaN(Upper);
        }
    }


    /// <summary>
    /// 分段偏差容限值
    /// </summary>
    [Serializable]
    public  class SegmentTolerance
    {     

        /// <summary>
        /// 分段准确度的集合
        /// </summary>
        private ObservableCollection<SegmentToleranceItem> _ToleranceItems;
        /// <summary>
        /// 分段准确度的集合
        /// </summary>
        public ObservableCollection<SegmentToleranceItem> ToleranceItems
        {
            get { return _ToleranceItems; }
            set { _ToleranceItems = value; }
        }

        public SegmentTolerance()
        {
            // Starts with an empty list, so ToString and VerticalToString return "" until items
            // are added; both need ToleranceItems to be non-null.
            _ToleranceItems = new ObservableCollection<SegmentToleranceItem>();
        }

        /// <summary>
        /// Recomputed from the current items on every read, one item per line.
        /// </summary>
        public string BindingString
        {
            get {
                return this.VerticalToString();
            }
        }

        public static bool operator ==(SegmentTolerance p1, SegmentTolerance p2)
        {
            // Casting to object compares references, so these null checks do not call this
            // operator again.
            if ((object)p1 != null && (object)p2 != null)
            {
                // Two null lists are equal; one null list and one non-null list are not.
                if (p1.ToleranceItems == null && p2.ToleranceItems == null)
                    return true;
                if (p1.ToleranceItems != null && p2.ToleranceItems != null)
                {
                    if (p1.ToleranceItems.Count != p2.ToleranceItems.Count)
                        return false;
                    // Compares items by index, so the same items in a different order are unequal;
                    // all four fields must match.
                    for (int i = 0; i < p1.ToleranceItems.Count; i++)
                    {
                        if (p1.ToleranceItems[i].Tolerance != p2.ToleranceItems[i].Tolerance
                            || p1.ToleranceItems[i].RangeMax != p2.ToleranceItems[i].RangeMax
                            || p1.ToleranceItems[i].RangeMin != p2.ToleranceItems[i].RangeMin
                            || p1.ToleranceItems[i].Unit != p2.ToleranceItems[i].Unit)
                            return false;
                    }
                    return true;
                }
                return false;
            }
            else if ((object)p1 == null && (object)p2 == null)
                return true;
            return false;
            
        }
        public static bool operator !=(SegmentTolerance p1, SegmentTolerance p2)
        {
            // Delegates to ==, so null handling is the same as there.
            if (p1 == p2)
            {
                return false;
            }
            return true;
        }
        public override bool Equals(object obj)
        {
            // Objects that are not a SegmentTolerance, including null, are never equal.
            if (obj is SegmentTolerance)
            {
                SegmentTolerance p1 = (SegmentTolerance)obj;
                return p1 == this;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        public override string ToString()
        {
            string str = string.Empty;
            foreach (SegmentToleranceItem item in ToleranceItems)
            {
                // Each item is followed by "; ", including the last one, giving for example
                // "(0～10)MPa : 0.02MPa; ".
                str += item.ToString() + "; ";
            }
            return str;
        }

        public string VerticalToString()
        {
            string str = string.Empty;
            foreach (SegmentToleranceItem item in ToleranceItems)
            {
                str += item.ToString() + "\n";
            }
            // Drops the "\n" after the last item; an empty list stays "".
            if (str.Length > 0)
                str = str.Remove(str.Length - 1, 1);
            return str;
        }
    }
    #region 检验偏差容限值详细数据
    /// <summary>
    /// 分段偏差容限值子项
    /// </summary>
    [Serializable]
    public class SegmentToleranceItem
    {
        public double RangeMin { get; set; }

        public double RangeMax { get; set; }

        public string Unit { get; set; }
        /// <summary>
        /// 最大偏差值
        /// </summary>
        public double Tolerance { get; set; }

        public SegmentToleranceItem(double rangeMin, double rangeMax, string unit, double tolerance)
        {
            RangeMin = rangeMin;
            RangeMax = rangeMax;
            Unit = unit;
            Tolerance = tolerance;
        }
        public override string ToString()
        {
            // Produces "(min～max)unit : toleranceunit"; for example, 4, 20, mA and 0.1 give
            // "(4～20)mA : 0.1mA".
            return String.Format(string.Format("({0}～{1}){2} : {3}{4}", RangeMin, RangeMax, this.Unit, this.Tolerance, this.Unit));
        }

        public int CompareTo(object obj)
        {
            // Orders items by RangeMin only; a null argument or one of another type compares as
            // equal (0).
            SegmentToleranceItem item = obj as SegmentToleranceItem;
            if (item == null) return 0;
            return RangeMin.CompareTo(item.RangeMin);
        }
    }

    #endregion
}
