/*
 * Writes one system log entry for operations on one or more lab devices. Each public AddSystemLog
 * overload accepts a single LabDeviceView or LabDevice, or a collection of either, and a single
 * item is wrapped into a one-element list. The overloads return false when the global
 * IsRecordSystemLog switch is off or the collection is null. Otherwise they pass the device
 * numbers to SaveLabDeviceOperationLog. That method resolves localized log type and subtype names,
 * builds the device-number and certificate texts, and returns the result of SystemLogDAO.AddLog.
 */
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cal2.Wpf.Business
{
    ///<summary>
    ///实验设备操作系统日志记录帮助类
    ///</summary>
    public class LabDeviceSystemLogHelper
    {
        /// <summary>
        /// logType comes from the current module only when the caller leaves logSubType empty. If
        /// the caller supplies a subtype, logType always falls back to the lab management resource
        /// string below.
        /// </summary>
        private static bool SaveLabDeviceOperationLog(IEnumerable<string> labdeviceNums, string certNum, string logSubType, string operationTypeResxName)
        {
            string logType = String.Empty;
            if (String.IsNullOrEmpty(logSubType))//尝试获取当前子模块名
            {
                ModuleInfo moduleInfo;
                ModuleInfo currentModuleInfo;
                // GetModuleInfo returns one ModuleInfo and fills a second through the out
                // parameter. The out value names the log type, and the returned value names the
                // subtype.
                moduleInfo = ModuleManager.Instance.GetModuleInfo(ModuleManager.Instance.CurrentModuleID, out currentModuleInfo);
                // Both names are set only when the out value is non-null. moduleInfo may still be
                // null, in which case the null-conditional passes null to GetString.
                if (currentModuleInfo != null)
                {
                    logType = LanguageHelper.Instance.GetString(currentModuleInfo.ModuleID);
                    logSubType = LanguageHelper.Instance.GetString(moduleInfo?.ModuleID);
                }
            }
            // logType is still empty here when the caller gave a subtype, when the module lookup
            // found nothing, or when the resource lookup returned an empty string.
            if (String.IsNullOrEmpty(logType))//尝试获得当前模块名
            {
                logType = LanguageHelper.Instance.GetString("MODULE_CLASS_LABMANAGEMENT");
            }

            StringBuilder sb = new StringBuilder();
            // Device numbers "A1" and "B2" build "[A1]  [B2]  ", which is trimmed to "[A1]  [B2]"
            // below. The Select projection from the callers runs during this loop, so a null
            // device in the collection throws NullReferenceException here.
            foreach (var labdeviceNum in labdeviceNums)
            {
                sb.Append("[" + labdeviceNum + "]  ");
            }
            String logOperationTypeString = LanguageHelper.Instance.GetString(operationTypeResxName);

            string descString = "";
            string certNumString = "";
            // An empty device collection leaves the description empty, but the entry is still
            // written.
            if (sb.Length > 0)
            {
                descString = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_LABDEVICENUM") + ":  " + sb.ToString().Trim();
            }
            // The certificate text starts with a comma and spaces as its own separator, and it is
            // left empty when no certificate number is given.
            if (!String.IsNullOrEmpty(certNum))
            {
                certNumString = ",     " + LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_CERTNO") + ":   " + certNum;
            }

            SystemLog log = SystemLog.CreateLog(logType, logSubType, logOperationTypeString, descString, certNumString);
            SystemLogDAO LogDAO = new SystemLogDAO();
            return LogDAO.AddLog(log);
        }

        /// <summary>
        /// <param name="labDeviceView">需要记录的No.</param>
        /// <param name="logSubType">需要记录的日志二级分类，为空则为当前模块分类</param>
        /// <param name="operationTypeResxName">需要记录的操作类型资源名</param>
        /// <param name="certNum">需要记录的证书编号</param>
        /// </summary>
        public static bool AddSystemLog(Cal2.DomainModel.TestConfiguration.LabDeviceView labDeviceView, String logSubType, String operationTypeResxName, string certNum = "")
        {
            // A null single device becomes a list holding null. That list passes the null check in
            // the collection overload and fails later when DeviceNo is read.
            return AddSystemLog(new List<Cal2.DomainModel.TestConfiguration.LabDeviceView>() { labDeviceView }, logSubType, operationTypeResxName, certNum);
        }

        public static bool AddSystemLog(IEnumerable<Cal2.DomainModel.TestConfiguration.LabDeviceView> labDeviceViews, String logSubType, String operationTypeResxName, string certNum = "")
        {
            // Logging needs both the global switch and a non-null collection. Either missing
            // returns false without touching the database.
            if (GlobalParam.Instance.IsRecordSystemLog && labDeviceViews != null)
                return SaveLabDeviceOperationLog(labDeviceViews.Select(t => t.DeviceNo), certNum, logSubType, operationTypeResxName);
            else return false;
        }

        /// <summary>
        /// <param name="labDevice">需要记录的No.</param>
        /// <param name="logSubType">需要记录的日志二级分类，为空则为当前模块分类</param>
        /// <param name="operationTypeResxName">需要记录的操作类型资源名</param>
        /// <param name="certNum">需要记录的证书编号</param>
        /// </summary>
        public static bool AddSystemLog(Cal2.DomainModel.TestConfiguration.LabDevice labDevice, String logSubType, String operationTypeResxName, string certNum = "")
        {
            // This has the same wrapping and null behaviour as the LabDeviceView overload above.
            return AddSystemLog(new List<Cal2.DomainModel.TestConfiguration.LabDevice>() { labDevice }, logSubType, operationTypeResxName, certNum);
        }

        public static bool AddSystemLog(IEnumerable<Cal2.DomainModel.TestConfiguration.LabDevice> labDevices, String logSubType, String operationTypeResxName, string certNum = "")
        {
            if (GlobalParam.Instance.IsRecordSystemLog && labDevices != null)
                return SaveLabDeviceOperationLog(labDevices.Select(t => t.DeviceNo), certNum, logSubType, operationTypeResxName);
            else return false;
        }
    }
}
