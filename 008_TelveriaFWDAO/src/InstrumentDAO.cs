/*
 * Reads and writes instrument records in the SQLite table tb_Instruments, plus one join against
 * tb_Cal_Tasks, and returns them as DataTables, booleans or counts. Every method builds its SQL
 * text in a StringBuilder, binds values either as SQLiteParameter objects or by formatting
 * integers straight into the text, and passes the result to SQLiteDataHelper.Query, ExecuteSql,
 * GetMaxID or GetRecordCount. No state is kept between calls, so methods can be called in any
 * order. Insert, update and calibration-date update take a caller-built parameter array whose
 * names must match the placeholders written here.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SQLite;
using Telveria.FW.ApplicationData;
using Telveria.FW.BaseDAO;
using Telveria.FW.Common;

namespace Telveria.FW.DAO
{
    /// <summary>
    /// Stateless wrapper; every public method is independent and opens no connection of its own,
    /// leaving all database access to SQLiteDataHelper.
    /// </summary>
    public class InstrumentDAO
    {
        /// <summary>
        /// 获取UUT列表
        /// </summary>
        /// <param name="queryText">查询条件</param>
        /// <returns>DataTable:UUT列表</returns>
        public DataTable GetInstrumentDataList(string queryText)
        {
            // Any exception from building the query or from SQLiteDataHelper reaches the caller
            // through the catch below; nothing is swallowed, logged or turned into an empty
            // result.
            try
            {
                StringBuilder strSqlQuery = new StringBuilder();
                // Each column is aliased to its own name, so the returned DataTable has exactly
                // these 41 column names in this order; renaming an alias changes the name callers
                // must use to read the column.
                strSqlQuery.AppendLine("  SELECT tb_Instruments.ID  AS  ID,  ");
                strSqlQuery.AppendLine("        tb_Instruments.Identity  AS  Identity,  ");
                strSqlQuery.AppendLine("         tb_Instruments.Description  AS  Description,  ");
                strSqlQuery.AppendLine("         tb_Instruments.InputAppNumber  AS  InputAppNumber,  ");
                strSqlQuery.AppendLine("         tb_Instruments.InputItemID  AS  InputItemID,  ");
                strSqlQuery.AppendLine("         tb_Instruments.InputItemName  AS  InputItemName,  ");
                strSqlQuery.AppendLine("         tb_Instruments.InputItemNickName  AS  InputItemNickName,  ");
                strSqlQuery.AppendLine("         tb_Instruments.InputUnitID  AS  InputUnitID,  ");
                strSqlQuery.AppendLine("         tb_Instruments.InputUnitName  AS  InputUnitName,  ");
                strSqlQuery.AppendLine("         tb_Instruments.InputLRV  AS  InputLRV,  ");
                strSqlQuery.AppendLine("         tb_Instruments.InputURV  AS  InputURV,  ");
                strSqlQuery.AppendLine("         tb_Instruments.OutputAppNumber  AS  OutputAppNumber,  ");
                strSqlQuery.AppendLine("         tb_Instruments.OutputItemID  AS  OutputItemID,  ");
                strSqlQuery.AppendLine("         tb_Instruments.OutputItemName  AS  OutputItemName,  ");
                strSqlQuery.AppendLine("         tb_Instruments.OutputItemNickName  AS  OutputItemNickName,  ");
                strSqlQuery.AppendLine("         tb_Instruments.OutputUnitID  AS  OutputUnitID,  ");
                strSqlQuery.AppendLine("         tb_Instruments.OutputUnitName  AS  OutputUnitName,  ");
                strSqlQuery.AppendLine("         tb_Instruments.OutputLRV  AS  OutputLRV,  ");
                strSqlQuery.AppendLine("         tb_Instruments.OutputURV  AS  OutputURV,  ");
                strSqlQuery.AppendLine("         tb_Instruments.SetPoint  AS  SetPoint,  ");
                strSqlQuery.AppendLine("         tb_Instruments.Tolerance  AS  Tolerance,  ");
                strSqlQuery.AppendLine("         tb_Instruments.FSPercent  AS  FSPercent,  ");
                strSqlQuery.AppendLine("         tb_Instruments.RDTolerance  AS  RDTolerance,  ");
                strSqlQuery.AppendLine("         tb_Instruments.Resolution  AS  Resolution,  ");
                strSqlQuery.AppendLine("         tb_Instruments.PressureType  AS  PressureType,  ");
                strSqlQuery.AppendLine("         tb_Instruments.Model  AS  Model,  ");
                strSqlQuery.AppendLine("         tb_Instruments.SerialNumber  AS  SerialNumber,  ");
                strSqlQuery.AppendLine("         tb_Instruments.Remarks  AS  Remarks,  ");
                strSqlQuery.AppendLine("          tb_Instruments.CalibrationFrequencyID  AS  CalibrationFrequencyID,  ");
                strSqlQuery.AppendLine("          tb_Instruments.FirstCalDate  AS  FirstCalDate,  ");
                strSqlQuery.AppendLine("          tb_Instruments.LastCalDate  AS  LastCalDate,  ");
                strSqlQuery.AppendLine("          tb_Instruments.NextCalDate  AS  NextCalDate,  ");
                strSqlQuery.AppendLine("         tb_Instruments.UUTTypeId  AS  UUTTypeId,  ");
                strSqlQuery.AppendLine("         tb_Instruments.Classification  AS  Classification,  ");
                strSqlQuery.AppendLine("         tb_Instruments.Status  AS  Status,  ");
                strSqlQuery.AppendLine("         tb_Instruments.IsKeepOnSchedule  AS  IsKeepOnSchedule,  ");
                strSqlQuery.AppendLine("         tb_Instruments.Operator  AS  Operator,  ");
                strSqlQuery.AppendLine("         tb_Instruments.UpdateDateTime  AS  UpdateDateTime,  ");
                strSqlQuery.AppendLine("         tb_Instruments.ManufacturerID  AS  ManufacturerID,  ");
                strSqlQuery.AppendLine("         tb_Instruments.LocationID  AS  LocationID,  ");
                strSqlQuery.AppendLine("         tb_Instruments.CustomerID  AS  CustomerID  ");
                strSqlQuery.AppendLine("  FROM tb_Instruments  ");
                // queryText is inserted verbatim between FROM and ORDER BY, so it must be either
                // empty or a complete clause such as a WHERE condition with its keyword; passing
                // an ORDER BY here would produce two ORDER BY clauses and a query error.
                strSqlQuery.AppendLine(queryText);
                // Ascending on every key, so the least recently updated rows come first; ties fall
                // to the next calibration date, then type, then identity.
                strSqlQuery.AppendLine("  ORDER BY UpdateDateTime , NextCalDate ,UUTTypeId, Identity  ");

                // The same name is passed to Query and used to pick the table out of the returned
                // DataSet; the two must stay identical or the lookup finds no table.
                string tableName = "tb_Instruments";
                DataSet ds = SQLiteDataHelper.Query(strSqlQuery.ToString(), tableName);
                return ds.Tables[tableName];
            }
            catch (Exception excep)
            {
                throw excep;
            }
        }   

        /// <summary>
        /// 按时间段查询
        /// </summary>
        /// <param name="startCalDate">开始日期</param>
        /// <param name="endCalDate">结束日期</param>
        /// <returns>DataTable:UUT列表</returns>
        public DataTable GetInstrumentDataListByTimeSpan(DateTime startCalDate, DateTime endCalDate)
        {
            try
            {
                StringBuilder strSqlQuery = new StringBuilder();
                strSqlQuery.AppendLine("  SELECT tb_Instruments.ID  AS  ID,  ");
                strSqlQuery.AppendLine("         tb_Instruments.Identity  AS  Identity,  ");
                strSqlQuery.AppendLine("         tb_Instruments.Description  AS  Description,  ");
                strSqlQuery.AppendLine("         tb_Instruments.InputAppNumber  AS  InputAppNumber,  ");
                strSqlQuery.AppendLine("         tb_Instruments.InputItemID  AS  InputItemID,  ");
                strSqlQuery.AppendLine("         tb_Instruments.InputItemName  AS  InputItemName,  ");
                strSqlQuery.AppendLine("         tb_Instruments.InputItemNickName  AS  InputItemNickName,  ");
                strSqlQuery.AppendLine("         tb_Instruments.InputUnitID  AS  InputUnitID,  ");
                strSqlQuery.AppendLine("         tb_Instruments.InputUnitName  AS  InputUnitName,  ");
                strSqlQuery.AppendLine("         tb_Instruments.InputLRV  AS  InputLRV,  ");
                strSqlQuery.AppendLine("         tb_Instruments.InputURV  AS  InputURV,  ");
                strSqlQuery.AppendLine("         tb_Instruments.OutputAppNumber  AS  OutputAppNumber,  ");
                strSqlQuery.AppendLine("         tb_Instruments.OutputItemID  AS  OutputItemID,  ");
                strSqlQuery.AppendLine("         tb_Instruments.OutputItemName  AS  OutputItemName,  ");
                strSqlQuery.AppendLine("         tb_Instruments.OutputItemNickName  AS  OutputItemNickName,  ");
                strSqlQuery.AppendLine("         tb_Instruments.OutputUnitID  AS  OutputUnitID,  ");
                strSqlQuery.AppendLine("         tb_Instruments.OutputUnitName  AS  OutputUnitName,  ");
                strSqlQuery.AppendLine("         tb_Instruments.OutputLRV  AS  OutputLRV,  ");
                strSqlQuery.AppendLine("         tb_Instruments.OutputURV  AS  OutputURV,  ");
                strSqlQuery.AppendLine("         tb_Instruments.SetPoint  AS  SetPoint,  ");
                strSqlQuery.AppendLine("         tb_Instruments.Tolerance  AS  Tolerance,  ");
                strSqlQuery.AppendLine("         tb_Instruments.FSPercent  AS  FSPercent,  ");
                strSqlQuery.AppendLine("         tb_Instruments.RDTolerance  AS  RDTolerance,  ");
                strSqlQuery.AppendLine("         tb_Instruments.Resolution  AS  Resolution,  ");
                strSqlQuery.AppendLine("         tb_Instruments.PressureType  AS  PressureType,  ");
                strSqlQuery.AppendLine("         tb_Instruments.Model  AS  Model,  ");
                strSqlQuery.AppendLine("         tb_Instruments.SerialNumber  AS  SerialNumber,  ");
                strSqlQuery.AppendLine("         tb_Instruments.Remarks  AS  Remarks,  ");
                strSqlQuery.AppendLine("          tb_Instruments.CalibrationFrequencyID  AS  CalibrationFrequencyID,  ");
                strSqlQuery.AppendLine("          tb_Instruments.FirstCalDate  AS  FirstCalDate,  ");
                strSqlQuery.AppendLine("          tb_Instruments.LastCalDate  AS  LastCalDate,  ");
                strSqlQuery.AppendLine("          tb_Instruments.NextCalDate  AS  NextCalDate,  ");
                strSqlQuery.AppendLine("         tb_Instruments.UUTTypeId  AS  UUTTypeId,  ");
                strSqlQuery.AppendLine("         tb_Instruments.Classification  AS  Classification,  ");
                strSqlQuery.AppendLine("         tb_Instruments.Status  AS  Status,  ");
                strSqlQuery.AppendLine("         tb_Instruments.IsKeepOnSchedule  AS  IsKeepOnSchedule,  ");
                strSqlQuery.AppendLine("         tb_Instruments.Operator  AS  Operator,  ");
                strSqlQuery.AppendLine("         tb_Instruments.UpdateDateTime  AS  UpdateDateTime,  ");
                strSqlQuery.AppendLine("         tb_Instruments.ManufacturerID  AS  ManufacturerID,  ");
                strSqlQuery.AppendLine("         tb_Instruments.LocationID  AS  LocationID,  ");
                strSqlQuery.AppendLine("         tb_Instruments.CustomerID  AS  CustomerID  ");
                strSqlQuery.AppendLine("  FROM tb_Instruments  ");
                // Both bounds are inclusive. Because the parameters are bound as text, the range
                // test compares strings, which orders chronologically only when NextCalDate is
                // stored in the same sortable form.
                strSqlQuery.AppendLine("  WHERE  tb_Instruments.NextCalDate >=@StartCalDate  ");
                strSqlQuery.AppendLine("  AND    tb_Instruments.NextCalDate <=@EndCalDate  ");
                // Unlike GetInstrumentDataList, NextCalDate is not a sort key here; rows are
                // ordered by update time, then type, then identity.
                strSqlQuery.AppendLine("  ORDER BY UpdateDateTime  ,UUTTypeId, Identity  ");

                
                List<SQLiteParameter> parameterList = new List<SQLiteParameter>();
                SQLiteParameter param = new SQLiteParameter("@StartCalDate", DbType.String);
                // The "s" format gives fixed-width year-month-day, then a T, then
                // hours-minutes-seconds with no fraction or zone, so earlier instants always sort
                // first as text. A bound whose time part is midnight excludes stored values later
                // on that same day.
                param.Value = startCalDate.ToString("s");
                parameterList.Add(param);

                param = new SQLiteParameter("@EndCalDate", DbType.String);
                param.Value = endCalDate.ToString("s");
                parameterList.Add(param);      
                
                string  tableName = "tb_Instruments";
                DataSet ds = SQLiteDataHelper.Query(strSqlQuery.ToString(), tableName, parameterList.ToArray());

                return ds.Tables[tableName];
            }
            catch (Exception excep)
            {
                throw excep;
            }
        }

        /// <summary>
        /// 按照UUT ID查询UUT信息
        /// </summary>
        /// <param name="uutID">UUT ID</param>
        /// <returns>DataTable:UUT列表</returns>
        public DataTable GetInstrumentDataListByUUT(int uutID)
        {
            try
            {
                StringBuilder strSqlQuery = new StringBuilder();
                // SELECT * returns every column of the table in schema order, unlike the explicit
                // alias list used by the two list queries above.
                strSqlQuery.AppendLine("SELECT  tb_Instruments.*  ");
                strSqlQuery.AppendLine("FROM  tb_Instruments  ");
                // uutID is an int, so only digits and a minus sign can enter the SQL text; at most
                // one row is expected when ID is unique, and an unknown ID yields an empty table.
                strSqlQuery.AppendLine(string.Format("WHERE  ID ='{0}'", uutID)); 

                string tableName = "tb_Instruments";
                DataSet ds = SQLiteDataHelper.Query(strSqlQuery.ToString(), tableName);

                return ds.Tables[tableName];
            }
            catch (Exception excep)
            {
                throw excep;
            }
        }  
      
        /// <summary>
        /// 按照序列号查询UUT信息
        /// </summary>
        /// <param name="identity">Serial Number</param>
        /// <returns>DataTable:UUT列表</returns>
        public DataTable GetInstrumentDataListByIdentity(string identity)
        {
            try
            {
                StringBuilder strSqlQuery = new StringBuilder();
                strSqlQuery.AppendLine("SELECT  tb_Instruments.* ");
                strSqlQuery.AppendLine("FROM  tb_Instruments  ");
                // With no wildcard supplied, LIKE acts as an equality test that ignores ASCII
                // case, while % or _ inside the argument match any run or any single character.
                strSqlQuery.AppendLine("WHERE  Identity  LIKE  @Identity");

                List<SQLiteParameter> parameterList = new List<SQLiteParameter>();
                SQLiteParameter param = new SQLiteParameter("@Identity", DbType.String);
                // A null identity is bound as an empty string, which matches only rows whose
                // Identity is empty.
                param.Value = identity ?? string.Empty;
                parameterList.Add(param);

                string tableName = "tb_Instruments";
                DataSet ds = SQLiteDataHelper.Query(strSqlQuery.ToString(), tableName, parameterList.ToArray());

                return ds.Tables[tableName];
            }
            catch (Exception excep)
            {
                throw excep;
            }
        }

        /// <summary>
        /// 按照序列号，根据标准器类型查询标准器信息
        /// </summary>
        /// <param name="identity">Serial Number</param>
        /// <param name="uutType">标准器类型</param>
        /// <returns>DataTable:UUT列表</returns>
        public DataTable GetInstrumentDataListByIdentity(string identity, InstrumentTypeEnum uutType)
        {
            try
            {
                StringBuilder strSqlQuery = new StringBuilder();
                strSqlQuery.AppendLine("SELECT  tb_Instruments.* ");
                strSqlQuery.AppendLine("FROM  tb_Instruments  ");
                // This overload uses = rather than LIKE, so the match is exact and case-sensitive,
                // and % or _ in the argument are treated literally.
                strSqlQuery.AppendLine("WHERE  Identity  =  @Identity");
                // The enum is cast to its integer value and written into the SQL, so the type
                // filter compares UUTTypeId against that number.
                strSqlQuery.AppendLine(string.Format("AND    UUTTypeId  =  {0}", (int)uutType));

                List<SQLiteParameter> parameterList = new List<SQLiteParameter>();
                SQLiteParameter param = new SQLiteParameter("@Identity", DbType.String);
                param.Value = identity ?? string.Empty;
                parameterList.Add(param);

                string tableName = "tb_Instruments";
                DataSet ds = SQLiteDataHelper.Query(strSqlQuery.ToString(), tableName, parameterList.ToArray());

                return ds.Tables[tableName];
            }
            catch (Exception excep)
            {
                throw excep;
            }
        }

        /// <summary>
        /// 按照UUT 类型查询UUT信息
        /// </summary>
        /// <param name="uutTypeID">UUT类型</param>
        /// <returns>DataTable:UUT列表</returns>
        public DataTable GetInstrumentDataListByUUTTypeID(int uutTypeID)
        {
            try
            {
                StringBuilder strSqlQuery = new StringBuilder();
                strSqlQuery.AppendLine(" SELECT  tb_Instruments.*  ");
                strSqlQuery.AppendLine(" FROM  tb_Instruments  ");
                // The integer is wrapped in quotes, making the right side a text literal; the
                // comparison then depends on the declared type of UUTTypeId converting it back to
                // a number.
                strSqlQuery.AppendLine(string.Format("WHERE  tb_Instruments.UUTTypeId ='{0}'", uutTypeID));
                // Most recently updated instruments come first, the reverse of the ascending order
                // in GetInstrumentDataList.
                strSqlQuery.AppendLine("ORDER  BY  tb_Instruments.UpdateDateTime DESC");

                string tableName = "tb_Instruments";
                DataSet ds = SQLiteDataHelper.Query(strSqlQuery.ToString(), tableName);

                return ds.Tables[tableName];
            }
            catch (Exception excep)
            {
                throw excep;
            }
        }

        /// <summary>
        /// 增加UUT数据
        /// </summary>
        /// <param name="paramArray">UUT数据参数</param>
        public bool InsertInstrumentData(SQLiteParameter[] paramArray)
        {
            try
            {
                StringBuilder strSqlQuery = new StringBuilder();
                // No column list is given, so the 41 values bind by position to the table's
                // columns in schema order. This order differs from the SELECT lists above, for
                // example ManufacturerID precedes CalibrationFrequencyID, and must stay aligned
                // with the table definition.
                strSqlQuery.AppendLine("INSERT INTO  tb_Instruments  VALUES(  ");
                // ID is supplied by the caller rather than generated here; GetMaxUUTID is the only
                // method in this class that reads the current highest row id.
                strSqlQuery.AppendLine("@ID,");
                strSqlQuery.AppendLine("@Identity,");
                strSqlQuery.AppendLine("@Description,");
                strSqlQuery.AppendLine("@InputAppNumber,");
                strSqlQuery.AppendLine("@InputItemID,");
                strSqlQuery.AppendLine("@InputItemName,");
                strSqlQuery.AppendLine("@InputItemNickName,");
                strSqlQuery.AppendLine("@InputUnitID,");
                strSqlQuery.AppendLine("@InputUnitName,");
                strSqlQuery.AppendLine("@InputLRV,");
                strSqlQuery.AppendLine("@InputURV,");
                strSqlQuery.AppendLine("@OutputAppNumber,");
                strSqlQuery.AppendLine("@OutputItemID,");
                strSqlQuery.AppendLine("@OutputItemName,");
                strSqlQuery.AppendLine("@OutputItemNickName,");
                strSqlQuery.AppendLine("@OutputUnitID,");
                strSqlQuery.AppendLine("@OutputUnitName,");
                strSqlQuery.AppendLine("@OutputLRV,");
                strSqlQuery.AppendLine("@OutputURV,");
                strSqlQuery.AppendLine("@SetPoint,");
                strSqlQuery.AppendLine("@Tolerance,");
                strSqlQuery.AppendLine("@Resolution,");
                strSqlQuery.AppendLine("@PressureType,");
                strSqlQuery.AppendLine("@Model,");
                strSqlQuery.AppendLine("@SerialNumber,");
                strSqlQuery.AppendLine("@Remarks,");
                strSqlQuery.AppendLine("@ManufacturerID,");
                strSqlQuery.AppendLine("@LocationID,");
                strSqlQuery.AppendLine("@CustomerID,");
                strSqlQuery.AppendLine("@CalibrationFrequencyID,");
                strSqlQuery.AppendLine("@FirstCalDate,");
                strSqlQuery.AppendLine("@LastCalDate,");
                strSqlQuery.AppendLine("@NextCalDate,");
                strSqlQuery.AppendLine("@UUTTypeId,");
                strSqlQuery.AppendLine("@Classification,");
                strSqlQuery.AppendLine("@Status,");
                strSqlQuery.AppendLine("@IsKeepOnSchedule,");
                strSqlQuery.AppendLine("@Operator,");
                strSqlQuery.AppendLine("@UpdateDateTime,");
                // FSPercent and RDTolerance sit last here, matching their position in the table
                // rather than their position in the SELECT list.
                strSqlQuery.AppendLine("@FSPercent,");
                strSqlQuery.AppendLine("@RDTolerance)");

                // paramArray must contain a parameter for every placeholder above; the matching is
                // by name, so extra entries are harmless but a missing name makes the statement
                // fail.
                int rows = SQLiteDataHelper.ExecuteSql(strSqlQuery.ToString(), paramArray);
                // An INSERT of one VALUES row affects exactly one row on success, so true means
                // the row was written; a constraint failure surfaces as an exception rather than
                // false.
                if (rows == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception excep)
            {
                throw excep;
            }
        }  
       
        /// <summary>
        /// 更新UUT数据
        /// </summary>
        /// <param name="paramArray">UUT数据参数</param>
        public bool UpdateInstrumentData(SQLiteParameter[] paramArray)
        {
            try
            {
                StringBuilder strSqlQuery = new StringBuilder();
                // Every editable column is overwritten, so callers must pass current values for
                // fields they do not mean to change. UUTTypeId and ID are not in the SET list and
                // cannot be changed through this method.
                strSqlQuery.AppendLine("UPDATE  tb_Instruments  SET  ");
                strSqlQuery.AppendLine("Identity =  @Identity,  ");
                strSqlQuery.AppendLine("Description =  @Description,  ");
                strSqlQuery.AppendLine("InputAppNumber =  @InputAppNumber,  ");
                strSqlQuery.AppendLine("InputItemID =  @InputItemID,  ");
                strSqlQuery.AppendLine("InputItemName =  @InputItemName,  ");
                strSqlQuery.AppendLine("InputItemNickName =  @InputItemNickName,  ");
                strSqlQuery.AppendLine("InputUnitID =  @InputUnitID,  ");
                strSqlQuery.AppendLine("InputUnitName =  @InputUnitName,  ");
                strSqlQuery.AppendLine("InputLRV =  @InputLRV,  ");
                strSqlQuery.AppendLine("InputURV =  @InputURV,  ");
                strSqlQuery.AppendLine("OutputAppNumber =  @OutputAppNumber,  ");
                strSqlQuery.AppendLine("OutputItemID =  @OutputItemID,  ");
                strSqlQuery.AppendLine("OutputItemName =  @OutputItemName,  ");
                strSqlQuery.AppendLine("OutputItemNickName =  @OutputItemNickName,  ");
                strSqlQuery.AppendLine("OutputUnitID =  @OutputUnitID,  ");
                strSqlQuery.AppendLine("OutputUnitName =  @OutputUnitName,  ");
                strSqlQuery.AppendLine("OutputLRV =  @OutputLRV,  ");
                strSqlQuery.AppendLine("OutputURV =  @OutputURV,  ");
                strSqlQuery.AppendLine("SetPoint =  @SetPoint,  ");
                strSqlQuery.AppendLine("Tolerance =  @Tolerance,  ");
                // FSPercent and RDTolerance follow Tolerance here, so SET order does not need to
                // match the INSERT's positional order; binding is by name.
                strSqlQuery.AppendLine("FSPercent =  @FSPercent,  ");
                strSqlQuery.AppendLine("RDTolerance =  @RDTolerance,  ");
                strSqlQuery.AppendLine("Resolution =  @Resolution,  ");
                strSqlQuery.AppendLine("PressureType =  @PressureType,  ");
                strSqlQuery.AppendLine("Model =  @Model,  ");
                strSqlQuery.AppendLine("SerialNumber =  @SerialNumber,  ");
                strSqlQuery.AppendLine("Remarks =  @Remarks,  ");
                strSqlQuery.AppendLine("ManufacturerID =  @ManufacturerID,  ");
                strSqlQuery.AppendLine("LocationID =  @LocationID,  ");
                strSqlQuery.AppendLine("CustomerID =  @CustomerID,  ");
                strSqlQuery.AppendLine("CalibrationFrequencyID =  @CalibrationFrequencyID,  ");
                strSqlQuery.AppendLine("FirstCalDate =  @FirstCalDate,  ");
                strSqlQuery.AppendLine("LastCalDate =  @LastCalDate,  ");
                strSqlQuery.AppendLine("NextCalDate =  @NextCalDate,  ");
                strSqlQuery.AppendLine("Classification =  @Classification,  ");
                strSqlQuery.AppendLine("Status =  @Status,  ");
                strSqlQuery.AppendLine("IsKeepOnSchedule =  @IsKeepOnSchedule,  ");
                strSqlQuery.AppendLine("Operator =  @Operator,  ");
                strSqlQuery.AppendLine("UpdateDateTime =  @UpdateDateTime  ");
                // The row is selected by the @ID parameter, which must be present in paramArray
                // alongside the SET values.
                strSqlQuery.AppendLine("WHERE  ID =  @ID  ");

                int rows = SQLiteDataHelper.ExecuteSql(strSqlQuery.ToString(), paramArray);
                // Returns false when no row has the given ID (zero rows affected); true needs
                // exactly one matching row.
                if (rows == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception excep)
            {
                throw excep;
            }
        }

        /// <summary>
        /// 删除UUT数据
        /// </summary>
        /// <param name="uutID">UUT ID</param>
        public bool DeleteInstrumentData(int uutID)
        {
            try
            {
                StringBuilder strSqlQuery = new StringBuilder();
                strSqlQuery.AppendLine("DELETE  FROM  tb_Instruments  ");
                // Removes every row whose ID equals the argument; an unknown ID removes nothing
                // and still runs without error.
                strSqlQuery.AppendLine("WHERE  ID =  @ID  ");

                List<SQLiteParameter> sqliteparmList = new List<SQLiteParameter>();
                // Bound as Int32 to match the integer argument, unlike the SELECT by ID above,
                // which formats the value into quoted text.
                SQLiteParameter sqliteparm = new SQLiteParameter("@ID", DbType.Int32);
                sqliteparm.Value = uutID;
                sqliteparmList.Add(sqliteparm);

                int rows = SQLiteDataHelper.ExecuteSql(strSqlQuery.ToString(), sqliteparmList.ToArray());
                // Returns true whenever ExecuteSql returns without throwing, including when no row
                // had that ID.
                return true;
            }
            catch (Exception excep)
            {
                throw excep;
            }
        }

        /// <summary>
        /// 更新UUT校准日期
        /// </summary>
        /// <param name="paramArray">UUT数据参数</param>
        public bool UpdateUUTCalibrationDate(SQLiteParameter[] paramArray)
        {
            try
            {
                StringBuilder strSqlQuery = new StringBuilder();
                // Touches only the three date columns; paramArray must provide @LastCalDate,
                // @NextCalDate, @UpdateDateTime and @ID, and all other columns keep their values.
                strSqlQuery.AppendLine("UPDATE  tb_Instruments  SET  ");
                strSqlQuery.AppendLine("LastCalDate =  @LastCalDate,  ");
                strSqlQuery.AppendLine("NextCalDate =  @NextCalDate,  ");
                strSqlQuery.AppendLine("UpdateDateTime =  @UpdateDateTime  ");
                strSqlQuery.AppendLine("WHERE  ID =  @ID  ");

                // True only when exactly one row matched @ID; a missing ID gives zero rows and
                // false.
                int rows = SQLiteDataHelper.ExecuteSql(strSqlQuery.ToString(), paramArray);
                if (rows == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception excep)
            {
                throw excep;
            }
        }

        /// <summary>
        /// 更新UUT更新日期
        /// </summary>
        /// <param name="uutID">UUT ID</param>
        /// <param name="updateDateTime">更新日期</param>
        public bool UpdateUUTUpdateDateTime(int uutID, DateTime updateDateTime)
        {
            try
            {
                // Changes only UpdateDateTime, which is the first sort key of
                // GetInstrumentDataList and the descending key of
                // GetInstrumentDataListByUUTTypeID, so calling this moves the row within those
                // orderings.
                StringBuilder strSqlQuery = new StringBuilder();
                strSqlQuery.AppendLine("UPDATE  tb_Instruments  SET  ");
                strSqlQuery.AppendLine("UpdateDateTime =  @UpdateDateTime  ");
                strSqlQuery.AppendLine("WHERE  ID =  @ID  ");

                List<SQLiteParameter> parameterList = new List<SQLiteParameter>();
                // Parameters are bound by name, so adding @ID before @UpdateDateTime does not need
                // to follow their order in the SQL text.
                SQLiteParameter param = new SQLiteParameter("@ID", DbType.Int32);
                param.Value =uutID;
                parameterList.Add(param);

                param = new SQLiteParameter("@UpdateDateTime", DbType.String);
                // Stored in the same sortable "s" text form used by the time-span query, keeping
                // string comparisons on dates consistent.
                param.Value = updateDateTime.ToString("s");
                parameterList.Add(param);

                // False when no row carries uutID; true when exactly one row was updated.
                int rows = SQLiteDataHelper.ExecuteSql(strSqlQuery.ToString(), parameterList.ToArray());
                if (rows == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception excep)
            {
                throw excep;
            }
        }

        /// <summary>
        /// 根据任务获取标准器列表
        /// </summary>
        /// <param name="taskName">任务</param>
        /// <param name="uutType">标准器类型</param>
        /// <returns>DataTable;标准器列表</returns>
        public DataTable GetInstrumentDataByTaskName(string taskName,InstrumentTypeEnum uutType)
        {
            try
            {
                StringBuilder strSqlQuery = new StringBuilder();
                strSqlQuery.AppendLine("SELECT tb_Instruments.* ");
                // Implicit inner join: only instruments referenced by a tb_Cal_Tasks row with this
                // task name are returned, and an instrument linked by several such rows appears
                // once per row.
                strSqlQuery.AppendLine("FROM tb_Instruments, tb_Cal_Tasks ");
                strSqlQuery.AppendLine("WHERE tb_Cal_Tasks.TaskName = @TaskName ");
                strSqlQuery.AppendLine("AND tb_Cal_Tasks.UUTID = tb_Instruments.ID  ");
                // Restricts the join to instruments of the given type, formatted as the enum's
                // integer value.
                strSqlQuery.AppendLine(string.Format("AND tb_Instruments.UUTTypeId = {0}  ", (int)uutType));               

                List<SQLiteParameter> parameterList = new List<SQLiteParameter>();
                SQLiteParameter param = new SQLiteParameter("@TaskName", DbType.String);
                // Null becomes an empty string, so a null task name matches only tasks whose
                // TaskName is empty.
                param.Value = taskName ?? string.Empty;
                parameterList.Add(param);

                string tableName = "tb_Instruments";
                DataSet ds = SQLiteDataHelper.Query(strSqlQuery.ToString(), tableName, parameterList.ToArray());
                return ds.Tables[tableName];
            }
            catch (Exception excep)
            {
                throw excep;
            }
        }

        /// <summary>
        /// 检查属性是否存在
        /// </summary>
        /// <param name="identity">标准器名称</param>
        /// <returns>true:存在;false:不存在;</returns>
        public bool CheckExistInstrumentData(string identity)
        {
            try
            {
                StringBuilder strSqlQuery = new StringBuilder();
                // COUNT(Identity) skips rows whose Identity is NULL, so such rows never count as
                // existing.
                strSqlQuery.AppendLine("SELECT COUNT(Identity)  FROM  tb_Instruments  ");
                // TRIM on both sides ignores leading and trailing spaces, and LIKE ignores ASCII
                // case, so for example " Gauge-1" and "gauge-1 " count as the same identity; % or
                // _ in the argument act as wildcards.
                strSqlQuery.AppendLine("WHERE  TRIM(Identity)  LIKE  TRIM(@Identity)");

                List<SQLiteParameter> parameterList = new List<SQLiteParameter>();
                SQLiteParameter param = new SQLiteParameter("@Identity", DbType.String);
                param.Value = identity ?? string.Empty;
                parameterList.Add(param);

                string tableName = "tb_Instruments";
                DataSet ds = SQLiteDataHelper.Query(strSqlQuery.ToString(), tableName, parameterList.ToArray());

                // A COUNT query always returns exactly one row, so Rows[0] is present even when
                // the table is empty; the count comes back as an integer object and is converted
                // before the comparison.
                if (Convert.ToInt32(ds.Tables[tableName].Rows[0][0]) > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception excep)
            {
                throw excep;
            }
        } 
        
        /// <summary>
        /// 检查属性是否存在
        /// </summary>
        /// <param name="identity">标准器名称</param>
        /// <param name="uutType">标准器类型</param>
        /// <returns>true:存在;false:不存在;</returns>
        public bool CheckExistInstrumentDataByIdentity(string identity,InstrumentTypeEnum uutType)
        {
            try
            {
                StringBuilder strSqlQuery = new StringBuilder();
                strSqlQuery.AppendLine("SELECT COUNT(Identity)  FROM  tb_Instruments  ");
                // Same trimmed, case-insensitive LIKE match as the single-argument check, further
                // limited to one instrument type by the next line.
                strSqlQuery.AppendLine("WHERE  TRIM(Identity)  LIKE  TRIM(@Identity)");
                // The enum's integer value is appended as text; the preceding line ends with a
                // line break, so the AND clause stays separated from the LIKE expression.
                strSqlQuery.AppendLine(string.Format("AND UUTTypeId = {0}  ", (int)uutType));

                List<SQLiteParameter> parameterList = new List<SQLiteParameter>();
                SQLiteParameter param = new SQLiteParameter("@Identity", DbType.String);
                param.Value = identity ?? string.Empty;
                parameterList.Add(param);

                string tableName = "tb_Instruments";
                DataSet ds = SQLiteDataHelper.Query(strSqlQuery.ToString(), tableName, parameterList.ToArray());

                if (Convert.ToInt32(ds.Tables[tableName].Rows[0][0]) > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception excep)
            {
                throw excep;
            }
        }

        /// <summary>
        ///  检查UUT是否存在
        /// </summary>
        /// <param name="uutGeneralData">UutGeneralData对象</param>
        /// <returns>TRUE：存在;False:不存在</returns>
        public bool CheckExistInstrumentData(InstrumentData uutGeneralData)
        {
            try
            {
                StringBuilder strSqlQuery = new StringBuilder();
                // Same existence test as CheckExistInstrumentData(string), reading the identity
                // from the object instead; any other fields of the object play no part.
                strSqlQuery.AppendLine("SELECT COUNT(Identity)  FROM  tb_Instruments  ");
                strSqlQuery.AppendLine("WHERE  TRIM(Identity)  LIKE  TRIM(@Identity)");

                List<SQLiteParameter> parameterList = new List<SQLiteParameter>();
                SQLiteParameter param = new SQLiteParameter("@Identity", DbType.String);
                // A null uutGeneralData throws a NullReferenceException here, which the catch
                // rethrows; a null Identity is treated as an empty string.
                param.Value = uutGeneralData.Identity ?? string.Empty;
                parameterList.Add(param);

                string tableName = "tb_Instruments";
                DataSet ds = SQLiteDataHelper.Query(strSqlQuery.ToString(), tableName, parameterList.ToArray());

                if (Convert.ToInt32(ds.Tables[tableName].Rows[0][0]) > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception excep)
            {
                throw excep;
            }
        }

        /// <summary>
        /// 获取最大UUTID
        /// </summary>
        /// <returns>最大UUTID</returns>
        public int GetMaxUUTID()
        {
            try
            {
                // Passes ROWID rather than the ID column, so the result is based on SQLite's
                // internal row id, which equals ID only when ID is the table's integer primary
                // key.
                int maxID = SQLiteDataHelper.GetMaxID("ROWID", "tb_Instruments");
                return maxID;
            }
            catch (Exception excep)
            {
                throw excep;
            }
        }

        /// <summary>
        /// 获取标准器的个数
        /// </summary>
        /// <returns>标准器的个数</returns>
        public int GetInstrumentsCount()
        {
            try
            {
                StringBuilder strSqlQuery = new StringBuilder();
                // Counts rows with a non-null Identity, not all rows, so records without an
                // identity are left out of the total.
                strSqlQuery.AppendLine("SELECT COUNT(Identity)  FROM  tb_Instruments  ");
                // The count query is handed to GetRecordCount, and its returned integer is passed
                // back unchanged.
                return SQLiteDataHelper.GetRecordCount(strSqlQuery.ToString());
            }
            catch (Exception excep)
            {
                throw excep;
            }
        }
    }
}
