/*
 * Marks a calibration that stores no parameters, under algorithm type 0.
 */
namespace Selbera.Comm.Devices.Common
{
    /// <summary>
    /// 不存储校准参数
    /// </summary>
    public class NoCalibrationData : ACalibration
    {
        public NoCalibrationData()
        {
            this.AlgoType = 0;
        }
    }
}
