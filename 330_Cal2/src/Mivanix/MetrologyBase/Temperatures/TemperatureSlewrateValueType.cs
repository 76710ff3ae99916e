/*
 * Distinguishes a PWM slew-rate setting (0) from a numeric value (1).
 */
using System.Linq.Expressions;

namespace Cal2.MetrologyBase.Temperatures
{
    public enum TemperatureSlewrateValueType
    {
        PWM,
        Value
    }
}
