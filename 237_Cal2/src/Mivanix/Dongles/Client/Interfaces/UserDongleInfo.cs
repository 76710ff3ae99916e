/*
 * Groups one dongle's hardware ID and version, model, native handle, license and user profile as
 * unchecked settable properties. Handle stays IntPtr.Zero until it is assigned.
 */
using System;

namespace Cal2.Dongles.Client.Interfaces
{
    public class UserDongleInfo
    {
        public string HardwareID { get; set; }
        public Version HardwareVersion { get; set; }
        public string Model { get; set; }
        public IntPtr Handle { get; set; }
        public LicenseInfo License { get; set; }
        public UserProfile UserProfile { get; set; }

    }
}
