/*
 * Common base of the thermohygrometer test items. It adds one error-based result for temperature
 * and one for humidity to the check flag and status from TestItemBase, plus a kind that derived
 * items override.
 */
using Selbera.ACal.Dto.Instruments.Thermohygrometers.Data;
using Selbera.ACal.Dto.Reports.TestItem;

namespace Selbera.ACal.Dto.Reports.Thermohygrometers
{
    public class ThermohygroDataTestItemBase : TestItemBase
    {
        private TestResultItemWithError _TemperatureTestResult;
        private TestResultItemWithError _HumidityTestResult;

        /// <summary>
        /// 检定点类型
        /// </summary>
        protected virtual ThermohygrometerCalibrationItemType TestItemType
        {
            // None is the fallback for the base class itself. Because the property is protected,
            // Newtonsoft's default serialization does not write it.
            get
            {
                return ThermohygrometerCalibrationItemType.None;
            }
        }

        /// <summary>
        /// 温度试验结果
        /// </summary>
        public TestResultItemWithError TemperatureTestResult
        {
            get
            {
                return _TemperatureTestResult;
            }
            set
            {
                _TemperatureTestResult = value;
            }
        }

        /// <summary>
        /// 湿度试验结果
        /// </summary>
        public TestResultItemWithError HumidityTestResult
        {
            get
            {
                return _HumidityTestResult;
            }
            set
            {
                _HumidityTestResult = value;
            }
        }
    }
}
