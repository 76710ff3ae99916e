/*
 * Stops a Windows service before install and uninstall, copies files from an "update" folder under
 * the setup source into the target directory at commit, and deletes the target's files after
 * uninstall. UpgradeInstaller reads TARGETDIR and SOURCEDIR from the install context and hands
 * them to static ClsUpdate helpers. ClsUpdate gathers file paths recursively into one shared
 * static list, which GetUpdateFiles copies out and then empties. The copy and delete passes each
 * append a UTF-8 text report, and stopping the service polls its status once a second for up to
 * sixty seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace AutoUpgradeInstaller
{
    /// <summary>
    /// RunInstaller(true) lets installer tools and setup custom actions find and run this class.
    /// </summary>
    [RunInstaller(true)]
    public class UpgradeInstaller : Installer
    {
        private System.ComponentModel.IContainer components = null;

        public UpgradeInstaller()
        {
            InitializeComponent();
        }

        protected override void OnBeforeInstall(System.Collections.IDictionary savedState)
        {
            // An absent TARGETDIR gives null here, so Trim throws, and with no catch in this
            // override the install step fails.
            var gTargetDir = Context.Parameters["TARGETDIR"].Trim();

            // The service is stopped before base.OnBeforeInstall runs, so it is already down when
            // the base installers do their work.
            ClsUpdate.StopAPIService(gTargetDir);

            base.OnBeforeInstall(savedState);
        }

        /// <summary>
        /// Committing runs only after installation has succeeded, so the update files are copied
        /// over what setup just installed.
        /// </summary>
        protected override void OnCommitting(System.Collections.IDictionary savedState)
        {
            var gSourceDir = Context.Parameters["SOURCEDIR"].Trim();
            var gTargetDir = Context.Parameters["TARGETDIR"].Trim();
            ClsUpdate.SetUpdateFile(gSourceDir, gTargetDir);
        }


        /// <summary>
        /// Errors are shown in a message box and swallowed, so the uninstall still goes on to the
        /// base step.
        /// </summary>
        protected override void OnBeforeUninstall(IDictionary savedState)
        {
            try
            {
                var gTargetDir = Context.Parameters["TARGETDIR"].Trim();
                ClsUpdate.StopAPIService(gTargetDir);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ex.StackTrace);
            }

            base.OnBeforeUninstall(savedState);
        }

        /// <summary>
        /// Runs after the base uninstall and removes whatever files are left in the target
        /// directory, along with the directory itself.
        /// </summary>
        protected override void OnAfterUninstall(IDictionary savedState)
        {
            try
            {
                var gTargetDir = Context.Parameters["TARGETDIR"].Trim();
                ClsUpdate.Uninstall(gTargetDir);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ex.StackTrace);
            }

            base.OnAfterUninstall(savedState);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion

    }




    public class ClsUpdate
    {
        #region ==field==
        private const string UPDATE = "\\update\\";
        /// <summary>
        /// Shared accumulator filled by GetFiles and emptied by GetUpdateFiles, so two collections
        /// must not run at the same time.
        /// </summary>
        private static ArrayList mList = new ArrayList();


        #endregion


        #region ==私有方法==

        //更新
        internal static void SetUpdateFile(string gSourceDir, string gTargetDir)
        {
            var gUpdatePath = gSourceDir + UPDATE;

            // If either directory is missing, nothing is copied and no report is written.
            if (!Directory.Exists(gUpdatePath) || !Directory.Exists(gTargetDir))//缺少配置文件，直接返回
            {
                return;
            }

            var gFiles = GetUpdateFiles(gUpdatePath);

            Update(gFiles, gUpdatePath, gTargetDir);
        }

        //停止服务
        internal static void StopAPIService(string gTargetDir)
        {
            // StopService checks existence again; this outer check only skips the work when the
            // service is absent or not running.
            if (ServiceIsExisted(APIServiceName) && ServiceIsRunning(APIServiceName))
            {
                StopService(APIServiceName);
            }
        }

        //卸载          
        internal static void Uninstall(string gTargetDir)
        {
            var gPath = gTargetDir;
            if (!Directory.Exists(gPath))//缺少配置文件，直接返回
            {
                return;
            }

            // The same collector runs over the target itself, so every file under the target
            // directory is listed, not only the update files.
            var gFiles = GetUpdateFiles(gPath);

            Clear(gFiles, gPath);
        }


        #region ==Common Method==

        /// <summary>
        /// The list is copied out and cleared, so the next call starts from empty.
        /// </summary>
        private static string[] GetUpdateFiles(string gUpdatePath)
        {
            GetFiles(gUpdatePath);
            mList.TrimToSize();
            string[] files = new string[mList.Count];
            mList.CopyTo(files, 0);
            mList.Clear();

            return files;
        }

        /// <summary>
        /// Depth-first: files in subdirectories are added before the directory's own files.
        /// </summary>
        private static void GetFiles(string gPath)
        {
            var gDirs = Directory.GetDirectories(gPath);
            foreach (var directory in gDirs)
            {
                GetFiles(directory);
            }
            mList.AddRange(Directory.GetFiles(gPath));
        }

        //更新
        private static void Update(string[] gFiles, string gSourcePath, string gTargetPath)
        {
            // With no files, no report folder is created and no report is written.
            if (gFiles.Length == 0)
            {
                return;
            }

            // The report's folder must exist before StreamWriter can create the file in it.
            if (!Directory.Exists(gTargetPath + UPDATE))
            {
                Directory.CreateDirectory(gTargetPath + UPDATE);
            }

            string gDestFile = string.Empty;
            StreamWriter sw = null;
            try
            {

                // Opened in append mode, so reports from successive upgrades pile up in one file.
                sw = new StreamWriter(gTargetPath + "\\update\\Report.txt", true, Encoding.UTF8);
                sw.WriteLine("====================================\n");
                sw.WriteLine("============Upgrade Start============\n");
                sw.WriteLine("====================================\n");
                sw.WriteLine(string.Format("==Time:{0}\n", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                sw.WriteLine("==Upgrade Log:\n\n");

                foreach (var file in gFiles)
                {

                    try
                    {
                        gDestFile = file.Replace(gSourcePath, gTargetPath);
                        if (File.Exists(gDestFile))
                        {
                            // An overwriting File.Copy onto a read-only file throws
                            // UnauthorizedAccessException, so the flag is cleared first.
                            RemoveReadonly(gDestFile);
                        }

                        if (!Directory.Exists(Path.GetDirectoryName(gDestFile)))
                        {
                            // Creates any nested folders the source tree has that the target
                            // lacks.
                            Directory.CreateDirectory(Path.GetDirectoryName(gDestFile));
                        }
                        File.Copy(file, gDestFile, true);

                        sw.WriteLine(string.Format("=={0}\t\tUpgrade success.\n\n", gDestFile));

                    }
                    catch (UnauthorizedAccessException unEx)
                    {
                        // Access and I/O errors are logged per file and skipped. Any other exception
                        // leaves the loop and is logged once by the outer catch.
                        sw.WriteLine(string.Format("=={0}\t\tUpgrade fail.\n{1}\n", gDestFile, unEx.Message));
                    }
                    catch (IOException ioEx)
                    {
                        sw.WriteLine(string.Format("=={0}\t\tUpgrade fail.\n{1}\n", gDestFile, ioEx.Message));
                    }
                }
            }
            catch (Exception ex)
            {
                // An error outside the per-file catches ends the loop, so the remaining files are
                // not copied.
                sw.WriteLine(ex.Message + "\n");
            }
            finally
            {
                // The footer is written on success and on failure alike, so every run in the
                // report is closed off.
                sw.WriteLine("====================================\n");
                sw.WriteLine("============Upgrade End===============\n");
                sw.WriteLine("====================================\n\n\n");

                sw.Flush();
                sw.Close();
                sw = null;
            }

        }


        private static string APIServiceName => "ACalAPIService";

        /// <summary>
        /// Clears only the read-only bit and keeps the file's other attributes.
        /// </summary>
        private static void RemoveReadonly(string gFile)
        {
            FileInfo fi = new FileInfo(gFile);
            if (fi.Exists)
            {
                fi.Attributes &= ~FileAttributes.ReadOnly;
            }
            fi = null;
        }

        /// <summary>
        /// Deletes the listed files one by one and logs each, then removes the whole target
        /// directory.
        /// </summary>
        private static void Clear(string[] gFiles, string gTargetPath)
        {
            if (gFiles == null || gFiles.Length == 0)
            {
                return;
            }

            // The log is kept under the common application data folder because the target
            // directory is deleted at the end of this method.
            var gLogPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Telveria\ACalClient\uninstallReport.txt";
            var gLogDir = Path.GetDirectoryName(gLogPath);
            if (!Directory.Exists(gLogDir))
            {
                Directory.CreateDirectory(gLogDir);
            }

            StreamWriter sw = null;

            try
            {

                sw = new StreamWriter(gLogPath, true, Encoding.UTF8);

                sw.WriteLine("====================================\n");
                sw.WriteLine("============Uninstall Start============\n");
                sw.WriteLine("====================================\n");
                sw.WriteLine(string.Format("==Time:{0}\n", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                sw.WriteLine("==Uninstall Log:\n\n");
                foreach (var file in gFiles)
                {
                    // Only access errors are caught per file; an IOException leaves the loop,
                    // skips the remaining files and the directory delete, and is logged by the
                    // outer catch.
                    try
                    {
                        if (File.Exists(file)) RemoveReadonly(file);
                        var fileName = Path.GetFileName(file);
                        // "uninst" is matched case-sensitively, while the installer's own name is
                        // matched in any case.
                        if (fileName.Contains("uninst") || fileName.ToLower().Contains("autoupgradeinstaller"))//注意，不能删除卸载程序
                        {
                            continue;
                        }
                        File.Delete(file);
                        sw.WriteLine(string.Format("=={0}\tUninstall success.\n\n", file));
                    }
                    catch (UnauthorizedAccessException unEx)
                    {
                        sw.WriteLine(string.Format("=={0}\tUninstall fail.\n{1}\n", file, unEx.Message));
                    }
                }

                // The recursive delete also covers the files skipped above; if one of them is
                // locked, it throws and the outer catch logs the error.
                Directory.Delete(gTargetPath, true);

            }
            catch (Exception ex)
            {
                sw.WriteLine(ex.Message + "\n");
            }
            finally
            {
                sw.WriteLine("====================================\n");
                sw.WriteLine("============Uninstall End===============\n");
                sw.WriteLine("====================================\n\n\n");

                sw.Flush();
                sw.Close();
                sw = null;
            }



        }

        #endregion


        #region service

        private static bool ServiceIsExisted(string serviceName)
        {
            // Lists every service on the machine and compares names with exact, case-sensitive
            // equality.
            return ServiceController.GetServices().Any(s => s.ServiceName == serviceName);
        }

        private static bool ServiceIsRunning(string serviceName)
        {
            if (ServiceIsExisted(serviceName))
            {
                var sc = new ServiceController(serviceName);
                if (sc == null) return false;

                return sc.Status == ServiceControllerStatus.Running;//服务是否正在运行
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Starts the service unless it is running or start-pending, then polls up to sixty times a
        /// second apart; on timeout it returns silently.
        /// </summary>
        private static void StartService(string serviceName)
        {
            /*若存在*/
            if (ServiceIsExisted(serviceName))
            {
                var sc = new ServiceController(serviceName);
                if (sc.Status != ServiceControllerStatus.Running && sc.Status != ServiceControllerStatus.StartPending)
                {
                    sc.Start();
                    for (int i = 0; i < 60; i++)
                    {
                        sc.Refresh();
                        Thread.Sleep(1000);
                        if (sc.Status == ServiceControllerStatus.Running)
                        {
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Acts only on a Running service, so paused or pending services are left as they are; it
        /// waits about sixty seconds at most and returns without error if the service has not
        /// stopped.
        /// </summary>
        public static void StopService(string serviceName)
        {
            if (ServiceIsExisted(serviceName))
            {
                var sc = new ServiceController(serviceName);
                if (sc.Status == ServiceControllerStatus.Running)
                {
                    sc.Stop();
                    for (int i = 0; i < 60; i++)
                    {
                        // Status is read by Refresh before the sleep, so a completed stop is
                        // noticed up to a second late.
                        sc.Refresh();
                        Thread.Sleep(1000);
                        if (sc.Status == ServiceControllerStatus.Stopped)
                        {
                            return;
                        }
                    }
                }
            }
        }


        #endregion

        #endregion
    }
}
