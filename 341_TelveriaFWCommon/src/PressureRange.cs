/*
 * Pairs a Min and Max with a unit name PUnit and a UnitIndex; the fields are public and unchecked,
 * so Min may exceed Max.
 */
namespace Telveria.FW.Common
{
    public struct PressureRange
    {
        public double Min;
        public double Max;
        public string PUnit;
        public int UnitIndex;
        public PressureRange(double min, double max, string unit)
        {
            Min = min;
            Max = max;
            PUnit = unit;
            // The three-argument form always sets UnitIndex to 0.
            UnitIndex = 0;
        }

        public PressureRange(double min, double max, string unit, int unitIndex)
        {
            Min = min;
            Max = max;
            PUnit = unit;
            UnitIndex = unitIndex;
        }
    }
}
