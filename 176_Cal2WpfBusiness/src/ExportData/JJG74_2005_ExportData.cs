/*
 * Turns a measurement-recorder calibration record into cell writes for Excel certificate and
 * raw-record templates, each write being an NPOIValue of sheet name, row, column and value. Each
 * override starts from the base class's list or an empty one and appends cells at fixed template
 * positions. Record, test data, UUT info and profile are cast to the recorder-specific types, and
 * a failed cast means that section is skipped. GetRemainingTemplateSheetNames picks the one
 * template sheet to keep from the export type, the pass status, single or multiple channels, and
 * whether the record holds as-found and as-left data. AllSheetNames adds this class's sheet keys
 * to the base set.
 */
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.SpreadSheet.CertificateTemplate;
using System.Collections.Generic;

using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using System;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// JJG 74-2005 测量记录仪检定证书数据处理类 
    /// </summary>
    public class JJG74_2005_ExportData : Pro_ExportDataBase
    {
        //模板表名
        const string SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT";//二转点
        /// <summary>
        /// These constants are language-resource keys, not sheet titles;
        /// GetRemainingTemplateSheetNames turns a key into its sheet name with
        /// ConvertLanguageResourceToSheetName. In this class the two FOUNDCHANGEPOINT keys are
        /// referenced only from AllSheetNames.
        /// </summary>
        const string SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT_AFAL = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT_AFAL";//校前校后

        /// <summary>
        /// The multichannel raw-record sheet is returned when the profile reports IsMultichannel
        /// and the record is not as-found-and-as-left.
        /// </summary>
        const string SHEETNAME_SELVENO_NOTICE_INDICATOR_MULTICCHANNEL = "LANG_TEMPLATES_SHEETNAME_SELVENO_NOTICE_INDICATOR_MULTICCHANNEL";//多通道原始记录
        /// <summary>
        /// The as-found-and-as-left multichannel raw-record sheet is returned when IsMultichannel
        /// is set and TestDataType is AsFoundAndAsLeft.
        /// </summary>
        const string SHEETNAME_SELVENO_NOTICE_INDICATOR_MULTICCHANNEL_AFAL = "LANG_TEMPLATES_SHEETNAME_SELVENO_NOTICE_INDICATOR_MULTICCHANNEL_AFAL";//多通道校前校后原始记录

        //**********************************导出数据的获取

        //获取UUT的信息
        public override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            // Writes the recorder's attributes into column 3 of the info sheet at the odd rows 3
            // through 23. If the UUT info is not a Pro_MeasurementRecorderInfo, the list comes
            // back empty.
            var excelValuesBase = new List<NPOIValue>();
            var uutInfo = CalRecord.UUTInfo as Pro_MeasurementRecorderInfo;
            if (uutInfo != null)
            {
                // The service condition, signal type and error calculation type are written by a
                // member (Description, Name, LangRes), not as whole objects.
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 3, 3, uutInfo.ServiceCondition.Description));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 5, 3, uutInfo.FullScaleAccuracy));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 7, 3, uutInfo.Resolution));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 9, 3, uutInfo.InputSignalLRV));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 11, 3, uutInfo.InputSignalURV));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 13, 3, uutInfo.InputSignalUnit));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 15, 3, uutInfo.InputSignalString));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 17, 3, uutInfo.InputSignalType.Name));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 19, 3, uutInfo.BaseErrorCalType.LangRes));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 21, 3, uutInfo.FixedErrorValue));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 23, 3, uutInfo.InputSignalElectricUnit));
            }
            return excelValuesBase;
        }

        //获取检定结果信息
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // Column 20 of the info sheet gets the per-item settings and overall results, column
            // 21 the item notes, and column 23 the indicator and record sources and the measured
            // insulation values. Row 32 of column 19 gets the non-pass text.
            var excelValuesBase = new List<NPOIValue>();
            var testData_JJG74_2005 = TestData as Pro_JJG74_2005_TestData;
            var uutInfo = testData_JJG74_2005?.UUTInfo as Pro_MeasurementRecorderInfo;
            // The business type is written before the test-data check, so it appears even when
            // TestData is not a Pro_JJG74_2005_TestData.
            excelValuesBase.Add(new NPOIValue(InfoSheetName, 3, 20, Certificate.BusinessType.TypeName));
            if (testData_JJG74_2005 != null)
            {
                //每一项检定的项目
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 7, 20, GetCalItemSettingTxt(testData_JJG74_2005.TestItemOfAppearanceCheck)));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 8, 20, GetCalItemSettingTxt(testData_JJG74_2005.TestItemOfStepResponse)));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 9, 20, GetCalItemSettingTxt(testData_JJG74_2005.TestItemOfRecordingQuality)));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 10, 20, GetCalItemSettingTxt(testData_JJG74_2005.TestItemOfInsulationResistance)));
                // An unmeasured insulation resistance is held as NaN and written as an empty
                // string, so the cell is blank instead of showing NaN text.
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 11, 20, double.IsNaN(testData_JJG74_2005.TestItemOfInsulationResistance.Value) ? "" : testData_JJG74_2005.TestItemOfInsulationResistance.Value.ToString()));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 12, 20, GetCalItemSettingTxt(testData_JJG74_2005.TestItemOfInsulationStrength)));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 13, 20, GetCalItemSettingTxt(testData_JJG74_2005.TestItemOfReadingErrorWithCode)));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 14, 20, GetCalItemSettingTxt(testData_JJG74_2005.TestItemOfHysteresisErrorWithCode)));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 15, 20, GetCalItemSettingTxt(testData_JJG74_2005.TestItemOfRepeatability)));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 16, 20, GetCalItemSettingTxt(testData_JJG74_2005.TestItemOfSetPointWithCode)));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 17, 20, GetCalItemSettingTxt(testData_JJG74_2005.TestItemOfSwitchWithCode)));
                // Row 18 takes TestResult as it is, while row 19 formats TestResultWithCode
                // through GetCalItemSettingTxt.
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 18, 20, testData_JJG74_2005.TestResult));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 19, 20, GetCalItemSettingTxt(testData_JJG74_2005.TestResultWithCode)));
                // Rows 20 and 21 turn the reading and switch pass flags into the localized pass or
                // fail word.
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 20, 20, testData_JJG74_2005.IsReadingPass ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS")));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 21, 20, testData_JJG74_2005.IsSwitchPass ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS")));
                var profile = testData_JJG74_2005.Profile as Pro_MeasurementRecorderCalibrationProfile;
                if (profile != null)
                {
                    // Rows 25 to 28 get channel count, cycles, switch cycle and switch point
                    // count, and only when the profile is a
                    // Pro_MeasurementRecorderCalibrationProfile.
                    excelValuesBase.Add(new NPOIValue(InfoSheetName, 25, 20, profile.ChannelsCount));
                    excelValuesBase.Add(new NPOIValue(InfoSheetName, 26, 20, profile.Cycles));
                    excelValuesBase.Add(new NPOIValue(InfoSheetName, 27, 20, profile.SwitchCycle));
                    // The switch point count is written as 0 when switch checking is off or
                    // SwitchPoints is null. With IsCheckSwitchValue set and four switch points,
                    // row 28 gets 4.
                    if (profile.IsCheckSwitchValue && profile.SwitchPoints != null)
                        excelValuesBase.Add(new NPOIValue(InfoSheetName, 28, 20, profile.SwitchPoints.Count));
                    else
                        excelValuesBase.Add(new NPOIValue(InfoSheetName, 28, 20, 0));
                }

                // Notes go in column 21, on the same rows as the matching item settings in column
                // 20. Only the first five items have notes here.
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 7, 21, testData_JJG74_2005.TestItemOfAppearanceCheck.Note));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 8, 21, testData_JJG74_2005.TestItemOfStepResponse.Note));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 9, 21, testData_JJG74_2005.TestItemOfRecordingQuality.Note));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 10, 21, testData_JJG74_2005.TestItemOfInsulationResistance.Note));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 12, 21, testData_JJG74_2005.TestItemOfInsulationStrength.Note));

                if (uutInfo != null)
                {
                    // IsSimulateIndicator chooses which of the two reading-value labels describes
                    // the indicator source in row 3. Row 4 does the same for the record source
                    // with IsSimulateRecord.
                    var indicatorType =
                        uutInfo.IsSimulateIndicator
                            ? LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRONEW_REFREADINGVALUE")
                            : LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRONEW_DUTREADINGVALUE");
                    excelValuesBase.Add(new NPOIValue(InfoSheetName, 3, 23, indicatorType));

                    var recordType =
                        uutInfo.IsSimulateRecord
                            ? LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRONEW_REFREADINGVALUE")
                            : LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRONEW_DUTREADINGVALUE");
                    excelValuesBase.Add(new NPOIValue(InfoSheetName, 4, 23, recordType));
                }
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 6, 23, testData_JJG74_2005.ToleranceOfStepResponse));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 7, 23, testData_JJG74_2005.StepResponse));
                // Row 10 of column 23 repeats the insulation resistance already written to row 11
                // of column 20, also blank when NaN.
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 10, 23, double.IsNaN(testData_JJG74_2005.TestItemOfInsulationResistance.Value) ? "" : testData_JJG74_2005.TestItemOfInsulationResistance.Value.ToString()));
                // The five terminal-pair resistances fill rows 11 to 15 of column 23, and each is
                // blank when it is NaN.
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 11, 23, double.IsNaN(testData_JJG74_2005.InsulationResistance_Input_Power) ? "" : testData_JJG74_2005.InsulationResistance_Input_Power.ToString()));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 12, 23, double.IsNaN(testData_JJG74_2005.InsulationResistance_Power_Shell) ? "" : testData_JJG74_2005.InsulationResistance_Power_Shell.ToString()));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 13, 23, double.IsNaN(testData_JJG74_2005.InsulationResistance_Output_Shell) ? "" : testData_JJG74_2005.InsulationResistance_Output_Shell.ToString()));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 14, 23, double.IsNaN(testData_JJG74_2005.InsulationResistance_Output_Power) ? "" : testData_JJG74_2005.InsulationResistance_Output_Power.ToString()));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 15, 23, double.IsNaN(testData_JJG74_2005.InsulationResistance_Output_Input) ? "" : testData_JJG74_2005.InsulationResistance_Output_Input.ToString()));
                // The two localized status words are looked up once and reused for the six
                // insulation-strength results in rows 18 to 23. Each result's Value picks pass or
                // fail.
                var pass = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                var unpass = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS");
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 18, 23, testData_JJG74_2005.InsulationStrength_Input_Shell.Value ? pass : unpass));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 19, 23, testData_JJG74_2005.InsulationStrength_Input_Power.Value ? pass : unpass));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 20, 23, testData_JJG74_2005.InsulationStrength_Power_Shell.Value ? pass : unpass));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 21, 23, testData_JJG74_2005.InsulationStrength_Output_Shell.Value ? pass : unpass));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 22, 23, testData_JJG74_2005.InsulationStrength_Output_Power.Value ? pass : unpass));
                excelValuesBase.Add(new NPOIValue(InfoSheetName, 23, 23, testData_JJG74_2005.InsulationStrength_Output_Input.Value ? pass : unpass));
            }
            // This is written outside the test-data check, so it is present for any test data
            // type.
            excelValuesBase.Add(new NPOIValue(InfoSheetName, 32, 19, CalRecord.CalibrationInfo.GetExpotNoPassContent()));
            return excelValuesBase;
        }

        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            // Adds recorder cells to the base test-item cells. Column 2 gets units and tolerance
            // and maximum-error strings in rows 2 to 19, column 5 gets item settings and pass
            // words in rows 2 to 15, and column 6 row 2 gets the non-pass text.
            var excelValues = base.GetData_TestItemInfo(testDataBase, sheetName);
            var testData_Pro_JJG74_2005 = testDataBase as Pro_JJG74_2005_TestData;
            if (testData_Pro_JJG74_2005 != null)
            {
                var recorderInfo = testData_Pro_JJG74_2005.UUTInfo as Pro_MeasurementRecorderInfo;
                excelValues.Add(new NPOIValue(sheetName, 2, 2, testData_Pro_JJG74_2005.ToleranceOfReadingStr));
                excelValues.Add(new NPOIValue(sheetName, 3, 2, testData_Pro_JJG74_2005.MaxReadingErrorStr));
                // Indicator hysteresis rows 4 and 5 are written only when the indicator is
                // simulated. Otherwise those cells keep whatever the template holds.
                if (recorderInfo.IsSimulateIndicator)
                {
                    excelValues.Add(new NPOIValue(sheetName, 4, 2, testData_Pro_JJG74_2005.ToleranceOfHysteresisStr));
                    excelValues.Add(new NPOIValue(sheetName, 5, 2, testData_Pro_JJG74_2005.MaxHysteresisErrorStr));
                }

                excelValues.Add(new NPOIValue(sheetName, 6, 2, testData_Pro_JJG74_2005.ToleranceOfRepeatabilityStr));
                excelValues.Add(new NPOIValue(sheetName, 7, 2, testData_Pro_JJG74_2005.MaxRepeatabilityErrorStr));

                excelValues.Add(new NPOIValue(sheetName, 8, 2, testData_Pro_JJG74_2005.ToleranceOfSetPointStr));
                excelValues.Add(new NPOIValue(sheetName, 9, 2, testData_Pro_JJG74_2005.MaxSetPointErrorStr));
                excelValues.Add(new NPOIValue(sheetName, 10, 2, testData_Pro_JJG74_2005.ToleranceOfSwitchStr));
                excelValues.Add(new NPOIValue(sheetName, 11, 2, testData_Pro_JJG74_2005.MaxSwitchErrorStr));

                excelValues.Add(new NPOIValue(sheetName, 12, 2, double.IsNaN(testData_Pro_JJG74_2005.TestItemOfInsulationResistance.Value) ? "" : testData_Pro_JJG74_2005.TestItemOfInsulationResistance.Value.ToString()));

                // Row 13 takes the Display form of the input signal unit, while row 18 takes the
                // indication data unit as it stands.
                excelValues.Add(new NPOIValue(sheetName, 13, 2, recorderInfo.InputSignalUnit.Display));
                excelValues.Add(new NPOIValue(sheetName, 14, 2, testData_Pro_JJG74_2005.ToleranceOfRecordReadingStr));
                excelValues.Add(new NPOIValue(sheetName, 15, 2, testData_Pro_JJG74_2005.MaxRecordReadingErrorStr));
                excelValues.Add(new NPOIValue(sheetName, 18, 2, recorderInfo.IndicationDataUnit));
                // Record hysteresis in rows 16 and 17 and the record data unit in row 19 are
                // written only when the record is simulated. Row 18's indication unit is written
                // in every case.
                if (recorderInfo.IsSimulateRecord)
                {
                    excelValues.Add(new NPOIValue(sheetName, 16, 2, testData_Pro_JJG74_2005.ToleranceOfRecordHysteresisStr));
                    excelValues.Add(new NPOIValue(sheetName, 17, 2, testData_Pro_JJG74_2005.MaxRecordHysteresisErrorStr));
                    excelValues.Add(new NPOIValue(sheetName, 19, 2, recorderInfo.RecordDataUnit));
                }
                excelValues.Add(new NPOIValue(sheetName, 2, 5, GetCalItemSettingTxt(testData_Pro_JJG74_2005.TestItemOfAppearanceCheck)));
                excelValues.Add(new NPOIValue(sheetName, 3, 5, GetCalItemSettingTxt(testData_Pro_JJG74_2005.TestItemOfStepResponse)));
                excelValues.Add(new NPOIValue(sheetName, 4, 5, GetCalItemSettingTxt(testData_Pro_JJG74_2005.TestItemOfRecordingQuality)));
                excelValues.Add(new NPOIValue(sheetName, 5, 5, GetCalItemSettingTxt(testData_Pro_JJG74_2005.TestItemOfInsulationResistance)));
                excelValues.Add(new NPOIValue(sheetName, 6, 5, GetCalItemSettingTxt(testData_Pro_JJG74_2005.TestItemOfInsulationStrength)));
                excelValues.Add(new NPOIValue(sheetName, 7, 5, GetCalItemSettingTxt(testData_Pro_JJG74_2005.TestItemOfReadingErrorWithCode)));
                excelValues.Add(new NPOIValue(sheetName, 8, 5, GetCalItemSettingTxt(testData_Pro_JJG74_2005.TestItemOfHysteresisErrorWithCode)));
                excelValues.Add(new NPOIValue(sheetName, 9, 5, GetCalItemSettingTxt(testData_Pro_JJG74_2005.TestItemOfRepeatability)));
                excelValues.Add(new NPOIValue(sheetName, 10, 5, GetCalItemSettingTxt(testData_Pro_JJG74_2005.TestItemOfSetPointWithCode)));
                excelValues.Add(new NPOIValue(sheetName, 11, 5, GetCalItemSettingTxt(testData_Pro_JJG74_2005.TestItemOfSwitchWithCode)));
                excelValues.Add(new NPOIValue(sheetName, 12, 5, GetCalItemSettingTxt(testData_Pro_JJG74_2005.TestResultWithCode)));
                // On this sheet row 13 holds the switch pass word and row 14 the reading pass
                // word. The info sheet has them the other way round, reading in row 20 and switch
                // in row 21.
                excelValues.Add(new NPOIValue(sheetName, 13, 5, testData_Pro_JJG74_2005.IsSwitchPass ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS")));
                excelValues.Add(new NPOIValue(sheetName, 14, 5, testData_Pro_JJG74_2005.IsReadingPass ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS")));
                excelValues.Add(new NPOIValue(sheetName, 15, 5, GetCalItemSettingTxt(testData_Pro_JJG74_2005.TestItemOfRecordErrorWithCode)));


                // The non-pass explanation goes to row 2, column 6.
                excelValues.Add(new NPOIValue(sheetName, 2, 6, testData_Pro_JJG74_2005.NoPassContent));
            }
            return excelValues;
        }

        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            // Adds three blocks to the base test-data cells. The switch/set-point table starts at
            // row 39 when switch checking is on, a per-channel summary fills rows 68 to 77, and
            // each set point gets a 20-row block from row 98.
            var excelValues = base.GetData_TestDataInfo(testDataBase, sheetName);
            var testData_Pro_JJG74_2005 = testDataBase as Pro_JJG74_2005_TestData;
            if (testData_Pro_JJG74_2005 != null)
            {
                var profile = testData_Pro_JJG74_2005.Profile as Pro_MeasurementRecorderCalibrationProfile;
                var recorderInfo = testData_Pro_JJG74_2005.UUTInfo as Pro_MeasurementRecorderInfo;
                // The whole switch table, with its header cells in rows 34 and 35, is skipped when
                // the profile is missing or switch checking is off.
                if (profile != null && profile.IsCheckSwitchValue)
                {
                    excelValues.Add(new NPOIValue(sheetName, 34, 2, testData_Pro_JJG74_2005.MaxSetPointErrorStr));
                    excelValues.Add(new NPOIValue(sheetName, 34, 5, testData_Pro_JJG74_2005.MaxSwitchErrorStr));

                    // Row 35 takes the process unit in column 2 and the electrical unit in column
                    // 5, beside the maximum set-point and switch errors in row 34.
                    excelValues.Add(new NPOIValue(sheetName, 35, 2, recorderInfo.InputSignalUnit.Display));
                    excelValues.Add(new NPOIValue(sheetName, 35, 5, recorderInfo.InputSignalElectricUnit));

                    if (testData_Pro_JJG74_2005.SwitchProcessData != null && testData_Pro_JJG74_2005.SwitchProcessData.Count > 0)
                    {
                        for (int i = 0; i < testData_Pro_JJG74_2005.SwitchProcessData.Count; i++)
                        {
                            // Each switch point takes one row from 39 down. The third entry (i =
                            // 2) lands on row 41.
                            var row = 39 + i;
                            var setpointData = testData_Pro_JJG74_2005.SwitchProcessData[i];
                            excelValues.Add(new NPOIValue(sheetName, row, 0, setpointData.CalibrationPoint.SequenceNumber));
                            excelValues.Add(new NPOIValue(sheetName, row, 1, setpointData.BindingSetPoint));
                            excelValues.Add(new NPOIValue(sheetName, row, 2, setpointData.UUTRefElectricValueStr));
                            if (setpointData.SetPointDataList != null && setpointData.SetPointDataList.Count > 0)
                            {
                                for (int j = 0; j < setpointData.SetPointDataList.Count; j++)
                                {
                                    // Each cycle takes nine columns from column 3: ascending
                                    // actual, CJC and UUT values, the same three descending, then
                                    // the average, switch error and set-point error. Cycle 0 fills
                                    // columns 3 to 11 and cycle 2 fills columns 21 to 29, next to
                                    // the fixed columns 30 to 32.
                                    var col = 3 + j * 9;
                                    var cycleData = setpointData.SetPointDataList[j];
                                    excelValues.Add(new NPOIValue(sheetName, row, col, cycleData.AscUUTActualValueStr));
                                    // CJC values are rounded with Math.Round to
                                    // ReferenceDecimalDigits, which uses the default
                                    // round-half-to-even rule. The other cells are written as
                                    // preformatted strings.
                                    excelValues.Add(new NPOIValue(sheetName, row, col + 1, Math.Round(cycleData.AscCJCValue, testData_Pro_JJG74_2005.ReferenceDecimalDigits)));
                                    excelValues.Add(new NPOIValue(sheetName, row, col + 2, cycleData.AscUUTValueStr));
                                    excelValues.Add(new NPOIValue(sheetName, row, col + 3, cycleData.DescUUTActualValueStr));
                                    excelValues.Add(new NPOIValue(sheetName, row, col + 4, Math.Round(cycleData.DescCJCValue, testData_Pro_JJG74_2005.ReferenceDecimalDigits)));
                                    excelValues.Add(new NPOIValue(sheetName, row, col + 5, cycleData.DescUUTValueStr));
                                    excelValues.Add(new NPOIValue(sheetName, row, col + 6, cycleData.UUTAverageValueStr));
                                    excelValues.Add(new NPOIValue(sheetName, row, col + 7, cycleData.SwitchErrorStr));
                                    excelValues.Add(new NPOIValue(sheetName, row, col + 8, cycleData.SetPointErrorStr));
                                }
                            }
                            excelValues.Add(new NPOIValue(sheetName, row, 30, setpointData.MaxSetPointErrorStr));
                            excelValues.Add(new NPOIValue(sheetName, row, 31, setpointData.MaxSwitchErrorStr));

                            // A switch point whose Passed is null is reported as not passed, the
                            // same as an explicit false.
                            excelValues.Add(new NPOIValue(sheetName, row, 32, setpointData.Passed == null || setpointData.Passed.Value == false ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS")));
                        }
                    }
                }

                // Each channel gets three columns from column 3, so channel index 1 writes at
                // column 6. The set-point blocks below use the same columns for that channel.
                for (int chIndex = 0; chIndex < profile.ChannelsCount; chIndex++)
                {
                    //测点表格从69开始
                    var row = 69;
                    var col = 3 + chIndex * 3;

                    //取出该通道的所有测点示值数据
                    var datas = from t in testData_Pro_JJG74_2005.SetPointDatas
                                select t.ChannelDataList[chIndex];
                    //数据统计
                    var maxReadingError = double.NaN;
                    // The statistics start as NaN so the IsNaN checks let the first channel value
                    // replace them. If there are no set points they stay NaN and pass stays true.
                    var maxUUTHysteresisError = double.NaN;
                    var maxRepeatability = double.NaN;
                    bool pass = true;
                    foreach (Pro_MeasurementRecorder_ChannelData data in datas)
                    {
                        // The reading error keeps the signed value with the largest magnitude. For
                        // errors 0.2, -0.5 and 0.3 the result is -0.5, while hysteresis is
                        // compared by signed value.
                        if (Math.Abs(data.ReadingError) > Math.Abs(maxReadingError) || double.IsNaN(maxReadingError))
                            maxReadingError = data.ReadingError;
                        if (data.UUTHysteresisError > maxUUTHysteresisError || double.IsNaN(maxUUTHysteresisError))
                            maxUUTHysteresisError = data.UUTHysteresisError;
                        // Repeatability takes the larger of the ascending and descending errors at
                        // each point, then the largest of those over all points.
                        if (Math.Max(data.AscRepeatabilityError, data.DescRepeatabilityError) > maxRepeatability || double.IsNaN(maxRepeatability))
                            maxRepeatability = (Math.Max(data.AscRepeatabilityError, data.DescRepeatabilityError));
                        // Only an explicit false fails the channel. A null Passed leaves it
                        // passing.
                        if (data.Passed.HasValue && data.Passed.Value == false)
                            pass = false;
                    }
                    //导出
                    var units = recorderInfo.ScaleType == ProcessScaleType.LinearScale ? recorderInfo.InputSignalUnit.ToString() : recorderInfo.InputSignalElectricUnit;
                    excelValues.Add(new NPOIValue(sheetName, row - 1, col, units));
                    // Rows 69 to 77 hold the 1-based channel number, channel name, the three
                    // rounded maxima, the correction, the pass word and the indication and record
                    // units.
                    excelValues.Add(new NPOIValue(sheetName, row, col, (chIndex + 1)));
                    excelValues.Add(new NPOIValue(sheetName, row + 1, col, testData_Pro_JJG74_2005.ChannelNames[chIndex]));
                    excelValues.Add(new NPOIValue(sheetName, row + 2, col, DecimalDigitsRound.Round(maxReadingError, testData_Pro_JJG74_2005.UUTDecimalDigits)));
                    excelValues.Add(new NPOIValue(sheetName, row + 3, col, DecimalDigitsRound.Round(maxUUTHysteresisError, testData_Pro_JJG74_2005.UUTDecimalDigits)));
                    excelValues.Add(new NPOIValue(sheetName, row + 4, col, DecimalDigitsRound.Round(maxRepeatability, testData_Pro_JJG74_2005.UUTDecimalDigits)));
                    // Corrections are read from the profile by channel index, so
                    // ChannelCorrections is indexed in step with ChannelNames and ChannelDataList.
                    excelValues.Add(new NPOIValue(sheetName, row + 5, col, profile.ChannelCorrections[chIndex].CorrectionValue));
                    excelValues.Add(new NPOIValue(sheetName, row + 6, col, pass ? LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS") : LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS")));
                    excelValues.Add(new NPOIValue(sheetName, row + 7, col, recorderInfo.IndicationDataUnit));
                    excelValues.Add(new NPOIValue(sheetName, row + 8, col, recorderInfo.RecordDataUnit));
                }
                for (int presIndex = 0; presIndex < testData_Pro_JJG74_2005.SetPointDatas.Count; presIndex++)
                {
                    // Each set point takes a 20-row block from row 98, so the second set point
                    // (index 1) starts at row 118. The block starts with the set point, indicator
                    // cycle rows from row + 0, statistics from row + 3 and recorded-value cycles
                    // from row + 9.
                    var row = 98 + presIndex * 20;
                    var setpointData = testData_Pro_JJG74_2005.SetPointDatas[presIndex] as Pro_MeasurementRecorder_SetPointData;
                    // If a set point, channel or cycle fails its cast, the method returns at once
                    // with the cells collected so far. Later set points are then left unwritten.
                    if (setpointData == null)
                        return excelValues;

                    excelValues.Add(new NPOIValue(sheetName, row, 0, setpointData.SetPoint));
                    for (int chIndex = 0; chIndex < setpointData.ChannelDataList.Count(); chIndex++)
                    {
                        var channelData = setpointData.ChannelDataList[chIndex] as Pro_MeasurementRecorder_ChannelData;
                        if (channelData == null)
                            return excelValues;

                        var col = 3 + chIndex * 3;

                        //循环进行单次循环数据的输出
                        for (int cycleIndex = 0; cycleIndex < testData_Pro_JJG74_2005.Profile.Cycles; cycleIndex++)
                        {
                            // Cycle data is indexed from 0 to the profile's Cycles count, so each
                            // channel's SetPointDataList holds at least that many entries.
                            var cycleData = channelData.SetPointDataList[cycleIndex] as Pro_MeasurementRecorder_SingleCyclePointData;
                            if (cycleData == null)
                                return excelValues;

                            // The reference EMF comes from converting the set point with
                            // TemperatureToEMF, rounded to the reference digits. Only channel 0
                            // writes it to column 2, on both the indicator row and the matching
                            // record row nine lines lower.
                            var emf = DecimalDigitsRound.Round(recorderInfo.TemperatureToEMF(setpointData.SetPoint), recorderInfo.ReferenceDecimalDigits);
                            if (chIndex == 0)
                            {
                                excelValues.Add(new NPOIValue(sheetName, row + cycleIndex, 2, emf));
                                excelValues.Add(new NPOIValue(sheetName, row + 9 + cycleIndex, 2, emf));
                            }
                            excelValues.Add(new NPOIValue(sheetName, row + cycleIndex, col, cycleData.UUTAverageValueString));
                            // The first set point has no ascending approach and the last has no
                            // descending one, so those cells get "---". With five set points,
                            // index 0 gets "---" for ascending and index 4 for descending.
                            if (presIndex == 0)
                                excelValues.Add(new NPOIValue(sheetName, row + cycleIndex, col + 1, "---"));
                            else
                                excelValues.Add(new NPOIValue(sheetName, row + cycleIndex, col + 1, cycleData.AscUUTValueStr));

                            if (presIndex == testData_Pro_JJG74_2005.SetPointDatas.Count - 1)
                                excelValues.Add(new NPOIValue(sheetName, row + cycleIndex, col + 2, "---"));
                            else
                                excelValues.Add(new NPOIValue(sheetName, row + cycleIndex, col + 2, cycleData.DescUUTValueStr));

                            // Recorded values follow the same rule nine rows lower, with "---" for
                            // the ascending side of the first set point and the descending side of
                            // the last.
                            if (presIndex == 0)
                                excelValues.Add(new NPOIValue(sheetName, row + 9 + cycleIndex, col + 1, "---"));
                            else
                                excelValues.Add(new NPOIValue(sheetName, row + 9 + cycleIndex, col + 1, cycleData.AscRecordedValueStr));

                            if (presIndex == testData_Pro_JJG74_2005.SetPointDatas.Count - 1)
                                excelValues.Add(new NPOIValue(sheetName, row + 9 + cycleIndex, col + 2, "---"));
                            else
                                excelValues.Add(new NPOIValue(sheetName, row + 9 + cycleIndex, col + 2, cycleData.DescRecordedValueStr));
                        }
                        // Column 2 rows row + 3 to row + 5 are written once per set point, from
                        // channel 0: the reference value, a zero correction, and the reference
                        // value again as the real value.
                        if (chIndex == 0)
                        {
                            excelValues.Add(new NPOIValue(sheetName, row + 3, 2, channelData.UUTRefValueStr));
                            excelValues.Add(new NPOIValue(sheetName, row + 4, 2, 0));
                            excelValues.Add(new NPOIValue(sheetName, row + 5, 2, channelData.UUTRefValueStr));
                        }
                        // Per channel, rows row + 3 to row + 6 get the mean UUT value, the
                        // correction, the corrected real value and the reading error.
                        excelValues.Add(new NPOIValue(sheetName, row + 3, col, channelData.UUTAverageValueStr));
                        excelValues.Add(new NPOIValue(sheetName, row + 4, col, channelData.CorrectionValueString));
                        excelValues.Add(new NPOIValue(sheetName, row + 5, col, channelData.UUTRealValueString));
                        excelValues.Add(new NPOIValue(sheetName, row + 6, col, channelData.ReadingErrorString));
                        if (recorderInfo.IsSimulateIndicator)
                            excelValues.Add(new NPOIValue(sheetName, row + 7, col, channelData.UUTHysteresisErrorStr));
                        // Only the larger repeatability error is shown. On a tie the descending
                        // value is used.
                        if (channelData.AscRepeatabilityError > channelData.DescRepeatabilityError)
                            excelValues.Add(new NPOIValue(sheetName, row + 8, col, channelData.AscRepeatabilityErrorString));
                        else
                            excelValues.Add(new NPOIValue(sheetName, row + 8, col, channelData.DescRepeatabilityErrorString));
                        // Rows row + 12 to row + 14 hold the ascending, descending and overall
                        // maximum record errors. Record hysteresis in row + 15 is written only for
                        // a simulated record.
                        excelValues.Add(new NPOIValue(sheetName, row + 12, col, channelData.AscMaxRecordErrorStr));
                        excelValues.Add(new NPOIValue(sheetName, row + 13, col, channelData.DescMaxRecordErrorStr));
                        excelValues.Add(new NPOIValue(sheetName, row + 14, col, channelData.MaxRecrodErrorStr));
                        if (recorderInfo.IsSimulateRecord)
                            excelValues.Add(new NPOIValue(sheetName, row + 15, col, channelData.RecordHysteresisStr));
                    }
                }
            }
            // The list is returned with the cells from all three blocks, or all set points if none
            // of the early returns fired.
            return excelValues;
        }

        //**********************************生成报告的处理
        /// <summary>
        /// 获取excel导出时所需的模板表名
        /// </summary>
        public override List<string> AllSheetNames
        {
            get
            {
                // The base sheet list is extended with the four recorder sheet keys, in
                // declaration order.
                List<string> result = base.AllSheetNames;
                result.AddRange(new List<string>()
                {
                    SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT,

                    SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT_AFAL,

                    SHEETNAME_SELVENO_NOTICE_INDICATOR_MULTICCHANNEL,

                    SHEETNAME_SELVENO_NOTICE_INDICATOR_MULTICCHANNEL_AFAL
                });
                return result;
            }
        }
        /// <summary>
        /// Returns one converted template sheet name. The list is empty when info or its record is
        /// null.
        /// </summary>
        public override List<string> GetRemainingTemplateSheetNames(CertificateExcelInfo info)
        {
            // A certificate export keeps the certificate sheet when the calibration result status
            // is Pass, and the notice sheet for any other status.
            if (info != null && info.Record != null)
            {
                //如果是导出证书
                if (info.ExportType.ID == SheetType.Certificate.ID)
                {
                    //如果合格
                    if (info.Record.CalibrationInfo.CalibrationResult.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID)
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_CERTIFICATE);
                    else
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE);
                }
                //导出原始记录本
                else
                {
                    // A raw-record export chooses by channel count and then by data type. For a
                    // multichannel profile and AsFoundAndAsLeft data, the multichannel
                    // as-found/as-left sheet is kept.
                    var profile = (info.Record.TestData.Profile as Pro_MeasurementRecorderCalibrationProfile);
                    if (profile.IsMultichannel)//多通道
                    {
                        if (info.Record.TestDataType == TestDataType.AsFoundAndAsLeft)
                        {
                            return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE_INDICATOR_MULTICCHANNEL_AFAL);
                        }
                        else
                            return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE_INDICATOR_MULTICCHANNEL);
                    }

                    else//单通道
                    {
                        // A single-channel profile keeps the as-found/as-left record sheet only
                        // for AsFoundAndAsLeft data, and the plain record sheet for every other
                        // TestDataType.
                        if (info.Record.TestDataType == TestDataType.AsFoundAndAsLeft)
                        {
                            return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL);
                        }
                        else return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD);
                    }

                }
            }
            // Reached only when info or its record is null, so no template sheet is kept.
            return new List<string>();
        }
    }
}
