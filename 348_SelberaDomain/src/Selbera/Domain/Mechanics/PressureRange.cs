using System;

namespace Selbera.Domain.Mechanics
{
    /// <summary>
    /// A pressure range: lower and upper bound in one pressure unit.
    /// </summary>
    [Serializable]
    public class PressureRange : PhysicalQuantityRange
    {
        public PressureRange()
        {
        }

        public PressureRange(double lower, double upper, Unit unit)
            : base(lower, upper, unit)
        {
        }

        public PressureRange(Pressure lower, Pressure upper)
            : base(lower, upper)
        {
        }

        public static PressureRange Empty
        {
            get { return new PressureRange(double.NaN, double.NaN, Unit.unknown); }
        }

        protected override PhysicalQuantity CreateQuantity(double value, Unit unit)
        {
            return new Pressure(value, unit);
        }

        protected override PhysicalQuantityRange CreateRange(double lower, double upper, Unit unit)
        {
            return new PressureRange(lower, upper, unit);
        }

        public new Pressure Lower
        {
            get { return (Pressure)base.Lower; }
        }

        public new Pressure Upper
        {
            get { return (Pressure)base.Upper; }
        }

        public new PressureRange ToUnit(Unit unit)
        {
            return (PressureRange)base.ToUnit(unit);
        }

        /// <summary>
        /// Reads a range from the texts of its two bounds, each a number followed by its unit
        /// ("0 kPa", "100kPa" or "100,kPa"); null when either bound cannot be read.
        /// </summary>
        public static PressureRange Parse(string lower, string upper)
        {
            Pressure l = Pressure.Parse(lower);
            Pressure u = Pressure.Parse(upper);
            if (l.IsEmpty() || u.IsEmpty())
                return null;
            return new PressureRange(l, u);
        }
    }
}
