// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
using System;
using System.Runtime.InteropServices;

namespace Cal2.Core
{
    /// <summary>
    /// Input idle time of the Windows session (user32 GetLastInputInfo).
    /// </summary>
    public static class User32Extension
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct LASTINPUTINFO
        {
            public uint cbSize;
            public uint dwTime;
        }

        [DllImport("user32.dll")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        /// <summary>
        /// Seconds since the last keyboard or mouse input of the session.
        /// </summary>
        public static int GetLastInputTime()
        {
            LASTINPUTINFO info = new LASTINPUTINFO();
            info.cbSize = (uint)Marshal.SizeOf(info);
            if (!GetLastInputInfo(ref info))
            {
                return 0;
            }
            uint idleTicks = unchecked((uint)Environment.TickCount - info.dwTime);
            return (int)(idleTicks / 1000);
        }
    }
}
