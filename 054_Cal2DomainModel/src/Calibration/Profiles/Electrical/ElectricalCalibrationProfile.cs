using Cal2.MetrologyBase;
using System;
using Cal2.Metro;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DomainModel.Calibration.Profiles.Electrical
{
    /// <summary>
    /// 电学校验计划基类
    /// </summary>
    [Serializable]
    public class ElectricalCalibrationProfile : CalibrationProfileBase
    {
    }
}
