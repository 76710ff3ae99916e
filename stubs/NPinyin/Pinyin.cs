// Stand-in for the NPinyin library: the pinyin and the initials of Chinese text, from a table of
// the toneless readings of the common CJK characters (Pinyin.txt, embedded).
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace NPinyin
{
    /// <summary>
    /// Converts the Chinese characters of a text to pinyin; other characters are kept as they are.
    /// </summary>
    public static class Pinyin
    {
        private static readonly Dictionary<char, string> Readings = LoadReadings();

        /// <summary>
        /// The pinyin of each Chinese character followed by a space, e.g. "中国abc" gives
        /// "zhong guo abc".
        /// </summary>
        public static string GetPinyin(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            var result = new StringBuilder();
            foreach (char c in text)
            {
                string reading;
                if (Readings.TryGetValue(c, out reading))
                    result.Append(reading).Append(' ');
                else
                    result.Append(c);
            }
            return result.ToString().TrimEnd(' ');
        }

        /// <summary>
        /// The upper-case first letter of each Chinese character's pinyin, e.g. "中国abc" gives "ZGabc".
        /// </summary>
        public static string GetInitials(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            var result = new StringBuilder();
            foreach (char c in text)
            {
                string reading;
                if (Readings.TryGetValue(c, out reading))
                    result.Append(char.ToUpperInvariant(reading[0]));
                else
                    result.Append(c);
            }
            return result.ToString();
        }

        private static Dictionary<char, string> LoadReadings()
        {
            var readings = new Dictionary<char, string>();
            using (var stream = typeof(Pinyin).Assembly.GetManifestResourceStream("NPinyin.Pinyin.txt"))
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0 || line[0] == '#')
                        continue;
                    int tab = line.IndexOf('\t');
                    string syllable = line.Substring(0, tab);
                    for (int i = tab + 1; i < line.Length; i++)
                        readings[line[i]] = syllable;
                }
            }
            return readings;
        }
    }
}
