/*
 * Holds one calibration record: the project and type it belongs to, a count, two lists of doubles,
 * a year/month/day triple and an SN string. Every member is a plain get/set pair with no
 * validation, so callers must keep the pieces consistent with one another.
 */
using System.Collections.Generic;

namespace Selbera.Comm.Devices.TCF.Data
{
    using Selbera.Comm.Devices.TCF;

    public class TCcalibrateData
    {
        /// <summary>
        /// Defaults to (TCproject)0, which matches no named member because that enum starts at Left
        /// = 1.
        /// </summary>
        private TCproject _Project;
        public TCproject Project
        {
            get
            {
                return _Project;
            }
            set
            {
                _Project = value;
            }
        }

        /// <summary>
        /// Defaults to TCtype.S, the member whose value is 0.
        /// </summary>
        private TCtype _Type;
        public TCtype Type
        {
            get
            {
                return _Type;
            }
            set
            {
                _Type = value;
            }
        }

        /// <summary>
        /// Stored apart from the lists, so nothing here keeps it equal to CalPoints.Count or
        /// CalValues.Count.
        /// </summary>
        private int _Count;
        public int Count
        {
            get
            {
                return _Count;
            }
            set
            {
                _Count = value;
            }
        }

        /// <summary>
        /// Starts as an empty list, so reads need no null check unless a caller assigns null
        /// through the setter.
        /// </summary>
        private List<double> _CalPoints = new List<double>();
        public List<double> CalPoints
        {
            get
            {
                return _CalPoints;
            }
            // Stores the caller's list reference rather than a copy, so later changes to that list
            // show through this object, and the getter hands out the same shared instance.
            set
            {
                _CalPoints = value;
            }
        }

        /// <summary>
        /// Nothing here keeps CalValues the same length as CalPoints or pairs their entries.
        /// </summary>
        private List<double> _CalValues = new List<double>();
        public List<double> CalValues
        {
            get
            {
                return _CalValues;
            }
            set
            {
                _CalValues = value;
            }
        }

        /// <summary>
        /// Year, Month and Day are separate ints with no range check, and a fresh object holds
        /// 0/0/0, which is not a valid calendar date.
        /// </summary>
        private int _Year;
        public int Year
        {
            get
            {
                return _Year;
            }
            set
            {
                _Year = value;
            }
        }

        private int _Month;
        public int Month
        {
            get
            {
                return _Month;
            }
            set
            {
                _Month = value;
            }
        }

        private int _Day;
        public int Day
        {
            get
            {
                return _Day;
            }
            set
            {
                _Day = value;
            }
        }

        /// <summary>
        /// Null until set.
        /// </summary>
        private string _SN;
        public string SN
        {
            get
            {
                return _SN;
            }
            set
            {
                _SN = value;
            }
        }
    }
}
