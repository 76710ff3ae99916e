/*
 * Lists the aneroid barometer and barograph variants, stored in a byte with None = 0 as the unset
 * default.
 */
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.References.Properties;

namespace Selbera.ACal.Dto.Instruments.Pressures.Data
{
    public enum AneroidBarometerType : byte
    {
        None = 0,

        GeneralAneroidBarometer = 1,

        PreciseAneroidBarometer = 2,

        HighlandAneroidBarometer = 3,

        DiaryAneroidBarograph = 4,

        WeeklyAneroidBarograph = 5,
    }
}
