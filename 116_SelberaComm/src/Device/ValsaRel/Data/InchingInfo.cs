
/*
 * Names inching outcomes with fixed numeric codes: 1014, then 1020 through 1025, skipping
 * 1015–1019.
 */
namespace Selbera.Comm.Device.ValsaRel.Data
{
    public enum InchingInfo
    {
        CannotInching = 1014,

        OverrunMaxPressure = 1020,

        OverrunMinPressure = 1021,

        PistonAtMaxPressure = 1022,
        PistonAtMinPressure = 1023,

        Err = 1024,

        None = 1025
    }
}
