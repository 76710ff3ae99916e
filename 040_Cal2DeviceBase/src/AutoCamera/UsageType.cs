/*
 * Enumerates how a meter is being used or checked, with Unknow as an alias of Unknown.
 */
namespace Cal2.Device.Base.AutoCamera
{
    /// <summary>
    /// 使用方式
    /// </summary>
    public enum UsageType
    {
        Unknown,
        /// <summary>
        /// 首检
        /// </summary>
        FirstCalibration,
        InServiceCalibration,
        /// <summary>
        /// 后续检查
        /// </summary>
        FollowUpCalibration,
        /// <summary>
        /// The first four members take the values 0 to 3 implicitly, so starting None at 4 avoids
        /// any overlap.
        /// </summary>
        None = 4,
        Verification = 5,
        Calibration = 6,
        /// <summary>Same as <see cref="Unknown"/>.</summary>
        Unknow = Unknown,
    }
}
