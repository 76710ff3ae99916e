/*
 * Holds one device's connection settings for every supported link type in a single serializable
 * object, with CommunicationModeID choosing which group of fields is in force. The
 * CommunicationMode property resolves that ID through CommunicationMode.Parse on every read, so
 * only the integer is stored. A round trip through BuildXML and LoadConfig therefore brings back
 * the shared mode instance rather than a copy. BindingConfigInfo reads the mode and formats the
 * matching fields into one text key, and BuildXML and LoadConfig turn the whole object into Base64
 * text and back through the binary serializer.
 */
using System;
using System.IO;

namespace Cal2.Device.Communications
{
    /// <summary>
    /// SerialPortServerType, SerialPortServerInfo and SerialPortConfig, which this class holds,
    /// carry the same attribute; the communication mode is kept only as its integer ID.
    /// </summary>
    [Serializable]
    public class CommunicationConfiguration
    {
        /// <summary>
        /// empty communication configuration instance
        /// </summary>
        public static readonly CommunicationConfiguration Empty;

        /// <summary>
        /// Empty is one shared instance built with all defaults. Every property has a public
        /// setter, so writing to Empty changes it for every caller that uses it.
        /// </summary>
        static CommunicationConfiguration()
        {
            Empty = new CommunicationConfiguration();
        }

        bool _IsManualConfig = false;

        /// <summary>
        /// IS MANUAUL CONFIG
        /// </summary>
        public bool IsManualConfig
        {
            get { return _IsManualConfig; }
            set
            {
                _IsManualConfig = value;
            }
        }

        /// <summary>
        /// Communication Mode ID
        /// </summary>
        public int CommunicationModeID { set; get; }        

        /// <summary>
        /// Communication Mode
        /// </summary>
        public CommunicationMode CommunicationMode
        {
            // Resolved on every read from CommunicationModeID. An ID that matches no predefined
            // mode gives null, and a new instance whose ID is still 0 gives CommunicationMode.NA.
            get
            {
                return CommunicationMode.Parse(this.CommunicationModeID);
            }
            set
            {
                // Setting null throws, since the ID is read from the value. Only the ID is kept,
                // so the getter later returns the shared instance with that ID rather than the
                // object passed in.
                this.CommunicationModeID = value.ID;
            }
        }

        /// <summary>
        /// IS SPECIFIED DEVICE ADDRESS
        /// </summary>
        public bool IsSpecifiedDeviceAddress { get; set; }

        /// <summary>
        /// INDICATE DEVICE ADDRESS
        /// </summary>
        public int DeviceAddress { get; set; }

        /// <summary>
        /// Channel Number
        /// </summary>
        public int ChannelNumber { get; set; }               

        public bool IsSpecifiedConfiguration { get; set; }

        /// <summary>
        /// Serial Port Server Type
        /// </summary>
        public SerialPortServerType SerialPortServerType { get; set; }

        /// <summary>
        /// Serial Port Server Information
        /// </summary>
        public SerialPortServerInfo SerialPortServerInfo { get; set; }

        /// <summary>
        /// serial port
        /// </summary>
        public string SerialPort { get; set; }

        /// <summary>
        /// BLED serial port
        /// </summary>
        public string BLEDSerialPort { get; set; }

        /// <summary>
        /// IPAddress
        /// </summary>
        public string IPAddress { get; set; }

        /// <summary>
        /// port
        /// </summary>
        string _Port = "8000";
        /// <summary>
        /// Defaults to "8000" until set; read by BindingConfigInfo in Network mode.
        /// </summary>
        public string Port
        {
            get
            {
                return _Port;
            }
            set
            {
                _Port = value;
            }
        }
        /// <summary>
        /// USB Vid
        /// </summary>
        public string Vid { get; set; }

        /// <summary>
        /// USB Pid
        /// </summary>
        public string Pid { get; set; }

        /// <summary>
        /// USB Location
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// BLE Mac Address
        /// </summary>
        public string BLEMacAddress { get; set; }

        /// <summary>
        /// GPIB Address
        /// </summary>
        public string GPIBAddress { get; set; }

        /// <summary>
        /// Mid
        /// </summary>
        public string Mid { get; set; }

        /// <summary>
        /// Indicate if this is a Bluetooth's device
        /// </summary>
        public bool IsBLEDevice { get; set; }

        /// <summary>
        /// ADV Version
        /// </summary>
        public int AdvVersion { get; set; }

        /// <summary>
        /// Scan Start Port
        /// </summary>
        public int ScanStartPort { get; set; }

        /// <summary>
        /// Scan End Port
        /// </summary>
        public int ScanEndPort { get; set; }

        /// <summary>
        /// Host Device Index
        /// </summary>
        public int HostDeviceIndex { get; set; }

        /// <summary>
        /// Server Address64
        /// </summary>
        public byte[] Address64 { get; set; }

        /// <summary>
        /// SerialPortConfig
        /// </summary>
        public SerialPortConfig SerialPortConfig { get; set; }

        /// <summary>
        /// Cascade Configuration
        /// </summary>
        public string CascadeConfig { get; set; }

        /// <summary>
        /// DeviceSN for P6300
        /// </summary>
        public string DeviceSN { get; set; }

        /// <summary>
        /// Options for USB Config, iPad's tag
        /// </summary>
        public string DeviceTag { get; set; }

        /// <summary>
        /// IPAddress
        /// </summary>
        string _TDAPIPAddress = "192.168.1.7";
        /// <summary>
        /// Preset default address for TDAP mode; together with TDAPPort it forms the TDAP binding
        /// key.
        /// </summary>
        public string TDAPIPAddress
        {
            get
            {
                return _TDAPIPAddress;
            }
            set
            {
                _TDAPIPAddress = value;
            }
        }

        /// <summary>
        /// port
        /// </summary>
        string _TDAPPort = "502";
        /// <summary>
        /// Defaults to "502"; used only by the TDAP branch of BindingConfigInfo.
        /// </summary>
        public string TDAPPort
        {
            get
            {
                return _TDAPPort;
            }
            set
            {
                _TDAPPort = value;
            }
        }

        /// <summary>
        /// BindingConfigInfo
        /// </summary>
        public string BindingConfigInfo
        {
            get
            {
                // These == tests compare references. They match because the CommunicationMode
                // getter always hands back the shared static instances that Parse finds. Example:
                // Network mode with Port left at its default gives the IPAddress text followed by
                // ":8000".
                if (this.CommunicationMode == CommunicationMode.SerialPort)
                {
                    return SerialPort;
                }
                else if (this.CommunicationMode == CommunicationMode.Network)
                {
                    return string.Format("{0}:{1}", IPAddress, Port);
                }
                else if (this.CommunicationMode == CommunicationMode.ZIGBEE)
                {
                    // ZigBee keys on vendor and product ID only: Vid "1234" and Pid "ABCD" give
                    // "VID_1234&PID_ABCD". The USB branch below also appends Location after a
                    // colon, e.g. "VID_1234&PID_ABCD:1-2".
                    return string.Format("VID_{0}&PID_{1}", Vid, Pid);
                }
                else if (this.CommunicationMode == CommunicationMode.USB)
                {
                    return string.Format("VID_{0}&PID_{1}:{2}", Vid, Pid, Location);
                }
                else if (this.CommunicationMode == CommunicationMode.Bluetooth)
                {
                    return BLEMacAddress;
                }
                else if (this.CommunicationMode == CommunicationMode.TDAP)
                {
                    return string.Format("{0}:{1}", TDAPIPAddress, TDAPPort);
                }
                else if (this.CommunicationMode == CommunicationMode.GPIB)
                {
                    return GPIBAddress;
                }
                else
                {
                    // Reached for Default, NA, HostToRelay, Cascade and Custom. It is also reached
                    // when the ID matches no mode, since a null mode equals none of the instances
                    // above.
                    return "";
                }
            }
        }

        /// <summary>
        /// Returns Base64 text, not XML. The object is binary-serialized into a memory stream and
        /// the stream's buffer is encoded; LoadConfig reads it back.
        /// </summary>
        public string BuildXML()
        {            
            using (MemoryStream ms = Util.SerializerFactory.BinarySerialize(this))
            {
                return System.Convert.ToBase64String(ms.GetBuffer());
            }
        }

       /// <summary>
       /// Decodes the Base64 text and deserializes it. Text that is not valid Base64 makes
       /// FromBase64String throw, and a payload of another type yields null through the as cast.
       /// </summary>
       public static CommunicationConfiguration LoadConfig(string config)
        {
            object o = Util.SerializerFactory.BinaryDeserialize(typeof(CommunicationConfiguration), System.Convert.FromBase64String(config));
            return o as CommunicationConfiguration;
        }     
    }
}
