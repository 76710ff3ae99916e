/*
 * Keeps device script files on disk in step with the database and the installed copy.
 * SyncACalCommScriptFile copies the shared communication script folder to the app-data location
 * when the two files' hashes differ. UpdateLocalAppDataScirptFiles calls it, then rewrites each
 * enabled device's script cache whose stored hash no longer matches. The other methods check or
 * install the Python script environment, load and unload each device's script contract once, and
 * pick the devices whose comm instance supports a given mode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Cal2.DomainModel.TestConfiguration;
using System.Windows;
using Cal2.Core.Services;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase.Scripts;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.DataAccess.Config;
using System.Linq;
using Cal2.Util;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Base;
using Cal2.Device.Communications;
using Cal2.SpreadSheet.Utils;

namespace Cal2.Wpf.Business.Helper
{
    public class ScriptHelper
    {
        public const string DEVICE_SCRIPT_CONFIG_FILE = "ScriptConfig.json";
        /// <summary>
        /// Set only after a copy, so while the hashes match, every call hashes both files again.
        /// </summary>
        static bool isSyncACalCommScriptFile = false;

        public static void SyncACalCommScriptFile()
        {
            if (!isSyncACalCommScriptFile)
            {
                string commPythonSystemPath = Cal2FileSystem.Instance.GetACalCommPythonScriptSystemPath();
                string commPythonAppDataPath = Cal2FileSystem.Instance.GetACalCommPythonScriptAppDataPath();

                string commPythonSystemHash = "";
                string commPythonAppDataHash = "";

                if (File.Exists(commPythonSystemPath))
                {
                    using (FileStream fs = new FileStream(commPythonSystemPath, FileMode.Open, FileAccess.Read))
                    {
                        BinaryReader sr = new BinaryReader(fs);
                        // The hash is taken over the Base64 text of the file bytes, so identical
                        // files give identical strings; a missing file leaves its hash empty.
                        commPythonSystemHash = MD5Hash.StringToMD5Hash(Convert.ToBase64String(sr.ReadBytes((int)fs.Length)));
                    }
                }
                if (File.Exists(commPythonAppDataPath))
                {
                    using (FileStream fs = new FileStream(commPythonAppDataPath, FileMode.Open, FileAccess.Read))
                    {
                        BinaryReader sr = new BinaryReader(fs);
                        commPythonAppDataHash = MD5Hash.StringToMD5Hash(Convert.ToBase64String(sr.ReadBytes((int)fs.Length)));
                    }
                }

                // A copy happens only when the system file exists and differs, which includes a
                // missing app-data copy. The flag then blocks further copies for the rest of the
                // process.
                if (!string.IsNullOrWhiteSpace(commPythonSystemHash) && commPythonSystemHash != commPythonAppDataHash)
                {
                    var commSourcePath = Path.GetDirectoryName(commPythonSystemPath);
                    var commTargetPath = Path.GetDirectoryName(commPythonAppDataPath);
                    FileSysHelper.CopyDirectory(commSourcePath, commTargetPath, false, true);
                    isSyncACalCommScriptFile = true;
                }
            }
        }

        public static void CheckAndInstallScriptEnvironment(Window parentWindow)
        {
            // 只有 IronPython 的时候才检查环境
            var engine = ScriptEngineProvider.GetEngine(ScriptEngineType.Python);
            // Returns at once when the environment check passes, so no dialog appears.
            if (engine.CheckEnvironment()) return;

            bool isInstalled = false;

            IUIVisualizer uiVisual = ServiceLocator.Instance.Resolve<IUIVisualizer>();
            // isInstalled is set inside the lambda and read after ShowDialog returns, so its value
            // depends on the action having finished by then.
            ActionProgressViewModel actionVM = new ActionProgressViewModel(() =>
            {
                isInstalled = engine.InstallEnvironment();
            },
                LanguageHelper.Instance.GetString("LANG_USERDEVICES_INSTALL_SCRIPT_ENV"));

            uiVisual.ShowDialog("Cal2UI_SoftwareBusiness_ActionProgressView", actionVM, parentWindow);

            if (!isInstalled)
            {
                ACalMessageBox.ShowResxError("LANG_COMMON_INSTALLATIONFAIL");
            }
        }

        /// <summary>
        /// 启动ACal时同步脚本文件
        /// </summary>
        public static void UpdateLocalAppDataScirptFiles()
        {
            var userDevices = DeviceDAO.GetEnableUserDevices();
            // Null devices stop everything, including the common script sync.
            if (userDevices == null) return;

            SyncACalCommScriptFile();

            var fileIDs = GetDownloadingScriptFileID(userDevices);
            // Nothing is downloaded when every device's cache is current.
            if (fileIDs == null || fileIDs.Count == 0) return;


            // 加载脚本文件
            var docs = DocumentDataDAO.GetDocumentData(fileIDs);
            ZipHelper zipHelper = new ZipHelper();

            foreach (var device in userDevices)
            {
                var localPath = Cal2FileSystem.Instance.GetDeviceScriptCachePath(device.DeviceConfig.DeviceModel);
                if (!Directory.Exists(localPath)) Directory.CreateDirectory(localPath);

                // Devices whose cache is current were not queried, so they get no document and are
                // skipped.
                var doc = docs.FirstOrDefault(t => t.FileID == device.DeviceConfig.ScriptFileID);
                if (doc != null)
                {
                    var localDataFile = Path.Combine(localPath, device.DeviceConfig.ScriptFileName);
                    using (FileStream localFile = new FileStream(localDataFile, FileMode.Create))
                    {
                        // FileMode.Create overwrites any earlier download with the same name.
                        localFile.Write(doc.DataStream, 0, doc.DataStream.Length);
                    }
                    if (localDataFile.EndsWith(".zip"))
                    {
                        // Zip archives are extracted into the cache folder and then deleted,
                        // leaving only the extracted files.
                        zipHelper.UnZip(localDataFile, localPath, "", true);
                        File.Delete(localDataFile);
                    }

                    // 将 xml 配置文件保存至缓存目录
                    var xconfigFile = Path.Combine(localPath, DEVICE_SCRIPT_CONFIG_FILE);
                    // The config is written after the script files. GetDownloadingScriptFileID
                    // treats this file's presence and hash as proof that the cache is current, so
                    // writing it first could mark a partly written cache as complete.
                    File.WriteAllText(xconfigFile, device.DeviceConfigXML, System.Text.Encoding.UTF8);
                }
            }
        }

        /// <summary>
        /// 获取需要下载新脚本的 FileID
        /// </summary>
        /// <param name="userDevices"></param>
        /// <returns></returns>
        private static List<string> GetDownloadingScriptFileID(IEnumerable<ConfigurableDevice> userDevices)
        {
            List<string> fileIDs = new List<string>();
            foreach (var device in userDevices)
            {
                var scriptFolder = Cal2FileSystem.Instance.GetDeviceScriptCachePath(device.DeviceConfig.DeviceModel);
                var xconfigFile = Path.Combine(scriptFolder, DEVICE_SCRIPT_CONFIG_FILE);
                // A missing config means there is no cache yet, so the script is queued.
                if (!File.Exists(xconfigFile))
                {
                    fileIDs.Add(device.DeviceConfig.ScriptFileID);
                    continue;
                }

                var xconfig = JSONHelper.ParseFormByJson<XDeviceConfig>(File.ReadAllText(xconfigFile, System.Text.Encoding.UTF8));
                // An unreadable config, or a hash that differs from the device's ScriptHashCode,
                // also queues the script. Devices that share a ScriptFileID can add the same ID
                // more than once.
                if (xconfig == null || xconfig.ScriptHashCode != device.DeviceConfig.ScriptHashCode)
                {
                    fileIDs.Add(device.DeviceConfig.ScriptFileID);
                    continue;
                }
            }

            return fileIDs;
        }

        public static void PreloadUserDeviceScriptFile(IEnumerable<ConfigurableDevice> userDevices)
        {
            foreach (var device in userDevices)
            {
                try
                {
                    // Devices whose comm instance cannot be created are skipped. Any exception is
                    // logged, and the loop continues with the next device.
                    if (!device.CreateCommInstance()) continue;

                    // Loading and then immediately unloading the contract runs each device's
                    // script once. When the load fails, the unload is skipped.
                    var comm = device.CommInstance as ICustomDevice;

                    // 加载当前脚本
                    if (!comm.LoadScriptContract(device.DeviceConfig)) continue;

                    // 卸载脚本
                    comm.UnloadScriptContract();
                }
                catch (System.Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);

                    continue;
                }
            }


        }


        public static IEnumerable<ConfigurableDevice> FilterUserDevices(IEnumerable<ConfigurableDevice> userDevices, CommunicationMode mode)
        {
            // Null or empty input returns null, while input with no matching device returns an
            // empty list.
            if (userDevices == null || userDevices.Count() == 0) return null;

            List<ConfigurableDevice> filteredDevices = new List<ConfigurableDevice>();
            foreach (var device in userDevices)
            {
                try
                {
                    if (!device.CreateCommInstance()) continue;

                    var comm = device.CommInstance;

                    // A device is kept only when its comm instance lists the requested mode in
                    // SupportCommModes.
                    if (comm.SupportCommModes.Contains(mode))
                        filteredDevices.Add(device);
                }
                catch (System.Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    continue;
                }
            }

            return filteredDevices;
        }
    }
}
