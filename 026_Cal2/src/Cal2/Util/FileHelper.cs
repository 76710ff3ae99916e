using System;
using System.IO;

namespace Cal2.Util
{
    #region 文件助手
    /// <summary>
    /// 文件助手
    /// </summary>
    public class FileHelper
    {
        #region 拷贝文件夹内容到另一个文件夹中
        /// <summary>
        /// 拷贝文件夹内容到另一个文件夹中
        /// </summary>
        /// <param name="srcPath">旧文件夹路径</param>
        /// <param name="aimPath">新文件夹路径</param>
        public static void CopyDir(string srcPath, string aimPath)
        {
            // Any failure here, including an empty or null path, is printed and rethrown, so
            // the copy may be partial but the caller is told.
            try
            {
                // 检查目标目录是否以目录分割字符结束如果不是则添加之
                if (aimPath[aimPath.Length - 1] != System.IO.Path.DirectorySeparatorChar)
                    aimPath += System.IO.Path.DirectorySeparatorChar;
                // 判断目标目录是否存在如果不存在则新建之
                if (!System.IO.Directory.Exists(aimPath))
                    System.IO.Directory.CreateDirectory(aimPath);
                // 得到源目录的文件列表，该里面是包含文件以及目录路径的一个数组
                string[] fileList = System.IO.Directory.GetFileSystemEntries(srcPath);
                //遍历所有的文件和目录
                foreach (string file in fileList)
                {
                    //如果是文件夹则递归之
                    if (System.IO.Directory.Exists(file))
                        CopyDir(file, aimPath + System.IO.Path.GetFileName(file));
                    //否则直接Copy文件
                    else
                        System.IO.File.Copy(file, aimPath + System.IO.Path.GetFileName(file), true);
                }
            }
            catch
            {
                // Errors from nested calls are rethrown there, so a failed subfolder stops
                // the copy of its sibling entries.
                Console.WriteLine("无法复制!");
                throw;
            }
        }
        #endregion

        #region 删除目录下所有内容
        /// <summary>
        /// 删除目录下所有内容
        /// </summary>
        /// <param name="aimPath"></param>
        public static void DeleteDir(string aimPath)
        {
            // Only the contents are deleted; aimPath itself and the emptied subfolders stay.
            try
            {
                // 检查目标目录是否以目录分割字符结束如果不是则添加之
                if (aimPath[aimPath.Length - 1] != System.IO.Path.DirectorySeparatorChar)
                    aimPath += System.IO.Path.DirectorySeparatorChar;

                // 得到目录下的文件以及目录路径列表
                string[] fileList = System.IO.Directory.GetFileSystemEntries(aimPath);
                //遍历所有的文件和目录
                foreach (string file in fileList)
                {
                    //如果是文件夹则递归之
                    if (System.IO.Directory.Exists(file))
                    {
                        // The path is rebuilt from aimPath plus the name, which resolves to the
                        // same entry as file.
                        DeleteDir(aimPath + System.IO.Path.GetFileName(file));
                    }
                    //否则直接删除文件
                    else
                    {
                        // Read-only files make File.Delete throw, ending this folder's loop in the
                        // catch below.
                        System.IO.File.Delete(aimPath + System.IO.Path.GetFileName(file));
                    }
                }
            }
            catch
            {
                // Failures are swallowed and printed, so the caller cannot see a partial delete.
                Console.WriteLine("无法删除!");
            }
        }
        #endregion
    }
    #endregion
}
