/*
 * Reads a device's USB vendor and product IDs from the devices USB XML file, using empty text when
 * the device element or an attribute is missing. It also converts the object to and from Base64
 * text through the binary serializer.
 */
using System;
using System.Xml;
using Cal2.Util;
using System.IO;

namespace Cal2.Device.Communications
{
    [Serializable]
    public class USBConfig
    {
        public string Vid { get; set; }

        public string Pid { get; set; }

        public static USBConfig LoadUSBConfig(string deviceID)
        {
            USBConfig conf = new USBConfig();
            XmlDocument doc = new XmlDocument();
            doc.Load(Wpf.ModuleBase.Cal2FileSystem.Instance.DevicesUSBFile);
            // The XPath is built from deviceID with no try around it. An ID that is not a valid
            // element name therefore throws to the caller, as does a file that cannot be loaded.
            XmlNode node = doc.SelectSingleNode("//USBConfig/" + deviceID);

            if (node == null)
            {
                conf.Vid = "";
                conf.Pid = "";
            }
            else
            {
                conf.Vid = XmlHelper.GetAttributeStringValue(node, "Vid");
                // A null result becomes empty text, so callers get "" whether the attribute is
                // absent or empty.
                if (string.IsNullOrEmpty(conf.Vid)) conf.Vid = "";
                conf.Pid = XmlHelper.GetAttributeStringValue(node, "Pid");
                if (string.IsNullOrEmpty(conf.Pid)) conf.Pid = "";
            }

            return conf;
        }

        public string BuildXML()
        {            
            using (MemoryStream ms = Util.SerializerFactory.BinarySerialize(this))
            {
                return System.Convert.ToBase64String(ms.GetBuffer());
            }
        }

        /// <summary>
        /// Reverses BuildXML. Invalid Base64 throws, and a payload of another type gives null.
        /// </summary>
        public static USBConfig LoadConfig(string config)
        {
            object o = Util.SerializerFactory.BinaryDeserialize(typeof(USBConfig), System.Convert.FromBase64String(config));
            return o as USBConfig;
        }
    }
}
