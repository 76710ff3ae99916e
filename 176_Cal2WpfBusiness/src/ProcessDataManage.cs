/*
 * Stores process data for calibration records as files in a per-record folder, and copies such
 * folders back out for archiving. Log lines are first written to a UTF-8 temp file, which
 * SaveProcessData then stores for each valid record before the temp file is deleted.
 * SaveProcessData and DownLoadProcessData both branch on Cal2Context.IsLoginNetworkVersion(). When
 * it is true they go through FileServiceHelper with the session ID and the server configuration;
 * otherwise they copy between local directories under Cal2FileSystem.Instance.CustomDbPath. Both
 * sides share one folder layout from GetServerPath: [databaseType]/[database or local
 * root]/Record/[folder]/[year]/[month]/[id]. Most failures are logged through Cal2Logger and
 * reported as false rather than thrown.
 */
namespace Cal2.Wpf.Business
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Cal2.DataAccess;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.ServiceRef;
    using Cal2.ServiceRef.FileServiceReference;
    using Cal2.Wpf.ModuleBase;

    /// <summary>
    /// 过程数据管理类
    /// </summary>
    public static class ProcessDataManage
    {
        #region Constants

        /// <summary>
        /// 定压点过程数据的文件夹名称
        /// </summary>
        public const string DUTTargetingProcessDataFolderName = "DialPressureGaugeProcessData";

        /// <summary>
        /// 过程数据日志的文件名称
        /// </summary>
        public const string ProcessLogFileName = "ProcessLogs.txt";
        #endregion

        #region Public Method

        /// <summary>
        /// 向服务器或者本地备份Process处理的Log
        /// </summary>
        /// <param name="records">器具信息</param>
        /// <param name="logs">日志</param>
        /// <returns>true or false</returns>
        public static bool SaveCardinalPointProcessLogs(IEnumerable<CalibrationRecord> records, IEnumerable<string> logs)
        {
            // Every record in the batch gets the same ProcessLogs.txt. The result is true only if
            // each valid record was saved.
            return SaveTextLogs(records, logs, ProcessLogFileName, DUTTargetingProcessDataFolderName);
        }

        /// <summary>
        /// 向服务器或者本地备份Process处理的Log
        /// </summary>
        /// <param name="record">器具信息</param>
        /// <param name="logs">日志</param>
        /// <returns>true or false</returns>
        public static bool SaveCardinalPointProcessLog(CalibrationRecord record, IEnumerable<string> logs)
        {
            // A null record, or one with an empty RecordID, gives false before any file is
            // written.
            return SaveTextLog(record, logs, ProcessLogFileName, DUTTargetingProcessDataFolderName);
        }

        /// <summary>
        /// 向服务器或者本地备份Process处理的Log
        /// </summary>
        /// <param name="record">器具信息</param>
        /// <param name="logFile">日志源文件名</param>
        /// <returns>true or false</returns>
        public static bool SaveCardinalPointProcessLog(CalibrationRecord record, string logFile)
        {
            // Copies an existing file rather than writing lines. It is stored as ProcessLogs.txt
            // whatever name logFile itself has.
            return SaveProcessData(record, logFile, ProcessLogFileName, DUTTargetingProcessDataFolderName);
        }

        /// <summary>
        /// 向服务器或者本地备份Process处理的Log
        /// </summary>
        /// <param name="records">器具信息</param>
        /// <param name="logs">日志</param>
        /// <param name="fileName">日志文件名</param>
        /// <param name="processDataFolderName">日志附件的文件夹名</param>
        /// <returns>true or false</returns>
        public static bool SaveTextLogs(IEnumerable<CalibrationRecord> records, IEnumerable<string> logs, string fileName, string processDataFolderName)
        {
            // A null sequence is rejected. Invalid entries inside it are only filtered out below.
            if (records == null) return false;

            // Records that are null or have an empty RecordID are dropped silently, so a batch of
            // three with one invalid record saves two.
            var validRecords = records.Where(t => IsValidRecord(t)).ToList();
            // Nothing valid to save, so no temp file is created.
            if (validRecords.Count == 0) return false;

            // Null log entries become empty lines, which keeps the line count, e.g. {"a", null,
            // "b"} writes three lines. Null or empty logs give false with nothing written.
            var logLines = logs == null ? new List<string>() : logs.Select(t => t ?? string.Empty).ToList();
            if (logLines.Count == 0) return false;

            string tempFile = null;
            try
            {
                // The temp name carries the local time down to milliseconds in the format
                // ProcessData_yyyyMMddHHmmssfff.txt.
                tempFile = Path.Combine(Path.GetTempPath(), string.Format("ProcessData_{0:yyyyMMddHHmmssfff}.txt", DateTime.Now));
                // Written once, so every record below stores a copy of the same file.
                File.WriteAllLines(tempFile, logLines, Encoding.UTF8);

                bool allSuccess = true;
                foreach (var record in validRecords)
                {
                    // A failed record does not stop the loop, so the remaining records are still
                    // tried.
                    if (!SaveProcessData(record, tempFile, fileName, processDataFolderName))
                    {
                        allSuccess = false;
                    }
                }

                return allSuccess;
            }
            catch (Exception ex)
            {
                // Reached mainly when writing the temp file fails, since SaveProcessData catches
                // its own exceptions.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
            finally
            {
                // Runs on success, failure and exception alike. It comes after every
                // SaveProcessData call has returned, so the temp file is no longer read.
                DeleteTempFile(tempFile);
            }
        }

        /// <summary>
        /// 向服务器或者本地备份Process处理的Log
        /// </summary>
        /// <param name="record">器具信息</param>
        /// <param name="logs">日志</param>
        /// <param name="fileName">日志文件名</param>
        /// <param name="processDataFolderName">日志附件的文件夹名</param>
        /// <returns>true or false</returns>
        public static bool SaveTextLog(CalibrationRecord record, IEnumerable<string> logs, string fileName, string processDataFolderName)
        {
            // Reuses the batch path with a one-element array, so a null record gives false there
            // through the validity filter.
            return SaveTextLogs(new[] { record }, logs, fileName, processDataFolderName);
        }

        /// <summary>
        /// 向服务器或者本地备份Process处理过程产生的文件
        /// </summary>
        /// <param name="record">器具信息</param>
        /// <param name="sourceFile">过程源文件名</param>
        /// <param name="fileName">备份文件名</param>
        /// <param name="processDataFolderName">备份文件的文件夹名</param>
        /// <returns>true or false</returns>
        public static bool SaveProcessData(CalibrationRecord record, string sourceFile, string fileName, string processDataFolderName)
        {
            // Needs a valid record and a source file that exists on disk. Anything else gives
            // false without logging.
            if (!IsValidRecord(record) || string.IsNullOrEmpty(sourceFile) || !File.Exists(sourceFile)) return false;

            // An empty fileName keeps the source's own name, e.g. C:\logs\run.txt is stored as
            // run.txt.
            string targetFileName = string.IsNullOrEmpty(fileName) ? Path.GetFileName(sourceFile) : fileName;
            if (string.IsNullOrEmpty(targetFileName)) return false;

            // An empty folder name falls back to DialPressureGaugeProcessData.
            string folderName = string.IsNullOrEmpty(processDataFolderName) ? DUTTargetingProcessDataFolderName : processDataFolderName;

            try
            {
                // The network login uploads to the file service; otherwise the file is copied into
                // the local store.
                if (Cal2Context.IsLoginNetworkVersion())
                {
                    // The path starts with the DB system type and database name, e.g. type T,
                    // database D and a record created in March give
                    // T/D/Record/folder/[year]/3/RecordID. The month is not zero-padded.
                    // Path.Combine skips the empty segments, so a null CreateDate gives
                    // T/D/Record/folder/RecordID.
                    string serverPath = GetServerPath(Cal2Context.ServerConfiguration.Database, folderName, record.RecordID, record.CreateDate, Cal2Context.ServerConfiguration.DbSystemType.ToString());
                    return SaveFile(Cal2Context.ServerConfiguration.ServerUri, serverPath, sourceFile, targetFileName);
                }

                // No type prefix here: databaseType defaults to an empty string, which
                // Path.Combine skips. The result is
                // CustomDbPath/[StandaloneFileServerName]/Record/folder/[year]/[month]/RecordID.
                string saveDirectory = GetServerPath(GetLocalDBFileServerPath(Cal2FileSystem.Instance.CustomDbPath), folderName, record.RecordID, record.CreateDate);
                return SaveFile(saveDirectory, sourceFile, targetFileName);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="serverUri">服务器路径</param>
        /// <param name="saveDirectory">保存文件夹</param>
        /// <param name="sourceFile">文件</param>
        /// <param name="targetFileName">保存文件名</param>
        /// <returns>是否成功</returns>
        private static bool SaveFile(string serverUri, string saveDirectory, string sourceFile, string targetFileName)
        {
            try
            {
                // The using block disposes the helper even when the upload throws.
                using (FileServiceHelper services = new FileServiceHelper(serverUri))
                {
                    var result = services.UploadFile(
                        GlobalParam.Instance.SessionID,
                        sourceFile,
                        targetFileName,
                        saveDirectory,
                        true);
                    // A non-OK status is logged at Info level with the service's error message,
                    // and the save counts as failed.
                    if (result.Status != CoreServiceResponseStatus.OK)
                    {
                        Cal2Logger.Instance.Info(result.ErrorMessage);
                        return false;
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                // ファイルサーバに接続できない場合はログを出力して終了
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="saveDirectory">保存文件夹</param>
        /// <param name="sourceFile">文件</param>
        /// <param name="targetFileName">保存文件名</param>
        /// <returns>是否成功</returns>
        private static bool SaveFile(string saveDirectory, string sourceFile, string targetFileName)
        {
            try
            {
                // CreateDirectory builds the whole year/month/id chain in one call.
                if (!Directory.Exists(saveDirectory)) Directory.CreateDirectory(saveDirectory);
                // Overwrite is on, so saving again under the same name replaces the earlier file.
                File.Copy(sourceFile, Path.Combine(saveDirectory, targetFileName), true);
                return true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// 备份Process处理的数据
        /// </summary>
        /// <param name="calibrationData">数据</param>
        /// <param name="targetDbConnectString">备份目标文件</param>
        public static void ArchiveProcessData(CalibrationData calibrationData, string targetDbConnectString)
        {           
            // Returns silently, and callers get no result from this method.
            if (calibrationData == null || string.IsNullOrEmpty(targetDbConnectString)) return;

            // The target database's folder is taken from its connection string, e.g. "Data
            // Source=C:\db\cal.db" gives C:\db. Process data then lands in
            // C:\db\[StandaloneFileServerName]\Record\DialPressureGaugeProcessData\[year]\[month]\DataID.
            string sourceFolder = GetSqlitePathFromConnectString(targetDbConnectString);
            string saveDirectory = GetServerPath(GetLocalDBFileServerPath(sourceFolder), DUTTargetingProcessDataFolderName, calibrationData.DataID, calibrationData.CreateDate);

            // The source is whatever store the current login uses (server or CustomDbPath), and
            // the target is the other database's folder. The bool result is discarded.
            DownLoadProcessData(calibrationData, saveDirectory, DUTTargetingProcessDataFolderName);
        } 

        /// <summary>
        /// 获取Process处理的数据从服务器或者本地数据库
        /// </summary>
        /// <param name="calibrationData">数据</param>
        /// <param name="fileDirectory">数据获取的目标文件夹</param>
        /// <param name="processDataFolderName">数据文件夹名</param>
        private static bool DownLoadProcessData(CalibrationData calibrationData, string fileDirectory, string processDataFolderName)
        {
            if (calibrationData == null || string.IsNullOrEmpty(fileDirectory)) 
            {
                return false;
            }

            // An empty folder name falls back to DialPressureGaugeProcessData, the same default
            // used when saving.
            string folderName = string.IsNullOrEmpty(processDataFolderName) ? DUTTargetingProcessDataFolderName : processDataFolderName;

            // 网络版
            if (Cal2Context.IsLoginNetworkVersion())
            {
                // Builds the same layout as SaveProcessData, but keyed by DataID and the data's
                // CreateDate rather than RecordID.
                string fileDirectoryFromServer = GetServerPath(Cal2Context.ServerConfiguration.Database, folderName, calibrationData.DataID, calibrationData.CreateDate, Cal2Context.ServerConfiguration.DbSystemType.ToString());
                // Returns false when the server lists no files for the path.
                return DownLoadProcessData(Cal2Context.ServerConfiguration, fileDirectoryFromServer, fileDirectory);
            }
            else
            {                
                string fileDirectoryFromLocal = GetServerPath(GetLocalDBFileServerPath(Cal2FileSystem.Instance.CustomDbPath), folderName, calibrationData.DataID, calibrationData.CreateDate);
                // Returns false when the local folder is missing or empty.
                return DownLoadProcessData(fileDirectoryFromLocal, fileDirectory);
            }            
        }

        /// <summary>
        /// 获取Process处理的数据从服务器或者本地数据库
        /// </summary>
        /// <param name="serverConfiguration">数据库</param>
        /// <param name="serverPath">数据获取的路径</param>
        /// <param name="fileDirectory">数据获取的目标文件夹</param>
        private static bool DownLoadProcessData(
            Cal2.DataAccess.ServerConfiguration serverConfiguration, string serverPath, string fileDirectory)
        {
            try
            {
                using (FileServiceHelper services = new FileServiceHelper(serverConfiguration.ServerUri))
                {
                    // The server lists the stored file names first. A null or empty list skips
                    // everything below, and the target folder is not created.
                    var files = services.GetDownloadFileNames(
                        GlobalParam.Instance.SessionID,
                        serverPath);
                    if (files != null && files.Length > 0)
                    {
                        if (!Directory.Exists(fileDirectory))
                        {
                            Directory.CreateDirectory(fileDirectory);
                        }

                        bool result = true;
                        foreach (string file in files)
                        {
                            // The server request uses only the file name, while the local target
                            // combines fileDirectory with the name as the server returned it.
                            var downloadResult = services.DownLoadFile(
                                GlobalParam.Instance.SessionID,
                                Path.GetFileName(file),
                                serverPath,
                                Path.Combine(fileDirectory, file));
                            // A failed file is logged and the loop continues, so the other files
                            // still arrive but the result becomes false.
                            if (downloadResult != CoreServiceResponseStatus.OK)
                            {
                                Cal2Logger.Instance.Info(downloadResult.ToString());
                                result = false;
                            }
                        }

                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }

            // Reached on an exception or when there was nothing to download.
            return false;
        }

        /// <summary>
        /// 获取Process处理的数据从服务器或者本地数据库
        /// </summary>
        /// <param name="sourceDirectory">数据获取的路径</param>
        /// <param name="targetDirectory">数据获取的目标文件夹</param>
        private static bool DownLoadProcessData(string sourceDirectory, string targetDirectory)
        {
            try
            {
                // Only files directly in the source folder are copied, because GetFiles is called
                // without subdirectory search.
                if (Directory.Exists(sourceDirectory))
                {
                    string[] files = Directory.GetFiles(sourceDirectory);
                    if (files != null && files.Length > 0)
                    {
                        if (!Directory.Exists(targetDirectory))
                        {
                            Directory.CreateDirectory(targetDirectory);
                        }

                        foreach (string file in files)
                        {
                            // Overwrite is on, so archiving again refreshes files already in the
                            // target.
                            File.Copy(file, Path.Combine(targetDirectory, Path.GetFileName(file)), true);
                        }
                        // True once every copy succeeded. A throwing copy jumps to the catch
                        // instead, leaving earlier copies in place.
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }

            return false;
        }

        /// <summary>
        /// 获取文件夹路径
        /// </summary>
        /// <param name="fileServer">服务器</param>
        /// <param name="processDataFolderName">过程数据文件夹名</param>
        /// <param name="dataID">数据ID</param>
        /// <param name="dateTime">创建日期</param>
        /// <param name="databaseType">数据库类型</param>
        /// <returns>文件夹路径</returns>
        private static string GetServerPath(string fileServer, string processDataFolderName, string dataID, DateTime? dateTime, string databaseType = "")
        {
             // {databaseType}/{fileServer}/Record/{processDataFolderName}/{year}/{month}/{dataID}
            return Path.Combine(
                databaseType,
                fileServer,
                "Record",
                processDataFolderName,
                dateTime == null ? string.Empty : dateTime.Value.Year.ToString(),
                dateTime == null ? string.Empty : dateTime.Value.Month.ToString(),
                dataID);
        }

        /// <summary>
        /// 获取文件夹路径
        /// </summary>
        /// <param name="server">服务器</param>
        /// <returns>文件夹路径</returns>
        private static string GetLocalDBFileServerPath(string server)
        {
            // The local file store lives in a fixed-name subfolder of the given database
            // directory.
            return Path.Combine(server, Cal2FileSystem.Instance.StandaloneFileServerName);
        }

        /// <summary>
        /// 获取文件路径
        /// </summary>
        /// <param name="connectString">数据库连接字符串</param>
        /// <returns>文件夹路径</returns>
        private static string GetSqlitePathFromConnectString(string connectString)
        {
            if (!string.IsNullOrEmpty(connectString))
            {
                // Only the literal "Data Source=" prefix is removed before taking the directory
                // part.
                return Path.GetDirectoryName(connectString.Replace("Data Source=", ""));
            }

            // A null or empty connection string is returned unchanged.
            return connectString;
        }

        /// <summary>
        /// 记录是否有效
        /// </summary>
        /// <param name="record">器具信息</param>
        /// <returns>是否有效</returns>
        private static bool IsValidRecord(CalibrationRecord record)
        {
            // A record without a RecordID cannot form a storage path, so it counts as invalid.
            return record != null && !string.IsNullOrEmpty(record.RecordID);
        }

        /// <summary>
        /// 删除临时文件
        /// </summary>
        /// <param name="tempFile">临时文件路径</param>
        private static void DeleteTempFile(string tempFile)
        {
            // Nothing to do when the temp file was never created, e.g. when computing its name
            // threw.
            if (string.IsNullOrEmpty(tempFile) || !File.Exists(tempFile)) return;

            try
            {
                // Any error while deleting is swallowed, so cleanup never changes the method's
                // result.
                File.Delete(tempFile);
            }
            catch
            {
            }
        }

        #endregion
    }
}
