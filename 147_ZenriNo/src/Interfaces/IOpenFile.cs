/*
 * Lets a page declare the lowercase file extensions it accepts and open such files.
 */
using System.Collections.Generic;

namespace ZenriNo.Interfaces
{
    public interface IOpenFile
    {
        List<string> SupportedExtensions { get; }

        bool OpenFile(string fullFilePath);
    }
}
