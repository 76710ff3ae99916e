using System.Reflection;
using Cal2.Device.T01;
using Cal2.MetrologyBase.TechnicalIndicator;
using Selbera.Domain.Thermology;
using Xunit;
using TemperatureSensorInfo = Cal2.Device.Base.TemperatureSensorInfo;
using TemperatureSensorInfoData = Selbera.Comm.Devices.TCB_P.TemperatureSensorInfoData;

namespace Cal2.Tests.Devices
{
    /// <summary>
    /// The T01 dry-well adapters hand reference sensors to the device as sensor records and read
    /// them back from it.
    /// </summary>
    public class T01SensorConversionTests
    {
        public T01SensorConversionTests()
        {
            ProgramConfigFiles.EnsureSerialPortDefaults();
        }

        [Fact]
        public void SensorWithAFahrenheitRangeComesBackWithTheSameRange()
        {
            TemperatureSensorInfo sensor = new TemperatureSensorInfo();
            sensor.Name = "PT100 reference";
            sensor.SerialNumber = "R-001";
            // -40 to 572 °F is -40 to 300 °C.
            sensor.TechnicalIndicator = new RTDTechnicalIndicator { Range = new Cal2.MetrologyBase.Temperatures.TemperatureRange(-40, 572, TemperatureUnit.F) };

            // The adapter converts the sensor this way when it sends it to the device.
            MethodInfo toDevice = typeof(T01Base).GetMethod("ConvertSensorInfo", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(TemperatureSensorInfo) }, null);
            TemperatureSensorInfoData data = (TemperatureSensorInfoData)toDevice.Invoke(new ConST660S(), new object[] { sensor });

            TemperatureSensorInfo back = T01Base.ConvertSensorInfo(data.Base64Data);

            Assert.Equal(-40, back.TechnicalIndicator.Range.ToOtherUnit(TemperatureUnit.C).Lower.Value, 6);
            Assert.Equal(300, back.TechnicalIndicator.Range.ToOtherUnit(TemperatureUnit.C).Upper.Value, 6);
        }
    }
}
