using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.Modules.TemperatureCalBase;
using TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// One collected reading of the temperature base (294's CollectionDataBase): the edited
    /// texts written back into a reading that was cleared.
    /// </summary>
    public class CollectionDataBaseTests
    {
        [Fact]
        public void EditedValuesOfAClearedReadingStayApart()
        {
            CollectionDataBase reading = new CollectionDataBase(3, 2, 1);
            reading.TemperatureValue = new Temperature(99.95, TemperatureUnit.C);
            reading.Clear();

            reading.ElectricalValueString = "4.096";
            reading.TemperatureValueString = "100.02";
            reading.AssignmentData();

            Assert.Equal(4.096, reading.ElectricalValue.Value);
            Assert.Equal(100.02, reading.TemperatureValue.Value);
        }
    }
}
