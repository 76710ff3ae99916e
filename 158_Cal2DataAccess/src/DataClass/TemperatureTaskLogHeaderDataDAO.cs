/*
 * Persists the header record of a temperature calibration task log in the separate temperature
 * calibration log database, together with the process-info rows attached to it, which are handled
 * through TemperatureTaskLogProcessInfoDAO. Headers are stored as TemperatureTaskLogHeaderData,
 * and the two private converters map them to and from the TemperatureTaskLogHeader domain object.
 * Save and Delete hold a shared static lock around their writes and pass their own context to the
 * process-info DAO. Both report failure by logging the exception and returning false rather than
 * throwing.
 */
namespace Cal2.DataAccess.DataClass
{
    using System;
    using System.Linq;
    using Cal2.Core;
    using Cal2.DomainModel.Calibration.TCalTaskLog;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Configuration;
    using System.Data.Entity;

    public class TemperatureTaskLogHeaderDataDAO
    {
        /// <summary>
        /// Because it is static, this lock serializes the write sections of Save and Delete for all
        /// callers in this process, not only within a single context.
        /// </summary>
        private static readonly object sqliteWriteLocker = new object();
        public static TemperatureTaskLogHeader GetTaskLogByTaskID(string taskID, bool loadLogs)
        {
            using (var context = Cal2Context.CreateTemperatureCalLogDbInstance())
            {
                // A missing header yields null. If several headers share the TaskID, the first
                // match is used.
                TemperatureTaskLogHeaderData data = context.TemperatureTaskLogHeaderDatas.FirstOrDefault(t => t.TaskID == taskID);
                if (data == null)
                {
                    return null;
                }

                var log = ConverterToTaskLog(data);
                // Process infos are loaded only when loadLogs is true, filtered by the header's ID
                // and ordered by LogTime. Any failure during this load is swallowed, so the header
                // is still returned without them.
                if (loadLogs)
                {
                    try
                    {
                        context.TemperatureTaskLogProcessInfos.Where(t => t.LogID == log.ID).OrderBy(t => t.LogTime).Load();
                        log.TempTaskProcessInfos = new TempTaskProcessInfoCollection(context.TemperatureTaskLogProcessInfos.Local);
                    }
                    catch
                    {
                    }
                }

                return log;
            }
        }

        public static bool Save(TemperatureTaskLogHeader taskLog)
        {
            try
            {
                using (var context = Cal2Context.CreateTemperatureCalLogDbInstance())
                {
                    lock (sqliteWriteLocker)
                    {
                        TemperatureTaskLogHeaderData data;
                        if (string.IsNullOrEmpty(taskLog.ID))
                        {
                            // A new header gets the same DateTime.Now value for both CreateDate
                            // and UpdateDate before it is converted.
                            taskLog.ID = Cal2Guid.NewGuid();
                            taskLog.CreateDate = taskLog.UpdateDate = DateTime.Now;
                            data = ConverterToTaskLogData(taskLog);
                            context.TemperatureTaskLogHeaderDatas.Add(data);
                        }
                        else
                        {
                            var infoContext = context;
                            // Each process info is saved with this same context passed by ref. The
                            // collection is then replaced with an empty one, so after an update
                            // the caller's taskLog no longer holds its process infos.
                            foreach (TemperatureTaskLogProcessInfo info in taskLog.TempTaskProcessInfos)
                            {
                                TemperatureTaskLogProcessInfoDAO.Save(info, ref infoContext);
                            }

                            taskLog.TempTaskProcessInfos = new TempTaskProcessInfoCollection();
                            data = ConverterToTaskLogData(taskLog);
                            context.Update(data.ID, data);
                        }

                        return context.SaveChanges() > 0;
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        public static bool Delete(DateTime dateTime, bool deleteInfos)
        {
            try
            {
                using (var context = Cal2Context.CreateTemperatureCalLogDbInstance())
                {
                    lock (sqliteWriteLocker)
                    {
                        var dataLogs = context.TemperatureTaskLogHeaderDatas.Where(t => t.UpdateDate < dateTime);
                        // If no header is older than dateTime, the call counts as a success.
                        if (dataLogs.Count() == 0)
                        {
                            return true;
                        }
                        foreach (var data in dataLogs)
                        {
                            context.TemperatureTaskLogHeaderDatas.Remove(data);
                        }

                        // Child process infos are deleted by the IDs of the selected headers only
                        // when deleteInfos is true; otherwise they stay in place.
                        if (deleteInfos)
                        {
                            var temCalLogContext = context;
                            TemperatureTaskLogProcessInfoDAO.Delete(dataLogs.Select(t => t.ID), ref temCalLogContext);
                        }
                        return context.SaveChanges() > 0;
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        private static TemperatureTaskLogHeaderData ConverterToTaskLogData(TemperatureTaskLogHeader log)
        {
            try
            {
                TemperatureTaskLogHeaderData data = new TemperatureTaskLogHeaderData();
                data.ID = log.ID;
                data.TaskID = log.TaskID;
                data.TaskName = log.TaskName;
                // A null UUTType throws here. The exception is logged and null is returned instead
                // of a data object.
                data.UUTClassID = log.UUTType.ClassID;
                data.UUTTypeID = log.UUTType.UUTTypeID;
                data.UUTConfigurationID = log.UUTConfigurationID;
                data.CreateDate = log.CreateDate;
                data.UpdateDate = log.UpdateDate;
                data.UUTCount = log.UUTCount;
                data.SetPointInfo = log.SetPointInfo;

                return data;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return null;
            }
        }

        private static TemperatureTaskLogHeader ConverterToTaskLog(TemperatureTaskLogHeaderData logData)
        {
            try
            {
                TemperatureTaskLogHeader log = new TemperatureTaskLogHeader();
                log.ID = logData.ID;
                log.TaskID = logData.TaskID;
                log.TaskName = logData.TaskName;
                // UUTType is rebuilt from UUTTypeID alone, cast to int; the stored UUTClassID is
                // not read back. Neither converter copies the process infos.
                log.UUTType = UUTTypeHelper.GetUUTType((int)logData.UUTTypeID);
                log.UUTConfigurationID = logData.UUTConfigurationID;
                log.CreateDate = logData.CreateDate;
                log.UpdateDate = logData.UpdateDate;
                log.UUTCount = logData.UUTCount;
                log.SetPointInfo = logData.SetPointInfo;

                return log;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return null;
            }
        }
    }
}
