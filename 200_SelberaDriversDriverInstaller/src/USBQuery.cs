/*
 * Finds USB devices through WMI in two steps: it lists every Win32_USBControllerDevice
 * association, takes the quoted DeviceID from its Dependent path, pulls VID and PID out with a
 * regex, and for each device that passes the filter runs a Win32_PnPEntity query by that DeviceID
 * and copies its fields into a PnPEntityInfo. Devices are filtered by VID, PID and class GUID
 * (zero or Guid.Empty acting as a wildcard), by a list of exact VID/PID pairs, or by a PNP device
 * ID substring. Each overload returns null rather than an empty array when nothing is found, and
 * several members only forward to the three-argument overload.
 */
namespace Selbera.Drivers.DriverInstaller
{
    using System.Management;
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;

    /// <summary>
    ///     USBQuery 類別，可以使用 WMI 從系統中找出指定硬體的資訊
    /// </summary>
    internal class USBQuery
    {
        /// <summary>
        ///     取得所有 USB 裝置的 PnPEntityInfo 資訊
        /// </summary>
        /// <returns>
        ///     PnPEntityInfo 陣列，如果沒找到指定裝置，或發生錯誤，會傳回 Null
        /// </returns>
        public static PnPEntityInfo[] AllUsbDevices
        {
            // All filters off: every USB device whose ID contains a VID/PID pattern, or null if
            // there is none.
            get { return GetUsbDevice(0, 0, Guid.Empty); }
        }

        /// <summary>
        ///     取得指定 Vendor ID 與 Product ID 的 PnPEntityInfo 資訊
        /// </summary>
        /// <param name="VendorID">Vendor ID，若傳入 0 表示忽略 Vendor ID 的檢查</param>
        /// <param name="ProductID">Product ID，若傳入 0 表示忽略 Product ID 的檢查</param>
        /// <param name="ClassGuid">Class Guid，若傳入 Guid.Empty 表示忽略 Class Guid 的檢查</param>
        /// <returns>
        ///     PnPEntityInfo 陣列，如果沒找到指定裝置，或發生錯誤，會傳回 Null
        /// </returns>
        public static PnPEntityInfo[] GetUsbDevice(ushort VendorID, ushort ProductID, Guid ClassGuid)
        {
            var devices = new List<PnPEntityInfo>();
            // Each instance links a USB controller to one device; Dependent is a WMI object path
            // to that device.
            var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_USBControllerDevice");
            var collection = searcher.Get();

            if (collection != null)
            {
                foreach (ManagementObject item in collection)
                {
                    // Takes the text between the first and second '=', i.e. the DeviceID value
                    // still in its quotes and with doubled backslashes, e.g.
                    // "USB\\VID_1234&PID_ABCD\\5&1".
                    var t = (item["Dependent"] as string).Split('=')[1];
                    // Only uppercase hex digits match; IDs without this pattern are skipped
                    // entirely.
                    var m = Regex.Match(t, @"VID_[0-9|A-F]{4}&PID_[0-9|A-F]{4}");

                    if (m.Success)
                    {
                        // Offsets follow the fixed pattern: the VID digits start at 4, after
                        // "VID_", and the PID digits at 13, after "VID_xxxx&PID_"; "ABCD" parses
                        // to 43981.
                        var pVid = Convert.ToUInt16(m.Value.Substring(4, 4), 16);
                        // A zero argument accepts any VID; the PID is parsed only after the VID
                        // check passes.
                        if (VendorID != 0 && VendorID != pVid) continue;
                        var pPid = Convert.ToUInt16(m.Value.Substring(13, 4), 16);
                        if (ProductID != 0 && ProductID != pPid) continue;

                        // 依查詢條件，找出指定硬體
                        var pnpSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity WHERE DeviceID=" + t);
                        // t keeps its quotes and escaped backslashes, so appended as is it forms a
                        // valid WQL string literal; one query runs per device that passed the
                        // filters.
                        var pnpCollection = pnpSearcher.Get();
                        if (pnpCollection != null)
                            foreach (var entity in pnpCollection)
                            {
                                // Stays Guid.Empty when the entity has no ClassGuid, so any
                                // non-empty class filter excludes such devices.
                                Guid guid = Guid.Empty;
                                if (entity["ClassGuid"] != null)
                                    guid = new Guid(entity["ClassGuid"] as string);

                                if (ClassGuid != Guid.Empty && ClassGuid != guid)
                                    continue;
                                // 加入結果集
                                var info = new PnPEntityInfo()
                                {
                                    PNPDeviceID = entity["PNPDeviceID"] as string,
                                    Name = entity["Name"] as string,
                                    Description = entity["Description"] as string,
                                    Service = entity["Service"] as string,
                                    Status = entity["Status"] as string,
                                    VendorID = pVid,
                                    ProductID = pPid,
                                    ClassGuid = guid,
                                };
                                devices.Add(info);
                            }
                    }
                }
            }

            // Callers get null, not an empty array, when nothing matched.
            if (devices.Count == 0)
                return null;
            return devices.ToArray();
        }

        /// <summary>
        ///     取得指定 Vendor ID 與 Product ID 的 PnPEntityInfo 資訊
        /// </summary>
        /// <param name="VendorID">Vendor ID，若傳入 0 表示忽略 Vendor ID 的檢查</param>
        /// <param name="ProductID">Product ID，若傳入 0 表示忽略 Product ID 的檢查</param>
        /// <returns>
        ///     PnPEntityInfo 陣列，如果沒找到指定裝置，或發生錯誤，會傳回 Null
        /// </returns>
        public static PnPEntityInfo[] GetUsbDevice(ushort VendorID, ushort ProductID)
        {
            // Same as the three-argument overload with the class check off.
            return GetUsbDevice(VendorID, ProductID, Guid.Empty);
        }

        /// <summary>
        ///     取得清單中指定 Vendor ID 與 Product ID 的 PnPEntityInfo 資訊
        /// </summary>
        /// <param name="deviceList">要查詢的 Vendor ID 與 Product ID 清單</param>
        /// <returns>
        ///     PnPEntityInfo 陣列，如果沒找到指定裝置，或發生錯誤，會傳回 Null
        /// </returns>
        public static PnPEntityInfo[] GetUsbDevice(VID_PID[] deviceList)
        {
            // Always Empty here, so the class check below never skips an entity.
            Guid ClassGuid = Guid.Empty;
            var devices = new List<PnPEntityInfo>();
            var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_USBControllerDevice");
            var collection = searcher.Get();

            if (collection != null)
            {
                foreach (ManagementObject item in collection)
                {
                    var t = (item["Dependent"] as string).Split('=')[1];
                    var m = Regex.Match(t, @"VID_[0-9|A-F]{4}&PID_[0-9|A-F]{4}");

                    if (m.Success)
                    {
                        // Each list entry is compared with the device; a pair listed twice makes
                        // the same device be queried and added twice, and a null list throws once
                        // a device ID matches the regex.
                        for (int i = 0; i < deviceList.Length; i++)
                        {
                            var pVid = Convert.ToUInt16(m.Value.Substring(4, 4), 16);
                            var pPid = Convert.ToUInt16(m.Value.Substring(13, 4), 16);
                            // Both values must match exactly; unlike the other overloads, zero is
                            // not a wildcard here.
                            if (deviceList[i].VendorID != pVid) continue;
                            if (deviceList[i].ProductID != pPid) continue;

                            // 依查詢條件，找出指定硬體
                            var pnpSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity WHERE DeviceID=" + t);
                            var pnpCollection = pnpSearcher.Get();
                            if (pnpCollection != null)
                                foreach (var entity in pnpCollection)
                                {
                                    Guid guid = Guid.Empty;
                                    if (entity["ClassGuid"] != null)
                                        guid = new Guid(entity["ClassGuid"] as string);

                                    if (ClassGuid != Guid.Empty && ClassGuid != guid)
                                        continue;

                                    // 加入結果集
                                    var info = new PnPEntityInfo()
                                    {
                                        PNPDeviceID = entity["PNPDeviceID"] as string,
                                        Name = entity["Name"] as string,
                                        Description = entity["Description"] as string,
                                        Service = entity["Service"] as string,
                                        Status = entity["Status"] as string,
                                        VendorID = pVid,
                                        ProductID = pPid,
                                        ClassGuid = guid,
                                    };
                                    // Results keep the order of the WMI enumeration, not the order
                                    // of deviceList.
                                    devices.Add(info);
                                }
                        }
                    }
                }
            }

            // Returns null both when nothing matches and when the list is empty.
            if (devices.Count == 0)
                return null;
            return devices.ToArray();
        }

        /// <summary>
        ///     取得指定 Class GUID 的 PnPEntityInfo 資訊
        /// </summary>
        /// <param name="ClassGuid">Class Guid</param>
        /// <returns>
        ///     PnPEntityInfo 陣列，如果沒找到指定裝置，或發生錯誤，會傳回 Null
        /// </returns>
        public static PnPEntityInfo[] WhoUsbDevice(Guid ClassGuid)
        {
            // Filters by class GUID only; VID and PID are ignored.
            return GetUsbDevice(0, 0, ClassGuid);
        }

        /// <summary>
        ///     取得指定 PNP Device ID 的 PnPEntityInfo 資訊
        /// </summary>
        /// <param name="PNPDeviceID">PNP Device ID，若傳入 Null 則表示所有 USB 裝置</param>
        /// <returns>
        ///     PnPEntityInfo 陣列，如果沒找到指定裝置，或發生錯誤，會傳回 Null
        /// </returns>
        public static PnPEntityInfo[] GetUsbDevice(string PNPDeviceID)
        {
            var devices = new List<PnPEntityInfo>();
            var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_USBControllerDevice");
            var collection = searcher.Get();

            if (collection != null)
            {
                foreach (ManagementObject item in collection)
                {
                    var t = (item["Dependent"] as string).Split('=')[1];
                    // A null or empty ID turns the filter off, so every USB device with a VID/PID
                    // pattern is returned.
                    if (!string.IsNullOrEmpty(PNPDeviceID))
                    {
                        // The search skips the first and last character of t, which are the
                        // surrounding quotes. The text is compared ignoring case, and any
                        // substring counts as a match. Note that t still holds doubled
                        // backslashes, so the backslashes in PNPDeviceID are doubled before the
                        // comparison.
                        if (t.Length < 2 || t.IndexOf(PNPDeviceID.Replace("\\", "\\\\"), 1, t.Length - 2, StringComparison.OrdinalIgnoreCase) == -1)
                        {
                            // Devices whose ID does not contain the requested text are skipped
                            // before any PnP query.
                            continue;
                        }
                    }
                    // Even a device that matched by ID is left out if its ID has no uppercase
                    // VID/PID pattern.
                    var m = Regex.Match(t, @"VID_[0-9|A-F]{4}&PID_[0-9|A-F]{4}");

                    if (m.Success)
                    {
                        var pnpSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity WHERE DeviceID=" + t);
                        var pnpCollection = pnpSearcher.Get();
                        // No VID, PID or class filter applies here; every entity returned for the
                        // DeviceID is added.
                        if (pnpCollection != null)
                            foreach (var entity in pnpCollection)
                            {
                                Guid guid = Guid.Empty;
                                if (entity["ClassGuid"] != null)
                                    guid = new Guid(entity["ClassGuid"] as string);

                                // VID and PID come from the same regex match as the other
                                // overloads, parsed at the same fixed offsets.
                                var info = new PnPEntityInfo()
                                {
                                    PNPDeviceID = entity["PNPDeviceID"] as string,
                                    Name = entity["Name"] as string,
                                    Description = entity["Description"] as string,
                                    Service = entity["Service"] as string,
                                    Status = entity["Status"] as string,
                                    VendorID = Convert.ToUInt16(m.Value.Substring(4, 4), 16),
                                    ProductID = Convert.ToUInt16(m.Value.Substring(13, 4), 16),
                                    ClassGuid = guid
                                };
                                devices.Add(info);
                            }
                    }
                }
            }

            // Null when no device ID contains the requested text, as in the other overloads.
            if (devices.Count == 0)
                return null;
            return devices.ToArray();
        }
    }
}
