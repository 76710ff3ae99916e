/*
 * Loads the supported USB devices, and the software products that use them, from Products.xml in
 * the assembly's Drivers\USB folder, and hands both out through a single shared ProductManager.
 * DeviceList and SoftwareList each call LoadConfigs on first access. LoadConfigs fills both lists
 * in one pass, devices first, so that software entries can link to them by name. GetSupportDevices
 * turns one product's devices, or all devices, into vendor and product ID pairs. DeviceInfo
 * derives the hardware ID, status text and .inf path that the driver install uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using System.Reflection;

namespace Selbera.Drivers.DriverInstaller
{
    public class ProductManager
    {
        static ProductManager _Instance;
        List<TelveriaSoftware> _SoftwareList;
        public static ProductManager Instance
        {
            get
            {
                // The instance is created on first access and reused on every access after that.
                if (_Instance == null)
                    _Instance = new ProductManager();

                return _Instance;
            }
        }
        private ProductManager() { }

        public List<TelveriaSoftware> SoftwareList
        {
            get
            {
                // If Products.xml cannot be loaded, LoadConfigs returns false and leaves the list
                // null, so callers can receive null and the next access tries to load again.
                if (_SoftwareList == null)
                {
                    LoadConfigs();
                }
                return _SoftwareList;
            }
        }

        List<DeviceInfo> _DeviceList;
        public List<DeviceInfo> DeviceList
        {
            get 
	        {	 
                if (_DeviceList == null)
                {
                    LoadConfigs();
                }
                return _DeviceList;
	        }
        }

        public bool LoadConfigs()
        {
            string productFile = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            productFile = Path.Combine(productFile, @"Drivers\USB\Products.xml");
            XmlDocument mydoc = new XmlDocument();
            try
            {
                mydoc.Load(productFile);
            }
            catch 
            {
                return false;
            }//End try
            // The lists are replaced only after the file has loaded, so a failed reload keeps any
            // lists from an earlier successful load.
            _DeviceList = new List<DeviceInfo>();
            XmlNodeList deviceNodeList = mydoc.SelectNodes("Products/Devices/Device");
            foreach (XmlNode node in deviceNodeList)
            {
                DeviceInfo device = new DeviceInfo();
                // Each Device element needs name, Model, VID, PID and InfFile attributes, since
                // every one of them is read through Value without a check.
                device.DeviceName = node.Attributes["name"].Value;
                device.Model = node.Attributes["Model"].Value;
                // VID and PID are hex text without a prefix; for example, "0403" parses to 1027.
                // Each must fit in 16 bits.
                device.Vid = UInt16.Parse(node.Attributes["VID"].Value, System.Globalization.NumberStyles.AllowHexSpecifier);
                device.Pid = UInt16.Parse(node.Attributes["PID"].Value, System.Globalization.NumberStyles.AllowHexSpecifier);
                device.InfFileName = node.Attributes["InfFile"].Value;                
                
                bool iscopy;
                // CommonDriver is optional; when it is missing or is not "true" or "false", the
                // flag keeps its default of false.
                if (node.Attributes["CommonDriver"] != null
                    && bool.TryParse(node.Attributes["CommonDriver"].Value, out iscopy))
                    device.isHasCommonDriver = iscopy;
                _DeviceList.Add(device);
            }//End foreach
            _SoftwareList = new List<TelveriaSoftware>();
            XmlNodeList softNodeList = mydoc.SelectNodes("Products/Softwares/Software");
            foreach (XmlNode node in softNodeList)
            {
                TelveriaSoftware softwareInfo = new TelveriaSoftware();
                softwareInfo.Name = node.Attributes["name"].Value;

                // support holds a comma-separated list of device names that are compared exactly,
                // including case and spaces, so "A, B" does not match a device named "B". Names
                // that match no device are skipped.
                string[] supportDevices = node.Attributes["support"].Value.Split(',');
                for (int deviceIndex = 0; deviceIndex < supportDevices.Length; deviceIndex++)
                {
                    DeviceInfo temp = _DeviceList.FirstOrDefault(t => t.DeviceName.Equals(supportDevices[deviceIndex]));
                    if (temp != null)
                    {
                        softwareInfo.SupportDevices.Add(temp);
                    }
                }//End for

                _SoftwareList.Add(softwareInfo);
            }
            return true;
        }

        public VID_PID[] GetSupportDevices(TelveriaSoftwareName softName)
        {
            List<DeviceInfo> deviceList = new List<DeviceInfo>();
            // Unknown, or a product name that is not in the file, falls back to the full device
            // list.
            if (softName == TelveriaSoftwareName.Unknown)
            {
                deviceList = ProductManager.Instance.DeviceList;
            }//End if
            else
            {
                List<TelveriaSoftware> softwareList = SoftwareList;
                TelveriaSoftware soft = softwareList == null ? null : softwareList.FirstOrDefault(t => t.Name == softName.ToString());
                if (soft != null)
                    deviceList = soft.SupportDevices;
                else
                    deviceList = ProductManager.Instance.DeviceList;
            }
            List<VID_PID> list = new List<VID_PID>();
            // deviceList is null only when loading failed, and in that case an empty array is
            // returned.
            if (deviceList != null)
            {
                foreach (DeviceInfo item in deviceList)
                {
                    list.Add(new VID_PID()
                    {
                        VendorID = item.Vid,
                        ProductID = item.Pid
                    });
                } 
            }
            VID_PID[] deviceIDs = list.ToArray();
            return deviceIDs;
        }           
    }

    public class DeviceInfo
    {
        public string DeviceName { get; set; }
        public string Model { get; set; }
        public string DisplayName
        {
            // The resource string found under "DEVICENAME_" plus DeviceName is appended to Model
            // with no separator.
            get { return Model + Properties.Resources.ResourceManager.GetString("DEVICENAME_" + DeviceName); }
        }

        public UInt16 Vid { get; set; }
        public UInt16 Pid { get; set; }
        public bool isHasCommonDriver { get; set; }

        /// <summary>
        /// The resource key of the device's display name.
        /// </summary>
        public string ResxName { get; set; }

        /// <summary>
        /// Whether the device connects through an aviation-plug-to-USB (FTDI) adapter.
        /// </summary>
        public bool IsFTDI
        {
            get { return Datas.Enums.AviationPlugToUSBInfo.Devices.Exists(t => t.DeviceName == DeviceName); }
        }

        public string HardwareID
        {
            get
            {
                // The IDs are written as four uppercase hex digits with a fixed revision; for
                // example, Vid 0x0403 and Pid 0x6001 give USB\VID_0403&PID_6001&REV_0000.
                return string.Format("USB\\VID_{0}&PID_{1}&REV_0000", Vid.ToString("X4"), Pid.ToString("X4"));
            }
        }
        public USBDeviceStatus Status { get; set; }
        public string InfFileName { get; set; }

        public DeviceInfo()
        {
        }

        public DeviceInfo(string deviceName, UInt16 vid, UInt16 pid,bool iscopy)
        {
            DeviceName = deviceName;
            Vid = vid;
            Pid = pid;
            isHasCommonDriver = iscopy;
        }
        public string GetDeviceStatusString()
        {
            // Both the not-installed and exception states show the uninstall text, and any other
            // status shows "---".
            if (Status == USBDeviceStatus.OnlineAndUninstallDriver
                || Status == USBDeviceStatus.OnlineAndException
                )
                return Properties.Resources.Uninstall;
            else if (Status == USBDeviceStatus.OnlineAndInstalledDriver)
                return Properties.Resources.Installed;
            return "---";
        }

        /// <summary>
        /// Get device's .inf file path
        /// </summary>
        public string GetInfFilePath()
        {
            string executePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // The .inf file sits in Drivers\<DeviceName>\<short OS name> under the assembly
            // folder, so each device needs a separate folder for each OS name.
            string dirPapth = Path.Combine(executePath, @"Drivers", DeviceName, OSHelper.GetShortOSName());
            return Path.Combine(dirPapth, InfFileName);
        }
    }

    public class TelveriaSoftware
    {
        public string Name { get; set; }
        public List<DeviceInfo> SupportDevices
        {
            get { return _supportDevices; }
            set { _supportDevices = value; }
        }
        /// <summary>
        /// The list starts out empty, so LoadConfigs can add devices to it without creating a list
        /// first.
        /// </summary>
        private List<DeviceInfo> _supportDevices = new List<DeviceInfo>();

    }
}
