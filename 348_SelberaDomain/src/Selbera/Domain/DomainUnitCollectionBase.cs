using System;
using System.Collections.Generic;
using System.Linq;

namespace Selbera.Domain
{
    /// <summary>
    /// The units one physical quantity accepts (all temperature units, all pressure units, ...).
    /// Each quantity has one instance, reached through its collection's static Units property.
    /// </summary>
    [Serializable]
    public abstract class DomainUnitCollectionBase
    {
        private readonly List<Unit> _units = new List<Unit>();

        protected DomainUnitCollectionBase(IEnumerable<Unit> units)
        {
            _units.AddRange(units);
        }

        /// <summary>
        /// A copy of the units, in the order the collection lists them.
        /// </summary>
        public Unit[] UnitsArray
        {
            get { return _units.ToArray(); }
        }

        /// <summary>
        /// The kelvin, Celsius and Fahrenheit units among the collection's units (none for a
        /// quantity that is no temperature).
        /// </summary>
        public Unit[] UnitsArrayKCF
        {
            get
            {
                return _units.Where(u => u == Thermology.TemperatureUnit.K || u == Thermology.TemperatureUnit.C
                    || u == Thermology.TemperatureUnit.F).ToArray();
            }
        }

        /// <summary>
        /// The units a user picks from in the program's lists; all built-in units unless a
        /// quantity narrows them.
        /// </summary>
        public virtual Unit[] SystemUnitsArray
        {
            get { return UnitsArray; }
        }

        public int Count
        {
            get { return _units.Count; }
        }

        public bool Contains(Unit unit)
        {
            return (object)unit != null && _units.Any(u => u == unit);
        }

        /// <summary>
        /// The unit with the id; unknown when the collection has none.
        /// </summary>
        public Unit this[int value]
        {
            get { return _units.FirstOrDefault(u => u.Value == value) ?? Unit.unknown; }
        }

        /// <summary>
        /// The unit shown as the text (exact match); unknown when the collection has none.
        /// </summary>
        public Unit this[string display]
        {
            get { return _units.FirstOrDefault(u => u.Display == display) ?? Unit.unknown; }
        }

        /// <summary>
        /// The first unit that carries the name (see <see cref="Unit.Contains(string)"/>); unknown
        /// when none does.
        /// </summary>
        public Unit Parse(string name)
        {
            if (string.IsNullOrEmpty(name))
                return Unit.unknown;
            return _units.FirstOrDefault(u => u.Display == name)
                ?? _units.FirstOrDefault(u => u.Contains(name))
                ?? Unit.unknown;
        }

        public Unit Parse(int value)
        {
            return this[value];
        }

        public bool TryParse(string name, out Unit result)
        {
            result = Parse(name);
            return !result.IsEmpty();
        }

        public bool IsUnit(Unit unit)
        {
            return Contains(unit);
        }

        public bool IsUnit(string name)
        {
            return !Parse(name).IsEmpty();
        }
    }
}
