/*
 * Holds serial line settings and loads them from three sources: a section of an INI file, a
 * per-device element of the devices serial-port XML file, or Base64 text made by BuildXML. Both
 * file readers start from the same defaults: 9600 baud, 8 data bits, two stop bits and no parity.
 * Both turn stop-bit and parity text into the System.IO.Ports enums case-insensitively, sending
 * unknown text to Two and None. SaveSerialPortConfigByINI writes the keys that
 * LoadSerialPortConfigByINI reads, using the enum names, so values written by one are understood
 * by the other.
 */
using System;
using System.IO.Ports;
using System.Xml;
using Cal2.Util;
using System.IO;
using System.Windows;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Device.Communications
{
    [Serializable]
    public class SerialPortConfig
    {
        public int Baudrate { get; set; }

        public int DataBits { get; set; }

        public StopBits StopBits { get; set; }

        public Parity Parity { get; set; }

        public bool IsSpecifiedDeviceAddress { get; set; }

        /// <summary>
        /// Read from storage only when IsSpecifiedDeviceAddress is set; otherwise it keeps whatever
        /// the loader left, which is null for a new object.
        /// </summary>
        public string SpecifiedDeviceAddress { get; set; }

        public bool DtrEnable { get; set; }

        public bool RtsEnable { get; set; }


        /// <summary>
        /// Returns null when the file is missing or when any step throws, for example a Baudrate
        /// value such as "9600bps" that int.Parse rejects. Keys that read back null or empty keep
        /// the defaults set below.
        /// </summary>
        public static SerialPortConfig LoadSerialPortConfigByINI(string filePath, string section)
        {
            try
            {
                if (!File.Exists(filePath))
                    return null;
                SerialPortConfig serialPortConfig = new SerialPortConfig();

                // Defaults are applied first so that any key left empty in the file keeps them.
                serialPortConfig.Baudrate = 9600;
                serialPortConfig.DataBits = 8;
                serialPortConfig.StopBits = StopBits.Two;
                serialPortConfig.Parity = Parity.None;

                string szBaudrate = INIFile.ReadINIValue(filePath, section, "Baudrate");
                string szDataBits = INIFile.ReadINIValue(filePath, section, "DataBits");
                string szStopBits = INIFile.ReadINIValue(filePath, section, "StopBits");
                string szParity = INIFile.ReadINIValue(filePath, section, "Parity");
                string szIsSpecifiedDeviceAddress = INIFile.ReadINIValue(filePath, section, "IsSpecifiedDeviceAddress");
                // Only the exact text "1" counts as true, for this flag and for DtrEnable and
                // RtsEnable below; "true" or "yes" read as false.
                serialPortConfig.IsSpecifiedDeviceAddress = szIsSpecifiedDeviceAddress.Equals("1");
                if (serialPortConfig.IsSpecifiedDeviceAddress)
                    serialPortConfig.SpecifiedDeviceAddress = INIFile.ReadINIValue(filePath, section, "SpecifiedDeviceAddress");
                serialPortConfig.DtrEnable = INIFile.ReadINIValue(filePath, section, "DtrEnable") == "1";
                serialPortConfig.RtsEnable = INIFile.ReadINIValue(filePath, section, "RtsEnable") == "1";

                if (!string.IsNullOrEmpty(szBaudrate))
                {
                    serialPortConfig.Baudrate = int.Parse(szBaudrate);
                }

                if (!string.IsNullOrEmpty(szDataBits))
                {
                    serialPortConfig.DataBits = int.Parse(szDataBits);
                }

                if (!string.IsNullOrEmpty(szStopBits))
                {
                    // ToUpper makes the match case-insensitive, so "OnePointFive" as written by
                    // the save method matches. Anything unrecognized becomes Two, the same as the
                    // default.
                    switch (szStopBits.ToUpper())
                    {
                        case "NONE":
                            serialPortConfig.StopBits = StopBits.None;
                            break;
                        case "ONE":
                            serialPortConfig.StopBits = StopBits.One;
                            break;
                        case "TWO":
                            serialPortConfig.StopBits = StopBits.Two;
                            break;
                        case "ONEPOINTFIVE":
                            serialPortConfig.StopBits = StopBits.OnePointFive;
                            break;
                        default:
                            serialPortConfig.StopBits = StopBits.Two;
                            break;
                    }
                }

                if (!string.IsNullOrEmpty(szParity))
                {
                    // Parity names are matched the same way, and unknown text gives None.
                    switch (szParity.ToUpper())
                    {
                        case "EVEN":
                            serialPortConfig.Parity = Parity.Even;
                            break;
                        case "MARK":
                            serialPortConfig.Parity = Parity.Mark;
                            break;
                        case "NONE":
                            serialPortConfig.Parity = Parity.None;
                            break;
                        case "ODD":
                            serialPortConfig.Parity = Parity.Odd;
                            break;
                        case "SPACE":
                            serialPortConfig.Parity = Parity.Space;
                            break;
                        default:
                            serialPortConfig.Parity = Parity.None;
                            break;
                    }
                }
                return serialPortConfig;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Writes nothing when serialPortConfig is null. StopBits and Parity are written by enum
        /// name (e.g. "OnePointFive", "Even"), which the INI loader accepts after upper-casing.
        /// SpecifiedDeviceAddress is written even when the flag is "0", and a null address is
        /// written as empty text.
        /// </summary>
        public static void SaveSerialPortConfigByINI(SerialPortConfig serialPortConfig, string filePath, string section)
        {
            if (serialPortConfig != null)
            {
                INIFile.WriteINIValue(filePath, section, "Baudrate", serialPortConfig.Baudrate.ToString());
                INIFile.WriteINIValue(filePath, section, "DataBits", serialPortConfig.DataBits.ToString());
                INIFile.WriteINIValue(filePath, section, "StopBits", serialPortConfig.StopBits.ToString());
                INIFile.WriteINIValue(filePath, section, "Parity", serialPortConfig.Parity.ToString());
                INIFile.WriteINIValue(filePath, section, "IsSpecifiedDeviceAddress", serialPortConfig.IsSpecifiedDeviceAddress ? "1" : "0");
                INIFile.WriteINIValue(filePath, section, "SpecifiedDeviceAddress", serialPortConfig.SpecifiedDeviceAddress ?? string.Empty);
                INIFile.WriteINIValue(filePath, section, "DtrEnable", serialPortConfig.DtrEnable ? "1" : "0");
                INIFile.WriteINIValue(filePath, section, "RtsEnable", serialPortConfig.RtsEnable ? "1" : "0");
            }
        }

        /// <summary>
        /// A missing device element is not an error here: the defaults are returned. The XML file
        /// itself must load, because doc.Load sits outside the try and its exceptions reach the
        /// caller.
        /// </summary>
        public static SerialPortConfig LoadSerialPortConfig(string deviceID)
        {
            SerialPortConfig conf = new SerialPortConfig();
            XmlDocument doc = new XmlDocument();
            doc.Load(Wpf.ModuleBase.Cal2FileSystem.Instance.DevicesSerialPortFile);
            XmlNode node = null;

            try
            {
                // An invalid XPath built from deviceID is caught here and treated like a missing
                // element.
                node = doc.SelectSingleNode("//SerialPortConfig/" + deviceID);
            }
            catch (Exception)
            {
            }
            if (node == null)
            {
                conf.Baudrate = 9600;
                conf.DataBits = 8;
                conf.StopBits = StopBits.Two;
                conf.Parity = Parity.None;
                conf.IsSpecifiedDeviceAddress = false;
                conf.DtrEnable = false;
                conf.RtsEnable = false;
                return conf;
            }

            // A Baudrate or DataBits value of 0 is replaced with 9600 or 8, so 0 serves as "not
            // given". For example, DataBits="0" loads as 8.
            conf.Baudrate = XmlHelper.GetAttributeIntValue(node, "Baudrate");
            if (conf.Baudrate == 0) conf.Baudrate = 9600;

            conf.DataBits = XmlHelper.GetAttributeIntValue(node, "DataBits");
            if (conf.DataBits == 0) conf.DataBits = 8;

            conf.DtrEnable = XmlHelper.GetAttributeBooleanValue(node, "DtrEnable");
            conf.RtsEnable = XmlHelper.GetAttributeBooleanValue(node, "RtsEnable");

            string szStopBits = XmlHelper.GetAttributeStringValue(node, "StopBits");
            string szParity = XmlHelper.GetAttributeStringValue(node, "Parity");
            string szIsSpecifiedDeviceAddress = XmlHelper.GetAttributeStringValue(node, "IsSpecifiedDeviceAddress");

            // Only "1" turns the flag on, matching the INI format, and the address attribute is
            // read only then.
            conf.IsSpecifiedDeviceAddress = szIsSpecifiedDeviceAddress.Equals("1");

            if (conf.IsSpecifiedDeviceAddress)
            {
                string szSpecifiedDeviceAddress = XmlHelper.GetAttributeStringValue(node, "SpecifiedDeviceAddress");
                
                conf.SpecifiedDeviceAddress = szSpecifiedDeviceAddress;
            }

            // Uses the same case-insensitive mapping as the INI loader, with Two and None for
            // unknown text. There is no empty check here, so an empty attribute also lands in the
            // default branch.
            switch (szStopBits.ToUpper())
            {
                case "NONE":
                    conf.StopBits = StopBits.None;
                    break;
                case "ONE":
                    conf.StopBits = StopBits.One;
                    break;
                case "TWO":
                    conf.StopBits = StopBits.Two;
                    break;
                case "ONEPOINTFIVE":
                    conf.StopBits = StopBits.OnePointFive;
                    break;
                default:
                    conf.StopBits = StopBits.Two;
                    break;
            }

            switch (szParity.ToUpper())
            {
                case "EVEN":
                    conf.Parity = Parity.Even;
                    break;
                case "MARK":
                    conf.Parity = Parity.Mark;
                    break;
                case "NONE":
                    conf.Parity = Parity.None;
                    break;
                case "ODD":
                    conf.Parity = Parity.Odd;
                    break;
                case "SPACE":
                    conf.Parity = Parity.Space;
                    break;
                default:
                    conf.Parity = Parity.None;
                    break;
            }
            return conf;
        }

        /// <summary>
        /// Returns Base64 text of the binary-serialized object, which LoadConfig reads back.
        /// </summary>
        public string BuildXML()
        {            
            using (MemoryStream ms = Util.SerializerFactory.BinarySerialize(this))
            {
                return System.Convert.ToBase64String(ms.GetBuffer());
            }
        }

        /// <summary>
        /// Decodes and deserializes text from BuildXML. Invalid Base64 throws, and an object of
        /// another type yields null.
        /// </summary>
        public static SerialPortConfig LoadConfig(string config)
        {
            object o = Util.SerializerFactory.BinaryDeserialize(typeof(SerialPortConfig), System.Convert.FromBase64String(config));
            return o as SerialPortConfig;
        }
    }
}
