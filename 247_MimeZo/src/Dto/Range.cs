/*
 * Represents a measuring range as nullable lower and upper bounds plus a unit, built on
 * SimpleViewModel. The setters ignore null bounds and a null or empty unit, so each part can be
 * changed once set but never cleared. IsEmpty calls a range unusable when any part is missing or a
 * bound is NaN. ToString and Equals are built on the same three values.
 */
using Cal2.Windows.Mvvm;

namespace MimeZo.Dto
{
    /// <summary>
    /// 量程
    /// </summary>
    public class Range : SimpleViewModel
    {
        /// <summary>
        /// 量程的上限
        /// </summary>
        public double? RangeUp
        {
            get { return _RangeUp; }
            set
            {
                if (value.HasValue)
                {
                    _RangeUp = value;
                    RaisePropertyChanged("RangeUp");
                }
            }
        }
        private double? _RangeUp;

        /// <summary>
        /// 量程的下限
        /// </summary>
        public double? RangeDown
        {
            get { return _RangeDown; }
            set
            {
                if (value.HasValue)
                {
                    _RangeDown = value;
                    RaisePropertyChanged("RangeDown");
                }
            }
        }
        private double? _RangeDown;

        /// <summary>
        /// 单位
        /// </summary>
        public string RangeUnit
        {
            get { return _RangeUnit; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _RangeUnit = value;
                    RaisePropertyChanged("RangeUnit");
                }
            }
        }
        private string _RangeUnit;

        public Range()
        {
        }

        /// <summary>
        /// The parameters come in down, up order. A NaN bound is accepted here and only shows up
        /// through IsEmpty. An empty unit leaves RangeUnit null, which also makes the range empty.
        /// </summary>
        public Range(double down, double up, string unit)
        {
            this.RangeUp = up;
            this.RangeDown = down;
            this.RangeUnit = unit;
        }

        /// <summary>
        /// 判断是否为空
        /// </summary>
        /// <returns>如果为空，则返回true</returns>
        public bool IsEmpty()
        {
            // Example: bounds 0 and 100 with unit MPa are not empty; the same range with a NaN
            // upper bound, or with no unit, is empty.
            return !RangeUp.HasValue || !RangeDown.HasValue || string.IsNullOrEmpty(RangeUnit) || double.IsNaN(RangeUp.Value) || double.IsNaN(RangeDown.Value);
        }

        public override string ToString()
        {
            if (IsEmpty()) return "/";
            // Example: down 0, up 100, unit MPa gives "(0~100)MPa", while an empty range gives
            // "/".
            return string.Format("({0}~{1}){2}", RangeDown, RangeUp, RangeUnit);
        }

        public override bool Equals(object obj)
        {
            var range = obj as Range;
            if (range == null)
            {
                return false;
            }

            // Nullable bounds compare with lifted ==, so two null bounds count as equal. The unit
            // comparison is an ordinal string equality.
            return this.RangeUp == range.RangeUp
                && this.RangeDown == range.RangeDown
                && this.RangeUnit == range.RangeUnit;
        }

        public override int GetHashCode()
        {
            // XOR of the parts' hashes keeps equal ranges hashing alike. Because XOR ignores
            // order, bounds 0~100 and 100~0 with the same unit produce the same hash.
            int iValue = 0;
            if (this.RangeUp.HasValue)
            {
                iValue ^= this.RangeUp.GetHashCode();
            }
            if (this.RangeDown.HasValue)
            {
                iValue ^= this.RangeDown.GetHashCode();
            }
            if (this.RangeUnit != null)
            {
                iValue ^= this.RangeUnit.GetHashCode();
            }
            return iValue;
        }
    }
}
