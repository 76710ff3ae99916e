/*
 * Ascending set of a radial furnace-position test; the round-trip class creates this type instead
 * of its base class when the radial flag is set.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Util;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Selbera.Domain.Thermology;
using Cal2.Wpf.ModuleBase.Localization;


namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class JJF1184_CalibrationFurnacePositionSetPointData_Asc : JJF1184_CalibrationFurnacePositionSetPointData
    {
        public JJF1184_CalibrationFurnacePositionSetPointData_Asc(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, int collectionTimes)
            : base(point, testData, collectionTimes)
        {
        }
        /// <summary>
        /// Repeats the base ValidData step for step without calling it, so an edit to the base
        /// computation must be copied here to keep both directions alike. It uses the same
        /// set-point lookup, the same per-reading NaN check and the same Ref2-minus-Ref1
        /// differences.
        /// </summary>
        public override bool ValidData()
        {
            JJF1184_2007_TestData testDataTmp = TestData as JJF1184_2007_TestData;

            JJF1184_CalibrationFurnaceSetPointData setPointData = testDataTmp.TestItemOfCalibrationFurnace.SetPointDatas.FirstOrDefault(t => t.SetPoint == CalibrationPoint.SetPoint);

            if (setPointData.Reference == null || setPointData.Reference2 == null)
                return false;

            TSensorConverterBase tSensorConverter1 = setPointData.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator().GetConverter();
            TSensorConverterBase tSensorConverter2 = setPointData.Reference2.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator().GetConverter();

            bool result = true;
            for (int i = 0; i < RefDifference.Count; i++)
            {
                // A NaN reading fails validation, but the remaining slots are still filled.
                if (double.IsNaN(Ref1.RefData[i].Value) || double.IsNaN(Ref2.RefData[i].Value))
                    result = false;

                if (Ref1.RefData_T != null && Ref2.RefData_T != null)
                {
                    Ref1.RefData_T[i].Value = tSensorConverter1.EtoT(Ref1.RefData[i].Value);
                    Ref2.RefData_T[i].Value = tSensorConverter2.EtoT(Ref2.RefData[i].Value);

                    RefDifference[i].Value = Ref2.RefData_T[i].Value - Ref1.RefData_T[i].Value;
                }
                else
                    RefDifference[i].Value = tSensorConverter2.EtoT(Ref2.RefData[i].Value) - tSensorConverter1.EtoT(Ref1.RefData[i].Value);
                RefDifference_EMF[i].Value = Ref2.RefData[i].Value - Ref1.RefData[i].Value;
            }

            // Averages change only when all readings are numbers; the EMF mean is again multiplied
            // by 1000, e.g. a mean of 0.010 is stored as 10.
            if (result)
            {
                RefDifferenceAverage = RefDifference.Average(t => t.Value);
                RefDifferenceAverage_EMF = RefDifference_EMF.Average(t => t.Value) * 1000;
            }

            return result;
        }
    }
}
