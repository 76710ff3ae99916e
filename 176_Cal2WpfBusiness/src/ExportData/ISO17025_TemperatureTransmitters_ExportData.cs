/*
 * Builds the list of NPOIValue cell writes that fill a temperature transmitter calibration
 * certificate, extending the base export's UUT info, result, test-data, test-item and cover
 * sections. Each override first takes the base method's list, then appends cells only when a cast
 * to the transmitter-specific record or test-data type succeeds, so other record types get only
 * the base cells. Set-point rows start at row 34, and each measurement cycle's columns shift by
 * four. The reading error written per cycle is whichever of the ascending or descending errors has
 * the larger magnitude. DataUnit is a shared static suffix appended to tolerance and maximum-error
 * text, so assigning it affects every export made through this class.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using OpenCvSharp.Extensions;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Concrete export for temperature transmitters. Every override adds to the base result instead
    /// of replacing it, so base cells are always kept.
    /// </summary>
    public class ISO17025_TemperatureTransmitters_ExportData : Pro_ExportDataBase, ITelveria
    {

        #region Public
        public static int OneCycleWidthInExcel = 13;


        public static int FirstDataRow = 6;

        /// <summary>
        /// Static and shared by all instances. It is appended to hysteresis, reading-error and
        /// tolerance text on the item sheet, the Data2 sheet and the cover, so those cells carry
        /// the unit only if something assigns it.
        /// </summary>
        public static string DataUnit = string.Empty;
        /// <summary>
        /// Selects which ascending/descending pair ErrorCalculate compares: absolute reading error
        /// or reading error as a percentage.
        /// </summary>
        public enum EnumErrorType
        {
            ReadingError,
            ReadingErrorPercent,
        }
        #endregion

        #region Public Methods

        #region CertificateInfo
        /// <summary>
        /// Adds transmitter details in column 3 of the info sheet at rows 27, 28, 29, 31 and 33. If
        /// UUTInfo is not a Pro_TemperatureTransmitterGaugeInfo, the base list is returned
        /// unchanged.
        /// </summary>
        public override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()                                   //  获取的被校准器的列表
        {
            var info = base.GetInfo_UUTInfo_UUTIndexInfo();
            Pro_TemperatureTransmitterGaugeInfo transinfo = CalRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo;
            if (transinfo != null)
            {
                info.Add(new NPOIValue(InfoSheetName, 27, 3, transinfo.InputSignalType.Name));
                info.Add(new NPOIValue(InfoSheetName, 28, 3, transinfo.InputSignalElectricUnit));
                info.Add(new NPOIValue(InfoSheetName, 29, 3, transinfo.TransMittersType.Name));       //  传感器类型;
                info.Add(new NPOIValue(InfoSheetName, 31, 3, transinfo.HARTProcessItem.Name));
                info.Add(new NPOIValue(InfoSheetName, 33, 3, transinfo.WireType.WireName));
            }
            return info;
        }

        /// <summary>
        /// Each of the four test items occupies a row pair (7, 9, 11, 13). Column 20 gets its
        /// setting text and column 21 its note, so the setting and its remark stay on the same row.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            var info = base.GetInfo_CalibrationResultInfo();
            Pro_Transmitter_TestData transmitterTestData = TestData as Pro_Transmitter_TestData;                               //  温度
            if (transmitterTestData != null)
            {
                info.Add(new NPOIValue(InfoSheetName, 7, 20, GetCalItemSettingTxt(transmitterTestData.TestItemOfAppearanceCheckWithCode))); //  外观检查           
                info.Add(new NPOIValue(InfoSheetName, 9, 20, GetCalItemSettingTxt(transmitterTestData.TestItemOfInsulationResistanceWithCode)));
                info.Add(new NPOIValue(InfoSheetName, 11, 20, GetCalItemSettingTxt(transmitterTestData.TestItemOfInsulationStrengthWithCode)));//  耐压
                info.Add(new NPOIValue(InfoSheetName, 13, 20, GetCalItemSettingTxt(transmitterTestData.TestItemOfReadingErrorWithCode))); 
                   

                info.Add(new NPOIValue(InfoSheetName, 7, 21, (transmitterTestData.TestItemOfAppearanceCheckWithCode).Note));               //  外观检查结果备注
                info.Add(new NPOIValue(InfoSheetName, 9, 21, (transmitterTestData.TestItemOfInsulationResistanceWithCode).Note));        //  绝缘电阻结果备注
                info.Add(new NPOIValue(InfoSheetName, 11, 21, (transmitterTestData.TestItemOfInsulationStrengthWithCode).Note));         //  耐压结果备注
                info.Add(new NPOIValue(InfoSheetName, 13, 21, (transmitterTestData.TestItemOfReadingErrorWithCode).Note));               //  示值误差结果备注
            }
            return info;
        }
        #endregion

        #region TestDataInfo

        /// <summary>
        /// Writes one spreadsheet row per source set point. Columns 0–2 hold the one-based index,
        /// binding set point and bound value. Each cycle then gets raw columns 3–6 and result
        /// columns 15–18, both offset by four per cycle. Example: cycle 0 uses columns 3, 4, (5,
        /// 6), 15, 16, 17, 18; cycle 1 uses 7, 8, (9, 10), 19, 20, 21, 22.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            var values = base.GetData_TestDataInfo(testDataBase, sheetName);
            Pro_Transmitter_TestData calRecord = testDataBase as Pro_Transmitter_TestData;
            // First data row on the target sheet; every set point is written below it.
            int targetFirstRow = 34;
            if (calRecord != null)
            {
                Pro_TransmittersCalibrationProfile profile = calRecord.Profile as Pro_TransmittersCalibrationProfile;
                if (calRecord.SourceProcessData != null && calRecord.SourceProcessData.Count > 0)
                {
                    // Advances once per set point, in step with i, so rows stay contiguous even
                    // when a set point has no cycles.
                    int dataCount = 0;
                    for (int i = 0; i < calRecord.SourceProcessData.Count; i++)
                    {
                        Pro_Transmitters_SetPointData setPointData = calRecord.SourceProcessData[i] as Pro_Transmitters_SetPointData;
                        // Numbering is one-based for display, so the first set point shows 1 at
                        // row 34.
                        values.Add(new NPOIValue(sheetName, targetFirstRow + dataCount, 0, i + 1));                                    //  编号
                        values.Add(new NPOIValue(sheetName, targetFirstRow + dataCount, 1, setPointData.BindingSetPoint));     //  用于绑定的设定点                     
                        values.Add(new NPOIValue(sheetName, targetFirstRow + dataCount, 2, setPointData.UUTRefMEFValueStr));      //  绑定值     
                        // Cycle columns are written only when the cycle list exists and is
                        // non-empty; otherwise the row holds just its first three columns.
                        if (setPointData != null && setPointData.SetPointDataList != null && setPointData.SetPointDataList.Count > 0)
                        {
                            int singleDataCount = 0;
                            foreach (Pro_Transmitters_SingleCyclePointData singleData in setPointData.SetPointDataList)
                            {
                                values.Add(new NPOIValue(sheetName, targetFirstRow + dataCount, 3 + (singleDataCount * 4), singleData.AscUUTValueStr));
                                values.Add(new NPOIValue(sheetName, targetFirstRow + dataCount, 4 + (singleDataCount * 4), singleData.DescUUTValueStr));

                                // Display-value columns are filled only when the profile is a
                                // transmitter profile with IsCheckDisplayValue set. When they are
                                // skipped, columns 5 and 6 stay blank but keep their place in the
                                // four-column stride.
                                if (profile != null && profile.IsCheckDisplayValue)
                                {

                                    values.Add(new NPOIValue(sheetName, targetFirstRow + dataCount, 5 + (singleDataCount * 4), singleData.AscUUTDisplayValueStr));
                                    values.Add(new NPOIValue(sheetName, targetFirstRow + dataCount, 6 + (singleDataCount * 4), singleData.DescUUTDisplayValueStr));
                                }
                                #region 赋值                
                                // Result columns begin at 15, and each holds the larger-magnitude
                                // error of the ascending and descending passes.
                                values.Add(new NPOIValue(sheetName, targetFirstRow + dataCount, 15 + (singleDataCount * 4), ErrorCalculate(singleData, EnumErrorType.ReadingError)));      //  示值误差
                                values.Add(new NPOIValue(sheetName, targetFirstRow + dataCount, 16 + (singleDataCount * 4), ErrorCalculate(singleData, EnumErrorType.ReadingErrorPercent)));      //  示值误差(%)
                                values.Add(new NPOIValue(sheetName, targetFirstRow + dataCount, 17 + (singleDataCount * 4), singleData.HysteresisErrorStr));      //  回差
                                // A null Passed value is reported the same as a failure; see
                                // IsPassed.
                                values.Add(new NPOIValue(sheetName, targetFirstRow + dataCount, 18 + (singleDataCount * 4), IsPassed(singleData.Passed)));                                   //  判定 
                                #endregion
                                singleDataCount++;
                            }
                        }
                        dataCount++;
                    }
                }
            }
            return values;
        }

        #endregion

        #region TestItemInfo

        /// <summary>
        /// Writes the summary block in column 2, the test-item setting texts in column 5 and the
        /// failure description at row 2, column 6. Rows 14–17 are mirrored onto the Data2 sheet.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            var values = base.GetData_TestItemInfo(testDataBase, sheetName);
            Pro_Transmitter_TestData transmitterTestData = testDataBase as Pro_Transmitter_TestData;                             //  温度
            if (transmitterTestData != null)
            {
                values.Add(new NPOIValue(sheetName, 2, 2, transmitterTestData.ToleranceOfDisplayReadingStr));               //  变送器显示偏差
                values.Add(new NPOIValue(sheetName, 4, 2, transmitterTestData.MaxDisplayReadingErrorStr));                //  最大显示误差                                                               
                values.Add(new NPOIValue(sheetName, 6, 2, transmitterTestData.ToleranceOfReadingStr));                         //  显示值偏差
                values.Add(new NPOIValue(sheetName, 8, 2, transmitterTestData.MaxReadingErrorStr));                         //  最大示值误差
                // Compensation wire resistance goes to row 9 only when the profile is a
                // transmitter profile; otherwise row 9 keeps whatever the template has.
                if (transmitterTestData.Profile is Pro_TransmittersCalibrationProfile)                                      //  修正电阻
                {
                    values.Add(new NPOIValue(sheetName, 9, 2, ((Pro_TransmittersCalibrationProfile)transmitterTestData.Profile).CompenstationWire));
                }
                // The outer flag gates all four insulation-resistance rows (10–13), and each row
                // also needs its own item flag, so any subset can appear.
                if (transmitterTestData.IsCheckInsulationResistance)
                {
                    #region 赋值
                    if (transmitterTestData.IsCheckInsulationResistanceFirstItem)
                    {
                        values.Add(new NPOIValue(sheetName, 10, 2, transmitterTestData.FirstInsulationResistanceValue));    //  初始绝缘电阻                   
                    }
                    if (transmitterTestData.IsCheckInsulationResistanceSecondItem)
                    {
                        values.Add(new NPOIValue(sheetName, 11, 2, transmitterTestData.SecondInsulationResistanceValue));   //  湿绝缘电阻
                    }
                    if (transmitterTestData.IsCheckInsulationResistanceThirdItem)
                    {
                        values.Add(new NPOIValue(sheetName, 12, 2, transmitterTestData.ThirdInsulationResistanceValue));    //  干热绝缘电阻
                    }
                    if (transmitterTestData.IsCheckInsulationResistanceFourthItem)
                    {
                        values.Add(new NPOIValue(sheetName, 13, 2, transmitterTestData.FourthInsulationResistanceValue));    //  过载后的绝缘电阻
                    }
                    #endregion
                }
                // Row 14 gets the raw tolerance value, while row 17 gets the display form. For
                // example, a tolerance of 0.5 becomes "±0.5" followed by DataUnit.
                values.Add(new NPOIValue(sheetName, 14, 2, transmitterTestData.ToleranceOfReading));
                values.Add(new NPOIValue(sheetName, 15, 2, transmitterTestData.MaxHysteresisErrorStr + DataUnit));                      //  实测最大回查
                values.Add(new NPOIValue(sheetName, 16, 2, transmitterTestData.MaxReadingErrorStr + DataUnit));                 //  实测最大示值误差
                values.Add(new NPOIValue(sheetName, 17, 2, "±" + transmitterTestData.ToleranceOfReading.ToString() + DataUnit));       //  合格范围  
                #region 数据工作表相关
                // Same four rows and formats as rows 14–17 of the item sheet, written to
                // Data2SheetName. A change to one block should be made to the other so the two
                // sheets agree.
                values.Add(new NPOIValue(Data2SheetName, 14, 2, transmitterTestData.ToleranceOfReading));
                values.Add(new NPOIValue(Data2SheetName, 15, 2, transmitterTestData.MaxHysteresisErrorStr + DataUnit));                //  实测最大回查
                values.Add(new NPOIValue(Data2SheetName, 16, 2, transmitterTestData.MaxReadingErrorStr + DataUnit));                 //  实测最大示值误差
                values.Add(new NPOIValue(Data2SheetName, 17, 2, "±" + transmitterTestData.ToleranceOfReading.ToString() + DataUnit));
                #endregion
                // Column 5 lists the setting text for each test item. The overall conclusion at
                // row 10 comes from TestResultWithCode.
                values.Add(new NPOIValue(sheetName, 2, 5, GetCalItemSettingTxt(transmitterTestData.TestItemOfAppearanceCheckWithCode)));     //  外观检查
                values.Add(new NPOIValue(sheetName, 4, 5, GetCalItemSettingTxt(transmitterTestData.TestItemOfReadingErrorWithCode)));    //  示值误差
                values.Add(new NPOIValue(sheetName, 6, 5, GetCalItemSettingTxt(transmitterTestData.TestItemOfInsulationResistanceWithCode)));  //  绝缘电阻
                values.Add(new NPOIValue(sheetName, 8, 5, GetCalItemSettingTxt(transmitterTestData.TestItemOfInsulationStrengthWithCode)));     //  绝缘强度
                values.Add(new NPOIValue(sheetName, 10, 5, GetCalItemSettingTxt(transmitterTestData.TestResultWithCode)));                  //  结论 
                values.Add(new NPOIValue(sheetName, 2, 6, transmitterTestData.NoPassContent));                                              //  不通过描述
            }
            return values;
        }
        /// <summary>
        /// Only an explicit true yields the localized pass string; both null and false yield the
        /// not-passed string.
        /// </summary>
        public string IsPassed(bool? isPassed)                                                      //  工具
        {
            return isPassed != null && (bool)isPassed ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS");
        }
        /// <summary>
        /// Compares absolute values but returns the formatted string of the winner, so the sign is
        /// kept. Example: ascending -0.3 and descending 0.2 gives the ascending text "-0.3". Ties
        /// go to the descending value, so 0.2 versus -0.2 returns the descending text.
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

                    // Reached only for an enum value outside the two handled cases, giving an
                    // empty cell.
                    return string.Empty;
            }
        }
        #endregion

        #region CoverInfo
        /// <summary>
        /// Adds the tolerance and the maximum reading error to the cover. The as-left or as-found
        /// data is chosen through GetTestData(isAsLeft), so the same code serves both cover
        /// columns.
        /// </summary>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            var info = base.GetCoverResultInfo(isAsLeft);

            Pro_Transmitter_TestData testData = GetTestData(isAsLeft) as Pro_Transmitter_TestData;
            if (testData != null)
            {
                // Uses the same "±" + tolerance + DataUnit format as rows 17 of the item and Data2
                // sheets, so the cover matches them.
                info.AddRange(GetCoverParamResult(CoverResultItem.TOLERANCE, "±" + testData.ToleranceOfReading.ToString() + DataUnit, isAsLeft, null)); //  允差
                info.AddRange(GetCoverParamResult(CoverResultItem.INDICATOR_ERROR, testData.MaxReadingErrorStr + DataUnit, isAsLeft, null));            // 示值误差
            }
            return info;
        }
        #endregion

        #endregion
    }
}
