/*
 * Resolution keywords; here DEF takes value 0, unlike in RangeType.
 */
using System.ComponentModel;

namespace Selbera.Comm.Devices.DAQ970A.Data
{
    public enum ResolutionType
    {
        [Description("DEFAULT")] DEF = 0,
        [Description("MIN")] MIN = 1,
        [Description("MAX")] MAX = 2
    }
}
