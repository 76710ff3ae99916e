/*
 * Groups the repeated set point records taken at one repeatability point with a single
 * repeatability error. RepeatabilityPointData fixes the element type to
 * ThermohygrometerSetPointData.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto.Instruments.Thermohygrometers.Data;

namespace Selbera.ACal.Dto.Reports.Thermohygrometers
{
    public class RepeatabilityPointDataBase<T> where T: ThermohygrometerSetPointData
    {

        private List<T> _RepeatabilityPoints;
        /// <summary>
        /// Null until assigned. Nothing here enforces a count of repeated points or computes the
        /// error.
        /// </summary>
        private double? _RepeatabilityError;


        /// <summary>
        /// 重复性点
        /// </summary>
        public List<T> RepeatabilityPoints
        {
            get
            {
                return _RepeatabilityPoints;
            }
            set
            {
                _RepeatabilityPoints = value;
            }
        }

        /// <summary>
        /// 重复性
        /// </summary>
        public double? RepeatabilityError
        {
            get
            {
                return _RepeatabilityError;
            }
            set
            {
                _RepeatabilityError = value;
            }
        }
    }

    public class RepeatabilityPointData : RepeatabilityPointDataBase<ThermohygrometerSetPointData>
    {
    }
}
