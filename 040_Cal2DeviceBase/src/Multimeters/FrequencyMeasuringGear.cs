/*
 * Defines the one frequency gear, an auto-range singleton with ID 10. Its list, its Parse and its
 * IsAutoRange all work through that single instance. MeasuringGearBase.ParseByUnit returns it for
 * any unit that contains "HZ".
 */
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cal2.Device.Base.Multimeters
{
    public class FrequencyMeasuringGear : MeasuringGearBase
    {
        private static FrequencyMeasuringGear _AutoRange;

        public static FrequencyMeasuringGear AutoRange
        {
            get { return _AutoRange; }
        }

        static FrequencyMeasuringGear()
        {
            _AutoRange = new FrequencyMeasuringGear(10, "AutoRange", "AUTO");
        }

        private FrequencyMeasuringGear(Int32 id, String name, String description) :
            base(id, name, description)
        {

        }

        public override bool IsAutoRange()
        {
            // Always true for this gear, because AutoRange is the only instance the private
            // constructor ever creates.
            return this == AutoRange;
        }

        public static List<FrequencyMeasuringGear> GetMeasureingGearList()
        {
            return new List<FrequencyMeasuringGear>
            {
                AutoRange
            };
        }

        /// <summary>
        /// Returns AutoRange for ID 10 and null for any other ID.
        /// </summary>
        public static FrequencyMeasuringGear Parse(Int32 id)
        {
            List<FrequencyMeasuringGear> gears = GetMeasureingGearList();

            return gears.FirstOrDefault(t => t.ID == id);
        }

        public override string MeasuringGearType()
        {
            return LanguageHelper.Instance.GetString("LANG_PARALLELDUTMEASURETYPE_HZ");
        }
    }
}
