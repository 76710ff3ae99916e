namespace Selbera.Comm.Devices.AIR.Data
{
    /// <summary>
    /// 许可证状态
    /// </summary>
    public enum LicenseState
    {
        /// <summary>
        /// OK is value 0, so a default-initialised LicenseState reads as valid; every other member
        /// is a failure reason, split by whether the check ran on the server or locally.
        /// </summary>
        OK,

        /// <summary>
        /// 服务器到期
        /// </summary>
        ExpiredOnServer,

        /// <summary>
        /// 被禁用
        /// </summary>
        Disabled,

        /// <summary>
        /// 服务器时间校验失败
        /// </summary>
        TimeVerifyFailedOnServer,

        /// <summary>
        /// 签名校验失败
        /// </summary>
        CertificateVerifyFailed,

        /// <summary>
        /// 本地到期
        /// </summary>
        ExpiredOnLocal,

        /// <summary>
        /// 本地时间校验失败
        /// </summary>
        TimeVerifyFailedOnLocal,
        Inexistence = 7,
        Exception = 8,
        /// <summary>Same as <see cref="OK"/>.</summary>
        Normal = OK,
    }
}
