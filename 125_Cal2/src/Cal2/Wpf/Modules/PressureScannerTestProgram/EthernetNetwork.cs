using System.Collections.ObjectModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram
{
    /// <summary>
    /// One network adapter of this computer with its IPv4 settings, or one saved group of such
    /// settings. SettingID is the adapter's ID (the ID the adapter-configuration helper takes);
    /// for a saved group it is the group's own ID.
    /// </summary>
    public class EthernetNetwork : SimpleViewModel
    {
        private string _SettingID;
        private string _Name;
        private string _IPAddress;
        private string _SubnetMask;
        private string _Gateway;
        private bool _IsDhcpEnabled;
        private bool _IsBeingConfigParameters;
        private string _ConfigStatusPrompt;

        public string SettingID
        {
            get { return _SettingID; }
            set { SetPropertyValue(ref _SettingID, value, () => SettingID); }
        }

        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, () => Name); }
        }

        public string IPAddress
        {
            get { return _IPAddress; }
            set { SetPropertyValue(ref _IPAddress, value, () => IPAddress); }
        }

        public string SubnetMask
        {
            get { return _SubnetMask; }
            set { SetPropertyValue(ref _SubnetMask, value, () => SubnetMask); }
        }

        public string Gateway
        {
            get { return _Gateway; }
            set { SetPropertyValue(ref _Gateway, value, () => Gateway); }
        }

        public bool IsDhcpEnabled
        {
            get { return _IsDhcpEnabled; }
            set { SetPropertyValue(ref _IsDhcpEnabled, value, () => IsDhcpEnabled); }
        }

        /// <summary>
        /// Whether the adapter is being given new settings right now.
        /// </summary>
        public bool IsBeingConfigParameters
        {
            get { return _IsBeingConfigParameters; }
            set { SetPropertyValue(ref _IsBeingConfigParameters, value, () => IsBeingConfigParameters); }
        }

        /// <summary>
        /// The progress text shown while the adapter is being configured.
        /// </summary>
        public string ConfigStatusPrompt
        {
            get { return _ConfigStatusPrompt; }
            set { SetPropertyValue(ref _ConfigStatusPrompt, value, () => ConfigStatusPrompt); }
        }

        /// <summary>
        /// The Ethernet and Wi-Fi adapters of this computer that are up and speak IPv4, each with
        /// its first IPv4 address, mask and gateway (empty when it has none).
        /// </summary>
        public static ObservableCollection<EthernetNetwork> GetEthernetAdapterInfoList()
        {
            ObservableCollection<EthernetNetwork> list = new ObservableCollection<EthernetNetwork>();
            foreach (NetworkInterface item in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (item.OperationalStatus != OperationalStatus.Up || !item.Supports(NetworkInterfaceComponent.IPv4)
                    || (item.NetworkInterfaceType != NetworkInterfaceType.Ethernet && item.NetworkInterfaceType != NetworkInterfaceType.Wireless80211))
                {
                    continue;
                }
                IPInterfaceProperties properties = item.GetIPProperties();
                UnicastIPAddressInformation address = properties.UnicastAddresses.FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork);
                GatewayIPAddressInformation gateway = properties.GatewayAddresses.FirstOrDefault(g => g.Address.AddressFamily == AddressFamily.InterNetwork);
                IPv4InterfaceProperties ipv4 = properties.GetIPv4Properties();
                list.Add(new EthernetNetwork
                {
                    SettingID = item.Id,
                    Name = item.Name,
                    IPAddress = address == null ? string.Empty : address.Address.ToString(),
                    SubnetMask = address == null || address.IPv4Mask == null ? string.Empty : address.IPv4Mask.ToString(),
                    Gateway = gateway == null ? string.Empty : gateway.Address.ToString(),
                    IsDhcpEnabled = ipv4 != null && ipv4.IsDhcpEnabled
                });
            }
            return list;
        }
    }
}
