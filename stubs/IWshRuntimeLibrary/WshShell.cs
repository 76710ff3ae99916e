// Stand-in for IWshRuntimeLibrary.WshShell (Windows Script Host COM object): creates shortcuts.
namespace IWshRuntimeLibrary
{
    /// <summary>
    /// The shell object that hands out shortcuts.
    /// </summary>
    public class WshShell
    {
        /// <summary>
        /// A shortcut to be written to <paramref name="PathLink"/> by <see cref="IWshShortcut.Save"/>.
        /// </summary>
        public object CreateShortcut(string PathLink)
        {
            return new WshShortcut(PathLink);
        }
    }
}
