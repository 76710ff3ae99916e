/*
 * Converts a calibration record for the JJF1637_2017 temperature procedure into lists of NPOIValue
 * cells, each holding a sheet name, a row, a column and a value, for a spreadsheet template. Most
 * overrides start from the base class's list and add cells only when the test data casts to
 * JJF1637_2017_TestData; otherwise they return what they already hold. GetData_TestDataInfo walks
 * every set point and its round-trip groups and hands each ascending or descending reading set to
 * GetData_TestDataSinglePointInfo. Before each pair of those calls it stores the group's binding
 * string in GroupBinding, which the helper reads back to build the extended TC text, so the two
 * calls must stay in that order. The cover result adds summary error strings, each suffixed with
 * the first set point's temperature unit.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Supplies this procedure's cell layout by overriding the base class's hook methods; each hook
    /// returns a list of cells that is filled later.
    /// </summary>
    public class JJF1637_2017_ExportData : TemperatureExportDataBase, ITelveria
    {
        /// <summary>
        /// 分组绑定集值，传递到TC的额外信息导出项
        /// </summary>
        private string _GroupBinding = "";
        /// <summary>
        /// 分组绑定的字符标记
        /// </summary>
        public string GroupBinding
        {
            get { return _GroupBinding; }
            set
            {
                // GetData_TestDataInfo writes this once per round-trip group, and
                // GetData_TestDataSinglePointInfo reads it. The helper therefore sees the last
                // group's string, or "" if no group has been processed yet.
                _GroupBinding = value;
            }
        }

        /// <summary>
        /// 获取与UUT主信息相关的结果集，相关单元格为C8
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            // Cells are added after the base class's own UUT cells, so the base layout stays in
            // place and this method only adds to it.
            List<NPOIValue> info = base.GetInfo_UUTInfo_UUTIndexInfo();
            // UUT info of any other type adds no cells here, and the base list is returned
            // unchanged.
            CheapMetalTCInfo uutInfo = CalRecord.UUTInfo as CheapMetalTCInfo;

            if (uutInfo != null)
            {
                // Fills column 3 on rows 13, 14, 15 and 17 and leaves row 16 alone. The Accuracy
                // object itself is written to row 13.
                info.Add(new NPOIValue(InfoSheetName, 13, 3, uutInfo.Accuracy));
                // The level name is written only when both Accuracy and its Level exist; otherwise
                // row 14 gets no cell at all.
                if (uutInfo.Accuracy != null && uutInfo.Accuracy.Level != null) info.Add(new NPOIValue(InfoSheetName, 14, 3, uutInfo.Accuracy.Level.LevelName));
                info.Add(new NPOIValue(InfoSheetName, 15, 3, uutInfo.SubUUTType));
                info.Add(new NPOIValue(InfoSheetName, 17, 3, uutInfo.TCDiameter));
            }
            return info;
        }

        /// <summary>
        /// 鉴定配置信息，标志在Sheet名称为 ：
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            // Unlike the other overrides, this one starts from a new list instead of the base
            // result, so the returned configuration cells are only the ones added below.
            List<NPOIValue> info = new List<NPOIValue>();

            // As in the other overrides, test data of another type yields an empty list; this
            // method expects JJF1637_2017_TestData to have a temperature calibration profile.
            JJF1637_2017_TestData testData = TestData as JJF1637_2017_TestData;
            if (testData == null) return info;
            // Column 15 on every second row from 3 to 15 gets the unit, cycles, division method
            // name, groups, down-trip groups and set-point count.
            info.Add(new NPOIValue(InfoSheetName, 3, 15, testData.SetPointUnitString));
            info.Add(new NPOIValue(InfoSheetName, 7, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Cycles));
            info.Add(new NPOIValue(InfoSheetName, 9, 15, (testData.Profile as TemperatureCalibrationProfile).PointDivisionMethod.ToString()));
            info.Add(new NPOIValue(InfoSheetName, 11, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Groups));
            info.Add(new NPOIValue(InfoSheetName, 13, 15, testData.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups));
            // The count covers every entry in SetPointDatas, including entries that the later
            // loops stop at because they have a different type.
            info.Add(new NPOIValue(InfoSheetName, 15, 15, testData.TestItemOfIndicator.SetPointDatas.Count));
            return info;
        }

        /// <summary>
        /// 鉴定值信息
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> info = base.GetInfo_CalibrationResultInfo();
            JJF1637_2017_TestData testData = TestData as JJF1637_2017_TestData;
            if (testData != null)
            {
                // The layout is anchored at row 3, column 39. The setting texts go to rows 7, 9,
                // 11 and 13, with their notes one column right in column 40. Error strings and
                // tolerances then alternate from row 15 to row 25.
                int row = 3;
                int column = 39;

                // GetCalItemSettingTxt turns each test item's setting into the text placed in the
                // cell.
                info.Add(new NPOIValue(InfoSheetName, row + 4, column, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheck)));
                info.Add(new NPOIValue(InfoSheetName, row + 6, column, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));
                info.Add(new NPOIValue(InfoSheetName, row + 8, column, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError)));
                info.Add(new NPOIValue(InfoSheetName, row + 10, column, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference)));

                info.Add(new NPOIValue(InfoSheetName, row + 4, column + 1, testData.TestItemOfAppearanceCheck.Note));
                info.Add(new NPOIValue(InfoSheetName, row + 6, column + 1, testData.TestItemOfIndicator.TestItemOfReadingError.Note));
                info.Add(new NPOIValue(InfoSheetName, row + 8, column + 1, testData.TestItemOfIndicator.TestItemOfHysteresisError.Note));
                info.Add(new NPOIValue(InfoSheetName, row + 10, column + 1, testData.TestItemOfIndicator.TestItemOfDataDifference.Note));

                //以下为鉴定结果混合表格中记录整体的最大允差等信息
                info.Add(new NPOIValue(InfoSheetName, row + 12, column, testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                // For example, the reading error's ErrorStr lands at row 15 and its tolerance
                // binding string at row 17, both in column 39.
                info.Add(new NPOIValue(InfoSheetName, row + 14, column, testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                info.Add(new NPOIValue(InfoSheetName, row + 16, column, testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                info.Add(new NPOIValue(InfoSheetName, row + 18, column, testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                info.Add(new NPOIValue(InfoSheetName, row + 20, column, testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                info.Add(new NPOIValue(InfoSheetName, row + 22, column, testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
            }
            return info;
        }

        /// <summary>
        /// 鉴定值信息表，写入方法设定在Sheet名称为：鉴定数据表中，其中9位的值由行，列决定
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            // The base result cells are kept, and one row per set point is appended after them.
            List<NPOIValue> info = base.GetInfo_CalibrationResultData();
            JJF1637_2017_TestData testData = TestData as JJF1637_2017_TestData;
            if (testData == null) return info;      //证书数据模板不同时，过滤错误数据类型
            int row = 3;
            // Set point i uses row 3 + i. The bound set point goes to column 43 and the maximum
            // correction value to column 44, so three set points fill rows 3 to 5.
            int column = 43;            //AR列，值 R43 行列从1开始

            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                CheapMetalTCSetPointDataFinalResult data = testData.TestItemOfIndicator.SetPointDatas[i] as CheapMetalTCSetPointDataFinalResult;
                // The loop stops at the first entry of another type, so any later entries are
                // skipped even if they have the right type.
                if (data == null)
                {
                    break;
                }
                info.Add(new NPOIValue(InfoSheetName, row + i, column, data.CalibrationPoint.BindingSetPoint));
                info.Add(new NPOIValue(InfoSheetName, row + i, column + 1, data.MaxCorrectionValueStr));
            }
            return info;
        }

        /// <summary>
        /// 数据工作表，集成测量结果的显示的操作。参照所有可能性的修改，以下为JJF1637_2017测量结果写入工作簿的操作
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            // Header cells for the data sheet. Column 2, rows 2 to 7, holds error and tolerance
            // pairs for reading error, hysteresis error and data difference. Column 6, rows 2 to
            // 5, holds the setting texts for the appearance check and the three indicator items.
            List<NPOIValue> data = base.GetData_TestItemInfo(testDataBase, sheetName);
            JJF1637_2017_TestData javaTestData = testDataBase as JJF1637_2017_TestData;
            if (javaTestData != null)
            {
                //绝对误差表头
                data.Add(new NPOIValue(sheetName, 2, 2, javaTestData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                data.Add(new NPOIValue(sheetName, 3, 2, javaTestData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                //滞后差表头
                data.Add(new NPOIValue(sheetName, 4, 2, javaTestData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                data.Add(new NPOIValue(sheetName, 5, 2, javaTestData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                //基本误差的校准数据（测试数据）汇总表头
                data.Add(new NPOIValue(sheetName, 6, 2, javaTestData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                data.Add(new NPOIValue(sheetName, 7, 2, javaTestData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
                //检定项目记录
                data.Add(new NPOIValue(sheetName, 2, 6, GetCalItemSettingTxt(javaTestData.TestItemOfAppearanceCheck)));
                data.Add(new NPOIValue(sheetName, 3, 6, GetCalItemSettingTxt(javaTestData.TestItemOfIndicator.TestItemOfReadingError)));
                data.Add(new NPOIValue(sheetName, 4, 6, GetCalItemSettingTxt(javaTestData.TestItemOfIndicator.TestItemOfHysteresisError)));
                data.Add(new NPOIValue(sheetName, 5, 6, GetCalItemSettingTxt(javaTestData.TestItemOfIndicator.TestItemOfDataDifference)));
            }
            return data;
        }

        /// <summary>
        /// 测量数据表，该表格的数据为一个日期的时间工作簿，集成测量结果的显示的操作。参照所有可能性的修改，以下为JJF1637_2017测量结果写入工作簿的操作
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            // Writes three kinds of cells: the per-set-point summary blocks, the round-trip
            // reading bands below them, and the largest uncertainty in the header area.
            List<NPOIValue> data = base.GetData_TestDataInfo(testDataBase, sheetName);
            JJF1637_2017_TestData javaTestData = testDataBase as JJF1637_2017_TestData;
            if (javaTestData == null) return data;
            // -1 means that no set point with an uncertainty has been seen yet. It stays -1 when
            // none has one, and then the header cells for uncertainty are not written.
            int maxUncertaintyIndex = -1;
            for (int i = 0; i < javaTestData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {                           //以下代码仅是为了避免编号TestData 的值有异常，导致的该功能异常
                // Stops at the first entry that isn't a final result, as the other set-point loops
                // do.
                CheapMetalTCSetPointDataFinalResult item = javaTestData.TestItemOfIndicator.SetPointDatas[i] as CheapMetalTCSetPointDataFinalResult;
                if (item == null)
                {
                    break;
                }
                int row = 31;   //从31行开始添加数据
                // Each set point gets an 8-column block starting at column 5. Set point 0 starts
                // at column 5, set point 1 at column 13 and set point 2 at column 21. The summary
                // rows run from 28 to 41.
                int column = 5 + 8 * i;

                // The unit is written once, at row 26, column 7, and is taken from the first set
                // point.
                if (i == 0) data.Add(new NPOIValue(sheetName, row - 5, 7, item.TemperatureSetPoint.Unit));
                data.Add(new NPOIValue(sheetName, row - 3, column, item.CalibrationPoint.BindingSetPoint));
                data.Add(new NPOIValue(sheetName, row, column, item.AverageString));
                data.Add(new NPOIValue(sheetName, row + 1, column, item.ToleranceOfDifference.BindingString));
                data.Add(new NPOIValue(sheetName, row + 2, column, item.DifferenceString));
                data.Add(new NPOIValue(sheetName, row + 3, column, item.ToleranceOfMaxReadingError.BindingString));
                data.Add(new NPOIValue(sheetName, row + 4, column, item.MaxReadingErrorStr));
                data.Add(new NPOIValue(sheetName, row + 5, column, item.ToleranceOfHysteresisError.BindingString));
                data.Add(new NPOIValue(sheetName, row + 6, column, item.HysteresisErrorStr));

                // A null Passed value counts as not passed. The status is passed with the
                // "Conclusion" key, and the text goes to row 41.
                var status = ((item.Passed.HasValue) && (item.Passed.Value)) ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                data.Add(new NPOIValue(sheetName, row + 10, column, GetCalItemSettingTxt(status, "Conclusion", true)));
                // Rows 38 to 40 are filled only for set points with an uncertainty. Row 40
                // combines the values, e.g. UncertaintyString "0.5", unit °C and K 2 give "U=0.5°C
                // , k=2".
                if (item.Uncertainty != null)
                {
                    data.Add(new NPOIValue(sheetName, row + 7, column, item.UncertaintyString));
                    data.Add(new NPOIValue(sheetName, row + 7, column + 1, item.Uncertainty.Uncertainty.Unit));
                    data.Add(new NPOIValue(sheetName, row + 8, column, item.Uncertainty.K));
                    data.Add(new NPOIValue(sheetName, row + 9, column, "U=" + item.UncertaintyString + item.Uncertainty.Uncertainty.Unit.ToString() + " , k=" + item.Uncertainty.K));
                    // Tracks the set point with the largest Uncertainty.Value. The strict
                    // less-than keeps the earlier index on ties, so values 0.3, 0.5 and 0.5 select
                    // index 1.
                    if (maxUncertaintyIndex == -1)
                    {
                        maxUncertaintyIndex = i;
                    }
                    else if (javaTestData.TestItemOfIndicator.SetPointDatas[maxUncertaintyIndex].Uncertainty.Uncertainty.Value < item.Uncertainty.Uncertainty.Value)
                    {
                        maxUncertaintyIndex = i;
                    }
                }

                // The block's second column holds the unit for each value written in rows 31 to
                // 37.
                column++;
                // Row 31 takes the DUT output signal unit from the set point's test data, rows 32
                // and 33 the max-difference unit, and rows 34 to 37 the temperature unit.
                data.Add(new NPOIValue(sheetName, row, column, (item.TestData as TemperatureTestData).DUTOutputSingalUnitString));
                data.Add(new NPOIValue(sheetName, row + 1, column, item.MaxDifferenceUnitStr));
                data.Add(new NPOIValue(sheetName, row + 2, column, item.MaxDifferenceUnitStr));
                data.Add(new NPOIValue(sheetName, row + 3, column, item.TemperatureSetPoint.Unit));
                data.Add(new NPOIValue(sheetName, row + 4, column, item.TemperatureSetPoint.Unit));
                data.Add(new NPOIValue(sheetName, row + 5, column, item.TemperatureSetPoint.Unit));
                data.Add(new NPOIValue(sheetName, row + 6, column, item.TemperatureSetPoint.Unit));

                // Round-trip group j gets a 110-row band starting at row 62 + 110·j, so group 0
                // starts at row 62 and group 1 at row 172. The band uses the same columns as its
                // set point's summary block.
                for (int j = 0; j < item.RoundTripSetPointData.Count; j++)
                {
                    CheapMetalTCRoundTripSetPointData data1 = item.RoundTripSetPointData[j] as CheapMetalTCRoundTripSetPointData;
                    if (data1 == null)
                    {
                        break;
                    }

                    // This must come before the two helper calls below, because
                    // GetData_TestDataSinglePointInfo reads GroupBinding to build the TC text for
                    // this group.
                    GroupBinding = data1.GroupBindingString;

                    // row and column are reassigned here because the summary code above has
                    // already moved column one step right.
                    row = 62 + 110 * j;
                    column = 5 + 8 * i;

                    // For the first set point only, the temperature unit goes to row 54 + 110·j,
                    // column 7, once for each group.
                    if (i == 0) data.Add(new NPOIValue(sheetName, row - 8, 7, data1.TemperatureSetPoint.Unit));
                    data.Add(new NPOIValue(sheetName, row - 6, column, data1.CalibrationPoint.BindingSetPoint));
                    // The ascending readings use the four columns starting at the block's first
                    // column, and the descending readings use the next four. Together they fill
                    // the set point's 8-column block.
                    GetData_TestDataSinglePointInfo(data, data1.AscSetPointData, sheetName, row, column);
                    GetData_TestDataSinglePointInfo(data, data1.DescSetPointData, sheetName, row, column + 4);
                    // The row moves to the same shifted band that the helper uses internally. The
                    // rows below, at offsets 16, 18 and 19, are exactly the offsets the helper
                    // leaves empty. For group 0 these are rows 125, 127 and 128.
                    row += 47;
                    data.Add(new NPOIValue(sheetName, 16 + row, column, data1.MaxReadingErrorStr));
                    data.Add(new NPOIValue(sheetName, 16 + row, column + 2, data1.TemperatureSetPoint.Unit));
                    data.Add(new NPOIValue(sheetName, 18 + row, column, data1.ToleranceOfHysteresisError.BindingString));
                    data.Add(new NPOIValue(sheetName, 18 + row, column + 2, data1.TemperatureSetPoint.Unit));
                    data.Add(new NPOIValue(sheetName, 19 + row, column, data1.HysteresisErrorStr));
                    data.Add(new NPOIValue(sheetName, 19 + row, column + 2, data1.TemperatureSetPoint.Unit));
                }
            }
            // The header cells at rows 8 and 9, columns 2 and 3, take the largest uncertainty
            // found across the set points.
            if (maxUncertaintyIndex != -1)
            {
                data.Add(new NPOIValue(sheetName, 8, 2, (javaTestData.TestItemOfIndicator.SetPointDatas[maxUncertaintyIndex].UncertaintyString)));
                data.Add(new NPOIValue(sheetName, 8, 3, javaTestData.TestItemOfIndicator.SetPointDatas[maxUncertaintyIndex].Uncertainty.Uncertainty.Unit));
                data.Add(new NPOIValue(sheetName, 9, 2, javaTestData.TestItemOfIndicator.SetPointDatas[maxUncertaintyIndex].Uncertainty.K));
            }
            return data;
        }

        /// <summary>
        /// Writes one direction's readings for a round-trip group into a four-column block and
        /// returns the same list it was given. Unit headers go at startRow. UUT readings run from
        /// +1, with averages at +21. Reference headers go at +24, reference readings run from +25,
        /// and their averages are at +45. A second band starting at +47 holds derived values and
        /// reference device details down to +92.
        /// </summary>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int startRow, int startColumn)
        {
            // Set-point data of any other type adds nothing and returns the list unchanged.
            CheapMetalTCSetPointData setData = sPBase as CheapMetalTCSetPointData;
            if (setData == null)
            {
                return data;
            }
            data.Add(new NPOIValue(sheetName, startRow, startColumn, (setData.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 1, setData.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 2, (setData.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 3, setData.TemperatureSetPoint.Unit));
            // The loop bound comes from UUTData, and the same index is used for the temperature,
            // electrical and cold-end lists, so those lists must be at least as long. Rows +1 to
            // +20 sit above the average row.
            for (int i = 0; i < setData.UUTData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn, setData.UUTData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 1, setData.UUTTemperatureData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 2, setData.UUTElectricityData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 3, setData.CoolEndUUTTemperatureData[i].BindingString));
            }
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, setData.UUTAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 1, setData.UUTTemperatureAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 2, setData.UUTElectricityAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 3, setData.CoolEndUUTTemperatureString));

            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, setData.RefDataUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 1, setData.TemperatureSetPoint.Unit));
            // A null Reference gives a null cell value here and in every other Reference?. line.
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 2, setData.Reference?.ElectricUnitString));                  //参考电信号单位存储
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 3, setData.TemperatureSetPoint.Unit));
            // Reference readings use rows +25 to +44 above the reference averages at +45, in the
            // same four-column order as the UUT rows.
            for (int i = 0; i < setData.RefData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn, setData.RefData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 1, setData.RefTemperatureData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 2, setData.RefElectricityData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 3, setData.CoolEndRefTemperatureData[i].BindingString));
            }
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, setData.RefAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 1, setData.RefTemperatureAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 2, setData.RefElectricityAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 3, setData.CoolEndRefTemperatureString));

            // This changes only the local copy of the row. The caller adds 47 to its own row
            // separately so that it lands on the same band.
            startRow += 47;
            data.Add(new NPOIValue(sheetName, startRow, startColumn, setData.NominalUUTEValueString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 2, (setData.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, setData.NominalUUTDCString));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn + 2, (setData.TestData as TemperatureTestData).DUTOutputSingalUnitString + "/" + setData.TemperatureSetPoint.Unit.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, setData.Reference?.DeviceName));
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, setData.NominalRefEValueString));
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn + 2, setData.NominalRefEValueUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, setData.RefDCValueString));
            // The unit text, such as "unit/°C", is written only when a nominal reference value
            // string exists; otherwise the cell is empty.
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn + 2, string.IsNullOrEmpty(setData.NominalRefEValueString) ? string.Empty : string.Format("{0}/{1}", setData.NominalRefEValueUnitString, setData.TemperatureSetPoint.Unit)));
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, setData.Reference?.TempSensorGraduation));
            string ItsTempererature = string.Empty;        //这些分度号分度号必须跟随设计，不能和规程硬绑定
            // Maps the reference graduation to a code: "S" becomes "0", "B" becomes "1", and
            // anything else, including a missing Reference, becomes "2".
            if (setData.Reference?.TempSensorGraduation == "S") ItsTempererature = "0";
            else if (setData.Reference?.TempSensorGraduation == "B") ItsTempererature = "1"; else ItsTempererature = "2";
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn + 2, ItsTempererature));
            data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, setData.Reference?.TempGrade));
            data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, setData.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, setData.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, setData.Reference?.DueDate));
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, setData.EReference == null ? "" : setData.EReference.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn, setData.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 2, setData.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn, setData.RealTemperatureDeviationString));
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn + 1, setData.RealTemperatureCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn + 2, setData.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn, setData.eString));
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn + 2, (setData.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 14, startColumn, setData.ToleranceValue.BindingString));
            data.Add(new NPOIValue(sheetName, startRow + 14, startColumn + 2, setData.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 15, startColumn, setData.DeltaString_t));
            data.Add(new NPOIValue(sheetName, startRow + 15, startColumn + 2, setData.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn, setData.CorrectedString_t));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 2, setData.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 20, startColumn, setData.CompensatingValue));
            // The compensating value's unit cell always holds the fixed text μV, and the cable
            // specification goes one column further right.
            data.Add(new NPOIValue(sheetName, startRow + 20, startColumn + 2, "μV"));
            data.Add(new NPOIValue(sheetName, startRow + 20, startColumn + 3, setData.CompensatingCableSpecification));
            // A temperature-gauge reference writes RefCorrectionValue; any other reference type
            // writes the electrical correction string instead.
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, setData.ReferenceType == TSetPointReferenceType.TemperatureGauge ? setData.RefCorrectionValue.ToString() : setData.ERefCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 2, setData.RefDataUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 22, startColumn, setData.EUUTCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 22, startColumn + 2, (setData.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 23, startColumn, setData.DeltaString_e));
            // Multiplies the real temperature correction by the nominal UUT DC value and rounds
            // the result with DecimalDigitsRound to the test data's UUT decimal digits.
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, DecimalDigitsRound.Round(setData.RealTemperatureCorrectionValue * setData.NominalUUTDC, setData.TestData.UUTDecimalDigits)));

            // uutInfo is null when the UUT isn't CheapMetalTCInfo. It is passed on as it is,
            // together with the GroupBinding value the caller just set.
            var uutInfo = CalRecord.UUTInfo as CheapMetalTCInfo;
            var tcTxt = GetTCExtendedInformation(setData, GroupBinding, uutInfo);
            data.Add(new NPOIValue(sheetName, startRow + 25, startColumn, tcTxt));
            data.Add(new NPOIValue(sheetName, startRow + 26, startColumn, setData.Reference?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 27, startColumn, setData.Reference?.Model));
            data.Add(new NPOIValue(sheetName, startRow + 28, startColumn, setData.Reference?.CalDate));
            data.Add(new NPOIValue(sheetName, startRow + 29, startColumn, setData.Reference?.Reserve2));
            data.Add(new NPOIValue(sheetName, startRow + 30, startColumn, setData.Reference?.Manufacturer));
            data.Add(new NPOIValue(sheetName, startRow + 31, startColumn, setData.Reference?.ManufactureDate));
            data.Add(new NPOIValue(sheetName, startRow + 32, startColumn, setData.Reference?.Multimeter_Accuracy));
            data.Add(new NPOIValue(sheetName, startRow + 33, startColumn, setData.Reference?.Multimeter_Range));
            data.Add(new NPOIValue(sheetName, startRow + 34, startColumn, setData.EReference?.DeviceName));
            data.Add(new NPOIValue(sheetName, startRow + 35, startColumn, setData.EReference?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 36, startColumn, setData.EReference?.Model));
            data.Add(new NPOIValue(sheetName, startRow + 37, startColumn, setData.EReference?.CertNo));
            data.Add(new NPOIValue(sheetName, startRow + 38, startColumn, setData.EReference?.CalDate));
            data.Add(new NPOIValue(sheetName, startRow + 39, startColumn, setData.EReference?.DueDate));
            data.Add(new NPOIValue(sheetName, startRow + 40, startColumn, setData.EReference?.Reserve2));
            data.Add(new NPOIValue(sheetName, startRow + 41, startColumn, setData.EReference?.Manufacturer));
            data.Add(new NPOIValue(sheetName, startRow + 42, startColumn, setData.EReference?.ManufactureDate));
            data.Add(new NPOIValue(sheetName, startRow + 43, startColumn, setData.EReference?.Multimeter_Accuracy));
            data.Add(new NPOIValue(sheetName, startRow + 44, startColumn, setData.EReference?.Multimeter_Range));
            // The start, finish and elapsed values share row +45 in adjacent columns. Each cell is
            // null when its value is not set.
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, setData.StartTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 1, setData.FinishTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 2, setData.TestElapsedTime?.ToString()));

            return data;
        }

        /// <summary>
        /// 获取首页（封面）的通用信息的上检定结果
        /// </summary>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            // isAsLeft chooses which test data GetTestData returns, and that data feeds the cover
            // summary.
            List<NPOIValue> info = base.GetCoverResultInfo(isAsLeft);
            JJF1637_2017_TestData javaTestData = GetTestData(isAsLeft) as JJF1637_2017_TestData;
            if (javaTestData != null)
            {
                // Each cover item receives its error string with the unit appended by GetStrValue.
                info.AddRange(GetCoverParamResult(CoverResultItem.INDICATOR_ERROR, GetStrValue(javaTestData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr, javaTestData), isAsLeft, null));
                // The hysteresis item is added only for round-trip tests, so one-way tests produce
                // only the reading error and data difference items.
                if (javaTestData.IsRoundTrip)
                {
                    info.AddRange(GetCoverParamResult(CoverResultItem.HYSTERESIS_ERROR, GetStrValue(javaTestData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr, javaTestData), isAsLeft, null));
                }
                info.AddRange(GetCoverParamResult(CoverResultItem.REPEATABILITY_ERROR, GetStrValue(javaTestData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr, javaTestData), isAsLeft, null));
            }

            return info;
        }
        /// <summary>
        /// Returns "" for a null or empty value. Otherwise it appends the first set point's
        /// temperature unit, e.g. "0.8" becomes "0.8°C". With no set points the value is returned
        /// unchanged.
        /// </summary>
        private string GetStrValue(string value, JJF1637_2017_TestData testData)
        {
            if (string.IsNullOrEmpty(value)) return "";
            var sps = testData?.TestItemOfIndicator?.SetPointDatas;
            if (sps != null && sps.Count > 0)
            {
                // Only the first set point's unit is used, so every summary value takes that unit.
                CheapMetalTCSetPointDataFinalResult sp = sps[0] as CheapMetalTCSetPointDataFinalResult;
                return value + sp.TemperatureSetPoint.Unit.ToString();
            }
            else return value;
        }
    }
}
