/*
 * Maps a measurement unit to a signal type: empty units, and units matching no temperature or
 * pressure system unit, count as electric signals.
 */
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    public partial class TaskImportHelpers : DPC2TaskImportViewModel
    {
        private SignalType ConvertToSignalType(Unit unit)
        {
            if (Unit.IsEmpty(unit))
                return SignalType.ElectricSignal;

            var thermo = new List<Unit>(TemperatureUnitCollection.Units.SystemUnitsArray);
            // Units match by Value alone, and temperature is checked before pressure, so a Value
            // found in both collections yields Temperature.
            if (thermo.Any(t => t.Value == unit.Value))
                return SignalType.Temperature;

            var pressure = new List<Unit>(PressureUnitCollection.Units.SystemUnitsArray);
            if (pressure.Any(t => t.Value == unit.Value))
                return SignalType.Pressure;

            return SignalType.ElectricSignal;
        }

        private static readonly object _Lock = new object();
    }
}
