/*
 * Switches an installation to the network version by pointing it at an application server. The
 * operator enters a server address, and TestAppServer completes it with a default port and asks
 * the server for its database connection details. It then rewrites a local database host name into
 * one reachable from this machine and copies the details into ServerConfig. SaveConfigServer
 * repeats that test silently and only on success writes the configuration to the database config
 * and management files and sets the upgrade flags in the settings file before closing.
 */
using System;
using System.Text;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Business;
using System.Data.SqlClient;
using Cal2.Util;
using System.Data.OleDb;
using System.Windows;
using Cal2.Wpf.Business.Helper;
using Cal2.DataAccess;
using Cal2.ServiceRef;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Dongles.Client.Interfaces;
using Cal2.DomainModel;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.Users.ViewModels
{
    public class UpgradeACalNetworkViewModel : ViewModel
    {
        private string _View;
        private ServerConfiguration _ServerConfig;

        public IDelegateCommand TestAppServerCommand { get; private set; }
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }

        public string View
        {
            get { return _View; }
        }

        public ServerConfiguration ServerConfig
        {
            get { return _ServerConfig; }
            set { SetPropertyValue(ref _ServerConfig, value, () => ServerConfig); }
        }

        public bool CanTestAppServer
        {
            get { return ServerConfig != null && !string.IsNullOrEmpty(ServerConfig.ServerUri); }
        }

        public UpgradeACalNetworkViewModel()
        {
            _View = "Cal2UI_Users_UpgradeACalNetworkView";
            this.TestAppServerCommand = new DelegateCommand(TestAppServer, () => CanTestAppServer);
            this.OKCommand = new DelegateCommand(SaveConfigServer, () => CanTestAppServer);
            this.CancelCommand = new DelegateCommand(Cancel);
            // The server name defaults to a localized label, and the address to just the scheme
            // for the operator to complete.
            this.ServerConfig = ServerConfiguration.Empty;
            this.ServerConfig.ServerName = LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_SYNCTOOL_LABSERVER");
            this.ServerConfig.ServerUri = string.Format("http://");
        }

        private void TestAppServer()
        {
            TestAppServer(true);
        }
        /// <summary>
        /// 测试AppServer
        /// </summary>
        private bool TestAppServer(bool showMsg)
        {
            bool result = true;
            string newURI = ServerConfig.ServerUri;
            try
            {
                // The port check runs only for http or https addresses; any other input reaches
                // the service helper unchanged.
                if (newURI.StartsWith("http://") || newURI.StartsWith("https://"))
                {
                    string addr = newURI.Replace("http://", "").Replace("https://", "");
                    int index = addr.LastIndexOf(":");
                    if (index > 0)
                    {
                    }
                    else
                    {
                        newURI = newURI + ":" + GetDefaultACalServerPort();
                    }
                }

                BaseServiceHelper srvHelper = new BaseServiceHelper(newURI);
                // Any failure reaching the server or reading its reply lands in the catch and
                // marks the test as failed.
                var DbCnnStrRep = srvHelper.GetDbConnectionString();
                ServerConfig.DbServer = DbCnnStrRep.Server;
                string ipAddr = GetServerUriIPAddress(newURI);
                // A loopback address is replaced by localhost before it is used as a database
                // host.
                if (ipAddr.Equals("127.0.0.1"))
                {
                    ipAddr = "localhost";
                }

                if (!string.IsNullOrEmpty(ipAddr))
                {
                    if (ServerConfig.DbServer.StartsWith(".\\"))
                    {
                        ServerConfig.DbServer = ipAddr + ServerConfig.DbServer.Substring(1);
                    }
                    else if (ServerConfig.DbServer.Equals("."))
                    {
                        ServerConfig.DbServer = ipAddr;
                    }
                    else if ((ServerConfig.DbServer.ToLower() == "localhost" || ServerConfig.DbServer.ToLower() == "127.0.0.1") && !IPHelper.IslocalIp(ipAddr))
                    {
                        ServerConfig.DbServer = ipAddr;
                    }
                }

                ServerConfig.Port = DbCnnStrRep.Port;
                ServerConfig.DbSystemType = DbCnnStrRep.DbSystemType;
                ServerConfig.Database = DbCnnStrRep.Database;
                ServerConfig.UserID = DbCnnStrRep.UserID;
                ServerConfig.Password = DbCnnStrRep.Password;
            }
            catch
            {
                result = false;
            }
            if (result)
            {
                // The completed address, port included, is kept only after a successful test.
                ServerConfig.ServerUri = newURI;
                if(showMsg)
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_CONNECTION"));
            }
            else{
                // The failure message is shown even when showMsg is false, so a failed save still
                // informs the operator.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_NOTCONNECTION"));
            }
            return result;
        }
        /// <summary>
        /// 默认端口
        /// </summary>
        /// <returns></returns>
        public static string GetDefaultACalServerPort()
        {
            string path = Cal2FileSystem.Instance.UserConfigFile;
            // The port comes from the ACalServicePort entry in the Settings section of the user
            // config INI file. When it is missing, the default depends on ACalProductInfo.Company:
            // "8400" for one value and "8500" for all others.
            string port = INIFile.ReadINIValue(path, "Settings", "ACalServicePort");
            if (string.IsNullOrEmpty(port))
            {
                if(ACalProductInfo.Company == CompanyName.ConST)
                    return "8400";
                else
                    return "8500";
            }
            else
                return port;
        }
        /// <summary>
        /// 去IP
        /// </summary>
        private string GetServerUriIPAddress(string serviceUri)
        {
            if (serviceUri.StartsWith(@"http:\") || serviceUri.StartsWith(@"https:\") || serviceUri.StartsWith(@"http://") || serviceUri.StartsWith(@"https://"))
            {
                var servicePortStr = serviceUri.Replace(@"http://", "").Replace(@"https://", "").Replace(@"http:\", "").Replace(@"https:\", "");
                int lastIndex = servicePortStr.LastIndexOf(":");
                if (lastIndex > 0)
                {
                    servicePortStr = servicePortStr.Substring(0, lastIndex);
                    return servicePortStr;
                }
            }
            return "";
        }

        private void SaveConfigServer()
        {
            // Nothing is saved unless a fresh test succeeds; that test also refreshes the database
            // details and completes the address.
            if(!TestAppServer(false))
            {
                return;
            }
            this.ServerConfig.ServerName = this.ServerConfig.ServerName.Trim();
            ServerConfigurationManager.SetServerConfigurationToDBConfigFile(ServerConfig);
            ServerConfigurationManager.SetServerConfigurationToDBManagementFile(ServerConfig);
            // Written after both configuration files: the Installer section gets network upgrade
            // set to 1 and standalone upgrade set to 0.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Installer", "UpgradeNetworkVersion", "1");
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Installer", "UpgradeStandLoneVersion", "0");
            this.RaiseCloseRequest(true);
        }

        private void Cancel()
        {
            this.RaiseCloseRequest(false);
        }
    }
}
