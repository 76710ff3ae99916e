/*
 * Holds the settings for a cascade of devices. The communication mode and the serial settings are
 * shared by all devices, and the list holds the per-device addresses and identities. Setters go
 * through SetPropertyValue so that bound views are notified. BuildXML and LoadConfig round-trip
 * the whole object as Base64 text. GetCommConfig merges the shared settings with one device entry
 * into a CommunicationConfiguration.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using Cal2.Device.Communications;
using Cal2.Util;
using Cal2.Windows.Mvvm;

namespace Cal2.Device.Base.Communications
{
    [Serializable]
    public class CascadeCommConfig:SimpleViewModel
    {
        private CommunicationMode _CommMode;
        private ObservableCollection<CascadeDeviceCommConfig> _DeviceConfigs;
        /// <summary>
        /// Starts at 2; the shown code never ties this to the number of entries in DeviceConfigs.
        /// </summary>
        private int _DeviceCount=2;
        private SerialPortConfig _spConfig;

        public int DeviceCount
        {
            get { return _DeviceCount; }
            set { SetPropertyValue(ref _DeviceCount, value, () => DeviceCount); }
        }

        public CommunicationMode CommMode
        {
            get { return _CommMode; }
            set { SetPropertyValue(ref _CommMode, value, () => CommMode); }
        }

        public ObservableCollection<CascadeDeviceCommConfig> DeviceConfigs
        {
            get { return _DeviceConfigs; }
            set { SetPropertyValue(ref _DeviceConfigs, value, () => DeviceConfigs); }
        }

        public SerialPortConfig SerialPortConfig
        {
            get { return _spConfig; }
            set { SetPropertyValue(ref _spConfig, value, () => SerialPortConfig); }
        }


        /// <summary>
        /// Despite its name, this returns Base64 text of the binary-serialized object rather than
        /// XML. Every field must therefore be serializable.
        /// </summary>
        public string BuildXML()
        {
            using (MemoryStream ms = SerializerFactory.BinarySerialize(this))
            {
                return Convert.ToBase64String(ms.GetBuffer());
            }
        }

        /// <summary>
        /// Reverses BuildXML; the "as" cast returns null when the decoded object is not a
        /// CascadeCommConfig.
        /// </summary>
        public static CascadeCommConfig LoadConfig(string config)
        {
            object m = SerializerFactory.BinaryDeserialize(typeof(CascadeCommConfig), System.Convert.FromBase64String(config));
            return m as CascadeCommConfig;
        }

        /// <summary>
        /// Mode and serial settings come from this cascade, while port, address, index, serial
        /// number and tag come from the device entry. The integer port is turned into text.
        /// </summary>
        public CommunicationConfiguration GetCommConfig(CascadeDeviceCommConfig deviceConfig)
        {
            CommunicationConfiguration commCfg = new CommunicationConfiguration();
            commCfg.CommunicationMode = this.CommMode;
            commCfg.SerialPort = deviceConfig.SerialPort;
            commCfg.IPAddress = deviceConfig.IPAddress;
            commCfg.Port = deviceConfig.Port.ToString();
            commCfg.SerialPortConfig = this.SerialPortConfig;
            commCfg.HostDeviceIndex = deviceConfig.DeviceIndex;
            commCfg.DeviceSN = deviceConfig.DeviceSN;
            commCfg.DeviceTag = deviceConfig.DeviceTag;
            return commCfg;
        }
    }
}
