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
        Ch_meas_HART_1,
        /// <summary>Same as <see cref="Ch_meas_V_1V"/>.</summary>
        U1 = Ch_meas_V_1V,
        /// <summary>Same as <see cref="Ch_meas_V_10V"/>.</summary>
        U10 = Ch_meas_V_10V,
        /// <summary>Same as <see cref="Ch_meas_V_100mV"/>.</summary>
        U100 = Ch_meas_V_100mV,
        /// <summary>Same as <see cref="Ch_meas_mA_SINK"/>.</summary>
        I = Ch_meas_mA_SINK,
        /// <summary>Same as <see cref="Ch_meas_mA_SRC"/>.</summary>
        LoopPower = Ch_meas_mA_SRC,
    }
}
