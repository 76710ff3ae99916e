/*
 * Static file-system helpers: recursive copy, move and delete of folders, clearing read-only
 * attributes, deleting a single file, reporting a file's version and its size in kilobytes,
 * granting access rights on a folder, choosing a non-conflicting file name and replacing
 * characters Windows forbids in names. The recursive helpers call themselves once per subfolder.
 * DirectoryDelete first calls RemoveRecursiveFolderReadonly so that read-only files do not block
 * deletion. The helpers report failure in different ways: some let exceptions propagate, while
 * MoveDirectory and DeleteFile return false. The class keeps no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Selbera.Drivers.DriverInstaller
{
    internal class FileSysHelper
    {
        /// <summary>
        /// Copy folder
        /// </summary>
        /// <param name="sourceDirName">copy folder</param>
        /// <param name="destDirName">paste folder</param>
        /// <param name="copySubDirs">
        /// copy subdirectory
        /// </param>
        public static void CopyDirectory(string sourceDirName, string destDirName, bool copySubDirs,bool overWrite)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(sourceDirName);
            DirectoryInfo[] subDirs = dirInfo.GetDirectories();

            if (!dirInfo.Exists)
            {
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: "
                    + sourceDirName);
            }

            // The destination folder is created before any file is copied into it; an existing
            // destination is reused, and its other contents stay in place.
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            FileInfo[] files = dirInfo.GetFiles();

            foreach (FileInfo file in files)
            {
                string destFileName = Path.Combine(destDirName, file.Name);
                // With overWrite false, CopyTo throws an IOException when a file with the same
                // name already exists in the destination, which stops the copy part way through.
                file.CopyTo(destFileName, overWrite);
            }

            // Subfolders are copied depth-first by recursion, each into a folder of the same name
            // under the destination, with both flags passed down.
            if (copySubDirs)
            {
                foreach (DirectoryInfo subDir in subDirs)
                {
                    string destCopySubDirs = Path.Combine(destDirName, subDir.Name);
                    CopyDirectory(subDir.FullName, destCopySubDirs, copySubDirs, overWrite);
                }
            }
        }

       /// <summary>
        /// Delete folder
        /// </summary>
        /// <param name="directoryPath">folder path</param>
        public static void DirectoryDelete(string directoryPath)
        {
           
            // Attributes are reset across the whole tree before anything is deleted, because
            // read-only files would make File.Delete fail.
            RemoveRecursiveFolderReadonly(directoryPath);

            foreach (string d in Directory.GetDirectories(directoryPath))
            {                
                DirectoryDelete(d);
            }
           
            foreach (string f in Directory.GetFiles(directoryPath))
            {

                File.Delete(f);

            }
               

            // The recursive flag removes anything still left inside; by this point the subfolders
            // and files have already been deleted one by one.
            Directory.Delete(directoryPath, true);
        }

        /// <summary>
        /// Get the file version
        /// </summary>
        /// <param name="dllFile"></param>
        /// <returns></returns>
        public static System.Diagnostics.FileVersionInfo GetFileVersion(string dllFile)
        {
            return System.Diagnostics.FileVersionInfo.GetVersionInfo(dllFile);
        }

        /// <summary>
        /// Get the file size and the unit
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <returns></returns>
        public static string GetFileSize(System.IO.FileInfo fileInfo)
        {
            string fileSizeString = string.Empty;

            Int64 fileSize = fileInfo.Length;

            // Bytes are rounded up to whole kilobytes of 1024 bytes, so 1500 bytes gives "2KB",
            // 1024 gives "1KB" and an empty file gives "0KB". The unit is always KB, even for very
            // large files.
            fileSizeString = Math.Ceiling(fileSize / (decimal)1024)
                    .ToString() + "KB";

            return fileSizeString;
        }

        /// <summary>
        /// Move folder to other target path
        /// </summary>
        /// <param name="sourcePath">source path</param>
        /// <param name="targetPath">target  path</param>
        /// <returns></returns>
        public static bool MoveDirectory(string sourcePath, string targetPath)
        {
            bool result = true;
            // A null or empty path throws, but a source folder that does not exist returns true
            // without moving anything.
            if (string.IsNullOrEmpty(sourcePath) || string.IsNullOrEmpty(targetPath))
            {
                throw new ArgumentException();
            }
            else
            {
                if (Directory.Exists(sourcePath))
                {
                    try
                    {
                        Directory.Move(sourcePath, targetPath);
                    }
                    catch
                    {
                        // Any failure of the move, such as a target that already exists, is
                        // returned as false instead of being thrown.
                        result = false;
                    }

                }
            }
            return result;
        }
        /// <summary>
        /// Reset the attributes of every file in the folder and its subfolders to normal (recursive)
        /// </summary>
        /// <param name="directoryPath"></param>
        public static void RemoveRecursiveFolderReadonly(string directoryPath)
        {
            if (Directory.Exists(directoryPath))
            {
                foreach (string d in Directory.GetDirectories(directoryPath))
                {
                    RemoveRecursiveFolderReadonly(d);
                }
                foreach (string f1 in Directory.GetFiles(directoryPath))
                {
                    // Normal replaces every attribute, so hidden and system flags are cleared
                    // along with read-only.
                    File.SetAttributes(f1, FileAttributes.Normal);
                }
            }
        }

        /// <summary>
        /// Delete file
        /// </summary>
        /// <param name="file">file path</param>
        /// <returns></returns>
        public static bool DeleteFile(string file)
        {
            try
            {
                string directoryName = System.IO.Path.GetDirectoryName(file);

                // A file that is not there counts as already deleted and returns true, and so does
                // a path whose folder is missing.
                if ((!string.IsNullOrEmpty(directoryName) && !System.IO.Directory.Exists(directoryName)) || !System.IO.File.Exists(file))//If file not exists, then delete success and return
                {
                    return true;
                }
                FileInfo fi = new FileInfo(file);
                if (!fi.Exists) return false;

                // Only the read-only bit is cleared, so that Delete can proceed; all other
                // attributes are left as they were.
                fi.Attributes = fi.Attributes & ~FileAttributes.ReadOnly;
                fi.Delete();
                return true;

            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Remove the readonly attribute from the file
        /// </summary>
        /// <param name="file">file path</param>
        /// <returns></returns>
        public static bool RemoveFileReadOnly(string file)
        {
            FileInfo fi = new FileInfo(file);
            if (!fi.Exists) return false;

            fi.Attributes = fi.Attributes & ~FileAttributes.ReadOnly;
            return true;
        }

        /// <summary>
        /// Set permission for directory
        /// </summary>
        /// <param name="directoryPath"></param>
        public static void SetPermission(string directoryPath)
        {
            System.Security.AccessControl.DirectorySecurity dinfo =
             Directory.GetAccessControl(directoryPath);
            // Three Allow rules for the Everyone group are added to the folder's existing access
            // list instead of replacing it. Nothing takes effect until SetAccessControl applies
            // the changed list.
            dinfo.AddAccessRule(new
             System.Security.AccessControl.FileSystemAccessRule("Everyone",
                    System.Security.AccessControl.FileSystemRights.Write,
                    System.Security.AccessControl.AccessControlType.Allow));

            dinfo.AddAccessRule(new
             System.Security.AccessControl.FileSystemAccessRule("Everyone",
                     System.Security.AccessControl.FileSystemRights.ReadAndExecute,
                     System.Security.AccessControl.AccessControlType.Allow));

            dinfo.AddAccessRule(new
             System.Security.AccessControl.FileSystemAccessRule("Everyone",
                     System.Security.AccessControl.FileSystemRights.WriteData,
                     System.Security.AccessControl.AccessControlType.Allow));

            Directory.SetAccessControl(directoryPath, dinfo);
        }

        /// <summary>
        /// Create new name for file according to the (n),it will increase n+1,if whtthout (n),it will add (2)
        /// </summary>
        /// <param name="fileName">file path</param>
        /// <returns></returns>
        public static string ChangeConflictFileName(string fileName)
        {
            string newFileName = fileName;
            FileInfo fi = new FileInfo(fileName);
            if (fi.Exists)
            {
                // nameStart is the index where the file name begins, so parentheses in folder
                // names are ignored when the name is searched.
                int nameStart = fileName.Length - System.IO.Path.GetFileName(fileName).Length;
                int lindex = fileName.IndexOf("(", nameStart);
                int rindex = fileName.IndexOf(")", nameStart);
                int num = -1;
                // The first "(" and the first ")" in the file name are used. For example, "C:\a\b
                // (2).txt" becomes "C:\a\b (3).txt", and the recursion tests each new name until
                // it finds one that does not exist.
                if (lindex != -1 && rindex != -1 && rindex > lindex && int.TryParse(fileName.Substring(lindex + 1, rindex - lindex - 1), out  num))
                {
                    fileName = string.Format("{0}{1}{2}", fileName.Substring(0, lindex + 1), num + 1, fileName.Substring(rindex));
                    newFileName = ChangeConflictFileName(fileName);
                }
                else
                {
                    string directory = System.IO.Path.GetDirectoryName(fileName);
                    string fileNameWithOutPath = System.IO.Path.GetFileNameWithoutExtension(fileName);
                    string extensionName = System.IO.Path.GetExtension(fileName);

                    // A name without a numeric bracket gets " (2)" before its extension, so
                    // "C:\a\b.txt" becomes "C:\a\b (2).txt". A non-numeric bracket is kept as it
                    // is: "b (x).txt" becomes "b (x) (2).txt".
                    newFileName = string.Format("{0} (2)", fileNameWithOutPath);

                    newFileName = System.IO.Path.Combine(directory, newFileName + extensionName);

                    newFileName = ChangeConflictFileName(newFileName);
                }
            }
            else
            {
                // A path that does not exist is returned unchanged, and this is what ends the
                // recursion.
                newFileName = fileName;
            }

            return newFileName;
        }

        /// <summary>
        /// Replace invalid characters
        /// </summary>
        /// <param name="str"></param>
        /// <param name="replaceChar"></param>
        /// <returns></returns>
        public static string ReplaceInvalidChar(string str,string replaceChar)
        {
            string invalidChars = new string(System.IO.Path.GetInvalidFileNameChars()) + new string(System.IO.Path.GetInvalidPathChars());
            foreach (char c in invalidChars)
            {
                // Each invalid character is replaced by replaceChar, so "a:b" with "_" gives
                // "a_b", and an empty replaceChar simply removes the characters.
                str = str.Replace(c.ToString(), replaceChar);             
            }
            return str;
        }
    }
}
