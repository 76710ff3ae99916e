/*
 * Builds the cell updates, as NPOIValue entries of sheet, row, column and value, that fill a
 * calibration certificate template for temperature switch records. Each override starts from the
 * base class's list and appends its own cells only when the UUT info or test data casts to the
 * temperature switch types. For any other type the base result is returned unchanged. The cover
 * and info sheets get fixed-position summary cells. The data sheets get a per-point table and a
 * block of summary values, with nullable pass flags turned into localized pass or fail text.
 */
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Selbera.Domain;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// 【输出数据：温度开关类一体】
    /// </summary>
    public class ISO17025_TemperatureSwitch_ExportData : Pro_ExportDataBase, ITelveria
    {
        /// <summary>
        /// 每组跳变点所占行数
        /// </summary>
        public static int OneCycleWidthInExcel = 13;
        /// <summary>
        /// 跳变点区含模拟输入点，电流值，测量值的起始行
        /// </summary>
        public static int FirstDataRow = 6;
        /// <summary>
        /// 跳变点数据显示单位
        /// </summary>
        public static string DataUnit = string.Empty;
        /// <summary>
        /// 温度开关 跳变点及点误差和区分误差
        /// </summary>
        private const string SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT";
        /// <summary>
        /// 温度开关 跳变点及点误差和区分误差AFAL
        /// </summary>
        private const string SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT_AFAL = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT_AFAL";
        #region override
        /// <summary>
        /// 获取证书中目前包含的名字列表
        /// </summary>
        public override List<string> AllSheetNames
        {
            get
            {
                // The two sheet names are appended to whatever list the base getter returns. The
                // constants are language resource keys, not display text.
                List<string> temps = base.AllSheetNames;
                temps.AddRange(new List<string>() { SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT, SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT_AFAL });
                return temps;
            }
        }
        /// <summary>
        /// 获取UUTInfo在【证书封面信息】中的信息
        /// </summary>
        /// <returns>返回需要从【证书模版文件】中修改的列表</returns>
        public override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> values = base.GetInfo_UUTInfo_UUTIndexInfo();
            // The cast yields null for any other UUT info type, and then only the base cells are
            // returned.
            Pro_TemperatureSwitchGaugeInfo temUUT = CalRecord.UUTInfo as Pro_TemperatureSwitchGaugeInfo;
            if (temUUT != null)
            {
                // Row 27 gets the input signal type name and row 29 gets the resource text of the
                // base error calculation type, both in column 3 of the info sheet.
                values.Add(new NPOIValue(InfoSheetName, 27, 3, temUUT.InputSignalType.Name));
                values.Add(new NPOIValue(InfoSheetName, 29, 3, temUUT.BaseErrorCalType.LangRes));//说明需要计算的值
            }
            return values;
        }
        /// <summary>
        /// 获取校准结果在【证书封面信息】中的信息
        /// </summary>
        /// <returns>返回需要从【证书模版文件】中修改的列表</returns>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> values = base.GetInfo_CalibrationResultInfo();
            Pro_TemperatureSwitch_TestData tempTestData = TestData as Pro_TemperatureSwitch_TestData;
            if (tempTestData != null)
            {
                // Rows 7, 9, 11, 13 and 23 each pair one test item with column 20 for its setting
                // text and column 21 for its note. A row's two cells always come from the same
                // item.
                values.Add(new NPOIValue(InfoSheetName, 7, 20, GetCalItemSettingTxt(tempTestData.TestItemOfAppearanceCheckWithCode)));
                values.Add(new NPOIValue(InfoSheetName, 9, 20, GetCalItemSettingTxt(tempTestData.TestItemOfInsulationResistanceWithCode)));
                values.Add(new NPOIValue(InfoSheetName, 11, 20, GetCalItemSettingTxt(tempTestData.TestItemOfInsulationStrengthWithCode)));
                values.Add(new NPOIValue(InfoSheetName, 13, 20, GetCalItemSettingTxt(tempTestData.TestItemOfReadingErrorWithCode)));
                values.Add(new NPOIValue(InfoSheetName, 23, 20, GetCalItemSettingTxt(tempTestData.TestItemOfSetPointWithCode)));
                values.Add(new NPOIValue(InfoSheetName, 7, 21, tempTestData.TestItemOfAppearanceCheckWithCode.Note));
                values.Add(new NPOIValue(InfoSheetName, 9, 21, tempTestData.TestItemOfInsulationResistanceWithCode.Note));
                values.Add(new NPOIValue(InfoSheetName, 11, 21, tempTestData.TestItemOfInsulationStrengthWithCode.Note));
                values.Add(new NPOIValue(InfoSheetName, 13, 21, tempTestData.TestItemOfReadingErrorWithCode.Note));
                values.Add(new NPOIValue(InfoSheetName, 23, 21, tempTestData.TestItemOfSetPointWithCode.Note));

                // Row 24, column 20 holds the number of switch points. A null list is written as
                // 0, so the cell gets a value either way.
                if (tempTestData.SwitchProcessData != null)
                {
                    values.Add(new NPOIValue(InfoSheetName, 24, 20, tempTestData.SwitchProcessData.Count));
                }
                else
                {
                    values.Add(new NPOIValue(InfoSheetName, 24, 20, 0));
                }
                values.Add(new NPOIValue(InfoSheetName, 25, 20, GetCalItemSettingTxt(tempTestData.TestItemOfSwitchWithCode)));
            }
            return values;
        }
        /// <summary>
        /// 查找与CalRecord中基本信息和业务Record相关的基本信息，最后会将所有的信息一并交给模版导出类去处理。
        /// </summary>
        /// <param name="testDataBase">输入数据</param>
        /// <param name="sheetName">查找的sheetName</param>
        /// <returns></returns>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> values = base.GetData_TestDataInfo(testDataBase, sheetName);
            Pro_TemperatureSwitch_TestData tempData = testDataBase as Pro_TemperatureSwitch_TestData;
            // Each switch process point i goes on row 34 + i. For example, the third point (i = 2)
            // lands on row 36.
            int ROW = 34;
            if (tempData != null)
            {
                // The header cells and the table are written only when at least one point exists.
                // That guard is what lets FirstOrDefault at row 29 return a point instead of null.
                if (tempData.SwitchProcessData != null && tempData.SwitchProcessData.Count > 0)
                {
                    values.Add(new NPOIValue(sheetName, 28, 2, tempData.MaxSetPointErrorStr));
                    values.Add(new NPOIValue(sheetName, 28, 5, tempData.MaxSwitchErrorStr));
                    // The cycle count comes from the profile of the TestData property and is cast
                    // to the switch profile type.
                    values.Add(new NPOIValue(sheetName, 28, 7, (TestData.Profile as Pro_SwitchCalibrationProfile).SwitchCycle));//添加校验周期
                    // The unit label in row 29, column 2 is taken from the first point's
                    // calibration point alone.
                    values.Add(new NPOIValue(sheetName, 29, 2, tempData.SwitchProcessData.FirstOrDefault().CalibrationPoint.Unit));
                    values.Add(new NPOIValue(sheetName, 29, 5, (tempData.UUTInfo as Pro_TemperatureSwitchGaugeInfo).InputSignalElectricUnit));
                    values.Add(new NPOIValue(sheetName, 29, 7, tempData.SwitchProcessData.Count));
                    for (int i = 0; i < tempData.SwitchProcessData.Count; i++)
                    {
                        var tempSwitchProcessData = tempData.SwitchProcessData[i];
                        // Columns 0 to 2 hold the sequence number, the bound set point and the UUT
                        // reference electric value for this point.
                        values.Add(new NPOIValue(sheetName, ROW + i, 0, tempSwitchProcessData.CalibrationPoint.SequenceNumber));
                        values.Add(new NPOIValue(sheetName, ROW + i, 1, tempSwitchProcessData.BindingSetPoint));
                        values.Add(new NPOIValue(sheetName, ROW + i, 2, tempSwitchProcessData.UUTRefElectricValueStr));
                        // A point with a null or empty cycle list still gets its fixed columns 0
                        // to 2 and 21 to 28. Only the per-cycle cells are skipped.
                        if((tempSwitchProcessData.SetPointDataList != null) && (tempSwitchProcessData.SetPointDataList.Count >0))
                        {
                            for (int j = 0; j < tempSwitchProcessData.SetPointDataList.Count; j++)
                            {
                                // Each cycle j puts set and reset values at 3 + 2j and 4 + 2j. Its
                                // four result cells begin at 9 + 4j. For j = 0 this gives set 3,
                                // reset 4, and results 9 to 12. For j = 1 it gives set 5, reset 6,
                                // and results 13 to 16. For j = 2 it gives set 7, reset 8, and
                                // results 17 to 20. So three cycles fill columns 3 to 20, just
                                // before the fixed columns at 21.
                                int columnDiff = 3 + j * 2;
                                // Each element of the cycle list is read through the temperature
                                // switch single-cycle type to reach its formatted strings.
                                Pro_TemperatureSwitch_SingleCyclePointData tempSingleCyclePointData = tempSwitchProcessData.SetPointDataList[j] as Pro_TemperatureSwitch_SingleCyclePointData;
                                values.Add(new NPOIValue(sheetName, ROW + i, columnDiff, tempSingleCyclePointData.SetValueStr));
                                values.Add(new NPOIValue(sheetName, ROW + i, columnDiff + 1,tempSingleCyclePointData.ResetValueStr));
                                values.Add(new NPOIValue(sheetName, ROW + i, columnDiff + 6 + 2 * j, tempSingleCyclePointData.SetPointErrorStr));
                                values.Add(new NPOIValue(sheetName, ROW + i, columnDiff + 7+ 2 * j,tempSingleCyclePointData.SwitchValueStr));
                                values.Add(new NPOIValue(sheetName, ROW + i, columnDiff + 8 + 2 * j, tempSingleCyclePointData.SwitchErrorStr));
                                // The per-cycle pass flag is written as localized text by IsPassed
                                // rather than as a boolean.
                                values.Add(new NPOIValue(sheetName, ROW + i, columnDiff + 9 + 2 * j, IsPassed(tempSingleCyclePointData.Passed)));
                            }
                        }
                        // Columns 21 to 28 summarize the whole point: type, switch state, minimum
                        // and maximum switching value, the largest errors and the point's pass
                        // text.
                        values.Add(new NPOIValue(sheetName, ROW + i, 21, tempSwitchProcessData.Type.ToString()));
                        values.Add(new NPOIValue(sheetName, ROW + i, 22, tempSwitchProcessData.SwitchState.ToString()));
                        values.Add(new NPOIValue(sheetName, ROW + i, 23, tempSwitchProcessData.MinSwitchingValueStr));
                        values.Add(new NPOIValue(sheetName, ROW + i, 24, tempSwitchProcessData.MaxSwitchingValueStr));
                        values.Add(new NPOIValue(sheetName, ROW + i, 25, tempSwitchProcessData.MaxSetPointErrorStr));
                        values.Add(new NPOIValue(sheetName, ROW + i, 26, tempSwitchProcessData.MaxSwitchValueStr));
                        values.Add(new NPOIValue(sheetName, ROW + i, 27, tempSwitchProcessData.MaxSwitchErrorStr));
                        values.Add(new NPOIValue(sheetName, ROW + i, 28, IsPassed(tempSwitchProcessData.Passed)));
                    }
                }
            }
            return values;
        }
        /// <summary>
        /// 获取测试点的各个结果
        /// </summary>
        /// <param name="testDataBase">输入数据</param>
        /// <param name="sheetName">查找的sheetName</param>
        /// <returns></returns>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> values = base.GetData_TestItemInfo(testDataBase, sheetName);
            var tempData = testDataBase as Pro_TemperatureSwitch_TestData;
            if (tempData != null)
            {
                // Rows come in pairs. The formatted value goes in row r and the same value passed
                // through ConvertToStringWithoutUnit goes in row r + 1, so the template gets both
                // a labelled and a bare form. Row 11 gets only the labelled form.
                values.Add(new NPOIValue(sheetName, 2, 2, tempData.ToleranceOfSetPointStr));
                values.Add(new NPOIValue(sheetName, 3, 2, ConvertToStringWithoutUnit(tempData.ToleranceOfSetPointStr)));
                values.Add(new NPOIValue(sheetName, 5, 2, tempData.MaxSetPointErrorStr));
                values.Add(new NPOIValue(sheetName, 6, 2, ConvertToStringWithoutUnit(tempData.MaxSetPointErrorStr)));
                values.Add(new NPOIValue(sheetName, 8, 2, tempData.MaxSwitchValueStr));
                values.Add(new NPOIValue(sheetName, 9, 2, ConvertToStringWithoutUnit(tempData.MaxSwitchValueStr)));
                values.Add(new NPOIValue(sheetName, 11, 2, tempData.MaxSwitchErrorStr));

                // The same labelled and bare values are written again to Data2SheetName at
                // identical positions, so both data sheets show matching summaries.
                values.Add(new NPOIValue(Data2SheetName, 2, 2, tempData.ToleranceOfSetPointStr));
                values.Add(new NPOIValue(Data2SheetName, 3, 2, ConvertToStringWithoutUnit(tempData.ToleranceOfSetPointStr)));
                values.Add(new NPOIValue(Data2SheetName, 5, 2, tempData.MaxSetPointErrorStr));
                values.Add(new NPOIValue(Data2SheetName, 6, 2, ConvertToStringWithoutUnit(tempData.MaxSetPointErrorStr)));
                values.Add(new NPOIValue(Data2SheetName, 8, 2, tempData.MaxSwitchValueStr));
                values.Add(new NPOIValue(Data2SheetName, 9, 2, ConvertToStringWithoutUnit(tempData.MaxSwitchValueStr)));
                values.Add(new NPOIValue(Data2SheetName, 11, 2, tempData.MaxSwitchErrorStr));


                // Rows 14 to 19 hold the reading error block. The static DataUnit suffix starts as
                // an empty string and is shared by all instances, so anything assigned to it
                // changes every export made afterwards.
                values.Add(new NPOIValue(sheetName, 14, 2, tempData.ToleranceOfReading));
                values.Add(new NPOIValue(sheetName, 15, 2, tempData.MaxHysteresisErrorStr + DataUnit));
                values.Add(new NPOIValue(sheetName, 16, 2, tempData.MaxReadingErrorStr + DataUnit));
                // The tolerance is shown as a symmetric "±" band built from the number's default
                // ToString.
                values.Add(new NPOIValue(sheetName, 17, 2, "±" + tempData.ToleranceOfReading.ToString() + DataUnit));
                values.Add(new NPOIValue(sheetName, 18, 2, tempData.ZeroErrorStr + DataUnit));
                values.Add(new NPOIValue(sheetName, 19, 2, tempData.FullErrorStr + DataUnit));

                // In the Data2SheetName copy, rows 14 and 17 are filled from ToleranceOfSetPoint,
                // whereas the requested sheet uses ToleranceOfReading.
                values.Add(new NPOIValue(Data2SheetName, 14, 2, tempData.ToleranceOfSetPoint));
                values.Add(new NPOIValue(Data2SheetName, 15, 2, tempData.MaxHysteresisErrorStr + DataUnit));
                values.Add(new NPOIValue(Data2SheetName, 16, 2, tempData.MaxReadingErrorStr + DataUnit));
                values.Add(new NPOIValue(Data2SheetName, 17, 2, "±" + tempData.ToleranceOfSetPoint.ToString() + DataUnit));
                values.Add(new NPOIValue(Data2SheetName, 18, 2, tempData.ZeroErrorStr + DataUnit));
                values.Add(new NPOIValue(Data2SheetName, 19, 2, tempData.FullErrorStr + DataUnit));

                //测试数据--结论部分
                values.Add(new NPOIValue(sheetName, 2, 5, GetCalItemSettingTxt(tempData.TestItemOfSetPointWithCode)));
                // The conclusion column is column 5, with the setting text of the set point item
                // at row 2, the switch item at row 4 and the overall result at row 18. Column 6,
                // row 2 receives the non-pass description.
                values.Add(new NPOIValue(sheetName, 4, 5, GetCalItemSettingTxt(tempData.TestItemOfSwitchWithCode)));
                values.Add(new NPOIValue(sheetName, 18, 5, GetCalItemSettingTxt(tempData.TestResultWithCode)));
                values.Add(new NPOIValue(sheetName, 2, 6, tempData.NoPassContent));
            }
            return values;
        }
        /// <summary>
        /// 获取封面总结数据
        /// </summary>
        /// <param name="isAsLeft"></param>
        /// <returns></returns>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            List<NPOIValue> values = base.GetCoverResultInfo(isAsLeft);
            // The isAsLeft flag picks which test data set is summarized. The cover cells are added
            // only if that set is temperature switch data.
            Pro_TemperatureSwitch_TestData tempData = GetTestData(isAsLeft) as Pro_TemperatureSwitch_TestData;
            if (tempData != null)
            {
                Pro_GaugeInfoBase temGaugeInfo = CalRecord.UUTInfo as Pro_GaugeInfoBase;
                var inputUnit = temGaugeInfo.InputSignalUnit;
                // The unit suffix is the display text of the input signal unit, or an empty string
                // when the unit is unknown, so no placeholder appears on the cover.
                string temInputUnit = temGaugeInfo.InputSignalUnit != Unit.unknown ? temGaugeInfo.InputSignalUnit.Display : "";

                // The set point error and the deadband error, which is taken from
                // MaxSwitchErrorStr, get the unit suffix. The tolerance string is used as it
                // stands.
                values.AddRange(GetCoverParamResult(CoverResultItem.SETPOINT_ERROR, tempData.MaxSetPointErrorStr + temInputUnit, isAsLeft, null));
                values.AddRange(GetCoverParamResult(CoverResultItem.TOLERANCE, tempData.ToleranceOfSetPointStr, isAsLeft, null));
                values.AddRange(GetCoverParamResult(CoverResultItem.DEADBAND_ERROR, tempData.MaxSwitchErrorStr + temInputUnit, isAsLeft, null));
            }
            return values;
        }
        #endregion
        #region ToStrings
        /// <summary>
        /// 获取是否通过的语言描述
        /// </summary>
        /// <param name="isPassed"></param>
        public string IsPassed(bool? isPassed)
        {
            // Only an explicit true yields the pass text. Both null and false yield the unpass
            // text, so an untested item reads as not passed.
            if ((isPassed != null) && isPassed.Value)
                    return LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
            else
                return LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS");
        }
        #endregion
    }
}
