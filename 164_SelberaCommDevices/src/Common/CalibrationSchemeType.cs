/*
 * Numbers the probe calibration schemes, from none at 0 to five mixes of factory or user sensor
 * and reference-joint calibration.
 */
namespace Selbera.Comm.Devices.Common
{
    /// <summary>
    /// 探头校准方案
    /// </summary>
    /// <remarks>与perfCalDataHeader.h的calibrationSchemeType类型同步</remarks>
    public enum CalibrationSchemeType
    {
        None = 0,
        FactorySensorAndFacotryRefJointCal = 1,
        FactoryCal = 2,
        UserCal = 3,
        UserSensorCalAndFacotryRefJoint = 4,
        UserSensorAndUserRefJointCal = 5,
    }
}
