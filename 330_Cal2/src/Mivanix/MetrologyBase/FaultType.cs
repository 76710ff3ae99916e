/*
 * Classifies a fault as normal or as a pressure, control or system error.
 */
namespace Cal2.MetrologyBase
{
    public enum FaultType
    {
        Normal,
        PressureErr,
        ControlErr,
        SystemErr
    }
}
