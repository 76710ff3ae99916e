/*
 * View model holding one pressure reading and its unit. Initialize sets both, and IsValialRange
 * checks that a usable value and a named unit are present.
 */
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel
{
    public class PressureValueModel : SimpleViewModel
    {
        #region Private Fields
        private Unit _Unit;
        private double? _Value = null;

        #endregion

        #region Public Properties
        public double? Value
        {
            get { return _Value; }
            set { this.SetPropertyValue(ref _Value, value); }
        }

        public Unit Unit
        {
            get { return _Unit; }
            set { this.SetPropertyValue(ref _Unit, value); }
        }
        public void Initialize(Unit unit, double? value = null)
        {
            Value = value;
            Unit = unit;
        }
        public bool IsValialRange()
        {
            // Fails for a null or NaN value and for a null or unnamed unit; any other number,
            // infinity included, passes, since no bounds are checked.
            if (!Value.HasValue || double.IsNaN(Value.Value) || Unit == null || string.IsNullOrEmpty(Unit.Name))
            {
                return false;
            }

            return true;
        }

        #endregion

    }

}
