using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.Domain.Electricity;
using Selbera.Domain;

namespace Cal2.Device.Base.Multimeters
{
    /// <summary>
    /// Defines voltage ranges as singletons, from 100 mV to 1000 V plus auto range, each tagged
    /// with the Unit its range is written in. The list is in ascending order, and the IDs rise with
    /// it: U50V takes 45 so that it sits between 40 and 50. ParseByUnit in the base class hands out
    /// these gears, choosing a range by threshold when it is given a maximum value. Parse restores
    /// a gear from its ID.
    /// </summary>
    public class VoltageMeasuringGear : MeasuringGearBase
    {
        /// <summary>
        /// The unit of the range. U100mV uses millivolts, the volt ranges use volts, and AutoRange
        /// uses VoltageUnit.unknown.
        /// </summary>
        public Unit Unit { get; set; }

        private static VoltageMeasuringGear _AutoRange;
        private static VoltageMeasuringGear _U100mV;
        private static VoltageMeasuringGear _U1V;
        private static VoltageMeasuringGear _U10V;
        private static VoltageMeasuringGear _U50V;
        private static VoltageMeasuringGear _U100V;
        private static VoltageMeasuringGear _U1000V;

        public static VoltageMeasuringGear AutoRange
        {
            get { return _AutoRange; }
        }
        public static VoltageMeasuringGear U100mV
        {
            get { return _U100mV; }
        }
        public static VoltageMeasuringGear U1V
        {
            get { return _U1V; }
        }
        public static VoltageMeasuringGear U10V
        {
            get { return _U10V; }
        }
        public static VoltageMeasuringGear U50V
        {
            get { return _U50V; }
        }
        public static VoltageMeasuringGear U100V
        {
            get { return _U100V; }
        }
        public static VoltageMeasuringGear U1000V
        {
            get { return _U1000V; }
        }

        /// <summary>
        /// Every gear here goes through the four-argument constructor, so Unit is always set
        /// explicitly.
        /// </summary>
        static VoltageMeasuringGear()
        {
            _AutoRange = new VoltageMeasuringGear(10, "AutoRange", "AUTO", VoltageUnit.unknown);
            _U100mV = new VoltageMeasuringGear(20, "U100mV", "100mV", VoltageUnit.mV);
            _U1V = new VoltageMeasuringGear(30, "U1V", "1V", VoltageUnit.V);
            _U10V = new VoltageMeasuringGear(40, "U10V", "10V", VoltageUnit.V);
            _U50V = new VoltageMeasuringGear(45, "U50V", "50V", VoltageUnit.V);
            _U100V = new VoltageMeasuringGear(50, "U100V", "100V", VoltageUnit.V);
            _U1000V = new VoltageMeasuringGear(60, "U1000V", "1000V", VoltageUnit.V);
        }

        /// <summary>
        /// This sets only the base fields and leaves Unit at its default. The four-argument
        /// overload chains to it and then assigns Unit.
        /// </summary>
        private VoltageMeasuringGear(Int32 id, String name, String description) :
            base(id, name, description)
        {
        }

        private VoltageMeasuringGear(Int32 id, String name, String description, Unit unit) :
            this(id, name, description)
        {
            this.Unit = unit;
        }

        /// <summary>
        /// Matches only the ID-10 instance, since the overloaded == compares type and ID.
        /// </summary>
        public override bool IsAutoRange()
        {
            return this == AutoRange;
        }

        public static List<VoltageMeasuringGear> GetMeasureingGearList()
        {
            return new List<VoltageMeasuringGear>
            {
                AutoRange,
                U100mV,
                U1V,
                U10V,
                U50V,
                U100V,
                U1000V
            };
        }

        /// <summary>
        /// Searches all seven gears. Parse(45) gives U50V, and an unknown ID gives null.
        /// </summary>
        public static VoltageMeasuringGear Parse(Int32 id)
        {
            List<VoltageMeasuringGear> gears = GetMeasureingGearList();

            return gears.FirstOrDefault(t => t.ID == id);
        }

        /// <summary>
        /// Returns one localized voltage label shared by all ranges.
        /// </summary>
        public override string MeasuringGearType()
        {
            return LanguageHelper.Instance.GetString("LANG_PARALLELDUTSUPPLYTYPE_VOLTAGE");
        }
    }
}
