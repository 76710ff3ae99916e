/*
 * Copies calibration certificates, calibration data, system logs, calibration tasks and
 * uncertainty records from a source database to a target database, one page of 500 rows at a time.
 * Each page is read in a short-lived source context and then written through a separate target
 * context, which is saved once per page. A row whose key already exists in the target is skipped,
 * unless isInterralMode is true; then it is passed to the target context's Update together with
 * its ID. Most entity types go through the generic MigrateData, which receives the query, order
 * key, ID getter and existence test as delegates. Certificates use their own loop because each
 * certificate is paired with the calibration data row that shares its DataID.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Configurations;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.DomainModel.Uncertainty.Models;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Cal2.Wpf.Business.DataSync
{
    public partial class ACalDataSyncTool : Cal2.Windows.Mvvm.SimpleViewModel
    {

        /// <summary>
        /// 从源数据库迁移定标数据+模板数据+定标数据到目标数据库中(校准模板迁移)
        /// </summary>
        public void SyncCertificateData(bool isInterralMode = false)
        {
            // page is 1-based. pageCount starts at 0, so the do-while runs once and then continues
            // only while page stays within the count computed from the source. For example, if
            // GetPageCount returns 3, pages 1, 2 and 3 are processed.
            int page = 1;
            int pageCount = 0;
            int pageSize = 500;

            // Both progress counters are reset, so each migration reports progress from zero
            // regardless of what ran before it.
            CurrntChildItemCount = CurrntChildItemNum = 0;

            //按分页迁移
            do
            {
                List<CalibrationData> calDatas = null;
                List<CertificateData> calCerts = null;

                //获取源数据库的定标单ID总集合
                var allCertIds = CalibrationDataQueryHelper
                    .GetCalibrationDataQueryByConnectString(this.SourceDbConnectString, this.sourceDbIsSQLite)
                    .GetIds(this.SourceDbConnectString, this.sourceDbIsSQLite, this.isDateRange, this.migrationStartDate, this.migrationEndDate, this.migrationUUTTypeIDs, isMigrationAllUUTTypes, true);

                using (Cal2Context ctxSource = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
                {
                    // The ID list is queried again on every pass of the loop, and paging is a
                    // Skip/Take over that list. With pageSize 500, page 2 skips the first 500 IDs
                    // and takes the next 500.
                    var srcTotal = allCertIds.Count();
                    //获取当前页的数据
                    var dataids = allCertIds.Skip((page - 1) * pageSize).Take(pageSize).ToList();
                    // On a page past the end of the list, dataids is empty, so both lists stay
                    // null and the target step below is skipped.
                    if (dataids != null && dataids.Count > 0)
                    {
                        // Certificates and calibration data are both selected by the same page of
                        // DataIDs, which lets each certificate be matched to its data in memory
                        // later.
                        calCerts = ctxSource.Certificates.Where(t => dataids.Contains(t.DataID)).ToList();
                        calDatas = ctxSource.CalibrationDatas.Where(t => dataids.Contains(t.DataID)).ToList();
                    }
                    // pageCount is recomputed on every pass from the current total, so the loop's
                    // end follows the latest count.
                    pageCount = GetPageCount(srcTotal, pageSize);

                    //修改进度条信息
                    CurrntChildItemCount = srcTotal;
                    SetProgressInfo("LANG_MODULE_CERTIFICATE_CERTRECORDINFORMATION", CurrntChildItemNum, CurrntChildItemCount);
                }

                // Both lists are non-null only when the page contained IDs.
                if (calCerts != null && calDatas != null)
                {
                    using (Cal2Context ctxTarget = Cal2Context.CreateInstance(TargetDbConnectString, targetDbIsSQLite))
                    {
                        //插入计算数据，如果
                        foreach (var sourceTs in calCerts)
                        {
                            // count is reused for two separate existence checks: first the
                            // calibration data, then the certificate.
                            int count;
                            //计数推进长度条
                            SetProgressInfo("LANG_MODULE_CERTIFICATE_CERTRECORDINFORMATION", ++CurrntChildItemNum, CurrntChildItemCount);

                            // The matching calibration data is looked up in the page's in-memory
                            // list by DataID. If several rows share that DataID, the first one is
                            // used.
                            var calData = calDatas.FirstOrDefault(t => t.DataID == sourceTs.DataID);

                            // Count runs against the target database. It therefore sees rows saved
                            // by earlier pages, but not rows added earlier in this loop, which
                            // remain pending until SaveChanges.
                            count = ctxTarget.CalibrationDatas.Count(t => t.DataID == sourceTs.DataID);
                            if (count == 0)
                            {
                                ctxTarget.CalibrationDatas.Add(calData);
                            }
                            else
                            {
                                // Outside isInterralMode, an existing target row is left
                                // unchanged. Inside it, the source row is handed to Update keyed
                                // by DataID.
                                if (isInterralMode)
                                {
                                    ctxTarget.Update(calData.DataID, calData);
                                }
                            }



                            // The certificate's existence is checked by CertID, independently of
                            // whether its calibration data was inserted, updated or skipped.
                            count = ctxTarget.Certificates.Count(t => t.CertID == sourceTs.CertID);
                            if (count == 0)
                            {
                                ctxTarget.Certificates.Add(sourceTs);
                            }
                            else
                            {
                                if (isInterralMode)
                                {
                                    ctxTarget.Update(sourceTs.CertID, sourceTs);
                                }
                            }
                        }
                        // One SaveChanges per page commits every insert and update made in this
                        // page together.
                        ctxTarget.SaveChanges();
                    }
                    // A system log entry is written for every certificate ID in the page,
                    // including certificates that already existed and were skipped.
                    CertificateFileHelper.AddSystemLog(calCerts.Select(t => t.CertID), "LANG_SQLITEDB_IMPORT_DATAFILE");
                }

            } while (++page <= pageCount);
        }


        /// <summary> 迁移系统日志
        /// 
        /// </summary>
        public void SynSystemLogs(bool isInterralMode = false)
        {
            int pageSize = 500;
            // System logs are paged in CreateDate order, and a log counts as already present in
            // the target when a row with the same ID exists there.
            this.MigrateData<SystemLog, DateTime?>(
               //获取源数据
               ctxSource =>
               {
                   // Rows with a null ID are excluded, because ID is both the existence key and
                   // the value passed to Update.
                   IQueryable<SystemLog> queryable = ctxSource.SystemLogs.Where(t => t.ID != null);
                   if (this.isDateRange)
                   {
                       // The date filter is half-open: a row created exactly at migrationEndDate
                       // is excluded, while one created exactly at migrationStartDate is included.
                       queryable = queryable.Where(t => t.CreateDate >= migrationStartDate && t.CreateDate < migrationEndDate);
                   }
                   return queryable;
               },
               //获取排序表达式
               t => t.CreateDate,
               //获取原ID的方法委托
               t => t.ID,
               //获取判断目标是否源Id数据存在的表达式
               task => t => t.ID == task.ID,
               //分页大小
                pageSize,
               //子进度项资源名
               subItemResxName: "MODULE_SYSTEM_SYSTEMLOG",
               //是否迁移到源数据库
               isInterralMode: isInterralMode
               );
        }
        /// <summary>
        /// 从源数据库迁移测试任务数据到目标数据库中(校准任务数据迁移)
        /// </summary>
        public void SyncCalibrationTasks(bool isInterralMode = false)
        {
            int pageSize = 500;
            // Calibration tasks are paged by CreateDate and matched in the target by TaskID.
            this.MigrateData<CalibrationTaskData, DateTime?>(
               //获取源数据
               ctxSource =>
               {
                   IQueryable<CalibrationTaskData> queryable = ctxSource.CalTaskDatas.Where(t => t.TaskID != null);
                   //添加过滤时间筛选
                   if (this.isDateRange)
                   {
                       queryable = queryable.Where(t => t.CreateDate >= migrationStartDate && t.CreateDate < migrationEndDate);
                   }
                   //添加过滤UUT类型筛选
                   if (!this.isMigrationAllUUTTypes && this.migrationUUTTypeIDs != null && this.migrationUUTTypeIDs.Count > 0)
                   {
                       // The UUT type filter applies only when "all types" is off and the list is
                       // non-empty; an empty or null list means no type filtering. UUTTypeID is
                       // cast to int so it can be compared with the integer list.
                       queryable = queryable.Where(t => this.migrationUUTTypeIDs.Contains((int)t.UUTTypeID));
                   }
                   return queryable;
               },
               //获取排序表达式
               t => t.CreateDate,
               //获取原ID的方法委托
               t => t.TaskID,
               //获取判断目标是否源Id数据存在的表达式
               task => t => t.TaskID == task.TaskID,
               //分页大小
                pageSize,
               //子进度项资源名
               subItemResxName: "LANG_SOFTWAREMODULES_SERIALNUMBER_CALIBRATIONTASK",
               //是否迁移到源数据库
               isInterralMode: isInterralMode
               );
        }

        /// <summary>
        /// 迁移源数据到目标数据
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <typeparam name="TOrderKey"></typeparam>
        public void MigrateData<TSource, TOrderKey>(
           Func<Cal2Context, IQueryable<TSource>> getQueryFunc,
           System.Linq.Expressions.Expression<Func<TSource, TOrderKey>> orderExpr,
           Func<TSource, string> getSourceIDFunc,
           Func<TSource, System.Linq.Expressions.Expression<Func<TSource, bool>>> isExistSourceFunc,
           int pageSize, string subItemResxName,
           bool isInterralMode = false)
            where TSource : class
        {
            // MigrateData has the same paging and progress pattern as SyncCertificateData. The
            // caller supplies the source query, the sort key used for stable paging, the ID passed
            // to Update, and a factory that builds a per-row existence predicate.
            int page = 1;
            int pageCount = 0;
            CurrntChildItemCount = CurrntChildItemNum = 0;

            //按分页迁移
            do
            {
                List<TSource> listSource = null;
                using (Cal2Context ctxSource = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
                {
                    //构造获取源数据
                    var queryable = getQueryFunc(ctxSource);
                    int totalCount = 0;
                    // TurnToPage returns the requested page of the ordered query and reports the
                    // unpaged total through totalCount, which drives both pageCount and the
                    // progress bar.
                    var destQueryable = queryable.TurnToPage(orderExpr, page, pageSize, true, out totalCount);
                    // AsNoTracking keeps the loaded entities out of the source context. They can
                    // then be attached to the target context after the source context is disposed.
                    listSource = destQueryable == null ? null : destQueryable.AsNoTracking().ToList();
                    //迁移分类类别
                    pageCount = GetPageCount(totalCount, pageSize);

                    //修改进度条信息
                    CurrntChildItemCount = totalCount;
                    SetProgressInfo(subItemResxName, CurrntChildItemNum, CurrntChildItemCount);
                }


                // If TurnToPage returned no query, nothing is written for this pass, but the loop
                // still continues while page is within pageCount.
                if (listSource != null)
                {
                    using (Cal2Context ctxTarget = Cal2Context.CreateInstance(TargetDbConnectString, targetDbIsSQLite))
                    {
                        foreach (var source in listSource)
                        {
                            //计数推进长度条
                            SetProgressInfo("", ++CurrntChildItemNum, CurrntChildItemCount);

                            // isExistSourceFunc builds an expression for this specific row, so the
                            // existence check runs as a Count query on the target table rather
                            // than in memory.
                            int count = ctxTarget.Set<TSource>().Count(isExistSourceFunc(source));

                            if (count == 0)
                            {
                                ctxTarget.Set<TSource>().Add(source);
                            }
                            else
                            {
                                if (isInterralMode)
                                {
                                    // getSourceIDFunc supplies the key Update uses to locate the
                                    // existing target row. It is only called for rows that already
                                    // exist and only when isInterralMode is true.
                                    ctxTarget.Update(getSourceIDFunc(source), source);
                                }
                            }
                        }
                        // Saved once per page; entities added in the loop are written together
                        // here.
                        ctxTarget.SaveChanges();
                    }
                }

            } while (++page <= pageCount);
        }


        /// <summary>
        /// 迁移源数据库的不确定度评估数据到目标数据库中
        /// </summary>
        public void SyncUncertaintyRecord()
        {
            int pageSize = 500;
            // CurrentItem is set to the localized uncertainty heading before migration, so
            // progress appears under that heading. The three uncertainty methods that follow do
            // the same.
            CurrentItem = LanguageHelper.Instance.GetString("MODULE_CLASS_UNCERTAINTY");
            // isInterralMode is not passed, so it defaults to false: uncertainty records already
            // in the target are never updated, only missing ones are inserted.
            this.MigrateData<UncertaintyAccessData, DateTime?>(
               //获取源数据
               ctxSource =>
               {
                   // Records with a null or empty ID are excluded, since ID is the key used to
                   // find an existing target row.
                   var queryable = ctxSource.UncertaintyAccessDatas.Where(t => !String.IsNullOrEmpty(t.ID));
                   if (this.isDateRange)
                   {
                       queryable = queryable.Where(t => t.CreateDate >= migrationStartDate && t.CreateDate < migrationEndDate);
                   }
                   if (!this.isMigrationAllUUTTypes && this.migrationUUTTypeIDs != null && this.migrationUUTTypeIDs.Count > 0)
                   {
                       queryable = queryable.Where(t => this.migrationUUTTypeIDs.Contains((int)t.UUTTypeID));
                   }
                   return queryable;
               },
               //获取排序表达式
               t => t.CreateDate,
               //获取原ID的方法委托
               t => t.ID,
               //获取判断目标是否源Id数据存在的表达式
               record => t => t.ID == record.ID,
               //分页大小
                pageSize,
               //子进度项资源名
               subItemResxName: "LANG_MODULE_UNCERTAINTYCENTER_DATA_EVALUATIONCONFIG"
               );
        }

        /// <summary>
        /// 迁移源数据库的不确定模型数据到目标数据库中
        /// </summary>
        public void SyncUncertaintyModel()
        {
            int pageSize = 500;
            CurrentItem = LanguageHelper.Instance.GetString("MODULE_CLASS_UNCERTAINTY");
            this.MigrateData<UncertaintyModel, DateTime?>(
               //获取源数据
               ctxSource =>
               {
                   // Uncertainty models use the same date and UUT type filters. UUTTypeID is
                   // compared without a cast.
                   IQueryable<UncertaintyModel> queryable = ctxSource.UncertaintyModels.Where(t => !String.IsNullOrEmpty(t.ID));
                   if (this.isDateRange)
                   {
                       queryable = queryable.Where(t => t.CreateDate >= migrationStartDate && t.CreateDate < migrationEndDate);
                   }
                   if (!this.isMigrationAllUUTTypes && this.migrationUUTTypeIDs != null && this.migrationUUTTypeIDs.Count > 0)
                   {
                       queryable = queryable.Where(t => this.migrationUUTTypeIDs.Contains(t.UUTTypeID));
                   }
                   return queryable;
               },
               //获取排序表达式
               t => t.CreateDate,
               //获取原ID的方法委托
               t => t.ID,
               //获取判断目标是否源Id数据存在的表达式
               task => t => t.ID == task.ID,
               //分页大小
                pageSize,
               //子进度项资源名
               subItemResxName: "MODULE_UNCERTAINTY_MODEL"
               );
        }

        /// <summary>
        /// 迁移源数据库的不确定度分量数据到目标数据库中
        /// </summary>
        public void SyncUncertaintyComponent()
        {
            int pageSize = 500;
            CurrentItem = LanguageHelper.Instance.GetString("MODULE_CLASS_UNCERTAINTY");
            this.MigrateData<UncertaintyComponent, DateTime?>(
               //获取源数据
               ctxSource =>
               {
                   IQueryable<UncertaintyComponent> queryable = ctxSource.UncertaintyComponents.Where(t => !String.IsNullOrEmpty(t.ID));
                   if (this.isDateRange)
                   {
                       queryable = queryable.Where(t => t.CreateDate >= migrationStartDate && t.CreateDate < migrationEndDate);
                   }
                   if (!this.isMigrationAllUUTTypes && this.migrationUUTTypeIDs != null && this.migrationUUTTypeIDs.Count > 0)
                   {
                       List<int> uutClasses = new List<int>();
                       // Components are filtered by classification rather than by type. A selected
                       // type ID strictly between 100000 and 200000 selects classification 100,
                       // and one from 200000 up to but not including 300000 selects 200. For
                       // example, type IDs {100005, 250000} give {100, 200}.
                       if (this.migrationUUTTypeIDs.Any(t => t > 100000 && t < 200000))
                           uutClasses.Add(100);
                       if (this.migrationUUTTypeIDs.Any(t => t >= 200000 && t < 300000))
                           uutClasses.Add(200);
                       // If none of the selected type IDs falls in either range, uutClasses is
                       // empty and no components are migrated.
                       queryable = queryable.Where(t => uutClasses.Contains(t.UUTClassificationID));
                   }
                   return queryable;
               },
               //获取排序表达式
               t => t.CreateDate,
               //获取原ID的方法委托
               t => t.ID,
               //获取判断目标是否源Id数据存在的表达式
               component => t => t.ID == component.ID,
               //分页大小
                pageSize,
               //子进度项资源名
               subItemResxName: "MODULE_UNCERTAINTY_COMPONENT"
               );
        }

        /// <summary>
        /// 迁移源数据库的自动评估配置数据到目标数据库中
        /// </summary>
        public void SyncUncertaintyAutoConfiguration()
        {
            int pageSize = 500;
            CurrentItem = LanguageHelper.Instance.GetString("MODULE_CLASS_UNCERTAINTY");
            // Auto-evaluation configurations are matched in the target by ID. Like the other
            // uncertainty data, they are inserted only when missing.
            this.MigrateData<UncertaintyConfiguration, DateTime?>(
               //获取源数据
               ctxSource =>
               {
                   IQueryable<UncertaintyConfiguration> queryable = ctxSource.UncertaintyConfigurations.Where(t => !String.IsNullOrEmpty(t.ID));
                   if (this.isDateRange)
                   {
                       queryable = queryable.Where(t => t.CreateDate >= migrationStartDate && t.CreateDate < migrationEndDate);
                   }
                   if (!this.isMigrationAllUUTTypes && this.migrationUUTTypeIDs != null && this.migrationUUTTypeIDs.Count > 0)
                   {
                       // Here UUTTypeID is compared directly with the selected type list, without
                       // mapping it to a classification.
                       queryable = queryable.Where(t => this.migrationUUTTypeIDs.Contains(t.UUTTypeID));
                   }
                   return queryable;
               },
               //获取排序表达式
               t => t.CreateDate,
               //获取原ID的方法委托
               t => t.ID,
               //获取判断目标是否源Id数据存在的表达式
               component => t => t.ID == component.ID,
               //分页大小
                pageSize,
               //子进度项资源名
               subItemResxName: "MODULE_UNCERTAINTY_CONFIGURATION"
               );
        }


    }
}
