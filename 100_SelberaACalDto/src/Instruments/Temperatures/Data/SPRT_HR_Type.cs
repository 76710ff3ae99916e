/*
 * The values descend from A11 = 5 to 0, with None = -1 as the unset marker.
 */
using Selbera.ACal.Dto.Interfaces;

namespace Selbera.ACal.Dto.Instruments.Temperatures.Data
{
    public enum SPRT_HR_Type
    {
        A11 = 5,
        A10 = 4,
        A9B9 = 3,
        A8B8 = 2,
        A7B7C7 = 1,
        A6B6C6D6W660_323 = 0,
        None = -1
    }
}
