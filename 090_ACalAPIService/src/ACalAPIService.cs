/*
 * Runs as a Windows service that starts the API service host, checks the license on a schedule and
 * starts optional local and cloud MQTT threads, all driven by one AES-encrypted JSON settings
 * file. OnStart looks up its own installed service name through WMI and takes per-instance
 * database, port and server-number values from that file. It then picks the license server URL,
 * starts the host on a background thread, and runs a license check at once and every four hours
 * after. It also seeds and mirrors the settings file, starts the MQTT threads and watches a
 * database configuration file. ExecuteLicenseCheck rewrites the same settings file and can stop
 * MQTT threads through StopMqttCloudThread, which shares the static thread fields with
 * StartMqttServer. A change to the watched file schedules a delayed stop and start of the service
 * through cmd.exe.
 */
using ACalAPIService.MAP;
using ACalAPIService.MAPServices;
using Cal2.Core;
using Cal2.Core.Interfaces;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.Dongles.Client.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Installer;

using MQTTnet.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.Policy;
using System.ServiceProcess;
using System.Threading;
using Cal2.Util;
using Cal2.SpreadSheet.Utils;

namespace ACalAPIService
{
    public class ACalAPIService : ServiceBase
    {

        /// <summary>
        /// Start arguments given to the constructor; the watcher's restart command passes them
        /// again to net start after StripCmdMetaCharacters has filtered each one.
        /// </summary>
        private string[] _args;
        /// <summary>
        /// Kept in a static field so the repeating license timer stays referenced for the life of
        /// the process; a System.Threading.Timer with no live reference can be collected and stop
        /// firing.
        /// </summary>
        private static Timer licenseTimer;
        AppServiceHelper helper = new AppServiceHelper();
        /// <summary>
        /// Runs the helper's InitializeService and StartService; OnStop aborts it.
        /// </summary>
        private Thread appServiceStartupThread;

        /// <summary>
        /// Null means that MQTT side has not been started. StartMqttServer starts a thread only
        /// while its field is null, and StopMqttCloudThread sets the field back to null after
        /// aborting the thread.
        /// </summary>
        private static Thread mqttServiceStartupThread;
        private static Thread mqttCloudServiceStartupThread;

        /// <summary>
        /// Created fresh on every OnStart; process-wide status holding the online app ids, the two
        /// MQTT change times and the configured version.
        /// </summary>
        public static ServerStatus ServerStatus;

        /// <summary>
        /// CustomDBPath read at startup for the two editions checked in OnStart; the watcher
        /// compares the current INI value against it and skips the restart when nothing changed.
        /// </summary>
        public static string ACalCustomDBPath;

        /// <summary>
        /// Starts as the LicenseServer app setting; OnStart may replace it with LicenseServerBuild
        /// or LicenseServerIntl before the first license check reads it.
        /// </summary>
        public static string LicenseServer = ConfigurationManager.AppSettings["LicenseServer"];


        public ACalAPIService(string[] args)
        {
            _args = args;
            InitializeComponent();
        }

        /// <summary>
        /// Runs a WMI query on Win32_Service for the service whose ProcessId equals this process's
        /// id and returns that service's Name. This name can differ from the default set in
        /// InitializeComponent. Returns null when no service row matches.
        /// </summary>
        private static string GetActualServiceNameByPid()
        {
            var pid = Process.GetCurrentProcess().Id;
            string query = string.Format("SELECT Name FROM Win32_Service WHERE ProcessId = {0}", pid);

            using (var searcher = new ManagementObjectSearcher(query))
            {
                foreach (ManagementObject obj in searcher.Get())
                {
                    // Returns from inside the loop, so only the first row is used.
                    return obj["Name"]?.ToString();
                }
            }

            return null;
        }

        protected override void OnStart(string[] args)
        {
            // When DebugMode is set, startup waits 20 seconds before doing anything else.
            if (AppServiceHelper.DebugMode)
                Thread.Sleep(20000);
            var logLeve = NLog.LogLevel.Info;
            #region 启动日志

            try
            {
                // Any failure to set up the logger is swallowed so the rest of startup still runs;
                // later Info calls then depend on whatever state the logger is left in.
                Cal2Logger.Instance.Initialize(Cal2FileSystem.Instance.CompanyDirName, Cal2FileSystem.Instance.ServerProductDirName, logLeve, false, 30, false);
            }
            catch { }

            #endregion

            // Status starts with an empty online list and both MQTT change times set to the start
            // moment.
            ServerStatus = new ServerStatus();
            ServerStatus.OnlineAppIds = new List<string>();
            ServerStatus.LocalMqttChangeTime = DateTime.Now;
            ServerStatus.CloudMqttChangeTime = DateTime.Now;
            ServerStatus.Version = System.Configuration.ConfigurationManager.AppSettings["Version"];
            var serviceName = GetActualServiceNameByPid();
            // The part after the first underscore picks the instance; for example
            // "ACalAPIService_2" splits into ["ACalAPIService", "2"], so ServiceNumber becomes
            // "2". A name without an underscore gives one element and skips the per-instance
            // lookup.
            var serviceNamesArray = serviceName.Split('_');

            Cal2FileSystem.Instance.ClientDataBasePath = INIFile.ReadINIValue(Cal2FileSystem.Instance.APIServiceSettingsFile, "ACalClient", "ClientDataBasePath");
            Cal2Context.EnableServicesMode = true;
            AppServiceHelper.InitServiceName();

            if (System.IO.File.Exists(Cal2FileSystem.Instance.MAPServiceSettingsFile))
            {
                string Txt = System.IO.File.ReadAllText(Cal2FileSystem.Instance.MAPServiceSettingsFile);
                // The settings file holds AES-encrypted JSON, so it is decrypted before
                // deserializing; every reader and writer in this class uses the same
                // encrypt/decrypt pair.
                Txt = AES.AESDecrypt(Txt);
                // AES answers null for a failed read: then no entry is read (config stays null).
                var config = Txt == null ? null : JsonConvert.DeserializeObject<Cal2.DomainModel.Common.MapServiceInfoConfig>(Txt);
                // Cleared first so only a matching instance entry sets a port.
                AppServiceHelper.Port = "";

                if (serviceNamesArray.Count() > 1)
                {
                    // ServerNumber is taken from the name suffix even when no config entry matches
                    // it.
                    string ServiceNumber = serviceNamesArray[1];
                    AppServiceHelper.ServerNumber = ServiceNumber;
                    var multiServiceNumber = config?.MultiServiceNumbers.FirstOrDefault(x => x.ServerNumber == ServiceNumber);
                    if (multiServiceNumber != null)
                    {
                        // Database connection values are overridden only when the entry names a
                        // database; otherwise the existing server configuration is kept.
                        if (!string.IsNullOrEmpty(multiServiceNumber.DbDatabase))
                        {
                            Cal2Context.ServerConfiguration.Database = multiServiceNumber.DbDatabase;
                            Cal2Context.ServerConfiguration.DbServer = multiServiceNumber.DbServer;
                            Cal2Context.ServerConfiguration.UserID = multiServiceNumber.DbUserID;
                            Cal2Context.ServerConfiguration.Password = multiServiceNumber.DbPassword;
                        }

                        // A matched entry also replaces the service name, server number and API
                        // port on the helper.
                        AppServiceHelper.ServiceName = multiServiceNumber.ServiceName;
                        AppServiceHelper.ServerNumber = multiServiceNumber.ServerNumber;
                        AppServiceHelper.Port = multiServiceNumber.ApiPort;
                    }
                }

                // Fallback when the name carried no suffix: takes the server number of the entry
                // whose ServiceName equals the helper's name set by InitServiceName; it stays null
                // when there is no config or no match.
                if (string.IsNullOrEmpty(AppServiceHelper.ServerNumber))
                {
                    AppServiceHelper.ServerNumber = config?.MultiServiceNumbers?.FirstOrDefault(x => x.ServiceName == AppServiceHelper.ServiceName)?.ServerNumber;
                }
            }

            // For this company value, LicenseServerBuild is used only when the INI flag IsBuild is
            // exactly "1"; otherwise the default URL stays. Every other company uses
            // LicenseServerIntl.
            if (AppServiceHelper.CompanyName == CompanyName.DORNENIX)
            {

                var isBuild = INIFile.ReadINIValue(Cal2FileSystem.Instance.APIServiceSettingsFile, "MAPSetting", "IsBuild");
                if (!string.IsNullOrEmpty(isBuild))
                {
                    if (isBuild == "1")
                    {
                        LicenseServer = ConfigurationManager.AppSettings["LicenseServerBuild"];
                    }
                }
            }
            else
            {
                LicenseServer = ConfigurationManager.AppSettings["LicenseServerIntl"];
            }

            // The host is started on a background thread so OnStart goes on without waiting for
            // it, and the thread does not keep the process alive on its own.
            appServiceStartupThread = new Thread(() =>
            {
                helper.InitializeService();
                helper.StartService();
            })
            { IsBackground = true };
            appServiceStartupThread.Start();
            // The first license check runs synchronously on this thread five seconds after the
            // host thread is launched.
            Thread.Sleep(5000);
            ExecuteLicenseCheck(null);

            var interval = TimeSpan.FromHours(4);
            // Due time and period are both four hours, so the first timed check comes four hours
            // after the immediate one above.
            licenseTimer = new Timer(ExecuteLicenseCheck, null, interval, interval);

            if (!System.IO.Directory.Exists(Cal2FileSystem.Instance.APIServiceManagerBasePath))
            {
                System.IO.Directory.CreateDirectory(Cal2FileSystem.Instance.APIServiceManagerBasePath);
            }

            if (!System.IO.Directory.Exists(Cal2FileSystem.Instance.ServerDataBasePath))
            {
                System.IO.Directory.CreateDirectory(Cal2FileSystem.Instance.ServerDataBasePath);
            }

            // Mirrors the two settings copies. If only the data copy exists it is copied to the
            // main path, and if only the main file exists it is copied to the data path. When both
            // exist neither is overwritten, and File.Copy would throw if the target already
            // existed.
            if (System.IO.File.Exists(Cal2FileSystem.Instance.MAPServiceDataSettingsFile))
            {
                if (!System.IO.File.Exists(Cal2FileSystem.Instance.MAPServiceSettingsFile))
                {
                    System.IO.File.Copy(Cal2FileSystem.Instance.MAPServiceDataSettingsFile, Cal2FileSystem.Instance.MAPServiceSettingsFile);
                }
            }
            else
            {
                if (System.IO.File.Exists(Cal2FileSystem.Instance.MAPServiceSettingsFile))
                {
                    System.IO.File.Copy(Cal2FileSystem.Instance.MAPServiceSettingsFile, Cal2FileSystem.Instance.MAPServiceDataSettingsFile);
                }
            }

            // When no settings file exists after mirroring, a new one is written to both paths. It
            // has a random Id, the machine name, the OS version, the default IP, an empty name and
            // version, and no local or cloud service.
            if (!System.IO.File.Exists(Cal2FileSystem.Instance.MAPServiceSettingsFile))
            {
                Cal2.DomainModel.Common.MapServiceInfoConfig configVM = new Cal2.DomainModel.Common.MapServiceInfoConfig();
                configVM.Id = Cal2Guid.GuidTo16String();
                configVM.Version = Cal2Guid.GuidTo16String();
                configVM.Name = "";
                configVM.OSName = Environment.MachineName;
                configVM.OSVersion = Environment.OSVersion.ToString();
                configVM.Ip = SystemInfo.GetLocalDefaultIPAddress()?.ToString();
                configVM.Version = "";
                configVM.LocalService = null;
                configVM.CloudService = null;
                string jsonstring = JsonConvert.SerializeObject(configVM);
                jsonstring = AES.AESEncrypt(jsonstring);
                System.IO.File.WriteAllText(Cal2FileSystem.Instance.MAPServiceSettingsFile, jsonstring);
                System.IO.File.WriteAllText(Cal2FileSystem.Instance.MAPServiceDataSettingsFile, jsonstring);
                Thread.Sleep(1000);
            }
            // Reads the settings file prepared above; a freshly created file has both services
            // null, so no MQTT thread starts.
            StartMqttServer();

            // Touches ServiceLocator.Instance on a thread-pool thread through the delegate's
            // BeginInvoke so OnStart does not block on creating it; any exception is discarded.
            Action action = () =>
            {
                try
                {
                    IServiceLocator locator = Cal2.Core.Services.ServiceLocator.Instance;
                }
                catch
                {
                }
            };
            action.BeginInvoke(null, null);

            Thread.Sleep(1000);//等待ServiceLocator.Instance例项化成功

            string wathcherDir = "";
            string listenFileName = "";

            // The watched file depends on the edition: the two editions checked here watch the
            // settings file that holds CustomDBPath, and all others watch the DB config file.
            if (ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.ACalLab || ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.AMeterLab)
            {
                ACalCustomDBPath = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Custom", "CustomDBPath");
                wathcherDir = System.IO.Path.GetDirectoryName(Cal2FileSystem.Instance.MySettingsFile);
                listenFileName = System.IO.Path.GetFileName(Cal2FileSystem.Instance.MySettingsFile);
            }
            else
            {
                wathcherDir = System.IO.Path.GetDirectoryName(Cal2FileSystem.Instance.DBConfigFile);
                listenFileName = System.IO.Path.GetFileName(Cal2FileSystem.Instance.DBConfigFile);
            }
            Cal2Logger.Instance.Info("监听文件:" + wathcherDir);
            Cal2Logger.Instance.Info("监听文件名:" + listenFileName);
            // Watches one file name in one directory. Writes, renames and size changes are in the
            // notify filter, but only Changed is handled.
            FileSystemWatcher DBPathwatcher = new FileSystemWatcher();
            DBPathwatcher.Path = wathcherDir;
            DBPathwatcher.Filter = listenFileName;
            DBPathwatcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName | NotifyFilters.Size;
            DBPathwatcher.EnableRaisingEvents = true;
            DBPathwatcher.Changed += DBPathWatcher_Changed;

            base.OnStart(args);

        }

        /// <summary>
        /// Each Changed event assigns a new one-shot timer to dbdebounceTimer that fires once after
        /// dbdebounceDelay (10,000 ms); the callback decides whether to restart the service.
        /// </summary>
        private void DBPathWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            Cal2Logger.Instance.Info("DBPath file changed, restarting service.");
            dbdebounceTimer = new Timer(_ =>
            {
                try
                {
                    Cal2Logger.Instance.Info("DBPath file changed, restarting service.start");
                    if (ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.ACalLab
                   || ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.AMeterLab)
                    {
                        var customDBPath = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Custom", "CustomDBPath");
                        // For the two editions, a change that leaves CustomDBPath equal to the
                        // value read in OnStart does not restart the service.
                        if (customDBPath == ACalCustomDBPath)
                        {
                            return;
                        }
                    }

                    // 1. 当前服务名
                    string serviceName = StripCmdMetaCharacters(ServiceName);
                                                                     // 2. 原始启动参数（如果你保存了）

                    string args = (_args != null && _args.Length > 0) ? string.Join(" ", _args.Select(StripCmdMetaCharacters)) : "";
                    // 3. cmd 批处理，先停服务，再起服务
                    string cmd = "choice /t 2 /d y /n > nul & net stop " + serviceName + " & net start " + serviceName + " " + args;
                    // 4. 派生 cmd 执行批处理，静默运行
                    var psi = new ProcessStartInfo()
                    {
                        FileName = "cmd.exe",
                        Arguments = "/C \"" + cmd + "\"",
                        WindowStyle = ProcessWindowStyle.Hidden,
                        CreateNoWindow = true,
                        UseShellExecute = false
                    };
                    // The child cmd.exe runs without waiting; it stops this service, and so ends
                    // this process, then starts a new one. Failures to launch it are logged in the
                    // catch below.
                    Process.Start(psi);
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }, null, dbdebounceDelay, Timeout.Infinite);

        }

        /// <summary>
        /// Returns "" for null and the value itself for "". Otherwise it removes every character in
        /// the set &amp; | &lt; &gt; ^ " % ( ); for example "svc&amp;x" becomes "svcx".
        /// </summary>
        private static string StripCmdMetaCharacters(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value ?? "";
            return new string(value.Where(c => "&|<>^\"%()".IndexOf(c) < 0).ToArray());
        }


        /// <summary>
        /// Delays are in milliseconds for the one-shot timers.
        /// </summary>
        private static readonly int dbdebounceDelay = 10000;
        private static Timer dbdebounceTimer;
        private static readonly int debounceDelay = 10000;
        private static Timer debounceTimer;


        /// <summary>
        /// Runs only when the settings file exists and has Licenses. It fetches a bearer token,
        /// builds machine ids and calls the terminal validation endpoint. A nonzero code drops the
        /// license and cloud service, disables the local service, stops both MQTT threads and saves
        /// the file. A zero code checks the cloud items: a disabled cloud service is dropped from
        /// the file, and a past due date also stops the threads. Every exception is logged and
        /// leaves the file as it was.
        /// </summary>
        private static void ExecuteLicenseCheck(object state)
        {
            try
            {
                Cal2Logger.Instance.Info("ExecuteLicenseCheck start.");
                if (System.IO.File.Exists(Cal2FileSystem.Instance.MAPServiceSettingsFile))
                {
                    string Txt = System.IO.File.ReadAllText(Cal2FileSystem.Instance.MAPServiceSettingsFile);
                    Txt = AES.AESDecrypt(Txt);
                    var config = JsonConvert.DeserializeObject<Cal2.DomainModel.Common.MapServiceInfoConfig>(Txt);
                    if (config.Licenses != null)
                    {
                        string text = Cal2.Util.HttpHelper.HttpGet(LicenseServer + "api/Origin/Token?clientId=app_client_id&secret=app_secret");
                        JObject jObject = JObject.Parse(text);
                        // Only code 0 counts as success; for any other code nothing is requested
                        // or changed.
                        int code = (int)jObject["code"];
                        if (code == 0)
                        {
                            string token = (string)jObject["content"]["access_token"];
                            Dictionary<string, string> dics = new Dictionary<string, string>();
                            dics.Add("Authorization", "Bearer " + token);
                            dics.Add("lic", config.Licenses.Lic);
                            string HardDiskId = SystemInfo.GetMainHardDiskId();
                            string BoardId = SystemInfo.GetMainBoardID();
                            string cpuId = SystemInfo.GetCpuId();
                            // mid1 is the MD5 hash of CPU id + disk id + board id concatenated in
                            // that order; an empty component simply adds nothing to the input.
                            string machineId = cpuId + HardDiskId + BoardId;
                            machineId = MD5Hash.StringToMD5Hash(machineId);
                            // Empty board or CPU ids become null, which string concatenation turns
                            // into an empty value after "mid2=" or "mid3=".
                            string Mid2 = string.IsNullOrEmpty(BoardId) ? null : BoardId;
                            string Mid3 = string.IsNullOrEmpty(cpuId) ? null : cpuId;
                            // Comma-joins the server number of every config entry; for example
                            // entries "1" and "2" give "1,2".
                            string Mid4 = string.Join(",", config.MultiServiceNumbers.Select(x => x.ServerNumber));
                            string url = LicenseServer + "api/LicenseTerminal/Valid?terminalTime=" + string.Format("{0}&", DateTime.UtcNow) + "mid1=" +
                                machineId + "&mid2=" + Mid2 + "&mid3=" + Mid3 + "&mid4=" + Mid4;

                            Cal2Logger.Instance.Info(url);

                            string returnValidstr =
                            Cal2.Util.HttpHelper.HttpGet(url, dics);
                            JObject jObject2 = JObject.Parse(returnValidstr);
                            int validstatus = (int)jObject2["code"];

                            if (validstatus != 0)
                            {
                                config.Licenses = null;
                                config.CloudService = null;
                                if (config.LocalService != null)
                                {
                                    config.LocalService.Enable = false;
                                }
                                string jsonstring = JsonConvert.SerializeObject(config);
                                jsonstring = AES.AESEncrypt(jsonstring);
                                // Type 0 stops both the cloud and the local MQTT threads, before
                                // the reduced config is written.
                                StopMqttCloudThread(0);

                                System.IO.File.WriteAllText(Cal2FileSystem.Instance.MAPServiceSettingsFile, jsonstring);
                            }
                            else
                            {
                                string licenseTerminalInfoStr = jObject2["content"].ToString();
                                var licenseTerminalInfo = JsonConvert.DeserializeObject<Cal2.DomainModel.Common.LicenseTerminalInfo>(licenseTerminalInfoStr);
                                // If any of the three license items is missing, FirstOrDefault
                                // returns null and reading Value throws; the outer catch logs it
                                // and the file stays unchanged. bool.Parse also throws on values
                                // other than true/false.
                                var AmqCloudServiceValue = bool.Parse(licenseTerminalInfo.LicenseItemValue.FirstOrDefault(x => x.Code == "AMQ_CLOUD_SERVICE").Value.ToString());
                                var AmqCloudDueDateEnableValue = bool.Parse(licenseTerminalInfo.LicenseItemValue.FirstOrDefault(x => x.Code == "AMQ_CLOUD_DUEDATE_ENABLE").Value.ToString());
                                var AmqCloudDueDateValue = AmqCloudDueDateHelper.GetCloudDueDate(licenseTerminalInfo.LicenseItemValue.FirstOrDefault(x => x.Code == "AMQ_CLOUD_DUEDATE").Value.ToString());

                                // A disabled cloud item only clears CloudService in the file;
                                // running MQTT threads are left as they are.
                                if (AmqCloudServiceValue == false)
                                {
                                    config.CloudService = null;
                                    string jsonstring = JsonConvert.SerializeObject(config);
                                    jsonstring = AES.AESEncrypt(jsonstring);
                                    System.IO.File.WriteAllText(Cal2FileSystem.Instance.MAPServiceSettingsFile, jsonstring);
                                }
                                else
                                {
                                    if (AmqCloudDueDateEnableValue == true)
                                    {
                                        // Compares today's date, not the time, with the due date;
                                        // with a due date of day 10, the cloud service is still
                                        // kept on day 10 and removed on day 11.
                                        if (DateTime.Now.Date > AmqCloudDueDateValue)
                                        {
                                            config.CloudService = null;
                                            string jsonstring = JsonConvert.SerializeObject(config);
                                            jsonstring = AES.AESEncrypt(jsonstring);
                                            StopMqttCloudThread(0);
                                            System.IO.File.WriteAllText(Cal2FileSystem.Instance.MAPServiceSettingsFile, jsonstring);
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
        /// Starts the local side (ACalMAPService(true)) and the cloud side (ACalMAPService(false)),
        /// each on its own background thread. A side starts only when its static thread field is
        /// null and its config section exists with Enable set. Exceptions from reading or parsing
        /// the file are logged, and no thread is started.
        /// </summary>
        public static void StartMqttServer()
        {
            try
            {
                Cal2Logger.Instance.Info("start StartMqttServer");
                if (System.IO.File.Exists(Cal2FileSystem.Instance.MAPServiceSettingsFile))
                {
                    string Txt = System.IO.File.ReadAllText(Cal2FileSystem.Instance.MAPServiceSettingsFile);
                    Txt = AES.AESDecrypt(Txt);
                    var config = JsonConvert.DeserializeObject<Cal2.DomainModel.Common.MapServiceInfoConfig>(Txt);

                    Cal2Logger.Instance.Info("start LocalService01");
                    if (mqttServiceStartupThread == null)
                    {
                        Cal2Logger.Instance.Info("start LocalService02");
                        if (config.LocalService != null && config.LocalService.Enable)
                        {
                            Cal2Logger.Instance.Info("——————————————start LocalService03————————————————");
                            mqttServiceStartupThread = new Thread(() =>
                            {
                                // The thread's work is this constructor call; the field keeps the
                                // finished thread, so that side is not started again until
                                // StopMqttCloudThread clears the field.
                                ACalMAPService acalMAPService = new ACalMAPService(true);
                            })
                            { IsBackground = true };
                            mqttServiceStartupThread.Start();
                        }
                    }

                    if (mqttCloudServiceStartupThread == null)
                    {
                        if (config.CloudService != null && config.CloudService.Enable)
                        {
                            Cal2Logger.Instance.Info("———————————————start CloudService———————————————");

                            mqttCloudServiceStartupThread = new Thread(() =>
                            {
                                ACalMAPService acalMAPService = new ACalMAPService(false);
                            })
                            { IsBackground = true };
                            mqttCloudServiceStartupThread.Start();
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <param name="type">0 all thread</param>
        public static void StopMqttCloudThread(int type)
        {
            Cal2Logger.Instance.Info("Stop StopMqttCloudThread");
            if (type == 0 || type == 1)
            {
                try
                {
                    if (mqttCloudServiceStartupThread != null)
                    {
                        try
                        {
                            // .Result blocks until the disconnect task finishes; an exception here
                            // does not stop the dispose and abort that follow.
                            bool b = GlobalMemoryState.CloudMqttContexts.DisConnectAsync(MqttClientDisconnectOptionsReason.DisconnectWithWillMessage).Result;

                        }
                        catch
                        {

                        }

                        System.Threading.Thread.Sleep(500);
                        GlobalMemoryState.CloudMqttContexts.Dispose();
                        mqttCloudServiceStartupThread.Abort();
                        mqttCloudServiceStartupThread.Join();
                        mqttCloudServiceStartupThread = null;

                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }

            if (type == 0 || type == 2)
            {
                try
                {
                    if (mqttServiceStartupThread != null)
                    {

                        try
                        {
                            bool b = GlobalMemoryState.LocatMqttContexts.DisConnectAsync(MqttClientDisconnectOptionsReason.DisconnectWithWillMessage).Result;
                        }
                        catch
                        {

                        }

                        System.Threading.Thread.Sleep(500);
                        GlobalMemoryState.LocatMqttContexts.Dispose();
                        mqttServiceStartupThread.Abort();
                        mqttServiceStartupThread.Join();
                        mqttServiceStartupThread = null;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }


        }

        /// <summary>
        /// Stops the host through the helper, then aborts the startup thread and ignores any
        /// exception from the abort.
        /// </summary>
        protected override void OnStop()
        {

            helper.StopService();
            try
            {
                appServiceStartupThread.Abort();
            }
            catch
            {

            }

        }
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Disposes components only on an explicit dispose; base.Dispose always runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the ServiceBase name; the watcher's restart command stops and starts the service
        /// under this property's value.
        /// </summary>
        private void InitializeComponent()
        {

            this.ServiceName = "ACalAPIService";
        }
    }
}
