namespace Cal2.Util
{
    /// <summary>
    /// The AES cipher of the activation files, installer profiles and configuration texts. Their key
    /// is not part of this code base, so nothing can be encrypted or decrypted here: every call fails
    /// and returns null, which the callers take as a failed read or write (the licence then refuses).
    /// </summary>
    public static class AES
    {
        /// <summary>
        /// Encrypts a text; returns null (no key).
        /// </summary>
        public static string AESEncrypt(string plainText)
        {
            return null;
        }

        /// <summary>
        /// Decrypts a text; returns null (no key).
        /// </summary>
        public static string AESDecrypt(string cipherText)
        {
            return null;
        }

        /// <summary>
        /// Encrypts bytes; returns null (no key).
        /// </summary>
        public static byte[] AESEncryptBytes(byte[] plainBytes)
        {
            return null;
        }

        /// <summary>
        /// Decrypts bytes; returns null (no key).
        /// </summary>
        public static byte[] AESDecryptBytes(byte[] cipherBytes)
        {
            return null;
        }
    }
}
