using System;
using System.IO;
using System.Text;

namespace Cal2.Util
{
    /// <summary>
    /// Reads values from an INI file written in a given text encoding (such as the UTF-8
    /// langpack.ini of a language package).
    /// </summary>
    public static class IniFunc
    {
        /// <summary>
        /// The value of <paramref name="key"/> in <paramref name="section"/> (both matched without
        /// regard to case), at most <paramref name="size"/> - 1 characters long as the Windows
        /// profile functions give it; <paramref name="defaultValue"/> when the file, the section or
        /// the key is missing.
        /// </summary>
        public static string GetString(string section, string key, string defaultValue, string filePath, int size, string encodingName)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return defaultValue;
            }
            bool inSection = false;
            foreach (string rawLine in File.ReadAllLines(filePath, Encoding.GetEncoding(encodingName)))
            {
                string line = rawLine.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                int separator = line.IndexOf('=');
                if (inSection && separator > 0 && string.Equals(line.Substring(0, separator).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    string value = line.Substring(separator + 1).Trim();
                    return size > 0 && value.Length > size - 1 ? value.Substring(0, size - 1) : value;
                }
            }
            return defaultValue;
        }
    }
}
