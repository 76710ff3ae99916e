/*
 * Copies or archives data between two stores, each a registered standalone database, a standalone
 * database file or a configured server, and drives the dialog that sets up the run. Four mode
 * flags clear one another and decide which source and target editors the view shows and which
 * endpoints ValidInput checks. The OK command hands those flags to RunSyncTool on a background
 * thread. RunSyncTool turns both endpoints into connection strings, extracting or creating
 * database files under a temporary folder where needed, and checks that each side opens and
 * reports a version. It then runs ACalDataSyncTool's Migrate or Archive with the chosen
 * categories, UUT types and date range, repacks any file target, removes the temporary folders and
 * decides whether to close the window.
 */
using Cal2.Core;
using Cal2.DataAccess;
using Cal2.Dongles.Client.Interfaces;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base.Views;
using Cal2.Wpf.Business.DataSync;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Localization;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Data.Entity.Core.EntityClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media.Effects;

namespace Cal2.Wpf.Business.Base.ViewModels
{
    /// <summary>
    /// The NonShared creation policy makes MEF build a fresh view model for each import, so the
    /// selections, flags and worker thread of one dialog are never shared with another.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2_EmbedToolViewModel_DataMigrationTool")]
    public class ACalDataMigrationViewModel : EmbedToolViewModel
    {
        #region public
        private string _Title;

        public string Title
        {
            get { return _Title; }
            set
            {
                SetPropertyValue(ref _Title, value, () => Title);
            }
        }
        public override string View
        {
            get { return "Cal2UI_ACalDataMigrationView"; }
        }
        /// <summary>
        /// Filled by MEF composition, so it stays null in an instance created with new that is
        /// never composed; only NewTargetStandaloneDatabase uses it, to show the new-database
        /// dialog owned by this window.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        private bool _IsShowInLoginForm;

        public bool IsShowInMainForm
        {
            get { return _IsShowInLoginForm; }
            set
            {
                SetPropertyValue(ref _IsShowInLoginForm, value, () => IsShowInMainForm);
            }
        }

        /// <summary>
        /// Registered standalone databases read from the DB manager configuration. Each mode setter
        /// that involves a standalone side reloads it, as does NewTargetStandaloneDatabase, and the
        /// database-mode pickers for SourceStandaloneDb and TargetStandaloneDb choose from it.
        /// </summary>
        private List<DBModelInstance> _DBList;

        public List<DBModelInstance> DBList
        {
            get { return _DBList; }
            set
            {
                SetPropertyValue(ref _DBList, value, () => DBList);
            }
        }

        /// <summary>
        /// When true, the sync tool receives the range from DateOfStartTime to DateOfEndTime. A
        /// finished run then asks whether to keep the window open instead of closing it straight
        /// away.
        /// </summary>
        private bool _IsEnableDateRange = false;

        public bool IsEnableDateRange
        {
            get { return _IsEnableDateRange; }
            set
            {
                this.SetPropertyValue(ref _IsEnableDateRange, value, () => this.IsEnableDateRange);
            }
        }
        private string _ProgressPrefixText;

        public string ProgressPrefixText
        {
            get { return _ProgressPrefixText; }
            set
            {
                SetPropertyValue(ref _ProgressPrefixText, value, () => ProgressPrefixText);
            }
        }
        /// <summary>
        /// Written from the worker thread: a checking-state message when the run starts, then "item
        /// : child item" from the property observer on the sync tool, and an empty string when the
        /// run ends.
        /// </summary>
        private string _ProgressText;

        public string ProgressText
        {
            get { return _ProgressText; }
            set
            {
                SetPropertyValue(ref _ProgressText, value, () => ProgressText);
            }
        }
        /// <summary>
        /// True from just before RunSyncTool's try block until its finally block. While set, it
        /// disables every command whose can-execute test is CanExecute, makes ValidInput fail, and
        /// makes Cancel and window closing abort the worker thread.
        /// </summary>
        private bool _IsWorking;

        public bool IsWorking
        {
            get { return _IsWorking; }
            set
            {
                SetPropertyValue(ref _IsWorking, value, () => IsWorking);
            }
        }
        public bool CanExecute
        {
            get
            {
                return !IsWorking;
            }
        }
        /// <summary>
        /// A new ACalDataSyncTool is assigned for each run so the view can bind to its progress;
        /// the instance is kept after the run ends.
        /// </summary>
        private ACalDataSyncTool _SyncTool;

        public ACalDataSyncTool SyncTool
        {
            get { return _SyncTool; }
            set
            {
                SetPropertyValue(ref _SyncTool, value, () => SyncTool);
            }
        }

        /// <summary>
        /// File-mode source chosen by SelectSourceDBFilePath. ValidInput requires the file to
        /// exist, and GetSourceDB accepts both .sl3 and .aedb extensions, copying the first and
        /// extracting the second.
        /// </summary>
        private string _SourceStandaloneDbPath;

        public string SourceStandaloneDbPath
        {
            get { return _SourceStandaloneDbPath; }
            set
            {
                this.SetPropertyValue(ref _SourceStandaloneDbPath, value, () => this.SourceStandaloneDbPath);
            }
        }
		/// <summary>
		/// The four IsShow endpoint flags are set only by the mode setters and tell the view which
		/// source and target editors to display.
		/// </summary>
		private bool _IsShowSourceStandaloneDatabase;

        public bool IsShowSourceStandaloneDatabase
        {
            get { return _IsShowSourceStandaloneDatabase; }
            set
            {
                this.SetPropertyValue(ref _IsShowSourceStandaloneDatabase, value, () => this.IsShowSourceStandaloneDatabase);
            }
        }
        /// <summary>
        /// Database-mode source, one entry from DBList. Its Path folder holds the SQLite file named
        /// by StandaloneDbFileName, which RunSyncTool opens in place.
        /// </summary>
        private DBModelInstance _SourceStandaloneDb;

        public DBModelInstance SourceStandaloneDb
        {
            get { return _SourceStandaloneDb; }
            set
            {
                this.SetPropertyValue(ref _SourceStandaloneDb, value, () => this.SourceStandaloneDb);
            }
        }
        /// <summary>
        /// File-mode target. It may name a file that does not exist yet, because RunSyncTool
        /// creates it through CreateTargetDB and later overwrites it with the zipped result of the
        /// run.
        /// </summary>
        private string _TargetStandaloneDbPath;

        public string TargetStandaloneDbPath
        {
            get { return _TargetStandaloneDbPath; }
            set
            {
                this.SetPropertyValue(ref _TargetStandaloneDbPath, value, () => this.TargetStandaloneDbPath);
            }
        }
        /// <summary>
        /// Database-mode target. In standalone-to-standalone mode with both sides in database mode,
        /// ValidInput rejects it when its ID equals SourceStandaloneDb's ID.
        /// </summary>
        private DBModelInstance _TargetStandaloneDb;

        public DBModelInstance TargetStandaloneDb
        {
            get { return _TargetStandaloneDb; }
            set
            {
                this.SetPropertyValue(ref _TargetStandaloneDb, value, () => this.TargetStandaloneDb);
            }
        }
        private bool _IsShowTargetStandaloneDatabase;

        public bool IsShowTargetStandaloneDatabase
        {
            get { return _IsShowTargetStandaloneDatabase; }
            set
            {
                this.SetPropertyValue(ref _IsShowTargetStandaloneDatabase, value, () => this.IsShowTargetStandaloneDatabase);
            }
        }
        /// <summary>
        /// Server read from in server-to-server and server-to-standalone modes. It is also handed
        /// to the sync tool as SourceDbConfiguration in every mode, holding whatever it holds at
        /// that moment.
        /// </summary>
        private ServerConfiguration _SourceACalServer;

        public ServerConfiguration SourceACalServer
        {
            get { return _SourceACalServer; }
            set
            {
                SetPropertyValue(ref _SourceACalServer, value, () => SourceACalServer);
            }
        }

        private bool _IsShowSourceACalServer;

        public bool IsShowSourceACalServer
        {
            get { return _IsShowSourceACalServer; }
            set
            {
                SetPropertyValue(ref _IsShowSourceACalServer, value, () => IsShowSourceACalServer);
            }
        }

        /// <summary>
        /// Server written to in standalone-to-server and server-to-server modes, and passed on as
        /// TargetDbConfiguration. The server-only constructor presets it.
        /// </summary>
        private ServerConfiguration _ACalServer;

        public ServerConfiguration ACalServer
        {
            get { return _ACalServer; }
            set
            {
                SetPropertyValue(ref _ACalServer, value, () => ACalServer);
            }
        }
        private bool _IsShowTargetACalServer;

        public bool IsShowTargetACalServer
        {
            get { return _IsShowTargetACalServer; }
            set
            {
                SetPropertyValue(ref _IsShowTargetACalServer, value, () => IsShowTargetACalServer);
            }
        }
        /// <summary>
        /// False when a constructor fixes the mode: the server-only constructor always clears it,
        /// and the three-argument constructor clears it when isStandaloneVersion is true.
        /// </summary>
        private bool _IsShowMigrationMode = true;

        public bool IsShowMigrationMode
        {
            get { return _IsShowMigrationMode; }
            set
            {
                SetPropertyValue(ref _IsShowMigrationMode, value, () => IsShowMigrationMode);
            }
        }
        /// <summary>
        /// The four mode flags act as one radio group. Each setter acts only when SetPropertyValue
        /// reports a change to true: it sets which endpoint editors are shown, loads candidates,
        /// and clears the other three flags. Setting a flag to false only stores the value, so
        /// clearing the others never re-enters their true branches.
        /// </summary>
        private bool _IsStandaloneDb2ACalServerMode;

        public bool IsStandaloneDb2ACalServerMode
        {
            get { return _IsStandaloneDb2ACalServerMode; }
            set
            {
                if (SetPropertyValue(ref _IsStandaloneDb2ACalServerMode, value, () => IsStandaloneDb2ACalServerMode))
                {
                    if (value)
                    {
                        IsShowTargetStandaloneDatabase = false;
                        IsShowSourceStandaloneDatabase = true;
                        IsShowSourceACalServer = false;
                        IsShowTargetACalServer = true;
                        // Picks a server from the saved server profiles; which server property it
                        // fills depends on IsACalServer2StandaloneDbMode as it stands at this
                        // point.
                        DetectAndTargetACalServer();
                        DBList = ACalStandaloneDbService.ReadDbConfigs(Cal2FileSystem.Instance.DBManagerTotalConfigure);
                        // ReadDbConfigs may return null, so the current database is preselected
                        // only when a list was read; SourceStandaloneDb stays null when no entry
                        // has IsCurrentDB set.
                        if (DBList != null)
                            SourceStandaloneDb = DBList.FirstOrDefault(t => t.IsCurrentDB);
                        IsACalServer2StandaloneDbMode = false;
                        IsServer2ServerMode = false;
                        IsStandaloneDb2StandaloneDbMode = false;
                    }
                }
            }
        }
        private bool _IsServer2ServerMode;

        public bool IsServer2ServerMode
        {
            get { return _IsServer2ServerMode; }
            set
            {
                if (SetPropertyValue(ref _IsServer2ServerMode, value, () => IsServer2ServerMode))
                {
                    if (value)
                    {
                        IsShowTargetStandaloneDatabase = false;
                        IsShowSourceStandaloneDatabase = false;
                        IsShowSourceACalServer = true;
                        IsShowTargetACalServer = true;
                        // Both servers are cleared so no server chosen in an earlier mode is kept;
                        // DetectAndTargetACalServer then fills one of them and the other is picked
                        // with the selection commands.
                        SourceACalServer = ACalServer = null;
                        DetectAndTargetACalServer();
                        IsACalServer2StandaloneDbMode = false;
                        IsStandaloneDb2ACalServerMode = false;
                        IsStandaloneDb2StandaloneDbMode = false;
                    }
                }
            }
        }
        private bool _IsACalServer2StandaloneDbMode = false;

        public bool IsACalServer2StandaloneDbMode
        {
            get { return _IsACalServer2StandaloneDbMode; }
            set
            {
                if (SetPropertyValue(ref _IsACalServer2StandaloneDbMode, value, () => IsACalServer2StandaloneDbMode))
                {
                    if (value)
                    {
                        IsShowSourceACalServer = true;
                        IsShowTargetStandaloneDatabase = true;
                        IsShowSourceStandaloneDatabase = false;
                        IsShowTargetACalServer = false;
                        DetectAndTargetACalServer();
                        DBList = ACalStandaloneDbService.ReadDbConfigs(Cal2FileSystem.Instance.DBManagerTotalConfigure);
                        // Both standalone endpoints are cleared, so a database chosen in another
                        // mode has to be picked again.
                        TargetStandaloneDb = SourceStandaloneDb = null;
                        IsStandaloneDb2ACalServerMode = false;
                        IsServer2ServerMode = false;
                        IsStandaloneDb2StandaloneDbMode = false;
                    }
                }
            }
        }
        private bool _IsStandaloneDb2StandaloneDbMode;

        public bool IsStandaloneDb2StandaloneDbMode
        {
            get { return _IsStandaloneDb2StandaloneDbMode; }
            set
            {
                if (SetPropertyValue(ref _IsStandaloneDb2StandaloneDbMode, value, () => IsStandaloneDb2StandaloneDbMode))
                {
                    if (value)
                    {
                        IsShowTargetStandaloneDatabase = true;
                        IsShowSourceStandaloneDatabase = true;
                        IsShowSourceACalServer = false;
                        IsShowTargetACalServer = false;
                        // No server lookup here, since this mode uses only standalone databases
                        // and files.
                        DBList = ACalStandaloneDbService.ReadDbConfigs(Cal2FileSystem.Instance.DBManagerTotalConfigure);
                        // Cleared for the same reason as in server-to-standalone mode: a database
                        // picked under another mode is not carried over.
                        TargetStandaloneDb = SourceStandaloneDb = null;
                        IsStandaloneDb2ACalServerMode = false;
                        IsServer2ServerMode = false;
                        IsACalServer2StandaloneDbMode = false;
                    }
                }
            }
        }

        /// <summary>
        /// Hidden for XCal installs by the default constructor and always by the three-argument
        /// constructor.
        /// </summary>
        private bool _IsShowServer2ServerMode = true;

        public bool IsShowServer2ServerMode
        {
            get { return _IsShowServer2ServerMode; }
            set
            {
                SetPropertyValue(ref _IsShowServer2ServerMode, value, () => IsShowServer2ServerMode);
            }
        }

        /// <summary>
        /// The _Source and _Target pairs choose, for each side, between a registered database
        /// (Dabase) and a database file (DBFile). Nothing here keeps each pair exclusive;
        /// ValidInput and RunSyncTool test combinations of both flags and fall to other branches
        /// when both or neither are set.
        /// </summary>
        private bool _IsDabaseMode_Source = true;

        public bool IsDabaseMode_Source
        {
            get { return _IsDabaseMode_Source; }
            set
            {
                this.SetPropertyValue(ref _IsDabaseMode_Source, value, () => this.IsDabaseMode_Source);
            }
        }

        private bool _IsDBFileMode_Source = false;

        public bool IsDBFileMode_Source
        {
            get { return _IsDBFileMode_Source; }
            set
            {
                this.SetPropertyValue(ref _IsDBFileMode_Source, value, () => this.IsDBFileMode_Source);
            }
        }

        private bool _IsDabaseMode_Target = true;

        public bool IsDabaseMode_Target
        {
            get { return _IsDabaseMode_Target; }
            set
            {
                this.SetPropertyValue(ref _IsDabaseMode_Target, value, () => this.IsDabaseMode_Target);
            }
        }

        private bool _IsDBFileMode_Target = false;

        public bool IsDBFileMode_Target
        {
            get { return _IsDBFileMode_Target; }
            set
            {
                this.SetPropertyValue(ref _IsDBFileMode_Target, value, () => this.IsDBFileMode_Target);
            }
        }

        /// <summary>
        /// Computed on every read from the installer profile. The default constructor uses it to
        /// choose the starting mode and to hide server-to-server mode.
        /// </summary>
        public bool IsXCal
        {
            get
            {
                return ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.XCal;
            }
        }

        /// <summary>
        /// Off by default. Its check box is shown only when GlobalParam enables self logs, which
        /// the constructor copies into IsShowMigratingLogData.
        /// </summary>
        private bool _IsMigratingLogData = false;

        public bool IsMigratingLogData
        {
            get { return _IsMigratingLogData; }
            set
            {
                this.SetPropertyValue(ref _IsMigratingLogData, value, () => this.IsMigratingLogData);
            }
        }
        private bool _IsShowMigratingLogData = false;

        public bool IsShowMigratingLogData
        {
            get { return _IsShowMigratingLogData; }
            set
            {
                this.SetPropertyValue(ref _IsShowMigratingLogData, value, () => this.IsShowMigratingLogData);
            }
        }
        /// <summary>
        /// The five IsMigrating flags are passed to Migrate in a fixed order; when not archiving,
        /// ValidInput requires at least one of them to be set.
        /// </summary>
        private bool _IsMigratingBusinessData = true;

        public bool IsMigratingBusinessData
        {
            get { return _IsMigratingBusinessData; }
            set
            {
                this.SetPropertyValue(ref _IsMigratingBusinessData, value, () => this.IsMigratingBusinessData);
            }
        }
        private bool _IsMigratingSystemProfile = true;

        public bool IsMigratingSystemProfile
        {
            get { return _IsMigratingSystemProfile; }
            set
            {
                this.SetPropertyValue(ref _IsMigratingSystemProfile, value, () => this.IsMigratingSystemProfile);
            }
        }
        private bool _IsMigratingDUTs = true;

        public bool IsMigratingDUTs
        {
            get { return _IsMigratingDUTs; }
            set
            {
                this.SetPropertyValue(ref _IsMigratingDUTs, value, () => this.IsMigratingDUTs);
            }
        }
        private bool _IsMigratingReferences = true;

        public bool IsMigratingReferences
        {
            get { return _IsMigratingReferences; }
            set
            {
                this.SetPropertyValue(ref _IsMigratingReferences, value, () => this.IsMigratingReferences);
            }
        }
        /// <summary>
        /// Makes Start ask for confirmation and RunSyncTool call Archive instead of Migrate, and
        /// switches ValidInput to the archive flags.
        /// </summary>
        private bool _IsArchiveMode = false;

        public bool IsArchiveMode
        {
            get { return _IsArchiveMode; }
            set
            {
                this.SetPropertyValue(ref _IsArchiveMode, value, () => this.IsArchiveMode);
            }
        }

        /// <summary>
        /// In archive mode ValidInput requires this flag or IsArchiveDUTs, and both are forwarded
        /// to Archive.
        /// </summary>
        private bool _IsArchiveBusinessData = true;

        public bool IsArchiveBusinessData
        {
            get { return _IsArchiveBusinessData; }
            set
            {
                this.SetPropertyValue(ref _IsArchiveBusinessData, value, () => this.IsArchiveBusinessData);
            }
        }
        private bool _IsArchiveSystemProfile = true;

        public bool IsArchiveSystemProfile
        {
            get { return _IsArchiveSystemProfile; }
            set
            {
                this.SetPropertyValue(ref _IsArchiveSystemProfile, value, () => this.IsArchiveSystemProfile);
            }
        }
        private bool _IsArchiveReferences = true;

        public bool IsArchiveReferences
        {
            get { return _IsArchiveReferences; }
            set
            {
                this.SetPropertyValue(ref _IsArchiveReferences, value, () => this.IsArchiveReferences);
            }
        }
        private bool _IsArchiveDUTs = true;

        public bool IsArchiveDUTs
        {
            get { return _IsArchiveDUTs; }
            set
            {
                this.SetPropertyValue(ref _IsArchiveDUTs, value, () => this.IsArchiveDUTs);
            }
        }
        /// <summary>
        /// Start and end of the optional date range. The end is moved to the following midnight
        /// before being passed on, so the whole end day is included.
        /// </summary>
        private DateTime _DateOfStartTime;

        public DateTime DateOfStartTime
        {
            get { return _DateOfStartTime; }
            set
            {
                SetPropertyValue(ref _DateOfStartTime, value, () => DateOfStartTime);
            }
        }
        private DateTime _DateOfEndTime;

        public DateTime DateOfEndTime
        {
            get { return _DateOfEndTime; }
            set
            {
                SetPropertyValue(ref _DateOfEndTime, value, () => DateOfEndTime);
            }
        }
        public IDelegateCommand OpenUUTTypesMenuCommand { get; private set; }

        /// <summary>
        /// Checkable tree of UUT types. Checked node IDs become the integer filter list for the
        /// sync tool, and an empty unchecked list tells it that every type is selected.
        /// </summary>
        private ObservableCollection<TreeViewNode> _UUTTypeNodeList;

        public ObservableCollection<TreeViewNode> UUTTypeNodeList
        {
            get { return _UUTTypeNodeList; }
            set
            {
                SetPropertyValue(ref _UUTTypeNodeList, value, () => UUTTypeNodeList);
            }
        }
        /// <summary>
        /// Open state of the UUT type drop-down, toggled by OpenUUTTypesMenu.
        /// </summary>
        private bool _IsOpenUUTTypes;

        public bool IsOpenUUTTypes
        {
            get { return _IsOpenUUTTypes; }
            set
            {
                this.SetPropertyValue(ref _IsOpenUUTTypes, value, () => this.IsOpenUUTTypes);
            }
        }
        /// <summary>
        /// Passed unchanged as the first argument of both Migrate and Archive.
        /// </summary>
        private bool _IsInterralMode = false;

        public bool IsInterralMode
        {
            get { return _IsInterralMode; }
            set
            {
                this.SetPropertyValue(ref _IsInterralMode, value, () => this.IsInterralMode);
            }
        }
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand SelectSourceFileCommand { get; private set; }
        public IDelegateCommand SelectTargetFileCommand { get; private set; }
        public IDelegateCommand NewTargetDatabaseFileCommand { get; private set; }
        public IDelegateCommand SelectSourceACalServerCommand { get; private set; }
        public IDelegateCommand SelectTargetACalServerCommand { get; private set; }
        public IDelegateCommand OnClosingWindowCommand { get; private set; }
        public IDelegateCommand NewTargetStandaloneDatabaseCommand { get; private set; }
        /// <summary>
        /// Set by RunSyncTool to decide whether its finally block closes the window with a true
        /// result; a failure, or a choice to run again after a date-range run, leaves it false.
        /// </summary>
        private bool userCloseFlag = false;
        /// <summary>
        /// Set once Cancel is confirmed, so OnClosingWindow does not ask a second time while the
        /// window closes.
        /// </summary>
        private bool isClickCancel = false;

        #endregion
        /// <summary>
        /// Each browse and create command is disabled while IsWorking is true. OK follows the full
        /// ValidInput check, which also fails while working. Cancel and window closing have no
        /// can-execute test, so a running migration can still be stopped.
        /// </summary>
        public ACalDataMigrationViewModel()
        {
            SelectSourceFileCommand = new DelegateCommand(SelectSourceDBFilePath, () => CanExecute);
            SelectTargetFileCommand = new DelegateCommand(SelectTargetDBFilePath, () => CanExecute);
            NewTargetDatabaseFileCommand = new DelegateCommand(NewTargetDatabaseFile, () => CanExecute);
            SelectSourceACalServerCommand = new DelegateCommand(SelectSourceServer, () => CanExecute);
            SelectTargetACalServerCommand = new DelegateCommand(SelectTargetServer, () => CanExecute);
            NewTargetStandaloneDatabaseCommand = new DelegateCommand(NewTargetStandaloneDatabase, () => CanExecute);
            OKCommand = new DelegateCommand(Start, () => ValidInput());
            CancelCommand = new DelegateCommand(Cancel);
            // The closing command receives the window's CancelEventArgs so OnClosingWindow can
            // veto the close.
            OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);
            OpenUUTTypesMenuCommand = new DelegateCommand(OpenUUTTypesMenu);
            // The UUT type tree must have at least one root node, since First() throws on an empty
            // sequence. Its first root starts checked, so the dialog opens with a selection
            // already made.
            UUTTypeNodeList = UUTTypeTreeViewHelper.GetUUTTypeNodeList(UUTTypePermissionLevel.All);
            UUTTypeTreeViewHelper.ExpandAllNodes(UUTTypeNodeList);
            UUTTypeNodeList.First().IsChecked = true;
            // XCal installs start in standalone-to-standalone mode with server-to-server hidden;
            // others start in standalone-to-server mode. Setting the flag here runs its setter,
            // which also loads DBList and, outside XCal, detects a target server.
            if (IsXCal)
            {
                this.IsStandaloneDb2StandaloneDbMode = true;
                IsShowServer2ServerMode = false;
            }
            else
                this.IsStandaloneDb2ACalServerMode = true;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_SYNCTOOL_DATAMIGRATION");
            // The defaults make the range run from a fixed early start up to now; the range is
            // applied only when IsEnableDateRange is set.
            DateOfStartTime = new DateTime(2000, 1, 1);
            DateOfEndTime = DateTime.Now;
            // The log-data option is offered only when self logs are enabled globally.
            IsShowMigratingLogData = GlobalParam.Instance.IsEnableSelfLogs;
        }
        /// <summary>
        /// Runs the default constructor first, then fixes the target server and hides the mode
        /// choice, leaving the mode picked there in place.
        /// </summary>
        public ACalDataMigrationViewModel(ServerConfiguration acalNetworkServerConfiguration)
            : this()
        {
            IsShowMigrationMode = false;
            ACalServer = acalNetworkServerConfiguration;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_SYNCTOOL_DATAMIGRATION");
           
        }
        /// <summary>
        /// Runs the default constructor first, so DBList already holds the list loaded by the mode
        /// chosen there. currentStandaloneDb must not be null when DBList has entries, because the
        /// lookup reads its ID.
        /// </summary>
        public ACalDataMigrationViewModel(DBModelInstance currentStandaloneDb, bool isShowInMainForm, bool isStandaloneVersion)
            : this()
        {
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_SYNCTOOL_DATAMIGRATION");
            if (DBList != null)
                SourceStandaloneDb = DBList.FirstOrDefault(t => t.ID == currentStandaloneDb.ID);
            this.IsStandaloneDb2StandaloneDbMode = true;
            IsShowServer2ServerMode = false;
            IsShowMigrationMode = !isStandaloneVersion;
            IsShowInMainForm = isShowInMainForm;
            // Both sides start in registered-database mode, with file mode cleared, so each pair
            // holds exactly one choice.
            IsDabaseMode_Target = IsDabaseMode_Source = true;
            IsDBFileMode_Target = IsDBFileMode_Source = false;
        }
        
        /// <summary>
        /// 探测数据库服务器，然后指定目标数据库
        /// </summary>
        private void DetectAndTargetACalServer()
        {
            // Marks the saved profile whose ServerName matches the server in the DB config file as
            // default. The loop then picks the first profile unless a later one is flagged
            // default, and the last such later profile wins. Example: profiles A, B (default), C
            // (default) yield C; A (default), B yields A.
            List<ServerConfiguration> list = DBManagementViewModel.ReadServerProfile();
            ServerConfiguration _ServerConfigingLogIn = ServerConfigurationManager.GetServerConfigurationFromDBConfigFile();
            if (list != null && list.Count > 0)
            {
                ServerConfiguration selectConfiguration = null;
                if (_ServerConfigingLogIn != null && !_ServerConfigingLogIn.IsEmpty())
                {
                    selectConfiguration = list.FirstOrDefault(t => t.ServerName == _ServerConfigingLogIn.ServerName);
                    if (selectConfiguration != null)
                    {
                        selectConfiguration.IsDefault = true;
                    }
                }
            }
            ServerConfiguration targetDatabase = null;
            foreach (ServerConfiguration serverConfiguration in list)
            {
                if (targetDatabase == null)
                    targetDatabase = serverConfiguration;
                else if (serverConfiguration.IsDefault)
                    targetDatabase = serverConfiguration;
            }
            // In server-to-standalone mode the detected server becomes the source; in every other
            // mode it becomes the target.
            if (IsACalServer2StandaloneDbMode)
                SourceACalServer = targetDatabase;
            else
                ACalServer = targetDatabase;
        }

        /// <summary>
        /// Uses a save dialog so a file that does not exist yet can be named. The path is kept only
        /// when the dialog returns OK, and any exception is logged and shown instead of reaching
        /// the command.
        /// </summary>
        private void SelectTargetDBFilePath()
        {
            try
            {
                SaveFileDialog ofd = new SaveFileDialog();

                ofd.Filter = "ACal Database| *.aedb";
                if (ofd.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                TargetStandaloneDbPath = ofd.FileName;
            }
            catch (System.Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                ACalMessageBox.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// In target database mode this creates a registered database instead. Otherwise it
        /// proposes a file name built from the source database's name, or from the target server's
        /// database name when no named source database is chosen, plus a timestamp. Example: a
        /// source named Lab gives Lab_&lt;timestamp&gt;.aedb, with characters invalid in file names
        /// replaced by an underscore.
        /// </summary>
        private void NewTargetDatabaseFile()
        {
            try
            {
                if (IsDabaseMode_Target && !IsDBFileMode_Target)
                {
                    this.NewTargetStandaloneDatabase();
                    return;
                }
                SaveFileDialog ofd = new SaveFileDialog();
                if (SourceStandaloneDb == null || string.IsNullOrEmpty(SourceStandaloneDb.Name))
                    ofd.FileName = FileSysHelper.ReplaceInvalidChar(ACalServer.Database + "_" + DateTimeHelper.GetDefaultTimeStamp() + ".aedb", "_");
                else
                    ofd.FileName = FileSysHelper.ReplaceInvalidChar(SourceStandaloneDb.Name + "_" + DateTimeHelper.GetDefaultTimeStamp() + ".aedb", "_");
                ofd.Filter = "ACal Database| *.aedb";
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    TargetStandaloneDbPath = ofd.FileName;
                }
            }
            catch (System.Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                ACalMessageBox.ShowError(ex.Message);
            }
        }
        /// <summary>
        /// Opens an existing file only. Cancelling keeps the previous path, and errors are logged
        /// and shown.
        /// </summary>
        private void SelectSourceDBFilePath()
        {
            try
            {
                OpenFileDialog ofd = new OpenFileDialog();

                ofd.Filter = "ACal Database| *.aedb";
                if (ofd.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                SourceStandaloneDbPath = ofd.FileName;
            }
            catch (System.Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                ACalMessageBox.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Shows the server management dialog, which closes through its view model's CloseRequest.
        /// Only a true dialog result replaces ACalServer, so cancelling keeps the current server.
        /// </summary>
        private void SelectTargetServer()
        {
            DBManagementViewModel _DBManagementViewModel = new DBManagementViewModel(true);
            DBManagementView view = new DBManagementView();
            _DBManagementViewModel.CloseRequest += view.HandleCloseRequest;
            view.DataContext = _DBManagementViewModel;
            bool? result = view.ShowDialog();
            if (result.HasValue && result.Value)
            {
                ACalServer = _DBManagementViewModel.ServerConfigSelectedItem;
            }
        }
        /// <summary>
        /// Same dialog flow as SelectTargetServer, but a confirmed selection replaces
        /// SourceACalServer.
        /// </summary>
        private void SelectSourceServer()
        {
            DBManagementViewModel _DBManagementViewModel = new DBManagementViewModel(true);
            DBManagementView view = new DBManagementView();
            _DBManagementViewModel.CloseRequest += view.HandleCloseRequest;
            view.DataContext = _DBManagementViewModel;
            bool? result = view.ShowDialog();
            if (result.HasValue && result.Value)
            {
                SourceACalServer = _DBManagementViewModel.ServerConfigSelectedItem;
            }
        }
        /// <summary>
        /// Creates a registered standalone database through the new-database dialog owned by this
        /// window. On success DBList is reread from the configuration and the new entry is found by
        /// the ID the dialog left in vm.DBI; TargetStandaloneDb becomes null if the reread list
        /// lacks that ID.
        /// </summary>
        private void NewTargetStandaloneDatabase()
        {
            DBManagerViewModel dbManagerVM = new DBManagerViewModel(true, true);
            NewDBSettingViewModel vm = new NewDBSettingViewModel(new DBModelInstance(), dbManagerVM, true, true, null);
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_NewDBSettingView", vm, this.MyViewWindow);
            if (result.HasValue && result.Value)
            {
                DBList = ACalStandaloneDbService.ReadDbConfigs(Cal2FileSystem.Instance.DBManagerTotalConfigure);
                TargetStandaloneDb = DBList.FirstOrDefault(t => t.ID == vm.DBI.ID);
            }
        }

        /// <summary>
        /// Aborts the worker thread, which raises ThreadAbortException inside RunSyncTool so its
        /// finally block still resets progress and IsWorking. Any exception thrown by Abort itself
        /// is ignored.
        /// </summary>
        private void Abort()
        {
            if (syncThread != null)
            {
                try
                {
                    syncThread.Abort();
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// The most recent worker thread started by Start; it is kept after the run ends, so Abort
        /// can be called on a thread that has already finished.
        /// </summary>
        private Thread syncThread;

        /// <summary>
        /// Runs RunSyncTool on a background thread so the UI stays responsive and an unfinished run
        /// does not keep the process alive. The thread gets the UI language before it starts, so
        /// texts it formats match the UI. Archiving asks first with No as the default answer, and
        /// any answer other than Yes stops here.
        /// </summary>
        private void Start()
        {
            if (IsWorking)
            {
                return;
            }
            if (IsArchiveMode)
            {
                MessageBoxResult _MessageBoxResult = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_BUTTON_MIGRATE"), LanguageHelper.Instance.GetString("LANG_COMMON_OPT_QUESTION_MOVEMSG"), MessageBoxResult.No);
                if (_MessageBoxResult != MessageBoxResult.Yes)
                {
                    return;
                }
            }
            syncThread = new Thread(new ThreadStart(RunSyncTool));
            syncThread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(syncThread);
            syncThread.Start();
        }

        /// <summary>
        /// Backs OK's can-execute test. The run is refused while working, with no selected data
        /// category, or with no checked UUT type; after that each mode checks its own endpoints.
        /// Registered databases must pass IsValid, source files must exist, and target files need
        /// only a non-empty path because RunSyncTool creates them when missing.
        /// </summary>
        private bool ValidInput()
        {
            if (IsWorking)
                return false;

            if (!IsArchiveMode)
            {
                if (!IsMigratingBusinessData && !IsMigratingSystemProfile && !IsMigratingDUTs && !IsMigratingReferences && !IsMigratingLogData)
                    return false;
            }
            else
            {
                if (!IsArchiveDUTs && !IsArchiveBusinessData)
                    return false;
            }
            List<string> UUTTypeIDList = new List<string>();
            UUTTypeTreeViewHelper.GetIsCheckedUUTTypeIDList(UUTTypeNodeList, UUTTypeIDList);
            if (UUTTypeIDList.Count == 0)
                return false;
            if (IsStandaloneDb2ACalServerMode)
            {
                bool sourceDB = true;
                if (IsDabaseMode_Source)
                {
                    sourceDB = SourceStandaloneDb != null && SourceStandaloneDb.IsValid();
                }
                else
                {
                    sourceDB = !string.IsNullOrEmpty(SourceStandaloneDbPath) && File.Exists(SourceStandaloneDbPath);
                }
                return sourceDB && ACalServer != null;
            }
            else if (IsServer2ServerMode)
            {
                // Server-to-server also rejects two configurations that ValidSameDatabase finds to
                // be the same database.
                return SourceACalServer != null && ACalServer != null && !ValidSameDatabase(SourceACalServer, ACalServer);
            }
            else if (IsACalServer2StandaloneDbMode)
            {
                bool targetDB = true;
                if (IsDabaseMode_Target)
                {
                    targetDB = TargetStandaloneDb != null && TargetStandaloneDb.IsValid();
                }
                else
                {
                    targetDB = !string.IsNullOrEmpty(TargetStandaloneDbPath);
                }
                return SourceACalServer != null && targetDB;
            }
            else if (IsStandaloneDb2StandaloneDbMode)
            {
                bool sourceDB = true;
                if (IsDabaseMode_Source)
                {
                    sourceDB = SourceStandaloneDb != null && SourceStandaloneDb.IsValid();
                }
                else
                {
                    sourceDB = !string.IsNullOrEmpty(SourceStandaloneDbPath) && File.Exists(SourceStandaloneDbPath);
                }
                bool targetDB = true;
                if (IsDabaseMode_Target)
                {
                    targetDB = TargetStandaloneDb != null && TargetStandaloneDb.IsValid();
                }
                else
                {
                    targetDB = !string.IsNullOrEmpty(TargetStandaloneDbPath);
                }
                // With both sides in database mode the two IDs must differ; with both sides as
                // files the two path strings must differ. Mixed pairs need only valid endpoints.
                if (IsDabaseMode_Source && IsDabaseMode_Target)
                {
                    return sourceDB && targetDB && SourceStandaloneDb.ID != TargetStandaloneDb.ID;
                }
                else if (IsDabaseMode_Source && IsDBFileMode_Target)
                {
                    return sourceDB && targetDB;
                }
                else if (IsDBFileMode_Source && IsDabaseMode_Target)
                {
                    return sourceDB && targetDB;
                }
                else if (IsDBFileMode_Source && IsDBFileMode_Target)
                {
                    return sourceDB && targetDB && SourceStandaloneDbPath != TargetStandaloneDbPath;
                }
                else
                    return SourceStandaloneDb != null && SourceStandaloneDb.IsValid() && TargetStandaloneDb != null && TargetStandaloneDb.IsValid() 
                        && SourceStandaloneDb.ID != TargetStandaloneDb.ID;
            }
            // Reached only when no mode flag is set.
            return false;
        }

        private bool ValidSameDatabase(ServerConfiguration sourceServer, ServerConfiguration targerServer)
        {
            bool same = true;
            if (sourceServer.DbServer != targerServer.DbServer)
            {
                System.Net.IPHostEntry localhost = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
                // The DNS lookup runs only when the two server strings differ; equal strings go
                // straight to the port check.
                System.Net.IPAddress localIP = localhost.AddressList.FirstOrDefault(q => q.AddressFamily == AddressFamily.InterNetwork);
                string source = sourceServer.DbServer;
                string target = targerServer.DbServer;
                if (source.Contains("\\"))
                    source = source.Split('\\')[0];
                if (target.Contains("\\"))
                    target = target.Split('\\')[0];
                if (source.ToLower() == "localhost" || source == "127.0.0.1")
                    source = localIP.ToString();
                if (target.ToLower() == "localhost" || target == "127.0.0.1")
                    target = localIP.ToString();
                same = (source == target);
            }
            if (same)
                same = sourceServer.Port == targerServer.Port;
            if (same)
                same = sourceServer.DbSystemType == targerServer.DbSystemType;
            if (same)
                same = sourceServer.Database == targerServer.Database;
            return same;
        }

        /// <summary>
        /// Asks for confirmation. On OK or Yes it aborts a running worker, marks the cancel so
        /// OnClosingWindow skips its own prompt, and requests a close with a false result.
        /// Declining leaves both the window and the run as they are.
        /// </summary>
        private void Cancel()
        {
            MessageBoxResult result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_ACALDBMIGRATION_CANCEL"));
            if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
            {
                if (IsWorking)
                    Abort();
                isClickCancel = true;
                this.RaiseCloseRequest(false);
            }

        }

        /// <summary>
        /// Runs on the worker thread started by Start. It first turns the active mode into a source
        /// and a target connection string plus local flags, checking that each side opens and
        /// reading its database version; a failure shows a message through DispatcherInvoke and
        /// returns. It then runs the sync tool, repacks a file target and reports. The finally
        /// block always clears progress, resets IsWorking and, when userCloseFlag is set, closes
        /// the window with a true result.
        /// </summary>
        private void RunSyncTool()
        {
            int sourceDbVersion;
            int targetDbVersion;
            // The checked and unchecked UUT type lists are read once here, so changes to the tree
            // during the run have no effect on it.
            List<string> UUTTypeIDList = new List<string>();
            List<string> unUUTTypeIDList = new List<string>();
            UUTTypeTreeViewHelper.GetIsCheckedUUTTypeIDList(UUTTypeNodeList, UUTTypeIDList);
            UUTTypeTreeViewHelper.GetIsUnCheckedUUTTypeIDList(UUTTypeNodeList, unUUTTypeIDList);
            // Set before the try block so the finally block always resets it; the commands stay
            // disabled for the whole run.
            IsWorking = true;
            string SourceDbConnectString = "";
            string TargetDbConnectString = "";
            bool sourceIsLocalDb = false;
            bool targetIsLocalDb = false;
            PropertyObserver<ACalDataSyncTool> syncToolPropertyObserver = null;
            try
            {
                string action = LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_SYNCTOOL_CHECKINGSERVERSTATE");
                ProgressText = string.Format("{0}...", action);
                if (IsStandaloneDb2ACalServerMode)
                {
                    sourceIsLocalDb = true;
                    targetIsLocalDb = false;
                    // When both Dabase flags are set, the registered source's SQLite file is
                    // opened in place. Otherwise the source file must still exist, and GetSourceDB
                    // copies or extracts it into the temporary SourceDB folder.
                    if (IsDabaseMode_Source && IsDabaseMode_Target)
                    {
                        SourceDbConnectString = string.Format("Data Source={0}", Path.Combine(SourceStandaloneDb.Path, Cal2FileSystem.Instance.StandaloneDbFileName));
                    }
                    else
                    {
                        if (!File.Exists(SourceStandaloneDbPath))
                        {
                            base.DispatcherInvoke(delegate ()
                            {
                                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TOOLBOX_DUTTOOL_FILENOTEXIST");
                            });
                            return;
                        }
                        SourceDbConnectString = GetSourceDB(SourceStandaloneDbPath);
                    }
                    // The context only supplies a connection of the right type. OpenConnection
                    // returning false means the file could not be opened, and the run then stops.
                    using (Cal2.DataAccess.Cal2Context sourceDBContext = new Cal2.DataAccess.Cal2Context("ACalStandalone")) 
                    {
                        sourceDBContext.Database.Connection.ConnectionString = SourceDbConnectString;
                        if (!ACalStandaloneDbService.Instance.OpenConnection(sourceDBContext.Database.Connection))
                        {
                            return;
                        }
                        sourceDbVersion = ACalStandaloneDbService.Instance.GetDBVersion();
                    }
                    // A failed version read or a version of 0 counts as an unreachable server.
                    if (!ServerInfoDAO.GetDbVersion(ACalServer, out targetDbVersion) || targetDbVersion == 0)
                    {
                        base.DispatcherInvoke(delegate()
                        {
                            ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TOOLBOX_SYNCTOOL_DISCONNECTACALDB");
                        });
                        return;
                    }
                    TargetDbConnectString = ACalServer.ConnectionString;
                }
                else if (IsServer2ServerMode)
                {
                    // Both servers must answer with a non-zero version before their connection
                    // strings are used.
                    if (!ServerInfoDAO.GetDbVersion(SourceACalServer, out sourceDbVersion) || sourceDbVersion == 0)
                    {
                        base.DispatcherInvoke(delegate()
                        {
                            ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TOOLBOX_SYNCTOOL_DISCONNECTACALDB");
                        });
                        return;
                    }
                    if (!ServerInfoDAO.GetDbVersion(ACalServer, out targetDbVersion) || targetDbVersion == 0)
                    {
                        base.DispatcherInvoke(delegate ()
                        {
                            ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TOOLBOX_SYNCTOOL_DISCONNECTACALDB");
                        });
                        return;
                    }
                    sourceIsLocalDb = false;
                    targetIsLocalDb = false;
                    SourceDbConnectString = SourceACalServer.ConnectionString;
                    TargetDbConnectString = ACalServer.ConnectionString;
                }
                else if (IsACalServer2StandaloneDbMode)
                {
                    sourceIsLocalDb = false;
                    targetIsLocalDb = true;
                    // The same choice as for the source, in the other direction: with both Dabase
                    // flags the registered target opens in place; otherwise a missing target file
                    // is first created from the factory templates by CreateTargetDB, and
                    // GetTargetDB extracts it into TargetDB.
                    if (IsDabaseMode_Source && IsDabaseMode_Target)
                    {
                        TargetDbConnectString = string.Format("Data Source={0}", Path.Combine(TargetStandaloneDb.Path, Cal2FileSystem.Instance.StandaloneDbFileName));
                    }
                    else
                    {
                        if (!File.Exists(TargetStandaloneDbPath))
                        {
                            // An empty result from CreateTargetDB is reported as a missing file.
                            if (string.IsNullOrEmpty(CreateTargetDB(TargetStandaloneDbPath)))
                            {
                                base.DispatcherInvoke(delegate ()
                                {
                                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TOOLBOX_DUTTOOL_FILENOTEXIST");
                                });
                                return;
                            }
                        }
                        TargetDbConnectString = GetTargetDB(TargetStandaloneDbPath);
                    }
                    // The target is opened and its version read before the source server is
                    // queried.
                    using (Cal2.DataAccess.Cal2Context targetDBContext = new Cal2.DataAccess.Cal2Context("ACalStandalone"))
                    {
                        targetDBContext.Database.Connection.ConnectionString = TargetDbConnectString;
                        if (!ACalStandaloneDbService.Instance.OpenConnection(targetDBContext.Database.Connection))
                        {
                            return;
                        }
                        targetDbVersion =  ACalStandaloneDbService.Instance.GetDBVersion();
                    }
                    if (!ServerInfoDAO.GetDbVersion(SourceACalServer, out sourceDbVersion) || sourceDbVersion == 0)
                    {
                        base.DispatcherInvoke(delegate()
                        {
                            ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TOOLBOX_SYNCTOOL_DISCONNECTACALDB");
                        });
                        return;
                    }
                    SourceDbConnectString = SourceACalServer.ConnectionString;
                }
                else if (IsStandaloneDb2StandaloneDbMode)
                {
                    sourceIsLocalDb = true;
                    targetIsLocalDb = true;
                    
                    // Temporary working folders for file endpoints. sourceFile and targetFile
                    // track the SQLite file actually used on each side, so that file can be
                    // upgraded before its version is read.
                    string sourceDBFolder = Cal2FileSystem.Instance.DBTempDeCompressFolder + "\\SourceDB";
                    string targetDBFolder = Cal2FileSystem.Instance.DBTempDeCompressFolder + "\\TargetDB";
                    string sourceFile = string.Empty;
                    string targetFile = string.Empty;
                    if (IsDabaseMode_Source && IsDabaseMode_Target)
                    {
                        sourceFile = Path.Combine(SourceStandaloneDb.Path, Cal2FileSystem.Instance.StandaloneDbFileName);
                        SourceDbConnectString = string.Format("Data Source={0}", sourceFile);
                        targetFile = Path.Combine(TargetStandaloneDb.Path, Cal2FileSystem.Instance.StandaloneDbFileName);
                        TargetDbConnectString = string.Format("Data Source={0}", targetFile);
                    }
                    else if (IsDabaseMode_Source && IsDBFileMode_Target)
                    {
                        if (!File.Exists(TargetStandaloneDbPath))
                        {
                            if (string.IsNullOrEmpty(CreateTargetDB(TargetStandaloneDbPath)))
                            {
                                base.DispatcherInvoke(delegate ()
                                {
                                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TOOLBOX_DUTTOOL_FILENOTEXIST");
                                });
                                return;
                            }
                        }
                        // The created or existing target archive is extracted into TargetDB, and
                        // that extracted file is the one that gets upgraded and written.
                        sourceFile = Path.Combine(SourceStandaloneDb.Path, Cal2FileSystem.Instance.StandaloneDbFileName);
                        SourceDbConnectString = string.Format("Data Source={0}", sourceFile);
                        targetFile = Path.Combine(targetDBFolder, Cal2FileSystem.Instance.StandaloneDbFileName);
                        TargetDbConnectString = GetTargetDB(TargetStandaloneDbPath);
                    }
                    else if (IsDBFileMode_Source && IsDabaseMode_Target)
                    {
                        if (!File.Exists(SourceStandaloneDbPath))
                        {
                            base.DispatcherInvoke(delegate()
                            {
                                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TOOLBOX_DUTTOOL_FILENOTEXIST");
                            });
                            return;
                        }
                        sourceFile = Path.Combine(sourceDBFolder, Cal2FileSystem.Instance.StandaloneDbFileName);
                        SourceDbConnectString = GetSourceDB(SourceStandaloneDbPath);
                        targetFile = Path.Combine(TargetStandaloneDb.Path, Cal2FileSystem.Instance.StandaloneDbFileName);
                        TargetDbConnectString = string.Format("Data Source={0}", targetFile);
                    }
                    else if (IsDBFileMode_Source && IsDBFileMode_Target)
                    {
                        // The source must exist, and a missing target is created; the
                        // short-circuit means creation is attempted only when the target file is
                        // absent.
                        if (!File.Exists(SourceStandaloneDbPath) || (!File.Exists(TargetStandaloneDbPath) && string.IsNullOrEmpty(CreateTargetDB(TargetStandaloneDbPath))))
                        {
                            base.DispatcherInvoke(delegate ()
                            {
                                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TOOLBOX_DUTTOOL_FILENOTEXIST");
                            });
                            return;
                        }
                        // GetSourceDB runs before GetTargetDB because it deletes the whole
                        // temporary folder, TargetDB included; in the reverse order the extracted
                        // target would be lost.
                        sourceFile = Path.Combine(sourceDBFolder, Cal2FileSystem.Instance.StandaloneDbFileName);
                        SourceDbConnectString = GetSourceDB(SourceStandaloneDbPath);
                        targetFile = Path.Combine(targetDBFolder, Cal2FileSystem.Instance.StandaloneDbFileName);
                        TargetDbConnectString = GetTargetDB(TargetStandaloneDbPath);
                    }
                    // Both files are upgraded with UpdateDatabaseFile before their versions are
                    // read, so the comparison below sees the versions after upgrade.
                    if (!ACalStandaloneDbService.UpdateDatabaseFile(sourceFile))
                    {
                        base.DispatcherInvoke(delegate()
                        {
                            ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_UPGRADE_SCRIPTS_FAIL") + Environment.NewLine + SourceDbConnectString);
                        });
                        return;
                    }
                    using (Cal2.DataAccess.Cal2Context sourceDBContext = new Cal2.DataAccess.Cal2Context("ACalStandalone"))
                    {
                        sourceDBContext.Database.Connection.ConnectionString = SourceDbConnectString;
                        if (!ACalStandaloneDbService.Instance.OpenConnection(sourceDBContext.Database.Connection))
                        {
                            return;
                        }
                        sourceDbVersion = ACalStandaloneDbService.Instance.GetDBVersion();
                    }
                    if (!ACalStandaloneDbService.UpdateDatabaseFile(targetFile))
                    {
                        base.DispatcherInvoke(delegate()
                        {
                            ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_UPGRADE_SCRIPTS_FAIL") + Environment.NewLine + TargetDbConnectString);
                        });
                        return;
                    }
                    using (Cal2.DataAccess.Cal2Context targetDBContext = new Cal2.DataAccess.Cal2Context("ACalStandalone"))
                    {
                        targetDBContext.Database.Connection.ConnectionString = TargetDbConnectString;
                        if (!ACalStandaloneDbService.Instance.OpenConnection(targetDBContext.Database.Connection))
                        {
                            return;
                        }
                        targetDbVersion = ACalStandaloneDbService.Instance.GetDBVersion();
                    }
                    // Standalone-to-standalone copies only between equal versions. Example: a
                    // source at 12 and a target at 11 stop the run with a message naming both
                    // numbers.
                    if (sourceDbVersion != targetDbVersion)
                    {
                        base.DispatcherInvoke(delegate()
                        {
                            ACalMessageBox.ShowInfo(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_ACALDBMIGRATION_NOMATCHDBVERSION"), sourceDbVersion, targetDbVersion));
                        });
                        return;
                    }
                }
                else
                {
                    // No mode flag set, so there is nothing to run.
                    return;
                }
                // Catches an empty string from any branch, such as GetSourceDB or GetTargetDB
                // returning empty for an extension other than .sl3 or .aedb.
                if (string.IsNullOrEmpty(SourceDbConnectString) || string.IsNullOrEmpty(TargetDbConnectString))
                {
                    base.DispatcherInvoke(delegate()
                    {
                        ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_SYNCTOOL_DISCONNECTACALDB"));
                    });
                    userCloseFlag = false;
                    return;
                }
                // Both server configurations are attached in every mode, holding whatever the two
                // properties hold at this point.
                SyncTool = new ACalDataSyncTool(SourceDbConnectString, TargetDbConnectString, sourceIsLocalDb, targetIsLocalDb)
                {
                    SourceDbConfiguration = SourceACalServer,
                    TargetDbConfiguration = ACalServer
                };
                // The observer rewrites ProgressText whenever CurrentItem changes, pairing it with
                // the current child item name. It is disposed in the finally block so it stops
                // listening once the run ends.
                syncToolPropertyObserver = new PropertyObserver<ACalDataSyncTool>(SyncTool);
                syncToolPropertyObserver.RegisterHandler(t => t.CurrentItem, (ACalDataSyncTool syncTool) =>
                {
                    ProgressText = string.Format("{0} : {1}", SyncTool.CurrentItem, SyncTool.CurrntChildItemName);
                });
                // Checked IDs are parsed to integers; a non-numeric ID throws FormatException,
                // which the catch block below logs and shows.
                List<int> nUUTTypeIDs = new List<int>();
                UUTTypeIDList.All(t =>
                {
                    nUUTTypeIDs.Add(int.Parse(t));
                    return true;
                });
                bool result = true;
                // Archive returns a success flag that gates the steps below. The end date moves to
                // midnight of the next day, so an end of 14:30 on a given day covers everything
                // through that day. The last argument is true only when no UUT type is unchecked.
                if (IsArchiveMode)
                {
                    result = SyncTool.Archive(IsInterralMode, this.IsArchiveBusinessData, false, false, this.IsArchiveDUTs, false, this.IsEnableDateRange, this.DateOfStartTime, this.DateOfEndTime.AddDays(1).Date, nUUTTypeIDs, unUUTTypeIDList.Count == 0);
                }
                else
                {
                    SyncTool.Migrate(IsInterralMode, this.IsMigratingBusinessData, this.IsMigratingSystemProfile, this.IsMigratingReferences, this.IsMigratingDUTs, this.IsMigratingLogData, this.IsEnableDateRange, this.DateOfStartTime, this.DateOfEndTime.AddDays(1).Date, nUUTTypeIDs, unUUTTypeIDList.Count == 0);
                }
                // Runs pending finalizers so objects awaiting finalization, such as connections
                // not yet released, are finalized before the files below are zipped or deleted.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                // A failed archive returns here, leaving the temporary folders and userCloseFlag
                // as they are.
                if (false == result)
                {
                    return;
                }
                // Removes the extracted working copy of a file source.
                if (IsDBFileMode_Source)
                {
                    string sourceDBFolder = Cal2FileSystem.Instance.DBTempDeCompressFolder + "\\SourceDB";
                    if (Directory.Exists(sourceDBFolder))
                    {
                        Directory.Delete(sourceDBFolder, true);
                    }
                }
                // Repacks a file target. The working TargetDB folder is copied into an emptied
                // TargetTemp folder, that copy is zipped over the target path, the folder holding
                // the target is opened in the shell, and both temporary folders are deleted.
                if (IsDBFileMode_Target)
                {
                    string targetDBFolder = Cal2FileSystem.Instance.DBTempDeCompressFolder + "\\TargetDB";
                    string targetTempFolder = Cal2FileSystem.Instance.DBTempDeCompressFolder + "\\TargetTemp";
                    if (!Directory.Exists(targetDBFolder))
                    {
                        Directory.CreateDirectory(targetDBFolder);
                    }
                    // CopyFolder does not overwrite existing files, so TargetTemp is always
                    // recreated empty before the copy.
                    if (!Directory.Exists(targetTempFolder))
                    {
                        Directory.CreateDirectory(targetTempFolder);
                    }
                    else
                    {
                        Directory.Delete(targetTempFolder, true);
                        Directory.CreateDirectory(targetTempFolder);
                    }
                    this.CopyFolder(targetDBFolder, targetTempFolder);
                    ZipHelper.ZipFileDirectory(targetTempFolder, TargetStandaloneDbPath);
                    Process.Start(Path.GetDirectoryName(TargetStandaloneDbPath));
                    if (Directory.Exists(targetDBFolder))
                    {
                        Directory.Delete(targetDBFolder, true);
                    }
                    if (Directory.Exists(targetTempFolder))
                    {
                        Directory.Delete(targetTempFolder, true);
                    }
                }

                // After a date-range run the user chooses: Yes keeps the window open for another
                // run, and any other answer closes it. Without a range a completion message is
                // shown and the window closes.
                if (IsEnableDateRange)
                {
                    base.DispatcherInvoke(delegate ()
                    {
                        MessageBoxResult messageBoxResult = ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TOOLBOX_ACALDBMIGRATION_FINISHQUESTION");
                        if (messageBoxResult == MessageBoxResult.Yes)
                        {
                            userCloseFlag = false;
                        }
                        else
                        {
                            userCloseFlag = true;
                        }
                    });
                }
                else
                {
                    base.DispatcherInvoke(delegate()
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TOOLBOX_ACALDBMIGRATION_FINISH");
                    });
                    userCloseFlag = true;
                }
            }
            catch (Exception exc)
            {
                Cal2Logger.Instance.Exception(exc);
                // ThreadAbortException from Abort is logged but not shown, since it comes from
                // Cancel or from closing the window; the runtime rethrows it when this block ends,
                // and the finally block still runs.
                if (exc.GetType() != typeof(ThreadAbortException))
                {
                    base.DispatcherInvoke(delegate()
                    {
                        ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), exc.Message);
                    });
                }
                // Any error keeps the window open.
                userCloseFlag = false;
            }
            finally
            {
                if (syncToolPropertyObserver != null)
                {
                    syncToolPropertyObserver.Dispose();
                }
                syncToolPropertyObserver = null;
                ProgressText = "";
                IsWorking = false;
                // Closing goes through the dispatcher because this code runs on the worker thread.
                if (userCloseFlag)
                {
                    base.DispatcherInvoke(delegate ()
                    {
                        RaiseCloseRequest(true);
                    });
                }
            }
        }

        /// <summary>
        /// 获取库连接字符串
        /// </summary>
        /// <param name="StandaloneDbPath">文件路径</param>
        /// <returns>sqlite 协议</returns>
        private string GetSourceDB(string StandaloneDbPath)
        {
            // Returns a "Data Source=" string for a working copy in the temporary SourceDB folder:
            // an .sl3 file is copied under the standard database file name, and an .aedb archive
            // is extracted there. The whole temporary folder is deleted first, including any
            // TargetDB. Any other extension returns an empty string, and the match is exact, so
            // upper-case extensions fall into that case too.
            string extension = Path.GetExtension(StandaloneDbPath);
            string sourceFolder = Cal2FileSystem.Instance.DBTempDeCompressFolder + "\\SourceDB";
            if (Directory.Exists(Cal2FileSystem.Instance.DBTempDeCompressFolder))
            {
                Directory.Delete(Cal2FileSystem.Instance.DBTempDeCompressFolder, true);
            }
            Directory.CreateDirectory(sourceFolder);
            switch (extension)
            {
                case ".sl3":
                    File.Copy(StandaloneDbPath, Path.Combine(sourceFolder, Cal2FileSystem.Instance.StandaloneDbFileName), true);
                    string source = Path.Combine(sourceFolder, Cal2FileSystem.Instance.StandaloneDbFileName);
                    return string.Format("Data Source={0}", source);
                case ".aedb":
                    ZipHelper _ZipHelper = new ZipHelper();
                    _ZipHelper.UnZip(SourceStandaloneDbPath, sourceFolder, string.Empty, true);
                    string writable = Path.Combine(sourceFolder, Cal2FileSystem.Instance.StandaloneDbFileName);
                    return string.Format("Data Source={0}", writable);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 获取库连接字符串
        /// </summary>
        /// <param name="StandaloneDbPath">文件路径</param>
        /// <returns>sqlite 协议</returns>
        private string GetTargetDB(string StandaloneDbPath)
        {
            // Works like GetSourceDB for the TargetDB folder, but only that subfolder is cleared,
            // so a source extracted earlier stays in place.
            string extension = Path.GetExtension(StandaloneDbPath);
            string targetFolder = Cal2FileSystem.Instance.DBTempDeCompressFolder + "\\TargetDB";
            if (Directory.Exists(targetFolder))
            {
                Directory.Delete(targetFolder, true);
            }
            Directory.CreateDirectory(targetFolder);
            switch (extension)
            {
                case ".sl3":
                    File.Copy(StandaloneDbPath, Path.Combine(targetFolder, Cal2FileSystem.Instance.StandaloneDbFileName), true);
                    string source = Path.Combine(targetFolder, Cal2FileSystem.Instance.StandaloneDbFileName);
                    return string.Format("Data Source={0}", source);
                case ".aedb":
                    ZipHelper _ZipHelper = new ZipHelper();
                    _ZipHelper.UnZip(TargetStandaloneDbPath, targetFolder, string.Empty, true);
                    string writable = Path.Combine(targetFolder, Cal2FileSystem.Instance.StandaloneDbFileName);
                    return string.Format("Data Source={0}", writable);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 创建目标数据库
        /// </summary>
        private string CreateTargetDB(string StandaloneDbPath)
        {
            // Builds a new .aedb file at StandaloneDbPath from the factory database and log
            // templates. Both are copied into an emptied TargetDB folder, upgraded, status-checked
            // through a metadata record, then zipped to the path. The returned "Data Source="
            // string points into TargetDB, which the finally block deletes; callers only test it
            // for emptiness and reopen the archive with GetTargetDB. An upgrade failure or any
            // exception returns an empty string.
            string fileName = System.IO.Path.GetFileNameWithoutExtension(StandaloneDbPath);
            DBModelInstance DBI = new DBModelInstance()
            {
                ID = Guid.NewGuid().ToString("N"),
                Name = fileName,
                Path = Cal2FileSystem.Instance.DBTempDeCompressFolder,
                AutoBackCycleNumber = 30,
                IsAutoBackUp = BoolStr.BoolStrList.First(),
                AutoBackCycleUnit = BackUpUnit.BackUpUnitList.First(),
                CreateTime = DateTime.UtcNow,
                LastLogInTime = DateTime.UtcNow,
            };
            // The JSON round trip yields a separate DBModelInstance with the same values, and that
            // copy is the one whose status is checked.
            string json = JsonConvert.SerializeObject(DBI);
            DBModelInstance CheckDBI = JsonConvert.DeserializeObject<DBModelInstance>(json);
            string targetFolder = Cal2FileSystem.Instance.DBTempDeCompressFolder + "\\TargetDB";
            string targetDB = Path.Combine(targetFolder, Cal2FileSystem.Instance.StandaloneDbFileName);
            string targetSystemProfileDB = Path.Combine(targetFolder, Cal2FileSystem.Instance.StandaloneLogFileName);
            if (Directory.Exists(targetFolder))
                Directory.Delete(targetFolder, true);
            Directory.CreateDirectory(targetFolder);
            try
            {
                // Neither copy overwrites, which holds because the folder was recreated empty just
                // above.
                File.Copy(Cal2FileSystem.Instance.FACTORY_DATABASE_PATH, targetDB, false);
                File.Copy(Cal2FileSystem.Instance.FACTORY_LOGDATABASE_PATH, targetSystemProfileDB, false);
                if (!ACalStandaloneDbService.UpdateDatabaseFile(targetDB))
                {
                    ACalMessageBox.ShowResxError("LANG_MODULE_SQLITEDB_UPGRADE_SCRIPTS_FAIL");
                    return string.Empty;
                }
                CheckDBI.CheckDbStatus();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                ZipHelper.ZipFileDirectory(targetFolder, StandaloneDbPath);
                return string.Format("Data Source={0}", targetDB);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return string.Empty;
            }
            finally
            {
                if (Directory.Exists(targetFolder))
                    Directory.Delete(targetFolder, true);
            }
        }

        /// <summary>
        /// Handles the window's closing event. After a confirmed Cancel it does nothing. Otherwise,
        /// while a run is active, it asks whether to stop: OK or Yes aborts the worker and lets the
        /// window close, and any other answer cancels the close. When idle, the window closes
        /// without asking.
        /// </summary>
        private void OnClosingWindow(CancelEventArgs e)
        {
            if (isClickCancel)
                return;
            if (IsWorking)
            {
                MessageBoxResult result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_ACALDBMIGRATION_CANCEL"));
                if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                {
                    Abort();
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

        private void OpenUUTTypesMenu()
        {
            IsOpenUUTTypes = !IsOpenUUTTypes;
        }

        /// <summary>
        /// 复制文件夹及文件
        /// </summary>
        /// <param name="sourceFolder">源文件夹</param>
        /// <param name="destFolder">目标文件夹</param>
        /// <returns>1 为成功,0 或异常为失败</returns>
        public int CopyFolder(string sourceFolder, string destFolder)
        {
            // Copies the contents of sourceFolder into destFolder recursively, creating folders as
            // needed. File.Copy does not overwrite, so an existing file throws; any exception
            // stops the copy at this level and returns 0, leaving what was already copied in
            // place.
            try
            {
                //如果目标路径不存在,则创建目标路径
                if (!Directory.Exists(destFolder))
                {
                    Directory.CreateDirectory(destFolder);
                }
                //得到源目录的文件列表,该里面是包含文件以及目录路径的一个数组
                string[] files = Directory.GetFiles(sourceFolder);
                //foreach循环遍历出源文件夹中的所有文件
                foreach (string file in files)
                {
                    string name = Path.GetFileName(file);
                    string dest = Path.Combine(destFolder, name);
                    File.Copy(file, dest);//复制文件
                }
                //得到源文件夹中的所有文件夹的列表
                string[] folders = Directory.GetDirectories(sourceFolder);
                //遍历所有文件夹
                foreach (string folder in folders)
                {
                    string name = Path.GetFileName(folder);
                    string dest = Path.Combine(destFolder, name);
                    // Each subfolder recurses into its matching path under destFolder. A failure
                    // inside returns 0 at that level, which this level does not check, so copying
                    // carries on with the next subfolder.
                    CopyFolder(folder, dest);//关键之处!!递归复制文件夹中的文件和文件夹
                }
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Unlike CopyFolder, this places the copy inside a subfolder of destFolder named after
        /// sourceFolder. Example: copying folder a, which holds b with x.txt, into out gives
        /// out\a\b\x.txt. Each subfolder is created, even when empty, then recursed with the new
        /// parent folder, and the recursive call appends the subfolder's own name.
        /// </summary>
        public int CopyFolderDirect(string sourceFolder, string destFolder)
        {
            try
            {
                string folderName = Path.GetFileName(sourceFolder);
                string dest = Path.Combine(destFolder, folderName);
                //得到源目录的文件列表,该里面是包含文件以及目录路径的一个数组
                string[] files = Directory.GetFileSystemEntries(sourceFolder);
                //foreach循环遍历出源文件夹中的所有文件
                foreach (string element in files)
                {
                    //如果当前元素为文件夹
                    if (Directory.Exists(element))
                    {
                        string copyTo = Path.Combine(dest, Path.GetFileName(element));
                        //如果目标路径不存在,则创建目标路径
                        if (!Directory.Exists(copyTo))
                        {
                            Directory.CreateDirectory(copyTo);
                        }
                        CopyFolderDirect(element, dest);
                    }
                    else
                    {
                        string destFile = Path.Combine(dest, Path.GetFileName(element));
                        if (!Directory.Exists(dest))
                        {
                            Directory.CreateDirectory(dest);
                        }
                        // File.Copy without overwrite: a file already at the destination makes the
                        // method return 0.
                        File.Copy(element, destFile);
                    }
                }
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
