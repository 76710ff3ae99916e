/*
 * Detects the installed Office version and executable path by reading class registrations from the
 * registry. An application type maps to a ProgID, whose CurVer default value ends in a version
 * number that is translated into OfficeVersion. The path overload follows the ProgID's CLSID to
 * its LocalServer32 entry. Every lookup goes through OpenSubKey, which opens nested keys one
 * segment at a time and yields null instead of throwing, so missing keys become Unknown or an
 * empty path.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace Cal2.Util
{
    public class OfficeVersionHelper
    {
        private static RegistryKey OpenSubKey(RegistryKey root, string path)
        {
            return OpenSubKey(root, path, false);
        }

        /// <summary>
        /// Walks the backslash-separated path one key at a time, skipping empty segments, so
        /// leading or doubled backslashes do not matter. A missing segment or any registry
        /// exception gives null; a null root or empty path returns root itself.
        /// </summary>
        private static RegistryKey OpenSubKey(RegistryKey root, string path, bool writable)
        {
            if (root == null || string.IsNullOrEmpty(path))
                return root;

            RegistryKey ret = root;
            string[] arrSplit = path.Split('\\');
            try
            {
                foreach (string strPathPart in arrSplit)
                {
                    if (string.IsNullOrEmpty(strPathPart))
                    {
                        continue;
                    }
                    ret = ret.OpenSubKey(strPathPart, writable);
                    if (ret == null)
                    {
                        break;
                    }
                }
            }
            catch (Exception)
            {
                ret = null;
            }
            return ret;
        }

        /// <summary>
        /// 获取Office应用程序的ProgID
        /// </summary>
        /// <param name="appType">应用程序类型</param>
        /// <returns>ProgID</returns>
        private static string GetProgID(OfficeAppType appType)
        {
            // Enum values without a case leave the empty string, which GetOfficeVerson turns into
            // Unknown.
            string progID = string.Empty;
            switch (appType)
            {
                case OfficeAppType.Word:
                    progID = "Word.Application";
                    break;
                case OfficeAppType.Excel:
                    progID = "Excel.Application";
                    break;
                case OfficeAppType.Outlook:
                    progID = "Outlook.Application";
                    break;
                case OfficeAppType.Access:
                    progID = "Access.Application";
                    break;
                case OfficeAppType.PowerPoint:
                    progID = "Powerpoint.Application";
                    break;
                case OfficeAppType.FrontPage:
                    progID = "FrontPage.Application";
                    break;
            }
            return progID;
        }

        /// <summary>
        /// 转换Office版本号
        /// </summary>
        /// <param name="strVersion">Office版本号字符串</param>
        /// <returns>Office版本</returns>
        private static OfficeVersion StringToVerson(string strVersion)
        {
            // Only the listed major numbers are recognised. Any other string, such as "13" or a
            // non-numeric suffix, stays Unknown.
            OfficeVersion version = OfficeVersion.Unknown;
            switch (strVersion)
            {
                case "7":
                    version = OfficeVersion.Office95;
                    break;
                case "8":
                    version = OfficeVersion.Office97;
                    break;
                case "9":
                    version = OfficeVersion.Office2000;
                    break;
                case "10":
                    version = OfficeVersion.OfficeXP;
                    break;
                case "11":
                    version = OfficeVersion.Office2003;
                    break;
                case "12":
                    version = OfficeVersion.Office2007;
                    break;
                case "14":
                    version = OfficeVersion.Office2010;
                    break;
                case "15":
                    version = OfficeVersion.Office2013;
                    break;
                case "16":
                    version = OfficeVersion.Office2016;
                    break;
                default:
                    break;
            }
            return version;
        }

        /// <summary>
        /// 获取Office应用程序的版本
        /// </summary>
        /// <param name="appType">应用程序类型</param>
        /// <returns>版本</returns>
        public static OfficeVersion GetOfficeVerson(OfficeAppType appType)
        {
            string progID = GetProgID(appType);
            if (string.IsNullOrEmpty(progID))
                return OfficeVersion.Unknown;
            OfficeVersion version = OfficeVersion.Unknown;
            try
            {
                RegistryKey aKey = OpenSubKey(Registry.ClassesRoot, progID + "\\CurVer");
                if (aKey == null)
                    return OfficeVersion.Unknown;
                // The key's default value holds text such as "Excel.Application.16". The part
                // after the last dot, "16", becomes Office2016.
                string strValue = aKey.GetValue("") as string;
                if (!string.IsNullOrEmpty(strValue))
                {
                    strValue = strValue.Trim();
                    int pos = strValue.LastIndexOf('.');
                    if (pos >= 0 && pos < strValue.Length)
                    {
                        string strVersion = strValue.Substring(pos + 1);
                        version = StringToVerson(strVersion);
                    }
                }
            }
            catch (Exception)
            {
                version = OfficeVersion.Unknown;
            }

            return version;
        }

        /// <summary>
        /// 获取Office应用程序的版本
        /// </summary>
        /// <param name="appType">应用程序类型</param>
        /// <param name="appPath">应用程序的安装目录</param>
        /// <returns>版本</returns>
        public static OfficeVersion GetOfficeVerson(OfficeAppType appType, out string appPath)
        {
            // appPath stays empty whenever the CLSID lookup stops partway, and the version found
            // above is still returned. If the ProgID has no CLSID key or an exception occurs,
            // Unknown is returned instead.
            appPath = string.Empty;
            OfficeVersion version = GetOfficeVerson(appType);
            if (version == OfficeVersion.Unknown)
                return OfficeVersion.Unknown;
            string strClassPath = @"CLSID\{0}\LocalServer32";
            string progID = GetProgID(appType);
            try
            {
                RegistryKey aKey = OpenSubKey(Registry.ClassesRoot, progID + "\\CLSID");
                if (aKey == null)
                    return OfficeVersion.Unknown;
                string strKeyVal = aKey.GetValue("") as string;
                if (!string.IsNullOrEmpty(strKeyVal))
                {
                    strKeyVal = strKeyVal.Trim();
                    // The CLSID value read from the ProgID is substituted into
                    // CLSID\{0}\LocalServer32, whose default value is the server's command line.
                    aKey = OpenSubKey(Registry.ClassesRoot, string.Format(strClassPath, strKeyVal));
                    if (aKey != null)
                    {
                        string strValue = aKey.GetValue("") as string;
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            strValue = strValue.Trim();
                            // Everything before the first '/' is kept, which drops command-line
                            // switches. FileInfo then turns that text into a full path.
                            string[] strArr = strValue.Split('/');
                            FileInfo aFileInfo = new FileInfo(strArr[0]);
                            if (aFileInfo != null)
                                appPath = aFileInfo.FullName;
                            else
                                appPath = strArr[0];
                        }
                    }
                }
            }
            catch (Exception)
            {
                version = OfficeVersion.Unknown;
            }

            return version;
        }

        public static bool IsInstallOffice2007PDFAndXPSComponent()
        {
            // If either of two fixed installer product keys exists under HKLM, the component
            // counts as installed. The keys' values are not read.
            var key = OpenSubKey(Registry.LocalMachine, @"SOFTWARE\Classes\Installer\Products\00002109210000000000000000F01FEC");
            if (key == null)
            {
                key = OpenSubKey(Registry.LocalMachine, @"SOFTWARE\Classes\Installer\Products\000021092B0090400000000000F01FEC");
            }
            return key != null;
        }
    }
}
