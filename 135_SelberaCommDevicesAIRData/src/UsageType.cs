/*
 * Calibration usage kinds. Values 4 to 6 are set explicitly, and Unknow is an alias for Unknown,
 * both zero.
 */
namespace Selbera.Comm.Devices.AIR.Data
{
    /// <summary>
    /// 校验类型
    /// </summary>
    public enum UsageType
    {
        Unknown,
        FirstCalibration,
        InServiceCalibration,
        FollowUpCalibration,
        None = 4,
        Verification = 5,
        Calibration = 6,
        /// <summary>Same as <see cref="Unknown"/>.</summary>
        Unknow = Unknown,
    }
}
