/*
 * Builds the spreadsheet cell writes (NPOIValue entries holding a sheet name, row, column and
 * value) that fill the info sheet and the data sheets of a certificate or record template from a
 * JBT6302_2016_TestData record. Each override extends a list from TemperatureExportDataBase,
 * except the configuration block, which is built from scratch. Each override casts the test data,
 * walks the indicator and switch set point lists, and writes strings at fixed template offsets.
 * GetData_TestDataInfo hands each ascending and descending reading set to
 * GetData_TestDataSinglePointInfo, which appends into the caller's list. AllSheetNames and
 * GetRemainingTemplateSheetNames add two multi-transmission record sheets and choose between them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Wpf.Business.Helper;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.SpreadSheet;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.Wpf.CommonResx;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Reads CalRecord and TestData from the base class and only produces cell lists; another part
    /// of the program writes those cells into the workbook. All row and column numbers are
    /// positions in the template sheets, so any change to a template layout has to be matched here.
    /// </summary>
    public class JBT6302_2016_ExportData : TemperatureExportDataBase
    {
        /// <summary>
        /// Holds a language resource key, not a sheet name. GetRemainingTemplateSheetNames turns it
        /// into the displayed sheet name through ConvertLanguageResourceToSheetName, while
        /// AllSheetNames adds the key itself.
        /// </summary>
        private const string SHEETNAME_SELVENO_RECORD_MULTITRANSMISSION = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_MULTITRANSMISSION";
        /// <summary>
        /// Resource key for the multi-transmission record sheet that GetRemainingTemplateSheetNames
        /// returns when the temperature test data is round-trip.
        /// </summary>
        private const string SHEETNAME_SELVENO_RECORD_MULTITRANSMISSION_HYSTERESIS = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_MULTITRANSMISSION_HYSTERESIS";

        /// <summary>
        /// Adds two UUT index cells to the base list when the UUT is a transformer winding
        /// thermometer.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            // Starting from the base list keeps every generic UUT field, so this override only
            // appends cells.
            List<NPOIValue> retData = base.GetInfo_UUTInfo_UUTIndexInfo();

            // For any other UUT info type the cast yields null and only the base cells are
            // returned.
            TransformerWindingThermometerInfo tempUUTInfo = CalRecord.UUTInfo as TransformerWindingThermometerInfo;
            if (tempUUTInfo != null)
            {
                // Accuracy goes to info-sheet row 13, column 3, and resolution to row 15 in the
                // same column. Resolution is converted with ToString, so the cell receives text
                // and not a number.
                retData.Add(new NPOIValue(InfoSheetName, 13, 3, tempUUTInfo.Accuracy));
                retData.Add(new NPOIValue(InfoSheetName, 15, 3, tempUUTInfo.Resolution.ToString()));
            }

            return retData;
        }

        /// <summary>
        /// Builds the calibration setting cells in info-sheet column 15 without calling the base
        /// method. Indicator settings fill rows 3 to 15 and switch settings fill rows 25 and 27.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<NPOIValue> retData = new List<NPOIValue>();

            // The result of this cast and of the profile cast below are dereferenced without a
            // check, so this method expects TestData to hold a JBT6302_2016_TestData whose Profile
            // is a TemperatureCalibrationProfile.
            JBT6302_2016_TestData testData = TestData as JBT6302_2016_TestData;
            // 信息工作表 校准设定信息(指示部分)
            retData.Add(new NPOIValue(InfoSheetName, 3, 15, testData.SetPointUnitString));
            // Cycles, groups and down-trip groups come from the indicator test item's own profile.
            // The point division method comes from the record-level temperature profile and is
            // written as its enum name.
            retData.Add(new NPOIValue(InfoSheetName, 7, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Cycles));
            retData.Add(new NPOIValue(InfoSheetName, 9, 15, (testData.Profile as TemperatureCalibrationProfile).PointDivisionMethod.ToString()));
            retData.Add(new NPOIValue(InfoSheetName, 11, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Groups));
            retData.Add(new NPOIValue(InfoSheetName, 13, 15, testData.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups));
            // The number of indicator set points is written as a count, so the template receives
            // how many points were defined, including any that later loops skip.
            retData.Add(new NPOIValue(InfoSheetName, 15, 15, testData.TestItemOfIndicator.SetPointDatas.Count));
            // 信息 工作表 校准设定信息(开关部分)
            if (testData.TestItemOfSwitch.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Switch cycles and switch set point count are read only when the switch item has
                // a status other than NotCalibration.
                retData.Add(new NPOIValue(InfoSheetName, 25, 15, testData.TestItemOfSwitch.CalibrationItemProfile.Cycles));
                retData.Add(new NPOIValue(InfoSheetName, 27, 15, testData.TestItemOfSwitch.SetPointDatas.Count));
            }
            else
            {
                // When the switch item is marked NotCalibration, both switch setting cells receive
                // 0 instead of values read from the switch profile.
                retData.Add(new NPOIValue(InfoSheetName, 25, 15, 0));
                retData.Add(new NPOIValue(InfoSheetName, 27, 15, 0));
            }

            return retData;
        }

        /// <summary>
        /// Appends the per-item summary to the base result info. It writes the setting text in
        /// column 39, the item note in column 40, and a column of results and tolerances below
        /// them.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> retData = base.GetInfo_CalibrationResultInfo();

            JBT6302_2016_TestData testData = TestData as JBT6302_2016_TestData;
            if (testData != null)
            {
                // All cells here are offsets from row 3, column 39. For example, appearance check
                // at row + 4 lands in row 7, with its setting text in column 39 and its note in
                // column 40.
                int row = 3; int col = 39;

                // 校准结果信息工作表.
                retData.Add(new NPOIValue(InfoSheetName, row + 4, col, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheck)));//外观和机械性能(校准项目设定)
                // GetCalItemSettingTxt turns each test item into the text the template shows for
                // whether that item was selected for calibration.
                retData.Add(new NPOIValue(InfoSheetName, row + 6, col, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));//示值误差(校准项目设定)
                retData.Add(new NPOIValue(InfoSheetName, row + 7, col, GetCalItemSettingTxt(testData.TestItemOfTeletransmissionSignal)));//远传信号(校准项目设定)
                retData.Add(new NPOIValue(InfoSheetName, row + 8, col, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError)));//回差(校准项目设定)
                retData.Add(new NPOIValue(InfoSheetName, row + 10, col, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference)));//数据差(校准项目设定)
                retData.Add(new NPOIValue(InfoSheetName, row + 12, col, GetCalItemSettingTxt(testData.TestItemOfSwitch.TestItemOfSetPointError)));//设定点误差(校准项目设定)
                retData.Add(new NPOIValue(InfoSheetName, row + 14, col, GetCalItemSettingTxt(testData.TestItemOfSwitch.TestItemOfDifferentialGap)));//切换差(校准项目设定)
                retData.Add(new NPOIValue(InfoSheetName, row + 20, col, GetCalItemSettingTxt(testData.TestItemOfInsulationResistance)));//绝缘电阻测试(校准项目设定)
                retData.Add(new NPOIValue(InfoSheetName, row + 22, col, GetCalItemSettingTxt(testData.TestItemOfInsulationStrength)));//绝缘强度测试(校准项目设定)

                // 校准结果信息工作表 数据.
                retData.Add(new NPOIValue(InfoSheetName, row + 4, col + 1, testData.TestItemOfAppearanceCheck.Note));//外观和机械性能(数据)
                // Notes share rows with the setting texts above, one column to the right, so each
                // item's setting and note sit side by side.
                retData.Add(new NPOIValue(InfoSheetName, row + 6, col + 1, testData.TestItemOfIndicator.TestItemOfReadingError.Note));//示值误差(数据)
                retData.Add(new NPOIValue(InfoSheetName, row + 8, col + 1, testData.TestItemOfIndicator.TestItemOfHysteresisError.Note));//回差(数据)
                retData.Add(new NPOIValue(InfoSheetName, row + 10, col + 1, testData.TestItemOfIndicator.TestItemOfDataDifference.Note));//数据差(数据)
                retData.Add(new NPOIValue(InfoSheetName, row + 12, col + 1, testData.TestItemOfSwitch.TestItemOfSetPointError.Note));//设定点误差(数据)
                retData.Add(new NPOIValue(InfoSheetName, row + 14, col + 1, testData.TestItemOfSwitch.TestItemOfDifferentialGap.Note));//切换差(数据)
                retData.Add(new NPOIValue(InfoSheetName, row + 20, col + 1, testData.TestItemOfInsulationResistance.Note));//绝缘电阻测试(数据)
                retData.Add(new NPOIValue(InfoSheetName, row + 22, col + 1, testData.TestItemOfInsulationStrength.Note));//绝缘强度测试(数据)

                // 校准结果信息工作表 数据二 (PassInfo).
                retData.Add(new NPOIValue(InfoSheetName, row + 24, col, testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));//示值误差结果
                // From row + 24 (row 27) downward the result and allowed-tolerance strings
                // alternate every two rows in column 39. They go down to row + 64 (row 67) for the
                // two-results check.
                retData.Add(new NPOIValue(InfoSheetName, row + 26, col, testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));//示值误差允许误差
                retData.Add(new NPOIValue(InfoSheetName, row + 28, col, testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));//回差结果
                retData.Add(new NPOIValue(InfoSheetName, row + 30, col, testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));//回差允许误差
                retData.Add(new NPOIValue(InfoSheetName, row + 32, col, testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));//数据差结果
                retData.Add(new NPOIValue(InfoSheetName, row + 34, col, testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));//数据差允许误差
                retData.Add(new NPOIValue(InfoSheetName, row + 36, col, testData.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr));//设定点误差结果
                retData.Add(new NPOIValue(InfoSheetName, row + 38, col, testData.TestItemOfSwitch.TestItemOfSetPointError.Tolerance.BindingString));//设定点误差允许误差
                retData.Add(new NPOIValue(InfoSheetName, row + 40, col, testData.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr));//切换差结果
                // The differential gap writes three tolerance forms on consecutive even rows: the
                // lower bound string, the upper bound string and the combined binding string.
                retData.Add(new NPOIValue(InfoSheetName, row + 42, col, testData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.LowerString));//切换差允许误差
                retData.Add(new NPOIValue(InfoSheetName, row + 44, col, testData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.UpperString));//切换差允许误差
                retData.Add(new NPOIValue(InfoSheetName, row + 46, col, testData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.BindingString));//切换差允许误差

                // A NaN insulation value is written as an empty string, so an unmeasured
                // resistance leaves the cell blank instead of showing "NaN". Other values use
                // double.ToString with the current culture.
                retData.Add(new NPOIValue(InfoSheetName, row + 56, col, double.IsNaN(testData.TestItemOfInsulationResistance.Value) ? "" : testData.TestItemOfInsulationResistance.Value.ToString()));//绝缘电阻测试(绝缘值)
                retData.Add(new NPOIValue(InfoSheetName, row + 58, col, testData.TestItemOfIndicator.TestItemOfReadingError_TeletransmissionSignal.ErrorStr));//远传信号结果
                retData.Add(new NPOIValue(InfoSheetName, row + 60, col, testData.TestItemOfIndicator.TestItemOfReadingError_TeletransmissionSignal.Tolerance.BindingString));//远传信号允许误差
                retData.Add(new NPOIValue(InfoSheetName, row + 62, col, testData.TestItemOfIndicator.TestItemOfReadingError_BetweenTwoResults.ErrorStr));//两次示值结果
                retData.Add(new NPOIValue(InfoSheetName, row + 64, col, testData.TestItemOfIndicator.TestItemOfReadingError_BetweenTwoResults.Tolerance.BindingString));//两次示值允许误差
            }

            return retData;
        }

        /// <summary>
        /// Appends per-point result tables to the base result data. Indicator points fill one row
        /// each starting at row 3, and switch points start at row 25. Row i of each table
        /// corresponds to set point index i.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            List<NPOIValue> retData = base.GetInfo_CalibrationResultData();

            JBT6302_2016_TestData testData = TestData as JBT6302_2016_TestData;
            if (testData == null)
                return retData;

            // Column 43 holds the set point label. Columns 44 to 48 hold the reading error,
            // hysteresis, difference, teletransmission error and between-two-results error for the
            // same point.
            int row = 3; int col = 43;

            // 校准项目结果1（上升方向）
            ////示值误差【示值+远传信号+两次远传信号之间】
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                // The loop breaks at the first entry that is not a
                // TransformerWindingThermometer2016SetPointDataFinalResult. Entries after it are
                // not written, even if they have the right type.
                TransformerWindingThermometer2016SetPointDataFinalResult setPointData = testData.TestItemOfIndicator.SetPointDatas[i] as TransformerWindingThermometer2016SetPointDataFinalResult;
                if (setPointData == null)
                    break;
                // Each indicator point takes one row. For example, the third point (i = 2) is
                // written to row 5, in columns 43 to 48.
                retData.Add(new NPOIValue(InfoSheetName, row + i, col + 0, setPointData.CalibrationPoint.BindingSetPoint));
                retData.Add(new NPOIValue(InfoSheetName, row + i, col + 1, setPointData.MaxReadingErrorStr));
                /////回差
                retData.Add(new NPOIValue(InfoSheetName, row + i, col + 2, setPointData.HysteresisErrorStr));
                //数据差
                retData.Add(new NPOIValue(InfoSheetName, row + i, col + 3, setPointData.Difference));
                //远传信号
                retData.Add(new NPOIValue(InfoSheetName, row + i, col + 4, setPointData.MaxReadingErrorStr_TeletransmissionSignal));
                //两次示值误差
                retData.Add(new NPOIValue(InfoSheetName, row + i, col + 5, setPointData.MaxReadingErrorBetweenTwoResultString));
            }

            // 校准项目结果2（开关）
            ////设定点误差
            row = 25;
            // Switch points reuse columns 43 to 45, starting at row 25. The third switch point
            // therefore lands in row 27. The same break-on-wrong-type rule applies.
            for (int i = 0; i < testData.TestItemOfSwitch.SetPointDatas.Count; i++)
            {
                TransformerWindingThermometerSwitchSetPointData setPointData = testData.TestItemOfSwitch.SetPointDatas[i] as TransformerWindingThermometerSwitchSetPointData;
                if (setPointData == null)
                    break;
                retData.Add(new NPOIValue(InfoSheetName, row + i, col + 0, setPointData.CalibrationPoint.BindingSetPoint));
                retData.Add(new NPOIValue(InfoSheetName, row + i, col + 1, setPointData.SetPointErrorString));
                /////切换差
                retData.Add(new NPOIValue(InfoSheetName, row + i, col + 2, setPointData.DifferentialGapString));
            }

            // 校准项目结果3（数据差）
            row = 3; col = 46;
            // A third table lists each indicator set point with its difference string. It starts
            // again at row 3, from column 46.
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                TransformerWindingThermometer2016SetPointDataFinalResult setPointData = testData.TestItemOfIndicator.SetPointDatas[i] as TransformerWindingThermometer2016SetPointDataFinalResult;
                if (setPointData == null)
                    break;
                retData.Add(new NPOIValue(InfoSheetName, row + i, col + 0, setPointData.CalibrationPoint.BindingSetPoint));
                retData.Add(new NPOIValue(InfoSheetName, row + i, col + 1, setPointData.DifferenceString));
            }

            return retData;
        }

        /// <summary>
        /// Fills the summary area of a data sheet named by the caller. Results and tolerances go in
        /// column 2, and calibration item setting texts go in column 6.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            // The sheet name is passed in rather than using InfoSheetName, so the same cells can
            // be written to whichever data sheet the base export is filling.
            List<NPOIValue> retData = base.GetData_TestItemInfo(testDataBase, sheetName);

            JBT6302_2016_TestData testData = testDataBase as JBT6302_2016_TestData;
            if (testData != null)
            {
                // 数据工作表 示值误差 数据
                retData.Add(new NPOIValue(sheetName, 2, 2, testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));//示值误差结果。
                // Rows 2 to 12 of column 2 alternate result and tolerance strings. The
                // differential gap takes three rows (result, lower and upper) before the dead band
                // deviation in row 13.
                retData.Add(new NPOIValue(sheetName, 3, 2, testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));//示值误差允许误差。
                // 数据工作表 回差 数据
                retData.Add(new NPOIValue(sheetName, 4, 2, testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));//回差结果。
                retData.Add(new NPOIValue(sheetName, 5, 2, testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));//回差允许误差。
                // 数据工作表 数据差 数据
                retData.Add(new NPOIValue(sheetName, 6, 2, testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));//数据差结果。
                retData.Add(new NPOIValue(sheetName, 7, 2, testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));//数据差允许误差。
                // 数据工作表 设定点误差 数据
                retData.Add(new NPOIValue(sheetName, 8, 2, testData.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr));//设定点误差结果
                retData.Add(new NPOIValue(sheetName, 9, 2, testData.TestItemOfSwitch.TestItemOfSetPointError.Tolerance.BindingString));//设定点误差允许误差
                // 数据工作表 切换差 数据
                retData.Add(new NPOIValue(sheetName, 10, 2, testData.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr));//切换差结果
                retData.Add(new NPOIValue(sheetName, 11, 2, testData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.LowerString));//切换差允许误差
                retData.Add(new NPOIValue(sheetName, 12, 2, testData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.UpperString));//切换差允许误差

                // 数据工作表 死区偏差 数据
                retData.Add(new NPOIValue(sheetName, 13, 2, testData.TestItemOfSwitch.GetMaxDeadBandDeviation()));

                // Teletransmission signal and between-two-results checks take rows 21 to 24 of
                // column 2. This leaves rows 14 to 20 for the insulation value and the uncertainty
                // summary that GetData_TestDataInfo writes in rows 19 and 20.
                retData.Add(new NPOIValue(sheetName, 21, 2, testData.TestItemOfIndicator.TestItemOfReadingError_TeletransmissionSignal.ErrorStr));//远传信号结果
                retData.Add(new NPOIValue(sheetName, 22, 2, testData.TestItemOfIndicator.TestItemOfReadingError_TeletransmissionSignal.Tolerance.BindingString));//远传信号允许误差
                retData.Add(new NPOIValue(sheetName, 23, 2, testData.TestItemOfIndicator.TestItemOfReadingError_BetweenTwoResults.ErrorStr));//两次示值结果
                retData.Add(new NPOIValue(sheetName, 24, 2, testData.TestItemOfIndicator.TestItemOfReadingError_BetweenTwoResults.Tolerance.BindingString));//两次示值允许误差

                // 数据工作表 校准项目(第二列使用)
                retData.Add(new NPOIValue(sheetName, 3, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));//示值误差(校准项目设定)
                // Setting texts in column 6 run from row 3 to row 7 for the indicator and switch
                // items, with the teletransmission setting in row 12. Row 2 and rows 10 and 11 are
                // written only in the JJG branch below.
                retData.Add(new NPOIValue(sheetName, 4, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError)));//回差(校准项目设定)
                retData.Add(new NPOIValue(sheetName, 5, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference)));//数据差(校准项目设定)
                retData.Add(new NPOIValue(sheetName, 6, 6, GetCalItemSettingTxt(testData.TestItemOfSwitch.TestItemOfSetPointError)));//设定点误差(校准项目设定)
                retData.Add(new NPOIValue(sheetName, 7, 6, GetCalItemSettingTxt(testData.TestItemOfSwitch.TestItemOfDifferentialGap)));//切换差(校准项目设定)
                retData.Add(new NPOIValue(sheetName, 12, 6, GetCalItemSettingTxt(testData.TestItemOfTeletransmissionSignal)));//远传信号(校准项目设定)

                // Appearance check and the two insulation items are written only when the record's
                // industry standard type is JJG. Under any other standard those cells keep
                // whatever the template holds.
                if (this.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    // The insulation resistance is written here as the double value itself, not as
                    // text.
                    retData.Add(new NPOIValue(sheetName, 18, 2, testData.TestItemOfInsulationResistance.Value));//绝缘电阻测试(绝缘值)
                    retData.Add(new NPOIValue(sheetName, 2, 6, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheck)));//外观和机械性能(校准项目设定)
                    retData.Add(new NPOIValue(sheetName, 10, 6, GetCalItemSettingTxt(testData.TestItemOfInsulationResistance)));//绝缘电阻测试(校准项目设定)
                    retData.Add(new NPOIValue(sheetName, 11, 6, GetCalItemSettingTxt(testData.TestItemOfInsulationStrength)));//绝缘强度测试(校准项目设定)
                }
            }

            return retData;
        }

        /// <summary>
        /// Writes the detailed per-point data area of a data sheet. Indicator set points fill
        /// 8-column bands starting at row 188. The round-trip readings of each point fill blocks
        /// starting at row 219. Switch points fill bands from row 82 and a reference block at row
        /// 105. It also finds the indicator point with the largest expanded uncertainty and writes
        /// that point into the summary cells.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> retData = base.GetData_TestDataInfo(testDataBase, sheetName);

            JBT6302_2016_TestData testData = testDataBase as JBT6302_2016_TestData;
            if (testData == null)
                return retData;

            // -1 means that no set point with a non-null uncertainty has been seen yet. The
            // summary cells at rows 19 and 20 are written only if some point supplies one.
            int tempUncertaintyIndex = -1;
            // The loop breaks at the first indicator entry that is not a
            // TransformerWindingThermometer2016SetPointDataFinalResult, so points after it,
            // including their uncertainty, are not considered.
            for (int k = 0; k < testData.TestItemOfIndicator.SetPointDatas.Count; k++)
            {
                TransformerWindingThermometer2016SetPointDataFinalResult setPointData = testData.TestItemOfIndicator.SetPointDatas[k] as TransformerWindingThermometer2016SetPointDataFinalResult;
                if (setPointData == null)
                    break;

                // Each set point gets its own 8-column band: column 5 for k = 0, 13 for k = 1, 21
                // for k = 2. The value column is col and its unit column is col + 1.
                int row = 188; int col = 5 + 8 * k;
                // The unit heading at row 183, column 7 is written once, from the first set point.
                // The template has a single heading cell for all bands.
                if (k == 0) retData.Add(new NPOIValue(sheetName, row - 5, 7, setPointData.TemperatureSetPoint.Unit));

                // The calibration point label sits three rows above the base row (row 185). Rows
                // 188 to 206 then hold the point's results in a fixed order.
                retData.Add(new NPOIValue(sheetName, row - 3, col, setPointData.CalibrationPoint.BindingSetPoint));//检定点
                retData.Add(new NPOIValue(sheetName, row - 0, col, setPointData.AverageString));// 实际值
                retData.Add(new NPOIValue(sheetName, row + 1, col, setPointData.ToleranceOfDifference.BindingString));// 数据差允许误差
                retData.Add(new NPOIValue(sheetName, row + 2, col, setPointData.DifferenceString));// 数据差结果
                retData.Add(new NPOIValue(sheetName, row + 3, col, setPointData.ToleranceOfMaxReadingError.BindingString));// 示值误差允许误差
                retData.Add(new NPOIValue(sheetName, row + 4, col, setPointData.MaxReadingErrorStr));// 示值误差结果
                retData.Add(new NPOIValue(sheetName, row + 5, col, setPointData.ToleranceOfHysteresisError.BindingString));// 回差允许误差
                retData.Add(new NPOIValue(sheetName, row + 6, col, setPointData.HysteresisErrorStr));// 回差误差
                retData.Add(new NPOIValue(sheetName, row + 10, col, setPointData.ToleranceOfMaxReadingError_TeletransmissionSignal.BindingString));// 远传信号允许误差
                retData.Add(new NPOIValue(sheetName, row + 11, col, setPointData.MaxReadingErrorStr_TeletransmissionSignal));// 远传信号结果
                retData.Add(new NPOIValue(sheetName, row + 12, col, setPointData.ToleranceOfMaxReadingErrorBetweenTwoResult.BindingString));// 两次示值允许误差
                retData.Add(new NPOIValue(sheetName, row + 13, col, setPointData.MaxReadingErrorBetweenTwoResultString));// 两次示值误差

                // 结论
                CalibrationRecordTestItemStatus tempTestItemStatus = setPointData.Passed == null || setPointData.Passed == false ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;//如果结论没有填入值，则输出不通过。
                // The conclusion text comes from the same GetCalItemSettingTxt helper used for
                // settings, here called with a status, a "Conclusion" key and a true flag.
                retData.Add(new NPOIValue(sheetName, row + 14, col, GetCalItemSettingTxt(tempTestItemStatus, "Conclusion", true)));// 结论

                retData.Add(new NPOIValue(sheetName, row + 15, col, setPointData.ToleranceOfHysteresisError_TeletransmissionSignal.BindingString));// 远传信号允许误差
                retData.Add(new NPOIValue(sheetName, row + 16, col, setPointData.HysteresisErrorStr_TeletransmissionSignal));// 远传信号结果
                retData.Add(new NPOIValue(sheetName, row + 17, col, setPointData.ToleranceOfDifference_TeletransmissionSignal.BindingString));// 两次示值允许误差
                retData.Add(new NPOIValue(sheetName, row + 18, col, setPointData.DifferenceString_TeletransmissionSignal));// 两次示值误差

                // The uncertainty rows 195 to 197 are filled only when the point has an
                // uncertainty. Otherwise they keep the template contents. Row 197 combines the
                // values into text of the form "U=<value><unit> , k=<factor>".
                if (setPointData.Uncertainty != null)
                {
                    retData.Add(new NPOIValue(sheetName, row + 7, col, setPointData.UncertaintyString));// 扩展不确定度
                    retData.Add(new NPOIValue(sheetName, row + 7, col + 1, setPointData.Uncertainty.Uncertainty.Unit));// 扩展不确定度+ 单位
                    retData.Add(new NPOIValue(sheetName, row + 8, col, setPointData.Uncertainty.K));// 包含因子
                    retData.Add(new NPOIValue(sheetName, row + 9, col, "U=" + setPointData.UncertaintyString + setPointData.Uncertainty.Uncertainty.Unit + " , k=" + setPointData.Uncertainty.K));// 扩展不确定度和包含因子
                    // Keeps the index of the largest Uncertainty.Uncertainty.Value. The comparison
                    // is strict, so a tie keeps the earlier point. For example, values 0.3, 0.5
                    // and 0.5 leave the index at 1.
                    if (tempUncertaintyIndex == -1)
                    {
                        tempUncertaintyIndex = k;
                    }
                    else if (testData.TestItemOfIndicator.SetPointDatas[tempUncertaintyIndex].Uncertainty.Uncertainty.Value < setPointData.Uncertainty.Uncertainty.Value)
                    {
                        tempUncertaintyIndex = k;
                    }
                }

                // 单位
                col++;
                // After col++ the same rows get unit text in the band's second column. Rows 188
                // and 191 to 198 use the temperature unit, and rows 189 and 190 (difference
                // tolerance and result) use MaxDifferenceUnitStr.
                retData.Add(new NPOIValue(sheetName, row, col, setPointData.TemperatureSetPoint.Unit));//实测值
                retData.Add(new NPOIValue(sheetName, row + 1, col, setPointData.MaxDifferenceUnitStr));
                retData.Add(new NPOIValue(sheetName, row + 2, col, setPointData.MaxDifferenceUnitStr));
                retData.Add(new NPOIValue(sheetName, row + 3, col, setPointData.TemperatureSetPoint.Unit));
                retData.Add(new NPOIValue(sheetName, row + 4, col, setPointData.TemperatureSetPoint.Unit));
                retData.Add(new NPOIValue(sheetName, row + 5, col, setPointData.TemperatureSetPoint.Unit));
                retData.Add(new NPOIValue(sheetName, row + 6, col, setPointData.TemperatureSetPoint.Unit));
                retData.Add(new NPOIValue(sheetName, row + 7, col, setPointData.TemperatureSetPoint.Unit));
                retData.Add(new NPOIValue(sheetName, row + 8, col, setPointData.TemperatureSetPoint.Unit));
                retData.Add(new NPOIValue(sheetName, row + 9, col, setPointData.TemperatureSetPoint.Unit));
                retData.Add(new NPOIValue(sheetName, row + 10, col, setPointData.TemperatureSetPoint.Unit));

                // Each round trip of the point gets its own vertical block of 81 rows. Inside a
                // block, the ascending and descending readings are written side by side.
                for (int i = 0; i < setPointData.RoundTripSetPointData.Count; i++)
                {
                    TransformerWindingThermometer2016RoundTripSetPointData roundTripSetPointData = setPointData.RoundTripSetPointData[i] as TransformerWindingThermometer2016RoundTripSetPointData;
                    if (roundTripSetPointData == null)
                        break;

                    // Both row and col are reset here because col was shifted to the unit column
                    // above. For k = 0, i = 0 the block starts at row 219, column 5. For i = 1 it
                    // starts at row 300. Ascending data goes in col and descending data goes in
                    // col + 4, both within the point's 8-column band.
                    row = 219 + 81 * i; col = 5 + 8 * k;
                    // The heading for the round-trip area is written once, from the first set
                    // point, at row 211 (row - 8) in column 7.
                    if (k == 0) retData.Add(new NPOIValue(sheetName, row - 8, 7, roundTripSetPointData.TemperatureSetPoint.Unit));
                    // The calibration point label of the round trip sits six rows above the block
                    // start, at row 213 for the first round trip.
                    retData.Add(new NPOIValue(sheetName, row - 6, col, roundTripSetPointData.CalibrationPoint.BindingSetPoint));

                    //上升
                    GetData_TestDataSinglePointInfo(retData, roundTripSetPointData.AscSetPointData, sheetName, row, col);
                    //下降
                    GetData_TestDataSinglePointInfo(retData, roundTripSetPointData.DescSetPointData, sheetName, row, col + 4);

                    //设定点数据差
                    row += 47;
                    // Adding 47 moves to the same reference-info block that
                    // GetData_TestDataSinglePointInfo fills. For the first round trip this is row
                    // 266. These cells go in rows +12, +14 and +15 of that block, at col and col +
                    // 2, which the helper leaves empty in the ascending column.
                    retData.Add(new NPOIValue(sheetName, 12 + row, col, roundTripSetPointData.MaxReadingErrorStr));
                    retData.Add(new NPOIValue(sheetName, 12 + row, col + 2, roundTripSetPointData.TemperatureSetPoint.Unit));
                    retData.Add(new NPOIValue(sheetName, 14 + row, col, roundTripSetPointData.ToleranceOfHysteresisError.BindingString));
                    retData.Add(new NPOIValue(sheetName, 14 + row, col + 2, roundTripSetPointData.TemperatureSetPoint.Unit));
                    retData.Add(new NPOIValue(sheetName, 15 + row, col, roundTripSetPointData.HysteresisErrorStr));
                    retData.Add(new NPOIValue(sheetName, 15 + row, col + 2, roundTripSetPointData.TemperatureSetPoint.Unit));
                }
            }

            // The point picked above supplies the summary uncertainty: its value in row 19, column
            // 2, its unit in column 3, and its coverage factor in row 20, column 2.
            if (tempUncertaintyIndex != -1)
            {
                retData.Add(new NPOIValue(sheetName, 19, 2, testData.TestItemOfIndicator.SetPointDatas[tempUncertaintyIndex].UncertaintyString));// 最大不确定度
                retData.Add(new NPOIValue(sheetName, 19, 3, testData.TestItemOfIndicator.SetPointDatas[tempUncertaintyIndex].Uncertainty.Uncertainty.Unit));//扩展不确定度单位
                retData.Add(new NPOIValue(sheetName, 20, 2, testData.TestItemOfIndicator.SetPointDatas[tempUncertaintyIndex].Uncertainty.K));//包含因子
            }

            // Switch set points get 8-column bands starting at column 4. As in the indicator
            // loops, the loop breaks at the first entry that is not a
            // TransformerWindingThermometerSwitchSetPointData.
            for (int k = 0; k < testData.TestItemOfSwitch.SetPointDatas.Count; k++)
            {
                TransformerWindingThermometerSwitchSetPointData setPointData = testData.TestItemOfSwitch.SetPointDatas[k] as TransformerWindingThermometerSwitchSetPointData;
                if (setPointData == null)
                    break;

                // 开关
                int row = 82; int col = 4 + 8 * k;
                // The switch unit heading at row 74, column 6 is written once, from the first
                // switch point.
                if (k == 0) retData.Add(new NPOIValue(sheetName, row - 8, 6, setPointData.TemperatureSetPoint.Unit));

                // The calibration point label goes to row 76. Row 82 holds the unit, with the
                // readings below it.
                retData.Add(new NPOIValue(sheetName, row - 6, col, setPointData.CalibrationPoint.BindingSetPoint));//检定点
                retData.Add(new NPOIValue(sheetName, row, col, setPointData.TemperatureSetPoint.Unit));

                //上切换仪
                for (int i = 0; i < setPointData.HighSwitchingValue.Count; i++)
                {
                    // Individual high-side switching readings go to rows 83 onward. The template
                    // leaves rows 83 to 102, twenty rows, before the average in row 103 (row +
                    // 21).
                    retData.Add(new NPOIValue(sheetName, row + 1 + i, col, setPointData.HighSwitchingValue[i].BindingString));
                }

                retData.Add(new NPOIValue(sheetName, row + 21, col, setPointData.HighSwitchingValueAverageString));//检定值-均值

                //下切换仪
                col = 8 + 8 * k;
                // Low-side readings use the second half of the band: column 8 for k = 0, 12 for k
                // = 1. Their rows and average row match the high side.
                retData.Add(new NPOIValue(sheetName, row, col, setPointData.TemperatureSetPoint.Unit));
                for (int i = 0; i < setPointData.LowSwitchingValue.Count; i++)
                {
                    retData.Add(new NPOIValue(sheetName, row + 1 + i, col, setPointData.LowSwitchingValue[i].BindingString));
                }

                retData.Add(new NPOIValue(sheetName, row + 21, col, setPointData.LowSwitchingValueAverageString));//检定值-均值

                //基准器信息
                row = 105; col = 4 + 8 * k;
                // The reference device block starts at row 105 in the band's first column. The
                // null-conditional reads pass null to the cell when the point has no reference
                // device.
                retData.Add(new NPOIValue(sheetName, row, col, setPointData.Reference?.DeviceName));//名称
                retData.Add(new NPOIValue(sheetName, row + 1, col, setPointData.Reference?.TempSensorGraduation));//分度值
                retData.Add(new NPOIValue(sheetName, row + 2, col, setPointData.Reference?.TempGrade));//准确度等级
                retData.Add(new NPOIValue(sheetName, row + 3, col, setPointData.Reference?.DeviceNo));//出厂编号
                retData.Add(new NPOIValue(sheetName, row + 4, col, setPointData.Reference?.CertNo));//证书编号
                retData.Add(new NPOIValue(sheetName, row + 5, col, setPointData.Reference?.DueDate));//有效期

                // From row 111 each value is paired with its unit two columns to the right. Row
                // 112 holds the high and low set point errors side by side, at col and col + 4,
                // each followed by its unit.
                retData.Add(new NPOIValue(sheetName, row + 6, col, setPointData.ToleranceOfSetPointError.BindingString));
                retData.Add(new NPOIValue(sheetName, row + 6, col + 2, setPointData.TemperatureSetPoint.Unit));
                retData.Add(new NPOIValue(sheetName, row + 7, col, setPointData.HighSwitchingSetPointErrorString));
                retData.Add(new NPOIValue(sheetName, row + 7, col + 2, setPointData.TemperatureSetPoint.Unit));
                retData.Add(new NPOIValue(sheetName, row + 7, col + 4, setPointData.LowSwitchingSetPointErrorString));
                retData.Add(new NPOIValue(sheetName, row + 7, col + 6, setPointData.TemperatureSetPoint.Unit));
                retData.Add(new NPOIValue(sheetName, row + 8, col, setPointData.SetPointErrorString));
                retData.Add(new NPOIValue(sheetName, row + 8, col + 2, setPointData.TemperatureSetPoint.Unit));
                retData.Add(new NPOIValue(sheetName, row + 9, col, setPointData.ToleranceOfDifferentialGap.LowerString));
                retData.Add(new NPOIValue(sheetName, row + 9, col + 2, setPointData.TemperatureSetPoint.Unit));
                retData.Add(new NPOIValue(sheetName, row + 10, col, setPointData.ToleranceOfDifferentialGap.UpperString));
                retData.Add(new NPOIValue(sheetName, row + 10, col + 2, setPointData.TemperatureSetPoint.Unit));
                retData.Add(new NPOIValue(sheetName, row + 11, col, setPointData.DifferentialGapString));
                retData.Add(new NPOIValue(sheetName, row + 11, col + 2, setPointData.TemperatureSetPoint.Unit));
                retData.Add(new NPOIValue(sheetName, row + 12, col, setPointData.DifferentialAverageGapString));
                retData.Add(new NPOIValue(sheetName, row + 12, col + 2, setPointData.TemperatureSetPoint.Unit));
                retData.Add(new NPOIValue(sheetName, row + 13, col, setPointData.DeadBandDeviationString));
                retData.Add(new NPOIValue(sheetName, row + 13, col + 2, setPointData.TemperatureSetPoint.Unit));
                // The upper and lower set points are read only if the calibration point is a
                // TemperatureSwitchCalPointInfo. For any other type both cells receive null.
                retData.Add(new NPOIValue(sheetName, row + 14, col, (setPointData.CalibrationPoint as TemperatureSwitchCalPointInfo)?.UpperSetPoint));
                retData.Add(new NPOIValue(sheetName, row + 14, col + 2, setPointData.TemperatureSetPoint.Unit));
                retData.Add(new NPOIValue(sheetName, row + 14, col + 4, (setPointData.CalibrationPoint as TemperatureSwitchCalPointInfo)?.LowerSetPoint));
                retData.Add(new NPOIValue(sheetName, row + 14, col + 6, setPointData.TemperatureSetPoint.Unit));
                // Start time, finish time and elapsed time take three adjacent columns in row 120.
                // A null value yields a null cell.
                retData.Add(new NPOIValue(sheetName, row + 15, col, setPointData.StartTestDate?.ToString()));
                retData.Add(new NPOIValue(sheetName, row + 15, col + 1, setPointData.FinishTestDate?.ToString()));
                retData.Add(new NPOIValue(sheetName, row + 15, col + 2, setPointData.TestElapsedTime?.ToString()));
            }

            return retData;
        }

        /// <summary>
        /// Appends one direction (ascending or descending) of a round-trip reading set to the
        /// caller's list and returns that same list. Callers may ignore the return value. If sPBase
        /// is not a TransformerWindingThermometer2016SetPointData, nothing is added.
        /// </summary>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase,
           string sheetName, int startRow, int startColumn)
        {
            TransformerWindingThermometer2016SetPointData tmpData = sPBase as TransformerWindingThermometer2016SetPointData;
            if (tmpData == null)
            {
                return data;
            }

            //上升 下降
            {
                // The header row holds the unit three times: for the indicator reading in
                // startColumn and for the signal value and signal raw reading in startColumn + 2
                // and + 3.
                data.Add(new NPOIValue(sheetName, startRow, startColumn, tmpData.TemperatureSetPoint.Unit));//上-检定点-temperature单位
                data.Add(new NPOIValue(sheetName, startRow, startColumn + 2, tmpData.TemperatureSetPoint.Unit));//交连信号检定点单位
                data.Add(new NPOIValue(sheetName, startRow, startColumn + 3, tmpData.TemperatureSetPoint.Unit));//交连信号读数单位

                //指示单元读数+ 第一远传读数+第二远传读数

                for (int j = 0; j < tmpData.UUTData.Count; j++)
                {
                    // The loop runs over UUTData.Count and indexes the two teletransmission lists
                    // with the same j. It therefore expects both lists to hold at least as many
                    // entries as UUTData.
                    data.Add(new NPOIValue(sheetName, startRow + 1 + j, startColumn, tmpData.UUTData[j].BindingString));//风冷测量值
                    data.Add(new NPOIValue(sheetName, startRow + 1 + j, startColumn + 2, tmpData.TeletransmissionSignalData[j].BindingString));//交连信号测量值
                    data.Add(new NPOIValue(sheetName, startRow + 1 + j, startColumn + 3, tmpData.TeletransmissionSignalRawData[j].BindingString));//交连信号读数
                }

                // Readings fill rows startRow + 1 to + 20, and the averages sit at startRow + 21.
                // This matches the 20-row reading area of the switch tables.
                data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, tmpData.UUTAverageString));//风冷测量值-均值
                data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 2, tmpData.TeletransmissionSignalAverageString));//交连信号测量值-均值
                //标准温度计检定值

                data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, tmpData.TemperatureSetPoint.Unit));
                // Reference thermometer readings start at startRow + 25, under a unit cell at +
                // 24. Their average is at + 45, which leaves twenty rows (+25 to +44) for
                // readings.
                for (int j = 0; j < tmpData.RefData.Count; j++)
                {
                    data.Add(new NPOIValue(sheetName, startRow + 25 + j, startColumn, tmpData.RefData[j].BindingString));
                }

                data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, tmpData.RefAverageString));//检定值-均值

                // Moves to the reference and result block 47 rows down. For the first round trip,
                // 219 becomes 266, which is the same base GetData_TestDataInfo uses after its own
                // row += 47.
                startRow += 47;
                //基准器信息
                data.Add(new NPOIValue(sheetName, startRow, startColumn, tmpData.Reference?.DeviceName));//名称
                {
                    // Nominal value, standard indication and their units fill rows +1 and +2. The
                    // indication unit is formatted as "<nominal unit>/<temperature unit>" only
                    // when a nominal value string exists, and is otherwise empty.
                    data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, tmpData.NominalRefEValueString));//标称值
                    data.Add(new NPOIValue(sheetName, startRow + 1, startColumn + 2, tmpData.NominalRefEValueUnitString));//标称值单位
                    data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, tmpData.RefDCValueString));//标准器示值
                    data.Add(new NPOIValue(sheetName, startRow + 2, startColumn + 2, string.IsNullOrEmpty(tmpData.NominalRefEValueString) ? string.Empty : string.Format("{0}/{1}", tmpData.NominalRefEValueUnitString, tmpData.TemperatureSetPoint.Unit)));//标准器示值单位

                    data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, tmpData.Reference?.TempSensorGraduation));//分度值
                    data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, tmpData.Reference?.TempGrade));//准确度等级
                    data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, tmpData.Reference?.DeviceNo));//出厂编号
                    data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, tmpData.Reference?.CertNo));//证书编号
                    data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, tmpData.Reference?.DueDate));//有效期

                    // Real temperature and its deviation and correction strings go in rows +8 and
                    // +9, each with the temperature unit two columns over.
                    data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, tmpData.RealTemperatureString));//实际温度
                    data.Add(new NPOIValue(sheetName, startRow + 8, startColumn + 2, tmpData.TemperatureSetPoint.Unit));
                    data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, tmpData.RealTemperatureDeviationString));//实际温度偏差(123实际温度+-Δt)
                    data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 1, tmpData.RealTemperatureCorrectionValueString));//实际温度(123实际温度误差修正值)
                    data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 2, tmpData.TemperatureSetPoint.Unit));
                    // Rows +10 and +11 hold the indicator tolerance and Δt. Row +13 holds the
                    // corrected t, leaving row +12 for the caller's reading-error cell.
                    data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, tmpData.ToleranceValue.BindingString));//风冷允许误差
                    data.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 2, tmpData.TemperatureSetPoint.Unit));
                    data.Add(new NPOIValue(sheetName, startRow + 11, startColumn, tmpData.Delta_tString));//Δt
                    data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 2, tmpData.TemperatureSetPoint.Unit));

                    data.Add(new NPOIValue(sheetName, startRow + 13, startColumn, tmpData.Corrected_tString));//修正t（风冷实测值+Δt）
                    data.Add(new NPOIValue(sheetName, startRow + 13, startColumn + 2, tmpData.TemperatureSetPoint.Unit));

                    // The reference correction value depends on the reference type.
                    // RefCorrectionValue is used for a temperature gauge, and ERefCorrectionValue
                    // for any other type. The unit cell uses RefDataUnitString rather than the
                    // temperature unit.
                    data.Add(new NPOIValue(sheetName, startRow + 16, startColumn, tmpData.ReferenceType == TSetPointReferenceType.TemperatureGauge ? tmpData.RefCorrectionValue : tmpData.ERefCorrectionValue));//标准温度计结果修正值
                    data.Add(new NPOIValue(sheetName, startRow + 16, startColumn + 2, tmpData.RefDataUnitString));
                    data.Add(new NPOIValue(sheetName, startRow + 17, startColumn, tmpData.TeletransmissionSignalToleranceValue.BindingString));//交连信号允许误差
                    data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 2, tmpData.TemperatureSetPoint.Unit));
                    data.Add(new NPOIValue(sheetName, startRow + 18, startColumn, tmpData.TeletransmissionSignalErrorString));//交连信号的示值误差
                    data.Add(new NPOIValue(sheetName, startRow + 18, startColumn + 2, tmpData.TemperatureSetPoint.Unit));
                    // Rows +17 to +20 hold tolerance and error pairs for the teletransmission
                    // signal and for the difference between two results.
                    data.Add(new NPOIValue(sheetName, startRow + 19, startColumn, tmpData.BetweenTwoResultsToleranceValue.BindingString));//二次风冷允许误差
                    data.Add(new NPOIValue(sheetName, startRow + 19, startColumn + 2, tmpData.TemperatureSetPoint.Unit));
                    data.Add(new NPOIValue(sheetName, startRow + 20, startColumn, tmpData.BetweenTwoResultsErrorString));//两次风冷实测值之间的误差
                    data.Add(new NPOIValue(sheetName, startRow + 20, startColumn + 2, tmpData.TemperatureSetPoint.Unit));

                    // Timing goes to the last row of the block (+21). For the first round trip
                    // that is row 287, well inside the 81-row block stride.
                    data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, tmpData.StartTestDate?.ToString()));//校准开始时间
                    data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 1, tmpData.FinishTestDate?.ToString()));//校准结束时间
                    data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 2, tmpData.TestElapsedTime?.ToString()));//用时
                }
            }

            return data;
        }

        /// <summary>
        /// A new list is built on each read: the base sheet names followed by the two
        /// multi-transmission resource keys.
        /// </summary>
        public override List<string> AllSheetNames
        {
            get
            {
                List<string> retData = new List<string>();
                retData.AddRange(base.AllSheetNames);
                retData.AddRange(new List<string>()
                {
                    SHEETNAME_SELVENO_RECORD_MULTITRANSMISSION,
                    SHEETNAME_SELVENO_RECORD_MULTITRANSMISSION_HYSTERESIS,
                });
                return retData;
            }
        }

        /// <summary>
        /// Chooses the multi-transmission record sheet only when all of these conditions hold, and
        /// otherwise defers to the base choice. Multichannel is enabled on the UUT, the standard
        /// type is JJG, the export type is Record, the data type is not AsFoundAndAsLeft, there is
        /// more than one multiplexed signal, and the profile has a TeletransmissionSignal item. The
        /// UUT and profile casts are dereferenced directly, so they are expected to succeed here.
        /// </summary>
        public override List<string> GetRemainingTemplateSheetNames(CertificateExcelInfo info)
        {
            // 多通道变送
            TransformerWindingThermometerInfo uutInfo = info.Record.TestData.UUTInfo as TransformerWindingThermometerInfo;
            // Used only inside the matching branch, to read IsRoundTrip.
            TemperatureTestData testData = info.Record.TestData as TemperatureTestData;
            if (uutInfo.GetEnableMultichannel() &&
                info.Record.UUTConfiguration.StandardType == IndustryStandardType.JJG &&
                info.ExportType.ID == SheetType.Record.ID &&
                info.Record.TestDataType != TestDataType.AsFoundAndAsLeft &&
                uutInfo.SignalInfo.MultiplexedSignalInfoList.Count > 1 &&
                (info.Record.TestData.Profile as TemperatureCalibrationProfile).GetTestItem(TemperatureCalibrationItemType.TeletransmissionSignal) != null)
            {
                //上升返回
                if (testData.IsRoundTrip)
                {
                    // Round-trip data (ascending and returning) selects the hysteresis variant of
                    // the sheet.
                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_MULTITRANSMISSION_HYSTERESIS);
                }

                return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_MULTITRANSMISSION);

            }
            else
            {
                // Any record that fails one of the conditions gets the template sheets chosen by
                // TemperatureExportDataBase.
                return base.GetRemainingTemplateSheetNames(info);
            }
        }
    }
}
