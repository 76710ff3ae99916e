/*
 * Converts calibration task rows from CalibrationTaskDAO into CalibrationTaskData objects and
 * back, and manages the download list that links tasks to download schedule entries. Readers parse
 * the TaskContent column with ParseCalTask and attach instrument data. Writers turn the task back
 * into a string with IntegrateCalTask and pass it, with the other columns, as SQLite parameters.
 * The two download-list readers send each row's UUTID to InstrumentController and drop rows whose
 * instrument is not found. The remaining methods each make a single DAO call, and every catch
 * block rethrows to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using Telveria.FW.ApplicationData;
using Telveria.FW.Common;
using Telveria.FW.DAO;
using Telveria.FW.Machine.IXVOTRA;
using Telveria.FW.Machine.Base;
using Telveria.FW.Machine.ConST811;


namespace Telveria.FW.Controller
{
    /// <summary>
    /// Holds no state; each method creates its own DAO or controller instances, so calls do not
    /// depend on one another.
    /// </summary>
    public class CalibrationTaskController
    {
        /// <summary>
        /// 根据仪器数据获取校准方案列表
        /// </summary>
        /// <param name="uutData"></param>
        /// <returns></returns>
        public List<CalibrationTaskData> GetCalTasks(InstrumentData uutData)
        {
            try
            {
                List<CalibrationTaskData> lstTaskData = new List<CalibrationTaskData>();
                // A null instrument gives an empty list without touching the database.
                if (uutData == null)
                {
                    return lstTaskData;
                }

                CalibrationTaskDAO taskDAO = new CalibrationTaskDAO();
                // Tasks are selected by the instrument's UUTID only.
                DataTable tskDataTable = taskDAO.GetCalTasks(uutData.UUTID);
                if (tskDataTable == null || tskDataTable.Rows.Count == 0)
                {
                    return lstTaskData;
                }

                //遍历获取，并且反解析
                for (int i = 0; i < tskDataTable.Rows.Count; i++)
                {
                    DataRow tskRow = tskDataTable.Rows[i];
                    // A fresh object is built for each row and is added to the list only if its
                    // content parses.
                    CalibrationTaskData tskData = new CalibrationTaskData();

                    tskData.TaskName = CommonMethod.GetDataRowFieldValueToString(tskRow, "TaskName");
                    string taskContent = CommonMethod.GetDataRowFieldValueToString(tskRow, "TaskContent");

                    //如果解析失败则舍弃此方案：
                    bool bParseOk = tskData.ParseCalTask(taskContent);
                    // TaskID, UpdateDateTime and UUTData are read only after parsing succeeds, so
                    // a dropped row costs no further field reads.
                    if (bParseOk == true)
                    {
                        tskData.TaskID = CommonMethod.GetDataRowFieldValueToInt32(tskRow, "TaskID");
                        tskData.UpdateDateTime = CommonMethod.GetDataRowFieldValueToDateTime(tskRow, "UpdateDateTime");
                        // Every returned task shares the same InstrumentData instance passed in,
                        // so a change made through one task's UUTData is visible through all of
                        // them.
                        tskData.UUTData = uutData;

                        lstTaskData.Add(tskData);
                    }
                }

                return lstTaskData;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 插入一个校准方案Task
        /// </summary>
        /// <param name="taskInfo"></param>
        /// <returns></returns>
        public bool InsertCalTask(CalibrationTaskData taskInfo)
        {
            // result only carries the false for the guard below; the success path returns the
            // DAO's value directly.
            bool result = true;
            try
            {
                // A task without UUTData is refused because its UUTID is needed for the @UUTID
                // parameter.
                if (taskInfo == null || taskInfo.UUTData == null)
                {
                    result = false;
                    return result;
                }

                // The task's parsed content is turned back into the string form stored in the
                // TaskContent column.
                string taskContent = taskInfo.IntegrateCalTask();

                List<SQLiteParameter> paraList = new List<SQLiteParameter>();
                SQLiteParameter para;

                para = new SQLiteParameter("@ID", DbType.Int32);
                // No ID is generated here; whatever TaskID holds is sent as @ID.
                para.Value = taskInfo.TaskID;
                paraList.Add(para);

                para = new SQLiteParameter("@TaskName", DbType.String);
                para.Value = taskInfo.TaskName;
                paraList.Add(para);

                para = new SQLiteParameter("@TaskContent", DbType.String);
                para.Value = taskContent;
                paraList.Add(para);

                para = new SQLiteParameter("@UUTID", DbType.Int32);
                para.Value = taskInfo.UUTData.UUTID;
                paraList.Add(para);

                para = new SQLiteParameter("@UpdateDateTime", DbType.String);
                // The "s" format writes the sortable pattern yyyy-MM-ddTHH:mm:ss with no fraction
                // or offset, so the column receives text rather than a native date value.
                para.Value = taskInfo.UpdateDateTime.ToString("s");
                paraList.Add(para);

                CalibrationTaskDAO taskDAO = new CalibrationTaskDAO();
                return taskDAO.InsertCalTask(paraList.ToArray());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 修改一个校准方案的信息
        /// </summary>
        /// <param name="taskInfo"></param>
        /// <returns></returns>
        public bool UpdateCalTask(CalibrationTaskData taskInfo)
        {
            bool result = true;

            try
            {
                // The UUTData guard applies here as well, although the UUT ID is not sent on
                // update.
                if (taskInfo == null || taskInfo.UUTData == null)
                {
                    result = false;
                    return result;
                }

                string taskContent = taskInfo.IntegrateCalTask();

                // These are the same parameters as InsertCalTask, except that no @UUTID is built.
                List<SQLiteParameter> paraList = new List<SQLiteParameter>();
                SQLiteParameter para;

                para = new SQLiteParameter("@ID", DbType.Int32);
                para.Value = taskInfo.TaskID;
                paraList.Add(para);

                para = new SQLiteParameter("@TaskName", DbType.String);
                para.Value = taskInfo.TaskName;
                paraList.Add(para);

                para = new SQLiteParameter("@TaskContent", DbType.String);
                para.Value = taskContent;
                paraList.Add(para);

                para = new SQLiteParameter("@UpdateDateTime", DbType.String);
                para.Value = taskInfo.UpdateDateTime.ToString("s");
                paraList.Add(para);

                CalibrationTaskDAO taskDAO = new CalibrationTaskDAO();
                return taskDAO.UpdateCalTask(paraList.ToArray());

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 删除一个校准方案
        /// </summary>
        /// <param name="taskID"></param>
        /// <returns></returns>
        public bool DeleteCalTask(int taskID)
        {
            try
            {
                CalibrationTaskDAO taskDAO = new CalibrationTaskDAO();
                // This method makes only the one DAO call; download list rows for the task have
                // their own method, DeleteDownloadTaskListByTaskID.
                return taskDAO.DeleteCalTask(taskID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 根据UUT删除校准方案
        /// </summary>
        /// <param name="uutID"></param>
        /// <returns></returns>
        public bool DeleteCalTasksByUUTID(int uutID)
        {
            try
            {
                CalibrationTaskDAO taskDAO = new CalibrationTaskDAO();
                // Removes the tasks of one UUT in one DAO call; the matching download entries have
                // a separate method, DeleteDownloadTaskListByUUT.
                return taskDAO.DeleteCalTasksByUUTID(uutID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获得当前数据库中最大的ID
        /// </summary>
        /// <returns></returns>
        public int GetMaxCalTaskID()
        {
            try
            {
                CalibrationTaskDAO caltaskDAO = new CalibrationTaskDAO();
                // The DAO value is returned as is, with no increment.
                return caltaskDAO.GetMaxCalTaskID();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// 根据UUTID查看任务记录表中是否有此UUT的记录
        /// </summary>
        /// <param name="uutID"></param>
        /// <returns></returns>
        public bool CheckExistTaskByUUT(int uutID)
        {
            try
            {
                CalibrationTaskDAO caltaskDAO = new CalibrationTaskDAO();
                // Asks only whether any task exists for the UUT, unlike the two checks below,
                // which also match on a task name.
                return caltaskDAO.CheckExistTaskByUUT(uutID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Checks for a task with this name on one specific UUT, as decided by the DAO.
        /// </summary>
        public bool CheckExistTaskByUutID(string taskName, int uutID)
        {
            try
            {
                CalibrationTaskDAO caltaskDAO = new CalibrationTaskDAO();
                return caltaskDAO.CheckExistTaskByUutID(taskName, uutID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Checks a task name against an instrument type rather than a single UUT, as decided by
        /// the DAO.
        /// </summary>
        public bool CheckExistTaskByTaskName(string taskName, InstrumentTypeEnum uutType)
        {
            try
            {
                CalibrationTaskDAO caltaskDAO = new CalibrationTaskDAO();
                return caltaskDAO.CheckExistTaskByTaskName(taskName, uutType);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 根据下载列表获取所有可以下载的方案
        /// </summary>
        /// <returns></returns>
        public List<CalibrationTaskData> GetADTDownloadTaskList()
        {
            try
            {
                // Reads the same DAO download list as GetDownloadTaskList; the two differ in the
                // order of their checks and in how a failed parse is handled.
                CalibrationTaskDAO taskDAO = new CalibrationTaskDAO();
                List<CalibrationTaskData> lstTaskData = new List<CalibrationTaskData>();

                DataTable tskDataTable = taskDAO.GetDownloadTaskList();
                if (tskDataTable == null || tskDataTable.Rows.Count == 0)
                {
                    return lstTaskData;
                }

                for (int i = 0; i < tskDataTable.Rows.Count; i++)
                {
                    DataRow tskRow = tskDataTable.Rows[i];
                    //增加仪器有效性检测：
                    int uutID = CommonMethod.GetDataRowFieldValueToInt32(tskRow, "UUTID");
                    // The instrument is looked up before any parsing, with a new
                    // InstrumentController per row; a row whose UUTID finds no instrument is
                    // skipped.
                    InstrumentController instrumentController = new InstrumentController();
                    InstrumentData uutData = instrumentController.GetInstrumentDataListByUUT(uutID);
                    if (uutData == null)
                    {
                        continue;
                    }

                    CalibrationTaskData tskData = new CalibrationTaskData();
                    tskData.TaskID = CommonMethod.GetDataRowFieldValueToInt32(tskRow, "TaskID");
                    tskData.TaskName = CommonMethod.GetDataRowFieldValueToString(tskRow, "TaskName");
                    tskData.UUTData = uutData;

                    string taskContent = CommonMethod.GetDataRowFieldValueToString(tskRow, "TaskContent");

                    // The result of ParseCalTask is not checked here, so a row is kept and
                    // returned even when parsing reports failure, unlike in GetDownloadTaskList.
                    tskData.ParseCalTask(taskContent);
                    tskData.UpdateDateTime = CommonMethod.GetDataRowFieldValueToDateTime(tskRow, "UpdateDateTime");
                    // DownloadScheduleData gets only its Id, taken from the DownloadScheduleID
                    // column; no other field of it is filled.
                    tskData.DownloadScheduleData = new DownloadTaskListData();
                    tskData.DownloadScheduleData.Id = CommonMethod.GetDataRowFieldValueToInt32(tskRow, "DownloadScheduleID");


                    lstTaskData.Add(tskData);

                }
                return lstTaskData;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 根据下载列表获取所有可以下载的方案
        /// </summary>
        /// <returns></returns>
        public List<CalibrationTaskData> GetDownloadTaskList()
        {
            try
            {
                CalibrationTaskDAO taskDAO = new CalibrationTaskDAO();
                List<CalibrationTaskData> lstTaskData = new List<CalibrationTaskData>();

                DataTable tskDataTable = taskDAO.GetDownloadTaskList();
                if (tskDataTable == null || tskDataTable.Rows.Count == 0)
                {
                    return lstTaskData;
                }

                for (int i = 0; i < tskDataTable.Rows.Count; i++)
                {
                    DataRow tskRow = tskDataTable.Rows[i];
                    CalibrationTaskData tskData = new CalibrationTaskData();

                    tskData.TaskName = CommonMethod.GetDataRowFieldValueToString(tskRow, "TaskName");
                    string taskContent = CommonMethod.GetDataRowFieldValueToString(tskRow, "TaskContent");

                    //如果解析失败则舍弃此方案：
                    bool bParseOk = tskData.ParseCalTask(taskContent);
                    // Parsing comes first, and the instrument lookup runs only for rows that
                    // parsed, so a returned task needs both a successful parse and a found
                    // instrument.
                    if (bParseOk == true)
                    {
                        tskData.TaskID = CommonMethod.GetDataRowFieldValueToInt32(tskRow, "TaskID");
                        tskData.UpdateDateTime = CommonMethod.GetDataRowFieldValueToDateTime(tskRow, "UpdateDateTime");
                        //增加UUT获取：
                        int uutID = CommonMethod.GetDataRowFieldValueToInt32(tskRow, "UUTID");
                        InstrumentController instrumentController = new InstrumentController();
                        InstrumentData uutData = instrumentController.GetInstrumentDataListByUUT(uutID);
                        if (uutData == null)
                        {
                            // continue skips the rest of this row, so a task whose instrument is
                            // missing is dropped after it has already been parsed.
                            continue;
                        }

                        tskData.DownloadScheduleData = new DownloadTaskListData();
                        tskData.DownloadScheduleData.Id = CommonMethod.GetDataRowFieldValueToInt32(tskRow, "DownloadScheduleID");

                        tskData.UUTData = uutData;
                        lstTaskData.Add(tskData);
                    }

                }
                return lstTaskData;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 插入一条下载任务
        /// </summary>
        /// <param name="listID"></param>
        /// <param name="taskID"></param>
        /// <returns></returns>
        public bool InsertDownloadTaskList(int listID, int taskID)
        {
            try
            {
                CalibrationTaskDAO taskDAO = new CalibrationTaskDAO();
                // Adds one entry pairing listID with taskID and returns the DAO's boolean as is.
                return taskDAO.InsertDownloadTaskList(listID, taskID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 删除一条下载任务
        /// </summary>
        /// <param name="listID"></param>
        /// <param name="taskID"></param>
        /// <returns></returns>
        public bool DeleteDownloadTaskList(int listID, int taskID)
        {
            try
            {
                CalibrationTaskDAO taskDAO = new CalibrationTaskDAO();
                // Both listID and taskID are passed, so the entry is identified by the pair.
                return taskDAO.DeleteDownloadTaskList(listID, taskID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 根据任务ID删除下载列表中指定的一行任务
        /// </summary>
        /// <param name="taskID"></param>
        /// <returns></returns>
        public bool DeleteDownloadTaskListByTaskID(int taskID)
        {
            try
            {
                CalibrationTaskDAO taskDAO = new CalibrationTaskDAO();
                // Only the task ID is passed to the DAO here, with no list ID.
                return taskDAO.DeleteDownloadTaskListByTaskID(taskID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool DeleteDownloadTaskListByUUT(int uutID)
        {
            try
            {
                CalibrationTaskDAO taskDAO = new CalibrationTaskDAO();
                // Only a UUT ID is passed; the DAO resolves which download entries belong to it.
                return taskDAO.DeleteDownloadTaskListByUUT(uutID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获得下载表最大的ID值
        /// </summary>
        /// <returns></returns>
        public int GetMaxDownloadListID()
        {
            try
            {
                CalibrationTaskDAO taskDAO = new CalibrationTaskDAO();
                // Returns the largest download table ID as the DAO reports it, with no increment
                // here.
                return taskDAO.GetMaxDownloadListID();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 检查列表中是否有指定的TASKID
        /// </summary>
        /// <returns></returns>
        public bool CheckExistDownloadTaskData(int taskID)
        {
            try
            {
                CalibrationTaskDAO taskDAO = new CalibrationTaskDAO();
                // True when the DAO finds the task ID in the download list.
                return taskDAO.CheckExistDownloadTaskData(taskID);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }


        /// <summary>
        /// 获取任务下载列表中的数量
        /// </summary>
        /// <returns></returns>
        public int GetDownloadTaskDataCount()
        {
            try
            {
                CalibrationTaskDAO taskDAO = new CalibrationTaskDAO();
                // Returns the entry count of the download list as reported by the DAO.
                return taskDAO.GetDownloadTaskDataCount();
            }
            catch (Exception ex)
            {
                throw ex;
            }


        }
    }
}
