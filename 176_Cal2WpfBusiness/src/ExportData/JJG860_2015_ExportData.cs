/*
 * Turns a JJG860_2015 pressure calibration record into NPOIValue entries, each naming a sheet, a
 * row, a column and a value, for a spreadsheet certificate template. Two overrides add to the base
 * class's info lists on InfoSheetName: one with sensor details and one with result settings. The
 * other two build fresh lists for a sheet name passed in: one with the per-check summary cells,
 * and one with a row per set point followed by fixed equation rows. Each override acts only when
 * the record or test data is the expected subtype; otherwise it returns the base list or an empty
 * list. GetInfo_CalibrationResultInfo also fills three empty result strings on the shared test
 * data object, which GetData_TestItemInfo reads as well.
 */
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.SpreadSheet.CertificateTemplate;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Overrides four hooks of PressureExportDataBase. The two GetInfo methods add to the list the
    /// base class returns, while the two GetData methods start from an empty list and write only
    /// into the sheet name they are given.
    /// </summary>
    public class JJG860_2015_ExportData : PressureExportDataBase
    {
        #region 重写选中行号

        /// <summary>
        /// Row where GetData_TestDataInfo places the first set point. Each later non-null set point
        /// goes one row further, so the third one lands on row 26.
        /// </summary>
        private const int FIRSTLINE = 24;
        private const int INTERVALSROWNUMBER = 35;//间隔号
        private const int FINALRESULTROWNUMBER = 130;//最终结果行号

        #endregion

        #region 数据导出模块

        /// <summary>
        /// 得到被检仪器的信息
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            // Starts from the base entries, so the general UUT cells stay in the output and the
            // sensor-specific cells are appended after them.
            var infoList = base.GetInfo_UUTInfo_UUTIndexInfo();
            // Only a PressureSensorInfo carries these fields; for any other UUT type the base list
            // comes back unchanged. The five cells sit in column 3 on the odd rows 21 to 29 of
            // InfoSheetName.
            if (CalRecord.UUTInfo is PressureSensorInfo uutinfo)
            {
                //线性类型
                infoList.Add(new NPOIValue(InfoSheetName, 21, 3, uutinfo.SensorLinearType));
                //工作区间
                infoList.Add(new NPOIValue(InfoSheetName, 23, 3, uutinfo.SensorWorkLine));
                //输出信号单位
                infoList.Add(new NPOIValue(InfoSheetName, 25, 3, uutinfo.OutputSignalUnit));
                //直流供电电压
                infoList.Add(new NPOIValue(InfoSheetName, 27, 3, uutinfo.PowerSupplyValueStr));
                //直流供电单位
                infoList.Add(new NPOIValue(InfoSheetName, 29, 3, uutinfo.PowerSupplyUnit));
            }
            return infoList;
        }

        /// <summary>
        /// 得到校准结果的相关信息
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // Keeps the base result entries and appends the JJG860-specific ones after them.
            var infoList = base.GetInfo_CalibrationResultInfo();
            // When TestData is some other type, nothing is added. Setting texts go to column 20 on
            // the odd rows 7 to 31, and the notes of the first three checks sit beside them in
            // column 21.
            if (TestData is JJG860_2015_TestData enterFactoryTestData)
            {
                // These checks write a fallback into the test data object itself, not only into
                // the output: a null or empty string is replaced by the ToString of the matching
                // test item. Because the object is shared, GetData_TestItemInfo also prints the
                // filled value if it runs after this method.
                if (string.IsNullOrEmpty(enterFactoryTestData.MaxZeroShiftValueErrorStr))
                {
                    enterFactoryTestData.MaxZeroShiftValueErrorStr = enterFactoryTestData.TestItemOfZeroShift.ToString();
                }
                if (string.IsNullOrEmpty(enterFactoryTestData.MaxStaticPressureZeroErrorStr))
                {
                    enterFactoryTestData.MaxStaticPressureZeroErrorStr = enterFactoryTestData.TestItemOfStaticPressureInfluence.ToString();
                }
                // Same fill-in for the string named b, taken from TestItemOfLinearityError; a
                // non-empty value is left as it is.
                if (string.IsNullOrEmpty(enterFactoryTestData.b))
                {
                    enterFactoryTestData.b = enterFactoryTestData.TestItemOfLinearityError.ToString();
                }
                //外观检查设定值
                infoList.Add(new NPOIValue(InfoSheetName, 7, 20,
                   GetCalItemSettingTxt(enterFactoryTestData.TestItemOfAppearanceCheckWithCode)));
                //密封性检查设定值
                infoList.Add(new NPOIValue(InfoSheetName, 9, 20,
                    GetCalItemSettingTxt(enterFactoryTestData.TestItemOfLeakproofnessWithCode)));
                //绝缘电阻检查设定值
                infoList.Add(new NPOIValue(InfoSheetName, 11, 20,
                    GetCalItemSettingTxt(enterFactoryTestData.TestItemOfInsulationResistanceWithCode)));
                //零点漂移测试设定值 
                infoList.Add(new NPOIValue(InfoSheetName, 13, 20,
                  enterFactoryTestData.MaxZeroShiftValueErrorStr));
                //线性度测试误差设定值 
                infoList.Add(new NPOIValue(InfoSheetName, 15, 20,
                  enterFactoryTestData.b));
                //稳定性误差检查设定值
                infoList.Add(new NPOIValue(InfoSheetName, 17, 20,
                        enterFactoryTestData.SbPercentResultString));
                //重复性误差检查设定值
                infoList.Add(new NPOIValue(InfoSheetName, 19, 20,
                       enterFactoryTestData.RepeatabilityErrorPercentString));
                //迟滞误差检查设定值
                infoList.Add(new NPOIValue(InfoSheetName, 21, 20,
                 enterFactoryTestData.HysteresisErrorPercentString));
                //非线性检查设定值
                infoList.Add(new NPOIValue(InfoSheetName, 23, 20,
                        enterFactoryTestData.LinearityErrorPercentString));
                //基本误差检查设定值
                infoList.Add(new NPOIValue(InfoSheetName, 25, 20,
                        enterFactoryTestData.BaseErrorPercentString));
                //静压影响检查设定值
                infoList.Add(new NPOIValue(InfoSheetName, 27, 20,
                        enterFactoryTestData.MaxStaticPressureZeroErrorStr));
                //仪器输出值与压力值关系式
                infoList.Add(new NPOIValue(InfoSheetName, 29, 20,
                     enterFactoryTestData.LinearEquation));
                //校准结果
                infoList.Add(new NPOIValue(InfoSheetName, 31, 20,
                    GetCalItemSettingTxt(enterFactoryTestData.TestResultWithCode)));
                //外观检查备注
                infoList.Add(new NPOIValue(InfoSheetName, 7, 21,
                    enterFactoryTestData.TestItemOfAppearanceCheckWithCode.Note));
                //密封性检查备注
                infoList.Add(new NPOIValue(InfoSheetName, 9, 21,
                    enterFactoryTestData.TestItemOfLeakproofnessWithCode.Note));
                //绝缘电阻检查备注
                infoList.Add(new NPOIValue(InfoSheetName, 11, 21,
                    enterFactoryTestData.TestItemOfInsulationResistanceWithCode.Note));
            }
            return infoList;
        }

        /// <summary>
        /// 得到测试项相关信息
        /// </summary>
        /// <param name="testDataBase"></param>
        /// <param name="sheetName"></param>
        /// <returns></returns>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            // A new list rather than the base result, so only the cells added below are produced
            // for this sheet.
            var infoList = new List<NPOIValue>();
            // For test data of any other type the empty list is returned. Columns 1, 3, 5, 7 and 9
            // each start with a check's setting text and then give its values and tolerance on the
            // following rows. Columns 16 to 20 hold the raw zero-shift and static-pressure
            // readings.
            if (testDataBase is JJG860_2015_TestData testDataJJG860)
            {
                //外观检查
                infoList.Add(new NPOIValue(sheetName, 2, 1, GetCalItemSettingTxt(testDataJJG860.TestItemOfAppearanceCheckWithCode)));
                //密封性检查
                infoList.Add(new NPOIValue(sheetName, 4, 1, GetCalItemSettingTxt(testDataJJG860.TestItemOfLeakproofnessWithCode)));
                //绝缘电阻检查
                infoList.Add(new NPOIValue(sheetName, 6, 1, GetCalItemSettingTxt(testDataJJG860.TestItemOfInsulationResistanceWithCode)));
                //绝缘表示值
                infoList.Add(new NPOIValue(sheetName, 7, 1, testDataJJG860.InsulationResistanceValueString));
                //零点漂移
                infoList.Add(new NPOIValue(sheetName, 10, 1, GetCalItemSettingTxt(testDataJJG860.TestItemOfZeroShiftWithCode)));
                //零点漂移最大值
                infoList.Add(new NPOIValue(sheetName, 11, 1, testDataJJG860.MaxZeroShiftValueErrorStr));
                //零点漂移误差
                infoList.Add(new NPOIValue(sheetName, 12, 1, testDataJJG860.ToleranceOfZeroShiftStr));
                //校准结果
                infoList.Add(new NPOIValue(sheetName,17, 1,
                    GetCalItemSettingTxt(testDataJJG860.TestResultWithCode)));

                //线性度误差方法模糊比较转换字符
                infoList.Add(new NPOIValue(sheetName, 2, 3, testDataJJG860.b));
                //稳定性
                infoList.Add(new NPOIValue(sheetName, 6, 3, GetCalItemSettingTxt(testDataJJG860.TestItemOfCycleStabilityWithCode)));
                //稳定性误差
                infoList.Add(new NPOIValue(sheetName, 7, 3, testDataJJG860.SbPercentResultString));
                //稳定性误差误差
                infoList.Add(new NPOIValue(sheetName, 8, 3, testDataJJG860.ToleranceOfCycleStabilityStr));

                //重复性误差
                infoList.Add(new NPOIValue(sheetName, 2, 5, GetCalItemSettingTxt(testDataJJG860.TestItemOfRepeatabilityErrorWithCode)));
                //重复性误差
                infoList.Add(new NPOIValue(sheetName, 3, 5, testDataJJG860.RepeatabilityErrorPercentString));
                //重复性误差误差
                infoList.Add(new NPOIValue(sheetName, 4, 5, testDataJJG860.ToleranceOfRepeatabilityStr));

                //迟滞误差
                infoList.Add(new NPOIValue(sheetName, 6, 5, GetCalItemSettingTxt(testDataJJG860.TestItemOfHysteresisErrorWithCode)));
                //迟滞误差
                infoList.Add(new NPOIValue(sheetName, 7, 5, testDataJJG860.HysteresisErrorPercentString));
                //迟滞误差误差
                infoList.Add(new NPOIValue(sheetName, 8, 5, testDataJJG860.HysteresisErrorString));
                // The hysteresis tolerance and yFSString fill rows 9 and 10 of the column-5 group,
                // between the hysteresis error string and the standard deviation.
                infoList.Add(new NPOIValue(sheetName, 9, 5, testDataJJG860.ToleranceOfHysteresisStr));
                infoList.Add(new NPOIValue(sheetName, 10, 5, testDataJJG860.yFSString));
                //标准偏差值
                infoList.Add(new NPOIValue(sheetName, 11, 5, testDataJJG860.StandardDeviationString));


                //线性度误差
                infoList.Add(new NPOIValue(sheetName, 2, 7, GetCalItemSettingTxt(testDataJJG860.TestItemOfLinearityErrorWithCode)));
                //线性度误差
                infoList.Add(new NPOIValue(sheetName, 3, 7, testDataJJG860.LinearityErrorPercentString));
                //线性度误差误差
                infoList.Add(new NPOIValue(sheetName, 4, 7, testDataJJG860.ToleranceOfLinearityStr));
                //非线性
                infoList.Add(new NPOIValue(sheetName, 5, 7, testDataJJG860.LinearityErrorString));


                //基本误差
                infoList.Add(new NPOIValue(sheetName, 6, 7, GetCalItemSettingTxt(testDataJJG860.TestItemOfBaseErrorWithCode)));
                //基本误差
                infoList.Add(new NPOIValue(sheetName, 7, 7, testDataJJG860.BaseErrorPercentString));
                //基本误差误差
                infoList.Add(new NPOIValue(sheetName, 8, 7, testDataJJG860.ToleranceOfBaseStr));
                //系统误差
                infoList.Add(new NPOIValue(sheetName, 10, 7, testDataJJG860.SystemErrorString));
                //系统误差
                infoList.Add(new NPOIValue(sheetName, 11, 7, testDataJJG860.SystemErrorPercentString));

                //静压影响
                infoList.Add(new NPOIValue(sheetName, 2, 9, GetCalItemSettingTxt(testDataJJG860.TestItemOfStaticPressureInfluenceWithCode)));
                //静压影响
                infoList.Add(new NPOIValue(sheetName, 3, 9, testDataJJG860.StaticPressureString));
                //静压影响误差
                infoList.Add(new NPOIValue(sheetName, 4, 9, testDataJJG860.MaxStaticPressureZeroErrorStr));
                //静压影响误差限
                infoList.Add(new NPOIValue(sheetName, 5, 9, testDataJJG860.ToleranceOfStaticPressureInfluenceStr));

                //零点漂移各次仪器输出
                infoList.Add(new NPOIValue(sheetName, 2, 16,
                    testDataJJG860.FirstZeroShiftValueString));
                // The five zero-shift readings share row 2 and run across columns 16 to 20, with
                // the first reading in 16 and the fifth in 20.
                infoList.Add(new NPOIValue(sheetName, 2, 17,
                    testDataJJG860.SecondZeroShiftValueString));
                infoList.Add(new NPOIValue(sheetName, 2, 18,
                    testDataJJG860.ThirdZeroShiftValueString));
                infoList.Add(new NPOIValue(sheetName, 2, 19,
                    testDataJJG860.FourthZeroShiftValueString));
                infoList.Add(new NPOIValue(sheetName, 2, 20,
                    testDataJJG860.FifthZeroShiftValueString));

                //静压零点影响
                infoList.Add(new NPOIValue(sheetName, 8, 16,
                    testDataJJG860.StaticPressureZeroValueString));
                // The static-pressure zero value and its three follow-up readings use row 8
                // instead of row 2, in columns 16 to 19.
                infoList.Add(new NPOIValue(sheetName, 8, 17,
                    testDataJJG860.FirstStaticPressureZeroValueString));
                infoList.Add(new NPOIValue(sheetName, 8, 18,
                    testDataJJG860.SecondStaticPressureZeroValueString));
                infoList.Add(new NPOIValue(sheetName, 8, 19,
                    testDataJJG860.ThirdStaticPressureZeroValueString));
                //不合格项
                infoList.Add(new NPOIValue(sheetName, 2, 12,
                    testDataJJG860.NoPassContent));
            }
            return infoList;
        }

        /// <summary>
        /// 得到测试数据表
        /// </summary>
        /// <param name="testDataBase"></param>
        /// <param name="sheetName"></param>
        /// <returns></returns>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            // Built from scratch: set-point rows go into the list first and the fixed equation
            // cells last.
            var infoList = new List<NPOIValue>();
            // Test data of another type yields an empty list, so neither set-point rows nor
            // equation cells are written.
            if (testDataBase is JJG860_2015_TestData testDataJJG860)
            {
                var list = testDataJJG860.SetPointResult;
                // With a null or empty SetPointResult the row loop is skipped, but the equation
                // cells after it are still added.
                if (list != null && list.Count > 0)
                {
                    // The row counter starts at FIRSTLINE (24). The equation cells are fixed at
                    // row 60, so rows 24 to 59 give room for 36 set points.
                    int i = FIRSTLINE;
                    foreach (var item in list)
                    {
                        // A null entry is skipped before i++ and takes no row. For [A, null, B], A
                        // goes to row 24 and B to row 25, so the rows stay contiguous.
                        if (item == null)
                        {
                            continue;
                        }
                        // Columns 0 and 1 give the sequence number and the set point bound to the
                        // item's calibration point. CalibrationPoint is dereferenced directly, so
                        // each non-null item needs one here.
                        infoList.Add(new NPOIValue(sheetName, i, 0,
                         item.SequenceNumber));
                        infoList.Add(new NPOIValue(sheetName, i, 1,
                    item.CalibrationPoint.BindingSetPoint));
                        //1循环数据信息 
                        if (item.CycleData1 != null)
                        {
                            //基比数据 
                            infoList.Add(new NPOIValue(sheetName, i, 2,
                                item.CycleData1.AscRefValueString));
                            // Each cycle takes four adjacent columns in a fixed order: ascending
                            // reference, descending reference, ascending UUT, descending UUT. A
                            // null cycle adds no entries for its four columns.
                            infoList.Add(new NPOIValue(sheetName, i, 3,
                                item.CycleData1.DescRefValueString));
                            infoList.Add(new NPOIValue(sheetName, i, 4,
                                item.CycleData1.AscUUTValueString));
                            infoList.Add(new NPOIValue(sheetName, i, 5,
                                item.CycleData1.DescUUTValueString));
                        }
                        //2循环数据信息
                        if (item.CycleData2 != null)
                        {
                            //基比数据
                            infoList.Add(new NPOIValue(sheetName, i, 6,
                                item.CycleData2.AscRefValueString));
                            // Cycle 2 starts at column 6 = 2 + 4 and cycle 3 at 10, so cycles 1 to
                            // 3 fill columns 2 to 13.
                            infoList.Add(new NPOIValue(sheetName, i, 7,
                                item.CycleData2.DescRefValueString));
                            infoList.Add(new NPOIValue(sheetName, i, 8,
                                item.CycleData2.AscUUTValueString));
                            infoList.Add(new NPOIValue(sheetName, i, 9,
                                item.CycleData2.DescUUTValueString));
                        }
                        //3循环数据信息
                        if (item.CycleData3 != null)
                        {
                            //基比数据
                            infoList.Add(new NPOIValue(sheetName, i, 10,
                                item.CycleData3.AscRefValueString));
                            infoList.Add(new NPOIValue(sheetName, i, 11,
                                item.CycleData3.DescRefValueString));
                            infoList.Add(new NPOIValue(sheetName, i, 12,
                                item.CycleData3.AscUUTValueString));
                            infoList.Add(new NPOIValue(sheetName, i, 13,
                                item.CycleData3.DescUUTValueString));
                        }

                        //4循环数据信息
                        if (item.CycleData4 != null)
                        {
                            //基比数据
                            infoList.Add(new NPOIValue(sheetName, i, 29,
                                item.CycleData4.AscRefValueString));
                            // Cycles 4 to 10 continue at column 29 rather than 14, since columns
                            // 14 to 23 are taken by the averages and results written below. Cycle
                            // n here starts at 29 + 4 × (n − 4), so cycle 10 runs from 53 to 56.
                            infoList.Add(new NPOIValue(sheetName, i, 30,
                                item.CycleData4.DescRefValueString));
                            infoList.Add(new NPOIValue(sheetName, i, 31,
                                item.CycleData4.AscUUTValueString));
                            infoList.Add(new NPOIValue(sheetName, i, 32,
                                item.CycleData4.DescUUTValueString));
                        }

                        //5循环数据信息
                        if (item.CycleData5 != null)
                        {
                            //基比数据
                            infoList.Add(new NPOIValue(sheetName, i, 33,
                                item.CycleData5.AscRefValueString));
                            // Cycle 5 starts at 29 + 4 = 33 and keeps the same four-column order
                            // as every other cycle.
                            infoList.Add(new NPOIValue(sheetName, i, 34,
                                item.CycleData5.DescRefValueString));
                            infoList.Add(new NPOIValue(sheetName, i, 35,
                                item.CycleData5.AscUUTValueString));
                            infoList.Add(new NPOIValue(sheetName, i, 36,
                                item.CycleData5.DescUUTValueString));
                        }

                        //6循环数据信息
                        if (item.CycleData6 != null)
                        {
                            //基比数据
                            infoList.Add(new NPOIValue(sheetName, i, 37,
                                item.CycleData6.AscRefValueString));
                            infoList.Add(new NPOIValue(sheetName, i, 38,
                                item.CycleData6.DescRefValueString));
                            infoList.Add(new NPOIValue(sheetName, i, 39,
                                item.CycleData6.AscUUTValueString));
                            infoList.Add(new NPOIValue(sheetName, i, 40,
                                item.CycleData6.DescUUTValueString));
                        }
                        //7循环数据信息
                        if (item.CycleData7 != null)
                        {
                            //基比数据
                            infoList.Add(new NPOIValue(sheetName, i, 41,
                                item.CycleData7.AscRefValueString));
                            infoList.Add(new NPOIValue(sheetName, i, 42,
                                item.CycleData7.DescRefValueString));
                            infoList.Add(new NPOIValue(sheetName, i, 43,
                                item.CycleData7.AscUUTValueString));
                            infoList.Add(new NPOIValue(sheetName, i, 44,
                                item.CycleData7.DescUUTValueString));
                        }

                        //8循环数据信息
                        if (item.CycleData8 != null)
                        {
                            //基比数据
                            infoList.Add(new NPOIValue(sheetName, i, 45,
                                item.CycleData8.AscRefValueString));
                            infoList.Add(new NPOIValue(sheetName, i, 46,
                                item.CycleData8.DescRefValueString));
                            infoList.Add(new NPOIValue(sheetName, i, 47,
                                item.CycleData8.AscUUTValueString));
                            infoList.Add(new NPOIValue(sheetName, i, 48,
                                item.CycleData8.DescUUTValueString));
                        }
                        //9循环数据信息
                        if (item.CycleData9 != null)
                        {
                            //基比数据
                            infoList.Add(new NPOIValue(sheetName, i, 49,
                                item.CycleData9.AscRefValueString));
                            infoList.Add(new NPOIValue(sheetName, i, 50,
                                item.CycleData9.DescRefValueString));
                            infoList.Add(new NPOIValue(sheetName, i, 51,
                                item.CycleData9.AscUUTValueString));
                            infoList.Add(new NPOIValue(sheetName, i, 52,
                                item.CycleData9.DescUUTValueString));
                        }
                        //10循环数据信息
                        if (item.CycleData10 != null)
                        {
                            //基比数据
                            infoList.Add(new NPOIValue(sheetName, i, 53,
                                item.CycleData10.AscRefValueString));
                            // Column 56 closes the last cycle, which leaves 57 onward free for the
                            // uncertainty cells.
                            infoList.Add(new NPOIValue(sheetName, i, 54,
                                item.CycleData10.DescRefValueString));
                            infoList.Add(new NPOIValue(sheetName, i, 55,
                                item.CycleData10.AscUUTValueString));
                            infoList.Add(new NPOIValue(sheetName, i, 56,
                                item.CycleData10.DescUUTValueString));
                        }
                        //不确定度
                        if (item.Uncertainty?.Uncertainty != null)
                        {
                            // Runs only when an uncertainty value exists; the ?. also covers a
                            // null Uncertainty object. Column 57 gets the value divided by K,
                            // while 58 and 59 hold K and the value themselves. A value of 0.04
                            // with K 2 writes 0.02, 2 and 0.04.
                            infoList.Add(new NPOIValue(sheetName, i, 57,
                                item.Uncertainty.Uncertainty.Value / item.Uncertainty.K));
                            infoList.Add(new NPOIValue(sheetName, i, 58,
                                   item.Uncertainty.K));
                            infoList.Add(new NPOIValue(sheetName, i, 59,
                                   item.Uncertainty.Uncertainty.Value));
                            infoList.Add(new NPOIValue(sheetName, i, 60,
                                   item.Uncertainty.EUncertaintyString));
                        }
                        //平均值
                        infoList.Add(new NPOIValue(sheetName, i, 14, item.AscAverageValueString));
                        // With column 14 these give the descending average in 15 and the average
                        // of both directions in 16. They are written for every non-null item, even
                        // one with no cycle data.
                        infoList.Add(new NPOIValue(sheetName, i, 15, item.DescAverageValueString));
                        infoList.Add(new NPOIValue(sheetName, i, 16, item.AverageValueOfAscDescAverageString));
                        //回程误差
                        infoList.Add(new NPOIValue(sheetName, i, 17, item.AscDescAverageDiffValueString));
                        // The ascending and descending sample standard strings follow the
                        // direction-difference cell in column 17.
                        infoList.Add(new NPOIValue(sheetName, i, 18, item.AscSampleStandardDiffString));
                        infoList.Add(new NPOIValue(sheetName, i, 19, item.DescSampleStandardDiffString));

                        // Column 20 holds the work-line value, followed in 21 and 22 by the
                        // per-direction work-line difference strings.
                        infoList.Add(new NPOIValue(sheetName, i, 20, item.WorkLineValueString));
                        //精度误差
                        infoList.Add(new NPOIValue(sheetName, i, 21, item.AscAverageWorkLineDiffValueString));
                        infoList.Add(new NPOIValue(sheetName, i, 22, item.DescAverageWorkLineDiffValueString));
                        //是否合格
                        infoList.Add(new NPOIValue(sheetName, i, 23,
                       item.Passed));
                        // This is the only place the row moves, and it runs once per non-null
                        // item, after Passed has been written in column 23.
                        i++;
                    }
                }
                //endPointTransationLine:端点转折线的参考值与仪器读数之间的关系式 
                // leastSquareLine:最小二乘法转折线的参考值与仪器读数之间的关系式 
                infoList.Add(new NPOIValue(sheetName, 60, 1, testDataJJG860.aEndPointTransationLineString));
                // The a values of the end-point and least-squares lines sit side by side on row 60
                // in columns 1 and 3, with b0Str in column 15.
                infoList.Add(new NPOIValue(sheetName, 60, 3, testDataJJG860.aLeastSquareLineString));
                infoList.Add(new NPOIValue(sheetName, 60, 15, testDataJJG860.b0Str));
                //---------------------------------b
                infoList.Add(new NPOIValue(sheetName, 61, 1, testDataJJG860.bEndPointTransationLineString));
                // Row 61 repeats the column 1 and 3 layout for the b values. These fixed rows are
                // added even when no set-point row was written.
                infoList.Add(new NPOIValue(sheetName, 61, 3, testDataJJG860.bLeastSquareLineString));
                //误差计算公式
                infoList.Add(new NPOIValue(sheetName, 62, 1, testDataJJG860.p1));
            }
            return infoList;
        }

        #endregion
    }
}
