/*
 * The two voltage modes, DC and AC, with matching Description texts.
 */
using System.ComponentModel;

namespace Selbera.Comm.Devices.DAQ970A.Data
{
    public enum VoltageMode
    {
        [Description("DC")] DC = 0,
        [Description("AC")] AC = 1
    }
}
