using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Cal2.Tests.Programs
{
    /// <summary>
    /// Starts a program of the solution, as built beside this test assembly's configuration, under
    /// Mono and returns its exit code.
    /// </summary>
    internal static class ProgramRunner
    {
        /// <summary>
        /// The path of a built program, e.g. ("242_BarTenderPrintApp", "BarTenderPrintApp.exe").
        /// </summary>
        public static string Exe(string projectFolder, string exeName)
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
            // bin/<Configuration>/net48
            string configuration = Path.GetFileName(Path.GetDirectoryName(baseDir));
            string root = baseDir;
            while (!File.Exists(Path.Combine(root, "Cal2.sln")))
                root = Path.GetDirectoryName(root);
            return Path.Combine(root, projectFolder, "bin", configuration, "net48", exeName);
        }

        /// <summary>
        /// Runs the program with the one argument (none when null) and the given environment
        /// settings (a null value removes the setting); the exit code is cut to the 8 bits that an
        /// exit status keeps on Linux.
        /// </summary>
        public static int Run(string exe, string argument, IDictionary<string, string> settings)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\"" + (argument == null ? "" : " \"" + argument + "\""))
            {
                UseShellExecute = false,
                CreateNoWindow = true
            };
            foreach (KeyValuePair<string, string> setting in settings)
            {
                start.EnvironmentVariables.Remove(setting.Key);
                if (setting.Value != null)
                    start.EnvironmentVariables[setting.Key] = setting.Value;
            }
            using (Process process = Process.Start(start))
            {
                Assert.True(process.WaitForExit(60000), exe + " did not end");
                return process.ExitCode & 0xFF;
            }
        }
    }
}
