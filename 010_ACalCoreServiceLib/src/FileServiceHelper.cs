/*
 * Holds the root folder used by FileService; GetRootPath returns an empty string until SetRootPath
 * has been called.
 */
using System;

using System.IO;
using ACalCoreServiceLib;


namespace ACalCoreServiceLib
{
    public static class FileServiceHelper
    {
        public static string GetRootPath()
        {
            return FileSaveRootPath;
        }

        public static void SetRootPath(string RootPath)
        {
            DirectoryInfo dir = new DirectoryInfo(RootPath);
            string DirectorPath = dir.Parent.FullName; //先取料得父目录引用才开始拆解或组合路径
            if (!DirectorPath.EndsWith(@"\"))
                DirectorPath += @"\";
            // The root is a FileServer folder beside the given one, not inside it: C:\App\Service
            // gives C:\App\FileServer.
            FileSaveRootPath = DirectorPath + @"FileServer";
        }

        private static string FileSaveRootPath = "";        
    }
}
