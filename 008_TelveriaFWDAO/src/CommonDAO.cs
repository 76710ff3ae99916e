/*
 * Reads and writes rows in three SQLite tables (tb_Manufacturer, tb_Location and tb_Customer) and
 * maps them to and from ManufacturerData, LocationData and CustomerData objects. Each table has
 * the same set of operations: list all rows, fetch one row by ID, test whether a Tag exists, read
 * the maximum ROWID, insert, update and delete. Reads build a SELECT, run it through
 * SQLiteDataHelper.Query, then copy each DataRow field into a new object with the CommonMethod
 * converters. Writes bind object properties to named SQLiteParameters and send them to
 * SQLiteDataHelper.ExecuteSql. The class has no fields, so calls do not depend on each other and
 * need no set order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telveria.FW.ApplicationData;
using Telveria.FW.BaseDAO;
using System.Text;
using Telveria.FW.Common;
using System.Data.SQLite;
using System.Data;

namespace Telveria.FW.DAO
{
    /// <summary>
    /// sqlite数据库访问类，
    /// 通过SQLiteDataHelper执行增删查改
    /// </summary>
    public class CommonDAO
    {


        #region Manufacturer /producer
        /// <summary>
        /// 查询相关表数据，以供详细查询时使用。
        /// </summary>
        /// <returns></returns>
        public List<ManufacturerData> GetManufacturerDataArray()
        {
            // Every method wraps its body in a try whose catch rethrows, so database and
            // conversion errors reach the caller as exceptions and are never turned into an empty
            // list, null or false.
            try
            {

                // The list is created before the query runs, so a table with no rows gives the
                // caller an empty list rather than null.
                List<ManufacturerData> manufacturerDataList = new List<ManufacturerData>();
                //sql statement
                StringBuilder sqlStrBuilder = new StringBuilder();
                // The columns are named explicitly rather than with *, so the read does not depend
                // on the table's physical column order. The names must still match the strings
                // passed to the CommonMethod converters below.
                sqlStrBuilder.AppendLine(@" SELECT tb_Manufacturer.ID,  ");
                sqlStrBuilder.AppendLine(@"        tb_Manufacturer.Tag,  ");
                sqlStrBuilder.AppendLine(@"        tb_Manufacturer.Address,  ");
                sqlStrBuilder.AppendLine(@"        tb_Manufacturer.PhoneNumber,  ");
                sqlStrBuilder.AppendLine(@"        tb_Manufacturer.FaxNumber,  ");
                sqlStrBuilder.AppendLine(@"        tb_Manufacturer.ContactPerson,  ");
                sqlStrBuilder.AppendLine(@"        tb_Manufacturer.Description,  ");
                sqlStrBuilder.AppendLine(@"        tb_Manufacturer.UpdateDateTime,  ");
                sqlStrBuilder.AppendLine(@"        tb_Manufacturer.Operator  ");
                sqlStrBuilder.AppendLine(@" FROM tb_Manufacturer  ");

                //OrderBy
                sqlStrBuilder.AppendLine(@" ORDER BY tb_Manufacturer.UpdateDateTime, tb_Manufacturer.Tag ASC  ");



                // The same name is passed to Query and then used to look the table up in the
                // returned DataSet, so the two must stay identical. The ORDER BY above sorts on
                // the UpdateDateTime text first and Tag second. Writes store that column in the
                // "s" pattern yyyy-MM-ddTHH:mm:ss, so text order matches time order for rows
                // written through this class.
                string tableName = "tb_Manufacturer";
                DataSet ds = SQLiteDataHelper.Query(sqlStrBuilder.ToString(), tableName);
                // The DataSet indexer returns null when no table has that name, which is why the
                // next check tests for null as well as for zero rows.
                DataTable DT = ds.Tables[tableName];
                // If the table is missing or empty, the method returns the list unchanged, which
                // at this point is still empty.
                if (DT == null || DT.Rows.Count == 0)
                {
                    return manufacturerDataList;
                }

                //add ManufacturerData to list
                int rowCount = DT.Rows.Count;
                // Rows are copied in the order the query returned them, so the list keeps the
                // ORDER BY sort.
                for (int i = 0; i < rowCount; i++)
                {
                    // Fields are read by column name, not by index, so the mapping survives a
                    // change to the order of the SELECT list.
                    DataRow dataRow = DT.Rows[i];
                    ManufacturerData manufacturerData = new ManufacturerData();
                    // How DBNull or unconvertible values are handled depends on the CommonMethod
                    // converters, not on this method.
                    manufacturerData.Id = CommonMethod.GetDataRowFieldValueToInt32(dataRow, "ID");
                    manufacturerData.Tag = CommonMethod.GetDataRowFieldValueToString(dataRow, "Tag");
                    manufacturerData.Address = CommonMethod.GetDataRowFieldValueToString(dataRow, "Address");
                    manufacturerData.PhoneNumber = CommonMethod.GetDataRowFieldValueToString(dataRow, "PhoneNumber");
                    manufacturerData.FaxNumber = CommonMethod.GetDataRowFieldValueToString(dataRow, "FaxNumber");
                    manufacturerData.ContactPerson = CommonMethod.GetDataRowFieldValueToString(dataRow, "ContactPerson");
                    manufacturerData.Description = CommonMethod.GetDataRowFieldValueToString(dataRow, "Description");
                    // The stored text is turned back into a DateTime. The write methods send the
                    // value without fractional seconds or offset, so a value that has been stored
                    // and read again keeps only whole seconds.
                    manufacturerData.UpdateDateTime = CommonMethod.GetDataRowFieldValueToDateTime(dataRow, "UpdateDateTime");
                    manufacturerData.Operator = CommonMethod.GetDataRowFieldValueToString(dataRow, "Operator");

                    // Each row gets its own new object, so callers can change list entries without
                    // affecting one another.
                    manufacturerDataList.Add(manufacturerData);
                }
                return manufacturerDataList;
            }
            catch (Exception ex)
            {
                //exceptionHandle 
                throw ex;
            }
        }

        /// <summary>
        /// Fetches one manufacturer by primary key. Returns null when no row matches, and otherwise
        /// a fully populated object built from the first returned row.
        /// </summary>
        public ManufacturerData GetManufacturerDataByID(int manufacturerID)
        {
            try
            {
                // null is the result for "not found". Callers must check for it before using the
                // object.
                ManufacturerData manufacturerData = null;
                //语句都建议单独拿出来作为变量存放。
                StringBuilder sqlStrBuilder = new StringBuilder();
                sqlStrBuilder.AppendLine(@" SELECT tb_Manufacturer.ID,  ");
                sqlStrBuilder.AppendLine(@"        tb_Manufacturer.Tag,  ");
                sqlStrBuilder.AppendLine(@"        tb_Manufacturer.Address,  ");
                sqlStrBuilder.AppendLine(@"        tb_Manufacturer.PhoneNumber,  ");
                sqlStrBuilder.AppendLine(@"        tb_Manufacturer.FaxNumber,  ");
                sqlStrBuilder.AppendLine(@"        tb_Manufacturer.ContactPerson,  ");
                sqlStrBuilder.AppendLine(@"        tb_Manufacturer.Description,  ");
                sqlStrBuilder.AppendLine(@"        tb_Manufacturer.UpdateDateTime,  ");
                sqlStrBuilder.AppendLine(@"        tb_Manufacturer.Operator  ");
                // The WHERE clause that follows formats the int into a quoted literal. For
                // example, manufacturerID 42 gives WHERE tb_Manufacturer.ID = '42'. Because the
                // value is an int, only its numeric text reaches the SQL.
                sqlStrBuilder.AppendLine(@" FROM tb_Manufacturer  ");
                //WHERE
                sqlStrBuilder.AppendLine(string.Format(@" WHERE tb_Manufacturer.ID = '{0}'  ", manufacturerID));


                string tableName = "tb_Manufacturer";
                // No ORDER BY is used here, because the ID filter is expected to match at most one
                // row.
                DataSet ds = SQLiteDataHelper.Query(sqlStrBuilder.ToString(), tableName);
                DataTable DT = ds.Tables[tableName];
                // Both a missing table and zero rows fall through to returning the still-null
                // variable.
                if (DT == null || DT.Rows.Count == 0)
                {
                    return manufacturerData;
                }
                // Only the first row is mapped. If several rows matched, the rest would be
                // ignored.
                DataRow dataRow = DT.Rows[0];

                // The object is created only after a row is known to exist, so callers never
                // receive a half-filled instance.
                manufacturerData = new ManufacturerData();

                manufacturerData.Id = CommonMethod.GetDataRowFieldValueToInt32(dataRow, "ID");
                manufacturerData.Tag = CommonMethod.GetDataRowFieldValueToString(dataRow, "Tag");
                manufacturerData.Address = CommonMethod.GetDataRowFieldValueToString(dataRow, "Address");
                manufacturerData.PhoneNumber = CommonMethod.GetDataRowFieldValueToString(dataRow, "PhoneNumber");
                manufacturerData.FaxNumber = CommonMethod.GetDataRowFieldValueToString(dataRow, "FaxNumber");
                manufacturerData.ContactPerson = CommonMethod.GetDataRowFieldValueToString(dataRow, "ContactPerson");
                manufacturerData.Description = CommonMethod.GetDataRowFieldValueToString(dataRow, "Description");
                manufacturerData.UpdateDateTime = CommonMethod.GetDataRowFieldValueToDateTime(dataRow, "UpdateDateTime");
                manufacturerData.Operator = CommonMethod.GetDataRowFieldValueToString(dataRow, "Operator");

                // Field mapping here mirrors GetManufacturerDataArray, so a new column needs to be
                // added in both places.
                return manufacturerData;
            }
            catch (Exception ex)
            {
                //exceptionHandle 
                throw ex;
            }
        }

        /// <summary>
        /// 检查manufacturer是否存在
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        public bool CheckExistManufacturerData(string tag)
        {
            // The try/catch only rethrows, so a failed lookup surfaces as an exception rather than
            // as false.
            try
            {

                StringBuilder sqlStrBuilder = new StringBuilder();
                // COUNT(Tag) counts rows whose Tag is not NULL, which is what the helper's Exists
                // call evaluates.
                sqlStrBuilder.AppendLine(@"SELECT COUNT(Tag)  FROM  tb_Manufacturer  ");
                // Single quotes are doubled so a tag such as O'Neil becomes 'O''Neil' inside the
                // literal, and a null tag is replaced before Replace is called. Because the
                // comparison is LIKE, any % or _ in the tag acts as a wildcard, and SQLite's LIKE
                // ignores case for ASCII letters by default, so "abc" also matches "ABC".
                sqlStrBuilder.AppendLine(string.Format(@"WHERE  Tag  LIKE  '{0}'", (tag ?? string.Empty).Replace("'", "''")));
                // The boolean comes straight from SQLiteDataHelper.Exists applied to the COUNT
                // query above.
                return SQLiteDataHelper.Exists(sqlStrBuilder.ToString());
            }
            catch (Exception ex)
            {
                //exceptionHandle 
                throw ex;
            }
        }

        /// <summary>
        /// 获取最大ID值
        /// </summary>
        /// <returns></returns>
        public int GetMaxManufacturerID()
        {
            try
            {
                // The column and table are passed by name to the helper, which computes the
                // result. The value is based on ROWID, not on the ID column, and nothing here
                // links it to the Id that InsertManufacturerData writes.
                int maxID = SQLiteDataHelper.GetMaxID("ROWID", "tb_Manufacturer");
                return maxID;
            }
            catch (Exception ex)
            {
                //exceptionHandle 
                throw ex;
            }
        }

        /// <summary>
        /// insert new Manufacturer data
        /// </summary>
        /// <returns></returns>
        public bool InsertManufacturerData(ManufacturerData manufacturerData)
        {
            try
            {
                // The INSERT lists no column names, so the nine placeholders are matched to the
                // table's columns by position. Their order, including Operator before
                // UpdateDateTime, must match the table definition exactly.
                StringBuilder sqlStrBuilder = new StringBuilder();
                sqlStrBuilder.AppendLine("INSERT INTO  tb_Manufacturer  VALUES(  ");
                sqlStrBuilder.AppendLine("@ID,");
                sqlStrBuilder.AppendLine("@Tag,");
                sqlStrBuilder.AppendLine("@Address,");
                sqlStrBuilder.AppendLine("@PhoneNumber,");
                sqlStrBuilder.AppendLine("@FaxNumber,");
                sqlStrBuilder.AppendLine("@ContactPerson,");
                sqlStrBuilder.AppendLine("@Description,");
                sqlStrBuilder.AppendLine("@Operator,");
                sqlStrBuilder.AppendLine("@UpdateDateTime)");

                // Parameters are matched to placeholders by name, so the order in which they are
                // added to this list does not have to follow the VALUES order.
                List<SQLiteParameter> parameterList = new List<SQLiteParameter>();

                // The ID is written explicitly from the object. This method does not generate one,
                // so the caller must set Id before inserting.
                SQLiteParameter dbParameter = new SQLiteParameter("@ID", DbType.Int32);
                dbParameter.Value = manufacturerData.Id;
                parameterList.Add(dbParameter);

                // String properties are bound as given. How a null property is stored depends on
                // the SQLite provider.
                dbParameter = new SQLiteParameter("@Tag", DbType.String);
                dbParameter.Value = manufacturerData.Tag;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@Address", DbType.String);
                dbParameter.Value = manufacturerData.Address;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@PhoneNumber", DbType.String);
                dbParameter.Value = manufacturerData.PhoneNumber;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@FaxNumber", DbType.String);
                dbParameter.Value = manufacturerData.FaxNumber;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@ContactPerson", DbType.String);
                dbParameter.Value = manufacturerData.ContactPerson;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@Description", DbType.String);
                dbParameter.Value = manufacturerData.Description;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@UpdateDateTime", DbType.String);
                // The "s" format gives yyyy-MM-ddTHH:mm:ss with no fraction and no offset. This
                // keeps stored values sortable as text, which the list query's ORDER BY relies on.
                dbParameter.Value = manufacturerData.UpdateDateTime.ToString("s");
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@Operator", DbType.String);
                dbParameter.Value = manufacturerData.Operator;
                parameterList.Add(dbParameter);

                // ExecuteSql receives the SQL and the bound parameters as an array.
                int result = SQLiteDataHelper.ExecuteSql(sqlStrBuilder.ToString(), parameterList.ToArray());
                // true only when the helper reports exactly one affected row. Any other count is
                // reported as false instead of as an exception.
                if (result == 1)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// update manufacturer data
        /// </summary>
        /// <param name="manufacturerData"></param>
        public bool UpdateManufacturerData(ManufacturerData manufacturerData)
        {
            try
            {
                StringBuilder sqlStrBuilder = new StringBuilder();
                // ID appears only in the WHERE clause, so an update can never change a row's key.
                // Every other column is overwritten with the object's current values, including
                // empty ones.
                sqlStrBuilder.AppendLine("UPDATE  tb_Manufacturer  SET  ");
                sqlStrBuilder.AppendLine("Tag =  @Tag,  ");
                sqlStrBuilder.AppendLine("Address =  @Address,  ");
                sqlStrBuilder.AppendLine("PhoneNumber =  @PhoneNumber,  ");
                sqlStrBuilder.AppendLine("FaxNumber =  @FaxNumber,  ");
                sqlStrBuilder.AppendLine("ContactPerson =  @ContactPerson,  ");
                sqlStrBuilder.AppendLine("Description =  @Description,  ");
                sqlStrBuilder.AppendLine("Operator =  @Operator,  ");
                sqlStrBuilder.AppendLine("UpdateDateTime =  @UpdateDateTime  ");
                sqlStrBuilder.AppendLine("WHERE  ID =  @ID  ");

                List<SQLiteParameter> parameterList = new List<SQLiteParameter>();

                // Id selects which row the UPDATE changes.
                SQLiteParameter dbParameter = new SQLiteParameter("@ID", DbType.Int32);
                dbParameter.Value = manufacturerData.Id;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@Tag", DbType.String);
                dbParameter.Value = manufacturerData.Tag;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@Address", DbType.String);
                dbParameter.Value = manufacturerData.Address;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@PhoneNumber", DbType.String);
                dbParameter.Value = manufacturerData.PhoneNumber;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@FaxNumber", DbType.String);
                dbParameter.Value = manufacturerData.FaxNumber;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@ContactPerson", DbType.String);
                dbParameter.Value = manufacturerData.ContactPerson;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@Description", DbType.String);
                dbParameter.Value = manufacturerData.Description;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@UpdateDateTime", DbType.String);
                // The timestamp uses the same "s" text form as InsertManufacturerData, so updated
                // and inserted rows sort consistently.
                dbParameter.Value = manufacturerData.UpdateDateTime.ToString("s");
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@Operator", DbType.String);
                dbParameter.Value = manufacturerData.Operator;
                parameterList.Add(dbParameter);

                // If no row has the given ID, the count will not be 1, so the method returns false
                // rather than inserting a new row.
                int result = SQLiteDataHelper.ExecuteSql(sqlStrBuilder.ToString(), parameterList.ToArray());
                if (result == 1)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// delete manufacturer data
        /// </summary>
        /// <param name="manufacturerData"></param>
        public bool DeleteManufacturerData(ManufacturerData manufacturerData)
        {
            // The result starts as true and is changed only in the catch block, which rethrows
            // anyway.
            bool result = true;
            try
            {
                StringBuilder sqlStrBuilder = new StringBuilder();
                sqlStrBuilder.AppendLine("DELETE  FROM  tb_Manufacturer  ");
                // Deletion is keyed only on Id. The other properties of the passed object are
                // ignored.
                sqlStrBuilder.AppendLine("WHERE  ID =  @ID  ");


                List<SQLiteParameter> parameterList = new List<SQLiteParameter>();


                SQLiteParameter dbParameter = new SQLiteParameter("@ID", DbType.Int32);
                dbParameter.Value = manufacturerData.Id;
                parameterList.Add(dbParameter);

                // The affected-row count is not checked, so deleting an ID that has no row still
                // returns true. Only an exception signals failure.
                int rowCount = SQLiteDataHelper.ExecuteSql(sqlStrBuilder.ToString(), parameterList.ToArray());

            }
            catch (Exception ex)
            {
                result = false;
                // Setting result before rethrowing does not reach the caller, who sees only the
                // exception.
                throw ex;
            }
            return result;
        }
        #endregion

        #region location

        /// <summary>
        /// Lists every location as a LocationData object, following the same query-then-map pattern
        /// as the manufacturer list but with six columns and no contact fields.
        /// </summary>
        public List<LocationData> GetLocationDataArray()
        {
            try
            {
                List<LocationData> locationDataList = new List<LocationData>();
                //sql statement
                StringBuilder sqlStrBuilder = new StringBuilder();
                // Company, Tag and Description are the only descriptive fields this table maps.
                // There is no address or phone data here.
                sqlStrBuilder.AppendLine(@" SELECT  tb_Location.ID,  ");
                sqlStrBuilder.AppendLine(@"         tb_Location.Company,  ");
                sqlStrBuilder.AppendLine(@"         tb_Location.Tag,  ");
                sqlStrBuilder.AppendLine(@"         tb_Location.Description,  ");
                sqlStrBuilder.AppendLine(@"         tb_Location.UpdateDateTime,  ");
                sqlStrBuilder.AppendLine(@"         tb_Location.Operator  ");
                // Unlike the manufacturer and customer lists, locations are sorted by Tag alone,
                // not by UpdateDateTime first.
                sqlStrBuilder.AppendLine(@" FROM  tb_Location  ");
                //OrderBy
                sqlStrBuilder.AppendLine(@" ORDER  BY  tb_Location.Tag  ASC  ");



                // This must stay equal to the name used for the DataSet lookup on the next lines.
                string tableName = "tb_Location";
                DataSet ds = SQLiteDataHelper.Query(sqlStrBuilder.ToString(), tableName);
                DataTable DT = ds.Tables[tableName];
                // An empty or missing result table returns the empty list, not null.
                if (DT == null || DT.Rows.Count == 0)
                {
                    return locationDataList;
                }

                //add LocationData to list
                int rowCount = DT.Rows.Count;
                // One LocationData is built per row, in Tag order.
                for (int i = 0; i < rowCount; i++)
                {
                    DataRow dataRow = DT.Rows[i];
                    LocationData locationData = new LocationData();
                    locationData.Id = CommonMethod.GetDataRowFieldValueToInt32(dataRow, "ID");
                    locationData.Company = CommonMethod.GetDataRowFieldValueToString(dataRow, "Company");
                    locationData.Tag = CommonMethod.GetDataRowFieldValueToString(dataRow, "Tag");
                    locationData.Description = CommonMethod.GetDataRowFieldValueToString(dataRow, "Description");
                    // The date field is read back from the text written by InsertLocationData and
                    // UpdateLocationData.
                    locationData.UpdateDateTime = CommonMethod.GetDataRowFieldValueToDateTime(dataRow, "UpdateDateTime");
                    locationData.Operator = CommonMethod.GetDataRowFieldValueToString(dataRow, "Operator");

                    locationDataList.Add(locationData);
                }
                return locationDataList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the location whose ID matches, or null when none does. Only the first matching
        /// row is used.
        /// </summary>
        public LocationData GetLocationDataByID(int locationID)
        {
            try
            {
                // Stays null unless a row is found below.
                LocationData locationData = null;
                StringBuilder sqlStrBuilder = new StringBuilder();
                sqlStrBuilder.AppendLine(@" SELECT  tb_Location.ID,  ");
                sqlStrBuilder.AppendLine(@"         tb_Location.Company,  ");
                sqlStrBuilder.AppendLine(@"         tb_Location.Tag,  ");
                sqlStrBuilder.AppendLine(@"         tb_Location.Description,  ");
                sqlStrBuilder.AppendLine(@"         tb_Location.UpdateDateTime,  ");
                sqlStrBuilder.AppendLine(@"         tb_Location.Operator  ");
                // The filter that follows quotes the int ID. For example, locationID 7 produces
                // WHERE tb_Location.ID = '7'.
                sqlStrBuilder.AppendLine(@" FROM  tb_Location  ");
                //查询条件设定
                sqlStrBuilder.AppendLine(string.Format(@" WHERE tb_Location.ID = '{0}'  ", locationID));


                string tableName = "tb_Location";
                DataSet ds = SQLiteDataHelper.Query(sqlStrBuilder.ToString(), tableName);
                DataTable DT = ds.Tables[tableName];
                // A missing table is treated the same as no matching row.
                if (DT == null || DT.Rows.Count == 0)
                {
                    return locationData;
                }

                DataRow dataRow = DT.Rows[0];

                // Allocated only after a row has been found, so a non-null result is always
                // populated.
                locationData = new LocationData();

                locationData.Id = CommonMethod.GetDataRowFieldValueToInt32(dataRow, "ID");
                locationData.Company = CommonMethod.GetDataRowFieldValueToString(dataRow, "Company");
                locationData.Tag = CommonMethod.GetDataRowFieldValueToString(dataRow, "Tag");
                locationData.Description = CommonMethod.GetDataRowFieldValueToString(dataRow, "Description");
                locationData.UpdateDateTime = CommonMethod.GetDataRowFieldValueToDateTime(dataRow, "UpdateDateTime");
                locationData.Operator = CommonMethod.GetDataRowFieldValueToString(dataRow, "Operator");

                return locationData;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Reports whether any location has a Tag matching the given text under LIKE rules. Quotes
        /// are escaped, but % and _ still act as wildcards, and matching ignores ASCII case.
        /// </summary>
        public bool CheckExistLocationData(string tag)
        {
            try
            {

                StringBuilder sqlStrBuilder = new StringBuilder();
                sqlStrBuilder.AppendLine(@"SELECT COUNT(Tag)  FROM  tb_Location  ");
                // A null tag becomes an empty pattern instead of causing Replace to throw.
                sqlStrBuilder.AppendLine(string.Format(@"WHERE  Tag  LIKE  '{0}'", (tag ?? string.Empty).Replace("'", "''")));
                return SQLiteDataHelper.Exists(sqlStrBuilder.ToString());
            }
            catch (Exception ex)
            {
                //exceptionHandle 
                throw ex;
            }
        }

        /// <summary>
        /// 获取最大ID值
        /// </summary>
        /// <returns></returns>
        public int GetMaxLocationID()
        {
            try
            {
                // Same helper call as the manufacturer version, applied to tb_Location's ROWID.
                int maxID = SQLiteDataHelper.GetMaxID("ROWID", "tb_Location");
                return maxID;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// insert new Location data
        /// </summary>
        /// <returns></returns>
        public bool InsertLocationData(LocationData locationData)
        {
            try
            {
                StringBuilder sqlStrBuilder = new StringBuilder();
                // Positional INSERT with six placeholders. The table's column order must be ID,
                // Company, Tag, Description, Operator, UpdateDateTime for values to land
                // correctly.
                sqlStrBuilder.AppendLine("INSERT INTO  tb_Location  VALUES(  ");
                sqlStrBuilder.AppendLine("@ID,");
                sqlStrBuilder.AppendLine("@Company,");
                sqlStrBuilder.AppendLine("@Tag,");
                sqlStrBuilder.AppendLine("@Description,");
                sqlStrBuilder.AppendLine("@Operator,");
                sqlStrBuilder.AppendLine("@UpdateDateTime)");

                List<SQLiteParameter> parameterList = new List<SQLiteParameter>();

                // The caller supplies Id. The insert does not read GetMaxLocationID itself.
                SQLiteParameter dbParameter = new SQLiteParameter("@ID", DbType.Int32);
                dbParameter.Value = locationData.Id;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@Company", DbType.String);
                dbParameter.Value = locationData.Company;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@Tag", DbType.String);
                dbParameter.Value = locationData.Tag;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@Description", DbType.String);
                dbParameter.Value = locationData.Description;
                parameterList.Add(dbParameter);




                dbParameter = new SQLiteParameter("@UpdateDateTime", DbType.String);
                // Stored in the sortable "s" text form, whole seconds only.
                dbParameter.Value = locationData.UpdateDateTime.ToString("s");
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@Operator", DbType.String);
                dbParameter.Value = locationData.Operator;
                parameterList.Add(dbParameter);

                // Parameters are matched by name, so binding UpdateDateTime before Operator here
                // has no effect on placement.
                int result = SQLiteDataHelper.ExecuteSql(sqlStrBuilder.ToString(), parameterList.ToArray());

                // Only a single affected row counts as success.
                if (result == 1)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Overwrites every non-key column of the location with the given ID. Returns true only
        /// when exactly one row changed, and false when no row has that ID.
        /// </summary>
        public bool UpdateLocationData(LocationData locationData)
        {
            try
            {
                StringBuilder sqlStrBuilder = new StringBuilder();
                // Id is used only to find the row and is never changed by the UPDATE.
                sqlStrBuilder.AppendLine("UPDATE  tb_Location  SET  ");
                sqlStrBuilder.AppendLine("Company =  @Company,  ");
                sqlStrBuilder.AppendLine("Tag =  @Tag,  ");
                sqlStrBuilder.AppendLine("Description =  @Description,  ");
                sqlStrBuilder.AppendLine("Operator =  @Operator,  ");
                sqlStrBuilder.AppendLine("UpdateDateTime =  @UpdateDateTime  ");
                sqlStrBuilder.AppendLine("WHERE  ID =  @ID  ");

                List<SQLiteParameter> parameterList = new List<SQLiteParameter>();

                SQLiteParameter dbParameter = new SQLiteParameter("@ID", DbType.Int32);
                dbParameter.Value = locationData.Id;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@Company", DbType.String);
                dbParameter.Value = locationData.Company;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@Tag", DbType.String);
                dbParameter.Value = locationData.Tag;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@Description", DbType.String);
                dbParameter.Value = locationData.Description;
                parameterList.Add(dbParameter);
                dbParameter = new SQLiteParameter("@UpdateDateTime", DbType.String);
                // Same "s" serialization as the insert, so updated rows still sort correctly as
                // text.
                dbParameter.Value = locationData.UpdateDateTime.ToString("s");
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@Operator", DbType.String);
                dbParameter.Value = locationData.Operator;
                parameterList.Add(dbParameter);

                // An ID that matches nothing yields a count other than 1 and therefore false, not
                // an insert.
                int result = SQLiteDataHelper.ExecuteSql(sqlStrBuilder.ToString(), parameterList.ToArray());
                if (result == 1)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes the location row by Id only. Returns true whenever ExecuteSql does not throw,
        /// whether or not a row was actually removed.
        /// </summary>
        public bool DeleteLocationData(LocationData locationData)
        {
            bool result = true;
            try
            {
                StringBuilder sqlStrBuilder = new StringBuilder();
                sqlStrBuilder.AppendLine("DELETE  FROM  tb_Location  ");
                // Only the key is used. Other fields on locationData do not need to be set.
                sqlStrBuilder.AppendLine("WHERE  ID =  @ID  ");


                List<SQLiteParameter> parameterList = new List<SQLiteParameter>();


                SQLiteParameter dbParameter = new SQLiteParameter("@ID", DbType.Int32);
                dbParameter.Value = locationData.Id;
                parameterList.Add(dbParameter);

                // The count is ignored, so a missing ID is not reported.
                int rowCount = SQLiteDataHelper.ExecuteSql(sqlStrBuilder.ToString(), parameterList.ToArray());

            }
            catch (Exception ex)
            {
                result = false;
                // The caller receives only the exception. The false assigned just before is never
                // returned.
                throw ex;
            }
            return result;
        }
        #endregion
        #region Customer Manager

        /// <summary>
        /// 查询相关表数据，以供详细查询时使用。
        /// </summary>
        /// <returns></returns>
        public List<CustomerData> GetCustomerDataArray()
        {
            // Same structure as the manufacturer list, including sorting by UpdateDateTime then
            // Tag.
            try
            {

                // Returned unchanged, and therefore empty, when the table has no rows.
                List<CustomerData> customerDataList = new List<CustomerData>();
                //sql statement
                StringBuilder sqlStrBuilder = new StringBuilder();
                // The customer columns match the manufacturer columns one for one, so the mapping
                // below follows the same pattern.
                sqlStrBuilder.AppendLine(@" SELECT tb_Customer.ID,  ");
                sqlStrBuilder.AppendLine(@"        tb_Customer.Tag,  ");
                sqlStrBuilder.AppendLine(@"        tb_Customer.Address,  ");
                sqlStrBuilder.AppendLine(@"        tb_Customer.PhoneNumber,  ");
                sqlStrBuilder.AppendLine(@"        tb_Customer.FaxNumber,  ");
                sqlStrBuilder.AppendLine(@"        tb_Customer.ContactPerson,  ");
                sqlStrBuilder.AppendLine(@"        tb_Customer.Description,  ");
                sqlStrBuilder.AppendLine(@"        tb_Customer.UpdateDateTime,  ");
                sqlStrBuilder.AppendLine(@"        tb_Customer.Operator  ");
                sqlStrBuilder.AppendLine(@" FROM tb_Customer  ");

                //OrderBy
                sqlStrBuilder.AppendLine(@" ORDER BY tb_Customer.UpdateDateTime, tb_Customer.Tag ASC  ");



                // Passed to Query and used again as the DataSet key, so both uses must match.
                string tableName = "tb_Customer";
                DataSet ds = SQLiteDataHelper.Query(sqlStrBuilder.ToString(), tableName);
                DataTable DT = ds.Tables[tableName];
                // The null test guards against the DataSet indexer returning null for an unknown
                // table name.
                if (DT == null || DT.Rows.Count == 0)
                {
                    return customerDataList;
                }

                //add CustomerData to list
                int rowCount = DT.Rows.Count;
                // Rows keep the query's order: earliest UpdateDateTime text first, ties broken by
                // Tag.
                for (int i = 0; i < rowCount; i++)
                {
                    DataRow dataRow = DT.Rows[i];
                    CustomerData customerData = new CustomerData();
                    customerData.Id = CommonMethod.GetDataRowFieldValueToInt32(dataRow, "ID");
                    customerData.Tag = CommonMethod.GetDataRowFieldValueToString(dataRow, "Tag");
                    customerData.Address = CommonMethod.GetDataRowFieldValueToString(dataRow, "Address");
                    customerData.PhoneNumber = CommonMethod.GetDataRowFieldValueToString(dataRow, "PhoneNumber");
                    customerData.FaxNumber = CommonMethod.GetDataRowFieldValueToString(dataRow, "FaxNumber");
                    customerData.ContactPerson = CommonMethod.GetDataRowFieldValueToString(dataRow, "ContactPerson");
                    customerData.Description = CommonMethod.GetDataRowFieldValueToString(dataRow, "Description");
                    // Converts the stored "s" text back to a DateTime through the CommonMethod
                    // helper.
                    customerData.UpdateDateTime = CommonMethod.GetDataRowFieldValueToDateTime(dataRow, "UpdateDateTime");
                    customerData.Operator = CommonMethod.GetDataRowFieldValueToString(dataRow, "Operator");

                    // One new object per row, so entries are independent.
                    customerDataList.Add(customerData);
                }
                return customerDataList;
            }
            catch (Exception ex)
            {
                //exceptionHandle 
                throw ex;
            }
        }

        /// <summary>
        /// Loads one customer by ID. Returns null if no row matches, otherwise an object filled
        /// from the first row.
        /// </summary>
        public CustomerData GetCustomerDataByID(int customerID)
        {
            try
            {
                // null signals "not found" to callers.
                CustomerData customerData = null;
                //语句都建议单独拿出来作为变量存放。
                StringBuilder sqlStrBuilder = new StringBuilder();
                sqlStrBuilder.AppendLine(@" SELECT tb_Customer.ID,  ");
                sqlStrBuilder.AppendLine(@"        tb_Customer.Tag,  ");
                sqlStrBuilder.AppendLine(@"        tb_Customer.Address,  ");
                sqlStrBuilder.AppendLine(@"        tb_Customer.PhoneNumber,  ");
                sqlStrBuilder.AppendLine(@"        tb_Customer.FaxNumber,  ");
                sqlStrBuilder.AppendLine(@"        tb_Customer.ContactPerson,  ");
                sqlStrBuilder.AppendLine(@"        tb_Customer.Description,  ");
                sqlStrBuilder.AppendLine(@"        tb_Customer.UpdateDateTime,  ");
                sqlStrBuilder.AppendLine(@"        tb_Customer.Operator  ");
                // The WHERE clause that follows embeds the int inside quotes. For example,
                // customerID 15 yields WHERE tb_Customer.ID = '15'.
                sqlStrBuilder.AppendLine(@" FROM tb_Customer  ");
                //WHERE
                sqlStrBuilder.AppendLine(string.Format(@" WHERE tb_Customer.ID = '{0}'  ", customerID));


                string tableName = "tb_Customer";
                DataSet ds = SQLiteDataHelper.Query(sqlStrBuilder.ToString(), tableName);
                DataTable DT = ds.Tables[tableName];
                // A missing table and an empty result both return null.
                if (DT == null || DT.Rows.Count == 0)
                {
                    return customerData;
                }
                // Only the first row is mapped.
                DataRow dataRow = DT.Rows[0];

                // Created only once a row is known to exist.
                customerData = new CustomerData();

                customerData.Id = CommonMethod.GetDataRowFieldValueToInt32(dataRow, "ID");
                customerData.Tag = CommonMethod.GetDataRowFieldValueToString(dataRow, "Tag");
                customerData.Address = CommonMethod.GetDataRowFieldValueToString(dataRow, "Address");
                customerData.PhoneNumber = CommonMethod.GetDataRowFieldValueToString(dataRow, "PhoneNumber");
                customerData.FaxNumber = CommonMethod.GetDataRowFieldValueToString(dataRow, "FaxNumber");
                customerData.ContactPerson = CommonMethod.GetDataRowFieldValueToString(dataRow, "ContactPerson");
                customerData.Description = CommonMethod.GetDataRowFieldValueToString(dataRow, "Description");
                customerData.UpdateDateTime = CommonMethod.GetDataRowFieldValueToDateTime(dataRow, "UpdateDateTime");
                customerData.Operator = CommonMethod.GetDataRowFieldValueToString(dataRow, "Operator");

                return customerData;
            }
            catch (Exception ex)
            {
                //exceptionHandle 
                throw ex;
            }
        }


        /// <summary>
        /// Returns the helper's verdict on whether any customer Tag matches under LIKE. Because %
        /// and _ are wildcards and ASCII case is ignored, this is a pattern check rather than an
        /// exact-equality check.
        /// </summary>
        public bool CheckExistCustomerData(string tag)
        {
            try
            {

                StringBuilder sqlStrBuilder = new StringBuilder();
                sqlStrBuilder.AppendLine(@"SELECT COUNT(Tag)  FROM  tb_Customer  ");
                // Doubling single quotes keeps a tag containing an apostrophe inside the string
                // literal. A null tag is replaced before Replace runs.
                sqlStrBuilder.AppendLine(string.Format(@"WHERE  Tag  LIKE  '{0}'", (tag ?? string.Empty).Replace("'", "''")));
                return SQLiteDataHelper.Exists(sqlStrBuilder.ToString());
            }
            catch (Exception ex)
            {
                //exceptionHandle 
                throw ex;
            }
        }

        /// <summary>
        /// 获取最大ID值
        /// </summary>
        /// <returns></returns>
        public int GetMaxCustomerID()
        {
            try
            {
                // Delegates to the helper with ROWID on tb_Customer. Insert does not call this
                // itself.
                int maxID = SQLiteDataHelper.GetMaxID("ROWID", "tb_Customer");
                return maxID;
            }
            catch (Exception ex)
            {
                //exceptionHandle 
                throw ex;
            }
        }

        /// <summary>
        /// insert new Customer data
        /// </summary>
        /// <returns></returns>
        public bool InsertCustomerData(CustomerData customerData)
        {
            try
            {
                // The column order is implied by position. The table must list ID, Tag, Address,
                // PhoneNumber, FaxNumber, ContactPerson, Description, Operator, UpdateDateTime in
                // that order.
                StringBuilder sqlStrBuilder = new StringBuilder();
                sqlStrBuilder.AppendLine("INSERT INTO  tb_Customer  VALUES(  ");
                sqlStrBuilder.AppendLine("@ID,");
                sqlStrBuilder.AppendLine("@Tag,");
                sqlStrBuilder.AppendLine("@Address,");
                sqlStrBuilder.AppendLine("@PhoneNumber,");
                sqlStrBuilder.AppendLine("@FaxNumber,");
                sqlStrBuilder.AppendLine("@ContactPerson,");
                sqlStrBuilder.AppendLine("@Description,");
                sqlStrBuilder.AppendLine("@Operator,");
                sqlStrBuilder.AppendLine("@UpdateDateTime)");

                List<SQLiteParameter> parameterList = new List<SQLiteParameter>();

                // The Id comes from the caller's object and is written as given.
                SQLiteParameter dbParameter = new SQLiteParameter("@ID", DbType.Int32);
                dbParameter.Value = customerData.Id;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@Tag", DbType.String);
                dbParameter.Value = customerData.Tag;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@Address", DbType.String);
                dbParameter.Value = customerData.Address;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@PhoneNumber", DbType.String);
                dbParameter.Value = customerData.PhoneNumber;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@FaxNumber", DbType.String);
                dbParameter.Value = customerData.FaxNumber;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@ContactPerson", DbType.String);
                dbParameter.Value = customerData.ContactPerson;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@Description", DbType.String);
                dbParameter.Value = customerData.Description;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@UpdateDateTime", DbType.String);
                // The "s" pattern yyyy-MM-ddTHH:mm:ss drops fractions and any offset, keeping
                // stored values text-sortable.
                dbParameter.Value = customerData.UpdateDateTime.ToString("s");
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@Operator", DbType.String);
                dbParameter.Value = customerData.Operator;
                parameterList.Add(dbParameter);

                // The parameters are bound by name, so their list order need not match the VALUES
                // order.
                int result = SQLiteDataHelper.ExecuteSql(sqlStrBuilder.ToString(), parameterList.ToArray());
                // true only when exactly one row is reported as inserted.
                if (result == 1)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// update customer data
        /// </summary>
        /// <param name="customerData"></param>
        public bool UpdateCustomerData(CustomerData customerData)
        {
            try
            {
                // Replaces all non-key customer fields in the row selected by ID. The key itself
                // is never changed.
                StringBuilder sqlStrBuilder = new StringBuilder();
                sqlStrBuilder.AppendLine("UPDATE  tb_Customer  SET  ");
                sqlStrBuilder.AppendLine("Tag =  @Tag,  ");
                sqlStrBuilder.AppendLine("Address =  @Address,  ");
                sqlStrBuilder.AppendLine("PhoneNumber =  @PhoneNumber,  ");
                sqlStrBuilder.AppendLine("FaxNumber =  @FaxNumber,  ");
                sqlStrBuilder.AppendLine("ContactPerson =  @ContactPerson,  ");
                sqlStrBuilder.AppendLine("Description =  @Description,  ");
                sqlStrBuilder.AppendLine("Operator =  @Operator,  ");
                sqlStrBuilder.AppendLine("UpdateDateTime =  @UpdateDateTime  ");
                sqlStrBuilder.AppendLine("WHERE  ID =  @ID  ");

                List<SQLiteParameter> parameterList = new List<SQLiteParameter>();

                // The Id chooses the row to update.
                SQLiteParameter dbParameter = new SQLiteParameter("@ID", DbType.Int32);
                dbParameter.Value = customerData.Id;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@Tag", DbType.String);
                dbParameter.Value = customerData.Tag;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@Address", DbType.String);
                dbParameter.Value = customerData.Address;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@PhoneNumber", DbType.String);
                dbParameter.Value = customerData.PhoneNumber;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@FaxNumber", DbType.String);
                dbParameter.Value = customerData.FaxNumber;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@ContactPerson", DbType.String);
                dbParameter.Value = customerData.ContactPerson;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@Description", DbType.String);
                dbParameter.Value = customerData.Description;
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@UpdateDateTime", DbType.String);
                // Same text form as the insert, so ordering in GetCustomerDataArray still holds
                // after updates.
                dbParameter.Value = customerData.UpdateDateTime.ToString("s");
                parameterList.Add(dbParameter);

                dbParameter = new SQLiteParameter("@Operator", DbType.String);
                dbParameter.Value = customerData.Operator;
                parameterList.Add(dbParameter);

                // A customer ID with no row gives a count other than 1, and the method reports
                // false.
                int result = SQLiteDataHelper.ExecuteSql(sqlStrBuilder.ToString(), parameterList.ToArray());
                if (result == 1)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// delete customer data
        /// </summary>
        /// <param name="customerData"></param>
        public bool DeleteCustomerData(CustomerData customerData)
        {
            // Remains true unless an exception occurs, and in that case the exception is rethrown.
            bool result = true;
            try
            {
                StringBuilder sqlStrBuilder = new StringBuilder();
                sqlStrBuilder.AppendLine("DELETE  FROM  tb_Customer  ");
                // Deletes by key only. Other customerData fields are not read.
                sqlStrBuilder.AppendLine("WHERE  ID =  @ID  ");


                List<SQLiteParameter> parameterList = new List<SQLiteParameter>();


                SQLiteParameter dbParameter = new SQLiteParameter("@ID", DbType.Int32);
                dbParameter.Value = customerData.Id;
                parameterList.Add(dbParameter);

                // The returned count is not inspected, so deleting a nonexistent ID still returns
                // true.
                int rowCount = SQLiteDataHelper.ExecuteSql(sqlStrBuilder.ToString(), parameterList.ToArray());

            }
            catch (Exception ex)
            {
                result = false;
                // Only the exception reaches the caller. The false set above has no effect on the
                // outcome.
                throw ex;
            }
            return result;
        }
        #endregion
    }
}
