/*
 * Collects and tests the address of an application server, fetches the database connection
 * settings it reports, and writes them into local configuration files, either as a switch to the
 * networked edition or as plain server configuration. The constructor seeds ServerConfig and
 * copies the database-configuration protection setting out of GlobalParam. TestAppServer completes
 * a missing port, asks the server through BaseServiceHelper for its connection string, rewrites
 * local database host names to the server's host and copies the returned fields into ServerConfig.
 * SaveConfigServer stores the protection setting first and, for an upgrade, re-tests silently
 * before writing the server configuration and the Installer flags. Test and OK stay disabled until
 * CanTestAppServer holds.
 */
using Cal2.DataAccess;
using Cal2.DomainModel.TestConfiguration;
using Cal2.ServiceRef;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Data;
using System.Text;
using System.Windows;

namespace Cal2.Wpf.Business.Base.ViewModels
{
    /// <summary>
    /// 网络化版本升级视图模型
    /// </summary>
    public class UpgradeACalNetworkViewModel : ViewModel
    {
        private string _View;

        public string View
        {
            get { return _View; }
        }

        private ServerConfiguration _ServerConfig;

        #region needed properties

        /// <summary>
        /// 测试App服务命令
        /// </summary>
        public IDelegateCommand TestAppServerCommand { get; private set; }

        /// <summary>
        /// 确认命令
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// 取消命令
        /// </summary>
        public IDelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// 服务器信息
        /// </summary>
        public ServerConfiguration ServerConfig
        {
            get { return _ServerConfig; }
            set
            {
                SetPropertyValue(ref _ServerConfig, value, "ServerConfig");
            }
        }

        /// <summary>
        /// 是否能测试应用服务
        /// </summary>
        public bool CanTestAppServer
        {
            get
            {
                // Needs an address and, with protection on, a non-empty password; e.g. protection
                // on with an empty password disables both Test and OK.
                return ServerConfig != null && !string.IsNullOrEmpty(ServerConfig.ServerUri) && (IsDBConfigProtectEnabled 
                    ?!string.IsNullOrEmpty(DBConfigProtectPassWord):true);
            }
        }

        #endregion

        private bool _IsUpgradeNetwork;
        /// <summary>
        /// 是否升级到网络化
        /// </summary>
        public bool IsUpgradeNetwork
        {
            get { return _IsUpgradeNetwork; }
            set { SetPropertyValue(ref _IsUpgradeNetwork, value, "IsUpgradeNetwork"); }
        }

        private bool _IsChangePro;
        /// <summary>
        /// 是否升级标准版
        /// </summary>
        public bool IsChangePro
        {
            get { return _IsChangePro; }
            set { SetPropertyValue(ref _IsChangePro, value, "IsChangePro"); }
        }

        private string _Title;
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, "Title"); }
        }

        /// <summary>
        /// 是否开启数据库配置保护
        /// </summary>
        private bool _IsDBConfigProtectEnabled;
        public bool IsDBConfigProtectEnabled
        {
            get { return _IsDBConfigProtectEnabled; }
            set { SetPropertyValue(ref _IsDBConfigProtectEnabled, value, "IsDBConfigProtectEnabled"); }
        }

        /// <summary>
        /// 数据库配置保护校验密码
        /// </summary>
        private string _DBConfigProtectPassWord;
        public string DBConfigProtectPassWord
        {
            get { return _DBConfigProtectPassWord; }
            set { SetPropertyValue(ref _DBConfigProtectPassWord, value, "DBConfigProtectPassWord"); }
        }

        public UpgradeACalNetworkViewModel(bool isUpgradeNetwork)
        {
            _View = "Cal2UI_Business_UpgradeACalNetworkView";
            this.IsUpgradeNetwork = isUpgradeNetwork;
            this.Title = IsUpgradeNetwork ? LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_UPGRADENETWORKVERSION") : LanguageHelper.Instance.GetString("LANG_BUTTON_CONFIG");
            this.TestAppServerCommand = new DelegateCommand(TestAppServer, () => this.CanTestAppServer);
            this.OKCommand = new DelegateCommand(SaveConfigServer, () => this.CanTestAppServer);
            this.CancelCommand = new DelegateCommand(Cancel);

            // The address starts as the scheme alone, which already makes ServerUri non-empty for
            // CanTestAppServer.
            ServerConfig = ServerConfiguration.Empty;
            ServerConfig.ServerName = LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_SYNCTOOL_LABSERVER");
            ServerConfig.ServerUri = "http://";


            // The protection setting must be loaded into GlobalParam before its values are copied
            // into this view model.
            GlobalParamDAO.LoadDBConfigProtectedSetting();
            IsDBConfigProtectEnabled = GlobalParam.Instance.IsDBConfigProtectEnabled;
            DBConfigProtectPassWord = GlobalParam.Instance.DBConfigProtectPassWord;
        }
        /// <summary>
        /// Command entry point; passes true so a success message is shown as well.
        /// </summary>
        private void TestAppServer()
        {
            TestAppServer(true);
        }

        private bool TestAppServer(bool showMsg)
        {
            bool result = true;
            string serverUri = ServerConfig.ServerUri;
            try
            {

               
                if (serverUri.StartsWith("http://") || serverUri.StartsWith("https://"))
                {
                    string uri2 = serverUri.Replace("http://", "").Replace("https://", "");
                    int index = uri2.LastIndexOf(":");
                    if (index > 0)
                    {
                    }
                    else
                    {
                        serverUri = serverUri+ ":" + GetDefaultACalServerPort();
                    }
                }
                // Any exception from here down lands in the bare catch and only sets result to
                // false; fields already assigned before the failure keep their new values.
                BaseServiceHelper temp = new BaseServiceHelper(serverUri);
                ServiceRef.BaseServiceReference.DbConnectionStringResponse result2 = temp.GetDbConnectionString();
                ServerConfig.DbServer = result2.Server;


                // The host is taken from the port-completed copy of the address, so an address
                // typed without a port still yields its host.
                string serverIP = GetServerUriIPAddress(serverUri);
                if (serverIP.Equals("127.0.0.1"))
                {
                    serverIP = "localhost"; //转换为localhost，兼容SQL SERVER 2005
                }

                if (!string.IsNullOrEmpty(serverIP))
                {
                    if (ServerConfig.DbServer.StartsWith(@".\"))
                    {
                        ServerConfig.DbServer = serverIP + ServerConfig.DbServer.Substring(1);
                    }
                    else if (ServerConfig.DbServer.Equals("."))
                    {
                        ServerConfig.DbServer = serverIP;
                    }
                    else if ((ServerConfig.DbServer.ToLower() == "localhost" || ServerConfig.DbServer.ToLower() == "127.0.0.1") && !IPHelper.IslocalIp(serverIP))
                    {
                        ServerConfig.DbServer = serverIP;
                    }
                }              

                ServerConfig.Port = result2.Port;
                ServerConfig.DbSystemType = result2.DbSystemType;
                ServerConfig.Database = result2.Database;
                ServerConfig.UserID = result2.UserID;
                ServerConfig.Password = result2.Password;
            }
            catch
            {
                result = false;
            }

            if (result)
            {
                // The port-completed address reaches ServerConfig only after a successful test.
                ServerConfig.ServerUri = serverUri;//没异常时，再设置数据值。

                if (showMsg)
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_CONNECTION"));
            }
            else
            {
                // The failure message is shown even when showMsg is false, so the silent re-test
                // in SaveConfigServer still reports a failure.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_NOTCONNECTION"));
            }
            return result;
        }

        /// <summary>
        /// 获取默认的ACal服务监听端口
        /// </summary>
        /// <returns></returns>
        public static string GetDefaultACalServerPort()
        {
            // Reads ACalServicePort from the Settings section of the user config file; a missing
            // or empty value falls back to 8400 for one CompanyName value and 8500 for every
            // other.
            string settingsFile = Cal2FileSystem.Instance.UserConfigFile;
            string siValue = INIFile.ReadINIValue(settingsFile, "Settings", "ACalServicePort");
            if (string.IsNullOrEmpty(siValue))
            {
                if (ACalProductInfo.Company == CompanyName.ConST) return "8400";
                else return "8500";
            }
            else return siValue;
        }

        /// <summary>
        /// 获取Host服务地址的IP
        /// </summary>
        /// <returns></returns>
        private string GetServerUriIPAddress(string serviceUri)
        {
            if (serviceUri.StartsWith(@"http:\") || serviceUri.StartsWith(@"https:\") || serviceUri.StartsWith("http://") || serviceUri.StartsWith("https://"))
            {
                string uri2 = serviceUri.Replace("http://", "").Replace("https://", "").Replace(@"http:\", "").Replace(@"https:\", "");
                int index = uri2.LastIndexOf(":");
                if (index > 0)
                {
                    uri2 = uri2.Substring(0, index);
                    return uri2;
                }
            }
            return "";
        }

        /// <summary>
        /// 保存服务器信息
        /// </summary>
        private void SaveConfigServer()
        {
            // The protection setting is saved before anything else, so it persists even when the
            // upgrade test below fails and the dialog stays open.
            GlobalParam.Instance.IsDBConfigProtectEnabled = IsDBConfigProtectEnabled;
            GlobalParam.Instance.DBConfigProtectPassWord = DBConfigProtectPassWord;
            GlobalParamDAO.SaveDBConfigProtectedSetting();

            if (IsUpgradeNetwork)
            {
                // A failed re-test returns without closing; its message was already shown by
                // TestAppServer.
                if (!TestAppServer(false)) return;

                ServerConfig.ServerName = ServerConfig.ServerName.Trim();
                // The configuration goes to both the DB config file and the DB management file,
                // then the Installer flags in MySettingsFile mark the networked edition.
                ServerConfigurationManager.SetServerConfigurationToDBConfigFile(ServerConfig);
                ServerConfigurationManager.SetServerConfigurationToDBManagementFile(ServerConfig); 
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Installer", "UpgradeNetworkVersion", "1");
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Installer", "UpgradeStandLoneVersion", "0");
            }
            else
            {
                // IsChangePro writes the Installer flags the opposite way; without it no flags are
                // written and a close request with false is raised before the one below.
                if (IsChangePro)
                {
                    INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Installer", "UpgradeNetworkVersion", "0");
                    INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Installer", "UpgradeStandLoneVersion", "1");
                }
                else
                    RaiseCloseRequest(false);
            }
            // Reached on every path except a failed upgrade re-test.
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Closes with false and writes nothing.
        /// </summary>
        private void Cancel()
        {
            RaiseCloseRequest(false);
        }


    }
}
