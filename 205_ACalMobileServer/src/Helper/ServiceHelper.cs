using System;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.ServiceProcess;
using System.Threading;

namespace ACalMobileServer.Helper
{
    /// <summary>
    /// Installs, removes, starts and stops the Windows services that the manager looks after (the API
    /// service instances and the MQTT service), and reads their state.
    /// </summary>
    public static class ServiceHelper
    {
        /// <summary>
        /// Whether a service of this name (the service name, not the display name) is installed.
        /// </summary>
        public static bool ServiceIsExisted(string serviceName)
        {
            return ServiceController.GetServices().Any(s => s.ServiceName == serviceName);
        }

        /// <summary>
        /// Whether the service is installed and running.
        /// </summary>
        public static bool ServiceIsRunning(string serviceName)
        {
            if (!ServiceIsExisted(serviceName))
                return false;

            using (var sc = new ServiceController(serviceName))
            {
                return sc.Status == ServiceControllerStatus.Running;
            }
        }

        /// <summary>
        /// Starts an installed service that is not running and waits up to 60 seconds for it to run.
        /// </summary>
        public static void StartService(string serviceName)
        {
            if (!ServiceIsExisted(serviceName))
                return;

            using (var sc = new ServiceController(serviceName))
            {
                if (sc.Status == ServiceControllerStatus.Running || sc.Status == ServiceControllerStatus.StartPending)
                    return;

                sc.Start();
                WaitForStatus(sc, ServiceControllerStatus.Running);
            }
        }

        /// <summary>
        /// Stops a running service and waits up to 60 seconds for it to stop.
        /// </summary>
        public static void StopService(string serviceName)
        {
            if (!ServiceIsExisted(serviceName))
                return;

            using (var sc = new ServiceController(serviceName))
            {
                if (sc.Status != ServiceControllerStatus.Running)
                    return;

                sc.Stop();
                WaitForStatus(sc, ServiceControllerStatus.Stopped);
            }
        }

        /// <summary>
        /// Registers the program <paramref name="serviceFile"/> as an automatically starting service
        /// (sc create); a non-empty <paramref name="serviceNumber"/> is passed to it as its argument.
        /// </summary>
        public static void InstallService(string serviceName, string serviceFile, string serviceNumber)
        {
            string binPath = "\\\"" + serviceFile + "\\\"";
            if (!string.IsNullOrEmpty(serviceNumber))
                binPath += " " + serviceNumber;
            RunSc("create " + serviceName + " binPath= \"" + binPath + "\" start= auto");
        }

        /// <summary>
        /// Removes the service (sc delete).
        /// </summary>
        public static void UninstallService(string serviceName, string serviceFile)
        {
            RunSc("delete " + serviceName);
        }

        /// <summary>
        /// How long the service's process has been running; zero when the service runs no process
        /// or its process cannot be read.
        /// </summary>
        public static TimeSpan GetServiceStartTime(string serviceName)
        {
            try
            {
                string query = string.Format("SELECT ProcessId FROM Win32_Service WHERE Name = '{0}'", serviceName.Replace("'", "\\'"));
                using (var searcher = new ManagementObjectSearcher(query))
                {
                    foreach (ManagementObject service in searcher.Get())
                    {
                        int processId = Convert.ToInt32(service["ProcessId"]);
                        if (processId == 0)
                            return TimeSpan.Zero;

                        using (var process = Process.GetProcessById(processId))
                        {
                            TimeSpan running = DateTime.Now - process.StartTime;
                            return running < TimeSpan.Zero ? TimeSpan.Zero : running;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            return TimeSpan.Zero;
        }

        private static void WaitForStatus(ServiceController sc, ServiceControllerStatus status)
        {
            for (int i = 0; i < 60; i++)
            {
                Thread.Sleep(1000);
                sc.Refresh();
                if (sc.Status == status)
                    return;
            }
        }

        private static void RunSc(string arguments)
        {
            var psi = new ProcessStartInfo("sc", arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true
            };
            using (var process = Process.Start(psi))
            {
                process.WaitForExit();
            }
        }
    }
}
