using System.Linq;
using TemperatureSensorConversion.Conversion;
using Xunit;

namespace Cal2.Tests.TemperatureSensorConversion
{
    /// <summary>
    /// The temperature sensor conversion tool (210): a type K thermocouple chosen from the tool's
    /// sensor list, a temperature turned into its emf against a reference junction, and the emf
    /// turned back.
    /// </summary>
    public class IndustrySensorConversionTests
    {
        [Fact]
        public void TypeKThermocoupleAt100CelsiusAgainstA20CelsiusJunction()
        {
            var conversion = new IndustrySensorConversion();
            conversion.SensorType = conversion.SensorTypeList.Single(s => s.Name == "K");
            Assert.False(conversion.IsRTD);
            Assert.Equal("mV", conversion.ElectricUnitString);
            // The tool starts on the first unit of its list, the kelvin.
            conversion.TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit.C;

            conversion.T = 100;
            conversion.RefT = 20;
            Assert.True(conversion.T2E());
            // ITS-90 reference table: 4.096 mV at 100 °C, 0.798 mV at 20 °C.
            Assert.Equal(4.096 - 0.798, conversion.E, 3);

            conversion.T = 0;
            Assert.True(conversion.E2T());
            Assert.Equal(100, conversion.T, 2);
        }
    }
}
