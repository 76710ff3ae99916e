/*
 * Static file-system helpers: recursive directory copy and delete, directory move, file deletion,
 * attribute and access-rule changes, free file names, invalid-character replacement and
 * multi-pattern file search. DirectoryDelete calls RemoveRecursiveFolderReadonly first so that
 * read-only files do not stop File.Delete. ChangeConflictFileName checks the disk at every step
 * and recurses until a name is free. Most methods report problems by exception; DeleteFile and
 * MoveDirectory return false instead.
 */
using System.Diagnostics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;

namespace Cal2.UserPlugs.UserPlugsBase
{
    public class FileSysHelper
    {
        public static void CopyDirectory(string sourceDirName, string destDirName, bool copySubDirs, bool overWrite)
        {
            // Get the subdirectories for the specified directory.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            DirectoryInfo[] dirs = dir.GetDirectories();

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: "
                    + sourceDirName);
            }

            if (!Directory.Exists(destDirName))
            {
                // CreateDirectory also creates any missing parent folders.
                Directory.CreateDirectory(destDirName);
            }


            // Get the files in the directory and copy them to the new location.
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string temppath = Path.Combine(destDirName, file.Name);
                // With overWrite false, an existing target file makes CopyTo throw IOException.
                file.CopyTo(temppath, overWrite);
            }


            // If copying subdirectories, copy them and their contents to new location.
            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    // copySubDirs is passed on, so a true value copies the whole tree.
                    CopyDirectory(subdir.FullName, temppath, copySubDirs, overWrite);
                }
            }
        }

        /// <summary>
        /// 删除一个目录（先去掉只读属性）
        /// </summary>
        /// <param name="directoryPath">目标文件夹路径</param>
        public static void DirectoryDelete(string directoryPath)
        {
            if (Directory.Exists(directoryPath) == false) return;

            // Attributes of every file in the tree are reset here, before any deletion, because
            // File.Delete refuses read-only files.
            RemoveRecursiveFolderReadonly(directoryPath);

            foreach (string d in Directory.GetDirectories(directoryPath))
            {
                DirectoryDelete(d);
            }

            foreach (string d in Directory.GetFiles(directoryPath))
            {
                File.Delete(d);
            }
            // The recursive flag also removes anything still inside at this point.
            Directory.Delete(directoryPath, true);
        }

        /// <summary>
        /// 读取DLL程序集版本号
        /// </summary>
        /// <param name="dllFile"></param>
        /// <returns></returns>
        public static FileVersionInfo GetFileVersion(string dllFile)
        {
            return FileVersionInfo.GetVersionInfo(dllFile);
        }

        /// <summary>
        /// 获取文件大小.
        /// </summary>
        /// <param name="fileInfo">文件信息.</param>
        /// <returns></returns>
        public static string GetFileSize(FileInfo fileInfo)
        {
            string fileSize = string.Empty;
            long l = fileInfo.Length;
            // The byte count is divided by 1024 in decimal and rounded up: 0 gives "0KB", 1 gives
            // "1KB" and 1025 gives "2KB".
            fileSize = Math.Ceiling(l / (new decimal(1024))) + "KB";
            return fileSize;
        }

        /// <summary>
        /// 剪切/移动目录
        /// </summary>
        /// <param name="sourcePath">源目录</param>
        /// <param name="targetPath">目标目录</param>
        /// <returns></returns>
        public static bool MoveDirectory(string sourcePath, string targetPath)
        {
            bool ret = true;

            // Null or empty paths throw; a missing source returns true with nothing moved.
            if (string.IsNullOrEmpty(sourcePath) || string.IsNullOrEmpty(targetPath))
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
                    // Any exception from Directory.Move, such as one for an existing target, is
                    // swallowed and reported as false.
                    ret = false;
                }
            }
            return ret;
        }

        public static void RemoveRecursiveFolderReadonly(string directoryPath)
        {
            if (Directory.Exists(directoryPath) )
            {
                foreach (string d in Directory.GetDirectories(directoryPath))
                {
                    RemoveRecursiveFolderReadonly(d);
                }

                foreach (string d in Directory.GetFiles(directoryPath))
                {
                    // Normal replaces all attributes, so Hidden and System are cleared as well as
                    // ReadOnly; the folders themselves keep theirs.
                    File.SetAttributes(d, FileAttributes.Normal);                    
                }
            }
        }

        /// <summary>
        /// 删除文件，返回是否成功
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static bool DeleteFile(string file)
        {
            try
            {
                // Nothing to delete counts as success, so a missing parent folder or a missing
                // file returns true. A name with no folder part skips the folder check.
                if ((!string.IsNullOrEmpty(Path.GetDirectoryName(file)) && !Directory.Exists(Path.GetDirectoryName(file))) || File.Exists(file) == false)
                {
                    return true;
                }

                FileInfo fi = new FileInfo(file);
                if (fi.Exists == false) return false;

                // Only the ReadOnly bit is cleared; the other attributes stay.
                fi.Attributes &= ~FileAttributes.ReadOnly;
                fi.Delete();
                return true;
            }
            catch (Exception ex)
            {
                // Any failure is logged through Cal2Logger and returned as false.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// ReadOnly属性不能删除文件,去掉只读属性
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static bool RemoveFileReadOnly(string file)
        {
            FileInfo fi = new FileInfo(file);
            // Returns false only for a missing file; otherwise it clears ReadOnly, keeps the other
            // attributes and returns true.
            if (fi.Exists == false) return false;

            fi.Attributes &= ~FileAttributes.ReadOnly;

            try
            {

            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            return true;
        }

        /// <summary>
        /// 设置文件权限
        /// </summary>
        /// <param name="directoryPath"></param>
        public static void SetPermission(string directoryPath)
        {
            // The three allow rules for Everyone are added to the folder's current ACL and written
            // back; this constructor sets no inheritance flags, so the rules cover the folder
            // itself and not its contents.
            var directorySecurity = Directory.GetAccessControl(directoryPath);
            directorySecurity.AddAccessRule(new FileSystemAccessRule("Everyone", FileSystemRights.Write, AccessControlType.Allow));
            directorySecurity.AddAccessRule(new FileSystemAccessRule("Everyone", FileSystemRights.ReadAndExecute, AccessControlType.Allow));
            directorySecurity.AddAccessRule(new FileSystemAccessRule("Everyone", FileSystemRights.WriteData, AccessControlType.Allow));
            Directory.SetAccessControl(directoryPath, directorySecurity);
        }


        /// <summary>
        /// 文件命名冲突时，生成一个不会冲突的文件名
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string ChangeConflictFileName(string fileName)
        {
            // Recurses until a free name is found: "a.txt", then "a (2).txt", then "a (3).txt".
            // The number comes from the last "(" and ")" in the file name, not in the folders.
            string newFileName = string.Empty;

            FileInfo fileInfo = new FileInfo(fileName);

            //若文件存在
            if (fileInfo.Exists)
            {
                //查询是否以"(数字)"结尾
                int nameStart = fileName.Length - Path.GetFileName(fileName).Length;
                // Only a "(" inside the file name counts, checked against nameStart, while ")" is
                // the last one anywhere; "a (3).txt" yields 3 and becomes "a (4).txt".
                int startIndex = fileName.LastIndexOf("(");
                int endIndex = fileName.LastIndexOf(")");

                int number = -1;
                //若以"(数字)"结尾,则加1返回
                if (startIndex >= nameStart && endIndex != -1 && endIndex > startIndex && int.TryParse(fileName.Substring(startIndex + 1, endIndex - startIndex - 1), out number))
                {
                    // The prefix up to "(" and the tail from ")" on, extension included, are kept
                    // around the increased number.
                    fileName = string.Format("{0}{1}{2}", fileName.Substring(0, startIndex + 1), number + 1, fileName.Substring(endIndex));
                    newFileName = ChangeConflictFileName(fileName);
                }
                //若不以"(数字)"结尾,则添加"(2)"并返回
                else
                {
                    var path = Path.GetDirectoryName(fileName);
                    var name = Path.GetFileNameWithoutExtension(fileName);
                    var extension = Path.GetExtension(fileName);

                    // A name without a number gains " (2)" before the extension: "a.txt" gives "a
                    // (2).txt", and if that exists the branch above moves on to "a (3).txt". A
                    // bracket that holds no number, as in "a(x).txt", gives "a(x) (2).txt".
                    newFileName = string.Format("{0} (2)", name);

                    newFileName = Path.Combine(path, newFileName + extension);
                    newFileName = ChangeConflictFileName(newFileName);
                }
            }
            else
            {
                //文件不存在,直接使用该文件名
                newFileName = fileName;
            }

            return newFileName;
        }

        /// <summary>
        /// 替换文件/文件夹名称中的非法字符
        /// </summary>
        /// <param name="str"></param>
        /// <param name="replaceChar"></param>
        /// <returns></returns>
        public static string ReplaceInvalidChar(string str, string replaceChar)
        {

            // Both sets include the folder separators, so a full path has its separators replaced
            // too; the method suits a single name.
            string invalidString = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());

            foreach (char c in invalidString)
            {
                str = str.Replace(c.ToString(), replaceChar);
            }
            return str;
        }

        public static string[] GetFiles(string path, string[] searchPatterns, SearchOption searchOption)
        {
            ArrayList arrRet = new ArrayList();
            // Each pattern is either a plain wildcard such as "*.xml" or "text|wildcard"; the
            // second form keeps files that match the wildcard and whose name contains the text,
            // case-sensitive, and parts after a second "|" are ignored.
            foreach (string strOption in searchPatterns)
            {
                ArrayList arrOption = new ArrayList();
                var strSplit = strOption.Split('|');
                if (strSplit.Count() == 1)
                {
                    string[] files = Directory.GetFiles(path, strSplit[0], searchOption);
                    arrOption.AddRange(files);
                }
                else if (strSplit.Count() > 1)
                {
                    string[] files = Directory.GetFiles(path, strSplit[1], searchOption);
                    foreach (var f in files)
                        if (new FileInfo(f).Name.Contains(strSplit[0]))
                            arrOption.Add(f);
                }
                // Results are appended pattern by pattern, so a file that matches two patterns
                // appears twice.
                arrRet.AddRange((string[])arrOption.ToArray(typeof(string)));
            }

            return (string[])arrRet.ToArray(typeof(string));
        }

    }
}
