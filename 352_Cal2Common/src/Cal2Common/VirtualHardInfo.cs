namespace Cal2Common
{
    /// <summary>
    /// Hardware identifiers of a virtual machine, which <c>Cal2.Util.SystemInfo</c> asks for first
    /// and, when one is blank, reads from the real hardware (WMI, NetBIOS, registry) instead.
    /// </summary>
    /// <remarks>
    /// The identifiers feed the licence's machine fingerprint. No virtual hardware is known here,
    /// so every identifier is null and the real hardware is always read: nothing overrides the
    /// machine the licence is bound to.
    /// </remarks>
    public static class VirtualHardInfo
    {
        /// <summary>
        /// CPU id of the virtual machine, or null.
        /// </summary>
        public static string GetCpuId()
        {
            return null;
        }

        /// <summary>
        /// Main board id of the virtual machine, or null.
        /// </summary>
        public static string GetMainBoardID()
        {
            return null;
        }

        /// <summary>
        /// Main hard disk id of the virtual machine, or null.
        /// </summary>
        public static string GetMainHardDiskId()
        {
            return null;
        }

        /// <summary>
        /// MAC address of the virtual machine, or null.
        /// </summary>
        public static string GetMacAddress()
        {
            return null;
        }
    }
}
