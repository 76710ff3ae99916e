/*
 * Reads the latest environment record for a network device and maps it to temperature and
 * humidity. The constructor sets the device ID and turns measurement-point lookup on, and
 * GetDelayInterval is overridden to return 3.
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
    public class A02TH : NetworkDeviceBase, IHygrothermogroph
    {
        public A02TH()
        {
            _DeviceID = "AEM";
            _IsSupportMeasurementPoint = true;
        }

        public override int GetDelayInterval() => 3;

        public bool GetTemperatureHumidityData(out Temperature temperature, out Humidity humidity)
        {
            temperature = Temperature.Empty;
            humidity = Humidity.Empty;

            EnviromentResult result = null;

            // With points turned on, the point lookup is used whenever UsingPoint is set; an empty
            // UsingPoint falls back to GetLastDataBySN.
            if (IsSupportMeasurementPoint && !string.IsNullOrEmpty(this.UsingPoint))
            {
                result = GetLastDataByPoint();
            }
            else
            {
                result = GetLastDataBySN();
            }

            if (result?.Data?.Count > 0)
            {
                // Readings are used unsorted, in the order returned, so FirstOrDefault takes the
                // first matching entry in that order.
                List<EnviromentData> list = result.Data;
                // Only TypeID "2" counts as temperature here.
                EnviromentData tem_enviromentData = list.FirstOrDefault(t => t.TypeID == "2");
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

            // True if either value was found.
            return !temperature.IsEmpty() || !humidity.IsEmpty();
        }
    }
}
