using System.Linq;
using System.Net;

namespace Cal2.Util
{
    /// <summary>
    /// Tells the addresses of this computer from others.
    /// </summary>
    public static class IPHelper
    {
        /// <summary>
        /// Whether <paramref name="ip"/> (an address or a host name) is this computer: a loopback
        /// address, or one of the addresses of the local host.
        /// </summary>
        public static bool IslocalIp(string ip)
        {
            if (string.IsNullOrWhiteSpace(ip))
            {
                return false;
            }
            IPAddress[] addresses;
            try
            {
                addresses = IPAddress.TryParse(ip.Trim(), out IPAddress parsed) ? new[] { parsed } : Dns.GetHostAddresses(ip.Trim());
            }
            catch (System.Net.Sockets.SocketException)
            {
                return false;
            }
            IPAddress[] local = Dns.GetHostAddresses(Dns.GetHostName());
            return addresses.Any(a => IPAddress.IsLoopback(a) || local.Contains(a));
        }
    }
}
