/*
 * Converts a value between two units by multiplying by the source unit's Coefficient and dividing
 * by the target's. With coefficients "1000" and "100", a value of 5 becomes 5 × 1000 × 0.01 = 50.
 * Both overloads fill in NewUnitID and BaseUnit on the unit objects passed in, which changes those
 * objects for later callers. The double overload reports failure as NaN and the decimal overload
 * as 0.
 */
using System;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;

namespace Cal2.MetrologyBase
{
    public class UnitConverter
    {
        public static double TransferUnit(double gValue, Unit currentUnit, Unit targetUnit)
        {
            if (currentUnit == null || targetUnit == null)
                return double.NaN;

            if (currentUnit.SupportConvert == 0 || targetUnit.SupportConvert == 0)
                return double.NaN;

            if (String.IsNullOrEmpty(currentUnit.NewUnitID) && currentUnit.UnitID > 0)
                currentUnit.NewUnitID = currentUnit.UnitID.ToString();
            if (String.IsNullOrEmpty(targetUnit.NewUnitID) && targetUnit.UnitID > 0)
                targetUnit.NewUnitID = targetUnit.UnitID.ToString();
            // Units sharing a NewUnitID return the value unchanged, skipping the coefficient
            // lookups.
            if (currentUnit.NewUnitID == targetUnit.NewUnitID)
                return gValue;

            double result = 0;

            try
            {
                // Convert.ToDecimal throws for NaN, infinities and values beyond decimal's range,
                // and the catch turns that into NaN.
                decimal currentValue = Convert.ToDecimal(gValue);
                result = (double)(currentValue * ToBaseUnit(currentUnit) * ToTargetUnit(targetUnit));
            }
            catch
            {
                result = double.NaN;
            }

            return result;
        }

        public static decimal TransferUnit(decimal gValue, Unit currentUnit, Unit targetUnit)
        {
            if (currentUnit == null || targetUnit == null)
                return 0;

            if (currentUnit.SupportConvert == 0 || targetUnit.SupportConvert == 0)
                return 0;

            if (String.IsNullOrEmpty(currentUnit.NewUnitID) && currentUnit.UnitID > 0)
                currentUnit.NewUnitID = currentUnit.UnitID.ToString();
            if (String.IsNullOrEmpty(targetUnit.NewUnitID) && targetUnit.UnitID > 0)
                targetUnit.NewUnitID = targetUnit.UnitID.ToString();
            if (currentUnit.NewUnitID == targetUnit.NewUnitID)
                return gValue;

            decimal result = 0;

            try
            {
                result = gValue * ToBaseUnit(currentUnit) * ToTargetUnit(targetUnit);
            }
            catch
            {
                result = 0;
            }

            return result;
        }

        private static decimal ToBaseUnit(Unit currentUnit)
        {
            // A unit without a BaseUnit borrows one from the registry entry of the same name. A
            // unit still without one is treated as the base, with factor 1, whatever its
            // Coefficient.
            if (currentUnit.BaseUnit == null)
            {
                var unit = Unit.GetUnit(currentUnit.Name);
                if (unit != null)
                    currentUnit.BaseUnit = unit.BaseUnit;
            }
            if (currentUnit.BaseUnit == null)
                return 1;

            decimal result;
            if (DataConverter.ICStringToDecimal(currentUnit.Coefficient, out result))
                return result;
            else
                return 1;
        }

        private static decimal ToTargetUnit(Unit currentUnit)
        {
            if (currentUnit.BaseUnit == null)
            {
                var unit = Unit.GetUnit(currentUnit.Name);
                if (unit != null)
                    currentUnit.BaseUnit = unit.BaseUnit;
            }
            if (currentUnit.BaseUnit == null)
                return 1;

            decimal result;
            if (!DataConverter.ICStringToDecimal(currentUnit.Coefficient, out result))
                result = 1;
            // A Coefficient of "0" makes this division throw DivideByZeroException, which the
            // callers catch and report as NaN or 0. When ICStringToDecimal reports failure, the
            // factor is 1.
            return 1 / result;
        }
    }
}
