/*
 * Backs the main dashboard window as a WPF view model. It shows and controls a map API Windows
 * service, a local MQTT broker service, the cloud and local MQTT links, the database connection,
 * and license details. Construction wires the commands, subscribes to language changes, starts
 * one-off background loaders for each card, and starts a 15-second timer whose ticks rerun most of
 * those loaders. RefreshDataBase also starts one long-lived thread that, every 6 seconds, reloads
 * the database configuration and asks the map service for its status, then posts terminal counts
 * and MQTT link states back through the dispatcher. Status texts keep their resource keys so a
 * language switch can re-translate them, and OnWindowClosed must be called to stop the timer, end
 * the polling loop and drop the language subscription.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Dongles.Client.Interfaces;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Installer;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Serialization;
using ZXing;
using ZXing.Client.Result;
using ZXing.QrCode;
using ACalMobileServer.Helper;
using ACalMobileServer.Model;

namespace ACalMobileServer.ViewModel
{
    /// <summary>
    /// Acts as the shared hub for every dashboard card. Background threads gather service, license,
    /// database and broker data and queue most UI-bound updates to Application.Current.Dispatcher.
    /// Commands created in InitializeCommands are bound by the view and invoke the private handlers
    /// further down.
    /// </summary>
    public class MainViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        // 定时器用于定时刷新状态
        private DispatcherTimer _timer;

        // 轻量提示相关
        private string _toastMessage;
        /// <summary>
        /// Bound visibility of the toast; ShowToast sets it true and the toast timer's tick sets it
        /// back to false.
        /// </summary>
        private bool _toastVisible = false;
        /// <summary>
        /// Created lazily by the first ShowToast call and reused afterwards, so at most one hide
        /// countdown is ever pending.
        /// </summary>
        private DispatcherTimer _toastTimer;

        // 在类的顶部声明字段
        private string _networkStatus;
        private string _currentTime;

        /// <summary>关闭应用程序的委托，由 MainWindow 设置</summary>
        public Action CloseAction { get; set; }

        // 监控模式上部仪表板 - 数据加载状态
        private bool _isLoading = true;
        /// <summary>
        /// Starts true so the dashboard shows its loading state until the database polling loop, or
        /// the error path of InitializeDataAsync, clears it; RefreshDataBase sets it back to true
        /// on every call.
        /// </summary>
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                SetPropertyValue(ref _isLoading, value, () => IsLoading);
            }
        }

        /// <summary>数据库与服务状态后台轮询是否已启动</summary>
        public bool OnlineAsync = false;

        /// <summary>窗口已关闭，后台轮询退出</summary>
        private bool _isExiting = false;

        /// <summary>
        /// 初始化ViewModel
        /// </summary>
        public MainViewModel()
            : base(false, false)
        {
            // Commands are created first so bindings can find them. Any exception during this
            // setup goes to ExceptionHelper rather than failing the window's construction.
            try
            {
                // 启动管理模式初始化
                InitializeCommands();

                // 语言切换时刷新资源绑定派生的文案与卡片
                Localization.LanguageChanged += OnLocalizationLanguageChanged;

                // 异步加载数据
                InitializeDataAsync();

                // 定时刷新服务端状态（MQTT、MapApi、数据库）
                StartPeriodicStatusRefresh();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 窗口关闭时停止定时器与后台轮询，并取消语言切换订阅
        /// </summary>
        public void OnWindowClosed()
        {
            // This flag is what ends the RefreshDataBase polling loop. That thread checks it only
            // between passes, so one more pass can still finish after the window closes.
            _isExiting = true;
            // The timer can be null if construction failed before StartPeriodicStatusRefresh ran.
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Tick -= PeriodicStatusRefreshTick;
            }
            // LanguageChanged is reached through the Localization type, so it is a static event.
            // Without this unsubscribe it would keep this view model alive and keep running its
            // handler after the window is gone.
            Localization.LanguageChanged -= OnLocalizationLanguageChanged;
        }

        /// <summary>
        /// 启动定时状态刷新
        /// </summary>
        private void StartPeriodicStatusRefresh()
        {
            // The old handler is detached before the timer is replaced. Otherwise two timers could
            // each fire PeriodicStatusRefreshTick and double the background work per interval.
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Tick -= PeriodicStatusRefreshTick;
            }

            _timer = new DispatcherTimer
            {
                Interval = StatusRefreshInterval
            };
            _timer.Tick += PeriodicStatusRefreshTick;
            _timer.Start();
        }

        /// <summary>
        /// 定时刷新处理
        /// </summary>
        private void PeriodicStatusRefreshTick(object sender, EventArgs e)
        {
            // DispatcherTimer ticks run on the UI thread, so the slow service, license-file and
            // network checks move to a new background thread on each tick. At 15 seconds per tick
            // that is four threads a minute. IsBackground lets the process exit without waiting
            // for them.
            Thread refrshServiceThread = new Thread(() =>
            {
                // Passing false keeps the current cloud and remote MQTT texts instead of resetting
                // them to the testing text on every tick.
                InitializeMapService(false);
                InitializeACalInfo();
                InitializeLocalMQTT();
                RemoteMqttTest(false);
            })
            {
                IsBackground = true
            };
            refrshServiceThread.Start();
        }

        /// <summary>
        /// 只刷新版本、授权等可见卡片，不重新拉库或重启定时器
        /// </summary>
        private void OnLocalizationLanguageChanged(object sender, EventArgs e)
        {
            // The event may arrive off the UI thread, so the re-translation is queued to the
            // dispatcher. Without an Application instance it runs inline on the calling thread.
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(ApplyLocalizedStringsAfterLanguageChange));
            }
            else
            {
                ApplyLocalizedStringsAfterLanguageChange();
            }
        }

        /// <summary>
        /// Re-resolves each status text from its stored resource key instead of re-querying
        /// services, then rebuilds the cards whose text is composed in code. InitializeACalInfo
        /// runs again because its model holds already-translated strings. The two computed
        /// properties are raised by name because their getters read Localization directly and have
        /// no field that would change.
        /// </summary>
        private void ApplyLocalizedStringsAfterLanguageChange() {
            // A null or empty key means that status was never set, so its text is left alone.
            if (!string.IsNullOrEmpty(_remoteMqttStatusResKey))
                SetRemoteMqttConnectionStatusText(_remoteMqttStatusResKey);
            if (!string.IsNullOrEmpty(_cloudConnectionStatusResKey))
                SetCloudConnectionStatusFromKey(_cloudConnectionStatusResKey);
            if (!string.IsNullOrEmpty(_localMqttBrokerStatusResKey))
                SetLocalMqttBrokerConnectionStatusFromKey(_localMqttBrokerStatusResKey);
            UpdateCloudMqttLinkDurationDisplay();
            UpdateLocalMqttLinkDurationDisplay();
            RefreshLocalMqttServiceStatusStrLocalized();
            RefreshMapServiceLocalizedStrings();
            InitializeACalInfo();
            RefreshCloudMqttAuthorizationDisplay();
            RaisePropertyChanged("ValidUntilDisplay");
            RaisePropertyChanged("OnlineCountDisplay");
        }

        /// <summary>
        /// The key is stored before translating so ApplyLocalizedStringsAfterLanguageChange can
        /// re-translate the same status after a language switch.
        /// </summary>
        private void SetRemoteMqttConnectionStatusText(string resKey)
        {
            _remoteMqttStatusResKey = resKey;
            string text = Localization.GetString(resKey);
            SetPropertyValue(ref _remoteMqttConnectionStatusText, text, () => RemoteMqttConnectionStatusText);
        }

        private void SetCloudConnectionStatusFromKey(string resKey) {
            // Entering the testing state clears the red flag, so a check in progress is not drawn
            // as a failure.
            if (resKey == "Status_Testing")
            {
                CloudMqttBrokerRed = false;
            }

            _cloudConnectionStatusResKey = resKey;
            string text = Localization.GetString(resKey);
            SetPropertyValue(ref _cloudConnectionStatus, text, () => CloudConnectionStatus);
        }

        private void SetLocalMqttBrokerConnectionStatusFromKey(string resKey)
        {
            // Same rule as the cloud status: the testing state is never shown in red.
            if (resKey == "Status_Testing")
            {
                LocalMqttBrokerRed = false;
            }
            _localMqttBrokerStatusResKey = resKey;
            string text = Localization.GetString(resKey);
            SetPropertyValue(ref _localMqttBrokerConnectionStatus, text, () => LocalMqttBrokerConnectionStatus);
        }

        /// <summary>
        /// Shared label for the cloud service expiry text. It is internal and static, so other
        /// types in the assembly use the same wording.
        /// </summary>
        internal static string GetServiceExpiresLabel() => Localization.GetString("LinkMQ_ServiceExpires");

        /// <summary>链路时长：status 0 判据 1 小时、24 小时；数字本地化</summary>
        private string FormatMqttLinkDuration(bool connected, DateTime changeTime)
        {
            // A disconnected link, or one whose change time was never received (still default
            // DateTime), shows the dash placeholder instead of a duration.
            if (!connected || changeTime == default(DateTime))
                return "------";

            // The server-supplied time is normalised to local time. Unspecified is taken as
            // already local, Utc is converted, and Local is used as is.
            var changeLocal = changeTime;
            if (changeLocal.Kind == DateTimeKind.Unspecified)
                changeLocal = DateTime.SpecifyKind(changeLocal, DateTimeKind.Local);
            else if (changeLocal.Kind == DateTimeKind.Utc)
                changeLocal = changeLocal.ToLocalTime();

            var span = DateTime.Now - changeLocal;
            // A change time in the future, for example from clock differences between machines, is
            // clamped to zero and reported as within one hour.
            if (span < TimeSpan.Zero)
                span = TimeSpan.Zero;

            // Worked cases: 40 minutes gives totalHours 0 and the within-one-hour text. 1 h 50 min
            // truncates to 1 and uses the singular hour key. 23 h 59 min shows 23 hours. 49 hours
            // skips the hour branch and shows days = 2 with the plural day key.
            int totalHours = (int)span.TotalHours;
            if (totalHours < 1)
            {
                return Localization.GetString("MTS_LinkTime") + ":" + Localization.GetString("VM_Within1Hour");
            }
            if (totalHours < 24)
            {
                string unit = totalHours == 1 ? "VM_Hour" : "VM_Hours";
                return string.Format("{0}:{1} {2}", Localization.GetString("MTS_LinkTime"), totalHours, Localization.GetString(unit));
            }

            int days = (int)span.TotalDays;
            string dayUnit = days == 1 ? "VM_Day" : "VM_Days";
            return string.Format("{0}:{1} {2}", Localization.GetString("MTS_LinkTime"), days, Localization.GetString(dayUnit));
        }

        private void UpdateCloudMqttLinkDurationDisplay()
        {
            // CloudConnectionBoolStatus and _lastCloudMqttChangeTime both come from the same
            // GetServerStatus response in the polling loop, so the duration always matches the
            // reported state.
            CloudMqttLinkDurationDisplay = FormatMqttLinkDuration(CloudConnectionBoolStatus, _lastCloudMqttChangeTime);
        }

        private void UpdateLocalMqttLinkDurationDisplay()
        {
            LocalMqttLinkDurationDisplay = FormatMqttLinkDuration(LocalMqttBrokerConnected, _lastLocalMqttChangeTime);
        }

        private void RefreshLocalMqttServiceStatusStrLocalized()
        {
            // These string codes are the ones InitializeLocalMQTT writes: -1 for not installed, 0
            // for stopped, 1 for running. Any other value leaves the existing text unchanged.
            switch (LocalMqttServiceStatus)
            {
                case "-1":
                    LocalMqttServiceStatusStr = Localization.GetString("Status_NotInstalled");
                    break;
                case "0":
                    LocalMqttServiceStatusStr = Localization.GetString("Status_NotRunning");
                    break;
                case "1":
                    LocalMqttServiceStatusStr = Localization.GetString("Status_Running");
                    break;
            }
        }

        private void RefreshMapServiceLocalizedStrings()
        {
            // Repeats the text-producing part of InitializeMapService without re-reading the
            // license expiry or querying the service. IsHaveLicense and MapServiceIsRunning from
            // the last InitializeMapService run choose the branches.
            if (IsHaveLicense)
            {
                AuthStatus = Localization.GetString("Status_Activated");
                AuthStatusExpiresDisplay = Localization.GetString("Status_Permanent");
                // Uses the entry marked IsNowShow. With none marked it becomes an empty string,
                // which also clears the QR code through the ServiceNumber setter.
                ServiceNumber = App.MapServiceInfoConfig.MultiServiceNumbers.FirstOrDefault(x => x.IsNowShow == true)?.ServerNumber ?? "";
            }
            else
            {
                ServiceNumber = Localization.GetString("Status_PleaseActivate");
            }

            if (MapServiceIsRunning)
            {
                MapServiceStatus = Localization.GetString("VM_Running");
                // Uses the same hour and day thresholds as FormatMqttLinkDuration, but measures
                // from the service's start time, which GetServiceStartTime returns as an elapsed
                // span.
                var timeSpan = ServiceHelper.GetServiceStartTime(APIServiceName);
                int totalHours = (int)timeSpan.TotalHours;
                if (totalHours < 1)
                {
                    MapServiceStatusDisplay = Localization.GetString("MTS_RunTime") + ":" + Localization.GetString("VM_Within1Hour");
                }
                else if (totalHours < 24)
                {
                    string u = totalHours == 1 ? "VM_Hour" : "VM_Hours";
                    MapServiceStatusDisplay = string.Format("{0}:{1} {2}", Localization.GetString("MTS_RunTime"), totalHours, Localization.GetString(u));
                }
                else
                {
                    int days = (int)timeSpan.TotalDays;
                    string d = days == 1 ? "VM_Day" : "VM_Days";
                    MapServiceStatusDisplay = string.Format("{0}:{1} {2}", Localization.GetString("MTS_RunTime"), days, Localization.GetString(d));
                }
            }
            else
            {
                MapServiceStatus = Localization.GetString("Status_Stopped");
                MapServiceStatusDisplay = "------";
            }
        }

        /// <summary>
        /// 异步初始化数据
        /// </summary>
        private void InitializeDataAsync()
        {
            // Writes the client database path into the API service settings file before any loader
            // starts, so later reads of that file see the current path. Each loader then gets its
            // own background thread, so a slow service query, license check or broker check does
            // not hold up the others or the window.
            try
            {
                //重置客户端数据路径
                INIFile.WriteINIValue(Cal2FileSystem.Instance.APIServiceSettingsFile, "ACalClient", "ClientDataBasePath", Cal2FileSystem.Instance.ClientDataBasePath);
                // 异步加载地图服务数据
                Thread refrshServiceThread = new Thread(() => InitializeMapService(true));
                refrshServiceThread.IsBackground = true;
                refrshServiceThread.Start();

                // 异步加载ACalInfo数据
                Thread refrshServiceThread2 = new Thread(() => InitializeACalInfo());
                refrshServiceThread2.IsBackground = true;
                refrshServiceThread2.Start();

                // The local broker card is set to testing before any check, so it never shows an
                // empty state. The polling loop later replaces it with success, testing or failed.
                SetLocalMqttBrokerConnectionStatusFromKey("Status_Testing");

                // 异步加载LocalMQTT数据
                Thread refrshServiceThread3 = new Thread(() => InitializeLocalMQTT());
                refrshServiceThread3.IsBackground = true;
                refrshServiceThread3.Start();

                // 异步加载LocalMQTT配置数据
                Thread refrshServiceThread4 = new Thread(() => InitializeLocalMQTTConfig());
                refrshServiceThread4.IsBackground = true;
                refrshServiceThread4.Start();

            }

            catch (Exception ex)
            {
                // Only failures in the settings write or in creating the threads reach this block;
                // exceptions thrown inside the threads are not caught here. The loading indicator
                // is cleared so the dashboard does not wait forever.
                if (Application.Current != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsLoading = false;
                        ExceptionHelper.HandleException(ex);
                    }));
                }
            }
        }

        /// <summary>
        /// 初始化命令
        /// </summary>
        private void InitializeCommands()
        {
            // The command parameter is the language code passed to Localization.SetLanguage.
            SwitchLanguageCommand = new DelegateCommand<string>(lang => Localization.SetLanguage(lang));
            UpdateActivateCommand = new DelegateCommand(UpdateActivate);
            AboutCommand = new DelegateCommand(About);
            ExportLogsCommand = new DelegateCommand(ExportLogs);
            UninstallMapServiceCommand = new DelegateCommand(UninstallMapService);
            OpenMapServiceSettingsCommand = new DelegateCommand(OpenSetting);
            StopMapServiceCommand = new DelegateCommand(StopMapService);
            ManageTerminalsCommand = new DelegateCommand(ManageTerminalsF);
            MapServiceInstallCommand = new DelegateCommand(MapServiceInstall);
            StartMapServiceCommand = new DelegateCommand(StartMapService);
            CopyServiceNumberCommand = new DelegateCommand(CopyServiceNumber);
            OpenMapTenantManageCommand = new DelegateCommand(OpenMapTenantManage);
            RefreshDataBaseCommand = new DelegateCommand(RefreshDataBase);
            OpenSoftwareCommand = new DelegateCommand(OpenACal);
            MqttServiceStartCommand = new DelegateCommand(MqttServiceStart);
            MqttServiceStopCommand = new DelegateCommand(MqttServiceStop);
            MqttServiceInstallCommand = new DelegateCommand(MqttServiceInstall);
            // The test command always passes true, so a manual test first shows the testing text.
            // The timer path passes false and keeps the last result visible.
            MqttServiceTestCommand = new DelegateCommand(() => RemoteMqttTest(true));
            UninstallMqttServiceCommand = new DelegateCommand(UninstallMqttService);
            RemoteMqttConfirmCommand = new DelegateCommand(RemoteMqttConfirm);
            ManageRemoteMqttCommand = new DelegateCommand(ManageRemoteMqttConfig);
        }

        public Cal2.Windows.Mvvm.DelegateCommand UpdateActivateCommand { get; private set; }
        public Cal2.Windows.Mvvm.DelegateCommand AboutCommand { get; private set; }
        public Cal2.Windows.Mvvm.DelegateCommand ExportLogsCommand { get; private set; }

        public Cal2.Windows.Mvvm.DelegateCommand<string> SwitchLanguageCommand { get; private set; }

        /// <summary>
        /// 显示关于对话框
        /// </summary>
        /// <param name="obj"></param>
        private void About(object obj)
        {
            // The version is read from the application settings each time the dialog opens, which
            // also refreshes SoftwareVersion for any binding.
            SoftwareVersion = System.Configuration.ConfigurationManager.AppSettings["Version"];
            string about = Localization.GetString("WindowTitle");
            string caption = Localization.GetString("Menu_Help_About");
            CustomMessageBox.ShowNoCloseButton(about + " V" + SoftwareVersion + "\r\n" + "Copyright 2026 SeldeLix. All rights reserved.", caption);
        }

        /// <summary>
        /// 打包导出地图服务安装目录 logs 下的日志文件（ACalMobileServer/company/productname/logs 与 ACalMobileServer/company/sys/logs）
        /// </summary>
        private void ExportLogs()
        {
            // Two log roots are collected under the company directory name: one under the server
            // product directory and one under the manager directory.
            string mapServiceLogsDir = System.IO.Path.Combine(
                Cal2FileSystem.Instance.APIServiceManagerCompanyDirName,
                Cal2FileSystem.Instance.ServerProductDirName,
                "logs");
            string sysLogsDir = System.IO.Path.Combine(
                Cal2FileSystem.Instance.APIServiceManagerCompanyDirName,
                Cal2FileSystem.Instance.ServerManagerDirName,
                "logs");
            string caption = Localization.GetString("Menu_Help_ExportLogs");

            // A log folder counts only if it exists and has at least one file or subfolder. If
            // neither does, the user is told and no save dialog appears.
            bool hasMapLogsContent = Directory.Exists(mapServiceLogsDir) && Directory.EnumerateFileSystemEntries(mapServiceLogsDir).Any();
            bool hasSysLogsContent = Directory.Exists(sysLogsDir) && Directory.EnumerateFileSystemEntries(sysLogsDir).Any();
            if (!hasMapLogsContent && !hasSysLogsContent)
            {
                CustomMessageBox.ShowNoCloseButton(Localization.GetString("Msg_LogExport_Empty"), caption);
                return;
            }

            var dialog = new SaveFileDialog
            {
                Title = Localization.GetString("Msg_LogExport_SaveZipTitle"),
                Filter = Localization.GetString("Msg_LogExport_ZipFilter"),
                FileName = "ACalMobileServer_Logs_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".zip",
                DefaultExt = ".zip",
                AddExtension = true,
                OverwritePrompt = true
            };
            // ShowDialog returns a nullable bool. Cancel or close (false or null) abandons the
            // export before any temporary files are created.
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            // A uniquely named temporary folder is used so the zip holds one top-level folder per
            // log source, named after the product and manager directory names. The GUID in N
            // format (32 hex digits, no dashes) keeps it apart from earlier exports.
            string tempRoot = System.IO.Path.Combine(
                System.IO.Path.GetTempPath(),
                "ACalMobileServer_LogExport_" + Guid.NewGuid().ToString("N"));
            try
            {
                Directory.CreateDirectory(tempRoot);
                if (hasMapLogsContent)
                {
                    CopyDirectory(mapServiceLogsDir, System.IO.Path.Combine(tempRoot, Cal2FileSystem.Instance.ServerProductDirName));
                }
                if (hasSysLogsContent)
                {
                    CopyDirectory(sysLogsDir, System.IO.Path.Combine(tempRoot, Cal2FileSystem.Instance.ServerManagerDirName));
                }
                // Zips the whole temporary tree to the chosen path. OverwritePrompt on the dialog
                // has already asked about replacing an existing file.
                ZipHelper.ZipFileDirectory(tempRoot, dialog.FileName);
                ShowToast(string.Format(Localization.GetString("Msg_LogExport_Success"), dialog.FileName), 4000);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                CustomMessageBox.ShowNoCloseButton(Localization.GetString("Msg_LogExport_Failed"), caption);
            }
            finally
            {
                // Cleanup runs after both success and failure. A failure to delete the temporary
                // copy is swallowed so it cannot replace the export result shown to the user.
                try
                {
                    if (Directory.Exists(tempRoot))
                    {
                        Directory.Delete(tempRoot, true);
                    }
                }
                catch
                {
                    // ignore cleanup failure
                }
            }
        }

        /// <summary>
        /// Copies files recursively, overwriting same-named targets and recreating each subfolder
        /// under targetDir. Empty subfolders are kept because CreateDirectory runs before the
        /// loops.
        /// </summary>
        private static void CopyDirectory(string sourceDir, string targetDir)
        {
            Directory.CreateDirectory(targetDir);
            foreach (string file in Directory.GetFiles(sourceDir))
            {
                File.Copy(file, System.IO.Path.Combine(targetDir, System.IO.Path.GetFileName(file)), true);
            }
            foreach (string dir in Directory.GetDirectories(sourceDir))
            {
                CopyDirectory(dir, System.IO.Path.Combine(targetDir, System.IO.Path.GetFileName(dir)));
            }
        }


        /// <summary>
        /// Opens the map server settings dialog modally; nothing on the dashboard is reloaded when
        /// it closes.
        /// </summary>
        private void OpenSetting()
        {
            MapServerSetting dialog = new MapServerSetting();
            dialog.ShowDialog();
        }

        private void ManageTerminalsF()
        {
            // Two gates protect the terminal window. SystenInitEnd becomes true only after the
            // first database attempt has finished, whether it succeeded or not. DatabaseConnection
            // is true only while the database card is in the Connected state.
            if (!SystenInitEnd)
            {
                CustomMessageBox.ShowNoCloseButton(Localization.GetString("Msg_SystemInitializingPleaseWait"), null);
                return;
            }

            if (!DatabaseConnection)
            {
                CustomMessageBox.ShowNoCloseButton(Localization.GetString("Msg_CheckDatabaseConnection"), null);
                return;
            }

            ManageTerminalsWindow dialog = new ManageTerminalsWindow();
            dialog.ShowDialog();
        }

        /// <summary>
        /// 复制服务号到剪贴板
        /// </summary>
        private void CopyServiceNumber()
        {
            try
            {
                // Copying is allowed only with a valid license, because without one ServiceNumber
                // holds the translated please-activate text rather than a number.
                if (!string.IsNullOrEmpty(ServiceNumber)&& IsHaveLicense)
                {
                    // Clipboard.SetText can throw when another process holds the clipboard. The
                    // catch below drops that error, and then no toast is shown.
                    Clipboard.SetText(ServiceNumber);
                    ShowToast(Localization.GetString("Toast_ServiceNumberCopied"), 2000);
                }
                else
                {
                    ShowToast(Localization.GetString("Toast_ServiceNumberEmpty"), 2000);
                }
            }
            catch (Exception)
            {
            }
        }

        public string ToastMessage
        {
            get { return _toastMessage; }
            set { SetPropertyValue(ref _toastMessage, value, () => ToastMessage); }
        }

        public bool ToastVisible
        {
            get { return _toastVisible; }
            set { SetPropertyValue(ref _toastVisible, value, () => ToastVisible); }
        }

        /// <summary>
        /// 显示短暂提示并在指定时长后自动隐藏
        /// </summary>
        /// <param name="message">提示消息</param>
        /// <param name="durationMs">显示时长（毫秒）</param>
        private void ShowToast(string message, int durationMs = 2000)
        {
            // Text and visibility are set before the timer starts, so the toast appears at once.
            ToastMessage = message;
            ToastVisible = true;

            // The hide handler is attached only when the timer is first created; later calls reuse
            // it.
            if (_toastTimer == null)
            {
                _toastTimer = new DispatcherTimer();
                _toastTimer.Tick += (s, e) =>
                {
                    _toastTimer.Stop();
                    ToastVisible = false;
                };
            }

            // 停止之前的计时并重新启动
            _toastTimer.Stop();
            // Restarting resets the countdown. A second toast shown 1 second into a 2000 ms one
            // stays up for its own full duration, not for the remaining second.
            _toastTimer.Interval = TimeSpan.FromMilliseconds(durationMs);
            _toastTimer.Start();
        }





        /// <summary>
        /// 网络状态
        /// </summary>
        public string NetworkStatus
        {
            get
            {
                return _networkStatus;
            }
            set
            {
                SetPropertyValue(ref _networkStatus, value, () => NetworkStatus);
            }
        }

        /// <summary>
        /// 当前时间
        /// </summary>
        public string CurrentTime
        {
            get
            {
                return _currentTime;
            }
            set
            {
                SetPropertyValue(ref _currentTime, value, () => CurrentTime);
            }
        }
        /// <summary>
        /// 消息提示框
        /// </summary>
        /// <param name="msg"></param>
        private void MessageBox(string msg)
        {
            // Uses CustomMessageBox.Show, unlike the ShowNoCloseButton calls used for the other
            // prompts in this class.
            CustomMessageBox.Show(msg, null);
        }




        /// <summary>
        /// 显示激活窗口
        /// </summary>
        private void UpdateActivate()
        {
            // After the activation dialog closes, both the map service card and the cloud MQTT
            // card are reloaded so a new license takes effect at once. The dialog result is not
            // consulted.
            ActivateWindow dialog = new ActivateWindow();
            var result = dialog.ShowDialog();
            InitializeMapService(false);
            InitializCloudMQTTService(false);
        }


        private string _serviceNumber;
        public string ServiceNumber
        {
            get { return _serviceNumber; }
            set
            {
                // Every assignment regenerates the QR image, so the QR code follows both the
                // service number and the current remote MQTT fields.
                SetPropertyValue(ref _serviceNumber, value, () => ServiceNumber);
                UpdateQRCode();
            }
        }

        private BitmapSource _serviceNumberQRCode;
        public BitmapSource ServiceNumberQRCode
        {
            get { return _serviceNumberQRCode; }
            set { SetPropertyValue(ref _serviceNumberQRCode, value, () => ServiceNumberQRCode); }
        }

        private void UpdateQRCode()
        {
            // The payload joins a fixed leading tag, the service number, IP, port, user name and
            // password with ';;' separators. For that reason RemoteMqttTest rejects ';;' inside
            // the user name or password. IsHaveLicense must already be set when ServiceNumber is
            // assigned, and InitializeMapService sets it first.
            if (!string.IsNullOrEmpty(ServiceNumber)&& IsHaveLicense)
            {
                ServiceNumberQRCode = ZXingQRCodeHelper.Generate("A09a;;" + ServiceNumber + ";;" + RemoteMqttIp + ";;" + RemoteMqttPort + ";;" + RemoteMqttUsername + ";;" + RemoteMqttPassword, 300, 300, 2);
            }
            else
            {
                ServiceNumberQRCode = null; // 清除二维码
            }
        }


        private string _softwareVersion;
        public string SoftwareVersion
        {
            get { return _softwareVersion; }
            set { SetPropertyValue(ref _softwareVersion, value, () => SoftwareVersion); }
        }

        private string _authStatus;
        public string AuthStatus
        {
            get { return _authStatus; }
            set
            {
                SetPropertyValue(ref _authStatus, value, () => AuthStatus);
                RaisePropertyChanged("AuthStatus");
            }
        }

        private string _customerName;
        public string CustomerName
        {
            get { return _customerName; }
            set { SetPropertyValue(ref _customerName, value, () => CustomerName); }
        }

        private string _licenseNumber;
        public string LicenseNumber
        {
            get { return _licenseNumber; }
            set { SetPropertyValue(ref _licenseNumber, value, () => LicenseNumber); }
        }

        private string _AuthStatusExpiresDisplay;
        public string AuthStatusExpiresDisplay
        {
            get { return _AuthStatusExpiresDisplay; }
            set { SetPropertyValue(ref _AuthStatusExpiresDisplay, value, () => AuthStatusExpiresDisplay); }
        }

        private string _mapServiceStatus;
        public string MapServiceStatus
        {
            get { return _mapServiceStatus; }
            set { SetPropertyValue(ref _mapServiceStatus, value, () => MapServiceStatus); }
        }

        private string _MapServiceStatusDisplay;
        public string MapServiceStatusDisplay
        {
            get { return _MapServiceStatusDisplay; }
            set
            {
                SetPropertyValue(ref _MapServiceStatusDisplay, value, () => MapServiceStatusDisplay);
                RaisePropertyChanged("MapServiceStatusDisplay");
            }
        }

        // 在类中添加属性
        private string _terminalCount = "---";
        public string TerminalCount
        {
            get { return _terminalCount; }
            set { SetPropertyValue(ref _terminalCount, value, () => TerminalCount); }
        }

        private string _onlineCount = "---";
        public string OnlineCount
        {
            get { return _onlineCount; }
            set
            {
                // OnlineCountDisplay is computed, so it is raised here to keep the combined text
                // in step with the count.
                SetPropertyValue(ref _onlineCount, value, () => OnlineCount);
                RaisePropertyChanged("OnlineCountDisplay");
            }
        }

        /// <summary>
        /// Appends the translated online word each time it is read.
        /// ApplyLocalizedStringsAfterLanguageChange raises this property after a language switch.
        /// </summary>
        public string OnlineCountDisplay => OnlineCount + " " + Localization.GetString("VM_Online");


        public Cal2.Windows.Mvvm.DelegateCommand UninstallMapServiceCommand { get; private set; }
        public Cal2.Windows.Mvvm.DelegateCommand OpenMapServiceSettingsCommand { get; private set; }
        public Cal2.Windows.Mvvm.DelegateCommand StopMapServiceCommand { get; private set; }
        public Cal2.Windows.Mvvm.DelegateCommand CopyServiceNumberCommand { get; private set; }

        public Cal2.Windows.Mvvm.DelegateCommand ManageTerminalsCommand { get; private set; }
        public Cal2.Windows.Mvvm.DelegateCommand MapServiceInstallCommand { get; private set; }
        public Cal2.Windows.Mvvm.DelegateCommand StartMapServiceCommand { get; private set; }

        public Cal2.Windows.Mvvm.DelegateCommand OpenMapTenantManageCommand { get; private set; }


        public Cal2.Windows.Mvvm.DelegateCommand RefreshDataBaseCommand { get; private set; }
        private string _dataBaseName;
        public string DataBaseName
        {
            get { return _dataBaseName; }
            set { SetPropertyValue(ref _dataBaseName, value, () => DataBaseName); }
        }

        private string _databaseTypeWithName = string.Empty;
        /// <summary>仪表板数据库卡片：类型名（非标裸文件库名随类型标签变化）</summary>
        public string DatabaseTypeWithName {
            get => _databaseTypeWithName;
            set { SetPropertyValue(ref _databaseTypeWithName, value, () => DatabaseTypeWithName); }
        }

        private string _databaseVersion = string.Empty;
        public string DatabaseVersion {
            get => _databaseVersion;
            set { SetPropertyValue(ref _databaseVersion, value, () => DatabaseVersion); }
        }

        /// <summary>
        /// Starts as Connecting. Only SetDatabaseConnectionUiState changes it, which keeps
        /// DatabaseConnection and the three Db* flags consistent with it.
        /// </summary>
        private DatabaseConnectionUiState _databaseConnectionUiState = DatabaseConnectionUiState.Connecting;

        public DatabaseConnectionUiState DatabaseConnectionUiState => _databaseConnectionUiState;

        public bool DbUiIsConnecting => _databaseConnectionUiState == DatabaseConnectionUiState.Connecting;

        public bool DbUiIsConnected => _databaseConnectionUiState == DatabaseConnectionUiState.Connected;

        public bool DbUiIsFailed => _databaseConnectionUiState == DatabaseConnectionUiState.Failed;

        /// <summary>
        /// The three Db* flags are computed from the enum, so each is raised by name after the
        /// change. DatabaseConnection is true only in the Connected state, which ManageTerminalsF
        /// and StartMapService check.
        /// </summary>
        private void SetDatabaseConnectionUiState(DatabaseConnectionUiState state) {
            _databaseConnectionUiState = state;
            RaisePropertyChanged("DatabaseConnectionUiState");
            DatabaseConnection = state == DatabaseConnectionUiState.Connected;
            RaisePropertyChanged("DbUiIsConnecting");
            RaisePropertyChanged("DbUiIsConnected");
            RaisePropertyChanged("DbUiIsFailed");
        }

        /// <summary>
        /// Maps the configured database system code to a resource key. Codes 0 to 3 name the server
        /// engines, and 255 or any unlisted code falls back to the SQLite key.
        /// </summary>
        private static string GetDatabaseTypeResourceKey(byte dbSystemType) {
            switch (dbSystemType) {
                case 0: return "Db_Type_SqlServer";
                case 1: return "Db_Type_MySQL";
                case 2: return "Db_Type_Oracle";
                case 3: return "Db_Type_DaMeng";
                case 255: return "Db_Type_SQLite";
            }
            return "Db_Type_SQLite";
        }

        private void RefreshDatabaseCardDisplayStrings() {
            var InstallerParameter = ACalInstallerProfile.Current.InstallerParameter;
            var softVersion = InstallerParameter.SoftVersion;
            byte dbSystemType = 0;
            // Reading DbSystemType can throw, for example when ServerConfiguration is not loaded.
            // The type then falls back to 255, which maps to the SQLite label.
            try {
                dbSystemType = (byte)Cal2Context.ServerConfiguration.DbSystemType;
            }
            catch {
                dbSystemType = 255;
            }
            // Standard and professional editions keep a list of file databases in the database
            // manager configuration. The entry marked IsCurrentDB supplies the name, and the type
            // is forced to SQLite. Other editions take the name from the server configuration.
            if (softVersion == WelteNixwareVersion.ACalStandard || softVersion == WelteNixwareVersion.ACalProfessional) {
                var dbInstanceList = ACalStandaloneDbService.ReadDbConfigs(Cal2FileSystem.Instance.DBManagerTotalConfigure);
                var currentDbInstance = dbInstanceList.FirstOrDefault(x => x.IsCurrentDB == true);
                DataBaseName = currentDbInstance.Name;
                dbSystemType = 255;
            }
            else {
                DataBaseName = Cal2Context.ServerConfiguration.Database;
            }
            string typeKey = GetDatabaseTypeResourceKey(dbSystemType);
            string typeLabel = Localization.GetString(typeKey);
            string dbNameRaw = DataBaseName ?? string.Empty;
            // Only the translated type label is shown on the card; the database name stays in
            // DataBaseName.
            DatabaseTypeWithName = typeLabel;
        }

        public string APIServiceName { get; private set; }


        public string ACalClientPath
        {
            // Directory of the entry assembly; APIServiceFile and MQServerFile are built from it.
            get { return System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location); }
        }

        public string APIServiceFile
        {
            get { return System.IO.Path.Combine(ACalClientPath, "ACalAPIService.exe"); }
        }

        private bool _isServiceIsExisted;
        public bool IsServiceIsExisted
        {
            get { return _isServiceIsExisted; }
            set { SetPropertyValue(ref _isServiceIsExisted, value, () => IsServiceIsExisted); }
        }

        private bool _isHaveLicense;
        public bool IsHaveLicense
        {
            get { return _isHaveLicense; }
            set { SetPropertyValue(ref _isHaveLicense, value, () => IsHaveLicense); }
        }

        private bool _mapServiceIsRunning;
        public bool MapServiceIsRunning
        {
            get { return _mapServiceIsRunning; }
            set { SetPropertyValue(ref _mapServiceIsRunning, value, () => MapServiceIsRunning); }
        }

        private string _mapServiceVersion;
        public string MapServiceVersion
        {
            get { return _mapServiceVersion; }
            set { SetPropertyValue(ref _mapServiceVersion, value, () => MapServiceVersion); }
        }

        private bool _isShowMapTenantManage;
        public bool IsShowMapTenantManage
        {
            get { return _isShowMapTenantManage; }
            set { SetPropertyValue(ref _isShowMapTenantManage, value, () => IsShowMapTenantManage); }
        }

        public MultiServiceNumber NowServiceNumber { get; set; }
        private bool _databaseConnection = false;
        public bool DatabaseConnection
        {
            get { return _databaseConnection; }
            set { SetPropertyValue(ref _databaseConnection, value, () => DatabaseConnection); }
        }

        private void InitializeMapService(bool showMqttTestingStatus = true)
        {

            // APIServiceName is read from the service number marked IsNowShow; with none marked it
            // is null.
            NowServiceNumber = App.MapServiceInfoConfig.MultiServiceNumbers.FirstOrDefault(x => x.IsNowShow == true);

            // APIServiceName is set on the calling thread before the UI work is queued, so the
            // service-control commands use the latest selection.
            APIServiceName = NowServiceNumber?.ServiceName;

            if (Application.Current != null)
            {
                // The service queries and all card updates are queued to the UI thread together,
                // so bindings see one consistent update.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsServiceIsExisted = ServiceHelper.ServiceIsExisted(APIServiceName);

                    MapServiceIsRunning = ServiceHelper.ServiceIsRunning(APIServiceName);

                    // A license counts only while its expiration, converted to local time, is
                    // later than now. A missing or expired license switches the card to the
                    // please-activate text.
                    if (App.MapServiceInfoConfig.Licenses != null && App.MapServiceInfoConfig.Licenses.Expiration.ToLocalTime() > System.DateTime.Now)
                    {
                        IsHaveLicense = true;
                        //初始化云端MQTT服务
                        Thread refrshServiceThread2 = new Thread(() => InitializCloudMQTTService(showMqttTestingStatus));
                        refrshServiceThread2.IsBackground = true;
                        refrshServiceThread2.Start();


                        // IsHaveLicense is set above, before ServiceNumber, so the ServiceNumber
                        // setter's QR update already sees the license.
                        AuthStatus = Localization.GetString("Status_Activated");
                        AuthStatusExpiresDisplay = Localization.GetString("Status_Permanent");
                        ServiceNumber = App.MapServiceInfoConfig.MultiServiceNumbers.FirstOrDefault(x => x.IsNowShow == true)?.ServerNumber ?? "";
                        CustomerName = App.MapServiceInfoConfig.Licenses.CustomerName;
                        LicenseNumber = App.MapServiceInfoConfig.Licenses.LicenseNumber;


                        //是否可以接入租户管理
                        LicenseValueModel code = App.MapServiceInfoConfig.Licenses.LicenseItemValue.FirstOrDefault(x => x.Code == "MAP_SERVICE_NUMBER_MANAGE");
                        // The tenant management entry appears only when the license item's value
                        // parses as true with bool.Parse, which accepts true or false text in any
                        // letter case.
                        if (code != null)
                        {
                            if (bool.Parse(code.Value.ToString()))
                            {
                                IsShowMapTenantManage = true;

                            }
                        }
                    }
                    else {
                        IsHaveLicense = false;
                        ServiceNumber = Localization.GetString("Status_PleaseActivate");
                    }

                    if (MapServiceIsRunning)
                    {
                        MapServiceStatus = Localization.GetString("VM_Running");


                        // Run time is measured from the service start time with the same
                        // thresholds as FormatMqttLinkDuration. For example, a service started 30
                        // hours ago shows 1 day.
                        var timeSpan = ServiceHelper.GetServiceStartTime(APIServiceName);
                        int totalHours = (int)timeSpan.TotalHours;
                        if (totalHours < 1)
                        {
                            MapServiceStatusDisplay = Localization.GetString("MTS_RunTime") + ":" + Localization.GetString("VM_Within1Hour");
                        }
                        else if (totalHours < 24)
                        {
                            string u = totalHours == 1 ? "VM_Hour" : "VM_Hours";
                            MapServiceStatusDisplay = Localization.GetString("MTS_RunTime") + ":" + totalHours + " " + Localization.GetString(u);
                        }
                        else
                        {
                            int d = (int)timeSpan.TotalDays;
                            string dUnit = d == 1 ? "VM_Day" : "VM_Days";
                            MapServiceStatusDisplay = Localization.GetString("MTS_RunTime") + ":" + d + " " + Localization.GetString(dUnit);
                        }
                    }
                    else
                    {
                        MapServiceStatus = Localization.GetString("Status_Stopped");
                        MapServiceStatusDisplay = "------";
                    }
                }));
            }


            // Runs on the calling thread after the UI work is queued. Every map service refresh,
            // including each timer tick, therefore re-enters RefreshDataBase, although its polling
            // loop starts only once.
            RefreshDataBase();



        }

        /// <summary>
        /// Static, so every instance shares it, and it stays true once the first database attempt
        /// completes.
        /// </summary>
        private static bool SystenInitEnd = false;
        private void RefreshDataBase()
        {

            IsLoading = true;
            // Once the database has been reached, the card stays Connected during a refresh;
            // otherwise it shows Connecting. Both branches go through SetDatabaseConnectionUiState
            // so the flags are raised again.
            if (DbUiIsConnected)
            {
                SetDatabaseConnectionUiState(DatabaseConnectionUiState.Connected);
            }
            else
            {
                SetDatabaseConnectionUiState(DatabaseConnectionUiState.Connecting);
            }

            // With tenant management enabled in the license, the server configuration is pointed
            // at the database stored with the selected service number: server, database name, user
            // and password.
            if (App.MapServiceInfoConfig.Licenses != null)
            {
                //是否可以接入租户管理
                LicenseValueModel code = App.MapServiceInfoConfig.Licenses.LicenseItemValue.FirstOrDefault(x => x.Code == "MAP_SERVICE_NUMBER_MANAGE");
                if (code != null)
                {
                    if (Convert.ToBoolean(code.Value))
                    {
                        MultiServiceNumber nowServerNumber = App.MapServiceInfoConfig.MultiServiceNumbers.FirstOrDefault(x => x.IsNowShow == true);

                        if (nowServerNumber != null && !string.IsNullOrEmpty(nowServerNumber.DbDatabase))
                        {
                            string cloneDbDatabase = Cal2Context.ServerConfiguration.Database;

                            Cal2Context.ServerConfiguration.Database = nowServerNumber.DbDatabase;
                            Cal2Context.ServerConfiguration.DbServer = nowServerNumber.DbServer;
                            Cal2Context.ServerConfiguration.UserID = nowServerNumber.DbUserID;
                            Cal2Context.ServerConfiguration.Password = nowServerNumber.DbPassword;
                        }
                    }
                }
            }



            // OnlineAsync ensures only one polling loop ever runs per instance, however often
            // RefreshDataBase is called.
            if (!OnlineAsync)
            {
                OnlineAsync = true;
                Thread refrshServiceThread = new Thread(() =>
                {
                    // Each pass has two independent parts, the database read and the server-status
                    // request. A failure in one does not skip the other.
                    while (!_isExiting)
                    {
                        try
                        {
                            try
                            {
                                // Reloads the configuration from the database config file on every
                                // pass, replacing whatever ServerConfiguration held, including
                                // values set above for the selected service number.
                                Cal2Context.ServerConfiguration = ServerConfigurationManager.GetServerConfigurationFromDBConfigFile();

                                List<MapAppClientInfo> mapAppInfos = new List<MapAppClientInfo>();
                                // The list is only counted for TerminalCount. An exception here,
                                // or in the server-info read, marks the database card Failed.
                                mapAppInfos = MapAppInfoDAO.ListAll();


                                ServerInfoDAO.GetServerInfo();

                                // 在后台线程读取后再更新UI绑定的 string 属性，避免子线程赋值失败导致数据库区一直停在「连接中」
                                DatabaseVersion = ServerInfoDAO.DBVersion.ToString() ?? "";
                                // Runs on this background thread. It reads installer and
                                // configuration data and sets the database name and type label.
                                RefreshDatabaseCardDisplayStrings();

                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    TerminalCount = mapAppInfos.Count.ToString();
                                    IsLoading = false;
                                    SetDatabaseConnectionUiState(DatabaseConnectionUiState.Connected);

                                    

                                    // Set whether or not the database was reached, so the gated
                                    // commands stop reporting initialization and report the
                                    // connection state instead.
                                    SystenInitEnd = true;
                                }));
                            }
                            catch (Exception ex)
                            {
                                // A database failure resets both counts to the placeholder and
                                // marks the card Failed, but still ends initialization.
                                Cal2Logger.Instance.Exception(ex);
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    TerminalCount = "---";
                                    OnlineCount = "---";
                                    SetDatabaseConnectionUiState(DatabaseConnectionUiState.Failed);
                                    SystenInitEnd = true;
                                }));
                            }




                            try
                            {
                                // Posts an empty body to the map service's GetServerStatus
                                // endpoint with a 10000 ms timeout. The Data member of the JSON
                                // reply is deserialized into ServerStatus.
                                string responseBody = Cal2.Util.HttpHelper.HttpPost(App.APIServiceIPAddress + "/ACal/MapBaseService/GetServerStatus", "", null, 10000, "utf-8");

                                JObject jsonResult = JObject.Parse(responseBody);

                                ServerStatus serverStatus = JsonConvert.DeserializeObject<ServerStatus>(jsonResult["Data"].ToString());
                                if (Application.Current != null) { Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // A null OnlineAppIds counts as zero online terminals. Errors
                                    // in this block are logged and do not affect the next pass.
                                    try{
                                    // 更新在线终端数（OnlineAppIds 的数量）
                                    int onlineCount = serverStatus.OnlineAppIds?.Count ?? 0;
                                    OnlineCount = onlineCount.ToString();

                                        // 同步状态快照（time <= 此值可视为已知于内存）
                                        _lastCloudMqttConnected = serverStatus.CloudMqttConnected;
                                        // The change times are kept so FormatMqttLinkDuration can
                                        // show how long each link has been in its current state.
                                        _lastCloudMqttChangeTime = serverStatus.CloudMqttChangeTime;
                                        _lastLocalMqttConnected = serverStatus.LocalMqttConnected;
                                        _lastLocalMqttChangeTime = serverStatus.LocalMqttChangeTime;
                                        MapServiceVersion = "V"+ serverStatus.Version;

                                        // CloudMqttConnected -> 云端 MQTT 连通并订阅
                                        if (serverStatus.CloudMqttConnected)
                                    {
                                        // A successful report resets the failure streak, so a
                                        // later drop again gets a grace period before it shows as
                                        // failed.
                                        _consecutiveCloudMqttStatusFailures = 0;
                                        CloudConnectionBoolStatus = true;
                                        CloudMqttBrokerRed = false;
                                        SetCloudConnectionStatusFromKey("Status_Success");
                                        }
                                        else
                                        {
                                            // Each failed pass adds one to the streak. With
                                            // MqttStatusFailureThreshold 3, the first and second
                                            // failures show testing, and the red flag set just
                                            // above is cleared again by the testing key. Only from
                                            // the third failure on is the status failed and shown
                                            // in red.
                                            _consecutiveCloudMqttStatusFailures++;
                                            CloudConnectionBoolStatus = false;
                                            CloudMqttBrokerRed = true;
                                            if (_consecutiveCloudMqttStatusFailures < MqttStatusFailureThreshold)
                                                SetCloudConnectionStatusFromKey("Status_Testing");
                                            else
                                                SetCloudConnectionStatusFromKey("Status_Failed");
                                        }

                                        // LocalMqttConnected -> 本地 MQTT 连通
                                        if (serverStatus.LocalMqttConnected)
                                        {
                                            _consecutiveLocalMqttStatusFailures = 0;
                                            LocalMqttBrokerConnected = true;
                                            LocalMqttBrokerRed = false;
                                            SetLocalMqttBrokerConnectionStatusFromKey("Status_Success");
                                        }
                                        else
                                        {
                                            // Same streak rule for the local broker, with its own
                                            // counter.
                                            _consecutiveLocalMqttStatusFailures++;
                                            LocalMqttBrokerConnected = false;
                                            LocalMqttBrokerRed = true;
                                            if (_consecutiveLocalMqttStatusFailures < MqttStatusFailureThreshold)
                                                SetLocalMqttBrokerConnectionStatusFromKey("Status_Testing");
                                            else
                                                SetLocalMqttBrokerConnectionStatusFromKey("Status_Failed");
                                        }

                                        // Durations are recomputed on each pass because they
                                        // depend on the current time as well as on the reported
                                        // change time.
                                        UpdateCloudMqttLinkDurationDisplay();
                                        UpdateLocalMqttLinkDurationDisplay();
                                    }
                                    catch (Exception ex)
                                    {
                                        Cal2Logger.Instance.Exception(ex);
                                    }
                                }));}
                            }
                            catch (Exception ex)
                            {
                                Cal2Logger.Instance.Exception(ex);
                                // A failed status request, such as a timeout, bad JSON or a
                                // missing Data member, marks both brokers failed at once, without
                                // the streak grace used for reported disconnections.
                                CloudConnectionBoolStatus = false;
                                CloudMqttBrokerRed = true;
                                SetCloudConnectionStatusFromKey("Status_Failed");
                                LocalMqttBrokerConnected = false;
                                LocalMqttBrokerRed = true;
                                SetLocalMqttBrokerConnectionStatusFromKey("Status_Failed");
                                UpdateCloudMqttLinkDurationDisplay();
                                UpdateLocalMqttLinkDurationDisplay();
                            }
                        }
                        catch
                        {
                            // Reached only when something outside the inner handlers throws, such
                            // as the dispatcher calls themselves. The database card is marked
                            // Failed and loading is cleared.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                TerminalCount = "---";
                                OnlineCount = "---";
                                SetDatabaseConnectionUiState(DatabaseConnectionUiState.Failed);
                                SystenInitEnd = true;
                            }));

                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                IsLoading = false;
                            }));
                        }
                        // The 6-second pause follows every pass, successful or not. The loop
                        // condition checks _isExiting only after it.
                        Thread.Sleep(6000);
                    }
                });
                refrshServiceThread.IsBackground = true;
                refrshServiceThread.Start();
            }
        }


        private void OpenMapTenantManage()
        {
            ManageServerNumberWindow manageServerNumberWindow = new ManageServerNumberWindow();
            manageServerNumberWindow.ShowDialog();
        }

        private void StartMapService()
        {
            // Same initialization and database gates as ManageTerminalsF.
            if (!SystenInitEnd)
            {
                CustomMessageBox.ShowNoCloseButton(Localization.GetString("Msg_SystemInitializingPleaseWait"), null);
                return;
            }

            if (!DatabaseConnection)
            {
                CustomMessageBox.ShowNoCloseButton(Localization.GetString("Msg_CheckDatabaseConnection"), null);
                return;
            }

            // After the start request, a background thread re-reads the service state once a
            // second, up to 200 times (about 200 seconds), and stops as soon as
            // MapServiceIsRunning turns true. Count is captured by the lambda, so each start has
            // its own counter.
            ServiceHelper.StartService(APIServiceName);
            int Count = 0;
            Thread refrshServiceThread = new Thread(() =>
            {
                while (!MapServiceIsRunning && Count < 200)
                {
                    Thread.Sleep(1000);
                    Count++;
                    InitializeMapService(false);
                }
            });
            refrshServiceThread.IsBackground = true;
            refrshServiceThread.Start();
        }


        /// <summary>
        /// 卸载服务
        /// </summary>
        private void UninstallMapService()
        {
            // A running service is stopped before uninstalling. The card is reloaded after a
            // 1-second pause, without resetting the MQTT texts.
            if (ServiceHelper.ServiceIsRunning(APIServiceName))
            {
                ServiceHelper.StopService(APIServiceName);
            }
            ServiceHelper.UninstallService(APIServiceName, APIServiceFile);
            Thread.Sleep(1000);
            InitializeMapService(false);
        }

        /// <summary>
        /// 停止服务
        /// </summary>
        private void StopMapService()
        {
            // Pauses 2 seconds for the stop to take effect, then reloads the card without
            // resetting the MQTT texts.
            ServiceHelper.StopService(APIServiceName);
            Thread.Sleep(2000);
            InitializeMapService(false);
        }

        /// <summary>
        /// 安装服务
        /// </summary>
        private void MapServiceInstall()
        {
            // Installs from APIServiceFile with an empty third argument, waits 2 seconds, and
            // reloads with the cloud link first shown as testing.
            ServiceHelper.InstallService(APIServiceName, APIServiceFile, "");
            Thread.Sleep(2000);
            InitializeMapService(true);
        }

        public string AppSerialNo { get; set; }  // 客户端序列号

        public string AuthorizedTo { get; set; }        // 授权信息
        public string ValidUntil { get; set; }                 // 授权剩余天数
        /// <summary>楼层管理卡片用，与动态刷新一致</summary>
        public string ValidUntilDisplay => ValidUntil + " " + Localization.GetString("MTS_Expires");

        private string _cloudConnectionStatus;
        public string CloudConnectionStatus
        {
            get => _cloudConnectionStatus;
            set { SetPropertyValue(ref _cloudConnectionStatus, value, () => CloudConnectionStatus); }
        }

        private bool _isHaveCloudMQTTService = false;
        /// <summary>
        /// True only when the license is valid and the cloud service in the configuration is
        /// enabled. It is reset to false at the start of every InitializCloudMQTTService run.
        /// </summary>
        public bool IsHaveCloudMQTTService
        {
            get => _isHaveCloudMQTTService;
            set { SetPropertyValue(ref _isHaveCloudMQTTService, value, () => IsHaveCloudMQTTService); }
        }

        private bool _cloudConnectionBoolStatus = false;
        /// <summary>
        /// Follows the server's CloudMqttConnected report, or false when the status request fails.
        /// It feeds FormatMqttLinkDuration.
        /// </summary>
        public bool CloudConnectionBoolStatus
        {
            get => _cloudConnectionBoolStatus;
            set { SetPropertyValue(ref _cloudConnectionBoolStatus, value, () => CloudConnectionBoolStatus); }
        }

        /// <summary>云端 Broker 链路时长显示文本</summary>
        private string _cloudMqttLinkDurationDisplay = "------";
        public string CloudMqttLinkDurationDisplay
        {
            get => _cloudMqttLinkDurationDisplay;
            set { SetPropertyValue(ref _cloudMqttLinkDurationDisplay, value, () => CloudMqttLinkDurationDisplay); }
        }

        private bool _localMqttBrokerConnected = false;
        public bool LocalMqttBrokerConnected
        {
            get => _localMqttBrokerConnected;
            set { SetPropertyValue(ref _localMqttBrokerConnected, value, () => LocalMqttBrokerConnected); }
        }

        private bool _localMqttBrokerRed = false;
        /// <summary>
        /// Set on failure, and cleared by success or by entering the testing state.
        /// </summary>
        public bool LocalMqttBrokerRed
        {
            get => _localMqttBrokerRed;
            set { SetPropertyValue(ref _localMqttBrokerRed, value, () => LocalMqttBrokerRed); }
        }

        private bool _cloudMqttBrokerRed = false;
        public bool CloudMqttBrokerRed
        {
            get => _cloudMqttBrokerRed;
            set { SetPropertyValue(ref _cloudMqttBrokerRed, value, () => CloudMqttBrokerRed); }
        }

        private string _localMqttBrokerConnectionStatus;
        public string LocalMqttBrokerConnectionStatus
        {
            get => _localMqttBrokerConnectionStatus;
            set { SetPropertyValue(ref _localMqttBrokerConnectionStatus, value, () => LocalMqttBrokerConnectionStatus); }
        }

        /// <summary>本地 Broker 链路时长显示文本</summary>
        private string _localMqttLinkDurationDisplay = "------";
        public string LocalMqttLinkDurationDisplay
        {
            get => _localMqttLinkDurationDisplay;
            set { SetPropertyValue(ref _localMqttLinkDurationDisplay, value, () => LocalMqttLinkDurationDisplay); }
        }

        private int _cloudMqttAuthKind = 0;
        /// <summary>0=未授权，1=已授权(有服务期或云端未开免费)，2=已授权(服务期到期且云端 MQTT 开放免费)</summary>
        public int CloudMqttAuthKind
        {
            get => _cloudMqttAuthKind;
            set { SetPropertyValue(ref _cloudMqttAuthKind, value, () => CloudMqttAuthKind); }
        }

        /// <summary>
        /// Translated once when the instance is created. RefreshCloudMqttAuthorizationDisplay
        /// replaces it with text in the current language.
        /// </summary>
        private string _cloudAuthorizationStatus = Localization.GetString("Status_Unauth");
        /// <summary>
        /// 云端授权状态
        ///  未授权 (远端授权服务期限)
        /// </summary>
        public string CloudAuthorizationStatus
        {
            get => _cloudAuthorizationStatus;
            set { SetPropertyValue(ref _cloudAuthorizationStatus, value, () => CloudAuthorizationStatus); }
        }

        private string _cloudMqttAuthorizationCardText = "----";
        /// <summary>
        /// 云端授权的卡片键值（AMQ_CLOUD_DUEDATE / 服务期等）
        ///已授权，至2026年03月01日
        ///服务期:2026年03月01日
        /// </summary>
        public string CloudMqttAuthorizationCardText
        {
            get => _cloudMqttAuthorizationCardText;
            set { SetPropertyValue(ref _cloudMqttAuthorizationCardText, value, () => CloudMqttAuthorizationCardText); }
        }

        /// <summary>
        /// Remote MQTT fields start with an empty address and port 1883, the standard MQTT port,
        /// until InitializeLocalMQTTConfig loads the saved LocalService values.
        /// </summary>
        private string _remoteMqttIp = "";

        private string _remoteMqttPort = "1883";

        private string _remoteMqttConnectionStatusText = "";

        /// <summary>
        /// String code shared with RefreshLocalMqttServiceStatusStrLocalized. It starts at not
        /// installed until the first InitializeLocalMQTT run.
        /// </summary>
        private string _localMqttServiceStatus = "-1";

        private string _localMqttServiceStatusStr = Localization.GetString("Status_NotInstalled");

        /// <summary>
        /// Null-tolerant lookup: a null license, a null item list or a missing code all give null,
        /// and the first item with the code wins.
        /// </summary>
        private static LicenseValueModel GetLicenseItem(LicenseTerminalInfo licenses, string code)
        {
            return licenses?.LicenseItemValue?.FirstOrDefault(x => x.Code == code);
        }

        /// <summary>
        /// Returns true only when the item exists, its value's text parses as a boolean, and that
        /// boolean is true. False text, unparsable text and a missing item all return false with
        /// value false.
        /// </summary>
        private static bool TryParseLicenseBool(LicenseTerminalInfo licenses, string code, out bool value)
        {
            value = false;
            var item = GetLicenseItem(licenses, code);
            if (item?.Value == null)
                return false;
            return bool.TryParse(item.Value.ToString(), out value) && value;
        }

        /// <summary>
        /// Same result as TryParseLicenseBool, without the out value.
        /// </summary>
        private static bool GetLicenseBool(LicenseTerminalInfo licenses, string code)
        {
            return TryParseLicenseBool(licenses, code, out var b) && b;
        }

        /// <summary>
        /// Decides the cloud card in stages. No license, an expired license, or a disabled cloud
        /// service each give kind 0 with the unauthorized text. Otherwise an enabled due date sets
        /// the expiry text, and a past due date ends with kind 0. Finally the open-free item
        /// chooses kind 2 over kind 1.
        /// </summary>
        private void RefreshCloudMqttAuthorizationDisplay()
        {
            LicenseTerminalInfo licenses = App.MapServiceInfoConfig?.Licenses;
            bool cloudEnable = App.MapServiceInfoConfig?.CloudService != null && App.MapServiceInfoConfig.CloudService.Enable;
            if (!IsHaveLicense || licenses == null)
            {
                CloudMqttAuthKind = 0;
                CloudAuthorizationStatus = Localization.GetString("Status_Unauth");
                CloudMqttAuthorizationCardText = "";
                return;
            }

            if (licenses.Expiration.ToLocalTime() <= System.DateTime.Now)
            {
                CloudMqttAuthKind = 0;
                CloudAuthorizationStatus = Localization.GetString("Status_Unauth");
                return;
            }

            if (!cloudEnable)
            {
                CloudMqttAuthKind = 0;
                CloudAuthorizationStatus = Localization.GetString("Status_Unauth");
                return;
            }

            CloudAuthorizationStatus = "";
            try
            {
                // The due date is used only when AMQ_CLOUD_DUEDATE_ENABLE is true. The date text
                // is converted by AmqCloudDueDateHelper and shown as yyyy/MM/dd after the
                // service-expires label.
                if (TryParseLicenseBool(licenses, "AMQ_CLOUD_DUEDATE_ENABLE", out var cloudDueEnable) && cloudDueEnable)
                {
                    var dueItem = GetLicenseItem(licenses, "AMQ_CLOUD_DUEDATE");
                    if (dueItem?.Value != null)
                    {
                        DateTime dueDate = AmqCloudDueDateHelper.GetCloudDueDate(dueItem.Value.ToString());
                        // The comparison is by whole day. With dueDate at midnight, the service
                        // still counts as current on the due date itself and as expired from the
                        // next day.
                        if (System.DateTime.Now.Date > dueDate)
                        {
                            // 云端服务期已到期
                            CloudMqttAuthKind = 0;
                            CloudAuthorizationStatus = Localization.GetString("LinkMQ_CloudAuth_Authorized");
                            CloudMqttAuthorizationCardText = string.Format("{0} {1:yyyy/MM/dd}", GetServiceExpiresLabel(), dueDate);
                            return;
                        }
                        else
                        {
                            CloudAuthorizationStatus = Localization.GetString("LinkMQ_CloudAuth_Authorized");
                            CloudMqttAuthorizationCardText = string.Format("{0} {1:yyyy/MM/dd}", GetServiceExpiresLabel(), dueDate);
                        }
                    }
                    else
                    {
                        CloudMqttAuthKind = 0;
                        CloudAuthorizationStatus = Localization.GetString("Status_Unauth");
                        CloudMqttAuthorizationCardText = "";
                    }
                }
                else
                {
                    CloudMqttAuthorizationCardText = "";
                }
            }
            catch
            {
                // ignore malformed license value
            }

            // Reached when the due date is current or not enabled, or when a malformed value was
            // skipped. An open-free license shows the limited-free status and clears the card
            // text; otherwise the kind is 1 and the texts set above remain.
            bool openFree = GetLicenseBool(licenses, "MQTT_BROKER_SERVER_OPEN_FREE");
            if (openFree)
            {
                CloudMqttAuthKind = 2;
                CloudAuthorizationStatus = Localization.GetString("LinkMQ_CloudAuth_LimitedFree");
                CloudMqttAuthorizationCardText = "";
            }
            else
                CloudMqttAuthKind = 1;
        }

        /// <summary>
        /// 初始化云端MQTT服务
        /// </summary>
        public void InitializCloudMQTTService(bool showTestingStatus = true)
        {
            // All of this starts on the UI thread; without an Application instance nothing
            // happens.
            if (Application.Current != null) { Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {

                ValidUntil = "";


                IsHaveCloudMQTTService = false;
                // Cloud MQTT applies only with a valid license and an enabled cloud service.
                // Otherwise the stored status key is cleared, so a language switch does not bring
                // back an old cloud status.
                if (IsHaveLicense && App.MapServiceInfoConfig.CloudService != null && App.MapServiceInfoConfig.CloudService.Enable)
                {
                    IsHaveCloudMQTTService = true;
                    // Passing true also resets the failure streak, so the next two reported
                    // failures show testing again.
                    if (showTestingStatus)
                    {
                        _consecutiveCloudMqttStatusFailures = 0;
                        SetCloudConnectionStatusFromKey("Status_Testing");
                    }
                    Thread refrsMQTTConnectThread = new Thread(() =>
                    {
                        try
                        {
                            // After a 2-second pause, the broker URI, port and credentials are
                            // read from the license items. A missing item or a non-numeric port
                            // throws, and the catch marks the cloud link failed.
                            Thread.Sleep(2000);

                            bool isReach = false;
                            string uri = App.MapServiceInfoConfig.Licenses.LicenseItemValue.FirstOrDefault(x => x.Code == "MQTT_BROKER_SERVER_URI").Value.ToString();
                            int port = Convert.ToInt32(App.MapServiceInfoConfig.Licenses.LicenseItemValue.FirstOrDefault(x => x.Code == "MQTT_BROKER_SERVER_PORT").Value);
                            string userName = App.MapServiceInfoConfig.Licenses.LicenseItemValue.FirstOrDefault(x => x.Code == "MQTT_BROKER_SERVER_USERNAME").Value.ToString();
                            string pwd = App.MapServiceInfoConfig.Licenses.LicenseItemValue.FirstOrDefault(x => x.Code == "MQTT_BROKER_SERVER_PWD").Value.ToString();
                        }
                        catch (Exception ex)
                        {
                            if (Application.Current != null)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    CloudConnectionBoolStatus = false;
                                    CloudMqttBrokerRed = true;
                                    SetCloudConnectionStatusFromKey("Status_Failed");
                                    StringBuilder errInfo = new StringBuilder();
                                    GetInnerException(ex, errInfo);
                                }));
                            }
                        }

                    })
                    {
                        IsBackground = true
                    };
                    refrsMQTTConnectThread.Start();
                }
                else
                {
                    _cloudConnectionStatusResKey = null;
                }
                // Runs after IsHaveCloudMQTTService is settled, on every call, so the
                // authorization card follows each license reload.
                RefreshCloudMqttAuthorizationDisplay();

            })); }

        }

        // 服务状态属性
        private ACalInfo _aCalInfo;
        /// <summary>
        /// InitializeACalInfo always replaces this object as a whole, so bindings to its members
        /// refresh through this property's change notification.
        /// </summary>
        public ACalInfo ACalInfo
        {
            get { return _aCalInfo; }
            set
            {
                SetPropertyValue(ref _aCalInfo, value, () => ACalInfo);
            }
        }

        public Cal2.Windows.Mvvm.DelegateCommand OpenSoftwareCommand { get; private set; }


        /// <summary>
        /// Runs on background threads during loading and on each tick, and on the UI thread after a
        /// language switch. It builds a new model and publishes it through the dispatcher.
        /// </summary>
        private void InitializeACalInfo()
        {
            Cal2.Dongles.Client.Interfaces.ActivationInfo activationInfo = null;
            ACalStandaloneLicenseService licenseService = new ACalStandaloneLicenseService();
            // The activation check below runs against freshly detected hardware data.
            licenseService.DetectHardwareInfo(); // 重新检测硬件信息

            // 根据软件类型选择激活文件
            var softVersion = ACalInstallerProfile.Current.InstallerParameter.SoftVersion;
            // The network edition checks the offline activation file, and every other edition
            // checks the standard one. Only a Valided result counts; anything else leaves
            // activationInfo null, and the card shows unregistered placeholders.
            if (softVersion == WelteNixwareVersion.ACalNetwork)
            {
                // 网络版：使用离线激活文件
                var offlineActivation = licenseService.GetOfflineActivationFile();
                var offlineCheckStatus = licenseService.CheckActivationFile(offlineActivation);

                if (offlineCheckStatus == ActivationFileDetectionStatus.Valided)
                {
                    activationInfo = offlineActivation;
                }
            }
            else
            {
                // 单机版：使用标准激活文件
                var activation = licenseService.ReadActivationFile();
                var checkStatus = licenseService.CheckActivationFile(activation);

                if (checkStatus == ActivationFileDetectionStatus.Valided)
                {
                    activationInfo = activation;
                }
            }
            // 更新激活信息
            var ACalInfoModel = new ACalInfo();
            
            if (activationInfo != null)
            {
                ACalInfoModel.AuthorizationStatus = Localization.GetString("Status_Registered");
                ACalInfoModel.LicenseNumber = activationInfo.GetLicense().LicenseNumber;
                // The licensee name is stored as bytes. It is decoded as UTF-8 and any NUL
                // characters are removed from the text.
                ACalInfoModel.CustomerName = Encoding.UTF8.GetString(activationInfo.GetLicense().GetLicenseTo()).Replace("\0", "");
            }
            else
            {
                ACalInfoModel.AuthorizationStatus = Localization.GetString("Status_Unregistered");
                ACalInfoModel.LicenseNumber = "------";
                ACalInfoModel.CustomerName = "------";
            }

            ACalInfoModel.VersionType = "-----";
            // 软件版本类型
            switch (softVersion)
            {

               
                case WelteNixwareVersion.ACalNetwork:
                    ACalInfoModel.VersionType = Localization.GetString("Status_NetworkVer");
                    break;
                case WelteNixwareVersion.ACalProfessional:
                    ACalInfoModel.VersionType = Localization.GetString("Status_ProfessionalVer");
                    break;
                case WelteNixwareVersion.ACalStandard:
                    ACalInfoModel.VersionType = Localization.GetString("Status_StandardVer");
                    break;
                case WelteNixwareVersion.ACalOfflineNetwork:
                    ACalInfoModel.VersionType = Localization.GetString("Status_OfflineNetworkVer");
                    break;
                default:
                    ACalInfoModel.VersionType = "------";
                    break;
            }
            // The version comes from the ClientVersion key in the Version section of the client
            // INI file, with a leading V added.
            ACalInfoModel.VersionNumber = "V"+ INIFile.ReadINIValue(Cal2FileSystem.Instance.ClientFile, "Version", "ClientVersion");
            // 在UI線程中更新
            if (Application.Current != null) { Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // 整體替換綁定對象觸發更新

                ACalInfo = ACalInfoModel;
            })); }
        }


        /// <summary>
        /// 启动本机安装的ACal软件
        /// </summary>
        private void OpenACal()
        {
            // The executable path comes from a helper given the company name from the application
            // settings. A missing file stops the launch with a not-found message.
            string checkFile = ACalSalesConfiguration.Base.Helper.GetAppPath(0, System.Configuration.ConfigurationManager.AppSettings["CompanyName"], "", standalone: true);

            if (!File.Exists(checkFile))
            {
                MessageBox(Localization.GetString("Msg_NotFoundACal"));
                return;
            }

            // 创建启动信息
            var psi = new ProcessStartInfo
            {
                FileName = checkFile,                  // 目标执行文件路径
                UseShellExecute = true                     // 使用 Shell 执行（避免控制台弹窗）
            };

            Process.Start(psi);
        }

        /// <summary>
        /// The local broker runs as the service named here. MQServerFile sits beside this program
        /// and is launched as a setup when the registry has no MQServer install directory.
        /// </summary>
        public string MQServiceName => "MQService";
        public string MQServerFile => System.IO.Path.Combine(ACalClientPath, "MQServer.exe");

        public string RemoteMqttIp
        {
            get => _remoteMqttIp;
            set { SetPropertyValue(ref _remoteMqttIp, value, () => RemoteMqttIp); }
        }
        public string RemoteMqttPort
        {
            get => _remoteMqttPort;
            set { SetPropertyValue(ref _remoteMqttPort, value, () => RemoteMqttPort); }
        }

        private bool _remoteMqttUseAuth = false;
        public bool RemoteMqttUseAuth
        {
            get { return _remoteMqttUseAuth; }
            set { SetPropertyValue(ref _remoteMqttUseAuth, value, () => RemoteMqttUseAuth); }
        }
        private string _remoteMqttUsername;
        public string RemoteMqttUsername
        {
            get { return _remoteMqttUsername; }
            set { SetPropertyValue(ref _remoteMqttUsername, value, () => RemoteMqttUsername); }
        }

        private string _remoteMqttPassword;
        public string RemoteMqttPassword
        {
            get { return _remoteMqttPassword; }
            set { SetPropertyValue(ref _remoteMqttPassword, value, () => RemoteMqttPassword); }
        }

        private bool _remoteMqttConnectionStatus = false;
        public bool RemoteMqttConnectionStatus
        {
            get => _remoteMqttConnectionStatus;
            set { SetPropertyValue(ref _remoteMqttConnectionStatus, value, () => RemoteMqttConnectionStatus); }
        }
        public string RemoteMqttConnectionStatusText
        {
            get => _remoteMqttConnectionStatusText; 
            set { SetPropertyValue(ref _remoteMqttConnectionStatusText, value, () => RemoteMqttConnectionStatusText); }
        }


        public Cal2.Windows.Mvvm.DelegateCommand MqttServiceStartCommand { get; private set; }
        public Cal2.Windows.Mvvm.DelegateCommand MqttServiceStopCommand { get; private set; }
        public Cal2.Windows.Mvvm.DelegateCommand MqttServiceInstallCommand { get; private set; }
        public Cal2.Windows.Mvvm.DelegateCommand MqttServiceTestCommand { get; private set; }


        public Cal2.Windows.Mvvm.DelegateCommand UninstallMqttServiceCommand { get; private set; }


        public Cal2.Windows.Mvvm.DelegateCommand RemoteMqttConfirmCommand { get; private set; }
        public Cal2.Windows.Mvvm.DelegateCommand ManageRemoteMqttCommand { get; private set; }


        /// <summary>
        /// Holds the negation of ServiceIsExisted for the broker service, so true means the service
        /// is not installed.
        /// </summary>
        private bool _localMQTTExistButtonState;
        public bool LocalMQTTExistButtonState
        {
            get { return _localMQTTExistButtonState; }
            set { SetPropertyValue(ref _localMQTTExistButtonState, value, () => LocalMQTTExistButtonState); }
        }

        private bool _localMQTTStartButtonState;
        public bool LocalMQTTStartButtonState
        {
            get { return _localMQTTStartButtonState; }
            set { SetPropertyValue(ref _localMQTTStartButtonState, value, () => LocalMQTTStartButtonState); }
        }

        private bool _localMQTTStopButtonState;
        public bool LocalMQTTStopButtonState
        {
            get { return _localMQTTStopButtonState; }
            set { SetPropertyValue(ref _localMQTTStopButtonState, value, () => LocalMQTTStopButtonState); }
        }

        public string LocalMqttServiceStatus
        {
            get { return _localMqttServiceStatus; }
            set
            {
                SetPropertyValue(ref _localMqttServiceStatus, value, () => LocalMqttServiceStatus);
            }
        }
        public string LocalMqttServiceStatusStr
        {
            get { return _localMqttServiceStatusStr; }
            set
            {
                SetPropertyValue(ref _localMqttServiceStatusStr, value, () => LocalMqttServiceStatusStr);
            }
        }

        /// <summary>
        /// Stop signal shared by RefreshMqttServiceInstall's loop and
        /// EnqueueSelectLocalIpAfterMqttRefresh's wait. Commands set it true before changing the
        /// service, and InitializeLocalMQTT sets it false once it sees a change.
        /// </summary>
        bool IsRefresh = true;

        private void InitializeLocalMQTT()
        {
            // Queried on the calling thread before the UI update is queued. True means the broker
            // service is absent.
            bool NewLocalMQTTExistButtonState = !ServiceHelper.ServiceIsExisted(MQServiceName);

            if (Application.Current != null) { Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {


                // A change in installed state since the last check means an install or uninstall
                // has taken effect, so the polling loop may stop.
                if (NewLocalMQTTExistButtonState != LocalMQTTExistButtonState)
                {

                    IsRefresh = false;
                    LocalMQTTExistButtonState = NewLocalMQTTExistButtonState;
                }

                if (LocalMQTTExistButtonState)
                {
                    LocalMQTTStartButtonState = false;
                    LocalMQTTStopButtonState = false;
                    LocalMqttServiceStatus = "-1";
                    LocalMqttServiceStatusStr = Localization.GetString("Status_NotInstalled");
                }
                else
                {
                    // LocalMQTTStartButtonState still holds the previous not-running value, so if
                    // the new running state equals it, running has flipped. Example: stopped
                    // before gives true; running now also gives true, so the wait ends.
                    bool servicestatus = ServiceHelper.ServiceIsRunning(MQServiceName);
                    if (servicestatus == LocalMQTTStartButtonState)
                    {

                        IsRefresh = false;
                        LocalMQTTExistButtonState = NewLocalMQTTExistButtonState;
                    }
                    // Start is offered only when the service is stopped and Stop only when it is
                    // running. The codes 0 and 1, and -1 above, match
                    // RefreshLocalMqttServiceStatusStrLocalized.
                    LocalMQTTStartButtonState = !servicestatus;
                    if (LocalMQTTStartButtonState)
                    {
                        LocalMQTTStopButtonState = false;
                        LocalMqttServiceStatus = "0";
                        LocalMqttServiceStatusStr = Localization.GetString("Status_NotRunning");
                    }
                    else
                    {

                        LocalMQTTStopButtonState = true;
                        LocalMqttServiceStatus = "1";
                        LocalMqttServiceStatusStr = Localization.GetString("Status_Running");
                    }

                }

            })); }
        }

        private void InitializeLocalMQTTConfig()
        {
            if (Application.Current != null) { Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {


                // Saved LocalService settings replace the defaults only when present. The test
                // then always runs and shows the input-address prompt if no address is known.
                if (App.MapServiceInfoConfig.LocalService != null)
                {

                    RemoteMqttIp = App.MapServiceInfoConfig.LocalService.UrlOrIp;
                    RemoteMqttPort = App.MapServiceInfoConfig.LocalService.Port;
                    RemoteMqttUseAuth = App.MapServiceInfoConfig.LocalService.IsEnablePwd;
                    RemoteMqttUsername = App.MapServiceInfoConfig.LocalService.UserName;
                    RemoteMqttPassword = App.MapServiceInfoConfig.LocalService.Pwd;
                }


                RemoteMqttTest(true);

            })); }
        }





        /// <summary>
        /// Recurses to the innermost exception and appends only its message.
        /// </summary>
        private void GetInnerException(Exception ex, StringBuilder errInfo)
        {
            if (ex.InnerException != null)
                GetInnerException(ex.InnerException, errInfo);
            else
                errInfo.AppendLine(ex.Message);
        }


        /// <summary>
        /// 停止本地MQTT服务
        /// </summary>
        private void MqttServiceStop()
        {
            // IsRefresh is raised before the command so the poll loop keeps running until
            // InitializeLocalMQTT sees the stop. The net process is started without waiting for it
            // to exit.
            IsRefresh = true;
            System.Diagnostics.Process.Start("net", "stop " + MQServiceName);

            RefreshMqttServiceInstall();
            RemoteMqttTest(true);
        }



        /// <summary>
        /// 启动本地MQTT服务
        /// </summary>
        private void MqttServiceStart()
        {
            try
            {
                IsRefresh = true;
                System.Diagnostics.Process.Start("net", "start " + MQServiceName);
                RefreshMqttServiceInstall();
                // The address prompt is queued to run after the refresh loop has seen the service
                // start.
                EnqueueSelectLocalIpAfterMqttRefresh();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// MQTT 本地服务刚启动后默认地址可能为空：在最近一次「加号刷新」循环结束后弹出 IPv4 网卡选择（最多等约 200s）。
        /// </summary>
        private void EnqueueSelectLocalIpAfterMqttRefresh()
        {
            // Waits on a pool thread, checking every 1000 ms, until IsRefresh drops or 200 checks
            // (200 seconds) pass. The prompt then runs on the UI thread, even after a timeout.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                int waitedMs = 0;
                const int stepMs = 1000;
                const int maxMs = 200_000;
                while (IsRefresh && waitedMs < maxMs)
                {
                    Thread.Sleep(stepMs);
                    waitedMs += stepMs;
                }

                Application dispatcherApp = Application.Current;
                if (dispatcherApp == null)
                {
                    return;
                }

                dispatcherApp.Dispatcher.BeginInvoke(new Action(() =>
                {
                    string picked = PromptSelectLocalIpAddress();
                    // The picked address replaces the remote MQTT address and the port resets to
                    // 1883 before a new test. An empty pick makes the test ask for an address.
                    RemoteMqttIp = picked;
                    RemoteMqttPort = "1883";
                    RemoteMqttTest(true);
                }));
            });
        }

        /// <summary>
        /// 枚举可用 IPv4，弹出网卡选择；必须在 UI 线程调用
        /// </summary>
        private string PromptSelectLocalIpAddress()
        {
            // With no IPv4 options the result is empty. When all options belong to one network
            // card, its first address is used without a dialog, even if that card has several
            // addresses.
            List<NicIpOption> options = LocalIpSelectionHelper.BuildLocalIPv4NicOptions();
            if (options.Count == 0)
            {
                return string.Empty;
            }

            int distinctNicCount = options.Select(o => o.NicName).Distinct().Count();
            if (distinctNicCount <= 1)
            {
                return options[0].IpAddress;
            }

            // Falls back to the current thread's dispatcher when there is no Application. The
            // dialog runs directly when already on that thread; otherwise Invoke blocks until the
            // dialog returns.
            Dispatcher dispatcher = Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;
            string result = string.Empty;
            Action invokeDialog = () =>
            {
                result = LocalIpSelectionHelper.ShowSelectLocalIpDialog(Application.Current?.MainWindow, options);
            };
            if (dispatcher.CheckAccess())
            {
                invokeDialog();
            }
            else
            {
                dispatcher.Invoke(invokeDialog);
            }

            return result;
        }

        /// <summary>
        /// Polls the broker state once a second, up to 40 times (about 40 seconds), until
        /// InitializeLocalMQTT clears IsRefresh. Count is captured by the lambda, so each call has
        /// its own counter.
        /// </summary>
        public void RefreshMqttServiceInstall()
        {
            int Count = 0;
            Thread refrshServiceThread = new Thread(() =>
            {
                while (IsRefresh && Count < 40)
                {
                    Thread.Sleep(1000);
                    Count++;

                    InitializeLocalMQTT();
                }
            });
            refrshServiceThread.IsBackground = true;
            refrshServiceThread.Start();
        }

        /// <summary>
        /// 注册本地服务
        /// </summary>
        private void MqttServiceInstall()
        {
            IsRefresh = true;

            //系统缺乏可执行MQService文件
            if (!File.Exists(MQServerFile))
            {
                MessageBox(Localization.GetString("Msg_NotFoundResource"));
                return;
            }

            // The HKLM registry entry chooses the route. Without a registered install directory,
            // the MQServer setup is launched through the shell; with one, MQService.exe in that
            // directory is registered as the broker service.
            string Apppath = GetAppPath("MQServer\\MQServer");
            if (string.IsNullOrEmpty(Apppath))
            {
                //服务器未安装MQServer
                Process.Start(new ProcessStartInfo
                {
                    FileName = MQServerFile,
                    UseShellExecute = true // 使用 Shell 执行，支持自动弹窗
                });
            }
            else
            {
                string FilePath = Path.Combine(Apppath, @"MQService.exe");

                ServiceHelper.InstallService(MQServiceName, FilePath, "");
            }

            RefreshMqttServiceInstall();
        }

        /// <summary>
        /// 获取MQServer的启动目录
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public string GetAppPath(string path)
        {
            string registrypath = string.Empty;
            // On a 64-bit system the key is read from the Wow6432Node branch. A missing key or
            // AppPath value makes the call chain throw, and the catch turns that into null.
            if (System.Environment.Is64BitOperatingSystem)
            {
                registrypath = string.Format("SOFTWARE\\Wow6432Node\\{0}", path);
            }
            else
            {
                registrypath = string.Format("SOFTWARE\\{0}", path);
            }
            string appPath = string.Empty;
            try
            {
                appPath = Registry.LocalMachine.OpenSubKey(registrypath).GetValue("AppPath").ToString();
            }
            catch
            {
                return null;
            }

            return appPath;
        }


        /// <summary>
        /// 卸载Mqtt本地服务
        /// </summary>
        private void UninstallMqttService()
        {
            // A running broker is stopped before uninstalling. A thread then polls once a second,
            // up to 200 times, until LocalMQTTExistButtonState turns true, meaning the service is
            // gone. The connection test starts right away, not after the poll.
            if (ServiceHelper.ServiceIsRunning(MQServiceName))
            {
                ServiceHelper.StopService(MQServiceName);
            }
            ServiceHelper.UninstallService(MQServiceName, MQServerFile);
            int Count = 0;
            Thread refrshServiceThread = new Thread(() =>
            {
                while (!LocalMQTTExistButtonState && Count < 200)
                {
                    Thread.Sleep(1000);
                    Count++;

                    InitializeLocalMQTT();
                }
            });
            refrshServiceThread.IsBackground = true;
            refrshServiceThread.Start();

            RemoteMqttTest(true);
        }

        /// <summary>
        /// Validates the inputs on the calling thread in a fixed order: address, numeric port, then
        /// ';;' in the user name or password. The first problem is reported by resource key, and
        /// only valid input starts the timed background check.
        /// </summary>
        private void RemoteMqttTest(bool showTestingStatus = true)
        {
            try
            {
                // A whitespace-only address counts as empty. The trimmed value is used only for
                // this check; the background check passes RemoteMqttIp as stored.
                string server = RemoteMqttIp?.Trim();
                if (string.IsNullOrEmpty(server))
                {
                    SetRemoteMqttConnectionStatusText("Mqtt_InputAddress");
                    RemoteMqttConnectionStatus = false;
                    return;
                }

                string portText = RemoteMqttPort?.Trim();
                // Whitespace around the port is ignored. Text such as abc or 18 83 fails to parse
                // and stops with the port error.
                if (!int.TryParse(portText, out int portInt))
                {
                    SetRemoteMqttConnectionStatusText("Mqtt_PortError");
                    RemoteMqttConnectionStatus = false;
                    return;
                }

                // 检查用户名和密码中是否包含 ";;"
                if (!string.IsNullOrEmpty(RemoteMqttUsername))
                    if (RemoteMqttUsername.Contains(";;"))
                    {
                        // Needed because ';;' separates the fields of the QR code payload.
                        SetRemoteMqttConnectionStatusText("Mqtt_UserInvalid");
                        RemoteMqttConnectionStatus = false;
                        return;
                    }


                if (!string.IsNullOrEmpty(RemoteMqttPassword))
                    if (RemoteMqttPassword.Contains(";;"))
                    {
                        SetRemoteMqttConnectionStatusText("Mqtt_PwdInvalid");
                        RemoteMqttConnectionStatus = false;
                        return;
                    }

                if (showTestingStatus)
                    SetRemoteMqttConnectionStatusText("Status_Testing");

                Thread testThread = new Thread(() =>
                {
                    try
                    {
                        // The 5-second delay gives a just-started or just-saved broker time to
                        // come up before the check.
                        Thread.Sleep(5000); // 等待 5 秒后再检测

                        // With authentication on, the user name and password are passed. Without
                        // it, only address and port are passed, with a 5000 ms timeout.
                        bool result = false;
                        // 检查是否启用用户名密码认证
                        if (RemoteMqttUseAuth)
                        {
                            //use to username & password
                            result = MqttConnectionChecker.IsMqttReachable(RemoteMqttIp, portInt, RemoteMqttUsername, RemoteMqttPassword);
                        }
                        else
                        {
                            result = MqttConnectionChecker.IsMqttReachable(RemoteMqttIp, portInt, 5000);
                        }
                        if (Application.Current != null)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (result)
                                {
                                    RemoteMqttConnectionStatus = true;
                                    SetRemoteMqttConnectionStatusText("Status_Success");

                                    // A successful test rebuilds the QR code from the fields just
                                    // tested, using the parsed port number.
                                    ServiceNumberQRCode = ZXingQRCodeHelper.Generate("A09a;;" + ServiceNumber + ";;" + RemoteMqttIp + ";;" + portInt.ToString() + ";;" + RemoteMqttUsername + ";;" + RemoteMqttPassword, 300, 300, 2);
                                }
                                else
                                {
                                    RemoteMqttConnectionStatus = false;
                                    SetRemoteMqttConnectionStatusText("Status_Failed");
                                }
                            }));
                        }
                    }
                    catch (Exception ex)
                    {
                        if (Application.Current != null) { Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RemoteMqttConnectionStatus = false;
                            SetRemoteMqttConnectionStatusText("Status_Failed");
                            StringBuilder errInfo = new StringBuilder();
                            GetInnerException(ex, errInfo);
                        })); }
                    }
                })
                {
                    IsBackground = true
                };
                testThread.Start();
            }
            catch (Exception e1)
            {
                // Catches errors raised before the thread starts; the status is then set directly
                // on the current thread.
                RemoteMqttConnectionStatus = false;
                SetRemoteMqttConnectionStatusText("Status_Failed");
                StringBuilder errInfo = new StringBuilder();
                GetInnerException(e1, errInfo);
            }
        }



        /// <summary>
        /// Copies the current remote MQTT fields into LocalService, creating it when absent, marks
        /// it enabled with function types 1 and 2, and saves the configuration through
        /// App.SaveMapServiceInfoConfig. Errors are caught and not shown.
        /// </summary>
        private void RemoteMqttConfirm()
        {
            try
            {
                if (App.MapServiceInfoConfig.LocalService == null)
                    App.MapServiceInfoConfig.LocalService = new MapLocalService();

                App.MapServiceInfoConfig.LocalService.Enable = true;
                App.MapServiceInfoConfig.LocalService.FunctionType = new List<int> { 1, 2 };
                App.MapServiceInfoConfig.LocalService.UrlOrIp = RemoteMqttIp;
                App.MapServiceInfoConfig.LocalService.Port = RemoteMqttPort;
                App.MapServiceInfoConfig.LocalService.IsEnablePwd = RemoteMqttUseAuth;
                App.MapServiceInfoConfig.LocalService.UserName = RemoteMqttUsername;
                App.MapServiceInfoConfig.LocalService.Pwd = RemoteMqttPassword;

                App.SaveMapServiceInfoConfig(2);
            }
            catch (Exception ex)
            {
                StringBuilder errInfo = new StringBuilder();
                GetInnerException(ex, errInfo);
            }
        }

        private void ManageRemoteMqttConfig()
        {
            // The dialog works on a copy of the current fields; this view model changes only when
            // SaveAction receives a model.
            var editWindow = new EditRemoteMqttConfigWindow();

            // 传入当前配置
            var viewModel = new EditRemoteMqttConfigViewModel(new RemoteMqttConfigModel
            {
                RemoteMqttIp = RemoteMqttIp,
                RemoteMqttPort = RemoteMqttPort,
                RemoteMqttUseAuth = RemoteMqttUseAuth,
                RemoteMqttUsername = RemoteMqttUsername,
                RemoteMqttPassword = RemoteMqttPassword
            });

            // 设置保存回调
            viewModel.SaveAction = model =>
            {
                if (model == null) return;

                // Before copying, the local broker card is reset to testing with a fresh failure
                // streak, so the polling loop gives the new settings two passes before showing
                // failure.
                _consecutiveLocalMqttStatusFailures = 0;
                SetLocalMqttBrokerConnectionStatusFromKey("Status_Testing");
                UpdateLocalMqttLinkDurationDisplay();
                RemoteMqttIp = model.RemoteMqttIp;
                RemoteMqttPort = model.RemoteMqttPort;
                RemoteMqttUseAuth = model.RemoteMqttUseAuth;
                RemoteMqttUsername = model.RemoteMqttUsername;
                RemoteMqttPassword = model.RemoteMqttPassword;

                // The fields are saved first and tested second, so the test uses the values just
                // written.
                RemoteMqttConfirm();  // 执行保存逻辑
                RemoteMqttTest(true);  // 测试连接
            };

            // 点击取消直接关闭窗口
            viewModel.CloseAction = () => editWindow.Close();

            // 设置DataContext并显示窗口
            editWindow.DataContext = viewModel;
            editWindow.ShowDialog();
        }


        /// <summary> 定时刷新状态的间隔，15 秒 </summary>
        private static readonly TimeSpan StatusRefreshInterval = TimeSpan.FromSeconds(15);
        // 云端 MQTT 通告快照（用于计算 变化时刻）
        private bool _lastCloudMqttConnected = false;
        /// <summary>
        /// default(DateTime) means no change time has been received yet, and FormatMqttLinkDuration
        /// then shows the dash placeholder.
        /// </summary>
        private DateTime _lastCloudMqttChangeTime = default(DateTime);
        // 本地 MQTT 快照
        private bool _lastLocalMqttConnected = false;
        private DateTime _lastLocalMqttChangeTime = default(DateTime);
        // 终端初始连接/等待云端 MQ 服务时还不稳,连续失败不低于3次才显示失败
        private int _consecutiveCloudMqttStatusFailures = 0;
        private int _consecutiveLocalMqttStatusFailures = 0;
        /// <summary>
        /// With 3, the third consecutive reported disconnection is the first one shown as failed.
        /// </summary>
        private const int MqttStatusFailureThreshold = 3;
        /// <summary>界面文案所对应语言资源键名（变更界面语言后重新映射）</summary>
        private string _remoteMqttStatusResKey;
        /// <summary>云端连接状态文案所对应的语言资源键名</summary>
        private string _cloudConnectionStatusResKey;
        /// <summary>
        /// Local broker status resource key, re-translated on a language change like the other two
        /// keys. Null means no status has been set.
        /// </summary>
        private string _localMqttBrokerStatusResKey;
    }
}
