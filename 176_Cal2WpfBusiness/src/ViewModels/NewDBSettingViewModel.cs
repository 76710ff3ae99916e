/*
 * View model for the dialog that adds a new standalone database entry or edits an existing one.
 * The constructor works on a JSON copy of the entry it receives, so nothing changes in the
 * manager's list until Create puts that copy there. It also fills defaults: name, backup path,
 * backup cycle and the blank/demo type. Both create commands call the public Create on a
 * background thread. For a new entry, Create makes the folder, copies the factory database and log
 * files, upgrades the schema, can migrate data from the current database through ReservedConf,
 * adds the entry and saves every config. Editing replaces the entry with the same ID in place.
 * Progress is shown through IsWorking and ProgressText.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Cal2.Wpf.ModuleBase.Localization;
using Newtonsoft.Json;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Dongles.Client.Interfaces;
using Cal2.DataAccess;
using Cal2.Core.Extensions;
using Cal2.DomainModel;
using Cal2.Core;
using Cal2.Util;
using System.Threading;
using Cal2.Wpf.Business.DataSync;
using Cal2.Wpf.Business.Helper;

namespace Cal2.Wpf.Business.ViewModels
{
    public class NewDBSettingViewModel : ViewModel
    {
        public DBManagerViewModel DBvm { get; set; }

        public List<BackUpUnit> BackUpUnitList { get; set; }

        public List<BoolStr> BoolStrList { get; set; }

        public List<BoolStr> BoolDBTypeList { get; set; }

        private ObservableCollection<DBModelInstance> _DBList = new ObservableCollection<DBModelInstance>();
        public ObservableCollection<DBModelInstance> DBList
        {
            get
            {
                return _DBList;
            }
            set
            {
                SetPropertyValue(ref _DBList, value, "DBList");
            }
        }

        private bool _IsEnableTemplateDB = false;

        /// <summary>
        /// Template options appear only when a new database file is being created, not for an edit
        /// or a registration without files.
        /// </summary>
        public bool IsShowTemplateDB
        {
            get
            {
                return (IsNew && createDb);
            }
        }

        public bool IsEnableTemplateDB
        {
            get
            {
                return _IsEnableTemplateDB;
            }
            set
            {
                SetPropertyValue(ref _IsEnableTemplateDB, value, "IsEnableTemplateDB"); ;
            }
        }

        /// <summary>
        /// Public field, set to true only by CreateAndWork after a successful create and before the
        /// close request is raised.
        /// </summary>
        public bool IsSetWork = false;

        private bool _IsMigratingSystemProfile = true;
        /// <summary>
        /// 是否迁移系统配置
        /// </summary>
        public bool IsMigratingSystemProfile
        {
            get
            {
                return _IsMigratingSystemProfile;
            }
            set
            {
                SetPropertyValue(ref _IsMigratingSystemProfile, value, "IsMigratingSystemProfile");
            }
        }

        private bool _IsMigratingDUTs = true;
        /// <summary>
        /// 是否迁移被测件
        /// </summary>
        public bool IsMigratingDUTs
        {
            get
            {
                return _IsMigratingDUTs;
            }
            set
            {
                SetPropertyValue(ref _IsMigratingDUTs, value, "IsMigratingDUTs");
            }
        }

        private bool _IsMigratingReferences = true;
        /// <summary>
        /// 是否迁移参考设备
        /// </summary>
        public bool IsMigratingReferences
        {
            get
            {
                return _IsMigratingReferences;
            }
            set
            {
                SetPropertyValue(ref _IsMigratingReferences, value, "IsMigratingReferences");
            }
        }

        /// <summary>
        /// The constructor sets this to the entry flagged IsCurrentDB. ReservedConf does nothing
        /// when it is null.
        /// </summary>
        DBModelInstance _SourceConfDb = null;
        /// <summary>
        /// 迁移数据作为模板时的原数据库配置实体
        /// </summary>
        public DBModelInstance SourceConfDb
        {
            get
            {
                return _SourceConfDb;
            }
            set
            {
                SetPropertyValue(ref _SourceConfDb, value, "SourceConfDb");
            }
        }

        DBModelInstance _DBI;
        /// <summary>
        /// 需要新增的DBI
        /// </summary>
        public DBModelInstance DBI
        {
            get
            {
                return _DBI;
            }
            set
            {
                SetPropertyValue(ref _DBI, value, "DBI");
            }
        }

        private bool _IsNew;
        /// <summary>
        /// 是否是新增
        /// </summary>
        public bool IsNew
        {
            get
            {
                return _IsNew;
            }
            set
            {
                SetPropertyValue(ref _IsNew, value, "IsNew");
            }
        }

        string _Title;
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                SetPropertyValue(ref _Title, value, "Title");
            }
        }

        public string SaveText
        {
            get
            {
                // The button says "create blank database" when a new file will be created, and
                // "save" in every other case.
                return LanguageHelper.Instance.GetString((IsNew&&createDb)?"LANG_SQLITEDB_BUTTON_CREATE_BLANK_DB_TIP":"LANG_MODULESETTINGS_CALSETTING_SAVE");
            }
        }

        /// <summary>
        /// Set once in the constructor. When false, a new entry is validated, checked and saved,
        /// but no factory files are copied.
        /// </summary>
        private bool createDb = false;

        private bool _DBTypeVisibility;
        public bool DBTypeVisibility
        {
            get
            {
                return _DBTypeVisibility; 
            }
            set
            {
                SetPropertyValue(ref _DBTypeVisibility, value, "DBTypeVisibility");
            }
        }

        private string _ProgressText;
        public string ProgressText
        {
            get
            {
                return _ProgressText;
            }
            set
            {
                SetPropertyValue(ref _ProgressText, value , "ProgressText");
            }
        }

        private bool _IsWorking;
        public bool IsWorking
        {
            get
            {
                return _IsWorking; 
            }
            set
            {
                SetPropertyValue(ref _IsWorking , value , "IsWorking");
            }
        }

        private bool _IsDemoVersion;
        public bool IsDemoVersion
        {
            get
            {
                return _IsDemoVersion; 
            }
            set
            {
                SetPropertyValue(ref _IsDemoVersion, value, "IsDemoVersion");
            }
        }

        #region //构造函数&方法
        public NewDBSettingViewModel(DBModelInstance db, DBManagerViewModel dbmVM,bool isNew,bool isCreateDb = true,string title = null)
        {
            //是否演示版
            IsDemoVersion = ACalInstallerProfile.Current.InstallerParameter.EvaluationVersionType == EvaluationVersionTypeOfACalInstaller.Demo;
            // Copies the manager's entries into a local collection. The template source is picked
            // from this copy.
            dbmVM.DBList.ForEach(t => DBList.Add(t));
            SourceConfDb = DBList.Where(t => t.IsCurrentDB).FirstOrDefault();
            DBvm = dbmVM;

            // The serialize/deserialize round trip gives a separate object, so edits and Cancel
            // leave db untouched. Its BoolStr and BackUpUnit members are also new objects, which
            // is why they are swapped below for entries from the shared lists.
            string a = JsonConvert.SerializeObject(db);
            DBI = JsonConvert.DeserializeObject<DBModelInstance>(a);

            // A missing name becomes the localized default-name text, an underscore and today's
            // date as yyyyMMdd.
            if (null == DBI.Name)
                DBI.Name = LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_DBDEFAULT_NAME") + "_" + System.DateTime.Now.ToString("yyyyMMdd");

            IsNew = isNew;
            createDb = isCreateDb;
            // The type choice appears only for a new file being created, and only when the
            // product's company is ConST.
            DBTypeVisibility = IsNew && createDb && ACalProductInfo.Company == CompanyName.ConST;

            BackUpUnitList = BackUpUnit.BackUpUnitList;
            BoolStrList = BoolStr.BoolStrList;

            BoolDBTypeList = BoolStr.BoolDBTypeList;
            // A BoolValue of true means a blank database; Create passes the negation of this value
            // as createDemoDb.
            DBI.IsBlankDBType = BoolDBTypeList.First();
            DBI.IsBlankDBType.BoolValue = true;

            // Demo builds switch to the last type entry, then ChangeName moves the default-pattern
            // name to the demo pattern.
            if (IsDemoVersion)
            {
                DBI.IsBlankDBType = BoolDBTypeList.Last();
                ChangeName();
            }

            // New entries always start from the default backup folder. Edited entries get it only
            // when their path is empty.
            if (IsNew || String.IsNullOrEmpty(DBI.AutoBackUpPath))
            {
                DBI.AutoBackUpPath = Cal2FileSystem.Instance.AUTOBACKUP_DEFAULT_DATABASE_PATH;
            }

            if (IsNew)
            {
                if (String.IsNullOrEmpty(title))
                {
                    Title = LanguageHelper.Instance.GetString("LANG_SQLITEDB_BUTTON_CREATE_BLANK_DB_TIP");
                }
                else
                {
                    Title = title;
                }
                // New entries default to a cycle of 7, the last BoolStrList entry for auto backup,
                // and the first backup unit.
                DBI.AutoBackCycleNumber = 7;
                DBI.IsAutoBackUp = BoolStrList.Last();

                DBI.AutoBackCycleUnit = BackUpUnitList.First();
            }
            else
            {
                if (String.IsNullOrEmpty(title))
                {
                    Title = LanguageHelper.Instance.GetString("LANG_SQLITEDB_DB_SETTINGS");
                }
                else
                {
                    Title = title;
                }

                // The copy's IsAutoBackUp is swapped for the shared list entry that has the same
                // BoolValue.
                DBI.IsAutoBackUp = BoolStrList.Where(t => t.BoolValue == (DBI.IsAutoBackUp).BoolValue).First();

                // The unit is matched by ID. FirstOrDefault leaves it null if the ID is not in the
                // list; a missing unit falls back to the first entry.
                if(null != DBI.AutoBackCycleUnit)
                    DBI.AutoBackCycleUnit = BackUpUnitList.Where(t => t.ID == db.AutoBackCycleUnit.ID).FirstOrDefault();
                else
                    DBI.AutoBackCycleUnit = BackUpUnitList[0];
            }

            ChooseDBPathCommand = new DelegateCommand(ChoosePath);
            ChooseAutoBackUpPathCommand = new DelegateCommand(ChooseAutoBackUpPath);
            // Both create commands stay enabled only while the working copy passes IsValid.
            CreatCommand = new DelegateCommand(Create, () => 
            {
                return (DBI != null) && DBI.IsValid();
            });
            CreatAndWorkCommand = new DelegateCommand(CreateAndWork, () =>
            {
                return (DBI != null) && DBI.IsValid();
            });
            ChangeDefaultName = new DelegateCommand(ChangeName);
            CancelCommand = new DelegateCommand(Cancel);
        }
        #endregion

        #region//选择数据库存储路径
        public IDelegateCommand ChooseDBPathCommand {get;private set;}
        private void ChoosePath()
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // The path can only change for a new entry. When editing, the chosen folder is
                // ignored.
                if (IsNew)
                {
                    DBI.Path = dialog.SelectedPath;
                }
            }

        }
        #endregion

        #region//选择自动备份路径
        public IDelegateCommand ChooseAutoBackUpPathCommand { get; private set; }
        private void ChooseAutoBackUpPath()
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog .Description = LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_CHANGE_BACKUP_PATH");

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                DBI.AutoBackUpPath = dialog.SelectedPath;
            }
        }
        #endregion

        #region //保存选定设置

        public IDelegateCommand CreatCommand { get; private set; }

        public IDelegateCommand CreatAndWorkCommand { get; private set; }
            
        public IDelegateCommand ChangeDefaultName { get; set; }

        private void Create()
        {
            // Creation runs on a background thread. Inside Create, changes to the manager's list
            // are sent to the UI thread with DispatcherInvoke.
            System.Threading.Thread th = new System.Threading.Thread(() =>
            {
                if (Create(DBI, IsNew, DBvm, createDb, !DBI.IsBlankDBType.BoolValue))
                {
                    RaiseCloseRequest(true);

                    // Here the log entry is written only for new entries, whereas CreateAndWork
                    // logs after every successful create.
                    if (IsNew)
                    {
                        DBvm.AddCreateDatabaseLog(DBI.Name);
                    }
                }
            });
            th.IsBackground = true;
            th.Start();
        }

        private void CreateAndWork()
        {
            System.Threading.Thread th = new System.Threading.Thread(() =>
            {
                if (Create(DBI, IsNew, DBvm, createDb, !DBI.IsBlankDBType.BoolValue))
                {
                    IsSetWork = true;
                    RaiseCloseRequest(true);

                    DBvm.AddCreateDatabaseLog(DBI.Name);
                }
            });
            th.IsBackground = true;
            th.Start();
        }

        private void ChangeName()
        {
            // The name swaps between the default pattern and the demo pattern only when it is
            // empty or matches the other pattern for today, so names the user typed are kept. For
            // example, with BoolValue true, "<demo text>_<today>" becomes "<default
            // text>_<today>".
            if ( DBI.IsBlankDBType.BoolValue )
            {
                if (DBI.Name == LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_DBTYPE_DEMO") + "_" + System.DateTime.Now.ToString("yyyyMMdd") || (DBI.Name == ""))
                {
                    DBI.Name = LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_DBDEFAULT_NAME") + "_" + System.DateTime.Now.ToString("yyyyMMdd");
                }
            }
            else
            {
                if (DBI.Name == LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_DBDEFAULT_NAME") + "_" + System.DateTime.Now.ToString("yyyyMMdd") || (DBI.Name == ""))
                {
                    DBI.Name = LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_DBTYPE_DEMO") + "_" + System.DateTime.Now.ToString("yyyyMMdd");
                }
            }
        }

        /// <summary>
        /// Returns false for a null entry, failed validation, a folder that cannot be created,
        /// existing target files, a failed copy or upgrade, or a failed config save. It returns
        /// true only once the full list is saved.
        /// </summary>
        public bool Create(DBModelInstance DBI, bool IsNew, DBManagerViewModel DBvm, bool createDb = true, bool createDemoDb = false)
        {
            if (null == DBI)
                return false;

            string ret = string.Empty;
            // ret receives the validation message, and that message is shown to the user.
            if (!DBI.IsValid( out ret ))
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION", ret));
                return false;
            }

            // Creation and last-login times are stamped together, and only when no creation time
            // exists yet.
            if (!DBI.CreateTime.HasValue)
            {
                DateTime now = DateTime.Now;
                DBI.CreateTime = now;
                DBI.LastLogInTime = now;
            }

            // New IDs use the "N" GUID format: 32 hex digits with no hyphens.
            if (string.IsNullOrEmpty(DBI.ID))
                DBI.ID = Guid.NewGuid().ToString("N");
            
            string dbFile = Path.Combine(DBI.Path, Cal2FileSystem.Instance.StandaloneDbFileName);
            string logFile = Path.Combine(DBI.Path, Cal2FileSystem.Instance.StandaloneLogFileName);

            if (IsNew)
            {
                if (!Directory.Exists(DBI.Path))
                {
                    try
                    {
                        Directory.CreateDirectory(DBI.Path);
                    }
                    catch (Exception e)
                    {
                        Cal2Logger.Instance.Exception(e);
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_SQLITEDB_INVALID_TARGET_PATH");
                        return false;
                    }
                }

                // Refuses a folder that already holds either file. The copies below also pass
                // false, so they will not overwrite.
                if (File.Exists(dbFile) || File.Exists(logFile))
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_SQLITEDB_INVALID_TARGET_PATH");
                    return false;
                }

                if (createDb)
                {
                    try
                    {
                        // The demo template is used only when it was asked for and its factory
                        // file exists; otherwise the blank factory database is copied.
                        if (createDemoDb && File.Exists(Cal2FileSystem.Instance.FACTORY_DEMO_DATABASE_PATH))
                        {
                            File.Copy(Cal2FileSystem.Instance.FACTORY_DEMO_DATABASE_PATH, dbFile, false);
                        }
                        else
                        {
                            File.Copy(Cal2FileSystem.Instance.FACTORY_DATABASE_PATH, dbFile, false);
                        }
                        
                        File.Copy(Cal2FileSystem.Instance.FACTORY_LOGDATABASE_PATH, logFile, false);

                        // The copied file is upgraded before anything else. Next, if
                        // IsEnableTemplateDB is set, ReservedConf migrates data into it.
                        // ReservedConf catches its own errors, so a failed migration does not make
                        // Create return false.
                        if (!ACalStandaloneDbService.UpdateDatabaseFile(dbFile))
                        {
                            ACalMessageBox.ShowResxError("LANG_MODULE_SQLITEDB_UPGRADE_SCRIPTS_FAIL");
                            return false;
                        }
                        //根据模板数据库配置迁移数据 
                        if (IsEnableTemplateDB)
                            ReservedConf(DBI);

                    }
                    catch (Exception e)
                    {
                        // The ID is cleared so that a later call generates a new one.
                        DBI.ID = "";
                        Cal2Logger.Instance.Exception(e);
                        return false;
                    }
                }

                DBI.CheckDbStatus();
                
                // The manager's list is only changed on the UI thread, because this method runs on
                // the worker thread.
                DispatcherInvoke(() =>
                {
                    DBvm.DBList.Add(DBI);
                });
            }
            else
            {
                DispatcherInvoke(() =>
                {
                    // An edit removes and re-inserts the entry at the same index, so list order is
                    // kept. If no entry has the ID, the list is unchanged but the configs are
                    // still saved.
                    DBModelInstance oldDb = DBvm.DBList.FirstOrDefault(t => t.ID == DBI.ID);
                    if (oldDb != null)
                    {
                        int index = DBvm.DBList.IndexOf(oldDb);
                        DBvm.DBList.Remove(oldDb);
                        DBvm.DBList.Insert(index, DBI);
                    }
                });
            }
            // The whole list is written to the total configuration file. SelectedDB moves to the
            // entry only after that write succeeds.
            if (ACalStandaloneDbService.SaveDbConfigs(DBvm.DBList.ToList(), Cal2FileSystem.Instance.DBManagerTotalConfigure))
            {
                DispatcherInvoke(() =>
                {
                    DBvm.SelectedDB = DBI;
                });

                return true;
            }
            return false;
        }

        //迁移其他库项目到新库
        private void ReservedConf(DBModelInstance DBI)
        {
            // 是否成功迁移标识
            bool BolResult = false;
            // Copies data from SourceConfDb into the new file. Both files are upgraded and their
            // versions read, and the copy goes ahead only if the versions are equal. Every early
            // return still runs the finally block.
            int sourceVersion ,targetVSertion;
            string connectionStringSource = "";
            string connectionStringTarget = "";
            bool isOverride = false;// 是否覆盖
            bool isAddNew = false;//是否新增 
            PropertyObserver<ACalDataSyncTool> SyncToolPObserver = null;
            // Set before the try block; the finally block clears it and ProgressText on every
            // path, including early returns.
            IsWorking = true;
            try
            {
                if (null == SourceConfDb)
                {
                    return;
                }
                ProgressText = string.Format("{0}...", LanguageHelper.Instance.GetString("LANG_MODULE_TOOLBOX_SYNCTOOL_CHECKINGSERVERSTATE"));


                string sourceDbPath = string.Empty;
                string targetDbpath = string.Empty;


                bool synchronizeMasterData = true;
                isOverride = true;
                isAddNew = true;
                // Both connection strings take the form "Data Source=<folder>\<standalone db file
                // name>".
                sourceDbPath = Path.Combine(SourceConfDb.Path, Cal2FileSystem.Instance.StandaloneDbFileName);
                connectionStringSource = string.Format("Data Source={0}", sourceDbPath);
                targetDbpath = Path.Combine(DBI.Path, Cal2FileSystem.Instance.StandaloneDbFileName);
                connectionStringTarget = string.Format("Data Source={0}", targetDbpath);

                //升级源数据库并读取版本
                if (!ACalStandaloneDbService.UpdateDatabaseFile(sourceDbPath))
                {
                    return;
                }
                // The context only supplies the connection for the service to open. The version
                // must be read inside the using block, while that connection is still current.
                using (Cal2Context sourceContext = new Cal2Context("ACalStandalone"))
                {
                    sourceContext.Database.Connection.ConnectionString = connectionStringSource;
                    if (!ACalStandaloneDbService.Instance.OpenConnection(sourceContext.Database.Connection))
                    {
                        return;
                    }
                    sourceVersion = ACalStandaloneDbService.Instance.GetDBVersion();
                }

                //升级目标数据库并读取版本
                if (!ACalStandaloneDbService.UpdateDatabaseFile(targetDbpath))
                {
                    return;
                }
                using (Cal2Context targetContext = new Cal2Context("ACalStandalone"))
                {
                    targetContext.Database.Connection.ConnectionString = connectionStringTarget;
                    if (!ACalStandaloneDbService.Instance.OpenConnection(targetContext.Database.Connection))
                    {
                        return;
                    }
                    targetVSertion = ACalStandaloneDbService.Instance.GetDBVersion();
                }

                //数据版本一致
                if (sourceVersion != targetVSertion)
                {
                        return;
                }
               
                if (string.IsNullOrEmpty(connectionStringSource) || string.IsNullOrEmpty(connectionStringTarget))
                {
                    BolResult = false;
                    return;
                }

                // Both override and add-new are on, so existing rows in the target can be replaced
                // and missing ones added.
                var SyncTool = new ACalDataSyncTool(connectionStringSource, connectionStringTarget, isOverride, isAddNew);
                SyncToolPObserver = new PropertyObserver<ACalDataSyncTool>(SyncTool);
                
                // Each change of the sync tool's CurrentItem updates the progress text to "item :
                // child item".
                SyncToolPObserver.RegisterHandler(t => t.CurrentItem, (syncTool) =>
                {
                    //同步项改变
                    ProgressText = string.Format("{0} : {1}", SyncTool.CurrentItem, SyncTool.CurrntChildItemName);
                });

                List<int> syncIDList = new List<int>();
                // Only the system profile, references and DUTs flags come from the dialog. The
                // other switches are false, both dates are default values, and the ID list is
                // empty.
                SyncTool.Migrate(false, false, IsMigratingSystemProfile, IsMigratingReferences, IsMigratingDUTs, false, false, new DateTime(), new DateTime(), syncIDList,false);
                BolResult = true;
            }
            catch (Exception e)
            {
                // Errors are only logged; the user sees no message and Create still continues.
                Cal2Logger.Instance.Exception(e);

                BolResult = false;
            }
            finally
            {
                if (null != SyncToolPObserver)
                {
                    // Disposing the observer stops the progress handler after migration.
                    SyncToolPObserver.Dispose();
                }
                SyncToolPObserver = null;
                ProgressText = "";
                IsWorking = false;
            }
        }
        #endregion

        #region //取消设置
        public IDelegateCommand CancelCommand  { get; private set; }

        private void Cancel()
        {
            RaiseCloseRequest(false);
        }
        #endregion
    }
}
