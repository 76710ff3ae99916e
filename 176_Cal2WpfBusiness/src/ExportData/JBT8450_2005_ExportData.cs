/*
 * Turns a transformer winding thermometer calibration record into a list of spreadsheet cell
 * values, extending a temperature export base class through its override hooks for device info,
 * configuration, result summary, per-point result tables, detailed per-point test data and the
 * certificate cover. Each override starts from the base class's list or a new list, casts the test
 * data to JBT8450_2005_TestData, and appends NPOIValue entries that each carry a sheet name, a
 * row, a column and a value. Where an override checks that cast and it fails, the base list is
 * returned unchanged. The detailed data method walks three groups of set points (indicator, switch
 * and thermal simulation) and hands per-direction and per-time blocks to two protected helpers
 * that append to the same list they are given. All of them read CalRecord, TestData and
 * InfoSheetName from the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cal2.SpreadSheet;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Util;
using Cal2.MetrologyBase;

using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase;
namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// The fixed row and column numbers in every method address cells of a fixed sheet layout, so
    /// changing one number moves that value to a different cell, and two methods writing the same
    /// cell would both add entries for it.
    /// </summary>
    public class JBT8450_2005_ExportData : TemperatureExportDataBase, ITelveria
    {
        /// <summary>
        /// Extends the base device info block with accuracy and resolution only when the record's
        /// device info is a TransformerWindingThermometerInfo; for any other device info type the
        /// base list comes back as it is.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> tUUTInfoValue = base.GetInfo_UUTInfo_UUTIndexInfo();
            TransformerWindingThermometerInfo tInfo = this.CalRecord.UUTInfo as TransformerWindingThermometerInfo;
            if (tInfo != null)
            {
                tUUTInfoValue.Add(new NPOIValue(this.InfoSheetName, 13, 3, tInfo.Accuracy));
                // Resolution is written as its ToString text, while Accuracy is passed through as
                // its own value.
                tUUTInfoValue.Add(new NPOIValue(this.InfoSheetName, 15, 3, tInfo.Resolution.ToString()));
            }
            return tUUTInfoValue;
        }
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<NPOIValue> tConfigValue = new List<NPOIValue>();
            JBT8450_2005_TestData tTestItem = this.TestData as JBT8450_2005_TestData;
            tConfigValue.Add(new NPOIValue(this.InfoSheetName, 3, 15, tTestItem.SetPointUnitString));
            tConfigValue.Add(new NPOIValue(this.InfoSheetName, 7, 15, tTestItem.TestItemOfIndicator.CalibrationItemProfile.Cycles));
            // The profile is cast inline to TemperatureCalibrationProfile and its point division
            // method is written as text.
            tConfigValue.Add(new NPOIValue(this.InfoSheetName, 9, 15, (this.TestData.Profile as Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationProfile).PointDivisionMethod.ToString()));
            tConfigValue.Add(new NPOIValue(this.InfoSheetName, 11, 15, tTestItem.TestItemOfIndicator.CalibrationItemProfile.Groups));
            tConfigValue.Add(new NPOIValue(this.InfoSheetName, 13, 15, tTestItem.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups));
            // Number of indicator set points, taken from the list length.
            tConfigValue.Add(new NPOIValue(this.InfoSheetName, 15, 15, tTestItem.TestItemOfIndicator.SetPointDatas.Count));
            // When the switch item is marked NotCalibration, zeros are written to its cycles and
            // point-count cells, so the cells show 0 rather than figures from a profile that was
            // not run.
            if (tTestItem.TestItemOfSwitch.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration)
            {
                tConfigValue.Add(new NPOIValue(this.InfoSheetName, 25, 15, tTestItem.TestItemOfSwitch.CalibrationItemProfile.Cycles));
                tConfigValue.Add(new NPOIValue(this.InfoSheetName, 27, 15, tTestItem.TestItemOfSwitch.SetPointDatas.Count));
            }
            else
            {
                tConfigValue.Add(new NPOIValue(this.InfoSheetName, 25, 15, 0));
                tConfigValue.Add(new NPOIValue(this.InfoSheetName, 27, 15, 0));
            }
            // Same rule for thermal simulation, which has only a point count to report.
            if (tTestItem.TestItemOfThermalSimulation.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration)
            {
                tConfigValue.Add(new NPOIValue(this.InfoSheetName, 39, 15, tTestItem.TestItemOfThermalSimulation.SetPointDatas.Count));
            }
            else
            {
                tConfigValue.Add(new NPOIValue(this.InfoSheetName, 39, 15, 0));
            }
            return tConfigValue;
        }
        /// <summary>
        /// Appends the overall result summary to the base list. Setting text and notes for ten test
        /// items go in columns 39 and 40, followed by error and tolerance strings for the measured
        /// items further down column 39.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> tResultValue = base.GetInfo_CalibrationResultInfo();
            int rowIndex;
            int colIndex;
            JBT8450_2005_TestData tTestItem = this.TestData as JBT8450_2005_TestData;
            if (tTestItem != null)
            {
                // With rowIndex 3, the ten item rows land on rows 7, 9, ..., 25 of column 39, with
                // each note beside it in column 40, and the error and tolerance rows continue on
                // rows 27 through 59 of column 39.
                rowIndex = 3;
                colIndex = 39;

                // GetCalItemSettingTxt gives each test item's setting text; the order of these
                // calls fixes which item lands on which row.
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 4, colIndex, GetCalItemSettingTxt(tTestItem.TestItemOfAppearanceCheck)));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 6, colIndex, GetCalItemSettingTxt(tTestItem.TestItemOfIndicator.TestItemOfReadingError)));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 8, colIndex, GetCalItemSettingTxt(tTestItem.TestItemOfIndicator.TestItemOfHysteresisError)));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 10, colIndex, GetCalItemSettingTxt(tTestItem.TestItemOfIndicator.TestItemOfDataDifference)));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 12, colIndex, GetCalItemSettingTxt(tTestItem.TestItemOfSwitch.TestItemOfSetPointError)));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 14, colIndex, GetCalItemSettingTxt(tTestItem.TestItemOfSwitch.TestItemOfDifferentialGap)));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 16, colIndex, GetCalItemSettingTxt(tTestItem.TestItemOfThermalSimulation.TestItemOfThermalSimulationError)));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 18, colIndex, GetCalItemSettingTxt(tTestItem.TestItemOfThermalSimulation.TestItemOfTimeConstant)));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 20, colIndex, GetCalItemSettingTxt(tTestItem.TestItemOfInsulationResistance)));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 22, colIndex, GetCalItemSettingTxt(tTestItem.TestItemOfInsulationStrength)));

                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 4, colIndex + 1, tTestItem.TestItemOfAppearanceCheck.Note));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 6, colIndex + 1, tTestItem.TestItemOfIndicator.TestItemOfReadingError.Note));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 8, colIndex + 1, tTestItem.TestItemOfIndicator.TestItemOfHysteresisError.Note));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 10, colIndex + 1, tTestItem.TestItemOfIndicator.TestItemOfDataDifference.Note));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 12, colIndex + 1, tTestItem.TestItemOfSwitch.TestItemOfSetPointError.Note));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 14, colIndex + 1, tTestItem.TestItemOfSwitch.TestItemOfDifferentialGap.Note));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 16, colIndex + 1, tTestItem.TestItemOfThermalSimulation.TestItemOfThermalSimulationError.Note));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 18, colIndex + 1, tTestItem.TestItemOfThermalSimulation.TestItemOfTimeConstant.Note));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 20, colIndex + 1, tTestItem.TestItemOfInsulationResistance.Note));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 22, colIndex + 1, tTestItem.TestItemOfInsulationStrength.Note));

                // Each measured item contributes an error row followed by a tolerance row. The
                // differential gap has four rows (43 error, 45 lower, 47 upper, 49 binding), so
                // the items after it start at row 51.
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 24, colIndex, tTestItem.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 26, colIndex, tTestItem.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 28, colIndex, tTestItem.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 30, colIndex, tTestItem.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 32, colIndex, tTestItem.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 34, colIndex, tTestItem.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 36, colIndex, tTestItem.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 38, colIndex, tTestItem.TestItemOfSwitch.TestItemOfSetPointError.Tolerance.BindingString));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 40, colIndex, tTestItem.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 42, colIndex, tTestItem.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.LowerString));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 44, colIndex, tTestItem.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.UpperString));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 46, colIndex, tTestItem.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.BindingString));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 48, colIndex, tTestItem.TestItemOfThermalSimulation.TestItemOfThermalSimulationError.ErrorStr));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 50, colIndex, tTestItem.TestItemOfThermalSimulation.TestItemOfThermalSimulationError.Tolerance.BindingString));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 52, colIndex, tTestItem.TestItemOfThermalSimulation.TestItemOfTimeConstant.ErrorStr));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 54, colIndex, tTestItem.TestItemOfThermalSimulation.TestItemOfTimeConstant.Tolerance.BindingString));
                // A NaN insulation resistance is written as an empty string, so an unmeasured
                // value leaves the cell blank instead of showing the text NaN.
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + 56, colIndex, double.IsNaN(tTestItem.TestItemOfInsulationResistance.Value) ? string.Empty : tTestItem.TestItemOfInsulationResistance.Value.ToString()));
            }
            return tResultValue;
        }
        /// <summary>
        /// Appends per-point result tables with one row per set point, three columns wide from
        /// column 43: indicator points from row 3, switch points from row 25 and thermal simulation
        /// points from row 47. A fourth table in columns 46 and 47 repeats the indicator set points
        /// with their difference. Each loop stops at the first point whose type does not match, so
        /// no later points of that group are written.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            List<NPOIValue> tResultValue = base.GetInfo_CalibrationResultData();

            int rowIndex;
            int colIndex;
            JBT8450_2005_TestData tTestItem = this.TestData as JBT8450_2005_TestData;
            if (tTestItem == null)
                return tResultValue;
            rowIndex = 3;
            colIndex = 43;
            // Example: the third indicator point (k = 2) lands on row 5, with its set point in
            // column 43, max reading error in 44 and hysteresis error in 45.
            for (int k = 0; k < tTestItem.TestItemOfIndicator.SetPointDatas.Count; k++)
            {
                TransformerWindingThermometerSetPointDataFinalResult tSPD = tTestItem.TestItemOfIndicator.SetPointDatas[k] as TransformerWindingThermometerSetPointDataFinalResult;
                if (tSPD == null)
                {
                    break;
                }
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + k, colIndex, tSPD.CalibrationPoint.BindingSetPoint));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + k, colIndex + 1, tSPD.MaxReadingErrorStr));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + k, colIndex + 2, tSPD.HysteresisErrorStr));
            }

            // The switch table reuses columns 43 to 45 from row 25, which leaves rows 3 to 24 (22
            // rows) for the indicator table above it.
            rowIndex = 25;
            for (int k = 0; k < tTestItem.TestItemOfSwitch.SetPointDatas.Count; k++)
            {
                TransformerWindingThermometerSwitchSetPointData tSPD = tTestItem.TestItemOfSwitch.SetPointDatas[k] as TransformerWindingThermometerSwitchSetPointData;
                if (tSPD == null)
                {
                    break;
                }
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + k, colIndex, tSPD.CalibrationPoint.BindingSetPoint));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + k, colIndex + 1, tSPD.SetPointErrorString));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + k, colIndex + 2, tSPD.DifferentialGapString));
            }

            // Thermal simulation table from row 47; its third column holds the minimum additional
            // temperature rise ratio instead of a second error.
            rowIndex = 47;
            for (int k = 0; k < tTestItem.TestItemOfThermalSimulation.SetPointDatas.Count; k++)
            {
                TransformerWindingThermometerThermalSimulationSetPointData tSPD = tTestItem.TestItemOfThermalSimulation.SetPointDatas[k] as TransformerWindingThermometerThermalSimulationSetPointData;
                if (tSPD == null)
                {
                    break;
                }
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + k, colIndex, tSPD.CalibrationPoint.BindingSetPoint));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + k, colIndex + 1, tSPD.MaxThermalSimulationErrorString));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + k, colIndex + 2, tSPD.MinAdditionalTemperatureRiseRatioString));
            }

            // A second pass over the same indicator points writes to columns 46 and 47 from row 3,
            // so each point's difference sits on the same row as its entry in the first table.
            rowIndex = 3;
            colIndex = 46;
            for (int k = 0; k < tTestItem.TestItemOfIndicator.SetPointDatas.Count; k++)
            {
                TransformerWindingThermometerSetPointDataFinalResult tSPD = tTestItem.TestItemOfIndicator.SetPointDatas[k] as TransformerWindingThermometerSetPointDataFinalResult;
                if (tSPD == null)
                {
                    break;
                }
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + k, colIndex, tSPD.CalibrationPoint.BindingSetPoint));
                tResultValue.Add(new NPOIValue(this.InfoSheetName, rowIndex + k, colIndex + 1, tSPD.DifferenceString));
            }
            return tResultValue;
        }

        /// <summary>
        /// Appends a test item summary to the data sheet named by the caller. Column 2, rows 2 to
        /// 17, holds error and tolerance strings; column 6, rows 3 to 9, holds setting texts. The
        /// JJG branch fills the remaining cells.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> testItemInfo = base.GetData_TestItemInfo(testDataBase, sheetName);
            JBT8450_2005_TestData tTestItem = testDataBase as JBT8450_2005_TestData;
            if (tTestItem != null)
            {
                testItemInfo.Add(new NPOIValue(sheetName, 2, 2, tTestItem.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                testItemInfo.Add(new NPOIValue(sheetName, 3, 2, tTestItem.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                testItemInfo.Add(new NPOIValue(sheetName, 4, 2, tTestItem.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                testItemInfo.Add(new NPOIValue(sheetName, 5, 2, tTestItem.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                testItemInfo.Add(new NPOIValue(sheetName, 6, 2, tTestItem.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                testItemInfo.Add(new NPOIValue(sheetName, 7, 2, tTestItem.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
                testItemInfo.Add(new NPOIValue(sheetName, 8, 2, tTestItem.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr));
                testItemInfo.Add(new NPOIValue(sheetName, 9, 2, tTestItem.TestItemOfSwitch.TestItemOfSetPointError.Tolerance.BindingString));
                testItemInfo.Add(new NPOIValue(sheetName, 10, 2, tTestItem.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr));
                testItemInfo.Add(new NPOIValue(sheetName, 11, 2, tTestItem.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.LowerString));
                testItemInfo.Add(new NPOIValue(sheetName, 12, 2, tTestItem.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.UpperString));
                // Row 13 takes the largest dead band deviation computed by the switch item, not an
                // error and tolerance pair.
                testItemInfo.Add(new NPOIValue(sheetName, 13, 2, tTestItem.TestItemOfSwitch.GetMaxDeadBandDeviation()));
                testItemInfo.Add(new NPOIValue(sheetName, 14, 2, tTestItem.TestItemOfThermalSimulation.TestItemOfThermalSimulationError.ErrorStr));
                testItemInfo.Add(new NPOIValue(sheetName, 15, 2, tTestItem.TestItemOfThermalSimulation.TestItemOfThermalSimulationError.Tolerance.BindingString));
                testItemInfo.Add(new NPOIValue(sheetName, 16, 2, tTestItem.TestItemOfThermalSimulation.TestItemOfTimeConstant.ErrorStr));
                testItemInfo.Add(new NPOIValue(sheetName, 17, 2, tTestItem.TestItemOfThermalSimulation.TestItemOfTimeConstant.Tolerance.BindingString));

                testItemInfo.Add(new NPOIValue(sheetName, 3, 6, GetCalItemSettingTxt(tTestItem.TestItemOfIndicator.TestItemOfReadingError)));
                testItemInfo.Add(new NPOIValue(sheetName, 4, 6, GetCalItemSettingTxt(tTestItem.TestItemOfIndicator.TestItemOfHysteresisError)));
                testItemInfo.Add(new NPOIValue(sheetName, 5, 6, GetCalItemSettingTxt(tTestItem.TestItemOfIndicator.TestItemOfDataDifference)));
                testItemInfo.Add(new NPOIValue(sheetName, 6, 6, GetCalItemSettingTxt(tTestItem.TestItemOfSwitch.TestItemOfSetPointError)));
                testItemInfo.Add(new NPOIValue(sheetName, 7, 6, GetCalItemSettingTxt(tTestItem.TestItemOfSwitch.TestItemOfDifferentialGap)));
                testItemInfo.Add(new NPOIValue(sheetName, 8, 6, GetCalItemSettingTxt(tTestItem.TestItemOfThermalSimulation.TestItemOfThermalSimulationError)));
                testItemInfo.Add(new NPOIValue(sheetName, 9, 6, GetCalItemSettingTxt(tTestItem.TestItemOfThermalSimulation.TestItemOfTimeConstant)));

                // Only for the JJG standard type are insulation resistance (row 18, column 2) and
                // the appearance, insulation resistance and insulation strength settings (rows 2,
                // 10 and 11 of column 6) written. For other standards this method leaves those
                // cells unwritten.
                if (this.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    testItemInfo.Add(new NPOIValue(sheetName, 18, 2, double.IsNaN(tTestItem.TestItemOfInsulationResistance.Value) ? string.Empty : tTestItem.TestItemOfInsulationResistance.Value.ToString()));
                    testItemInfo.Add(new NPOIValue(sheetName, 2, 6, GetCalItemSettingTxt(tTestItem.TestItemOfAppearanceCheck)));
                    testItemInfo.Add(new NPOIValue(sheetName, 10, 6, GetCalItemSettingTxt(tTestItem.TestItemOfInsulationResistance)));
                    testItemInfo.Add(new NPOIValue(sheetName, 11, 6, GetCalItemSettingTxt(tTestItem.TestItemOfInsulationStrength)));
                }
            }
            return testItemInfo;
        }
        /// <summary>
        /// Writes the detailed measurement data. Indicator points sit in 8-column blocks from
        /// column 5 around row 188, and each of their round trips takes an 81-row band from row
        /// 219. The largest indicator uncertainty is summarised in rows 19 and 20. Switch points
        /// use 8-column blocks from column 4 around row 82, and thermal simulation points use
        /// 19-column blocks from column 4 around rows 34 to 40.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {

            List<NPOIValue> testItemInfo = base.GetData_TestDataInfo(testDataBase, sheetName);
            JBT8450_2005_TestData tTestItem = testDataBase as JBT8450_2005_TestData;
            if (tTestItem == null)
                return testItemInfo;
            // Holds the index of the indicator point with the largest uncertainty value; -1 means
            // no point had an uncertainty, and then the summary cells in rows 19 and 20 are
            // skipped.
            int uncertaintyIndex = -1;
            for (int k = 0; k < tTestItem.TestItemOfIndicator.SetPointDatas.Count; k++)
            {
                TransformerWindingThermometerSetPointDataFinalResult tSPD = tTestItem.TestItemOfIndicator.SetPointDatas[k] as TransformerWindingThermometerSetPointDataFinalResult;
                if (tSPD == null)
                {
                    break;
                }
                // Example: k = 1 gives colIndex 13, so that point's set point goes to row 185, its
                // average to row 188, and its tolerances and errors to rows 189 to 194 of column
                // 13.
                int rowIndex = 188;
                int colIndex = 5 + 8 * k;
                // The unit header in row 183, column 7, is written once, from the first point.
                if (k == 0)
                    testItemInfo.Add(new NPOIValue(sheetName, rowIndex - 5, 7, tSPD.TemperatureSetPoint.Unit));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex - 3, colIndex, tSPD.CalibrationPoint.BindingSetPoint));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex, colIndex, tSPD.AverageString));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 1, colIndex, tSPD.ToleranceOfDifference.BindingString));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 2, colIndex, tSPD.DifferenceString));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 3, colIndex, tSPD.ToleranceOfMaxReadingError.BindingString));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 4, colIndex, tSPD.MaxReadingErrorStr));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 5, colIndex, tSPD.ToleranceOfHysteresisError.BindingString));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 6, colIndex, tSPD.HysteresisErrorStr));

                // A point counts as Pass only when Passed has a value and that value is true; null
                // and false both give UnPass, whose text is written as the conclusion on row 198.
                CalibrationRecordTestItemStatus status = tSPD.Passed.HasValue && tSPD.Passed.Value ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 10, colIndex, GetCalItemSettingTxt(status, "Conclusion", true)));
                // Rows 195 to 197 are written only for points that have an uncertainty; row 197
                // joins value, unit and coverage factor into one "U=..., k=..." text.
                if (tSPD.Uncertainty != null)
                {
                    testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 7, colIndex, tSPD.UncertaintyString));
                    testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 7, colIndex + 1, tSPD.Uncertainty.Uncertainty.Unit));
                    testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 8, colIndex, tSPD.Uncertainty.K));
                    testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 9, colIndex, string.Concat("U=", tSPD.UncertaintyString, tSPD.Uncertainty.Uncertainty.Unit.ToString(), " , k=", tSPD.Uncertainty.K.ToString())));

                    // The first point with an uncertainty sets the index, and a later point
                    // replaces it only when its value is strictly larger, so on a tie the earlier
                    // point is kept.
                    if (uncertaintyIndex == -1)
                    {
                        uncertaintyIndex = k;
                    }
                    else if (tTestItem.TestItemOfIndicator.SetPointDatas[uncertaintyIndex].Uncertainty.Uncertainty.Value < tSPD.Uncertainty.Uncertainty.Value)
                    {
                        uncertaintyIndex = k;
                    }
                }
                //ROUNDTRIP

                colIndex = colIndex + 1;

                // colIndex has just moved one column right, so these cells are the unit column
                // beside rows 188 to 194. Rows 189 and 190 take MaxDifferenceUnitStr and the
                // others take the set point unit.
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex, colIndex, tSPD.TemperatureSetPoint.Unit));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 1, colIndex, tSPD.MaxDifferenceUnitStr));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 2, colIndex, tSPD.MaxDifferenceUnitStr));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 3, colIndex, tSPD.TemperatureSetPoint.Unit));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 4, colIndex, tSPD.TemperatureSetPoint.Unit));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 5, colIndex, tSPD.TemperatureSetPoint.Unit));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 6, colIndex, tSPD.TemperatureSetPoint.Unit));
                // Round trip i of point k takes the band starting at row 219 + 81·i inside the
                // point's 8-column block, with ascending readings from colIndex1 and descending
                // readings four columns to the right.
                for (int i = 0; i < tSPD.RoundTripSetPointData.Count; i++)
                {
                    TransformerWindingThermometerRoundTripSetPointData tSPData = tSPD.RoundTripSetPointData[i] as TransformerWindingThermometerRoundTripSetPointData;
                    if (tSPData == null)
                    {
                        break;
                    }
                    // Example: k = 0 and i = 1 give row 300 and column 5, so the set point goes to
                    // row 294, ascending data starts at column 5 and descending data at column 9.
                    int rowIndex1 = 219 + 81 * i;
                    int colIndex1 = 5 + 8 * k;

                    if (k == 0)
                        testItemInfo.Add(new NPOIValue(sheetName, rowIndex1 - 8, 7, tSPData.TemperatureSetPoint.Unit));
                    testItemInfo.Add(new NPOIValue(sheetName, rowIndex1 - 6, colIndex1, tSPData.CalibrationPoint.BindingSetPoint));

                    // The helper adds 47 to its own copy of the start row for its info block;
                    // rowIndex1 here is passed by value and stays unchanged.
                    GetData_TestDataSinglePointInfo(testItemInfo, tSPData.AscSetPointData, sheetName, rowIndex1, colIndex1);
                    GetData_TestDataSinglePointInfo(testItemInfo, tSPData.DescSetPointData, sheetName, rowIndex1, colIndex1 + 4);

                    // After the shift by 47 this is the start of the helper's info block, and the
                    // summary lands on offsets 12, 14 and 15, which the helper leaves empty. For i
                    // = 0 that is rows 278, 280 and 281.
                    rowIndex1 = rowIndex1 + 47;
                    testItemInfo.Add(new NPOIValue(sheetName, 12 + rowIndex1, colIndex1, tSPData.MaxReadingErrorStr));
                    testItemInfo.Add(new NPOIValue(sheetName, 12 + rowIndex1, colIndex1 + 2, tSPData.TemperatureSetPoint.Unit));
                    testItemInfo.Add(new NPOIValue(sheetName, 14 + rowIndex1, colIndex1, tSPData.ToleranceOfHysteresisError.BindingString));
                    testItemInfo.Add(new NPOIValue(sheetName, 14 + rowIndex1, colIndex1 + 2, tSPData.TemperatureSetPoint.Unit));
                    testItemInfo.Add(new NPOIValue(sheetName, 15 + rowIndex1, colIndex1, tSPData.HysteresisErrorStr));
                    testItemInfo.Add(new NPOIValue(sheetName, 15 + rowIndex1, colIndex1 + 2, tSPData.TemperatureSetPoint.Unit));
                }
            }
            // Writes the summary of the point with the largest uncertainty: value and unit on row
            // 19 (columns 2 and 3) and coverage factor on row 20.
            if (uncertaintyIndex != -1)
            {
                testItemInfo.Add(new NPOIValue(sheetName, 19, 2, tTestItem.TestItemOfIndicator.SetPointDatas[uncertaintyIndex].UncertaintyString));
                testItemInfo.Add(new NPOIValue(sheetName, 19, 3, tTestItem.TestItemOfIndicator.SetPointDatas[uncertaintyIndex].Uncertainty.Uncertainty.Unit));
                testItemInfo.Add(new NPOIValue(sheetName, 20, 2, tTestItem.TestItemOfIndicator.SetPointDatas[uncertaintyIndex].Uncertainty.K));
            }
            // Switch points: each has an 8-column block, with high switching samples in column 4 +
            // 8k, low switching samples in column 8 + 8k, and their averages on row 103.
            for (int k = 0; k < tTestItem.TestItemOfSwitch.SetPointDatas.Count; k++)
            {
                TransformerWindingThermometerSwitchSetPointData tSPD = tTestItem.TestItemOfSwitch.SetPointDatas[k] as TransformerWindingThermometerSwitchSetPointData;
                if (tSPD == null)
                {
                    break;
                }
                // Example: k = 1 gives colIndex 12, so the set point goes to row 76, the unit to
                // row 82, the high samples start on row 83 with their average on row 103, and the
                // low samples go in column 16.
                int rowIndex = 82;
                int colIndex = 4 + 8 * k;
                if (k == 0)
                    testItemInfo.Add(new NPOIValue(sheetName, rowIndex - 8, 6, tSPD.TemperatureSetPoint.Unit));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex - 6, colIndex, tSPD.CalibrationPoint.BindingSetPoint));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex, colIndex, tSPD.TemperatureSetPoint.Unit));
                // Samples fill rows 83 onward, so rows 83 to 102 are the space for samples above
                // the fixed average row.
                for (int i = 0; i < tSPD.HighSwitchingValue.Count; i++)
                {
                    testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 1 + i, colIndex, tSPD.HighSwitchingValue[i].BindingString));
                }
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 21, colIndex, tSPD.HighSwitchingValueAverageString));

                colIndex = 8 + 8 * k;
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex, colIndex, tSPD.TemperatureSetPoint.Unit));
                for (int i = 0; i < tSPD.LowSwitchingValue.Count; i++)
                {
                    testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 1 + i, colIndex, tSPD.LowSwitchingValue[i].BindingString));
                }
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 21, colIndex, tSPD.LowSwitchingValueAverageString));



                // Row 105 starts the reference and results block. Each value goes in the block's
                // first column with its unit two columns right, and row 112 holds the high and low
                // set point errors side by side.
                rowIndex = rowIndex + 23;
                colIndex = 4 + 8 * k;
                // The null-conditional reads mean a point without a reference adds null values for
                // these cells instead of throwing.
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex, colIndex, tSPD.Reference?.DeviceName));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 1, colIndex, tSPD.Reference?.TempSensorGraduation));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 2, colIndex, tSPD.Reference?.TempGrade));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 3, colIndex, tSPD.Reference?.DeviceNo));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 4, colIndex, tSPD.Reference?.CertNo));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 5, colIndex, tSPD.Reference?.DueDate));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 6, colIndex, tSPD.ToleranceOfSetPointError.BindingString));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 6, colIndex + 2, tSPD.TemperatureSetPoint.Unit));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 7, colIndex, tSPD.HighSwitchingSetPointErrorString));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 7, colIndex + 2, tSPD.TemperatureSetPoint.Unit));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 7, colIndex + 4, tSPD.LowSwitchingSetPointErrorString));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 7, colIndex + 6, tSPD.TemperatureSetPoint.Unit));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 8, colIndex, tSPD.SetPointErrorString));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 8, colIndex + 2, tSPD.TemperatureSetPoint.Unit));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 9, colIndex, tSPD.ToleranceOfDifferentialGap.LowerString));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 9, colIndex + 2, tSPD.TemperatureSetPoint.Unit));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 10, colIndex, tSPD.ToleranceOfDifferentialGap.UpperString));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 10, colIndex + 2, tSPD.TemperatureSetPoint.Unit));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 11, colIndex, tSPD.DifferentialGapString));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 11, colIndex + 2, tSPD.TemperatureSetPoint.Unit));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 12, colIndex, tSPD.DifferentialAverageGapString));
                testItemInfo.Add(new NPOIValue(sheetName, rowIndex + 12, colIndex + 2, tSPD.TemperatureSetPoint.Unit));
                testItemInfo.Add(new NPOIValue(sheetName, 13 + rowIndex, colIndex, tSPD.DeadBandDeviationString));
                testItemInfo.Add(new NPOIValue(sheetName, 13 + rowIndex, colIndex + 2, tSPD.TemperatureSetPoint.Unit));
                // The calibration point is cast to TemperatureSwitchCalPointInfo; if it is another
                // type, the upper and lower set point cells get null.
                TemperatureSwitchCalPointInfo switchPoint = tSPD.CalibrationPoint as TemperatureSwitchCalPointInfo;
                testItemInfo.Add(new NPOIValue(sheetName, 14 + rowIndex, colIndex, switchPoint?.UpperSetPoint));
                testItemInfo.Add(new NPOIValue(sheetName, 14 + rowIndex, colIndex + 2, tSPD.TemperatureSetPoint.Unit));
                testItemInfo.Add(new NPOIValue(sheetName, 14 + rowIndex, colIndex + 4, switchPoint?.LowerSetPoint));
                testItemInfo.Add(new NPOIValue(sheetName, 14 + rowIndex, colIndex + 6, tSPD.TemperatureSetPoint.Unit));
                // Start, finish and elapsed time are written as text, or null when they were not
                // recorded.
                testItemInfo.Add(new NPOIValue(sheetName, 15 + rowIndex, colIndex, tSPD.StartTestDate?.ToString()));
                testItemInfo.Add(new NPOIValue(sheetName, 15 + rowIndex, colIndex + 1, tSPD.FinishTestDate?.ToString()));
                testItemInfo.Add(new NPOIValue(sheetName, 15 + rowIndex, colIndex + 2, tSPD.TestElapsedTime?.ToString()));
            }
            // Thermal simulation points: point k uses the 19-column block starting at column 4 +
            // 19k. Its set point goes on row 34 and its summary on row 39, in the block's columns
            // 15 and 16.
            for (int k = 0; k < tTestItem.TestItemOfThermalSimulation.SetPointDatas.Count; k++)
            {
                TransformerWindingThermometerThermalSimulationSetPointData tSPD = tTestItem.TestItemOfThermalSimulation.SetPointDatas[k] as TransformerWindingThermometerThermalSimulationSetPointData;
                if (tSPD == null)
                {
                    break;
                }
                if (k == 0)
                    testItemInfo.Add(new NPOIValue(sheetName, 32, 6, tSPD.TemperatureSetPoint.Unit));
                testItemInfo.Add(new NPOIValue(sheetName, 34, 4 + 19 * k, tSPD.CalibrationPoint.BindingSetPoint));

                testItemInfo.Add(new NPOIValue(sheetName, 39, 15 + 19 * k, tSPD.MaxThermalSimulationErrorString));
                testItemInfo.Add(new NPOIValue(sheetName, 39, 16 + 19 * k, tSPD.MinAdditionalTemperatureRiseRatioString));

                // Each current i takes two rows: unit on row 38 + 2i, then value and 9-minute
                // results on 39 + 2i, with 45-minute results on 40 + 2i. Example: k = 0 and i = 1
                // put the unit on row 40, the value and 9-minute averages on row 41, and the
                // 45-minute averages on row 42.
                for (int i = 0; i < tSPD.CurrentSetPointData.Count(); i++)
                {
                    TemperatureThermalSimulationCurrentSetPointDataBase jSPD = tSPD.CurrentSetPointData[i];
                    testItemInfo.Add(new NPOIValue(sheetName, 38 + 2 * i, 4 + 19 * k, jSPD.CurrentPointInfo.Point.Unit));
                    testItemInfo.Add(new NPOIValue(sheetName, 39 + 2 * i, 4 + 19 * k, jSPD.CurrentPointInfo.Point.Value));
                    // Each call fills five cells from column 5 of the block, for the 9-minute and
                    // 45-minute samples on their own rows.
                    GetData_TestDataSimulationSubSetPointInfo(testItemInfo, jSPD.SubSetPointData9Mins, sheetName, 39 + 2 * i, 5 + 19 * k);
                    GetData_TestDataSimulationSubSetPointInfo(testItemInfo, jSPD.SubSetPointData45Mins, sheetName, 40 + 2 * i, 5 + 19 * k);
                    // Columns 10 to 14 of the block, on the same row as the 9-minute results, hold
                    // the actual and nominal additional temperature, tolerance, error and rise
                    // ratio for this current.
                    testItemInfo.Add(new NPOIValue(sheetName, 39 + 2 * i, 10 + 19 * k, jSPD.addTActual9MinsString));
                    testItemInfo.Add(new NPOIValue(sheetName, 39 + 2 * i, 11 + 19 * k, jSPD.CurrentPointInfo.SimulationAdditionTemperatureString));
                    testItemInfo.Add(new NPOIValue(sheetName, 39 + 2 * i, 12 + 19 * k, jSPD.ToleranceOfMaxThermalSimulationErrorString));
                    testItemInfo.Add(new NPOIValue(sheetName, 39 + 2 * i, 13 + 19 * k, jSPD.ThermalSimulationErrorString));
                    testItemInfo.Add(new NPOIValue(sheetName, 39 + 2 * i, 14 + 19 * k, jSPD.AdditionalTemperatureRiseRatioString));
                }
            }
            return testItemInfo;
        }
        /// <summary>
        /// Writes one direction of readings. The unit goes on startRow, UUT samples from startRow +
        /// 1 with their average on + 21, the reference unit on + 24, reference samples from + 25
        /// with their average on + 45, and the reference details from + 47. It writes nothing when
        /// the data is not a TransformerWindingThermometerSetPointData, and it returns the same
        /// list it was given.
        /// </summary>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int startRow, int startColumn)
        {
            TransformerWindingThermometerSetPointData sP = sPBase as TransformerWindingThermometerSetPointData;
            if (sP == null)
                return data;
            data.Add(new NPOIValue(sheetName, startRow, startColumn, sP.TemperatureSetPoint.Unit));
            for (int i = 0; i < sP.UUTData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn, sP.UUTData[i].BindingString));
            }
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, sP.UUTAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, sP.TemperatureSetPoint.Unit));
            for (int i = 0; i < sP.RefData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn, sP.RefData[i].BindingString));
            }
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, sP.RefAverageString));
            // startRow is a local copy, so this shift only moves the later offsets here and does
            // not affect the caller.
            startRow = startRow + 47;

            data.Add(new NPOIValue(sheetName, startRow, startColumn, sP.Reference?.DeviceName));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, sP.NominalRefEValueString));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn + 2, sP.NominalRefEValueUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, sP.RefDCValueString));
            // The ratio unit, written as "nominal unit/set point unit", appears only when the
            // nominal value text is present; otherwise the cell is blank.
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn + 2, string.IsNullOrEmpty(sP.NominalRefEValueString) ? string.Empty : string.Format("{0}/{1}", sP.NominalRefEValueUnitString, sP.TemperatureSetPoint.Unit)));
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, sP.Reference?.TempSensorGraduation));
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, sP.Reference?.TempGrade));
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, sP.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, sP.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, sP.Reference?.DueDate));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, sP.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn + 2, sP.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, sP.RealTemperatureDeviationString));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 1, sP.RealTemperatureCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 2, sP.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, sP.ToleranceValue.BindingString));
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 2, sP.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn, sP.Delta_tString));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 2, sP.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn, sP.Corrected_tString));
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn + 2, sP.TemperatureSetPoint.Unit));
            // The correction column depends on the reference type: TemperatureGauge references use
            // RefCorrectionValue and all other types use ERefCorrectionValue.
            data.Add(new NPOIValue(sheetName, startRow + 16, startColumn, sP.ReferenceType == Cal2.DomainModel.Calibration.SetPointData.Temperatures.TSetPointReferenceType.TemperatureGauge ? sP.RefCorrectionValue : sP.ERefCorrectionValue));
            data.Add(new NPOIValue(sheetName, startRow + 16, startColumn + 2, sP.RefDataUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn, sP.StartTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 1, sP.FinishTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 2, sP.TestElapsedTime?.ToString()));
            return data;
        }
        /// <summary>
        /// Writes five averages across one row from startColumn; a null sub-point leaves all five
        /// cells unwritten.
        /// </summary>
        protected List<NPOIValue> GetData_TestDataSimulationSubSetPointInfo(List<NPOIValue> data, TemperatureThermalSimulationSubSetPointDataBase sP, string sheetName, int startRow, int startColumn)
        {
            if (sP == null)
                return data;
            data.Add(new NPOIValue(sheetName, startRow, startColumn, sP.RefAverageString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 1, sP.RefTemperatureAverageString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 2, sP.RefElectricityAverageString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 3, sP.CoolEndRefTemperatureString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 4, sP.UUTAverageString));

            return data;
        }

        /// <summary>
        /// Adds cover result entries for the test data selected by isAsLeft. Indicator error,
        /// repeatability and dead band are always added when the cast succeeds, hysteresis only for
        /// round-trip tests, and each value passes through GetStrValue to get its unit.
        /// </summary>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            List<NPOIValue> result = base.GetCoverResultInfo(isAsLeft);

            JBT8450_2005_TestData tTestItem = this.GetTestData(isAsLeft) as JBT8450_2005_TestData;
            if (tTestItem != null)
            {
                result.AddRange(this.GetCoverParamResult(CoverResultItem.INDICATOR_ERROR, this.GetStrValue(tTestItem.TestItemOfIndicator.TestItemOfReadingError.ErrorStr, tTestItem), isAsLeft));

                if (tTestItem.IsRoundTrip)
                {
                    result.AddRange(this.GetCoverParamResult(CoverResultItem.HYSTERESIS_ERROR, this.GetStrValue(tTestItem.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr, tTestItem), isAsLeft));
                }
                result.AddRange(this.GetCoverParamResult(CoverResultItem.REPEATABILITY_ERROR, this.GetStrValue(tTestItem.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr, tTestItem), isAsLeft));
                result.AddRange(this.GetCoverParamResult(CoverResultItem.DEADBAND_ERROR, this.GetStrValue(tTestItem.TestItemOfSwitch.GetMaxDeadBandDeviation(), tTestItem), isAsLeft));
            }
            return result;
        }
        /// <summary>
        /// Appends the first indicator point's unit text to a non-empty value, so a value of 0.5
        /// becomes 0.5 followed by that unit. Null or empty input gives an empty string, so no bare
        /// unit appears. When there are no indicator points or the first is of another type, the
        /// value is returned without a unit.
        /// </summary>
        private string GetStrValue(string value, JBT8450_2005_TestData testData)
        {
            if (string.IsNullOrEmpty(value))
                return "";

            TransformerWindingThermometerSetPointDataFinalResult finalResult = testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault() as TransformerWindingThermometerSetPointDataFinalResult;
            if (finalResult != null)
            {
                return value + finalResult.TemperatureSetPoint.Unit.ToString();
            }
            return value;
        }
        public JBT8450_2005_ExportData()
            : base()
        {
        }
    }
}
