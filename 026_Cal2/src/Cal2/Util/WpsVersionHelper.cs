/*
 * Reads WPS application version strings and executable paths from the registry class
 * registrations, in the same way as OfficeVersionHelper but without mapping to an enum.
 * GetWpsVerson returns the ProgID's CurVer default value as raw trimmed text, or the marker
 * "Unknown". The path overload reuses it and follows the CLSID to LocalServer32. Registry access
 * goes through the local OpenSubKey walker, which returns null rather than throwing.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace Cal2.Util
{
    public static class WpsVersionHelper
    {
        private static RegistryKey OpenSubKey(RegistryKey root, string path)
        {
            return OpenSubKey(root, path, false);
        }

        /// <summary>
        /// Opens each non-empty backslash segment in turn. A missing segment or any exception
        /// yields null, and a null root or empty path returns root unchanged.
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
        /// 获取Wps应用程序的ProgID
        /// </summary>
        /// <param name="appType">应用程序类型</param>
        /// <returns>ProgID</returns>
        private static string GetProgID(WpsAppType appType)
        {
            // Enum values without a case leave the empty string, which makes GetWpsVerson return
            // "Unknown".
            string progID = string.Empty;
            switch (appType)
            {
                case WpsAppType.ET:
                    progID = "ET.Application";
                    break;
                case WpsAppType.WPP:
                    progID = "WPP.Application";
                    break;
                case WpsAppType.WPS:
                    progID = "WPS.Application";
                    break;
            }
            return progID;
        }

        /// <summary>
        /// 获取Wps应用程序的版本
        /// </summary>
        /// <param name="appType">应用程序类型</param>
        /// <returns>版本</returns>
        public static string GetWpsVerson(WpsAppType appType)
        {
            // "Unknown" doubles as the not-found marker that the path overload tests for, ignoring
            // case.
            string default_version = "Unknown";
            string progID = GetProgID(appType);
            if (string.IsNullOrEmpty(progID))
                return default_version;
            try
            {
                RegistryKey aKey = OpenSubKey(Registry.ClassesRoot, progID + "\\CurVer");
                if (aKey == null)
                    return default_version;
                string strValue = aKey.GetValue("") as string;
                if (!string.IsNullOrEmpty(strValue))
                {
                    // The whole CurVer value is returned, version suffix included, with no
                    // parsing.
                    default_version = strValue.Trim();
                }
            }
            catch (Exception)
            {

            }

            return default_version;
        }

        /// <summary>
        /// 获取Wps应用程序的版本
        /// </summary>
        /// <param name="appType">应用程序类型</param>
        /// <param name="appPath">应用程序的安装目录</param>
        /// <returns>版本</returns>
        public static string GetWpsVerson(WpsAppType appType, out string appPath)
        {
            appPath = string.Empty;
            string default_version = GetWpsVerson(appType);
            if (default_version.Equals("Unknown", StringComparison.CurrentCultureIgnoreCase))
                return default_version;
            string strClassPath = @"CLSID\{0}\LocalServer32";
            string progID = GetProgID(appType);
            try
            {
                // Unlike the Office helper, every failure here, including a missing CLSID key or
                // an exception, still returns the version found above and only leaves appPath
                // empty.
                RegistryKey aKey = OpenSubKey(Registry.ClassesRoot, progID + "\\CLSID");
                if (aKey == null)
                    return default_version;
                string strKeyVal = aKey.GetValue("") as string;
                if (!string.IsNullOrEmpty(strKeyVal))
                {
                    strKeyVal = strKeyVal.Trim();
                    // The ProgID's CLSID value fills CLSID\{0}\LocalServer32. That key's default
                    // value is the command line, which is cut at the first '/' and expanded to a
                    // full path by FileInfo.
                    aKey = OpenSubKey(Registry.ClassesRoot, string.Format(strClassPath, strKeyVal));
                    if (aKey != null)
                    {
                        string strValue = aKey.GetValue("") as string;
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            strValue = strValue.Trim();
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

            }

            return default_version;
        }
    }
}
