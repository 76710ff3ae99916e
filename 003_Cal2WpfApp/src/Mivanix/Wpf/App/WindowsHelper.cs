using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Security.Principal;

namespace Cal2.Wpf.App
{
    /// <summary>
    /// The Windows checks made before the program starts: Windows 11 Home, whose Smart App Control
    /// in evaluation mode can block the program, running as administrator, and closing that mode
    /// (which takes effect after a restart).
    /// </summary>
    public static class WindowsHelper
    {
        private const string CurrentVersionKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";

        private const string CodeIntegrityPolicyKey = @"SYSTEM\CurrentControlSet\Control\CI\Policy";

        /// <summary>
        /// The Smart App Control state value: 0 off, 1 on, 2 evaluation.
        /// </summary>
        private const string SmartAppControlStateValue = "VerifiedAndReputablePolicyState";

        /// <summary>
        /// True on Windows 11 (build 22000 and later) of a Home edition (edition id "Core...").
        /// </summary>
        public static bool IsWindows11HomeEdition()
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(CurrentVersionKey))
                {
                    if (key == null)
                        return false;
                    string editionId = Convert.ToString(key.GetValue("EditionID"));
                    int build;
                    if (!int.TryParse(Convert.ToString(key.GetValue("CurrentBuildNumber")), out build))
                        return false;
                    return build >= 22000 && editionId.StartsWith("Core", StringComparison.OrdinalIgnoreCase);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// True when Smart App Control is in evaluation mode.
        /// </summary>
        public static bool IsNeddCloseEvaluateMode()
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(CodeIntegrityPolicyKey))
                {
                    return key != null && Convert.ToInt32(key.GetValue(SmartAppControlStateValue, 0)) == 2;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Turns Smart App Control off (needs administrator rights); true when it was written.
        /// </summary>
        public static bool CloseEvaluateMode()
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(CodeIntegrityPolicyKey, true))
                {
                    if (key == null)
                        return false;
                    key.SetValue(SmartAppControlStateValue, 0, RegistryValueKind.DWord);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool IsRunAsAdmin()
        {
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }

        /// <summary>
        /// Starts this program again, with the same arguments, as administrator (Windows asks the
        /// user); nothing happens when the user declines.
        /// </summary>
        public static void ElevateProcess()
        {
            string[] args = Environment.GetCommandLineArgs();
            ProcessStartInfo info = new ProcessStartInfo
            {
                FileName = Process.GetCurrentProcess().MainModule.FileName,
                Arguments = string.Join(" ", args.Skip(1).Select(a => "\"" + a + "\"")),
                UseShellExecute = true,
                Verb = "runas",
            };
            try
            {
                Process.Start(info);
            }
            catch (Win32Exception)
            {
                // The user declined.
            }
        }

        /// <summary>
        /// Restarts the computer at once.
        /// </summary>
        public static void RestartComputer()
        {
            Process.Start(new ProcessStartInfo("shutdown", "/r /t 0")
            {
                UseShellExecute = false,
                CreateNoWindow = true,
            });
        }
    }
}
