/*
 * View model for a pressure range with a unit. Initialize sets both bounds and the unit in one
 * call, and IsValialRange reports whether they form a usable range.
 */
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel
{
    public class PressureRangeModel : SimpleViewModel
    {
        #region Private Fields
        private Unit _Unit;
        private double? _MinValue = null;
        private double? _MaxValue = null;

        #endregion

        #region Public Properties
        public double? MinValue
        {
            get { return _MinValue; }
            set { this.SetPropertyValue(ref _MinValue, value); }

        }
        public double? MaxValue
        {
            get { return _MaxValue; }
            set { this.SetPropertyValue(ref _MaxValue, value); }
        }
        public Unit Unit
        {
            get { return _Unit; }
            set { this.SetPropertyValue(ref _Unit, value); }
        }
        public void Initialize(Unit unit,  double? minValue = null,double? maxValue = null)
        {
            MinValue =  minValue;
            MaxValue = maxValue;
            Unit = unit;
        }
        public bool IsValialRange()
        {
            // Rejects a missing or NaN bound, and a null unit or one with an empty name, before
            // the bounds are compared.
            if (!MinValue.HasValue || double.IsNaN(MinValue.Value) || !MaxValue.HasValue || double.IsNaN(MaxValue.Value) || Unit == null || string.IsNullOrEmpty(Unit.Name))
            {
                return false;
            }
            // Bounds must be strictly increasing: 0 to 100 passes, while 5 to 5 and 10 to 2 fail.
            if (MinValue >= MaxValue)
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
