using System.Diagnostics;
using System.Linq;
using System.Windows;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Business.Helper
{
    /// <summary>
    /// Guards the database configuration and maintenance windows.
    /// </summary>
    public static class DBManageHelper
    {
        /// <summary>
        /// Whether the database may be configured now: not while another copy of the program runs
        /// on it (the user is told so).
        /// </summary>
        public static bool CanConfigDB(Window owner)
        {
            Process current = Process.GetCurrentProcess();
            bool otherRunning = Process.GetProcessesByName(current.ProcessName).Any(p => p.Id != current.Id);
            if (otherRunning)
            {
                ACalMessageBox.ShowResxError("LANG_USER_LOGIN_DBCONFIG_CLOSEOTHERPROGRAMS");
                return false;
            }
            return true;
        }
    }
}
