/*
 * Carries one set of thermohygrometer readings (temperature, humidity and dew point), each as a
 * SetPointDataValue, plus slots for their ESV-converted forms. User input arrives through each
 * value's BindingString. AssignmentData parses that input into Value, and ValidData then checks
 * that the values a point type requires are not NaN. Initial sets all three raw readings to one
 * number. Every property setter goes through SetPropertyValue.
 */
using System;

using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;

namespace Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer
{
    /// <summary>
    /// 溫濕度讀值資料
    /// </summary>
    [Serializable]
    public class ThermohygrometerSetointValue : SimpleViewModel
    {
        #region Properties

        /// <summary>
        /// Temperature, humidity, converted humidity and dew point start as new instances, so they
        /// can be read right after construction.
        /// </summary>
        private Temperatures.SetPointDataValue _TemperatureValue = new Temperatures.SetPointDataValue();
        /// <summary>
        /// 現場測試器溫度讀值的資料
        /// </summary>
        public Temperatures.SetPointDataValue TemperatureValue
        {
            get { return _TemperatureValue; }
            set
            {
                SetPropertyValue(ref _TemperatureValue, value, () => TemperatureValue);
            }
        }

        /// <summary>
        /// This is the only slot that starts null, so code reading it must create it first, as the
        /// transmitter set-point data does before each conversion.
        /// </summary>
        private Temperatures.SetPointDataValue _TemperatureValueConverted;
        /// <summary>
        /// 現場測試器溫度ESV讀值的資料
        /// </summary>
        public Temperatures.SetPointDataValue TemperatureValueConverted
        {
            get { return _TemperatureValueConverted; }
            set
            {
                SetPropertyValue(ref _TemperatureValueConverted, value, () => TemperatureValueConverted);
            }
        }

        private Temperatures.SetPointDataValue _HumidityValue = new Temperatures.SetPointDataValue();
        /// <summary>
        /// 現場測試器溼度讀值的資料
        /// </summary>
        public Temperatures.SetPointDataValue HumidityValue
        {
            get { return _HumidityValue; }
            set
            {
                SetPropertyValue(ref _HumidityValue, value, () => HumidityValue);
            }
        }

        private Temperatures.SetPointDataValue _HumidityValueConverted = new Temperatures.SetPointDataValue();
        /// <summary>
        /// 現場測試器溼度讀值經ESV轉換的資料
        /// </summary>
        public Temperatures.SetPointDataValue HumidityValueConverted
        {
            get { return _HumidityValueConverted; }
            set
            {
                SetPropertyValue(ref _HumidityValueConverted, value, () => HumidityValueConverted);
            }
        }

        private Temperatures.SetPointDataValue _DewPointTemperature = new Temperatures.SetPointDataValue();
        /// <summary>
        /// 現場測試器露點溫度讀值的資料
        /// </summary>
        public Temperatures.SetPointDataValue DewPointTemperature
        {
            get { return _DewPointTemperature; }
            set
            {
                SetPropertyValue(ref _DewPointTemperature, value, () => DewPointTemperature);
            }
        }

        #endregion

        #region constructor

        public ThermohygrometerSetointValue()
        {
        }

        /// <summary>
        /// Writes the fields directly, so no property-change notification is raised during
        /// construction. HumidityValueConverted keeps its field-initializer instance and
        /// TemperatureValueConverted stays null.
        /// </summary>
        public ThermohygrometerSetointValue(double tValue, double hValue, double dValue)
        {
            _TemperatureValue = new Temperatures.SetPointDataValue(tValue);
            _HumidityValue = new Temperatures.SetPointDataValue(hValue);
            _DewPointTemperature = new Temperatures.SetPointDataValue(dValue);
        }
        #endregion

        #region Methods

        /// <summary>
        /// 儲存時要真正賦給value的值
        /// </summary>
        public void AssignmentData()
        {
            // Each reading is parsed on its own. Text that does not parse, including null or empty
            // text, becomes NaN rather than keeping the old Value. double.TryParse without a
            // format provider uses the current culture, so the accepted decimal separator follows
            // the machine's locale.
            double inputValue;
            // 賦值給Temperature
            if (double.TryParse(this.TemperatureValue.BindingString, out inputValue))
                this.TemperatureValue.Value = inputValue;
            else
                this.TemperatureValue.Value = double.NaN;

            // 賦值給Humidity
            if (double.TryParse(this.HumidityValue.BindingString, out inputValue))
                this.HumidityValue.Value = inputValue;
            else
                this.HumidityValue.Value = double.NaN;

            // 賦值給DewPointTemperature
            if (double.TryParse(this.DewPointTemperature.BindingString, out inputValue))
                this.DewPointTemperature.Value = inputValue;
            else
                this.DewPointTemperature.Value = double.NaN;
        }

        /// <summary>
        /// 檢測輸入的讀值是否有效
        /// </summary>
        /// <param name="pointType"></param>
        /// <returns></returns>
        public bool ValidData(Calibration.CalibrationPoint.ThermohygroCalibrationPointType pointType)
        {
            // Only the readings that a point type measures are required. For example, a NaN dew
            // point still passes on a humidity point, and a NaN temperature passes on a
            // single-humidity point.
            if (pointType == Calibration.CalibrationPoint.ThermohygroCalibrationPointType.SingleHumidityPoint)
            {
                if (double.IsNaN(this.HumidityValue.Value))
                {
                    return false;
                }
            }
            else if (pointType == Calibration.CalibrationPoint.ThermohygroCalibrationPointType.HumidityPoint)
            {
                if (double.IsNaN(TemperatureValue.Value))
                {
                    return false;
                }
                if (double.IsNaN(HumidityValue.Value))
                {
                    return false;
                }
            }
            else if (pointType == Calibration.CalibrationPoint.ThermohygroCalibrationPointType.TemperaturePoint)
            {
                if (double.IsNaN(TemperatureValue.Value))
                {
                    return false;
                }
            }
            else if (pointType == Calibration.CalibrationPoint.ThermohygroCalibrationPointType.DewpointPoint)
            {
                if (double.IsNaN(DewPointTemperature.Value))
                {
                    return false;
                }
            }
            else
            {
                // Any point type not handled above is treated as invalid, whatever the readings
                // hold.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 初始化設定
        /// </summary>
        /// <param name="value"></param>
        public void Initial(double value)
        {
            // All three raw readings get the same number, and the converted values are untouched.
            // Example: Initial(double.NaN) makes ValidData return false for every point type until
            // new values are assigned.
            this.TemperatureValue.Value = value;
            this.HumidityValue.Value = value;
            this.DewPointTemperature.Value = value;
        }

        #endregion
    }
}
