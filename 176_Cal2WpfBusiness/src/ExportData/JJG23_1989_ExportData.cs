/*
 * Maps one calibration record's test data into spreadsheet cells, each as an NPOIValue holding a
 * sheet name, row, column and value. The info-sheet overrides start from the base class's list and
 * append entries for converter output and result summaries. The data-sheet overrides build new
 * lists from the test data passed in. Per-point readings are laid out in 35-row blocks per cycle,
 * and per-point final results go in consecutive rows from row 129. The result-info override also
 * writes default messages back into the shared test data, so later readers of those messages see
 * the filled text.
 */
using System.Collections.Generic;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Pressure export specialised for JJG23_1989_TestData; every override returns only what its
    /// base or cast allows when the record holds another data type.
    /// </summary>
    public class JJG23_1989_ExportData:PressureExportDataBase
    {
       
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> list = base.GetInfo_UUTInfo_UUTIndexInfo();
            // When the UUT info is not an IPConvertersInfo, the cast yields null and only the base
            // entries are returned.
            IPConvertersInfo ipConvertersInfo = CalRecord.UUTInfo as IPConvertersInfo;
            if (ipConvertersInfo != null)
            {
                //变送器额定输出
                list.Add(new NPOIValue(InfoSheetName, 21, 3, ipConvertersInfo.TransferFunction));
                list.Add(new NPOIValue(InfoSheetName, 25, 3, ipConvertersInfo.OutputSignal));
                // With OutputSignal null, the null-conditional makes these cells receive null
                // rather than throwing.
                list.Add(new NPOIValue(InfoSheetName, 27, 3, ipConvertersInfo.OutputSignal?.Down.P));                
                list.Add(new NPOIValue(InfoSheetName, 29, 3, ipConvertersInfo.OutputSignal?.Up.P));
                list.Add(new NPOIValue(InfoSheetName, 31, 3, ipConvertersInfo.OutputSignal?.Unit));
            }
            return list;
        }

              protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> list = base.GetInfo_CalibrationResultInfo();
            JJG23_1989_TestData testData = TestData as JJG23_1989_TestData;
            if (testData != null)
            {
                // Empty messages are replaced by the test item's ToString and stored on the test
                // data object itself, so the default persists beyond this export.
                if (string.IsNullOrEmpty(testData.ReadingErrorResultMessage))
                {
                    testData.ReadingErrorResultMessage = testData.TestItemOfReadingError.ToString();
                }
                if (string.IsNullOrEmpty(testData.HysteresisErrorResultMessage))
                {
                    testData.HysteresisErrorResultMessage = testData.TestItemOfHysteresisError.ToString();
                }
                // Column 20 takes the result text for each check, and column 21 of the same row
                // takes its note (see below), so rows 7, 9 and 19 pair a result with a remark.
                list.Add(new NPOIValue(InfoSheetName, 7, 20, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheckWithCode)));
                list.Add(new NPOIValue(InfoSheetName, 9, 20, GetCalItemSettingTxt(testData.TestItemOfInsulationResistanceWithCode)));
                list.Add(new NPOIValue(InfoSheetName, 11, 20, testData.ReadingErrorResultMessage));
                list.Add(new NPOIValue(InfoSheetName, 12, 20, testData.ToleranceOfReadingStr));
                list.Add(new NPOIValue(InfoSheetName, 13, 20, testData.MaxReadingErrorStr));
                list.Add(new NPOIValue(InfoSheetName, 15, 20, testData.HysteresisErrorResultMessage));
                list.Add(new NPOIValue(InfoSheetName, 16, 20, testData.ToleranceOfHysteresisErrorStr));
                list.Add(new NPOIValue(InfoSheetName, 17, 20, testData.MaxHysteresisErrorStr));
                list.Add(new NPOIValue(InfoSheetName, 19, 20, GetCalItemSettingTxt(testData.TestItemOfAirPressureChangeWithCode)));
                list.Add(new NPOIValue(InfoSheetName, 28, 20, GetCalItemSettingTxt(testData.TestResultWithCode)));


                // These note cells sit one column right of the matching result cells written
                // above.
                list.Add(new NPOIValue(InfoSheetName, 7, 21, testData.TestItemOfAppearanceCheckWithCode.Note));
                list.Add(new NPOIValue(InfoSheetName, 9, 21, testData.TestItemOfInsulationResistanceWithCode.Note));
                list.Add(new NPOIValue(InfoSheetName, 19, 21, testData.TestItemOfAirPressureChangeWithCode.Note));

            }
            return list;
        }

        /// <summary>
        /// Builds a fresh list without calling the base; a non-JJG23 test data object yields an
        /// empty list.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> list = new List<NPOIValue>();
            JJG23_1989_TestData testData = testDataBase as JJG23_1989_TestData;
            if (testData != null)
            {
                list.Add(new NPOIValue(sheetName, 2, 1, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheckWithCode)));
                list.Add(new NPOIValue(sheetName, 6, 1, GetCalItemSettingTxt(testData.TestItemOfInsulationResistanceWithCode)));
                list.Add(new NPOIValue(sheetName, 10, 1, GetCalItemSettingTxt(testData.TestItemOfAirPressureChangeWithCode)));
                //量程点 1
                list.Add(new NPOIValue(sheetName, 2, 3, GetCalItemSettingTxt(testData.TestItemOfReadingErrorWithCode)));
                // Column 3 holds the reading-error summary: absolute maximum and tolerance in rows
                // 3–4, and the percentage forms in rows 6–7. The hysteresis block follows the same
                // pattern in rows 10–14.
                list.Add(new NPOIValue(sheetName, 3, 3, testData.MaxReadingErrorStr));
                list.Add(new NPOIValue(sheetName, 4, 3, testData.ToleranceOfReadingStr));
                list.Add(new NPOIValue(sheetName, 6, 3, testData.MaxReadingErrorPercentStr));
                list.Add(new NPOIValue(sheetName, 7, 3, testData.ToleranceOfReadingPercentStr));
                list.Add(new NPOIValue(sheetName, 9, 3, GetCalItemSettingTxt(testData.TestItemOfHysteresisErrorWithCode)));
                list.Add(new NPOIValue(sheetName, 10, 3, testData.MaxHysteresisErrorStr));
                list.Add(new NPOIValue(sheetName, 11, 3, testData.ToleranceOfHysteresisErrorStr));
                list.Add(new NPOIValue(sheetName, 13, 3, testData.MaxHysteresisErrorPercentStr));
                list.Add(new NPOIValue(sheetName, 14, 3, testData.ToleranceOfHysteresisPercentStr));
                list.Add(new NPOIValue(sheetName, 17, 1, GetCalItemSettingTxt(testData.TestResultWithCode)));

                list.Add(new NPOIValue(sheetName, 2, 4, testData.NoPassContent));

                // Column 9 repeats the maxima and tolerances as raw values rather than formatted
                // strings.
                list.Add(new NPOIValue(sheetName, 2, 9, testData.ToleranceOfReading));
                list.Add(new NPOIValue(sheetName, 3, 9, testData.MaxReadingError));
                list.Add(new NPOIValue(sheetName, 5, 9, testData.MaxHysteresisError));
                list.Add(new NPOIValue(sheetName, 6, 9, testData.ToleranceOfHysteresisError));
            }
            return list;
        }

        /// <summary>
        /// These three row constants fix the data-sheet layout used by GetData_TestDataInfo;
        /// changing them moves every written cell.
        /// </summary>
        private const int FIRSTLINE = 24;//第一行起始行
        private const int INTERVALSROWNUMBER = 35;//每组间隔行数
        private const int FINALRESULTROWNUMBER = 129;//最终结果起始行

        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> list = new List<NPOIValue>();
            JJG23_1989_TestData testData = testDataBase as JJG23_1989_TestData;
            if (testData != null)
            {
                #region 中间数据
                //报告第24行开始填写数据,每次占用35行
                if (testData.PressureData != null && testData.PressureData.Count>0)
                {
                    // The index i keeps counting past null entries, so a skipped point leaves its
                    // row blank rather than shifting later points up.
                    int count = testData.PressureData.Count;
                    for (int i = 0; i < count; i++)
                    {
                        var setpointData = testData.PressureData[i];
                        if (setpointData == null)
                        { continue; };
                        // diPoint is the number of points per cycle, using integer division. For
                        // example, 12 points over 3 cycles gives diPoint 4.
                        int diPoint = testData.PressureData.Count / testData.Profile.Cycles;
                        // Each cycle starts a new 35-row block, and the position within the cycle
                        // picks the row. With diPoint 4, i=5 gives block 1 and offset 1, so the
                        // row is 24 + 35 + 1 = 60.
                        int newRow = FIRSTLINE + (i / diPoint) * INTERVALSROWNUMBER + i % diPoint;
                        // A cycle number above 3 pushes the row down by one more block. A null
                        // CycleNumber compares false and adds nothing.
                        if (setpointData?.CycleNumber > 3)
                        {
                            newRow += INTERVALSROWNUMBER;
                        }

                        // Columns 1–18 of the row take the sequence number, set point, nominal and
                        // reference values, EMFs, UUT readings, errors, corrections and altitude
                        // correction, in that order.
                        list.Add(new NPOIValue(sheetName, newRow, 1, setpointData.SequenceNumber));
                        list.Add(new NPOIValue(sheetName, newRow, 2, setpointData.CalibrationPoint.BindingSetPoint));
                        list.Add(new NPOIValue(sheetName, newRow, 3, setpointData.NominalValueString));
                        list.Add(new NPOIValue(sheetName, newRow, 4, setpointData.AscRefValueString));
                        list.Add(new NPOIValue(sheetName, newRow, 5, setpointData.DescRefValueString));
                        
                        list.Add(new NPOIValue(sheetName, newRow, 6, setpointData.AscRefEMFStr));
                        list.Add(new NPOIValue(sheetName, newRow, 7, setpointData.DescRefEMFStr));
                        
                        list.Add(new NPOIValue(sheetName, newRow, 8, setpointData.AscUUTValueString));
                        list.Add(new NPOIValue(sheetName, newRow, 9, setpointData.DescUUTValueString));
                        list.Add(new NPOIValue(sheetName, newRow, 10, setpointData.ToleranceOfReadingString));
                        
                        list.Add(new NPOIValue(sheetName, newRow, 11, setpointData.AscReadingErrorString));
                        list.Add(new NPOIValue(sheetName, newRow, 12, setpointData.DescReadingErrorString));
                        list.Add(new NPOIValue(sheetName, newRow, 13, setpointData.ReadingErrorString));

                        list.Add(new NPOIValue(sheetName, newRow, 14, setpointData.ToleranceOfHysteresisError));
                        list.Add(new NPOIValue(sheetName, newRow, 15, setpointData.HysteresisErrorString));
                        
                        list.Add(new NPOIValue(sheetName, newRow, 16, setpointData.AscUUTCorrectionValueString));
                        list.Add(new NPOIValue(sheetName, newRow, 17, setpointData.DescUUTCorrectionValueString));
                        list.Add(new NPOIValue(sheetName, newRow, 18, setpointData.AltitudeCorrectionString));
                    }
                }
                #endregion

                #region 最终结果
                //129结果开始行
                    if (testData.PressureDataFinalResult != null && testData.PressureDataFinalResult.Count > 0)
                {
                    // Final results fill consecutive rows from 129. A null item is skipped before
                    // i++, so it does not consume a row.
                    int i = FINALRESULTROWNUMBER;
                    foreach (SetPointFinalResult item in testData.PressureDataFinalResult)
                    {
                        if (item == null)
                        { continue; };
                        list.Add(new NPOIValue(sheetName, i, 1, item.CalibrationPoint.SequenceNumber));
                        list.Add(new NPOIValue(sheetName, i, 2, item.CalibrationPoint.BindingSetPoint));
                        list.Add(new NPOIValue(sheetName, i, 3, item.MaxReadingErrorString));
                        list.Add(new NPOIValue(sheetName, i, 4, item.MaxHysteresisErrorString));
                        list.Add(new NPOIValue(sheetName, i, 5, item.AscAverageValueString));
                        list.Add(new NPOIValue(sheetName, i, 6, item.DescAverageValueString));
                        list.Add(new NPOIValue(sheetName, i, 7, item.AverageValueOfAscDescAverageString));
                        list.Add(new NPOIValue(sheetName, i, 8, item.UUTValueAtMaxErrorString));
                        list.Add(new NPOIValue(sheetName, i, 9, item.AscUUTValueAtMaxErrorString));
                        list.Add(new NPOIValue(sheetName, i, 10, item.DescUUTValueAtMaxErrorString));
                        // The uncertainty columns are written only when an uncertainty value
                        // exists; otherwise columns 12–15 stay empty. Column 11 is never written
                        // here.
                        if (item.Uncertainty?.Uncertainty != null)
                        {
                            // Column 12 is the expanded uncertainty divided by K. For example,
                            // 0.06 with K = 2 gives 0.03.
                            list.Add(new NPOIValue(sheetName, i, 12, item.Uncertainty.Uncertainty.Value / item.Uncertainty.K));
                            list.Add(new NPOIValue(sheetName, i, 13, item.Uncertainty.K));
                            list.Add(new NPOIValue(sheetName, i, 14, item.Uncertainty.Uncertainty.Value));
                            list.Add(new NPOIValue(sheetName, i, 15, item.Uncertainty.EUncertaintyString));
                        }
                        i++;
                    }
                }
                #endregion

            }
            return list;
        }

        /// <summary>
        /// The parameterless constructor does nothing beyond base construction; all output comes
        /// from the overrides above.
        /// </summary>
        public JJG23_1989_ExportData()
        {
        }
    }
}
