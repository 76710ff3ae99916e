/*
 * Builds the cell list for a glass liquid thermometer certificate workbook. Each entry is an
 * NPOIValue holding a sheet name, row, column and value. Most overrides start from the base class
 * list and add cells read from CalRecord.UUTInfo, TestData, Certificate or GetTestData(isAsLeft).
 * The configuration method is the exception and starts a new list. When a cast to the expected
 * type fails, the base list comes back unchanged. GetData_TestDataInfo walks each set point and
 * its round-trip readings, hands the ascending and descending halves to
 * GetData_TestDataSinglePointInfo, and tracks the set point with the largest uncertainty for the
 * summary cells. The cover-sheet members build the conclusion text and the per-item result rows,
 * adding the temperature unit through GetStrValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel.Composition;
using Cal2.Wpf.ModuleBase;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// 玻璃液体温度计检定证书的数据处理（JJG130-2011）
    /// </summary>
    public class JJG130_2011_ExportData : TemperatureExportDataBase, ITelveria
    {
        #region 重写基类函数
        #region InfoSheet

        /// <summary>
        /// 重写基类虚方法实现自己的UUT INFO表
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            // Starts from the base rows so the shared UUT fields stay. The cells below only add to
            // them.
            List<NPOIValue> npoiValues = base.GetInfo_UUTInfo_UUTIndexInfo();

            // Only a GlassLiquidThermometerInfo carries these fields. For any other UUT type the
            // cast yields null and the base list is returned as it is.
            GlassLiquidThermometerInfo uutInfo = CalRecord.UUTInfo as GlassLiquidThermometerInfo;
            if (uutInfo != null)
            {
                // The fields go down column 3 on every second row, from 13 through 23. Changing a
                // row here means changing the template to match.
                npoiValues.Add(new NPOIValue(InfoSheetName, 13, 3, uutInfo.SubUUTType));
                npoiValues.Add(new NPOIValue(InfoSheetName, 15, 3, uutInfo.Grade));
                //新增浸没方式
                npoiValues.Add(new NPOIValue(InfoSheetName, 17, 3, uutInfo.ImmersionModel));
                npoiValues.Add(new NPOIValue(InfoSheetName, 19, 3, uutInfo.Accuracy));
                // Resolution is turned into text before it is stored, while the other fields are
                // passed as they are.
                npoiValues.Add(new NPOIValue(InfoSheetName, 21, 3, uutInfo.Resolution.ToString()));
                npoiValues.Add(new NPOIValue(InfoSheetName, 23, 3, uutInfo.WorkMeidum));
            }
            return npoiValues;
        }
        /// <summary>
        /// 重写基类虚方法实现自己的Configure Info 表格
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            // This list does not come from the base class, so the only configuration cells are the
            // six added here. They run down column 15 on rows 3, 7, 9, 11, 13 and 15.
            List<NPOIValue> npoiValues = new List<NPOIValue>();

            JJG130_2011_TestData testData = TestData as JJG130_2011_TestData;
            npoiValues.Add(new NPOIValue(InfoSheetName, 3, 15, testData.SetPointUnitString));
            npoiValues.Add(new NPOIValue(InfoSheetName, 7, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Cycles));
            // The profile is cast to TemperatureCalibrationProfile to read PointDivisionMethod,
            // and the enum value is written as its name text.
            npoiValues.Add(new NPOIValue(InfoSheetName, 9, 15, (testData.Profile as Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationProfile).PointDivisionMethod.ToString()));
            npoiValues.Add(new NPOIValue(InfoSheetName, 11, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Groups));
            npoiValues.Add(new NPOIValue(InfoSheetName, 13, 15, testData.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups));
            // The cell holds the number of set points. The same list drives the per-point loops
            // further down.
            npoiValues.Add(new NPOIValue(InfoSheetName, 15, 15, testData.TestItemOfIndicator.SetPointDatas.Count));
            return npoiValues;
        }

        /// <summary>
        /// 重写基类虚方法实现自己的校准结果 信息表格
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // Adds to the base result rows. If TestData is not JJG130_2011_TestData, only the base
            // rows are returned.
            List<NPOIValue> npoiValues = base.GetInfo_CalibrationResultInfo();

            JJG130_2011_TestData testData = TestData as JJG130_2011_TestData;
            if (testData != null)
            {
                #region 结果

                // Anchor for the result block. The six item conclusions fill rows 5 to 10 of
                // column 39, and their notes fill the same rows of column 40.
                int rowNum = 5;
                int columnNum = 39;
                //检定结论
                npoiValues.Add(new NPOIValue(InfoSheetName, rowNum, columnNum, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheck)));
                // The order is appearance, reading error, hysteresis, data difference, stability,
                // linearity. The notes below and the test item sheet use the same order.
                npoiValues.Add(new NPOIValue(InfoSheetName, rowNum + 1, columnNum, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));
                npoiValues.Add(new NPOIValue(InfoSheetName, rowNum + 2, columnNum, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError)));
                npoiValues.Add(new NPOIValue(InfoSheetName, rowNum + 3, columnNum, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference)));
                npoiValues.Add(new NPOIValue(InfoSheetName, rowNum + 4, columnNum, GetCalItemSettingTxt(testData.TestItemOfStability)));
                npoiValues.Add(new NPOIValue(InfoSheetName, rowNum + 5, columnNum, GetCalItemSettingTxt(testData.TestItemOfLinearity)));

                //结论备注
                npoiValues.Add(new NPOIValue(InfoSheetName, rowNum, columnNum + 1, testData.TestItemOfAppearanceCheck.Note));
                // Each note sits one column right of its conclusion, on the same row offset.
                npoiValues.Add(new NPOIValue(InfoSheetName, rowNum + 1, columnNum + 1, (testData.TestItemOfIndicator.TestItemOfReadingError.Note)));
                npoiValues.Add(new NPOIValue(InfoSheetName, rowNum + 2, columnNum + 1, (testData.TestItemOfIndicator.TestItemOfHysteresisError.Note)));
                npoiValues.Add(new NPOIValue(InfoSheetName, rowNum + 3, columnNum + 1, (testData.TestItemOfIndicator.TestItemOfDataDifference.Note)));
                npoiValues.Add(new NPOIValue(InfoSheetName, rowNum + 4, columnNum + 1, (testData.TestItemOfStability.Note)));
                npoiValues.Add(new NPOIValue(InfoSheetName, rowNum + 5, columnNum + 1, (testData.TestItemOfLinearity.Note)));

                //项目符合性
                rowNum = rowNum + 16;
                // rowNum is now 21, so the error string and tolerance pairs land on rows 21 to 26
                // of column 39. Reading error comes first, then hysteresis, then data difference.
                npoiValues.Add(new NPOIValue(InfoSheetName, rowNum, columnNum, testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                npoiValues.Add(new NPOIValue(InfoSheetName, rowNum + 1, columnNum, testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));

                npoiValues.Add(new NPOIValue(InfoSheetName, rowNum + 2, columnNum, testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                npoiValues.Add(new NPOIValue(InfoSheetName, rowNum + 3, columnNum, testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                npoiValues.Add(new NPOIValue(InfoSheetName, rowNum + 4, columnNum, (testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr)));
                npoiValues.Add(new NPOIValue(InfoSheetName, rowNum + 5, columnNum, testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));



                #endregion
            }


            return npoiValues;
        }

        /// <summary>
        /// 更新校准结果数据的函数
        /// </summary>
        /// <returns>子类从基类数据列表上进行更新完成后并返回的数据列表</returns>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            // Adds one row per set point, starting at row 3 of the info sheet. Point i goes to row
            // 3 + i, so the third point (i = 2) lands on row 5.
            List<NPOIValue> npoiValues = base.GetInfo_CalibrationResultData();

            JJG130_2011_TestData testData = TestData as JJG130_2011_TestData;
            // Without the specific test data there is nothing to add, and the base rows are
            // returned.
            if (testData == null) return npoiValues;
            var rowBeginNum = 3;
            var colBeginIndex = 43;
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                // The loop breaks at the first entry that is not a
                // GlassLiquidThermometerSetPointDataFinalResult. Points after it are not written.
                var setpoint = testData.TestItemOfIndicator.SetPointDatas[i] as GlassLiquidThermometerSetPointDataFinalResult;
                if (setpoint == null) break;
                //试验点标准温度
                npoiValues.Add(new NPOIValue(InfoSheetName, rowBeginNum + i, colBeginIndex, setpoint.CalibrationPoint.BindingSetPoint));

                //温度修正值
                npoiValues.Add(new NPOIValue(InfoSheetName, rowBeginNum + i, colBeginIndex + 1, setpoint.MaxCorrectionValueStr));

            }
            // Column 43 holds the standard temperature of each point and column 44 its maximum
            // correction value.
            return npoiValues;
        }

        //数据表格： 实验方法
        /// <summary>
        /// 重写基类虚函数
        /// </summary>
        /// <param name="testDataBase">组合校准数据TestData</param>
        /// <param name="sheetName">工作表名称</param>
        /// <returns></returns>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            // Adds the test method block to the base rows. Column 2 gets the error string and
            // tolerance pairs, and column 6 gets the item statuses.
            List<NPOIValue> npoiValues = base.GetData_TestItemInfo(testDataBase, sheetName);

            JJG130_2011_TestData testData = testDataBase as JJG130_2011_TestData;
            if (testData != null)
            {
                //实验方法 
                npoiValues.Add(new NPOIValue(sheetName, 2, 2, (testData.TestItemOfIndicator.TestItemOfReadingError).ErrorStr));
                // Rows 2 to 7 alternate between an error string and its tolerance BindingString,
                // for reading error, hysteresis error and data difference in that order.
                npoiValues.Add(new NPOIValue(sheetName, 3, 2, (testData.TestItemOfIndicator.TestItemOfReadingError).Tolerance.BindingString));
                npoiValues.Add(new NPOIValue(sheetName, 4, 2, (testData.TestItemOfIndicator.TestItemOfHysteresisError).ErrorStr));
                npoiValues.Add(new NPOIValue(sheetName, 5, 2, (testData.TestItemOfIndicator.TestItemOfHysteresisError).Tolerance.BindingString));
                npoiValues.Add(new NPOIValue(sheetName, 6, 2, (testData.TestItemOfIndicator.TestItemOfDataDifference).ErrorStr));
                npoiValues.Add(new NPOIValue(sheetName, 7, 2, (testData.TestItemOfIndicator.TestItemOfDataDifference).Tolerance.BindingString));

                //外观检查
                npoiValues.Add(new NPOIValue(sheetName, 2, 6, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheck)));
                //示值误差
                npoiValues.Add(new NPOIValue(sheetName, 3, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));
                //迟滞误差
                npoiValues.Add(new NPOIValue(sheetName, 4, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError)));
                //重复性
                npoiValues.Add(new NPOIValue(sheetName, 5, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference)));
                //稳定性
                npoiValues.Add(new NPOIValue(sheetName, 6, 6, GetCalItemSettingTxt(testData.TestItemOfStability)));
                //线性度
                npoiValues.Add(new NPOIValue(sheetName, 7, 6, (GetCalItemSettingTxt(testData.TestItemOfLinearity))));


            }
            // For a non-JJG130 test data object only the base cells are returned.
            return npoiValues;

        }

        /// <summary>
        /// 重写基类虚函数
        /// </summary>
        /// <param name="testDataBase">组合校准数据TestData</param>
        /// <param name="sheetName">工作表名称</param>
        /// <returns></returns>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            // Writes the per-point summary grid and the raw round-trip data, then the largest
            // uncertainty found.
            List<NPOIValue> npoiValues = base.GetData_TestDataInfo(testDataBase, sheetName);
            JJG130_2011_TestData testData = testDataBase as JJG130_2011_TestData;
            if (testData == null) return npoiValues;

            // -1 means no set point with an uncertainty has been seen yet. It stays -1 if none has
            // one, and the summary cells at the end are then skipped.
            var index_UncertaintyMax = -1;
            for (var index = 0; index < testData.TestItemOfIndicator.SetPointDatas.Count; index++)
            {
                var setpoint = testData.TestItemOfIndicator.SetPointDatas[index] as GlassLiquidThermometerSetPointDataFinalResult;
                // The loop stops at the first set point of another type. Such a point is not
                // written and not counted for uncertainty.
                if (setpoint == null) break;
                var rowNo_UnitTempString = 31;
                // Each set point gets its own band of 8 columns. Index 0 starts at column 5, index
                // 1 at 13 and index 2 at 21.
                var colNo_UnitTemp = 5 + 8 * index;
                //显示的温度单位
                if (index == 0) npoiValues.Add(new NPOIValue(sheetName, rowNo_UnitTempString - 5, 7, setpoint.TemperatureSetPoint.Unit));
                //试点温度
                npoiValues.Add(new NPOIValue(sheetName, rowNo_UnitTempString - 3, colNo_UnitTemp, setpoint.CalibrationPoint.BindingSetPoint));
                //平均值修正值
                npoiValues.Add(new NPOIValue(sheetName, rowNo_UnitTempString, colNo_UnitTemp, setpoint.AverageString));
                //数据差异容差
                npoiValues.Add(new NPOIValue(sheetName, rowNo_UnitTempString + 1, colNo_UnitTemp, setpoint.ToleranceOfDifference.BindingString));
                //数据差异
                npoiValues.Add(new NPOIValue(sheetName, rowNo_UnitTempString + 2, colNo_UnitTemp, setpoint.DifferenceString));
                //示值误差容差
                npoiValues.Add(new NPOIValue(sheetName, rowNo_UnitTempString + 3, colNo_UnitTemp, setpoint.ToleranceOfMaxReadingError.BindingString));
                //最大示值误差
                npoiValues.Add(new NPOIValue(sheetName, rowNo_UnitTempString + 4, colNo_UnitTemp, setpoint.MaxReadingErrorStr));
                //迟滞容差
                npoiValues.Add(new NPOIValue(sheetName, rowNo_UnitTempString + 5, colNo_UnitTemp, setpoint.ToleranceOfHysteresisError.BindingString));
                //迟滞误差
                npoiValues.Add(new NPOIValue(sheetName, rowNo_UnitTempString + 6, colNo_UnitTemp, setpoint.HysteresisErrorStr));
                //结论
                var status = setpoint.Passed == true ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                // Passed maps to Pass only when it is true. Any other value is shown as UnPass.
                npoiValues.Add(new NPOIValue(sheetName, rowNo_UnitTempString + 10, colNo_UnitTemp, GetCalItemSettingTxt(status, "Conclusion", true)));
                //不确定度
                if (setpoint.Uncertainty != null)
                {
                    // The uncertainty cells on rows 38 to 40 are written only when the point has
                    // an Uncertainty. Without one those cells stay as the template left them.
                    npoiValues.Add(new NPOIValue(sheetName, rowNo_UnitTempString + 7, colNo_UnitTemp, setpoint.UncertaintyString));
                    npoiValues.Add(new NPOIValue(sheetName, rowNo_UnitTempString + 7, colNo_UnitTemp + 1, setpoint.Uncertainty.Uncertainty.Unit));
                    npoiValues.Add(new NPOIValue(sheetName, rowNo_UnitTempString + 8, colNo_UnitTemp, setpoint.Uncertainty.K));
                    // Combines value, unit and coverage factor into one text. A value of 0.05 with
                    // k of 2 gives "U=0.05" plus the unit text, then " , k=2".
                    npoiValues.Add(new NPOIValue(sheetName, rowNo_UnitTempString + 9, colNo_UnitTemp, "U=" + setpoint.UncertaintyString + setpoint.Uncertainty.Uncertainty.Unit.ToString() + " , k=" + setpoint.Uncertainty.K.ToString()));

                    // The first point that has an uncertainty becomes the candidate.
                    if (index_UncertaintyMax == -1)
                    {
                        index_UncertaintyMax = index;
                    }
                    else
                    {
                        // A later point replaces the candidate only when its value is strictly
                        // larger, so ties keep the earlier point. For values 0.05, 0.08 and 0.08
                        // the index ends at 1.
                        if (testData.TestItemOfIndicator.SetPointDatas[index_UncertaintyMax].Uncertainty.Uncertainty.Value < setpoint.Uncertainty.Uncertainty.Value)
                        {
                            index_UncertaintyMax = index;
                        }
                    }
                }

                //多组标题行
                colNo_UnitTemp++;
                // After the increment, the unit labels go one column right of each value. For
                // index 0 that is column 6, on rows 31 to 37.
                npoiValues.Add(new NPOIValue(sheetName, rowNo_UnitTempString, colNo_UnitTemp, setpoint.TemperatureSetPoint.Unit));
                // The data difference rows take MaxDifferenceUnitStr. The other rows use the set
                // point's temperature unit.
                npoiValues.Add(new NPOIValue(sheetName, rowNo_UnitTempString + 1, colNo_UnitTemp, setpoint.MaxDifferenceUnitStr));
                npoiValues.Add(new NPOIValue(sheetName, rowNo_UnitTempString + 2, colNo_UnitTemp, setpoint.MaxDifferenceUnitStr));
                npoiValues.Add(new NPOIValue(sheetName, rowNo_UnitTempString + 3, colNo_UnitTemp, setpoint.TemperatureSetPoint.Unit));
                npoiValues.Add(new NPOIValue(sheetName, rowNo_UnitTempString + 4, colNo_UnitTemp, setpoint.TemperatureSetPoint.Unit));
                npoiValues.Add(new NPOIValue(sheetName, rowNo_UnitTempString + 5, colNo_UnitTemp, setpoint.TemperatureSetPoint.Unit));
                npoiValues.Add(new NPOIValue(sheetName, rowNo_UnitTempString + 6, colNo_UnitTemp, setpoint.TemperatureSetPoint.Unit));

                //原始数据
                for (int j = 0; j < setpoint.RoundTripSetPointData.Count; j++)
                {
                    // Each round trip j gets its own block 85 rows tall. j = 0 starts at row 62
                    // and j = 1 at row 147. A point of another type stops the inner loop.
                    var pointdata = setpoint.RoundTripSetPointData[j] as GlassLiquidThermometerRoundTripSetPointData;
                    if (pointdata == null) break;
                    var rowNo_temp = 62 + 85 * j;
                    var colNo_temp = 5 + 8 * index;
                    //显示的温度单位
                    if (index == 0) npoiValues.Add(new NPOIValue(sheetName, rowNo_temp - 8, 7, pointdata.TemperatureSetPoint.Unit));
                    //试点温度
                    npoiValues.Add(new NPOIValue(sheetName, rowNo_temp - 6, colNo_temp, pointdata.CalibrationPoint.BindingSetPoint));
                    //升温
                    GetData_TestDataSinglePointInfo(npoiValues, pointdata.AscSetPointData, sheetName, rowNo_temp, colNo_temp);
                    //降温
                    GetData_TestDataSinglePointInfo(npoiValues, pointdata.DescSetPointData, sheetName, rowNo_temp, colNo_temp + 4);

                    //最大示值误差
                    rowNo_temp = rowNo_temp + 47;
                    // rowNo_temp is now block start + 47, the same base the helper uses for its
                    // reference rows. The offsets 14, 16 and 17 are the ones the helper skips, so
                    // these cells do not overwrite the ascending half. For j = 0 they land on rows
                    // 123, 125 and 126.
                    npoiValues.Add(new NPOIValue(sheetName, 14 + rowNo_temp, colNo_temp, pointdata.MaxReadingErrorStr));
                    npoiValues.Add(new NPOIValue(sheetName, 14 + rowNo_temp, colNo_temp + 2, pointdata.TemperatureSetPoint.Unit));
                    //迟滞误差容差
                    npoiValues.Add(new NPOIValue(sheetName, 16 + rowNo_temp, colNo_temp, pointdata.ToleranceOfHysteresisError.BindingString));
                    npoiValues.Add(new NPOIValue(sheetName, 16 + rowNo_temp, colNo_temp + 2, pointdata.TemperatureSetPoint.Unit));
                    //迟滞误差
                    npoiValues.Add(new NPOIValue(sheetName, 17 + rowNo_temp, colNo_temp, pointdata.HysteresisErrorStr));
                    npoiValues.Add(new NPOIValue(sheetName, 17 + rowNo_temp, colNo_temp + 2, pointdata.TemperatureSetPoint.Unit));

                }
            }

            if (index_UncertaintyMax != -1)
            {
                // The certificate-wide uncertainty comes from the set point with the largest
                // uncertainty: its value and unit go to row 8, columns 2 and 3.
                npoiValues.Add(new NPOIValue(sheetName, 8, 2, (testData.TestItemOfIndicator.SetPointDatas[index_UncertaintyMax].UncertaintyString)));
                npoiValues.Add(new NPOIValue(sheetName, 8, 3, (testData.TestItemOfIndicator.SetPointDatas[index_UncertaintyMax].Uncertainty.Uncertainty.Unit)));

                // The coverage factor of that same set point goes to row 9, column 2.
                npoiValues.Add(new NPOIValue(sheetName, 9, 2, (testData.TestItemOfIndicator.SetPointDatas[index_UncertaintyMax].Uncertainty.K)));
            }

            return npoiValues;

        }

        /// <summary>
        /// Adds the cells for one direction (ascending or descending) of a set point to data and
        /// returns the same list. The caller ignores the return value and relies on the entries
        /// added in place. Input of another type adds nothing.
        /// </summary>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int startRow, int startColumn)
        {
            var setPoint = sPBase as GlassLiquidThermometerSetPointData;
            if (setPoint == null) return data;
            // Rows start+1 through start+20 lie between this unit cell and the UUT average, and
            // the UUT readings fill them in order.
            data.Add(new NPOIValue(sheetName, startRow, startColumn, setPoint.TemperatureSetPoint.Unit));
            for (var i = 0; i < setPoint.UUTData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn, setPoint.UUTData[i].BindingString));
            }
            // The UUT average goes at offset 21. The reference section starts with its unit at
            // offset 24.
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, setPoint.UUTAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, setPoint.TemperatureSetPoint.Unit));
            for (var i = 0; i < setPoint.RefData.Count; i++)
            {
                // Reference readings fill upward from offset 25 toward the reference average at
                // offset 45, giving the same 20 rows as the UUT readings.
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn, setPoint.RefData[i].BindingString));
            }
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, setPoint.RefAverageString));
            // Moves to the reference and correction section 47 rows below the start. For a block
            // starting at 62, it begins at row 109.
            startRow = startRow + 47;
            // When Reference is null, the device name and the other reference fields below are
            // written as null.
            data.Add(new NPOIValue(sheetName, startRow, startColumn, (setPoint.Reference)?.DeviceName));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, setPoint.NominalRefEValueString));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn + 2, setPoint.NominalRefEValueUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, setPoint.RefDCValueString));
            // The coefficient unit is left empty when no nominal value exists. Otherwise it reads
            // as the value unit over the temperature unit, for example "x/y".
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn + 2, string.IsNullOrEmpty(setPoint.NominalRefEValueString) ? string.Empty : string.Format("{0}/{1}", setPoint.NominalRefEValueUnitString, setPoint.TemperatureSetPoint.Unit)));
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, (setPoint.Reference)?.TempSensorGraduation));
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, (setPoint.Reference)?.TempGrade));
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, (setPoint.Reference)?.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, (setPoint.Reference)?.CertNo));
            data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, (setPoint.Reference)?.DueDate));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, setPoint.RevealedColumnTemperatureString));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn + 2, setPoint.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, setPoint.RevealedColumnMapTemperatureString));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 2, setPoint.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, setPoint.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 2, setPoint.TemperatureSetPoint.Unit));
            // Deviation, correction and unit share offset 11 in three adjacent columns.
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn, setPoint.RealTemperatureDeviationString));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 1, (setPoint.RealTemperatureCorrectionValueString)));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 2, setPoint.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn, setPoint.ToleranceValue.BindingString));
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn + 2, setPoint.TemperatureSetPoint.Unit));
            // Offsets 14, 16 and 17 are left empty here because the caller fills them at this
            // column for the ascending half.
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn, setPoint.Delta_tString));
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn + 2, setPoint.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 15, startColumn, setPoint.Corrected_tString));
            data.Add(new NPOIValue(sheetName, startRow + 15, startColumn + 2, setPoint.TemperatureSetPoint.Unit));
            // A TemperatureGauge reference takes RefCorrectionValue. Every other reference type
            // takes ERefCorrectionValue.
            data.Add(new NPOIValue(sheetName, startRow + 18, startColumn, setPoint.ReferenceType == TSetPointReferenceType.TemperatureGauge ? setPoint.RefCorrectionValue : setPoint.ERefCorrectionValue));
            data.Add(new NPOIValue(sheetName, startRow + 18, startColumn + 2, setPoint.RefDataUnitString));
            // Start time, finish time and elapsed time share the last row. Missing values are
            // written as null.
            data.Add(new NPOIValue(sheetName, startRow + 19, startColumn, (setPoint.StartTestDate)?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 19, startColumn + 1, (setPoint.FinishTestDate)?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 19, startColumn + 2, (setPoint.TestElapsedTime)?.ToString()));
            return data;
        }
        #endregion


        #region CoverSheet

        /// <summary>
        /// 获取结论描述
        /// </summary>
        /// <returns></returns>
        protected override string GetConclusionDescription()
        {
            // Uses the configured conclusion text when the settings hold one. The result-based
            // fallback below applies only when that text is null or empty.
            var str = GetCalItemSettingTxt(Certificate.CertResult, "Conclusion", false);
            if (string.IsNullOrEmpty(str))
            {
                if (Certificate.CertResult == CalibrationRecordTestItemStatus.Pass)
                {
                    // For Pass, the fallback joins the localized qualified string with the fixed
                    // suffix.
                    var firstStr = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_QUALIFIED_S");
                    var lastStr = "#RID16#";
                    str = $"{firstStr}{lastStr}";
                }
                else if (Certificate.CertResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    // UnPass gets the unqualified string with the same suffix. Any other result
                    // returns str unchanged, which is null or empty.
                    var firstStr = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNQUALIFIED_S");
                    var lastStr = "#RID16#";
                    str = $"{firstStr}{lastStr}";
                }
            }
            return str;
        }

        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            // The cover result is built for the as-left or as-found data, whichever isAsLeft
            // selects. Cover rows are added only when that data is JJG130_2011_TestData.
            var npoiValues = base.GetCoverResultInfo(isAsLeft);
            var testData = GetTestData(isAsLeft) as JJG130_2011_TestData;

            if (testData != null)
            {
                // The indication error row always comes first. The hysteresis and repeatability
                // rows follow in that order.
                npoiValues.AddRange(GetCoverParamResult(CoverResultItem.INDICATOR_ERROR, GetStrValue(testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr, testData), isAsLeft, null));
                // The hysteresis row exists only for round-trip tests. Without it, repeatability
                // follows indication error directly.
                if (testData.IsRoundTrip)
                {
                    npoiValues.AddRange(GetCoverParamResult(CoverResultItem.HYSTERESIS_ERROR, GetStrValue(testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr, testData), isAsLeft, null));
                }
                npoiValues.AddRange(GetCoverParamResult(CoverResultItem.REPEATABILITY_ERROR, GetStrValue(testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr, testData), isAsLeft, null));
            }
            return npoiValues;
        }

        /// <summary>
        /// Adds the temperature unit to an error string for cover display, for example "0.2" plus
        /// the unit text.
        /// </summary>
        private string GetStrValue(string value, JJG130_2011_TestData testData)
        {
            // An empty or null value becomes "" and never gets a unit.
            if (string.IsNullOrEmpty(value)) return "";
            // Only the first set point supplies the unit. If the list is empty or its first entry
            // is of another type, the value is returned without a unit.
            var setPoint = testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault() as GlassLiquidThermometerSetPointDataFinalResult;

            if (setPoint != null)
            {
                return value + setPoint.TemperatureSetPoint.Unit.ToString();
            }

            return value;
        }
        #endregion
        #endregion

    }
}
