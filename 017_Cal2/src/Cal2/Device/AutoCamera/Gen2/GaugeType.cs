/*
 * Gauge kinds numbered 0 to 5, with UNKNOWN placed apart at 255, outside that run.
 */
using System.Windows.Controls;
using Cal2.Device.Interfaces;

namespace Cal2.Device.AutoCamera.Gen2
{
    public enum GaugeType
    {
        TYPE_GENERAL = 0,
        TYPE_PRECISION = 1,
        TYPE_PRECISION01 = 2,
        TYPE_SPECIAL = 3,
        TYPE_DIGITAL_211 = 4,
        TYPE_DIGITAL_273 = 5,
        UNKNOWN = 255,
    }
}
