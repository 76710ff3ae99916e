/*
 * Collects the cell values used to fill a spreadsheet template for a transformer winding
 * thermometer calibration whose test data is of type JBT8450_2016_TestData. Each override first
 * takes the list built by TemperatureExportDataBase, then appends NPOIValue entries, each a sheet
 * name, row, column and value. The info sheet receives UUT details, configuration counts, per-item
 * settings, notes and error strings, plus one summary row per calibration point. The record sheet
 * receives blocks at fixed row offsets, eight columns per indicator or switch point and nineteen
 * per thermal simulation point. Two helpers append indicator and thermal sub-point cells into the
 * caller's list, and the remaining-sheet logic switches to one of two multi-transmission record
 * sheets when several signal channels are exported.
 */
using System.Collections.Generic;
using System.Linq;
using Cal2.MetrologyBase.Temperatures;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.Wpf.Business.Helper;

namespace Cal2.Wpf.Business.ExportData
{

    /// <summary>
    /// Overrides the export hooks of TemperatureExportDataBase for this test data type. Every row
    /// and column below is a literal position, so any change to the template layout must be matched
    /// here. Most overrides downcast TestData or CalRecord.UUTInfo with "as" and add nothing when
    /// the cast fails.
    /// </summary>
    public class JBT8450_2016_ExportData : TemperatureExportDataBase
    {

        /// <summary>
        /// Holds a language resource key, not a sheet name. GetRemainingTemplateSheetNames turns it
        /// into a real sheet name through ConvertLanguageResourceToSheetName, and AllSheetNames
        /// lists it as a key.
        /// </summary>
        private const string SHEETNAME_SELVENO_RECORD_MULTITRANSMISSION = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_MULTITRANSMISSION";
        /// <summary>
        /// The hysteresis variant of the multi-transmission record sheet, chosen in
        /// GetRemainingTemplateSheetNames when the test data is round-trip.
        /// </summary>
        private const string SHEETNAME_SELVENO_RECORD_MULTITRANSMISSION_HYSTERESIS = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_MULTITRANSMISSION_HYSTERESIS";

        /// <summary>
        /// 获取UUT信息中的索引信息
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            // The base entries come first. This method only appends cells in column 3 of the info
            // sheet, on the odd rows 13 through 31.
            List<NPOIValue> ret = base.GetInfo_UUTInfo_UUTIndexInfo();
            // If UUTInfo is any other type, the cast yields null and the base list is returned
            // unchanged.
            TransformerWindingThermometerInfo info = CalRecord.UUTInfo as TransformerWindingThermometerInfo;
            if (info != null)
            {
                ret.Add(new NPOIValue(InfoSheetName, 13, 3, info.Accuracy));
                ret.Add(new NPOIValue(InfoSheetName, 15, 3, info.Resolution.ToString()));
                // The enabled flag is written as the text "1" or "0", not as a boolean.
                ret.Add(new NPOIValue(InfoSheetName, 17, 3, info.IsEnabledTeletransmissionSignal ? "1" : "0"));
                // Rows 19 to 29 are written only when the signal is enabled and SignalInfo exists.
                // Otherwise those template cells keep whatever the template holds.
                if ((info.IsEnabledTeletransmissionSignal) && (info.SignalInfo != null))
                {
                    ret.Add(new NPOIValue(InfoSheetName, 19, 3, info.SignalInfo.SignalType.TypeName));
                    // An RTD signal fills rows 21 and 23, and a Transmitter signal fills rows 25
                    // to 29. Any other signal type gets only its type name in row 19.
                    if (info.SignalInfo.SignalType == TeletransmissionSignalType.RTD)
                    {
                        ret.Add(new NPOIValue(InfoSheetName, 21, 3, info.SignalInfo.RTDWire.WireName));
                        ret.Add(new NPOIValue(InfoSheetName, 23, 3, info.SignalInfo.RTDSubUUTType.Name));
                    }
                    else if (info.SignalInfo.SignalType == TeletransmissionSignalType.Transmitter)
                    {
                        ret.Add(new NPOIValue(InfoSheetName, 25, 3, info.SignalInfo.OutputLRV));
                        ret.Add(new NPOIValue(InfoSheetName, 27, 3, info.SignalInfo.OutputURV));
                        ret.Add(new NPOIValue(InfoSheetName, 29, 3, info.SignalInfo.OutputUnit));
                    }
                }
                // This check is made apart from the teletransmission flag above. It passes the "┊"
                // separator, the same one this class uses to join per-channel strings.
                if (info.GetEnableMultichannel())
                {
                    ret.Add(new NPOIValue(InfoSheetName, 31, 3, info.SignalInfo.GetFunctionCode("┊")));

                }
            }
            return ret;
        }

        /// <summary>
        /// 获取校准信息中的配置信息
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            // Unlike the other overrides, this one starts from a new list rather than the base
            // list. Every entry goes to column 15 of the info sheet.
            List<NPOIValue> ret = new List<NPOIValue>();
            JBT8450_2016_TestData testData = TestData as JBT8450_2016_TestData;
            ret.Add(new NPOIValue(InfoSheetName, 3, 15, testData.SetPointUnitString));
            // Rows 3 to 15 describe the indicator item: unit, cycles, point division method,
            // groups, down-trip groups and number of set points.
            ret.Add(new NPOIValue(InfoSheetName, 7, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Cycles));
            ret.Add(new NPOIValue(InfoSheetName, 9, 15, (testData.Profile as TemperatureCalibrationProfile).PointDivisionMethod.ToString()));
            ret.Add(new NPOIValue(InfoSheetName, 11, 15, testData.TestItemOfIndicator.CalibrationItemProfile.Groups));
            ret.Add(new NPOIValue(InfoSheetName, 13, 15, testData.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups));
            ret.Add(new NPOIValue(InfoSheetName, 15, 15, testData.TestItemOfIndicator.SetPointDatas.Count));
            // Rows 25 and 27 always receive a value. When the switch item's status is
            // NotCalibration they get an explicit 0 instead of the profile cycles and point count.
            if (testData.TestItemOfSwitch.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration)
            {
                ret.Add(new NPOIValue(InfoSheetName, 25, 15, testData.TestItemOfSwitch.CalibrationItemProfile.Cycles));
                ret.Add(new NPOIValue(InfoSheetName, 27, 15, testData.TestItemOfSwitch.SetPointDatas.Count));
            }
            else
            {
                ret.Add(new NPOIValue(InfoSheetName, 25, 15, 0));
                ret.Add(new NPOIValue(InfoSheetName, 27, 15, 0));
            }
            // Row 39 follows the same rule for the thermal simulation item: its point count when
            // calibrated, otherwise 0.
            if (testData.TestItemOfThermalSimulation.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration)
            {
                ret.Add(new NPOIValue(InfoSheetName, 39, 15, testData.TestItemOfThermalSimulation.SetPointDatas.Count));
            }
            else
            {
                ret.Add(new NPOIValue(InfoSheetName, 39, 15, 0));
            }
            return ret;
        }

        /// <summary>
        /// 获取校准结果信息
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // Starts from the base result list and appends to it only when TestData is a
            // JBT8450_2016_TestData.
            List<NPOIValue> ret = base.GetInfo_CalibrationResultInfo();
            JBT8450_2016_TestData data = TestData as JBT8450_2016_TestData;
            if (data != null)
            {
                //第二部分
                int row = 3;
                // Row 3 and column 39 are the anchor for every offset below. Section two puts each
                // item's setting text in column 39 on rows 7, 9, 10, 11, 13, 15, 17, 19, 21, 23
                // and 25. The teletransmission signal item takes row 10, between reading error and
                // hysteresis error.
                int column = 39;
                ret.Add(new NPOIValue(InfoSheetName, row + 4, column, GetCalItemSettingTxt(data.TestItemOfAppearanceCheck)));

                ret.Add(new NPOIValue(InfoSheetName, row + 6, column, GetCalItemSettingTxt(data.TestItemOfIndicator.TestItemOfReadingError)));

                ret.Add(new NPOIValue(InfoSheetName, row + 7, column, GetCalItemSettingTxt(data.TestItemOfTeletransmissionSignal)));

                ret.Add(new NPOIValue(InfoSheetName, row + 8, column, GetCalItemSettingTxt(data.TestItemOfIndicator.TestItemOfHysteresisError)));

                ret.Add(new NPOIValue(InfoSheetName, row + 10, column, GetCalItemSettingTxt(data.TestItemOfIndicator.TestItemOfDataDifference)));

                ret.Add(new NPOIValue(InfoSheetName, row + 12, column, GetCalItemSettingTxt(data.TestItemOfSwitch.TestItemOfSetPointError)));

                ret.Add(new NPOIValue(InfoSheetName, row + 14, column, GetCalItemSettingTxt(data.TestItemOfSwitch.TestItemOfDifferentialGap)));

                ret.Add(new NPOIValue(InfoSheetName, row + 16, column, GetCalItemSettingTxt(data.TestItemOfThermalSimulation.TestItemOfThermalSimulationError)));

                ret.Add(new NPOIValue(InfoSheetName, row + 18, column, GetCalItemSettingTxt(data.TestItemOfThermalSimulation.TestItemOfTimeConstant)));

                ret.Add(new NPOIValue(InfoSheetName, row + 20, column, GetCalItemSettingTxt(data.TestItemOfInsulationResistance)));

                ret.Add(new NPOIValue(InfoSheetName, row + 22, column, GetCalItemSettingTxt(data.TestItemOfInsulationStrength)));
				
				//第三部分
                ret.Add(new NPOIValue(InfoSheetName, row + 4, column + 1, data.TestItemOfAppearanceCheck.Note));

                // Section three writes notes in column 40 on the same rows as the settings. The
                // appearance check note goes to row 7. The teletransmission signal item at row 10
                // gets no note.
                ret.Add(new NPOIValue(InfoSheetName, row + 6, column + 1, data.TestItemOfIndicator.TestItemOfReadingError.Note));

                ret.Add(new NPOIValue(InfoSheetName, row + 8, column + 1, data.TestItemOfIndicator.TestItemOfHysteresisError.Note));

                ret.Add(new NPOIValue(InfoSheetName, row + 10, column + 1, data.TestItemOfIndicator.TestItemOfDataDifference.Note));

                ret.Add(new NPOIValue(InfoSheetName, row + 12, column + 1, data.TestItemOfSwitch.TestItemOfSetPointError.Note));

                ret.Add(new NPOIValue(InfoSheetName, row + 14, column + 1, data.TestItemOfSwitch.TestItemOfDifferentialGap.Note));

                ret.Add(new NPOIValue(InfoSheetName, row + 16, column + 1, data.TestItemOfThermalSimulation.TestItemOfThermalSimulationError.Note));

                ret.Add(new NPOIValue(InfoSheetName, row + 18, column + 1, data.TestItemOfThermalSimulation.TestItemOfTimeConstant.Note));

                ret.Add(new NPOIValue(InfoSheetName, row + 20, column + 1, data.TestItemOfInsulationResistance.Note));

                ret.Add(new NPOIValue(InfoSheetName, row + 22, column + 1, data.TestItemOfInsulationStrength.Note));

				//第四部分
                

                ret.Add(new NPOIValue(InfoSheetName, row + 24, column, data.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));

                // Section four fills column 39 from row 27 to row 67, two rows apart, with each
                // item's error string followed by its tolerance. For example, reading error goes
                // to rows 27 and 29, and hysteresis error to rows 31 and 33.
                ret.Add(new NPOIValue(InfoSheetName, row + 26, column, data.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));

                ret.Add(new NPOIValue(InfoSheetName, row + 28, column, data.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));

                ret.Add(new NPOIValue(InfoSheetName, row + 30, column, data.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));

                ret.Add(new NPOIValue(InfoSheetName, row + 32, column, data.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));

                ret.Add(new NPOIValue(InfoSheetName, row + 34, column, data.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));

                ret.Add(new NPOIValue(InfoSheetName, row + 36, column, data.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr));

                ret.Add(new NPOIValue(InfoSheetName, row + 38, column, data.TestItemOfSwitch.TestItemOfSetPointError.Tolerance.BindingString));

                ret.Add(new NPOIValue(InfoSheetName, row + 40, column, data.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr));

                // The differential gap tolerance is spread over three rows: the lower bound at 45,
                // the upper bound at 47 and the combined binding string at 49.
                ret.Add(new NPOIValue(InfoSheetName, row + 42, column, data.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.LowerString));

                ret.Add(new NPOIValue(InfoSheetName, row + 44, column, data.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.UpperString));

                ret.Add(new NPOIValue(InfoSheetName, row + 46, column, data.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.BindingString));

                ret.Add(new NPOIValue(InfoSheetName, row + 48, column, data.TestItemOfThermalSimulation.TestItemOfThermalSimulationError.ErrorStr));

                ret.Add(new NPOIValue(InfoSheetName, row + 50, column, data.TestItemOfThermalSimulation.TestItemOfThermalSimulationError.Tolerance.BindingString));

                ret.Add(new NPOIValue(InfoSheetName, row + 52, column, data.TestItemOfThermalSimulation.TestItemOfTimeConstant.ErrorStr));

                ret.Add(new NPOIValue(InfoSheetName, row + 54, column, data.TestItemOfThermalSimulation.TestItemOfTimeConstant.Tolerance.BindingString));

                // A NaN insulation resistance becomes an empty cell. Any other value is written
                // with double.ToString, so its format follows the current culture.
                ret.Add(new NPOIValue(InfoSheetName, row + 56, column, double.IsNaN(data.TestItemOfInsulationResistance.Value) ? "" : data.TestItemOfInsulationResistance.Value.ToString()));

                // The teletransmission signal and between-two-results reading errors come after
                // insulation resistance, in rows 61 to 67.
                ret.Add(new NPOIValue(InfoSheetName, row + 58, column, data.TestItemOfIndicator.TestItemOfReadingError_TeletransmissionSignal.ErrorStr));

                ret.Add(new NPOIValue(InfoSheetName, row + 60, column, data.TestItemOfIndicator.TestItemOfReadingError_TeletransmissionSignal.Tolerance.BindingString));

                ret.Add(new NPOIValue(InfoSheetName, row + 62, column, data.TestItemOfIndicator.TestItemOfReadingError_BetweenTwoResults.ErrorStr));

                ret.Add(new NPOIValue(InfoSheetName, row + 64, column, data.TestItemOfIndicator.TestItemOfReadingError_BetweenTwoResults.Tolerance.BindingString));




            }
            return ret;
        }

        /// <summary>
        /// 获取具体校准结果数据
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            // Starts from the base result data. If the cast fails, the base list is returned as
            // is.
            List<NPOIValue> ret = base.GetInfo_CalibrationResultData();
            JBT8450_2016_TestData data = TestData as JBT8450_2016_TestData;
            if(data == null)
                return ret;

            int startRow = 3;
            // Summary tables start at column 43. Indicator points take one row each from row 3 in
            // columns 43 to 48. Switch and thermal points use columns 43 to 45 from rows 25 and
            // 47.
            int startColumn = 43;
            //正程
            for(int i = 0;i < data.TestItemOfIndicator.SetPointDatas.Count;i++)
            {
                // Point i goes to row 3 + i, so the third point (i = 2) lands on row 5. The loop
                // stops at the first element that is not the 2016 final-result type, and any
                // points after it are skipped.
                TransformerWindingThermometer2016SetPointDataFinalResult p = data.TestItemOfIndicator.SetPointDatas[i] as TransformerWindingThermometer2016SetPointDataFinalResult;
                if(p == null)
                {
                    break;
                }
                ret.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn, p.CalibrationPoint.BindingSetPoint));
                ret.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn + 1, p.MaxReadingErrorStr));
                ret.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn + 2, p.HysteresisErrorStr));
                // The Difference property itself is written, not a formatted string as in the
                // neighbouring columns.
                ret.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn + 3, p.Difference));
                ret.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn + 4, p.MaxReadingErrorStr_TeletransmissionSignal));
                ret.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn + 5, p.MaxReadingErrorBetweenTwoResultString));
            }

            //整定值
            startRow = 25;
            // Rows 3 to 24 give the indicator table room for 22 points before the switch table
            // begins at row 25. The switch table likewise has 22 rows before the thermal table at
            // row 47, and no count is checked.
            for (int i = 0; i < data.TestItemOfSwitch.SetPointDatas.Count; i++)
            {
                // As with the indicator loop, the first element of another type ends the loop.
                TransformerWindingThermometerSwitchSetPointData p = data.TestItemOfSwitch.SetPointDatas[i] as TransformerWindingThermometerSwitchSetPointData;
                if (p == null)
                {
                    break;
                }
                ret.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn, p.CalibrationPoint.BindingSetPoint));
                ret.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn + 1, p.SetPointErrorString));
                ret.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn + 2, p.DifferentialGapString));
            }

            //热模拟
            startRow = 47;
            // Thermal simulation point i goes to row 47 + i, with the maximum error string and the
            // minimum additional temperature rise ratio string next to the set point.
            for (int i = 0; i < data.TestItemOfThermalSimulation.SetPointDatas.Count; i++)
            {
                TransformerWindingThermometerThermalSimulationSetPointData p = data.TestItemOfThermalSimulation.SetPointDatas[i] as TransformerWindingThermometerThermalSimulationSetPointData;
                if(p == null)
                {
                    break;
                }
                ret.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn, p.CalibrationPoint.BindingSetPoint));
                ret.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn + 1, p.MaxThermalSimulationErrorString));
                ret.Add(new NPOIValue(InfoSheetName, startRow + i, startColumn + 2, p.MinAdditionalTemperatureRiseRatioString));
            }
            return ret;
        }

        /// <summary>
        /// Appends a per-item summary to the given sheet. Column 2 holds error and tolerance
        /// strings, and column 6 holds setting text. Rows 19 and 20 of column 2 are left for the
        /// maximum-uncertainty values written by GetData_TestDataInfo.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase,string sheetName)
        {
            List<NPOIValue> ret = base.GetData_TestItemInfo(testDataBase, sheetName);
            JBT8450_2016_TestData data = testDataBase as JBT8450_2016_TestData;

            if (data != null)
            {

                ret.Add(new NPOIValue(sheetName, 2, 2, data.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                ret.Add(new NPOIValue(sheetName, 3, 2, data.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                ret.Add(new NPOIValue(sheetName, 4, 2, data.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                ret.Add(new NPOIValue(sheetName, 5, 2, data.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                ret.Add(new NPOIValue(sheetName, 6, 2, data.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                ret.Add(new NPOIValue(sheetName, 7, 2, data.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
                ret.Add(new NPOIValue(sheetName, 8, 2, data.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr));
                ret.Add(new NPOIValue(sheetName, 9, 2, data.TestItemOfSwitch.TestItemOfSetPointError.Tolerance.BindingString));
                ret.Add(new NPOIValue(sheetName, 10, 2, data.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr));
                ret.Add(new NPOIValue(sheetName, 11, 2, data.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.LowerString));
                ret.Add(new NPOIValue(sheetName, 12, 2, data.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.UpperString));
                // Row 13 holds the value from the switch item's GetMaxDeadBandDeviation, placed
                // between the differential gap bounds and the thermal simulation rows.
                ret.Add(new NPOIValue(sheetName, 13, 2, data.TestItemOfSwitch.GetMaxDeadBandDeviation()));
                ret.Add(new NPOIValue(sheetName, 14, 2, data.TestItemOfThermalSimulation.TestItemOfThermalSimulationError.ErrorStr));
                ret.Add(new NPOIValue(sheetName, 15, 2, data.TestItemOfThermalSimulation.TestItemOfThermalSimulationError.Tolerance.BindingString));
                ret.Add(new NPOIValue(sheetName, 16, 2, data.TestItemOfThermalSimulation.TestItemOfTimeConstant.ErrorStr));
                ret.Add(new NPOIValue(sheetName, 17, 2, data.TestItemOfThermalSimulation.TestItemOfTimeConstant.Tolerance.BindingString));
                ret.Add(new NPOIValue(sheetName, 21, 2, data.TestItemOfIndicator.TestItemOfReadingError_TeletransmissionSignal.ErrorStr));
                ret.Add(new NPOIValue(sheetName, 22, 2, data.TestItemOfIndicator.TestItemOfReadingError_TeletransmissionSignal.Tolerance.BindingString));
                ret.Add(new NPOIValue(sheetName, 23, 2, data.TestItemOfIndicator.TestItemOfReadingError_BetweenTwoResults.ErrorStr));
                ret.Add(new NPOIValue(sheetName, 24, 2, data.TestItemOfIndicator.TestItemOfReadingError_BetweenTwoResults.Tolerance.BindingString));
                // The settings column uses rows 3 to 9 for the indicator, switch and thermal items
                // and row 12 for the teletransmission signal. Rows 2, 10 and 11 are filled only
                // under JJG.
                ret.Add(new NPOIValue(sheetName, 3, 6, GetCalItemSettingTxt(data.TestItemOfIndicator.TestItemOfReadingError)));
                ret.Add(new NPOIValue(sheetName, 4, 6, GetCalItemSettingTxt(data.TestItemOfIndicator.TestItemOfHysteresisError)));
                ret.Add(new NPOIValue(sheetName, 5, 6, GetCalItemSettingTxt(data.TestItemOfIndicator.TestItemOfDataDifference)));
                ret.Add(new NPOIValue(sheetName, 6, 6, GetCalItemSettingTxt(data.TestItemOfSwitch.TestItemOfSetPointError)));
                ret.Add(new NPOIValue(sheetName, 7, 6, GetCalItemSettingTxt(data.TestItemOfSwitch.TestItemOfDifferentialGap)));
                ret.Add(new NPOIValue(sheetName, 8, 6, GetCalItemSettingTxt(data.TestItemOfThermalSimulation.TestItemOfThermalSimulationError)));
                ret.Add(new NPOIValue(sheetName, 9, 6, GetCalItemSettingTxt(data.TestItemOfThermalSimulation.TestItemOfTimeConstant)));
                ret.Add(new NPOIValue(sheetName, 12, 6, GetCalItemSettingTxt(data.TestItemOfTeletransmissionSignal)));
                // The appearance check, the insulation resistance and strength settings, and the
                // insulation resistance value in row 18 are written only when the UUT
                // configuration's standard type is JJG. Otherwise those cells are not touched.
                if (CalRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
                {
                    // A NaN value is written as an empty string here too.
                    ret.Add(new NPOIValue(sheetName, 18, 2, double.IsNaN(data.TestItemOfInsulationResistance.Value) ? "" : data.TestItemOfInsulationResistance.Value.ToString()));
                    ret.Add(new NPOIValue(sheetName, 2, 6, GetCalItemSettingTxt(data.TestItemOfAppearanceCheck)));
                    ret.Add(new NPOIValue(sheetName, 10, 6, GetCalItemSettingTxt(data.TestItemOfInsulationResistance)));
                    ret.Add(new NPOIValue(sheetName, 11, 6, GetCalItemSettingTxt(data.TestItemOfInsulationStrength)));
                }
            }

            return ret;
        }

        /// <summary>
        /// 补充标签
        /// </summary>
        /// <param name="testDataBase">校准数据，A2156、JJG、JB/T8450或者JB/T11117</param>
        /// <param name="sheetName">标签名称</param>
        /// <returns></returns>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            // Fills the record sheet with the detailed data for each point. Order matters:
            // indicator blocks come first, then the largest uncertainty, then switch blocks, then
            // thermal simulation blocks.
            List<NPOIValue> ret = base.GetData_TestDataInfo(testDataBase, sheetName);
            JBT8450_2016_TestData testData = testDataBase as JBT8450_2016_TestData;
            if (testData == null)
                return ret;
            //最大不确定度索引
            int index = -1;

            //正程
            for (int i = 0; i < testData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                TransformerWindingThermometer2016SetPointDataFinalResult sPoint = testData.TestItemOfIndicator.SetPointDatas[i] as TransformerWindingThermometer2016SetPointDataFinalResult;
                if(sPoint == null)
                {
                    break;
                }
                // Every indicator point uses the same base row, 188. Point i starts at column 5 +
                // 8 * i, so the points sit in eight-column bands at columns 5, 13, 21, and so on.
                int start_row = 33 + 155;

                int startcolumn = 5 + 8 * i;
                // The shared unit header at row 183, column 7, is written once, from the first
                // point.
                if (i == 0)
                    ret.Add(new NPOIValue(sheetName, start_row - 5, 7, sPoint.TemperatureSetPoint.Unit));
                //在校准点下写入校准点数据
                ret.Add(new NPOIValue(sheetName, start_row - 3, startcolumn, sPoint.CalibrationPoint.BindingSetPoint));
                // The values fill rows 188 to 194 of the point's first column: average, difference
                // tolerance and value, reading error tolerance and value, hysteresis tolerance and
                // value.
                ret.Add(new NPOIValue(sheetName, start_row, startcolumn, sPoint.AverageString));
                ret.Add(new NPOIValue(sheetName, start_row + 1, startcolumn, sPoint.ToleranceOfDifference.BindingString));
                ret.Add(new NPOIValue(sheetName, start_row + 2, startcolumn, sPoint.DifferenceString));
                ret.Add(new NPOIValue(sheetName, start_row + 3, startcolumn, sPoint.ToleranceOfMaxReadingError.BindingString));
                ret.Add(new NPOIValue(sheetName, start_row + 4, startcolumn, sPoint.MaxReadingErrorStr));
                ret.Add(new NPOIValue(sheetName, start_row + 5, startcolumn, sPoint.ToleranceOfHysteresisError.BindingString));
                ret.Add(new NPOIValue(sheetName, start_row + 6, startcolumn, sPoint.HysteresisErrorStr));

                // Rows 198 to 201 hold the teletransmission and between-two-results figures, row
                // 202 the conclusion, and rows 203 to 206 the teletransmission hysteresis and
                // difference.
                ret.Add(new NPOIValue(sheetName, start_row + 10, startcolumn, sPoint.ToleranceOfMaxReadingError_TeletransmissionSignal.BindingString));
                ret.Add(new NPOIValue(sheetName, start_row + 11, startcolumn, sPoint.MaxReadingErrorStr_TeletransmissionSignal));
                ret.Add(new NPOIValue(sheetName, start_row + 12, startcolumn, sPoint.ToleranceOfMaxReadingErrorBetweenTwoResult.BindingString));
                ret.Add(new NPOIValue(sheetName, start_row + 13, startcolumn, sPoint.MaxReadingErrorBetweenTwoResultString));

                // A null Passed counts as UnPass. Only an explicit true gives Pass.
                CalibrationRecordTestItemStatus result = sPoint.Passed.HasValue && sPoint.Passed.Value ?
                    CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;

                ret.Add(new NPOIValue(sheetName, start_row + 14, startcolumn, GetCalItemSettingTxt(result, "Conclusion", true)));

                ret.Add(new NPOIValue(sheetName, start_row + 15, startcolumn, sPoint.ToleranceOfHysteresisError_TeletransmissionSignal.BindingString));

                ret.Add(new NPOIValue(sheetName, start_row + 16, startcolumn, sPoint.HysteresisErrorStr_TeletransmissionSignal));

                ret.Add(new NPOIValue(sheetName, start_row + 17, startcolumn, sPoint.ToleranceOfDifference_TeletransmissionSignal.BindingString));

                ret.Add(new NPOIValue(sheetName, start_row + 18, startcolumn, sPoint.DifferenceString_TeletransmissionSignal));

                // Rows 195 to 197 are filled only for points that carry an uncertainty. Row 197
                // holds a combined text such as "U=0.3°C , k=2", built from the uncertainty
                // string, its unit and K.
                if(sPoint.Uncertainty != null)
                {
                    ret.Add(new NPOIValue(sheetName, start_row + 7, startcolumn, sPoint.UncertaintyString));

                    ret.Add(new NPOIValue(sheetName, start_row + 7, startcolumn + 1, sPoint.Uncertainty.Uncertainty.Unit));
                    ret.Add(new NPOIValue(sheetName, start_row + 8, startcolumn, sPoint.Uncertainty.K));
                    ret.Add(new NPOIValue(sheetName, start_row + 9, startcolumn, "U=" + sPoint.UncertaintyString + sPoint.Uncertainty.Uncertainty.Unit  + " , k=" + sPoint.Uncertainty.K));
                    // The first point with an uncertainty is taken. A later point replaces it only
                    // when its value is strictly larger. For example, values 0.2, 0.5 and 0.5 give
                    // index 1, so ties keep the earlier point.
                    if(index == -1)
                    {
                        index = i;
                    }
                    else if(testData.TestItemOfIndicator.SetPointDatas[index].Uncertainty.Uncertainty.Value < sPoint.Uncertainty.Uncertainty.Value)
                    {
                        index = i;
                    }
                }
                // Moves one column to the right, where rows 188 to 198 get units. Rows 189 and 190
                // use MaxDifferenceUnitStr, and the rest use the set point's unit.
                startcolumn++;
                ret.Add(new NPOIValue(sheetName, start_row, startcolumn, sPoint.TemperatureSetPoint.Unit));
                ret.Add(new NPOIValue(sheetName, start_row+1, startcolumn, sPoint.MaxDifferenceUnitStr));
                ret.Add(new NPOIValue(sheetName, start_row+2, startcolumn, sPoint.MaxDifferenceUnitStr));
                ret.Add(new NPOIValue(sheetName, start_row+3, startcolumn, sPoint.TemperatureSetPoint.Unit));
                ret.Add(new NPOIValue(sheetName, start_row+4, startcolumn, sPoint.TemperatureSetPoint.Unit));
                ret.Add(new NPOIValue(sheetName, start_row+5, startcolumn, sPoint.TemperatureSetPoint.Unit));
                ret.Add(new NPOIValue(sheetName, start_row+6, startcolumn, sPoint.TemperatureSetPoint.Unit));
                ret.Add(new NPOIValue(sheetName, start_row+7, startcolumn, sPoint.TemperatureSetPoint.Unit));
                ret.Add(new NPOIValue(sheetName, start_row+8, startcolumn, sPoint.TemperatureSetPoint.Unit));
                ret.Add(new NPOIValue(sheetName, start_row+9, startcolumn, sPoint.TemperatureSetPoint.Unit));
                ret.Add(new NPOIValue(sheetName, start_row+10, startcolumn, sPoint.TemperatureSetPoint.Unit));

                //循环写入返程校准点数据 
                for (int j = 0; j < sPoint.RoundTripSetPointData.Count; j++)
                {
                    // Round trip j of this point is written in its own block. The same as-cast and
                    // break rule applies.
                    TransformerWindingThermometer2016RoundTripSetPointData roundSPoint = sPoint.RoundTripSetPointData[j] as TransformerWindingThermometer2016RoundTripSetPointData;
                    if(roundSPoint == null)
                    {
                        break;
                    }
                    // Blocks for each round trip sit 81 rows apart: j = 0 starts at row 219 and j
                    // = 1 at row 300. Reassigning start_row does no harm to the outer loop, which
                    // sets it again on each pass.
                    start_row = 219 + 81 * j;
                    // The column must be reset because startcolumn was incremented for the unit
                    // column above.
                    startcolumn = 5 + 8 * i;
                    // The round-trip unit header sits eight rows above the block, at row 211 for j
                    // = 0, and only the first point writes it.
                    if (i == 0)
                        ret.Add(new NPOIValue(sheetName, start_row - 8, 7, roundSPoint.TemperatureSetPoint.Unit));
                    ret.Add(new NPOIValue(sheetName, start_row - 6, startcolumn, roundSPoint.CalibrationPoint.BindingSetPoint)); //在校准点下写入校准点数据
                    // The ascending pass fills the left four columns of the point's eight-column
                    // band, and the descending pass the right four. The helper appends into ret.
                    GetData_TestDataSinglePointInfo(ret, roundSPoint.AscSetPointData, sheetName, start_row, startcolumn);
                    GetData_TestDataSinglePointInfo(ret, roundSPoint.DescSetPointData, sheetName, start_row, startcolumn + 4);

                    // Jumping 47 rows matches the helper's own shift to its detail area. For j = 0
                    // the round-trip summary lands on rows 278, 280 and 281, with units two
                    // columns to the right.
                    start_row += 47;
                    ret.Add(new NPOIValue(sheetName, start_row + 12, startcolumn, roundSPoint.MaxReadingErrorStr));
                    ret.Add(new NPOIValue(sheetName, start_row + 12, startcolumn + 2, roundSPoint.TemperatureSetPoint.Unit));

                    ret.Add(new NPOIValue(sheetName, start_row + 14, startcolumn, roundSPoint.ToleranceOfHysteresisError.BindingString));
                    ret.Add(new NPOIValue(sheetName, start_row + 14, startcolumn + 2, roundSPoint.TemperatureSetPoint.Unit));
                    ret.Add(new NPOIValue(sheetName, start_row + 15, startcolumn, roundSPoint.HysteresisErrorStr));
                    ret.Add(new NPOIValue(sheetName, start_row + 15, startcolumn + 2, roundSPoint.TemperatureSetPoint.Unit));
                }

            }

            // The point with the largest uncertainty supplies the overall uncertainty shown in
            // rows 19 and 20, columns 2 and 3, of this sheet.
            if ((index != -1))
            {
                ret.Add(new NPOIValue(sheetName, 19, 2, testData.TestItemOfIndicator.SetPointDatas[index].UncertaintyString));
                ret.Add(new NPOIValue(sheetName, 19, 3, testData.TestItemOfIndicator.SetPointDatas[index].Uncertainty.Uncertainty.Unit));
                ret.Add(new NPOIValue(sheetName, 20, 2, testData.TestItemOfIndicator.SetPointDatas[index].Uncertainty.K));
            }
            //整定

            for (int i = 0; i < testData.TestItemOfSwitch.SetPointDatas.Count; i++)
            {
                TransformerWindingThermometerSwitchSetPointData sPoint = testData.TestItemOfSwitch.SetPointDatas[i] as TransformerWindingThermometerSwitchSetPointData;
                if(sPoint == null)
                {
                    break;
                }
                // Switch point i occupies columns 4 + 8 * i from row 82. The unit header is at row
                // 74, column 6, for the first point only, and the point label is at row 76.
                int start_row = 82;

                int startcolumn = 4 + 8 * i;
                if (i == 0)
                    ret.Add(new NPOIValue(sheetName, start_row - 8, 6, sPoint.TemperatureSetPoint.Unit));
                //在校准点下写入校准点数据
                ret.Add(new NPOIValue(sheetName, start_row - 6, startcolumn, sPoint.CalibrationPoint.BindingSetPoint));


                // Gives the same value as above. The first column of the band holds the high
                // switching readings.
                startcolumn = 4 + 8 * i;
                //第一列正程整定动作值 
                ret.Add(new NPOIValue(sheetName, start_row, startcolumn, sPoint.TemperatureSetPoint.Unit));

                // Reading j goes to row 83 + j. The average is at row 103, so 20 readings fit
                // before the average row.
                for (int j = 0; j < sPoint.HighSwitchingValue.Count; j++)
                {
                    ret.Add(new NPOIValue(sheetName, start_row + 1 + j, startcolumn, sPoint.HighSwitchingValue[j].BindingString));
                }

                //平均正程整定动作值     
                ret.Add(new NPOIValue(sheetName, start_row + 21, startcolumn, sPoint.HighSwitchingValueAverageString));

                // The low switching readings use the column four to the right, 8 + 8 * i, with the
                // same row layout and their average at row 103.
                startcolumn = 8 + 8 * i;
                //第一列正程复位值         
                ret.Add(new NPOIValue(sheetName, start_row, startcolumn, sPoint.TemperatureSetPoint.Unit));

                for (int j = 0; j < sPoint.LowSwitchingValue.Count; j++)
                {
                    ret.Add(new NPOIValue(sheetName, start_row + 1 + j, startcolumn, sPoint.LowSwitchingValue[j].BindingString));
                }
                //平均正程复位值      
                ret.Add(new NPOIValue(sheetName, start_row + 21, startcolumn, sPoint.LowSwitchingValueAverageString));

                //数据分割线 
                start_row = 105;
                // The lower part of the switch block starts at row 105. Reference device fields
                // fill rows 105 to 110, and a null Reference produces null cell values.
                startcolumn = 4 + 8 * i;

                ret.Add(new NPOIValue(sheetName, start_row, startcolumn, sPoint.Reference?.DeviceName));
                ret.Add(new NPOIValue(sheetName, start_row + 1, startcolumn, sPoint.Reference?.TempSensorGraduation));
                ret.Add(new NPOIValue(sheetName, start_row + 2, startcolumn, sPoint.Reference?.TempGrade));
                ret.Add(new NPOIValue(sheetName, start_row + 3, startcolumn, sPoint.Reference?.DeviceNo));
                ret.Add(new NPOIValue(sheetName, start_row + 4, startcolumn, sPoint.Reference?.CertNo));
                ret.Add(new NPOIValue(sheetName, start_row + 5, startcolumn, sPoint.Reference?.DueDate));
                // Rows 111 to 120 hold tolerances and errors, with units two columns to the right.
                // High and low set point errors share row 112, at offsets 0 and 4, each with its
                // own unit.
                ret.Add(new NPOIValue(sheetName, start_row + 6, startcolumn, sPoint.ToleranceOfSetPointError.BindingString));
                ret.Add(new NPOIValue(sheetName, start_row + 6, startcolumn + 2, sPoint.TemperatureSetPoint.Unit));

                ret.Add(new NPOIValue(sheetName, start_row + 7, startcolumn, sPoint.HighSwitchingSetPointErrorString));
                ret.Add(new NPOIValue(sheetName, start_row + 7, startcolumn + 2, sPoint.TemperatureSetPoint.Unit));
                ret.Add(new NPOIValue(sheetName, start_row + 7, startcolumn + 4, sPoint.LowSwitchingSetPointErrorString));
                ret.Add(new NPOIValue(sheetName, start_row + 7, startcolumn + 6, sPoint.TemperatureSetPoint.Unit));

                ret.Add(new NPOIValue(sheetName, start_row + 8, startcolumn, sPoint.SetPointErrorString));
                ret.Add(new NPOIValue(sheetName, start_row + 8, startcolumn + 2, sPoint.TemperatureSetPoint.Unit));
                ret.Add(new NPOIValue(sheetName, start_row + 9, startcolumn, sPoint.ToleranceOfDifferentialGap.LowerString));

                ret.Add(new NPOIValue(sheetName, start_row + 9, startcolumn + 2, sPoint.TemperatureSetPoint.Unit));
                ret.Add(new NPOIValue(sheetName, start_row + 10, startcolumn, sPoint.ToleranceOfDifferentialGap.UpperString));
                ret.Add(new NPOIValue(sheetName, start_row + 10, startcolumn + 2, sPoint.TemperatureSetPoint.Unit));
                ret.Add(new NPOIValue(sheetName, start_row + 11, startcolumn, sPoint.DifferentialGapString));
                ret.Add(new NPOIValue(sheetName, start_row + 11, startcolumn + 2, sPoint.TemperatureSetPoint.Unit));
                ret.Add(new NPOIValue(sheetName, start_row + 12, startcolumn, sPoint.DifferentialAverageGapString));
                ret.Add(new NPOIValue(sheetName, start_row + 12, startcolumn + 2, sPoint.TemperatureSetPoint.Unit));
                ret.Add(new NPOIValue(sheetName, start_row + 13, startcolumn, sPoint.DeadBandDeviationString));

                ret.Add(new NPOIValue(sheetName, start_row + 13, startcolumn + 2, sPoint.TemperatureSetPoint.Unit));
                // The upper and lower set points are written only when CalibrationPoint is a
                // TemperatureSwitchCalPointInfo. Otherwise the values are null.
                ret.Add(new NPOIValue(sheetName, start_row + 14, startcolumn, (sPoint.CalibrationPoint as TemperatureSwitchCalPointInfo)?.UpperSetPoint));
                ret.Add(new NPOIValue(sheetName, start_row + 14, startcolumn + 2, sPoint.TemperatureSetPoint.Unit));
                ret.Add(new NPOIValue(sheetName, start_row + 14, startcolumn + 4, (sPoint.CalibrationPoint as TemperatureSwitchCalPointInfo)?.LowerSetPoint));
                ret.Add(new NPOIValue(sheetName, start_row + 14, startcolumn + 6, sPoint.TemperatureSetPoint.Unit));
                // Start time, finish time and elapsed time are written as ToString of the nullable
                // values, so a missing time gives a null cell.
                ret.Add(new NPOIValue(sheetName, start_row + 15, startcolumn, sPoint.StartTestDate?.ToString()));
                ret.Add(new NPOIValue(sheetName, start_row + 15, startcolumn + 1, sPoint.FinishTestDate?.ToString()));
                ret.Add(new NPOIValue(sheetName, start_row + 15, startcolumn + 2, sPoint.TestElapsedTime?.ToString()));
            }

            // Thermal simulation point i occupies a band 19 columns wide starting at column 4. Its
            // label is at row 34, and the first point also writes the unit at row 32, column 6.
            // The loop stops at the first element of another type.
            for(int i=0;i< testData.TestItemOfThermalSimulation.SetPointDatas.Count;i++)
            {
                TransformerWindingThermometerThermalSimulationSetPointData p = testData.TestItemOfThermalSimulation.SetPointDatas[i] as TransformerWindingThermometerThermalSimulationSetPointData;
                if(p == null)
                {
                    break;
                }

                if(i == 0)
                  ret.Add(new NPOIValue(sheetName, 32, 6, p.TemperatureSetPoint.Unit));
                //电流点
                ret.Add(new NPOIValue(sheetName, 34, 4 + 19 * i, p.CalibrationPoint.BindingSetPoint));
                //热模拟最大允许误差指标
                ret.Add(new NPOIValue(sheetName, 39, 15 + 19 *i, p.MaxThermalSimulationErrorString));

                // The point's minimum additional temperature rise ratio goes next to its maximum
                // error, in row 39, columns 15 and 16 of the band.
                ret.Add(new NPOIValue(sheetName, 39, 16 + 19 * i, p.MinAdditionalTemperatureRiseRatioString));
                // Each current point takes two rows: 39 + 2j for the 9-minute data and 40 + 2j for
                // the 45-minute data. Its unit goes in row 38 + 2j, column 4, the same row as the
                // previous current point's 45-minute data, which starts one column further right.
                // For example, i = 1 and j = 1 uses rows 41 and 42 from column 23.
                for(int j=0;j< p.CurrentSetPointData.Count();j++)
                {
                    TemperatureThermalSimulationCurrentSetPointDataBase current = p.CurrentSetPointData[j];
                    ret.Add(new NPOIValue(sheetName, 38 + 2 * j, 4 + 19 * i, current.CurrentPointInfo.Point.Unit));
                    ret.Add(new NPOIValue(sheetName, 39 + 2 * j, 4 + 19 * i, current.CurrentPointInfo.Point.Value));
                    // Each sub-point helper call fills five columns to the right of the current
                    // value: columns 5 to 9 of the band.
                    GetData_TestDataSimulationSubSetPointInfo(ret, current.SubSetPointData9Mins, sheetName, 39 + 2 * j, 5 + 19 * i);
                    GetData_TestDataSimulationSubSetPointInfo(ret, current.SubSetPointData45Mins, sheetName, 40 + 2 * j, 5 + 19 * i);

                    // Columns 10 to 14, on the 9-minute row only, hold the derived results: actual
                    // rise, simulated addition, tolerance, error and rise ratio.
                    ret.Add(new NPOIValue(sheetName, 39 + 2 * j, 10 + 19 * i, current.addTActual9MinsString));
                    ret.Add(new NPOIValue(sheetName, 39 + 2 * j, 11 + 19 * i, current.CurrentPointInfo.SimulationAdditionTemperatureString));
                    ret.Add(new NPOIValue(sheetName, 39 + 2 * j, 12 + 19 * i, current.ToleranceOfMaxThermalSimulationErrorString));
                    ret.Add(new NPOIValue(sheetName, 39 + 2 * j, 13 + 19 * i, current.ThermalSimulationErrorString));
                    ret.Add(new NPOIValue(sheetName, 39 + 2 * j, 14 + 19 * i, current.AdditionalTemperatureRiseRatioString));
                }

            }


            return ret;
        }

        /// <summary>
        /// 补充标签数据单点数据输出
        /// </summary>
        /// <param name="data">数据集合</param>
        /// <param name="sPBase">单点数据</param>
        /// <param name="sheetName">标签名称</param>
        /// <param name="startRow">校准数据标签开始行数</param>
        /// <param name="startColumn">校准数据标签开始列数</param>
        /// <returns>返回补充后的数据</returns>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int startRow, int startColumn)
        {
            // Appends the cells of one ascending or descending indicator pass, relative to
            // startRow and startColumn, and returns the same list. Readings start at startRow + 1
            // and averages are at +21. Reference readings start at +25, with their average at +45,
            // and the detail area begins at +47. Any other set point type leaves the list
            // unchanged.
            TransformerWindingThermometer2016SetPointData sP = sPBase as TransformerWindingThermometer2016SetPointData;
            if (sP == null)
                return data;
            // uutInfo may be null, and each multichannel branch below checks for that before
            // calling GetEnableMultichannel.
            TransformerWindingThermometerInfo uutInfo = sP.TestData.UUTInfo as TransformerWindingThermometerInfo;
            data.Add(new NPOIValue(sheetName, startRow, startColumn, sP.TemperatureSetPoint.Unit));

            data.Add(new NPOIValue(sheetName, startRow, startColumn + 2, sP.TemperatureSetPoint.Unit));

            // In multichannel mode each cell joins every channel's value with "┊", in the order of
            // SignalSetPointDataList. For example, units "mA" and "V" become "mA┊V".
            if ((uutInfo != null) && (uutInfo.GetEnableMultichannel()))
            {
                string allUnitBinding = string.Empty;
                foreach (TeletransmissionSignalSetPointData item in sP.SignalSetPointDataList)
                {
                    // An empty accumulator makes the next item start the text afresh, so an empty
                    // first channel followed by "V" gives "V" with no leading separator.
                    allUnitBinding = string.IsNullOrEmpty(allUnitBinding) ? item.UnitBinding : string.Format("{0}{1}{2}", allUnitBinding, "┊", item.UnitBinding);
                }
                data.Add(new NPOIValue(sheetName, startRow, startColumn + 3, allUnitBinding));
            }
            else
                data.Add(new NPOIValue(sheetName, startRow, startColumn + 3, uutInfo.TeletransmissionSignalUnit));
            // Reading i goes to row startRow + 1 + i. The signal lists are indexed by the same i,
            // so each must hold at least as many entries as UUTData.
            for (int i = 0; i < sP.UUTData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn, sP.UUTData[i].BindingString));
                if ((uutInfo != null) && (uutInfo.GetEnableMultichannel()))
                {
                    string allData = string.Empty;
                    string allRawData = string.Empty;
                    foreach (TeletransmissionSignalSetPointData item in sP.SignalSetPointDataList)
                    {
                        // The processed and raw readings are joined per channel separately. They
                        // land in columns +2 and +3 of the same reading row.
                        allData = string.IsNullOrEmpty(allData) ? item.TeletransmissionSignalData[i].BindingString : string.Format("{0}{1}{2}", allData, "┊", item.TeletransmissionSignalData[i].BindingString);
                        allRawData = string.IsNullOrEmpty(allRawData) ? item.TeletransmissionSignalRawData[i].BindingString : string.Format("{0}{1}{2}", allRawData, "┊", item.TeletransmissionSignalRawData[i].BindingString);

                    }
                    data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 2, allData));
                    data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 3, allRawData));
                }
                else
                {
                    data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 2, sP.TeletransmissionSignalData[i].BindingString));
                    data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 3, sP.TeletransmissionSignalRawData[i].BindingString));
                }
            }
            // Averages sit at startRow + 21, so readings can use rows +1 to +20 without
            // overlapping them.
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, sP.UUTAverageString));
            if ((uutInfo != null) && (uutInfo.GetEnableMultichannel()))
            {
                string allAverageString = string.Empty;
                foreach (TeletransmissionSignalSetPointData item in sP.SignalSetPointDataList)
                {
                    allAverageString = string.IsNullOrEmpty(allAverageString) ? item.TeletransmissionSignalAverageString : string.Format("{0}{1}{2}", allAverageString, "┊", item.TeletransmissionSignalAverageString);
                }
                data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 2, allAverageString));
            }
            else
            {
                data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 2, sP.TeletransmissionSignalAverageString));
            }

            // The reference block follows: unit at +24, readings from +25, average at +45, so at
            // most 20 reference readings fit.
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, sP.TemperatureSetPoint.Unit));
            for (int i = 0; i < sP.RefData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn, sP.RefData[i].BindingString));
            }
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, sP.RefAverageString));


            // Moves to the detail area. A caller passing row 219 gets its detail rows starting at
            // 266.
            startRow += 47;

            data.Add(new NPOIValue(sheetName, startRow, startColumn, sP.Reference?.DeviceName));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, sP.NominalRefEValueString));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn + 2, sP.NominalRefEValueUnitString));

            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, sP.RefDCValueString));
            // The combined unit, nominal E unit over temperature unit, is written only when a
            // nominal E value string exists. Otherwise the cell is empty.
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn + 2, string.IsNullOrEmpty(sP.NominalRefEValueString) ? string.Empty : string.Format("{0}/{1}", sP.NominalRefEValueUnitString, sP.TemperatureSetPoint.Unit)));

            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, sP.Reference?.TempSensorGraduation));
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, sP.Reference?.TempGrade));
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, sP.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, sP.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, sP.Reference?.DueDate));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, sP.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn + 2, sP.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, sP.RealTemperatureDeviationString));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 1, sP.RealTemperatureCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 2, sP.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, sP.ToleranceValue.BindingString));
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 2, sP.TemperatureSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn, sP.Delta_tString));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 2, sP.TemperatureSetPoint.Unit));

            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn, sP.Corrected_tString));
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn + 2, sP.TemperatureSetPoint.Unit));
            // The correction written depends on the reference type: RefCorrectionValue for a
            // temperature gauge, otherwise ERefCorrectionValue.
            data.Add(new NPOIValue(sheetName, startRow + 16, startColumn, sP.ReferenceType == TSetPointReferenceType.TemperatureGauge ? sP.RefCorrectionValue : sP.ERefCorrectionValue));
            data.Add(new NPOIValue(sheetName, startRow + 16, startColumn + 2, sP.RefDataUnitString));

            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn, sP.TeletransmissionSignalToleranceValue.BindingString));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 2, sP.TemperatureSetPoint.Unit));
            // In multichannel mode the teletransmission errors are joined per channel. The
            // between-two-results error is joined per channel only when the test data is
            // round-trip. Otherwise the point-level string is used.
            if ((uutInfo != null) && (uutInfo.GetEnableMultichannel()))
            {
                string allErrorString = string.Empty;
                string allvetweentErrorString = string.Empty;
                foreach (TeletransmissionSignalSetPointData item in sP.SignalSetPointDataList)
                {
                    allErrorString = string.IsNullOrEmpty(allErrorString) ? item.TeletransmissionSignalErrorString : string.Format("{0}{1}{2}", allErrorString, "┊", item.TeletransmissionSignalErrorString);
                    allvetweentErrorString = string.IsNullOrEmpty(allvetweentErrorString) ? item.BetweenTwoResultsErrorString : string.Format("{0}{1}{2}", allvetweentErrorString, "┊", item.BetweenTwoResultsErrorString);
                }
                data.Add(new NPOIValue(sheetName, startRow + 18, startColumn, allErrorString));
                if (((sP.TestData as TemperatureTestData).IsRoundTrip))
                    data.Add(new NPOIValue(sheetName, startRow + 20, startColumn, allvetweentErrorString));
                else
                    data.Add(new NPOIValue(sheetName, startRow + 20, startColumn, sP.BetweenTwoResultsErrorString));
            }
            else
            {
                data.Add(new NPOIValue(sheetName, startRow + 18, startColumn, sP.TeletransmissionSignalErrorString));
                data.Add(new NPOIValue(sheetName, startRow + 20, startColumn, sP.BetweenTwoResultsErrorString));
            }
            // The unit cells for rows +18 to +20 are written after either branch, so every layout
            // gets them.
            data.Add(new NPOIValue(sheetName, startRow + 18, startColumn + 2, sP.TemperatureSetPoint.Unit));



            data.Add(new NPOIValue(sheetName, startRow + 19, startColumn, sP.BetweenTwoResultsToleranceValue.BindingString));
            data.Add(new NPOIValue(sheetName, startRow + 19, startColumn + 2, sP.TemperatureSetPoint.Unit));

            data.Add(new NPOIValue(sheetName, startRow + 20, startColumn + 2, sP.TemperatureSetPoint.Unit));
            // Start time, finish time and elapsed time close the detail area at startRow + 21,
            // which is 68 rows below the original startRow.
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, sP.StartTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 1, sP.FinishTestDate?.ToString()));
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 2, sP.TestElapsedTime?.ToString()));
            return data;
        }

        /// <summary>
        /// Writes one row of five averages for a thermal simulation sub-point, covering reference,
        /// reference temperature, reference current, cold-end temperature and UUT. It returns the
        /// list unchanged when the sub-point is null.
        /// </summary>
        protected List<NPOIValue> GetData_TestDataSimulationSubSetPointInfo(List<NPOIValue> data, TemperatureThermalSimulationSubSetPointDataBase sP, string sheetName, int startRow, int startColumn)
        {

            if (sP == null)
                return data;
            data.Add(new NPOIValue(sheetName, startRow, startColumn, sP.RefAverageString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 1, sP.RefTemperatureAverageString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 2, sP.RefElectricityAverageString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 3, sP.CoolEndRefTemperatureString));
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 4, sP.UUTAverageString));

            return data;
        }

        /// <summary>
        /// 所有标签名称所获取的数据
        /// </summary>
        public override List<string> AllSheetNames
        {
            // Builds a new list on every call: the base sheet names first, then the two
            // multi-transmission resource keys.
            get
            {
                List<string> ret = new List<string>();
                ret.AddRange(base.AllSheetNames);
                ret.AddRange(new List<string>() { SHEETNAME_SELVENO_RECORD_MULTITRANSMISSION, SHEETNAME_SELVENO_RECORD_MULTITRANSMISSION_HYSTERESIS });
                return ret;
            }
        }

        /// <summary>
        /// Chooses a multi-transmission record sheet only when all of these hold: multichannel
        /// enabled, JJG standard, Record export type, a TestDataType other than AsFoundAndAsLeft,
        /// more than one multiplexed signal, and a TeletransmissionSignal item in the profile. In
        /// every other case the base choice is returned.
        /// </summary>
        public override List<string> GetRemainingTemplateSheetNames(CertificateExcelInfo info)
        {
            // Both casts are used directly, so the condition assumes a
            // TransformerWindingThermometerInfo UUT and temperature test data.
            var info_UUTInfo = info.Record.TestData.UUTInfo as TransformerWindingThermometerInfo;
            var testData = info.Record.TestData as TemperatureTestData;
            if ((info_UUTInfo.GetEnableMultichannel()) &&
                (info.Record.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG) &&
                (info.ExportType.ID == SheetType.Record.ID) &&
                (!ReferenceEquals(info.Record.TestDataType, TestDataType.AsFoundAndAsLeft)) &&
                (info_UUTInfo.SignalInfo.MultiplexedSignalInfoList.Count > 1) &&
                ((info.Record.TestData.Profile as TemperatureCalibrationProfile).GetTestItem(TemperatureCalibrationItemType.TeletransmissionSignal) != null))
            {
                // Round-trip data selects the hysteresis variant. One-way data selects the plain
                // multi-transmission sheet.
                if (testData.IsRoundTrip)
                {
                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_MULTITRANSMISSION_HYSTERESIS);
                }
                else
                {
                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_MULTITRANSMISSION);
                }
            }
            return base.GetRemainingTemplateSheetNames(info);
        }
    }
}
