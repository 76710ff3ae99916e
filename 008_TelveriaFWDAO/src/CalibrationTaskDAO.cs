/*
 * Reads and writes calibration task rows in tb_Cal_Tasks and their entries in the download queue
 * table tb_DownloadTaskList, passing SQL text built with StringBuilder to the shared
 * SQLiteDataHelper. Most statements bind values through SQLiteParameter objects; the existence
 * checks instead format the values into the SQL text, doubling single quotes in task names. IDs
 * link the rows: a download row points at a task through TaskID, and a task points at an
 * instrument through UUTID. The class holds no fields, so each call stands alone, and any order
 * between calls, such as clearing queue rows before their tasks, is up to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SQLite;
using System.Windows;

using Telveria.FW.BaseDAO;
using Telveria.FW.Common;

namespace Telveria.FW.DAO
{
    /// <summary>
    /// Instances carry no state; every method builds its own statement and parameters, so one
    /// object can serve any number of calls.
    /// </summary>
    public class CalibrationTaskDAO
    {
        /// <summary>
        ///  获取待校准任务
        /// </summary>
        /// <param name="uutID">仪器ID</param>
        /// <returns>待校准任务列表</returns>
        public DataTable GetCalTasks(int uutID)
        {
            try
            {
                StringBuilder sqlSelect = new StringBuilder();
                // These aliases become the DataTable column names that callers read, so renaming
                // an alias changes what callers must look up.
                sqlSelect.AppendLine("  SELECT  tb_Cal_Tasks.ID  AS  TaskID,  ");
                sqlSelect.AppendLine("          tb_Cal_Tasks.TaskName  AS  TaskName,  ");
                sqlSelect.AppendLine("          tb_Cal_Tasks.TaskContent  AS  TaskContent,  ");
                sqlSelect.AppendLine("          tb_Cal_Tasks.UUTID  AS  UUTID,  ");
                sqlSelect.AppendLine("          tb_Cal_Tasks.UpdateDateTime  AS  UpdateDateTime  ");
                sqlSelect.AppendLine("  FROM  tb_Cal_Tasks  ");
                // Only one instrument's tasks are selected, and no ORDER BY is given, so row order
                // is whatever SQLite returns.
                sqlSelect.AppendLine("  WHERE  tb_Cal_Tasks.UUTID=@UUTID  ");

                List<SQLiteParameter> parameters = new List<SQLiteParameter>();

                // The parameter name must equal the @UUTID placeholder in the WHERE clause, and
                // DbType.Int32 matches the int argument.
                SQLiteParameter parmUutID = new SQLiteParameter("@UUTID", DbType.Int32);
                parmUutID.Value = uutID;
                parameters.Add(parmUutID);

                // The same name is handed to Query and then used to pick the table out of the
                // returned DataSet, so the two must stay equal.
                string tableName = "tb_Cal_Tasks";
                DataSet dsUutInfo = SQLiteDataHelper.Query(sqlSelect.ToString(), tableName, parameters.ToArray());
                return dsUutInfo.Tables[tableName];
            }
            catch (System.Exception e)
            {
                throw e;
            }

        }

        /// <summary>
        /// 添加校准任务
        /// </summary>
        /// <param name="paramArray">校准任务参数</param>
        /// <returns>添加成功返回true，添加失败false</returns>
        public bool InsertCalTask(SQLiteParameter[] paramArray)
        {
            try
            {
                StringBuilder sqlInsert = new StringBuilder();
                // VALUES lists no column names, so the placeholders bind by position to the
                // table's column order: ID, TaskName, TaskContent, UUTID, UpdateDateTime. Adding
                // or reordering a column in tb_Cal_Tasks means changing this list to match.
                sqlInsert.AppendLine("INSERT  INTO  tb_Cal_Tasks  VALUES(  ");
                sqlInsert.AppendLine("@ID,");
                sqlInsert.AppendLine("@TaskName,");
                sqlInsert.AppendLine("@TaskContent,");
                sqlInsert.AppendLine("@UUTID,");
                sqlInsert.AppendLine("@UpdateDateTime)");

                // The caller's array must supply all five parameters, named exactly as the
                // placeholders above; GetMaxCalTaskID is the method here that reports the current
                // highest ID.
                int result = SQLiteDataHelper.ExecuteSql(sqlInsert.ToString(),
                                                            paramArray);

                // Exactly one inserted row counts as success; any other count returned by
                // ExecuteSql gives false.
                if (result == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// 修改校准任务
        /// </summary>
        /// <param name="paramArray">校准任务参数</param>
        /// <returns>修改成功返回true，修改失败false</returns>
        public bool UpdateCalTask(SQLiteParameter[] paramArray)
        {
            try
            {
                StringBuilder sqlUpdae = new StringBuilder();
                // UUTID is not in the SET list, so this update never moves a task to another
                // instrument.
                sqlUpdae.AppendLine(" UPDATE  tb_Cal_Tasks  SET  ");
                sqlUpdae.AppendLine(" TaskContent =  @TaskContent,  ");
                sqlUpdae.AppendLine(" TaskName =  @TaskName,  ");
                sqlUpdae.AppendLine(" UpdateDateTime =  @UpdateDateTime  ");
                // The row is found by ID alone, so the caller's array must hold @ID as well as the
                // three values being set.
                sqlUpdae.AppendLine(" WHERE  ID =  @ID  ");

                int result = SQLiteDataHelper.ExecuteSql(sqlUpdae.ToString(),
                                                            paramArray);

                // Returns true only when exactly one row changed, so an ID with no matching task
                // gives false.
                if (result == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 删除校准任务
        /// </summary>
        /// <param name="taskID">校准任务ID</param>
        /// <returns>删除成功返回true，删除失败false</returns>
        public bool DeleteCalTask(int taskID)
        {
            try
            {
                StringBuilder sqlDelete = new StringBuilder();
                sqlDelete.AppendLine("DELETE  FROM  tb_Cal_Tasks  ");
                // Only the tb_Cal_Tasks row is removed; queue rows in tb_DownloadTaskList that
                // point at it stay unless DeleteDownloadTaskListByTaskID is also called.
                sqlDelete.AppendLine("WHERE  ID =  @ID  ");

                List<SQLiteParameter> parameters = new List<SQLiteParameter>();

                SQLiteParameter parmID = new SQLiteParameter("@ID", DbType.Int32);
                parmID.Value = taskID;
                parameters.Add(parmID);
                int result = SQLiteDataHelper.ExecuteSql(sqlDelete.ToString(),
                                                            parameters.ToArray());

                // The affected-row count is not checked, so the result is true whenever ExecuteSql
                // returns without throwing, including when no task had that ID.
                return true;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 删仪器对应所有校准任务
        /// </summary>
        /// <param name="uutID">仪器ID</param>
        /// <returns>删除成功返回true，删除失败false</returns>
        public bool DeleteCalTasksByUUTID(int uutID)
        {
            try
            {
                StringBuilder sqlDelete = new StringBuilder();
                sqlDelete.AppendLine("DELETE  FROM  tb_Cal_Tasks  ");
                // Removes every task of the instrument in one statement; see
                // DeleteDownloadTaskListByUUT for the queue rows, which must be cleared before
                // this runs.
                sqlDelete.AppendLine("WHERE  UUTID =  @UUTID  ");

                List<SQLiteParameter> parameters = new List<SQLiteParameter>();

                SQLiteParameter parmUUTID = new SQLiteParameter("@UUTID", DbType.Int32);
                parmUUTID.Value = uutID;
                parameters.Add(parmUUTID);
                int result = SQLiteDataHelper.ExecuteSql(sqlDelete.ToString(),
                                                            parameters.ToArray());

                // As in DeleteCalTask, true only means the statement ran; zero deleted rows also
                // gives true.
                return true;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取校准任务最大ID
        /// </summary>
        /// <returns>校准任务最大ID</returns>
        public int GetMaxCalTaskID()
        {
            try
            {
                // The maximum is taken over SQLite's ROWID for tb_Cal_Tasks rather than over the
                // named ID column.
                int maxID = SQLiteDataHelper.GetMaxID("ROWID", "tb_Cal_Tasks");
                return maxID;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// 检查仪器对应任务是否存在
        /// </summary>
        /// <param name="uutID">仪器ID</param>
        /// <returns>存在返回true，不存在返回false</returns>
        public bool CheckExistTaskByUUT(int uutID)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                strSql.AppendLine("SELECT COUNT(UUTID)  FROM  tb_Cal_Tasks  ");
                // uutID is an int, so formatting it into the SQL yields only digits and an
                // optional minus sign; the boolean depends on how Exists reads the single COUNT
                // value.
                strSql.AppendLine(string.Format("WHERE  UUTID  =  {0}", uutID));

                return SQLiteDataHelper.Exists(strSql.ToString());
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 检查仪器对应任务是否已存在
        /// </summary>
        /// <param name="taskName">任务名</param>
        /// <param name="uutID">仪器ID</param>
        /// <returns>存在返回true，不存在返回false</returns>
        public bool CheckExistTaskByUutID(string taskName,int uutID)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                strSql.AppendLine(" SELECT COUNT(TaskName)  ");
                strSql.AppendLine(" FROM  tb_Cal_Tasks  ");
                // A null name is treated as the empty string, and each single quote is doubled so
                // the value stays inside the SQL literal; for example a name of O'Hm becomes
                // 'O''Hm'.
                strSql.AppendLine(string.Format("WHERE  tb_Cal_Tasks.TaskName  = '{0}' ", (taskName ?? string.Empty).Replace("'", "''")));
                // The name test is scoped to one instrument, so the same task name under another
                // instrument does not count.
                strSql.AppendLine(string.Format("AND  tb_Cal_Tasks.UUTID  =  {0} ", uutID));

                return SQLiteDataHelper.Exists(strSql.ToString());
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 检查仪器对应任务是否已存在
        /// </summary>
        /// <param name="uutType">仪器类型</param>
        /// <param name="taskName">任务名</param>
        /// <returns>存在返回true，不存在返回false</returns>
        public bool CheckExistTaskByTaskName(string taskName,InstrumentTypeEnum uutType)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                strSql.AppendLine(" SELECT COUNT(TaskName)  ");
                // Tasks join instruments through the UUTID = tb_Instruments.ID condition added
                // below, so the name test spans every instrument of the given type rather than one
                // instrument.
                strSql.AppendLine(" FROM  tb_Cal_Tasks, tb_Instruments  ");
                strSql.AppendLine(string.Format("WHERE  tb_Cal_Tasks.TaskName  = '{0}' ", (taskName ?? string.Empty).Replace("'", "''")));
                // The enum is cast to its integer value so it can be compared with UUTTypeId.
                strSql.AppendLine(string.Format("AND  tb_Instruments.UUTTypeId  =  {0} ", (int)uutType));
                strSql.AppendLine(" AND tb_Cal_Tasks.UUTID = tb_Instruments.ID ");

                return SQLiteDataHelper.Exists(strSql.ToString());
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        #region 下载任务
        /// <summary>
        /// 获取任务列表
        /// </summary>
        /// <returns>校准任务列表</returns>
        public DataTable GetDownloadTaskList()
        {
            try
            {
                StringBuilder sqlSelect = new StringBuilder();
                sqlSelect.AppendLine("  SELECT tb_Cal_Tasks.ID  AS  TaskID,");
                sqlSelect.AppendLine("         tb_Cal_Tasks.TaskName  AS  TaskName,");
                sqlSelect.AppendLine("         tb_Cal_Tasks.TaskContent  AS  TaskContent,");
                sqlSelect.AppendLine("         tb_Cal_Tasks.UUTID  AS  UUTID,");
                sqlSelect.AppendLine("         tb_Cal_Tasks.UpdateDateTime  AS  UpdateDateTime,");
                sqlSelect.AppendLine("         tb_DownloadTaskList.ListID  AS  DownloadScheduleID");
                // The inner join keeps only tasks that have a queue row and drops queue rows whose
                // TaskID matches no task; a task queued in several rows appears once per row.
                sqlSelect.AppendLine("  FROM tb_Cal_Tasks, tb_DownloadTaskList  ");
                sqlSelect.AppendLine("  WHERE tb_Cal_Tasks.ID = tb_DownloadTaskList.TaskID  ");
                // Sorts on the queue row's own UpdateDateTime, newest first;
                // InsertDownloadTaskList writes that value in the sortable "s" format, so text
                // order follows time order.
                sqlSelect.AppendLine("  ORDER BY tb_DownloadTaskList.UpdateDateTime DESC ");

                // The result table is named after the queue table even though its columns come
                // from both tables; the returned table is looked up by this name.
                string tableName = "tb_DownloadTaskList";
                DataSet dsUutInfo = SQLiteDataHelper.Query(sqlSelect.ToString(),tableName);
                return dsUutInfo.Tables[tableName];
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 添加下载任务
        /// </summary>
        /// <param name="listID">队列ID</param>
        /// <param name="taskID">任务ID</param>
        /// <returns>添加成功返回true，添加失败false</returns>
        public bool InsertDownloadTaskList(int listID, int taskID)
        {
            try
            {
                StringBuilder sqlInsert = new StringBuilder();
                // Positional VALUES again: the queue table's columns must run ID, ListID, TaskID,
                // UpdateDateTime in that order.
                sqlInsert.AppendLine("INSERT  INTO  tb_DownloadTaskList  VALUES(  ");
                sqlInsert.AppendLine("@ID,");
                sqlInsert.AppendLine("@ListID,");
                sqlInsert.AppendLine("@TaskID,");
                sqlInsert.AppendLine("@UpdateDateTime)");

                List<SQLiteParameter> parameters = new List<SQLiteParameter>();

                SQLiteParameter parmID = new SQLiteParameter("@ID", DbType.Int32);
                // The first column receives NULL, leaving its value to the table definition; in
                // SQLite a NULL inserted into an INTEGER PRIMARY KEY column is given a new rowid.
                parmID.Value = null;
                parameters.Add(parmID);

                SQLiteParameter parmListID = new SQLiteParameter("@ListID", DbType.Int32);
                parmListID.Value = listID;
                parameters.Add(parmListID);

                SQLiteParameter parmTaskID = new SQLiteParameter("@TaskID", DbType.Int32);
                parmTaskID.Value = taskID;
                parameters.Add(parmTaskID);

                SQLiteParameter parmDateTime = new SQLiteParameter("@UpdateDateTime", DbType.String);
                // The "s" format gives local time as yyyy-MM-ddTHH:mm:ss with no zone, so values
                // written on one machine sort correctly as text.
                parmDateTime.Value = System.DateTime.Now.ToString("s");
                parameters.Add(parmDateTime);

                int result = SQLiteDataHelper.ExecuteSql(sqlInsert.ToString(),
                                                            parameters.ToArray());

                // Success means exactly one row inserted; any other count gives false.
                if (result == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// 删除下载任务
        /// </summary>
        /// <param name="listID">队列ID</param>
        /// <param name="taskID">任务ID</param>
        /// <returns>删除成功返回true，删除失败false</returns>
        public bool DeleteDownloadTaskList(int listID, int taskID)
        {
            try
            {
                StringBuilder sqlDelete = new StringBuilder();
                sqlDelete.AppendLine("DELETE  FROM  tb_DownloadTaskList  ");
                // Both ListID and TaskID must match, so only that task's entry in that queue is
                // removed and other rows sharing the ListID stay.
                sqlDelete.AppendLine("WHERE  ListID =  @ListID  ");
                sqlDelete.AppendLine("AND  TaskID =  @TaskID  ");

                List<SQLiteParameter> parameters = new List<SQLiteParameter>();

                SQLiteParameter parmListID = new SQLiteParameter("@ListID", DbType.Int32);
                parmListID.Value = listID;
                parameters.Add(parmListID);
                SQLiteParameter parmTaskID = new SQLiteParameter("@TaskID", DbType.Int32);
                parmTaskID.Value = taskID;
                parameters.Add(parmTaskID);
                int result = SQLiteDataHelper.ExecuteSql(sqlDelete.ToString(),
                                                            parameters.ToArray());

                // True whenever the statement completes, even when nothing matched.
                return true;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 删除下载任务
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <returns>删除成功返回true，删除失败false</returns>
        public bool DeleteDownloadTaskListByTaskID(int taskID)
        {
            try
            {
                StringBuilder sqlDelete = new StringBuilder();
                sqlDelete.AppendLine("DELETE  FROM  tb_DownloadTaskList  ");
                // Removes the task from every queue at once, whatever its ListID.
                sqlDelete.AppendLine("WHERE  TaskID =  @TaskID  ");

                List<SQLiteParameter> parameters = new List<SQLiteParameter>();

                SQLiteParameter parmTaskID = new SQLiteParameter("@TaskID", DbType.Int32);
                parmTaskID.Value = taskID;
                parameters.Add(parmTaskID);
                int result = SQLiteDataHelper.ExecuteSql(sqlDelete.ToString(),
                                                            parameters.ToArray());

                return true;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Removes the queue rows of every task belonging to the instrument, finding those tasks
        /// through a subquery on tb_Cal_Tasks. Because that lookup needs the task rows, it must run
        /// before DeleteCalTasksByUUTID; afterwards it would match nothing and leave the queue rows
        /// behind. Returns true once the statement runs, whatever the row count.
        /// </summary>
        public bool DeleteDownloadTaskListByUUT(int uutID)
        {
            try
            {

                StringBuilder sqlDelete = new StringBuilder();
                sqlDelete.AppendLine("    DELETE FROM tb_DownloadTaskList    ");
                sqlDelete.AppendLine("    WHERE tb_DownloadTaskList.TaskID IN (    ");
                sqlDelete.AppendLine("                                               SELECT tb_Cal_Tasks.ID    ");
                sqlDelete.AppendLine("                                               FROM tb_Cal_Tasks    ");
                sqlDelete.AppendLine("                                               WHERE tb_Cal_Tasks.UUTID = @UUTID    ");
                sqlDelete.AppendLine("                                             )    ");

                List<SQLiteParameter> parameters = new List<SQLiteParameter>();

                SQLiteParameter parmUUTID = new SQLiteParameter("@UUTID", DbType.Int32);
                parmUUTID.Value = uutID;
                parameters.Add(parmUUTID);

                int result = SQLiteDataHelper.ExecuteSql(sqlDelete.ToString(),
                                                            parameters.ToArray());

                return true;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
     

        /// <summary>
        /// 获取下载任务最大ID
        /// </summary>
        /// <returns>下载任务最大ID</returns>
        public int GetMaxDownloadListID()
        {
            try
            {
                // The maximum is taken over ListID, the queue number passed to
                // InsertDownloadTaskList, not over the row's own ID column.
                int maxID = SQLiteDataHelper.GetMaxID("ListID", "tb_DownloadTaskList");
                return maxID;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

        }


        /// <summary>
        /// 检查下载任务是否存在
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <returns>存在返回true，不存在返回false</returns>
        public bool CheckExistDownloadTaskData(int taskID)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                strSql.AppendLine("SELECT COUNT(TaskID)  FROM  tb_DownloadTaskList  ");
                // Tests whether the task sits in any queue, regardless of ListID; the int argument
                // is formatted straight into the SQL text.
                strSql.AppendLine(string.Format("WHERE  TaskID  =  {0}", taskID));

                return SQLiteDataHelper.Exists(strSql.ToString());
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 检查下载任务数量
        /// </summary>
        /// <returns>下载任务数量</returns>
        public int GetDownloadTaskDataCount()
        {
            try
            {
                StringBuilder strSqlCount = new StringBuilder();
                // COUNT(TaskID) skips rows whose TaskID is NULL and counts a task once for each
                // queue row it has, so the total counts rows, not distinct tasks.
                strSqlCount.AppendLine("SELECT COUNT(TaskID)  FROM  tb_DownloadTaskList  ");

                // No filter applies, so all queues are counted together in the single value
                // GetRecordCount returns.
                return SQLiteDataHelper.GetRecordCount(strSqlCount.ToString());
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
