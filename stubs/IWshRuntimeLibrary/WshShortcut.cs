// Stand-in for the Windows Script Host shortcut object: Save writes a plain shell link file
// (MS-SHLLINK: the header and the string data, no ID list or link info).
using System;
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    internal class WshShortcut : IWshShortcut
    {
        private const uint HasName = 0x4, HasRelativePath = 0x8, HasWorkingDir = 0x10, HasArguments = 0x20, HasIconLocation = 0x40, IsUnicode = 0x80;
        private static readonly Guid LinkClsid = new Guid("00021401-0000-0000-C000-000000000046");

        public WshShortcut(string fullName)
        {
            FullName = fullName;
            WindowStyle = 1;
        }

        public string FullName { get; private set; }
        public string TargetPath { get; set; }
        public string Arguments { get; set; }
        public string WorkingDirectory { get; set; }
        public int WindowStyle { get; set; }
        public string Description { get; set; }
        public string IconLocation { get; set; }

        public void Save()
        {
            // IconLocation reads "path,index", the index being optional.
            string iconPath = IconLocation;
            int iconIndex = 0;
            int comma = iconPath == null ? -1 : iconPath.LastIndexOf(',');
            if (comma >= 0 && int.TryParse(iconPath.Substring(comma + 1).Trim(), out iconIndex))
            {
                iconPath = iconPath.Substring(0, comma).Trim();
            }

            uint flags = IsUnicode;
            if (!string.IsNullOrEmpty(Description)) flags |= HasName;
            if (!string.IsNullOrEmpty(TargetPath)) flags |= HasRelativePath;
            if (!string.IsNullOrEmpty(WorkingDirectory)) flags |= HasWorkingDir;
            if (!string.IsNullOrEmpty(Arguments)) flags |= HasArguments;
            if (!string.IsNullOrEmpty(iconPath)) flags |= HasIconLocation;

            using (var writer = new BinaryWriter(File.Create(FullName)))
            {
                writer.Write(0x4C);                 // HeaderSize
                writer.Write(LinkClsid.ToByteArray());
                writer.Write(flags);
                writer.Write(0);                    // FileAttributes
                // The target's attributes, times and size are written as zeros, whereas a link
                // saved by the Windows Script Host takes them from the target file.
                writer.Write(new byte[24]);         // creation, access and write times
                writer.Write(0);                    // FileSize
                writer.Write(iconIndex);
                writer.Write(WindowStyle);          // ShowCommand
                writer.Write((ushort)0);            // HotKey
                writer.Write(new byte[10]);         // reserved
                WriteString(writer, (flags & HasName) != 0, Description);
                WriteString(writer, (flags & HasRelativePath) != 0, TargetPath);
                WriteString(writer, (flags & HasWorkingDir) != 0, WorkingDirectory);
                WriteString(writer, (flags & HasArguments) != 0, Arguments);
                WriteString(writer, (flags & HasIconLocation) != 0, iconPath);
                writer.Write(0);                    // terminal block
            }
        }

        private static void WriteString(BinaryWriter writer, bool present, string value)
        {
            if (present)
            {
                writer.Write((ushort)value.Length);
                writer.Write(Encoding.Unicode.GetBytes(value));
            }
        }
    }
}
