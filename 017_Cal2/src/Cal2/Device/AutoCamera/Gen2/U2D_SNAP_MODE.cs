/*
 * Selects CONTINUATION snapping or a soft or hard trigger.
 */
using System.Windows.Controls;
using Cal2.Device.Interfaces;

namespace Cal2.Device.AutoCamera.Gen2
{
    public enum U2D_SNAP_MODE
    {
        CONTINUATION = 0,
        SOFT_TRIGGER = 1,
        HARD_TRIGGER = 2,
    }
}
