/*
 * Builds lists of NPOIValue cell entries, each a sheet name, row, column and value, to fill a
 * spreadsheet certificate for an I/P converter calibration. The class overrides hooks of
 * PressureExportDataBase. One hook fills the info sheet with device details and the cycle count.
 * Two hooks fill a data sheet with summary errors, a row per pressure reading and a row per
 * final-result point. The last adds error items to the cover. Each data hook casts its input to
 * the I/P converter type and adds nothing for that part when the cast yields null.
 */
#region

using System.Collections.Generic;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.ModuleBase;

#endregion

namespace Cal2.Wpf.Business.ExportData
{
    public class ISO17025_IPConverter_ExportData : PressureExportDataBase, ITelveria
    {
        /// <summary>
        /// Row of the first reading of the first cycle on the data sheet; later cycles are offset
        /// from it by INTERVALSROWNUMBER.
        /// </summary>
        private const int FIRSTLINE = 59;

        /// <summary>
        /// Row distance between the starts of consecutive cycle blocks of readings.
        /// </summary>
        private const int INTERVALSROWNUMBER = 35;

        /// <summary>
        /// Row of the first final-result line; each further non-null result goes on the next row.
        /// </summary>
        private const int FINALRESULTROWNUMBER = 24;

        /// <summary>
        /// Writes column 3 of odd rows 3 to 25 of the info sheet. These hold sensor type, input
        /// signal range and unit, accuracy, output signal range and unit, transfer function and
        /// resolution. The user field goes to row 3, column 17. A missing input or output signal
        /// gives null values instead of an exception.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            var list = new List<NPOIValue>();
            var uutInfo = CalRecord.UUTInfo as IPConvertersInfo;
            if (uutInfo != null)
            {
                list.Add(new NPOIValue(InfoSheetName, 3, 3, uutInfo.SensorType));
                list.Add(new NPOIValue(InfoSheetName, 5, 3, uutInfo.InputSignal));
                list.Add(new NPOIValue(InfoSheetName, 7, 3, uutInfo.InputSignal?.LRV));
                list.Add(new NPOIValue(InfoSheetName, 9, 3, uutInfo.InputSignal?.URV));
                list.Add(new NPOIValue(InfoSheetName, 11, 3, uutInfo.InputSignal?.Unit));
                list.Add(new NPOIValue(InfoSheetName, 13, 3, uutInfo.Accuracy));
                list.Add(new NPOIValue(InfoSheetName, 15, 3, uutInfo.OutputSignal));
                list.Add(new NPOIValue(InfoSheetName, 17, 3, uutInfo.OutputSignal?.Down?.P));
                list.Add(new NPOIValue(InfoSheetName, 19, 3, uutInfo.OutputSignal?.Up?.P));
                list.Add(new NPOIValue(InfoSheetName, 21, 3, uutInfo.OutputSignal?.Unit?.Name));
                list.Add(new NPOIValue(InfoSheetName, 23, 3, uutInfo.TransferFunction));
                list.Add(new NPOIValue(InfoSheetName, 25, 3, uutInfo.Resolution));
                list.Add(new NPOIValue(InfoSheetName, 3, 17, uutInfo.UserField));
            }

            // The cycle count is written whenever a profile exists, even if the UUT info cast
            // failed.
            if (TestData != null && TestData.Profile != null)
            {
                list.Add(new NPOIValue(InfoSheetName, 67, 3, TestData.Profile.Cycles));
            }

            return list;
        }

        /// <summary>
        /// Returns an empty list, so this template adds no cells for calibration result info.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            var list = new List<NPOIValue>();
            
            return list;
        }

        /// <summary>
        /// Fills the summary cells of the data sheet. Column 1 holds the maximum reading error and
        /// column 3 the maximum hysteresis error, each as a value on row 2 and a percentage on row
        /// 4. The test result goes to row 2, column 5.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            var list = new List<NPOIValue>();
            var testData17025 = testDataBase as ISO17025_IPConverter_TestData;
            if (testData17025 != null)
            {
                list.Add(new NPOIValue(sheetName, 2, 1, testData17025.MaxReadingErrorStr));
                list.Add(new NPOIValue(sheetName, 4, 1, testData17025.MaxReadingErrorPercentStr));
                list.Add(new NPOIValue(sheetName, 2, 3, testData17025.MaxHysteresisErrorStr));
                list.Add(new NPOIValue(sheetName, 4, 3, testData17025.MaxHysteresisErrorPercentStr));
                list.Add(new NPOIValue(sheetName, 2, 5, testData17025.TestResult));
            }

            return list;
        }

        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            var list = new List<NPOIValue>();
            var testData17025 = testDataBase as ISO17025_IPConverter_TestData;
            if (testData17025 != null)
            {
                if (testData17025.PressureData != null && testData17025.PressureData.Count > 0)
                {
                    // Readings are stored cycle after cycle, with one entry per profile point. A
                    // null entry is skipped but still uses up its index, so later readings keep
                    // their rows.
                    for (var i = 0; i < testData17025.PressureData.Count; i++)
                    {
                        var pressureData = testData17025.PressureData[i];
                        if (pressureData == null)
                        {
                            continue;
                        }
                        // Profile and its Points must be set and non-empty here, because the point
                        // count is used as a divisor. Example with 5 points and i = 7: 59 + 7 % 5
                        // (2) + 7 / 5 (1) * 35 = 96, the third point of the second cycle.
                        var rowIndex = FIRSTLINE + i % testData17025.Profile.Points.Count +
                                       (i / testData17025.Profile.Points.Count) * INTERVALSROWNUMBER;
                        list.Add(new NPOIValue(sheetName, rowIndex, 1, pressureData.SequenceNumber));
                        // Column 1 takes the reading's own sequence number, while final-result
                        // rows use the calibration point's sequence number.
                        list.Add(new NPOIValue(sheetName, rowIndex, 2, pressureData.CalibrationPoint.BindingSetPoint));

                        list.Add(new NPOIValue(sheetName, rowIndex, 3, pressureData.NominalValueString));
                        list.Add(new NPOIValue(sheetName, rowIndex, 4, pressureData.AscRefValueString));
                        list.Add(new NPOIValue(sheetName, rowIndex, 5, pressureData.DescRefValueString));
                        list.Add(new NPOIValue(sheetName, rowIndex, 6, pressureData.AscRefEMFStr));
                        list.Add(new NPOIValue(sheetName, rowIndex, 7, pressureData.DescRefEMFStr));

                        list.Add(new NPOIValue(sheetName, rowIndex, 8, pressureData.AscUUTValueString));
                        list.Add(new NPOIValue(sheetName, rowIndex, 9, pressureData.DescUUTValueString));

                        list.Add(new NPOIValue(sheetName, rowIndex, 10, pressureData.ToleranceOfReadingString));
                        list.Add(new NPOIValue(sheetName, rowIndex, 11, pressureData.AscReadingErrorString));
                        list.Add(new NPOIValue(sheetName, rowIndex, 12, pressureData.DescReadingErrorString));
                        list.Add(new NPOIValue(sheetName, rowIndex, 13, pressureData.ReadingErrorString));
                        list.Add(new NPOIValue(sheetName, rowIndex, 14, pressureData.ReadingErrorPercentString));

                        list.Add(new NPOIValue(sheetName, rowIndex, 15, pressureData.ToleranceOfHysteresisErrorString));
                        list.Add(new NPOIValue(sheetName, rowIndex, 16, pressureData.HysteresisErrorString));
                        list.Add(new NPOIValue(sheetName, rowIndex, 17, pressureData.HysteresisErrorPercentString));

                        list.Add(new NPOIValue(sheetName, rowIndex, 18, pressureData.TARString));
                        // Column 19 is left unwritten; the calibration state goes in column 20.
                        list.Add(new NPOIValue(sheetName, rowIndex, 20, pressureData.CalibrationState));
                    }
                }
                // Final results go on consecutive rows from row 24. A null entry is skipped
                // without advancing the row, so the next result takes its place.
                if (testData17025.PressureDataFinalResult != null && testData17025.PressureDataFinalResult.Count > 0)
                {
                    var rowIndex = FINALRESULTROWNUMBER;
                    foreach (var pressureDataFinalResult in testData17025.PressureDataFinalResult)
                    {
                        if (pressureDataFinalResult == null)
                        {
                            continue;
                        }
                        list.Add(new NPOIValue(sheetName, rowIndex, 1,
                            pressureDataFinalResult.CalibrationPoint.SequenceNumber));
                        list.Add(new NPOIValue(sheetName, rowIndex, 2,
                            pressureDataFinalResult.CalibrationPoint.BindingSetPoint));

                        // The four maximum-error values are placed in every other column: 3, 5, 7
                        // and 9.
                        list.Add(new NPOIValue(sheetName, rowIndex, 3, pressureDataFinalResult.MaxReadingErrorString));
                        list.Add(new NPOIValue(sheetName, rowIndex, 5,
                            pressureDataFinalResult.MaxReadingErrorPercentString));
                        list.Add(new NPOIValue(sheetName, rowIndex, 7,
                            pressureDataFinalResult.MaxHysteresisErrorString));
                        list.Add(new NPOIValue(sheetName, rowIndex, 9,
                            pressureDataFinalResult.MaxHysteresisErrorPercentString));
                        // The uncertainty columns are written only when the expanded uncertainty
                        // has a value. Column 12 gets it divided by the coverage factor K. For
                        // example, 0.04 with K = 2 puts 0.02 in column 12, 2 in column 13 and 0.04
                        // in column 14.
                        if (pressureDataFinalResult.Uncertainty?.Uncertainty != null)
                        {
                            list.Add(new NPOIValue(sheetName, rowIndex, 12,
                                pressureDataFinalResult.Uncertainty.Uncertainty.Value /
                                pressureDataFinalResult.Uncertainty.K));
                            list.Add(new NPOIValue(sheetName, rowIndex, 13,
                                pressureDataFinalResult.Uncertainty.K));
                            list.Add(new NPOIValue(sheetName, rowIndex, 14,
                                pressureDataFinalResult.Uncertainty.Uncertainty.Value));
                            list.Add(new NPOIValue(sheetName, rowIndex, 15,
                                pressureDataFinalResult.Uncertainty.EUncertaintyString));
                        }
                        // Advances for every non-null result, including results without
                        // uncertainty, so their uncertainty cells stay empty.
                        rowIndex++;
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Starts from the entries the base class builds for the cover. For the test data chosen by
        /// isAsLeft, it appends the indicator error and hysteresis error items, both fed with
        /// percentage strings rather than absolute values.
        /// </summary>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            var list = base.GetCoverResultInfo(isAsLeft);
            var testData17025 = GetTestData(isAsLeft) as ISO17025_IPConverter_TestData;
            if (testData17025 != null)
            {
                list.AddRange(GetCoverParamResult(CoverResultItem.INDICATOR_ERROR,
                    testData17025.MaxReadingErrorPercentStr, isAsLeft, null));
                list.AddRange(GetCoverParamResult(CoverResultItem.HYSTERESIS_ERROR,
                    testData17025.MaxHysteresisErrorPercentStr, isAsLeft, null));
            }
            return list;
        }
    }
}
