using System.Linq;
using TemperatureSensorConversion.Conversion;
using Xunit;

namespace Cal2.Tests.TemperatureSensorConversion
{
    /// <summary>
    /// The temperature sensor conversion tool (210) on a reference sensor: the type S
    /// thermocouple, a temperature turned into its emf against a reference junction.
    /// </summary>
    public class ReferenceSensorConversionTests
    {
        [Fact]
        public void TypeSThermocoupleFailsWhenItsJunctionIsOutOfRange()
        {
            var conversion = new ReferenceSensorConversion();
            conversion.SensorType = conversion.SensorTypeList.Single(s => s.Name == "S");
            Assert.False(conversion.IsRTD);
            conversion.TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit.C;

            conversion.T = 100;
            conversion.RefT = 20;
            Assert.True(conversion.T2E());
            double e = conversion.E;

            // Type S is defined from -50 °C only: a junction at -100 °C has no emf.
            conversion.RefT = -100;
            Assert.False(conversion.T2E());
            Assert.Equal(e, conversion.E);
        }
    }
}
