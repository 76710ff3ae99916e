using System;
using System.Collections.Generic;

namespace Selbera.Domain
{
    /// <summary>
    /// A unit of measure: an id (Value), the text shown for it (Display), the names it is known by
    /// and the equivalence that links it to the base unit of its quantity. The built-in units of
    /// every quantity stand in the unit collections (TemperatureUnitCollection, ...), and
    /// <see cref="Parse(string)"/> looks a unit up in all of them.
    /// </summary>
    [Serializable]
    public class Unit : IEquatable<Unit>
    {
        /// <summary>
        /// The unknown unit: id 65535, which <see cref="IsEmpty()"/> always reports as empty.
        /// </summary>
        private static readonly Unit _unknown = new Unit(ushort.MaxValue, "unknown", "unknown Unit", new EquivalentAlgorithm(ushort.MaxValue));

        private int _value;
        private string _display;
        private string _discription;
        private string _symbol;
        private EquivalentAlgorithm _equivalence;
        private List<string> _names;

        public static Unit unknown
        {
            get { return _unknown; }
        }

        /// <summary>
        /// An empty unit, for serializers.
        /// </summary>
        public Unit()
        {
            _names = new List<string>();
        }

        /// <summary>
        /// Builds a unit whose symbol is its display text.
        /// </summary>
        public Unit(int value, string display, string discription, EquivalentAlgorithm equivalence, params string[] names)
            : this(value, display, discription, display, equivalence, names)
        {
        }

        /// <summary>
        /// Builds a unit. The display text is always its first name; null or empty names are dropped.
        /// </summary>
        public Unit(int value, string display, string discription, string symbol, EquivalentAlgorithm equivalence, params string[] names)
        {
            _value = value;
            _display = display;
            _discription = discription;
            _symbol = symbol;
            _equivalence = equivalence;
            _names = new List<string>();
            _names.Add(display);
            if (names != null)
            {
                foreach (string name in names)
                    if (!string.IsNullOrEmpty(name) && !_names.Contains(name))
                        _names.Add(name);
            }
        }

        /// <summary>
        /// The unit id.
        /// </summary>
        public int Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// The text shown for the unit, e.g. "kPa" or "℃".
        /// </summary>
        public string Display
        {
            get { return _display; }
            set { _display = value; }
        }

        /// <summary>
        /// The unit's full name, e.g. "Kilopascal".
        /// </summary>
        public string Discription
        {
            get { return _discription; }
            set { _discription = value; }
        }

        public string Symbol
        {
            get { return _symbol; }
            set { _symbol = value; }
        }

        /// <summary>
        /// How the unit's value follows from the value in the referenced unit.
        /// </summary>
        public EquivalentAlgorithm Equivalence
        {
            get { return _equivalence; }
            set { _equivalence = value; }
        }

        /// <summary>
        /// Every name the unit is known by, the display text first.
        /// </summary>
        public List<string> Names
        {
            get { return _names; }
            set { _names = value ?? new List<string>(); }
        }

        /// <summary>
        /// How many names the unit has (as Selbera.ACal.Dto.Unit counts them).
        /// </summary>
        public int NamesCount
        {
            get { return _names != null ? _names.Count : 0; }
        }

        /// <summary>
        /// True when the name is one of the unit's names, compared by <see cref="UnitStringToUpper"/>,
        /// so "KPA" matches "kPa" but "mbar" and "Mbar" stay apart.
        /// </summary>
        public bool Contains(string name)
        {
            if (string.IsNullOrEmpty(name))
                return false;
            string temp = UnitStringToUpper(name.Trim());
            foreach (string str in _names)
                if (UnitStringToUpper(str) == temp)
                    return true;
            return false;
        }

        /// <summary>
        /// A unit is empty when it has neither display nor description, or when its id lies outside
        /// 0..0xFFFE (so <see cref="unknown"/> is empty).
        /// </summary>
        public bool IsEmpty()
        {
            return (string.IsNullOrEmpty(_display) && string.IsNullOrEmpty(_discription))
                || _value < 0 || _value > 0xFFFE;
        }

        public static bool IsEmpty(Unit unit)
        {
            return (object)unit == null || unit.IsEmpty();
        }

        public bool IsUnit()
        {
            return !IsEmpty();
        }

        public static bool IsUnit(Unit unit)
        {
            return !IsEmpty(unit);
        }

        public static bool IsUnit(string unit)
        {
            return IsUnit(Parse(unit));
        }

        public static bool IsUnit(int value)
        {
            return IsUnit(Parse(value));
        }

        /// <summary>
        /// The first unit of all the built-in collections that carries the name; unknown when none does.
        /// </summary>
        public static Unit Parse(string name)
        {
            return UnitCollection.Units.Parse(name);
        }

        /// <summary>
        /// The built-in unit with the id; unknown when none has it.
        /// </summary>
        public static Unit Parse(int value)
        {
            return UnitCollection.Units[value];
        }

        public static bool TryParse(string name, out Unit result)
        {
            result = Parse(name);
            return !result.IsEmpty();
        }

        public static bool TryParse(int value, out Unit result)
        {
            result = Parse(value);
            return !result.IsEmpty();
        }

        /// <summary>
        /// Upper-cases unit text but keeps a leading 'm' or 'p' lower case, so milli/pico stay apart
        /// from mega/peta: "mbar" gives "mBAR", "MPa" gives "MPA". A lone "a" is kept as it is.
        /// </summary>
        public static string UnitStringToUpper(string unitString)
        {
            if (string.IsNullOrEmpty(unitString))
                return string.Empty;
            else if (unitString.Length == 1)
                return unitString == "a" ? unitString : unitString.ToUpper();
            else if (unitString[0] == 'm')
                return "m" + unitString.ToUpper().Substring(1);
            else if (unitString[0] == 'p')
                return "p" + unitString.ToUpper().Substring(1);
            else
                return unitString.ToUpper();
        }

        /// <summary>
        /// The mirror of <see cref="UnitStringToUpper"/>: a leading 'M' or 'P' and a lone "A" stay upper case.
        /// </summary>
        public static string UnitStringToLower(string unitString)
        {
            if (string.IsNullOrEmpty(unitString))
                return string.Empty;
            else if (unitString.Length == 1)
                return unitString == "A" ? unitString : unitString.ToLower();
            else if (unitString[0] == 'M')
                return "M" + unitString.ToLower().Substring(1);
            else if (unitString[0] == 'P')
                return "P" + unitString.ToLower().Substring(1);
            else
                return unitString.ToLower();
        }

        /// <summary>
        /// Units are equal when id and display are equal; two nulls are equal.
        /// </summary>
        public static bool operator ==(Unit u1, Unit u2)
        {
            if ((object)u1 == null || (object)u2 == null)
                return (object)u1 == null && (object)u2 == null;
            return u1._value == u2._value && u1._display == u2._display;
        }

        public static bool operator !=(Unit u1, Unit u2)
        {
            return !(u1 == u2);
        }

        public bool Equals(Unit other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return this == (obj as Unit);
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode() ^ (_display ?? string.Empty).GetHashCode();
        }

        public override string ToString()
        {
            return _display;
        }
    }
}
