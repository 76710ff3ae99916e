/*
 * Orders FileInfo objects by their Name using culture-sensitive string comparison, ignoring the
 * directory part.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Cal2.Util;

namespace Cal2.Wpf.Business.Helper
{
    public class FileComparer : IComparer<FileInfo>
    {
        public int Compare(FileInfo x, FileInfo y)
        {
            return x.Name.CompareTo(y.Name);
        }
    }
}
