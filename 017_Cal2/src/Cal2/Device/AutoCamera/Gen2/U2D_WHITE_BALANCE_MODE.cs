/*
 * White balance mode, with automatic at 0 and manual at 1.
 */
using System.Windows.Controls;
using Cal2.Device.Interfaces;

namespace Cal2.Device.AutoCamera.Gen2
{
    public enum U2D_WHITE_BALANCE_MODE
    {
        AUTO_MODE = 0,
        MANUAL_MODE = 1,
    }
}
