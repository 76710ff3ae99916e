/*
 * Keeps the standalone SQLite databases usable. It copies factory database files into the user
 * location when they are missing, runs numbered .sql scripts to bring the main database up to
 * date, and reads, writes and syncs the JSON list of configured databases. Initialize is the
 * startup path: it makes sure the main, log and temperature log files exist, sets up the database
 * list, then calls ScriptUpgrade. ScriptUpgrade asks IsNeedUpgrade and then calls StartUpgrade,
 * which runs every newer script in one transaction and stores the new number in the ServerInfo
 * table. All connection work goes through the shared conn field, which each entry point replaces
 * before it calls OpenConnection, so calls must not overlap.
 */
using Cal2.DataAccess;
using Cal2.Dongles.Client.Interfaces;
using Cal2.Util;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Business.Views;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Localization;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using Cal2.SpreadSheet.Utils;

namespace Cal2.Wpf.Business.Helper
{
    #region 单机型 **** Sqlite 数据库更新操作
    /// <summary>
    /// One instance keeps one connection in conn at a time. Instance is the shared object, but the
    /// public constructor allows separate instances, and each has its own conn.
    /// </summary>
    public class ACalStandaloneDbService
    {
        /// <summary>
        /// Table that holds Name/Value text pairs. The schema version is the row whose Name is
        /// 'DbVersion'. CheckDBVersionTable creates the table when it is missing.
        /// </summary>
        private const string VERSION_TABLE_NAME = "ServerInfo";
        /// <summary>
        /// Created eagerly when the class is first used. The static helpers UpdateDatabaseFile and
        /// UpdateDbWithConnectString route through this instance, so they share its conn field.
        /// </summary>
        private static ACalStandaloneDbService _Instance = new ACalStandaloneDbService();
        public static ACalStandaloneDbService Instance { get { return _Instance; } }

        /// <summary>
        /// Set by Initialize, DetectDBIsValid, UpgradeDB, CompressDatabase and
        /// OpenConnection(IDbConnection). Later private calls such as GetDBVersion and
        /// UpdateDBVersion use whatever was set last, and they fail if it is still null.
        /// </summary>
        private IDbConnection conn = null;

        public ACalStandaloneDbService()
        {

        }

        /// <summary>
        /// Stops at the first step that fails and returns false. The script upgrade runs only after
        /// every file exists and the database list is set up.
        /// </summary>
        public bool Initialize(IDbConnection dbConn)
        {
            this.conn = dbConn;
            // The main database is copied from the factory file only when no custom path has been
            // saved yet. A saved custom path means the user already has a database somewhere,
            // which CheckDatabase validates.
            if (string.IsNullOrEmpty(Cal2FileSystem.Instance.CustomDbPath))
            {
                if (!CreateDatabase()) { return false; }
            }
            //@20140418 创建日志数据库
            if (!CreateLogDatabase()) { return false; }
            // The temperature log file lives in its own calibration log directory.
            // CreateTemperatureCalLogDatabase creates that directory first if needed.
            if (!CreateTemperatureCalLogDatabase()) { return false; }

            // This step shows message boxes itself and does not return a result, so it cannot stop
            // initialization.
            CheckAndInitializeDefaultDbConfig();

            // Returns true when no upgrade is needed. It returns false only when an upgrade is
            // attempted and fails.
            return ScriptUpgrade();
        }

        /// <summary>
        /// "Valid" here means the connection opens and the ServerInfo row 'DbVersion' parses to a
        /// non-zero integer. A database without that row reads as 0, so it is reported as invalid.
        /// </summary>
        public bool DetectDBIsValid(IDbConnection dbConn)
        {
            this.conn = dbConn;
            if (!OpenConnection()) { return false; }

            int dbVersion = this.GetDBVersion();
            if (dbVersion != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary> 创建Sqlite 数据库副本</summary>
        public bool CreateDatabase()
        {
            try
            {
                // The copy happens only when the user file is missing, so an existing database is
                // never replaced. The overwrite flag true matters only if the file appears between
                // the check and the copy.
                if (!File.Exists(Cal2FileSystem.Instance.USER_DATABASE_PATH))
                {
                    //刻录的时候对演示版本做了特殊处理
                    if (ACalInstallerProfile.Current.InstallerParameter.EvaluationVersionType == EvaluationVersionTypeOfACalInstaller.Demo
                        && File.Exists(Cal2FileSystem.Instance.FACTORY_DEMO_DATABASE_PATH))
                        File.Copy(Cal2FileSystem.Instance.FACTORY_DEMO_DATABASE_PATH, Cal2FileSystem.Instance.USER_DATABASE_PATH, true);
                    else
                        File.Copy(Cal2FileSystem.Instance.FACTORY_DATABASE_PATH, Cal2FileSystem.Instance.USER_DATABASE_PATH, true);
                    // Saving USER_DATABASE_DIR records that the default location now holds a
                    // database. Later startups then skip the copy step in Initialize.
                    Cal2FileSystem.Instance.SaveCustomDbPath(Cal2FileSystem.Instance.USER_DATABASE_DIR);
                }
                if (string.IsNullOrEmpty(Cal2FileSystem.Instance.CustomDbPath))
                {
                    Cal2FileSystem.Instance.SaveCustomDbPath(Cal2FileSystem.Instance.USER_DATABASE_DIR);
                }
                // Runs even when no copy was made. It clears a read-only attribute on the user
                // file so SQLite can write to it.
                FileSysHelper.RemoveFileReadOnly(Cal2FileSystem.Instance.USER_DATABASE_PATH);
                return true;
            }
            catch (System.Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// Same pattern as CreateDatabase, but for the log database. Any IO error is logged and
        /// reported as false, not thrown.
        /// </summary>
        private bool CreateLogDatabase()
        {
            try
            {
                //@20140418创建日志数据库
                if (!File.Exists(Cal2FileSystem.Instance.USER_ACALLOG_PATH))
                {
                    File.Copy(Cal2FileSystem.Instance.FACTORY_LOGDATABASE_PATH, Cal2FileSystem.Instance.USER_ACALLOG_PATH, true);
                }
                FileSysHelper.RemoveFileReadOnly(Cal2FileSystem.Instance.USER_ACALLOG_PATH);
                return true;
            }
            catch (System.Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }
        /// <summary>
        /// The directory check comes first because File.Copy does not create missing target
        /// directories.
        /// </summary>
        private bool CreateTemperatureCalLogDatabase()
        {
            try
            {
                if (!File.Exists(Cal2FileSystem.Instance.USER_TEMPERATURECALLOG_PATH))
                {
                    if (!Directory.Exists(Cal2FileSystem.Instance.USER_CALIBRATIONLOG_DIR))
                    {
                        Directory.CreateDirectory(Cal2FileSystem.Instance.USER_CALIBRATIONLOG_DIR);
                    }
                    File.Copy(Cal2FileSystem.Instance.FACTORY_TEMPERATURECALLOGDATABASE_PATH, Cal2FileSystem.Instance.USER_TEMPERATURECALLOG_PATH, true);
                }
                FileSysHelper.RemoveFileReadOnly(Cal2FileSystem.Instance.USER_TEMPERATURECALLOG_PATH);
                return true;
            }
            catch (System.Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }
        /// <summary>
        /// 检查是否存在临时文件备份，如果存在，则说明上次执行失败或退出。
        /// 把此文件覆盖数据库，并删除原先的备份文件
        /// </summary>
        private void DetectAndRecoverDatabase()
        {
            // The recovery file is copied over the main database before it is deleted. If the copy
            // throws, the recovery file is left in place for a later attempt, because nothing here
            // catches the exception.
            if (!File.Exists(Cal2FileSystem.Instance.RECOVER_DATABASE_PATH)) return;
            File.Copy(Cal2FileSystem.Instance.RECOVER_DATABASE_PATH, Cal2FileSystem.Instance.USER_DATABASE_PATH, true);
            FileSysHelper.RemoveFileReadOnly(Cal2FileSystem.Instance.USER_DATABASE_PATH);
            // Both attributes are cleared so that the delete of the recovery file is not blocked
            // by a read-only flag.
            FileSysHelper.RemoveFileReadOnly(Cal2FileSystem.Instance.RECOVER_DATABASE_PATH);
            FileSysHelper.DeleteFile(Cal2FileSystem.Instance.RECOVER_DATABASE_PATH);
        }

        ///<summary>升级脚本的执行操作
        /// <returns>返回是否执行了操作</returns>
        ///</summary>
        private bool ScriptUpgrade()
        {
            // IsNeedUpgrade returning false covers a missing script folder, a null connection, a
            // version table that cannot be checked, and a database that is already current. All of
            // these count as success here.
            if (!IsNeedUpgrade()) { return true; }
            return StartUpgrade();
        }

        /// <summary>
        /// Compares the number in the last script file name, after FileSort, with the stored
        /// version. It answers true only when that number is greater.
        /// </summary>
        private bool IsNeedUpgrade()
        {
            DirectoryInfo scriptDirInfo = new DirectoryInfo(Cal2FileSystem.Instance.ScriptFilePath);
            // A missing script folder means nothing to apply. StartUpgrade itself does not make
            // this check.
            if (!scriptDirInfo.Exists) { return false; }
            if (this.conn == null) { return false; }
            //检查整个Patch收集是否有问题,如初起始安装则是空的
            if (!CheckDBVersionTable()) { return false; }

            FileInfo[] sqlFileInfo = scriptDirInfo.GetFiles("*.sql", SearchOption.TopDirectoryOnly);
            if (sqlFileInfo != null && sqlFileInfo.Length != 0)
            {
                sqlFileInfo = FileSort(sqlFileInfo);
                // The number is the text before the first underscore. For example,
                // "0012_AddColumn.sql" becomes "0012_addcolumn", the underscore is found at index
                // 4, and the number is "0012", which parses as 12. A name with no underscore, or
                // one that starts or ends with one, yields "" and fails to parse.
                string fileName = Path.GetFileNameWithoutExtension(sqlFileInfo[sqlFileInfo.Length - 1].FullName).ToLower();
                int startIndex = fileName.IndexOf("_");
                string sqlVersion = "";
                if (startIndex > 0 && startIndex < fileName.Length - 1)
                    sqlVersion = fileName.Substring(0, startIndex);
                int dbversion = GetDBVersion();
                int iSqlVersion = 0;
                // A stored version of 0 blocks the upgrade. That value covers a missing row, an
                // unparsable value and any read error, because GetDBVersion returns 0 in all of
                // these cases.
                if (dbversion > 0 && int.TryParse(sqlVersion, out iSqlVersion) && iSqlVersion > dbversion)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary> 开始升级脚本
        /// </summary>
        /// <param name="scriptNum">-1为所有，否则小于指定数值的</param>
        public bool StartUpgrade(int scriptNum = -1)
        {
            DirectoryInfo scriptDirInfo = new DirectoryInfo(Cal2FileSystem.Instance.ScriptFilePath);
            FileInfo[] sqlFileInfo = scriptDirInfo.GetFiles("*.sql", SearchOption.TopDirectoryOnly);
            if (sqlFileInfo != null && sqlFileInfo.Length != 0)
            {
                sqlFileInfo = FileSort(sqlFileInfo);
                // OpenConnection closes and reopens conn, so the transaction below starts on a
                // fresh connection.
                if (!this.OpenConnection()) return false;

                int myversion = GetDBVersion();
                int sqlVersion = 0;
                int doneVersion = myversion;
                IDbTransaction tran = null;
                string sql = "";
                string fileName = "";
                try
                {
                    // One transaction spans every script. A failure in any of them rolls back all
                    // the earlier ones too, and the stored version stays unchanged.
                    tran = this.conn.BeginTransaction();
                    for (int i = 0; i < sqlFileInfo.Length; i++)
                    {
                        fileName = sqlFileInfo[i].FullName;
                        string scriptName = Path.GetFileNameWithoutExtension(fileName).ToLower();
                        int startIndex = scriptName.IndexOf("_");
                        string strNum = "";
                        if (startIndex > 0 && startIndex < scriptName.Length - 1)
                            strNum = scriptName.Substring(0, startIndex);
                        // Files whose number does not parse, or whose number is not above the
                        // stored version, are skipped without stopping the loop.
                        if (!int.TryParse(strNum, out sqlVersion) || sqlVersion <= myversion) continue;
                        if (scriptNum > 0 && scriptNum < sqlVersion)
                        {
                            break;
                        }
                        //脚本文件执行失败时，是否会跳过继续执行后面的语句。true为跳过。 = {0}.errorignore.sql
                        bool isErrorIgnore = fileName.ToLower().EndsWith(".errorignore.sql");
                        using (StreamReader sr = new StreamReader(fileName, Encoding.UTF8))
                        {
                            string allText = sr.ReadToEnd();
                            // Statements must end with ";" followed directly by CRLF. For example,
                            // "CREATE TABLE A(x);\r\nINSERT INTO A VALUES(1);\r\n" gives two
                            // statements. A statement ending in ";" with LF only stays joined to
                            // the next one, and a final statement without a trailing CRLF keeps
                            // its semicolon.
                            string[] sqls = allText.Split(SQLSENTENSE_TERMINATOR_ARRAY, StringSplitOptions.RemoveEmptyEntries);//2016.06.13 TP173 新数据库创建后，再启动软件出现“Exception text:SQL logic error or missing database near "TRIGGER"
                            if (sqls != null)
                                foreach (string s in sqls)
                                {
                                    sql = s;
                                    if (!string.IsNullOrEmpty(sql))
                                    {
                                        try
                                        {
                                            this.ExecuteSql(tran, sql);
                                        }
                                        catch (Exception ex)
                                        {
                                            // In a file named *.errorignore.sql, a failing
                                            // statement is skipped and the rest of the file still
                                            // runs. In any other file, the failure ends the whole
                                            // upgrade through the outer catch.
                                            if (isErrorIgnore) continue;
                                            throw ex;
                                        }
                                    }

                                }
                        }
                        // Set only after the whole file has been processed, so a file that throws
                        // midway never counts as done.
                        doneVersion = sqlVersion;
                    }
                    // doneVersion holds the number of the last script that was run, or the stored
                    // version when none ran.
                    if (doneVersion > myversion)
                    {
                        // The commit happens only when the version row is written. If it fails,
                        // the transaction is rolled back and the method returns false.
                        if (this.UpdateDBVersion(doneVersion))
                            tran.Commit();
                        else
                        {
                            tran.Rollback();
                            return false;
                        }
                    }
                    else
                        tran.Rollback();

                    return true;
                }
                catch (Exception ex)
                {
                    // The rollback has its own try so that a failure there does not hide the
                    // original exception. The second log entry records the file name and the
                    // statement text that was running last.
                    try
                    {
                        tran.Rollback();
                    }
                    catch { }
                    Cal2Logger.Instance.Exception(ex);
                    Cal2Logger.Instance.Exception(new Exception(Path.GetFileName(fileName) + "\r\n" + sql));
                    return false;
                }
            }
            else
                return true;
        }
        //"\r\n"时多了，查找不到，所以从"\r\n"改为";\r\n"
        private static readonly string[] SQLSENTENSE_TERMINATOR_ARRAY = new string[]
        {
          ";\r\n",
        };
        ///<summary>执行脚本文件
        ///</summary>
        private void ExecuteSql(IDbTransaction trans, string sql)
        {
            // The command is created on the transaction's own connection and bound to that
            // transaction. This makes the statement part of the upgrade's single commit or
            // rollback.
            IDbCommand cmd = trans.Connection.CreateCommand();
            cmd.Transaction = trans;
            cmd.CommandText = sql;
            cmd.ExecuteNonQuery();
        }

        /// <summary>检查数据库中是否存在版本号的标识存在的表
        ///</summary>
        private bool CheckDBVersionTable()
        {
            try
            {
                if (!OpenConnection()) return false;
                IDbCommand cmd = this.conn.CreateCommand();
                // Looks up the table by name in sqlite_master, where SQLite lists every schema
                // object with its type.
                cmd.CommandText = string.Format("Select count(*) From MAIN.[sqlite_master] m where m.type='table' and tbl_name='{0}'", VERSION_TABLE_NAME);//形成SQLSTRING
                object o = cmd.ExecuteScalar();
                if (o != null)
                {
                    int iRet = 0;
                    if (int.TryParse(o.ToString(), out iRet) && iRet > 0)
                    {
                        return true;
                    }
                    string strSql = string.Format("CREATE TABLE {0} (Name text,Value text)", VERSION_TABLE_NAME);
                    cmd.CommandText = strSql;
                    cmd.ExecuteNonQuery();
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        /// <summary>将文件进行排序
        /// </summary>
        private static FileInfo[] FileSort(FileInfo[] scriptFileInfo)
        {
            try
            {
                List<FileInfo> listSqlFile = new List<FileInfo>();
                listSqlFile.AddRange(scriptFileInfo);
                listSqlFile.Sort(new FileComparer());
                return listSqlFile.ToArray();

            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return scriptFileInfo;
            }
        }

        /// <summary> 读取数据库的版本信息
        /// <para>-1 数据库不存在</para>
        /// <para>0  数据库存在，但没有任何标识性的表存在</para>
        ///</summary>
        public int GetDBVersion()
        {
            string strSql = string.Format("SELECT Value FROM {0} WHERE Name='DbVersion'", VERSION_TABLE_NAME);
            try
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = strSql;
                object o = cmd.ExecuteScalar();
                if (o != null)
                {
                    int iver = 0;
                    if (int.TryParse(o.ToString(), out iver))
                        return iver;
                    return 0;
                }
                return 0;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return 0;
            }
        }

        /// <summary>升级数据库版本号，写入对应数值到__DbVersion表
        /// </summary>
        /// <param name="version">脚本文件名中的序号</param>
        /// <returns>布尔类型,true表示更新成功,false表示更新失败</returns>
        private bool UpdateDBVersion(int version)
        {
            bool insert = true;
            string sql = "";
            IDbCommand cmd = conn.CreateCommand();
            sql = string.Format("SELECT COUNT(*) FROM {0} WHERE Name='DbVersion'", VERSION_TABLE_NAME);
            cmd.CommandText = sql;
            // This read is outside the try, so an error in it reaches the caller. In StartUpgrade
            // that caller is the outer catch, which rolls back.
            object count = cmd.ExecuteScalar();
            try
            {
                if (count != null)
                {
                    int icount = int.Parse(count.ToString());
                    if (icount > 0) insert = false;
                }
            }
            catch { }


            if (!insert)
                sql = string.Format("UPDATE {0} SET Value='{1}' where Name='DbVersion'", VERSION_TABLE_NAME, version);
            else
                sql = string.Format("INSERT INTO {0} (Name,Value) VALUES('DbVersion','{1}')", VERSION_TABLE_NAME, version);
            int icount2 = 0;
            try
            {
                cmd.CommandText = sql;
                icount2 = cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            return icount2 > 0;
        }

        /// <summary>如果数据库连接关闭，则重新开启连接
        ///</summary>
        public bool OpenConnection()
        {
            try
            {
                //数据库不存在的时候不能打开，否则增加了数据库为空文件的情况
                if (!File.Exists(Cal2FileSystem.Instance.USER_DATABASE_PATH))
                {
                    return false;
                }
                conn.Close();
                conn.Open();
                return true;
            }
            catch (System.Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }
        /// <summary>
        /// Replaces the shared connection, then reopens it. Later calls on this instance use the
        /// new connection.
        /// </summary>
        public bool OpenConnection(IDbConnection dbConnection)
        {
            conn = dbConnection;
            return OpenConnection();
        }
        /// <summary>更新数据库的配置状态
        ///</summary>
        public static bool UpdateDatabaseFile(string DBFlie)
        {
            using (Cal2Context db = new Cal2Context("ACalStandalone"))
            {
                db.Database.Connection.ConnectionString = Cal2Context.GetStandaloneConnectionString(DBFlie);
                if (!Instance.UpgradeDB(db.Database.Connection))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>更新数据库的配置状态
        ///</summary>
        public static bool UpdateDbWithConnectString(string conn)
        {
            using (Cal2Context db = new Cal2Context("ACalStandalone"))
            {
                db.Database.Connection.ConnectionString = conn;
                if (!Instance.UpgradeDB(db.Database.Connection))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>更新指定的数据库
        ///</summary>
        public bool UpgradeDB(IDbConnection dbConn)
        {
            this.conn = dbConn;
            return this.ScriptUpgrade();
        }

        /// <summary>定制数据库的压缩操作
        ///</summary>
        public void CompressDatabase(IDbConnection dbConn)
        {
            this.conn = dbConn;
            if (!OpenConnection()) return;
            IDbCommand cmd = conn.CreateCommand();
            cmd.CommandText = "VACUUM";
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 检查代码库，如果代码点找不到，则提示出错
        /// </summary>
        /// <returns></returns>
        public bool CheckDatabase(SplashScreen splashScreen = null)
        {
            string customerDBPath = Cal2FileSystem.Instance.CustomDbPath;
            if (!string.IsNullOrEmpty(customerDBPath) && !File.Exists(Cal2FileSystem.Instance.USER_DATABASE_PATH))
            {
                try
                {
                    // Closes the splash screen first so the message box is not hidden behind it. A
                    // null splashScreen throws here, and the empty catch swallows it.
                    splashScreen.Close(new TimeSpan(0, 0, 1));
                }
                catch { }
                StringBuilder info = new StringBuilder();
                info.Append(LanguageHelper.Instance.GetString("LANG_MODULE_USER_NOTFOUND_DBFILE"));
                info.AppendLine(customerDBPath);
                info.AppendLine();
                info.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_MISSING_MSG1"));
                info.AppendLine();
                info.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_MISSING_MSG2"));
                info.AppendLine();
                info.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_MISSING_MSG3"));
                info.AppendLine();
                info.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_MISSING_MSG4"));
                info.AppendLine();
                info.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_MISSING_MSG5"));
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MESSAGE_ERROR"), info.ToString());
                DBManagerViewModel tempViewModel = (new DBManagerViewModel(false, false));
                DBManagerView tempView = new DBManagerView();
                tempView.DataContext = tempViewModel;
                // Modal, so the recheck below sees whatever path the user chose in the manager.
                tempView.ShowDialog();
                if (string.IsNullOrEmpty(Cal2FileSystem.Instance.CustomDbPath) || !File.Exists(Cal2FileSystem.Instance.USER_DATABASE_PATH))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// 检查数据库配置是否为空，为空则设置默认第一个
        /// </summary>
        public static void CheckAndInitializeDefaultDbConfig()
        {
            // All on an empty path list is true, so an empty DBManagerTotalConfigure also leads to
            // a default entry. SaveDbConfigs then writes to no paths.
            if (Cal2FileSystem.Instance.DBManagerTotalConfigure.All(t => !File.Exists(t)))
            {
                ObservableCollection<DBModelInstance> dbList = new ObservableCollection<DBModelInstance>();
                DBModelInstance dbDefault = new DBModelInstance();
                {
                    dbDefault.ID = Guid.NewGuid().ToString("N");
                    dbDefault.Name = LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_DEFAULT");
                    dbDefault.Description = "";
                    DateTime now = DateTime.Now;
                    dbDefault.CreateTime = now;
                    dbDefault.LastLogInTime = now;
                    dbDefault.Path = Path.GetDirectoryName(Cal2FileSystem.Instance.USER_DATABASE_PATH);
                    dbDefault.IsCurrentDB = true;
                    SqliteDBAutoBackupHelper tempBackUp = SqliteDBAutoBackupHelper.ReadAutoBackupSetting();
                    int tempBackupTime = 0;
                    // BackupTime serves as the test for whether earlier backup settings exist. If
                    // it does not parse, auto-backup is switched on with a 7-day cycle to the
                    // default backup folder.
                    if (!Int32.TryParse(tempBackUp.BackupTime, out tempBackupTime))
                    {
                        //默认设置每次启动自动备份当前数据库
                        try
                        {
                            dbDefault.IsAutoBackUp = BoolStr.BoolStrList.FirstOrDefault(t => t.BoolValue);
                            dbDefault.AutoBackUpPath = Path.Combine(Cal2FileSystem.Instance.AUTOBACKUP_DEFAULT_DATABASE_PATH);
                            dbDefault.AutoBackCycleNumber = 7;
                            dbDefault.AutoBackCycleUnit = BackUpUnit.Day;
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }
                    }
                    else
                    {
                        try
                        {
                            // An empty catch means a bad saved date or value leaves the remaining
                            // fields at their defaults, without an error.
                            dbDefault.BackupLastDate = DateTime.Parse(tempBackUp.BackupLastDate);
                            dbDefault.IsAutoBackUp = BoolStr.BoolStrList.FirstOrDefault(t => t.BoolValue == tempBackUp.IsAutoBackup);
                            dbDefault.AutoBackCycleNumber = tempBackupTime;
                            dbDefault.AutoBackCycleUnit = BackUpUnit.BackUpUnitList.FirstOrDefault(t => t.Show.Equals(tempBackUp.BackupTimeUnit));
                            dbDefault.AutoBackUpPath = tempBackUp.BackupLocation;
                        }
                        catch { }
                    }
                }
                dbList.Add(dbDefault);
                // The same JSON goes to every config path, so all copies start out identical.
                if (!SaveDbConfigs(dbList.ToList(), Cal2FileSystem.Instance.DBManagerTotalConfigure))
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_SQLITEDB_PROFILE_UPDATE_ERROR");
                }
            }
            else
            {
                SyncDBManagerProfile(Cal2FileSystem.Instance.DBManagerTotalConfigure);
                // The null-conditional chain gives null when no entry is marked current. The check
                // below treats that as "leave the path alone".
                var path = ReadDbConfigs(Cal2FileSystem.Instance.DBManagerTotalConfigure)?.FirstOrDefault(t => t.IsCurrentDB)?.Path;
                // The path is switched only when it is non-empty, differs from the saved one, and
                // both the main and log database files exist there. Otherwise the saved custom
                // path stays as it is.
                if (!(string.IsNullOrEmpty(path) || Cal2FileSystem.Instance.CustomDbPath == path
                    || !File.Exists(Path.Combine(path, Cal2FileSystem.Instance.StandaloneDbFileName))
                    || !File.Exists(Path.Combine(path, Cal2FileSystem.Instance.StandaloneLogFileName))))
                {
                    Cal2FileSystem.Instance.SaveCustomDbPath(path);
                }
            }
        }

        /// <summary>
        /// 读取数据库配置文件，目前为序列化后的脚本文本
        /// </summary>
        /// <returns>序列化后的数据库列表</returns>
        public static List<DBModelInstance> ReadDbConfigs(List<string> paths)
        {
            for (int i = 0; i < paths.Count; i++)
            {
                if (File.Exists(paths[i]))
                {
                    try
                    {
                        List<DBModelInstance> dbModelInstances = new List<DBModelInstance>();
                        StreamReader reader = new StreamReader(paths[i], Encoding.GetEncoding("utf-8"));
                        var s = reader.ReadToEnd();
                        reader.Close();
                        List<DBModelInstance> dbs = JsonConvert.DeserializeObject<List<DBModelInstance>>(s);
                        // If the JSON is the literal null, dbs is null and AddRange throws. The
                        // catch then moves on to the next path.
                        dbModelInstances.AddRange(dbs);
                        // All is used only to visit every item: the lambda returns true, so
                        // CheckDbStatus runs on each entry.
                        dbModelInstances.All(t =>
                        {
                            t.CheckDbStatus();
                            return true;
                        });
                        return dbModelInstances;
                    }
                    catch
                    {
                        continue;
                    }
                }
            }
            return new List<DBModelInstance>();
        }
        /// <summary>
        /// 保存数据库配置文件
        /// </summary>
        /// <param name="listModules">数据库配置列表</param>
        /// <returns>是否成功</returns>
        public static bool SaveDbConfigs(List<DBModelInstance> listModules, List<string> paths)
        {
            try
            {
                if (listModules != null)
                {
                    listModules.All(t =>
                    {
                        t.CheckDbStatus();
                        return true;
                    });
                    string s = JsonConvert.SerializeObject(listModules);
                    foreach (var path in paths)
                    {
                        FileStream fs = new FileStream(path, FileMode.Create);
                        StreamWriter sw = new StreamWriter(fs, Encoding.GetEncoding("utf-8"));
                        sw.Write(s);
                        sw.Flush();
                        sw.Close();
                        fs.Close();
                    }
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), ex.Message);
                return false;
            }
        }
        /// <summary>更新 当前数据库的最后登录时间
        /// </summary>
        /// <returns></returns>
        public static bool UpdateCurrentDBLastLoginTime(DateTime dt)
        {
            try
            {
                // If no entry is marked current, currentDb is null and the assignment below
                // throws. The catch logs it and the method returns false.
                List<DBModelInstance> DbConfigs = ReadDbConfigs(Cal2FileSystem.Instance.DBManagerTotalConfigure);
                DBModelInstance currentDb = DbConfigs.FirstOrDefault(t => t.IsCurrentDB == true);
                currentDb.LastLogInTime = dt;
                // This finds the same object as currentDb, so removing it and inserting it at the
                // same index keeps the list order unchanged.
                var temp = DbConfigs.First(t => t.ID == currentDb.ID);
                if (temp != null)
                {
                    int count = DbConfigs.IndexOf(temp);
                    DbConfigs.Remove(temp);
                    DbConfigs.Insert(count, currentDb);
                }
                // The result of SaveDbConfigs is not checked, so true here only means no exception
                // was thrown.
                SaveDbConfigs(DbConfigs, Cal2FileSystem.Instance.DBManagerTotalConfigure);
                return true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }
        /// <summary>
        /// 将列表里相邻两个配置文件的最新的同步至另一个。
        /// </summary>
        /// <param name="dbManagerConfigurePaths"></param>
        public static void SyncDBManagerProfile(List<string> dbManagerConfigurePaths)
        {
            if (dbManagerConfigurePaths.Count > 1)
            {
                for (int i = 0; i < dbManagerConfigurePaths.Count - 1; i++)
                {
                    OverwriteTheNewerToTheOther(dbManagerConfigurePaths[i], dbManagerConfigurePaths[i + 1]);
                }
            }
        }
        /// <summary>
        /// Two missing files count as the same. One missing file counts as different. Two existing
        /// files count as the same only when their lengths match and their MD5 hashes of the full
        /// content are equal.
        /// </summary>
        private static bool AreFilesSameContent(FileInfo fileInfo1, FileInfo fileInfo2)
        {
            if (fileInfo1.Exists && fileInfo2.Exists)
            {
                if (fileInfo1.Length == fileInfo2.Length)
                {
                    string md5Text = string.Empty;
                    using (FileStream fileStream1 = fileInfo1.OpenRead())
                    {
                        byte[] buffer1 = new byte[fileStream1.Length];
                        fileStream1.Read(buffer1, 0, buffer1.Length);
                        md5Text = MD5Hash.GetMd5Hash(buffer1);
                    }
                    string md5Text2 = string.Empty;
                    using (FileStream fileStream2 = fileInfo2.OpenRead())
                    {
                        byte[] buffer2 = new byte[fileStream2.Length];
                        fileStream2.Read(buffer2, 0, buffer2.Length);
                        md5Text2 = MD5Hash.GetMd5Hash(buffer2);
                    }
                    if (md5Text == md5Text2)
                    {
                        return true;
                    }
                }
            }
            else if (!fileInfo1.Exists && !fileInfo2.Exists)
            {
                return true;
            }
            return false;
        }
        private static void OverwriteTheNewerToTheOther(string fileName1, string fileName2)
        {
            FileInfo fileInfo1 = new FileInfo(fileName1);
            FileInfo fileInfo2 = new FileInfo(fileName2);
            // The variable is true when the contents differ. Only then is the file with the later
            // write time copied over the other one.
            bool filesAreSameContent = !AreFilesSameContent(fileInfo1, fileInfo2);
            if (filesAreSameContent)
            {
                DateTime dt1 = fileInfo1.LastWriteTime;
                DateTime dt2 = fileInfo2.LastWriteTime;
                // On equal times the first file wins. A missing file reports the earliest possible
                // file time, so an existing file is copied to the missing path.
                if (dt1 >= dt2)
                {
                    fileInfo1.CopyTo(fileName2, true);
                }
                else
                {
                    fileInfo2.CopyTo(fileName1, true);
                }
            }
        }
        /// <summary>
        /// Returns the localized label for the database manager button. There is one text for
        /// offline installs and another for standalone ones.
        /// </summary>
        public static string GetDatabaseManagerButtonName()
        {
            bool isOfflineVersion = false;
            // Offline builds and those with no licensed edition (Unknown), or an installer set to
            // Offline, get the offline label.
            if (ACalProductInfo.SoftwareVersion == WelteNixwareVersion.ACalOfflineNetwork ||
                    ACalProductInfo.SoftwareVersion == WelteNixwareVersion.Unknown)
            {
                isOfflineVersion = true;
            }
            else if (ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.ACalOfflineNetwork)
            {
                isOfflineVersion = true;
            }
            if (isOfflineVersion)
            {
                return LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_OFFLINE_DBMANAGER");
            }
            else
            {
                return LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_STANDALONE_DBMANAGER");
            }
        }

        /// <summary>
        /// True when any configured database reports that it needs a backup. The result comes from
        /// each entry's own IsNeedBackup check.
        /// </summary>
        public bool IsNeedBackup()
        {
            var allDBconfigs = ReadDbConfigs(Cal2FileSystem.Instance.DBManagerTotalConfigure);
            if (allDBconfigs != null)
            {
                return allDBconfigs.Any(t => t.IsNeedBackup());
            }
            else //这个是数据源切换的标识
            {
                return SqliteDBAutoBackupHelper.IsExecuteBackingup();
            }
        }
    }
    #endregion
}
