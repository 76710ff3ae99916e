using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Cal2.Util.Broadcast
{
    /// <summary>
    /// The local IPv4 address and the broadcast address of its network, for finding the services
    /// and devices on the local network.
    /// </summary>
    public class IPAddressQuery
    {
        /// <summary>
        /// The IPv4 address of the first network interface that is up (loopback and tunnels left
        /// out).
        /// </summary>
        /// <returns>false when there is none (<paramref name="address"/> is then loopback).</returns>
        public static bool GetLocalIP(out IPAddress address)
        {
            UnicastIPAddressInformation info = GetLocalUnicast();
            address = info != null ? info.Address : IPAddress.Loopback;
            return info != null;
        }

        /// <summary>
        /// The broadcast address of the network of the local IPv4 address.
        /// </summary>
        public static bool GetBroadcastAddress(ref IPAddress broadcastAddress)
        {
            UnicastIPAddressInformation info = GetLocalUnicast();
            return info != null && GetBroadcastAddressWithPara(info.Address, info.IPv4Mask, ref broadcastAddress);
        }

        /// <summary>
        /// The broadcast address of the network of <paramref name="address"/> with
        /// <paramref name="mask"/>: the address with every host bit set.
        /// </summary>
        public static bool GetBroadcastAddressWithPara(IPAddress address, IPAddress mask, ref IPAddress broadcastAddress)
        {
            if (address == null || mask == null || address.AddressFamily != AddressFamily.InterNetwork)
            {
                return false;
            }
            byte[] ip = address.GetAddressBytes();
            byte[] maskBytes = mask.GetAddressBytes();
            if (ip.Length != maskBytes.Length)
            {
                return false;
            }
            byte[] result = new byte[ip.Length];
            for (int i = 0; i < ip.Length; i++)
            {
                result[i] = (byte)(ip[i] | ~maskBytes[i]);
            }
            broadcastAddress = new IPAddress(result);
            return true;
        }

        private static UnicastIPAddressInformation GetLocalUnicast()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up
                    && n.NetworkInterfaceType != NetworkInterfaceType.Loopback
                    && n.NetworkInterfaceType != NetworkInterfaceType.Tunnel)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .FirstOrDefault(u => u.Address.AddressFamily == AddressFamily.InterNetwork);
        }
    }
}
