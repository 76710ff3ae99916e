/*
 * Reads the latest environment record for a network device and maps its readings to temperature,
 * humidity and barometric pressure. The constructor sets the device ID and turns measurement-point
 * lookup off. Each of the three read methods does its own fetch through the base class, choosing
 * point or serial lookup, then orders the readings by ChannelIndex and picks the first of each
 * wanted TypeID. GetTHBPData gets all three values from one fetch, whereas calling the other two
 * methods separately fetches twice.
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
    public class A01THP : NetworkDeviceBase, ITHBPGauge
    {
        public A01THP()
        {
            _DeviceID = "ABox";
            _IsSupportMeasurementPoint = false;
        }

        /// <summary>
        /// The output starts as Pressure.Empty so it is defined even when no record or matching
        /// reading is returned.
        /// </summary>
        public bool GetBarometricPressure(out Pressure bp)
        {
            bp = Pressure.Empty;

            EnviromentResult result = null;

            // The point lookup is used only when points are supported and UsingPoint is non-empty;
            // otherwise the lookup goes through GetLastDataBySN.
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
                List<EnviromentData> list = result.Data.OrderBy(t => t.ChannelIndex).ToList();

                // Pressure comes from the lowest-channel reading with TypeID "3".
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
                List<EnviromentData> list = result.Data.OrderBy(t => t.ChannelIndex).ToList();
                // TypeID "2" and "10" both count as temperature; after the ordering, whichever has
                // the lower ChannelIndex wins.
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

            // True if either temperature or humidity was found.
            return !temperature.IsEmpty() || !humidity.IsEmpty();
        }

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

            // A null result, null Data or an empty list leaves all three outputs Empty, and the
            // method returns false.
            if (result?.Data?.Count > 0)
            {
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

                EnviromentData env = list.FirstOrDefault(t => t.TypeID == "3");
                if (env != null)
                {
                    bp = new Pressure(env.Value, Unit.Parse(env.UnitID));
                }
            }

            // This amounts to true when any one of the three values was found; for example, a
            // record with only pressure still returns true.
            return !(temperature.IsEmpty() && humidity.IsEmpty()) || !bp.IsEmpty();
        }

    }
}
