/*
 * Enumerates license states; Normal is an alias of OK and shares its value 1.
 */
namespace Cal2.Device.Base.InstrumentRecognizer
{
    /// <summary>
    /// 公式程序状态
    /// </summary>
    public enum LicenseState
    {
        Unknow,
        OK,
        Expired,
        Invalid,
        CommunicationsException = 4,
        Abnormal = 5,
        /// <summary>Same as <see cref="OK"/>.</summary>
        Normal = OK,
    }
}
