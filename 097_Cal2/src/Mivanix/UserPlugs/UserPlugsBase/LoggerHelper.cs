using System;
using NLog;
using NLog.Targets;
using Cal2.UserPlugs.UserPlugsBase.Utils;

namespace Cal2.UserPlugs.UserPlugsBase
{
    /// <summary>
    /// UserPlugs log utility class
    /// </summary>
    public class LoggerHelper
    {
        /// <summary>
        /// Initialize logger with default values
        /// </summary>
        /// <remarks>
        /// By default, log folder is under %APPDATA%
        /// </remarks>
        public static void Initialize()
        {
            // Logging stays uninitialized when no level is configured in the profile.
            if (!string.IsNullOrEmpty(UserPluginProfile.LogLevel))
            {
                try
                {
                    // The Info default only holds until FromString returns. If parsing throws, the
                    // catch below skips initialization completely.
                    LogLevel level = LogLevel.Info;
                    level = LogLevel.FromString(UserPluginProfile.LogLevel);
                    string logDir = UserPluginConfigManagerBase.APPDATA_LOG_FOLDER;
                    // Keeps at most 10 archive files, archives at 5 MB (5 × 1024 × 1024 = 5242880
                    // bytes) and also archives monthly.
                    Cal2Logger.Instance.Initialize(UserPluginConfigManagerBase.CompanyDirName, UserPluginConfigManagerBase.ClientProductDirName, logDir, level, 10, 1024 * 1024 * 5, FileArchivePeriod.Month);
                }
                catch (Exception)
                {
                }

            }
        }

        /// <summary>
        /// Initializing logger
        /// </summary>
        /// <param name="company">Caller's Company</param>
        /// <param name="product">Product Name</param>
        /// <param name="logDir">Folder for Log</param>
        /// <param name="level">Logging Level</param>
        /// <param name="maxArchiveFiles">Maximum number of archive files that are kept.</param>
        /// <param name="archiveAboveSize">Size in bytes above which log files will be automatically archived.</param>
        public static void Initialize(string company, string product, string logDir, LogLevel level, int maxArchiveFiles, int archiveAboveSize)
        {
            // Logger setup failures are swallowed, so the plugin keeps running without logging and
            // the caller is not told.
            try
            {
                Cal2Logger.Instance.Initialize(company, product, logDir, level, maxArchiveFiles, archiveAboveSize, FileArchivePeriod.Month);
            }
            catch (Exception)
            { }
        }
    }
}
