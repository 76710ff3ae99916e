/*
 * Defines the thermocouple gear type as a single auto-range singleton with ID 10. ParseByUnit
 * returns it for units that contain "TC", after the check for "NTC". GetTestMode returns 1 for it,
 * the same value as for voltage gears.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cal2.Device.Base.Multimeters
{
    public class TCMeasuringGear : MeasuringGearBase
    {
        private static TCMeasuringGear _AutoRange;

        public static TCMeasuringGear AutoRange
        {
            get { return _AutoRange; }
        }

        static TCMeasuringGear()
        {
            _AutoRange = new TCMeasuringGear(10, "AutoRange", "AUTO");
        }

        private TCMeasuringGear(Int32 id, String name, String description) :
            base(id, name, description)
        {

        }

        public override bool IsAutoRange()
        {
            // Always true, since no other instance of this type exists.
            return this == AutoRange;
        }

        public static List<TCMeasuringGear> GetMeasureingGearList()
        {
            return new List<TCMeasuringGear>
            {
                AutoRange
            };
        }

        public static TCMeasuringGear Parse(Int32 id)
        {
            List<TCMeasuringGear> gears = GetMeasureingGearList();

            // Returns AutoRange for ID 10 and null for any other ID.
            return gears.FirstOrDefault(t => t.ID == id);
        }

        public override string MeasuringGearType()
        {
            return LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_THERMOCOUPLES");
        }
    }
}
