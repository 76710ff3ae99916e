/*
 * Runs as a command-line helper that does one task chosen by its arguments and reports the result
 * through its exit code. The first argument is tried as a log level and is also the mode keyword.
 * Logging starts before any branch so that every path can log. The branches are tested in order:
 * "FIPS" runs the registry fix; a second argument of "START-WINMGMT" decodes a path from the first
 * argument and opens the WMI service; "UNZIP" with exactly three arguments extracts an archive.
 * The decoded path is kept in static fields so that UACApplication can find the culture file
 * later.
 */
using Cal2.Wpf.Business.UAC.RegistryFix;
using System;
using System.Text;
using Microsoft.Win32;
using Cal2.Wpf.Business.Helper;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using System.IO;

namespace Cal2.Wpf.Business.UAC
{
    class Program
    {
        /// <summary>
        /// Assigned only in the START-WINMGMT branch, so it stays empty in every other mode.
        /// </summary>
        private static string _OrigionalUserAppDataPath = "";
        
        /// <summary>
        /// Orgional User App Data path.
        /// </summary>
        public static string OrigionalUserAppDataPath 
        {
            get {
                return _OrigionalUserAppDataPath;
            }
        }

        /// <summary>
        /// Formed by appending the relative culture file path to the decoded app data path; empty
        /// until that branch runs.
        /// </summary>
        private static string _OrigionalCultureInfoFile = "";

        /// <summary>
        /// Orgional User Culture file path.
        /// </summary>
        public static string OrigionalCultureInfoFile
        {
            get
            {
                return _OrigionalCultureInfoFile;
            }
        }



        /// <summary>
        /// The main entry point for the application.
        /// Returns 1 if fixed,-1 if nothing happen,0 if Everything is OK
        /// </summary>
        [STAThread]
        static int Main(params string[] args)
        {
            // Info is the fallback; when args[0] is not a level name, such as "FIPS" or a Base64
            // path, the parse fails and the empty catch keeps Info.
            NLog.LogLevel logLevelSelected = NLog.LogLevel.Info;
            if (args.Length !=0)
            {
                try
                {
                    logLevelSelected = NLog.LogLevel.FromString(args[0]);
                }
                catch
                {
                    ;
                }
            }
            // Must run before the branches below, since each one reports through Cal2Logger.
            Cal2Logger.Instance.Initialize(Cal2FileSystem.Instance.CompanyDirName, Cal2FileSystem.Instance.ClientProductDirName, logLevelSelected, true, 30);


            try
            {
                Cal2Logger.Instance.Debug("Debug Mode");
            }
            catch
            {
            }
            #region FIPS Registry Fix
            // FIPS is tested first, so a first argument of "FIPS" takes this branch even when the
            // second argument is "START-WINMGMT".
            if (args.Length!=0 && args[0].Equals("FIPS"))
            {
                RegistryOperation reg = new RegistryOperation();
                try
                {
                    // A written value gives 1; a missing policy key, a failed write or any
                    // exception thrown by the fix gives -1.
                    if (reg.FixFIPSProblem())
                    {
                        Cal2Logger.Instance.Debug("FIPSFixSuccessful");
                        return 1;
                    }
                    else
                    {
                        Cal2Logger.Instance.Debug("FIPSFixFailed");
                        return -1;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return -1;
                }
            }
            #endregion
            #region Start Wmi Service
            else if (args.Length > 1 && args[1] != null && args[1].Equals("START-WINMGMT"))
            {
                 // Decodes args[0] from Base64 to UTF-8 text; malformed Base64 throws
                 // FormatException here, before the try below.
                 _OrigionalUserAppDataPath = Encoding.UTF8.GetString(Convert.FromBase64String(args[0]));
                // Uses plain string concatenation, so no separator is inserted between the two
                // parts.
                _OrigionalCultureInfoFile = _OrigionalUserAppDataPath + Cal2FileSystem.Instance.RelativeCultureFilePath;

                ACalStandaloneLicenseService serviceOperator = new ACalStandaloneLicenseService();
                try
                {
                    Cal2Logger.Instance.Info("The administrator is opening the WMI service.");
                    serviceOperator.OpenWMIService();
                    Cal2Logger.Instance.Info("The administrator has opened the WMI service");
                    // Success in this branch returns 0, while the FIPS branch returns 1.
                    return 0;
                }
                catch  (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return -1;
                }
            }
            #endregion
            #region Unzip
            else if (args.Length == 3 && args[0].Equals("UNZIP"))
            {
                ZipHelper util = new ZipHelper();
                string srcPath = args[1];
                string targetFolder = args[2];

                // Creates the target folder first so extraction has somewhere to write;
                // CreateDirectory does nothing if the folder already exists.
                if (!Directory.Exists(targetFolder)) Directory.CreateDirectory(targetFolder);
                util.UnZip(srcPath, targetFolder, "", true);
                // The exit code is -1 whatever the extraction did, and an exception from UnZip
                // propagates out of Main.
                return -1;
            }
            #endregion
            else
            {
                // Any other argument pattern, including no arguments at all, does nothing and
                // returns -1.
                return -1;
            }


        }
    }
}
