/*
 * Value type that names a thermohygro calibration point kind with an integer ID and a display
 * name. Four fixed instances are built once, but GetAllType and Parse cover only the temperature
 * and humidity kinds. Equality compares IDs alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.CalibrationPoint
{
    [Serializable]
    public struct ThermohygroCalibrationPointType
    {
        public int ID { get; set; }
        public string TypeName { get; set; }

        static ThermohygroCalibrationPointType _TemperaturePoint;
        static ThermohygroCalibrationPointType _HumidityPoint;
        static ThermohygroCalibrationPointType _SingleHumidityPoint;
        static ThermohygroCalibrationPointType _DewpointPoint;

        /// <summary>
        /// Runs once before first use; the two localized names are looked up at that moment and
        /// stored, while the other two use fixed text.
        /// </summary>
        static ThermohygroCalibrationPointType()
        {
            _TemperaturePoint = new ThermohygroCalibrationPointType() { ID = 10, TypeName = LanguageHelper.Instance.GetString("LANG_MODULE_TF_TESTCENTER_NEWCALTASK_TEMPERATUREPOINT") };
            _HumidityPoint = new ThermohygroCalibrationPointType() { ID = 20, TypeName = LanguageHelper.Instance.GetString("LANG_MODULE_TF_TESTCENTER_NEWCALTASK_HUMIDITYPOINT") };
            _SingleHumidityPoint = new ThermohygroCalibrationPointType() { ID = 30, TypeName = "SingleHumidityPoint" };
            _DewpointPoint = new ThermohygroCalibrationPointType() { ID = 40, TypeName = "DewpointPoint" };
        }
        public static ThermohygroCalibrationPointType TemperaturePoint
        {
            get { return _TemperaturePoint; }
        }
        public static ThermohygroCalibrationPointType HumidityPoint
        {
            get { return _HumidityPoint; }
        }
        public static ThermohygroCalibrationPointType SingleHumidityPoint
        {
            get { return _SingleHumidityPoint; }
        }
        public static ThermohygroCalibrationPointType DewpointPoint
        {
            get { return _DewpointPoint; }
        }

        /// <summary>
        /// Lists only the temperature and humidity types; SingleHumidityPoint and DewpointPoint are
        /// left out.
        /// </summary>
        public static List<ThermohygroCalibrationPointType> GetAllType()
        {
            List<ThermohygroCalibrationPointType> pointTypes = new List<ThermohygroCalibrationPointType>();
            pointTypes.Add(TemperaturePoint);
            pointTypes.Add(HumidityPoint);
            return pointTypes;
        }

        public static ThermohygroCalibrationPointType Parse(int id)
        {
            // An unknown ID, or 30 or 40, returns the default struct with ID 0 and a null
            // TypeName.
            return GetAllType().FirstOrDefault(t => t.ID == id);
        }

        /// <summary>
        /// Only ID matters, so two values with the same ID but different names count as equal.
        /// </summary>
        public static bool operator ==(ThermohygroCalibrationPointType left, ThermohygroCalibrationPointType right)
        {
            return left.ID == right.ID;
        }

        public static bool operator !=(ThermohygroCalibrationPointType left,
             ThermohygroCalibrationPointType right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            if (obj is ThermohygroCalibrationPointType)
            {
                ThermohygroCalibrationPointType type = (ThermohygroCalibrationPointType)obj;
                return type == this;
            }
            else
                return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns null for a default value.
        /// </summary>
        public override string ToString()
        {
            return TypeName;
        }
    }
}
