/*
 * Dialog view model for connecting to a user database and reading its instrument table. The
 * constructor loads the saved connection settings under the key "UserDBConfig" and falls back to
 * an empty configuration if that fails. OKCommand runs ConfigServer, which needs all four fields
 * filled, opens a connection, loads every row of one fixed table into UserDataBaseUUT, then closes
 * the dialog through CloseWindow. CloseWindow first saves or clears the settings and only then
 * raises the close request. DataSourceChangedCommand empties TableNameList.
 */
using System;
using System.Windows;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using System.Data.SqlClient;
using System.Data;
using Cal2.DataAccess;
using Cal2.Windows.Interfaces;
using System.Collections.ObjectModel;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    public class LogInUserDataBaseViewModel : ViewModel
    {
        #region 变量属性方法

        public IDelegateCommand OKCommand { get; private set; }//登陆信息确定命令
        public IDelegateCommand CloseWindowCommand { get; private set; }
        public IDelegateCommand DataSourceChangedCommand { get; private set; }

        private UserDBConfiguration _UserDBConfig;
        public UserDBConfiguration UserDBConfig
        {
            get { return _UserDBConfig; }
            set { SetPropertyValue(ref _UserDBConfig, value, () => UserDBConfig); ; }
        }

        /// <summary>
        /// Public field that only ConfigServer sets: it holds the table's rows after a successful
        /// read and an empty table after an exception.
        /// </summary>
        public DataTable UserDataBaseUUT;

        private ObservableCollection<string> _TableNameList = new ObservableCollection<string>();
        public ObservableCollection<string> TableNameList
        {
            get { return _TableNameList; }
            set { SetPropertyValue(ref _TableNameList, value, "TableNameList"); ; }
        }

        /// <summary>
        /// Only the exception path in ConfigServer assigns this, and it sets it to false.
        /// </summary>
        private bool _IsConnected = false;
        public bool IsConnected
        {
            get { return _IsConnected; }
            set { SetPropertyValue(ref _IsConnected, value, "IsConnected"); ; }
        }
        #endregion

        #region 构造函数

        public LogInUserDataBaseViewModel()
        {
            try
            {
                OKCommand = new DelegateCommand(ConfigServer);
                CloseWindowCommand = new DelegateCommand(CloseWindow);
                DataSourceChangedCommand = new DelegateCommand(DataSourceChanged);
                // A failure loading the saved configuration falls back to an empty configuration.
                this.UserDBConfig = ServerConfigurationManager.GetUserDBConfigurationFromDBConfigFile("UserDBConfig");
            }
            catch (Exception)
            {
                this.UserDBConfig = new UserDBConfiguration();
            }
        }

        #endregion

        #region 方法

        private void DataSourceChanged()
        {
            TableNameList.Clear();
        }

        /// <summary>
        /// 链接服务器
        /// </summary>
        private void ConfigServer()//登陆信息确认命令
        {
            try
            {
                // UserID and Password are required here but do not appear in the connection string
                // built below, which uses integrated security.
                if (!string.IsNullOrEmpty(UserDBConfig.DataSource) && !string.IsNullOrEmpty(UserDBConfig.Catalog)
                        && !string.IsNullOrEmpty(UserDBConfig.UserID) && !string.IsNullOrEmpty(UserDBConfig.Password))
                {
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
                    builder.DataSource = UserDBConfig.DataSource;
                    // Catalog is used as a database file path to attach, not as a catalog name.
                    builder.AttachDBFilename = UserDBConfig.Catalog;
                    builder.IntegratedSecurity = true;
                    builder.UserInstance = true;
                    string ConnectionString = builder.ConnectionString;
                    SqlConnection MyConn = new SqlConnection(ConnectionString);

                    MyConn.Open();
                    SqlDataAdapter adapter = new SqlDataAdapter();
                    // The table name is a fixed constant, so every connection reads the same
                    // table.
                    string sql = string.Format("SELECT * FROM {0}", "器具");
                    adapter.SelectCommand = new SqlCommand(sql, MyConn);
                    UserDataBaseUUT = new DataTable();
                    int k = adapter.Fill(UserDataBaseUUT);
                    MyConn.Close();

                    // Closing goes through CloseWindow, so a successful read also saves or clears
                    // the stored settings.
                    CloseWindow();
                }
                else
                {
                    // Missing fields give the same failure message without any connection attempt,
                    // and the dialog stays open.
                    MessageBox.Show("连接失败！", "提示");
                }
            }
            catch (Exception)
            {
                // Any failure while connecting or reading leaves an empty table, shows the failure
                // message and keeps the dialog open.
                UserDataBaseUUT = new DataTable();
                UserDataBaseUUT.Clear();
                MessageBox.Show("连接失败！", "提示");
                IsConnected = false;
            }

        }

        private void CloseWindow()
        {
            try
            {
                // Saving runs before the close request; if it throws, the exception is swallowed
                // and the dialog does not close.
                SaveToConfigFile();
                RaiseCloseRequest(true);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 保存数据库连接参数到配置文件
        /// </summary>
        private void SaveToConfigFile()
        {
            // The settings are written only when remember-password is set and all four fields are
            // filled; otherwise null is written under the same key, replacing any saved settings.
            if (UserDBConfig.IsRememberPW && !string.IsNullOrEmpty(UserDBConfig.DataSource) && !string.IsNullOrEmpty(UserDBConfig.Catalog)
                    && !string.IsNullOrEmpty(UserDBConfig.UserID) && !string.IsNullOrEmpty(UserDBConfig.Password))
                ServerConfigurationManager.SetUserDBConfigurationToDBConfigFile("UserDBConfig", UserDBConfig);
            else
            {
                ServerConfigurationManager.SetUserDBConfigurationToDBConfigFile("UserDBConfig", null);
            }
        }
        #endregion
    }
}
