/*
 * Drives a dialog that copies data between a selected lab server database and the local standalone
 * database, in the direction set by the DataSyncMode given to the constructor. The constructor
 * picks an initial server from the saved profiles and fills in localized texts. OKCommand runs
 * Start, which may ask to confirm a migration and then runs RunSyncTool on a background thread.
 * RunSyncTool compares both database versions, builds an ACalDataSyncTool and mirrors its progress
 * into ProgressText. IsWorking gates the commands while the thread runs, and userCloseFlag, set
 * only after a completed sync, decides whether closing the window aborts the thread or simply
 * closes.
 */
using System.Text;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using System.ComponentModel.Composition;
using System.Data.SqlClient;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;
using System.Threading;
using System.ComponentModel;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.DataSync;
using System.Windows;
using Cal2.Core;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Base.ViewModels;

namespace Cal2.Wpf.Modules.Users.ViewModels
{
    public class DataExchangeExecutorViewModel : ViewModel
    {
        private string _title;
        private string _ConfirmText;
        private string _ProgressPrefixText;
        private string _ProgressText;
        private ServerConfiguration _MyLabServer;
        /// <summary>
        /// Created by Start for RunSyncTool; Abort does nothing while it is still null.
        /// </summary>
        private Thread syncThread;
        private bool _IsDataMagration;
        private bool _IsWorking;
        private DataSyncMode _Mode;
        private ACalDataSyncTool _SyncTool;

        public string Title
        {
            get { return _title; }
            set 
            {
                this.SetPropertyValue(ref _title, value, "Title");
            }
        }

        /// <summary>
        /// Checked by the OK command's can-execute delegate: a server must be chosen and no sync
        /// may be running.
        /// </summary>
        public bool EnableOkCommand
        {
            get
            {
                if (MyLabServer==null)
                    return false;

                if (IsWorking)
                    return false;

                return true;
            }
        }

        public string ConfirmText
        {
            get { return _ConfirmText; }
            set 
            {
                this.SetPropertyValue(ref _ConfirmText, value, "ConfirmText");
            }
        }

        public string ProgressPrefixText
        {
            get { return _ProgressPrefixText; }
            set
            {
                this.SetPropertyValue(ref _ProgressPrefixText, value, "ProgressPrefixText");
            }
        }

        public string ProgressText
        {
            get { return _ProgressText; }
            set
            {
                this.SetPropertyValue(ref _ProgressText, value, "ProgressText");
            }
        }

        public ServerConfiguration MyLabServer
        {
            get { return _MyLabServer; }
            set 
            {
                this.SetPropertyValue(ref _MyLabServer, value, "MyLabServer");
            }
        }

        public bool IsDataMagration
        {
            get { return _IsDataMagration; }
            set
            {
                this.SetPropertyValue(ref _IsDataMagration, value, "IsDataMagration");
            }
        }

        public bool IsWorking
        {
            get { return _IsWorking; }
            set
            {
                this.SetPropertyValue(ref _IsWorking, value , "IsWorking");
            }
        }

        public bool CanExecute
        {
            get
            {
                return !this.IsWorking;
            }
        }
       
        public IDelegateCommand OKCommand
        {
            get;
            private set;
        }

        public IDelegateCommand CancelCommand
        {
            get;
            private set;
        }

        public IDelegateCommand DetectLocalhostServerCommand
        {
            get;
            private set;
        }

        public IDelegateCommand ConfigLocalhostServerCommand
        {
            get;
            private set;
        }

        public IDelegateCommand SelectMyLabServerCommand
        {
            get;
            private set;
        }

        public IDelegateCommand OnClosingWindowCommand
        {
            get;
            private set;
        }

        public ACalDataSyncTool SyncTool
        {
            get { return _SyncTool; }
            set
            {
                this.SetPropertyValue(ref _SyncTool, value, "SyncTool");
            }
        }
       
        /// <summary>
        /// Filled through the Import attribute by MEF composition; SelectMyLabServer needs it set
        /// before it can show the server dialog.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Set only after SyncTool.Start returns without throwing; it tells RunSyncTool's finally
        /// block to close with a true result and makes OnClosingWindow skip its abort.
        /// </summary>
        bool userCloseFlag = false;
       

        public DataExchangeExecutorViewModel(DataSyncMode mode)
        {
            this.SelectMyLabServerCommand = new DelegateCommand(SelectMyLabServer, () => this.CanExecute);
            this.OKCommand = new DelegateCommand(Start, () => this.EnableOkCommand);
            this.CancelCommand = new DelegateCommand(Cancel);
            this.OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);

            _Mode = mode;
            // Leaves MyLabServer null when no profile exists, which keeps OK disabled until the
            // user selects a server.
            DetectAndInitMyLabServer();
          

            // Any other mode leaves Title, ConfirmText and ProgressPrefixText null.
            if (mode == DataSyncMode.Download2Localhost)
            {
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_SYNCTOOL_DOWNLOADBASICDATATOLOCALDB");
                ConfirmText = LanguageHelper.Instance.GetString("LANG_COMMON_STARTTODOWNLOAD");
                ProgressPrefixText = LanguageHelper.Instance.GetString("LANG_COMMON_DOWNLOADING");
            }
            else if (mode == DataSyncMode.Upload2Server)
            {
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_SYNCTOOL_UPLOADDATATOLAB");
                ConfirmText = LanguageHelper.Instance.GetString("LANG_COMMON_STARTTOUPLOAD");
                ProgressPrefixText = LanguageHelper.Instance.GetString("LANG_COMMON_UPLOADING");
            }
        }

        /// <summary>
        /// Keeps the first profile, then replaces it with each later profile marked IsDefault, so
        /// the last default after the first entry wins. Example: profiles A, B (default), C
        /// (default) yield C; A, B, C with none default yield A; an empty list yields null.
        /// </summary>
        private void DetectAndInitMyLabServer()
        {
            ServerConfiguration innerServer = null;
            var hospitalDatabases = DBManagementViewModel.ReadServerProfile();
            foreach (var config in hospitalDatabases)
            {
                if (innerServer==null)
                {
                    innerServer = config;
                    
                }
                else
                {
                    if(config.IsDefault)
                       innerServer = config;
                }
            }

            MyLabServer = innerServer;
        }

        private void SelectMyLabServer()
        {
            var viewModel = new DBManagementViewModel(true);
            // ShowDialog returns a nullable bool; only an explicit true replaces MyLabServer, so
            // closing or cancelling the dialog keeps the current server.
            bool? result = _uiVisualizer.ShowDialog(viewModel.View, viewModel);
            if (result.HasValue && result.Value)
            {
                MyLabServer = viewModel.ServerConfigSelectedItem;
            }
            
        }


        private void Abort()
        {
            if (syncThread != null)
            {
                try
                {
                    // Any exception from aborting the thread is swallowed so that Cancel and
                    // OnClosingWindow still go on to raise their close request.
                    syncThread.Abort();
                }
                catch
                { }
            }
        }

        private void Start()
        {
            // A declined migration warning stops here, before any thread is created.
            if (!DataMigrationInfoShow())
                return;

            syncThread = new Thread(RunSyncTool);
            syncThread.IsBackground = true;
            // Called before syncThread.Start so the thread's culture is set before RunSyncTool
            // reads localized strings.
            LanguageHelper.Instance.SetNonUIThreadCulture(syncThread);
            syncThread.Start();
        }

        private void Cancel()
        {
            // An abort is only attempted while a sync runs; the close request reports false either
            // way.
            if (IsWorking)
                Abort();
            this.RaiseCloseRequest(false);
        }

        private bool DataMigrationInfoShow()
        {
            if (IsDataMagration == false)
                return true;

            MessageBoxResult dialogResult = ACalMessageBox.WarningOkCancel(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_SYNCTOOL_DATAMIGRATIONCONTENT"));
            if (dialogResult == MessageBoxResult.OK)
            {
                return true;
            }
            else
            {
                // Cancelling the warning also clears the migration flag, so the next OK runs a
                // normal sync without asking again.
                this.IsDataMagration = false;
                return false;
            }
        }

        private void RunSyncTool()
        {
            // This return comes before the try block, so IsWorking stays false and the finally
            // block, with its close request, does not run.
            if (MyLabServer == null || !GlobalParam.Instance.SupportStandaloneVersion)
                return;

            this.IsWorking = true;

            try
            {
                int labDbVersion;
                int localDbVersion;
                var str = LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_SYNCTOOL_CHECKINGSERVERSTATE");
                ProgressText = string.Format("{0}...", str);

                // A failed version query and a version of 0 both count as an unreachable lab
                // database. The message goes through the dispatcher because this runs on the
                // worker thread. Returning here still runs finally with userCloseFlag false, so
                // the dialog stays open.
                if (!ServerInfoDAO.GetDbVersion(this.MyLabServer.ConnectionString, out labDbVersion) || labDbVersion == 0)
                {
                    this.DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MODULE_TOOLBOX_SYNCTOOL_LABWELTENIX", "LANG_MODULE_TOOLBOX_SYNCTOOL_DISCONNECTACALDB");
                    });
                    return;
                }

                using (var acalStandaloneContext = new Cal2Context("ACalStandalone"))
                {
                    acalStandaloneContext.Database.Connection.ConnectionString = Cal2Context.ACalStandaloneConnectionString;

                    // If the connection cannot be opened the method returns with no message;
                    // finally still resets IsWorking and the dialog stays open.
                    if (!ACalStandaloneDbService.Instance.OpenConnection(acalStandaloneContext.Database.Connection))
                        return;
                    localDbVersion = ACalStandaloneDbService.Instance.GetDBVersion();
                }


                // Both databases must report the same version; for example, lab 12 and local 11
                // shows the mismatch message with both numbers and skips the sync.
                if (labDbVersion != localDbVersion)
                {
                    this.DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowInfo(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_SYNCTOOL_NOMATCHDBVERSION"), labDbVersion, localDbVersion));
                    });
                    return;
                }

                bool isUpToLocal = false;
                bool isDownToServer = false;
                string sourceDBConnString = "";
                string targetDBConnString = "";
                // Download copies lab to local and Upload copies local to lab; the two flags go to
                // ACalDataSyncTool together with the connection strings.
                if (_Mode == DataSyncMode.Download2Localhost)
                {
                    sourceDBConnString = this.MyLabServer.ConnectionString;
                    targetDBConnString = Cal2Context.ACalStandaloneConnectionString;
                    isUpToLocal = false;
                    isDownToServer = true;
                }
                else if (_Mode == DataSyncMode.Upload2Server)
                {
                    sourceDBConnString = Cal2Context.ACalStandaloneConnectionString;
                    targetDBConnString = this.MyLabServer.ConnectionString;
                    isUpToLocal = true;
                    isDownToServer = false;
                }

                // A confirmed migration overrides the mode for the sync tool only; the copy
                // direction still follows _Mode.
                SyncTool = new ACalDataSyncTool(sourceDBConnString, targetDBConnString, isUpToLocal, isDownToServer,
                    IsDataMagration ? DataSyncMode.DataMigration : _Mode);

                var o = new PropertyObserver<ACalDataSyncTool>(SyncTool);                
                // Each change of CurrentItem rewrites ProgressText as prefix, current item and
                // child item name; for example, prefix P, item X and child Y give "P X : Y".
                o.RegisterHandler(t => t.CurrentItem, syncTool =>
                {
                    ProgressText = string.Format("{0} {1} : {2}", ProgressPrefixText, SyncTool.CurrentItem, SyncTool.CurrntChildItemName);
                });
                    
                SyncTool.Start();

                // Reached only if Start returns without an exception; an abort or an error skips
                // it, so the window is not closed with a true result.
                userCloseFlag = true;
            }
            finally
            {
                // Runs on every exit after IsWorking was set, including the early returns above,
                // so the commands become available again.
                this.ProgressText = "";
                this.IsWorking = false;

                // The close request is sent to the UI thread through DispatcherInvoke.
                if (userCloseFlag)
                    this.DispatcherInvoke(() => {
                        this.RaiseCloseRequest(true);
                    });
            }
        }


        /// <summary>
        /// Until a sync has completed, closing the window aborts any running thread and requests a
        /// close with false; after a completed sync the handler does nothing and the close goes
        /// ahead.
        /// </summary>
        private void OnClosingWindow(CancelEventArgs e)
        {
            if (userCloseFlag == false)
            {
                e.Cancel = false;

                Abort();

                this.RaiseCloseRequest(false);
            }
        }
    }
}
