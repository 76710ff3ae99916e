using System.IO;
using Cal2.Dongles.Client.Interfaces;
using Cal2.Util;

namespace ACalSalesConfiguration.Base
{
    /// <summary>
    /// Paths of the installed programs and the sales-limit dialog's unlock code.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// The path of <paramref name="file"/> in the installed program of the given edition
        /// (a <see cref="WelteNixwareVersion"/> value). The network edition's server (not
        /// <paramref name="standalone"/>) is looked up in the registry as the soft name "ACalServer"
        /// (as the database manager does); for the other editions no file shows which program name
        /// they stand for, so the file is taken under this program's own folder. A rooted
        /// <paramref name="file"/> stays as it is; an empty one gives the folder.
        /// </summary>
        public static string GetAppPath(int version, string company, string file, bool standalone)
        {
            string folder = version == (int)WelteNixwareVersion.Network && !standalone
                ? SystemInfo.GetAppPath(company, "ACalServer")
                : System.AppDomain.CurrentDomain.BaseDirectory;
            return Path.Combine(folder ?? string.Empty, file ?? string.Empty);
        }

        /// <summary>
        /// Stand-in: the unlock code the sales-limit dialog derives from the key it shows. Its
        /// derivation is licence machinery the tree does not give, so this always refuses: it
        /// returns null, which no entered code equals.
        /// </summary>
        public static string MD5_16Encrypt(string key)
        {
            return null;
        }
    }
}
