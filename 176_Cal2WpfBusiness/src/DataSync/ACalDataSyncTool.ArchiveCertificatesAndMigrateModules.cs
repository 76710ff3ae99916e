/*
 * Moves archived records from a source database to a target database page by page, and imports a
 * module's data from a standalone database file the user picks. Each archive page is read from the
 * source and copied into the target inside one transaction. Only after that commit are the same
 * rows deleted from the source with raw IN statements in a second transaction, so a failure
 * between the two steps leaves rows in both databases rather than in neither.
 * ArchiveCertificateData handles certificates together with their calibration data, while
 * ArchiveData does the same for any entity type through caller-supplied queries, existence checks,
 * key lookups and delete SQL. The Migrate methods run fixed sequences of Sync steps per module,
 * and the static import method opens, unzips and version-matches the chosen file before handing it
 * to a progress dialog.
 */
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Configurations;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.DomainModel.Uncertainty.Models;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows;

namespace Cal2.Wpf.Business.DataSync
{
    public partial class ACalDataSyncTool : SimpleViewModel
    {
        //更改表结构需要更改代码：MigrateDUT/SyncLabDevices

        #region 归档证书数据

        /// <summary>
        /// 归档证书相关数据
        ///                             表                          分页
        ///              CalibrationTaskData-> CertificateData -> CalibrationData
        ///              {ByDateUUTType} {ByDateLabDevice}  |  CertID -> DataID {ByDateTemp}
        /// </summary>
        public bool ArchiveCertificateData(bool isInterralMode)
        {
            // Pages are 1-based. The do-while runs the first page before pageCount is known, then
            // continues while the incremented page number stays within pageCount.
            int currentPageNumber = 1;
            int pageCount = 0;

            // With 600 matching IDs the pages cover IDs 1–250, 251–500 and 501–600.
            int tResultCount = 250;

            // Both progress counters are reset so the bar counts only this pass. The count is set
            // to the total ID count on every page, while the number keeps growing across all
            // pages.
            CurrntChildItemCount = CurrntChildItemNum = 0;

            //获取符合条件的证书ID
            var lsCertIDs = CalibrationDataQueryHelper.GetCalibrationDataQueryByConnectString(SourceDbConnectString,
                  sourceDbIsSQLite).GetIds(SourceDbConnectString,
                  sourceDbIsSQLite, isDateRange,
                  migrationStartDate, migrationEndDate,
                  migrationUUTTypeIDs, isMigrationAllUUTTypes, true);



            // Exceptions not caught by the inner transaction blocks, such as a failure while
            // reading a page from the source, are logged here and reported as false.
            try
            {
                //每个分页对应的 证书ID 和 单条校准ID
                List<string> lsStrIDs = new List<string>();
                // These two lists hold the quoted certificate and calibration IDs of the current
                // page that are still due for deletion from the source. IDs are removed from them
                // when a target row is kept, and both lists are cleared after each page's delete
                // step.
                List<string> lsDataIDs = new List<string>();

                // These are declared outside the using block so the save step can read the page's
                // rows after the source context is disposed. While no page has loaded rows they
                // stay null, and the save and delete steps are skipped.
                List<CalibrationData> lsCalDatas = null;
                List<CertificateData> lsCerts = null;

                do
                {
                    #region 获取本次分页数据

                    using (var db = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
                    {
                        // The total count and the page slice both come from lsCertIDs. Its values
                        // are matched against DataID on both Certificates and CalibrationDatas
                        // below.
                        int recordCount = lsCertIDs.Count();

                        // Page 3 at 250 per page skips 500 IDs and takes up to the next 250.
                        List<string> dataids = lsCertIDs.Skip((currentPageNumber - 1) * tResultCount).Take(tResultCount).ToList();
                        // pageCount is recomputed on every page. With zero IDs it is 0, so the
                        // loop ends after its first pass.
                        pageCount = GetPageCount(recordCount, tResultCount);
                        CurrntChildItemCount = recordCount;
                        if (dataids != null && dataids.Count > 0)
                        {
                            // 聚合查询
                            lsCerts = db.Certificates.Where(t => dataids.Contains(t.DataID)).AsNoTracking().ToList();
                            lsCalDatas = db.CalibrationDatas.Where(t => dataids.Contains(t.DataID)).AsNoTracking().ToList();

                            #region 把 本页 数据 保存到 字符串数组（ 证书ID数组【加''包住】 和 单条校准数据ID数组【加''包住】）

                            List<string> pageCertIDs = new List<string>();
                            List<string> pageDataIDs = new List<string>();
                            // All with a lambda that returns true serves only to visit every
                            // certificate. Each ID is wrapped in single quotes with embedded
                            // quotes doubled (a'b becomes 'a''b'), so it can sit in the SQL IN
                            // list as a string literal.
                            lsCerts.All(t =>
                            {
                                pageCertIDs.Add("'" + t.CertID?.Replace("'", "''") + "'");
                                return true;
                            });
                            // DataIDs are taken from the certificates rather than from lsCalDatas.
                            // Only calibration rows that have a certificate on this page are
                            // queued for deletion.
                            lsCerts.All(t =>
                            {
                                pageDataIDs.Add("'" + t.DataID?.Replace("'", "''") + "'");
                                return true;
                            });
                            // Each list entry holds one quoted ID of the page, and the delete step
                            // below joins them so it runs one IN statement per page.
                            lsStrIDs.AddRange(pageCertIDs);
                            lsDataIDs.AddRange(pageDataIDs);
                            #endregion
                        }
                    }
                    #endregion

                    // 1. 获取 = 本次分页数据 调用相关校准方法 校准数据 和 证书数据
                    // 2. 保存到 数据中心 
                    // 3. 清除 = 本次分页数据
                    if (lsCerts?.Count > 0)
                    {
                        // 保存到数据中心
                        #region 保存到数据中心（仅当前分页数据）
                        using (var db = Cal2Context.CreateInstance(TargetDbConnectString, targetDbIsSQLite))
                        using (var trans = db.Database.BeginTransaction())
                        {
                            // Every certificate of the page is written inside this one
                            // transaction. Any failure rolls back the whole page and ends the
                            // archive with false before anything on that page is deleted from the
                            // source.
                            try
                            {
                                //逐个加入（需要向 执行语句->分配内存， 必然 比 linq 直接执行 查询 慢，所以最好筛选好）
                                foreach (var cert in lsCerts)
                                {
                                    string subItemResxKey = "";
                                    CurrntChildItemNum += 1;
                                    SetProgressInfo(subItemResxKey, CurrntChildItemNum, CurrntChildItemCount);
                                    // The calibration row is matched by DataID among the rows
                                    // already loaded for this page.
                                    var caldata = lsCalDatas.FirstOrDefault(t => t.DataID == cert.DataID);
                                    // Existence is checked with one COUNT query against the target
                                    // for each certificate.
                                    var isExist = db.CalibrationDatas.Count(t => t.DataID == cert.DataID);
                                    if (isExist == 0)
                                    {
                                        db.CalibrationDatas.Add(caldata);
                                    }
                                    else
                                    {
                                        // For a row that already exists, internal mode overwrites
                                        // the target copy with the source values. Otherwise the
                                        // target copy is kept, and the ID leaves the delete list
                                        // so the source row is kept as well.
                                        if (isInterralMode)
                                        {
                                            db.Update<CalibrationData>(caldata.DataID, caldata);
                                        }
                                        else
                                        {
                                            // Remove must be given the exact quoted and escaped
                                            // form that was added above, and it drops only the
                                            // first matching entry.
                                            lsDataIDs.Remove("'" + cert.DataID?.Replace("'", "''") + "'");
                                        }
                                    }
                                    var isExistCert = db.Certificates.Count(t => t.CertID == cert.CertID);
                                    if (isExistCert == 0)
                                    {
                                        db.Certificates.Add(cert);
                                    }
                                    else
                                    {
                                        // Certificates follow the same rule as calibration rows:
                                        // in internal mode they are overwritten, otherwise both
                                        // copies are kept.
                                        if (isInterralMode)
                                        {
                                            db.Update<CertificateData>(cert.CertID, cert);
                                        }
                                        else
                                        {
                                            lsStrIDs.Remove("'" + cert.CertID?.Replace("'", "''") + "'");
                                        }
                                    }
                                }
                                // SaveChanges sends the added and updated rows. The commit makes
                                // the page durable in the target before the source delete begins.
                                db.SaveChanges();
                                trans.Commit();
                            }
                            catch (System.Exception ex)
                            {
                                trans.Rollback();
                                Cal2Logger.Instance.Exception(ex);
                                return false;
                            }
                        }
                        #endregion

                        // 从 旧数据中心 删除刚刚保存的数据
                        #region 删除证书关联数据（从源数据中心删除）

                        using (var db = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
                        {
                            // One statement may list up to 250 IDs, so the command timeout is
                            // raised to 300 seconds.
                            db.Database.CommandTimeout = 300;

                            // 保存 - 写入数据库
                            using (var trans = db.Database.BeginTransaction())
                            {
                                try
                                {
                                    // The conditional yields one joined string when the list has
                                    // entries and none when it is empty, so an empty IN () is
                                    // never issued. For example, three IDs give DELETE FROM
                                    // CalibrationData where DataID IN ('a','b','c').
                                    foreach (string dids in lsDataIDs.Count > 0 ? new[] { string.Join(",", lsDataIDs) } : new string[0])
                                    {
                                        var sql = string.Format("DELETE FROM CalibrationData where DataID IN ({0})", dids);
                                        // DoNotEnsureTransaction runs the raw command on the
                                        // transaction begun above instead of wrapping it in a new
                                        // one, so the commit or rollback covers both deletes.
                                        var resulta = db.Database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, sql);
                                        var resultb = db.SaveChanges();
                                    }
                                    // Certificates are deleted after their calibration data, in
                                    // the same transaction.
                                    foreach (string certids in lsStrIDs.Count > 0 ? new[] { string.Join(",", lsStrIDs) } : new string[0])
                                    {
                                        var sql = string.Format("DELETE FROM CertificateData where CertID IN ({0})", certids);
                                        var resulta = db.Database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, sql);
                                        var resultb = db.SaveChanges();
                                    }
                                    trans.Commit();
                                }
                                catch (Exception ex)
                                {
                                    // A failed delete rolls back both statements. The page is
                                    // already committed in the target, so its rows then exist in
                                    // both databases and the method returns false.
                                    trans.Rollback();
                                    Cal2Logger.Instance.Exception(ex);
                                    return false;
                                }
                            }
                        }
                        // Clearing the lists keeps the next page's delete from repeating this
                        // page's IDs.
                        lsDataIDs?.Clear();
                        lsStrIDs?.Clear();
                        #endregion
                    }
                }
                while (++currentPageNumber <= pageCount);
                // Reached only after every page has been copied and deleted without error.
                return true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }
        #endregion

        #region 通用归档数据核心函数
        /// <summary>
        /// 通用归档数据核心函数
        /// </summary>
        /// <typeparam name="TOrderKey">排序字段类型</typeparam>
        /// <param name="getQueryIDsFunc">用于获取符合条件的数据ID</param>
        /// <param name="getQueryFunc">分页数据ID 作为 参数 在 特定上下文 调用， 查询 符合条件的 指定类型</param>
        /// <param name="orderExpr">排序表达式</param>
        /// <param name="getDeletingSqlFunc">在导出数据后从源数据中心删除数据的SQL</param>
        /// <param name="idExpr">数据主键字段表达式（TSource为筛选的类型）</param>
        /// <param name="getSourceIDFunc">获取数据主键值，用于更新目标数据中心已存在的数据</param>
        /// <param name="isExistSourceFunc">用于判断当前导出数据在目标数据中心是否已存在</param>
        /// <param name="pageSize">每页数据条数</param>
        /// <param name="isInterralMode">是否内部模式</param>
        /// <returns></returns>
        public bool ArchiveData<TSource, TOrderKey>(
            Func<Cal2Context, IQueryable<string>> getQueryIDsFunc,
            Func<Cal2Context, IEnumerable<string>, IQueryable<TSource>> getQueryFunc,
            Expression<Func<TSource, TOrderKey>> orderExpr,
            Func<List<TSource>, string> getDeletingSqlFunc,
            Expression<Func<TSource, string>> idExpr,
            Func<TSource, string> getSourceIDFunc,
            Func<TSource, Expression<Func<TSource, bool>>> isExistSourceFunc,
            int pageSize,
            bool isInterralMode) where TSource : class
        {
            int currentPageNumber = 1;
            int pageCount = 0;
            CurrntChildItemNum = CurrntChildItemCount = 0;
            // The ID list is materialized once before paging. Every page therefore slices the same
            // fixed list, even though rows are deleted from the source as each page completes.
            List<string> idLst = new List<string>();
            using (var db = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
            {
                idLst = getQueryIDsFunc(db).ToList();
            }
            try
            {
                List<TSource> datas = null;
                string sqlString = string.Empty;
                do
                {
                    #region 1. 获取本次分页数据
                    // A fresh source context is opened for each page and disposed before the
                    // target is written.
                    using (var db = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
                    {
                        int recordCount = 0;
                        recordCount = idLst.Count();
                        // The page slice works like ArchiveCertificateData: page 2 at 100 per page
                        // skips 100 IDs and takes up to 100.
                        var ids = idLst.Skip((currentPageNumber - 1) * pageSize).Take(pageSize);
                        // A null query yields null data, and that page writes nothing to the
                        // target.
                        datas = getQueryFunc(db, ids)?.AsNoTracking().ToList();
                        pageCount = GetPageCount(recordCount, pageSize);
                        CurrntChildItemCount = recordCount;
                    }
                    #endregion

                    // 保存到数据中心
                    #region 保存到数据中心（仅当前分页数据）
                    using (var db = Cal2Context.CreateInstance(TargetDbConnectString, targetDbIsSQLite))
                    using (var trans = db.Database.BeginTransaction())
                    {
                        try
                        {
                            // A page with no rows skips the save and the commit. The transaction
                            // is then disposed with no changes.
                            if (datas?.Count > 0)
                            {
                                // The delete SQL is built from the whole page before the existence
                                // checks. Every row of the page is therefore removed from the
                                // source, whether it was added to the target or updated there.
                                sqlString = getDeletingSqlFunc(datas);
                                //逐个加入（需要向 执行语句->分配内存， 必然 比 linq 直接执行 查询 慢，所以最好筛选好）
                                foreach (var d in datas)
                                {
                                    string subItemResxKey = "";
                                    CurrntChildItemNum += 1;
                                    SetProgressInfo(subItemResxKey, CurrntChildItemNum, CurrntChildItemCount);
                                    // isExistSourceFunc builds a predicate for this row, and the
                                    // target set is counted against it. A row found there is
                                    // always overwritten through Update, keyed by the value from
                                    // getSourceIDFunc.
                                    var isExist = db.Set<TSource>().Count(isExistSourceFunc(d));
                                    if (isExist == 0)
                                    {
                                        db.Set<TSource>().Add(d);
                                    }
                                    else
                                    {
                                        db.Update<TSource>(getSourceIDFunc(d), d);
                                    }
                                }
                                // Saving and committing the target before the delete below means a
                                // later failure leaves the page in both databases.
                                var resultb = db.SaveChanges();
                                trans.Commit();
                            }
                        }
                        catch (System.Exception ex)
                        {
                            trans.Rollback();
                            Cal2Logger.Instance.Exception(ex);
                            return false;
                        }
                    }
                    #endregion

                    // 从 旧数据中心 删除刚刚保存的数据
                    #region 删除证书关联数据（从源数据中心删除）
                    if (!string.IsNullOrEmpty(sqlString))
                    {
                        // The delete runs in its own source transaction, and only once delete SQL
                        // has been built.
                        using (var db = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
                        {
                            // 保存 - 写入数据库
                            using (var trans = db.Database.BeginTransaction())
                            {
                                try
                                {
                                    // The caller's SQL runs unchanged on the transaction begun
                                    // above.
                                    var resulta = db.Database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, sqlString);
                                    var resultb = db.SaveChanges();
                                    trans.Commit();
                                }
                                catch (Exception ex)
                                {
                                    trans.Rollback();
                                    Cal2Logger.Instance.Exception(ex);
                                    return false;
                                }
                            }
                        }
                    }
                    #endregion
                }
                while (++currentPageNumber <= pageCount);
                // True means every page was saved to the target and its delete SQL, if any, was
                // committed.
                return true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }
        #endregion

        #region 应用移库
        /// <summary>
        /// 应用移库（从其他数据库文件获取数据，导入到当前数据库）
        /// </summary>
        /// <param name="moduleID">模块ID</param>
        /// <param name="window">进度窗口的父窗口</param>
        /// <param name="filter">打开文件对话框的筛选条件</param>
        public static void MigrateByACalModuleIDAndShowProgressView(string moduleID,
            Window window, string filter = "ACal Data File|*.aedf")
        {
            // Set from the opened file, or to the current version after a successful upgrade. The
            // import goes ahead only if it matches the current version.
            int importingDbVersion;

            System.Windows.Forms.OpenFileDialog dlgopen = new System.Windows.Forms.OpenFileDialog();

            dlgopen.Filter = filter;
            // Cancelling the dialog or failing to load the server info ends the import without a
            // message.
            if (dlgopen.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
            if (!ServerInfoDAO.GetServerInfo()) return;
            // By default the chosen file itself is used as the standalone database. For a zip
            // archive, the extracted file replaces this path below.
            string importDBFilePath = Cal2Context.GetStandaloneConnectionString(dlgopen.FileName);
            string dbFileUnZipPathFolder = string.Empty;

            if (Cal2.Util.ZipHelper.IsZip(dlgopen.FileName))
            {
                // The temp folder is deleted and recreated so no files from an earlier extraction
                // remain.
                if (Directory.Exists(Cal2FileSystem.Instance.DBTempDeCompressFolder))
                {
                    Directory.Delete(Cal2FileSystem.Instance.DBTempDeCompressFolder, true);
                }
                Directory.CreateDirectory(Cal2FileSystem.Instance.DBTempDeCompressFolder);
                dbFileUnZipPathFolder = Cal2FileSystem.Instance.DBTempDeCompressFolder;

                //解压
                var zipHelper = new Cal2.Util.ZipHelper();
                zipHelper.UnZip(dlgopen.FileName, dbFileUnZipPathFolder, "", true);

                //获取db文件路径
                string importDBFile = Path.Combine(dbFileUnZipPathFolder, Cal2FileSystem.Instance.StandaloneDbFileName);
                // A missing database file only shows a message. The connection string is still set
                // to the expected path, and the open attempt below decides whether to continue.
                if (!File.Exists(importDBFile))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                }
                importDBFilePath = Cal2Context.GetStandaloneConnectionString(importDBFile);
            }

            // A context created with the ACalStandalone name is pointed at the import file. The
            // standalone service then opens that connection and reads its version.
            using (var db = new Cal2Context("ACalStandalone"))
            {
                db.Database.Connection.ConnectionString = importDBFilePath;
                if (!ACalStandaloneDbService.Instance.OpenConnection(db.Database.Connection))
                {
                    //打开连接失败，则删除解压好的临时目录
                    if (Directory.Exists(dbFileUnZipPathFolder))
                    {
                        // The extracted files are removed before returning, so a failed open
                        // leaves no temp data.
                        Directory.Delete(dbFileUnZipPathFolder, true);
                    }
                    return;
                }

                //1. -------------------------- 检查要导入的数据库与当前数据库是否匹配
                if ((importingDbVersion = ACalStandaloneDbService.Instance.GetDBVersion()) < ServerInfoDAO.DBVersion)
                {
                    // An older file is upgraded to the current version, and if the upgrade fails
                    // the old version stays so the check below rejects it. A newer file is never
                    // upgraded and is also rejected below.
                    if (ACalStandaloneDbService.Instance.StartUpgrade(ServerInfoDAO.DBVersion.Value))
                    {
                        importingDbVersion = ServerInfoDAO.DBVersion.Value;
                    }
                }
            }

            // DBVersion is nullable, so a null current version makes the < test false and this !=
            // test true, and the import is refused. The message is shown through the application
            // dispatcher.
            if (importingDbVersion != ServerInfoDAO.DBVersion)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_ACALDBMIGRATION_NOMATCHDBVERSION"), importingDbVersion, ServerInfoDAO.DBVersion));
                }));

                //版本不匹配，则删除解压好的临时目录
                if (Directory.Exists(dbFileUnZipPathFolder))
                {
                    Directory.Delete(dbFileUnZipPathFolder, true);
                }
                return;
            }

            //2. -------------------------- 正式执行【归档】【导出】业务
            string connectingString = string.Empty;
            // The current database's connection string is read from a short-lived context. It is
            // passed to the progress view model together with the import path and the module ID.
            using (var db = Cal2Context.CreateInstance(false))
            {
                connectingString = db.Database.Connection.ConnectionString;
            }
            try
            {
                var viewmodel = new ImportProgressShowViewModel(importDBFilePath, connectingString, moduleID);
                // ShowDialog returns a nullable bool, and only true counts as success. Both false
                // and null show the failure message.
                var result = ServiceLocator.Instance.Resolve<IUIVisualizer>().ShowDialog("Cal2UI_SoftwareBusiness_ProgressShowView", viewmodel, window);
                if (result == true)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_IMPORTSUCCESSFUL"));
                }
                else
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                }
            }
            catch (Exception ex)
            {
                // An exception from the dialog is shown as an error, and the temp cleanup below
                // still runs.
                ACalMessageBox.ShowError(ex.Message);
            }

            //删除解压好的临时目录
            if (Directory.Exists(dbFileUnZipPathFolder))
            {
                // When the file was not a zip, the folder path is empty and Directory.Exists
                // returns false for it, so nothing is deleted.
                Directory.Delete(dbFileUnZipPathFolder, true);
            }
        }
        #endregion

        #region 各模块导出迁移操作
        /// <summary>
        /// Sets the progress label, then syncs in a fixed order. Temperature calibration levels,
        /// categories and customers come first, then UUTs, their schedules, test queues and
        /// reminders.
        /// </summary>
        public void MigrateDUT()
        {
            CurrentItem = LanguageHelper.Instance.GetString("MODULE_CLASS_INSTRUMENTS");
            SyncTemperatureCalLevels();
            SyncUUTCategories();
            SyncCustomers();
            SyncUUTs(false);
            SyncUUTSchedules();
            SyncMyUUTTestQueues();
            SyncReminders();
        }
        /// <summary>
        /// Syncs only the UUT table, without the other tables that MigrateDUT also handles.
        /// </summary>
        public void MigrateOnlyDUT()
        {
            CurrentItem = LanguageHelper.Instance.GetString("MODULE_CLASS_INSTRUMENTS");
            SyncUUTs(false);
        }

        /// <summary>
        /// Syncs lab devices first, then their calibration records, schedules and reminders.
        /// Reminders are also synced by MigrateDUT.
        /// </summary>
        public void MigrateReferences()
        {
            CurrentItem = LanguageHelper.Instance.GetString("MODULE_REFERENCE");
            SyncLabDevices();
            SyncLabDeviceCalibrationRecords();
            SyncLabDeviceSchedules();
            SyncReminders();
        }

        /// <summary>
        /// The label is switched between the task step and the data step so the progress view shows
        /// which one is running. Calibration item remarks are synced after the calibration data.
        /// </summary>
        public void MigrateCalibrationData()
        {
            CurrentItem = LanguageHelper.Instance.GetString("LANG_SOFTWAREMODULES_SERIALNUMBER_CALIBRATIONTASK");
            SyncCalibrationTasks(false);
            CurrentItem = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CALIBRATIONDATA");
            SyncCalibrationData(false);
            SyncCalibrationItemRemark();
        }

        /// <summary>
        /// Calibration data is synced before certificate data. MigrateCalibrationData also calls
        /// SyncCalibrationData, so running both methods syncs it twice.
        /// </summary>
        public void MigrateCertificateData()
        {
            CurrentItem = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TESTWINZARD_CERT");
            SyncCalibrationData(false);
            SyncCertificateData(false);
        }

        /// <summary>
        /// No label is set here, so the progress view keeps the previous CurrentItem while the four
        /// uncertainty steps run in order.
        /// </summary>
        public void MigrateUncertaintyData()
        {
            SyncUncertaintyRecord();
            SyncUncertaintyModel();
            SyncUncertaintyComponent();
            SyncUncertaintyAutoConfiguration();
        }

        #endregion

        #region ACal1.0数据库适配，查询辅助方法
        /// <summary>
        /// Ceiling division. 501 rows at 250 per page give 2 full pages plus a remainder of 1, so 3
        /// pages, while 500 rows give exactly 2 and 0 rows give 0. A pageSize of zero makes the
        /// division throw.
        /// </summary>
        public static int GetPageCount(int rowCount, int pageSize)
        {
            int r = rowCount / pageSize;
            if (rowCount % pageSize > 0)
                r++;
            return r;
        }
        #endregion

        #region ACal1.0数据库适配，进度信息控制方法
        /// <summary>
        /// With a resource key, index 3 and count 250, the label is " name(3/250)". With no key it
        /// is " (3/250)", and with count 0 it is just the localized name, or unchanged if there is
        /// no key. Both archive methods pass an empty key, so their label shows only the counter.
        /// </summary>
        private void SetProgressInfo(string resxSubItemName, int index, int count)
        {
            if (count == 0)
            {
                if (!string.IsNullOrEmpty(resxSubItemName))
                    CurrntChildItemName = LanguageHelper.Instance.GetString(resxSubItemName);
            }
            else
            {
                if (!string.IsNullOrEmpty(resxSubItemName))
                    CurrntChildItemName = string.Format(" {0}({1}/{2})", LanguageHelper.Instance.GetString(resxSubItemName), index, count);
                else
                    CurrntChildItemName = string.Format(" ({0}/{1})", index, count);
            }

            // The change is announced for CurrentItem, not for the child-item name property set
            // above.
            RaisePropertyChanged("CurrentItem");
        }
        #endregion

    }
}
