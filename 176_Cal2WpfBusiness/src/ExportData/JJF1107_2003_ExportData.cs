/*
 * Builds the list of spreadsheet cell values (sheet, row, column, value) that fill a certificate
 * workbook for infrared ear thermometer calibration records. Each override except the config-info
 * one starts from the base class's list and appends cells read from CalRecord and from TestData
 * cast to JJF1107_2003_TestData. The info-sheet methods write device info, configuration, result
 * settings and one result row per set point. On the table sheet, GetData_TestDataInfo walks every
 * set point and each of its round trips. It hands each ascending and descending reading block to
 * GetData_TestDataSinglePointInfo, which appends into the same list.
 */
using System.Collections.Generic;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Business.ExportData {
    /// <summary>
    /// 红外耳温枪 校准结果数据
    /// </summary>
    public class JJF1107_2003_ExportData : TemperatureExportDataBase {
        #region Info Sheet

        /// <summary>
        /// Appends probe emissivity, accuracy and resolution in column 3, rows 13, 15 and 17, only
        /// when the UUT info is an InfraredThermometerInfo; for any other device the base list is
        /// returned unchanged.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo() {
            List<NPOIValue> data = base.GetInfo_UUTInfo_UUTIndexInfo();
            if (CalRecord.UUTInfo is InfraredThermometerInfo obj) {
                data.Add(new NPOIValue(InfoSheetName, 13, 3, obj.ProbeEmissivity));
                data.Add(new NPOIValue(InfoSheetName, 15, 3, obj.Accuracy));
                data.Add(new NPOIValue(InfoSheetName, 17, 3, obj.Resolution.ToString()));
            }

            return data;
        }

        /// <summary>
        /// Starts from an empty list rather than the base result, so only these six cells appear in
        /// this section. It requires TestData to be a JJF1107_2003_TestData and its Profile a
        /// TemperatureCalibrationProfile, because both cast results are dereferenced directly.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo() {
            List<NPOIValue> data = new List<NPOIValue>();
            JJF1107_2003_TestData testData = TestData as JJF1107_2003_TestData;
            data.Add(new NPOIValue(InfoSheetName, 3, 15, testData.SetPointUnitString));
            data.Add(new NPOIValue(InfoSheetName, 7, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Cycles));
            data.Add(new NPOIValue(InfoSheetName, 9, 15, (TestData.Profile as TemperatureCalibrationProfile).PointDivisionMethod.ToString()));
            data.Add(new NPOIValue(InfoSheetName, 11, 15,
                testData.TestItemOfIndicator.CalibrationItemProfile.Groups));
            data.Add(new NPOIValue(InfoSheetName, 13, 15,
                testData.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups));
            // Row 15 receives the count of all set points, including any that later loops stop at
            // because of their type.
            data.Add(new NPOIValue(InfoSheetName, 15, 15, testData.TestItemOfIndicator.SetPointDatas.Count));

            return data;
        }

        /// <summary>
        /// Two blocks share column 39. With r = 3, rows 5–7 hold the setting text for reading
        /// error, lab error and appearance check, and their notes go one column right. With r = 19,
        /// rows 21–24 hold the error strings and tolerances.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo() {
            List<NPOIValue> data = base.GetInfo_CalibrationResultInfo();
            JJF1107_2003_TestData testData = TestData as JJF1107_2003_TestData;
            if (testData != null) {
                int r = 3;
                int c = 39;
                var indicatorResults = testData.TestItemOfIndicator;
                data.Add(new NPOIValue(InfoSheetName, r + 2, c,
                    GetCalItemSettingTxt(indicatorResults.TestItemOfReadingError)));
                data.Add(new NPOIValue(InfoSheetName, r + 3, c,
                    GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfLabError)));
                data.Add(new NPOIValue(InfoSheetName, r + 4, c,
                    GetCalItemSettingTxt(testData.TestItemOfAppearanceCheck)));
                data.Add(new NPOIValue(InfoSheetName, r + 2, c + 1, indicatorResults.TestItemOfReadingError.Note));
                data.Add(new NPOIValue(InfoSheetName, r + 3, c + 1, testData.TestItemOfIndicator.TestItemOfLabError.Note));
                data.Add(new NPOIValue(InfoSheetName, r + 4, c + 1, testData.TestItemOfAppearanceCheck.Note));
                
                // Reusing r moves the second block down so its rows 21–24 stay clear of the
                // settings block at rows 5–7.
                r = 19;
                
                data.Add(new NPOIValue(InfoSheetName, r + 2, c,
                    indicatorResults.TestItemOfReadingError.ErrorStr));
                data.Add(new NPOIValue(InfoSheetName, r + 3, c,
                    indicatorResults.TestItemOfReadingError.Tolerance.BindingString));
                data.Add(new NPOIValue(InfoSheetName, r + 4, c,
                    testData.TestItemOfIndicator.TestItemOfLabError.ErrorStr));
                data.Add(new NPOIValue(InfoSheetName, r + 5, c,
                    testData.TestItemOfIndicator.TestItemOfLabError.Tolerance.BindingString));
            }

            return data;
        }

        /// <summary>
        /// Writes one row per set point starting at row 3, so index 0 lands on row 3 and index 2 on
        /// row 5. Column 43 holds the set point, 44 the maximum reading error and 45 the maximum
        /// lab error.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData() {
            List<NPOIValue> data = base.GetInfo_CalibrationResultData();
            JJF1107_2003_TestData testData = TestData as JJF1107_2003_TestData;
            if (testData == null) return data;

            int r = 3;
            int c = 43;
            for (int index = 0; index < testData.TestItemOfIndicator.SetPointDatas.Count; index++) {
                InfraredBodyThermometerSetPointDataFinalResult finalResult =
                    testData.TestItemOfIndicator.SetPointDatas[index] as InfraredBodyThermometerSetPointDataFinalResult;
                // The loop ends at the first set point of another type, so no later point is
                // written even if it would match.
                if (finalResult == null) break;
                data.Add(new NPOIValue(InfoSheetName, r + index, c, finalResult.CalibrationPoint.BindingSetPoint));
                data.Add(new NPOIValue(InfoSheetName, r + index, c + 1, finalResult.MaxReadingError));
                data.Add(new NPOIValue(InfoSheetName, r + index, c + 2, finalResult.MaxLabErrorStr));
            }

            return data;
        }

        #endregion

        #region Table Sheet

        /// <summary>
        /// Fixed cells on the table sheet: errors and tolerances in column 2, rows 2–5; setting
        /// texts in column 6, rows 2–4; and the non-pass text at row 2, column 8.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName) {
            List<NPOIValue> data = base.GetData_TestItemInfo(testDataBase, sheetName);
            if (testDataBase is JJF1107_2003_TestData testData) {
                data.Add(new NPOIValue(sheetName, 2, 2, testData.TestItemOfIndicator.TestItemOfLabError.ErrorStr));
                data.Add(new NPOIValue(sheetName, 3, 2, testData.TestItemOfIndicator.TestItemOfLabError.Tolerance.BindingString));
                data.Add(new NPOIValue(sheetName, 4, 2, testData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                data.Add(new NPOIValue(sheetName, 5, 2, testData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                data.Add(new NPOIValue(sheetName, 2, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfReadingError)));
                data.Add(new NPOIValue(sheetName, 3, 6, GetCalItemSettingTxt(testData.TestItemOfIndicator.TestItemOfLabError)));
                data.Add(new NPOIValue(sheetName, 4, 6, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheck)));
                data.Add(new NPOIValue(sheetName, 2, 8, testData.NoPassContent));
            }

            return data;
        }

        /// <summary>
        /// Each set point owns an 8-column band starting at column 5 + 8 × index, so index 0 uses
        /// column 5 and index 2 uses column 21. Its summary sits in rows 26–41, and its round-trip
        /// details sit in bands further down. While looping, it records which point has the largest
        /// uncertainty so that value can be written to the header at the end.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName) {
            List<NPOIValue> data = base.GetData_TestDataInfo(testDataBase, sheetName);
            JJF1107_2003_TestData testData = testDataBase as JJF1107_2003_TestData;
            if (testData == null) return data;
            int maxUncertaintyIndex = -1;
            for (int index = 0; index < testData.TestItemOfIndicator.SetPointDatas.Count; index++) {
               InfraredBodyThermometerSetPointDataFinalResult finalResult = testData.TestItemOfIndicator.SetPointDatas[index] as InfraredBodyThermometerSetPointDataFinalResult;
               if (finalResult == null) {
                   break;
               }
               int r = 31;
               int c = 5 + 8 * index;
               // The unit header at row 26, column 7 is written once, from the first point.
               if (index == 0)
                   data.Add(new NPOIValue(sheetName, r - 5, 7, finalResult.TemperatureSetPoint.Unit));
               data.Add(new NPOIValue(sheetName, r - 3, c, finalResult.CalibrationPoint.BindingSetPoint));
               data.Add(new NPOIValue(sheetName, r, c, finalResult.AverageString));
               data.Add(new NPOIValue(sheetName, r + 1, c, finalResult.ToleranceOfMaxReadingError.BindingString));
               data.Add(new NPOIValue(sheetName, r + 2, c, finalResult.MaxLabErrorStr));
               data.Add(new NPOIValue(sheetName, r + 3, c, finalResult.ToleranceOfMaxReadingError.BindingString));
               data.Add(new NPOIValue(sheetName, r + 4, c, finalResult.MaxReadingErrorStr));
               // Uncertainty rows 38–40 are filled only when the point has an uncertainty. Row 40
               // combines them as "U=<value><unit> , k=<K>".
               if (finalResult.Uncertainty != null) {
                   data.Add(new NPOIValue(sheetName, r + 7, c, finalResult.UncertaintyString));
                   data.Add(new NPOIValue(sheetName, r + 7, c + 1, finalResult.Uncertainty.Uncertainty.Unit));
                   data.Add(new NPOIValue(sheetName, r + 8, c, finalResult.Uncertainty.K));
                   data.Add(new NPOIValue(sheetName, r + 9, c, "U=" + finalResult.UncertaintyString + finalResult.Uncertainty.Uncertainty.Unit + " , k=" + finalResult.Uncertainty.K));
                   // The first point with an uncertainty is taken as the maximum. A later point
                   // replaces it only when strictly larger, so on a tie the earliest index wins.
                   if (maxUncertaintyIndex == -1) {
                       maxUncertaintyIndex = index;
                   }
                   else if (testData.TestItemOfIndicator.SetPointDatas[maxUncertaintyIndex].Uncertainty.Uncertainty.Value < finalResult.Uncertainty.Uncertainty.Value) {
                       maxUncertaintyIndex = index;
                   }
               }
               // The pass/fail text at row 41 is localized and is written only when Passed has a
               // value; an undecided point leaves the cell empty.
               if (finalResult.Passed != null) {
                   if (finalResult.Passed.Value)
                       data.Add(new NPOIValue(sheetName, r + 10, c,
                           LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS")));
                   else
                       data.Add(new NPOIValue(sheetName, r + 10, c,
                           LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS")));
               }
               // Shifts to the column right of each summary value so rows 31–35 get their unit
               // strings beside the numbers.
               c++;
               data.Add(new NPOIValue(sheetName, r, c, finalResult.TemperatureSetPoint.Unit));
               data.Add(new NPOIValue(sheetName, r + 1, c, finalResult.MaxDifferenceUnitStr));
               data.Add(new NPOIValue(sheetName, r + 2, c, finalResult.MaxDifferenceUnitStr));
               data.Add(new NPOIValue(sheetName, r + 3, c, finalResult.TemperatureSetPoint.Unit));
               data.Add(new NPOIValue(sheetName, r + 4, c, finalResult.TemperatureSetPoint.Unit));
               // Each round trip gets its own vertical band, r = 62 + 85 × i, so trip 0 starts at
               // row 62 and trip 1 at row 147.
               for (int i = 0; i < finalResult.RoundTripSetPointData.Count; i++) {
                   InfraredBodyThermometerRoundTripSetPointData subFinalResult =
                       finalResult.RoundTripSetPointData[i] as InfraredBodyThermometerRoundTripSetPointData;
                   if (subFinalResult == null) {
                       break;
                   }
                   
                   r = 62 + 85 * i;
                   // The column must be reset here because c was incremented past the band start
                   // for the unit cells above.
                   c = 5 + 8 * index;
                   if (index == 0)
                       data.Add(new NPOIValue(sheetName, r - 8, 7, subFinalResult.TemperatureSetPoint.Unit));
                   data.Add(new NPOIValue(sheetName, r - 6, c, subFinalResult.CalibrationPoint.BindingSetPoint));
                   // Ascending readings fill columns c to c+2 and descending readings fill columns
                   // c+4 to c+6 of the same band, both starting at row r.
                   GetData_TestDataSinglePointInfo(data, subFinalResult.AscSetPointData, sheetName, r, c);
                   GetData_TestDataSinglePointInfo(data, subFinalResult.DescSetPointData, sheetName, r, c + 4);
                   // Moves to the same row the single-point helper uses for its reference block
                   // (62 + 47 = 109 for trip 0). The summary then goes to rows 121, 123 and 124,
                   // offsets 12, 14 and 15, which the helper leaves empty in those columns.
                   r += 47;
                   data.Add(new NPOIValue(sheetName, 12 + r, c, subFinalResult.MaxReadingErrorStr));
                   data.Add(new NPOIValue(sheetName, 12 + r, c + 2, subFinalResult.TemperatureSetPoint.Unit));
                   data.Add(new NPOIValue(sheetName, 14 + r, c, subFinalResult.ToleranceOfHysteresisError.BindingString));
                   data.Add(new NPOIValue(sheetName, 14 + r, c + 2, subFinalResult.TemperatureSetPoint.Unit));
                   data.Add(new NPOIValue(sheetName, 15 + r, c, subFinalResult.HysteresisErrorStr));
                   data.Add(new NPOIValue(sheetName, 15 + r, c + 2, subFinalResult.TemperatureSetPoint.Unit));
               }
            }
            // The header cells in rows 8–9 stay empty when no point had an uncertainty.
            if (maxUncertaintyIndex != -1) {
                data.Add(new NPOIValue(sheetName, 8, 2, testData.TestItemOfIndicator.SetPointDatas[maxUncertaintyIndex].UncertaintyString));
                data.Add(new NPOIValue(sheetName, 8, 3, testData.TestItemOfIndicator.SetPointDatas[maxUncertaintyIndex].Uncertainty.Uncertainty.Unit));
                data.Add(new NPOIValue(sheetName, 9, 2, testData.TestItemOfIndicator.SetPointDatas[maxUncertaintyIndex].Uncertainty.K));
            }

            return data;
        }
        
        /// <summary>
        /// Appends into the caller's list and returns that same list; the caller relies on the
        /// mutation, not the return value. The upper section starts with the unit at startRow and
        /// UUT readings from startRow+1, with their errors two columns right. UUT averages are at
        /// +21 and reference readings start at +25, so each reading list has room for 20 rows. The
        /// reference average is at +45.
        /// </summary>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int startRow, int startColumn) {
            InfraredBodyThermometerSetPointData setPoint = sPBase as InfraredBodyThermometerSetPointData;
            // A block of any other type writes nothing, which leaves that half of the round-trip
            // band blank.
            if (setPoint == null) return data;
            data.Add(new NPOIValue(sheetName, startRow, startColumn, setPoint.TemperatureSetPoint.Unit));
            int i = 0;
            for (; i < setPoint.UUTData.Count; i++) {
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn, setPoint.UUTData[i].BindingString));
                // Each UUT reading is cast to SetPointDataValueWithError to obtain its error text.
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 2, (setPoint.UUTData[i] as SetPointDataValueWithError)
                    .ErrorBindingString));
            }
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, setPoint.UUTAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 2, setPoint.Delta_tString));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, setPoint.TemperatureSetPoint.Unit));
            i = 0;
            for (; i < setPoint.RefData.Count; i++) {
                data.Add(new NPOIValue(sheetName, startRow + 25 + i,
                    startColumn,
                    setPoint.RefData[i].BindingString));
            }
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, setPoint.RefAverageString));
            
            // The second section begins 47 rows below the first; with startRow 62 it starts at row
            // 109. It holds reference-device details and the correction chain.
            startRow += 47;
            // The null-conditional access writes null cell values when no reference device is set,
            // instead of throwing.
            data.Add(new NPOIValue(sheetName, startRow, startColumn, setPoint.Reference?.DeviceName));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, setPoint.NominalRefEValueString));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn + 2, setPoint.NominalRefEValueUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, setPoint.RefDCValueString));
            // The unit ratio (E unit / temperature unit) is written only when a nominal E value
            // exists; otherwise the cell gets an empty string.
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn + 2, string.IsNullOrEmpty(setPoint.NominalRefEValueString) ? string.Empty : string.Format("{0}/{1}", setPoint.NominalRefEValueUnitString, setPoint.TemperatureSetPoint.Unit)));
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, setPoint.Reference?.TempSensorGraduation));
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, setPoint.Reference?.TempGrade));
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, setPoint.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, setPoint.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, setPoint.Reference?.DueDate));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, setPoint.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn + 2, setPoint.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, setPoint.RealTemperatureDeviationString));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 1, setPoint.RealTemperatureCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 2, setPoint.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, setPoint.ToleranceValue.BindingString));
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 2, setPoint.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn, setPoint.Delta_tString));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 2, setPoint.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn, setPoint.Corrected_tString));
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn + 2, setPoint.TemperatureSetPoint.Unit));
            // Chooses the temperature-gauge correction value when the reference type is
            // TemperatureGauge, and the E-reference correction value for any other type.
            data.Add(new NPOIValue(sheetName, startRow + 16, startColumn, setPoint.ReferenceType == TSetPointReferenceType.TemperatureGauge ? setPoint.RefCorrectionValue : setPoint.ERefCorrectionValue));
            data.Add(new NPOIValue(sheetName, startRow + 16, startColumn + 2, setPoint.RefDataUnitString));
            // Requires the calibration point to be a GeneralTemperatureTaskCalPointInfo, since the
            // cast result is used directly to read the blackbody emissivity.
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn, (setPoint.CalibrationPoint as GeneralTemperatureTaskCalPointInfo).BlackbodyEmissivity));
            data.Add(new NPOIValue(sheetName, startRow + 18, startColumn, setPoint.MaxLabErrorStr));
            // Start time, finish time and elapsed time share row +19. Each is formatted with
            // ToString only when present; otherwise the cell gets null.
            data.Add(new NPOIValue(sheetName, startRow + 19, startColumn, setPoint.StartTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 19, startColumn + 1, setPoint.FinishTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 19, startColumn + 2, setPoint.TestElapsedTime?.ToString()));

            return data;
        }

        #endregion
    }
}
