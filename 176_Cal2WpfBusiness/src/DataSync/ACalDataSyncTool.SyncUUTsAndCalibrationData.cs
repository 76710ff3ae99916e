/*
 * Copies reminders, UUTs, UUT schedules with their details, test-queue entries, not-pass remarks
 * and calibration data from the source database into the target database, reading from
 * SourceDbConnectString and writing through TargetDbConnectString. Most methods page through the
 * source. Each page is read in a short-lived source context, then inserted or updated in a target
 * context and saved once. Each method resets and reports the shared CurrntChildItemNum and
 * CurrntChildItemCount through SetProgressInfo. The filter fields isDateRange, migrationStartDate,
 * migrationEndDate, migrationUUTTypeIDs and isMigrationAllUUTTypes narrow which UUTs and
 * calibration records are copied. SyncCalibrationData also updates target UUTs, schedule details
 * and queue entries when it inserts a new record, so it relies on those rows already being in the
 * target.
 */
using Cal2.Wpf.Business;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.UserPlugin;
using Cal2.Util;
using Cal2.Wpf.Helpers;

using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System;
using System.Data.Entity;
using System.Data.SqlClient;
using Cal2.Wpf.Business.Base.InstrumentRecognizer;

namespace Cal2.Wpf.Business.DataSync
{
    public partial class ACalDataSyncTool : Cal2.Windows.Mvvm.SimpleViewModel
    {
        #region  数据集迁移
        /// <summary>
        /// Upserts every reminder with a non-null NewReminderID, 10000 per page in CreateDate
        /// order: a reminder whose NewReminderID is absent from the target is added, otherwise it
        /// is passed to Update.
        /// </summary>
        public void SyncReminders()
        {
            // pageCount starts at 0 and is set from the first query, so the do-while loop runs at
            // least once even before the total is known.
            int pageIndex = 1;
            int pageCount = 0;
            int pagedsize = 10000;

            // Resets the shared progress counters so this table's progress starts from zero; they
            // are then carried across pages rather than reset per page.
            CurrntChildItemNum = CurrntChildItemCount = 0;

            try
            {
                List<Reminder> sourceReminders;
                int total = 0;
                do
                {
                    sourceReminders = null;
                    // The source context lives only long enough to load one page into a list, so
                    // the reminders are read through it and then added through a separate target
                    // context.
                    using (Cal2Context srcDbContext = Cal2Context.CreateInstance(this.SourceDbConnectString, this.sourceDbIsSQLite))
                    {
                        sourceReminders = srcDbContext.GetPagingData<Reminder, DateTime?>(t => t.NewReminderID != null, t => t.CreateDate, pageIndex, pagedsize, out total);
                        // total is the count of all matching rows, not just this page, so
                        // pageCount bounds the loop and CurrntChildItemCount gives the full
                        // progress denominator.
                        pageCount = GetPageCount(total, pagedsize);

                        CurrntChildItemCount = total;
                        this.SetProgressInfo("LANG_MODULE_REMINDER_REMINDERINFO",
                            this.CurrntChildItemNum, this.CurrntChildItemCount);
                    }

                    // A page is written only when the paging helper returned a list; otherwise the
                    // loop just moves on to the next page index.
                    if (sourceReminders != null)
                    {
                        using (Cal2Context dstDbContext = Cal2Context.CreateInstance(this.TargetDbConnectString, this.targetDbIsSQLite))
                        {
                            foreach (Reminder sourceReminder in sourceReminders)
                            {
                                this.SetProgressInfo("LANG_MODULE_REMINDER_REMINDERINFO",
                                    ++this.CurrntChildItemNum, this.CurrntChildItemCount);
                                // A count query on the target per reminder decides insert versus
                                // update, which costs one database round trip per row.
                                int count = dstDbContext.Reminders.Count(t => t.NewReminderID == sourceReminder.NewReminderID);
                                if (count == 0)
                                {
                                    dstDbContext.Reminders.Add(sourceReminder);
                                }
                                else
                                {
                                    dstDbContext.Update(sourceReminder.NewReminderID, sourceReminder);
                                }
                            }
                            // Changes are saved once per page, so a failure loses only the current
                            // page's writes; earlier pages are already committed.
                            dstDbContext.SaveChanges();
                        }
                    }
                    // The index advances after the work, so with pageCount 3 the loop runs for
                    // pages 1, 2 and 3 and stops when pageIndex becomes 4.
                    pageIndex++;
                } while (pageIndex <= pageCount);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Copies UUTs 500 per page ordered by UUTID, after the optional date and type filters. New
        /// UUTs are inserted; existing ones are overwritten only when isInterralMode is true and
        /// are otherwise left as they are in the target.
        /// </summary>
        public void SyncUUTs(bool isInterralMode = false)
        {
            int total = 0;
            int pageIndex = 1;
            int pageCount = 0;
            int pagedsize = 500;

            CurrntChildItemNum = CurrntChildItemCount = 0;

            try
            {
                List<UUT> sourceUUTs;              
                do
                {
                    sourceUUTs = null;
                    using (Cal2Context srcDbContext = Cal2Context.CreateInstance(this.SourceDbConnectString, this.sourceDbIsSQLite))
                    {
                        IQueryable<UUT> uuts = srcDbContext.UUTs.Where(t => t.UUTID != null);
                        // The date range includes migrationStartDate and excludes
                        // migrationEndDate, so a UUT created exactly at the end boundary falls
                        // outside it.
                        if (isDateRange)
                        {
                            uuts = uuts.Where(t => t.CreateDate >= this.migrationStartDate 
                                    && t.CreateDate < this.migrationEndDate);
                        }
                        // The type filter applies only when not migrating all types and the ID
                        // list is non-empty; an empty or null list means no type restriction.
                        if (!isMigrationAllUUTTypes && this.migrationUUTTypeIDs != null && this.migrationUUTTypeIDs.Count > 0)
                        {
                            uuts = uuts.Where(t => this.migrationUUTTypeIDs.Contains(t.UUTTypeID.Value));
                        }

                        // Paging is ordered by UUTID so each page is a stable slice of the
                        // filtered set; total receives the full filtered count used for pageCount.
                        var uutList = uuts.TurnToPage(t=>t.UUTID,pageIndex, pagedsize, true, out total);
                        sourceUUTs = uutList == null ? null : uutList.ToList();
                        pageCount = GetPageCount(total, pagedsize);

                        CurrntChildItemCount = total;
                        this.SetProgressInfo("LANG_MODULE_TESTPROGRAME_UUTINFORMATION",
                            this.CurrntChildItemNum, this.CurrntChildItemCount);
                    }

                    if (sourceUUTs != null)
                    {
                        using (Cal2Context dstDbContext = Cal2Context.CreateInstance(this.TargetDbConnectString, this.targetDbIsSQLite))
                        {
                            // The as cast yields null for any connection that is not a
                            // SqlConnection, so isTargetDbIsSQLserver is true only for a SQL
                            // Server target.
                            SqlConnection sqlserverconnection = dstDbContext.Database.Connection as SqlConnection;
                            bool isTargetDbIsSQLserver = sqlserverconnection is SqlConnection;
                            
                            foreach (UUT sourceUUT in sourceUUTs)
                            {
                                this.SetProgressInfo("LANG_MODULE_TESTPROGRAME_UUTINFORMATION",
                                    ++this.CurrntChildItemNum, this.CurrntChildItemCount);

                                // SQL Server's datetime type rejects values earlier than
                                // SqlDateTime.MinValue, so such a CalDate is replaced with the
                                // UUT's UpdateDate before saving; other targets keep the original
                                // value.
                                if (isTargetDbIsSQLserver && sourceUUT.CalDate.HasValue && sourceUUT.CalDate.Value < System.Data.SqlTypes.SqlDateTime.MinValue.Value)
                                {
                                    sourceUUT.CalDate = sourceUUT.UpdateDate;
                                }

                                // Matching is by UUTID; when the UUT already exists and
                                // isInterralMode is false, the loop body does nothing more for it.
                                int count = dstDbContext.UUTs.Count(t => t.UUTID == sourceUUT.UUTID);
                                if (count == 0)
                                {
                                    dstDbContext.UUTs.Add(sourceUUT);
                                }
                                else
                                {
                                    if (isInterralMode)
                                    {
                                        dstDbContext.Update(sourceUUT.UUTID, sourceUUT);
                                    }
                                }
                            }
                            dstDbContext.SaveChanges();
                        }
                        // Writes a system log entry for every UUT in the page after the save,
                        // including those skipped as already present.
                        UUTSystemLogHelper.AddSystemLog(sourceUUTs, "LANG_SQLITEDB_IMPORT_DATAFILE");
                    }
                    pageIndex++;
                } while (pageIndex <= pageCount);
            }
            catch
            {
                throw;
            }
        }
        
        /// <summary>
        /// Copies schedules that are not closed, 500 per page by CreateDate, and for each copied
        /// schedule replaces the target's detail rows with copies of the source's detail rows.
        /// </summary>
        public void SyncUUTSchedules()
        {
            int pageIndex = 1;
            int pageCount = 0;
            int pagedsize = 500;

            CurrntChildItemCount = CurrntChildItemNum = 0;

            try
            {
                List<UUTSchedule> sourceUUTSchedules;
                int total = 0;
                do
                {
                    sourceUUTSchedules = null;
                    using (Cal2Context srcDbContext = Cal2Context.CreateInstance(this.SourceDbConnectString, this.sourceDbIsSQLite))
                    {
                        // A schedule with a null Status is kept by the filter; only schedules
                        // whose Status equals ScheduleStatus.Close.ID are excluded.
                        sourceUUTSchedules = srcDbContext.GetPagingData<UUTSchedule, DateTime?>(t => t.ScheduleID != null
                                 && (t.Status == null || t.Status != ScheduleStatus.Close.ID),
                            t => t.CreateDate, pageIndex, pagedsize, out total);
                        pageCount = GetPageCount(total, pagedsize);

                        CurrntChildItemCount = total;
                        this.SetProgressInfo("LANG_SOFTWAREMODULES_HOMEPAGE_UUT_SCHEDULE",
                            this.CurrntChildItemNum, this.CurrntChildItemCount);
                    }

                    if (sourceUUTSchedules != null)
                    {
                        foreach (UUTSchedule sourceUUTSchedule in sourceUUTSchedules)
                        {
                            this.SetProgressInfo("LANG_SOFTWAREMODULES_HOMEPAGE_UUT_SCHEDULE",
                               ++this.CurrntChildItemNum, this.CurrntChildItemCount);
                            // Fresh source and target contexts for each schedule keep the Local
                            // collections limited to this schedule's details, which the remove and
                            // copy steps below depend on.
                            using (Cal2Context dstDbContext = Cal2Context.CreateInstance(this.TargetDbConnectString, this.targetDbIsSQLite))
                            using (Cal2Context srcDbContext = Cal2Context.CreateInstance(this.SourceDbConnectString, this.sourceDbIsSQLite))
                            {

                                // Repeats the closed check on the loaded ScheduleStatus; when it
                                // matches, nothing is written for this schedule and the save that
                                // follows has no changes.
                                if (sourceUUTSchedule.ScheduleStatus.ID != ScheduleStatus.Close.ID)
                                   {
                                    int count = dstDbContext.UUTSchedules.Count(t => t.ScheduleID == sourceUUTSchedule.ScheduleID);
                                    if (count == 0)
                                    {
                                        dstDbContext.UUTSchedules.Add(sourceUUTSchedule);
                                    }
                                    else
                                    {
                                        dstDbContext.Update(sourceUUTSchedule.ScheduleID, sourceUUTSchedule);
                                    }

                                    // Loading the target details for this schedule fills Local,
                                    // and removing everything in Local deletes exactly those rows,
                                    // clearing the old detail set before the copy.
                                    dstDbContext.UUTScheduleDetails.Where(t => t.ScheduleID == sourceUUTSchedule.ScheduleID).Load();
                                    if (dstDbContext.UUTScheduleDetails.Local != null)
                                    {
                                        dstDbContext.UUTScheduleDetails.RemoveRange(dstDbContext.UUTScheduleDetails.Local);
                                    }

                                    // The source details are loaded into the separate source
                                    // context and re-created as new UUTScheduleDetail objects, so
                                    // only the listed fields are copied into the target.
                                    srcDbContext.UUTScheduleDetails.Where(t => t.ScheduleID == sourceUUTSchedule.ScheduleID).Load();
                                    if (srcDbContext.UUTScheduleDetails.Local != null)
                                    {
                                        foreach (UUTScheduleDetail item in srcDbContext.UUTScheduleDetails.Local)
                                        {
                                            dstDbContext.UUTScheduleDetails.Add(new UUTScheduleDetail()
                                            {
                                                ScheduleID = item.ScheduleID,
                                                UUTID = item.UUTID,
                                                CalDateSnap = item.CalDateSnap,
                                                DueDateSnap = item.DueDateSnap,
                                                CalFinishDate = item.CalFinishDate,
                                                CalFinishStatus = item.CalFinishStatus
                                            });
                                        }
                                    }
                                }
                                // Each schedule is saved on its own, so the removal of old details
                                // and the insertion of new ones commit together for that schedule.
                                dstDbContext.SaveChanges();
                            }
                        }
                    }
                    pageIndex++;
                } while (pageIndex <= pageCount);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Upserts test-queue entries that have both a UUTID and a NewUserID, 10000 per page
        /// ordered by AddQueuTime.
        /// </summary>
        public void SyncMyUUTTestQueues()
        {
            int pageIndex = 1;
            int pageCount = 0;
            int pagedsize = 10000;

            CurrntChildItemNum = CurrntChildItemCount = 0;

            try
            {
                List<MyUUTTestQueueItem> sourceUUTTestQueues;
                int total = 0;
                do
                {
                    sourceUUTTestQueues = null;
                    using (Cal2Context srcDbContext = Cal2Context.CreateInstance(this.SourceDbConnectString, this.sourceDbIsSQLite))
                    {
                        sourceUUTTestQueues = srcDbContext.GetPagingData<MyUUTTestQueueItem, DateTime>(t => t.UUTID != null && t.NewUserID != null, t => t.AddQueuTime, pageIndex, pagedsize, out total);
                        pageCount = GetPageCount(total, pagedsize);

                        CurrntChildItemCount = total;
                        this.SetProgressInfo("MODULE_MYUUTTESTQUEUE",
                            this.CurrntChildItemNum, this.CurrntChildItemCount);
                    }

                    if (sourceUUTTestQueues != null)
                    {
                        using (Cal2Context dstDbContext = Cal2Context.CreateInstance(this.TargetDbConnectString, this.targetDbIsSQLite))
                        {
                            foreach (MyUUTTestQueueItem sourceUUT in sourceUUTTestQueues)
                            {
                                this.SetProgressInfo("MODULE_MYUUTTESTQUEUE",
                                    ++this.CurrntChildItemNum, this.CurrntChildItemCount);
                                // An entry counts as existing only when both UUTID and NewUserID
                                // match, so the same UUT queued for two users gives two separate
                                // rows.
                                int count = dstDbContext.MyUUTTestQueues.Count(t => t.UUTID == sourceUUT.UUTID && t.NewUserID == sourceUUT.NewUserID);
                                if (count == 0)
                                {
                                    dstDbContext.MyUUTTestQueues.Add(sourceUUT);
                                }
                                else
                                {
                                    // When an entry for this UUT and user exists, the update is
                                    // called with the entry's UUTID as its key.
                                    dstDbContext.Update(sourceUUT.UUTID, sourceUUT);
                                }
                            }
                            dstDbContext.SaveChanges();
                        }
                    }
                    pageIndex++;
                } while (pageIndex <= pageCount);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Copies every not-pass remark in one pass without paging, inserting remarks whose ID is
        /// new and updating the rest, then saving once.
        /// </summary>
        public void SyncCalibrationItemRemark()
        {
            try
            {
                using (Cal2Context srcDbContext = Cal2Context.CreateInstance(this.SourceDbConnectString, this.sourceDbIsSQLite))
                {
                    // The whole table is loaded into memory, newest CreateDate first, before any
                    // target writes begin.
                    List<NotPassCauseOfCalibrationItem> remarks = srcDbContext.NotPassCauses.OrderByDescending(t => t.CreateDate).ToList();
                    if (remarks != null)
                    {
                        using (Cal2Context dstDbContext = Cal2Context.CreateInstance(this.TargetDbConnectString, this.targetDbIsSQLite))
                        {
                            foreach (NotPassCauseOfCalibrationItem remark in remarks)
                            {
                                int count = dstDbContext.NotPassCauses.Count(t => t.ID == remark.ID);
                                if (count == 0)
                                {
                                    dstDbContext.NotPassCauses.Add(remark);
                                }
                                else
                                {
                                    dstDbContext.Update(remark.ID, remark);
                                }
                            }
                            dstDbContext.SaveChanges();
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        }
        #region  完整自动数据迁移
        /// <summary>
        /// Copies calibration records chosen by an up-front ID list, 500 per page, along with their
        /// reading images. For each newly inserted record it may assign a record number and, when
        /// the result is a pass, brings the target UUT's dates, schedule detail and test queue up
        /// to date.
        /// </summary>
        public void SyncCalibrationData(bool isInterralMode = false)
        {
            int total = 0;
            int pageIndex = 1;
            int pageCount = 0;
            int pagedsize = 500;
            // passResultId and passAdjustResultId are the TestResult values treated as passing;
            // only plain pass also moves the UUT's due date.
            const int passResultId = 20;
            const int passAdjustResultId = 30;

            CurrntChildItemNum = CurrntChildItemCount = 0;


            List<String> dataIds = new List<string>();
            // The IDs are gathered once with the same date range and UUT type filters used for
            // UUTs, and paging is then done over this in-memory list rather than in the database.
            dataIds = Cal2.DataAccess.DataClass.CalibrationDataQueryHelper.GetCalibrationDataQueryByConnectString(SourceDbConnectString, sourceDbIsSQLite)
                  .GetIds(SourceDbConnectString, sourceDbIsSQLite, isDateRange, migrationStartDate, migrationEndDate, migrationUUTTypeIDs, isMigrationAllUUTTypes, false);
            try
            {
                List<CalibrationData> calibrationDatas;
                do
                {
                    calibrationDatas = null;
                    using (Cal2Context srcDbContext = Cal2Context.CreateInstance(this.SourceDbConnectString, this.sourceDbIsSQLite))
                    {
                        // total comes from the ID list and does not change between pages, so
                        // pageCount is the same on every pass.
                        total = dataIds.Count();
                        // With no IDs the loop is left by break before any writes, progress report
                        // or page increment.
                        if (total == 0)
                        {
                            break;
                        }
                        // Slices the ID list for the current page; with pagedsize 500, page 3
                        // skips 1000 IDs and takes the next 500, zero-based positions 1000 to
                        // 1499.
                        IEnumerable<string> dataids = dataIds.Skip((pageIndex - 1) * pagedsize).Take(pagedsize);
                        // The contains filter sends this page's IDs to the source in one query
                        // instead of one query per record.
                        var calibrationDataList =  srcDbContext.CalibrationDatas.Where(t => dataids.Contains(t.DataID));
                        calibrationDatas = calibrationDataList == null ? new List<CalibrationData>() : calibrationDataList.ToList();
                        pageCount = GetPageCount(total, pagedsize);

                        CurrntChildItemCount = total;
                        this.SetProgressInfo("LANG_MODULE_TESTPROGRAME_CALIBRATIONDATA",
                            this.CurrntChildItemNum, this.CurrntChildItemCount);
                    }

                    if (calibrationDatas != null)
                    {
                        // Records are processed oldest first, so when several records of one page
                        // touch the same UUT the later ones are compared against dates the earlier
                        // ones already set.
                        calibrationDatas = calibrationDatas.OrderBy(t => t.CreateDate).ToList();
                        using (Cal2Context dstDbContext = Cal2Context.CreateInstance(this.TargetDbConnectString, this.targetDbIsSQLite))
                        {
                            foreach (CalibrationData sourceTs in calibrationDatas)
                            {
                                // Images are fetched using the connection string for a SQLite
                                // source and the stored SourceDbConfiguration otherwise; the text
                                // output is not used.
                                if (sourceDbIsSQLite)
                                {
                                    string txt;
                                    ImageOfReading.DownLoadImages(sourceTs, SourceDbConnectString, out txt);
                                }
                                else
                                {
                                    string txt;
                                    ImageOfReading.DownLoadImages(sourceTs, this.SourceDbConfiguration, out txt);
                                }

                                this.SetProgressInfo("LANG_MODULE_TESTPROGRAME_CALIBRATIONDATA",
                                    ++this.CurrntChildItemNum, this.CurrntChildItemCount);

                                // Insert versus update is decided by DataID; all the UUT, schedule
                                // and queue changes further down happen only when the record is
                                // new to the target.
                                int count = dstDbContext.CalibrationDatas.Count(t => t.DataID == sourceTs.DataID);
                                if (count == 0)
                                {
                                    // A record number is generated only when empty record numbers
                                    // are allowed, the record has a business type and it has no
                                    // DataNumber; any other record keeps its number as it is.
                                    if (GlobalParam.Instance.AllowEmptyRecordNumber && sourceTs.BusinessTypeID.HasValue && string.IsNullOrEmpty(sourceTs.DataNumber))
                                    {
                                        // 500 is the general number type. The test, verification
                                        // and calibration business types (BusinessType.TypeID 100,
                                        // 200, 300) each have their own; any other keeps 500.
                                        int serialNumberTypeId = 500;
                                        try
                                        {
                                            switch (sourceTs.BusinessTypeID)
                                            {
                                                case 100:
                                                    serialNumberTypeId = 500100;
                                                    break;
                                                case 200:
                                                    serialNumberTypeId = 500200;
                                                    break;
                                                case 300:
                                                    serialNumberTypeId = 500300;
                                                    break;
                                                default:
                                                    serialNumberTypeId = 500;
                                                    break;
                                            }
                                        }
                                        catch
                                        {
                                        }

                                        // The record number is fetched through a separate
                                        // short-lived target context rather than through
                                        // dstDbContext.
                                        using (Cal2Context destDbContext = Cal2Context.CreateInstance(this.TargetDbConnectString, this.targetDbIsSQLite))
                                        {
                                            // First tries the business-type number type; for
                                            // business type 200 this asks for type 500200 and
                                            // falls back to 500 when that lookup returns null.
                                            SerialNumber serialNumber = SerialNumberDAO.GetUUTRecordNo(destDbContext, serialNumberTypeId, (int)sourceTs.UUTClassID, (int)sourceTs.UUTTypeID, sourceTs.UUTName, true);
                                            if (serialNumber == null)
                                            {
                                                serialNumber = SerialNumberDAO.GetUUTRecordNo(destDbContext, 500, (int)sourceTs.UUTClassID, (int)sourceTs.UUTTypeID, sourceTs.UUTName, true);
                                            }
                                            if (serialNumber != null)
                                            {
                                                // DataNumber takes the current serial number string
                                                // of the result's PreviousSerialNumber; if both
                                                // lookups return null the record is inserted with
                                                // its number still empty.
                                                sourceTs.DataNumber = serialNumber.PreviousSerialNumber.CurrentSerialNumberString;
                                            }
                                        }
                                    }
                                    dstDbContext.CalibrationDatas.Add(sourceTs);
                                }
                                else
                                {
                                    // An existing record is overwritten only in isInterralMode and
                                    // is otherwise left as it is in the target.
                                    if (isInterralMode)
                                    {
                                        dstDbContext.Update(sourceTs.DataID, sourceTs);
                                    }
                                }

                                // The target UUT is adjusted only when the record was just
                                // inserted, so re-running the sync does not apply the same record
                                // twice.
                                if (count == 0)
                                {
                                    UUT uut = dstDbContext.UUTs.FirstOrDefault(t => t.UUTID == sourceTs.UUTID);
                                    if (uut != null)
                                    {
                                        if (sourceTs.TestResult == passResultId || sourceTs.TestResult == passAdjustResultId)
                                        {
                                            // CalDate moves forward only: a UUT on an earlier date
                                            // takes the record's date, a later one keeps its own,
                                            // and a UUT with no CalDate takes the record's value,
                                            // even a null one.
                                            if (!uut.CalDate.HasValue || (sourceTs.CalDate.HasValue && uut.CalDate.Value < sourceTs.CalDate.Value))
                                                uut.CalDate = sourceTs.CalDate;
                                            // DueDate follows the same move-forward rule but only
                                            // for a plain pass, not for a pass after adjustment.
                                            if (sourceTs.TestResult == passResultId)
                                            {
                                                if ((!uut.DueDate.HasValue || (sourceTs.DueDate.HasValue && uut.DueDate.Value < sourceTs.DueDate.Value)))
                                                    uut.DueDate = sourceTs.DueDate;
                                            }
                                            // When the record belongs to a schedule, the matching
                                            // detail for this UUT is marked finished with the
                                            // current time as its finish date.
                                            if (!string.IsNullOrEmpty(sourceTs.ScheduleID))
                                            {
                                                UUTScheduleDetail uutSchedule = dstDbContext.UUTScheduleDetails.FirstOrDefault(t => t.ScheduleID.Equals(sourceTs.ScheduleID) && t.UUTID.Equals(sourceTs.UUTID));
                                                if (uutSchedule != null)
                                                {
                                                    uutSchedule.CalFinishStatus = CalibrationFinishStatus.Finished.ID;
                                                    uutSchedule.CalFinishDate = DateTime.Now;
                                                }
                                            }
                                            // A queue entry for the UUT is removed only if the
                                            // record's CalDate is on or after the time it was
                                            // queued, so an older calibration leaves a newer queue
                                            // entry in place.
                                            MyUUTTestQueueItem queueItem = dstDbContext.MyUUTTestQueues.FirstOrDefault(t => t.UUTID == sourceTs.UUTID);
                                            if (queueItem != null && sourceTs.CalDate.HasValue && sourceTs.CalDate.Value >= queueItem.AddQueuTime)
                                                dstDbContext.MyUUTTestQueues.Remove(queueItem);

                                            // Stamping UpdateDate and Operator happens only on the
                                            // passing branch; failed results leave the UUT
                                            // untouched.
                                            uut.UpdateDate = DateTime.Now;
                                            uut.Operator = sourceTs.Operator;
                                        }
                                    }
                                }
                            }
                            // One save commits the page's records together with the UUT, schedule
                            // detail and queue changes made for them.
                            dstDbContext.SaveChanges();

                            // Images are saved after the records exist in the target, through the
                            // connection string for SQLite and through TargetDbConfiguration
                            // otherwise.
                            if (targetDbIsSQLite)
                            {
                                ImageOfReading.Save(calibrationDatas, TargetDbConnectString, true);
                            }
                            else
                            {
                                ImageOfReading.Save(calibrationDatas, this.TargetDbConfiguration, true);
                            }
                        }
                        // Logs an import entry for every record ID in the page, including existing
                        // records that were skipped.
                        CalibrationRecordHelper.AddCalRecordLog(calibrationDatas.Select(t => t.DataID), "LANG_SQLITEDB_IMPORT_DATAFILE");
                    }
                    // Pages advance until pageCount; a page whose IDs match no source rows yields
                    // an empty list and still advances the index.
                    pageIndex++;
                } while (pageIndex <= pageCount);
            }
            catch
            {
                throw;
            }
        }
        #endregion
        #endregion
    }
}
