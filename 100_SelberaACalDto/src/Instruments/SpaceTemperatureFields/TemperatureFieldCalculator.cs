/*
 * Holds byte-backed options for temperature-field instruments: test equipment type, heat-treatment
 * furnace type and furnace calibration level.
 */
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.References.Properties;

namespace Selbera.ACal.Dto.Instruments.SpaceTemperatureFields
{
    public enum EnvironmentalTestEquipmentType : byte
    {
        None = 0,

        Temperature = 1,

        DampHeat = 2,

        AlternatingDampHeat = 3,
    }
    
    public enum ThermalTreatmentFurnaceType : byte
    {
        None = 0,

        Cycle = 1,

        Continuity = 2
    }

    /// <summary>
    /// Levels step by ten so that Level3A = 35 fits between Level3 and Level4. Numeric comparison
    /// therefore still orders the levels correctly.
    /// </summary>
    public enum ThermalTreatmentFurnaceCalibrationLevel : byte
    {
        None = 0,

        Level1 = 10,

        Level2 = 20,

        Level3 = 30,

        Level3A = 35,

        Level4 = 40,

        Level5 = 50,

        Level6 = 60
    }
}
