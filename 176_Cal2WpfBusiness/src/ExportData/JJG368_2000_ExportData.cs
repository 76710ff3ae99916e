/*
 * Turns a JJG368_2000 calibration record into a flat list of NPOIValue cells for the certificate
 * template spreadsheet. Each cell names a sheet, a row, a column and a value. Most overrides keep
 * the base method's list and append cells at fixed positions; the configuration override builds a
 * list of its own. Moving a cell in the template therefore means changing the matching numbers
 * here. GetData_TestDataInfo walks the final set points and their round trips, and hands each
 * ascending and descending data set to GetData_TestDataSinglePointInfo, which writes a readings
 * block and then a summary block 47 rows lower. The two methods share GroupBinding: the caller
 * stores the current round trip's group string just before the helper reads it to build the title
 * cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Util;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Every row and column number in this class is a position in the template's sheets. Summary
    /// cells go to InfoSheetName, and per-record cells go to the sheet name passed in.
    /// </summary>
    public class JJG368_2000_ExportData : TemperatureExportDataBase
    {
        /// <summary>
        /// Holds the group string of the round trip currently being exported. The round-trip loop
        /// in GetData_TestDataInfo sets it, and GetData_TestDataSinglePointInfo reads it, so it
        /// must be assigned before the helper runs. It keeps its last value between exports.
        /// </summary>
        public string GroupBinding
        {
            get { return _GroupBinding; }
            set { _GroupBinding = value; }
        }

        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            // Keeps the base cells and adds three in column 3 (rows 13, 15 and 17) only when the
            // UUT info is a CheapMetalTCInfo. For any other type the base list is returned
            // unchanged.
            var data = base.GetInfo_UUTInfo_UUTIndexInfo();
            var uutInfo = this.CalRecord.UUTInfo as CheapMetalTCInfo;
            if (uutInfo != null)
            {
                data.Add(new NPOIValue(this.InfoSheetName, 13, 3, uutInfo.Accuracy));
                data.Add(new NPOIValue(this.InfoSheetName, 15, 3, uutInfo.SubUUTType));
                data.Add(new NPOIValue(this.InfoSheetName, 17, 3, uutInfo.TCDiameter));

            }
            return data;
        }

        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            // Starts a fresh list instead of extending the base one, so no base configuration
            // cells are included. The test data must be a JJG368_2000_TestData whose profile is a
            // TemperatureCalibrationProfile, because both cast results are used directly.
            var data = new List<NPOIValue>();
            var testData = this.TestData as JJG368_2000_TestData;
            // Column 15, rows 3 to 15 in steps of two: unit, cycles, point division method,
            // groups, down-trip groups and the number of set points.
            data.Add(new NPOIValue(this.InfoSheetName, 3, 15, testData.SetPointUnitString));
            data.Add(new NPOIValue(this.InfoSheetName, 7, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Cycles));
            data.Add(new NPOIValue(this.InfoSheetName, 9, 15, (testData.Profile as DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationProfile).PointDivisionMethod.ToString()));
            data.Add(new NPOIValue(this.InfoSheetName, 11, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Groups));
            data.Add(new NPOIValue(this.InfoSheetName, 13, 15, testData.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups));
            data.Add(new NPOIValue(this.InfoSheetName, 15, 15, testData.TestItemOfIndicator.SetPointDatas.Count));
            return data;
        }

        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            var data = base.GetInfo_CalibrationResultInfo();
            var testData = this.TestData as JJG368_2000_TestData;
            if (testData != null)
            {
                // Sets the base position of the result block. With row 3, the setting texts land
                // on rows 7, 9, 11 and 13 of column 39, and their notes go one column right, in
                // 40.
                int row = 3;
                int column = 39;

                data.Add(new NPOIValue(this.InfoSheetName, row + 4, column, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheck)));
                data.Add(new NPOIValue(this.InfoSheetName, row + 6, column, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));
                data.Add(new NPOIValue(this.InfoSheetName, row + 8, column, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError)));
                data.Add(new NPOIValue(this.InfoSheetName, row + 10, column, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference)));

                data.Add(new NPOIValue(this.InfoSheetName, row + 4, column + 1, testData.TestItemOfAppearanceCheck.Note));
                data.Add(new NPOIValue(this.InfoSheetName, row + 6, column + 1, testData.TestItemOfIndicator.TestItemOfReadingError.Note));
                data.Add(new NPOIValue(this.InfoSheetName, row + 8, column + 1, testData.TestItemOfIndicator.TestItemOfHysteresisError.Note));
                data.Add(new NPOIValue(this.InfoSheetName, row + 10, column + 1, testData.TestItemOfIndicator.TestItemOfDataDifference.Note));

                // Error/tolerance pairs fill rows 15 to 25 of column 39: reading error, then
                // hysteresis, then data difference, each tolerance two rows below its error.
                data.Add(new NPOIValue(this.InfoSheetName, row + 12, column, testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                data.Add(new NPOIValue(this.InfoSheetName, row + 14, column, testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                data.Add(new NPOIValue(this.InfoSheetName, row + 16, column, testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                data.Add(new NPOIValue(this.InfoSheetName, row + 18, column, testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                data.Add(new NPOIValue(this.InfoSheetName, row + 20, column, testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                data.Add(new NPOIValue(this.InfoSheetName, row + 22, column, testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));

            }
            return data;
        }

        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            var data = base.GetInfo_CalibrationResultData();
            var testData = this.TestData as JJG368_2000_TestData;
            if (testData == null) return data;
            int row = 3;
            int column = 43;
            // Writes one row per set point starting at row 3, with the set point in column 43 and
            // its average in 44. For example, the third set point (index 2) goes to row 5.
            for (int index = 0; index < testData.TestItemOfIndicator.SetPointDatas.Count; index++)
            {
                var sPData = testData.TestItemOfIndicator.SetPointDatas[index] as TTCSetPointDataFinalResult;
                // Stops at the first entry that is not a TTCSetPointDataFinalResult, so no later
                // entry is exported even if it is one.
                if (sPData == null) { break; }
                data.Add(new NPOIValue(this.InfoSheetName, row + index, column, sPData.CalibrationPoint.BindingSetPoint));
                data.Add(new NPOIValue(this.InfoSheetName, row + index, column + 1, sPData.AverageString));
            }
            return data;
        }

        protected override List<NPOIValue> GetData_TestItemInfo(DomainModel.Calibration.TestData.TestDataBase testDataBase, string sheetName)
        {
            var data = base.GetData_TestItemInfo(testDataBase, sheetName);
            var testData = testDataBase as JJG368_2000_TestData;
            if (testData != null)
            {
                // Builds the summary grid. Error and tolerance pairs fill rows 2 to 7 of column 2,
                // and the four item statuses fill rows 2 to 5 of column 6, starting with the
                // appearance check.
                data.Add(new NPOIValue(sheetName, 2, 2, testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                data.Add(new NPOIValue(sheetName, 3, 2, testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                data.Add(new NPOIValue(sheetName, 4, 2, testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                data.Add(new NPOIValue(sheetName, 5, 2, testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                data.Add(new NPOIValue(sheetName, 6, 2, testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                data.Add(new NPOIValue(sheetName, 7, 2, testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
                data.Add(new NPOIValue(sheetName, 2, 6, testData.TestItemOfAppearanceCheck.TestItemStatus));
                data.Add(new NPOIValue(sheetName, 3, 6, testData.TestItemOfIndicator.TestItemOfReadingError.TestItemStatus));
                data.Add(new NPOIValue(sheetName, 4, 6, testData.TestItemOfIndicator.TestItemOfHysteresisError.TestItemStatus));
                data.Add(new NPOIValue(sheetName, 5, 6, testData.TestItemOfIndicator.TestItemOfDataDifference.TestItemStatus));
            }
            return data;
        }

        protected override List<NPOIValue> GetData_TestDataInfo(DomainModel.Calibration.TestData.TestDataBase testDataBase, string sheetName)
        {
            var data = base.GetData_TestDataInfo(testDataBase, sheetName);
            var testData = testDataBase as JJG368_2000_TestData;
            if (testData == null) return data;
            // Index of the set point with the largest uncertainty value, or -1 while none has an
            // uncertainty. It decides which set point fills the uncertainty summary cells after
            // the loop.
            int maxUncertainty = -1; //最大不确定度
            for (int index = 0; index < testData.TestItemOfIndicator.SetPointDatas.Count; index++)
            {
                var sPData = testData.TestItemOfIndicator.SetPointDatas[index] as TTCSetPointDataFinalResult;
                // Same rule as the result data: the first entry of another type ends the export of
                // set points.
                if (sPData == null)
                {
                    break;
                }

                // Each set point owns an eight-column band: index 0 starts at column 5, index 1 at
                // 13, index 2 at 21. Its values run down rows 31 to 41, and the set point itself
                // sits three rows above, on row 28.
                int startRow = 31;
                int startColumn = 5 + 8 * index;
                // The unit label at row 26, column 7 is shared by all set points, so only the
                // first one writes it.
                if (index == 0)
                    data.Add(new NPOIValue(sheetName, startRow - 5, 7, sPData.TemperatureSetPoint.Unit));
                data.Add(new NPOIValue(sheetName, startRow - 3, startColumn, sPData.CalibrationPoint.BindingSetPoint));
                data.Add(new NPOIValue(sheetName, startRow, startColumn, sPData.AverageString));
                data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, sPData.ToleranceOfDifference.BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, sPData.DifferenceString));
                data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, sPData.ToleranceOfMaxReadingError.BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, sPData.MaxReadingErrorStr));
                data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, sPData.ToleranceOfHysteresisError.BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, sPData.HysteresisErrorStr));
                // A null Passed counts as a fail, so only an explicit true gives Pass in the
                // conclusion cell on row 41.
                CalibrationRecordTestItemStatus statuss = (sPData.Passed == null || !sPData.Passed.Value) ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
                data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, GetCalItemSettingTxt(statuss, "Conclusion", true)));
                // A set point without an uncertainty leaves rows 38 to 40 of its band blank and
                // can never be chosen as the maximum.
                if (sPData.Uncertainty != null)
                {
                    data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, sPData.UncertaintyString));
                    data.Add(new NPOIValue(sheetName, startRow + 7, startColumn + 1, sPData.Uncertainty.Uncertainty.Unit));
                    data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, sPData.Uncertainty.K));
                    // Builds a combined label from the same string, unit and coverage factor as
                    // the cells above. For example, 0.5, °C and 2 give "U=0.5°C , k=2".
                    data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, "U=" + sPData.UncertaintyString + sPData.Uncertainty.Uncertainty.Unit + " , k=" + sPData.Uncertainty.K));
                    // The strict less-than keeps the earlier index on ties. For uncertainty values
                    // 0.3, 0.5 and 0.5, index 1 is chosen.
                    if (maxUncertainty == -1) { maxUncertainty = index; }
                    else { if (testData.TestItemOfIndicator.SetPointDatas[maxUncertainty].Uncertainty.Uncertainty.Value < sPData.Uncertainty.Uncertainty.Value) { maxUncertainty = index; } }

                }
                // Shifts one column right so the unit labels sit beside the values written in the
                // band's first column.
                startColumn++;
                data.Add(new NPOIValue(sheetName, startRow, startColumn, (sPData.TestData as TemperatureTestData).DUTOutputSingalUnitString));
                data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, sPData.MaxDifferenceUnitStr));
                data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, sPData.MaxDifferenceUnitStr));
                data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, sPData.TemperatureSetPoint.Unit));
                data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, sPData.TemperatureSetPoint.Unit));
                data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, sPData.TemperatureSetPoint.Unit));
                data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, sPData.TemperatureSetPoint.Unit));


                // Round trips stack vertically 110 rows apart, starting at row 62 (62, 172, 282),
                // while the set point's band fixes the column. The loop stops at the first entry
                // that is not a TTCRoundTripSetPointData.
                for (int i = 0; i < sPData.RoundTripSetPointData.Count; i++)
                {
                    var roundTripResult = sPData.RoundTripSetPointData[i] as TTCRoundTripSetPointData;
                    if (roundTripResult == null) { break; }
                    // Must be assigned before the two helper calls below, which read it for the
                    // title cell.
                    GroupBinding = roundTripResult.GroupBindingString;
                    int startRow_rt = 62 + 110 * i;
                    int startColumn_rt = 5 + 8 * index;
                    // The unit at row startRow_rt - 8, column 7 belongs to the whole round-trip
                    // block. Only the first set point writes it, once per round trip.
                    if (index == 0)
                        data.Add(new NPOIValue(sheetName, startRow_rt - 8, 7, roundTripResult.TemperatureSetPoint.Unit));

                    data.Add(new NPOIValue(sheetName, startRow_rt - 6, startColumn_rt, roundTripResult.CalibrationPoint.BindingSetPoint));

                    // Ascending data uses the band's first four columns and descending data the
                    // next four, so together they fill the set point's eight-column band.
                    GetData_TestDataSinglePointInfo(data, roundTripResult.AscSetPointData, sheetName, startRow_rt, startColumn_rt);
                    GetData_TestDataSinglePointInfo(data, roundTripResult.DescSetPointData, sheetName, startRow_rt, startColumn_rt + 4);

                    // Jumps to the summary area that the helper also uses. With startRow_rt at 62
                    // it becomes 109, which puts the reading-error cells on row 125 and the
                    // hysteresis cells on rows 127 and 128, between the helper's own summary rows
                    // 124, 126 and 129.
                    startRow_rt += 47;
                    data.Add(new NPOIValue(sheetName, 16 + startRow_rt, startColumn_rt, roundTripResult.MaxReadingErrorStr));
                    data.Add(new NPOIValue(sheetName, 16 + startRow_rt, startColumn_rt + 2, roundTripResult.TemperatureSetPoint.Unit));
                    data.Add(new NPOIValue(sheetName, 18 + startRow_rt, startColumn_rt, roundTripResult.ToleranceOfHysteresisError.BindingString));
                    data.Add(new NPOIValue(sheetName, 18 + startRow_rt, startColumn_rt + 2, roundTripResult.TemperatureSetPoint.Unit));
                    data.Add(new NPOIValue(sheetName, 19 + startRow_rt, startColumn_rt, roundTripResult.HysteresisErrorStr));
                    data.Add(new NPOIValue(sheetName, 19 + startRow_rt, startColumn_rt + 2, roundTripResult.TemperatureSetPoint.Unit));
                }
            }

            // Runs only if at least one set point had an uncertainty. That set point's string and
            // unit go to row 8 (columns 2 and 3), and its k goes to row 9.
            if (maxUncertainty != -1)
            {
                data.Add(new NPOIValue(sheetName, 8, 2, testData.TestItemOfIndicator.SetPointDatas[maxUncertainty].UncertaintyString));
                data.Add(new NPOIValue(sheetName, 8, 3, testData.TestItemOfIndicator.SetPointDatas[maxUncertainty].Uncertainty.Uncertainty.Unit));
                data.Add(new NPOIValue(sheetName, 9, 2, testData.TestItemOfIndicator.SetPointDatas[maxUncertainty].Uncertainty.K));
            }
            return data;
        }

        /// <summary>
        /// Writes one direction of a round trip into a block that begins at startRow. UUT readings
        /// start at startRow+1, reference readings at startRow+25, and a summary block sits 47 rows
        /// down. It adds to the list it was given and returns that same list; a set point that is
        /// not a TTCSetPointData adds nothing.
        /// </summary>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int startRow, int startColumn)
        {
            var heat = sPBase as TTCSetPointData;
            if (heat == null) { return data; }
            data.Add(new NPOIValue(sheetName, startRow, startColumn, (heat.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 1, (heat.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 3, heat.TemperatureSetPoint.Unit));
            // Writes one row per UUT reading, from startRow+1 onward. The electricity and cold-end
            // lists are read with the same index, so each must have at least as many entries as
            // UUTData. The averages sit at startRow+21, which leaves rows +1 to +20 for readings.
            for (int i = 0; i < heat.UUTData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn, heat.UUTData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 1, heat.UUTElectricityData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 3, heat.CoolEndUUTTemperatureData[i].BindingString));
            }
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, heat.UUTAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 1, heat.UUTElectricityAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 3, heat.CoolEndUUTTemperatureString));

            // Reference header: reference unit, temperature unit, the reference's electric unit
            // (null when there is no Reference), then the temperature unit again.
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, heat.RefDataUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 1, heat.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 2, heat.Reference?.ElectricUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 3, heat.TemperatureSetPoint.Unit));
            // RefData sets the row count. The temperature, electricity and cold-end reference
            // lists are indexed alongside it and must be at least as long. The averages at
            // startRow+45 leave rows +25 to +44 for readings.
            for (int i = 0; i < heat.RefData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn, heat.RefData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 1, heat.RefTemperatureData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 2, heat.RefElectricityData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 3, heat.CoolEndRefTemperatureData[i].BindingString));
            }

            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, heat.RefAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 1, heat.RefTemperatureAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 2, heat.RefElectricityAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 3, heat.CoolEndRefTemperatureString));

            // Moves to the summary block. For example, a block starting at row 62 writes its
            // summary from row 109, and its last cells land on row 154, above the next round trip
            // at row 172.
            startRow += 47;
            data.Add(new NPOIValue(sheetName, startRow, startColumn, heat.NominalUUTEValueString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 2, (heat.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, heat.NominalUUTDCString));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn + 2, (heat.TestData as TemperatureTestData).DUTOutputSingalUnitString + "/" + heat.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, heat.Reference?.DeviceName));
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, heat.NominalRefEValueString));
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn + 2, heat.NominalRefEValueUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, heat.RefDCValueString));
            // Left empty when there is no nominal reference value. Otherwise it shows that value's
            // unit over the temperature unit, such as mV/°C.
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn + 2, string.IsNullOrEmpty(heat.NominalRefEValueString) ? string.Empty : $"{heat.NominalRefEValueUnitString}/{heat.TemperatureSetPoint.Unit}"));
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, heat.Reference?.TempSensorGraduation));
            // Graduation code: S gives 0, B gives 1, and any other value gives 2, including a
            // missing Reference.
            string standardString = string.Empty;
            if (heat.Reference?.TempSensorGraduation == "S")
                standardString = "0";
            else if (heat.Reference?.TempSensorGraduation == "B")
                standardString = "1";
            else
                standardString = "2";
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn + 2, standardString));
            data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, heat.Reference?.TempGrade));
            data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, heat.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, heat.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, heat.Reference?.DueDate));
            // Writes an empty string rather than null when there is no EReference.
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, heat.EReference == null? "" : heat.EReference.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn, heat.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 2, heat.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn, heat.RealTemperatureDeviationString));
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn + 1, heat.RealTemperatureCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn + 2, heat.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn, heat.eString));
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn + 2, (heat.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 14, startColumn, heat.ToleranceValue.BindingString));
            data.Add(new NPOIValue(sheetName, startRow + 14, startColumn + 2, heat.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 15, startColumn, heat.DeltaString_t));
            data.Add(new NPOIValue(sheetName, startRow + 15, startColumn + 2, heat.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn, heat.CorrectedString_t));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 2, heat.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 20, startColumn, heat.CompensatingValue));
            data.Add(new NPOIValue(sheetName, startRow + 20, startColumn + 2, "μV"));
            data.Add(new NPOIValue(sheetName, startRow + 20, startColumn + 3, heat.CompensatingCableSpecification));
            // The correction comes from RefCorrectionValue when the reference type is
            // TemperatureGauge, and from ERefCorrectionValue otherwise. The unit cell next to it
            // uses RefDataUnitString either way.
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, heat.ReferenceType == DomainModel.Calibration.SetPointData.Temperatures.TSetPointReferenceType.TemperatureGauge ? heat.RefCorrectionValue : heat.ERefCorrectionValue));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 2, heat.RefDataUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 22, startColumn, heat.EUUTCorrectionValue));
            data.Add(new NPOIValue(sheetName, startRow + 22, startColumn + 2, (heat.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 23, startColumn, heat.DeltaString_e));
            // Multiplies the temperature correction by the nominal UUT DC value, then rounds with
            // DecimalDigitsRound.Round to the UUT's decimal digits. For example, 0.5 and 0.04 give
            // 0.02 before rounding.
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, DecimalDigitsRound.Round(heat.RealTemperatureCorrectionValue * heat.NominalUUTDC, heat.TestData.UUTDecimalDigits)));

            // If UUTInfo is not a TCInfo, null is passed on. The title also depends on
            // GroupBinding as last set by the caller.
            TCInfo uutInfo = this.CalRecord.UUTInfo as TCInfo;
            string tcTitle = GetTCExtendedInformation(heat, GroupBinding, uutInfo);
            data.Add(new NPOIValue(sheetName, startRow + 25, startColumn, tcTitle));
            data.Add(new NPOIValue(sheetName, startRow + 26, startColumn, heat.Reference?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 27, startColumn, heat.Reference?.Model));
            data.Add(new NPOIValue(sheetName, startRow + 28, startColumn, heat.Reference?.CalDate));
            data.Add(new NPOIValue(sheetName, startRow + 29, startColumn, heat.Reference?.Reserve2));
            data.Add(new NPOIValue(sheetName, startRow + 30, startColumn, heat.Reference?.Manufacturer));
            data.Add(new NPOIValue(sheetName, startRow + 31, startColumn, heat.Reference?.ManufactureDate));
            data.Add(new NPOIValue(sheetName, startRow + 32, startColumn, heat.Reference?.Multimeter_Accuracy));
            data.Add(new NPOIValue(sheetName, startRow + 33, startColumn, heat.Reference?.Multimeter_Range));
            // Rows +34 to +44 hold the electrical reference details. With no EReference, each of
            // these cells gets null.
            data.Add(new NPOIValue(sheetName, startRow + 34, startColumn, heat.EReference?.DeviceName));
            data.Add(new NPOIValue(sheetName, startRow + 35, startColumn, heat.EReference?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 36, startColumn, heat.EReference?.Model));
            data.Add(new NPOIValue(sheetName, startRow + 37, startColumn, heat.EReference?.CertNo));
            data.Add(new NPOIValue(sheetName, startRow + 38, startColumn, heat.EReference?.CalDate));
            data.Add(new NPOIValue(sheetName, startRow + 39, startColumn, heat.EReference?.DueDate));
            data.Add(new NPOIValue(sheetName, startRow + 40, startColumn, heat.EReference?.Reserve2));
            data.Add(new NPOIValue(sheetName, startRow + 41, startColumn, heat.EReference?.Manufacturer));
            data.Add(new NPOIValue(sheetName, startRow + 42, startColumn, heat.EReference?.ManufactureDate));
            data.Add(new NPOIValue(sheetName, startRow + 43, startColumn, heat.EReference?.Multimeter_Accuracy));
            data.Add(new NPOIValue(sheetName, startRow + 44, startColumn, heat.EReference?.Multimeter_Range));
            // Start time, finish time and elapsed time share row +45 in three adjacent columns.
            // Each cell is null when its value is missing.
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, heat.StartTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 1, heat.FinishTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 2, heat.TestElapsedTime?.ToString()));
            return data;
        }

        /// <summary>
        /// Returns "0.000" for null or an empty string, and the value unchanged otherwise.
        /// </summary>
        private string ReturnZero(string value)
        {
            if (value == null || value == "")
            {
                return "0.000";
            }
            else { return value; }
        }

        /// <summary>
        /// Starts as an empty string, so GroupBinding reads "" until a round trip has been
        /// exported.
        /// </summary>
        private string _GroupBinding = "";
    }
}
