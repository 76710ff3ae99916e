/*
 * Lists thermometer fill liquids as int values 1–8. None = 0 is the default for an unset field.
 */
using Selbera.ACal.Dto.Interfaces;

namespace Selbera.ACal.Dto.Instruments.Temperatures.Data
{
    public enum ThermalFluidType
    {
        None = 0,

        Mercury = 1,

        BorosilicateGlassMercury = 2,

        MercuryAlloy = 3,

        Pentane = 4,

        Toluene = 5,

        Alcohol = 6,

        Kerosene = 7,

        KeroseneMixture = 8,
    }
}
