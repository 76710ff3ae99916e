/*
 * Meter kinds. GageAnalysis.AnalysisType maps union cases 2 to 7 onto values one to six, and
 * anything else onto None.
 */
namespace Selbera.Comm.Devices.AIR.Data
{
    public enum MeterType
    {
        None,
        DialPressureGauge,
        PrecisionPressureGauge,
        DigitalPressureGauge,
        DigitalMultimeter,
        TemperatureController,
        PressureRegulator,
        PressureGauge = 7,
        DialDigitalPressureGauge = 8,
        PressureController = 9,
    }
}
