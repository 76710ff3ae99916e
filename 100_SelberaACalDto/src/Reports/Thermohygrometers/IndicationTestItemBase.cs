/*
 * The indication test item for a thermohygrometer. TestItemType reports Indicator, and the item
 * holds separate indication point lists for temperature and humidity alongside the inherited
 * result items.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto.Instruments.Thermohygrometers.Data;

namespace Selbera.ACal.Dto.Reports.Thermohygrometers
{
    public class IndicationTestItemBase : ThermohygroDataTestItemBase
    {
        //温度测量结果
        private List<IndicationPointData> _TemperatureSetPointDatas;
        //湿度测量结果
        private List<IndicationPointData> _HumiditySetPointDatas;

        protected override ThermohygrometerCalibrationItemType TestItemType
        {
            get
            {
                return ThermohygrometerCalibrationItemType.Indicator;
            }
        }

        /// <summary>
        /// Both lists start null and must be created before points are added. Nothing links the
        /// length of one list to the other.
        /// </summary>
        public List<IndicationPointData> TemperatureSetPointDatas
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

        public List<IndicationPointData> HumiditySetPointDatas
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
