using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// The brightness of an instrument's display; the number is the percentage its backlight
    /// command takes.
    /// </summary>
    [Serializable]
    public enum BackLightLevel
    {
        UnKnown = -1,
        BackLight_0 = 0,
        BackLight_10 = 10,
        BackLight_20 = 20,
        BackLight_30 = 30,
        BackLight_40 = 40,
        BackLight_50 = 50,
        BackLight_60 = 60,
        BackLight_70 = 70,
        BackLight_80 = 80,
        BackLight_90 = 90,
        BackLight_100 = 100,
    }
}
