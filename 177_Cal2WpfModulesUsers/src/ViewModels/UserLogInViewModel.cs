/*
 * Drives the login screen: it restores the recently used accounts, opens the database, integration
 * and XCal configuration dialogs, and signs a user in against either a network server or a local
 * standalone database. LogInCommand and FaceRecognitionCommand both end in LogIn, which rebuilds
 * the licensed module list and then branches to LogInForNetworkEdition or
 * LogInForStandaloneEdition. Each branch checks the user name on the UI thread, then runs the
 * version, licence, user, policy and password checks on a background thread kept in thr, sending
 * every dialog back through DispatcherInvoke. Both branches share the lockout counter, the policy
 * helpers, the client ID file and the recent-users list, and a successful login ends with
 * RaiseCloseRequest(true). LogIningCancelCommand aborts the worker and releases the server
 * session.
 */
namespace Cal2.Wpf.Modules.Users.ViewModels
{
    using ACalIndustryVersion = Cal2.Dongles.Client.Interfaces.ACalIndustryVersion;
    using ACalInstallerParameter = Cal2.Dongles.Client.Interfaces.ACalInstallerParameter;
    using ClientSession = Cal2.ServiceRef.DongleServiceReference.ClientSession;
    using WelteNixwareVersion = Cal2.Dongles.Client.Interfaces.WelteNixwareVersion;
    using Cal2.Core;
    using Cal2.Core.Extensions;
    using Cal2.Core.Services;
    using Cal2.Dongles.Client.Interfaces;
    using Cal2.DomainModel;
    using Cal2.DomainModel.SecurityControl;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.Windows.Interfaces;
    using Cal2.Windows.Mvvm;
    using Cal2.Wpf.Business.FaceRecognition;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Net;
    using System.Security.Cryptography;
    using System.ServiceModel;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Media.Imaging;
    using System.Windows.Input;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Configuration;
    using Cal2.Wpf.Business.Helper;
    using Cal2.Util;
    using Cal2.ServiceRef;
    using System.Diagnostics;
    using System.Drawing.Imaging;
    using Cal2.Wpf.ModuleBase.Installer;
    using Cal2.Wpf.Business.ViewModels;
    using System.Security;
    using Cal2.DataAccess;
    using Cal2.DataAccess.DataClass;
    using Cal2.Wpf.Business.Base.ViewModels;
    using Cal2.Wpf.Business.Base.Views;
    using Cal2.ServiceRef.DongleServiceReference;
    using MimeZo.Dto.Account;
    using MimeZo.Services;
    using Cal2.SpreadSheet.Utils;

    public class UserLogInViewModel : ViewModel
    {
        #region Commands
        /// <summary>
        /// LogInCommand runs LogIn with whatever UserName and Password hold at that moment.
        /// FaceRecognitionCommand reaches the same LogIn once a face dialog has supplied the user.
        /// All commands are created once in the constructor, so their setters stay private.
        /// </summary>
        public IDelegateCommand LogInCommand { get;private set; }

        public IDelegateCommand FaceRecognitionCommand { get; private set; }

        public IDelegateCommand DBConfigCommand { get; private set; }

        /// <summary>
        /// LogIningCancelCommand aborts the running login thread and ends the server session.
        /// RemoveLoginUserCommand receives the LoginUserInfo to drop as its command parameter.
        /// </summary>
        public IDelegateCommand LogIningCancelCommand { get; private set; }
        public IDelegateCommand RemoveLoginUserCommand { get; private set; }
        public IDelegateCommand DBStandaloneManagerCommand { get; private set; }

        public IDelegateCommand IntegrateSettingCommand { get; private set; }
        public IDelegateCommand XCalConfigCommand { get; private set; }
        #endregion

        #region properties

        private bool _IsNecessary;
        /// <summary>
        /// Set to true at the very start of every login attempt, before the user name or any other
        /// field is checked, and never reset anywhere in this class.
        /// </summary>
        public bool IsNecessary
        {
            get { return _IsNecessary; }
            set { SetPropertyValue(ref _IsNecessary, value, () => this.IsNecessary); }
        }

        private string _LoginTitle;

        /// <summary>
        /// Filled once in the constructor from the LoginUITitle of the current installer profile.
        /// </summary>
        public string LoginTitle
        {
            get { return _LoginTitle; }
            set { SetPropertyValue(ref _LoginTitle, value, () => this.LoginTitle); }
        }

        private string _UserName;

        /// <summary>
        /// A change to an empty or null name also resets the logo to the default picture and clears
        /// the password, so a remembered password never stays attached to a blank name. The reset
        /// runs only when SetPropertyValue reports a real change, so assigning the same empty value
        /// twice does nothing more.
        /// </summary>
        public string UserName
        {
            get { return _UserName; }
            set {
                //null用户名时 重置logo
                if (SetPropertyValue(ref _UserName, value, () => this.UserName))
                {
                    if (string.IsNullOrEmpty(_UserName))
                    {
                        LogoPicture = GetImage(null);
                        Password = null;
                    }
                }
            }
        }

        private string _Password;
        public string Password
        {
            get { return _Password; }
            set { SetPropertyValue(ref _Password, value, () => this.Password); }
        }

        private User _User;
        /// <summary>
        /// Every assignment is mirrored into GlobalParam.Instance.LoginUser, which is where the
        /// rest of the application reads the signed-in user. The face dialog assigns it before any
        /// password check runs, and both login flows assign it again once all their checks have
        /// passed.
        /// </summary>
        public User User
        {
            get { return _User; }
            private set
            {
                _User = value;
                GlobalParam.Instance.LoginUser = _User;
            }
        }

        private ObservableCollection<LoginUserInfo> _LatestUsers;

        /// <summary>
        /// Kept newest first: entries from the XML file are sorted by LatestLoginTime, and a
        /// successful login moves its user to index 0. LoadLatestUsers replaces the backing field
        /// without raising a change notification, so the list has to be built in the constructor,
        /// before the view binds to it.
        /// </summary>
        public ObservableCollection<LoginUserInfo> LatestUsers
        {
            get { return _LatestUsers; }
        }

        private LoginUserInfo _LatestUser;

        /// <summary>
        /// Selecting an entry fills the form with its name, logo, remember flag and offline flag,
        /// and with its stored password only when remembering is on. UserName is copied first
        /// because an empty name clears Password, and IsRememberPassword is copied before the
        /// password so that its own gate has already been applied. An empty stored password becomes
        /// null. Assigning null changes only the selection and leaves the form fields as they were.
        /// </summary>
        public LoginUserInfo LatestUser
        {
            get { return _LatestUser; }
            set
            {
                if (SetPropertyValue(ref _LatestUser, value, () => this.LatestUser))
                {
                    if (this._LatestUser != null)
                    {
                        UserName = _LatestUser.UserName;
                        LogoPicture = _LatestUser.LogoPicture;
                        IsRememberPassword = _LatestUser.IsRememberPassword;
                        EnableOfflineMode = _LatestUser.IsEnableOfflineMode;

                        if (IsRememberPassword)
                            Password = string.IsNullOrEmpty(_LatestUser.Password) ? null : _LatestUser.Password;
                        else
                            Password = null;
                    }
                }
            }
        }

        private bool _IsRememberPassword;

        /// <summary>
        /// Refuses to switch on while the remember option is hidden; switching off is always
        /// accepted. Example: with ShowRememberPassword false, selecting a recent user that had
        /// remember on leaves this false, and the LatestUser setter then sets Password to null.
        /// </summary>
        public bool IsRememberPassword
        {
            get { return _IsRememberPassword; }
            set
            {
                if (!IsShowRememberPassword && value)
                    return;
                else
                    SetPropertyValue(ref _IsRememberPassword, value, () => this.IsRememberPassword);
            }
        }

        private bool _EnableOfflineMode;

        /// <summary>
        /// Only a real change is pushed to Cal2Context.EnableOfflineMode, but the database-manager
        /// visibility is recomputed on every assignment. With the network UI shown the manager
        /// appears only while offline mode is on; otherwise GlobalParam.ShowDatabaseManagerInLogin
        /// decides, with null counting as false.
        /// </summary>
        public bool EnableOfflineMode
        {
            get { return _EnableOfflineMode; }
            set
            {

                if (SetPropertyValue(ref _EnableOfflineMode, value, () => this.EnableOfflineMode))
                {
                    Cal2Context.EnableOfflineMode = this._EnableOfflineMode;

                }

                bool tempBr = _IsShowNetworkVersionUI ?
                    _IsShowNetworkVersionUI && _EnableOfflineMode :
                    GlobalParam.Instance.ShowDatabaseManagerInLogin.GetValueOrDefault();
                SetPropertyValue(ref _IsShowDBsMangager, tempBr, () => this.IsShowDBsMangager);

                // Runs on every assignment, changed or not, whenever face recognition is enabled,
                // so the features are already loaded when the first login of a session opens the
                // face dialog.
                if (GlobalParam.Instance.IsFaceRecognitionEnabled)
                {
                    //first login need to load face features
                    FaceFeatureExtractionService.LoadFeatures();
                }
            }
        }

        private bool _IsShowOfflineModeUI;

        public bool IsShowOfflineModeUI
        {
            get { return _IsShowOfflineModeUI; }
            set { SetPropertyValue(ref _IsShowOfflineModeUI, value, () => this.IsShowOfflineModeUI); }
        }

        private bool _IsShowNetworkVersionUI;

        /// <summary>
        /// True only for the Client soft version, as set by SetOfflineMode. Each assignment
        /// recomputes IsShowDBsMangager: with the network UI shown it follows EnableOfflineMode;
        /// otherwise it needs ShowDatabaseManagerInLogin and a non-XCal installation. Example: an
        /// XCal install with the flag set keeps the manager hidden.
        /// </summary>
        public bool IsShowNetworkVersionUI
        {
            get { return _IsShowNetworkVersionUI; }
            set
            {
                SetPropertyValue(ref _IsShowNetworkVersionUI, value, () => this.IsShowNetworkVersionUI);
                bool tempBr = _IsShowNetworkVersionUI ?
                    _IsShowNetworkVersionUI && _EnableOfflineMode :
                    GlobalParam.Instance.ShowDatabaseManagerInLogin.GetValueOrDefault() && !IsXCal;
                SetPropertyValue(ref _IsShowDBsMangager, tempBr, () => this.IsShowDBsMangager);
            }
        }

        private bool _IsShowDBsMangager;

        /// <summary>
        /// Read-only for the view; the EnableOfflineMode and IsShowNetworkVersionUI setters write
        /// its backing field through SetPropertyValue, which raises the change notification for it.
        /// </summary>
        public bool IsShowDBsMangager
        {
            get { return _IsShowDBsMangager; }
        }
        private bool _IsLoading = false;

        /// <summary>
        /// Raised before a login thread starts and lowered on every exit path, from either thread.
        /// The standalone worker also reads it right after a UI-thread dialog to learn whether that
        /// dialog ended the attempt.
        /// </summary>
        public bool IsLoading
        {
            get { return _IsLoading; }
            set { SetPropertyValue(ref _IsLoading, value, () => this.IsLoading); }
        }

        /// <summary>
        /// Recomputed on every read from the common application data folder, the
        /// ACalProductInfo.Company value and the fixed ACalServer\global subfolder. Nothing here
        /// checks whether the file exists.
        /// </summary>
        public static string ConnectionStringConfigFile
        {
            get
            {
                return
                   Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                       + @"\"
                       + ACalProductInfo.Company.ToString()
                       + @"\ACalServer"
                       + @"\global\connectionStrings.config";
            }
        }

        private BitmapImage _LogoPicture;
        /// <summary>
        /// Falls back lazily to the default user picture, so a binding never receives null, whether
        /// no user is selected yet or null has been assigned.
        /// </summary>
        public BitmapImage LogoPicture
        {
            get
            {
                if (_LogoPicture == null)
                    _LogoPicture = GetImage(null);

                return _LogoPicture;
            }
            set { SetPropertyValue(ref _LogoPicture, value, () => this.LogoPicture); }
        }

        /// <summary>
        /// Turns raw image bytes into a BitmapImage. Null data means the built-in user resource,
        /// which is first encoded as PNG into memory so one decoding path serves both stored logos
        /// and the default. Any failure while decoding, such as corrupt logo bytes read from disk,
        /// is caught and the built-in picture is returned instead, so callers always receive an
        /// image.
        /// </summary>
        public BitmapImage GetImage(byte[] data)
        {
            try
            {
                if (data == null)
                {
                    // The resource bitmap is saved as PNG so that the byte array built here goes
                    // through the same BitmapImage decoding as a stored logo.
                    using (MemoryStream ms = new MemoryStream())
                    {
                        Properties.Resources.user.Save(ms, ImageFormat.Png);
                        if (ms != null)
                        {
                            data = ms.ToArray();
                        }
                    }
                }

                BitmapImage imageSource = new BitmapImage();
                imageSource.BeginInit();
                imageSource.StreamSource = new MemoryStream(data);
                imageSource.EndInit();
                return imageSource;
            }
            catch (Exception)
            {
                // Fallback for unreadable data: the same default-picture steps as the null case,
                // rebuilt from the resource.
                using (MemoryStream ms = new MemoryStream())
                {
                    Properties.Resources.user.Save(ms, ImageFormat.Png);
                    if (ms != null)
                    {
                        data = ms.ToArray();
                    }
                }
                BitmapImage imageSource = new BitmapImage();
                imageSource.BeginInit();
                imageSource.StreamSource = new MemoryStream(data);
                imageSource.EndInit();
                return imageSource;
            }
        }

        private string _DatabaseManagerMenuText;
        /// <summary>
        /// Filled once in the constructor from
        /// ACalStandaloneDbService.GetDatabaseManagerButtonName.
        /// </summary>
        public string DatabaseManagerMenuText
        {
            get
            {
                return _DatabaseManagerMenuText;
            }
            set
            {
                SetPropertyValue(ref this._DatabaseManagerMenuText, value, () => DatabaseManagerMenuText);
            }
        }

        private string _OfflineLoginInfo;

        /// <summary>
        /// Filled by the standalone login when offline mode is on and an offline activation date
        /// exists; it holds the notice with the last day the offline licence allows.
        /// </summary>
        public string OfflineLoginInfo
        {
            get { return _OfflineLoginInfo; }
            set { SetPropertyValue(ref this._OfflineLoginInfo, value, () => OfflineLoginInfo); }
        }

        private bool _IsShowRememberPassword = true;
        /// <summary>
        /// Initialised from GlobalParam.ShowRememberPassword in the constructor; while it is false,
        /// IsRememberPassword can only be false.
        /// </summary>
        public bool IsShowRememberPassword
        {
            get
            {
                return _IsShowRememberPassword;
            }
            set
            {
                SetPropertyValue(ref this._IsShowRememberPassword, value, () => IsShowRememberPassword);
            }
        }

        private string _UserPolicyInfo;
        /// <summary>
        /// Holds a notice from CheckUserPolicy that does not block login, such as an upcoming
        /// password expiry. It is cleared at the start of every policy check and shown as a warning
        /// once the password has matched.
        /// </summary>
        public string UserPolicyInfo
        {
            get
            {
                return _UserPolicyInfo;
            }
            set
            {
                SetPropertyValue(ref this._UserPolicyInfo, value, () => UserPolicyInfo);
            }
        }

        //软件授权 集成 xcal规范性
        public bool IsXCal
        {
            get
            {
                // Read again on every access from the current installer profile, so after
                // ReLoadInstallerProfile in LogIn it reflects the profile on disk. XCal installs
                // get the LIMS platform step and the platform-user restriction in the standalone
                // login, and keep the database manager hidden when the network UI is off.
                return ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.XCal;
            }
        }

        #endregion
        /// <summary>
        /// May be filled by composition; the constructor resolves it again from ServiceLocator, and
        /// every dialog helper below resolves it once more if it is still null.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;  //for ui show

        /// <summary>
        /// Set only by FaceRecognitionLogIn and consumed once: each login flow copies it into a
        /// local and clears it straight away, so a later attempt with a typed password cannot
        /// inherit the face login's skip of the password comparison.
        /// </summary>
        private bool _useFaceLogin = false;
        /// <summary>
        /// Reloaded for every attempt by LoadNecessarySystemSet. Null means no password-security
        /// policy, and the null-conditional checks below then treat lockout as disabled.
        /// </summary>
        private PasswordSecuritySettings PasswordSecurity = null;
        /// <summary>
        /// Failed attempts of the user being checked: read from storage by LoadNecessarySystemSet
        /// and raised by UpdateLoginfailureCount. It stays zero for admin and whenever lockout is
        /// off.
        /// </summary>
        private int LoginfailureCount = 0;
        /// <summary>
        /// The worker of the latest login attempt; LogIningCancel aborts whichever thread this
        /// refers to.
        /// </summary>
        private Thread thr = null;

        /// <summary>
        /// Order matters: IsShowRememberPassword is set before LoadLatestUsers so the LatestUser
        /// setter applies the remember gate, and LoadLatestUsers runs before SetOfflineMode so the
        /// offline flag copied from the selected user exists when IsShowNetworkVersionUI recomputes
        /// the database-manager visibility. Any exception inside the loading block is logged and
        /// skips the remaining loading steps, but the view model is still created.
        /// </summary>
        public UserLogInViewModel()
            : base(false, false)
        {
            LogInCommand = new DelegateCommand(LogIn);
            FaceRecognitionCommand = new DelegateCommand(FaceRecognitionLogIn);
            DBConfigCommand = new DelegateCommand(DBConfig);
            XCalConfigCommand = new DelegateCommand(XCalConfig);
            LogIningCancelCommand = new DelegateCommand(LogIningCancel);
            RemoveLoginUserCommand = new DelegateCommand(new Action<object>(RemoveLoginUser));
            DBStandaloneManagerCommand = new DelegateCommand(DBStandaloneManager);
            IntegrateSettingCommand = new DelegateCommand(IntegrateSetting);
            // A missing setting counts as false and immediately forces IsRememberPassword off.
            IsShowRememberPassword = GlobalParam.Instance.ShowRememberPassword.GetValueOrDefault();
            if (!IsShowRememberPassword)
            {
                IsRememberPassword = false;
            }
            _uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
            // The title text comes from the installer profile, so installations can show different
            // headings on the same screen.
            LoginTitle = ACalInstallerProfile.Current.LoginUITitle;

            //脱机登录界面调整需求
            DatabaseManagerMenuText = ACalStandaloneDbService.GetDatabaseManagerButtonName();

            try
            {
                LoadLatestUsers();
                //连接 登录界面时把DB 中的配置信息应用到当前系统
                if (File.Exists(Cal2FileSystem.Instance.DBConfigFile))
                {
                    LoadDBConfig();
                }
                // Runs after LoadDBConfig so the flags reflect the server configuration just read.
                SetOfflineMode();

                // The system policy is loaded last, after the recent users and the database
                // configuration are in place.
                GlobalParamDAO.LoadSystemPolicy();

            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Fills LatestUsers from one of three sources, in order: the XML recent-users file, the
        /// older INI user file with a separate logo file, or a built-in entry. The INI file is only
        /// tried when the XML file is absent; an XML file that exists but yields no users goes
        /// straight to the built-in admin entry. In every case the chosen entry is assigned to
        /// LatestUser, whose setter fills the form.
        /// </summary>
        private void LoadLatestUsers()
        {
            bool bootInfo = false;
            if (File.Exists(Cal2FileSystem.Instance.LatestUsersFile))
            {
                List<LoginUserInfo> usersInfoList = UserLoginXmlHelper.ReadUsersFromXmlFile(Cal2FileSystem.Instance.LatestUsersFile);
                if (usersInfoList != null && usersInfoList.Count > 0)
                {
                    // Newest login first, so FirstOrDefault selects the account used most
                    // recently.
                    _LatestUsers = new ObservableCollection<LoginUserInfo>(usersInfoList.OrderByDescending(u => u.LatestLoginTime).ToList());
                    LatestUser = _LatestUsers.FirstOrDefault();
                    bootInfo = true;
                }
            }
            else if (File.Exists(Cal2FileSystem.Instance.UserInfoFile))
            {
                string userName = INIFile.ReadINIValue(Cal2FileSystem.Instance.UserInfoFile, "UserInfo", "UserName");
                string password = null;

                bool isRemPwd;
                // A missing or invalid boolean makes TryParse leave isRemPwd false, and then no
                // password is read at all.
                if (bool.TryParse(INIFile.ReadINIValue(Cal2FileSystem.Instance.UserInfoFile, "UserInfo", "IsRememberPassword"), out isRemPwd))
                {
                    if (isRemPwd)
                    {
                        // The stored password is Base64 of the text in the system default code
                        // page, so it is decoded with Encoding.Default. An invalid Base64 value
                        // throws; the constructor's catch then logs it and skips the remaining
                        // start-up loading.
                        string tempPwd = INIFile.ReadINIValue(Cal2FileSystem.Instance.UserInfoFile, "UserInfo", "Password");
                        byte[] bTemp = Convert.FromBase64String(tempPwd);
                        password = Encoding.Default.GetString(bTemp);
                        if (string.IsNullOrEmpty(password))
                            password = null;
                    }
                }

                byte[] logoData = null;
                // Errors while reading the logo file are swallowed; logoData stays null and
                // GetImage supplies the default picture.
                try
                {
                    if (File.Exists(Cal2FileSystem.Instance.UserLogoFile))
                    {
                        using (FileStream fileStream = new FileStream(Cal2FileSystem.Instance.UserLogoFile, FileMode.Open))
                        {
                            BinaryReader reader = new BinaryReader(fileStream);
                            // The whole logo file is read in one call, its length cast to int.
                            logoData = reader.ReadBytes((int)fileStream.Length);
                        }
                    }
                }
                catch { }

                // The INI file carries no offline setting, so the restored entry starts with
                // offline mode off.
                LoginUserInfo latestUser = new LoginUserInfo
                {
                    UserName = userName,
                    Password = password,
                    LogoPicture = GetImage(logoData),
                    IsRememberPassword = isRemPwd,
                    IsEnableOfflineMode = false
                };
                _LatestUsers = new ObservableCollection<LoginUserInfo>();
                _LatestUsers.Add(latestUser);
                LatestUser = latestUser;
                bootInfo = true;
            }
            // Fallback when no saved user exists: the form opens with the built-in admin name and
            // password and remember turned on, although the IsRememberPassword setter still
            // refuses the flag while the option is hidden, and Password is then cleared.
            if (!bootInfo)
            {
                _LatestUsers = new ObservableCollection<LoginUserInfo>();
                LoginUserInfo latestUser = new LoginUserInfo
                {
                    UserName = "admin",
                    Password = "admin",
                    LogoPicture = GetImage(null),
                    IsRememberPassword = true,
                    IsEnableOfflineMode = false
                };
                _LatestUsers.Add(latestUser);
                LatestUser = latestUser;
            }
        }

        /// <summary>
        /// Writes the whole list in its current order; after a login that user is first, matching
        /// the order LoadLatestUsers rebuilds from LatestLoginTime.
        /// </summary>
        private void SaveLatestUsers()
        {
            UserLoginXmlHelper.WriteUsersToXmlFile(Cal2FileSystem.Instance.LatestUsersFile, LatestUsers);
        }

        /// <summary>
        /// A parameter that is not a LoginUserInfo becomes null and is simply not found. The file
        /// is rewritten in either case, so it always ends up matching the list shown.
        /// </summary>
        private void RemoveLoginUser(object param)
        {
            LoginUserInfo loginUser = param as LoginUserInfo;
            if (LatestUsers.Contains(loginUser))
            {
                LatestUsers.Remove(loginUser);
            }
            UserLoginXmlHelper.WriteUsersToXmlFile(Cal2FileSystem.Instance.LatestUsersFile, LatestUsers);
        }

        /// <summary>
        /// Goes ahead only when DBManageHelper.CanConfigDB allows it for this window. The manager
        /// dialog reports through IsRestart whether its changes need a restart.
        /// </summary>
        private void DBStandaloneManager()
        {
            if (!DBManageHelper.CanConfigDB(MyViewWindow))
                return ;
            DBManagerViewModel viewModel = new DBManagerViewModel(false, false);
            ServiceLocator.Instance.Resolve<IUIVisualizer>().ShowDialog("Cal2UI_SoftwareBusiness_DBManagerView", viewModel, MyViewWindow);
            // A restart request is acted on immediately, before this screen can use a database
            // state the dialog has changed.
            if (viewModel.IsRestart)
                ACalApplicationHelper.Restart(true);
            return ;
        }

        //集成配置，xcal slc climetsoftwareset ，在登陆前，判断是否进行相关设置
        private void IntegrateSetting()
        {
            // Shows the integration settings view before login; the dialog result is not used
            // here, so only what the view saves by itself has any effect.
            ACalIntegrateSettingViewModel viewModel = new ACalIntegrateSettingViewModel();
            if (this._uiVisualizer == null)
            {
                this._uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
            }
            bool? result = ModuleManager.Instance.ShowView(this._uiVisualizer, viewModel.View, viewModel);
        }

        /// <summary>
        /// Derives both visibility flags from the installed soft version: only a Client install
        /// shows the network UI, and the offline option additionally needs
        /// GlobalParam.SupportStandaloneVersion. Setting IsShowNetworkVersionUI also recomputes the
        /// database-manager visibility.
        /// </summary>
        private void SetOfflineMode()
        {
            IsShowNetworkVersionUI = ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.Client;


            IsShowOfflineModeUI = ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.Client
                && GlobalParam.Instance.SupportStandaloneVersion;
        }

        /// <summary>
        /// 连接 network 版本数据库（client）
        /// </summary>
        private void DBConfig()
        {
            // Returns at once when configuring is not allowed. oldisconn records whether a
            // non-empty server configuration existed before the dialog opened.
            if (!DBManageHelper.CanConfigDB(MyViewWindow)) return;
            bool oldisconn = Cal2Context.ServerConfiguration != null && !Cal2Context.ServerConfiguration.IsEmpty();

            DBManagementViewModel viewModel = new DBManagementViewModel();
            DBManagementView dbsetView = new DBManagementView();
            dbsetView.Owner = MyViewWindow;
            dbsetView.DataContext = viewModel;
            viewModel.MyViewWindow = dbsetView;
            viewModel.CloseRequest += dbsetView.HandleCloseRequest;
            // After OK the server configuration is reloaded from the file the dialog leaves behind
            // and the visibility flags are refreshed. When no server was configured before,
            // offline mode is switched off. The restart check below runs whatever the dialog
            // returned.
            if ((bool)dbsetView.ShowDialog())
            {
                Cal2Context.ServerConfiguration = ServerConfigurationManager.GetServerConfigurationFromDBConfigFile();
                SetOfflineMode();
                if (!oldisconn)
                    EnableOfflineMode = false;//本次别连上网络后 同时启用脱机会脱机导致下次还脱机，所以设false
            }

            //重启修改保护
            if (viewModel.IsRestart)
                ACalApplicationHelper.Restart(true);

        }

        //设置xcal 登陆核心配置文件
        private void XCalConfig()
        {
            // Shows the XCal configuration view; its result is not used, so only what the view
            // saves by itself has any effect.
            XCalConfigViewModel viewModel = new XCalConfigViewModel();
            if (this._uiVisualizer == null)
            {
                this._uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
            }
            bool? result = ModuleManager.Instance.ShowView(this._uiVisualizer, viewModel.View, viewModel);
        }

        /// <summary>
        /// 连接 登录界面时把DB 中的配置信息应用到当前系统
        /// </summary>
        private void LoadDBConfig()
        {
            // Replaces Cal2Context.ServerConfiguration with the content of the DB config file; the
            // constructor calls it only when that file exists.
            Cal2Context.ServerConfiguration = ServerConfigurationManager.GetServerConfigurationFromDBConfigFile();
        }

        /// <summary>
        /// UI-thread part of a network login: it checks the user name and the server configuration,
        /// possibly sending the user to the local server or to DBConfig, then hands over to a
        /// background thread. That thread checks server and client versions, then the user,
        /// lockout, policy and password, and finally registers the client, checks sales limits and
        /// records the login. Every UI action inside it goes through DispatcherInvoke.
        /// </summary>
        private void LogInForNetworkEdition()
        {
            // The face flag is copied and cleared first, so every return path below leaves it
            // cleared.
            bool useFaceLogin = _useFaceLogin;
            _useFaceLogin = false;
            IsNecessary = true;
            if (string.IsNullOrEmpty(UserName))
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_USER_USERNAMEEMPTY"));
                return;
            }
            // A name missing from the recent list has no stored logo, so the default picture is
            // shown while logging in.
            if (LatestUsers.All(u => u.UserName != UserName))
            {
                LogoPicture = GetImage(null);
            }
            // No usable server: a two-in-one install first prepares its local server and rereads
            // the config file; if that is still empty the user may launch the server executable,
            // and the attempt ends. Other installs are offered the database dialog and the attempt
            // also ends, so the user has to press login again.
            if (Cal2Context.ServerConfiguration == null || Cal2Context.ServerConfiguration.IsEmpty())
            {
                if (Cal2FileSystem.Instance.IsTwoInOneVersion)
                {
                    DBManagementViewModel.CheckLocalServer();
                    Cal2Context.ServerConfiguration = ServerConfigurationManager.GetServerConfigurationFromDBConfigFile();
                    if (Cal2Context.ServerConfiguration == null || Cal2Context.ServerConfiguration.IsEmpty())
                    {
                        if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_USER_ENTERACALSERVER")) == MessageBoxResult.Yes)
                        {
                            try
                            {
                                // Launch failures are ignored; the attempt ends either way.
                                Process p = new Process();
                                p.StartInfo = new ProcessStartInfo(Cal2FileSystem.Instance.ACalServerFileName);
                                p.Start();
                            }
                            catch { }
                            IsLoading = false;
                        }
                        return;
                    }
                }
                else
                {
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_USER_ENTERTOCORRECTNETWORKCONFIG")) == MessageBoxResult.Yes)
                    {
                        DBConfig();
                        IsLoading = false;
                    }
                    return;
                }
            }
            // The busy state is raised before the worker exists, so the view shows it from the
            // moment the checks begin.
            IsLoading = true;
            Thread.Sleep(100);
            thr = new Thread(new ThreadStart(() =>
            {
                /*fix bug id 6975*/
                try
                {
                    // The attempt stops unless GetServerInfo succeeds and both the database
                    // version and the minimum client version are known.
                    if (!ServerInfoDAO.GetServerInfo() || !ServerInfoDAO.DBVersion.HasValue || ServerInfoDAO.ClientMinimumRequiredVersion == null)
                    {
                        DispatcherInvoke(
                             new Action(
                             () =>
                             {
                                 ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_USER_CANNOTGETACALSERVERVERSION"));
                             }));
                        IsLoading = false;
                        return;
                    }

                    // The client version and the lowest database version this client needs come
                    // from the client INI file. A missing or malformed ClientVersion makes the
                    // Version constructor throw, which ends in the general catch below; a
                    // non-integer DatabaseMinimumRequiredVersion leaves dbMinReq null and shows
                    // the client-version message.
                    string clientVersion = INIFile.ReadINIValue(Cal2FileSystem.Instance.ClientFile, "Version", "ClientVersion");
                    string dbMinReqVersion = INIFile.ReadINIValue(Cal2FileSystem.Instance.ClientFile, "Version", "DatabaseMinimumRequiredVersion");
                    Version verClient = new Version(clientVersion);
                    int? dbMinReq = null;
                    int tempVersion;
                    if (int.TryParse(dbMinReqVersion, out tempVersion))
                    {
                        dbMinReq = tempVersion;
                    }
                    if (verClient == null || !dbMinReq.HasValue)
                    {
                        DispatcherInvoke(
                             new Action(
                             () =>
                             {
                                 ACalMessageBox.ShowWarningAndError(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_USER_CANNOTGETACALCLIENTVERSION"));
                             }));
                        IsLoading = false;
                        return;
                    }

                    // Reset before the SaaS branch may set it, so a flag from an earlier attempt
                    // does not carry over.
                    GlobalParam.Instance.IsShowNewVersion = false;
                    // SaaS servers publish the latest client version and a download URL. A client
                    // below the server's minimum stops after an update dialog that has no continue
                    // option. A client at or above that minimum but below the latest version may
                    // still log in, and IsShowNewVersion is set.
                    if (Cal2Context.ServerConfiguration.IsSass)
                    {
                        DongleServiceHelper dongleServiceClient = new DongleServiceHelper(Cal2Context.ServerConfiguration.ServerUri);
                        SaaSConfigResponse sassConfig = dongleServiceClient.GetSaaSConfig();
                        Version sassVersion = new Version(sassConfig.Config.LatestClientVersion);
                        if (this._uiVisualizer == null)
                        {
                            this._uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
                        }
                        if (verClient < ServerInfoDAO.ClientMinimumRequiredVersion)
                        {
                            DispatcherInvoke(
                                new Action(
                                () =>
                                {
                                    SassUpdateViewModel updateViewModel = new SassUpdateViewModel()
                                    {
                                        URL = sassConfig.Config.ClientDownloadUrl,
                                        Description = LanguageHelper.Instance.GetString("LANG_MODULE_USER_CLIENTVERSIONISTOOLOWTOLOGIN") + string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_USER_NEWVERSION"), sassVersion)
                                    };
                                    bool? updateResult = this._uiVisualizer.ShowDialog(updateViewModel.View, updateViewModel);
                                }));
                            IsLoading = false;
                            return;
                        }
                        if (verClient < sassVersion)
                        {
                            GlobalParam.Instance.IsShowNewVersion = true;
                        }
                        // The prompt is skipped only when the Custom section of MySettings holds
                        // IgnoreVersionCheck exactly equal to 1; an empty or any other value keeps
                        // prompting.
                        string ignoreVersionCheck = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Custom", "IgnoreVersionCheck");
                        if (string.IsNullOrEmpty(ignoreVersionCheck) || !ignoreVersionCheck.Equals("1"))
                        {
                            if (verClient < sassVersion)
                            {
                                // isContinue is read right after DispatcherInvoke, so it carries
                                // the dialog answer only when that call has run the action to
                                // completion; anything but an explicit true result ends the
                                // attempt. Ticking the ignore box writes the INI flag even when
                                // the user declines.
                                bool isContinue = false;
                                DispatcherInvoke(
                                    new Action(
                                    () =>
                                    {
                                        SassUpdateViewModel updateViewModel = new SassUpdateViewModel()
                                        {
                                            URL = sassConfig.Config.ClientDownloadUrl,
                                            IsShowContinue = true,
                                            IsShowVersionCheck = true,
                                            Description = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_USER_NEWVERSION"), sassVersion)
                                        };
                                        bool? updateResult = this._uiVisualizer.ShowDialog(updateViewModel.View, updateViewModel);
                                        if (updateResult.HasValue && updateResult.Value)
                                            isContinue = true;
                                        if (updateViewModel.IgnoreVersionCheck)
                                            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Custom", "IgnoreVersionCheck", "1");
                                    }));
                                if (!isContinue)
                                {
                                    IsLoading = false;
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without SaaS only the server's minimum client version is enforced; the
                        // message names both the current and the required client version.
                        if (verClient < ServerInfoDAO.ClientMinimumRequiredVersion)
                        {
                            DispatcherInvoke(
                                new Action(
                                () =>
                                {
                                    ACalMessageBox.ShowWarningAndError(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_USER_CLIENTVERSIONISTOOLOWTOLOGIN") + "\r\n" + LanguageHelper.Instance.GetString("LANG_MODULE_USER_CLIENTVERSIONSHOULDBEHIGHERTHAN_1"), verClient, ServerInfoDAO.ClientMinimumRequiredVersion));
                                }));
                            IsLoading = false;
                            return;
                        }
                    }

                    // Both sides have values at this point, so this is a plain integer comparison.
                    // Example: a client whose INI needs database version 12 against a server
                    // reporting 11 stops with the server-too-old message.
                    if (dbMinReq > ServerInfoDAO.DBVersion)
                    {
                        DispatcherInvoke(
                            new Action(
                            () =>
                            {
                                ACalMessageBox.ShowWarningAndError(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                    string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_USER_SERVERVERSIONISTOOLOWTOLOGIN") + "\r\n" + LanguageHelper.Instance.GetString("LANG_MODULE_USER_SERVERVERSIONSHOULDBEHIGHERTHAN_1"), ServerInfoDAO.DBVersion, dbMinReq));
                            }));
                        IsLoading = false;
                        return;
                    }
                }
                catch (InvalidOperationException ex)
                {
                    // An InvalidOperationException whose message mentions a connection string is
                    // treated as a configuration problem and offers the database dialog. Any other
                    // exception in this stage goes to ExceptionHelper on the UI thread.
                    if (ex.Message.ToLower().Contains("connectionstring"))
                    {
                        DispatcherInvoke(
                            new Action(
                            () =>
                            {
                                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_USER_ENTERTOCORRECTNETWORKCONFIG")) != MessageBoxResult.Yes)
                                {
                                    IsLoading = false;
                                }
                                else
                                {
                                    DBConfig();
                                    IsLoading = false;
                                }
                            }));
                        return;
                    }
                    DispatcherInvoke(
                            new Action(
                            () =>
                            {
                                ExceptionHelper.HandleException(ex);
                            }));
                    IsLoading = false;
                    return;
                }
                catch (ThreadAbortException)
                {
                    // Raised when LogIningCancel aborts the thread; only the busy state is reset
                    // here, because the cancel handler releases the server session itself.
                    IsLoading = false;
                    return;
                }
                catch (Exception ex)
                {
                    DispatcherInvoke(
                            new Action(
                            () =>
                            {
                                ExceptionHelper.HandleException(ex);
                            }));
                    IsLoading = false;
                    return;
                }

                try
                {
                    // Second stage, reached only after every version check has passed.
                    if (string.IsNullOrEmpty(Cal2Context.ServerConfiguration.ConnectionString))
                    {
                        DispatcherInvoke(
                             new Action(
                             () =>
                             {
                                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_USER_DATABASENOTCONNECT"));
                                IsLoading = false;
                             }));
                        return;
                    }
                    //根据配置文件来操作
                    UserDAO userDao
                        = new UserDAO();
                    // A missing user gets the same message as a wrong password, so the dialog does
                    // not say which of the two was wrong.
                    User user = userDao.GetUser(UserName);
                    if (user == null)
                    {
                        DispatcherInvoke(
                            new Action(
                            () =>
                            {
                                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_USER_USERNAMEORPASSWORDERROR"));
                                IsLoading = false;
                            }));
                        return;
                    }

                    // A null IsEnable counts as enabled, and a null IsDelete below counts as not
                    // deleted.
                    if (user.IsEnable.HasValue && !user.IsEnable.Value)
                    {
                        DispatcherInvoke(
                            new Action(
                            () =>
                            {
                                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_USER_USERHASBEENDISABLED"));
                                IsLoading = false;
                            }));
                        return;
                    }

                    if (user.IsDelete.HasValue && user.IsDelete.Value)
                    {
                        DispatcherInvoke(
                            new Action(
                            () =>
                            {
                                string errorMessage = LanguageHelper.Instance.GetString("LANG_MODULE_USER_USERHASBEENDISABLED");
                                // Deleted accounts are reported through ShowErrorWindow, which for
                                // the admin account also offers the reset dialog.
                                ShowErrorWindow(errorMessage,user);
                                IsLoading = false;
                            }));
                        return;
                    }

                    // Loads the password-security policy and this user's stored failure count
                    // before the lockout test. Example: PasswordWrongCount 5 with 5 stored
                    // failures blocks the attempt before the password is even compared. Admin is
                    // never counted, so it cannot be blocked this way.
                    LoadNecessarySystemSet(user?.UserName);
                    if ((PasswordSecurity?.IsPasswordWrongNoLoginEnabled ?? false) && LoginfailureCount >= PasswordSecurity.PasswordWrongCount)
                    {
                        DispatcherInvoke(
                          new Action(
                          () =>
                          {
                              IsLoading = false;
                              ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_USER_PASSWORDWRONGNOLOGININFO"));
                          }));
                        return;
                    }

                    string message;
                    // CheckUserPolicy may open password-change dialogs that replace Password, and
                    // may leave a notice in UserPolicyInfo; a false result blocks the login and
                    // shows its message.
                    if(!CheckUserPolicy(user, out message))
                    {
                        DispatcherInvoke(
                                new Action(
                                () =>
                                {
                                    IsLoading = false;
                                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), message);
                                }));
                        return;
                    }

                    // The typed password is hashed with MD5_16Encrypt and compared with the stored
                    // value, and a face login skips the comparison. Password is read after the
                    // policy checks, so a password just chosen in a change dialog is the one
                    // compared.
                    if (user.Password == MD5_16Encrypt(Password) || useFaceLogin)
                    {
                        if (!string.IsNullOrEmpty(UserPolicyInfo))
                        {
                            DispatcherInvoke(
                                new Action(
                                () =>
                                {
                                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), UserPolicyInfo);
                                }));
                        }
                        string clientID = "";
                        string clientIDCRC = "";
                        // The client ID file holds two ASCII lines: an ID and the
                        // MD5Hash.StringToMD5Hash value of that ID. Read errors are logged and
                        // leave both values empty.
                        if (File.Exists(Cal2FileSystem.Instance.ClientIDConfigFile))
                        {
                            using (StreamReader sr = new StreamReader(Cal2FileSystem.Instance.ClientIDConfigFile, Encoding.ASCII))
                            {
                                try
                                {
                                    if (sr.Peek() > 0)
                                        clientID = sr.ReadLine();
                                    if (sr.Peek() > 0)
                                        clientIDCRC = sr.ReadLine();
                                }
                                catch (Exception ex)
                                {
                                    Cal2Logger.Instance.Exception(ex);
                                }
                            }
                        }
                        // A missing line, or a hash that no longer matches its ID, creates a fresh
                        // ID: a new Cal2Guid and its hash overwrite the file, and the folder is
                        // created first when needed.
                        if (string.IsNullOrEmpty(clientID) || string.IsNullOrEmpty(clientIDCRC) || clientIDCRC != MD5Hash.StringToMD5Hash(clientID))
                        {
                            //如果 配置文件不存在,或者存储了 ID信息
                            string path = Path.GetDirectoryName(Cal2FileSystem.Instance.ClientIDConfigFile);
                            if (!Directory.Exists(path))
                            {
                                Directory.CreateDirectory(path);
                            }
                            clientID = Cal2Guid.NewGuid();
                            clientIDCRC = MD5Hash.StringToMD5Hash(clientID);
                            //注册， 保存到本地
                            using (StreamWriter sw = new StreamWriter(Cal2FileSystem.Instance.ClientIDConfigFile, false, Encoding.ASCII))
                            {
                                sw.WriteLine(clientID);
                                sw.WriteLine(clientIDCRC);
                            }
                        }
                        // Published before RegClient, which reads these two values to find or
                        // register this machine in the server's client table.
                        TestConfigurationGlobal.ClientID = clientID;
                        TestConfigurationGlobal.ClientIDCRC = clientIDCRC;

                        //user relation role need load test item settings
                        UUTTypeHelper.LoadUUTClassifications();

                        GlobalParam.Instance.LoginUserName = user.UserName;
                        GlobalParam.Instance.LoginDateTime = DateTime.Now;

                        // RegClient talks to the server's dongle service and database; on failure
                        // it has already logged or shown its message, so only the server session
                        // is released here.
                        if (!RegClient())
                        {
                            LogoutClient();
                            return;
                        }

                        #region Validate Sales Limit  muliti times year license, local sales related file, etc

                        // GlobalDAO is initialised before the sales check, which is passed Client
                        // so that it reads the sales configuration from the server.
                        GlobalDAO.Initialize(true);
                        if (!ValidSalesLimited(WelteNixwareVersion.Client))
                        {
                            LogoutClient();
                            return;
                        }

                        #endregion
                        // The user is recorded only now, after licensing has passed.
                        // LatestLoginTimeStr shows the previous login time, or the creation date
                        // for a first login, before LatestLoginTime moves to now and is saved.
                        this.User = user;
                        if (user.LatestLoginTime.HasValue)
                        {
                            this.User.LatestLoginTimeStr = user.LatestLoginTime.Value.ToString();
                        }
                        else
                        {
                            this.User.LatestLoginTimeStr = user.CreateDate.Value.ToString();
                        }
                        this.User.LatestLoginTime = DateTime.Now;
                        UserDAO.UpdateLatestLoginTime(this.User.NewUserID, this.User.LatestLoginTime.Value);
                        // Runs on the UI thread because LatestUsers is bound to the view: any
                        // older entry for this user is removed, the new one is inserted at the
                        // top, selected and written to the XML file, and the stored failure count
                        // is deleted.
                        DispatcherInvoke(
                           new Action(
                           () =>
                           {
                               LoginUserInfo loginUserInfo = new LoginUserInfo(user);
                               loginUserInfo.Password = this.Password;
                               loginUserInfo.IsRememberPassword = this.IsRememberPassword;
                               loginUserInfo.IsEnableOfflineMode = this.EnableOfflineMode;
                               LoginUserInfo existLoginUserInfo = LatestUsers.FirstOrDefault(u => u != null && u.UserName == user.UserName);
                               if (existLoginUserInfo != null)
                               {
                                   LatestUsers.Remove(existLoginUserInfo);
                               }
                               LatestUsers.Insert(0, loginUserInfo);
                               LatestUser = loginUserInfo;
                               SaveLatestUsers();

                               //密码错误次数归零
                               DeleteLoginfailureCount(user.UserName);

                           }));
                        //登录后，即发送日志！
                        WriteLog();
                        // RaiseCloseRequest(true) is the very last step, after the recent list has
                        // been updated and the login log written.
                        DispatcherInvoke(
                            new Action(
                            () =>
                            {
                                RaiseCloseRequest(true);
                            }));
                    }
                    else
                    {
                        // The busy state is cleared at once and the failure count is raised and
                        // stored before the error shows. The user's Remark is added as a password
                        // hint. Example: PasswordWrongCount 5 and a count that has just become 3
                        // adds 2 remaining attempts to the message.
                        IsLoading = false;
                        //登录失败后，也即发送日志！
                        UpdateLoginfailureCount(user.UserName);
                        DispatcherInvoke(
                            new Action(
                            () =>
                            {
                                string errorMessage = LanguageHelper.Instance.GetString("LANG_MODULE_USER_USERNAMEORPASSWORDERROR");
                                WriteLog(errorMessage, user.UserName);
                                if (!string.IsNullOrEmpty(user.Remark))
                                {
                                    errorMessage += Environment.NewLine +Environment.NewLine+ LanguageHelper.Instance.GetString("LANG_MODULE_USER_PASSWORDPROMPT") + ":  " + user.Remark;
                                }
                                if(IsProcessLoginfailureCount(user.UserName))
                                {
                                    errorMessage += Environment.NewLine +Environment.NewLine+ LanguageHelper.Instance.GetString("LANG_MODULE_USER_PASSWORDREMAININGATTEMPTSCOUNT") + (PasswordSecurity.PasswordWrongCount - LoginfailureCount).ToString();
                                }
                                ShowErrorWindow(errorMessage,user);
                                IsLoading = false;
                            }));
                    }
                    // Cleared again at the end, as at the start of the flow.
                    _useFaceLogin = false;
                }
                catch (Exception ex)
                {
                    // Any failure in the second stage is logged and ends the attempt. The hashing
                    // in MD5_16Encrypt fails on systems that enforce FIPS-compliant algorithms;
                    // that case is recognised by the message and stack text and handed to
                    // RegistryFixHelper.Fix.
                    Cal2Logger.Instance.Exception(ex);
                    IsLoading = false;
                    if (ex.Message.Contains("FIPS") && ex.StackTrace.Contains("MD5CryptoServiceProvider"))
                    {
                        RegistryFixHelper.Fix();
                    }
                }
            }));//End Thread
            // A background thread does not keep the process alive if the window closes while a
            // login is still running.
            thr.IsBackground = true;
            thr.Start();
        }



        #region private methods

        /// <summary>
        /// Ends this client's session on the dongle service of the configured server. Every error
        /// is swallowed, including a missing server configuration, so any failure path can call it.
        /// </summary>
        private void LogoutClient()
        {
            try
            {
                using (DongleServiceHelper dongleServiceClient 
                    = new DongleServiceHelper(Cal2Context.ServerConfiguration.ServerUri))
                {
                    dongleServiceClient.LogoutClient();
                }
            }
            catch { }
        }

        /// <summary>
        /// 人脸识别登录时的代码
        /// </summary>
        public void FaceRecognitionLogIn()
        {
            if (this._uiVisualizer == null)
            {
                this._uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
            }
            // The face dialog identifies the user. Any dialog result, true or false, is accepted
            // as long as LogInUser is set; the face flag then lets the password comparison in the
            // chosen flow pass.
            FaceRecognitionFullViewModel viewModel = new FaceRecognitionFullViewModel();
            bool? result = this._uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_FaceRecognitionFullView", viewModel, MyViewWindow);
            if (result.HasValue && viewModel.LogInUser != null)
            {
                User = viewModel.LogInUser;
                UserName = viewModel.LogInUser.UserName;
                _useFaceLogin = true;
                LogIn();
            }
        }

        /// <summary>
        /// Common entry for both login commands. It rereads the installer profile and rebuilds the
        /// licensed module list on every click, so changes made in the configuration dialogs take
        /// effect on the next attempt. Cal2Context.IsLoginNetworkVersion selects the network flow;
        /// otherwise the standalone database must pass CheckDatabase, or the attempt ends with the
        /// face flag cleared.
        /// </summary>
        private void LogIn()
        {
            //重新读取文件
            ACalInstallerProfile.Current.ReLoadInstallerProfile();

            // InitializeModules rebuilds SoftModules, and CompleteModulesInfo then names them and
            // drops those that cannot be used on this install.
            LicenseModuleHelper.InitializeModules(false);
            CompleteModulesInfo();

            //如果只是性能模块，则系统模块移除
            LicenseModuleHelper.SoftModules.RemoveAll(t => t.ModuleType == LicenseModuleType.DemoRecognition || t.ModuleType == LicenseModuleType.RecognitionDemo);

            //smt版本登陆限制
            if (!(ACalInstallerProfile.Current.InstallerParameter.IndustryVersion == ACalIndustryVersion.II))
            {
                // Walking backwards keeps the indices not yet visited valid while RemoveAt shifts
                // later items down. Outside industry version II, every module whose type is in
                // MetList moves to DisableSoftModules.
                for (int i = LicenseModuleHelper.SoftModules.Count - 1; i >= 0; i--)
                {
                    if (LicenseModuleHelper.MetList.Contains(LicenseModuleHelper.SoftModules[i].ModuleType))
                    {
                        LicenseModuleHelper.DisableSoftModules.Add(LicenseModuleHelper.SoftModules[i]);
                        LicenseModuleHelper.SoftModules.RemoveAt(i);
                    }
                }
            }
            if (ACalInstallerProfile.Current.InstallerParameter.IndustryVersion == ACalIndustryVersion.III)
            {
                // Industry version III keeps only the 多冲测试系统模块3 module type; every other module
                // moves to DisableSoftModules.
                for (int i = LicenseModuleHelper.SoftModules.Count - 1; i >= 0; i--)
                {
                    if (LicenseModuleHelper.SoftModules[i].ModuleType != LicenseModuleType.多冲测试系统模块3)
                    {
                        LicenseModuleHelper.DisableSoftModules.Add(LicenseModuleHelper.SoftModules[i]);
                        LicenseModuleHelper.SoftModules.RemoveAt(i);
                    }
                }
            }

            if (Cal2Context.IsLoginNetworkVersion())
            {
                LogInForNetworkEdition();
            }
            else if (!ACalStandaloneDbService.Instance.CheckDatabase() && !Cal2Context.IsLoginNetworkVersion())
            {
                _useFaceLogin = false;
                return;
            }
            else
            {
                LogInForStandaloneEdition();
            }
        }

        /// <summary>
        /// Standalone counterpart of the network flow: the same UI-thread checks, then a worker
        /// that validates the local licence, follow functions and sales limits, signs in to the
        /// LIMS platform on XCal installs, and applies the same user, lockout, policy and password
        /// rules against the local database. No client registration with a server takes place, and
        /// the user record is saved with UserDAO.UpdateUser.
        /// </summary>
        private void LogInForStandaloneEdition()
        {
            bool useFaceLogin = _useFaceLogin;
            _useFaceLogin = false;
            IsNecessary = true;
            if (string.IsNullOrEmpty(UserName))
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_USER_USERNAMEEMPTY"));
                return;
            }
            if (LatestUsers.All(u => u.UserName != UserName))
            {
                LogoPicture = GetImage(null);
            }
            IsLoading = true;
            thr = new Thread(new ThreadStart(() =>
            {
                try
                {
                    // Classifications are loaded first because the licence check and the count
                    // test below depend on them.
                    UUTTypeHelper.LoadUUTClassifications();
                    ACalStandaloneLicenseService service = new ACalStandaloneLicenseService();
                    // Licence validation runs on the UI thread because it may show dialogs, and
                    // the offline flag counts only when the network UI is shown. The worker then
                    // reads IsLoading to learn the outcome, which reflects it only when
                    // DispatcherInvoke has finished the action.
                    DispatcherInvoke(
                              new Action(
                              () =>
                              {
                                  if (!service.ValidSoftwareLicense(IsShowNetworkVersionUI && EnableOfflineMode))
                                  {
                                      IsLoading = false;
                                  }
                              }));
                    //thread over
                    if (!IsLoading)
                        return;

                    // Example: an activation day plus OFFLINE_LICENSE_LIMIT_DAYS of 30 gives the
                    // day thirty days later, formatted as a short date into the notice.
                    if (EnableOfflineMode && ACalProductInfo.OfflineActivateDate.HasValue)
                    {
                        string promptMsg = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_OFFLINELICENSE_LOGINNOTE");
                        DateTime date = ACalProductInfo.OfflineActivateDate.Value;
                        date = date.AddDays(ACalInstallerProfile.Current.InstallerParameter.OFFLINE_LICENSE_LIMIT_DAYS);
                        OfflineLoginInfo = string.Format(promptMsg,
                            date.ToString("d"));
                    }

                    ACalProductInfo.SetAuthurities();
                    // No UUT classification available: the activation window opens and the attempt
                    // ends whatever happens there.
                    if (UUTTypeHelper.UUTClassificationList.Count < 1)
                    {
                        DispatcherInvoke(
                                     new Action(
                                     () =>
                                     {
                                         bool action = false, limited = false;
                                         service.OpenActivationWindow(ref action, ref limited, true);
                                         IsLoading = false;
                                     }));
                        return;
                    }

                    FollowFunctionViewModel.Initialize();
                    // Trial installs of the Server or Standalone version need follow functions;
                    // when none exist the follow dialog opens, and declining it ends the attempt.
                    if (ACalProductInfo.SoftLicense.IsTrailVersion && !FollowFunctionViewModel.HasFollowFunction && (ACalProductInfo.SoftwareVersion == WelteNixwareVersion.Server || ACalProductInfo.SoftwareVersion == WelteNixwareVersion.Standalone))
                    {
                        DispatcherInvoke(
                           new Action(
                           () =>
                           {
                               if (!FollowFunctionViewModel.Show(MyViewWindow))
                               {
                                   IsLoading = false;
                               }
                           }));
                        if (!IsLoading)
                            return;
                    }

                    // Offline mode is checked as OfflineClient, which reads no sales
                    // configuration; otherwise the detected software version is used.
                    if (!ValidSalesLimited(this.EnableOfflineMode ? WelteNixwareVersion.OfflineClient : ACalProductInfo.SoftwareVersion))
                    {
                        return;
                    }

                    ACalProductInfo.SetFollowFunction(FollowFunctionViewModel.GetUnFollowFunction());

                    UserDAO db = new UserDAO();


                    if (IsXCal)
                    {
                        // XCal installs first try the LIMS platform named in the copilot INI file.
                        // The error handler is attached before the connection test, and a failed
                        // test skips the platform, leaving only the local credentials.
                        string xpviUrl = INIFile.ReadINIValue(Cal2FileSystem.Instance.CopilotConfigFile, "Settings", "PlatformURL");
                        string xpviDatasourceNo = INIFile.ReadINIValue(Cal2FileSystem.Instance.CopilotConfigFile, "Settings", "DataSourceNo");
                        var limsService = LimsPlatform.Default.LimsApiService;
                        limsService.UnknownErrorOccurred += new EventHandler<MimeZo.Models.EventParam_Lims_Base>(LimsService_UnknownErrorOccurred);
                        var response = limsService.TestConnection(new MimeZo.Services.Param_Lims_Login()
                        {
                            Host = xpviUrl,
                            AnalyticalModel = xpviDatasourceNo
                        });
                        // Only a platform connection test that returns OK leads to a platform
                        // login with the typed name and password.
                        if (response != null && response.Status == LimsResultStatus.OK)
                        {
                            try
                            {
                                //如果连接正常，则登陆平台
                                var reponse = limsService.Login(new MimeZo.Services.Param_Lims_Login()
                                {
                                    Host = xpviUrl,
                                    AnalyticalModel = xpviDatasourceNo,
                                    UserName = UserName,
                                    Password = Password
                                });

                                // A platform success creates the local user or updates its full
                                // name and password hash, so the local checks below pass with the
                                // same password. The session-expiry handler is attached only on
                                // this path.
                                if (reponse.Status == LimsResultStatus.OK)
                                {
                                    var pixUser = db.GetUser(UserName);
                                    if (pixUser == null)//创建用户
                                    {
                                        UserGroupDAO userGroupDAO = new UserGroupDAO();
                                        var rootGroups = db.GetUserGroupData();
                                        DateTime createTime = DateTime.Now;
                                        // A new platform user is created enabled and with
                                        // CreateDate equal to LatestLoginTime, which
                                        // ChangePasswordFirstLogin treats as a first login. It
                                        // joins the root groups whose IDs are 2, 3 and 1000.
                                        var pixNewUser = new User()
                                        {
                                            IsDelete = false,
                                            IsSystemUser = false,
                                            UserName = UserName,
                                            FullName = reponse.UserInfo.RealName,
                                            IsPlatform = true,
                                            IsEnable = true,
                                            Password = MD5_16Encrypt(Password),
                                            LatestLoginTime = createTime,
                                            CreateDate = createTime,
                                            UpdateDate = createTime,
                                            CreateUser = "admin"
                                        };

                                        var isSuccess = db.AddUserGroup(pixNewUser,
                                            rootGroups.Where(t => t.NewGroupID == "2" || t.NewGroupID == "3" || t.NewGroupID == "1000").ToList());
                                    }
                                    else//更新用户名 及 密码
                                    {
                                        pixUser.IsPlatform = true;
                                        pixUser.FullName = reponse.UserInfo.RealName;
                                        pixUser.Password = MD5_16Encrypt(Password);
                                        db.UpdateUser(pixUser);
                                    }
                                    GlobalParam.Instance.IsPlatformUser = true;
                                    limsService.LoginSessionExpired += new EventHandler<MimeZo.Models.EventParam_Lims_LoginSessionExpired>(LimsService_LoginSessionExpired);
                                }
                                else
                                {
                                    // A platform rejection stops every account except admin, which
                                    // falls through to the local check; an exception during
                                    // platform login also falls back to the local credentials.
                                    if (UserName != "admin")
                                    {
                                        DispatcherInvoke(
                                            new Action(
                                            () =>
                                            {
                                                ACalMessageBox.ShowError(reponse.Message);
                                                IsLoading = false;
                                            }));
                                        return;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                //登陆失败，则采用本地用户名密码
                            }
                        }
                    }

                    //获取用户信息
                    User user = db.GetUser(UserName);
                    if (user == null)
                    {
                        DispatcherInvoke(
                            new Action(
                            () =>
                            {
                                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_USER_USERNAMEORPASSWORDERROR"));
                                IsLoading = false;
                            }));
                        return;
                    }

                    //匹配 xcal 平台检校核心软件
                    if (IsXCal)
                    {
                        // On XCal installs only platform-synchronised users or admin may continue;
                        // anyone else gets the generic wrong-credentials message.
                        if (!(user.IsPlatform.GetValueOrDefault() || user.UserName == "admin"))
                        {
                            DispatcherInvoke(
                                new Action(
                                () =>
                                {
                                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_USER_USERNAMEORPASSWORDERROR"));
                                    IsLoading = false;
                                }));
                            return;
                        }
                    }

                    if (user.IsEnable.HasValue && !user.IsEnable.Value)
                    {
                        DispatcherInvoke(
                            new Action(
                            () =>
                            {
                                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_USER_USERHASBEENDISABLED"));
                                IsLoading = false;
                            }));
                        return;
                    }

                    // A deleted user here gets a plain error with the deleted text and no reset
                    // offer, unlike the network flow.
                    if (user.IsDelete.HasValue && user.IsDelete.Value)
                    {
                        DispatcherInvoke(
                            new Action(
                            () =>
                            {
                                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_USER_USERHASBEENDELETED"));
                                IsLoading = false;
                            }));
                        return;
                    }

                    LoadNecessarySystemSet(user?.UserName);
                    if ((PasswordSecurity?.IsPasswordWrongNoLoginEnabled ?? false) && LoginfailureCount >= PasswordSecurity.PasswordWrongCount)
                    {
                        DispatcherInvoke(
                          new Action(
                          () =>
                          {
                              IsLoading = false;
                              ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_USER_PASSWORDWRONGNOLOGININFO"));
                          }));
                        return;
                    }

                    string message;
                    if (!CheckUserPolicy(user, out message))
                    {
                        DispatcherInvoke(
                                new Action(
                                () =>
                                {
                                    IsLoading = false;
                                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), message);
                                }));
                        return;
                    }

                    // Same comparison as the network flow: the MD5_16Encrypt hash of the current
                    // Password, or a face login.
                    if (user.Password == MD5_16Encrypt(Password) || useFaceLogin)
                    {
                        if (!string.IsNullOrEmpty(UserPolicyInfo))
                        {
                            DispatcherInvoke(
                                new Action(
                                () =>
                                {
                                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), UserPolicyInfo);
                                }));
                        }
                        string clientID = "";
                        string clientIDCRC = "";
                        if (File.Exists(Cal2FileSystem.Instance.ClientIDConfigFile))
                        {
                            using (StreamReader sr = new StreamReader(Cal2FileSystem.Instance.ClientIDConfigFile, Encoding.ASCII))
                            {
                                try
                                {
                                    if (sr.Peek() > 0)
                                        clientID = sr.ReadLine();
                                    if (sr.Peek() > 0)
                                        clientIDCRC = sr.ReadLine();
                                }
                                catch (Exception ex)
                                {
                                    Cal2Logger.Instance.Exception(ex);
                                }
                            }
                        }
                        if (string.IsNullOrEmpty(clientID) || string.IsNullOrEmpty(clientIDCRC) || clientIDCRC != MD5Hash.StringToMD5Hash(clientID))
                        {
                            //如果 配置文件不存在,或者存储了 ID信息
                            string path = Path.GetDirectoryName(Cal2FileSystem.Instance.ClientIDConfigFile);
                            if (!Directory.Exists(path))
                            {
                                Directory.CreateDirectory(path);
                            }
                            clientID = Cal2Guid.NewGuid();
                            clientIDCRC = MD5Hash.StringToMD5Hash(clientID);
                            //注册， 保存到本地
                            using (StreamWriter sw = new StreamWriter(Cal2FileSystem.Instance.ClientIDConfigFile, false, Encoding.ASCII))
                            {
                                sw.WriteLine(clientID);
                                sw.WriteLine(clientIDCRC);
                            }
                        }
                        TestConfigurationGlobal.ClientID = clientID;
                        TestConfigurationGlobal.ClientIDCRC = clientIDCRC;

                        // Here GlobalDAO is initialised after the client ID is set and before the
                        // user is saved. PasswordStr receives the current plain Password on the
                        // user object.
                        GlobalDAO.Initialize(true);
                        GlobalParam.Instance.LoginUserName = user.UserName;
                        GlobalParam.Instance.LoginDateTime = DateTime.Now;
                        user.PasswordStr = Password;
                        this.User = user;
                        if (user.LatestLoginTime.HasValue)
                        {
                            this.User.LatestLoginTimeStr = user.LatestLoginTime.Value.ToString();
                        }
                        else
                        {
                            this.User.LatestLoginTimeStr = user.CreateDate.Value.ToString();
                        }
                        this.User.LatestLoginTime = DateTime.Now;
                        // BuildPolicyData runs before UpdateUser, which saves the new
                        // LatestLoginTime together with any policy change made by CheckUserPolicy
                        // on this same object.
                        user.BuildPolicyData();
                        db.UpdateUser(user);
                    // Same recent-list update as the network flow, run on the UI thread because
                    // LatestUsers is bound to the view.
                    DispatcherInvoke(
                       new Action(
                       () =>
                       {
                           LoginUserInfo loginUserInfo = new LoginUserInfo(user);
                           loginUserInfo.Password = this.Password;
                           loginUserInfo.IsRememberPassword = this.IsRememberPassword;
                           loginUserInfo.IsEnableOfflineMode = this.EnableOfflineMode;
                           LoginUserInfo existLoginUserInfo = LatestUsers.FirstOrDefault(u => u != null && u.UserName == user.UserName);
                           if (existLoginUserInfo != null)
                           {
                               LatestUsers.Remove(existLoginUserInfo);
                           }
                           LatestUsers.Insert(0, loginUserInfo);
                           LatestUser = loginUserInfo;
                           SaveLatestUsers();

                           //密码错误次数归零
                           DeleteLoginfailureCount(user.UserName);

                       }));
                        //登录后，即发送日志！
                        WriteLog();
                        DispatcherInvoke(
                            new Action(
                            () =>
                            {
                                RaiseCloseRequest(true);
                            }));
                    }
                    else
                    {
                        // Same failure handling as the network flow: busy state cleared, failure
                        // count raised and stored, then the error shown on the UI thread.
                        IsLoading = false;
                        //登录失败后，也即发送日志！
                        UpdateLoginfailureCount(user.UserName);
                        DispatcherInvoke(
                            new Action(
                            () =>
                            {
                                string errorMessage = LanguageHelper.Instance.GetString("LANG_MODULE_USER_USERNAMEORPASSWORDERROR");
                                WriteLog(errorMessage, user.UserName);
                                if (!string.IsNullOrEmpty(user.Remark))
                                {
                                    errorMessage += Environment.NewLine +Environment.NewLine+ LanguageHelper.Instance.GetString("LANG_MODULE_USER_PASSWORDPROMPT") + ":  " + user.Remark;
                                }
                                if (IsProcessLoginfailureCount(user.UserName))
                                {
                                    errorMessage += Environment.NewLine +Environment.NewLine+ LanguageHelper.Instance.GetString("LANG_MODULE_USER_PASSWORDREMAININGATTEMPTSCOUNT") + (PasswordSecurity.PasswordWrongCount-LoginfailureCount).ToString();
                                }
                                ShowErrorWindow(errorMessage, user);
                                IsLoading = false;
                            }));
                    }
                    _useFaceLogin = false;
                }
                catch (ThreadAbortException)
                {
                    IsLoading = false;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    IsLoading = false;
                    if (ex.Message.Contains("FIPS") && ex.StackTrace.Contains("MD5CryptoServiceProvider"))
                    {
                        RegistryFixHelper.Fix();
                    }
                }
            }));//End Thread
            thr.IsBackground = true;
            thr.Start();
        }

        /// <summary>
        /// Shows a generic unknown-error text followed by the service's own message, if one is
        /// present.
        /// </summary>
        private void LimsService_UnknownErrorOccurred(object sender, MimeZo.Models.EventParam_Lims_Base e)
        {
            DispatcherInvoke(
                new Action(
                () =>
                {
                    string errorMsg = e?.Response?.Msg;
                    string errorMessage = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_QRCODESETTING_UNKNOWNERROR") + Environment.NewLine + errorMsg;
                    ACalMessageBox.ShowError(errorMessage);
                }));
        }

        /// <summary>
        /// When the platform session expires the user is told whose session ended, and the
        /// application restarts on the UI thread.
        /// </summary>
        private void LimsService_LoginSessionExpired(object sender, MimeZo.Models.EventParam_Lims_LoginSessionExpired e)
        {
            DispatcherInvoke(
                new Action(
                () =>
                {
                    string realName = e?.LoggedinUserInfo?.UserInfo?.RealName;
                    string errorMessage = LanguageHelper.Instance.GetString("USER_MODULE_USER_LOGIN") + LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_EXPIRED") + "(" + realName + ")";
                    ACalMessageBox.ShowError(errorMessage);
                    ACalApplicationHelper.Restart(true);
                }));
        }

        //完善一些检校中的配置对象
        private void CompleteModulesInfo()
        {
            // Forces a fresh load of UUT classifications, then for each UUT type that maps to a
            // licence slot gives the last module of that type its UUT name, type ID and class ID.
            // A negative index means the type has no licence slot and is skipped.
            UUTTypeHelper.LoadUUTClassifications(true);
            for (int classIndex = 0; classIndex < UUTTypeHelper.UUTClassificationList.Count; classIndex++)
            {
                UUTClassification uutClass = UUTTypeHelper.UUTClassificationList[classIndex];
                for (int tIndex = uutClass.UUTTypeList.Count - 1; tIndex >= 0; tIndex--)
                {
                    int licenseArrayIndex = UUTTypeConstant.GetLicenseUUTTypeIndex(uutClass.UUTTypeList[tIndex].UUTTypeID);
                    if (licenseArrayIndex >= 0)
                    {
                        LicenseModuleInfo module = LicenseModuleHelper.SoftModules.Where(
                            t => (int)t.ModuleType == licenseArrayIndex).LastOrDefault();
                        if (module != null)
                        {
                            module.ModuleName = uutClass.UUTTypeList[tIndex].Name;
                            module.UUTTypeID = uutClass.UUTTypeList[tIndex].UUTTypeID;
                            module.UUTClassID = uutClass.ClassID;
                        }
                    }
                }
            }
            // Recognition and MET modules get fixed localized names instead of UUT names.
            LicenseModuleHelper.SoftModules.ForEach(
                t =>
                {
                    switch (t.ModuleType)
                    {
                        case LicenseModuleType.PressureMeterRecognition:
                            t.ModuleName = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_RECOGNITIONMOD");
                            break;
                        case LicenseModuleType.DemoRecognition:
                            t.ModuleName = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_RECOGNITIONMOD_T");
                            break;
                        case LicenseModuleType.ElectricRecognition:
                            t.ModuleName = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_RECOGNITIONMOD_E");
                            break;
                        case LicenseModuleType.RecognitionDemo:
                            t.ModuleName = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_RECOGNITIONMOD_TH");
                            break;
                        case LicenseModuleType.RecognitionDemoEnhanced:
                            t.ModuleName = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_RECOGNITIONMOD_M");
                            break;
                        case LicenseModuleType.MET:
                            t.ModuleName = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_MET_P");
                            break;
                        case LicenseModuleType.METDemo:
                            t.ModuleName = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_MET_T");
                            break;
                        case LicenseModuleType.MetEdition:
                            t.ModuleName = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_MET_TH");
                            break;
                    }
                }
            );
            // Each recognition module is dropped when UUTTypeHelper reports the matching
            // recognizer unusable.
            if (!UUTTypeHelper.CanUseProcessRecognizer())
                LicenseModuleHelper.SoftModules.RemoveAll(t => t.ModuleType == LicenseModuleType.ElectricRecognition);
            if (!UUTTypeHelper.CanUsePressureRecognizer())
                LicenseModuleHelper.SoftModules.RemoveAll(t => t.ModuleType == LicenseModuleType.PressureMeterRecognition);
            if (!UUTTypeHelper.CanUseElectricRecognizer())
                LicenseModuleHelper.SoftModules.RemoveAll(t => t.ModuleType == LicenseModuleType.RecognitionDemoEnhanced);
            // Modules without a serial number, or whose name still starts with DUT_, are removed
            // last, after all naming is done.
            LicenseModuleHelper.SoftModules.RemoveAll(t => t.ModuleSN == null || t.ModuleName.StartsWith("DUT_"));
        }

        /// <summary>
        /// Non-admin accounts get a plain error. For admin a three-button question offers an
        /// account reset that opens RetrieveSystemUserPasswordViewModel for that user; the third
        /// button is hidden and maps to Cancel. The question goes through DispatcherInvoke, so this
        /// can be called from either thread.
        /// </summary>
        private void ShowErrorWindow(string content,User user)
        {
            if (user.UserName != "admin")
            {
                ACalMessageBox.ShowError(content);
            }
            else
            {
                MessageBoxResult result = MessageBoxResult.Cancel;
                List<ACalMessageBoxButton> buttons = new List<ACalMessageBoxButton>()
                {
                    new ACalMessageBoxButton()
                    {
                        Content=LanguageHelper.Instance.GetString("LANG_MODULE_USER_RESETACCOUNT"),
                        ClickResult=MessageBoxResult.Yes
                    },
                    new ACalMessageBoxButton()
                    {
                        Content=LanguageHelper.Instance.GetString("LANG_BUTTON_OK"),
                        ClickResult=MessageBoxResult.No,
                        Visibility=Visibility.Visible
                    },
                    new ACalMessageBoxButton()
                    {
                        Content="充数",
                        Visibility=Visibility.Hidden,
                        ClickResult=MessageBoxResult.Cancel
                    }
                };
                DispatcherInvoke(
                    new Action(
                    () =>
                    {
                        result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_ERROR"), content, buttons);
                        if (result == MessageBoxResult.Yes)
                        {
                            if (this._uiVisualizer == null)
                            {
                                this._uiVisualizer =
                                    ServiceLocator.Instance.Resolve<IUIVisualizer>();
                            }
                            RetrieveSystemUserPasswordViewModel viewModel = new RetrieveSystemUserPasswordViewModel(user);
                            bool? retrieveResult = this._uiVisualizer.ShowDialog("Cal2UI_Users_RetrieveSystemUserPasswordView", viewModel);
                        }

                    }));
            }
        }

        /// <summary>
        /// Enforces a time-limited or instalment sale for licensed, non-demo installs. Local
        /// versions keep the sales configuration in several default files that are created, deleted
        /// or synchronised here; Client reads it from the server and OfflineClient reads none. When
        /// the limit is near or over, or IsLogin is false, a dialog opens, and dismissing it while
        /// expired downgrades trial modules. Every path returns true, so callers always continue.
        /// </summary>
        private bool ValidSalesLimited(WelteNixwareVersion softVersion, bool IsLogin = true)
        {
            if (!ACalProductInfo.SoftLicense.IsTrailVersion && !ACalProductInfo.IsSalesDemoVersion)
            {
                //Validate Sales Limit 
                //local version and network version use this configuration file
                //Network version use server exe directory as it's default guid location
                //Availability Check:License file==> configuration file ==> HKCU File(don't implement, as HKCU file maybe deleted) 
                //if LicenseCfgFile file exists, and SalesCfgFile file don't exist, use LicenseCfgFile file, else use SalesCfgFile file
                //if configuration file HKCU File,they are the same, use this info;if different, use the HKCU file info.
                ACalInstallerParameter installerPara = ACalInstallerProfile.Current.InstallerParameter;
                #region network version or local version client version--sales limit number
                // Only local versions manage the default sales files; Client and OfflineClient
                // skip straight to the check below.
                if (softVersion != WelteNixwareVersion.Client && softVersion != WelteNixwareVersion.OfflineClient)
                {
                    //server version only create sales configuration when client connect to it;otherwise, use local default path data to validate sales limit
                    if ((installerPara.SALES_LIMIT_DAYS > 0 || installerPara.PaymentTimes > 0) && !File.Exists(Cal2FileSystem.Instance.SalesBakFile))
                    {
                        // A new configuration is created only when a day limit or instalment count
                        // is set, no sales backup file exists, none of the default files exist and
                        // this is a real login. With no limit set, or with a backup file present,
                        // all default files are deleted instead.
                        if (ACalSalesConfiguration.Base.SalesConfiguration.CfgPathList.Count(t => File.Exists(t)) == 0 && IsLogin)
                        {
                            //create new sales configuration file
                            ACalSalesConfiguration.Base.SalesConfiguration cfg = new ACalSalesConfiguration.Base.SalesConfiguration(); ;
                            cfg.Type = ACalSalesConfiguration.Base.SalesConfigurationType.LimitDateTime;
                            cfg.StartTime = cfg.ACalLastLoginTime = DateTime.Now;
                            if (installerPara.SALES_LIMIT_DAYS > 0)
                                cfg.AllowedDays = installerPara.SALES_LIMIT_DAYS;
                            cfg.MsgWhenExpired = string.IsNullOrEmpty(installerPara.SALES_OVERDUE_MSG) ? LanguageHelper.Instance.GetString("LANG_SERVICE_CORESERVICERESPONSESTATUS_TRIAL_OVERDUE_DAYS_ABNORMAL") : installerPara.SALES_OVERDUE_MSG;
                            if (installerPara.PaymentTimes > 0)
                            {
                                cfg.PaymentTimes = installerPara.PaymentTimes;
                                cfg.PaymentMonthPoints = installerPara.PaymentMonthPoints;
                                cfg.CurrentPaymentIndex = 1;
                            }

                            // The Guid is the last dash-separated part of the licence number, then
                            // the current instalment index, then its month padded to two digits.
                            // Example: a licence ending in -4711 with index 1 and month 6 gives
                            // 4711106.
                            string guid = ACalProductInfo.SoftLicense.LicenseNumber.Split('-').LastOrDefault();
                            var payInfo = cfg.PaymentMonthPoints.Where(t => t.Sequence == cfg.CurrentPaymentIndex.ToString()).LastOrDefault();
                            guid = guid + cfg.CurrentPaymentIndex.ToString() + payInfo.Month.ToString().PadLeft(2, '0');
                            cfg.Guid = guid;
                            ACalSalesConfiguration.Base.SalesConfiguration.WriteFilesToDefaultPaths(cfg);

                        }
                    }
                    else
                    {
                        //if no sales configuration file, delete if exists
                        ACalSalesConfiguration.Base.SalesConfiguration.DeleteAllDefaultCfgs();                      
                    }

                    // If only some default files exist, the first existing one is copied to every
                    // missing path, creating folders as needed, so all copies agree before they
                    // are read.
                    if (ACalSalesConfiguration.Base.SalesConfiguration.CfgPathList.Count(t => !File.Exists(t)) > 0)
                    {
                        if (ACalSalesConfiguration.Base.SalesConfiguration.CfgPathList.Count(t => File.Exists(t)) > 0)
                        {
                            string defaultCfg = ACalSalesConfiguration.Base.SalesConfiguration.CfgPathList.First(t => File.Exists(t));
                            foreach (string t in ACalSalesConfiguration.Base.SalesConfiguration.CfgPathList)
                            {
                                if (!File.Exists(t))
                                {
                                    string path = System.IO.Path.GetDirectoryName(t);
                                    if (!Directory.Exists(path))
                                    {
                                        Directory.CreateDirectory(path);
                                    }
                                    File.Copy(defaultCfg, t);
                                }
                            }
                        }
                    }
                }
                #endregion
                // The check runs only when a configuration exists locally or, for Client, may
                // exist on the server.
                if (ACalSalesConfiguration.Base.SalesConfiguration.CfgPathList.Count(t => File.Exists(t)) > 0 || softVersion == WelteNixwareVersion.Client)
                {
                    bool IsSalesLimitOK = true;
                    DateTime ExpireDay = DateTime.Now;
                    ACalSalesConfiguration.Base.SalesConfiguration cnf = null;
                    if (softVersion == WelteNixwareVersion.Client)
                    {
                        using (DongleServiceHelper helper = new DongleServiceHelper(Cal2Context.ServerConfiguration.ServerUri))
                        {
                            // The server returns the configuration for this licence number as XML
                            // text; null means the server holds none, and cnf stays null.
                            string seriallizeData = helper.GetSalesConfiguration(ACalProductInfo.SoftLicense.LicenseNumber).SalesConfiguration;
                            //有客户端检验 server端下的时间控制文件
                            if (seriallizeData != null)
                            {
                                cnf = Cal2.Util.SerializerFactory.XmlDeserialize((new ACalSalesConfiguration.Base.SalesConfiguration()).GetType(), Encoding.UTF8.GetBytes(seriallizeData)) as ACalSalesConfiguration.Base.SalesConfiguration;
                            }
                        }
                    }
                    else if (softVersion != WelteNixwareVersion.OfflineClient)
                        {
                            cnf = ACalSalesConfiguration.Base.SalesConfiguration.ReadFilesFromDefaultPaths();
                        }
                    #region time limited---step1 1)sales configuration file exists;
                    if (cnf != null)
                    {
                        // A start or last-login time in the future means the clock was set back,
                        // and the limit fails. Otherwise whole elapsed days are compared: a day
                        // limit of -1 switches to instalments, each month counting as 30 days.
                        // Example: 90 allowed days and 90.4 elapsed days give 90, not below 90, so
                        // the limit fails.
                        DateTime start = cnf.StartTime;
                        DateTime lastLoginTime = cnf.ACalLastLoginTime;
                        int allowedDays = cnf.AllowedDays;
                        //1.valid change datetime rollback
                        if (start > DateTime.Now || lastLoginTime > DateTime.Now)
                        {
                            IsSalesLimitOK = false;
                        }
                        else
                        {
                            TimeSpan sp = DateTime.Now - start;
                            int trialedDays = sp.Days;
                            if (allowedDays > -1)
                            {
                                ExpireDay = start.AddDays(allowedDays);
                                if (trialedDays >= allowedDays)
                                {
                                    IsSalesLimitOK = false;
                                }
                            }
                            else if (cnf.PaymentTimes > 0)
                            {
                                var payInfo = cnf.PaymentMonthPoints.Where(t => t.Sequence == cnf.CurrentPaymentIndex.ToString()).LastOrDefault();
                                if (payInfo != null)
                                {
                                    ExpireDay = start.AddDays(payInfo.Month * 30);//一月为30天计算
                                    if (trialedDays >= payInfo.Month * 30)
                                    {
                                        IsSalesLimitOK = false;
                                    }
                                }
                            }
                            //修复连续指定天后，退出软件卸载后重新回到第一天的问题
                            if (IsSalesLimitOK)
                            {
                                // Each passing check moves ACalLastLoginTime forward and rewrites
                                // the default files, so setting the clock back before this stamp
                                // fails the next check.
                                cnf.ACalLastLoginTime = DateTime.Now;
                                ACalSalesConfiguration.Base.SalesConfiguration.WriteFilesToDefaultPaths(cnf);
                            }
                        }
                    }

                    //如果是登录时，且时间不足15天或者已经到期，则需要提示
                    if (!IsLogin || IsSalesLimitOK == false || (ExpireDay - DateTime.Now).Days < 15)
                    {
                        // Reached when the limit failed, fewer than 15 whole days remain, or the
                        // shortcut called with IsLogin false. Example: 14.9 days left gives Days
                        // 14 and opens the dialog. Without a configuration there is nothing to
                        // show.
                        if (cnf == null)
                            return true;
                        Action action = new Action(() =>
                        {
                            try
                            {
                                if (this._uiVisualizer == null)
                                {
                                    this._uiVisualizer =
                                        ServiceLocator.Instance.Resolve<IUIVisualizer>();
                                }
                                SalesLimitedInputValueViewModel viewModel =
                                    new SalesLimitedInputValueViewModel(cnf, ExpireDay, softVersion, IsLogin);
                                bool? result = this._uiVisualizer.ShowDialog("Cal2UI_Users_SalesLimitedInputValueView", viewModel);
                                // Closing the dialog without a true result while the limit has
                                // failed sets every trialing module's permission to None for this
                                // session.
                                if ((!result.HasValue || !result.Value) && !IsSalesLimitOK)
                                {
                                    //模块授权去掉 试用
                                    try
                                    {
                                        LicenseModuleHelper.SoftModules.Where(
                                        (LicenseModuleInfo t) => t.Permission == LicenseModulePermission.Trialing
                                        ).ForEach(t => t.Permission = LicenseModulePermission.None);

                                    }
                                    catch (Exception ex)
                                    {
                                        Cal2Logger.Instance.Exception(ex);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Cal2Logger.Instance.Exception(ex);
                            }
                        });
                        DispatcherInvoke(action);
                    }
                    #endregion
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Aborting raises ThreadAbortException inside the worker, whose handler clears IsLoading;
        /// the server session is then released and the busy state reset here too, which also covers
        /// the case where no worker exists.
        /// </summary>
        private void LogIningCancel()
        {
            if (thr != null)
                thr.Abort();
            LogoutClient();
            IsLoading = false;
        }

        /// <summary>
        /// Produces the 16-character hash stored in User.Password: the MD5 of the text in the
        /// system default code page, keeping only bytes 4 to 11 as uppercase hex without dashes.
        /// Null is hashed as the empty string. Example: the 16-byte digest gives 8 bytes,
        /// BitConverter writes 23 characters with 7 dashes, and removing them leaves 16.
        /// </summary>
        private string MD5_16Encrypt(string str)
        {
            if (str == null)
                str = string.Empty;
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            string md5Str = BitConverter.ToString(md5.ComputeHash(Encoding.Default.GetBytes(str)), 4, 8);
            md5Str = md5Str.Replace("-", "");
            return md5Str;
        }

        /// <summary>
        /// Registers this client with the network server and installs the licence it returns. The
        /// dongle check uses the SaaS licence number and customer name for SaaS servers and empty
        /// strings otherwise; the returned module list replaces SoftModules, and the factory
        /// licence and trial data are decoded. It then applies the licence, saves an offline
        /// activation file, and finds or creates this machine's row in the Clients table.
        /// </summary>
        private bool RegClient()
        {
            try
            {
                //register Client
                string id = TestConfigurationGlobal.ClientID;
                string idCRC = TestConfigurationGlobal.ClientIDCRC;
                DongleServiceHelper dongleServiceClient
                    = new DongleServiceHelper(Cal2Context.ServerConfiguration.ServerUri);
                CheckDongleResponse response = null;
                if (Cal2Context.ServerConfiguration.IsSass)
                    response = dongleServiceClient.CheckDongle(Cal2Context.ServerConfiguration.LicenseNumber, Cal2Context.ServerConfiguration.CustomerName);
                else
                    response = dongleServiceClient.CheckDongle(string.Empty, string.Empty);
                try
                {
                    LicenseModuleHelper.SoftModules 
                    = SerializerFactory.XmlDeserialize(LicenseModuleHelper.SoftModules.GetType(), System.Text.Encoding.UTF8.GetBytes(response.SoftModules))
                        as List<LicenseModuleInfo>;
                }
                catch
                {
                    // If the returned module list cannot be deserialised, the login stops with the
                    // connect-and-update message.
                    DispatcherInvoke(
                        new Action(
                        () =>
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_USER_CONNECTACALSERVICEFAILTOUPDATE"));
                            IsLoading = false;
                        }));
                    return false;
                }

                LicenseInfo license = new LicenseInfo();
                try
                {
                    // The factory profile is a Base64 byte block converted into the LicenseInfo
                    // structure; a decoding failure is logged and ends the attempt.
                    byte[] temp = Convert.FromBase64String(response.FactoryProfile);
                    license = (LicenseInfo)StructureHelper.ByteToStruct(temp, typeof(LicenseInfo));
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    license.FactoryLicensePoints = -1;
                    IsLoading = false;
                    return false;
                }
                if (response.Status != CoreServiceResponseStatus.OK &&
                    response.Status != CoreServiceResponseStatus.WarningOldLocalData
                    && response.Status != CoreServiceResponseStatus.DemoFirst) //Demo And OldLocalData
                {
                    // The message key is built from the status name, so every status needs a
                    // matching LANG_SERVICE_CORESERVICERESPONSESTATUS_ resource. For
                    // OVER_BUYPOINTS the user may open the session list, limited to sessions of
                    // this account's licence number when the SaaS configuration is enabled.
                    string errMsgKey = string.Format("LANG_SERVICE_CORESERVICERESPONSESTATUS_{0}", response.Status.ToString());
                    DispatcherInvoke(
                        new Action(
                        () =>
                        {
                            if (errMsgKey.Equals("LANG_SERVICE_CORESERVICERESPONSESTATUS_OVER_BUYPOINTS"))
                            {
                                if (ACalMessageBox.WarningOkCancel(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                    LanguageHelper.Instance.GetString(errMsgKey) + Environment.NewLine + LanguageHelper.Instance.GetString(errMsgKey + "_OPTION")).Equals(MessageBoxResult.OK))
                                {
                                    IUIVisualizer UIService = ServiceLocator.Instance.Resolve<IUIVisualizer>();
                                    ClientSession[] sessions = dongleServiceClient.GetAllSessions();
                                    try
                                    {
                                        //如果是标准sass版本，只能的显示自己本身账号占用的注册点
                                        var resp = dongleServiceClient.GetSaaSConfig();
                                        if (resp.Config.Enable)
                                        {
                                            sessions = sessions.Where(t => t.LicenseNumber.Trim() == Cal2Context.ServerConfiguration.LicenseNumber.Trim()).ToArray();
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Cal2Logger.Instance.Exception(ex);
                                    }
                                    SessionListViewModel session = new SessionListViewModel(sessions.ToList(), license, Cal2Context.ServerConfiguration.ServerName);
                                    UIService.ShowDialog("Cal2UI_SoftwareBusiness_SessionListView", session, MyViewWindow);
                                }
                            }
                            else
                            {
                                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", errMsgKey);
                            }
                            IsLoading = false;
                        }));
                    return false;
                }

                TrialData td = new TrialData();
                try
                {
                    if (response.TrialData != null)
                    {
                        byte[] temp = Convert.FromBase64String(response.TrialData);
                        td = (TrialData)StructureHelper.ByteToStruct(temp, typeof(TrialData));
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    IsLoading = false;
                    return false;
                }
                // An expired licence with trial data warns when the trial end lies less than 15
                // days after its last update.
                if (license.IsDeadLine() && !td.IsEmpty())
                {
                    if ((td.TrialEndDate - td.TrialUpdateDate).TotalDays < 15)
                    {
                        DispatcherInvoke(
                            new Action(
                            () =>
                            {
                                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION")
                             , string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_USER_EXPIREDDATEPROMPT"), td.TrialEndDate.ToLongDateString()));
                            }));
                    }
                }

                // The server clock is used only when it differs from the local clock by fewer than
                // OFFLINE_LICENSE_LIMIT_DAYS days; otherwise, or when it cannot be read, the local
                // time is saved with the offline activation file.
                DateTime dtNow = DateTime.Now;
                BaseServiceHelper baseService = new BaseServiceHelper(Cal2Context.ServerConfiguration.ServerUri);
                try
                {
                    DateTime oTime = baseService.GetServerDateTime();
                    if (Math.Abs((DateTime.Now - oTime).TotalDays) < ACalInstallerProfile.Current.InstallerParameter.OFFLINE_LICENSE_LIMIT_DAYS)
                    {
                        dtNow = oTime;
                    }
                }
                catch { }
                // With no module permitted at all the login stops; DISABLE_TRIAL from the
                // installer profile the server sends chooses between the trial message and the
                // unregistered message.
                if (LicenseModuleHelper.SoftModules.All(t => t.Permission == LicenseModulePermission.None))
                {
                    bool isDisableTrial = (SerializerFactory.XmlDeserialize(typeof(ACalInstallerParameter), System.Text.Encoding.UTF8.GetBytes(dongleServiceClient.GetInstallerProfile().InstallerProfileFile)) as ACalInstallerParameter).DISABLE_TRIAL.GetValueOrDefault();
                    DispatcherInvoke(
                        new Action(
                        () =>
                        {
                            ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                LanguageHelper.Instance.GetString(isDisableTrial ? "LANG_SOFTREGISTER_TRIALMESSAGE" : "LANG_MODULE_USER_SOFTALLUNREGISTERED"));
                        }));
                    IsLoading = false;
                    return false;
                }

                //submodule needs it
                ACalProductInfo.SetLicenseInfo(license);
                // Authorities and follow functions are derived from the licence just set; then the
                // software version becomes Client and every trialing module stores its trial data.
                ACalProductInfo.SetAuthurities();
                FollowFunctionViewModel.Initialize();
                ACalProductInfo.SetFollowFunction(FollowFunctionViewModel.GetUnFollowFunction());
                ACalStandaloneLicenseService aCalStandaloneLicenseService = new ACalStandaloneLicenseService();

                aCalStandaloneLicenseService.SaveOfflineActivationFile(license, dtNow);
                ACalProductInfo.SoftwareVersion = WelteNixwareVersion.Client;

                foreach (LicenseModuleInfo licenseModule in LicenseModuleHelper.SoftModules.Where(
                    (LicenseModuleInfo t) => t.Permission == LicenseModulePermission.Trialing
                    ))
                {
                    LicenseModuleHelper.UpdateModuleTrialData(licenseModule, licenseModule.TrialData);
                }

                //生成客户端ID；
                int clientCount = int.MaxValue;
                // The machine is looked up by the ID and hash from the client ID file. Failing
                // that, a row with the same MAC address and a consistent ID and hash pair is
                // reused and written back to the local file; otherwise a new row is added. A known
                // row gets its MAC address and machine name refreshed when the MAC has changed.
                using (Cal2Context dbContext = Cal2Context.CreateInstance(false))
                {
                    int localCount = dbContext.Clients.Count();
                    if (localCount > clientCount)
                    {
                        return false;
                    }
                    DomainModel.TestConfiguration.Client client
                            = dbContext.Clients.FirstOrDefault(t => t.Data1 == id && t.Data3 == idCRC);
                    //设置初始化ID的系统权限（即登录界面时，每次都读取配置文件）
                    if (client == null)
                    {
                        string hardwareID = "";
                        string machineName = "";
                        try
                        {
                            hardwareID = SystemInfo.GetMacAddress();
                            machineName = System.Net.Dns.GetHostName();
                        }
                        catch { }
                        if (!string.IsNullOrEmpty(hardwareID))
                            client = dbContext.Clients.FirstOrDefault(t => t.Data2.Equals(hardwareID));

                        if (client != null && !string.IsNullOrEmpty(client.Data1) && !string.IsNullOrEmpty(client.Data3)
                            && MD5Hash.StringToMD5Hash(client.Data1).Equals(client.Data3))
                        {
                            //重新写配置文件
                            using (StreamWriter sw = new StreamWriter(Cal2FileSystem.Instance.ClientIDConfigFile, false, Encoding.ASCII))
                            {
                                sw.WriteLine(client.Data1);
                                sw.WriteLine(client.Data3);
                                TestConfigurationGlobal.ClientID = client.Data1;
                            }
                        }
                        else
                        {
                            if (localCount + 1 > clientCount)
                            {
                                return false;
                            }
                            client
                                = new DomainModel.TestConfiguration.Client()
                                {
                                    Data1 = id,
                                    Data2 = hardwareID,
                                    Data3 = idCRC,
                                    Data4 = machineName,
                                    CreateDate = DateTime.Now,
                                    DataID = Cal2Guid.NewGuid()
                                };
                            dbContext.Clients.Add(client);
                            // SaveChanges returning 0 means the row was not written, and
                            // registration fails with a message.
                            if (dbContext.SaveChanges() == 0)
                            {
                                DispatcherInvoke(
                                   new Action(
                                   () =>
                                   {
                                       ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_USER_REGCLIENTFAILED"));
                                       IsLoading = false;
                                   }));
                                return false;
                            }
                        }
                    }
                    else
                    {
                        string hardwareID = "";
                        string machineName = "";
                        try
                        {
                            hardwareID = SystemInfo.GetMacAddress();
                            machineName = System.Net.Dns.GetHostName();
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }
                        if (!string.IsNullOrEmpty(hardwareID))
                        {
                            //重新写 机器名数据，mac地址
                            if (string.IsNullOrEmpty(client.Data2) || client.Data2 != hardwareID)
                            {
                                client.Data2 = hardwareID;
                                client.Data4 = machineName;
                                dbContext.SaveChanges();
                            }
                        }
                    }
                }
                return true;
            }
            catch (EndpointNotFoundException ex)
            {
                // An unreachable server endpoint gets its own connection message; every other
                // exception is logged and only clears the busy state.
                Cal2Logger.Instance.Exception(ex);
                DispatcherInvoke(
                   new Action(
                   () =>
                   {
                       ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_USER_CONNECTACALSERVICEFAIL"));
                       IsLoading = false;
                   }));
                return false;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                DispatcherInvoke(
                   new Action(
                   () =>
                   {
                       IsLoading = false;
                   }));
                return false;
            }
        }

        /// <summary>
        /// Writes a login entry to the system log when logging is enabled. With a user name it uses
        /// CreateLogBeforeLogin, which the failed-password paths use; without one it uses
        /// CreateLog. Every exception is ignored, so logging never stops a login.
        /// </summary>
        private void WriteLog(string content = "", string userName = "")
        {
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                try
                {
                    SystemLog systemLog = new SystemLog();

                    string classification = LanguageHelper.Instance.GetString("MODULE_CLASS_SYSTEM");
                    string purview = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_PURVIEW");
                    string operatorName = LanguageHelper.Instance.GetString("USER_MODULE_USER_LOGIN");

                    if (string.IsNullOrEmpty(userName))
                    {
                        systemLog = SystemLog.CreateLog(classification, purview, operatorName, content, false);
                    }
                    else
                    {
                        systemLog = SystemLog.CreateLogBeforeLogin(userName, classification, purview, operatorName, content);
                    }

                    Cal2.DataAccess.DataClass.SystemLogDAO systemDB = new Cal2.DataAccess.DataClass.SystemLogDAO();
                    bool result = systemDB.AddLog(systemLog);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Loads the password-security policy into both GlobalParam and the field, then the
        /// system-log settings, then the failure count that depends on that policy.
        /// </summary>
        private void LoadNecessarySystemSet(string userName)
        {
            GlobalParam.Instance.PasswordSecurity = PasswordSecurity = GlobalParamDAO.LoadPasswordSecurity();
            GlobalParamDAO.LoadSystemLog();
            LoginfailureCount = GetLoginfailureCount(userName);
        }

        /// <summary>
        /// Failures are counted only with the lockout policy on, a non-empty name and a user other
        /// than admin.
        /// </summary>
        private bool IsProcessLoginfailureCount(string userName)
        {
            return (PasswordSecurity?.IsPasswordWrongNoLoginEnabled ?? false) && !string.IsNullOrEmpty(userName) && userName!="admin";
        }

        private int GetLoginfailureCount(string userName)
        {
            if (IsProcessLoginfailureCount(userName))
            {
                return GlobalParamDAO.GetLoginfailureCount(userName);
            }
            return 0;
        }

        /// <summary>
        /// The in-memory count is raised first and the same value stored, so the remaining-attempts
        /// message already uses the new count.
        /// </summary>
        private void UpdateLoginfailureCount(string userName)
        {
            if (IsProcessLoginfailureCount(userName))
            {
                LoginfailureCount++;
                GlobalParamDAO.UpdateLoginfailureCount(userName, LoginfailureCount);
            }
        }

        private void DeleteLoginfailureCount(string userName)
        {
            if (IsProcessLoginfailureCount(userName))
            {
                GlobalParamDAO.DeleteLoginfailureCount(userName);
            }
        }

        /// <summary>
        /// Runs four checks in order and stops at the first failure, returning its message. The
        /// password dialogs can replace Password, which the caller then compares. On success the
        /// message left by the last check becomes UserPolicyInfo.
        /// </summary>
        private bool CheckUserPolicy(User user, out string message)
        {
            UserPolicyInfo = string.Empty;
            if (!ChangePasswordFirstLogin(user, out message))
            {
                return false;
            }
            if (!ChangePasswordNextLogin(user, out message))
            {
                return false;
            }
            if (!UserAutoInvalid(user, out message))
            {
                return false;
            }
            if (!PasswordAutoInvalid(user, out message))
            {
                return false;
            }
            if (!string.IsNullOrEmpty(message))
            {
                UserPolicyInfo = message;
            }
            return true;
        }

        /// <summary>
        /// Shows the change-password dialog on the UI thread and hands the new password back
        /// through locals captured by the dialog action; a cancelled dialog gives false and an
        /// empty password. A successful change is written to the system log with the dialog title.
        /// </summary>
        private bool ChangePassword(User user, string titleResxName, out string newPassword)
        {
            string tempPassword = string.Empty;
            bool result = false;
            if (this._uiVisualizer == null)
            {
                this._uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
            }
            DispatcherInvoke(
                new Action(
                () =>
                {
                    ChangePasswordViewModel viewModel = new ChangePasswordViewModel(user);
                    viewModel.Title = LanguageHelper.Instance.GetString(titleResxName);
                    bool? uiResult = this._uiVisualizer.ShowDialog("Cal2Module_ChangeUserPassword", viewModel);
                    if (uiResult.HasValue && uiResult.Value)
                    {
                        WriteLog(LanguageHelper.Instance.GetString(titleResxName));
                        tempPassword = viewModel.NewPassword;
                        result = true;
                    }
                }));

            newPassword = tempPassword;

            return result;
        }

        private bool ChangePasswordFirstLogin(User user, out string message)
        {
            bool result = false;
            message = string.Empty;

            // A first login is recognised by CreateDate equal to LatestLoginTime, which holds
            // until a successful login stores a new LatestLoginTime.
            if (user.Policy.ChangePasswordFirtLogin && user.CreateDate == user.LatestLoginTime)
            {
                string password;
                if (ChangePassword(user, "LANG_MODULE_USER_CHANGEPASSWORDFIRSTLOGIN", out password))
                {
                    Password = password;
                    result = true;
                }
                else
                {
                    message = LanguageHelper.Instance.GetString("LANG_MODULE_USER_CHANGEPASSWORDFIRSTLOGININFO");
                }
            }
            else
            {
                result = true;
            }

            return result;
        }

        private bool ChangePasswordNextLogin(User user, out string message)
        {
            bool result = true;
            message = string.Empty;

            // After a successful change the flag is cleared on the user object only; the
            // standalone flow later runs BuildPolicyData and UpdateUser on that same object.
            if (user.Policy.ChangePasswordNextLogin)
            {
                string password;
                if (ChangePassword(user, "LANG_MODULE_USER_CHANGEPASSWORDNEXTLOGINTITLE", out password))
                {
                    Password = password;
                    user.Policy.ChangePasswordNextLogin = false;
                }
                else
                {
                    result = false;
                    message = LanguageHelper.Instance.GetString("LANG_MODULE_USER_CHANGEPASSWORDNEXTLOGININFO");
                }
            }
            return result;
        }

        private bool UserAutoInvalid(User user, out string message)
        {
            message = string.Empty;

            if (user.Policy.UserAutoInvalid)
            {
                // After UserInvalidTime the account is refused; before it, the expiry time is
                // returned as a notice.
                if (DateTime.Now > user.Policy.UserInvalidTime)
                {
                    message = LanguageHelper.Instance.GetString("LANG_MODULE_USER_USEREXPIRESINFO");
                    return false;
                }
                message = LanguageHelper.Instance.GetString("LANG_MODULE_USER_USEREXPIRESTIME") + user.Policy.UserInvalidTime.ToString();
            }

            return true;
        }

        private bool PasswordAutoInvalid(User user, out string message)
        {
            message = string.Empty;
            if (user.Policy.PasswordAutoInvalid)
            {
                // Expiry is LastModifyPasswordTime plus PasswordInvalidTimeSpan. Past it the user
                // must change the password or the login fails; before it a notice appears when
                // fewer days remain than the reminder span. Example: a 7-day reminder with 3.5
                // days left gives the notice, 10 days left gives none.
                DateTime TempTime = user.Policy.LastModifyPasswordTime + user.Policy.PasswordInvalidTimeSpan;
                if (DateTime.Now > TempTime)
                {
                    string password;
                    if (ChangePassword(user, "LANG_MODULE_USER_CHANGEPASSWORD", out password))
                    {
                        Password = password;
                    }
                    else
                    {
                        message = LanguageHelper.Instance.GetString("LANG_MODULE_USER_PASSWORDEXPIRESINFO");
                        return false;
                    }
                }
                else
                {
                    if(user.Policy.PasswordInvalidRemindTimeSpan.Days>0)
                    {
                        if(user.Policy.PasswordInvalidRemindTimeSpan.Days > (TempTime - DateTime.Now).TotalDays)
                        {
                            message = LanguageHelper.Instance.GetString("LANG_MODULE_USER_PASSWORDEXPIRESTIME") + TempTime.ToString();
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Ctrl+Shift+P, with either Ctrl and either Shift key, opens the sales-limit dialog
        /// outside a login by calling ValidSalesLimited with IsLogin false. Offline mode checks as
        /// OfflineClient; otherwise Client when the offline option is shown and Server when it is
        /// not.
        /// </summary>
        public void KeyDownEvent(object sender, KeyEventArgs e)
        {
            if ((e.KeyboardDevice.IsKeyDown(Key.LeftCtrl) || e.KeyboardDevice.IsKeyDown(Key.RightCtrl)) &&
                 (e.KeyboardDevice.IsKeyDown(Key.LeftShift) || e.KeyboardDevice.IsKeyDown(Key.RightShift)) &&
                 e.KeyboardDevice.IsKeyDown(Key.P))
            {
                WelteNixwareVersion softVersion = IsShowOfflineModeUI ? WelteNixwareVersion.Client : WelteNixwareVersion.Server;
                this.ValidSalesLimited(this.EnableOfflineMode ? WelteNixwareVersion.OfflineClient : softVersion, false);
            }
        }
        #endregion
    }
}
