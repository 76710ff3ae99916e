using System;

namespace Selbera.IO.USB
{
    /// <summary>
    /// A USB vendor id and product id pair; two pairs with the same ids are equal.
    /// </summary>
    [Serializable]
    public class USBVidPid
    {
        public USBVidPid(ushort vid, ushort pid)
        {
            VID = vid;
            PID = pid;
        }

        public ushort VID { get; private set; }

        public ushort PID { get; private set; }

        public override bool Equals(object obj)
        {
            USBVidPid other = obj as USBVidPid;
            return other != null && other.VID == VID && other.PID == PID;
        }

        public override int GetHashCode()
        {
            return (VID << 16) | PID;
        }

        public override string ToString()
        {
            return string.Format("VID_{0:X4}&PID_{1:X4}", VID, PID);
        }
    }
}
