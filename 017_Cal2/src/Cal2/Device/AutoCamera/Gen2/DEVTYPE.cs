/*
 * Camera models reported in U2D_DEVICE_INFO.Type, numbered 1 to 10, with UNKNOWN at -1.
 */
using System.Windows.Controls;
using Cal2.Device.Interfaces;

namespace Cal2.Device.AutoCamera.Gen2
{
    public enum DEVTYPE
    {
        UNKNOWN = -1,
        U2D130UC = 1,
        U2D130UM = 2,
        U2D125UC = 3,
        U2D125UM = 4,
        U2D120UC = 5,
        U2D120UM = 6,
        U2D034UC = 7,
        U2D034UM = 8,
        U2D030UC = 9,
        U2D030UM = 10,
        /// <summary>Same as <see cref="U2D130UC"/>.</summary>
        DEV_COLOR_VIDEO1 = U2D130UC,
        /// <summary>Same as <see cref="U2D130UM"/>.</summary>
        DEV_MONO_VIDEO1 = U2D130UM,
    }
}
