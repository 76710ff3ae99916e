/*
 * Defines a fixed set of current-range gears for a multimeter. Each gear is a singleton created
 * once in the static constructor, with its own integer ID, a name and a display description.
 * Callers use the static properties directly, or turn a stored ID back into a gear with Parse,
 * which searches only the gears that GetMeasureingGearList returns. Equality comes from
 * MeasuringGearBase and compares runtime type and ID, so the instances stand in for an
 * enumeration.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cal2.Device.Base.Multimeters
{
    public class CurrentMeasuringGear : MeasuringGearBase
    {
        /// <summary>
        /// Backing fields for the singleton gears; they are assigned only by the static
        /// constructor.
        /// </summary>
        private static CurrentMeasuringGear _AutoRange;
        private static CurrentMeasuringGear _I100uA;
        private static CurrentMeasuringGear _I1mA;
        private static CurrentMeasuringGear _I10mA;
        private static CurrentMeasuringGear _I100mA;
        private static CurrentMeasuringGear _I1A;
        private static CurrentMeasuringGear _I3A;
        private static CurrentMeasuringGear _I10A;
        private static CurrentMeasuringGear _I30A;
        private static CurrentMeasuringGear _I50mA;

        public static CurrentMeasuringGear AutoRange
        {
            get { return _AutoRange; }
        }
        public static CurrentMeasuringGear I100uA
        {
            get { return _I100uA; }
        }
        public static CurrentMeasuringGear I1mA
        {
            get { return _I1mA; }
        }
        public static CurrentMeasuringGear I10mA
        {
            get { return _I10mA; }
        }
        public static CurrentMeasuringGear I100mA
        {
            get { return _I100mA; }
        }
        public static CurrentMeasuringGear I1A
        {
            get { return _I1A; }
        }
        public static CurrentMeasuringGear I3A
        {
            get { return _I3A; }
        }
        public static CurrentMeasuringGear I10A
        {
            get { return _I10A; }
        }
        public static CurrentMeasuringGear I30A
        {
            get { return _I30A; }
        }
        public static CurrentMeasuringGear I50mA
        {
            get { return _I50mA; }
        }

        /// <summary>
        /// The runtime runs this before any static property is read, so the getters never see an
        /// unassigned field. The IDs rise with the range, from 10 for AutoRange to 70 for I30A, and
        /// I50mA takes 80.
        /// </summary>
        static CurrentMeasuringGear()
        {
            _AutoRange = new CurrentMeasuringGear(10, "AutoRange", "AUTO");
            _I100uA = new CurrentMeasuringGear(15, "I100uA", "100uA");
            _I1mA = new CurrentMeasuringGear(20, "I1mA", "1mA");
            _I10mA = new CurrentMeasuringGear(25, "I10mA", "10mA");
            _I100mA = new CurrentMeasuringGear(30, "I100mA", "100mA");
            _I1A = new CurrentMeasuringGear(40, "I1A", "1A");
            _I3A = new CurrentMeasuringGear(50, "I3A", "3A");
            _I10A = new CurrentMeasuringGear(60, "I10A", "10A");
            _I30A = new CurrentMeasuringGear(70, "I30A", "30A");
            _I50mA = new CurrentMeasuringGear(80, "I50mA", "50Ma");
        }

        /// <summary>
        /// The constructor is private, so no current gears exist beyond the ones built here.
        /// </summary>
        private CurrentMeasuringGear(Int32 id, String name, String description) :
            base(id, name, description)
        {

        }

        /// <summary>
        /// Uses the overloaded ==, so any CurrentMeasuringGear whose ID is 10 counts as auto range.
        /// </summary>
        public override bool IsAutoRange()
        {
            return this == AutoRange;
        }

        /// <summary>
        /// Builds a new list on each call, so a caller can change it without touching the statics.
        /// It holds AutoRange through I3A only, so the 10A, 30A and 50mA gears are not in it.
        /// </summary>
        public static List<CurrentMeasuringGear> GetMeasureingGearList()
        {
            return new List<CurrentMeasuringGear>
            {
                AutoRange,
                I100uA,
                I1mA,
                I10mA,
                I100mA,
                I1A,
                I3A
            };
        }

        /// <summary>
        /// Does a linear search of GetMeasureingGearList and returns null when no gear matches. For
        /// example, Parse(40) gives I1A, while Parse(60) gives null because I10A is not in the
        /// list.
        /// </summary>
        public static CurrentMeasuringGear Parse(Int32 id)
        {
            List<CurrentMeasuringGear> gears = GetMeasureingGearList();

            return gears.FirstOrDefault(t => t.ID == id);
        }

        /// <summary>
        /// Returns a localized type label looked up by resource key, not the gear's description.
        /// </summary>
        public override string MeasuringGearType()
        {
            return LanguageHelper.Instance.GetString("LANG_PARALLELDUTSUPPLYTYPE_CURRENT");
        }
    }
}
