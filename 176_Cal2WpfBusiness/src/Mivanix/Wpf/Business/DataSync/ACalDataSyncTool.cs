/*
 * Copies data from a source database to a target database, opening each with
 * Cal2Context.CreateInstance and the sourceDbIsSQLite or targetDbIsSQLite flag. Each Sync method
 * reads rows through a source context and writes them through a separate target context. A row
 * whose key has no match in the target is added, and a row whose key does match goes through
 * Update with that key. Most methods read in pages ordered by CreateDate and report progress
 * through SetProgressInfo using the shared CurrntChildItemNum and CurrntChildItemCount, which each
 * of them resets to zero at the start. User groups are deleted and re-added, with their links
 * pointed at the matching target records.
 */
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Mvvm;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;


namespace Cal2.Wpf.Business.DataSync
{
    public partial class ACalDataSyncTool : SimpleViewModel
    {
        #region Functions

        /// <summary>
        /// Upserts users by NewUserID and saves them. It then rebuilds each source user group in
        /// the target, so the group's user and authority links resolve to target records.
        /// </summary>
        public void SyncUsers()
        {
            using (var sourceDbContext = Cal2Context.CreateInstance(this.SourceDbConnectString, sourceDbIsSQLite))
            {
                var sourceUsers = sourceDbContext.Users.ToList();
                if (sourceUsers != null)
                {
                    using (var targetDbContext = Cal2Context.CreateInstance(this.TargetDbConnectString, targetDbIsSQLite))
                    {
                        foreach (var sourceUser in sourceUsers)
                        {
                            // A count of zero means the target has no user with this NewUserID, so
                            // the source instance is added. Otherwise Update receives the key and
                            // the source values.
                            int counts = targetDbContext.Users.Count(t => t.NewUserID == sourceUser.NewUserID);
                            if (counts == 0)
                                targetDbContext.Users.Add(sourceUser);
                            else
                                targetDbContext.Update(sourceUser.NewUserID, sourceUser);
                        }
                        // One SaveChanges writes every user insert and update in a single batch.
                        targetDbContext.SaveChanges();
                    }
                }

                // The Includes load each group's Users and ModuleAuthorities from the source, so
                // the loops below can walk those collections.
                var sourceUserGroups = sourceDbContext.UserGroups.Include(t => t.Users).Include(t => t.ModuleAuthorities).ToList();
                using (var targetDbContext = Cal2Context.CreateInstance(this.TargetDbConnectString, targetDbIsSQLite))
                {
                    // Loading target groups with their links, and all users and authorities, puts
                    // them into this context before the lookups below run. The Clear calls then
                    // act on loaded collections and remove the existing link rows.
                    targetDbContext.UserGroups.Include(t => t.Users).Include(t => t.ModuleAuthorities).Load();
                    targetDbContext.Users.Load();
                    targetDbContext.ModuleAuthorities.Load();

                    // First pass: each target group with a matching NewGroupID loses its user and
                    // authority links and is marked for removal. Target groups with no source
                    // counterpart are left untouched.
                    foreach (var sourceGroup in sourceUserGroups)
                    {
                        var group = targetDbContext.UserGroups.FirstOrDefault(t => t.NewGroupID == sourceGroup.NewGroupID);
                        if (group != null)
                        {
                            group.Users.Clear();
                            group.ModuleAuthorities.Clear();
                            targetDbContext.UserGroups.Remove(group);
                        }
                    }

                    // Second pass: each source group is re-added after its members are swapped for
                    // target instances. For example, if a group holds users A and B but only A
                    // exists in the target, the group is added with A alone. Authorities missing
                    // from the target are dropped the same way.
                    foreach (var sourceGroup in sourceUserGroups)
                    {
                        List<User> users = new List<User>();
                        foreach (var sourceUser in sourceGroup.Users)
                        {
                            var user = targetDbContext.Users.FirstOrDefault(t => t.NewUserID == sourceUser.NewUserID);
                            if (user != null)
                                users.Add(user);
                        }
                        // The source group's own collection is cleared and refilled, so the object
                        // added at the end carries target instances only.
                        sourceGroup.Users.Clear();
                        for (int i = 0; i < users.Count; i++)
                            sourceGroup.Users.Add(users[i]);

                        List<ModuleAuthority> mas = new List<ModuleAuthority>();
                        foreach (var sourceModuleAuthority in sourceGroup.ModuleAuthorities)
                        {
                            // Authorities are matched by AuthorityID, while users are matched by
                            // NewUserID.
                            var ma = targetDbContext.ModuleAuthorities.FirstOrDefault(t => t.AuthorityID == sourceModuleAuthority.AuthorityID);
                            if (ma != null)
                                mas.Add(ma);
                        }
                        sourceGroup.ModuleAuthorities.Clear();
                        for (int i = 0; i < mas.Count; i++)
                            sourceGroup.ModuleAuthorities.Add(mas[i]);

                        targetDbContext.UserGroups.Add(sourceGroup);
                    }

                    // Removals from the first pass and adds from the second are saved together, so
                    // a group with an existing NewGroupID is deleted and inserted in the same
                    // SaveChanges.
                    targetDbContext.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Upserts clients by DataID, newest CreateDate first, with one SaveChanges for all of
        /// them. It reads without paging and reports no progress.
        /// </summary>
        public void SyncCRData()
        {
            using (var sourceDbContext = Cal2Context.CreateInstance(this.SourceDbConnectString, sourceDbIsSQLite))
            {
                var sourceClients = sourceDbContext.Clients.OrderByDescending(t => t.CreateDate).ToList();
                if (sourceClients != null)
                {
                    using (var targetDbContext = Cal2Context.CreateInstance(this.TargetDbConnectString, targetDbIsSQLite))
                    {
                        foreach (var sourceClient in sourceClients)
                        {
                            int counts = targetDbContext.Clients.Count(t => t.DataID == sourceClient.DataID);
                            if (counts == 0)
                                targetDbContext.Clients.Add(sourceClient);
                            else
                                targetDbContext.Update(sourceClient.DataID, sourceClient);
                        }
                        targetDbContext.SaveChanges();
                    }
                }
            }
        }
        /// <summary>
        /// 同步系统连接设备
        /// </summary>
        public void SyncSystemDevices()
        {
            // pageCount stays 0 until the first page is read. Because the loop is do-while, page 1
            // is always fetched, even when the source holds no rows.
            int pageIndex = 1;
            int pageCount = 0;
            int pageSize = 1000;
            CurrntChildItemCount = CurrntChildItemNum = 0;
            int totalcount = 0;
            do
            {
                List<ConfigurableDevice> sourceDevices = null;
                using (var sourceDbContext = Cal2Context.CreateInstance(this.SourceDbConnectString, sourceDbIsSQLite))
                {
                    // GetPagingData returns one page of pageSize rows ordered by CreateDate and
                    // gives the total row count through totalcount. The predicate keeps rows whose
                    // ID is not null.
                    sourceDevices = sourceDbContext.GetPagingData<ConfigurableDevice, DateTime>(t => t.ID != null, t => t.CreateDate, pageIndex, pageSize, out totalcount);
                    // pageCount is recomputed from the latest total on every page. The loop
                    // condition then advances pageIndex. With pageCount 3, pages 1, 2 and 3 are
                    // read, and the loop stops when pageIndex becomes 4.
                    pageCount = GetPageCount(totalcount, pageSize);
                    // The total is set before the page is processed, so the first progress call
                    // already shows the full count.
                    CurrntChildItemCount= totalcount;
                    SetProgressInfo("MODULE_SYSTEMPROFILES_SYSTEMDEVICE", CurrntChildItemNum, CurrntChildItemCount);
                }
                if (sourceDevices != null)
                {
                    using (var targetDbContext = Cal2Context.CreateInstance(this.TargetDbConnectString, targetDbIsSQLite))
                    {
                        foreach (var sourceLab in sourceDevices)
                        {
                            // The counter advances for every row, including rows skipped below, so
                            // progress reaches the total even though only some rows are copied.
                            SetProgressInfo("MODULE_SYSTEMPROFILES_SYSTEMDEVICE", ++CurrntChildItemNum, CurrntChildItemCount);
                            // Only rows flagged as user devices are written, keyed by ID.
                            if (sourceLab.IsUserDevice)
                            {
                                int counts = targetDbContext.SystemDevices.Count(t => t.ID == sourceLab.ID);
                                if (counts == 0)
                                    targetDbContext.SystemDevices.Add(sourceLab);
                                else
                                    targetDbContext.Update(sourceLab.ID, sourceLab);
                            }
                        }
                        // Each page is saved by its own SaveChanges in a fresh target context, so
                        // earlier pages stay written if a later page fails.
                        targetDbContext.SaveChanges();
                    }
                }
            }
            while (++pageIndex <= pageCount);
        }
        /// <summary>
        /// 同步自定义方案
        /// </summary>
        public void SyncNewTestSolutions()
        {
            // Same paged upsert as the system devices, but for custom test solutions.
            int pageIndex = 1;
            int pageCount = 0;
            int pageSize = 1000;
            CurrntChildItemNum = CurrntChildItemCount = 0;
            int totalcount = 0;
            do
            {
                List<NewTestSolution> sourceTss = null;
                using (var sourceDbContext = Cal2Context.CreateInstance(this.SourceDbConnectString, sourceDbIsSQLite))
                {
                    sourceTss = sourceDbContext.GetPagingData<NewTestSolution, DateTime>(t => t.ID != null, t => t.CreateDate, pageIndex, pageSize, out totalcount);
                    pageCount = GetPageCount(totalcount, pageSize);
                    CurrntChildItemCount= totalcount;
                    SetProgressInfo("MODULE_LABPROFILES_LABSOLUTIONS", CurrntChildItemNum, CurrntChildItemCount);
                }
                if (sourceTss != null)
                {
                    using (var targetDbContext = Cal2Context.CreateInstance(this.TargetDbConnectString, targetDbIsSQLite))
                    {
                        foreach (var sourceTs in sourceTss)
                        {
                            SetProgressInfo("MODULE_LABPROFILES_LABSOLUTIONS", ++CurrntChildItemNum, CurrntChildItemCount);
                            // Only rows flagged as lab solutions are copied, though every row
                            // still advances the progress counter.
                            if (sourceTs.IsLabSolution)
                            {
                                int counts = targetDbContext.NewTestSolutions.Count(t => t.ID == sourceTs.ID);
                                if (counts == 0)
                                    targetDbContext.NewTestSolutions.Add(sourceTs);
                                else
                                    targetDbContext.Update(sourceTs.ID, sourceTs);
                            }
                        }
                        targetDbContext.SaveChanges();
                    }
                }
            }
            while (++pageIndex <= pageCount);
        }
        /// <summary>
        /// 同步系统提供的方案ID
        /// </summary>
        public void SyncTestSolutionSubScriptions()
        {
            // Paged upsert of solution subscriptions by ID. Unlike the two methods above, it
            // copies every row without a flag filter.
            int pageIndex = 1;
            int pageCount = 0;
            int pageSize = 1000;
            CurrntChildItemCount = CurrntChildItemNum = 0;
            int totalcount = 0;
            do
            {
                List<TestSolutionSubScription> sourceTss = null;
                using (var sourceDbContext = Cal2Context.CreateInstance(this.SourceDbConnectString, sourceDbIsSQLite))
                {
                    sourceTss = sourceDbContext.GetPagingData<TestSolutionSubScription, DateTime>(t => t.ID != null, t => t.CreateDate, pageIndex, pageSize, out totalcount);
                    pageCount = GetPageCount(totalcount, pageSize);
                    CurrntChildItemCount= totalcount;
                    SetProgressInfo("LANGS_SOFTWAREMODULES_TESTSOLUTIONS_SYSSOLUTIONS", CurrntChildItemNum, CurrntChildItemCount);
                }
                if (sourceTss != null)
                {
                    using (var targetDbContext = Cal2Context.CreateInstance(this.TargetDbConnectString, targetDbIsSQLite))
                    {
                        foreach (var sourceTs in sourceTss)
                        {
                            SetProgressInfo("LANGS_SOFTWAREMODULES_TESTSOLUTIONS_SYSSOLUTIONS", ++CurrntChildItemNum, CurrntChildItemCount);
                            int counts = targetDbContext.TestSolutionSubScriptions.Count(t => t.ID == sourceTs.ID);
                            if (counts == 0)
                                targetDbContext.TestSolutionSubScriptions.Add(sourceTs);
                            else
                                targetDbContext.Update(sourceTs.ID, sourceTs);
                        }
                        targetDbContext.SaveChanges();
                    }
                }
            }
            while (++pageIndex <= pageCount);
        }
        /// <summary>
        /// 同步试验设备
        /// </summary>
        public void SyncLabDevices()
        {
            // Paged upsert of lab devices by DeviceID, 100 rows per page. Each page is logged once
            // it has been saved.
            int pageIndex = 1;
            int pageCount = 0;
            int pageSize = 100;
            CurrntChildItemCount = CurrntChildItemNum = 0;
            int totalcount = 0;
            do
            {
                List<LabDevice> sourceDevices = null;
                using (var sourceDbContext = Cal2Context.CreateInstance(this.SourceDbConnectString, sourceDbIsSQLite))
                {
                    // Rows with a null DeviceID are not read.
                    sourceDevices = sourceDbContext.GetPagingData<LabDevice, DateTime>(t => t.DeviceID != null, t => t.CreateDate, pageIndex, pageSize, out totalcount);
                    pageCount = GetPageCount(totalcount, pageSize);
                    CurrntChildItemCount= totalcount;
                    SetProgressInfo("LANG_PROFILE_PRESSUREREFERENCE", CurrntChildItemNum, CurrntChildItemCount);
                }
                if (sourceDevices != null)
                {
                    using (var targetDbContext = Cal2Context.CreateInstance(this.TargetDbConnectString, targetDbIsSQLite))
                    {
                        foreach (var sourceLab in sourceDevices)
                        {
                            SetProgressInfo("LANG_PROFILE_PRESSUREREFERENCE", ++CurrntChildItemNum, CurrntChildItemCount);
                            int counts = targetDbContext.LabDevices.Count(t => t.DeviceID == sourceLab.DeviceID);
                            if (counts == 0)
                                targetDbContext.LabDevices.Add(sourceLab);
                            else
                            {
                                targetDbContext.Update(sourceLab.DeviceID, sourceLab);
                            }
                        }
                        targetDbContext.SaveChanges();
                    }

                    // This runs after the target context is disposed, once per non-null page. It
                    // passes the whole page of devices to the log helper, whether they were added
                    // or updated.
                    LabDeviceSystemLogHelper.AddSystemLog(sourceDevices, "", "LANG_SQLITEDB_IMPORT_DATAFILE", "");
                }
            }
            while (++pageIndex <= pageCount);
        }
        /// <summary>
        /// 同步试验设备检定记录
        /// </summary>
        public void SyncLabDeviceCalibrationRecords()
        {
            // Paged upsert of calibration records by CalibrationID, 10000 rows per page, which is
            // the largest page of the methods here.
            int pageIndex = 1;
            int pageCount = 0;
            int pageSize = 10000;
            CurrntChildItemCount = CurrntChildItemNum = 0;
            int totalcount = 0;
            do
            {
                List<LabDeviceCalibrationRecord> sourceDevices = null;
                using (var sourceDbContext = Cal2Context.CreateInstance(this.SourceDbConnectString, sourceDbIsSQLite))
                {
                    sourceDevices = sourceDbContext.GetPagingData<LabDeviceCalibrationRecord, DateTime>(t => t.CalibrationID != null, t => t.CreateDate, pageIndex, pageSize, out totalcount);
                    pageCount = GetPageCount(totalcount, pageSize);
                    CurrntChildItemCount= totalcount;
                    SetProgressInfo("LANG_MODULE_RDEVICE_CALIBRATIONRECORDHISTORY", CurrntChildItemNum, CurrntChildItemCount);
                }
                if (sourceDevices != null)
                {
                    using (var targetDbContext = Cal2Context.CreateInstance(this.TargetDbConnectString, targetDbIsSQLite))
                    {
                        foreach (var sourceLab in sourceDevices)
                        {
                            SetProgressInfo("LANG_MODULE_RDEVICE_CALIBRATIONRECORDHISTORY", ++CurrntChildItemNum, CurrntChildItemCount);
                            int counts = targetDbContext.LabDeviceCalibrationRecord.Count(t => t.CalibrationID == sourceLab.CalibrationID);
                            if (counts == 0)
                                targetDbContext.LabDeviceCalibrationRecord.Add(sourceLab);
                            else
                                targetDbContext.Update(sourceLab.CalibrationID, sourceLab);
                        }
                        targetDbContext.SaveChanges();
                    }
                }
            }
            while (++pageIndex <= pageCount);
        }
        /// <summary>
        /// 同步试验校准计划
        /// </summary>
        public void SyncLabDeviceSchedules()
        {
            // Copies schedules that are not closed, then replaces each copied schedule's detail
            // rows in the target with fresh copies of the source details.
            int pageIndex = 1;
            int pageCount = 0;
            int pageSize = 1000;
            CurrntChildItemCount = CurrntChildItemNum = 0;
            int totalcount = 0;
            do
            {
                List<LabDeviceSchedule> sourceDevices = null;
                using (var sourceDbContext = Cal2Context.CreateInstance(this.SourceDbConnectString, sourceDbIsSQLite))
                {
                    // CreateDate is ordered as DateTime? here. The predicate keeps schedules with
                    // a null Status and skips those whose Status equals the Close ID.
                    sourceDevices = sourceDbContext.GetPagingData<LabDeviceSchedule, DateTime?>(t => t.ScheduleID != null && (t.Status == null || t.Status != ScheduleStatus.Close.ID), t => t.CreateDate, pageIndex, pageSize, out totalcount);
                    pageCount = GetPageCount(totalcount, pageSize);
                    CurrntChildItemCount= totalcount;
                    SetProgressInfo("LANG_SOFTWAREMODULES_SERIALNUMBER_SCHEDULE", CurrntChildItemNum, CurrntChildItemCount);
                }
                if (sourceDevices != null)
                {
                    // Each schedule gets new source and target contexts and its own SaveChanges.
                    // This keeps each context's Local view limited to the detail rows of one
                    // schedule.
                    foreach (var sourceLab in sourceDevices)
                    {
                        SetProgressInfo("LANG_SOFTWAREMODULES_SERIALNUMBER_SCHEDULE", ++CurrntChildItemNum, CurrntChildItemCount);
                        using (var targetDbContext = Cal2Context.CreateInstance(this.TargetDbConnectString, targetDbIsSQLite))
                        using (var sourceDbContext = Cal2Context.CreateInstance(this.SourceDbConnectString, sourceDbIsSQLite))
                        {
                            // The status check here reads sourceLab.ScheduleStatus rather than
                            // Status. When it fails, nothing is changed, but SaveChanges still
                            // runs.
                            if (sourceLab.ScheduleStatus.ID != ScheduleStatus.Close.ID)
                            {
                                int counts = targetDbContext.LabDeviceSchedules.Count(t => t.ScheduleID == sourceLab.ScheduleID);
                                if (counts == 0)
                                    targetDbContext.LabDeviceSchedules.Add(sourceLab);
                                else
                                    targetDbContext.Update(sourceLab.ScheduleID, sourceLab);

                                // Loading the target details for this schedule fills Local with
                                // just those rows, since the context is new. RemoveRange therefore
                                // marks exactly this schedule's old details for deletion.
                                targetDbContext.LabDeviceScheduleDetails.Where(t => t.ScheduleID == sourceLab.ScheduleID).Load();
                                if (targetDbContext.LabDeviceScheduleDetails.Local != null)
                                {
                                    targetDbContext.LabDeviceScheduleDetails.RemoveRange(targetDbContext.LabDeviceScheduleDetails.Local);
                                }

                                // The source details are loaded the same way, into a fresh source
                                // context, so Local holds only this schedule's rows.
                                sourceDbContext.LabDeviceScheduleDetails.Where(t => t.ScheduleID == sourceLab.ScheduleID).Load();
                                if (sourceDbContext.LabDeviceScheduleDetails.Local != null)
                                {
                                    foreach (var item in sourceDbContext.LabDeviceScheduleDetails.Local)
                                    {

                                        // New detail objects are built instead of adding the
                                        // source instances. Only these six fields are carried
                                        // across to the target.
                                        targetDbContext.LabDeviceScheduleDetails.Add(new LabDeviceScheduleDetail()
                                        {
                                            ScheduleID = item.ScheduleID,
                                            DeviceID = item.DeviceID,
                                            CalDateSnap = item.CalDateSnap,
                                            DueDateSnap = item.DueDateSnap,
                                            CalFinishDate = item.CalFinishDate,
                                            CalFinishStatus = item.CalFinishStatus
                                        });
                                    }
                                }
                            }
                            // The deletion of the old details, the added copies and the schedule
                            // upsert are committed together in this one call.
                            targetDbContext.SaveChanges();
                        }
                    }
                }
            }
            while (++pageIndex <= pageCount);
        }

        #endregion
    }
}
