/*
 * Defines the HART gear type, which has a single auto-range singleton with ID 10.
 * MeasuringGearBase.IsFieldbusGear reports true for it, and ParseByUnit returns it for units that
 * contain "HART".
 */
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Device.Base.Multimeters
{
    public class HARTMeasuringGear : MeasuringGearBase
    {
        private static HARTMeasuringGear _AutoRange;

        public static HARTMeasuringGear AutoRange
        {
            get { return _AutoRange; }
        }

        static HARTMeasuringGear()
        {
            _AutoRange = new HARTMeasuringGear(10, "AutoRange", "AUTO");
        }

        private HARTMeasuringGear(Int32 id, String name, String description) :
            base(id, name, description)
        {

        }

        public override bool IsAutoRange()
        {
            return this == AutoRange;
        }

        public static List<HARTMeasuringGear> GetMeasureingGearList()
        {
            return new List<HARTMeasuringGear>
            {
                AutoRange
            };
        }

        public static HARTMeasuringGear Parse(Int32 id)
        {
            List<HARTMeasuringGear> gears = GetMeasureingGearList();

            // Only ID 10 resolves. Any other ID gives null.
            return gears.FirstOrDefault(t => t.ID == id);
        }

        public override string MeasuringGearType()
        {
            // Returns a fixed literal, not a localized string, so the label does not follow the UI
            // language.
            return "HART";
        }
    }
}
