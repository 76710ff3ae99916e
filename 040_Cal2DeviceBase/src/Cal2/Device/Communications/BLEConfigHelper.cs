using System;
using System.IO;
using System.Xml;
using Cal2.Util;

namespace Cal2.Device.Communications
{
    /// <summary>
    /// Reads the Bluetooth device configuration (<c>BLEConfig.xml</c>): one child of
    /// <c>BLEConfig</c> a device, named by the driver's DeviceID, with its Pid, its GATT UUIDs and
    /// flags such as IsLabDevice ("1" when set).
    /// </summary>
    public class BLEConfigHelper
    {
        private static readonly BLEConfigHelper _Instance = new BLEConfigHelper();

        public static BLEConfigHelper Instance
        {
            get { return _Instance; }
        }

        private BLEConfigHelper()
        {
        }

        /// <summary>
        /// The Pid of the device whose element is named <paramref name="deviceID"/>; empty when
        /// there is none.
        /// </summary>
        public string GetPidByDeviceID(string deviceID)
        {
            XmlNode root = LoadRoot();
            if (root == null)
            {
                return "";
            }
            foreach (XmlNode node in root.ChildNodes)
            {
                if (node.Name == deviceID)
                {
                    return XmlHelper.GetAttributeStringValue(node, "Pid") ?? "";
                }
            }
            return "";
        }

        /// <summary>
        /// The attribute <paramref name="attributeName"/> of the device whose Pid is
        /// <paramref name="pid"/>; empty when there is none.
        /// </summary>
        public string GetAttributesStrByPid(string pid, string attributeName)
        {
            XmlNode node = FindByPid(pid);
            if (node == null)
            {
                return "";
            }
            return XmlHelper.GetAttributeStringValue(node, attributeName) ?? "";
        }

        /// <summary>
        /// Whether the device of this Pid is marked as a lab device.
        /// </summary>
        public bool GetIsLabDeviceByPid(string pid)
        {
            return GetAttributesStrByPid(pid, "IsLabDevice") == "1";
        }

        /// <summary>
        /// Whether the device of this Pid is marked as a digital pressure gauge.
        /// </summary>
        public bool GetIsDigitalPressureGaugeByPid(string pid)
        {
            return GetAttributesStrByPid(pid, "IsDigitalPressureGauge") == "1";
        }

        private XmlNode FindByPid(string pid)
        {
            XmlNode root = LoadRoot();
            if (root == null || string.IsNullOrEmpty(pid))
            {
                return null;
            }
            foreach (XmlNode node in root.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element
                    && string.Equals(XmlHelper.GetAttributeStringValue(node, "Pid"), pid, StringComparison.OrdinalIgnoreCase))
                {
                    return node;
                }
            }
            return null;
        }

        private static XmlNode LoadRoot()
        {
            string file = Wpf.ModuleBase.Cal2FileSystem.Instance.BLEConfigFile;
            if (!File.Exists(file))
            {
                return null;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            return doc.SelectSingleNode("BLEConfig");
        }
    }
}
