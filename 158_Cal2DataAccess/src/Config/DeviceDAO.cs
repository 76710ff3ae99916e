/*
 * Reads and writes device records in the SystemDevices set of a Cal2Context, plus the script
 * documents and references tied to user devices. GetEnableDevices, GetAllDevices and
 * GetSystemDevices share one flow. They load the filtered rows into the Local view, let
 * SetDefaultLogo refresh logo bytes of system devices from resources embedded in each device's
 * assembly, and save only if a logo changed. Then SetResources replaces DeviceName with a
 * localized string. The user-device reads and GetSpecifyDevice skip the logo step,
 * GetAllDevices(TestSolutionType) adds a per-solution filter, and the save and delete methods
 * report success only when SaveChanges affects at least one row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.IO;
using System.Linq;
using Cal2.Core;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.SpreadSheet.Utils;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Device.Base;
using System.Data.Entity.SqlServer;
using System.Reflection;

namespace Cal2.DataAccess.Config
{
	/// <summary>
	/// All members are static and hold no state; every call creates and disposes its own
	/// Cal2Context.
	/// </summary>
	public class DeviceDAO
	{
		/// <summary>
		/// 获取可用的系统设备
		/// </summary>
		/// <returns></returns>
		public static ObservableCollection<ConfigurableDevice> GetEnableDevices()
		{
			// Returns enabled, non-deleted devices of both kinds; user devices pass through
			// SetDefaultLogo unchanged, since it only handles system devices.
			using (var cal2Context = Cal2Context.CreateInstance())
			{
                cal2Context.SystemDevices.Where(t => t.IsEnable && t.IsDelete == false).Load();
				// SaveChanges runs before SetResources, so the localized names written into
				// DeviceName are not part of this save.
				if (SetDefaultLogo(cal2Context.SystemDevices.Local))
				{
					cal2Context.SaveChanges();
				}
				SetResources(cal2Context.SystemDevices.Local);
				return cal2Context.SystemDevices.Local;
			}
		}

        /// <summary>
        /// 获取所有的设备，包含系统的与自定义的
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<ConfigurableDevice> GetAllDevices()
        {
            using (var cal2Context = Cal2Context.CreateInstance())
            {
                // Same flow as GetEnableDevices but keeps disabled devices, dropping only those
                // marked deleted.
                cal2Context.SystemDevices.Where(t =>t.IsDelete == false).Load();
                if (SetDefaultLogo(cal2Context.SystemDevices.Local))
                {
                    cal2Context.SaveChanges();
                }
                SetResources(cal2Context.SystemDevices.Local);
                return cal2Context.SystemDevices.Local;
            }
        }

        /// <summary>
        /// Returns a new list rather than the Local view. It holds the non-deleted devices that
        /// suit the given solution type and whose communication instance exists or can be created.
        /// </summary>
        public static ObservableCollection<ConfigurableDevice> GetAllDevices(TestSolutionType slnType)
        {
            using (var cal2Context = Cal2Context.CreateInstance())
            {
                cal2Context.SystemDevices.Where(t =>
                    t.IsDelete == false).OrderByDescending(t => t.CreateDate).Load();
                if (SetDefaultLogo(cal2Context.SystemDevices.Local))
                {
                    cal2Context.SaveChanges();
                }
                SetResources(cal2Context.SystemDevices.Local);
                var listDevices = new ObservableCollection<ConfigurableDevice>();
                if (cal2Context.SystemDevices.Local != null)
                {
                    // Only six solution types map to a device-type list; for any other value
                    // deviceTypes stays null and an empty list is returned.
                    List<DeviceType> deviceTypes = null;
                    if (slnType == TestSolutionType.Pressure)
                    {
                        deviceTypes = Cal2.Device.Base.DeviceType.GetPressureSolutionDeviceTypes();
                    }
                    else if (slnType == TestSolutionType.Temperature)
                    {
                        deviceTypes = Cal2.Device.Base.DeviceType.GetTemperatureSolutionDeviceTypes();
                    }
                    else if (slnType == TestSolutionType.Process)
                    {
                        deviceTypes = Cal2.Device.Base.DeviceType.GetProcessSolutionDeviceTypes();
                    }
                    else if (slnType == TestSolutionType.TempField)
                    {
                        deviceTypes = Cal2.Device.Base.DeviceType.GetTempFieldSolutionDeviceTypes();
                    }
                    else if (slnType == TestSolutionType.Thermohygrometer)
                    {
                        deviceTypes = Cal2.Device.Base.DeviceType.GetThermohygrometerSolutionDeviceTypes();
                    }
                    else if (slnType == TestSolutionType.Electrical)
                    {
                        deviceTypes = Cal2.Device.Base.DeviceType.GetElectricalSolutionDeviceTypes();
                    }
                    if (deviceTypes != null)
                    {
                        foreach (ConfigurableDevice device in cal2Context.SystemDevices.Local)
                        {
                            // A device without a CommInstance gets one try at creating it. If
                            // CreateCommInstance returns false, or the instance is still null, the
                            // device is dropped. This runs before the type filter, so devices of
                            // unrelated types may also get instances created.
                            if (device.CommInstance == null)
                            {
                                if (!device.CreateCommInstance())
                                {
                                    continue;
                                }
                            }
                            if (device.CommInstance == null)
                            {
                                continue;
                            }
                            if (!deviceTypes.Contains(device.DeviceType))
                            {
                                continue;
                            }
                            // For the pressure solution, a multi-channel temperature collector is
                            // kept only if its ID is one of two fixed values. Every other
                            // collector leaves through continue instead of reaching the generic
                            // add.
                            if (slnType == Cal2.DomainModel.TestSolutionType.Pressure && device.DeviceType == DeviceType.MultiChannelTemperatureCollector)
                            {
                                if (device.ID == "F5D6FF4BF0A94E55851B8A8C1499EA30" || device.ID == "770D2A8FAFEA492DBE1C74608F1BEC03")
                                {
                                    listDevices.Add(device);
                                }
                                continue;
                            }                           
                            // 工艺方案只保留指定的通道切换器
                            if (slnType == Cal2.DomainModel.TestSolutionType.Process && device.DeviceType == DeviceType.MultiplexChannelSwitch)
                            {
                                if (device.ID == "FFDAC4C03CE74375B3AFA4D270EFECCC")
                                {
                                    listDevices.Add(device);
                                }
                                continue;
                            }
                            // Instrument recognizers split on one fixed ID. The process solution
                            // keeps only that device, the pressure solution keeps every recognizer
                            // except it, and any other solution type keeps none, because the
                            // branch always ends in continue.
                            if (device.DeviceType == DeviceType.InstrumentRecognizer)
                            {
                                // 压力方案：非智能变送器检测器
                                // 工艺方案：智能显示仪表检测器
                                if (slnType == TestSolutionType.Process && device.ID == "30F3DA8B62E440FCA4CB9BA3F66E7EA8")
                                {
                                    listDevices.Add(device);
                                }
                                else if (slnType == TestSolutionType.Pressure && device.ID != "30F3DA8B62E440FCA4CB9BA3F66E7EA8")
                                {
                                    listDevices.Add(device);
                                }
                                continue;
                            }
                            else
                            {
                                listDevices.Add(device);
                            }
                        }
                    }
                }
                return listDevices;
            }
        }

        /// <summary>
        /// Calls TypeLoader.GetTypeWithCache for each device's AssemblyEntry and discards the
        /// results; the method itself assigns nothing, and a null list throws.
        /// </summary>
        public static void LoadAllDeviceTypes(ObservableCollection<ConfigurableDevice> deviceList)
        {
            foreach (var item in deviceList)
            {
                TypeLoader.GetTypeWithCache(item.AssemblyEntry);
            }
        }

        /// <summary>
        /// 设置设备的Logo图像
        /// </summary>
        /// <param name="deviceList"></param>
        public static bool SetDefaultLogo(ObservableCollection<ConfigurableDevice> deviceList)
        {
            // Only system devices with a non-empty LogoImageID are handled; user devices and empty
            // IDs are skipped.
            bool changed = false;
            foreach (var item in deviceList)
            {
                if (item.IsUserDevice == false)
                {
                    if (!string.IsNullOrEmpty(item.LogoImageID))
                    {
                        // Any exception while resolving the type or reading the resource is
                        // swallowed, so one device cannot stop the loop, and that device keeps its
                        // stored logo.
                        try
                        {
                            // The resource name is the simple name of the assembly holding the
                            // device type, then ".Logo.", then LogoImageID. For example, assembly
                            // Devices.Sample with ID icon.png gives
                            // "Devices.Sample.Logo.icon.png". A null type skips the device.
                            Type type = TypeLoader.GetTypeWithCache(item.AssemblyEntry);
                            if (type != null)
                            {
                                Assembly asm = type.Assembly;
                                using (Stream stream = asm.GetManifestResourceStream(asm.GetName().Name + ".Logo." + item.LogoImageID))
                                {
                                    if (stream == null)
                                        continue;
                                    // The data is replaced only when the embedded resource exists,
                                    // so a device whose resource is missing keeps its stored logo.
                                    using (var ms = new MemoryStream())
                                    {
                                        stream.CopyTo(ms);
                                        item.LogoOriginalData = ms.ToArray();
                                    }
                                    // changed becomes true whenever a resource was read, even if
                                    // the bytes equal the stored ones, so callers then call
                                    // SaveChanges as well.
                                    changed = true;
                                }
                            }
                        }
                        catch { }
                    }
                }
            }
            // True means at least one LogoOriginalData was replaced; the caller must call
            // SaveChanges to persist it.
            return changed;
        }

        /// <summary>
        /// 未排序的集合
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<ConfigurableDevice> GetSystemDevices()
        {
            using (var cal2Context = Cal2Context.CreateInstance())
            {
                // Loads system devices only, ordered by CreateDate ascending, with the same logo
                // and localization steps as GetEnableDevices.
                cal2Context.SystemDevices.Where(t => t.IsUserDevice == false && t.IsDelete == false).OrderBy(t => t.CreateDate).Load();
                if (SetDefaultLogo(cal2Context.SystemDevices.Local))
                {
                    cal2Context.SaveChanges();
                }
                SetResources(cal2Context.SystemDevices.Local);
                return cal2Context.SystemDevices.Local;
            }
        }

        public static ConfigurableDevice GetSpecifyDevice(string ID)
        {
            using (var cal2Context = Cal2Context.CreateInstance())
            {
                // Expects a match for the ID; with none, Local is empty and Local[0] throws
                // ArgumentOutOfRangeException. No logo refresh is done here.
                cal2Context.SystemDevices.Where(t => t.IsDelete==false && t.ID==ID).Load();
                SetResources(cal2Context.SystemDevices.Local);
                return cal2Context.SystemDevices.Local[0];
            }
        }

        public static ObservableCollection<ConfigurableDevice> GetUserDevices()
        {
            using (var cal2Context = Cal2Context.CreateInstance())
            {
                // User devices skip SetDefaultLogo, which would ignore them anyway, so only names
                // are localized.
                cal2Context.SystemDevices.Where(t => t.IsUserDevice == true && t.IsDelete == false).OrderBy(t => t.CreateDate).Load();
                SetResources(cal2Context.SystemDevices.Local);
                return cal2Context.SystemDevices.Local;
            }
        }

        public static ObservableCollection<ConfigurableDevice> GetEnableUserDevices()
        {
            using (var cal2Context = Cal2Context.CreateInstance())
            {
                cal2Context.SystemDevices.Where(t => t.IsUserDevice == true && t.IsEnable == true && t.IsDelete == false).OrderBy(t => t.CreateDate).Load();
                SetResources(cal2Context.SystemDevices.Local);
                return cal2Context.SystemDevices.Local;
            }
        }

        /// <summary>
        /// 获取用户自定义的指定类型的设备
        /// </summary>
        /// <param name="deviceType"></param>
        /// <returns></returns>
        public static ObservableCollection<ConfigurableDevice> GetUserDevices(XDeviceType deviceType)
        {
            using (var cal2Context = Cal2Context.CreateInstance())
            {
                // Matches DeviceTypeID against deviceType.ID and, unlike the parameterless
                // GetUserDevices, keeps only enabled devices.
                cal2Context.SystemDevices.Where(t => t.IsUserDevice == true && t.IsDelete == false && t.IsEnable == true && t.DeviceTypeID == deviceType.ID).OrderBy(t => t.CreateDate).Load();
                SetResources(cal2Context.SystemDevices.Local);
                return cal2Context.SystemDevices.Local;
            }
        }

        /// <summary>
        /// 判断是否有相同型号的用户自定义设备
        /// </summary>
        /// <param name="deviceModel"></param>
        /// <returns></returns>
        public static bool IsExistUserDeviceModel(string deviceModel)
        {
            using (var cal2Context = Cal2Context.CreateInstance())
            {
                // Deleted user devices and system devices with the same model do not count; the
                // string comparison is done by the database query.
                return cal2Context.SystemDevices.Count(t => t.IsUserDevice == true && t.IsDelete == false && t.DeviceModel == deviceModel) > 0;
            }
        }

        /// <summary>
        /// 保存设备
        /// </summary>
        /// <param name="device"></param>
        /// <param name="isNew"></param>
        /// <returns></returns>
        public static bool Save(ConfigurableDevice device, bool isNew = false)
        {
            using (var cal2Context = Cal2Context.CreateInstance())
            {
                // A new device gets a fresh ID only when it has none, so a caller may supply its
                // own; an existing device goes to Update keyed by its current ID.
                if (isNew)
                {
                    if (string.IsNullOrEmpty(device.ID))
                        device.ID = Cal2Guid.NewGuid();
                    cal2Context.SystemDevices.Add(device);
                }
                else
                    cal2Context.Update(device.ID, device);
                // Returns false when SaveChanges wrote no row.
                return cal2Context.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// 删除设备
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static bool Delete(string ID)
        {
            using (var cal2Context = Cal2Context.CreateInstance())
            {
                // Removes the row without checking references, unlike DeleteUserDevice; an unknown
                // ID returns false.
                var device = cal2Context.SystemDevices.FirstOrDefault(t => t.ID.Equals(ID));
                if (device == null)
                    return false;
                cal2Context.SystemDevices.Remove(device);
                return cal2Context.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// 设置设备属性的Resource
        /// </summary>
        /// <param name="devices"></param>
        public static void SetResources(ICollection<ConfigurableDevice> devices)
        {
            if (devices == null)
                return;
            foreach (var item in devices)
            {
               // A null collection returns at once. An empty or null lookup result keeps the
               // stored DeviceName, so a missing resource key falls back to it.
               string s= LanguageHelper.Instance.GetString(item.DeviceResxName);
               if (!string.IsNullOrEmpty(s))
               item.DeviceName=s;
            }
        }

        public static bool SaveUserDevice(ConfigurableDevice device, string scriptFilePath)
        {
            using (var cal2Context = Cal2Context.CreateInstance())
            {
                // An empty ID marks the device as new: it gets a fresh ID and is added; otherwise
                // the stored row is updated by ID.
                if (string.IsNullOrEmpty(device.ID))
                {
                    device.ID = Cal2Guid.NewGuid();
                    cal2Context.SystemDevices.Add(device);
                }
                else
                {
                    cal2Context.Update(device.ID, device);
                }
                //保存设备脚本
                if (File.Exists(scriptFilePath))
                {
                    DocumentData script = null;
                    // An existing DocumentData is reused when the config points to one. If the ID
                    // is empty or no row matches, a new document starts at version 0 and its new
                    // FileID is written back into the config.
                    if (!string.IsNullOrEmpty(device.DeviceConfig.ScriptFileID))
                    {
                        script = cal2Context.DocumentDatas.FirstOrDefault(t => t.FileID == device.DeviceConfig.ScriptFileID);
                    }
                    if (script == null)
                    {
                        script = new DocumentData();
                        device.DeviceConfig.ScriptFileID = script.FileID = Cal2Guid.NewGuid();
                        script.FileVersion = 0;
                        script.CreateDate = DateTime.Now;
                        cal2Context.DocumentDatas.Add(script);
                    }
                    script.FileType = "UserDeviceScript";
                    script.FileName = device.DeviceConfig.ScriptFileName = Path.GetFileName(scriptFilePath);
                    // The version goes up on every save that has a file, so a new script ends at
                    // version 1 and an existing one at version 2 goes to 3.
                    script.FileVersion++;
                    using (var file = new FileStream(scriptFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                    {
                        BinaryReader reader = new BinaryReader(file);
                        // The whole file is read into DataStream in one call; FileShare.ReadWrite
                        // lets the open succeed while another process holds the file open for
                        // writing.
                        script.DataStream = reader.ReadBytes((int)file.Length);
                    }
                    // The check code is the MD5 hash of the Base64 text of the bytes, not of the
                    // raw bytes, and the same value is stored on both the document and the device
                    // config.
                    device.DeviceConfig.ScriptHashCode = script.CheckCode = MD5Hash.StringToMD5Hash(Convert.ToBase64String(script.DataStream));
                    script.UpdateDate = DateTime.Now;
                    script.Operator = GlobalParam.Instance.LoginUser.UserName;
                    script.OwnerID = device.ID;
                    script.IsEnable = true;
                }
                if (File.Exists(scriptFilePath))
                    device.DeviceConfig.ScriptFileName = Path.GetFileName(scriptFilePath);
                // The config is serialized after the script fields are set, so the stored JSON
                // carries the new ScriptFileID, name and hash; moving this line above the script
                // block would store the old values.
                device.DeviceConfigXML = JSONHelper.GetJSON<XDeviceConfig>(device.DeviceConfig);
                return cal2Context.SaveChanges() > 0;
            }
        }

        public static bool DeleteUserDevice(string id)
        {
            using (var cal2Context = Cal2Context.CreateInstance())
            {
                var device = cal2Context.SystemDevices.FirstOrDefault(t => t.ID.Equals(id));
                if (device == null)
                    return false;
                // 配置方案中如果有引用，则无法删除
                int configXml = cal2Context.NewTestSolutions.Count(t => t.ConfigXml.Contains(id));
                int deviceCout = cal2Context.LabDevices.Count(t => t.SystemDeviceID == id);
                if (configXml + deviceCout > 0)
                    return false;
                cal2Context.SystemDevices.Remove(device);
                return cal2Context.SaveChanges() > 0;
            }
        }
    }
}
