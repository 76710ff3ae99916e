/*
 * Holds an electric quantity with its unit, either as a number or as text; a NaN Value marks the
 * text form, and equality, printing and emptiness all branch on that marker.
 */
namespace Cal2.MetrologyBase
{
    public class ElectricValue : MeasureValue.MeasureValueBase
    {
        public double Value { get; set; }
        public string SValue { get; set; }
        public string Unit { get; set; }
        public override bool Equals(object obj)
        {
            var e = obj as ElectricValue;
            if (e == null) return false;
            // A numeric value compares only Value and Unit, and SValue is ignored.
            if (!double.IsNaN(Value)) return e.Value == Value && e.Unit == Unit;
            return e.SValue == SValue && e.Unit == Unit;

        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        public ElectricValue() { }
        public ElectricValue(double e, string unit)
        {
            Value = e; Unit = unit;
        }
        public ElectricValue(string e, string unit)
        {
            Value = double.NaN;
            SValue = e;
            Unit = unit;
        }
        public override string ToString()
        {
            // Number and unit are joined without a space, so 5 and V print as 5V.
            return double.IsNaN(Value) ? SValue + Unit : (Value + Unit) ;
        }
        public bool IsEmpty()
        {
            return double.IsNaN(Value) || string.IsNullOrEmpty(Unit);
        }
    }

}
