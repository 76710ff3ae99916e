/*
 * Builds the cell values that fill a temperature transmitter calibration certificate spreadsheet,
 * each one an NPOIValue that pairs a sheet name, row, column and value. Most overrides first take
 * the entries from the base method, then cast CalRecord.UUTInfo or the test data to the
 * transmitter-specific types and append their cells; when a cast fails, they return only what they
 * already hold. GetData_TestDataInfo gives each set point an 8-column block and calls
 * GetData_TestDataSinglePointInfo twice per round trip, once for the ascending reading and once
 * for the descending one. Some set point values are calculated on demand during export. The cover
 * result adds indicator and repeatability errors, plus hysteresis error only for round-trip tests,
 * each with a unit suffix.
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
    /// <summary>
    /// 温度变送器的证书导出类
    /// </summary>
    public class JJF1183_2007_ExportData : TemperatureExportDataBase, ITelveria
    {
        /// <summary>
        /// 获取被校对象数据
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            // Keeps the base entries and adds transmitter fields in column 3 of the info sheet, on
            // every second row from 13 to 31. If UUTInfo is not a TemperatureTransmitterInfo, only
            // the base entries are returned.
            List<NPOIValue> data = base.GetInfo_UUTInfo_UUTIndexInfo();
            var uut = CalRecord.UUTInfo as TemperatureTransmitterInfo;
            if (uut != null)
            {
                data.Add(new NPOIValue(InfoSheetName, 13, 3, uut.SubUUTType));
                data.Add(new NPOIValue(InfoSheetName, 15, 3, uut.OutputSignal));
                // With ?. a null OutputSignal leaves the URV, LRV and Unit cells null instead of
                // throwing; rows 17, 19 and 21 are affected.
                data.Add(new NPOIValue(InfoSheetName, 17, 3, uut.OutputSignal?.URV));
                data.Add(new NPOIValue(InfoSheetName, 19, 3, uut.OutputSignal?.LRV));
                data.Add(new NPOIValue(InfoSheetName, 21, 3, uut.OutputSignal?.Unit));
                data.Add(new NPOIValue(InfoSheetName, 23, 3, uut.Accuracy));
                data.Add(new NPOIValue(InfoSheetName, 25, 3, uut.TransmitterSensorType));
                data.Add(new NPOIValue(InfoSheetName, 27, 3, uut.TransmitterSensorLevel));
                data.Add(new NPOIValue(InfoSheetName, 29, 3, uut.TransferFunction));
                // Row 31 always gets the literal "24V", whatever the record holds. The result and
                // test item sheets write the same literal.
                data.Add(new NPOIValue(InfoSheetName, 31, 3, "24V"));
            }
            return data;
        }

        /// <summary>
        /// 获取校前校后配置信息
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            // Starts from an empty list rather than the base result, so base config entries are
            // not part of this sheet's output. Values go into column 15, on every second row from
            // 3 (with row 5 skipped) to 15.
            List<NPOIValue> data = new List<NPOIValue>();
            var testData = TestData as JJF1183_2007_TestData;
            if (testData != null)
            {
                data.Add(new NPOIValue(InfoSheetName, 3, 15, testData.SetPointUnitString));//显示单位
                data.Add(new NPOIValue(InfoSheetName, 7, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Cycles));//循环
                // Profile is cast with as and dereferenced at once. It must be a
                // TemperatureCalibrationProfile, or the export throws a NullReferenceException
                // here.
                data.Add(new NPOIValue(InfoSheetName, 9, 15, (testData.Profile as TemperatureCalibrationProfile).PointDivisionMethod.ToString()));// 分度法
                data.Add(new NPOIValue(InfoSheetName, 11, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Groups));//输出形式
                data.Add(new NPOIValue(InfoSheetName, 13, 15, testData.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups));//循环组数
                // Writes the full count of set points. The row-per-point loops below stop at the
                // first entry of another type, so they can write fewer rows than this number.
                data.Add(new NPOIValue(InfoSheetName, 15, 15, testData.TestItemOfIndicator.SetPointDatas.Count));//校准点数
            }
            return data;
        }

        /// <summary>
        /// 获取证书结论信息
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> data = base.GetInfo_CalibrationResultInfo();
            var testData = TestData as JJF1183_2007_TestData;
            if (testData != null)
            {
                // First block of the conclusion area: rows 5 to 10 in column 39 (35 + 4) get each
                // item's setting text, and column 40 gets its note. The item order is appearance,
                // reading error, hysteresis, data difference, insulation resistance and insulation
                // strength.
                int row = 5;
                int column = 35 + 4;
                data.Add(new NPOIValue(InfoSheetName, row, column, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheck)));
                data.Add(new NPOIValue(InfoSheetName, row + 1, column, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));
                data.Add(new NPOIValue(InfoSheetName, row + 2, column, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError)));
                data.Add(new NPOIValue(InfoSheetName, row + 3, column, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference)));
                data.Add(new NPOIValue(InfoSheetName, row + 4, column, GetCalItemSettingTxt(testData.TestItemOfInsulationResistance)));
                data.Add(new NPOIValue(InfoSheetName, row + 5, column, GetCalItemSettingTxt(testData.TestItemOfInsulationStrength)));

                // Notes are read straight from each test item, so every one of these items must be
                // non-null on the test data.
                data.Add(new NPOIValue(InfoSheetName, row, column + 1, testData.TestItemOfAppearanceCheck.Note));
                data.Add(new NPOIValue(InfoSheetName, row + 1, column + 1, testData.TestItemOfIndicator.TestItemOfReadingError.Note));
                data.Add(new NPOIValue(InfoSheetName, row + 2, column + 1, testData.TestItemOfIndicator.TestItemOfHysteresisError.Note));
                data.Add(new NPOIValue(InfoSheetName, row + 3, column + 1, testData.TestItemOfIndicator.TestItemOfDataDifference.Note));
                data.Add(new NPOIValue(InfoSheetName, row + 4, column + 1, testData.TestItemOfInsulationResistance.Note));
                data.Add(new NPOIValue(InfoSheetName, row + 5, column + 1, testData.TestItemOfInsulationStrength.Note));

                // Second block, rows 22 to 30 in column 39. Rows 22/23 hold reading error and its
                // allowed value, 24/25 hysteresis, 26/27 data difference, 28 insulation
                // resistance, 29 the fixed "24V" and 30 the temperature rise and fall description.
                row = 22;
                column = 35 + 4;
                data.Add(new NPOIValue(InfoSheetName, row, column, testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                data.Add(new NPOIValue(InfoSheetName, row + 1, column, testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));//允许值

                data.Add(new NPOIValue(InfoSheetName, row + 2, column, testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                data.Add(new NPOIValue(InfoSheetName, row + 3, column, testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));//允许值 

                data.Add(new NPOIValue(InfoSheetName, row + 4, column, testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                data.Add(new NPOIValue(InfoSheetName, row + 5, column, testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));//允许值

                // A NaN resistance is written as an empty string, so the cell stays blank instead
                // of showing "NaN".
                data.Add(new NPOIValue(InfoSheetName, row + 6, column, double.IsNaN(testData.TestItemOfInsulationResistance.Value) ? "" : testData.TestItemOfInsulationResistance.Value.ToString()));
                data.Add(new NPOIValue(InfoSheetName, row + 7, column, "24V"));
                data.Add(new NPOIValue(InfoSheetName, row + 8, column, testData.DescriptionOfTemperatureTiseAndFall));
            }
            return data;
        }

        /// <summary>
        /// 获取起止点数据
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            // Writes one row per set point from row 3, in columns 43 to 47: set point, nominal UUT
            // value, average, maximum reading error and its _t value. Point i goes to row 3 + i,
            // so the fourth point lands on row 6.
            List<NPOIValue> data = base.GetInfo_CalibrationResultData();
            var testData = TestData as JJF1183_2007_TestData;
            if (testData == null) return data;
            int row = 3;
            int startCol = 43;
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)//首尾校准点
            {
                TemperatureTransmitterSetPointDataFinalResult item = testData.TestItemOfIndicator.SetPointDatas[i] as TemperatureTransmitterSetPointDataFinalResult;//校准点
                // break, not continue: the first set point that is not a
                // TemperatureTransmitterSetPointDataFinalResult ends the table, and later points
                // are skipped even if they have the right type.
                if (item == null)
                {
                    break;
                }
                data.Add(new NPOIValue(InfoSheetName, row + i, startCol, item.CalibrationPoint.BindingSetPoint));
                // Shows the nominal UUT value of the ascending reading of the first round trip
                // only. When that reading is missing, the cell gets no value.
                data.Add(new NPOIValue(InfoSheetName, row + i, startCol + 1, ((item.RoundTripSetPointData.FirstOrDefault() as TemperatureTransmitterRoundTripSetPointData)?.AscSetPointData as TemperatureTransmitterSetPointData)?.NominalUUTValueString));
                // Average and error strings come pre-formatted from the set point result, so no
                // rounding or unit handling happens here.
                data.Add(new NPOIValue(InfoSheetName, row + i, startCol + 2, item.AverageString));
                data.Add(new NPOIValue(InfoSheetName, row + i, startCol + 3, item.MaxReadingErrorStr));
                data.Add(new NPOIValue(InfoSheetName, row + i, startCol + 4, item.MaxReadingErrorStr_t));
            }
            return data;
        }
        /// <summary>
        /// 获取测试项目结论信息
        /// </summary>
        /// <param name="testDataBase"></param>
        /// <param name="sheetName"></param>
        /// <returns></returns>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            // On a test item sheet, column 6 gets setting texts in rows 2 to 6 and column 2 gets
            // values in rows 2 to 9. The two columns do not overlap.
            List<NPOIValue> data = base.GetData_TestItemInfo(testDataBase, sheetName);
            var testData = testDataBase as JJF1183_2007_TestData;
            if (testData != null)
            {
                int row = 2;
                int column = 6;
                data.Add(new NPOIValue(sheetName, row, column, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheck)));
                data.Add(new NPOIValue(sheetName, row + 1, column, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));
                data.Add(new NPOIValue(sheetName, row + 2, column, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError)));
                data.Add(new NPOIValue(sheetName, row + 3, column, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference)));
                // Row 6 takes insulation strength. Insulation resistance has no setting text on
                // this sheet, but its value is written at row 8, column 2.
                data.Add(new NPOIValue(sheetName, row + 4, column, GetCalItemSettingTxt(testData.TestItemOfInsulationStrength)));

                column = 2;
                data.Add(new NPOIValue(sheetName, row, column, testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                data.Add(new NPOIValue(sheetName, row + 1, column, testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));//允许值

                data.Add(new NPOIValue(sheetName, row + 2, column, testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                data.Add(new NPOIValue(sheetName, row + 3, column, testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));//允许值 

                data.Add(new NPOIValue(sheetName, row + 4, column, testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                data.Add(new NPOIValue(sheetName, row + 5, column, testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));//允许值

                // Same NaN-to-blank rule as the certificate result block. Row 9 then gets the
                // fixed "24V".
                data.Add(new NPOIValue(sheetName, row + 6, column, double.IsNaN(testData.TestItemOfInsulationResistance.Value) ? "" : testData.TestItemOfInsulationResistance.Value.ToString()));
                data.Add(new NPOIValue(sheetName, row + 7, column, "24V"));
            }
            return data;
        }

        /// <summary>
        /// 获取校准值 
        /// </summary>
        /// <param name="testDataBase"></param>
        /// <param name="sheetName"></param>
        /// <returns></returns>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            // uut is later dereferenced as uut.OutputSignal.Unit without a null check. Once any
            // set point is written, UUTInfo must be a TemperatureTransmitterInfo with a non-null
            // OutputSignal.
            TemperatureTransmitterInfo uut = CalRecord.UUTInfo as TemperatureTransmitterInfo;
            List<NPOIValue> data = base.GetData_TestDataInfo(testDataBase, sheetName);
            var testData = testDataBase as JJF1183_2007_TestData;
            if (testData == null) return data;
            // Holds the index of the set point with the largest expanded uncertainty value. -1
            // means no set point written so far had an uncertainty.
            int uncertaintyIndex = -1;
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)//首尾校准点
            {
                TemperatureTransmitterSetPointDataFinalResult sp = testData.TestItemOfIndicator.SetPointDatas[i] as TemperatureTransmitterSetPointDataFinalResult;//校准点
                if (sp == null)
                {
                    break;
                }
                // Each set point owns an 8-column block starting at column 5: i = 0 gives column
                // 5, i = 1 gives 13, i = 2 gives 21. The summary uses rows 28 (set point), 31 to
                // 37 (average, tolerances and errors), 38 to 40 (uncertainty, k, formatted text),
                // 41 (standard error _t), 42 (conclusion) and 43 (nominal value).
                int row = 31;
                int column = 5 + 8 * i;
                //单位
                if (i == 0) data.Add(new NPOIValue(sheetName, row - 5, 7, sp.TemperatureSetPoint.Unit));
                // The unit cell at row 26, column 7 is written just once, for the first point,
                // because that column is outside every set point's block.
                data.Add(new NPOIValue(sheetName, row - 3, column, sp.CalibrationPoint.BindingSetPoint));
                data.Add(new NPOIValue(sheetName, row, column, sp.AverageString));
                data.Add(new NPOIValue(sheetName, row + 1, column, sp.ToleranceOfDifference.BindingString));
                data.Add(new NPOIValue(sheetName, row + 2, column, sp.DifferenceString));
                data.Add(new NPOIValue(sheetName, row + 3, column, sp.ToleranceOfMaxReadingError.BindingString));
                data.Add(new NPOIValue(sheetName, row + 4, column, sp.MaxReadingErrorStr));
                data.Add(new NPOIValue(sheetName, row + 5, column, sp.ToleranceOfHysteresisError.BindingString));
                data.Add(new NPOIValue(sheetName, row + 6, column, sp.HysteresisErrorStr));
                data.Add(new NPOIValue(sheetName, row + 10, column,sp.StandardErrorStr_t));
                // The nominal value is computed on demand: when the string is empty,
                // CalculateNominalValue runs on the set point itself, which changes the record
                // object during export.
                if (string.IsNullOrEmpty(sp.NominalValueString)) sp.CalculateNominalValue();
                data.Add(new NPOIValue(sheetName, row+12, column, sp.NominalValueString));
                // A Passed value of null counts as not passed, so a point that was never evaluated
                // shows the UnPass conclusion text.
                var status = (sp.Passed.HasValue && sp.Passed.Value) ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                data.Add(new NPOIValue(sheetName, row+11, column, GetCalItemSettingTxt(status, "Conclusion", true)));
                //不确定度
                if (sp.Uncertainty != null)
                {
                    data.Add(new NPOIValue(sheetName, row + 7, column, sp.UncertaintyString));
                    data.Add(new NPOIValue(sheetName, row + 7, column + 1, sp.Uncertainty.Uncertainty.Unit));
                    data.Add(new NPOIValue(sheetName, row + 8, column, sp.Uncertainty.K));
                    data.Add(new NPOIValue(sheetName, row + 9, column, "U=" + sp.UncertaintyString + sp.Uncertainty.Uncertainty.Unit.ToString() + " , k=" + sp.Uncertainty.K.ToString()));
                    // The first point that has an uncertainty sets the index, and a later point
                    // replaces it only when its value is strictly larger. For values 0.2, 0.5 and
                    // 0.5 the index ends at 1, so ties keep the earlier point.
                    if (uncertaintyIndex == -1)
                    {
                        uncertaintyIndex = i;
                    }
                    else if (testData.TestItemOfIndicator.SetPointDatas[uncertaintyIndex].Uncertainty.Uncertainty.Value < sp.Uncertainty.Uncertainty.Value)
                    {
                        uncertaintyIndex = i;
                    }
                }
                #region 重复性
                // Moves one column right to the unit column beside each summary value; for i = 0
                // that is column 6. Rows 32 and 33 get MaxDifferenceUnitStr, and the other value
                // rows get the output signal unit.
                column++;
                data.Add(new NPOIValue(sheetName, row, column, uut.OutputSignal.Unit));
                data.Add(new NPOIValue(sheetName, row + 1, column, sp.MaxDifferenceUnitStr));
                data.Add(new NPOIValue(sheetName, row + 2, column,sp.MaxDifferenceUnitStr));
                data.Add(new NPOIValue(sheetName, row + 3, column, uut.OutputSignal.Unit));
                data.Add(new NPOIValue(sheetName, row + 4, column, uut.OutputSignal.Unit));
                data.Add(new NPOIValue(sheetName, row + 5, column, uut.OutputSignal.Unit));
                data.Add(new NPOIValue(sheetName, row + 6, column, uut.OutputSignal.Unit));
                data.Add(new NPOIValue(sheetName, row + 10, column, uut.OutputSignal.Unit));
                data.Add(new NPOIValue(sheetName, row + 12, column,uut.OutputSignal.Unit));
                // Round-trip detail blocks: trip j starts at row 62 + 85 * j, so trip 0 is at 62,
                // trip 1 at 147 and trip 2 at 232. In each, the ascending reading fills columns
                // column to column + 3 and the descending reading column + 4 to column + 7, which
                // fills the 8-column stride exactly.
                int rt = 62;//回程数据
                for (int j = 0; j < sp.RoundTripSetPointData.Count; j++)
                {
                    TemperatureTransmitterRoundTripSetPointData rtdata = sp.RoundTripSetPointData[j] as TemperatureTransmitterRoundTripSetPointData;//校准点
                    // As in the outer loop, the first round trip that is not a
                    // TemperatureTransmitterRoundTripSetPointData stops the trips for this set
                    // point.
                    if (rtdata == null)
                    {
                        break;
                    }
                    row = rt + 85 * j;
                    column = 5 + 8 * i;//从e列开始
                    // Column 7 gets the unit label once per trip, from the first set point only,
                    // two rows above the set point value.
                    if (i == 0) data.Add(new NPOIValue(sheetName, row - 8, 7, rtdata.TemperatureSetPoint.Unit));
                    data.Add(new NPOIValue(sheetName, row - 6, column, rtdata.CalibrationPoint.BindingSetPoint));
                    // The returned list is ignored, because the helper appends to the same data
                    // list passed in.
                    GetData_TestDataSinglePointInfo(data, rtdata.AscSetPointData, sheetName, row, column);
                    GetData_TestDataSinglePointInfo(data, rtdata.DescSetPointData, sheetName, row, column + 4);
                    // Adds the same 48-row offset the helper uses for its lower section. Offsets
                    // 12 to 14 and 19 to 21 of that section are the rows the helper leaves empty,
                    // so these trip summaries fill those gaps. For trip 0 they land on rows 122 to
                    // 124 and 129 to 131.
                    row = row + 48;
                    data.Add(new NPOIValue(sheetName, 12 + row, column, rtdata.MaxReadingErrorStr));
                    data.Add(new NPOIValue(sheetName, 12 + row, column + 2, uut.OutputSignal.Unit));
                    data.Add(new NPOIValue(sheetName, 13 + row, column, rtdata.ToleranceOfHysteresisError.BindingString));
                    data.Add(new NPOIValue(sheetName, 13 + row, column + 2, uut.OutputSignal.Unit));
                    data.Add(new NPOIValue(sheetName, 14 + row, column, rtdata.HysteresisErrorStr));
                    data.Add(new NPOIValue(sheetName, 14 + row, column + 2, uut.OutputSignal.Unit));

                    // The _t values are paired with the temperature set point unit, while the rows
                    // above use the output signal unit.
                    data.Add(new NPOIValue(sheetName, 19 + row, column,rtdata.MaxReadingErrorStr_t));
                    data.Add(new NPOIValue(sheetName, 19 + row, column + 2, rtdata.TemperatureSetPoint.Unit));
                    data.Add(new NPOIValue(sheetName, 20 + row, column, rtdata.ToleranceOfHysteresisError_t.BindingString));
                    data.Add(new NPOIValue(sheetName, 20 + row, column + 2, rtdata.TemperatureSetPoint.Unit));
                    data.Add(new NPOIValue(sheetName, 21 + row, column, rtdata.HysteresisErrorStr_t));
                    data.Add(new NPOIValue(sheetName, 21 + row, column + 2, rtdata.TemperatureSetPoint.Unit));
                }
                #endregion
            }
            // After all points are written, the largest uncertainty, its unit and k are copied to
            // rows 11 and 12, columns 2 and 3, near the top of the sheet.
            if (uncertaintyIndex != -1)
            {
                data.Add(new NPOIValue(sheetName, 11, 2, testData.TestItemOfIndicator.SetPointDatas[uncertaintyIndex].UncertaintyString));
                data.Add(new NPOIValue(sheetName, 11, 3, testData.TestItemOfIndicator.SetPointDatas[uncertaintyIndex].Uncertainty.Uncertainty.Unit));
                data.Add(new NPOIValue(sheetName, 12, 2, testData.TestItemOfIndicator.SetPointDatas[uncertaintyIndex].Uncertainty.K));
            }
            return data;
        }

        /// <summary>
        /// 校印数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="sPBase"></param>
        /// <param name="sheetName"></param>
        /// <param name="startRow"></param>
        /// <param name="startColumn"></param>
        /// <returns></returns>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int startRow, int startColumn)
        {
            // Writes one reading into a block that runs from startRow to startRow + 73 and from
            // startColumn to startColumn + 3. The upper section holds UUT readings, the middle
            // section standard readings, and the lower section (48 rows down) reference device
            // data and derived values.
            TemperatureTransmitterInfo uut = CalRecord.UUTInfo as TemperatureTransmitterInfo;
            TemperatureTransmitterSetPointData sP = sPBase as TemperatureTransmitterSetPointData;
            // A null input or another type, such as a missing descending reading, adds nothing,
            // and the list comes back unchanged.
            if (sP == null) return data;
            #region 上
            //单位
            data.Add(new NPOIValue(sheetName, startRow, startColumn, ((sP.TestData as TemperatureTestData).DUTOutputSingalUnitString)));
            // Readings go one per row from startRow + 1. Up to 20 fit above the average row at
            // startRow + 21.
            for (int i = 0; i < sP.UUTData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn, sP.UUTData[i].BindingString));
            }
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, sP.UUTAverageString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 2, sP.TemperatureSetPoint.Unit));
            // UUTTemperatureData is computed on demand by Calculate. If it is still null
            // afterwards, the ?.Count comparison is false and the loop writes nothing.
            if (sP.UUTTemperatureData == null) sP.Calculate();
            for (int i = 0; i < sP.UUTTemperatureData?.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 2, sP.UUTTemperatureData[i].BindingString));
            }

            // The upper section ends at startRow + 21 with the averages in columns startColumn and
            // startColumn + 2.
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 2, sP.UUTTemperatureAverageString));
            #endregion

            #region 中
            //单位
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, sP.TemperatureSetPoint.Unit));
            //标准器值
            for (int i = 0; i < sP.RefTemperatureData.Count; i++)
            {
                // The middle section uses rows startRow + 25 to + 44 for readings and + 45 for
                // averages. Its columns hold standard temperature, standard output,
                // RefElectricityData and CoolEndRefTemperatureData.
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn, sP.RefTemperatureData[i].BindingString));
            }
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, sP.RefTemperatureAverageString));
            // The nominal UUT value sits just below the standard temperature average, in the first
            // column only.
            data.Add(new NPOIValue(sheetName, startRow + 46, startColumn,  sP.NominalUUTValueString));
            //标准输出 

            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 1, sP.RefDataUnitString));
            for (int i = 0; i < sP.RefData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 1, sP.RefData[i].BindingString));
            }
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 1, sP.RefAverageString));
            // Column startColumn + 2 uses RefDataUnitString as its header, the same unit as column
            // startColumn + 1.
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 2, sP.RefDataUnitString));
            for (int i = 0; i < sP.RefElectricityData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 2, sP.RefElectricityData[i].BindingString));
            }
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 2, sP.RefElectricityAverageString));

            //冷端温度
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 3, sP.TemperatureSetPoint.Unit));
            for (int i = 0; i < sP.CoolEndRefTemperatureData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 3, sP.CoolEndRefTemperatureData[i].BindingString));
            }
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 3, sP.CoolEndRefTemperatureString));
            #endregion

            #region 下

            // Matches the 48-row offset that GetData_TestDataInfo adds when it places round-trip
            // summaries in this section.
            startRow = startRow + 48;
            //使用设备
            data.Add(new NPOIValue(sheetName, startRow, startColumn, sP.Reference?.DeviceName));
            //mV值 
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, sP.NominalRefEValueString));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn + 2, sP.NominalRefEValueUnitString));

            //dc值
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, sP.RefDCValueString));
            // The ratio unit is written only when the nominal E value string is non-empty. For
            // example, the units "mV" and "℃" give "mV/℃".
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn + 2, string.IsNullOrEmpty(sP.NominalRefEValueString) ? string.Empty : string.Format("{0}/{1}", sP.NominalRefEValueUnitString, sP.TemperatureSetPoint.Unit)));
            //分辨率
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, sP.Reference?.TempSensorGraduation));
            //精度
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, sP.Reference?.TempGrade));
            //编号
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, sP.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, sP.Reference?.CertNo));
            // Each Reference?. access leaves its cell null when the reading has no reference
            // device.
            data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, sP.Reference?.DueDate));
            //实际温度
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, sP.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn + 2, sP.TemperatureSetPoint.Unit));
            //温度偏差
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, sP.RealTemperatureDeviationString));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 1, sP.RealTemperatureCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 2, sP.TemperatureSetPoint.Unit));
            //示值误差
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, sP.ToleranceValue.BindingString));
            // Uses uut.OutputSignal without a null check, so the transmitter info precondition
            // from GetData_TestDataInfo holds here too.
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 2, uut.OutputSignal.Unit));
            //回差
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn, sP.DeltaString));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 2, uut.OutputSignal.Unit));

            data.Add(new NPOIValue(sheetName, startRow + 15, startColumn, sP.StandardDeviationString));//标准差及单位
            // Standard deviation and standard error both use the output signal unit, at offsets 15
            // and 16.
            data.Add(new NPOIValue(sheetName, startRow + 15, startColumn + 2, uut.OutputSignal.Unit));

            data.Add(new NPOIValue(sheetName, startRow + 16, startColumn, sP.StandardErrorString));//扩展标准差及单位
            data.Add(new NPOIValue(sheetName, startRow + 16, startColumn + 2, uut.OutputSignal.Unit));


            //hk
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn, sP.ToleranceValue_t.BindingString));
            // The _t tolerance and delta at offsets 17 and 18 use the temperature set point unit
            // instead.
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 2, sP.TemperatureSetPoint.Unit));
            //hk200
            data.Add(new NPOIValue(sheetName, startRow + 18, startColumn, sP.Delta_tString));
            data.Add(new NPOIValue(sheetName, startRow + 18, startColumn + 2, sP.TemperatureSetPoint.Unit));

            //总修正值
            data.Add(new NPOIValue(sheetName, startRow + 22, startColumn, sP.RefCorrectionValue));
            data.Add(new NPOIValue(sheetName, startRow + 22, startColumn + 2, sP.RefDataUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 23, startColumn, sP.EUUTCorrectionValue));
            // TestData is cast with as and dereferenced directly, so it must be a
            // TemperatureTestData. The same cast appears at the top of the method and at offset
            // 25.
            data.Add(new NPOIValue(sheetName, startRow + 23, startColumn + 2, (sP.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            //开始时间
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, sP.StartTestDate?.ToString()));
            //结束时间
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 1, sP.FinishTestDate?.ToString()));
            //耗时
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 2, sP.TestElapsedTime?.ToString()));
            //有效次数
            data.Add(new NPOIValue(sheetName, startRow + 25, startColumn, sP.UUTCorrectedValueString));
            data.Add(new NPOIValue(sheetName, startRow + 25, startColumn + 2, (sP.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            #endregion

            // Returns the same list it received, now with this reading's cells appended.
            return data;
        }

        /// <summary>
        /// 获取结论字符描述
        /// </summary>
        /// <returns></returns>
        protected override string GetConclusionDescription()
        {
            // Uses the configured conclusion text first. Only when that is empty does it build a
            // localized qualified or unqualified text followed by the "#RID24#" token. For any
            // other result, cd is returned as it came back.
            string cd = GetCalItemSettingTxt(Certificate.CertResult, "Conclusion", false);
            if (string.IsNullOrEmpty(cd))
            {
                if (Certificate.CertResult == CalibrationRecordTestItemStatus.Pass)
                {
                    string s1 = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_QUALIFIED_S");
                    string s2 = "#RID24#";
                    // Both branches append the same token after the localized text.
                    cd = $"{s1}{s2}";
                }
                else if (Certificate.CertResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    string s1 = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNQUALIFIED_S");
                    string s2 = "#RID24#";
                    cd = $"{s1}{s2}";
                }
            }
            return cd;
        }

        /// <summary>
        /// 获取证书数据
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            // isAsLeft selects which test data is read. Hysteresis error is added only for
            // round-trip tests, while indicator and repeatability errors are always added when the
            // cast succeeds.
            List<NPOIValue> data = base.GetCoverResultInfo(isAsLeft);
            var testData = GetTestData(isAsLeft) as JJF1183_2007_TestData;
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
        /// Adds the DUT output unit to a non-empty error string; for example "0.05" becomes "0.05"
        /// followed by DUTOutputSingalUnitString. An empty or null value gives "".
        /// </summary>
        private string GetStrValue(string value, JJF1183_2007_TestData testData)
        {
            if (string.IsNullOrEmpty(value)) return "";
            // FirstOrDefault returns null on an empty list or when the first point has another
            // type, and then the value is returned without a unit.
            var enu = testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault() as TemperatureTransmitterSetPointDataFinalResult;
            if (enu != null)
            {
                return value + testData.DUTOutputSingalUnitString;
            }
            return value;
        }
       
    }
}
