/*
 * Searches Windows Plug and Play entities for one fixed USB hardware ID and, when such a device
 * reports a status other than OK, tries to install its driver by running the bundled devcon tool
 * through cmd.exe. InstallDriverMethod steps through a query, an optional rescan, a driver lookup
 * and an update, and reads each step's console text to decide whether to stop. If none of those
 * steps succeeds, it opens a PDF guide on Windows NT 6.x. The small helpers only build the
 * absolute paths and the ID used on those command lines.
 */
using System;
using System.Diagnostics;
using System.Management;
using System.Media;

namespace Cal2.Device.GalneTor
{
    public class ComeMasterDriver
    {
        public static void DectectInstall()
        {
            ManagementObjectSearcher search = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity");
            ManagementObjectCollection collection = search.Get();
            foreach (ManagementObject item in collection)
            {
                // Matching is by substring, so the revision suffix in the full hardware ID does
                // not matter here.
                if (item.Properties["DeviceID"] != null && item.Properties["DeviceID"].Value.ToString().Contains(@"USB\VID_FFFF&PID_0037"))
                {
                    string status = item.Properties["Status"].Value == null ? "" : item.Properties["Status"].Value.ToString();
                    // An empty or missing Status skips the install, and the install runs once for
                    // each matching entity whose status is set and is not OK.
                    if (!string.IsNullOrEmpty(status) && status != "OK")
                    {
                        InstallDriverMethod();
                    }
                }
            }
        }

        private static void InstallDriverMethod()
        {
            // Each argument is wrapped in quotes so that spaces in the application's base
            // directory do not split it on the cmd.exe command line.
            string devconPath = string.Format("\"{0}\"", GetDevconPath());
            string driverPath = string.Format("\"{0}\"", GetDriverFilePath());
            string deviceHardwareID = string.Format("\"{0}\"", GetDeviceHardwareID());

            // get the driver path if matched device has installed before
            string operateType = "hwids";
            string getInstalledDriverByHardwardCommand = devconPath + " " + operateType + " " + deviceHardwareID;
            string getInstalledDriverResult = ExecuteCommand(getInstalledDriverByHardwardCommand);
            // When hwids finds nothing, a rescan is tried. The method stops only if the rescan
            // reports completion and a second query still finds nothing; otherwise it goes on to
            // the driver steps.
            if (getInstalledDriverResult.Contains(@"No matching devices found."))
            {
                //rescan like device manager scanning hardware changes
                operateType = "rescan";
                string scanHardwareChange = devconPath + " " + operateType + " " + deviceHardwareID;
                if (ExecuteCommand(scanHardwareChange).Contains(@"Scanning completed."))
                {
                    if (ExecuteCommand(getInstalledDriverByHardwardCommand).Contains(@"No matching devices found."))
                    {
                        return;
                    }
                }
            }
            else if (!getInstalledDriverResult.Contains(@"matching device(s) found"))
            {
                // Output without either known phrase ends the attempt.
                return;
            }

            // set new uninstalled driver to the matched device by hardward
            operateType = "driverfiles";
            string setNewUninstalledDriverResult = devconPath + " " + operateType + " " + deviceHardwareID;
            // If driver files are already listed for the device, nothing needs installing, so the
            // update is skipped.
            if (ExecuteCommand(setNewUninstalledDriverResult).Contains(@"Driver installed from"))
            {
                return;
            }

            // update the matched device with the new driver
            operateType = "-r update";
            string updateByNewDriver = devconPath + " " + operateType + " " + driverPath + " " + deviceHardwareID;
            // The -r flag lets devcon reboot the machine only if the update requires it.
            if (ExecuteCommand(updateByNewDriver).Contains(@"Drivers updated successfully."))
            {
                return;
            }

            // check again whether the driver has been installed
            operateType = "driverfiles";
            string scanChangeFiles = devconPath + " " + operateType + " " + deviceHardwareID;
            if (ExecuteCommand(scanChangeFiles).Contains(@"Driver installed from"))
            {
                return;
            }
            // open the pdf that guides how to install the driver manually
            OperatingSystem osInfo = Environment.OSVersion;
            PlatformID platform = osInfo.Platform;
            int majorNumber = osInfo.Version.Major;
            int minorNumber = osInfo.Version.Minor;
            // Only major version 6 opens the guide; other Windows versions end silently after the
            // failed steps.
            if (platform == PlatformID.Win32NT && majorNumber == 6)
            {
                string pdfFile = "Instruction for installing WMD Driver.pdf";
                Process.Start(string.Format("{0}\\WMDDriver\\{1}", AppDomain.CurrentDomain.BaseDirectory, pdfFile));
            }
        }

        private static string GetDevconPath()
        {
            string devconPath = Environment.Is64BitOperatingSystem ? "/Drivers/WMDDriver/x64/devconX64" : "/Drivers/WMDDriver/x86/devcon32";
            return string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, devconPath);
        }

        private static string GetDeviceHardwareID()
        {
            return @"USB\VID_FFFF&PID_0037&REV_0000";
        }

        private static string GetDriverFilePath()
        {
            return AppDomain.CurrentDomain.BaseDirectory + "/Drivers/WMDDriver/WMDDriver.inf";
        }

        /// <summary>
        /// Starts a hidden cmd.exe, writes the command and then exit to its standard input, waits
        /// for the shell to end, and returns everything it wrote to standard output.
        /// </summary>
        private static string ExecuteCommand(string command)
        {
            System.Diagnostics.Process process = new System.Diagnostics.Process()
            {
                StartInfo = { FileName = "cmd.exe", CreateNoWindow = true, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true }
            };
            process.Start();
            process.StandardInput.WriteLine(command);
            process.StandardInput.WriteLine("exit");
            process.WaitForExit();
            string result = process.StandardOutput.ReadToEnd();
            process.Close();
            return result;
        }
    }
}
