/*
 * Holds one indication point together with the errors found at it. The same type serves both the
 * temperature and the humidity lists of the indication item, and IndicationPointData fixes the
 * generic point type to ThermohygrometerSetPointData.
 */
using Selbera.ACal.Dto.Instruments.Thermohygrometers.Data;

namespace Selbera.ACal.Dto.Reports.Thermohygrometers
{
    public class IndicationPointDataBase<T> where T: ThermohygrometerSetPointData
    {
        private T _IndicationPoint;
        private double?  _IndicationError;
        /// <summary>
        /// Kept beside IndicationError so a single point can carry a separate humidity error. Both
        /// errors are null until assigned, and nothing here computes them.
        /// </summary>
        private double?  _HumidityIndicationError;


        /// <summary>
        /// 示值点
        /// </summary>
        public T IndicationPoint
        {
            get
            {
                return _IndicationPoint;
            }
            set
            {
                _IndicationPoint = value;
            }
        }

        /// <summary>
        /// 示值误差
        /// </summary>
        public double? IndicationError
        {
            get
            {
                return _IndicationError;
            }
            set
            {
                _IndicationError = value;
            }
        }

        /// <summary>
        /// 湿度示值误差
        /// </summary>
        public double? HumidityIndicationError
        {
            get
            {
                return _HumidityIndicationError;
            }
            set
            {
                _HumidityIndicationError = value;
            }
        }
    }

    public class IndicationPointData : IndicationPointDataBase<ThermohygrometerSetPointData>
    {
    }
}
