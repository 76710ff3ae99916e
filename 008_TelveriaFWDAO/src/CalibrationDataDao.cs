/*
 * Stores and reads calibration records in the SQLite table tb_Cal_Data through the static
 * SQLiteDataHelper. One query returns every record for an instrument, and insert, update and two
 * deletes change rows. A maximum-ROWID lookup and a duplicate check complete the set. Insert and
 * update take a caller-built SQLiteParameter array whose names must match the placeholders in
 * their SQL. The other methods build their own parameters or inline integer values. Each method
 * builds its SQL afresh, keeps no state between calls and passes any exception from the helper on
 * to its caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using Telveria.FW.ApplicationData;
using Telveria.FW.BaseDAO;
using Telveria.FW.Common;

namespace Telveria.FW.DAO
{
    /// <summary>
    /// 原始数据数据操作类
    /// </summary>
    public class CalibrationDataDAO
    {
        #region 获取原始数据

        /// <summary>
        /// 获取原始数据
        /// </summary>
        /// <param name="uutID">uutID</param>
        /// <returns>返回查询到的原始数据表</returns>
        /// <exception cref="System.Exception">操作数据时发生异常</exception>
        public DataTable GetCalData(int uutID)
        {
            // Selects all nine stored columns of every record that belongs to one instrument,
            // filtered through a bound Int32 parameter.
            try
            {
                StringBuilder selectScheduleBuilder = new StringBuilder();
                // The ID column is returned under the name TaskID, so callers reading the table
                // must use TaskID, not ID, to get the row key later passed to DeleteCalData.
                selectScheduleBuilder.AppendLine("  SELECT  tb_Cal_Data.ID  AS  TaskID,  ");
                selectScheduleBuilder.AppendLine("          tb_Cal_Data.DataContent  AS  DataContent,  ");
                selectScheduleBuilder.AppendLine("          tb_Cal_Data.UUTID  AS  UUTID,  ");
                selectScheduleBuilder.AppendLine("          tb_Cal_Data.ReferenceSN  AS  ReferenceSN,  ");
                selectScheduleBuilder.AppendLine("          tb_Cal_Data.ReferenceVersion  AS  ReferenceVersion,  ");
                selectScheduleBuilder.AppendLine("          tb_Cal_Data.CalDateAsFound  AS  CalDateAsFound,  ");
                selectScheduleBuilder.AppendLine("          tb_Cal_Data.CalDateAsLeft  AS  CalDateAsLeft,  ");
                selectScheduleBuilder.AppendLine("          tb_Cal_Data.UpdateDateTime  AS  UpdateDateTime,  ");
                // This is the last column in the list, so it carries no trailing comma before
                // FROM.
                selectScheduleBuilder.AppendLine("           tb_Cal_Data.NewDataStruct AS NewDataStruct " );
                selectScheduleBuilder.AppendLine("  FROM  tb_Cal_Data  ");
                selectScheduleBuilder.AppendLine("  WHERE  tb_Cal_Data.UUTID = @UUTID  ");
                List<SQLiteParameter> sqlParams = new List<SQLiteParameter>();

                // The parameter name must match @UUTID in the WHERE clause exactly, or the helper
                // cannot bind the value.
                SQLiteParameter param1 = new SQLiteParameter("@UUTID", DbType.Int32);
                param1.Value = uutID;
                sqlParams.Add(param1);

                string tableName = "tb_Cal_Data";
                // The result is read back under the same tableName that was passed to Query, so
                // the two strings must stay equal.
                DataSet dataSet=SQLiteDataHelper.Query(selectScheduleBuilder.ToString(),tableName,sqlParams.ToArray());
                return dataSet.Tables[tableName];
            }
            catch (Exception ex)
            {
                // Any failure in building or running the query reaches the caller as an exception,
                // not as a null table.
                throw ex;
            }
        }

        #endregion

        #region SQL Insert






        #region 插入原始数据

        /// <summary>
        /// 插入原始数据
        /// </summary>
        /// <param name="paramArray">参数数组</param>
        /// <returns>成功返回true，失败返回false</returns>
        public bool InsertCalData(SQLiteParameter[] paramArray)
        {
            try
            {
                // The INSERT has no column list, so the nine values are matched to tb_Cal_Data's
                // columns by position; the placeholder order must follow the table's column order,
                // and paramArray must supply all nine names.
                StringBuilder insertStringBuilder = new StringBuilder();
                insertStringBuilder.AppendLine("INSERT  INTO  tb_Cal_Data  VALUES(  ");
                insertStringBuilder.AppendLine("@ID,");
                insertStringBuilder.AppendLine("@DataContent,");
                insertStringBuilder.AppendLine("@UUTID,");
                insertStringBuilder.AppendLine("@ReferenceSN,");
                insertStringBuilder.AppendLine("@ReferenceVersion,");
                insertStringBuilder.AppendLine("@CalDateAsFound,");
                insertStringBuilder.AppendLine("@CalDateAsLeft,");
                insertStringBuilder.AppendLine("@UpdateDateTime,");
                insertStringBuilder.AppendLine("@NewDataStruct)");
                // Success means the helper reported exactly one affected row; any other count
                // returns false, and errors surface as exceptions.
                int resultValue = SQLiteDataHelper.ExecuteSql(insertStringBuilder.ToString(), paramArray);

                if (resultValue == 1)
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
        #endregion
        #endregion


        #region SQL Update







        #region 修改原始数据

        /// <summary>
        /// 修改原始数据
        /// </summary>
        /// <param name="paramArray">参数数组</param>
        /// <returns>成功返回true，失败返回false</returns>
        public bool UpdateCalData(SQLiteParameter[] paramArray)
        {
            try
            {
                // Only six data columns are rewritten; UUTID and NewDataStruct are left unchanged,
                // and paramArray must carry @ID to pick the row.
                StringBuilder updateStringBuilder = new StringBuilder();
                updateStringBuilder.AppendLine(" UPDATE  tb_Cal_Data  SET  ");
                updateStringBuilder.AppendLine(" DataContent =  @DataContent,  ");
                updateStringBuilder.AppendLine(" ReferenceSN =  @ReferenceSN,  ");
                updateStringBuilder.AppendLine(" ReferenceVersion =  @ReferenceVersion,  ");
                updateStringBuilder.AppendLine(" CalDateAsFound =  @CalDateAsFound,  ");
                updateStringBuilder.AppendLine(" CalDateAsLeft =  @CalDateAsLeft,  ");
                updateStringBuilder.AppendLine(" UpdateDateTime =  @UpdateDateTime  ");
                updateStringBuilder.AppendLine(" WHERE  ID =  @ID  ");

                // When no row has the given @ID the helper's count is not 1, so the method returns
                // false rather than throwing.
                int resultValue = SQLiteDataHelper.ExecuteSql(updateStringBuilder.ToString(), paramArray);

                if (resultValue == 1)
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
        #endregion
        #endregion

        #region SQL Delete
        /// <summary>
        /// 删除一条原始数据
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <returns>成功返回true</returns>
        public bool DeleteCalData(int taskID)
        {
            try
            {
                // Deletes the single record whose key is the TaskID value returned by GetCalData.
                StringBuilder deleteStringBuilder = new StringBuilder();
                deleteStringBuilder.AppendLine("DELETE  FROM  tb_Cal_Data  ");
                deleteStringBuilder.AppendLine("WHERE  ID =  @ID  ");

                List<SQLiteParameter> sqlParams = new List<SQLiteParameter>();

                SQLiteParameter param1 = new SQLiteParameter("@ID", DbType.Int32);
                param1.Value = taskID;
                sqlParams.Add(param1);

                int resultValue = SQLiteDataHelper.ExecuteSql(deleteStringBuilder.ToString(), sqlParams.ToArray());

                // Returns true whatever count the helper reports, so deleting an ID that does not
                // exist still gives true; only an exception signals failure.
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }



        /// <summary>
        /// 删除原始数据
        /// </summary>
        /// <param name="uutID">仪表ID</param>
        /// <returns>成功返回true</returns>
        public bool DeleteCalDataByUUTID(int uutID)
        {
            try
            {
                // Removes every calibration record of one instrument in a single statement.
                StringBuilder deleteStringBuilder = new StringBuilder();
                deleteStringBuilder.AppendLine("DELETE  FROM  tb_Cal_Data  ");
                deleteStringBuilder.AppendLine("WHERE  UUTID =  @UUTID  ");

                List<SQLiteParameter> sqlParams = new List<SQLiteParameter>();

                SQLiteParameter param1 = new SQLiteParameter("@UUTID", DbType.Int32);
                param1.Value = uutID;
                sqlParams.Add(param1);

                int resultValue = SQLiteDataHelper.ExecuteSql(deleteStringBuilder.ToString(), sqlParams.ToArray());

                // As with DeleteCalData, an instrument with no records still yields true.
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        /// <summary>
        /// 获取最大ID值
        /// </summary>
        /// <returns>返回最大ID</returns>
        public int GetMaxCalDataID()
        {
            try
            {
                // The maximum is taken over SQLite's ROWID, not over the ID column, and the
                // helper's value is returned as it is.
                int id=SQLiteDataHelper.GetMaxID("ROWID", "tb_Cal_Data");
                return id;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// 根据当前仪表的校准参数查检任务重复
        /// </summary>
        /// <param name="uutID">仪表ID</param>
        /// <param name="calDateAsFound">校准前日期</param>
        /// <param name="calDateAsLeft">校准后日期</param>
        /// <param name="referenceVersion">参考源版本号结构</param>
        /// <returns>存在返回true，否则返回false</returns>
        /// <exception cref="System.Exception">操作数据时发生异常</exception>
        public bool CheckExistTaskByUutID(int uutID,DateTime calDateAsFound,DateTime calDateAsLeft,ReferenceVersionStruct referenceVersion)
        {
            try
            {
                // The duplicate check counts records of the same instrument. Further filters are
                // added depending on the reference type.
                StringBuilder selectScheduleBuilder = new StringBuilder();
                selectScheduleBuilder.AppendLine(" SELECT COUNT(ID)  ");
                selectScheduleBuilder.AppendLine(" FROM  tb_Cal_Data ");
                // uutID is an int, so it is written straight into the SQL as a number instead of
                // being bound as a parameter.
                selectScheduleBuilder.AppendLine(string.Format("WHERE  tb_Cal_Data.UUTID  = {0} ", uutID));

                switch (referenceVersion.ReferenceType)
                {
                    // For Internal, both dates must match. Each is reduced to its Date part and
                    // written with the "s" sortable pattern, so the time is always 00:00:00, and
                    // stored values match only if they were saved in that same text form.
                    case ReferenceTypeEnum.Internal:
                        {
                            //1.内部校准方式，不需判断参考版本。2.校准前后日期必须一致
                            selectScheduleBuilder.AppendLine(string.Format("AND  tb_Cal_Data.CalDateAsFound  =  '{0}' ", calDateAsFound.Date.ToString("s")));
                            selectScheduleBuilder.AppendLine(string.Format("AND  tb_Cal_Data.CalDateAsLeft  =  '{0}' ", calDateAsLeft.Date.ToString("s")));

                        }
                        break;
                    // For External, only the as-found date is compared, so a record with a
                    // different as-left date still counts as a duplicate.
                    case ReferenceTypeEnum.External:
                        {
                            //必须校准前的校准日期一致，不需判断校验后的日期
                           selectScheduleBuilder.AppendLine(string.Format("AND  tb_Cal_Data.CalDateAsFound  =  '{0}' ", calDateAsFound.Date.ToString("s")));
                        }
                        break;
                    // For any other reference type no date filter is added, so any record for the
                    // instrument makes the check report a duplicate.
                    default:
                        break;
                }
                // The count query is handed to the helper's Exists, and its result is returned
                // unchanged.
                return SQLiteDataHelper.Exists(selectScheduleBuilder.ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
