/*
 * Copies data into a target server, either from a standalone SQLite file or from another server,
 * on a background thread behind a dialog. Two mode flags, kept exclusive by their setters, decide
 * which pickers are shown and which rule enables OK. Start launches RunSyncTool on a worker
 * thread. The worker checks that both database versions can be read and match, then runs the sync
 * tool in Cover mode and mirrors its current item into ProgressText. IsWorking is raised before
 * the thread starts and cleared in its finally block, which blocks a second start and disables the
 * pickers. A completed copy sets userCloseFlag and closes the dialog with a true result.
 */
using System.Text;
using System.ComponentModel.Composition;
using System.ComponentModel;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.Business.DataSync;
using Cal2.DataAccess;
using System.Data;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Windows.UI;
using System.Threading;
using Cal2.DomainModel;
using System.Linq.Expressions;
using Cal2.Core;
using System.Windows;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Microsoft.Win32;
using Cal2.Wpf.Business.Helper;
using System.Data.Entity;

namespace Cal2.Wpf.Modules.Users.ViewModels
{
    [ExportViewModel("Cal2_EmbedToolViewModel_DataMigrationTool")]
    public class ACalDataMigrationViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// MEF fills this field after the constructor has run, so only command handlers can use it;
        /// the constructors cannot.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;

        #region View
        /// <summary>
        /// This key matches the ExportUIVisualizer key on ACalDataMigrationView, which is how this
        /// view model is paired with that window.
        /// </summary>
        public override string View
        {
            get { return "Cal2UI_ACalDataMigrationView"; }
        }
        #endregion

        #region CommandButton
        public IDelegateCommand FormLoadCommand { get; private set; }
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand SelectStandaloneDatabaseFilePathCommand { get; private set; }
        public IDelegateCommand SelectSourceACalServerCommand { get; private set; }
        public IDelegateCommand SelectTargetACalServerCommand { get; private set; }
        public IDelegateCommand OnClosingWindowCommand { get; private set; }
        #endregion

        #region Properties

        /// <summary>
        /// Defaults to true. The constructor that takes a server configuration sets it to false,
        /// and in that case FormLoad starts the copy with no user input.
        /// </summary>
        bool _IsShowMigrationMode = true;
        public bool IsShowMigrationMode
        {
            get { return _IsShowMigrationMode; }
            set { SetPropertyValue<bool>(ref _IsShowMigrationMode, value, "IsShowMigrationMode"); }
        }

        bool _IsStandaloneDb2ACalServerMode;
        public bool IsStandaloneDb2ACalServerMode
        {
            get { return _IsStandaloneDb2ACalServerMode; }
            set
            {
                // The branch below runs only when a change is reported and the new value is true.
                // Setting a flag to false changes nothing else, so each setter keeps the modes
                // exclusive only when its own flag is turned on.
                if (SetPropertyValue<bool>(ref _IsStandaloneDb2ACalServerMode, value, "IsStandaloneDb2ACalServerMode"))
                {
                    if (value)
                    {
                        IsServer2ServerMode = false;
                        IsShowStandaloneDatabaseFile = true;
                        IsShowSourceACalServer = false;
                        IsShowTargetACalServer = true;

                        // Preselects a target from the saved profiles each time this mode is
                        // switched on.
                        DetectAndTargetACalServer();
                    }
                }
            }
        }

        bool _IsServer2ServerMode;
        public bool IsServer2ServerMode
        {
            get { return _IsServer2ServerMode; }
            set
            {
                if (SetPropertyValue<bool>(ref _IsServer2ServerMode, value, "IsServer2ServerMode"))
                {
                    if (value)
                    {
                        // Clearing the other flag re-enters its setter with false, which only
                        // updates that flag.
                        IsStandaloneDb2ACalServerMode = false;
                        IsShowStandaloneDatabaseFile = false;
                        IsShowSourceACalServer = true;
                        IsShowTargetACalServer = true;

                        // Both servers are cleared, so the user must pick each one explicitly in
                        // this mode.
                        SourceACalServer = TargetACalServer = null;
                    }
                }
            }
        }

        string _StandaloneDatabaseFilePath;
        public string StandaloneDatabaseFilePath
        {
            get { return _StandaloneDatabaseFilePath; }
            set { SetPropertyValue<string>(ref _StandaloneDatabaseFilePath, value, "StandaloneDatabaseFilePath"); }
        }

        bool _IsShowStandaloneDatabaseFile;
        public bool IsShowStandaloneDatabaseFile
        {
            get { return _IsShowStandaloneDatabaseFile; }
            set { SetPropertyValue<bool>(ref _IsShowStandaloneDatabaseFile, value, "IsShowStandaloneDatabaseFile"); }
        }

        ServerConfiguration _SourceACalServer;
        public ServerConfiguration SourceACalServer
        {
            get { return _SourceACalServer; }
            set { SetPropertyValue<ServerConfiguration>(ref _SourceACalServer, value, "SourceACalServer"); }
        }

        bool _IsShowSourceACalServer;
        public bool IsShowSourceACalServer
        {
            get { return _IsShowSourceACalServer; }
            set { SetPropertyValue<bool>(ref _IsShowSourceACalServer, value, "IsShowSourceACalServer"); }
        }

        ServerConfiguration _TargetACalServer;
        public ServerConfiguration TargetACalServer
        {
            get { return _TargetACalServer; }
            set { SetPropertyValue<ServerConfiguration>(ref _TargetACalServer, value, "TargetACalServer"); }
        }

        bool _IsShowTargetACalServer;
        public bool IsShowTargetACalServer
        {
            get { return _IsShowTargetACalServer; }
            set { SetPropertyValue<bool>(ref _IsShowTargetACalServer, value, "IsShowTargetACalServer"); }
        }

        Thread syncThread;
        string _ProgressPrefixText;
        public string ProgressPrefixText
        {
            get { return _ProgressPrefixText; }
            set { SetPropertyValue<string>(ref _ProgressPrefixText, value, "ProgressPrefixText"); }
        }

        string _ProgressText;
        public string ProgressText
        {
            get { return _ProgressText; }
            set { SetPropertyValue<string>(ref _ProgressText, value, "ProgressText"); }
        }

        bool _IsWorking;
        public bool IsWorking
        {
            get { return _IsWorking; }
            set { SetPropertyValue<bool>(ref _IsWorking, value, "IsWorking"); }
        }

        /// <summary>
        /// True while no copy is running; the three picker commands use it as their can-execute
        /// test.
        /// </summary>
        public bool CanExecute
        {
            get { return !IsWorking; }
        }        

        /// <summary>
        /// Example: in server-to-server mode with both servers named alike, the second branch
        /// returns false, so a server is never copied onto itself. In standalone mode, an empty
        /// path or a null target returns false. If neither mode flag is set and nothing is running,
        /// the result is true.
        /// </summary>
        public bool EnableOkCommand
        {
            get
            {
                if (IsStandaloneDb2ACalServerMode && (string.IsNullOrEmpty(StandaloneDatabaseFilePath) || TargetACalServer == null))
                    return false;
                else if (IsServer2ServerMode && (SourceACalServer == null || TargetACalServer == null || SourceACalServer.ServerName == TargetACalServer.ServerName))
                    return false;
                else if (IsWorking)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// A new instance is assigned on each run inside RunSyncTool, and the progress observer
        /// watches that instance.
        /// </summary>
        ACalDataSyncTool _SyncTool;
        public ACalDataSyncTool SyncTool
        {
            get { return _SyncTool; }
            set { SetPropertyValue<ACalDataSyncTool>(ref _SyncTool, value, "SyncTool"); }
        }
        #endregion

        /// <summary>
        /// Setting the standalone mode here runs its setter branch, which preselects a target. The
        /// source path then defaults to the user database path.
        /// </summary>
        public ACalDataMigrationViewModel()
        {
            FormLoadCommand = new DelegateCommand(FormLoad);
            SelectStandaloneDatabaseFilePathCommand = new DelegateCommand(SelectStandaloneDatabaseFilePath, () => { return CanExecute; });
            SelectSourceACalServerCommand = new DelegateCommand(SelectSourceServer, () => { return CanExecute; });
            SelectTargetACalServerCommand = new DelegateCommand(SelectTargetServer, () => { return CanExecute; });
            OKCommand = new DelegateCommand(Start, () => { return EnableOkCommand; });
            CancelCommand = new DelegateCommand(Cancel);

            ProgressPrefixText = LanguageHelper.Instance.GetString("LANG_COMMON_UPLOADING");
            IsStandaloneDb2ACalServerMode = true;
            DetectAndInitStandaloneDatabaseFile();
        }

        /// <summary>
        /// Runs the default constructor first, then hides the mode choice and replaces the detected
        /// target with the given configuration.
        /// </summary>
        public ACalDataMigrationViewModel(ServerConfiguration acalNetworkServerConfiguration)
            : this()
        {
            IsShowMigrationMode = false;  
            TargetACalServer = acalNetworkServerConfiguration;
        }

        /// <summary>
        /// Starts automatically only in the hidden-mode case, and only when a file path and a
        /// target are both present. Otherwise the user starts the copy with OK.
        /// </summary>
        void FormLoad()
        {
            if (!IsShowMigrationMode && !string.IsNullOrEmpty(StandaloneDatabaseFilePath) && TargetACalServer != null)
            {
                Start();
            }
        }

        void DetectAndInitStandaloneDatabaseFile()
        {
            StandaloneDatabaseFilePath = Cal2FileSystem.Instance.USER_DATABASE_PATH;
        }

        void SelectStandaloneDatabaseFilePath()
        {
            OpenFileDialog o = new OpenFileDialog();
            o.Filter = "|*.sl3|All files (*.*)|*.*";
            if (o.ShowDialog() == true)
            {
                StandaloneDatabaseFilePath = o.FileName;
            }
        }

        /// <summary>
        /// Takes the first profile unless a later profile is marked default, and among several
        /// defaults the last one wins. Example: profiles A, B(default), C(default) give C, while A,
        /// B give A. With no profiles the target stays null, which keeps OK disabled.
        /// </summary>
        void DetectAndTargetACalServer()
        {
            ServerConfiguration serverConfig = null;
            var serverconfigs = DBManagementViewModel.ReadServerProfile();
            foreach (var o in serverconfigs)
            {
                if (serverConfig == null)
                    serverConfig = o;
                else if (o.IsDefault)
                    serverConfig = o;
            }

            TargetACalServer = serverConfig;     
        }

        /// <summary>
        /// The picked server is applied only when the dialog returns true; cancelling keeps the
        /// current target.
        /// </summary>
        void SelectTargetServer()
        {
            DBManagementViewModel vm = new DBManagementViewModel(true);
            if (_uiVisualizer.ShowDialog(vm.View, vm) == true)
            {
                TargetACalServer = vm.ServerConfigSelectedItem;
            }
        }

        /// <summary>
        /// Same flow as SelectTargetServer, but the result fills the source slot used in
        /// server-to-server mode.
        /// </summary>
        void SelectSourceServer()
        {
            DBManagementViewModel vm = new DBManagementViewModel(true);
            if (_uiVisualizer.ShowDialog(vm.View, vm) == true)
            {
                SourceACalServer = vm.ServerConfigSelectedItem;
            }
        }

        /// <summary>
        /// Errors from aborting are swallowed. The worker rethrows ThreadAbortException, so its
        /// finally block still resets IsWorking and the progress text.
        /// </summary>
        void Abort()
        {
            if (syncThread != null)
            {
                try { syncThread.Abort(); }
                catch { }
            }
        }

        void Start()
        {
            // IsWorking is set here on the calling thread, so a second quick call cannot start
            // another thread.
            if (IsWorking)
                return;
            IsWorking = true;

            syncThread = new Thread(RunSyncTool);
            // A background thread does not keep the process alive if the window goes away while a
            // copy is running.
            syncThread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(syncThread);
            syncThread.Start();
        }

        /// <summary>
        /// Aborts a copy that is running, then always closes the dialog with a false result.
        /// </summary>
        void Cancel()
        {
            if (IsWorking)
                Abort();
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// Runs on the worker thread. Every message box goes through DispatcherInvoke so that it is
        /// shown on the UI thread.
        /// </summary>
        void RunSyncTool()
        {
            IsWorking = true;
            string sourceConnectionString = "";
            string targetConnectionString = "";
            bool isSourceSQLIte = false;
            bool isTargetSQLIte = false;

            try
            {
                var localStr = LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_SYNCTOOL_CHECKINGSERVERSTATE");
                ProgressText = string.Format("{0}...", localStr);

                int sourceDbVersion;
                int targetDbVersion;
                // In standalone mode the source context's connection string is swapped for the
                // chosen file path. If that connection cannot be opened, the method returns with
                // no message and the finally block resets the state.
                if (IsStandaloneDb2ACalServerMode)
                {
                    isSourceSQLIte = true;
                    isTargetSQLIte = false;
                    sourceConnectionString = string.Format("Data Source={0}", StandaloneDatabaseFilePath);

                    using (Cal2Context db = new Cal2Context("ACalStandalone"))
                    {
                        db.Database.Connection.ConnectionString = sourceConnectionString;
                        if (!ACalStandaloneDbService.Instance.OpenConnection(db.Database.Connection))
                            return;

                        sourceDbVersion = ACalStandaloneDbService.Instance.GetDBVersion();
                    }

                    // A failed version query, or a version of 0, counts as an unreachable server;
                    // it is reported and the run stops.
                    if (!ServerInfoDAO.GetDbVersion(TargetACalServer.ConnectionString, out targetDbVersion) || targetDbVersion == 0)
                    {
                        DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowResxInfo("LANG_MODULE_TOOLBOX_SYNCTOOL_LABWELTENIX", "LANG_MODULE_TOOLBOX_SYNCTOOL_DISCONNECTACALDB");
                        });
                        return;
                    }

                    targetConnectionString = TargetACalServer.ConnectionString;
                }
                else if (IsServer2ServerMode)
                {
                    // The source is checked before the target, so when both servers are down only
                    // one message is shown.
                    if (!ServerInfoDAO.GetDbVersion(SourceACalServer.ConnectionString, out sourceDbVersion) || sourceDbVersion == 0)
                    {
                        DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowResxInfo("LANG_MODULE_TOOLBOX_SYNCTOOL_LABWELTENIX", "LANG_MODULE_TOOLBOX_SYNCTOOL_DISCONNECTACALDB");
                        });
                        return;
                    }

                    if (!ServerInfoDAO.GetDbVersion(TargetACalServer.ConnectionString, out targetDbVersion) || targetDbVersion == 0)
                    {
                        DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowResxInfo("LANG_MODULE_TOOLBOX_SYNCTOOL_LABWELTENIX", "LANG_MODULE_TOOLBOX_SYNCTOOL_DISCONNECTACALDB");
                        });
                        return;
                    }

                    isSourceSQLIte = false;
                    isTargetSQLIte = false;
                    sourceConnectionString = SourceACalServer.ConnectionString;
                    targetConnectionString = TargetACalServer.ConnectionString;
                }
                else
                    return;

                // Example: source version 12 and target version 13 show the mismatch message with
                // both numbers, and nothing is copied.
                if (sourceDbVersion != targetDbVersion)
                {
                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowInfo(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_ACALDBMIGRATION_NOMATCHDBVERSION"), sourceDbVersion, targetDbVersion));
                    });
                    return;
                }

                // Both modes copy in Cover mode. Each change to CurrentItem rewrites ProgressText
                // as the prefix, then the item, then the child item name.
                SyncTool = new ACalDataSyncTool(sourceConnectionString, targetConnectionString, isSourceSQLIte, isTargetSQLIte, DataSyncMode.Cover);
                PropertyObserver<ACalDataSyncTool> _sync = new PropertyObserver<ACalDataSyncTool>(SyncTool);
                _sync.RegisterHandler(t => t.CurrentItem, _ =>
                {
                    ProgressText = string.Format("{0} {1} : {2}", ProgressPrefixText, SyncTool.CurrentItem, SyncTool.CurrntChildItemName);
                });
                SyncTool.Start();

                // The finish message and userCloseFlag are reached only if Start returns without
                // throwing.
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TOOLBOX_ACALDBMIGRATION_FINISH");
                });
                userCloseFlag = true;
            }
            catch (ThreadAbortException)
            {
                // Rethrown so that an abort from Cancel or from closing the window shows no error
                // box; the runtime raises it again at the end of the catch block anyway.
                throw;
            }
            catch (System.Exception ex)
            {
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(ex.Message);
                });
            }
            finally
            {
                // Runs on every exit path, including early returns and aborts. The dialog closes
                // from here only after a completed copy.
                ProgressText = "";
                IsWorking = false;
                if (userCloseFlag)
                    DispatcherInvoke(() =>
                    {
                        RaiseCloseRequest(true);
                    });
            }
        }

        /// <summary>
        /// Set only after a successful copy. While it is false, closing the window aborts any
        /// worker and closes the dialog with a false result.
        /// </summary>
        bool userCloseFlag = false;
        void OnClosingWindow(System.ComponentModel.CancelEventArgs e)
        {
            if (!userCloseFlag)
            {
                e.Cancel = false;
                Abort();
                RaiseCloseRequest(false);
            }
        }
    }
}
