/*
 * Defines the shared base for every multimeter gear type. A gear carries an ID, a name and a
 * description, and it compares equal to another gear only when both have the same runtime type and
 * the same ID. Each subclass supplies singleton instances and answers IsAutoRange and
 * MeasuringGearType. The static ParseByUnit overloads turn a unit string, and optionally a maximum
 * reading, into a concrete gear by matching substrings in a set order. GetTestMode and
 * IsFieldbusGear sort gears into groups by checking the runtime type.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Linq;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;

namespace Cal2.Device.Base.Multimeters
{
    public abstract class MeasuringGearBase
    {
        private Int32 _ID;
        /// <summary>
        /// The ID feeds both equality and GetHashCode. Changing it on a shared instance changes how
        /// that instance compares and hashes.
        /// </summary>
        public Int32 ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }

        private String _Name;
        public String Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        private String _Description;
        public String Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Description = value;
            }
        }

        /// <summary>
        /// Each subclass answers this by comparing itself with its own AutoRange singleton.
        /// </summary>
        public abstract bool IsAutoRange();

        /// <summary>
        /// Returns the label for the gear's measurement type. Most subclasses localize it.
        /// </summary>
        public abstract string MeasuringGearType();

        public MeasuringGearBase(Int32 id, String name, String description)
        {
            ID = id;
            Name = name;
            Description = description;
        }

        /// <summary>
        /// Returns the description, so a gear shows as text like "100mV" or "AUTO".
        /// </summary>
        public override String ToString()
        {
            return Description;
        }

        /// <summary>
        /// Casting a non-gear object throws InvalidCastException, which is caught and turned into
        /// false. A null argument casts without error and then compares unequal to this.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                return this == (MeasuringGearBase)obj;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The hash is the ID, which fits equality because equal gears always share an ID. Gears of
        /// different types with the same ID, such as the many ID-10 auto ranges, share a hash but
        /// do not compare equal.
        /// </summary>
        public override Int32 GetHashCode()
        {
            return ID;
        }

        public static bool operator ==(MeasuringGearBase t1, MeasuringGearBase t2)
        {
            // The casts to object avoid calling this operator again. Without them the null checks
            // would recurse.
            if ((object)t1 != null && (object)t2 != null)
            {
                // This keeps CurrentMeasuringGear.AutoRange apart from
                // VoltageMeasuringGear.AutoRange, even though both have ID 10.
                if (t1.GetType() != t2.GetType())
                    return false;

                return t1.ID == t2.ID;
            }
            else if ((object)t1 == null && (object)t2 == null)
                return true;

            return false;
        }

        public static bool operator !=(MeasuringGearBase p1, MeasuringGearBase p2)
        {
            return !(p1 == p2);
        }

        /// <summary>
        /// Returns null for a null or empty unit, or when no substring matches.
        /// </summary>
        public static MeasuringGearBase ParseByUnit(string unit)
        {
            MeasuringGearBase result = null;
            if (!string.IsNullOrEmpty(unit))
            {
                string key = unit.ToUpper();

                // The order of the checks matters, because each test is a substring test. "NTC"
                // comes before "TC", and "MV" comes before "V". "MA" runs first, so any unit
                // containing it, such as "mA", goes to the current gear. For example, "mV"
                // upper-cases to "MV" and gives U100mV, and "kOhm" gives R100Kohm.
                if (key.Contains("MA")) result = CurrentMeasuringGear.I100mA;
                else if (key.Contains("HZ")) result = FrequencyMeasuringGear.AutoRange;
                else if (key.Contains("PLUSE")) result = PluseMeasuringGear.AutoRange;
                else if (key.Contains("SW")) result = SwitchMeasuringGear.AutoRange;
                else if (key.Contains("RTD")) result = RTDMeasuringGear.AutoRange;
                else if (key.Contains("NTC")) result = ThermistorMeasuringGear.AutoRange;
                else if (key.Contains("TC")) result = TCMeasuringGear.AutoRange;
                else if (key.Contains("HART")) result = HARTMeasuringGear.AutoRange;
                else if (key.Contains("MV")) result = VoltageMeasuringGear.U100mV;
                else if (key.Contains("V")) result = VoltageMeasuringGear.U100V;
                else if (key.Contains("KOHM")) result = ResistanceMeasuringGear.R100Kohm;
                else if (key.Contains("OHM")) result = ResistanceMeasuringGear.R100ohm;
            }

            return result;
        }

        public static MeasuringGearBase ParseByUnit(string unit, double maxMeasuredValue)
        {
            // A NaN maximum falls back to choosing by unit alone.
            if (double.IsNaN(maxMeasuredValue)) return ParseByUnit(unit);

            MeasuringGearBase result = null;
            if (!string.IsNullOrEmpty(unit))
            {
                string key = unit.ToUpper();

                // The thresholds are in the unit's own scale: mA here, mV, V, kΩ or Ω below. For
                // example, "mA" with 4.5 gives I10mA. A value of zero or below meets the first
                // test, so it takes the smallest gear.
                if (key.Contains("MA"))
                {
                    if (maxMeasuredValue <= 1) result = CurrentMeasuringGear.I1mA;
                    else if (maxMeasuredValue <= 10) result = CurrentMeasuringGear.I10mA;
                    else if (maxMeasuredValue <= 100) result = CurrentMeasuringGear.I100mA; 
                }
                else if (key.Contains("MV"))
                {
                    if (maxMeasuredValue <= 100)result = VoltageMeasuringGear.U100mV;
                }
                else if (key.Contains("V"))
                {
                    if (maxMeasuredValue <= 1) result = VoltageMeasuringGear.U1V;
                    else if (maxMeasuredValue <= 10) result = VoltageMeasuringGear.U10V;
                    else if (maxMeasuredValue <= 50) result = VoltageMeasuringGear.U50V;
                    else if (maxMeasuredValue <= 100) result = VoltageMeasuringGear.U100V;
                    else if (maxMeasuredValue <= 1000) result = VoltageMeasuringGear.U1000V;
                }
                else if (key.Contains("KOHM"))
                {
                    // The value is in kilo-ohms. For example, 25 gives R40Kohm, whose MaxValue is
                    // 40000 Ω.
                    if (maxMeasuredValue <= 1) result = ResistanceMeasuringGear.R1Kohm;
                    else if (maxMeasuredValue <= 10) result = ResistanceMeasuringGear.R10Kohm;
                    else if (maxMeasuredValue <= 40) result = ResistanceMeasuringGear.R40Kohm;
                    else if (maxMeasuredValue <= 100) result = ResistanceMeasuringGear.R100Kohm;
                }
                else if (key.Contains("OHM"))
                {
                    if (maxMeasuredValue <= 100) result = ResistanceMeasuringGear.R100ohm;
                }

            }

            // When the value is above every threshold, or the unit has no threshold branch, the
            // unit-only overload decides. For example, "mA" with 150 ends up at I100mA.
            return result??ParseByUnit(unit);
        }

        /// <summary>
        /// 0电阻测量 1电压测量  -1错误
        /// </summary>
        public Int32 GetTestMode()
        {
            // Resistance-based gears give 0, and thermocouple and voltage gears give 1. Every
            // other type, such as current or switch, gives -1.
            if (this is RTDMeasuringGear || this is ResistanceMeasuringGear || this is ThermistorMeasuringGear) return 0;
            else if (this is TCMeasuringGear || this is VoltageMeasuringGear) return 1;
            else return -1;
        }

        /// <summary>
        /// Decides by runtime type alone. HART, PA and FFMeasuringGear instances count as fieldbus
        /// gears, whatever their range.
        /// </summary>
        public bool IsFieldbusGear()
        {
            if (this is HARTMeasuringGear) return true;
            else if (this is PAMeasuringGear) return true;
            else if (this is FFMeasuringGear) return true;

            return false;
        }
    }
}
