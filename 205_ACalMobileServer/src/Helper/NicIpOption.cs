namespace ACalMobileServer.Helper
{
    /// <summary>
    /// One IPv4 address of a network card, as the local address choice offers it.
    /// </summary>
    public class NicIpOption
    {
        /// <summary>
        /// The network card's name.
        /// </summary>
        public string NicName { get; set; }

        /// <summary>
        /// The IPv4 address, e.g. "192.168.1.20".
        /// </summary>
        public string IpAddress { get; set; }

        public override string ToString()
        {
            return NicName + "  " + IpAddress;
        }
    }
}
