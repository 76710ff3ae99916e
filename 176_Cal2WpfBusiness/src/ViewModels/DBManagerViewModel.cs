/*
 * Runs a database-manager dialog. It loads the standalone database configurations into DBList and
 * keeps one SelectedDB, and every command works on that entry. The commands create, edit, import,
 * export, move, recover, compress, merge, remove or switch to a database. Most of them confirm
 * through a message box or a settings dialog, then copy the database file, the log file and two
 * image folders under the entry's Path. They then write the whole DBList back with
 * ACalStandaloneDbService.SaveDbConfigs and record the action through AddSystemLog. When the
 * dialog is shown from the main form, several commands restart the application after they change
 * the working database.
 */
using Cal2.Core.Services;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Dongles.Client.Interfaces;
using Cal2.Windows.Interfaces;
using Cal2.Util;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Business.FaceRecognition;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels.DBManager;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using System.Text;

namespace Cal2.Wpf.Business.ViewModels
{
    /// <summary>
    /// Passes itself as the owner into NewDBSettingViewModel. That dialog can then reach this
    /// instance's public members, such as AddCreateDatabaseLog and SetWorkDatabase.
    /// </summary>
    public class DBManagerViewModel : ViewModel
    {
        #region Fields

        string _Title;
        ObservableCollection<DBModelInstance> _DBList;
        /// <summary>
        /// The single entry that nearly every command reads. It is null when DBList is empty, and
        /// the IsSelected... properties below then return false.
        /// </summary>
        DBModelInstance _SelectedDB;
        bool _IsChooseMode;
        /// <summary>
        /// Backs IsShowInMainForm, despite its name. When true, switching or editing the current
        /// database ends in an application restart rather than an in-place reload.
        /// </summary>
        bool _IsShowInLoginForm;
        bool _IsShowMoveDB;
        bool _IsShowRemoveDB;
        bool _IsShowUpgradeNetwork;

        #endregion Fields

        #region Import

        /// <summary>
        /// Filled by MEF composition. UpgradeNetworkVersion resolves it from ServiceLocator if it
        /// is still null, and Setting always overwrites it with a resolved instance.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;

        #endregion Import

        #region Properties

        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue<string>(ref _Title, value, () => Title); }
        }

        public ObservableCollection<DBModelInstance> DBList
        {
            get { return _DBList; }
            set { SetPropertyValue<ObservableCollection<DBModelInstance>>(ref _DBList, value, () => DBList); }
        }

        public DBModelInstance SelectedDB
        {
            get { return _SelectedDB; }
            set { SetPropertyValue<DBModelInstance>(ref _SelectedDB, value, () => SelectedDB); }
        }

        public bool IsChooseMode
        {
            get { return _IsChooseMode; }
            set
            {
                SetPropertyValue<bool>(ref _IsChooseMode, value, () => IsChooseMode);
            }
        }

        /// <summary>
        /// Computed from SelectedDB and raises no change notification of its own. It feeds the
        /// CanExecute predicates set up in the constructor.
        /// </summary>
        public bool IsSelectedDB
        {
            get { return SelectedDB != null; }
        }

        /// <summary>
        /// False when nothing is selected or when the selected entry is not online. This gates
        /// export, merge, select, compress and change.
        /// </summary>
        public bool IsSelectedOnlineDB
        {
            get { return SelectedDB != null && SelectedDB.IsOnline; }
        }

        /// <summary>
        /// False when nothing is selected. Remove is therefore allowed with no selection, and
        /// change is allowed for any online entry that is not already current.
        /// </summary>
        public bool IsSelectedCurrentDB
        {
            get { return SelectedDB != null && SelectedDB.IsCurrentDB; }
        }

        public bool IsShowInMainForm
        {
            get { return _IsShowInLoginForm; }
            set { SetPropertyValue<bool>(ref _IsShowInLoginForm, value, () => IsShowInMainForm); }
        }

        public bool IsShowMoveDB
        {
            get { return _IsShowMoveDB; }
            set { SetPropertyValue<bool>(ref _IsShowMoveDB, value, () => IsShowMoveDB); }
        }

        public bool IsShowRemoveDB
        {
            get { return _IsShowRemoveDB; }
            set { SetPropertyValue<bool>(ref _IsShowRemoveDB, value, () => IsShowRemoveDB); }
        }

        public bool IsShowUpgradeNetwork
        {
            get
            {
                return _IsShowUpgradeNetwork;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsShowUpgradeNetwork, value, () => IsShowUpgradeNetwork);
            }
        }

        #endregion Properties

        /// <summary>
        /// Public field, set only by UpgradeNetworkVersion just before it requests a close. Code
        /// that holds this view model can read it after the dialog closes.
        /// </summary>
        public bool IsRestart = false;

        #region Constructor

        /// <summary>
        /// isShowInMainForm decides whether switching databases restarts the application.
        /// isChooseMode swaps the title for the browse-target text.
        /// </summary>
        public DBManagerViewModel(bool isShowInMainForm, bool isChooseMode = false)
        {
            // The network-upgrade button is shown for every SoftVersion except ACalProfessional.
            IsShowUpgradeNetwork = ACalInstallerProfile.Current.InstallerParameter.SoftVersion != WelteNixwareVersion.ACalProfessional;

            IsShowInMainForm = isShowInMainForm;

            IsChooseMode = isChooseMode;

            //检查是否设置默认数据库配置，若没有进行设置
            ACalStandaloneDbService.CheckAndInitializeDefaultDbConfig();

            // Move and Recover need any selection. Export, Merge, Select and Compress need an
            // online selection. Remove needs the selection not to be current. Change needs an
            // online selection that is not current. The commands without a predicate can always
            // execute.
            NewDBCommand = new DelegateCommand(NewDB);
            ImportDBCommand = new DelegateCommand(ImportDB);
            MoveDBCommand = new DelegateCommand(MoveDB, () => IsSelectedDB);
            RecoverCommand = new DelegateCommand(Recover, () => IsSelectedDB);
            ExportDBCommand = new DelegateCommand(ExportDB, () => IsSelectedOnlineDB);
            MergeDbCommand = new DelegateCommand(Merge, () => IsSelectedOnlineDB);
            SelectDBCommand = new DelegateCommand(SelectedDBFun, () => IsSelectedOnlineDB);
            RemoveDBCommand = new DelegateCommand(RemoveDB, () => !IsSelectedCurrentDB);
            ChangeDBCommand = new DelegateCommand(SetWorkDatabase, () => !IsSelectedCurrentDB && IsSelectedOnlineDB);     
            // Both commands route to the same handler, and the mouse event args are not read.
            ConfigDBCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleClickDatabase);
            DoubleClickDatabaseCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleClickDatabase);
            OpenDatabasePathCommand = new DelegateCommand<DBModelInstance>(OpenDatabasePath);
            CompressCommand = new DelegateCommand(Compress, () => IsSelectedOnlineDB);
            UpgradeNetworkVersionCommand = new DelegateCommand(UpgradeNetworkVersion);
            SettingCommand = new DelegateCommand(Setting);
                 
            if (IsChooseMode)
            {
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_BROWSE_TARGET");
            }
            else
            {
                Title = ACalStandaloneDbService.GetDatabaseManagerButtonName();
            }
            // The default-config check above runs before this read. After the read, the first
            // entry is preselected when the list is not empty.
            DBList = new ObservableCollection<DBModelInstance>(ACalStandaloneDbService.ReadDbConfigs(Cal2FileSystem.Instance.DBManagerTotalConfigure));
            if (DBList != null && DBList.Count > 0)
            {
                SelectedDB = DBList.First();
            }
            // Move is shown for ACalProfessional, or when the global EnableMoveDB flag is true.
            // Remove on the next line follows the same rule with EnableRemoveDB.
            IsShowMoveDB = ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.ACalProfessional || GlobalParam.Instance.EnableMoveDB == true;
            IsShowRemoveDB = ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.ACalProfessional || GlobalParam.Instance.EnableRemoveDB == true;

        }

        #endregion Constructor

        #region NewDB
        public IDelegateCommand NewDBCommand { get; private set; }
        /// <summary>
        /// Opens the settings dialog on a fresh DBModelInstance, with true as the third argument
        /// where editing passes false. The dialog's return value is not checked, only its IsSetWork
        /// flag. SetWorkDatabase then acts on SelectedDB, not on the new model directly.
        /// </summary>
        void NewDB()
        {
            NewDBSettingViewModel modelview = new NewDBSettingViewModel(new DBModelInstance(), this, true, true);

            _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_NewDBSettingView", modelview, MyViewWindow);
            //设置为当前数据库
            if (modelview.IsSetWork)
                SetWorkDatabase();
        }
        #endregion NewDB

        #region 左边按钮功能

        #region DoubleClickDatabase

        public IDelegateCommand DoubleClickDatabaseCommand { get; private set; }

        /// <summary>
        /// Edits SelectedDB in the settings dialog. Nothing happens unless the result is true. If
        /// the edited entry is the current database and its Path now differs from the saved custom
        /// path, the new path is saved. From the main form the application then restarts, so the
        /// next session opens that path.
        /// </summary>
        void DoubleClickDatabase(MouseButtonEventArgs args)
        {
            NewDBSettingViewModel modelview = new NewDBSettingViewModel(SelectedDB, this, false, true);
            bool? b= _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_NewDBSettingView", modelview, MyViewWindow);
            if(b.HasValue && b.Value)
            {
                AddSystemLog("LANG_BUTTON_EDIT", SelectedDB.Name);
                if (SelectedDB.IsCurrentDB && SelectedDB.Path != Cal2FileSystem.Instance.CustomDbPath)
                {
                    Cal2FileSystem.Instance.SaveCustomDbPath(SelectedDB.Path);
                    if (IsShowInMainForm)
                    {
                        // Starts a new instance of the process, then shuts down the running WPF
                        // application so that only the new instance remains.
                        System.Windows.Forms.Application.Restart();
                        Application.Current.Shutdown();
                    }
                }
            }
        }

        #endregion DoubleClickDatabase

        #region OpenDatabasePathCommand

        public IDelegateCommand OpenDatabasePathCommand { get; private set; }

        /// <summary>
        /// Opens the entry's folder in the Windows shell, since Process.Start on a directory path
        /// opens it. If the folder is missing, it shows the localized not-found text followed by
        /// the path.
        /// </summary>
        void OpenDatabasePath(DBModelInstance db)
        {
            if (Directory.Exists(db.Path))
            {
                System.Diagnostics.Process.Start(db.Path);
                AddSystemLog("LANG_MODULESETTINGS_DATABASELOCATION", SelectedDB.Name);
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(LanguageHelper.Instance.GetString("LANG_MODULE_USER_NOTFOUND_DBFILE"));
                sb.AppendLine(db.Path);
                ACalMessageBox.ShowError(sb.ToString());
            }
        }

        #endregion OpenDatabasePathCommand

        #region RemoveDB

        public IDelegateCommand RemoveDBCommand { get; private set; }

        /// <summary>
        /// Removes only the configuration entry; this method deletes no files. The name is captured
        /// before the list changes, and the configs are saved only when Remove actually found the
        /// entry.
        /// </summary>
        void RemoveDB()
        {
            if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_REMOVE_MSG"), SelectedDB.Name)) == MessageBoxResult.Yes)
            {
                string name = SelectedDB.Name;
                if (DBList.Remove(SelectedDB))
                {
                    AddSystemLog("LANG_BUTTON_REMOVE", name);
                    ACalStandaloneDbService.SaveDbConfigs(DBList.ToList(), Cal2FileSystem.Instance.DBManagerTotalConfigure);
                    // For example, removing the only entry leaves Count at 0, so SelectedDB
                    // becomes null and IsSelectedDB turns false.
                    SelectedDB = DBList.Count() > 0 ? DBList.FirstOrDefault() : null;
                }
            }
        }

        #endregion RemoveDB

        #region MoveDB

        public IDelegateCommand MoveDBCommand { get; private set; }

        /// <summary>
        /// Copies the database file, the log file, the file-server folder and the image folder from
        /// the old Path into a chosen folder. It upgrades the copied database, then repoints
        /// SelectedDB.Path and saves the configs. The old files are copied, not deleted.
        /// </summary>
        void MoveDB()
        {
            try
            {
                var dialog = new System.Windows.Forms.FolderBrowserDialog();
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    if (ACalMessageBox.ShowResxQuestion("LANG_BUTTON_MIGRATE", "LANG_COMMON_OPT_QUESTION_MSG") != MessageBoxResult.Yes) return;
                    string oldPath = SelectedDB.Path;
                    string newDbFile = Path.Combine(dialog.SelectedPath, Cal2FileSystem.Instance.StandaloneDbFileName);
                    string newLogFile = Path.Combine(dialog.SelectedPath, Cal2FileSystem.Instance.StandaloneLogFileName);
                    string newImgFile = Path.Combine(dialog.SelectedPath, Cal2FileSystem.Instance.StandaloneFileServerName);
                    string oldDbFile = Path.Combine(oldPath, Cal2FileSystem.Instance.StandaloneDbFileName);
                    string oldLogFile = Path.Combine(oldPath, Cal2FileSystem.Instance.StandaloneLogFileName);
                    string oldImgFile = Path.Combine(oldPath, Cal2FileSystem.Instance.StandaloneFileServerName);
                    string newImgDir = Path.Combine(dialog.SelectedPath, Cal2FileSystem.Instance.StandloneImageDirectoryName);
                    string oldImgDir = Path.Combine(oldPath, Cal2FileSystem.Instance.StandloneImageDirectoryName);
                    // Stops when both the source and the target already hold a database file. If
                    // the source has no database file, the move goes ahead whatever the target
                    // holds.
                    if (File.Exists(oldDbFile) && File.Exists(newDbFile))
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_SQLITEDB_INVALID_TARGET_PATH");
                        return;
                    }

                    if (File.Exists(oldDbFile))
                    {
                        // Overwrite is false, so an existing file at the target throws here. The
                        // catch at the end of the method shows that exception's message.
                        File.Copy(oldDbFile, newDbFile, false);
                        // The schema upgrade runs on the new copy. If it fails, the method returns
                        // before Path changes, so the config still points at the old folder.
                        if (!ACalStandaloneDbService.UpdateDatabaseFile(newDbFile))
                        {
                            ACalMessageBox.ShowResxError("LANG_MODULE_SQLITEDB_UPGRADE_SCRIPTS_FAIL");
                            return;
                        }
                    }

                    if (File.Exists(oldLogFile))
                        File.Copy(oldLogFile, newLogFile, false);
                    // The StandaloneFileServerName entry is handled as a directory and copied
                    // recursively, like the image directory below.
                    if (Directory.Exists(oldImgFile))
                    {
                        FileSysHelper.CopyDirectory(oldImgFile, newImgFile, true, true);
                    }
                    if (Directory.Exists(oldImgDir))
                    {
                        FileSysHelper.CopyDirectory(oldImgDir, newImgDir, true, true);
                    }
                    // Path changes only after every copy succeeds. CheckDbStatus is then called on
                    // the entry with its new location.
                    SelectedDB.Path = dialog.SelectedPath;
                    SelectedDB.CheckDbStatus();
                    // The custom database path and the log entry are written only when saving the
                    // configs succeeds. The custom path is updated only if this entry is the
                    // current database.
                    if (ACalStandaloneDbService.SaveDbConfigs(DBList.ToList(), Cal2FileSystem.Instance.DBManagerTotalConfigure))
                    {
                        if (SelectedDB.IsCurrentDB)
                            Cal2FileSystem.Instance.SaveCustomDbPath(dialog.SelectedPath);
                        AddSystemLog("LANG_BUTTON_CHANGE_PATH", SelectedDB.Name + " " + oldPath + "=>" + dialog.SelectedPath);
                    }
                }
            }
            catch (Exception exp)
            {

                // Any failure in the folder dialog, the copies or the upgrade shows the exception
                // message and leaves the entry's Path unchanged.
                ACalMessageBox.ShowError(exp.Message);
            }
        }
        #endregion MoveDB

        #region Recover

        public IDelegateCommand RecoverCommand { get; private set; }

        /// <summary>
        /// Restores SelectedDB from a chosen backup file. It first makes sure the entry's folder
        /// exists, then keeps a timestamped copy of the current files, then overwrites them from
        /// the backup.
        /// </summary>
        void Recover()
        {
            try
            {
                //添加路径是否存在的判断
                if (!Directory.Exists(SelectedDB.Path))
                    Directory.CreateDirectory(SelectedDB.Path);
            }
            catch
            {
                // Any failure while checking or creating the folder aborts the method before the
                // file dialog opens.
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_ACCESS_DBPATH_FAIL") + SelectedDB.Path);
                return;
            }
            var dialog = new System.Windows.Forms.OpenFileDialog();
            // Starts the file dialog in AutoBackUpPath only when IsAutoBackUp is set and true;
            // otherwise the dialog's default folder is used.
            if (SelectedDB.IsAutoBackUp != null && SelectedDB.IsAutoBackUp.BoolValue)
                dialog.InitialDirectory = SelectedDB.AutoBackUpPath;
            // The two filter entries match the two cases of the switch below.
            dialog.Filter = "ACal Database|*.aedb|SQLite File|*.sl3";
            dialog.Title = LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_SELECT_RECOVERY_FILE");
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
            if (ACalMessageBox.ShowResxQuestion("LANG_COMMON_RECOVERY", "LANG_COMMON_OPT_QUESTION_MSG") != MessageBoxResult.Yes) return;
            string dbFileName = Path.Combine(SelectedDB.Path, Cal2FileSystem.Instance.StandaloneDbFileName);
            string logFileName = Path.Combine(SelectedDB.Path, Cal2FileSystem.Instance.StandaloneLogFileName);
            string imageFileName = Path.Combine(SelectedDB.Path, Cal2FileSystem.Instance.StandaloneFileServerName);
            string imageDirPath = Path.Combine(SelectedDB.Path, Cal2FileSystem.Instance.StandloneImageDirectoryName);

            var srcFileName = dialog.FileName;
            var fileExtension = Path.GetExtension(srcFileName);

            //备份当前数据库文件
            if (File.Exists(dbFileName))
                File.Copy(dbFileName, Path.Combine(SelectedDB.Path, "Cal2_" + DateTime.Now.ToString("yyyyMMddHHmmss") + Path.GetExtension(Cal2FileSystem.Instance.StandaloneDbFileName)), true);
            // The current database file has already been copied to a name made of "Cal2_", the
            // 14-digit local time and the database extension. The switch compares extensions
            // exactly, so an extension that is neither ".sl3" nor ".aedb" copies nothing, and the
            // steps after the switch still run.
            switch (fileExtension)
            {
                // A .sl3 backup is a bare database file, so only the database is replaced and the
                // log file is left as it is.
                case ".sl3":
                    File.Copy(srcFileName, dbFileName, true);
                    break;
                // An .aedb backup is a zip archive, laid out like the ones ExportDB writes. The
                // current log file is backed up with an "ACalLog_" timestamped name before it is
                // replaced.
                case ".aedb":
                    if (File.Exists(logFileName))
                        File.Copy(logFileName, Path.Combine(SelectedDB.Path, "ACalLog_" + DateTime.Now.ToString("yyyyMMddHHmmss") + Path.GetExtension(Cal2FileSystem.Instance.StandaloneLogFileName)), true);

                    // The temp folder is wiped and recreated, so files left from an earlier
                    // import, export or recovery are not mixed into this archive's contents.
                    if (Directory.Exists(Cal2FileSystem.Instance.DBTempDeCompressFolder))
                        Directory.Delete(Cal2FileSystem.Instance.DBTempDeCompressFolder, true);
                    Directory.CreateDirectory(Cal2FileSystem.Instance.DBTempDeCompressFolder);
                    var zipHelper = new ZipHelper();
                    zipHelper.UnZip(srcFileName, Cal2FileSystem.Instance.DBTempDeCompressFolder, "", true);
                    var uzDbFileName = Path.Combine(Cal2FileSystem.Instance.DBTempDeCompressFolder, Cal2FileSystem.Instance.StandaloneDbFileName);
                    var uzlogFileName = Path.Combine(Cal2FileSystem.Instance.DBTempDeCompressFolder, Cal2FileSystem.Instance.StandaloneLogFileName);
                    var uzImageFileName = Path.Combine(Cal2FileSystem.Instance.DBTempDeCompressFolder, Cal2FileSystem.Instance.StandaloneFileServerName);
                    var uzImageDirPath = Path.Combine(Cal2FileSystem.Instance.DBTempDeCompressFolder, Cal2FileSystem.Instance.StandloneImageDirectoryName);
                    // The archive must contain both the database and the log file. Otherwise an
                    // error is shown and the method returns, leaving the unzipped temp folder in
                    // place and the timestamped backup already written.
                    if (File.Exists(uzDbFileName) && File.Exists(uzlogFileName))
                    {
                        File.Copy(uzDbFileName, dbFileName, true);
                        File.Copy(uzlogFileName, logFileName, true);
                        if (Directory.Exists(uzImageFileName))
                        {
                            FileSysHelper.CopyDirectory(uzImageFileName, imageFileName, true, true);
                        }
                        if (Directory.Exists(uzImageDirPath))
                        {
                            FileSysHelper.CopyDirectory(uzImageDirPath, imageDirPath, true, true);
                        }
                    }
                    else
                    {
                        ACalMessageBox.ShowResxError("LANG_MODULE_SQLITEDB_INVALID_BACKUP_FILE");
                        return;
                    }
                    //删除解压的临时数据
                    FileSysHelper.DirectoryDelete(Cal2FileSystem.Instance.DBTempDeCompressFolder);
                    break;
            }

            // The schema upgrade runs only when the dialog is not shown from the main form and the
            // recovered entry is the current database.
            if (!IsShowInMainForm && SelectedDB.IsCurrentDB && !ACalStandaloneDbService.UpdateDatabaseFile(dbFileName))
            {
                ACalMessageBox.ShowResxError("LANG_MODULE_SQLITEDB_UPGRADE_SCRIPTS_FAIL");
                return;
            }

            // A .sl3 recovery into a folder without a log gets a copy of the factory log database,
            // so both files are present.
            if (!File.Exists(logFileName))
                File.Copy(Cal2FileSystem.Instance.FACTORY_LOGDATABASE_PATH, logFileName);

            // Stamps LastLogInTime before the configs are saved, so the saved list carries the new
            // time.
            SelectedDB.LastLogInTime = DateTime.Now;
            bool isSuccess = ACalStandaloneDbService.SaveDbConfigs(DBList.ToList(), Cal2FileSystem.Instance.DBManagerTotalConfigure);
            if (isSuccess)
            {
                AddSystemLog("LANG_COMMON_RECOVERY", SelectedDB.Name + " " + dialog.FileName);
            }
            // Only a recovery of the current database from the main form restarts the application.
            // Other recoveries leave the dialog open.
            if (SelectedDB.IsCurrentDB && IsShowInMainForm)
            {
                System.Windows.Forms.Application.Restart();
                Application.Current.Shutdown();
                return;
            }
        }

        #endregion Recover

        #region SetWorkDatabase

        public IDelegateCommand ChangeDBCommand { get; private set; }

        /// <summary>
        /// Takes one of three paths. Under a network login, it only marks the selection current.
        /// From the main form, it asks first; on Yes it switches, offers backup settings and
        /// restarts. Otherwise, it upgrades the database first, then switches and offers settings.
        /// </summary>
        public void SetWorkDatabase()
        {
            if (Cal2Context.IsLoginNetworkVersion())
            {
                SetSelectedAsCurrentDB();
                return;
            }

            if (IsShowInMainForm)
            {
                // If this question is declined, no switch happens and control falls through to the
                // policy and face-feature reload at the end.
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_QUESTION", "LANG_MODULE_SQLITEDB_SET_WORK_DATABASE_MSG") == MessageBoxResult.Yes)
                {
                    SetSelectedAsCurrentDB();
                    AskForDBSetting();
                    System.Windows.Forms.Application.Restart();
                    Application.Current.Shutdown();
                    return;
                }
            }
            else
            {
                // The schema upgrade runs before the switch, so a database whose upgrade fails
                // does not become current.
                if (!ACalStandaloneDbService.UpdateDatabaseFile(Path.Combine(SelectedDB.Path, Cal2FileSystem.Instance.StandaloneDbFileName)))
                {
                    ACalMessageBox.ShowResxError("LANG_MODULE_SQLITEDB_UPGRADE_SCRIPTS_FAIL");
                    return;
                }
                SetSelectedAsCurrentDB();
                AskForDBSetting();
            }
            // Reached after a switch outside the main form, or after a declined question from the
            // main form. It reloads system policy and face features.
            GlobalParamDAO.LoadSystemPolicy(null);
            FaceFeatureExtractionService.LoadFeatures();
        }

        /// <summary>
        /// Keeps exactly one entry flagged current. It clears every flag, sets SelectedDB's flag,
        /// saves its Path as the custom database path, then persists the whole list.
        /// </summary>
        void SetSelectedAsCurrentDB()
        {
            AddSystemLog("LANG_SQLITEDB_BUTTON_SET_CURRENT", SelectedDB.Name);
            foreach (DBModelInstance db in DBList)
            {
                db.IsCurrentDB = false;
            }
            SelectedDB.IsCurrentDB = true;
            Cal2FileSystem.Instance.SaveCustomDbPath(SelectedDB.Path);
            ACalStandaloneDbService.SaveDbConfigs(DBList.ToList(), Cal2FileSystem.Instance.DBManagerTotalConfigure);
        }

        /// <summary>
        /// Offers the settings dialog only when the entry has no AutoBackUpPath, with No as the
        /// default answer. If the dialog changes the current entry's Path, the custom path is saved
        /// again so it follows the edit.
        /// </summary>
        void AskForDBSetting()
        {
            if (!string.IsNullOrEmpty(SelectedDB.AutoBackUpPath)) return;
            if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                LanguageHelper.Instance.GetString("LANG_SQLITEDB_BUTTON_SET_CURRENT_QUESTIONTIP"), MessageBoxResult.No) != MessageBoxResult.Yes) return;

            NewDBSettingViewModel modelview = new NewDBSettingViewModel(SelectedDB, this, false, true);
            bool? b = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_NewDBSettingView", modelview, MyViewWindow);
            if (b.HasValue && b.Value && SelectedDB.IsCurrentDB && SelectedDB.Path != Cal2FileSystem.Instance.CustomDbPath)
            {
                Cal2FileSystem.Instance.SaveCustomDbPath(SelectedDB.Path);
            }
        }

        #endregion SetWorkDatabase

        #region ConfigDB

        public IDelegateCommand ConfigDBCommand { get; private set; }

        #endregion ConfigDB

        #region SelectDB

        public IDelegateCommand SelectDBCommand { get; private set; }

        /// <summary>
        /// Closes the dialog with a true result, leaving SelectedDB as the chosen entry for whoever
        /// opened it.
        /// </summary>
        void SelectedDBFun()
        {
            if (SelectedDB != null)
            {
                RaiseCloseRequest(true);
            }
        }

        #endregion SelectDB

        #region Export
        public IDelegateCommand ExportDBCommand { get; private set; }

        /// <summary>
        /// Packs SelectedDB into an .aedb zip. A temp folder receives a one-entry config, the
        /// database and log files and both image folders, and is then zipped to the chosen name.
        /// IsCurrentDB is cleared so the packed config is not flagged current, and the finally
        /// block restores it after success, cancel or error.
        /// </summary>
        void ExportDB()
        {
            var isCurrentDB = SelectedDB.IsCurrentDB;
            try
            {
                var dialog = new System.Windows.Forms.SaveFileDialog();
                // The default file name is the entry name, "_", a timestamp and ".aedb", with
                // invalid file-name characters replaced by "_". For example, the name "Lab/A"
                // becomes "Lab_A_" followed by the timestamp.
                dialog.FileName = FileSysHelper.ReplaceInvalidChar(SelectedDB.Name + "_" + DateTimeHelper.GetDefaultTimeStamp() + ".aedb", "_");
                dialog.Filter = "ACal Database| *.aedb";
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string zipName = dialog.FileName;


                    SelectedDB.IsCurrentDB = false;

                    List<DBModelInstance> dbs = new List<DBModelInstance> { SelectedDB };

                    var tempDir = Cal2FileSystem.Instance.DBTempDeCompressFolder;
                    if (Directory.Exists(tempDir))
                    {
                        Directory.Delete(tempDir, true);
                    }
                    Directory.CreateDirectory(tempDir);
                    // The config is written under StandaloneDbConfigName inside the temp folder.
                    // This is the same name ImportDB and Recover look for after unzipping.
                    List<string> fs = new List<string> { Path.Combine(Cal2FileSystem.Instance.DBTempDeCompressFolder, Cal2FileSystem.Instance.StandaloneDbConfigName) };
                    ACalStandaloneDbService.SaveDbConfigs(dbs, fs);
                    // The database and log copies have no existence check, so a missing file
                    // throws. The catch then logs the exception and shows its message.
                    File.Copy(Path.Combine(SelectedDB.Path, Cal2FileSystem.Instance.StandaloneDbFileName), Path.Combine(tempDir, Cal2FileSystem.Instance.StandaloneDbFileName), true);
                    File.Copy(Path.Combine(SelectedDB.Path, Cal2FileSystem.Instance.StandaloneLogFileName), Path.Combine(tempDir, Cal2FileSystem.Instance.StandaloneLogFileName), true);
                    var dbImageFilePath = Path.Combine(SelectedDB.Path, Cal2FileSystem.Instance.StandaloneFileServerName);
                    if (Directory.Exists(dbImageFilePath))
                    {
                        FileSysHelper.CopyDirectory(dbImageFilePath, Path.Combine(tempDir, Cal2FileSystem.Instance.StandaloneFileServerName), true, true);
                    }
                    var dbImageSubDirPath = Path.Combine(SelectedDB.Path, Cal2FileSystem.Instance.StandloneImageDirectoryName);
                    if (Directory.Exists(dbImageSubDirPath))
                    {
                        FileSysHelper.CopyDirectory(dbImageSubDirPath, Path.Combine(tempDir, Cal2FileSystem.Instance.StandloneImageDirectoryName), true, true);
                    }
                    // The temp folder is zipped and then deleted. The folder containing the zip is
                    // opened in the shell afterwards.
                    ZipHelper.ZipFileDirectory(tempDir, zipName);
                    if (Directory.Exists(tempDir))
                        Directory.Delete(tempDir, true);
                    AddSystemLog("LANG_BUTTON_EXPORT", SelectedDB.Name + " " + dialog.FileName);
                    System.Diagnostics.Process.Start(Path.GetDirectoryName(dialog.FileName));
                }
            }
            catch (Exception exp)
            {
                Cal2Logger.Instance.Exception(exp);
                ACalMessageBox.ShowError(exp.Message);
            }
            finally
            {
                SelectedDB.IsCurrentDB = isCurrentDB;
            }
        }

        #endregion Export

        #region ImportDB

        public IDelegateCommand ImportDBCommand { get; private set; }

        /// <summary>
        /// Unzips a chosen .aedb into the temp folder and reads its first config. It clears Path
        /// and ID so the settings dialog must supply a new location, then copies the whole unzipped
        /// folder, config file included, to that location.
        /// </summary>
        void ImportDB()
        {
            try
            {
                var dialog = new System.Windows.Forms.OpenFileDialog();
                dialog.Filter = "ACal Database| *.aedb";
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
                if (Directory.Exists(Cal2FileSystem.Instance.DBTempDeCompressFolder))
                {
                    Directory.Delete(Cal2FileSystem.Instance.DBTempDeCompressFolder, true);
                }
                Directory.CreateDirectory(Cal2FileSystem.Instance.DBTempDeCompressFolder);
                var zipHelper = new ZipHelper();
                zipHelper.UnZip(dialog.FileName, Cal2FileSystem.Instance.DBTempDeCompressFolder, "", false);

                var dbConfigFileName = new List<string> { Path.Combine(Cal2FileSystem.Instance.DBTempDeCompressFolder, Cal2FileSystem.Instance.StandaloneDbConfigName) };
                List<DBModelInstance> dbs = ACalStandaloneDbService.ReadDbConfigs(dbConfigFileName);
                // An archive without a readable config ends quietly, without a message.
                if (dbs == null || dbs.Count == 0) return;
                var dbModel = dbs.First();
                dbModel.Path = "";
                dbModel.ID = "";
                NewDBSettingViewModel modelview = new NewDBSettingViewModel(dbModel, this, true,false, LanguageHelper.Instance.GetString("LANG_SQLITEDB_DB_SETTINGS"));
                bool? b = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_NewDBSettingView", modelview, MyViewWindow);
                if (!b.HasValue || !b.Value) return;

                // Takes the dialog's DBI as the final model and forces it non-current, so
                // importing never switches the working database.
                dbModel = modelview.DBI;
                dbModel.IsCurrentDB = false;

                // Copying happens only after the dialog returned true. CheckDbStatus is called on
                // the model once its files are in place.
                FileSysHelper.CopyDirectory(Cal2FileSystem.Instance.DBTempDeCompressFolder, dbModel.Path, true, true);
                dbModel.CheckDbStatus();
                FileSysHelper.DirectoryDelete(Cal2FileSystem.Instance.DBTempDeCompressFolder);

                AddSystemLog("LANG_BUTTON_IMPORT", SelectedDB.Name + " " + dialog.FileName);
            }
            catch (Exception exp)
            {
                Cal2Logger.Instance.Exception(exp);
                ACalMessageBox.ShowError(exp.Message);
            }
        }

        #endregion ImportDB

        #region MergeDBCommand

        public IDelegateCommand MergeDbCommand { get; private set; }

        void Merge()
        {
            // The third argument is true only when SoftVersion is ACalOfflineNetwork or
            // ACalNetwork. The migration is logged only when its dialog returns true.
            ACalDataMigrationViewModel modelview = new ACalDataMigrationViewModel(SelectedDB, IsShowInMainForm, ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.ACalOfflineNetwork || ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.ACalNetwork);
            bool? b = _uiVisualizer.ShowDialog("Cal2UI_ACalDataMigrationView", modelview, MyViewWindow);
            if (b.HasValue && b.Value)
            {
                AddSystemLog("LANG_BUTTON_MIGRATE", SelectedDB.Name);
            }
        }

        #endregion MergeDBCommand

        #region Compress
        public IDelegateCommand CompressCommand { get; private set; }
        /// <summary>
        /// Opens a Cal2Context named "ACalStandalone" but replaces its connection string with
        /// SelectedDB's before compressing. The compression therefore runs against the selected
        /// database.
        /// </summary>
        void Compress()
        {
            try
            {
                using (var db = new Cal2Context("ACalStandalone"))
                {
                    db.Database.Connection.ConnectionString = SelectedDB.GetCal2ConnectString();
                    ACalStandaloneDbService.Instance.CompressDatabase(db.Database.Connection);
                }
                SelectedDB.CheckDbStatus();
                AddSystemLog("LANG_BUTTON_DEFRAGMENT", SelectedDB.Name);
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_OPERATIONSUCCESS"));
            }
            catch
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_COMPRESSFAILED"));
            }
        }
        #endregion

        #endregion 左边按钮功能

        #region AddCreateDatabaseLog
        /// <summary>
        /// Public wrapper so that other code can log a creation under the create-button text,
        /// because AddSystemLog itself is private.
        /// </summary>
        public void AddCreateDatabaseLog(string dbName)
        {
            AddSystemLog("LANG_BUTTON_CREATE", dbName);
        }
        #endregion AddCreateDatabaseLog

        #region AddSystemLog

        /// <summary>
        /// Writes only when IsRecordSystemLog is set. The type is the localized current module ID
        /// and the title is this dialog's Title. Before login it builds the log with
        /// CreateLogBeforeLogin and an empty first argument; after login it uses CreateLog.
        /// Exceptions inside the try are swallowed, so a logging failure does not interrupt the
        /// command that called it.
        /// </summary>
        void AddSystemLog(string operationTypeResxName, string content)
        {
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                try
                {
                    Cal2.DomainModel.SystemLog log;
                    string type = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(Cal2.Wpf.ModuleBase.ModuleManager.Instance.CurrentModuleID);
                    string title = this.Title;
                    string op = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(operationTypeResxName);
                    if (GlobalParam.Instance.LoginUser == null)
                    {
                        log = Cal2.DomainModel.SystemLog.CreateLogBeforeLogin("", type, title, op, content);
                    }
                    else
                    {
                        log = Cal2.DomainModel.SystemLog.CreateLog(type, title, op, content, "");
                    }
                    
                    SystemLogDAO dao = new SystemLogDAO();
                    bool isSuccess = dao.AddLog(log);
                }
                catch
                {
                }
            }
        }

        #endregion AddSystemLog

        public IDelegateCommand UpgradeNetworkVersionCommand { get; private set; }
        /// <summary>
        /// Shows the network-upgrade dialog. On a true result it offers data migration against the
        /// new ServerConfig, ignoring that dialog's result. It then sets IsRestart and closes this
        /// dialog with true, whether or not the migration was offered or accepted.
        /// </summary>
        void UpgradeNetworkVersion()
        {
            UpgradeACalNetworkViewModel modelview = new UpgradeACalNetworkViewModel(true);
            if (_uiVisualizer == null)
            {
                _uiVisualizer = Cal2.Core.Services.ServiceLocator.Instance.Resolve<IUIVisualizer>();
            }
            bool? b = ModuleManager.Instance.ShowView(_uiVisualizer, modelview.View, modelview, null);
            if (b.HasValue && b.Value)
            {
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_QUESTION", "LANG_MODULE_TOOLBOX_ACALDBMIGRATION_PROMPT") == System.Windows.MessageBoxResult.Yes)
                {
                    ACalDataMigrationViewModel viewModel = new ACalDataMigrationViewModel(modelview.ServerConfig);
                    b=ModuleManager.Instance.ShowView(_uiVisualizer, viewModel.View, viewModel, null);
                }
                IsRestart = true;
                RaiseCloseRequest(true);              
            }
        }

        public IDelegateCommand SettingCommand { get; private set; }
        /// <summary>
        /// Resolves the visualizer from ServiceLocator on every call, replacing the imported one
        /// for all later commands. It then shows DBConfigViewModel's view modally over this window.
        /// </summary>
        void Setting()
        {
            DBConfigViewModel viewMode = new DBConfigViewModel();
            _uiVisualizer = Cal2.Core.Services.ServiceLocator.Instance.Resolve<IUIVisualizer>();
            _uiVisualizer.ShowDialog(viewMode.View, viewMode, MyViewWindow);
        }

    }
}
