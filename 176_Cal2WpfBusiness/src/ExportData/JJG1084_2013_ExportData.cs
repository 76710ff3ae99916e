/*
 * Turns a JJG1084_2013 pressure calibration record into a list of NPOIValue cell writes (sheet,
 * row, column, value) for the spreadsheet template. It overrides hooks of PressureExportDataBase.
 * The two info-sheet result methods read the inherited TestData, and the UUT method reads
 * CalRecord. The two data-sheet methods get the test data and sheet name as arguments. UUT and
 * result info extend the base method's list; the result-data and data-sheet methods build new
 * lists. Whenever a cast to the expected type fails, a method adds nothing of its own.
 */
using System;
using System.Collections.Generic;
using Cal2.Wpf.Helpers;
using Cal2.DomainModel.Common;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Only the cell layout is defined here; the output lists are consumed through the
    /// PressureExportDataBase overrides.
    /// </summary>
    public class JJG1084_2013_ExportData : PressureExportDataBase
    {
        /// <summary>
        /// Starts from the base result entries and adds status texts in column 20 at rows 7 to 17
        /// (odd rows only). Notes for the first two items go in column 21.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // 添加基类的东西
            List<NPOIValue> infoResults = base.GetInfo_CalibrationResultInfo();

            // The as-cast yields null when TestData is some other test-data type, and then only
            // the base entries are returned.
            var jjg1084_2013_TestData = TestData as JJG1084_2013_TestData;
            if (jjg1084_2013_TestData != null)
            {
                // 外观检查 和 功能检查 均通过（或未检）时为通过
                CalibrationRecordTestItemStatus appearanceAndFunctionStatus =
                    (jjg1084_2013_TestData.TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.Pass || jjg1084_2013_TestData.TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.NotCalibration) &&
                    (jjg1084_2013_TestData.TestItemOfFunction == CalibrationRecordTestItemStatus.Pass || jjg1084_2013_TestData.TestItemOfFunction == CalibrationRecordTestItemStatus.NotCalibration) ?
                    CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;

                // 仪器外观检查、功能检查
                infoResults.Add(new NPOIValue(InfoSheetName, 7, 20, GetCalItemSettingTxt(jjg1084_2013_TestData.TestItemOfAppearanceCheckWithCode)));
                infoResults.Add(new NPOIValue(InfoSheetName, 9, 20, GetCalItemSettingTxt(jjg1084_2013_TestData.TestItemOfFunctionWithCode)));

                // Row 11 shows one combined status for appearance and function. It is Pass only
                // when each of the two is Pass or NotCalibration, so Pass plus NotCalibration
                // gives Pass while Pass plus UnPass gives UnPass.
                infoResults.Add(new NPOIValue(InfoSheetName, 11, 20, GetCalItemSettingTxt(appearanceAndFunctionStatus, "AppearanceCheck", true)));
                infoResults.Add(new NPOIValue(InfoSheetName, 13, 20, GetCalItemSettingTxt(jjg1084_2013_TestData.TestItemOfReadingErrorWithCode)));
                infoResults.Add(new NPOIValue(InfoSheetName, 15, 20, GetCalItemSettingTxt(jjg1084_2013_TestData.TestItemOfHysteresisErrorWithCode)));
                infoResults.Add(new NPOIValue(InfoSheetName, 17, 20, GetCalItemSettingTxt(jjg1084_2013_TestData.TestItemOfStabilityWithCode)));

                // The Note values are read without a null check, so both WithCode objects must be
                // non-null here or a NullReferenceException is thrown.
                infoResults.Add(new NPOIValue(InfoSheetName, 7, 21, jjg1084_2013_TestData.TestItemOfAppearanceCheckWithCode.Note));
                infoResults.Add(new NPOIValue(InfoSheetName, 9, 21, jjg1084_2013_TestData.TestItemOfFunctionWithCode.Note));
            }

            return infoResults;
        }

        /// <summary>
        /// Writes one info-sheet row per set point, starting at row 3, with the point number and
        /// four averaged strings in columns 23 to 27.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            var infoResults = new List<NPOIValue>();// 组织数据

            var jjg1084_2013_TestData = TestData as JJG1084_2013_TestData;
            // As in GetData_TestDataInfo, a missing SetPointResult writes no rows.
            if (jjg1084_2013_TestData != null && jjg1084_2013_TestData.SetPointResult != null)
            {
                for (int i = 0; i < jjg1084_2013_TestData.SetPointResult.Count; i++)
                {
                    // The row comes from the list index, not from a count of written rows. If
                    // index 2 is null, row 5 stays empty and the next point still lands on row 6.
                    int row = 3 + i;
                    DigitalBarometerSetPointFinalResult setPointResult = jjg1084_2013_TestData.SetPointResult[i];
                    if (setPointResult == null)
                    {
                        continue;// 不存在该检定点，则不处理
                    }

                    // The point number is i + 1, so numbering keeps gaps left by skipped null
                    // entries.
                    infoResults.Add(new NPOIValue(InfoSheetName, row, 23, i + 1));
                    infoResults.Add(new NPOIValue(InfoSheetName, row, 24, setPointResult.AverageRefValueString));
                    infoResults.Add(new NPOIValue(InfoSheetName, row, 25, setPointResult.AverageValueOfAscDescAverageString));
                    infoResults.Add(new NPOIValue(InfoSheetName, row, 26, setPointResult.AverageReadingErrorString));
                    infoResults.Add(new NPOIValue(InfoSheetName, row, 27, setPointResult.AverageReadingErrorModString));
                }
            }
            return infoResults;
        }

        /// <summary>
        /// Takes the base UUT index entries and overrides two cells, but only when the UUT info is
        /// a PressureGaugeInfo.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            // 添加基类的东西
            List<NPOIValue> infoResults = base.GetInfo_UUTInfo_UUTIndexInfo();

            // For any other UUT info type the base list is returned unchanged.
            var uutInfo = CalRecord.UUTInfo as PressureGaugeInfo;
            if (uutInfo != null)
            {
                // 量程范围 对压力表而言，往往需要特殊拼装，另外还有单位需要指定到量程范围的单位上
                infoResults.RemoveAll(v => v.SheetName == InfoSheetName && v.Row == 7 && v.Column == 3);
                infoResults.Add(new NPOIValue(InfoSheetName, 7, 3, uutInfo.Range));

                // 单位 取量程范围的单位
                infoResults.RemoveAll(v => v.SheetName == InfoSheetName && v.Row == 13 && v.Column == 3);
                // The unit is taken from Range, so Range must be non-null here even though row 7
                // would accept a null value.
                infoResults.Add(new NPOIValue(InfoSheetName, 13, 3, uutInfo.Range.Unit));
            }
            return infoResults;
        }

        /// <summary>
        /// Fills the data sheet's test-item block. Limit and maximum strings go in column 1, rows 2
        /// to 8. Item status texts go in column 3, rows 2 to 12, followed by extra flags at rows
        /// 14, 16 and 21, and the no-pass text at (2,4).
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> infoResults = new List<NPOIValue>();

            var jjg1084_2013_TestData = testDataBase as JJG1084_2013_TestData;
            // A failed cast returns an empty list, so nothing is written for this block.
            if (jjg1084_2013_TestData != null)
            {
                // 外观检查 和 功能检查 均通过（或未检）时为通过
                CalibrationRecordTestItemStatus appearanceAndFunctionStatus =
                    (jjg1084_2013_TestData.TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.Pass || jjg1084_2013_TestData.TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.NotCalibration) &&
                    (jjg1084_2013_TestData.TestItemOfFunction == CalibrationRecordTestItemStatus.Pass || jjg1084_2013_TestData.TestItemOfFunction == CalibrationRecordTestItemStatus.NotCalibration) ?
                    CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;

                infoResults.Add(new NPOIValue(sheetName, 2, 1, jjg1084_2013_TestData.ToleranceOfReadingStr));
                infoResults.Add(new NPOIValue(sheetName, 4, 1, jjg1084_2013_TestData.MaxReadingErrorStr));
                infoResults.Add(new NPOIValue(sheetName, 6, 1, jjg1084_2013_TestData.MaxHysteresisErrorStr));
                infoResults.Add(new NPOIValue(sheetName, 8, 1, jjg1084_2013_TestData.MaxStabilityValueErrorStr));

                infoResults.Add(new NPOIValue(sheetName, 2, 3, GetCalItemSettingTxt(jjg1084_2013_TestData.TestItemOfAppearanceCheckWithCode)));
                infoResults.Add(new NPOIValue(sheetName, 4, 3, GetCalItemSettingTxt(jjg1084_2013_TestData.TestItemOfFunctionWithCode)));

                // This uses the same combination rule as the info sheet, so both sheets show the
                // same appearance-and-function status.
                infoResults.Add(new NPOIValue(sheetName, 6, 3, GetCalItemSettingTxt(appearanceAndFunctionStatus, "AppearanceCheck", true)));
                infoResults.Add(new NPOIValue(sheetName, 8, 3, GetCalItemSettingTxt(jjg1084_2013_TestData.TestItemOfReadingErrorWithCode)));
                infoResults.Add(new NPOIValue(sheetName, 10, 3, GetCalItemSettingTxt(jjg1084_2013_TestData.TestItemOfHysteresisErrorWithCode)));
                infoResults.Add(new NPOIValue(sheetName, 12, 3, GetCalItemSettingTxt(jjg1084_2013_TestData.TestItemOfStabilityWithCode)));

                infoResults.Add(new NPOIValue(sheetName, 14, 3, jjg1084_2013_TestData.ReadingValueHasBeenModified)); // “示值误差”项目是否修改
                // This dereferences UUTInfo on the test data, which must therefore be non-null.
                infoResults.Add(new NPOIValue(sheetName, 16, 3, jjg1084_2013_TestData.UUTInfo.ServiceCondition)); // 使用状况

                infoResults.Add(new NPOIValue(sheetName, 21, 3, GetCalItemSettingTxt(jjg1084_2013_TestData.TestResultWithCode)));

                infoResults.Add(new NPOIValue(sheetName, 2, 4, jjg1084_2013_TestData.NoPassContent));
            }
            return infoResults;
        }

        /// <summary>
        /// Writes per-set-point measurement rows starting at row 31 and correction rows starting at
        /// row 64, both indexed by the set point's position in the list.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            // 获取数据
            List<NPOIValue> infoResults = new List<NPOIValue>();
            var jjg1084_2013_TestData = testDataBase as JJG1084_2013_TestData;

            if (jjg1084_2013_TestData != null)
            {
                // A null or empty SetPointResult writes nothing, and the empty list is returned.
                if (jjg1084_2013_TestData.SetPointResult != null && jjg1084_2013_TestData.SetPointResult.Count > 0)
                {
                    for (int i = 0; i < jjg1084_2013_TestData.SetPointResult.Count; i++)
                    {
                        DigitalBarometerSetPointFinalResult setPointResult = jjg1084_2013_TestData.SetPointResult[i];
                        if (setPointResult == null)
                        {
                            continue;
                        }

                        // As in the info sheet, a skipped null entry leaves its row blank instead
                        // of shifting later points up.
                        int row = 31 + i; // 数据从31 行开始 A 列
                        infoResults.Add(new NPOIValue(sheetName, row, 0, i + 1));
                        infoResults.Add(new NPOIValue(sheetName, row, 1, setPointResult.CalibrationPoint.BindingSetPoint));

                        // 升降 参考值 被测值
                        if (setPointResult.SetPointDataList != null && setPointResult.SetPointDataList.Count > 0)
                        {
                            for (int j = 0; j < setPointResult.SetPointDataList.Count; j++)
                            {
                                // Each cycle takes four adjacent columns: ascending reference,
                                // ascending UUT, descending reference, descending UUT.
                                int column = 18 + 4 * j;

                                // The first two cycles are moved next to the set point, and later
                                // cycles continue from column 26. For j = 0 the start is 18 - 16 =
                                // 2 (columns 2 to 5), for j = 1 it is 6 (columns 6 to 9), for j =
                                // 2 it is 26, and for j = 3 it is 30. This keeps columns 10 to 22
                                // free for the summary values written below.
                                column = j < 2 ? column - 16 : column;

                                infoResults.Add(new NPOIValue(sheetName, row, column + 0, setPointResult.SetPointDataList[j].AscRefValueString));
                                infoResults.Add(new NPOIValue(sheetName, row, column + 1, setPointResult.SetPointDataList[j].AscUUTValueString));
                                infoResults.Add(new NPOIValue(sheetName, row, column + 2, setPointResult.SetPointDataList[j].DescRefValueString));
                                infoResults.Add(new NPOIValue(sheetName, row, column + 3, setPointResult.SetPointDataList[j].DescUUTValueString));
                            }
                        }

                        // 不确定度
                        if (setPointResult.Uncertainty?.Uncertainty != null)
                        {
                            // The standard uncertainty is recovered by dividing by the coverage
                            // factor. For example, an uncertainty of 0.2 with K = 2 gives 0.1.
                            infoResults.Add(new NPOIValue(sheetName, row, 59, setPointResult.Uncertainty.Uncertainty.Value / setPointResult.Uncertainty.K));      // 原标准不确定度
                            infoResults.Add(new NPOIValue(sheetName, row, 60, setPointResult.Uncertainty.K));                                                     // K
                            infoResults.Add(new NPOIValue(sheetName, row, 61, setPointResult.Uncertainty.Uncertainty.Value));                                      // 不确定度
                            infoResults.Add(new NPOIValue(sheetName, row, 62, setPointResult.Uncertainty.EUncertaintyString));                                     // 扩展不确定度
                            infoResults.Add(new NPOIValue(sheetName, row, 63, setPointResult.Uncertainty.UncertaintyValue));                                       // 不确定度评定结果
                        }

                        // 力源
                        int rowPressureSource = 64 + i; // 数据从64 行开始 A 列
                        // The correction table starts 33 rows below the measurement table (31 to
                        // 64), so point i appears on row 31 + i and on row 64 + i.
                        infoResults.Add(new NPOIValue(sheetName, rowPressureSource, 0, i + 1));
                        infoResults.Add(new NPOIValue(sheetName, rowPressureSource, 1, setPointResult.CalibrationPoint.BindingSetPoint));

                        // 升降 修正值
                        if (setPointResult.SetPointDataList != null && setPointResult.SetPointDataList.Count > 0)
                        {
                            for (int j = 0; j < setPointResult.SetPointDataList.Count; j++)
                            {
                                int columnOffset = 2 * j;

                                // Corrections use two columns per cycle. Cycle 0 fills columns 2
                                // and 3, and cycle 1 fills columns 4 and 5.
                                infoResults.Add(new NPOIValue(sheetName, rowPressureSource, 2 + columnOffset, setPointResult.SetPointDataList[j].AscUUTCorrectionValueString));
                                infoResults.Add(new NPOIValue(sheetName, rowPressureSource, 3 + columnOffset, setPointResult.SetPointDataList[j].DescUUTCorrectionValueString));
                            }
                        }

                        // These summary values share the measurement row. They take columns 10 to
                        // 22, which the cycle columns chosen above never reach.
                        infoResults.Add(new NPOIValue(sheetName, row, 10, setPointResult.AverageRefValueString));                                   // 平均值
                        // Column 11 is always written as the constant 0, not as a value from the
                        // result.
                        infoResults.Add(new NPOIValue(sheetName, row, 11, 0));                                                                      // 被测表平均值读数 和参考值
                        infoResults.Add(new NPOIValue(sheetName, row, 12, setPointResult.AverageValueOfAscDescAverageString));                      // 被测表平均值读数 和被测值
                        infoResults.Add(new NPOIValue(sheetName, row, 13, setPointResult.AltitudeCorrectionString));                                // 海拔修正值
                        infoResults.Add(new NPOIValue(sheetName, row, 14, setPointResult.AscAverageReadingErrorString));                            // 升压示值误差
                        infoResults.Add(new NPOIValue(sheetName, row, 15, setPointResult.DescAverageReadingErrorString));                           // 降压示值误差
                        infoResults.Add(new NPOIValue(sheetName, row, 16, setPointResult.AverageReadingErrorString));                               // 平均示值误差
                        infoResults.Add(new NPOIValue(sheetName, row, 17, setPointResult.MaxofAcsDescAverageReadingErrorString));                   // 升降平均示值误差中的最大值
                        infoResults.Add(new NPOIValue(sheetName, row, 18, setPointResult.MaxHysteresisErrorString));                                // 最大滞后误差
                        infoResults.Add(new NPOIValue(sheetName, row, 19, setPointResult.LatestCycleAverageReadingErrorString));                    // 最近一个周期的示值误差
                        infoResults.Add(new NPOIValue(sheetName, row, 20, setPointResult.MaxStabilityErrorString));                                 // 示值稳定度
                        infoResults.Add(new NPOIValue(sheetName, row, 21, setPointResult.AverageReadingErrorModString));                            // 测量结果的使用
                        infoResults.Add(new NPOIValue(sheetName, row, 22, setPointResult.DUTRepeatabilityString));                                  // 重复性
                    }
                }

            }
            // Entries are returned in the order added. No two entries in this method target the
            // same cell, as long as there are at most eight cycles (column 30 + 4 × ... stays
            // below 59); with more cycles the later cycle columns reach the uncertainty columns
            // starting at 59.
            return infoResults;
        }
    }
}
