/*
 * Voltage ranges whose Description texts give volts, from 0.1 at U100mV to 300 at U300V, plus AUTO
 * at 0.
 */
using System.ComponentModel;

namespace Selbera.Comm.Devices.DAQ970A.Data
{
    public enum VoltageGear
    {
        [Description("AUTO")] AUTO = 0,
        [Description("0.1")] U100mV = 1,
        [Description("1")] U1V = 2,
        [Description("10")] U10V = 3,
        [Description("100")] U100V = 4,
        [Description("300")] U300V = 5,
        /// <summary>Same as <see cref="AUTO"/>.</summary>
        Auto = AUTO,
    }
}
