/*
 * Builds the spreadsheet cell values for a bimetal thermometer calibration export. Each override
 * first takes the list its TemperatureExportDataBase counterpart returns, then appends NPOIValue
 * entries (sheet, row, column, value) read from a JJF1908_2021_TestData record. The certificate
 * info sheet gets instrument, configuration, conclusion, note and summary cells, plus a compact
 * per-point table. The result sheet gets a header summary and a detailed layout: each indicator
 * point owns an eight-column band, and each round trip a block 81 rows tall. GetData_TestDataInfo
 * passes each ascending and descending reading set to GetData_TestDataSinglePointInfo, which
 * appends into the same list, so all these methods only accumulate cell values and return them.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.SpreadSheet.CertificateTemplate;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// 双金属温度计导出校准数据类
    /// </summary>
    public class JJF1908_2021_ExportData : TemperatureExportDataBase
    {
        #region 主要方法
        /// <summary>
        /// 获取　[证书-信息] 被校准仪器信息
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            // Starts from the cells the base class supplies, so the two entries below are added to
            // the common instrument fields rather than replacing them.
            var list = base.GetInfo_UUTInfo_UUTIndexInfo();
            // Accuracy and resolution are written only when the instrument record is a
            // BimetalThermometerInfo; for any other instrument type the base list comes back
            // unchanged.
            if (CalRecord.UUTInfo is BimetalThermometerInfo bimetalThermometerInfo)
            {
                list.Add(new NPOIValue(InfoSheetName, 13, 3, bimetalThermometerInfo.Accuracy));
                // Resolution is turned into text with its own ToString, so the cell shows whatever
                // formatting that type produces.
                list.Add(new NPOIValue(InfoSheetName, 15, 3, bimetalThermometerInfo.Resolution.ToString()));
            }

            return list;
        }

        /// <summary>
        /// 获取　[证书-信息] 校准信息
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            // Unlike the other overrides, this one starts from a new empty list and never calls
            // the base method, so its result holds only the configuration cells added here.
            var list = new List<NPOIValue>();
            // Requires TestData to be a JJF1908_2021_TestData, since the lines below read its
            // members directly without a null check.
            var TestData_2019 = TestData as JJF1908_2021_TestData;
            //校准信息
            list.Add(new NPOIValue(InfoSheetName, 3, 15, TestData_2019.SetPointUnitString));
            // Cycles, groups and down-trip groups come from the indicator item's profile and fill
            // rows 7, 11 and 13 of column 15; the indicator set-point count goes to row 15.
            list.Add(new NPOIValue(InfoSheetName, 7, 15, TestData_2019.TestItemOfIndicator.CalibrationItemProfile.Cycles));
            // Requires the profile to be a TemperatureCalibrationProfile; its point division
            // method is written as the text its ToString gives.
            list.Add(new NPOIValue(InfoSheetName, 9, 15, (TestData_2019.Profile as TemperatureCalibrationProfile).PointDivisionMethod.ToString()));
            list.Add(new NPOIValue(InfoSheetName, 11, 15, TestData_2019.TestItemOfIndicator.CalibrationItemProfile.Groups));
            list.Add(new NPOIValue(InfoSheetName, 13, 15, TestData_2019.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups));
            list.Add(new NPOIValue(InfoSheetName, 15, 15, TestData_2019.TestItemOfIndicator.SetPointDatas.Count));
            // When the switch item is marked NotCalibration, zeros fill the switch cycle and
            // point-count cells instead of values from its profile, so those cells still hold a
            // number.
            if (TestData_2019.TestItemOfSwitch.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration)
            {
                list.Add(new NPOIValue(InfoSheetName, 25, 15, 0));
                list.Add(new NPOIValue(InfoSheetName, 27, 15, 0));
            }
            else
            {
                // Otherwise the switch profile's cycle count and the number of switch set points
                // go to rows 25 and 27.
                list.Add(new NPOIValue(InfoSheetName, 25, 15, TestData_2019.TestItemOfSwitch.CalibrationItemProfile.Cycles));
                list.Add(new NPOIValue(InfoSheetName, 27, 15, TestData_2019.TestItemOfSwitch.SetPointDatas.Count));
            }

            return list;
        }

        /// <summary>
        /// 获取　[证书-信息] 校准结果
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // When TestData is not a JJF1908_2021_TestData, the check below skips everything and
            // only the base result cells are returned.
            var list = base.GetInfo_CalibrationResultInfo();
            var TestData_2019 = TestData as JJF1908_2021_TestData;
            if (TestData_2019 != null)
            {
                //结论
                var row = 3;
                // Column 39 holds conclusions and column 40 the matching notes. Rows are offsets
                // from 3: appearance check lands on row 5, the three indicator items on 6 to 8,
                // angular adjustment on 9, the two switch items on 10 and 11, and insulation
                // resistance on 14.
                var column = 39;
                // GetCalItemSettingTxt turns each test item into its conclusion text; the notes
                // below repeat the same item order and offsets so each note sits beside its
                // conclusion.
                list.Add(new NPOIValue(InfoSheetName, row + 2, column, GetCalItemSettingTxt(TestData_2019.TestItemOfAppearanceCheck)));
                list.Add(new NPOIValue(InfoSheetName, row + 3, column, GetCalItemSettingTxt(TestData_2019.TestItemOfIndicator.TestItemOfReadingError)));
                list.Add(new NPOIValue(InfoSheetName, row + 4, column, GetCalItemSettingTxt(TestData_2019.TestItemOfIndicator.TestItemOfHysteresisError)));
                list.Add(new NPOIValue(InfoSheetName, row + 5, column, GetCalItemSettingTxt(TestData_2019.TestItemOfIndicator.TestItemOfDataDifference)));
                list.Add(new NPOIValue(InfoSheetName, row + 6, column, GetCalItemSettingTxt(TestData_2019.TestItemOfAngularAdjustmentError)));
                list.Add(new NPOIValue(InfoSheetName, row + 7, column, GetCalItemSettingTxt(TestData_2019.TestItemOfSwitch.TestItemOfSetPointError)));
                list.Add(new NPOIValue(InfoSheetName, row + 8, column, GetCalItemSettingTxt(TestData_2019.TestItemOfSwitch.TestItemOfDifferentialGap)));
                list.Add(new NPOIValue(InfoSheetName, row + 11, column, GetCalItemSettingTxt(TestData_2019.TestItemOfInsulationResistance)));

                //备注
                list.Add(new NPOIValue(InfoSheetName, row + 2, column + 1, TestData_2019.TestItemOfAppearanceCheck.Note));
                list.Add(new NPOIValue(InfoSheetName, row + 3, column + 1, TestData_2019.TestItemOfIndicator.TestItemOfReadingError.Note));
                list.Add(new NPOIValue(InfoSheetName, row + 4, column + 1, TestData_2019.TestItemOfIndicator.TestItemOfHysteresisError.Note));
                list.Add(new NPOIValue(InfoSheetName, row + 5, column + 1, TestData_2019.TestItemOfIndicator.TestItemOfDataDifference.Note));
                list.Add(new NPOIValue(InfoSheetName, row + 6, column + 1, TestData_2019.TestItemOfAngularAdjustmentError.Note));
                list.Add(new NPOIValue(InfoSheetName, row + 7, column + 1, TestData_2019.TestItemOfSwitch.TestItemOfSetPointError.Note));
                list.Add(new NPOIValue(InfoSheetName, row + 8, column + 1, TestData_2019.TestItemOfSwitch.TestItemOfDifferentialGap.Note));
                list.Add(new NPOIValue(InfoSheetName, row + 11, column + 1, TestData_2019.TestItemOfInsulationResistance.Note));

                //指标情况汇总表
                row = 23;
                // The summary table reuses column 39 with row reset to 23, so it starts at row 25.
                // Each error string is followed by its tolerance string one row below, e.g.
                // reading error on 25 and its tolerance on 26.
                list.Add(new NPOIValue(InfoSheetName, row + 2, column, TestData_2019.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                list.Add(new NPOIValue(InfoSheetName, row + 3, column, TestData_2019.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                list.Add(new NPOIValue(InfoSheetName, row + 4, column, TestData_2019.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                list.Add(new NPOIValue(InfoSheetName, row + 5, column, TestData_2019.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                list.Add(new NPOIValue(InfoSheetName, row + 6, column, TestData_2019.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                list.Add(new NPOIValue(InfoSheetName, row + 7, column, TestData_2019.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
                list.Add(new NPOIValue(InfoSheetName, row + 8, column, TestData_2019.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr));
                list.Add(new NPOIValue(InfoSheetName, row + 9, column, TestData_2019.TestItemOfSwitch.TestItemOfSetPointError.Tolerance.BindingString));
                list.Add(new NPOIValue(InfoSheetName, row + 10, column, TestData_2019.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr));
                // The differential gap gets its lower and upper tolerance bounds as separate rows
                // before the combined binding string, so it spans four rows (33 to 36) instead of
                // two.
                list.Add(new NPOIValue(InfoSheetName, row + 11, column, TestData_2019.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.LowerString));
                list.Add(new NPOIValue(InfoSheetName, row + 12, column, TestData_2019.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.UpperString));
                list.Add(new NPOIValue(InfoSheetName, row + 13, column, TestData_2019.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.BindingString));
                // A NaN value becomes an empty string rather than the text double.ToString gives
                // for NaN; rows 39 and 40 hold insulation resistance and angular adjustment.
                list.Add(new NPOIValue(InfoSheetName, row + 16, column, double.IsNaN(TestData_2019.TestItemOfInsulationResistance.Value) ? "" : TestData_2019.TestItemOfInsulationResistance.Value.ToString()));
                list.Add(new NPOIValue(InfoSheetName, row + 17, column, double.IsNaN(TestData_2019.TestItemOfAngularAdjustmentError.Value) ? "" : TestData_2019.TestItemOfAngularAdjustmentError.Value.ToString()));
            }

            return list;
        }

        /// <summary>
        /// 获取　[证书-数据] 校准结果
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            // Data that is not JJF1908_2021_TestData returns the base cells unchanged.
            var list = base.GetInfo_CalibrationResultData();
            var TestData_2019 = TestData as JJF1908_2021_TestData;
            if (TestData_2019 == null)
                return list;
            // In this compact table every set point takes one row, counting down from row 3.
            const int row = 3;

            //数据
            var column = 43;
            // Indicator points fill columns 43 to 45: the set point, then the ascending and
            // descending Delta_t of that point.
            for (int i = 0; i < TestData_2019.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                // The loop stops at the first entry that is not a
                // BimetalThermometerSetPointDataFinalResult, so later points are not written even
                // if they have the right type.
                var spData = TestData_2019.TestItemOfIndicator.SetPointDatas[i] as BimetalThermometerSetPointDataFinalResult;
                if (spData == null)
                {
                    break;
                }

                list.Add(new NPOIValue(InfoSheetName, row + i, column, spData.CalibrationPoint.BindingSetPoint));
                // Only the first round trip is read. With no round trips, FirstOrDefault yields
                // null and the ?. chain leaves both values null, so both Delta_t cells are skipped
                // while the set point is still written.
                var ascData = spData.RoundTripSetPointData.FirstOrDefault()?.AscSetPointData as ThermometerSetPointDataBase;
                var descData = spData.RoundTripSetPointData.FirstOrDefault()?.DescSetPointData as ThermometerSetPointDataBase;
                if (ascData != null) list.Add(new NPOIValue(InfoSheetName, row + i, column + 1, ascData.Delta_tString));
                if (descData != null) list.Add(new NPOIValue(InfoSheetName, row + i, column + 2, descData.Delta_tString));
            }

            // Switch points fill columns 46 to 48 from the same row 3, so the indicator and switch
            // tables run side by side with their own row counts.
            column = 46;
            for (int i = 0; i < TestData_2019.TestItemOfSwitch.SetPointDatas.Count; i++)
            {
                // As with the indicator loop, the first entry of another type ends the loop.
                var spData = TestData_2019.TestItemOfSwitch.SetPointDatas[i] as BimetalThermometerSwitchSetPointData;
                if (spData == null)
                {
                    break;
                }

                list.Add(new NPOIValue(InfoSheetName, row + i, column, spData.CalibrationPoint.BindingSetPoint));
                list.Add(new NPOIValue(InfoSheetName, row + i, column + 1, spData.SetPointErrorString));
                list.Add(new NPOIValue(InfoSheetName, row + i, column + 2, spData.DifferentialGapString));
            }

            return list;
        }
        #endregion

        /// <summary>
        /// 获取结果单表头数据
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            // The header block is added only for JJF1908_2021_TestData; other data gets only the
            // base header cells.
            var list = base.GetData_TestItemInfo(testDataBase, sheetName);
            if (testDataBase is JJF1908_2021_TestData TestData_2019)
            {
                // Column 2 holds measured error and tolerance strings in pairs on rows 2 to 12.
                // They follow the same order as the info sheet summary table, which starts at row
                // 25 there.
                list.Add(new NPOIValue(sheetName, 2, 2, TestData_2019.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                list.Add(new NPOIValue(sheetName, 3, 2, TestData_2019.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                list.Add(new NPOIValue(sheetName, 4, 2, TestData_2019.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                list.Add(new NPOIValue(sheetName, 5, 2, TestData_2019.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                list.Add(new NPOIValue(sheetName, 6, 2, TestData_2019.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                list.Add(new NPOIValue(sheetName, 7, 2, TestData_2019.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
                list.Add(new NPOIValue(sheetName, 8, 2, TestData_2019.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr));
                list.Add(new NPOIValue(sheetName, 9, 2, TestData_2019.TestItemOfSwitch.TestItemOfSetPointError.Tolerance.BindingString));
                list.Add(new NPOIValue(sheetName, 10, 2, TestData_2019.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr));
                list.Add(new NPOIValue(sheetName, 11, 2, TestData_2019.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.LowerString));
                list.Add(new NPOIValue(sheetName, 12, 2, TestData_2019.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.UpperString));
                // Row 13 takes the switch item's GetMaxDeadBandDeviation result, where the info
                // sheet summary puts the gap tolerance binding string.
                list.Add(new NPOIValue(sheetName, 13, 2, TestData_2019.TestItemOfSwitch.GetMaxDeadBandDeviation()));
                // As in the info sheet, a NaN insulation resistance becomes an empty cell rather
                // than NaN text.
                list.Add(new NPOIValue(sheetName, 16, 2, double.IsNaN(TestData_2019.TestItemOfInsulationResistance.Value) ? "" : TestData_2019.TestItemOfInsulationResistance.Value.ToString()));//绝缘电阻
                list.Add(new NPOIValue(sheetName, 17, 2, TestData_2019.TestItemOfAngularAdjustmentError.ValueString));//角度调整误差
                list.Add(new NPOIValue(sheetName, 20, 2, TestData_2019.TestItemOfAngularAdjustmentError.StandardValueString));//角度调整误差
                list.Add(new NPOIValue(sheetName, 21, 2, TestData_2019.TestItemOfAngularAdjustmentError.DeviationValueString));//角度调整误差

                //结论
                list.Add(new NPOIValue(sheetName, 2, 6, GetCalItemSettingTxt(TestData_2019.TestItemOfAppearanceCheck)));
                // With the appearance check on row 2 just above, these conclusions in column 6 use
                // the same row offsets as the info sheet conclusions (2 to 8 and 11), so both
                // sheets list the items in one order.
                list.Add(new NPOIValue(sheetName, 3, 6, GetCalItemSettingTxt(TestData_2019.TestItemOfIndicator.TestItemOfReadingError)));
                list.Add(new NPOIValue(sheetName, 4, 6, GetCalItemSettingTxt(TestData_2019.TestItemOfIndicator.TestItemOfHysteresisError)));
                list.Add(new NPOIValue(sheetName, 5, 6, GetCalItemSettingTxt(TestData_2019.TestItemOfIndicator.TestItemOfDataDifference)));
                list.Add(new NPOIValue(sheetName, 6, 6, GetCalItemSettingTxt(TestData_2019.TestItemOfAngularAdjustmentError)));
                list.Add(new NPOIValue(sheetName, 7, 6, GetCalItemSettingTxt(TestData_2019.TestItemOfSwitch.TestItemOfSetPointError)));
                list.Add(new NPOIValue(sheetName, 8, 6, GetCalItemSettingTxt(TestData_2019.TestItemOfSwitch.TestItemOfDifferentialGap)));
                list.Add(new NPOIValue(sheetName, 11, 6, GetCalItemSettingTxt(TestData_2019.TestItemOfInsulationResistance)));
            }
            return list;
        }

        /// <summary>
        /// 获取结果单表内容数据
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            // Data that is not JJF1908_2021_TestData returns the base cells with no detailed
            // layout added.
            var list = base.GetData_TestDataInfo(testDataBase, sheetName);
            var TestData_2019 = testDataBase as JJF1908_2021_TestData;
            if (TestData_2019 == null)
                return list;
            // Holds the index of the indicator point with the largest uncertainty value, or -1
            // while no point has an uncertainty; it feeds the certificate header cells after the
            // loop.
            int uncertaintyIndex = -1;
            //示值误差
            for (int i = 0; i < TestData_2019.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                // The first entry that is not a BimetalThermometerSetPointDataFinalResult ends the
                // loop, so neither it nor any later point is written.
                var spData = TestData_2019.TestItemOfIndicator.SetPointDatas[i] as BimetalThermometerSetPointDataFinalResult;
                if (spData == null)
                {
                    break;
                }

                // Each indicator point owns an eight-column band starting at column 5, e.g. points
                // 0, 1 and 2 start at columns 5, 13 and 21. Its summary values sit on rows 148 to
                // 161 around the base row 151.
                var row = 151;
                var column = 5 + i * 8;
                // The unit header at row 146, column 7 is written only from the first point.
                if (i == 0) list.Add(new NPOIValue(sheetName, row - 5, 7, spData.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, row - 3, column, spData.CalibrationPoint.BindingSetPoint));
                list.Add(new NPOIValue(sheetName, row, column, spData.AverageString));
                list.Add(new NPOIValue(sheetName, row + 1, column, spData.ToleranceOfDifference.BindingString));
                list.Add(new NPOIValue(sheetName, row + 2, column, spData.DifferenceString));
                list.Add(new NPOIValue(sheetName, row + 3, column, spData.ToleranceOfMaxReadingError.BindingString));
                list.Add(new NPOIValue(sheetName, row + 4, column, spData.MaxReadingErrorStr));
                list.Add(new NPOIValue(sheetName, row + 5, column, spData.ToleranceOfHysteresisError.BindingString));
                list.Add(new NPOIValue(sheetName, row + 6, column, spData.HysteresisErrorStr));
                // A Passed value of null counts as UnPass, so only an explicit true gives Pass.
                var s = spData.Passed.HasValue && spData.Passed.Value
                    ? CalibrationRecordTestItemStatus.Pass
                    : CalibrationRecordTestItemStatus.UnPass;
                list.Add(new NPOIValue(sheetName, row + 10, column, GetCalItemSettingTxt(s, "Conclusion", true)));
                // The uncertainty cells on rows 158 to 160 are written only when the point carries
                // an uncertainty; points without one also take no part in choosing
                // uncertaintyIndex.
                if (spData.Uncertainty != null)
                {
                    list.Add(new NPOIValue(sheetName, row + 7, column, spData.UncertaintyString)); //数值
                    list.Add(new NPOIValue(sheetName, row + 7, column + 1, spData.Uncertainty.Uncertainty.Unit));//单位
                    list.Add(new NPOIValue(sheetName, row + 8, column, spData.Uncertainty.K));//k
                    list.Add(new NPOIValue(sheetName, row + 9, column, "U=" + spData.UncertaintyString + spData.Uncertainty.Uncertainty.Unit + " , k=" + spData.Uncertainty.K));//综合表达
                    // The first point with an uncertainty sets the index, and a later point
                    // replaces it only when its value is strictly larger, so ties keep the earlier
                    // point. With values 0.5, 0.8 and 0.8 at points 0, 1 and 2, the index ends at
                    // 1.
                    if (uncertaintyIndex == -1)
                    {
                        uncertaintyIndex = i;
                    }
                    else if (TestData_2019.TestItemOfIndicator.SetPointDatas[uncertaintyIndex]
                                 .Uncertainty.Uncertainty.Value <
                             spData.Uncertainty.Uncertainty.Value)
                    {
                        uncertaintyIndex = i;
                    }
                }

                // The column right of each value holds its unit: the two difference rows use
                // MaxDifferenceUnitStr, and the other rows use the set point's temperature unit.
                column = column + 1;//单位
                list.Add(new NPOIValue(sheetName, row, column, spData.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, row + 1, column, spData.MaxDifferenceUnitStr));
                list.Add(new NPOIValue(sheetName, row + 2, column, spData.MaxDifferenceUnitStr));
                list.Add(new NPOIValue(sheetName, row + 3, column, spData.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, row + 4, column, spData.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, row + 5, column, spData.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, row + 6, column, spData.TemperatureSetPoint.Unit));

                // Round trips stack down the sheet, with round trip j starting at row 182 + j*81
                // (0 at 182, 1 at 263), while the column band stays the point's own.
                for (int j = 0; j < spData.RoundTripSetPointData.Count; j++)
                {
                    // The first round trip that is not a BimetalThermometerRoundTripSetPointData
                    // ends this inner loop; the outer loop continues with the next point.
                    var rtData = spData.RoundTripSetPointData[j] as BimetalThermometerRoundTripSetPointData;
                    if (rtData == null)
                    {
                        break;
                    }

                    int row2 = 182 + j * 81;
                    int column2 = 5 + i * 8;
                    // For the first point only, the unit header goes eight rows above each round
                    // trip's start, in column 7, e.g. row 174 for round trip 0.
                    if (i == 0) list.Add(new NPOIValue(sheetName, row2 - 8, 7, rtData.TemperatureSetPoint.Unit));
                    list.Add(new NPOIValue(sheetName, row2 - 6, column2, rtData.CalibrationPoint.BindingSetPoint));

                    // Ascending readings fill the band's first column, and descending ones start
                    // four columns to the right, both from the same row2.
                    GetData_TestDataSinglePointInfo(list, rtData.AscSetPointData, sheetName, row2, column2);
                    GetData_TestDataSinglePointInfo(list, rtData.DescSetPointData, sheetName, row2, column2 + 4);
                    // Adding 47 to row2 matches the offset where GetData_TestDataSinglePointInfo
                    // starts its second block. Rows 12, 14 and 15 below that point are ones the
                    // method leaves empty, so these cells and its cells do not overwrite each
                    // other.
                    row2 = row2 + 47;
                    list.Add(new NPOIValue(sheetName, 12 + row2, column2, rtData.MaxReadingErrorStr));
                    list.Add(new NPOIValue(sheetName, 12 + row2, column2 + 2, rtData.TemperatureSetPoint.Unit));

                    list.Add(new NPOIValue(sheetName, 14 + row2, column2, rtData.ToleranceOfHysteresisError.BindingString));
                    list.Add(new NPOIValue(sheetName, 14 + row2, column2 + 2, rtData.TemperatureSetPoint.Unit));
                    list.Add(new NPOIValue(sheetName, 15 + row2, column2, rtData.HysteresisErrorStr));
                    list.Add(new NPOIValue(sheetName, 15 + row2, column2 + 2, rtData.TemperatureSetPoint.Unit));
                }
            }
            //证书表头数据使用
            if (uncertaintyIndex != -1)
            {
                // Header rows 18 and 19 of column 2 repeat the largest indicator uncertainty with
                // its unit and k factor; when no point has one, these cells are not written.
                list.Add(new NPOIValue(sheetName, 18, 2, TestData_2019.TestItemOfIndicator.SetPointDatas[uncertaintyIndex].UncertaintyString));//证书表头数值
                list.Add(new NPOIValue(sheetName, 18, 3, TestData_2019.TestItemOfIndicator.SetPointDatas[uncertaintyIndex].Uncertainty.Uncertainty.Unit));//证书表头单位
                list.Add(new NPOIValue(sheetName, 19, 2, TestData_2019.TestItemOfIndicator.SetPointDatas[uncertaintyIndex].Uncertainty.K));//证书表头k
            }

            // Switch points also use eight-column bands, but starting at column 4. High switching
            // values sit in the band's first column and low ones four columns right, e.g. point 1
            // uses columns 12 and 16.
            for (int i = 0; i < TestData_2019.TestItemOfSwitch.SetPointDatas.Count; i++)
            {
                var spData = TestData_2019.TestItemOfSwitch.SetPointDatas[i] as BimetalThermometerSwitchSetPointData;
                if (spData == null)
                {
                    break;
                }

                // Row 40 holds the unit, the readings run from row 41 with one reading per row,
                // and the average is on row 61, leaving 20 rows for readings.
                var row = 40;
                var column = 4 + i * 8;
                // The unit header at row 32, column 6 is written only from the first switch point.
                if (i == 0) list.Add(new NPOIValue(sheetName, row - 8, 6, spData.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, row - 6, column, spData.CalibrationPoint.BindingSetPoint));
                list.Add(new NPOIValue(sheetName, row, column, spData.TemperatureSetPoint.Unit));
                for (int j = 0; j < spData.HighSwitchingValue.Count; j++)
                {
                    list.Add(new NPOIValue(sheetName, row + 1 + j, column, spData.HighSwitchingValue[j].BindingString));
                }
                list.Add(new NPOIValue(sheetName, row + 21, column, spData.HighSwitchingValueAverageString));

                column = 8 + i * 8;
                list.Add(new NPOIValue(sheetName, row, column, spData.TemperatureSetPoint.Unit));
                for (int j = 0; j < spData.LowSwitchingValue.Count; j++)
                {
                    list.Add(new NPOIValue(sheetName, row + 1 + j, column, spData.LowSwitchingValue[j].BindingString));
                }
                list.Add(new NPOIValue(sheetName, row + 21, column, spData.LowSwitchingValueAverageString));
                // The detail block starts two rows below the averages, at row 63, and column goes
                // back to the band's high-value column.
                row = row + 23;
                column = 4 + i * 8;
                // Reference fields use ?. so a point with no reference writes null values into
                // these six cells.
                list.Add(new NPOIValue(sheetName, row, column, spData.Reference?.DeviceName));
                list.Add(new NPOIValue(sheetName, row + 1, column, spData.Reference?.TempSensorGraduation));
                list.Add(new NPOIValue(sheetName, row + 2, column, spData.Reference?.TempGrade));
                list.Add(new NPOIValue(sheetName, row + 3, column, spData.Reference?.DeviceNo));
                list.Add(new NPOIValue(sheetName, row + 4, column, spData.Reference?.CertNo));
                list.Add(new NPOIValue(sheetName, row + 5, column,
                    spData.Reference?.DueDate));
                // From here each value is followed by its unit two columns right. Row 70 holds the
                // high and low set-point errors side by side, at offsets 0 and 4, with their units
                // at 2 and 6.
                list.Add(new NPOIValue(sheetName, row + 6, column, spData.ToleranceOfSetPointError.BindingString));
                list.Add(new NPOIValue(sheetName, row + 6, column + 2, spData.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, row + 7, column, spData.HighSwitchingSetPointErrorString));
                list.Add(new NPOIValue(sheetName, row + 7, column + 2, spData.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, row + 7, column + 4, spData.LowSwitchingSetPointErrorString));
                list.Add(new NPOIValue(sheetName, row + 7, column + 6, spData.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, row + 8, column, spData.SetPointErrorString));
                list.Add(new NPOIValue(sheetName, row + 8, column + 2, spData.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, row + 9, column, spData.ToleranceOfDifferentialGap.LowerString));
                list.Add(new NPOIValue(sheetName, row + 9, column + 2, spData.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, row + 10, column, spData.ToleranceOfDifferentialGap.UpperString));
                list.Add(new NPOIValue(sheetName, row + 10, column + 2, spData.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, row + 11, column, spData.DifferentialGapString)); //上下限差值
                list.Add(new NPOIValue(sheetName, row + 11, column + 2, spData.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, row + 12, column, spData.DifferentialAverageGapString)); //平均
                list.Add(new NPOIValue(sheetName, row + 12, column + 2, spData.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, row + 13, column, spData.DeadBandDeviationString));
                list.Add(new NPOIValue(sheetName, row + 13, column + 2, spData.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, row + 14, column, spData.ToleranceOfRepeatabilityError.BindingString));
                list.Add(new NPOIValue(sheetName, row + 14, column + 2, spData.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, row + 15, column, spData.RepeatabilityErrorString));//重复性
                list.Add(new NPOIValue(sheetName, row + 15, column + 2, spData.TemperatureSetPoint.Unit));
                // The set-point error and differential gap uncertainties go on rows 79 and 80 only
                // when present. Each is written as value, unit, k and a combined "U=..., k=..."
                // text at offsets 0, 2, 4 and 6.
                if (spData.SetPointErrorUncertainty != null)
                {
                    list.Add(new NPOIValue(sheetName, row + 16, column, spData.SetPointErrorUncertaintyString)); //数值
                    list.Add(new NPOIValue(sheetName, row + 16, column + 2, spData.SetPointErrorUncertainty.Uncertainty.Unit));//单位
                    list.Add(new NPOIValue(sheetName, row + 16, column + 4, spData.SetPointErrorUncertainty.K));//k
                    list.Add(new NPOIValue(sheetName, row + 16, column + 6, "U=" + spData.SetPointErrorUncertaintyString + spData.SetPointErrorUncertainty.Uncertainty.Unit + " , k=" + spData.SetPointErrorUncertainty.K));//综合表达
                }
                if (spData.DifferentialGapUncertainty != null)
                {
                    list.Add(new NPOIValue(sheetName, row + 17, column, spData.DifferentialGapUncertaintyString)); //数值
                    list.Add(new NPOIValue(sheetName, row + 17, column + 2, spData.DifferentialGapUncertainty.Uncertainty.Unit));//单位
                    list.Add(new NPOIValue(sheetName, row + 17, column + 4, spData.DifferentialGapUncertainty.K));//k
                    list.Add(new NPOIValue(sheetName, row + 17, column + 6, "U=" + spData.DifferentialGapUncertaintyString + spData.DifferentialGapUncertainty.Uncertainty.Unit + " , k=" + spData.DifferentialGapUncertainty.K));//综合表达
                }

                // Upper and lower set points are read only when the calibration point is a
                // TemperatureSwitchCalPointInfo; otherwise the ?. yields null for both cells.
                list.Add(new NPOIValue(sheetName, row + 18, column, (spData.CalibrationPoint as TemperatureSwitchCalPointInfo)?.UpperSetPoint));
                list.Add(new NPOIValue(sheetName, row + 18, column + 2, spData.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, row + 18, column + 4, (spData.CalibrationPoint as TemperatureSwitchCalPointInfo)?.LowerSetPoint));
                list.Add(new NPOIValue(sheetName, row + 18, column + 6, spData.TemperatureSetPoint.Unit));
                // On row 82, start and finish dates are written as text or as null when absent,
                // and elapsed time through ?.ToString.
                list.Add(new NPOIValue(sheetName, row + 19, column, spData.StartTestDate == null ? null : spData.StartTestDate.ToString()));
                list.Add(new NPOIValue(sheetName, row + 19, column + 1, spData.FinishTestDate == null ? null : spData.FinishTestDate.ToString()));
                list.Add(new NPOIValue(sheetName, row + 19, column + 2, spData.TestElapsedTime?.ToString()));
            }

            return list;
        }

        /// <summary>
        /// 获取结果单表内容单次检定数据
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int startRow, int startColumn)
        {
            // Appends one reading set into data and returns that same list, so callers can ignore
            // the return value. Anything that is not a BimetalThermometerSetPointData, including
            // null, leaves data unchanged.
            if (!(sPBase is BimetalThermometerSetPointData pData))
            {
                return data;
            }

            // startRow holds the unit, UUT readings follow one per row, and their average sits at
            // startRow + 21. Reference readings repeat the pattern with the unit at + 24, readings
            // from + 25 and the average at + 45.
            data.Add(new NPOIValue(sheetName, startRow, startColumn, pData.TemperatureSetPoint.Unit));
            for (int j = 0; j < pData.UUTData.Count; j++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 1 + j, startColumn, pData.UUTData[j].BindingString));
            }
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn , pData.UUTAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, pData.TemperatureSetPoint.Unit));
            for (int j = 0; j < pData.RefData.Count; j++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 25 + j, startColumn , pData.RefData[j].BindingString));
            }
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn , pData.RefAverageString));

            // The second block starts 47 rows down, e.g. row 229 for the first round trip's
            // ascending set (182 + 47).
            startRow = startRow + 47;
            data.Add(new NPOIValue(sheetName, startRow, startColumn , pData.Reference?.DeviceName));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn , pData.NominalRefEValueString));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn + 2 , pData.NominalRefEValueUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn , pData.RefDCValueString));
            // The unit ratio text, nominal unit over temperature unit, is written only when the
            // nominal reference value string is non-empty; otherwise the cell gets an empty
            // string.
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn + 2 , string.IsNullOrEmpty(pData.NominalRefEValueString) ? string.Empty : string.Format("{0}/{1}", pData.NominalRefEValueUnitString, pData.TemperatureSetPoint.Unit)));
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn , pData.Reference?.TempSensorGraduation));
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn , pData.Reference?.TempGrade));
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn , pData.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 6, startColumn , pData.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, pData.Reference?.DueDate));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn , pData.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn + 2 , pData.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn , pData.RealTemperatureDeviationString));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 1 , pData.RealTemperatureCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 2 , pData.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn , pData.ToleranceValue.BindingString));
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 2 , pData.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn , pData.Delta_tString));     
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 2 , pData.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn , pData.Corrected_tString));      
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn + 2 , pData.TemperatureSetPoint.Unit));
            // The correction cell takes RefCorrectionValue when the reference is a temperature
            // gauge and ERefCorrectionValue for any other reference type.
            data.Add(new NPOIValue(sheetName, startRow + 16, startColumn , pData.ReferenceType == TSetPointReferenceType.TemperatureGauge ? pData.RefCorrectionValue : pData.ERefCorrectionValue));
            data.Add(new NPOIValue(sheetName, startRow + 16, startColumn + 2 , pData.RefDataUnitString));
            // On the last row of the block, start and finish dates are written as text or as null
            // when absent, with elapsed time through ?.ToString.
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn , pData.StartTestDate == null ? null : pData.StartTestDate.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 1 , pData.FinishTestDate == null ? null : pData.FinishTestDate.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 2 , pData.TestElapsedTime?.ToString()));

            return data;
        }
    }
}
