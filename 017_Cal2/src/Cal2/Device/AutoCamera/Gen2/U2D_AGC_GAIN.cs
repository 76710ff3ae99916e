/*
 * Channel gains take the values 16 to 19; the global gain is 2, outside that run.
 */
using System.Windows.Controls;
using Cal2.Device.Interfaces;

namespace Cal2.Device.AutoCamera.Gen2
{
    public enum U2D_AGC_GAIN
    {
        AGC_GAIN_RED_CHANNEL = 16,
        AGC_GAIN_GREEN_CHANNEL1 = 17,
        AGC_GAIN_GREEN_CHANNEL2 = 18,
        AGC_GAIN_BLUE_CHANNEL = 19,
        AGC_GAIN_GLOBAL = 2,
    }
}
