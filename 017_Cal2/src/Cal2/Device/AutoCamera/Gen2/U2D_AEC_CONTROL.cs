/*
 * Holds a single control, exposure time, with the value 1.
 */
using System.Windows.Controls;
using Cal2.Device.Interfaces;

namespace Cal2.Device.AutoCamera.Gen2
{
    public enum U2D_AEC_CONTROL
    {
        AEC_EXPOSURE_TIME = 1,
    }
}
