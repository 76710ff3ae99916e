/*
 * Reads the latest environment record for a network device and maps it to temperature, humidity
 * and barometric pressure. The constructor sets the device ID and turns measurement-point lookup
 * on, and GetDelayInterval is overridden to return 3. Each read method fetches on its own: by
 * point when UsingPoint is set, otherwise through GetLastDataBySN. It then takes the first reading
 * of each wanted TypeID in the order returned. GetTHBPData fills all three outputs from a single
 * fetch.
 */
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Environment;
using Cal2.Device.NetworkEnvironmentDevicePlatform.Data;
using System.Collections.Generic;
using System.Linq;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;

namespace Cal2.Device.NetworkEnvironmentDevicePlatform
{
    public class A02THP : NetworkDeviceBase, ITHBPGauge
    {
        public A02THP()
        {
            _DeviceID = "AEM";
            _IsSupportMeasurementPoint = true;
        }

        public override int GetDelayInterval() => 3;

        /// <summary>
        /// Returns true only when a TypeID "3" reading was found; otherwise bp stays
        /// Pressure.Empty.
        /// </summary>
        public bool GetBarometricPressure(out Pressure bp)
        {
            bp = Pressure.Empty;

            EnviromentResult result = null;

            if (IsSupportMeasurementPoint && !string.IsNullOrEmpty(this.UsingPoint))
            {
                result = GetLastDataByPoint();
            }
            else
            {
                result = GetLastDataBySN();
            }

            // A null result, null Data or an empty list skips the lookup entirely.
            if (result?.Data?.Count > 0)
            {
                // There is no ChannelIndex ordering here, so if several readings share a TypeID,
                // the first in returned order is used.
                List<EnviromentData> list = result.Data;

                EnviromentData env = list.FirstOrDefault(t => t.TypeID == "3");
                if (env != null)
                {
                    bp = new Pressure(env.Value, Unit.Parse(env.UnitID));
                }
            }

            return !bp.IsEmpty();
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

            if (result?.Data?.Count > 0)
            {
                List<EnviromentData> list = result.Data;
                // Only TypeID "2" maps to temperature for this device.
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

            // True if either temperature or humidity was found.
            return !temperature.IsEmpty() || !humidity.IsEmpty();
        }

        /// <summary>
        /// Reads all three values from one fetch, so they come from the same result.
        /// </summary>
        public bool GetTHBPData(out Temperature temperature, out Humidity humidity, out Pressure bp)
        {
            temperature = Temperature.Empty;
            humidity = Humidity.Empty;
            bp = Pressure.Empty;

            EnviromentResult result = null;

            if (IsSupportMeasurementPoint && !string.IsNullOrEmpty(this.UsingPoint))
            {
                result = GetLastDataByPoint();
            }
            else
            {
                result = GetLastDataBySN();
            }

            // All three outputs stay Empty, and the method returns false, when no readings come
            // back.
            if (result?.Data?.Count > 0)
            {
                List<EnviromentData> list = result.Data;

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

                EnviromentData env = list.FirstOrDefault(t => t.TypeID == "3");
                if (env != null)
                {
                    bp = new Pressure(env.Value, Unit.Parse(env.UnitID));
                }
            }

            // True when any of the three values was found; for example, humidity alone is enough.
            return !(temperature.IsEmpty() && humidity.IsEmpty()) || !bp.IsEmpty();
        }
    }
}
