/*
 * Reads the latest environment record for a network device and maps it to temperature and
 * humidity. The constructor sets the device ID and turns measurement-point lookup off. The read
 * method fetches through the base class and picks readings by TypeID.
 */
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Environment;
using Cal2.Device.NetworkEnvironmentDevicePlatform.Data;
using System.Collections.Generic;
using System.Linq;
using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Cal2.Device.NetworkEnvironmentDevicePlatform
{
    public class A01TH : NetworkDeviceBase, IHygrothermogroph
    {
        public A01TH()
        {
            _DeviceID = "ABox";
            _IsSupportMeasurementPoint = false;
        }

        public bool GetTemperatureHumidityData(out Temperature temperature, out Humidity humidity)
        {
            temperature = Temperature.Empty;
            humidity = Humidity.Empty;

            EnviromentResult result = null;

            if (IsSupportMeasurementPoint && !string.IsNullOrEmpty(this.UsingPoint))
            {
                result = GetLastDataByPoint();
            }
            else
            {
                result = GetLastDataBySN();
            }

            // A null result, null Data or an empty list skips parsing and leaves both outputs
            // Empty.
            if (result?.Data?.Count > 0)
            {
                // Ordering by ChannelIndex makes each FirstOrDefault take the lowest channel. For
                // example, a "10" reading on channel 0 wins over a "2" reading on channel 2.
                List<EnviromentData> list = result.Data.OrderBy(t => t.ChannelIndex).ToList();
                EnviromentData tem_enviromentData = list.FirstOrDefault(t => t.TypeID == "2" || t.TypeID=="10");
                if (tem_enviromentData != null)
                {
                    temperature = new Temperature(tem_enviromentData.Value, Unit.Parse(tem_enviromentData.UnitID));
                }

                EnviromentData humi_enviromentData = list.FirstOrDefault(t => t.TypeID == "11");
                if (humi_enviromentData != null)
                {
                    humidity = new Humidity(humi_enviromentData.Value, Unit.Parse(humi_enviromentData.UnitID));
                }
            }

            // True if either value was found, so callers must still check each output for IsEmpty.
            return !temperature.IsEmpty() || !humidity.IsEmpty();
        }

    }
}
