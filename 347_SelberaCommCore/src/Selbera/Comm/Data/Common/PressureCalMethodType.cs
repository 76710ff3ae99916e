using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// How a gauge's pressure calibration is stored: by pressure points (A/D, range, linear
    /// correction and temperature compensation) or by multi-temperature coefficients.
    /// </summary>
    [Serializable]
    public enum PressureCalMethodType
    {
        PressurePoint_AD_RS_LC_TC,
        Multi_AD_RS_LC_TC,
    }
}
