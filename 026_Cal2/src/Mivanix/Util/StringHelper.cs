/*
 * Provides small static string filters: one strips Chinese characters and full-width punctuation,
 * one strips ASCII letters, digits, underscores and hyphens, and one checks a string against a set
 * of forbidden characters.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Cal2.Util
{
    public class StringHelper
    {
        /// <summary>
        /// 去除中文汉字
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static string KickOffChinese(string content)
        {
            char[] chs = new char[]
            {
                '，', '。', '；', '？', '~', '！', '：', '‘', '“', '”', '’', '【', '】', '（', '）', '、'
            };
            char[] strchars = content.ToCharArray(); //字符串转换成字符数组
            //去除汉字
            int j = 0;
            // The output buffer is sized for the worst case where nothing is removed; j counts the
            // kept characters, and only the first j are copied into the result.
            char[] chars = new char[strchars.Length];
            for (int i = 0; i < strchars.Length; i++)
            {
                // A character is removed when it lies in the CJK range 0x4E00 to 0x9FA5 or is one
                // of the listed marks, which include the ASCII tilde; for example "ab中c，~d"
                // becomes "abcd". A null content throws.
                bool isChinese = ((strchars[i] >= 0x4e00 && strchars[i] <= 0x9fa5) ||
                    chs.Contains(strchars[i]));
                if (!isChinese)  //判断字符是否为汉字
                {
                    chars[j] = strchars[i];
                    j++;
                }
            }

            char[] bs = new char[j];
            Array.Copy(chars, bs, j);
            return new string(bs);
        }

        /// <summary>
        /// 去除字母数字下滑线，只保留汉字
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static string PersistLetter_Number_Line(string content)
        {
            // Removes ASCII letters, digits, underscore and hyphen and keeps everything else, so
            // spaces, punctuation and non-ASCII letters survive too: "a1_中-b 文" becomes "中 文".
            string filter = "[A-Za-z0-9_-]";
            return Regex.Replace(content, filter, "", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// 校验一个字符串是否出现过不允许出现的字符 
        /// </summary>
        /// <param name="content">内容</param>
        /// <param name="chars">字符数组</param>
        /// <returns></returns>
        public static bool ValidateStringByChars(string content, char[] chars)
        {
            // Returns false at the first forbidden character found; an empty chars array always
            // gives true.
            foreach (char ch in chars)
            {
                if (content.Contains(ch))
                    return false;
            }

            return true;
        }
    }
}
