/*
 * Builds the spreadsheet cell values (sheet name, row, column, value) for a thermistor thermometer
 * calibration record and hands them to the export machinery of TemperatureExportDataBase. Most
 * overrides first take the base list of shared cells. When the record's test data or UUT info is
 * of the thermistor type, they append cells at fixed positions of the template.
 * GetData_TestDataInfo walks each set point and its round-trip groups, and calls
 * GetData_TestDataSinglePointInfo for the ascending and descending readings. The GroupBinding
 * field links the two: the loop sets it before each helper call, and the helper copies it into a
 * delimited calculation string. The remaining methods produce the conclusion text and the
 * cover-page result lines.
 */
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions.RTD;
using Cal2.SpreadSheet;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Export data for thermistor thermometers, layered on the temperature export base class.
    /// </summary>
    public class ThermistorThermometer_ExportData : TemperatureExportDataBase, ITelveria
    {
        /// <summary>
        /// Group label of the round-trip entry being exported. It starts empty, so a single-point
        /// export run outside the round-trip loop writes an empty group segment into the
        /// calculation string.
        /// </summary>
        private string _GroupBinding = "";
        public string GroupBinding
        {
            get { return _GroupBinding; }
            set { _GroupBinding = value; }
        }

        /// <summary>
        /// Adds the UUT sub-type, wire type, Tn, Rtn, accuracy and Bp in column 3 of the info
        /// sheet, on every second row from 13 to 23. UUT info of another type leaves the base list
        /// unchanged.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            var values = base.GetInfo_UUTInfo_UUTIndexInfo();

            ThermistorThermometerInfo uutInfo = CalRecord.UUTInfo as ThermistorThermometerInfo;
            if (uutInfo != null)
            {
                values.Add(new NPOIValue(InfoSheetName, 13, 3, uutInfo.SubUUTType));
                values.Add(new NPOIValue(InfoSheetName, 15, 3, uutInfo.WireType));
                values.Add(new NPOIValue(InfoSheetName, 17, 3, uutInfo.TechnicalIndicator.Tn.ToString()));
                values.Add(new NPOIValue(InfoSheetName, 19, 3, uutInfo.TechnicalIndicator.Rtn.ToString()));
                values.Add(new NPOIValue(InfoSheetName, 21, 3, uutInfo.Accuracy));
                values.Add(new NPOIValue(InfoSheetName, 23, 3, uutInfo.TechnicalIndicator.Bp.ToString()));
            }

            return values;
        }

        /// <summary>
        /// Unlike the other overrides, this one starts from a new list and does not call the base
        /// method, so only the cells below come from it. All of them go in column 15 of the info
        /// sheet, on every second row from 3 to 15.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            var values = new List<NPOIValue>();

            // As in the other overrides, test data of another type yields an empty list.
            ThermistorThermometerTestData testData = TestData as ThermistorThermometerTestData;
            if (testData == null) return values;
            values.Add(new NPOIValue(InfoSheetName, 3, 15, testData.SetPointUnitString));
            values.Add(new NPOIValue(InfoSheetName, 7, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Cycles));   //循环周期数
            // The point division method is read from the profile after treating it as a
            // TemperatureCalibrationProfile, and it is written as its ToString text.
            values.Add(new NPOIValue(InfoSheetName, 9, 15, (testData.Profile as Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationProfile).PointDivisionMethod.ToString()));
            values.Add(new NPOIValue(InfoSheetName, 11, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Groups));      //分组数量
            values.Add(new NPOIValue(InfoSheetName, 13, 15, testData.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups));      //分组数量
            // The number of set points is exported as the count of test range points, including
            // entries that later loops skip because they are not final results.
            values.Add(new NPOIValue(InfoSheetName, 15, 15, testData.TestItemOfIndicator.SetPointDatas.Count));   //测试量程点数
         
            return values;
        }

        /// <summary>
        /// Result summary for the info sheet, anchored at row 7, column 39. Verdict texts go on
        /// rows 7, 9 and 11, insulation on row 25 and the B-value insulation text on row 27. Notes
        /// go one column to the right, and error/tolerance pairs fill rows 13 to 23.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        { 
            var values = base.GetInfo_CalibrationResultInfo();
            ThermistorThermometerTestData testData = TestData as ThermistorThermometerTestData;

            if (testData != null)
            {
                int StartRow = 7;
                int StartColumn = 39;

                values.Add(new NPOIValue(InfoSheetName, StartRow, StartColumn, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));   //显示示值误差
                values.Add(new NPOIValue(InfoSheetName, StartRow + 2, StartColumn, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError)));   //迟滞误差
                values.Add(new NPOIValue(InfoSheetName, StartRow + 4, StartColumn, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference)));   //数据差异性

                // The insulation verdict is written only when the test data carries an insulation
                // item. Without it, row 25 is left to whatever the base list holds.
                if (testData.TestItemOfInsulationResistance != null)
                    values.Add(new NPOIValue(InfoSheetName, StartRow + 18, StartColumn, GetCalItemSettingTxt(testData.TestItemOfInsulationResistance)));     //绝缘

                var uutInfo = testData.UUTInfo as TemperatureUUTInfo;
                // This block applies only when the accuracy marks the record as a B-value
                // thermistor test. Row 27 then always gets a value: ">1GΩ" when there is no
                // insulation item or its value is above 1000, otherwise the value followed by its
                // unit. For example, 1500 gives ">1GΩ", while 800 gives "800" plus the unit text.
                if (uutInfo.Accuracy.IsThermistorTestBValue)
                {
                    if (testData.TestItemOfInsulationResistance != null)
                    {
                        if (testData.TestItemOfInsulationResistance.Value > 1000)
                        {
                            values.Add(new NPOIValue(InfoSheetName, StartRow + 20, StartColumn, ">1GΩ"));
                        }
                        else
                        {
                            values.Add(new NPOIValue(InfoSheetName, StartRow + 20, StartColumn, testData.TestItemOfInsulationResistance.Value.ToString() + testData.TestItemOfInsulationResistance.Unit));
                        }
                    }
                    else
                    {
                        values.Add(new NPOIValue(InfoSheetName, StartRow + 20, StartColumn, ">1GΩ"));
                    }
                }

                // Each note sits one column right of the verdict written for the same test item
                // above.
                values.Add(new NPOIValue(InfoSheetName, StartRow, StartColumn + 1, testData.TestItemOfIndicator.TestItemOfReadingError.Note));
                values.Add(new NPOIValue(InfoSheetName, StartRow + 2, StartColumn + 1, testData.TestItemOfIndicator.TestItemOfHysteresisError.Note));
                values.Add(new NPOIValue(InfoSheetName, StartRow + 4, StartColumn + 1, testData.TestItemOfIndicator.TestItemOfDataDifference.Note));

                // The row is rebased to 13 for the error strings and tolerances. The test items
                // follow in the same order as the verdicts: reading error, hysteresis, then data
                // difference, two rows apart.
                StartRow = 13;
                values.Add(new NPOIValue(InfoSheetName, StartRow, StartColumn, testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                values.Add(new NPOIValue(InfoSheetName, StartRow + 2, StartColumn, testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));

                values.Add(new NPOIValue(InfoSheetName, StartRow + 4, StartColumn, testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                values.Add(new NPOIValue(InfoSheetName, StartRow + 6, StartColumn, testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));

                values.Add(new NPOIValue(InfoSheetName, StartRow + 8, StartColumn, testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                values.Add(new NPOIValue(InfoSheetName, StartRow + 10, StartColumn, testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
            }
            return values;
        }

        /// <summary>
        /// Per-point results start at row 3: the set point goes in column 43 and its maximum
        /// reading error in column 44, with one row per set point. The fitted coefficients go in
        /// column 46 from the same row 3.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            var values = base.GetInfo_CalibrationResultData();

            //StartRow为第一个温度点那一行
            //StartColumn 为该列第一个温度点所在的列
            ThermistorThermometerTestData testData = TestData as ThermistorThermometerTestData;

            if (testData == null)
                return  values;

            int StartRow = 3;
            int StartColumn = 43;
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                ThermistorThermometerSetPointDataFinalResult data = testData.TestItemOfIndicator.SetPointDatas[i] as ThermistorThermometerSetPointDataFinalResult;
                // The loop stops at the first entry that is not a final result, so later entries
                // are not exported even if they are final results.
                if (data == null)
                {
                    break;
                }

                values.Add(new NPOIValue(InfoSheetName, StartRow + i, StartColumn, data.CalibrationPoint.BindingSetPoint));  //导入温度值
                values.Add(new NPOIValue(InfoSheetName, StartRow + i, StartColumn + 1, data.MaxReadingErrorStr));
            }


            // The coefficient column reuses StartRow 3, so coefficients line up with the first set
            // point rows rather than following them.
            StartColumn = 46;
            if (testData.Coefficient != null)
            {
                var coe = testData.Coefficient;
                if (coe.IsPolynomial)
                {
                    for (int i = 0; i < coe.Parameters.Count; i++)
                    {
                        // A zero is written as "0". Any other value uses .NET scientific format,
                        // so 0.00123 becomes "1.230000E-003".
                        string tmpCoe = (coe.Parameters[i].Value == 0) ? "0" : coe.Parameters[i].Value.ToString("E"); 
                        values.Add(new NPOIValue(InfoSheetName, StartRow + i, StartColumn, tmpCoe));
                    }
                }
                else
                {
                    // For a non-polynomial fit only Tn, Rn and Beta are written, on rows 3, 4 and
                    // 5.
                    values.Add(new NPOIValue(InfoSheetName, StartRow + 0, StartColumn, coe.Tn));
                    values.Add(new NPOIValue(InfoSheetName, StartRow + 1, StartColumn, coe.Rn));
                    if(!double.IsInfinity( coe.Beta)) // 避免“无穷大”导出错误
                        values.Add(new NPOIValue(InfoSheetName, StartRow + 2, StartColumn, coe.Beta));
                }
            }

            return values;
        }

        /// <summary>
        /// 添加“测试数据” sheet的数据
        /// </summary>
        /// <param name="testDataBase"></param>
        /// <param name="sheetName"></param>
        /// <returns></returns>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            // Part of the base list comes first. Then the error/tolerance pairs go in column 2 on
            // rows 2 to 7, and the verdicts for the same three items go in column 6 on rows 2 to
            // 4.
            var data = base.GetData_TestItemInfo(testDataBase, sheetName);

            ThermistorThermometerTestData testData = testDataBase as ThermistorThermometerTestData;
            if (testData != null)
            {
                int StartRow = 2;
                int StartColumn = 2;

                //下方 设置的允差界限

                data.Add(new NPOIValue(sheetName, StartRow, StartColumn, testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));       //误差
                data.Add(new NPOIValue(sheetName, StartRow + 1, StartColumn, testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));  //允差
                data.Add(new NPOIValue(sheetName, StartRow + 2, StartColumn, testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));       //误差
                data.Add(new NPOIValue(sheetName, StartRow + 3, StartColumn, testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString)); ///允差
                data.Add(new NPOIValue(sheetName, StartRow + 4, StartColumn, testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));       //误差
                data.Add(new NPOIValue(sheetName, StartRow + 5, StartColumn, testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString)); ///允差

                //上方 验证结果
                StartColumn = 6;

                data.Add(new NPOIValue(sheetName, StartRow, StartColumn, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));   //显示示值
                data.Add(new NPOIValue(sheetName, StartRow + 1, StartColumn, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError)));
                data.Add(new NPOIValue(sheetName, StartRow + 2, StartColumn, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference)));
                var uutInfo = testData.UUTInfo as TemperatureUUTInfo;
                // The B-value cells are filled only for a B-value thermistor test.
                if (uutInfo.Accuracy.IsThermistorTestBValue)
                {
                    // The coefficient is recalculated before it is read, so Beta and its deviation
                    // reflect the current test data rather than an earlier result.
                    testData.CalculateCoefficient(); 
                    StartColumn = 17;
                    // In column 17 the rows are: 2 for the accuracy, 3 for Beta, 4 for the B
                    // tolerance and 5 for the deviation. An infinite Beta leaves rows 3 and 5
                    // empty.
                    data.Add(new NPOIValue(sheetName, StartRow, StartColumn, uutInfo.Accuracy.BindingAccuracy));
                    if (testData.Coefficient != null)
                    {
                        var tmpUUT = testData.UUTInfo as ThermistorThermometerInfo;
                        if (!double.IsInfinity(testData.Coefficient.Beta))
                        {
                            data.Add(new NPOIValue(sheetName, StartRow + 1, StartColumn, testData.Coefficient.Beta.ToString("F2")));
                            // The deviation is the measured Beta minus the nominal Bp. For
                            // example, Beta 3962.4 and Bp 3950 give "12.40".
                            var devi = testData.Coefficient.Beta - tmpUUT.TechnicalIndicator.Bp.Value;
                            data.Add(new NPOIValue(sheetName, StartRow + 3, StartColumn, devi.ToString("F2")));
                        }
                        // The tolerance is a percentage of Bp, so BValueTolerance 1 with Bp 3950
                        // gives "±39.50". It is written even when Beta is infinite.
                        data.Add(new NPOIValue(sheetName, StartRow + 2, StartColumn, "±" + (tmpUUT.Accuracy.BValueTolerance * tmpUUT.TechnicalIndicator.Bp.Value / 100).ToString("F2")));
                    }
                }

            }

            return data;
        }

        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            // Each set point i gets its own column band starting at 5 + 8 × i, so the first starts
            // at column 5 and the second at column 13. The band's summary block uses rows 28 and
            // 31 to 41.
            var data = base.GetData_TestDataInfo(testDataBase, sheetName);

            ThermistorThermometerTestData testData = testDataBase as ThermistorThermometerTestData;
            if (testData == null)
                return data;

            // Index of the set point with the largest expanded uncertainty value, or -1 while none
            // has an uncertainty. It picks which uncertainty goes into the sheet header after the
            // loop.
            int lastIndex = -1;
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                ThermistorThermometerSetPointDataFinalResult dataFinal = testData.TestItemOfIndicator.SetPointDatas[i] as ThermistorThermometerSetPointDataFinalResult;
                if (dataFinal == null)
                {
                    break;
                }

                int startRow = 31;
                int startColumn = 5 + 8 * i;

                // The shared unit cell at row 26, column 7 is written once, from the first set
                // point.
                if (i == 0) data.Add(new NPOIValue(sheetName, startRow - 5, 7, dataFinal.TemperatureSetPoint.Unit)); //UUT-电阻值单位

                data.Add(new NPOIValue(sheetName, startRow - 3, startColumn, dataFinal.CalibrationPoint.BindingSetPoint));
                data.Add(new NPOIValue(sheetName, startRow + 0, startColumn, dataFinal.AverageString));            //均值
                data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, dataFinal.ToleranceOfDifference.BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, dataFinal.DifferenceString));
                data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, dataFinal.ToleranceOfMaxReadingError.BindingString));          //允差
                data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, dataFinal.MaxReadingErrorStr));          //示值误差
                data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, dataFinal.ToleranceOfHysteresisError.BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, dataFinal.HysteresisErrorStr));
                // A Passed value that is null is treated as not passed.
                var passed = dataFinal.Passed.HasValue && dataFinal.Passed.Value ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, GetCalItemSettingTxt(passed, "Conclusion", true)));

                if (dataFinal.Uncertainty != null)
                {
                    data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, dataFinal.UncertaintyString)); //扩展不确定度
                    data.Add(new NPOIValue(sheetName, startRow + 7, startColumn + 1, dataFinal.Uncertainty.Uncertainty.Unit)); //扩展不确定度单位
                    data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, dataFinal.Uncertainty.K));   //包含因子
                    data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, "U=" + dataFinal.UncertaintyString + dataFinal.Uncertainty.Uncertainty.Unit.ToString() + " , k=" + dataFinal.Uncertainty.K.ToString()));   //包含因子

                    // The strict comparison keeps the earlier index on a tie. For example,
                    // uncertainties 0.02, 0.05 and 0.05 leave lastIndex at 1.
                    if (lastIndex == -1)
                    {
                        lastIndex = i;
                    }
                    else if (testData.TestItemOfIndicator.SetPointDatas[lastIndex].Uncertainty.Uncertainty.Value < dataFinal.Uncertainty.Uncertainty.Value)
                    {
                        lastIndex = i;
                    }
                }

                // The unit column sits directly right of each value on rows 31 to 37, with the
                // signal unit first and the temperature unit on the error rows.
                startColumn = startColumn + 1;
                data.Add(new NPOIValue(sheetName, startRow, startColumn, (dataFinal.TestData as TemperatureTestData).DUTOutputSingalUnitString));   //UUT-单位
                data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, dataFinal.MaxDifferenceUnitStr));
                data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, dataFinal.MaxDifferenceUnitStr));
                data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, dataFinal.TemperatureSetPoint.Unit));
                data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, dataFinal.TemperatureSetPoint.Unit));
                data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, dataFinal.TemperatureSetPoint.Unit));
                data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, dataFinal.TemperatureSetPoint.Unit));  //'迟滞误差单位

                // Each round-trip group j gets a 110-row block starting at row 62 + 110 × j, so
                // blocks start at 62, 172, 282 and so on. The helper's rows reach 90 past the
                // block start, so the pitch keeps blocks from overlapping.
                for (int j = 0; j < dataFinal.RoundTripSetPointData.Count; j++)
                {
                    ThermistorThermometerRoundTripSetPointData data1 = dataFinal.RoundTripSetPointData[j] as ThermistorThermometerRoundTripSetPointData;
                    if (data1 == null)
                    {
                        break;
                    }
                    // This must be set before the two helper calls below, because they copy it
                    // into the calculation string for this group.
                    GroupBinding = data1.GroupBindingString;

                    startRow = 62 + 110 * j;
                    startColumn = 5 + 8 * i;

                    // The group unit cell at row 54, column 7 is written only from the first set
                    // point's groups.
                    if (i == 0) data.Add(new NPOIValue(sheetName, startRow - 8, 7, data1.TemperatureSetPoint.Unit));

                    data.Add(new NPOIValue(sheetName, startRow - 6, startColumn, data1.CalibrationPoint.BindingSetPoint));

                    // Ascending readings go in the band's first four columns and descending
                    // readings in the next four, from startColumn + 4.
                    GetData_TestDataSinglePointInfo(data, data1.AscSetPointData, sheetName, startRow, startColumn);
                    GetData_TestDataSinglePointInfo(data, data1.DescSetPointData, sheetName, startRow, startColumn + 4);

                    // These rows sit 47 + 16, 18 and 19 below the block start. The helper skips
                    // exactly those offsets in its own +47 section, so the two sets of cells do
                    // not collide.
                    startRow = startRow + 47;
                    data.Add(new NPOIValue(sheetName, startRow + 16, startColumn, data1.MaxReadingErrorStr));    //'示值误差
                    data.Add(new NPOIValue(sheetName, startRow + 16, startColumn + 2, data1.TemperatureSetPoint.Unit));    //'示值误差单位
                    data.Add(new NPOIValue(sheetName, startRow + 18, startColumn, data1.ToleranceOfHysteresisError.BindingString));
                    data.Add(new NPOIValue(sheetName, startRow + 18, startColumn + 2, data1.TemperatureSetPoint.Unit));
                    data.Add(new NPOIValue(sheetName, startRow + 19, startColumn, data1.HysteresisErrorStr));      //'回程误差(%)
                    data.Add(new NPOIValue(sheetName, startRow + 19, startColumn + 2, data1.TemperatureSetPoint.Unit));  //'回程误差(%)
                }
            }

            // The header uncertainty cells at rows 8 and 9 are written only when at least one
            // exported set point had an uncertainty.
            if (lastIndex != -1)
            {
                data.Add(new NPOIValue(sheetName, 8, 2, testData.TestItemOfIndicator.SetPointDatas[lastIndex].UncertaintyString));
                data.Add(new NPOIValue(sheetName, 8, 3, testData.TestItemOfIndicator.SetPointDatas[lastIndex].Uncertainty.Uncertainty.Unit));
                data.Add(new NPOIValue(sheetName, 9, 2, testData.TestItemOfIndicator.SetPointDatas[lastIndex].Uncertainty.K));
            }

            return data;
        }

        /// <summary>
        /// Writes one direction's readings for one round-trip group and returns the same list it
        /// was given. Set point data of another type adds nothing. Offsets are relative to
        /// startRow: units on row 0, UUT readings from row 1 and their averages on row 21.
        /// Reference units are on row 24, reference readings from row 25 and their averages on row
        /// 45. A reference-details section starts at row 47.
        /// </summary>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int startRow, int startColumn)
        {
            ThermistorThermometerSetPointData sP = sPBase as ThermistorThermometerSetPointData;
            if (sP == null)
            {
                return data;
            }

            data.Add(new NPOIValue(sheetName, startRow, startColumn, (sP.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 1, sP.TemperatureSetPoint.Unit));

            // UUTTemperatureData is indexed in step with UUTData, so it needs at least as many
            // entries. The averages fixed at row 21 leave room for 20 readings.
            for (int j = 0; j < sP.UUTData.Count; j++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 1 + j, startColumn, sP.UUTData[j].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 1 + j, startColumn + 1, sP.UUTTemperatureData[j].BindingString));
            }


            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, sP.UUTAverageString));     //UUT-电阻值均值
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 1, sP.UUTTemperatureAverageString));

            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, sP.RefDataUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 1, sP.TemperatureSetPoint.Unit));//标温仪-电阻值单位
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 2, sP.Reference?.ElectricUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 3, sP.TemperatureSetPoint.Unit));//标温仪-电压值单位

            // The temperature, electrical and cold-junction lists are indexed in step with
            // RefData, so each needs at least as many entries. The averages at row 45 leave room
            // for 20 readings.
            for (int j = 0; j < sP.RefData.Count; j++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 25 + j, startColumn, sP.RefData[j].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 25 + j, startColumn + 1, sP.RefTemperatureData[j].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 25 + j, startColumn + 2, sP.RefElectricityData[j].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 25 + j, startColumn + 3, sP.CoolEndRefTemperatureData[j].BindingString));//冷结温度值
            }
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, sP.RefAverageString));      //标温仪-电阻值均值
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 1, sP.RefTemperatureAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 2, sP.RefElectricityAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 3, sP.CoolEndRefTemperatureString));


            // Offsets in this section are relative to startRow + 47. Offsets 16, 18, 19 and 20 are
            // left unused here, and the caller fills 16, 18 and 19.
            startRow = startRow + 47;
            data.Add(new NPOIValue(sheetName, startRow, startColumn, sP.NominalUUTEValueString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 2, (sP.TestData as TemperatureTestData).DUTOutputSingalUnitString));

            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, sP.NominalUUTDCString));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn + 2, (sP.TestData as TemperatureTestData).DUTOutputSingalUnitString + "/" + sP.TemperatureSetPoint.Unit));

            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, sP.Reference?.DeviceName));
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, sP.NominalRefEValueString));
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn + 2, sP.NominalRefEValueUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, sP.RefDCValueString));
            // The unit for the reference DC value is written only when the nominal reference E
            // value string is non-empty. Otherwise the cell gets an empty string.
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn + 2, string.IsNullOrEmpty(sP.NominalRefEValueString) ? string.Empty : string.Format("{0}/{1}", sP.NominalRefEValueUnitString, sP.TemperatureSetPoint.Unit)));
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, sP.Reference?.TempSensorGraduation));
            data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, sP.Reference?.TempGrade));
            data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, sP.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, sP.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, sP.Reference?.DueDate));
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, sP.EReference == null ? "" : sP.EReference.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn, sP.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 2, sP.TemperatureSetPoint.Unit));//校准点单位
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn, sP.RealTemperatureDeviationString));
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn + 1, sP.RealTemperatureCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn + 2, sP.TemperatureSetPoint.Unit));    //与 cell U37的单位一致
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn, sP.eString));
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn + 2, (sP.TestData as TemperatureTestData).DUTOutputSingalUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 14, startColumn, sP.ToleranceValue.BindingString));
            data.Add(new NPOIValue(sheetName, startRow + 14, startColumn + 2, sP.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 15, startColumn, sP.DeltaString_t));
            data.Add(new NPOIValue(sheetName, startRow + 15, startColumn + 2, sP.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn, sP.CorrectedString_t));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 2, sP.TemperatureSetPoint.Unit));

            // A temperature-gauge reference exports its numeric correction value as text. Any
            // other reference type exports the electrical reference correction string.
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, (sP.ReferenceType == TSetPointReferenceType.TemperatureGauge) ? sP.RefCorrectionValue.ToString() : sP.ERefCorrectionValueString));     //标温仪-示值
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 2, sP.RefDataUnitString));  //标温仪-单位

            data.Add(new NPOIValue(sheetName, startRow + 22, startColumn, sP.EUUTCorrectionValueString));   //被转换-示值
            data.Add(new NPOIValue(sheetName, startRow + 22, startColumn + 2, (sP.TestData as TemperatureTestData).DUTOutputSingalUnitString));  //被转换-单位

            // Electrical resolution comes from the record's UUT info, not from the set point.
            ThermistorThermometerInfo thermistorInfo = CalRecord.UUTInfo as ThermistorThermometerInfo;
            // The same sensor indicator is tried as an SPRT indicator first and as an RTD
            // indicator second. The SPRT branch wins when both casts succeed. When neither does,
            // the four precision and uncertainty segments are left out, so the string has four
            // fewer fields.
            var sprt = sP.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as SPRTTechnicalIndicator;
            var prt = sP.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as RTDTechnicalIndicator;
            // Fields are joined with "┊", and each field, including the last, ends with one. The
            // order is: set point value, group, resolution, the optional decimal digits,
            // temperature digits, uncertainty and k, then the Rtp calculation string, then the
            // corrected reference average.
            string sRtp = string.Empty;
            #region data
            sRtp += sP.TemperatureSetPoint.Value.ToString() + "┊";//本点温度
            sRtp += GroupBinding + "┊";//组
            sRtp += thermistorInfo.ElectricalResolution.ToString() + "┊";
            if (sprt != null)
            {
                sRtp += sprt.DecimalDigits.ToString() + "┊";
                sRtp += sprt.TDecimalDigits.ToString() + "┊";
                // An empty uncertainty or k becomes "0.000", so the field is never blank.
                sRtp += ReturnZero(sprt.Uncertainty) + "┊";
                sRtp += ReturnZero(sprt.KofUncertainty.ToString()) + "┊";
            }
            else if (prt != null)
            {
                sRtp += prt.DecimalDigits.ToString() + "┊";
                sRtp += prt.TDecimalDigits.ToString() + "┊";
                sRtp += ReturnZero(prt.Uncertainty) + "┊";
                sRtp += ReturnZero(prt.KofUncertainty.ToString()) + "┊";
            }
            sRtp += sP.RtpStringForCalculation + "┊";
            sRtp += sP.RefAverageStringWithCorrection + "┊";//均值（含修正值）
            #endregion
            data.Add(new NPOIValue(sheetName, startRow + 23, startColumn, sRtp));     //计算用Y123

            // Rows 24 to 31 below hold the temperature reference's details, and rows 32 to 42 hold
            // the electrical reference's. A missing reference leaves its cells null.
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, sP.Reference?.LabDeviceNo)); //SN 

            data.Add(new NPOIValue(sheetName, startRow + 25, startColumn, sP.Reference?.Model)); //型号            
            data.Add(new NPOIValue(sheetName, startRow + 26, startColumn, sP.Reference?.CalDate)); //校准日期           
            data.Add(new NPOIValue(sheetName, startRow + 27, startColumn, sP.Reference?.Reserve2));
            data.Add(new NPOIValue(sheetName, startRow + 28, startColumn, sP.Reference?.Manufacturer)); //生产厂家

            data.Add(new NPOIValue(sheetName, startRow + 29, startColumn, sP.Reference?.ManufactureDate)); //出厂日期
            data.Add(new NPOIValue(sheetName, startRow + 30, startColumn, sP.Reference?.Multimeter_Accuracy));  //测量误差
            data.Add(new NPOIValue(sheetName, startRow + 31, startColumn, sP.Reference?.Multimeter_Range)); //量程
            data.Add(new NPOIValue(sheetName, startRow + 32, startColumn, sP.EReference?.DeviceName)); //仪器名
            data.Add(new NPOIValue(sheetName, startRow + 33, startColumn, sP.EReference?.LabDeviceNo)); //SN
            data.Add(new NPOIValue(sheetName, startRow + 34, startColumn, sP.EReference?.Model)); //型号
            data.Add(new NPOIValue(sheetName, startRow + 35, startColumn, sP.EReference?.CertNo)); //证书编号
            data.Add(new NPOIValue(sheetName, startRow + 36, startColumn, sP.EReference?.CalDate)); //校准日期
            data.Add(new NPOIValue(sheetName, startRow + 37, startColumn, sP.EReference?.DueDate)); //有效日期
            data.Add(new NPOIValue(sheetName, startRow + 38, startColumn, sP.EReference?.Reserve2));
            data.Add(new NPOIValue(sheetName, startRow + 39, startColumn, sP.EReference?.Manufacturer)); //生产厂家
            data.Add(new NPOIValue(sheetName, startRow + 40, startColumn, sP.EReference?.ManufactureDate)); //生产日期
            data.Add(new NPOIValue(sheetName, startRow + 41, startColumn, sP.EReference?.Multimeter_Accuracy)); //测量误差
            data.Add(new NPOIValue(sheetName, startRow + 42, startColumn, sP.EReference?.Multimeter_Range)); //量程

            // The start time, finish time and elapsed time share row 43 in three adjacent columns.
            // Each is null when its value is absent.
            data.Add(new NPOIValue(sheetName, startRow + 43, startColumn, sP.StartTestDate?.ToString()));     //校准员-开始时间
            data.Add(new NPOIValue(sheetName, startRow + 43, startColumn + 1, sP.FinishTestDate?.ToString()));    //校准员-完成时间
            data.Add(new NPOIValue(sheetName, startRow + 43, startColumn + 2, sP.TestElapsedTime?.ToString()));  //校准员-耗时

            return data;
        }

        /// <summary>
        /// Returns "0.000" for null or empty input, and the input itself otherwise.
        /// </summary>
        private string ReturnZero(string value)
        {
            if (value == null || value == "")
            {
                return "0.000";
            }
            else
            {
                return value;
            }
        }

        #region 记录数据

        /// <summary>
        /// Uses the configured conclusion text when there is one. Otherwise it falls back to the
        /// localized qualified or unqualified text followed by the literal token "#RID22#". Any
        /// other certificate result returns the configured text as-is.
        /// </summary>
        protected override string GetConclusionDescription()
        {
            string ret = GetCalItemSettingTxt(Certificate.CertResult, "Conclusion", false);
            if (string.IsNullOrEmpty(ret))
            {
                if (Certificate.CertResult == CalibrationRecordTestItemStatus.Pass)
                {
                    string qualifiedText = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_QUALIFIED_S");
                    string uncertaintyStr = "#RID22#";
                    ret = string.Format("{0}{1}", qualifiedText, uncertaintyStr);
                }
                else if (Certificate.CertResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    string unQualifiedText = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNQUALIFIED_S");
                    string uncertaintyStr = "#RID22#";
                    ret = string.Format("{0}{1}", unQualifiedText, uncertaintyStr);
                }
            }

            return ret;
        }

        /// <summary>
        /// Adds the indicator error and repeatability lines to the cover result for the chosen
        /// as-left or as-found data. The hysteresis line is added only for round-trip tests. Each
        /// value carries the first set point's unit.
        /// </summary>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            var values = base.GetCoverResultInfo(isAsLeft);
            ThermistorThermometerTestData data = GetTestData(isAsLeft) as ThermistorThermometerTestData;
            if (data != null)
            {
                values.AddRange(GetCoverParamResult(ExportDataBase.CoverResultItem.INDICATOR_ERROR, GetStrValue(data.TestItemOfIndicator.TestItemOfReadingError.ErrorStr, data), isAsLeft));
                if (data.IsRoundTrip)
                {
                    values.AddRange(GetCoverParamResult(ExportDataBase.CoverResultItem.HYSTERESIS_ERROR, GetStrValue(data.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr, data), isAsLeft));
                }
                values.AddRange(GetCoverParamResult(ExportDataBase.CoverResultItem.REPEATABILITY_ERROR, GetStrValue(data.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr, data), isAsLeft));
            }
            return values;
        }

        /// <summary>
        /// An empty or null value becomes "". Otherwise the unit of the first set point's
        /// temperature is appended when that entry is a final result, so "0.12" becomes "0.12"
        /// followed by the unit text. If the first entry is missing or of another type, the value
        /// is returned unchanged.
        /// </summary>
        private string GetStrValue(string value, ThermistorThermometerTestData testData)
        {
            if (string.IsNullOrEmpty(value)) return "";
            ThermistorThermometerSetPointDataFinalResult sp = testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault() as ThermistorThermometerSetPointDataFinalResult;
            if (sp != null)
            {
                return value + sp.TemperatureSetPoint.Unit.ToString();
            }

            return value;
        }
        #endregion
    }
}
