/*
 * Holds the connection details and table name for a user-chosen database as bindable properties,
 * each set through SetPropertyValue, and builds a connection string from them. Only DataSource,
 * Catalog, UserID and Password go into that string. Port, DbSystemType, TableName and IsRememberPW
 * are only stored here.
 */
using System.Data.Common;
using System.Xml.Serialization;
using Cal2.Windows.Mvvm;
using Cal2.ServiceRef.BaseServiceReference;

namespace Cal2.DataAccess
{
    public class UserDBConfiguration : SimpleViewModel
    {
        string _Port;
        public string Port
        {
            get { return _Port; }
            set { SetPropertyValue(ref _Port, value, "Port"); }
        }

        /// <summary>
        /// Has no initializer, so it starts at the enum's zero value.
        /// </summary>
        DatabaseSystemType _DbSystemType;
        public DatabaseSystemType DbSystemType
        {
            get { return _DbSystemType; }
            set { SetPropertyValue(ref _DbSystemType, value, "DbSystemType"); }
        }

        string _DataSource;
        public string DataSource
        {
            get { return _DataSource; }
            set { SetPropertyValue(ref _DataSource, value, "DataSource"); }
        }

        string _Catalog;
        public string Catalog
        {
            get { return _Catalog; }
            set { SetPropertyValue(ref _Catalog, value, "Catalog"); }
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

        string _TableName;
        public string TableName
        {
            get { return _TableName; }
            set { SetPropertyValue(ref _TableName, value, "TableName"); }
        }

        bool _IsRememberPW = false;
        public bool IsRememberPW
        {
            get { return _IsRememberPW; }
            set { SetPropertyValue(ref _IsRememberPW, value, "IsRememberPW"); }
        }

        string _UserDBConnectionString;
        public string UserDBConnectionString
        {
            get
            {
                // All four values must be non-empty; otherwise the result is an empty string.
                if (!string.IsNullOrEmpty(DataSource)
                        && !string.IsNullOrEmpty(Catalog)
                        && !string.IsNullOrEmpty(UserID)
                        && !string.IsNullOrEmpty(Password))
                {
                    // DbConnectionStringBuilder quotes and escapes each value, so a value holding
                    // ';' or '=' cannot end its key or add another; for example, the password a;b
                    // is written as "a;b".
                    var builder = new DbConnectionStringBuilder();
                    builder["Data Source"] = DataSource;
                    builder["Initial Catalog"] = Catalog;
                    builder["User ID"] = UserID;
                    builder["Password"] = Password;
                    return builder.ConnectionString;
                }
                else
                    return string.Empty;
            }
        }
    }
}
