/*
 * Builds the cell writes (NPOIValue entries of sheet name, row, column and value) for a
 * pressure-transmitter calibration certificate from JJG882_2004 test data, by overriding four
 * hooks of PressureExportDataBase. The two info-sheet hooks start from the list the base class
 * produces and append their own cells to it, while the two data-sheet hooks build new lists for
 * the sheet name they are given. Each hook casts its input to the expected concrete type and, when
 * the cast fails, adds nothing. The info hooks read the inherited CalRecord, TestData and
 * InfoSheetName, and the result-info hook also writes default result messages back into the shared
 * test data object.
 */
using System.Collections.Generic;
using System.Linq;
using Cal2.DataAccess;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.SpreadSheet.CertificateTemplate;

namespace Cal2.Wpf.Business.ExportData
{
    public class JJG882_2004_ExportData : PressureExportDataBase
    {
        /// <summary>
        /// Row of the first calibration point in cycle 0 on the data sheet; point j of cycle i
        /// lands at this row plus j plus i blocks.
        /// </summary>
        private const int FIRSTLINE = 24;
        /// <summary>
        /// Height of one cycle block in rows, so the block for cycle index i starts at 24 + 35 * i,
        /// for example 59 for i = 1 and 94 for i = 2.
        /// </summary>
        private const int INTERVALSROWNUMBER = 35;
        /// <summary>
        /// First row of the final-result table, which gets one row per final-result record.
        /// </summary>
        private const int FINALRESULTROWNUMBER = 130;

        /// <summary>
        /// Keeps every base UUT cell and, only when the UUT is a PressureTransmitterInfo, adds
        /// transmitter details in column 3 on the odd rows 21 to 39; any other UUT type gets the
        /// base list unchanged.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> value = base.GetInfo_UUTInfo_UUTIndexInfo();

            PressureTransmitterInfo uutInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            if (uutInfo != null)
            {
                value.Add(new NPOIValue(InfoSheetName, 21, 3, uutInfo.TransferFunction));
                value.Add(new NPOIValue(InfoSheetName, 23, 3, uutInfo.TransmitterType));
                value.Add(new NPOIValue(InfoSheetName, 25, 3, uutInfo.OutputSignal));
                // The null-conditional access means a missing output signal still adds entries for
                // rows 27, 29 and 31, with null values, rather than skipping them.
                value.Add(new NPOIValue(InfoSheetName, 27, 3, uutInfo.OutputSignal?.LRV));
                value.Add(new NPOIValue(InfoSheetName, 29, 3, uutInfo.OutputSignal?.URV));
                value.Add(new NPOIValue(InfoSheetName, 31, 3, uutInfo.OutputSignal?.Unit));
                value.Add(new NPOIValue(InfoSheetName, 33, 3, uutInfo.HARTProcessItem));
                value.Add(new NPOIValue(InfoSheetName, 35, 3, uutInfo.PressureTransimitterPowerSupplyType?.Display));
                value.Add(new NPOIValue(InfoSheetName, 37, 3, uutInfo.PowerSupplyValue));
                value.Add(new NPOIValue(InfoSheetName, 39, 3, uutInfo.PowerSupplyUnit));
            }
            return value;
        }

        /// <summary>
        /// Appends the calibration-result summary to the base list: result or setting text in
        /// column 20 and notes in column 21 of the info sheet.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> value = base.GetInfo_CalibrationResultInfo();

            var testData = TestData as JJG882_2004_TestData;
            if (testData != null)
            {
                // An empty message is replaced by the test item's ToString text and stored back on
                // the test data, so the filled message persists on that object after this export
                // call, not only in the cell at row 15.
                if (string.IsNullOrEmpty(testData.ReadingErrorResultMessage))
                {
                    testData.ReadingErrorResultMessage = testData.TestItemOfReadingError.ToString();
                }

                // Same defaulting for the hysteresis message written to row 19.
                if (string.IsNullOrEmpty(testData.HysteresisErrorResultMessage))
                {
                    testData.HysteresisErrorResultMessage = testData.TestItemOfHysteresisError.ToString();
                }

                // Rows 7, 9, 11 and 13 carry the setting text of the four check items, and row 12
                // adds the raw insulation resistance value under its setting.
                value.Add(new NPOIValue(InfoSheetName, 7, 20, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheckWithCode)));
                value.Add(new NPOIValue(InfoSheetName, 9, 20, GetCalItemSettingTxt(testData.TestItemOfTightnessWithCode)));
                value.Add(new NPOIValue(InfoSheetName, 11, 20, GetCalItemSettingTxt(testData.TestItemOfInsulationResistanceWithCode)));
                value.Add(new NPOIValue(InfoSheetName, 12, 20, testData.TestItemOfInsulationResistanceWithCode.Value));
                value.Add(new NPOIValue(InfoSheetName, 13, 20, GetCalItemSettingTxt(testData.TestItemOfInsulationStrengthWithCode)));
                value.Add(new NPOIValue(InfoSheetName, 15, 20, testData.ReadingErrorResultMessage));
                value.Add(new NPOIValue(InfoSheetName, 16, 20, testData.ToleranceOfReadingStr));
                value.Add(new NPOIValue(InfoSheetName, 17, 20, testData.MaxReadingErrorStr));
                value.Add(new NPOIValue(InfoSheetName, 19, 20, testData.HysteresisErrorResultMessage));
                value.Add(new NPOIValue(InfoSheetName, 20, 20, testData.ToleranceOfHysteresisErrorStr));
                value.Add(new NPOIValue(InfoSheetName, 21, 20, testData.MaxHysteresisErrorStr));
                value.Add(new NPOIValue(InfoSheetName, 23, 20, GetCalItemSettingTxt(testData.TestItemOfStaticPressureWithCode)));
                value.Add(new NPOIValue(InfoSheetName, 24, 20, testData.ToleranceOfStaticPressureZeroStr));
                value.Add(new NPOIValue(InfoSheetName, 25, 20, testData.MaxStaticPressureErrorStr));
                // Notes for the same four check items go one column to the right, on the rows of
                // their setting text.
                value.Add(new NPOIValue(InfoSheetName, 7, 21, testData.TestItemOfAppearanceCheckWithCode.Note));
                value.Add(new NPOIValue(InfoSheetName, 9, 21, testData.TestItemOfTightnessWithCode.Note));
                value.Add(new NPOIValue(InfoSheetName, 11, 21, testData.TestItemOfInsulationResistanceWithCode.Note));
                value.Add(new NPOIValue(InfoSheetName, 13, 21, testData.TestItemOfInsulationStrengthWithCode.Note));
                // The overall test result text goes at row 28, below the static-pressure block in
                // rows 23 to 25.
                value.Add(new NPOIValue(InfoSheetName, 28, 20, GetCalItemSettingTxt(testData.TestResultWithCode)));

                // The unit for row 26 is taken from the test data's own UUTInfo rather than from
                // CalRecord.UUTInfo, and is added only when that is a PressureTransmitterInfo.
                var transmitterInfo = testData.UUTInfo as PressureTransmitterInfo;
                if (transmitterInfo != null)
                {
                    value.Add(new NPOIValue(InfoSheetName, 26, 20, transmitterInfo.OutputSignal?.Unit));
                }
            }
            return value;
        }

        /// <summary>
        /// Writes the single-value test-item summary to the given sheet; a non-JJG882_2004 test
        /// data object yields an empty list.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            var values = new List<NPOIValue>();

            var testData = testDataBase as JJG882_2004_TestData;
            if (testData != null)
            {
                //单行数据
                values.Add(new NPOIValue(sheetName, 2, 1, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheckWithCode)));
                values.Add(new NPOIValue(sheetName, 4, 1, GetCalItemSettingTxt(testData.TestItemOfTightnessWithCode)));
                values.Add(new NPOIValue(sheetName, 6, 1, GetCalItemSettingTxt(testData.TestItemOfInsulationResistanceWithCode)));
                values.Add(new NPOIValue(sheetName, 7, 1, testData.TestItemOfInsulationResistanceWithCode.Value));
                values.Add(new NPOIValue(sheetName, 9, 1, GetCalItemSettingTxt(testData.TestItemOfInsulationStrengthWithCode)));
                values.Add(new NPOIValue(sheetName, 11, 1, GetCalItemSettingTxt(testData.TestItemOfStaticPressureWithCode)));
                values.Add(new NPOIValue(sheetName, 12, 1, testData.StaticPressureStr));
                values.Add(new NPOIValue(sheetName, 14, 1, testData.MaxStaticPressureErrorStr));
                values.Add(new NPOIValue(sheetName, 15, 1, testData.ToleranceOfStaticPressureZeroStr));
                values.Add(new NPOIValue(sheetName, 17, 1, GetCalItemSettingTxt(testData.TestResultWithCode)));

                //不同量值行数据
                if (testData.StaticPressureValue != null)
                {
                    // Static-pressure cells are added only when StaticPressureValue exists: the
                    // change type at row 13 column 1, and lower and upper values at atmosphere and
                    // under static pressure in column 3, rows 11 to 14.
                    values.Add(new NPOIValue(sheetName, 13, 1, testData.StaticPressureValue.StaticPressureValueChangeType));
                    values.Add(new NPOIValue(sheetName, 11, 3, testData.StaticPressureValue.LowerUnderAtmosphereValue));
                    values.Add(new NPOIValue(sheetName, 12, 3, testData.StaticPressureValue.LowerUnderStaticPressure));
                    values.Add(new NPOIValue(sheetName, 13, 3, testData.StaticPressureValue.UpperUnderAtmosphereValue));
                    values.Add(new NPOIValue(sheetName, 14, 3, testData.StaticPressureValue.UpperUnderStaticPressure));
                }

                // Reading-error and hysteresis cells in column 3 as text with units; rows 9, 10,
                // 17 and 18 repeat the same maximum and tolerance strings passed through
                // ConvertToStringWithoutUnit.
                values.Add(new NPOIValue(sheetName, 2, 3, GetCalItemSettingTxt(testData.TestItemOfReadingErrorWithCode)));
                values.Add(new NPOIValue(sheetName, 3, 3, testData.MaxReadingErrorStr));
                values.Add(new NPOIValue(sheetName, 4, 3, testData.ToleranceOfReadingStr));
                values.Add(new NPOIValue(sheetName, 6, 3, GetCalItemSettingTxt(testData.TestItemOfHysteresisErrorWithCode)));
                values.Add(new NPOIValue(sheetName, 7, 3, testData.MaxHysteresisErrorStr));
                values.Add(new NPOIValue(sheetName, 8, 3, testData.ToleranceOfHysteresisErrorStr));
                values.Add(new NPOIValue(sheetName, 9, 3, ConvertToStringWithoutUnit(testData.MaxHysteresisErrorStr)));
                values.Add(new NPOIValue(sheetName, 10, 3, ConvertToStringWithoutUnit(testData.ToleranceOfHysteresisErrorStr)));
                values.Add(new NPOIValue(sheetName, 17, 3, ConvertToStringWithoutUnit(testData.MaxReadingErrorStr)));
                values.Add(new NPOIValue(sheetName, 18, 3, ConvertToStringWithoutUnit(testData.ToleranceOfReadingStr)));

                // Column 4 holds the no-pass text, column 7 the percentage forms of tolerance and
                // maximum error, and column 9 the raw values behind those strings.
                values.Add(new NPOIValue(sheetName, 2, 4, testData.NoPassContent));
                values.Add(new NPOIValue(sheetName, 2, 7, testData.ToleranceOfReadingPercentStr));
                values.Add(new NPOIValue(sheetName, 3, 7, testData.MaxReadingErrorPercentStr));
                values.Add(new NPOIValue(sheetName, 5, 7, testData.ToleranceOfHysteresisPercentStr));
                values.Add(new NPOIValue(sheetName, 6, 7, testData.MaxHysteresisErrorPercentStr));

                values.Add(new NPOIValue(sheetName, 2, 9, testData.ToleranceOfReading));
                values.Add(new NPOIValue(sheetName, 3, 9, testData.MaxReadingError));
                values.Add(new NPOIValue(sheetName, 5, 9, testData.ToleranceOfHysteresisError));
                values.Add(new NPOIValue(sheetName, 6, 9, testData.MaxHysteresisError));
            }
            return values;
        }

        /// <summary>
        /// Writes per-point, per-cycle readings into cycle blocks and then the per-point final
        /// results; each section is skipped on its own when its collection is null or empty.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            var values = new List<NPOIValue>();

            var testData = testDataBase as JJG882_2004_TestData;

            if (testData != null)
            {
                if (testData.PressureData != null && testData.PressureData.Count > 0)
                {
                    // Points give the row offset within a block and cycles pick the block, so rows
                    // follow the profile order, not the order of the stored readings.
                    for (int j = 0; j < testData.Profile.Points.Count; j++)
                    {
                        //取对应点的数据
                        var point = testData.Profile.Points[j];
                        double setPointValue = point.SetPoint;
                        for (int i = 0; i < testData.Profile.Cycles; i++)
                        {
                            // Finds the reading by exact equality of the double set point plus
                            // cycle index, taking the first match; a point and cycle with no
                            // reading leaves its row empty.
                            var record = testData.PressureData.Where(t => t.CalibrationPoint.SetPoint == setPointValue && t.CycleIndex == i).FirstOrDefault();
                            if (record==null)
                            {
                                continue;
                            }

                            // Example: point j = 2 in cycle i = 1 goes to row 24 + 2 + 35 = 61.
                            int rowIndex = FIRSTLINE + j + (i * INTERVALSROWNUMBER);
                            // A record whose CycleNumber is above 3 is pushed down one more block,
                            // so point 0 of cycle index 0 would go to row 59 instead of 24.
                            if (record?.CycleNumber > 3)
                            {
                                rowIndex += INTERVALSROWNUMBER;
                            }
                            // Columns 1 to 18 follow a fixed order: sequence number, bound set
                            // point, nominal value, ascending and descending reference values and
                            // EMFs, UUT readings, tolerance, errors, hysteresis, corrections and
                            // altitude correction.
                            values.Add(new NPOIValue(sheetName, rowIndex, 1, record.CalibrationPoint.SequenceNumber));
                            values.Add(new NPOIValue(sheetName, rowIndex, 2, record.CalibrationPoint.BindingSetPoint));
                            values.Add(new NPOIValue(sheetName, rowIndex, 3, record.NominalValueString));
                            values.Add(new NPOIValue(sheetName, rowIndex, 4, record.AscRefValueString));
                            values.Add(new NPOIValue(sheetName, rowIndex, 5, record.DescRefValueString));
                            values.Add(new NPOIValue(sheetName, rowIndex, 6, record.AscRefEMFStr));
                            values.Add(new NPOIValue(sheetName, rowIndex, 7, record.DescRefEMFStr));
                            values.Add(new NPOIValue(sheetName, rowIndex, 8, record.AscUUTValueString));
                            values.Add(new NPOIValue(sheetName, rowIndex, 9, record.DescUUTValueString));
                            values.Add(new NPOIValue(sheetName, rowIndex, 10, record.ToleranceOfReadingString));
                            values.Add(new NPOIValue(sheetName, rowIndex, 11, record.AscReadingErrorString));
                            values.Add(new NPOIValue(sheetName, rowIndex, 12, record.DescReadingErrorString));
                            values.Add(new NPOIValue(sheetName, rowIndex, 13, record.ReadingErrorString));
                            values.Add(new NPOIValue(sheetName, rowIndex, 14, record.ToleranceOfHysteresisError));
                            values.Add(new NPOIValue(sheetName, rowIndex, 15, record.HysteresisErrorString));
                            values.Add(new NPOIValue(sheetName, rowIndex, 16, record.AscUUTCorrectionValueString));
                            values.Add(new NPOIValue(sheetName, rowIndex, 17, record.DescUUTCorrectionValueString));
                            values.Add(new NPOIValue(sheetName, rowIndex, 18, record.AltitudeCorrectionString));
                        }
                    }
                }

                // Final results are written from row 130 in list order, independent of the cycle
                // blocks above.
                if (testData.PressureDataFinalResult != null && testData.PressureDataFinalResult.Count > 0)
                {
                    int rowIndex = FINALRESULTROWNUMBER;
                    foreach (var record in testData.PressureDataFinalResult)
                    {
                        // A null record is skipped before the row counter advances, so it leaves
                        // no blank row in the table.
                        if (record==null)
                        {
                            continue;
                        }
                        values.Add(new NPOIValue(sheetName, rowIndex, 1, record.CalibrationPoint.SequenceNumber));
                        values.Add(new NPOIValue(sheetName, rowIndex, 2, record.CalibrationPoint.BindingSetPoint));
                        values.Add(new NPOIValue(sheetName, rowIndex, 3, record.MaxReadingErrorString));
                        values.Add(new NPOIValue(sheetName, rowIndex, 4, record.MaxHysteresisErrorString));
                        values.Add(new NPOIValue(sheetName, rowIndex, 5, record.IsReadingErrorPass));
                        values.Add(new NPOIValue(sheetName, rowIndex, 6, record.IsHysteresisErrorPass));
                        values.Add(new NPOIValue(sheetName, rowIndex, 7, record.AscAverageValueString));
                        values.Add(new NPOIValue(sheetName, rowIndex, 8, record.DescAverageValueString));
                        values.Add(new NPOIValue(sheetName, rowIndex, 9, record.AverageValueOfAscDescAverageString));
                        values.Add(new NPOIValue(sheetName, rowIndex, 10, record.UUTValueAtMaxErrorString));
                        values.Add(new NPOIValue(sheetName, rowIndex, 11, record.AscUUTValueAtMaxErrorString));
                        values.Add(new NPOIValue(sheetName, rowIndex, 12, record.DescUUTValueAtMaxErrorString));
                        values.Add(new NPOIValue(sheetName, rowIndex, 13, record.AscUUTMaxErrorValueString));
                        values.Add(new NPOIValue(sheetName, rowIndex, 14, record.DescUUTMaxErrorValueString));

                        // Uncertainty cells in columns 18 to 21 are written only when both the
                        // uncertainty object and its value are present; columns 15 to 17 get
                        // nothing here.
                        if (record.Uncertainty?.Uncertainty != null)
                        {
                            // Column 18 gets the expanded uncertainty divided by the coverage
                            // factor, for example 0.06 with K = 2 gives 0.03, while column 20
                            // keeps the expanded value itself.
                            values.Add(new NPOIValue(sheetName, rowIndex, 18, record.Uncertainty.Uncertainty.Value / record.Uncertainty.K));
                            values.Add(new NPOIValue(sheetName, rowIndex, 19, record.Uncertainty.K));
                            values.Add(new NPOIValue(sheetName, rowIndex, 20, record.Uncertainty.Uncertainty.Value));
                            values.Add(new NPOIValue(sheetName, rowIndex, 21, record.Uncertainty.EUncertaintyString));
                        }

                        // Advanced only after a record's cells are added, giving consecutive rows
                        // 130, 131, and so on.
                        rowIndex++;
                    }
                }
            }

            return values;
        }
    }
}
