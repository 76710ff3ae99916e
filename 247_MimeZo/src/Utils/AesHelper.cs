/*
 * Encrypts a UTF-8 string with AES in CBC mode with PKCS7 padding, taking the key and IV as Base64
 * text and returning the ciphertext as Base64; a null or empty input gives an empty string.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace MimeZo.Utils
{
    public class AesHelper
    {
        /// <summary>
        /// 加密字符串
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        public static string AesEncrypt(string password, string base64IV, string base64SecretKey)
        {
            if (string.IsNullOrEmpty(password))
                return string.Empty;

            // The decoded IV must be 16 bytes and the key 16, 24 or 32 bytes, otherwise assigning
            // them to the Aes object throws.
            byte[] iv = Convert.FromBase64String(base64IV);
            byte[] secretKey = Convert.FromBase64String(base64SecretKey);

            //使用Aes
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.IV = iv;
                aes.Key = secretKey;

                // 创建加密器
                var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                byte[] pwdbytes = Encoding.UTF8.GetBytes(password);


                // 加密数据
                byte[] encrypted;
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(pwdbytes, 0, pwdbytes.Length);
                        // FlushFinalBlock writes the padded last block before ToArray is called.
                        // For example, 5 input bytes become one 16-byte block, which is 24 Base64
                        // characters.
                        cryptoStream.FlushFinalBlock();
                        encrypted = memoryStream.ToArray();
                    }
                }

                // 将加密后的数据转换为Base64字符串
                return Convert.ToBase64String(encrypted); ;
            }
        }
    }
}
