/*
 * Holds the settings for one application server and its database as bindable properties, and turns
 * them into connection strings for the main database, a fixed environment database and a fixed log
 * database. Every property setter goes through SetPropertyValue with the property's name.
 * DbSystemType decides both whether the port field is shown and which connection string format is
 * built. Each connection string getter returns an empty string until every value it needs is
 * filled, and Quote wraps each value so it cannot break the key=value syntax.
 * SelfLogsConnectionString picks between the main and log strings from a global flag.
 */
using System.Data.Common;
using System.Text;
using System.Windows;
using Cal2.ServiceRef.BaseServiceReference;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel;

namespace Cal2.DataAccess
{
    public class ServerConfiguration : SimpleViewModel
    {
        Visibility _IsShowPort = Visibility.Visible;
        /// <summary>
        /// Leaves DbSystemType at its field default of MSSQLServer and Port unset, so MySQL
        /// connection strings stay empty until both the type and Port are set.
        /// </summary>
        public ServerConfiguration(string serverName, string serverUri, string dbserver, string database, string userid, string password)
        {
            _ServerName = serverName;
            _ServerUri = serverUri;
            _Server = dbserver;
            _Database = database;
            _UserID = userid;
            _Password = password;
        }

        /// <summary>
        /// Sets DbSystemType through the property, which also raises the change for IsShowPort.
        /// </summary>
        public ServerConfiguration()
        {
            DbSystemType = DatabaseSystemType.MSSQLServer;
        }

        /// <summary>
        /// This is the only constructor that sets Port. Apart from DbSystemType, the values go
        /// straight into their fields without passing through SetPropertyValue.
        /// </summary>
        public ServerConfiguration(DatabaseSystemType dbSystemType, string serverName, string serverUri, string dbserver, string database, string userid, string password, string port)
        {
            DbSystemType = dbSystemType;
            _ServerName = serverName;
            _ServerUri = serverUri;
            _Server = dbserver;
            _Database = database;
            _UserID = userid;
            _Password = password;
            _Port = port;
        }

        string _Port;
        public string Port
        {
            get { return _Port; }
            set { SetPropertyValue(ref _Port, value, "Port"); }
        }

        DatabaseSystemType _DbSystemType = DatabaseSystemType.MSSQLServer;
        public DatabaseSystemType DbSystemType
        {
            get { return _DbSystemType; }
            set
            {
                SetPropertyValue(ref _DbSystemType, value, "DbSystemType");
                // IsShowPort has no field of its own and is computed from DbSystemType, so its
                // change must be raised here for bound views to read it again.
                RaisePropertyChanged(() => IsShowPort);
            }
        }
        public Visibility IsShowPort
        {
            // Only MySQL connection strings carry a port, so the port field is shown only for that
            // type.
            get { return DbSystemType == DatabaseSystemType.MySQL ? Visibility.Visible : Visibility.Collapsed; }
        }

        bool _IsSass = false;
        public bool IsSass
        {
            get { return _IsSass; }
            set { SetPropertyValue(ref _IsSass, value, "IsSass"); }
        }

        string _CustomerName;
        public string CustomerName
        {
            get { return _CustomerName; }
            set { SetPropertyValue(ref _CustomerName, value, "CustomerName"); }
        }

        string _LicenseNumber;
        public string LicenseNumber
        {
            get { return _LicenseNumber; }
            set { SetPropertyValue(ref _LicenseNumber, value, "LicenseNumber"); }
        }
        /// <summary>
        /// Works like the six-value constructor plus IsDefault; DbSystemType stays MSSQLServer and
        /// Port stays unset.
        /// </summary>
        public ServerConfiguration(string serverName, string serverUri, bool isDefault, string server, string database, string userid, string password)
        {
            _ServerName = serverName;
            _ServerUri = serverUri;
            _IsDefault = isDefault;
            _Server = server;
            _Database = database;
            _UserID = userid;
            _Password = password;

        }
        string _ServerName;
        public string ServerName
        {
            get { return _ServerName; }
            set { SetPropertyValue(ref _ServerName, value, "ServerName"); }
        }

        string _ServerUri;
        public string ServerUri
        {
            get { return _ServerUri; }
            set { SetPropertyValue(ref _ServerUri, value, "ServerUri"); }
        }

        string _Server;
        public string DbServer
        {
            get { return _Server; }
            set { SetPropertyValue(ref _Server, value, "DbServer"); }
        }

        string _Database;
        public string Database
        {
            get { return _Database; }
            set { SetPropertyValue(ref _Database, value, "Database"); }
        }

        string _UserID;
        public string UserID
        {
            get { return _UserID; }
            set { SetPropertyValue(ref _UserID, value, "UserID"); }
        }

        string _Password;
        public string Password
        {
            get { return _Password; }
            set { SetPropertyValue(ref _Password, value, "Password"); }
        }


        bool _IsDefault;
        public bool IsDefault
        {
            get { return _IsDefault; }
            set { SetPropertyValue(ref _IsDefault, value, "IsDefault"); }
        }

        int _TestConnectionTimeout = 10;
        public int TestConnectionTimeout
        {
            get { return _TestConnectionTimeout; }
            set { SetPropertyValue(ref _TestConnectionTimeout, value, "TestConnectionTimeout"); }
        }

        public string ConnectionString
        {
            get
            {
                // Each database type has its own format, and all of DbServer, Database, UserID and
                // Password must be non-empty. Any type without a branch here gives an empty
                // string.
                if (DbSystemType == DatabaseSystemType.MSSQLServer)
                {
                    if (!string.IsNullOrEmpty(DbServer)
                        && !string.IsNullOrEmpty(Database)
                        && !string.IsNullOrEmpty(UserID)
                        && !string.IsNullOrEmpty(Password))
                        return string.Format("Data Source={0};Initial Catalog={1};User ID={2};Password={3}", Quote(DbServer), Quote(Database), Quote(UserID), Quote(Password));
                    else
                        return string.Empty;
                }
                else if (DbSystemType == DatabaseSystemType.MySQL)
                {
                    // MySQL also needs Port and adds SslMode=Preferred. For example, server db1,
                    // database cal, user sa, password x and port 3306 give Data Source=db1;Initial
                    // Catalog=cal;User ID=sa;Password=x;port=3306;SslMode=Preferred.
                    if (!string.IsNullOrEmpty(DbServer)
                        && !string.IsNullOrEmpty(Database)
                        && !string.IsNullOrEmpty(UserID)
                        && !string.IsNullOrEmpty(Password)
                        && !string.IsNullOrEmpty(Port))
                        return string.Format("Data Source={0};Initial Catalog={1};User ID={2};Password={3};port={4};SslMode=Preferred", Quote(DbServer), Quote(Database), Quote(UserID), Quote(Password), Quote(Port));
                    else
                        return string.Empty;
                }
                else if (DbSystemType == DatabaseSystemType.Oracle)
                {
                    // For Oracle the Database value goes into Schema instead of Initial Catalog.
                    if (!string.IsNullOrEmpty(DbServer)
                        && !string.IsNullOrEmpty(Database)
                        && !string.IsNullOrEmpty(UserID)
                        && !string.IsNullOrEmpty(Password))
                        return string.Format("Data Source={0};Schema={1};User ID={2};Password={3}", Quote(DbServer), Quote(Database), Quote(UserID), Quote(Password));
                    else
                        return string.Empty;
                }
                else
                    return string.Empty;
            }
        }

        public string EnvironmentDatabaseConnectionString
        {
            get
            {
                // Uses the same server and credentials but the fixed catalog ACalEnvironment.
                // Database must still be non-empty, even though its value is not written.
                if (DbSystemType == DatabaseSystemType.MSSQLServer)
                {
                    if (!string.IsNullOrEmpty(DbServer)
                        && !string.IsNullOrEmpty(Database)
                        && !string.IsNullOrEmpty(UserID)
                        && !string.IsNullOrEmpty(Password))
                        return string.Format("Data Source={0};Initial Catalog=ACalEnvironment;User ID={1};Password={2}", Quote(DbServer), Quote(UserID), Quote(Password));
                    else
                        return string.Empty;
                }
                else if (DbSystemType == DatabaseSystemType.MySQL)
                {
                    if (!string.IsNullOrEmpty(DbServer)
                        && !string.IsNullOrEmpty(Database)
                        && !string.IsNullOrEmpty(UserID)
                        && !string.IsNullOrEmpty(Password)
                        && !string.IsNullOrEmpty(Port))
                        return string.Format("Data Source={0};Initial Catalog=ACalEnvironment;User ID={1};Password={2};port={3};SslMode=Preferred", Quote(DbServer), Quote(UserID), Quote(Password), Quote(Port));
                    else
                        return string.Empty;
                }
                else if (DbSystemType == DatabaseSystemType.Oracle)
                {
                    if (!string.IsNullOrEmpty(DbServer)
                        && !string.IsNullOrEmpty(Database)
                        && !string.IsNullOrEmpty(UserID)
                        && !string.IsNullOrEmpty(Password))
                        return string.Format("Data Source={0};Schema=ACalEnvironment;User ID={1};Password={2}", Quote(DbServer), Quote(UserID), Quote(Password));
                    else
                        return string.Empty;
                }
                else
                    return string.Empty;
            }
        }

        public string SystemLogConnectionString
        {
            get
            {
                // Targets the fixed catalog ACalLog. There is no Oracle branch, so an Oracle
                // configuration gets an empty string here.
                if (DbSystemType == DatabaseSystemType.MSSQLServer)
                {
                    if (!string.IsNullOrEmpty(DbServer)
                        && !string.IsNullOrEmpty(Database)
                        && !string.IsNullOrEmpty(UserID)
                        && !string.IsNullOrEmpty(Password))
                        return string.Format("Data Source={0};Initial Catalog=ACalLog;User ID={1};Password={2}", Quote(DbServer), Quote(UserID), Quote(Password));
                    else
                        return string.Empty;
                }
                else if (DbSystemType == DatabaseSystemType.MySQL)
                {
                    if (!string.IsNullOrEmpty(DbServer)
                        && !string.IsNullOrEmpty(Database)
                        && !string.IsNullOrEmpty(UserID)
                        && !string.IsNullOrEmpty(Password)
                        && !string.IsNullOrEmpty(Port))
                        return string.Format("Data Source={0};Initial Catalog=ACalLog;User ID={1};Password={2};port={3};SslMode=Preferred", Quote(DbServer), Quote(UserID), Quote(Password), Quote(Port));
                    else
                        return string.Empty;
                }
                else
                    return string.Empty;
            }
        }

        public string SelfLogsConnectionString
        {
            get
            {
                // With the global flag set, logs go to this configuration's main database;
                // otherwise they go to the ACalLog database, which gives an empty string for
                // Oracle.
                if (GlobalParam.Instance.IsEnableSelfLogs)
                {
                    return ConnectionString;
                }
                else
                {
                    return SystemLogConnectionString;
                }
            }
        }

        /// <summary>
        /// 用作始终不需要values的变量
        /// </summary>
        public static ServerConfiguration Empty
        {
            // Builds a new instance on every read with all six strings null, so IsEmpty returns
            // true. A caller that changes the returned object does not affect later reads.
            get { return new ServerConfiguration(null, null, null, null, null, null); }
        }

        public bool IsEmpty()
        {
            // Only these six values count. Port, IsDefault, IsSass, CustomerName and LicenseNumber
            // are ignored, so a configuration holding just a port still counts as empty.
            return string.IsNullOrEmpty(ServerName)
                && string.IsNullOrEmpty(this.ServerUri)
                && string.IsNullOrEmpty(this.DbServer)
                && string.IsNullOrEmpty(this.Database)
                && string.IsNullOrEmpty(this.UserID)
                && string.IsNullOrEmpty(this.Password);
        }
        /// <summary>
        /// A value as it stands in a connection string: quoted when it holds a ';', '=', quote or
        /// space, so it cannot end its key or add another.
        /// </summary>
        private static string Quote(string value)
        {
            // The builder starts empty, so AppendKeyValuePair writes no leading separator and the
            // output always begins with the two characters k=.
            StringBuilder builder = new StringBuilder();
            DbConnectionStringBuilder.AppendKeyValuePair(builder, "k", value);
            // Drops the k= prefix. The value pass gives k=pass and returns pass, while a;b gives
            // k="a;b" and returns "a;b" with its quotes.
            return builder.ToString(2, builder.Length - 2);
        }
        public override string ToString()
        {
            // Used wherever the object is turned into text, such as in bound lists; it is null for
            // Empty.
            return ServerName;
        }

    }
}
