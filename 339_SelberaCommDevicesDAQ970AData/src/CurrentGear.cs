/*
 * Current range choices: each Description gives a fixed range in amperes, and AUTO sits at value
 * 0.
 */
using System.ComponentModel;

namespace Selbera.Comm.Devices.DAQ970A.Data
{
    public enum CurrentGear
    {
        [Description("AUTO")] AUTO = 0,
        [Description("0.000001")] I1μA = 1,
        /// <summary>
        /// Each step is ten times the last, for example 0.00001 here and 0.0001 next.
        /// </summary>
        [Description("0.00001")] I10μA = 2,
        [Description("0.0001")] I100μA = 3,
        [Description("0.001")] I1mA = 4,
        [Description("0.01")] I10mA = 5,
        [Description("0.1")] I100mA = 6,
        [Description("1")] I1A = 7,
        /// <summary>Same as <see cref="AUTO"/>.</summary>
        Auto = AUTO,
        /// <summary>Same as <see cref="I100μA"/>.</summary>
        I100uA = I100μA,
    }
}
