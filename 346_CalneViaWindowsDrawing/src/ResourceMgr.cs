/*
 * Looks up an embedded resource of the executing assembly by a backslash path and returns its
 * stream. It returns null when the resource is not found or when opening it fails.
 */
using System.IO;
using System.Reflection;

namespace CalneVia.Windows.Drawing
{
    /// <summary>
    /// 资源管理器
    /// </summary>
    internal class ResourceMgr
    {
        private ResourceMgr()
        {
        }

        /// <summary>
        /// 获取指定路径下的资源流
        /// </summary>
        /// <param name="path">文件绝对路径，要求根目录从命名空间的第一个字符开始，并使用'\\'作为路径分隔符，比如:Drawing.Resource.Image1.bmp</param>
        /// <returns></returns>
        public static Stream GetResourceFile(string path)
        {
            Assembly assm = Assembly.GetExecutingAssembly();
            string[] names = assm.GetManifestResourceNames();
            if (names == null) return null;
            // Resource names are joined between bars, so a match has to start at a name boundary.
            string stringname = "|" + string.Join("|", names) + "|";

            string npath = string.Empty;
            if (path != string.Empty)
            {
                // For an assembly named Drawing, the path Resource\Image1.bmp becomes
                // Drawing.Resource.Image1.bmp.
                npath = "." + path.Replace("\\", ".");
            }
            string findname = "|" + assm.GetName().Name + npath;
            if (stringname.IndexOf(findname) < 0)
            {
                return null;
            }
            else
            {
                try
                {
                    return assm.GetManifestResourceStream(assm.GetName().Name + npath);
                }
                catch
                {
                    return null;
                }
            }
        }
    }
}
