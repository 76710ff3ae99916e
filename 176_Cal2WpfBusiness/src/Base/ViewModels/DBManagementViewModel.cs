/*
 * Manages a list of named server configurations, each pairing an application-server URI with
 * database connection details, for a dialog that can edit, test, set as the login server, or pick
 * one. The list is read from the management INI file, and the login entry lives in a separate DB
 * config file. Selecting an item copies it into ServerConfig, the editable copy bound to the form,
 * and SaveConfigServer writes it back and rereads the whole list. The test commands probe the
 * server, may offer to start a local service executable and retry once, and otherwise offer a help
 * file. The session list is gathered on a background thread, and its dialog is shown on the UI
 * thread through the window's Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.Device.Interfaces;
using Cal2.Dongles.Client.Interfaces;
using Cal2.ServiceRef;
using Cal2.ServiceRef.BaseServiceReference;
using Cal2.ServiceRef.DongleServiceReference;
using Cal2.Util;
using Cal2.Util.Broadcast;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Business.Views;
using Cal2.Wpf.ModuleBase;
using Localization = Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Threading;
using BroadcastLibrary;
using ClientSession = Cal2.ServiceRef.DongleServiceReference.ClientSession;
using CoreServiceResponseStatus = Cal2.ServiceRef.BaseServiceReference.CoreServiceResponseStatus;

namespace Cal2.Wpf.Business.Base.ViewModels
{
    /// <summary>
    /// DBManagementViewModel.
    /// </summary>
    public class DBManagementViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        #region Fields

        /// <summary>
        /// Filled by MEF import but can still be null, so every method that shows a view resolves
        /// it from ServiceLocator first when it is missing.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        private bool _IsShowWaitingIcon = false;
        private bool _IsShowHelp;

        /// <summary>
        /// The local server executable beside the bin folder; its existence sets
        /// IsShowManageLocalServerButton in the constructor and gates ManageLocalServer.
        /// </summary>
        string acalServerFileName = $"{Cal2FileSystem.Instance.AppBinPath}\\..\\ACalServer\\ACalServer.exe";

        /// <summary>
        /// 服务器相关
        /// </summary>
        private string _View;
        /// <summary>
        /// Editable working copy bound to the form. It is a separate object from the list items, so
        /// edits reach the list only through SaveConfigServer.
        /// </summary>
        private ServerConfiguration _ServerConfig;
        private ObservableCollection<DatabaseSystemType> _DBTypeList;

        private ObservableCollection<string> _DBNameList;
        /// <summary>
        /// Replaced as a whole by GetServerList each time the management file changes.
        /// </summary>
        private List<ServerConfiguration> _ServerConfigList;
        private ServerConfiguration _ServerConfigSelectedItem;
        /// <summary>
        /// In-memory copy of the entry in the DB config file (the login server). Delete and save
        /// match it to the selection by ServerName only.
        /// </summary>
        private ServerConfiguration _ServerConfigingLogIn;
        private BroadcastListener listener;
        #endregion Fields

        #region Properties
        public IDelegateCommand TestDbConnStringCommand { get; private set; }
        public IDelegateCommand TestAppServerCommand { get; private set; }
        public IDelegateCommand SearchAppServerCommand { get; private set; }
        public IDelegateCommand AddServerCommand { get; private set; }
        public IDelegateCommand DeleteServerCommand { get; private set; }
        public IDelegateCommand SaveConfigCommand { get; private set; }
        public IDelegateCommand OkCommand { get; private set; }
        public IDelegateCommand SetasDeflaut { get; private set; }

        public IDelegateCommand ReadDbConnStringCommand { get; private set; }

        public IDelegateCommand WriteACalServerAddrHelpCommand { get; private set; }

        public IDelegateCommand HelpCloseCommand { get; private set; }
        public IDelegateCommand ManageLocalServerCommand { get; private set; }

        /// <summary>
        /// Also set from the background thread in OpenSessionListWindow, both to clear the icon on
        /// early exits and in its catch.
        /// </summary>
        public bool IsShowWaitingIcon
        {
            get { return _IsShowWaitingIcon; }
            set { SetPropertyValue(ref _IsShowWaitingIcon, value, nameof(IsShowWaitingIcon)); }
        }
        public bool IsShowHelp
        {
            get { return _IsShowHelp; }
            set
            {
                SetPropertyValue(ref _IsShowHelp, value,nameof(IsShowHelp));
            }
        }
        /// <summary>
        /// Fixed view key assigned in the constructor and used to locate the view for this view
        /// model.
        /// </summary>
        public string View
        {
            get {
                return this._View;
            }
        }

        public IDelegateCommand OpenSessionListWindowCommand { get; private set; }

        public ServerConfiguration ServerConfig
        {
            get
            {
                return this._ServerConfig;
            }
            set
            {
                SetPropertyValue(ref _ServerConfig, value, nameof(ServerConfig));
               
            }
        }

        public ObservableCollection<DatabaseSystemType> DBTypeList
        {
            get
            {
                return this._DBTypeList;
            }
            set
            {
                SetPropertyValue(ref this._DBTypeList, value, nameof(DBTypeList));
            }
        }
        public ObservableCollection<string> DBNameList
        {
            get
            {
                return this._DBNameList;
            }
            set
            {
                SetPropertyValue(ref this._DBNameList, value, nameof(DBNameList));
            }
        }

        public List<ServerConfiguration> ServerConfigList
        {
            get
            {
                return this._ServerConfigList;
            }
            set
            {
                SetPropertyValue(ref this._ServerConfigList, value, nameof(ServerConfigList));
            }
        }

        /// <summary>
        /// The setter copies the chosen item into a new ServerConfiguration, field by field, so
        /// form edits don't change the list entry; IsDefault is not copied. A null value resets
        /// ServerConfig to ServerConfiguration.Empty.
        /// </summary>
        public ServerConfiguration ServerConfigSelectedItem
        {
            get
            {
                return this._ServerConfigSelectedItem;
            }
            set
            {
                SetPropertyValue(ref this._ServerConfigSelectedItem, value, nameof(ServerConfigSelectedItem));
                if (value != null)
                {
                    this.ServerConfig = new ServerConfiguration(value.DbSystemType, value.ServerName, value.ServerUri, value.DbServer, value.Database, value.UserID, value.Password, value.Port);
                    this.ServerConfig.IsSass = value.IsSass;
                    this.ServerConfig.CustomerName = value.CustomerName;
                    this.ServerConfig.LicenseNumber = value.LicenseNumber;
                }
                else
                    this.ServerConfig = ServerConfiguration.Empty;
            }
        }
        /// <summary>
        /// The Empty placeholder counts as no selection; this also gates SelectCommand.
        /// </summary>
        public bool CanDelete
        {
            get => ServerConfigSelectedItem != null && !ServerConfigSelectedItem.IsEmpty();
        }

        /// <summary>
        /// All six text fields must be non-empty; Port and DbSystemType are not checked.
        /// </summary>
        public bool CanSave
        {
            get =>
                ServerConfig != null
                && !string.IsNullOrEmpty(ServerConfig.ServerUri)
                && !string.IsNullOrEmpty(ServerConfig.ServerName)
                && !string.IsNullOrEmpty(ServerConfig.DbServer)
                && !string.IsNullOrEmpty(ServerConfig.Database)
                && !string.IsNullOrEmpty(ServerConfig.UserID)
                && !string.IsNullOrEmpty(ServerConfig.Password);
        }
        /// <summary>
        /// Same as CanSave without ServerUri and ServerName, because the database test needs only
        /// the database fields.
        /// </summary>
        public bool CanTest => ServerConfig != null && !string.IsNullOrEmpty(ServerConfig.DbServer) && !string.IsNullOrEmpty(ServerConfig.Database) && !string.IsNullOrEmpty(ServerConfig.UserID) && !string.IsNullOrEmpty(ServerConfig.Password);

        public bool CanSetLogIn => ServerConfigSelectedItem != null && !ServerConfigSelectedItem.IsEmpty();
        /// <summary>
        /// Also gates ReadDbConnStringCommand and OpenSessionListWindowCommand, since both call the
        /// application server at ServerUri.
        /// </summary>
        public bool CanTestAppServer => ServerConfig != null && !string.IsNullOrEmpty(ServerConfig.ServerUri);

        /// <summary>
        /// 是否显示管理本机服务的按钮
        /// </summary>
        public bool IsShowManageLocalServerButton
        {
            get
            {                    
                    return this._IsShowManageLocalServerButton;                
            }
            set
            {                
                    SetPropertyValue(ref _IsShowManageLocalServerButton, value, nameof(IsShowManageLocalServerButton));                
            }
        }
        private bool _IsShowManageLocalServerButton = false;

        /// <summary>
        /// 是否显示选择数据库按钮
        /// </summary>
        public bool IsShowSelectButton
        {
            get
            {
                return this._IsShowSelectButton;
            }
            set
            {
                SetPropertyValue(ref _IsShowSelectButton, value, nameof(IsShowSelectButton));
            }
        }
        private bool _IsShowSelectButton = false;

        public IDelegateCommand SelectCommand { get; private set; }

        /// <summary>
        /// Set when a child dialog asks for a restart (Search, OpenConfig) just before this dialog
        /// closes with true; the caller reads it after the dialog returns.
        /// </summary>
        public bool IsRestart = false;

        #region Open Config
        public IDelegateCommand OpenConfigCommand { get; private set; }

        #endregion Open Config
        #endregion Properties
        #region Initialization
        /// <summary>
        /// Initializes a new instance of the DBManagementViewModel class.
        /// </summary>
        public DBManagementViewModel() : base(false,false)
        {
            // Order matters: commands first, then GetServerList. GetServerList selects an entry,
            // which fills ServerConfig, and calls SetLogIn when exactly one entry exists.
            this._View = "Cal2UI_Users_UserLoginDBManagementView";
            TestAppServerCommand = new DelegateCommand(TestAppServer, () => CanTestAppServer);
            SearchAppServerCommand = new DelegateCommand(Search);
            AddServerCommand = new DelegateCommand(AddConfigServer);
            DeleteServerCommand = new DelegateCommand(DeleteConfigServer,() => CanDelete);
            SaveConfigCommand = new DelegateCommand(SaveConfigServer,() => CanSave);
            TestDbConnStringCommand = new DelegateCommand(TestConfigServer, () => CanTest);
            SetasDeflaut = new DelegateCommand(SetLogIn, () => CanSetLogIn);
            OkCommand = new DelegateCommand(OkConfigServer);
            ReadDbConnStringCommand = new DelegateCommand(ReadDbConnString, () => CanTestAppServer);
            WriteACalServerAddrHelpCommand = new DelegateCommand(WriteACalServerAddrHelp);
            HelpCloseCommand = new DelegateCommand(CloseHelpPanel);
            ManageLocalServerCommand = new DelegateCommand(ManageLocalServer);
            SelectCommand = new DelegateCommand(SelectServer,() => CanDelete);
            OpenSessionListWindowCommand = new DelegateCommand(OpenSessionListWindow, () => CanTestAppServer);

            OpenConfigCommand = new DelegateCommand(OpenConfig);

            if (File.Exists(acalServerFileName))
            {
                IsShowManageLocalServerButton = true;
            }
            this.GetServerList();
            // Only these two database types are offered in the form.
            this.DBTypeList = new ObservableCollection<DatabaseSystemType> { DatabaseSystemType.MSSQLServer, DatabaseSystemType.MySQL };
        }
        /// <summary>
        /// Runs the full parameterless constructor first, so the list is already loaded before the
        /// select button is shown.
        /// </summary>
        public DBManagementViewModel(bool showSelect) : this()
        {
            this.IsShowSelectButton = showSelect;
        }
        #endregion Initialization

        #region Service Management
        /// <summary>
        /// 增加新服务器配置方法
        /// </summary>
        private void AddConfigServer()
        {
            // Setting null makes the property setter assign ServerConfiguration.Empty to
            // ServerConfig. This clears the form, and SaveConfigServer then treats the entry as
            // new.
            this.ServerConfigSelectedItem = null;
        }
        /// <summary>
        /// 删除配置服务器方法
        /// </summary>
        /// 
        private void DeleteConfigServer()
        {
            if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_TODELETESERVER")) == MessageBoxResult.Yes)
            {
                // If the entry being deleted is the login server, the DB config file entry is
                // removed and Cal2Context reloads from that file before the management entry goes.
                if (_ServerConfigingLogIn != null && this.ServerConfigSelectedItem.ServerName == _ServerConfigingLogIn.ServerName)
                {
                    ServerConfigurationManager.DeleteServerConfigurationFromDBConfigFile();
                    Cal2Context.ServerConfiguration = ServerConfigurationManager.GetServerConfigurationFromDBConfigFile();
                }
                ServerConfigurationManager.DeleteServerConfigurationFromDBManagementFile(ServerConfigSelectedItem.ServerName);
                // Rereading the list also reselects an entry: the login server if it still exists,
                // otherwise the first one.
                this.GetServerList();
            }
        }
        /// <summary>
        /// 保存服务器配置方法
        /// </summary>
        /// 
        private void SaveConfigServer()
        {            
            // Trimmed before the duplicate check and the write, so "Lab " is stored and compared
            // as "Lab".
            this.ServerConfig.ServerName = this.ServerConfig.ServerName.Trim();
            // Duplicates are checked only for a new entry or a rename. For example, renaming
            // selected "A" to "B" while "B" exists shows a warning and writes nothing; saving "A"
            // unchanged skips the check.
            if (this.ServerConfigSelectedItem == null || this.ServerConfigSelectedItem.IsEmpty() || this.ServerConfigSelectedItem.ServerName != this.ServerConfig.ServerName)
            {
                if (this.ServerConfigList.FirstOrDefault(t => t.ServerName == this.ServerConfig.ServerName) != null)
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_EXISTSTAYAGAIN"));
                    return;
                }
            }           
            // Matches on the selected item's old name, so a renamed login server has its DB config
            // file entry rewritten with the new values and stays the login server.
            if (this.ServerConfigSelectedItem != null &&
                !this.ServerConfigSelectedItem.IsEmpty() &&
                _ServerConfigingLogIn != null &&
                this.ServerConfigSelectedItem.ServerName == _ServerConfigingLogIn.ServerName)
            {
                _ServerConfigingLogIn = new ServerConfiguration(ServerConfig.DbSystemType, ServerConfig.ServerName, ServerConfig.ServerUri, ServerConfig.DbServer, ServerConfig.Database, ServerConfig.UserID, ServerConfig.Password, ServerConfig.Port);
                _ServerConfigingLogIn.IsSass = ServerConfig.IsSass;
                _ServerConfigingLogIn.CustomerName = ServerConfig.CustomerName;
                _ServerConfigingLogIn.LicenseNumber = ServerConfig.LicenseNumber;

                ServerConfigurationManager.SetServerConfigurationToDBConfigFile(_ServerConfigingLogIn);
            }

            // On a rename the old section is deleted first; otherwise the management file would
            // keep both the old and the new name.
            if (this.ServerConfigSelectedItem != null && !this.ServerConfigSelectedItem.IsEmpty() && this.ServerConfigSelectedItem.ServerName != this.ServerConfig.ServerName)
            {
                ServerConfigurationManager.DeleteServerConfigurationFromDBManagementFile(ServerConfigSelectedItem.ServerName);
            }
            ServerConfigurationManager.SetServerConfigurationToDBManagementFile(ServerConfig);
            // GetServerList replaces ServerConfig through the selection setter. This reference
            // keeps the saved name so the loop can reselect the saved entry in the new list.
            var selectedKey = ServerConfig;
            this.GetServerList();
            foreach (var item in this.ServerConfigList)
            {
                if (item.ServerName == selectedKey.ServerName)
                {
                    this.ServerConfigSelectedItem = item;
                    break;
                }
            }
        }
        /// <summary>
        /// 从应用服务器读取数据库连接信息
        /// </summary>
        private void ReadDbConnString()
        {
            try
            {
                // If the application server reports SaaS enabled, the user supplies a tenant name
                // and license and the tenant's database is looked up. Otherwise the server's own
                // connection string is fetched, and any local server names in it are rewritten to
                // the application server's host.
                DongleServiceHelper helper = new DongleServiceHelper(this.ServerConfig.ServerUri);
                var resSaaS = helper.GetSaaSConfig();
                // Comparing with true treats a null response or null Config as SaaS disabled.
                if (resSaaS?.Config?.Enable == true)
                {
                    var customrName = this.ServerConfig.CustomerName;
                    var licenseNumber = this.ServerConfig.LicenseNumber;

                    // IsSass is set before the tenant dialog is shown, so it stays true even if
                    // the dialog is cancelled at the return below.
                    this.ServerConfig.IsSass = true;
                    var sassVm = new SassTenantSettingViewModel();
                    sassVm.CustomerName = customrName;
                    sassVm.LicenseNumber = licenseNumber;
                    if (this._uiVisualizer == null)
                    {
                        this._uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
                    }
                    var result = ModuleManager.Instance.ShowView(this._uiVisualizer, sassVm.View, sassVm);
                    if (result.HasValue && result.Value)
                    {
                        customrName = sassVm.CustomerName;
                        licenseNumber = sassVm.LicenseNumber;
                        this.ServerConfig.CustomerName = customrName;
                        this.ServerConfig.LicenseNumber = licenseNumber;
                    }
                    else
                    {
                        return;
                    }
                    var resp = helper.GetTenant();
                    // The tenant is matched on both trimmed license number and trimmed license
                    // name. If no tenant matches, a warning is shown and the database fields are
                    // left unchanged.
                    var tenant = resp?.Tenants?.FirstOrDefault(t => t.Config.LicenseNumber?.Trim() == licenseNumber.Trim()
                        && t.Config.LicenseName.Trim() == customrName.Trim());
                    var serviceUri = GetServerUriIPAddress(this.ServerConfig.ServerUri);
                    if(serviceUri.Equals("127.0.0.1"))
                    {
                        serviceUri = "localhost";
                    }
                    if (tenant != null)
                    {
                        // Tenant databases are always set up as MSSQLServer on the application
                        // server's host.
                        this.ServerConfig.DbServer = serviceUri;
                        this.ServerConfig.DbSystemType = DatabaseSystemType.MSSQLServer;
                        this.ServerConfig.Database = tenant.Config.DbName;
                        this.ServerConfig.UserID = tenant.Config.DbAccount;
                        this.ServerConfig.Password = tenant.Config.DbPassword;
                    }
                    else
                    {
                        ACalMessageBox.ShowWarningAndError(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_VALID_LICENSE_FAILED"));
                    }
                
                }

                else
                {
                    BaseServiceHelper helperBase = new BaseServiceHelper(this.ServerConfig.ServerUri);

                    DbConnectionStringResponse res = helperBase.GetDbConnectionString();
                    // The reported server name is as seen from the application server's own
                    // machine, so local forms are rewritten below to that machine's host.
                    this.ServerConfig.DbServer = res.Server;
                    var serviceUri = GetServerUriIPAddress(this.ServerConfig.ServerUri);
                    if (serviceUri.Equals("127.0.0.1"))
                    {
                        serviceUri = "localhost";
                    }
                    // Skipped when GetServerUriIPAddress returns "", meaning the URI had no
                    // recognised scheme or no port, so the server name is kept as reported.
                    if (!string.IsNullOrEmpty(serviceUri))
                    {
                        // Substring(1) keeps the backslash. For example, with host "srv",
                        // ".\SQLEXPRESS" becomes "srv\SQLEXPRESS".
                        if (this.ServerConfig.DbServer.StartsWith(@".\"))
                        {
                            this.ServerConfig.DbServer = serviceUri + this.ServerConfig.DbServer.Substring(1);
                        }
                        else if (this.ServerConfig.DbServer.Equals(".") || this.ServerConfig.DbServer.ToLower().Equals("localhost") || this.ServerConfig.DbServer.StartsWith("127."))
                        {
                            this.ServerConfig.DbServer = serviceUri;
                        }
                        else
                        {
                            // This checks the type still on the form, because res.DbSystemType is
                            // copied only afterwards. The text after the last '$' becomes the
                            // instance: "MSSQL$SQLEXPRESS" gives "srv\SQLEXPRESS", and a name
                            // without '$' gives "srv\name".
                            if (this.ServerConfig.DbSystemType == DatabaseSystemType.MSSQLServer)
                            {
                                this.ServerConfig.DbServer = $@"{serviceUri}\{this.ServerConfig.DbServer.Split('$').LastOrDefault()}";
                            }
                        }
                    }
                    this.ServerConfig.DbSystemType = res.DbSystemType;
                    this.ServerConfig.Database = res.Database;
                    this.ServerConfig.UserID = res.UserID;
                    this.ServerConfig.Password = res.Password;
                    this.ServerConfig.Port = res.Port;
                    // The non-SaaS path clears the tenant fields so a previous SaaS lookup does
                    // not linger.
                    this.ServerConfig.IsSass = false;
                    this.ServerConfig.CustomerName = string.Empty;
                    this.ServerConfig.LicenseNumber = string.Empty;
                }                    
            }
            catch (Exception ex)
            {
            }
        }

        private string GetServerUriIPAddress(string serviceUri)
        {
            if (serviceUri.StartsWith(@"http:\\") || serviceUri.StartsWith(@"https:\\") || serviceUri.StartsWith("http://") || serviceUri.StartsWith("https://"))
            {
                var serverAddress = serviceUri.Replace("http://", "").Replace("https://", "").Replace(@"http:\\", "").Replace(@"https:\\", "");
                var index = serverAddress.LastIndexOf(":");
                if (index > 0)
                {
                    serverAddress = serverAddress.Substring(0, index);
                    return serverAddress;
                }
            }    
            return "";
        }
        /// <summary>
        /// 测试应用服务器连接
        /// </summary>
        private void TestAppServer()
        {
            bool bRes = true;
            // Lowercased, and this is the form written back to ServerUri on success.
            string serverAddress = ServerConfig.ServerUri.ToLower();
            string serverAddressNoPort = string.Empty;
            try
            {
                if (serverAddress.StartsWith("http://") || serverAddress.StartsWith("https://"))
                {
                    serverAddressNoPort = serverAddress.Replace("http://", "").Replace("https://", "");
                    var index = serverAddressNoPort.LastIndexOf(":");
                    if (index > 0)
                    {
                    }
                    else
                    {
                        serverAddress = serverAddress + ":" + GetDefaultACalServerPort();
                    }
                }
                BaseServiceHelper helper = new BaseServiceHelper(serverAddress);
                // Reachability is judged only by whether this call throws; the returned time is
                // not used.
                DateTime nowH = helper.GetServerDateTime();
            }
            catch (Exception ex)
            {
                bRes = false;
            }
            if (bRes)
            {
                ServerConfig.ServerUri = serverAddress;
                ACalMessageBox.ShowInfo(Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_CONNECTION"));
            }
            else
            {
                // serverAddressNoPort stays empty when the URI had no http(s) scheme, so the
                // local-repair branch is skipped and the help prompt follows.
                var address = serverAddressNoPort.ToLower();
                if (address.StartsWith("localhost") || address.Equals(".") || address.StartsWith("127."))
                {
                    // For a local address with the server executable present, the user may run it
                    // with the start argument. RunExternalExe waits for it to exit, and then the
                    // call is retried once.
                    string appDataPath = SystemInfo.GetAppPath(ACalProductInfo.Company.ToString(), "ACalServer");
                    if (Directory.Exists(appDataPath))
                    {
                        string fileName = appDataPath + @"\ACalServer.exe";
                        if (File.Exists(fileName))
                        {
                            string arg = $"ACAL_SERVICE_START";
                            if (ACalMessageBox.ShowQuestion(Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), Localization.LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_TRYREPAIRACALSERVICE")) == MessageBoxResult.Yes)
                            {
                                try
                                {
                                    RunExternalExe(fileName, String.Join(" ", arg));
                                    
                                }
                                catch
                                {
                                    // A failed launch, or declining the repair at the else below,
                                    // returns without showing the help prompt.
                                    return;
                                }
                                try
                                {
                                    bRes = true;
                                    BaseServiceHelper helper = new BaseServiceHelper(serverAddress);
                                    DateTime nowH = helper.GetServerDateTime();
                                }
                                catch (Exception ex)
                                {
                                    bRes = false;
                                   
                                }
                                // A failed retry falls through to the help prompt below.
                                if (bRes)
                                {
                                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_CONNECTION"));
                                    return;
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                }
                // Two visible buttons; the third is collapsed. Yes opens help and is the default.
                var result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_NOTCONNECTION"),
                                  new List<ACalMessageBoxButton>()
                                  {
                                       new ACalMessageBoxButton(){ Content =  LanguageHelper.Instance.GetString("LANG_MODULE_HELP"), ClickResult=MessageBoxResult.Yes },
                                       new ACalMessageBoxButton(){ Content  =LanguageHelper.Instance.GetString("LANG_BUTTON_CANCEL"), ClickResult=MessageBoxResult.Cancel },
                                       new ACalMessageBoxButton(){ Visibility = Visibility.Collapsed },
                                  }, MessageBoxResult.Yes, -1
                                  );
                if (result == MessageBoxResult.Yes)
                {
                    if (File.Exists(Cal2FileSystem.Instance.LoginFailedHelpFile))
                        Process.Start(Cal2FileSystem.Instance.LoginFailedHelpFile);
                    else
                        ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_HOME_NOFOUNDHELPDOCUMENT"));
                }
            }
        }
        /// <summary>
        /// Reads Settings/ACalServicePort from the user config INI. When that is missing or empty,
        /// it returns "8400" for the CompanyName.ConST company value and "8500" otherwise.
        /// </summary>
        public static string GetDefaultACalServerPort()
        {
            var userConfigFile = Cal2FileSystem.Instance.UserConfigFile;
            var port = Cal2.Util.INIFile.ReadINIValue(userConfigFile, "Settings", "ACalServicePort");
            if (string.IsNullOrEmpty(port))
            {
                if (ACalProductInfo.Company == CompanyName.ConST)
                    return "8400";
                else
                    return "8500";
            }
            else
                return port;
        }
        private void TestConfigServer()
        {
            try
            {

                // Points the global context at the form values so Cal2Context.Test checks them.
                // The assignment stays after the test, whatever the result.
                Cal2Context.ServerConfiguration = this.ServerConfig;
                bool bRes = true;
                string error = string.Empty;             
                if (bRes)
                {

                    bRes = Cal2Context.Test(ref error);
                }
                if (bRes)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_CONNECTION"));
                }
                else
                {
                    // Local database detection uses the DbServer text: localhost, a bare ".", or a
                    // 127.x address.
                    var serverAddress = this.ServerConfig.DbServer.ToLower();
                    if (serverAddress.StartsWith("localhost") || serverAddress.Equals(".") || serverAddress.StartsWith("127."))
                    {
                        string appDataPath = SystemInfo.GetAppPath(ACalProductInfo.Company.ToString(), "ACalServer");
                        if (Directory.Exists(appDataPath))
                        {
                            string fileName = appDataPath + @"\ACalServer.exe";
                            if (File.Exists(fileName))
                            {
                                string arg = $"DB_SERVICE_START";
                                // The numeric value of the database type enum is passed to the
                                // executable as a second argument.
                                var dbType = ((int)ServerConfig.DbSystemType).ToString();
                                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_TRYREPAIRDBSERVICE")) == MessageBoxResult.Yes)
                                {
                                    try
                                    {
                                        // String.Join gives "DB_SERVICE_START <type>".
                                        // RunExternalExe blocks until the executable exits, and
                                        // only then is Test retried.
                                        RunExternalExe(fileName, String.Join(" ", arg, dbType));
                                        
                                    }
                                    catch
                                    {
                                        return;
                                    }
                                    bRes = Cal2Context.Test(ref error);
                                    if (bRes)
                                    {
                                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_CONNECTION"));
                                        return;
                                    }
                                }
                                else
                                {
                                    return;
                                }
                            }
                        }
                    }
                    // The failure message includes the error text filled in by Cal2Context.Test.
                    var result =  ACalMessageBox.ShowQuestion(
                       LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                           string.Concat(LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_NOTCONNECTION"),"\r\n",error),
                      new List<ACalMessageBoxButton>()
                      {
                                            new ACalMessageBoxButton(){ Content =  LanguageHelper.Instance.GetString("LANG_MODULE_HELP"), ClickResult=MessageBoxResult.Yes },
                                            new ACalMessageBoxButton(){ Content  =LanguageHelper.Instance.GetString("LANG_BUTTON_CANCEL"), ClickResult=MessageBoxResult.Cancel },
                                            new ACalMessageBoxButton(){ Visibility = Visibility.Collapsed }
                      }, MessageBoxResult.Yes, -1
                      );
                    if(result==MessageBoxResult.Yes)
                    {
                        if (File.Exists(Cal2FileSystem.Instance.LoginFailedHelpFile))
                            Process.Start(Cal2FileSystem.Instance.LoginFailedHelpFile);
                        else
                            ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_HOME_NOFOUNDHELPDOCUMENT"));
                    }
                }
           }
            catch (Exception ex)
            {
                // Exceptions from the test or the repair path are routed to ExceptionHelper rather
                // than escaping the command.
                ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        /// Blocks the calling thread, which is the UI thread for the test commands, until the
        /// process exits. Start exceptions propagate to the callers, which catch them and return.
        /// </summary>
        public static void RunExternalExe(string filename, string arguments = "")
        {
            var process = new Process {StartInfo = {FileName = filename, Arguments = arguments }};
            process.Start();
            process.WaitForExit();
        }
        private void Search()
        {
            // Modal discovery dialog owned by this window; its close request is wired to the view
            // before ShowDialog.
            using (ACalCoreServiceManagementViewModel vm = new ACalCoreServiceManagementViewModel())
            {
                ACalCoreServiceManagementView view = new ACalCoreServiceManagementView();

                view.Owner = MyViewWindow;
                vm.CloseRequest += view.HandleCloseRequest;
                view.DataContext = vm;
                vm.MyViewWindow = view;
                bool? result = view.ShowDialog();
                if (result.HasValue && result.Value)
                {
                    // On OK the chosen address and name replace the form values, and
                    // ReadDbConnString then fills in the database fields from that server.
                    this.ServerConfig.ServerUri = vm.SelectedAddress.ServerAddress;
                    this.ServerConfig.ServerName = vm.SelectedAddress.ServerName;
                    ReadDbConnString();
                }
                vm.Dispose();
                // A restart requested by the child dialog is passed up: this dialog closes with
                // true and IsRestart set.
                if (vm.IsRestart)
                {
                    IsRestart = true;
                    RaiseCloseRequest(true);
                }
            }
        }
        /// <summary>
        /// Requires a non-null selection; the command is gated by CanSetLogIn, and GetServerList
        /// calls it only after selecting its single entry.
        /// </summary>
        private void SetLogIn()
        {
            _ServerConfigingLogIn = new ServerConfiguration(ServerConfigSelectedItem.DbSystemType, ServerConfigSelectedItem.ServerName, ServerConfigSelectedItem.ServerUri, ServerConfigSelectedItem.DbServer, ServerConfigSelectedItem.Database, ServerConfigSelectedItem.UserID, ServerConfigSelectedItem.Password, ServerConfigSelectedItem.Port);
            _ServerConfigingLogIn.IsSass = ServerConfigSelectedItem.IsSass;
            _ServerConfigingLogIn.CustomerName = ServerConfigSelectedItem.CustomerName;
            _ServerConfigingLogIn.LicenseNumber = ServerConfigSelectedItem.LicenseNumber;
            ServerConfigurationManager.SetServerConfigurationToDBConfigFile(_ServerConfigingLogIn);
            // Moves the IsDefault flag in the in-memory list so that only the new login server
            // carries it.
            var defaultServer = ServerConfigList.Find(t => t.IsDefault);
            if (defaultServer != null)
                defaultServer.IsDefault = false;
            ServerConfigSelectedItem.IsDefault = true;
            // The context is reloaded from the file just written rather than from the in-memory
            // copy.
            Cal2Context.ServerConfiguration = ServerConfigurationManager.GetServerConfigurationFromDBConfigFile();
        }
        private void OkConfigServer()
        {
            // Closes with true without saving; unsaved form edits are dropped.
            RaiseCloseRequest(true);
        }
        private void SelectServer()
        {
            // Repeats the CanDelete check so a direct call without a real selection shows a prompt
            // instead of closing.
            if (ServerConfigSelectedItem == null || ServerConfigSelectedItem.IsEmpty())
            {
                System.Windows.MessageBox.Show(LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_SYNCTOOL_CHOOSELABSERVER"));
            }
            else
                RaiseCloseRequest(new System.Nullable<bool>(true));
        }
        /// <summary>
        /// Shows the waiting icon, then a background thread queries the application server for
        /// sessions, the SaaS flag and the license profile. The session list dialog is opened
        /// through the window's Dispatcher.
        /// </summary>
        private void OpenSessionListWindow()
        {
            try
            {
                this.IsShowWaitingIcon = true;

                Thread thread = new Thread(() =>
                {
                  try
                  {
                    if (this._uiVisualizer == null)
                    {
                        this._uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
                    }

                    DongleServiceHelper helper = new DongleServiceHelper(this.ServerConfig.ServerUri);
                    ClientSession[] sessions = helper.GetAllSessions();
                    var resSaaS = helper.GetSaaSConfig();

                    string strFactoryProfile = string.Empty;
                    if (resSaaS?.Config?.Enable == true)
                    {
                        string customrName = this.ServerConfig.CustomerName;
                        string licenseNumber = this.ServerConfig.LicenseNumber;
                        // The tenant prompt runs synchronously on the UI thread through
                        // Dispatcher.Invoke. Its lambda updates the captured locals, which the
                        // tenant lookup below reads after Invoke returns. A cancelled prompt
                        // clears the icon, but the lookup still runs with the old values.
                        if (string.IsNullOrEmpty(customrName) || string.IsNullOrEmpty(licenseNumber))
                        {
                            this.MyViewWindow.Dispatcher.Invoke(() =>
                             {

                                 var sassVm = new SassTenantSettingViewModel();
                                 sassVm.CustomerName = customrName;
                                 sassVm.LicenseNumber = licenseNumber;
                                 var result = ModuleManager.Instance.ShowView(this._uiVisualizer, sassVm.View, sassVm);
                                 if (result.HasValue && result.Value)
                                 {
                                     customrName = sassVm.CustomerName;
                                     licenseNumber = sassVm.LicenseNumber;
                                     this.ServerConfig.CustomerName = customrName;
                                     this.ServerConfig.LicenseNumber = licenseNumber;
                                 }
                                 else
                                 {
                                     this.IsShowWaitingIcon = false;
                                 }
                             });
                        }
                        var resp = helper.GetTenant();
                        // Takes the matching tenant's LicenseInfo string. With no match or an
                        // empty value the thread clears the icon and ends without a message.
                        strFactoryProfile = resp?.Tenants?.FirstOrDefault(t => t.Config.LicenseNumber?.Trim() == licenseNumber?.Trim()
                        && t.Config.LicenseName?.Trim() == customrName?.Trim())?.LicenseInfo;
                        if (string.IsNullOrEmpty(strFactoryProfile))
                        {
                            this.IsShowWaitingIcon = false;
                            return;
                        }
                        // In SaaS mode only the sessions holding the tenant's license number are
                        // listed.
                        sessions = sessions.Where(t => t.LicenseNumber?.Trim() == licenseNumber?.Trim()).ToArray();
                    }
                    else
                    {
                        var result = helper.GetLicenseInfo();
                        strFactoryProfile = result.FactoryProfile;
                    }
                    // The profile is Base64 text of a binary LicenseInfo structure, which
                    // ByteToStruct maps onto the struct.
                    var strBytes = Convert.FromBase64String(strFactoryProfile);

                    LicenseInfo licInfo = new LicenseInfo();
                    try
                    {
                        licInfo = (LicenseInfo)StructureHelper.ByteToStruct(strBytes, typeof(LicenseInfo));
                    }
                    catch (Exception ex)
                    {
                        // A profile that fails to map is logged, and FactoryLicensePoints is
                        // marked -1; the session list is still shown.
                        licInfo.FactoryLicensePoints = -1;
                        Cal2Logger.Instance.Exception(ex);
                    }

                    SessionListViewModel vm = new SessionListViewModel(sessions.ToList(), licInfo, this.ServerConfig.ServerName)
                    {
                        IsSass = resSaaS?.Config?.Enable == true
                    };
                    // The dialog must be created on the UI thread, so both it and the icon reset
                    // go through Invoke.
                    this.MyViewWindow.Dispatcher.Invoke(() =>
                     {
                         this.IsShowWaitingIcon = false;
                         this._uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_SessionListView", vm, MyViewWindow);
                     });
                  }
                  catch (Exception ex)
                  {
                      Cal2Logger.Instance.Exception(ex);
                      this.IsShowWaitingIcon = false;
                  }
                });
                // A background thread does not keep the process alive if the application exits
                // while the query runs.
                thread.IsBackground = true;
                thread.Start();


            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                this.IsShowWaitingIcon = false;
            }
        }
        /// <summary>
        /// Starts the local server executable without waiting for it; launch errors are ignored.
        /// </summary>
        private void ManageLocalServer()
        {
            if(File.Exists(acalServerFileName))
            {
                try
                {
                    Process p = new Process();
                    p.StartInfo = new System.Diagnostics.ProcessStartInfo(acalServerFileName);
                    p.Start();
                }
                catch
                {

                }
            }
        }
        public static void CheckLocalServer()
        {
            var serverConfig = ReadServerProfile();
            bool bAudit = true;
            string srvUri = string.Format("http://localhost:{0}", GetDefaultACalServerPort());
            BaseServiceHelper baseServiceHelper = new BaseServiceHelper(srvUri);
            try
            {
                DateTime nowH = baseServiceHelper.GetServerDateTime();
            }
            catch
            {
                bAudit = false;
            }
            if (bAudit)
            {
                try
                {
                    var res = baseServiceHelper.GetDbConnectionString();
                    if (res.Status == CoreServiceResponseStatus.OK)
                    {
                        var local = serverConfig.FirstOrDefault(t => t.ServerUri.Equals(srvUri));
                        if (local == null)
                        {
                            ServerConfiguration serverConfig1 = new ServerConfiguration(LanguageHelper.Instance.GetString("LANG_MODULE_USER_LOCALSERVER"), srvUri, res.Server, res.Database, res.UserID, res.Password);
                            ServerConfigurationManager.SetServerConfigurationToDBConfigFile(serverConfig1);
                            ServerConfigurationManager.SetServerConfigurationToDBManagementFile(serverConfig1);
                        }
                    }
                }
                catch
                {

                }
            }
        }
        private void OpenConfig(object obj)
        {
            // After the upgrade dialog is confirmed, the user may run the data migration. This
            // dialog then always requests a restart and closes with true, whatever the migration
            // dialog returned.
            UpgradeACalNetworkViewModel vm = new UpgradeACalNetworkViewModel(false);

            if (this._uiVisualizer == null)
            {
                this._uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
            }
            var result = ModuleManager.Instance.ShowView(this._uiVisualizer, vm.View, vm);
            if (result.HasValue && result.Value)
            {
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_QUESTION", "LANG_MODULE_TOOLBOX_ACALDBMIGRATION_PROMPT") == MessageBoxResult.Yes)
                {
                    ACalDataMigrationViewModel setting = new ACalDataMigrationViewModel();
                    setting.IsACalServer2StandaloneDbMode = true;

                    result = ModuleManager.Instance.ShowView(this._uiVisualizer, setting.View, setting);
                }
                this.IsRestart = true;
                this.RaiseCloseRequest(this.IsRestart);
            }
        }
        void GetDatabaseList()
        {

        }
        private void GetServerList()
        {
            // The selection is reset to Empty before the reread, so ServerConfig is cleared
            // through the setter; if the file has no sections, it stays Empty.
            this.ServerConfigList = new List<ServerConfiguration>();
            this.ServerConfigSelectedItem = ServerConfiguration.Empty;
            this.ServerConfigList = ReadServerProfile();
            _ServerConfigingLogIn = ServerConfigurationManager.GetServerConfigurationFromDBConfigFile();
            if (this.ServerConfigList != null && ServerConfigList.Count > 0)
            {
                ServerConfiguration selectItem = null;
                // Prefers the entry whose name matches the login server and marks it IsDefault;
                // otherwise falls back to the first entry.
                if (!_ServerConfigingLogIn.IsEmpty())
                    selectItem = ServerConfigList.FirstOrDefault(t => t.ServerName == this._ServerConfigingLogIn.ServerName);
                if (selectItem != null)
                {
                    this.ServerConfigSelectedItem = selectItem;
                    this.ServerConfigSelectedItem.IsDefault = true;
                }
                else
                {
                    this.ServerConfigSelectedItem = ServerConfigList[0];
                }
            }
            // A single configured server is made the login server automatically.
            if (this.ServerConfigList != null && ServerConfigList.Count == 1)
            {
                SetLogIn();
            }
        }

        /// <summary>
        /// Calls GetPrivateProfileString with a null section to get all section names as a list of
        /// null-terminated strings, then loads each one. For example, sections A and B return i=4
        /// for "A\0B\0"; the loop adds "A" at the first "\0" and "B" at the second.
        /// </summary>
        public static List<ServerConfiguration> ReadServerProfile()
        {
            List<ServerConfiguration> result = new List<ServerConfiguration>();
            byte[] b = new byte[2048];
            int i = 0;
            string s;

            try
            {
                // The size is given in characters, so 2048 bytes is 1024 UTF-16 characters. The
                // return value is the number of characters copied, without the final terminator.
                i = GetPrivateProfileString(null, null, null, b, b.Length / 2, Cal2FileSystem.Instance.DBConfigManagementFile);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return result;

            }
            //当section为空时，读出ini文件中的所有小节名并存入buffer缓冲区。

            if (i <= 0)
            {
                return result;
            }
            else
            {
                s = string.Empty;
                for (int j = 0; j < i * 2; j += 2)
                {
                    // Stops before b[j + 1] would index past the last byte of the buffer.
                    if (j >= b.GetUpperBound(0))
                    {
                        break;
                    }
                    string strTmp = string.Empty;
                    // Each character is decoded from its two UTF-16 bytes. This is also how a
                    // terminator decodes to "\0".
                    if (b[j + 1] != 0)
                        strTmp = Encoding.Unicode.GetString(b, j, 2);
                    else
                        strTmp = Encoding.Unicode.GetString(b, j, 2);
                    if (strTmp != "\0")
                    {
                        s = s + strTmp;
                    }
                    else
                    {
                        // A section name is complete at each terminator; its configuration is
                        // loaded and the accumulator restarts.
                        result.Add(ServerConfigurationManager.GetServerConfigurationFromDBManagementFile(s));
                        s = string.Empty;
                    }
                }
                return result;
            }
        }
        #endregion Service Management

        /// <summary>
        /// Unicode CharSet makes the call return UTF-16 text, which is why the loop decodes two
        /// bytes per character.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string section, string key, string def, byte[] retVal, int size, string filePath);

        #region Help
        /// <summary>
        /// 显示帮助
        /// </summary>
        private void WriteACalServerAddrHelp()
        {
            // Bound to the help panel; CloseHelpPanel sets it back to false.
            this.IsShowHelp = true;
        }
        /// <summary>
        /// 隐藏帮助
        /// </summary>
        private void CloseHelpPanel()
        {
            this.IsShowHelp = false;
        }
        #endregion
    }
}
