/*
 * Decides whether a transformer winding thermometer thermal-simulation point counts as calibrated.
 * It does so when at least one entry in CurrentSetPointData has both its 45-minute and 9-minute
 * sub-data, and neither holds a NaN reading.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Accuracy;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;

using Selbera.Domain.Thermology;
using Cal2.MetrologyBase;


namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class TransformerWindingThermometerThermalSimulationSetPointData : TemperatureThermalSimulationSetPointDataBase
    {
        public TransformerWindingThermometerThermalSimulationSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testdata) :
            base(point, testdata)
        {
        }

        public override bool IsCalibrated()
        {
            // A null CurrentSetPointData counts as not calibrated.
            if (CurrentSetPointData != null)
            {
                // A null entry or a missing sub-data counts as incomplete. Sub-data whose UUTData
                // is empty counts as complete, because Any over no items is false.
                return CurrentSetPointData.Any(t =>
                    !(
                        t?.SubSetPointData45Mins == null ||
                        t.SubSetPointData45Mins.UUTData.Any(x => double.IsNaN(x.Value)) ||
                        t.SubSetPointData9Mins == null ||
                        t.SubSetPointData9Mins.UUTData.Any(x => double.IsNaN(x.Value))
                    )
                );
            }

            return false;
        }
    }
}
