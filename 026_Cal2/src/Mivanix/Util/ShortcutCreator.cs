/*
 * Writes a Windows .lnk shortcut through the Windows Script Host COM objects, either into a given
 * folder or onto the current user's desktop; the desktop variant only resolves the folder and
 * delegates to CreateShortcut.
 */
using IWshRuntimeLibrary;
using System;

namespace Cal2.Util
{
    public class ShortcutCreator
    {
        public static void CreateShortcut(string directory, string shortcutName, string targetPath, string arguments = "", string description = null, string iconLocation = null)
        {
            // The folder is created on demand, including any missing parent directories, before
            // the shortcut is saved.
            if (!System.IO.Directory.Exists(directory))
            {
                System.IO.Directory.CreateDirectory(directory);
            }

            // The .lnk extension is appended here, so shortcutName should be given without it;
            // "Tool" becomes "Tool.lnk" inside directory.
            string shortcutPath = System.IO.Path.Combine(directory, string.Format("{0}.lnk", shortcutName));
            WshShell shell = new WshShell();
            IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(shortcutPath);
            shortcut.TargetPath = targetPath;
            shortcut.Arguments = arguments;
            // The shortcut starts in the folder that holds the target file.
            shortcut.WorkingDirectory = System.IO.Path.GetDirectoryName(targetPath);
            shortcut.WindowStyle = 1;
            shortcut.Description = description;
            // A null, empty or whitespace icon location falls back to the target itself, so the
            // shortcut shows the target's own icon.
            shortcut.IconLocation = string.IsNullOrWhiteSpace(iconLocation) ? targetPath : iconLocation;
            shortcut.Save();
        }

        /// <summary>
        /// 创建指向桌面的快捷方式
        /// </summary>
        /// <param name="shortcutName"></param>
        /// <param name="targetPath"></param>
        /// <param name="arguments"></param>
        /// <param name="description"></param>
        /// <param name="iconLocation"></param>
        public static void CreateShortcutOnDesktop(string shortcutName, string targetPath, string arguments = "", string description = null, string iconLocation = null)
        {
            // DesktopDirectory is the current user's desktop folder, not the shared public
            // desktop.
            var directory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
            ShortcutCreator.CreateShortcut(directory, shortcutName, targetPath, arguments, description, iconLocation);
        }
    }
}
