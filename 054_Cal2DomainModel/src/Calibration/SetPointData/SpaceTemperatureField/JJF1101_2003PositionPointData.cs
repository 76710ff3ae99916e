/*
 * Position data for the JJF1101_2003 set-point result. It adds nothing to PositionPointDataBase,
 * so reading storage, Caculate and ClearResult all come from there.
 */
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration.FieldModelConfig;
using Cal2.DomainModel.Calibration.CalibrationPoint.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField;
using Cal2.Util;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.DomainModel.Calibration.SetPointData.SpaceTemperatureField
{
    [Serializable]
    public class JJF1101_2003PositionPointData : PositionPointDataBase
    {

        /// <summary>
        /// Passes its arguments to the base; the owner sets DataDigits after construction.
        /// </summary>
        public JJF1101_2003PositionPointData(TempFieldCalibrationPointInfo point, ConceptualFieldModelTestPointInfo positionPoint, TestDataBase testData) : base(point, positionPoint, testData)
        { 
        }
    }
}
