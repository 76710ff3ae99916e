/*
 * Adds bimetal-thermometer cells to a spreadsheet export, built on the shared temperature export
 * base. Each value is an NPOIValue holding a sheet name, a row, a column and the value to put in
 * that cell. Every override first takes the base class's list and, when the record's test data is
 * JJG226_2001_TestData, appends more cells to it. Otherwise it returns the base list unchanged.
 * The info sheet gets settings, notes, errors, tolerances and per-point summaries. The data sheet
 * gets fixed-grid blocks per set point and round trip, and GetData_TestDataSinglePointInfo fills
 * the ascending and descending halves into the same list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Util;

namespace Cal2.Wpf.Business.ExportData
{
	/// <summary>
	/// Cell positions are hard-coded throughout. Moving a block in the template means changing its
	/// base row or column here and every offset derived from it.
	/// </summary>
	public class JJG226_2001_ExportData : TemperatureExportDataBase, ModuleBase.ITelveria
	{
        /// <summary>
        /// Keeps the base UUT cells and adds accuracy at row 13 and resolution at row 15, both in
        /// column 3. This happens only when the UUT info is a BimetalThermometerInfo; any other UUT
        /// type gets just the base cells.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            var values = base.GetInfo_UUTInfo_UUTIndexInfo();

            if (CalRecord.UUTInfo is BimetalThermometerInfo uutInfoView)
            {
                values.Add(new NPOIValue(InfoSheetName, 13, 3, uutInfoView.Accuracy));
                // Resolution is turned into text before writing, while Accuracy is passed through
                // as it is.
                values.Add(new NPOIValue(InfoSheetName, 15, 3, uutInfoView.Resolution.ToString()));
            }
            return values;
        }

        /// <summary>
        /// Starts from an empty list instead of the base result, so the base class's config cells
        /// are not part of what this override returns. All cells go in column 15.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            var values = new List<NPOIValue>();

            // TestData must be a JJG226_2001_TestData here. The as cast gives null for any other
            // type, and the member accesses below would then throw.
            var testDataView1 = TestData as JJG226_2001_TestData;
            values.Add(new NPOIValue(InfoSheetName, 3, 15, testDataView1.SetPointUnitString));
            values.Add(new NPOIValue(InfoSheetName, 7, 15, testDataView1.TestItemOfIndicator.CalibrationItemProfile.Cycles));
            // The profile must be a TemperatureCalibrationProfile for the same reason; its
            // PointDivisionMethod is written as text.
            values.Add(new NPOIValue(InfoSheetName, 9, 15, (testDataView1.Profile as TemperatureCalibrationProfile).PointDivisionMethod.ToString()));
            values.Add(new NPOIValue(InfoSheetName, 11, 15, testDataView1.TestItemOfIndicator.CalibrationItemProfile.Groups));
            values.Add(new NPOIValue(InfoSheetName, 13, 15, testDataView1.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups));
            // Writes the number of indicator set points, not a configured count.
            values.Add(new NPOIValue(InfoSheetName, 15, 15, testDataView1.TestItemOfIndicator.SetPointDatas.Count));
            // The switch cycle and point-count cells at rows 25 and 27 are always written. When
            // the switch item is NotCalibration they get 0 instead of the profile and set-point
            // values.
            if (testDataView1.TestItemOfSwitch.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration)
            {
                values.Add(new NPOIValue(InfoSheetName, 25, 15, testDataView1.TestItemOfSwitch.CalibrationItemProfile.Cycles));
                values.Add(new NPOIValue(InfoSheetName, 27, 15, testDataView1.TestItemOfSwitch.SetPointDatas.Count));
            }
            else
            {
                values.Add(new NPOIValue(InfoSheetName, 25, 15, 0));
                values.Add(new NPOIValue(InfoSheetName, 27, 15, 0));
            }

            return values;
        }

        /// <summary>
        /// Writes two blocks into the info sheet, both based on column 39. The first block has ten
        /// items: their setting text goes in column 39 and their notes in column 40. The second
        /// block holds each item's error string and tolerance one above the other. If TestData is
        /// some other type, only the base cells are returned.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            var values = base.GetInfo_CalibrationResultInfo();

            if (TestData is JJG226_2001_TestData testDataView2)
            {
                // With row 3, the ten items go to rows 5 through 14 (row + 2 to row + 11). The
                // order is appearance, reading error, hysteresis, data difference, angular
                // adjustment, set-point error, differential gap, switch repeatability, thermal
                // stability, then insulation resistance.
                int row = 3;
                int col = 39;
                values.Add(new NPOIValue(InfoSheetName, row + 2, col, GetCalItemSettingTxt(testDataView2.TestItemOfAppearanceCheck)));
                values.Add(new NPOIValue(InfoSheetName, row + 3, col, GetCalItemSettingTxt(testDataView2.TestItemOfIndicator.TestItemOfReadingError)));
                values.Add(new NPOIValue(InfoSheetName, row + 4, col, GetCalItemSettingTxt(testDataView2.TestItemOfIndicator.TestItemOfHysteresisError)));
                values.Add(new NPOIValue(InfoSheetName, row + 5, col, GetCalItemSettingTxt(testDataView2.TestItemOfIndicator.TestItemOfDataDifference)));
                values.Add(new NPOIValue(InfoSheetName, row + 6, col, GetCalItemSettingTxt(testDataView2.TestItemOfAngularAdjustmentError)));
                values.Add(new NPOIValue(InfoSheetName, row + 7, col, GetCalItemSettingTxt(testDataView2.TestItemOfSwitch.TestItemOfSetPointError)));
                values.Add(new NPOIValue(InfoSheetName, row + 8, col, GetCalItemSettingTxt(testDataView2.TestItemOfSwitch.TestItemOfDifferentialGap)));
                values.Add(new NPOIValue(InfoSheetName, row + 9, col, GetCalItemSettingTxt(testDataView2.TestItemOfSwitch.TestItemOfSwitchRepeatabilityError)));
                values.Add(new NPOIValue(InfoSheetName, row + 10, col, GetCalItemSettingTxt(testDataView2.TestItemOfThermalStability)));
                values.Add(new NPOIValue(InfoSheetName, row + 11, col, GetCalItemSettingTxt(testDataView2.TestItemOfInsulationResistance)));

                values.Add(new NPOIValue(InfoSheetName, row + 2, col + 1, testDataView2.TestItemOfAppearanceCheck.Note));
                values.Add(new NPOIValue(InfoSheetName, row + 3, col + 1, testDataView2.TestItemOfIndicator.TestItemOfReadingError.Note));
                values.Add(new NPOIValue(InfoSheetName, row + 4, col + 1, testDataView2.TestItemOfIndicator.TestItemOfHysteresisError.Note));
                values.Add(new NPOIValue(InfoSheetName, row + 5, col + 1, testDataView2.TestItemOfIndicator.TestItemOfDataDifference.Note));
                values.Add(new NPOIValue(InfoSheetName, row + 6, col + 1, testDataView2.TestItemOfAngularAdjustmentError.Note));
                values.Add(new NPOIValue(InfoSheetName, row + 7, col + 1, testDataView2.TestItemOfSwitch.TestItemOfSetPointError.Note));
                values.Add(new NPOIValue(InfoSheetName, row + 8, col + 1, testDataView2.TestItemOfSwitch.TestItemOfDifferentialGap.Note));
                values.Add(new NPOIValue(InfoSheetName, row + 9, col + 1, testDataView2.TestItemOfSwitch.TestItemOfSwitchRepeatabilityError.Note));
                values.Add(new NPOIValue(InfoSheetName, row + 10, col + 1, testDataView2.TestItemOfThermalStability.Note));
                values.Add(new NPOIValue(InfoSheetName, row + 11, col + 1, testDataView2.TestItemOfInsulationResistance.Note));

                // row becomes 23, so the error/tolerance block takes rows 25 through 40. The
                // differential gap uses three rows (lower, upper, binding tolerance), which is why
                // the rows after it shift by one more.
                row = 3 + 8 + 12;

                values.Add(new NPOIValue(InfoSheetName, row + 2, col, testDataView2.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                values.Add(new NPOIValue(InfoSheetName, row + 3, col, testDataView2.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                values.Add(new NPOIValue(InfoSheetName, row + 4, col, testDataView2.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                values.Add(new NPOIValue(InfoSheetName, row + 5, col, testDataView2.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                values.Add(new NPOIValue(InfoSheetName, row + 6, col, testDataView2.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                values.Add(new NPOIValue(InfoSheetName, row + 7, col, testDataView2.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
                values.Add(new NPOIValue(InfoSheetName, row + 8, col, testDataView2.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr));
                values.Add(new NPOIValue(InfoSheetName, row + 9, col, testDataView2.TestItemOfSwitch.TestItemOfSetPointError.Tolerance.BindingString));
                values.Add(new NPOIValue(InfoSheetName, row + 10, col, testDataView2.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr));
                values.Add(new NPOIValue(InfoSheetName, row + 11, col, testDataView2.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.LowerString));
                values.Add(new NPOIValue(InfoSheetName, row + 12, col, testDataView2.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.UpperString));
                values.Add(new NPOIValue(InfoSheetName, row + 13, col, testDataView2.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.BindingString));
                values.Add(new NPOIValue(InfoSheetName, row + 14, col, testDataView2.TestItemOfSwitch.TestItemOfSwitchRepeatabilityError.ErrorStr));
                values.Add(new NPOIValue(InfoSheetName, row + 15, col, testDataView2.TestItemOfSwitch.TestItemOfSwitchRepeatabilityError.Tolerance.BindingString));
                // A NaN insulation-resistance value is written as an empty string, so the cell
                // does not show the text NaN. Any other value is written as text.
                values.Add(new NPOIValue(InfoSheetName, row + 16, col, double.IsNaN(testDataView2.TestItemOfInsulationResistance.Value) ? "" : testDataView2.TestItemOfInsulationResistance.Value.ToString()));
                values.Add(new NPOIValue(InfoSheetName, row + 17, col, double.IsNaN(testDataView2.TestItemOfAngularAdjustmentError.Value) ? "" : testDataView2.TestItemOfAngularAdjustmentError.Value.ToString()));
            }

            return values;
        }

        /// <summary>
        /// Fills two per-point tables on the info sheet, one row per set point starting at row 3.
        /// The indicator table uses columns 43 to 45 and the switch table uses columns 46 to 48.
        /// For example, the third set point (i = 2) lands on row 5.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            var values = base.GetInfo_CalibrationResultData();

            if (!(TestData is JJG226_2001_TestData testDataView6))
                return values;

            var row = 3;
            var col = 43;
            // The loop stops at the first entry that is not a
            // BimetalThermometerSetPointDataFinalResult. Any entries after it are skipped even if
            // they have the right type.
            for (var i = 0; i < testDataView6.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                if (!(testDataView6.TestItemOfIndicator.SetPointDatas[i] is BimetalThermometerSetPointDataFinalResult bimetalThermometerSetPointDataFinalResult))
                {
                    break;
                }

                values.Add(new NPOIValue(InfoSheetName, row + i, col, bimetalThermometerSetPointDataFinalResult.CalibrationPoint.BindingSetPoint));
                
                // Only the first round trip is read. If there is none, FirstOrDefault yields null
                // and both deltas stay null, so their cells are not added. The same happens if a
                // half is not a ThermometerSetPointDataBase.
                var ascSetPoint = bimetalThermometerSetPointDataFinalResult.RoundTripSetPointData.FirstOrDefault()?.AscSetPointData as ThermometerSetPointDataBase;
                var descSetPoint = bimetalThermometerSetPointDataFinalResult.RoundTripSetPointData.FirstOrDefault()?.DescSetPointData as ThermometerSetPointDataBase;
                if (ascSetPoint != null) values.Add(new NPOIValue(InfoSheetName, row + i, col + 1, ascSetPoint.Delta_tString));
                if (descSetPoint != null) values.Add(new NPOIValue(InfoSheetName, row + i, col + 2, descSetPoint.Delta_tString));
            }

            // Row starts again at 3 because the switch table sits beside the indicator table
            // rather than below it.
            row = 3;
            col = 46;
            for (var i = 0; i < testDataView6.TestItemOfSwitch.SetPointDatas.Count; i++)
            {
                // As with the indicator table, the first entry that is not a
                // BimetalThermometerSwitchSetPointData ends the loop.
                if (!(testDataView6.TestItemOfSwitch.SetPointDatas[i] is BimetalThermometerSwitchSetPointData bimetalThermometerSetPointDataFinalResult))
                {
                    break;
                }

                values.Add(new NPOIValue(InfoSheetName, row + i, col, bimetalThermometerSetPointDataFinalResult.CalibrationPoint.BindingSetPoint));
                values.Add(new NPOIValue(InfoSheetName, row + i, col + 1, bimetalThermometerSetPointDataFinalResult.SetPointErrorString));
                values.Add(new NPOIValue(InfoSheetName, row + i, col + 2, bimetalThermometerSetPointDataFinalResult.DifferentialGapString));
            }

            return values;
        }

        /// <summary>
        /// Writes the per-item summary onto a data sheet named by the caller, in two columns.
        /// Column 2 holds error and tolerance strings in rows 2 to 17. Column 6 holds the setting
        /// text of the ten items in rows 2 to 11, in the same item order as the info sheet.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            var values = base.GetData_TestItemInfo(testDataBase, sheetName);

            if (testDataBase is JJG226_2001_TestData testData)
            {
                values.Add(new NPOIValue(sheetName, 2, 2, testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                values.Add(new NPOIValue(sheetName, 3, 2, testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));

                values.Add(new NPOIValue(sheetName, 4, 2, testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                values.Add(new NPOIValue(sheetName, 5, 2, testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));

                values.Add(new NPOIValue(sheetName, 6, 2, testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                values.Add(new NPOIValue(sheetName, 7, 2, testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));

                values.Add(new NPOIValue(sheetName, 8, 2, testData.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr));
                values.Add(new NPOIValue(sheetName, 9, 2, testData.TestItemOfSwitch.TestItemOfSetPointError.Tolerance.BindingString));

                values.Add(new NPOIValue(sheetName, 10, 2, testData.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr));
                // The differential gap has a lower and an upper tolerance instead of one binding
                // string, so it takes rows 11 and 12. The maximum dead-band deviation then goes at
                // row 13.
                values.Add(new NPOIValue(sheetName, 11, 2, testData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.LowerString));
                values.Add(new NPOIValue(sheetName, 12, 2, testData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.UpperString));

                values.Add(new NPOIValue(sheetName, 13, 2, testData.TestItemOfSwitch.GetMaxDeadBandDeviation()));

                values.Add(new NPOIValue(sheetName, 14, 2, testData.TestItemOfSwitch.TestItemOfSwitchRepeatabilityError.ErrorStr));
                values.Add(new NPOIValue(sheetName, 15, 2, testData.TestItemOfSwitch.TestItemOfSwitchRepeatabilityError.Tolerance.BindingString));
                // NaN is blanked the same way as on the info sheet.
                values.Add(new NPOIValue(sheetName, 16, 2, double.IsNaN(testData.TestItemOfInsulationResistance.Value) ? "" : testData.TestItemOfInsulationResistance.Value.ToString()));
                values.Add(new NPOIValue(sheetName, 17, 2, testData.TestItemOfAngularAdjustmentError.Value));

                values.Add(new NPOIValue(sheetName, 2, 6, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheck)));
                values.Add(new NPOIValue(sheetName, 3, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));
                values.Add(new NPOIValue(sheetName, 4, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError)));
                values.Add(new NPOIValue(sheetName, 5, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference)));
                values.Add(new NPOIValue(sheetName, 6, 6, GetCalItemSettingTxt(testData.TestItemOfAngularAdjustmentError)));
                values.Add(new NPOIValue(sheetName, 7, 6, GetCalItemSettingTxt(testData.TestItemOfSwitch.TestItemOfSetPointError)));
                values.Add(new NPOIValue(sheetName, 8, 6, GetCalItemSettingTxt(testData.TestItemOfSwitch.TestItemOfDifferentialGap)));
                values.Add(new NPOIValue(sheetName, 9, 6, GetCalItemSettingTxt(testData.TestItemOfSwitch.TestItemOfSwitchRepeatabilityError)));
                values.Add(new NPOIValue(sheetName, 10, 6, GetCalItemSettingTxt(testData.TestItemOfThermalStability)));
                values.Add(new NPOIValue(sheetName, 11, 6, GetCalItemSettingTxt(testData.TestItemOfInsulationResistance)));
            }
            
            return values;
        }

        /// <summary>
        /// Writes the detailed data-sheet grid. Indicator set points each get an 8-column band
        /// starting at column 5, so set point i begins at column 5 + 8·i. Inside each band, every
        /// round trip gets an 81-row block. Switch set points get their own bands, starting at
        /// column 4, in rows 23 to 80. The method also tracks which indicator point has the largest
        /// uncertainty and writes it once as the sheet-level uncertainty.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            var values = base.GetData_TestDataInfo(testDataBase, sheetName);

            if (!(testDataBase is JJG226_2001_TestData testData))
                return values;

            // Stays -1 when no processed indicator point has an uncertainty; in that case rows 18
            // and 19 are not written.
            int index = -1;
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                // Stops at the first entry that is not a final result. index can therefore only
                // point at entries before that one.
                if (!(testData.TestItemOfIndicator.SetPointDatas[i] is BimetalThermometerSetPointDataFinalResult finalResult))
                {
                    break;
                }

                // The summary rows sit at rows 148 to 161 around base row 151. For example, the
                // second point (i = 1) uses column 13 for values and column 14 for units.
                int row = 151;
                int col = 5 + 8 * i;

                // The shared unit header is written once, at row 146 column 7, using the first
                // point's unit.
                if (i == 0) values.Add(new NPOIValue(sheetName, row - 5, 7, finalResult.TemperatureSetPoint.Unit));
                values.Add(new NPOIValue(sheetName, row - 3, col, finalResult.CalibrationPoint.BindingSetPoint));
                values.Add(new NPOIValue(sheetName, row, col, finalResult.AverageString));
                values.Add(new NPOIValue(sheetName, row + 1, col, finalResult.ToleranceOfDifference.BindingString));
                values.Add(new NPOIValue(sheetName, row + 2, col, finalResult.DifferenceString));

                values.Add(new NPOIValue(sheetName, row + 3, col, finalResult.ToleranceOfMaxReadingError.BindingString));
                values.Add(new NPOIValue(sheetName, row + 4, col, finalResult.MaxReadingErrorStr));

                values.Add(new NPOIValue(sheetName, row + 5, col, finalResult.ToleranceOfHysteresisError.BindingString));
                values.Add(new NPOIValue(sheetName, row + 6, col, finalResult.HysteresisErrorStr));

                // Only Passed equal to true gives Pass. Any other value gives UnPass, so the
                // conclusion cell is always filled.
                var passStatus = finalResult.Passed == true ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                values.Add(new NPOIValue(sheetName, row + 10, col, GetCalItemSettingTxt(passStatus, "Conclusion", true)));

                // Uncertainty cells, and the candidate for the sheet-level uncertainty, exist only
                // for points whose Uncertainty is set.
                if (finalResult.Uncertainty != null)
                {
                    values.Add(new NPOIValue(sheetName, row + 7, col, finalResult.UncertaintyString));
                    values.Add(new NPOIValue(sheetName, row + 7, col + 1, finalResult.Uncertainty.Uncertainty.Unit));

                    values.Add(new NPOIValue(sheetName, row + 8, col, finalResult.Uncertainty.K));
                    values.Add(new NPOIValue(sheetName, row + 9, col, $"U={finalResult.UncertaintyString}{finalResult.Uncertainty.Uncertainty.Unit}" +
                                                                      $" , k={finalResult.Uncertainty.K}"));

                    // The first point with an uncertainty sets index. A later point replaces it
                    // only when its uncertainty value is strictly larger, so a tie keeps the
                    // earlier point.
                    if (index == -1)
                    {
                        index = i;
                    }
                    else if (testData.TestItemOfIndicator.SetPointDatas[index].Uncertainty.Uncertainty.Value < finalResult.Uncertainty.Uncertainty.Value)
                    {
                        index = i;
                    }
                }

                // From here, col is the unit column beside each value written in rows 151 to 157.
                col++;
                values.Add(new NPOIValue(sheetName, row, col, finalResult.TemperatureSetPoint.Unit));
                values.Add(new NPOIValue(sheetName, row + 1, col, finalResult.MaxDifferenceUnitStr));
                values.Add(new NPOIValue(sheetName, row + 2, col, finalResult.MaxDifferenceUnitStr));
                values.Add(new NPOIValue(sheetName, row + 3, col, finalResult.TemperatureSetPoint.Unit));
                values.Add(new NPOIValue(sheetName, row + 4, col, finalResult.TemperatureSetPoint.Unit));
                values.Add(new NPOIValue(sheetName, row + 5, col, finalResult.TemperatureSetPoint.Unit));
                values.Add(new NPOIValue(sheetName, row + 6, col, finalResult.TemperatureSetPoint.Unit));

                // Round-trip blocks start at row 182 + 81·j, so j = 0 starts at 182 and j = 1 at
                // 263. The first entry that is not a BimetalThermometerRoundTripSetPointData ends
                // this inner loop.
                for (int j = 0; j < finalResult.RoundTripSetPointData.Count; j++)
                {
                    if (!(finalResult.RoundTripSetPointData[j] is BimetalThermometerRoundTripSetPointData bimetalThermometerRoundTripSetPointData))
                    {
                        break;
                    }

                    int sRow = 182 + 81 * j;
                    int sCol = 5 + 8 * i;

                    // Each round-trip block gets its unit header once, at sRow - 8 in column 7,
                    // taken from the first set point.
                    if (i == 0) values.Add(new NPOIValue(sheetName, sRow - 8, 7, bimetalThermometerRoundTripSetPointData.TemperatureSetPoint.Unit));
                    values.Add(new NPOIValue(sheetName, sRow - 6, sCol, bimetalThermometerRoundTripSetPointData.CalibrationPoint.BindingSetPoint));

                    // The ascending half fills columns sCol to sCol + 2 and the descending half
                    // fills sCol + 4 to sCol + 6. Both are added to values in place.
                    GetData_TestDataSinglePointInfo(values, bimetalThermometerRoundTripSetPointData.AscSetPointData, sheetName, sRow, sCol);
                    GetData_TestDataSinglePointInfo(values, bimetalThermometerRoundTripSetPointData.DescSetPointData, sheetName, sRow, sCol + 4);

                    // Moves sRow by the same +47 that GetData_TestDataSinglePointInfo applies to
                    // its detail rows. For j = 0, the rows below become 241, 243 and 244. These
                    // are offsets 12, 14 and 15 in the detail area, which the single-point method
                    // leaves unused.
                    sRow += 47;

                    values.Add(new NPOIValue(sheetName, 12 + sRow, sCol, bimetalThermometerRoundTripSetPointData.MaxReadingErrorStr));
                    values.Add(new NPOIValue(sheetName, 12 + sRow, sCol + 2, bimetalThermometerRoundTripSetPointData.TemperatureSetPoint.Unit));

                    values.Add(new NPOIValue(sheetName, 14 + sRow, sCol, bimetalThermometerRoundTripSetPointData.ToleranceOfHysteresisError.BindingString));
                    values.Add(new NPOIValue(sheetName, 14 + sRow, sCol + 2, bimetalThermometerRoundTripSetPointData.TemperatureSetPoint.Unit));
                    values.Add(new NPOIValue(sheetName, 15 + sRow, sCol, bimetalThermometerRoundTripSetPointData.HysteresisErrorStr));
                    values.Add(new NPOIValue(sheetName, 15 + sRow, sCol + 2, bimetalThermometerRoundTripSetPointData.TemperatureSetPoint.Unit));
                }
            }

            // Writes the largest uncertainty found, with its unit and coverage factor K, at rows
            // 18 and 19. This happens only when index was set.
            if (index != -1)
            {
                values.Add(new NPOIValue(sheetName, 18, 2, testData.TestItemOfIndicator.SetPointDatas[index].UncertaintyString));
                values.Add(new NPOIValue(sheetName, 18, 3, testData.TestItemOfIndicator.SetPointDatas[index].Uncertainty.Uncertainty.Unit));
                values.Add(new NPOIValue(sheetName, 19, 2, testData.TestItemOfIndicator.SetPointDatas[index].Uncertainty.K));
            }

            for (int i = 0; i < testData.TestItemOfSwitch.SetPointDatas.Count; i++)
            {
                if (!(testData.TestItemOfSwitch.SetPointDatas[i] is BimetalThermometerSwitchSetPointData finalResult))
                {
                    break;
                }

                // row is 40. Switch point i uses column 4 + 8·i for high switching values and 8 +
                // 8·i for low ones, so each point also spans 8 columns.
                int row = 31 + 9 * 1;
                int col = 4 + 8 * i;

                if (i == 0) values.Add(new NPOIValue(sheetName, row - 8, 6, finalResult.TemperatureSetPoint.Unit));
                values.Add(new NPOIValue(sheetName, row - 6, col, finalResult.CalibrationPoint.BindingSetPoint));
                values.Add(new NPOIValue(sheetName, row, col, finalResult.TemperatureSetPoint.Unit));
                // Readings fill rows 41 onward, one per row, and the average sits at row 61.
                // Twenty readings fit before the average row.
                for (int j = 0; j < finalResult.HighSwitchingValue.Count; j++)
                {
                    values.Add(new NPOIValue(sheetName, row + 1 + j, col, finalResult.HighSwitchingValue[j].BindingString));
                }

                values.Add(new NPOIValue(sheetName, row + 21, col, finalResult.HighSwitchingValueAverageString));

                col = 8 + 8 * i;
                values.Add(new NPOIValue(sheetName, row, col, finalResult.TemperatureSetPoint.Unit));
                for (int j = 0; j < finalResult.LowSwitchingValue.Count; j++)
                {
                    values.Add(new NPOIValue(sheetName, row + 1 + j, col, finalResult.LowSwitchingValue[j].BindingString));
                }

                values.Add(new NPOIValue(sheetName, row + 21, col, finalResult.LowSwitchingValueAverageString));

                // The reference and result rows start at 63, back in the high-value column of this
                // point.
                row += 23;
                col = 4 + 8 * i;
                // A missing Reference leaves these device cells null instead of throwing.
                values.Add(new NPOIValue(sheetName, row, col, finalResult.Reference?.DeviceName));
                values.Add(new NPOIValue(sheetName, row + 1, col, finalResult.Reference?.TempSensorGraduation));
                values.Add(new NPOIValue(sheetName, row + 2, col, finalResult.Reference?.TempGrade));
                values.Add(new NPOIValue(sheetName, row + 3, col, finalResult.Reference?.DeviceNo));
                values.Add(new NPOIValue(sheetName, row + 4, col, finalResult.Reference?.CertNo));
                // The null test covers both a missing Reference and a missing due date. Reference
                // is only dereferenced when both exist.
                values.Add(new NPOIValue(sheetName, row + 5, col, finalResult.Reference?.DueDate == null ? null : finalResult.Reference.DueDate));

                values.Add(new NPOIValue(sheetName, row + 6, col, finalResult.ToleranceOfSetPointError.BindingString));
                values.Add(new NPOIValue(sheetName, row + 6, col + 2, finalResult.TemperatureSetPoint.Unit));
                values.Add(new NPOIValue(sheetName, row + 7, col, finalResult.HighSwitchingSetPointErrorString));
                values.Add(new NPOIValue(sheetName, row + 7, col + 2, finalResult.TemperatureSetPoint.Unit));
                values.Add(new NPOIValue(sheetName, row + 7, col + 4, finalResult.LowSwitchingSetPointErrorString));
                values.Add(new NPOIValue(sheetName, row + 7, col + 6, finalResult.TemperatureSetPoint.Unit));
                values.Add(new NPOIValue(sheetName, row + 8, col, finalResult.SetPointErrorString));
                values.Add(new NPOIValue(sheetName, row + 8, col + 2, finalResult.TemperatureSetPoint.Unit));

                // The differential gap has lower and upper tolerance rows in place of a single
                // binding tolerance, matching the other sheets.
                values.Add(new NPOIValue(sheetName, row + 9, col, finalResult.ToleranceOfDifferentialGap.LowerString));
                values.Add(new NPOIValue(sheetName, row + 9, col + 2, finalResult.TemperatureSetPoint.Unit));
                values.Add(new NPOIValue(sheetName, row + 10, col, finalResult.ToleranceOfDifferentialGap.UpperString));
                values.Add(new NPOIValue(sheetName, row + 10, col + 2, finalResult.TemperatureSetPoint.Unit));
                values.Add(new NPOIValue(sheetName, row + 11, col, finalResult.DifferentialGapString));
                values.Add(new NPOIValue(sheetName, row + 11, col + 2, finalResult.TemperatureSetPoint.Unit));
                values.Add(new NPOIValue(sheetName, row + 12, col, finalResult.DifferentialAverageGapString));
                values.Add(new NPOIValue(sheetName, row + 12, col + 2, finalResult.TemperatureSetPoint.Unit));
                values.Add(new NPOIValue(sheetName, row + 13, col, finalResult.DeadBandDeviationString));
                values.Add(new NPOIValue(sheetName, row + 13, col + 2, finalResult.TemperatureSetPoint.Unit));
                values.Add(new NPOIValue(sheetName, row + 14, col, finalResult.ToleranceOfRepeatabilityError.BindingString));
                values.Add(new NPOIValue(sheetName, row + 14, col + 2, finalResult.TemperatureSetPoint.Unit));
                values.Add(new NPOIValue(sheetName, row + 15, col, finalResult.RepeatabilityErrorString));
                values.Add(new NPOIValue(sheetName, row + 15, col + 2, finalResult.TemperatureSetPoint.Unit));

                // The upper and lower set points are filled only when the calibration point is a
                // TemperatureSwitchCalPointInfo; otherwise both cells get null.
                values.Add(new NPOIValue(sheetName, row + 16, col, (finalResult.CalibrationPoint as TemperatureSwitchCalPointInfo)?.UpperSetPoint));
                values.Add(new NPOIValue(sheetName, row + 16, col + 2, (finalResult.CalibrationPoint as TemperatureSwitchCalPointInfo)?.LowerSetPoint));

                // A missing start or finish date writes null rather than a converted string.
                values.Add(new NPOIValue(sheetName, row + 17, col, finalResult.StartTestDate == null ? null : finalResult.StartTestDate.ToString()));
                values.Add(new NPOIValue(sheetName, row + 17, col + 1, finalResult.FinishTestDate == null ? null : finalResult.FinishTestDate.ToString()));
                values.Add(new NPOIValue(sheetName, row + 17, col + 2, finalResult.TestElapsedTime?.ToString()));
            }

            return values;
        }

        /// <summary>
        /// Appends one half-round-trip's cells to data and returns the same list. Anything that is
        /// not a BimetalThermometerSetPointData, null included, adds nothing. The reading area
        /// covers offsets 0 to 45 and the details start at offset 47.
        /// </summary>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data,
            TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int startRow, int startColumn)
        {
            if (!(sPBase is BimetalThermometerSetPointData sp))
                return data;

            data.Add(new NPOIValue(sheetName, startRow, startColumn, sp.TemperatureSetPoint.Unit));
            // UUT readings start one row below the unit cell, and the UUT average is at offset 21,
            // so twenty readings fit.
            for (int i = 0; i < sp.UUTData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + i + 1, startColumn, sp.UUTData[i].BindingString));
            }

            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, sp.UUTAverageString));

            // Reference readings start at offset 25 below their unit cell at offset 24, and their
            // average is at offset 45, which again leaves room for twenty readings.
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, sp.TemperatureSetPoint.Unit));
            for (int i = 0; i < sp.RefData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + i + 25, startColumn, sp.RefData[i].BindingString));
            }

            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, sp.RefAverageString));

            // Details go at offsets 0 to 17 from here. Offsets 12, 14 and 15 are left for the
            // round-trip summary written by the caller.
            startRow += 47;
            data.Add(new NPOIValue(sheetName, startRow, startColumn, sp.Reference?.DeviceName));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, sp.NominalRefEValueString));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn + 2, sp.NominalRefEValueUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, sp.RefDCValueString));
            // The combined unit (NominalRefEValueUnitString, a slash, then the temperature unit)
            // is written only when a nominal value string exists; otherwise the cell is empty.
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn + 2,
                    string.IsNullOrEmpty(sp.NominalRefEValueString) ? string.Empty : $@"{sp.NominalRefEValueUnitString}/{sp.TemperatureSetPoint.Unit}"));
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, sp.Reference?.TempSensorGraduation));
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, sp.Reference?.TempGrade));

            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, sp.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, sp.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, sp.Reference?.DueDate == null ? null : sp.Reference.DueDate));

            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, sp.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn + 2, sp.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, sp.RealTemperatureDeviationString));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 1, sp.RealTemperatureCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 2, sp.TemperatureSetPoint.Unit));

            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, sp.ToleranceValue.BindingString));
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 2, sp.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn, sp.Delta_tString));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 2, sp.TemperatureSetPoint.Unit));

            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn, sp.Corrected_tString));
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn + 2, sp.TemperatureSetPoint.Unit));

            // A TemperatureGauge reference uses RefCorrectionValue; every other reference type
            // uses ERefCorrectionValue.
            data.Add(new NPOIValue(sheetName, startRow + 16, startColumn,
                sp.ReferenceType == TSetPointReferenceType.TemperatureGauge ? sp.RefCorrectionValue : sp.ERefCorrectionValue));
            data.Add(new NPOIValue(sheetName, startRow + 16, startColumn + 2, sp.RefDataUnitString));

            // Null dates give null cells, as in the switch block.
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn, sp.StartTestDate == null ? null : sp.StartTestDate.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 1, sp.FinishTestDate == null ? null : sp.FinishTestDate.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 2, sp.TestElapsedTime?.ToString()));

            return data;
        }

        /// <summary>
        /// Adds JJG226_2001 result lines to the cover section of the test data that GetTestData
        /// returns for isAsLeft. Each value first goes through GetStrValue to get a unit.
        /// </summary>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            List<NPOIValue> values = base.GetCoverResultInfo(isAsLeft);

            if (GetTestData(isAsLeft) is JJG226_2001_TestData testData)
            {
                values.AddRange(GetCoverParamResult(CoverResultItem.INDICATOR_ERROR, GetStrValue(testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr, testData), isAsLeft));
                // The hysteresis line is added only for round-trip tests. The reading-error,
                // data-difference and dead-band lines are always added.
                if (testData.IsRoundTrip)
                {
                    values.AddRange(GetCoverParamResult(CoverResultItem.HYSTERESIS_ERROR, GetStrValue(testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr, testData), isAsLeft));
                }
                values.AddRange(GetCoverParamResult(CoverResultItem.REPEATABILITY_ERROR, GetStrValue(testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr, testData), isAsLeft));
                values.AddRange(GetCoverParamResult(CoverResultItem.DEADBAND_ERROR, GetStrValue(testData.TestItemOfSwitch.GetMaxDeadBandDeviation(), testData), isAsLeft));
            }

            return values;
        }

        /// <summary>
        /// Returns an empty string for null or empty input. Otherwise it appends the unit of the
        /// first indicator set point when that point is a final result; for example, "0.5" gets
        /// that point's unit directly after it. If the first point is missing or of another type,
        /// the value is returned unchanged.
        /// </summary>
        private string GetStrValue(string value, JJG226_2001_TestData testData)
        {
            if (string.IsNullOrEmpty(value))
                return "";

            if (testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault() is BimetalThermometerSetPointDataFinalResult finalResult)
            {
                return value + finalResult.TemperatureSetPoint.Unit;
            }

            return value;
        }
	}
}
