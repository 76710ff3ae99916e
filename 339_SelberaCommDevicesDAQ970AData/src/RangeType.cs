/*
 * Range keywords; DEF is the member whose Description spells out DEFAULT in full.
 */
using System.ComponentModel;

namespace Selbera.Comm.Devices.DAQ970A.Data
{
    public enum RangeType
    {
        [Description("AUTO")] AUTO = 0,
        [Description("MIN")] MIN = 1,
        [Description("MAX")] MAX = 2,
        [Description("DEFAULT")] DEF = 3
    }
}
