using Cal2.MetrologyBase;
using Selbera.Domain.Mechanics;

namespace Cal2.Device.Base
{
    /// <summary>
    /// Converters between the Selbera and Cal2 unit and pressure types, matched by unit text rather
    /// than by any shared id.
    /// </summary>
    public static class Xmas11PhysicalQuantityExtensions
    {
        #region 物理量扩展
        /// <summary>
        /// Xmas11计量用物理量转换为ACal计量用物理量
        /// </summary>
        public static Cal2.MetrologyBase.Unit ToACal(this Selbera.Domain.Unit xmas11PhysicalQuantity)
        {
            Cal2.MetrologyBase.Unit acalPQ;
            string key = xmas11PhysicalQuantity.Display;
            Cal2.MetrologyBase.Unit un = Cal2.MetrologyBase.Unit.Empty;
            // Takes the first Cal2 unit whose IsEquals accepts the Selbera display text; if none
            // matches, Unit.Empty is returned rather than null.
            foreach (MetrologyBase.Unit p in Cal2.MetrologyBase.Unit.AllUnits)
                if (p.IsEquals(key))
                {
                    un = p;
                    break;
                }
            acalPQ = un;
            return acalPQ;
        }

        /// <summary>
        /// ACal计量用物理量转换为Xmas11计量用物理量
        /// </summary>
        public static Selbera.Domain.Unit ToSelbera(this Cal2.MetrologyBase.Unit acalPhysicalQuantity)
        {
            // Relies on the Cal2 unit's ToString text being a form that Selbera Unit.Parse accepts.
            Selbera.Domain.Unit result = Selbera.Domain.Unit.Parse(acalPhysicalQuantity.ToString());
            return result;
        }

        /// <summary>
        /// Xmas11压力计量用物理量转换为ACal计量用物理量
        /// </summary>
        public static MetrologyBase.Pressure ToACal(this Selbera.Domain.Mechanics.Pressure xmas11PhysicalQuantity)
        {
            MetrologyBase.Pressure acalPQ;
            // The unit travels as its text, so both libraries must spell the unit the same way.
            acalPQ = new MetrologyBase.Pressure(xmas11PhysicalQuantity.Value, xmas11PhysicalQuantity.Unit.ToString());
            return acalPQ;
        }

        /// <summary>
        /// ACal压力计量用物理量转换为Xmas11计量用物理量
        /// </summary>
        public static Selbera.Domain.Mechanics.Pressure ToSelbera(this MetrologyBase.Pressure acalPhysicalQuantity)
        {
            // Uses the P field as the value; the unit crosses over as its text, as in the reverse
            // direction.
            Selbera.Domain.Mechanics.Pressure result = Selbera.Domain.Mechanics.Pressure.Parse(acalPhysicalQuantity.P, acalPhysicalQuantity.Unit.ToString());
            return result;
        }


        /// <summary>
        /// Xmas11压力范围计量用物理量转换为ACal计量用物理量
        /// </summary>
        public static MetrologyBase.PressureRange ToACal(this Selbera.Domain.Mechanics.PressureRange xmas11PhysicalQuantity)
        {
            MetrologyBase.PressureRange acalPQ;
            // Lower and upper values are passed in that order, with the unit as its text.
            acalPQ = new MetrologyBase.PressureRange(xmas11PhysicalQuantity.LowerValue, xmas11PhysicalQuantity.UpperValue, xmas11PhysicalQuantity.Unit.ToString());
            return acalPQ;
        }


        /// <summary>
        /// ACal压力范围计量用物理量转换为Xmas11计量用物理量
        /// </summary>
        public static Selbera.Domain.Mechanics.PressureRange ToSelbera(this MetrologyBase.PressureRange acalPhysicalQuantity)
        {
            // Down and Up become lower and upper; the unit goes through ToSelbera above rather than
            // as raw text.
            Selbera.Domain.Mechanics.PressureRange result = new Selbera.Domain.Mechanics.PressureRange(acalPhysicalQuantity.Down.P, acalPhysicalQuantity.Up.P, acalPhysicalQuantity.Unit.ToSelbera());
            return result;
        }

        #endregion
    }
}
