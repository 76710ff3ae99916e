/*
 * Gives digital pressure gauges their own set-point type with no added fields.
 */
namespace Selbera.ACal.Dto.Reports.Pressures
{
    public class DigitalPressureGaugeSetPointData : PressureGaugeSetPointData
    {
    }
}
