/*
 * The repeatability test item for a thermohygrometer. TestItemType reports Repeatability, and
 * temperature and humidity each get their own list of repeatability points on top of the inherited
 * result items and status.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto.Instruments.Thermohygrometers.Data;

namespace Selbera.ACal.Dto.Reports.Thermohygrometers
{
    public class RepeatabilityTestItemBase : ThermohygroDataTestItemBase
    {
        /// <summary>
        /// Both lists stay null until they are assigned.
        /// </summary>
        private List<RepeatabilityPointData> _TemperatureSetPointDatas;
        private List<RepeatabilityPointData> _HumiditySetPointDatas;

        /// <summary>
        /// The kind is fixed by the class and has no setter.
        /// </summary>
        protected override ThermohygrometerCalibrationItemType TestItemType
        {
            get
            {
                return ThermohygrometerCalibrationItemType.Repeatability;
            }
        }

        public List<RepeatabilityPointData> TemperatureSetPointDatas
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

        public List<RepeatabilityPointData> HumiditySetPointDatas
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
