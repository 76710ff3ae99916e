using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;
using Xunit;

namespace Cal2.Tests.MetrologyBase
{
    public class UnitConversionTests
    {
        [Fact]
        public void TemperatureAndPressureConvertThroughTheirBaseUnits()
        {
            // Unit.Parse(1001) is how the drivers name degrees Celsius.
            Temperature boiling = new Temperature(100, Unit.Parse(1001));

            Assert.Equal(212, boiling.ToUnit(TemperatureUnit.F).Value, 9);
            Assert.Equal(373.15, boiling.ToUnit(TemperatureUnit.K).Value, 9);
            // A span converts without the offset: 10 K of difference is 18 °F.
            Assert.Equal(18, new Temperature(10, TemperatureUnit.K).ToUnit_Span(TemperatureUnit.F).Value, 9);

            Pressure atmosphere = new Pressure(101.325, PressureUnit.Parse("kpa"));
            Assert.Equal(14.6959488, atmosphere.ToUnit(PressureUnit.psi).Value, 6);
            Assert.Equal(1.01325, atmosphere.ToUnit(PressureUnit.bar).Value, 9);
            Assert.True(atmosphere == new Pressure(760, PressureUnit.torr));

            // A unit of another quantity does not convert: the result is empty.
            Assert.True(boiling.ToUnit(PressureUnit.kPa).IsEmpty());
            Assert.False(UnitConverter.HasBridge(TemperatureUnit.C, PressureUnit.kPa));
        }

        [Fact]
        public void TheFlowmetersFieldbusCodesResolveToFlowUnitsThatConvert()
        {
            // FlowMeterSignalType's output list names its units by these codes (1349 m3/h, 1332 lb/h).
            Assert.Equal(1000.0 / 60.0, UnitConverter.Transfer(1.0, Unit.Parse(1349), VolFlowUnit.L_min), 9);
            Assert.Equal(0.45359237, UnitConverter.Transfer(1.0, Unit.Parse(1332), Unit.Parse(1324)), 9);
            // A mass flow does not convert into a volume flow.
            Assert.False(UnitConverter.HasBridge(VolFlowUnit.kg_h, VolFlowUnit.L_min));
        }
    }
}
