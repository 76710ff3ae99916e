using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Whether a pressure controller measures, controls or vents.
    /// </summary>
    [Serializable]
    public enum PressureControlMode
    {
        Measure,
        Control,
        Vent,
    }
}
