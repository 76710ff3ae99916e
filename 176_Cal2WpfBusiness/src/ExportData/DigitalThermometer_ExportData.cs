/*
 * Builds the spreadsheet cell values for a digital thermometer calibration record. Each override
 * starts from the list returned by TemperatureExportDataBase, or from an empty list, and appends
 * NPOIValue entries that pair a sheet name, a row, a column and a value. Most methods read the
 * device from CalRecord.UUTInfo as DigitalThermometerInfo and the results (TestData, GetTestData
 * or the passed testDataBase) as DigitalThermometerTestData. Where a method checks the test data
 * cast and it fails, that method returns the base list unchanged. IsDigitalThermometerOutputEnable
 * decides throughout whether analog-output cells are added. GetData_TestDataInfo hands each
 * ascending and descending reading block to GetData_TestDataSinglePointInfo, which appends into
 * the same list, and the cover summary uses GetStrValue to attach the first set point's unit.
 */
namespace Cal2.Wpf.Business.ExportData
{
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.TestData.Temperatures;
    using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
    using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
    using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.MetrologyBase;
    using Cal2.SpreadSheet.CertificateTemplate;
    using Cal2.Wpf.ModuleBase;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Declares no fields. Every value comes from the inherited members CalRecord, TestData,
    /// InfoSheetName and GetTestData, and from the arguments passed to the overrides.
    /// </summary>
    public class DigitalThermometer_ExportData : TemperatureExportDataBase, ITelveria
    {
        /// <summary>
        /// Appends UUT index cells in column 3 to the base list, at odd rows 13 to 27. Accuracy and
        /// resolution (rows 13 and 15) are added for any DigitalThermometerInfo. The six output
        /// rows are added only when IsDigitalThermometerOutputEnable is set. When UUTInfo is some
        /// other type, the base list is returned as is.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> infos = base.GetInfo_UUTInfo_UUTIndexInfo();
            DigitalThermometerInfo rtdInfo = CalRecord.UUTInfo as DigitalThermometerInfo;
            if (rtdInfo != null)
            {
                infos.Add(new NPOIValue(InfoSheetName, 13, 3, rtdInfo.Accuracy));
                infos.Add(new NPOIValue(InfoSheetName, 15, 3, rtdInfo.Resolution.ToString()));
                if (rtdInfo.IsDigitalThermometerOutputEnable)
                {
                    // The range text is built as "(LRV~URV)Unit": LRV 4, URV 20 and unit mA give
                    // "(4~20)mA". LRV, URV and unit are also written on their own in rows 19, 21
                    // and 23.
                    infos.Add(new NPOIValue(InfoSheetName, 17, 3, "(" + rtdInfo.OutputSignal.LRV + "~" + rtdInfo.OutputSignal.URV + ")" + rtdInfo.OutputSignal.Unit));
                    infos.Add(new NPOIValue(InfoSheetName, 19, 3, rtdInfo.OutputSignal.LRV.ToString()));
                    infos.Add(new NPOIValue(InfoSheetName, 21, 3, rtdInfo.OutputSignal.URV.ToString()));
                    infos.Add(new NPOIValue(InfoSheetName, 23, 3, rtdInfo.OutputSignal.Unit));
                    // The electrical accuracy value is wrapped as a full-scale percentage, so a
                    // value of 0.25 is written as "±(0.25%FS)".
                    infos.Add(new NPOIValue(InfoSheetName, 25, 3, string.Format("±({0}%FS)", rtdInfo.DigitalThermometerAccuracy.Value)));
                    infos.Add(new NPOIValue(InfoSheetName, 27, 3, rtdInfo.ElectricalResolution.ToString()));
                }
            }

            return infos;
        }

        /// <summary>
        /// Builds configuration cells in column 15 from a new list, so nothing from the base
        /// implementation is included. Neither cast is checked here, so UUTInfo must be a
        /// DigitalThermometerInfo and TestData a DigitalThermometerTestData for this method to
        /// complete.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<NPOIValue> infos = new List<NPOIValue>();
            DigitalThermometerInfo thermoInfo = CalRecord.UUTInfo as DigitalThermometerInfo;
            DigitalThermometerTestData data = TestData as DigitalThermometerTestData;

            infos.Add(new NPOIValue(InfoSheetName, 3, 15, data.SetPointUnitString));
            infos.Add(new NPOIValue(InfoSheetName, 7, 15, data.TestItemOfIndicator.CalibrationItemProfile.Cycles));
            // The point-division method is read from the profile cast to
            // TemperatureCalibrationProfile and is written as its ToString text.
            infos.Add(new NPOIValue(InfoSheetName, 9, 15, (data.Profile as Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationProfile).PointDivisionMethod.ToString()));
            infos.Add(new NPOIValue(InfoSheetName, 11, 15, data.TestItemOfIndicator.CalibrationItemProfile.Groups));
            infos.Add(new NPOIValue(InfoSheetName, 13, 15, data.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups));
            infos.Add(new NPOIValue(InfoSheetName, 15, 15, data.TestItemOfIndicator.SetPointDatas.Count));
            // Row 18 always gets a numeric flag for the analog output: 1 when enabled, 0
            // otherwise.
            if (thermoInfo.IsDigitalThermometerOutputEnable)
            {
                infos.Add(new NPOIValue(InfoSheetName, 18, 15, 1));
            }
            else
            {
                infos.Add(new NPOIValue(InfoSheetName, 18, 15, 0));
            }
            
            // Switch cycles and switch point count (rows 25 and 27) are written only when the
            // switch item's status is not NotCalibration. Otherwise both cells get 0.
            if (data.TestItemOfSwitch.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration)
            {
                infos.Add(new NPOIValue(InfoSheetName, 25, 15, data.TestItemOfSwitch.CalibrationItemProfile.Cycles));
                infos.Add(new NPOIValue(InfoSheetName, 27, 15, data.TestItemOfSwitch.SetPointDatas.Count));
            }
            else
            {
                infos.Add(new NPOIValue(InfoSheetName, 25, 15, 0));
                infos.Add(new NPOIValue(InfoSheetName, 27, 15, 0));
            }

            return infos;
        }

        /// <summary>
        /// Appends setting texts in column 39 and notes in column 40 to the base list, then reuses
        /// column 39 for error and tolerance strings from row 25. Rows are offsets from startRow,
        /// so each block is anchored by that one value. When TestData is not
        /// DigitalThermometerTestData, the base list is returned unchanged.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> infos = base.GetInfo_CalibrationResultInfo();
            DigitalThermometerInfo thermoInfo = CalRecord.UUTInfo as DigitalThermometerInfo;
            DigitalThermometerTestData data = TestData as DigitalThermometerTestData;
            if (data != null)
            {
                int startRow = 3;
                int startColumn = 39;

                // Setting texts go in rows 5 to 18 (startRow 3 plus 2 to 15). Indicator items take
                // rows 5 to 7. Analog-output items take rows 8 to 10, only when output is enabled.
                // Switch items take rows 11 to 13, and the optional checks follow.
                infos.Add(new NPOIValue(InfoSheetName, startRow + 2, startColumn, GetCalItemSettingTxt(data.TestItemOfIndicator.TestItemOfReadingError)));
                infos.Add(new NPOIValue(InfoSheetName, startRow + 3, startColumn, GetCalItemSettingTxt(data.TestItemOfIndicator.TestItemOfHysteresisError)));
                infos.Add(new NPOIValue(InfoSheetName, startRow + 4, startColumn, GetCalItemSettingTxt(data.TestItemOfIndicator.TestItemOfDataDifference)));

                if (thermoInfo.IsDigitalThermometerOutputEnable)
                {
                    infos.Add(new NPOIValue(InfoSheetName, startRow + 5, startColumn, GetCalItemSettingTxt(data.TestItemOfIndicator.TestItemOfError_AnalogOutput)));
                    infos.Add(new NPOIValue(InfoSheetName, startRow + 6, startColumn, GetCalItemSettingTxt(data.TestItemOfIndicator.TestItemOfHysteresisError_AnalogOutput)));
                    infos.Add(new NPOIValue(InfoSheetName, startRow + 7, startColumn, GetCalItemSettingTxt(data.TestItemOfIndicator.TestItemOfDataDifference_AnalogOutput)));
                }
                
                infos.Add(new NPOIValue(InfoSheetName, startRow + 8, startColumn, GetCalItemSettingTxt(data.TestItemOfSwitch.TestItemOfSetPointError)));
                infos.Add(new NPOIValue(InfoSheetName, startRow + 9, startColumn, GetCalItemSettingTxt(data.TestItemOfSwitch.TestItemOfDifferentialGap)));
                infos.Add(new NPOIValue(InfoSheetName, startRow + 10, startColumn, GetCalItemSettingTxt(data.TestItemOfSwitch.TestItemOfSwitchRepeatabilityError)));

                // The appearance, function and insulation items are optional. Each is skipped when
                // null, which leaves its row (14, 15, 16 or 18) unwritten.
                if (data.TestItemOfAppearanceCheck != null)
                    infos.Add(new NPOIValue(InfoSheetName, startRow + 11, startColumn, GetCalItemSettingTxt(data.TestItemOfAppearanceCheck)));
                if (data.TestItemOfFunctionCheck != null)
                    infos.Add(new NPOIValue(InfoSheetName, startRow + 12, startColumn, GetCalItemSettingTxt(data.TestItemOfFunctionCheck)));
                if (data.TestItemOfInsulationResistance != null)
                {
                    infos.Add(new NPOIValue(InfoSheetName, startRow + 13, startColumn, GetCalItemSettingTxt(data.TestItemOfInsulationResistance)));
                    // Row 17 gets the measured insulation resistance. A NaN value is written as an
                    // empty string instead of the text "NaN" that double.ToString would give.
                    infos.Add(new NPOIValue(InfoSheetName, startRow + 14, startColumn, double.IsNaN(data.TestItemOfInsulationResistance.Value) ? "" : data.TestItemOfInsulationResistance.Value.ToString()));
                }
                if (data.TestItemOfInsulationStrength != null)
                    infos.Add(new NPOIValue(InfoSheetName, startRow + 15, startColumn, GetCalItemSettingTxt(data.TestItemOfInsulationStrength)));

                // Notes mirror the setting rows one column to the right, in column 40, under the
                // same conditions. The insulation resistance value in row 17 has no note beside
                // it.
                infos.Add(new NPOIValue(InfoSheetName, startRow + 2, startColumn + 1, data.TestItemOfIndicator.TestItemOfReadingError.Note));
                infos.Add(new NPOIValue(InfoSheetName, startRow + 3, startColumn + 1, data.TestItemOfIndicator.TestItemOfHysteresisError.Note));
                infos.Add(new NPOIValue(InfoSheetName, startRow + 4, startColumn + 1, data.TestItemOfIndicator.TestItemOfDataDifference.Note));

                if (thermoInfo.IsDigitalThermometerOutputEnable)
                {
                    infos.Add(new NPOIValue(InfoSheetName, startRow + 5, startColumn + 1, data.TestItemOfIndicator.TestItemOfError_AnalogOutput.Note));
                    infos.Add(new NPOIValue(InfoSheetName, startRow + 6, startColumn + 1, data.TestItemOfIndicator.TestItemOfHysteresisError_AnalogOutput.Note));
                    infos.Add(new NPOIValue(InfoSheetName, startRow + 7, startColumn + 1, data.TestItemOfIndicator.TestItemOfDataDifference_AnalogOutput.Note));
                }
                infos.Add(new NPOIValue(InfoSheetName, startRow + 8, startColumn + 1, data.TestItemOfSwitch.TestItemOfSetPointError.Note));
                infos.Add(new NPOIValue(InfoSheetName, startRow + 9, startColumn + 1, data.TestItemOfSwitch.TestItemOfDifferentialGap.Note));
                infos.Add(new NPOIValue(InfoSheetName, startRow + 10, startColumn + 1, data.TestItemOfSwitch.TestItemOfSwitchRepeatabilityError.Note));

                if (data.TestItemOfAppearanceCheck != null)
                    infos.Add(new NPOIValue(InfoSheetName, startRow + 11, startColumn + 1, data.TestItemOfAppearanceCheck.Note));
                if (data.TestItemOfFunctionCheck != null)
                    infos.Add(new NPOIValue(InfoSheetName, startRow + 12, startColumn + 1, data.TestItemOfFunctionCheck.Note));
                if (data.TestItemOfInsulationResistance != null)
                    infos.Add(new NPOIValue(InfoSheetName, startRow + 13, startColumn + 1, data.TestItemOfInsulationResistance.Note));
                if (data.TestItemOfInsulationStrength != null)
                    infos.Add(new NPOIValue(InfoSheetName, startRow + 15, startColumn + 1, data.TestItemOfInsulationStrength.Note));

                // The second block restarts at row 23, so its entries land in rows 25 to 44 of
                // column 39, with each item's error string followed by its tolerance string.
                // Analog rows 31 to 36 are skipped when output is disabled. The switch rows keep
                // their fixed positions 37 to 44 either way.
                startRow = 23;
                infos.Add(new NPOIValue(InfoSheetName, startRow + 2, startColumn, data.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                infos.Add(new NPOIValue(InfoSheetName, startRow + 3, startColumn, data.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                infos.Add(new NPOIValue(InfoSheetName, startRow + 4, startColumn, data.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                infos.Add(new NPOIValue(InfoSheetName, startRow + 5, startColumn, data.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                infos.Add(new NPOIValue(InfoSheetName, startRow + 6, startColumn, data.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                infos.Add(new NPOIValue(InfoSheetName, startRow + 7, startColumn, data.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));

                if (thermoInfo.IsDigitalThermometerOutputEnable)
                {
                    infos.Add(new NPOIValue(InfoSheetName, startRow + 8, startColumn, data.TestItemOfIndicator.TestItemOfError_AnalogOutput.ErrorStr));
                    infos.Add(new NPOIValue(InfoSheetName, startRow + 9, startColumn, data.TestItemOfIndicator.TestItemOfError_AnalogOutput.Tolerance.BindingString));
                    infos.Add(new NPOIValue(InfoSheetName, startRow + 10, startColumn, data.TestItemOfIndicator.TestItemOfHysteresisError_AnalogOutput.ErrorStr));
                    infos.Add(new NPOIValue(InfoSheetName, startRow + 11, startColumn, data.TestItemOfIndicator.TestItemOfHysteresisError_AnalogOutput.Tolerance.BindingString));
                    infos.Add(new NPOIValue(InfoSheetName, startRow + 12, startColumn, data.TestItemOfIndicator.TestItemOfDataDifference_AnalogOutput.ErrorStr));
                    infos.Add(new NPOIValue(InfoSheetName, startRow + 13, startColumn, data.TestItemOfIndicator.TestItemOfDataDifference_AnalogOutput.Tolerance.BindingString));
                }
                infos.Add(new NPOIValue(InfoSheetName, startRow + 14, startColumn, data.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr));
                infos.Add(new NPOIValue(InfoSheetName, startRow + 15, startColumn, data.TestItemOfSwitch.TestItemOfSetPointError.Tolerance.BindingString));
                infos.Add(new NPOIValue(InfoSheetName, startRow + 16, startColumn, data.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr));
                // The differential gap writes its lower and upper tolerance strings as well as the
                // combined binding string. It therefore takes four rows (39 to 42) where the other
                // items take two.
                infos.Add(new NPOIValue(InfoSheetName, startRow + 17, startColumn, data.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.LowerString));
                infos.Add(new NPOIValue(InfoSheetName, startRow + 18, startColumn, data.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.UpperString));
                infos.Add(new NPOIValue(InfoSheetName, startRow + 19, startColumn, data.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.BindingString));
                infos.Add(new NPOIValue(InfoSheetName, startRow + 20, startColumn, data.TestItemOfSwitch.TestItemOfSwitchRepeatabilityError.ErrorStr));
                infos.Add(new NPOIValue(InfoSheetName, startRow + 21, startColumn, data.TestItemOfSwitch.TestItemOfSwitchRepeatabilityError.Tolerance.BindingString));

            }

            return infos;
        }

        /// <summary>
        /// Writes one row per set point from row 3, in three column groups. Indicator readings go
        /// in columns 43 to 45, analog output in 46 to 48, and switch points in 49 to 51. Each
        /// group holds the set point, then two result strings for that point.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            List<NPOIValue> infos = base.GetInfo_CalibrationResultData();
            DigitalThermometerInfo rtdInfo = CalRecord.UUTInfo as DigitalThermometerInfo;
            // Only the test data cast is checked here. The output check further down reads rtdInfo
            // directly, so UUTInfo must be a DigitalThermometerInfo.
            DigitalThermometerTestData data = TestData as DigitalThermometerTestData;
            if (data == null)
                return infos;

            int startRow = 3;
            int startColumn = 43;

            for (int i = 0; i < data.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                var dPoint = data.TestItemOfIndicator.SetPointDatas[i] as DigitalThermometerSetPointDataFinalResult;
                // The loop stops at the first set point that is not
                // DigitalThermometerSetPointDataFinalResult, so points after it are not written
                // even if they have the right type.
                if (dPoint == null)
                {
                    break;
                }
                infos.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn, dPoint.CalibrationPoint.BindingSetPoint));
                // Only the first round trip of each point supplies the ascending and descending
                // deltas. A side that is null, or not ThermometerSetPointDataBase, leaves its cell
                // unwritten.
                var asc = dPoint.RoundTripSetPointData.FirstOrDefault().AscSetPointData as ThermometerSetPointDataBase;
                var desc = dPoint.RoundTripSetPointData.FirstOrDefault().DescSetPointData as ThermometerSetPointDataBase;
                if (asc != null)
                    infos.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn + 1, asc.Delta_tString));
                if (desc != null)
                    infos.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn + 2, desc.Delta_tString));
            }
            // The analog block walks the same indicator points again but casts the sides to
            // DigitalThermometerSetPointData to reach AnalogOutputErrorString. When output is
            // disabled the whole block is skipped, and columns 46 to 48 stay empty.
            if (rtdInfo.IsDigitalThermometerOutputEnable)
            {
                startColumn = 46;
                for (int i = 0; i < data.TestItemOfIndicator.SetPointDatas.Count; i++)
                {
                    var dPoint = data.TestItemOfIndicator.SetPointDatas[i] as DigitalThermometerSetPointDataFinalResult;
                    if (dPoint == null)
                    {
                        break;
                    }
                    infos.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn, dPoint.CalibrationPoint.BindingSetPoint));
                    var asc = dPoint.RoundTripSetPointData.FirstOrDefault().AscSetPointData as DigitalThermometerSetPointData;
                    var desc = dPoint.RoundTripSetPointData.FirstOrDefault().DescSetPointData as DigitalThermometerSetPointData;
                    if (asc != null)
                        infos.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn + 1, asc.AnalogOutputErrorString));
                    if (desc != null)
                        infos.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn + 2, desc.AnalogOutputErrorString));
                }
            }
            // Switch points reuse the rows from 3. A record with 2 indicator points and 3 switch
            // points fills rows 3 to 4 in columns 43 to 45 and rows 3 to 5 in columns 49 to 51.
            startColumn = 49;
            for (int i = 0; i < data.TestItemOfSwitch.SetPointDatas.Count; i++)
            {
                var dPoint = data.TestItemOfSwitch.SetPointDatas[i] as DigitalThermometerSwitchSetPointData;
                if (dPoint == null)
                {
                    break;
                }
                infos.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn, dPoint.CalibrationPoint.BindingSetPoint));
                infos.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn + 1, dPoint.SetPointErrorString));
                infos.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn + 2, dPoint.DifferentialGapString));
            }
            return infos;
        }

        /// <summary>
        /// Adds a per-item summary for one test data sheet on top of the base list. Error and
        /// tolerance strings go in column 2 (analog in column 3), and setting texts go in columns 6
        /// and 7. Rows 2 to 7 are shared by each indicator item and its analog counterpart, which
        /// sit side by side.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> infos = base.GetData_TestItemInfo(testDataBase, sheetName);
            DigitalThermometerInfo rtdInfo = CalRecord.UUTInfo as DigitalThermometerInfo;
            // Reads the passed test data, not the TestData property. The same layout is therefore
            // written for whichever test data object and sheet name the caller supplies.
            DigitalThermometerTestData data = testDataBase as DigitalThermometerTestData;

            if (data != null)
            {
                infos.Add(new NPOIValue(sheetName, 2, 2, data.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                infos.Add(new NPOIValue(sheetName, 3, 2, data.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                infos.Add(new NPOIValue(sheetName, 4, 2, data.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                infos.Add(new NPOIValue(sheetName, 5, 2, data.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                infos.Add(new NPOIValue(sheetName, 6, 2, data.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                infos.Add(new NPOIValue(sheetName, 7, 2, data.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));

                if (rtdInfo.IsDigitalThermometerOutputEnable)
                {
                    infos.Add(new NPOIValue(sheetName, 2, 3, data.TestItemOfIndicator.TestItemOfError_AnalogOutput.ErrorStr));
                    infos.Add(new NPOIValue(sheetName, 3, 3, data.TestItemOfIndicator.TestItemOfError_AnalogOutput.Tolerance.BindingString));
                    infos.Add(new NPOIValue(sheetName, 4, 3, data.TestItemOfIndicator.TestItemOfHysteresisError_AnalogOutput.ErrorStr));
                    infos.Add(new NPOIValue(sheetName, 5, 3, data.TestItemOfIndicator.TestItemOfHysteresisError_AnalogOutput.Tolerance.BindingString));
                    infos.Add(new NPOIValue(sheetName, 6, 3, data.TestItemOfIndicator.TestItemOfDataDifference_AnalogOutput.ErrorStr));
                    infos.Add(new NPOIValue(sheetName, 7, 3, data.TestItemOfIndicator.TestItemOfDataDifference_AnalogOutput.Tolerance.BindingString));
                }

                // Switch results continue down column 2 in rows 8 to 15. Row 13 holds the value
                // returned by GetMaxDeadBandDeviation, the same source the cover uses for its dead
                // band item.
                infos.Add(new NPOIValue(sheetName, 8, 2, data.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr));
                infos.Add(new NPOIValue(sheetName, 9, 2, data.TestItemOfSwitch.TestItemOfSetPointError.Tolerance.BindingString));
                infos.Add(new NPOIValue(sheetName, 10, 2, data.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr));
                infos.Add(new NPOIValue(sheetName, 11, 2, data.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.LowerString));
                infos.Add(new NPOIValue(sheetName, 12, 2, data.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.UpperString));
                infos.Add(new NPOIValue(sheetName, 13, 2, data.TestItemOfSwitch.GetMaxDeadBandDeviation()));
                infos.Add(new NPOIValue(sheetName, 14, 2, data.TestItemOfSwitch.TestItemOfSwitchRepeatabilityError.ErrorStr));
                infos.Add(new NPOIValue(sheetName, 15, 2, data.TestItemOfSwitch.TestItemOfSwitchRepeatabilityError.Tolerance.BindingString));

                // Indicator setting texts go in column 6, rows 2 to 4, and analog ones in column 7
                // in the same rows. Switch setting texts go back in column 6, rows 5 to 7.
                infos.Add(new NPOIValue(sheetName, 2, 6, GetCalItemSettingTxt(data.TestItemOfIndicator.TestItemOfReadingError)));
                infos.Add(new NPOIValue(sheetName, 3, 6, GetCalItemSettingTxt(data.TestItemOfIndicator.TestItemOfHysteresisError)));
                infos.Add(new NPOIValue(sheetName, 4, 6, GetCalItemSettingTxt(data.TestItemOfIndicator.TestItemOfDataDifference)));

                if (rtdInfo.IsDigitalThermometerOutputEnable)
                {
                    infos.Add(new NPOIValue(sheetName, 2, 7, GetCalItemSettingTxt(data.TestItemOfIndicator.TestItemOfError_AnalogOutput)));
                    infos.Add(new NPOIValue(sheetName, 3, 7, GetCalItemSettingTxt(data.TestItemOfIndicator.TestItemOfHysteresisError_AnalogOutput)));
                    infos.Add(new NPOIValue(sheetName, 4, 7, GetCalItemSettingTxt(data.TestItemOfIndicator.TestItemOfDataDifference_AnalogOutput)));
                }

                infos.Add(new NPOIValue(sheetName, 5, 6, GetCalItemSettingTxt(data.TestItemOfSwitch.TestItemOfSetPointError)));
                infos.Add(new NPOIValue(sheetName, 6, 6, GetCalItemSettingTxt(data.TestItemOfSwitch.TestItemOfDifferentialGap)));
                infos.Add(new NPOIValue(sheetName, 7, 6, GetCalItemSettingTxt(data.TestItemOfSwitch.TestItemOfSwitchRepeatabilityError)));
            }

            return infos;
        }

        /// <summary>
        /// Writes the detailed per-point test data for one sheet. Each indicator point gets a
        /// summary block in rows 146 to 168. Each of its round trips gets a reading block in an
        /// 81-row band based at row 182. Each switch point gets a block from row 32. Every point
        /// takes 8 columns, and the point with the largest uncertainty is copied to rows 16 and 17.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> infos = base.GetData_TestDataInfo(testDataBase, sheetName);
            DigitalThermometerInfo rtdInfo = CalRecord.UUTInfo as DigitalThermometerInfo;
            DigitalThermometerTestData data = testDataBase as DigitalThermometerTestData;
            if (data == null)
                return infos;
            // startNum stays -1 until a point with a non-null Uncertainty is seen. From then on it
            // is the index of the point with the largest uncertainty value so far.
            int startNum = -1;
            for (int i = 0; i < data.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                var dPoint = data.TestItemOfIndicator.SetPointDatas[i] as DigitalThermometerSetPointDataFinalResult;
                if (dPoint == null)
                {
                    break;
                }
                // startRow and startColumn are declared inside the loop because the round-trip
                // loop below overwrites both, and each point must start from its own values. Point
                // i starts at column 5 + 8 × i, so points 0, 1 and 2 start at columns 5, 13 and
                // 21.
                int startRow = 151;
                int startColumn = 5 + 8 * i;

                // The unit label at row 146, column 7 is written once, from the first point.
                if (i == 0)
                    infos.Add(new NPOIValue(sheetName, startRow - 5, 7, dPoint.TemperatureSetPoint.Unit));

                infos.Add(new NPOIValue(sheetName, startRow - 3, startColumn, dPoint.CalibrationPoint.BindingSetPoint));

                // Summary values run down rows 151 to 157 in the point's first column. Analog rows
                // 158 to 164 follow only when output is enabled.
                infos.Add(new NPOIValue(sheetName, startRow, startColumn, dPoint.AverageString));
                infos.Add(new NPOIValue(sheetName, startRow + 1, startColumn, dPoint.ToleranceOfDifference.BindingString));
                infos.Add(new NPOIValue(sheetName, startRow + 2, startColumn, dPoint.DifferenceString));
                infos.Add(new NPOIValue(sheetName, startRow + 3, startColumn, dPoint.ToleranceOfMaxReadingError.BindingString));
                infos.Add(new NPOIValue(sheetName, startRow + 4, startColumn, dPoint.MaxReadingErrorStr));
                infos.Add(new NPOIValue(sheetName, startRow + 5, startColumn, dPoint.ToleranceOfHysteresisError.BindingString));
                infos.Add(new NPOIValue(sheetName, startRow + 6, startColumn, dPoint.HysteresisErrorStr));
                if (rtdInfo.IsDigitalThermometerOutputEnable)
                {
                    infos.Add(new NPOIValue(sheetName, startRow + 7, startColumn, dPoint.AverageString_AnalogOutput));
                    infos.Add(new NPOIValue(sheetName, startRow + 8, startColumn, dPoint.ToleranceOfDifference_AnalogOutput.BindingString));
                    infos.Add(new NPOIValue(sheetName, startRow + 9, startColumn, dPoint.DifferenceString_AnalogOutput));
                    infos.Add(new NPOIValue(sheetName, startRow + 10, startColumn, dPoint.ToleranceOfMaxReadingError_AnalogOutput.BindingString));
                    infos.Add(new NPOIValue(sheetName, startRow + 11, startColumn, dPoint.MaxReadingErrorStr_AnalogOutput));
                    infos.Add(new NPOIValue(sheetName, startRow + 12, startColumn, dPoint.ToleranceOfHysteresisError_AnalogOutput.BindingString));
                    infos.Add(new NPOIValue(sheetName, startRow + 13, startColumn, dPoint.HysteresisErrorStr_AnalogOutput));
                }

                // Any Passed value other than true maps to UnPass. The conclusion text for that
                // status goes in row 168.
                CalibrationRecordTestItemStatus status = dPoint.Passed == true ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;

                infos.Add(new NPOIValue(sheetName, startRow + 17, startColumn, GetCalItemSettingTxt(status, "Conclusion", true)));
                // Uncertainty value, unit, k and a combined text fill rows 165 to 167. An
                // uncertainty string "0.12", unit text "°C" and k 2 give "U=0.12°C , k=2". Points
                // without an uncertainty leave these rows empty and are left out of the search for
                // the largest.
                if (dPoint.Uncertainty != null)
                {
                    infos.Add(new NPOIValue(sheetName, startRow + 14, startColumn, dPoint.UncertaintyString));
                    infos.Add(new NPOIValue(sheetName, startRow + 14, startColumn + 1, dPoint.Uncertainty.Uncertainty.Unit));
                    infos.Add(new NPOIValue(sheetName, startRow + 15, startColumn, dPoint.Uncertainty.K));
                    infos.Add(new NPOIValue(sheetName, startRow + 16, startColumn, "U=" + dPoint.UncertaintyString + dPoint.Uncertainty.Uncertainty.Unit.ToString() + " , k=" + dPoint.Uncertainty.K.ToString()));
                    if (startNum == -1)
                    {
                        startNum = i;
                    }
                    else
                    {
                        // A strict less-than keeps the earlier point on ties: uncertainty values
                        // 0.2, 0.5 and 0.5 for points 0, 1 and 2 leave startNum at 1. The indexed
                        // point always has a non-null Uncertainty, because startNum is only ever
                        // set from such points.
                        if (data.TestItemOfIndicator.SetPointDatas[startNum].Uncertainty.Uncertainty.Value < dPoint.Uncertainty.Uncertainty.Value)
                        {
                            startNum = i;
                        }
                    }
                }

                // Shifting one column right puts a unit label beside each summary value. The
                // difference and its tolerance use MaxDifferenceUnitStr. The other indicator rows
                // use the set point unit. All analog rows use MaxReadingErrorUnitStr_AnalogOutput.
                startColumn += 1;
                infos.Add(new NPOIValue(sheetName, startRow, startColumn, dPoint.TemperatureSetPoint.Unit));
                infos.Add(new NPOIValue(sheetName, startRow + 1, startColumn, dPoint.MaxDifferenceUnitStr));
                infos.Add(new NPOIValue(sheetName, startRow + 2, startColumn, dPoint.MaxDifferenceUnitStr));
                infos.Add(new NPOIValue(sheetName, startRow + 3, startColumn, dPoint.TemperatureSetPoint.Unit));
                infos.Add(new NPOIValue(sheetName, startRow + 4, startColumn, dPoint.TemperatureSetPoint.Unit));
                infos.Add(new NPOIValue(sheetName, startRow + 5, startColumn, dPoint.TemperatureSetPoint.Unit));
                infos.Add(new NPOIValue(sheetName, startRow + 6, startColumn, dPoint.TemperatureSetPoint.Unit));
                if (rtdInfo.IsDigitalThermometerOutputEnable)
                {
                    infos.Add(new NPOIValue(sheetName, startRow + 7, startColumn, dPoint.MaxReadingErrorUnitStr_AnalogOutput));
                    infos.Add(new NPOIValue(sheetName, startRow + 8, startColumn, dPoint.MaxReadingErrorUnitStr_AnalogOutput));
                    infos.Add(new NPOIValue(sheetName, startRow + 9, startColumn, dPoint.MaxReadingErrorUnitStr_AnalogOutput));
                    infos.Add(new NPOIValue(sheetName, startRow + 10, startColumn, dPoint.MaxReadingErrorUnitStr_AnalogOutput));
                    infos.Add(new NPOIValue(sheetName, startRow + 11, startColumn, dPoint.MaxReadingErrorUnitStr_AnalogOutput));
                    infos.Add(new NPOIValue(sheetName, startRow + 12, startColumn, dPoint.MaxReadingErrorUnitStr_AnalogOutput));
                    infos.Add(new NPOIValue(sheetName, startRow + 13, startColumn, dPoint.MaxReadingErrorUnitStr_AnalogOutput));
                }

                // Each round trip j gets its own 81-row band: j = 0 is based at row 182 and j = 1
                // at row 263. The loop stops at the first round trip that is not
                // DigitalThermometerRoundTripSetPointData.
                for (int j = 0; j < dPoint.RoundTripSetPointData.Count; j++)
                {
                    var roundTripData = dPoint.RoundTripSetPointData[j] as DigitalThermometerRoundTripSetPointData;
                    if (roundTripData == null)
                    {
                        break;
                    }
                    startRow = 182 + 81 * j;
                    startColumn = 5 + 8 * i;
                    if (i == 0)
                        infos.Add(new NPOIValue(sheetName, startRow - 8, 7, roundTripData.TemperatureSetPoint.Unit));
                    infos.Add(new NPOIValue(sheetName, startRow - 6, startColumn, roundTripData.CalibrationPoint.BindingSetPoint));
                    // The ascending side fills the point's first four columns and the descending
                    // side the next four, which is why points sit 8 columns apart. Both calls
                    // append directly into infos.
                    GetData_TestDataSinglePointInfo(infos, roundTripData.AscSetPointData, sheetName, startRow, startColumn);
                    GetData_TestDataSinglePointInfo(infos, roundTripData.DescSetPointData, sheetName, startRow, startColumn + 4);
                    // startRow moves 47 rows down, the same offset the single-point helper adds to
                    // reach its details block. The helper leaves rows 12, 14 and 15 of that block
                    // free, so the results written here do not collide with it. For j = 0 they
                    // land in rows 241, 243 and 244.
                    startRow += 47;

                    infos.Add(new NPOIValue(sheetName, 12 + startRow, startColumn, roundTripData.MaxReadingErrorStr));
                    infos.Add(new NPOIValue(sheetName, 12 + startRow, startColumn + 2, roundTripData.TemperatureSetPoint.Unit));
                    infos.Add(new NPOIValue(sheetName, 14 + startRow, startColumn, roundTripData.ToleranceOfHysteresisError.BindingString));
                    infos.Add(new NPOIValue(sheetName, 14 + startRow, startColumn + 2, roundTripData.TemperatureSetPoint.Unit));
                    infos.Add(new NPOIValue(sheetName, 15 + startRow, startColumn, roundTripData.HysteresisErrorStr));
                    infos.Add(new NPOIValue(sheetName, 15 + startRow, startColumn + 2, roundTripData.TemperatureSetPoint.Unit));
                    if (rtdInfo.IsDigitalThermometerOutputEnable)
                    {
                        infos.Add(new NPOIValue(sheetName, 12 + startRow, startColumn + 1, roundTripData.MaxReadingErrorStr_AnalogOutput));
                        // The analog unit is read from the round trip's own TestData.UUTInfo
                        // rather than from CalRecord.UUTInfo, so that object must also be a
                        // DigitalThermometerInfo.
                        infos.Add(new NPOIValue(sheetName, 12 + startRow, startColumn + 3, (roundTripData.TestData.UUTInfo as DigitalThermometerInfo).OutputSignal.Unit));
                        infos.Add(new NPOIValue(sheetName, 14 + startRow, startColumn + 1, roundTripData.ToleranceOfHysteresisError_AnalogOutput.BindingString));
                        infos.Add(new NPOIValue(sheetName, 14 + startRow, startColumn + 3, (roundTripData.TestData.UUTInfo as DigitalThermometerInfo).OutputSignal.Unit));
                        infos.Add(new NPOIValue(sheetName, 15 + startRow, startColumn + 1, roundTripData.HysteresisErrorStr_AnalogOutput));
                        infos.Add(new NPOIValue(sheetName, 15 + startRow, startColumn + 3, (roundTripData.TestData.UUTInfo as DigitalThermometerInfo).OutputSignal.Unit));
                    }
                }
            }
            // The largest uncertainty found above goes to rows 16 and 17 near the top of the
            // sheet. Nothing is written there when no point had an uncertainty.
            if (startNum != -1)
            {
                infos.Add(new NPOIValue(sheetName, 16, 2, data.TestItemOfIndicator.SetPointDatas[startNum].UncertaintyString));
                infos.Add(new NPOIValue(sheetName, 16, 3, data.TestItemOfIndicator.SetPointDatas[startNum].Uncertainty.Uncertainty.Unit));
                infos.Add(new NPOIValue(sheetName, 17, 2, data.TestItemOfIndicator.SetPointDatas[startNum].Uncertainty.K));
            }

            // For switch point i, the high switching readings sit in column 4 + 8 × i and the low
            // ones four columns to the right. Both start at row 41, and their averages go in row
            // 61. The loop stops at the first point that is not
            // DigitalThermometerSwitchSetPointData.
            for (int i = 0; i < data.TestItemOfSwitch.SetPointDatas.Count; i++)
            {
                var dPoint = data.TestItemOfSwitch.SetPointDatas[i] as DigitalThermometerSwitchSetPointData;
                if (dPoint == null)
                {
                    break;
                }
                int startRow = 40;
                int startColumn = 4 + 8 * i;
                if (i == 0)
                    infos.Add(new NPOIValue(sheetName, startRow - 8, 6, dPoint.TemperatureSetPoint.Unit));
                infos.Add(new NPOIValue(sheetName, startRow - 6, startColumn, dPoint.CalibrationPoint.BindingSetPoint));
                infos.Add(new NPOIValue(sheetName, startRow, startColumn, dPoint.TemperatureSetPoint.Unit));
                // Readings are written one per row from row 41. The average always goes to row 61,
                // whatever the number of readings.
                for (int j = 0; j < dPoint.HighSwitchingValue.Count; j++)
                {
                    infos.Add(new NPOIValue(sheetName, startRow + 1 + j, startColumn, dPoint.HighSwitchingValue[j].BindingString));
                }
                infos.Add(new NPOIValue(sheetName, startRow + 21, startColumn, dPoint.HighSwitchingValueAverageString));

                startColumn = 8 + 8 * i;
                infos.Add(new NPOIValue(sheetName, startRow, startColumn, dPoint.TemperatureSetPoint.Unit));
                for (int j = 0; j < dPoint.LowSwitchingValue.Count; j++)
                {
                    infos.Add(new NPOIValue(sheetName, startRow + 1 + j, startColumn, dPoint.LowSwitchingValue[j].BindingString));
                }
                infos.Add(new NPOIValue(sheetName, startRow + 21, startColumn, dPoint.LowSwitchingValueAverageString));
                // From row 63 come the reference device details (rows 63 to 68), then the results
                // (rows 69 to 80), with each unit two columns to the right of its value. Reference
                // is read with ?., so a missing reference still adds these cells with null values.
                startRow += 23;
                startColumn = 4 + 8 * i;
                infos.Add(new NPOIValue(sheetName, startRow, startColumn, dPoint.Reference?.DeviceName));
                infos.Add(new NPOIValue(sheetName, startRow + 1, startColumn, dPoint.Reference?.TempSensorGraduation));
                infos.Add(new NPOIValue(sheetName, startRow + 2, startColumn, dPoint.Reference?.TempGrade));
                infos.Add(new NPOIValue(sheetName, startRow + 3, startColumn, dPoint.Reference?.DeviceNo));
                infos.Add(new NPOIValue(sheetName, startRow + 4, startColumn, dPoint.Reference?.CertNo));
                infos.Add(new NPOIValue(sheetName, startRow + 5, startColumn, dPoint.Reference?.DueDate));
                infos.Add(new NPOIValue(sheetName, startRow + 6, startColumn, dPoint.ToleranceOfSetPointError.BindingString));
                infos.Add(new NPOIValue(sheetName, startRow + 6, startColumn + 2, dPoint.TemperatureSetPoint.Unit));
                infos.Add(new NPOIValue(sheetName, startRow + 7, startColumn, dPoint.HighSwitchingSetPointErrorString));
                infos.Add(new NPOIValue(sheetName, startRow + 7, startColumn + 2, dPoint.TemperatureSetPoint.Unit));
                // High and low set-point errors share row 70. The high error sits in the point's
                // first column and the low error four columns over, each with its unit two columns
                // to its right.
                infos.Add(new NPOIValue(sheetName, startRow + 7, startColumn + 4, dPoint.LowSwitchingSetPointErrorString));
                infos.Add(new NPOIValue(sheetName, startRow + 7, startColumn + 6, dPoint.TemperatureSetPoint.Unit));
                infos.Add(new NPOIValue(sheetName, startRow + 8, startColumn, dPoint.SetPointErrorString));
                infos.Add(new NPOIValue(sheetName, startRow + 8, startColumn + 2, dPoint.TemperatureSetPoint.Unit));
                infos.Add(new NPOIValue(sheetName, startRow + 9, startColumn, dPoint.ToleranceOfDifferentialGap.LowerString));
                infos.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 2, dPoint.TemperatureSetPoint.Unit));
                infos.Add(new NPOIValue(sheetName, startRow + 10, startColumn, dPoint.ToleranceOfDifferentialGap.UpperString));
                infos.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 2, dPoint.TemperatureSetPoint.Unit));
                infos.Add(new NPOIValue(sheetName, startRow + 11, startColumn, dPoint.DifferentialGapString));
                infos.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 2, dPoint.TemperatureSetPoint.Unit));
                infos.Add(new NPOIValue(sheetName, startRow + 12, startColumn, dPoint.DifferentialAverageGapString));
                infos.Add(new NPOIValue(sheetName, startRow + 12, startColumn + 2, dPoint.TemperatureSetPoint.Unit));
                infos.Add(new NPOIValue(sheetName, startRow + 13, startColumn, dPoint.DeadBandDeviationString));
                infos.Add(new NPOIValue(sheetName, startRow + 13, startColumn + 2, dPoint.TemperatureSetPoint.Unit));
                infos.Add(new NPOIValue(sheetName, startRow + 14, startColumn, dPoint.ToleranceOfRepeatabilityError.BindingString));
                infos.Add(new NPOIValue(sheetName, startRow + 14, startColumn + 2, dPoint.TemperatureSetPoint.Unit));
                infos.Add(new NPOIValue(sheetName, startRow + 15, startColumn, dPoint.RepeatabilityErrorString));
                infos.Add(new NPOIValue(sheetName, startRow + 15, startColumn + 2, dPoint.TemperatureSetPoint.Unit));
                // Upper and lower set points are read from the calibration point cast to
                // TemperatureSwitchCalPointInfo. For any other type, both cells get null.
                infos.Add(new NPOIValue(sheetName, startRow + 16, startColumn, (dPoint.CalibrationPoint as TemperatureSwitchCalPointInfo)?.UpperSetPoint));
                infos.Add(new NPOIValue(sheetName, startRow + 16, startColumn + 2, dPoint.TemperatureSetPoint.Unit));
                infos.Add(new NPOIValue(sheetName, startRow + 16, startColumn + 4, (dPoint.CalibrationPoint as TemperatureSwitchCalPointInfo)?.LowerSetPoint));
                infos.Add(new NPOIValue(sheetName, startRow + 16, startColumn + 6, dPoint.TemperatureSetPoint.Unit));
                // Start time, finish time and elapsed time share row 80 in adjacent columns. Each
                // is written as its ToString text, or null when absent.
                infos.Add(new NPOIValue(sheetName, startRow + 17, startColumn, dPoint.StartTestDate?.ToString()));
                infos.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 1, dPoint.FinishTestDate?.ToString()));
                infos.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 2, dPoint.TestElapsedTime?.ToString()));
            }
            return infos;
        }

        /// <summary>
        /// Appends the cells for one side of a round trip into the passed list and returns that
        /// same list. Relative to startRow, UUT readings start at +1 with their average at +21,
        /// reference readings start at +25 with their average at +45, and details and results
        /// follow from +47. Nothing is added when sPBase is not DigitalThermometerSetPointData.
        /// </summary>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int startRow, int startColumn)
        {
            DigitalThermometerInfo rtdInfo = CalRecord.UUTInfo as DigitalThermometerInfo;
            var sp = sPBase as DigitalThermometerSetPointData;
            if (sp == null)
                return data;
            int temp, k;
            data.Add(new NPOIValue(sheetName, startRow, startColumn, sp.TemperatureSetPoint.Unit));
            // UUT readings go one per row under the unit label. The average row +21 is fixed,
            // leaving rows +1 to +20 for readings.
            for (temp = 0; temp < sp.UUTData.Count; temp++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 1 + temp, startColumn, sp.UUTData[temp].BindingString));
            }
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, sp.UUTAverageString));
            // Analog output readings use the same rows two columns to the right. Their unit label
            // comes from the set point's own TestData.UUTInfo.
            if (rtdInfo.IsDigitalThermometerOutputEnable)
            {
                data.Add(new NPOIValue(sheetName, startRow, startColumn + 2, (sp.TestData.UUTInfo as DigitalThermometerInfo).OutputSignal.Unit));
                for (k = 0; k < sp.AnalogOutputData.Count; k++)
                {
                    data.Add(new NPOIValue(sheetName, startRow + 1 + k, startColumn + 2, sp.AnalogOutputData[k].BindingString));
                }
                data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 2, sp.AnalogOutputAverageString));
            }
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, sp.TemperatureSetPoint.Unit));
            // Reference readings start at row +25, one per row, with their average fixed at row
            // +45.
            for (int i = 0; i < sp.RefData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn, sp.RefData[i].BindingString));
            }
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, sp.RefAverageString));
            // startRow now points at the details block 47 rows down, the same place the caller
            // adds its round-trip results.
            startRow += 47;
            // DeviceName is added only when a reference exists. The other reference fields below
            // are added even when the reference is null, with null values.
            if (sp.Reference != null)
                data.Add(new NPOIValue(sheetName, startRow, startColumn, sp.Reference?.DeviceName));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, sp.NominalRefEValueString));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn + 2, sp.NominalRefEValueUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, sp.RefDCValueString));
            // The coefficient unit is built as "<nominal unit>/<temperature unit>", so "mV" and
            // "°C" give "mV/°C". It is empty when NominalRefEValueString is null or empty.
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn + 2, string.IsNullOrEmpty(sp.NominalRefEValueString) ? string.Empty : string.Format("{0}/{1}", sp.NominalRefEValueUnitString, sp.TemperatureSetPoint.Unit)));
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, sp.Reference?.TempSensorGraduation));
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, sp.Reference?.TempGrade));
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, sp.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, sp.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, sp.Reference?.DueDate));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, sp.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn + 2, sp.TemperatureSetPoint.Unit));
            // Row +9 holds the deviation, the correction value in the next column, and the unit at
            // column +2.
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, sp.RealTemperatureDeviationString));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 1, sp.RealTemperatureCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 2, sp.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, sp.ToleranceValue.BindingString));
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 2, sp.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn, sp.Delta_tString));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 2, sp.TemperatureSetPoint.Unit));

            // Analog tolerance and error sit in column +1 of rows +10 and +11, beside the
            // temperature tolerance and delta. The output unit goes in column +3.
            if (rtdInfo.IsDigitalThermometerOutputEnable)
            {
                data.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 1, sp.AnalogOutputToleranceValue.BindingString));
                data.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 3, (sp.TestData.UUTInfo as DigitalThermometerInfo).OutputSignal.Unit));
                data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 1, sp.AnalogOutputErrorString));
                data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 3, (sp.TestData.UUTInfo as DigitalThermometerInfo).OutputSignal.Unit));
            }

            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn, sp.Corrected_tString));
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn + 2, sp.TemperatureSetPoint.Unit));

            // The correction value is chosen by ReferenceType: RefCorrectionValue for
            // TemperatureGauge, ERefCorrectionValue for any other type. Its unit comes from
            // RefDataUnitString either way.
            data.Add(new NPOIValue(sheetName, startRow + 16, startColumn, sp.ReferenceType == TSetPointReferenceType.TemperatureGauge ? sp.RefCorrectionValue : sp.ERefCorrectionValue));
            data.Add(new NPOIValue(sheetName, startRow + 16, startColumn + 2, sp.RefDataUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn, sp.StartTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 1, sp.FinishTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 2, sp.TestElapsedTime?.ToString()));
            return data;
        }

        /// <summary>
        /// Adds cover-page result items to the base list for the test data chosen by isAsLeft. The
        /// order is fixed: indicator error, hysteresis (round trip only), repeatability, dead band,
        /// a Custom placeholder when there is no round trip, then the analog items.
        /// </summary>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            List<NPOIValue> infos = base.GetCoverResultInfo(isAsLeft);
            // GetTestData(isAsLeft) picks which results are reported, while the UUT info always
            // comes from CalRecord.
            DigitalThermometerTestData data = GetTestData(isAsLeft) as DigitalThermometerTestData;
            DigitalThermometerInfo rtdInfo = CalRecord.UUTInfo as DigitalThermometerInfo;
            if (data != null)
            {
                // GetStrValue turns each error string into value plus unit, or into an empty
                // string when the error string is null or empty.
                infos.AddRange(GetCoverParamResult(CoverResultItem.INDICATOR_ERROR, GetStrValue(data.TestItemOfIndicator.TestItemOfReadingError.ErrorStr, data), isAsLeft, null));
                if (data.IsRoundTrip)
                {
                    infos.AddRange(GetCoverParamResult(CoverResultItem.HYSTERESIS_ERROR, GetStrValue(data.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr, data), isAsLeft, null));
                }
                infos.AddRange(GetCoverParamResult(CoverResultItem.REPEATABILITY_ERROR, GetStrValue(data.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr, data), isAsLeft, null));
                infos.AddRange(GetCoverParamResult(CoverResultItem.DEADBAND_ERROR, GetStrValue(data.TestItemOfSwitch.GetMaxDeadBandDeviation(), data), true, null));
                // Without a round trip, the hysteresis item is absent. A Custom item holding a
                // zero-width space (U+200B) is added after the dead band item instead, and that
                // value prints as nothing.
                if (!data.IsRoundTrip)
                    infos.AddRange(GetCoverParamResult(CoverResultItem.Custom, "\u200B", isAsLeft, null));

                string errorStr = string.Empty;
                string repeatErrorStr = string.Empty;
                string hysteresisErrorStr = string.Empty;
                // The analog strings stay empty when output is disabled, yet the analog error and
                // repeatability items are still added with those empty values. The analog
                // hysteresis item is added only for round-trip data.
                if (rtdInfo.IsDigitalThermometerOutputEnable)
                {
                    errorStr = GetStrValue(data.TestItemOfIndicator.TestItemOfError_AnalogOutput.ErrorStr, data);
                    repeatErrorStr = GetStrValue(data.TestItemOfIndicator.TestItemOfDataDifference_AnalogOutput.ErrorStr, data);
                    hysteresisErrorStr = GetStrValue(data.TestItemOfIndicator.TestItemOfHysteresisError_AnalogOutput.ErrorStr, data);
                }
                infos.AddRange(GetCoverParamResult(CoverResultItem.ANALOG_ERROR, errorStr, true, null));
                infos.AddRange(GetCoverParamResult(CoverResultItem.ANALOG_REPEATABILITY_ERROR, repeatErrorStr, true, null));
                if (data.IsRoundTrip)
                    infos.AddRange(GetCoverParamResult(CoverResultItem.ANALOG_HYSTERESIS_ERROR, hysteresisErrorStr, true, null));
            }
            return infos;
        }

        /// <summary>
        /// Appends the unit of the first indicator set point to a non-empty value: "0.3" becomes
        /// "0.3°C" when that unit prints as "°C". A null or empty value gives "". When the first
        /// point is missing or is not DigitalThermometerSetPointDataFinalResult, the value is
        /// returned without a unit.
        /// </summary>
        private string GetStrValue(string value, DigitalThermometerTestData testData)
        {
            if (string.IsNullOrEmpty(value))
                return "";
            var data = testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault() as DigitalThermometerSetPointDataFinalResult;
            if (data != null)
                return value + data.TemperatureSetPoint.Unit.ToString();
            else
                return value;
        }
    }
}
