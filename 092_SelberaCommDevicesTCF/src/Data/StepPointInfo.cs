/*
 * Holds one step point as an index, a value with its unit and a time. Every member is a plain
 * get/set pair that stores what it is given with no checks.
 */
using Selbera.Domain;

namespace Selbera.Comm.Devices.TCF.Data
{
    public class StepPointInfo
    {
        /// <summary>
        /// Stored as given, so nothing here keeps it unique or in order relative to other points.
        /// </summary>
        private int _Index;
        public int Index
        {
            get
            {
                return _Index;
            }
            set
            {
                _Index = value;
            }
        }

        /// <summary>
        /// May hold any double, including negatives or NaN, because nothing here checks it against
        /// PointUnit.
        /// </summary>
        private double _PointValue;
        public double PointValue
        {
            get
            {
                return _PointValue;
            }
            set
            {
                _PointValue = value;
            }
        }

        private Unit _PointUnit;
        public Unit PointUnit
        {
            get
            {
                return _PointUnit;
            }
            set
            {
                _PointUnit = value;
            }
        }

        /// <summary>
        /// Has no unit of its own here and is not checked for sign or range.
        /// </summary>
        private double _Time;
        public double Time
        {
            get
            {
                return _Time;
            }
            set
            {
                _Time = value;
            }
        }
    }
}
