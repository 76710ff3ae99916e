/*
 * Transducer kinds; FRTD and FTH sit beside RTD and THER as separate values.
 */
using System.ComponentModel;

namespace Selbera.Comm.Devices.DAQ970A.Data
{
    public enum TransducerType
    {
        [Description("Unknown")] Unknown = 0,
        [Description("TCouple")] TC = 1,
        [Description("RTD")] RTD = 2,
        [Description("FRTD")] FRTD = 3,
        [Description("THERmistor")] THER = 4,
        [Description("FTHermistor")] FTH = 5
    }
}
