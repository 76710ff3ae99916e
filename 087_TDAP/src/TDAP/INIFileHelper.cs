/*
 * Reads and writes single values in INI files through the Windows kernel32 profile-string
 * functions. Each call names its own file, section and key, so nothing is kept between calls.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;

namespace TDAP
{
    public class INIFileHelper
    {
        #region DllImport
        
        /// <summary>
        /// CharSet.Unicode binds the wide-character versions, so non-ASCII text in sections, keys
        /// and values passes intact.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private extern static Int32 WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private extern static Int32 GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        #endregion
        #region 写
        public static void WriteINIValue(string FilePath, string Section, string Key, string Value)
        {
            string directory = Path.GetDirectoryName(FilePath);
            // A bare file name yields an empty directory, so no folder is created and the name
            // goes to the API as given.
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            Int32 backValue = WritePrivateProfileString(Section, Key, Value, FilePath);
        }
        #endregion

        #region 读
        public static string ReadINIValue(string FilePath, string Section, string Key)
        {
            StringBuilder byteArray = new StringBuilder(1024 * 4);
            // A missing file, section or key reads as "" through the default argument. Longer
            // values are cut to fit the 4096-character buffer.
            GetPrivateProfileString(Section, Key, "", byteArray, 1024 * 4, FilePath);
            return byteArray.ToString();
        }
        #endregion

    }
}
