/*
 * Builds the list of spreadsheet cell writes for a thermometer certificate export, where each
 * NPOIValue pairs a sheet name, a row, a column and a value. Each override is a hook of
 * TemperatureExportDataBase. Most of them take the base list and append cells that are read from
 * the test data cast to JJG111_2003_TestData. The cell positions are fixed offsets into the
 * template. Per-set-point and per-round-trip blocks are placed by arithmetic on the loop index.
 * The loops stop at the first entry that is not a ClinicalThermometer type, so any entries after
 * it are not exported.
 */
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Wpf.Business.ExportData
{
    public class JJG111_2003_ExportData : TemperatureExportDataBase, ITelveria
    {
        /// <summary>
        /// Appends three thermometer fields at column 3, rows 13, 15 and 17, to the base index
        /// info. The `as` cast yields null for any UUT info that is not a ThermometerInfo, and then
        /// only the base cells are returned.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> data = base.GetInfo_UUTInfo_UUTIndexInfo();
            var UUTInfo = CalRecord.UUTInfo as ThermometerInfo;
            if (UUTInfo != null)
            {
                data.Add(new NPOIValue(InfoSheetName, 13, 3, UUTInfo.SubUUTType));//测温范围/类型
                data.Add(new NPOIValue(InfoSheetName, 15, 3, UUTInfo.Accuracy)); //量程/级别
                data.Add(new NPOIValue(InfoSheetName, 17, 3, UUTInfo.Resolution.ToString())); //分度值/分辨力
            }

            return data;
        }

        /// <summary>
        /// Starts a new list instead of extending the base result, so this override alone supplies
        /// the config cells. All six values go to column 15 on rows 3 to 15, in steps of two.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<NPOIValue> data = new List<NPOIValue>();
            var testData = TestData as JJG111_2003_TestData;
            data.Add(new NPOIValue(InfoSheetName, 3, 15, testData.SetPointUnitString));   //测量温度单位
            // Cycles, Groups and DownTripGroups all come from the indicator item's
            // CalibrationItemProfile, but the division method is read from the whole test profile.
            data.Add(new NPOIValue(InfoSheetName, 7, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Cycles));   //循环次数
            data.Add(new NPOIValue(InfoSheetName, 9, 15, (testData.Profile as TemperatureCalibrationProfile).PointDivisionMethod.ToString()));   //分点方式
            data.Add(new NPOIValue(InfoSheetName, 11, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Groups));   //组数
            data.Add(new NPOIValue(InfoSheetName, 13, 15, testData.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups));   //降温组数
            // The point count is the raw number of SetPointDatas, including any trailing entries
            // that the result loops later stop at.
            data.Add(new NPOIValue(InfoSheetName, 15, 15, testData.TestItemOfIndicator.SetPointDatas.Count));   //点数
            return data;
        }
        /// <summary>
        /// Lays out the result summary in two blocks at column 39. The first block holds the
        /// setting text of each of the twelve test items on rows 5 to 16, with each item's note
        /// beside it in column 40. The second block holds the error and tolerance pairs of the
        /// three indicator items on rows 21 to 26.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> data = base.GetInfo_CalibrationResultInfo();
            var testData = TestData as JJG111_2003_TestData;
            if (testData != null)
            {
                // The rows are written as row + n so the whole block can be moved by changing this
                // base. With row = 3, the reading-error item lands on row 5 and the liquid-fixed
                // item on row 16.
                int row = 3;
                int col = 39;
                data.Add(new NPOIValue(InfoSheetName, row + 2, col, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError))); //单向示值误差 
                data.Add(new NPOIValue(InfoSheetName, row + 3, col, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError))); //回程误差 
                data.Add(new NPOIValue(InfoSheetName, row + 4, col, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference))); //数据差异 
                data.Add(new NPOIValue(InfoSheetName, row + 5, col, GetCalItemSettingTxt(testData.TestItemOfScaleAndMark))); //刻度和刻线目测检查
                data.Add(new NPOIValue(InfoSheetName, row + 6, col, GetCalItemSettingTxt(testData.TestItemOfGlassRod))); //感温玻璃杆目测检查
                data.Add(new NPOIValue(InfoSheetName, row + 7, col, GetCalItemSettingTxt(testData.TestItemOfInternalScaleAndCasing))); //内标尺和外壳目测检查
                data.Add(new NPOIValue(InfoSheetName, row + 8, col, GetCalItemSettingTxt(testData.TestItemOfTopOfClinicalThermometer))); //体温计顶端的目测检查
                data.Add(new NPOIValue(InfoSheetName, row + 9, col, GetCalItemSettingTxt(testData.TestItemOfBulb))); //玻璃泡和连接处的目测检查
                data.Add(new NPOIValue(InfoSheetName, row + 10, col, GetCalItemSettingTxt(testData.TestItemOfTemperatureFluid))); //温度计内液体目测检查
                data.Add(new NPOIValue(InfoSheetName, row + 11, col, GetCalItemSettingTxt(testData.TestItemOfLiquidBreak))); //示值液柱断开
                data.Add(new NPOIValue(InfoSheetName, row + 12, col, GetCalItemSettingTxt(testData.TestItemOfLiquidDrop))); //感温液滴情况
                data.Add(new NPOIValue(InfoSheetName, row + 13, col, GetCalItemSettingTxt(testData.TestItemOfLiquidFixed))); //感温液是否固定
                // Each note's row matches the row of its setting text in column 39, so an item and
                // its note stay side by side.
                data.Add(new NPOIValue(InfoSheetName, row + 2, col + 1, testData.TestItemOfIndicator.TestItemOfReadingError.Note)); //单向示值误差备注
                data.Add(new NPOIValue(InfoSheetName, row + 3, col + 1, testData.TestItemOfIndicator.TestItemOfHysteresisError.Note)); //回程误差备注
                data.Add(new NPOIValue(InfoSheetName, row + 4, col + 1, testData.TestItemOfIndicator.TestItemOfDataDifference.Note)); //数据差异备注
                data.Add(new NPOIValue(InfoSheetName, row + 5, col + 1, testData.TestItemOfScaleAndMark.Note)); //刻度和刻线目测检查备注
                data.Add(new NPOIValue(InfoSheetName, row + 6, col + 1, testData.TestItemOfGlassRod.Note)); //感温玻璃杆目测检查备注
                data.Add(new NPOIValue(InfoSheetName, row + 7, col + 1, testData.TestItemOfInternalScaleAndCasing.Note)); //内标尺和外壳目测检查备注
                data.Add(new NPOIValue(InfoSheetName, row + 8, col + 1, testData.TestItemOfTopOfClinicalThermometer.Note)); //体温计顶端的目测检查备注
                data.Add(new NPOIValue(InfoSheetName, row + 9, col + 1, testData.TestItemOfBulb.Note)); //玻璃泡和连接处的目测检查备注
                data.Add(new NPOIValue(InfoSheetName, row + 10, col + 1, testData.TestItemOfTemperatureFluid.Note)); //温度计内液体目测检查备注
                data.Add(new NPOIValue(InfoSheetName, row + 11, col + 1, testData.TestItemOfLiquidBreak.Note)); //示值液柱断开备注
                data.Add(new NPOIValue(InfoSheetName, row + 12, col + 1, testData.TestItemOfLiquidDrop.Note)); //感温液滴情况备注
                data.Add(new NPOIValue(InfoSheetName, row + 13, col + 1, testData.TestItemOfLiquidFixed.Note)); //感温液是否固定备注
                // Re-bases to 19 for the numeric block, so the rows run 21 to 26 and each ErrorStr
                // is followed by its Tolerance string on the next row.
                row = 19;
                data.Add(new NPOIValue(InfoSheetName, row + 2, col, testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));//1证书一示值误差-误差值
                data.Add(new NPOIValue(InfoSheetName, row + 3, col, testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));//1证书二示值误差-误差值
                data.Add(new NPOIValue(InfoSheetName, row + 4, col, testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));//回程误差-误差值
                data.Add(new NPOIValue(InfoSheetName, row + 5, col, testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));//回程误差-误差值
                data.Add(new NPOIValue(InfoSheetName, row + 6, col, testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));//数据差异-误差值
                data.Add(new NPOIValue(InfoSheetName, row + 7, col, testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));//数据差异-误差值
            }
            return data;
        }

        /// <summary>
        /// Writes one row per set point starting at row 3. Column 43 gets the calibration point and
        /// column 44 the maximum reading error, so set point i lands on row 3 + i.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            List<NPOIValue> data = base.GetInfo_CalibrationResultData();
            var testData = TestData as JJG111_2003_TestData;
            if (testData == null)
                return data;
            int row = 3;
            int col = 43;
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                // The loop stops at the first entry that is not the final-result type. That keeps
                // row numbering contiguous, but it also drops every later point.
                if (!(testData.TestItemOfIndicator.SetPointDatas[i] is ClinicalThermometerSetPointDataFinalResult tdd))
                {
                    break;
                }
                data.Add(new NPOIValue(InfoSheetName, row + i, col, tdd.CalibrationPoint.BindingSetPoint)); //标定点 修四
                data.Add(new NPOIValue(InfoSheetName, row + i, col + 1, tdd.MaxReadingErrorStr)); //最大示值误差 修四
            }
            return data;
        }
        /// <summary>
        /// Fills the per-test summary area of a data sheet. Error and tolerance pairs go to column
        /// 2 on rows 2 to 7, and the twelve item setting texts go to column 6 on rows 2 to 13. The
        /// non-conformance text goes to row 2, column 8.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> data = base.GetData_TestItemInfo(testDataBase, sheetName);

            var testData = testDataBase as JJG111_2003_TestData;
            if (testData != null)
            {
                data.Add(new NPOIValue(sheetName, 2, 2, testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));//示值误差误差值
                data.Add(new NPOIValue(sheetName, 3, 2, testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));//1证书二示值误差-误差值
                data.Add(new NPOIValue(sheetName, 4, 2, testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));//回程误差-误差值
                data.Add(new NPOIValue(sheetName, 5, 2, testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));//回程误差-误差值
                data.Add(new NPOIValue(sheetName, 6, 2, testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));//数据差异-误差值
                data.Add(new NPOIValue(sheetName, 7, 2, testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));//数据差异-误差值
                data.Add(new NPOIValue(sheetName, 2, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError))); //单向示值误差
                data.Add(new NPOIValue(sheetName, 3, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError))); //回程误差
                data.Add(new NPOIValue(sheetName, 4, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference))); //数据差异
                data.Add(new NPOIValue(sheetName, 5, 6, GetCalItemSettingTxt(testData.TestItemOfScaleAndMark))); //刻度和刻线目测检查
                data.Add(new NPOIValue(sheetName, 6, 6, GetCalItemSettingTxt(testData.TestItemOfGlassRod))); //感温玻璃杆目测检查
                data.Add(new NPOIValue(sheetName, 7, 6, GetCalItemSettingTxt(testData.TestItemOfInternalScaleAndCasing))); //内标尺和外壳目测检查
                data.Add(new NPOIValue(sheetName, 8, 6, GetCalItemSettingTxt(testData.TestItemOfTopOfClinicalThermometer))); //体温计顶端的目测检查
                data.Add(new NPOIValue(sheetName, 9, 6, GetCalItemSettingTxt(testData.TestItemOfBulb))); //玻璃泡和连接处的目测检查
                data.Add(new NPOIValue(sheetName, 10, 6, GetCalItemSettingTxt(testData.TestItemOfTemperatureFluid))); //温度计内液体目测检查
                data.Add(new NPOIValue(sheetName, 11, 6, GetCalItemSettingTxt(testData.TestItemOfLiquidBreak))); //示值液柱断开
                data.Add(new NPOIValue(sheetName, 12, 6, GetCalItemSettingTxt(testData.TestItemOfLiquidDrop))); //感温液滴情况
                data.Add(new NPOIValue(sheetName, 13, 6, GetCalItemSettingTxt(testData.TestItemOfLiquidFixed))); //感温液是否固定
                data.Add(new NPOIValue(sheetName, 2, 8, testData.NoPassContent));  //不符合内容    
            }
            return data;
        }

        /// <summary>
        /// Writes the detailed data sheet. Each set point gets an 8-column band that starts at
        /// column 5 + 8·i, with its summary rows from 28 to 41. Each round trip within it gets an
        /// 85-row block that starts at row 62 + 85·j. The loop also tracks which set point has the
        /// largest uncertainty, so that value can be copied into the header cells at rows 8 and 9.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> data = base.GetData_TestDataInfo(testDataBase, sheetName);
            var testData = testDataBase as JJG111_2003_TestData;
            if (testData == null)
                return data;

            // A value of -1 means no set point with a non-null Uncertainty has been seen yet. The
            // header cells after the loop are only written when this changes.
            int maxRepeatErrorId = -1;
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                if (!(testData.TestItemOfIndicator.SetPointDatas[i] is ClinicalThermometerSetPointDataFinalResult tdd))
                {
                    break;
                }
                int startrow = 31;
                // The bands are 8 columns wide. For example, i = 0 starts at column 5 and i = 1 at
                // column 13, which leaves room for the ascending and descending sub-blocks at
                // offsets 0 and 4.
                int startcol = 5 + 8 * i;
                // The sheet has one temperature-unit header, at row 26, column 7, so only the
                // first set point writes it.
                if (i == 0)
                    data.Add(new NPOIValue(sheetName, startrow - 5, 7, tdd.TemperatureSetPoint.Unit));  //温度单位
                data.Add(new NPOIValue(sheetName, startrow - 3, startcol, tdd.CalibrationPoint.BindingSetPoint));  //标定点
                data.Add(new NPOIValue(sheetName, startrow, startcol, tdd.AverageString));  //平均值
                data.Add(new NPOIValue(sheetName, startrow + 1, startcol, tdd.ToleranceOfDifference.BindingString));  //差异值误差允许值
                data.Add(new NPOIValue(sheetName, startrow + 2, startcol, tdd.DifferenceString));  //差异值误差
                data.Add(new NPOIValue(sheetName, startrow + 3, startcol, tdd.ToleranceOfMaxReadingError.BindingString));  //最大示值误差误差允许值
                data.Add(new NPOIValue(sheetName, startrow + 4, startcol, tdd.MaxReadingErrorStr));  //最大示值误差误差
                data.Add(new NPOIValue(sheetName, startrow + 5, startcol, tdd.ToleranceOfHysteresisError.BindingString));  //回程误差误差允许值
                data.Add(new NPOIValue(sheetName, startrow + 6, startcol, tdd.HysteresisErrorStr));  //回程误差误差
                // A null Passed counts as a failure. Only an explicit true gives Pass.
                var passState = tdd.Passed.HasValue && tdd.Passed.Value ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                // The conclusion sits three rows below the uncertainty block, at row 41, so it
                // does not move whether or not uncertainty is present.
                data.Add(new NPOIValue(sheetName, startrow + 10, startcol, GetCalItemSettingTxt(passState, "Conclusion", true)));  //结论
                // Rows 38 to 40 stay empty for a point without uncertainty. Such a point also
                // never takes part in choosing the maximum.
                if (tdd.Uncertainty != null)
                {
                    data.Add(new NPOIValue(sheetName, startrow + 7, startcol, tdd.UncertaintyString));  //不确定度
                    data.Add(new NPOIValue(sheetName, startrow + 7, startcol + 1, tdd.Uncertainty.Uncertainty.Unit));  //不确定度单位
                    data.Add(new NPOIValue(sheetName, startrow + 8, startcol, tdd.Uncertainty.K));  //k因子
                    data.Add(new NPOIValue(sheetName, startrow + 9, startcol, "U=" + tdd.UncertaintyString + tdd.Uncertainty.Uncertainty.Unit + " , k=" + tdd.Uncertainty.K));  //不确定度
                    // Keeps the index of the point with the largest uncertainty value. The first
                    // point with an uncertainty is taken, and a later point replaces it only when
                    // strictly greater. For example, the values 0.02, 0.05, 0.05 keep index 1.
                    if (maxRepeatErrorId == -1)
                    {
                        maxRepeatErrorId = i;
                    }
                    else
                    {
                        if (testData.TestItemOfIndicator.SetPointDatas[maxRepeatErrorId].Uncertainty.Uncertainty.Value < tdd.Uncertainty.Uncertainty.Value)
                        {
                            maxRepeatErrorId = i;
                        }
                    }
                }
                // Moves one column to the right, so the unit cells sit beside each value they
                // describe. For i = 0, the values are in column 5 and the units in column 6.
                startcol++;
                data.Add(new NPOIValue(sheetName, startrow, startcol, tdd.TemperatureSetPoint.Unit));  //温度单位
                // The two difference rows use MaxDifferenceUnitStr. Every other value row uses the
                // set point's temperature unit.
                data.Add(new NPOIValue(sheetName, startrow + 1, startcol, tdd.MaxDifferenceUnitStr));  //差异值单位
                data.Add(new NPOIValue(sheetName, startrow + 2, startcol, tdd.MaxDifferenceUnitStr));  //差异值单位
                data.Add(new NPOIValue(sheetName, startrow + 3, startcol, tdd.TemperatureSetPoint.Unit));  //温度单位
                data.Add(new NPOIValue(sheetName, startrow + 4, startcol, tdd.TemperatureSetPoint.Unit));  //温度单位
                data.Add(new NPOIValue(sheetName, startrow + 5, startcol, tdd.TemperatureSetPoint.Unit));  //温度单位
                data.Add(new NPOIValue(sheetName, startrow + 6, startcol, tdd.TemperatureSetPoint.Unit));  //温度单位

                // Each round trip below a set point gets its own vertical block. The inner loop
                // also stops at the first entry that is not a
                // ClinicalThermometerRoundTripSetPointData.
                for (int j = 0; j < tdd.RoundTripSetPointData.Count; j++)
                {
                    if (!(tdd.RoundTripSetPointData[j] is ClinicalThermometerRoundTripSetPointData tdrd))
                    {
                        break;
                    }
                    // A round-trip block is 85 rows high, so j = 0 starts at row 62 and j = 1 at
                    // row 147. The column matches the set point's band, so blocks for the same j
                    // line up across set points.
                    int positionRow = 62 + 85 * j;
                    int positionCol = 5 + 8 * i;
                    // As with the summary, only the first set point writes the unit header for
                    // each round-trip block, here 8 rows above the block start.
                    if (i == 0)
                        data.Add(new NPOIValue(sheetName, positionRow - 8, 7, tdrd.TemperatureSetPoint.Unit));  //温度单位
                    data.Add(new NPOIValue(sheetName, positionRow - 6, positionCol, tdrd.CalibrationPoint.BindingSetPoint));  //标定点
                    // The ascending data fills the left half of the band and the descending data
                    // the right half, 4 columns over. Both start on the same row, so matching
                    // readings line up.
                    GetData_TestDataSinglePointInfo(data, tdrd.AscSetPointData, sheetName, positionRow, positionCol);
                    GetData_TestDataSinglePointInfo(data, tdrd.DescSetPointData, sheetName, positionRow, positionCol + 4);
                    // Skips past the reading and reference area that
                    // GetData_TestDataSinglePointInfo fills. For j = 0, the round-trip result rows
                    // become 121, 123 and 124. These rows fall between the single-point rows 120
                    // and 122 and before 125, so they do not overwrite them.
                    positionRow += 47;
                    data.Add(new NPOIValue(sheetName, 12 + positionRow, positionCol, tdrd.MaxReadingErrorStr));  //最大示值误差
                    data.Add(new NPOIValue(sheetName, 12 + positionRow, positionCol + 2, tdrd.TemperatureSetPoint.Unit));  //温度单位
                    data.Add(new NPOIValue(sheetName, 14 + positionRow, positionCol, tdrd.ToleranceOfHysteresisError.BindingString));  //回程误差误差允许值2
                    data.Add(new NPOIValue(sheetName, 14 + positionRow, positionCol + 2, tdrd.TemperatureSetPoint.Unit));  //温度单位
                    data.Add(new NPOIValue(sheetName, 15 + positionRow, positionCol, tdrd.HysteresisErrorStr));  //回程误差误差2
                    data.Add(new NPOIValue(sheetName, 15 + positionRow, positionCol + 2, tdrd.TemperatureSetPoint.Unit));  //温度单位
                }
            }
            // Writes the largest uncertainty, its unit and its k factor to the header rows 8 and
            // 9. These cells stay unwritten when no set point carried an uncertainty.
            if (maxRepeatErrorId != -1)
            {
                data.Add(new NPOIValue(sheetName, 8, 2, testData.TestItemOfIndicator.SetPointDatas[maxRepeatErrorId].UncertaintyString));  //不确定度U值
                data.Add(new NPOIValue(sheetName, 8, 3, testData.TestItemOfIndicator.SetPointDatas[maxRepeatErrorId].Uncertainty.Uncertainty.Unit));  //不确定度单位
                data.Add(new NPOIValue(sheetName, 9, 2, testData.TestItemOfIndicator.SetPointDatas[maxRepeatErrorId].Uncertainty.K));  //k因子
            }
            return data;
        }
        /// <summary>
        /// Writes one ascending or descending run into the block at startRow and startColumn, and
        /// returns the same list it was given. The readings area comes first, then the reference
        /// details and corrections 47 rows lower. If the input is not a
        /// ClinicalThermometerSetPointData, nothing is added.
        /// </summary>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int startRow, int startColumn)
        {
            if (!(sPBase is ClinicalThermometerSetPointData tsd))
            {
                return data;
            }
            data.Add(new NPOIValue(sheetName, startRow, startColumn, tsd.TemperatureSetPoint.Unit));  //温度单位
            // UUT readings fill the rows after the unit header. Twenty readings fit, in rows
            // startRow+1 to startRow+20, before the average at startRow+21.
            for (int i = 0; i < tsd.UUTData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn, tsd.UUTData[i].BindingString));  //读数
            }
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, tsd.UUTAverageString));//平均值
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, tsd.TemperatureSetPoint.Unit));  //温度单位
            // The reference readings use the same 20-row layout, from startRow+25 up to the
            // reference average at startRow+45.
            for (int i = 0; i < tsd.RefData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn, tsd.RefData[i].BindingString));  //参考结果
            }
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, tsd.RefAverageString));//参考平均值
            // The details block starts 47 rows below the readings. With startRow 62, it starts at
            // row 109 and runs to row 126.
            startRow += 47;
            // The null-conditional access writes null values when no reference device is attached,
            // instead of throwing.
            data.Add(new NPOIValue(sheetName, startRow, startColumn, tsd.Reference?.DeviceName));  //测量设备名称
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, tsd.NominalRefEValueString));  //标称值1
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn + 2, tsd.NominalRefEValueUnitString));  //标称值1单位
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, tsd.RefDCValueString));  //标称值2
            // The unit of the second nominal value is built as "nominal unit/temperature unit",
            // for example A and B give "A/B". It is left empty when the first nominal value string
            // is null or empty.
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn + 2, string.IsNullOrEmpty(tsd.NominalRefEValueString) ? string.Empty : string.Format("{0}/{1}", tsd.NominalRefEValueUnitString, tsd.TemperatureSetPoint.Unit)));  //标称值2单位 
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, tsd.Reference?.TempSensorGraduation));  //分度值
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, tsd.Reference?.TempGrade));  //级别
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, tsd.Reference?.DeviceNo));  //编号
            data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, tsd.Reference?.CertNo));  //证书编号
            data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, tsd.Reference?.DueDate));  //证书到期日
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, tsd.RealTemperatureString));  //实际温度修正前
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn + 2, tsd.TemperatureSetPoint.Unit));  //温度单位
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, tsd.RealTemperatureDeviationString));  //修正前偏差
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 1, tsd.RealTemperatureCorrectionValueString));  //修正值
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 2, tsd.TemperatureSetPoint.Unit));  //温度单位
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, tsd.ToleranceValue.BindingString));  //误差最大允许值
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 2, tsd.TemperatureSetPoint.Unit));  //温度单位
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn, tsd.Delta_tString));  //单点误差
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 2, tsd.TemperatureSetPoint.Unit));  //温度单位
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn, tsd.Corrected_tString));  //误差修正值
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn + 2, tsd.TemperatureSetPoint.Unit));  //温度单位
            // The correction value follows the reference type. A temperature gauge uses
            // RefCorrectionValue, and any other type uses ERefCorrectionValue.
            data.Add(new NPOIValue(sheetName, startRow + 16, startColumn, tsd.ReferenceType == TSetPointReferenceType.TemperatureGauge ? tsd.RefCorrectionValue : tsd.ERefCorrectionValue));  //修正值
            data.Add(new NPOIValue(sheetName, startRow + 16, startColumn + 2, tsd.RefDataUnitString));  //修正值单位
            // Missing start, finish or elapsed times give null cells through ?. rather than
            // throwing. The three values share row startRow+17 in adjacent columns.
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn, tsd.StartTestDate?.ToString()));  //检定时间(天)
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 1, tsd.FinishTestDate?.ToString()));  //检定时间(天)
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 2, tsd.TestElapsedTime?.ToString()));  //检定时间(天)(填写时间减去开始时间)
            return data;
        }

        /// <summary>
        /// Prefers the configured conclusion text for the certificate result. Only when that text
        /// is null or empty does it build a localized qualified or unqualified string with the
        /// fixed "#RID16#" marker appended. Any other result status returns the configured text
        /// unchanged.
        /// </summary>
        protected override string GetConclusionDescription()
        {
            string conclusion = GetCalItemSettingTxt(Certificate.CertResult, "Conclusion", false);
            if (string.IsNullOrEmpty(conclusion))
            {
                if (Certificate.CertResult == CalibrationRecordTestItemStatus.Pass)//证书有效
                {
                    string cnClib = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_QUALIFIED_S");
                    string cnResult = "#RID16#";
                    conclusion = cnClib + cnResult;
                }
                else if (Certificate.CertResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    string cnClib = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNQUALIFIED_S");
                    string cnResult = "#RID16#";
                    conclusion = cnClib + cnResult;
                }
            }
            return conclusion;
        }

        /// <summary>
        /// Adds the cover page result rows for the chosen as-left or as-found test data. The
        /// indicator error and repeatability rows are always added when the data has the
        /// JJG111_2003_TestData type, and the hysteresis row is added only for round-trip tests.
        /// </summary>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            List<NPOIValue> data = base.GetCoverResultInfo(isAsLeft);
            var testData = GetTestData(isAsLeft) as JJG111_2003_TestData;
            if (testData != null)
            {
                data.AddRange(GetCoverParamResult(CoverResultItem.INDICATOR_ERROR, GetStrValue(testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr, testData), isAsLeft));
                if (testData.IsRoundTrip)
                {
                    data.AddRange(GetCoverParamResult(CoverResultItem.HYSTERESIS_ERROR, GetStrValue(testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr, testData), isAsLeft));
                }
                data.AddRange(GetCoverParamResult(CoverResultItem.REPEATABILITY_ERROR, GetStrValue(testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr, testData), isAsLeft));
            }
            return data;
        }
        /// <summary>
        /// Adds a unit to a cover value. An empty or null value becomes "". Otherwise the
        /// temperature unit of the first set point is appended, when that set point is a
        /// final-result entry; if it is not, the value is returned unchanged. For example, "0.02"
        /// becomes "0.02" followed by that unit.
        /// </summary>
        private string GetStrValue(string value, JJG111_2003_TestData testData)
        {
            if (string.IsNullOrEmpty(value))
                return "";
            // Only the first set point's unit is used, so all points are assumed to share one
            // temperature unit.
            var clinqtd = testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault() as ClinicalThermometerSetPointDataFinalResult;
            if (clinqtd != null)
            {
                return value + clinqtd.TemperatureSetPoint.Unit.ToString();//数值加上单位
            }
            return value;
        }
    }
}
