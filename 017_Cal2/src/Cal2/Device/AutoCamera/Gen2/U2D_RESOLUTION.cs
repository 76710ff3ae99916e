/*
 * Frame sizes, largest first: 1280x1024 at 0 down to 640x480 at 4.
 */
using System.Windows.Controls;
using Cal2.Device.Interfaces;

namespace Cal2.Device.AutoCamera.Gen2
{
    public enum U2D_RESOLUTION
    {
        RES_1280_1024 = 0,
        RES_1280_960 = 1,
        RES_1024_768 = 2,
        RES_752_480 = 3,
        RES_640_480 = 4,
    }
}
