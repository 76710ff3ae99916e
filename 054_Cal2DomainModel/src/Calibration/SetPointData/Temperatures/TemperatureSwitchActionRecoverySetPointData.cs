/*
 * A concrete TemperatureSwitchSetPointDataBase with no members of its own; the constructor only
 * hands the calibration point and test data to the base.
 */
using System;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain.Thermology;
using Cal2.MetrologyBase.Accuracy;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class TemperatureSwitchActionRecoverySetPointData : TemperatureSwitchSetPointDataBase
    {
        public TemperatureSwitchActionRecoverySetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testdata)
            : base(point, testdata)
        { }

    }
}
