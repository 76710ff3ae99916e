/*
 * Runs the automatic backup of local standalone databases in a background thread and reports
 * progress to a dialog through the BackupInfo text. The form-load command starts the thread. The
 * thread reads the database configurations and, for each entry whose IsNeedBackup returns true,
 * stages the database file, its log, a one-entry configuration file and the image folder in a
 * temporary folder. It then zips that folder into the entry's AutoBackUpPath and records the
 * backup time. Cancel aborts the thread and closes the dialog with a false result; a finished run
 * closes it with true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Windows;
using System.Windows;
using Cal2.Wpf.Business.ViewModels;
using System.IO;
using System.Threading;
using Cal2.Wpf.Business;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Util;

namespace Cal2.Wpf.App.ViewModel
{
    public class LocalDBBackupViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        private string _BackupInfo;
        /// <summary>
        /// Status text shown by the dialog; every stage of a backup replaces it with the localized
        /// heading, the database name and the current item.
        /// </summary>
        public string BackupInfo
        {
            get { return _BackupInfo; }
            set
            {
                SetPropertyValue(ref this._BackupInfo, value, () => this.BackupInfo);
            }
        }



        public IDelegateCommand CancelCommand
        {
            get;
            private set;
        }

        public IDelegateCommand FormLoadCommand
        {
            get;
            private set;
        }

        public LocalDBBackupViewModel()
            : base(false, false)
        {
            CancelCommand = new DelegateCommand(Cancel);
            FormLoadCommand = new DelegateCommand(FormLoad);
            // Starts with only the heading so the dialog has text before the thread's first
            // update.
            BackupInfo = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_BACKUPDBNOW");
        }

        /// <summary>
        /// Written by FormLoad and read by Cancel, which aborts whatever thread it holds.
        /// </summary>
        Thread backupThread;
        /// <summary>
        /// A background thread keeps the UI responsive and does not hold the process open on exit;
        /// each call starts a new thread and replaces the reference Cancel aborts.
        /// </summary>
        void FormLoad()
        {
            backupThread = new Thread(Backup);
            backupThread.IsBackground = true;
            backupThread.Start();
        }

        public void Backup()
        {
            // Pauses one second before any file work begins.
            Thread.Sleep(1000);

            try
            {
                List<DBModelInstance> dbconfigs = ACalStandaloneDbService.ReadDbConfigs(Cal2FileSystem.Instance.DBManagerTotalConfigure);
                if (dbconfigs != null && dbconfigs.Count > 0)
                {
                    for (int i = 0; i < dbconfigs.Count; i++)
                    {
                        if (dbconfigs[i].IsNeedBackup())
                        {
                            if (Backup(dbconfigs[i]))
                            {
                                // The whole list is saved after each successful backup, so entries
                                // already done keep their new date even if a later entry is
                                // aborted.
                                dbconfigs[i].BackupLastDate = DateTime.Now;
                                ACalStandaloneDbService.SaveDbConfigs(dbconfigs.ToList(), Cal2FileSystem.Instance.DBManagerTotalConfigure);
                            }
                        }
                    }

                    // Closing is marshalled to the UI thread; when the configuration list is null
                    // or empty, no close request is raised here.
                    DispatcherInvoke(() => { RaiseCloseRequest(true); });
                }
            }
            catch (ThreadAbortException)
            { }
            catch (Exception exp)
            {
                Cal2Logger.Instance.Exception(exp);
            }
        }

        /// <summary>
        /// Returns false without touching anything when the main database file is missing. The
        /// temporary folder is deleted and recreated on each call, so it never mixes files from two
        /// databases. The log file and the image folder are optional, but the database file and the
        /// configuration file are always staged.
        /// </summary>
        public bool Backup(DBModelInstance sourceDB)
        {
            string sdbFile = Path.Combine(sourceDB.Path, Cal2FileSystem.Instance.StandaloneDbFileName);
            string sdbLogFile = Path.Combine(sourceDB.Path, Cal2FileSystem.Instance.StandaloneLogFileName);
            string sdbServerFile = Path.Combine(sourceDB.Path, Cal2FileSystem.Instance.StandaloneFileServerName);
            string sdbImageFile = Path.Combine(sourceDB.Path, Cal2FileSystem.Instance.StandloneImageDirectoryName);
            if (!File.Exists(sdbFile))
            {
                return false;
            }

            string desFileLocation = sourceDB.AutoBackUpPath;
            // The millisecond time stamp keeps names distinct between runs, e.g.
            // DalreRex_Lab_AutoBackup_20240101093015123.aedb.
            string desFileName = string.Format("DalreRex_{0}_AutoBackup_{1}.aedb", sourceDB.Name.ChangeConflictFileName(), DateTime.Now.ToString("yyyyMMddHHmmssfff"));


            BackupInfo = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_BACKUPDBNOW")
                                         + "\r\n" + LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_DATABASE")
                                         + ":" + sourceDB.Name
                                         + "..." + desFileName;
            try
            {
                if (Directory.Exists(Cal2FileSystem.Instance.DBTempDeCompressFolder))
                {
                    Directory.Delete(Cal2FileSystem.Instance.DBTempDeCompressFolder, true);
                }
                Directory.CreateDirectory(Cal2FileSystem.Instance.DBTempDeCompressFolder);
                BackupInfo = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_BACKUPDBNOW")
                                            + "\r\n" + LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_DATABASE")
                                            + ":" + sourceDB.Name
                                            + "..." + sdbFile;

                File.Copy(sdbFile, Path.Combine(Cal2FileSystem.Instance.DBTempDeCompressFolder, Cal2FileSystem.Instance.StandaloneDbFileName));

                BackupInfo = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_BACKUPDBNOW")
                                            + "\r\n" + LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_DATABASE")
                                            + ":" + sourceDB.Name
                                            + "..." + sdbLogFile;
                if (File.Exists(sdbLogFile))
                {
                    File.Copy(sdbLogFile, Path.Combine(Cal2FileSystem.Instance.DBTempDeCompressFolder, Cal2FileSystem.Instance.StandaloneLogFileName));
                }
                BackupInfo = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_BACKUPDBNOW")
                                         + "\r\n" + LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_DATABASE")
                                         + ":" + sourceDB.Name
                                         + "..." + LanguageHelper.Instance.GetString("LANG_BUTTON_BASICCONFIG");

                // Writes a configuration holding only this database, so the archive describes
                // itself.
                List<DBModelInstance> sigConfigure = new List<DBModelInstance>() { sourceDB };
                List<string> sigConfigureFile = new List<string>() { Path.Combine(Cal2FileSystem.Instance.DBTempDeCompressFolder, Cal2FileSystem.Instance.StandaloneDbConfigName) };
                ACalStandaloneDbService.SaveDbConfigs(sigConfigure, sigConfigureFile);

                BackupInfo = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_BACKUPDBNOW")
                                         + "\r\n" + LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_DATABASE")
                                         + ":" + sourceDB.Name
                                         + "..." + sdbImageFile;
                if (Directory.Exists(sdbImageFile))
                {
                    FileSysHelper.CopyDirectory(sdbImageFile, Path.Combine(Cal2FileSystem.Instance.DBTempDeCompressFolder, Cal2FileSystem.Instance.StandloneImageDirectoryName), true, true);
                }

                if (!Directory.Exists(desFileLocation))
                {
                    Directory.CreateDirectory(desFileLocation);
                }
                var backupInfoStr = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_BACKUPDBNOW") + "\r\n" + LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_DATABASE")
                                        + ":" + sourceDB.Name
                                        + "..." + LanguageHelper.Instance.GetString("LANG_COMMON_COMPRESS");
                BackupInfo = backupInfoStr;

                // Total size is the staged folder plus the server-file path; GetDirectorySize
                // counts that path only when it is a directory and gives 0 for a plain file or a
                // missing path.
                double totalWrite = 0;
                long size = 0;
                size += GetDirectorySize(Cal2FileSystem.Instance.DBTempDeCompressFolder);
                size += GetDirectorySize(sdbServerFile);


                // The callback adds the bytes written to totalWrite and shows them as a percentage
                // of the size measured above, e.g. 500,000 of 2,000,000 bytes shows 25.00%. The
                // server-file path is passed separately, so it is added from its own location
                // instead of being copied into the temporary folder first.
                ZipHelper.ZipFileDirectory(Cal2FileSystem.Instance.DBTempDeCompressFolder, Path.Combine(desFileLocation, desFileName), new Action<int>((int write) =>
                {
                    totalWrite += write;
                    BackupInfo = backupInfoStr + " " + (totalWrite * 100 / size).ToString("F2") + "%";

                }),
                    new string[] { sdbServerFile }
                    );

                BackupInfo = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_BACKUPDBNOW")
                                         + "\r\n" + LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_DATABASE")
                                         + ":" + sourceDB.Name
                                         + "..." + LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_BACKUPSUCCESS");

                return true;

            }
            catch (ThreadAbortException exp)
            {
                string desFilePath = Path.Combine(desFileLocation, desFileName);
                if (File.Exists(desFilePath))
                {
                    try
                    {
                        File.Delete(desFilePath);
                    }
                    catch
                    { }
                }
                Cal2Logger.Instance.Exception(exp);
                return false;
            }
            catch (Exception exp)
            {
                Cal2Logger.Instance.Exception(exp);
                return false;
            }
        }


        /// <summary>
        /// Adds up file lengths recursively and returns 0 for a path that is not an existing
        /// directory. For example, a folder holding a 10-byte file and a subfolder with a 5-byte
        /// file gives 15.
        /// </summary>
        public static long GetDirectorySize(string dirPath)
        {
            if (!Directory.Exists(dirPath))
                return 0;
            long size = 0;
            DirectoryInfo dirInfo = new DirectoryInfo(dirPath);
            // The Windows system folder with this name, marked hidden, system and directory, is
            // skipped and counts 0.
            if (dirInfo.Name.Equals("System Volume Information") && dirInfo.Attributes.HasFlag((System.IO.FileAttributes.Hidden)) && dirInfo.Attributes.HasFlag((System.IO.FileAttributes.System)) && dirInfo.Attributes.HasFlag((System.IO.FileAttributes.Directory)))
            {
                return 0;
            }
            foreach (FileInfo file in dirInfo.GetFiles())
            {
                size += file.Length;
            }
            DirectoryInfo[] dirs = dirInfo.GetDirectories();
            if (dirs.Length > 0)
            {
                for (int i = 0; i < dirs.Length; ++i)
                {
                    size += GetDirectorySize(dirs[i].FullName);
                }
            }
            return size;
        }





        /// <summary>
        /// Any exception from Abort is ignored, including the one thrown when no thread was ever
        /// started, so the dialog always closes with a false result.
        /// </summary>
        public void Cancel()
        {
            try
            {
                backupThread.Abort();
            }
            catch
            { }
            RaiseCloseRequest(false);
        }
    }
}
