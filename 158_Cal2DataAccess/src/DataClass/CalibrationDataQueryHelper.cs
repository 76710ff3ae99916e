/*
 * Chooses the ICalibrationDataQuery implementation that matches the database in use. Instance
 * creates one lazily from the install version, offline mode and the server's database type, and
 * caches it in a static field. GetCalibrationDataQueryByConnectString builds a new instance from a
 * connection string and never touches that cache.
 */
namespace Cal2.DataAccess.DataClass
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Common;
    using Cal2.Util;
    using Cal2.Wpf.ModuleBase.Installer;
    using System.Windows;
    using Cal2.ServiceRef.BaseServiceReference;

    public class CalibrationDataQueryHelper
    {
        /// <summary>
        /// Public and writable: assigning it bypasses the selection in Instance, and setting it to
        /// null makes the next access select again.
        /// </summary>
        public static ICalibrationDataQuery _Instance;
        public static bool IsUseIndex = true;//whether use the index to search data,use the IsUseIndex =true in case of the index search,else false

        public static ICalibrationDataQuery Instance
        {
            get
            {
                if (_Instance == null)
                {
                    // For the SIGNAL version, offline mode wins over the server's database type;
                    // every other version always gets the SQLite implementation.
                    if (Wpf.ModuleBase.Installer.ACalInstallerProfile.Current.InstallerParameter.SoftVersion == Cal2.Dongles.Client.Interfaces.WelteNixwareVersion.SIGNAL)
                    {
                        if (Cal2Context.EnableOfflineMode)
                        {
                            _Instance = new CalibrationDataQuerySqlite();
                            return _Instance;
                        }

                        if (Cal2Context.ServerConfiguration.DbSystemType == DatabaseSystemType.MySQL)
                        {
                            _Instance = new CalibrationDataQueryMysql();
                            return _Instance;
                        }
                        if (Cal2Context.ServerConfiguration.DbSystemType == DatabaseSystemType.DaMeng)
                        {
                            _Instance = new CalibrationDataQueryDaMeng();
                            return _Instance;
                        }
                        // When the server type matches none of the three checks, _Instance stays
                        // null, null is returned, and selection runs again on the next access.
                        if (Cal2Context.ServerConfiguration.DbSystemType == DatabaseSystemType.MSSQLServer)
                        {
                            _Instance = new CalibrationDataQuerySqlServer();
                            return _Instance;
                        }
                    }
                    else
                    {
                        _Instance = new CalibrationDataQuerySqlite();
                        return _Instance;
                    }
                }
                return _Instance;
            }
        }

        public static ICalibrationDataQuery GetCalibrationDataQueryByConnectString(string connString, bool isSQLiteConnString)
        {
            // A null or empty string returns null.
            if (string.IsNullOrEmpty(connString))
                return null;

            if (!isSQLiteConnString)
            {
                // A non-SQLite string containing "port=" in any letter case is treated as MySQL;
                // any other non-SQLite string gets the SQL Server implementation.
                if (connString.ToLower().Contains("port="))
                {
                    return new CalibrationDataQueryMysql();
                }
                return new CalibrationDataQuerySqlServer();
            }
            return new CalibrationDataQuerySqlite();
        }
    }
}
