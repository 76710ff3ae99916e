/*
 * Enumerates the supported database kinds, with Unknown as a fallback.
 */
using System.Data.SqlClient;

namespace Cal2.DataAccess
{
    public enum DatabaseType
    {
        /// <summary>
        /// Listed first, so it is the default value, zero.
        /// </summary>
        Unknown,
        MSSQL,
        MySQL,
        Oracle,
        Dameng
    }
}
