/*
 * Collects the spreadsheet cell values for JJG874_2007 temperature test data: instrument settings,
 * certificate result summaries, the detailed original record and the cover results. Each value is
 * an NPOIValue entry holding a sheet name, row, column and value, appended to a list and handed
 * back. Most overrides first take the base list and append to it only when the test data (or UUT
 * info) is the expected concrete type; otherwise the base list comes back unchanged. Indicator and
 * switch set points are walked in list order, and each point's block is shifted by its index.
 * GetData_TestDataInfo passes its own list to GetData_TestDataSinglePointInfo, which appends each
 * direction's block of a round trip into it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using x = Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Keeps no fields of its own. All state comes from inherited members such as CalRecord,
    /// TestData, InfoSheetName and GetTestData.
    /// </summary>
    public class JJG874_2007_ExportData : TemperatureExportDataBase, x.ITelveria
    {

        /// <summary>
        /// Appends accuracy, second accuracy and resolution at column 3, rows 13, 15 and 17 of the
        /// info sheet. This happens only when the UUT info is a TemperatureIndicationController;
        /// for any other UUT info the base entries are returned as they are. Resolution is
        /// converted with ToString, while both accuracy values are passed through unchanged.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> result = base.GetInfo_UUTInfo_UUTIndexInfo();
            if (CalRecord.UUTInfo is DomainModel.Calibration.UUTInfo.TemperatureIndicationController temperatureIndication )
            {
                result.Add(new NPOIValue(InfoSheetName, 13, 3, temperatureIndication.Accuracy));
                result.Add(new NPOIValue(InfoSheetName, 15, 3, temperatureIndication.Accuracy2));
                result.Add(new NPOIValue(InfoSheetName, 17, 3, temperatureIndication.Resolution.ToString()));
            }
            return result;
        }
        #region 校准证书
        /// <summary>
        /// 获取“List”工作表中的仪器信息表的值 
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            // This override does not call the base method, so the list starts empty. If TestData
            // is not JJG874_2007_TestData, an empty list is returned.
            var result = new List<NPOIValue>();
            if (TestData is DomainModel.Calibration.TestData.Temperatures.JJG874_2007_TestData jJG874_2007TestData)
            {
                // Indicator settings go to column 15, rows 3 to 15, only when the indicator item
                // is calibrated. If it is not, nothing is added for those cells. The switch branch
                // below behaves differently and writes zeros.
                if (jJG874_2007TestData.TestItemOfIndicator.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    result.Add(new NPOIValue(InfoSheetName, 3, 15, jJG874_2007TestData.SetPointUnitString));
                    result.Add(new NPOIValue(InfoSheetName, 7, 15, jJG874_2007TestData.TestItemOfIndicator.CalibrationItemProfile.Cycles));
                     // This line requires Profile to be a TemperatureCalibrationProfile. With any
                     // other type the as-cast yields null and reading PointDivisionMethod throws.
                     result.Add(new NPOIValue(InfoSheetName, 9, 15, (jJG874_2007TestData.Profile as DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationProfile).PointDivisionMethod.ToString()));
                    result.Add(new NPOIValue(InfoSheetName, 11, 15, jJG874_2007TestData.TestItemOfIndicator.CalibrationItemProfile.Groups));
                    result.Add(new NPOIValue(InfoSheetName, 13, 15, jJG874_2007TestData.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups));
                    // This counts every entry in SetPointDatas, including entries that the later
                    // loops skip because they are not the expected subtype.
                    result.Add(new NPOIValue(InfoSheetName, 15, 15, jJG874_2007TestData.TestItemOfIndicator.SetPointDatas.Count));
                }
                if(jJG874_2007TestData.TestItemOfSwitch.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    result.Add(new NPOIValue(InfoSheetName, 25, 15, jJG874_2007TestData.TestItemOfSwitch.CalibrationItemProfile.Cycles));
                    result.Add(new NPOIValue(InfoSheetName, 27, 15, jJG874_2007TestData.TestItemOfSwitch.SetPointDatas.Count));
                }
                else
                {
                    // When the switch item is not calibrated, cycles and set-point count are
                    // written as 0 instead of being left out.
                    result.Add(new NPOIValue(InfoSheetName, 25, 15, 0));
                    result.Add(new NPOIValue(InfoSheetName, 27, 15, 0));
                }
            
            }
            return result;
        }         
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            var result = base.GetInfo_CalibrationResultInfo();
                if (TestData is DomainModel.Calibration.TestData.Temperatures.JJG874_2007_TestData jJG874_2007TestData)
                {
                // Status texts for nine test items go to column 39, rows 5 to 13 (rIndex + 2 to
                // rIndex + 10). Their notes go to the same rows in column 40. For example,
                // appearance check lands at row 5 and insulation strength at row 13.
                int rIndex = 3, cIndex = 39;
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 2, cIndex, GetCalItemSettingTxt(jJG874_2007TestData.TestItemOfAppearanceCheck)));
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 3, cIndex, GetCalItemSettingTxt(jJG874_2007TestData.TestItemOfIndicator.TestItemOfReadingError)));
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 4, cIndex, GetCalItemSettingTxt(jJG874_2007TestData.TestItemOfIndicator.TestItemOfHysteresisError)));
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 5, cIndex, GetCalItemSettingTxt(jJG874_2007TestData.TestItemOfIndicator.TestItemOfDataDifference)));
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 6, cIndex, GetCalItemSettingTxt(jJG874_2007TestData.TestItemOfSwitch.TestItemOfSetPointError)));
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 7, cIndex, GetCalItemSettingTxt(jJG874_2007TestData.TestItemOfSwitch.TestItemOfDifferentialGap)));
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 8, cIndex, GetCalItemSettingTxt(jJG874_2007TestData.TestItemOfStability)));
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 9, cIndex, GetCalItemSettingTxt(jJG874_2007TestData.TestItemOfInsulationResistance)));
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 10, cIndex, GetCalItemSettingTxt(jJG874_2007TestData.TestItemOfInsulationStrength)));
                        
                    // Each note sits in the column next to its item's status text, using the same
                    // row offsets as the block above, so both lists must stay in the same item
                    // order.
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 2, cIndex + 1, jJG874_2007TestData.TestItemOfAppearanceCheck.Note));
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 3, cIndex + 1, jJG874_2007TestData.TestItemOfIndicator.TestItemOfReadingError.Note));
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 4, cIndex + 1, jJG874_2007TestData.TestItemOfIndicator.TestItemOfHysteresisError.Note));
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 5, cIndex + 1, jJG874_2007TestData.TestItemOfIndicator.TestItemOfDataDifference.Note));
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 6, cIndex + 1, jJG874_2007TestData.TestItemOfSwitch.TestItemOfSetPointError.Note));
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 7, cIndex + 1, jJG874_2007TestData.TestItemOfSwitch.TestItemOfDifferentialGap.Note));
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 8, cIndex + 1, jJG874_2007TestData.TestItemOfStability.Note));
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 9, cIndex + 1, jJG874_2007TestData.TestItemOfInsulationResistance.Note));
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 10, cIndex + 1, jJG874_2007TestData.TestItemOfInsulationStrength.Note));
                    #region 测试项目相关参数

                    // Moving rIndex to 23 puts the parameter block at column 39, rows 25 to 37.
                    // The differential gap uses three rows: lower limit at 34, upper limit at 35
                    // and binding string at 36. Insulation resistance ends the block at row 37.
                    rIndex = 23;
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 2, cIndex, jJG874_2007TestData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 3, cIndex, jJG874_2007TestData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 4, cIndex, jJG874_2007TestData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 5, cIndex, jJG874_2007TestData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 6, cIndex, jJG874_2007TestData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                    result.Add(new NPOIValue(InfoSheetName, rIndex +7, cIndex, jJG874_2007TestData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 8, cIndex, jJG874_2007TestData.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr));
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 9, cIndex, jJG874_2007TestData.TestItemOfSwitch.TestItemOfSetPointError.Tolerance.BindingString));
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 10, cIndex, jJG874_2007TestData.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr));
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 11, cIndex, jJG874_2007TestData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.LowerString));
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 12, cIndex, jJG874_2007TestData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.UpperString));
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 13, cIndex, jJG874_2007TestData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.BindingString));
                    // A NaN insulation resistance is written as an empty string, so the cell stays
                    // blank instead of showing "NaN".
                    result.Add(new NPOIValue(InfoSheetName, rIndex + 14, cIndex, double.IsNaN(jJG874_2007TestData.TestItemOfInsulationResistance.Value) ? "" : jJG874_2007TestData.TestItemOfInsulationResistance.Value.ToString()));
                    
                    #endregion

                }
                return result;
        }
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            var result = base.GetInfo_CalibrationResultData();
            if (TestData is DomainModel.Calibration.TestData.Temperatures.JJG874_2007_TestData jjg874DataBase)
            {
                // Indicator and switch tables both start at row 3, one row per set point (point i
                // goes to row 3 + i). Indicator points use columns 43 to 45 and switch points use
                // columns 46 to 48.
                int rIndex = 3, cIndex = 43;
                for (int i = 0; i < jjg874DataBase.TestItemOfIndicator.SetPointDatas.Count; i++)
                {
                    // The loop stops at the first entry that is not a final-result set point. Any
                    // later entries are not written, even if they have the right type.
                    if (!(jjg874DataBase.TestItemOfIndicator.SetPointDatas[i] is TemperatureIndicationControllerSetPointDataFinalResult setPointData))
                    {
                        break;
                    }
                    result.Add(new NPOIValue(InfoSheetName, rIndex + i, cIndex, setPointData.CalibrationPoint.BindingSetPoint));
                    // Only the first round trip is used. If the list is empty, FirstOrDefault
                    // gives null and the delta cells are skipped. The ascending delta goes to
                    // column 44 and the descending delta to column 45.
                    var ascSetPointData = setPointData.RoundTripSetPointData.FirstOrDefault()?.AscSetPointData as ThermometerSetPointDataBase;
                    var descSetPointData = setPointData.RoundTripSetPointData.FirstOrDefault()?.DescSetPointData as ThermometerSetPointDataBase;
                    if (ascSetPointData!=null)
                        result.Add(new NPOIValue(InfoSheetName, rIndex + i, cIndex + 1, ascSetPointData.Delta_tString));
                    if (descSetPointData!=null)
                        result.Add(new NPOIValue(InfoSheetName, rIndex + i, cIndex + 2, descSetPointData.Delta_tString));
                }
             

                    
                // Switch columns start at 46, just right of the indicator's three columns. rIndex
                // is still 3, so both tables share their first row.
                cIndex = 46;
                for (int i = 0; i < jjg874DataBase.TestItemOfSwitch.SetPointDatas.Count; i++)
                {
                    if (!(jjg874DataBase.TestItemOfSwitch.SetPointDatas[i] is TemperatureIndicationControllerSwitchSetPointData setPointData))
                    {
                        break;
                    }
                    result.Add(new NPOIValue(InfoSheetName, rIndex + i, cIndex, setPointData.CalibrationPoint.BindingSetPoint));
                
                    result.Add(new NPOIValue(InfoSheetName, rIndex + i, cIndex + 1, setPointData.SetPointErrorString));
                    result.Add(new NPOIValue(InfoSheetName, rIndex + i, cIndex + 2, setPointData.DifferentialGapString));
                }
              
            }
            return result;
        }
        #endregion
        #region 原始记录
        /// <summary>
        /// The original-record header gets values at column 2, rows 2 to 14, and status texts at
        /// column 6, rows 2 to 10, on the sheet passed in by the caller.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            var result= base.GetData_TestItemInfo(testDataBase, sheetName);
            if (testDataBase is DomainModel.Calibration.TestData.Temperatures.JJG874_2007_TestData jjg874TestData)
            {
               

                result.Add(new NPOIValue(sheetName, 2, 2, jjg874TestData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                result.Add(new NPOIValue(sheetName, 3, 2, jjg874TestData.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                result.Add(new NPOIValue(sheetName, 4, 2, jjg874TestData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                result.Add(new NPOIValue(sheetName, 5, 2, jjg874TestData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                result.Add(new NPOIValue(sheetName, 6, 2, jjg874TestData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                result.Add(new NPOIValue(sheetName, 7, 2, jjg874TestData.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
                result.Add(new NPOIValue(sheetName, 8, 2, jjg874TestData.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr));
                result.Add(new NPOIValue(sheetName, 9, 2, jjg874TestData.TestItemOfSwitch.TestItemOfSetPointError.Tolerance.BindingString));
                result.Add(new NPOIValue(sheetName, 10, 2, jjg874TestData.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr));
                result.Add(new NPOIValue(sheetName, 11, 2, jjg874TestData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.LowerString));
                result.Add(new NPOIValue(sheetName, 12, 2, jjg874TestData.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.UpperString));
                // Row 13 takes the switch item's maximum dead-band deviation. The certificate's
                // result info uses the differential gap tolerance binding string in the matching
                // position instead.
                result.Add(new NPOIValue(sheetName, 13, 2, jjg874TestData.TestItemOfSwitch.GetMaxDeadBandDeviation()));
                // A NaN resistance becomes an empty string, the same as in the certificate's
                // result info.
                result.Add(new NPOIValue(sheetName, 14, 2, double.IsNaN(jjg874TestData.TestItemOfInsulationResistance.Value) ? "" : jjg874TestData.TestItemOfInsulationResistance.Value.ToString()));

                // The status-text column 6 lists the same nine items, in the same order, as column
                // 39 of the certificate result info.
                result.Add(new NPOIValue(sheetName, 2, 6, GetCalItemSettingTxt(jjg874TestData.TestItemOfAppearanceCheck)));
                result.Add(new NPOIValue(sheetName, 3, 6, GetCalItemSettingTxt(jjg874TestData.TestItemOfIndicator.TestItemOfReadingError)));
                result.Add(new NPOIValue(sheetName, 4, 6, GetCalItemSettingTxt(jjg874TestData.TestItemOfIndicator.TestItemOfHysteresisError)));
                result.Add(new NPOIValue(sheetName, 5, 6, GetCalItemSettingTxt(jjg874TestData.TestItemOfIndicator.TestItemOfDataDifference)));
                result.Add(new NPOIValue(sheetName, 6, 6, GetCalItemSettingTxt(jjg874TestData.TestItemOfSwitch.TestItemOfSetPointError)));
                result.Add(new NPOIValue(sheetName, 7, 6, GetCalItemSettingTxt(jjg874TestData.TestItemOfSwitch.TestItemOfDifferentialGap)));
                result.Add(new NPOIValue(sheetName, 8, 6, GetCalItemSettingTxt(jjg874TestData.TestItemOfStability)));
                result.Add(new NPOIValue(sheetName, 9, 6, GetCalItemSettingTxt(jjg874TestData.TestItemOfInsulationResistance)));
                result.Add(new NPOIValue(sheetName, 10, 6, GetCalItemSettingTxt(jjg874TestData.TestItemOfInsulationStrength)));

            }
            return result;
        }
        /// <summary>
        /// Fills the detailed data area. Each indicator point gets an 8-column block with summary
        /// rows 146 to 161. Each of its round trips gets an 81-row block starting at row 182. The
        /// largest uncertainty is then copied into the header. Each switch point gets its own
        /// 8-column block from row 32 down.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            var result = base.GetData_TestDataInfo(testDataBase, sheetName);
            if (testDataBase is DomainModel.Calibration.TestData.Temperatures.JJG874_2007_TestData jjg874DataBase)
            {
                // The value -1 means no indicator point with an uncertainty has been seen yet. It
                // stays -1 if no point has one, and then the header backfill below is skipped.
                var maxUncertaintyIndex = -1;
                for (int i = 0; i < jjg874DataBase.TestItemOfIndicator.SetPointDatas.Count; i++)
                {
                    if (!(jjg874DataBase.TestItemOfIndicator.SetPointDatas[i] is TemperatureIndicationControllerSetPointDataFinalResult setPointData))
                    {
                        break;
                    }
                    // startrow:151 StartColomn:5
                    int startRow = 151;
                    // Each point takes 8 columns, starting at column 5. For example, i = 2 gives
                    // startColumn 21. Values go in startColumn and units go one column to the
                    // right.
                    int startColumn = 5 + 8 * i;
                    // The shared unit header, at row 146 column 7, is written once from the first
                    // point.
                    if (i == 0)
                        result.Add(new NPOIValue(sheetName, startRow - 5, 7, setPointData.TemperatureSetPoint.Unit));
                    result.Add(new NPOIValue(sheetName, startRow - 3, startColumn,setPointData.CalibrationPoint.BindingSetPoint));
                    result.Add(new NPOIValue(sheetName, startRow, startColumn, setPointData.AverageString));
                    result.Add(new NPOIValue(sheetName, startRow + 1, startColumn, setPointData.ToleranceOfDifference.BindingString));
                    result.Add(new NPOIValue(sheetName, startRow + 2, startColumn, setPointData.DifferenceString));
                    result.Add(new NPOIValue(sheetName, startRow + 3, startColumn, setPointData.ToleranceOfMaxReadingError.BindingString));
                    result.Add(new NPOIValue(sheetName, startRow + 4, startColumn, setPointData.MaxReadingErrorStr));
                    result.Add(new NPOIValue(sheetName, startRow + 5, startColumn, setPointData.ToleranceOfHysteresisError.BindingString));
                    result.Add(new NPOIValue(sheetName, startRow + 6, startColumn, setPointData.HysteresisErrorStr));
                    // A null Passed value counts as UnPass, the same as false.
                    var 测量校准结果 = setPointData.Passed.HasValue && setPointData.Passed.Value ?CalibrationRecordTestItemStatus.Pass: CalibrationRecordTestItemStatus.UnPass;
                    result.Add(new NPOIValue(sheetName, startRow + 10, startColumn, GetCalItemSettingTxt(测量校准结果,"Conclusion",true)));
                    // Uncertainty rows 158 to 160 are written only when the point has an
                    // uncertainty. Row 160 combines the values, for example UncertaintyString
                    // "0.2", unit °C and K 2 give "U=0.2°C , k=2".
                    if(setPointData.Uncertainty!=null)
                    {
                        result.Add(new NPOIValue(sheetName, startRow + 7, startColumn, setPointData.UncertaintyString));
                        result.Add(new NPOIValue(sheetName, startRow + 7, startColumn+1, setPointData.Uncertainty.Uncertainty.Unit));
                        result.Add(new NPOIValue(sheetName, startRow + 8, startColumn, setPointData.Uncertainty.K));
                        result.Add(new NPOIValue(sheetName, startRow + 9, startColumn, "U=" + setPointData.UncertaintyString + setPointData.Uncertainty.Uncertainty.Unit + " , k=" + setPointData.Uncertainty.K));
                        // Keeps the index of the point with the largest uncertainty value. On a
                        // tie the earlier point stays selected because the comparison is strict.
                        // The stored index always refers to a point whose uncertainty was non-null
                        // when it was recorded.
                        if(maxUncertaintyIndex==-1)
                        {
                            maxUncertaintyIndex = i;

                        }else if(jjg874DataBase.TestItemOfIndicator.SetPointDatas[maxUncertaintyIndex].Uncertainty.Uncertainty.Value< setPointData.Uncertainty.Uncertainty.Value)
                        {
                            maxUncertaintyIndex = i;
                        }
                    }
                 

                    // Moves to the unit column for rows 151 to 157. Rows 152 and 153 take
                    // MaxDifferenceUnitStr rather than the temperature unit.
                    startColumn++;
                    result.Add(new NPOIValue(sheetName, startRow, startColumn, setPointData.TemperatureSetPoint.Unit));

                    result.Add(new NPOIValue(sheetName, startRow + 1, startColumn, setPointData.MaxDifferenceUnitStr));
                    result.Add(new NPOIValue(sheetName, startRow + 2, startColumn, setPointData.MaxDifferenceUnitStr));
                    result.Add(new NPOIValue(sheetName, startRow + 3, startColumn, setPointData.TemperatureSetPoint.Unit));
                    result.Add(new NPOIValue(sheetName, startRow + 4, startColumn, setPointData.TemperatureSetPoint.Unit));
                    result.Add(new NPOIValue(sheetName, startRow + 5, startColumn, setPointData.TemperatureSetPoint.Unit));
                    result.Add(new NPOIValue(sheetName, startRow + 6, startColumn, setPointData.TemperatureSetPoint.Unit));

                    // Each round trip j has its own 81-row block starting at row 182 + 81 * j, in
                    // the same columns as its point. For example, j = 1 starts at row 263. The
                    // loop stops at the first entry that is not the expected type.
                    for (int j = 0; j < setPointData.RoundTripSetPointData.Count; j++)
                    {
                        if (!(setPointData.RoundTripSetPointData[j] is TemperatureIndicationControllerRoundTripSetPointData roundTripData))
                        {
                            break;
                        }
                        startRow = 182 + 81 * j;
                        // startColumn has to be recomputed here because the line above moved it
                        // onto the unit column. Without this reset, the round-trip data would
                        // shift one column right.
                        startColumn = 5 + 8 * i;
                        if (i == 0)
                            result.Add(new NPOIValue(sheetName, startRow - 8, 7, roundTripData.TemperatureSetPoint.Unit));
                        result.Add(new NPOIValue(sheetName, startRow - 6, startColumn, roundTripData.CalibrationPoint.BindingSetPoint));

                        // Ascending data uses startColumn (value) and startColumn + 2 (unit).
                        // Descending data uses startColumn + 4 and + 6, so the two directions sit
                        // side by side in the point's 8 columns.
                        GetData_TestDataSinglePointInfo(result, roundTripData.AscSetPointData, sheetName, startRow, startColumn);
                        GetData_TestDataSinglePointInfo(result, roundTripData.DescSetPointData, sheetName, startRow, startColumn + 4);

                        // The round-trip summary is written 47 rows below the block start. For j =
                        // 0 it lands at rows 241, 243 and 244. These fall in the rows that
                        // GetData_TestDataSinglePointInfo leaves free between its own detail rows.
                        startRow = 182 + 81 * j + 47;
                        result.Add(new NPOIValue(sheetName, startRow + 12, startColumn, (roundTripData.MaxReadingErrorStr)));
                        result.Add(new NPOIValue(sheetName, startRow + 12, startColumn + 2, roundTripData.TemperatureSetPoint.Unit));

                        result.Add(new NPOIValue(sheetName, startRow + 14, startColumn, roundTripData.ToleranceOfHysteresisError.BindingString));
                        result.Add(new NPOIValue(sheetName, startRow + 14, startColumn + 2, roundTripData.TemperatureSetPoint.Unit));

                        result.Add(new NPOIValue(sheetName, startRow + 15, startColumn, (roundTripData.HysteresisErrorStr)));
                        result.Add(new NPOIValue(sheetName, startRow + 15, startColumn + 2, roundTripData.TemperatureSetPoint.Unit));
                    }
                  
                }
                //回填不确定度
                
                if(maxUncertaintyIndex!=-1)
                {
                    // Copies the largest uncertainty found above into the header cells at rows 15
                    // and 16, columns 2 and 3.
                    result.Add(new NPOIValue(sheetName, 15,2,jjg874DataBase.TestItemOfIndicator.SetPointDatas[maxUncertaintyIndex].UncertaintyString));
                    result.Add(new NPOIValue(sheetName, 15,3, jjg874DataBase.TestItemOfIndicator.SetPointDatas[maxUncertaintyIndex].Uncertainty.Uncertainty.Unit));
                    result.Add(new NPOIValue(sheetName, 16,2, jjg874DataBase.TestItemOfIndicator.SetPointDatas[maxUncertaintyIndex].Uncertainty.K));
                }

        
                // Switch points are laid out separately from indicator points. Each point takes 8
                // columns from column 4. High switching values go in column 4 + 8i and low
                // switching values in column 8 + 8i, with the unit header at row 32 and the set
                // point at row 34.
                for (int i = 0; i < jjg874DataBase.TestItemOfSwitch.SetPointDatas.Count; i++)
                {
                    if (!(jjg874DataBase.TestItemOfSwitch.SetPointDatas[i] is TemperatureIndicationControllerSwitchSetPointData setPointData))
                    {
                        break;
                    }
                    // startRow is declared inside the loop, so it resets to 40 for every point
                    // after the later += 23. For example, i = 1 puts high values in column 12 and
                    // low values in column 16.
                    int startRow = 40;
                    int startColumn = 4 + 8 * i;
                    if (i == 0)
                        result.Add(new NPOIValue(sheetName, startRow - 8, 6, setPointData.TemperatureSetPoint.Unit));
                    result.Add(new NPOIValue(sheetName, startRow - 6, startColumn, setPointData.CalibrationPoint.BindingSetPoint));
                    result.Add(new NPOIValue(sheetName, startRow , startColumn, setPointData.TemperatureSetPoint.Unit));

                    for (int index = 0; index < setPointData.HighSwitchingValue.Count; index++)
                    {
                        // Readings go one per row from row 41. The average is at row 61, which
                        // leaves rows 41 to 60 for twenty readings.
                        result.Add(new NPOIValue(sheetName, 1 + index + startRow, startColumn, setPointData.HighSwitchingValue[index].BindingString));
                    }

                    result.Add(new NPOIValue(sheetName, startRow + 21, startColumn, setPointData.HighSwitchingValueAverageString));

                 // Low switching values use the right half of the point's block, four columns
                 // after the high values, with the same rows.
                 startColumn = 8 + 8 * i;
                    result.Add(new NPOIValue(sheetName, startRow, startColumn, setPointData.TemperatureSetPoint.Unit));
                    for (int index = 0; index < setPointData.LowSwitchingValue.Count; index++)
                    {
                        result.Add(new NPOIValue(sheetName, 1 + index + startRow, startColumn, setPointData.LowSwitchingValue[index].BindingString));
                    }
                    result.Add(new NPOIValue(sheetName, startRow + 21, startColumn, setPointData.LowSwitchingValueAverageString));

                    // The summary section starts at row 63. startColumn goes back to the
                    // high-value column so that values and units line up under it.
                    startRow += 23;
                    startColumn = 4 + 8 * i;
                    // When Reference is null, each reference cell receives a null value.
                    result.Add(new NPOIValue(sheetName, startRow, startColumn, setPointData.Reference?.DeviceName));
                    result.Add(new NPOIValue(sheetName, startRow + 1, startColumn, setPointData.Reference?.TempSensorGraduation));
                    result.Add(new NPOIValue(sheetName, startRow + 2, startColumn, setPointData.Reference?.TempGrade));
                    result.Add(new NPOIValue(sheetName, startRow + 3, startColumn, setPointData.Reference?.DeviceNo));
                    result.Add(new NPOIValue(sheetName, startRow + 4, startColumn, setPointData.Reference?.CertNo));
                    result.Add(new NPOIValue(sheetName, startRow + 5, startColumn, setPointData.Reference?.DueDate));

                  
                    result.Add(new NPOIValue(sheetName, startRow + 6, startColumn, setPointData.ToleranceOfSetPointError.BindingString));
                    result.Add(new NPOIValue(sheetName, startRow + 6, startColumn + 2, setPointData.TemperatureSetPoint.Unit));

                    result.Add(new NPOIValue(sheetName, startRow + 7, startColumn, setPointData.HighSwitchingSetPointErrorString));
                    result.Add(new NPOIValue(sheetName, startRow + 7, startColumn + 2, setPointData.TemperatureSetPoint.Unit));

                    // The low switching error sits on the same row as the high switching error,
                    // four columns to the right.
                    result.Add(new NPOIValue(sheetName, startRow + 7, startColumn + 4, setPointData.LowSwitchingSetPointErrorString));
                    result.Add(new NPOIValue(sheetName, startRow + 7, startColumn + 6, setPointData.TemperatureSetPoint.Unit));


                    result.Add(new NPOIValue(sheetName, startRow + 8, startColumn, setPointData.SetPointErrorString));
                    result.Add(new NPOIValue(sheetName, startRow + 8, startColumn+2, setPointData.TemperatureSetPoint.Unit));


                    result.Add(new NPOIValue(sheetName, startRow + 9, startColumn, setPointData.ToleranceOfDifferentialGap.LowerString));
                    result.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 2, setPointData.TemperatureSetPoint.Unit));
                    result.Add(new NPOIValue(sheetName, startRow + 10, startColumn, setPointData.ToleranceOfDifferentialGap.UpperString));
                    result.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 2, setPointData.TemperatureSetPoint.Unit));
                    result.Add(new NPOIValue(sheetName, startRow + 11, startColumn, setPointData.DifferentialGapString));
                    result.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 2, setPointData.TemperatureSetPoint.Unit));

                    result.Add(new NPOIValue(sheetName, startRow + 12, startColumn, setPointData.DifferentialAverageGapString));
                    result.Add(new NPOIValue(sheetName, startRow + 12, startColumn + 2, setPointData.TemperatureSetPoint.Unit));

                    result.Add(new NPOIValue(sheetName, startRow + 13, startColumn, setPointData.DeadBandDeviationString));
                    result.Add(new NPOIValue(sheetName, startRow + 13, startColumn + 2, setPointData.TemperatureSetPoint.Unit));
                    // If the calibration point is not a TemperatureSwitchCalPointInfo, the as-cast
                    // makes the upper and lower set points null.
                    result.Add(new NPOIValue(sheetName, startRow + 16, startColumn, (setPointData.CalibrationPoint as TemperatureSwitchCalPointInfo)?.UpperSetPoint));
                    result.Add(new NPOIValue(sheetName, startRow + 16, startColumn+ 2, setPointData.TemperatureSetPoint.Unit));
                    result.Add(new NPOIValue(sheetName, startRow + 16, startColumn + 4, (setPointData.CalibrationPoint as TemperatureSwitchCalPointInfo)?.LowerSetPoint));
                    result.Add(new NPOIValue(sheetName, startRow + 16, startColumn + 6, setPointData.TemperatureSetPoint.Unit));


                    // Start and finish dates use DateTime.ToString with the current culture. A
                    // missing date writes null.
                    result.Add(new NPOIValue(sheetName, startRow + 17, startColumn, setPointData.StartTestDate.HasValue ? setPointData.StartTestDate.Value.ToString() : null));
                    result.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 1, setPointData.FinishTestDate.HasValue ? setPointData.FinishTestDate.Value.ToString() : null));
                    result.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 2, setPointData.TestElapsedTime?.ToString()));

                }
            }
            return result;
        }

        /// <summary>
        /// Appends one direction's block to data and returns the same list; the caller ignores the
        /// return value. If sPBase is not an indication-controller set point, nothing is added.
        /// Layout: unit at startRow, UUT readings from +1, UUT average at +21, reference unit at
        /// +24, reference readings from +25, reference average at +45, then detail rows from +47.
        /// </summary>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase,  string sheetName, int startRow, int startColumn)
        {
            if (!(sPBase is TemperatureIndicationControllerSetPointData indicationSetPointData))
            {
                return data;
            }
            data.Add(new NPOIValue(sheetName, startRow, startColumn, indicationSetPointData.TemperatureSetPoint.Unit));

            for (int index = 0; index < indicationSetPointData.UUTData.Count; index++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 1 + index, startColumn, indicationSetPointData.UUTData[index].BindingString));
            }

            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, indicationSetPointData.UUTAverageString));
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, indicationSetPointData.TemperatureSetPoint.Unit));

            for (int index = 0; index < indicationSetPointData.RefData.Count; index++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 25 + index, startColumn, indicationSetPointData.RefData[index].BindingString));
            }
   
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn, indicationSetPointData.RefAverageString));
           // For a block starting at row 182, the details start at row 229. That matches the
           // caller's 182 + 81 * j + 47, so the caller's summary rows (+12, +14, +15) fall between
           // this method's rows (+11, +13, +16).
           startRow += 47;
            data.Add(new NPOIValue(sheetName, startRow, startColumn, indicationSetPointData.Reference?.DeviceName));


            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, indicationSetPointData.NominalRefEValueString));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn + 2, indicationSetPointData.NominalRefEValueUnitString));

            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, indicationSetPointData.RefDCValueString));
            // The sensitivity unit is built only when a nominal value string exists, otherwise it
            // is empty. For example, a nominal unit "mV" with temperature unit °C gives "mV/°C".
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn + 2, string.IsNullOrEmpty(indicationSetPointData.NominalRefEValueString) ? string.Empty : $"{indicationSetPointData.NominalRefEValueUnitString}/{indicationSetPointData.TemperatureSetPoint.Unit}"));


            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, indicationSetPointData.Reference?.TempSensorGraduation));
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, indicationSetPointData.Reference?.TempGrade));
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, indicationSetPointData.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, indicationSetPointData.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, indicationSetPointData.Reference?.DueDate));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, indicationSetPointData.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn + 2, indicationSetPointData.TemperatureSetPoint.Unit));

            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, indicationSetPointData.RealTemperatureDeviationString));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 1, indicationSetPointData.RealTemperatureCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 2, indicationSetPointData.TemperatureSetPoint.Unit));


            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, indicationSetPointData.ToleranceValue.BindingString));
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 2, indicationSetPointData.TemperatureSetPoint.Unit));

            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn, indicationSetPointData.Delta_tString));
            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn + 2, indicationSetPointData.TemperatureSetPoint.Unit));

            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn, indicationSetPointData.Corrected_tString));
            data.Add(new NPOIValue(sheetName, startRow + 13, startColumn + 2, indicationSetPointData.TemperatureSetPoint.Unit));
            // Chooses RefCorrectionValue when the reference is a temperature gauge and
            // ERefCorrectionValue for any other reference type.
            data.Add(new NPOIValue(sheetName, startRow + 16, startColumn, indicationSetPointData.ReferenceType == TSetPointReferenceType.TemperatureGauge ? indicationSetPointData.RefCorrectionValue : indicationSetPointData.ERefCorrectionValue));
            data.Add(new NPOIValue(sheetName, startRow + 16, startColumn+2, indicationSetPointData.RefDataUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn, indicationSetPointData.StartTestDate.HasValue ? indicationSetPointData.StartTestDate.Value.ToString() : null));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 1, indicationSetPointData.FinishTestDate.HasValue ? indicationSetPointData.FinishTestDate.Value.ToString() : null));
            data.Add(new NPOIValue(sheetName, startRow + 17, startColumn + 2, indicationSetPointData.TestElapsedTime?.ToString()));
            return data;
        }
        #endregion
        #region 封面
        /// <summary>
        /// Adds four cover results. Indicator error, repeatability and dead band are always added;
        /// hysteresis is added only when IsRoundTrip is true. Each value passes through GetStrValue
        /// so that a unit is appended.
        /// </summary>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            List<NPOIValue> data = base.GetCoverResultInfo(isAsLeft);
            if (GetTestData(isAsLeft) is DomainModel.Calibration.TestData.Temperatures.JJG874_2007_TestData jjg874TestData)
            {
                data.AddRange(GetCoverParamResult(CoverResultItem.INDICATOR_ERROR, GetStrValue(jjg874TestData.TestItemOfIndicator.TestItemOfReadingError.ErrorStr,jjg874TestData), isAsLeft));
				if (jjg874TestData.IsRoundTrip)
                {
                    data.AddRange(GetCoverParamResult(CoverResultItem.HYSTERESIS_ERROR, GetStrValue(jjg874TestData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr, jjg874TestData), isAsLeft));
                }
                data.AddRange(GetCoverParamResult(CoverResultItem.REPEATABILITY_ERROR, GetStrValue(jjg874TestData.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr, jjg874TestData), isAsLeft));
                // The dead-band value comes from the switch item, but GetStrValue still takes its
                // unit from the first indicator set point.
                data.AddRange(GetCoverParamResult(CoverResultItem.DEADBAND_ERROR, GetStrValue(jjg874TestData.TestItemOfSwitch.GetMaxDeadBandDeviation(), jjg874TestData), isAsLeft));
            }
            return data;
        }
        /// <summary>
        /// Empty or null input returns "". Otherwise the unit of the first indicator set point is
        /// appended, for example "0.5" becomes "0.5°C". If that first point is missing or not a
        /// final-result set point, the value is returned unchanged.
        /// </summary>
        private string GetStrValue(string value,DomainModel.Calibration.TestData.Temperatures.JJG874_2007_TestData testData)
        {
            if(string.IsNullOrEmpty(value))
                return "";
            if (testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault() is  TemperatureIndicationControllerSetPointDataFinalResult result)
            {
                return value + result.TemperatureSetPoint.Unit.ToString();
            }
            return value;
        }
        #endregion
    }
}
