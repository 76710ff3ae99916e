/*
 * Serializable process profile that adds only the ITC_Compensate interface, with no members of its
 * own.
 */
using System;

namespace Cal2.DomainModel.Calibration.Profiles.Process
{
    [Serializable]
    public class Pro_TemperatureControllerCalibrationProfile : ProcessCalibrationProfile, ITC_Compensate
    {
        public Pro_TemperatureControllerCalibrationProfile()
        {
        }
    }
}
