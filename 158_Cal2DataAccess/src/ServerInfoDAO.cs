using System;
using System.Linq;
using Cal2.DomainModel;

namespace Cal2.DataAccess
{
    /// <summary>
    /// The server's own information, kept as name/value rows (ServerInfo): the database version
    /// and the oldest client version the server still accepts.
    /// </summary>
    public static class ServerInfoDAO
    {
        public const string DB_VERSION = "DbVersion";
        public const string CLIENT_MINIMUM_REQUIRED_VERSION = "ClientMinimumRequiredVersion";

        /// <summary>
        /// The database version read by <see cref="GetServerInfo"/>; null until read or when the
        /// server has none.
        /// </summary>
        public static int? DBVersion { get; private set; }

        /// <summary>
        /// The oldest client version the server accepts, read by <see cref="GetServerInfo"/>;
        /// null until read or when the server has none.
        /// </summary>
        public static Version ClientMinimumRequiredVersion { get; private set; }

        /// <summary>
        /// Reads the information of the configured server; false when it cannot be read.
        /// </summary>
        public static bool GetServerInfo()
        {
            try
            {
                using (Cal2Context context = Cal2Context.CreateInstance(false))
                {
                    DBVersion = ParseDbVersion(GetValue(context, DB_VERSION));
                    Version version;
                    ClientMinimumRequiredVersion = Version.TryParse(GetValue(context, CLIENT_MINIMUM_REQUIRED_VERSION) ?? string.Empty, out version) ? version : null;
                }
                return true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// The database version of the given server; false when it cannot be read.
        /// </summary>
        public static bool GetDbVersion(ServerConfiguration server, out int dbVersion)
        {
            dbVersion = 0;
            try
            {
                using (Cal2Context context = Cal2Context.CreateInstance(server, false))
                {
                    int? version = ParseDbVersion(GetValue(context, DB_VERSION));
                    dbVersion = version ?? 0;
                    return version.HasValue;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        private static string GetValue(Cal2Context context, string name)
        {
            string upper = name.ToUpper();
            ServerInfo info = context.ServerInfos.FirstOrDefault(t => t.Name.ToUpper() == upper);
            return info == null ? null : info.Value;
        }

        private static int? ParseDbVersion(string value)
        {
            int version;
            return int.TryParse(value, out version) ? version : null;
        }
    }
}
