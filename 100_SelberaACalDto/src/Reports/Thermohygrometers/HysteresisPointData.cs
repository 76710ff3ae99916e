/*
 * Pairs the ascending and descending readings taken at one thermohygrometer calibration point with
 * a hysteresis error. The generic base accepts a derived set point type, and HysteresisPointData
 * fixes it to ThermohygrometerSetPointData.
 */
using Selbera.ACal.Dto.Instruments.Thermohygrometers.Data;

namespace Selbera.ACal.Dto.Reports.Thermohygrometers
{
    public class HysteresisPointDataBase<T> where T: ThermohygrometerSetPointData
    {
        private T _AscPoint;
        private T _DescPoint;
        /// <summary>
        /// Stays null until assigned; this class does not derive it from the two points.
        /// </summary>
        private double?  _HysteresisError;

        /// <summary>
        /// 正行程
        /// </summary>
        public T AscPoint
        {
            get
            {
                return _AscPoint;
            }
            set
            {
                _AscPoint = value;
            }
        }

        /// <summary>
        /// 反行程
        /// </summary>
        public T DescPoint
        {
            get
            {
                return _DescPoint;
            }
            set
            {
                _DescPoint = value;
            }
        }

        /// <summary>
        /// 迟滞误差
        /// </summary>
        public double? HysteresisError
        {
            get
            {
                return _HysteresisError;
            }
            set
            {
                _HysteresisError = value;
            }
        }
    }

    /// <summary>
    /// This non-generic form is the element type of the hysteresis item's temperature and humidity
    /// lists.
    /// </summary>
    public class HysteresisPointData : HysteresisPointDataBase<ThermohygrometerSetPointData>
    {
    }
}
