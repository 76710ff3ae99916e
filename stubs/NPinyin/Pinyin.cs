// Stand-in for NPinyin (Chinese characters to pinyin), which no registry here serves. The real
// library carries a dictionary of the pinyin of every character; no served package has such a
// dictionary, so this stand-in has none: GetPinyin returns every character as it is (as NPinyin
// does for a character outside its dictionary). GetInitials finds the initial of the common
// characters (GB2312 level 1, which is ordered by pinyin) from their GB2312 code; other
// characters are returned as they are.
using System;
using System.Text;

namespace NPinyin
{
    /// <summary>
    /// Pinyin of Chinese text.
    /// </summary>
    public static class Pinyin
    {
        /// <summary>
        /// The first GB2312 code of each initial, from A to Z (no I, U, V), then the end of
        /// level 1.
        /// </summary>
        private static readonly int[] _initialStarts =
        {
            0xB0A1, 0xB0C5, 0xB2C1, 0xB4EE, 0xB6EA, 0xB7A2, 0xB8C1, 0xB9FE, 0xBBF7, 0xBFA6, 0xC0AC,
            0xC2E8, 0xC4C3, 0xC5B6, 0xC5BE, 0xC6DA, 0xC8BB, 0xC8F6, 0xCBFA, 0xCDDA, 0xCEF4, 0xD1B9,
            0xD4D1, 0xD7FA,
        };

        private const string _initials = "ABCDEFGHJKLMNOPQRSTWXYZ";

        /// <summary>
        /// The pinyin of the text. With no dictionary here, each character is returned as it is.
        /// </summary>
        public static string GetPinyin(string str)
        {
            if (str == null)
            {
                throw new ArgumentNullException(nameof(str));
            }
            return str;
        }

        /// <summary>
        /// The upper-case pinyin initial of each common Chinese character of the text; any other
        /// character is returned as it is.
        /// </summary>
        public static string GetInitials(string str)
        {
            if (str == null)
            {
                throw new ArgumentNullException(nameof(str));
            }

            Encoding gb2312 = GetGb2312();
            var sb = new StringBuilder(str.Length);
            foreach (char c in str)
            {
                sb.Append(gb2312 == null ? c : GetInitial(c, gb2312));
            }
            return sb.ToString();
        }

        private static char GetInitial(char c, Encoding gb2312)
        {
            if (c < 0x4E00 || c > 0x9FA5)
            {
                return c;
            }
            byte[] bytes = gb2312.GetBytes(new[] { c });
            if (bytes.Length != 2)
            {
                return c;
            }
            int code = bytes[0] << 8 | bytes[1];
            for (int i = 0; i < _initials.Length; i++)
            {
                if (code >= _initialStarts[i] && code < _initialStarts[i + 1])
                {
                    return _initials[i];
                }
            }
            return c;
        }

        private static Encoding GetGb2312()
        {
            try
            {
                return Encoding.GetEncoding(936);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
