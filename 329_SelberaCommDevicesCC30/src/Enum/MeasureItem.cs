using System;

namespace Selbera.Comm.Devices.CC30.Enum
{
    /// <summary>
    /// The declaration order also sets the default value: default(MeasureItem) is Ch_meas_V_100mV.
    /// </summary>
    public enum MeasureItem
    {
        Ch_meas_V_100mV,
        Ch_meas_V_1V,
        Ch_meas_V_10V,
        Ch_meas_mA_SINK,
        Ch_meas_mA_SRC,
        Ch_meas_HART_0,
        Ch_meas_HART_1
    }
}
