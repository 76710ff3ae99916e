/*
 * Marks task results as imported by keeping a semicolon-joined list of their GUIDs under one INI
 * section and key in the given file. Every method reads and splits the whole value. AddImportFlag
 * and DeleteImportFlag then write the rejoined list back.
 */
using System.Collections.Generic;
using System.Linq;
using Cal2.Util;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels
{
    /// <summary>
    /// 记录从外部导入到ACal系统的原始数据
    /// 1) 鉴于新APC2维修站需要把测试任务派发到在线站和离线站, 并且结果需要回传给维修站, 维修站用户需要从员工计划中选择. 为了防止重复选择和重复导入ACal系统, 需要防止重复导入.
    ///    需要把TestResultGuid添加到导入标志之后再关闭ACal2.
    /// 2) 当上述操作因为异常导致测试结果未能成功导入ACal系统, 需要进行补偿操作
    /// </summary>
    public static class TestResultImportHelper
    {
        private static string SECTION = "IMPORTFLAG";
        private static string KEY = "TASKRESULTIDLIST";

        public static void AddImportFlag(string filePath, string taskResultGuid)
        {
            string value = INIFile.ReadINIValue(filePath, SECTION, KEY);

            // For example, a stored value of "a;b" with taskResultGuid "c" becomes "a;b;c"; adding
            // "b" again leaves it unchanged, so this method never lists a GUID twice.
            List<string> resultIds = value.Split(new char[] { ';' }).ToList();
            if (!resultIds.Contains(taskResultGuid))
                resultIds.Add(taskResultGuid);
            INIFile.WriteINIValue(filePath, SECTION, KEY, string.Join(";", resultIds));
        }

        public static void DeleteImportFlag(string filePath, string taskResultGuid)
        {
            string value = INIFile.ReadINIValue(filePath, SECTION, KEY);
            List<string> resultIds = value.Split(new char[] { ';' }).ToList();
            // Remove drops only the first matching entry; the rest of the list keeps its order
            // when rejoined.
            if (resultIds.Contains(taskResultGuid))
                resultIds.Remove(taskResultGuid);
            INIFile.WriteINIValue(filePath, SECTION, KEY, string.Join(";", resultIds));
        }

        public static bool IsImported(string filePath, string taskResultGuid)
        {
            string value = INIFile.ReadINIValue(filePath, SECTION, KEY);
            List<string> resultIds = value.Split(new char[] { ';' }).ToList();
            // Matching is exact and case-sensitive, so a GUID stored in different letter case
            // counts as not imported.
            return resultIds.Contains(taskResultGuid);
        }
    }
}
