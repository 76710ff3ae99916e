using System;

namespace Selbera.Drivers.DriverInstaller
{
    /// <summary>
    /// The short name of the running Windows version, the name of the per-system folder under
    /// Drivers\&lt;DeviceName&gt;.
    /// </summary>
    internal static class OSHelper
    {
        /// <summary>
        /// XP, Vista, Win7, Win8 or Win10 from the OS version (Win10 for any later one).
        /// </summary>
        public static string GetShortOSName()
        {
            Version v = Environment.OSVersion.Version;
            if (v.Major < 6) return "XP";
            if (v.Major == 6 && v.Minor == 0) return "Vista";
            if (v.Major == 6 && v.Minor == 1) return "Win7";
            if (v.Major == 6) return "Win8";
            return "Win10";
        }
    }
}
