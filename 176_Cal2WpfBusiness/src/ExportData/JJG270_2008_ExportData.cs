/*
 * Builds the spreadsheet cell values exported for JJG270_2008 pressure test data. Each override
 * first checks that the test data is a JJG270_2008_TestData. On a match it appends NPOIValue
 * entries, each pairing a sheet name and two integer positions with a value. Otherwise it returns
 * the base list, or an empty list, with nothing added. GetInfo_CalibrationResultInfo extends the
 * values produced by the base class, while the other two build fresh lists for the sheet name they
 * are given. Per-point tables use an index that advances once for each non-null entry, so null
 * entries leave no gaps.
 */
using Cal2.DomainModel.Calibration.TestData;
using Cal2.SpreadSheet;
using Cal2.SpreadSheet.CertificateTemplate;
using System.Collections.Generic;

namespace Cal2.Wpf.Business.ExportData
{
    public class JJG270_2008_ExportData:PressureExportDataBase
    {

        /// <summary>
        /// Keeps everything the base class produced and, for JJG270_2008 data, appends item results
        /// at second position 20, their notes at 21, the overall result, and a pressure-point
        /// table, all on InfoSheetName.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> baseValue = base.GetInfo_CalibrationResultInfo();
            if (TestData is JJG270_2008_TestData)
            {
                var testData = (JJG270_2008_TestData)TestData;
                // An empty message is replaced with the string form of TestItemOfReadingError.
                // This writes back into the shared test data object, so any later reader of
                // ReadingErrorResultMessage sees the filled value.
                if( string.IsNullOrEmpty(testData.ReadingErrorResultMessage))
                {
                    testData.ReadingErrorResultMessage = testData.TestItemOfReadingError.ToString();
                }

                // The first positions follow the template's fixed layout rather than the order of
                // the calls, for example the appearance check at 7 and
                // TestItemOfLeakproofnessWithCode at 9.
                baseValue.Add(new NPOIValue(InfoSheetName, 7, 20, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheckWithCode)));
                baseValue.Add(new NPOIValue(InfoSheetName, 19, 20, GetCalItemSettingTxt(testData.TestItemOfIndicatorSmothnessWithCode)));
                baseValue.Add(new NPOIValue(InfoSheetName, 11, 20, GetCalItemSettingTxt(testData.TestItemOfIsPassZeroErrorWithCode)));
                baseValue.Add(new NPOIValue(InfoSheetName, 15, 20, testData.ReadingErrorResultMessage));
                baseValue.Add(new NPOIValue(InfoSheetName, 9, 20, GetCalItemSettingTxt(testData.TestItemOfLeakproofnessWithCode)));
                baseValue.Add(new NPOIValue(InfoSheetName, 13, 20, GetCalItemSettingTxt(testData.TestItemOfSensitivityWithCode)));
                baseValue.Add(new NPOIValue(InfoSheetName, 16, 20, testData.ToleranceOfReadingStr));
                baseValue.Add(new NPOIValue(InfoSheetName, 17, 20, testData.MaxReadingErrorStr));

                // Notes sit in position 21 beside five of the results. The reading error,
                // tolerance, maximum error and overall result have no note here.
                baseValue.Add(new NPOIValue(InfoSheetName, 7, 21, testData.TestItemOfAppearanceCheckWithCode.Note));
                baseValue.Add(new NPOIValue(InfoSheetName, 9, 21, testData.TestItemOfLeakproofnessWithCode.Note));
                baseValue.Add(new NPOIValue(InfoSheetName, 11, 21, testData.TestItemOfIsPassZeroErrorWithCode.Note));
                baseValue.Add(new NPOIValue(InfoSheetName, 13, 21, testData.TestItemOfSensitivityWithCode.Note));
                baseValue.Add(new NPOIValue(InfoSheetName, 19, 21, testData.TestItemOfIndicatorSmothnessWithCode.Note));

                baseValue.Add(new NPOIValue(InfoSheetName, 28, 20, GetCalItemSettingTxt(testData.TestResultWithCode)));

                // Pressure points start at first position 3 and fill positions 27 to 30. For
                // example, with three points where the second is null, the first point lands at 3
                // and the third at 4.
                var index = 0;
                if(testData.PressureData!= null && testData.PressureData.Count > 0)
                {
                    foreach (var setPoint in testData.PressureData)
                    {
                        // A null point is skipped before index is incremented, so the next point
                        // takes its place.
                        if (setPoint == null) continue;
                        baseValue.Add(new NPOIValue(InfoSheetName, 3 + index, 27, setPoint.CalibrationPoint.SequenceNumber));
                        baseValue.Add(new NPOIValue(InfoSheetName, 3 + index, 28, setPoint.CalibrationPoint.SetPoint));
                        baseValue.Add(new NPOIValue(InfoSheetName, 3 + index, 29, setPoint.RefValueString));
                        baseValue.Add(new NPOIValue(InfoSheetName, 3 + index, 30, setPoint.UUTValueString));
                        index++;
                    }
                }
                
            }
            return baseValue;
        }

        /// <summary>
        /// Builds a new list for the item sheet, so a non-matching data type yields an empty list
        /// rather than base values.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> baseValue = new List<NPOIValue>();
            if (testDataBase is JJG270_2008_TestData)
            {
                JJG270_2008_TestData data = (JJG270_2008_TestData)testDataBase;

                // Tolerance and maximum reading error go in second position 1. The item results go
                // in second position 3 at first positions 2 to 12, and the overall result at 17.
                baseValue.Add(new NPOIValue(sheetName, 2, 1, data.ToleranceOfReadingStr));
                baseValue.Add(new NPOIValue(sheetName, 3, 1, data.MaxReadingErrorStr));

                baseValue.Add(new NPOIValue(sheetName, 2, 3, GetCalItemSettingTxt(data.TestItemOfAppearanceCheckWithCode)));
                baseValue.Add(new NPOIValue(sheetName, 4, 3, GetCalItemSettingTxt(data.TestItemOfIndicatorSmothnessWithCode)));
                baseValue.Add(new NPOIValue(sheetName, 6, 3, GetCalItemSettingTxt(data.TestItemOfIsPassZeroErrorWithCode)));
               // This sheet shows the reading error through TestItemOfReadingErrorWithCode and
               // GetCalItemSettingTxt, unlike the info sheet, which writes
               // ReadingErrorResultMessage.
               baseValue.Add(new NPOIValue(sheetName, 8, 3, GetCalItemSettingTxt(data.TestItemOfReadingErrorWithCode)));
                baseValue.Add(new NPOIValue(sheetName, 10, 3, GetCalItemSettingTxt(data.TestItemOfLeakproofnessWithCode)));
                baseValue.Add(new NPOIValue(sheetName, 12, 3, GetCalItemSettingTxt(data.TestItemOfSensitivityWithCode)));
                baseValue.Add(new NPOIValue(sheetName, 17, 3, GetCalItemSettingTxt(data.TestResultWithCode)));

                baseValue.Add(new NPOIValue(sheetName, 2, 4, data.NoPassContent));

            }
            return baseValue;
        }

        /// <summary>
        /// Writes one table entry per non-null set point result, starting at first position 24.
        /// Missing data leaves the corresponding cells unwritten rather than writing blanks.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> baseValue = new List<NPOIValue>();
            var index = 0;
            if (testDataBase is JJG270_2008_TestData) {
                JJG270_2008_TestData data = (JJG270_2008_TestData)testDataBase;
                if (data.SetPointResult!=null && data.SetPointResult.Count > 0)
                {
                    // With no set point results nothing is written, so the starting value 24 only
                    // matters inside this branch.
                    index = 24;
                    foreach (var setpointResult in data.SetPointResult)
                    {
                        if (setpointResult == null) continue;
                        baseValue.Add(new NPOIValue(sheetName, index,         0, setpointResult.SequenceNumber));
                        baseValue.Add(new NPOIValue(sheetName, index,         1, (setpointResult.CalibrationPoint.BindingSetPoint)));
                        // CycleData1 fills positions 2, 3, 9 and 11, and CycleData2 fills 4, 5 and
                        // 10. If either is null, its cells stay untouched while the rest of the
                        // entry is still written.
                        if (setpointResult.CycleData1 != null)
                        {
                            baseValue.Add(new NPOIValue(sheetName, index,     2, setpointResult.CycleData1.RefValueString));
                            baseValue.Add(new NPOIValue(sheetName, index,     3, setpointResult.CycleData1.UUTValueString));
                            baseValue.Add(new NPOIValue(sheetName, index,     9, setpointResult.CycleData1.UUTCorrectionValueString));
                            baseValue.Add(new NPOIValue(sheetName, index,    11, setpointResult.CycleData1.AltitudeCorrectionString));
                        }

                        if (setpointResult.CycleData2 != null)
                        {
                            baseValue.Add(new NPOIValue(sheetName, index,     4, setpointResult.CycleData2.RefValueString));
                            baseValue.Add(new NPOIValue(sheetName, index,     5, setpointResult.CycleData2.UUTValueString));
                            baseValue.Add(new NPOIValue(sheetName, index,    10, setpointResult.CycleData2.UUTCorrectionValueString));
                        }

                        baseValue.Add(new NPOIValue(sheetName, index,         6, setpointResult.MaxReadingErrorString));
                        baseValue.Add(new NPOIValue(sheetName, index,         7, setpointResult.AverageValueOfAscDescAverageString));
                        baseValue.Add(new NPOIValue(sheetName, index,         8, (setpointResult.UUTValueAtMaxErrorString)));

                        // Uncertainty columns are written only when both the Uncertainty object
                        // and its inner value exist. Position 12 holds the value divided by K: for
                        // example, 0.02 with K of 2 gives 0.01.
                        if (setpointResult.Uncertainty?.Uncertainty != null)
                        {
                            baseValue.Add(new NPOIValue(sheetName, index,    12, setpointResult.Uncertainty.Uncertainty.Value / setpointResult.Uncertainty.K));
                            baseValue.Add(new NPOIValue(sheetName, index,    13, setpointResult.Uncertainty.K));
                            baseValue.Add(new NPOIValue(sheetName, index,    14, (setpointResult.Uncertainty.Uncertainty.Value)));
                            baseValue.Add(new NPOIValue(sheetName, index,    15, (setpointResult.Uncertainty.EUncertaintyString)));
                        }
                        
                        // The index moves on only after a written entry, keeping entries
                        // contiguous from position 24.
                        index++;
                    }
                }
                
            }
            return baseValue;
        }
    }
}
