/*
 * Builds the cell values for exporting a thermocouple calibration record to a spreadsheet
 * template, as lists of NPOIValue entries each holding a sheet name, two coordinates and a value.
 * Each override starts from the base class list, except the configuration one, and appends its own
 * cells. The info-sheet overrides fill fixed cells with instrument info, configuration, item
 * verdicts and one row per set point. The data-sheet overrides write item summaries and then lay
 * out every set point and every round trip in repeating blocks, calling a helper once for the
 * ascending readings and once for the descending readings. GroupBinding is state shared across
 * these calls: it is set for each round trip before the helper runs, and the helper reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

using Cal2.MetrologyBase;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;

using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;

using Cal2.SpreadSheet.CertificateTemplate;

using Cal2.Wpf.ModuleBase.Localization;

using Cal2.Util;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Specialises the temperature export for this test-data type by overriding the base class
    /// hooks that return cell lists. Most hooks cast TestData, or the test data passed in, to
    /// JJF1262_2010_TestData and add nothing when the cast fails.
    /// </summary>
    public class JJF1262_2010_ExportData : TemperatureExportDataBase
    {
        /// <summary>
        /// Holds the group binding string of the round trip being exported. It starts empty, so the
        /// helper sees an empty string if it runs before any round trip has been visited.
        /// </summary>
        private string _GroupBinding = "";

        /// <summary>
        /// Set inside the round-trip loop of GetData_TestDataInfo and read by
        /// GetData_TestDataSinglePointInfo when it builds the extended-information cell. A caller
        /// that sets it must do so before calling the helper.
        /// </summary>
        public string GroupBinding
        {
            get { return _GroupBinding; }
            set { _GroupBinding = value; }
        }
        /// <summary>
        /// Adds the fields specific to CheapMetalTCInfo to the base UUT cells in column 3, rows 13
        /// to 19. When UUTInfo is some other type, the base list is returned unchanged.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> values = base.GetInfo_UUTInfo_UUTIndexInfo();
            // The "as" cast yields null for any other UUT info type, and the null check below
            // skips every extra cell in that case.
            CheapMetalTCInfo info = CalRecord.UUTInfo as CheapMetalTCInfo;
            if (info != null)
            {
                values.Add(new NPOIValue(InfoSheetName, 13, 3, info.Accuracy)); //允差
                values.Add(new NPOIValue(InfoSheetName, 15, 3, info.SubUUTType));
                values.Add(new NPOIValue(InfoSheetName, 17, 3, info.TCDiameter));
                // Only these three sub-type IDs write the alloy-pair text in row 19; any other ID
                // leaves that cell unwritten. SubUUTType must not be null, since its UUTTypeID is
                // read here.
                if (info.SubUUTType.UUTTypeID == 20011001)
                    values.Add(new NPOIValue(InfoSheetName, 19, 3, "WRe5-WRe20"));
                else if (info.SubUUTType.UUTTypeID == 20011002)
                    values.Add(new NPOIValue(InfoSheetName, 19, 3, "WRe5-WRe26"));
                else if (info.SubUUTType.UUTTypeID == 20011003)
                    values.Add(new NPOIValue(InfoSheetName, 19, 3, "WRe3-WRe25"));
            }
            return values;
        }
        /// <summary>
        /// Builds a new list and does not call base, so the configuration section holds only these
        /// six cells in column 15, at rows 3, 7, 9, 11, 13 and 15. TestData must be a
        /// JJF1262_2010_TestData whose Profile is a TemperatureCalibrationProfile, because both
        /// casts are dereferenced here without a check.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<NPOIValue> values = new List<NPOIValue>();
            JJF1262_2010_TestData testData = TestData as JJF1262_2010_TestData;
            values.Add(new NPOIValue(InfoSheetName, 3, 15, testData.SetPointUnitString));        //设定点描述
            values.Add(new NPOIValue(InfoSheetName, 7, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Cycles));        //环数
            values.Add(new NPOIValue(InfoSheetName, 9, 15, (testData.Profile as TemperatureCalibrationProfile).PointDivisionMethod.ToString()));        //校准点划分方法
            values.Add(new NPOIValue(InfoSheetName, 11, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Groups));       //组数
            values.Add(new NPOIValue(InfoSheetName, 13, 15, testData.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups)); //降温频率
            // Writes the number of set points, counting every entry in SetPointDatas including any
            // that the later loops stop at.
            values.Add(new NPOIValue(InfoSheetName, 15, 15, testData.TestItemOfIndicator.SetPointDatas.Count));        //校准点数
            return values;
        }
        /// <summary>
        /// Appends verdicts, notes, error summaries and insulation values to the base result cells,
        /// anchored at row 3 and column 39. Verdicts go in column 39 and notes in column 40, both
        /// at rows 7, 9, 11 and 13. The summaries run down column 39 in steps of two, from row 15
        /// to row 31.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> values = base.GetInfo_CalibrationResultInfo();

            JJF1262_2010_TestData testData = TestData as JJF1262_2010_TestData;
            if (testData != null)
            {
                // Every cell in this section is placed by an offset from this anchor. For example,
                // row + 4 gives row 7 for the insulation verdict, and row + 28 gives row 31 for
                // the length text.
                int row = 3;
                int column = 39;

                // GetCalItemSettingTxt turns each test item into its verdict text. The four items
                // fill consecutive even offsets, so their order here fixes which template row each
                // verdict lands in.
                values.Add(new NPOIValue(InfoSheetName, row + 4, column, GetCalItemSettingTxt(testData.TestItemOfInsulationResistance))); //绝缘电阻
                values.Add(new NPOIValue(InfoSheetName, row + 6, column, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));       //显示误差
                values.Add(new NPOIValue(InfoSheetName, row + 8, column, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError)));      //滞后误差
                values.Add(new NPOIValue(InfoSheetName, row + 10, column, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference)));      //双通道数据差值


                values.Add(new NPOIValue(InfoSheetName, row + 4, column + 1, testData.TestItemOfInsulationResistance.Note));         //绝缘电阻备注
                values.Add(new NPOIValue(InfoSheetName, row + 6, column + 1, testData.TestItemOfIndicator.TestItemOfReadingError.Note));        //显示误差备注
                values.Add(new NPOIValue(InfoSheetName, row + 8, column + 1, testData.TestItemOfIndicator.TestItemOfHysteresisError.Note));       //滞后误差备注
                values.Add(new NPOIValue(InfoSheetName, row + 10, column + 1, testData.TestItemOfIndicator.TestItemOfDataDifference.Note));       //双通道数据差值备注


                values.Add(new NPOIValue(InfoSheetName, row + 12, column, testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));     //示值误差最大值
                values.Add(new NPOIValue(InfoSheetName, row + 14, column, testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));      //示值误差允许差
                values.Add(new NPOIValue(InfoSheetName, row + 16, column, testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));    //滞后误差
                values.Add(new NPOIValue(InfoSheetName, row + 18, column, testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));    //滞后误差
                values.Add(new NPOIValue(InfoSheetName, row + 20, column, testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));    //双通道数据差值
                values.Add(new NPOIValue(InfoSheetName, row + 22, column, testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));    //双通道数据差值


                values.Add(new NPOIValue(InfoSheetName, row + 24, column, testData.TestItemOfInsulationResistance.Value.ToString()));    //绝缘电阻实测值

                values.Add(new NPOIValue(InfoSheetName, row + 26, column, testData.TestItemOfInsulationResistanceLength.Value.ToString()));    //绝缘电阻实测值

                // Chooses between two localized strings according to the measured length. For
                // example, a value of 0.8 picks the "less than 1 m" key, while exactly 1 picks the
                // "not less than 1 m" key.
                values.Add(new NPOIValue(InfoSheetName, row + 28, column, LanguageHelper.Instance.GetString(testData.TestItemOfInsulationResistanceLength.Value < 1 ? "LANG_MODULE_DATACENTER_LESSTHAN1M" : "LANG_MODULE_DATACENTER_NOTLESSTHAN1M")));    //其中长度


            }
            return values;
        }
        /// <summary>
        /// Adds one row per set point to the base result data, starting at row 4 in column 43. Each
        /// row holds the set point, the average, the maximum reading error, and the uncertainty
        /// with its k when one exists. Row 3 of the same columns holds the unit headers.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            List<NPOIValue> values = base.GetInfo_CalibrationResultData();

            JJF1262_2010_TestData testData = TestData as JJF1262_2010_TestData;
            if (testData == null)
                return values;
            int row = 4;
            int column = 43;
            // For example, the third set point (i = 2) goes to row 6 and fills columns 43 to 45,
            // plus columns 46 and 47 when it has an uncertainty.
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                Cal2.DomainModel.Calibration.SetPointData.Temperatures.SheathedTCSetPointDataFinalResult sDatas = testData.TestItemOfIndicator.SetPointDatas[i] as Cal2.DomainModel.Calibration.SetPointData.Temperatures.SheathedTCSetPointDataFinalResult;
                if (sDatas == null)
                {
                    // The loop stops at the first set point that is not a
                    // SheathedTCSetPointDataFinalResult, so set points after it are not exported
                    // even if they would cast.
                    break;
                }
                // The header cells in row 3 are written again on every pass. When units differ
                // between set points, the entry added last for a cell decides that header.
                values.Add(new NPOIValue(InfoSheetName, 3, column, sDatas.CalibrationPoint.Unit));
                values.Add(new NPOIValue(InfoSheetName, 3, column + 1, "mV"));
                values.Add(new NPOIValue(InfoSheetName, 3, column + 2, sDatas.MaxReadingErrorUnitStr));
                values.Add(new NPOIValue(InfoSheetName, row + i, column, sDatas.CalibrationPoint.BindingSetPoint));
                values.Add(new NPOIValue(InfoSheetName, row + i, column + 1, sDatas.AverageString));
                values.Add(new NPOIValue(InfoSheetName, row + i, column + 2, sDatas.MaxReadingErrorStr));
                // The uncertainty columns, and their header in row 3, are written only for set
                // points that have an Uncertainty. Rows without one leave columns 46 and 47 empty.
                if (sDatas.Uncertainty != null)
                {
                    values.Add(new NPOIValue(InfoSheetName, 3, column + 3, sDatas.Uncertainty.Uncertainty.Unit));
                    values.Add(new NPOIValue(InfoSheetName, row + i, column + 3, sDatas.UncertaintyString));
                    values.Add(new NPOIValue(InfoSheetName, row + i, column + 4, sDatas.Uncertainty.K));
                }
            }
            return values;
        }

        /// <summary>
        /// Appends the summary block of the test-item sheet to the base cells. Errors, tolerances
        /// and insulation values go in column 2, and verdicts go in column 6 at rows 2 to 5.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> values = base.GetData_TestItemInfo(testDataBase, sheetName);

            JJF1262_2010_TestData testData = testDataBase as JJF1262_2010_TestData;
            if (testData != null)
            {
                values.Add(new NPOIValue(sheetName, 2, 2, testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));     //示值误差最大值
                values.Add(new NPOIValue(sheetName, 3, 2, testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));      //示值误差允许差
                values.Add(new NPOIValue(sheetName, 4, 2, testData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));    //滞后误差最大值
                values.Add(new NPOIValue(sheetName, 5, 2, testData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));    //滞后误差允许差
                values.Add(new NPOIValue(sheetName, 6, 2, testData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));    //双通道数据差值
                values.Add(new NPOIValue(sheetName, 7, 2, testData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));    //双通道数据差值允许差

                // Rows 9 and 10 of column 2 are skipped here. GetData_TestDataInfo fills them with
                // the largest uncertainty when it is given the same sheet name.
                values.Add(new NPOIValue(sheetName, 8, 2, testData.TestItemOfInsulationResistance.Value.ToString()));          //绝缘电阻实测值
                values.Add(new NPOIValue(sheetName, 11, 2, testData.TestItemOfInsulationResistanceLength.Value.ToString()));          //绝缘电阻实测值
                // The same length rule as the info sheet applies, but with the test-center
                // localization keys instead of the data-center ones.
                values.Add(new NPOIValue(sheetName, 12, 2, LanguageHelper.Instance.GetString(testData.TestItemOfInsulationResistanceLength.Value < 1 ? "LANG_MODULE_TESTCENTER_LESSTHAN1M" : "LANG_MODULE_TESTCENTER_NOTLESSTHAN1M")));    //其中长度

                values.Add(new NPOIValue(sheetName, 2, 6, GetCalItemSettingTxt(testData.TestItemOfInsulationResistance)));         //绝缘电阻判定
                values.Add(new NPOIValue(sheetName, 3, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));        //显示误差判定
                values.Add(new NPOIValue(sheetName, 4, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfHysteresisError)));       //滞后误差判定
                values.Add(new NPOIValue(sheetName, 5, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfDataDifference)));       //双通道数据差值判定
            }

            return values;
        }
        /// <summary>
        /// Writes the per-set-point result bands, then one block per round trip holding the raw
        /// readings and results, and finally the largest uncertainty. The set-point loop and the
        /// round-trip loop both stop at the first entry with an unexpected type.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> values = base.GetData_TestDataInfo(testDataBase, sheetName);

            JJF1262_2010_TestData testData = testDataBase as JJF1262_2010_TestData;
            if (testData == null)
                return values;
            // Index of the set point with the largest uncertainty value found so far. It stays -1
            // when no exported set point has an uncertainty, and in that case nothing is written
            // to rows 9 and 10.
            int index = -1;
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                Cal2.DomainModel.Calibration.SetPointData.Temperatures.SheathedTCSetPointDataFinalResult sDatas = testData.TestItemOfIndicator.SetPointDatas[i] as Cal2.DomainModel.Calibration.SetPointData.Temperatures.SheathedTCSetPointDataFinalResult;
                if (sDatas == null)
                {
                    break;
                }

                // Each set point takes an eight-wide band; for example, i = 1 gives 13. In this
                // method the fixed base 31 is passed as the first coordinate and the band value as
                // the second, which is the reverse of the order used for the round-trip blocks
                // further down.
                int row = 5 + 8 * i;
                int column = 31;
                // The unit cell is shared by all set points, so it is written only once, for the
                // first set point.
                if (i == 0)
                    values.Add(new NPOIValue(sheetName, column - 5, 7, sDatas.TemperatureSetPoint.Unit));
                values.Add(new NPOIValue(sheetName, column - 3, row, sDatas.CalibrationPoint.BindingSetPoint));

                values.Add(new NPOIValue(sheetName, column, row, sDatas.AverageString));
                values.Add(new NPOIValue(sheetName, column + 1, row, sDatas.ToleranceOfDifference.BindingString));
                values.Add(new NPOIValue(sheetName, column + 2, row, sDatas.DifferenceString));
                values.Add(new NPOIValue(sheetName, column + 3, row, sDatas.ToleranceOfMaxReadingError.BindingString));
                values.Add(new NPOIValue(sheetName, column + 4, row, sDatas.MaxReadingErrorStr));
                values.Add(new NPOIValue(sheetName, column + 5, row, sDatas.ToleranceOfHysteresisError.BindingString));
                values.Add(new NPOIValue(sheetName, column + 6, row, sDatas.HysteresisErrorStr));

                // A Passed value of null counts the same as false, so only an explicit true gives
                // the Pass conclusion.
                CalibrationRecordTestItemStatus tempValue = sDatas.Passed == null || !sDatas.Passed.Value ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
                values.Add(new NPOIValue(sheetName, column + 10, row, GetCalItemSettingTxt(tempValue, "Conclusion", true)));
                if (sDatas.Uncertainty != null)
                {
                    values.Add(new NPOIValue(sheetName, column + 7, row, sDatas.UncertaintyString));
                    values.Add(new NPOIValue(sheetName, column + 7, row + 1, sDatas.Uncertainty.Uncertainty.Unit));
                    values.Add(new NPOIValue(sheetName, column + 8, row, sDatas.Uncertainty.K));
                    // Builds one combined text of the form "U=" followed by the uncertainty
                    // string, its unit, " , k=" and k. For example, a string "0.5" with unit "℃"
                    // and k 2 gives "U=0.5℃ , k=2".
                    values.Add(new NPOIValue(sheetName, column + 9, row, "U=" + sDatas.UncertaintyString + sDatas.Uncertainty.Uncertainty.Unit.ToString() + " , k=" + sDatas.Uncertainty.K.ToString()));
                    // The first set point that has an uncertainty is always taken. After that,
                    // only a strictly larger value replaces it, so on a tie the earlier set point
                    // is kept.
                    if (index == -1)
                    {
                        index = i;
                    }
                    else if (testData.TestItemOfIndicator.SetPointDatas[index].Uncertainty.Uncertainty.Value < sDatas.Uncertainty.Uncertainty.Value)
                    {
                        index = i;
                    }
                }

                // The second line of each band carries the units that match the value line above
                // it.
                row += 1;
                values.Add(new NPOIValue(sheetName, column, row, (sDatas.TestData as TemperatureTestData).DUTOutputSingalUnitString));
                values.Add(new NPOIValue(sheetName, column + 1, row, sDatas.MaxDifferenceUnitStr));
                values.Add(new NPOIValue(sheetName, column + 2, row, sDatas.MaxDifferenceUnitStr));
                values.Add(new NPOIValue(sheetName, column + 3, row, sDatas.TemperatureSetPoint.Unit));
                values.Add(new NPOIValue(sheetName, column + 4, row, sDatas.TemperatureSetPoint.Unit));
                values.Add(new NPOIValue(sheetName, column + 5, row, sDatas.TemperatureSetPoint.Unit));
                values.Add(new NPOIValue(sheetName, column + 6, row, sDatas.TemperatureSetPoint.Unit));
                // Each round trip is one row-block, 110 rows tall, placed under its set point's
                // column band.
                for (int j = 0; j < sDatas.RoundTripSetPointData.Count; j++)
                {
                    Cal2.DomainModel.Calibration.SetPointData.Temperatures.SheathedTCRoundTripSetPointData roundTripData = sDatas.RoundTripSetPointData[j] as Cal2.DomainModel.Calibration.SetPointData.Temperatures.SheathedTCRoundTripSetPointData;
                    if (roundTripData == null)
                    {
                        break;
                    }

                    // Must be set before the two helper calls below, because the helper reads
                    // GroupBinding to build the extended-information cell for this round trip.
                    GroupBinding = roundTripData.GroupBindingString;

                    // For example, set point i = 1 and round trip j = 1 give row 172 and column
                    // 13. The ascending readings start at column 13, the descending ones at column
                    // 17, and the set point is written at row 166.
                    int contentRow = 62 + 110 * j;
                    int contentColumn = 5 + 8 * i;
                    if (i == 0)
                        values.Add(new NPOIValue(sheetName, contentRow - 8, 7, roundTripData.TemperatureSetPoint.Unit));
                    values.Add(new NPOIValue(sheetName, contentRow - 6, contentColumn, roundTripData.CalibrationPoint.BindingSetPoint));
                    GetData_TestDataSinglePointInfo(values, roundTripData.AscSetPointData, sheetName, contentRow, contentColumn);

                    GetData_TestDataSinglePointInfo(values, roundTripData.DescSetPointData, sheetName, contentRow, contentColumn + 4);
                    // Moves to the start of the results area, matching the +47 step the helper
                    // applies. The helper writes at result offsets 15, 17 and 20, so offsets 16,
                    // 18 and 19 are free for the round-trip values written below.
                    contentRow += 47;

                    values.Add(new NPOIValue(sheetName, 16 + contentRow, contentColumn, roundTripData.MaxReadingErrorStr));
                    values.Add(new NPOIValue(sheetName, 16 + contentRow, contentColumn + 2, roundTripData.TemperatureSetPoint.Unit));
                    values.Add(new NPOIValue(sheetName, 18 + contentRow, contentColumn, roundTripData.ToleranceOfHysteresisError.BindingString));
                    values.Add(new NPOIValue(sheetName, 18 + contentRow, contentColumn + 2, roundTripData.TemperatureSetPoint.Unit));
                    values.Add(new NPOIValue(sheetName, 19 + contentRow, contentColumn, roundTripData.HysteresisErrorStr));
                    values.Add(new NPOIValue(sheetName, 19 + contentRow, contentColumn + 2, roundTripData.TemperatureSetPoint.Unit));
                }
            }
            // Writes the uncertainty, unit and k of the set point picked by the loop into the rows
            // left free by GetData_TestItemInfo.
            if (index != -1)
            {
                values.Add(new NPOIValue(sheetName, 9, 2, testData.TestItemOfIndicator.SetPointDatas[index].UncertaintyString));
                values.Add(new NPOIValue(sheetName, 9, 3, testData.TestItemOfIndicator.SetPointDatas[index].Uncertainty.Uncertainty.Unit));
                values.Add(new NPOIValue(sheetName, 10, 2, testData.TestItemOfIndicator.SetPointDatas[index].Uncertainty.K));
            }
            return values;
        }

        /// <summary>
        /// Writes one direction's readings and results into a four-column block starting at
        /// startRow and startColumn, and returns the same list it was given. Readings take rows +1
        /// to +20 with averages at +21. Reference readings take rows +25 to +44 with averages at
        /// +45. Results start at +47. If the data is not a SheathedTCSetPointData, nothing is
        /// added.
        /// </summary>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int startRow, int startColumn)
        {
            SheathedTCSetPointData sDatas = sPBase as SheathedTCSetPointData;
            if (sDatas == null)
                return data;
            // TestData must be a TemperatureTestData, since the cast result is dereferenced
            // without a check. The same holds for every later use of DUTOutputSingalUnitString.
            data.Add(new NPOIValue(sheetName, startRow, startColumn, (sDatas.TestData as TemperatureTestData).DUTOutputSingalUnitString));         //热电偶
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 1, (sDatas.TestData as TemperatureTestData).DUTOutputSingalUnitString));     //微伏
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 3, sDatas.TemperatureSetPoint.Unit));        //温度

            // The temperature, electricity and cold-end lists are indexed with the UUTData count,
            // so each must hold at least that many entries. More than 20 readings would reach the
            // averages row at +21.
            for (int i = 0; i < sDatas.UUTData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn, sDatas.UUTData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 1, sDatas.UUTTemperatureData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 2, sDatas.UUTElectricityData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 3, sDatas.CoolEndUUTTemperatureData[i].BindingString));
            }
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, sDatas.UUTAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 1, sDatas.UUTTemperatureAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 2, sDatas.UUTElectricityAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 3, sDatas.CoolEndUUTTemperatureString));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, sDatas.RefDataUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 1, sDatas.TemperatureSetPoint.Unit));
            // The null-conditional operator leaves the cell value null when there is no Reference.
            // The same applies to every Reference?. and EReference?. cell below.
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 2, sDatas.Reference?.ElectricUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 3, sDatas.TemperatureSetPoint.Unit));        //温度

            // The reference lists follow the same rule, indexed by the RefData count, and room
            // runs out at the averages row at +45.
            for (int i = 0; i < sDatas.RefData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn, sDatas.RefData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 1, sDatas.RefTemperatureData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 2, sDatas.RefElectricityData[i].BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 3, sDatas.CoolEndRefTemperatureData[i].BindingString));
            }
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, sDatas.RefAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 1, sDatas.RefTemperatureAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 2, sDatas.RefElectricityAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 3, sDatas.CoolEndRefTemperatureString));


            //Result
            startRow += 47;
            data.Add(new NPOIValue(sheetName, startRow, startColumn, sDatas.NominalUUTEValueString));       //标称热电动势
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 2, (sDatas.TestData as TemperatureTestData).DUTOutputSingalUnitString));    //单位

            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, sDatas.NominalUUTDCString));        //被检偶的K值
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn + 2, (sDatas.TestData as TemperatureTestData).DUTOutputSingalUnitString + "/" 
                + sDatas.TemperatureSetPoint.Unit)); //被检偶的K值单位


            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, sDatas.Reference?.DeviceName));      //基准偶的名称
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, sDatas.NominalRefEValueString));    //基准偶的E值
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn + 2, sDatas.NominalRefEValueUnitString));    //基准偶的E值的单位


            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, sDatas.RefDCValueString));      //基准偶的k值
            // The unit of the reference k value is left empty when the nominal reference E value
            // string is null or empty. Otherwise it reads as the E unit over the temperature unit.
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn + 2, 
                string.IsNullOrEmpty(sDatas.NominalRefEValueString)? 
                string.Empty:string.Format("{0}/{1}",sDatas.NominalRefEValueUnitString,sDatas.TemperatureSetPoint.Unit))); //基准偶的k值单位


            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, sDatas.Reference?.TempSensorGraduation));     //基准偶的材质

            var tempValue = string.Empty;
            // Maps the graduation to a code: "S" gives "0", "B" gives "1", and any other value,
            // including a missing Reference, gives "2".
            if (sDatas.Reference?.TempSensorGraduation == "S")
                tempValue = "0";
            else if (sDatas.Reference?.TempSensorGraduation == "B")
                tempValue = "1";
            else
                tempValue = "2";
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn + 2, tempValue));     //基准偶的材质值

            data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, sDatas.Reference?.TempGrade));     //基准偶的等级

            data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, sDatas.Reference?.DeviceNo));      //基准偶使用的序号
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, sDatas.Reference?.CertNo));    //基准偶使用的证书编号
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, sDatas.Reference?.DueDate));    //证书有效期

            // Uses an explicit null test, so a missing EReference writes an empty string here
            // instead of the null that the ?. cells below produce.
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, sDatas.EReference == null ? "" : sDatas.EReference.DeviceNo));      //基准偶的序号

            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn, sDatas.RealTemperatureString));        //冷端补偿器的温度tr
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 2, sDatas.TemperatureSetPoint.Unit));    //单位

            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn, sDatas.RealTemperatureDeviationString));        //冷端补偿器的偏差
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn + 1, sDatas.RealTemperatureCorrectionValueString)); //修正值/平均组ΔtR矫正值的平均值
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn + 2, sDatas.TemperatureSetPoint.Unit));        //单位

            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn, sDatas.eString));        //被检偶的热电动势e
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn + 2, (sDatas.TestData as TemperatureTestData).DUTOutputSingalUnitString));    //单位


            data.Add(new NPOIValue(sheetName, startRow + 14, startColumn, sDatas.ToleranceValue.BindingString));    //被检偶的允差标称值
            data.Add(new NPOIValue(sheetName, startRow + 14, startColumn + 2, sDatas.TemperatureSetPoint.Unit));    //单位

            data.Add(new NPOIValue(sheetName, startRow + 15, startColumn, sDatas.DeltaString_t));   //被检偶的检定点偏差Δt
            data.Add(new NPOIValue(sheetName, startRow + 15, startColumn + 2, sDatas.TemperatureSetPoint.Unit));    //单位

            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn, sDatas.CorrectedString_t)); //被检偶的检定点修正值tn
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 2, sDatas.TemperatureSetPoint.Unit));    //单位

            data.Add(new NPOIValue(sheetName, startRow + 20, startColumn, sDatas.CompensatingValue));    //被检偶的补偿导线补偿值
            data.Add(new NPOIValue(sheetName, startRow + 20, startColumn + 2, "μV"));    //被检偶的补偿导线补偿值
            data.Add(new NPOIValue(sheetName, startRow + 20, startColumn + 3, sDatas.CompensatingCableSpecification)); //被检偶的补偿导线规格

            // Picks the reference correction value when the reference type is TemperatureGauge,
            // and the electrical reference correction value for any other type.
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, sDatas.ReferenceType == TSetPointReferenceType.TemperatureGauge ? sDatas.RefCorrectionValue : sDatas.ERefCorrectionValue));    //基准偶的修正值
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 2, sDatas.RefDataUnitString));    //基准偶的单位

            data.Add(new NPOIValue(sheetName, startRow + 22, startColumn, sDatas.EUUTCorrectionValue));    //被检偶的热电动势修正值
            data.Add(new NPOIValue(sheetName, startRow + 22, startColumn + 2, (sDatas.TestData as TemperatureTestData).DUTOutputSingalUnitString));    //单位

            data.Add(new NPOIValue(sheetName, startRow + 23, startColumn, sDatas.DeltaString_e)); //被检偶的检定点偏差Δe

            // Rounds the product of the cold-end correction and the nominal UUT coefficient to the
            // UUT decimal digits. For example, 0.3 × 10.24 = 3.072 with 2 digits gives 3.07.
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, 
                DecimalDigitsRound.Round((sDatas.RealTemperatureCorrectionValue * sDatas.NominalUUTDC), sDatas.TestData.UUTDecimalDigits)));

            // The cast yields null when UUTInfo is not CheapMetalTCInfo, and that null is passed
            // on to GetTCExtendedInformation together with the GroupBinding set by the caller.
            var cusomTestInfo = CalRecord.UUTInfo as CheapMetalTCInfo;     //如果存在扩展信息则使用扩展信息
            string resultStr = GetTCExtendedInformation(sDatas, GroupBinding, cusomTestInfo);

            data.Add(new NPOIValue(sheetName, startRow + 25, startColumn, resultStr));
            data.Add(new NPOIValue(sheetName, startRow + 26, startColumn, sDatas.Reference?.LabDeviceNo));      //基准偶的资产号
            data.Add(new NPOIValue(sheetName, startRow + 27, startColumn, sDatas.Reference?.Model)); //基准偶DC值的型号
            data.Add(new NPOIValue(sheetName, startRow + 28, startColumn, sDatas.Reference?.CalDate));    //证书日期

            data.Add(new NPOIValue(sheetName, startRow + 29, startColumn, sDatas.Reference?.Reserve2));
            data.Add(new NPOIValue(sheetName, startRow + 30, startColumn, sDatas.Reference?.Manufacturer));    //生产厂商
            data.Add(new NPOIValue(sheetName, startRow + 31, startColumn, sDatas.Reference?.ManufactureDate));    //生产日期

            data.Add(new NPOIValue(sheetName, startRow + 32, startColumn, sDatas.Reference?.Multimeter_Accuracy));    //数字电压表准确度等级
            data.Add(new NPOIValue(sheetName, startRow + 33, startColumn, sDatas.Reference?.Multimeter_Range));     //数字电压表的测量范围

            data.Add(new NPOIValue(sheetName, startRow + 34, startColumn, sDatas.EReference?.DeviceName));    //基准偶的名称

            data.Add(new NPOIValue(sheetName, startRow + 35, startColumn, sDatas.EReference?.LabDeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 36, startColumn, sDatas.EReference?.Model));
            data.Add(new NPOIValue(sheetName, startRow + 37, startColumn, sDatas.EReference?.CertNo));

            data.Add(new NPOIValue(sheetName, startRow + 38, startColumn, sDatas.EReference?.CalDate));

            data.Add(new NPOIValue(sheetName, startRow + 39, startColumn, sDatas.EReference?.DueDate));
            data.Add(new NPOIValue(sheetName, startRow + 40, startColumn, sDatas.EReference?.Reserve2));
            data.Add(new NPOIValue(sheetName, startRow + 41, startColumn, sDatas.EReference?.Manufacturer));


            data.Add(new NPOIValue(sheetName, startRow + 42, startColumn, sDatas.EReference?.ManufactureDate));
            data.Add(new NPOIValue(sheetName, startRow + 43, startColumn, sDatas.EReference?.Multimeter_Accuracy));
            data.Add(new NPOIValue(sheetName, startRow + 44, startColumn, sDatas.EReference?.Multimeter_Range));

            // The ?. on each nullable value leaves the cell null when that date or elapsed time
            // has no value.
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, sDatas.StartTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 1, sDatas.FinishTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 2, sDatas.TestElapsedTime?.ToString()));

            return data;
        }

        /// <summary>
        /// Returns "0.000" for a null or empty string and returns any other value unchanged.
        /// </summary>
        private string ReturnZero(string value)
        {
            if (value == null || value == "")
                return "0.000";
            return value;
        }
    }
}
