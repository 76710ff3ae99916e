/*
 * Builds the spreadsheet cell list for transmitter certificates. Each override starts from the
 * base class's list of NPOIValue entries (sheet, row, column, value) and appends its own cells.
 * The info pass adds the transmitter's temperature and humidity output signal details. The test
 * data pass lays out three per-point tables on the given sheet: temperature points from row 38,
 * humidity points from row 66, and the temperature side of those same humidity points from row 94.
 * The UUT and profile come from shared base members (CalRecord, TestData, InfoSheetName), not from
 * parameters.
 */
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.Base;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.Business.Base;
using System.Collections.Generic;

namespace Cal2.Wpf.Business.ExportData
{
    class JJF1076_2020_Transmitter_ExportData : ThermohygrometerExportDataBase
    {
        /// <summary>
        /// Extends the base UUT index info with output signal details in column 3 of the info
        /// sheet, on every second row from 39 to 53. It writes the temperature signal, its LRV, URV
        /// and unit, then the same four for humidity. When CalRecord.UUTInfo is not a
        /// TemperatureHumidityTransmitterInfo, the base list comes back unchanged.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> result = base.GetInfo_UUTInfo_UUTIndexInfo();

            TemperatureHumidityTransmitterInfo uutInfo = CalRecord.UUTInfo as TemperatureHumidityTransmitterInfo;
            if (uutInfo != null)
            {
                // The signal object itself goes in row 39, ahead of its LRV, URV and unit; for
                // example, the humidity unit lands at row 53, column 3.
                result.Add(new NPOIValue(InfoSheetName, 39, 3, uutInfo.TemperatureOutputSignal));
                result.Add(new NPOIValue(InfoSheetName, 41, 3, uutInfo.TemperatureOutputSignal.LRV));
                result.Add(new NPOIValue(InfoSheetName, 43, 3, uutInfo.TemperatureOutputSignal.URV));
                result.Add(new NPOIValue(InfoSheetName, 45, 3, uutInfo.TemperatureOutputSignal.Unit));

                result.Add(new NPOIValue(InfoSheetName, 47, 3, uutInfo.HumidityOutputSignal));
                result.Add(new NPOIValue(InfoSheetName, 49, 3, uutInfo.HumidityOutputSignal.LRV));
                result.Add(new NPOIValue(InfoSheetName, 51, 3, uutInfo.HumidityOutputSignal.URV));
                result.Add(new NPOIValue(InfoSheetName, 53, 3, uutInfo.HumidityOutputSignal.Unit));
            }
            return result;
        }

        /// <summary>
        /// Returns the base result unchanged; nothing is added for this export type.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            List<NPOIValue> result = base.GetInfo_CalibrationResultData();
            return result;
        }

        /// <summary>
        /// Returns the base result unchanged; the test item cells come entirely from the base
        /// class.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> result = base.GetData_TestItemInfo(testDataBase, sheetName);
            return result;
        }

        /// <summary>
        /// Appends the measured data tables for one test data set to sheetName. Any test data that
        /// is not JJF1076_2020_Transmitter_TestData returns only the base entries.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> result = base.GetData_TestDataInfo(testDataBase, sheetName);

            JJF1076_2020_Transmitter_TestData testData = testDataBase as JJF1076_2020_Transmitter_TestData;
            if (testData == null)
                return result;

            // uutInfo feeds only the unit labels in the header row of the temperature table.
            TemperatureHumidityTransmitterInfo uutInfo = CalRecord.UUTInfo as TemperatureHumidityTransmitterInfo;

            // The profile is taken from the shared TestData member, not from testDataBase.
            // ReadingTimes is read without a null check, so the profile must be a
            // ThermohygrometerCalibrationProfile here.
            ThermohygrometerCalibrationProfile profile = TestData.Profile as ThermohygrometerCalibrationProfile;

            // readingTimes sets how many columns each reading group fills. Each group reserves six
            // columns, so values above 6 would write into the following group. Every reading list
            // and DataCollectionTimes must hold at least this many entries.
            int readingTimes = profile.ReadingTimes;
            int baseRow, baseCol;
            #region D1 被检测仪修正后平均值
            int count;
            // testData is non-null past the early return, so only the indication item and its
            // temperature collection decide whether this table is written. An empty collection
            // still writes the header units.
            if (testData?.TestItemOfIndication?.TemperatureBindingCollection != null)
            {
                baseRow = 38;
                baseCol = 1;//输出值列
                // Row 37, one above the first data row, gets the unit labels for four leading
                // columns: temperature range, humidity range, and the temperature and humidity
                // output signal units. Only the temperature table gets this header row.
                result.Add(new NPOIValue(sheetName, baseRow - 1, baseCol, uutInfo?.TemperatureMeasureRange.Unit.Discription));
                result.Add(new NPOIValue(sheetName, baseRow - 1, baseCol + 1, uutInfo?.HumidityMeasureRange.Unit.Discription));
                result.Add(new NPOIValue(sheetName, baseRow - 1, baseCol + 2, uutInfo?.TemperatureOutputSignal.Unit));
                result.Add(new NPOIValue(sheetName, baseRow - 1, baseCol + 3, uutInfo?.HumidityOutputSignal.Unit));

                count = testData.TestItemOfIndication.TemperatureBindingCollection.Count;
                for (int i = 0; i < count; i++)
                {
                    // Column map shared by all three tables, relative to baseCol 1: 0 point number
                    // (1-based), 1 set point, 2 humidity set point, 5 on standard readings, 11
                    // standard average, 12 on converted standard readings, 18 on UUT readings, 24
                    // UUT average, 25 converted UUT average, 26 standard correction, 27 on
                    // converted UUT readings, 33 on collection times, 39 converted standard
                    // average, 40 converted correction, 44 to 48 uncertainty.
                    result.Add(new NPOIValue(sheetName, baseRow + i, baseCol - 1, i + 1));
                    result.Add(new NPOIValue(sheetName, baseRow + i, baseCol, testData.TestItemOfIndication.TemperatureBindingCollection[i].SetPoint));//值
                    result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 1, testData.TestItemOfIndication.TemperatureBindingCollection[i].HumiditySetPoint));

                    //标准器 六列 
                    for (int j = 0; j < readingTimes; j++)
                    {
                        // With readingTimes 3 and point i 2, this writes row 40, columns 5, 6 and
                        // 7.
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + j, testData.TestItemOfIndication.TemperatureBindingCollection[i].StandardReadingValues[j].TemperatureValue.BindingString));
                    }
                    // The average column is fixed at baseCol+10 (column 11), whatever readingTimes
                    // is.
                    result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 6, testData.TestItemOfIndication.TemperatureBindingCollection[i].StandardAverageReadingValue.TemperatureValue.BindingString));
                    for (int j = 0; j < readingTimes; j++)
                    {
                        // Converted readings may be null; the null-conditional passes null through
                        // as the cell value.
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 7 + j, testData.TestItemOfIndication.TemperatureBindingCollection[i].StandardReadingValues[j].TemperatureValueConverted?.BindingString));
                    }
                    for (int j = 0; j < readingTimes; j++)
                    {
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 13 + j, testData.TestItemOfIndication.TemperatureBindingCollection[i].UUTReadingValues[j].TemperatureValue.BindingString));
                    }
                    // The UUT average sits at column 24, just past the six UUT reading columns 18
                    // to 23.
                    result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 19, testData.TestItemOfIndication.TemperatureBindingCollection[i].UUTAverageReadingValue.TemperatureValue.BindingString));

                    // The converted UUT average exists only on
                    // TemperatureHumidityTransmitterSetPointData, so each point in the collection
                    // must be of that type for this access to succeed.
                    result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 20, (testData.TestItemOfIndication.TemperatureBindingCollection[i] as TemperatureHumidityTransmitterSetPointData).UUTAverageReadingValueConverted.TemperatureValue.BindingString));
                    result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 21, testData.TestItemOfIndication.TemperatureBindingCollection[i].StandardCorrectionValue.TemperatureValue.BindingString));
                    for (int j = 0; j < readingTimes; j++)
                    {
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 22 + j, testData.TestItemOfIndication.TemperatureBindingCollection[i].UUTReadingValues[j].TemperatureValueConverted?.BindingString));
                    }
                    for (int j = 0; j < readingTimes; j++)
                    {
                        // Collection times are written as text in HH:mm:ss form, a 24-hour time of
                        // day such as 14:05:09, with no date.
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 28 + j, testData.TestItemOfIndication.TemperatureBindingCollection[i].DataCollectionTimes[j].ToString("HH:mm:ss")));
                    }

                    // Columns 39 and 40 follow the six time columns 33 to 38; columns 41 to 43
                    // receive nothing.
                    result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 34, testData.TestItemOfIndication.TemperatureBindingCollection[i].StandardAverageReadingValue.TemperatureValueConverted?.BindingString));
                    result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 35, testData.TestItemOfIndication.TemperatureBindingCollection[i].StandardCorrectionValue.TemperatureValueConverted?.BindingString));
                    // The uncertainty cells are filled only when the point has an uncertainty
                    // result. Otherwise columns 44 to 48 get no entry for that row.
                    if (testData.TestItemOfIndication.TemperatureBindingCollection[i].Uncertainty?.Uncertainty != null)
                    {
                        SetPointUncertainty su = testData.TestItemOfIndication.TemperatureBindingCollection[i].Uncertainty;
                        // Column 44 holds the standard uncertainty, derived as the expanded
                        // uncertainty divided by the coverage factor: U 0.4 with K 2 gives 0.2.
                        // Columns 45 to 48 then hold K, U and the two prepared uncertainty forms.
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 39, su.Uncertainty.Value / su.K));
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 40, su.K));
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 41, su.Uncertainty.Value));
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 42, su.EUncertaintyString));
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 43, su.UncertaintyValue));
                    }
                }//end for
            }//end if  D1 被检测仪修正后平均值
            #endregion D1 结束

            #region D5 被检测仪修正后平均值
            // The humidity table uses the same column map as the temperature table, starting at
            // row 66, with the humidity values of each point and its HumidityUncertainty. Rows 38
            // to 65 leave room for 28 temperature points before this table begins.
            if (testData?.TestItemOfIndication?.HumidityBindingCollection != null)
            {
                baseRow = 66;
                baseCol = 1;//输出值列
                count = testData.TestItemOfIndication.HumidityBindingCollection.Count;
                for (int i = 0; i < count; i++)
                {
                    result.Add(new NPOIValue(sheetName, baseRow + i, baseCol - 1, i + 1));
                    result.Add(new NPOIValue(sheetName, baseRow + i, baseCol, testData.TestItemOfIndication.HumidityBindingCollection[i].SetPoint));//值
                    result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 1, testData.TestItemOfIndication.HumidityBindingCollection[i].HumiditySetPoint));

                    //标准器 六列 
                    for (int j = 0; j < readingTimes; j++)
                    {
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + j, testData.TestItemOfIndication.HumidityBindingCollection[i].StandardReadingValues[j].HumidityValue.BindingString));
                    }
                    result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 6, testData.TestItemOfIndication.HumidityBindingCollection[i].StandardAverageReadingValue.HumidityValue.BindingString));
                    for (int j = 0; j < readingTimes; j++)
                    {
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 7 + j, testData.TestItemOfIndication.HumidityBindingCollection[i].StandardReadingValues[j].HumidityValueConverted?.BindingString));
                    }
                    for (int j = 0; j < readingTimes; j++)
                    {
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 13 + j, testData.TestItemOfIndication.HumidityBindingCollection[i].UUTReadingValues[j].HumidityValue.BindingString));
                    }
                    result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 19, testData.TestItemOfIndication.HumidityBindingCollection[i].UUTAverageReadingValue.HumidityValue.BindingString));

                    result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 20, (testData.TestItemOfIndication.HumidityBindingCollection[i] as TemperatureHumidityTransmitterSetPointData).UUTAverageReadingValueConverted.HumidityValue.BindingString));
                    result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 21, testData.TestItemOfIndication.HumidityBindingCollection[i].StandardCorrectionValue.HumidityValue.BindingString));
                    for (int j = 0; j < readingTimes; j++)
                    {
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 22 + j, testData.TestItemOfIndication.HumidityBindingCollection[i].UUTReadingValues[j].HumidityValueConverted?.BindingString));
                    }
                    for (int j = 0; j < readingTimes; j++)
                    {
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 28 + j, testData.TestItemOfIndication.HumidityBindingCollection[i].DataCollectionTimes[j].ToString("HH:mm:ss")));
                    }

                    result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 34, testData.TestItemOfIndication.HumidityBindingCollection[i].StandardAverageReadingValue.HumidityValueConverted?.BindingString));
                    result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 35, testData.TestItemOfIndication.HumidityBindingCollection[i].StandardCorrectionValue.HumidityValueConverted?.BindingString));
                    // Humidity points carry a separate HumidityUncertainty. Their Uncertainty
                    // property is used instead for the temperature side in the table at row 94.
                    if (testData.TestItemOfIndication.HumidityBindingCollection[i].HumidityUncertainty?.Uncertainty != null)
                    {
                        SetPointUncertainty su = testData.TestItemOfIndication.HumidityBindingCollection[i].HumidityUncertainty;
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 39, su.Uncertainty.Value / su.K));
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 40, su.K));
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 41, su.Uncertainty.Value));
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 42, su.EUncertaintyString));
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 43, su.UncertaintyValue));
                    }
                }//end for

                // A second pass over the same humidity points, from row 94, writes their
                // temperature values instead. Point i therefore appears at row 66+i and at row
                // 94+i. As above, 28 rows separate the table starts.
                baseRow = 94;
                baseCol = 1;//输出值列
                count = testData.TestItemOfIndication.HumidityBindingCollection.Count;
                for (int i = 0; i < count; i++)
                {
                    result.Add(new NPOIValue(sheetName, baseRow + i, baseCol - 1, i + 1));
                    result.Add(new NPOIValue(sheetName, baseRow + i, baseCol, testData.TestItemOfIndication.HumidityBindingCollection[i].SetPoint));//值
                    result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 1, testData.TestItemOfIndication.HumidityBindingCollection[i].HumiditySetPoint));

                    //标准器 六列 
                    for (int j = 0; j < readingTimes; j++)
                    {
                        // These are the standard's temperature readings taken at each humidity
                        // point, not humidity values.
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + j, testData.TestItemOfIndication.HumidityBindingCollection[i].StandardReadingValues[j].TemperatureValue.BindingString));
                    }
                    result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 6, testData.TestItemOfIndication.HumidityBindingCollection[i].StandardAverageReadingValue.TemperatureValue.BindingString));
                    for (int j = 0; j < readingTimes; j++)
                    {
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 7 + j, testData.TestItemOfIndication.HumidityBindingCollection[i].StandardReadingValues[j].TemperatureValueConverted?.BindingString));
                    }
                    for (int j = 0; j < readingTimes; j++)
                    {
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 13 + j, testData.TestItemOfIndication.HumidityBindingCollection[i].UUTReadingValues[j].TemperatureValue.BindingString));
                    }
                    result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 19, testData.TestItemOfIndication.HumidityBindingCollection[i].UUTAverageReadingValue.TemperatureValue.BindingString));

                    // This uses the same cast as in the other tables, so each humidity point must
                    // also be a TemperatureHumidityTransmitterSetPointData.
                    result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 20, (testData.TestItemOfIndication.HumidityBindingCollection[i] as TemperatureHumidityTransmitterSetPointData).UUTAverageReadingValueConverted.TemperatureValue.BindingString));
                    result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 21, testData.TestItemOfIndication.HumidityBindingCollection[i].StandardCorrectionValue.TemperatureValue.BindingString));
                    for (int j = 0; j < readingTimes; j++)
                    {
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 22 + j, testData.TestItemOfIndication.HumidityBindingCollection[i].UUTReadingValues[j].TemperatureValueConverted?.BindingString));
                    }
                    for (int j = 0; j < readingTimes; j++)
                    {
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 28 + j, testData.TestItemOfIndication.HumidityBindingCollection[i].DataCollectionTimes[j].ToString("HH:mm:ss")));
                    }

                    result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 34, testData.TestItemOfIndication.HumidityBindingCollection[i].StandardAverageReadingValue.TemperatureValueConverted?.BindingString));
                    result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 35, testData.TestItemOfIndication.HumidityBindingCollection[i].StandardCorrectionValue.TemperatureValueConverted?.BindingString));
                    // Uses Uncertainty rather than HumidityUncertainty, matching the temperature
                    // values in this table.
                    if (testData.TestItemOfIndication.HumidityBindingCollection[i].Uncertainty?.Uncertainty != null)
                    {
                        SetPointUncertainty su = testData.TestItemOfIndication.HumidityBindingCollection[i].Uncertainty;
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 39, su.Uncertainty.Value / su.K));
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 40, su.K));
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 41, su.Uncertainty.Value));
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 42, su.EUncertaintyString));
                        result.Add(new NPOIValue(sheetName, baseRow + i, baseCol + 4 + 43, su.UncertaintyValue));
                    }
                }//end for
            }//end if  D5 被检测仪修正后平均值
            #endregion D5 结束

            // The list holds the base entries first, then the temperature table, the humidity
            // table and the second humidity-point table, in that order.
            return result;
        }
    }
}
