/********************************************************************
    created:	2020/3/3
    created:	3:3:2020   17:44
    filename: 	Temperature_NPOIExportData\ISO17025_TemperatureDisplay_ExportData.cs
    file path:	Temperature_NPOIExportData
    file base:	ISO17025_TemperatureDisplay_ExportData
    file ext:	cs
    
    purpose:	单台计量数据的数据
 				1、导出数据
 				2、导入数据(到对应字段)
 				3、导入证书(得到对应导出的字段)
*********************************************************************/

using System;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase.Localization;

using Cal2.DomainModel.Calibration.TestData;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Wpf.ModuleBase;

using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Fills cell values for a temperature display gauge certificate workbook. Each override calls
    /// the base implementation first and then appends its own NPOIValue entries, so base cells
    /// always come first in the returned list. The extra cells are added only when the record or
    /// test data has the expected concrete type; any other type returns the base list as is.
    /// </summary>
    public class ISO17025_TemperatureDisplay_ExportData : Pro_ExportDataBase
    {
        #region Const

        private const string SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT";

        private const string SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT_AFAL = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT_AFAL";

        #endregion Const

        #region Field 属性

        /// <summary>
        /// Rows given to one channel in the test-data sheet: channel n of a set point starts n
        /// times this many rows below FirstDataRow. Because it is public static, changing it moves
        /// rows for every export of this class in the process.
        /// </summary>
        public static int OneCycleWidthInExcel = 13;

        /// <summary>
        /// Row of the first set point of the first channel, before any channel offset is added.
        /// </summary>
        public static int FirstDataRow = 6;

        /// <summary>
        /// Suffix appended to the error and tolerance strings in GetData_TestItemInfo. It is empty
        /// by default, so those values are written without a unit unless something assigns it, and
        /// any assignment applies to all instances.
        /// </summary>
        public static string DataUnit = string.Empty;

        #endregion Field 属性

        #region 方法

        /// <summary>
        /// 获取导出的表头信息
        /// </summary>
        /// <returns></returns>
        public override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            // Base entries come first. The three cells below are only added when the record's UUT
            // info is a display gauge; otherwise the base list is returned unchanged.
            var mInfos = base.GetInfo_UUTInfo_UUTIndexInfo();

            var temperatureinfo = CalRecord.UUTInfo as Pro_TemperatureDisplayGaugeInfo;
            if (temperatureinfo != null)
            {
                mInfos.Add(new NPOIValue(InfoSheetName, 27, 3, temperatureinfo.InputSignalType.Name)); // 输入信号 测量范围
                mInfos.Add(new NPOIValue(InfoSheetName, 29, 3, temperatureinfo.InputSignalElectricUnit)); // 输入信号 单位
                // The channel count is written only when the gauge's profile is a display
                // calibration profile; other profiles leave that cell out.
                var prof = temperatureinfo.DUTProfile as Pro_Display_CalibrationProfile;
                if (prof != null)
                {
                    mInfos.Add(new NPOIValue(InfoSheetName, 31, 3, prof.ChannelsCount));  // 数显表通道数
                }
            }
            return mInfos;
        }

        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            var list = base.GetInfo_CalibrationResultInfo();
            // Both setting texts are added only for JJF1664-2017 test data; other test data types
            // get just the base result info.
            var temperature = TestData as Pro_JJF1664_2017_TestData;
            if (temperature != null)
            {
                list.Add(new NPOIValue(InfoSheetName, 7, 20, GetCalItemSettingTxt(temperature.TestItemOfReadingErrorWithCode))); // 指示误差检定项目选择
                list.Add(new NPOIValue(InfoSheetName, 9, 20, GetCalItemSettingTxt(temperature.TestItemOfHysteresisErrorWithCode))); // 回程误差检定项目选择
            }
            return list;
        }

        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            var mInfo = base.GetData_TestDataInfo(testDataBase, sheetName);
            var temperature = testDataBase as Pro_JJF1664_2017_TestData;
            // Distance between the blocks of consecutive channels, taken from the shared static
            // setting.
            int offsetRowNum = OneCycleWidthInExcel;

            //以下检测点数据
            if (temperature != null)
            {
                if (temperature.SetPointDatas?.Count > 0)
                {
                    // i counts the set points actually written and sets both the row within a
                    // channel block and the serial number. limitIndex counts channels and is reset
                    // for each set point.
                    int i = 0;
                    int limitIndex = 0;
                    foreach (var disSetPointData in temperature.SetPointDatas)
                    {
                        // Set points that are null or have no channels are skipped without
                        // advancing i, so the following set points close up with no blank row and
                        // keep consecutive serial numbers.
                        if (disSetPointData == null || disSetPointData.ChannelDataList == null || disSetPointData.ChannelDataList.Count == 0)
                        {
                            continue;
                        }
                        limitIndex = 0;
                        foreach (var singleSetPoitData in disSetPointData.ChannelDataList)
                        {
                            // With the defaults, row = 13 × channel index + 6 + set point index.
                            // For example, the second channel (limitIndex 1) of the third written
                            // set point (i 2) goes to 13 + 6 + 2 = 21, while its first channel
                            // goes to 8.
                            int excelRow = offsetRowNum * limitIndex + FirstDataRow;

                            // The serial number is i + 1, so the same set point shows the same
                            // number in every channel block.
                            mInfo.Add(new NPOIValue(sheetName, excelRow + i, 0, i + 1)); // 序号
                            mInfo.Add(new NPOIValue(sheetName, excelRow + i, 1, singleSetPoitData.BindingSetPoint)); // 标准表显示值
                            mInfo.Add(new NPOIValue(sheetName, excelRow + i, 2, singleSetPoitData.UUTRefMEFValueStr)); // 被检表显示值

                            // Columns 3–8 hold the ascending and descending readings of cycles
                            // 1–3. Each cycle's result group sits at columns 9–12, 13–16 or 17–20,
                            // in the order error, error percent, hysteresis and pass text. A null
                            // cycle leaves its cells absent from the list.
                            if (singleSetPoitData.DataCycle1 != null)
                            {
                                mInfo.Add(new NPOIValue(sheetName, excelRow + i, 3, singleSetPoitData.DataCycle1.AscUUTValueStr)); // 第一循环上升指示值
                                mInfo.Add(new NPOIValue(sheetName, excelRow + i, 4, singleSetPoitData.DataCycle1.DescUUTValueStr)); // 第一循环下降指示值
                                mInfo.Add(new NPOIValue(sheetName, excelRow + i, 9, ErrorCalculate(singleSetPoitData.DataCycle1, EnumErrorType.ReadingError))); // 第一循环指示误差
                                mInfo.Add(new NPOIValue(sheetName, excelRow + i, 10, ErrorCalculate(singleSetPoitData.DataCycle1, EnumErrorType.ReadingErrorPercent))); // 第一循环指示误差(百分比)
                                mInfo.Add(new NPOIValue(sheetName, excelRow + i, 11, singleSetPoitData.DataCycle1.HysteresisErrorStr)); // 第一循环回程误差
                                mInfo.Add(new NPOIValue(sheetName, excelRow + i, 12, IsPassed(singleSetPoitData.DataCycle1.Passed))); // 第一循环回程误差是否在误差限内
                            }
                            if (singleSetPoitData.DataCycle2 != null)
                            {
                                mInfo.Add(new NPOIValue(sheetName, excelRow + i, 5, singleSetPoitData.DataCycle2.AscUUTValueStr)); // 第二循环上升指示值
                                mInfo.Add(new NPOIValue(sheetName, excelRow + i, 6, singleSetPoitData.DataCycle2.DescUUTValueStr)); // 第二循环下降指示值
                                mInfo.Add(new NPOIValue(sheetName, excelRow + i, 13, ErrorCalculate(singleSetPoitData.DataCycle2, EnumErrorType.ReadingError))); // 第二循环指示误差
                                mInfo.Add(new NPOIValue(sheetName, excelRow + i, 14, ErrorCalculate(singleSetPoitData.DataCycle2, EnumErrorType.ReadingErrorPercent))); // 第二循环指示误差(百分比)
                                mInfo.Add(new NPOIValue(sheetName, excelRow + i, 15, singleSetPoitData.DataCycle2.HysteresisErrorStr)); // 第二循环回程误差
                                mInfo.Add(new NPOIValue(sheetName, excelRow + i, 16, IsPassed(singleSetPoitData.DataCycle2.Passed))); // 第二循环回程误差是否在误差限内
                            }
                            if (singleSetPoitData.DataCycle3 != null)
                            {
                                mInfo.Add(new NPOIValue(sheetName, excelRow + i, 7, singleSetPoitData.DataCycle3.AscUUTValueStr)); // 第三循环上升指示值
                                mInfo.Add(new NPOIValue(sheetName, excelRow + i, 8, singleSetPoitData.DataCycle3.DescUUTValueStr)); // 第三循环下降指示值
                                mInfo.Add(new NPOIValue(sheetName, excelRow + i, 17, ErrorCalculate(singleSetPoitData.DataCycle3, EnumErrorType.ReadingError))); // 第三循环指示误差
                                mInfo.Add(new NPOIValue(sheetName, excelRow + i, 18, ErrorCalculate(singleSetPoitData.DataCycle3, EnumErrorType.ReadingErrorPercent))); // 第三循环指示误差(百分比)
                                mInfo.Add(new NPOIValue(sheetName, excelRow + i, 19, singleSetPoitData.DataCycle3.HysteresisErrorStr)); // 第三循环回程误差
                                mInfo.Add(new NPOIValue(sheetName, excelRow + i, 20, IsPassed(singleSetPoitData.DataCycle3.Passed))); // 第三循环回程误差是否在误差限内
                            }

                            // The next channel of the same set point moves one block down.
                            ++limitIndex;
                        }
                        // Advanced once per written set point, after all its channels, so every
                        // channel block uses the same row for a given set point.
                        ++i;

                    }
                }
            }
            return mInfo;
        }

        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            var mInfo = base.GetData_TestItemInfo(testDataBase, sheetName);

            var temperature = testDataBase as Pro_JJF1664_2017_TestData;

            if (temperature != null)
            {
                // Tolerance and maximum error go to the given sheet. The compensation wire cell is
                // added only when the profile is a process calibration profile.
                mInfo.Add(new NPOIValue(sheetName, 2, 2, temperature.ToleranceOfReadingStr));
                mInfo.Add(new NPOIValue(sheetName, 4, 2, temperature.MaxReadingErrorStr));
                if (temperature.Profile != null && temperature.Profile is ProcessCalibrationProfile)
                {
                    mInfo.Add(new NPOIValue(sheetName, 8, 2, (temperature.Profile as ProcessCalibrationProfile).CompenstationWire));
                }

                // Rows 15–17 are written twice with the same values, to Data2SheetName and then to
                // the given sheet. The tolerance gets a "±" prefix and a DataUnit suffix: "0.5"
                // with unit "℃" becomes "±0.5℃", and with the default empty unit it is just
                // "±0.5".
                mInfo.Add(new NPOIValue(Data2SheetName, 15, 2, temperature.MaxHysteresisErrorStr + DataUnit));
                mInfo.Add(new NPOIValue(Data2SheetName, 16, 2, temperature.MaxReadingErrorStr + DataUnit));
                mInfo.Add(new NPOIValue(Data2SheetName, 17, 2, "±" + temperature.ToleranceOfDisplayReadingStr + DataUnit));

                mInfo.Add(new NPOIValue(sheetName, 15, 2, temperature.MaxHysteresisErrorStr + DataUnit));
                mInfo.Add(new NPOIValue(sheetName, 16, 2, temperature.MaxReadingErrorStr + DataUnit));
                mInfo.Add(new NPOIValue(sheetName, 17, 2, "±" + temperature.ToleranceOfDisplayReadingStr + DataUnit));

                // The overall result text goes at row 18 column 5, and the reason text for a
                // failed result at row 2 column 6.
                mInfo.Add(new NPOIValue(sheetName, 18, 5, GetCalItemSettingTxt(temperature.TestResultWithCode)));
                mInfo.Add(new NPOIValue(sheetName, 2, 6, temperature.NoPassContent));
            }

            return mInfo;
        }

        public override List<string> AllSheetNames
        {
            get
            {
                // Base sheet names come first, and the two record sheet keys are appended after
                // them on each get.
                var namelist = base.AllSheetNames;
                namelist.AddRange(new List<string>() { SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT, SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT_AFAL });
                return namelist;
            }
        }

        /// <summary>
        /// Returns the localized pass text only for true; both false and null give the not-passed
        /// text.
        /// </summary>
        public string IsPassed(bool? isPassed)
        {
            if (isPassed != null && isPassed == true)
                return LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
            else
                return LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS");
        }

        public enum EnumErrorType
        {
            ReadingError,
            ReadingErrorPercent,
        }

        /// <summary>
        /// Of the ascending and descending results, returns the string of the one with the larger
        /// absolute value. For example, ascending -0.3 and descending 0.2 gives the ascending
        /// string. A tie such as 0.2 and -0.2 gives the descending one, because the comparison is
        /// strict.
        /// </summary>
        private string ErrorCalculate(Pro_SingleCyclePointData_Base singleData, EnumErrorType errorType)
        {
            switch (errorType)
            {
                case EnumErrorType.ReadingError:
                    return Math.Abs(singleData.AscReadingError) > Math.Abs(singleData.DescReadingError) ? singleData.AscReadingErrorStr : singleData.DescReadingErrorStr;

                case EnumErrorType.ReadingErrorPercent:
                    return Math.Abs(singleData.AscReadingErrorPercent) > Math.Abs(singleData.DescReadingErrorPencent) ? singleData.AscReadingErrorPercentStr : singleData.DescReadingErrorPercentStr;

                default:
                    // Any other enum value yields an empty cell text.
                    return string.Empty;
            }
        }

        #endregion 方法
    }
}
