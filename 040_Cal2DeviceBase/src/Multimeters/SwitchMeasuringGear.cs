/*
 * Defines switch-input gears as singletons: auto range plus passive, active, NPN and PNP switch
 * modes, with IDs from 10 to 50 in steps of 10. Callers pick a mode through the static properties,
 * or restore one from a stored ID with Parse, which searches the full five-item list. From a unit
 * string, MeasuringGearBase.ParseByUnit only ever returns AutoRange for this type, when the unit
 * contains "SW".
 */
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cal2.Device.Base.Multimeters
{
    public class SwitchMeasuringGear : MeasuringGearBase
    {
        private static SwitchMeasuringGear _AutoRange;
        private static SwitchMeasuringGear _Passive;
        private static SwitchMeasuringGear _Active;
        private static SwitchMeasuringGear _NPN;
        private static SwitchMeasuringGear _PNP;

        public static SwitchMeasuringGear AutoRange
        {
            get { return _AutoRange; }
        }
        public static SwitchMeasuringGear Passive
        {
            get { return _Passive; }
        }
        public static SwitchMeasuringGear Active
        {
            get { return _Active; }
        }
        public static SwitchMeasuringGear NPN
        {
            get { return _NPN; }
        }
        public static SwitchMeasuringGear PNP
        {
            get { return _PNP; }
        }

        /// <summary>
        /// These gears use their descriptions, such as "NPN Switch", as ToString output. They name
        /// wiring modes, not numeric ranges.
        /// </summary>
        static SwitchMeasuringGear()
        {
            _AutoRange = new SwitchMeasuringGear(10, "AutoRange", "AUTO");
            _Passive = new SwitchMeasuringGear(20, "Passive", "Passive Switch");
            _Active = new SwitchMeasuringGear(30, "Active", "Active Switch");
            _NPN = new SwitchMeasuringGear(40, "NPN", "NPN Switch");
            _PNP = new SwitchMeasuringGear(50, "PNP", "PNP Switch");
        }

        private SwitchMeasuringGear(Int32 id, String name, String description) :
            base(id, name, description)
        {

        }

        /// <summary>
        /// Only the ID-10 instance is auto range. The four explicit modes return false.
        /// </summary>
        public override bool IsAutoRange()
        {
            return this == AutoRange;
        }

        public static List<SwitchMeasuringGear> GetMeasureingGearList()
        {
            return new List<SwitchMeasuringGear>
            {
                AutoRange,
                Passive,
                Active,
                NPN,
                PNP
            };
        }

        /// <summary>
        /// Searches all five modes. Any other ID returns null.
        /// </summary>
        public static SwitchMeasuringGear Parse(Int32 id)
        {
            List<SwitchMeasuringGear> gears = GetMeasureingGearList();

            return gears.FirstOrDefault(t => t.ID == id);
        }

        public override string MeasuringGearType()
        {
            return LanguageHelper.Instance.GetString("LANG_PARALLELDUTMEASURETYPE_SWITCH");
        }
    }
}
