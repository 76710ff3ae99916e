/*
 * Produces hex MD5 digests of strings, byte arrays and streams, but the helpers differ in output.
 * StringToMD5Hash gives lowercase hex of UTF-8 bytes, MD5_16Encrypt gives 16 uppercase characters
 * from the middle of the digest, and both GetMd5Hash overloads give 32 uppercase characters.
 * Compare results case-insensitively, or only compare results from the same helper.
 */
using System.Security.Cryptography;
using System.Text;

namespace Cal2.UserPlugs.UserPlugsBase
{
    public class MD5Helper
    {
        /// <summary>
        /// 获取转字符MD5值
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        public static string StringToMD5Hash(string inputString)
        {
            // Gives 32 lowercase hex characters. The text is hashed as UTF-8, which gives ASCII
            // text the same bytes as ASCII encoding, and null input throws.
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] dataToHash = md5.ComputeHash(Encoding.UTF8.GetBytes(inputString));
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < dataToHash.Length; i++)
            {
                sb.AppendFormat("{0:x2}", dataToHash[i]);
            }

            return sb.ToString();
        }

        /// <summary>
        /// 16位MD5加密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string MD5_16Encrypt(string str)
        {
            // Null is hashed as the empty string instead of throwing.
            if (str == null) str = string.Empty;

            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            // Encoding.Default is the system code page on .NET Framework, so non-ASCII text can
            // hash differently from StringToMD5Hash and from one machine to another. Only bytes 4
            // to 11 of the 16-byte digest are kept, so for ASCII text the result equals characters
            // 9 to 24 of the 32-character hash, in upper case.
            string hash = System.BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.Default.GetBytes(str)), 4, 8);
            hash = hash.Replace("-", "");
            return hash;
        }

        /// <summary>
        /// Returns 32 uppercase hex characters, after the dashes are removed from BitConverter's
        /// "AB-CD-..." form.
        /// </summary>
        public static string GetMd5Hash(byte[] byteData)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

            byte[] data = md5.ComputeHash(byteData);

            string s = System.BitConverter.ToString(data);
            string hash = s.Replace("-", "");
            return hash;
        }

        public static string GetMd5Hash(System.IO.Stream stream)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

            // The stream is read from its current position to the end; it is not rewound or closed
            // here.
            byte[] data = md5.ComputeHash(stream);

            string s = System.BitConverter.ToString(data);
            string hash = s.Replace("-", "");
            return hash;
        }
    }
}
