/*
 * Defines the thermistor gear type as a single auto-range singleton with ID 10. ParseByUnit
 * returns it for units that contain "NTC". This check runs before the "TC" check, so such units do
 * not resolve to the thermocouple gear. GetTestMode returns 0 for it, which groups it with the
 * resistance gears.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cal2.Device.Base.Multimeters
{
    public class ThermistorMeasuringGear : MeasuringGearBase
    {
        private static ThermistorMeasuringGear _AutoRange;

        public static ThermistorMeasuringGear AutoRange
        {
            get { return _AutoRange; }
        }

        static ThermistorMeasuringGear()
        {
            _AutoRange = new ThermistorMeasuringGear(10, "AutoRange", "AUTO");
        }

        private ThermistorMeasuringGear(Int32 id, String name, String description) :
            base(id, name, description)
        {

        }

        public override bool IsAutoRange()
        {
            // True for the one instance this type creates.
            return this == AutoRange;
        }

        public static List<ThermistorMeasuringGear> GetMeasureingGearList()
        {
            return new List<ThermistorMeasuringGear>
            {
                AutoRange
            };
        }

        public static ThermistorMeasuringGear Parse(Int32 id)
        {
            List<ThermistorMeasuringGear> gears = GetMeasureingGearList();

            // Only ID 10 resolves to a gear. Other IDs give null.
            return gears.FirstOrDefault(t => t.ID == id);
        }

        public override string MeasuringGearType()
        {
            // Returns a localized label looked up under a thermistor resource key.
            return LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_THERMISTORS");
        }

    }
}
