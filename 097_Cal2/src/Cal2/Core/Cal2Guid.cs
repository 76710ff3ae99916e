// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
using System;

namespace Cal2.Core
{
    /// <summary>
    /// New identifiers as the records store them: a GUID as 32 upper-case hex digits without
    /// dashes (e.g. "8256A9A82C5A469E8A4FCBA089400353"), or a 16-hex-digit short form.
    /// </summary>
    public static class Cal2Guid
    {
        public static string NewGuid()
        {
            return Guid.NewGuid().ToString("N").ToUpperInvariant();
        }

        /// <summary>
        /// A short identifier: the first 8 bytes of a new GUID as 16 lower-case hex digits.
        /// </summary>
        public static string GuidTo16String()
        {
            return BitConverter.ToString(Guid.NewGuid().ToByteArray(), 0, 8).Replace("-", string.Empty).ToLowerInvariant();
        }
    }
}
