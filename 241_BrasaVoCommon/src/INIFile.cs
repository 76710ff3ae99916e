using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace BrasaVo.Common
{
    public class INIFile
    {
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// 写INI文件
        /// </summary>
        /// <param name="FilePath">INI文件路径</param>
        /// <param name="Section">键值对节点名称</param>
        /// <param name="Key">键</param>
        /// <param name="Value">值</param>
        public static void WriteINIValue(string FilePath, string Section, string Key, string Value)
        {
            // This tests FilePath as a directory; for an existing file it is still false, and
            // CreateDirectory on an existing folder does nothing.
            if (!Directory.Exists(FilePath))
            {
                var dir = Path.GetDirectoryName(FilePath);
                if (!string.IsNullOrEmpty(dir))
                    Directory.CreateDirectory(dir);
            }
            // The Win32 return value is ignored, so write failures go unreported.
            var rtn = WritePrivateProfileString(Section, Key, Value, FilePath);
        }
        /// <summary>
        /// 读取INI文件中的数据
        /// 以前用法，保持兼容
        /// </summary>
        /// <param name="FilePath">INI文件路径</param>
        /// <param name="Section">键值对节点名称</param>
        /// <param name="Key">键</param>
        /// <returns></returns>
        public static string ReadINIValue(string FilePath, string Section, string Key)
        {
            // Values longer than 2047 characters are silently cut, since the API truncates to fit
            // the buffer and its terminating null.
            const int bufferSize = 2048;
            var buffer = new StringBuilder(bufferSize);

            // A missing file, section or key all yield an empty string through the "" default.
            GetPrivateProfileString(Section, Key, "", buffer, bufferSize, FilePath);

            return buffer.ToString();
        }
        /// <summary>
        /// 读取INI文件中的数据
        /// 有效值: 用户点击确认完成的
        /// 无效值: 没有该section 或者 没有 该key 或者 用户未完成确认
        /// 使用一种 防御性编程方法
        /// </summary>
        /// <param name="FilePath">INI文件路径</param>
        /// <param name="Section">键值对节点名称</param>
        /// <param name="key">键</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns></returns>
        public static string ReadINIValue(string FilePath, string Section, string key, string defaultValue)
        {
            var value = ReadINIValue(FilePath, Section, key);
            // 如果值不为空，返回原值
            if (!string.IsNullOrEmpty(value))
                return value;

            // 否则返回默认值
            return defaultValue;
        }
    }
}
