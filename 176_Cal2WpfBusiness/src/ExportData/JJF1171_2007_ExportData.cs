/*
 * Builds the cell writes for exporting a circuit detector calibration record to a certificate
 * workbook, each NPOIValue naming a sheet, a row, a column and a value. The overrides extend the
 * lists from Pro_ExportDataBase, except the UUT index method, which builds its own. Each adds
 * cells only when the record's UUT info or test data casts to the circuit detector types, and
 * otherwise returns what it has. The test data method places one block of rows per set point, with
 * a reference column and then three columns per channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;

namespace Cal2.Wpf.Business.ExportData
{
    public class JJF1171_2007_ExportData : Pro_ExportDataBase
    {
        /// <summary>
        /// Starts from an empty list rather than the base result, so a UUT that is not a
        /// Pro_CircuitDetectorInfo yields no cells at all. The fields go down column 3 on every
        /// other row, from 3 to 23.
        /// </summary>
        public override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            var returnList = new List<NPOIValue>();

            var uutInfo = CalRecord.UUTInfo as Pro_CircuitDetectorInfo;
            if (uutInfo != null)
            {
                returnList.Add(new NPOIValue(InfoSheetName, 3, 3,
                    uutInfo.ServiceCondition.Description));
                returnList.Add(new NPOIValue(InfoSheetName, 5, 3,
                    uutInfo.FullScaleAccuracy));
                returnList.Add(new NPOIValue(InfoSheetName, 7, 3,
                    uutInfo.Resolution));
                returnList.Add(new NPOIValue(InfoSheetName, 9, 3,
                    uutInfo.InputSignalLRV));
                returnList.Add(new NPOIValue(InfoSheetName, 11, 3,
                    uutInfo.InputSignalURV));
                returnList.Add(new NPOIValue(InfoSheetName, 13, 3,
                    uutInfo.InputSignalUnit));
                returnList.Add(new NPOIValue(InfoSheetName, 15, 3,
                    uutInfo.InputSignalString));
                returnList.Add(new NPOIValue(InfoSheetName, 17, 3,
                    uutInfo.InputSignalType.Name));
                returnList.Add(new NPOIValue(InfoSheetName, 19, 3,
                    uutInfo.BaseErrorCalType.LangRes));
                returnList.Add(new NPOIValue(InfoSheetName, 21, 3,
                    uutInfo.FixedErrorValue));
                returnList.Add(new NPOIValue(InfoSheetName, 23, 3,
                    uutInfo.CircuitCycle));
            }

            return returnList;
        }

        /// <summary>
        /// Takes the base method's list and appends the per-item setting texts in column 20 of the
        /// info sheet, mostly on odd rows from 7 to 17, and the channel count at row 26.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            var returnList = base.GetInfo_CalibrationResultInfo();

            var testData = TestData as Pro_JJF1171_2007_TestData;
            if (testData != null)
            {
                returnList.Add(new NPOIValue(InfoSheetName, 7, 20, 
                    GetCalItemSettingTxt(testData.TestItemOfAppearanceCheck)));
                returnList.Add(new NPOIValue(InfoSheetName, 9, 20,
                    GetCalItemSettingTxt(testData.TestItemOfDisplayFunction)));
                returnList.Add(new NPOIValue(InfoSheetName, 11, 20,
                    GetCalItemSettingTxt(testData.TestItemOfItinerantCycle)));
                returnList.Add(new NPOIValue(InfoSheetName, 13, 20,
                    GetCalItemSettingTxt(testData.TestItemOfInsulationResistance)));
                // The measured insulation resistance goes on row 14, just below its setting text
                // on row 13; NaN is written as an empty string so the cell stays blank instead of
                // showing "NaN".
                returnList.Add(new NPOIValue(InfoSheetName, 14, 20,
                    double.IsNaN(testData.TestItemOfInsulationResistance.Value) ? "" : testData.TestItemOfInsulationResistance.Value.ToString()));
                returnList.Add(new NPOIValue(InfoSheetName, 15, 20,
                    GetCalItemSettingTxt(testData.TestItemOfInsulationStrength)));
                returnList.Add(new NPOIValue(InfoSheetName, 17, 20,
                    GetCalItemSettingTxt(testData.TestItemOfReadingErrorWithCode)));
                // The channel count is read from the profile through a cast to
                // Pro_CircuitDetectorCalibrationProfile.
                returnList.Add(new NPOIValue(InfoSheetName, 26, 20,
                    (testData.Profile as Pro_CircuitDetectorCalibrationProfile).ChannelsCount));
            }

            return returnList;
        }

        /// <summary>
        /// Appends to the base list for the given sheet: summary values in column 2 (rows 2 to 8),
        /// the setting text of each test item and the overall result in column 5, and the
        /// NoPassContent text at row 2, column 6.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            var returnList = base.GetData_TestItemInfo(testDataBase, sheetName);

            var pro_GeneralPressureTestData = testDataBase as Pro_JJF1171_2007_TestData;
            if (pro_GeneralPressureTestData != null)
            {
                returnList.Add(new NPOIValue(sheetName, 2, 2,
                    pro_GeneralPressureTestData.ToleranceOfReadingStr));
                returnList.Add(new NPOIValue(sheetName, 4, 2,
                    pro_GeneralPressureTestData.MaxReadingErrorStr));
                // As on the info sheet, a NaN insulation resistance becomes an empty cell.
                returnList.Add(new NPOIValue(sheetName, 6, 2,
                    double.IsNaN(pro_GeneralPressureTestData.TestItemOfInsulationResistance.Value) ? "" : pro_GeneralPressureTestData.TestItemOfInsulationResistance.Value.ToString()));
                // Only the unit's Display text is written here, not the unit itself.
                returnList.Add(new NPOIValue(sheetName, 8, 2,
                    (pro_GeneralPressureTestData.UUTInfo as Pro_CircuitDetectorInfo).InputSignalUnit.Display));

                returnList.Add(new NPOIValue(sheetName, 2, 5,
                    GetCalItemSettingTxt(pro_GeneralPressureTestData.TestItemOfAppearanceCheck)));
                returnList.Add(new NPOIValue(sheetName, 4, 5,
                    GetCalItemSettingTxt(pro_GeneralPressureTestData.TestItemOfDisplayFunction)));
                returnList.Add(new NPOIValue(sheetName, 6, 5,
                    GetCalItemSettingTxt(pro_GeneralPressureTestData.TestItemOfItinerantCycle)));
                returnList.Add(new NPOIValue(sheetName, 8, 5,
                  GetCalItemSettingTxt(pro_GeneralPressureTestData.TestItemOfInsulationResistance)));
                returnList.Add(new NPOIValue(sheetName, 10, 5,
                    GetCalItemSettingTxt(pro_GeneralPressureTestData.TestItemOfInsulationStrength)));
                returnList.Add(new NPOIValue(sheetName, 12, 5,
                    GetCalItemSettingTxt(pro_GeneralPressureTestData.TestItemOfReadingErrorWithCode)));
                returnList.Add(new NPOIValue(sheetName, 18, 5,
                    GetCalItemSettingTxt(pro_GeneralPressureTestData.TestResultWithCode)));
                returnList.Add(new NPOIValue(sheetName, 2, 6,
                    pro_GeneralPressureTestData.NoPassContent));
            }

            return returnList;
        }

        /// <summary>
        /// Appends per set point, per channel and per cycle readings to the base list. Any element
        /// that fails its cast ends the method at once and returns the cells gathered so far, so
        /// later set points and channels are left out.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            var returnList = base.GetData_TestDataInfo(testDataBase, sheetName);

            var pro_GeneralPressureTestData = testDataBase as Pro_JJF1171_2007_TestData;
            if (pro_GeneralPressureTestData != null)
            {
                // Each set point block starts at row 32 plus 20 per set point: set point 0 at row
                // 32, set point 1 at row 52, set point 2 at row 72. columnInterval is that row
                // stride.
                int rowOffset = 32;
                int columnOffset = 2;
                int columnInterval = 20;
                var setPointCount = pro_GeneralPressureTestData.SetPointDatas.Count();
                
                for (int i = 0; i < setPointCount; i++) //测试点
                {
                    int rowIndex = rowOffset + columnInterval * i;
                    var currentPointData = pro_GeneralPressureTestData.SetPointDatas[i] as Pro_CircuitDetector_SetPoitnData;
                    // The set point value goes in column 0 on the first row of its block.
                    if (currentPointData == null) return returnList;
                    returnList.Add(new NPOIValue(sheetName, rowIndex, 0,
                        currentPointData.SetPoint));

                    for (int j = 0; j < currentPointData.ChannelDataList.Count(); j++) //通道
                    {
                        var currentChannelData = currentPointData.ChannelDataList[j] as Pro_CircuitDetector_ChannelData;
                        if (currentChannelData == null) return returnList;

                        // Only the first channel writes the reference column (column 2), since the
                        // reference values are written once per set point.
                        if (j == 0)
                        {
                            // Writes one reference average per cycle on rows rowIndex + k. Entries
                            // that are not single-cycle point data are skipped here rather than
                            // ending the method. The loop expects SetPointDataList to hold at
                            // least Profile.Cycles entries.
                            for (int k = 0; k < pro_GeneralPressureTestData.Profile.Cycles; k++)
                            {//参考均值（显示ValueString）
                                if (currentChannelData.SetPointDataList[k] is Pro_CircuitDetector_SingleCyclePointData)
                                    returnList.Add(new NPOIValue(sheetName, rowIndex + k, columnOffset,
                                        (currentChannelData.SetPointDataList[k]
                                        as Pro_CircuitDetector_SingleCyclePointData).RefAverageValueString));
                            }
                            // Below the cycle rows, offsets 3 and 5 both hold UUTRefValueStr and
                            // offset 4 holds a literal 0. These offsets are fixed and do not
                            // depend on Cycles.
                            returnList.Add(new NPOIValue(sheetName, rowIndex + 3, columnOffset,
                                          currentChannelData.UUTRefValueStr));
                            returnList.Add(new NPOIValue(sheetName, rowIndex + 4, columnOffset,
                                          0));
                            returnList.Add(new NPOIValue(sheetName, rowIndex + 5, columnOffset,
                                          currentChannelData.UUTRefValueStr));
                        }

                        //通道平均值（显示ValueString）
                        var columnOffset2 = columnOffset + 1 + 3 * j;
                        // Each channel takes three columns starting at 3 + 3 * j: channel 0 uses
                        // columns 3 to 5 and channel 1 uses columns 6 to 8. Each cycle row gets
                        // the average, the ascending reading and the descending reading in that
                        // order.
                        for (int k = 0; k < pro_GeneralPressureTestData.Profile.Cycles; k++)
                        {
                            var currentLinearityData = currentChannelData.SetPointDataList[k] as Pro_CircuitDetector_SingleCyclePointData;
                            // Here a cycle entry of the wrong type ends the whole export for this
                            // sheet, unlike the skip in the reference loop.
                            if (currentLinearityData == null) return returnList;

                            returnList.Add(new NPOIValue(sheetName, rowIndex + k, columnOffset2,
                                        currentLinearityData.UUTAverageValueString));
                            returnList.Add(new NPOIValue(sheetName, rowIndex + k, columnOffset2 + 1,
                                          currentLinearityData.AscUUTValueStr));
                            returnList.Add(new NPOIValue(sheetName, rowIndex + k, columnOffset2 + 2,
                                          currentLinearityData.DescUUTValueStr));
                        }
                        // The channel summary goes in the channel's first column on the same fixed
                        // offsets: average at 3, correction at 4, real value at 5 and reading
                        // error at 6.
                        returnList.Add(new NPOIValue(sheetName, rowIndex + 3, columnOffset2,
                                          currentChannelData.UUTAverageValueStr));
                        returnList.Add(new NPOIValue(sheetName, rowIndex + 4, columnOffset2,
                                      currentChannelData.CorrectionValueString));
                        returnList.Add(new NPOIValue(sheetName, rowIndex + 5, columnOffset2,
                                      currentChannelData.UUTRealValueString));
                        returnList.Add(new NPOIValue(sheetName, rowIndex + 6, columnOffset2,
                                          currentChannelData.ReadingErrorString));

                    }
                }
            }
            // When testDataBase is not a Pro_JJF1171_2007_TestData, the base list is returned with
            // nothing added.
            return returnList;
        }
    }
}
