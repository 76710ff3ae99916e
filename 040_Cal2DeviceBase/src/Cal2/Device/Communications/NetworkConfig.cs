/*
 * Reads a device's network port from the devices network XML file, falling back to "8000" when the
 * device has no element or its Port attribute is empty.
 */
using System;
using System.Xml;
using Cal2.Util;

namespace Cal2.Device.Communications
{
    [Serializable]
    public class NetworkConfig
    {
        public string Port { get; set; }

        public static NetworkConfig LoadNetworkConfig(string deviceID)
        {
            NetworkConfig conf = new NetworkConfig();
            XmlDocument doc = new XmlDocument();
            doc.Load(Wpf.ModuleBase.Cal2FileSystem.Instance.DevicesNetworkFile);
            XmlNode node = null;

            // Appending deviceID builds an XPath. An ID that is not a valid element name makes
            // SelectSingleNode throw; that exception is caught here, so the default port is used.
            // A file that fails to load still throws to the caller.
            try
            {
                node = doc.SelectSingleNode("//NetworkConfig/" + deviceID);
            }
            catch (Exception)
            {
            }

            if (node == null)
            {
                conf.Port = "8000"; ;
            }
            else
            {
                conf.Port = XmlHelper.GetAttributeStringValue(node, "Port");
                if (string.IsNullOrEmpty(conf.Port)) conf.Port = "8000";
            }

            return conf;
        }
    }
}
