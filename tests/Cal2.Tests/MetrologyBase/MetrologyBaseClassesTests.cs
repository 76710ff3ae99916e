using System.Collections.Generic;
using Cal2.MetrologyBase;
using Xunit;

namespace Cal2.Tests.MetrologyBase
{
    /// <summary>
    /// Unit conversion and the range rule through Cal2.MetrologyBase's own classes (330): units as
    /// the program loads them from its unit table (each with its base unit and the coefficient
    /// that gives the base unit), UnitConverter, Pressure and PressureRange. With the database tests,
    /// which load the program's unit list, as the list is shared.
    /// </summary>
    [Collection("ModuleBase")]
    public class MetrologyBaseClassesTests
    {
        internal static Unit PressureUnitOf(long id, string name, string coefficient, Unit baseUnit)
        {
            Unit unit = new Unit()
            {
                UnitID = id,
                NewUnitID = id.ToString(),
                Type = "Pressure",
                Name = name,
                AliasName = "",
                Coefficient = coefficient,
                SupportConvert = 1,
            };
            unit.BaseUnit = baseUnit ?? unit;
            return unit;
        }

        private static List<Unit> LoadUnits()
        {
            Unit pa = PressureUnitOf(1, "Pa", "1", null);
            List<Unit> units = new List<Unit>()
            {
                pa,
                PressureUnitOf(2, "kPa", "1000", pa),
                PressureUnitOf(3, "bar", "100000", pa),
            };
            Unit.Initialize(units);
            return units;
        }

        [Fact]
        public void ConvertsThroughTheBaseUnit()
        {
            List<Unit> units = LoadUnits();
            Unit pa = units[0], kPa = units[1], bar = units[2];

            Assert.Equal(1.01325, UnitConverter.TransferUnit(101.325, kPa, bar), 9);
            Assert.Equal(101325, UnitConverter.TransferUnit(101.325, kPa, pa), 6);
            Assert.Equal(250, UnitConverter.TransferUnit(2.5, bar, kPa), 9);
            // The same unit gives the value back unchanged.
            Assert.Equal(42.5, UnitConverter.TransferUnit(42.5, kPa, kPa));
            // A unit that does not convert, or no unit, gives NaN.
            Unit fixedUnit = PressureUnitOf(4, "mmH2O", "9.80665", pa);
            fixedUnit.SupportConvert = 0;
            Assert.True(double.IsNaN(UnitConverter.TransferUnit(1.0, fixedUnit, pa)));
            Assert.True(double.IsNaN(UnitConverter.TransferUnit(1.0, null, pa)));
        }

        [Fact]
        public void RangeContainsItsBoundsAndValuesOfOtherUnits()
        {
            LoadUnits();
            PressureRange range = new PressureRange(0, 100, "kPa");

            Assert.Equal(100, range.GetSpan(), 9);
            Assert.True(range.Contains(new Pressure(0, "kPa")));
            Assert.True(range.Contains(new Pressure(100, "kPa")));
            Assert.False(range.Contains(new Pressure(100.001, "kPa")));
            // A pressure in another unit is converted to the range's unit first: 1 bar is 100 kPa.
            Assert.True(range.Contains(new Pressure(1, "bar")));
            Assert.False(range.Contains(new Pressure(1.1, "bar")));
            // The order of the ends does not matter.
            Assert.True(new PressureRange(100, 0, "kPa").Contains(new Pressure(50, "kPa")));
        }

        [Fact]
        public void RangeTextWithACommaDecimalMark()
        {
            LoadUnits();
            PressureRange range;

            Assert.True(PressureRange.TryParse("(0～1,6)kPa", out range));
            Assert.Equal(1.6, range.Up.P, 9);
        }
    }
}
