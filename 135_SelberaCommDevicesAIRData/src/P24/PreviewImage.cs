/*
 * Holds one preview image's raw bytes together with its DateTime timestamp.
 */
using System;
using Selbera.Comm.Devices.AIR.Data.P24;

namespace Selbera.Comm.Devices.AIR.Data.P24
{
    public class PreviewImage
    {
        public DateTime Timestamp { get; set; }

        public byte[] ImageData { get; set; }
    }
}
