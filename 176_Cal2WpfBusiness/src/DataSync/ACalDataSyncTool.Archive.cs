/*
 * Moves records from a source database into a target database and then removes the moved rows from
 * the source. Archive stores the date range and UUT-type filters in shared fields and always syncs
 * the setting, device and solution data. It then archives references, UUTs, calibration tasks,
 * calibration data, certificates and logs, each according to its flag. UUT and task archiving hand
 * ArchiveData delegates that list ids, load a page, build a delete statement and match keys, while
 * calibration data is paged directly here. The filter fields are read only when the queries run,
 * so they hold whatever the last Archive call stored.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base.InstrumentRecognizer;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace Cal2.Wpf.Business.DataSync
{
    public partial class ACalDataSyncTool : SimpleViewModel
    {
        /// <summary>
        /// Returns false only when UUT, task, calibration-data or certificate archiving reports
        /// failure, and that failure stops every later step. The sync calls and the log sync are
        /// not checked for a result. isInterralMode is passed through to each archive step.
        /// </summary>
        public bool Archive(
            bool isInterralMode, 
            bool archiveBusinessData, 
            bool archiveSystemProfile,
            bool archiveReferences,
            bool archiveDUTs,
            bool archiveLogs,
            bool enableDateRange,
            DateTime startDate,
            DateTime endDate,
            List<int> uutTypeIDs,
            bool migrationAllUUTTypes)
        {
            // These values go into fields rather than parameters because the query lambdas built
            // by the archive methods read them when they execute. They must therefore be set
            // before any step runs.
            migrationUUTTypeIDs = uutTypeIDs;
            migrationStartDate = startDate;
            migrationEndDate = endDate;
            isMigrationAllUUTTypes = migrationAllUUTTypes;
            isDateRange = enableDateRange;

            //更新basicdata
            CurrentItem = LanguageHelper.Instance.GetString("MODULE_CLASS_BASICDATA");
            SyncCustomers();
            SyncSystemDictionaries();
            SyncSystemSets();
            SyncMetrologyStandards();

            // The ten settings steps report a step number out of 10, and the message key changes
            // for the last two steps. The sync calls before and after this group report no step
            // count.
            SetProgressInfo("TASKIMPORTASSISTANT_OTHERSETTING", 1, 10);
            SyncUUTCategories();

            SetProgressInfo("TASKIMPORTASSISTANT_OTHERSETTING", 2, 10);
            SyncReferenceCategories();

            SetProgressInfo("TASKIMPORTASSISTANT_OTHERSETTING", 3, 10);
            SyncCalibrationLabInfos();

            SetProgressInfo("TASKIMPORTASSISTANT_OTHERSETTING", 4, 10);
            SyncDocumentDatas();

            SetProgressInfo("TASKIMPORTASSISTANT_OTHERSETTING", 5, 10);
            SyncUUTConfigurations();

            SetProgressInfo("TASKIMPORTASSISTANT_OTHERSETTING", 6, 10);
            SyncSerialNumberCategories();

            SetProgressInfo("TASKIMPORTASSISTANT_OTHERSETTING", 7, 10);
            SyncUsers();

            SetProgressInfo("TASKIMPORTASSISTANT_OTHERSETTING", 8, 10);
            SyncCRData();

            SetProgressInfo("MODULE_SETTINGS_CALIBRATION", 9, 10);
            SyncTemperatureCalParameters();

            SetProgressInfo("LANG_UUT_CALLEVEL", 10, 10);
            SyncTemperatureCalLevels();

            SyncTemperatureCompensatingCables();
            SyncMeasuringUncertainties();
            SyncUncertaintyData();
            SyncTempFieldModels();
            SyncTempFieldProbeSolutions();

            SyncCalibrationItemRemark();

            CurrentItem = LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_SYNCTOOL_DEVICEANDCALIBRETIONSOLUTIONS");
            SyncSystemDevices();
            SyncNewTestSolutions();
            SyncTestSolutionSubScriptions();

            SyncCalibrationItemRemark();

            // When archiveSystemProfile is false, reference categories are synced again here
            // before lab devices, their calibration records and their schedules.
            if (archiveReferences)
            {
                CurrentItem = LanguageHelper.Instance.GetString("MODULE_REFERENCE");
                if (!archiveSystemProfile)
                {
                    SyncReferenceCategories();
                }

                SyncLabDevices();
                SyncLabDeviceCalibrationRecords();
                SyncLabDeviceSchedules();
            }

            if (archiveDUTs)
            {
                CurrentItem = LanguageHelper.Instance.GetString("MODULE_CLASS_INSTRUMENTS");
                //更新UUT archive
                bool r = ArchiveUUTData(isInterralMode);
                // The message shows the current item and the child counters as the failed step
                // left them, so the user can see how far that step got.
                if (!r)
                {
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_ACALDBMIGRATION_ERRORINFO"), CurrentItem, CurrntChildItemNum, CurrntChildItemCount));
                    return false;
                }
            }

            // Tasks, calibration data and certificates run in that order. A failure returns at
            // once, so a failed task archive leaves calibration data and certificates untouched in
            // this run.
            if (archiveBusinessData)
            {
                CurrentItem = LanguageHelper.Instance.GetString("LANG_SOFTWAREMODULES_SERIALNUMBER_CALIBRATIONTASK");
                bool r = ArchiveCalibrationTasks(isInterralMode);
                if (!r)
                {
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_ACALDBMIGRATION_ERRORINFO"), CurrentItem, CurrntChildItemNum, CurrntChildItemCount));
                    return false;
                }
                CurrentItem = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CALIBRATIONDATA");
                r = ArchiveCalibrationData(isInterralMode);

                if (!r)
                {
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_ACALDBMIGRATION_ERRORINFO"), CurrentItem, CurrntChildItemNum, CurrntChildItemCount));
                    return false;
                }

                CurrentItem = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TESTWINZARD_CERT");
                r = ArchiveCertificateData(isInterralMode);
                if (!r)
                {
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_ACALDBMIGRATION_ERRORINFO"), CurrentItem, CurrntChildItemNum, CurrntChildItemCount));
                    return false;
                }
            }

            if (archiveLogs)
            {
                CurrentItem = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG");
                // Logs are synced last, and their outcome does not change the value returned.
                SynSystemLogs(isInterralMode);
            }



            return true;
        }

        /// <summary>
        /// Builds the UUT-specific delegates and lets ArchiveData do the paging. The result is
        /// whatever ArchiveData returns.
        /// </summary>
        public bool ArchiveUUTData(bool isInterralMode = false)
        {
            // Page size passed to ArchiveData as take.
            int take = 1000;

            Func<Cal2Context, IQueryable<string>> query_idlist =
               (ctxSource) =>
               {
                   // The date window is half-open: a UUT created exactly at migrationEndDate is
                   // left out. The type filter is skipped when all types are chosen or when the id
                   // list is null or empty, so an empty list means no type filtering, not no UUTs.
                   var uutsource = ctxSource.UUTs.Where(t => t.UUTID != null);
                   if (isDateRange)
                   {
                       uutsource = uutsource.Where(t => t.CreateDate >= migrationStartDate && t.CreateDate < migrationEndDate);
                   }

                   if (!isMigrationAllUUTTypes && migrationUUTTypeIDs != null && migrationUUTTypeIDs.Count > 0)
                   {
                       uutsource = uutsource.Where(t => migrationUUTTypeIDs.Contains((int)t.UUTTypeID));
                   }

                   return uutsource.Select(t => t.UUTID);
               };

            // Loads the full UUT rows for one slice of ids chosen from query_idlist's result.
            Func<Cal2Context, IEnumerable<string>, IQueryable<UUT>> query_page =
                (ctxSource, ids) =>
                {
                    return ctxSource.UUTs.Where(t => ids.Contains(t.UUTID));
                };

            // Builds one raw DELETE for a page. Each id is wrapped in single quotes with embedded
            // quotes doubled, and a null id becomes ''. For example, ids A1 and O'B give DELETE
            // FROM UUT WHERE UUTID IN ('A1','O''B'). An empty list yields an empty string.
            Func<List<UUT>, string> query_delete = (uutList) =>
            {
                List<string> idList = new List<string>();
                // All is used only to iterate; the lambda always returns true, so every item is
                // visited.
                uutList.All(t =>
                {
                    idList.Add("'" + (t.UUTID ?? "").Replace("'", "''") + "'");
                    return true;
                });
                string result = "";

                if (uutList.Count > 0)
                    result = string.Format("DELETE FROM UUT WHERE UUTID IN ({0})", string.Join(",", idList));
                return result;
            };

            // Arguments, in order: id query, page query, CreateDate selector, delete builder, two
            // UUTID key selectors, a factory for an expression matching one UUT by id, the page
            // size, and the mode flag.
            return ArchiveData(
                    query_idlist,
                    query_page,
                    t => t.CreateDate,
                    query_delete,
                    t => t.UUTID,
                    uut => uut.UUTID,
                    uut => t => t.UUTID == uut.UUTID,
                    take,
                    isInterralMode);
        }

        /// <summary>
        /// Same pattern as ArchiveUUTData for CalibrationTaskData rows, keyed on TaskID, with pages
        /// of 500.
        /// </summary>
        public bool ArchiveCalibrationTasks(bool isInterralMode = false)
        {
            int take = 500;

            Func<Cal2Context, IQueryable<string>> query_idlist =
                (ctxSource) =>
                {
                    // Applies the same half-open date window and the same type-filter rule as the
                    // UUT query.
                    var sourceData = ctxSource.CalTaskDatas.Where(t => t.TaskID != null);

                    if (isDateRange)
                    {
                        sourceData = sourceData.Where(t => t.CreateDate >= migrationStartDate && t.CreateDate < migrationEndDate);

                    }

                    if (!isMigrationAllUUTTypes && migrationUUTTypeIDs != null && migrationUUTTypeIDs.Count > 0)
                    {

                        sourceData = sourceData.Where(t => migrationUUTTypeIDs.Contains((int)t.UUTTypeID));

                    }

                    return sourceData.Select(t => t.TaskID);
                };

            Func<Cal2Context, IEnumerable<string>, IQueryable<CalibrationTaskData>> query_page =
                (ctxSource, ids) =>
                {
                    return ctxSource.CalTaskDatas.Where(t => ids.Contains(t.TaskID));
                };

            // Uses the same quoting and empty-list rule as the UUT delete builder, against the
            // CalibrationTaskData table.
            Func<List<CalibrationTaskData>, string> query_delete = (taskList) =>
            {
                List<string> idList = new List<string>();
                taskList.All(t =>
                {
                    idList.Add("'" + (t.TaskID ?? "").Replace("'", "''") + "'");
                    return true;
                });
                string result = "";
                if (taskList.Count > 0)
                    result = string.Format("DELETE FROM CalibrationTaskData where TASKID IN ({0})", string.Join(",", idList));
                return result;
            };


            return ArchiveData(
                    query_idlist,
                    query_page,
                    t => t.CreateDate,
                    query_delete,
                    t => t.TaskID,
                    task => task.TaskID,
                    task => t => t.TaskID == task.TaskID,
                    take,
                    isInterralMode);
            
        }


        /// <summary>
        /// Pages calibration data without ArchiveData. For each page it copies the records and
        /// their images into the target in one transaction, updates the owning UUT for newly added
        /// records, and then deletes the page from the source. Returns false on the first
        /// exception, and pages already finished stay archived.
        /// </summary>
        public bool ArchiveCalibrationData(bool isInterralMode)
        {
            int pageindex = 1;
            int pagecount = 0;
            int datacount = 0;
            // Both counters are reset so progress starts again from zero for this step. The count
            // is then set from the id list's total on every page.
            CurrntChildItemNum = CurrntChildItemCount = 0;
            List<string> deleteDatas = new List<string>();

            IQueryable<CalibrationData> calibrationDatas;
            // The id list comes from a helper chosen by the source connection and is given the
            // same date and type filters as the other steps.
            IEnumerable<string> dataIds = CalibrationDataQueryHelper.GetCalibrationDataQueryByConnectString(SourceDbConnectString, sourceDbIsSQLite).GetIds(SourceDbConnectString, sourceDbIsSQLite , isDateRange, migrationStartDate, migrationEndDate, migrationUUTTypeIDs, isMigrationAllUUTTypes, false);
           

            const int take = 500;

            try
            {
                // A do-while runs at least once. With no ids the first pass commits an empty
                // target transaction and deletes nothing, and a page count of 0 then ends the
                // loop.
                do
                {
                    List<CalibrationData> dataList = null;
                    using (Cal2Context ctxSource = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
                    {
                        // dataIds is the list GetIds read once before paging, so the total and the
                        // page count stay the same while pages are deleted from the source.
                        datacount = dataIds.Count();

                        // Each page takes the next slice of that fixed list. For example, with 1200
                        // ids and take = 500, pages 1, 2 and 3 skip 0, 500 and 1000 ids.
                        IEnumerable<string> dataids = dataIds.Skip((pageindex - 1) * take).Take(take);

                        // AsNoTracking keeps the loaded entities detached from the source context,
                        // so they can be added to the target context.
                        calibrationDatas = ctxSource.CalibrationDatas.Where(t => dataids.Contains(t.DataID)).AsNoTracking();


                        dataList = calibrationDatas == null ?
                            new List<CalibrationData>() : calibrationDatas.ToList<CalibrationData>();
                        pagecount = GetPageCount(datacount, take);
                        CurrntChildItemCount = datacount;
                    }

                    if (dataList != null)
                    {
                        // Each page is written in its own target transaction. A failure rolls back
                        // only this page; earlier pages are already committed and removed from the
                        // source.
                        using (Cal2Context ctxTarget = Cal2Context.CreateInstance(TargetDbConnectString, targetDbIsSQLite))
                        {
                            using (var transactionTarget = ctxTarget.Database.BeginTransaction())
                            {
                                try
                                {
                                    foreach (var sourceTs in dataList)
                                    {
                                        // The counter is not reset per page, so progress runs from
                                        // 1 up to the total across all pages.
                                        CurrntChildItemNum++;
                                        SetProgressInfo("LANG_MODULE_TESTPROGRAME_CALIBRATIONDATA", CurrntChildItemNum, CurrntChildItemCount);
                                       

                                        //同步图片
                                        string names;
                                        // Images for the record are read from the source, by
                                        // connection string for SQLite and otherwise by
                                        // configuration.
                                        if (sourceDbIsSQLite)
                                        {
                                            ImageOfReading.DownLoadImages(sourceTs, SourceDbConnectString, out names);
                                        }
                                        else
                                        {
                                            ImageOfReading.DownLoadImages(sourceTs, this.SourceDbConfiguration, out names);
                                        }

                                        // One existence query runs per record to choose between
                                        // insert and update.
                                        int count = ctxTarget.CalibrationDatas.Where(t => t.DataID == sourceTs.DataID).Count();
                                        if (count == 0)
                                        {

                                            ctxTarget.CalibrationDatas.Add(sourceTs);
                                        }
                                        else
                                        {
                                            // An existing target record is overwritten only in
                                            // isInterralMode; otherwise it is left as is. Either
                                            // way its id is still collected below for deletion
                                            // from the source.
                                            if (isInterralMode)
                                            {
                                                ctxTarget.Update(sourceTs.DataID, sourceTs);
                                            }
                                        }

                                        // UUT, schedule and queue side effects apply only to
                                        // records newly added to the target.
                                        if (count == 0)
                                        {

                                            var dtsUut = ctxTarget.UUTs.FirstOrDefault(t => t.UUTID == sourceTs.UUTID);
                                            if (dtsUut != null)
                                            {
                                                // For results 20 and 30, the UUT's CalDate is moved
                                                // forward only when it is missing or earlier than
                                                // the record's; a null record CalDate never replaces
                                                // an existing one. DueDate is updated the same way,
                                                // but only for result 20.
                                                if (sourceTs.TestResult == 20 || sourceTs.TestResult == 30)
                                                {
                                                    if (dtsUut.CalDate == null || (sourceTs.CalDate != null && (dtsUut.CalDate < sourceTs.CalDate)))
                                                        dtsUut.CalDate = sourceTs.CalDate;
                                                    if (sourceTs.TestResult == 20 && (dtsUut.DueDate == null || (sourceTs.DueDate != null && dtsUut.DueDate < sourceTs.DueDate)))
                                                        dtsUut.DueDate = sourceTs.DueDate;
                                                    //UUTScheduleDetail
                                                    if (!string.IsNullOrEmpty(sourceTs.ScheduleID))
                                                    {
                                                        // The matching schedule detail is marked finished
                                                        // with the time of archiving, not with the record's
                                                        // CalDate.
                                                        var target = ctxTarget.UUTScheduleDetails.FirstOrDefault(t => t.ScheduleID.Equals(sourceTs.ScheduleID) && t.UUTID.Equals(sourceTs.UUTID));
                                                        if (target != null)
                                                        {
                                                            target.CalFinishStatus = CalibrationFinishStatus.Finished.ID;
                                                            target.CalFinishDate = DateTime.Now;
                                                        }

                                                    }

                                                    //删除待校准数据
                                                    var queue = ctxTarget.MyUUTTestQueues.FirstOrDefault(t => t.UUTID == sourceTs.UUTID);
                                                    if (queue != null)
                                                    {
                                                        // The queue entry is removed only when the record
                                                        // was calibrated at or after it was queued. If
                                                        // either value is null, the comparison is false and
                                                        // the entry stays.
                                                        if (sourceTs.CalDate >= queue.AddQueuTime)
                                                        {
                                                            ctxTarget.MyUUTTestQueues.Remove(queue);
                                                        }
                                                    }

                                                    dtsUut.UpdateDate = DateTime.Now;
                                                    dtsUut.Operator = sourceTs.Operator;
                                                }
                                            }
                                        }
                                    }
                                    // Saves the rows before the images are written, all inside the
                                    // same transaction.
                                    ctxTarget.SaveChanges();

                                    //同步图片

                                    if (targetDbIsSQLite)
                                    {
                                        ImageOfReading.Save(dataList, TargetDbConnectString, true);
                                    }
                                    else
                                    {
                                        ImageOfReading.Save(dataList, this.TargetDbConfiguration, true);
                                    }
                                    // Ids are collected only after the images are saved, so a
                                    // failure anywhere in this page leaves none of its ids queued
                                    // for deletion.
                                    deleteDatas.AddRange(dataList.Select(t => t.DataID));
                                    transactionTarget.Commit();
                                }
                                catch (Exception ex)
                                {
                                    transactionTarget.Rollback();
                                    Cal2Logger.Instance.Exception(ex);
                                    return false;
                                }
                            }
                        }

                        // The source delete runs only after the target commit. If it fails, the
                        // page's records exist in both databases and the method returns false.
                        if (deleteDatas.Count > 0)
                        {
                            using (Cal2Context ctxSource = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
                            {
                                // The longer timeout covers a single DELETE whose IN list can hold
                                // up to 500 ids.
                                ctxSource.Database.CommandTimeout = 300;
                                using (var transactionSource = ctxSource.Database.BeginTransaction())
                                {
                                    try
                                    {

                                        string query = string.Format("DELETE FROM CalibrationData where DataID IN ({0})", string.Join(",", deleteDatas.Select(t => "'" + (t ?? "").Replace("'", "''") + "'")));
                                        // DoNotEnsureTransaction is used because the explicit
                                        // source transaction is already open.
                                        int rtesult = ctxSource.Database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, query);
                                        ctxSource.SaveChanges();
                                        transactionSource.Commit();

                                    }
                                    catch (Exception ex)
                                    {
                                        transactionSource.Rollback();
                                        Cal2Logger.Instance.Exception(ex);
                                        return false;
                                    }

                                }

                                // Runs after the delete is committed and outside its transaction.
                                // It looks each id up in the source again and deletes the images
                                // of any record still found.
                                foreach (var sourceTs in deleteDatas)
                                {

                                    var existObject = ctxSource.CalibrationDatas.Where(t => t.DataID == sourceTs).FirstOrDefault();
                                    if (existObject != null)
                                    {
                                        if (sourceDbIsSQLite)
                                        {
                                            ImageOfReading.DeleteRecordImages(new List<CalibrationData>() { existObject }, SourceDbConnectString);
                                        }
                                        else
                                        {
                                            ImageOfReading.DeleteRecordImages(new List<CalibrationData>() { existObject }, SourceDbConfiguration);

                                        }
                                    }


                                }

                            }

                            // Cleared so that the next page's delete covers only that page's ids.
                            deleteDatas.Clear();

                        }





                    }
                    // Advances to the next slice of the fixed id list; the loop ends once
                    // pageindex passes pagecount.
                    pageindex += 1;
                } while (pageindex <= pagecount);
            }
            catch (Exception ex)
            {
                // Catches exceptions raised outside the inner transactions, such as while reading
                // a page from the source, then logs them and reports failure.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }

            return true;



        }

    }
}
