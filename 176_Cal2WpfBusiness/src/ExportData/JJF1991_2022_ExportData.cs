/*
 * Builds the spreadsheet cell values (NPOIValue entries of sheet, row, column and value) that fill
 * a thermocouple calibration template from a JJF1991_2022_TestData record. Each override first
 * takes the base class list and then appends cells at fixed template coordinates. The info-sheet
 * methods write UUT details, configuration, item settings and one result row per set point.
 * GetData_TestDataInfo lays out a column block per set point and delegates each up-run and
 * down-run reading block to GetData_TestDataSinglePointInfo. GroupBinding is shared state between
 * those two methods: the loop sets it just before each helper call, and the helper reads it.
 */
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Util;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// JJF1991_2022热电偶
    /// </summary>
    public class JJF1991_2022_ExportData : TemperatureExportDataBase
    {
        /// <summary>
        /// Group string of the round trip currently being exported. GetData_TestDataInfo writes it
        /// and GetData_TestDataSinglePointInfo reads it when building the extended thermocouple
        /// text. It starts as "", so a helper call made before any round trip has set it sees an
        /// empty group.
        /// </summary>
        private string _GroupBinding = "";
        public string GroupBinding { get => _GroupBinding; set => _GroupBinding = value; }

        /// <summary>
        /// UUT-specific rows are added only when UUTInfo is a CheapMetalTCInfo; for any other UUT
        /// type the base list is returned unchanged.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            var list = base.GetInfo_UUTInfo_UUTIndexInfo();
            if (CalRecord.UUTInfo is CheapMetalTCInfo uut)
            {
                list.Add(new NPOIValue(InfoSheetName, 13, 3, uut.Accuracy)); // 准确度要求
                // Row 14 is skipped when Accuracy or its Level is null, while row 13 above still
                // receives Accuracy as it is.
                if (uut.Accuracy != null && uut.Accuracy.Level != null)
                    list.Add(new NPOIValue(InfoSheetName, 14, 3, uut.Accuracy.Level.LevelName)); // 分度号要求
                list.Add(new NPOIValue(InfoSheetName, 15, 3, uut.SubUUTType)); // 热电偶型号
                list.Add(new NPOIValue(InfoSheetName, 17, 3, uut.TCDiameter)); // 补偿导线/电缆型号类型  
            }
            return list;
        }

        /// <summary>
        /// The base implementation is not called, so these six cells replace the base configuration
        /// cells rather than adding to them. It expects TestData to be a JJF1991_2022_TestData and
        /// its Profile to be a TemperatureCalibrationProfile, since both casts are used without a
        /// null check.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            var list = new List<NPOIValue>();
            var tData = TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.JJF1991_2022_TestData;

            // All configuration values go to column 15 on alternating rows 3, 7, 9, 11, 13 and 15,
            // matching the template layout.
            list.Add(new NPOIValue(InfoSheetName, 3, 15, tData.SetPointUnitString)); // 校准点温度单位
            list.Add(new NPOIValue(InfoSheetName, 7, 15, tData.TestItemOfIndicator.CalibrationItemProfile.Cycles)); // 到达校准点次数     
            list.Add(new NPOIValue(InfoSheetName, 9, 15, (tData.Profile as TemperatureCalibrationProfile).PointDivisionMethod.ToString())); // 校准点划分方式 
            list.Add(new NPOIValue(InfoSheetName, 11, 15, tData.TestItemOfIndicator.CalibrationItemProfile.Groups)); // 升温组数     
            list.Add(new NPOIValue(InfoSheetName, 13, 15, tData.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups)); // 降温组数     
            // Writes the number of set points actually present in SetPointDatas, not a count
            // configured in the profile.
            list.Add(new NPOIValue(InfoSheetName, 15, 15, tData.TestItemOfIndicator.SetPointDatas.Count)); //实际设定校准点数

            return list;
        }

        /// <summary>
        /// This runs only when TestData is a JJF1991_2022_TestData; otherwise the base list is
        /// returned. Column 39 gets each item's setting text and column 40 its note, both on the
        /// same row. From start_row 3 the rows are 7 for appearance, 8 for insulation, 9 for
        /// reading error, 11 for hysteresis and 13 for data difference.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            var list = base.GetInfo_CalibrationResultInfo();
            Cal2.DomainModel.Calibration.TestData.Temperatures.JJF1991_2022_TestData TestData = this.TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.JJF1991_2022_TestData;
            if (TestData != null)
            {
                var start_row = 3;
                var start_Column = 39;
                list.Add(new NPOIValue(InfoSheetName, start_row + 4, start_Column, GetCalItemSettingTxt(TestData.TestItemOfAppearanceCheck))); // 测量范围内外观及各部分正常
                list.Add(new NPOIValue(InfoSheetName, start_row + 5, start_Column, GetCalItemSettingTxt(TestData.TestItemOfInsulationResistance))); //绝缘电阻测试项
                list.Add(new NPOIValue(InfoSheetName, start_row + 6, start_Column, GetCalItemSettingTxt(TestData.TestItemOfIndicator.TestItemOfReadingError))); // 示值误差测试项
                list.Add(new NPOIValue(InfoSheetName, start_row + 8, start_Column, GetCalItemSettingTxt(TestData.TestItemOfIndicator.TestItemOfHysteresisError))); // 回程误差测试项
                list.Add(new NPOIValue(InfoSheetName, start_row + 10, start_Column, GetCalItemSettingTxt(TestData.TestItemOfIndicator.TestItemOfDataDifference))); // 数据差测试项
                list.Add(new NPOIValue(InfoSheetName, start_row + 4, start_Column + 1, TestData.TestItemOfAppearanceCheck.Note));
                list.Add(new NPOIValue(InfoSheetName, start_row + 5, start_Column + 1, TestData.TestItemOfInsulationResistance.Note));
                list.Add(new NPOIValue(InfoSheetName, start_row + 6, start_Column + 1, TestData.TestItemOfIndicator.TestItemOfReadingError.Note));
                list.Add(new NPOIValue(InfoSheetName, start_row + 8, start_Column + 1, TestData.TestItemOfIndicator.TestItemOfHysteresisError.Note));
                list.Add(new NPOIValue(InfoSheetName, start_row + 10, start_Column + 1, TestData.TestItemOfIndicator.TestItemOfDataDifference.Note));
                // The allowed-error strings and tolerance binding strings take alternate rows 15,
                // 17, 19, 21, 23 and 25 of column 39, in the order reading error, hysteresis, data
                // difference.
                list.Add(new NPOIValue(InfoSheetName, start_row + 12, start_Column, TestData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));  // 允许误差数值
                list.Add(new NPOIValue(InfoSheetName, start_row + 14, start_Column, TestData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));  // 允许误差属性
                list.Add(new NPOIValue(InfoSheetName, start_row + 16, start_Column, TestData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));  // 允许误差数值
                list.Add(new NPOIValue(InfoSheetName, start_row + 18, start_Column, TestData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));  // 允许误差属性
                list.Add(new NPOIValue(InfoSheetName, start_row + 20, start_Column, TestData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));  // 允许误差数值
                list.Add(new NPOIValue(InfoSheetName, start_row + 22, start_Column, TestData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));  // 允许误差属性
            }
            return list;
        }

        /// <summary>
        /// Writes one row per set point starting at row 3. Column 43 takes the calibration point
        /// and column 44 the correction value, so the third set point (index 2) lands on row 5.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            var list = base.GetInfo_CalibrationResultData();
            var TestData = this.TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.JJF1991_2022_TestData;
            if (TestData == null) return list;
            int start_row = 3;
            int start_Column = 43;

            for (int index = 0; index < TestData.TestItemOfIndicator.SetPointDatas.Count; index++)
            {
                var spData = TestData.TestItemOfIndicator.SetPointDatas[index] as CheapMetalTCSetPointDataFinalResult;
                // The loop stops at the first entry that is not a
                // CheapMetalTCSetPointDataFinalResult, so any set points after it get no row.
                if (spData == null) break;
                list.Add(new NPOIValue(InfoSheetName, start_row + index, start_Column + 0, spData.CalibrationPoint.BindingSetPoint)); // 校准点
                list.Add(new NPOIValue(InfoSheetName, start_row + index, start_Column + 1, spData.MaxCorrectionValueStr)); // 修正值
            }

            return list;
        }

        /// <summary>
        /// Fills the test-item block of a data sheet for the given test data, returning the base
        /// list when it is not a JJF1991_2022_TestData. Column 2, rows 2 to 7, pairs each indicator
        /// item's error string with its tolerance. Row 10 holds the insulation resistance, and
        /// column 6, rows 2 to 6, holds the setting text of the five items.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(DomainModel.Calibration.TestData.TestDataBase testDataBase, string sheetName)
        {
            var list = base.GetData_TestItemInfo(testDataBase, sheetName);

            var TestData = testDataBase as Cal2.DomainModel.Calibration.TestData.Temperatures.JJF1991_2022_TestData;
            if (TestData != null)
            {
                list.Add(new NPOIValue(sheetName, 2, 2, TestData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                list.Add(new NPOIValue(sheetName, 3, 2, TestData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                list.Add(new NPOIValue(sheetName, 4, 2, TestData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                list.Add(new NPOIValue(sheetName, 5, 2, TestData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                list.Add(new NPOIValue(sheetName, 6, 2, TestData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                list.Add(new NPOIValue(sheetName, 7, 2, TestData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
                // A NaN resistance is written as an empty cell rather than as the text "NaN".
                list.Add(new NPOIValue(sheetName, 10, 2, double.IsNaN(TestData.TestItemOfInsulationResistance.Value) ? "" : TestData.TestItemOfInsulationResistance.Value.ToString()));
                list.Add(new NPOIValue(sheetName, 2, 6, GetCalItemSettingTxt(TestData.TestItemOfAppearanceCheck)));
                list.Add(new NPOIValue(sheetName, 3, 6, GetCalItemSettingTxt(TestData.TestItemOfIndicator.TestItemOfReadingError)));
                list.Add(new NPOIValue(sheetName, 4, 6, GetCalItemSettingTxt(TestData.TestItemOfIndicator.TestItemOfHysteresisError)));
                list.Add(new NPOIValue(sheetName, 5, 6, GetCalItemSettingTxt(TestData.TestItemOfIndicator.TestItemOfDataDifference)));
                list.Add(new NPOIValue(sheetName, 6, 6, GetCalItemSettingTxt(TestData.TestItemOfInsulationResistance))); 
            }
            return list;
        }

        /// <summary>
        /// Main data-sheet export. Each set point owns an 8-column block starting at column 5 + 8 ×
        /// index. The summary block sits around row 31, and each round trip gets a detail block
        /// starting at row 62 + 110 × round-trip index. The loop also finds the set point with the
        /// largest uncertainty value and writes it into the sheet header afterwards.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(DomainModel.Calibration.TestData.TestDataBase testDataBase, string sheetName)
        {
            var list = base.GetData_TestDataInfo(testDataBase, sheetName);

            var TestData = testDataBase as Cal2.DomainModel.Calibration.TestData.Temperatures.JJF1991_2022_TestData;
            if (TestData == null) return list;
            // -1 marks that no set point with an uncertainty has been seen yet.
            int index_max = -1;
            for (int index = 0; index < TestData.TestItemOfIndicator.SetPointDatas.Count; index++)
            {
                var sp_data = TestData.TestItemOfIndicator.SetPointDatas[index] as CheapMetalTCSetPointDataFinalResult;
                // Stops at the first entry that is not a CheapMetalTCSetPointDataFinalResult,
                // leaving later set points unwritten.
                if (sp_data == null) break;
                int start_row = 31;
                // For example, index 0 starts at column 5 and index 2 at column 21.
                int start_column = 5 + 8 * index;
                // The temperature unit header at row 26, column 7 is written only once, from the
                // first set point.
                if (index == 0) list.Add(new NPOIValue(sheetName, start_row - 5, 7, sp_data.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, start_row - 3, start_column, sp_data.CalibrationPoint.BindingSetPoint)); // 校准点
                list.Add(new NPOIValue(sheetName, start_row - 0, start_column, sp_data.AverageString)); // 平均值修正值
                list.Add(new NPOIValue(sheetName, start_row + 1, start_column, sp_data.ToleranceOfDifference.BindingString)); // 数据差属性
                list.Add(new NPOIValue(sheetName, start_row + 2, start_column, sp_data.DifferenceString)); // 数据差
                list.Add(new NPOIValue(sheetName, start_row + 3, start_column, sp_data.ToleranceOfMaxReadingError.BindingString)); // 示值误差属性
                list.Add(new NPOIValue(sheetName, start_row + 4, start_column, sp_data.MaxReadingErrorStr)); // 示值误差数值
                list.Add(new NPOIValue(sheetName, start_row + 5, start_column, sp_data.ToleranceOfHysteresisError.BindingString)); // 回程误差属性
                list.Add(new NPOIValue(sheetName, start_row + 6, start_column, sp_data.HysteresisErrorStr)); // 回程误差数值
                // Only an explicit Passed value of true gives Pass; both false and null are
                // exported as UnPass.
                var start_state = sp_data.Passed.HasValue && sp_data.Passed.Value ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                list.Add(new NPOIValue(sheetName, start_row + 10, start_column, GetCalItemSettingTxt(start_state, "Conclusion", true))); // 校准结论 
                // The uncertainty rows 38 to 40 and the largest-uncertainty tracking apply only to
                // set points with an Uncertainty. Points without one leave those cells unset and
                // can never become index_max.
                if (sp_data.Uncertainty != null)
                {
                    list.Add(new NPOIValue(sheetName, start_row + 7, start_column, sp_data.UncertaintyString)); // 不确定度数值
                    list.Add(new NPOIValue(sheetName, start_row + 7, start_column + 1, sp_data.Uncertainty.Uncertainty.Unit)); // 不确定度单位
                    list.Add(new NPOIValue(sheetName, start_row + 8, start_column, sp_data.Uncertainty.K)); // 包含因子K
                    // With UncertaintyString "0.5", a unit U and K of 2, the cell reads "U=0.5U ,
                    // k=2".
                    list.Add(new NPOIValue(sheetName, start_row + 9, start_column, "U=" + sp_data.UncertaintyString + sp_data.Uncertainty.Uncertainty.Unit.ToString() + " , k=" + sp_data.Uncertainty.K.ToString())); // 不确定度表达
                    // The first point with an uncertainty is taken as the maximum. A later point
                    // replaces it only when its value is strictly larger, so on a tie the earliest
                    // index is kept.
                    if (index_max == -1)
                    {
                        index_max = index;
                    }
                    else if (TestData.TestItemOfIndicator.SetPointDatas[index_max].Uncertainty.Uncertainty.Value < sp_data.Uncertainty.Uncertainty.Value)
                    {
                        index_max = index;
                    }
                }
                // The unit labels for the summary values on rows 31 to 37 go one column to the
                // right of the values, hence the increment before these writes.
                start_column++; 
                list.Add(new NPOIValue(sheetName, start_row, start_column, (sp_data.TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).DUTOutputSingalUnitString));
                list.Add(new NPOIValue(sheetName, start_row+1, start_column, sp_data.MaxDifferenceUnitStr));
                list.Add(new NPOIValue(sheetName, start_row+2, start_column, sp_data.MaxDifferenceUnitStr));
                list.Add(new NPOIValue(sheetName, start_row+3, start_column, sp_data.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, start_row+4, start_column, sp_data.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, start_row+5, start_column, sp_data.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, start_row+6, start_column, sp_data.TemperatureSetPoint.Unit));
                // Each round trip of the current set point gets its own detail block further down
                // the sheet.
                for (int i = 0; i < sp_data.RoundTripSetPointData.Count; i++)
                {
                    var roundTripdata = sp_data.RoundTripSetPointData[i] as CheapMetalTCRoundTripSetPointData;
                    // The round-trip loop also stops at its first entry that is not a
                    // CheapMetalTCRoundTripSetPointData.
                    if (roundTripdata == null) break;
                    // This must be assigned before the two helper calls below, because the helper
                    // reads GroupBinding to build the extended thermocouple text. After the loops
                    // the field keeps the last group written.
                    GroupBinding = roundTripdata.GroupBindingString;
                    // Round trip 0 starts at row 62 and round trip 1 at row 172. The column
                    // matches the set point's summary block.
                    int start_row_2 = 62 + 110 * (i);
                    int start_column_2 = 5 + 8 * index;
                    // The unit header goes 8 rows above the block, at column 7 (row 54 for the
                    // first round trip), and is written only for the first set point.
                    if (index == 0) list.Add(new NPOIValue(sheetName, start_row_2 - 8, 7, roundTripdata.TemperatureSetPoint.Unit));
                    list.Add(new NPOIValue(sheetName, start_row_2 - 6, start_column_2, roundTripdata.CalibrationPoint.BindingSetPoint)); // 校准点
                    // The up-run readings fill the four columns starting at start_column_2, and
                    // the down-run readings fill the next four columns on the same rows.
                    GetData_TestDataSinglePointInfo(list, roundTripdata.AscSetPointData, sheetName, start_row_2, start_column_2);
                    GetData_TestDataSinglePointInfo(list, roundTripdata.DescSetPointData, sheetName, start_row_2, start_column_2 + 4);
                    // Moves to the helper's second section. The rows at offsets 16, 18 and 19 from
                    // here fall between the helper's own rows 15, 17 and 20, so for round trip 0
                    // the reading error lands on row 125.
                    start_row_2 += 47;

                    list.Add(new NPOIValue(sheetName, 16 + start_row_2, start_column_2, roundTripdata.MaxReadingErrorStr)); // 示值误差 
                    list.Add(new NPOIValue(sheetName, 16 + start_row_2, start_column_2 + 2, roundTripdata.TemperatureSetPoint.Unit));

                    // Row 18 carries the hysteresis tolerance and row 19 the hysteresis value,
                    // each with its unit two columns to the right.
                    list.Add(new NPOIValue(sheetName, 18 + start_row_2, start_column_2, roundTripdata.ToleranceOfHysteresisError.BindingString)); // 回差误差 
                    list.Add(new NPOIValue(sheetName, 18 + start_row_2, start_column_2 + 2, roundTripdata.TemperatureSetPoint.Unit));

                    list.Add(new NPOIValue(sheetName, 19 + start_row_2, start_column_2, roundTripdata.HysteresisErrorStr)); // 回差误差 
                    list.Add(new NPOIValue(sheetName, 19 + start_row_2, start_column_2 + 2, roundTripdata.TemperatureSetPoint.Unit));
                }
            }

            // The header cells at rows 8 and 9, columns 2 and 3, are filled from the
            // largest-uncertainty set point. They stay unset when no set point had an uncertainty.
            if (index_max != -1)
            {
                list.Add(new NPOIValue(sheetName, 8, 2, TestData.TestItemOfIndicator.SetPointDatas[index_max].UncertaintyString));
                list.Add(new NPOIValue(sheetName, 8, 3, TestData.TestItemOfIndicator.SetPointDatas[index_max].Uncertainty.Uncertainty.Unit));
                list.Add(new NPOIValue(sheetName, 9, 2, TestData.TestItemOfIndicator.SetPointDatas[index_max].Uncertainty.K));
            }

            return list;
        }

        /// <summary>
        /// Writes one direction of readings into a four-column block and returns the same list it
        /// was given. The columns hold the UUT signal, the UUT temperature, the UUT electrical
        /// value and the cold-end temperature. UUT readings start at startRow+1 with averages at
        /// +21, reference readings start at +25 with averages at +45, and a second section of
        /// derived values and reference details begins at +47. The list is returned untouched when
        /// sPBase is not a CheapMetalTCSetPointData.
        /// </summary>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int startRow, int startColumn)
        {
            var spData = sPBase as CheapMetalTCSetPointData;
            if (spData == null) return data;
            // The header row repeats the signal unit and the temperature unit for the UUT columns.
            data.Add(new NPOIValue(sheetName, startRow, startColumn, (spData.TestData as DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 1, spData.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 2, (spData.TestData as DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 3, spData.TemperatureSetPoint.Unit));
            // UUTData.Count drives the loop, and the three parallel lists are indexed by the same
            // i, so they must hold at least as many entries. The average row at +21 leaves room
            // for 20 readings.
            for (int i = 0; i < spData.UUTData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn, spData.UUTData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 1, spData.UUTTemperatureData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 2, spData.UUTElectricityData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 3, spData.CoolEndUUTTemperatureData[i].BindingString));
            }
            // The averages row sits at a fixed offset of +21 whatever the number of readings.
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, spData.UUTAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 1, spData.UUTTemperatureAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 2, spData.UUTElectricityAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 3, spData.CoolEndUUTTemperatureString));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, spData.RefDataUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 1, spData.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 2, spData.Reference?.ElectricUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 3, spData.TemperatureSetPoint.Unit));
            // The reference readings follow the same pattern from row +25, with 20 rows before the
            // reference averages at +45. The parallel reference lists must be as long as RefData.
            for (int i = 0; i < spData.RefData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn, spData.RefData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 1, spData.RefTemperatureData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 2, spData.RefElectricityData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 3, spData.CoolEndRefTemperatureData[i].BindingString));
            }
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, spData.RefAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 1, spData.RefTemperatureAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 2, spData.RefElectricityAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 3, spData.CoolEndRefTemperatureString));

            // From here on, every offset is relative to the second section 47 rows below the block
            // start.
            startRow += 47; // 47
            //标准器示值误差 "∆TTest=tDeviceRecord-tRealValue℃"
            data.Add(new NPOIValue(sheetName, startRow, startColumn, spData.NominalUUTEValueString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 2, (spData.TestData as DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, spData.NominalUUTDCString));
            // The sensitivity unit is the signal unit over the temperature unit, for example
            // "mV/℃".
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn + 2, (spData.TestData as DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).DUTOutputSingalUnitString + "/" + spData.TemperatureSetPoint.Unit.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, spData.Reference?.DeviceName));
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, spData.NominalRefEValueString));
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn + 2, spData.NominalRefEValueUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, spData.RefDCValueString));
            // The reference sensitivity unit is left empty when there is no nominal reference
            // value string.
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn + 2, string.IsNullOrEmpty(spData.NominalRefEValueString) ? string.Empty : string.Format("{0}/{1}", spData.NominalRefEValueUnitString, spData.TemperatureSetPoint.Unit)));
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, spData.Reference?.TempSensorGraduation));
            var TempSensorGraduation = string.Empty;
            // Maps the reference graduation to the code the template expects: "S" gives "0" and
            // "B" gives "1". Anything else, including a missing Reference, gives "2".
            if (spData.Reference?.TempSensorGraduation == "S")
                TempSensorGraduation = "0";
            else if (spData.Reference?.TempSensorGraduation == "B")
                TempSensorGraduation = "1";
            else
                TempSensorGraduation = "2";
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn + 2, TempSensorGraduation));
            data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, spData.Reference?.TempGrade));
            data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, spData.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, spData.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, spData.Reference?.DueDate));
            // When there is no electrical reference, an empty string is written instead of a
            // device number.
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, spData.EReference == null ? "" : spData.EReference.DeviceNo));

            //标准器实际温度 "tRealValue=∆TTest+tDeviceRecord℃"
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn, spData.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 2, spData.TemperatureSetPoint.Unit));
            //标准器实际偏差 "dev=tRealValue- tSetpoint"
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn, spData.RealTemperatureDeviationString));
            // The deviation and the correction value share row +12 in adjacent columns, with the
            // unit in the third column.
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn + 1, spData.RealTemperatureCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn + 2, spData.TemperatureSetPoint.Unit));

            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn, spData.eString));
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn + 2, (spData.TestData as DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).DUTOutputSingalUnitString));

            //允差"ToleranceValue=±expand=(|T°C|×α%+β)℃"
            data.Add(new NPOIValue(sheetName, startRow + 14, startColumn, spData.ToleranceValue.BindingString));
            data.Add(new NPOIValue(sheetName, startRow + 14, startColumn + 2, spData.TemperatureSetPoint.Unit));

            // "∆TTest=tRec-tSet℃"
            data.Add(new NPOIValue(sheetName, startRow + 15, startColumn, spData.DeltaString_t));
            data.Add(new NPOIValue(sheetName, startRow + 15, startColumn + 2, spData.TemperatureSetPoint.Unit));
            // "tTest=tRec+tCalibrationRecord-tSet℃"

            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn, spData.CorrectedString_t));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 2, spData.TemperatureSetPoint.Unit));

            data.Add(new NPOIValue(sheetName, startRow + 20, startColumn, spData.CompensatingValue)); // 补偿导线电缆
            // The compensating value always gets the fixed unit label μV, with the cable
            // specification in the fourth column.
            data.Add(new NPOIValue(sheetName, startRow + 20, startColumn + 2, "μV"));
            data.Add(new NPOIValue(sheetName, startRow + 20, startColumn + 3, spData.CompensatingCableSpecification)); // 补偿导线电缆

            // The correction source depends on ReferenceType: a TemperatureGauge reference uses
            // RefCorrectionValue, and any other type uses the electrical reference's correction
            // string.
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, spData.ReferenceType == TSetPointReferenceType.TemperatureGauge ? spData.RefCorrectionValue.ToString() : spData.ERefCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 2, spData.RefDataUnitString));

            data.Add(new NPOIValue(sheetName, startRow + 22, startColumn, spData.EUUTCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 22, startColumn + 2, (spData.TestData as DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).DUTOutputSingalUnitString));

            data.Add(new NPOIValue(sheetName, startRow + 23, startColumn, spData.DeltaString_e));
            // Converts the temperature correction into signal terms by multiplying by the nominal
            // sensitivity, then rounds to the UUT's decimal digits. For example, a correction of
            // 0.2 with a sensitivity of 40.5 gives 8.1.
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, DecimalDigitsRound.Round(spData.RealTemperatureCorrectionValue * spData.NominalUUTDC, spData.TestData.UUTDecimalDigits)));

            // uutInfo is null when UUTInfo is not a CheapMetalTCInfo and is passed on as is,
            // together with the GroupBinding the caller set for this round trip.
            var uutInfo = CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.CheapMetalTCInfo;
            string TCExtendedInformation = GetTCExtendedInformation(spData, GroupBinding, uutInfo);
            data.Add(new NPOIValue(sheetName, startRow + 25, startColumn, TCExtendedInformation));

            // Rows +26 to +33 list further details of the temperature reference. Each cell is
            // written as null when Reference is missing.
            data.Add(new NPOIValue(sheetName, startRow + 26, startColumn, spData.Reference?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 27, startColumn, spData.Reference?.Model));
            data.Add(new NPOIValue(sheetName, startRow + 28, startColumn, spData.Reference?.CalDate));
            data.Add(new NPOIValue(sheetName, startRow + 29, startColumn, spData.Reference?.Reserve2));
            data.Add(new NPOIValue(sheetName, startRow + 30, startColumn, spData.Reference?.Manufacturer));
            data.Add(new NPOIValue(sheetName, startRow + 31, startColumn, spData.Reference?.ManufactureDate));
            data.Add(new NPOIValue(sheetName, startRow + 32, startColumn, spData.Reference?.Multimeter_Accuracy));
            data.Add(new NPOIValue(sheetName, startRow + 33, startColumn, spData.Reference?.Multimeter_Range));

            // Rows +34 to +44 list the electrical reference's details in the same way, each null
            // when EReference is missing.
            data.Add(new NPOIValue(sheetName, startRow + 34, startColumn, spData.EReference?.DeviceName));
            data.Add(new NPOIValue(sheetName, startRow + 35, startColumn, spData.EReference?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 36, startColumn, spData.EReference?.Model));
            data.Add(new NPOIValue(sheetName, startRow + 37, startColumn, spData.EReference?.CertNo));
            data.Add(new NPOIValue(sheetName, startRow + 38, startColumn, spData.EReference?.CalDate));
            data.Add(new NPOIValue(sheetName, startRow + 39, startColumn, spData.EReference?.DueDate));
            data.Add(new NPOIValue(sheetName, startRow + 40, startColumn, spData.EReference?.Reserve2));
            data.Add(new NPOIValue(sheetName, startRow + 41, startColumn, spData.EReference?.Manufacturer));
            data.Add(new NPOIValue(sheetName, startRow + 42, startColumn, spData.EReference?.ManufactureDate));
            data.Add(new NPOIValue(sheetName, startRow + 43, startColumn, spData.EReference?.Multimeter_Accuracy));
            data.Add(new NPOIValue(sheetName, startRow + 44, startColumn, spData.EReference?.Multimeter_Range));

            // Start date, finish date and elapsed time share row +45. A missing value is written
            // as null through the conditional ToString.
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, spData.StartTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 1, spData.FinishTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 2, spData.TestElapsedTime?.ToString()));

            return data;
        }

    }

}
