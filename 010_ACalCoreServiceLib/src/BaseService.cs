/*
 * Serves the server clock and database connection settings to clients that present a valid client
 * ID. GetDbConnectionString first reads DBType from DBConfig.cng, which picks either the MySQL or
 * the default connection-strings file. It loads the connectionString attribute of that file's
 * first add element, splits it into key/value pairs and copies the known keys into a
 * DbConnectionStringResponse. A bad ID, a missing or unreadable file, or a missing required key
 * all yield null.
 */
using Cal2.Util;

using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using System.Xml.Linq;

using ACalCoreServiceLib;
using Cal2.Dongles.Client.Interfaces;
using System.Runtime.Serialization;

namespace ACalCoreServiceLib
{
    public class BaseService : IBaseService
    {
        public BaseService()
        {
            
        }

        #region IBaseService 成员

        public DateTime GetServerDateTime()
        {
            // This is the server machine's local time, not UTC, so a client in another time zone
            // gets the server's wall clock.
            return DateTime.Now;
        }

        public DbConnectionStringResponse GetDbConnectionString(string sessionID)
        {
            string sourceClientID = "";
            // The ID is only checked and the source client ID it yields is not used further; an
            // invalid ID gives null, not a status value.
            if (!ClientIDHelper.IsValidClientID(sessionID, out sourceClientID))
                return null;

            string connectionStr = GetACalServerConnectionString();
            // An empty string here means the config file was missing or its first add element
            // could not be read.
            if (!string.IsNullOrEmpty(connectionStr))
            {
                string[] attrList = connectionStr.Split(new[] { ';' });
                Dictionary<string, string> dataDict = new Dictionary<string, string>();

                for (int i = 0; i < attrList.Length; ++i)
                {
                    // Splitting into at most 2 parts cuts only at the first '=', so a value that
                    // contains '=' stays whole: "Password=p=q" gives key "Password" and value
                    // "p=q". Segments without '=', such as the empty piece after a trailing ';',
                    // are skipped.
                    string[] pair = attrList[i].Split(new[] { '=' }, 2);
                    if (pair.Length == 2)
                    {
                        dataDict.Add(pair[0], pair[1]);
                    }
                }

                // Keys are compared exactly and case-sensitively, with no trimming, so all four
                // must appear spelled as here; if any one is absent the method returns null.
                if (dataDict.ContainsKey("Data Source") &&
                    dataDict.ContainsKey("Initial Catalog") &&
                    dataDict.ContainsKey("User ID") &&
                    dataDict.ContainsKey("Password"))
                {
                    DbConnectionStringResponse result = new DbConnectionStringResponse();
                    // DBType is read again from the same DBConfig.cng that
                    // GetACalServerConnectionString used to choose which config file to load.
                    result.DbSystemType = GetDBType(INIFile.ReadINIValue(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\" + ServerGlobalParam.CompanyName + @"\ACalServer\global\DBConfig.cng", "DBConfig", "DBType"));
                    result.Server =  dataDict["Data Source"];
                    result.Database = dataDict["Initial Catalog"];
                    result.UserID = dataDict["User ID"];
                    result.Password = dataDict["Password"];
                    // Port is optional and only the lowercase key "port" is recognised; otherwise
                    // Port stays null.
                    if (dataDict.Keys.Contains("port"))
                    {
                        result.Port = dataDict["port"];
                    }

                    return result;
                }
            }

            return null;
        }

        private DatabaseSystemType GetDBType(string iniVlue)
        {
            DatabaseSystemType type = DatabaseSystemType.MSSQLServer;
            // On failure Enum.TryParse writes the enum default, overwriting the initial value.
            // That default is 0, which is MSSQLServer, so a missing or unrecognised DBType still
            // gives MSSQLServer. Numeric text is also accepted, so "1" yields MySQL.
            Enum.TryParse<DatabaseSystemType>(iniVlue, out type);
            return type;
        }

        private string GetACalServerConnectionString()
        {
            // Both config files live under CommonApplicationData, then the company folder, then
            // ACalServer\global. The default file is used unless DBType parses to MySQL.
            string cfgFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\" + ServerGlobalParam.CompanyName + @"\ACalServer\global\connectionStrings.config";
            DatabaseSystemType type = GetDBType(INIFile.ReadINIValue(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\" + ServerGlobalParam.CompanyName + @"\ACalServer\global\DBConfig.cng", "DBConfig", "DBType"));
            if (type == DatabaseSystemType.MySQL)
            {
                cfgFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\" + ServerGlobalParam.CompanyName + @"\ACalServer\global\connectionStrings_Mysql.config";
            }

            if (!File.Exists(cfgFilePath))
                return "";

            try
            {
                // Only the first add element directly under the root element counts. If there is
                // none, or it lacks the attribute, the resulting null dereference is caught below
                // and an empty string is returned.
                string connStr = XElement.Load(cfgFilePath).Elements("add").FirstOrDefault().Attribute("connectionString").Value;
                Cal2Logger.Instance.Debug("Connection string loaded from " + cfgFilePath);
                return connStr;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return "";
            }
        }

        #endregion
    }

    /// <summary>
    /// Data contract returned by GetDbConnectionString. Server is a public field rather than a
    /// property, and DataMember serializes it the same way; GetDbConnectionString never assigns
    /// Status.
    /// </summary>
    [DataContract]
    public class DbConnectionStringResponse
    {
        [DataMember]
        public DatabaseSystemType DbSystemType { get; set; }

        [DataMember]
        public string Server;

        [DataMember]
        public string Port { get; set; }

        [DataMember]
        public CoreServiceResponseStatus Status { get; set; }

        [DataMember]
        public string Database { get; set; }

        [DataMember]
        public string UserID { get; set; }

        [DataMember]
        public string Password { get; set; }
    }

    /// <summary>
    /// Stored as a byte. MSSQLServer is 0 and therefore the enum's default value, which GetDBType
    /// relies on, while Unknown is placed at 255.
    /// </summary>
    public enum DatabaseSystemType : byte
    {
        Unknown = 255,
        MSSQLServer = 0,
        MySQL = 1,
        Oracle = 2,
    }
}
