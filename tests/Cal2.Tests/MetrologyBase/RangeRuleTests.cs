using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;
using Xunit;

namespace Cal2.Tests.MetrologyBase
{
    public class RangeRuleTests
    {
        [Fact]
        public void RangeContainsItsBoundsAndConvertsOtherUnits()
        {
            TemperatureRange range = new TemperatureRange(-40, 660, TemperatureUnit.C);

            Assert.True(range.Contains(new Temperature(-40, TemperatureUnit.C)));
            Assert.True(range.Contains(new Temperature(660, TemperatureUnit.C)));
            Assert.False(range.Contains(new Temperature(660.01, TemperatureUnit.C)));
            // 233.15 K is -40 °C, the lower bound; 1221 °F is about 660.6 °C, above the upper one.
            Assert.True(range.Contains(new Temperature(233.15, TemperatureUnit.K)));
            Assert.False(range.Contains(new Temperature(1221, TemperatureUnit.F)));
            Assert.Equal(700, range.GetSpan(), 9);

            // Bounds in two pressure units end up in the lower bound's unit.
            PressureRange pressure = new PressureRange(new Pressure(0, PressureUnit.kPa), new Pressure(1, PressureUnit.MPa));
            Assert.Equal(PressureUnit.kPa, pressure.Unit);
            Assert.Equal(1000, pressure.UpperValue, 9);
            Assert.False(pressure.Contains(new Temperature(20, TemperatureUnit.C)));
            Assert.True(PressureRange.Empty.IsEmpty());
        }
    }
}
