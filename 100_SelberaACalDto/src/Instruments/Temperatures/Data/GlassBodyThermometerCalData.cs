/*
 * Holds glass liquid thermometer options: thermometer type, calibration level and immersion mode.
 * Each is byte-backed with 0 as its unset member. The calibration levels step by ten, so a numeric
 * comparison orders them.
 */
using Selbera.ACal.Dto.Interfaces;

namespace Selbera.ACal.Dto.Instruments.Temperatures.Data
{
    public enum GlassLiquidThermometerType : byte
    {
        None = 0,

        General = 1,

        Oil = 2,

        Coking = 3,
    }

    public enum GlassLiquidThermometerCalibrationLevel : byte
    {
        Unknown = 0,

        General = 10,

        Precision = 20
    }

    public enum ThermometerImmersionMode : byte
    {
        Unknown = 0,

        FullThermometer = 1,

        PartialThermometer = 2,

        FullThermometerAndPartialCal = 3
    }
}
