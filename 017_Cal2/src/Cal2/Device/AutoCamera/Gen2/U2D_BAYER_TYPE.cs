/*
 * Names the four orderings of the 2x2 Bayer colour pattern, numbered 0 to 3.
 */
using System.Windows.Controls;
using Cal2.Device.Interfaces;

namespace Cal2.Device.AutoCamera.Gen2
{
    public enum U2D_BAYER_TYPE
    {
        Bayer_BG = 0,
        Bayer_GB = 1,
        Bayer_RG = 2,
        Bayer_GR = 3,
    }
}
