using System.Net;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram
{
    /// <summary>
    /// One pressure scanner that answered the discovery broadcast, as parsed from its reply.
    /// ToString gives the scanner's address, by which replies are told apart.
    /// </summary>
    public class PressureScannerScanInfo
    {
        /// <summary>
        /// Position in the list of discovered scanners, from 1.
        /// </summary>
        public int SerialNumber { get; set; }

        public IPAddress Address { get; set; }

        public string MACAddress { get; set; }

        public string SN { get; set; }

        public string Model { get; set; }

        public string Version { get; set; }

        public bool TCPIsConnected { get; set; }

        public bool IPIsAllocate { get; set; }

        public int Port { get; set; }

        public string Subnet { get; set; }

        public bool IsDHCP { get; set; }

        public override string ToString()
        {
            return Address == null ? string.Empty : Address.ToString();
        }
    }
}
