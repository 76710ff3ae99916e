/*
 * The hysteresis test item for a thermohygrometer. It reports its kind as Hysterisis through the
 * protected TestItemType and holds separate point lists for temperature and humidity, with the
 * result items and status inherited.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto.Instruments.Thermohygrometers.Data;

namespace Selbera.ACal.Dto.Reports.Thermohygrometers
{
    public class HysteresisTestItemBase : ThermohygroDataTestItemBase
    {
        //温度测量结果
        private List<HysteresisPointData> _TemperatureSetPointDatas;
        //湿度测量结果
        private List<HysteresisPointData> _HumiditySetPointDatas;

        /// <summary>
        /// Overrides the base's None.
        /// </summary>
        protected override ThermohygrometerCalibrationItemType TestItemType
        {
            get
            {
                return ThermohygrometerCalibrationItemType.Hysterisis;
            }
        }

        /// <summary>
        /// Both lists start null, so they must be created before any points are added.
        /// </summary>
        public List<HysteresisPointData> TemperatureSetPointDatas
        {
            get
            {
                return _TemperatureSetPointDatas;
            }
            set
            {
                _TemperatureSetPointDatas = value;
            }
        }

        public List<HysteresisPointData> HumiditySetPointDatas
        {
            get
            {
                return _HumiditySetPointDatas;
            }
            set
            {
                _HumiditySetPointDatas = value;
            }
        }
    }
}
