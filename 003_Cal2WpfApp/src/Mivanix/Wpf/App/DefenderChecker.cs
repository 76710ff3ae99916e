using System;
using System.IO;
using System.Linq;
using System.Management;

namespace Cal2.Wpf.App
{
    /// <summary>
    /// Checks whether Microsoft Defender's real-time protection scans the program's folder, i.e.
    /// the folder is not among Defender's exclusions (read through WMI, root\Microsoft\Windows\Defender).
    /// Where Defender's state cannot be read, nothing is reported.
    /// </summary>
    public class DefenderChecker
    {
        private const string DefenderScope = @"root\Microsoft\Windows\Defender";

        private DefenderChecker()
        {
        }

        public static DefenderChecker Chaeck { get; } = new DefenderChecker();

        /// <summary>
        /// True when real-time protection is on and the program's folder is not excluded;
        /// <paramref name="msg"/> then says so in <paramref name="culture"/> (e.g. "zh-CHS").
        /// </summary>
        public bool Check(out string msg, string culture)
        {
            msg = null;
            string appFolder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            try
            {
                bool realTimeOn = false;
                using (ManagementObjectSearcher status = new ManagementObjectSearcher(DefenderScope, "SELECT RealTimeProtectionEnabled FROM MSFT_MpComputerStatus"))
                {
                    foreach (ManagementBaseObject item in status.Get())
                        realTimeOn |= Convert.ToBoolean(item["RealTimeProtectionEnabled"]);
                }
                if (!realTimeOn)
                    return false;

                using (ManagementObjectSearcher preference = new ManagementObjectSearcher(DefenderScope, "SELECT ExclusionPath FROM MSFT_MpPreference"))
                {
                    foreach (ManagementBaseObject item in preference.Get())
                    {
                        string[] paths = item["ExclusionPath"] as string[] ?? new string[0];
                        if (paths.Any(p => IsSameOrParent(p, appFolder)))
                            return false;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            if (culture == "zh-CHS")
                msg = string.Format("Microsoft Defender 实时保护会扫描 ACal 文件夹 {0}（该文件夹不在 Defender 的排除项中）。", appFolder);
            else if (culture == "zh-CHT")
                msg = string.Format("Microsoft Defender 即時保護會掃描 ACal 資料夾 {0}（該資料夾不在 Defender 的排除項目中）。", appFolder);
            else
                msg = string.Format("Microsoft Defender real-time protection scans the ACal folder {0} (it is not among Defender's exclusions).", appFolder);
            return true;
        }

        private static bool IsSameOrParent(string excluded, string folder)
        {
            if (string.IsNullOrWhiteSpace(excluded))
                return false;
            string path = excluded.TrimEnd(Path.DirectorySeparatorChar);
            return folder.Equals(path, StringComparison.OrdinalIgnoreCase)
                || folder.StartsWith(path + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }
    }
}
