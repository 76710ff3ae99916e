/*
 * Gathers the units of all the quantity collections into one shared instance, built on the first
 * read of Units. Reading it also builds each of those collections in turn.
 */
using System;
using System.Collections.Generic;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;

namespace Selbera.Domain
{
    /// <summary>
    /// Every built-in unit of every quantity, in one collection: what <see cref="Unit.Parse(string)"/>
    /// and the unit converter look units up in.
    /// </summary>
    [Serializable]
    public class UnitCollection : DomainUnitCollectionBase
    {
        private static UnitCollection _Units;

        private UnitCollection(IEnumerable<Unit> units)
            : base(units)
        {
        }

        public static UnitCollection Units
        {
            get
            {
                if (_Units == null)
                {
                    // The order is temperature, pressure, voltage, current, resistance, frequency,
                    // humidity, percent and flow units, with Unit.unknown appended last so that
                    // the unknown unit is a member too.
                    List<Unit> all = new List<Unit>();
                    all.AddRange(TemperatureUnitCollection.Units.UnitsArray);
                    all.AddRange(PressureUnitCollection.Units.UnitsArray);
                    all.AddRange(VoltageUnitCollection.Units.UnitsArray);
                    all.AddRange(CurrentUnitCollection.Units.UnitsArray);
                    all.AddRange(ResistanceUnitCollection.Units.UnitsArray);
                    all.AddRange(FrequencyUnitCollection.Units.UnitsArray);
                    all.AddRange(HumidityUnitCollection.Units.UnitsArray);
                    all.AddRange(Percent.PercentUnitCollection.Units.UnitsArray);
                    all.AddRange(VolFlowUnitCollection.Units.UnitsArray);
                    all.Add(Unit.unknown);
                    _Units = new UnitCollection(all);
                }
                // All later reads return this same instance without rebuilding the list.
                return _Units;
            }
        }
    }
}
