/*
 * Holds one calibration correction for a measured range as a bindable view model. It stores the
 * correction type, a range, an optional frequency band, the correction value, the coverage factor
 * K and the expanded uncertainty, split into reading, full-scale and fixed parts. Every setter
 * goes through SetPropertyValue from SimpleViewModel. Reading CorrectionValue forces its unit to
 * the unit of the range's lower bound. ToString and GetSummaryInfo build text lines from Range,
 * CorrectionValue and UncertaintyStr.
 */
using System;
using System.Text;


namespace Cal2.MetrologyBase
{
    /// <summary>
    /// 校准修正
    /// </summary>
    [Serializable]
    public class CorrectionBase : Cal2.Windows.Mvvm.SimpleViewModel
    {
        /// <summary>
        /// 空构造函数
        /// </summary>
        public CorrectionBase()
        {
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="type">修正类型</param>
        /// <param name="range">范围</param>
        /// <param name="correction">修正数值</param>
        /// <param name="k">k</param>
        /// <param name="u">扩展不确定度</param>
        public CorrectionBase(string id, CorrectionType type, PhysicalQuantityRange range, PhysicalQuantity correction,
            double k, double u)
        {
            // Assigns through the properties rather than the fields, so each value passes through
            // SetPropertyValue; PercentReading, PercentRange, FixedValue and Frequency keep their
            // defaults.
            this.CorrectionID = id;
            this.Type = type;
            this.Range = range;
            this.CorrectionValue = correction;
            this.K = k;
            this.Uncertainty = u; 
        }

        private string _CorrectionID;
        /// <summary>
        /// ID
        /// </summary>
        public string CorrectionID
        {
            get { return _CorrectionID; }
            set
            {
                SetPropertyValue(ref _CorrectionID, value, () => CorrectionID);
            }
        }

        private CorrectionType _Type;
        /// <summary>
        /// 修正类型。
        /// </summary>
        public CorrectionType Type
        {
            get { return _Type; }
            set
            {
                SetPropertyValue(ref _Type, value, () => Type);
            }
        }

        private PhysicalQuantityRange _Range;
        /// <summary>
        /// 范围
        /// </summary>
        public PhysicalQuantityRange Range
        {
            get { return _Range; }
            set
            {
                SetPropertyValue(ref _Range, value, () => Range);
            }
        }

        private PhysicalQuantityRange _Frequency;
        /// <summary>
        /// 频点。
        /// </summary>
        public PhysicalQuantityRange Frequency
        {
            get { return _Frequency; }
            set
            {
                SetPropertyValue(ref _Frequency, value, () => Frequency);
            }
        }

        private PhysicalQuantity _CorrectionValue;
        /// <summary>
        /// 修正数值
        /// </summary>
        public PhysicalQuantity CorrectionValue
        {
            get 
            {
                // Keeps the correction in the same unit as the range: each read overwrites the
                // stored value's Unit with Range.Lower.Unit. With no range, or no lower bound, the
                // unit is left as it is.
                if (_Range != null && _Range.Lower != null)
                {
                    if (_CorrectionValue != null)
                        _CorrectionValue.Unit = _Range.Lower.Unit;
                }
                
                return _CorrectionValue; 
            }
            set
            {
                SetPropertyValue(ref _CorrectionValue, value, () => CorrectionValue);
            }
        }

        private double _K;
        /// <summary>
        /// 覆盖因子
        /// </summary>
        public double K
        {
            get { return _K; }
            set
            {
                SetPropertyValue(ref _K, value, () => K);
            }
        }

        private double _Uncertainty;
        /// <summary>
        /// 扩展不确定度
        /// </summary>
        public double Uncertainty
        {
            get { return _Uncertainty; }
            set
            {
                SetPropertyValue(ref _Uncertainty, value, () => Uncertainty);
            }
        }

        /// <summary>
        /// Percent-of-reading part of the uncertainty; together with PercentRange and FixedValue it
        /// makes up UncertaintyStr.
        /// </summary>
        private double _PercentReading = 0.0;
        /// <summary>
        /// %RD
        /// </summary>
        public double PercentReading
        {
            get { return _PercentReading; }
            set { SetPropertyValue(ref _PercentReading, value, () => PercentReading); }
        }

        private double _PercentRange = 0.0;
        /// <summary>
        /// %FS
        /// </summary>
        public double PercentRange
        {
            get { return _PercentRange; }
            set { SetPropertyValue(ref _PercentRange, value, () => PercentRange); }
        }

        private double _FixedValue = 0.0;
        /// <summary>
        /// 固定值
        /// </summary>
        public double FixedValue
        {
            get { return _FixedValue; }
            set
            {
                // Setting the fixed part also overwrites Uncertainty with the same number, so
                // after this call Uncertainty holds the fixed part, whatever was set before.
                SetPropertyValue(ref _FixedValue, value, () => FixedValue);
                this.Uncertainty = value;
            }
        }

        /// <summary>
        /// 扩展不确定度
        /// </summary>
        public string UncertaintyStr
        {
            get
            {
                // Example: PercentReading 0.01, PercentRange 0.02, FixedValue 0.5 and a range unit
                // of kPa give "0.01%RD+0.02%FS+0.5kPa".
                return string.Format("{0}%RD+{1}%FS+{2}{3}", PercentReading.ToString(), PercentRange.ToString(), FixedValue.ToString(), this.Range.Unit);
            }
        }

        /// <summary>
        /// 重写ToString。返回类型用于提要日志，只选择部分数据类型显示。
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Joins the range text, the correction value and the uncertainty text with " : ";
            // Range and CorrectionValue must be set before calling.
            StringBuilder sb = new StringBuilder();
            sb.Append( Range.ToString() );
            sb.Append(" : ");
            sb.Append( CorrectionValue.Value.ToString() );
            sb.Append(" : ");
            sb.Append(UncertaintyStr);

            return sb.ToString();
        }

        /// <summary>
        /// 显示修正总摘要条目
        /// </summary>
        /// <returns></returns>
        public string GetSummaryInfo()
        {
            StringBuilder str = new StringBuilder();

            // Without a correction value the summary is an empty string; otherwise Range and both
            // bounds must be set. Example: a range of 0 to 100 in kPa with a correction of 0.2
            // gives "(0~100) kPa : 0.2 kPa".
            if (this != null && this.CorrectionValue != null)
            {
                /*范围*/
                str.Append(string.Format("({0}~{1}) {2} ", this.Range.Lower.Value, this.Range.Upper.Value, this.Range.Unit));
                /*修正值*/
                str.Append(string.Format( ": {0} {1}", this.CorrectionValue.Value, this.Range.Unit));
            }
            return str.ToString();
        }

        /// <summary>
        /// 修正是否有效。
        /// </summary>
        public bool IsValid()
        {
            // Valid when the lower bound does not exceed the upper, so equal bounds such as 5 to 5
            // count as valid; Range and both bounds must be non-null.
            return this.Range.Lower.Value <= this.Range.Upper.Value;
        }
    }
}
