/*
 * Static file-system helpers that copy, move and delete directory trees, clear read-only flags,
 * pick a file name that does not clash, replace invalid name characters and gather files by
 * several patterns, plus a fixed set of size-unit objects. DirectoryDelete calls
 * RemoveRecursiveFolderReadonly first so that read-only files don't block the deletes that follow.
 * The copy, delete and rename helpers recurse on themselves, one call per subfolder or per name
 * tried. MoveDirectory, DeleteFile and RemoveFileReadOnly report failure through a bool, while the
 * copy, delete-folder and permission helpers let exceptions propagate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;

using System.Security.AccessControl;
using System.Collections;

namespace Cal2.Util
{
    /// <summary>
    /// 文件系统助手
    /// </summary>
    public static class FileSysHelper
    {
        /// <summary>
        /// 拷贝文件夹
        /// </summary>
        /// <param name="sourceDirName"></param>
        /// <param name="destDirName"></param>
        /// <param name="copySubDirs"></param>
        /// <param name="overWrite"></param>
        public static void CopyDirectory(string sourceDirName, string destDirName, bool copySubDirs, bool overWrite)
        {
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            DirectoryInfo[] dirs = dir.GetDirectories();

            // Throws when the source folder is missing; the destination is created on demand, and
            // files already there are replaced only when overWrite is true, otherwise CopyTo
            // throws.
            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: "
                    + sourceDirName);
            }

            //Ensure the destainition directory contains the same hirarchy of folder of 
            //the source directory.
            if (!Directory.Exists(destDirName))
            {
                // CreateDirectory also creates any missing parent folders of the destination path.
                Directory.CreateDirectory(destDirName);
            }

            // Get the file contents of the directory to copy.
            FileInfo[] files = dir.GetFiles();

            //Iterate through the file contents of the Directory.
            foreach (FileInfo file in files)
            {
                // Create the path to the new copy of the file.
                string temppath = Path.Combine(destDirName, file.Name);

                // Copy the file.
                file.CopyTo(temppath, overWrite);
            }

            // If copySubDirs is true, copy the subdirectories.
            if (copySubDirs)
            {

                // Each subfolder is copied into a same-named folder under the destination with the
                // same flags, so the whole tree is mirrored; e.g. src\a\b.txt ends up as
                // dest\a\b.txt.
                foreach (DirectoryInfo subdir in dirs)
                {
                    // Create the subdirectory.
                    string temppath = Path.Combine(destDirName, subdir.Name);

                    // Copy the subdirectories.
                    CopyDirectory(subdir.FullName, temppath, copySubDirs, overWrite);
                }
            }
        }
        /// <summary>
        /// 删除文件夹
        /// </summary>
        /// <param name="directoryPath"></param>
        public static void DirectoryDelete(string directoryPath)
        {
            // A missing folder is treated as already deleted and the call returns without error.
            if (!Directory.Exists(directoryPath))
                return;
            // Clears attributes on every file in the whole subtree first, because File.Delete
            // fails on read-only files; the nested calls below repeat this for their own subtrees.
            RemoveRecursiveFolderReadonly(directoryPath);
            // Subfolders are emptied and removed depth first, before this folder's own files are
            // deleted.
            foreach (string d in Directory.GetDirectories(directoryPath))
            {
                DirectoryDelete(d);

            }
            foreach (string f in Directory.GetFiles(directoryPath))
            {
                File.Delete(f);
            }
            // The recursive flag removes any entries still present; failures here propagate to the
            // caller.
            Directory.Delete(directoryPath, true);
        }
        /// <summary>  
        /// 获取文件版本信息  
        /// </summary>  
        /// <param name="dllFile"></param>  
        /// <returns></returns>  
        public static FileVersionInfo GetFileVersion(string dllFile)
        {
            // Reads the version resource of the given file; FileVersionInfo throws
            // FileNotFoundException when the file does not exist.
            return FileVersionInfo.GetVersionInfo(dllFile);
        }

        /// <summary>  
        /// 获取文件大小  
        /// </summary>  
        /// <param name="fileInfo"></param>  
        /// <returns></returns>  
        public static string GetFileSize(FileInfo fileInfo)
        {
            string result = string.Empty;
            long length = fileInfo.Length;
            // Rounds up to whole kilobytes of 1024 bytes: 1 byte gives 1KB, 1024 gives 1KB, 1025
            // gives 2KB and an empty file gives 0KB; decimal division keeps the fraction so
            // Ceiling can round it up.
            result = Math.Ceiling((Decimal)length / 1024).ToString() + "KB";
            return result;
        }
        /// <summary>  
        /// 移动整个文件夹  
        /// </summary>  
        /// <param name="sourcePath"></param>  
        /// <param name="targetPath"></param>  
        /// <returns></returns>  
        public static bool MoveDirectory(string sourcePath, string targetPath)
        {
            // Starts as success, so a source folder that does not exist also returns true without
            // anything being moved.
            bool isMove = true;
            // Null or empty paths are rejected with an exception rather than a false result.
            if ((string.IsNullOrEmpty(sourcePath)) || (string.IsNullOrEmpty(targetPath)))
            {
                throw new ArgumentException();
            }
            if (Directory.Exists(sourcePath))
            {
                try
                {
                    Directory.Move(sourcePath, targetPath);
                }
                catch
                {
                    // Any failure of Directory.Move, such as a target that already exists or a
                    // move across volumes, is reported only as false.
                    isMove = false;
                }
            }
            return isMove;
        }
        /// <summary>  
        /// 递归去除文件夹内所有文件的只读等属性  
        /// </summary>  
        /// <param name="directoryPath"></param>  
        public static void RemoveRecursiveFolderReadonly(string directoryPath)
        {
            // Does nothing for a missing folder.
            if (Directory.Exists(directoryPath))
            {
                // Subfolders are handled before this folder's files; only files have their
                // attributes reset, folders keep theirs.
                foreach (string d in Directory.GetDirectories(directoryPath))
                {
                    RemoveRecursiveFolderReadonly(d);
                }
                // Setting Normal replaces the whole attribute set, so hidden, system and archive
                // flags are cleared along with read-only.
                foreach (string f in Directory.GetFiles(directoryPath))
                {
                    //FileAttributes.Normal 代表 设置文件的属性  （归置  普通 ）   
                    File.SetAttributes(f, FileAttributes.Normal);

                }
            }
        }
        /// <summary>  
        /// 删除文件  
        /// </summary>  
        /// <param name="file"></param>  
        /// <returns></returns>  
        public static bool DeleteFile(string file)
        {
            try
            {
                // Returns true, as if deleted, when the folder part of the path is missing or the
                // file itself does not exist; a bare file name has no folder part and skips the
                // folder test.
                if ((!string.IsNullOrEmpty(Path.GetDirectoryName(file)) && !Directory.Exists(Path.GetDirectoryName(file))) || !File.Exists(file))
                {
                    return true;
                }

                // 判断此文件是否是只读文件(文件是否有属性)，如果是则去除掉  
                //去除其只读属性.    
                var fileInfo = new System.IO.FileInfo(file);
                // Existence is checked again on a fresh FileInfo; this turns false only if the
                // file vanished after the test above.
                if (!fileInfo.Exists)
                    return false;
                // Clears just the read-only bit and keeps every other attribute, so Delete is not
                // refused for a read-only file.
                fileInfo.Attributes = fileInfo.Attributes & ~System.IO.FileAttributes.ReadOnly;
                //上面第一行代码 是取得文件的属性，因为 文件属性 是枚举的 所以在 属性 那里做了  
                //& ~ 操作，意思是设置文件为所有属性的 反面， 我们知道 只读属性 是  
                //System.IO.FileAttributes.ReadOnly 的  那么他的反面就是 文件只读属性 是 不存在的  
                //删除文件    
                fileInfo.Delete();
                return true;
            }
            catch (Exception ex)
            {
                // Errors such as a locked file or denied access are logged and turned into false
                // instead of being thrown.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }
        /// <summary>  
        /// 去除只读属性  
        /// </summary>  
        /// <param name="file"></param>  
        public static bool RemoveFileReadOnly(string file)
        {
            //判断此文件是否是只读文件(文件是否有属性)，如果是则去除掉  
            var fd = new FileInfo(file);
            //如果文件不存在则无法修改属性  
            if (!fd.Exists)
                return false;
            //去除其只读属性  
            fd.Attributes = fd.Attributes & ~FileAttributes.ReadOnly;
            // Returns true whether or not the file was read-only; false means only that the file
            // was missing.
            return true;
        }
        /// <summary>    
        /// 添加目录权限    
        /// Everyone(所有人) 写删除读 修改 列表    
        /// </summary>    
        /// <param name="directoryPath"></param>    
        public static void SetPermission(string directoryPath)
        {
            //获取指定目录的访问控制信息    
            DirectorySecurity dirSecurity = Directory.GetAccessControl(directoryPath);
            //向FileSecurity实例添加指定的访问控制项    
            dirSecurity.AddAccessRule(new FileSystemAccessRule("Everyone", FileSystemRights.Write, AccessControlType.Allow));
            // Three allow rules are added for the Everyone account: write, read-and-execute and
            // write-data; they take effect only once SetAccessControl writes the changed security
            // back to the folder.
            dirSecurity.AddAccessRule(new FileSystemAccessRule("Everyone", FileSystemRights.ReadAndExecute, AccessControlType.Allow));
            dirSecurity.AddAccessRule(new FileSystemAccessRule("Everyone", FileSystemRights.WriteData, AccessControlType.Allow));
            //将经过修改的目录的访问控制项重新应用于目录    
            Directory.SetAccessControl(directoryPath, dirSecurity);
        }

        /// <summary>  
        /// 修改冲突文件名  
        /// </summary>  
        /// <param name="fileName">源文件名</param>  
        /// <returns>新文件名</returns>  
        public static string ChangeConflictFileName(this string fileName)
        {
            //声明返回值  
            string tmpFileName = string.Empty;
            //实例化文件对象  
            FileInfo file = new FileInfo(fileName);
            //如果该文件存在  
            if (file.Exists)
            {
                //查找"("的下标  
                int nameStart = fileName.Length - Path.GetFileName(fileName).Length;
                // The search for parentheses starts where the file name begins, so brackets in
                // folder names are ignored; only a number between the first '(' and the first ')'
                // of the name is bumped, e.g. an existing a (2).txt becomes a (3).txt and is
                // checked again.
                int firstIndex = fileName.IndexOf("(", nameStart);
                //查找")"的下标  
                int secondIndex = fileName.IndexOf(")", nameStart);
                //存储"()"中的数字  
                int suffix = -1;
                //如果括号存在，并且有效  
                if (firstIndex != -1 && secondIndex != -1 && secondIndex > firstIndex && Int32.TryParse(fileName.Substring(firstIndex + 1, secondIndex - firstIndex - 1), out suffix))
                {
                    //声明加法器  
                    int addNum = suffix + 1;
                    //重新拼接文件名  
                    fileName = string.Format(@"{0}{1}{2}", fileName.Substring(0, firstIndex + 1), addNum, fileName.Substring(secondIndex));
                    //进行递归调用  
                    tmpFileName = ChangeConflictFileName(fileName);
                }
                else//如果括号不存在或者括号无效  
                {
                    //获取目录信息  
                    string tmpDirectory = Path.GetDirectoryName(fileName);
                    //获取文件名称  
                    string tmpName = Path.GetFileNameWithoutExtension(fileName);
                    //获取文件的后缀  
                    string tmpExtension = Path.GetExtension(fileName);
                    //重新拼接新文件名称  
                    tmpFileName = string.Format("{0} {1}", tmpName, "(2)");
                    //拼接后的文件名称  
                    tmpFileName = Path.Combine(tmpDirectory, tmpFileName + tmpExtension);
                    //进行递归验证  
                    tmpFileName = ChangeConflictFileName(tmpFileName);
                }
            }
            else
            {
                // Recursion stops at the first name that does not exist, which is returned
                // unchanged; e.g. an existing a.txt gives a (2).txt, and if that exists too, a
                // (3).txt.
                tmpFileName = fileName;
            }
            return tmpFileName;
        }
        /// <summary>  
        /// 去除 Windows 系统非法目录  
        /// </summary>  
        /// <param name="str">字符串源</param>  
        /// <param name="replaceChar">替换字符</param>  
        /// <returns></returns>  
        public static string ReplaceInvalidChar(this string str, string replaceChar)
        {
            //获取到非法字符  
            string invalidChar = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
            // Every character invalid in file names or in paths is replaced, including folder
            // separators and ':', so the result can't keep a folder structure; an empty
            // replaceChar removes the characters instead.
            foreach (char c in invalidChar)
            {
                //替换掉所有的非法字符  
                str = str.Replace(c.ToString(), replaceChar);
            }
            return str;
        }
        /// <summary>  
        /// 获取目录下匹配文件，支持多种匹配模式  
        /// </summary>  
        /// <param name="path">目录路径</param>  
        /// <param name="searchPatterns">匹配模式（例如："*.jpg|*.jpeg|*.gif|*.png|*.bmp"、"1234|*.txt"）</param>  
        /// <param name="searchOption">搜索选项</param>  
        public static string[] GetFiles(string path, string[] searchPatterns, SearchOption searchOption)
        {
            // Results of all patterns are appended in order, so a file matched by several patterns
            // appears once per pattern.
            ArrayList list = new ArrayList();
            foreach (string patten in searchPatterns)
            {
                ArrayList temArray = new ArrayList();
                //精准匹配，如要匹配 类似"*.jpg|*.jpeg|*.gif|*.png|*.bmp"这种 需要精准匹配的
                string[] types = patten.Split(new char[] { '|' });
                // A pattern without '|' goes straight to Directory.GetFiles as a wildcard, e.g.
                // "*.jpg".
                if (types.Count() == 1)
                {
                    string[] lst = Directory.GetFiles(path, types[0], searchOption);
                    temArray.AddRange(lst);
                }
                else if (types.Count() > 1)
                {
                    //模糊匹配，如匹配 以1234开头的 "1234|*.txt"  or 以_1234带有下划线的 "_1234|*.txt"
                    string[] sourceTemp = Directory.GetFiles(path, types[1], searchOption);
                    // With '|', the part after it is the wildcard and the part before must occur
                    // in the file name, e.g. "1234|*.txt" keeps report_1234.txt; any parts after
                    // the second are ignored.
                    foreach (string s in sourceTemp)
                    {
                        // Contains is case-sensitive and checks only the file name, not the folder
                        // path.
                        if (new FileInfo(s).Name.Contains(types[0])) temArray.Add(s);
                    }
                }
                list.AddRange((string[])temArray.ToArray(typeof(string)));
            }
            return (string[])list.ToArray(typeof(string));
        }
    }
    #region 文件大小枚举
    /// <summary>   
    /// 文件大小枚举   
    /// </summary>   
    public class FileSizeUnit
    {
        /// <summary>
        /// Count is a fixed 5 matching the five instances below; it is not derived from them.
        /// </summary>
        private static readonly int _Count = 5;
        /// <summary>
        /// IDs step by ten from 10 for Byte to 50 for TB, and GetUnitByID depends on these exact
        /// values.
        /// </summary>
        private static readonly FileSizeUnit _Byte = new FileSizeUnit(10, "Byte");
        private static readonly FileSizeUnit _KB = new FileSizeUnit(20, "KB");
        private static readonly FileSizeUnit _MB = new FileSizeUnit(30, "MB");
        private static readonly FileSizeUnit _GB = new FileSizeUnit(40, "GB");
        private static readonly FileSizeUnit _TB = new FileSizeUnit(50, "TB");

        /// <summary>
        /// The constructor is private, so the five static instances are the only ones that exist.
        /// </summary>
        private FileSizeUnit(int id, string desc)
        {
            ID = id;
            Description = desc;
        }
        /// <summary>
        /// 枚举项个数
        /// </summary>
        public static int Count
        {
            get { return _Count; }
        }
        /// <summary>
        /// 字节
        /// </summary>
        public static FileSizeUnit Byte
        {
            get { return _Byte; }
        }
        /// <summary>
        /// KB
        /// </summary>
        public static FileSizeUnit KB
        {
            get { return _KB; }
        }
        /// <summary>
        /// MB
        /// </summary>
        public static FileSizeUnit MB
        {
            get { return _MB; }
        }
        /// <summary>
        /// GB
        /// </summary>
        public static FileSizeUnit GB
        {
            get { return _GB; }
        }
        /// <summary>
        /// TB
        /// </summary>
        public static FileSizeUnit TB
        {
            get { return _TB; }
        }
        /// <summary>
        /// 自定义计数标识
        /// </summary>
        public int ID
        {
            // ID and Description have public setters on shared instances, so a change made through
            // FileSizeUnit.KB is seen by every other caller.
            get;
            set;
        }
        /// <summary>
        /// 中文描述
        /// </summary>
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// 根据自定义的ID返回对应的 文件大小单位
        /// </summary>
        /// <param name="id">自定义的ID</param>
        /// <returns></returns>
        public static string GetUnitByID(int id)
        {
            string result = string.Empty;
            // Maps an ID back to its unit name; any ID other than 10, 20, 30, 40 or 50 returns an
            // empty string.
            switch (id)
            {
                case 10:
                    result = _Byte.Description;
                    break;
                case 20:
                    result = _KB.Description;
                    break;
                case 30:
                    result = _MB.Description;
                    break;
                case 40:
                    result = _GB.Description;
                    break;
                case 50:
                    result = _TB.Description;
                    break;
                default:
                    break;
            }

            return result;
        }
    }
    #endregion
}
