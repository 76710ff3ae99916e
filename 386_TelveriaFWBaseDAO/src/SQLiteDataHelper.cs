using System;
using System.Data;
using System.Data.SQLite;
using Telveria.FW.Common;

namespace Telveria.FW.BaseDAO
{
    /// <summary>
    /// Runs SQL on the Telveria Cal database file (GlobalParameters.DatabaseFilePath). Each call
    /// opens its own connection and closes it before returning.
    /// </summary>
    public static class SQLiteDataHelper
    {
        /// <summary>
        /// The connection string of the database file.
        /// </summary>
        public static string GetConnectionString()
        {
            return new SQLiteConnectionStringBuilder { DataSource = GlobalParameters.DatabaseFilePath }.ToString();
        }

        /// <summary>
        /// Runs a statement and returns the number of rows it changed.
        /// </summary>
        public static int ExecuteSql(string sql, params SQLiteParameter[] parameters)
        {
            using (SQLiteConnection connection = new SQLiteConnection(GetConnectionString()))
            using (SQLiteCommand command = CreateCommand(connection, sql, parameters))
            {
                connection.Open();
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs a query and returns its rows in a DataSet, in a table named tableName.
        /// </summary>
        public static DataSet Query(string sql, string tableName, params SQLiteParameter[] parameters)
        {
            using (SQLiteConnection connection = new SQLiteConnection(GetConnectionString()))
            using (SQLiteCommand command = CreateCommand(connection, sql, parameters))
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(command))
            {
                DataSet dataSet = new DataSet();
                adapter.Fill(dataSet, tableName);
                return dataSet;
            }
        }

        /// <summary>
        /// Returns the first column of the first row, or null when there is no row or the value is
        /// NULL.
        /// </summary>
        public static object GetSingle(string sql, params SQLiteParameter[] parameters)
        {
            using (SQLiteConnection connection = new SQLiteConnection(GetConnectionString()))
            using (SQLiteCommand command = CreateCommand(connection, sql, parameters))
            {
                connection.Open();
                object value = command.ExecuteScalar();
                return value == DBNull.Value ? null : value;
            }
        }

        /// <summary>
        /// Runs a COUNT query; true when the count is above zero.
        /// </summary>
        public static bool Exists(string sql, params SQLiteParameter[] parameters)
        {
            return GetCurrectIntValue(GetSingle(sql, parameters)) > 0;
        }

        /// <summary>
        /// Runs a COUNT query and returns the count (0 when it gives no value).
        /// </summary>
        public static int GetRecordCount(string sql, params SQLiteParameter[] parameters)
        {
            return GetCurrectIntValue(GetSingle(sql, parameters));
        }

        /// <summary>
        /// The greatest value of a column of a table, 0 when the table has no rows. The names are
        /// the callers' own constants, not user input.
        /// </summary>
        public static int GetMaxID(string fieldName, string tableName)
        {
            return GetCurrectIntValue(GetSingle(string.Format("SELECT MAX({0}) FROM {1}", fieldName, tableName)));
        }

        /// <summary>
        /// A value read by GetSingle as an integer; 0 when it is null or not a number.
        /// </summary>
        public static int GetCurrectIntValue(object value)
        {
            int result;
            if (value == null || !int.TryParse(Convert.ToString(value), out result))
            {
                return 0;
            }
            return result;
        }

        /// <summary>
        /// A value read by GetSingle as text; an empty string when it is null.
        /// </summary>
        public static string GetCurrectStringValue(object value)
        {
            return value == null ? string.Empty : Convert.ToString(value);
        }

        private static SQLiteCommand CreateCommand(SQLiteConnection connection, string sql, SQLiteParameter[] parameters)
        {
            SQLiteCommand command = new SQLiteCommand(sql, connection);
            if (parameters != null)
            {
                command.Parameters.AddRange(parameters);
            }
            return command;
        }
    }
}
