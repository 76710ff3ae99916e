/*
 * Turns the results of a JJG875-2019 digital pressure gauge test into a flat list of NPOIValue
 * cell entries (sheet, row, column, value) for a spreadsheet certificate template. No workbook is
 * written here; the caller receives the lists. GetInfo_CalibrationResultInfo extends the base
 * class's info-sheet entries using the inherited TestData, while the other two overrides take the
 * test data as a parameter and start from empty lists. Every method first casts to
 * JJG875_2019_TestData and adds nothing of its own when that cast fails. Row and column numbers
 * are fixed template positions, so moving a cell in the template means changing the matching
 * numbers here.
 */
using System.Collections.Generic;

using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.SpreadSheet.CertificateTemplate;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// JJG875-2019数字压力计表单工作类
    /// </summary>
    public class JJG875_2019_ExportData : PressureExportDataBase
    {
        /// <summary>
        /// 第一次数据的行号
        /// </summary>
        private const int FIRSTLINE = 24;

        /// <summary>
        /// 各检定点数据的行数间隔
        /// </summary>
        private const int INTERVALSROWNUMBER = 35;

        /// <summary>
        /// 最终结果的行号
        /// </summary>
        private const int FINALRESULTROWNUMBER = 130;

        /// <summary>
        /// 获得检定信息表单里的数据
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // Starts from the entries the base class builds for the info sheet and appends to that
            // same list, so the base cells are returned even when the cast below fails.
            var npoiValueList = base.GetInfo_CalibrationResultInfo();
            // Uses the inherited TestData rather than a parameter. The 'as' cast gives null for
            // any other test data type, which skips every JJG875-specific cell.
            var testDate = TestData as JJG875_2019_TestData;
            // Column 20 holds each test item's setting text or conclusion message, and column 21
            // holds the notes for the appearance and insulation items. Rows are fixed template
            // positions: for example, appearance is at row 7 and the final conclusion at row 28.
            if (testDate != null)
            {
                //外观检查检定项
                npoiValueList.Add(new NPOIValue(InfoSheetName, 7, 20,
                    GetCalItemSettingTxt(testDate.TestItemOfAppearanceCheckWithCode)));
                //绝缘电阻检定项
                npoiValueList.Add(new NPOIValue(InfoSheetName, 9, 20,
                    GetCalItemSettingTxt(testDate.TestItemOfInsulationResistanceWithCode)));
                //零位漂移检定项
                npoiValueList.Add(new NPOIValue(InfoSheetName, 11, 20,
                    GetCalItemSettingTxt(testDate.TestItemOfZeroShiftWithCode)));
                //稳定性检定项
                npoiValueList.Add(new NPOIValue(InfoSheetName, 13, 20,
                    GetCalItemSettingTxt(testDate.TestItemOfStabilityWithCode)));
                //稳定性检定备注
                npoiValueList.Add(new NPOIValue(InfoSheetName, 14, 20,
                    testDate.StabilityNote));
                //静压零位误差检定项
                npoiValueList.Add(new NPOIValue(InfoSheetName, 15, 20,
                    GetCalItemSettingTxt(testDate.TestItemOfStaticPressureZeroWithCode)));
                //示值误差的结论信息
                npoiValueList.Add(new NPOIValue(InfoSheetName, 17, 20,
                    testDate.ReadingErrorResultMessage));
                //回程误差的结论信息
                npoiValueList.Add(new NPOIValue(InfoSheetName, 19, 20,
                    testDate.HysteresisErrorResultMessage));
                //外观检查的结论信息
                npoiValueList.Add(new NPOIValue(InfoSheetName, 7, 21,
                    testDate.TestItemOfAppearanceCheckWithCode.Note));
                //绝缘电阻的结论信息
                npoiValueList.Add(new NPOIValue(InfoSheetName, 9, 21,
                    testDate.TestItemOfInsulationResistanceWithCode.Note));
                //检定结论
                npoiValueList.Add(new NPOIValue(InfoSheetName, 28, 20,
                    GetCalItemSettingTxt(testDate.TestResultWithCode)));

                // i counts only the final results actually written, so the summary rows start at 3
                // and stay contiguous: with results [A, null, B], A goes to row 3 and B to row 4.
                var i = 0;
                // The summary table is filled only when raw pressure readings exist; a non-empty
                // PressureDataFinalResult with no PressureData writes nothing here.
                if (testDate.PressureData != null && testDate.PressureData.Count > 0)
                {
                    if (testDate.PressureDataFinalResult != null)
                    {
                        foreach (var presureDateFinalResult in testDate.PressureDataFinalResult)
                        {
                            // Null entries are skipped without advancing i. This differs from the
                            // per-reading loop in GetData_TestDataInfo, where gaps are kept.
                            if (presureDateFinalResult == null)
                            {
                                continue;
                            }


                            // Columns 27 to 33 form one summary row per point: sequence number,
                            // set point, ascending and descending averages, then the largest
                            // reading, hysteresis and stability errors. This table writes
                            // SetPoint, whereas the test data sheet writes BindingSetPoint for the
                            // same point.
                            npoiValueList.Add(new NPOIValue(InfoSheetName, 3 + i, 27, presureDateFinalResult.CalibrationPoint.SequenceNumber));
                            npoiValueList.Add(new NPOIValue(InfoSheetName, 3 + i, 28, presureDateFinalResult.CalibrationPoint.SetPoint));
                            npoiValueList.Add(new NPOIValue(InfoSheetName, 3 + i, 29, presureDateFinalResult.AscAverageValueString));
                            npoiValueList.Add(new NPOIValue(InfoSheetName, 3 + i, 30, presureDateFinalResult.DescAverageValueString));
                            npoiValueList.Add(new NPOIValue(InfoSheetName, 3 + i, 31, presureDateFinalResult.MaxReadingErrorString));
                            npoiValueList.Add(new NPOIValue(InfoSheetName, 3 + i, 32, presureDateFinalResult.MaxHysteresisErrorString));
                            npoiValueList.Add(new NPOIValue(InfoSheetName, 3 + i, 33, presureDateFinalResult.MaxStabilityErrorString));
                            i++;
                        }
                    }
                }
            }

            return npoiValueList;
        }

        /// <summary>
        /// 需要重写，导出sheetName表项数据 
        /// </summary>
        /// <param name="testDataBase"></param>
        /// <param name="sheetName"></param>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            // Builds a fresh list instead of calling the base, so only the cells added below are
            // produced for this sheet; a non-matching test data type yields an empty list.
            var npoiValueList = new List<NPOIValue>();
            var testData = testDataBase as JJG875_2019_TestData;
            // Column 1 holds the appearance, insulation, zero shift and stability items. Column 3
            // holds static pressure zero, reading error and hysteresis, column 7 the percent
            // forms, column 4 the failure text, and columns 10 to 14 the individual zero shift
            // readings. Several values appear twice, once as the stored string and once passed
            // through ConvertToStringWithoutUnit: for example, MaxZeroShiftValueErrorStr is at row
            // 8 and its unitless form at row 6.
            if (testData != null)
            {
                //外观检查检定项                                                          
                npoiValueList.Add(new NPOIValue(sheetName, 2, 1,
                    GetCalItemSettingTxt(testData.TestItemOfAppearanceCheckWithCode)));
                //绝缘电阻检定项
                npoiValueList.Add(new NPOIValue(sheetName, 4, 1,
                    GetCalItemSettingTxt(testData.TestItemOfInsulationResistanceWithCode)));
                //绝缘电阻数值
                npoiValueList.Add(new NPOIValue(sheetName, 5, 1,
                    testData.InsulationResistanceValue));
                //零位漂移
                npoiValueList.Add(new NPOIValue(sheetName, 6, 1,
                    ConvertToStringWithoutUnit(testData.MaxZeroShiftValueErrorStr)));
                //零位漂移检定项
                npoiValueList.Add(new NPOIValue(sheetName, 7, 1,
                    GetCalItemSettingTxt(testData.TestItemOfZeroShiftWithCode)));
                //零位漂移计算值
                npoiValueList.Add(new NPOIValue(sheetName, 8, 1,
                    testData.MaxZeroShiftValueErrorStr));
                //零位漂移允许值
                npoiValueList.Add(new NPOIValue(sheetName, 9, 1,
                    testData.ToleranceOfZeroShiftValueStr));
                //零位漂移允许值2
                npoiValueList.Add(new NPOIValue(sheetName, 10, 1,
                    ConvertToStringWithoutUnit(testData.ToleranceOfZeroShiftValueStr)));
                //稳定性检定项
                npoiValueList.Add(new NPOIValue(sheetName, 11, 1,
                    GetCalItemSettingTxt(testData.TestItemOfStabilityWithCode)));
                //稳定性
                npoiValueList.Add(new NPOIValue(sheetName, 12, 1,
                    testData.MaxStabilityValueErrorStr));
                //稳定性允许值
                npoiValueList.Add(new NPOIValue(sheetName, 13, 1,
                    testData.ToleranceOfStabilityStr));
                //稳定性波动量
                npoiValueList.Add(new NPOIValue(sheetName, 14, 1,
                    ConvertToStringWithoutUnit(testData.MaxStabilityValueErrorStr)));
                //稳定性波动量允许值
                npoiValueList.Add(new NPOIValue(sheetName, 15, 1,
                    ConvertToStringWithoutUnit(testData.ToleranceOfStabilityStr)));

                //静压零位误差检定项
                npoiValueList.Add(new NPOIValue(sheetName, 2, 3,
                    GetCalItemSettingTxt(testData.TestItemOfStaticPressureZeroWithCode)));
                //静压值
                npoiValueList.Add(new NPOIValue(sheetName, 3, 3,
                    testData.StaticPressure));
                //静压零位差值
                npoiValueList.Add(new NPOIValue(sheetName, 4, 3,
                    testData.MaxStaticPressureZeroErrorStr));
                //静压零位误差
                npoiValueList.Add(new NPOIValue(sheetName, 5, 3,
                    testData.ToleranceOfStaticPressureZeroStr));
                //最大示值误差
                npoiValueList.Add(new NPOIValue(sheetName, 6, 3,
                    ConvertToStringWithoutUnit(testData.MaxReadingErrorStr)));
                //示值误差检定项
                npoiValueList.Add(new NPOIValue(sheetName, 7, 3,
                    GetCalItemSettingTxt(testData.TestItemOfReadingErrorWithCode)));
                //示值误差
                npoiValueList.Add(new NPOIValue(sheetName, 8, 3,
                    testData.MaxReadingErrorStr));
                //示值允许误差
                npoiValueList.Add(new NPOIValue(sheetName, 9, 3,
                    testData.ToleranceOfReadingStr));
                //允许示值误差
                npoiValueList.Add(new NPOIValue(sheetName, 10, 3,
                    ConvertToStringWithoutUnit(testData.ToleranceOfReadingStr)));
                //回程误差检定项
                npoiValueList.Add(new NPOIValue(sheetName, 11, 3,
                     GetCalItemSettingTxt(testData.TestItemOfHysteresisErrorWithCode)));
                //回程误差
                npoiValueList.Add(new NPOIValue(sheetName, 12, 3,
                             testData.MaxHysteresisErrorStr));
                //允许回程误差
                npoiValueList.Add(new NPOIValue(sheetName, 13, 3,
                    testData.ToleranceOfHysteresisErrorStr));
                //回程误差
                npoiValueList.Add(new NPOIValue(sheetName, 14, 3,
                    ConvertToStringWithoutUnit(testData.MaxHysteresisErrorStr)));
                //允许回程误差2 
                npoiValueList.Add(new NPOIValue(sheetName, 15, 3,
                    ConvertToStringWithoutUnit(testData.ToleranceOfHysteresisErrorStr)));
                //最大静压零位差值
                npoiValueList.Add(new NPOIValue(sheetName, 16, 3,
                    ConvertToStringWithoutUnit(testData.MaxStaticPressureZeroErrorStr)));
                //允许静压零位差值
                npoiValueList.Add(new NPOIValue(sheetName, 17, 3,
                    ConvertToStringWithoutUnit(testData.ToleranceOfStaticPressureZeroStr)));

                //允许误差
                npoiValueList.Add(new NPOIValue(sheetName, 2, 7,
                    testData.ToleranceOfReadingPercentStr));
                //示值误差
                npoiValueList.Add(new NPOIValue(sheetName, 3, 7,
                    testData.MaxReadingErrorPercentStr));
                //允许回程误差
                npoiValueList.Add(new NPOIValue(sheetName, 5, 7,
                    testData.ToleranceOfHysteresisErrorPercentStr));
                //回程误差
                npoiValueList.Add(new NPOIValue(sheetName, 6, 7,
                    testData.MaxHysteresisErrorPercentStr));
                //允许零位差值
                npoiValueList.Add(new NPOIValue(sheetName, 8, 7,
                    testData.ToleranceOfZeroShiftValuePercentStr));
                //零位差值
                npoiValueList.Add(new NPOIValue(sheetName, 9, 7,
                    testData.MaxZeroShiftValueErrorPercentStr));
                //允许静压零位误差
                npoiValueList.Add(new NPOIValue(sheetName, 11, 7,
                    testData.ToleranceOfStaticPressureZeroPercentStr));
                //静压零位误差
                npoiValueList.Add(new NPOIValue(sheetName, 12, 7,
                    testData.MaxStaticPressureZeroErrorPercentStr));
                //允许波动量
                npoiValueList.Add(new NPOIValue(sheetName, 14, 7,
                    testData.ToleranceOfStabilityPercentStr));
                //波动量
                npoiValueList.Add(new NPOIValue(sheetName, 15, 7,
                    testData.MaxStabilityValueErrorPercentStr));

                // 不合格内容
                npoiValueList.Add(new NPOIValue(sheetName, 2, 4,
                    testData.NoPassContent));

                //第一次零位差值
                npoiValueList.Add(new NPOIValue(sheetName, 2, 10,
                    testData.FirstZeroShiftValue));
                //第二次零位差值
                npoiValueList.Add(new NPOIValue(sheetName, 2, 11,
                    testData.SecondZeroShiftValue));
                //第三次零位差值
                npoiValueList.Add(new NPOIValue(sheetName, 2, 12,
                    testData.ThirdZeroShiftValue));
                //第四次零位差值
                npoiValueList.Add(new NPOIValue(sheetName, 2, 13,
                    testData.FourthZeroShiftValue));
                //第五次零位差值
                npoiValueList.Add(new NPOIValue(sheetName, 2, 14,
                    testData.FifthZeroShiftValue));

                //第一次静压零位差值
                npoiValueList.Add(new NPOIValue(sheetName, 8, 10,
                    testData.FirstStaticPressureZeroValue));
                //第二次静压零位差值
                npoiValueList.Add(new NPOIValue(sheetName, 8, 11,
                    testData.SecondStaticPressureZeroValue));
                //第三次静压零位差值
                npoiValueList.Add(new NPOIValue(sheetName, 8, 12,
                    testData.ThirdStaticPressureZeroValue));

            }

            return npoiValueList;
        }

        /// <summary>
        /// 需要重写，导出sheetName测试项数据 
        /// </summary>
        /// <param name="testDataBase"></param>
        /// <param name="sheetName"></param>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            //处理实验数据
            var valueList = new List<NPOIValue>();
            // Same cast as in the other overrides; for any other test data type the returned list
            // stays empty.
            var testData = testDataBase as JJG875_2019_TestData;
            if (testData != null)
            {
                // Per-reading rows are written only when readings exist. The final-result and
                // stability sections below are checked separately and can still be written when
                // this list is empty.
                if (testData.PressureData != null && testData.PressureData.Count > 0)
                {
                    // The row formula below treats index i as point i / Cycles and cycle i %
                    // Cycles. Each cycle gets its own block of INTERVALSROWNUMBER (35) rows
                    // starting at FIRSTLINE (24), and each point gets one row inside that block.
                    // With Cycles = 2: i = 0 goes to row 24, i = 1 to row 59, i = 2 to row 25 and
                    // i = 3 to row 60. Profile.Cycles must be non-zero, since it is used as a
                    // divisor.
                    for (int i = 0; i < testData.PressureData.Count; i++)
                    {
                        var setPointData = testData.PressureData[i];
                        // A null entry is skipped but i still advances, so later entries keep
                        // their computed rows instead of moving up to fill the gap.
                        if (setPointData == null)
                        {
                            continue;
                        }
                        //起始位置,跳行
                        var startRow = FIRSTLINE
                            + i / testData.Profile.Cycles
                            + i % testData.Profile.Cycles * INTERVALSROWNUMBER;
                        // An entry whose CycleNumber is above 3 is moved down one further 35-row
                        // block on top of the formula: a row of 24 becomes 59.
                        if (setPointData?.CycleNumber > 3)
                        { //需要考虑第三次读数
                            startRow += INTERVALSROWNUMBER;
                        }

                        //Pressure_CalibrationPoint 检定点
                        valueList.Add(new NPOIValue(sheetName, startRow, 1, setPointData.CalibrationPoint.SequenceNumber));
                        // From here each row puts ascending values before descending ones:
                        // reference values in columns 3 and 4, gauge readings in 5 and 6, and
                        // reading errors in 8 and 9. The reading tolerance goes in column 7 and
                        // the combined reading error in column 10.
                        valueList.Add(new NPOIValue(sheetName, startRow, 2, setPointData.CalibrationPoint.BindingSetPoint));
                        //Pressure_StandardValue 基准值
                        valueList.Add(new NPOIValue(sheetName, startRow, 3, setPointData.AscRefValueString));
                        valueList.Add(new NPOIValue(sheetName, startRow, 4, setPointData.DescRefValueString));
                        //Pressure_ReadValue 读示值
                        valueList.Add(new NPOIValue(sheetName, startRow, 5, setPointData.AscUUTValueString));
                        valueList.Add(new NPOIValue(sheetName, startRow, 6, setPointData.DescUUTValueString));
                        //Pressure_ReadValueError 示值误差
                        valueList.Add(new NPOIValue(sheetName, startRow, 7, setPointData.ToleranceOfReadingString));
                        valueList.Add(new NPOIValue(sheetName, startRow, 8, setPointData.AscReadingErrorString));
                        valueList.Add(new NPOIValue(sheetName, startRow, 9, setPointData.DescReadingErrorString));
                        valueList.Add(new NPOIValue(sheetName, startRow, 10, setPointData.ReadingErrorString));
                        //Pressure_ReturnError 回程误差
                        valueList.Add(new NPOIValue(sheetName, startRow, 11, setPointData.ToleranceOfHysteresisError));
                        // After the hysteresis error in column 12, columns 13 to 18 are not
                        // written in these rows. The ascending and descending correction values go
                        // to columns 19 and 20, and the altitude correction to column 21.
                        valueList.Add(new NPOIValue(sheetName, startRow, 12, setPointData.HysteresisErrorString));

                        //上行静压零位误差
                        valueList.Add(new NPOIValue(sheetName, startRow, 19, setPointData.AscUUTCorrectionValueString));
                        //下行静压零位误差
                        valueList.Add(new NPOIValue(sheetName, startRow, 20, setPointData.DescUUTCorrectionValueString));

                        //海拔高度修正值
                        valueList.Add(new NPOIValue(sheetName, startRow, 21, setPointData.AltitudeCorrectionString));
                    }
                }

                //处理最终结果
                if (testData.PressureDataFinalResult != null && testData.PressureDataFinalResult.Count > 0)
                {
                    // The final-result table starts at FINALRESULTROWNUMBER (130) with one row per
                    // non-null result, independent of the per-reading block positions above.
                    var j = FINALRESULTROWNUMBER;//最终结果从130行开始
                    foreach (var pointFinalResult in testData.PressureDataFinalResult)
                    {
                        // Null results are skipped without advancing j, so rows stay contiguous:
                        // [A, null, B] puts A at row 130 and B at row 131.
                        if (pointFinalResult == null)
                        {
                            continue;
                        }
                        // Columns 1 to 9 and 11 to 14 hold the point's summary: averages, largest
                        // errors, pass results and the gauge readings at the largest error. Column
                        // 10 is not written here; the stability section below fills it on these
                        // same rows.
                        valueList.Add(new NPOIValue(sheetName, j, 1, pointFinalResult.CalibrationPoint.SequenceNumber));
                        valueList.Add(new NPOIValue(sheetName, j, 2, pointFinalResult.CalibrationPoint.BindingSetPoint));
                        //设定点 Asc平均值x 下降平均值
                        valueList.Add(new NPOIValue(sheetName, j, 3, pointFinalResult.AscAverageValueString));
                        valueList.Add(new NPOIValue(sheetName, j, 4, pointFinalResult.DescAverageValueString));
                        //最大示值误差 
                        valueList.Add(new NPOIValue(sheetName, j, 5, pointFinalResult.MaxReadingErrorString));
                        //最大回程误差
                        valueList.Add(new NPOIValue(sheetName, j, 6, pointFinalResult.MaxHysteresisErrorString));
                        //波动量（最大误差）
                        valueList.Add(new NPOIValue(sheetName, j, 7, pointFinalResult.MaxStabilityErrorString));
                        //示值误差判定结果
                        valueList.Add(new NPOIValue(sheetName, j, 8, pointFinalResult.IsReadingErrorPass));
                        //回程误差判定结果
                        valueList.Add(new NPOIValue(sheetName, j, 9, pointFinalResult.IsHysteresisErrorPass));
                        //上下行平均值的算术平均值
                        valueList.Add(new NPOIValue(sheetName, j, 11, pointFinalResult.AverageValueOfAscDescAverageString));
                        //最大误差上行输入值
                        valueList.Add(new NPOIValue(sheetName, j, 12, pointFinalResult.AscUUTValueAtMaxErrorString));
                        //最大误差下行输入值
                        valueList.Add(new NPOIValue(sheetName, j, 13, pointFinalResult.DescUUTValueAtMaxErrorString));
                        //最大误差输入值
                        valueList.Add(new NPOIValue(sheetName, j, 14, pointFinalResult.UUTValueAtMaxErrorString));
                        //压力校准器平均值
                        var jjg875 = pointFinalResult as DigitalPressureGaugeSetPointFinalResult;
                        // Only results of type DigitalPressureGaugeSetPointFinalResult supply the
                        // averaged reference and averaged reading error values. For any other
                        // result type, columns 34 to 36 stay empty, while column 37 is written for
                        // every result.
                        if (jjg875 != null)
                        {
                            valueList.Add(new NPOIValue(sheetName, j, 34, jjg875.AverageRefValueString));
                            valueList.Add(new NPOIValue(sheetName, j, 35, jjg875.AverageReadingErrorString));
                            valueList.Add(new NPOIValue(sheetName, j, 36, jjg875.AverageReadingErrorModString));
                        }
                        //被检数字压力计重复性
                        valueList.Add(new NPOIValue(sheetName, j, 37, pointFinalResult.DUTRepeatabilityString));

                        // The uncertainty columns are written only when both the Uncertainty
                        // object and its value exist; the ?. operator turns a missing object into
                        // null, so one check covers both. Column 24 derives the standard
                        // uncertainty by dividing the expanded value by the coverage factor K: an
                        // expanded value of 0.04 with K = 2 gives 0.02. Column 25 holds K, column
                        // 26 the expanded number, and columns 27 and 28 further forms taken from
                        // the same object.
                        if (pointFinalResult.Uncertainty?.Uncertainty != null)
                        {
                            //标准不确定度uc
                            valueList.Add(new NPOIValue(sheetName, j, 24,
                                pointFinalResult.Uncertainty.Uncertainty.Value / pointFinalResult.Uncertainty.K));
                            //覆盖因子
                            valueList.Add(new NPOIValue(sheetName, j, 25,
                                pointFinalResult.Uncertainty.K));
                            //扩展不确定度数值
                            valueList.Add(new NPOIValue(sheetName, j, 26,
                                pointFinalResult.Uncertainty.Uncertainty.Value));
                            //扩展不确定度String
                            valueList.Add(new NPOIValue(sheetName, j, 27,
                                pointFinalResult.Uncertainty.EUncertaintyString));
                            //扩展不确定度String
                            valueList.Add(new NPOIValue(sheetName, j, 28,
                                pointFinalResult.Uncertainty.UncertaintyValue));
                        }

                        // j advances only after a result has been written, so the next non-null
                        // result takes the following row.
                        j++;
                    }
                }

                //处理稳定性检定数据
                if (testData.IsCheckStability && testData.StabilitySetPointDataList != null
                    && testData.StabilitySetPointDataList.Count > 0)
                {
                    // Stability rows restart at row 130 and so share rows with the final-result
                    // table, using columns 10 and 15 to 22, which that table does not write. The
                    // n-th non-null stability entry lands on the same row as the n-th non-null
                    // final result, so the two lists are paired only by position.
                    var j = FINALRESULTROWNUMBER;//最终结果从130行开始
                    foreach (var setPointData in testData.StabilitySetPointDataList)
                    {
                        // Skipped entries do not advance j, matching the final-result loop.
                        if (setPointData == null)
                        {
                            continue;
                        }
                        //稳定性检定结果
                        valueList.Add(new NPOIValue(sheetName, j, 10, setPointData.IsStabilityPass));
                        //上行读示值
                        valueList.Add(new NPOIValue(sheetName, j, 15, setPointData.AscUUTValueString));
                        //下行读示值
                        valueList.Add(new NPOIValue(sheetName, j, 16, setPointData.DescUUTValueString));
                        //上行上一次读示值
                        valueList.Add(new NPOIValue(sheetName, j, 17, setPointData.AscUUTValueLastTimeString));
                        //下行上一次读示值
                        valueList.Add(new NPOIValue(sheetName, j, 18, setPointData.DescUUTValueLastTimeString));

                        //允许波动量
                        valueList.Add(new NPOIValue(sheetName, j, 19, setPointData.ToleranceOfStabilityError));
                        //上行波动量
                        valueList.Add(new NPOIValue(sheetName, j, 20, setPointData.AscStabilityErrorString));
                        //下行波动量
                        valueList.Add(new NPOIValue(sheetName, j, 21, setPointData.DescStabilityErrorString));
                        //最大波动量
                        valueList.Add(new NPOIValue(sheetName, j, 22, setPointData.StabilityErrorString));

                        // Moves to the next row only after a stability entry was written.
                        j++;
                    }
                }
            }

            // Holds the per-reading, final-result and stability cells in that order, or nothing
            // when the cast failed.
            return valueList;
        }
    }
}
