/*
 * Defines the pulse gear type, a single auto-range singleton with ID 10.
 * MeasuringGearBase.ParseByUnit picks it when the upper-cased unit contains "PLUSE", the same
 * spelling as the class name, so a unit spelled "PULSE" does not reach it.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cal2.Device.Base.Multimeters
{
    public class PluseMeasuringGear : MeasuringGearBase
    {
        private static PluseMeasuringGear _AutoRange;

        public static PluseMeasuringGear AutoRange
        {
            get { return _AutoRange; }
        }

        static PluseMeasuringGear()
        {
            _AutoRange = new PluseMeasuringGear(10, "AutoRange", "AUTO");
        }

        private PluseMeasuringGear(Int32 id, String name, String description) :
            base(id, name, description)
        {

        }

        public override bool IsAutoRange()
        {
            return this == AutoRange;
        }

        public static List<PluseMeasuringGear> GetMeasureingGearList()
        {
            return new List<PluseMeasuringGear>
            {
                AutoRange
            };
        }

        public static PluseMeasuringGear Parse(Int32 id)
        {
            List<PluseMeasuringGear> gears = GetMeasureingGearList();

            // Any ID other than 10 returns null.
            return gears.FirstOrDefault(t => t.ID == id);
        }

        public override string MeasuringGearType()
        {
            // Returns a localized label looked up under a pulse resource key.
            return LanguageHelper.Instance.GetString("LANG_PARALLELDUTMEASURETYPE_PULSE");
        }
    }
}
