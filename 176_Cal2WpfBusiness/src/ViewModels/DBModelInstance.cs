/*
 * Holds the settings and runtime status of one standalone database for binding in the UI, with
 * change notification on most properties through SimpleViewModel. The database file is always
 * located by combining Path with the standalone file name from Cal2FileSystem, and CheckDbStatus,
 * GetDBSize and GetCal2ConnectString all use that same combination. IsValid checks the directory
 * and auto-backup settings, while IsNeedBackup uses the backup settings and the login and backup
 * timestamps to decide whether a backup is due. BackUpUnit supplies the three fixed cycle units
 * with localized display text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using Cal2.Windows.Mvvm;
using Cal2.DataAccess;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using System.Linq.Expressions;
using Cal2.Wpf.ModuleBase.Localization;


namespace Cal2.Wpf.Business.ViewModels
{
    /// <summary>
    /// 数据库实例信息模型，
    /// </summary>
    public class DBModelInstance : SimpleViewModel
    {
        /// <summary>
        /// Plain auto-property without change notification, unlike the bound properties below;
        /// CreateTime and LastLogInTime behave the same way.
        /// </summary>
        public string ID { get; set; }

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, () => Name); }
        }

        private string _Description;
        public string Description
        {
            get { return _Description; }
            set { SetPropertyValue(ref _Description, value, () => Description); }
        }

        private string _Path;
        public string Path
        {
            get { return _Path; }
            set { SetPropertyValue(ref _Path, value, () => Path); }
        }


        /// <summary>
        /// 数据库创建时间
        /// </summary>
        public DateTime? CreateTime { get; set; }

        /// <summary>
        /// 数据库最近登录时间
        /// </summary>
        public DateTime? LastLogInTime { get; set; }

        /// <summary>
        /// 最近一次数据库备份时间
        /// </summary>
        private DateTime? _BackupLastDate;
        public DateTime? BackupLastDate
        {
            get { return _BackupLastDate; }
            set { SetPropertyValue(ref _BackupLastDate, value, () => BackupLastDate); }
        }

        private BoolStr _IsAutoBackUp;
        /// <summary>
        /// 是否启用自动备份
        /// </summary>
        public BoolStr IsAutoBackUp
        {
            get { return _IsAutoBackUp; }
            set { SetPropertyValue(ref _IsAutoBackUp, value, () => IsAutoBackUp); }
        }

        private BoolStr _IsBlankDBType;

        public BoolStr IsBlankDBType
        {
            get { return _IsBlankDBType; }
            set { SetPropertyValue(ref _IsBlankDBType, value, () => IsBlankDBType); }
        }

        private int _AutoBackCycleNumber;
        /// <summary>
        /// 自动备份周期数
        /// </summary>
        public int AutoBackCycleNumber
        {
            get { return _AutoBackCycleNumber; }
            set { SetPropertyValue(ref _AutoBackCycleNumber, value, () => AutoBackCycleNumber); }
        }

        private BackUpUnit _AutoBackCycleUnit;
        /// <summary>
        /// 自动备份周期单位（天/月/年）
        /// </summary>
        public BackUpUnit AutoBackCycleUnit
        {
            get { return _AutoBackCycleUnit; }
            set { SetPropertyValue(ref _AutoBackCycleUnit, value, () => AutoBackCycleUnit); }
        }

        private string _AutoBackUpPath;
        /// <summary>
        /// 自动备份路径
        /// </summary>
        public string AutoBackUpPath
        {
            get { return _AutoBackUpPath; }
            set { SetPropertyValue(ref _AutoBackUpPath, value, () => AutoBackUpPath); }
        }

        /// <summary>
        /// Overload that discards the message from IsValid(out string) and returns only the result.
        /// </summary>
        public bool IsValid()
        {
            string msg;
            return IsValid(out  msg);
        }

        private bool _IsCurrentDB;
        public bool IsCurrentDB
        {
            get { return _IsCurrentDB; }
            set { SetPropertyValue(ref _IsCurrentDB, value, () => IsCurrentDB); }
        }

        private bool _IsOnline;
        public bool IsOnline
        {
            get { return _IsOnline; }
            set { SetPropertyValue(ref _IsOnline, value, () => IsOnline); }
        }

        private string _DBSize;
        public string DBSize
        {
            get { return _DBSize; }
            set { SetPropertyValue(ref _DBSize, value, () => DBSize); }
        }

        /// <summary>
        /// Checks run in order and the first failure returns false. A name and an existing Path
        /// directory are required. When auto backup is on, the backup directory must exist, the
        /// cycle must be positive with a unit set, and the backup path must differ from Path.
        /// IsAutoBackUp is dereferenced, so it must be set before calling.
        /// </summary>
        public bool IsValid(out string msg)
        {
            msg = string.Empty;


            if (string.IsNullOrEmpty(Name) || !Directory.Exists(Path))
                return false;


            if (IsAutoBackUp.BoolValue && !Directory.Exists(AutoBackUpPath))
                return false;

            // && binds tighter than ||, so both halves apply only when auto backup is on. For
            // example, a cycle number of 0 fails only if IsAutoBackUp.BoolValue is true.
            if (IsAutoBackUp.BoolValue && AutoBackCycleNumber <= 0 || (IsAutoBackUp.BoolValue && AutoBackCycleUnit == null))
                return false;

            // string.Equals here is ordinal and case-sensitive, so two paths that differ only in
            // letter case or a trailing separator count as different.
            if (IsAutoBackUp.BoolValue && Directory.Exists(AutoBackUpPath) && Directory.Exists(Path) && AutoBackUpPath.Equals(Path))
                return false;

            return true;
        }

        /// <summary>
        /// 检查Db的一些状态：数据库文件是否存在及其大小
        /// </summary>
        public void CheckDbStatus()
        {
            // IsOnline reflects only whether the database file exists at the moment of this call.
            IsOnline = File.Exists(System.IO.Path.Combine(Path, Cal2FileSystem.Instance.StandaloneDbFileName));
            GetDBSize();
        }

        /// <summary>
        /// Shows the size in megabytes with two decimals. For example, 5,242,880 bytes gives
        /// 5242880 / 1024 / 1024 = 5.00, shown as "5.00MB", and a 1,000-byte file shows "0.00MB". A
        /// missing file yields the localized unknown text instead.
        /// </summary>
        public void GetDBSize()
        {
            string dbfileName = System.IO.Path.Combine(Path, Cal2FileSystem.Instance.StandaloneDbFileName);
            if (!File.Exists(dbfileName))
            {
                DBSize = LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN");
                return;
            }
            FileInfo info = new FileInfo(dbfileName);
            DBSize = (info.Length / 1024.0 / 1024.0).ToString("#0.00") + "MB";
        }

        /// <summary>
        /// 获取Cal2连接字符串
        /// </summary>
        /// <returns></returns>
        public string GetCal2ConnectString()
        {
            // The connection string points at the same file that CheckDbStatus and GetDBSize
            // examine.
            return Cal2Context.GetStandaloneConnectionString(System.IO.Path.Combine(Path, Cal2FileSystem.Instance.StandaloneDbFileName));
        }

        /// <summary>
        /// 根据数据库信息判断是否自动备份
        /// </summary>
        /// <returns></returns>
        public bool IsNeedBackup()
        {
            // Without a backup flag or a cycle unit there is nothing to evaluate, so no backup is
            // reported as due.
            if (IsAutoBackUp == null || AutoBackCycleUnit == null) return false;
            // Any exception raised during the check is swallowed and reported as no backup needed.
            try
            {
                bool IsBack = false;
                if (this.IsAutoBackUp.BoolValue)
                {
                    // When auto backup is on, a database that has never been backed up is due at
                    // once.
                    if (this.BackupLastDate == null)
                    {
                        IsBack = true;
                    }
                    else if (this.LastLogInTime > this.BackupLastDate)
                    {
                        // This is reached only when the last login is later than the last backup.
                        // A null LastLogInTime makes the lifted comparison false, so no backup is
                        // due. For example, if the helper returns 7 days for a cycle of 7 Day, a
                        // backup made 8 days ago gives 8 >= 7, which is true.
                        TimeSpan timeSpan = DateTime.Now.Subtract(this.BackupLastDate.Value);
                        // The unit reaches the helper as its localized display text, not its ID,
                        // so the day count depends on what Show returns.
                        if (timeSpan.TotalDays >= SqliteDBAutoBackupHelper.GetBackupCycleDays(this.AutoBackCycleNumber.ToString(),AutoBackCycleUnit.Show))
                        {
                            IsBack = true;
                        }
                    }
                }
                return IsBack;
            }
            catch { return false; }
        }
    }

    public class BackUpUnit
    {
        /// <summary>
        /// These are shared static instances, and BackUpUnitList holds these same three objects.
        /// Because the class does not override equality, an item selected from the list compares
        /// equal to Day, Month or Year by reference.
        /// </summary>
        public static BackUpUnit Day = new BackUpUnit()
        {
            ID = 1,
            LangRes = "LANG_DOMAIN_CALINTERVALDATETYPE_DAYS"
        };
        public static BackUpUnit Month = new BackUpUnit()
        {
            ID = 2,
            LangRes = "LANG_DOMAIN_CALINTERVALDATETYPE_MONTHS"
        };
        public static BackUpUnit Year = new BackUpUnit()
        {
            ID = 3,
            LangRes = "LANG_DOMAIN_CALINTERVALDATETYPE_YEAR"
        };

        public static List<BackUpUnit> BackUpUnitList = new List<BackUpUnit> {BackUpUnit.Day,BackUpUnit.Month,BackUpUnit.Year};
        public  int ID { get; set; }

        public string LangRes { get; set; }

        public string Show
        {
            //取中文
            get
            {
                string languageValue = LanguageHelper.Instance.GetString(LangRes);
                //如果获取失败那么取英文
                if (languageValue.Equals(string.Empty))
                {
                    // When the lookup returns an empty string, the raw key is shown instead, so a
                    // missing translation still displays something.
                    return LangRes;
                }
                return languageValue;
            }
        }

    }
}
