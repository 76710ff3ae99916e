/*
 * Copies calibration-system data from a source database to a target database, each opened through
 * Cal2Context with its own connection string and SQLite flag. Migrate records the filter choices
 * in fields, then runs per-table sync steps in an order where each table comes after the ones it
 * depends on, grouped by the flags passed in. Each sync step reads the source one page at a time
 * into a short-lived context. It then opens a new target context, adds or updates each row by its
 * key, and saves once per page. CurrentItem and the CurrntChild* properties are shared progress
 * state that the steps reset and advance as they go.
 */
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Windows;

namespace Cal2.Wpf.Business.DataSync
{
    /// <summary>
    /// 数据迁移工具
    /// </summary>
    public partial class ACalDataSyncTool : Cal2.Windows.Mvvm.SimpleViewModel
    {
        /// <summary>
        /// 源数据连接字符串
        /// </summary>
        public string SourceDbConnectString { get; set; }
        /// <summary>
        /// 源数据库配置
        /// </summary>
        public ServerConfiguration SourceDbConfiguration { get; set; }
        /// <summary>
        /// 目标数据连接
        /// </summary>
        public string TargetDbConnectString { get; set; }
        /// <summary>
        /// 目标数据库配置
        /// </summary>
        public ServerConfiguration TargetDbConfiguration { get; set; }

        /// <summary>
        /// Backing field for the top-level step name shown while a migration runs.
        /// </summary>
        private string _CurrentItem;
        /// <summary>
        /// 当前项名称
        /// </summary>
        public string CurrentItem
        {
            get => _CurrentItem;
            // When the step changes, the sub-item name is cleared so a label from the previous
            // step is not shown under the new heading; assigning the same value again leaves it as
            // it is.
            set
            {
                if (SetPropertyValue(ref _CurrentItem, value))
                    CurrntChildItemName = "";

            }
        }
        /// <summary>
        /// Backing fields for the sub-item progress. Steps that report progress zero the counters
        /// first, so they always count within a single step.
        /// </summary>
        private string _currentChildItemName;
        /// <summary>
        /// 当前子项名称
        /// </summary>
        public string CurrntChildItemName { get => _currentChildItemName; set => SetPropertyValue(ref _currentChildItemName, value); }
        private int _currentChildItemCount;
        /// <summary>
        /// 当前子项数量
        /// </summary>
        public int CurrntChildItemCount { get => _currentChildItemCount; set => SetPropertyValue(ref _currentChildItemCount, value); }
        private int _currentChildItemNum;
        /// <summary>
        /// 当前子项编号
        /// </summary>
        public int CurrntChildItemNum { get => _currentChildItemNum; set => SetPropertyValue(ref _currentChildItemNum, value); }

        /// <summary>
        /// The two SQLite flags are passed to every Cal2Context.CreateInstance call so that each
        /// side is opened with the right provider. They are set once, in the constructor.
        /// </summary>
        private bool sourceDbIsSQLite = false;
        private bool targetDbIsSQLite = false;
        /// <summary>
        /// The filter settings below are written at the start of each Migrate call. Their initial
        /// values only apply if nothing has called Migrate yet.
        /// </summary>
        private List<int> migrationUUTTypeIDs;
        private DateTime migrationStartDate;
        private DateTime migrationEndDate;
        private bool isMigrationAllUUTTypes = true;
        private bool isDateRange = false;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="sourceDbConnectString"></param>
        /// <param name="targetDbConnectString"></param>
        /// <param name="sourceDbIsSQLitex"></param>
        /// <param name="targetDbIsSQLitex"></param>
        public ACalDataSyncTool(string sourceDbConnectString, string targetDbConnectString, bool sourceDbIsSQLitex = true, bool targetDbIsSQLitex = true)
        {
            // Both database flags default to true, so a caller that passes only the two connection
            // strings treats both ends as SQLite.
            SourceDbConnectString = sourceDbConnectString;
            TargetDbConnectString = targetDbConnectString;
            sourceDbIsSQLite = sourceDbIsSQLitex;
            targetDbIsSQLite = targetDbIsSQLitex;
        }

        /// <summary>
        /// 执行迁移
        /// </summary>
        /// <param name="isInterralMode"></param>
        /// <param name="migrateBusinessData"></param>
        /// <param name="migrateSystemProfile"></param>
        /// <param name="migrateReferences"></param>
        /// <param name="migrateDUT"></param>
        /// <param name="migrateLog"></param>
        /// <param name="enableDateRange">是否设定了按时间段过滤</param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="uutTypeIDs">选择的UUTType，只有待检表、校准任务、校准数据、证书会使用</param>
        /// <param name="migrationAllUUTTypes"></param>
        public void Migrate(bool isInterralMode, bool migrateBusinessData, bool migrateSystemProfile, bool migrateReferences, bool migrateDUT, bool migrateLog, bool enableDateRange, DateTime startDate, DateTime endDate, List<int> uutTypeIDs, bool migrationAllUUTTypes)
        {
            // The filter arguments are stored in fields rather than passed on, so the per-table
            // steps called below take no arguments for them.
            migrationUUTTypeIDs = uutTypeIDs;
            migrationStartDate = startDate;
            migrationEndDate = endDate;
            isMigrationAllUUTTypes = migrationAllUUTTypes;
            isDateRange = enableDateRange;
            // System profile runs first because the reference, DUT and business blocks below rely
            // on its categories, customers and lab data. When it is skipped, those blocks sync the
            // few tables they need themselves.
            if (migrateSystemProfile)
            {
                // Each group sets CurrentItem to a localized heading, which also clears the
                // sub-item name through the setter.
                CurrentItem = LanguageHelper.Instance.GetString("MODULE_CLASS_BASICDATA");
                // 客户
                SyncCustomers();
                // 字典表
                SyncSystemDictionaries();
                //系统设置
                SyncSystemSets();
                // 标准器相关
                SyncMetrologyStandards();

                //更多信息
                SetProgressInfo("TASKIMPORTASSISTANT_OTHERSETTING", 1, 10);
                // UUT分类
                SyncUUTCategories();
                // The 'other settings' part reports a fixed step count out of 10 instead of a
                // record count. For example, step 4 of 10 is reported after lab infos finish and
                // before document data starts.
                SetProgressInfo("TASKIMPORTASSISTANT_OTHERSETTING", 2, 10);
                //参考设备分类                
                SyncReferenceCategories();
                SetProgressInfo("TASKIMPORTASSISTANT_OTHERSETTING", 3, 10);
                //校准机构信息
                SyncCalibrationLabInfos();
                SetProgressInfo("TASKIMPORTASSISTANT_OTHERSETTING", 4, 10);
                //文档数据，包括校准流程、模板配置，这里在后面增加了业务表关联备份，要先校准机构再文档数据
                SyncDocumentDatas();
                SetProgressInfo("TASKIMPORTASSISTANT_OTHERSETTING", 5, 10);
                //UUT配置
                SyncUUTConfigurations();
                SetProgressInfo("TASKIMPORTASSISTANT_OTHERSETTING", 6, 10);
                // 序列化号规则
                SyncSerialNumberCategories();
                SetProgressInfo("TASKIMPORTASSISTANT_OTHERSETTING", 7, 10);
                //用户
                SyncUsers();
                SetProgressInfo("TASKIMPORTASSISTANT_OTHERSETTING", 8, 10);
                //环境要求
                SyncCRData();
                // Steps 9 and 10 switch to different resource keys but keep the same ten-step
                // scale.
                SetProgressInfo("MODULE_SETTINGS_CALIBRATION", 9, 10);
                // 历经时长校准参数
                SyncTemperatureCalParameters();
                //校准级别
                SetProgressInfo("LANG_UUT_CALLEVEL", 10, 10);
                // Temperature calibration levels are also synced in the DUT block when system
                // profile is skipped, because UUTs refer to them.
                SyncTemperatureCalLevels();
                // 同步温度校准补偿用导线
                SyncTemperatureCompensatingCables();
                // 测量不确定度
                SyncMeasuringUncertainties();
                // 不确定度计算参数
                SyncUncertaintyData();
                // 温力熵模型
                SyncTempFieldModels();
                // TF溶液
                SyncTempFieldProbeSolutions();
                //校准记录备注
                SyncCalibrationItemRemark();
                // 设备和校准方案
                CurrentItem = LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_SYNCTOOL_DEVICEANDCALIBRETIONSOLUTIONS");
                //设备                
                SyncSystemDevices();
                //校准方案
                SyncNewTestSolutions();
                //方案用户订阅
                SyncTestSolutionSubScriptions();

            }

            // 参考设备是依赖系统配置，如果不迁移系统配置，那先迁移参考设备分类
            if (migrateReferences)
            {
                // Reference devices need their categories in the target, hence the fallback sync
                // of reference categories when system profile is off.
                CurrentItem = LanguageHelper.Instance.GetString("MODULE_REFERENCE");
                if (!migrateSystemProfile)
                {
                    // 参考设备分类
                    SyncReferenceCategories();
                }
                //器具及其校准计划和计划校准记录
                SyncLabDevices();
                // Calibration records and schedules run after SyncLabDevices, so the devices they
                // belong to are copied first.
                SyncLabDeviceCalibrationRecords();
                SyncLabDeviceSchedules();
            }

            // The DUT block brings its own copies of customers, UUT categories and calibration
            // levels when system profile is skipped. Without them, UUT rows would point at
            // categories missing from the target.
            if (migrateDUT)
            {
                CurrentItem = LanguageHelper.Instance.GetString("MODULE_CLASS_INSTRUMENTS");
                // 客户、UUT分类参考UUT配置中的检定标准选择步骤, 需要放在检定标准集同步前面
                if (!migrateSystemProfile)
                {
                    // When system profile was migrated, these three tables are already done and
                    // are not synced a second time.
                    SyncCustomers();
                    SyncUUTCategories();
                    // 时长规范
                    SyncTemperatureCalLevels();
                }
                // UUT  
                SyncUUTs(isInterralMode);
                // Schedules and test queues are copied only when the migration covers every UUT
                // type and has no date range. Any filter skips both tables entirely, not only the
                // filtered part of them.
                if (migrationAllUUTTypes && !isDateRange)
                {
                    //待检表和待检费工作表             
                    SyncUUTSchedules();
                    //校准检定工作单
                    SyncMyUUTTestQueues();
                }
                //UUT器具提醒
                SyncReminders();
            }


            // Tasks come before calibration data and certificates, because certificates are bound
            // through the task table, as the comments below note.
            if (migrateBusinessData)
            {
                CurrentItem = LanguageHelper.Instance.GetString("LANG_SOFTWAREMODULES_SERIALNUMBER_CALIBRATIONTASK");
                // 老的表名应该是  UUTCalibrationQueues
                // 老的任务表列名为TestQueueID，新的TaskID,全部历史任务数据,新的上传流程是在校准数据的时候就创建任务
                //如果想不做任何筛选，这个表是必须有的，证书的绑定还用到该表
                SyncCalibrationTasks(isInterralMode);
                //校准数据
                //隔离模式          
                CurrentItem = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CALIBRATIONDATA");
                // The isInterralMode flag is passed on to the task, data, certificate and log
                // steps, and also to SyncUUTs.
                SyncCalibrationData(isInterralMode);
                //证书数据
                CurrentItem = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TESTWINZARD_CERT");
                // 校证报告
                // 备份校准报告，需要先备份校准机构，导入配置和封面
                // 搭配证书数据保存，被其指向
                SyncCertificateData(isInterralMode);

            }
            // 系统日志            
            if (migrateLog)
            {
                // Logs are synced last and on their own, depending only on the migrateLog flag.
                CurrentItem = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG");
                SynSystemLogs(isInterralMode);
            }

        }

        /// <summary>
        /// Pages UUT categories ordered by CreateDate, 10000 per page. Rows without NewCategoryID
        /// are left out by the source filter. The do-while always reads page 1, then continues
        /// while index is no greater than the page count worked out from the latest total.
        /// </summary>
        public void SyncUUTCategories()
        {
            int index = 1;
            int pageCount = 0;
            int pageSize = 10000;
            List<UUTCategory> sourceCategorys;
            do
            {
                // The list is cleared before each page, so a page that fails to load cannot
                // re-save the previous page's rows.
                sourceCategorys = null;
                // A new source context is created for each page and disposed before writing, so
                // the rows handed to the target context are no longer tracked by the source
                // context.
                using (var sourceDb = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
                {
                    int totalRecord;
                    sourceCategorys = sourceDb.GetPagingData<UUTCategory, DateTime?>(t => t.NewCategoryID != null, t => t.CreateDate, index, pageSize, out totalRecord);
                    //CalculatePageCount
                    pageCount = GetPageCount(totalRecord, pageSize);
                }
                if (sourceCategorys != null)
                {
                    using (var targetDb = Cal2Context.CreateInstance(TargetDbConnectString, targetDbIsSQLite))
                    {
                        foreach (var sourceCategory in sourceCategorys)
                        {
                            // The sub-item counter is incremented here but not reset, so it
                            // continues from whatever value the previous step left.
                            CurrntChildItemNum++;
                            // The key check queries the target database, so it sees rows saved on
                            // earlier pages but not rows added earlier in this page. A key that is
                            // new to the target is added; otherwise the existing row is
                            // overwritten through Update.
                            int count = targetDb.UUTCategories.Count(t => t.NewCategoryID == sourceCategory.NewCategoryID);
                            if (count == 0) targetDb.UUTCategories.Add(sourceCategory);
                            else targetDb.Update(sourceCategory.NewCategoryID, sourceCategory);
                        }

                        // One SaveChanges per page: a 10000-row page is written in a single save,
                        // and earlier pages are already committed if a later one fails.
                        targetDb.SaveChanges();
                    }
                }
                index++;
            } while (index <= pageCount);
        }
        /// <summary>
        /// Same paging and add-or-update-by-NewCategoryID scheme as SyncUUTCategories, but it
        /// reports no progress and leaves the counters untouched.
        /// </summary>
        public void SyncReferenceCategories()
        {
            int index = 1;
            int pageCount = 0;
            int pageSize = 10000;
            List<ReferenceCategory> sourceCategorys;
            do
            {
                sourceCategorys = null;
                using (var sourceDb = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
                {
                    int totalRecord;
                    sourceCategorys = sourceDb.GetPagingData<ReferenceCategory, DateTime?>(t => t.NewCategoryID != null, t => t.CreateDate, index, pageSize, out totalRecord);
                    //CalculatePageCount
                    pageCount = GetPageCount(totalRecord, pageSize);
                }
                if (sourceCategorys != null)
                {
                    using (var targetDb = Cal2Context.CreateInstance(TargetDbConnectString, targetDbIsSQLite))
                    {
                        foreach (var sourceCategory in sourceCategorys)
                        {
                            int count = targetDb.ReferenceCategories.Count(t => t.NewCategoryID == sourceCategory.NewCategoryID);
                            if (count == 0) targetDb.ReferenceCategories.Add(sourceCategory);
                            else targetDb.Update(sourceCategory.NewCategoryID, sourceCategory);
                        }

                        targetDb.SaveChanges();
                    }
                }
                index++;
            } while (index <= pageCount);
        }
        /// <summary>
        /// Customers are paged by CreateDate, 10000 at a time, and matched on NewCustomerID. The
        /// counters are zeroed first so the progress for this table starts at 0 of the total.
        /// </summary>
        public void SyncCustomers()
        {
            int index = 1; int pageCount = 0; int pageSize = 10000;
            CurrntChildItemCount = CurrntChildItemNum = 0;
            List<Customer> sourceCustomers;
            do
            {
                sourceCustomers = null;
                using (var sourceDb = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
                {
                    int totalRecord;
                    sourceCustomers = sourceDb.GetPagingData<Customer, DateTime?>(t => t.NewCustomerID != null, t => t.CreateDate, index, pageSize, out totalRecord);
                    // 计算 CalculatePageCount
                    pageCount = GetPageCount(totalRecord, pageSize); CurrntChildItemCount = totalRecord;
                    // Progress is shown once per page before writing, with the count taken from
                    // the source total. For 25000 customers the first report is 0 of 25000.
                    SetProgressInfo("LANG_UUT_CUSTOMER", CurrntChildItemNum, CurrntChildItemCount);

                }
                if (sourceCustomers != null)
                {
                    using (var targetDb = Cal2Context.CreateInstance(TargetDbConnectString, targetDbIsSQLite))
                    {
                        foreach (var sourceCustomer in sourceCustomers)
                        {
                            // The pre-increment makes the first row report 1 of the total and the
                            // last row report the total itself.
                            SetProgressInfo("LANG_UUT_CUSTOMER", ++CurrntChildItemNum, CurrntChildItemCount);
                            int count = targetDb.Customers.Count(t => t.NewCustomerID == sourceCustomer.NewCustomerID);
                            //添加或更新  
                            if (count == 0) targetDb.Customers.Add(sourceCustomer);
                            else targetDb.Update(sourceCustomer.NewCustomerID, sourceCustomer);
                        }
                        targetDb.SaveChanges();
                    }
                }
                index++;
            } while (index <= pageCount);
        }
        /// <summary>
        /// Dictionary entries are matched on their content, not their ID: Category, trimmed Value
        /// and UUTTypeID. Matching entries are never updated; only new content is added.
        /// </summary>
        public void SyncSystemDictionaries()
        {
            int index = 1; int pageCount = 0; int pageSize = 10000;
            CurrntChildItemCount = CurrntChildItemNum = 0;
            List<DomainModel.SystemDictionary> sourceSystemDictionaries;
            do
            {
                sourceSystemDictionaries = null;
                using (var sourceDb = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
                {
                    int totalRecord;
                    sourceSystemDictionaries = sourceDb.GetPagingData<DomainModel.SystemDictionary, DateTime?>(t => t.ID != null, t => t.CreateDate, index, pageSize, out totalRecord);
                    // 计算 CalculatePageCount
                    pageCount = GetPageCount(totalRecord, pageSize); CurrntChildItemCount = totalRecord;
                    SetProgressInfo("MODULE_SYSTEM_DICTIONARY_LIST", CurrntChildItemNum, CurrntChildItemCount);
                }
                if (sourceSystemDictionaries != null)
                {
                    using (var targetDb = Cal2Context.CreateInstance(TargetDbConnectString, targetDbIsSQLite))
                    {
                        foreach (var sourcedic in sourceSystemDictionaries)
                        {
                            SetProgressInfo("MODULE_SYSTEM_DICTIONARY_LIST", ++CurrntChildItemNum, CurrntChildItemCount);
                            // Value is trimmed before both the comparison and the insert. A source
                            // value such as ' High ' is then compared and stored as 'High', so it
                            // matches a target row holding 'High'.
                            string value = sourcedic.Value.Trim();
                            sourcedic.Value = value;
                            // The UUTTypeID test treats two nulls as equal, and otherwise needs
                            // the values to be equal. A null in the source entry therefore matches
                            // only target entries whose UUTTypeID is also null.
                            int count = targetDb.SystemDictionaries.Count(t => t.Category == sourcedic.Category && t.Value == value && (t.UUTTypeID == null && sourcedic.UUTTypeID == null || t.UUTTypeID == sourcedic.UUTTypeID));
                            // A second query checks whether this entry's ID is already taken in
                            // the target, possibly by an entry with different content.
                            int sourceIDCount = targetDb.SystemDictionaries.Count(t => t.ID == sourcedic.ID);
                            if (count == 0)
                            {
                                if (sourceIDCount == 0)
                                {
                                    targetDb.SystemDictionaries.Add(sourcedic);
                                }
                                else
                                {//重复Key
                                    // New content whose ID is already taken is given a fresh
                                    // Cal2Guid, so it can be inserted without a key clash. The row
                                    // keeps its content but not its source ID.
                                    sourcedic.ID = Cal2.Core.Cal2Guid.NewGuid();
                                    targetDb.SystemDictionaries.Add(sourcedic);
                                }
                            }
                            else
                            {//重复的忽略
                                // Entries whose content already exists in the target are skipped,
                                // even if the target copy has a different ID.
                                continue;
                            }


                        }
                        targetDb.SaveChanges();
                    }
                }
                index++;
            } while (index <= pageCount);
        }
        /// <summary>
        /// Lab infos are paged by CreateDate, 10000 at a time, and added or updated by NewLabID.
        /// Migrate runs this before SyncDocumentDatas, as the comment there explains.
        /// </summary>
        public void SyncCalibrationLabInfos()
        {
            int index = 1;
            int pageCount = 0;
            int pageSize = 10000;
            List<CalibrationLabInfo> sourceLabInfoes;
            do
            {
                sourceLabInfoes = null;
                using (var sourceDb = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
                {
                    int totalRecord;
                    sourceLabInfoes = sourceDb.GetPagingData<CalibrationLabInfo, DateTime?>(t => t.NewLabID != null, t => t.CreateDate, index, pageSize, out totalRecord);
                    //CalculatePageCount
                    pageCount = GetPageCount(totalRecord, pageSize);
                }
                if (sourceLabInfoes != null)
                {
                    using (var targetDb = Cal2Context.CreateInstance(TargetDbConnectString, targetDbIsSQLite))
                    {
                        foreach (var sourceLab in sourceLabInfoes)
                        {
                            int count = targetDb.CalibrationLabInfoes.Count(t => t.NewLabID == sourceLab.NewLabID);
                            if (count == 0) targetDb.CalibrationLabInfoes.Add(sourceLab);
                            else targetDb.Update(sourceLab.NewLabID, sourceLab);
                        }
                        targetDb.SaveChanges();
                    }
                }
                index++;
            } while (index <= pageCount);
        }
        /// <summary>
        /// Documents are added or updated by FileID, with the same paging scheme as the other
        /// steps.
        /// </summary>
        public void SyncDocumentDatas()
        {
            int index = 1;
            int pageCount = 0;
            //因为文档数据库很大，这里设置为5
            int pageSize = 5;
            List<DocumentData> sourceDocuments;
            do
            {
                sourceDocuments = null;
                using (var sourceDb = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
                {
                    int totalRecord;
                    // The sort key here is a non-nullable DateTime, unlike the DateTime? used for
                    // categories and customers, which is why the type argument differs.
                    sourceDocuments = sourceDb.GetPagingData<DocumentData, DateTime>(t => t.FileID != null, t => t.CreateDate, index, pageSize, out totalRecord);
                    //CalculatePageCount
                    pageCount = GetPageCount(totalRecord, pageSize);
                }
                if (sourceDocuments != null)
                {
                    using (var targetDb = Cal2Context.CreateInstance(TargetDbConnectString, targetDbIsSQLite))
                    {
                        foreach (var sourceDocument in sourceDocuments)
                        {
                            int count = targetDb.DocumentDatas.Count(t => t.FileID == sourceDocument.FileID);
                            if (count == 0) targetDb.DocumentDatas.Add(sourceDocument);
                            else targetDb.Update(sourceDocument.FileID, sourceDocument);
                        }
                        targetDb.SaveChanges();
                    }
                }
                index++;
            } while (index <= pageCount);
        }
        /// <summary>
        /// System settings are paged 1000 at a time and ordered by their Type string instead of a
        /// date. They are added or updated by NewID, with progress reported under the system
        /// settings heading.
        /// </summary>
        public void SyncSystemSets()
        {
            int index = 1; int pageCount = 0; int pageSize = 1000; CurrntChildItemNum = CurrntChildItemCount = 0;
            List<SystemSet> sourceSystemSets;
            do
            {
                sourceSystemSets = null;
                using (var sourceDb = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
                {
                    int totalRecord;
                    sourceSystemSets = sourceDb.GetPagingData<SystemSet, string>(t => t.NewID != null, t => t.Type, index, pageSize, out totalRecord);
                    //CalculatePageCount
                    pageCount = GetPageCount(totalRecord, pageSize);
                    // The total is set before the first progress report, so the report starts at 0
                    // of the total.
                    CurrntChildItemCount = totalRecord; SetProgressInfo("MODULE_SETTINGS_SYSTEM", CurrntChildItemNum, CurrntChildItemCount);

                }
                if (sourceSystemSets != null)
                {
                    using (var targetDb = Cal2Context.CreateInstance(TargetDbConnectString, targetDbIsSQLite))
                    {
                        foreach (var sourceSystemSet in sourceSystemSets)
                        {
                            SetProgressInfo("MODULE_SETTINGS_SYSTEM", ++CurrntChildItemNum, CurrntChildItemCount);
                            int count = targetDb.SystemSets.Count(t => t.NewID == sourceSystemSet.NewID);
                            if (count == 0) targetDb.SystemSets.Add(sourceSystemSet);
                            else targetDb.Update(sourceSystemSet.NewID, sourceSystemSet);
                        }
                        targetDb.SaveChanges();
                    }
                }
                index++;
            } while (index <= pageCount);
        }
        /// <summary>
        /// SyncIndustryNorms runs before the paging loop starts. Configurations are then paged 1000
        /// at a time by CreateDate and matched on ID.
        /// </summary>
        public void SyncUUTConfigurations()
        {
            SyncIndustryNorms();
            int index = 1;
            int pageCount = 0;
            int pageSize = 1000;
            List<UUTConfiguration> sourceUUTConfigurations;
            do
            {
                sourceUUTConfigurations = null;
                using (var sourceDb = Cal2Context.CreateInstance(SourceDbConnectString, sourceDbIsSQLite))
                {
                    // Loads configurations with their norms into the source context so the paged
                    // entities carry IndustryNorms when matched later. Deleted rows are preloaded
                    // too, matching the page query below, which is not filtered on IsDelete.
                    sourceDb.UUTConfigurations.Include(t => t.IndustryNorms).Load();
                    int totalRecord;
                    sourceUUTConfigurations = sourceDb.GetPagingData<UUTConfiguration, DateTime>(t => t.ID != null, t => t.CreateDate, index, pageSize, out totalRecord);
                    //CalculatePageCount
                    pageCount = GetPageCount(totalRecord, pageSize);
                }
                if (sourceUUTConfigurations != null)
                {
                    using (var targetDb = Cal2Context.CreateInstance(TargetDbConnectString, targetDbIsSQLite))
                    {
                        foreach (var sourceUUTConfiguration in sourceUUTConfigurations)
                        {
                            int count = targetDb.UUTConfigurations.Count(t => t.ID == sourceUUTConfiguration.ID);

                            // Adding an entity in Entity Framework also adds the objects it refers
                            // to. Adding the configuration with the norm objects loaded from the
                            // source would therefore try to insert those norms again as new rows.
                            if (count == 0)
                            {
                                List<IndustryNorm> industryNorms = new List<IndustryNorm>();
                                // All target norms are loaded into the tracked Local set, so the
                                // join below runs in memory against instances that this target
                                // context already tracks.
                                targetDb.IndustryNorms.Load();
                                // Each target norm is paired with each of the configuration's
                                // source norms, and the target instances whose NormID matches are
                                // kept. For source norms with NormIDs A and B, and a target
                                // holding only A, the result is the target's A; B is not linked.
                                var industryNormOner = targetDb.IndustryNorms.Local.SelectMany(t => sourceUUTConfiguration.IndustryNorms, (t, s) => new { t, s }).Where(a => a.s.NormID == a.t.NormID).Select(a => a.t);
                                if (industryNormOner != null) industryNorms.AddRange(industryNormOner.ToList());
                                // The source norm list is emptied and replaced with target-tracked
                                // instances. The insert then links the configuration to existing
                                // target norms instead of creating new ones.
                                sourceUUTConfiguration.IndustryNorms.Clear();
                                sourceUUTConfiguration.IndustryNorms = industryNorms;
                                targetDb.UUTConfigurations.Add(sourceUUTConfiguration);
                            }
                            else targetDb.Update(sourceUUTConfiguration.ID, sourceUUTConfiguration);
                        }
                        // Configurations that already exist take the Update path, which does not
                        // go through the norm remapping above.
                        targetDb.SaveChanges();
                    }
                }
                index++;
            } while (index <= pageCount);
        }
    }
}
