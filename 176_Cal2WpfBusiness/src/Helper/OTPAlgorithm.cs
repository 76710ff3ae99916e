/*
 * Names two one-time-password algorithms, with fixed values 48 and 49.
 */
namespace Cal2.Wpf.Business.Helper
{
    public enum OTPAlgorithm
    {
        HOTP = 48,
        TOTP = 49,
    }
}
