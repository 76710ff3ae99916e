/*
 * Fills a calibration certificate spreadsheet template for a pressure-filled thermometer record,
 * as lists of NPOIValue cells, each naming a sheet, a row, a column and a value. Each override
 * takes the cells the TemperatureExportDataBase version builds and appends the cells specific to
 * JJG310_2002_TestData: UUT fields, profile settings, pass/fail text, indicator and switch
 * results, and per-point raw readings. Indicator points and switch points each get a fixed-width
 * column block per point index, with rows fixed by the template. GetData_TestDataInfo calls
 * GetData_TestDataSinglePointInfo once for each rising and falling reading set. GetCoverResultInfo
 * uses GetStrValue to add the first point's temperature unit to the cover values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;

using Cal2.MetrologyBase;

using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.Profiles.Temperature;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Every method here only adds cells to lists. Row and column numbers are coordinates in the
    /// template, so they must change together with the template layout.
    /// </summary>
    public class JJG310_2002_ExportData : TemperatureExportDataBase, ITelveria
    {
        #region 模板赋值数据

        #region 模板前页赋值
        /// <summary>
        /// 模板前页-UUT信息
        /// </summary>
        /// <returns></returns>
        override protected List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            // The base list comes first, so the cells added below go after the shared UUT cells.
            // If both set the same cell, the order of the list decides which value the writer sees
            // last.
            var list = base.GetInfo_UUTInfo_UUTIndexInfo();
            // These extra cells are added only when the UUT info is the pressure-filled
            // thermometer type. For any other UUT type the base list is returned unchanged.
            if (CalRecord.UUTInfo is PressureFilledThermometerInfo uutInfo)
            {
                // Sub-type, accuracy and resolution go in column 3, on every second row from 13 to
                // 17.
                list.Add(new NPOIValue(InfoSheetName, 13, 3, uutInfo.SubUUTType));
                list.Add(new NPOIValue(InfoSheetName, 15, 3, uutInfo.Accuracy));
                list.Add(new NPOIValue(InfoSheetName, 17, 3, uutInfo.Resolution.ToString()));
            }

            return list;
        }

        /// <summary>
        /// 模板前页-校准信息
        /// </summary>
        /// <returns></returns>
        override protected List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            // Unlike the other overrides, this one starts from an empty list. None of the base
            // method's configuration cells are kept.
            var list = new List<NPOIValue>();
            // The as cast gives null when TestData is not JJG310_2002_TestData. Every line below
            // dereferences it, so this method needs that type.
            var testDataBase = TestData as JJG310_2002_TestData;
            list.Add(new NPOIValue(InfoSheetName, 3, 15, testDataBase.SetPointUnitString));
            // Cycles, groups and down-trip groups come from the indicator test item's profile. The
            // point-division method comes from the test data's profile, cast to
            // TemperatureCalibrationProfile.
            list.Add(new NPOIValue(InfoSheetName, 7, 15, testDataBase.TestItemOfIndicator.CalibrationItemProfile.Cycles));
            list.Add(new NPOIValue(InfoSheetName, 9, 15, (testDataBase.Profile as TemperatureCalibrationProfile).PointDivisionMethod.ToString()));
            list.Add(new NPOIValue(InfoSheetName, 11, 15, testDataBase.TestItemOfIndicator.CalibrationItemProfile.Groups));
            list.Add(new NPOIValue(InfoSheetName, 13, 15, testDataBase.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups));
            // Writes the number of indicator calibration points, not a profile setting.
            list.Add(new NPOIValue(InfoSheetName, 15, 15, testDataBase.TestItemOfIndicator.SetPointDatas.Count));
            // Switch settings are written only when the switch test item was calibrated. Any
            // status other than NotCalibration counts.
            if (testDataBase.TestItemOfSwitch.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration)
            {
                list.Add(new NPOIValue(InfoSheetName, 25, 15, testDataBase.TestItemOfSwitch.CalibrationItemProfile.Cycles));
                list.Add(new NPOIValue(InfoSheetName, 27, 15, testDataBase.TestItemOfSwitch.SetPointDatas.Count));
            }
            else
            {
                // When the switch was not calibrated, the cycles and point-count cells get 0
                // instead of being left blank.
                list.Add(new NPOIValue(InfoSheetName, 25, 15, 0));
                list.Add(new NPOIValue(InfoSheetName, 27, 15, 0));
            }

            return list;
        }

        /// <summary>
        /// 模板前页-校准结果
        /// </summary>
        /// <returns></returns>
        override protected List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // Two blocks go in column 39: pass/fail setting text in rows 5–11, and measured
            // results with tolerances in rows 25–37.
            var list = base.GetInfo_CalibrationResultInfo();
            if (TestData is JJG310_2002_TestData testDataBase)
            {
                // StartRow is a base offset. The first block uses StartRow + 2 to + 8, so rows 5
                // to 11 hold the seven test items in a fixed order.
                int StartRow = 3;
                int StartColumn = 39;
                // Same item order as the Note cells below: appearance, reading error, hysteresis,
                // data difference, set-point error, differential gap, insulation resistance.
                list.Add(new NPOIValue(InfoSheetName, StartRow + 2, StartColumn, GetCalItemSettingTxt(testDataBase.TestItemOfAppearanceCheck)));
                list.Add(new NPOIValue(InfoSheetName, StartRow + 3, StartColumn, GetCalItemSettingTxt(testDataBase.TestItemOfIndicator.TestItemOfReadingError)));
                list.Add(new NPOIValue(InfoSheetName, StartRow + 4, StartColumn, GetCalItemSettingTxt(testDataBase.TestItemOfIndicator.TestItemOfHysteresisError)));
                list.Add(new NPOIValue(InfoSheetName, StartRow + 5, StartColumn, GetCalItemSettingTxt(testDataBase.TestItemOfIndicator.TestItemOfDataDifference)));
                list.Add(new NPOIValue(InfoSheetName, StartRow + 6, StartColumn, GetCalItemSettingTxt(testDataBase.TestItemOfSwitch.TestItemOfSetPointError)));
                list.Add(new NPOIValue(InfoSheetName, StartRow + 7, StartColumn, GetCalItemSettingTxt(testDataBase.TestItemOfSwitch.TestItemOfDifferentialGap)));
                list.Add(new NPOIValue(InfoSheetName, StartRow + 8, StartColumn, GetCalItemSettingTxt(testDataBase.TestItemOfInsulationResistance)));


                // Each item's note goes in the column to the right of its setting text (column
                // 40), on the same row.
                list.Add(new NPOIValue(InfoSheetName, StartRow + 2, StartColumn + 1, testDataBase.TestItemOfAppearanceCheck.Note));
                list.Add(new NPOIValue(InfoSheetName, StartRow + 3, StartColumn + 1, testDataBase.TestItemOfIndicator.TestItemOfReadingError.Note));
                list.Add(new NPOIValue(InfoSheetName, StartRow + 4, StartColumn + 1, testDataBase.TestItemOfIndicator.TestItemOfHysteresisError.Note));
                list.Add(new NPOIValue(InfoSheetName, StartRow + 5, StartColumn + 1, testDataBase.TestItemOfIndicator.TestItemOfDataDifference.Note));
                list.Add(new NPOIValue(InfoSheetName, StartRow + 6, StartColumn + 1, testDataBase.TestItemOfSwitch.TestItemOfSetPointError.Note));
                list.Add(new NPOIValue(InfoSheetName, StartRow + 7, StartColumn + 1, testDataBase.TestItemOfSwitch.TestItemOfDifferentialGap.Note));
                list.Add(new NPOIValue(InfoSheetName, StartRow + 8, StartColumn + 1, testDataBase.TestItemOfInsulationResistance.Note));

                // Moving StartRow to 23 places the results block at rows 25 to 37 of the same
                // column.
                StartRow = 23;
                list.Add(new NPOIValue(InfoSheetName, StartRow + 2, StartColumn, testDataBase.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                list.Add(new NPOIValue(InfoSheetName, StartRow + 3, StartColumn, testDataBase.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                list.Add(new NPOIValue(InfoSheetName, StartRow + 4, StartColumn, testDataBase.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                list.Add(new NPOIValue(InfoSheetName, StartRow + 5, StartColumn, testDataBase.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                list.Add(new NPOIValue(InfoSheetName, StartRow + 6, StartColumn, testDataBase.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                list.Add(new NPOIValue(InfoSheetName, StartRow + 7, StartColumn, testDataBase.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
                list.Add(new NPOIValue(InfoSheetName, StartRow + 8, StartColumn, testDataBase.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr));
                list.Add(new NPOIValue(InfoSheetName, StartRow + 9, StartColumn, testDataBase.TestItemOfSwitch.TestItemOfSetPointError.Tolerance.BindingString));
                list.Add(new NPOIValue(InfoSheetName, StartRow + 10, StartColumn, testDataBase.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr));
                // The differential gap writes its lower bound, upper bound and combined tolerance
                // string on three rows. The other items write a single tolerance row.
                list.Add(new NPOIValue(InfoSheetName, StartRow + 11, StartColumn, testDataBase.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.LowerString));
                list.Add(new NPOIValue(InfoSheetName, StartRow + 12, StartColumn, testDataBase.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.UpperString));
                list.Add(new NPOIValue(InfoSheetName, StartRow + 13, StartColumn, testDataBase.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.BindingString));
                // A NaN insulation resistance becomes an empty string instead of the text "NaN".
                list.Add(new NPOIValue(InfoSheetName, StartRow + 14, StartColumn, double.IsNaN(testDataBase.TestItemOfInsulationResistance.Value) ? "" : testDataBase.TestItemOfInsulationResistance.Value.ToString()));
            }

            return list;
        }

        /// <summary>
        /// 模板前页-校准数据
        /// </summary>
        /// <returns></returns>
        override protected List<NPOIValue> GetInfo_CalibrationResultData()
        {
            // Builds a summary table with one row per point, starting at row 3. Indicator points
            // use columns 43–45 and switch points use columns 46–48.
            var list = base.GetInfo_CalibrationResultData();
            // For any other test data type, only the base cells are returned.
            if (!(TestData is JJG310_2002_TestData testDataBase)) return list;

            var startRow = 3;
            var StartColumn = 43;
            
            // Point i goes in row 3 + i. For example, the fifth indicator point (i = 4) lands in
            // row 7.
            for (int i = 0; i < testDataBase.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                // The loop stops at the first point that is not a final-result type. Points after
                // it are not written, even if they match.
                if (!(testDataBase.TestItemOfIndicator.SetPointDatas[i] is PressureFilledThermometerSetPointDataFinalResult setPointData)) 
                    break;

                list.Add(new NPOIValue(InfoSheetName, startRow + i, StartColumn, setPointData.CalibrationPoint.BindingSetPoint));

                // Only the first round trip is read. If there are none, ?. gives null, and both
                // the rising and falling cells are skipped.
                var ascSetPointData = setPointData.RoundTripSetPointData.FirstOrDefault()?.AscSetPointData as ThermometerSetPointDataBase;
                var descSetPointData = setPointData.RoundTripSetPointData.FirstOrDefault()?.DescSetPointData as ThermometerSetPointDataBase;
                // Rising Delta_t goes in column 44 and falling Delta_t in column 45. Each is
                // written only if that reading set is a ThermometerSetPointDataBase.
                if (ascSetPointData != null)
                    list.Add(new NPOIValue(InfoSheetName, startRow + i, StartColumn + 1, ascSetPointData.Delta_tString));
                if (descSetPointData != null)
                    list.Add(new NPOIValue(InfoSheetName, startRow + i, StartColumn + 2, descSetPointData.Delta_tString));
            }

            // Switch rows also start at row 3. They share rows with the indicator points but sit
            // three columns to the right.
            StartColumn = 46;

            for (int i = 0; i < testDataBase.TestItemOfSwitch.SetPointDatas.Count; i++)
            {
                // As with the indicator loop, the first switch point of another type ends the
                // loop.
                if (!(testDataBase.TestItemOfSwitch.SetPointDatas[i] is PressureFilledThermometerSwitchSetPointData setPointData)) break;
                list.Add(new NPOIValue(InfoSheetName, startRow + i, StartColumn, setPointData.CalibrationPoint.BindingSetPoint));
                // Set-point error goes in column 47 and differential gap in column 48, next to the
                // switch set point in column 46.
                list.Add(new NPOIValue(InfoSheetName, startRow + i, StartColumn + 1, setPointData.SetPointErrorString));
                list.Add(new NPOIValue(InfoSheetName, startRow + i, StartColumn + 2, setPointData.DifferentialGapString));

            }

            return list;
        }
        #endregion

        #region 模板后页
        /// <summary>
        /// TestItem信息
        /// </summary>
        override protected List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            // Fills a results summary on the given data sheet: result values and tolerances in
            // column 2 (rows 2–14) and item statuses in column 6 (rows 2–8).
            var list = base.GetData_TestItemInfo(testDataBase, sheetName);
            // If the type does not match, only the base cells are returned.
            if (testDataBase is JJG310_2002_TestData jJGTestData)
            {
                list.Add(new NPOIValue(sheetName, 2, 2, jJGTestData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                list.Add(new NPOIValue(sheetName, 3, 2, jJGTestData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                list.Add(new NPOIValue(sheetName, 4, 2, jJGTestData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                list.Add(new NPOIValue(sheetName, 5, 2, jJGTestData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                list.Add(new NPOIValue(sheetName, 6, 2, jJGTestData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                list.Add(new NPOIValue(sheetName, 7, 2, jJGTestData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
                list.Add(new NPOIValue(sheetName, 8, 2, jJGTestData.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr));
                list.Add(new NPOIValue(sheetName, 9, 2, jJGTestData.TestItemOfSwitch.TestItemOfSetPointError.Tolerance.BindingString));
                list.Add(new NPOIValue(sheetName, 10, 2, jJGTestData.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr));
                // Rows 11 and 12 hold the differential gap's lower and upper tolerance bounds, in
                // that order.
                list.Add(new NPOIValue(sheetName, 11, 2, jJGTestData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.LowerString));
                list.Add(new NPOIValue(sheetName, 12, 2, jJGTestData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.UpperString));
                // Row 13 holds the switch item's largest dead-band deviation, taken from
                // GetMaxDeadBandDeviation, not a tolerance string.
                list.Add(new NPOIValue(sheetName, 13, 2, jJGTestData.TestItemOfSwitch.GetMaxDeadBandDeviation()));
                // A NaN insulation resistance is written as an empty cell, as on the front page.
                list.Add(new NPOIValue(sheetName, 14, 2, double.IsNaN(jJGTestData.TestItemOfInsulationResistance.Value) ? "" : jJGTestData.TestItemOfInsulationResistance.Value.ToString()));

                // The status column uses the same seven-item order as the front page. Here the raw
                // status value is written, not the localized setting text.
                list.Add(new NPOIValue(sheetName, 2, 6, jJGTestData.TestItemOfAppearanceCheck.TestItemStatus));
                list.Add(new NPOIValue(sheetName, 3, 6, jJGTestData.TestItemOfIndicator.TestItemOfReadingError.TestItemStatus));
                list.Add(new NPOIValue(sheetName, 4, 6, jJGTestData.TestItemOfIndicator.TestItemOfHysteresisError.TestItemStatus));
                list.Add(new NPOIValue(sheetName, 5, 6, jJGTestData.TestItemOfIndicator.TestItemOfDataDifference.TestItemStatus));
                list.Add(new NPOIValue(sheetName, 6, 6, jJGTestData.TestItemOfSwitch.TestItemOfSetPointError.TestItemStatus));
                list.Add(new NPOIValue(sheetName, 7, 6, jJGTestData.TestItemOfSwitch.TestItemOfDifferentialGap.TestItemStatus));
                list.Add(new NPOIValue(sheetName, 8, 6, jJGTestData.TestItemOfInsulationResistance.TestItemStatus));
            }

            return list;
        }

        /// <summary>
        /// TestData信息
        /// </summary>
        override protected List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            // Lays out the indicator summary (around rows 146–161), the raw readings for each
            // round trip (from row 174, 81 rows per round trip), the largest-uncertainty cells
            // (rows 15–16), and the switch data (rows 32–78).
            var list = base.GetData_TestDataInfo(testDataBase, sheetName);
            if (!(testDataBase is JJG310_2002_TestData jJGTestData))
                return list;

            // Holds the index of the indicator point with the largest expanded uncertainty. It
            // stays at -1 when no point has an uncertainty.
            int maxUncertainty = -1;
            // Each indicator point i has its own 8-column block starting at column 5 + 8i. For
            // example, i = 2 starts at column 21.
            for (int i = 0; i < jJGTestData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                // The first point that is not a final-result type ends the loop. Later points and
                // their round-trip blocks are not written.
                if (!(jJGTestData.TestItemOfIndicator.SetPointDatas[i] is PressureFilledThermometerSetPointDataFinalResult setPointData))
                    break;

                var maxValueStartRow = 151;
                var maxValueStartColumn = 5 + 8 * i;
                // The shared unit cell (row 146, column 7) is written only once, from the first
                // point.
                if (i == 0)
                    list.Add(new NPOIValue(sheetName, maxValueStartRow - 5, 7, setPointData.TemperatureSetPoint.Unit));
                // The summary block has the set point in row 148 and the values in rows 151–157.
                // The value column gets numbers; the next column gets units.
                list.Add(new NPOIValue(sheetName, maxValueStartRow - 3, maxValueStartColumn, setPointData.CalibrationPoint.BindingSetPoint));
                list.Add(new NPOIValue(sheetName, maxValueStartRow, maxValueStartColumn, setPointData.AverageString));
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 1, maxValueStartColumn, setPointData.ToleranceOfDifference.BindingString));
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 2, maxValueStartColumn, setPointData.DifferenceString));
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 3, maxValueStartColumn, setPointData.ToleranceOfMaxReadingError.BindingString));
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 4, maxValueStartColumn, setPointData.MaxReadingErrorStr));
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 5, maxValueStartColumn, setPointData.ToleranceOfHysteresisError.BindingString));
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 6, maxValueStartColumn, setPointData.HysteresisErrorStr));

                // A point counts as passing only when Passed is explicitly true. Both null and
                // false give UnPass.
                CalibrationRecordTestItemStatus status = CalibrationRecordTestItemStatus.Pass;
                if (setPointData.Passed == null || !setPointData.Passed.Value)
                    status = CalibrationRecordTestItemStatus.UnPass;
                // The localized conclusion goes in row 161, below the uncertainty rows 158–160
                // that the next block fills.
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 10, maxValueStartColumn, GetCalItemSettingTxt(status, "Conclusion")));

                // The uncertainty rows are written only when the point has an uncertainty.
                // Otherwise they stay blank, and this point is never picked as the largest.
                if (setPointData.Uncertainty != null)
                {
                    list.Add(new NPOIValue(sheetName, maxValueStartRow + 7, maxValueStartColumn, setPointData.UncertaintyString));
                    list.Add(new NPOIValue(sheetName, maxValueStartRow + 7, maxValueStartColumn + 1, setPointData.Uncertainty.Uncertainty.Unit));
                    list.Add(new NPOIValue(sheetName, maxValueStartRow + 8, maxValueStartColumn, setPointData.Uncertainty.K));
                    // Row 160 combines the value, unit and coverage factor into one text, e.g.
                    // "U=0.3" + unit + " , k=2".
                    list.Add(new NPOIValue(sheetName, maxValueStartRow + 9, maxValueStartColumn, $"U={setPointData.UncertaintyString}{setPointData.Uncertainty.Uncertainty.Unit} , k={setPointData.Uncertainty.K}"));

                    // The first point with an uncertainty starts as the maximum. A later point
                    // replaces it only if its value is strictly greater, so on equal values the
                    // earlier point is kept.
                    if (maxUncertainty == -1)
                    {
                        maxUncertainty = i;
                    }
                    else if (jJGTestData.TestItemOfIndicator.SetPointDatas[maxUncertainty].Uncertainty.Uncertainty.Value < setPointData.Uncertainty.Uncertainty.Value)
                    {
                        maxUncertainty = i;
                    }
                }

                // Moves one column right to write the unit next to each value in rows 151–157.
                maxValueStartColumn += 1;
                list.Add(new NPOIValue(sheetName, maxValueStartRow, maxValueStartColumn, setPointData.TemperatureSetPoint.Unit));
                // The difference rows (152 and 153) use MaxDifferenceUnitStr. The other rows use
                // the set-point temperature unit.
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 1, maxValueStartColumn, setPointData.MaxDifferenceUnitStr));
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 2, maxValueStartColumn, setPointData.MaxDifferenceUnitStr));
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 3, maxValueStartColumn, setPointData.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 4, maxValueStartColumn, setPointData.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 5, maxValueStartColumn, setPointData.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 6, maxValueStartColumn, setPointData.TemperatureSetPoint.Unit));

                // Each round trip j of this point gets its own vertical section 81 rows tall. The
                // stride matches the 81 * j in startRow.
                for(int j=0; j < setPointData.RoundTripSetPointData.Count; j++)
                {
                    // The first round trip that is not the pressure-filled type ends this inner
                    // loop.
                    if(!(setPointData.RoundTripSetPointData[j] is PressureFilledThermometerRoundTripSetPointData roundTripSetPointData)) break;

                    // With j = 0, startRow is 182; with j = 1 it is 263. The column block is the
                    // same 5 + 8i as the summary.
                    var startRow = 182 + 81 * j;
                    var startColumn = 5 + 8 * i;

                    // The unit cell for each round-trip section (row startRow - 8, column 7) is
                    // written only from the first point.
                    if (i == 0)
                        list.Add(new NPOIValue(sheetName, startRow - 8, 7, roundTripSetPointData.TemperatureSetPoint.Unit));
                    list.Add(new NPOIValue(sheetName, startRow - 6, startColumn, roundTripSetPointData.CalibrationPoint.BindingSetPoint));
                    // The rising readings fill the left sub-block at startColumn. The falling
                    // readings fill the right sub-block, four columns to the right.
                    GetData_TestDataSinglePointInfo(list, roundTripSetPointData.AscSetPointData, sheetName, startRow, startColumn);
                    GetData_TestDataSinglePointInfo(list, roundTripSetPointData.DescSetPointData, sheetName, startRow, startColumn + 4);

                    // After adding 47, these rows fall in the gaps of the rising sub-block that
                    // GetData_TestDataSinglePointInfo leaves free. For j = 0 that is rows 241, 243
                    // and 244 (offsets 12, 14 and 15 from row 229).
                    startRow += 47;
                    // The reading error in row startRow + 12 has its unit two columns to the
                    // right, like the hysteresis rows below.
                    list.Add(new NPOIValue(sheetName, 12 + startRow, startColumn, roundTripSetPointData.MaxReadingErrorStr));
                    list.Add(new NPOIValue(sheetName, 12 + startRow, startColumn + 2, roundTripSetPointData.TemperatureSetPoint.Unit));

                    list.Add(new NPOIValue(sheetName, 14 + startRow, startColumn, roundTripSetPointData.ToleranceOfHysteresisError.BindingString));
                    list.Add(new NPOIValue(sheetName, 14 + startRow, startColumn + 2, roundTripSetPointData.TemperatureSetPoint.Unit));

                    list.Add(new NPOIValue(sheetName, 15 + startRow, startColumn, roundTripSetPointData.HysteresisErrorStr));
                    list.Add(new NPOIValue(sheetName, 15 + startRow, startColumn + 2, roundTripSetPointData.TemperatureSetPoint.Unit));
                }
            }
                        
            // The largest uncertainty found above goes in rows 15 and 16 of columns 2 and 3, below
            // the rows 2–14 that GetData_TestItemInfo fills in column 2 for the same sheet name.
            if (maxUncertainty != -1)
            {
                // This index is safe to reuse: it was only set for points whose Uncertainty was
                // not null.
                list.Add(new NPOIValue(sheetName, 15, 2, jJGTestData.TestItemOfIndicator.SetPointDatas[maxUncertainty].UncertaintyString));
                list.Add(new NPOIValue(sheetName, 15, 3, jJGTestData.TestItemOfIndicator.SetPointDatas[maxUncertainty].Uncertainty.Uncertainty.Unit));
                list.Add(new NPOIValue(sheetName, 16, 2, jJGTestData.TestItemOfIndicator.SetPointDatas[maxUncertainty].Uncertainty.K));
            }

            // Switch points use 8-column blocks. Rising (high) switching readings start at column
            // 4 + 8i and falling (low) readings at 8 + 8i.
            for (int i = 0; i < jJGTestData.TestItemOfSwitch.SetPointDatas.Count; i++)
            {
                // The first switch point of another type ends the loop.
                if (!(jJGTestData.TestItemOfSwitch.SetPointDatas[i] is PressureFilledThermometerSwitchSetPointData setPointData))
                    break;

                var maxValueStartRow = 40;
                var maxValueStartColumn = 4 + 8 * i;
                // The unit cell in row 32, column 6 is written once. The set point for every
                // switch point goes in row 34 of its block.
                if (i == 0)
                    list.Add(new NPOIValue(sheetName, maxValueStartRow - 8, 6, setPointData.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, maxValueStartRow - 6, maxValueStartColumn, setPointData.CalibrationPoint.BindingSetPoint));
                list.Add(new NPOIValue(sheetName, maxValueStartRow, maxValueStartColumn, setPointData.TemperatureSetPoint.Unit));
                
                // Reading j goes in row 41 + j and the average in row 61, so up to 20 readings fit
                // between them.
                for (int j = 0; j < setPointData.HighSwitchingValue.Count; j++)
                {
                    list.Add(new NPOIValue(sheetName, maxValueStartRow + 1 + j, maxValueStartColumn, setPointData.HighSwitchingValue[j].BindingString));
                }
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 21, maxValueStartColumn, setPointData.HighSwitchingValueAverageString));

                // The low switching readings use the same rows as the high ones, four columns to
                // the right.
                maxValueStartColumn = 8 + 8 * i;
                list.Add(new NPOIValue(sheetName, maxValueStartRow, maxValueStartColumn, setPointData.TemperatureSetPoint.Unit));
                for (int j = 0; j < setPointData.LowSwitchingValue.Count; j++)
                {
                    list.Add(new NPOIValue(sheetName, maxValueStartRow + 1 + j, maxValueStartColumn, setPointData.LowSwitchingValue[j].BindingString));
                }
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 21, maxValueStartColumn, setPointData.LowSwitchingValueAverageString));


                // The second switch section starts at row 63, back at the high-value column.
                maxValueStartRow = 40 + 23;
                maxValueStartColumn = 4 + 8 * i;

                //二等标准器
                list.Add(new NPOIValue(sheetName, maxValueStartRow, maxValueStartColumn, setPointData.Reference?.DeviceName));
                // The reference device fields use ?. so a missing Reference leaves these cells
                // null rather than throwing.
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 1, maxValueStartColumn, setPointData.Reference?.TempSensorGraduation));
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 2, maxValueStartColumn, setPointData.Reference?.TempGrade));
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 3, maxValueStartColumn, setPointData.Reference?.DeviceNo));
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 4, maxValueStartColumn, setPointData.Reference?.CertNo));
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 5, maxValueStartColumn, setPointData.Reference?.DueDate));

                // From here on, values go in the block's first column and their units two columns
                // to the right.
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 6, maxValueStartColumn, setPointData.ToleranceOfSetPointError.BindingString));
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 6, maxValueStartColumn + 2, setPointData.TemperatureSetPoint.Unit));

                list.Add(new NPOIValue(sheetName, maxValueStartRow + 7, maxValueStartColumn, setPointData.HighSwitchingSetPointErrorString));
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 7, maxValueStartColumn + 2, setPointData.TemperatureSetPoint.Unit));

                // Row 70 holds the high and low set-point errors side by side. The low error and
                // its unit are four columns to the right.
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 7, maxValueStartColumn + 4, setPointData.LowSwitchingSetPointErrorString));
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 7, maxValueStartColumn + 6, setPointData.TemperatureSetPoint.Unit));

                list.Add(new NPOIValue(sheetName, maxValueStartRow + 8, maxValueStartColumn, setPointData.SetPointErrorString));
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 8, maxValueStartColumn + 2, setPointData.TemperatureSetPoint.Unit));

                // Rows 72 and 73 hold the differential gap's lower and upper tolerance bounds.
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 9, maxValueStartColumn, setPointData.ToleranceOfDifferentialGap.LowerString));
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 9, maxValueStartColumn + 2, setPointData.TemperatureSetPoint.Unit));

                list.Add(new NPOIValue(sheetName, maxValueStartRow + 10, maxValueStartColumn, setPointData.ToleranceOfDifferentialGap.UpperString));
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 10, maxValueStartColumn + 2, setPointData.TemperatureSetPoint.Unit));

                list.Add(new NPOIValue(sheetName, maxValueStartRow + 11, maxValueStartColumn, setPointData.DifferentialGapString));
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 11, maxValueStartColumn + 2, setPointData.TemperatureSetPoint.Unit));

                list.Add(new NPOIValue(sheetName, maxValueStartRow + 12, maxValueStartColumn, setPointData.DifferentialAverageGapString));
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 12, maxValueStartColumn + 2, setPointData.TemperatureSetPoint.Unit));

                list.Add(new NPOIValue(sheetName, maxValueStartRow + 13, maxValueStartColumn, setPointData.DeadBandDeviationString));
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 13, maxValueStartColumn + 2, setPointData.TemperatureSetPoint.Unit));

                // Upper and lower set points are written only when the calibration point is a
                // TemperatureSwitchCalPointInfo. Otherwise both cells are null.
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 14, maxValueStartColumn, (setPointData.CalibrationPoint as TemperatureSwitchCalPointInfo)?.UpperSetPoint));
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 14, maxValueStartColumn + 2, (setPointData.CalibrationPoint as TemperatureSwitchCalPointInfo)?.LowerSetPoint));
                // Start, finish and elapsed time share row 78 in adjacent columns. Missing values
                // give null cells.
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 15, maxValueStartColumn, setPointData.StartTestDate?.ToString()));
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 15, maxValueStartColumn + 1, setPointData.FinishTestDate?.ToString()));
                list.Add(new NPOIValue(sheetName, maxValueStartRow + 15, maxValueStartColumn + 2, setPointData.TestElapsedTime?.ToString()));
            }
            
            return list;
        }

        /// <summary>
        /// TestData 单个校准点信息
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int startRow, int startColumn)
        {
            // Adds one reading set's cells to the caller's list and returns that same list. If the
            // type does not match, nothing is added.
            if (!(sPBase is PressureFilledThermometerSetPointData setPointData)) return data;

            //UUT
            data.Add(new NPOIValue(sheetName, startRow, startColumn, setPointData.TemperatureSetPoint.Unit));

            // UUT reading i goes in row startRow + 1 + i, below the unit cell. The average at
            // startRow + 21 leaves room for 20 readings.
            for (int i = 0; i < setPointData.UUTData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn, setPointData.UUTData[i].BindingString));
            }

            // Reference readings follow the same layout, 24 rows lower: unit at +24, readings from
            // +25, average at +45.
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, setPointData.UUTAverageString));

            //Ref
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, setPointData.TemperatureSetPoint.Unit));
            for (int i = 0; i < setPointData.RefData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn, setPointData.RefData[i].BindingString));
            }
            // The reference average sits at startRow + 45, the last row of the readings area.
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, setPointData.RefAverageString));

            // The details below start 47 rows down and use offsets 0–11, 13, 16 and 17. The caller
            // fills offsets 12, 14 and 15 in the same column.
            startRow += 47;

            // Offsets 0 to 7 hold the reference device name, nominal value, DC value, graduation,
            // grade, device number, certificate number and due date.
            data.Add(new NPOIValue(sheetName, startRow, startColumn, setPointData.Reference?.DeviceName));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, setPointData.NominalRefEValueString));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn + 2, setPointData.NominalRefEValueUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, setPointData.RefDCValueString));
            // The DC value's unit is built as nominal unit / temperature unit. It stays empty when
            // there is no nominal value string.
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn + 2, string.IsNullOrEmpty(setPointData.NominalRefEValueString) ? string.Empty : string.Format("{0}/{1}", setPointData.NominalRefEValueUnitString, setPointData.TemperatureSetPoint.Unit)));
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, setPointData.Reference?.TempSensorGraduation));
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, setPointData.Reference?.TempGrade));
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, setPointData.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, setPointData.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, setPointData.Reference?.DueDate));

            // Offsets 8 to 13 hold the measured true temperature, its deviation and correction,
            // the tolerance, Delta_t and the corrected t, each with its unit two columns to the
            // right.
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, setPointData.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn + 2, setPointData.TemperatureSetPoint.Unit));

            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, setPointData.RealTemperatureDeviationString));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 1, setPointData.RealTemperatureCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 2, setPointData.TemperatureSetPoint.Unit));

            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, setPointData.ToleranceValue.BindingString));
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 2, setPointData.TemperatureSetPoint.Unit));

            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn, setPointData.Delta_tString));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 2, setPointData.TemperatureSetPoint.Unit));

            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn, setPointData.Corrected_tString));
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn + 2, setPointData.TemperatureSetPoint.Unit));

            // The correction value shown depends on the reference type: a temperature gauge uses
            // RefCorrectionValue, and any other type uses ERefCorrectionValue.
            data.Add(new NPOIValue(sheetName, startRow + 16, startColumn, setPointData.ReferenceType == TSetPointReferenceType.TemperatureGauge ? setPointData.RefCorrectionValue : setPointData.ERefCorrectionValue));
            data.Add(new NPOIValue(sheetName, startRow + 16, startColumn + 2, setPointData.RefDataUnitString));

            // Test timing goes in offset 17: start, finish and elapsed time in three adjacent
            // columns.
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn, setPointData.StartTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 1, setPointData.FinishTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 2, setPointData.TestElapsedTime?.ToString()));

            // Returns the same list that was passed in, so the caller may ignore the return value.
            return data;
        }

        /// <summary>
        /// 获取文档最后结论说明内容
        /// </summary>
        protected override string GetConclusionDescription()
        {
            // ConclusionDescription
            string conclusion = GetCalItemSettingTxt(Certificate.CertResult, "Conclusion", false);
            // A configured conclusion text for the certificate result takes priority. The
            // localized fallback is built only when that text is null or empty.
            if (string.IsNullOrEmpty(conclusion))
            {
                // For a pass, the fallback is the localized "qualified" caption with the literal
                // marker #RID16# appended.
                if (Certificate.CertResult == CalibrationRecordTestItemStatus.Pass)
                {
                    var caption = $"{LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_QUALIFIED_S")}";
                    // A fail uses the same marker after the "unqualified" caption.
                    var replaceStr = @"#RID16#";
                    conclusion = $"{caption}{replaceStr}";
                }
                else if (Certificate.CertResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    var caption = $"{LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNQUALIFIED_S")}";
                    var replaceStr = @"#RID16#";
                    conclusion = $"{caption}{replaceStr}";
                }
                else
                {
                    //不处理,待处理数据
                }
            }
            // For results other than pass or fail with no configured text, the value from
            // GetCalItemSettingTxt is returned unchanged, possibly null or empty.
            return conclusion;
        }

        /// <summary>
        /// 获取封面结果信息
        /// </summary>
        /// <param name="isAsLeft"></param>
        /// <returns></returns>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            // Adds cover result cells for either the as-left or the as-found test data.
            // GetTestData picks which one, based on isAsLeft.
            var result = base.GetCoverResultInfo(isAsLeft);
            // If the chosen data is not JJG310_2002_TestData, only the base cover cells are
            // returned.
            if (GetTestData(isAsLeft) is JJG310_2002_TestData testData)
            {
                // Each cover value goes through GetStrValue, so it carries the temperature unit,
                // or is empty when there is no result.
                result.AddRange(GetCoverParamResult(CoverResultItem.INDICATOR_ERROR, GetStrValue(testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr, testData), isAsLeft));
                // The hysteresis error is added only when the test ran round trips.
                if (testData.IsRoundTrip)
                {
                    result.AddRange(GetCoverParamResult(CoverResultItem.HYSTERESIS_ERROR, GetStrValue(testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr, testData), isAsLeft));
                }
                result.AddRange(GetCoverParamResult(CoverResultItem.REPEATABILITY_ERROR, GetStrValue(testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr, testData), isAsLeft));
                // The dead-band item uses the switch's largest dead-band deviation, the same value
                // written in row 13 of the data sheet.
                result.AddRange(GetCoverParamResult(CoverResultItem.DEADBAND_ERROR, GetStrValue(testData.TestItemOfSwitch.GetMaxDeadBandDeviation(), testData), isAsLeft));
            }
            
            return result;
        }

        /// <summary>
        /// Appends a temperature unit to a result string for the cover page.
        /// </summary>
        private string GetStrValue(string value, JJG310_2002_TestData testData)
        {
            // A null or empty result becomes an empty string, so no cover cell shows a unit
            // without a number.
            if (string.IsNullOrEmpty(value))
                return "";

			// The unit comes from the first indicator point only, and only if it is a final-result
			// type. For example, "0.5" becomes "0.5" followed by that point's unit text.
			if (testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault() is PressureFilledThermometerSetPointDataFinalResult thermometerSetPointData)
			{
				return $"{value}{thermometerSetPointData.TemperatureSetPoint.Unit}";
			}

			// When the first point is missing or of another type, the value is returned without a
			// unit.
			return value;
		}
        #endregion

        #endregion
    }
}
