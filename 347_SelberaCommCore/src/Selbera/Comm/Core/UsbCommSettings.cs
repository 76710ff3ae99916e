using System;

namespace Selbera.Comm.Core
{
    /// <summary>
    /// Settings of a USB link: the vendor and product ids and, where several devices share them,
    /// the location (port path) of the one meant.
    /// </summary>
    [Serializable]
    public class UsbCommSettings : CommSettings
    {
        public UsbCommSettings(ushort vid, ushort pid)
            : this(vid, pid, null)
        {
        }

        public UsbCommSettings(ushort vid, ushort pid, string location)
            : base(CommMode.USB)
        {
            Vid = vid;
            Pid = pid;
            Location = location;
        }

        public ushort Vid { get; set; }

        public ushort Pid { get; set; }

        public string Location { get; set; }

        /// <summary>
        /// The serial number (or, for a camera, the moniker string) of the device meant.
        /// </summary>
        public string SerialNumber { get; set; }

        public override string ToString()
        {
            return string.Format("VID_{0:X4}&PID_{1:X4}{2}", Vid, Pid, string.IsNullOrEmpty(Location) ? "" : "@" + Location);
        }
    }
}
