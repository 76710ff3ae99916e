/*
 * Installs a USB device driver by running the bundled devcon tool as a hidden child process and
 * judging success from the text it prints. InstallDriver builds an update command from the
 * device's .inf path and hardware ID. If the output lacks the success phrase, it runs a
 * driverfiles query for the same hardware ID and accepts the device as installed when a driver
 * source is reported. GetDevconnExePath picks the tool from the assembly folder, and
 * ExecuteCommand returns everything the tool wrote to standard output.
 */
using System;
using System.Linq;
using System.Diagnostics;

namespace Selbera.Drivers.DriverInstaller
{
    public class DevconnHelper
    {
        public static bool InstallDriver(DeviceInfo device)
        {
            string devConnExePath = GetDevconnExePath();//Get the devcon executable file path

            string argumentUpdate = "-r update ";
            // Both the .inf path and the hardware ID are wrapped in quotes, so a path containing
            // spaces still reaches devcon as one argument.
            string updateArguments = argumentUpdate + "\"" + device.GetInfFilePath() + "\" \"" + device.HardwareID + "\"";

            string result = ExecuteCommand(devConnExePath, updateArguments);
            bool isInstallSuccess = false;            

            if (result.Contains("Drivers updated successfully."))
            {
                isInstallSuccess = true;
            }
            else
            {
                // The fallback query only reports which driver files the device already uses, so
                // success here means a driver is present, whether or not the update above
                // installed it.
                string argumnetSearch = "driverfiles";
                string searchArguments = argumnetSearch + " \"" + device.HardwareID + "\"";

                result = ExecuteCommand(devConnExePath, searchArguments);

                if (result.Contains("Driver installed from"))
                {
                    isInstallSuccess = true;
                }
            }

            return isInstallSuccess;
        }

        /// <summary>
        /// Return the full path of the devcon executable
        /// </summary>
        private static string GetDevconnExePath()
        {
            // This path uses the assembly folder, the same folder used for the inf and xml files.
            string assemblyFolder = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            // The choice follows the OS bitness rather than the process bitness, so a 32-bit
            // process on 64-bit Windows still runs the x64 tool.
            if(System.Environment.Is64BitOperatingSystem)
               return assemblyFolder + @"\Drivers\USB\Devcon\Devconx64.exe";
            return assemblyFolder + @"\Drivers\USB\Devcon\Devconx86.exe";
        }

        private static string ExecuteCommand(string fileName, string arguments)
        {
            Process application = new Process();
            application.StartInfo.FileName = fileName;
            application.StartInfo.Arguments = arguments;
            application.StartInfo.CreateNoWindow = true;
            application.StartInfo.UseShellExecute = false;
            application.StartInfo.RedirectStandardOutput = true;
            application.Start();

            // Standard output is read to the end before WaitForExit, so the child cannot stall on
            // a full output pipe while this process waits for it to exit.
            string result = application.StandardOutput.ReadToEnd();
            application.WaitForExit();
            application.Close();
            return result;
        }

    }
}
