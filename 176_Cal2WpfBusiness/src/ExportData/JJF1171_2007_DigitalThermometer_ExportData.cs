/*
 * Turns a calibration record for a DigitalThermometerInfo device with JJF1171_2007TestData into
 * lists of NPOIValue cells, each giving a sheet name, a row, a column and a value, for writing
 * into a spreadsheet template. Each override starts from the list the base class builds and
 * appends this device's cells, except GetInfo_CalibrationInfo_ConfigInfo, which starts an empty
 * list. The IsDigitalThermometerOutputEnable flag on the device info is checked again and again
 * and decides whether the analog-output cells are added. GetData_TestDataInfo walks every set
 * point and every round trip and calls GetData_TestDataSinglePointInfo once per direction, and
 * that helper appends straight into the caller's list.
 */
using Cal2.DataAccess;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.SpreadSheet;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Adds device-specific cell positions on top of TemperatureExportDataBase; every row and
    /// column number below is an offset into the export template.
    /// </summary>
    public class JJF1171_2007_DigitalThermometer_ExportData : TemperatureExportDataBase
    {
        /// <summary>
        /// Adds the device accuracy, resolution, optional analog-output range, a localized reading
        /// category and any '&amp;'-separated extra values to the info sheet, all in column 3 on
        /// every other row.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            // Builds on the base list, so the base entries come first and these cells are added
            // after them.
            List<NPOIValue> list = base.GetInfo_UUTInfo_UUTIndexInfo();
            // If the UUT info is not a DigitalThermometerInfo, the cast yields null and the base
            // list is returned with nothing added.
            DigitalThermometerInfo digitalThermometerInfo = base.CalRecord.UUTInfo as DigitalThermometerInfo;
            if (digitalThermometerInfo != null)
            {
                list.Add(new NPOIValue(base.InfoSheetName, 13, 3, digitalThermometerInfo.Accuracy));
                list.Add(new NPOIValue(base.InfoSheetName, 15, 3, digitalThermometerInfo.Resolution.ToString()));
                // The six analog-output cells in rows 17 to 27 are written only when the output is
                // enabled; otherwise those template rows stay as they are.
                if (digitalThermometerInfo.IsDigitalThermometerOutputEnable)
                {
                    // Builds the range text from the output signal; for example LRV 4, URV 20 and
                    // unit mA give "(4~20)mA".
                    list.Add(new NPOIValue(base.InfoSheetName, 17, 3, "(" + digitalThermometerInfo.OutputSignal.LRV + "~" + digitalThermometerInfo.OutputSignal.URV + ")" + digitalThermometerInfo.OutputSignal.Unit));
                    list.Add(new NPOIValue(base.InfoSheetName, 19, 3, digitalThermometerInfo.OutputSignal.LRV.ToString()));
                    list.Add(new NPOIValue(base.InfoSheetName, 21, 3, digitalThermometerInfo.OutputSignal.URV.ToString()));
                    list.Add(new NPOIValue(base.InfoSheetName, 23, 3, digitalThermometerInfo.OutputSignal.Unit));
                    // Formats the output accuracy as a percentage of full scale; a value of 0.5
                    // gives "±(0.5%FS)".
                    list.Add(new NPOIValue(base.InfoSheetName, 25, 3, string.Format("±({0}%FS)", digitalThermometerInfo.DigitalThermometerAccuracy.Value)));
                    list.Add(new NPOIValue(base.InfoSheetName, 27, 3, digitalThermometerInfo.ElectricalResolution.ToString()));
                }
                // Skipped when Accuracy is null, so row 29 is left empty in that case.
                if (digitalThermometerInfo.Accuracy != null)
                {
                    // An accuracy of exactly 0.2 picks the LANG_COMMON_TEMPERATURE_AIRTEMPERATURE
                    // string, and any other value picks LANG_COMMON_TEMPERATURE_GROUNDTEMPERATURE.
                    // The check is an exact double equality, so a value such as 0.20000001 takes
                    // the second branch.
                    string value = (digitalThermometerInfo.Accuracy.Value == 0.2) ? LanguageHelper.Instance.GetString("LANG_COMMON_TEMPERATURE_AIRTEMPERATURE") : LanguageHelper.Instance.GetString("LANG_COMMON_TEMPERATURE_GROUNDTEMPERATURE");
                    list.Add(new NPOIValue(base.InfoSheetName, 29, 3, value));
                }
                // A null or empty ReserveNoTwo adds nothing.
                string reserveNoTwo = digitalThermometerInfo.ReserveNoTwo;
                if (!string.IsNullOrEmpty(reserveNoTwo))
                {
                    // Splitting keeps empty pieces, so "a&&b" still uses three rows and leaves the
                    // middle cell empty.
                    string[] array = reserveNoTwo.Split(new char[1]
                    {
                        '&'
                    });
                    for (int i = 0; i < array.Length; i++)
                    {
                        // Pieces go to rows 31, 33, 35 and so on; for example "x&y&z" puts x in
                        // row 31, y in row 33 and z in row 35.
                        list.Add(new NPOIValue(base.InfoSheetName, 31 + 2 * i, 3, array[i]));
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Writes the calibration configuration into column 15 of the info sheet: set point unit,
        /// cycles, point division method, groups, down-trip groups, set point count and a 1/0
        /// output flag.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            // Unlike the other overrides, this one does not call the base method, so only the
            // cells below make up this section.
            List<NPOIValue> list = new List<NPOIValue>();
            DigitalThermometerInfo digitalThermometerInfo = base.CalRecord.UUTInfo as DigitalThermometerInfo;
            // Both this cast and the UUT cast above are dereferenced without a null check, so the
            // method expects both objects to be of these types.
            JJF1171_2007TestData jJF1171_2007TestData = base.TestData as JJF1171_2007TestData;
            list.Add(new NPOIValue(base.InfoSheetName, 3, 15, jJF1171_2007TestData.SetPointUnitString));
            list.Add(new NPOIValue(base.InfoSheetName, 7, 15, jJF1171_2007TestData.TestItemOfIndicator.CalibrationItemProfile.Cycles));
            // The profile is cast to TemperatureCalibrationProfile and its division method is
            // written as the enum's ToString text.
            list.Add(new NPOIValue(base.InfoSheetName, 9, 15, (jJF1171_2007TestData.Profile as TemperatureCalibrationProfile).PointDivisionMethod.ToString()));
            list.Add(new NPOIValue(base.InfoSheetName, 11, 15, jJF1171_2007TestData.TestItemOfIndicator.CalibrationItemProfile.Groups));
            list.Add(new NPOIValue(base.InfoSheetName, 13, 15, jJF1171_2007TestData.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups));
            // Writes the number of set points, which is the same list the result and data methods
            // below iterate.
            list.Add(new NPOIValue(base.InfoSheetName, 15, 15, jJF1171_2007TestData.TestItemOfIndicator.SetPointDatas.Count));
            // Writes the output-enabled flag as an integer: 1 when enabled and 0 otherwise.
            if (digitalThermometerInfo.IsDigitalThermometerOutputEnable)
            {
                list.Add(new NPOIValue(base.InfoSheetName, 18, 15, 1));
            }
            else
            {
                list.Add(new NPOIValue(base.InfoSheetName, 18, 15, 0));
            }
            return list;
        }

        /// <summary>
        /// Fills the calibration result summary in columns 39 and 40 of the info sheet: the setting
        /// text and note for each test item, then the error text and tolerance for each indicator
        /// item, with the analog-output items only when the output is enabled.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> list = base.GetInfo_CalibrationResultInfo();
            DigitalThermometerInfo digitalThermometerInfo = base.CalRecord.UUTInfo as DigitalThermometerInfo;
            JJF1171_2007TestData jJF1171_2007TestData = base.TestData as JJF1171_2007TestData;
            // When the test data is not JJF1171_2007TestData, only the base list is returned.
            if (jJF1171_2007TestData != null)
            {
                // The rows are offsets from startRow, so with 3 the setting text lands in rows 5
                // to 11 and the notes in the same rows one column to the right.
                int startRow = 3;
                int startColumn = 39;
                list.Add(new NPOIValue(base.InfoSheetName, startRow + 2, startColumn, GetCalItemSettingTxt(jJF1171_2007TestData.TestItemOfIndicator.TestItemOfReadingError)));
                list.Add(new NPOIValue(base.InfoSheetName, startRow + 3, startColumn, GetCalItemSettingTxt(jJF1171_2007TestData.TestItemOfIndicator.TestItemOfHysteresisError)));
                list.Add(new NPOIValue(base.InfoSheetName, startRow + 4, startColumn, GetCalItemSettingTxt(jJF1171_2007TestData.TestItemOfIndicator.TestItemOfDataDifference)));
                // When the output is disabled, rows 8 to 10 are skipped, and the appearance check
                // still goes to row 11, so the template keeps a fixed layout with gaps.
                if (digitalThermometerInfo.IsDigitalThermometerOutputEnable)
                {
                    list.Add(new NPOIValue(base.InfoSheetName, startRow + 5, startColumn, GetCalItemSettingTxt(jJF1171_2007TestData.TestItemOfIndicator.TestItemOfError_AnalogOutput)));
                    list.Add(new NPOIValue(base.InfoSheetName, startRow + 6, startColumn, GetCalItemSettingTxt(jJF1171_2007TestData.TestItemOfIndicator.TestItemOfHysteresisError_AnalogOutput)));
                    list.Add(new NPOIValue(base.InfoSheetName, startRow + 7, startColumn, GetCalItemSettingTxt(jJF1171_2007TestData.TestItemOfIndicator.TestItemOfDataDifference_AnalogOutput)));
                }
                // The appearance check comes from the test data itself, not from
                // TestItemOfIndicator like the other items.
                list.Add(new NPOIValue(base.InfoSheetName, startRow + 8, startColumn, GetCalItemSettingTxt(jJF1171_2007TestData.TestItemOfAppearanceCheck)));
                // Notes use the same rows as the setting texts above, in column 40, so each item's
                // setting and note sit side by side.
                list.Add(new NPOIValue(base.InfoSheetName, startRow + 2, startColumn + 1, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfReadingError.Note));
                list.Add(new NPOIValue(base.InfoSheetName, startRow + 3, startColumn + 1, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfHysteresisError.Note));
                list.Add(new NPOIValue(base.InfoSheetName, startRow + 4, startColumn + 1, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfDataDifference.Note));
                if (digitalThermometerInfo.IsDigitalThermometerOutputEnable)
                {
                    list.Add(new NPOIValue(base.InfoSheetName, startRow + 5, startColumn + 1, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfError_AnalogOutput.Note));
                    list.Add(new NPOIValue(base.InfoSheetName, startRow + 6, startColumn + 1, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfHysteresisError_AnalogOutput.Note));
                    list.Add(new NPOIValue(base.InfoSheetName, startRow + 7, startColumn + 1, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfDataDifference_AnalogOutput.Note));
                }
                list.Add(new NPOIValue(base.InfoSheetName, startRow + 8, startColumn + 1, jJF1171_2007TestData.TestItemOfAppearanceCheck.Note));
                // Moving the base row to 23 puts each item's error text and tolerance in
                // consecutive rows from 25 onward in column 39.
                startRow = 23;
                // Rows 25 to 30 always hold reading, hysteresis and data-difference pairs of error
                // text then tolerance.
                list.Add(new NPOIValue(base.InfoSheetName, startRow + 2, startColumn, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                list.Add(new NPOIValue(base.InfoSheetName, startRow + 3, startColumn, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                list.Add(new NPOIValue(base.InfoSheetName, startRow + 4, startColumn, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                list.Add(new NPOIValue(base.InfoSheetName, startRow + 5, startColumn, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                list.Add(new NPOIValue(base.InfoSheetName, startRow + 6, startColumn, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                list.Add(new NPOIValue(base.InfoSheetName, startRow + 7, startColumn, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
                // Rows 31 to 36 hold the analog-output pairs only when the output is enabled.
                if (digitalThermometerInfo.IsDigitalThermometerOutputEnable)
                {
                    list.Add(new NPOIValue(base.InfoSheetName, startRow + 8, startColumn, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfError_AnalogOutput.ErrorStr));
                    list.Add(new NPOIValue(base.InfoSheetName, startRow + 9, startColumn, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfError_AnalogOutput.Tolerance.BindingString));
                    list.Add(new NPOIValue(base.InfoSheetName, startRow + 10, startColumn, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfHysteresisError_AnalogOutput.ErrorStr));
                    list.Add(new NPOIValue(base.InfoSheetName, startRow + 11, startColumn, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfHysteresisError_AnalogOutput.Tolerance.BindingString));
                    list.Add(new NPOIValue(base.InfoSheetName, startRow + 12, startColumn, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfDataDifference_AnalogOutput.ErrorStr));
                    list.Add(new NPOIValue(base.InfoSheetName, startRow + 13, startColumn, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfDataDifference_AnalogOutput.Tolerance.BindingString));
                }
            }
            return list;
        }

        /// <summary>
        /// Writes one row per set point starting at row 3: the set point and the ascending and
        /// descending Delta_t text in columns 43 to 45, then, when the output is enabled, the set
        /// point and analog-output error text in columns 46 to 48.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            List<NPOIValue> list = base.GetInfo_CalibrationResultData();
            DigitalThermometerInfo digitalThermometerInfo = base.CalRecord.UUTInfo as DigitalThermometerInfo;
            JJF1171_2007TestData jJF1171_2007TestData = base.TestData as JJF1171_2007TestData;
            // Returns the base list unchanged when the test data is not JJF1171_2007TestData.
            if (jJF1171_2007TestData == null)
            {
                return list;
            }
            // Set point i goes to row 3 + i, so the third set point (i = 2) lands in row 5.
            int startRow = 3;
            int startColumn = 43;
            for (int i = 0; i < jJF1171_2007TestData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                DigitalThermometerSetPointDataFinalResult digitalThermometerSetPointDataFinalResult = jJF1171_2007TestData.TestItemOfIndicator.SetPointDatas[i] as DigitalThermometerSetPointDataFinalResult;
                // The loop stops at the first set point that is not a
                // DigitalThermometerSetPointDataFinalResult, so no rows are written for later
                // points.
                if (digitalThermometerSetPointDataFinalResult == null)
                {
                    break;
                }
                list.Add(new NPOIValue(base.InfoSheetName, startRow + i, startColumn, digitalThermometerSetPointDataFinalResult.CalibrationPoint.BindingSetPoint));
                // Only the first round trip of each set point feeds this table. If there are no
                // round trips, the null-conditional operator gives null and both cells are
                // skipped.
                ThermometerSetPointDataBase thermometerSetPointDataBase = digitalThermometerSetPointDataFinalResult.RoundTripSetPointData.FirstOrDefault()?.AscSetPointData as ThermometerSetPointDataBase;
                ThermometerSetPointDataBase thermometerSetPointDataBase2 = digitalThermometerSetPointDataFinalResult.RoundTripSetPointData.FirstOrDefault()?.DescSetPointData as ThermometerSetPointDataBase;
                // The ascending value goes one column right of the set point and the descending
                // value two columns right, each only if its data has the expected type.
                if (thermometerSetPointDataBase != null)
                {
                    list.Add(new NPOIValue(base.InfoSheetName, startRow + i, startColumn + 1, thermometerSetPointDataBase.Delta_tString));
                }
                if (thermometerSetPointDataBase2 != null)
                {
                    list.Add(new NPOIValue(base.InfoSheetName, startRow + i, startColumn + 2, thermometerSetPointDataBase2.Delta_tString));
                }
            }
            // The second block repeats the same set point walk with the same rows but moved to
            // column 46 for the analog-output errors.
            if (digitalThermometerInfo.IsDigitalThermometerOutputEnable)
            {
                startColumn = 46;
                for (int j = 0; j < jJF1171_2007TestData.TestItemOfIndicator.SetPointDatas.Count; j++)
                {
                    DigitalThermometerSetPointDataFinalResult digitalThermometerSetPointDataFinalResult2 = jJF1171_2007TestData.TestItemOfIndicator.SetPointDatas[j] as DigitalThermometerSetPointDataFinalResult;
                    if (digitalThermometerSetPointDataFinalResult2 == null)
                    {
                        break;
                    }
                    list.Add(new NPOIValue(base.InfoSheetName, startRow + j, startColumn, digitalThermometerSetPointDataFinalResult2.CalibrationPoint.BindingSetPoint));
                    // These casts are to DigitalThermometerSetPointData, which is narrower than
                    // ThermometerSetPointDataBase above, because AnalogOutputErrorString is read
                    // from that type.
                    DigitalThermometerSetPointData digitalThermometerSetPointData = digitalThermometerSetPointDataFinalResult2.RoundTripSetPointData.FirstOrDefault()?.AscSetPointData as DigitalThermometerSetPointData;
                    DigitalThermometerSetPointData digitalThermometerSetPointData2 = digitalThermometerSetPointDataFinalResult2.RoundTripSetPointData.FirstOrDefault()?.DescSetPointData as DigitalThermometerSetPointData;
                    if (digitalThermometerSetPointData != null)
                    {
                        list.Add(new NPOIValue(base.InfoSheetName, startRow + j, startColumn + 1, digitalThermometerSetPointData.AnalogOutputErrorString));
                    }
                    if (digitalThermometerSetPointData2 != null)
                    {
                        list.Add(new NPOIValue(base.InfoSheetName, startRow + j, startColumn + 2, digitalThermometerSetPointData2.AnalogOutputErrorString));
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Fills the test-item block of a data sheet: error text and tolerance pairs in rows 2 to
        /// 7, indicator values in column 2 and analog-output values in column 3, then setting texts
        /// in rows 2 to 4 of columns 6 and 7.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> list = base.GetData_TestItemInfo(testDataBase, sheetName);
            DigitalThermometerInfo digitalThermometerInfo = base.CalRecord.UUTInfo as DigitalThermometerInfo;
            JJF1171_2007TestData jJF1171_2007TestData = testDataBase as JJF1171_2007TestData;
            // Uses the test data passed in rather than base.TestData, so the caller chooses which
            // record is written to sheetName.
            if (jJF1171_2007TestData != null)
            {
                // Each item takes two rows, error text then tolerance: reading error in rows 2 and
                // 3, hysteresis in 4 and 5, data difference in 6 and 7.
                list.Add(new NPOIValue(sheetName, 2, 2, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                list.Add(new NPOIValue(sheetName, 3, 2, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                list.Add(new NPOIValue(sheetName, 4, 2, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                list.Add(new NPOIValue(sheetName, 5, 2, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                list.Add(new NPOIValue(sheetName, 6, 2, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                list.Add(new NPOIValue(sheetName, 7, 2, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
                // The analog-output column mirrors the indicator column row by row and is filled
                // only when the output is enabled.
                if (digitalThermometerInfo.IsDigitalThermometerOutputEnable)
                {
                    list.Add(new NPOIValue(sheetName, 2, 3, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfError_AnalogOutput.ErrorStr));
                    list.Add(new NPOIValue(sheetName, 3, 3, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfError_AnalogOutput.Tolerance.BindingString));
                    list.Add(new NPOIValue(sheetName, 4, 3, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfHysteresisError_AnalogOutput.ErrorStr));
                    list.Add(new NPOIValue(sheetName, 5, 3, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfHysteresisError_AnalogOutput.Tolerance.BindingString));
                    list.Add(new NPOIValue(sheetName, 6, 3, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfDataDifference_AnalogOutput.ErrorStr));
                    list.Add(new NPOIValue(sheetName, 7, 3, jJF1171_2007TestData.TestItemOfIndicator.TestItemOfDataDifference_AnalogOutput.Tolerance.BindingString));
                }
                // The setting texts use one row per item, rows 2 to 4, in column 6 for the
                // indicator and column 7 for the analog output.
                list.Add(new NPOIValue(sheetName, 2, 6, GetCalItemSettingTxt(jJF1171_2007TestData.TestItemOfIndicator.TestItemOfReadingError)));
                list.Add(new NPOIValue(sheetName, 3, 6, GetCalItemSettingTxt(jJF1171_2007TestData.TestItemOfIndicator.TestItemOfHysteresisError)));
                list.Add(new NPOIValue(sheetName, 4, 6, GetCalItemSettingTxt(jJF1171_2007TestData.TestItemOfIndicator.TestItemOfDataDifference)));
                if (digitalThermometerInfo.IsDigitalThermometerOutputEnable)
                {
                    list.Add(new NPOIValue(sheetName, 2, 7, GetCalItemSettingTxt(jJF1171_2007TestData.TestItemOfIndicator.TestItemOfError_AnalogOutput)));
                    list.Add(new NPOIValue(sheetName, 3, 7, GetCalItemSettingTxt(jJF1171_2007TestData.TestItemOfIndicator.TestItemOfHysteresisError_AnalogOutput)));
                    list.Add(new NPOIValue(sheetName, 4, 7, GetCalItemSettingTxt(jJF1171_2007TestData.TestItemOfIndicator.TestItemOfDataDifference_AnalogOutput)));
                }
            }
            return list;
        }

        /// <summary>
        /// Writes the per-set-point summary blocks and the detailed round-trip readings of a data
        /// sheet, then writes the largest uncertainty found across all set points into rows 16 and
        /// 17.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> list = base.GetData_TestDataInfo(testDataBase, sheetName);
            DigitalThermometerInfo digitalThermometerInfo = base.CalRecord.UUTInfo as DigitalThermometerInfo;
            JJF1171_2007TestData jJF1171_2007TestData = testDataBase as JJF1171_2007TestData;
            if (jJF1171_2007TestData == null)
            {
                return list;
            }
            // num holds the index of the set point with the largest uncertainty so far; -1 means
            // no set point had an uncertainty yet.
            int num = -1;
            for (int i = 0; i < jJF1171_2007TestData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                DigitalThermometerSetPointDataFinalResult digitalThermometerSetPointDataFinalResult = jJF1171_2007TestData.TestItemOfIndicator.SetPointDatas[i] as DigitalThermometerSetPointDataFinalResult;
                // Stops at the first set point of another type, so later points and their round
                // trips are not written, and they are not considered for the uncertainty either.
                if (digitalThermometerSetPointDataFinalResult == null)
                {
                    break;
                }
                // The summary block has its base at row 55, and its rows run from 52 (set point)
                // to 72 (conclusion).
                int num2 = 55;
                // Each set point takes 8 columns: point 0 starts at column 5, point 1 at 13 and
                // point 2 at 21, with its units one column to the right.
                int num3 = 5 + 8 * i;
                // The unit label is written once, at row 50 column 7, from the first set point
                // only.
                if (i == 0)
                {
                    list.Add(new NPOIValue(sheetName, num2 - 5, 7, digitalThermometerSetPointDataFinalResult.TemperatureSetPoint.Unit));
                }
                list.Add(new NPOIValue(sheetName, num2 - 3, num3, digitalThermometerSetPointDataFinalResult.CalibrationPoint.BindingSetPoint));
                // Rows 55 to 61 hold the average, then tolerance and value pairs for difference,
                // max reading error and hysteresis error.
                list.Add(new NPOIValue(sheetName, num2, num3, digitalThermometerSetPointDataFinalResult.AverageString));
                list.Add(new NPOIValue(sheetName, num2 + 1, num3, digitalThermometerSetPointDataFinalResult.ToleranceOfDifference.BindingString));
                list.Add(new NPOIValue(sheetName, num2 + 2, num3, digitalThermometerSetPointDataFinalResult.DifferenceString));
                list.Add(new NPOIValue(sheetName, num2 + 3, num3, digitalThermometerSetPointDataFinalResult.ToleranceOfMaxReadingError.BindingString));
                list.Add(new NPOIValue(sheetName, num2 + 4, num3, digitalThermometerSetPointDataFinalResult.MaxReadingErrorStr));
                list.Add(new NPOIValue(sheetName, num2 + 5, num3, digitalThermometerSetPointDataFinalResult.ToleranceOfHysteresisError.BindingString));
                list.Add(new NPOIValue(sheetName, num2 + 6, num3, digitalThermometerSetPointDataFinalResult.HysteresisErrorStr));
                // Rows 62 to 68 repeat the same seven values for the analog output, only when it
                // is enabled.
                if (digitalThermometerInfo.IsDigitalThermometerOutputEnable)
                {
                    list.Add(new NPOIValue(sheetName, num2 + 7, num3, digitalThermometerSetPointDataFinalResult.AverageString_AnalogOutput));
                    list.Add(new NPOIValue(sheetName, num2 + 8, num3, digitalThermometerSetPointDataFinalResult.ToleranceOfDifference_AnalogOutput.BindingString));
                    list.Add(new NPOIValue(sheetName, num2 + 9, num3, digitalThermometerSetPointDataFinalResult.DifferenceString_AnalogOutput));
                    list.Add(new NPOIValue(sheetName, num2 + 10, num3, digitalThermometerSetPointDataFinalResult.ToleranceOfMaxReadingError_AnalogOutput.BindingString));
                    list.Add(new NPOIValue(sheetName, num2 + 11, num3, digitalThermometerSetPointDataFinalResult.MaxReadingErrorStr_AnalogOutput));
                    list.Add(new NPOIValue(sheetName, num2 + 12, num3, digitalThermometerSetPointDataFinalResult.ToleranceOfHysteresisError_AnalogOutput.BindingString));
                    list.Add(new NPOIValue(sheetName, num2 + 13, num3, digitalThermometerSetPointDataFinalResult.HysteresisErrorStr_AnalogOutput));
                }
                // A Passed value that is null counts as failed, so only an explicit true gives
                // Pass.
                CalibrationRecordTestItemStatus status = ((!digitalThermometerSetPointDataFinalResult.Passed.HasValue || !digitalThermometerSetPointDataFinalResult.Passed.Value) ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass);
                // The conclusion text goes to row 72, below the uncertainty rows 69 to 71, even
                // though it is written before them.
                list.Add(new NPOIValue(sheetName, num2 + 17, num3, GetCalItemSettingTxt(status, "Conclusion", true)));
                // When there is no uncertainty, rows 69 to 71 are left empty and this point is not
                // considered for the largest uncertainty.
                if (digitalThermometerSetPointDataFinalResult.Uncertainty != null)
                {
                    list.Add(new NPOIValue(sheetName, num2 + 14, num3, digitalThermometerSetPointDataFinalResult.UncertaintyString));
                    list.Add(new NPOIValue(sheetName, num2 + 14, num3 + 1, digitalThermometerSetPointDataFinalResult.Uncertainty.Uncertainty.Unit));
                    list.Add(new NPOIValue(sheetName, num2 + 15, num3, digitalThermometerSetPointDataFinalResult.Uncertainty.K));
                    // Builds text such as "U=0.12℃ , k=2" from the uncertainty string, its unit
                    // and K.
                    list.Add(new NPOIValue(sheetName, num2 + 16, num3, "U=" + digitalThermometerSetPointDataFinalResult.UncertaintyString + digitalThermometerSetPointDataFinalResult.Uncertainty.Uncertainty.Unit.ToString() + " , k=" + digitalThermometerSetPointDataFinalResult.Uncertainty.K.ToString()));
                    // Keeps the first point that has an uncertainty, then switches only to a
                    // strictly larger value, so a tie keeps the earlier index. The stored index
                    // always points to an entry whose Uncertainty is not null.
                    if (num == -1)
                    {
                        num = i;
                    }
                    else if (jJF1171_2007TestData.TestItemOfIndicator.SetPointDatas[num].Uncertainty.Uncertainty.Value < digitalThermometerSetPointDataFinalResult.Uncertainty.Uncertainty.Value)
                    {
                        num = i;
                    }
                }
                // Moves one column right so the unit cells line up beside their values in the same
                // rows.
                num3++;
                list.Add(new NPOIValue(sheetName, num2, num3, digitalThermometerSetPointDataFinalResult.TemperatureSetPoint.Unit));
                // The tolerance and value of the difference use MaxDifferenceUnitStr, and the
                // other indicator rows use the set point's temperature unit.
                list.Add(new NPOIValue(sheetName, num2 + 1, num3, digitalThermometerSetPointDataFinalResult.MaxDifferenceUnitStr));
                list.Add(new NPOIValue(sheetName, num2 + 2, num3, digitalThermometerSetPointDataFinalResult.MaxDifferenceUnitStr));
                list.Add(new NPOIValue(sheetName, num2 + 3, num3, digitalThermometerSetPointDataFinalResult.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, num2 + 4, num3, digitalThermometerSetPointDataFinalResult.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, num2 + 5, num3, digitalThermometerSetPointDataFinalResult.TemperatureSetPoint.Unit));
                list.Add(new NPOIValue(sheetName, num2 + 6, num3, digitalThermometerSetPointDataFinalResult.TemperatureSetPoint.Unit));
                // All seven analog-output rows take MaxReadingErrorUnitStr_AnalogOutput as their
                // unit.
                if (digitalThermometerInfo.IsDigitalThermometerOutputEnable)
                {
                    list.Add(new NPOIValue(sheetName, num2 + 7, num3, digitalThermometerSetPointDataFinalResult.MaxReadingErrorUnitStr_AnalogOutput));
                    list.Add(new NPOIValue(sheetName, num2 + 8, num3, digitalThermometerSetPointDataFinalResult.MaxReadingErrorUnitStr_AnalogOutput));
                    list.Add(new NPOIValue(sheetName, num2 + 9, num3, digitalThermometerSetPointDataFinalResult.MaxReadingErrorUnitStr_AnalogOutput));
                    list.Add(new NPOIValue(sheetName, num2 + 10, num3, digitalThermometerSetPointDataFinalResult.MaxReadingErrorUnitStr_AnalogOutput));
                    list.Add(new NPOIValue(sheetName, num2 + 11, num3, digitalThermometerSetPointDataFinalResult.MaxReadingErrorUnitStr_AnalogOutput));
                    list.Add(new NPOIValue(sheetName, num2 + 12, num3, digitalThermometerSetPointDataFinalResult.MaxReadingErrorUnitStr_AnalogOutput));
                    list.Add(new NPOIValue(sheetName, num2 + 13, num3, digitalThermometerSetPointDataFinalResult.MaxReadingErrorUnitStr_AnalogOutput));
                }
                // Round trip j of set point i goes into the same 8-column band as the summary,
                // with a block of 81 rows per round trip.
                for (int j = 0; j < digitalThermometerSetPointDataFinalResult.RoundTripSetPointData.Count; j++)
                {
                    DigitalThermometerRoundTripSetPointData digitalThermometerRoundTripSetPointData = digitalThermometerSetPointDataFinalResult.RoundTripSetPointData[j] as DigitalThermometerRoundTripSetPointData;
                    // Stops at the first round trip of another type, so later round trips of this
                    // point are not written.
                    if (digitalThermometerRoundTripSetPointData == null)
                    {
                        break;
                    }
                    // The round-trip base row is 86 for j = 0, 167 for j = 1 and 248 for j = 2.
                    int num4 = 86 + 81 * j;
                    // Recomputed from i because num3 was moved one column right above.
                    int startColumn = 5 + 8 * i;
                    if (i == 0)
                    {
                        // The unit label for round trip j goes 8 rows above its base, in column 7,
                        // and only from the first set point.
                        list.Add(new NPOIValue(sheetName, num4 - 8, 7, digitalThermometerRoundTripSetPointData.TemperatureSetPoint.Unit));
                    }
                    list.Add(new NPOIValue(sheetName, num4 - 6, startColumn, digitalThermometerRoundTripSetPointData.CalibrationPoint.BindingSetPoint));
                    // The ascending readings use columns startColumn to startColumn+3.
                    GetData_TestDataSinglePointInfo(list, digitalThermometerRoundTripSetPointData.AscSetPointData, sheetName, num4, startColumn);
                    // The descending readings start 4 columns to the right, so each point's band
                    // of 8 columns holds both directions; for point 0 that is columns 5 to 8 and 9
                    // to 12.
                    GetData_TestDataSinglePointInfo(list, digitalThermometerRoundTripSetPointData.DescSetPointData, sheetName, num4, startColumn + 4);
                    // Moves past the 47 reading rows. For j = 0 this gives 133, so the cells below
                    // land in rows 145, 147 and 148, between the helper's rows at 133+13 and
                    // 133+16.
                    num4 += 47;
                    list.Add(new NPOIValue(sheetName, 12 + num4, startColumn, digitalThermometerRoundTripSetPointData.MaxReadingErrorStr));
                    list.Add(new NPOIValue(sheetName, 12 + num4, startColumn + 2, digitalThermometerRoundTripSetPointData.TemperatureSetPoint.Unit));
                    list.Add(new NPOIValue(sheetName, 14 + num4, startColumn, digitalThermometerRoundTripSetPointData.ToleranceOfHysteresisError.BindingString));
                    list.Add(new NPOIValue(sheetName, 14 + num4, startColumn + 2, digitalThermometerRoundTripSetPointData.TemperatureSetPoint.Unit));
                    list.Add(new NPOIValue(sheetName, 15 + num4, startColumn, digitalThermometerRoundTripSetPointData.HysteresisErrorStr));
                    list.Add(new NPOIValue(sheetName, 15 + num4, startColumn + 2, digitalThermometerRoundTripSetPointData.TemperatureSetPoint.Unit));
                    // The analog-output round-trip values go one column right of the indicator
                    // values, and their output-signal units three columns right.
                    if (digitalThermometerInfo.IsDigitalThermometerOutputEnable)
                    {
                        list.Add(new NPOIValue(sheetName, 12 + num4, startColumn + 1, digitalThermometerRoundTripSetPointData.MaxReadingErrorStr_AnalogOutput));
                        // The unit is read from the round trip's own TestData.UUTInfo rather than
                        // from base.CalRecord.
                        list.Add(new NPOIValue(sheetName, 12 + num4, startColumn + 3, (digitalThermometerRoundTripSetPointData.TestData.UUTInfo as DigitalThermometerInfo).OutputSignal.Unit));
                        list.Add(new NPOIValue(sheetName, 14 + num4, startColumn + 1, digitalThermometerRoundTripSetPointData.ToleranceOfHysteresisError_AnalogOutput.BindingString));
                        list.Add(new NPOIValue(sheetName, 14 + num4, startColumn + 3, (digitalThermometerRoundTripSetPointData.TestData.UUTInfo as DigitalThermometerInfo).OutputSignal.Unit));
                        list.Add(new NPOIValue(sheetName, 15 + num4, startColumn + 1, digitalThermometerRoundTripSetPointData.HysteresisErrorStr_AnalogOutput));
                        list.Add(new NPOIValue(sheetName, 15 + num4, startColumn + 3, (digitalThermometerRoundTripSetPointData.TestData.UUTInfo as DigitalThermometerInfo).OutputSignal.Unit));
                    }
                }
            }
            // When at least one set point had an uncertainty, the largest one is written to the
            // sheet header: value and unit in row 16, K in row 17.
            if (num != -1)
            {
                list.Add(new NPOIValue(sheetName, 16, 2, jJF1171_2007TestData.TestItemOfIndicator.SetPointDatas[num].UncertaintyString));
                list.Add(new NPOIValue(sheetName, 16, 3, jJF1171_2007TestData.TestItemOfIndicator.SetPointDatas[num].Uncertainty.Uncertainty.Unit));
                list.Add(new NPOIValue(sheetName, 17, 2, jJF1171_2007TestData.TestItemOfIndicator.SetPointDatas[num].Uncertainty.K));
            }
            return list;
        }

        /// <summary>
        /// Appends one direction of a round trip to data and returns that same list. It writes the
        /// UUT readings from startRow, the reference readings from startRow+24, and then, 47 rows
        /// below startRow, the reference device details and computed results.
        /// </summary>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int startRow, int startColumn)
        {
            // The output flag comes from base.CalRecord, while the output units below come from
            // the set point's own TestData.UUTInfo.
            DigitalThermometerInfo digitalThermometerInfo = base.CalRecord.UUTInfo as DigitalThermometerInfo;
            DigitalThermometerSetPointData digitalThermometerSetPointData = sPBase as DigitalThermometerSetPointData;
            // A null direction or one of another type adds nothing and returns the list unchanged.
            if (digitalThermometerSetPointData == null)
            {
                return data;
            }
            data.Add(new NPOIValue(sheetName, startRow, startColumn, digitalThermometerSetPointData.TemperatureSetPoint.Unit));
            // Reading k goes to row startRow+1+k; the average is fixed at startRow+21, so more
            // than 20 readings would run into the average row.
            for (int i = 0; i < digitalThermometerSetPointData.UUTData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn, digitalThermometerSetPointData.UUTData[i].BindingString));
            }
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, digitalThermometerSetPointData.UUTAverageString));
            // The analog-output readings, their unit and their average share the rows of the UUT
            // readings, two columns to the right.
            if (digitalThermometerInfo.IsDigitalThermometerOutputEnable)
            {
                data.Add(new NPOIValue(sheetName, startRow, startColumn + 2, (digitalThermometerSetPointData.TestData.UUTInfo as DigitalThermometerInfo).OutputSignal.Unit));
                for (int j = 0; j < digitalThermometerSetPointData.AnalogOutputData.Count; j++)
                {
                    data.Add(new NPOIValue(sheetName, startRow + 1 + j, startColumn + 2, digitalThermometerSetPointData.AnalogOutputData[j].BindingString));
                }
                data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 2, digitalThermometerSetPointData.AnalogOutputAverageString));
            }
            // The reference block starts 24 rows below: unit at +24, readings from +25, and
            // average at +45.
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, digitalThermometerSetPointData.TemperatureSetPoint.Unit));
            for (int k = 0; k < digitalThermometerSetPointData.RefData.Count; k++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 25 + k, startColumn, digitalThermometerSetPointData.RefData[k].BindingString));
            }
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, digitalThermometerSetPointData.RefAverageString));
            // Moves to the detail block. With the round trip's base row 86, this gives 133, so
            // rows 133 to 150 hold the details and results.
            startRow += 47;
            // The device name cell is written only when a reference exists, while the other
            // reference cells below are always added and hold null when there is none.
            if (digitalThermometerSetPointData.Reference != null)
            {
                data.Add(new NPOIValue(sheetName, startRow, startColumn, digitalThermometerSetPointData.Reference?.DeviceName));
            }
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, digitalThermometerSetPointData.NominalRefEValueString));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn + 2, digitalThermometerSetPointData.NominalRefEValueUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, digitalThermometerSetPointData.RefDCValueString));
            // The sensitivity unit is written as the nominal unit over the temperature unit, for
            // example "mV/℃", and is left empty when the nominal value text is empty.
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn + 2, string.IsNullOrEmpty(digitalThermometerSetPointData.NominalRefEValueString) ? string.Empty : $"{digitalThermometerSetPointData.NominalRefEValueUnitString}/{digitalThermometerSetPointData.TemperatureSetPoint.Unit}"));
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, digitalThermometerSetPointData.Reference?.TempSensorGraduation));
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, digitalThermometerSetPointData.Reference?.TempGrade));
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, digitalThermometerSetPointData.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, digitalThermometerSetPointData.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, digitalThermometerSetPointData.Reference?.DueDate));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, digitalThermometerSetPointData.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn + 2, digitalThermometerSetPointData.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, digitalThermometerSetPointData.RealTemperatureDeviationString));
            // The deviation and the correction value share a row, in adjacent columns.
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 1, digitalThermometerSetPointData.RealTemperatureCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 2, digitalThermometerSetPointData.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, digitalThermometerSetPointData.ToleranceValue.BindingString));
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 2, digitalThermometerSetPointData.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn, digitalThermometerSetPointData.Delta_tString));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 2, digitalThermometerSetPointData.TemperatureSetPoint.Unit));
            if (digitalThermometerInfo.IsDigitalThermometerOutputEnable)
            {
                // The analog-output tolerance and error sit one column right of the temperature
                // tolerance and Delta_t, with the output unit at +3.
                data.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 1, digitalThermometerSetPointData.AnalogOutputToleranceValue.BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 3, (digitalThermometerSetPointData.TestData.UUTInfo as DigitalThermometerInfo).OutputSignal.Unit));
                data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 1, digitalThermometerSetPointData.AnalogOutputErrorString));
                data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 3, (digitalThermometerSetPointData.TestData.UUTInfo as DigitalThermometerInfo).OutputSignal.Unit));
            }
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn, digitalThermometerSetPointData.Corrected_tString));
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn + 2, digitalThermometerSetPointData.TemperatureSetPoint.Unit));
            // The correction value depends on the reference type: RefCorrectionValue for
            // TemperatureGauge, and ERefCorrectionValue for every other type.
            data.Add(new NPOIValue(sheetName, startRow + 16, startColumn, (digitalThermometerSetPointData.ReferenceType == TSetPointReferenceType.TemperatureGauge) ? digitalThermometerSetPointData.RefCorrectionValue : digitalThermometerSetPointData.ERefCorrectionValue));
            data.Add(new NPOIValue(sheetName, startRow + 16, startColumn + 2, digitalThermometerSetPointData.RefDataUnitString));
            // The start time, finish time and elapsed time share one row in three adjacent
            // columns; each is null when the value is missing.
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn, digitalThermometerSetPointData.StartTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 1, digitalThermometerSetPointData.FinishTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 2, digitalThermometerSetPointData.TestElapsedTime?.ToString()));
            return data;
        }
    }
}
