/*
 * Builds audit log records that carry client, machine, user and culture details alongside a type,
 * sub-type, operation and text content. Every static CreateLog variant starts from
 * CreateLog(GlobalParam), which stamps a new GUID and the current local time and copies defaults
 * from TestConfiguration.GlobalParam.Instance. The caller's type, sub-type and operation then
 * replace those defaults only when the global log source is "ACal"; otherwise the global values
 * stay. Each variant then formats LogContent its own way with localized labels from
 * LanguageHelper, so the global parameters and language must be set up before any log is created.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text;
using System.Xml.Serialization;
using Cal2.Core.Interfaces;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    public class SystemLog:SimpleViewModel,ISequencedObject
    {
        #region 方法

        public SystemLog()
        {
        }

        /// <summary>
        /// ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 客户端IP地址
        /// </summary>
        public string ClientIPAddress { get; set; }

        /// <summary>
        /// 客户端MAC地址
        /// </summary>
        public string MacAddress { get; set; }

        /// <summary>
        /// 客户端ID
        /// </summary>
        public string ClientID { get; set; }

        /// <summary>
        /// 计算机名称
        /// </summary>
        public string ComputerName { get; set; }

        /// <summary>
        /// 登录用户名
        /// </summary>
        public string LoginUserName { get; set; }

        /// <summary>
        /// 标示产生该条日志的来源
        /// </summary>
        public string LogSource { get; set; }

        /// <summary>
        /// 日志类型
        /// </summary>
        public string LogType { get; set; }

        /// <summary>
        /// 日志二级类型
        /// </summary>
        public string LogSubType { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public string OperationType { get; set; }

        /// <summary>
        /// 日志内容
        /// </summary>
        public string LogContent { get; set; }

        /// <summary>
        /// 创建日志时间
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 语言文件名
        /// </summary>
        public string CultureID { get; set; }

        private int _SequenceNumber;

        /// <summary>
        /// NotMapped keeps this out of the database mapping, so the order is lost when a record is
        /// stored and read back.
        /// </summary>
        [NotMapped]
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber); }
        }

        /// <summary>
        /// Shortest form: empty sub-type and operation, and the content is wrapped in the localized
        /// record-number prefix.
        /// </summary>
        public static SystemLog CreateLog(string logType, string content)
        {
            return CreateLog(logType, "", "", content);
        }

        /// <param name="logType">日志类型</param>
        public static SystemLog CreateLog(string logType, string operationType, string content)
        {
            // Same as the four-argument form with an empty sub-type, so the record-number prefix
            // is applied too.
            return CreateLog(logType, "", operationType, content);
        }

        /// <param name="logType">日志类型</param>
        /// <param name="logSubType">日志二级类型</param>
        /// <param name="operationType">操作类型</param>
        /// <param name="content">日志内容</param>
        public static SystemLog CreateLog(string logType, string logSubType, string operationType, string content, bool addRecordPref = true)
        {
            SystemLog log = CreateLog(TestConfiguration.GlobalParam.Instance);
            // Caller values are applied only for the "ACal" log source; for any other source the
            // type, sub-type and operation copied from SystemLogInfo are kept and these arguments
            // are ignored.
            if (TestConfiguration.GlobalParam.Instance.SystemLogInfo.LogSource == "ACal")
            {
                log.LogType = logType;
                log.LogSubType = logSubType;
                // Leading and trailing dots are stripped, so "Save..." is stored as "Save"; null
                // is passed through unchanged.
                log.OperationType = operationType == null ? operationType : operationType.Trim(new char[] { '.' });
            }
            if (addRecordPref)
            {
                // For content "R01" the result is the localized record-number label followed by ":
                // [R01]".
                content = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_RECORDNO") + ": [" + content + "]";
            }
            log.LogContent = content;
            return log;
        }

        /// <param name="logType">日志类型</param>
        /// <param name="logSubType">日志二级类型</param>
        /// <param name="operationType">操作类型</param>
        /// <param name="recordNumList">记录编号集合</param>
        /// <param name="certNumdList">证书编号集合</param>
        /// <param name="recordIDList">记录id集合</param>
        public static SystemLog CreateLog(string logType, string logSubType, string operationType, List<string> recordNumList, List<string> certNumdList, List<string> recordIDList = null)
        {
            // Content is built from lists: each non-empty list becomes a localized label plus its
            // items in brackets, and the parts are joined with ";    ".
            SystemLog log = CreateLog(TestConfiguration.GlobalParam.Instance);
            if (TestConfiguration.GlobalParam.Instance.SystemLogInfo.LogSource == "ACal")
            {
                log.LogType = logType;
                log.LogSubType = logSubType;
                log.OperationType = operationType == null ? operationType : operationType.Trim(new char[] { '.' });
            }
            string recordNumStr = "";
            string certNumStr = "";
            string recordIdStr = "";
            // Login and logout operations get no content, so LogContent stays null; the match is
            // made on the operationType argument as passed, before the dot trimming above.
            if (operationType == LanguageHelper.Instance.GetString("USER_MODULE_USER_LOGIN"))
            {
                //登录日志
            }
            else if (operationType == LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_LOGOUT"))
            {
                //登出日志
            }
            else
            {
                if (recordNumList != null && recordNumList.Count > 0)
                {
                    foreach (string num in recordNumList)
                    {
                        // Items "A" and "B" build " [A] [B]", giving the record-number label then
                        // ": [A] [B]".
                        recordNumStr = recordNumStr + " [" + num + "]";
                    }
                    log.LogContent = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_RECORDNO") + ":" + recordNumStr;
                }
                // Record IDs are added only when IsEnableRecordID is on, even if recordIDList has
                // items.
                if (TestConfiguration.GlobalParam.Instance.IsEnableRecordID)
                {
                    if (recordIDList != null && recordIDList.Count > 0)
                    {
                        foreach (string num in recordIDList)
                        {
                            recordIdStr = recordIdStr + " [" + num + "]";
                        }
                        // When there were no record numbers LogContent is still null here, and C#
                        // string concatenation turns that into text that starts with the ";    "
                        // separator.
                        log.LogContent = log.LogContent + ";    " + LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_RECORDID") + ":" + recordIdStr;
                    }
                }
                if (certNumdList != null && certNumdList.Count > 0)
                {
                    foreach (string num in certNumdList)
                    {
                        certNumStr = certNumStr + " [" + num + "]";
                    }
                    log.LogContent = log.LogContent + ";    " + LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_CERTNO") + ":" + certNumStr;
                }
            }
            return log;
        }

        /// <param name="logType">日志类型</param>
        /// <param name="logSubType">日志二级类型</param>
        /// <param name="operationType">操作类型</param>
        /// <param name="factoryNumt">出厂编号</param>
        /// <param name="instrumentType">仪器类型</param>
        public static SystemLog CreateLog(string logType, string logSubType, string operationType, string factoryNumt, string instrumentType)
        {
            SystemLog log = CreateLog(TestConfiguration.GlobalParam.Instance);
            if (TestConfiguration.GlobalParam.Instance.SystemLogInfo.LogSource == "ACal")
            {
                log.LogType = logType;
                log.LogSubType = logSubType;
                log.OperationType = operationType == null ? operationType : operationType.Trim(new char[] { '.' });
            }
            // Joined with no separator and no label: "F123" and "Meter" give "F123Meter".
            log.LogContent = factoryNumt + instrumentType;
            return log;
        }


        /// <param name="userName">未登录时，记录登录用户</param>
        /// <param name="logType">日志类型</param>
        /// <param name="logSubType">日志二级类型</param>
        /// <param name="operationType">操作类型</param>
        /// <param name="content">日志内容</param>
        public static SystemLog CreateLogBeforeLogin(string userName, string logType, string logSubType, string operationType, string content)
        {
            // For use before anyone is logged in: the user name comes from the argument, replacing
            // whatever the global LoginUser gave.
            SystemLog log = CreateLog(TestConfiguration.GlobalParam.Instance);
            if (TestConfiguration.GlobalParam.Instance.SystemLogInfo.LogSource == "ACal")
            {
                log.LogType = logType;
                log.LogSubType = logSubType;
                log.OperationType = operationType == null ? operationType : operationType.Trim(new char[] { '.' });
            }
            log.LoginUserName = userName;
            string temp = content;
            // Login and logout content is stored as given; any other operation wraps it in the
            // record-number prefix, and the check uses the untrimmed operationType.
            if (operationType == LanguageHelper.Instance.GetString("USER_MODULE_USER_LOGIN"))
            {
                //登录记录
            }
            else if (operationType == LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_LOGOUT"))
            {
                //登出记录
            }
            else
            {
                content = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_RECORDNO") + ": [" + temp + "]";
            }
            log.LogContent = content;
            return log;
        }

        /// <param name="globalParam">读取程序做的全局参数设定</param>
        public static SystemLog CreateLog(TestConfiguration.GlobalParam globalParam)
        {
            // Base record used by every other creator and by the builders; LogContent is left null
            // for the caller to fill.
            SystemLog sysLog = new SystemLog();
            sysLog.ID = Guid.NewGuid().ToString();
            sysLog.ClientID = TestConfiguration.TestConfigurationGlobal.ClientID;
            sysLog.ComputerName = globalParam.SystemLogInfo.ComputerName;
            sysLog.CultureID = LanguageHelper.Instance.CurrentCulture;
            sysLog.CreateDate = DateTime.Now;
            // A null LoginUser leaves the user name null instead of throwing.
            sysLog.LoginUserName = globalParam.LoginUser == null ? null : globalParam.LoginUser.UserName;
            sysLog.LogSource = globalParam.SystemLogInfo.LogSource;
            sysLog.LogType = globalParam.SystemLogInfo.LogType;
            sysLog.LogSubType = globalParam.SystemLogInfo.LogSubType;
            sysLog.OperationType = globalParam.SystemLogInfo.OperationType;
            sysLog.ClientIPAddress = globalParam.SystemLogInfo.ClientIPAddress;
            sysLog.MacAddress = globalParam.SystemLogInfo.MacAddress;
            return sysLog;
        }
        #endregion
    }
}
