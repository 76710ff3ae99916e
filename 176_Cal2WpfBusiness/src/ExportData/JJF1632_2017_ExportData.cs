/*
 * Turns a temperature-switch calibration record into a flat list of spreadsheet cell values for
 * certificate and data-sheet export. Each override builds a list of NPOIValue entries (sheet, row,
 * column, value) at fixed coordinates, usually on top of what the base class returns. Every
 * override first casts the record's test data to JJF1632_2017_TestData. If the cast fails, it
 * returns only the base entries or an empty list. Set-point lists are walked by index, and a null
 * entry ends the walk. The conclusion text uses configured wording first and otherwise falls back
 * to localized pass/fail strings.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures;
using Cal2.SpreadSheet.CertificateTemplate;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Adds the switch-specific fields (set-point error, differential gap, switching readings,
    /// reference device) to the cells produced by TemperatureExportDataBase.
    /// </summary>
    public class JJF1632_2017_ExportData : TemperatureExportDataBase
    {
        /// <summary>
        /// Appends the switch sub-type, both accuracy values and the resolution to the base UUT
        /// index cells.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> values = base.GetInfo_UUTInfo_UUTIndexInfo();
            // Records whose UUT info is not a TemperatureSwitchInfo get the base cells unchanged.
            var info = CalRecord.UUTInfo as TemperatureSwitchInfo;
            if (info != null)
            {
                // The four values go to column 3 on every second row: 13, 15, 17 and 19.
                values.Add(new NPOIValue(InfoSheetName, 13, 3, info.SubUUTType));
                values.Add(new NPOIValue(InfoSheetName, 15, 3, info.Accuracy));
                values.Add(new NPOIValue(InfoSheetName, 17, 3, info.Accuracy2));
                // Resolution is converted to text here, while the other three values are passed as
                // they are.
                values.Add(new NPOIValue(InfoSheetName, 19, 3, info.Resolution.ToString()));
            }
            return values;
        }

        /// <summary>
        /// Starts from an empty list instead of the base result, so no base configuration cells
        /// appear in this export.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<NPOIValue> values = new List<NPOIValue>();

            var testData = this.TestData as JJF1632_2017_TestData;
            if (testData != null)
            {
                // With no set points, none of the three cells is written, including cycles, which
                // does not depend on the list.
                if (testData.TestItemOfSwitch.SetPointDatas != null && testData.TestItemOfSwitch.SetPointDatas.Count > 0)
                {
                    // The unit shown for the whole configuration comes from the first set point
                    // only.
                    values.Add(new NPOIValue(InfoSheetName, 3, 15, testData.TestItemOfSwitch.SetPointDatas.FirstOrDefault().TemperatureSetPoint.Unit));
                    values.Add(new NPOIValue(InfoSheetName, 7, 15, testData.TestItemOfSwitch.CalibrationItemProfile.Cycles));
                    // Writes the number of set points, for example 3 when three points were
                    // configured.
                    values.Add(new NPOIValue(InfoSheetName, 9, 15, testData.TestItemOfSwitch.SetPointDatas.Count));
                }
            }
            return values;
        }

        /// <summary>
        /// Fills the result summary in columns 39 to 41 of the info sheet. Both blocks depend on
        /// the same successful cast.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> values = new List<NPOIValue>();

            var testData = this.TestData as JJF1632_2017_TestData;
            if (testData != null)
            {
                // Row 3 holds the business type name in column 39 and the no-pass text in column
                // 41.
                values.Add(new NPOIValue(InfoSheetName, 3, 39, Certificate.BusinessType.TypeName));
                values.Add(new NPOIValue(InfoSheetName, 3, 41, testData.NoPassContent));
            }

            if (testData != null)
            {
                // Layout from this base cell: setting texts at rows 7 and 9 of column 39, their
                // notes beside them in column 40, then one value on every second row from 11 to
                // 21. Rows 11 and 13 hold the set-point error and its tolerance. Row 15 holds the
                // differential-gap error, and rows 17, 19 and 21 hold its lower, upper and
                // combined tolerance.
                int row = 7;
                int column = 39;
                values.Add(new NPOIValue(InfoSheetName, row, column, GetCalItemSettingTxt(testData.TestItemOfSwitch.TestItemOfSetPointError)));
                values.Add(new NPOIValue(InfoSheetName, row + 2, column, GetCalItemSettingTxt(testData.TestItemOfSwitch.TestItemOfDifferentialGap)));
                values.Add(new NPOIValue(InfoSheetName, row, column + 1, testData.TestItemOfSwitch.TestItemOfSetPointError.Note));
                values.Add(new NPOIValue(InfoSheetName, row + 2, column + 1, testData.TestItemOfSwitch.TestItemOfDifferentialGap.Note));
                values.Add(new NPOIValue(InfoSheetName, row + 4, column, testData.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr));
                values.Add(new NPOIValue(InfoSheetName, row + 6, column, testData.TestItemOfSwitch.TestItemOfSetPointError.Tolerance.BindingString));
                values.Add(new NPOIValue(InfoSheetName, row + 8, column, testData.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr));
                values.Add(new NPOIValue(InfoSheetName, row + 10, column, testData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.LowerString));
                values.Add(new NPOIValue(InfoSheetName, row + 12, column, testData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.UpperString));
                values.Add(new NPOIValue(InfoSheetName, row + 14, column, testData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.BindingString));
            }
            return values;
        }

        /// <summary>
        /// Appends one row per set point to the base result data, starting at row 3, in columns 43
        /// to 47.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            List<NPOIValue> values = base.GetInfo_CalibrationResultData();

            var testData = this.TestData as JJF1632_2017_TestData;
            if (testData == null) return values;
            int row = 3;
            int column = 43;
            // Set point i goes to row 3 + i, so the third point (i = 2) lands on row 5. Columns 43
            // to 45 hold the set point, its error and its differential gap. For High or HighAndLow
            // control, columns 46 and 47 hold the high and then the low switching average. For any
            // other control type the two are swapped.
            for (int i = 0; i < testData.TestItemOfSwitch.SetPointDatas.Count; i++)
            {
                var SetPointData = testData.TestItemOfSwitch.SetPointDatas[i];
                // A null entry ends the loop, so later set points are not exported even if they
                // are present.
                if (SetPointData == null)
                {
                    break;
                }
                //Calibration Point/设定点
                values.Add(new NPOIValue(InfoSheetName, row + i, column, SetPointData.CalibrationPoint.BindingSetPoint));
                //Sum of Absolute value of error/示值误差绝对值之和
                values.Add(new NPOIValue(InfoSheetName, row + i, column + 1, SetPointData.SetPointErrorString));
                //Differential /回差
                values.Add(new NPOIValue(InfoSheetName, row + i, column + 2, SetPointData.DifferentialGapString));
                //Set Point
                if ((testData.TestItemOfSwitch.SetPointDatas[i].CalibrationPoint as TemperatureSwitchCalPointInfo).ControlType == TemperatureSwitchControlType.High ||
                    (testData.TestItemOfSwitch.SetPointDatas[i].CalibrationPoint as TemperatureSwitchCalPointInfo).ControlType == TemperatureSwitchControlType.HighAndLow)
                {
                    //High Switching Value Average/高位平均接点
                    values.Add(new NPOIValue(InfoSheetName, row + i, column + 3, SetPointData.HighSwitchingValueAverageString));
                    //Low Switching Value Average/低位平均接点
                    values.Add(new NPOIValue(InfoSheetName, row + i, column + 4, SetPointData.LowSwitchingValueAverageString));
                }
                else
                {
                    //Low Switching Value Average/低位平均接点
                    values.Add(new NPOIValue(InfoSheetName, row + i, column + 3, SetPointData.LowSwitchingValueAverageString));
                    //High Switching Value Average/高位平均接点
                    values.Add(new NPOIValue(InfoSheetName, row + i, column + 4, SetPointData.HighSwitchingValueAverageString));
                }
            }

            return values;
        }

        /// <summary>
        /// Adds the switch test-item summary to a data sheet. Error and tolerance values go in
        /// column 2, rows 2 to 7, and the two setting texts go in column 6, rows 2 and 3.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> values = base.GetData_TestItemInfo(testDataBase, sheetName);

            var testData = testDataBase as JJF1632_2017_TestData;
            if (testData != null)
            {
                values.Add(new NPOIValue(sheetName, 2, 2, testData.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr));
                values.Add(new NPOIValue(sheetName, 3, 2, testData.TestItemOfSwitch.TestItemOfSetPointError.Tolerance.BindingString));
                values.Add(new NPOIValue(sheetName, 4, 2, testData.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr));
                values.Add(new NPOIValue(sheetName, 5, 2, testData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.LowerString));
                values.Add(new NPOIValue(sheetName, 6, 2, testData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.UpperString));
                // Row 7 holds the largest dead-band deviation across the switch test item, as
                // returned by GetMaxDeadBandDeviation.
                values.Add(new NPOIValue(sheetName, 7, 2, testData.TestItemOfSwitch.GetMaxDeadBandDeviation()));
                values.Add(new NPOIValue(sheetName, 2, 6, GetCalItemSettingTxt(testData.TestItemOfSwitch.TestItemOfSetPointError)));
                values.Add(new NPOIValue(sheetName, 3, 6, GetCalItemSettingTxt(testData.TestItemOfSwitch.TestItemOfDifferentialGap)));
            }
            return values;
        }

        /// <summary>
        /// Writes the raw switching readings and the per-point results. Each set point gets its own
        /// 8-column band, so point j starts at column 4 + 8j. Point j = 1 uses columns 12 and 16,
        /// for example.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> values = base.GetData_TestDataInfo(testDataBase, sheetName);

            var testData = testDataBase as JJF1632_2017_TestData;
            if (testData == null) return values;
            for (int j = 0; j < testData.TestItemOfSwitch.SetPointDatas.Count; j++)
            {
                var SetPointData = testData.TestItemOfSwitch.SetPointDatas[j];
                if (SetPointData == null)
                {
                    break;
                }
                // Reset on every iteration, so each set point's block starts at row 38 again.
                int rowi = 38;
                int columns = 4 + 8 * j;

                // The shared unit cell at row 30, column 6, is filled from the first set point
                // only.
                if (j == 0) values.Add(new NPOIValue(sheetName, rowi - 8, 6, SetPointData.TemperatureSetPoint.Unit));    //设定点       
                // Row 32 holds the set-point label in the left column of the band.
                values.Add(new NPOIValue(sheetName, rowi - 6, columns, SetPointData.CalibrationPoint.BindingSetPoint));
                values.Add(new NPOIValue(sheetName, rowi, columns, SetPointData.TemperatureSetPoint.Unit));            //实验温度     
                // The control type decides which readings fill the left half of the band (column 4
                // + 8j) and which fill the right half (column 8 + 8j). High and HighAndLow put the
                // high readings on the left. Any other type puts the low readings on the left.
                if ((testData.TestItemOfSwitch.SetPointDatas[j].CalibrationPoint as TemperatureSwitchCalPointInfo).ControlType == TemperatureSwitchControlType.High ||
                    (testData.TestItemOfSwitch.SetPointDatas[j].CalibrationPoint as TemperatureSwitchCalPointInfo).ControlType == TemperatureSwitchControlType.HighAndLow)
                {
                    // One reading per row, starting at row 39, so reading k sits on row 39 + k.
                    for (int k = 0; k < SetPointData.HighSwitchingValue.Count; k++)
                    {
                        values.Add(new NPOIValue(sheetName, rowi + 1 + k, columns, SetPointData.HighSwitchingValue[k].BindingString));
                    }
                    // The average sits at row 59 (38 + 21), below rows 39 to 58, which hold up to
                    // twenty readings.
                    values.Add(new NPOIValue(sheetName, rowi + 21, columns, SetPointData.HighSwitchingValueAverageString));
                    // Moves to the right half of the same band for the second reading series.
                    columns = 8 + 8 * j;
                    values.Add(new NPOIValue(sheetName, rowi, columns, SetPointData.TemperatureSetPoint.Unit));            //实验温度
                    for (int k = 0; k < SetPointData.LowSwitchingValue.Count; k++)
                    {
                        values.Add(new NPOIValue(sheetName, rowi + 1 + k, columns, SetPointData.LowSwitchingValue[k].BindingString));
                    }
                    values.Add(new NPOIValue(sheetName, rowi + 21, columns, SetPointData.LowSwitchingValueAverageString));
                }
                else
                {
                    // Same layout as the branch above with the low and high series swapped.
                    for (int k = 0; k < SetPointData.LowSwitchingValue.Count; k++)
                    {
                        values.Add(new NPOIValue(sheetName, rowi + 1 + k, columns, SetPointData.LowSwitchingValue[k].BindingString));
                    }
                    values.Add(new NPOIValue(sheetName, rowi + 21, columns, SetPointData.LowSwitchingValueAverageString));
                    columns = 8 + 8 * j;
                    values.Add(new NPOIValue(sheetName, rowi, columns, SetPointData.TemperatureSetPoint.Unit));            //实验温度
                    for (int k = 0; k < SetPointData.HighSwitchingValue.Count; k++)
                    {
                        values.Add(new NPOIValue(sheetName, rowi + 1 + k, columns, SetPointData.HighSwitchingValue[k].BindingString));
                    }
                    values.Add(new NPOIValue(sheetName, rowi + 21, columns, SetPointData.HighSwitchingValueAverageString));
                }
                // The summary section starts at row 61, back in the left column of the band.
                rowi = rowi + 23;
                columns = 4 + 8 * j;
                // Rows 61 to 66 describe the reference device. When Reference is null, these cells
                // receive null values instead of throwing.
                values.Add(new NPOIValue(sheetName, rowi, columns, SetPointData.Reference?.DeviceName));
                values.Add(new NPOIValue(sheetName, rowi + 1, columns, SetPointData.Reference?.TempSensorGraduation));
                values.Add(new NPOIValue(sheetName, rowi + 2, columns, SetPointData.Reference?.TempGrade));
                values.Add(new NPOIValue(sheetName, rowi + 3, columns, SetPointData.Reference?.DeviceNo));
                values.Add(new NPOIValue(sheetName, rowi + 4, columns, SetPointData.Reference?.CertNo));
                values.Add(new NPOIValue(sheetName, rowi + 5, columns, SetPointData.Reference?.DueDate));
                // From row 67 on, each result value sits in the band's first column with its unit
                // two columns to the right. Row 68 also carries the low-switching error and its
                // unit in columns +4 and +6.
                values.Add(new NPOIValue(sheetName, rowi + 6, columns, SetPointData.ToleranceOfSetPointError.BindingString));//切换设定点示值误差的允许误差(℃)
                values.Add(new NPOIValue(sheetName, rowi + 6, columns + 2, SetPointData.TemperatureSetPoint.Unit));          //                                                 (℃)
                values.Add(new NPOIValue(sheetName, rowi + 7, columns, SetPointData.SetPointErrorString));                   //切换设定点示值误差                                 
                values.Add(new NPOIValue(sheetName, rowi + 7, columns + 2, SetPointData.TemperatureSetPoint.Unit));          //                                                 (℃)
                values.Add(new NPOIValue(sheetName, rowi + 7, columns + 4, SetPointData.LowSwitchingSetPointErrorString));   //低位偏差                                          (℃)
                values.Add(new NPOIValue(sheetName, rowi + 7, columns + 6, SetPointData.TemperatureSetPoint.Unit));          //                                                 (℃)
                // Row 69 receives the same set-point error string as row 68.
                values.Add(new NPOIValue(sheetName, rowi + 8, columns, SetPointData.SetPointErrorString));                   //切换设定点示值误差                                 
                values.Add(new NPOIValue(sheetName, rowi + 8, columns + 2, SetPointData.TemperatureSetPoint.Unit));          //                                                 (℃)
                // Rows 70 and 71 hold the lower and upper differential-gap tolerance, and rows 72
                // and 73 hold the gap and the average gap.
                values.Add(new NPOIValue(sheetName, rowi + 9, columns, SetPointData.ToleranceOfDifferentialGap.LowerString));  //切换回差的允许误差下限                            (℃)
                values.Add(new NPOIValue(sheetName, rowi + 9, columns + 2, SetPointData.TemperatureSetPoint.Unit));          //                                                 (℃)
                values.Add(new NPOIValue(sheetName, rowi + 10, columns, SetPointData.ToleranceOfDifferentialGap.UpperString));//切换回差的允许误差上限                           (℃)
                values.Add(new NPOIValue(sheetName, rowi + 10, columns + 2, SetPointData.TemperatureSetPoint.Unit));         //                                                 (℃)
                values.Add(new NPOIValue(sheetName, rowi + 11, columns, SetPointData.DifferentialGapString));                //切换回差                                           (℃)
                values.Add(new NPOIValue(sheetName, rowi + 11, columns + 2, SetPointData.TemperatureSetPoint.Unit));         //                                                 (℃)
                values.Add(new NPOIValue(sheetName, rowi + 12, columns, SetPointData.DifferentialAverageGapString));         //切换回差                                           (℃)
                values.Add(new NPOIValue(sheetName, rowi + 12, columns + 2, SetPointData.TemperatureSetPoint.Unit));         //                                                 (℃)
                // Row 74 holds the dead-band deviation.
                values.Add(new NPOIValue(sheetName, rowi + 13, columns, SetPointData.DeadBandDeviationString));              //死区偏差                                           (℃)
                values.Add(new NPOIValue(sheetName, rowi + 13, columns + 2, SetPointData.TemperatureSetPoint.Unit));         //                                                 (℃)
                // The upper and lower set points on row 75 use a null-conditional cast, so a
                // calibration point of another type leaves these cells null.
                values.Add(new NPOIValue(sheetName, rowi + 14, columns, (SetPointData.CalibrationPoint as TemperatureSwitchCalPointInfo)?.UpperSetPoint));//切换回差的高位设定点
                values.Add(new NPOIValue(sheetName, rowi + 14, columns + 2, SetPointData.TemperatureSetPoint.Unit));         //                                                 (℃)
                values.Add(new NPOIValue(sheetName, rowi + 14, columns + 4, (SetPointData.CalibrationPoint as TemperatureSwitchCalPointInfo)?.LowerSetPoint));//切换回差的低位设定点
                values.Add(new NPOIValue(sheetName, rowi + 14, columns + 6, SetPointData.TemperatureSetPoint.Unit));         //                                                 (℃)
                // Row 76 holds the start date, finish date and elapsed time in three adjacent
                // columns. A missing value gives a null cell.
                values.Add(new NPOIValue(sheetName, rowi + 15, columns, SetPointData.StartTestDate?.ToString()));            //开始试验日期
                values.Add(new NPOIValue(sheetName, rowi + 15, columns + 1, SetPointData.FinishTestDate?.ToString()));       //结束试验日期
                values.Add(new NPOIValue(sheetName, rowi + 15, columns + 2, SetPointData.TestElapsedTime?.ToString()));      //历时
            }
            return values;
        }

        /// <summary>
        /// Builds the conclusion text for the certificate. Configured wording for the current
        /// result is used when it exists.
        /// </summary>
        protected override string GetConclusionDescription()
        {
            // Looks up any configured conclusion setting for the certificate's overall result.
            string temp = GetCalItemSettingTxt(Certificate.CertResult, "Conclusion", false);
            // Only an empty or null lookup triggers the fallback. For results other than Pass or
            // UnPass, that empty value is returned as it is.
            if (string.IsNullOrEmpty(temp))
            {
                if (Certificate.CertResult == Cal2.MetrologyBase.CalibrationRecordTestItemStatus.Pass)
                {
                    // Localized "qualified" wording, followed by the literal marker string.
                    var s1 = Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_QUALIFIED_S");
                    // The marker is appended as a literal string, unchanged.
                    var s2 = "#RID16#";
                    temp = $"{s1}{s2}";
                }
                else if (Certificate.CertResult == Cal2.MetrologyBase.CalibrationRecordTestItemStatus.UnPass)
                {
                    // Localized "unqualified" wording, followed by the same literal marker as the
                    // Pass case.
                    var s1 = Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNQUALIFIED_S");
                    var s2 = "#RID16#";
                    temp = $"{s1}{s2}";
                }
            }
            return temp;
        }
    }
}
