/*
 * Defines the PA gear type as a single auto-range singleton with ID 10. IsFieldbusGear in
 * MeasuringGearBase counts it as a fieldbus gear, but no unit string passed to ParseByUnit leads
 * to this type.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Device.Base.Multimeters
{
    public class PAMeasuringGear : MeasuringGearBase
    {
        private static PAMeasuringGear _AutoRange;

        public static PAMeasuringGear AutoRange
        {
            get { return _AutoRange; }
        }

        static PAMeasuringGear()
        {
            _AutoRange = new PAMeasuringGear(10, "AutoRange", "AUTO");
        }

        private PAMeasuringGear(Int32 id, String name, String description) :
            base(id, name, description)
        {

        }

        public override bool IsAutoRange()
        {
            return this == AutoRange;
        }

        public static List<PAMeasuringGear> GetMeasureingGearList()
        {
            return new List<PAMeasuringGear>
            {
                AutoRange
            };
        }

        public static PAMeasuringGear Parse(Int32 id)
        {
            List<PAMeasuringGear> gears = GetMeasureingGearList();

            // Resolves only ID 10. Any other value returns null.
            return gears.FirstOrDefault(t => t.ID == id);
        }

        public override string MeasuringGearType()
        {
            // Returns a fixed literal label that is not localized.
            return "PA";
        }
    }
}
