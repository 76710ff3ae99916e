/*
 * Maps one pressure-gauge calibration, whose test data is a JJG193_2007_TestData, onto fixed cells
 * of an Excel certificate or record template, as NPOIValue entries of sheet, row, column and
 * value. The info sheet receives summary results, item notes and a per-point table. The record
 * sheet receives per-cycle readings, a second block of "Black" readings and a final-result table.
 * Row positions come from the profile's cycle count and the constants at the top of the class.
 * GetRemainingTemplateSheetNames picks the template sheet that is kept from the gauge sub-type,
 * export type, pass status, data type and cycle count, and falls back to the base for any other
 * case.
 */
using System.Collections.Generic;

using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Common;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Both info overrides start from the base list and append to it. The two GetData overrides
    /// build fresh lists and never call the base, so their cells come only from this class.
    /// </summary>
    public class JJG193_2017_ExportData : PressureExportDataBase
    {
        /// <summary>
        /// Record-sheet row of the first set point in the first cycle block; later points go one
        /// row further down within the block.
        /// </summary>
        private const int FIRSTLINE = 24;
        /// <summary>
        /// Start row of the second group of cycle blocks, which holds the values whose names carry
        /// "Black". It uses the same layout formula as FIRSTLINE.
        /// </summary>
        private const int BLACKFIRSTLINE = 128;
        /// <summary>
        /// Row distance between consecutive cycle blocks. Cycle block k starts k * 35 rows below
        /// the group's first line.
        /// </summary>
        private const int INTERVALSROWNUMBER = 35;
        /// <summary>
        /// First row of the final-result table; each non-null SetPointResult entry takes the next
        /// row.
        /// </summary>
        private const int FINALRESULTROWNUMBER = 234;

        /// <summary>
        /// These are localization keys, not literal sheet names. They are turned into real names by
        /// ConvertLanguageResourceToSheetName and appended to AllSheetNames.
        /// </summary>
        private const string SHEETNAME_SELVENO_CERTIFICATE_DOUBLEPIPE = "LANG_TEMPLATES_SHEETNAME_SELVENO_CERTIFICATE_DOUBLEPIPE";
        private const string SHEETNAME_SELVENO_NOTICE_DOUBLEPIPE = "LANG_TEMPLATES_SHEETNAME_SELVENO_NOTICE_DOUBLEPIPE";
        private const string SHEETNAME_SELVENO_CERTIFICATE_DOUBLEPIPE_BLANK= "LANG_TEMPLATES_SHEETNAME_SELVENO_CERTIFICATE_DOUBLEPIPE_BLANK";
        private const string SHEETNAME_SELVENO_NOTICE_DOUBLEPIPE_BLANK = "LANG_TEMPLATES_SHEETNAME_SELVENO_NOTICE_DOUBLEPIPE_BLANK";
        private const string SHEETNAME_SELVENO_RECORD_DOUBLEPIPE = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_DOUBLEPIPE";
        private const string SHEETNAME_SELVENO_RECORD_DOUBLEPIPE_ONE = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_DOUBLEPIPE_ONE";
        private const string SHEETNAME_SELVENO_RECORD_DOUBLEPIPE_TWO = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_DOUBLEPIPE_TWO";
        private const string SHEETNAME_SELVENO_RECORD_DOUBLEPIPE_THREE = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_DOUBLEPIPE_THREE";
        private const string SHEETNAME_SELVENO_RECORD_DOUBLEPIPE_X = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_DOUBLEPIPE_X";
        private const string SHEETNAME_SELVENO_RECORD_AFAL_DOUBLEPIPE = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_AFAL_DOUBLEPIPE";
        private const string SHEETNAME_SELVENO_RECORD_AFAL_DOUBLEPIPE_ONE = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_AFAL_DOUBLEPIPE_ONE";
        private const string SHEETNAME_SELVENO_RECORD_AFAL_DOUBLEPIPE_TWO = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_AFAL_DOUBLEPIPE_TWO";
        private const string SHEETNAME_SELVENO_RECORD_AFAL_DOUBLEPIPE_THREE = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_AFAL_DOUBLEPIPE_THREE";

        /// <summary>
        /// Appends the test-item verdicts, tolerance and maximum-error strings, item notes and a
        /// compact per-point reading table to the info sheet. If TestData is not a
        /// JJG193_2007_TestData, only the base cells are returned.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> listReturn = base.GetInfo_CalibrationResultInfo();
            JJG193_2007_TestData jjgTestData = TestData as JJG193_2007_TestData;
            if (jjgTestData != null)
            {
                // This writes back into the shared test data. Once filled, the message stays set
                // for later exports and for any other reader of TestData.
                if (string.IsNullOrEmpty(jjgTestData.ReadingErrorResultMessage))
                    jjgTestData.ReadingErrorResultMessage = jjgTestData.TestItemOfReadingError.ToString();
                // Column 20 holds the result text for each row. The rows are fixed template
                // positions, so the order of the Add calls doesn't matter, but changing a row
                // number moves the value in every exported workbook.
                listReturn.Add(new NPOIValue(InfoSheetName, 7, 20, GetCalItemSettingTxt(jjgTestData.TestItemOfAppearanceCheckWithCode)));
                listReturn.Add(new NPOIValue(InfoSheetName, 19, 20, GetCalItemSettingTxt(jjgTestData.TestItemOfIndicatorSmothnessWithCode)));
                listReturn.Add(new NPOIValue(InfoSheetName, 21, 20, GetCalItemSettingTxt(jjgTestData.TestItemOfDoublePipeConnectivityWithCode)));
                listReturn.Add(new NPOIValue(InfoSheetName, 23, 20, GetCalItemSettingTxt(jjgTestData.TestItemOfVibrationDurabilityWithCode)));
                listReturn.Add(new NPOIValue(InfoSheetName, 11, 20, GetCalItemSettingTxt(jjgTestData.TestItemOfIsPassZeroErrorWithCode)));
                listReturn.Add(new NPOIValue(InfoSheetName, 15, 20, jjgTestData.ReadingErrorResultMessage));
                listReturn.Add(new NPOIValue(InfoSheetName, 16, 20, jjgTestData.ToleranceOfReadingStr));
                listReturn.Add(new NPOIValue(InfoSheetName, 17, 20, jjgTestData.MaxReadingErrorStr));
                listReturn.Add(new NPOIValue(InfoSheetName, 26, 20, jjgTestData.ToleranceOfReadingCommonStr));
                listReturn.Add(new NPOIValue(InfoSheetName, 27, 20, jjgTestData.MaxReadingErrorCommonStr));
                listReturn.Add(new NPOIValue(InfoSheetName, 28, 20, GetCalItemSettingTxt(jjgTestData.TestResultWithCode)));

                // Column 21 holds the note beside each verdict on the same rows. These lines
                // dereference the WithCode items directly, so each must be non-null when the test
                // data is of this type.
                listReturn.Add(new NPOIValue(InfoSheetName, 7, 21, jjgTestData.TestItemOfAppearanceCheckWithCode.Note));
                listReturn.Add(new NPOIValue(InfoSheetName, 19, 21, jjgTestData.TestItemOfIndicatorSmothnessWithCode.Note));
                listReturn.Add(new NPOIValue(InfoSheetName, 21, 21, jjgTestData.TestItemOfDoublePipeConnectivityWithCode.Note));
                listReturn.Add(new NPOIValue(InfoSheetName, 23, 21, jjgTestData.TestItemOfVibrationDurabilityWithCode.Note));
                listReturn.Add(new NPOIValue(InfoSheetName, 11, 21, jjgTestData.TestItemOfIsPassZeroErrorWithCode.Note));

                // j counts only the non-null set points, so null entries leave no gap. The third
                // non-null point lands on row 5, whatever its index in PressureData.
                var j = 0;
                if (jjgTestData.PressureData != null && jjgTestData.PressureData.Count > 0)
                {
                    foreach (var setPoint in jjgTestData.PressureData)
                    {
                        if (setPoint == null)
                        {
                            continue;
                        }

                        // Columns 27 to 32 hold sequence number, set point, then ascending and
                        // descending reference and tapped readings.
                        listReturn.Add(new NPOIValue(InfoSheetName, 3 + j, 27, setPoint.CalibrationPoint.SequenceNumber));
                        listReturn.Add(new NPOIValue(InfoSheetName, 3 + j, 28, setPoint.CalibrationPoint.SetPoint));
                        listReturn.Add(new NPOIValue(InfoSheetName, 3 + j, 29, setPoint.AscRefValueString));
                        listReturn.Add(new NPOIValue(InfoSheetName, 3 + j, 30, setPoint.DescRefValueString));
                        listReturn.Add(new NPOIValue(InfoSheetName, 3 + j, 31, setPoint.AscTappedValueString));
                        listReturn.Add(new NPOIValue(InfoSheetName, 3 + j, 32, setPoint.DescTappedValueString));
                        j++;
                    }
                }
            }
            return listReturn;
        }

        /// <summary>
        /// Fills the record sheet's summary block. Each error kind gets one column: 1 for reading
        /// error, 3 for hysteresis, 5 for tapped changes and 12 for two-pointer reading. Within a
        /// column, the rows follow one repeated pattern.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> listReturn = new List<NPOIValue>();
            JJG193_2007_TestData jjgTestData = testDataBase as JJG193_2007_TestData;
            if (jjgTestData != null)
            {
                // Pattern for each error column: rows 2/3 and 5/6 take the "0" and "90" tolerance
                // and maximum, and rows 8/9 the common pair. Rows 10 to 17 carry the string forms,
                // each also stripped of its unit through ConvertToStringWithoutUnit so the
                // template can use the plain number.
                listReturn.Add(new NPOIValue(sheetName, 2, 1, jjgTestData.ToleranceOfReading0));
                listReturn.Add(new NPOIValue(sheetName, 3, 1, jjgTestData.MaxReadingError0Str));
                listReturn.Add(new NPOIValue(sheetName, 5, 1, jjgTestData.ToleranceOfReading90));
                listReturn.Add(new NPOIValue(sheetName, 6, 1, jjgTestData.MaxReadingError90Str));
                listReturn.Add(new NPOIValue(sheetName, 8, 1, jjgTestData.ToleranceOfReadingCommon));
                listReturn.Add(new NPOIValue(sheetName, 9, 1, jjgTestData.MaxReadingErrorCommonWithoutUnitStr));
                listReturn.Add(new NPOIValue(sheetName, 10, 1, ConvertToStringWithoutUnit(jjgTestData.ToleranceOfReadingStr)));
                listReturn.Add(new NPOIValue(sheetName, 11, 1, jjgTestData.ToleranceOfReadingStr));
                listReturn.Add(new NPOIValue(sheetName, 12, 1, jjgTestData.MaxReadingErrorStr));
                listReturn.Add(new NPOIValue(sheetName, 13, 1, ConvertToStringWithoutUnit(jjgTestData.MaxReadingErrorStr)));
                listReturn.Add(new NPOIValue(sheetName, 14, 1, jjgTestData.ToleranceOfReadingCommonStr));
                listReturn.Add(new NPOIValue(sheetName, 15, 1, jjgTestData.MaxReadingErrorCommonStr));
                listReturn.Add(new NPOIValue(sheetName, 16, 1, ConvertToStringWithoutUnit(jjgTestData.ToleranceOfReadingCommonStr)));
                listReturn.Add(new NPOIValue(sheetName, 17, 1, ConvertToStringWithoutUnit(jjgTestData.MaxReadingErrorCommonStr)));

                // Hysteresis error, same row pattern as the reading-error column.
                listReturn.Add(new NPOIValue(sheetName, 2, 3, jjgTestData.ToleranceOfHysteresisError0));
                listReturn.Add(new NPOIValue(sheetName, 3, 3, jjgTestData.MaxHysteresisError0Str));
                listReturn.Add(new NPOIValue(sheetName, 5, 3, jjgTestData.ToleranceOfHysteresisError90));
                listReturn.Add(new NPOIValue(sheetName, 6, 3, jjgTestData.MaxHysteresisError90Str));
                listReturn.Add(new NPOIValue(sheetName, 8, 3, jjgTestData.ToleranceOfHysteresisErrorCommon));
                listReturn.Add(new NPOIValue(sheetName, 9, 3, jjgTestData.MaxHysteresisErrorCommonWithoutUnitStr));
                listReturn.Add(new NPOIValue(sheetName, 10, 3, ConvertToStringWithoutUnit(jjgTestData.ToleranceOfHysteresisErrorStr)));
                listReturn.Add(new NPOIValue(sheetName, 11, 3, jjgTestData.ToleranceOfHysteresisErrorStr));
                listReturn.Add(new NPOIValue(sheetName, 12, 3, jjgTestData.MaxHysteresisErrorStr));
                listReturn.Add(new NPOIValue(sheetName, 13, 3, ConvertToStringWithoutUnit(jjgTestData.MaxHysteresisErrorStr)));
                listReturn.Add(new NPOIValue(sheetName, 14, 3, jjgTestData.ToleranceOfHysteresisErrorCommonStr));
                listReturn.Add(new NPOIValue(sheetName, 15, 3, jjgTestData.MaxHysteresisErrorCommonStr));
                listReturn.Add(new NPOIValue(sheetName, 16, 3, ConvertToStringWithoutUnit(jjgTestData.ToleranceOfHysteresisErrorCommonStr)));
                listReturn.Add(new NPOIValue(sheetName, 17, 3, ConvertToStringWithoutUnit(jjgTestData.MaxHysteresisErrorCommonStr)));

                // Tapped changes, same row pattern again.
                listReturn.Add(new NPOIValue(sheetName, 2, 5, jjgTestData.ToleranceOfTappedChanges0));
                listReturn.Add(new NPOIValue(sheetName, 3, 5, jjgTestData.MaxTappedChanges0Str));
                listReturn.Add(new NPOIValue(sheetName, 5, 5, jjgTestData.ToleranceOfTappedChanges90));
                listReturn.Add(new NPOIValue(sheetName, 6, 5, jjgTestData.MaxTappedChanges90Str));
                listReturn.Add(new NPOIValue(sheetName, 8, 5, jjgTestData.ToleranceOfTappedChangesCommon));
                listReturn.Add(new NPOIValue(sheetName, 9, 5, jjgTestData.MaxTappedChangesCommonWithoutUnitStr));
                listReturn.Add(new NPOIValue(sheetName, 10, 5, ConvertToStringWithoutUnit(jjgTestData.ToleranceOfTappedChangesStr)));
                listReturn.Add(new NPOIValue(sheetName, 11, 5, jjgTestData.ToleranceOfTappedChangesStr));
                listReturn.Add(new NPOIValue(sheetName, 12, 5, jjgTestData.MaxTappedChangesStr));
                listReturn.Add(new NPOIValue(sheetName, 13, 5, ConvertToStringWithoutUnit(jjgTestData.MaxTappedChangesStr)));
                listReturn.Add(new NPOIValue(sheetName, 14, 5, jjgTestData.ToleranceOfTappedChangesCommonStr));
                listReturn.Add(new NPOIValue(sheetName, 15, 5, jjgTestData.MaxTappedChangesCommonStr));
                listReturn.Add(new NPOIValue(sheetName, 16, 5, ConvertToStringWithoutUnit(jjgTestData.ToleranceOfTappedChangesCommonStr)));
                listReturn.Add(new NPOIValue(sheetName, 17, 5, ConvertToStringWithoutUnit(jjgTestData.MaxTappedChangesCommonStr)));

                // Column 7 holds the verdict text of each test item on even rows, and the overall
                // result on row 17.
                listReturn.Add(new NPOIValue(sheetName, 2, 7, GetCalItemSettingTxt(jjgTestData.TestItemOfAppearanceCheckWithCode)));
                listReturn.Add(new NPOIValue(sheetName, 4, 7, GetCalItemSettingTxt(jjgTestData.TestItemOfIndicatorSmothnessWithCode)));
                listReturn.Add(new NPOIValue(sheetName, 6, 7, GetCalItemSettingTxt(jjgTestData.TestItemOfIsPassZeroErrorWithCode)));
                listReturn.Add(new NPOIValue(sheetName, 8, 7, GetCalItemSettingTxt(jjgTestData.TestItemOfReadingErrorWithCode)));
                listReturn.Add(new NPOIValue(sheetName, 10, 7, GetCalItemSettingTxt(jjgTestData.TestItemOfHysteresisErrorWithCode)));
                listReturn.Add(new NPOIValue(sheetName, 12, 7, GetCalItemSettingTxt(jjgTestData.TestItemOfTappedChangesWithCode)));
                listReturn.Add(new NPOIValue(sheetName, 14, 7, GetCalItemSettingTxt(jjgTestData.TestItemOfOtherCheckWithCode)));
                listReturn.Add(new NPOIValue(sheetName, 17, 7, GetCalItemSettingTxt(jjgTestData.TestResultWithCode)));
                // Free text explaining a failed result, next to the verdict column.
                listReturn.Add(new NPOIValue(sheetName, 2, 8, jjgTestData.NoPassContent));

                // Two-pointer reading error, same row pattern as the other error columns.
                listReturn.Add(new NPOIValue(sheetName, 2, 12, jjgTestData.ToleranceOfTwoPointerReading0));
                listReturn.Add(new NPOIValue(sheetName, 3, 12, jjgTestData.MaxTwoPointerReadingError0Str));
                listReturn.Add(new NPOIValue(sheetName, 5, 12, jjgTestData.ToleranceOfTwoPointerReading90));
                listReturn.Add(new NPOIValue(sheetName, 6, 12, jjgTestData.MaxTwoPointerReadingError90Str));
                listReturn.Add(new NPOIValue(sheetName, 8, 12, jjgTestData.ToleranceOfTwoPointerReadingCommon));
                listReturn.Add(new NPOIValue(sheetName, 9, 12, jjgTestData.MaxTwoPointerReadingErrorCommonWithoutUnitStr));
                listReturn.Add(new NPOIValue(sheetName, 10, 12, ConvertToStringWithoutUnit(jjgTestData.ToleranceOfTwoPointerReadingStr)));
                listReturn.Add(new NPOIValue(sheetName, 11, 12, jjgTestData.ToleranceOfTwoPointerReadingStr));
                listReturn.Add(new NPOIValue(sheetName, 12, 12, jjgTestData.MaxTwoPointerReadingErrorStr));
                listReturn.Add(new NPOIValue(sheetName, 13, 12, ConvertToStringWithoutUnit(jjgTestData.MaxTwoPointerReadingErrorStr)));
                listReturn.Add(new NPOIValue(sheetName, 14, 12, jjgTestData.ToleranceOfTwoPointerReadingCommonStr));
                listReturn.Add(new NPOIValue(sheetName, 15, 12, jjgTestData.MaxTwoPointerReadingErrorCommonStr));
                listReturn.Add(new NPOIValue(sheetName, 16, 12, ConvertToStringWithoutUnit(jjgTestData.ToleranceOfTwoPointerReadingCommonStr)));
                listReturn.Add(new NPOIValue(sheetName, 17, 12, ConvertToStringWithoutUnit(jjgTestData.MaxTwoPointerReadingErrorCommonStr)));
            }
            return listReturn;
        }

        /// <summary>
        /// Writes each raw set-point reading twice: once into the main cycle blocks and once into
        /// the "Black" blocks. It then writes one summary row per set point into the final-result
        /// table from FINALRESULTROWNUMBER down.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> listReturn = new List<NPOIValue>();
            JJG193_2007_TestData jjgTestData = testDataBase as JJG193_2007_TestData;
            if (jjgTestData != null)
            {
                // row is reused by all three tables below; each table recomputes it before use.
                int row;
                if (jjgTestData.PressureData != null && jjgTestData.PressureData.Count > 0)
                {
                    // i counts null entries too, unlike the j counter in
                    // GetInfo_CalibrationResultInfo. A null entry leaves its cells empty but still
                    // uses up its slot, so later points keep their positions.
                    for (int i = 0; i < jjgTestData.PressureData.Count; i++)
                    {
                        RoundTripLocomotivePressureGaugeSetPointData pressureData = jjgTestData.PressureData[i];
                        if (pressureData == null)
                        {
                            continue;
                        }

                        // Consecutive entries rotate through the cycle blocks, and every Cycles
                        // entries advance one row. With Cycles = 3: i = 0, 1, 2 give rows 24, 59,
                        // 94, and i = 3, 4 give 25, 60. Profile must be non-null and
                        // Profile.Cycles non-zero, or the integer division throws.
                        row = FIRSTLINE + i / jjgTestData.Profile.Cycles + i % jjgTestData.Profile.Cycles * INTERVALSROWNUMBER;
                        // Entries whose CycleNumber exceeds 3 are moved a fixed 140 rows further
                        // down. With Cycles = 5, the entry at i = 3 would go from row 129 to row
                        // 269 if its CycleNumber is above 3.
                        if (pressureData?.CycleNumber > 3)
                        {
                            row += 140;
                        }
                        // Columns 1 to 17 take sequence number, bound set point, reference
                        // readings, untapped and tapped readings, tapped change, and the reading
                        // and hysteresis tolerances and errors. Columns 10, 11, 13, 15 and 18 to
                        // 20 are left to the template.
                        listReturn.Add(new NPOIValue(sheetName, row, 1, pressureData.SequenceNumber));
                        listReturn.Add(new NPOIValue(sheetName, row, 2, pressureData.CalibrationPoint.BindingSetPoint));
                        listReturn.Add(new NPOIValue(sheetName, row, 3, pressureData.AscRefValueString));
                        listReturn.Add(new NPOIValue(sheetName, row, 4, pressureData.DescRefValueString));
                        listReturn.Add(new NPOIValue(sheetName, row, 5, pressureData.AscNotTappedValueString));
                        listReturn.Add(new NPOIValue(sheetName, row, 6, pressureData.DescNotTappedValueString));
                        listReturn.Add(new NPOIValue(sheetName, row, 7, pressureData.AscTappedValueString));
                        listReturn.Add(new NPOIValue(sheetName, row, 8, pressureData.DescTappedValueString));
                        listReturn.Add(new NPOIValue(sheetName, row, 9, pressureData.TappedChangesString));
                        listReturn.Add(new NPOIValue(sheetName, row, 12, pressureData.ToleranceOfReadingString));
                        listReturn.Add(new NPOIValue(sheetName, row, 14, pressureData.ReadingErrorString));
                        listReturn.Add(new NPOIValue(sheetName, row, 16, pressureData.ToleranceOfHysteresisError));
                        listReturn.Add(new NPOIValue(sheetName, row, 17, pressureData.HysteresisErrorString));

                        // Columns 21 to 25 take the four correction values and the altitude
                        // correction on the same row.
                        listReturn.Add(new NPOIValue(sheetName, row, 21, pressureData.AscNotTappedCorrectionValueString));
                        listReturn.Add(new NPOIValue(sheetName, row, 22, pressureData.DescNotTappedCorrectionValueString));
                        listReturn.Add(new NPOIValue(sheetName, row, 23, pressureData.AscTappedCorrectionValueString));
                        listReturn.Add(new NPOIValue(sheetName, row, 24, pressureData.DescTappedCorrectionValueString));
                        listReturn.Add(new NPOIValue(sheetName, row, 25, pressureData.AltitudeCorrectionString));

                        // Same rotation as the main blocks, offset to start at row 128. With
                        // Cycles = 3, i = 1 goes to row 163.
                        row = BLACKFIRSTLINE + i / jjgTestData.Profile.Cycles + i % jjgTestData.Profile.Cycles * INTERVALSROWNUMBER;
                        if (pressureData?.CycleNumber > 3)
                        {
                            // Here the shift scales with the cycle count instead of the fixed 140
                            // used above. With Cycles = 5, the entry at i = 4 moves from row 268
                            // by 35 * 3 = 105 to row 373.
                            row += INTERVALSROWNUMBER * (jjgTestData.Profile.Cycles - 2);
                        }
                        // The Black blocks take only readings and derived errors in columns 5 to
                        // 9, 14, 17, 19 and 21 to 24. Sequence numbers and set points are written
                        // only in the main blocks.
                        listReturn.Add(new NPOIValue(sheetName, row, 5, pressureData.AscNotTappedBlackValueString));
                        listReturn.Add(new NPOIValue(sheetName, row, 6, pressureData.DescNotTappedBlackValueString));
                        listReturn.Add(new NPOIValue(sheetName, row, 7, pressureData.AscTappedBlackValueString));
                        listReturn.Add(new NPOIValue(sheetName, row, 8, pressureData.DescTappedBlackValueString));
                        listReturn.Add(new NPOIValue(sheetName, row, 9, pressureData.BlackTappedChangesString));
                        listReturn.Add(new NPOIValue(sheetName, row, 14, pressureData.BlackReadingErrorString));
                        listReturn.Add(new NPOIValue(sheetName, row, 17, pressureData.BlackHysteresisErrorString));
                        listReturn.Add(new NPOIValue(sheetName, row, 19, pressureData.TwoPointerIndicationErrorString));
                        listReturn.Add(new NPOIValue(sheetName, row, 21, pressureData.AscNotTappedBlackCorrectionValueString));
                        listReturn.Add(new NPOIValue(sheetName, row, 22, pressureData.DescNotTappedBlackCorrectionValueString));
                        listReturn.Add(new NPOIValue(sheetName, row, 23, pressureData.AscTappedBlackCorrectionValueString));
                        listReturn.Add(new NPOIValue(sheetName, row, 24, pressureData.DescTappedBlackCorrectionValueString));
                    }
                }

                // Runs independently of PressureData, so a record with results but no readings
                // still gets its final-result table.
                if (jjgTestData.SetPointResult != null && jjgTestData.SetPointResult.Count > 0)
                {
                    row = FINALRESULTROWNUMBER;
                    foreach (LocomotivePressureGaugeSetPointFinalResult finalResult in jjgTestData.SetPointResult)
                    {
                        if (finalResult == null)
                        {
                            continue;
                        }

                        // Columns 1 to 13 hold the main-reading summary: maximum errors, ascending
                        // and descending averages, their mean and difference, and the gauge values
                        // at the maximum error.
                        listReturn.Add(new NPOIValue(sheetName, row, 1, finalResult.CalibrationPoint.SequenceNumber));
                        listReturn.Add(new NPOIValue(sheetName, row, 2, finalResult.CalibrationPoint.BindingSetPoint));
                        listReturn.Add(new NPOIValue(sheetName, row, 3, finalResult.MaxReadingErrorString));
                        listReturn.Add(new NPOIValue(sheetName, row, 4, finalResult.MaxHysteresisErrorString));
                        listReturn.Add(new NPOIValue(sheetName, row, 5, finalResult.MaxTappingErrorString));
                        listReturn.Add(new NPOIValue(sheetName, row, 6, finalResult.MaxTwoPointerReadingErrorString));
                        listReturn.Add(new NPOIValue(sheetName, row, 7, finalResult.AscAverageValueString));
                        listReturn.Add(new NPOIValue(sheetName, row, 8, finalResult.DescAverageValueString));
                        listReturn.Add(new NPOIValue(sheetName, row, 9, finalResult.AverageValueOfAscDescAverageString));
                        listReturn.Add(new NPOIValue(sheetName, row, 10, finalResult.AscDescAverageDiffValueString));
                        listReturn.Add(new NPOIValue(sheetName, row, 11, finalResult.UUTValueAtMaxErrorString));
                        listReturn.Add(new NPOIValue(sheetName, row, 12, finalResult.AscUUTValueAtMaxErrorString));
                        listReturn.Add(new NPOIValue(sheetName, row, 13, finalResult.DescUUTValueAtMaxErrorString));

                        // Columns 14 to 20 repeat the average and maximum-error values for the
                        // Black readings.
                        listReturn.Add(new NPOIValue(sheetName, row, 14, finalResult.BlackAscAverageValueString));
                        listReturn.Add(new NPOIValue(sheetName, row, 15, finalResult.BlackDescAverageValueString));
                        listReturn.Add(new NPOIValue(sheetName, row, 16, finalResult.BlackAverageValueOfAscDescAverageString));
                        listReturn.Add(new NPOIValue(sheetName, row, 17, finalResult.BlackAscDescAverageDiffValueString));
                        listReturn.Add(new NPOIValue(sheetName, row, 18, finalResult.BlackUUTValueAtMaxErrorString));
                        listReturn.Add(new NPOIValue(sheetName, row, 19, finalResult.BlackAscUUTValueAtMaxErrorString));
                        listReturn.Add(new NPOIValue(sheetName, row, 20, finalResult.BlackDescUUTValueAtMaxErrorString));

                        // The uncertainty columns are filled only when both the uncertainty object
                        // and its inner value exist; otherwise columns 22 to 25 stay empty for
                        // that row.
                        if (finalResult.Uncertainty?.Uncertainty != null)
                        {
                            // Column 22 gets the value divided by the coverage factor K, column 23
                            // gets K, and column 24 gets the value itself. For example, 0.06 with
                            // K = 3 writes 0.02, 3 and 0.06.
                            listReturn.Add(new NPOIValue(sheetName, row, 22, finalResult.Uncertainty.Uncertainty.Value / finalResult.Uncertainty.K));
                            listReturn.Add(new NPOIValue(sheetName, row, 23, finalResult.Uncertainty.K));
                            listReturn.Add(new NPOIValue(sheetName, row, 24, finalResult.Uncertainty.Uncertainty.Value));
                            listReturn.Add(new NPOIValue(sheetName, row, 25, finalResult.Uncertainty.EUncertaintyString));
                        }

                        // Only reached for non-null results, so null entries don't leave blank
                        // rows in the final table.
                        row++;
                    }
                }
            }
            return listReturn;
        }

        /// <summary>
        /// Extends the base list with the 13 double-pipe sheet keys declared here. It adds to
        /// whatever list instance the base getter returns and hands that same list back.
        /// </summary>
        public override List<string> AllSheetNames
        {
            get
            {
                List<string> allSheetNames = base.AllSheetNames;
                allSheetNames.AddRange(new List<string>
                {
                    SHEETNAME_SELVENO_CERTIFICATE_DOUBLEPIPE,
                    SHEETNAME_SELVENO_NOTICE_DOUBLEPIPE,
                    SHEETNAME_SELVENO_CERTIFICATE_DOUBLEPIPE_BLANK,
                    SHEETNAME_SELVENO_NOTICE_DOUBLEPIPE_BLANK,
                    SHEETNAME_SELVENO_RECORD_DOUBLEPIPE,
                    SHEETNAME_SELVENO_RECORD_DOUBLEPIPE_ONE,
                    SHEETNAME_SELVENO_RECORD_DOUBLEPIPE_TWO,
                    SHEETNAME_SELVENO_RECORD_DOUBLEPIPE_THREE,
                    SHEETNAME_SELVENO_RECORD_AFAL_DOUBLEPIPE,
                    SHEETNAME_SELVENO_RECORD_AFAL_DOUBLEPIPE_ONE,
                    SHEETNAME_SELVENO_RECORD_AFAL_DOUBLEPIPE_TWO,
                    SHEETNAME_SELVENO_RECORD_AFAL_DOUBLEPIPE_THREE,
                    SHEETNAME_SELVENO_RECORD_DOUBLEPIPE_X
                });
                return allSheetNames;
            }
        }

        /// <summary>
        /// Chooses the template sheet that is kept for the export. The choice follows the gauge
        /// sub-type, then certificate versus record, then pass status or data type, then the cycle
        /// count. Any combination these branches don't return for goes to the base.
        /// </summary>
        public override List<string> GetRemainingTemplateSheetNames(CertificateExcelInfo info)
        {
            if (info != null && info.Record != null)
            {
                var testData = info.Record.AsFoundData;
                var leftData = info.Record.AsLeftData;
                // The cycle count comes from the as-found profile when one exists, otherwise from
                // the as-left profile. In that fallback AsLeftData and its Profile must be
                // non-null, or this line throws. UUTInfo.SubUUTType is also dereferenced below
                // without a check.
                var cycles = testData != null && testData.Profile != null ? testData.Profile.Cycles : leftData.Profile.Cycles;
                // General gauges use the sheet keys inherited from the base class; double-pipe
                // gauges use the keys declared in this class.
                if (info.Record.UUTInfo.SubUUTType.UUTTypeID == LocomotivePressureGaugeType.GeneralGauge.UUTTypeID)
                {
                    if (info.ExportType.ID == SheetType.Certificate.ID)
                    {
                        // Only a Pass status selects the certificate sheet; every other status,
                        // including an unset one, selects the notice sheet.
                        if (info.Record.CalibrationInfo.CalibrationResult.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID)
                        {
                            return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_CERTIFICATE);
                        }
                        else
                        {
                            return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE);
                        }
                    }
                    else if (info.ExportType.ID == SheetType.Record.ID)
                    {
                        // This switch has no default, so an as-found-and-as-left record with a
                        // cycle count other than 1, 2 or 3 leaves the branch and gets the base
                        // selection.
                        if (info.Record.TestDataType == TestDataType.AsFoundAndAsLeft)
                        {
                            switch (cycles)
                            {
                                case 1:
                                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL);
                                case 2:
                                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL_TWO);
                                case 3:
                                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL_THREE);
                            }
                        }
                        else
                        {
                            switch (cycles)
                            {
                                case 1:
                                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD);
                                case 2:
                                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_TWO);
                                case 3:
                                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_THREE);
                                // For a single data set, every other cycle count, including 0 or
                                // more than 3, uses the X variant.
                                default:
                                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_X);
                            }
                        }
                    }
                }
                else if (info.Record.UUTInfo.SubUUTType.UUTTypeID == LocomotivePressureGaugeType.DoublePipe.UUTTypeID)
                {
                    if (info.ExportType.ID == SheetType.Certificate.ID)
                    {
                        if (info.Record.CalibrationInfo.CalibrationResult.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID)
                        {
                            return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_CERTIFICATE_DOUBLEPIPE);
                        }
                        else
                        {
                            return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE_DOUBLEPIPE);
                        }
                    }
                    else if (info.ExportType.ID == SheetType.Record.ID)
                    {
                        if (info.Record.TestDataType == TestDataType.AsFoundAndAsLeft)
                        {
                            switch (cycles)
                            {
                                case 1:
                                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL_DOUBLEPIPE);
                                case 2:
                                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL_DOUBLEPIPE_TWO);
                                case 3:
                                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL_DOUBLEPIPE_THREE);
                            }
                        }
                        else
                        {
                            switch (cycles)
                            {
                                case 1:
                                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_DOUBLEPIPE);
                                case 2:
                                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_DOUBLEPIPE_TWO);
                                case 3:
                                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_DOUBLEPIPE_THREE);
                                default:
                                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_DOUBLEPIPE_X);
                            }
                        }
                    }
                }
            }

            // Reached for a null info or record, other gauge sub-types, export types other than
            // certificate or record, and the unmatched cycle counts above.
            return base.GetRemainingTemplateSheetNames(info);
        }

        /// <summary>
        /// Defers entirely to the base; this variant adds no sheets of its own to delete.
        /// </summary>
        public override List<string> GetDeletingTemplateSheetNames(CertificateExcelInfo info)
        {
            return base.GetDeletingTemplateSheetNames(info);
        }

        /// <summary>
        /// Adds the conclusion text at row 28, column 6 of the info sheet, after the base
        /// calibration info.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_CalibrationBaseInfo()
        {
            List<NPOIValue> listReturn = base.GetInfo_CalibrationInfo_CalibrationBaseInfo();

            // A configured "Conclusion" text for the certificate result takes precedence; the
            // built text below is used only when that lookup returns null or empty.
            string conclusion = GetCalItemSettingTxt(Certificate.CertResult, "Conclusion", false);
            // For a result that is neither Pass nor UnPass, nothing is built here, and the empty
            // or null conclusion is still written.
            if (string.IsNullOrEmpty(conclusion))
            {
                if (Certificate.CertResult == CalibrationRecordTestItemStatus.Pass)
                {
                    string result1 = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_QUALIFIED_S");
                    // The token is inserted verbatim between the localized verdict and the level
                    // text; the two strings are concatenated with no added spacing.
                    string interval = "#BD18#";
                    string level = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_LEVEL");
                    conclusion = string.Format("{0}{1}{2}", result1, interval, level);
                }
                else if (Certificate.CertResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    string result1 = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNQUALIFIED_S");
                    string interval = "#BD18#";
                    string level = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_LEVEL");
                    conclusion = string.Format("{0}{1}{2}", result1, interval, level);
                }

            }

            // Written unconditionally, so this cell is always set by this export, even to an empty
            // value.
            listReturn.Add(new NPOIValue(InfoSheetName, 28, 6, conclusion));
            return listReturn;
        }
    }
}
