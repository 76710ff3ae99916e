/*
 * Turns a JJG875_2005_TestData pressure calibration result into lists of NPOIValue cell writes,
 * each giving a sheet name, row, column and value, for a spreadsheet certificate template. The
 * three overrides extend PressureExportDataBase: one adds summary results to the info sheet, one
 * fills test-item settings and tolerance/error strings, and one lays out per-cycle pressure
 * readings, stability readings and per-point final results. Each casts its input to
 * JJG875_2005_TestData and adds nothing of its own when the cast fails. Beyond the row constants,
 * the only shared state is what the base class supplies (TestData, InfoSheetName and the
 * formatting helpers).
 */
using System.Collections.Generic;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Overrides only the data-gathering hooks; the sheet names, TestData and helpers such as
    /// GetCalItemSettingTxt and ConvertToStringWithoutUnit come from PressureExportDataBase.
    /// </summary>
    public class JJG875_2005_ExportData : PressureExportDataBase
    {
        /// <summary>
        /// First template row of the per-cycle pressure table; calibration point k of cycle 0 lands
        /// on row 24 + k.
        /// </summary>
        private const int FIRSTLINE = 24;
        /// <summary>
        /// Row distance between consecutive cycle blocks, so each cycle owns a 35-row band starting
        /// at 24, 59, 94 and so on.
        /// </summary>
        private const int INTERVALSROWNUMBER = 35;
        /// <summary>
        /// First row of the per-point final-result table, written one row per non-null result with
        /// no gaps.
        /// </summary>
        private const int FINALRESULTROWNUMBER = 130;

        /// <summary>
        /// Starts from the base class's info-sheet values and appends the JJG875-specific summary:
        /// check-item settings and notes in columns 20–21, the overall result at row 28, and a
        /// final-result table starting at row 3, columns 27–33.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // The base list is kept and appended to, so template cells filled by the base class
            // remain in the output.
            var results = base.GetInfo_CalibrationResultInfo();

            // If TestData is not a JJG875_2005_TestData, the cast yields null and the base list is
            // returned unchanged.
            JJG875_2005_TestData testData = TestData as JJG875_2005_TestData;
            if (testData != null)
            {
                // Column 20 holds each check item's setting text. Column 21, filled below only for
                // appearance and insulation resistance, holds that item's note on the same row.
                results.Add(new NPOIValue(InfoSheetName, 7, 20, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheckWithCode)));
                results.Add(new NPOIValue(InfoSheetName, 9, 20, GetCalItemSettingTxt(testData.TestItemOfInsulationResistanceWithCode)));
                results.Add(new NPOIValue(InfoSheetName, 11, 20, GetCalItemSettingTxt(testData.TestItemOfZeroShiftWithCode)));
                results.Add(new NPOIValue(InfoSheetName, 13, 20, GetCalItemSettingTxt(testData.TestItemOfStabilityWithCode)));
                // The stability note goes in the row directly below the stability setting (13),
                // not in the notes column.
                results.Add(new NPOIValue(InfoSheetName, 14, 20, testData.StabilityNote));
                results.Add(new NPOIValue(InfoSheetName, 15, 20, GetCalItemSettingTxt(testData.TestItemOfStaticPressureZeroWithCode)));
                results.Add(new NPOIValue(InfoSheetName, 17, 20, testData.ReadingErrorResultMessage));
                results.Add(new NPOIValue(InfoSheetName, 19, 20, testData.HysteresisErrorResultMessage));
                results.Add(new NPOIValue(InfoSheetName, 7, 21, testData.TestItemOfAppearanceCheckWithCode.Note));
                results.Add(new NPOIValue(InfoSheetName, 9, 21, testData.TestItemOfInsulationResistanceWithCode.Note));
                results.Add(new NPOIValue(InfoSheetName, 28, 20, GetCalItemSettingTxt(testData.TestResultWithCode)));
                // Counts written final-result rows, so skipped null entries leave no blank row in
                // the table.
                int iRow = 0;
                // Final results are written only when there is at least one pressure reading, even
                // though the loop itself reads PressureDataFinalResult.
                if (testData.PressureData != null && testData.PressureData.Count > 0)
                {
                    if (testData.PressureDataFinalResult != null)
                    {
                        for (int i = 0; i < testData.PressureDataFinalResult.Count; i++)
                        {
                            var item = testData.PressureDataFinalResult[i];
                            // A null entry is skipped without advancing iRow, so the next result
                            // moves up into its row.
                            if (item == null)
                                continue;
                            // With results [A, null, B], A goes to row 3 and B to row 4, each
                            // spanning columns 27–33: sequence number, set point, ascending and
                            // descending averages, then the maximum reading, hysteresis and
                            // stability errors.
                            results.Add(new NPOIValue(InfoSheetName, 3 + iRow, 27, item.CalibrationPoint.SequenceNumber));
                            results.Add(new NPOIValue(InfoSheetName, 3 + iRow, 28, item.CalibrationPoint.SetPoint));
                            results.Add(new NPOIValue(InfoSheetName, 3 + iRow, 29, item.AscAverageValueString));
                            results.Add(new NPOIValue(InfoSheetName, 3 + iRow, 30, item.DescAverageValueString));
                            results.Add(new NPOIValue(InfoSheetName, 3 + iRow, 31, item.MaxReadingErrorString));
                            results.Add(new NPOIValue(InfoSheetName, 3 + iRow, 32, item.MaxHysteresisErrorString));
                            results.Add(new NPOIValue(InfoSheetName, 3 + iRow, 33, item.MaxStabilityErrorString));
                            iRow++;
                        }
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Fills the test-item sheet with a fixed grid of cells. Column 1 holds appearance,
        /// insulation, zero shift and stability. Column 3 holds static-pressure zero, reading error
        /// and hysteresis. Column 7 holds percent forms, and columns 4 and 10–14 hold the raw
        /// readings.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            // Unlike the info sheet, this starts empty rather than from a base list, so a failed
            // cast returns no cells.
            List<NPOIValue> results = new List<NPOIValue>();

            JJG875_2005_TestData testData = testDataBase as JJG875_2005_TestData;
            if (testData != null)
            {
                results.Add(new NPOIValue(sheetName, 2, 1, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheckWithCode)));
                results.Add(new NPOIValue(sheetName, 4, 1, GetCalItemSettingTxt(testData.TestItemOfInsulationResistanceWithCode)));
                results.Add(new NPOIValue(sheetName, 5, 1, testData.InsulationResistanceValue));
                // Several values are written twice, once as the raw string and once passed through
                // ConvertToStringWithoutUnit. For example, the zero-shift maximum error goes to
                // (8,1) as-is and to (6,1) converted, so the template can use either form.
                results.Add(new NPOIValue(sheetName, 6, 1, ConvertToStringWithoutUnit(testData.MaxZeroShiftValueErrorStr)));
                results.Add(new NPOIValue(sheetName, 7, 1, GetCalItemSettingTxt(testData.TestItemOfZeroShiftWithCode)));
                results.Add(new NPOIValue(sheetName, 8, 1, testData.MaxZeroShiftValueErrorStr));
                results.Add(new NPOIValue(sheetName, 9, 1, testData.ToleranceOfZeroShiftValueStr));
                results.Add(new NPOIValue(sheetName, 10, 1, ConvertToStringWithoutUnit(testData.ToleranceOfZeroShiftValueStr)));
                results.Add(new NPOIValue(sheetName, 11, 1, GetCalItemSettingTxt(testData.TestItemOfStabilityWithCode)));
                results.Add(new NPOIValue(sheetName, 12, 1, testData.MaxStabilityValueErrorStr));
                results.Add(new NPOIValue(sheetName, 13, 1, testData.ToleranceOfStabilityStr));
                results.Add(new NPOIValue(sheetName, 14, 1, ConvertToStringWithoutUnit(testData.MaxStabilityValueErrorStr)));
                results.Add(new NPOIValue(sheetName, 15, 1, ConvertToStringWithoutUnit(testData.ToleranceOfStabilityStr)));
                // Column 3 starts with the static-pressure zero block in rows 2–5, with its
                // converted forms at rows 16–17 below the reading-error and hysteresis blocks.
                results.Add(new NPOIValue(sheetName, 2, 3, GetCalItemSettingTxt(testData.TestItemOfStaticPressureZeroWithCode)));
                results.Add(new NPOIValue(sheetName, 3, 3, testData.StaticPressure));
                results.Add(new NPOIValue(sheetName, 4, 3, testData.MaxStaticPressureZeroErrorStr));
                results.Add(new NPOIValue(sheetName, 5, 3, testData.ToleranceOfStaticPressureZeroStr));
                results.Add(new NPOIValue(sheetName, 6, 3, ConvertToStringWithoutUnit(testData.MaxReadingErrorStr)));
                results.Add(new NPOIValue(sheetName, 7, 3, GetCalItemSettingTxt(testData.TestItemOfReadingErrorWithCode)));
                results.Add(new NPOIValue(sheetName, 8, 3, testData.MaxReadingErrorStr));
                results.Add(new NPOIValue(sheetName, 9, 3, testData.ToleranceOfReadingStr));
                results.Add(new NPOIValue(sheetName, 10, 3, ConvertToStringWithoutUnit(testData.ToleranceOfReadingStr)));
                results.Add(new NPOIValue(sheetName, 11, 3, GetCalItemSettingTxt(testData.TestItemOfHysteresisErrorWithCode)));
                results.Add(new NPOIValue(sheetName, 12, 3, testData.MaxHysteresisErrorStr));
                results.Add(new NPOIValue(sheetName, 13, 3, testData.ToleranceOfHysteresisErrorStr));
                results.Add(new NPOIValue(sheetName, 14, 3, ConvertToStringWithoutUnit(testData.MaxHysteresisErrorStr)));
                results.Add(new NPOIValue(sheetName, 15, 3, ConvertToStringWithoutUnit(testData.ToleranceOfHysteresisErrorStr)));
                results.Add(new NPOIValue(sheetName, 16, 3, ConvertToStringWithoutUnit(testData.MaxStaticPressureZeroErrorStr)));
                results.Add(new NPOIValue(sheetName, 17, 3, ConvertToStringWithoutUnit(testData.ToleranceOfStaticPressureZeroStr)));

                // Column 7 holds pairs of percent strings, tolerance first and maximum error in
                // the next row, with one empty row between pairs: reading (2,3), hysteresis (5,6),
                // zero shift (8,9), static-pressure zero (11,12) and stability (14,15).
                results.Add(new NPOIValue(sheetName, 2, 7, testData.ToleranceOfReadingPercentStr));
                results.Add(new NPOIValue(sheetName, 3, 7, testData.MaxReadingErrorPercentStr));
                results.Add(new NPOIValue(sheetName, 5, 7, testData.ToleranceOfHysteresisErrorPercentStr));
                results.Add(new NPOIValue(sheetName, 6, 7, testData.MaxHysteresisErrorPercentStr));
                results.Add(new NPOIValue(sheetName, 8, 7, testData.ToleranceOfZeroShiftValuePercentStr));
                results.Add(new NPOIValue(sheetName, 9, 7, testData.MaxZeroShiftValueErrorPercentStr));
                results.Add(new NPOIValue(sheetName, 11, 7, testData.ToleranceOfStaticPressureZeroPercentStr));
                results.Add(new NPOIValue(sheetName, 12, 7, testData.MaxStaticPressureZeroErrorPercentStr));
                results.Add(new NPOIValue(sheetName, 14, 7, testData.ToleranceOfStabilityPercentStr));
                results.Add(new NPOIValue(sheetName, 15, 7, testData.MaxStabilityValueErrorPercentStr));

                // The not-passed text sits alone in column 4.
                results.Add(new NPOIValue(sheetName, 2, 4, testData.NoPassContent));
                // Row 2, columns 10–14 take the five zero-shift readings in order.
                results.Add(new NPOIValue(sheetName, 2, 10, testData.FirstZeroShiftValue));
                results.Add(new NPOIValue(sheetName, 2, 11, testData.SecondZeroShiftValue));
                results.Add(new NPOIValue(sheetName, 2, 12, testData.ThirdZeroShiftValue));
                results.Add(new NPOIValue(sheetName, 2, 13, testData.FourthZeroShiftValue));
                results.Add(new NPOIValue(sheetName, 2, 14, testData.FifthZeroShiftValue));
                // Row 8, columns 10–12 take the three static-pressure zero readings in order.
                results.Add(new NPOIValue(sheetName, 8, 10, testData.FirstStaticPressureZeroValue));
                results.Add(new NPOIValue(sheetName, 8, 11, testData.SecondStaticPressureZeroValue));
                results.Add(new NPOIValue(sheetName, 8, 12, testData.ThirdStaticPressureZeroValue));
            }

            return results;
        }

        /// <summary>
        /// Lays out the calibration-data sheet in three parts: pressure readings per point and
        /// cycle in columns 1–12 and 19–21, stability readings in columns 13–18 of the same row
        /// scheme, and the final-result table from row 130.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> results = new List<NPOIValue>();

            JJG875_2005_TestData testData = testDataBase as JJG875_2005_TestData;
            if (testData != null)
            {
                #region 压力数据Grid

                {
                    // Profile and Profile.Cycles are read for every non-null entry, so Profile
                    // must be set and Cycles must be nonzero; integer division or remainder by
                    // zero throws DivideByZeroException.
                    if (testData.PressureData != null && testData.PressureData.Count > 0)
                    {
                        for (int index = 0; index < testData.PressureData.Count; index++)
                        {
                            var setPointData = testData.PressureData[index];
                            if (setPointData == null)
                                continue;

                            // PressureData is read as point-major with cycles interleaved: index /
                            // Cycles picks the point row inside a block, and index % Cycles times
                            // 35 picks the cycle block. With Cycles = 3, indexes 0, 1, 2 map to
                            // rows 24, 59, 94 and index 3 maps to row 25.
                            var  iRow = FIRSTLINE + (index /  testData.Profile.Cycles ) + index  %  testData.Profile.Cycles * INTERVALSROWNUMBER;

                            // An entry whose CycleNumber is above 3 is moved one more 35-row block
                            // down. With Cycles = 4, index 3 computes 24 + 0 + 105 = 129, and if
                            // its CycleNumber is above 3 it becomes 164, past the final-result
                            // rows that start at 130.
                            if (setPointData?.CycleNumber > 3 )
                            {
                                iRow += INTERVALSROWNUMBER;
                            }

                            // Columns 1–12 hold the point, the references, the unit values, the
                            // reading-error tolerance and errors with their judgement, and the
                            // hysteresis tolerance and error. Columns 13–18 are left for the
                            // stability loop.
                            results.Add(new NPOIValue(sheetName, iRow, 1, setPointData.CalibrationPoint.SequenceNumber));//点位编号
                            results.Add(new NPOIValue(sheetName, iRow, 2, setPointData.CalibrationPoint.BindingSetPoint));//设定点
                            results.Add(new NPOIValue(sheetName, iRow, 3, setPointData.AscRefValueString));//标准压力（上行）
                            results.Add(new NPOIValue(sheetName, iRow, 4, setPointData.DescRefValueString));//标准压力（下行）
                            results.Add(new NPOIValue(sheetName, iRow, 5, setPointData.AscUUTValueString));//被校值（上行）
                            results.Add(new NPOIValue(sheetName, iRow, 6, setPointData.DescUUTValueString));//被校值（下行）
                            results.Add(new NPOIValue(sheetName, iRow, 7, setPointData.ToleranceOfReadingString));//相应的最大允许误差
                            results.Add(new NPOIValue(sheetName, iRow, 8, setPointData.AscReadingErrorString));//输出误差（上行）
                            results.Add(new NPOIValue(sheetName, iRow, 9, setPointData.DescReadingErrorString));//输出误差（下行）
                            results.Add(new NPOIValue(sheetName, iRow, 10, setPointData.ReadingErrorString));//判定值
                            results.Add(new NPOIValue(sheetName, iRow, 11, setPointData.ToleranceOfHysteresisError));//相应的最大允许误差
                            results.Add(new NPOIValue(sheetName, iRow, 12, setPointData.HysteresisErrorString));//迟滞误差
                            // Columns 19–21 take the ascending and descending correction values
                            // and the altitude correction for the same row.
                            results.Add(new NPOIValue(sheetName, iRow, 19, setPointData.AscUUTCorrectionValueString));
                            results.Add(new NPOIValue(sheetName, iRow, 20, setPointData.DescUUTCorrectionValueString));
                            results.Add(new NPOIValue(sheetName, iRow, 21, setPointData.AltitudeCorrectionString));

                        }
                    }
                    // Stability rows are written only when the stability check is enabled and data
                    // exists. Otherwise columns 13–18 keep whatever the template holds.
                    if (testData.IsCheckStability && testData.StabilitySetPointDataList != null && testData.StabilitySetPointDataList.Count > 0)
                    {
                        for (int index = 0; index < testData.StabilitySetPointDataList.Count; index++)
                        {
                            var stabilitySetPointData = testData.StabilitySetPointDataList[index];
                            if (stabilitySetPointData == null)
                                continue;

                            // Same row formula as the pressure loop but without the CycleNumber
                            // shift, so a stability entry shares its row with the pressure entry
                            // of equal index only when that entry's CycleNumber is 3 or below.
                            var iRow = FIRSTLINE + (index / testData.Profile.Cycles) + index % testData.Profile.Cycles * INTERVALSROWNUMBER;

                            // The stability values are taken at the last time moment of the
                            // reading.
                            results.Add(new NPOIValue(sheetName, iRow, 13, stabilitySetPointData.AscUUTValueLastTimeString));//被校值（上行，最后时刻）
                            results.Add(new NPOIValue(sheetName, iRow, 14, stabilitySetPointData.DescUUTValueLastTimeString));//被校值（下行，最后时刻）
                            results.Add(new NPOIValue(sheetName, iRow, 15, stabilitySetPointData.ToleranceOfStabilityError));//稳定性允差
                            results.Add(new NPOIValue(sheetName, iRow, 16, stabilitySetPointData.AscReadingErrorLastTimeString));//输出误差（上行，最后时刻）
                            results.Add(new NPOIValue(sheetName, iRow, 17, stabilitySetPointData.DescReadingErrorLastTimeString));//输出误差（下行，最后时刻）
                            results.Add(new NPOIValue(sheetName, iRow, 18, stabilitySetPointData.ReadingErrorLastTimeString));//判定值
                        }
                    }
                    // The final-result table is independent of the pressure and stability guards;
                    // it needs only a non-empty PressureDataFinalResult.
                    if (testData.PressureDataFinalResult != null && testData.PressureDataFinalResult.Count > 0)
                    {
                        // Rows count up from 130 in order of the list.
                        int iRow = FINALRESULTROWNUMBER;
                        for (int i = 0; i < testData.PressureDataFinalResult.Count; i++)
                        {
                            var item = testData.PressureDataFinalResult[i];
                            // As on the info sheet, a null result is skipped without advancing
                            // iRow, so the table has no blank rows.
                            if (item == null)
                                continue;
                            results.Add(new NPOIValue(sheetName, iRow, 1, item.CalibrationPoint.SequenceNumber));//点位编号
                            results.Add(new NPOIValue(sheetName, iRow, 2, item.CalibrationPoint.BindingSetPoint));//设定点
                            results.Add(new NPOIValue(sheetName, iRow, 3, item.AscAverageValueString));//平均被校值（上行）
                            results.Add(new NPOIValue(sheetName, iRow, 4, item.DescAverageValueString));//平均被校值（下行）
                            results.Add(new NPOIValue(sheetName, iRow, 5, item.MaxReadingErrorString));//示值误差最大值
                            results.Add(new NPOIValue(sheetName, iRow, 6, item.MaxHysteresisErrorString));//迟滞最大值
                            results.Add(new NPOIValue(sheetName, iRow, 7, item.MaxStabilityErrorString));//稳定性示值误差最大值
                            // Columns 8–10 take the pass flags for the reading-error, hysteresis
                            // and stability maxima, matching the values in columns 5–7 of the same
                            // row.
                            results.Add(new NPOIValue(sheetName, iRow, 8, item.IsReadingErrorPass));//示值误差最大值符合
                            results.Add(new NPOIValue(sheetName, iRow, 9, item.IsHysteresisErrorPass));//迟滞最大值符合
                            results.Add(new NPOIValue(sheetName, iRow, 10, item.IsStabilityErrorPass));//稳定性符合
                            results.Add(new NPOIValue(sheetName, iRow, 11, item.AverageValueOfAscDescAverageString));//上下行平均值的平均值
                            results.Add(new NPOIValue(sheetName, iRow, 12, item.AscUUTValueAtMaxErrorString));//示值误差绝对值的最大值被校值（上行）
                            results.Add(new NPOIValue(sheetName, iRow, 13, item.DescUUTValueAtMaxErrorString));//示值误差绝对值的最大值被校值（下行）
                            results.Add(new NPOIValue(sheetName, iRow, 14, item.UUTValueAtMaxErrorString));//示值误差绝对值的最大值被校值
                            // Columns 18–21 are written only when an expanded uncertainty value
                            // exists. Otherwise those cells keep the template content while the
                            // rest of the row is still filled.
                            if (item.Uncertainty?.Uncertainty != null)
                            {
                                // The standard uncertainty is the expanded value divided by the
                                // coverage factor: an expanded uncertainty of 0.06 with K = 2
                                // gives 0.03 in column 18, 2 in column 19 and 0.06 in column 20.
                                results.Add(new NPOIValue(sheetName, iRow, 18, item.Uncertainty.Uncertainty.Value / item.Uncertainty.K)); //标准不确定度
                                results.Add(new NPOIValue(sheetName, iRow, 19, item.Uncertainty.K)); //k值
                                results.Add(new NPOIValue(sheetName, iRow, 20, item.Uncertainty.Uncertainty.Value));//扩展不确定度
                                results.Add(new NPOIValue(sheetName, iRow, 21, item.Uncertainty.EUncertaintyString));//扩展不确定度表示式
                            }
                            // Advances only after a row was actually written, since the null case
                            // leaves the loop iteration earlier.
                            iRow++;
                        }

                    }
                }




                #endregion
            }

            return results;
        }


    }
}
