/*
 * Builds the cell writes that fill a calibration spreadsheet template for an analogue indicator
 * gauge: each write is an NPOIValue holding sheet name, row, column and value. Every override
 * first takes the list from Pro_ExportDataBase and then adds cells for this gauge type, so the
 * base cells come first in the list. The info methods write onto InfoSheetName, and the data
 * methods write onto the sheet name passed in. Each block sits behind an `as` cast, so a record of
 * another type gets only the base output. The sheet members choose which extra template sheet
 * stays, based on the deviation-simulation flag, the export type and whether calibration passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.Business.Helper;
using Cal2.DomainModel.Calibration.Profiles.Process;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Holds no state of its own. It reads the inherited CalRecord, TestData and InfoSheetName, so
    /// these must be set before any GetInfo or GetData method is called.
    /// </summary>
    public class Pro_Analogue_ExportData : Pro_ExportDataBase
    {

        #region constant

        //证书
        //附加页，记录数据 - 记录
        private const string SHEETNAME_SELVENO_DEVIATION_CERTIFICATE = "LANG_TEMPLATES_SHEETNAME_SELVENO_DEVIATION_CERTIFICATE";

        //通知书
        //附加页，记录数据 - 记录
        private const string SHEETNAME_SELVENO_DEVIATION_NOTICE = "LANG_TEMPLATES_SHEETNAME_SELVENO_DEVIATION_NOTICE";
        /// <summary>
        /// These constants are language-resource keys, not sheet names. They are turned into real
        /// sheet names through ConvertLanguageResourceToSheetName.
        /// </summary>
        private const string SHEETNAME_SELVENO_NOTICE_DIGITAL = "LANG_TEMPLATES_SHEETNAME_SELVENO_NOTICE_DIGITAL";
        private const string SHEETNAME_SELVENO_NOTICE_FULLRANGE = "LANG_TEMPLATES_SHEETNAME_SELVENO_SELVENO_NOTICE_FULLRANGE";

        //记录数据 - 记录
        private const string SHEETNAME_SELVENO_NOTICE_DEVIATION = "LANG_TEMPLATES_SHEETNAME_SELVENO_NOTICE_DEVIATION";

        #endregion

        #region GetInfo - excel 无tab，需重载 InfoSheetName 的 set方法，使其对应相应的 excel sheet 名

        /// <summary>
        /// Adds the gauge's own settings in column 3 on every second row from 27 to 41, then the
        /// cold-junction state at row 43. If the record's UUTInfo is not a
        /// Pro_AnalogIndicatorGaugeInfo, the base list is returned unchanged.
        /// </summary>
        public override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            // Base rows come first, and the cells below are added to that same list.
            List<NPOIValue> listNPOIValue = base.GetInfo_UUTInfo_UUTIndexInfo();

            Pro_AnalogIndicatorGaugeInfo uutInfo = CalRecord.UUTInfo as Pro_AnalogIndicatorGaugeInfo;
            if (uutInfo != null)
            {
                listNPOIValue.Add(new NPOIValue(InfoSheetName, 27, 3, uutInfo.InputSignalType.Name));

                listNPOIValue.Add(new NPOIValue(InfoSheetName, 29, 3, uutInfo.ElectricalUnitString));
                
                listNPOIValue.Add(new NPOIValue(InfoSheetName, 31, 3, uutInfo.SubUUTType.Name));

                listNPOIValue.Add(new NPOIValue(InfoSheetName, 33, 3, uutInfo.SelectedSimulationType.TypeName));

                listNPOIValue.Add(new NPOIValue(InfoSheetName, 35, 3, uutInfo.NegativeDeviationValue));

                listNPOIValue.Add(new NPOIValue(InfoSheetName, 37, 3, uutInfo.PositiveDeviationValue));

                listNPOIValue.Add(new NPOIValue(InfoSheetName, 39, 3, uutInfo.RepeatabilityDescription));

                listNPOIValue.Add(new NPOIValue(InfoSheetName, 41, 3, uutInfo.PowerSupplyValueStr));

                //校准条件--冷端
                if (CalRecord.TestData != null)
                {
                    // Row 43 is written only when test data exists and its profile is the analogue
                    // indicator profile; otherwise the template cell keeps its content.
                    Pro_Analogue_IndicatorCalibrationProfile profile = CalRecord.TestData.Profile as Pro_Analogue_IndicatorCalibrationProfile;

                    if (profile != null)
                    {
                        listNPOIValue.Add(new NPOIValue(InfoSheetName, 43, 3, profile.CJCStateDescription));
                    }
                }
            }

            return listNPOIValue;
        }

        /// <summary>
        /// 校准结果信息
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // For each of the eight test items, column 20 gets the item's setting text and column
            // 21 gets its Note, on rows 7 to 21 in steps of two. Profile cycle values then go to
            // rows 25 to 27. The item data comes from the inherited TestData, not
            // CalRecord.TestData.
            List<NPOIValue> listNPOIValue = base.GetInfo_CalibrationResultInfo();

            Pro_JJG951_2000_TestData testData = TestData as Pro_JJG951_2000_TestData;
            if (testData != null)
            {
                // Row pairs line up with column 21 below: for example, the reading-error item is
                // row 9 in both columns, setting text in column 20 and its note in column 21.
                listNPOIValue.Add(new NPOIValue(InfoSheetName, 7, 20, GetCalItemSettingTxt((testData.TestItemOfAppearanceCheckWithCode))));

                listNPOIValue.Add(new NPOIValue(InfoSheetName, 9, 20, GetCalItemSettingTxt(testData.TestItemOfReadingErrorWithCode)));

                listNPOIValue.Add(new NPOIValue(InfoSheetName, 11, 20, GetCalItemSettingTxt(testData.TestItemOfHysteresisErrorWithCode)));

                listNPOIValue.Add(new NPOIValue(InfoSheetName, 13, 20, GetCalItemSettingTxt(testData.TestItemOfInsulationResistanceWithCode)));

                listNPOIValue.Add(new NPOIValue(InfoSheetName, 15, 20, GetCalItemSettingTxt(testData.TestItemOfInsulationStrengthWithCode)));

                listNPOIValue.Add(new NPOIValue(InfoSheetName, 17, 20, GetCalItemSettingTxt(testData.TestItemOfSetPointWithCode)));

                listNPOIValue.Add(new NPOIValue(InfoSheetName, 19, 20, GetCalItemSettingTxt(testData.TestItemOfSwitchWithCode)));

                listNPOIValue.Add(new NPOIValue(InfoSheetName, 21, 20, GetCalItemSettingTxt(testData.TestItemOfStabilityErrorWithCode)));



                // Same row order as the column 20 block above, so each note sits beside its own
                // item's setting text.
                listNPOIValue.Add(new NPOIValue(InfoSheetName, 7, 21, testData.TestItemOfAppearanceCheckWithCode.Note));

                listNPOIValue.Add(new NPOIValue(InfoSheetName, 9, 21, testData.TestItemOfReadingErrorWithCode.Note));

                listNPOIValue.Add(new NPOIValue(InfoSheetName, 11, 21, testData.TestItemOfHysteresisErrorWithCode.Note));

                listNPOIValue.Add(new NPOIValue(InfoSheetName, 13, 21, testData.TestItemOfInsulationResistanceWithCode.Note));

                listNPOIValue.Add(new NPOIValue(InfoSheetName, 15, 21, testData.TestItemOfInsulationStrengthWithCode.Note));

                listNPOIValue.Add(new NPOIValue(InfoSheetName, 17, 21, testData.TestItemOfSetPointWithCode.Note));

                listNPOIValue.Add(new NPOIValue(InfoSheetName, 19, 21, testData.TestItemOfSwitchWithCode.Note));

                listNPOIValue.Add(new NPOIValue(InfoSheetName, 21, 21, testData.TestItemOfStabilityErrorWithCode.Note));

                // Without an analogue indicator profile, rows 25 to 27 of column 20 are left
                // untouched.
                Pro_Analogue_IndicatorCalibrationProfile profile = testData.Profile as Pro_Analogue_IndicatorCalibrationProfile;
                if (profile != null)
                {
                    listNPOIValue.Add(new NPOIValue(InfoSheetName, 25, 20, profile.Cycles));

                    listNPOIValue.Add(new NPOIValue(InfoSheetName, 26, 20, profile.SwitchCycle));

                    // The count is written only when switch checking is on and the list exists;
                    // otherwise 0 is written, so the cell always gets a number. For example,
                    // IsCheckSwitchValue true with 4 points gives 4, and false with 4 points gives
                    // 0.
                    if (profile.IsCheckSwitchValue && profile.SwitchPoints != null)
                    {
                        listNPOIValue.Add(new NPOIValue(InfoSheetName, 27, 20, profile.SwitchPoints.Count));
                    }
                    else
                    {
                        //还设置为0
                        listNPOIValue.Add(new NPOIValue(InfoSheetName, 27, 20, 0));
                    }
                }
            }

            return listNPOIValue;
        }
        #endregion


        #region Excel Data - 数据自行写，需要重载

        /// <summary>
        /// Fills the test item summary. In column 2, tolerance and maximum-error pairs sit at rows
        /// 2/3, 5/6, 8/9, 11/12, 14/15 and 17/18, with the compensation wire at row 20. Column 5
        /// holds the item statuses and the overall result, and row 2 of column 6 holds the no-pass
        /// text.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            var listNPOIValue = base.GetData_TestItemInfo(testDataBase, sheetName);

            Pro_JJG951_2000_TestData testData = testDataBase as Pro_JJG951_2000_TestData;

            if (testData != null)
            {
                listNPOIValue.Add(new NPOIValue(sheetName, 2, 2, testData.ToleranceOfReadingStr));

                listNPOIValue.Add(new NPOIValue(sheetName, 3, 2, testData.MaxReadingErrorStr));

                listNPOIValue.Add(new NPOIValue(sheetName, 5, 2, testData.ToleranceOfHysteresisStr));

                listNPOIValue.Add(new NPOIValue(sheetName, 6, 2, testData.MaxHysteresisErrorStr));

                listNPOIValue.Add(new NPOIValue(sheetName, 8, 2, testData.FirstInsulationResistanceValue));

                listNPOIValue.Add(new NPOIValue(sheetName, 9, 2, testData.SecondInsulationResistanceValue));

                listNPOIValue.Add(new NPOIValue(sheetName, 11, 2, testData.ToleranceOfSetPointStr));

                listNPOIValue.Add(new NPOIValue(sheetName, 12, 2, testData.MaxSetPointErrorStr));

                listNPOIValue.Add(new NPOIValue(sheetName, 14, 2, testData.ToleranceOfSwitchStr));

                listNPOIValue.Add(new NPOIValue(sheetName, 15, 2, testData.MaxSwitchErrorStr));

                listNPOIValue.Add(new NPOIValue(sheetName, 17, 2, testData.ToleranceOfSwitchRepeatStr));

                listNPOIValue.Add(new NPOIValue(sheetName, 18, 2, testData.MaxEMFSwitchRepeatedValueStr));


                //只有校准才添加补偿线
                if (testData.Profile != null && testData.Profile is ProcessCalibrationProfile)
                {
                    // Written only for a ProcessCalibrationProfile; for any other profile, row 20
                    // of column 2 keeps its template content.
                    listNPOIValue.Add(new NPOIValue(sheetName, 20, 2, (testData.Profile as ProcessCalibrationProfile).CompenstationWire));
                }

                //基本误差数据
                listNPOIValue.Add(new NPOIValue(sheetName, 2, 5, testData.TestItemOfAppearanceCheck));

                listNPOIValue.Add(new NPOIValue(sheetName, 3, 5, testData.TestItemOfInsulationResistance));

                listNPOIValue.Add(new NPOIValue(sheetName, 4, 5, testData.TestItemOfInsulationStrength));

                listNPOIValue.Add(new NPOIValue(sheetName, 5, 5, testData.TestItemOfStabilityError));

                listNPOIValue.Add(new NPOIValue(sheetName, 7, 5, GetCalItemSettingTxt(testData.TestItemOfReadingErrorWithCode)));

                listNPOIValue.Add(new NPOIValue(sheetName, 8, 5, GetCalItemSettingTxt(testData.TestItemOfHysteresisErrorWithCode)));

                listNPOIValue.Add(new NPOIValue(sheetName, 9, 5, GetCalItemSettingTxt(testData.TestItemOfSetPointWithCode)));
                listNPOIValue.Add(new NPOIValue(sheetName, 10, 5, GetCalItemSettingTxt(testData.TestItemOfSwitchWithCode)));
                listNPOIValue.Add(new NPOIValue(sheetName, 11, 5, GetCalItemSettingTxt(testData.TestItemOfSwitchRepeatabilityErrorWithCode)));

                listNPOIValue.Add(new NPOIValue(sheetName, 18, 5, GetCalItemSettingTxt(testData.TestResultWithCode)));

                listNPOIValue.Add(new NPOIValue(sheetName, 2, 6, testData.NoPassContent));
            }
            return listNPOIValue;
        }
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            // Writes the detailed readings. Source set point i owns a 26-row block starting at row
            // 32 + 26i. Inside it, cycle j uses three rows: negative deviation at row + 3j, zero
            // at row + 3j + 1 and positive at row + 3j + 2. For example, i = 1 and j = 2 give
            // block row 58 and cycle rows 64, 65 and 66.
            var listNPOIValue = base.GetData_TestDataInfo(testDataBase, sheetName); var testData = testDataBase as Pro_JJG951_2000_TestData; var uutInfo = CalRecord.UUTInfo as Pro_AnalogIndicatorGaugeInfo; if (testData != null)
            {
                for (int i = 0; i < testData.SourceProcessData.Count; i++)
                {
                    int row = 32 + i * 26;
                    Pro_AnalogueIndicator_SetPointData pointdata = testData.SourceProcessData[i] as Pro_AnalogueIndicator_SetPointData;
                    // A point of another type ends the whole method at once. Later set points and
                    // the entire switch section are skipped, but cells already added stay in the
                    // list.
                    if (pointdata == null) return listNPOIValue;
                    listNPOIValue.Add(new NPOIValue(sheetName, row, 0, pointdata.SetPoint));
                    //写入每一个点的数据
                    for (int j = 0; j < pointdata.SetPointDataList.Count(); j++)
                    {
                        Pro_AnalogueIndicator_SingleCyclePointData singleSetPointData = pointdata.SetPointDataList[j] as Pro_AnalogueIndicator_SingleCyclePointData;
                        // A cycle of another type likewise returns the list as built so far,
                        // ending both loops.
                        if (singleSetPointData == null) return listNPOIValue;
                        // With subCol 2, the offsets below land in columns 2, 3, 4, 5, 10, 11 and
                        // 18.
                        int subRow = j; int subCol = 2;
                        if (singleSetPointData == null) return listNPOIValue;
                        // The gauge's deviation value goes in column 2 only when the record's
                        // UUTInfo is a Pro_AnalogIndicatorGaugeInfo; the nominal and reading cells
                        // are written either way.
                        if (uutInfo != null) listNPOIValue.Add(new NPOIValue(sheetName, row + 3 * subRow, subCol, uutInfo.NegativeDeviationValue));
                        listNPOIValue.Add(new NPOIValue(sheetName, row + 3 * subRow, subCol + 1, pointdata.NegativeNominalValueStr));
                        listNPOIValue.Add(new NPOIValue(sheetName, row + 3 * subRow, subCol + 3, singleSetPointData.DescRefNegativeDeviationValueStr));
                        listNPOIValue.Add(new NPOIValue(sheetName, row + 3 * subRow, subCol + 9, singleSetPointData.DescNegativeDeviationReadingErrorStr));
                        // The descending negative reading error is written twice: column 11 and
                        // column 18 both get it.
                        listNPOIValue.Add(new NPOIValue(sheetName, row + 3 * subRow, subCol + 16, singleSetPointData.DescNegativeDeviationReadingErrorStr));

                        // The zero row always gets a literal 0 in column 2, matching the deviation
                        // values on the rows above and below.
                        listNPOIValue.Add(new NPOIValue(sheetName, row + 1 + 3 * subRow, subCol, 0));
                        listNPOIValue.Add(new NPOIValue(sheetName, row + 1 + 3 * subRow, subCol + 1, pointdata.NominalValueStr));
                        listNPOIValue.Add(new NPOIValue(sheetName, row + 1 + 3 * subRow, subCol + 2, singleSetPointData.AscRefZeroDeviationValueStr));
                        listNPOIValue.Add(new NPOIValue(sheetName, row + 1 + 3 * subRow, subCol + 3, singleSetPointData.DescRefZeroDeviationValueStr));
                        listNPOIValue.Add(new NPOIValue(sheetName, row + 1 + 3 * subRow, subCol + 8, singleSetPointData.AscZeroDeviationReadingErrorStr));
                        listNPOIValue.Add(new NPOIValue(sheetName, row + 1 + 3 * subRow, subCol + 9, singleSetPointData.DescZeroDeviationReadingErrorStr));
                        listNPOIValue.Add(new NPOIValue(sheetName, row + 1 + 3 * subRow, subCol + 16, singleSetPointData.MaxZeroDeviationReadingErrorStr));
                        // Hysteresis goes on the cycle's first row, the negative-deviation row, in
                        // column 19, not on the zero row it is built beside.
                        listNPOIValue.Add(new NPOIValue(sheetName, row + 3 * subRow, 19, singleSetPointData.HysteresisErrorStr));

                        if (uutInfo != null) listNPOIValue.Add(new NPOIValue(sheetName, row + 2 + 3 * subRow, subCol, uutInfo.PositiveDeviationValue));
                        listNPOIValue.Add(new NPOIValue(sheetName, row + 2 + 3 * subRow, subCol + 1, pointdata.PositiveNominalValueStr));
                        listNPOIValue.Add(new NPOIValue(sheetName, row + 2 + 3 * subRow, subCol + 2, singleSetPointData.AscRefPositiveDeviationValueStr));
                        listNPOIValue.Add(new NPOIValue(sheetName, row + 2 + 3 * subRow, subCol + 8, singleSetPointData.AscPositiveDeviationReadingErrorStr));
                        // The ascending positive reading error goes to both column 10 and column
                        // 18, mirroring the descending negative row.
                        listNPOIValue.Add(new NPOIValue(sheetName, row + 2 + 3 * subRow, subCol + 16, singleSetPointData.AscPositiveDeviationReadingErrorStr));
                    }
                    //每一个量程的数据
                    listNPOIValue.Add(new NPOIValue(sheetName, row, 17, pointdata.MaxDescNegativeDeviationReadingErrorStr));
                    // The per-range maxima use fixed offsets from the block start, not the cycle
                    // count. For block row 32, they fall at row 32 column 17, row 35 columns 16
                    // and 17, row 38 column 16, and rows 42 and 43 of column 2.
                    listNPOIValue.Add(new NPOIValue(sheetName, row + 3, 16, pointdata.MaxAscZeroDeviationReadingErrorStr));
                    listNPOIValue.Add(new NPOIValue(sheetName, row + 3, 17, pointdata.MaxDescZeroDeviationReadingErrorStr));
                    listNPOIValue.Add(new NPOIValue(sheetName, row + 6, 16, pointdata.MaxAscPositiveDeviationReadingErrorStr));
                    listNPOIValue.Add(new NPOIValue(sheetName, row + 10, 2, pointdata.MaxReadingErrorStr));
                    listNPOIValue.Add(new NPOIValue(sheetName, row + 11, 2, pointdata.MaxHysteresisErrorStr));
                }
                // Switch data reuses the same 26-row block starts as the source points, but writes
                // in columns 21 to 28. So switch set point i sits beside source set point i; for
                // example, i = 0 uses row 32 and i = 2 uses row 84.
                for (int i = 0; i < testData.SwitchProcessData.Count; i++)
                {
                    int row = 32 + i * 26;
                    // Elements are used without a cast, so only a null element stops the method
                    // here, again returning the cells built so far.
                    ProSwitch_AnalogueIndicator_SetPointData pointdata = testData.SwitchProcessData[i];
                    if (pointdata == null) return listNPOIValue;
                    listNPOIValue.Add(new NPOIValue(sheetName, row, 21, pointdata.SetPoint));
                    for (int j = 0; j < pointdata.SetPointDataList.Count; j++)
                    {
                        ProSwitch_AnalogueIndicator_SingleCyclePointData singleSetPointData = pointdata.SetPointDataList[j] as ProSwitch_AnalogueIndicator_SingleCyclePointData;
                        if (singleSetPointData == null) return listNPOIValue;
                        int subRow = j; int subCol = 21;
                        if (singleSetPointData == null) return listNPOIValue;
                        // With subCol 21, the set point sits in column 21 and the cycle values
                        // fill columns 22 to 28. Each switch cycle j uses row + 3j.
                        listNPOIValue.Add(new NPOIValue(sheetName, row + 3 * subRow, subCol + 1, pointdata.UUTRefElectricValueStr));
                        listNPOIValue.Add(new NPOIValue(sheetName, row + 3 * subRow, subCol + 2, singleSetPointData.AscRefEMFValueStr));
                        listNPOIValue.Add(new NPOIValue(sheetName, row + 3 * subRow, subCol + 3, singleSetPointData.AscCJCValue));
                        listNPOIValue.Add(new NPOIValue(sheetName, row + 3 * subRow, subCol + 4, singleSetPointData.DescRefEMFValueStr));
                        listNPOIValue.Add(new NPOIValue(sheetName, row + 3 * subRow, subCol + 5, singleSetPointData.DescCJCValue));
                        listNPOIValue.Add(new NPOIValue(sheetName, row + 3 * subRow, subCol + 6, singleSetPointData.AscUUTValueStr));
                        listNPOIValue.Add(new NPOIValue(sheetName, row + 3 * subRow, subCol + 7, singleSetPointData.DescUUTValueStr));
                    }
                    // The maximum set-point and switch errors go to rows 12 and 13 of the block in
                    // column 2. For block row 32, that is rows 44 and 45.
                    listNPOIValue.Add(new NPOIValue(sheetName, row + 12, 2, pointdata.MaxSetPointErrorStr));
                    listNPOIValue.Add(new NPOIValue(sheetName, row + 13, 2, pointdata.MaxSwitchErrorStr));
                }
            }
            return listNPOIValue;
        }



        #endregion

        #region sheets - 有添加模板或删除的sheet，需要重载，控制显示

        /// <summary>
        /// 所有工作表
        /// </summary>
        public override List<string> AllSheetNames
        {
            // Adds the five resource keys declared above to whatever the base returns.
            get
            {
                List<string> allSheetNames = base.AllSheetNames;
                allSheetNames.AddRange(new List<string>
                {
                    SHEETNAME_SELVENO_DEVIATION_CERTIFICATE,
                    SHEETNAME_SELVENO_DEVIATION_NOTICE,
                    SHEETNAME_SELVENO_NOTICE_DIGITAL,
                    SHEETNAME_SELVENO_NOTICE_FULLRANGE,
                    SHEETNAME_SELVENO_NOTICE_DEVIATION,
                 
                });
                return allSheetNames;
            }
        }

        /// <summary>
        /// 获取 其它分页 (用户可以自选 资质章 签名图片 等工作表）
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public override List<string> GetRemainingTemplateSheetNames(CertificateExcelInfo info)
        {
            // Picks the extra sheet to keep. A deviation-simulation gauge gets the deviation
            // certificate or deviation notice for a certificate export, and the deviation record
            // sheet for a record export. Any other gauge gets the plain certificate or notice, or
            // the full-range record sheet. Other export types, a null info or record, or a
            // non-analogue UUTInfo fall back to the base result.
            if (info != null && info.Record != null)
            {
                Pro_AnalogIndicatorGaugeInfo uutInfo = info.Record.UUTInfo as Pro_AnalogIndicatorGaugeInfo;
                // Returns early so the status checks below only see analogue indicator records.
                if (uutInfo == null) return base.GetRemainingTemplateSheetNames(info);

                if (uutInfo.IsDeviationSimulationGauge)
                {
                    if (info.ExportType.ID == SheetType.Certificate.ID)
                    {
                        // Only a Pass status yields the certificate sheet; any other status, such
                        // as a fail, yields the notice sheet.
                        if(info.Record.CalibrationInfo.CalibrationResult.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID)
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_DEVIATION_CERTIFICATE);
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_DEVIATION_NOTICE);
                    }
                    else if (info.ExportType.ID == SheetType.Record.ID)
                    {
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE_DEVIATION);
                    }
                }
                else
                {
                    if (info.ExportType.ID == SheetType.Certificate.ID)
                    {
                        // Same pass/notice split as the deviation branch, but with the
                        // non-deviation sheet keys.
                        if (info.Record.CalibrationInfo.CalibrationResult.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID)
                            return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_CERTIFICATE);
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE);
                    }
                    else if (info.ExportType.ID == SheetType.Record.ID)
                    {
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE_FULLRANGE);
                    }
                }

            }
            return base.GetRemainingTemplateSheetNames(info);
        }

        /// <summary>
        /// 获取 要删除的分页 (完全动态的excel表）
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public override List<string> GetDeletingTemplateSheetNames(CertificateExcelInfo info)
        {

            // Adds nothing of its own: the sheets to delete are exactly those the base decides.
            return base.GetDeletingTemplateSheetNames(info);
        }

        #endregion
    }
}
