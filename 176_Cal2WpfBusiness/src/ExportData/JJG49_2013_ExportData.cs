/*
 * Turns the readings and results of a pressure gauge calibration into lists of NPOIValue cell
 * writes (sheet, row, column, value) and chooses which template sheets an export keeps. Each
 * override starts from what the base class returns, where there is one. It adds cells only when
 * the record's UUT info or test data has the expected gauge-specific type, so other records get
 * the base output unchanged. The info-sheet methods read CalRecord, TestData and InfoSheetName
 * from the base, while the per-sheet methods receive their test data and sheet name as arguments.
 * GetInfo_CalibrationResultInfo also stores default result messages back into TestData, so
 * anything reading them afterwards sees the exported text.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using Cal2.Wpf.Business.Helper;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Adds the 300BOX template family to the pressure export and fixes where this test data lands:
    /// a result block per sheet, raw readings in per-cycle row blocks, and final results below
    /// them.
    /// </summary>
    public class JJG49_2013_ExportData :PressureExportDataBase
    {
        /// <summary>
        /// Each constant holds a language-resource key rather than a final sheet name; it is passed
        /// to ConvertLanguageResourceToSheetName when chosen and listed in AllSheetNames. The blank
        /// certificate and notice keys are only listed, never chosen by
        /// GetRemainingTemplateSheetNames.
        /// </summary>
        private const string SHEETNAME_SELVENO_CERTIFICATE_300BOX = "LANG_TEMPLATES_SHEETNAME_SELVENO_CERTIFICATE_300BOX"; //SELVENO-CERTIFICATE-300BOX
        private const string SHEETNAME_SELVENO_NOTICE_300BOX = "LANG_TEMPLATES_SHEETNAME_SELVENO_NOTICE_300BOX"; //SELVENO-NOTICE-300BOX
        private const string SHEETNAME_SELVENO_CERTIFICATE_300BOX_BLANK = "LANG_TEMPLATES_SHEETNAME_SELVENO_CERTIFICATE_300BOX_BLANK"; //SELVENO-CERTIFICATE-300BOX-BLANK
        private const string SHEETNAME_SELVENO_NOTICE_300BOX_BLANK = "LANG_TEMPLATES_SHEETNAME_SELVENO_NOTICE_300BOX_BLANK"; //SELVENO-NOTICE-300BOX-BLANK
        private const string SHEETNAME_SELVENO_RECORD_300BOX = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_300BOX"; //SELVENO-RECORD-300BOX

        /// <summary>
        /// Record sheets for 1, 2 and 3 cycles, chosen by cycle count when the record holds a
        /// single data set; the _X key takes every other cycle count.
        /// </summary>
        private const string SHEETNAME_SELVENO_RECORD_300BOX_ONE = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_300BOX_ONE";
        private const string SHEETNAME_SELVENO_RECORD_300BOX_TWO = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_300BOX_TWO";
        private const string SHEETNAME_SELVENO_RECORD_300BOX_THREE = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_300BOX_THREE";
        private const string SHEETNAME_SELVENO_RECORD_300BOX_X = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_300BOX_X";

        /// <summary>
        /// AFAL keys are the record sheets used when the record holds both as-found and as-left
        /// data. There is no _X variant, so cycle counts outside 1 to 3 fall back to the base
        /// selection.
        /// </summary>
        private const string SHEETNAME_SELVENO_RECORD_AFAL_300BOX = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_AFAL_300BOX"; //SELVENO-RECORD-AFAL-300BOX

        private const string SHEETNAME_SELVENO_RECORD_AFAL_300BOX_ONE = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_AFAL_300BOX_ONE";
        private const string SHEETNAME_SELVENO_RECORD_AFAL_300BOX_TWO = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_AFAL_300BOX_TWO";
        private const string SHEETNAME_SELVENO_RECORD_AFAL_300BOX_THREE = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_AFAL_300BOX_THREE";

        /// <summary>
        /// Raw readings start at row 24 and each cycle takes a block of 35 rows, so the blocks
        /// begin at 24, 59 and 94 and the third ends at 128. Final results start at row 130, just
        /// below that.
        /// </summary>
        private const int FIRSTLINE = 24;
        private const int INTERVALSROWNUMBER = 35;
        private const int FINALRESULTROWNUMBER = 130;

        /// <summary>
        /// Adds the gauge type and stop pin to the info sheet (rows 21 and 23, column 3) on top of
        /// the base UUT cells. When UUTInfo is not a PrecisionPressureGaugeInfo, the base list is
        /// returned unchanged.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> returnList = base.GetInfo_UUTInfo_UUTIndexInfo();

            PrecisionPressureGaugeInfo uutInfo = CalRecord.UUTInfo as PrecisionPressureGaugeInfo;

            if (uutInfo != null)
            {
                returnList.Add(new NPOIValue(InfoSheetName, 21, 3, uutInfo.PrecisionGaugeType));

                returnList.Add(new NPOIValue(InfoSheetName, 23, 3, uutInfo.StopPin));
            }

            return returnList;
        }

        /// <summary>
        /// Adds pass/fail texts, notes and a per-point summary table to the info sheet. Column 20
        /// takes each check's result text and column 21 its note, and the summary table spans
        /// columns 27 to 36 from row 3.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> returnList = base.GetInfo_CalibrationResultInfo();

            JJG49_2013_TestData testData = this.TestData as JJG49_2013_TestData;

            // Test data of any other type leaves the base list as it is.
            if (testData != null)
            {
                // An empty result message is filled from the matching test item's ToString() and
                // stored back on the test data, so later readers of TestData see the same text
                // that is exported here. A message that is already set is kept.
                if (string.IsNullOrEmpty(testData.ReadingErrorResultMessage))
                {
                    testData.ReadingErrorResultMessage = testData.TestItemOfReadingError.ToString();
                }

                if (string.IsNullOrEmpty(testData.HysteresisErrorResultMessage))
                {
                    testData.HysteresisErrorResultMessage = testData.TestItemOfHysteresisError.ToString();
                }

                if (string.IsNullOrEmpty(testData.TappedChangesResultMessage))
                {
                    testData.TappedChangesResultMessage = testData.TestItemOfTappedChanges.ToString();
                }

                returnList.Add(new NPOIValue(InfoSheetName, 7, 20, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheckWithCode)));
                returnList.Add(new NPOIValue(InfoSheetName, 9, 20, GetCalItemSettingTxt(testData.TestItemOfIndicatorSmothnessWithCode)));
                returnList.Add(new NPOIValue(InfoSheetName, 11, 20, GetCalItemSettingTxt(testData.TestItemOfIsPassZeroErrorWithCode)));
                returnList.Add(new NPOIValue(InfoSheetName, 12, 20, testData.ZeroErrorUnPassNote));
                returnList.Add(new NPOIValue(InfoSheetName, 13, 20, testData.ReadingErrorResultMessage));
                returnList.Add(new NPOIValue(InfoSheetName, 15, 20, testData.HysteresisErrorResultMessage));
                returnList.Add(new NPOIValue(InfoSheetName, 17, 20, testData.TappedChangesResultMessage));
                returnList.Add(new NPOIValue(InfoSheetName, 19, 20, testData.ToleranceOfReadingStr));

                returnList.Add(new NPOIValue(InfoSheetName, 7, 21, testData.TestItemOfAppearanceCheckWithCode.Note));
                returnList.Add(new NPOIValue(InfoSheetName, 9, 21, testData.TestItemOfIndicatorSmothnessWithCode.Note));
                returnList.Add(new NPOIValue(InfoSheetName, 11, 21, testData.TestItemOfIsPassZeroErrorWithCode.Note));

                // The overall result goes to row 28, away from the per-check rows 7 to 21.
                returnList.Add(new NPOIValue(InfoSheetName, 28, 20, this.GetCalItemSettingTxt(testData.TestResultWithCode)));

                // The non-linear result is written only when the first entry of the UUT type's sub
                // type list has ID 10011002. With a null or empty list, row 21 stays empty.
                if (testData.UUTInfo.UUTType.SubUUTTypeList != null && testData.UUTInfo.UUTType.SubUUTTypeList.Count > 0 && testData.UUTInfo.UUTType.SubUUTTypeList[0].UUTTypeID == 10011002)
                {
                    returnList.Add(new NPOIValue(InfoSheetName, 21, 20, testData.NonLinearResultMessage));
                }
                

                // rowNumber counts only the rows written, because a null final result is skipped
                // without advancing it; three non-null results land on rows 3, 4 and 5 whatever
                // nulls sit between them. The table also needs PressureData to be non-empty, even
                // though only PressureDataFinalResult is read.
                int rowNumber = 0;
                if (testData.PressureData != null && testData.PressureData.Count > 0 && testData.PressureDataFinalResult != null)
                {
                    foreach (var finalResult in testData.PressureDataFinalResult)
                    {
                        if (finalResult == null) continue;

                        returnList.Add(new NPOIValue(InfoSheetName, 3 + rowNumber, 27, finalResult.CalibrationPoint.SequenceNumber));
                        returnList.Add(new NPOIValue(InfoSheetName, 3 + rowNumber, 28, finalResult.CalibrationPoint.SetPoint));

                        returnList.Add(new NPOIValue(InfoSheetName, 3 + rowNumber, 29, finalResult.AscAcerageValueString));
                        returnList.Add(new NPOIValue(InfoSheetName, 3 + rowNumber, 30, finalResult.DescAverageValueString));
                        returnList.Add(new NPOIValue(InfoSheetName, 3 + rowNumber, 31, finalResult.AverageValueString));
                        returnList.Add(new NPOIValue(InfoSheetName, 3 + rowNumber, 32, finalResult.MaxDifferenceString));
                        returnList.Add(new NPOIValue(InfoSheetName, 3 + rowNumber, 33, finalResult.MaxReadingErrorString));
                        returnList.Add(new NPOIValue(InfoSheetName, 3 + rowNumber, 34, finalResult.MaxHysteresisErrorString));
                        returnList.Add(new NPOIValue(InfoSheetName, 3 + rowNumber, 35, finalResult.MaxTappingErrorString));
                        returnList.Add(new NPOIValue(InfoSheetName, 3 + rowNumber, 36, finalResult.MaxNonLinearString));

                        rowNumber++;
                    }
                }
            }

            return returnList;
        }

        /// <summary>
        /// Fills a test-item summary block on the given sheet, with one column per error kind: 1
        /// reading, 3 hysteresis, 5 tapped change, 7 non-linearity and 9 check results. For the
        /// first three columns, rows 2 and 3 hold the tolerance and the maximum error as formatted
        /// strings, rows 5 and 6 their percent forms, and rows 8 and 9 the same values after
        /// ConvertToStringWithoutUnit.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> returnList = new List<NPOIValue>();

            JJG49_2013_TestData testData = testDataBase as JJG49_2013_TestData;
            if (testData != null)
            {
                returnList.Add(new NPOIValue(sheetName, 2, 1, testData.ToleranceOfReadingStr));
                returnList.Add(new NPOIValue(sheetName, 3, 1, testData.MaxReadingErrorStr));

                returnList.Add(new NPOIValue(sheetName, 5, 1, testData.ToleranceOfReadingPercentStr));
                returnList.Add(new NPOIValue(sheetName, 6, 1, testData.MaxReadingErrorPercentStr));

                returnList.Add(new NPOIValue(sheetName, 8, 1, ExportDataBase.ConvertToStringWithoutUnit(testData.ToleranceOfReadingStr)));
                returnList.Add(new NPOIValue(sheetName, 9, 1, ExportDataBase.ConvertToStringWithoutUnit(testData.MaxReadingErrorStr)));
                
                // Row 11 of column 1 gets the maximum reading error of the first non-null point
                // whose SetPoint equals 0. If there is no such point, the cell is not written at
                // all.
                if (testData?.PressureDataFinalResult?.Count > 0)
                {
                    PrecisionPressureGaugeSetPointFinalResult zeroPointData = testData.PressureDataFinalResult.FirstOrDefault(s => s != null && s.SetPoint == 0);
                    if (zeroPointData != null)
                    {
                        returnList.Add(new NPOIValue(sheetName, 11, 1, zeroPointData.MaxReadingErrorString));
                    }
                        
                }

                returnList.Add(new NPOIValue(sheetName, 2, 3, testData.ToleranceOfHysteresisErrorStr));
                returnList.Add(new NPOIValue(sheetName, 3, 3, testData.MaxHysteresisErrorStr));

                returnList.Add(new NPOIValue(sheetName, 5, 3, testData.ToleranceOfHysteresisErrorPercentStr));
                returnList.Add(new NPOIValue(sheetName, 6, 3, testData.MaxHysteresisErrorPercentStr));

                returnList.Add(new NPOIValue(sheetName, 8, 3, ExportDataBase.ConvertToStringWithoutUnit(testData.ToleranceOfHysteresisErrorStr)));
                returnList.Add(new NPOIValue(sheetName, 9, 3, ExportDataBase.ConvertToStringWithoutUnit(testData.MaxHysteresisErrorStr)));

                returnList.Add(new NPOIValue(sheetName, 2, 5, testData.ToleranceOfTappedChangesStr));
                returnList.Add(new NPOIValue(sheetName, 3, 5, testData.MaxTappedChangesStr));

                returnList.Add(new NPOIValue(sheetName, 5, 5, testData.ToleranceOfTappedChangesPercentStr));
                returnList.Add(new NPOIValue(sheetName, 6, 5, testData.MaxTappedChangesPercentStr));

                returnList.Add(new NPOIValue(sheetName, 8, 5, ExportDataBase.ConvertToStringWithoutUnit(testData.ToleranceOfTappedChangesStr)));
                returnList.Add(new NPOIValue(sheetName, 9, 5, ExportDataBase.ConvertToStringWithoutUnit(testData.MaxTappedChangesStr)));


                // Non-linearity has only the tolerance and maximum rows, with no percent or
                // unit-free forms.
                returnList.Add(new NPOIValue(sheetName, 2, 7, testData.ToleranceOfNonLinearErrorStr));
                returnList.Add(new NPOIValue(sheetName, 3, 7, testData.MaxNonLinearErrorStr));


                // Column 9 lists each check's setting text on every second row from 2 to 14, with
                // the overall result on row 17.
                returnList.Add(new NPOIValue(sheetName, 2, 9, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheckWithCode)));
                returnList.Add(new NPOIValue(sheetName, 4, 9, GetCalItemSettingTxt(testData.TestItemOfIndicatorSmothnessWithCode)));
                returnList.Add(new NPOIValue(sheetName, 6, 9, GetCalItemSettingTxt(testData.TestItemOfIsPassZeroErrorWithCode)));
                returnList.Add(new NPOIValue(sheetName, 8, 9, GetCalItemSettingTxt(testData.TestItemOfReadingErrorWithCode)));
                returnList.Add(new NPOIValue(sheetName, 10, 9, GetCalItemSettingTxt(testData.TestItemOfHysteresisErrorWithCode)));
                returnList.Add(new NPOIValue(sheetName, 12, 9, GetCalItemSettingTxt(testData.TestItemOfTappedChangesWithCode)));
                returnList.Add(new NPOIValue(sheetName, 14, 9, GetCalItemSettingTxt(testData.TestItemOfNonLinearWithCode)));
                returnList.Add(new NPOIValue(sheetName, 17, 9, GetCalItemSettingTxt(testData.TestResultWithCode)));
            }

            return returnList;
        }

        /// <summary>
        /// Writes every raw reading and every per-point final result to the given sheet. Raw
        /// readings go into per-cycle blocks starting at FIRSTLINE, and final results follow from
        /// FINALRESULTROWNUMBER.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> returnList = new List<NPOIValue>();

            JJG49_2013_TestData testData = testDataBase as JJG49_2013_TestData;

            if (testData != null)
            {
                if (testData.PressureData != null && testData.PressureData.Count > 0)
                {
                    // PressureData is read as interleaved by point: index i is point i / Cycles
                    // and cycle i % Cycles. A null entry is skipped, but i still advances, so its
                    // row stays blank instead of shifting the later readings up.
                    for (int i = 0; i < testData.PressureData.Count; i++)
                    {
                        RoundTripDialPressureGaugeSetPointData p = testData.PressureData[i];
                        if (p == null) continue;

                        // The row is 24 + point index + cycle index × 35. With Cycles = 3, i = 0
                        // goes to row 24, i = 1 to 59, i = 2 to 94, i = 3 to 25 and i = 4 to 60.
                        // Profile.Cycles must be at least 1, because integer division and
                        // remainder by 0 throw DivideByZeroException. Each block holds 35 rows, so
                        // a cycle's points stay inside its block for at most 35 points.
                        int rowNumber = FIRSTLINE + (i / testData.Profile.Cycles) + (i % testData.Profile.Cycles) * INTERVALSROWNUMBER;
                        // A reading whose own CycleNumber is above 3 moves one more block (35
                        // rows) down. This tests the reading's CycleNumber, not its index
                        // position; for example, a reading computed at row 129 with CycleNumber 4
                        // ends up on row 164.
                        if (p.CycleNumber > 3)
                        {
                            rowNumber += INTERVALSROWNUMBER;
                        }

                        // Columns 1 to 18 hold the point, reference values, readings, tapped
                        // changes, and the errors with their tolerances. Columns 19 and 20 are
                        // left untouched, and columns 21 to 29 take the per-direction reading
                        // errors, the correction values and the altitude correction.
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 1, p.CalibrationPoint.SequenceNumber));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 2, p.CalibrationPoint.BindingSetPoint));

                        returnList.Add(new NPOIValue(sheetName, rowNumber, 3, p.AscRefValueString));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 4, p.DescRefValueString));

                        returnList.Add(new NPOIValue(sheetName, rowNumber, 5, p.AscNotTappedValueString));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 6, p.DescNotTappedValueString));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 7, p.AscTappedValueString));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 8, p.DescTappedValueString));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 9, p.AscTappedChangeValueString));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 10, p.DescTappedChangeValueString));

                        returnList.Add(new NPOIValue(sheetName, rowNumber, 11, p.ToleranceOfReadingString));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 12, p.AscReadingErrorString));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 13, p.DescReadingErrorString));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 14, p.ReadingErrorString));

                        returnList.Add(new NPOIValue(sheetName, rowNumber, 15, p.ToleranceOfHysteresisError));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 16, p.HysteresisErrorString));

                        returnList.Add(new NPOIValue(sheetName, rowNumber, 17, p.ToleranceOfNonLinear));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 18, p.NonLinearErrorString));

                        returnList.Add(new NPOIValue(sheetName, rowNumber, 21, p.AscNotTappedReadingErrorString));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 22, p.DescNotTappedReadingErrorString));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 23, p.AscTappedReadingErrorString));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 24, p.DescTappedReadingErrorString));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 25, p.AscNotTappedCorrectionValueString));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 26, p.DescNotTappedCorrectionValueString));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 27, p.AscTappedCorrectionValueString));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 28, p.DescTappedCorrectionValueString));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 29, p.AltitudeCorrectionString));
                    }
                }

                if (testData.PressureDataFinalResult != null && testData.PressureDataFinalResult.Count > 0)
                {
                    // The final results fill one row per point from FINALRESULTROWNUMBER down,
                    // below the raw cycle blocks. A null entry here is skipped without using a
                    // row.
                    int rowNumber = FINALRESULTROWNUMBER;
                    foreach (var p in testData.PressureDataFinalResult)
                    {
                        if (p == null) continue;

                        returnList.Add(new NPOIValue(sheetName, rowNumber, 1, p.CalibrationPoint.SequenceNumber));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 2, p.CalibrationPoint.BindingSetPoint));

                        returnList.Add(new NPOIValue(sheetName, rowNumber, 3, p.AscAcerageValueString));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 4, p.DescAverageValueString));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 5, p.AverageValueString));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 6, p.MaxDifferenceString));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 7, p.MaxReadingErrorString));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 8, p.MaxHysteresisErrorString));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 9, p.MaxTappingErrorString));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 10, p.MaxNonLinearString));

                        returnList.Add(new NPOIValue(sheetName, rowNumber, 11, p.UUTValueAtMaxErrorString));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 12, p.IsReadingErrorPass));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 13, p.IsHysteresisErrorPass));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 14, p.IsTappingErrorPass));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 15, p.IsNonLinearErrorPass));

                        returnList.Add(new NPOIValue(sheetName, rowNumber, 16, p.AscUUTValueAtMaxErrorString));
                        returnList.Add(new NPOIValue(sheetName, rowNumber, 17, p.DescUUTValueAtMaxErrorString));

                        // Uncertainty cells are written only when both the uncertainty object and
                        // its value are present. Column 18 gets the value divided by the coverage
                        // factor K, column 19 gets K and column 20 the value itself; with a value
                        // of 0.06 and K = 2, column 18 shows 0.03.
                        if (p.Uncertainty?.Uncertainty != null)
                        {
                            returnList.Add(new NPOIValue(sheetName, rowNumber, 18, p.Uncertainty.Uncertainty.Value / p.Uncertainty.K));
                            returnList.Add(new NPOIValue(sheetName, rowNumber, 19, p.Uncertainty.K));
                            returnList.Add(new NPOIValue(sheetName, rowNumber, 20, p.Uncertainty.Uncertainty.Value));
                            returnList.Add(new NPOIValue(sheetName, rowNumber, 21, p.Uncertainty.EUncertaintyString));
                        }

                        rowNumber++;
                    }
                }
            }

            return returnList;
        }

        /// <summary>
        /// Returns the base sheet-name keys with the 13 300BOX keys appended by AddRange on the
        /// list the base getter returned. The appended keys include the blank sheets and the
        /// general 300BOX record sheets, which GetRemainingTemplateSheetNames never picks.
        /// </summary>
        public override List<string> AllSheetNames
        {
            get
            {
                List<string> allSheetName = base.AllSheetNames;

                allSheetName.AddRange(new List<String> { SHEETNAME_SELVENO_CERTIFICATE_300BOX, SHEETNAME_SELVENO_NOTICE_300BOX, SHEETNAME_SELVENO_CERTIFICATE_300BOX_BLANK, SHEETNAME_SELVENO_NOTICE_300BOX_BLANK, SHEETNAME_SELVENO_RECORD_300BOX ,SHEETNAME_SELVENO_RECORD_300BOX_ONE,  SHEETNAME_SELVENO_RECORD_300BOX_TWO,  SHEETNAME_SELVENO_RECORD_300BOX_THREE,  SHEETNAME_SELVENO_RECORD_AFAL_300BOX, SHEETNAME_SELVENO_RECORD_AFAL_300BOX_ONE,  SHEETNAME_SELVENO_RECORD_AFAL_300BOX_TWO,  SHEETNAME_SELVENO_RECORD_AFAL_300BOX_THREE, SHEETNAME_SELVENO_RECORD_300BOX_X});

                return allSheetName;
            }
        }

        /// <summary>
        /// Picks the template sheet key to keep from the gauge sub type, the export type, the pass
        /// status, whether both as-found and as-left data are recorded, and the cycle count. Any
        /// combination not handled here falls through to the base selection at the end.
        /// </summary>
        public override List<string> GetRemainingTemplateSheetNames(CertificateExcelInfo info)
        {
            if (info != null && info.Record != null)
            {
                TestDataBase asFoundData = info.Record.AsFoundData;
                TestDataBase asLeftData = info.Record.AsLeftData;
                // The cycle count comes from the as-found profile when there is one, otherwise
                // from the as-left profile, which must then exist; a null AsLeftData at that point
                // throws NullReferenceException. The count is read before the sub type is checked,
                // so this applies to records that end in the base selection too.
                int cycles = asFoundData != null && asFoundData.Profile != null ? asFoundData.Profile.Cycles : asLeftData.Profile.Cycles;

                var uutCommonGuage = PrecisionPressureGaugeType.CommonPrecisionGauge.UUTTypeID;
                // The comparison uses a null-conditional, so a null SubUUTType gives null, which
                // never equals the ID. Such a record fails both sub type checks and reaches the
                // base selection.
                if (info.Record.UUTInfo.SubUUTType?.UUTTypeID == uutCommonGuage)
                {
                    // A certificate export chooses the certificate sheet when the calibration
                    // result status is Pass, and the notice sheet for any other status.
                    if (info.ExportType.ID == SheetType.Certificate.ID)
                    {
                        if (info.Record.CalibrationInfo.CalibrationResult.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID)
                            return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_CERTIFICATE);

                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE);
                    }
                    else if (info.ExportType.ID == SheetType.Record.ID)
                    {
                        // With both as-found and as-left data, only 1 to 3 cycles have a sheet.
                        // Any other count breaks out of the switch and reaches the base selection.
                        if (info.Record.TestDataType == TestDataType.AsFoundAndAsLeft)
                        {
                            switch (cycles)
                            {
                                case 1:
                                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL_ONE);
                                case 2:
                                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL_TWO);
                                case 3:
                                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL_THREE);
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            // A single data set covers every cycle count: 1 to 3 pick their own
                            // sheet and all other counts pick the X sheet.
                            switch (cycles)
                            {
                                case 1:
                                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_ONE);
                                case 2:
                                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_TWO);
                                case 3:
                                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_THREE);
                                default:
                                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_X);
                            }
                        }
                    }
                }
                else
                {
                    // The 300Box branch mirrors the common-gauge branch case for case, using this
                    // class's 300BOX constants.
                    var uutType = PrecisionPressureGaugeType.PrecisionGauge300Box.UUTTypeID;
                    if (info.Record.UUTInfo.SubUUTType?.UUTTypeID == uutType)
                    {
                        if (info.ExportType.ID == SheetType.Certificate.ID)
                        {
                            if (info.Record.CalibrationInfo.CalibrationResult.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID)
                                return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_CERTIFICATE_300BOX);

                            return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE_300BOX);
                        }
                        else if (info.ExportType.ID == SheetType.Record.ID)
                        {
                            if (info.Record.TestDataType == TestDataType.AsFoundAndAsLeft)
                            {
                                switch (cycles)
                                {
                                    case 1:
                                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL_300BOX_ONE);
                                    case 2:
                                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL_300BOX_TWO);
                                    case 3:
                                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL_300BOX_THREE);
                                    default:
                                        break;
                                }
                            }
                            else
                            {
                                switch (cycles)
                                {
                                    case 1:
                                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_300BOX_ONE);
                                    case 2:
                                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_300BOX_TWO);
                                    case 3:
                                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_300BOX_THREE);
                                    default:
                                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_300BOX_X);
                                }
                            }
                        }
                    }
                }
            }

            // Reached for other sub types, for export types other than Certificate and Record, for
            // records with both data sets and a cycle count outside 1 to 3, and when info or its
            // Record is null.
            return base.GetRemainingTemplateSheetNames(info);
        }

        /// <summary>
        /// Leaves sheet deletion entirely to the base class; only the choice of remaining sheets is
        /// specialised here.
        /// </summary>
        public override List<string> GetDeletingTemplateSheetNames(CertificateExcelInfo info)
        {
            return base.GetDeletingTemplateSheetNames(info);
        }
    }
}
