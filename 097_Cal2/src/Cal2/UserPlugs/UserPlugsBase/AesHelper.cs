/*
 * Encrypts a UTF-8 string with AES in CBC mode and PKCS7 padding, decoding the IV and key from
 * Base64 and returning the ciphertext as Base64; the bytes go through a CryptoStream into a
 * MemoryStream, which is read once the final block is written.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Cal2.UserPlugs.UserPlugsBase
{
    public class AesHelper
    {
        public static string AesEncrypt(string password, string base64IV, string base64SecretKey)
        {
            // Null or empty input returns an empty string before the IV and key are decoded, so
            // bad Base64 raises nothing in that case.
            if (String.IsNullOrEmpty(password)) return String.Empty;

            //AES初始化向量（Initialization Vector 即IV值）
            byte[] IV = Convert.FromBase64String(base64IV);
            //AES密钥Key
            byte[] secretKey = Convert.FromBase64String(base64SecretKey);

            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;

                aes.IV = IV;
                aes.Key = secretKey;

                ICryptoTransform transform = aes.CreateEncryptor(aes.Key, aes.IV);

                byte[] plainText = Encoding.UTF8.GetBytes(password);


                byte[] cipherBytes;
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, transform, CryptoStreamMode.Write))
                    {
                        cs.Write(plainText, 0, plainText.Length);
                        cs.FlushFinalBlock();    //终止填充，操作完成将自动调用 FlushFinalBlock 方法，将所有剩余的输入字节(如果有的话)从加密流中提取

                        // The buffer is read only after FlushFinalBlock has written the padded
                        // last block; 5 plaintext bytes come out as one 16-byte block.
                        cipherBytes = ms.ToArray();
                    }
                }

                return Convert.ToBase64String(cipherBytes); //将加密后的字节以Base64字符串形式返回
            }
        }
    }
}
