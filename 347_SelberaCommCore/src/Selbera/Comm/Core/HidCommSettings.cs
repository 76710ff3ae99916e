using System;

namespace Selbera.Comm.Core
{
    /// <summary>
    /// Settings of a link to a USB HID device (e.g. the wireless gauges' master), found by its
    /// vendor and product ids.
    /// </summary>
    [Serializable]
    public class HidCommSettings : UsbCommSettings
    {
        public HidCommSettings(ushort vid, ushort pid)
            : base(vid, pid)
        {
        }
    }
}
