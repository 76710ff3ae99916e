/*
 * Builds the cell writes for temperature transmitter calibration workbooks on top of
 * Pro_ExportDataBase. Each override first takes the base class list, then appends
 * transmitter-specific cells for the info sheet, the per-set-point data grid and the test item
 * summary. When the UUT info or test data is not of the transmitter types, the base list comes
 * back unchanged. GetRemainingTemplateSheetNames decides which template sheets remain. It goes by
 * export type, overall result, whether display values are checked, and whether the record holds
 * both as-found and as-left data.
 */
using System.Collections.Generic;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Business.Helper;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel;
using Cal2.DataAccess;
using Cal2.Metro;
using Cal2.DomainModel.Calibration;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.MetrologyBase;
using System.ServiceModel;
using Cal2.ServiceRef;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.UserPlugin;

namespace Cal2.Wpf.Business.ExportData
{
    public class Pro_Transmitters_ExportData : Pro_ExportDataBase
    {
        public static int OneCycleWidthInExcel = 13;
        public static int FirstDataRow = 6;
        public static string DataUnit = string.Empty;

        /// <summary>
        /// Adds the input signal type, transmitter type, HART process item and wire type names to
        /// the info sheet. They go at every second position from 27 to 33, with the second number
        /// fixed at 3. This happens only when the UUT info is temperature transmitter info.
        /// </summary>
        public override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> retList = base.GetInfo_UUTInfo_UUTIndexInfo();

            Pro_TemperatureTransmitterGaugeInfo tempUUTInfo = CalRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo;
            if (tempUUTInfo != null)
            {
                retList.Add(new NPOIValue(InfoSheetName, 27, 3, tempUUTInfo.InputSignalType.Name));
                retList.Add(new NPOIValue(InfoSheetName, 29, 3, tempUUTInfo.TransMittersType.Name));
                retList.Add(new NPOIValue(InfoSheetName, 31, 3, tempUUTInfo.HARTProcessItem.Name));
                retList.Add(new NPOIValue(InfoSheetName, 33, 3, tempUUTInfo.WireType.WireName));

            }

            return retList;
        }

        /// <summary>
        /// Adds the setting text of four test items at 7, 9, 11 and 13 with second number 20, and
        /// each item's note beside it with second number 21. The item order here is appearance,
        /// insulation resistance, insulation strength, reading error, which differs from the order
        /// in GetData_TestItemInfo.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> retList = base.GetInfo_CalibrationResultInfo();

            Pro_Transmitter_TestData tempTestData = TestData as Pro_Transmitter_TestData;
            if (tempTestData != null)
            {
                retList.Add(new NPOIValue(InfoSheetName, 7, 20, GetCalItemSettingTxt(tempTestData.TestItemOfAppearanceCheckWithCode)));
                retList.Add(new NPOIValue(InfoSheetName, 9, 20, GetCalItemSettingTxt(tempTestData.TestItemOfInsulationResistanceWithCode)));
                retList.Add(new NPOIValue(InfoSheetName, 11, 20, GetCalItemSettingTxt(tempTestData.TestItemOfInsulationStrengthWithCode)));
                retList.Add(new NPOIValue(InfoSheetName, 13, 20, GetCalItemSettingTxt(tempTestData.TestItemOfReadingErrorWithCode)));

                retList.Add(new NPOIValue(InfoSheetName, 7, 21, tempTestData.TestItemOfAppearanceCheckWithCode.Note));
                retList.Add(new NPOIValue(InfoSheetName, 9, 21, tempTestData.TestItemOfInsulationResistanceWithCode.Note));
                retList.Add(new NPOIValue(InfoSheetName, 11, 21, tempTestData.TestItemOfInsulationStrengthWithCode.Note));
                retList.Add(new NPOIValue(InfoSheetName, 13, 21, tempTestData.TestItemOfReadingErrorWithCode.Note));
            }
            return retList;
        }

        /// <summary>
        /// Writes one group of cells per set point. The first number picks the field and 4 +
        /// targetRowOffset picks the set point, so the third set point uses 6. Fixed fields sit at
        /// 21 to 23, 30 to 33, 40 and 41, and the cycle values fill the pairs between them.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> retList = base.GetData_TestDataInfo(testDataBase, sheetName);

            Pro_Transmitter_TestData tempCalibrationData = testDataBase as Pro_Transmitter_TestData;
            if (tempCalibrationData != null)
            {
                // The profile is cast once and reused in the cycle loop to decide whether display
                // readings are exported; any non-transmitter profile becomes null.
                Pro_TransmittersCalibrationProfile profile = tempCalibrationData.Profile as Pro_TransmittersCalibrationProfile;
                if (tempCalibrationData.SourceProcessData != null && tempCalibrationData.SourceProcessData.Count > 0)
                {
                    // Advances once per set point, in step with i, and sets the second number of
                    // every cell for that set point.
                    int targetRowOffset = 0;

                    for (int i = 0; i < tempCalibrationData.SourceProcessData.Count; i++)
                    {
                        var tempData = tempCalibrationData.SourceProcessData[i] as Pro_Transmitters_SetPointData;

                        // The sequence number written is 1-based, i + 1.
                        retList.Add(new NPOIValue(sheetName, 21, 4 + targetRowOffset, i + 1));

                        retList.Add(new NPOIValue(sheetName, 22, 4 + targetRowOffset, tempData.BindingSetPoint));
                        retList.Add(new NPOIValue(sheetName, 23, 4 + targetRowOffset, tempData.UUTRefMEFValueStr));
                        retList.Add(new NPOIValue(sheetName, 33, 4 + targetRowOffset, tempData.UUTRefTempValueStr));
                        retList.Add(new NPOIValue(sheetName, 30, 4 + targetRowOffset, tempData.UUTAverageValueStr));
                        retList.Add(new NPOIValue(sheetName, 40, 4 + targetRowOffset, tempData.UUTDisplayAverageValueStr));
                        retList.Add(new NPOIValue(sheetName, 31, 4 + targetRowOffset, tempData.DeviationStr));
                        retList.Add(new NPOIValue(sheetName, 32, 4 + targetRowOffset, tempData.UUTValueErrorStr));
                        retList.Add(new NPOIValue(sheetName, 41, 4 + targetRowOffset, tempData.UUTDisplayValueErrorStr));
                        if (tempData != null && tempData.SetPointDataList != null && tempData.SetPointDataList.Count > 0)
                        {
                            // Cycle index k, counted per set point; it places each cycle's values
                            // in its own pair of fields.
                            int ssssCycleIndex = 0;
                            foreach (Pro_Transmitters_SingleCyclePointData ssssData in tempData.SetPointDataList)
                            {
                                // Cycle k takes a pair: the ascending value at 24 + 2k and the
                                // descending value at 25 + 2k. So cycle 0 uses 24 and 25, and
                                // cycle 1 uses 26 and 27.
                                retList.Add(new NPOIValue(sheetName, 24 + 2 * ssssCycleIndex, 4 + targetRowOffset, ssssData.AscUUTValueStr));
                                retList.Add(new NPOIValue(sheetName, 25 + 2 * ssssCycleIndex, 4 + targetRowOffset, ssssData.DescUUTValueStr));

                                // Display readings follow the same pairing from 34 (34 + 2k and 35
                                // + 2k). They are added only when a transmitter profile is present
                                // and checks display values.
                                if (profile != null && profile.IsCheckDisplayValue)
                                {
                                    retList.Add(new NPOIValue(sheetName, 34 + 2 * ssssCycleIndex, 4 + targetRowOffset, ssssData.AscUUTDisplayValueStr));
                                    retList.Add(new NPOIValue(sheetName, 35 + 2 * ssssCycleIndex, 4 + targetRowOffset, ssssData.DescUUTDisplayValueStr));
                                }
                                ssssCycleIndex++;
                            }
                        }
                        targetRowOffset++;
                    }

                }
            }

            return retList;
        }

        /// <summary>
        /// Writes the summary block for one data sheet. Display reading tolerance and maximum error
        /// go at 2 and 4, and reading tolerance and maximum error at 6 and 8, all with second
        /// number 2. Next come the insulation values, the compensation wire, the item setting texts
        /// with second number 5, and finally the no-pass content at 2, 6.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> retList = base.GetData_TestItemInfo(testDataBase, sheetName);

            Pro_Transmitter_TestData tempCalibrationData = testDataBase as Pro_Transmitter_TestData;
            if (tempCalibrationData != null)
            {
                retList.Add(new NPOIValue(sheetName, 2, 2, tempCalibrationData.ToleranceOfDisplayReadingStr));
                retList.Add(new NPOIValue(sheetName, 4, 2, tempCalibrationData.MaxDisplayReadingErrorStr));

                retList.Add(new NPOIValue(sheetName, 6, 2, tempCalibrationData.ToleranceOfReadingStr));
                retList.Add(new NPOIValue(sheetName, 8, 2, tempCalibrationData.MaxReadingErrorStr));

                // Each insulation resistance value is added only when the overall check and its
                // own item flag are both set. Otherwise no entry is produced for that position.
                if (tempCalibrationData.IsCheckInsulationResistance)
                {
                    if (tempCalibrationData.IsCheckInsulationResistanceFirstItem)
                    {
                        retList.Add(new NPOIValue(sheetName, 10, 2, tempCalibrationData.FirstInsulationResistanceValue));
                    }

                    if (tempCalibrationData.IsCheckInsulationResistanceSecondItem)
                    {
                        retList.Add(new NPOIValue(sheetName, 11, 2, tempCalibrationData.SecondInsulationResistanceValue));
                    }

                    if (tempCalibrationData.IsCheckInsulationResistanceThirdItem)
                    {
                        retList.Add(new NPOIValue(sheetName, 12, 2, tempCalibrationData.ThirdInsulationResistanceValue));
                    }

                    if (tempCalibrationData.IsCheckInsulationResistanceFourthItem)
                    {
                        retList.Add(new NPOIValue(sheetName, 13, 2, tempCalibrationData.FourthInsulationResistanceValue));
                    }
                }

                // The compensation wire is taken from any ProcessCalibrationProfile, not only from
                // a transmitter profile.
                if (tempCalibrationData.Profile != null && tempCalibrationData.Profile is ProcessCalibrationProfile)
                {
                    retList.Add(new NPOIValue(sheetName, 15, 2, (tempCalibrationData.Profile as ProcessCalibrationProfile).CompenstationWire));
                }

                // Setting texts with second number 5 run appearance, reading error, insulation
                // resistance, insulation strength and overall result, at 2, 4, 6, 8 and 10.
                retList.Add(new NPOIValue(sheetName, 2, 5, GetCalItemSettingTxt(tempCalibrationData.TestItemOfAppearanceCheckWithCode)));

                retList.Add(new NPOIValue(sheetName, 4, 5, GetCalItemSettingTxt(tempCalibrationData.TestItemOfReadingErrorWithCode)));

                retList.Add(new NPOIValue(sheetName, 6, 5, GetCalItemSettingTxt(tempCalibrationData.TestItemOfInsulationResistanceWithCode)));

                retList.Add(new NPOIValue(sheetName, 8, 5, GetCalItemSettingTxt(tempCalibrationData.TestItemOfInsulationStrengthWithCode)));


                retList.Add(new NPOIValue(sheetName, 10, 5, GetCalItemSettingTxt(tempCalibrationData.TestResultWithCode)));



                retList.Add(new NPOIValue(sheetName, 2, 6, tempCalibrationData.NoPassContent));
            }

            return retList;
        }

        /// <summary>
        /// Chooses the template sheet names to keep. Certificate exports keep the certificate sheet
        /// when the overall result is pass, and the notice sheet otherwise. Record exports pick one
        /// of four record sheets by display-value checking and as-found-and-as-left data.
        /// </summary>
        public override List<string> GetRemainingTemplateSheetNames(CertificateExcelInfo info)
        {
            if (info.ExportType.ID == SheetType.Certificate.ID)
            {
                // Pass is judged only by comparing the overall calibration result status ID with
                // the pass status ID.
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
                // Only a transmitter profile can select the display sheets. Any other profile
                // falls through to the plain record sheet or its as-found-and-as-left variant.
                if (info.Record.TestData.Profile is Pro_TransmittersCalibrationProfile)
                {
                    Pro_TransmittersCalibrationProfile tempProfile = info.Record.TestData.Profile as Pro_TransmittersCalibrationProfile;
                    if (tempProfile.IsCheckDisplayValue)
                    {
                        // A record with AsFoundAndAsLeft data gets the AFAL variant; every other
                        // TestDataType gets the single-data sheet.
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
                    if (info.Record.TestDataType == TestDataType.AsFoundAndAsLeft)
                    {
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL);
                    }
                    else
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD);
                }
            }

            // Reached only for export types that are neither certificate nor record.
            return base.GetRemainingTemplateSheetNames(info);
        }

    }
}
