/*
 * Computes MD5 digests and returns them as hex text. A string yields 32 lowercase characters or a
 * 16-character slice. A byte array or stream yields 32 uppercase characters.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Cal2.SpreadSheet.Utils
{
    public class MD5Hash
    {
        public static string StringToMD5Hash(string inputString)
        {
            MD5CryptoServiceProvider x = new MD5CryptoServiceProvider();
            // ASCII encoding turns each non-ASCII character into '?', so such strings can share a
            // hash.
            byte[] bs = System.Text.Encoding.ASCII.GetBytes(inputString);
            bs = x.ComputeHash(bs);
            System.Text.StringBuilder s = new System.Text.StringBuilder();
            foreach (byte b in bs)
            {
                // "x2" writes each of the 16 digest bytes as two lowercase hex digits.
                s.AppendFormat("{0:x2}", b);
            }
            string password = s.ToString();
            return password;
        }

        public static string MD5_16Encrypt(string str)
        {
            // Null and empty input therefore give the same result.
            if (str == null) str = string.Empty;
            MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();
            // Takes digest bytes 4 through 11 as "AB-CD-…", eight pairs and seven dashes. Removing
            // the dashes leaves 16 uppercase hex characters.
            string txt = BitConverter.ToString(provider.ComputeHash(Encoding.Default.GetBytes(str)), 4, 8);
            txt = txt.Replace("-", "");
            return txt;
        }

        public static string GetMd5Hash(byte[] byteData)
        {
            MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();
            byte[] data = provider.ComputeHash(byteData);
            string result = BitConverter.ToString(data);
            string str2 = result.Replace("-", "");
            return str2;
        }

        public static string GetMd5Hash(System.IO.Stream stream)
        {
            MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();
            // Hashes from the stream's current position to its end.
            byte[] data = provider.ComputeHash(stream);
            string result = BitConverter.ToString(data);
            string str2 = result.Replace("-", "");
            return str2;
        }
    }
}
