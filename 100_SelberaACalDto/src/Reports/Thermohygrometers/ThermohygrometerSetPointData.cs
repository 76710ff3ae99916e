/*
 * Records everything measured at one thermohygrometer calibration point. This includes the
 * temperature and humidity set points, the point kind, repeated readings of the standard and of
 * the unit under test, their averages, the standard's correction and actual values, and the
 * collection times. Every reading is a ThermohygrometerSetpointValue, so temperature, humidity and
 * dew point travel together. The class only stores values: averages, corrections and actual values
 * are assigned rather than computed here, and nothing checks that they agree with the lists.
 */
using System;
using System.Collections.Generic;
using Selbera.ACal.Dto.Instruments.Thermohygrometers.Data;

namespace Selbera.ACal.Dto.Reports.Thermohygrometers
{
    public class ThermohygrometerSetPointData
    {
        /// <summary>
        /// Either set point may be left null, so a point can carry only a temperature or only a
        /// humidity target.
        /// </summary>
        private double? _TemperatureSetPoint;
        private  double? _HumiditySetPoint;
        /// <summary>
        /// Not nullable, so an unassigned point kind is the enum's zero value.
        /// </summary>
        private ThermohygrometerCalibrationPointType _PointType;
        /// <summary>
        /// Starts null like every list in this class, so it must be created before readings are
        /// added.
        /// </summary>
        private List<ThermohygrometerSetpointValue> _StandardReadingValues;
        /// <summary>
        /// Stored rather than computed from StandardReadingValues, so it keeps its value even if
        /// the list changes later.
        /// </summary>
        private ThermohygrometerSetpointValue _StandardAverageReadingValue;
        /// <summary>
        /// Each of these two is a whole setpoint value, so a correction or an actual value carries
        /// temperature, humidity and dew point separately.
        /// </summary>
        private ThermohygrometerSetpointValue _StandardCorrectionValue;
        private ThermohygrometerSetpointValue _StandardActualValue;
        /// <summary>
        /// Nothing ties its length to StandardReadingValues or DataCollectionTimes; any pairing by
        /// index is left to the code that fills them.
        /// </summary>
        private List<ThermohygrometerSetpointValue>  _UUTReadingValues;
        /// <summary>
        /// Plain DateTime values, with no time zone handling here.
        /// </summary>
        private List<DateTime> _DataCollectionTimes;
        /// <summary>
        /// Like the standard's average, it is stored as given and not recalculated when
        /// UUTReadingValues changes.
        /// </summary>
        private ThermohygrometerSetpointValue _UUTAverageReadingValue;

        /// <summary>
        /// 温度设定值
        /// </summary>
        public double? TemperatureSetPoint
        {
            get
            {
                return _TemperatureSetPoint;
            }
            set
            {
                _TemperatureSetPoint = value;
            }
        }

        /// <summary>
        /// 湿度设定值
        /// </summary>
        public double? HumiditySetPoint
        {
            get
            {
                return _HumiditySetPoint;
            }
            set
            {
                _HumiditySetPoint = value;
            }
        }

        /// <summary>
        /// 校准点
        /// </summary>
        public ThermohygrometerCalibrationPointType PointType
        {
            get
            {
                return _PointType;
            }
            set
            {
                _PointType = value;
            }
        }

        /// <summary>
        /// 标准器温湿度示值
        /// </summary>
        public List<ThermohygrometerSetpointValue> StandardReadingValues
        {
            get
            {
                return _StandardReadingValues;
            }
            set
            {
                _StandardReadingValues = value;
            }
        }

        /// <summary>
        /// 标准器温湿度平均示值
        /// </summary>
        public ThermohygrometerSetpointValue StandardAverageReadingValue
        {
            get
            {
                return _StandardAverageReadingValue;
            }
            set
            {
                _StandardAverageReadingValue = value;
            }
        }

        /// <summary>
        /// 标准器温湿度修正值
        /// </summary>
        public ThermohygrometerSetpointValue StandardCorrectionValue
        {
            get
            {
                return _StandardCorrectionValue;
            }
            set
            {
                _StandardCorrectionValue = value;
            }
        }

        /// <summary>
        /// 标准器校准点的实际温湿度值
        /// </summary>
        public ThermohygrometerSetpointValue StandardActualValue
        {
            get
            {
                return _StandardActualValue;
            }
            set
            {
                _StandardActualValue = value;
            }
        }

        /// <summary>
        /// 被校表温湿度示值
        /// </summary>
        public List<ThermohygrometerSetpointValue> UUTReadingValues
        {
            get
            {
                return _UUTReadingValues;
            }
            set
            {
                _UUTReadingValues = value;
            }
        }

        /// <summary>
        /// 数据采集时间
        /// </summary>
        public List<DateTime> DataCollectionTimes
        {
            get
            {
                return _DataCollectionTimes;
            }
            set
            {
                _DataCollectionTimes = value;
            }
        }

        /// <summary>
        /// 被校表温湿度平均示值
        /// </summary>
        public ThermohygrometerSetpointValue UUTAverageReadingValue
        {
            get
            {
                return _UUTAverageReadingValue;
            }
            set
            {
                _UUTAverageReadingValue = value;
            }
        }
    }
}
