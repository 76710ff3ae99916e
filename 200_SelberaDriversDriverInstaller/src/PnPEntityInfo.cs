using System;

namespace Selbera.Drivers.DriverInstaller
{
    /// <summary>
    /// One Plug and Play device as Win32_PnPEntity reports it, with the vendor and product IDs
    /// read from its device ID.
    /// </summary>
    public struct PnPEntityInfo
    {
        public string PNPDeviceID;
        public string Name;
        public string Description;
        public string Service;
        public string Status;
        public ushort VendorID;
        public ushort ProductID;
        public Guid ClassGuid;
    }
}
