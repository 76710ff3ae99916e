/*
 * Startup entry point for the WPF calibration application. It first deals with Windows 11 Home
 * evaluation mode and single-instance enforcement. It then starts background warm-ups (service
 * locator, hardware IDs, the SQLite context) and configures logging and the application object.
 * Next it checks, initializes and optionally backs up the local database, and runs further
 * preinitialization on a background thread. Only after a successful login dialog does it switch
 * the shutdown mode and run the main window. Startup steps are timestamped into an in-memory
 * buffer that is written to the log once login finishes, and unhandled exceptions from all three
 * sources are routed to logging.
 */
using Cal2.DataAccess;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Dongles.Client.Interfaces;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Util;
using Cal2.Wpf.App.ViewModel;
using Cal2.Wpf.App.Views;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.Base.UserPlugin;
using Cal2.Wpf.Business.FaceRecognition;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TempFieldTestProgram;
using Cal2.Wpf.Modules.ThermohygrometerCalBase;
using Cal2.Wpf.Modules.Users.ViewModels;
using Cal2.Wpf.Modules.Users.Views;
using Selbera.Drivers.DriverInstaller;
using FileSysHelper = Cal2.Util.FileSysHelper;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Cal2.Wpf.App
{
    class Program
    {
        /// <summary>
        /// While true, the thread and AppDomain exception handlers return without logging or
        /// logging the client out.
        /// </summary>
        public static bool IsClosingApplication = false;
        private static System.Windows.SplashScreen splashScreen;
        /// <summary>
        /// Collects timestamped startup steps through AddStartupLog; Main writes it to the log and
        /// clears it after the login attempt, whatever the outcome.
        /// </summary>
        private static StringBuilder tmpLogger = new StringBuilder();

        [STAThread]
        static void Main(params string[] args)
        {
            // Set only on Windows 11 Home when evaluation mode needs closing; it later triggers
            // the question dialog that can close that mode and restart the computer.
            bool isRunEvent = false;
            if (WindowsHelper.IsWindows11HomeEdition() && WindowsHelper.IsNeddCloseEvaluateMode())
            {
                isRunEvent = true;
                // 如果不是管理员，则以管理员权限重新启动
                if (!WindowsHelper.IsRunAsAdmin())
                {
                    // 重新启动并请求管理员权限
                    WindowsHelper.ElevateProcess();
                    // The elevated copy has been launched, so this non-elevated instance ends
                    // here.
                    Environment.Exit(0); // 退出当前实例
                }
            }


            var lstArgs = args.ToList();
            var restart = Cal2.Wpf.Business.Helper.ACalApplicationHelper.RestartArguments;
            if (GlobalParam.Instance.IsSingleInstance == true)
            {
                // A process launched with the restart argument skips the duplicate check, so it is
                // not blocked by an instance that is still exiting.
                if (!lstArgs.Contains(restart))
                {
                    Process current = Process.GetCurrentProcess();
                    Process running = null;
                    bool createNew;
                    // The mutex is named after the process name; createNew comes back false when
                    // another process already owns it.
                    var mutex = new Mutex(true, current.ProcessName, out createNew);
                    foreach (Process process in Process.GetProcessesByName(current.ProcessName))
                    {
                        if (process.Id != current.Id)
                        {
                            running = process;
                            break;
                        }
                    }

                    // Either signal counts as a second instance: the existing process is brought
                    // to the front and this one returns without starting.
                    if (!createNew || running != null)
                    {
                        Cal2PreviewViewerHelper.ShowProcessAndBringToFront(running);
                        return;
                    }
                }
            }
            // The restart argument is removed here so that the positional log-level and version
            // arguments parsed below start at index 0.
            lstArgs.Remove(restart);

            AddStartupLog("Starting ACal...");

            System.Threading.Thread.CurrentThread.Name = "ACAL_UI_THREAD";

            // 正常打开ACAL的情况 客户自定义的情况下暂时不显示启动画面
            if (!GlobalParam.IsCustomizedVersion)
            {
                // The splash is created only for the non-customized version, so splashScreen stays
                // null otherwise; every later Close call is guarded by the same flag.
                splashScreen = new System.Windows.SplashScreen(ACalInstallerProfile.Current.SplashScreenResxName);
                splashScreen.Show(false);
            }

            AddStartupLog("Async load ServiceLocator...");
            // 放在这里是为了后面使用更快
            Action notUse1 = () =>
            {
                try
                {
                    var notUse = Cal2.Core.Services.ServiceLocator.Instance;
                }
                catch
                {
                }
            };
            // Runs the delegate on a thread pool thread so the ServiceLocator singleton is built
            // in parallel with startup; any failure is swallowed.
            notUse1.BeginInvoke(null, null);

            AddStartupLog("Async load hardware info...");
            //perload hard infomation
            Thread threadLoadHardInfo = new Thread((ThreadStart)delegate
            {
                try
                {
                    // Hardware IDs are read off the UI thread and parked in the license service's
                    // preload fields, so the license check can use them without waiting for these
                    // queries.
                    ACalStandaloneLicenseService.PreloadMainHardDiskId = SystemInfo.GetMainHardDiskId();
                    ACalStandaloneLicenseService.PreloadCpuID = SystemInfo.GetCpuId();
                    ACalStandaloneLicenseService.PreloadMacID = SystemInfo.GetMacAddressByNetworkInformation();
                    ACalStandaloneLicenseService.PreloadMainboardID = SystemInfo.GetMainBoardID();
                }
                catch { }
            });

            // As a background thread it cannot keep the process alive if startup aborts early.
            threadLoadHardInfo.IsBackground = true;
            threadLoadHardInfo.Start();

            AddStartupLog("Async preheating ef for sqlite ...");
            Thread threadPreheatingEF = new Thread((ThreadStart)delegate
            {
                try
                {
                    // Opening and disposing a context with no queries only warms up Entity
                    // Framework for later real use.
                    using (var dbContent = new Cal2Context("ACalStandalone"))
                    {
                    }
                }
                catch
                {
                }
            });

            threadPreheatingEF.IsBackground = true;
            threadPreheatingEF.Start();

            AddStartupLog("Async load NLog component...");
            NLog.LogLevel loggerLevel = NLog.LogLevel.Info;
            // Optional arguments: the first is a log-level name and the second an
            // WelteNixwareVersion name. If either fails to parse, the Info level or the profile's
            // own version is kept.
            if (lstArgs.Count > 0)
            {
                try
                {
                    loggerLevel = NLog.LogLevel.FromString(lstArgs[0]);
                    if (lstArgs.Count > 1)
                        ACalInstallerProfile.Current.InstallerParameter.SoftVersion = (WelteNixwareVersion)Enum.Parse(typeof(WelteNixwareVersion), lstArgs[1]);
                }
                catch { }
            }
            Cal2Logger.Instance.Initialize(Cal2FileSystem.Instance.CompanyDirName, Cal2FileSystem.Instance.ClientProductDirName , loggerLevel);
            try
            {
                NLog.LogManager.GlobalThreshold = loggerLevel;
                // Debug mode turns on when the level is at or below Debug: "Trace" or "Debug"
                // gives true, while the default "Info" gives false.
                GlobalParam.Instance.IsEnableTemperatureCalibrationDebug = loggerLevel.CompareTo(NLog.LogLevel.Debug) <= 0;
                Cal2Logger.Instance.Debug("Debug Mode");
            }
            catch { }

            AddStartupLog("Starting Initial app...");
            CalApp app = new CalApp();

            app.InitialAppResources();

            // OnExplicitShutdown stops the backup and login dialogs, which are shown before Run,
            // from shutting the application down when they close; the mode is switched to
            // OnMainWindowClose just before the main window is run.
            app.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            app.Startup += new StartupEventHandler(app_Startup);
            app.Activated += new EventHandler(app_Activated);
            app.Deactivated += new EventHandler(app_Deactivated);
            // Exceptions on the UI dispatcher are logged and marked handled so the application
            // keeps running; the two handlers below also log the client out.
            app.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(app_DispatcherUnhandledException);
            app.SessionEnding += new SessionEndingCancelEventHandler(app_SessionEnding);
            app.Exit += new ExitEventHandler(app_Exit);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            System.Windows.Forms.Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

            AddStartupLog("Finished Initial app.");

            if (isRunEvent)
            {
                var result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"),
                                                         LanguageHelper.Instance.GetString("LANG_COMMON_OPT_QUESTION_EVALUATIONMODE") + "\r\n" + LanguageHelper.Instance.GetString("LANG_COMMON_OPT_QUESTION_EVALUATIONMODE_WARN") + "\r\n" + LanguageHelper.Instance.GetString("LANG_COMMON_OPT_QUESTION_EVALUATIONMODE_CLOSE"));

                // If the user declines, startup goes on in evaluation mode. If closing the mode
                // fails, Main returns. On success a computer restart is requested.
                if (result == MessageBoxResult.Yes)
                {
                    if (WindowsHelper.CloseEvaluateMode())
                    {
                        WindowsHelper.RestartComputer();
                    }
                    else
                    {
                        return;
                    }
                }
            }

            if (!GlobalParam.IsCustomizedVersion)
            {
                // Runs on its own STA thread because it builds WPF toast objects and a
                // BitmapImage, which need a single-threaded apartment.
                Thread checkDefender = new Thread(new ThreadStart(CheckDefender));
                checkDefender.SetApartmentState(ApartmentState.STA);
                checkDefender.IsBackground = true;
                checkDefender.Start();
            }

            //check miss
            AddStartupLog("Check database miss...");
            // A failed database check ends startup, except for the ServerOrUnityVersion edition,
            // which continues anyway.
            if (!ACalStandaloneDbService.Instance.CheckDatabase(splashScreen) && (ACalInstallerProfile.Current.InstallerParameter.SoftVersion != WelteNixwareVersion.ServerOrUnityVersion))
                return;

            //initialize sqlite database for ef
            AddStartupLog("Initialize sqlite database...");
            using (var db = new Cal2Context("ACalStandalone"))
            {             
                // The connection string is replaced with the standalone one before the connection
                // is handed to the database service for initialization.
                db.Database.Connection.ConnectionString = Cal2Context.ACalStandaloneConnectionString;
                ACalStandaloneDbService.Instance.Initialize(db.Database.Connection);
            }

            //backup
            if (ACalStandaloneDbService.Instance.IsNeedBackup())
            {
                AddStartupLog("starting backup database...");
                try
                {
                    // The splash is closed at once so it does not cover the modal backup dialog.
                    if(!GlobalParam.IsCustomizedVersion) splashScreen.Close(new TimeSpan());
                    var viewModel = new LocalDBBackupViewModel();
                    var loginWindow = new LocalDBBackupView();
                    loginWindow.DataContext = viewModel;
                    viewModel.CloseRequest += loginWindow.HandleCloseRequest;
                    loginWindow.ShowDialog();
                    viewModel.CloseRequest -= loginWindow.HandleCloseRequest;
                    loginWindow.Close();
                }
                catch (System.Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }


            AddStartupLog("async preintialize...");
            // Work on this thread happens in order: server info request, temp cleanup, user plugin
            // IPC, old Configs migration, server time warm-up and USB device enumeration. An
            // exception not caught by an inner handler skips the remaining steps.
            Thread thread = new Thread((ThreadStart)delegate
            {
                try
                {
                    try
                    {
                        Action notUse = () =>
                        {
                            ServerInfoDAO.GetServerInfo();
                        };
                        // Fired asynchronously, with the result discarded, so the first real
                        // server-info call later is faster.
                        notUse.BeginInvoke(null, null);
                    }
                    catch { }

                    ClearCacheData();

                    #region 用户插件
                    //获取配置文件
                    UserPluginProfile.LoadProfile(GlobalParam.Instance.SessionID);

                    //开启IPC服务器
                    if (UserPluginProfile.Enabled)
                    {
                        //启动IPC服务
                        ACalIPCService.Instance.Start(GlobalParam.Instance.SessionID);
                        //重置客户端个数缓存
                        UserPluginHelper.ClearCacheData();


                        // IPC is started only when the plugin profile is enabled; app_Exit applies
                        // the same check when stopping it.
                        UserPluginHelper.StartACalProcessCommunication();
                    }
                    #endregion
                    #region 兼容老版本的 Configs 目录数据
                    MigrateDataForOldVersion();
                    #endregion

                    if(File.Exists(Cal2FileSystem.Instance.DBConfigFile))
                    {
                        Cal2Context.ServerConfiguration = ServerConfigurationManager.GetServerConfigurationFromDBConfigFile();
                        // The warm-up call is made only when the DB config file yields a server
                        // URI; the returned time is ignored.
                        if(Cal2Context.ServerConfiguration != null && !string.IsNullOrEmpty(Cal2Context.ServerConfiguration.ServerUri))
                        {
                            Action getServerTime = () =>
                            {
                                try
                                {
                                    var baseService = new ServiceRef.BaseServiceHelper(Cal2Context.ServerConfiguration.ServerUri);
                                    var notUse = baseService.GetServerDateTime();
                                }
                                catch
                                {
                                }
                            };
                            getServerTime.BeginInvoke(null, null);
                        }
                    }

                    // Reading the property forces the USB device list to be enumerated now; the
                    // value is not used.
                    var thread1 = USBDriverInstaller.AllUsbDevices;
                }
                catch { }
            });

            // Applied before Start so the culture holds for all of the thread's work.
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.IsBackground = true;
            thread.Start();

            AddStartupLog("cloing splashScreen...");
            try
            {
                // The splash fades out over one second while the login window opens.
                if (!GlobalParam.IsCustomizedVersion) splashScreen.Close(new TimeSpan(0, 0, 1));
            }
            catch { }; // 实际测试这里可能会报错，不知道是什么原因，先catch一下

            AddStartupLog("open login ui...");
            try
            {
                // The finally block writes the startup timing log whether login succeeds, is
                // cancelled or throws.
                if (!Login())
                {
                    return;
                }
            }
            finally
            {
                // 打印启动时间日志
                Cal2Logger.Instance.Info(tmpLogger.ToString());
                tmpLogger.Clear();
            }

            // The logged-in user is passed to the app and then announced to user plugins.
            app.UserInfo = GlobalParam.Instance.LoginUser;

            UserPluginHelper.OnUserPluginUserLogin(app.UserInfo);

            // 启动后再启动这几项
            if (UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS) != null) { TemperatureCalTaskManager.Instance.ToString(); }
            if (UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMP_FEILD_TEST) != null) { TempFieldCalTaskManager.Instance.ToString(); }
            if (UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS) != null) { OnlineSolutionsManager.Instance.ToString(); }

            ACalStandaloneDbService.UpdateCurrentDBLastLoginTime(DateTime.Now);

            // The disk check runs only for a non-network login with the disk-space prompt enabled,
            // on an STA thread because it shows WPF toasts.
            if (!Cal2Context.IsLoginNetworkVersion() && GlobalParam.Instance.IsPromptDiskSpaceNotEnough)
            {
                Thread dataThread = new Thread(new ThreadStart(CheckDiskSpace));
                dataThread.SetApartmentState(ApartmentState.STA);
                dataThread.IsBackground = true;
                dataThread.Start();
            }
            Cal2.ServiceRef.LockWindows.Instance.Start();
            if (ACalProductInfo.SoftLicense.IsTrailVersion || ACalProductInfo.IsSalesDemoVersion)
            {
                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_SOFTREGISTER_TRIALMESSAGE");
            }
            // From here, closing the main window ends the application.
            app.ShutdownMode = ShutdownMode.OnMainWindowClose;

            MainWindow mainWindow = new MainWindow();

            // The main window is registered with the app messenger before Run starts the message
            // loop.
            app.Messager.Register(mainWindow);
            app.Run(mainWindow);
        }

        /// <summary>
        /// Shows non-closing toast warnings when the user database is too large on a 32-bit OS, or
        /// when the drive holding it has less than 100 MB free.
        /// </summary>
        private static void CheckDiskSpace()
        {

            //判断32位操作系统时ACal数据是不是过大
            if (!Environment.Is64BitOperatingSystem)
            {
                FileInfo fileIno = new FileInfo(Cal2FileSystem.Instance.USER_DATABASE_PATH);

                // The size is compared in kilobytes against 4,096,000 KB: a 5,000,000,000-byte
                // file is 4,882,812 KB and raises the warning.
                long length = fileIno.Length / 1024;
                if (length > 4 * 1024 * 1000)
                {
                    ToastNotification.ViewModel.NotifierViewModel notificationViewModel1 = new ToastNotification.ViewModel.NotifierViewModel()
                    {
                        Header = "ACal",
                        Context = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_MYSETTING_DATABASETOOLARGE"),
                        ImageSource = new BitmapImage(new Uri("/Resources/Images/Warning.png", UriKind.Relative)),
                        Opacity = 0.95
                    };
                    ToastNotification.Base.ShowOptions options1 = new ToastNotification.Base.ShowOptions()
                    {
                        IsFixedSizeOrContentToWH = false,
                        IsAutoClose = false
                    };
                    ToastNotification.View.NotifierView notificationToast1 = new ToastNotification.View.NotifierView(notificationViewModel1);
                    ToastNotification.Base.Notifier.ShowView(notificationToast1, options1, true);
                }
            }

            var driveInfo = Cal2FileSystem.Instance.USER_DATABASE_PATH;

            var dirveName = Path.GetPathRoot(driveInfo);

            long freeSpace;

            var drives = DriveInfo.GetDrives();

            foreach (var drive in drives)
            {

                if (drive.Name == dirveName)
                {

                    // Free space is in MiB: 52,428,800 bytes gives 50, which is below 100 and
                    // triggers the warning.
                    freeSpace = drive.TotalFreeSpace / 1048576;


                    if (freeSpace < 100)
                    {
                        ToastNotification.ViewModel.NotifierViewModel notificationViewModel1 = new ToastNotification.ViewModel.NotifierViewModel()
                        {
                            Header = "ACal",
                            Context = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_MYSETTING_DISKFREESPACENOTENOUGHFRONT") + "(" + dirveName + ")" + LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_MYSETTING_DISKFREESPACENOTENOUGHBEHIND"),
                            ImageSource = new BitmapImage(new Uri("/Resources/Images/Warning.png", UriKind.Relative)),
                            Opacity = 0.95
                        };
                        ToastNotification.Base.ShowOptions options1 = new ToastNotification.Base.ShowOptions()
                        {
                            IsFixedSizeOrContentToWH = false,
                            IsAutoClose = false
                        };
                        ToastNotification.View.NotifierView notificationToast1 = new ToastNotification.View.NotifierView(notificationViewModel1);
                        ToastNotification.Base.Notifier.ShowView(notificationToast1, options1, true);
                        //disk space not enough
                    }
                    // Only the first drive with a matching name is examined.
                    break;
                }
            }
        }

        /// <summary>
        /// Shows a toast from the Defender checker unless the settings INI has IsCheckDefender set
        /// to "0"; a missing or any other value lets the check run.
        /// </summary>
        private static void CheckDefender()
        {
            string isCheckDefender = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Notify", "IsCheckDefender");
            if (isCheckDefender != null)
            {
                if (isCheckDefender.Equals("0"))
                {
                    return;
                }
            }
            string msg;
            if (DefenderChecker.Chaeck.Check(out msg,LanguageHelper.Instance.CurrentCulture))
            {
                ToastNotification.ViewModel.NotifierViewModel notificationViewModel1 = new ToastNotification.ViewModel.NotifierViewModel()
                {
                    Header = "ACal",
                    Context = msg,
                    ImageSource = new BitmapImage(new Uri("/ACal;component/Resources/Images/A.png", UriKind.Relative)),
                    Opacity = 0.95
                    ,NotNotifyContext = LanguageHelper.Instance.GetString("LANG_MESSAGE_DONOTASKMEAGAIN")
                };
                ToastNotification.Base.ShowOptions options1 = new ToastNotification.Base.ShowOptions()
                {
                    IsFixedSizeOrContentToWH = false,
                    IsAutoClose = false
                    ,IsShowNotNotify = true
                };
                ToastNotification.View.NotifierView notificationToast1 = new ToastNotification.View.NotifierView(notificationViewModel1);
                // The "do not notify" click writes "0" to the INI through View_NotNotifyClick; the
                // handler is detached once ShowView returns.
                notificationToast1.NotNotifyClick += View_NotNotifyClick;
                ToastNotification.Base.Notifier.ShowView(notificationToast1, options1, true);
                notificationToast1.NotNotifyClick -= View_NotNotifyClick;
            }
        }

        private static void View_NotNotifyClick()
        {
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Notify", "IsCheckDefender", "0");
        }

        /// <summary>
        /// Shows the modal login window and returns true only when the view model ends up with a
        /// user, which is then stored in GlobalParam; the dialog result itself is ignored.
        /// </summary>
        private static bool Login()
        {

            UserLogInViewModel LogInModel = new UserLogInViewModel();
            UserLoginView loginWindow = new UserLoginView();

            loginWindow.DataContext = LogInModel;
            LogInModel.MyViewWindow = loginWindow;
            LogInModel.CloseRequest += loginWindow.HandleCloseRequest;

            // The face recognition login is queued at Background priority so it runs after the
            // window has loaded and rendered.
            loginWindow.Loaded += (object sender, RoutedEventArgs e) =>
            {
                if (GlobalParam.Instance.IsFaceRecognitionEnabled)
                {
                    loginWindow.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        LogInModel.FaceRecognitionLogIn();
                    }));
                }
            };

            // The engine and stored face features are loaded before the dialog opens, so they are
            // ready when the Loaded handler starts recognition.
            if (GlobalParam.Instance.IsFaceRecognitionEnabled)
            {
                FaceRecognitionHelper.PreloadEngine();
                FaceFeatureExtractionService.LoadFeatures();
            }
            var loginResult = loginWindow.ShowDialog();

            LogInModel.CloseRequest -= loginWindow.HandleCloseRequest;

            loginWindow.DataContext = null;
            loginWindow.Close();
            loginWindow = null;

            if (LogInModel.User == null)
            {
                return false;
            }
            else
            {
                GlobalParam.Instance.LoginUser = LogInModel.User;

                LogInModel.Dispose();
                LogInModel = null;

                return true;
            }
        }

        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            if (IsClosingApplication)
                return;

            // ThreadAbortException is ignored; other exceptions are logged and trigger a client
            // logout.
            if (e.Exception != null)
            {
                if (e.Exception is ThreadAbortException)
                    return;

                HandleException(e.Exception);
            }
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (IsClosingApplication)
                return;

            if (e.ExceptionObject != null)
            {
                if (e.ExceptionObject is ThreadAbortException)
                    return;

                // ExceptionObject can be a non-Exception object, which is then ignored.
                if (e.ExceptionObject is Exception)
                    HandleException(e.ExceptionObject as Exception);
            }
        }

        static void app_SessionEnding(object sender, SessionEndingCancelEventArgs e)
        {

        }

        static void app_DispatcherUnhandledException(object sender,
                    System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            if (e.Exception != null)
            {
                Cal2Logger.Instance.Exception(e.Exception);
                e.Handled = true;
            }
        }

        static void app_Deactivated(object sender, EventArgs e)
        {

        }

        static void app_Activated(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Stops the lock service, stops plugin IPC when enabled (the same check as at startup),
        /// shuts face recognition down and then notifies user plugins of the exit.
        /// </summary>
        static void app_Exit(object sender, ExitEventArgs e)
        {
            Cal2.ServiceRef.LockWindows.Instance.Stop();
            if (UserPluginProfile.Enabled)
            {
                ACalIPCService.Instance.Stop();
                UserPluginHelper.StopACalProcessCommunication();
            }
            FaceRecognitionHelper.Shutdown();

            UserPluginHelper.OnUserPluginExit(sender);
        }

        static void app_Startup(object sender, StartupEventArgs e)
        {

        }

        /// <summary>
        /// 清除缓存数据
        /// </summary>
        static private void ClearCacheData()
        {
            // Recursively deletes files under the temp path last accessed more than seven days
            // ago. A missing or empty directory does nothing, and a failed delete throws to the
            // caller.
            if (Directory.Exists(Cal2FileSystem.Instance.TempsPath))
            {
                string[] files = Directory.GetFiles(Cal2FileSystem.Instance.TempsPath, "*", SearchOption.AllDirectories);
                if (files == null || files.Length == 0)
                    return;

                foreach (var item in files)
                {
                    // A file listed but already removed since the enumeration is skipped.
                    if (!File.Exists(item))
                    {
                        continue;
                    }

                    FileInfo info = new FileInfo(item);
                    var lastAccessTimeUtc = info.LastAccessTimeUtc;
                    if (lastAccessTimeUtc < DateTime.Now.AddDays(-7))
                        File.Delete(item);
                }
            }
        }

        /// <summary>
        /// Only when the new Configs directory does not exist yet, it copies Configs from each of
        /// the two old data locations into it, then deletes each old directory. Delete failures are
        /// ignored and any other failure is logged.
        /// </summary>
        static private void MigrateDataForOldVersion()
        {
            try
            {
                var customerConfigsPath = $"{Cal2FileSystem.Instance.OldVersionDataBasePath}{Path.DirectorySeparatorChar}Configs";
                var customerConfigsPath2 = $"{Cal2FileSystem.Instance.OldVersionDataBasePath2}{Path.DirectorySeparatorChar}Configs";
                var configsPath = $"{Cal2FileSystem.Instance.ClientDataBasePath}{Path.DirectorySeparatorChar}Configs";
                
                if (!Directory.Exists(configsPath))
                {
                    if (Directory.Exists(customerConfigsPath))
                    {
                        FileSysHelper.CopyDirectory(customerConfigsPath, configsPath, true, true);
                        try
                        {
                            FileSysHelper.DirectoryDelete(customerConfigsPath);
                        }
                        catch
                        {
                        }
                    }

                    if (Directory.Exists(customerConfigsPath2))
                    {
                        FileSysHelper.CopyDirectory(customerConfigsPath2, configsPath, true, true);
                        try
                        {
                            FileSysHelper.DirectoryDelete(customerConfigsPath2);
                        }
                        catch
                        {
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
        /// Logs the exception, then tries to log this client out through the dongle service at the
        /// configured server; any failure, including no server configuration, is swallowed.
        /// </summary>
        static private void HandleException(Exception ex)
        {
            Cal2Logger.Instance.Exception(ex);
            try
            {
                using (var proxy = new ServiceRef.DongleServiceHelper(Cal2Context.ServerConfiguration.ServerUri))
                {
                    proxy.LogoutClient();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 添加耗时日志
        /// </summary>
        /// <param name="content"></param>
        static void AddStartupLog(string content)
        {
            // Each entry looks like "09:05:03,042>> Starting ACal...", with millisecond resolution
            // for timing startup steps.
            tmpLogger.AppendLine($"{DateTime.Now.ToString("HH:mm:ss,fff")}>> {content}");
        }
    }
}
