/*
 * Defines temperature gears as singletons, each tied to a temperature Unit: auto range with an
 * unknown unit, then Kelvin, Celsius, Fahrenheit, Rankine, Réaumur and milliKelvin. Here a gear
 * selects a unit, not a numeric range. Parse restores a gear from its ID by searching the full
 * list. ParseByUnit never produces this type, and GetTestMode returns -1 for it.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Cal2.Device.Base.Multimeters
{
    public class TemperatureMeasuringGear : MeasuringGearBase
    {
        /// <summary>
        /// This is the unit the gear stands for. It has a public setter, so a caller could change
        /// it on a shared singleton.
        /// </summary>
        public Unit Unit { get; set; }

        private static TemperatureMeasuringGear _AutoRange;
        private static TemperatureMeasuringGear _K;
        private static TemperatureMeasuringGear _C;
        private static TemperatureMeasuringGear _F;
        private static TemperatureMeasuringGear _R;
        private static TemperatureMeasuringGear _Re;
        private static TemperatureMeasuringGear _mK;

        public static TemperatureMeasuringGear AutoRange
        {
            get { return _AutoRange; }
        }
        public static TemperatureMeasuringGear K
        {
            get { return _K; }
        }
        public static TemperatureMeasuringGear C
        {
            get { return _C; }
        }
        public static TemperatureMeasuringGear F
        {
            get { return _F; }
        }
        public static TemperatureMeasuringGear R
        {
            get { return _R; }
        }
        public static TemperatureMeasuringGear Re
        {
            get { return _Re; }
        }
        public static TemperatureMeasuringGear mK
        {
            get { return _mK; }
        }

        /// <summary>
        /// The IDs rise in steps of 10, from 10 to 70. The names are unit symbols such as "°C", so
        /// Name does not hold an identifier here.
        /// </summary>
        static TemperatureMeasuringGear()
        {
            _AutoRange = new TemperatureMeasuringGear(10, "AutoRange", "AUTO", TemperatureUnit.unknown);
            _K = new TemperatureMeasuringGear(20, "K", "Kelvin", TemperatureUnit.K);
            _C = new TemperatureMeasuringGear(30, "°C", "degree Celsius", TemperatureUnit.C);
            _F = new TemperatureMeasuringGear(40, "°F", "degree Fahrenheit", TemperatureUnit.F);
            _R = new TemperatureMeasuringGear(50, "°R", "degree Rankine", TemperatureUnit.R);
            _Re = new TemperatureMeasuringGear(60, "°Re", "degree Reaumur", TemperatureUnit.Re);
            _mK = new TemperatureMeasuringGear(70, "mK", "milliKelvin", TemperatureUnit.mK);
        }

        private TemperatureMeasuringGear(Int32 id, String name, String description, Unit unit) :
            base(id, name, description)
        {
            this.Unit = unit;
        }

        /// <summary>
        /// Compares by type and ID, so only the ID-10 instance counts, and its Unit is
        /// TemperatureUnit.unknown.
        /// </summary>
        public override bool IsAutoRange()
        {
            return this == AutoRange;
        }

        public static List<TemperatureMeasuringGear> GetMeasureingGearList()
        {
            return new List<TemperatureMeasuringGear>
            {
                AutoRange,
                K,
                C,
                F,
                R,
                Re,
                mK
            };
        }

        /// <summary>
        /// Looks through all seven gears. Parse(30) gives C, and an ID not in the list gives null.
        /// </summary>
        public static TemperatureMeasuringGear Parse(Int32 id)
        {
            List<TemperatureMeasuringGear> gears = GetMeasureingGearList();

            return gears.FirstOrDefault(t => t.ID == id);
        }

        /// <summary>
        /// Uses one localized temperature label for every unit gear.
        /// </summary>
        public override string MeasuringGearType()
        {
            return LanguageHelper.Instance.GetString("LANG_DOMAIN_SIGNALTYPE_TEMPERATURE");
        }
    }
}
