/*
 * Locates USB devices by vendor and product ID through USBQuery, classifies their driver state,
 * and stages driver files for manual installation. Each instance is bound in its constructor to
 * one entry of ProductManager's device list, found by device name. GetDeviceStatus and
 * ManualInstallDriver later use that entry's IDs and common-driver flag. The static members work
 * without an instance: GetDetectedDeviceDrivers matches plugged-in devices against the IDs a given
 * software supports, and DetectAndShowUninstallDriverDevices opens the setup form when that match
 * yields any devices. Status "OK" with a class GUID counts as installed, an empty class GUID as
 * driverless, and anything else as an exception state.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Selbera.Drivers.DriverInstaller.Forms;

#endregion

namespace Selbera.Drivers.DriverInstaller
{
    public class USBDriverInstaller
    {
        #region Fields (1) 

        /// <summary>
        /// Device-list entry matched by name; ManualInstallDriver reads its common-driver flag, so
        /// it must be non-null after construction.
        /// </summary>
        private DeviceInfo _MyDeviceInfo;

        #endregion Fields 

        #region Properties (3) 

        /// <summary>
        ///   硬件设备唯一VID。
        /// </summary>
        public UInt16 VID { get; set; }

        /// <summary>
        ///   硬件设备唯一PID。
        /// </summary>
        public UInt16 PID { get; set; }

        /// <summary>
        ///   硬件设备名称。
        /// </summary>
        public String DeviceName { get; set; }

        #endregion Properties 

        #region Constructors (2) 

        public USBDriverInstaller(string deviceName)
        {
            DeviceName = deviceName;
            // Takes the first entry whose name matches exactly (case-sensitive), so duplicate
            // names resolve to the earlier entry.
            _MyDeviceInfo =
                ProductManager.Instance.DeviceList.FirstOrDefault(
                    t => t.DeviceName.Equals(deviceName));
            // A name with no entry, or an entry whose VID or PID is zero, is rejected because
            // GetDeviceStatus could not locate the device.
            if (_MyDeviceInfo == null || _MyDeviceInfo.Vid == 0 || _MyDeviceInfo.Pid == 0)
            {
                throw new ArgumentException("The device name is necessary.");
            }
            VID = _MyDeviceInfo.Vid;
            PID = _MyDeviceInfo.Pid;
        }

        /// <summary>
        ///   初始化一个实例。
        /// </summary>
        /// <param name="deviceName"> 设备名称，用于区分自己的一台设备，设备的VID和PID并不是唯一。 </param>
        public USBDriverInstaller(string deviceName, UInt16 vid, UInt16 pid)
        {
            // VID and PID are assigned before validation, but the constructor throws on bad input,
            // so a half-set instance is never returned.
            VID = vid;
            PID = pid;
            if (String.IsNullOrEmpty(deviceName) || vid == 0 || pid == 0) throw new ArgumentException("The device name is necessary.");
            // The matched entry is kept only for its flags; the caller's VID and PID stay in force
            // even if they differ from the entry's.
            _MyDeviceInfo =
                ProductManager.Instance.DeviceList.FirstOrDefault(
                    t => t.DeviceName.Equals(deviceName));
            if (_MyDeviceInfo == null)
            {
                throw new ArgumentException("The device name is necessary.");
            }
            DeviceName = deviceName;
        }

        #endregion Constructors 

        #region Methods (5) 

        /// <summary>
        ///   枚举USB设备列表，并返回PnpEntity列表。
        /// </summary>
        /// <returns> PnP列表 </returns>
        public static PnPEntityInfo[] AllUsbDevices
        {
            get { return USBQuery.AllUsbDevices; }
        }

        /// <summary>
        /// Only a device that is present but has no driver, or is present with a faulty driver,
        /// counts as an error; Offline, installed and Unknown all return false.
        /// </summary>
        public static bool IsErrorDevice(USBDeviceStatus status)
        {
            if(status == USBDeviceStatus.OnlineAndUninstallDriver || status == USBDeviceStatus.OnlineAndException) return true;
            return false;
        }

        /// <summary>
        ///   获取设备是否已安装驱动程序。
        /// </summary>
        /// <returns> 设备状态 </returns>
        public USBDeviceStatus GetDeviceStatus()
        {
            try
            {
                // Guid.Empty is passed as the class filter, so devices without a driver class are
                // found too.
                var pnp = USBQuery.GetUsbDevice(VID, PID, Guid.Empty);
                if (pnp == null || pnp.Length == 0) return USBDeviceStatus.Offline;
                // Only the first matching entity is inspected; for example, a device reporting
                // "OK" with a real class GUID is installed, while one with an empty GUID is
                // driverless whatever its status says.
                if (pnp[0].Status == "OK" && pnp[0].ClassGuid != Guid.Empty) return USBDeviceStatus.OnlineAndInstalledDriver;
                if (pnp[0].ClassGuid == Guid.Empty) return USBDeviceStatus.OnlineAndUninstallDriver;
                return USBDeviceStatus.OnlineAndException;
            }
            catch
            {
                // Any exception from the query is reported as Unknown rather than propagated.
                return USBDeviceStatus.Unknown;
            }
        }

        /// <summary>
        ///   自动安装驱动程序。
        /// </summary>
        /// <returns> true-成功；false-失败 </returns>
        public bool AutoInstallDriver()
        {
            bool ret = false;
            return ret;
        }

        /// <summary>
        ///   手动安装驱动程序，复制驱动文件到用户文档目录制。
        /// </summary>
        public void ManualInstallDriver()
        {
            #region 拷贝驱动文件到"我的文档"目录下
            
            // Target is Documents\ACalDrivers\<DeviceName>, so each device gets its own folder.
            String myDriverPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ACalDrivers", DeviceName);
            //删除目前的驱动目录
            try
            {
                // Clearing the old folder first keeps files from an earlier copy from mixing with
                // the new set.
                if (Directory.Exists(myDriverPath)) FileSysHelper.DirectoryDelete(myDriverPath);
            }
            catch { }

            //当前执行文件目录
            string assmemblyDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            //拷贝通用驱动文件
            var commonDrvSrc = Path.Combine(assmemblyDir, "Drivers\\USB\\Common");
            if (Directory.Exists(commonDrvSrc))
            {
                // Common files are copied before the device files, so device-specific files land
                // in the same folder afterwards.
                if (_MyDeviceInfo.isHasCommonDriver)
                {
                    try { FileSysHelper.CopyDirectory(commonDrvSrc, myDriverPath, true, true); }
                    catch { }
                }
            }
            //拷贝设备驱动文件
            var deviceDrvSrc = Path.Combine(assmemblyDir, "Drivers\\USB", DeviceName);
            // Without a device-specific folder the method returns before opening anything, even if
            // common files were already copied.
            if (!Directory.Exists(deviceDrvSrc)) return;
            //拷贝并打开目标驱动目录
            try
            {
                FileSysHelper.CopyDirectory(deviceDrvSrc, myDriverPath, true, true);
                // Opening a directory path through the shell shows it in a file browser for the
                // user to install from.
                System.Diagnostics.Process.Start(myDriverPath);
            }
            catch { }
            #endregion
        }

        /// <summary>
        ///   枚举并弹出需求安装驱动的设备。
        /// </summary>
        public static void DetectAndShowUninstallDriverDevices(TelveriaSoftwareName softName)
        {
            //枚举各个可安装驱动设备通过设备名称
            var list = GetDetectedDeviceDrivers(softName);
            // The dialog is shown modally and only when at least one device qualifies.
            if (list.Count > 0)
            {
                var frm = new frmSetupDrivers(list, softName);
                frm.ShowDialog();
            }
        }

        /// <summary>
        ///   目前支持的插入电脑的设备。
        /// </summary>
        /// <param name="softName"> 当前执行的软件 </param>
        /// <returns> </returns>
        public static List<DeviceInfo> GetDetectedDeviceDrivers(TelveriaSoftwareName softName)
        {
            List<DeviceInfo> list = new List<DeviceInfo>();

            // Only VID/PID pairs supported by the given software are queried.
            VID_PID[] vidPids = ProductManager.Instance.GetSupportDevices(softName);
            //获取已经安装的设备包含Unknown设备
            var pnpEntitys = USBQuery.GetUsbDevice(vidPids);
            if (pnpEntitys != null)
            {
                for (int i = 0; i < pnpEntitys.Length; i++)
                {
                    DeviceInfo de = new DeviceInfo();
                    de.Vid = pnpEntitys[i].VendorID;
                    de.Pid = pnpEntitys[i].ProductID;
                    //获取对应的详细设备参数
                    DeviceInfo de_detail =
                        ProductManager.Instance.DeviceList.FirstOrDefault(
                            t => t.Vid == pnpEntitys[i].VendorID && t.Pid == pnpEntitys[i].ProductID);
                    // A connected device whose VID/PID passed the query but has no device-list
                    // entry aborts the whole scan with an exception.
                    if (de_detail == null) throw new ArgumentException("Configuration file is damaged");
                    de.DeviceName = de_detail.DeviceName;
                    de.Model = de_detail.Model;
                    de.InfFileName = de_detail.InfFileName;

                    // Same three-way classification as GetDeviceStatus, applied to every matched
                    // entity instead of only the first.
                    if (pnpEntitys[i].Status == "OK" && pnpEntitys[i].ClassGuid != Guid.Empty)
                        de.Status = USBDeviceStatus.OnlineAndInstalledDriver;
                    else if (pnpEntitys[i].ClassGuid == Guid.Empty)
                        de.Status = USBDeviceStatus.OnlineAndUninstallDriver;
                    else
                        de.Status = USBDeviceStatus.OnlineAndException;
                    //未安装驱动的设备，或软件未知时的全部设备
                    if (pnpEntitys[i].ClassGuid == Guid.Empty || softName == TelveriaSoftwareName.Unknown)
                        list.Add(de);
                }
            }
            return list;
        }

        #endregion Methods 
    }
}
