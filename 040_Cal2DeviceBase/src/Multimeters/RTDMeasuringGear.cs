/*
 * Defines the RTD gear type, a single auto-range singleton with ID 10. ParseByUnit returns it for
 * units that contain "RTD", and GetTestMode in the base class returns 0 for it, the same value as
 * for the resistance and thermistor gears.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cal2.Device.Base.Multimeters
{
    public class RTDMeasuringGear : MeasuringGearBase
    {
        private static RTDMeasuringGear _AutoRange;

        public static RTDMeasuringGear AutoRange
        {
            get { return _AutoRange; }
        }

        static RTDMeasuringGear()
        {
            _AutoRange = new RTDMeasuringGear(10, "AutoRange", "AUTO");
        }

        private RTDMeasuringGear(Int32 id, String name, String description) :
            base(id, name, description)
        {

        }

        public override bool IsAutoRange()
        {
            // True for the only instance, since the private constructor is called just once.
            return this == AutoRange;
        }

        public static List<RTDMeasuringGear> GetMeasureingGearList()
        {
            return new List<RTDMeasuringGear>
            {
                AutoRange
            };
        }

        public static RTDMeasuringGear Parse(Int32 id)
        {
            List<RTDMeasuringGear> gears = GetMeasureingGearList();

            // Looks only in the one-item list, so it returns null for every ID except 10.
            return gears.FirstOrDefault(t => t.ID == id);
        }

        public override string MeasuringGearType()
        {
            return LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_INDUSTRYPLATINUMANDCOPPERRESISTANCETHERMOMETERS");
        }
    }
}
