using System;

namespace Selbera.Comm.Data.DPC
{
    /// <summary>
    /// The unit codes of a DPC task's input and output (<see cref="IDToTaskUnitConverter"/>).
    /// The numbers are not known from the code: the pressure codes are those of the DPC's
    /// pressure unit table (<see cref="UnitIDConverter.UnitCodeDictionary_Pressure"/>, Pa 0 to
    /// kgf/cm2 10); the others follow on in the order the converter lists them (temperature K, °C,
    /// °F as the table's comment gives).
    /// </summary>
    [Serializable]
    public enum IndicationID
    {
        UnitPa = 0,
        UnitKPa = 1,
        UnitMPa = 2,
        UnitPsi = 3,
        UnitBar = 4,
        UnitMbar = 5,
        UnitInHg = 6,
        UnitmmHg = 7,
        UnitInH2O = 8,
        UnitmmH2O = 9,
        UnitKgCm2 = 10,
        TemperatureUnitK = 11,
        TemperatureUnitC = 12,
        TemperatureUnitF = 13,
        FrequencyUnitHz = 14,
        ResistanceUnitOhm = 15,
        CurrentUnitmA = 16,
        VoltageUnitV = 17,
        VoltageUnitmV = 18,
        FlowUnit = 19,
    }
}
