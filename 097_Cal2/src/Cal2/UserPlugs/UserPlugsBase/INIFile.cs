/*
 * Reads and writes single values in INI files through the Windows profile functions in kernel32.
 * They are declared with CharSet.Unicode, so the wide-character versions are called. WriteINIValue
 * creates the file's folder before writing. ReadINIValue copies the value through a 2048-character
 * buffer, and its four-argument overload falls back to a default when that read yields nothing.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Cal2.Util
{
    public class INIFile
    {
        //声明INI文件的写操作函数 WritePrivateProfileString()
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int WritePrivateProfileString(string section, string key, string val, string filePath);

        //声明INI文件的读操作函数 GetPrivateProfileString()
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        #region 写进INI参数的方法
        /// <summary>   
        /// 写进INI参数的方法
        /// </summary>   
        /// <param name="FilePath">INI文件路径</param>   
        /// <param name="Section">想要写入目标所在节点(中括号中的内容)</param>   
        /// <param name="Key">想要写入目标的键名</param>   
        /// <param name="Value">想要写入的值名</param>      
        public static void WriteINIValue(string FilePath, string Section, string Key, string Value)
        {
            /***如果目录不存在则先创建目录，
              再调用WritePrivateProfileString()执行写入内容的操作***/
            string directory = System.IO.Path.GetDirectoryName(FilePath);
            // GetDirectoryName returns an empty string for a bare name like "app.ini", so no
            // folder is created in that case.
            if (!string.IsNullOrEmpty(directory) && !System.IO.Directory.Exists(directory))
            {
                //创建目录
                System.IO.Directory.CreateDirectory(directory);
            }
            // The API's return code is stored in a local and not passed on to the caller.
            int result = WritePrivateProfileString(Section, Key, Value, FilePath);
        }
        #endregion

        #region 读取INI文件
        /// <summary>
        /// 读取INI文件
        /// </summary>
        /// <param name="FilePath">INI配置文件路径</param>
        /// <param name="Section">想要读取目标所在节点(中括号中的内容)</param>
        /// <param name="Key">想要读取目标的键名</param>
        /// <returns></returns>
        public static string ReadINIValue(string FilePath, string Section, string Key)
        {
            // A value longer than this buffer comes back cut to fit it.
            StringBuilder stringBuilder = new StringBuilder(2048);
            // With the empty default, a missing section or key reads as an empty string, the same
            // as a key with no value.
            GetPrivateProfileString(Section, Key, "", stringBuilder, 2048, FilePath);
            return stringBuilder.ToString();
        }
        /* INI文件样式
            * [节点名1]
            * 键名1 = 键值1 
            * 键名2 = 键值2
            * [节点名2]
            * 键名1 = 键值1 
            */


        /// <summary>
        /// 根据Key读取Value
        /// </summary>
        /// <param name="FilePath">INI配置文件路径</param>
        /// <param name="Section">想要读取目标所在节点(中括号中的内容)</param>
        /// <param name="key">想要读取目标的键名</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns></returns>
        public static string ReadINIValue(string FilePath, string Section, string key, string defaultValue)
        {
            string value = ReadINIValue(FilePath, Section, key);
            // An empty value and a missing key both yield defaultValue; any other text is returned
            // as read.
            if (!string.IsNullOrEmpty(value))
            {
                return value;
            }
            else
            {
                return defaultValue;
            }
        }
        #endregion
    }
}
