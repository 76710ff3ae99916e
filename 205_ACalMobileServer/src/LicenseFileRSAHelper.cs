using System;

namespace ACalMobileServer
{
    /// <summary>
    /// Opens an offline licence file, which the licence server seals with its RSA key and which is
    /// read with the public key the activation window holds.
    /// </summary>
    public static class LicenseFileRSAHelper
    {
        /// <summary>
        /// The licence file's content (Base64) unsealed with <paramref name="publicKey"/>. No licence
        /// file can be verified here: the file is refused (the activation window then reports the
        /// error and activates nothing).
        /// </summary>
        public static string DecryptString(string sealedText, string publicKey)
        {
            throw new InvalidOperationException("The licence file cannot be verified; it is refused.");
        }
    }
}
