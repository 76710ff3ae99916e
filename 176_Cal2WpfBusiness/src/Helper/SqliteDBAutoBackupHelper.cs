/*
 * Stores and reads automatic database backup settings in the AutoBackup section of the user's INI
 * file, copies the user database to a dated backup file, and decides whether a backup is due.
 * IsExecuteBackingup reads the settings through ReadAutoBackupSetting, then compares days since
 * BackupLastDate with the cycle from GetBackupCycleDays. That method turns the unit text back into
 * a language key through GetStringInner, which matches localized labels. This is why
 * ReadAutoBackupSetting passes the stored unit through LanguageHelper.GetString.
 */
using System;
using System.IO;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Business.Helper
{
    public class SqliteDBAutoBackupHelper
    {
        public bool IsAutoBackup { get; set; }
        public string BackupLastDate { get; set; }
        public string BackupTime { get; set; }
        public string BackupTimeUnit { get; set; }
        public string BackupLocation { get; set; }
        /// <summary>
        /// Cycle length in days that GetBackupCycleDays returns when the time or unit is empty or
        /// the time is not positive.
        /// </summary>
        public static int DefaultBackTime = 30; //默认备份数据库时间

        /// <summary>
        /// The flag is always written, as TRUE or FALSE. The unit, date and interval are written
        /// only when enabling, so disabling keeps the old values in the file.
        /// </summary>
        public static void WriteAutoBackupSetting(bool isAutoBackup, DateTime backupDate, double backupTime, string backupTimeUnit)
        {
            //第一次点间隔时间按钮，会存配置文件，IsAutoBackup是true
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "AutoBackup", "IsAutoBackup", isAutoBackup.ToString().ToUpper());
            if (isAutoBackup)
            {
                //更新最后备份日期，下次启动判定是否要备份时才有用
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "AutoBackup", "BackupTimeUnit", backupTimeUnit);
                // Stored as yyyy-MM-dd, which IsExecuteBackingup reads back with DateTime.Parse.
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "AutoBackup", "BackupLastDate", backupDate.ToString("yyyy-MM-dd"));
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "AutoBackup", "BackupTime", backupTime.ToString());
            }
        }

        /// <summary>
        /// Same as the overload above, but BackupLastDate is left unchanged, so the next due check
        /// still counts from the previous backup date.
        /// </summary>
        public static void WriteAutoBackupSetting(bool isAutoBackup, double backupTime, string backupTimeUnit)
        {
            //第一次点间隔时间按钮，会存配置文件，IsAutoBackup是true
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "AutoBackup", "IsAutoBackup", isAutoBackup.ToString().ToUpper());
            if (isAutoBackup)
            {
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "AutoBackup", "BackupTimeUnit", backupTimeUnit);
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "AutoBackup", "BackupTime", backupTime.ToString());
            }
        }

        /// <summary>
        /// Builds a new instance from the file on each call; any flag text other than true in some
        /// letter case reads as false.
        /// </summary>
        public static SqliteDBAutoBackupHelper ReadAutoBackupSetting()
        {
            var result = new SqliteDBAutoBackupHelper();
            //boolean会从其他语言转变不同的值,只能转change
            result.IsAutoBackup = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "AutoBackup", "IsAutoBackup").ToUpper() == "TRUE";
            result.BackupLastDate = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "AutoBackup", "BackupLastDate");
            result.BackupTime = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "AutoBackup", "BackupTime");

            // The stored unit is translated here, so BackupTimeUnit holds display text rather than
            // the stored value.
            result.BackupTimeUnit = LanguageHelper.Instance.GetString(INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "AutoBackup", "BackupTimeUnit"));
            result.BackupLocation = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "AutoBackup", "Location");

            return result;
        }

        /// <summary>
        /// Copies the user database into the auto-backup folder as ACalAutoBackup plus today's
        /// yyyy-MM-dd date and .sl3, replacing a copy made earlier the same day. A missing database
        /// does nothing, and every exception is swallowed, so callers never see a failure.
        /// </summary>
        public static void Backup()
        {
            try
            {
                if (!File.Exists(Cal2FileSystem.Instance.USER_DATABASE_PATH))
                    return;

                File.Copy(Cal2FileSystem.Instance.USER_DATABASE_PATH, Cal2FileSystem.Instance.AUTOBACKUP_DATABASE_PATH + "\\ACalAutoBackup"
                                                                      + DateTime.Now.ToString("yyyy-MM-dd") + ".sl3", true);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// 根据备份时间和备份日期类型，计算间隔天数
        /// </summary>
        public static int GetBackupCycleDays(string time, string dateUnit)
        {
            //如果时间为空，返回默认备份数值
            if (string.IsNullOrEmpty(time) || string.IsNullOrEmpty(dateUnit))
            {
                return DefaultBackTime; //返回备份时间
            }
            // Non-numeric text throws here; IsExecuteBackingup catches it and reports no backup
            // due.
            var checkTime = double.Parse(time);
            if (checkTime <= 0)
            {
                return DefaultBackTime; //返回备份时间
            }

            switch (GetStringInner(dateUnit))
            {
                    //rule: year 365 day month 30 day
                    case "LANG_DOMAIN_CALINTERVALDATETYPE_YEAR":
                    // Fractions are truncated, e.g. 1.5 years gives 547.5 and returns 547; 2
                    // months gives 60.
                    return ((int)(checkTime * 365));
                    case "LANG_DOMAIN_CALINTERVALDATETYPE_MONTHS":
                    return ((int)(checkTime * 30));
                    case "LANG_DOMAIN_CALINTERVALDATETYPE_DAYS":
                    return ((int)checkTime);
            }
            // A unit matching none of the three labels yields 9999 days.
            return 9999;
        }

        /// <summary>
        /// Maps a localized unit label back to its key by ordinal comparison with the current
        /// language's text for year, months, then days. It returns an empty string when nothing
        /// matches.
        /// </summary>
        public static string GetStringInner(string stringOut)
        {
            if (LanguageHelper.Instance.GetString("LANG_DOMAIN_CALINTERVALDATETYPE_YEAR").Equals(stringOut))
            {
                return "LANG_DOMAIN_CALINTERVALDATETYPE_YEAR";
            }
            else if (LanguageHelper.Instance.GetString("LANG_DOMAIN_CALINTERVALDATETYPE_MONTHS").Equals(stringOut))
            {
                return "LANG_DOMAIN_CALINTERVALDATETYPE_MONTHS";
            }
            else if (LanguageHelper.Instance.GetString("LANG_DOMAIN_CALINTERVALDATETYPE_DAYS").Equals(stringOut))
            {
                return "LANG_DOMAIN_CALINTERVALDATETYPE_DAYS";
            }

            return "";
        }

        /// <summary>
        /// True only when auto backup is enabled and either no last date is recorded or at least a
        /// full cycle has passed. Any read or parse failure gives false.
        /// </summary>
        public static bool IsExecuteBackingup()
        {
            try
            {
                bool result = false;
                SqliteDBAutoBackupHelper helper = SqliteDBAutoBackupHelper.ReadAutoBackupSetting();
                if (helper.IsAutoBackup)
                {
                    if (string.IsNullOrEmpty(helper.BackupLastDate))
                    {
                        result = true;
                    }
                    else
                    {
                        // The parsed date is at midnight, so the span includes today's elapsed
                        // hours. With a 30-day cycle and the last date 30 days back, the span is
                        // already at least 30 and the backup is due.
                        TimeSpan span = DateTime.Now.Subtract(DateTime.Parse(helper.BackupLastDate));

                        //当间隔时天数大于备份周期时也是执行备份
                        if (span.TotalDays >=
                            SqliteDBAutoBackupHelper.GetBackupCycleDays(helper.BackupTime, helper.BackupTimeUnit))
                        {
                            result = true;
                        }
                    }
                }

                return result;
            }
            catch
            {
                return false;
            }
        }
    }
}
