using System;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;

namespace Cal2.Util
{
    /// <summary>
    /// Windows of the program and of the process.
    /// </summary>
    public class WindowHelper
    {
        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool SetForegroundWindowNative(IntPtr hWnd);

        /// <summary>
        /// The open window of type <paramref name="windowType"/> whose Tag is
        /// <paramref name="tag"/> (e.g. the preview already showing a file), or null.
        /// </summary>
        public static Window GetInstancedWindow(Type windowType, string tag)
        {
            return Application.Current?.Windows.OfType<Window>()
                .FirstOrDefault(w => w.GetType() == windowType && Equals(w.Tag as string, tag));
        }

        /// <summary>
        /// Brings the window <paramref name="hWnd"/> to the front.
        /// </summary>
        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            return SetForegroundWindowNative(hWnd);
        }

        /// <summary>
        /// Points this process's PYTHONHOME at <paramref name="pythonHome"/> and puts the folder
        /// first on its PATH, so the embedded Python finds its runtime and libraries.
        /// </summary>
        public static void SetProcessEnvironmentVariable(string pythonHome)
        {
            string path = Environment.GetEnvironmentVariable("PATH", EnvironmentVariableTarget.Process) ?? string.Empty;
            Environment.SetEnvironmentVariable("PATH", pythonHome + System.IO.Path.PathSeparator + path, EnvironmentVariableTarget.Process);
            Environment.SetEnvironmentVariable("PYTHONHOME", pythonHome, EnvironmentVariableTarget.Process);
        }

        /// <summary>
        /// The language of the operating system's user interface, e.g. "zh-CN" or "en-US".
        /// </summary>
        public static string GetSystemPreferredLanguage()
        {
            return CultureInfo.InstalledUICulture.Name;
        }
    }
}
