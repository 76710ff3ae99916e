/*
 * Fills spreadsheet template cells for a temperature switch calibration record. Each override
 * starts from its base result, or from an empty list for the configuration info. It then appends
 * NPOIValue entries, each carrying a sheet name, a row, a column and a value. These entries are
 * added only when the record's UUT info or test data is the temperature switch type; otherwise the
 * base list passes through unchanged. The info sheet gets device fields, configuration, summary
 * results and one row per set point. A data sheet gets item summaries and an eight-column block
 * per set point. The cover gets a conclusion text and two results with a unit appended.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// 温度开关数据导出类
    /// </summary>
    public class TemperatureSwitch_ExportData : TemperatureExportDataBase, ITelveria
    {
        #region GetInfo

        /// <summary>
        /// 获取校准信息
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            // Base cells come first. The switch-specific cells are appended only when UUTInfo is a
            // TemperatureSwitchInfo, so any other UUT type returns the base list as is.
            var infos = base.GetInfo_UUTInfo_UUTIndexInfo();

            if (this.CalRecord.UUTInfo is TemperatureSwitchInfo uutInfo)
            {
                // The four fields sit two rows apart in column 3 (rows 13, 15, 17 and 19). Only
                // Resolution is converted to text here; the others are passed as they are.
                infos.Add(new NPOIValue(InfoSheetName, 13, 3, uutInfo.SubUUTType));
                infos.Add(new NPOIValue(InfoSheetName, 15, 3, uutInfo.Accuracy));
                infos.Add(new NPOIValue(InfoSheetName, 17, 3, uutInfo.Accuracy2));
                infos.Add(new NPOIValue(InfoSheetName, 19, 3, uutInfo.Resolution.ToString()));
            }
            return infos;
        }

        /// <summary>
        /// 获取校准配置
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            // Starts from an empty list instead of the base result, so only these two cells
            // describe the configuration. Test data of another type yields an empty list.
            var infos = new List<NPOIValue>();
            if (this.TestData is TemperatureSwitchTestData uutData)
            {
                // The null-conditional passes null for Cycles when no CalibrationItemProfile is
                // set. The next cell holds the number of set points.
                infos.Add(new NPOIValue(InfoSheetName, 7, 15, uutData.TestItemOfSwitch.CalibrationItemProfile?.Cycles));
                infos.Add(new NPOIValue(InfoSheetName, 9, 15, uutData.TestItemOfSwitch.SetPointDatas.Count));
            }
            return infos;
        }

        /// <summary>
        /// 获取校准结果信息
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            var infos = base.GetInfo_CalibrationResultInfo(); ;

            if (this.TestData is TemperatureSwitchTestData testData)
            {
                // The summary block is anchored at row 7, column 39. The two item setting texts go
                // in rows 7 and 9, with their notes one column to the right. After that, error
                // strings and tolerances step down two rows each, so the last cell lands at row
                // 21.
                var rowStat = 7;
                var colStat = 39;

                infos.Add(new NPOIValue(InfoSheetName, rowStat, colStat, GetCalItemSettingTxt(testData.TestItemOfSwitch.TestItemOfSetPointError)));
                infos.Add(new NPOIValue(InfoSheetName, rowStat + 2, colStat, GetCalItemSettingTxt(testData.TestItemOfSwitch.TestItemOfDifferentialGap)));

                infos.Add(new NPOIValue(InfoSheetName, rowStat, colStat + 1, testData.TestItemOfSwitch.TestItemOfSetPointError.Note));
                infos.Add(new NPOIValue(InfoSheetName, rowStat + 2, colStat + 1, testData.TestItemOfSwitch.TestItemOfDifferentialGap.Note));

                // Set-point error writes only its binding tolerance. The differential gap writes
                // its lower, upper and binding tolerance strings in rows 17, 19 and 21.
                infos.Add(new NPOIValue(InfoSheetName, rowStat + 4, colStat, testData.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr));
                infos.Add(new NPOIValue(InfoSheetName, rowStat + 6, colStat, testData.TestItemOfSwitch.TestItemOfSetPointError.Tolerance.BindingString));

                infos.Add(new NPOIValue(InfoSheetName, rowStat + 8, colStat, testData.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr));
                infos.Add(new NPOIValue(InfoSheetName, rowStat + 10, colStat, testData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.LowerString));
                infos.Add(new NPOIValue(InfoSheetName, rowStat + 12, colStat, testData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.UpperString));
                infos.Add(new NPOIValue(InfoSheetName, rowStat + 14, colStat, testData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.BindingString));
            }

            return infos;
        }

        /// <summary>
        /// 获取校准结果数据
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            var infos = base.GetInfo_CalibrationResultData();
            if (!(this.TestData is TemperatureSwitchTestData testData)) return infos;

            // Each set point gets one row, starting at row 3, with three columns from column 43:
            // bound set point, set-point error and differential gap. For example, the third set
            // point (i = 2) fills row 5, columns 43 to 45.
            var rowBgn = 3;
            var colBgn = 43;
            for (int i = 0; i < testData.TestItemOfSwitch.SetPointDatas.Count; i++)
            {
                // The loop stops at the first entry that is not a TemperatureSwitchSetPointData,
                // so no later set point is written even if its type matches.
                if (!(testData.TestItemOfSwitch.SetPointDatas[i] is TemperatureSwitchSetPointData setPointData))
                {
                    break;
                }


                infos.Add(new NPOIValue(InfoSheetName, rowBgn + i, colBgn + 0, setPointData.CalibrationPoint.BindingSetPoint));
                infos.Add(new NPOIValue(InfoSheetName, rowBgn + i, colBgn + 1, setPointData.SetPointErrorString));
                infos.Add(new NPOIValue(InfoSheetName, rowBgn + i, colBgn + 2, setPointData.DifferentialGapString));

            }

            return infos;
        }

        #endregion


        #region GetData

        /// <summary>
        /// 获取测试项目数据
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            // The two test items are summarized down column 2, rows 2 to 7, with the maximum
            // dead-band deviation in row 7. The item setting texts go in column 6, rows 2 and 3.
            var infos = base.GetData_TestItemInfo(testDataBase, sheetName);

            if (!(testDataBase is TemperatureSwitchTestData testData)) return infos;

            infos.Add(new NPOIValue(sheetName, 2, 2, testData.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr));
            infos.Add(new NPOIValue(sheetName, 3, 2, testData.TestItemOfSwitch.TestItemOfSetPointError.Tolerance.BindingString));

            infos.Add(new NPOIValue(sheetName, 4, 2, testData.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr));
            infos.Add(new NPOIValue(sheetName, 5, 2, testData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.LowerString));
            infos.Add(new NPOIValue(sheetName, 6, 2, testData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.UpperString));

            infos.Add(new NPOIValue(sheetName, 7, 2, testData.TestItemOfSwitch.GetMaxDeadBandDeviation()));

            infos.Add(new NPOIValue(sheetName, 2, 6, GetCalItemSettingTxt(testData.TestItemOfSwitch.TestItemOfSetPointError)));
            infos.Add(new NPOIValue(sheetName, 3, 6, GetCalItemSettingTxt(testData.TestItemOfSwitch.TestItemOfDifferentialGap)));

            return infos;
        }

        /// <summary>
        /// 获取测试数据
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            var infos = base.GetData_TestDataInfo(testDataBase, sheetName);

            if (!(testDataBase is TemperatureSwitchTestData testData)) return infos;
            for (int i = 0; i < testData.TestItemOfSwitch.SetPointDatas.Count; i++)
            {
                if (!(testData.TestItemOfSwitch.SetPointDatas[i] is TemperatureSwitchSetPointData data))
                {
                    break;
                }

                // Each set point owns an eight-column block. Rising readings use column 4 + 8i and
                // the second series uses column 8 + 8i. For example, i = 1 uses columns 12 and 16.
                var rowBgn = 38;
                var colBgn = 4 + 8 * i;

                //标识
                if (i == 0)
                    infos.Add(new NPOIValue(sheetName, rowBgn - 8, colBgn - 2, data.TemperatureSetPoint.Unit));//设定值单位
                // The conditional just above writes the unit once, at row 30, column 2, and only
                // for the first set point. Each block then carries its own bound set point at row
                // 32 and its own unit at row 38.
                infos.Add(new NPOIValue(sheetName, rowBgn - 6, colBgn, data.CalibrationPoint.BindingSetPoint));//设定值
                infos.Add(new NPOIValue(sheetName, rowBgn - 0, colBgn, data.TemperatureSetPoint.Unit));//设定值单位
                //读数
                for (int j = 0; j < data.HighSwitchingValue.Count; j++)
                {
                    // Readings go one per row starting at row 39, while the average sits at the
                    // fixed row 59 whatever the reading count. This leaves room for 20 readings,
                    // in rows 39 to 58.
                    infos.Add(new NPOIValue(sheetName, rowBgn + 1 + j, colBgn, data.HighSwitchingValue[j].BindingString));//升温开关值
                }
                infos.Add(new NPOIValue(sheetName, rowBgn + 21, colBgn, data.HighSwitchingValueAverageString));//均值


                //非惯域温度
                colBgn = 8 + 8 * i;
                // The second switching series mirrors the first four columns to the right, using
                // the same unit, reading and average rows.
                infos.Add(new NPOIValue(sheetName, rowBgn - 0, colBgn, data.TemperatureSetPoint.Unit));//设定值单位
                for (int j = 0; j < data.LowSwitchingValue.Count; j++)
                {
                    infos.Add(new NPOIValue(sheetName, rowBgn + 1 + j, colBgn, data.LowSwitchingValue[j].BindingString));//升温开关值
                }
                infos.Add(new NPOIValue(sheetName, rowBgn + 21, colBgn, data.LowSwitchingValueAverageString));//均值

                //参考
                rowBgn += 23;
                // At this point rowBgn is 61 and the column is back at the block's start. The
                // Reference fields use null-conditionals, so a missing reference leaves rows 61 to
                // 66 null.
                colBgn = 4 + 8 * i;

                infos.Add(new NPOIValue(sheetName, rowBgn + 0, colBgn, data.Reference?.DeviceName));//器具名称
                infos.Add(new NPOIValue(sheetName, rowBgn + 1, colBgn, data.Reference?.TempSensorGraduation));//温度分度
                infos.Add(new NPOIValue(sheetName, rowBgn + 2, colBgn, data.Reference?.TempGrade));//温度等级
                infos.Add(new NPOIValue(sheetName, rowBgn + 3, colBgn, data.Reference?.DeviceNo));//编号
                infos.Add(new NPOIValue(sheetName, rowBgn + 4, colBgn, data.Reference?.CertNo));//证书号
                infos.Add(new NPOIValue(sheetName, rowBgn + 5, colBgn, data.Reference?.DueDate));//有效日期

                //判定
                infos.Add(new NPOIValue(sheetName, rowBgn + 6, colBgn, data.ToleranceOfSetPointError.BindingString));//误差判定的公差
                // From row 67 on, each value sits at colBgn with its unit two columns to the
                // right. Rows that hold two values place the second value and its unit at offsets
                // 4 and 6.
                infos.Add(new NPOIValue(sheetName, rowBgn + 6, colBgn + 2, data.TemperatureSetPoint.Unit));

                infos.Add(new NPOIValue(sheetName, rowBgn + 7, colBgn, data.HighSwitchingSetPointErrorString));//平均值判定的公差
                infos.Add(new NPOIValue(sheetName, rowBgn + 7, colBgn + 2, data.TemperatureSetPoint.Unit));
                infos.Add(new NPOIValue(sheetName, rowBgn + 7, colBgn + 4, data.LowSwitchingSetPointErrorString));
                infos.Add(new NPOIValue(sheetName, rowBgn + 7, colBgn + 6, data.TemperatureSetPoint.Unit));

                infos.Add(new NPOIValue(sheetName, rowBgn + 8, colBgn, data.SetPointErrorString));//误差值
                infos.Add(new NPOIValue(sheetName, rowBgn + 8, colBgn + 2, data.TemperatureSetPoint.Unit));

                infos.Add(new NPOIValue(sheetName, rowBgn + 9, colBgn, data.ToleranceOfDifferentialGap.LowerString));//回差公差下限
                infos.Add(new NPOIValue(sheetName, rowBgn + 9, colBgn + 2, data.TemperatureSetPoint.Unit));

                infos.Add(new NPOIValue(sheetName, rowBgn + 10, colBgn, data.ToleranceOfDifferentialGap.UpperString));//回差公差上限
                infos.Add(new NPOIValue(sheetName, rowBgn + 10, colBgn + 2, data.TemperatureSetPoint.Unit));

                infos.Add(new NPOIValue(sheetName, rowBgn + 11, colBgn, data.DifferentialGapString));//回差
                infos.Add(new NPOIValue(sheetName, rowBgn + 11, colBgn + 2, data.TemperatureSetPoint.Unit));
                infos.Add(new NPOIValue(sheetName, rowBgn + 12, colBgn, data.DifferentialAverageGapString));//回差均值误差
                infos.Add(new NPOIValue(sheetName, rowBgn + 12, colBgn + 2, data.TemperatureSetPoint.Unit));

                infos.Add(new NPOIValue(sheetName, rowBgn + 13, colBgn, data.DeadBandDeviationString));//最大死区偏移
                infos.Add(new NPOIValue(sheetName, rowBgn + 13, colBgn + 2, data.TemperatureSetPoint.Unit));

                // The as-cast yields null when CalibrationPoint is not a
                // TemperatureSwitchCalPointInfo. In that case both the upper and lower set-point
                // cells in row 75 are null.
                infos.Add(new NPOIValue(sheetName, rowBgn + 14, colBgn, (data.CalibrationPoint as TemperatureSwitchCalPointInfo)?.UpperSetPoint));//温度设定值
                infos.Add(new NPOIValue(sheetName, rowBgn + 14, colBgn + 2, data.TemperatureSetPoint.Unit));
                infos.Add(new NPOIValue(sheetName, rowBgn + 14, colBgn + 4, (data.CalibrationPoint as TemperatureSwitchCalPointInfo)?.LowerSetPoint));
                infos.Add(new NPOIValue(sheetName, rowBgn + 14, colBgn + 6, data.TemperatureSetPoint.Unit));

                // Start, finish and elapsed time share row 76 in adjacent columns. Missing values
                // stay null rather than becoming empty strings.
                infos.Add(new NPOIValue(sheetName, rowBgn + 15, colBgn, data.StartTestDate?.ToString()));//开始时间
                infos.Add(new NPOIValue(sheetName, rowBgn + 15, colBgn + 1, data.FinishTestDate?.ToString()));//完成时间
                infos.Add(new NPOIValue(sheetName, rowBgn + 15, colBgn + 2, data.TestElapsedTime?.ToString()));//耗时
            }

            return infos;
        }
        #endregion

        #region 封面

        /// <summary>
        /// 获取结论描述
        /// </summary>
        /// <returns></returns>
        protected override string GetConclusionDescription()
        {
            // A configured conclusion text takes precedence. Only when it is null or empty does
            // the method build one from the localized qualified or unqualified string, followed by
            // the literal #RID16#. Any other CertResult returns the looked-up text unchanged,
            // which may be null or empty.
            var description = GetCalItemSettingTxt(this.Certificate.CertResult, "Conclusion", false);
            if (string.IsNullOrEmpty(description))
            {
                if (this.Certificate.CertResult == CalibrationRecordTestItemStatus.Pass)
                {
                    var desc1 = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_QUALIFIED_S");
                    var desc2 = "#RID16#";

                    description = $"{desc1}{desc2}";
                }
                else
                if (this.Certificate.CertResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    var desc1 = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNQUALIFIED_S");
                    var desc2 = "#RID16#";

                    description = $"{desc1}{desc2}";
                }
                else
                {
                    //NA
                }
            }

            return description;
        }

        /// <summary>
        /// 获取封面的结果信息
        /// </summary>
        /// <param name="isAsLeft"></param>
        /// <returns></returns>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            var cells = base.GetCoverResultInfo(isAsLeft);

            // GetTestData picks the data set according to isAsLeft. When that data is not switch
            // test data, only the base cells are returned.
            if (!(GetTestData(isAsLeft) is TemperatureSwitchTestData testData)) return cells;


            // Both cover values pass through GetStrValue. An empty error or dead-band value
            // becomes an empty string, and a non-empty one gets the first set point's unit
            // appended.
            cells.AddRange(GetCoverParamResult(ExportDataBase.CoverResultItem.INDICATOR_ERROR, GetStrValue(testData.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr, testData), isAsLeft, null));
            cells.AddRange(GetCoverParamResult(ExportDataBase.CoverResultItem.DEADBAND_ERROR, GetStrValue(testData.TestItemOfSwitch.GetMaxDeadBandDeviation(), testData), isAsLeft, null));

            return cells;
        }

        /// <summary>
        /// Appends Unit.ToString() of the first set point to a non-empty value. The value is
        /// returned without a unit when there are no set points or when the first one is not a
        /// TemperatureSwitchSetPointData.
        /// </summary>
        private string GetStrValue(string value, TemperatureSwitchTestData testData)
        {
            if (string.IsNullOrEmpty(value)) return "";

            var setPointData = testData.TestItemOfSwitch.SetPointDatas.FirstOrDefault() as TemperatureSwitchSetPointData;
            if (setPointData != null)
            {
                return value + setPointData.TemperatureSetPoint.Unit.ToString();
            }
            else return value;
        }

        #endregion
    }
}
