/*
 * Temperature units C, K and F, each with a matching Description.
 */
using System.ComponentModel;

namespace Selbera.Comm.Devices.DAQ970A.Data
{
    public enum TUnit
    {
        [Description("C")] C = 0,
        [Description("K")] K = 1,
        [Description("F")] F = 2
    }
}
