/*
 * Defines a gear type with one instance, AutoRange, which the static constructor creates once with
 * id 10. The private constructor stops any other instance from being made. IsAutoRange compares
 * against that instance, and Parse searches a freshly built one-entry list by ID, yielding null
 * when nothing matches.
 */
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Device.Base.Multimeters
{
    public class FFMeasuringGear : MeasuringGearBase
    {
        static FFMeasuringGear _AutoRange;
        public static FFMeasuringGear AutoRange { get { return _AutoRange; } }


        static FFMeasuringGear()
        {
            _AutoRange = new FFMeasuringGear(10, "AutoRange", "AUTO");
        }

        private FFMeasuringGear(int id, string name, string description)
            : base(id, name, description)
        {
        }

        public override bool IsAutoRange()
        {
            return this == AutoRange;
        }

        /// <summary>
        /// Builds a new list on every call, so a caller that edits the list leaves later calls
        /// unaffected.
        /// </summary>
        public static List<FFMeasuringGear> GetMeasureingGearList()
        {
            return new List<FFMeasuringGear> 
            { 
                AutoRange
            };
        }

        public static FFMeasuringGear Parse(int id)
        {
            var ranges = GetMeasureingGearList();

            return ranges.FirstOrDefault(t => t.ID == id);
        }


        public override string MeasuringGearType()
        {
            return "FF";
        }
    }
}
