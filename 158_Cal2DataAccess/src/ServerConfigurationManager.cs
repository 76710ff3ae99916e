/*
 * Reads and writes database connection settings kept in two INI files. The DB config file's
 * DBConfig section holds the active server, and its other named sections hold per-user
 * connections. The DB management file holds one section per saved server. Each Get method builds a
 * ServerConfiguration or UserDBConfiguration from individual keys, and each Set method writes the
 * same keys back, so key names must stay identical between a reader and its writer. Passwords are
 * stored as Base64 of their Encoding.Default bytes, and an empty stored password reads back as
 * null. Setters and deleters catch exceptions and report success as a bool, while getters let
 * exceptions reach the caller.
 */
using System;
using System.Text;
using Cal2.ServiceRef;
using BaseServiceReference = Cal2.ServiceRef.BaseServiceReference;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DataAccess
{
    /// <summary>
    /// All members are static and keep no state; every call goes straight to an INI file through
    /// Cal2FileSystem.Instance, so nothing is cached between calls.
    /// </summary>
    public class ServerConfigurationManager
    {
        /// <summary>
        /// Builds the active server configuration from the DBConfig section. Unlike the
        /// management-file reader, it always sets a system type, falling back to MSSQLServer. It
        /// reads a port only for MySQL; for every other type, port stays an empty string.
        /// </summary>
        public static ServerConfiguration GetServerConfigurationFromDBConfigFile()
        {
            string systemTypeStr = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigFile, "DBConfig", "DbSystemType");
            BaseServiceReference.DatabaseSystemType systemType = BaseServiceReference.DatabaseSystemType.MSSQLServer;
            string port = "";
            // Needed because Enum.TryParse sets the out value to the enum default on failure,
            // which would discard the MSSQLServer assigned above. An empty or misspelled
            // DbSystemType therefore still means MSSQLServer.
            if (!Enum.TryParse<BaseServiceReference.DatabaseSystemType>(systemTypeStr, out systemType))
                systemType = BaseServiceReference.DatabaseSystemType.MSSQLServer;
            if (systemType == BaseServiceReference.DatabaseSystemType.MySQL)
                port = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigFile, "DBConfig", "port");

            string serverUri = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigFile, "DBConfig", "ServerUri");
            string serverName = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigFile, "DBConfig", "ServerName");
            string server = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigFile, "DBConfig", "Server");
            string database = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigFile, "DBConfig", "Database");
            string userID = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigFile, "DBConfig", "UserID");

            string password = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigFile, "DBConfig", "Password");
            // The stored password is Base64 text; for example, abc is kept as YWJj. Text that is
            // not valid Base64 makes Convert.FromBase64String throw FormatException, which this
            // method does not catch. An empty stored value decodes to zero bytes and so to an
            // empty string.
            byte[] b = Convert.FromBase64String(password);
            string c = Encoding.Default.GetString(b);
            // Empty becomes null, so a saved empty password and a saved null password read back
            // the same way.
            if (String.IsNullOrEmpty(c)) c = null;

            string customerName = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigFile, "DBConfig", "LicenseName");
            string licenseNumber = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigFile, "DBConfig", "LicenseNumber");
            // The LicenseName key fills CustomerName, and SetServerConfigurationToDBConfigFile
            // writes it back under the same key.
            ServerConfiguration retVal = new ServerConfiguration(systemType, serverName, serverUri, server, database, userID, c, port);
            retVal.LicenseNumber = licenseNumber;
            retVal.CustomerName = customerName;

            // Only the exact text 1 turns IsSass on. The writer stores 1 or an empty string, and
            // anything else, including true, reads as off.
            if (Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigFile, "DBConfig", "IsSass") == "1")
                retVal.IsSass = true;
            else
                retVal.IsSass = false;
            return retVal;
        }

        /// <summary>
        /// Reads a per-user connection from the named section of the DB config file. The section
        /// name is used as given, since this class never encodes section names in this file.
        /// </summary>
        public static UserDBConfiguration GetUserDBConfigurationFromDBConfigFile(string section)
        {
            UserDBConfiguration config = new UserDBConfiguration();
            config.DataSource = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigFile, section, "DataSource");
            config.Catalog = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigFile, section, "Catalog");
            config.UserID = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigFile, section, "UserID");
            config.TableName = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigFile, section, "TableName");
            config.Port = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigFile, section, "Port");
            BaseServiceReference.DatabaseSystemType dbSystemType = BaseServiceReference.DatabaseSystemType.MSSQLServer;
            Enum.TryParse<BaseServiceReference.DatabaseSystemType>(Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigFile, section, "DbSystemType"), out dbSystemType);
            config.DbSystemType = dbSystemType;
            string temp = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigFile, section, "Password");
            // Same decoding as the server reader: an empty value gives an empty string and then
            // null, and non-Base64 text throws FormatException to the caller.
            byte[] b = Convert.FromBase64String(temp);
            config.Password = Encoding.Default.GetString(b);
            if (String.IsNullOrEmpty(config.Password)) config.Password = null;

            // The reader and the writer below both use the key IsRemeberPassword exactly as
            // written, and only 1 reads as true.
            if (Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigFile, section, "IsRemeberPassword") == "1")
            {
                config.IsRememberPW = true;
            }
            else
                config.IsRememberPW = false;
            return config;
        }

        /// <summary>
        /// Saves a user connection under section. A null userDBConfig blanks DataSource, Catalog,
        /// UserID, Password, TableName and IsRemeberPassword, but leaves DbSystemType and Port as
        /// they were. Any exception from the writes is caught and reported as false, by which time
        /// earlier keys may already be written.
        /// </summary>
        public static bool SetUserDBConfigurationToDBConfigFile(string section, UserDBConfiguration userDBConfig)
        {
            try
            {
                if (userDBConfig == null)
                {
                    Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigFile, section, "DataSource", "");
                    Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigFile, section, "Catalog", "");
                    Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigFile, section, "UserID", "");
                    Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigFile, section, "Password", "");
                    Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigFile, section, "TableName", "");
                    Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigFile, section, "IsRemeberPassword", "");
                }
                else
                {
                    // Unlike the null branch, this branch writes DbSystemType and Port as well.
                    Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigFile, section, "DbSystemType", userDBConfig.DbSystemType.ToString());
                    Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigFile, section, "Port", userDBConfig.Port);
                    Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigFile, section, "DataSource", userDBConfig.DataSource);
                    Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigFile, section, "Catalog", userDBConfig.Catalog);
                    Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigFile, section, "UserID", userDBConfig.UserID);
                    // A null password is written as the Base64 of no bytes, which is an empty
                    // string, and the reader turns that back into null.
                    byte[] b = Encoding.Default.GetBytes(userDBConfig.Password ?? string.Empty);
                    string temp = Convert.ToBase64String(b);
                    Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigFile, section, "Password", temp);
                    Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigFile, section, "TableName", userDBConfig.TableName);
                    if (userDBConfig.IsRememberPW)
                        Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigFile, section, "IsRemeberPassword", "1");
                    else
                        Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigFile, section, "IsRemeberPassword", "");
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the active server into the DBConfig section, the counterpart of
        /// GetServerConfigurationFromDBConfigFile. Port is written for every system type, though
        /// the reader uses it only for MySQL. A null config throws inside the try and yields false.
        /// </summary>
        public static bool SetServerConfigurationToDBConfigFile(ServerConfiguration config)
        {
            try
            {
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigFile, "DBConfig", "DbSystemType", config.DbSystemType.ToString());
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigFile, "DBConfig", "ServerUri", config.ServerUri);
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigFile, "DBConfig", "ServerName", config.ServerName);
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigFile, "DBConfig", "Server", config.DbServer);
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigFile, "DBConfig", "Database", config.Database);
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigFile, "DBConfig", "UserID", config.UserID);
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigFile, "DBConfig", "Port", config.Port);
                byte[] b = Encoding.Default.GetBytes(config.Password ?? string.Empty);
                string temp = Convert.ToBase64String(b);
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigFile, "DBConfig", "Password", temp);
                if (config.IsSass)
                    Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigFile, "DBConfig", "IsSass", "1");
                else
                    Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigFile, "DBConfig", "IsSass", "");
                // CustomerName is stored under LicenseName, the key both readers use.
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigFile, "DBConfig", "LicenseName", config.CustomerName);
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigFile, "DBConfig", "LicenseNumber", config.LicenseNumber);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Passes a null key and a null value for the whole DBConfig section, and returns true
        /// unless that write throws.
        /// </summary>
        public static bool DeleteServerConfigurationFromDBConfigFile()
        {
            try
            {
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigFile, "DBConfig", null, null);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads one saved server from the DB management file. The section is used exactly as
        /// given, while the Set and Delete methods Base64-encode the name they receive. To read an
        /// entry written for server name Lab, a caller therefore passes TGFi. Port is always read
        /// here, but it reaches the result only when DbSystemType parses.
        /// </summary>
        public static ServerConfiguration GetServerConfigurationFromDBManagementFile(string section)
        {
            string systemTypeStr = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, section, "DbSystemType");
            string serverUri = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, section, "ServerUri");
            string serverName = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, section, "ServerName");
            string server = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, section, "Server");
            string database = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, section, "Database");
            string userID = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, section, "UserID");
            string port = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, section, "Port");
            string password = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, section, "Password");
            byte[] b = Convert.FromBase64String(password);
            string c = Encoding.Default.GetString(b);
            if (String.IsNullOrEmpty(c)) c = null;

            BaseServiceReference.DatabaseSystemType systemType;
            // Built first with the constructor that takes no system type or port, so an entry with
            // a missing or unparsable DbSystemType still yields a configuration. The next step
            // replaces it when parsing succeeds.
            ServerConfiguration config = new ServerConfiguration(serverName, serverUri, server, database, userID, c);
            if (Enum.TryParse<BaseServiceReference.DatabaseSystemType>(systemTypeStr, out systemType))
            {
                config = new ServerConfiguration(systemType, serverName, serverUri, server, database, userID, c, port);
            }

            string customerName = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, section, "LicenseName");
            string licenseNumber = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, section, "LicenseNumber");
            config.LicenseNumber = licenseNumber;
            config.CustomerName = customerName;

            if (Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, section, "IsSass") == "1")
                config.IsSass = true;
            else
                config.IsSass = false;
            return config;
        }

        /// <summary>
        /// Saves a server into the management file under a section named after its ServerName. It
        /// writes every key the reader above uses, including IsSass and the license fields.
        /// </summary>
        public static bool SetServerConfigurationToDBManagementFile(ServerConfiguration config)
        {
            try
            {
                //convert string to base64 string, avoid chinese char in section.
                byte[] serverNameByte = Encoding.Default.GetBytes(config.ServerName);
                // For example, ServerName Lab becomes bytes 4C 61 62 and section TGFi. Saving two
                // configurations with the same ServerName writes into one section, so the later
                // save overwrites the earlier one. A null ServerName makes GetBytes throw, and the
                // method returns false.
                string serverNameBase64String = Convert.ToBase64String(serverNameByte);

                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, serverNameBase64String, "DbSystemType", config.DbSystemType.ToString());
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, serverNameBase64String, "ServerUri", config.ServerUri);
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, serverNameBase64String, "ServerName", config.ServerName);
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, serverNameBase64String, "Server", config.DbServer);
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, serverNameBase64String, "Database", config.Database);
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, serverNameBase64String, "UserID", config.UserID);
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, serverNameBase64String, "Port", config.Port);
                byte[] b = Encoding.Default.GetBytes(config.Password ?? string.Empty);
                string temp = Convert.ToBase64String(b);
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, serverNameBase64String, "Password", temp);

                if (config.IsSass)
                    Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, serverNameBase64String, "IsSass", "1");
                else
                    Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, serverNameBase64String, "IsSass", "");

                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, serverNameBase64String, "LicenseName", config.CustomerName);
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, serverNameBase64String, "LicenseNumber", config.LicenseNumber);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Overload that encodes the given section instead of ServerName, so the section name and
        /// the stored ServerName may differ. It writes only the connection keys and the password;
        /// any IsSass, LicenseName and LicenseNumber already in that section are left unchanged.
        /// </summary>
        public static bool SetServerConfigurationToDBManagementFile(string section, ServerConfiguration config)
        {
            try
            {
                //convert string to base64 string, avoid chinese char in section.
                byte[] sectionByte = Encoding.Default.GetBytes(section);
                string sectionBase64String = Convert.ToBase64String(sectionByte);

                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, sectionBase64String, "DbSystemType", config.DbSystemType.ToString());
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, sectionBase64String, "ServerUri", config.ServerUri);
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, sectionBase64String, "ServerName", config.ServerName);
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, sectionBase64String, "Server", config.DbServer);
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, sectionBase64String, "Database", config.Database);
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, sectionBase64String, "UserID", config.UserID);
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, sectionBase64String, "Port", config.Port);
                byte[] b = Encoding.Default.GetBytes(config.Password ?? string.Empty);
                string temp = Convert.ToBase64String(b);
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, sectionBase64String, "Password", temp);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Encodes section the same way as the Set methods, so the caller passes the plain name,
        /// such as Lab, and the TGFi section is targeted. A null key and a null value are then
        /// passed for that section.
        /// </summary>
        public static bool DeleteServerConfigurationFromDBManagementFile(string section)
        {
            try
            {
                //convert string to base64 string, avoid chinese char in section.
                byte[] sectionByte = Encoding.Default.GetBytes(section);
                string sectionBase64String = Convert.ToBase64String(sectionByte);

                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.DBConfigManagementFile, sectionBase64String, null, null);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
