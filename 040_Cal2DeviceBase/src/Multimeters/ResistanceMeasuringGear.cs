/*
 * Defines resistance ranges as singletons, each with a MaxValue in ohms, from 100 Ω up to 100 MΩ,
 * plus an auto-range gear. The list returns the gears in ascending order, and GetSuitableGear
 * relies on that order to pick the smallest range that still holds a given resistance. Parse maps
 * a stored ID back to a gear in the same list. ParseByUnit in the base class also hands out these
 * gears from a unit string.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cal2.Device.Base.Multimeters
{
    public class ResistanceMeasuringGear : MeasuringGearBase
    {
        /// <summary>
        /// The upper limit of the range in ohms. AutoRange uses -1, so no resistance check picks it
        /// by value.
        /// </summary>
        private System.Double _MaxValue;
        public System.Double MaxValue
        {
            get
            {
                return _MaxValue;
            }
            private set
            {
                _MaxValue = value;
            }
        }

        private static ResistanceMeasuringGear _AutoRange;
        private static ResistanceMeasuringGear _R100ohm;
        private static ResistanceMeasuringGear _R1Kohm;
        private static ResistanceMeasuringGear _R10Kohm;
        private static ResistanceMeasuringGear _R40Kohm;
        private static ResistanceMeasuringGear _R100Kohm;
        private static ResistanceMeasuringGear _R1Mohm;
        private static ResistanceMeasuringGear _R10Mohm;
        private static ResistanceMeasuringGear _R100Mohm;

        public static ResistanceMeasuringGear AutoRange
        {
            get { return _AutoRange; }
        }
        public static ResistanceMeasuringGear R100ohm
        {
            get { return _R100ohm; }
        }
        public static ResistanceMeasuringGear R1Kohm
        {
            get { return _R1Kohm; }
        }
        public static ResistanceMeasuringGear R10Kohm
        {
            get { return _R10Kohm; }
        }
        public static ResistanceMeasuringGear R40Kohm
        {
            get { return _R40Kohm; }
        }
        public static ResistanceMeasuringGear R100Kohm
        {
            get { return _R100Kohm; }
        }
        public static ResistanceMeasuringGear R1Mohm
        {
            get { return _R1Mohm; }
        }
        public static ResistanceMeasuringGear R10Mohm
        {
            get { return _R10Mohm; }
        }
        public static ResistanceMeasuringGear R100Mohm
        {
            get { return _R100Mohm; }
        }

        /// <summary>
        /// The values are written as products, such as 1 * 1000 * 40 = 40000 Ω for R40Kohm. R40Kohm
        /// has ID 44, which keeps IDs in the same ascending order as MaxValue.
        /// </summary>
        static ResistanceMeasuringGear()
        {
            _AutoRange = new ResistanceMeasuringGear(10, "AutoRange", "AUTO", -1);
            _R100ohm = new ResistanceMeasuringGear(20, "R100ohm", "100ohm", 100);
            _R1Kohm = new ResistanceMeasuringGear(30, "R1Kohm", "1Kohm", 1000);
            _R10Kohm = new ResistanceMeasuringGear(40, "R10Kohm", "10Kohm", 1 * 1000 * 10);
            _R40Kohm = new ResistanceMeasuringGear(44, "R40Kohm", "40Kohm", 1 * 1000 * 40);
            _R100Kohm = new ResistanceMeasuringGear(50, "R100Kohm", "100Kohm", 1 * 1000 * 100);
            _R1Mohm = new ResistanceMeasuringGear(60, "R1Mohm", "1Mohm", 1 * 1000 * 1000);
            _R10Mohm = new ResistanceMeasuringGear(70, "R10Mohm", "10Mohm", 1 * 1000 * 1000 * 10);
            _R100Mohm = new ResistanceMeasuringGear(80, "R100Mohm", "100Mohm", 1 * 1000 * 1000 * 100);
        }

        private ResistanceMeasuringGear(Int32 id, String name, String description, System.Double value) : 
            base(id, name, description)
        {
            this.MaxValue = value;
        }

        public override bool IsAutoRange()
        {
            return this == AutoRange;
        }

        /// <summary>
        /// The order is ascending by MaxValue, and GetSuitableGear depends on it. Each call returns
        /// a new list.
        /// </summary>
        public static List<ResistanceMeasuringGear> GetMeasureingGearList()
        {
            return new List<ResistanceMeasuringGear>
            {
                AutoRange,
                R100ohm,
                R1Kohm,
                R10Kohm,
                R40Kohm,
                R100Kohm,
                R1Mohm,
                R10Mohm,
                R100Mohm
            };
        }

        public static ResistanceMeasuringGear Parse(Int32 id)
        {
            List<ResistanceMeasuringGear> gears = GetMeasureingGearList();

            // Returns null for an ID with no gear, for example 45.
            return gears.FirstOrDefault(t => t.ID == id);
        }

        /// <summary>
        /// 选择合适的量程
        /// </summary>
        /// <param name="rValue"></param>
        /// <returns></returns>
        public static ResistanceMeasuringGear GetSuitableGear(System.Double rValue)
        {
            // The list is a fresh copy, so removing AutoRange does not change the statics. The
            // removal matches by the overloaded equality.
            List<ResistanceMeasuringGear> gears = GetMeasureingGearList();
            gears.Remove(AutoRange);

            // Returns the first gear, in ascending order, whose limit is at least rValue. For
            // example, 5000 Ω skips 100 and 1000 and lands on R10Kohm (10000). Zero or a negative
            // value gives R100ohm.
            ResistanceMeasuringGear lowestGear = gears.FirstOrDefault(t => t.MaxValue >= rValue);
            // Reached when rValue is above 100 MΩ, such as 2e8, or is NaN, since every comparison
            // with NaN is false. Both cases fall back to auto range.
            if (lowestGear == null)
                return AutoRange;
            else
                return lowestGear;
        }

        public override string MeasuringGearType()
        {
            return LanguageHelper.Instance.GetString("LANG_PARALLELDUTSUPPLYTYPE_RESISTANCE");
        }
    }


}
