/*
 * Runs as a single-instance WPF desktop app that prepares the map service settings, checks the
 * license online, and then shows the main window. OnStartup takes a named mutex, and only the
 * first holder goes on to RefreshMapConfigStatus. That method creates the folders, repairs the
 * three copies of the encrypted settings file, sets up logging and the license server, runs
 * ExecuteLicenseCheck, and then LoadMapServiceInfoConfig. The static MapServiceInfoConfig,
 * APIServiceIPAddress and LicenseServer fields hold the shared state that other code reads. Each
 * save writes all three files and reloads, so these fields follow what is on disk.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using Cal2.Core;
using Cal2.DomainModel.Common;
using Cal2.SpreadSheet.Utils;
using Cal2.Util;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Installer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ACalMobileServer;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : Application
{
    /// <summary>
    /// Base address for calls to the API service; LoadMapServiceInfoConfig sets it, and
    /// SaveMapServiceInfoConfig posts change notices to it.
    /// </summary>
    public static string APIServiceIPAddress;

    private const int SW_RESTORE = 9;
    /// <summary>
    /// The Global\ prefix puts the mutex in the machine-wide namespace, so a second launch from
    /// another user session is also caught.
    /// </summary>
    private const string SingleInstanceMutexName = @"Global\ACalMAPServerManager_SingleInstance";

    [DllImport("user32.dll")]
    private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

    [DllImport("user32.dll")]
    private static extern bool SetForegroundWindow(IntPtr hWnd);

    /// <summary>
    /// Holds the mutex only while this process owns it; null means this process is a duplicate
    /// launch, or it has already released the mutex.
    /// </summary>
    private Mutex? _singleInstanceMutex;

    protected override void OnStartup(StartupEventArgs e)
    {
        // Passing true asks to own the mutex at once; createdNew is false when another process
        // already created it under this name.
        _singleInstanceMutex = new Mutex(true, SingleInstanceMutexName, out bool createdNew);

        if (!createdNew)
        {
            // The mutex is disposed without being released, because this process never owned it.
            _singleInstanceMutex.Dispose();
            _singleInstanceMutex = null;
            ActivateExistingInstanceWindow();
            Shutdown();
            return;
        }

        base.OnStartup(e);
        // The main window is created here rather than by base startup, so a deactivated map
        // manager ends without ever showing a window.
        RefreshMapConfigStatus();
    }
    protected override void OnExit(ExitEventArgs e)
    {
        // ReleaseMutex runs only for the owning instance; for a duplicate the field was set to
        // null, so both calls are skipped.
        _singleInstanceMutex?.ReleaseMutex();
        _singleInstanceMutex?.Dispose();
        _singleInstanceMutex = null;

        base.OnExit(e);
    }

    /// <summary>
    /// Brings the running instance forward: it finds another process with the same name that has a
    /// main window, restores that window if minimized, and focuses it. It does nothing if no such
    /// window exists.
    /// </summary>
    private static void ActivateExistingInstanceWindow()
    {
        var currentProcess = Process.GetCurrentProcess();
        var targetProcess = Process.GetProcessesByName(currentProcess.ProcessName)
            .FirstOrDefault(p => p.Id != currentProcess.Id && p.MainWindowHandle != IntPtr.Zero);

        if (targetProcess == null)
            return;

        var targetHandle = targetProcess.MainWindowHandle;
        ShowWindowAsync(targetHandle, SW_RESTORE);
        SetForegroundWindow(targetHandle);
    }

    public static string Version
    {
        get
        {
            // The value is the ClientVersion entry of the client INI file with a V in front, so an
            // entry of 2.1 yields V2.1.
            return "V" + INIFile.ReadINIValue(Cal2FileSystem.Instance.ClientFile, "Version", "ClientVersion");
        }
    }
    /// <summary>
    /// The order matters: folders must exist before copies are made and logs are written, and
    /// LicenseServer must be chosen before ExecuteLicenseCheck builds its URLs.
    /// </summary>
    private void RefreshMapConfigStatus()
    {
        string xmlFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configs/MapConfigs.xml");
        // When the XML config does not activate the map manager, the app shuts down before it
        // touches any file or folder.
        if (!XmlConfigParser.GetMapManagerActivate(xmlFilePath))
        {
            Shutdown();
            return;
        }
        if (!Directory.Exists(Cal2FileSystem.Instance.APIServiceManagerBasePath))
        {
            Directory.CreateDirectory(Cal2FileSystem.Instance.APIServiceManagerBasePath);
        }
        if (!Directory.Exists(Cal2FileSystem.Instance.ServerDataBasePath))
        {
            Directory.CreateDirectory(Cal2FileSystem.Instance.ServerDataBasePath);
        }
        
        string dataFilePath1 = Cal2FileSystem.Instance.MAPServiceSettingsFile;
        string dataFilePath2 = Cal2FileSystem.Instance.MAPServiceDataSettingsFile;
        string dataFilePath3 = Cal2FileSystem.Instance.MAPServiceDataSettingsFile3;

        // Each call fills one missing copy from the first existing other copy. If only copy 3
        // exists, copy 1 is made from it, then copy 2 from copy 1, and copy 3 is left alone.
        EnsureMapSettingsFileCopy(dataFilePath1, dataFilePath2, dataFilePath3);
        EnsureMapSettingsFileCopy(dataFilePath2, dataFilePath1, dataFilePath3);
        EnsureMapSettingsFileCopy(dataFilePath3, dataFilePath1, dataFilePath2);

        NLog.LogLevel logLevel = NLog.LogLevel.Info;
        try
        {
            // Logging failures are swallowed so that startup goes on without a log.
            Cal2Logger.Instance.Initialize(Cal2FileSystem.Instance.CompanyDirName, Cal2FileSystem.Instance.APIServiceManagerBasePath, logLevel, logToConsole: true, 30, true);
        }
        catch (Exception)
        {
        }

        // For this company, the field keeps its default server unless the IsBuild setting is
        // exactly "1"; every other company always uses a fixed second server.
        if (ACalProductInfo.Company == CompanyName.ConST)
        {
            string isBuild = INIFile.ReadINIValue(Cal2FileSystem.Instance.APIServiceSettingsFile, "MAPSetting", "IsBuild");
            if (!string.IsNullOrEmpty(isBuild))
            {
                if (isBuild == "1")
                {
                    LicenseServer = "http://buildapi.alink.vendor-one.example/";
                }
            }

        }
        else
        {
            LicenseServer = "https://link.vendor-two.example/";
        }

        // The check may rewrite the primary settings file, so it runs before the load that fills
        // MapServiceInfoConfig from that file.
        ExecuteLicenseCheck(null);
        LoadMapServiceInfoConfig();

        MainWindow finalWindow = new MainWindow();
        finalWindow.Show();
    }

    /// <summary>
    /// Serializes the in-memory config, encrypts it, writes the same text to all three copies, and
    /// reloads so that APIServiceIPAddress matches the new content.
    /// </summary>
    public static void SaveMapServiceInfoConfig(int changeType = -1)
    {
        string configJson = JsonConvert.SerializeObject(MapServiceInfoConfig);
        configJson = AES.AESEncrypt(configJson);

        File.WriteAllText(Cal2FileSystem.Instance.MAPServiceSettingsFile, configJson);
        File.WriteAllText(Cal2FileSystem.Instance.MAPServiceDataSettingsFile, configJson);
        File.WriteAllText(Cal2FileSystem.Instance.MAPServiceDataSettingsFile3, configJson);

        LoadMapServiceInfoConfig();

        // The default of -1 means no notice is sent. Any other value is posted as {"changeType":n}
        // with a 10 second timeout, and failures are ignored.
        if (changeType != -1)
        {
            try
            {
                var requestData = new
                {
                    changeType
                };

                string responseJson = HttpHelper.HttpPost($"{APIServiceIPAddress}/ACal/MapBaseService/SetServerConfigChangeType", JsonConvert.SerializeObject(requestData), null, 10000);
            }
            catch (Exception ex) 
            {
            }
        }
  
    }

    /// <summary>
    /// Shared config that the rest of the app reads; it stays null until LoadMapServiceInfoConfig
    /// has run.
    /// </summary>
    public static MapServiceInfoConfig MapServiceInfoConfig;
    public static string LicenseServer= "https://link.vendor-one.example/";


    /// <summary>
    /// Loads only the primary copy; the other two copies are read only when
    /// EnsureMapSettingsFileCopy uses them to fill a missing file.
    /// </summary>
    public static void LoadMapServiceInfoConfig()
    {
        // AES answers null for a failed read: the file then counts as absent.
        string configJson = File.Exists(Cal2FileSystem.Instance.MAPServiceSettingsFile) ? AES.AESDecrypt(File.ReadAllText(Cal2FileSystem.Instance.MAPServiceSettingsFile)) : null;
        if (configJson != null)
        {
            MapServiceInfoConfig = JsonConvert.DeserializeObject<MapServiceInfoConfig>(configJson);
            // The installer profile address is the starting point; it changes only when the
            // service marked IsNowShow is not the default ACalAPIService.
            APIServiceIPAddress = ACalInstallerProfile.Current.APIServiceIPAddress;
            if (MapServiceInfoConfig.MultiServiceNumbers != null)
            {
                var multiServiceNumber = MapServiceInfoConfig.MultiServiceNumbers.FirstOrDefault(x => x.IsNowShow);
                if (multiServiceNumber != null && multiServiceNumber.ServiceName != "ACalAPIService")
                {
                    // The text "8600" in the profile address is replaced by the selected service's
                    // ApiPort; an address without that text stays unchanged.
                    APIServiceIPAddress = ACalInstallerProfile.Current.APIServiceIPAddress.Replace("8600", multiServiceNumber.ApiPort);
                }
            }
        }
        else
        {
            // A default is built only when memory holds no usable config, so a config already
            // loaded is kept even if the file later disappears.
            if (MapServiceInfoConfig == null || MapServiceInfoConfig.MultiServiceNumbers == null || MapServiceInfoConfig.MultiServiceNumbers.Count <= 0)
            {

                MapServiceInfoConfig = new MapServiceInfoConfig();
                // The new config gets a fresh Id, and its single default service entry gets its
                // own upper-cased ServerNumber, which ExecuteLicenseCheck later sends as mid4.
                MapServiceInfoConfig.Id = Cal2Guid.GuidTo16String();
                MapServiceInfoConfig.MultiServiceNumbers = new List<MultiServiceNumber>();
                MapServiceInfoConfig.MultiServiceNumbers.Add(new MultiServiceNumber
                {
                    IsNowShow = true,
                    ServiceName = "ACalAPIService",
                    ServerNumber = Cal2Guid.GuidTo16String().ToUpper(),
                });
                MapServiceInfoConfig.Name = ConfigurationManager.AppSettings["ServiceName"];
                MapServiceInfoConfig.OSName = Environment.MachineName;
                MapServiceInfoConfig.OSVersion = Environment.OSVersion.ToString();
                MapServiceInfoConfig.Ip = SystemInfo.GetLocalDefaultIPAddress()?.ToString();
                MapServiceInfoConfig.Version = App.Version;
                if (MapServiceInfoConfig.LocalService == null)
                {
                    MapServiceInfoConfig.LocalService = new MapLocalService();
                }
                // Saving writes all three copies and calls this method again, which then reads the
                // file it just wrote.
                SaveMapServiceInfoConfig();
            }
        }
    }
    /// <summary>
    /// Checks the stored license against the license server. It may remove the license or the cloud
    /// service from the primary settings file, and it logs any error instead of passing it on.
    /// </summary>
    private static void ExecuteLicenseCheck(object state)
    {
        try
        {
            Cal2Logger.Instance.Info("ExecuteLicenseCheck start.");
            if (File.Exists(Cal2FileSystem.Instance.MAPServiceSettingsFile))
            {
                string configJson = File.ReadAllText(Cal2FileSystem.Instance.MAPServiceSettingsFile);
                configJson = AES.AESDecrypt(configJson);
                MapServiceInfoConfig mapServiceInfoConfig = JsonConvert.DeserializeObject<MapServiceInfoConfig>(configJson);
                // Without a stored license, no request is made and the file is not changed.
                if (mapServiceInfoConfig.Licenses != null)
                {
                    string originTokenUrl = $"{LicenseServer}api/Origin/Token?clientId=app_client_id&secret=app_secret";
                    string responseJsonOrigin = HttpHelper.HttpGet(originTokenUrl, null, 10000);
                    var responseOrigin = JObject.Parse(responseJsonOrigin);
                    // A code of 0 means the token request succeeded; any other code ends the check
                    // with the file unchanged.
                    int codeOrigin = (int)responseOrigin["code"];
                    if (codeOrigin == 0)
                    {
                        string accessToken = (string)responseOrigin["content"]["access_token"];

                        Dictionary<string, string> headers = new Dictionary<string, string>();
                        headers.Add("Authorization", $"Bearer {accessToken}");
                        string licString = mapServiceInfoConfig.Licenses.Lic;
                        headers.Add("lic", licString);

                        string volumeId = SystemInfo.GetMainHardDiskId();
                        string boardId = SystemInfo.GetMainBoardID();
                        string cpuId = SystemInfo.GetCpuId();

                        // mid1 is the MD5 of the CPU, disk and board IDs joined in that order.
                        // mid2 and mid3 become null when empty, which the interpolated URL renders
                        // as an empty value.
                        string mid1 = MD5Hash.StringToMD5Hash(cpuId + volumeId + boardId); ;
                        string mid2 = string.IsNullOrEmpty(boardId) ? null : boardId;
                        string mid3 = string.IsNullOrEmpty(cpuId) ? null : cpuId;
                        string mid4 = "";
                        if (mapServiceInfoConfig.MultiServiceNumbers != null)
                        {
                            // All ServerNumbers joined with commas, so two services A1 and B2 give
                            // A1,B2.
                            mid4 = string.Join(",", mapServiceInfoConfig.MultiServiceNumbers.Select(x => x.ServerNumber));
                        }

                        string url1 = $"{LicenseServer}api/LicenseTerminal/Valid?terminalTime={DateTime.UtcNow}&" + $"mid1={mid1}&mid2={mid2}&mid3={mid3}&mid4={mid4}";
                        Cal2Logger.Instance.Info(url1);
                        string responseJson = HttpHelper.HttpGet(url1, headers, 10000);
                        var response = JObject.Parse(responseJson);
                        int code = (int)response["code"];
                        // A non-zero validation code removes the license and the cloud service and
                        // disables the local service, so they stay off after the next load.
                        if (code != 0)
                        {
                            mapServiceInfoConfig.Licenses = null;
                            mapServiceInfoConfig.CloudService = null;
                            if (mapServiceInfoConfig.LocalService != null)
                            {
                                mapServiceInfoConfig.LocalService.Enable = false;
                            }
                            string configJsonNew = JsonConvert.SerializeObject(mapServiceInfoConfig);
                            configJsonNew = AES.AESEncrypt(configJsonNew);
                            File.WriteAllText(Cal2FileSystem.Instance.MAPServiceSettingsFile, configJsonNew);

                        }
                        else
                        {
                            string licenseTerminalInfoJson = response["content"].ToString();
                            var licenseValue = JsonConvert.DeserializeObject<LicenseTerminalInfo>(licenseTerminalInfoJson);

                            // Each license item is looked up by Code, and its Value text is parsed
                            // as a bool or as a due date.
                            bool isCloudService = bool.Parse(licenseValue.LicenseItemValue.FirstOrDefault(x=>x.Code == "AMQ_CLOUD_SERVICE").Value.ToString());
                            bool isEnableDueDate = bool.Parse(licenseValue.LicenseItemValue.FirstOrDefault(x => x.Code == "AMQ_CLOUD_DUEDATE_ENABLE").Value.ToString());
                            DateTime dueDate = AmqCloudDueDateHelper.GetCloudDueDate(licenseValue.LicenseItemValue.FirstOrDefault(x => x.Code == "AMQ_CLOUD_DUEDATE").Value.ToString());
                            // When the license does not grant the cloud service, only CloudService
                            // is cleared; the license and the local service are kept.
                            if (!isCloudService)
                            {
                                mapServiceInfoConfig.CloudService = null;
                                string configJsonNew = JsonConvert.SerializeObject(mapServiceInfoConfig);
                                configJsonNew = AES.AESEncrypt(configJsonNew);
                                File.WriteAllText(Cal2FileSystem.Instance.MAPServiceSettingsFile, configJsonNew);
                            }
                            else
                            {
                                if (isEnableDueDate)
                                {
                                    // The cloud service is removed only when today is strictly
                                    // later than the due date, so it is still kept on the due day
                                    // itself.
                                    if (DateTime.Now.Date > dueDate) 
                                    {
                                        mapServiceInfoConfig.CloudService = null;
                                        string configJsonNew = JsonConvert.SerializeObject(mapServiceInfoConfig);
                                        configJsonNew = AES.AESEncrypt(configJsonNew);
                                        File.WriteAllText(Cal2FileSystem.Instance.MAPServiceSettingsFile, configJsonNew);
                                    }
                                }
                            }
                        }
                    }

                }
            }

        }
        catch (Exception ex) 
        {
            Cal2Logger.Instance.Exception(ex);
        }
    }

    /// <summary>
    /// Copies into destination only when it is missing, taking the first candidate that exists; an
    /// existing destination is never overwritten.
    /// </summary>
    private static void EnsureMapSettingsFileCopy(string destination, string sourceCandidate1, string sourceCandidate2)
    {
        if (File.Exists(destination))
            return;

        if (File.Exists(sourceCandidate1))
        {
            File.Copy(sourceCandidate1, destination);
            return;
        }

        if (File.Exists(sourceCandidate2))
            File.Copy(sourceCandidate2, destination);
    }
}
