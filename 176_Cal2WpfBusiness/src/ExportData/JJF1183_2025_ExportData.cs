/*
 * Builds the cell values for a transmitter calibration spreadsheet export by extending the base
 * exporter. Each override first calls the base method and then appends NPOIValue entries, each
 * giving a sheet name, row, column and value. UUT details go to the info sheet. Readings and
 * results for each set point go to the test-data sheet, four columns per set point, and tolerances
 * and the overall result go to the test-item sheet. GetRemainingTemplateSheetNames chooses which
 * template sheets to keep from the export type, the pass status, the display-value setting and the
 * as-found/as-left mode.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.Common;
using Cal2.MetrologyBase;
using Cal2.SpreadSheet;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.Business.Helper;
using Microsoft.Win32;
using NPinyin;
using System.Collections.Generic;
using System.Windows;
using Selbera.Domain;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Adds transmitter-specific cells on top of what Pro_ExportDataBase produces, and chooses the
    /// template sheets for certificates and records.
    /// </summary>
    public class JJF1183_2025_ExportData : Pro_ExportDataBase
    {
        public static int OneCycleWidthInExcel = 13;

        public static int FirstDataRow = 6;

        public static string DataUnit = string.Empty;

        /// <summary>
        /// Adds nothing unless the record's UUTInfo is a Pro_TemperatureTransmitterGaugeInfo;
        /// otherwise the base list is returned unchanged.
        /// </summary>
        public override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> nPOIValues = base.GetInfo_UUTInfo_UUTIndexInfo();
            Pro_TemperatureTransmitterGaugeInfo temperatureGaugeInfoBase = base.CalRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo;
            if (temperatureGaugeInfoBase != null)
            {
                // Four entries go in column 3 on alternate rows 27, 29, 31 and 33. Each Name is
                // read without a null check, so every one of these sub-objects must be set.
                nPOIValues.Add(new NPOIValue(InfoSheetName, 27, 3, temperatureGaugeInfoBase.InputSignalType.Name));
                nPOIValues.Add(new NPOIValue(InfoSheetName, 29, 3, temperatureGaugeInfoBase.TransMittersType.Name));
                nPOIValues.Add(new NPOIValue(InfoSheetName, 31, 3, temperatureGaugeInfoBase.HARTProcessItem.Name));
                nPOIValues.Add(new NPOIValue(InfoSheetName, 33, 3, temperatureGaugeInfoBase.WireType.WireName));
            }
            return nPOIValues;
        }

        /// <summary>
        /// Appends the reading-error note at row 13, column 21 of the info sheet, but only when
        /// TestData is a Pro_Transmitter_TestData.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> nPOIValues = base.GetInfo_CalibrationResultInfo();

            Pro_Transmitter_TestData pro_GaugePressureSwitchTestData = TestData as Pro_Transmitter_TestData;
            if (pro_GaugePressureSwitchTestData != null)
            {
                nPOIValues.Add(new NPOIValue(InfoSheetName, 13, 21, pro_GaugePressureSwitchTestData.TestItemOfReadingErrorWithCode.Note));
            }

            return nPOIValues;
        }

        /// <summary>
        /// Writes the per-set-point block of the test-data sheet. Each set point owns a column
        /// computed as 2 + i*4, and its rows are fixed: readings, average, test results and
        /// uncertainty.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> nPOIValues = base.GetData_TestDataInfo(testDataBase, sheetName);

            Pro_Transmitter_TestData pro_Transmitter_TestData = testDataBase as Pro_Transmitter_TestData;
            if (pro_Transmitter_TestData != null)
            {

                Pro_TransmittersCalibrationProfile profile = (testDataBase.Profile as Pro_TransmittersCalibrationProfile);
                Pro_TemperatureTransmitterGaugeInfo temperatureGaugeInfoBase = base.CalRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo;
                if (temperatureGaugeInfoBase != null)
                {
                    _ = temperatureGaugeInfoBase.InputSignalUnit;
                    // An unknown input unit is not written, so that cell keeps whatever the
                    // template holds.
                    if (temperatureGaugeInfoBase.InputSignalUnit != Unit.unknown)
                    {
                        nPOIValues.Add(new NPOIValue(sheetName, 25, 3, temperatureGaugeInfoBase.InputSignalUnit.Display));
                    }
                    if (temperatureGaugeInfoBase.OutputSignalUnit != null)
                    {
                        nPOIValues.Add(new NPOIValue(sheetName, 25, 5, temperatureGaugeInfoBase.OutputSignalUnit.Name));
                    }
                }

                if (pro_Transmitter_TestData.SourceProcessData != null && pro_Transmitter_TestData.SourceProcessData.Count > 0)
                {
                    // The index i counts every entry in SourceProcessData, not only matching ones.
                    // For example, i = 0 gives column 2 and i = 2 gives column 10. An entry that
                    // is not a Pro_Transmitters_SetPointData leaves its column empty rather than
                    // shifting later set points left.
                    for (int i = 0; i < pro_Transmitter_TestData.SourceProcessData.Count; i++)
                    {
                        Pro_Transmitters_SetPointData setPointData = pro_Transmitter_TestData.SourceProcessData[i] as Pro_Transmitters_SetPointData;
                        if (setPointData != null)
                        {

                            //设定点
                            nPOIValues.Add(new NPOIValue(sheetName, 27, 2 + (i * 4), setPointData.SetPoint));
                            // Only the first cycle's readings are exported; if DataCycle1 is not a
                            // single-cycle transmitter point, the reading and average rows are
                            // skipped but the result rows below are still written.
                            Pro_Transmitters_SingleCyclePointData data = setPointData.DataCycle1 as Pro_Transmitters_SingleCyclePointData;
                            if (data != null)
                                {
                                    int k = 0;
                                    // Readings go down from row 33, one row each in ascending
                                    // collection order. The third reading, for example, lands on
                                    // row 35. The average is on row 53, which leaves rows 33 to 52
                                    // for up to 20 readings.
                                    foreach (var item in data.AscUUTCollectedDatas)
                                    {
                                        nPOIValues.Add(new NPOIValue(sheetName, 33+k, 2 + (i * 4), item.BindingString));
                                        k++;
                                    }
                                    nPOIValues.Add(new NPOIValue(sheetName, 53, 2 + (i * 4), setPointData.UUTAverageValueStr));
                                    // Display readings are written only when the profile checks
                                    // display values. They use rows 57 to 76, and their average is
                                    // on row 77, matching the layout of the output readings above.
                                    if (profile.IsCheckDisplayValue)
                                    {
                                        k = 0;
                                        foreach (var item in data.AscUUTDisplayCollectedDatas)
                                        {
                                            nPOIValues.Add(new NPOIValue(sheetName, 57 + k, 2 + (i * 4), item.BindingString));
                                            k++;
                                        }
                                        nPOIValues.Add(new NPOIValue(sheetName, 77, 2 + (i * 4), setPointData.UUTDisplayAverageValueStr));
                                    }
                                }
                            

                            //测试结果
                            nPOIValues.Add(new NPOIValue(sheetName, 79, 2 + (i * 4), setPointData.UUTRefMEFValueStr));
                            // Rows 79 to 83 are written for every matching set point, whatever the
                            // display setting.
                            nPOIValues.Add(new NPOIValue(sheetName, 80, 2 + (i * 4), setPointData.CorrectionValueString));
                            nPOIValues.Add(new NPOIValue(sheetName, 81, 2 + (i * 4), setPointData.CorrectedValueString));
                            nPOIValues.Add(new NPOIValue(sheetName, 82, 2 + (i * 4), setPointData.UUTValueErrorStr));
                            nPOIValues.Add(new NPOIValue(sheetName, 83, 2 + (i * 4), setPointData.Delta_tString));

                            // Rows 84 to 86 are left untouched when display values are not
                            // checked, so the sheet variant without display rows is expected to be
                            // chosen by GetRemainingTemplateSheetNames.
                            if (profile.IsCheckDisplayValue)
                            {
                                nPOIValues.Add(new NPOIValue(sheetName, 84, 2 + (i * 4), setPointData.DisplayCorrectionValueString));
                                nPOIValues.Add(new NPOIValue(sheetName, 85, 2 + (i * 4), setPointData.DisplayCorrectedValueString));
                                nPOIValues.Add(new NPOIValue(sheetName, 86, 2 + (i * 4), setPointData.UUTDisplayValueErrorStr));
                            }
                            // Uncertainty sits on row 87, after the optional display rows, so its
                            // position does not depend on the display setting.
                            nPOIValues.Add(new NPOIValue(sheetName, 87, 2 + (i * 4), setPointData.UncertaintyValueString));
                        }
                        
                    }
                }
            }


            return nPOIValues;
        }

        /// <summary>
        /// Summary cells go in column 2 on even rows 2 to 12. The overall result text and the fail
        /// explanation go in row 2, columns 5 and 6.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> nPOIValues = base.GetData_TestItemInfo(testDataBase, sheetName);
            Pro_Transmitter_TestData pro_Transmitter_TestData = testDataBase as Pro_Transmitter_TestData;
            if (pro_Transmitter_TestData != null)
            {
               
                nPOIValues.Add(new NPOIValue(sheetName, 2, 2, pro_Transmitter_TestData.ToleranceOfReadingStr));
                nPOIValues.Add(new NPOIValue(sheetName, 4, 2, pro_Transmitter_TestData.MaxReadingErrorStr));
                nPOIValues.Add(new NPOIValue(sheetName, 6, 2, pro_Transmitter_TestData.MaxReadingTErrorString));
                nPOIValues.Add(new NPOIValue(sheetName, 8, 2, pro_Transmitter_TestData.ToleranceOfDisplayReadingStr));
                nPOIValues.Add(new NPOIValue(sheetName, 10, 2, pro_Transmitter_TestData.MaxDisplayReadingErrorStr));
                // The compensation wire is written only when the profile is a
                // ProcessCalibrationProfile; otherwise row 12 stays as in the template.
                if (testDataBase.Profile != null && testDataBase.Profile as ProcessCalibrationProfile != null)
                {
                    nPOIValues.Add(new NPOIValue(sheetName, 12, 2, (testDataBase.Profile as ProcessCalibrationProfile).CompenstationWire));

                }
                // The result item is cast through object to TestResultItemBase so that
                // GetCalItemSettingTxt can turn it into display text.
                nPOIValues.Add(new NPOIValue(sheetName, 2, 5, base.GetCalItemSettingTxt((TestResultItemBase)(object)pro_Transmitter_TestData.TestResultWithCode)));
                nPOIValues.Add(new NPOIValue(sheetName, 2, 6, pro_Transmitter_TestData.NoPassContent));
            }
            return nPOIValues;
        }

        /// <summary>
        /// Returns the names of the template sheets to keep for certificate and record exports. Any
        /// other export type falls back to the base selection.
        /// </summary>
        public override List<string> GetRemainingTemplateSheetNames(CertificateExcelInfo info)
        {
            if (info.ExportType.ID == SheetType.Certificate.ID)
            {
                // A passing result keeps the certificate sheet; any other status keeps the notice
                // sheet instead.
                if (info.Record.CalibrationInfo.CalibrationResult.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID)
                {
                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_CERTIFICATE);
                }
                else
                {
                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE);
                }
            }
            else if (info.ExportType.ID == SheetType.Record.ID)
            {
                // For transmitter profiles the record sheet depends on two choices, display check
                // and as-found/as-left, which gives four possible sheets.
                if (info.Record.TestData.Profile is Pro_TransmittersCalibrationProfile)
                {
                    Pro_TransmittersCalibrationProfile profile= (info.Record.TestData.Profile as Pro_TransmittersCalibrationProfile);
                    if (profile.IsCheckDisplayValue)
                    {
                        if (info.Record.TestDataType == TestDataType.AsFoundAndAsLeft)
                        {
                            return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL_DISPLAY);
                        }
                        else
                            return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_DISPLAY);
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
                }
                else
                {
                    // Non-transmitter profiles never get the display variants; they choose only
                    // between the plain and the as-found/as-left record sheets.
                    if (info.Record.TestDataType == TestDataType.AsFoundAndAsLeft)
                    {
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL);
                    }
                    else
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD);
                }
            }
            else return base.GetRemainingTemplateSheetNames(info);
        }
    }
}
