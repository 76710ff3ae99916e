// Stand-in: the one-time passwords (HOTP) that unlock the sales limit are derived from secrets that
// stand nowhere in the tree, so this helper always refuses: it gives null, which no entered code equals.
namespace Cal2.Wpf.Business.Helper
{
    /// <summary>
    /// The one-time passwords of the sales-limit dialog (stand-in, see the top of the file).
    /// </summary>
    public static class OtpHelper
    {
        /// <summary>
        /// The HOTP code for <paramref name="key"/> under the secret of <paramref name="keyType"/>;
        /// always null here (the secrets are not in the tree).
        /// </summary>
        public static string GetHOTPBySerectKey(string key, SerectKeyType keyType)
        {
            return null;
        }
    }
}
