namespace Cal2.Wpf.Modules.PressureScannerTestProgram
{
    /// <summary>
    /// Checks IPv4 settings as the adapter settings dialog saves them.
    /// </summary>
    public static class IPAddressValidateHelper
    {
        /// <summary>
        /// True for four dot-separated decimal parts, each 0 to 255.
        /// </summary>
        public static bool IsValidIPv4(string address)
        {
            if (string.IsNullOrEmpty(address))
                return false;
            string[] parts = address.Split('.');
            if (parts.Length != 4)
                return false;
            foreach (string part in parts)
            {
                int value;
                if (part.Length == 0 || part.Length > 3 || !int.TryParse(part, out value) || value < 0 || value > 255)
                    return false;
                foreach (char c in part)
                {
                    if (c < '0' || c > '9')
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A DHCP setting needs no addresses; otherwise the address and mask must be valid IPv4
        /// and the gateway either empty or valid IPv4.
        /// </summary>
        public static bool ValidateIPConfig(bool isDhcpEnabled, string ipAddress, string subnetMask, string gateway)
        {
            if (isDhcpEnabled)
                return true;
            return IsValidIPv4(ipAddress) && IsValidIPv4(subnetMask)
                && (string.IsNullOrEmpty(gateway) || IsValidIPv4(gateway));
        }
    }
}
