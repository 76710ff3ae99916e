// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
using System.Runtime.InteropServices;

namespace Cal2.Core
{
    /// <summary>
    /// Calls of user32 the framework hands on as they are.
    /// </summary>
    public static class User32Base
    {
        /// <summary>
        /// Locks the workstation (user32 LockWorkStation); false when Windows refuses.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool LockWorkStation();
    }
}
