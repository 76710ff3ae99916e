using System;

namespace Selbera.Domain
{
    /// <summary>
    /// Converts values between units of one quantity, through the base unit both refer to.
    /// </summary>
    public class UnitConverter
    {
        /// <summary>
        /// The value in the target unit; NaN when the units share no base unit (or the value is
        /// not a finite number).
        /// </summary>
        public static double Transfer(double value, Unit currentUnit, Unit targetUnit)
        {
            if (currentUnit == targetUnit)
                return value;
            if (double.IsNaN(value) || double.IsInfinity(value) || !HasBridge(currentUnit, targetUnit))
                return double.NaN;
            EquivalentAlgorithm current = currentUnit.Equivalence.EquivalentToBase();
            EquivalentAlgorithm target = targetUnit.Equivalence.EquivalentToBase();
            try
            {
                return (double)((((decimal)value - current.B) * target.K / current.K) + target.B);
            }
            catch (OverflowException)
            {
                return ((value - (double)current.B) * (double)target.K / (double)current.K) + (double)target.B;
            }
        }

        public static decimal Transfer(decimal value, Unit currentUnit, Unit targetUnit)
        {
            if (currentUnit == targetUnit)
                return value;
            if (!HasBridge(currentUnit, targetUnit))
                return decimal.Zero;
            EquivalentAlgorithm current = currentUnit.Equivalence.EquivalentToBase();
            EquivalentAlgorithm target = targetUnit.Equivalence.EquivalentToBase();
            return ((value - current.B) * target.K / current.K) + target.B;
        }

        /// <summary>
        /// Converts a difference (a span, a tolerance, a rate): the offsets drop out, so 1 K of span
        /// is 1 ℃ and 1.8 ℉.
        /// </summary>
        public static double Transfer_Span(double value, Unit currentUnit, Unit targetUnit)
        {
            if (currentUnit == targetUnit)
                return value;
            if (double.IsNaN(value) || double.IsInfinity(value) || !HasBridge(currentUnit, targetUnit))
                return double.NaN;
            EquivalentAlgorithm current = currentUnit.Equivalence.EquivalentToBase();
            EquivalentAlgorithm target = targetUnit.Equivalence.EquivalentToBase();
            try
            {
                return (double)((decimal)value * target.K / current.K);
            }
            catch (OverflowException)
            {
                return value * (double)target.K / (double)current.K;
            }
        }

        /// <summary>
        /// True when both units lead to the same base unit (so one converts into the other).
        /// Empty units convert into nothing.
        /// </summary>
        public static bool HasBridge(Unit currentUnit, Unit targetUnit)
        {
            if (Unit.IsEmpty(currentUnit) || Unit.IsEmpty(targetUnit))
                return false;
            if (currentUnit == targetUnit)
                return true;
            if (currentUnit.Equivalence == null || targetUnit.Equivalence == null)
                return false;
            return currentUnit.Equivalence.GetBaseID() == targetUnit.Equivalence.GetBaseID();
        }
    }
}
