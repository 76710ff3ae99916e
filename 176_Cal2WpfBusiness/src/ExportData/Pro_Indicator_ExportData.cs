/*
 * Builds the spreadsheet cell values and template sheet names for exporting an indicator
 * calibration record. It derives from Pro_ExportDataBase. Each override first takes the base
 * result and then appends its own entries, so base cells and sheets always come first. Extra UUT
 * cells are added only when the record's UUT info is a Pro_TemperatureIndicatorGaugeInfo. Extra
 * test-condition cells are added only when the test data is a Pro_DigitalIndicator_TestData.
 * GetRemainingTemplateSheetNames picks the single sheet to export from the export type, the pass
 * status, the IsConverselyCalibration flag and the TestDataType.
 */
using System;
using System.Collections.Generic;
using Cal2.Wpf.Business.Helper;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.Wpf.Business.ExportData
{
    public class Pro_Indicator_ExportData : Pro_ExportDataBase
    {
        #region  模版页名称。
        //数字指示仪表设定值误差判定调校Sheet的中文表头名称。
        private const string SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT";
        //数字指示仪表设定值误差判定调校Sheet的中文表头名称。
        private const string SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT_AFAL = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT_AFAL";
        #endregion
        #region ILanguageSheetInfo 成员

        ///<summary> 
        /// 获得所有模版页的名称和排序顺序。
        ///</summary>
        public override List<string> AllSheetNames
        {
            get
            {
                // The two change-point sheet keys are appended after every base key, so they sit
                // last in the returned sheet order.
                List<string> result = base.AllSheetNames;
                result.AddRange(new List<string>() { 
                    //数字指示仪表设定值误差判定调校Sheet的中文表头名称
                    SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT,
                    //数字指示仪表设定值误差判定调校Sheet的中文表头名称(AF+AL)。
                    SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT_AFAL,
                });
                return result;
            }
        }
        #endregion
        #region 抄表数据

        /// <summary>
        /// 获取UUT基本信息中的UUT附件SheetName的值
        /// </summary>
        /// <returns></returns>
        public override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> result = base.GetInfo_UUTInfo_UUTIndexInfo();
            // With any other UUT info type the cast gives null, and only the base cells are
            // returned.
            Pro_TemperatureIndicatorGaugeInfo uutInfo
                = CalRecord.UUTInfo as Pro_TemperatureIndicatorGaugeInfo;
            if (uutInfo != null)
            {
                // These cells go in column 3, rows 27 to 29, of the info sheet.
                result.Add(new NPOIValue(InfoSheetName, 27, 3, uutInfo.InputSignalType.Name));//ReferenceDeviceInputSignalType
                result.Add(new NPOIValue(InfoSheetName, 28, 3, uutInfo.InputSignalElectricUnit));//ReferenceDeviceInputSignalElectricUnit
                result.Add(new NPOIValue(InfoSheetName, 29, 3, uutInfo.BaseErrorCalType.LangRes));//BaseErrorCalType
            }
            return result;
        }
        /// <summary>
        /// 取测试条件项目信息
        /// </summary>
        /// <param name="testDataBase"></param>
        /// <returns></returns>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> result = base.GetData_TestItemInfo(testDataBase, sheetName);
            // With any other test data type only the base cells come back, so none of the cells
            // below are written.
            Pro_DigitalIndicator_TestData pro_TestData = testDataBase as Pro_DigitalIndicator_TestData;
            if (pro_TestData != null)
            {
                // Column 2 carries the computed criteria and measured values, in rows 2 to 16.
                result.Add(new NPOIValue(sheetName, 2, 2, pro_TestData.ToleranceOfReadingStr));//判据自动计算的判定值;
                result.Add(new NPOIValue(sheetName, 4, 2, pro_TestData.MaxReadingErrorStr));//最大读数误差 判据自动计算的判定值;
                result.Add(new NPOIValue(sheetName, 6, 2, pro_TestData.InsulationResistanceValue));//绝缘电阻
                // The compensation wire cell in row 8 is only written for a
                // ProcessCalibrationProfile; otherwise that cell keeps whatever the template
                // holds.
                if (pro_TestData.Profile != null && pro_TestData.Profile is ProcessCalibrationProfile)
                {
                    result.Add(new NPOIValue(sheetName, 8, 2, (pro_TestData.Profile as ProcessCalibrationProfile).CompenstationWire));
                }
                result.Add(new NPOIValue(sheetName, 9, 2, pro_TestData.IndicationFluTolanceStr));//指示波动的判据.
                result.Add(new NPOIValue(sheetName, 10, 2, pro_TestData.IndicationFluValueStr));//示值波动
                result.Add(new NPOIValue(sheetName, 11, 2, pro_TestData.ShiftTolanceStr));//漂移判据
                result.Add(new NPOIValue(sheetName, 12, 2, pro_TestData.ShiftValueStr));//漂移值
                result.Add(new NPOIValue(sheetName, 13, 2, pro_TestData.ToleranceOfSetPointStr));//判据的值 设定值 %FS 工业
                result.Add(new NPOIValue(sheetName, 14, 2, pro_TestData.MaxSetPointErrorStr));//设定值最大误差
                result.Add(new NPOIValue(sheetName, 15, 2, pro_TestData.ToleranceOfSwitchStr));//判据值 开关差 %FS 工业
                result.Add(new NPOIValue(sheetName, 16, 2, pro_TestData.MaxSwitchErrorStr));//设定值最大误差
                #region 编辑标识内容
                // Column 5 carries the setting text that GetCalItemSettingTxt builds for each test
                // item, in rows 2 to 18 with gaps.
                result.Add(new NPOIValue(sheetName, 2, 5, GetCalItemSettingTxt(pro_TestData.TestItemOfAppearanceCheckWithCode)));//外观检查项 是否允许进行调校
                result.Add(new NPOIValue(sheetName, 3, 5, GetCalItemSettingTxt(pro_TestData.TestItemOfSetPointWithCode)));//设定值误差
                result.Add(new NPOIValue(sheetName, 4, 5, GetCalItemSettingTxt(pro_TestData.TestItemOfReadingErrorWithCode)));//示值误差项
                result.Add(new NPOIValue(sheetName, 5, 5, GetCalItemSettingTxt(pro_TestData.TestItemOfSwitchWithCode)));//开关差
                result.Add(new NPOIValue(sheetName, 6, 5, GetCalItemSettingTxt(pro_TestData.TestItemOfInsulationResistanceWithCode)));//绝缘电阻。
                result.Add(new NPOIValue(sheetName, 8, 5, GetCalItemSettingTxt(pro_TestData.TestItemOfInsulationStrengthWithCode)));//绝缘强度。
                result.Add(new NPOIValue(sheetName, 10, 5, GetCalItemSettingTxt(pro_TestData.TestItemOfStabilityWithCode)));//稳定性。
                result.Add(new NPOIValue(sheetName, 12, 5, GetCalItemSettingTxt(pro_TestData.IsPassIndicationFluWithCode)));//示值波动判定。
                result.Add(new NPOIValue(sheetName, 14, 5, GetCalItemSettingTxt(pro_TestData.IsPassIndicationShiftWithCode)));//漂移判定。
                result.Add(new NPOIValue(sheetName, 16, 5, GetCalItemSettingTxt(pro_TestData.TestItemOfKeepWorkingWithCode)));//启动性能。
                result.Add(new NPOIValue(sheetName, 18, 5, GetCalItemSettingTxt(pro_TestData.TestResultWithCode)));//结论代码。
                #endregion
                result.Add(new NPOIValue(sheetName, 2, 6, pro_TestData.NoPassContent));//不符合项告知书是否记录。
                //示值波动、漂移的具体值
                result.Add(new NPOIValue(sheetName, 2, 16, pro_TestData.IndicationFluValueStr));//示值波动
                // The seven drift readings fill row 4 from column 16 to column 22, first to
                // seventh in order.
                result.Add(new NPOIValue(sheetName, 4, 16, pro_TestData.FirstShiftValue));//漂移值
                result.Add(new NPOIValue(sheetName, 4, 17, pro_TestData.SecondShiftValue));//漂移值
                result.Add(new NPOIValue(sheetName, 4, 18, pro_TestData.ThirdShiftValue));//漂移值
                result.Add(new NPOIValue(sheetName, 4, 19, pro_TestData.FourthShiftValue));//漂移值
                result.Add(new NPOIValue(sheetName, 4, 20, pro_TestData.FifthShiftValue));//漂移值
                result.Add(new NPOIValue(sheetName, 4, 21, pro_TestData.SixthShiftValue));//漂移值
                result.Add(new NPOIValue(sheetName, 4, 22, pro_TestData.SeventhShiftValue));//漂移值
            }
            return result;
        }
        #endregion
        /// <summary>
        /// 获取剩余还未导出的模板页名。
        /// </summary>
        /// <returns></returns>
        public override List<string> GetRemainingTemplateSheetNames(CertificateExcelInfo info)
        {
            // When info or its record is null, the method falls through and returns an empty list.
            if (info != null && info.Record != null)
            {
                var pPgi = info.Record.UUTInfo as Pro_TemperatureIndicatorGaugeInfo;
                // A certificate export returns the certificate sheet only when the record's result
                // status equals Pass; any other status gets the notice sheet.
                if (info.ExportType.ID == SheetType.Certificate.ID)
                {
                    #region 导出原始记录中附带的证书页
                    if (info.Record.CalibrationInfo.CalibrationResult.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID)
                    {
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_CERTIFICATE);
                    }
                    else
                    {
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE);
                    }

                    #endregion
                }
                else
                {
                    #region 判定调校导出
                    // A record export picks by two flags. When IsConverselyCalibration is true and
                    // TestDataType is AsFoundAndAsLeft, the result is the change-point AF+AL
                    // sheet. When the flag is false with a single data set, the result is the
                    // plain record sheet.
                    var pdt = info.Record.TestData as Pro_DigitalIndicator_TestData;
                    if (pdt.IsConverselyCalibration)
                    {
                        if (info.Record.TestDataType == TestDataType.AsFoundAndAsLeft)
                        {
                            return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT_AFAL);
                        }
                        else
                            return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT);
                    }
                    else
                    {
                        if (info.Record.TestDataType == TestDataType.AsFoundAndAsLeft)
                        {
                            return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL);
                        }
                        else
                            return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD);
                    }
                    #endregion
                }
            }
            // Reached only when info or info.Record is null.
            return new List<string>();
        }

        /// <summary>
        /// These fields are static, so each value is shared by every instance, and an assignment
        /// from anywhere is seen by all exports of this type.
        /// </summary>
        public static Int32 OneCycleWidthInExcel = 13;
        public static Int32 FirstDataRow = 6;
        /// <summary>
        /// Starts as an empty string.
        /// </summary>
        public static String DataUnit = String.Empty;
    }
}
