using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;

namespace Cal2.Util
{
    /// <summary>
    /// Zip archives of folders (database backups, logs, process data) and compressed byte arrays
    /// (serialized records kept in the database).
    /// </summary>
    public class ZipHelper
    {
        private const int BufferSize = 4096;

        /// <summary>
        /// Whether the file is a zip archive (it starts with the local file header "PK\x03\x04").
        /// </summary>
        public static bool IsZip(string fileName)
        {
            byte[] header = new byte[4];
            using (FileStream stream = File.OpenRead(fileName))
            {
                if (stream.Read(header, 0, 4) < 4)
                {
                    return false;
                }
            }
            return header[0] == 0x50 && header[1] == 0x4B && header[2] == 0x03 && header[3] == 0x04;
        }

        /// <summary>
        /// Zips every file below <paramref name="folder"/> into <paramref name="zipFileName"/>,
        /// with paths relative to the folder.
        /// </summary>
        public static void ZipFileDirectory(string folder, string zipFileName)
        {
            ZipFileDirectory(folder, zipFileName, null, null);
        }

        /// <summary>
        /// Zips the files below <paramref name="folder"/> into <paramref name="zipFileName"/>.
        /// </summary>
        /// <param name="folder">The folder whose files are zipped, with paths relative to it.</param>
        /// <param name="zipFileName">The archive written.</param>
        /// <param name="progress">Told the number of bytes of each block written, or null.</param>
        /// <param name="fileNames">Only these files (full paths), or null for every file.</param>
        public static void ZipFileDirectory(string folder, string zipFileName, Action<int> progress, string[] fileNames)
        {
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            IEnumerable<string> files = fileNames ?? Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
            string directory = Path.GetDirectoryName(Path.GetFullPath(zipFileName));
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(zipFileName)))
            {
                byte[] buffer = new byte[BufferSize];
                foreach (string file in files.Select(Path.GetFullPath))
                {
                    string entryName = file.StartsWith(root, StringComparison.OrdinalIgnoreCase) ? file.Substring(root.Length) : Path.GetFileName(file);
                    ZipEntry entry = new ZipEntry(ZipEntry.CleanName(entryName)) { DateTime = File.GetLastWriteTime(file) };
                    zip.PutNextEntry(entry);
                    using (FileStream source = File.OpenRead(file))
                    {
                        int read;
                        while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            zip.Write(buffer, 0, read);
                            progress?.Invoke(read);
                        }
                    }
                    zip.CloseEntry();
                }
            }
        }

        /// <summary>
        /// Unzips <paramref name="zipFileName"/> into <paramref name="targetFolder"/>.
        /// </summary>
        /// <param name="zipFileName">The archive.</param>
        /// <param name="targetFolder">The folder the files go to.</param>
        /// <param name="password">The archive's password, empty for none.</param>
        /// <param name="overwrite">Whether files already there are replaced (else kept).</param>
        public void UnZip(string zipFileName, string targetFolder, string password, bool overwrite)
        {
            FastZip fastZip = new FastZip();
            if (!string.IsNullOrEmpty(password))
            {
                fastZip.Password = password;
            }
            fastZip.ExtractZip(zipFileName, targetFolder, overwrite ? FastZip.Overwrite.Always : FastZip.Overwrite.Never, null, null, null, true);
        }

        /// <summary>
        /// The bytes compressed with GZip.
        /// </summary>
        public static byte[] CompressBytes(byte[] data)
        {
            using (MemoryStream output = new MemoryStream())
            {
                using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    gzip.Write(data, 0, data.Length);
                }
                return output.ToArray();
            }
        }

        /// <summary>
        /// The bytes that <see cref="CompressBytes"/> compressed.
        /// </summary>
        public static byte[] DecompressBytes(byte[] data)
        {
            using (GZipStream gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (MemoryStream output = new MemoryStream())
            {
                gzip.CopyTo(output);
                return output.ToArray();
            }
        }
    }
}
