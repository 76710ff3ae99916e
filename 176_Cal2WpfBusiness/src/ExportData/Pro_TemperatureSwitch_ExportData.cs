/*
 * Builds the spreadsheet cell values and template sheet names for exporting a temperature switch
 * calibration record. It derives from Pro_ExportDataBase. Every override extends the base result,
 * so base entries come first. GetInfo_CalibrationResultInfo writes item settings and notes into
 * the info sheet, plus the count of switch points. GetData_TestDataInfo lays out a summary block
 * and then one row per switch point, with fixed-width blocks for each cycle. GetData_TestItemInfo
 * fills the test-condition cells. GetRemainingTemplateSheetNames selects the sheet to export from
 * the export type, the pass status and the TestDataType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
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
    /// <summary>
    /// 温度开关取证。
    /// </summary>
    public class Pro_TemperatureSwitch_ExportData : Pro_ExportDataBase
    {
        #region  模版页名称。
        //数温度开关判定判定原始记录Sheet的中文表头名称。
        private const string SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT";
        //数温度开关判定调校原始记录Sheet的中文表头名称。(AF+AL)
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
                // The two change-point sheet keys are appended after all base keys.
                List<string> result = base.AllSheetNames;
                result.AddRange(new List<string>() { 
                    //数温度开关判定调校Sheet的中文表头名称
                    SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT,
                    //数温度开关判定调校Sheet的中文表头名称(AF+AL)。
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
            // When the UUT info is not a Pro_TemperatureSwitchGaugeInfo, only the base cells are
            // returned. Rows 27 and 29 of column 3 are filled, and row 28 is left as the template
            // has it.
            Pro_TemperatureSwitchGaugeInfo uutInfo
                = CalRecord.UUTInfo as Pro_TemperatureSwitchGaugeInfo;
            if (uutInfo != null)
            {
                result.Add(new NPOIValue(InfoSheetName, 27, 3, uutInfo.InputSignalType.Name));//ReferenceDeviceInputSignalType
                result.Add(new NPOIValue(InfoSheetName, 29, 3, uutInfo.BaseErrorCalType.LangRes));//BaseErrorCalType
            }
            return result;
        }

        /// <summary>
        /// 获取计量性能判定值
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // This method reads the TestData property rather than a parameter, so it works on the
            // record's current test data.
            List<NPOIValue> result = base.GetInfo_CalibrationResultInfo();
            Pro_TemperatureSwitch_TestData pro_TestData = TestData as Pro_TemperatureSwitch_TestData;//这种写法减少了虚方法的调用次数
            if (pro_TestData != null)
            {
                // Column 20 takes the setting text for each item, at rows 7, 9, 11, 13, 23 and 25.
                // Column 21 takes the matching Note for the first five of them.
                result.Add(new NPOIValue(InfoSheetName, 7, 20, GetCalItemSettingTxt(pro_TestData.TestItemOfAppearanceCheckWithCode)));//外观检查项 是否允许进行调校
                result.Add(new NPOIValue(InfoSheetName, 9, 20, GetCalItemSettingTxt(pro_TestData.TestItemOfInsulationResistanceWithCode)));//绝缘电阻。
                result.Add(new NPOIValue(InfoSheetName, 11, 20, GetCalItemSettingTxt(pro_TestData.TestItemOfInsulationStrengthWithCode)));//绝缘强度。
                result.Add(new NPOIValue(InfoSheetName, 13, 20, GetCalItemSettingTxt(pro_TestData.TestItemOfReadingErrorWithCode)));//示值误差项
                result.Add(new NPOIValue(InfoSheetName, 23, 20, GetCalItemSettingTxt(pro_TestData.TestItemOfSetPointWithCode)));//设定值误差

                result.Add(new NPOIValue(InfoSheetName, 7, 21, pro_TestData.TestItemOfAppearanceCheckWithCode.Note));//外观检查项 是否允许进行调校
                result.Add(new NPOIValue(InfoSheetName, 9, 21, pro_TestData.TestItemOfInsulationResistanceWithCode.Note));//绝缘电阻。
                result.Add(new NPOIValue(InfoSheetName, 11, 21, pro_TestData.TestItemOfInsulationStrengthWithCode.Note));//绝缘强度。
                result.Add(new NPOIValue(InfoSheetName, 13, 21, pro_TestData.TestItemOfReadingErrorWithCode.Note));//示值误差项
                result.Add(new NPOIValue(InfoSheetName, 23, 21, pro_TestData.TestItemOfSetPointWithCode.Note));//设定值误差
                //开关点页的显示的行数。
                if (pro_TestData.SwitchProcessData != null)
                {
                    result.Add(new NPOIValue(InfoSheetName, 24, 20, pro_TestData.SwitchProcessData.Count));
                }
                else
                {
                    result.Add(new NPOIValue(InfoSheetName, 24, 20, 0));
                }
                result.Add(new NPOIValue(InfoSheetName, 25, 20, GetCalItemSettingTxt(pro_TestData.TestItemOfSwitchWithCode)));//开关差
            }
            return result;
        }
        #region 这部分数据控制。
        /// <summary>
        /// 取测试数据信息
        /// </summary>
        /// <param name="testDataBase"></param>
        /// <param name="sheetName"></param>
        /// <returns></returns>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            //设定值数据
            List<NPOIValue> result = base.GetData_TestDataInfo(testDataBase, sheetName);
            Pro_TemperatureSwitch_TestData pro_TestData = testDataBase as Pro_TemperatureSwitch_TestData;
            int startRow = 34;
            if (pro_TestData != null)
            {
                // All cells below are written only when at least one switch point exists. With
                // none, only the base result comes back.
                if (pro_TestData.SwitchProcessData != null && pro_TestData.SwitchProcessData.Count > 0)
                {
                    //最大示值误差
                    result.Add(new NPOIValue(sheetName, 67, 2, pro_TestData.MaxSetPointErrorStr));
                    result.Add(new NPOIValue(sheetName, 67, 5, pro_TestData.MaxSwitchErrorStr));
                    // The unit of the first switch point's calibration point is written to row 68,
                    // column 2, as the unit for the whole table.
                    result.Add(new NPOIValue(sheetName, 68, 2, pro_TestData.SwitchProcessData.FirstOrDefault().CalibrationPoint.Unit));
                    // The electric unit comes from the test data's UUT info, cast to
                    // Pro_TemperatureSwitchGaugeInfo.
                    result.Add(new NPOIValue(sheetName, 68, 5, (pro_TestData.UUTInfo as Pro_TemperatureSwitchGaugeInfo).InputSignalElectricUnit));
                    // Switch point i is written on row 72 + i. For example, the third point (i =
                    // 2) lands on row 74.
                    startRow = 72;
                    for (int i = 0; i < pro_TestData.SwitchProcessData.Count; i++)
                    {
                        Pro_TemperatureSwitch_SetPointData setpointdata = pro_TestData.SwitchProcessData[i];
                        // Columns 0 to 2 hold the sequence number, the bound set point and the UUT
                        // reference electric value.
                        result.Add(new NPOIValue(sheetName, startRow + i, 0, setpointdata.CalibrationPoint.SequenceNumber));
                        result.Add(new NPOIValue(sheetName, startRow + i, 1, setpointdata.BindingSetPoint));
                        result.Add(new NPOIValue(sheetName, startRow + i, 2, setpointdata.UUTRefElectricValueStr));
                        if (setpointdata.SetPointDataList != null && setpointdata.SetPointDataList.Count > 0)
                        {
                            for (int k = 0; k < setpointdata.SetPointDataList.Count; k++)
                            {
                                // Each cycle k takes a 7-column block starting at column 3 + 7k.
                                // Within the block, offsets 0, 2, 4, 5 and 6 hold the set value,
                                // reset value, set-point error, switch value and switch error;
                                // offsets 1 and 3 are not written. For example, k = 1 starts at
                                // column 10 and puts its switch error at column 16, and three
                                // cycles fill columns 3 to 23.
                                int startCol = 3 + k * 7;
                                Pro_TemperatureSwitch_SingleCyclePointData singleCycleData = setpointdata.SetPointDataList[k] as Pro_TemperatureSwitch_SingleCyclePointData;
                                result.Add(new NPOIValue(sheetName, startRow + i, startCol, singleCycleData.SetValueStr));
                                result.Add(new NPOIValue(sheetName, startRow + i, startCol + 2, singleCycleData.ResetValueStr));
                                result.Add(new NPOIValue(sheetName, startRow + i, startCol + 4, singleCycleData.SetPointErrorStr));
                                result.Add(new NPOIValue(sheetName, startRow + i, startCol + 5, singleCycleData.SwitchValueStr));
                                result.Add(new NPOIValue(sheetName, startRow + i, startCol + 6, singleCycleData.SwitchErrorStr));
                            }
                        }
                        // Columns 24 to 30 hold this point's summary: type, minimum and maximum
                        // switching values, maximum set-point error, maximum switch value, maximum
                        // switch error, and the pass text.
                        result.Add(new NPOIValue(sheetName, startRow + i, 24, setpointdata.Type.ToString()));
                        result.Add(new NPOIValue(sheetName, startRow + i, 25, setpointdata.MinSwitchingValueStr));
                        result.Add(new NPOIValue(sheetName, startRow + i, 26, setpointdata.MaxSwitchingValueStr));
                        result.Add(new NPOIValue(sheetName, startRow + i, 27, setpointdata.MaxSetPointErrorStr));
                        result.Add(new NPOIValue(sheetName, startRow + i, 28, setpointdata.MaxSwitchValueStr));
                        result.Add(new NPOIValue(sheetName, startRow + i, 29, setpointdata.MaxSwitchErrorStr));
                        // Only a Passed value that is present and true gives the localized pass
                        // text; null or false both give the fail text.
                        result.Add(new NPOIValue(sheetName, startRow + i, 30, setpointdata.Passed.HasValue && setpointdata.Passed.Value == true ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS")));//是否合格
                    }
                }
            }
            return result;
        }
        #endregion

        #region 3.0代价接口实现
        /// <summary>
        /// 取测试条件项目信息
        /// </summary>
        /// <param name="testDataBase"></param>
        /// <returns></returns>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> result = base.GetData_TestItemInfo(testDataBase, sheetName);
            Pro_TemperatureSwitch_TestData pro_TestData = testDataBase as Pro_TemperatureSwitch_TestData;
            if (pro_TestData != null)
            {
                // Rows 2, 5 and 8 hold each value as given. Rows 3, 6 and 9 hold the same value
                // after ConvertToStringWithoutUnit.
                result.Add(new NPOIValue(sheetName, 2, 2, pro_TestData.ToleranceOfSetPointStr));//误差限 ：仪表基本误差=温度对应电信号的最大测量误差*（量程对应的温度值/IEC585转换显示的相应温度值数值）
                result.Add(new NPOIValue(sheetName, 3, 2, ConvertToStringWithoutUnit(pro_TestData.ToleranceOfSetPointStr)));//测试条件部分的判定值。
                result.Add(new NPOIValue(sheetName, 5, 2, pro_TestData.MaxSetPointErrorStr));//设定值最大误差
                result.Add(new NPOIValue(sheetName, 6, 2, ConvertToStringWithoutUnit(pro_TestData.MaxSetPointErrorStr)));//设定值最大误差
                result.Add(new NPOIValue(sheetName, 8, 2, pro_TestData.MaxSwitchValueStr));//最大动作值偏差
                result.Add(new NPOIValue(sheetName, 9, 2, ConvertToStringWithoutUnit(pro_TestData.MaxSwitchValueStr)));//最大动作值偏差
                // Row 11 gets the compensation wire only for a ProcessCalibrationProfile;
                // otherwise it keeps the template content.
                if (pro_TestData.Profile != null && pro_TestData.Profile is ProcessCalibrationProfile)
                {
                    //补偿导线
                    result.Add(new NPOIValue(sheetName, 11, 2, (pro_TestData.Profile as ProcessCalibrationProfile).CompenstationWire));
                }
                // Column 5 takes the setting text at rows 2, 4 and 18, and row 2, column 6 takes
                // the non-pass content.
                result.Add(new NPOIValue(sheetName, 2, 5, GetCalItemSettingTxt(pro_TestData.TestItemOfSetPointWithCode)));//设定值误差
                result.Add(new NPOIValue(sheetName, 4, 5, GetCalItemSettingTxt(pro_TestData.TestItemOfSwitchWithCode)));//开关差
                result.Add(new NPOIValue(sheetName, 18, 5, GetCalItemSettingTxt(pro_TestData.TestResultWithCode)));//结论代码。
                result.Add(new NPOIValue(sheetName, 2, 6, pro_TestData.NoPassContent));//不符合项告知书是否记录。
            }
            return result;
        }

        #endregion
        #endregion
        /// <summary>
        /// 获取剩余还未导出的模板页名。
        /// </summary>
        /// <returns></returns>
        public override List<string> GetRemainingTemplateSheetNames(CertificateExcelInfo info)
        {
            // When info or its record is null, the method returns an empty list.
            if (info != null && info.Record != null)
            {
                var pPgi = info.Record.UUTInfo as Pro_TemperatureSwitchGaugeInfo;
                // A certificate export returns the certificate sheet when the result status equals
                // Pass, and the notice sheet otherwise.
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
                    #region 温度开关切合导出
                    // A record export chooses only by TestDataType: AsFoundAndAsLeft gives the
                    // AF+AL record sheet, and anything else gives the plain record sheet.
                    if (info.Record.TestDataType == TestDataType.AsFoundAndAsLeft)
                    {
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL);
                    }
                    else
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD);
                    #endregion
                }
            }
            return new List<string>();
        }
        /// <summary>
        /// These fields are static, so each value is shared across all instances of this type.
        /// </summary>
        public static Int32 OneCycleWidthInExcel = 13;
        //limit数据从第几行开始写
        public static Int32 FirstDataRow = 6;
        /// <summary>
        /// Starts as an empty string.
        /// </summary>
        public static String DataUnit = String.Empty;
    }
}
