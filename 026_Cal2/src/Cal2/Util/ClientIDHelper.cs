using System;
using System.Security.Cryptography;
using System.Text;

namespace Cal2.Util
{
    /// <summary>
    /// The client ID a client sends with each call to the core services: its session ID followed
    /// by a check value of it, so the services can tell a well-formed ID from any other text.
    /// </summary>
    public static class ClientIDHelper
    {
        private const char Separator = '|';

        /// <summary>
        /// The client ID of a session ID.
        /// </summary>
        public static string BuildClientID(string sessionID)
        {
            string source = sessionID ?? string.Empty;
            return source + Separator + GetCheckValue(source);
        }

        /// <summary>
        /// True when the ID carries the check value of its session ID; the session ID is returned
        /// in sourceClientID (empty when the ID is not valid).
        /// </summary>
        public static bool IsValidClientID(string clientID, out string sourceClientID)
        {
            sourceClientID = string.Empty;
            if (string.IsNullOrEmpty(clientID))
            {
                return false;
            }
            int index = clientID.LastIndexOf(Separator);
            if (index < 0)
            {
                return false;
            }
            string source = clientID.Substring(0, index);
            if (!string.Equals(clientID.Substring(index + 1), GetCheckValue(source), StringComparison.Ordinal))
            {
                return false;
            }
            sourceClientID = source;
            return true;
        }

        private static string GetCheckValue(string source)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(source));
                return BitConverter.ToString(hash, 0, 4).Replace("-", string.Empty);
            }
        }
    }
}
